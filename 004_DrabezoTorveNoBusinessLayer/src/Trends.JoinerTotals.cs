/*
 * Loads trend snapshot rows for one owner (or all, when no owner id is given) over a date range,
 * reusing a per-user cache, and copies them into a private table that backs both the enumerable
 * Trend items and the summary methods. When asked, the constructor also pre-builds weekly and
 * monthly joiner/leaver series as strings exposed through the chart getters. Totals sum every
 * loaded row, while the retention breakdown uses only each owner's latest snapshot in a range and
 * switches to live member counts when the range reaches today.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Trends class for TrendRow historical data
    /// </summary>
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// Private copy of the loaded rows, without deleted ones; every total, chart series and
        /// item is built from this table, not from the cached one.
        /// </summary>
        private readonly STTRENDSDataTable _data;

        private readonly int mOwnerId;
        /// <summary>
        /// Falls back to the current club's id when no owner id (zero or negative) was passed to
        /// the constructor.
        /// </summary>
        private int TrendOwnerId
        {
            get
            {
                if (mOwnerId <= 0)
                    return this.ConnectedUser.CurrentClub.Id;
                return mOwnerId;
            }
        }
        /// <summary>
        /// Looks the owner up among the user's clubs, using the current club when it is not found.
        /// </summary>
        private Club TrendClub
        {
            get
            {
                return this.ConnectedUser.Clubs.FindByClubId(this.TrendOwnerId) ?? this.ConnectedUser.CurrentClub;
            }
        }

        /// <summary>
        /// Groups rows by owner and keeps the row with the newest created_on for each. On equal
        /// timestamps the stable ordering keeps the first such row in input order.
        /// </summary>
        private static List<STTRENDSRow> LatestSnapshotPerOwner(IEnumerable<STTRENDSRow> aRows)
        {
            return aRows.GroupBy(x => x.owner_id)
                        .Select(g => g.OrderByDescending(x => x.created_on).First())
                        .ToList();
        }

        /// <summary>
        /// Mirror of LatestSnapshotPerOwner, keeping each owner's oldest row instead.
        /// </summary>
        private static List<STTRENDSRow> EarliestSnapshotPerOwner(IEnumerable<STTRENDSRow> aRows)
        {
            return aRows.GroupBy(x => x.owner_id)
                        .Select(g => g.OrderBy(x => x.created_on).First())
                        .ToList();
        }
        #region Month Chart

        /// <summary>
        /// The label and series fields start empty and are filled only by the constructor when bar
        /// charts are requested; otherwise the getters return empty strings.
        /// </summary>
        private readonly string mLabelMonths = "";

        public string GetBarChartMonthLabels { get { return this.mLabelMonths; } }

        private readonly string mLabelWeeks = "";
        private readonly string mDataLeavers_Week = "";
        private readonly string mDataJoiners_Week = "";
        private readonly string mDataLeavers_Month = "";
        private readonly string mDataJoiners_Month = "";

        /// <summary>
        /// Difference between the end and start period values; negative when the period shrank.
        /// </summary>
        public int Growth()
        {
            return this.EndPeriod() - this.StartPeriod();
        }

        /// <summary>
        /// This and the following totals add the column over every loaded row in the range,
        /// counting nulls as 0.
        /// </summary>
        public int TotalJoiners()
        {
            return _data.Sum(x => (x.IsjoinersNull() ? 0 : x.joiners));
        }

        public int TotalNewJoiners()
        {
            return _data.Sum(x => (x.IsnewjoinersNull() ? 0 : x.newjoiners));
        }

        public int TotalReJoiners()
        {
            return _data.Sum(x => (x.IsrejoinersNull() ? 0 : x.rejoiners));
        }

        public int TotalExJoiners()
        {
            return _data.Sum(x => (x.IsexjoinersNull() ? 0 : x.exjoiners));
        }

        public int TotalLeavers()
        {
            return _data.Sum(x => (x.IsleaversNull() ? 0 : x.leavers));
        }

        public string GetBarChartWeekLabels { get { return this.mLabelWeeks; } }

        public string GetMonthWiseBarChart_LeaversData { get { return this.mDataLeavers_Month; } }

        public string GetMonthWiseBarChart_JoinersData { get { return this.mDataJoiners_Month; } }

        public string GetWeekWiseBarChart_LeaversData { get { return this.mDataLeavers_Week; } }

        public string GetWeekWiseBarChart_JoinersData { get { return this.mDataJoiners_Week; } }

        #endregion Month Chart

        /// <summary>
        /// Date parts only are used for the cache key and the query, so times of day on the
        /// arguments are ignored for loading.
        /// </summary>
        public Trends(ConnectedUser aConnectedUser, DateTime aFromDate, DateTime aToDate, int aOwnerId = 0, bool aHasBindBarChart = false, bool aHasBindWeeklyChart = true)
            : base(aConnectedUser)
        {
            mOwnerId = aOwnerId;
            // The key combines owner id and both dates as "owner|yyyyMMdd|yyyyMMdd", so each
            // owner/range pair is fetched from the database once per connected user.
            var mKey = aOwnerId.ToString() + "|" + aFromDate.Date.ToString("yyyyMMdd") + "|" + aToDate.Date.ToString("yyyyMMdd");
            var mData = this.ConnectedUser.GetCachedTrends(mKey);
            if (mData == null)
            {
                using (var mTA = this.TableAdapters.TrendsTableAdapter)
                {
                    mData = mTA.GetDataByInterval(aFromDate.Date, aToDate.Date, aOwnerId);
                    this.ConnectedUser.SetCachedTrends(mKey, mData);
                }
            }
            _data = new STTRENDSDataTable();
            // Rows are imported one by one into a fresh table, so later work here operates on
            // copies rather than on the cached table's rows.
            foreach (STTRENDSRow mRow in mData.Rows)
            {
                if (mRow.RowState != DataRowState.Deleted)
                    _data.ImportRow(mRow);
            }
            this.BuildItems();
            if (aHasBindBarChart)
            {
                DateTime mfirstDate = aFromDate;
                DateTime mlastDate = aToDate;
                int mTotaljoiners = 0, mTotalleavers = 0;
                // Weekly buckets start at aFromDate and step 7 days while the start is at most
                // seven days past aToDate. For a range covering days 1 to 10 of a month, buckets
                // start on days 1, 8 and 15, giving three labels.
                if (aHasBindWeeklyChart)
                {
                    while (mfirstDate <= mlastDate.AddDays(7))
                    {
                        // Each bucket rescans all rows and takes those whose date falls in [start,
                        // start + 7 days).
                        foreach (STTRENDSRow mRow in _data.OrderBy(x => x.created_on).ToList())
                        {
                            if (mRow.created_on.Date < mfirstDate.Date) continue;
                            if (!(mRow.created_on.Date < mfirstDate.Date.AddDays(7))) continue;
                            if (!mRow.IsleaversNull()) mTotalleavers += mRow.leavers;
                            if (!mRow.IsjoinersNull()) mTotaljoiners += mRow.joiners;
                        }
                        // The label is appended with the flag set to true and the counts with
                        // false; the three series grow in step, one entry per bucket.
                        this.mLabelWeeks = this.GenerateJsonString(this.mLabelWeeks, mfirstDate.ToString("dd/MM"), true);
                        this.mDataJoiners_Week = this.GenerateJsonString(this.mDataJoiners_Week, Convert.ToString(mTotaljoiners), false);
                        this.mDataLeavers_Week = this.GenerateJsonString(this.mDataLeavers_Week, Convert.ToString(mTotalleavers), false);
                        // Counters are reset so each bucket holds only its own week.
                        mTotaljoiners = 0; mTotalleavers = 0;
                        mfirstDate = mfirstDate.AddDays(7);
                    }
                }
                mfirstDate = aFromDate;
                mlastDate = aToDate;
                mTotaljoiners = 0; mTotalleavers = 0;
                // Months step from aFromDate one at a time; the second condition keeps the final
                // month even when the stepped day passes aToDate. From the 15th of January to the
                // 10th of March, the 15th of March is past the end but in the same month, so March
                // is included and April stops the loop.
                while (mfirstDate <= mlastDate.AddDays(1) || (mfirstDate.Year == mlastDate.Year && mfirstDate.Month == mlastDate.Month))
                {
                    foreach (STTRENDSRow mRow in _data.OrderBy(x => x.created_on).ToList())
                    {
                        // Month buckets match on calendar month and year only, so a bucket covers
                        // the whole month even outside the requested day range.
                        if (mRow.created_on.Month != mfirstDate.Month) continue;
                        if (mRow.created_on.Year != mfirstDate.Year) continue;
                        if (!mRow.IsleaversNull())
                            mTotalleavers += mRow.leavers;
                        if (!mRow.IsjoinersNull())
                            mTotaljoiners += mRow.joiners;
                    }
                    this.mLabelMonths = this.GenerateJsonString(this.mLabelMonths, mfirstDate.ToString("MMM yy"), true);
                    this.mDataJoiners_Month = this.GenerateJsonString(this.mDataJoiners_Month, Convert.ToString(mTotaljoiners), false);
                    this.mDataLeavers_Month = this.GenerateJsonString(this.mDataLeavers_Month, Convert.ToString(mTotalleavers), false);
                    mTotaljoiners = 0; mTotalleavers = 0;
                    mfirstDate = mfirstDate.AddMonths(1);
                }
            }
        }

        /// <summary>
        /// Rebuilds the Trend items from the private table under the shared lock, replacing any
        /// existing items.
        /// </summary>
        private void BuildItems()
        {
            lock (this.Lock)
            {
                this.Items.Clear();
                foreach (STTRENDSRow mRow in _data.Rows)
                {
                    if (mRow.RowState == DataRowState.Deleted) continue;
                    this.Items.Add(new Trend(this.ConnectedUser, mRow));
                }
            }
        }

        /// <summary>
        /// Returns six tuples of translated label, count and a status code, with suspended coded
        /// -1.
        /// </summary>
        public object GetRetenstionsStatusAnalyticData(DateTime fromDate, DateTime toDate, ChartDateFilterEnum aFilter)
        {
            List<object> oCS = new List<object>();
            // Only rows created within the given range count, and only the newest of those per
            // owner, so an owner with several snapshots is not counted more than once.
            var latestSnaps = LatestSnapshotPerOwner(_data.Where(x => x.created_on >= fromDate && x.created_on <= toDate));
            var lLowRisk = latestSnaps.Sum(x => (x.Isretention_low_riskNull() ? 0 : x.retention_low_risk));
            var lMediumRisk = latestSnaps.Sum(x => (x.Isretention_medium_riskNull() ? 0 : x.retention_medium_risk));
            var lHighRisk = latestSnaps.Sum(x => (x.Isretention_high_riskNull() ? 0 : x.retention_high_risk));
            var lSleeping = latestSnaps.Sum(x => (x.Isretention_sleepingNull() ? 0 : x.retention_sleeping));
            var lSuspended = latestSnaps.Sum(x => (x.IssuspendedNull() ? 0 : x.suspended));
            var lVisitor = latestSnaps.Sum(x => (x.Isretention_visitorNull() ? 0 : x.retention_visitor));

            // When the range reaches today, the snapshot sums are replaced by current counts read
            // from the member table.
            if (toDate.Date >= this.ConnectedUser.Today)
            {

                // With a specific owner only that owner is counted; otherwise the owners present
                // in the snapshots are used. If there are no snapshots and no owner, the list is
                // empty and the snapshot sums (all zero) are kept.
                List<int> MemberCountClubList = mOwnerId <= 0 ? latestSnaps.Select(x => x.owner_id).Distinct().ToList() : new List<int> { mOwnerId };

                if (MemberCountClubList.Count > 0)
                {
                    // Reset first so any status with no member rows reports 0 rather than its
                    // snapshot value.
                    lLowRisk = 0; lMediumRisk = 0; lHighRisk = 0; lSleeping = 0; lSuspended = 0; lVisitor = 0;

                    {
                        using (var conn = this.ConnectedUser.GetConnection())
                        {
                            // Members with no retention status are grouped under 0; that group and
                            // any id not in the switch are ignored.
                            using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(
                                "SELECT ISNULL(retention_status_id, 0), COUNT(*) FROM Member.STMEMBER WHERE owner IN (" + string.Join(",", MemberCountClubList) + ") GROUP BY ISNULL(retention_status_id, 0)", conn))
                            {
                                cmd.CommandTimeout = 60;
                                using (var rdr = cmd.ExecuteReader())
                                {
                                    while (rdr.Read())
                                    {
                                        int cnt = rdr.GetInt32(1);
                                        switch (rdr.GetInt32(0))
                                        {
                                            case (int)RetentionStatusType.LowRisk: lLowRisk = cnt; break;
                                            case (int)RetentionStatusType.MediumRisk: lMediumRisk = cnt; break;
                                            case (int)RetentionStatusType.HighRisk: lHighRisk = cnt; break;
                                            case (int)RetentionStatusType.Sleeping: lSleeping = cnt; break;
                                            case (int)RetentionStatusType.Suspended: lSuspended = cnt; break;
                                            case (int)RetentionStatusType.Visitor: lVisitor = cnt; break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            oCS.Add(new Tuple<string, int, int>(Translate("lblLowrisk"), lLowRisk, 1));
            oCS.Add(new Tuple<string, int, int>(Translate("lblMediumrisk"), lMediumRisk, 2));
            oCS.Add(new Tuple<string, int, int>(Translate("lblhighrisk"), lHighRisk, 3));
            oCS.Add(new Tuple<string, int, int>(Translate("lblSleeping"), lSleeping, 4));
            oCS.Add(new Tuple<string, int, int>(Translate("lblsuspended"), lSuspended, -1));
            oCS.Add(new Tuple<string, int, int>(Translate("lblvisitor"), lVisitor, 5));
            return oCS;
        }
    }
}
