using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A member as a search or pick list shows it.
    /// </summary>
    public class MemberSmallModel
    {
        public int Id { get; set; }
        public string FullName { get; set; } = string.Empty;
        public int OwnerId { get; set; }
        public bool Blocked { get; set; }
        public decimal Credit { get; set; }
        public string Email { get; set; } = string.Empty;
    }

    /// <summary>
    /// Finds members: by id, national id, card, name or e-mail address, the ids before and after
    /// one, and plain filtered lists.
    /// </summary>
    public class MemberFactory : BusinessObject
    {
        public MemberFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        #region queries
        private T Scalar<T>(string aSql, params (string Name, object Value)[] aParameters)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                foreach (var p in aParameters) lCommand.Parameters.AddWithValue(p.Name, p.Value ?? DBNull.Value);
                object lValue = lCommand.ExecuteScalar();
                if (lValue == null || lValue == DBNull.Value) return default(T);
                Type lType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)Convert.ChangeType(lValue, lType);
            }
        }

        private List<T> List<T>(string aSql, Func<SqlDataReader, T> aRead, params (string Name, object Value)[] aParameters)
        {
            var lResult = new List<T>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                foreach (var p in aParameters) lCommand.Parameters.AddWithValue(p.Name, p.Value ?? DBNull.Value);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read()) lResult.Add(aRead(lReader));
                }
            }
            return lResult;
        }

        /// <summary>
        /// The owner filter of the navigation: 0 is every club.
        /// </summary>
        private static string OwnerFilter(int aOwnerId) => aOwnerId > 0 ? " AND owner = @owner" : string.Empty;
        #endregion

        #region registration
        private static readonly object NewMemberLock = new object();

        /// <summary>
        /// Whether someone may register as new: Success, or Error with the reason when a member
        /// with that e-mail address or that name is known already (in the club, when given).
        /// </summary>
        public ReturnModel CheckRegistration(string aFirstName, string aName, string aEmail, int aOwnerId)
        {
            if (!string.IsNullOrWhiteSpace(aEmail) && GetMemberIdByEmailId(aEmail) != null)
            {
                return new ReturnModel(Translate("msgEmailAlreadyRegistered"), ReturnCodes.Error);
            }
            if (!string.IsNullOrWhiteSpace(aName) && GetMemberIdBySameName(aName, aFirstName, aOwnerId) != null)
            {
                return new ReturnModel(Translate("msgMemberAlreadyExists"), ReturnCodes.Error);
            }
            return new ReturnModel(string.Empty, ReturnCodes.Success);
        }

        /// <summary>
        /// Registers a new member. Without an id the next free number is taken; the id used comes
        /// back in aMemberId. No birthday, or one of 1900 or earlier, is stored as unknown.
        /// </summary>
        public ReturnModel<Member> AddMember(ref int? aMemberId, string aBarcode, string aFirstName, string aName, string aStreet, string aZip, string aCity,
            DateTime? aBirthday, string aTelephone, string aMobile, string aEmail, string aNote, string aLanguageId, GenderType aGender,
            string aCreatedBy, int aOwnerId, string[] aInfo = null, DateTime? aCreatedOn = null, int? aStatusId = null, int? aParentId = null,
            string aNationalId = "", string aCountryCode = "", bool aNewsletter = false, System.Drawing.Image aPicture = null, bool aCheckDuplicate = false)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(aName) && string.IsNullOrWhiteSpace(aFirstName))
                {
                    return new ReturnModel<Member>(Translate("msgNotAllFieldsFilledIn") + ": " + Translate("LBLname"), ReturnCodes.Error);
                }
                if (aMemberId.HasValue && (aMemberId.Value <= 0 || aMemberId.Value >= 100000000))
                {
                    return new ReturnModel<Member>("MemberId must be empty or between 1 and 99999999", ReturnCodes.Error);
                }
                if (!string.IsNullOrWhiteSpace(aBarcode) && BarcodeInUse(0, aBarcode) != null)
                {
                    return new ReturnModel<Member>(Translate("msgBarcodeInUse", "", aBarcode.Trim()), ReturnCodes.Error);
                }
                if (aCheckDuplicate && GetMemberIdBySameName(aName ?? string.Empty, aFirstName, aOwnerId) != null)
                {
                    return new ReturnModel<Member>(Translate("msgMemberAlreadyExists"), ReturnCodes.Error);
                }

                int lId;
                lock (NewMemberLock)
                {
                    if (aMemberId.HasValue)
                    {
                        if (ExistsId(aMemberId.Value))
                        {
                            return new ReturnModel<Member>("MemberId already exists.", ReturnCodes.Error);
                        }
                        lId = aMemberId.Value;
                    }
                    else
                    {
                        lId = Scalar<int>("SELECT ISNULL(MAX(member_id), 0) + 1 FROM Member.STMEMBER");
                    }

                    var lColumns = new List<string> { "member_id", "barcode", "surname", "name", "street", "zip", "city", "birthday", "telephone_nbr", "mobile_nbr",
                        "email_address", "note", "lang_id", "male", "created_by", "created_on", "owner", "status_id", "parent_member_id", "national_id",
                        "country_code", "newsletter", "Guid" };
                    var lValues = new List<object> { lId, aBarcode?.Trim() ?? string.Empty, aFirstName ?? string.Empty, aName ?? string.Empty,
                        aStreet ?? string.Empty, aZip ?? string.Empty, aCity ?? string.Empty, aBirthday == null || aBirthday.Value.Year <= 1900 ? (object)DBNull.Value : aBirthday.Value.Date,
                        aTelephone ?? string.Empty, aMobile ?? string.Empty, aEmail ?? string.Empty, aNote ?? string.Empty,
                        string.IsNullOrEmpty(aLanguageId) ? ConnectedUser.CultureId : aLanguageId, (int)aGender, Truncate(aCreatedBy ?? string.Empty, 50),
                        aCreatedOn ?? Now, aOwnerId, (object)aStatusId ?? DBNull.Value, (object)aParentId ?? DBNull.Value, aNationalId ?? string.Empty,
                        aCountryCode ?? string.Empty, aNewsletter, Guid.NewGuid() };
                    for (int i = 0; aInfo != null && i < aInfo.Length && i < 30; i++)
                    {
                        if (string.IsNullOrEmpty(aInfo[i])) continue;
                        lColumns.Add("info_" + (i + 1));
                        lValues.Add(aInfo[i]);
                    }
                    using (SqlConnection lConnection = ConnectedUser.GetConnection())
                    using (var lCommand = new SqlCommand("INSERT INTO Member.STMEMBER (" + string.Join(", ", lColumns) + ") VALUES ("
                        + string.Join(", ", lColumns.Select((c, i) => "@p" + i)) + ")", lConnection))
                    {
                        for (int i = 0; i < lValues.Count; i++) lCommand.Parameters.AddWithValue("@p" + i, lValues[i] ?? DBNull.Value);
                        lCommand.ExecuteNonQuery();
                    }
                }
                aMemberId = lId;

                Member lMember = new Member(ConnectedUser, lId, false);
                if (aPicture != null)
                {
                    lMember.Image = aPicture;
                    lMember.UpdateImage();
                }
                InsertLoggingInformation("Member " + lId + " added by " + aCreatedBy, "AddMember");
                return new ReturnModel<Member>(Translate("msgadded", ConnectedUser.CultureId, lMember.FullName), ReturnCodes.Success)
                {
                    IdCreated = lId,
                    BusinessObjectCreated = lMember
                };
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, false, "AddMember", aName);
                return new ReturnModel<Member>(ex);
            }
        }

        /// <summary>
        /// The eID sign-up's form: the member's info fields come as aChildren, the country of the national id as
        /// aNationalIdType. With aConfirmEmail the address gets its confirmation link; a confirmation that cannot be
        /// sent is logged and the member stays registered.
        /// </summary>
        public ReturnModel<Member> AddMember(ref int? aMemberId, string aBarcode, string aFirstName, string aName, string aStreet, string aZip, string aCity,
            DateTime aBirthday, string aTelephone, string aNote, string aEmail, string aMobileTel, string aCultureId, GenderType aGender,
            string aEmployee, int aClubId, string[] aChildren, string aNationalId, string aNationalIdType, bool aConfirmEmail, System.Drawing.Image aImage)
        {
            ReturnModel<Member> lResult = AddMember(ref aMemberId, aBarcode, aFirstName, aName, aStreet, aZip, aCity, aBirthday, aTelephone, aMobileTel,
                aEmail, aNote, aCultureId, aGender, aEmployee, aClubId, aChildren, null, null, null, aNationalId, aNationalIdType, false, aImage);
            if (aConfirmEmail && lResult.ReturnCode == ReturnCodes.Success)
            {
                try
                {
                    lResult.BusinessObjectCreated.SendValidationForEmailAddress(aEmail, aEmployee);
                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex, false, "AddMember", aEmail);
                }
            }
            return lResult;
        }
        #endregion

        public bool ExistsId(int aMemberId)
        {
            return Scalar<int>("SELECT COUNT(*) FROM Member.STMEMBER WHERE member_id = @id", ("@id", aMemberId)) > 0;
        }

        public int? GetMemberIdByNationalId(string aNationalId)
        {
            if (string.IsNullOrWhiteSpace(aNationalId)) return null;
            string lDigits = ClubUtilities.GetNumericPart(aNationalId);
            return Scalar<int?>(@"SELECT TOP 1 member_id FROM Member.STMEMBER
WHERE national_id = @id OR REPLACE(REPLACE(REPLACE(national_id, '.', ''), '-', ''), ' ', '') = @digits ORDER BY member_id",
                ("@id", aNationalId.Trim()), ("@digits", lDigits));
        }

        /// <summary>
        /// The member whose card number is the given one, on the member or among the member's cards.
        /// </summary>
        public int? GetMemberIdBarcode(string aBarcode)
        {
            if (string.IsNullOrWhiteSpace(aBarcode)) return null;
            return Scalar<int?>(@"SELECT TOP 1 member_id FROM (
    SELECT member_id FROM Member.STMEMBER WHERE barcode = @code
    UNION ALL SELECT member_id FROM Member.STMEMBERBARCODE WHERE barcode = @code) x ORDER BY member_id", ("@code", aBarcode.Trim()));
        }

        /// <summary>
        /// A member with the same name and first name (in the club, when given).
        /// </summary>
        public int? GetMemberIdBySameName(string aName, string aFirstName, int aOwnerId = 0)
        {
            if (string.IsNullOrWhiteSpace(aName)) return null;
            return Scalar<int?>("SELECT TOP 1 member_id FROM Member.STMEMBER WHERE LTRIM(RTRIM(name)) = @name AND LTRIM(RTRIM(ISNULL(surname, ''))) = @firstname" + OwnerFilter(aOwnerId) + " ORDER BY member_id",
                ("@name", aName.Trim()), ("@firstname", (aFirstName ?? string.Empty).Trim()), ("@owner", aOwnerId));
        }

        public int? GetMemberIdByEmailId(string aEmail)
        {
            if (string.IsNullOrWhiteSpace(aEmail)) return null;
            return Scalar<int?>("SELECT TOP 1 member_id FROM Member.STMEMBER WHERE email_address = @email ORDER BY member_id", ("@email", aEmail.Trim()));
        }

        /// <summary>
        /// Every member with the address among its e-mail addresses.
        /// </summary>
        public List<Member> GetAllMembersBySameEmail(string aEmail)
        {
            if (string.IsNullOrWhiteSpace(aEmail)) return new List<Member>();
            List<int> lIds = List("SELECT member_id FROM Member.STMEMBER WHERE ';' + REPLACE(email_address, ' ', '') + ';' LIKE '%;' + @email + ';%' ORDER BY member_id",
                r => r.GetInt32(0), ("@email", aEmail.Trim()));
            return lIds.Select(id => new Member(ConnectedUser, id, false)).ToList();
        }

        /// <summary>
        /// Member rows matching a filter on Member.STMEMBER, in the given order, at most aTop (0: all).
        /// </summary>
        public DLMember.STMEMBERRow[] GetMembers(string aWhere, string aOrderBy, int aTop)
        {
            var lTable = new DLMember.STMEMBERDataTable();
            string lSql = "SELECT " + (aTop > 0 ? "TOP " + aTop + " " : string.Empty) + "* FROM Member.STMEMBER"
                + (string.IsNullOrWhiteSpace(aWhere) ? string.Empty : " WHERE " + aWhere);
            // The bar's search filters end in their own ORDER BY.
            if (aWhere == null || aWhere.IndexOf("ORDER BY", StringComparison.OrdinalIgnoreCase) < 0)
                lSql += " ORDER BY " + (string.IsNullOrWhiteSpace(aOrderBy) ? "member_id" : aOrderBy);
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lAdapter = new SqlDataAdapter(lSql, lConnection))
            {
                lAdapter.Fill(lTable);
            }
            return lTable.Cast<DLMember.STMEMBERRow>().ToArray();
        }

        /// <summary>
        /// Computes the retention status of a member again and gives it.
        /// </summary>
        public RetentionStatusType SetRetentionStatus(int aMemberId)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                using (var lCommand = new SqlCommand("dbo.sp_set_retention", lConnection) { CommandType = CommandType.StoredProcedure })
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    lCommand.ExecuteNonQuery();
                }
                using (var lCommand = new SqlCommand("SELECT ISNULL(retention_status_id, 0) FROM Member.STMEMBER WHERE member_id = @id", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@id", aMemberId);
                    object lValue = lCommand.ExecuteScalar();
                    return lValue == null || lValue == DBNull.Value ? RetentionStatusType.Inactive : (RetentionStatusType)Convert.ToInt32(lValue);
                }
            }
        }

        #region navigation
        public int SelectFirstMemberId(int aOwnerId = 0)
        {
            return Scalar<int>("SELECT ISNULL(MIN(member_id), 0) FROM Member.STMEMBER WHERE member_id > 0" + OwnerFilter(aOwnerId), ("@owner", aOwnerId));
        }

        public int SelectLastMemberId(int aOwnerId = 0)
        {
            return Scalar<int>("SELECT ISNULL(MAX(member_id), 0) FROM Member.STMEMBER WHERE member_id > 0" + OwnerFilter(aOwnerId), ("@owner", aOwnerId));
        }

        public int SelectNextMemberId(int aMemberId, int aOwnerId = 0)
        {
            return Scalar<int>("SELECT ISNULL(MIN(member_id), 0) FROM Member.STMEMBER WHERE member_id > @id" + OwnerFilter(aOwnerId), ("@id", aMemberId), ("@owner", aOwnerId));
        }

        public int SelectPreviousMemberId(int aMemberId, int aOwnerId = 0)
        {
            return Scalar<int>("SELECT ISNULL(MAX(member_id), 0) FROM Member.STMEMBER WHERE member_id > 0 AND member_id < @id" + OwnerFilter(aOwnerId), ("@id", aMemberId), ("@owner", aOwnerId));
        }
        #endregion

        /// <summary>
        /// Who holds a card number already, other than the given member: the text id to show and
        /// the holder's name; null when it is free.
        /// </summary>
        public (string, string)? BarcodeInUse(int aMemberId, string aBarcode)
        {
            if (string.IsNullOrWhiteSpace(aBarcode)) return null;
            string lCode = aBarcode.Trim();
            string lMember = Scalar<string>(@"SELECT TOP 1 LTRIM(RTRIM(ISNULL(surname, '') + ' ' + ISNULL(name, ''))) FROM (
    SELECT member_id FROM Member.STMEMBER WHERE barcode = @code
    UNION ALL SELECT member_id FROM Member.STMEMBERBARCODE WHERE barcode = @code) x
JOIN Member.STMEMBER m ON m.member_id = x.member_id WHERE x.member_id <> @id", ("@code", lCode), ("@id", aMemberId));
            if (lMember != null) return ("msgBarcodeInUseMember", lMember);
            string lEmployee = Scalar<string>("SELECT TOP 1 ISNULL(fullname, name) FROM Employee.STEMP WHERE barcode = @code", ("@code", lCode));
            if (lEmployee != null) return ("msgBarcodeInUseEmployee", lEmployee);
            return null;
        }

        public Dictionary<int, string> GetNamesByIds(IEnumerable<int> aMemberIds)
        {
            var lResult = new Dictionary<int, string>();
            List<int> lIds = (aMemberIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            if (lIds.Count == 0) return lResult;
            foreach (var lRow in List("SELECT member_id, LTRIM(RTRIM(ISNULL(surname, '') + ' ' + ISNULL(name, ''))) FROM Member.STMEMBER WHERE member_id IN (" + string.Join(",", lIds) + ")",
                r => (r.GetInt32(0), r.GetString(1))))
            {
                lResult[lRow.Item1] = lRow.Item2;
            }
            return lResult;
        }

        public Dictionary<int, int> GetOwnerIdsByIds(IEnumerable<int> aMemberIds)
        {
            var lResult = new Dictionary<int, int>();
            List<int> lIds = (aMemberIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            if (lIds.Count == 0) return lResult;
            foreach (var lRow in List("SELECT member_id, ISNULL(owner, 0) FROM Member.STMEMBER WHERE member_id IN (" + string.Join(",", lIds) + ")",
                r => (r.GetInt32(0), Convert.ToInt32(r.GetValue(1)))))
            {
                lResult[lRow.Item1] = lRow.Item2;
            }
            return lResult;
        }

        private static MemberSmallModel ReadSmall(SqlDataReader aReader)
        {
            return new MemberSmallModel
            {
                Id = aReader.GetInt32(0),
                FullName = aReader.GetString(1),
                OwnerId = Convert.ToInt32(aReader.GetValue(2)),
                Blocked = Convert.ToBoolean(aReader.GetValue(3)),
                Credit = Convert.ToDecimal(aReader.GetValue(4)),
                Email = aReader.GetString(5)
            };
        }

        private const string SmallColumns = "member_id, LTRIM(RTRIM(ISNULL(surname, '') + ' ' + ISNULL(name, ''))), ISNULL(owner, 0), ISNULL(block, 0), ISNULL(credit, 0), ISNULL(email_address, '')";

        /// <summary>
        /// Members whose name holds the text (in the club, when given).
        /// </summary>
        public List<MemberSmallModel> GetMembersByName(string aText, int aOwnerId)
        {
            if (string.IsNullOrWhiteSpace(aText)) return new List<MemberSmallModel>();
            return List("SELECT TOP 50 " + SmallColumns + " FROM Member.STMEMBER WHERE (ISNULL(surname, '') + ' ' + ISNULL(name, '') LIKE @like OR ISNULL(name, '') + ' ' + ISNULL(surname, '') LIKE @like)"
                + OwnerFilter(aOwnerId) + " ORDER BY name, surname", ReadSmall, ("@like", "%" + aText.Trim() + "%"), ("@owner", aOwnerId));
        }

        /// <summary>
        /// Members found by id, card, name, e-mail or phone; with aIdOnly only an exact id or card counts.
        /// </summary>
        public List<MemberSmallModel> Search(string aQuery, int aOwnerId, int aTop, bool aIdOnly)
        {
            if (string.IsNullOrWhiteSpace(aQuery)) return new List<MemberSmallModel>();
            string lQuery = aQuery.Trim();
            int lId;
            bool lIsId = int.TryParse(lQuery, out lId);
            string lWhere = aIdOnly
                ? "(member_id = @id OR barcode = @text)"
                : "(member_id = @id OR barcode = @text OR ISNULL(surname, '') + ' ' + ISNULL(name, '') LIKE @like OR ISNULL(name, '') + ' ' + ISNULL(surname, '') LIKE @like OR email_address LIKE @like OR mobile_nbr LIKE @like)";
            return List("SELECT TOP " + Math.Max(1, aTop) + " " + SmallColumns + " FROM Member.STMEMBER WHERE " + lWhere + OwnerFilter(aOwnerId) + " ORDER BY name, surname",
                ReadSmall, ("@id", lIsId ? lId : -1), ("@text", lQuery), ("@like", "%" + lQuery + "%"), ("@owner", aOwnerId));
        }

        /// <summary>
        /// A condition on a created_by column that is true for members registered by staff, not
        /// through the web shop, the app or the sign-up tablet.
        /// </summary>
        public static string StaffRegistrationSql(string aCreatedByColumn)
        {
            return "(ISNULL(" + aCreatedByColumn + ", '') <> '' AND " + aCreatedByColumn + " NOT IN ('WEB', 'WEBSHOP', 'APP', 'API', 'TABLET', 'Club Tablet', 'Club Kiosk'))";
        }
        #region assistant figures
        // A member's subscriptions at a club merged into spells: overlapping or adjoining ones
        // (at most one day apart) are one spell; a subscription without an end runs on.
        private List<(int MemberId, DateTime Begin, DateTime? End)> SubscriptionSpells(int aOwnerId)
        {
            var lRows = List("SELECT member_id, ISNULL(sub_begin, created_on), sub_end FROM Member.STMEMBERPAY WHERE owner_id = @owner_id AND deleted IS NULL AND member_id IS NOT NULL AND ISNULL(sub_begin, created_on) IS NOT NULL",
                r => (MemberId: r.GetInt32(0), Begin: r.GetDateTime(1).Date, End: r.IsDBNull(2) ? (DateTime?)null : r.GetDateTime(2).Date),
                ("@owner_id", aOwnerId));
            var rSpells = new List<(int MemberId, DateTime Begin, DateTime? End)>();
            foreach (var lMember in lRows.GroupBy(r => r.MemberId))
            {
                DateTime? lBegin = null, lEnd = null;
                bool lOpen = false;
                foreach (var lRow in lMember.OrderBy(r => r.Begin))
                {
                    if (lBegin.HasValue && (lOpen || lRow.Begin <= lEnd.Value.AddDays(1)))
                    {
                        if (!lRow.End.HasValue) lOpen = true;
                        else if (!lOpen && lRow.End.Value > lEnd.Value) lEnd = lRow.End;
                        continue;
                    }
                    if (lBegin.HasValue) rSpells.Add((lMember.Key, lBegin.Value, lOpen ? (DateTime?)null : lEnd));
                    lBegin = lRow.Begin;
                    lOpen = !lRow.End.HasValue;
                    lEnd = lRow.End ?? lRow.Begin;
                }
                if (lBegin.HasValue) rSpells.Add((lMember.Key, lBegin.Value, lOpen ? (DateTime?)null : lEnd));
            }
            return rSpells;
        }

        private static int ActiveOn(List<(int MemberId, DateTime Begin, DateTime? End)> aSpells, DateTime aDay)
        {
            return aSpells.Where(s => s.Begin <= aDay && (!s.End.HasValue || s.End.Value >= aDay)).Select(s => s.MemberId).Distinct().Count();
        }

        // members whose spell ended within the month (and before today)
        private int Leavers(List<(int MemberId, DateTime Begin, DateTime? End)> aSpells, DateTime aMonth)
        {
            DateTime lNext = aMonth.AddMonths(1);
            return aSpells.Where(s => s.End.HasValue && s.End.Value >= aMonth && s.End.Value < lNext && s.End.Value < ConnectedUser.Today)
                .Select(s => s.MemberId).Distinct().Count();
        }

        private static DateTime MonthStart(DateTime aDay) => new DateTime(aDay.Year, aDay.Month, 1);

        /// <summary>
        /// Members of the club who left during the month against those active on its first day,
        /// and the same month a year earlier.
        /// </summary>
        public ChurnRateResult GetChurnRate(int aOwnerId, DateTime aMonth)
        {
            DateTime lMonth = MonthStart(aMonth);
            var lSpells = SubscriptionSpells(aOwnerId);
            return new ChurnRateResult
            {
                MonthLabel = lMonth.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture),
                Leavers = Leavers(lSpells, lMonth),
                BaseAtStart = ActiveOn(lSpells, lMonth),
                YoyLabel = lMonth.AddYears(-1).ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture),
                YoyLeavers = Leavers(lSpells, lMonth.AddYears(-1)),
                YoyBaseAtStart = ActiveOn(lSpells, lMonth.AddYears(-1))
            };
        }

        /// <summary>
        /// Joiners (a spell that began in the month: new, back within a year of their last spell,
        /// or back after longer) and leavers of the month, the month before and a year earlier.
        /// </summary>
        public MembershipGrowthResult GetNetGrowth(int aOwnerId, DateTime aMonth)
        {
            DateTime lMonth = MonthStart(aMonth);
            var lSpells = SubscriptionSpells(aOwnerId);
            Func<DateTime, List<(int MemberId, DateTime Begin, DateTime? End)>> lJoined = m =>
                lSpells.Where(s => s.Begin >= m && s.Begin < m.AddMonths(1)).ToList();
            var lNow = lJoined(lMonth);
            var lResult = new MembershipGrowthResult
            {
                MonthLabel = lMonth.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture),
                Joiners = lNow.Select(s => s.MemberId).Distinct().Count(),
                Leavers = Leavers(lSpells, lMonth),
                PrevLabel = lMonth.AddMonths(-1).ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture),
                PrevJoiners = lJoined(lMonth.AddMonths(-1)).Select(s => s.MemberId).Distinct().Count(),
                PrevLeavers = Leavers(lSpells, lMonth.AddMonths(-1)),
                YoyLabel = lMonth.AddYears(-1).ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture),
                YoyJoiners = lJoined(lMonth.AddYears(-1)).Select(s => s.MemberId).Distinct().Count(),
                YoyLeavers = Leavers(lSpells, lMonth.AddYears(-1))
            };
            foreach (var lSpell in lNow.GroupBy(s => s.MemberId).Select(g => g.OrderBy(s => s.Begin).First()))
            {
                DateTime? lLastEnd = lSpells.Where(s => s.MemberId == lSpell.MemberId && s.Begin < lSpell.Begin && s.End.HasValue)
                    .Select(s => s.End).DefaultIfEmpty(null).Max();
                if (!lLastEnd.HasValue) lResult.NewJoiners++;
                else if (lLastEnd.Value >= lSpell.Begin.AddYears(-1)) lResult.Rejoiners++;
                else lResult.ExJoiners++;
            }
            return lResult;
        }

        private MemberQueryResult MemberList(string aSql, int aSample, int aLimit, params (string Name, object Value)[] aParameters)
        {
            var lRows = List(aSql, r => new MemberQueryRow
            {
                MemberId = r.GetInt32(0),
                FullName = r.IsDBNull(1) ? "" : r.GetString(1).Trim(),
                City = r.IsDBNull(2) ? "" : r.GetString(2).Trim(),
                Email = r.IsDBNull(3) ? "" : r.GetString(3).Trim(),
                Extra = r.IsDBNull(4) ? "" : r.GetString(4)
            }, aParameters);
            return new MemberQueryResult
            {
                Total = lRows.Count,
                Ids = lRows.Take(aLimit).Select(r => r.MemberId).ToList(),
                Sample = lRows.Take(aSample).ToList()
            };
        }

        private const string ListColumns = "m.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), m.city, m.email_address";
        private const string PayingNow = "EXISTS (SELECT 1 FROM Member.STMEMBERPAY p WHERE p.member_id = m.member_id AND p.owner_id = @owner_id AND p.deleted IS NULL AND ISNULL(p.amount, 0) > 0 AND (p.sub_begin IS NULL OR p.sub_begin <= @now) AND (p.sub_end IS NULL OR p.sub_end >= @today))";

        /// <summary>
        /// Paying members (a paid subscription valid today) who never checked in and never
        /// booked, newest first.
        /// </summary>
        public MemberQueryResult GetNeverActiveMembers(int aOwnerId, int aSample, int aLimit)
        {
            string lSql = "SELECT TOP (@limit) " + ListColumns + @", 'member since ' + CONVERT(nvarchar(10), m.created_on, 120)
FROM Member.STMEMBER m
WHERE m.owner = @owner_id AND " + PayingNow + @"
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id)
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSET s WHERE s.member_id = m.member_id)
ORDER BY m.created_on DESC";
            var rResult = MemberList(lSql, aSample, aLimit, ("@limit", aLimit), ("@owner_id", aOwnerId), ("@now", ConnectedUser.Now), ("@today", ConnectedUser.Today));
            int lRecent = List("SELECT m.member_id FROM Member.STMEMBER m WHERE m.owner = @owner_id AND m.created_on >= @since AND m.member_id IN (" + string.Join(",", rResult.Ids.DefaultIfEmpty(0)) + ")",
                r => r.GetInt32(0), ("@owner_id", aOwnerId), ("@since", ConnectedUser.Today.AddDays(-30))).Count;
            rResult.Summary = lRecent + " of them joined in the last 30 days.";
            return rResult;
        }

        /// <summary>
        /// Members of the club whose 18th birthday falls from today to aMonths months ahead.
        /// </summary>
        public MemberQueryResult GetMembersTurning18(int aOwnerId, int aMonths, int aSample, int aLimit)
        {
            string lSql = "SELECT TOP (@limit) " + ListColumns + @", 'turns 18 on ' + CONVERT(nvarchar(10), DATEADD(year, 18, m.birthday), 120)
FROM Member.STMEMBER m
WHERE m.owner = @owner_id AND m.birthday IS NOT NULL AND DATEADD(year, 18, m.birthday) >= @today AND DATEADD(year, 18, m.birthday) < @until
ORDER BY m.birthday";
            return MemberList(lSql, aSample, aLimit, ("@limit", aLimit), ("@owner_id", aOwnerId), ("@today", ConnectedUser.Today), ("@until", ConnectedUser.Today.AddMonths(aMonths)));
        }

        /// <summary>
        /// Members whose subscription ends within aDays days with none that runs on after it.
        /// </summary>
        public MemberQueryResult GetExpiringSubscriptions(int aOwnerId, int aDays, int aSample, int aLimit)
        {
            string lSql = "SELECT TOP (@limit) " + ListColumns + @", MAX(ISNULL(s.description, '')) + ' ends ' + CONVERT(nvarchar(10), MAX(p.sub_end), 120)
FROM Member.STMEMBER m
JOIN Member.STMEMBERPAY p ON p.member_id = m.member_id AND p.owner_id = @owner_id AND p.deleted IS NULL
LEFT JOIN Member.STSUB s ON s.sub_id = p.sub_id
WHERE p.sub_end >= @today AND p.sub_end < @until
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY n WHERE n.member_id = m.member_id AND n.owner_id = @owner_id AND n.deleted IS NULL
                  AND (n.sub_end IS NULL OR n.sub_end >= @until))
