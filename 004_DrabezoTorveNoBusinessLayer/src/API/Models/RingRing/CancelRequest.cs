/*
 * Holds a string API key and a string message id, sent together as one cancel request.
 */
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public class CancelRequest
    {
        public string ApiKey { get; set; }
        public string MessageId { get; set; }
    }
}
