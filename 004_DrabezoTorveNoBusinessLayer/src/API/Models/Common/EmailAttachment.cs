namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    /// <summary>
    /// Structure for email attachments.
    /// </summary>
    /// <remarks>
    /// Attachments are stored as name a mime-type and a base64 encoded array of bytes.
    /// </remarks>
    public class EmailAttachment
    {
        /// <summary>
        /// The backing fields exist so that every assignment goes through Revalidate.
        /// </summary>
        private string _name;
        private byte[] _content;

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        /// <value>
        /// The file name.
        /// </value>
        /// <remarks>
        /// Must not be empty.
        /// </remarks>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                Revalidate();
            }
        }


        /// <summary>
        /// Gets or sets the mime-type.
        /// </summary>
        /// <value>
        /// The mime type.
        /// </value>
        public string MimeType { get; set; }


        /// <summary>
        /// Gets or sets the content of the file (array of bytes).
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        /// <remarks>
        /// Must contain some kind of content.
        /// </remarks>
        [Newtonsoft.Json.JsonConverter(typeof(BytesToBase64JsonConverter))]
        public byte[] Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                Revalidate();
            }
        }

        /// <summary>
        /// Gets the validity state.
        /// </summary>
        /// <value>
        /// The validity state.
        /// </value>
        /// <remarks>
        /// If validity state is false, the email is not created.
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsValid { get; private set; }


        /// <summary>
        /// Both setters call this, so IsValid always reflects the latest assignment, whatever order
        /// the two are set in. It stays false until Name is non-blank and Content is non-null.
        /// MimeType is not checked.
        /// </summary>
        private void Revalidate()
        {
            // Reset first, so that an exception inside the check leaves the attachment invalid.
            IsValid = false;
            try
            {
                // Only a null Content fails; a zero-length array counts as valid.
                IsValid = !string.IsNullOrWhiteSpace(Name) &&
                          Content != null;
            }
            catch
            {
            }
        }
    }
}
