/*
 * Builds the chart and table data for revenue and member trend views: monthly recurring revenue
 * (MRR) per month, its month and year growth, per-member upgrades and downgrades, and joiner and
 * leaver counts with a three-month outlook. The MRR methods read subscription rows through
 * ReadMrrRows(GetMrrSourceRows(...)) and keep the rows running on an as-of day. They pass those
 * rows through DedupeMrrRows and sum MonthlyEquivalentValue. The member methods sum the joiners
 * and leavers already held in _data, while the outlook's leaver figures come from a direct SQL
 * query. Each public analytic method returns an ExpandoObject whose Data holds the payload as
 * serialized by CommonHelper.SerializeObject.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Microsoft.Data.SqlClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Serialization;
namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// Produces one MRR point per calendar month, from the first of fromDate's month and
        /// stopping before toDate, so a toDate on the first of a month leaves that month out. For
        /// example, fromDate in mid-January and toDate on the first of April gives January,
        /// February and March. A null aClubToday falls back to ConnectedUser.Today. aMemberCounts
        /// receives, in the same order as Data, the number of distinct members behind each month's
        /// figure.
        /// </summary>
        private KpiChartData<decimal> GetMrrKpiData(DateTime fromDate, DateTime toDate, int clubId, DateTime? aClubToday, out List<int> aMemberCounts)
        {
            // All rows for the whole range are read once here; each month below only filters this
            // list in memory.
            List<MrrRow> lOps = ReadMrrRows(GetMrrSourceRows(fromDate, toDate, clubId));

            DateTime lClubToday = aClubToday ?? ConnectedUser.Today;

            List<string> lLabels = new List<string>();
            List<decimal> lData = new List<decimal>();
            aMemberCounts = new List<int>();
            for (DateTime lMonth = new DateTime(fromDate.Year, fromDate.Month, 1); lMonth < toDate; lMonth = lMonth.AddMonths(1))
            {
                DateTime lMonthEnd = new DateTime(lMonth.Year, lMonth.Month, DateTime.DaysInMonth(lMonth.Year, lMonth.Month));
                // Months ending after the club's today are measured as of today, so a range
                // reaching into the future repeats today's MRR for those months.
                DateTime lAsOfDate = lMonthEnd < lClubToday ? lMonthEnd : lClubToday;

                // A row counts when it began on or before the as-of day and either has no end or
                // ends on or after it, so a subscription ending on the month's last day still
                // counts for that month. Deduplication runs per month, after filtering.
                List<MrrRow> lRows = DedupeMrrRows(lOps.Where(r => r.SubBegin.Date <= lAsOfDate && (!r.SubEnd.HasValue || r.SubEnd.Value.Date >= lAsOfDate))).ToList();
                decimal lMrr = lRows.Sum(MonthlyEquivalentValue);
                lLabels.Add(lMonth.ToString("MMM yy"));
                lData.Add(ConnectedUser.RoundMoney(lMrr));
                // Distinct, so a member with several running rows counts once.
                aMemberCounts.Add(lRows.Select(r => r.MemberId).Distinct().Count());
            }
            return new KpiChartData<decimal>
            {
                Labels = lLabels,
                Data = lData
            };
        }

        /// <summary>
        /// The MRR as it stood on a given day, summed over the subscriptions that ran on that day.
        /// </summary>
        public decimal GetMrrOn(DateTime aDate, int clubId)
        {
            DateTime lDay = aDate.Date;
            // The source is asked for this single day, and the same running-on-the-day test used
            // for the monthly figures is applied after reading.
            IEnumerable<MrrRow> lRows = ReadMrrRows(GetMrrSourceRows(lDay, lDay, clubId)).Where(r => r.SubBegin.Date <= lDay && (!r.SubEnd.HasValue || r.SubEnd.Value.Date >= lDay));
            return ConnectedUser.RoundMoney(DedupeMrrRows(lRows).Sum(MonthlyEquivalentValue));
        }

        /// <summary>
        /// Every member's own MRR as it stands today, summed over all of the member's running
        /// subscriptions, so that a member with more than one counts once, at the total paid each month.
        /// </summary>
        public Dictionary<int, decimal> GetPerMemberMrr(int clubId)
        {
            DateTime lClubToday = ConnectedUser.Today;
            IEnumerable<MrrRow> lRows = ReadMrrRows(GetMrrSourceRows(lClubToday, lClubToday, clubId)).Where(r => r.SubBegin.Date <= lClubToday && (!r.SubEnd.HasValue || r.SubEnd.Value.Date >= lClubToday));
            // Rounding happens per member after summing, so these values can differ by rounding
            // from a club total that is rounded once, as in GetMrrOn. Members with no row running
            // today are absent from the dictionary rather than present with zero.
            return DedupeMrrRows(lRows).GroupBy(r => r.MemberId).ToDictionary(g => g.Key, g => ConnectedUser.RoundMoney(g.Sum(MonthlyEquivalentValue)));
        }

        /// <summary>
        /// Turns an ISO currency code into a display symbol. Null or empty input gives an empty
        /// string. Anything that is not exactly three letters is returned unchanged, as is a code
        /// that no enumerated culture's region uses.
        /// </summary>
        public static string GetCurrencySymbol(string aCurrencyCode)
        {
            if (string.IsNullOrEmpty(aCurrencyCode))
            {
                return string.Empty;
            }
            if (aCurrencyCode.Length != 3 || !aCurrencyCode.All(char.IsLetter))
            {
                return aCurrencyCode;
            }
            // The first specific culture whose region uses this currency decides both the symbol
            // and its spacing, so for a currency shared by several regions the result depends on
            // the order in which cultures are enumerated.
            foreach (CultureInfo lCulture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                try
                {
                    // RegionInfo throws ArgumentException for culture names it cannot map to a
                    // region; the catch below skips those cultures.
                    RegionInfo lRegion = new RegionInfo(lCulture.Name);
                    if (string.Equals(lRegion.ISOCurrencySymbol, aCurrencyCode, StringComparison.OrdinalIgnoreCase))
                    {
                        // Positive patterns 2 and 3 are the ones with a space between symbol and
                        // number ("$ n" and "n $"), so a trailing space is appended for them.
                        return (lCulture.NumberFormat.CurrencyPositivePattern == 2 || lCulture.NumberFormat.CurrencyPositivePattern == 3)
                            ? lRegion.CurrencySymbol + " "
                            : lRegion.CurrencySymbol;
                    }
                }
                catch (ArgumentException)
                {
                    // skip cultures without a valid region
                }
            }
            return aCurrencyCode;
        }
        /// <summary>
        /// Returns MRR for the requested months, the same months one year earlier, month-on-month
        /// and year-on-year percentages, and the net change across the range.
        /// </summary>
        public object GetMrrAnalyticData(DateTime fromDate, DateTime toDate, int clubId)
        {

            // Fetch one year before the requested start so the first month always has a comparison baseline
            DateTime lBaselineStart = fromDate.AddYears(-1);
            // The member counts are discarded, and null lets the series use the club's today.
            KpiChartData<decimal> lKpiData = GetMrrKpiData(lBaselineStart, toDate, clubId, null, out _);

            // Count how many data points fall within the requested range
            int lRecentCount = 0;
            // Uses the same month stepping as GetMrrKpiData, so this equals the number of points
            // that fall inside the requested range.
            for (DateTime lChkDate = new DateTime(fromDate.Year, fromDate.Month, 1); lChkDate < toDate; lChkDate = lChkDate.AddMonths(1)) lRecentCount++;

            // With a three-month range the series has 15 points. The last three (indices 12 to 14)
            // are the range, and the Take below picks indices 0 to 2, the same calendar months one
            // year earlier.
            int lStartIndex = Math.Max(0, lKpiData.Data.Count - lRecentCount);
            List<string> lDataLabels = lKpiData.Labels.Skip(lStartIndex).ToList();
            List<decimal> lDataPoints = lKpiData.Data.Skip(lStartIndex).ToList();
            List<decimal> lBaselineValues = lKpiData.Data.Take(lRecentCount).ToList();

            List<object> lTableData = new List<object>();
            for (int i = 0; i < lDataLabels.Count; i++)
            {
                // The first row has no earlier month inside the range, so its month change is 0
                // rather than a comparison with the baseline series.
                decimal lPrev = i > 0 ? lDataPoints[i - 1] : 0;
                decimal lYear = i < lBaselineValues.Count ? lBaselineValues[i] : 0;

                // A percentage is 0 whenever its reference value is 0 or negative, which also
                // avoids division by zero. For example, 200 followed by 250 gives (50 / 200) × 100
                // = 25.
                decimal lChange = lPrev > 0 ? ConnectedUser.RoundMoney(((lDataPoints[i] - lPrev) / lPrev) * 100) : 0;
                decimal lYearChange = lYear > 0 ? ConnectedUser.RoundMoney(((lDataPoints[i] - lYear) / lYear) * 100) : 0;

                lTableData.Add(new
                {
                    Month = lDataLabels[i],
                    Value = lDataPoints[i],
                    YearValue = lYear,
                    Change = lChange,
                    YearChange = lYearChange
                });
            }

            // An empty range makes current, previous and first all 0, so every percentage below
            // falls back to 0, or to null for year growth.
            decimal lCurrent = lDataPoints.LastOrDefault();
            decimal lPrevVal = lDataPoints.Count > 1 ? lDataPoints[lDataPoints.Count - 2] : 0;
            decimal lMomChange = lPrevVal > 0 ? ConnectedUser.RoundMoney(((lCurrent - lPrevVal) / lPrevVal) * 100) : 0;
            // The last baseline value is the month one year before the last month in the range.
            decimal lYearAgoVal = lBaselineValues.LastOrDefault();
            // Baseline months before the first revenue are 0, not true history — a figure against such a
            // baseline would be meaningless, so no year growth is given then
            int lFirstPositive = lKpiData.Data.FindIndex(v => v > 0);
            // With three requested months the baseline covers indices 0 to 2. If revenue first
            // appears at index 2, the check 2 <= 2 holds and year growth is withheld. A first
            // positive at index 0 or 1, or none at all (-1), still allows it.
            bool lPartialBaseline = lFirstPositive > 0 && (lBaselineValues.Count - 1) <= lFirstPositive;
            // Unlike the other percentages, year growth is null rather than 0 when it is not
            // computed.
            decimal? lYearGrowthPct = (lYearAgoVal > 0 && !lPartialBaseline) ? (decimal?)ConnectedUser.RoundMoney(((lCurrent - lYearAgoVal) / lYearAgoVal) * 100) : null;
            decimal lFirst = lDataPoints.FirstOrDefault();
            // Net change compares the last month in the range with the first, not with the
            // baseline.
            decimal lNet = lCurrent - lFirst;
            decimal lNetPct = lFirst > 0 ? ConnectedUser.RoundMoney((lNet / lFirst) * 100) : 0;

            dynamic lResult = new ExpandoObject();
            lResult.Data = CommonHelper.SerializeObject(new
            {
                CurrencySymbol = GetCurrencySymbol(ConnectedUser.Currency),
                Labels = lDataLabels.ToArray(),
                MrrData = lDataPoints.ToArray(),
                BaselineData = lBaselineValues.ToArray(),
                CurrentMrr = lCurrent,
                MonthOnMonthGrowth = lMomChange,
                YearAgoMrr = lYearAgoVal,
                YearGrowthPercent = lYearGrowthPct,
                NetChange = lNet,
                NetChangePercent = lNetPct,
                TableData = lTableData.ToArray()
            }, false);
            return lResult;
        }
        /// <summary>
        /// Splits each month's MRR movement into upgrades (members whose total rose, new members
        /// included) and downgrades (members whose total fell, members who dropped out included),
        /// using per-member totals on each month's as-of day.
        /// </summary>
        public object GetNetMrrChangeAnalyticData(DateTime fromDate, DateTime toDate, int clubId)
        {
            // Per member, the MRR at the end of each month is compared with the month before:
            // increases count as upgrades, decreases as downgrades
            DateTime lMonthStart = new DateTime(fromDate.Year, fromDate.Month, 1);
            // Reading starts on the last day of the month before fromDate, which is the as-of day
            // of the comparison made before the loop.
            List<MrrRow> lRows = ReadMrrRows(GetMrrSourceRows(lMonthStart.AddDays(-1), toDate, clubId));
            DateTime lClubToday = ConnectedUser.Today.Date;

            // Per-member totals stay unrounded here; rounding is applied only to each month's
            // summed upgrades and downgrades.
            Dictionary<int, decimal> MrrPerMemberAsOf(DateTime aAsOf)
            {
                return DedupeMrrRows(lRows.Where(w => w.SubBegin.Date <= aAsOf && (!w.SubEnd.HasValue || w.SubEnd.Value.Date >= aAsOf)))
                    .GroupBy(y => y.MemberId).ToDictionary(br => br.Key, br => br.Sum(MonthlyEquivalentValue));
            }
            // Last day of aMonth's month (aMonth is always a first of month here), capped at the
            // club's today.
            DateTime AsOf(DateTime aMonth)
            {
                DateTime lMonthAsEnd = aMonth.AddMonths(1).AddDays(-1);
                return lMonthAsEnd < lClubToday ? lMonthAsEnd : lClubToday;
            }

            List<string> lLabels = new List<string>();
            List<decimal> lUpgrades = new List<decimal>();
            List<decimal> lDowngrades = new List<decimal>();
            List<decimal> lNetChange = new List<decimal>();
            List<object> lTableData = new List<object>();
            // Seeded with the previous month's totals so the first month in the range has a
            // comparison.
            Dictionary<int, decimal> lPrevPerMember = MrrPerMemberAsOf(AsOf(lMonthStart.AddMonths(-1)));
            for (DateTime lMonth = lMonthStart; lMonth < toDate; lMonth = lMonth.AddMonths(1))
            {
                Dictionary<int, decimal> lPerMember = MrrPerMemberAsOf(AsOf(lMonth));

                decimal lUpgrade = 0;
                decimal lDowngrade = 0;
                // The union covers members present in either month, and a missing member counts as
                // 0. Someone who joined therefore adds their full MRR to upgrades, and someone who
                // left adds theirs to downgrades.
                foreach (int lMemberId in lPrevPerMember.Keys.Union(lPerMember.Keys))
                {
                    // For example, a member going from 50 to 80 adds 30 to upgrades and one going
                    // from 40 to absent adds 40 to downgrades, so the month's net is 30 − 40 =
                    // −10.
                    decimal lDiff = (lPerMember.TryGetValue(lMemberId, out decimal lNow) ? lNow : 0) - (lPrevPerMember.TryGetValue(lMemberId, out decimal lBefore) ? lBefore : 0);
                    if (lDiff > 0)
                    {
                        lUpgrade += lDiff;
                    }
                    else
                    {
                        // Subtracting a negative difference keeps downgrades positive; a zero
                        // difference also lands here but adds nothing.
                        lDowngrade -= lDiff;
                    }
                }
                lPrevPerMember = lPerMember;

                decimal lRoundedUp = ConnectedUser.RoundMoney(lUpgrade);
                decimal lRoundedDown = ConnectedUser.RoundMoney(lDowngrade);
                // Net is taken from the rounded parts, so the three table columns always agree
                // with one another.
                decimal lNet = lRoundedUp - lRoundedDown;
                lLabels.Add(lMonth.ToString("MMM yy"));
                lUpgrades.Add(lRoundedUp);
                lDowngrades.Add(lRoundedDown);
                lNetChange.Add(lNet);
                lTableData.Add(new
                {
                    Month = lMonth.ToString("MMM yy"),
                    Upgrades = lRoundedUp,
                    Downgrades = lRoundedDown,
                    NetChange = lNet
                });
            }

            dynamic lResult = new ExpandoObject();
            lResult.Data = CommonHelper.SerializeObject(new
            {
                CurrencySymbol = GetCurrencySymbol(ConnectedUser.Currency),
                Labels = lLabels.ToArray(),
                Upgrades = lUpgrades.ToArray(),
                Downgrades = lDowngrades.ToArray(),
                NetChange = lNetChange.ToArray(),
                TableData = lTableData.ToArray()
            }, false);
            return lResult;
        }
        /// <summary>
        /// Sums the joiners and leavers recorded for the month of the given date.
        /// </summary>
        public (int Joiners, int Leavers) GetMemberMonthlyCounts(DateTime monthDate)
        {
            // An mOwnerId of 0 lets every owner's rows count, and null joiner or leaver values
            // count as 0. Only the year and month of created_on are compared, so any day of the
            // month can be passed.
            var lMonthStats = _data.Where((STTRENDSRow x) => x.created_on.Year == monthDate.Year && x.created_on.Month == monthDate.Month && (mOwnerId == 0 || x.owner_id == mOwnerId));
            return (lMonthStats.Sum(x => x.IsjoinersNull() ? 0 : x.joiners), lMonthStats.Sum(x => x.IsleaversNull() ? 0 : x.leavers));
        }
        /// <summary>
        /// Unlike the MRR methods, this loop includes toDate's own month (&lt;=). Leavers are
        /// stored negative, and three outlook months are appended after the history.
        /// </summary>
        public object GetMemberGrowthAnalyticData(DateTime fromDate, DateTime toDate, int aClubId)
        {
            var lDataLabels = new List<string>();
            var lJoinedLastMonths = new List<int>();
            var lLeftLastMonths = new List<int>();
            DateTime lMonthlyData = new DateTime(fromDate.Year, fromDate.Month, 1);
            // When the loop ends, lMonthlyData is the first month after the range, and the
            // current-month check below relies on that.
            for (; lMonthlyData <= toDate; lMonthlyData = lMonthlyData.AddMonths(1))
            {
                var lMonthlyCounts = GetMemberMonthlyCounts(lMonthlyData);

                lDataLabels.Add(lMonthlyData.ToString("MMM yy"));
                lJoinedLastMonths.Add(lMonthlyCounts.Joiners);
                lLeftLastMonths.Add(lMonthlyCounts.Leavers * -1);
            }

            // The average runs over the last 6 complete months only — the current month is still
            // incomplete and would understate the average
            DateTime lToday = ConnectedUser.Today.Date;
            int lHistoryCount = lDataLabels.Count;
            // True only when today falls in the loop's last month. A range of a single month keeps
            // that month, so there is still something to average.
            if (lMonthlyData.AddMonths(-1) <= lToday && lToday < lMonthlyData && lHistoryCount > 1)
            {
                // The last month of the loop is the current month, so it is left out
                lHistoryCount--;
            }
            // For example, eight months with today in the last one leave seven complete months,
            // and indices 1 to 6 are averaged.
            int lFirstHistory = Math.Max(0, lHistoryCount - 6);
            int lHistory = lHistoryCount - lFirstHistory;
            // Math.Round uses banker's rounding by default, so an average of 2.5 becomes 2 and 3.5
            // becomes 4.
            int lAverageJoinedCount = lHistory > 0 ? (int)Math.Round(lJoinedLastMonths.Skip(lFirstHistory).Take(lHistory).Average()) : 0;
            // Leavers were stored negative, so they are negated back before averaging to give a
            // positive count.
            int lAverageLeftCount = lHistory > 0 ? (int)Math.Round(lLeftLastMonths.Skip(lFirstHistory).Take(lHistory).Average(x => -x)) : 0;

            // The next three months are an outlook: joiners at the history average, leavers at the
            // members whose membership ends without a follow-up, or the history average where that is larger
            List<DateTime> lPlannedAfter = Enumerable.Range(1, 3).Select(i => lToday.AddMonths(i)).ToList();
            // Scheduled leavers are filtered by aClubId, while the history above is filtered by
            // the mOwnerId this object already holds.
            Dictionary<DateTime, int> lScheduledLeavers = GetScheduledLeaverCounts(lPlannedAfter, aClubId);
            foreach (DateTime lMonth in lPlannedAfter)
            {
                lDataLabels.Add(lMonth.ToString("MMM yy"));
                lJoinedLastMonths.Add(lAverageJoinedCount);
                DateTime lFirstOfMonth = new DateTime(lMonth.Year, lMonth.Month, 1);
                // Lookups use the first of the month because GetScheduledLeaverCounts keys its
                // result that way; a month with no leavers is missing there and counts as 0.
                int lNoticeCount = lScheduledLeavers.TryGetValue(lFirstOfMonth, out int lScheduled) ? lScheduled : 0;
                // The larger of scheduled leavers and the historical average is used, stored
                // negative like the history.
                lLeftLastMonths.Add(-Math.Max(lNoticeCount, lAverageLeftCount));
            }

            // Marks each point as history (false) or outlook (true), aligned by index with the
            // other arrays.
            bool[] lPlanned = Enumerable.Repeat(false, lJoinedLastMonths.Count - 3).Concat(Enumerable.Repeat(true, 3)).ToArray();

            dynamic lResult = new ExpandoObject();
            // Labels are serialized on their own first, and that result is then nested inside the
            // outer serialized payload.
            lResult.Data = CommonHelper.SerializeObject(new
            {
                Labels = CommonHelper.SerializeObject(lDataLabels.ToArray(), false),
                JoinedLastMonths = lJoinedLastMonths.ToArray(),
                LeftLastMonths = lLeftLastMonths.ToArray(),
                Planned = lPlanned
            }, false);
            return lResult;
        }

        /// <summary>
        /// Per requested month, the number of members whose member-activating subscription ends in that
        /// month without another such subscription continuing it the day after.
        /// </summary>
        private Dictionary<DateTime, int> GetScheduledLeaverCounts(IReadOnlyList<DateTime> aMonths, int aClubId)
        {
            // - one set-based round trip for all months
            Dictionary<DateTime, int> lResult = new Dictionary<DateTime, int>();
            // Null or empty input returns an empty dictionary without opening a connection.
            if (aMonths == null || aMonths.Count == 0)
            {
                return lResult;
            }

            // - one entry per month, at its first day
            List<DateTime> lMonthStarts = aMonths.Select(m => new DateTime(m.Year, m.Month, 1)).Distinct().ToList();
            // Builds one placeholder per month, such as (@Date0),(@Date1), so month values travel
            // as typed parameters rather than as SQL text.
            string lValues = string.Join(",", lMonthStarts.Select((_, i) => "(@Date" + i + ")"));
            // Candidates are active-membership lines of type 1 or 2, not deleted, whose sub_end
            // lies within a requested month, for members of the given owner or, when the owner is
            // 0, of any active profile. NOT EXISTS drops a candidate if any qualifying line covers
            // the day after that sub_end, meaning it begins on or before that day and either ends
            // on or after it or has no end. OPTION (RECOMPILE) builds a fresh plan on each run.
            string lSql = @"
            DECLARE @Months TABLE (MonthStart DATE PRIMARY KEY);
            INSERT INTO @Months (MonthStart) VALUES " + lValues + @";

            WITH cand AS (
                -- DISTINCT: the anti-join below only depends on member_id + sub_end, and identical
                -- lines (Demo had ~30k per member) made it compare every candidate with every line
                SELECT DISTINCT mo.MonthStart, mp.member_id, mp.sub_end
                FROM @Months mo
                JOIN Member.STMEMBERPAY mp
                     ON mp.sub_end >= DATEADD(DAY, 1, EOMONTH(mo.MonthStart, -1))
                    AND mp.sub_end <= EOMONTH(mo.MonthStart)
                JOIN Member.STSUB s
                     ON s.sub_id = mp.sub_id AND s.is_member_active = 1
                JOIN Member.STMEMBER m
                     ON m.member_id = mp.member_id AND (m.owner = @OwnerId OR (@OwnerId = 0 AND m.owner IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                WHERE mp.sub_type IN (1,2) AND mp.deleted IS NULL
            )
            SELECT c.MonthStart, COUNT(DISTINCT c.member_id)
            FROM cand c
            WHERE NOT EXISTS (
                SELECT 1
                FROM Member.STMEMBERPAY mp2
                JOIN Member.STSUB s2 ON s2.sub_id = mp2.sub_id AND s2.is_member_active = 1
                WHERE mp2.member_id = c.member_id
                  AND mp2.sub_type IN (1,2)
                  AND mp2.deleted IS NULL
                  AND mp2.sub_begin <= DATEADD(DAY, 1, c.sub_end)
                  AND (mp2.sub_end >= DATEADD(DAY, 1, c.sub_end) OR mp2.sub_end IS NULL)
            )
            GROUP BY c.MonthStart
            OPTION (RECOMPILE)";

            // The command timeout is 90 seconds, and the using blocks close the connection even if
            // reading throws.
            using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 90 })
            {
                // AddWithValue infers an int parameter from aClubId; in the query, 0 selects the
                // members of every active profile.
                lCommand.Parameters.AddWithValue("@OwnerId", aClubId);
                for (int i = 0; i < lMonthStarts.Count; i++)
                {
                    lCommand.Parameters.Add("@Date" + i, SqlDbType.Date).Value = lMonthStarts[i];
                }
                lConnection.Open();
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // A DATE column reads back as a DateTime at midnight, which matches the
                        // first-of-month keys the caller looks up. Months without leavers produce
                        // no row.
                        lResult[lReader.GetDateTime(0)] = lReader.GetInt32(1);
                    }
                }
                return lResult;
            }
        }

        /// <summary>
        /// Gives joiners minus leavers per month from the stored trend rows, including toDate's
        /// month. The owner filter comes from mOwnerId, not from a parameter.
        /// </summary>
        public object GetNetMemberMovementAnalyticData(DateTime fromDate, DateTime toDate)
        {
            var lDataLabels = new List<string>();
            var lNetMemberChange = new List<int>();
            for (DateTime lMonthlyData = new DateTime(fromDate.Year, fromDate.Month, 1); lMonthlyData <= toDate; lMonthlyData = lMonthlyData.AddMonths(1))
            {
                var lMonthlyCounts = GetMemberMonthlyCounts(lMonthlyData);

                lDataLabels.Add(lMonthlyData.ToString("MMM yy"));
                lNetMemberChange.Add(lMonthlyCounts.Joiners - lMonthlyCounts.Leavers);
            }

            dynamic lResult = new ExpandoObject();
            lResult.Data = CommonHelper.SerializeObject(new
            {
                Labels = CommonHelper.SerializeObject(lDataLabels.ToArray(), false),
                NetMemberChange = lNetMemberChange.ToArray(),
            }, false);
            return lResult;
        }
    }
}
