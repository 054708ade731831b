using System;

namespace TorveNo
{
    // One row of the invoice's mail history.
    public class InvoiceMailVm
    {
        /// <summary>
        /// Plain data holder with no change notification. Values shown in the UI do not update
        /// after they are set.
        /// </summary>
        public int Id { get; set; }
        public DateTime? SentOn { get; set; }
        public string Address { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool HasAttachment { get; set; }
    }
}