GROUP BY m.member_id, m.name, m.surname, m.city, m.email_address
ORDER BY MAX(p.sub_end)";
            return MemberList(lSql, aSample, aLimit, ("@limit", aLimit), ("@owner_id", aOwnerId), ("@today", ConnectedUser.Today), ("@until", ConnectedUser.Today.AddDays(aDays + 1)));
        }

        /// <summary>
        /// Paying members whose last check-in is at least aMinWeeks weeks ago (or who never
        /// checked in), longest away first.
        /// </summary>
        public MemberQueryResult GetInactivePayingMembers(int aOwnerId, int aMinWeeks, int aSample, int aLimit)
        {
            string lSql = "SELECT TOP (@limit) " + ListColumns + @", ISNULL('last visit ' + CONVERT(nvarchar(10), v.last_visit, 120), 'never visited')
FROM Member.STMEMBER m
OUTER APPLY (SELECT MAX(l.visit_date) AS last_visit FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id) v
WHERE m.owner = @owner_id AND " + PayingNow + @" AND (v.last_visit IS NULL OR v.last_visit < @before)
ORDER BY v.last_visit";
            return MemberList(lSql, aSample, aLimit, ("@limit", aLimit), ("@owner_id", aOwnerId), ("@now", ConnectedUser.Now), ("@today", ConnectedUser.Today),
                ("@before", ConnectedUser.Today.AddDays(-7 * aMinWeeks)));
        }

        /// <summary>
        /// Members with a subscription that has begun and still has an open remainder, largest
        /// amount first; the summary gives the amount open in total.
        /// </summary>
        public MemberQueryResult GetUnpaidSubscriptions(int aOwnerId, int aSample, int aLimit)
        {
            string lSql = "SELECT TOP (@limit) " + ListColumns + @", CONVERT(nvarchar(30), CAST(SUM(p.remainder) AS decimal(18, 2))) + ' open on ' + MAX(ISNULL(s.description, ''))
FROM Member.STMEMBER m
JOIN Member.STMEMBERPAY p ON p.member_id = m.member_id AND p.owner_id = @owner_id AND p.deleted IS NULL
LEFT JOIN Member.STSUB s ON s.sub_id = p.sub_id
WHERE ISNULL(p.remainder, 0) > 0 AND p.sub_begin <= @now
GROUP BY m.member_id, m.name, m.surname, m.city, m.email_address
ORDER BY SUM(p.remainder) DESC";
            var rResult = MemberList(lSql, aSample, aLimit, ("@limit", aLimit), ("@owner_id", aOwnerId), ("@now", ConnectedUser.Now));
            decimal lOpen = Scalar<decimal>("SELECT ISNULL(SUM(remainder), 0) FROM Member.STMEMBERPAY WHERE owner_id = @owner_id AND deleted IS NULL AND ISNULL(remainder, 0) > 0 AND sub_begin <= @now",
                ("@owner_id", aOwnerId), ("@now", ConnectedUser.Now));
            rResult.Summary = "Open in total: " + lOpen.ToString("C", System.Globalization.CultureInfo.GetCultureInfo("nl-BE")) + ".";
            return rResult;
        }
        /// <summary>
        /// Members of the club that match the assistant's criteria: city (is, is_not, contains),
        /// membership state on the reference date (active, none, never, former), a subscription
        /// bought by name and date, and whether nothing was bought after it.
        /// </summary>
        public MemberQueryResult QueryMembersForAssistant(MemberQueryCriteria aCriteria, int aSample, int aLimit)
        {
            var lWhere = new List<string> { "m.owner = @owner_id" };
            DateTime lAsOf = (aCriteria.AsOfDate ?? ConnectedUser.Today).Date;
            const string lValid = "EXISTS (SELECT 1 FROM Member.STMEMBERPAY a WHERE a.member_id = m.member_id AND a.owner_id = @owner_id AND a.deleted IS NULL AND (a.sub_begin IS NULL OR a.sub_begin < @as_of_next) AND (a.sub_end IS NULL OR a.sub_end >= @as_of))";
            const string lAnyBought = "EXISTS (SELECT 1 FROM Member.STMEMBERPAY a WHERE a.member_id = m.member_id AND a.owner_id = @owner_id AND a.deleted IS NULL)";
            switch ((aCriteria.CityOperator ?? "").Trim().ToLowerInvariant())
            {
                case "is": lWhere.Add("LTRIM(RTRIM(ISNULL(m.city, ''))) = @city"); break;
                case "is_not": lWhere.Add("LTRIM(RTRIM(ISNULL(m.city, ''))) <> @city"); break;
                case "contains": lWhere.Add("m.city LIKE @city_like"); break;
            }
            switch ((aCriteria.Subscription ?? "").Trim().ToLowerInvariant())
            {
                case "active": lWhere.Add(lValid); break;
                case "none": lWhere.Add("NOT " + lValid); break;
                case "never": lWhere.Add("NOT " + lAnyBought); break;
                case "former": lWhere.Add(lAnyBought + " AND NOT " + lValid); break;
            }
            bool lByName = !string.IsNullOrEmpty(aCriteria.SubscriptionName) || aCriteria.BoughtFrom.HasValue || aCriteria.BoughtTo.HasValue;
            if (lByName)
            {
                string lBought = @"FROM Member.STMEMBERPAY b LEFT JOIN Member.STSUB bs ON bs.sub_id = b.sub_id
WHERE b.member_id = m.member_id AND b.owner_id = @owner_id AND b.deleted IS NULL"
                    + (string.IsNullOrEmpty(aCriteria.SubscriptionName) ? "" : aCriteria.SubscriptionNameMatch == "exact" ? " AND bs.description = @sub_name" : " AND bs.description LIKE @sub_like")
                    + (aCriteria.BoughtFrom.HasValue ? " AND b.created_on >= @bought_from" : "")
                    + (aCriteria.BoughtTo.HasValue ? " AND b.created_on < @bought_to" : "");
                lWhere.Add("EXISTS (SELECT 1 " + lBought + ")");
                if (aCriteria.NotRenewed)
                    lWhere.Add("NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY n WHERE n.member_id = m.member_id AND n.owner_id = @owner_id AND n.deleted IS NULL AND n.created_on > (SELECT MAX(b.created_on) " + lBought + "))");
            }
            string lSql = "SELECT TOP (@limit) " + ListColumns + @", (SELECT TOP 1 s.description FROM Member.STMEMBERPAY p LEFT JOIN Member.STSUB s ON s.sub_id = p.sub_id
                 WHERE p.member_id = m.member_id AND p.owner_id = @owner_id AND p.deleted IS NULL ORDER BY p.sub_begin DESC)
