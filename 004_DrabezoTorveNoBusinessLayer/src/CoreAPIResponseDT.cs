/*
 * Holds one API reply: status code, message, untyped result object and numeric app message.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CoreAPIResponseDT
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }
        public Object Result { get; set; }
        public int AppMsg { get; set; }
    }
}
