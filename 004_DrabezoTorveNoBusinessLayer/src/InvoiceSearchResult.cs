using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Money totals are rounded once after summing, not per invoice.
    /// </summary>
    public class InvoiceSearchResult
    {
        /* total number of hits, not just the page that was fetched */
        public int Total { get; set; }
        /* totals over all hits, also not just the page */
        public decimal TotalAmount { get; set; }
        public decimal TotalRemainder { get; set; }
        public decimal TotalOpenOn { get; set; }
        public List<InvoiceSummary> Rows { get; set; } = new List<InvoiceSummary>();
    }

    public class InvoiceSummary
    {
        public int Id { get; set; }
        public int InvoiceType { get; set; }
        public System.DateTime CreatedOn { get; set; }
        /* pay-by date */
        public System.DateTime? DueOn { get; set; }
        public string Customer { get; set; } = string.Empty;
        public string ContactName { get; set; } = string.Empty;
        public int? MemberId { get; set; }
        public int OwnerId { get; set; }
        public decimal Amount { get; set; }
        public decimal Vat { get; set; }
        /// <summary>
        /// Can be negative on an overpaid invoice.
        /// </summary>
        public decimal Remainder { get; set; }
        /* remainder plus payments made after the open-on date */
        public decimal OpenOn { get; set; }
        public int StatusId { get; set; }
        public int ReminderLevel { get; set; }
    }
}