FROM Member.STMEMBER m
WHERE " + string.Join(" AND ", lWhere) + @"
ORDER BY m.surname, m.name";
            return MemberList(lSql, aSample, aLimit, ("@limit", aLimit), ("@owner_id", aCriteria.OwnerId), ("@as_of", lAsOf), ("@as_of_next", lAsOf.AddDays(1)),
                ("@city", (aCriteria.CityValue ?? "").Trim()), ("@city_like", "%" + (aCriteria.CityValue ?? "").Trim() + "%"),
                ("@sub_name", aCriteria.SubscriptionName ?? ""), ("@sub_like", "%" + (aCriteria.SubscriptionName ?? "") + "%"),
                ("@bought_from", (object)aCriteria.BoughtFrom?.Date), ("@bought_to", (object)aCriteria.BoughtTo?.Date.AddDays(1)));
        }

        /// <summary>
        /// One member for a briefing at the club: age, birthday, city, the current (or last)
        /// subscription, visits and the open balance; Found is false for another club's member.
        /// </summary>
        public MemberBriefingResult GetMemberBriefing(int aMemberId, int aOwnerId)
        {
            var rResult = new MemberBriefingResult { MemberId = aMemberId };
            DateTime lToday = ConnectedUser.Today;
            const string lSql = @"
SELECT LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), m.birthday, m.city, m.created_on,
       (SELECT MAX(l.visit_date) FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id),
       (SELECT COUNT(*) FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id AND l.visit_date >= @since),
       (SELECT ISNULL(SUM(p.remainder), 0) FROM Member.STMEMBERPAY p WHERE p.member_id = m.member_id AND p.deleted IS NULL AND ISNULL(p.remainder, 0) > 0 AND p.sub_begin <= @today)
