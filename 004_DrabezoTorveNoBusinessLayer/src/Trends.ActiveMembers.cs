/*
 * Builds member and debt chart figures from the STTRENDSRow snapshots held in _data, plus one live
 * database count. Monthly figures go through GetLatestSnapshotByMonth, which filters rows to a
 * date range, groups them by calendar month in ascending order and reduces each month with
 * LatestSnapshotPerOwner. The active-member and outstanding-balance series are summed from those
 * reduced rows. For active members, the month holding ConnectedUser.Today is replaced or added
 * with a count queried from Member.STMEMBER. Chart methods return an ExpandoObject whose Data
 * property holds JSON from CommonHelper.SerializeObject, with series set to null when all values
 * sum to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Globalization;
using System.Dynamic;
using System.ComponentModel.Design;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// Sums joiners over rows whose creation date falls in a window chosen by the filter,
        /// counting a null joiners value as zero; filters not handled below return 0.
        /// </summary>
        public int GetJoinersCount(ChartDateFilterEnum aFilter)
        {
            if (aFilter == ChartDateFilterEnum.today || aFilter == ChartDateFilterEnum.last7days)
            {
                // For today the start is today, so only today's joiners are counted.
                DateTime lStart = aFilter == ChartDateFilterEnum.today ? DateTime.Now : DateTime.Now.AddDays(-7);
                // For last7days the window runs from seven days ago through today inclusive, so
                // eight calendar dates: on the 10th it counts the 3rd to the 10th.
                return _data.Where(x => x.created_on.Date >= lStart.Date && x.created_on.Date <= DateTime.Now.Date).Sum(y => y.IsjoinersNull() ? 0 : y.joiners);
            }

            if (aFilter == ChartDateFilterEnum.thismonth || aFilter == ChartDateFilterEnum.previousmonth || aFilter == ChartDateFilterEnum.last30days)
            {
                DateTime lMonthStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                // Example on 15 March: thismonth covers 1 to 15 March, previousmonth covers 1
                // February to the end of February, and last30days covers 15 February to 15 March.
                DateTime lStartDate = aFilter switch
                {
                    ChartDateFilterEnum.last30days => DateTime.Now.AddMonths(-1),
                    ChartDateFilterEnum.thismonth => lMonthStart,
                    ChartDateFilterEnum.previousmonth => lMonthStart.AddMonths(-1),
                    _ => lMonthStart
                };
                // Only previousmonth ends before today, because the day before the current month's
                // first day is the last day of the previous month.
                DateTime lEndDate = aFilter == ChartDateFilterEnum.previousmonth ? lMonthStart.AddDays(-1) : DateTime.Now;
                return _data.Where(x => x.created_on.Date >= lStartDate.Date && x.created_on.Date <= lEndDate.Date).Sum(y => y.IsjoinersNull() ? 0 : y.joiners);
            }

            return 0;
        }

        /// <summary>
        /// Labels use the current culture's "MMM yy" format. Ordering by year then month keeps the
        /// list chronological, and GroupActiveMembersByMonth relies on that when it checks only the
        /// last entry.
        /// </summary>
        private static List<(string label, DateTime monthStart, List<STTRENDSRow> rows)>
            GetLatestSnapshotByMonth(IEnumerable<STTRENDSRow> aRows, DateTime aFromDate, DateTime aToDate)
        {
            return aRows
                .Where(x => x.created_on.Date >= aFromDate.Date && x.created_on.Date <= aToDate.Date)
                .GroupBy(x => new { x.created_on.Year, x.created_on.Month })
                .OrderBy(x => x.Key.Year).ThenBy(x => x.Key.Month)
                .Select(g => (
                    label: new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM yy"),
                    monthStart: new DateTime(g.Key.Year, g.Key.Month, 1),
                    rows: LatestSnapshotPerOwner(g)))
                .ToList();
        }

        /// <summary>
        /// Returns the active-member series for the owner in mOwnerId without the display labels.
        /// </summary>
        public List<(DateTime monthStart, int activeMembers)> GetActiveMembersPerMonth(DateTime aFromDate, DateTime aToDate)
        {
            return GroupActiveMembersByMonth(_data, aFromDate, aToDate, mOwnerId)
                .Select(m => (monthStart: m.monthStart, activeMembers: m.activeMembers))
                .ToList();
        }

        // Gebruik de meest recente snapshot per maand; voor de huidige maand wint altijd de live telling
        private List<(string label, DateTime monthStart, int activeMembers)>
            GroupActiveMembersByMonth(IEnumerable<STTRENDSRow> aRows, DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            var lResult = GetLatestSnapshotByMonth(aRows, aFromDate, aToDate)
                .Select(m => (m.label, m.monthStart, activeMembers: m.rows.Sum(x => x.Isactive_membersNull() ? 0 : x.active_members)))
                .ToList();

            // Despite its name this holds today's date. The test below asks whether the requested
            // range contains today, and the live count is used only in that case.
            DateTime lCurrentMonthStart = ConnectedUser.Today.Date;
            if (aFromDate.Date <= lCurrentMonthStart && aToDate.Date >= lCurrentMonthStart)
            {
                DateTime lCurrentMonth = new DateTime(lCurrentMonthStart.Year, lCurrentMonthStart.Month, 1);
                int lLive = CountLiveActiveMembers(aOwnerId);
                int lLast = lResult.Count - 1;
                // Months are ascending, so if the current month has snapshots it is the last
                // entry. For example, from January to today in March with snapshots only in
                // January and February, a Mar entry holding the live count is appended.
                if (lLast >= 0 && lResult[lLast].monthStart == lCurrentMonth)
                    lResult[lLast] = (lResult[lLast].label, lCurrentMonth, lLive);
                else
                    lResult.Add((lCurrentMonth.ToString("MMM yy"), lCurrentMonth, lLive));
            }
            return lResult;
        }

        /// <summary>
        /// Counts active members with one scalar query on a new connection that is disposed on
        /// return. An owner id of 0 counts members of every owner whose General.STDBPROFILE row is
        /// active.
        /// </summary>
        private int CountLiveActiveMembers(int aOwnerId)
        {
            using SqlConnection lConnect = new SqlConnection(ConnectedUser.ConnectionString);
            using SqlCommand lCommand = new SqlCommand(@"
            SELECT COUNT(*)
            FROM Member.STMEMBER
            WHERE is_active = 1
              AND (owner = @OwnerId OR (@OwnerId = 0 AND owner IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))", lConnect);
            lCommand.Parameters.AddWithValue("@OwnerId", aOwnerId);
            lConnect.Open();
            return Convert.ToInt32(lCommand.ExecuteScalar());
        }

        public dynamic GetActiveMemberAnalyticData(DateTime fromDate, DateTime toDate, ChartDateFilterEnum afilter, string aChartId)
        {
            Dictionary<string, dynamic> lchartData1 = new Dictionary<string, dynamic>();
            Dictionary<string, dynamic> lchartData = new Dictionary<string, dynamic>();

            // The active_members chart is monthly and returns early; every other chart id goes
            // through the daily loop below.
            if (aChartId == "active_members")
            {
                // Month labels are unique within the range, so Dictionary.Add never meets a
                // duplicate key here.
                foreach (var m in GroupActiveMembersByMonth(_data, fromDate, toDate, mOwnerId))
                    lchartData1.Add(m.label, Convert.ToDecimal(m.activeMembers));
                dynamic lreturndata1 = new ExpandoObject();
                lreturndata1.Data = CommonHelper.SerializeObject(new
                {
                    number_value = lchartData1.LastOrDefault().Value,
                    labels = CommonHelper.SerializeObject(lchartData1.Select(x => x.Key).ToArray(), false),
                    series = lchartData1.Sum(x => Convert.ToDecimal(x.Value)) > 0 ? lchartData1.Select(x => x.Value).ToArray() : null,
                }, false);
                return lreturndata1;
            }
            // Counts whole days between the two dates. With both at midnight, 1 to 15 March gives
            // 14, and the increment below for thismonth raises it to 15 so the end date gets a
            // point.
            int lnoofdays = toDate.Subtract(fromDate).Days;
            if (afilter == ChartDateFilterEnum.today || afilter == ChartDateFilterEnum.last7days)
            {

                // Today covers a single day and last 7 days covers seven. Every other filter
                // keeps the day span computed from the two dates.
                lnoofdays = afilter == ChartDateFilterEnum.today ? 1 : 7;

            }
            else if (afilter == ChartDateFilterEnum.thismonth
                              || afilter == ChartDateFilterEnum.previousmonth
                              || afilter == ChartDateFilterEnum.last1year
                              || afilter == ChartDateFilterEnum.last2year
                   )
            {
                lnoofdays++;
            }
            // Each pass handles one calendar day. For last7days the date moves forward before it
            // is read, so a start on the 3rd charts the 4th through the 10th.
            for (int i = 1; i <= lnoofdays; i++)
            {
                if (afilter == ChartDateFilterEnum.last7days)
                {
                    fromDate = fromDate.AddDays(1);
                }
                var i_row = _data.Where(x => x.created_on.Date == fromDate.Date);


                // Only dept_remainder adds points. Any other chart id leaves lchartData empty, so
                // number_value and series come out null. Keys are invariant-culture dd/MM/yyyy
                // dates, one per day, so Add does not collide.
                if (aChartId == "dept_remainder")
                {
                    var debt_below_value = i_row != null ? i_row.Sum(l => l.Isdebt_open_totalNull() ? 0 : l.debt_open_total) : 0;
                    lchartData.Add(fromDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), Convert.ToDecimal(debt_below_value));

                }
                if (afilter != ChartDateFilterEnum.last7days)
                {
                    // For every filter other than last 7 days the date advances after it is read,
                    // so the first point is the starting date itself.
                    fromDate = fromDate.AddDays(1);
                }
            }
            dynamic lreturndata = new ExpandoObject();

            lreturndata.Data = CommonHelper.SerializeObject(new
            {
                currency = GetCurrencySymbol(ConnectedUser.Currency),
                number_value = lchartData.LastOrDefault().Value,
                labels = CommonHelper.SerializeObject(lchartData.Select(x => x.Key).ToArray(), false),
                series = lchartData.Sum(x => Convert.ToDecimal(x.Value)) > 0 ? lchartData.Select(x => x.Value).ToArray() : null,
            }, false);
            return lreturndata;
        }

        // Gebruik de meest recente snapshot per maand, zodat personen die in een later jaar
        // opnieuw in het systeem komen niet worden meegeteld in eerdere jaren
        public dynamic GetOutstandingBalanceTrendData(DateTime fromDate, DateTime toDate)
        {
            // Builds three arrays that share a month index: label, summed debt_open_total and
            // summed debt_open, with null values counted as zero. Unlike the other charts, labels
            // is a plain array rather than a pre-serialized string, and series are never set to
            // null.
            var lStats = GetLatestSnapshotByMonth(_data, fromDate, toDate)
                .Select(m => new
                {
                    Label = m.label,
                    Amount = m.rows.Sum(x => x.Isdebt_open_totalNull() ? 0 : x.debt_open_total),
                    Members = m.rows.Sum(x => x.Isdebt_openNull() ? 0 : x.debt_open)
                })
                .ToList();
            dynamic lreturndata = new ExpandoObject();
            lreturndata.Data = CommonHelper.SerializeObject(new
            {
                currency = GetCurrencySymbol(ConnectedUser.Currency),
                labels = lStats.Select(x => x.Label).ToArray(),
                amounts = lStats.Select(x => Convert.ToDecimal(x.Amount)).ToArray(),
                members = lStats.Select(x => x.Members).ToArray(),

            }, false);

            return lreturndata;
        }

        // Gebruik de meest recente snapshot binnen de maand, zodat personen die in een later jaar
        // opnieuw in het systeem komen niet worden meegeteld in eerdere jaren
        public decimal GetOutstandingBalanceForMonth(DateTime monthStart)
        {
            // Gives the last day of the month when monthStart is the first, so 1 February 2024
            // becomes 1 March minus one day, which is 29 February. A later start such as 15
            // January yields 14 February instead.
            DateTime monthEnd = monthStart.AddMonths(1).AddDays(-1);
            return LatestSnapshotPerOwner(
                    _data.Where(x => x.created_on.Date >= monthStart.Date && x.created_on.Date <= monthEnd.Date))
                .Sum(x => x.Isdebt_open_totalNull() ? 0 : Convert.ToDecimal(x.debt_open_total));
        }

        public dynamic GetDeptMonthAnalyticData(DateTime fromDate, DateTime toDate, ChartDateFilterEnum aFilter)
        {
            List<dynamic> lchartDatas = new List<dynamic>();
            // Only customdate produces buckets; any other filter returns an empty list.
            if (aFilter == ChartDateFilterEnum.customdate)
            {

                // These buckets compare full timestamps, not dates, so a toDate at midnight leaves
                // out rows created later that day.
                lchartDatas.Add(new
                {
                    label = "<" + 1.ToString() + "M",
                    value = _data.Where(x => x.created_on >= fromDate && x.created_on <= toDate).Sum(x => x.Isdebt_open_1mNull() ? 0 : x.debt_open_1m)
                });
                lchartDatas.Add(new
                {
                    label = "<" + 2.ToString() + "M",
                    value = _data.Where(x => x.created_on >= fromDate && x.created_on <= toDate).Sum(x => x.Isdebt_open_2mNull() ? 0 : x.debt_open_2m)
                });

                // The third bucket sums debt_open, a different column from the debt_open_1m and
                // debt_open_2m buckets, under a translated label.
                lchartDatas.Add(new
                {
                    label = Translate("lblMore"),
                    value = _data.Where(x => x.created_on >= fromDate && x.created_on <= toDate).Sum(x => x.Isdebt_openNull() ? 0 : x.debt_open)
                });
            }

            return lchartDatas;
        }

    }
}
