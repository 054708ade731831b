/*
 * Plain holder pairing a status string and message with an untyped data payload.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class APIHttpResponse
    {
        public string Status;
        public string Message;
        public object Data;

    }
}
