/*
 * Wraps one club profile row and exposes its columns as properties, mostly turning database nulls
 * into empty strings or zero. Company, bank and creditor fields use the linked company profile
 * first and fall back to the club's own columns. Reading CompanyProfile on an unlinked club can
 * link it to a matching profile, or create and save a new one. Feature switches are read through
 * GetParameterValue, and eGym products are fetched once and kept in memory. Update saves the row
 * and, when the number of active clubs crosses the one-versus-many line, moves POS stock between
 * item rows and per-club stock rows; UpdateImage stores the logo plus a white-backed copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using static Drabezo.TorveNo.BusinessLayer.BusinessObject;
using System.Threading.Tasks;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.Egym;


namespace Drabezo.TorveNo.BusinessLayer
{
	public partial class Club : BaseImageEntity, IImageEntity
	{

        #region fields

        /// <summary>
        /// Backing row for almost every property here. Setters only change this in-memory row;
        /// nothing reaches the database until Update runs, except UpdateTicketHeader, which writes
        /// its one column directly.
        /// </summary>
        private DLGeneral.STDBPROFILERow _row;
        private ClubTasks mTasks;
        /// <summary>
        /// Stays null until the TechnogymFactory property first creates it, and then holds that
        /// single instance for the life of this object.
        /// </summary>
        public TechnogymFactory _technogymFactory;
		/// <summary>
		/// Cache for EgymProducts: null means not loaded yet. An empty list means no API key was
		/// set or the call did not succeed. In both cases the empty list is kept and the API is not
		/// called again.
		/// </summary>
		private List<Egym.eGymProduct> mEgymProducts;

        private TermsAgreementCache _lastTermsAgreementCache;

        #endregion

        // Batch size for SqlBulkCopy-based log persistence.
        const int    LogBatchSize    = 5000;
        const int    LogBudgetSeconds = 120;

        private BusinessObject.JobFailures mCleanFailures;

		private Feeds mFeeds;

        private const string LeadFirstActionSql = @"
            SELECT
                CONVERT(char(7), s.created_on, 126) AS MonthKey,
                SUM(CASE WHEN fa.first_action >= s.created_on THEN 1 ELSE 0 END) AS LeadCount,
                AVG(CASE WHEN fa.first_action >= s.created_on THEN CAST(DATEDIFF(MINUTE, s.created_on, fa.first_action) AS float) END) AS AvgMinutes,
                SUM(CASE WHEN fa.first_action >= s.created_on AND DATEDIFF(MINUTE, s.created_on, fa.first_action) <= @SlaMinutes THEN 1 ELSE 0 END) AS WithinSlaCount,
                SUM(CASE WHEN fa.first_action IS NULL THEN 1 ELSE 0 END) AS NotFollowedUp
            FROM Sales.STSALE AS s
            OUTER APPLY (
                SELECT MIN(ss.finished_date) AS first_action
                FROM Sales.STSALESTEP AS ss
                WHERE ss.sale_id = s.sale_id AND ss.result_id IS NOT NULL AND ss.finished_date IS NOT NULL
                  AND ss.created_by NOT IN ('Online Registration', 'Website chatbot')
            ) fa
            WHERE s.created_on >= @FromDate AND s.created_on <= @ToDate
              AND (s.owner_id = @OwnerId OR (@OwnerId = 0 AND s.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
            GROUP BY CONVERT(char(7), s.created_on, 126)
            ORDER BY CONVERT(char(7), s.created_on, 126)";

        private const string GhostMembersMetricName = "Ghost members count";

        #region constructor

        /// <summary>
        /// The setters are private, so only this class changes these flags. They start true and are
        /// set through SetLicense, which both constructors and Refresh call only after _row has
        /// been assigned.
        /// </summary>
        public bool PlannerLicensed { get; private set; } = true;
		public bool MemberLicensed { get; private set; } = true;
		public bool BarLicensed { get; private set;  } = true;
		public bool LicenseValid { get; private set; } = true;


		/// <summary>
		/// Refresh either builds a default unsaved row when aId is 0, or loads the row and throws
		/// BLException when that owner is not found.
		/// </summary>
		public Club(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            Refresh(aId);
        }

        /// <summary>
        /// Uses the given row as it is, with no database read. Changes made through this object
        /// therefore change that same row instance.
        /// </summary>
        public Club(ConnectedUser aConnectedUser, DLGeneral.STDBPROFILERow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
			SetLicense(LicenseKey);
        }

        /// <summary>
        /// Returns null when there is no image. The Url is a query fragment carrying the format
        /// extension, and the SHA-1 hash lets a client tell whether the logo changed.
        /// </summary>
        public ImageInfo ImageInfo
        {
            get
            {
                if (!HasImage) return null;
                return new ImageInfo() { Url = "type=club_logo&format=" + ImageFormatExtension, HashSha1 = ImageHash };
            }
        }

       

        /// <summary>
        /// When CompanyId is set, the CompanyProfile getter goes straight to the lookup by id, so
        /// reading the name here cannot start the link-or-create path.
        /// </summary>
        public string CompanyName
        {
            get
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    return CompanyProfile.Description;
                }
                else if (!_row.Iscompany_nameNull())
                {
                    return _row.company_name;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    CompanyProfile.Description = value;
                }
                // The row column is written even when a profile is linked. It then stays in step
                // with the profile and still serves as the fallback if the link is later removed.
                _row.company_name = value;
            }
        }

        public string CompanyNumber
        {
            get
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    return CompanyProfile.CompanyNumber;
                }
                else if (!_row.IsvatNull())
                {
                    return _row.vat;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    CompanyProfile.CompanyNumber = value;
                }
                _row.vat = value;
            }
        }
        public string SepaPrefix
        {
            get
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    return CompanyProfile.SepaPrefix;
                }
                else if (!_row.Issepa_prefixNull())
                {
                    return _row.sepa_prefix;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    CompanyProfile.SepaPrefix = value;
                }
                _row.sepa_prefix = value;
            }
        }
        /// <summary>
        /// Only the linked profile's IBAN, otherwise empty. IBANSepa uses it as the fallback when
        /// the club has no account of its own.
        /// </summary>
        public string IBANCompanyProfile
        {
            get
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    return CompanyProfile.IBAN;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// A null column and an empty string both give an empty result, so IBANSepa can test Length
        /// alone.
        /// </summary>
        public string IBAN
        {
            get
            {
                if (!_row.Isbank_account_nbrNull() && !string.IsNullOrEmpty(_row.bank_account_nbr))
                {
                    return (_row.bank_account_nbr);
                }
                return string.Empty;
            }
            set
            {
                _row.bank_account_nbr = value;
            }
        }
        

        public string BIC
        {
            get
            {
                return _row.bank_bic;
            }
            set
            {
                _row.bank_bic = value;
            }
        }

        /// <summary>
        /// The club's own account wins. For example, a club IBAN of "" with a profile IBAN set
        /// returns the profile's value; a club IBAN that is set is returned even if the profile has
        /// another one.
        /// </summary>
        public string IBANSepa
        {
            get
            {
                if (IBAN.Length > 0)
                {
                    return IBAN;
                }
                return IBANCompanyProfile;
            }
        }
        /// <summary>
        /// Same order as IBANSepa. The profile BIC is used only when the club BIC is empty and a
        /// profile is linked and resolved; otherwise the result is empty.
        /// </summary>
        public string BICSepa
        {
            get
            {
                if (BIC.Length > 0)
                {
                    return BIC;
                }
                else if (CompanyId.HasValue && CompanyProfile != null)
                {
                    return CompanyProfile.BIC;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string CreditorId
        {
            get
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    return CompanyProfile.CreditorId;
                }
                else if (!_row.Isbank_creditor_idNull())
                {
                    return _row.bank_creditor_id;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (CompanyId.HasValue && CompanyProfile != null)
                {
                    CompanyProfile.CreditorId = value;
                }
                _row.bank_creditor_id = value;
            }
        }

        /// <summary>
        /// A null column maps to null. Setting null clears the column instead of storing 0.
        /// </summary>
        public int? CompanyId
        {
            get
            {
                if (_row.Iscompany_idNull())
                {
                    return null;
                }
                return _row.company_id;
            }
            set
            {
                if (value.HasValue)
                {
                    _row.company_id = value.Value;
                }
                else
                {
                    _row.Setcompany_idNull();
                }
            }
        }
        /// <summary>
        /// Reading this property can write to the database. If no company_id is stored and the club
        /// has a name, it links the first profile that matches, or builds a new profile from the
        /// club's own fields, saves it, links it and then calls Update. It returns null at once
        /// only when the club is unlinked and has no name.
        /// </summary>
        public CompanyProfile CompanyProfile
        {
            get
            {
                if (_row.Iscompany_idNull())
                {
                    if (CompanyName.Length == 0) return null;
                    // A number match counts only when the club number is non-empty, so two blank
                    // numbers never match. A name match is also allowed, and the first profile
                    // that matches either way is linked.
                    foreach (var compprofile in ConnectedUser.CompanyProfiles)
                    {
                        if ((CompanyNumber.Length > 0 && compprofile.CompanyNumber == CompanyNumber) || (CompanyName.Length > 0 && compprofile.Description == CompanyName))
                        {
                            // This club doesnt have a link with a company profile but the company exists and can be linked here
                            _row.company_id = compprofile.Id;
                            Update();
                            return compprofile;
                        }
                    }
                    // This club doesnt have a link with a company profile but should have since there is a company name and vat number record
                    // Create a new Profile based on company clubs data
                    var prof = ConnectedUser.CompanyProfiles.AddNew();
                    prof.Description = CompanyName;
                    prof.Email = Email;
                    // The last space-separated token is taken as the street number and removed
                    // from the address. For example, "Kerkstraat 12" gives StreetNumber "12" and
                    // Address "Kerkstraat".
                    prof.StreetNumber = Address.Length > 0 ? Address.Split(' ').LastOrDefault() : string.Empty;
                    prof.Address = string.IsNullOrEmpty(prof.StreetNumber) ? Address.Trim() : Address.Replace(prof.StreetNumber, "").Trim();
                    prof.City = City;
                    prof.Zip = Zip;
                    prof.CountryCode = CountryCode;
                    prof.Homepage = Website;
                    prof.TelephoneNbr = TelephoneNumber;
                    prof.SepaPrefix = SepaPrefix;                                                               
                    prof.BIC = BIC;
                    prof.IBAN = IBAN; 
                    prof.CreditorId = CreditorId; 
					//check if belgian formatted number (9 digits)
					if(CompanyNumber.Length == 9 && CountryCode == "BE")
					{
						prof.CompanyNumber = "0" + CompanyNumber;
					} else
					{
						prof.CompanyNumber = CompanyNumber; 
					}                    
                    prof.ContactEmail = Email; 
                    // The profile is saved before its Id is read, so company_id receives the id it
                    // was stored under. Update then saves that link on the club row.
                    prof.Update("upgrade");
                    _row.company_id = prof.Id;
                    Update();

                }
                // After linking, the profile is found by id in ConnectedUser.CompanyProfiles; if
                // that collection has no such id, the result is whatever FindByCompanyId gives.
                return ConnectedUser.CompanyProfiles.FindByCompanyId(_row.company_id);
            }
            // Only changes the row's company_id. It is not saved until Update is called.
            set
            {
                if (value == null)
                {
                    _row.Setcompany_idNull();
                }
                else
                {
                    _row.company_id = value.Id;
                }
            }
        }

        protected override System.Drawing.Imaging.ImageFormat _imageFormat => ImageFormat;
        protected override int _imageMaxSize => ImageMaxSize;
        /// <summary>
        /// Id is the owner column. It is 0 for the unsaved default row from Refresh(0), and Update,
        /// Delete, UpdateImage and UpdateTicketHeader all do nothing for an Id of 0.
        /// </summary>
        public override int Id
        {
            get
            {
                return _row.owner;
            }
        }

        public override int OwnerId => Id;

        /// <summary>
        /// True only while the row's own state is Deleted inside its DataTable.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return _row.RowState == DataRowState.Deleted;
            }
        }
        public override bool IsInUse()
        {
            return false; // entity is ALWAYS a single instance, never used to reference another one
        }

        /// <summary>
		/// Short Description
		/// </summary>
		public override string Description
		{
			get
			{
				return _row.name.Trim();
			}
			set
			{
				_row.name = value;
			}
		}

        public string SepaPmtInfoId
        {
            get
            {
                if (!_row.Issepa_pmtinfidNull())
                {
                    return _row.sepa_pmtinfid.Trim();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Removes only the six listed characters and keeps spaces. For example, "Gym &amp; Co."
        /// becomes "Gym  Co", with two spaces where the ampersand was.
        /// </summary>
        public string NameStripped => _row.name.Trim().Replace("&","").Replace(".", "").Replace("\\", "").Replace("/", "").Replace(";", "").Replace(":", "");

        /// <summary>
        /// Active flag
        /// </summary>
        public override bool Active
        {
            get
            {
                return _row.active;
            }
            set
            {
                _row.active = value;
            }
        }

        public TechnogymFactory TechnogymFactory
        {
            get
            {
                if (_technogymFactory == null) _technogymFactory = new TechnogymFactory(this.ConnectedUser, this);
                return _technogymFactory;
            }
        }

        /// <summary>
        /// Flags compared with "1" are opt-in: a missing or any other value reads as false. The
        /// parameter is looked up with this club's Id.
        /// </summary>
        public bool EnableMemberPoints
        {
            get
            {
                return GetParameterValue("enable_member_points", Id) == "1";
            }
        }
        public bool EnableMemberCredit
        {
            get
            {
                return GetParameterValue("enable_member_credit", Id) == "1";
            }
        }
        public bool EnableMemberTableItems
        {
            get
            {
                return GetParameterValue("enable_member_table_items", Id) == "1";
            }
        }
        public bool CoachEnabled
        {
            get
            {
                return GetParameterValue("enable_virtual_fitness", Id) == "1";
            }
        }
        /// <summary>
        /// Unlike the opt-in flags above, this one and WebInvoicesEnabled are opt-out: they are
        /// true for any value except exactly "0".
        /// </summary>
        public bool CommunityEnabled
        {
            get 
            {
                return GetParameterValue( "community_enabled", Id) != "0";
            }
        }
        public bool WebInvoicesEnabled
        {
            get
            {
                return GetParameterValue("enable_web_invoices", Id) != "0";
            }
        }
        public bool WebHomeWorkoutsEnabled
        {
            get
            {
                return GetParameterValue("enable_web_home_workouts", Id) == "1";
            }
        }
        public bool WebNutritionEnabled
        {
            get
            {
                return GetParameterValue("enable_web_nutrition", Id) == "1";
            }
        }

        public bool WebOnDemandEnabled
        {
            get
            {
                return GetParameterValue("enable_web_ondemand", Id) == "1";
            }
        }

        public bool WebMyWellnessEnabled
        {
            get
            {
                return GetParameterValue("enable_web_mywellness", Id) == "1";
            }
        }
        /// <summary>
        /// Punctuation is removed and the listed accented letters are folded to plain ones. The
        /// text is then turned into UTF-8 bytes and decoded as ASCII, so each byte of any other
        /// non-ASCII character becomes '?', and every '?' is then removed. For example, "Café Zoë™"
        /// gives "Cafe Zoe".
        /// </summary>
        public string NameANSI
		{
			get
			{
                string lResult = Description;
                lResult = lResult.Replace("/", "").Replace(":", "").Replace(";", "").Replace(">", "").Replace("<", "").Replace("&", "").
                    Replace("é", "e").Replace("è", "e").Replace("á", "a").Replace("à", "a").Replace("ë", "e").Replace("ê", "e").
                    Replace("ù", "u").Replace("ï", "i").Replace("ç", "c").Replace("ö", "o").Replace("ä", "a").Replace("ü", "u").
                    Replace("ô", "o").Replace("î", "i").Replace("ñ", "n").Replace("Ü", "U").Replace("Ö", "O").Replace("Ï", "I").Replace("õ", "o").
                    Replace("*", "");
                                
                lResult = Encoding.ASCII.GetString(Encoding.UTF8.GetBytes(lResult));
                return lResult.Replace("?", "");
			}
		}
        /// <summary>
        /// The company name is preferred over the club name when one is set. MakeSepaText is given
        /// a limit of 70.
        /// </summary>
        public string SepaNameANSI
        {
            get{
                string lResult;
                if (string.IsNullOrEmpty(CompanyName))
                {
                    lResult = ClubUtilities.MakeSepaText(Description, 70);
                }
                else
                {
                    lResult = ClubUtilities.MakeSepaText(CompanyName, 70);
                }
                return lResult;
            }
        }
        public string Address
		{
			get
			{
				if (!_row.IsaddressNull())
				{
					return _row.address;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				_row.address = value;
			}
		}
        /// <summary>
        /// Blank parts are dropped before joining. For example, Address "Main 1", Zip "" and City
        /// "Gent" give "Main 1, Gent" with no empty gap.
        /// </summary>
        public string FullAddress
        {
            get
            {
                List<string> lAddressComps = new List<string> { Address?.Trim(), Zip?.Trim(), City?.Trim() };
                lAddressComps.RemoveAll(x => string.IsNullOrWhiteSpace(x));
                return string.Join(", ", lAddressComps);
            }
        }
        /// <summary>
        /// City
        /// </summary>
        public string City
		{
			get
			{
				if (!_row.IscityNull())
				{
					return _row.city;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				_row.city = value;
			}
		}

		/// <summary>
		/// Homepage url
		/// </summary>
		public string Website
		{
			get
			{
				return _row.url;
			}
			set
			{
				_row.url = value;
			}
		}

        /// <summary>
        /// Homepage url, prefixed with https:// when no scheme is given
        /// </summary>
        public string WebsiteWithHttps
        {
            get
            {
                return WithHttps(Website);
            }
        }

        private static string WithHttps(string aUrl)
        {
            if (string.IsNullOrWhiteSpace(aUrl))
            {
                return string.Empty;
            }
            aUrl = aUrl.Trim();
            if (aUrl.ToLower().StartsWith("http"))
            {
                return aUrl;
            }
            return "https://" + aUrl;
        }

        /// <summary>
        /// Social media 1
        /// </summary>
        public string SocialMediaTag1
        {
            // The stored tag is lowercased before the scheme is added, so the whole returned URL
            // is lowercase, path included. The other three tags work the same way.
            get
            {
                if (!_row.Issocial_media_tag_1Null())
                {
                    return WithHttps(_row.social_media_tag_1.ToLower());
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row.social_media_tag_1 = value;
            }
        }

        /// <summary>
        /// Social media 2
        /// </summary>
        public string SocialMediaTag2
        {
            get
            {
                if (!_row.Issocial_media_tag_2Null())
                {
                    return WithHttps(_row.social_media_tag_2.ToLower());
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row.social_media_tag_2 = value;
            }
        }

        /// <summary>
        /// Social media 3
        /// </summary>
        public string SocialMediaTag3
        {
            get
            {
                if (!_row.Issocial_media_tag_3Null())
                {
                    return WithHttps(_row.social_media_tag_3.ToLower());
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row.social_media_tag_3 = value;
            }
        }

        /// <summary>
        /// Social media 4
        /// </summary>
        public string SocialMediaTag4
        {
            get
            {
                if (!_row.Issocial_media_tag_4Null())
                {
                    return WithHttps(_row.social_media_tag_4.ToLower());
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row.social_media_tag_4 = value;
            }
        }

        /// <summary>
        /// Country code
        /// </summary>
        public string CountryCode
		{
			// The value is trimmed on read, so any padding stored in the column is not returned.
			get
			{
                if ((object)_row.country != System.DBNull.Value)
                {
                    return _row.country.Trim();
                }
                else
                {
                    return string.Empty;
                }
			}
			set
			{
				_row.country = value;
			}
		}

		/// <summary>
		/// Email
		/// </summary>
		public string Email
		{
			get
			{
				if (!_row.Isemail_addressNull())
				{
					return _row.email_address.Trim();
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				_row.email_address = value;
			}
		}

		/// <summary>
		/// Display name shown as sender on the inbox to which feed emails are synced.
		/// Falls back to the club name and organization rendering when empty.
		/// </summary>
		public string EmailDisplayName
		{
			get
			{
				// The null check uses the column name. The setter trims, and it stores an empty
				// string rather than a database null when given null.
				if (!_row.IsNull("email_display_name")) return _row.email_display_name.Trim();
				else return string.Empty;
			}
			set
			{
				_row.email_display_name = value == null ? string.Empty : value.Trim();
			}
		}

        /// <summary>
        /// Region this club has been assigned to. 
        /// Club groups are per owner for now (1 group per owner)
        /// </summary>
        public string Region
        {
            get
            {
                if (!_row.Is_regionNull())
                {
                    return _row._region;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row._region = value;
            }
        }

        /// <summary>
        /// Group name in the club group table for this owner
        /// </summary>
        public string Classification
        {
            get
            {
                if (!_row.Isclub_classNull())
                {
                    return _row.club_class;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row.club_class = value;
            }
        }
        public string ClubType
        {
            get
            {
                if (!_row.Isclub_typeNull())
                {
                    return _row.club_type;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row.club_type = value;
            }
        }


        /// <summary>
        /// Telephone number
        /// </summary>
        public string TelephoneNumber
		{
			get
			{
				if (!_row.Istelephone_nbrNull())
				{
					return _row.telephone_nbr;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				_row.telephone_nbr = value;
			}
		}

        /// <summary>
        /// Fax number
        /// </summary>
        public string TelephoneNumber2nd
		{
			get
			{
				if (!_row.Isfax_nbrNull())
				{
					return _row.fax_nbr;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				_row.fax_nbr = value;
			}
		}

        /// <summary>
        /// Financial code
        /// </summary>
        public string FinancialCode
        {
            get
            {
                return _row.fin_code;
            }
            set
            {
                _row.fin_code = value;
            }
        }

        /// <summary>
        /// Zip
        /// </summary>
        public string Zip
		{
			get
			{
				if (!_row.IszipNull())
				{
					return _row.zip;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				_row.zip = value;
			}
		}
        public string TicketHeader
        {
            get
            {
                if (!_row.Isticket_headerNull())
                {
                    return _row.ticket_header;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row.ticket_header = value;
            }
        }
        public string TicketFooter
        {
            get
            {
                if (!_row.Isticket_footerNull())
                {
                    return _row.ticket_footer;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _row.ticket_footer = value;
            }
        }
        /// <summary>
        /// Update only the ticket header column in the database
        /// Executes directly against DB without loading data
        /// </summary>
        /// <param name="aText">New ticket header text</param>
        public void UpdateTicketHeader(string aText)
        {
            // Writes only the ticket_header column, with a parameter sized to 250 characters,
            // which is why longer text is cut first. Other unsaved changes on _row are not written
            // by this call.
            if (Id <= 0) return;
            if (aText == null) aText = string.Empty;
            if (aText.Length > 250) aText = aText.Substring(0, 250); // Limit to 250 characters
            string lSql = "UPDATE General.STDBPROFILE SET ticket_header = @text WHERE owner = @club";
            using (Microsoft.Data.SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
            using (Microsoft.Data.SqlClient.SqlCommand lCommand = new Microsoft.Data.SqlClient.SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.Add("@text", System.Data.SqlDbType.NVarChar, 250).Value = aText;
                lCommand.Parameters.AddWithValue("@club", Id);
                lCommand.ExecuteNonQuery();
            }
            // The in-memory row is updated only after the statement succeeds, so a failed write
            // leaves TicketHeader showing the old text.
            _row.ticket_header = aText;
        }
        /// <summary>
        /// A null column reads as 0.
        /// </summary>
        public int ClubMemberId
        {
            get
            {
                if (!_row.Isclub_member_idNull())
                {
                    return _row.club_member_id;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                _row.club_member_id = value;
            }
        }
        /// <summary>
        /// The column is converted with Convert.ToInt32 instead of being read as an int.
        /// </summary>
        public int MemberIdStart
        {
            get { return Convert.ToInt32(_row.member_id_start); }
        }
        public int MemberIdEnd
        {
            get
            {
                if (!_row.Ismember_id_endNull())
                {
                    return _row.member_id_end;
                }
                return 0;
            }
        }
        /// <summary>
        /// The logo hash is part of the path, so the URL changes whenever UpdateImage stores a new
        /// logo.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                 return ConnectedUser.GetBaseUrl(Id) + "/home/clubimage/" + ImageHash;
            }
        }
        public bool AllowMemberAdd
        {
            get
            {
                return _row.allow_add_members;
            }
        }
        public bool AllowMemberSubscriptions
        {
            get
            {
                return _row.allow_member_pays;
            }
        }
        public bool AllowMaintainSubscriptions
        {
            get
            {
                return _row.allow_subs;
            }
        }
        public bool AllowInvoices
        {
            get
            {
                return _row.allow_invoices;
            }
        }
        public bool AllowMemberRemove
        {
            get
            {
                return _row.allow_remove_members;
            }
        }
        public bool AllowCheckIn
        {
            get
            {
                return _row.allow_checkin;
            }
        }
        public bool AllowMembers
        {
            get
            {
                return _row.allow_members;
            }
        }
        public bool AllowPlanner
        {
            get
            {
                return _row.allow_planner;
            }
        }
        public bool AllowPos
        {
            get
            {
                return _row.allow_pos;
            }
        }
        public bool AllowTicketDesk
        {
            get
            {
                return _row.allow_ticketdesk;
            }
        }
        public bool AllowSales
        {
            get
            {
                return _row.allow_sales;
            }
        }
        public bool AllowChatbot
        {
            get
            {
                return _row.allow_chatbot;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns the cached list when one is present, including a cached empty list.
        /// </summary>
        public List<eGymProduct> EgymProducts()
        {
            if (mEgymProducts != null)
            {
                return mEgymProducts;
            }

            return LoadEgymProducts();
        }

		/// <summary>
		/// Blocks the calling thread on Task.Run plus Wait until the eGym call ends. A non-success
		/// status is cached as an empty list. An exception inside the call surfaces from Wait as an
		/// AggregateException and leaves the cache null, so a later call tries again.
		/// </summary>
		private List<eGymProduct> LoadEgymProducts()
		{
			List<eGymProduct> products = new List<eGymProduct>();
			string lAPIKey = GetParameterValue("interface_egym_api_key", Id);
			if (lAPIKey.Length == 0)
			{
				mEgymProducts = products;
				return mEgymProducts;
			}
			else
			{
				EgymAPI<List<eGymProduct>> egymproducts = new EgymAPI<List<eGymProduct>>(ConnectedUser);
				var task1 = Task.Run(async () => { return await egymproducts.GetEgymMemberProducts(lAPIKey); });
				task1.Wait();
				if (task1.Result.IsSuccessStatusCode)
				{
					mEgymProducts = task1.Result.Data;
				}
				else
				{
					mEgymProducts = new List<eGymProduct>();
				}

				return mEgymProducts;
			}

		}

		/// <summary>
		/// Returns an empty ReturnModel whether or not anything was saved. Unsaved rows with Id 0
		/// are skipped, so a new club is not inserted here.
		/// </summary>
		public override ReturnModel Update(string aEmployee = "")
        {
            if (Id > 0)
            {
                // The count is taken before saving, so a change to this row's active flag shows up
                // as a difference. For example, deactivating one of two active clubs gives 2
                // before and 1 after.
                int lBeforeActive = CountActiveClubs();
                using (DLGeneralTableAdapters.STDBPROFILETableAdapter lAdapter = TableAdapters.DBProfileTableAdapter)
                {
                    // The DataRow overload sends a command based on the row's RowState, so an
                    // Unchanged row writes nothing and the counts stay equal.
                    lAdapter.Update((DataRow)_row);
                    int lAfterActive = CountActiveClubs();
                    if (lBeforeActive != lAfterActive)
                    {
                        MoveStockBetweenStorages(lBeforeActive, lAfterActive, aEmployee);
                    }
                }
            }
            return new ReturnModel();
        }

        /// <summary>
        /// Counts active rows across the whole profile table, not just this club. That total is
        /// what decides whether stock is moved.
        /// </summary>
        private int CountActiveClubs()
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT COUNT(*) FROM General.STDBPROFILE WHERE active = 1", lConnection))
            {
                lCommand.CommandTimeout = 120;
                return Convert.ToInt32(lCommand.ExecuteScalar());
            }
        }

        // Hand stock over between the shared storage and the club rows only at the
        // 1 active club <-> more than 1 active clubs boundary, in one short
        // SET XACT_ABORT ON transaction.
        private void MoveStockBetweenStorages(int aActiveBefore, int aActiveAfter, string aEmployee)
        {
            // Only two transitions act: from many to exactly one active club, and from exactly one
            // to many. Any other change, such as 3 to 2, returns without running SQL.
            string lMoveSql;
            // Many to one: the remaining active club's per-club stock is copied into the POS item
            // columns for items with stock_mode 1. History rows are inserted before the update so
            // old_value captures the item's previous stock, and only values that differ are
            // logged. min_stock keeps the item's own value when the per-club value is null.
            if (aActiveBefore > 1 && aActiveAfter == 1)
                lMoveSql = @"
DECLARE @owner int = (SELECT TOP 1 owner FROM General.STDBPROFILE WHERE active = 1);
INSERT Pos.STSTOCKHISTORY (emp_name, pos_item_name, old_value, new_value, logged_on)
SELECT @emp, p.pos_name, p.stock, s.stock_value, @now
FROM Pos.STPOSITEM p JOIN Pos.STSTOCK s ON s.item_id = p.item_id AND s.owner_id = @owner
WHERE p.stock_mode = 1 AND (p.stock IS NULL OR p.stock <> s.stock_value);
UPDATE p SET p.stock = s.stock_value, p.min_stock = ISNULL(s.min_stock, p.min_stock)
FROM Pos.STPOSITEM p JOIN Pos.STSTOCK s ON s.item_id = p.item_id AND s.owner_id = @owner
WHERE p.stock_mode = 1;";
            else if (aActiveBefore == 1 && aActiveAfter > 1)
                lMoveSql = @"
DECLARE @owner int = (SELECT TOP 1 owner FROM General.STDBPROFILE WHERE active = 1 AND owner <> @club);
IF @owner IS NOT NULL
BEGIN
    UPDATE s SET s.stock_value = p.stock, s.min_stock = p.min_stock, s.last_update = @now
    FROM Pos.STSTOCK s JOIN Pos.STPOSITEM p ON p.item_id = s.item_id
    WHERE s.owner_id = @owner AND p.stock_mode = 1 AND p.stock IS NOT NULL;
    INSERT Pos.STSTOCK (item_id, owner_id, stock_value, last_update, min_stock)
    SELECT p.item_id, @owner, p.stock, @now, p.min_stock
    FROM Pos.STPOSITEM p
    WHERE p.stock_mode = 1 AND p.stock IS NOT NULL
      AND NOT EXISTS (SELECT 1 FROM Pos.STSTOCK s WHERE s.item_id = p.item_id AND s.owner_id = @owner);
END;";
            else
                return;
            // One to many: @owner is an active club other than this one, so activating a second
            // club hands the shared stock to the club that was already active. Existing stock rows
            // are overwritten first, and then rows are inserted for items that had none.
            // XACT_ABORT makes any runtime error roll back the whole batch.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SET XACT_ABORT ON; BEGIN TRAN;" + lMoveSql + " COMMIT;", lConnection))
            {
                lCommand.CommandTimeout = 120;
                lCommand.Parameters.AddWithValue("@club", Id);
                lCommand.Parameters.AddWithValue("@emp", aEmployee ?? string.Empty);
                // One timestamp is used for every history row and stock row that this batch
                // writes.
                lCommand.Parameters.AddWithValue("@now", Now);
                lCommand.ExecuteNonQuery();
            }
            // In-memory stock lists may hold the previous pool - rebuild them.
            ConnectedUser.PosItems.ResetList();
        }

        /// <summary>
        /// Deletes by owner key and returns true even when Id is 0 and nothing was deleted. Active
        /// clubs are not recounted here, so no stock is moved.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            if (Id > 0)
            {
                using (DLGeneralTableAdapters.STDBPROFILETableAdapter lAdapter = TableAdapters.DBProfileTableAdapter)
                {
                    lAdapter.Delete(Id);
                }
            }
            return true;
        }

        /// <summary>
        /// When _picture is null, the hash column is set to null and two data-layer calls are made
        /// with null image data for this Id. Otherwise the logo is encoded again, stored with its
        /// hash and also stored as a white-backed copy. Only that second path resets
        /// ConnectedUser.Clubs and refreshes CurrentClub.
        /// </summary>
        public override void UpdateImage()
        {
            if (Id > 0)
            {
                if (_picture == null)
                {
                    _row.Setpicture_hashNull();
                    using (var lConnection = ConnectedUser.GetConnection())
                        DLEmployees.UpdatePicture(lConnection, null, Now, null, Id);
                    using (var lConnection = ConnectedUser.GetConnection())
                        DLClubProfiles.UpdateLogoNonTransparent(lConnection, null, Id);
                }
                else
                {
                    // The hash is taken from the re-encoded bytes, so the stored hash matches
                    // exactly the bytes that are stored.
                    MemoryStream lMemoryStream = new MemoryStream();
                    Image.Save(lMemoryStream, ImageFormat);
                    _picture = lMemoryStream.ToArray();
                    string lNewHash = ClubUtilities.Hash(_picture);

                    using (var lConnection = ConnectedUser.GetConnection())
                        DLClubProfiles.UpdateLogo(lConnection, _picture, lNewHash, Id);

                    _row.picture_hash = lNewHash;

                    // Store non-transparent version for reports
                    using (Bitmap lResizedImage = (Bitmap)ClubUtilities.ResizeImage(Image, new Size(128, 128)))
                    using (Bitmap lLogoNonTranparent = new Bitmap(lResizedImage.Size.Width, lResizedImage.Size.Height))
                    using (Graphics lGraphics = Graphics.FromImage(lLogoNonTranparent))
                    using (MemoryStream lMemoryStreamNonTransp = new MemoryStream())
                    {
                        // Filling with white before drawing makes transparent pixels come out
                        // white in the 128x128 report copy.
                        lGraphics.Clear(System.Drawing.Color.White);
                        lGraphics.DrawImage(lResizedImage, 0, 0);
                        lLogoNonTranparent.Save(lMemoryStreamNonTransp, ImageFormat);

                        using (var lConnection = ConnectedUser.GetConnection())
                            DLClubProfiles.UpdateLogoNonTransparent(lConnection, lMemoryStreamNonTransp.ToArray(), Id);
                    }
                    // The club list is cleared and then read again, so CurrentClub can be swapped
                    // for the instance with the same id from that list and carry the new logo
                    // hash.
                    ConnectedUser.Clubs = null;
                    if (ConnectedUser.CurrentClub != null)
                    {
                        Club lCurrentClub = ConnectedUser.Clubs.FindByClubId(ConnectedUser.CurrentClub.Id);
                        if (lCurrentClub != null)
                        {
                            ConnectedUser.CurrentClub = lCurrentClub;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Replaces _row completely, so any unsaved changes on this object are lost. Id 0 builds an
        /// unsaved default row: active, named "Multi-Club", country "BE", empty text fields, a
        /// fixed license key, and the module flags set as listed. Other ids are loaded from the
        /// database.
        /// </summary>
        public void Refresh(int aId)
        {
            if (aId == 0)
            {
                // New unsaved record
                DLGeneral.STDBPROFILEDataTable lProfile = new DLGeneral.STDBPROFILEDataTable();
                _row = (DLGeneral.STDBPROFILERow)lProfile.NewSTDBPROFILERow();
                _row.owner = 0;
                _row.active = true;
                _row.name = "Multi-Club";
                _row.country = "BE"; // Default country is executed on database level as well, so as long as we plan new clubs in Belgium...
                _row.address = string.Empty;
                _row.bank_account_nbr = string.Empty;
                _row.bank_bic = string.Empty;
                _row.bank_creditor_id = string.Empty;
                _row.city = string.Empty;
                _row.email_address = string.Empty;
                _row.member_id_start = 0;
                _row.telephone_nbr = string.Empty;
                _row.url = string.Empty;
                _row.vat = string.Empty;
                _row.zip = string.Empty;
                _row.fin_code = string.Empty;
                _row.allow_add_members = true;
                _row.allow_invoices = false;
                _row.allow_remove_members = true;
                _row.allow_subs = true;
                _row.allow_member_pays = true;
                _row.allow_checkin = true;
                _row.allow_planner = true;
                _row.allow_members = true;
                _row.allow_pos = true;
                _row.allow_sales = false;
                _row.allow_ticketdesk = false;
                _row.allow_chatbot = false;

                _row.license_key = "CLUBOVERRULE";
            } else
            {
                using (DLGeneralTableAdapters.STDBPROFILETableAdapter lAdapter = TableAdapters.DBProfileTableAdapter)
                {
                    DLGeneral.STDBPROFILEDataTable lProfileTable = lAdapter.GetDataById(aId);
                    if (lProfileTable.Rows.Count == 0)
                    {
                        throw new BLException(ReturnCodes.DBOwnerNotFound);
                    }
                    _row = (DLGeneral.STDBPROFILERow)lProfileTable.Rows[0];
                }
            }
            // Called after either branch so the license flags match the row that was just
            // assigned.
            SetLicense(LicenseKey);
        }

        /// <summary>
        /// Count how many users logged in into memberapp_users during current day
        /// </summary>
        /// <returns></returns>
        public int UserOnlineToday(int aOwnerId=0)
        {
            // The multi_club_type parameter is read for owner 0. aOwnerId is passed on only when
            // that parameter is "2"; otherwise 0 is passed whatever aOwnerId is. A null count and
            // any exception both give 0.
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    if (GetParameterValue("multi_club_type", 0) == "2")
                    {
                        return (int?)DLMembers.SelectUsersOnlineToday(lConnection, Now, aOwnerId) ?? 0;
                    }
                    return (int?)DLMembers.SelectUsersOnlineToday(lConnection, Now, 0) ?? 0;
                }
            }
            catch
            {
                return 0;
            }
        }
        #endregion

    }
}
