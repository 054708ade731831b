/*
 * Plain data holders: a VAT split with its rate, the amount excluding VAT and the VAT amount, and
 * a postal address that CustomerModel carries.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class InvoiceVatPart
    {
        public decimal Rate { get; set; }
        public decimal Excl { get; set; }
        public decimal Vat { get; set; }
    }

    public class AddressModel
    {
        public string street { get; set; }
        public string city { get; set; }
        public string zip_code { get; set; }
        public string number { get; set; }
    }
}
