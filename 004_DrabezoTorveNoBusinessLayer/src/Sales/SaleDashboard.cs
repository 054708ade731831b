/*
 * Wraps one sale dashboard row in a business object so callers work with typed, tidied values
 * instead of raw columns. Every property reads from or writes to the single row passed to the
 * constructor. Nullable columns are tested with the row's matching null check before being read,
 * and an empty string, null, zero or Undefined is returned instead. Setters that take a nullable
 * or Undefined value set the column back to null. The club lookups also need the connected user
 * given at construction.
 */
namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    using System;
    using Drabezo.TorveNo.BusinessLayer;
    using static Drabezo.TorveNo.DataLayer.DLSales;

    public class SaleDashboard : BusinessObject
    {
        public static int ImageMaxSize = 256;

        // Variables
        private readonly STSALEDASHBOARDRow mRow;

        public int Id => this.mRow.sale_id;

        public string FullName
        {
            get
            {
                // Joins first name and Description, which is the lastname column, with a space;
                // Trim drops the extra space when one part is empty, so "Ann" and "" gives "Ann".
                return (this.Firstname + " " + this.Description).Trim();
            }
        }

        public string LastName
        {
            get
            {
                // Same value as Description, so it comes from the lastname column and is trimmed,
                // or empty when null.
                return this.Description;
            }
        }

        public string FullNameStartWithFamily
        {
            get
            {
                // Family-name-first form of FullName, for example "Smith" and "Ann" gives "Smith
                // Ann".
                return (this.Description + " " + this.Firstname).Trim();
            }
        }

        /// <summary>
        /// Neither argument is checked; ConnectedUser must expose Clubs before ClubOwner or Owner
        /// is read.
        /// </summary>
        public SaleDashboard(ConnectedUser aConnectedUser, STSALEDASHBOARDRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this.mRow = aRow;
        }

        public int OwnerId
        {
            get
            {
                // Read without a null check, unlike most columns here.
                return this.mRow.owner_id;
            }
            set
            {
                this.mRow.owner_id = value;
            }
        }
        public Club ClubOwner
        {
            get
            {
                // Looks the owner club up among the connected user's clubs by OwnerId on each
                // call; Owner below does the same lookup.
                return this.ConnectedUser.Clubs.FindByClubId(this.OwnerId);
            }
        }

        public bool HasLastStepId
        {
            get
            {
                return !this.mRow.Islast_step_idNull();
            }
        }

        public int? LastStepId
        {
            get
            {
                if (!this.HasLastStepId)
                {
                    return null;
                }

                // Only reached after HasLastStepId confirmed the column is not null.
                return this.mRow.last_step_id;
            }
        }
        public string Description
        {
            get
            {
                if (!this.mRow.IslastnameNull())
                {
                    return this.mRow.lastname.Trim();
                }
                return string.Empty;
            }
            set
            {
                // The setter reads value.Length, so it needs a non-null string; a 60-character
                // name is cut to its first 50 characters before being stored.
                if (value.Length > 50)
                {
                    value = value.Substring(0, 50);
                }
                this.mRow.lastname = value;
            }
        }

        public string Firstname
        {
            get
            {
                if (!this.mRow.IsfirstnameNull())
                {
                    return this.mRow.firstname.Trim();
                }
                return string.Empty;
            }
            set
            {
                // Same 50-character cap as Description; null input is not accepted here either.
                if (value.Length > 50)
                {
                    value = value.Substring(0, 50);
                }
                this.mRow.firstname = value;
            }
        }

        public string LanguageId
        {
            get
            {
                if (!this.mRow.Islang_idNull())
                {
                    return this.mRow.lang_id;
                }
                return string.Empty;
            }
            set
            {
                this.mRow.lang_id = value;
            }
        }

        public bool Male
        {
            get
            {
                // A null male column reads as false, so false cannot tell "female" apart from
                // "unknown".
                return !this.mRow.IsmaleNull() && this.mRow.male;
            }
            set
            {
                if (value)
                {
                    this.mRow.male = true;
                }
                else
                {
                    this.mRow.male = false;
                }
            }
        }

        public bool HasPlannedDateNull
        {
            get
            {
                // True when the planned date column is null, so PlannedDate tests its negation.
                return this.mRow.Isplanned_dateNull();
            }
        }

        public DateTime? PlannedDate
        {
            get
            {
                if (!this.HasPlannedDateNull)
                {
                    return this.mRow.planned_date;
                }
                return null;
            }
            set
            {
                if (!value.HasValue)
                {
                    // A null value clears the column rather than storing a default date.
                    this.mRow.Setplanned_dateNull();
                    return;
                }
                this.mRow.planned_date = value.Value;
            }
        }

        public GenderType Gender
        {
            get
            {
                // Reads the separate male1 integer column and casts it to GenderType, independent
                // of the Male property.
                return (GenderType)this.mRow.male1;
            }
            set
            {
                this.mRow.male1 = (int)value;
            }
        }

        public SaleStatusType Status
        {
            get
            {
                return (SaleStatusType)this.mRow.sale_status;
            }
            set
            {
                this.mRow.sale_status = (int)value;
            }
        }

        public string TelephoneNumber
        {
            get
            {
                if (!this.mRow.Istelephone_nbrNull())
                {
                    return this.mRow.telephone_nbr.Trim();
                }
                return string.Empty;
            }
            set
            {
                this.mRow.telephone_nbr = value;
            }
        }

        public DateTime? BirthDate
        {
            get
            {
                if (!this.mRow.IsbirthdayNull())
                {
                    return this.mRow.birthday;
                }
                return null;
            }
            set
            {
                // Mirrors PlannedDate: a value is stored, and null sets the column to null.
                if (value.HasValue)
                {
                    this.mRow.birthday = value.Value;
                    return;
                }
                this.mRow.SetbirthdayNull();
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                return this.mRow.created_on;
            }
            set
            {
                this.mRow.created_on = value;
            }
        }

        public string CreatedBy
        {
            get
            {
                return this.mRow.created_by;
            }
            set
            {
                this.mRow.created_by = value;
            }
        }

        public int Age
        {
            get
            {
                // No birth date gives 0 rather than null.
                if (!this.BirthDate.HasValue)
                {
                    return 0;
                }
                int age = ClubUtilities.GetAge(this.BirthDate.Value);
                // A negative result from GetAge is also reported as 0, so callers never see a
                // negative age.
                if (age >= 0)
                {
                    return age;
                }
                return 0;
            }
        }
        public string FullAddress
        {
            get
            {
                // Returns empty only when street, zip and city are all empty; otherwise, for
                // example, "Main St 1", "1000" and "Town" becomes "Main St 1, 1000 Town".
                if (this.AddressLine.Length == 0 && this.Zip.Length == 0 && this.City.Length == 0)
                {
                    return string.Empty;
                }
                return (this.AddressLine + ", " + this.Zip + " " + this.City).Trim();
            }
        }

        public string City
        {
            get
            {
                if (!this.mRow.IscityNull())
                {
                    return this.mRow.city.Trim();
                }
                return string.Empty;
            }
            set
            {
                this.mRow.city = value;
            }
        }

        public string AddressLine
        {
            get
            {
                if (!this.mRow.IsstreetNull())
                {
                    return this.mRow.street.Trim();
                }
                return string.Empty;
            }
            set
            {
                this.mRow.street = value;
            }
        }

        public string Zip
        {
            get
            {
                if (!this.mRow.IszipNull())
                {
                    return this.mRow.zip.Trim();
                }
                return string.Empty;
            }
            set
            {
                this.mRow.zip = value;
            }
        }

        public string MobileNumber
        {
            get
            {
                if (!this.mRow.Ismobile_nbrNull())
                {
                    // Only plus signs and digits survive, so "+32 (0)470-123" becomes
                    // "+320470123"; the stored value keeps its original formatting.
                    string validChars = "+0123456789";
                    string mobileNumber = string.Empty;

                    foreach (char ch in this.mRow.mobile_nbr.ToCharArray())
                    {
                        if (validChars.IndexOf(ch) != -1)
                        {
                            mobileNumber += Convert.ToString(ch);
                        }
                    }
                    return mobileNumber;
                }
                return string.Empty;
            }
            set
            {
                // Stored as given; the filtering happens only when reading.
                this.mRow.mobile_nbr = value;
            }
        }
        public string EmailAddress
        {
            get
            {
                // A null column gives an empty string; otherwise a fixed set of accented letters
                // is replaced by plain ones and the result is trimmed before the character filter.
                string text = this.mRow.Isemail_addressNull() ? string.Empty : this.mRow.email_address
                                        .Replace("é", "e").Replace("è", "e").Replace("á", "a").Replace("à", "a").Replace("ë", "e").Replace("ê", "e").Replace("ù", "u").Replace("ï", "i").Replace("ç", "c").Replace("ö", "o").Replace("ä", "a").Replace("ü", "u")
                                        .Replace("ô", "o").Replace("î", "i").Replace("ñ", "n").Replace("Ü", "U").Replace("Ö", "O").Replace("Ï", "I").Replace("õ", "o").Replace("â", "a").Replace("i̎", "i").Replace("ñ", "n").Trim();
                char[] chars = text.ToCharArray();
                text = string.Empty;
                foreach (char c in chars)
                {
                    // Keeps a character only when its code is below 256 and above 32, so spaces,
                    // control characters and anything beyond that range are dropped; the first
                    // check keeps Convert.ToByte within range.
                    if (c < 256 && Convert.ToByte(c) > 32)
                    {
                        text += Convert.ToString(c);
                    }
                }

                return text;
            }
            set
            {
                // The setter applies the same character filter as the getter but not the accent
                // replacement, so accented letters below 256 are stored and only replaced on read.
                char[] chars = value.ToCharArray();
                value = string.Empty;

                foreach (char c in chars)
                {
                    if (c < 256 && Convert.ToByte(c) > 32)
                    {
                        value += Convert.ToString(c);
                    }
                }

                this.mRow.email_address = value;
            }
        }

        public string Remarks
        {
            get
            {
                if (!this.mRow.IsremarksNull())
                {
                    // Returned untrimmed, unlike the name and address columns.
                    return this.mRow.remarks;
                }
                return string.Empty;
            }
            set
            {
                this.mRow.remarks = value;
            }
        }

        public string ProspectSource
        {
            get
            {
                if (!this.mRow.Isprospect_sourceNull())
                {
                    return this.mRow.prospect_source;
                }
                return string.Empty;
            }
            set
            {
                this.mRow.prospect_source = value;
            }
        }
        public string ProspectSubSource
        {
            get
            {
                if (!this.mRow.Isprospect_sub_sourceNull())
                {
                    return this.mRow.prospect_sub_source;
                }
                return string.Empty;
            }
            set
            {
                this.mRow.prospect_sub_source = value;
            }
        }

        public int? EmpId
        {
            get
            {
                if (!this.mRow.Isemp_idNull())
                {
                    // Read-only here; this class offers no way to change the employee id.
                    return this.mRow.emp_id;
                }
                return null;
            }
        }

        #region now nullable

        public SaleSourceType SaleSource
        {
            get
            {
                // Null and Undefined are treated as the same state: a null column reads as
                // Undefined.
                if (this.mRow.Issale_sourceNull())
                {
                    return SaleSourceType.Undefined;
                }
                return (SaleSourceType)this.mRow.sale_source;
            }
            set
            {
                if (value == SaleSourceType.Undefined)
                {
                    // Writing Undefined clears the column instead of storing its integer value,
                    // keeping the round trip consistent with the getter.
                    this.mRow.Setsale_sourceNull();
                    return;
                }

                this.mRow.sale_source = (int)value;
            }
        }

        public SaleResultType? SaleResult
        {
            get
            {
                if (this.mRow.Issale_resultNull())
                {
                    return null;
                }
                // Unlike SaleSource, a missing result is exposed as null rather than as an enum
                // member.
                return (SaleResultType)this.mRow.sale_result;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.mRow.Setsale_resultNull();
                    return;
                }

                this.mRow.sale_result = (int)value.Value;
            }
        }


        public int? MemberId
        {
            get
            {
                if (this.mRow.Ismember_idNull())
                {
                    return null;
                }
                return this.mRow.member_id;
            }
            set
            {
                // Null clears the column; any other value, including 0, is stored as is.
                if (!value.HasValue)
                {
                    this.mRow.Setmember_idNull();
                    return;
                }
                else
                {
                    this.mRow.member_id = value.Value;
                }
            }
        }

        public int? ReferralId
        {
            get
            {
                // Backed by the ref_sale_id column.
                if (this.mRow.Isref_sale_idNull())
                {
                    return null;
                }
                return this.mRow.ref_sale_id;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.mRow.Setref_sale_idNull();
                    return;
                }
                else
                {
                    this.mRow.ref_sale_id = value.Value;
                }
            }
        }
        #endregion


        public Club Owner
        {
            get
            {
                // Identical lookup to ClubOwner; each call searches the connected user's clubs
                // again.
                return this.ConnectedUser.Clubs.FindByClubId(this.OwnerId);
            }
        }


        public string Reason
        {
            get
            {
                if (!this.mRow.IsreasonNull())
                {
                    // Returned without trimming, like Remarks and SubReason.
                    return this.mRow.reason;
                }
                return string.Empty;
            }
            set
            {
                this.mRow.reason = value;
            }
        }

        public string SubReason
        {
            get
            {
                if (!this.mRow.Issub_reasonNull())
                {
                    return this.mRow.sub_reason;
                }
                return string.Empty;
            }
            set
            {
                this.mRow.sub_reason = value;
            }
        }
    }
}
