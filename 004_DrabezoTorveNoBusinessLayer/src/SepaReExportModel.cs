/*
 * Plain data holders for re-exporting SEPA collections. They cover a payment line with payer,
 * mandate, account and amount, a postal address with country code, and an export result with a
 * success flag, content and a message.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer {
    public class SepaReExportLine {
		public int  EndToEndId;
		public string FullName = "";
		public SepaAddress Address = new SepaAddress();
		public string MandateId = "";
		public DateTime SignatureDate;
        public bool Amendment;
		public decimal Amount;

		public string Iban = "";

		public string Bic = "";

		public string Comment = "";
        public SepaReExportLine() {
        }
    }

    public class SepaAddress {
		public string Street = "";
		public string Zip = "";
		public string City = "";

		public string CountryCode = "";

		public string ZipAndCity {
			// Trimming means a missing zip or city leaves no stray leading or trailing space.
			get => (Zip + " " + City).Trim();
		}
    }

	public class SepaReExportModel {

		public bool Success;

		public string Content = "";

		public string Message = "";

    }

}
