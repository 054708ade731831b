/*
 * Holds a single text message in one settable property.
 */
namespace Drabezo.TorveNo.Logon.Models
{
    public class ResponseMessage
    {
        public string Message { get; set; }
    }
}
