/*
 * Holds two plain data carriers: a value paired with a display name, and a customer match with
 * member id, names, VAT number and email; string members default to empty rather than null.
 */
using Newtonsoft.Json;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer;

namespace Drabezo.TorveNo.BusinessLayer {
    public class InvoiceCreator {
        public string Value { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
    }
    public class InvoiceCustomerHit {
        public int MemberId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Person { get; set; } = string.Empty;
        public string VatNumber { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
    }
}
