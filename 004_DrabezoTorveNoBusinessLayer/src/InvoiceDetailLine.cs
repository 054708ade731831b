/*
 * Plain data for one invoice line; every numeric field is nullable, so a missing value stays
 * distinct from zero.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class InvoiceDetailLine
    {        
        public string Description { get; set; } = string.Empty;
        public decimal? Quantity { get; set; }
        public decimal? UnitPriceExVat { get; set; }
        public int? ReductionPerc  { get; set; }
        public decimal? VatPerc { get; set; }
        public decimal? TotalExVat { get; set; }
    }
}
