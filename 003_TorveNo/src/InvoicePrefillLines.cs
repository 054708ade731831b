/*
 * Plain holders for the lines and payments that InvoicePrefill collects. The prefill code stores
 * UnitPrice excluding VAT, and Quantity is a decimal so merged lines can add up their quantities.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>One line of a prefilled invoice.</summary>
    public sealed class InvoicePrefillLine
    {
        public string Description { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Vat { get; set; }
        public decimal Quantity { get; set; }
    }

    /// <summary>A payment of a prefilled invoice.</summary>
    public sealed class InvoicePrefillPayment
    {
        public decimal Amount { get; set; }
        public int PayMethodId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string Note { get; set; }
    }
}
