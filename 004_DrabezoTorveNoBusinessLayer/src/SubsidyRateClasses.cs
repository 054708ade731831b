using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Period price for one POS article or one program.</summary>
    public class PriceSubsidyRate
    {
        /// <summary>
        /// Identity key; RemoveRate deactivates by this id, and GetRate picks among the active rows
        /// by start date.
        /// </summary>
        public int Id { get; set; }
        public PriceSubsidyKind Kind { get; set; }
        public int ItemId { get; set; }
        public DateTime ValidFrom { get; set; }
        /// <summary>
        /// Price including VAT; the invoice lines derive the amount ex VAT from it.
        /// </summary>
        public decimal Amount { get; set; }
        public string ChangedBy { get; set; } = String.Empty;
        public DateTime ChangedOn { get; set; }
    }

    /// <summary>One invoice line for a price subsidy.</summary>
    public class PriceSubsidyInvoiceLine
    {
        public string Description { get; set; } = String.Empty;
        public decimal UnitPriceExVat { get; set; }
        public decimal Vat { get; set; }
        /// <summary>
        /// Negative for a counter-booking; BuildInvoiceLines passes it through unchanged.
        /// </summary>
        public int Quantity { get; set; }
    }
}