FROM Member.STMEMBER m WHERE m.member_id = @member_id AND m.owner = @owner_id;
SELECT TOP 1 s.description, p.sub_begin, p.sub_end, p.max_visits_left, p.max_visits
FROM Member.STMEMBERPAY p LEFT JOIN Member.STSUB s ON s.sub_id = p.sub_id
WHERE p.member_id = @member_id AND p.deleted IS NULL
ORDER BY CASE WHEN (p.sub_begin IS NULL OR p.sub_begin <= @today) AND (p.sub_end IS NULL OR p.sub_end >= @today) THEN 0 ELSE 1 END, p.sub_end DESC;";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@today", lToday);
                lCommand.Parameters.AddWithValue("@since", lToday.AddDays(-90));
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    if (!lReader.Read()) return rResult;
                    rResult.Found = true;
                    rResult.FullName = lReader.GetString(0);
                    if (!lReader.IsDBNull(1) && lReader.GetDateTime(1).Year > 1900)
                    {
                        DateTime lBorn = lReader.GetDateTime(1).Date;
                        int lAge = lToday.Year - lBorn.Year - (lToday < lBorn.AddYears(lToday.Year - lBorn.Year) ? 1 : 0);
                        rResult.Age = lAge;
                        DateTime lNext = lBorn.AddYears(lAge + 1);
                        DateTime lThisYear = lBorn.AddYears(lAge);
                        rResult.DaysToBirthday = (int)((lThisYear == lToday ? lThisYear : lNext) - lToday).TotalDays;
                    }
                    rResult.City = lReader.IsDBNull(2) ? "" : lReader.GetString(2).Trim();
                    rResult.MemberSince = lReader.IsDBNull(3) ? (DateTime?)null : lReader.GetDateTime(3);
                    rResult.LastVisit = lReader.IsDBNull(4) ? (DateTime?)null : lReader.GetDateTime(4);
                    rResult.Visits90d = lReader.GetInt32(5);
                    rResult.Outstanding = lReader.GetDecimal(6);
                    lReader.NextResult();
                    if (lReader.Read())
                    {
                        rResult.SubscriptionName = lReader.IsDBNull(0) ? "" : lReader.GetString(0).Trim();
                        rResult.SubBegin = lReader.IsDBNull(1) ? (DateTime?)null : lReader.GetDateTime(1);
                        rResult.SubEnd = lReader.IsDBNull(2) ? (DateTime?)null : lReader.GetDateTime(2);
                        // credits only mean something on a subscription limited in visits
                        if (!lReader.IsDBNull(4) && lReader.GetInt32(4) > 0)
                            rResult.CreditsLeft = lReader.IsDBNull(3) ? 0 : lReader.GetInt32(3);
                    }
                }
            }
            return rResult;
        }

        /// <summary>
        /// Paying members scored on signs that they may leave: long away (40, or 25 after two
        /// weeks), fewer visits than the month before (20), a subscription ending within 30 days
        /// with nothing after it (30) and an open balance (10); the aTop highest, score first.
        /// </summary>
        public List<ChurnRiskMember> GetChurnRisk(int aOwnerId, int aTop)
        {
            DateTime lToday = ConnectedUser.Today;
            string lSql = "SELECT " + ListColumns + @",
       (SELECT MAX(l.visit_date) FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id),
       (SELECT COUNT(*) FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id AND l.visit_date >= @d30),
       (SELECT COUNT(*) FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id AND l.visit_date >= @d60 AND l.visit_date < @d30),
       CASE WHEN NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY n WHERE n.member_id = m.member_id AND n.owner_id = @owner_id AND n.deleted IS NULL
                             AND (n.sub_end IS NULL OR n.sub_end > @in30)) THEN 1 ELSE 0 END,
       (SELECT ISNULL(SUM(p.remainder), 0) FROM Member.STMEMBERPAY p WHERE p.member_id = m.member_id AND p.deleted IS NULL AND ISNULL(p.remainder, 0) > 0 AND p.sub_begin <= @today)
