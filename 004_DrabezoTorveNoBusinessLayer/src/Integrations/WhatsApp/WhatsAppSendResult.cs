namespace Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp
{
    /// <summary>
    /// The answer of the WhatsApp gateway to a send or number request.
    /// </summary>
    public class WhatsAppSendResult
    {
        public bool Success { get; set; }
        public string MessageId { get; set; }
        public string ErrorMessage { get; set; }
        public int ErrorCode { get; set; }

        public override string ToString()
        {
            return Success ? "OK " + MessageId : "Error " + ErrorCode + ": " + ErrorMessage;
        }
    }
}
