namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    /// <summary>
    /// One SMS to send. Reference is returned by the service with the message's status.
    /// </summary>
    public class MessageRequest
    {
        public string ApiKey { get; set; }
        public string To { get; set; }
        public string Message { get; set; }
        public SmsEncodings MessageEncoding { get; set; }
        public string Reference { get; set; }
    }
}
