/*
 * Plain data holder for a customer: a name, Valid and Unavailable flags, a structured AddressModel
 * next to a one-string address, a VAT number and a country code.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class CustomerModel
    {
        public string name { get; set; }
        public bool Valid { get; set; }
        public bool Unavailable { get; set; }
        public AddressModel address { get; set; }
        public string strAddress { get; set; }
        public string vatNumber { get; set; }
        public string countryCode { get; set; }

        public CustomerModel() { }
    }
}
