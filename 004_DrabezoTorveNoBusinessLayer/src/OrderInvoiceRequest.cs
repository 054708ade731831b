/*
 * Holds the company invoice details a member enters while ordering, and moves them between the
 * member record, validation and the JSON text kept on an order line. FromMember fills the values
 * from the member. Normalize trims and truncates them and rewrites the VAT number into one form,
 * and Validate then returns the first error key or an empty string. ToExtraData writes the values
 * as JSON, and FromExtraData reads them back and normalises them again. SaveOnMember writes the
 * values back to the member only when something differs. After Normalize no property is null, and
 * Validate and VatCountryCode rely on that.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Company invoice data entered by a member while ordering (webshop or booking wizard). The data
    /// is stored as a line of type INVOICEREQUEST on the order so the reception desk can issue the
    /// formal sales invoice afterwards with the correct company data and VAT treatment.
    /// </summary>
    public sealed class OrderInvoiceRequest
    {
        /// <summary>
        /// Length limits that Normalize applies through Clean and Truncate; MaxVat is applied after
        /// any BE prefix has been added.
        /// </summary>
        private const int MaxName = 120;
        private const int MaxVat = 20;
        private const int MaxAddress = 50;
        private const int MaxZip = 12;
        private const int MaxCity = 50;
        private const int MaxEmail = 120;

        /// <summary>
        /// ParameterForOrder chooses one of these two keys from the order's CreatedBy source.
        /// </summary>
        public const string WebshopParameter = "webshop_invoice_request";
        public const string WizardParameter = "bookingwizard_invoice_request";

        /// <summary>
        /// The one-letter JSON names keep ExtraData short; if they are renamed, stored lines no
        /// longer fill CompanyName, and FromExtraData then returns null for them.
        /// </summary>
        [JsonProperty("n")]
        public string CompanyName { get; set; } = string.Empty;

        [JsonProperty("v")]
        public string VatNumber { get; set; } = string.Empty;

        [JsonProperty("a")]
        public string Address { get; set; } = string.Empty;

        [JsonProperty("z")]
        public string Zip { get; set; } = string.Empty;

        [JsonProperty("c")]
        public string City { get; set; } = string.Empty;

        [JsonProperty("e")]
        public string Email { get; set; } = string.Empty;

        public static string ParameterForOrder(Order aOrder)
        {
            // A null order or a null CreatedBy becomes an empty string and so gets
            // WebshopParameter; uppercasing makes the match ignore case, so "Booking Wizard" gets
            // WizardParameter.
            var source = (aOrder?.CreatedBy ?? string.Empty).ToUpperInvariant();
            return (source == "BOOKING WIZARD" || source == "PPU" || source == "WEBSHOP RESERVATION") ? WizardParameter : WebshopParameter;
        }

        /// <summary>Trims, truncates and normalises the values; a bare Belgian VAT number gets the BE prefix.</summary>
        public OrderInvoiceRequest Normalize()
        {
            CompanyName = Clean(CompanyName, MaxName);
            Address = Clean(Address, MaxAddress);
            Zip = Clean(Zip, MaxZip);
            City = Clean(City, MaxCity);
            Email = Clean(Email, MaxEmail);
            // Keeps only A-Z and 0-9 after uppercasing, so spaces, dots and dashes are dropped,
            // e.g. "be 0123.456.789" becomes "BE0123456789".
            var vat = new string((VatNumber ?? string.Empty).ToUpperInvariant().Where(c => (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')).ToArray());
            // Nine bare digits are read as a Belgian number without its leading zero: "123456789"
            // becomes "BE0123456789".
            if (vat.Length == 9 && vat.All(char.IsDigit))
            {
                vat = "BE0" + vat;
            }
            else if (vat.Length == 10 && vat.All(char.IsDigit) && (vat[0] == '0' || vat[0] == '1'))
            {
                // Ten bare digits starting with 0 or 1 only get the prefix, e.g. "1234567890"
                // becomes "BE1234567890"; ten digits starting with any other digit are left
                // without a prefix.
                vat = "BE" + vat;
            }
            VatNumber = ClubUtilities.Truncate(vat, MaxVat);
            // Returns the same instance so a call can be chained, as FromExtraData does.
            return this;
        }

        /// <summary>Returns the error key when the minimal requirements are not met, otherwise an empty string.</summary>
        public string Validate()
        {
            // Checks run in a fixed order and only the first failure is reported; the values are
            // expected to be normalised first.
            if (CompanyName.Length < 2)
            {
                return "msgInvoiceRequestNameMissing";
            }
            if (Address.Length < 2 || Zip.Length < 2 || City.Length < 2)
            {
                return "msgInvoiceRequestAddressMissing";
            }
            // Only numbers with the BE prefix get the modulo 97 check on the part after "BE";
            // other countries and an empty VAT number pass.
            if (VatNumber.StartsWith("BE") && !ClubUtilities.CheckVATNbrModulo97(VatNumber.Substring(2)))
            {
                return "msgInvoiceRequestVatInvalid";
            }
            // An empty email is allowed; only a filled-in one must be valid.
            if (Email.Length > 0 && !ClubUtilities.IsValidEmail(Email))
            {
                return "msgInvoiceRequestEmailInvalid";
            }
            return string.Empty;
        }

        public string VatCountryCode
        {
            // Needs more than two characters with two leading letters, so "BE" alone or an
            // unprefixed number gives an empty string.
            get { return VatNumber.Length > 2 && char.IsLetter(VatNumber[0]) && char.IsLetter(VatNumber[1]) ? VatNumber.Substring(0, 2) : string.Empty; }
        }

        public string ToExtraData()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static OrderInvoiceRequest FromExtraData(string aExtraData)
        {
            // Blank text, invalid JSON and a missing company name all return null, so callers must
            // handle null.
            if (string.IsNullOrWhiteSpace(aExtraData))
            {
                return null;
            }
            try
            {
                var result = JsonConvert.DeserializeObject<OrderInvoiceRequest>(aExtraData);
                // Stored values are normalised again, which also replaces null properties from the
                // JSON with empty strings.
                return result != null && !string.IsNullOrWhiteSpace(result.CompanyName) ? result.Normalize() : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>Default values based upon the member; nothing is persisted.</summary>
        public static OrderInvoiceRequest FromMember(Member aMember)
        {
            // Member nulls become empty strings, but nothing is trimmed or truncated here;
            // Normalize does that.
            return new OrderInvoiceRequest()
            {
                CompanyName = aMember.CompanyName ?? string.Empty,
                VatNumber = aMember.CompanyVAT ?? string.Empty,
                Address = aMember.CompanyAddress ?? string.Empty,
                Zip = aMember.CompanyZip ?? string.Empty,
                City = aMember.CompanyCity ?? string.Empty,
                Email = aMember.CompanyEmail ?? string.Empty,
            };
        }

        public void SaveOnMember(Member aMember, string aUpdatedBy)
        {
            // The member's VAT is reduced to uppercased letters and digits but gets no BE prefix,
            // so a member holding "123456789" differs from the normalised "BE0123456789" and is
            // updated.
            var memberVat = new string((aMember.CompanyVAT ?? string.Empty).ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());
            var peppolId = string.Empty;
            // The stored Peppol id is kept only while the VAT number stays the same; a failure
            // while reading it leaves it empty.
            if (memberVat == VatNumber)
            {
                try { peppolId = aMember.CompanyAccount?.PeppolId ?? string.Empty; } catch { peppolId = string.Empty; }
            }
            // Compares the member's raw fields with the normalised values, so a member value with
            // extra spaces also counts as a change.
            if (aMember.CompanyName == CompanyName && memberVat == VatNumber && aMember.CompanyAddress == Address && aMember.CompanyZip == Zip && aMember.CompanyCity == City && aMember.CompanyEmail == Email)
            {
                return;
            }
            aMember.UpdateCompanyData(CompanyName, VatNumber, Address, Zip, City, Email, aUpdatedBy, peppolId);
        }

        private static string Clean(string aValue, int aMax)
        {
            // Null becomes empty, then the value is trimmed and cut to aMax characters.
            return ClubUtilities.Truncate((aValue ?? string.Empty).Trim(), aMax);
        }
    }
}
