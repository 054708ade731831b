/*
 * Holds a batch of IncomingMessage entries with counts of records returned and still remaining,
 * plus an integer result code and description. The empty constructor sets nothing, so the list
 * stays null until assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public class IncomingResponse
    {
        public IncomingResponse() { }
        public int NumberOfRecords { get; set; }
        public int RemainingRecords { get; set; }
        public List<IncomingMessage> IncomingMessages { get; set; }
        public int ResultCode { get; set; }
        public string ResultDescription { get; set; }
    }
}
