/*
 * Computes membership-joiner analytics for dashboard charts. It totals the new, re- and ex-joiner
 * counters held in memory, counts new joiners per month and membership type with SQL and pivots
 * them into chart series, and reads one lifetime-value row per joined member with tenure and
 * latest billing data. Helpers give a median of day counts and a monthly-equivalent billing rate.
 * Each public method returns an ExpandoObject whose Data property holds the serialized payload.
 * Every SQL-backed method opens its own connection from ConnectedUser.ConnectionString, and a club
 * id of 0 widens the query to all active club profiles.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends:BaseEnumerable<Trend>
    {
        /// <summary>
        /// Sums the three joiner counters over the in-memory rows created within the inclusive
        /// range, counting a null counter as 0. The Values array keeps a fixed order of new, re-
        /// and ex-joiners, so a consumer reading by position depends on that order. A range with no
        /// rows yields three zeros.
        /// </summary>
        public dynamic GetJoinerTypesAnalyticData(DateTime fromDate, DateTime toDate)
        {
            // Only the date parts are compared, so rows from any time on toDate are included. The
            // query is lazy and is enumerated once by each Sum below.
            var rows = _data.Where(x => x.created_on.Date >= fromDate.Date && x.created_on.Date <= toDate.Date);

            var new_joiners = rows.Sum(x => x.IsnewjoinersNull() ? 0 : x.newjoiners);
            var rejoiners = rows.Sum(x => x.IsrejoinersNull() ? 0 : x.rejoiners);
            var ex_joiners = rows.Sum(x => x.IsexjoinersNull() ? 0 : x.exjoiners);

            dynamic eo = new ExpandoObject();
            // The payload is serialized here, so callers receive a string in Data rather than the
            // anonymous object.
            eo.Data = CommonHelper.SerializeObject(new
            {
                Values = new[] { new_joiners, rejoiners, ex_joiners }
            }, false);
            return eo;
        }

        /// <summary>
        /// New joiners per calendar month and membership type. A joiner is a qualifying subscription line
        /// beginning in the range with no qualifying line for the same member covering the day before.
        /// Each member counts once per month, under the membership type of their earliest line that month.
        /// A club id of 0 covers every active club profile.
        /// </summary>
        private DataTable GetNewJoinerMembershipTypeRows(DateTime fromDate, DateTime toDate, int clubId)
        {
            var dt = new DataTable();
            // Snaps fromDate back to the first of its month so the first month is counted whole. A
            // fromDate on the 17th becomes the 1st of that month, matching the month buckets built
            // by the caller.
            var monthRangeStart = new DateTime(fromDate.Year, fromDate.Month, 1);

            using (SqlConnection conn = new SqlConnection(ConnectedUser.ConnectionString))
            {
                // Qualifying keeps non-deleted lines of sub_type 1 or 2 whose subscription has
                // is_member_active = 1. A line counts as a join only if no other qualifying line
                // for the member began by the day before and was still running then, or is
                // open-ended. ROW_NUMBER ranks each member's joins within a calendar month, so rn
                // = 1 picks the earliest one and its description. COUNT(DISTINCT member_id) then
                // counts each member once per month and type.
                using (SqlCommand cmd = new SqlCommand(@"
            ;WITH Qualifying AS (
                SELECT mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end, s.description
                FROM Member.STMEMBERPAY mp
                JOIN Member.STSUB s ON s.sub_id = mp.sub_id AND s.is_member_active = 1
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.sub_type IN (1, 2)
                  AND mp.deleted IS NULL
            ),
            JoinerRows AS (
                SELECT
                    q.member_id,
                    q.sub_begin,
                    q.description,
                    ROW_NUMBER() OVER (
                        PARTITION BY q.member_id, DATEFROMPARTS(YEAR(q.sub_begin), MONTH(q.sub_begin), 1)
                        ORDER BY q.sub_begin ASC) AS rn
                FROM Qualifying q
                WHERE q.sub_begin >= @MonthRangeStart
                  AND q.sub_begin <= @ToDate
                  AND NOT EXISTS (
                    SELECT 1
                    FROM Qualifying q2
                    WHERE q2.member_id = q.member_id
                      AND q2.sub_begin <= DATEADD(DAY, -1, q.sub_begin)
                      AND (q2.sub_end >= DATEADD(DAY, -1, q.sub_begin) OR q2.sub_end IS NULL)
                )
            )
            SELECT
                DATEFROMPARTS(YEAR(sub_begin), MONTH(sub_begin), 1) AS MonthStart,
                description AS MembershipType,
                COUNT(DISTINCT member_id) AS JoinerCount
            FROM JoinerRows
            WHERE rn = 1
              AND sub_begin >= @MonthRangeStart
              AND sub_begin <= @ToDate
            GROUP BY DATEFROMPARTS(YEAR(sub_begin), MONTH(sub_begin), 1), description
            OPTION (RECOMPILE);", conn))
                {
                    // Raises the timeout to 90 seconds, above the 30-second default, because the
                    // anti-join scans every qualifying line.
                    cmd.CommandTimeout = 90;
                    // AddWithValue infers the SQL type from the value, so the id goes as int and
                    // the two bounds go as datetime.
                    cmd.Parameters.AddWithValue("@OwnerId", clubId);
                    cmd.Parameters.AddWithValue("@MonthRangeStart", monthRangeStart);
                    cmd.Parameters.AddWithValue("@ToDate", toDate);
                    using (var da = new SqlDataAdapter(cmd))
                    {
                        // Fill opens and closes the connection itself when it is closed. The using
                        // blocks dispose the adapter, command and connection after the table is
                        // returned.
                        da.Fill(dt);
                        return dt;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the chart payload: one label per month, one series per membership type whose
        /// values line up with the labels, and a flat month-by-type breakdown.
        /// </summary>
        public dynamic GetNewJoinerMembershipTypeAnalyticData(DateTime fromDate, DateTime toDate, int clubId)
        {
            var dt = GetNewJoinerMembershipTypeRows(fromDate, toDate, clubId);

            // Field<string> returns null for a NULL description, so such rows form their own
            // series with a null name.
            var lRows = dt.AsEnumerable().Select(r =>
                    new
                    {
                        Month = Convert.ToDateTime(r["MonthStart"]),
                        Type = r.Field<string>("MembershipType"),
                        Count = Convert.ToInt32(r["JoinerCount"])
                    })
                .ToList();

            // The month list drives both the labels and the length of every series, so each series
            // has exactly one value per label.
            var lMonths = new List<DateTime>();
            // Each d is the first of a month, so the month holding toDate is always included.
            // Running from the 20th of one month to the 5th two months later gives three months.
            // If toDate falls before fromDate's month start, the list is empty.
            for (var d = new DateTime(fromDate.Year, fromDate.Month, 1); d <= toDate; d = d.AddMonths(1))
                lMonths.Add(d);

            // Pivot long -> wide: one series per membership type, one count per month.
            var lSeries = lRows
                .Select(r => r.Type)
                .Distinct()
                .OrderBy(t => t)
                .ToList()
                .Select(type => new
                {
                    Name = type,
                    Data = lMonths.Select(m =>
                        lRows.Where(r => r.Type == type && r.Month.Year == m.Year && r.Month.Month == m.Month)
                            .Sum(r => r.Count)).ToArray()
                })
                .ToArray();

            // Lists only the month and type pairs that had joiners, ordered by month and then
            // type, with the month written as yyyy-MM.
            var lBreakdown = lRows
                .OrderBy(r => r.Month).ThenBy(r => r.Type)
                .Select(r => new
                {
                    Month = r.Month.ToString("yyyy-MM"),
                    Type = r.Type,
                    Count = r.Count
                })
                .ToArray();

            dynamic eo = new ExpandoObject();
            // Labels use the MMM yy format, which follows the current culture's month names.
            eo.Data = CommonHelper.SerializeObject(new
            {
                Labels = lMonths.Select(m => m.ToString("MMM yy")).ToArray(),
                Series = lSeries,
                Breakdown = lBreakdown
            }, false);
            return eo;
        }

        /// <summary>
        /// One row per member who has joined (earliest qualifying line begun by today): lifetime revenue from
        /// subscription lines and standalone POS payments, membership count, active flag, tenure of ended
        /// episodes, tenure to date and the latest billing row. A club id of 0 covers every active club profile.
        /// </summary>
        private DataTable GetLtvByJoinerCohortMemberRows(int clubId)
        {
            var dt = new DataTable();

            // Opens one connection for this call only; nothing is shared between calls.
            using (SqlConnection conn = new SqlConnection(ConnectedUser.ConnectionString))
            {
                // Tenure stitches ended lines into episodes. PrevEnd is the latest end among the
                // member's earlier lines, and a line starts a new episode when it begins more than
                // one day after that. A line ending on day 31 followed by one starting on day 32
                // gives a DATEDIFF of 1, so they join one episode. A running SUM numbers the
                // episodes, and each episode adds DATEDIFF(StartDate, EndDate) days. DedupedPay
                // takes the MAX net amount per member, sub, begin and end, so repeated identical
                // lines count once. It applies no sub_type or is_member_active filter, so
                // SubRevenue also includes other lines begun by today.
                using (SqlCommand cmd = new SqlCommand(@"
            ;WITH Qualifying AS (
                SELECT mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end
                FROM Member.STMEMBERPAY mp
                JOIN Member.STSUB s ON s.sub_id = mp.sub_id AND s.is_member_active = 1
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.sub_type IN (1, 2)
                  AND mp.deleted IS NULL
            ),
            -- A member's earliest qualifying line has no predecessor by definition, so the joiner
            -- anti-join reduces to MIN(sub_begin). Members whose first line is still in the future
            -- have not joined yet (they showed up as a '2027' cohort).
            Cohort AS (
                SELECT member_id, MIN(sub_begin) AS JoinedDate
                FROM Qualifying
                GROUP BY member_id
                HAVING MIN(sub_begin) <= CONVERT(date, dbo.datenow())
            ),
            DedupedPay AS (
                SELECT
                    mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end,
                    MAX(mp.amount + ISNULL(mp.pro_rata, 0) + ISNULL(mp.options_amount, 0) - ISNULL(mp.action_discount, 0)) AS Amount
                FROM Member.STMEMBERPAY mp
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.deleted IS NULL
                GROUP BY mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end
            ),
            -- Realised revenue only: lines that start after today (contracts running to 2028) are
            -- not earned yet. LatestSub below still reads DedupedPay unfiltered for the rate.
            SubRevenue AS (
                SELECT
                    member_id,
                    SUM(Amount) AS Amount,
                    COUNT(DISTINCT sub_id) AS MembershipCount
                FROM DedupedPay
                WHERE sub_begin <= CONVERT(date, dbo.datenow())
                GROUP BY member_id
            ),
            -- A POS line with sub_pay_sequence pays a STMEMBERPAY line already summed in
            -- SubRevenue (counter or direct debit payment of a subscription), so it is skipped -
            -- same rule as Club.GetTotalRevenueData. Counting it doubled the LTV.
            PosRevenue AS (
                SELECT member_id, SUM(amount) AS Amount
                FROM Member.STMEMBERPOS
                WHERE (owner_id = @OwnerId OR (@OwnerId = 0 AND owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND revenue = 1
                  AND ISNULL(sub_pay_sequence, 0) = 0
                GROUP BY member_id
            ),
            ActiveNow AS (
                SELECT DISTINCT mp.member_id
                FROM Member.STMEMBERPAY mp
                JOIN Member.STSUB s ON s.sub_id = mp.sub_id AND s.is_member_active = 1
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.sub_type IN (1, 2)
                  AND mp.deleted IS NULL
                  AND mp.sub_begin <= CONVERT(date, dbo.datenow())
                  AND (mp.sub_end >= CONVERT(date, dbo.datenow()) OR mp.sub_end IS NULL)
            ),
            Ordered AS (
                SELECT
                    mp.member_id, mp.sub_begin, mp.sub_end,
                    MAX(ISNULL(mp.sub_end, '9999-12-31')) OVER (PARTITION BY mp.member_id ORDER BY mp.sub_begin ROWS BETWEEN UNBOUNDED PRECEDING AND 1 PRECEDING) AS PrevEnd
                FROM Member.STMEMBERPAY mp
                JOIN Member.STSUB s ON s.sub_id = mp.sub_id
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.sub_type IN (1, 2)
                  AND s.is_member_active = 1
                  AND mp.deleted IS NULL
                  AND mp.sub_end IS NOT NULL
            ),
            Flagged AS (
                SELECT *,
                    CASE WHEN PrevEnd IS NULL OR DATEDIFF(day, PrevEnd, sub_begin) > 1 THEN 1 ELSE 0 END AS IsNewEpisode
                FROM Ordered
            ),
            Numbered AS (
                SELECT *,
                    SUM(IsNewEpisode) OVER (PARTITION BY member_id ORDER BY sub_begin ROWS UNBOUNDED PRECEDING) AS EpisodeNum
                FROM Flagged
            ),
            Episodes AS (
                SELECT member_id, EpisodeNum, MIN(sub_begin) AS StartDate, MAX(sub_end) AS EndDate
                FROM Numbered
                GROUP BY member_id, EpisodeNum
            ),
            Tenure AS (
                SELECT
                    member_id,
                    SUM(DATEDIFF(day, StartDate, EndDate)) AS TenureDays,
                    MAX(EndDate) AS LastEndDate
                FROM Episodes
                GROUP BY member_id
            ),
            -- Projected LTV needs an active member's OWN tenure-to-date, gap-excluded the same
            -- way as Tenure above — but Tenure only covers ENDED episodes (spec's 'ended subs
            -- only' Excel column depends on that staying exactly as-is), so this is a separate,
            -- additive CTE rather than a change to Tenure/Episodes: identical episode-stitching,
            -- except an open (sub_end IS NULL) episode's end is treated as 'today' so its
            -- elapsed-so-far time counts.
            OrderedCurrent AS (
                SELECT
                    mp.member_id, mp.sub_begin, mp.sub_end,
                    MAX(ISNULL(mp.sub_end, '9999-12-31')) OVER (PARTITION BY mp.member_id ORDER BY mp.sub_begin ROWS BETWEEN UNBOUNDED PRECEDING AND 1 PRECEDING) AS PrevEnd
                FROM Member.STMEMBERPAY mp
                JOIN Member.STSUB s ON s.sub_id = mp.sub_id AND s.is_member_active = 1
                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND mp.sub_type IN (1, 2)
                  AND mp.deleted IS NULL
            ),
            FlaggedCurrent AS (
                SELECT *,
                    CASE WHEN PrevEnd IS NULL OR DATEDIFF(day, PrevEnd, sub_begin) > 1 THEN 1 ELSE 0 END AS IsNewEpisode
                FROM OrderedCurrent
            ),
            NumberedCurrent AS (
                SELECT *,
                    SUM(IsNewEpisode) OVER (PARTITION BY member_id ORDER BY sub_begin ROWS UNBOUNDED PRECEDING) AS EpisodeNum
                FROM FlaggedCurrent
            ),
            EpisodesCurrent AS (
                SELECT member_id, EpisodeNum, MIN(sub_begin) AS StartDate,
                       MAX(ISNULL(sub_end, CONVERT(date, dbo.datenow()))) AS EndDate
                FROM NumberedCurrent
                GROUP BY member_id, EpisodeNum
            ),
            CurrentTenure AS (
                SELECT member_id, SUM(DATEDIFF(day, StartDate, EndDate)) AS CurrentTenureDays
                FROM EpisodesCurrent
                GROUP BY member_id
            ),
            -- Each active member's own latest qualifying billing row, for the 'member's own
            -- current rate' (not club-wide ARPU) Projected LTV requires — amortised the same way
            -- GetMonthlyBilledAmountRows/GetMonthlyBilledAmountData already do below. Built on
            -- DedupedPay (below) rather than a fresh STMEMBERPAY read, so a member with
            -- AutoExtendSubscription's confirmed duplicate-row artefact still resolves to the
            -- one canonical amount for that billing row, not an arbitrarily-picked duplicate.
            LatestSub AS (
                SELECT
                    dp.member_id,
                    dp.Amount AS LatestAmount,
                    dp.sub_begin AS LatestSubBegin,
                    dp.sub_end AS LatestSubEnd,
                    s.pay_period_months AS LatestPayPeriodMonths,
                    ROW_NUMBER() OVER (PARTITION BY dp.member_id ORDER BY dp.sub_begin DESC) AS rn
                FROM DedupedPay dp
                JOIN Member.STSUB s ON s.sub_id = dp.sub_id
                WHERE s.sub_type IN (1, 2)
                  AND s.is_member_active = 1
            )
            SELECT
                c.member_id AS MemberId,
                CONCAT(m.surname, ' ', m.name) AS MemberName,
                c.JoinedDate,
                ISNULL(sr.Amount, 0) + ISNULL(pr.Amount, 0) AS LifetimeRevenue,
                ISNULL(sr.MembershipCount, 0) AS MembershipCount,
                CASE WHEN an.member_id IS NOT NULL THEN 1 ELSE 0 END AS IsActive,
                t.TenureDays,
                t.LastEndDate AS CancellationDate,
                ct.CurrentTenureDays,
                ls.LatestAmount,
                ls.LatestSubBegin,
                ls.LatestSubEnd,
                ls.LatestPayPeriodMonths
            FROM Cohort c
            JOIN Member.STMEMBER m ON m.member_id = c.member_id
            LEFT JOIN SubRevenue sr ON sr.member_id = c.member_id
            LEFT JOIN PosRevenue pr ON pr.member_id = c.member_id
            LEFT JOIN ActiveNow an ON an.member_id = c.member_id
            LEFT JOIN Tenure t ON t.member_id = c.member_id
            LEFT JOIN CurrentTenure ct ON ct.member_id = c.member_id
            LEFT JOIN LatestSub ls ON ls.member_id = c.member_id AND ls.rn = 1
            ORDER BY c.JoinedDate
            OPTION (RECOMPILE);", conn))
                {
                    // Uses the same 90-second timeout as the monthly joiner query.
                    cmd.CommandTimeout = 90;
                    cmd.Parameters.AddWithValue("@OwnerId", clubId);
                    using (var da = new SqlDataAdapter(cmd))
                    {
                        // Cohort is inner-joined to the member table, so cohort members with no
                        // STMEMBER row are dropped. Every other source is a LEFT JOIN: a member
                        // with no ended line gets NULL TenureDays and CancellationDate, and a
                        // member with no qualifying billing row gets NULL Latest columns.
                        // LifetimeRevenue and MembershipCount fall back to 0.
                        da.Fill(dt);
                        return dt;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an empty input rather than throwing, so callers can tell that no value
        /// exists from a value of zero.
        /// </summary>
        private static double? Median(IEnumerable<int> values)
        {
            // Materialises the sorted input once, so a lazy sequence is enumerated only a single
            // time.
            var lSorted = values.OrderBy(v => v).ToList();
            if (!lSorted.Any()) return null;
            // For an odd count, i is the middle index: three values 3, 5 and 8 give i = 1 and a
            // median of 5.
            int i = lSorted.Count / 2;
            // For an even count, the two middle values are averaged as a double. Values 2, 4, 7
            // and 9 give i = 2, and (4 + 7) / 2.0 = 5.5.
            return lSorted.Count % 2 == 0 ? (lSorted[i - 1] + lSorted[i]) / 2.0 : lSorted[i];
        }

        /// <summary>
        /// Monthly-equivalent value of one billing row: the amount spread over the days it covers
        /// (inclusive sub_begin->sub_end, 30.44 days to a month); without an end date, a positive pay period
        /// counts in months and a negative one in weeks; otherwise null.
        /// </summary>
        private static decimal? MonthlyEquivalentRate(decimal aAmount, DateTime aSubBegin,
            DateTime? aSubEnd, int aPayPeriodMonths)
        {
            // An end date takes precedence over the pay period whenever it yields a positive span.
            if (aSubEnd.HasValue)
            {
                // Counts both the begin and the end day, and ignores any time of day.
                var days = (aSubEnd.Value.Date - aSubBegin.Date).Days + 1; // inclusive
                // An end before the begin gives zero or fewer days, which skips the span and falls
                // back to the pay period. For a positive span, an amount of 60 over 30 days gives
                // 60 / (30 / 30.44), about 60.88 a month.
                if (days > 0)
                    return aAmount / (days / 30.44m);
            }
            // With a pay period of 3, an amount of 90 gives 30 a month.
            if (aPayPeriodMonths > 0) return aAmount / aPayPeriodMonths;
            // A pay period of -2 counts as two weeks, so an amount of 50 gives 50 / (14 / 30.44),
            // about 108.71 a month.
            if (aPayPeriodMonths < 0) return aAmount / (Math.Abs(aPayPeriodMonths) * 7m / 30.44m);
            // A pay period of 0 with no usable end date gives no rate, and no division by zero can
            // occur.
            return null;
        }
    }
}
