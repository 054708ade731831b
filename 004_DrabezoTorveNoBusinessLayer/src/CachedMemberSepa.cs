/*
 * Captures a member row's SEPA mandate data for building collections. The constructor copies
 * mandate id, signature date, the first and amendment flags and the owner into fields. Names,
 * IBAN, BIC, address and mandate status are read from the row on demand, with nulls turned into
 * empty text or zero. When the row has company info JSON, it is parsed into a company account. If
 * the member's own IBAN fails the account number check, the company mandate id and signature date
 * replace the personal ones.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer {
	public class CachedMemberSepa {
		public int MemberId;
		public string SepaMandateId;
		public string SepaMandateCode = "";
		public DateTime SepaSignatureDate;
		public bool HasSepaMandateId;
		public bool HasSepaSignatureDate;
        public bool Amendment;
		public bool SepaFirst;
		public int OwnerId;
		public string Name {
			get {
				if (!mRow.IsnameNull()) {
					return mRow.name.Trim();
				}
				return string.Empty;
			}
		}
		public string Firstname {
			get {
				if (!mRow.IssurnameNull()) {
					return mRow.surname.Trim();
				}
				return string.Empty;
			}
		}
		/// <summary>
		/// Trimming the joined parts means a missing first name or name leaves no leading or
		/// trailing space.
		/// </summary>
		public string FullName => (Firstname + " " + Name).Trim();

		private readonly DLMember.STMEMBERRow mRow;
		public string FullNameANSI => ClubUtilities.MakeAnsi((Firstname + " " + Name).Trim());

		public string IBAN {
			get {
				if (!mRow.Isfin_account_nbrNull()) {
					// The IBAN is normalised by removing all spaces and upper-casing, so for
					// example " be68 5390 " becomes BE685390.
					return mRow.fin_account_nbr.Trim().Replace(" ", "").ToUpper();
				}
				return string.Empty;
			}
		}

		public string BIC {
			get {
				if (!mRow.Isfin_companyNull()) {
					return mRow.fin_company.Replace(" ", "").Trim().ToUpper();
				}
				return string.Empty;
			}
		}
		public string VatNumber {
			get {
				if (!mRow.Isfin_vat_nbrNull()) {
					return mRow.fin_vat_nbr.Trim();
				}
				return string.Empty;
			}
		}
		public bool IBANOK;
		/// <summary>
		/// This starts as an empty model so the COMPANY properties can be read even when the member
		/// has no company info.
		/// </summary>
		private MemberCompanyAccountModel _companyaccount = new MemberCompanyAccountModel();
		public string COMPANYIBAN => _companyaccount.Iban;
		public string COMPANYBIC => _companyaccount.Bic;
		public string COMPANYMANDATEID => _companyaccount.MandateId;
		public DateTime? COMPANYSIGNATURE => _companyaccount.Signature;
		public bool COMPANYSMNDA => _companyaccount.SMNDA;
		public bool CompanyIBANOK;
		public bool SepaAmendment {
			get { return !mRow.Issepa_amendmentNull() && mRow.sepa_amendment;}
			set { mRow.sepa_amendment = value;}
		}

		public SepaAddress SepaAddress {
			get {
				return new SepaAddress() {
					Street = mRow.IsstreetNull() ? string.Empty : mRow.street.Trim(),
					Zip = mRow.IszipNull() ? string.Empty : mRow.zip.Trim(),
					City = mRow.IscityNull() ? string.Empty : mRow.city.Trim(),
					
					CountryCode = Country
				};
			}
		}

		public string Country {
			get {
				if (mRow.Iscountry_codeNull()) {
					return string.Empty;
				}
				return mRow.country_code;
			}
		}

		public int SepaMandateStatusId {
			get {
				if (mRow.Issepa_mandate_statusNull()) {
					return 0;
				}
				return mRow.sepa_mandate_status;
			}
		}

		public CachedMemberSepa(DLMember.STMEMBERRow aRow) {
			mRow = aRow;
			MemberId = aRow.member_id;
			OwnerId = aRow.owner;
			SepaFirst = aRow.first_sepa;
			if (aRow.Issepa_amendmentNull()) {
				Amendment = false;
			} else {
				Amendment = aRow.sepa_amendment;
			}
			// A mandate id counts only when it is non-null and non-empty. SepaMandateId stays null
			// otherwise, unless the company fallback below sets it.
			HasSepaMandateId = !aRow.Issepa_mandate_idNull() && aRow.sepa_mandate_id.Length > 0;
			HasSepaSignatureDate = !aRow.Issepa_signatureNull();
			if (HasSepaMandateId) {
				SepaMandateId = aRow.sepa_mandate_id.Trim();
			}
			if (HasSepaSignatureDate) {
				SepaSignatureDate = aRow.sepa_signature;
			}
			if (!aRow.Issepa_mandate_codeNull()) {
				SepaMandateCode = aRow.sepa_mandate_code;
			}
			string info = (mRow.Iscompany_infoNull()) ? String.Empty : mRow.company_info;
			// IBANOK is computed before the JSON is read, because the company fallback depends on
			// it.
			IBANOK = ClubUtilities.CheckAccountNbr(IBAN,true);
			if (!String.IsNullOrEmpty(info)) {
				JsonSerializerSettings settings = new JsonSerializerSettings() {
					DefaultValueHandling = DefaultValueHandling.Ignore
				};
				// DefaultValueHandling.Ignore makes the deserializer skip JSON values that equal a
				// property's default.
				_companyaccount = JsonConvert.DeserializeObject<MemberCompanyAccountModel>(info, settings);
				if (!IBANOK) {
					// With no valid personal IBAN, the company mandate stands in and
					// HasSepaMandateId is set only when the company MandateId is not empty.
					HasSepaMandateId = !String.IsNullOrEmpty(_companyaccount.MandateId);
					// The signature date is taken over only when the company model has one.
					// Otherwise HasSepaSignatureDate becomes false and SepaSignatureDate keeps any
					// earlier value.
					HasSepaSignatureDate = _companyaccount.Signature.HasValue;
					SepaMandateId = _companyaccount.MandateId;
					if (HasSepaSignatureDate) {
						SepaSignatureDate = _companyaccount.Signature.Value;
					}
				}
			}
			// The company IBAN is checked even without company info, in which case the value of
			// the empty model is checked.
			CompanyIBANOK = ClubUtilities.CheckAccountNbr(COMPANYIBAN,true);
		}
	}
}