FROM Member.STMEMBER m
WHERE m.owner = @owner_id AND " + PayingNow;
            var lRows = List(lSql, r =>
            {
                var lMember = new ChurnRiskMember { MemberId = r.GetInt32(0), FullName = r.IsDBNull(1) ? "" : r.GetString(1).Trim() };
                DateTime? lLast = r.IsDBNull(4) ? (DateTime?)null : r.GetDateTime(4);
                int lDaysAway = lLast.HasValue ? (int)(lToday - lLast.Value.Date).TotalDays : -1;
                if (!lLast.HasValue || lDaysAway >= 28)
                {
                    lMember.Score += 40;
                    lMember.Reasons.Add(lLast.HasValue ? "no visit for " + lDaysAway + " days" : "never visited");
                }
                else if (lDaysAway >= 14)
                {
                    lMember.Score += 25;
                    lMember.Reasons.Add("no visit for " + lDaysAway + " days");
                }
                int lRecent = r.GetInt32(5), lBefore = r.GetInt32(6);
                if (lBefore > 0 && lRecent < lBefore)
                {
                    lMember.Score += 20;
                    lMember.Reasons.Add("visits dropped from " + lBefore + " to " + lRecent + " a month");
                }
                if (r.GetInt32(7) == 1)
                {
                    lMember.Score += 30;
                    lMember.Reasons.Add("subscription ends within 30 days, nothing after it");
                }
                if (r.GetDecimal(8) > 0)
                {
                    lMember.Score += 10;
                    lMember.Reasons.Add("open balance " + r.GetDecimal(8).ToString("0.00"));
                }
                return lMember;
            }, ("@owner_id", aOwnerId), ("@now", ConnectedUser.Now), ("@today", lToday), ("@d30", lToday.AddDays(-30)), ("@d60", lToday.AddDays(-60)), ("@in30", lToday.AddDays(30)));
            return lRows.Where(m => m.Score > 0).OrderByDescending(m => m.Score).ThenBy(m => m.FullName).Take(aTop).ToList();
        }
        /// <summary>
        /// Open invoices of the club (a remainder left): the total, aged by invoice date, the
        /// member owing most and how many of the owing members still hold a valid subscription.
        /// </summary>
        public OutstandingBalanceResult GetOutstandingBalance(int aOwnerId)
        {
            var rResult = new OutstandingBalanceResult();
            DateTime lToday = ConnectedUser.Today;
            var lRows = List(@"
SELECT i.member_id, ISNULL(i.remainder, 0), ISNULL(i.created_on, i.valid_from),
       LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), ISNULL(i.customer_name, ''),
       CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERPAY p WHERE p.member_id = i.member_id AND p.owner_id = @owner_id AND p.deleted IS NULL
                         AND (p.sub_begin IS NULL OR p.sub_begin <= @today) AND (p.sub_end IS NULL OR p.sub_end >= @today)) THEN 1 ELSE 0 END
