/*
 * Holds a string API key and a record limit, the limit kept as a string rather than a number.
 */
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public class IncomingRequest
    {
        public string ApiKey { get; set; }
        public string MaxRecords { get; set; }
    }
}
