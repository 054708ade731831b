/*
 * Manages replacement requests for classes whose coach cannot teach them, with the database tables
 * as the only shared record of each request and its offers. Create inserts a request, ranks
 * candidates and sends the first offers; Respond and Assign compete for the request through a
 * conditional update in Claim, and FinishAssignment then moves the class to the new coach. RunDue
 * is called periodically: it starts due waves, sends halfway alerts and escalates or cancels at
 * the deadline. Reconcile closes requests that the calendar has made obsolete. Per-database timing
 * and table checks live in static dictionaries keyed by the connection string. Notifications are
 * collected as actions and sent on a background task after the database work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer {

    // Replacements: when a coach cannot teach a class, qualified colleagues are asked (all at once
    // or in waves). The first who accepts takes over the class, or in manager approval mode the
    // managers choose among the volunteers. A request that is not filled before its deadline is
    // escalated to the managers or, when so configured, cancels the class.
    public class ReplacementFactory : BusinessObject {

        // A coach has to have taught a class at least this many times within the last 12 months
        // before he is suggested as a coach for it.
        public const int SuggestMinTaught = 3;

        /// <summary>
        /// Base query behind every Query call; ReadRequest reads these columns by name. The LEFT
        /// JOIN keeps requests whose calendar row is gone, with null class fields. The three
        /// subqueries count all offers, declined ones (response 2) and accepted ones (response 1).
        /// Callers append a clause that starts with WHERE; the trailing space keeps it apart from
        /// the join.
        /// </summary>
        private const string cSelect =
            "\nSELECT r.replacement_id, r.owner_id, r.cal_id, r.original_emp_id, r.trigger_type, r.absence_id, r.reason, r.mode, r.deadline_at,"
            + "\n       r.status, r.new_emp_id, r.filled_at, r.wave, r.next_wave_at, r.escalated_at,"
            + "\n       r.created_by, r.created_on, r.closed_by, r.closed_on, r.close_reason,"
            + "\n       c.cal_description, c.start_date, c.stop_date, c.cal_group_id, c.room_id,"
            + "\n       (SELECT COUNT(*) FROM Planner.STREPLACEMENTOFFER o WHERE o.replacement_id = r.replacement_id) AS asked,"
            + "\n       (SELECT COUNT(*) FROM Planner.STREPLACEMENTOFFER o WHERE o.replacement_id = r.replacement_id AND o.response = 2) AS declined,"
            + "\n       (SELECT COUNT(*) FROM Planner.STREPLACEMENTOFFER o WHERE o.replacement_id = r.replacement_id AND o.response = 1) AS accepted"
            + "\nFROM Planner.STREPLACEMENT r"
            + "\nLEFT JOIN Planner.STCALENDAR c ON c.cal_id = r.cal_id ";

        // The class still has the original coach and is neither cancelled nor deleted.
        private const string cStillValid =
            " AND c.cal_emp_id = r.original_emp_id AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL ";

        public const int RecipientsWarningAbove = 10;

        /// <summary>
        /// Every query in this class opens its own connection through this user, and the user's
        /// Now, Today and culture supply all times and texts.
        /// </summary>
        public ReplacementFactory(ConnectedUser aConnectedUser) {
            ConnectedUser = aConnectedUser;
        }

        #region Reading the settings

        // Per club parameters; an unknown, empty or out of range value falls back to the default.
        public ReplacementSettings Settings(int aOwnerId) {
            // A missing parameter becomes an empty string, so every check below sees a trimmed,
            // non-null value.
            string Read(string aName) {
                return (GetParameterValue(aName, aOwnerId) ?? string.Empty).Trim();
            }
            // Falls back to the default on unparsable and on out-of-range input alike. Example:
            // "200" for replacement_deadline_hours is above 168, so 3 is used; "abc" also gives 3.
            int Number(string aName, int aDefault, int aMin, int aMax) {
                int lValue;
                if (!int.TryParse(Read(aName), out lValue) || lValue < aMin || lValue > aMax) return aDefault;
                return lValue;
            }
            ReplacementSettings lSettings = new ReplacementSettings();
            // These switches differ on purpose: AutoOnAbsence and NotifyMembers are on unless the
            // value is exactly "0", so a missing parameter turns them on, while AutoCancel is only
            // on for exactly "1".
            lSettings.AutoOnAbsence = Read("replacement_auto") != "0";
            // The range 1 to 3 keeps the cast within the mode values read from this parameter;
            // anything else gives mode 1.
            lSettings.Mode = (ReplacementMode)Number("replacement_mode", 1, 1, 3);
            lSettings.DeadlineHours = Number("replacement_deadline_hours", 3, 0, 168);
            lSettings.BufferMinutes = Number("replacement_buffer_min", 30, 0, 240);
            lSettings.WaveSize = Number("replacement_wave_size", 3, 1, 50);
            lSettings.WaveMinutes = Number("replacement_wave_min", 30, 5, 1440);
            lSettings.AutoCancel = Read("replacement_auto_cancel") == "1";
            lSettings.NotifyMembers = Read("replacement_notify_members") != "0";
            // Comma-separated tokens: a leading "a" targets access groups, "g" employee groups,
            // anything else employee ids. Example: "12, a3, g7" gives employee 12, access group 3
            // and employee group 7. A token with another letter, such as "x5", lands in the
            // employee ids as 5.
            foreach (string lToken in Read("replacement_escalation_emps").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim())) {
                List<int> lTarget = lToken.StartsWith("a", StringComparison.OrdinalIgnoreCase) ? lSettings.EscalationAccessGroupIds : lToken.StartsWith("g", StringComparison.OrdinalIgnoreCase) ? lSettings.EscalationEmpGroupIds : lSettings.EscalationEmpIds;
                int lId;
                // A token that starts with a digit is parsed whole; otherwise the first character
                // is dropped. Ids that fail to parse, are zero or negative, or are already in the
                // list are ignored.
                if (int.TryParse(char.IsDigit(lToken[0]) ? lToken : lToken.Substring(1), out lId) && lId > 0 && !lTarget.Contains(lId)) lTarget.Add(lId);
            }
            return lSettings;
        }

        // Activities flagged as 'no class'; empty as long as the column does not exist.
        public HashSet<string> NoClassSetIds() {
            // Set ids are compared without regard to case, the same as IsClass looks them up.
            HashSet<string> lResult = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                // The SELECT sits inside EXEC so the batch still compiles when the no_class column
                // is missing; the query then returns no rows and the set stays empty.
                using (SqlCommand lCommand = new SqlCommand(
                    "\nIF COL_LENGTH('Planner.STSET', 'no_class') IS NOT NULL"
                    + "\n    EXEC('SELECT set_id FROM Planner.STSET WHERE no_class = 1')", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        while (lReader.Read()) lResult.Add(Convert.ToString(lReader[0]).Trim());
                    }
                }
            }
            return lResult;
        }

        // An activity counts as a class unless it is flagged 'no class' or is a lead activity.
        public bool IsClass(string aSetId, HashSet<string> aNoClass = null) {
            // A calendar item without an activity counts as a class.
            string lSet = (aSetId ?? string.Empty).Trim();
            if (lSet.Length == 0) return true;
            // Loops pass a preloaded set through aNoClass; with null, each call runs the
            // NoClassSetIds query again.
            if ((aNoClass ?? NoClassSetIds()).Contains(lSet)) return false;
            Activity lActivity = ConnectedUser.Activities.FindById(lSet);
            // An activity that is not found also counts as a class; only the lead type is excluded
            // here.
            return lActivity == null || lActivity.Type != SetType.Lead;
        }

        #endregion

        #region Maintenance of the list

        // Coaches who taught a class repeatedly in the last 12 months without being linked to its activity.
        public List<TeachSuggestion> TeachSuggestions() {
            // Suggestions never fail on a missing name: coaches who are inactive or unknown are
            // skipped in the loop below.
            List<TeachSuggestion> lResult = new List<TeachSuggestion>();
            // GroupBy removes duplicate ids; the first employee with an id supplies the name.
            Dictionary<int, string> lNames = ConnectedUser.Employees.Where(e => e.Active).GroupBy(e => e.Id).ToDictionary(g => g.Key, g => g.First().FullName);
            HashSet<string> lNoClass = NoClassSetIds();
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                // Pairs of activity and coach from classes in the last 12 months up to now, not
                // cancelled or deleted, with a coach and an activity, where the coach is not
                // linked to that activity in STSETEMP. Only pairs taught at least SuggestMinTaught
                // times are kept, most taught first, at most 200.
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT TOP 200 c.plan_set_id, c.cal_emp_id, COUNT(*) AS taught, MAX(c.start_date) AS last_taught"
                    + "\nFROM Planner.STCALENDAR c"
                    + "\nWHERE c.start_date >= @from AND c.start_date < @now AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL"
                    + "\n  AND c.cal_emp_id > 0 AND ISNULL(c.plan_set_id, '') <> ''"
                    + "\n  AND NOT EXISTS (SELECT 1 FROM Planner.STSETEMP se WHERE se.set_id = c.plan_set_id AND se.emp_id = c.cal_emp_id)"
                    + "\nGROUP BY c.plan_set_id, c.cal_emp_id"
                    + "\nHAVING COUNT(*) >= @min"
                    + "\nORDER BY COUNT(*) DESC", lConnection)) {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@min", SuggestMinTaught);
                    // The window starts on the date twelve months back and ends at the current
                    // moment, so future planned classes are not counted.
                    lCommand.Parameters.AddWithValue("@from", ConnectedUser.Today.AddMonths(-12));
                    lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        while (lReader.Read()) {
                            string lSetId = Convert.ToString(lReader[0]).Trim();
                            int lEmpId = Convert.ToInt32(lReader[1]);
                            Activity lActivity = ConnectedUser.Activities.FindById(lSetId);
                            string lName;
                            // These filters run after TOP 200, so fewer than 200 suggestions can
                            // come back. An activity must be known, a class and have a Maximum
                            // above zero, and the coach must be active.
                            if (lActivity != null && lNames.TryGetValue(lEmpId, out lName) && IsClass(lSetId, lNoClass) && lActivity.Maximum > 0) {
                                lResult.Add(new TeachSuggestion {
                                    SetId = lSetId,
                                    Activity = lActivity.Description,
                                    EmpId = lEmpId,
                                    Name = lName,
                                    Taught = Convert.ToInt32(lReader[2]),
                                    Last = Convert.ToDateTime(lReader[3])
                                });
                            }
                        }
                    }
                }
            }
            return lResult;
        }

        // Links or unlinks coaches to an activity.
        public bool LinkCoaches(string aSetId, IEnumerable<int> aEmpIds, bool aLink) {
            // An unknown activity reports false and changes nothing; a known one always reports
            // true, even when no link changed.
            Activity lActivity = ConnectedUser.Activities.FindById(aSetId);
            if (lActivity == null) return false;
            // The coaches currently linked to the activity, as the list built for its set id.
            List<int> lCurrent = new Employees(ConnectedUser, lActivity.SetId, 0, 0).Select(e => e.Id).ToList();
            // Union only adds and Except only removes. Example: current [1, 2]; linking [2, 3]
            // gives [1, 2, 3]; unlinking [2, 9] gives [1].
            List<int> lResult = aLink ? lCurrent.Union(aEmpIds).ToList() : lCurrent.Except(aEmpIds).ToList();
            // Because the list can only grow or only shrink, a different count means a real
            // change; the links are written back as text ids only then.
            if (lResult.Count != lCurrent.Count) lActivity.SetActivityEmployee(lResult.Select(i => i.ToString()).ToArray());
            return true;
        }

        // Flags an activity as 'no class'. Returns false when the column or the activity does not exist.
        public bool SetNoClass(string aSetId, bool aNoClass) {
            // sp_executesql keeps the UPDATE out of compilation when the column is missing; then
            // the batch selects 0. Otherwise @@ROWCOUNT is returned, which is 0 when no activity
            // has that id, so both cases report false.
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nIF COL_LENGTH('Planner.STSET', 'no_class') IS NULL\n    SELECT 0"
                    + "\nELSE\n    EXEC sp_executesql N'UPDATE Planner.STSET SET no_class = @value WHERE set_id = @set; SELECT @@ROWCOUNT', N'@value bit, @set nvarchar(100)', @value, @set",
                    lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@value", aNoClass);
                    lCommand.Parameters.AddWithValue("@set", (aSetId ?? string.Empty).Trim());
                    return Convert.ToInt32(lCommand.ExecuteScalar()) > 0;
                }
            }
        }

        #endregion

        #region Reading requests

        /// <summary>
        /// Maps one row of cSelect to a request. Nullable columns go through the local helpers;
        /// class fields are empty or null when the calendar row is missing, and group and room then
        /// become 0.
        /// </summary>
        private static ReplacementRequest ReadRequest(SqlDataReader aReader) {
            int? NullableInt(object aValue) {
                return aValue == DBNull.Value ? (int?)null : Convert.ToInt32(aValue);
            }
            DateTime? NullableDate(object aValue) {
                return aValue == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aValue);
            }
            return new ReplacementRequest {
                Id = Convert.ToInt32(aReader["replacement_id"]),
                OwnerId = Convert.ToInt32(aReader["owner_id"]),
                CalendarItemId = Convert.ToInt32(aReader["cal_id"]),
                OriginalEmployeeId = Convert.ToInt32(aReader["original_emp_id"]),
                Trigger = (ReplacementTrigger)Convert.ToInt32(aReader["trigger_type"]),
                AbsenceId = NullableInt(aReader["absence_id"]),
                Reason = aReader["reason"] == DBNull.Value ? string.Empty : Convert.ToString(aReader["reason"]),
                Mode = (ReplacementMode)Convert.ToInt32(aReader["mode"]),
                DeadlineAt = Convert.ToDateTime(aReader["deadline_at"]),
                Status = (ReplacementStatus)Convert.ToInt32(aReader["status"]),
                NewEmployeeId = NullableInt(aReader["new_emp_id"]),
                FilledAt = NullableDate(aReader["filled_at"]),
                Wave = Convert.ToInt32(aReader["wave"]),
                NextWaveAt = NullableDate(aReader["next_wave_at"]),
                EscalatedAt = NullableDate(aReader["escalated_at"]),
                CreatedByEmpId = Convert.ToInt32(aReader["created_by"]),
                CreatedOn = Convert.ToDateTime(aReader["created_on"]),
                ClosedByEmpId = NullableInt(aReader["closed_by"]),
                ClosedOn = NullableDate(aReader["closed_on"]),
                CloseReason = (ReplacementCloseReason)Convert.ToInt32(aReader["close_reason"]),
                Title = aReader["cal_description"] == DBNull.Value ? string.Empty : Convert.ToString(aReader["cal_description"]),
                Start = NullableDate(aReader["start_date"]),
                End = NullableDate(aReader["stop_date"]),
                CalendarGroupId = NullableInt(aReader["cal_group_id"]).GetValueOrDefault(),
                RoomId = NullableInt(aReader["room_id"]).GetValueOrDefault(),
                Asked = Convert.ToInt32(aReader["asked"]),
                Declined = Convert.ToInt32(aReader["declined"]),
                Accepted = Convert.ToInt32(aReader["accepted"])
            };
        }

        /// <summary>
        /// Appends the caller's clause to cSelect, lets the callback add parameters, and reads
        /// every row with ReadRequest. The offers list is not filled here; only Get does that.
        /// </summary>
        private List<ReplacementRequest> Query(string aWhereAndOrder, Action<SqlCommand> aParameters = null) {
            List<ReplacementRequest> lResult = new List<ReplacementRequest>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(cSelect + aWhereAndOrder, lConnection)) {
                    lCommand.CommandTimeout = 30;
                    if (aParameters != null) aParameters(lCommand);
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        while (lReader.Read()) lResult.Add(ReadRequest(lReader));
                    }
                }
            }
            return lResult;
        }

        /// <summary>
        /// Returns null when no request has this id. Offers are read in wave order, then by send
        /// time and id, so earlier waves come first.
        /// </summary>
        public ReplacementRequest Get(int aRequestId) {
            ReplacementRequest lRequest = Query("WHERE r.replacement_id = @id", c => c.Parameters.AddWithValue("@id", aRequestId)).FirstOrDefault();
            if (lRequest == null) return null;
            Dictionary<int, string> lNames = EmployeeNames();
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT offer_id, emp_id, wave, sent_at, response, responded_at"
                    + "\nFROM Planner.STREPLACEMENTOFFER WHERE replacement_id = @id ORDER BY wave, sent_at, offer_id", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@id", aRequestId);
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        while (lReader.Read()) {
                            // Unknown employees still get a name of the form "#42", so an offer to
                            // a removed employee stays visible.
                            int lEmpId = lReader.GetInt32(1);
                            string lName;
                            lRequest.Offers.Add(new ReplacementOffer {
                                Id = lReader.GetInt32(0),
                                RequestId = aRequestId,
                                EmployeeId = lEmpId,
                                EmployeeName = lNames.TryGetValue(lEmpId, out lName) ? lName : string.Format("#{0}", lEmpId),
                                Wave = lReader.GetInt32(2),
                                SentAt = lReader.GetDateTime(3),
                                Response = (ReplacementOfferResponse)lReader.GetInt32(4),
                                RespondedAt = lReader.IsDBNull(5) ? (DateTime?)null : lReader.GetDateTime(5)
                            });
                        }
                    }
                }
            }
            return lRequest;
        }

        /// <summary>
        /// Reconcile runs first, so requests made obsolete by calendar changes show their final
        /// status in the list.
        /// </summary>
        public List<ReplacementRequest> List(int aOwnerId, DateTime aFrom, DateTime aTo) {
            Reconcile();
            // An owner of 0 means all clubs. Open and escalated requests are listed whatever their
            // dates; the others only when created or their class starts in the range. They are
            // listed first, then ordered by class start, or by creation when the class is gone.
            return Query(
                "WHERE (@owner = 0 OR r.owner_id = @owner)"
                + "\n  AND (r.status IN (0, 2) OR (r.created_on >= @from AND r.created_on < @to) OR (c.start_date >= @from AND c.start_date < @to))"
                + "\nORDER BY CASE WHEN r.status IN (0, 2) THEN 0 ELSE 1 END, ISNULL(c.start_date, r.created_on)", c => {
                    c.Parameters.AddWithValue("@owner", aOwnerId);
                    c.Parameters.AddWithValue("@from", aFrom.Date);
                    // @to is the day after aTo, so the whole last day is included: 1 to 7 March
                    // covers everything before 8 March 00:00.
                    c.Parameters.AddWithValue("@to", aTo.Date.AddDays(1));
                });
        }

        /// <summary>
        /// The newest open or escalated request whose class still has the original coach and is
        /// neither cancelled nor deleted; null when there is none.
        /// </summary>
        public ReplacementRequest OpenForCalendarItem(int aCalId) {
            return Query("WHERE r.cal_id = @cal AND r.status IN (0, 2)" + cStillValid + "ORDER BY r.replacement_id DESC",
                c => c.Parameters.AddWithValue("@cal", aCalId)).FirstOrDefault();
        }

        /// <summary>
        /// Skips the joined query when no request is open anywhere. The dictionary is keyed by
        /// calendar item id; aFrom and aTo are used exactly as given, not rounded to days.
        /// </summary>
        public Dictionary<int, ReplacementRequest> OpenBetween(DateTime aFrom, DateTime aTo) {
            if (!HasOpenRequests()) return new Dictionary<int, ReplacementRequest>();
            Dictionary<int, ReplacementRequest> lResult = new Dictionary<int, ReplacementRequest>();
            foreach (ReplacementRequest lRequest in Query("WHERE r.status IN (0, 2) AND c.start_date >= @from AND c.start_date < @to" + cStillValid, c => {
                c.Parameters.AddWithValue("@from", aFrom);
                c.Parameters.AddWithValue("@to", aTo);
            })) {
                lResult[lRequest.CalendarItemId] = lRequest;
            }
            return lResult;
        }

        // Open requests of upcoming classes this coach was asked for and has not declined.
        public List<(ReplacementRequest, ReplacementOfferResponse)> OffersFor(int aEmpId) {
            // Two steps: first the employee's pending or accepted offers on open or escalated
            // requests, then those requests whose class is still ahead.
            List<(ReplacementRequest, ReplacementOfferResponse)> lResult = new List<(ReplacementRequest, ReplacementOfferResponse)>();
            Dictionary<int, ReplacementOfferResponse> lResponses = new Dictionary<int, ReplacementOfferResponse>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT o.replacement_id, o.response"
                    + "\nFROM Planner.STREPLACEMENTOFFER o"
                    + "\nINNER JOIN Planner.STREPLACEMENT r ON r.replacement_id = o.replacement_id"
                    + "\nWHERE o.emp_id = @emp AND o.response IN (0, 1) AND r.status IN (0, 2)", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@emp", aEmpId);
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        while (lReader.Read()) lResponses[lReader.GetInt32(0)] = (ReplacementOfferResponse)lReader.GetInt32(1);
                    }
                }
            }
            // Returning early also avoids an empty "IN ()" list in the next query, which would not
            // be valid SQL.
            if (lResponses.Count == 0) return lResult;
            // The id list is built from integers read from the database; requests whose class has
            // started or is missing drop out here.
            foreach (ReplacementRequest lRequest in Query("WHERE r.replacement_id IN (" + string.Join(",", lResponses.Keys) + ") AND c.start_date > @now ORDER BY c.start_date",
                c => c.Parameters.AddWithValue("@now", Now))) {
                // Every request returned comes from the id list, so the dictionary lookup always
                // finds its response.
                lResult.Add((lRequest, lResponses[lRequest.Id]));
            }
            return lResult;
        }

        /// <summary>
        /// Requests raised for this coach: open or escalated ones always, others only when the
        /// class starts no more than 14 days back. A request whose class is gone only appears while
        /// open, since its null start date fails the comparison.
        /// </summary>
        public List<ReplacementRequest> RequestsOf(int aEmpId) {
            return Query("WHERE r.original_emp_id = @emp AND (r.status IN (0, 2) OR c.start_date >= @from) ORDER BY ISNULL(c.start_date, r.created_on)", c => {
                c.Parameters.AddWithValue("@emp", aEmpId);
                c.Parameters.AddWithValue("@from", Now.Date.AddDays(-14));
            });
        }

        /// <summary>
        /// Counts offers still waiting for this coach's answer on open or escalated requests of
        /// future classes; the inner joins leave out requests whose class row is gone.
        /// </summary>
        public int PendingCountFor(int aEmpId) {
            if (!HasOpenRequests()) return 0;
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT COUNT(*)"
                    + "\nFROM Planner.STREPLACEMENTOFFER o"
                    + "\nINNER JOIN Planner.STREPLACEMENT r ON r.replacement_id = o.replacement_id"
                    + "\nINNER JOIN Planner.STCALENDAR c ON c.cal_id = r.cal_id"
                    + "\nWHERE o.emp_id = @emp AND o.response = 0 AND r.status IN (0, 2) AND c.start_date > @now", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@emp", aEmpId);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    return Convert.ToInt32(lCommand.ExecuteScalar());
                }
            }
        }

        // Open requests of upcoming classes, and how many of them are escalated.
        public (int, int) OpenCount(int aOwnerId) {
            // The tuple is (open including escalated, escalated only). ISNULL is needed because
            // SUM over no rows is NULL, while COUNT gives 0.
            if (!HasOpenRequests()) return (0, 0);
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT COUNT(*), ISNULL(SUM(CASE WHEN r.status = 2 THEN 1 ELSE 0 END), 0)"
                    + "\nFROM Planner.STREPLACEMENT r"
                    + "\nINNER JOIN Planner.STCALENDAR c ON c.cal_id = r.cal_id"
                    + "\nWHERE (@owner = 0 OR r.owner_id = @owner) AND r.status IN (0, 2) AND c.start_date > @now" + cStillValid, lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        return lReader.Read() ? (lReader.GetInt32(0), lReader.GetInt32(1)) : (0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Only the table check is done here, since closed requests count too. Any request created
        /// in the last 90 days, for one club or, with owner 0, all clubs.
        /// </summary>
        public bool HadRequestsRecently(int aOwnerId) {
            if (!TableExists()) return false;
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT CASE WHEN EXISTS (SELECT 1 FROM Planner.STREPLACEMENT WHERE (@owner = 0 OR owner_id = @owner) AND created_on >= @from) THEN 1 ELSE 0 END", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                    lCommand.Parameters.AddWithValue("@from", Now.Date.AddDays(-90));
                    return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
                }
            }
        }

        /// <summary>
        /// Same filter as OpenCount, but returning the requests ordered by class start.
        /// </summary>
        public List<ReplacementRequest> OpenUpcoming(int aOwnerId) {
            if (!HasOpenRequests()) return new List<ReplacementRequest>();
            return Query("WHERE (@owner = 0 OR r.owner_id = @owner) AND r.status IN (0, 2) AND c.start_date > @now" + cStillValid + "ORDER BY c.start_date", c => {
                c.Parameters.AddWithValue("@owner", aOwnerId);
                c.Parameters.AddWithValue("@now", Now);
            });
        }

        /// <summary>
        /// One batch with three result sets: totals, the top five coaches by filled requests, and a
        /// count per month, all over requests created in the range and for one club or all.
        /// </summary>
        public ReplacementStats Stats(int aOwnerId, DateTime aFrom, DateTime aTo) {
            ReplacementStats lStats = new ReplacementStats();
            Dictionary<int, string> lNames = EmployeeNames();
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                // AVG only takes filled requests with close reason 0 that the new coach claimed
                // personally (closed_by = new_emp_id), so manager assignments and fills found by
                // Reconcile, which sets close reason 4 and no closed_by, do not affect the time to
                // fill.
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT COUNT(*),"
                    + "\n       SUM(CASE WHEN status = 1 THEN 1 ELSE 0 END),"
                    + "\n       SUM(CASE WHEN status = 3 AND close_reason = 2 THEN 1 ELSE 0 END),"
                    + "\n       SUM(CASE WHEN status IN (0, 2) THEN 1 ELSE 0 END),"
                    + "\n       AVG(CASE WHEN status = 1 AND close_reason = 0 AND closed_by = new_emp_id THEN CAST(DATEDIFF(second, created_on, filled_at) AS float) END),"
                    + "\n       SUM(CASE WHEN status = 4 THEN 1 ELSE 0 END)"
                    + "\nFROM Planner.STREPLACEMENT"
                    + "\nWHERE (@owner = 0 OR owner_id = @owner) AND created_on >= @from AND created_on < @to;"
                    + "\n"
                    + "\nSELECT TOP 5 new_emp_id, COUNT(*)"
                    + "\nFROM Planner.STREPLACEMENT"
                    + "\nWHERE (@owner = 0 OR owner_id = @owner) AND created_on >= @from AND created_on < @to AND status = 1 AND new_emp_id IS NOT NULL"
                    + "\nGROUP BY new_emp_id ORDER BY COUNT(*) DESC;"
                    + "\n"
                    + "\nSELECT CONVERT(char(7), created_on, 126), COUNT(*), SUM(CASE WHEN status = 1 THEN 1 ELSE 0 END)"
                    + "\nFROM Planner.STREPLACEMENT"
                    + "\nWHERE (@owner = 0 OR owner_id = @owner) AND created_on >= @from AND created_on < @to"
                    + "\nGROUP BY CONVERT(char(7), created_on, 126) ORDER BY 1;", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                    lCommand.Parameters.AddWithValue("@from", aFrom.Date);
                    lCommand.Parameters.AddWithValue("@to", aTo.Date.AddDays(1));
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        if (lReader.Read()) {
                            // SUM and AVG are NULL when no row matches, hence the IsDBNull checks;
                            // COUNT is never NULL.
                            lStats.Requests = lReader.IsDBNull(0) ? 0 : lReader.GetInt32(0);
                            lStats.Filled = lReader.IsDBNull(1) ? 0 : lReader.GetInt32(1);
                            lStats.ClassesCancelled = lReader.IsDBNull(2) ? 0 : lReader.GetInt32(2);
                            lStats.Open = lReader.IsDBNull(3) ? 0 : lReader.GetInt32(3);
                            // Seconds become minutes with one decimal: an average of 5430 seconds
                            // gives 90.5.
                            lStats.AverageMinutesToFill = lReader.IsDBNull(4) ? (double?)null : Math.Round(lReader.GetDouble(4) / 60d, 1);
                            lStats.Expired = lReader.IsDBNull(5) ? 0 : lReader.GetInt32(5);
                            // Only requests with an outcome count as decided: filled, expired and
                            // cancelled ones; open and withdrawn requests are left out. Example: 8
                            // filled, 1 expired, 1 cancelled give 10 decided and a fill rate of
                            // 80.
                            lStats.Decided = lStats.Filled + lStats.Expired + lStats.ClassesCancelled;
                            lStats.FillRate = lStats.Decided > 0 ? (int)Math.Round(lStats.Filled * 100d / lStats.Decided) : 0;
                        }
                        // Moves to the second result set: up to five coaches with their number of
                        // filled requests.
                        lReader.NextResult();
                        while (lReader.Read()) {
                            int lEmpId = lReader.GetInt32(0);
                            string lName;
                            lStats.TopCoaches.Add((lEmpId, lNames.TryGetValue(lEmpId, out lName) ? lName : string.Format("#{0}", lEmpId), lReader.GetInt32(1)));
                        }
                        // The third result set: style 126 cut to char(7) gives months as
                        // "yyyy-MM", sorted ascending.
                        lReader.NextResult();
                        while (lReader.Read()) {
                            lStats.PerMonth.Add((lReader.GetString(0).Trim(), lReader.GetInt32(1), lReader.GetInt32(2)));
                        }
                    }
                }
            }
            return lStats;
        }

        /// <summary>
        /// Includes inactive employees, unlike TeachSuggestions, so names of former coaches in old
        /// offers and statistics still resolve.
        /// </summary>
        private Dictionary<int, string> EmployeeNames() {
            return ConnectedUser.Employees.GroupBy(e => e.Id).ToDictionary(g => g.Key, g => g.First().FullName);
        }

        #endregion

        #region Who is there when

        // Active coaches of the club, with whether they are qualified, free, present and in service,
        // best candidates first.
        public List<ReplacementCandidate> Candidates(CalendarItem aItem, ReplacementSettings aSettings, int aOriginalEmpId) {
            // The owner of the class's calendar group decides which club's coaches are considered.
            int lOwnerId = aItem.CalendarGroup.OwnerId;
            DateTime lStart = aItem.StartTime;
            // A class with no positive length is treated as lasting 30 minutes: start 18:00 and
            // stop 18:00 give 18:00 to 18:30.
            DateTime lStop = aItem.StopTime > lStart ? aItem.StopTime : lStart.AddMinutes(30);
            // The pool leaves out the original coach, inactive employees, blank names and other
            // clubs; every candidate returned comes from here.
            List<Employee> lPool = new Employees(ConnectedUser, string.Empty, 0, 0).Where(e => e.Id > 0 && e.Id != aOriginalEmpId && e.Active && e.FullName.Trim().Length > 0 && e.BelongsToClub(lOwnerId, false)).ToList();

            // Qualified: linked to the activity, or else linked to the calendar.
            HashSet<int> lQualified = new HashSet<int>();
            bool lViaCalendar = false;
            string lSetId = (aItem.SetId ?? string.Empty).Trim();
            if (lSetId.Length > 0) {
                // Coaches linked to the activity, without the original coach.
                lQualified = new HashSet<int>(new Employees(ConnectedUser, lSetId, 0, 0).Select(e => e.Id).Where(i => i != aOriginalEmpId));
            }
            // When nobody is linked to the activity, coaches linked to the class's calendar count
            // as qualified. ViaCalendar marks that case, and only when the fallback found someone.
            if (lQualified.Count == 0) {
                lQualified = new HashSet<int>(new Employees(ConnectedUser, string.Empty, aItem.CalendarGroupId, 0).Select(e => e.Id));
                lViaCalendar = lQualified.Count > 0;
            }

            // Service end dates per employee, used below for InService on the class date.
            Dictionary<int, DateTime> lUntil = new EmployeeServiceDates(ConnectedUser).UntilByEmployee();
            // Absences loaded for the class's days only; the exact overlap is checked per
            // candidate.
            EmployeeAbsences lAbsences = new EmployeeAbsences(ConnectedUser, lStart.Date, lStop.Date);
            Dictionary<int, string> lBusy = new Dictionary<int, string>();
            Dictionary<int, string> lShifts = new Dictionary<int, string>();
            Dictionary<int, (int, int)> lTaught = new Dictionary<int, (int, int)>();
            DateTime lNow = Now;
            // Monday of the class's week: Sunday (0) goes back (0 + 6) % 7 = 6 days, Wednesday (3)
            // goes back 2.
            DateTime lWeekFrom = lStart.Date.AddDays(-(((int)lStart.DayOfWeek + 6) % 7));
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                // Three result sets: other live classes of any coach that overlap the class
                // widened by the buffer, excluding this class; shifts of schedule type 1 that
                // overlap the exact class time; and per coach, how often they taught this activity
                // in the last 90 days and how many classes they have in the class's week.
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT cal_emp_id, ISNULL(cal_description, ''), start_date FROM Planner.STCALENDAR"
                    + "\nWHERE ISNULL(cancelled, 0) = 0 AND deleted IS NULL AND cal_emp_id > 0 AND cal_id <> @cal"
                    + "\n  AND start_date < @busy_to AND stop_date > @busy_from"
                    + "\nORDER BY start_date;"
                    + "\n"
                    + "\nSELECT emp_id, start_date, stop_date FROM Employee.STSCHEDULE"
                    + "\nWHERE schedule_type = 1 AND start_date < @class_to AND stop_date > @class_from"
                    + "\nORDER BY start_date;"
                    + "\n"
                    + "\nSELECT cal_emp_id,"
                    + "\n       SUM(CASE WHEN plan_set_id = @set AND start_date >= @d90 AND start_date < @now THEN 1 ELSE 0 END),"
                    + "\n       SUM(CASE WHEN start_date >= @week_from AND start_date < @week_to THEN 1 ELSE 0 END)"
                    + "\nFROM Planner.STCALENDAR"
                    + "\nWHERE ISNULL(cancelled, 0) = 0 AND deleted IS NULL AND cal_emp_id > 0"
                    + "\n  AND ((start_date >= @d90 AND start_date < @now) OR (start_date >= @week_from AND start_date < @week_to))"
                    + "\nGROUP BY cal_emp_id;", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@cal", aItem.Id);
                    // With class 18:00 to 19:00 and a 30 minute buffer, other classes between
                    // 17:30 and 19:30 count; one ending at 17:45 makes the coach busy.
                    lCommand.Parameters.AddWithValue("@busy_from", lStart.AddMinutes(-aSettings.BufferMinutes));
                    lCommand.Parameters.AddWithValue("@busy_to", lStop.AddMinutes(aSettings.BufferMinutes));
                    lCommand.Parameters.AddWithValue("@class_from", lStart);
                    lCommand.Parameters.AddWithValue("@class_to", lStop);
                    lCommand.Parameters.AddWithValue("@set", lSetId);
                    lCommand.Parameters.AddWithValue("@d90", lNow.Date.AddDays(-90));
                    lCommand.Parameters.AddWithValue("@now", lNow);
                    lCommand.Parameters.AddWithValue("@week_from", lWeekFrom);
                    lCommand.Parameters.AddWithValue("@week_to", lWeekFrom.AddDays(7));
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        while (lReader.Read()) {
                            int lEmpId = lReader.GetInt32(0);
                            // Rows come by start time, so the earliest conflict is kept, as its
                            // description plus start time, for example "Spinning 17:00".
                            if (!lBusy.ContainsKey(lEmpId)) lBusy[lEmpId] = (lReader.GetString(1).Trim() + " " + lReader.GetDateTime(2).ToString("HH':'mm")).Trim();
                        }
                        lReader.NextResult();
                        while (lReader.Read()) {
                            int lEmpId = lReader.GetInt32(0);
                            // The earliest overlapping shift is kept as "HH:mm-HH:mm".
                            if (!lShifts.ContainsKey(lEmpId)) lShifts[lEmpId] = lReader.GetDateTime(1).ToString("HH':'mm") + "-" + lReader.GetDateTime(2).ToString("HH':'mm");
                        }
                        lReader.NextResult();
                        while (lReader.Read()) {
                            // A coach without any rows keeps the default (0, 0) through
                            // TryGetValue below.
                            lTaught[lReader.GetInt32(0)] = (lReader.GetInt32(1), lReader.GetInt32(2));
                        }
                    }
                }
            }

            // Free only means no conflicting class; absence, service dates, reachability by app or
            // valid e-mail, and qualification are reported separately.
            return lPool.Select(e => {
                (int, int) lCounts;
                lTaught.TryGetValue(e.Id, out lCounts);
                bool lIsQualified = lQualified.Contains(e.Id);
                string lShift;
                string lBusyWith;
                DateTime lUntilDate;
                return new ReplacementCandidate {
                    EmployeeId = e.Id,
                    Name = e.FullName,
                    Qualified = lIsQualified,
                    ViaCalendar = lIsQualified && lViaCalendar,
                    Shift = lShifts.TryGetValue(e.Id, out lShift) ? lShift : string.Empty,
                    BusyWith = lBusy.TryGetValue(e.Id, out lBusyWith) ? lBusyWith : string.Empty,
                    InService = EmployeeServiceDates.InService(e.EmployedSince, lUntil.TryGetValue(e.Id, out lUntilDate) ? lUntilDate : (DateTime?)null, lStart.Date),
                    Free = !lBusy.ContainsKey(e.Id),
                    Absent = lAbsences.IsAbsentDuring(e.Id, lStart, lStop),
                    Reachable = (e.HasAppAccess && !string.IsNullOrEmpty(e.AppOSInfo)) || e.HasValidEmail,
                    Taught = lCounts.Item1,
                    WeekClasses = lCounts.Item2
                };
            })
            .OrderByDescending(c => c.Eligible)
            .ThenBy(c => c.Shift.Length > 0)
            .ThenByDescending(c => c.Taught)
            .ThenBy(c => c.WeekClasses)
            .ThenBy(c => c.Name)
            .ToList();
        }

        /// <summary>
        /// An empty list when the request or its class no longer exists; otherwise the candidates
        /// under the club's current settings.
        /// </summary>
        public List<ReplacementCandidate> CandidatesFor(int aRequestId) {
            ReplacementRequest lFound = Get(aRequestId);
            CalendarItem lItem = lFound == null ? null : LoadItem(lFound.CalendarItemId);
            if (lItem == null) return new List<ReplacementCandidate>();
            return Candidates(lItem, Settings(lFound.OwnerId), lFound.OriginalEmployeeId);
        }
        #endregion

        #region Opening a request

        /// <summary>
        /// Returns null for a missing, cancelled, unstaffed or already started item, and for an
        /// activity that is no class; otherwise the new request, or the existing open one for this
        /// class.
        /// </summary>
        public ReplacementRequest Create(int aCalId, ReplacementTrigger aTrigger, int aCreatedByEmpId, string aReason = "", int? aAbsenceId = null)
        {
            CalendarItem lItem = LoadItem(aCalId);
            DateTime lNow = Now;
            if (lItem == null || lItem.Cancelled || !lItem.HasEmployee || lItem.StartTime <= lNow)
                return null;
            // Activities that are no class do not need a replacement.
            if (!IsClass(lItem.SetId)) return null;
            // Reconcile first closes a stale open request for this class, which would otherwise
            // block the insert below.
            Reconcile();

            int lOwnerId = lItem.CalendarGroup.OwnerId;
            ReplacementSettings lSettings = Settings(lOwnerId);
            // The deadline lies the configured hours before the start; when that has already
            // passed, halfway between now and the start.
            DateTime lDeadline = lItem.StartTime.AddHours(-lSettings.DeadlineHours);
            // Example: class at 20:00 with 3 deadline hours gives a deadline of 17:00; created at
            // 18:00, that has passed, so the deadline becomes 19:00, halfway to the start. With 0
            // hours the deadline is the start itself.
            if (lDeadline <= lNow) lDeadline = lNow.AddTicks((lItem.StartTime - lNow).Ticks / 2);
            // The halfway alert lies halfway between now and the deadline: now 12:00 and deadline
            // 17:00 give 14:30.
            DateTime lHalfAlertAt = lNow.AddTicks((lDeadline - lNow).Ticks / 2);
            string lReason = (aReason ?? string.Empty).Trim();
            // The reason is cut to 500 characters.
            if (lReason.Length > 500) lReason = lReason.Substring(0, 500);
            object lResult;
            // The UPDLOCK and HOLDLOCK hints keep the range locked, so two concurrent calls cannot
            // both pass NOT EXISTS. The row starts open (status 0) in wave 1 with no halfway alert
            // sent; SCOPE_IDENTITY is only returned when a row was inserted, else NULL.
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                // One open request per class.
                using (SqlCommand lCommand = new SqlCommand(
                    "\nINSERT INTO Planner.STREPLACEMENT (owner_id, cal_id, original_emp_id, trigger_type, absence_id, reason, mode, deadline_at, status,"
                    + "\n                                   wave, half_alert_at, half_alert_sent, created_by, created_on, close_reason)"
                    + "\nSELECT @owner, @cal, @emp, @trigger, @absence, @reason, @mode, @deadline, 0, 1, @half, 0, @by, @now, 0"
                    + "\nWHERE NOT EXISTS (SELECT 1 FROM Planner.STREPLACEMENT WITH (UPDLOCK, HOLDLOCK) WHERE cal_id = @cal AND status IN (0, 2));"
                    + "\nSELECT CASE WHEN @@ROWCOUNT = 1 THEN SCOPE_IDENTITY() END;", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@owner", lOwnerId);
                    lCommand.Parameters.AddWithValue("@cal", aCalId);
                    // HasEmployee was checked above; 0 only guards the nullable type.
                    lCommand.Parameters.AddWithValue("@emp", lItem.EmployeeId ?? 0);
                    lCommand.Parameters.AddWithValue("@trigger", (int)aTrigger);
                    lCommand.Parameters.AddWithValue("@absence", (object)aAbsenceId ?? DBNull.Value);
                    lCommand.Parameters.AddWithValue("@reason", lReason);
                    lCommand.Parameters.AddWithValue("@mode", (int)lSettings.Mode);
                    lCommand.Parameters.AddWithValue("@deadline", lDeadline);
                    lCommand.Parameters.AddWithValue("@half", lHalfAlertAt);
                    lCommand.Parameters.AddWithValue("@by", aCreatedByEmpId);
                    lCommand.Parameters.AddWithValue("@now", lNow);
                    lResult = lCommand.ExecuteScalar();
                }
            }
            // NULL means an open or escalated request already exists for this class, and that one
            // is returned.
            if (lResult == null || lResult == DBNull.Value)
                return OpenForCalendarItem(aCalId);   // somebody else got there first
            // Clears the RunDue throttle, so the next run looks at this request right away instead
            // of waiting up to five minutes.
            MarkOpenRequests();

            // The fresh request has no offers yet; Broadcast adds the first wave, and the request
            // is read again so the offers and next wave time are included.
            ReplacementRequest lRequest = Get(Convert.ToInt32(lResult));
            List<Action> lSends = new List<Action>();
            Broadcast(lRequest, lItem, lSettings, lSends);
            SendLater(lSends);
            return Get(lRequest.Id);
        }

        // Opens a request for every future class of a coach from the given day on.
        public int CreateForFutureClasses(int aEmpId, DateTime aFromDay, int aCreatedByEmpId) {
            // Classes that already have a request are skipped; a failure on one class is logged
            // and the loop continues. Only newly created requests are counted.
            int lCreated = 0;
            foreach (int lCalId in new EmployeeServiceDates(ConnectedUser).FutureClasses(aEmpId, aFromDay).Select(c => c.CalendarItemId)) {
                try {
                    if (OpenForCalendarItem(lCalId) != null) continue;
                    if (Create(lCalId, ReplacementTrigger.EndDate, aCreatedByEmpId) != null) lCreated++;
                } catch (Exception aException) {
                    InsertLoggingError(aException, false, "CreateForFutureClasses", "Replacement for class " + lCalId.ToString());
                }
            }
            return lCreated;
        }

        // Asks the eligible candidates who were not asked yet: all of them, or the next wave.
        private void Broadcast(ReplacementRequest aRequest, CalendarItem aItem, ReplacementSettings aSettings, List<Action> aSends) {
            // Employees already asked for this request, whatever their answer, are never asked
            // again.
            HashSet<int> lOffered = new HashSet<int>(aRequest.Offers.Select(o => o.EmployeeId));
            List<ReplacementCandidate> lOpen = Candidates(aItem, aSettings, aRequest.OriginalEmployeeId).Where(c => c.Eligible && !lOffered.Contains(c.EmployeeId)).ToList();
            // Nobody left to ask: the next wave is cleared. Escalation happens only when nobody
            // was ever asked; if some were, the request waits for their answers or its deadline.
            if (lOpen.Count == 0) {
                SetNextWave(aRequest.Id, null);
                if (lOffered.Count == 0) {
                    Escalate(aRequest, aItem, aSettings, "msgReplacementNoCandidates", "No qualified coach is available for {0} on {1}. Assign someone yourself, or link coaches to the activity.", aSends);
                }
                return;
            }
            bool lWaves = aRequest.Mode == ReplacementMode.Waves;
            // In waves mode only the first WaveSize candidates in ranked order are asked; the
            // other modes ask everyone eligible at once.
            List<ReplacementCandidate> lAsk = lWaves ? lOpen.Take(aSettings.WaveSize).ToList() : lOpen;
            // The employee list is loaded once for all lookups in this broadcast.
            Employees lEmployees = new Employees(ConnectedUser, string.Empty, 0, 0);
            Employee lOriginal = lEmployees.FindById(aRequest.OriginalEmployeeId);
            DateTime lNow = Now;
            foreach (ReplacementCandidate lCandidate in lAsk) {
                int lInserted;
                using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                    // NOT EXISTS makes a second insert for the same employee a no-op, so a
                    // concurrent broadcast cannot offer the request twice; the offer carries the
                    // request's current wave.
                    using (SqlCommand lCommand = new SqlCommand(
                        "\nINSERT INTO Planner.STREPLACEMENTOFFER (replacement_id, emp_id, wave, sent_at, response)"
                        + "\nSELECT @id, @emp, @wave, @now, 0"
                        + "\nWHERE NOT EXISTS (SELECT 1 FROM Planner.STREPLACEMENTOFFER WHERE replacement_id = @id AND emp_id = @emp)", lConnection)) {
                        lCommand.CommandTimeout = 30;
                        lCommand.Parameters.AddWithValue("@id", aRequest.Id);
                        lCommand.Parameters.AddWithValue("@emp", lCandidate.EmployeeId);
                        lCommand.Parameters.AddWithValue("@wave", aRequest.Wave);
                        lCommand.Parameters.AddWithValue("@now", lNow);
                        lInserted = lCommand.ExecuteNonQuery();
                    }
                }
                // No row means the offer already existed, so no second message is queued.
                if (lInserted != 1) continue;
                Employee lEmployee = lEmployees.FindById(lCandidate.EmployeeId);
                if (lEmployee != null) {
                    // Only queued here; SendLater sends after the database work. lEmployee is
                    // declared inside the loop, so each action keeps its own employee.
                    aSends.Add(() => NotifyEmployee(lEmployee, aRequest, aItem,
                        Text(lEmployee.LanguageId, "lblReplacementRequest", "Replacement request"),
                        Text(lEmployee.LanguageId, "msgReplacementOffer", "Replace {0}: {1}, {2}", lOriginal?.FirstName ?? string.Empty, aItem.Description, When(aItem.StartTime, lEmployee.LanguageId)), true));
                }
            }
            // A next wave is planned only in waves mode when candidates remain: 7 open with wave
            // size 3 plans one WaveMinutes from now; otherwise next_wave_at is cleared.
            SetNextWave(aRequest.Id, lWaves && lOpen.Count > lAsk.Count ? lNow.AddMinutes(aSettings.WaveMinutes) : (DateTime?)null);
        }

        /// <summary>
        /// Only open requests (status 0) are changed, so escalated or closed requests never get a
        /// new wave time.
        /// </summary>
        private void SetNextWave(int aRequestId, DateTime? aNextWaveAt) {
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand("UPDATE Planner.STREPLACEMENT SET next_wave_at = @next WHERE replacement_id = @id AND status = 0", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@next", (object)aNextWaveAt ?? DBNull.Value);
                    lCommand.Parameters.AddWithValue("@id", aRequestId);
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region Answers and decisions

        /// <summary>
        /// The employee must have an offer on the request, else NotOffered. Declining and accepting
        /// take different paths; each outcome is a result value, not an exception.
        /// </summary>
        public ReplacementRespondResult Respond(int aRequestId, int aEmpId, bool aAccept) {
            ReplacementRequest lRequest = Get(aRequestId);
            ReplacementOffer lOffer = lRequest == null ? null : lRequest.Offers.FirstOrDefault(o => o.EmployeeId == aEmpId);
            if (lOffer == null) return ReplacementRespondResult.NotOffered;
            List<Action> lSends = new List<Action>();
            // The finally sends every queued notification on any return path, including early
            // ones.
            try {
                if (!aAccept) {
                    // Declining a closed request changes nothing.
                    if (!lRequest.IsOpen) return ReplacementRespondResult.Closed;
                    // A decline is recorded only over a pending or accepted answer, then
                    // AfterDecline may start the next wave or escalate.
                    SetOfferResponse(aRequestId, aEmpId, ReplacementOfferResponse.Declined, "0, 1");
                    AfterDecline(aRequestId, lSends);
                    return ReplacementRespondResult.Declined;
                }
                // Accepting again after winning reports Assigned; a late accept on a filled
                // request marks the pending offer too late (4).
                if (!lRequest.IsOpen) {
                    if (lRequest.Status == ReplacementStatus.Filled && lRequest.NewEmployeeId == aEmpId) return ReplacementRespondResult.Assigned;
                    if (lRequest.Status == ReplacementStatus.Filled) SetOfferResponse(aRequestId, aEmpId, ReplacementOfferResponse.TooLate, "0");
                    return lRequest.Status == ReplacementStatus.Filled ? ReplacementRespondResult.AlreadyTaken : ReplacementRespondResult.Closed;
                }
                CalendarItem lItem = LoadItem(lRequest.CalendarItemId);
                // A class that is gone, cancelled or has started can no longer be taken.
                if (lItem == null || lItem.Cancelled || lItem.StartTime <= Now) return ReplacementRespondResult.Closed;
                ReplacementSettings lSettings = Settings(lRequest.OwnerId);
                // Candidates are computed again, so availability reflects the calendar now; an
                // employee no longer in the pool, busy, absent or out of service is NotAvailable.
                // Qualification is not checked again.
                ReplacementCandidate lCandidate = Candidates(lItem, lSettings, lRequest.OriginalEmployeeId).FirstOrDefault(c => c.EmployeeId == aEmpId);
                if (lCandidate == null || !lCandidate.Free || lCandidate.Absent || !lCandidate.InService) return ReplacementRespondResult.NotAvailable;
                if (lRequest.Mode == ReplacementMode.ManagerApproval) {
                    // The managers choose among the volunteers.
                    SetOfferResponse(aRequestId, aEmpId, ReplacementOfferResponse.Accepted, "0, 2");
                    Employee lVolunteer = ConnectedUser.Employees.FindById(aEmpId);
                    foreach (Employee lManager in Managers(lRequest.OwnerId, lSettings)) {
                        lSends.Add(() => NotifyEmployee(lManager, lRequest, lItem,
                            Text(lManager.LanguageId, "lblReplacementRequest", "Replacement request"),
                            Text(lManager.LanguageId, "msgReplacementVolunteer", "{0} volunteers for {1}, {2}. Choose a coach under Planner > Replacements.", lVolunteer?.FullName ?? string.Empty, lItem.Description, When(lItem.StartTime, lManager.LanguageId)), false));
                    }
                    return ReplacementRespondResult.Volunteered;
                }
                // Claim fails when another answer or a manager filled the request in between. If
                // it went to this same employee, for example through a double tap, the result is
                // still Assigned.
                if (!Claim(aRequestId, aEmpId, aEmpId)) {
                    ReplacementRequest lCurrent = Get(aRequestId);
                    if (lCurrent != null && lCurrent.NewEmployeeId == aEmpId) return ReplacementRespondResult.Assigned;
                    SetOfferResponse(aRequestId, aEmpId, ReplacementOfferResponse.TooLate, "0");
                    return ReplacementRespondResult.AlreadyTaken;
                }
                // The volunteer is both new coach and actor, so FinishAssignment's actor lookup
                // reuses the new coach.
                FinishAssignment(lRequest, lItem, lSettings, aEmpId, aEmpId, lSends);
                return ReplacementRespondResult.Assigned;
            } finally {
                SendLater(lSends);
            }
        }

        /// <summary>
        /// Rejects a missing request or class, a request no longer open, an id of 0 or less, and
        /// the original coach.
        /// </summary>
        public bool Assign(int aRequestId, int aNewEmpId, int aByEmpId) {
            ReplacementRequest lRequest = Get(aRequestId);
            CalendarItem lItem = lRequest == null ? null : LoadItem(lRequest.CalendarItemId);
            if (lItem == null || !lRequest.IsOpen || aNewEmpId <= 0 || aNewEmpId == lRequest.OriginalEmployeeId) return false;
            // Runs before Claim, so anything this check raises leaves the request open.
            new CoachDoubleBooking(ConnectedUser).EnsureFree(aNewEmpId, lItem.StartTime, lItem.StopTime, lItem.Id);
            if (!Claim(aRequestId, aNewEmpId, aByEmpId)) return false;
            List<Action> lSends = new List<Action>();
            FinishAssignment(lRequest, lItem, Settings(lRequest.OwnerId), aNewEmpId, aByEmpId, lSends);
            SendLater(lSends);
            return true;
        }

        // Marks the request as filled, unless somebody else was first.
        private bool Claim(int aRequestId, int aNewEmpId, int aByEmpId) {
            // The WHERE on status 0 or 2 lets only one concurrent caller update the row; exactly
            // one changed row means this caller won. The next wave is cleared with it.
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nUPDATE Planner.STREPLACEMENT"
                    + "\nSET status = 1, new_emp_id = @emp, filled_at = @now, closed_by = @by, closed_on = @now, next_wave_at = NULL"
                    + "\nWHERE replacement_id = @id AND status IN (0, 2)", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@emp", aNewEmpId);
                    lCommand.Parameters.AddWithValue("@by", aByEmpId);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.Parameters.AddWithValue("@id", aRequestId);
                    return lCommand.ExecuteNonQuery() == 1;
                }
            }
        }

        // Puts the new coach on the class, settles the other offers and notifies everyone involved.
        private void FinishAssignment(ReplacementRequest aRequest, CalendarItem aItem, ReplacementSettings aSettings, int aNewEmpId, int aByEmpId, List<Action> aSends) {
            // The employees are loaded once; lBy falls back to the new coach when they acted
            // themselves.
            Employees lEmployees = new Employees(ConnectedUser, string.Empty, 0, 0);
            Employee lNew = lEmployees.FindById(aNewEmpId);
            Employee lOriginal = lEmployees.FindById(aRequest.OriginalEmployeeId);
            Employee lBy = aByEmpId == aNewEmpId ? lNew : lEmployees.FindById(aByEmpId);
            // The class moves to the new coach first, with the actor's name on the change.
            aItem.EmployeeId = aNewEmpId;
            aItem.ApplyEmployeeColor();
            aItem.Update(lBy?.FullName ?? string.Empty);
            aItem.UpdateLastModified();
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                // The winner's offer becomes accepted and keeps an earlier answer time; other
                // volunteers get response 3; offers still pending become too late (4).
                using (SqlCommand lCommand = new SqlCommand(
                    "\nUPDATE Planner.STREPLACEMENTOFFER SET response = 1, responded_at = ISNULL(responded_at, @now) WHERE replacement_id = @id AND emp_id = @emp;"
                    + "\nUPDATE Planner.STREPLACEMENTOFFER SET response = 3 WHERE replacement_id = @id AND emp_id <> @emp AND response = 1;"
                    + "\nUPDATE Planner.STREPLACEMENTOFFER SET response = 4 WHERE replacement_id = @id AND emp_id <> @emp AND response = 0;", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@id", aRequest.Id);
                    lCommand.Parameters.AddWithValue("@emp", aNewEmpId);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.ExecuteNonQuery();
                }
            }
            // The class has a coach again, so its 'needs cover' flag goes.
            ClearNeedsCover(aItem.Id);
            string lNewName = lNew?.FullName ?? string.Empty;
            if (lNew != null) {
                aSends.Add(() => NotifyEmployee(lNew, aRequest, aItem,
                    Text(lNew.LanguageId, "lblReplacementConfirmed", "Replacement confirmed"),
                    Text(lNew.LanguageId, "msgReplacementFilledYou", "You teach {0}, {1} (replacing {2}).", aItem.Description, When(aItem.StartTime, lNew.LanguageId), lOriginal?.FirstName ?? string.Empty), true));
            }
            if (lOriginal != null) {
                aSends.Add(() => NotifyEmployee(lOriginal, aRequest, aItem,
                    Text(lOriginal.LanguageId, "lblReplacementConfirmed", "Replacement confirmed"),
                    Text(lOriginal.LanguageId, "msgReplacementFilledOriginal", "{0} takes over {1}, {2}.", lNewName, aItem.Description, When(aItem.StartTime, lOriginal.LanguageId)), true));
            }
            // Managers who are also the new coach, the original coach or the actor are skipped;
            // they already have their own message or made the change.
            foreach (Employee lManager in Managers(aRequest.OwnerId, aSettings).Where(m => m.Id != aNewEmpId && m.Id != aRequest.OriginalEmployeeId && m.Id != aByEmpId)) {
                aSends.Add(() => NotifyEmployee(lManager, aRequest, aItem,
                    Text(lManager.LanguageId, "lblReplacementConfirmed", "Replacement confirmed"),
                    Text(lManager.LanguageId, "msgReplacementFilledManager", "{0} takes over {1}, {2} from {3}.", lNewName, aItem.Description, When(aItem.StartTime, lManager.LanguageId), lOriginal?.FullName ?? string.Empty), false));
            }
            // Members are told only when the club setting allows it and the new coach is known.
            if (aSettings.NotifyMembers && lNew != null) {
                aSends.Add(() => NotifyMembers(aItem, lNew));
            }
        }

        /// <summary>
        /// aFromResponses lists the answer codes the offer may change from, inlined in the SQL. An
        /// offer in any other state stays as it is, which guards each transition against late or
        /// repeated calls.
        /// </summary>
        private void SetOfferResponse(int aRequestId, int aEmpId, ReplacementOfferResponse aResponse, string aFromResponses) {
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nUPDATE Planner.STREPLACEMENTOFFER SET response = @response, responded_at = @now"
                    + "\nWHERE replacement_id = @id AND emp_id = @emp AND response IN (" + aFromResponses + ")", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@response", (int)aResponse);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.Parameters.AddWithValue("@id", aRequestId);
                    lCommand.Parameters.AddWithValue("@emp", aEmpId);
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        // When nobody asked is still pending or accepted: the next wave right away, or else escalate.
        private void AfterDecline(int aRequestId, List<Action> aSends) {
            // Nothing happens unless the request is still open (escalated does not count) and
            // nobody asked is pending or has accepted.
            ReplacementRequest lRequest = Get(aRequestId);
            if (lRequest == null || lRequest.Status != ReplacementStatus.Open
                || lRequest.Offers.Any(o => o.Response == ReplacementOfferResponse.Pending || o.Response == ReplacementOfferResponse.Accepted)) return;
            CalendarItem lItem = LoadItem(lRequest.CalendarItemId);
            if (lItem == null) return;
            ReplacementSettings lSettings = Settings(lRequest.OwnerId);
            // ClaimWave moves the wave number on atomically, so this path and RunDue cannot both
            // start the same wave; the request is read again so its offers carry the new number.
            if (lRequest.NextWaveAt.HasValue && ClaimWave(lRequest.Id)) {
                Broadcast(Get(lRequest.Id), lItem, lSettings, aSends);
                lRequest = Get(lRequest.Id);
                // The new wave asked someone, so the request waits for them.
                if (lRequest.Offers.Any(o => o.Response == ReplacementOfferResponse.Pending)) return;
            }
            // Escalate does nothing if the request has left status 0 meanwhile.
            Escalate(lRequest, lItem, lSettings, "msgReplacementAllDeclined", "Everyone asked declined {0}, {1}. Cancel the class, assign someone or extend the deadline.", aSends);
        }

        /// <summary>
        /// The same condition as the wave step in RunDue, without the time check; true only for the
        /// caller whose update changed the row.
        /// </summary>
        private bool ClaimWave(int aRequestId) {
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nUPDATE Planner.STREPLACEMENT SET wave = wave + 1, next_wave_at = NULL"
                    + "\nWHERE replacement_id = @id AND status = 0 AND next_wave_at IS NOT NULL", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@id", aRequestId);
                    return lCommand.ExecuteNonQuery() == 1;
                }
            }
        }

        /// <summary>
        /// Returns false when the request is not open or escalated.
        /// </summary>
        public bool Withdraw(int aRequestId, int aByEmpId) {
            return Close(aRequestId, aByEmpId, ReplacementCloseReason.Withdrawn);
        }

        /// <summary>
        /// Every open or escalated request raised for this absence is withdrawn; requests already
        /// closed are left as they are.
        /// </summary>
        public void WithdrawByAbsence(int aAbsenceId, int aByEmpId) {
            foreach (ReplacementRequest lRequest in Query("WHERE r.absence_id = @absence AND r.status IN (0, 2)", c => c.Parameters.AddWithValue("@absence", aAbsenceId))) {
                Close(lRequest.Id, aByEmpId, ReplacementCloseReason.Withdrawn);
            }
        }

        /// <summary>
        /// The request is closed before the class is cancelled; if Close loses to another update,
        /// the class stays as it is. An already cancelled class returns an empty ReturnModel.
        /// </summary>
        public ReturnModel CancelClass(int aRequestId, int aByEmpId, string aByName, bool aReturnMoney = true) {
            ReplacementRequest lRequest = Get(aRequestId);
            CalendarItem lItem = lRequest == null ? null : LoadItem(lRequest.CalendarItemId);
            if (lItem == null || !lRequest.IsOpen) return new ReturnModel(Translate("msgActionFailed"), ReturnCodes.Error);
            if (!Close(aRequestId, aByEmpId, ReplacementCloseReason.NoCoachAvailable)) return new ReturnModel(Translate("msgActionFailed"), ReturnCodes.Error);
            if (!lItem.Cancelled) return lItem.Cancel(aReturnMoney, aByName, false, true, null, null);
            return new ReturnModel();
        }

        /// <summary>
        /// The new deadline must lie in the future and not after the class start.
        /// </summary>
        public bool ExtendDeadline(int aRequestId, DateTime aDeadline, int aByEmpId) {
            ReplacementRequest lRequest = Get(aRequestId);
            CalendarItem lItem = lRequest == null ? null : LoadItem(lRequest.CalendarItemId);
            if (lItem == null || !lRequest.IsOpen || aDeadline <= Now || aDeadline > lItem.StartTime) return false;
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                // The request returns to open, its escalation is cleared, and the halfway alert
                // counts as sent, so no second halfway alert follows.
                using (SqlCommand lCommand = new SqlCommand(
                    "\nUPDATE Planner.STREPLACEMENT SET deadline_at = @deadline, status = 0, escalated_at = NULL, half_alert_sent = 1"
                    + "\nWHERE replacement_id = @id AND status IN (0, 2)", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@deadline", aDeadline);
                    lCommand.Parameters.AddWithValue("@id", aRequestId);
                    if (lCommand.ExecuteNonQuery() != 1) return false;
                }
            }
            // The request is open again, so RunDue should look at it on its next call.
            MarkOpenRequests();
            List<Action> lSends = new List<Action>();
            // Broadcast asks only candidates not asked yet, within the current wave number.
            Broadcast(Get(aRequestId), lItem, Settings(lRequest.OwnerId), lSends);
            SendLater(lSends);
            return true;
        }

        /// <summary>
        /// Status 3 with the given reason; pending offers become too late (4) only when the request
        /// row was updated. SELECT 1 runs only then, so a null scalar means the request was no
        /// longer open or escalated.
        /// </summary>
        private bool Close(int aRequestId, int aByEmpId, ReplacementCloseReason aReason) {
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nUPDATE Planner.STREPLACEMENT SET status = 3, close_reason = @reason, closed_by = @by, closed_on = @now, next_wave_at = NULL"
                    + "\nWHERE replacement_id = @id AND status IN (0, 2);"
                    + "\nIF @@ROWCOUNT = 1"
                    + "\nBEGIN"
                    + "\n    UPDATE Planner.STREPLACEMENTOFFER SET response = 4 WHERE replacement_id = @id AND response = 0;"
                    + "\n    SELECT 1;"
                    + "\nEND", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@reason", (int)aReason);
                    lCommand.Parameters.AddWithValue("@by", aByEmpId);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.Parameters.AddWithValue("@id", aRequestId);
                    return lCommand.ExecuteScalar() != null;
                }
            }
        }

        /// <summary>
        /// Only an open request (status 0) is escalated; when another path changed it first, no
        /// alert goes out.
        /// </summary>
        private void Escalate(ReplacementRequest aRequest, CalendarItem aItem, ReplacementSettings aSettings, string aMessageKey, string aMessageFallback, List<Action> aSends) {
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nUPDATE Planner.STREPLACEMENT SET status = 2, escalated_at = @now, next_wave_at = NULL"
                    + "\nWHERE replacement_id = @id AND status = 0", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.Parameters.AddWithValue("@id", aRequest.Id);
                    if (lCommand.ExecuteNonQuery() != 1) return;
                }
            }
            AlertManagers(aRequest, aItem, aSettings, aMessageKey, aMessageFallback, aSends);
        }

        /// <summary>
        /// The message gets the class description, its time and the number asked as placeholders
        /// {0}, {1} and {2}; the count is the one loaded with the request.
        /// </summary>
        private void AlertManagers(ReplacementRequest aRequest, CalendarItem aItem, ReplacementSettings aSettings, string aMessageKey, string aMessageFallback, List<Action> aSends) {
            foreach (Employee lManager in Managers(aRequest.OwnerId, aSettings)) {
                aSends.Add(() => NotifyEmployee(lManager, aRequest, aItem,
                    Text(lManager.LanguageId, "lblReplacementNeeded", "Replacement needed"),
                    Text(lManager.LanguageId, aMessageKey, aMessageFallback, aItem.Description, When(aItem.StartTime, lManager.LanguageId), aRequest.Asked.ToString()), true));
            }
        }

        // The configured escalation recipients of the club, or else the default managers.
        public List<Employee> Managers(int aOwnerId, ReplacementSettings aSettings) {
            // Active club employees with a name; configured recipients match by employee id,
            // access group or employee group. When nobody matches, the default managers are used.
            List<Employee> lClub = new Employees(ConnectedUser, string.Empty, 0, 0).Where(e => e.Id > 0 && e.Active && e.FullName.Trim().Length > 0 && e.BelongsToClub(aOwnerId, false)).ToList();
            if (aSettings.HasEscalationChoice) {
                List<Employee> lConfigured = lClub.Where(e => aSettings.EscalationEmpIds.Contains(e.Id) || (e.AccessGroupId.HasValue && aSettings.EscalationAccessGroupIds.Contains(e.AccessGroupId.Value)) || aSettings.EscalationEmpGroupIds.Contains(e.GroupId)).ToList();
                if (lConfigured.Count > 0) return lConfigured;
            }
            bool lFallback;
            return DefaultManagers(lClub, out lFallback);
        }

        // People allowed to receive operational alerts; when there are none, those who may
        // update employees (aFallback is then true).
        public List<Employee> DefaultManagers(int aOwnerId, out bool aFallback) {
            // Builds the same club list as Managers and picks from it by permission.
            return DefaultManagers(new Employees(ConnectedUser, string.Empty, 0, 0).Where(e => e.Id > 0 && e.Active && e.FullName.Trim().Length > 0 && e.BelongsToClub(aOwnerId, false)).ToList(), out aFallback);
        }
        private static List<Employee> DefaultManagers(List<Employee> aClub, out bool aFallback) {
            // Example: nobody allows operational alerts, so aFallback is true and those allowed to
            // update employees are returned, possibly none.
            List<Employee> lResult = aClub.Where(e => e.AllowOperationalAlerts).ToList();
            aFallback = lResult.Count == 0;
            return aFallback ? aClub.Where(e => e.AllowEmployeeUpdate).ToList() : lResult;
        }

        #endregion

        #region Periodic run

        /// <summary>
        /// The connection string tells databases apart in the static caches, which all instances in
        /// the process share.
        /// </summary>
        private string CacheKey { get { return ConnectedUser.ConnectionString ?? string.Empty; } }
        /// <summary>
        /// MinValue makes the throttle check in RunDue pass on its next call.
        /// </summary>
        private void MarkOpenRequests() { mNextLook[CacheKey] = DateTime.MinValue; }
        /// <summary>
        /// Per database, the UTC time before which RunDue returns without work.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DateTime> mNextLook = new ConcurrentDictionary<string, DateTime>();

        // Per database: once the tables are found, they are not looked up again.
        private static readonly ConcurrentDictionary<string, bool> mTableExists = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Only a found result is cached, so missing tables are looked up again on every call until
        /// they exist.
        /// </summary>
        private bool TableExists() {
            bool lFound;
            if (mTableExists.TryGetValue(CacheKey, out lFound) && lFound) return true;
            lFound = ConnectedUser.ObjectExists("Planner.STREPLACEMENT") && ConnectedUser.ObjectExists("Planner.STREPLACEMENTOFFER");
            if (lFound) mTableExists[CacheKey] = true;
            return lFound;
        }
        /// <summary>
        /// A quick existence check for open or escalated requests, used to skip heavier queries.
        /// </summary>
        private bool HasOpenRequests() {
            if (!TableExists()) return false;
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand("SELECT CASE WHEN EXISTS (SELECT 1 FROM Planner.STREPLACEMENT WHERE status IN (0, 2)) THEN 1 ELSE 0 END", lConnection)) {
                    lCommand.CommandTimeout = 30;
                    return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
                }
            }
        }

        // Runs the due waves, halfway alerts and deadlines; at most once per 50 seconds per database.
        public void RunDue() {
            // The throttle uses UTC; the steps below use the user's Now for comparisons with
            // stored times.
            DateTime lNowUtc = DateTime.UtcNow;
            DateTime lLook;
            // Within the waiting time this call does nothing.
            if (mNextLook.TryGetValue(CacheKey, out lLook) && lNowUtc < lLook) return;
            if (!HasOpenRequests()) {
                // Look again in 5 minutes; a new request resets this mark.
                mNextLook[CacheKey] = lNowUtc.AddMinutes(5);
                return;
            }
            // With open requests, the next look is 50 seconds away.
            mNextLook[CacheKey] = lNowUtc.AddSeconds(50);
            // Reconcile first closes requests whose class has started or changed coach, so no wave
            // or alert goes out for them.
            Reconcile();

            List<Action> lSends = new List<Action>();
            DateTime lNow = Now;

            // Next wave.
            foreach (int lId in ClaimIds(
                "\nUPDATE Planner.STREPLACEMENT SET wave = wave + 1, next_wave_at = NULL"
                + "\nOUTPUT inserted.replacement_id"
                + "\nWHERE status = 0 AND next_wave_at IS NOT NULL AND next_wave_at <= @now AND deadline_at > @now", lNow)) {
                // Each claim is an UPDATE with OUTPUT, so a request is changed and listed in one
                // statement and is processed once even when RunDue runs on several servers. Waves
                // start only before the deadline.
                Step(lId, delegate(ReplacementRequest lRequest, CalendarItem lItem, ReplacementSettings lSettings) {
                    Broadcast(lRequest, lItem, lSettings, lSends);
                });
            }

            // Halfway and nobody yet: alert the managers, the deadline itself is unchanged.
            foreach (int lId in ClaimIds(
                "\nUPDATE Planner.STREPLACEMENT SET half_alert_sent = 1"
                + "\nOUTPUT inserted.replacement_id"
                + "\nWHERE status = 0 AND half_alert_sent = 0 AND half_alert_at <= @now AND deadline_at > @now", lNow)) {
                // The flag is set while claiming, so each request gets at most one halfway alert,
                // even if alerting fails.
                Step(lId, delegate(ReplacementRequest lRequest, CalendarItem lItem, ReplacementSettings lSettings) {
                    AlertManagers(lRequest, lItem, lSettings, "msgReplacementHalf", "Still no replacement for {0}, {1} ({2} asked).", lSends);
                });
            }

            // Deadline passed: cancel the class or escalate to the managers.
            foreach (int lId in ClaimIds(
                "\nUPDATE Planner.STREPLACEMENT SET status = 2, escalated_at = @now, next_wave_at = NULL"
                + "\nOUTPUT inserted.replacement_id"
                + "\nWHERE status = 0 AND deadline_at <= @now", lNow)) {
                // The claim has already escalated the request (status 2); with AutoCancel, Close
                // moves it on to status 3, and the class is cancelled only when Close succeeds.
                Step(lId, delegate(ReplacementRequest lRequest, CalendarItem lItem, ReplacementSettings lSettings) {
                    if (lSettings.AutoCancel) {
                        if (Close(lRequest.Id, 0, ReplacementCloseReason.NoCoachAvailable)) {
                            // The cancellation is recorded under the name "Replacement", with
                            // money returned.
                            if (!lItem.Cancelled) lItem.Cancel(true, "Replacement", false, true, null, null);
                            ClearNeedsCover(lItem.Id);
                            AlertManagers(lRequest, lItem, lSettings, "msgReplacementAutoCancelled", "{0}, {1} was cancelled: no coach available.", lSends);
                        }
                        // Auto-cancel replaces the escalation alert.
                        return;
                    }
                    AlertManagers(lRequest, lItem, lSettings, "msgReplacementEscalated", "No replacement found for {0}, {1}. Cancel the class, assign someone or extend the deadline.", lSends);
                });
            }

            // All notifications of this run go out together on one background task.
            SendLater(lSends);
        }
        /// <summary>
        /// Loads the request, its class and the club settings for one claimed id; a missing class
        /// skips the action. Errors are logged per request so the others continue; the claim update
        /// stays in place.
        /// </summary>
        private void Step(int aRequestId, Action<ReplacementRequest, CalendarItem, ReplacementSettings> aAction) {
            try {
                ReplacementRequest lRequest = Get(aRequestId);
                CalendarItem lItem = lRequest == null ? null : LoadItem(lRequest.CalendarItemId);
                if (lItem != null) aAction(lRequest, lItem, Settings(lRequest.OwnerId));
            } catch (Exception aException) {
                InsertLoggingError(aException, false, "Step", "Replacement request " + aRequestId.ToString());
            }
        }
        private List<int> ClaimIds(string aSql, DateTime aNow) {
            List<int> lResult = new List<int>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(aSql, lConnection)) {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@now", aNow);
                    using (SqlDataReader lReader = lCommand.ExecuteReader()) {
                        while (lReader.Read()) lResult.Add(lReader.GetInt32(0));
                    }
                }
            }
            return lResult;
        }

        // Closes open and escalated requests that no longer apply:
        //  - the class has another coach than the original one (filled)
        //  - the class is gone, cancelled, deleted or without coach (withdrawn)
        //  - the class has started (expired)
        // Pending offers of those requests are marked too late.
        public void Reconcile() {
            // The order matters: a class with another coach counts as filled (close reason 4)
            // before the withdrawn check, and the expiry check only sees what is still open. Each
            // UPDATE reads only status 0 and 2, so a request is closed once. Ids go into @closed,
            // pending offers of those requests become too late, and 'needs cover' rows (type 2)
            // are removed for filled ones only.
            if (!TableExists()) return;
            using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand lCommand = new SqlCommand(
                    "\nDECLARE @closed TABLE (replacement_id int);"
                    + "\n"
                    + "\nUPDATE r SET status = 1, new_emp_id = c.cal_emp_id, filled_at = @now, closed_on = @now, close_reason = 4, next_wave_at = NULL"
                    + "\nOUTPUT inserted.replacement_id INTO @closed"
                    + "\nFROM Planner.STREPLACEMENT r"
                    + "\nINNER JOIN Planner.STCALENDAR c ON c.cal_id = r.cal_id"
                    + "\nWHERE r.status IN (0, 2) AND ISNULL(c.cal_emp_id, 0) > 0 AND c.cal_emp_id <> r.original_emp_id;"
                    + "\n"
                    + "\nUPDATE r SET status = 3, closed_on = @now, close_reason = 3, next_wave_at = NULL"
                    + "\nOUTPUT inserted.replacement_id INTO @closed"
                    + "\nFROM Planner.STREPLACEMENT r"
                    + "\nLEFT JOIN Planner.STCALENDAR c ON c.cal_id = r.cal_id"
                    + "\nWHERE r.status IN (0, 2) AND (c.cal_id IS NULL OR ISNULL(c.cancelled, 0) = 1 OR c.deleted IS NOT NULL OR ISNULL(c.cal_emp_id, 0) = 0);"
                    + "\n"
                    + "\nUPDATE r SET status = 4, closed_on = @now, next_wave_at = NULL"
                    + "\nOUTPUT inserted.replacement_id INTO @closed"
                    + "\nFROM Planner.STREPLACEMENT r"
                    + "\nINNER JOIN Planner.STCALENDAR c ON c.cal_id = r.cal_id"
                    + "\nWHERE r.status IN (0, 2) AND c.start_date <= @now;"
                    + "\n"
                    + "\nUPDATE o SET response = 4"
                    + "\nFROM Planner.STREPLACEMENTOFFER o"
                    + "\nINNER JOIN @closed x ON x.replacement_id = o.replacement_id"
                    + "\nWHERE o.response = 0;"
                    + "\n"
                    + "\nDELETE n"
                    + "\nFROM Employee.STNEEDSCOVER n"
                    + "\nINNER JOIN Planner.STREPLACEMENT r ON r.cal_id = n.item_id"
                    + "\nINNER JOIN @closed x ON x.replacement_id = r.replacement_id"
                    + "\nWHERE n.item_type = 2 AND r.status = 1;", lConnection)) {
                    // The longer timeout covers five statements over all requests.
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@now", Now);
                    lCommand.ExecuteNonQuery();
                }
            }
        }
        #endregion

        #region Announcements

        /// <summary>
        /// Returns null when the constructor throws or loads a different id, so callers treat both
        /// as a class that no longer exists.
        /// </summary>
        private CalendarItem LoadItem(int aCalId) {
            try {
                CalendarItem lItem = new CalendarItem(ConnectedUser, aCalId, 0);
                return lItem.Id == aCalId ? lItem : null;
            } catch {
                return null;                 // class no longer available
            }
        }

        // Removes the 'needs cover' flag of a class once it has a coach again.
        private void ClearNeedsCover(int aCalId) {
            // A failure here is logged, not thrown, so the assignment that called it still
            // completes.
            try { new NeedsCoverItems(ConnectedUser).RemoveItem(NeedsCoverItemType.CalendarItem, aCalId); } catch (Exception aException) {
                InsertLoggingError(aException, false, "ClearNeedsCover", "Needs cover flag of class " + aCalId.ToString());
            }
        }
        /// <summary>
        /// Without the first two arguments the plain Translate is used. A blank result, or one
        /// equal to the key, counts as missing and the English fallback is formatted instead.
        /// Example: no "msgReplacementOffer" text gives "Replace {0}: {1}, {2}" with the arguments
        /// filled in.
        /// </summary>
        private string Text(string aLanguageId, string aKey, string aFallback, string aArg1 = "", string aArg2 = "", string aArg3 = "", string aArg4 = "") {
            string lResult = string.IsNullOrEmpty(aArg1) && string.IsNullOrEmpty(aArg2) ? Translate(aKey, aLanguageId) : Translate(aKey, aLanguageId, aArg1, aArg2, aArg3, aArg4);
            if (!string.IsNullOrWhiteSpace(lResult) && !string.Equals(lResult, aKey, StringComparison.OrdinalIgnoreCase)) return lResult;
            return string.Format(aFallback, aArg1, aArg2, aArg3, aArg4);
        }
        /// <summary>
        /// A blank language uses the user's culture, or "en" when that is null.
        /// </summary>
        private string Language(string aLanguageId) {
            return string.IsNullOrWhiteSpace(aLanguageId) ? ConnectedUser.CultureId ?? "en" : aLanguageId.Trim();
        }
        /// <summary>
        /// An unknown culture falls back to the invariant culture; 3 June at 18:30 on a Monday then
        /// reads "Mon 3/06 18:30".
        /// </summary>
        private string When(DateTime aMoment, string aLanguageId) {
            CultureInfo lCulture;
            try { lCulture = CultureInfo.GetCultureInfo(Language(aLanguageId).ToLowerInvariant()); } catch { lCulture = CultureInfo.InvariantCulture; }
            return aMoment.ToString("ddd d'/'MM HH':'mm", lCulture);
        }

        // A push message when the employee uses the app, otherwise a notification; optionally
        // also an e-mail with a link to the request.
        private void NotifyEmployee(Employee aEmployee, ReplacementRequest aRequest, CalendarItem aItem, string aTitle, string aMessage, bool aMail = false) {
            // The push and notification payload carries the request id and the class id.
            string lData = JsonConvert.SerializeObject(new { id = aRequest.Id, cid = aItem.Id });
            // App users only get the push message; no notification and no e-mail.
            if (aEmployee.HasAppAccess && !string.IsNullOrEmpty(aEmployee.AppOSInfo)) {
                aEmployee.SendPushMessage(aMessage, aTitle, -1, Notifications.NotificationType.Replacement, aRequest.Id, lData, -1);
                return;
            }
            // Others get an in-app notification, and an e-mail only when aMail is set and the
            // address is valid.
            ConnectedUser.NotificationFactory.AddEmployee(aEmployee, aMessage, aTitle, null, false, null, Notifications.NotificationType.Replacement, aRequest.Id, null, lData);
            if (!aMail || !aEmployee.HasValidEmail) return;
            // The class's club, or else the first active club, supplies the mail layout and the
            // base address.
            Club lClub = aItem.CalendarGroup.Owner ?? ConnectedUser.Clubs.GetFirstActiveClub;
            // Without a base address the mail has no button and no link to the request.
            string lPlanner = (ConnectedUser.GetBaseUrlCore(lClub.Id, true) ?? string.Empty).TrimEnd('/');
            string lBody = lClub.HtmlEmail(aTitle, aEmployee.FirstName, aMessage, lPlanner.Length > 0 ? Text(aEmployee.LanguageId, "lblReplacementOpenRequest", "Open the request") : string.Empty, lPlanner.Length > 0 ? lPlanner + "/planner/replacements/" + aRequest.Id.ToString() : string.Empty, Language(aEmployee.LanguageId));
            aEmployee.SendEmail(aTitle + ": " + aItem.Description, lBody, lClub, "", true, string.Empty, string.Empty, null, null, aItem.Id, null);
        }

        // Tells the members with a reservation who their new coach is, only when the calendar shows the coach.
        private void NotifyMembers(CalendarItem aItem, Employee aNewCoach) {
            // Members are only told when the calendar shows the coach on the web or in the
            // employee view.
            CalendarGroup lGroup = aItem.CalendarGroup;
            if (lGroup == null || (!lGroup.WebShowEmployee && !lGroup.EmployeeView)) return;
            Club lClub = lGroup.Owner ?? ConnectedUser.Clubs.GetFirstActiveClub;
            foreach (Reservation lReservation in aItem.Reservations) {
                // A failure for one member does not stop the others.
                try {
                    // Cancelled reservations and those without a member are skipped.
                    if (lReservation.Cancelled || lReservation.MemberId <= 0) continue;
                    Member lMember = lReservation.Member;
                    if (lMember == null) continue;
                    string lTitle = Text(lMember.LanguageId, "lblCoachChanged", "New coach");
                    string lMessage = Text(lMember.LanguageId, "msgCoachChanged", "{0}, {1}: your coach is now {2}.", aItem.Description, When(aItem.StartTime, lMember.LanguageId), aNewCoach.FirstName);
                    // Every member gets a push message; an e-mail follows only with a valid
                    // address.
                    lMember.SendPushMessage(lMessage, lTitle);
                    if (lMember.HasValidEmail) lMember.SendEmail(lTitle + ": " + aItem.Description, lClub.HtmlEmail(lTitle, lMember.Firstname, lMessage, "", "", lMember.LanguageId), "", null, "", null, lClub.Id, true, "", null, false, "", lReservation.Id, null, aItem.Id, "");
                } catch (Exception aException) {
                    InsertLoggingError(aException, false, "NotifyMembers", "Coach change notice, reservation " + lReservation.Id.ToString());
                }
            }
        }

        // Sends the collected notifications on a background task.
        private void SendLater(List<Action> aSends) {
            // The list is copied and cleared, so each action runs once and the caller's list can
            // be reused; Task.Run does not wait for the sends, and each failure is logged without
            // stopping the rest.
            if (aSends.Count == 0) return;
            List<Action> lSends = aSends.ToList();
            aSends.Clear();
            Task.Run(() => {
                foreach (Action aSend in lSends) {
                    try { aSend(); } catch (Exception aException) {
                        InsertLoggingError(aException, false, "SendLater", "Replacement notification");
                    }
                }
            });
        }
        #endregion

        /// <summary>
        /// One suggestion from TeachSuggestions: activity id and description, the coach's id and
        /// name, how often they taught it in the last 12 months, and the start of the last time.
        /// </summary>
        public sealed class TeachSuggestion {
            public string SetId { get; set; }
            public string Activity { get; set; }
            public int EmpId { get; set; }
            public string Name { get; set; }
            public int Taught { get; set; }
            public DateTime Last { get; set; }
        }
    }
}