FROM Pos.STINVOICE i
LEFT JOIN Member.STMEMBER m ON m.member_id = i.member_id
WHERE i.owner_id = @owner_id AND ISNULL(i.remainder, 0) > 0.005",
                r => (MemberId: r.IsDBNull(0) ? 0 : r.GetInt32(0), Open: r.GetDecimal(1), On: r.IsDBNull(2) ? lToday : r.GetDateTime(2).Date,
                      Name: r.GetString(3).Length > 0 ? r.GetString(3) : r.GetString(4), Active: r.GetInt32(5) == 1),
                ("@owner_id", aOwnerId), ("@today", lToday));
            rResult.InvoiceCount = lRows.Count;
            rResult.Total = lRows.Sum(r => r.Open);
            foreach (var lRow in lRows)
            {
                int lAge = (int)(lToday - lRow.On).TotalDays;
                if (lAge <= 30) rResult.B0_30 += lRow.Open;
                else if (lAge <= 60) rResult.B31_60 += lRow.Open;
                else if (lAge <= 90) rResult.B61_90 += lRow.Open;
                else rResult.B90Plus += lRow.Open;
            }
            var lMembers = lRows.Where(r => r.MemberId > 0).GroupBy(r => r.MemberId).ToList();
            rResult.MemberCount = lMembers.Count;
            rResult.StillHaveAccess = lMembers.Count(g => g.First().Active);
            var lTop = lMembers.OrderByDescending(g => g.Sum(r => r.Open)).FirstOrDefault();
            if (lTop != null)
            {
                rResult.TopMemberName = lTop.First().Name;
                rResult.TopMemberAmount = lTop.Sum(r => r.Open);
            }
            return rResult;
        }

        /// <summary>
        /// The club's rejected direct debits (bank lines of type 1 or 6 in a batch executed in
        /// the month) per reason code, most frequent first, with what the code means and what to do.
        /// </summary>
        public SepaRejectionResult GetSepaRejections(int aOwnerId, DateTime aMonth)
        {
            DateTime lMonth = MonthStart(aMonth);
            var rResult = new SepaRejectionResult { MonthLabel = lMonth.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture) };
            var lRows = List(@"
SELECT ISNULL(l.transaction_code, ''), ISNULL(l.description_1, ''), ISNULL(l.line_total, 0)
FROM Member.STBANKBATCHLINE l
JOIN Member.STBANKBATCH b ON b.batch_id = l.batch_id
WHERE l.owner_id = @owner_id AND l.line_type IN (1, 6) AND b.executed_on >= @month AND b.executed_on < @next",
                r => (Code: r.GetString(0).Trim(), Text: r.GetString(1), Amount: r.GetDecimal(2)),
                ("@owner_id", aOwnerId), ("@month", lMonth), ("@next", lMonth.AddMonths(1)));
            foreach (var lGroup in lRows.GroupBy(r => SepaReasonCode(r.Code, r.Text)).OrderByDescending(g => g.Count()))
            {
                var lMeaning = SepaReason(lGroup.Key);
                rResult.Codes.Add(new SepaRejectionCode
                {
                    Code = lGroup.Key,
                    Description = lMeaning.Description,
                    Action = lMeaning.Action,
                    Count = lGroup.Count(),
                    Amount = Math.Abs(lGroup.Sum(r => r.Amount))
                });
            }
            rResult.TotalCount = lRows.Count;
            rResult.TotalAmount = Math.Abs(lRows.Sum(r => r.Amount));
            return rResult;
        }

        // the line's code, else the first token of two capitals and two digits in its text
        private static string SepaReasonCode(string aCode, string aText)
        {
            if (aCode.Length > 0) return aCode.ToUpperInvariant();
            var lMatch = System.Text.RegularExpressions.Regex.Match(aText ?? "", @"\b([A-Z]{2}\d{2})\b");
            return lMatch.Success ? lMatch.Groups[1].Value : "?";
        }

        // the ISO 20022 reason codes met with direct debits
        private static (string Description, string Action) SepaReason(string aCode)
        {
            switch (aCode)
            {
                case "AM04": return ("insufficient funds", "collect again later or ask for another payment");
                case "AC01": return ("incorrect account number", "ask the member for the correct IBAN");
                case "AC04": return ("account closed", "ask the member for a new account and mandate");
                case "AC06": return ("account blocked", "ask the member for another account");
                case "AG01": return ("direct debit not allowed on this account", "ask for another account or payment method");
                case "MD01": return ("no mandate", "have the member sign a mandate");
                case "MD06": return ("refund requested by the debtor", "contact the member before collecting again");
                case "MS02": return ("refused by the debtor", "contact the member");
                case "MS03": return ("reason not specified", "contact the member");
                case "SL01": return ("specific service by the debtor's bank", "contact the member about the bank's block");
                default: return ("other reason", "check the bank line and contact the member");
            }
        }

        /// <summary>
        /// Leads of the club created in the last aDays days without any finished sales step, per
        /// responsible employee, with those unassigned and those older than 48 hours.
        /// </summary>
        public LeadFollowupResult GetUnfollowedLeads(int aOwnerId, int aDays)
        {
            var rResult = new LeadFollowupResult { WindowDays = aDays };
            DateTime lNow = ConnectedUser.Now;
            var lRows = List(@"
SELECT s.created_on, s.emp_id, LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, '')))
FROM Sales.STSALE s
LEFT JOIN Employee.STEMP e ON e.emp_id = s.emp_id
WHERE s.owner_id = @owner_id AND s.created_on >= @since AND ISNULL(s.member_id, 0) = 0
  AND NOT EXISTS (SELECT 1 FROM Sales.STSALESTEP ss WHERE ss.sale_id = s.sale_id AND ss.finished_date IS NOT NULL)",
                r => (On: r.IsDBNull(0) ? lNow : r.GetDateTime(0), EmpId: r.IsDBNull(1) ? 0 : r.GetInt32(1), Name: r.IsDBNull(2) ? "" : r.GetString(2)),
                ("@owner_id", aOwnerId), ("@since", ConnectedUser.Today.AddDays(-aDays)));
            rResult.Total = lRows.Count;
            rResult.Unassigned = lRows.Count(r => r.EmpId <= 0);
            rResult.OlderThan48h = lRows.Count(r => r.On < lNow.AddHours(-48));
            rResult.ByResponsible = lRows.GroupBy(r => r.EmpId <= 0 ? "(unassigned)" : r.Name.Length > 0 ? r.Name : "employee " + r.EmpId)
                .OrderByDescending(g => g.Count())
                .Select(g => new LeadResponsibleRow { Name = g.Key, Count = g.Count() }).ToList();
            return rResult;
        }

        /// <summary>
        /// The club's sessions with a capacity over the last aWeeks weeks grouped per activity,
        /// weekday and hour: the five fullest and the five emptiest slots by average fill.
        /// </summary>
        public ClassOccupancyResult GetClassOccupancy(int aOwnerId, int aWeeks)
        {
            DateTime lToday = ConnectedUser.Today;
            var lSessions = List(@"
SELECT c.start_date, ISNULL(NULLIF(c.description, ''), ISNULL(c.cal_description, '')), c.max_items,
       (SELECT ISNULL(SUM(ISNULL(ms.quantity, 1)), 0) FROM Member.STMEMBERSET ms WHERE ms.cal_id = c.cal_id AND ms.cancelled = 0)
FROM Planner.STCALENDAR c
WHERE c.owner_id = @owner_id AND c.cancelled = 0 AND c.start_date >= @since AND c.start_date < @today AND ISNULL(c.max_items, 0) > 0",
                r => (Start: r.GetDateTime(0), Activity: r.GetString(1).Trim(), Capacity: r.GetInt32(2), Booked: r.GetInt32(3)),
                ("@owner_id", aOwnerId), ("@since", lToday.AddDays(-7 * aWeeks)), ("@today", lToday));
            var lSlots = lSessions.GroupBy(s => new { s.Activity, Day = s.Start.DayOfWeek, s.Start.Hour })
                .Where(g => g.Sum(s => s.Booked) > 0)
                .Select(g => new ClassOccupancyRow
                {
                    Activity = g.Key.Activity,
                    Weekday = g.Key.Day.ToString(),
                    Hour = g.Key.Hour,
                    Sessions = g.Count(),
                    AvgBooked = Math.Round(g.Average(s => s.Booked), 1),
                    Capacity = g.Max(s => s.Capacity),
                    FillPct = Math.Round(100.0 * g.Sum(s => s.Booked) / g.Sum(s => s.Capacity), 1)
                }).ToList();
            var rResult = new ClassOccupancyResult { WindowWeeks = aWeeks };
            rResult.Busy = lSlots.OrderByDescending(r => r.FillPct).Take(5).ToList();
            rResult.Weak = lSlots.Except(rResult.Busy).OrderBy(r => r.FillPct).Take(5).ToList();
            return rResult;
        }
        #endregion
    }
}
