/*
 * Stores and reads the partner-club rows of General.STCHECKINPARTNER for an owner, checks edits to
 * them, and reports visits from the member log that are tied to a partner. Each database method
 * opens its own connection through ConnectedUser and runs its own command, so no call shares a
 * transaction with another. Rows are soft-deleted through deleted_on, and every lookup and update
 * skips deleted rows except PartnerNames, which feeds GetVisits and GetVisitTotals. TagHomeCheckIn
 * writes a member log row's checkin_info, which GetVisits reads as JSON for the partner number and
 * fee.
 */
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Partner clubs whose members may check in here, and whose check-ins our members may use, and the visits that result
    /// from them.
    /// </summary>
    public class CheckInPartnerFactory : BusinessObject
    {
        /// <summary>
        /// Every query method reads its connection, clock, language and lookups from the user
        /// passed here.
        /// </summary>
        public CheckInPartnerFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Selects all columns so that Read can pick them by name; the callers append their own
        /// WHERE and ORDER BY after this text.
        /// </summary>
        private const string Select = @"
SELECT * FROM General.STCHECKINPARTNER";

        /// <summary>
        /// Maps the current reader row to a model; the reader must already be positioned on a row
        /// by Read() returning true.
        /// </summary>
        private static CheckInPartnerModel Read(SqlDataReader aReader)
        {
            // Scans the column names case-insensitively on each call, so accept_their_staff and
            // allowed_sub_ids can be absent from the table without the read failing.
            bool HasColumn(string aName)
            {
                for (int i = 0; i < aReader.FieldCount; i++)
                {
                    if (string.Equals(aReader.GetName(i), aName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }

            // A DBNull or any non-string value becomes an empty string, so the text properties of
            // the model are never null.
            string Str(string aName)
            {
                object value = aReader[aName];
                return (value as string) ?? string.Empty;
            }

            return new CheckInPartnerModel
            {
                Id = (int)aReader["partner_id"],
                OwnerId = (int)aReader["owner_id"],
                PartnerClubNr = (int)aReader["partner_club_nr"],
                PartnerName = Str("partner_name"),
                PartnerUrl = Str("partner_url"),
                AcceptTheirMembers = (bool)aReader["accept_their_members"],
                AllowOurMembers = (bool)aReader["allow_our_members"],
                AcceptTheirStaff = HasColumn("accept_their_staff") && (bool)aReader["accept_their_staff"],
                CheckInPointId = aReader["checkin_point_id"] as int?,
                AllowedSubIds = HasColumn("allowed_sub_ids") ? ParseIds(Str("allowed_sub_ids")) : new List<int>(),
                VisitFee = (decimal)aReader["visit_fee"],
                Active = (bool)aReader["active"],
                CreatedOn = (DateTime)aReader["created_on"],
                CreatedBy = Str("created_by"),
                ChangedOn = aReader["changed_on"] as DateTime?,
                ChangedBy = Str("changed_by")
            };
        }

        /// <summary>'7,9' -> [7, 9]; tolerant of spacing and bad tokens.</summary>
        public static List<int> ParseIds(string aValue)
        {
            // Splits on commas, semicolons and spaces, so "7; 9,,7 x" gives [7, 9]: with
            // NumberStyles.None, signs and other non-digits fail to parse and become 0, then zero
            // is dropped and the duplicate 7 is removed. Order of first appearance is kept.
            return (aValue ?? string.Empty)
                .Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => int.TryParse(v, NumberStyles.None, CultureInfo.InvariantCulture, out int id) ? id : 0)
                .Where(v => v > 0)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Drops non-positive ids and duplicates and sorts, so [9, 0, 7, 9] is stored as "7,9";
        /// null gives an empty string.
        /// </summary>
        private static string JoinIds(IEnumerable<int> aIds)
        {
            return string.Join(",", (aIds ?? Array.Empty<int>()).Where(v => v > 0).Distinct().OrderBy(v => v));
        }

        /// <summary>First active, still valid subscription in the member's paylist that this installation's club accepts, or null.</summary>
        public int? CurrentAllowedSubscription(int aMemberId, IReadOnlyCollection<int> aAllowedSubIds)
        {
            // Without a member or any allowed id there is nothing to match, so the database is not
            // queried.
            if (aMemberId <= 0 || aAllowedSubIds == null || aAllowedSubIds.Count == 0)
            {
                return null;
            }

            // The ORDER BY puts sub_type 2 last, then open-ended rows (sub_end NULL) before dated
            // ones, then the latest sub_end first. Only rows whose begin and end dates, compared
            // as dates, include ConnectedUser.Today qualify.
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
SELECT TOP (1) p.sub_id FROM Member.STMEMBERPAY p
WHERE p.member_id = @member
  AND p.sub_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@subs, ','))
  AND CONVERT(date, p.sub_begin) <= @today
  AND (p.sub_end IS NULL OR CONVERT(date, p.sub_end) >= @today)
ORDER BY CASE WHEN p.sub_type = 2 THEN 1 ELSE 0 END, CASE WHEN p.sub_end IS NULL THEN 1 ELSE 0 END DESC, p.sub_end DESC", connection))
            {
                command.Parameters.AddWithValue("@member", aMemberId);
                // The ids are passed as one comma list that STRING_SPLIT turns back into ints on
                // the server, so JoinIds must keep producing plain comma-separated integers.
                command.Parameters.AddWithValue("@subs", JoinIds(aAllowedSubIds));
                command.Parameters.Add(new SqlParameter("@today", SqlDbType.Date) { Value = ConnectedUser.Today });
                object value = command.ExecuteScalar();
                // ExecuteScalar gives null when no row matches, which ends up as a null result
                // here.
                return value is int id ? id : (int?)null;
            }
        }

        /// <summary>Normalises a partner URL to an https base without trailing slash.</summary>
        public static string NormalizeUrl(string aUrl)
        {
            string value = (aUrl ?? string.Empty).Trim().TrimEnd('/');
            if (value.Length == 0)
            {
                return string.Empty;
            }

            if (!value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !value.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                value = "https://" + value;
            }

            return value;
        }

        /// <summary>All non-deleted partner clubs of an owner.</summary>
        public List<CheckInPartnerModel> GetPartners(int aOwnerId)
        {
            // SQL Server error 208 (invalid object name) is caught below, so the caller gets an
            // empty list instead of an exception.
            List<CheckInPartnerModel> partners = new List<CheckInPartnerModel>();
            try
            {
                using (SqlConnection connection = ConnectedUser.GetConnection())
                using (SqlCommand command = new SqlCommand(Select + @" WHERE owner_id = @owner AND deleted_on IS NULL ORDER BY partner_name, partner_club_nr", connection))
                {
                    command.Parameters.AddWithValue("@owner", aOwnerId);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            partners.Add(Read(reader));
                        }
                    }
                }
            }
            catch (SqlException exception) when (exception.Number == 208)
            {
                // The table does not exist yet.
            }

            return partners;
        }

        /// <summary>Number of partner clubs of an owner.</summary>
        public int CountPartners(int aOwnerId)
        {
            try
            {
                using (SqlConnection connection = ConnectedUser.GetConnection())
                using (SqlCommand command = new SqlCommand(@"SELECT COUNT(*) FROM General.STCHECKINPARTNER WHERE owner_id = @owner AND deleted_on IS NULL", connection))
                {
                    command.Parameters.AddWithValue("@owner", aOwnerId);
                    // Error 208 is turned into a count of zero below.
                    return Convert.ToInt32(command.ExecuteScalar());
                }
            }
            catch (SqlException exception) when (exception.Number == 208)
            {
                return 0;
            }
        }

        /// <summary>A single partner club by its database id, or null.</summary>
        public CheckInPartnerModel GetPartner(int aId)
        {
            try
            {
                using (SqlConnection connection = ConnectedUser.GetConnection())
                using (SqlCommand command = new SqlCommand(Select + @" WHERE partner_id = @id AND deleted_on IS NULL", connection))
                {
                    command.Parameters.AddWithValue("@id", aId);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Deleted partners are excluded, so a soft-deleted id gives null just like
                        // an unknown one.
                        return reader.Read() ? Read(reader) : null;
                    }
                }
            }
            catch (SqlException exception) when (exception.Number == 208)
            {
                return null;
            }
        }

        /// <summary>The partner by club number of an owner, or null.</summary>
        public CheckInPartnerModel FindPartner(int aOwnerId, int aClubNr)
        {
            // Non-positive club numbers can never be a partner, so they return null without a
            // query.
            if (aClubNr <= 0)
            {
                return null;
            }

            try
            {
                using (SqlConnection connection = ConnectedUser.GetConnection())
                using (SqlCommand command = new SqlCommand(Select + @" WHERE owner_id = @owner AND partner_club_nr = @nr AND deleted_on IS NULL", connection))
                {
                    command.Parameters.AddWithValue("@owner", aOwnerId);
                    command.Parameters.AddWithValue("@nr", aClubNr);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first matching row is read; Validate keeps the club number
                        // unique per owner among non-deleted rows, so normally one row matches.
                        return reader.Read() ? Read(reader) : null;
                    }
                }
            }
            catch (SqlException exception) when (exception.Number == 208)
            {
                return null;
            }
        }

        /// <summary>A translated refusal message when the club number is a partner that is inactive or does not accept its members, else null.</summary>
        public string Refusal(int aOwnerId, int aClubNr)
        {
            CheckInPartnerModel partner = FindPartner(aOwnerId, aClubNr);
            // A club number that is not a partner at all gives null, so this only refuses known
            // partners that are inactive or that do not accept their members.
            if (partner == null || (partner.Active && partner.AcceptTheirMembers))
            {
                return null;
            }

            // Falls back to the club number in the message when the partner has no name.
            string name = string.IsNullOrEmpty(partner.PartnerName) ? aClubNr.ToString() : partner.PartnerName;
            // The resolved name is the one argument the message gets; the remaining slots are
            // passed empty.
            return ConnectedUser.LanguageResources.Translate("msgPartnerCheckInNotAllowed", ConnectedUser.CultureId, name, "", "", "");
        }

        /// <summary>Returns a message key when the partner data is not acceptable, else null.</summary>
        public string Validate(CheckInPartnerModel aPartner)
        {
            // The checks run in order and the first failure's message key is returned, so a blank
            // name is reported before any later problem.
            if (aPartner.PartnerClubNr <= 0 || string.IsNullOrWhiteSpace(aPartner.PartnerName))
            {
                return "msgFillInAllFields";
            }

            // A partner club number that matches one of this installation's own clubs is refused.
            if (ConnectedUser.Clubs.FindByClubMemberId(aPartner.PartnerClubNr) != null)
            {
                return "msgPartnerClubIsOwn";
            }

            if (aPartner.VisitFee < 0)
            {
                return "msgPartnerVisitFeeInvalid";
            }

            // An unknown check-in point gives the same key as missing fields.
            if (aPartner.CheckInPointId.HasValue && ConnectedUser.ClientDisplays.FindById(aPartner.CheckInPointId.Value) == null)
            {
                return "msgFillInAllFields";
            }

            // Comparing ids lets an update keep its own club number, while a new partner (whose Id
            // is not that of an existing row) that reuses an existing club number is refused.
            CheckInPartnerModel existing = FindPartner(aPartner.OwnerId, aPartner.PartnerClubNr);
            if (existing != null && existing.Id != aPartner.Id)
            {
                return "msgPartnerClubExists";
            }

            return null;
        }

        /// <summary>
        /// Inserts a new partner and returns the new partner_id read back via SCOPE_IDENTITY in the
        /// same batch.
        /// </summary>
        public int Add(CheckInPartnerModel aPartner, string aCreatedBy)
        {
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
INSERT INTO General.STCHECKINPARTNER (owner_id, partner_club_nr, partner_url, partner_name, accept_their_members, allow_our_members,
                                      accept_their_staff, checkin_point_id, allowed_sub_ids, visit_fee, active, created_on, created_by)
VALUES (@owner, @nr, @url, @name, @accept, @allow, @staff, @point, @subs, @fee, @active, @now, @by);
SELECT CAST(SCOPE_IDENTITY() AS int);", connection))
            {
                command.Parameters.AddWithValue("@owner", aPartner.OwnerId);
                command.Parameters.AddWithValue("@nr", aPartner.PartnerClubNr);
                // The URL is normalised and cut to 250 characters, the name to 100 and the author
                // to 100.
                command.Parameters.AddWithValue("@url", Truncate(NormalizeUrl(aPartner.PartnerUrl), 250));
                // AddSettings supplies @name, @accept, @allow, @staff, @point, @subs, @fee and
                // @active, so these names must match both this INSERT and the UPDATE in
                // UpdateSettings.
                AddSettings(command, aPartner);
                command.Parameters.AddWithValue("@now", ConnectedUser.Now);
                command.Parameters.AddWithValue("@by", Truncate(aCreatedBy ?? string.Empty, 100));
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>Updates the local behaviour toward the partner club; never the club number or URL.</summary>
        public bool UpdateSettings(CheckInPartnerModel aPartner, string aChangedBy)
        {
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
UPDATE General.STCHECKINPARTNER
SET partner_name = @name, accept_their_members = @accept, allow_our_members = @allow, accept_their_staff = @staff,
    checkin_point_id = @point, allowed_sub_ids = @subs, visit_fee = @fee, active = @active, changed_on = @now, changed_by = @by
WHERE partner_id = @id AND deleted_on IS NULL", connection))
            {
                command.Parameters.AddWithValue("@id", aPartner.Id);
                AddSettings(command, aPartner);
                command.Parameters.AddWithValue("@now", ConnectedUser.Now);
                command.Parameters.AddWithValue("@by", Truncate(aChangedBy ?? string.Empty, 100));
                // False when no row matched, that is when the id is unknown or the partner is
                // already deleted.
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>Changes the club number and URL of a partner.</summary>
        public bool ChangePartner(int aId, int aClubNr, string aUrl, string aChangedBy)
        {
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
UPDATE General.STCHECKINPARTNER SET partner_club_nr = @nr, partner_url = @url, changed_on = @now, changed_by = @by
WHERE partner_id = @id AND deleted_on IS NULL", connection))
            {
                command.Parameters.AddWithValue("@id", aId);
                command.Parameters.AddWithValue("@nr", aClubNr);
                command.Parameters.AddWithValue("@url", Truncate(NormalizeUrl(aUrl), 250));
                command.Parameters.AddWithValue("@now", ConnectedUser.Now);
                command.Parameters.AddWithValue("@by", Truncate(aChangedBy ?? string.Empty, 100));
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Soft delete: marks the row with deleted_on and deleted_by. A second call returns false,
        /// because the row no longer matches deleted_on IS NULL.
        /// </summary>
        public bool Delete(int aId, string aDeletedBy)
        {
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
UPDATE General.STCHECKINPARTNER SET deleted_on = @now, deleted_by = @by
WHERE partner_id = @id AND deleted_on IS NULL", connection))
            {
                command.Parameters.AddWithValue("@id", aId);
                command.Parameters.AddWithValue("@now", ConnectedUser.Now);
                command.Parameters.AddWithValue("@by", Truncate(aDeletedBy ?? string.Empty, 100));
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Adds the parameters shared by Add and UpdateSettings.
        /// </summary>
        private static void AddSettings(SqlCommand aCommand, CheckInPartnerModel aPartner)
        {
            aCommand.Parameters.AddWithValue("@name", Truncate((aPartner.PartnerName ?? string.Empty).Trim(), 100));
            aCommand.Parameters.AddWithValue("@accept", aPartner.AcceptTheirMembers);
            aCommand.Parameters.AddWithValue("@allow", aPartner.AllowOurMembers);
            aCommand.Parameters.AddWithValue("@staff", aPartner.AcceptTheirStaff);
            // A missing check-in point is stored as NULL rather than 0.
            aCommand.Parameters.AddWithValue("@point", aPartner.CheckInPointId.HasValue ? (object)aPartner.CheckInPointId.Value : DBNull.Value);
            string subs = JoinIds(aPartner.AllowedSubIds);
            // An empty id list is stored as NULL; Read turns NULL back into an empty list through
            // Str and ParseIds.
            aCommand.Parameters.AddWithValue("@subs", subs.Length > 0 ? (object)subs : DBNull.Value);
            // Math.Round uses banker's rounding by default, so a fee of 12.345 is stored as 12.34
            // in the decimal(10, 2) parameter.
            aCommand.Parameters.Add(new SqlParameter("@fee", SqlDbType.Decimal) { Precision = 10, Scale = 2, Value = Math.Round(aPartner.VisitFee, 2) });
            aCommand.Parameters.AddWithValue("@active", aPartner.Active);
        }

        /// <summary>Tags the most recent home visit log row of a member with the earned subscription details, when still missing.</summary>
        public void TagHomeCheckIn(int aOwnerId, int aMemberId, string aCreatedBy, string aInfo)
        {
            // Member id 0 is used for rows that are not tied to a member of ours, so those are
            // never tagged here.
            if (aMemberId <= 0)
            {
                return;
            }

            // Updating through the CTE changes only the single newest row of this member, owner
            // and author from the last five minutes whose checkin_info is still empty. If no such
            // row exists, nothing changes and no error is raised.
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
WITH lastrow AS (
    SELECT TOP (1) checkin_info FROM Member.STMEMBERLOG
    WHERE member_id = @member AND owner_id = @owner AND created_by = @by AND visit_date >= @since
      AND (checkin_info IS NULL OR checkin_info = '')
    ORDER BY visit_date DESC)
UPDATE lastrow SET checkin_info = @info", connection))
            {
                command.Parameters.AddWithValue("@member", aMemberId);
                command.Parameters.AddWithValue("@owner", aOwnerId);
                command.Parameters.AddWithValue("@by", aCreatedBy ?? string.Empty);
                // The five-minute window is measured from ConnectedUser.Now, so it is compared
                // against visit_date values written on the same clock.
                command.Parameters.AddWithValue("@since", ConnectedUser.Now.AddMinutes(-5));
                command.Parameters.AddWithValue("@info", aInfo ?? string.Empty);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>All visits involving a partner club in a period: own members visiting it and its members visiting us.</summary>
        public List<PartnerVisitLine> GetVisits(int aOwnerId, DateTime aFrom, DateTime aTo)
        {
            List<PartnerVisitLine> lines = new List<PartnerVisitLine>();
            // Names are loaded first, on a separate connection, including deleted partners, so
            // older visits still show a name.
            Dictionary<int, string> names = PartnerNames(aOwnerId);
            HashSet<int> accepted = new HashSet<int>(CheckInResultTypeExtensions.AcceptedStatuses);
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
SELECT l.visit_date, l.member_id, l.checkin_status, l.checkin_message, l.checkin_point_name,
       CASE WHEN ISJSON(l.checkin_info) = 1 THEN TRY_CAST(JSON_VALUE(l.checkin_info, '$.partner') AS int) END AS partner_nr,
       CASE WHEN ISJSON(l.checkin_info) = 1 THEN TRY_CAST(JSON_VALUE(l.checkin_info, '$.fee') AS decimal(10, 2)) END AS fee,
       LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS member_name
FROM Member.STMEMBERLOG l
LEFT JOIN Member.STMEMBER m ON m.member_id = l.member_id AND l.member_id > 0
WHERE l.owner_id = @owner AND l.visit_date >= @from AND l.visit_date < @to
  AND (l.checkin_info LIKE '{""partner"":%'
       OR (l.member_id = 0 AND l.checkin_status = 31 AND l.checkin_message LIKE 'Outbound CheckIn%'))
ORDER BY l.visit_date", connection))
            {
                command.Parameters.AddWithValue("@owner", aOwnerId);
                command.Parameters.AddWithValue("@from", aFrom);
                command.Parameters.AddWithValue("@to", aTo);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The reader is read by ordinal, so the column order of the SELECT above
                        // must not change.
                        int memberId = reader.GetInt32(1);
                        int status = reader.GetInt32(2);
                        int partnerNr = reader.IsDBNull(5) ? 0 : reader.GetInt32(5);
                        // Member 0 rows get the "IN" direction; member rows are "OUT".
                        bool outbound = memberId == 0;
                        string fallbackName = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
                        lines.Add(new PartnerVisitLine
                        {
                            VisitDate = reader.GetDateTime(0),
                            Direction = outbound ? "IN" : "OUT",
                            PartnerClubNr = partnerNr,
                            PartnerName = partnerNr > 0 ? (names.TryGetValue(partnerNr, out string n) ? n : partnerNr.ToString()) : fallbackName,
                            MemberId = memberId,
                            MemberName = outbound ? string.Empty : (reader.IsDBNull(7) ? string.Empty : reader.GetString(7)),
                            Accepted = outbound ? status == 31 : accepted.Contains(status),
                            Fee = reader.IsDBNull(6) ? 0m : reader.GetDecimal(6),
                            Message = reader.IsDBNull(3) ? string.Empty : reader.GetString(3)
                        });
                    }
                }
            }

            return lines;
        }

        /// <summary>Accepted and refused visits per partner club in a period, both directions, with fee totals.</summary>
        public List<PartnerVisitTotals> GetVisitTotals(int aOwnerId, DateTime aFrom, DateTime aTo)
        {
            // Lines with a partner number are grouped by that number alone; lines without one are
            // grouped by their fallback name. For example, club 12 with an accepted IN at fee 5, a
            // refused IN at fee 5 and an accepted OUT gives InAccepted 1, InRefused 1, InAmount 5
            // and OutAccepted 1.
            return GetVisits(aOwnerId, aFrom, aTo)
                .GroupBy(v => (v.PartnerClubNr, v.PartnerClubNr > 0 ? string.Empty : v.PartnerName))
                .Select(g => new PartnerVisitTotals
                {
                    PartnerClubNr = g.Key.Item1,
                    PartnerName = g.First().PartnerName,
                    InAccepted = g.Count(v => v.Direction == "IN" && v.Accepted),
                    InRefused = g.Count(v => v.Direction == "IN" && !v.Accepted),
                    InAmount = g.Where(v => v.Direction == "IN" && v.Accepted).Sum(v => v.Fee),
                    OutAccepted = g.Count(v => v.Direction == "OUT" && v.Accepted),
                    OutRefused = g.Count(v => v.Direction == "OUT" && !v.Accepted),
                    OutAmount = g.Where(v => v.Direction == "OUT" && v.Accepted).Sum(v => v.Fee)
                })
                .OrderBy(t => t.PartnerName)
                .ToList();
        }

        /// <summary>
        /// Maps club number to name for every partner of the owner, including deleted ones; a
        /// missing table gives an empty map.
        /// </summary>
        private Dictionary<int, string> PartnerNames(int aOwnerId)
        {
            Dictionary<int, string> names = new Dictionary<int, string>();
            try
            {
                using (SqlConnection connection = ConnectedUser.GetConnection())
                using (SqlCommand command = new SqlCommand(@"SELECT partner_club_nr, partner_name FROM General.STCHECKINPARTNER WHERE owner_id = @owner ORDER BY partner_id", connection))
                {
                    command.Parameters.AddWithValue("@owner", aOwnerId);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Empty or NULL names are skipped, so GetVisits shows the number for
                            // those partners.
                            if (!reader.IsDBNull(1) && reader.GetString(1).Length > 0)
                            {
                                names[reader.GetInt32(0)] = reader.GetString(1); // Newest entry wins on duplicates.
                            }
                        }
                    }
                }
            }
            catch (SqlException exception) when (exception.Number == 208)
            {
            }

            return names;
        }
    }
}
