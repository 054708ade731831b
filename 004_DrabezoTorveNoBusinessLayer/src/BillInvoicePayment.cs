/*
 * Holds one payment portion that GetInvoicePayments carves from a bill's payment lines for an
 * invoice.
 */
using System;


namespace Drabezo.TorveNo.BusinessLayer
{
    public class BillInvoicePayment
    {
        public decimal Amount { get; set; }
        public int PayMethodId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string Note { get; set; }
    }
}
