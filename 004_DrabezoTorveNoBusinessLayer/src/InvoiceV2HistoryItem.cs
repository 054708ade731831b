using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One event in the history of an invoice document: created, sent, mailed, paid, reminded,
    /// credited; Kind names the event, What and Detail describe it.
    /// </summary>
    public class InvoiceV2HistoryItem
    {
        public string Kind { get; set; } = string.Empty;
        public string What { get; set; } = string.Empty;
        public string Detail { get; set; } = string.Empty;
        public string By { get; set; } = string.Empty;
        public DateTime On { get; set; }
    }
}
