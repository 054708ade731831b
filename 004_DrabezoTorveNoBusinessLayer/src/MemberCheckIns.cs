/*
 * Loads member check-in log rows for a connected user, turns them into MemberCheckIn objects, and
 * answers reporting and dashboard questions about them. The date-range constructors fill a typed
 * STMEMBERLOG table through a table adapter, and ReList copies its rows into the inherited Items
 * list, which SubscriptionTypeIdsByPaySequence later reads. Most other methods do not use that
 * list. They build SQL, either as a WHERE clause handed to DLMemberCheckinSearch or as direct
 * SqlClient commands, and return lists, dictionaries or ExpandoObjects whose Data holds chart
 * JSON. The chart methods mostly reuse GetDataByQuery and bucket rows in memory, while
 * CountDistinctCheckedInMembers, StatsAtPoints and CheckOutShare aggregate on the server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Dynamic;
using Microsoft.CSharp.RuntimeBinder;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Drabezo.TorveNo.BusinessLayer.API.Models;
using SqlClient = Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Summary description for MemberCheckIns.
    /// </summary>
    public class MemberCheckIns : BaseEnumerable<MemberCheckIn>
    {
        #region GetData

        /// <summary>
        /// Typed table last loaded by a date-range constructor; it stays null when only the
        /// one-argument constructor ran, and ReList then leaves Items empty.
        /// </summary>
        private DLMember.STMEMBERLOGDataTable _data;
        public DLMember.STMEMBERLOGDataTable GetData
        {
            get { return _data; }
        }
        #endregion GetData

        #region Constructor

        /// <summary>
        /// Creates an empty collection: no query runs, _data stays null and Items is not filled.
        /// </summary>
        public MemberCheckIns(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
        }

        /// <summary>
        /// The adapter query is keyed on memberId and the two visit dates. ReList runs right after
        /// the fill, so Items matches _data as soon as the constructor returns.
        /// </summary>
        public MemberCheckIns(ConnectedUser aConnectedUser, DateTime visitFrom, DateTime visitTo, int ownerId, int memberId)
            : base(aConnectedUser)
        {
            // The adapter is disposed when the block ends; the filled table stays referenced by
            // _data.
            using (STMEMBERLOGTableAdapter lTA = TableAdapters.MemberLogTableAdapter)
            {
                _data = lTA.GetDataByMemberId(visitFrom, visitTo, memberId);
                ReList();
            }
        }
        /// <summary>
        /// Loads check-ins by owner and visit date range.
        /// </summary>
        public MemberCheckIns(ConnectedUser aConnectedUser, DateTime visitFrom, DateTime visitTo, int ownerId)
            : base(aConnectedUser)
        {
            using (STMEMBERLOGTableAdapter lTA = TableAdapters.MemberLogTableAdapter)
            {
                // Same fill-then-ReList sequence as the member constructor, keyed on the owner id
                // instead of a member.
                _data = lTA.GetDataByDateClub(visitFrom, visitTo, ownerId);
                ReList();
            }
        }

        /// <summary>
        /// Maps pay_sequence to sub_id for the loaded visits with one keyed query per chunk;
        /// chunks keep the parameter count under SQL Server's 2100 limit. Visits without a
        /// payment are absent from the result.
        /// </summary>
        public Dictionary<int, int> SubscriptionTypeIdsByPaySequence()
        {
            // Pay sequences with no STMEMBERPAY row never get a key, so callers should look values
            // up with TryGetValue rather than the indexer.
            Dictionary<int, int> lSubIdsByPaySequence = new Dictionary<int, int>();

            // Only positive, distinct pay sequences are queried; zero and negative values are
            // dropped, and an empty list returns an empty dictionary without opening a connection.
            List<int> lPaySequences = Items.Select(c => c.PaySequence).Where(s => s > 0).Distinct().ToList();
            if (lPaySequences.Count == 0)
                return lSubIdsByPaySequence;

            // With 2500 distinct sequences the loop runs three commands of 1000, 1000 and 500
            // parameters, each below the parameter cap.
            const int lChunkSize = 1000;

            using (SqlClient.SqlConnection lSqlConnection = ConnectedUser.GetConnection())
            {
                for (int lOffset = 0; lOffset < lPaySequences.Count; lOffset += lChunkSize)
                {
                    List<int> lChunk = lPaySequences.Skip(lOffset).Take(lChunkSize).ToList();
                    // Parameter names restart at @p0 in each chunk, which works because each chunk
                    // has its own command; the IN list holds only these names, never the values.
                    List<string> lParameterNames = lChunk.Select((s, i) => "@p" + i).ToList();

                    using (SqlClient.SqlCommand lSqlCmm = new SqlClient.SqlCommand(
                        "SELECT pay_sequence, sub_id FROM Member.STMEMBERPAY WITH (NOLOCK) " +
                        "WHERE pay_sequence IN (" + string.Join(",", lParameterNames) + ")", lSqlConnection))
                    {
                        lSqlCmm.CommandTimeout = 90;

                        for (int lIndex = 0; lIndex < lChunk.Count; lIndex++)
                            lSqlCmm.Parameters.AddWithValue(lParameterNames[lIndex], lChunk[lIndex]);

                        using (SqlClient.SqlDataReader lSqlReader = lSqlCmm.ExecuteReader())
                        {
                            // Should a pay_sequence come back more than once, the last row read
                            // wins, since the indexer overwrites.
                            while (lSqlReader.Read())
                                lSubIdsByPaySequence[lSqlReader.GetInt32(0)] = lSqlReader.GetInt32(1);
                        }
                    }
                }
            }

            return lSubIdsByPaySequence;
        }

        #endregion Constructor

        #region BL Methods
        /// <summary>
        /// Clearing and refilling happen under one hold of Lock, so code that also locks on it sees
        /// either the old list or the complete new one; a repeat call replaces rather than appends.
        /// </summary>
        private void ReList()
        {
            lock (Lock)
            {
                Items.Clear();
                if (_data == null) return;
                foreach (DLMember.STMEMBERLOGRow lRow in _data.Rows)
                {
                    Items.Add(new MemberCheckIn(ConnectedUser, lRow));
                }
            }
        }

        /// <summary>
        /// Recent scans at the given points since aSince, newest first, at most aMax of them.
        /// </summary>
        public List<MemberCheckIn> GetRecentAtPoints(IEnumerable<int> aPointIds, DateTime aSince, int aMax = 50)
        {
            // Point ids are ints, so the joined text pasted into the SQL holds only digits and
            // commas; non-positive ids and duplicates are removed, and a null sequence acts as
            // empty.
            string lPointFilter = string.Join(",", (aPointIds ?? Array.Empty<int>()).Where(p => p > 0).Distinct());
            // An empty point list or a non-positive aMax returns an empty list without touching
            // the database.
            if (lPointFilter.Length == 0 || aMax <= 0)
                return new List<MemberCheckIn>();

            DLMemberCheckinSearch lSearch = new DLMemberCheckinSearch(ConnectedUser.ConnectionString);
            // The inner TOP {1} subquery picks the aMax newest sequence numbers across the points,
            // ordered by visit_date then sequence_no descending, and the outer filter keeps only
            // rows with those numbers. visit_day >= @start appears in both parts so each is
            // limited to the same days; with aMax = 50 at most 50 rows come back.
            string lOrderSql = string.Format(
                "WHERE a.visit_day >= @start AND a.checkin_point_id IN ({0}) " +
                "AND a.sequence_no IN (SELECT TOP {1} l.sequence_no FROM Member.STMEMBERLOG l WITH (NOLOCK) ",
                lPointFilter, aMax) +
                "WHERE l.visit_day >= @start AND l.checkin_point_id IN (" + lPointFilter + ") " +
                "ORDER BY l.visit_date DESC, l.sequence_no DESC)";

            // Both date parameters get the day of aSince; only @start is referenced by this
            // clause.
            lSearch.AddDateParameters(aSince.Date, aSince.Date);
            DLMember.STMEMBERLOGDataTable lDataTable = new DLMember.STMEMBERLOGDataTable();
            // aMax is also passed to FillByParms as the row limit.
            lSearch.FillByParms(lOrderSql, lDataTable, aMax);

            // Rows are sorted again in memory because the IN filter gives the chosen rows no order
            // of its own: newest visit first, with ties broken by the higher sequence number.
            return lDataTable.Rows.Cast<DLMember.STMEMBERLOGRow>()
                .OrderByDescending(r => r.visit_date).ThenByDescending(r => r.sequence_no)
                .Select(r => new MemberCheckIn(ConnectedUser, r))
                .ToList();
        }

        /// <summary>
        /// Same point filter as above, answered as two scalars per point: when the newest scan
        /// was, and how many full visits it has today.
        /// </summary>
        public Dictionary<int, (DateTime LastScan, int Today)> StatsAtPoints(IEnumerable<int> aPointIds, DateTime aSince, DateTime aToday)
        {
            // Points with no log rows since aSince are missing from the result rather than mapped
            // to a zero pair.
            Dictionary<int, (DateTime, int)> lResult = new Dictionary<int, (DateTime, int)>();

            // Same sanitised point list as GetRecentAtPoints; an empty list returns the empty
            // dictionary.
            string lPointFilter = string.Join(",", (aPointIds ?? Array.Empty<int>()).Where(p => p > 0).Distinct());
            if (lPointFilter.Length == 0)
                return lResult;

            // One grouped query per call. MAX(visit_date) is the latest scan since aSince, and the
            // CASE counts only rows on aToday whose status passes VisitFilterSql, so a point
            // scanned yesterday but not today yields yesterday's time and 0.
            using (SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlClient.SqlCommand lCommand = new SqlClient.SqlCommand(
                "SELECT checkin_point_id, MAX(visit_date), " +
                "SUM(CASE WHEN visit_day = @today AND " + CheckInResultTypeExtensions.VisitFilterSql("checkin_status") + " THEN 1 ELSE 0 END) " +
                "FROM Member.STMEMBERLOG WITH (NOLOCK) " +
                "WHERE visit_day >= @since AND checkin_point_id IN (" + lPointFilter + ") " +
                "GROUP BY checkin_point_id", lConnection))
            {
                lCommand.CommandTimeout = 30;
                // Both parameters are typed as date and truncated with .Date, so the time parts of
                // the arguments never shift the visit_day comparisons.
                lCommand.Parameters.Add("@since", SqlDbType.Date).Value = aSince.Date;
                lCommand.Parameters.Add("@today", SqlDbType.Date).Value = aToday.Date;

                using (SqlClient.SqlDataReader lReader = lCommand.ExecuteReader())
                    while (lReader.Read())
                        lResult[lReader.GetInt32(0)] = (lReader.GetDateTime(1), lReader.IsDBNull(2) ? 0 : lReader.GetInt32(2));
            }

            return lResult;
        }

        /// <summary>
        /// Builds a WHERE clause from the date mode, club list and filters, lets
        /// DLMemberCheckinSearch run it with at most aMaxRecords rows, and returns MemberCheckIn
        /// objects sorted by sequence_no descending. The chart methods call it with only dates and
        /// a club, which gives the plain inclusive date range.
        /// </summary>
        public List<MemberCheckIn> GetDataByQuery(DateTime aVisitFrom, DateTime aVisitTo, string aClub, List<FilterKeyValueOperator> aFilters, string aSearchType = null, string cmbTimeOperator = null, int aMaxRecords = 250000)
        {
            DLMemberCheckinSearch lSearch = new DLMemberCheckinSearch(ConnectedUser.ConnectionString);

            string lOrderSql = $"WHERE ";

            if (!String.IsNullOrEmpty(aSearchType))
            {
                // BETWEEN and MONTHLY both give an inclusive day range, = matches the day of
                // @start, and < or >= is inserted verbatim as the operator against @start.
                // CONVERT(date, ...) makes every mode ignore the time part of visit_date.
                if (aSearchType == "BETWEEN" || aSearchType == "MONTHLY")
                    lOrderSql += $"  CONVERT(date, a.visit_date) >= @start and CONVERT(date, a.visit_date) <= @stop ";
                else if (aSearchType == "=")
                    lOrderSql += $"  CONVERT(date, a.visit_date) = @start ";
                else if (aSearchType == "<" || aSearchType == ">=")
                    lOrderSql += $"  CONVERT(date, a.visit_date)  " + aSearchType + " @start";
            }
            else
                lOrderSql += $" CONVERT(date, a.visit_date) >= @start and CONVERT(date, a.visit_date) <= @stop";

            // @start and @stop are always both added, from the date parts of aVisitFrom and
            // aVisitTo, even when the chosen mode names only @start.
            lSearch.AddDateParameters(aVisitFrom.Date, aVisitTo.Date);

            // An empty club or "0" adds no owner filter, so every owner in the date range is
            // returned; any other text goes through ToIdList so only integer ids reach the IN
            // list.
            if (!String.IsNullOrEmpty(aClub) && aClub != "0")
                lOrderSql += $" AND a.owner_id in ({ToIdList(aClub)}) ";

            if (aFilters != null)
            {
                // COUNTCHECKIN is only remembered inside the loop and applied after it, so its
                // subquery can reuse every condition added so far; a later COUNTCHECKIN filter
                // replaces an earlier one.
                string lMemberCount = string.Empty;
                foreach (FilterKeyValueOperator lFilter in aFilters)
                {
                    // Numeric keys (MEMBERID, PARENTMEMBERID, DAYOFWEEK, COUNTCHECKIN) take effect
                    // only when IsNum accepts the value; otherwise that filter is silently
                    // skipped. Text keys are matched as contains patterns with single quotes
                    // doubled.
                    if (lFilter.Key == "MEMBERID" && IsNum(lFilter.GetFilterValueString))
                        lOrderSql += $" AND a.member_id " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                    else if (lFilter.Key == "PARENTMEMBERID" && IsNum(lFilter.GetFilterValueString))
                        lOrderSql += $" AND b.parent_member_id " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                    else if (lFilter.Key == "STATUS")
                        lOrderSql += " AND a.checkin_message " + GetWildcardOperator(lFilter) + " '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' ";
                    else if (lFilter.Key == "CHECKINPOINTNAME")
                        lOrderSql += " AND a.checkin_point_name " + GetWildcardOperator(lFilter) + " '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' ";
                    else if (lFilter.Key == "DAYOFWEEK" && IsNum(lFilter.GetFilterValueString))
                        lOrderSql += " AND datepart(dw, a.visit_day) " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                    else if (lFilter.Key == "CHECKINTIME")
                        lOrderSql += " AND a.visit_date - CAST(FLOOR(CAST(a.visit_date AS float)) AS datetime) " + lFilter.GetOperator + " '" + EscapeSqlLiteral(lFilter.GetFilterValueString) + "'";
                    else if (lFilter.Key == "NOSUBSCRIPTION")
                        lOrderSql += " AND checkin_status = 2 ";
                    else if (lFilter.Key == "VISITTIME")
                    {
                        // VISITTIME compares the time of day: subtracting midnight (the floor of
                        // the float cast) from visit_date leaves only the time, which is compared
                        // with the quoted value.
                        if (!String.IsNullOrEmpty(cmbTimeOperator))
                        {
                            // With the translated between operator, Value holds two
                            // comma-separated times, so "08:00,10:00" gives time >= 08:00 and time
                            // < 10:00. A value without a comma makes Split(',')[1] throw, and any
                            // other non-empty cmbTimeOperator adds no time condition.
                            if (cmbTimeOperator == Translate("lblbetween"))
                            {
                                lOrderSql += " AND visit_date - CAST(FLOOR(CAST(visit_date AS float)) AS datetime) >= '" + EscapeSqlLiteral(lFilter.Value.Split(',')[0]) + "'";
                                lOrderSql += " AND visit_date - CAST(FLOOR(CAST(visit_date AS float)) AS datetime) <  '" + EscapeSqlLiteral(lFilter.Value.Split(',')[1]) + "'";
                            }
                        }
                        else
                        {
                            lOrderSql += " AND visit_date - CAST(FLOOR(CAST(visit_date AS float)) AS datetime)  " + lFilter.GetOperator + " '" + EscapeSqlLiteral(lFilter.GetFilterValueString) + "'";
                        }
                    }
                    else if (lFilter.Key == "MemberName")
                        lOrderSql += " AND ((surname + ' ' + name COLLATE Latin1_General_CI_AI Like '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI) or (name + ' ' + surname COLLATE Latin1_General_CI_AI Like '%" + lFilter.GetFilterValueString.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI)) ";
                    else if (lFilter.Key == "COUNTCHECKIN" && IsNum(lFilter.GetFilterValueString))
                        lMemberCount = lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                }
                // The subquery counts rows per member under the same WHERE text built above. For
                // example, operator >= with value 3 keeps only members with at least three
                // matching check-ins.
                if (!string.IsNullOrEmpty(lMemberCount))
                    lOrderSql += " AND a.member_id in (select a.member_id from member.STMEMBERLOG a " + lOrderSql + " group by a.member_id having COUNT(*) " + lMemberCount + ")";
            }
            DLMember.STMEMBERLOGDataTable lDataTable = new DLMember.STMEMBERLOGDataTable();
            // aMaxRecords defaults to 250000 and is handed to FillByParms as the row limit.
            lSearch.FillByParms(lOrderSql, lDataTable, aMaxRecords);
            List<MemberCheckIn> lDTOList = new List<MemberCheckIn>();
            // DataTable.Select with an empty filter returns every row, here ordered by sequence_no
            // descending.
            foreach (DLMember.STMEMBERLOGRow lRow in lDataTable.Select("", "sequence_no DESC"))
            {
                lDTOList.Add(new MemberCheckIn(ConnectedUser, lRow));
            }
            return lDTOList;
        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as int, after trimming, so " 3, x,5"
        /// becomes "3,5". When nothing parses it returns NULL, and owner_id IN (NULL) matches no
        /// row.
        /// </summary>
        private static string ToIdList(string aIds)
        {
            string lIds = string.Join(",", aIds.Split(',').Select(s => s.Trim()).Where(s => int.TryParse(s, out _)));
            return lIds.Length == 0 ? "NULL" : lIds;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; a null stays
        /// null and concatenates as an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string aValue)
        {
            return aValue?.Replace("'", "''");
        }

        /// <summary>
        /// Fills Badge on already-loaded check-ins with one keyed query per chunk of 1000 check-ins.
        /// </summary>
        public void FillBadges(List<MemberCheckIn> aItems)
        {
            // Null or empty lists need no work, and lists above 5000 items are left without any
            // badges.
            if (aItems == null || aItems.Count == 0 || aItems.Count > 5000)
                return;

            try
            {
                // Items sharing an Id collapse to the first one, so only that instance receives a
                // badge; the Id is matched against sequence_no in the result rows.
                Dictionary<int, MemberCheckIn> lById = aItems.GroupBy(i => i.Id).ToDictionary(g => g.Key, g => g.First());

                using (SqlClient.SqlConnection lSqlConnection = ConnectedUser.GetConnection())
                {
                    // Pairs each item with its position and groups by position / 1000, so 2500
                    // items give chunks of 1000, 1000 and 500.
                    foreach (IGrouping<int, MemberCheckIn> lChunk in lById.Values.Select((item, n) => (item, n)).GroupBy(x => x.n / 1000, x => x.item))
                    {
                        // Each key is "memberId:id", and the keys are comma-joined into a single
                        // nvarchar(max) parameter that STRING_SPLIT unpacks on the server, keeping
                        // one parameter per chunk.
                        string lKeys = string.Join(",", lChunk.Select(i => i.MemberId + ":" + i.Id));

                        // The batch returns no rows when the badge column is absent, so badges
                        // stay unset. The inner statement is dynamic SQL so the column and the
                        // optional STMEMBERBADGE table are compiled only after their existence
                        // checks. When the badge table exists, its label replaces the raw barcode,
                        // falling back to the log's badge.
                        using (SqlClient.SqlCommand lSqlCmm = new SqlClient.SqlCommand(@"
IF COL_LENGTH('Member.STMEMBERLOG', 'badge') IS NOT NULL
BEGIN
    DECLARE @sql nvarchar(max) = N'DECLARE @k TABLE (member_id int NOT NULL, sequence_no int NOT NULL, PRIMARY KEY (member_id, sequence_no));
        INSERT INTO @k SELECT DISTINCT CAST(LEFT(value, CHARINDEX('':'', value) - 1) AS int), CAST(SUBSTRING(value, CHARINDEX('':'', value) + 1, 20) AS int)
        FROM STRING_SPLIT(@keys, '','') WHERE value <> '''';
        SELECT l.sequence_no, ' +
        CASE WHEN OBJECT_ID('Member.STMEMBERBADGE', 'U') IS NOT NULL
             THEN N'ISNULL(b.label, l.badge) FROM @k k JOIN Member.STMEMBERLOG l ON l.member_id = k.member_id AND l.sequence_no = k.sequence_no LEFT JOIN Member.STMEMBERBADGE b ON b.member_id = l.member_id AND b.barcode = l.badge'
             ELSE N'l.badge FROM @k k JOIN Member.STMEMBERLOG l ON l.member_id = k.member_id AND l.sequence_no = k.sequence_no' END +
        N' WHERE l.badge IS NOT NULL';
    EXEC sp_executesql @sql, N'@keys nvarchar(max)', @keys;
END", lSqlConnection))
                        {
                            lSqlCmm.CommandTimeout = 60;
                            lSqlCmm.Parameters.Add("@keys", SqlDbType.NVarChar, -1).Value = lKeys;

                            // Rows whose sequence number matches no loaded item, or whose badge is
                            // null, are ignored.
                            using (SqlClient.SqlDataReader lSqlReader = lSqlCmm.ExecuteReader())
                                while (lSqlReader.Read())
                                    if (lById.TryGetValue(lSqlReader.GetInt32(0), out var lItem) && !lSqlReader.IsDBNull(1))
                                        lItem.Badge = lSqlReader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                // Any failure is logged and not rethrown; badges set by chunks read before the
                // failure stay on the items.
                InsertLoggingError(lEx, "FillBadges", "");
            }
        }

        private static string GetWildcardOperator(FilterKeyValueOperator aFilter)
        {
            // NotEquals and NotLike map to not like; every other operator, equals included,
            // becomes like, which gives contains matching for STATUS and CHECKINPOINTNAME.
            return aFilter.Operator is FilterOperatorType.NotEquals or FilterOperatorType.NotLike ? "not like" : "like";
        }

        // Wrapper method: based on the filter, returns graph data
        public object GetCheckinGraphAnalyticData(DateTime fromDate, DateTime toDate, string clubId, ChartDateFilterEnum filter, string ChartView = null)
        {
            // checkinsPerDay and labels grow in step, one entry per hour slot.
            var checkinsPerDay = new List<int>();
            var labels = new List<string>();

            // When fromDate equals DateTime.Today exactly, or ChartView is checkin_graph, the live
            // path runs: distinct members per hour of fromDate among successful check-ins, in 24
            // slots labelled 0 to 23. Otherwise the hourly totals come from the trends table.
            if (fromDate == DateTime.Today || ChartView == "checkin_graph")
            {
                var lData = GetSuccessfulCheckins(fromDate, toDate, clubId);

                if (lData != null)
                {
                    // Only check-ins dated fromDate count here, even when toDate spans more days.
                    var lTodaysData = lData.Where(x => x.CheckInTime.Date == fromDate.Date).ToList();

                    for (int TimeSlot = 0; TimeSlot < 24; TimeSlot++)
                    {
                        int lCheckinPerHour = 0;
                        if (lTodaysData is not null)
                            lCheckinPerHour = lTodaysData.Where(x => x.CheckInTime.Hour == TimeSlot).Select(r => r.MemberId).Distinct().Count();

                        checkinsPerDay.Add(lCheckinPerHour);
                        labels.Add(TimeSlot.ToString());
                    }
                }
            }
            else
            {
                // Each trends row adds 24 values, so three rows yield 72 points whose labels
                // repeat 0 to 23; a missing or null checkins_hour_N column counts as 0.
                using (STTRENDSTableAdapter lTA = TableAdapters.TrendsTableAdapter)
                {
                    // clubId must parse as an int here; a non-numeric string throws a
                    // FormatException.
                    DLGeneral.STTRENDSDataTable dataTable = lTA.GetDataByInterval(fromDate, toDate, Convert.ToInt32(clubId));

                    if (dataTable is not null)
                    {
                        foreach (DLGeneral.STTRENDSRow row in dataTable)
                        {
                            for (int i = 0; i < 24; i++)
                            {
                                int lCheckinPerHour = 0;
                                string lHourColumnName = $"checkins_hour_{i}";
                                if (row.Table.Columns.Contains(lHourColumnName) && !Convert.IsDBNull(row[lHourColumnName]))
                                    lCheckinPerHour = Convert.ToInt32(row[lHourColumnName]);

                                checkinsPerDay.Add(lCheckinPerHour);
                                labels.Add(i.ToString());
                            }
                        }
                    }
                }
            }            

            // Data for the chart

            dynamic lEmptyChartData = new ExpandoObject();

            // yAxisData is null when every slot is zero, and xAxisTitle carries the grand total.
            // The labels are serialized to a JSON string first and then embedded as a string
            // inside the outer JSON.
            bool isValid = checkinsPerDay.Sum() > 0;

            lEmptyChartData.Data = CommonHelper.SerializeObject(new { xAxisTitle = checkinsPerDay.Sum(), xAxisLabels = CommonHelper.SerializeObject(labels.ToArray(), false), yAxisData = isValid ? checkinsPerDay.ToArray() : null }, false);

            return lEmptyChartData;
        }

        // Wrapper method: based on the filter, returns graph data
        public object GetUniqueCheckinAnalyticData(DateTime fromDate, DateTime toDate, string clubId, ChartDateFilterEnum filter)
        {
            var checkinsPerDay = new List<int>();
            var labels = new List<string>();

            // Unique members: each period counts distinct member ids.
            if (filter == ChartDateFilterEnum.today)
            {
                // The today filter counts distinct members among fromDate's rows whose status is a
                // visit, as one value labelled with that date.
                var lData = GetDataByQuery(fromDate, toDate, clubId, null, null, null);

                if (lData is not null)
                {
                    var lTodaysData = lData.Where(x => x.CheckInTime.Date == fromDate.Date && x.Status.IsVisit()).ToList();

                    checkinsPerDay.Add(lTodaysData.Select(r => r.MemberId).Distinct().Count());
                    labels.Add(fromDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            else
            {
                // Every other filter builds date buckets with matching labels, then lets
                // CountDistinctCheckedInMembers count all buckets in one query.
                var lBuckets = new List<(DateTime From, DateTime To)>();

                if (filter == ChartDateFilterEnum.last7days)
                {
                    for (int count = 1; count <= 7; count++)
                    {
                        // fromDate is advanced before the first bucket, so the seven daily buckets
                        // run from fromDate+1 through fromDate+7.
                        fromDate = fromDate.AddDays(1);
                        lBuckets.Add((fromDate.Date, fromDate.Date));
                        labels.Add(fromDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                else if (filter == ChartDateFilterEnum.thismonth || filter == ChartDateFilterEnum.previousmonth)
                {
                    DateTime weekToDate = fromDate;
                    int totalDays = toDate.Subtract(fromDate).Days;
                    int weeks;

                    {
                        // The day difference is rounded up to whole weeks. From the 1st to the
                        // 30th the difference is 29, giving 4 + 1 = 5 buckets: 1-7, 8-14, 15-21,
                        // 22-28 and 29-30, the last clipped at toDate.
                        weeks = (totalDays / 7) + (totalDays % 7 > 0 ? 1 : 0);
                        for (int count = 1; count <= weeks; count++)
                        {
                            weekToDate = fromDate.AddDays(6);
                            if (weekToDate > toDate)
                                weekToDate = toDate;
                            lBuckets.Add((fromDate.Date, weekToDate.Date));
                            labels.Add(fromDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                            // The next bucket starts the day after this one ends.
                            fromDate = weekToDate.AddDays(1);
                        }
                    }
                }
                else if (filter == ChartDateFilterEnum.last1year || filter == ChartDateFilterEnum.last2year)
                {
                    // The month difference uses the calendar fields only: from the 15th of one
                    // month to the 14th of the same month a year later gives 12.
                    int totalMonths = ((toDate.Year - fromDate.Year) * 12) + toDate.Month - fromDate.Month;

                    DateTime firstMonth;
                    // A start on the 1st counts its own month as an extra bucket. A later start
                    // skips to the 1st of the next month, rolling December into January of the
                    // next year, so the 15th-to-14th case gives 12 whole-month buckets.
                    if (fromDate.Day == 1)
                    {
                        firstMonth = fromDate.Date;
                        totalMonths++; //adding the first months the first day is 1
                    }
                    else
                    {
                        if (fromDate.Month == 12)
                            firstMonth = new DateTime(fromDate.Year + 1, 1, 1);
                        else
                            firstMonth = new DateTime(fromDate.Year, fromDate.Month + 1, 1);
                    }
                    DateTime lastDayOfMonth = firstMonth.AddMonths(1).AddDays(-1);

                    // A zero difference still produces one bucket.
                    if (totalMonths == 0)
                        totalMonths = 1;

                    for (int count = 1; count <= totalMonths; count++)
                    {
                        lBuckets.Add((firstMonth.Date, lastDayOfMonth.Date));
                        labels.Add(firstMonth.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                        firstMonth = firstMonth.AddMonths(1);
                        lastDayOfMonth = firstMonth.AddMonths(1).AddDays(-1);
                    }
                }

                // clubId is converted to an int for the owner filter; a non-numeric value throws.
                checkinsPerDay.AddRange(CountDistinctCheckedInMembers(lBuckets, Convert.ToInt32(clubId)));
            }

            // Data for the chart

            dynamic lEmptyChartData = new ExpandoObject();

            // Same chart payload as GetCheckinGraphAnalyticData, with one value per bucket instead
            // of one per hour.
            bool isValid = checkinsPerDay.Sum() > 0;

            lEmptyChartData.Data = CommonHelper.SerializeObject(new { xAxisTitle = checkinsPerDay.Sum(), xAxisLabels = CommonHelper.SerializeObject(labels.ToArray(), false), yAxisData = isValid ? checkinsPerDay.ToArray() : null }, false);

            return lEmptyChartData;
        }

        /// <summary>
        /// Distinct checked-in members per date bucket, straight from the log.
        /// A visit logged with a child member counts for that child member.
        /// </summary>
        private List<int> CountDistinctCheckedInMembers(List<(DateTime From, DateTime To)> aBuckets, int aOwnerId)
        {
            // Pre-filled with one zero per bucket, so results line up with bucket order and
            // buckets with no rows stay zero.
            var lResult = aBuckets.Select(_ => 0).ToList();
            if (aBuckets.Count == 0)
                return lResult;

            // Each bucket becomes a VALUES row with its own @FromN and @ToN parameters, so the
            // command carries 2 × buckets + 1 parameters, e.g. 25 for twelve monthly buckets.
            string lBucketRows = string.Join(",", aBuckets.Select((b, i) => $"({i}, @From{i}, @To{i})"));

            // The log is read once over the overall span @lo to @hi and reduced to distinct day
            // and member pairs, which are then joined to every bucket whose inclusive range covers
            // the day. COUNT(DISTINCT) makes a member visiting on several days of one bucket count
            // once.
            string lSql = @"
            DECLARE @Buckets TABLE (idx int PRIMARY KEY, from_day date, to_day date);
            INSERT INTO @Buckets (idx, from_day, to_day) VALUES " + lBucketRows + @";

            -- @OwnerId itself, plus every active club when it is 0 (same set as before)
            DECLARE @Owners TABLE (owner int PRIMARY KEY);
            INSERT INTO @Owners (owner)
            SELECT @OwnerId UNION SELECT owner FROM General.STDBPROFILE WHERE active = 1 AND @OwnerId = 0;

            DECLARE @lo date = (SELECT MIN(from_day) FROM @Buckets), @hi date = (SELECT MAX(to_day) FROM @Buckets);

            SELECT b.idx, COUNT(DISTINCT d.member_id)
            FROM @Buckets b
            JOIN (SELECT DISTINCT l.visit_day, CASE WHEN l.child_member_id > 0 THEN l.child_member_id ELSE l.member_id END AS member_id
                  FROM Member.STMEMBERLOG l WITH (NOLOCK)
                  WHERE l.visit_day BETWEEN @lo AND @hi
                    AND l.owner_id IN (SELECT owner FROM @Owners)
                    AND " + CheckInResultTypeExtensions.VisitFilterSql("l.checkin_status") + @"
                    AND l.member_id > 0) d
                 ON d.visit_day BETWEEN b.from_day AND b.to_day
            GROUP BY b.idx
            OPTION (RECOMPILE)";

            using (SqlClient.SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlClient.SqlCommand lCommand = new SqlClient.SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 90;
                // Parameters are typed explicitly as Int and Date, matching the table-variable
                // columns they fill.
                lCommand.Parameters.Add(new SqlClient.SqlParameter("@OwnerId", SqlDbType.Int) { Value = aOwnerId });
                for (int i = 0; i < aBuckets.Count; i++)
                {
                    lCommand.Parameters.Add(new SqlClient.SqlParameter("@From" + i, SqlDbType.Date) { Value = aBuckets[i].From });
                    lCommand.Parameters.Add(new SqlClient.SqlParameter("@To" + i, SqlDbType.Date) { Value = aBuckets[i].To });
                }

                using SqlClient.SqlDataReader lReader = lCommand.ExecuteReader();
                // Buckets with no check-ins at all are absent from the result, not NULL-valued.
                while (lReader.Read())
                    lResult[lReader.GetInt32(0)] = lReader.GetInt32(1);
            }

            return lResult;
        }

        // Wrapper method: based on the filter, returns graph data
        public object GetCheckinPerHourAnalyticData(DateTime fromDate, DateTime toDate, string clubId, ChartDateFilterEnum filter)
        {
            // Uses every row that GetDataByQuery returns, whatever its status; the heatmap,
            // location and live graph paths go through GetSuccessfulCheckins instead.
            var lData = GetDataByQuery(fromDate, toDate, clubId, null, null, null);
            var checkinsPerDay = new List<object>();
            int peakCheckins = 0;
            var labels = new List<string>();

            if (lData is not null)
            {
                int totalDays = 0;
                // today means one day and last7days seven days of 24 hour cells each. Any other
                // filter counts the whole days between the dates, so from the 1st to the 31st
                // gives 30 daily values, starting at fromDate.
                if (filter == ChartDateFilterEnum.today || filter == ChartDateFilterEnum.last7days)
                    totalDays = (filter == ChartDateFilterEnum.today) ? 1 : 7;
                else
                    totalDays = toDate.Subtract(fromDate).Days;

                for (int count = 1; count <= totalDays; count++)
                {
                    //Filters checkin based on date
                    var lDataByDate = lData.Where(x => x.CheckInTime.Date == fromDate.Date).ToList();

                    if (filter == ChartDateFilterEnum.today || filter == ChartDateFilterEnum.last7days)
                    {
                        for (int timeSlot = 0; timeSlot < 24; timeSlot++)
                        {
                            int checkinPerHour = 0;
                            if (lDataByDate is not null)
                                checkinPerHour = lDataByDate.Where(x => x.CheckInTime.Hour == timeSlot).Select(r => r.MemberId).Distinct().Count();

                            // Heat cell as [hour, zero-based day index, distinct members].
                            checkinsPerDay.Add(new[] { timeSlot, count - 1, checkinPerHour }.ToArray());

                            if (peakCheckins < checkinPerHour)
                                peakCheckins = checkinPerHour;
                        }
                    }
                    else
                    {
                        int checkinPerDay = 0;

                        if (lDataByDate is not null)
                            checkinPerDay = lDataByDate.Select(r => r.MemberId).Distinct().Count();

                        // Daily point as [date formatted yyyy-MM-dd, distinct members].
                        checkinsPerDay.Add(new object[] { fromDate.ToString("yyyy-MM-dd"), checkinPerDay });

                        if (peakCheckins < checkinPerDay)
                            peakCheckins = checkinPerDay;
                    }

                    // At most eight weekday abbreviations are kept as labels, formatted in the
                    // current culture.
                    if (labels.Count < 8)
                        labels.Add(fromDate.ToString("ddd"));

                    // fromDate walks forward one day per iteration, so after the loop it points at
                    // the day after the last processed one, and peakValueDate is formatted from
                    // that value.
                    fromDate = fromDate.AddDays(1);
                }
            }

            // Data for the chart

            dynamic lEmptyChartData = new ExpandoObject();

            lEmptyChartData.Data = CommonHelper.SerializeObject(new { peakValue = peakCheckins, peakValueDate = fromDate.ToString("yyyy-MM"), isDaily = !(filter == ChartDateFilterEnum.today || filter == ChartDateFilterEnum.last7days), xAxisLabels = CommonHelper.SerializeObject(labels.ToArray(), false), yAxisData = checkinsPerDay.ToArray() }, false);

            return lEmptyChartData;
        }

        /// <summary>
        /// Returns hourly rush predictions for today based on the same weekday over the last 5 weeks.
        /// The method fetches that data and groups it by hour, counting the checkins for each hour
        /// for each week. It sums the checkins for a given hour and divides that by the number of
        /// weeks that had data to find the average checkins for that hour.
        /// Check GymRushAnalyzerDT for data.
        /// </summary>
        /// <param name="clubId"></param>
        /// <returns></returns>
        public List<GymRushAnalyzerDT> GetTodayHourlyRushPredictions(string clubId)
        {
            List<GymRushAnalyzerDT> lPredictionDataPoints;
            DateTime lTodayDate = DateTime.Today;
            // Collects 24 slot records for each week that had any check-ins; weeks with none add
            // nothing, which keeps them out of the average's divisor.
            var lLast5WeeksCheckinData = new List<GymRushAnalyzerDT>();

            // This loop yields data for the same weekday over the last 5 weeks, today included
            for (int week = 1; week <= 5; week += 1)
            {
                List<MemberCheckIn> lCheckInsData = null;

                // Week 1 queries today, and each later week steps back seven days, so the five
                // queries cover today and the same weekday one to four weeks earlier.
                if (week == 1)
                {
                    lCheckInsData = GetDataByQuery(lTodayDate, lTodayDate, clubId, null, null, null);
                }
                else
                {
                    lTodayDate = lTodayDate.AddDays(-7);
                    lCheckInsData = GetDataByQuery(lTodayDate, lTodayDate, clubId, null, null, null);
                }

                if (lCheckInsData is not null && lCheckInsData.Count > 0)
                {
                    for (int timeSlot = 0; timeSlot < 24; timeSlot += 1)
                    {
                        // SlotTime is pinned to today's date plus the hour so that records from
                        // different weeks share one key, while the counting window uses the real
                        // week date in lSlotTimeDate.
                        var lSlotTime = DateTime.Today;
                        var lSlotTimeDate = lTodayDate;
                        var lFreqAgainstHour = new GymRushAnalyzerDT();

                        int lCheckinPerHour = 0;
                        // Counts distinct members with a check-in between the start of this hour
                        // and the start of the next.
                        if (lCheckInsData is not null)
                            lCheckinPerHour = lCheckInsData.Where(x => x.CheckInTime >= lSlotTimeDate.AddHours(timeSlot) && x.CheckInTime <= lSlotTimeDate.AddHours(timeSlot + 1)).Select(r => r.MemberId).Distinct().Count();
                        lFreqAgainstHour.TotalNoOfCheckins = lCheckinPerHour;
                        lFreqAgainstHour.SlotTime = lSlotTime.AddHours(timeSlot); // this will be reference for today date, all dates are assumed to be today itself.
                        lFreqAgainstHour.SlotTimeString = lFreqAgainstHour.SlotTime.ToString("HH:mm");
                        lLast5WeeksCheckinData.Add(lFreqAgainstHour);
                    }
                }
            }
            List<GymRushAnalyzerDT> lVTodayRushPredictions = null;
            // lLast5WeeksCheckinData is never null here, so the method always returns 24 entries,
            // all zero when no week had data.
            if (lLast5WeeksCheckinData is not null)
            {
                lTodayDate = DateTime.Today;
                lVTodayRushPredictions = new List<GymRushAnalyzerDT>();
                // loop for 24 hours
                for (int hour = 0; hour < 24; hour += 1)
                {
                    // For each hour, the totals are summed across weeks and the weeks that
                    // supplied a record are counted. For example, 12 members at 18:00 spread over
                    // 3 weeks with data average 4.00.
                    var totalHourlyChecking = lLast5WeeksCheckinData.Where(x => x.SlotTime == lTodayDate.AddHours(hour)).Sum(x => x.TotalNoOfCheckins);
                    var totalWeeksData = lLast5WeeksCheckinData.Where(x => x.SlotTime == lTodayDate.AddHours(hour)).Count();
                    GymRushAnalyzerDT lTodayRushData = new GymRushAnalyzerDT();
                    lTodayRushData.SlotTime = lTodayDate.AddHours(hour);
                    lTodayRushData.TotalNoOfCheckins = totalHourlyChecking;
                    lTodayRushData.SlotTimeString = lTodayRushData.SlotTime.ToString("HH:mm");
                    // A zero total skips the division, which also avoids dividing by zero when no
                    // week had data.
                    if (totalHourlyChecking > 0)
                        lTodayRushData.AverageCheckin = Math.Round((decimal) totalHourlyChecking / (decimal)totalWeeksData, 2);
                    else
                        lTodayRushData.AverageCheckin = (decimal)0;
                    lVTodayRushPredictions.Add(lTodayRushData);
                }
                lPredictionDataPoints = lVTodayRushPredictions;
                return lPredictionDataPoints;
            }
            return lVTodayRushPredictions;
        }
        #endregion RL Methods

        public List<MemberCheckIn> GetBartenderCheckIns(int ownerId)
        {
            DLMember.STMEMBERLOGDataTable lSMLDT = new DLMember.STMEMBERLOGDataTable();
            // The look-back defaults to three hours; a numeric bar_show_checkin_hours replaces it,
            // so 5 gives a start five hours before now.
            int lHrs = -3;
            if (IsNum(GetParameterValue("bar_show_checkin_hours", ownerId)))
            {
                lHrs = (-1) * (GetParameterValueNumeric("bar_show_checkin_hours", ownerId));
            }
            using (STMEMBERLOGTableAdapter lTA = TableAdapters.MemberLogTableAdapter)
            {
                // When multi_club_bar is "0" the adapter gets 0 as owner together with
                // DateTime.Now; otherwise it gets ownerId together with the inherited Now.
                if (GetParameterValue("multi_club_bar", ownerId) == "0")
                {
                    lTA.FillByLastHours(lSMLDT, DateTime.Now.AddHours(lHrs), 0);
                }
                else
                    lTA.FillByLastHours(lSMLDT, Now.AddHours(lHrs), ownerId);

                List<MemberCheckIn> lDTOList = new List<MemberCheckIn>();
                // Results are ordered by newest sequence number first.
                foreach (DLMember.STMEMBERLOGRow lRow in lSMLDT.Select("", "sequence_no DESC"))
                {
                    lDTOList.Add(new MemberCheckIn(ConnectedUser, lRow));
                }
                return lDTOList;
            }
        }

        /// <summary>
        /// Same owner choice as GetBartenderCheckIns, but the window starts at midnight of the
        /// current day.
        /// </summary>
        public List<MemberCheckIn> GetDeskCheckIns(int ownerId)
        {
            DLMember.STMEMBERLOGDataTable lSMLDT = new DLMember.STMEMBERLOGDataTable();

            using (STMEMBERLOGTableAdapter lTA = TableAdapters.MemberLogTableAdapter)
            {
                if (GetParameterValue("multi_club_bar", ownerId) == "0")
                {
                    lTA.FillByLastHours(lSMLDT, DateTime.Today, 0);
                }
                else
                    lTA.FillByLastHours(lSMLDT, Now.Date, ownerId);

                List<MemberCheckIn> memberCheckins = new List<MemberCheckIn>();
                foreach (DLMember.STMEMBERLOGRow lRow in lSMLDT.Select("", "sequence_no DESC"))
                {
                    memberCheckins.Add(new MemberCheckIn(ConnectedUser, lRow));
                }
                return memberCheckins;
            }
        }

        #region CheckIn Stats
        /// <summary>
        /// Percentage of the visits over the last aDays days (today excluded) that carry a
        /// check-out time, null when there are no visits.
        /// </summary>
        public decimal? CheckOutShare(int aOwnerId, int aDays = 30)
        {
            // Opens its own connection from the connection string rather than through
            // GetConnection, which is why Open is called explicitly below.
            using (SqlClient.SqlConnection lSqlConnection = new SqlClient.SqlConnection(this.ConnectedUser.ConnectionString))
            using (SqlClient.SqlCommand lSqlCmm = new SqlClient.SqlCommand(@"
            SELECT COUNT(*) AS cnt, SUM(CASE WHEN check_out IS NOT NULL THEN 1 ELSE 0 END) AS outs
            FROM Member.STMEMBERLOG
            WHERE visit_day >= @from AND visit_day < @today" + (aOwnerId > 0 ? " AND owner_id = @owner_id" : string.Empty), lSqlConnection))
            {
                // With aDays = 30 the window is visit_day >= today minus 30 and visit_day < today,
                // so today's visits are never counted.
                lSqlCmm.Parameters.AddWithValue("@from", Now.Date.AddDays(-aDays));
                lSqlCmm.Parameters.AddWithValue("@today", Now.Date);
                // @owner_id is always added, but the SQL references it only when aOwnerId > 0;
                // otherwise every owner is counted.
                lSqlCmm.Parameters.AddWithValue("@owner_id", aOwnerId);

                lSqlConnection.Open();

                using SqlClient.SqlDataReader lResult = lSqlCmm.ExecuteReader();
                // No row or a zero count gives null, so the division below never sees a zero
                // denominator.
                if (!lResult.Read() || lResult.GetInt32(0) == 0)
                    return null;

                // For example, 200 visits of which 37 have a check-out give 18.5.
                return Math.Round(100 * (decimal)lResult.GetInt32(1) / lResult.GetInt32(0), 1);
            }
        }

        #endregion

        /// <summary>
        /// Bulk name lookup: maps each member id to its full name from dbo.getname.
        /// </summary>
        public Dictionary<int, string> NamesOf(IEnumerable<int> aMemberIds)
        {
            // Non-positive and duplicate ids are dropped, and the remaining ints are inlined into
            // the IN list, so that text holds only digits and commas.
            List<int> lIds = aMemberIds.Where(id => id > 0).Distinct().ToList();
            Dictionary<int, string> lResult = new Dictionary<int, string>();
            if (lIds.Count == 0)
                return lResult;

            using (var lConnection = new SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var lCommand = new SqlClient.SqlCommand("SELECT member_id, dbo.getname(member_id) AS full_name FROM Member.STMEMBER WHERE member_id IN (" + string.Join(",", lIds) + ")", lConnection))
            {
                lConnection.Open();
                using SqlClient.SqlDataReader lReader = lCommand.ExecuteReader();
                // Ids with no STMEMBER row are absent from the result; a null name maps to an
                // empty string, and other names are trimmed.
                while (lReader.Read())
                    lResult[lReader.GetInt32(0)] = lReader.IsDBNull(1) ? string.Empty : lReader.GetString(1).Trim();
            }

            return lResult;
        }

        #region Delete
        /// <summary>
        /// Deletes the log row whose sequence number equals id and reports true once the adapter
        /// call returns; adapter exceptions propagate to the caller.
        /// </summary>
        public bool Delete(int id)
        {
            using (STMEMBERLOGTableAdapter lTA = TableAdapters.MemberLogTableAdapter)
            {
                lTA.DeleteBySequenceNo(id);
                return true;
            }
        }
        #endregion Delete

        #region Session-scoped analytics helpers

        /// <summary>
        /// Returns the set of successful checkins in the date range, honouring multi-club visibility.
        /// Centralises the common filter (status + active-clubs) shared by the heatmap/location queries.
        /// </summary>
        private List<MemberCheckIn> GetSuccessfulCheckins(DateTime aFrom, DateTime aTo, string aClubId)
        {
            // For club "0" the visible set is the user's active and current clubs, checked after
            // the query. For any other club the owner filter is already in the SQL and no extra
            // check runs.
            int[] lActiveClubs = aClubId == "0" ? ConnectedUser.Clubs.GetActiveAndCurrentClubs() : null;
            var lVisits = GetDataByQuery(aFrom, aTo, aClubId, null, null, null);
            // A null query result stays null; otherwise only rows whose status counts as a visit
            // remain.
            return lVisits?.Where(x => x.Status.IsVisit() && (lActiveClubs == null || lActiveClubs.Contains(x.OwnerId))).ToList();
        }

        /// <summary>
        /// Builds the weekday/hour grid (06:00 to 22:00) of average check-ins over the date range.
        /// </summary>
        public object GetCheckinsPerHourHeatmapData(DateTime fromDate, DateTime toDate, string clubId)
        {
            var checkinsInDateRange = GetSuccessfulCheckins(fromDate, toDate, clubId);
            var lDayMatrix = new List<object[]>();
            var lDayLabels = new[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
            // Range(6, 17) yields the hours 6 through 22.
            var lTimeSlots = Enumerable.Range(6, 17).ToList();

            if (checkinsInDateRange != null && checkinsInDateRange.Any())
            {
                var lHeatmapData = new Dictionary<(DayOfWeek day, int hour), List<int>>();

                // Every calendar day in the range adds a count for each hour, zero included, so
                // averages divide by the number of matching weekdays in the range, not just days
                // with traffic.
                for (var currentDate = fromDate.Date; currentDate <= toDate.Date; currentDate = currentDate.AddDays(1))
                {
                    var currentDateData = checkinsInDateRange.Where(x => x.CheckInTime.Date == currentDate).ToList();
                    foreach (var lHour in lTimeSlots)
                    {
                        // This counts check-ins, not distinct members.
                        int checkinCount = currentDateData.Count(x => x.CheckInTime.Hour == lHour);
                        var key = (currentDate.DayOfWeek, lHour);

                        if (!lHeatmapData.ContainsKey(key))
                            lHeatmapData[key] = new List<int>();

                        lHeatmapData[key].Add(checkinCount);
                    }
                }

                foreach (var lEntry in lHeatmapData)
                {
                    // Maps to a Monday-first row index from 0 to 6, matching lDayLabels.
                    int lDayIndex = lEntry.Key.day switch
                    {
                        DayOfWeek.Monday => 0, DayOfWeek.Tuesday => 1, DayOfWeek.Wednesday => 2,
                        DayOfWeek.Thursday => 3, DayOfWeek.Friday => 4, DayOfWeek.Saturday => 5,
                        DayOfWeek.Sunday => 6, _ => 0
                    };
                    // Math.Round uses banker's rounding, so an average of 2.5 becomes 2. Three
                    // Mondays with 4, 0 and 5 check-ins at 07:00 give average 3, total 9 and count
                    // 3, stored at x = 1, y = 0.
                    int lAvg = (int)Math.Round(lEntry.Value.Average());
                    // [x(hour - 6), y(weekday 0-6), average check-ins, total check-ins, days aggregated]
                    lDayMatrix.Add(new object[] { lEntry.Key.hour - 6, lDayIndex, lAvg, lEntry.Value.Sum(), lEntry.Value.Count });
                }
            }

            dynamic lData = new ExpandoObject();
            // An empty range still yields timeSlots and dayLabels, with an empty data array.
            lData.Data = CommonHelper.SerializeObject(new { timeSlots = lTimeSlots, dayLabels = lDayLabels, data = lDayMatrix }, false);
            return lData;
        }

        /// <summary>
        /// Check-ins per location: per club when several clubs appear, otherwise per check-in point,
        /// with total check-ins (% of all), unique members and average visits per member;
        /// plus a bar chart of check-ins per club and check-in point.
        /// </summary>
        public object GetCheckinsPerLocationData(DateTime fromDate, DateTime toDate, string clubId)
        {
            var checkinsInDateRange = GetSuccessfulCheckins(fromDate, toDate, clubId);
            var lLocationData = new List<object>();
            var chartData = new List<object>();

            if (checkinsInDateRange != null && checkinsInDateRange.Any())
            {
                // This total is the percentage base for every location row.
                int totalCheckins = checkinsInDateRange.Count();

                // Check if gym has multiple locations (multiple active clubs)
                var uniqueClubs = checkinsInDateRange.Select(x => x.OwnerId).Distinct().Count();
                // Several distinct owner ids switch grouping to club names, and a single owner
                // groups by check-in point name; blank names fall into "Unknown".
                bool lIsMultiLocation = uniqueClubs > 1;

                // Multi-location gym: group by club name; single location: group by check-in point
                lLocationData = checkinsInDateRange
                    .GroupBy(x => lIsMultiLocation
                        ? (string.IsNullOrWhiteSpace(x.ClubName) ? "Unknown" : x.ClubName)
                        : (string.IsNullOrWhiteSpace(x.PointName) ? "Unknown" : x.PointName))
                    .Select(g =>
                    {
                        // percentage is rounded to one decimal and avgVisits to two, so 120
                        // check-ins by 40 members out of 480 give 25.0 and 3.00.
                        int total = g.Count();
                        int unique = g.Select(x => x.MemberId).Distinct().Count();
                        return new
                        {
                            location = g.Key,
                            checkins = total,
                            percentage = Math.Round(total * 100d / totalCheckins, 1),
                            members = unique,
                            avgVisits = unique == 0
                                ? 0d
                                : Math.Round((double)total / unique, 2)                                             // average check-ins per unique member
                        };
                    })
                    .OrderByDescending(x => x.checkins)
                    .Cast<object>()
                    .ToList();

                // The chart groups by club name, point name and point id together, so two points
                // with the same name but different ids stay separate bars.
                chartData = checkinsInDateRange
                    .GroupBy(x => new
                    {
                        Location = string.IsNullOrWhiteSpace(x.ClubName) ? "Unknown" : x.ClubName,
                        PointName = x.PointName,                    // check-in point/station
                        DeviceId = x.PointId                        // check-in point identifier
                    })
                    .Select(g => new
                    {
                        location = g.Key.Location,                  // gym/club name
                        pointName = g.Key.PointName,                // check-in point name, for per-station bar labels
                        deviceId = g.Key.DeviceId,                  // check-in point identifier
                        count = g.Count()                           // total check-ins per location
                    })
                    .OrderByDescending(x => x.count)
                    .Cast<object>()
                    .ToList();
            }

            // Both lists stay empty when there are no successful check-ins, and the same JSON
            // shape is still returned.
            dynamic lData = new ExpandoObject();
            lData.Data = CommonHelper.SerializeObject(new { locationData = lLocationData, chartData }, false);
            return lData;
        }

        #endregion Session-scoped analytics helpers
    }
}
