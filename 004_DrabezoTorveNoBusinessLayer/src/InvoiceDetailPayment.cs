/*
 * Plain data for one invoice payment; Amount and PaidOn are never null, while the text fields
 * default to empty.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class InvoiceDetailPayment
    {        
        public string Method { get; set; } = string.Empty;
        public decimal Amount { get; set; }
        public DateTime PaidOn { get; set; }
        public string Note { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
    }
}
