/*
 * Wraps one company profile database row, exposes its columns as normalized properties, stores the
 * company's signature picture, and registers, updates or removes the company as a Peppol supplier
 * through an HTTP API. The column properties all read and write the single _row, and nothing
 * reaches the database until a method calls the table adapter's Update or Delete. Update pushes
 * changes to the remote supplier first when a PeppolId is set, and saves locally only if that call
 * reports success. CreatePeppolSupplier stores the returned id and creation time, and Delete
 * removes the row and then the remote supplier. Failed HTTP calls are turned into messages by
 * PeppolFailureReason, and the Peppol methods and Update return caught exceptions as ReturnModel
 * values.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Peppol = Drabezo.TorveNo.BusinessLayer.Integrations.Peppol;
using Ibanity.Apis.Client.Products.eInvoicing.Models;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using SystemImageFormat = System.Drawing.Imaging.ImageFormat;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CompanyProfile : BaseImageEntity, IImageEntity, IEntity
    {
        #region members
        /// <summary>
        /// This field is static and public, so assigning it changes the format for every instance
        /// at once; _imageFormat and the cache calls in LoadImage read it on each use.
        /// </summary>
        public static SystemImageFormat ImageFormat = SystemImageFormat.Png;
        /// <summary>
        /// Static like ImageFormat and handed to the base class through _imageMaxSize, so every
        /// instance sees a change to it.
        /// </summary>
        public static int ImageMaxSize = 512;
        /// <summary>
        /// This is the only backing store for the column properties; edits stay in this row until
        /// adapter.Update(_row) writes them.
        /// </summary>
        private STCOMPANYPROFILERow _row;
        #endregion

        #region properties
        public bool IsNew { get; set; }

        public override int Id { get { return _row.company_id; } }

        public override bool IsInUse()
        {
            // Always false, so this class never reports the profile as in use to anything that
            // checks IsInUse.
            return false;
        }
        /// <summary>
        /// These overrides pass the current static values to the base class on each read, so they
        /// follow later changes to ImageFormat and ImageMaxSize.
        /// </summary>
        protected override SystemImageFormat _imageFormat { get { return ImageFormat; } }
        protected override int _imageMaxSize { get { return ImageMaxSize; } }

        public string ClubSignatureImageUrl
        {
            // Both Id and ImageHash go into the query string; UpdateImage rewrites signature_hash
            // when the picture changes, so the URL changes with it.
            get { return ConnectedUser.GetBaseUrl(Id) + string.Format("/Home/CompanySignatureImage?id={0}&hash={1}", Id, ImageHash); }
        }
        #endregion properties

        #region contructors
        /// <summary>
        /// Loads the row by id with its own adapter and throws instead of returning a half-built
        /// object when the id is unknown.
        /// </summary>
        public CompanyProfile(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;

            using (var adapter = TableAdapters.Create<STCOMPANYPROFILETableAdapter>())
            {
                STCOMPANYPROFILEDataTable table = adapter.GetDataById(aId);
                // An unknown id gives an empty table; BLException with CompanyProfileNotFound is
                // the only failure this constructor raises itself.
                if (table.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.CompanyProfileNotFound);
                }

                // Only the first row is kept; it stays usable after the adapter is disposed
                // because the row still holds its DataTable.
                _row = (STCOMPANYPROFILERow)table.Rows[0];
            }
        }

        /// <summary>
        /// Wraps a row the caller already loaded, with no database access; the row is shared, not
        /// copied, so later edits to it show up in this object and the other way round.
        /// </summary>
        public CompanyProfile(ConnectedUser aConnectedUser, STCOMPANYPROFILERow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            _row = aRow;
        }
        #endregion contructors

        #region methods
        /// <summary>
        /// Name of the company
        /// </summary>
        #region Description 
        public override string Description { get { return _row.company_name.Trim(); } set { _row.company_name = BusinessObject.Truncate(value, 50); } }
        #endregion Description

        /// <summary>
        /// Email of the company
        /// </summary>
        #region Email 
        public string Email
        {
            get
            {
                // A database null is read as an empty string, so callers never get null from this
                // getter; ContactEmail, TelephoneNbr, SepaPrefix and the other nullable text
                // columns follow the same rule.
                return _row.IsemailNull() ? string.Empty : _row.email.Trim();
            }
            set
            {
                // The value is trimmed before storing, and calling Trim on a null value throws, so
                // an empty string is the way to blank this column.
                _row.email = value.Trim();
            }
        }
        #endregion Email

        /// <summary>
        /// Contact Email of the company
        /// </summary>
        #region Email 
        public string ContactEmail
        {
            get
            {
                return _row.Iscontact_emailNull() ? string.Empty : _row.contact_email.Trim();
            }
            set
            {
                _row.contact_email = value.Trim();
            }
        }
        #endregion ContactEmail

        /// <summary>
        /// Homepage of the company
        /// </summary>
        #region Homepage 
        public string Homepage
        {
            get
            {
                return _row.IshomepageNull() ? string.Empty : _row.homepage.Trim().ToLower();
            }
            set
            {
                _row.homepage = value.Trim().ToLower();
            }
        }
        #endregion Homepage

        /// <summary>
        /// Telephone number of the company
        /// </summary>
        #region TelephoneNbr 
        public string TelephoneNbr
        {
            get
            {
                return _row.Isphone_nbrNull() ? string.Empty : _row.phone_nbr.Trim();
            }
            set
            {
                _row.phone_nbr = value.Trim();
            }
        }
        #endregion TelephoneNbr

        public string SepaPrefix
        {
            get
            {
                // Unlike Email or TelephoneNbr, this value is neither trimmed nor case-normalized
                // in either direction.
                return _row.Issepa_prefixNull() ? string.Empty : _row.sepa_prefix;
            }
            set
            {
                _row.sepa_prefix = value;
            }
        }

        public string ResponsibleFullname
        {
            get
            {
                return _row.Isresponsible_fullnameNull() ? string.Empty : _row.responsible_fullname;
            }
            set
            {
                _row.responsible_fullname = value;
            }
        }
        /// <summary>
        /// Address of the company
        /// </summary>
        #region Address 
        public string Address { get { return _row.address; } set { _row.address = value; } }
        #endregion Address

        /// <summary>
        /// Address of the company + street number
        /// </summary>
        public string AddressWithStreetNumber
        {
            // Trim removes the trailing space when StreetNumber is empty: Address "Main Street"
            // and StreetNumber "" give "Main Street", and with "12" the result is "Main Street
            // 12".
            get { return (Address + " " + StreetNumber).Trim(); }
        }

        /// <summary>
        /// Zip of the address of the company
        /// </summary>
        #region Zip 
        public string Zip { get { return _row.zip; } set { _row.zip = value; } }
        #endregion Zip

        /// <summary>
        /// CountryCode of the address of the company
        /// </summary>
        #region CountryCode
        public string CountryCode { get { return _row.country; } set { _row.country = value; } }
        #endregion CountryCode

        public string CountryCodeFirstCharacter
        {
            get
            {
                // Falls back to "B" when CountryCode is null, empty or whitespace; otherwise it
                // takes the first character upper-cased, so "nl" gives "N".
                return string.IsNullOrWhiteSpace(CountryCode) ? "B" : CountryCode.Substring(0, 1).ToUpper();
            }
        }
        #region FullAddress
        /// <summary>
        /// Full address of the company
        /// </summary>
        public string FullAddress
        {
            get
            {
                // StreetNumber is not part of this check, so a profile with only a street number
                // still returns an empty full address.
                if ((Address.Length == 0) && (Zip.Length == 0) && (City.Length == 0))
                {
                    return string.Empty;
                }
                else
                {
                    // Address "Main Street", StreetNumber "12", Zip "1000" and City "Brussels"
                    // give "Main Street 12, 1000 Brussels".
                    return (Address + " " + StreetNumber + ", " + Zip + " " + City).Trim();
                }
            }
        }
        #endregion

        /// <summary>
        /// City of the address of the company
        /// </summary>
        #region City 
        public string City { get { return _row.city; } set { _row.city = value; } }
        #endregion City

        #region CompanyNumber
        public string CompanyNumber
        {
            get
            {
                var aRet = _row.vat_number;
                // Only for CountryCode exactly "BE" (case-sensitive) and a 9-character stored
                // value is a leading zero added: "123456789" becomes "0123456789", and a
                // 10-character value is returned as stored.
                return CountryCode == "BE" && aRet.Length == 9 ? "0" + aRet : aRet;
            }

            set
            {
                _row.vat_number = value;
            }
        }
        #endregion CompanyNumber

        #region Signature
        /// <summary>
        /// Signature of the company
        /// </summary>
        public byte[] Signature { get { return _row.IssignatureNull() ? null : _row.signature; } set { _row.signature = value; } }
        #endregion Signature

        /// <summary>
        /// BIC of the company
        /// </summary>
        #region BIC 
        public string BIC
        {
            get
            {
                // Normalization happens only on read and the setter stores the raw value, so the
                // database may hold spaces or lower case while this getter returns them removed: "
                // ab cd " reads as "ABCD".
                return _row.Isbank_bicNull() ? string.Empty : _row.bank_bic.Trim().ToUpper().Replace(" ", "");
            }
            set
            {
                _row.bank_bic = value;
            }
        }
        #endregion BIC

        /// <summary>
        /// IBAN of the company
        /// </summary>
        #region IBAN 
        public string IBAN
        {
            get
            {
                // Read-side normalization as with BIC: a stored "ab12 3456 " is returned as
                // "AB123456", and this normalized form is what the Peppol methods send.
                return _row.Isbank_account_nbrNull() ? string.Empty : _row.bank_account_nbr.Trim().ToUpper().Replace(" ", "");
            }
            set
            {
                _row.bank_account_nbr = value;
            }
        }
        #endregion IBAN

        /// <summary>
        /// Creditor Id of the company
        /// </summary>
        #region CreditorId 
        public string CreditorId
        {
            get
            {
                // Here both getter and setter strip hyphens and spaces and upper-case, so "be-12
                // abc" is stored and returned as "BE12ABC".
                return _row.Isbank_creditor_idNull() ? string.Empty : _row.bank_creditor_id.Replace("-", "").Replace(" ", "").Trim().ToUpper().Trim();
            }
            set
            {
                _row.bank_creditor_id = value.Replace("-", "").Replace(" ", "").Trim().ToUpper().Trim();
            }
        }
        #endregion CreditorId


        public string PeppolId
        {
            get { return _row.Ispeppol_idNull() ? string.Empty : _row.peppol_id; }
            set
            {
                // Handle null by clearing the value; otherwise set the string
                if (string.IsNullOrEmpty(value))
                {
                    // Null and empty both become a database null, and the getter turns that back
                    // into an empty string, so callers test for a registration with
                    // IsNullOrWhiteSpace.
                    _row.Setpeppol_idNull();
                }
                else
                {
                    _row.peppol_id = value;
                }
            }
        }

        public DateTime? PeppolCreatedOn
        {
            // Maps the nullable column to a nullable DateTime in both directions;
            // CreatePeppolSupplier sets it and nothing in this class clears it.
            get { return _row.Ispeppol_created_onNull() ? (DateTime?)null : _row.peppol_created_on; }
            set
            {
                if (value.HasValue)
                {
                    _row.peppol_created_on = value.Value;
                }
                else
                {
                    _row.Setpeppol_created_onNull();
                }
            }
        }

        /// <summary>
        /// StreetNumber of the address of the company
        /// </summary>
        #region StreetNumber 
        public string StreetNumber
        {
            get
            {
                return _row.Isstreet_nbrNull() ? string.Empty : _row.street_nbr;
            }
            set
            {
                _row.street_nbr = value;
            }
        }
        #endregion StreetNumber

        /// <summary>
        /// EnterpriseNumber of the company
        /// </summary>
        #region EnterpriseNumber 
        public string EnterpriseNumber
        {
            get
            {
                return _row.Isenterprise_nbrNull() ? string.Empty : _row.enterprise_nbr;
            }
            set
            {
                _row.enterprise_nbr = value;
            }
        }
        #endregion EnterpriseNumber

        public ImageInfo ImageInfo
        {
            get
            {
                // Null when there is no image; otherwise the URL carries the entity type, the id
                // and the file extension, and the hash lets a client notice a changed picture.
                if (!HasImage) return null;
                return new ImageInfo { Url = "type=companyprofile&data=" + Id + "&format=" + ImageFormatExtension, HashSha1 = ImageHash };

            }
        }
        public override string ImageHash
        {
            // Reserved characters are removed from the stored hash because the value is reused as
            // a cache key in LoadImage and as a query-string value in ClubSignatureImageUrl.
            get { return _row.Issignature_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(_row.signature_hash); }
        }
        #region image handling
        public override void LoadImage()
        {
            // A cached copy under the current hash is used first, and on a hit the method returns
            // without opening a database connection.
            if (HasImage)
            {
                Image aImage = ClubUtilities.GetPictureFromCache(ImageHash, "companyprofile", ImageFormatExtension);
                if (aImage != null) { Image = aImage; mPictureLoaded = true; return; }
            }
            using (var connection = ConnectedUser.GetConnection())
            {
                // On a cache miss the raw bytes are read from the database before the stored hash
                // is checked against them.
                _picture = (byte[])DLCompanyProfiles.SelectPicture(connection, Id);
            }
            mPictureLoaded = true;
            // Bytes that exist without a stored hash get one: UpdateImage computes it and writes
            // it back before the image is cached.
            if (_picture != null && !HasImage)
            {
                UpdateImage();
            }
            // A stored hash with no bytes behind it is cleared through UpdateImage; in every other
            // case the image is written to the cache under ImageHash.
            if (_picture == null && HasImage)
            {
                UpdateImage();
            }
            else ClubUtilities.StorePictureInCache(ImageHash, "companyprofile", Image, ImageFormat);
        }

        public override void UpdateImage()
        {
            using (var connection = ConnectedUser.GetConnection())
            {
                // A null picture clears the hash both in _row and in the database, so
                // HasImage-based checks and ImageHash stop reporting an image.
                if (_picture == null)
                {
                    _row.Setsignature_hashNull();
                    DLCompanyProfiles.UpdatePicture(connection, _picture, null, Id);
                }
                else
                {
                    // The hash is also set on _row so ImageHash reflects the new picture at once
                    // without reloading the row.
                    _row.signature_hash = ClubUtilities.Hash(_picture);
                    DLCompanyProfiles.UpdatePicture(connection, _picture, ClubUtilities.Hash(_picture), Id);
                }
            }
        }

        #endregion image handling

        /// <summary>
        /// Returns the enterprise identification, based on country.
        /// </summary>
        public static SupplierEnterpriseIdentification GetEnterpriseIdentification(string countryCode, string companyNumber)
        {
            // Both values are required here, and CreatePeppolSupplier relies on this throw being
            // caught by its own exception handler.
            if (string.IsNullOrWhiteSpace(countryCode) || string.IsNullOrWhiteSpace(companyNumber))
            {
                throw new ArgumentException("Country code and company number must be provided.");
            }

            var identification = new SupplierEnterpriseIdentification();

            switch (countryCode.ToUpperInvariant())
            {
                case "BE":
                    // Belgium: Enterprise number starts with 0 or 1, 10 digits
                    identification.EnterpriseNumber = companyNumber;
                    // The country code is prefixed exactly as passed: "BE" with "0123456789" gives
                    // EnterpriseNumber "0123456789" and VatNumber "BE0123456789".
                    identification.VatNumber = countryCode + companyNumber;
                    break;
                case "NL":
                    // Netherlands: KVK number (8 digits) or business V.A.T. number
                    identification.KvkNumber = companyNumber;
                    identification.VatNumber = countryCode + companyNumber;
                    break;
                case "DE":
                    // Germany: 9-digit V.A.T. number; tax numbers vary by state
                    identification.VatNumber = countryCode + companyNumber;
                    break;
                case "LU":
                    // Luxembourg: 11-digit national identification number or business V.A.T. number
                    identification.NationalIdentificationNumber = companyNumber;
                    identification.VatNumber = countryCode + companyNumber;
                    break;
                default:
                    // Countries without a case only get EnterpriseNumber set to the given number,
                    // with no VAT number.
                    identification.EnterpriseNumber = companyNumber;  // Placeholder: Not specified, use national identifier
                    break;
            }

            return identification;
        }

        /// <summary>
        /// Returns the enterprise identification
        /// </summary>
        /// <param name="countryCode">Country code</param>
        /// <param name="companyNumber">Company number</param>
        /// <param name="vatNumber">Valid Vat Number (Belgium xxxxxxxxx)</param>
        /// <returns></returns>
        public static SupplierEnterpriseIdentification GetEnterpriseIdentification(string countryCode, string companyNumber, string vatNumber)
        {
            if (string.IsNullOrWhiteSpace(countryCode))
            {
                throw new ArgumentException("Country code is required.");
            }

            var identification = new SupplierEnterpriseIdentification();

            switch (countryCode.ToUpperInvariant())
            {
                case "BE":
                    // A missing company number is checked as an empty string, so null fails the
                    // match and throws instead of causing a null reference error.
                    if (!Regex.IsMatch(companyNumber ?? "", @"^(0|1)\d{9}$"))
                        throw new ArgumentException("Belgian enterprise number must be 10 digits starting with 0 or 1.");
                    identification.EnterpriseNumber = companyNumber;
                    // For Belgium the VAT number is optional: a value not matching "BE" plus 10
                    // digits is dropped silently rather than rejected.
                    if (!string.IsNullOrWhiteSpace(vatNumber) && Regex.IsMatch(vatNumber, @"^BE\d{10}$"))
                    {
                        identification.VatNumber = vatNumber;
                    }
                    break;
                case "NL":
                    if (!Regex.IsMatch(companyNumber ?? "", @"^\d{8}$"))
                        throw new ArgumentException("Dutch KVK number must be 8 digits.");
                    identification.KvkNumber = companyNumber;
                    if (!string.IsNullOrWhiteSpace(vatNumber) && Regex.IsMatch(vatNumber, @"^NL\d{9}B\d{2}$"))
                    {
                        // For the Netherlands the VAT number goes into the VatNumbers list, not
                        // VatNumber, and only when it matches "NL", 9 digits, "B" and 2 digits,
                        // such as "NL123456789B01".
                        identification.VatNumbers = new List<string> { vatNumber };
                    }
                    break;
                case "DE":
                    // Germany is the one case where the company number is ignored and a VAT number
                    // matching "DE" plus 9 digits is mandatory.
                    if (string.IsNullOrWhiteSpace(vatNumber) || !Regex.IsMatch(vatNumber, @"^DE\d{9}$"))
                        throw new ArgumentException("Valid German VAT number required (DE followed by 9 digits).");
                    identification.VatNumber = vatNumber;
                    break;
                case "LU":
                    if (!string.IsNullOrWhiteSpace(companyNumber) && Regex.IsMatch(companyNumber, @"^\d{11}$"))
                    {
                        identification.NationalIdentificationNumber = companyNumber;
                    }
                    if (!string.IsNullOrWhiteSpace(vatNumber) && Regex.IsMatch(vatNumber, @"^LU\d{8}$"))
                    {
                        identification.VatNumber = vatNumber;
                    }
                    // Luxembourg accepts either identifier; each one is kept only if its own
                    // pattern matches, and the method throws only when neither survives.
                    if (string.IsNullOrWhiteSpace(identification.NationalIdentificationNumber) && string.IsNullOrWhiteSpace(identification.VatNumber))
                        throw new ArgumentException("Luxembourg: Either 11-digit national ID or valid VAT (LUXXXXXXXX) is required.");
                    break;
                case "IE":
                    if (!string.IsNullOrWhiteSpace(companyNumber) && Regex.IsMatch(companyNumber, @"^(\d{6}|[0-9]{7}[A-Z]{1,2}|[0-9A-Z]{8})$"))
                    {
                        identification.EnterpriseNumber = companyNumber;
                    }
                    if (!string.IsNullOrWhiteSpace(vatNumber) && Regex.IsMatch(vatNumber, @"^IE(\d{7}[A-Z]{1,2}|\d[A-Z]\d{5}[A-Z])$"))
                    {
                        identification.VatNumber = vatNumber;
                    }
                    // Ireland requires both identifiers to pass their patterns, so one valid value
                    // on its own still throws.
                    if (string.IsNullOrWhiteSpace(identification.EnterpriseNumber) || string.IsNullOrWhiteSpace(identification.VatNumber))
                        throw new ArgumentException("Ireland: Both enterprise number and valid VAT number required.");
                    break;
                case "SE":
                    if (!Regex.IsMatch(companyNumber ?? "", @"^\d{10}$"))
                        throw new ArgumentException("Swedish enterprise number must be 10 digits.");
                    identification.EnterpriseNumber = companyNumber;
                    break;
                // As in the two-argument overload, any other country passes the company number
                // through unchecked and ignores vatNumber.
                default:
                    identification.EnterpriseNumber = companyNumber;
                    break;
            }

            return identification;
        }

        public ReturnModel CreatePeppolSupplier()
        {
            try
            {
                // Builds the registration payload from the current properties, so unsaved edits in
                // _row are sent as they stand.
                var supplier = new NewSupplier();
                var names = new List<SupplierName>() { new SupplierName() { Value = Description } };

                // The country lookup is null-conditional: an unknown or empty code sends "Belgium"
                // as the country name.
                var countryDescription = Countries.FillByCountryCode(CountryCode)?.CountryName ?? "Belgium";
                supplier.Names = names;
                supplier.Country = countryDescription;         // Supply nice name rather than code, see Empty response!
                supplier.Street = Address;
                supplier.StreetNumber = StreetNumber;
                supplier.Zip = Zip;
                supplier.City = City;
                supplier.Email = Email;
                supplier.Homepage = Homepage;
                supplier.ContactEmail = ContactEmail;
                supplier.PhoneNumber = TelephoneNbr;
                supplier.Ibans = new List<SupplierIban>() { new SupplierIban() { Value = IBAN } };
                // Uses the two-argument overload with CompanyNumber, so a Belgian 9-digit number
                // is sent with its leading zero added, and a blank country code or number throws
                // into the catch below.
                supplier.EnterpriseIdentification = GetEnterpriseIdentification(CountryCode, CompanyNumber);
                supplier.PeppolReceiver = false; // otherwise registration fails, "receiver already registred"
                string url = ConnectedUser.GetGenapiUrl();
                string upserturl = "/api/ibanity/GarvobexCreateSupplier";  // upsert
                var dictionairy = new Dictionary<string, string>();
                var client = new HttpClientHelper(new HttpClient(), url);
                dictionairy.Add("x_auth_token", "<x-auth-token>");
                client.AddApplicationJsonHeader();
                client.AddHeader(dictionairy);
                // The async post is run on a thread-pool task and waited on with Result, which
                // blocks the caller; a failure surfaces as an AggregateException and ends in the
                // catch block.
                var post = Task.Run(async () => { return await client.Post(supplier, upserturl); });
                var response = post.Result;

                if (response.IsSuccessStatusCode)
                {
                    var results = Task.Run(async () => { return await response.Content.ReadAsStringAsync(); });

                    var responseDT = JsonConvert.DeserializeObject<Peppol.HttpAPIResponseDT>(results.Result);
                    // An HTTP success can still carry an application-level failure, so the status
                    // code in the response body decides whether anything is saved.
                    if (responseDT.StatusCode == AppStatusCode.Success)
                    {
                        // On success the response message is taken as the new supplier id, and the
                        // row is saved only after both Peppol fields have been set, so they are
                        // stored together.
                        PeppolId = (string)responseDT.ResponseMessage;
                        PeppolCreatedOn = ConnectedUser.Now;

                        using (var adapter = TableAdapters.Create<DLGeneralTableAdapters.STCOMPANYPROFILETableAdapter>())
                        {
                            adapter.Update(_row);
                            ConnectedUser.SendClubInfo("Peppol supplier created", "Peppol supplier created for company: " + Description);
                            return ReturnModelSuccess;
                        }
                    }
                    // An application-level failure returns the response message as an Error
                    // without logging it or changing the row.
                    return new ReturnModel(responseDT.ResponseMessage.ToString(), ReturnCodes.Error);
                }
                else
                {
                    // An HTTP failure is logged with the full response detail while the caller
                    // gets the shorter reason from PeppolFailureReason.
                    string detail;
                    var reason = PeppolFailureReason(response, out detail);
                    InsertLoggingError(upserturl + " failed: " + detail, "CreatePeppolSupplier");
                    return new ReturnModel(reason, ReturnCodes.Error);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the ArgumentException from GetEnterpriseIdentification,
                // is logged and returned instead of thrown.
                InsertLoggingError(ex, "CreatePeppolSupplier", "");
                return new ReturnModel(ex);
            }
        }

        public ReturnModel UpdatePeppolSupplier()
        {
            try
            {
                // The update payload omits the country and the enterprise identification, so those
                // are sent only at registration.
                var model = new Supplier();
                var names = new List<SupplierName>() { new SupplierName() { Value = Description } };
                model.Names = names;
                model.Street = Address;
                model.StreetNumber = StreetNumber;
                model.Zip = Zip;
                model.City = City;
                model.Email = Email;
                model.Homepage = Homepage;
                model.ContactEmail = ContactEmail;
                model.PhoneNumber = TelephoneNbr;
                var iban = new SupplierIban() { Value = IBAN };
                var ibans = new List<SupplierIban>() { iban };

                model.Ibans = ibans;
                model.PeppolReceiver = false;

                // Guid.Parse throws a FormatException when PeppolId is not a GUID string; that
                // lands in the catch and returns as an error.
                var eventRequest = new Peppol.PeppolSupplierRequest()
                {
                    Id = Guid.Parse(PeppolId),
                    Model = model
                };
                string url = ConnectedUser.GetGenapiUrl();
                string upserturl = "/api/ibanity/GarvobexUpdateSupplier";  // upsert - in lieu of the old api/ChangePeppolProfile/
                var dictionairy = new Dictionary<string, string>();
                var client = new HttpClientHelper(new HttpClient(), url);
                dictionairy.Add("x_auth_token", "<x-auth-token>");
                client.AddApplicationJsonHeader();
                client.AddHeader(dictionairy);
                var post = Task.Run(async () => { return await client.Post(eventRequest, upserturl); });
                var response = post.Result;

                if (response.IsSuccessStatusCode)
                {
                    var results = Task.Run(async () => { return await response.Content.ReadAsStringAsync(); });

                    var responseDT = JsonConvert.DeserializeObject<Peppol.HttpAPIResponseDT>(results.Result);
                    if (responseDT.StatusCode == AppStatusCode.Success)
                    {
                        // The id from the response replaces the stored one, and the row is saved
                        // here as well as in Update afterwards.
                        PeppolId = (string)responseDT.ResponseMessage;
                        using (var adapter = TableAdapters.Create<DLGeneralTableAdapters.STCOMPANYPROFILETableAdapter>())
                        {
                            adapter.Update(_row);
                            InsertLoggingInformation("Peppol profile for " + Description + " updated in Peppol.", "UpdatePeppolSupplier");
                            return ReturnModelSuccess;
                        }
                    }

                    // Unlike CreatePeppolSupplier, an application-level failure here is logged
                    // before it is returned.
                    InsertLoggingError(responseDT.ResponseMessage.ToString(), "UpdatePeppolSupplier");
                    return new ReturnModel(responseDT.ResponseMessage.ToString(), ReturnCodes.Error);
                }
                else
                {
                    string detail;
                    var reason = PeppolFailureReason(response, out detail);
                    InsertLoggingError(upserturl + " failed: " + detail, "UpdatePeppolSupplier");
                    // A 404 is the only HTTP failure turned into a success result, with a message
                    // key instead of an error.
                    if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        // Garvobex no longer knows this supplier (404). Drop the stale id so the next save
                        // triggers a fresh register instead of failing forever.
                        InsertLoggingInformation("Peppol id " + PeppolId + " dropped for company profile " + Description + ": Garvobex no longer knows this supplier.", "UpdatePeppolSupplier");
                        // The id is cleared only in memory; it reaches the database when the
                        // caller saves the row afterwards, as Update does after a success result.
                        PeppolId = null;
                        return new ReturnModel("msgPeppolRegistrationDropped", ReturnCodes.Success);
                    }
                    return new ReturnModel(reason, ReturnCodes.Error);
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "UpdatePeppolSupplier", "");
                return new ReturnModel(ex);
            }
        }

        public ReturnModel DeletePeppolProfile()
        {
            try
            {
                // Without a stored id there is nothing to remove remotely, and a
                // CompanyProfileNotFound code is returned instead of an error or exception.
                if (string.IsNullOrWhiteSpace(PeppolId))
                {
                    return new ReturnModel("No Peppol ID found", ReturnCodes.CompanyProfileNotFound); //Nothing to delete or already deleted
                }

                string url = ConnectedUser.GetGenapiUrl();
                string upserturl = "/api/ibanity/GarvobexDeleteSupplier";  // upsert
                var eventRequest = new Peppol.PeppolSupplierRequest();
                // The request carries only the id parsed from PeppolId; a value that is not a GUID
                // throws and is returned through the catch block.
                eventRequest.Id = Guid.Parse(PeppolId);
                eventRequest.Model = null; //SUPPLIER IS NOT PASSED BY THE BUSINESS LAYER - ONLY THE ID IF APPLICABLE
                var dictionairy = new Dictionary<string, string>();
                var client = new HttpClientHelper(new HttpClient(), url);
                dictionairy.Add("x_auth_token", "<x-auth-token>");
                client.AddApplicationJsonHeader();
                client.AddHeader(dictionairy);
                var post = Task.Run(async () => { return await client.Post(eventRequest, upserturl); });

                var response = post.Result;

                if (response.IsSuccessStatusCode)
                {
                    var content = Task.Run(async () => { return await response.Content.ReadAsStringAsync(); }).Result;
                    var result = JsonConvert.DeserializeObject<object>(content);
                    // After a successful remote delete the id is cleared and the row saved at
                    // once, so a later Update does not try to update the removed supplier.
                    PeppolId = null;
                    using (var adapter = TableAdapters.Create<DLGeneralTableAdapters.STCOMPANYPROFILETableAdapter>())
                    {
                        adapter.Update(_row);
                        return ReturnModelSuccess;
                    }
                }
                else
                {
                    string detail;
                    var reason = PeppolFailureReason(response, out detail);
                    InsertLoggingError(upserturl + " failed: " + detail, "DeletePeppolProfile");
                    // A 404 means the supplier is already gone remotely, so the id is cleared and
                    // saved and success is returned, the same as a real delete.
                    if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        // Garvobex no longer knows this supplier - already gone remotely.
                        // Clear the stale id locally so the next save
                        // triggers a fresh registration instead of failing forever on this id.
                        PeppolId = null;
                        using (var adapter = TableAdapters.Create<DLGeneralTableAdapters.STCOMPANYPROFILETableAdapter>())
                        {
                            adapter.Update(_row);
                            return ReturnModelSuccess;
                        }
                    }
                    return new ReturnModel(reason, ReturnCodes.Error);
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "DeletePeppolProfile", "");
                return new ReturnModel(ex);
            }
        }

        /// <summary>
        /// Delete the row from the dataset. Normally, this should be done through a stored procedure.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            // Id and PeppolId are read into locals before the database row is deleted, and the
            // remote cleanup below depends on the saved id.
            int aId = Id;
            string aPeppolId = PeppolId;
            using (var adapter = TableAdapters.Create<DLGeneralTableAdapters.STCOMPANYPROFILETableAdapter>())
            {
                adapter.Delete(aId);
            }

            using (var conn = ConnectedUser.GetConnection())
            {
                // Runs the same cleanup that Update runs after each save, here after the row has
                // been removed.
                DLClubProfiles.CleanNotExistingCompanyProfiles(conn);
            }

            if (!string.IsNullOrWhiteSpace(aPeppolId))
            {
                // Remote removal comes after the local delete, and its outcome does not affect the
                // result.
                DeletePeppolProfile(); //Clean up if necessary, but ignore return value
            }

            // Returns true once the local delete and cleanup have run; exceptions from them are
            // not caught here.
            return true;
        }
        #endregion methods

        /// <summary>
        /// Maps a failed Peppol (GenAPI / Garvobex) call to a localized reason, e.g. the
        /// receiver is not on PEPPOL (Garvobex returns a 404) instead of a blanket failure.
        /// The complete response is returned through aDetail for the admin log.
        /// </summary>
        private static string PeppolFailureReason(HttpResponseMessage aResponse, out string aDetail)
        {
            // Starts with the response's status line and headers so the log has something useful
            // even when the body cannot be read.
            aDetail = aResponse.ToString();
            try
            {
                var content = Task.Run(async () => { return await aResponse.Content.ReadAsStringAsync(); }).Result;
                if (!string.IsNullOrWhiteSpace(content))
                {
                    // A non-empty body is placed in front of the status text in the detail, even
                    // when it turns out not to be valid JSON.
                    aDetail = content + "\r\n" + aDetail;
                    var message = JsonConvert.DeserializeObject<Peppol.HttpAPIResponseDT>(content)?.ResponseMessage?.ToString();
                    // The 404 check comes only after a non-empty body, so a 404 with an empty body
                    // falls through to the generic status text below.
                    if (aResponse.StatusCode == System.Net.HttpStatusCode.NotFound) return "msgPeppolSupplierNotFound";
                    if (!string.IsNullOrWhiteSpace(message)) return message;
                }
            }
            catch { /* keep the status line as reason */ }
            // Fallback when the body is empty, has no message or fails to parse, for example
            // "Peppol: 500 Internal Server Error".
            return string.Format("Peppol: {0} {1}", (int)aResponse.StatusCode, aResponse.ReasonPhrase);
        }

        public override ReturnModel Update(string aEmployee)
        {
            try
            {
                string message = string.Empty;
                // The remote supplier is updated before the local save, and only for profiles that
                // already have a Peppol id.
                if (!string.IsNullOrWhiteSpace(PeppolId))
                {
                    var result = UpdatePeppolSupplier();
                    // A failed remote update returns without saving, so local edits stay unsaved
                    // in _row and the database keeps its old values.
                    if (result.ReturnCode != ReturnCodes.Success)
                    {
                        return result;
                    }
                    message = result.Message;
                }
                using (var adapter = TableAdapters.Create<DLGeneralTableAdapters.STCOMPANYPROFILETableAdapter>())
                {
                    // This save also writes a PeppolId cleared by UpdatePeppolSupplier after a
                    // 404, which makes the next registration start fresh.
                    adapter.Update(_row);
                    using (var conn = ConnectedUser.GetConnection())
                    {
                        DLClubProfiles.CleanNotExistingCompanyProfiles(conn);
                    }
                    // The message from the remote update, such as the dropped-registration key, is
                    // passed on with the success code; it is empty when no Peppol id was set.
                    return new ReturnModel(message, ReturnCodes.Success);
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "Update", "");
                return ReturnModelException(ex);
            }
        }
    }
}
