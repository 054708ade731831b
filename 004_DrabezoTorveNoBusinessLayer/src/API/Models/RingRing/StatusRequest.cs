/*
 * Has the same shape as IncomingRequest: a string API key and a string record limit.
 */
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public class StatusRequest
    {
        public string ApiKey { get; set; }
        public string MaxRecords { get; set; }
    }
}
