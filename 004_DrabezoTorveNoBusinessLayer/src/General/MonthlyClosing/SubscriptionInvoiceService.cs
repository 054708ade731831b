using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    public class SubscriptionInvoiceGroup
    {
        public int MemberId { get; set; }
        public Member Member { get; set; }
        public Member BillingMember { get; set; }
        public bool UseParent { get; set; }
        public string VatNumber { get; set; }
        public string ParentVatNumber { get; set; }
        public STMEMBERPAYRow LeadRow { get; set; }
        public List<STMEMBERPAYRow> Rows { get; } = new List<STMEMBERPAYRow>();
        public decimal Total { get; set; }
        public decimal Remainder { get; set; }
        public decimal Vat { get; set; }
        public decimal VatTotal { get; set; }
        public bool WillBeInvoiced { get; set; } = true;
        public string SkipReason { get; set; } = string.Empty;
        public string Description { get; set; }
        public string Template { get; set; }
        public int InvoiceId { get; set; }

        public string CustomerName
        {
            // Uses the company name when the billing member has one, otherwise the full name;
            // gives null when BillingMember is null.
            get { return BillingMember?.CompanyName.Length > 0 ? BillingMember.CompanyName : BillingMember?.FullName; }
        }
    }

    public class SubscriptionInvoicePreview
    {
        public DateTime InvoiceDate { get; set; }
        public int AlreadyInvoicedCount { get; set; }
        public int ZeroAmountCount { get; set; }
        public List<SubscriptionInvoiceGroup> Groups { get; } = new List<SubscriptionInvoiceGroup>();
        public List<string> Warnings { get; } = new List<string>();

        /// <summary>
        /// These totals count only groups still marked for invoicing, so skipped groups never reach
        /// the invoice count or amounts.
        /// </summary>
        public int InvoiceCount { get { return Groups.Count(g => g.WillBeInvoiced); } }
        public int SkippedCount { get { return Groups.Count(g => !g.WillBeInvoiced); } }
        public int LineCount { get { return Groups.Where(g => g.WillBeInvoiced).Sum(g => g.Rows.Count); } }
        public decimal TotalInclVat { get { return Groups.Where(g => g.WillBeInvoiced).Sum(g => g.Total); } }
        public decimal TotalVat { get { return Groups.Where(g => g.WillBeInvoiced).Sum(g => g.VatTotal); } }
        /// <summary>
        /// The amount excluding VAT is derived from the other two totals and is not summed
        /// separately, so it always matches them.
        /// </summary>
        public decimal TotalExclVat { get { return TotalInclVat - TotalVat; } }
    }

    public class SubscriptionInvoiceResult
    {
        public List<int> CreatedInvoiceIds { get; } = new List<int>();
        public int InvoiceCount { get; set; }
        public int SettledCount { get; set; }
        public decimal TotalInclVat { get; set; }
        public decimal TotalVat { get; set; }
        /// <summary>
        /// Derived in the same way as in the preview, so it stays consistent with the two stored
        /// totals.
        /// </summary>
        public decimal TotalExclVat { get { return TotalInclVat - TotalVat; } }
        public List<string> Warnings { get; } = new List<string>();
    }
}
