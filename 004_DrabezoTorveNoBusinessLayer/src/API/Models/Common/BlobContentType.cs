namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    /// <summary>
    /// Derived MIME-style content-type used by the blob-serving family.
    /// <c>Unknown</c> is used when the content-type cannot be derived.
    /// </summary>
    public enum BlobContentType
    {
        /// <summary>
        /// Implicit numbering, so Text is 0 and the default; adding members before Unknown moves
        /// Unknown's number.
        /// </summary>
        Text, Html, Css, JavaScript, Json, Xml, Csv,
        Pdf, Zip,
        Jpeg, Png, Gif, Bmp, Svg, WebP, Ico,
        Mp3, Wav, Mp4, Avi, Mov,
        Doc, Docx, Xls, Xlsx, Ppt, Pptx,
        Unknown
    }
}
