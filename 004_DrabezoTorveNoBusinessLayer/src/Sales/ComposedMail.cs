namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// A mail put together by a sales step in collect mode, sent later through Member.SendComposedMail.
    /// </summary>
    public class ComposedMail
    {
        public string Subject { get; set; } = string.Empty;
        public string Body { get; set; } = string.Empty;
        public string FromEmail { get; set; } = string.Empty;
        public int? FileId { get; set; }
        public string FileName { get; set; } = string.Empty;
        public byte[] FileContent { get; set; }
        public int? TemplateEmailId { get; set; }
        public string CCRecipients { get; set; } = string.Empty;
        public string BCCRecipients { get; set; } = string.Empty;
    }
}
