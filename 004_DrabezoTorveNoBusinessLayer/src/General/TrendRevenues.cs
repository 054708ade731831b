/*
 * Loads revenue rows for one date interval and owner into a typed data table, wraps each
 * non-deleted row as a TrendRevenue item, and answers totals and chart series from that item list.
 * The constructor fills the table and then builds the list under the shared lock. Each query
 * method copies the list under that lock and filters the copy by CreatedOn date outside it.
 * GetRevenueAmount returns one rounded sum for a filter. GetRevenueAnalyticData builds per-day,
 * per-week or per-month buckets, limited to the user's active clubs, and returns them with labels
 * in an expando object.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer.General
{
    public class TrendRevenues : BaseEnumerable<TrendRevenue>
    {
        private STTRENDREVENUEDataTable mTrendRevenue;
        /// <summary>
        /// Sums the amount column over every row of the table rather than over Items, and does not
        /// round the result.
        /// </summary>
        public decimal TotalTrendRevenue()
        {
            return mTrendRevenue.Sum((STTRENDREVENUERow x) => x.amount);
        }

        public TrendRevenues(ConnectedUser aConnectedUser, DateTime aFromDate, DateTime aToDate, int aOwnerId) : base(aConnectedUser)
        {
            mTrendRevenue = new STTRENDREVENUEDataTable();
            using DataLayer.DLGeneralTableAdapters.STTRENDREVENUETableAdapter lTableAdapter = TableAdapters.TrendRevenueTableAdapter;
            // The table only has rows once this fill has run, so ResetList has to come after it.
            lTableAdapter.FillByInterval(mTrendRevenue, aFromDate, aToDate, aOwnerId);
            ResetList();
        }

        private void ResetList()
        {
            // The list is cleared and refilled inside the lock, so a method copying Items never
            // sees a half-built list.
            lock(Lock)
            {
                Items.Clear();
                var lRows = mTrendRevenue.Rows;
                foreach (STTRENDREVENUERow lRow in lRows)
                {
                    if (lRow.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new TrendRevenue(ConnectedUser, lRow));
                    }
                }
            }
        }

        public decimal GetRevenueAmount(ChartDateFilterEnum aFilter)
        {
            System.Collections.Generic.List<TrendRevenue> lItems;
            lock(Lock)
            {
                // The snapshot lets the date filtering run without holding the lock.
                lItems = Items.ToList();
            }
            decimal finalResult = 0.0M;
            if (aFilter == ChartDateFilterEnum.today || aFilter == ChartDateFilterEnum.last7days)
            {
                // For today the range is just today's date. For last7days it covers eight calendar
                // dates, for example the 3rd through the 10th when run on the 10th.
                DateTime lStart = aFilter == ChartDateFilterEnum.today ? DateTime.Now : DateTime.Now.AddDays(-7);
                finalResult = ConnectedUser.RoundMoney(lItems.Where((TrendRevenue x) => x.CreatedOn.Date >= lStart.Date && x.CreatedOn.Date <= DateTime.Now.Date).Sum((TrendRevenue y) => y.Amount));
            }
            else if (aFilter == ChartDateFilterEnum.thismonth || aFilter == ChartDateFilterEnum.previousmonth || aFilter == ChartDateFilterEnum.last30days || aFilter == ChartDateFilterEnum.last1year)
            {
                DateTime lCurrentMonthFirstDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                // If now is 15 March, last30days starts on 15 Feb, thismonth on 1 March, last1year
                // on 1 March of the previous year, and previousmonth on 1 Feb.
                DateTime lStartDate = ((aFilter == ChartDateFilterEnum.last30days) ? DateTime.Now.AddMonths(-1) : ((aFilter == ChartDateFilterEnum.thismonth) ? lCurrentMonthFirstDate : ((aFilter == ChartDateFilterEnum.last1year) ? lCurrentMonthFirstDate.AddYears(-1) : ((aFilter != ChartDateFilterEnum.previousmonth) ? lCurrentMonthFirstDate : lCurrentMonthFirstDate.AddMonths(-1)))));
                // For previousmonth the range ends on the last day of the previous month. Every
                // other filter ends today. Filters not listed in either branch return 0.
                DateTime lEndDate = ((aFilter == ChartDateFilterEnum.previousmonth) ? lCurrentMonthFirstDate.AddDays(-1.0) : DateTime.Now);
                finalResult = ConnectedUser.RoundMoney(lItems.Where((TrendRevenue x) => x.CreatedOn.Date >= lStartDate.Date && x.CreatedOn.Date <= lEndDate.Date).Sum((TrendRevenue y) => y.Amount));
            }
            return finalResult;
        }
        public object GetRevenueAnalyticData(DateTime fromDate, DateTime toDate, ChartDateFilterEnum afilter)
        {
            System.Collections.Generic.List<TrendRevenue> lItems;
            lock(Lock)
            {
                lItems = Items.ToList();
            }
            dynamic finalResult = new ExpandoObject();
            List<decimal> lAmounts = new List<decimal>();
            List<string> lLabels = new List<string>();
            decimal totalAmount = 0.0M;
            finalResult.ChartId = "";
            // Unlike GetRevenueAmount, every bucket below counts only items whose OwnerId is in
            // this array.
            int[] ActiveClubIds = ConnectedUser.Clubs.GetActiveAndCurrentClubs();
            finalResult.Data = ConnectedUser.Currency;
            if (afilter == ChartDateFilterEnum.today || afilter == ChartDateFilterEnum.last7days)
            {
                // Today gives one bucket for fromDate. For last7days, fromDate moves forward a day
                // before each bucket, so the buckets are fromDate+1 through fromDate+7.
                int i = ((afilter == ChartDateFilterEnum.today) ? 1 : 7);
                for (int j = 1; j <= i; j++)
                {
                    if (afilter == ChartDateFilterEnum.last7days)
                    {
                        fromDate = fromDate.AddDays(1);
                    }
                    // Sum runs at once, so each bucket uses the value fromDate has at that point
                    // in the loop.
                    lAmounts.Add(ConnectedUser.RoundMoney(lItems.Where((TrendRevenue x) => x.CreatedOn.Date == fromDate.Date && ActiveClubIds.Contains(x.OwnerId)).Sum((TrendRevenue y) => y.Amount)));
                    lLabels.Add(fromDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            else if (afilter == ChartDateFilterEnum.thismonth || afilter == ChartDateFilterEnum.previousmonth)
            {
                DateTime lStartDate = fromDate;
                DateTime lEndDate = fromDate;
                int lTotalDays = toDate.Subtract(fromDate).Days;
                // The number of weeks, rounded up. For example, 1st to 31st is 30 days, which
                // gives 4 + 1 = 5 buckets. A zero-day span gives no buckets.
                int lLoopCount = lTotalDays / 7 + ((lTotalDays % 7 > 0) ? 1 : 0);
                for (int j = 1; j <= lLoopCount; j++)
                {
                    // The first bucket runs from fromDate through fromDate+7. Each later bucket
                    // starts the day after the previous end, and the last end is clamped to
                    // toDate.
                    lEndDate = lEndDate.AddDays(7);
                    if (lEndDate > toDate)
                    {
                        lEndDate = toDate;
                    }
                    lAmounts.Add(ConnectedUser.RoundMoney(lItems.Where((TrendRevenue x) => x.CreatedOn.Date >= lStartDate.Date && x.CreatedOn.Date <= lEndDate.Date && ActiveClubIds.Contains(x.OwnerId)).Sum((TrendRevenue y) => y.Amount)));
                    // Each week is labelled by its end date.
                    lLabels.Add(lEndDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    lStartDate = lEndDate.AddDays(1);
                }
            }
            else if (afilter == ChartDateFilterEnum.last1year || afilter == ChartDateFilterEnum.last2year)
            {
                // Month difference. For example, 15 Mar 2023 to 10 Mar 2024 gives 12.
                var lMonthCount = (toDate.Year - fromDate.Year) * 12 + toDate.Month - fromDate.Month;
                // Starts at the first of the month after fromDate, and December rolls over to
                // January of the next year. For example, 15 Mar 2023 gives a first bucket from 1
                // Apr 2023 to 30 Apr 2023.
                var startDate = (fromDate.Month == 12) ? new DateTime((fromDate.Year + 1), 1, 1) : ((fromDate.Month != 24) ? new DateTime(fromDate.Year, (fromDate.Month + 1), 1) : new DateTime((fromDate.Year + 1), 1, 1));
                var endDate = startDate.AddMonths(1).AddDays(-1);
                // Ensures at least one monthly bucket when both dates fall in the same month.
                if (lMonthCount == 0) { lMonthCount = 1; }
                for (int lLoop = 1; lLoop <= lMonthCount; lLoop++)
                {
                    var lAmount = ConnectedUser.RoundMoney(lItems.Where((TrendRevenue x) => x.CreatedOn.Date >= startDate.Date && x.CreatedOn.Date <= endDate.Date && ActiveClubIds.Contains(x.OwnerId)).Sum((TrendRevenue x) => x.Amount));
                    // Each month is labelled by its first date.
                    lLabels.Add(startDate.ToString("dd/MM/yyyy",System.Globalization.CultureInfo.InvariantCulture));
                    totalAmount += ConnectedUser.RoundMoney(lAmount);
                    lAmounts.Add(lAmount);
                    startDate = startDate.AddMonths(1);
                    endDate = startDate.AddMonths(1).AddDays(-1);
                }
            }
            // Recomputed from the bucket amounts, which replaces the running total kept in the
            // monthly loop.
            totalAmount = ConnectedUser.RoundMoney(lAmounts.Sum((decimal x) => x));
            finalResult.Data = CommonHelper.AddNewPropertyInObject(finalResult.Data, "total", totalAmount);
            finalResult.Data = CommonHelper.AddNewPropertyInObject(finalResult.Data, "labels", CommonHelper.SerializeObject(lLabels.ToArray(), false));
            // The data series is null unless the total is greater than zero.
            finalResult.Data = CommonHelper.AddNewPropertyInObject(finalResult.Data, "data", totalAmount > 0 ? lAmounts.ToArray() : null);
            var lData = finalResult.Data;
            // Data is set aside and removed from the result, then added back below as its
            // serialized form.
            finalResult = CommonHelper.RemoveObjectProperty(finalResult, new string[1] { "Data" });
            finalResult.Data = CommonHelper.SerializeObject(lData);
            return finalResult;
        }
    }
}
