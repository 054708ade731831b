/*
 * Plain property bag for one outgoing email, with no behaviour of its own. The string defaults
 * keep unset sender, recipient and file name fields empty rather than null. Subject, Text and
 * FileContent stay null until set, and the nullable ids stay null when absent.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmailModel
    {
        public int OutboxMessageId { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string FromEmail { get; set; } = "";
        public int? FileId { get; set; }
        public string FileName { get; set; } = "";
        public byte[] FileContent { get; set; }
        public bool SaveInSentItems { get; set; } = true;
        public string CCRecipients { get; set; } = "";
        public string BCCRecipients { get; set; } = "";
        public string SentFrom { get; set; } = "";
        public string ToEmail { get; set; } = "";
        public int OverruleOwnerId { get; set; } = 0;
        public int? TemplateEmailId { get; set; }
        public bool Priority { get; set; } = false;
        public int? OrderId { get; set; }
        public int? ReservationId { get; set; }
        public int? CalId { get; set; }
    }
}
