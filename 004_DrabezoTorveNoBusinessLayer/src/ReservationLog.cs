/*
 * Writes refused reservation attempts to a log table and reads them back for reporting.
 * InsertRefused gathers the calendar item, owner and session details from whichever of member, id
 * or item it gets. It then inserts one row through a guarded INSERT…SELECT that skips repeated
 * check-only refusals within the same day. The readers query the same table for one owner over a
 * look-back window counted from ConnectedUser.Now. GetForAssistant reads rows and per-reason
 * totals over one connection. Read errors go to InsertLoggingError and the table or result is
 * returned as far as it was filled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Registers the refusals (ReturnCode) of online reservation attempts.
    ///
    /// The log is purely informative. Failures while inserting are swallowed on purpose
    /// (a broken log must never break a reservation), read failures are logged.
    /// </summary>
    public class ReservationLog : BusinessObject
    {
        public ReservationLog(ConnectedUser aConnectedUser)
        {
            // The base class property is used for connections, the current time and error logging.
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Register an attempt which was refused.
        /// </summary>
        /// <param name="aMember">The member reserving, may be null when it could not be resolved.</param>
        /// <param name="aCalId">The calendar item id, used when no CalendarItem is given.</param>
        /// <param name="aCalendarItem">The calendar item, to fill in the session details.</param>
        /// <param name="aQuantity">The number of bookings in the attempt.</param>
        /// <param name="aLogType">The kind of reservation.</param>
        /// <param name="aCreatedBy">Who made the attempt.</param>
        /// <param name="aReturn">The refusal, nothing is logged when it is Ok.</param>
        /// <param name="aCheckOnly">True when the attempt was only a check; logged once a day per member, code and calendar item.</param>
        public void InsertRefused(Member aMember, int aCalId, CalendarItem aCalendarItem, int aQuantity, LogType aLogType, string aCreatedBy, ReturnModel aReturn, bool aCheckOnly = false)
        {
            // The whole method is inside the try, including loading the calendar item, so a failed
            // load also ends without logging.
            try
            {
                // A missing return or an Ok return means there is no refusal to log.
                if (aReturn == null || aReturn.ReturnCode == ReturnCodes.Ok)
                    return;

                // Values that stay DBNull are written as NULL when no calendar item is known.
                int lOwnerId = 0;
                int lCalId = aCalId;
                object lCalGroupId = DBNull.Value;
                object lSetId = DBNull.Value;
                object lStartDate = DBNull.Value;

                // With only an id, the item is loaded so group, set and start time can be filled
                // in.
                if (aCalendarItem == null && lCalId > 0)
                    aCalendarItem = new CalendarItem(ConnectedUser, lCalId, 0);

                if (aCalendarItem != null)
                {
                    // When both are given, aCalId wins over the item's own Id.
                    if (lCalId <= 0)
                        lCalId = aCalendarItem.Id;
                    // An item without a positive id stops the logging.
                    if (lCalId <= 0)
                        return;
                    lCalGroupId = aCalendarItem.CalendarGroupId;
                    lStartDate = aCalendarItem.StartTime;
                    if (!string.IsNullOrEmpty(aCalendarItem.SetId))
                        lSetId = Truncate(aCalendarItem.SetId, 50);

                    // The owner comes from the calendar group and otherwise from the member; it
                    // stays 0 when neither gives one.
                    if (aCalendarItem.CalendarGroup != null)
                        lOwnerId = aCalendarItem.CalendarGroup.OwnerId;
                }
                if (lOwnerId == 0 && aMember != null)
                    lOwnerId = aMember.OwnerId;

                // One timestamp serves both as attempt_on and as the base of the day window, so
                // they always agree.
                DateTime lAttemptOn = ConnectedUser.Now;
                // Rows that are not check-only are always inserted. A check-only row is inserted
                // only when no check-only row exists for the same member, return code and calendar
                // item in the attempt's day, with NULL calendar ids compared as 0. Two check-only
                // refusals at 09:00 and 17:00 with the same code and item thus leave one row.
                const string lSql = @"INSERT INTO Member.STRESERVATIONLOG
    (member_id, owner_id, cal_id, cal_group_id, set_id, start_date, attempt_on, return_code, return_code_name, log_type, quantity, message, created_by, check_only)
SELECT @member_id, @owner_id, @cal_id, @cal_group_id, @set_id, @start_date, @attempt_on, @return_code, @return_code_name, @log_type, @quantity, @message, @created_by, @check_only
WHERE @check_only = 0
   OR NOT EXISTS (SELECT 1 FROM Member.STRESERVATIONLOG x
                   WHERE x.member_id = @member_id AND x.check_only = 1 AND x.return_code = @return_code AND ISNULL(x.cal_id, 0) = ISNULL(@cal_id, 0)
                     AND x.attempt_on >= @day_from AND x.attempt_on < @day_to)";
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    // Without a member, 0 is stored, and 0 takes part in the once-a-day check like
                    // any other id.
                    lCommand.Parameters.Add("@member_id", SqlDbType.Int).Value = aMember == null ? 0 : aMember.MemberId;
                    lCommand.Parameters.Add("@owner_id", SqlDbType.Int).Value = lOwnerId;
                    // A non-positive calendar id is stored as NULL.
                    lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = lCalId > 0 ? lCalId : (object)DBNull.Value;
                    lCommand.Parameters.Add("@cal_group_id", SqlDbType.Int).Value = lCalGroupId;
                    lCommand.Parameters.Add("@set_id", SqlDbType.NVarChar, 50).Value = lSetId;
                    lCommand.Parameters.Add("@start_date", SqlDbType.DateTime).Value = lStartDate;
                    lCommand.Parameters.Add("@attempt_on", SqlDbType.DateTime).Value = lAttemptOn;
                    lCommand.Parameters.Add("@return_code", SqlDbType.Int).Value = (int)aReturn.ReturnCode;
                    // Both the numeric code and its enum name are stored, the name cut to 64
                    // characters.
                    lCommand.Parameters.Add("@return_code_name", SqlDbType.NVarChar, 64).Value = Truncate(aReturn.ReturnCode.ToString(), 64);
                    lCommand.Parameters.Add("@log_type", SqlDbType.Int).Value = (int)aLogType;
                    lCommand.Parameters.Add("@quantity", SqlDbType.Int).Value = aQuantity;
                    // Truncate turns a null or empty message into NULL and cuts longer ones to 500
                    // characters.
                    lCommand.Parameters.Add("@message", SqlDbType.NVarChar, 500).Value = Truncate(aReturn.Message, 500);
                    lCommand.Parameters.Add("@created_by", SqlDbType.NVarChar, 100).Value = Truncate(aCreatedBy, 100);
                    lCommand.Parameters.Add("@check_only", SqlDbType.Bit).Value = aCheckOnly;
                    // The window runs from midnight of the attempt to the next midnight: an
                    // attempt at 14:30 is checked from 00:00 that day to 00:00 the next.
                    lCommand.Parameters.Add("@day_from", SqlDbType.DateTime).Value = lAttemptOn.Date;
                    lCommand.Parameters.Add("@day_to", SqlDbType.DateTime).Value = lAttemptOn.Date.AddDays(1);
                    // The number of affected rows is not read; it is 0 when a check-only row was
                    // skipped.
                    lCommand.ExecuteNonQuery();
                }
            }
            catch
            {
                // Logging must not break a reservation.
            }
        }

        /// <summary>
        /// The refused attempts, most recent first.
        /// </summary>
        public DataTable GetRecent(int aOwnerId, int aDays = 30, int aTop = 500)
        {
            // Created before the try, so a failure returns an empty or partly filled table instead
            // of null.
            DataTable lTable = new DataTable();
            try
            {
                // LEFT JOINs keep log rows whose member, such as id 0, or calendar group has no
                // match; name and description then come back NULL.
                const string lSql = @"SELECT TOP (@top) l.seq_no, l.attempt_on, l.member_id, m.name, m.surname,
       l.cal_id, l.cal_group_id, g.cal_group_description, l.set_id, l.start_date,
       l.return_code, l.return_code_name, l.check_only, l.log_type, l.quantity, l.message, l.created_by
FROM Member.STRESERVATIONLOG l
LEFT JOIN Member.STMEMBER m ON m.member_id = l.member_id
LEFT JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = l.cal_group_id
WHERE l.owner_id = @owner_id AND l.attempt_on >= @from_date
ORDER BY l.attempt_on DESC";
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    // TOP takes a parameter, typed as int from the argument.
                    lCommand.Parameters.AddWithValue("@top", aTop);
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    // The window includes the time of day: 30 days at 14:30 starts at 14:30 thirty
                    // days earlier.
                    lCommand.Parameters.Add("@from_date", SqlDbType.DateTime).Value = ConnectedUser.Now.AddDays(-1 * aDays);
                    using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCommand))
                        lAdapter.Fill(lTable);
                }
            }
            catch (Exception lException)
            {
                // The method name is recorded with the exception; the table is still returned.
                InsertLoggingError(lException, "GetRecent", "");
            }
            return lTable;
        }

        /// <summary>
        /// Number of refused attempts per reason, the biggest reason first.
        /// </summary>
        public DataTable GetReasonTotals(int aOwnerId, int aDays = 30)
        {
            DataTable lTable = new DataTable();
            try
            {
                // Grouping includes check_only, so one return code can give two rows, one for
                // checks and one for real attempts. The members column counts distinct member ids,
                // with 0 counted as one.
                const string lSql = @"SELECT return_code, return_code_name, check_only,
       COUNT(*) AS total,
       COUNT(DISTINCT member_id) AS members,
       MAX(attempt_on) AS last_attempt
FROM Member.STRESERVATIONLOG
WHERE owner_id = @owner_id AND attempt_on >= @from_date
GROUP BY return_code, return_code_name, check_only
ORDER BY total DESC";
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    // The same look-back rule as GetRecent.
                    lCommand.Parameters.Add("@from_date", SqlDbType.DateTime).Value = ConnectedUser.Now.AddDays(-1 * aDays);
                    using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCommand))
                        lAdapter.Fill(lTable);
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "GetReasonTotals", "");
            }
            return lTable;
        }

        /// <summary>
        /// The refused attempts, optionally for one member, plus the reasons over the same period
        /// and the number of distinct members.
        /// </summary>
        public ReservationRefusalResult GetForAssistant(int aOwnerId, int aMemberId, int aDays, int aTop)
        {
            // Created up front so the caller always gets a result, even after a failure.
            ReservationRefusalResult lResult = new ReservationRefusalResult();
            // Day and row counts below 1 fall back to 30 days and 25 rows.
            if (aDays < 1)
                aDays = 30;
            if (aTop < 1)
                aTop = 25;
            try
            {
                DateTime lFromDate = ConnectedUser.Now.AddDays(-1 * aDays);
                // A member id of 0 selects all members; the set join adds the activity text.
                const string lRowsSql = @"SELECT TOP (@top) l.attempt_on, l.member_id, m.name, m.surname,
       l.cal_id, l.start_date, g.cal_group_description, s.in_text,
       l.return_code, l.return_code_name, l.check_only, l.log_type, l.message
FROM Member.STRESERVATIONLOG l
LEFT JOIN Member.STMEMBER m ON m.member_id = l.member_id
LEFT JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = l.cal_group_id
LEFT JOIN Planner.STSET s ON s.set_id = l.set_id
WHERE l.owner_id = @owner_id AND l.attempt_on >= @from_date AND (@member_id = 0 OR l.member_id = @member_id)
ORDER BY l.attempt_on DESC";
                const string lReasonsSql = @"SELECT l.return_code, l.return_code_name,
       COUNT(*) AS total, COUNT(DISTINCT l.member_id) AS members, MAX(l.attempt_on) AS last_attempt
FROM Member.STRESERVATIONLOG l
WHERE l.owner_id = @owner_id AND l.attempt_on >= @from_date AND (@member_id = 0 OR l.member_id = @member_id)
GROUP BY l.return_code, l.return_code_name
ORDER BY total DESC";
                // Both commands share one connection; the first reader is disposed before the
                // second command runs, since SqlClient allows one open reader per connection
                // unless multiple active result sets are enabled.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    using (SqlCommand lCommand = new SqlCommand(lRowsSql, lConnection))
                    {
                        lCommand.CommandTimeout = 60;
                        lCommand.Parameters.AddWithValue("@top", aTop);
                        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                        lCommand.Parameters.Add("@from_date", SqlDbType.DateTime).Value = lFromDate;
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                // NULL name parts become empty strings and are trimmed. They are
                                // joined surname first, and the outer Trim drops the space when
                                // one part is missing.
                                string lSurname = lReader["surname"] == DBNull.Value ? "" : Convert.ToString(lReader["surname"]).Trim();
                                string lFirstname = lReader["name"] == DBNull.Value ? "" : Convert.ToString(lReader["name"]).Trim();
                                // NULL columns map to 0, an empty string, null for the session
                                // start, or false for CheckOnly.
                                lResult.Rows.Add(new ReservationRefusalRow
                                {
                                    AttemptOn = Convert.ToDateTime(lReader["attempt_on"]),
                                    MemberId = lReader["member_id"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["member_id"]),
                                    MemberName = (lSurname + " " + lFirstname).Trim(),
                                    CalId = lReader["cal_id"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["cal_id"]),
                                    SessionStart = lReader["start_date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(lReader["start_date"]),
                                    CalendarGroup = lReader["cal_group_description"] == DBNull.Value ? "" : Convert.ToString(lReader["cal_group_description"]).Trim(),
                                    Activity = lReader["in_text"] == DBNull.Value ? "" : Convert.ToString(lReader["in_text"]).Trim(),
                                    ReturnCode = Convert.ToInt32(lReader["return_code"]),
                                    ReturnCodeName = lReader["return_code_name"] == DBNull.Value ? "" : Convert.ToString(lReader["return_code_name"]),
                                    CheckOnly = lReader["check_only"] != DBNull.Value && Convert.ToBoolean(lReader["check_only"]),
                                    LogType = lReader["log_type"] == DBNull.Value ? 0 : Convert.ToInt32(lReader["log_type"]),
                                    Message = lReader["message"] == DBNull.Value ? "" : Convert.ToString(lReader["message"]).Trim()
                                });
                            }
                        }
                    }
                    using (SqlCommand lCommand = new SqlCommand(lReasonsSql, lConnection))
                    {
                        lCommand.CommandTimeout = 60;
                        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                        lCommand.Parameters.Add("@from_date", SqlDbType.DateTime).Value = lFromDate;
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                ReservationRefusalReason lReason = new ReservationRefusalReason
                                {
                                    ReturnCode = Convert.ToInt32(lReader["return_code"]),
                                    ReturnCodeName = lReader["return_code_name"] == DBNull.Value ? "" : Convert.ToString(lReader["return_code_name"]),
                                    Count = Convert.ToInt32(lReader["total"]),
                                    Members = Convert.ToInt32(lReader["members"]),
                                    Last = lReader["last_attempt"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(lReader["last_attempt"])
                                };
                                lResult.Reasons.Add(lReason);
                                // Total adds up all reason counts in the window, so it is not
                                // limited by aTop: 25 rows can come with a total of 300.
                                lResult.Total += lReason.Count;
                            }
                        }
                    }
                    // Members is counted from the returned rows only, so it depends on aTop, and
                    // rows without a member add the id 0 once.
                    HashSet<int> lMembers = new HashSet<int>();
                    foreach (ReservationRefusalRow lRow in lResult.Rows)
                        lMembers.Add(lRow.MemberId);
                    lResult.Members = lMembers.Count;
                }
            }
            catch (Exception lException)
            {
                // Whatever was read before the failure stays in the result, for example rows
                // without reasons.
                InsertLoggingError(lException, "GetForAssistant", "");
            }
            return lResult;
        }

        /// <summary>
        /// Null or empty gives DBNull so the parameter is stored as NULL; otherwise the first
        /// aLength characters are kept, so 70 characters with limit 64 become 64.
        /// </summary>
        private static object Truncate(string aValue, int aLength)
        {
            if (string.IsNullOrEmpty(aValue))
                return DBNull.Value;
            return aValue.Length <= aLength ? aValue : aValue.Substring(0, aLength);
        }
    }
}
