/*
 * Holds a cancel result: a message id, typed Guid here rather than string as in CancelRequest,
 * plus an integer result code and description.
 */
using System;
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.RingRing
{
    public class CancelResponse
    {
        public CancelResponse() { }
        public Guid MessageId { get; set; }
        public int ResultCode { get; set; }
        public string ResultDescription { get; set; }
    }
}
