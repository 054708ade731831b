namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The outcome of finalizing a draft: its id and number, or why it could not be sent.
    /// </summary>
    public class InvoiceSendResult
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
        public int Id { get; set; }
        public string Number { get; set; } = string.Empty;
        public string Warning { get; set; } = string.Empty;
    }
}
