/*
 * Builds monthly chart series for member retention, churn, reservations and check-ins for the
 * connected user's active and current clubs, and returns each as an ExpandoObject whose Data
 * property holds the serialized series. Retention and churn share GetActiveAndLeaversByMonth,
 * which groups the in-memory snapshot rows in _data by calendar month. Reservations and check-ins
 * instead step month by month from the first day of fromDate's month. The check-in series also
 * merges distinct-member counts that GetUniqueCheckInMembersByMonth reads straight from SQL Server
 * in a single query before the loop.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// Only months that contain at least one matching row appear, in chronological order. A
        /// month with no snapshots is missing from the result rather than reported as zero.
        /// </summary>
        static List<(string Month, int TotalMembers, int Leavers)> GetActiveAndLeaversByMonth(IEnumerable<DataLayer.DLGeneral.STTRENDSRow> aRows, DateTime aFromDate, DateTime aToDate, int[] aActiveClubIds)
        {
            var result = aRows
                .Where(x => x.created_on.Date >= aFromDate.Date && x.created_on.Date <= aToDate.Date && aActiveClubIds.Contains(x.owner_id))
                .GroupBy(x => new { x.created_on.Year, x.created_on.Month })
                .OrderBy(x => x.Key.Year)
                .ThenBy(x => x.Key.Month)
                .Select(g =>
                {
                    DateTime monthDate = new DateTime(g.Key.Year, g.Key.Month, 1);
                    // Members are summed only over the rows EarliestSnapshotPerOwner picks from
                    // the month, while leavers are summed over every row in the month. Null
                    // columns count as 0.
                    var earliestRows = EarliestSnapshotPerOwner(g);

                    return (
                        Month: monthDate.ToString("MMM yy"),
                        TotalMembers: earliestRows.Sum(x => x.Isactive_membersNull() ? 0 : x.active_members),
                        Leavers: g.Sum(x => x.IsleaversNull() ? 0 : x.leavers)
                    );
                })
                .ToList();

            return result;
        }

        public object GetRetentionRateAnalyticData(DateTime fromDate, DateTime toDate)
        {
            var data = GetActiveAndLeaversByMonth(_data, fromDate, toDate, ConnectedUser.Clubs.GetActiveAndCurrentClubs());

            var months = new List<string>();
            var retentionRates = new List<decimal>();
            var membersAtStart = new List<int>();
            var membersRetained = new List<int>();

            foreach (var (month, totalMembers, leavers) in data)
            {
                // For example, 200 members and 15 leavers give (200 - 15) / 200 * 100 = 92.5. A
                // month with zero members reports 0 so the division never runs.
                decimal retentionRate = totalMembers > 0 ? Math.Round((decimal)(totalMembers - leavers) / totalMembers * 100, 1) : 0;

                months.Add(month);
                retentionRates.Add(retentionRate);
                membersAtStart.Add(totalMembers);
                membersRetained.Add(totalMembers - leavers);
            }

            dynamic result = new ExpandoObject();
            result.Data = CommonHelper.SerializeObject(new { Months = months, RetentionRates = retentionRates, MembersAtStart = membersAtStart, MembersRetained = membersRetained });

            return result;
        }

        public object GetChurnRateAnalyticData(DateTime fromDate, DateTime toDate)
        {
            var data = GetActiveAndLeaversByMonth(_data, fromDate, toDate, ConnectedUser.Clubs.GetActiveAndCurrentClubs());

            var months = new List<string>();
            var churnRates = new List<decimal>();
            var membersAtStart = new List<int>();
            var lostMembers = new List<int>();

            foreach (var (month, totalMembers, leavers) in data)
            {
                // With the same 200 members and 15 leavers this gives 7.5, so whenever a month has
                // members its churn and retention rates add up to 100.
                decimal churnRate = totalMembers > 0 ? Math.Round((decimal)leavers / totalMembers * 100, 1) : 0;

                months.Add(month);
                churnRates.Add(churnRate);
                membersAtStart.Add(totalMembers);
                lostMembers.Add(leavers);
            }

            dynamic result = new ExpandoObject();
            result.Data = CommonHelper.SerializeObject(new { Months = months, ChurnRates = churnRates, MembersAtStart = membersAtStart, LostMembers = lostMembers });

            return result;
        }

        public object GetReservationsVsNoShowsData(DateTime fromDate, DateTime toDate)
        {
            List<int> reservationCounts = new List<int>();
            List<int> noShowCounts = new List<int>();
            List<string> months = new List<string>();
            var vClubIds = ConnectedUser.Clubs.GetActiveAndCurrentClubs();

            // This is the month difference, with days ignored. For example, 15 Nov 2024 to 3 Feb
            // 2025 gives 1 * 12 + 2 - 11 = 3, and the inclusive loop below then emits four months,
            // Nov through Feb.
            int totalMonths = (toDate.Year - fromDate.Year) * 12 + toDate.Month - fromDate.Month;
            DateTime currentDate = new DateTime(fromDate.Year, fromDate.Month, 1);
            DateTime endOfCurrentMonthDate = currentDate.AddMonths(1).AddDays(-1);

            // When both dates fall in the same month, the count is raised to 1, so the loop emits
            // that month and the following one.
            if (totalMonths == 0)
            {
                totalMonths = 1;
            }

            for (int i = 0; i <= totalMonths; i++)
            {
                // The query is deferred and captures currentDate and endOfCurrentMonthDate. The
                // two Sum calls must enumerate it before those variables advance at the bottom of
                // the loop. Rows dated today or later are excluded.
                var monthRows = _data.Where(x => x.created_on.Date >= currentDate.Date && x.created_on.Date <= endOfCurrentMonthDate.Date && x.created_on.Date < ConnectedUser.Today.Date && vClubIds.Contains(x.owner_id));
                reservationCounts.Add(monthRows.Sum(x => x.IsreservationsNull() ? 0 : x.reservations));
                noShowCounts.Add(monthRows.Sum(x => x.Isreservations_no_showsNull() ? 0 : x.reservations_no_shows));
                months.Add(currentDate.ToString("MMM yy"));

                currentDate = currentDate.AddMonths(1);
                // Recomputes the last day of the new month, so each bucket covers the 1st through
                // the month end, for example 1 Feb through 28 Feb.
                endOfCurrentMonthDate = currentDate.AddMonths(1).AddDays(-1);
            }

            dynamic results = new ExpandoObject();
            // Reserved is the grand total of all monthly reservation counts.
            results.Data = CommonHelper.SerializeObject(new { Months = months, Reservations = reservationCounts, NoShows = noShowCounts, Reserved = reservationCounts.Sum() });

            return results;
        }

        public object GetTotalCheckinsAnalyticData(DateTime fromDate, DateTime toDate)
        {
            List<int> checkInCounts = new List<int>();
            List<int> uniqueCheckInMemberCounts = new List<int>();
            List<int> statisticsMemberCounts = new List<int>();
            List<string> months = new List<string>();
            var vClubIds = ConnectedUser.Clubs.GetActiveAndCurrentClubs();

            int totalMonths = (toDate.Year - fromDate.Year) * 12 + toDate.Month - fromDate.Month;
            DateTime currentDate = new DateTime(fromDate.Year, fromDate.Month, 1);
            DateTime endOfCurrentMonthDate = currentDate.AddMonths(1).AddDays(-1);

            if (totalMonths == 0)
            {
                totalMonths = 1;
            }

            // This is the last day of the final month the loop visits. For example, 1 Nov plus (3
            // + 1) months minus one day gives 28 Feb, so one query covers every bucket.
            DateTime uniqueCheckInsToDate = currentDate.AddMonths(totalMonths + 1).AddDays(-1);
            Dictionary<DateTime, int> uniqueCheckInsByMonth = GetUniqueCheckInMembersByMonth(currentDate, uniqueCheckInsToDate, vClubIds);

            for (int i = 0; i <= totalMonths; i++)
            {
                // Unlike the reservations series, rows dated today or later are not excluded here.
                var monthRows = _data.Where(x => x.created_on.Date >= currentDate.Date && x.created_on.Date <= endOfCurrentMonthDate.Date && vClubIds.Contains(x.owner_id));
        
                // Get only the latest record for each club in the given month range
                var latestPerOwner = monthRows.GroupBy(x => x.owner_id).Select(g => g.OrderByDescending(x => x.created_on).First());

                // Record counts within the month range
                checkInCounts.Add(monthRows.Sum(x => x.Isnbr_checkinsNull() ? 0 : x.nbr_checkins));
                int monthUniqueCheckInMembers;
                // Keys are the month starts returned by SQL. A month with no logged visits has no
                // key and reports 0.
                uniqueCheckInMemberCounts.Add(uniqueCheckInsByMonth.TryGetValue(currentDate.Date, out monthUniqueCheckInMembers) ? monthUniqueCheckInMembers : 0);
                // Statistics members use each club's most recent snapshot within the month, not a
                // sum across snapshots.
                statisticsMemberCounts.Add(latestPerOwner.Sum(x => x.Isactive_membersNull() ? 0 : x.active_members));
                months.Add(currentDate.ToString("MMM yy"));

                currentDate = currentDate.AddMonths(1);
                endOfCurrentMonthDate = currentDate.AddMonths(1).AddDays(-1);
            }

            dynamic results = new ExpandoObject();
            // Total is the sum of the monthly check-in counts.
            results.Data = CommonHelper.SerializeObject(new { Months = months, Checkins = checkInCounts, UniqueCheckins = uniqueCheckInMemberCounts, StatisticsMembers = statisticsMemberCounts, Total = checkInCounts.Sum() });

            return results;
        }

        /// <summary>
        /// Returns, keyed by the first day of each month, the count of distinct members with a log
        /// entry in that month. Only members that also have a row in Member.STMEMBER are counted. A
        /// null or empty club list returns an empty dictionary without querying.
        /// </summary>
        Dictionary<DateTime, int> GetUniqueCheckInMembersByMonth(DateTime aFrom, DateTime aTo, int[] aClubIds)
        {
            var vResult = new Dictionary<DateTime, int>();

            if (aClubIds == null || aClubIds.Length == 0)
            {
                return vResult;
            }

            // A club id of 0 drops the owner filter entirely. Otherwise the distinct integer ids
            // are joined into an IN list.
            var vClubFilter = aClubIds.Contains(0) ? string.Empty : " AND a.owner_id IN (" + string.Join(",", aClubIds.Distinct()) + ")";
            var vSql = @"
            SELECT DATEFROMPARTS(YEAR(a.visit_date), MONTH(a.visit_date), 1) AS MonthStart, COUNT(DISTINCT a.member_id) AS Members
            FROM Member.STMEMBERLOG AS a
            WHERE a.visit_day BETWEEN @from AND @to" + vClubFilter + @"
              AND EXISTS (SELECT 1 FROM Member.STMEMBER AS b WHERE b.member_id = a.member_id)
            GROUP BY DATEFROMPARTS(YEAR(a.visit_date), MONTH(a.visit_date), 1)";

            // A start value with a time part moves to the next day, so only whole days on or after
            // aFrom are queried.
            DateTime vFromDate = aFrom == aFrom.Date ? aFrom.Date : aFrom.Date.AddDays(1);

            using (var vConnection = new SqlConnection(ConnectedUser.ConnectionString))
            using (var vCommand = new SqlCommand(vSql, vConnection) { CommandTimeout = 90 })
            {
                // Both parameters are typed as Date, so any time of day is dropped before SQL
                // Server applies the BETWEEN range.
                vCommand.Parameters.Add("@from", System.Data.SqlDbType.Date).Value = vFromDate;
                vCommand.Parameters.Add("@to", System.Data.SqlDbType.Date).Value = aTo.Date;
                vConnection.Open();

                using (var vReader = vCommand.ExecuteReader())
                {
                    while (vReader.Read())
                    {
                        // Column 0 is the month start built by DATEFROMPARTS and comes back at
                        // midnight, matching the currentDate.Date lookups made by the caller.
                        vResult[vReader.GetDateTime(0)] = vReader.GetInt32(1);
                    }
                }
            }

            return vResult;
        }
    }
}
