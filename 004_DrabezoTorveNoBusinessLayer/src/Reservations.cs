/*
 * Loads reservation rows for one calendar item, or for a calendar group within a date range, into
 * the shared Items list, and turns each row into a Reservation. It also books, searches, pages and
 * creates or deletes recurring reservations. The constructors choose the source by setting either
 * the calendar id or the group id. Refresh then fills the _data table from that source, and
 * BuildItems rebuilds Items from _data under Lock. Searches build two SQL WHERE clauses, one for
 * the reservation table and one for the waiting-list table, then fill a single result table from
 * both. Repeat keeps its progress in the posted model so the caller can answer a prompt and post
 * again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Reservations
    /// </summary>
    public class Reservations : BaseEnumerable<Reservation>
    {
        /// <summary>
        /// Recurring bookings never run past this many years: Repeat and RepeatNew clamp the
        /// model's To date to MaxRepeatUntil(From).
        /// </summary>
        public const int MaxRepeatYears = 3;

        /// <summary>
        /// When this is above zero, Refresh reloads by calendar item and ignores the group fields.
        /// </summary>
        private readonly int _calendarId;
        /// <summary>
        /// Refresh uses this only when _calendarId is not above zero, together with _fromDate and
        /// _toDate as the range.
        /// </summary>
        private readonly int _calendarGroupId;
        private readonly DateTime _fromDate;
        private readonly DateTime _toDate;
        /// <summary>
        /// Backing rows for Items; Refresh replaces it, and BuildItems reads it.
        /// </summary>
        private DLMember.STMEMBERSETDataTable _data;

        /// <summary>
        /// The time of day is dropped first, so the limit falls at midnight: an afternoon From
        /// gives midnight of the same calendar day three years later.
        /// </summary>
        public static DateTime MaxRepeatUntil(DateTime aFrom)
        {
            return aFrom.Date.AddYears(MaxRepeatYears);
        }

        /// <summary>
        /// Returns the field itself, so changes a caller makes to this table show up in Items after
        /// the next BuildItems.
        /// </summary>
        public DLMember.STMEMBERSETDataTable GetData()
        {
            return _data;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Reservations(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Reservations(ConnectedUser aConnectedUser, int aCalendarItemId, DLMember.STMEMBERSETDataTable data) : base(aConnectedUser)
        {
            // The caller supplies the rows, so no database read happens here; a later Refresh
            // reloads them by this calendar id.
            _calendarId = aCalendarItemId;
            _data = data;
            BuildItems();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Reservations(ConnectedUser aConnectedUser, int aCalendarItemId) : base(aConnectedUser)
        {
            // _calendarGroupId stays 0, so Refresh takes the calendar-item branch.
            _calendarId = aCalendarItemId;
            Refresh();
        }

        /// <summary>
        /// constructor
        /// </summary>
        public Reservations(ConnectedUser aConnectedUser, int aCalendarGroupId, DateTime aFromDate, DateTime aToDate) : base(aConnectedUser)
        {
            // _calendarId stays 0, so Refresh queries by group and start-date range.
            _calendarGroupId = aCalendarGroupId;
            _fromDate = aFromDate;
            _toDate = aToDate;
            Refresh();
        }

        /// <summary>
        /// Count of all reservations that are NOT in state cancelled
        /// </summary>
        public int CountNotCancelled
        {
            // Sums Quantity rather than counting rows: non-cancelled reservations with quantities
            // 2 and 1 give 3.
            get
            {
                lock (Lock)
                {
                    return
                        Items
                            .Where(r => !r.Cancelled)
                            .Sum(r => r.Quantity);
                }
            }
        }

        /// <summary>
        /// Refresh
        /// </summary>
        public void Refresh()
        {
            // The calendar id is checked first and wins over the group id; when neither is set,
            // the table becomes empty and so does Items.
            if (_calendarId > 0)
            {
                // The adapter is disposed as soon as the rows are fetched; only the returned table
                // is kept.
                using (var lAdapter = TableAdapters.MemberSetTableAdapter)
                {
                    _data = lAdapter.GetDataByCalId(_calendarId);
                }
            }
            else if (_calendarGroupId > 0)
            {
                using (var lAdapter = TableAdapters.MemberSetTableAdapter)
                {
                    _data = lAdapter.GetDataByStartCalGroup(_fromDate, _toDate, _calendarGroupId);
                }
            }
            else
            {
                _data = new DLMember.STMEMBERSETDataTable();
            }
            // Every path ends here, so Items always matches the table loaded just above.
            BuildItems();
        }

        /// <summary>
        /// Build collection of businesslayerobjetc items into collection _items (use Add method)
        /// </summary>
        private void BuildItems()
        {
            // Clearing and refilling inside one lock means readers that also lock never see a
            // half-built list.
            lock (Lock)
            {
                Items.Clear();
                foreach (DLMember.STMEMBERSETRow lRow in _data.Rows)
                {
                    // Reading values from a Deleted DataRow throws, and such rows are no longer
                    // reservations, so they are skipped.
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Reservation(this.ConnectedUser, lRow, null));
                    }
                }
            }
        }

        /// <summary>
        /// Add reservation
        /// </summary>
        public void Add(int aMemberId, string aName, int aQuantity, LogType aLogType, bool aPresent, decimal aAmount, string aCreatedBy, string aBookingStatus, string aPopupAnswer, int? aPopupId = null)
        {
            // The reservation is stamped with Now and tied to this object's _calendarId, so use a
            // constructor that sets the calendar id.
            using (var lAdapter = TableAdapters.MemberSetTableAdapter)
            {
                lAdapter.InsertReservation(Now, aMemberId, aName, aQuantity, _calendarId, (int) aLogType, aPresent, aAmount, null, null, null, null, null, aCreatedBy, aBookingStatus, aPopupAnswer, aPopupId);
                using (var tConnection = ConnectedUser.GetConnection())
                {
                    // After the insert, the calendar item's last-modified stamp is moved to the
                    // same Now value, on its own connection.
                    DLCalendarItems.UpdateLastModifiedOn(tConnection, Now, _calendarId);
                }
                // The automation event runs after both writes, so it sees the new reservation.
                AutomationReservationEvents.BookedLatest(ConnectedUser, aMemberId, _calendarId);
                // The reload puts the new row into Items; HasReservation and CountNotCancelled
                // read only Items, so they would miss the booking without this call.
                Refresh();
            }
        }

        /// <summary>
        /// Checks only the in-memory Items as of the last Refresh, and ignores cancelled entries.
        /// </summary>
        public bool HasReservation(int aMemberId)
        {
            lock (Lock)
            {
                return Items.Any(r => r.MemberId == aMemberId && !r.Cancelled);
            }
        }

        /// <summary>
        /// Maps each cancelled reservation's id to its visits_returned value; ids whose value is
        /// NULL in the database are absent from the result.
        /// </summary>
        public Dictionary<int, int> GetVisitsReturned()
        {
            var lDictionary = new Dictionary<int, int>();

            List<int> lIds;
            lock (Lock)
            {
                // The ids are copied under the lock so the database call below runs without
                // holding it.
                lIds = Items.Where(r => r.Cancelled).Select(r => r.Id).ToList();
            }

            // With no cancelled reservations there is nothing to ask, so no connection is opened.
            if (lIds.Count == 0)
            {
                return lDictionary;
            }

            try
            {
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    using (var lSqlCommand = new SqlCommand(
                        "SELECT ms.set_sequence_no, ms.visits_returned FROM Member.STMEMBERSET ms " +
                        "WHERE ms.set_sequence_no IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@ids, ',')) AND ms.visits_returned IS NOT NULL",
                        lConnection))
                    {
                        lSqlCommand.CommandTimeout = 30;
                        // All ids travel as one comma-joined NVARCHAR(max) parameter that
                        // STRING_SPLIT expands on the server, so ids 12 and 40 are sent as
                        // "12,40".
                        lSqlCommand.Parameters.Add("@ids", SqlDbType.NVarChar, -1).Value = string.Join(",", lIds);
                        using (var lReader = lSqlCommand.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                // Assigning through the indexer means a repeated id overwrites its
                                // earlier entry instead of throwing.
                                lDictionary[lReader.GetInt32(0)] = lReader.GetInt32(1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller gets whatever entries were read
                // before the failure, possibly none.
                InsertLoggingError(ex, "GetVisitsReturned", "");
            }

            return lDictionary;
        }

        /// <summary>
        /// ListBy Id
        /// </summary>
        public List<Reservation> ListOrderById
        {
            get
            {
                lock (Lock)
                {
                    // Returns a new sorted list built under the lock, so callers can enumerate it
                    // while Items changes.
                    return Items.OrderBy(r => r.Id).ToList();
                }
            }
        }

        /// <summary>
        /// Returns the matching rows from both tables as Reservations, together with the distinct
        /// member ids among them.
        /// </summary>
        public Tuple<List<Reservation>, List<int>> GetReservationByQuery(string aName, string aCalGroupId, DateTime aFrom, DateTime aTo, string aRoomId, string aEmpId, string aMemberId, string aCancel,
            int aTimeOp, string aTimeFrom, string aTimeTo, string aSearchType, bool achkReservation, bool achkWaitList,
            string aLogType = null, string aBookingStatus = null, bool aMemberPresent=false, bool aMemberAbsent = false)
        {
            using (var lDL = new DLMemberSetSearch(ConnectedUser.ConnectionString))
            {
                string lSql;
                // aBookingStatus is passed after the present and absent flags here, matching the
                // parameter order of BuildReservationSearchWhere.
                BuildReservationSearchWhere(lDL, aName, aCalGroupId, aFrom, aTo, aRoomId, aEmpId, aMemberId, aCancel,
                    aTimeOp, aTimeFrom, aTimeTo, aSearchType, achkReservation, achkWaitList,
                    aLogType, aMemberPresent, aMemberAbsent, aBookingStatus, out lSql, out string lSql2);

                var table = new DLMember.STMEMBERSETDataTable();
                // The first clause filters reservation rows and the second filters waiting-list
                // rows; both land in one table.
                lDL.FillByParms(lSql, lSql2, table);
                return BuildResult(table);
            }
        }

        public List<ReservationKey> GetReservationKeysByQuery(string aName, string aCalGroupId, DateTime aFrom, DateTime aTo, string aRoomId, string aEmpId, string aMemberId, string aCancel,
            int aTimeOp, string aTimeFrom, string aTimeTo, string aSearchType, bool achkReservation, bool achkWaitList,
            string aLogType = null, bool aMemberPresent = false, bool aMemberAbsent = false,
            string aOrderByColumn = null, bool aOrderDescending = false, string aBookingStatus = null)
        {
            using (var lDL = new DLMemberSetSearch(ConnectedUser.ConnectionString))
            {
                BuildReservationSearchWhere(lDL, aName, aCalGroupId, aFrom, aTo, aRoomId, aEmpId, aMemberId, aCancel,
                    aTimeOp, aTimeFrom, aTimeTo, aSearchType, achkReservation, achkWaitList,
                    aLogType, aMemberPresent, aMemberAbsent, aBookingStatus, out var lSql, out var lSql2);

                // Page-less grid paging path: return only the key set, sorted and trimmed server-side. The
                // full details are fetched later per page via GetReservationsByKeys.
                var orderColumns = new List<string>();
                string lOrderColumn = null;
                // A client column is only used if the whitelist knows it; an unknown name is
                // dropped silently and the rows are ordered by the tie-breakers alone.
                if (!string.IsNullOrEmpty(aOrderByColumn) && SortableReservationColumns.TryGetValue(aOrderByColumn, out lOrderColumn))
                {
                    orderColumns.Add("k." + lOrderColumn + (aOrderDescending ? " DESC" : " ASC"));
                }
                // best-effort tie-breaker - explicit sort column first
                string[] lTieBreakers = new[] { "start_date", "cal_description", "booked_on", "is_wait", "set_sequence_no" };
                foreach (var lColumn in lTieBreakers)
                {
                    // A tie-breaker is skipped when it equals the chosen column, so sorting
                    // booked_on descending gives ORDER BY k.booked_on DESC, k.start_date,
                    // k.cal_description, k.is_wait, k.set_sequence_no.
                    if (!string.Equals(lColumn, lOrderColumn, StringComparison.OrdinalIgnoreCase))
                    {
                        orderColumns.Add("k." + lColumn);
                    }
                }
                var lOrderByClause = " ORDER BY " + string.Join(", ", orderColumns);

                var keysTable = new DataTable();
                // Only the key columns are filled here; the WHERE clauses are the same ones the
                // full search uses.
                lDL.FillKeysByParms(lSql, lSql2, lOrderByClause, keysTable);

                var lKeys = new List<ReservationKey>(keysTable.Rows.Count);
                foreach (DataRow lRow in keysTable.Rows)
                {
                    // A NULL member_id becomes 0, and is_wait equal to 1 marks a waiting-list key.
                    lKeys.Add(new ReservationKey
                    {
                        Id = Convert.ToInt32(lRow["set_sequence_no"]),
                        MemberId = lRow["member_id"] == DBNull.Value ? 0 : Convert.ToInt32(lRow["member_id"]),
                        IsWaitList = Convert.ToInt32(lRow["is_wait"]) == 1
                    });
                }
                return lKeys;
            }
        }

        /// <summary>
        /// The result is keyed by (Id, IsWaitList) because a reservation and a waiting-list entry
        /// can share a number; it is unordered, so callers must restore their key order themselves.
        /// </summary>
        public Dictionary<(int Id, bool IsWaitList), Reservation> GetReservationsByKeys(IEnumerable<ReservationKey> aKeys)
        {
            var lResult = new Dictionary<(int Id, bool IsWaitList), Reservation>();
            // A null key set gives an empty dictionary rather than an exception.
            if (aKeys == null)
            {
                return lResult;
            }

            // Ids are ints, so the joined lists hold only digits and commas before they go into
            // the IN clause.
            var lNormalIds = string.Join(",", aKeys.Where(lKey => !lKey.IsWaitList).Select(lKey => lKey.Id));
            var lWaitIds = string.Join(",", aKeys.Where(lKey => lKey.IsWaitList).Select(lKey => lKey.Id));

            // An empty list skips its query entirely, so an empty key set touches no database.
            if (lNormalIds.Length > 0)
            {
                using (var lDL = new DLMemberSetSearch(ConnectedUser.ConnectionString))
                {
                    var lTable = new DLMember.STMEMBERSETDataTable();
                    // The waiting-list clause is set to the always-false 1 = 2, so this fill
                    // returns reservation rows only.
                    lDL.FillByParms("WHERE Member.STMEMBERSET.set_sequence_no IN (" + lNormalIds + ")", "WHERE 1 = 2", lTable);
                    foreach (DLMember.STMEMBERSETRow lRow in lTable)
                    {
                        // A duplicate key in the input is fetched once and stored once.
                        lResult[(lRow.set_sequence_no, false)] = new Reservation(ConnectedUser, lRow, null);
                    }
                }
            }
            if (lWaitIds.Length > 0)
            {
                using (var lDL = new DLMemberSetSearch(ConnectedUser.ConnectionString))
                {
                    var lTable = new DLMember.STMEMBERSETDataTable();
                    // Here the reservation half is switched off instead, and waiting-list rows are
                    // read into the same row type.
                    lDL.FillByParms("WHERE 1 = 2", "WHERE Member.STMEMBERSETWAIT.set_sequence_no IN (" + lWaitIds + ")", lTable);
                    foreach (DLMember.STMEMBERSETRow lRow in lTable)
                    {
                        lResult[(lRow.set_sequence_no, true)] = new Reservation(ConnectedUser, lRow, null);
                    }
                }
            }
            return lResult;
        }

        // whitelist for the page-less grid's server-side sort - client column -> SQL expression
        private static readonly Dictionary<string, string> SortableReservationColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["set_sequence_no"] = "set_sequence_no", ["member_id"] = "member_id", ["log_type"] = "log_type",
            ["web_order_id"] = "web_order_id", ["name"] = "name", ["quantity"] = "quantity",
            ["cancelled"] = "cancelled", ["present"] = "present", ["cal_description"] = "cal_description",
            ["start_date"] = "start_date", ["stop_date"] = "stop_date", ["booked_on"] = "booked_on",
            ["cancelled_on"] = "cancelled_on", ["cost"] = "cost", ["amount_charged"] = "amount_charged",
            ["refunded"] = "refunded", ["points"] = "points", ["ticket_printed"] = "ticket_printed",
            ["booking_status"] = "booking_status", ["created_by"] = "created_by", ["confirmation"] = "confirmation",
            ["reminder_sent"] = "reminder_sent", ["popup_answer"] = "popup_answer",
            ["email_address"] = "email_address", ["mobile_nbr"] = "mobile_nbr"
        };

        /// <summary>
        /// Both clauses start with WHERE 1=1 so each filter can simply append " AND ...". Some
        /// filters apply to both tables; the cancelled, time-of-day, presence and booking-status
        /// filters narrow only the reservation clause.
        /// </summary>
        private void BuildReservationSearchWhere(DLMemberSetSearch lDL, string aName, string aCalGroupId, DateTime aFrom, DateTime aTo, string aRoomId, string aEmpId, string aMemberId, string aCancel,
            int aTimeOp, string aTimeFrom, string aTimeTo, string aSearchType, bool achkReservation, bool achkWaitList,
            string aLogType, bool aMemberPresent, bool aMemberAbsent, string aBookingStatus, out string lSql, out string lSql2)
        {
            lSql = "WHERE 1=1 ";
            lSql2 = "WHERE 1=1 ";

            // Only a list made of digits, commas and spaces is inlined; any other value drops this
            // filter instead of raising an error.
            if (IsSafeIdList(aCalGroupId))
            {
                lSql += " AND cal_group_id IN (" + aCalGroupId + ")";
                lSql2 += " AND cal_group_id IN (" + aCalGroupId + ")";
            }

            if (!string.IsNullOrEmpty(aSearchType))
            {
                // The range is half-open at the day after @stop, so an item at 23:30 on the stop
                // date is still included.
                if (aSearchType == "BETWEEN" || aSearchType == "MONTHLY")
                {
                    lSql += " AND start_date >= @start AND start_date < DATEADD(day, 1, @stop)";
                    lSql2 += " AND start_date >= @start AND start_date < DATEADD(day, 1, @stop)";
                    lDL.AddDateParameters(aFrom, aTo);
                }
                else
                {
                    string expr;
                    // Each operator compares against the day that begins at @start: "=" means from
                    // @start up to the next day, "<=" includes that whole day, and ">" starts the
                    // following day.
                    switch (aSearchType)
                    {
                        case "=":
                            expr = "start_date >= @start AND start_date < DATEADD(day, 1, @start)";
                            break;
                        case "<":
                            expr = "start_date < @start";
                            break;
                        case "<=":
                            expr = "start_date < DATEADD(day, 1, @start)";
                            break;
                        case ">":
                            expr = "start_date >= DATEADD(day, 1, @start)";
                            break;
                        case ">=":
                            expr = "start_date >= @start";
                            break;
                        case "<>":
                            expr = "(start_date < @start OR start_date >= DATEADD(day, 1, @start))";
                            break;
                        // An unknown operator adds neither a condition nor any date parameters.
                        default:
                            expr = null;
                            break;
                    }
                    if (expr != null)
                    {
                        lSql += " AND " + expr;
                        lSql2 += " AND " + expr;
                        lDL.AddDateParameters(aFrom, aTo);
                    }
                }
            }

            if (!string.IsNullOrEmpty(aName))
            {
                // Doubling single quotes keeps the name inside the string literal; the collation
                // makes the match ignore case and accents.
                string lName = aName.Trim().Replace("'", "''");
                lSql += " AND cal_description COLLATE Latin1_General_CI_AI LIKE '%" + lName + "%'";
                lSql2 += " AND cal_description COLLATE Latin1_General_CI_AI LIKE '%" + lName + "%'";
            }

            if (IsSafeIdList(aRoomId))
            {
                lSql += " AND Planner.STCALENDAR.room_id IN (" + aRoomId + ")";
                lSql2 += " AND Planner.STCALENDAR.room_id IN (" + aRoomId + ")";
            }

            // The reservation half is switched off only when reservations are unchecked and no
            // cancel filter is given: with achkReservation false and aCancel "1", cancelled
            // reservations are still searched.
            if (!achkReservation && string.IsNullOrEmpty(aCancel))
            {
                lSql += " AND 1 = 2";
            }
            // 1 = 2 keeps the SQL valid while returning no waiting-list rows.
            if (!achkWaitList)
            {
                lSql2 += " AND 1 = 2";
            }

            // A member id is used only when it parses as an int, and is then inlined as that int.
            if (int.TryParse(aMemberId, out var lMemberId))
            {
                lSql += $" AND Member.STMEMBERSET.member_id = {lMemberId}";
                lSql2 += $" AND Member.STMEMBERSETWAIT.member_id = {lMemberId}";
            }

            if (IsSafeIdList(aLogType))
            {
                lSql += " AND Member.STMEMBERSET.log_type IN (" + aLogType + ")";
                lSql2 += " AND Member.STMEMBERSETWAIT.log_type IN (" + aLogType + ")";
            }

            if (IsSafeIdList(aEmpId))
            {
                lSql += " AND Planner.STCALENDAR.cal_emp_id IN (" + aEmpId + ") ";
                lSql2 += " AND Planner.STCALENDAR.cal_emp_id IN (" + aEmpId + ")";
            }

            // Only "0" or "1" is accepted, and only the reservation table has this cancelled
            // column in the query.
            if (aCancel == "0" || aCancel == "1")
            {
                lSql += " AND Member.STMEMBERSET.cancelled = " + aCancel;
            }

            // A time bound counts only when TryParseTimeOfDay accepts it; otherwise it stays null.
            string lFrom = ClubUtilities.TryParseTimeOfDay(aTimeFrom, out var lFromParsed) ? lFromParsed : null;
            string lTo = ClubUtilities.TryParseTimeOfDay(aTimeTo, out var lToParsed) ? lToParsed : null;
            // Without a usable from-time the time filter is off (operator 0); a range (operator 4)
            // whose to-time is missing becomes "at or after from" (operator 3).
            if (lFrom == null)
            {
                aTimeOp = 0;
            }
            else if (aTimeOp == 4 && lTo == null)
            {
                aTimeOp = 3;
            }
            if (aTimeOp == 1)
                lSql += " AND Planner.STCALENDAR.start_date - CAST(FLOOR(CAST(Planner.STCALENDAR.start_date AS float)) AS datetime) = '" + lFrom + "'";
            if (aTimeOp == 2)
                lSql += " AND Planner.STCALENDAR.start_date - CAST(FLOOR(CAST(Planner.STCALENDAR.start_date AS float)) AS datetime) < '" + lFrom + "'";
            if (aTimeOp == 3)
                lSql += " AND Planner.STCALENDAR.start_date - CAST(FLOOR(CAST(Planner.STCALENDAR.start_date AS float)) AS datetime) >= '" + lFrom + "'";
            if (aTimeOp == 4)
            {
                // Operator 4 keeps times from lFrom up to but not including lTo.
                lSql += " AND Planner.STCALENDAR.start_date - CAST(FLOOR(CAST(Planner.STCALENDAR.start_date AS float)) AS datetime) >= '" + lFrom + "'";
                lSql += " AND Planner.STCALENDAR.start_date - CAST(FLOOR(CAST(Planner.STCALENDAR.start_date AS float)) AS datetime) < '" + lTo + "'";
            }
            // Presence is filtered only when exactly one of the two boxes is ticked; ticking both
            // or neither adds no condition.
            if (aMemberPresent && !aMemberAbsent)
                lSql += " AND Member.STMEMBERSET.present = 1 ";
            else if (!aMemberPresent && aMemberAbsent)
                lSql += " AND Member.STMEMBERSET.present = 0 ";

            if (!string.IsNullOrWhiteSpace(aBookingStatus))
            {
                // Escape single quotes for SQL string literal and LIKE metachars via [%]/[_]/[ [] so user
                // input "%" stays literal instead of becoming a wildcard.
                string lBookingStatus = aBookingStatus.Trim().Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
                lSql += " AND Member.STMEMBERSET.booking_status COLLATE Latin1_General_CI_AI LIKE '%" + lBookingStatus + "%'";
                // Any booking-status filter also empties the waiting-list half of the search.
                lSql2 += " AND 1 = 2";
            }
        }

        /// <summary>
        /// Examples: "3, 7" passes, while "3;7", null and whitespace fail.
        /// </summary>
        private static bool IsSafeIdList(string aValue)
        {
            if (string.IsNullOrWhiteSpace(aValue))
            {
                return false;
            }
            foreach (var lChar in aValue)
            {
                if (!char.IsDigit(lChar) && lChar != ',' && lChar != ' ')
                {
                    return false;
                }
            }
            return true;
        }

        private Tuple<List<Reservation>, List<int>> BuildResult(DLMember.STMEMBERSETDataTable table)
        {
            var lBLReservations = new List<Reservation>();
            // The HashSet keeps each member id once, while every row still becomes a Reservation
            // in table order.
            var lMemberIds = new HashSet<int>();
            foreach (DLMember.STMEMBERSETRow lRow in table)
            {
                lBLReservations.Add(new Reservation(ConnectedUser, lRow, null));
                lMemberIds.Add(lRow.member_id);
            }
            return Tuple.Create(lBLReservations, lMemberIds.ToList());
        }

        /// <summary>
        /// Works through the days one at a time and can pause for a yes/no prompt. When it pauses,
        /// it returns CONFIRMATION and stores its position in aModel; the caller sets
        /// PromptConfirmation and posts again with HasCallbackFunction set. Counter, CounterOk,
        /// CounterNo, PromptState and LastStateDate carry the progress between calls.
        /// </summary>
        public RepeatReservationBLReturnModel Repeat(ReservationRecurrencePostModel aModel)
        {
            var lReturnModel = new RepeatReservationBLReturnModel();

            int lCounterOk = aModel.CounterOk;
            int lCounterNo = aModel.CounterNo;
            var lFrom = aModel.From;
            var lCalendarItem = new CalendarItem(ConnectedUser, aModel.CalendarItemId, 0);
            int lSold;
            int lOffset = aModel.Counter;
            using (var lMember = new Member(ConnectedUser, aModel.MemberId, true))
            {
                // Clamps the end to at most MaxRepeatYears after the day of From.
                if (aModel.To > MaxRepeatUntil(aModel.From))
                {
                    aModel.To = MaxRepeatUntil(aModel.From);
                }

                var lCurrentDate = DateTime.Now;

                // A first call starts one day before From, so the first pass of the loop lands on
                // From itself.
                if (!aModel.HasCallbackFunction)
                {
                    lCurrentDate = aModel.From.Date.AddDays(-1);
                    // A To earlier than the day before From ends the call with WARNING and books
                    // nothing.
                    if (Convert.ToInt32(aModel.To.Subtract(lCurrentDate).TotalDays) < 0)
                    {
                        lReturnModel.StatusCode = "WARNING";
                        lReturnModel.Message = "To date should be greater than from date.";
                        lReturnModel.Response = aModel;
                        return lReturnModel;
                    }
                }
                else
                {
                    // A resumed call continues from the stored day; the loop's increment moves it
                    // onto the day that caused the pause.
                    lCurrentDate = aModel.LastStateDate.Value;
                }

                // Visits each day up to and including the date of To.
                while (lCurrentDate.Date < aModel.To.AddDays(1))
                {
                    lCurrentDate = lCurrentDate.AddDays(1);
                    lFrom = lFrom.AddDays(1);
                    lOffset++;

                    // lOffset continues from aModel.Counter, and on reaching 7 it adds a further
                    // week. Counting From as day 0 with Counter 0, days 0–5, 13–19 and 27–33 are
                    // visited, while 6–12 and 20–26 are passed over.
                    if (aModel.Weekly && lOffset == 7)
                    {
                        lCurrentDate = lCurrentDate.AddDays(7);
                        lFrom = lFrom.AddDays(7);
                        lOffset = 0;

                        if (lCurrentDate > aModel.To)
                        {
                            break;
                        }
                    }

                    // Storing the offset lets a resumed call continue the weekly count where the
                    // pause left it.
                    aModel.Counter = lOffset;

                    // DayOfWeek converts Sunday to 0 through Saturday to 6; a day is booked only
                    // if the model has a matching key with a true value.
                    var lDayOfWeek = Convert.ToInt16(lCurrentDate.DayOfWeek);
                    if (!aModel.DayOfWeek.Any(x => Convert.ToInt16(x.Key) == lDayOfWeek && Convert.ToBoolean(x.Value)))
                    {
                        continue;
                    }

                    // Days past the date of To are not booked, even when the loop has advanced
                    // beyond it.
                    if (lCurrentDate.Date >= aModel.To.AddDays(1))
                    {
                        continue;
                    }

                    int? lCalId;
                    // Looks up the item by employee only when the item has an employee, its group
                    // lists employees and the model asks for that filter; otherwise it matches by
                    // description, start time and room.
                    if (lCalendarItem.HasEmployee &&
                        lCalendarItem.CalendarGroup.Employees.Count > 0 &&
                        aModel.HasEmployeeFilter)
                    {
                        using (var lConnection = ConnectedUser.GetConnection())
                        {
                            lCalId = DLCalendarItems.GetCalIdByDescriptionEmpId(lConnection, lCalendarItem.Description, lCurrentDate.AddHours(lCalendarItem.StartTime.Hour).AddMinutes(lCalendarItem.StartTime.Minute), lCalendarItem.EmployeeId);
                        }
                    }
                    else
                    {
                        // fix for getting recurring/series into into a calendaritem which starts at the same time and has the same description/title
                        // these might be multiple, only the one with the most reservations of a these should be taken
                        using (var lConnection = ConnectedUser.GetConnection())
                        {
                            // Convert.ToInt32 turns a null lookup result into 0, which the next
                            // check treats as "no item that day".
                            lCalId = Convert.ToInt32(DLCalendarItems.GetMaxCalIdByDescription(lConnection, lCalendarItem.Description, lCurrentDate.AddHours(Convert.ToDouble(lCalendarItem.StartTime.Hour)).AddMinutes(Convert.ToDouble(lCalendarItem.StartTime.Minute)), lCalendarItem.RoomId));
                        }
                    }

                    // A day without a matching calendar item is skipped and counts neither as
                    // added nor as not added.
                    if (!lCalId.HasValue || lCalId.Value == 0)
                    {
                        continue;
                    }

                    var lCalendarItemExisting = new CalendarItem(ConnectedUser, lCalId.Value, 0);
                    using (var lAdapter = ConnectedUser.TableAdapters.MemberSetTableAdapter)
                    {
                        // lSold is the item's current total booked count, used in both capacity
                        // checks below.
                        lSold = Convert.ToInt32(lAdapter.CountReservations(lCalId.Value));

                        // The already-booked question is asked only when there is room and no
                        // prompt is pending.
                        if (lCalendarItemExisting.MaxReservations >= lSold + aModel.Quantity && string.IsNullOrEmpty(aModel.PromptState))
                        {
                            int? lCountMembers = (int?)lAdapter.SumReservations(lMember.MemberId, lCalId.Value);
                            if (lCountMembers.HasValue && lCountMembers.Value > 0)
                            {
                                aModel.PromptConfirmation = "";
                                aModel.PromptState = "AlreadyBooked";
                                // Storing the previous day and Counter minus one means the resumed
                                // loop's increments land on this same day and offset: a pause on
                                // day D at offset 4 stores D-1 and 3.
                                aModel.LastStateDate = lCurrentDate.AddDays(-1);
                                aModel.Counter = aModel.Counter - 1;

                                lReturnModel.StatusCode = "CONFIRMATION";
                                lReturnModel.Message = lCurrentDate.AddHours(lCalendarItem.StartTime.Hour).AddMinutes(lCalendarItem.StartTime.Minute).ToString();
                                lReturnModel.Response = aModel;
                                return lReturnModel;
                            }
                        }

                        if (aModel.PromptState == "AlreadyBooked")
                        {
                            aModel.PromptState = "";
                            aModel.LastStateDate = null;
                            // An answer of "0" skips this day and counts it as not added; any
                            // other answer goes on to book it.
                            if (aModel.PromptConfirmation == "0")
                            {
                                aModel.PromptConfirmation = "";
                                aModel.CounterNo += 1;
                                continue;
                            }
                            aModel.PromptConfirmation = "";
                        }

                        if (lCalendarItemExisting.MaxReservations >= lSold + aModel.Quantity)
                        {
                            // HasAskSubstract becomes true only on a "1" answer, so after a "no"
                            // the visit question is asked again on the next bookable day.
                            if (!aModel.HasAskSubstract && string.IsNullOrEmpty(aModel.PromptState))
                            {
                                // Only members with a visit-based subscription
                                // (Credits / Reservations) get the substract prompt. Points-subscribed members
                                // never consume visits and prompting them would substract >0 visits.
                                if ((lMember.VisitsLimited == TurnCardType.Credits || lMember.VisitsLimited == TurnCardType.Reservations) &&
                                    lCalendarItemExisting.CalendarGroup.SubstractVisitImmediate)
                                {
                                    aModel.PromptConfirmation = "";
                                    aModel.PromptState = "SubstractVisit";
                                    aModel.LastStateDate = lCurrentDate.AddDays(-1);
                                    aModel.Counter = aModel.Counter - 1;

                                    lReturnModel.StatusCode = "CONFIRMATION";
                                    lReturnModel.Message = lMember.FullName + ":" + Environment.NewLine +
                                                          lMember.CheckInMessage + Environment.NewLine +
                                                          Translate("lblSubstractVisitImmediate") + Translate("msgWarning");
                                    lReturnModel.Response = aModel;
                                    return lReturnModel;
                                }
                            }

                            if (aModel.PromptState == "SubstractVisit")
                            {
                                // The answer is turned into flags and the prompt state is cleared,
                                // so the later steps book the day as usual.
                                aModel.HasSubstractVisit = aModel.PromptConfirmation == "1";
                                aModel.HasAskSubstract = aModel.PromptConfirmation == "1";
                                aModel.PromptState = "";
                                aModel.LastStateDate = null;
                                aModel.PromptConfirmation = "";
                            }

                            if (aModel.HasSubstractVisit)
                            {
                                // With visit subtraction, the booking goes through the member's
                                // own Add with quantity 1; any non-zero ReturnCode stops the whole
                                // run, and days already booked stay booked.
                                if (lMember.Reservations.Add(
                                        lCalId.Value,
                                        1,
                                        LogType.Manual,
                                        aModel.LoggedOnEmployee.FullName,
                                        false).ReturnCode != 0)
                                {
                                    lReturnModel.StatusCode = "WARNING";
                                    lReturnModel.Message = lMember.FullName + ":" + Environment.NewLine +
                                                          lMember.CheckInMessage + Environment.NewLine +
                                                          Translate("lblSubstractVisitImmediate") + Translate("msgWarning");
                                    return lReturnModel;
                                }
                            }
                            else
                            {
                                // Without subtraction, the row is inserted directly with the
                                // model's Quantity and log type 0, then the same automation event
                                // as Add is raised.
                                lAdapter.InsertReservation(DateTime.Now, lMember.MemberId, lMember.FullName, aModel.Quantity, lCalId.Value, 0, false, 0, null, null, null, null, null, aModel.LoggedOnEmployee.FullName, Translate("lbladdedmanually", aModel.LoggedOnEmployee.LanguageId, aModel.LoggedOnEmployee.FullName, "", "", ""));
                                AutomationReservationEvents.BookedLatest(ConnectedUser, lMember.MemberId, lCalId.Value);
                            }

                            lCounterOk++;
                            aModel.CounterOk = lCounterOk;
                            continue;
                        }

                        // A full item gets a waiting-list entry only when it allows more than two
                        // reservations; either way the day counts as not added.
                        if (lCalendarItemExisting.MaxReservations > 2)
                        {
                            using (var lAdapterWaiting = ConnectedUser.TableAdapters.MemberSetWaitTableAdapter)
                            {
                                lAdapterWaiting.InsertSet(DateTime.Now, lMember.MemberId, lMember.FullName, aModel.Quantity, lCalId.Value, 0, "", null);
                            }
                        }
                        lCounterNo++;
                        aModel.CounterNo = lCounterNo;
                    }
                }

                // Runs once after the loop, with the original calendar item rather than any of the
                // items booked.
                lMember.CheckIn(true, 0, null, null, lCalendarItem, true);

                lReturnModel.StatusCode = "OK";
                // The summary text depends on the original item having more than two places and
                // its group's WaitingListMember flag.
                if (lCalendarItem.MaxReservations > 2 && lCalendarItem.CalendarGroup.WaitingListMember)
                {
                    lReturnModel.Message = Translate("msgResAdded", ConnectedUser.CultureId, lCounterOk.ToString(), lCalendarItem.Description, "", "") + " \n " + Translate("msgResNotAdded", ConnectedUser.CultureId, lCounterNo.ToString(), "", "", "") + "," + lMember.FullName;
                }
                else
                {
                    lReturnModel.Message = Translate("msgResAdded", ConnectedUser.CultureId, lCounterOk.ToString(), lCalendarItem.Description, "", "") + " \n " + Translate("msgResNotAddedNoWait", ConnectedUser.CultureId, lCounterNo.ToString(), "", "", "") + "," + lMember.FullName;
                }
            }

            return lReturnModel;
        }

        /// <summary>
        /// Books every selected day in one pass without prompts. It reports progress through the
        /// optional callback and stops early when the token is cancelled. The message holds one
        /// numbered line per day that had a calendar item.
        /// </summary>
        public ReturnModel RepeatNew(ReservationRecurrencePostModel aModel, Action<int> progress = null, System.Threading.CancellationToken token = default)
        {
            var lReturnModel = new ReturnModel();

            int lCounterOk = aModel.CounterOk;
            int lCounterNo = aModel.CounterNo;
            var lFrom = aModel.From;
            var lCalendarItem = new CalendarItem(ConnectedUser, aModel.CalendarItemId, 0);
            int lSold;
            int lOffset = aModel.Counter;
            using (var lMember = new Member(ConnectedUser, aModel.MemberId, true))
            {
                var lIndex = 1;

                if (aModel.To > MaxRepeatUntil(aModel.From))
                {
                    aModel.To = MaxRepeatUntil(aModel.From);
                }

                var lCurrentDate = DateTime.Now;
                // This overwrites the DateTime.Now value above: the walk starts one day before
                // From, as in Repeat's first call.
                lCurrentDate = aModel.From.Date.AddDays(-1);
                if (Convert.ToInt32(aModel.To.Subtract(lCurrentDate).TotalDays) < 0)
                {
                    lReturnModel.ReturnCode = ReturnCodes.Error;
                    lReturnModel.Message = "To date should be greater than from date.";

                    return lReturnModel;
                }

                // totalCount is the number of days from the day before From to To; with To nine
                // days after From's midnight, it is 10.
                var totalCount = Convert.ToInt32(aModel.To.Subtract(lCurrentDate).TotalDays);

                while (lCurrentDate.Date < aModel.To.AddDays(1))
                {
                    // On cancellation the result is still Success, and bookings made so far
                    // remain.
                    if (token.IsCancellationRequested)
                    {
                        lReturnModel.ReturnCode = ReturnCodes.Success;
                        lReturnModel.Message += "Operation cancelled.";
                        return lReturnModel;
                    }

                    lCurrentDate = lCurrentDate.AddDays(1);
                    lFrom = lFrom.AddDays(1);
                    lOffset++;

                    if (aModel.Weekly && lOffset == 7)
                    {
                        lCurrentDate = lCurrentDate.AddDays(7);
                        lFrom = lFrom.AddDays(7);
                        lOffset = 0;

                        if (lCurrentDate > aModel.To)
                        {
                            break;
                        }
                    }

                    aModel.Counter = lOffset;
                    // The callback receives the raw offset rather than a percentage; in weekly
                    // mode the offset resets to 0, so reported values start again.
                    if (lOffset <= totalCount)
                    {
                        progress?.Invoke(lOffset);
                    }

                    var lDayOfWeek = Convert.ToInt16(lCurrentDate.DayOfWeek);
                    if (!aModel.DayOfWeek.Any(x => Convert.ToInt16(x.Key) == lDayOfWeek && Convert.ToBoolean(x.Value)))
                    {
                        continue;
                    }

                    if (lCurrentDate.Date >= aModel.To.AddDays(1))
                    {
                        continue;
                    }

                    int? lCalId;
                    if (lCalendarItem.HasEmployee &&
                        lCalendarItem.CalendarGroup.Employees.Count > 0 &&
                        aModel.HasEmployeeFilter)
                    {
                        using (var lConnection = ConnectedUser.GetConnection())
                        {
                            lCalId = DLCalendarItems.GetCalIdByDescriptionEmpId(lConnection, lCalendarItem.Description, lCurrentDate.AddHours(lCalendarItem.StartTime.Hour).AddMinutes(lCalendarItem.StartTime.Minute), lCalendarItem.EmployeeId);
                        }
                    }
                    else
                    {
                        // fix for getting recurring/series into into a calendaritem which starts at the same time and has the same description/title
                        // these might be multiple, only the one with the most reservations of a these should be taken
                        using (var lConnection = ConnectedUser.GetConnection())
                        {
                            lCalId = Convert.ToInt32(DLCalendarItems.GetMaxCalIdByDescription(lConnection, lCalendarItem.Description, lCurrentDate.AddHours(Convert.ToDouble(lCalendarItem.StartTime.Hour)).AddMinutes(Convert.ToDouble(lCalendarItem.StartTime.Minute)), lCalendarItem.RoomId));
                        }
                    }

                    if (!lCalId.HasValue || lCalId.Value == 0)
                    {
                        continue;
                    }

                    var lCalendarItemExisting = new CalendarItem(ConnectedUser, lCalId.Value, 0);
                    using (var lAdapter = ConnectedUser.TableAdapters.MemberSetTableAdapter)
                    {
                        lSold = Convert.ToInt32(lAdapter.CountReservations(lCalId.Value));

                        // A day where the member already holds reservations gets an "Allready
                        // booked" line and no new booking.
                        int? lCountMembers = (int?)lAdapter.SumReservations(lMember.MemberId, lCalId.Value);
                        if (lCountMembers.HasValue && lCountMembers.Value > 0)
                        {
                            lReturnModel.Message += $"{lIndex}. {lCalendarItemExisting.StartTimeString(ConnectedUser.CultureId)}: Allready booked\n";
                        }
                        else if (!lCalendarItemExisting.CalendarGroup.WaitingListMember ||
                            lCalendarItem.MaxReservations <= 2 ||
                            lCalendarItemExisting.MaxReservations >= lSold + aModel.Quantity)
                        {
                            // The quantity is always 1 here, whatever aModel.Quantity holds, and
                            // the found item is passed along with the id.
                            ReturnModel reservationResult = lMember.Reservations.Add(lCalId.Value, 1, LogType.Manual, aModel.LoggedOnEmployee.FullName, false, lCalendarItemExisting);
                            lReturnModel.Message += $"{lIndex}. {lCalendarItemExisting.StartTimeString(ConnectedUser.CultureId)}: {reservationResult.Message}\n";
                        }
                        else
                        {
                            ReturnModel waitListResult = lMember.Reservations.AddWaitingList(lCalId.Value, LogType.Manual);
                            lReturnModel.Message += $"{lIndex}. {lCalendarItemExisting.StartTimeString(ConnectedUser.CultureId)}: {waitListResult.Message}\n";
                            // Waiting-list placements are the only days counted in lCounterNo.
                            lCounterNo++;
                        }

                        // lIndex numbers only days that had a calendar item, so it stays 1 when
                        // none did.
                        lIndex += 1;
                    }
                }

                lReturnModel.ReturnCode = ReturnCodes.Success;
                // When no calendar item was found on any day, the message is replaced by the "0
                // added" text.
                if (lIndex == 1)
                {
                    lReturnModel.Message = Translate("msgResAdded", ConnectedUser.CultureId, "0", lCalendarItem.Description, "", "");
                }
                if (lCounterNo > 0)
                {
                    lReturnModel.Message += Translate("msgResNotAdded", ConnectedUser.CultureId, lCounterNo.ToString(), "", "", "");
                }
            }

            return lReturnModel;
        }

        /// <summary>
        /// Returns an empty string when no reservation would give visits back; otherwise a question
        /// in the single or multiple form, with plurals resolved for the total number of visits.
        /// </summary>
        public string DeleteReturnVisitsQuestion(IEnumerable<Reservation> aReservations, string aLanguageId)
        {
            var lReturnable = aReservations.Where(r => r.VisitsReturnableOnDelete > 0).ToList();
            if (lReturnable.Count == 0)
            {
                return string.Empty;
            }

            // Reservations that return 1, 2 and 0 visits give two returnable reservations and a
            // total of 3, so the multiple form is used.
            var lTotalVisits = lReturnable.Sum(r => r.VisitsReturnableOnDelete);
            string lResult;
            if (lReturnable.Count == 1)
            {
                var lOneReservation = lReturnable[0];
                // In this custom format, "/" is replaced by the current culture's date separator.
                var lWhen = lOneReservation.Description + " " + lOneReservation.StartTime.ToString("dd/MM/yyyy H:mm");
                lResult = Translate("msgDeleteReturnVisitsOne", aLanguageId, lOneReservation.FullName, lTotalVisits.ToString(), lWhen, "");
                // When Translate yields nothing, a built-in text with the same placeholders is
                // used instead.
                if (string.IsNullOrEmpty(lResult))
                {
                    lResult = $"{lOneReservation.FullName} gebruikte {lTotalVisits} beurt(en) voor {lWhen}. Wil je die teruggeven aan het abonnement waarmee geboekt werd?";
                }
            }
            else
            {
                lResult = Translate("msgDeleteReturnVisitsMany", aLanguageId, lReturnable.Count.ToString(), lTotalVisits.ToString(), "", "");
                if (string.IsNullOrEmpty(lResult))
                {
                    lResult = $"{lReturnable.Count} van deze reservaties gebruikten samen {lTotalVisits} beurt(en). Wil je die teruggeven aan het abonnement waarmee telkens geboekt werd?";
                }
            }
            return ClubUtilities.ResolvePlural(lResult, lTotalVisits);
        }

        /// <summary>
        /// Collects this member's reservations on each day the recurrence covers, using the same
        /// day walk as Repeat with the weekly offset starting at 0 and no three-year clamp. Returns
        /// null when To lies before the day before From. Cancelled rows are not filtered out.
        /// </summary>
        public List<Reservation> GetRecurrenceReservations(ReservationRecurrencePostModel aModel)
        {
            var lResult = new List<Reservation>();

            var lCurrentDate = aModel.From.Date.AddDays(-1);
            if (Convert.ToInt32(aModel.To.Subtract(lCurrentDate).TotalDays) < 0)
            {
                return null;
            }

            var lFrom = aModel.From;
            var lCalendarItem = new CalendarItem(ConnectedUser, aModel.CalendarItemId, 0);
            var lSetId = lCalendarItem.SetId;
            int lOffset = 0;
            using (var lAdapterCalendar = ConnectedUser.TableAdapters.CalendarTableAdapter)
            using (var lAdapterMemberSet = ConnectedUser.TableAdapters.MemberSetTableAdapter)
            {
                while (lCurrentDate < aModel.To.AddDays(1))
                {
                    lCurrentDate = lCurrentDate.AddDays(1);
                    lFrom = lFrom.AddDays(1);
                    lOffset++;

                    if (aModel.Weekly && lOffset == 7)
                    {
                        lCurrentDate = lCurrentDate.AddDays(7);
                        lFrom = lFrom.AddDays(7);
                        lOffset = 0;

                        if (lCurrentDate > aModel.To)
                        {
                            break;
                        }
                    }

                    var lDayOfWeek = Convert.ToInt16(lCurrentDate.DayOfWeek);
                    if (!aModel.DayOfWeek.Where(x => Convert.ToInt16(x.Key) == lDayOfWeek).Any(x => Convert.ToBoolean(x.Value)))
                    {
                        continue;
                    }

                    if (lCurrentDate >= aModel.To.AddDays(1))
                    {
                        continue;
                    }

                    var lStartDate = lCurrentDate;

                    var lTableCurrentCalendar = new DLPlanner.STCALENDARDataTable();
                    // A SetId other than string.Empty selects the lookup by set id, day and room;
                    // otherwise the item is matched by description, start time and room.
                    if (lSetId != string.Empty)
                    {
                        lAdapterCalendar.GetCalIdBySetIdAndDate(lTableCurrentCalendar, lSetId, lStartDate.Date, lCalendarItem.RoomId);
                    }
                    else
                    {
                        lAdapterCalendar.GetCalIdByDescription(lTableCurrentCalendar, lCalendarItem.Description, lCurrentDate.AddHours(lCalendarItem.StartTime.Hour).AddMinutes(lCalendarItem.StartTime.Minute), lCalendarItem.RoomId);
                    }

                    // Every matching calendar item that day is scanned, and each reservation of
                    // the member on any of them is added.
                    foreach (DLPlanner.STCALENDARRow lRowCalendar in lTableCurrentCalendar)
                    {
                        DLMember.STMEMBERSETDataTable lTableMemberSet = new DLMember.STMEMBERSETDataTable();
                        lAdapterMemberSet.FillByCalId(lTableMemberSet, lRowCalendar.cal_id);
                        foreach (DLMember.STMEMBERSETRow lRowMemberSet in lTableMemberSet.Rows)
                        {
                            if (lRowMemberSet.member_id == aModel.MemberId)
                            {
                                lResult.Add(new Reservation(ConnectedUser, lRowMemberSet, null));
                            }
                        }
                    }
                }

            }
            return lResult;
        }

        /// <summary>
        /// Deletes each reservation from GetRecurrenceReservations one by one; a null list becomes
        /// an error result.
        /// </summary>
        public ReturnModel DeleteAllRecurrenceReservations(ReservationRecurrencePostModel aModel, string aDeletedBy, ReservationDeleteSource aSource, bool aReturnVisits)
        {
            var lReservations = GetRecurrenceReservations(aModel);
            if (lReservations == null)
            {
                return new ReturnModel("To date should be greater then from date.", ReturnCodes.Error);
            }
            foreach (var lReservation in lReservations)
            {
                // Each Delete's outcome is not inspected, so the result is "Deleted" with Success
                // unless an exception escapes.
                lReservation.Delete(aDeletedBy, aSource, aReturnVisits);
            }
            return new ReturnModel("Deleted", ReturnCodes.Success);
        }
    }
}
