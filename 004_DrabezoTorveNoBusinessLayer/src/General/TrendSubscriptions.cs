/*
 * Loads subscription trend rows and turns them into chart data. The rows come either from the
 * whole STTRENDSUB table or from a date interval filtered by an owner id. Each constructor fills
 * mTrendActiveCount first and then calls ResetList, which rebuilds Items under Lock from the rows
 * that are not deleted. Each chart method takes a copy of Items under the same lock and works only
 * on that copy. Each returns an ExpandoObject whose data property holds the chart values; the line
 * chart also carries labels.
 */
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Dynamic;

namespace Drabezo.TorveNo.BusinessLayer.General
{
   public class TrendSubscriptions : BaseEnumerable<TrendSubscription>
    {
        /// <summary>
        /// Table trn SttrendSub
        /// </summary>
        private DataLayer.DLGeneral.STTRENDSUBDataTable mTrendActiveCount;
        /// <summary>
        /// Database Default Constructor
        /// </summary>
        /// <param name="aConnectedUser"></param>
        public TrendSubscriptions(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            // The adapter is disposed once the table is filled; the filled table stays in
            // mTrendActiveCount.
            using (DataLayer.DLGeneralTableAdapters.STTRENDSUBTableAdapter lAdapter = TableAdapters.TrendSubTableAdapter)
            {
                mTrendActiveCount = lAdapter.GetData();
                ResetList();
            }
        }

        public TrendSubscriptions(ConnectedUser aConnectedUser, DateTime aFromDate, DateTime aToDate, int aOwnerId = 0)
            : base(aConnectedUser)
        {
            mTrendActiveCount = new DataLayer.DLGeneral.STTRENDSUBDataTable();
            using (DataLayer.DLGeneralTableAdapters.STTRENDSUBTableAdapter lAdapter = TableAdapters.TrendSubTableAdapter)
            {
                // The owner id defaults to 0 and is passed unchanged to the adapter query.
                lAdapter.FillByInterval(mTrendActiveCount, aFromDate, aToDate, aOwnerId);
                ResetList();
            }
        }
        /// <summary>
        /// Reset returned Data
        /// </summary>
        private void ResetList() 
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DataLayer.DLGeneral.STTRENDSUBRow lRow in mTrendActiveCount.Rows)
                {
                    // Rows in the Deleted state are skipped, because reading the fields of a
                    // deleted DataRow throws.
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(
                            new TrendSubscription(ConnectedUser, lRow)
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Get piechart
        /// </summary>
        /// <returns></returns>
        public dynamic GetActiveSubcriptionAnalyticData()
        {

            List<TrendSubscription> trendData;
            lock (Lock)
            {
                // The LINQ work below runs on this copy, so the lock is released straight after
                // copying.
                trendData = this.Items.ToList();               
            }

            dynamic objData = new ExpandoObject();
            if (trendData.Count() > 0)
            {
                // Groups rows by SubId and ranks the groups by their summed ActiveCount, keeping
                // at most 20. t_sum covers only those 20, so each percentage is a share of the top
                // 20 and not of every row. Example: groups of 30 and 10 give t_sum 40, so the
                // labels end in [75%] and [25%]. The zero check avoids dividing by zero when every
                // count is 0.
                var query = trendData.GroupBy(y => y.SubId)
                    .OrderByDescending(x => x.Sum(y => y.ActiveCount)).Take(20);
                // sum of total count 
                int t_sum = query.Sum(x => x.Sum(y => y.ActiveCount));
                objData.data = query.Select(x => new { label = x.FirstOrDefault().subscription.Description + " [" + Convert.ToString(ConnectedUser.RoundMoney(t_sum == 0 ? 0 : ((decimal)x.Sum(y => y.ActiveCount) * 100 / t_sum))) + "%]", value = (decimal)x.Sum(y => y.ActiveCount) })
                .OrderByDescending(x => x.value).ToArray();
            }
            else
            {
                // With no rows, data is null rather than an empty array.
                objData.data = null;
            }
            return objData;
        }
        /// <summary>
        /// get linechart analytic data
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public dynamic GetActiveSubcriptionMonthlyDataSum(DateTime fromDate, DateTime toDate)
        {
            List<TrendSubscription> trendData;
            lock (Lock)
            {
                trendData = this.Items.ToList();
            }
            List<int> listCount = new List<Int32>();
            List<string> listLabel = new List<string>();
            // Counts whole calendar months and ignores the day of the month. Buckets start with
            // the month after fromDate's month, so that month is not included. Example: 15 Jan to
            // 10 Apr gives monthSpan 3 and buckets for Feb, Mar and Apr. If toDate falls in the
            // same month as fromDate or an earlier one, both lists stay empty.
            int monthSpan = (((toDate.Year - fromDate.Year) * 12) + (toDate.Month - fromDate.Month));
            DateTime startDate = new DateTime(fromDate.Year, fromDate.Month, 1).AddMonths(1);
            DateTime endDate = startDate.AddMonths(1).AddDays(-1);
            for (int i = 1; i <= monthSpan; i++)
            {
                listLabel.Add(startDate.ToString("yy-MMM"));

                // Compares dates by day, with both ends inclusive. A month with no matching rows
                // adds 0, which keeps the counts aligned with the labels.
                listCount.Add(trendData.Where(x => x.CreatedOn.Date >= startDate.Date && x.CreatedOn.Date <= endDate.Date).Sum(x => x.ActiveCount));
                startDate = startDate.AddMonths(1);
                // endDate is recomputed from the new startDate so that each bucket ends on its own
                // month's last day.
                endDate = startDate.AddMonths(1).AddDays(-1);
            }
            dynamic data;
            // labels and data are parallel lists of the same length, one entry per month.
            data = CommonHelper.GetExpandoObject("labels", listLabel);
            CommonHelper.bindExpandoPropertyByType(data, "data", listCount);
            return data;
        }

        /// <summary>
        /// get bar chart data for subscription distribution
        /// </summary>
        /// <returns></returns>
        public dynamic GetMembershipTypeDistributionData()
        {
            List<TrendSubscription> trendData;
            lock (Lock)
            {
                trendData = this.Items.ToList();
            }
            dynamic objData = new ExpandoObject();
            if (trendData.Any())
            {
                var groupResult = trendData.GroupBy(x => x.SubId);
                // Unlike the pie chart, this keeps every SubId with no top-20 cut. Each label
                // comes from the first row's subscription description, and the value is the
                // integer sum of ActiveCount.
                objData.data = groupResult.Select(x => new { label = x.First().subscription.Description, value = x.Sum(y => y.ActiveCount) })
              .OrderByDescending(x => x.value).ToArray();
            }
            else
            {
                objData.data = null;
            }

            return objData;
        }
    }
}
