/*
 * Holds a list of Message entries with a count, a reference string and an integer result code with
 * description. The empty constructor leaves Messages null until assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public class MessageResponse
    {
        public MessageResponse() { }
        public int MessageCount { get; set; }
        public string Reference { get; set; }
        public List<Message> Messages { get; set; }
        public int ResultCode { get; set; }
        public string ResultDescription { get; set; }
    }
}
