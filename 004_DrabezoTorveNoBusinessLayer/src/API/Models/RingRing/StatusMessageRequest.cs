/*
 * Pairs a string API key with a single string message id for a status request.
 */
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public class StatusMessageRequest
    {
        public string ApiKey { get; set; }
        public string MessageId { get; set; }
    }
}
