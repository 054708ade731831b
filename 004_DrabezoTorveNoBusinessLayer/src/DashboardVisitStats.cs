/*
 * Builds the data for two dashboard views: visit counts per year split by membership category, and
 * revenue with cost per visit per revenue group. Both public methods follow the same path. They
 * refresh the latest month, then load three calendar years of pre-aggregated monthly visit and
 * revenue rows. For a running period they replace the last period month of each earlier year with
 * figures recomputed from raw data up to today's day. Finally they fold the rows into per-year
 * dictionaries keyed by the year as a string, through the private Sum, Revenue, Visits and Counts
 * helpers. The results are anonymous objects meant for serialization.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// the Dashboard's Bezoeken and Bezoek kosten tabs: the visit counts per year for the
    /// selected period, and - on the second - the matching revenue and the cost per visit
    /// (revenue of a period / visits of that period).
    /// 
    /// Visits are split per membership category: Abonnement / Strippenkaart / Geen lidmaatschap,
    /// optionally with day passes.
    /// 
    /// Everything is read from the pre-aggregated monthly visit and revenue tables; the recent
    /// months are refreshed first. For a running period the current month of earlier years is
    /// computed from the raw data up to today's day of month.
    /// </summary>
    public class DashboardVisitStats : BusinessObject
    {
        //source values of the monthly visit rows
        private const int SourceCheckIn = 0;
        private const int SourceDayPass = 1;
        /// <summary>
        /// Rows with this source count a member at most once per day. LoadPartialVisitRows keeps
        /// one check-in per owner, member and day, and counts anonymous check-ins one by one.
        /// </summary>
        private const int SourceMemberDay = 2;

        //membership category keys
        public const string CategorySubscription = "subscription";
        /// <summary>
        /// These keys become the "key" values of the category objects in the results. CategoryOf
        /// returns one of the first three for every check-in row.
        /// </summary>
        public const string CategoryPunchCard = "punchCard";
        public const string CategoryNoMembership = "noMembership";
        public const string CategoryDayPass = "dayPass";

        /// <summary>
        /// Holds only the connected user; every query opens its own connection through it, and
        /// today's date for period cutting also comes from it.
        /// </summary>
        public DashboardVisitStats(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// refreshes the pre-aggregated figures of the last <paramref name="aMonths"/> months for
        /// this owner. Errors are logged.
        /// </summary>
        public void RefreshMonths(int aOwnerId, int aMonths)
        {
            // Any failure, including a timeout after 600 seconds, is logged and swallowed, so the
            // callers go on to read whatever monthly rows already exist.
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("dbo.sp_update_dashboard_months", lConnection) { CommandType = CommandType.StoredProcedure, CommandTimeout = 600 })
                {
                    // The procedure gets the owner id as given; the queries below treat owner 0 as
                    // all active owners.
                    lCommand.Parameters.Add(new SqlParameter("@owner_id", aOwnerId));
                    lCommand.Parameters.Add(new SqlParameter("@months", aMonths));

                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception lException)
            {
                ConnectedUser.InsertLoggingError(lException);
            }
        }

        /// <summary>
        /// visits per year and membership category, with the details per subscription for the
        /// subscription and strippenkaart categories.
        /// </summary>
        public object GetVisitsByCategory(int aOwnerId, DashboardPeriod aPeriod, VisitBasis aBasis, CultureInfo aCulture, string aLanguageId)
        {
            // Refreshes only the last month before reading, so the monthly rows of the running
            // month reflect recent check-ins.
            RefreshMonths(aOwnerId, 1);

            // Always exactly three years, oldest first: for Year 2025 this gives 2023, 2024 and
            // 2025. The later lookups by Year and Year-1 rely on these keys existing.
            int[] lYears = new[] { aPeriod.Year - 2, aPeriod.Year - 1, aPeriod.Year };
            // Loads from January of the oldest year to the period's end, so every month of all
            // three years up to the period end is available; Sum later filters by the period's
            // months.
            List<VisitRow> lRows = LoadVisitRows(aOwnerId, new DateTime(lYears[0], 1, 1), aPeriod.End);

            //earlier years only up to today's day in the running month, so the bars are comparable
            CutEarlierYearsToToday(aOwnerId, lYears, aPeriod, lRows, null);

            //only complete years get a bar - the first/partial year is omitted rather than
            //suggesting an 8-month drop
            Dictionary<string, bool> lComplete = CompleteYears(lYears, aPeriod,
                lRows.Where(r => r.Source == SourceCheckIn).Select(r => r.Month));

            // The basis chooses between raw check-ins (source 0) and one-per-member-per-day
            // check-ins (source 2). Only rows of that one source feed the categories, so the two
            // kinds are never added together.
            int lCheckInSource = aBasis.DedupePerMemberDay ? SourceMemberDay : SourceCheckIn;
            List<VisitRow> lCheckIns = lRows.Where(r => r.Source == lCheckInSource).ToList();

            List<object> lCategories = new List<object>();

            // Subscription always gets an entry, even with all zeros. Punch cards can be dropped
            // below, and no-membership appears only when the basis includes it.
            List<string> lCategoryOrder = new List<string> { CategorySubscription, CategoryPunchCard };

            if (aBasis.IncludeNoMembership)
            {
                lCategoryOrder.Add(CategoryNoMembership);
            }

            //detailed breakdown per subscription for the subscription categories, not for the
            //day passes
            foreach (string lCategory in lCategoryOrder)
            {
                // CategoryOf decides per row: SubId 0 means no membership, SubType 2 means punch
                // card, anything else counts as subscription. That includes SubType 0 when the
                // subscription row was not found by the join.
                List<VisitRow> lCategoryRows = lCheckIns.Where(r => CategoryOf(r) == lCategory).ToList();

                // Per-year totals over the period's months: with FromMonth 1 and ToMonth 3, only
                // January to March of each year are summed.
                Dictionary<string, int> lTotal = YearValues(lYears, y => Sum(lCategoryRows, y, aPeriod));

                //a strippenkaart category without any visits is not shown
                if (lCategory == CategoryPunchCard && lTotal.Values.All(v => v == 0))
                {
                    continue;
                }

                // No-membership rows all have SubId 0, so they get null details. The other
                // categories group by SubId, label unnamed subscriptions as "#" plus the id and
                // drop subscriptions with zero in all three years. They sort by the selected year,
                // then the year before, both descending, then by label.
                List<object> lDetails = lCategory == CategoryNoMembership ? null : lCategoryRows
                    .GroupBy(r => r.SubId)
                    .Select(g => new
                    {
                        key = g.Key,
                        label = string.IsNullOrEmpty(g.First().Description) ? string.Format("#{0}", g.Key) : g.First().Description,
                        values = YearValues(lYears, y => Sum(g.ToList(), y, aPeriod))
                    })
                    .Where(g => g.values.Values.Any(v => v != 0))
                    .OrderByDescending(g => g.values[aPeriod.Year.ToString()])
                    .ThenByDescending(g => g.values[(aPeriod.Year - 1).ToString()])
                    .ThenBy(g => g.label)
                    .Cast<object>()
                    .ToList();

                lCategories.Add(new
                {
                    key = lCategory,
                    values = lTotal,
                    details = lDetails,
                });
            }

            // Day passes come from source 1 rows, which the loaders give SubId 0. They are always
            // added last and never broken down.
            if (aBasis.IncludeDayPasses)
            {
                List<VisitRow> lDayPassRows = lRows.Where(r => r.Source == SourceDayPass).ToList();

                lCategories.Add(new
                {
                    key = CategoryDayPass,
                    values = YearValues(lYears, y => Sum(lDayPassRows, y, aPeriod)),
                    details = (List<object>)null,
                    grouped = HasDayPassArticles(),
                });
            }

            // The total uses Counts with the same basis, so it equals the sum of the categories
            // shown. A punch card category skipped because it is all zero adds nothing anyway.
            return new
            {
                period = PeriodInfo(aPeriod, aCulture),
                years = lYears,
                complete = lComplete,
                basis = BasisInfo(aBasis, aLanguageId),
                categories = lCategories,
                total = YearValues(lYears, y => Visits(lRows, y, aPeriod, aBasis)),
            };
        }

        /// <summary>
        /// an earlier year is complete when every source has data from before the period's first
        /// month in that year; the selected year when every source has data in or before it.
        /// </summary>
        /// <param name="aYears">
        /// all displayed years
        /// </param>
        /// <param name="aPeriod">
        /// Selected period metadata.
        /// </param>
        /// <param name="aSourceMonths">
        /// Available source months.
        /// </param>
        private static Dictionary<string, bool> CompleteYears(int[] aYears, DashboardPeriod aPeriod, params IEnumerable<DateTime>[] aSourceMonths)
        {
            // Takes the earliest month of each source. A source with no rows yields
            // DateTime.MaxValue, which makes every year incomplete instead of throwing on Min of
            // an empty sequence.
            List<DateTime> lFirstMonths = aSourceMonths.Select(s => s.DefaultIfEmpty(DateTime.MaxValue).Min()).ToList();
            return aYears.ToDictionary(y => y.ToString(), y =>
            {
                if (y == aPeriod.Year)
                {
                    // The selected year only needs each source to start in or before that year.
                    // Example: a first check-in month of 2025-06 makes 2025 complete but 2024 and
                    // 2023 incomplete.
                    return lFirstMonths.All(f => f.Year <= y);
                }

                // An earlier year needs data strictly before the period's first month of that
                // year. With FromMonth 1, first data in 2023-01 does not make 2023 complete, only
                // 2024, because 2023-01-01 is not before 2023-01-01.
                return lFirstMonths.All(f => f < new DateTime(y, aPeriod.FromMonth, 1));
            });
        }

        private static string CategoryOf(VisitRow aRow)
        {
            if (aRow.SubId == 0)
            {
                return CategoryNoMembership;
            }

            return aRow.SubType == 2 ? CategoryPunchCard : CategorySubscription;
        }

        /// <summary>
        /// Revenue and cost per visit per revenue group and year, for the period, with a monthly
        /// sparkline of the cost per visit over the last 13 months.
        /// </summary>
        public object GetSpendPerVisit(int aOwnerId, DashboardPeriod aPeriod, VisitBasis aBasis, CultureInfo aCulture, string aLanguageId)
        {
            // Same refresh-then-read order as GetVisitsByCategory, so both views read the same
            // monthly state.
            RefreshMonths(aOwnerId, 1);

            int[] lYears = new[] { aPeriod.Year - 2, aPeriod.Year - 1, aPeriod.Year };
            DateTime lFrom = new DateTime(lYears[0], 1, 1);

            // Visits and revenue are loaded over the same range and are cut with the same rule
            // below. This keeps the numerator and denominator of every cost per visit over the
            // same days.
            List<VisitRow> lVisitRows = LoadVisitRows(aOwnerId, lFrom, aPeriod.End);
            List<RevenueRow> lRevenueRows = LoadRevenueRows(aOwnerId, lFrom, aPeriod.End);

            //earlier years only up to today's day in the running month, so the bars and the cost
            //per visit are comparable
            CutEarlierYearsToToday(aOwnerId, lYears, aPeriod, lVisitRows, lRevenueRows);

            // Year visit totals follow the basis through Counts; every per-visit figure below
            // divides by these.
            Dictionary<string, int> lVisits = YearValues(lYears, y => Visits(lVisitRows, y, aPeriod, aBasis));

            //a year is only complete when both the check-ins and the revenue cover it
            Dictionary<string, bool> lComplete = CompleteYears(lYears, aPeriod,
                lVisitRows.Where(r => r.Source == SourceCheckIn).Select(r => r.Month),
                lRevenueRows.Select(r => r.Month));

            // Thirteen month starts ending at the period's last month. For ToMonth 3 in 2025 this
            // gives March 2024 through March 2025, which always lies inside the loaded range
            // starting at January of Year-2.
            List<DateTime> lSparkMonths = Enumerable.Range(0, 13)
                .Select(i => new DateTime(aPeriod.Year, aPeriod.ToMonth, 1).AddMonths(i - 12))
                .ToList();

            // Spark visits are per whole month and ignore FromMonth. In a running period the March
            // 2024 point uses the rows already cut to today's day.
            Dictionary<DateTime, int> lSparkVisits = lSparkMonths.ToDictionary(m => m, m => Visits(lVisitRows, m, aBasis));

            // Revenue groups by RevenueId. Rows with a revenue id of 0 or with no STREVENUE match
            // form a group with a null label and sequence int.MaxValue.
            List<object> lCategories = lRevenueRows
                .GroupBy(r => r.RevenueId)
                .Select(g =>
                {
                    Dictionary<string, decimal> lRevenue = YearValues(lYears, y => Revenue(g, y, aPeriod));

                    return new
                    {
                        revenueId = g.Key,
                        label = g.First().Description,
                        sequenceNo = g.First().SequenceNo,
                        revenue = lRevenue,
                        perVisit = lRevenue.ToDictionary(p => p.Key, p => PerVisit(p.Value, lVisits[p.Key])),
                        spark = lSparkMonths.Select(m => new
                        {
                            m = m.ToString("yyyy-MM"),
                            v = PerVisit(g.Where(r => r.Month == m).Sum(r => r.AmountExVat), lSparkVisits[m]),
                        }).ToList(),
                    };
                })
                .Where(g => g.revenue[aPeriod.Year.ToString()] != 0 || g.revenue[(aPeriod.Year - 1).ToString()] != 0)
                .OrderByDescending(g => g.perVisit[aPeriod.Year.ToString()] ?? decimal.MinValue)
                .ThenBy(g => g.sequenceNo)
                .Cast<object>()
                .ToList();

            // The total is taken over all revenue rows, including groups filtered out of the
            // categories above.
            Dictionary<string, decimal> lTotalRevenue = YearValues(lYears, y => Revenue(lRevenueRows, y, aPeriod));

            return new
            {
                period = PeriodInfo(aPeriod, aCulture),
                years = lYears,
                complete = lComplete,
                basis = BasisInfo(aBasis, aLanguageId),
                currency = Trends.GetCurrencySymbol(Currency),
                visits = lVisits,
                categories = lCategories,
                total = new
                {
                    revenue = lTotalRevenue,
                    perVisit = lTotalRevenue.ToDictionary(p => p.Key, p => PerVisit(p.Value, lVisits[p.Key])),
                },
            };
        }

        private static decimal? PerVisit(decimal aRevenue, int aVisits)
        {
            // Returns null instead of dividing by zero, so the serialized value is null when a
            // year has no visits. Example: 1000 over 300 visits gives 3.3333 after rounding to
            // four places.
            return aVisits > 0 ? Math.Round(aRevenue / aVisits, 4) : (decimal?)null;
        }

        private static decimal Revenue(IEnumerable<RevenueRow> aRows, int aYear, DashboardPeriod aPeriod)
        {
            // Keeps only rows of the given year whose month lies between FromMonth and ToMonth
            // inclusive, then rounds the sum to four decimals.
            return Math.Round(aRows
                .Where(r => r.Month.Year == aYear && r.Month.Month >= aPeriod.FromMonth && r.Month.Month <= aPeriod.ToMonth)
                .Sum(r => r.AmountExVat), 4);
        }

        private static int Visits(IEnumerable<VisitRow> aRows, int aYear, DashboardPeriod aPeriod, VisitBasis aBasis)
        {
            // Filters by the basis first, then applies the same year and month window as Sum.
            return Sum(aRows.Where(r => Counts(r, aBasis)), aYear, aPeriod);
        }

        private static int Visits(IEnumerable<VisitRow> aRows, DateTime aMonth, VisitBasis aBasis)
        {
            // Matches whole-month rows by exact equality, which works because every row's Month is
            // the first of a month.
            return aRows.Where(r => r.Month == aMonth && Counts(r, aBasis)).Sum(r => r.Visits);
        }

        private static bool Counts(VisitRow aRow, VisitBasis aBasis)
        {
            //day passes only count when the basis includes them
            if (aRow.Source == SourceDayPass)
            {
                // Day pass rows are judged only by this flag; no-membership filtering does not
                // apply to them, although they carry SubId 0.
                return aBasis.IncludeDayPasses;
            }

            int lCheckInSource = aBasis.DedupePerMemberDay ? SourceMemberDay : SourceCheckIn;

            // Rows of the other check-in source, or of any other source value, never count.
            // No-membership check-ins (SubId 0) count only when the basis includes them.
            return aRow.Source == lCheckInSource && (aRow.SubId != 0 || aBasis.IncludeNoMembership);
        }

        private static int Sum(IEnumerable<VisitRow> aRows, int aYear, DashboardPeriod aPeriod)
        {
            // The month window assumes FromMonth and ToMonth fall in the same calendar year, with
            // aYear choosing which year is summed.
            return aRows
                .Where(r => r.Month.Year == aYear && r.Month.Month >= aPeriod.FromMonth && r.Month.Month <= aPeriod.ToMonth)
                .Sum(r => r.Visits);
        }

        private static Dictionary<string, T> YearValues<T>(int[] aYears, Func<int, T> aValue)
        {
            // Keys are the years as strings, such as "2025", which the callers index with
            // Year.ToString(). The three years are distinct, so ToDictionary never sees a
            // duplicate key.
            return aYears.ToDictionary(y => y.ToString(), aValue);
        }

        private object BasisInfo(VisitBasis aBasis, string aLanguageId)
        {
            // Echoes the three basis flags and lets the basis build its label, short label and
            // warning, with each text id translated into the requested language.
            return new
            {
                dedupe = aBasis.DedupePerMemberDay,
                dayPasses = aBasis.IncludeDayPasses,
                noMembership = aBasis.IncludeNoMembership,
                label = aBasis.Label(id => Translate(id, aLanguageId)),
                shortLabel = aBasis.ShortLabel(id => Translate(id, aLanguageId)),
                warning = aBasis.Warning(id => Translate(id, aLanguageId)),
            };
        }

        private object PeriodInfo(DashboardPeriod aPeriod, CultureInfo aCulture)
        {
            // Along with the period's own fields, it lists the selectable period options computed
            // from the user's today, so the client can show a period picker.
            return new
            {
                key = aPeriod.Key,
                label = aPeriod.Label(aCulture),
                year = aPeriod.Year,
                fromMonth = aPeriod.FromMonth,
                toMonth = aPeriod.ToMonth,
                inProgress = aPeriod.InProgress,
                options = DashboardPeriod.Options(ConnectedUser.Today, aCulture).Select(o => new { key = o.Key, label = o.Label }).ToList(),
            };
        }

        /// <summary>
        /// for an in-progress period, the last month of each earlier year is only counted up to
        /// today's day of month: those months are computed from the raw data and replace the
        /// monthly rows
        /// </summary>
        private void CutEarlierYearsToToday(int aOwnerId, int[] aYears, DashboardPeriod aPeriod,
            List<VisitRow> aVisitRows, List<RevenueRow> aRevenueRows)
        {
            // A finished period keeps its whole-month rows for every year.
            if (!aPeriod.InProgress)
            {
                return;
            }

            // Example: with today on the 10th and ToMonth 3, March of each earlier year is counted
            // from the 1st through the 10th.
            int lDay = ConnectedUser.Today.Day;

            // The selected year is skipped; its own running month already ends at today in the
            // monthly rows.
            foreach (int lYear in aYears.Where(y => y != aPeriod.Year))
            {
                DateTime lMonth = new DateTime(lYear, aPeriod.ToMonth, 1);

                // When today's day reaches the month's length, the whole month already counts, so
                // the monthly rows stay. Today on the 30th with ToMonth 2 leaves February
                // untouched.
                if (lDay >= DateTime.DaysInMonth(lYear, aPeriod.ToMonth))
                {
                    continue;
                }

                // The first of the month plus day minus one gives the inclusive last day, so day
                // 10 gives the 10th.
                DateTime lTo = lMonth.AddDays(lDay - 1);

                if (aVisitRows != null)
                {
                    // Removal comes before adding, so the month is never counted twice. The
                    // partial rows get the same first-of-month Month, so later filters treat them
                    // like monthly rows.
                    aVisitRows.RemoveAll(r => r.Month == lMonth);
                    aVisitRows.AddRange(LoadPartialVisitRows(aOwnerId, lMonth, lTo));
                }

                // GetVisitsByCategory passes null for revenue, so it skips both the revenue query
                // and the revenue replacement.
                if (aRevenueRows != null)
                {
                    aRevenueRows.RemoveAll(r => r.Month == lMonth);
                    aRevenueRows.AddRange(LoadPartialRevenueRows(aOwnerId, lMonth, lTo));
                }
            }
        }

        /// <summary>
        /// visits of <paramref name="aMonth"/> up to and including <paramref name="aTo"/>,
        /// computed from the raw check-ins and day pass sales
        /// </summary>
        private List<VisitRow> LoadPartialVisitRows(int aOwnerId, DateTime aMonth, DateTime aTo)
        {
            // The day-pass item and set lists go into temporary tables first. Whether an item
            // column exists decides which flag marks day-pass items. The alternative statements
            // run through sp_executesql, so the batch still compiles when a column is missing.
            // Check-ins are attributed to the child member when one is set. A missing payment or
            // subscription link gives sub_id 0, which is the no-membership category. Source 2
            // keeps the first check-in per owner, member and day, preferring one with a
            // subscription, then the lowest sequence_no. Day-pass sales count quantity (1 when
            // zero or null), made negative when the amount is negative: a refund of quantity 2
            // counts -2. HAVING avoids a null row when no sale matches.
            string lSql = @"
            CREATE TABLE #daypassitems (item_id int PRIMARY KEY);
            CREATE TABLE #daypasssets (set_id nvarchar(50) COLLATE DATABASE_DEFAULT PRIMARY KEY);
            IF COL_LENGTH('Pos.STPOSITEM', 'item_type') IS NULL
                INSERT INTO #daypassitems (item_id) SELECT item_id FROM Pos.STPOSITEM WITH (NOLOCK) WHERE qr_code_checkin = 1;
            ELSE
                INSERT INTO #daypassitems (item_id) EXEC sp_executesql N'SELECT item_id FROM Pos.STPOSITEM WITH (NOLOCK) WHERE item_type = 1';
            IF COL_LENGTH('Planner.STSET', 'visit_type') IS NOT NULL
                INSERT INTO #daypasssets (set_id) EXEC sp_executesql N'SELECT set_id FROM Planner.STSET WITH (NOLOCK) WHERE visit_type = 1';

            SELECT l.owner_id, CASE WHEN l.child_member_id > 0 THEN l.child_member_id ELSE l.member_id END AS member_id,
                   l.visit_day, l.sequence_no, ISNULL(mp.sub_id, 0) AS sub_id
            INTO #checkins
            FROM Member.STMEMBERLOG l WITH (NOLOCK)
            LEFT JOIN Member.STMEMBERPAY mp WITH (NOLOCK) ON mp.pay_sequence = l.pay_sequence
            WHERE l.visit_day BETWEEN @from AND @to
              AND (l.owner_id = @owner_id OR (@owner_id = 0 AND l.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND " + CheckInResultTypeExtensions.VisitFilterSql("l.checkin_status") + @";

            SELECT x.source, x.sub_id, CAST(SUM(x.visits) AS int) AS visits, s.description, s.sub_type
            FROM (
                SELECT 0 AS source, sub_id, COUNT(*) AS visits FROM #checkins GROUP BY sub_id
                UNION ALL
                SELECT 2, sub_id, COUNT(*)
                FROM (SELECT sub_id FROM (SELECT c.sub_id, ROW_NUMBER() OVER (PARTITION BY c.owner_id, c.member_id, c.visit_day
                                                         ORDER BY CASE WHEN c.sub_id > 0 THEN 0 ELSE 1 END, c.sequence_no) AS rn
                                          FROM #checkins c WHERE c.member_id > 0) y WHERE y.rn = 1
                      UNION ALL
                      SELECT sub_id FROM #checkins WHERE member_id <= 0) d
                GROUP BY sub_id
                UNION ALL
                SELECT 1, 0, SUM(CASE WHEN ISNULL(p.amount, 0) < 0 THEN -1 ELSE 1 END
                                 * CASE WHEN ISNULL(p.quantity, 0) = 0 THEN 1 ELSE ABS(p.quantity) END)
                FROM Member.STMEMBERPOS p WITH (NOLOCK)
                WHERE p.created_on >= @from AND p.created_on < DATEADD(day, 1, @to)
                  AND (p.owner_id = @owner_id OR (@owner_id = 0 AND p.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND (EXISTS (SELECT 1 FROM #daypassitems i WHERE i.item_id = p.item_id)
                       OR EXISTS (SELECT 1 FROM Planner.STCALENDAR c WITH (NOLOCK)
                                  INNER JOIN #daypasssets d ON d.set_id = c.plan_set_id
                                  WHERE c.cal_id = p.cal_id))
                HAVING COUNT(*) > 0
            ) x
            LEFT JOIN Member.STSUB s WITH (NOLOCK) ON s.sub_id = x.sub_id
            GROUP BY x.source, x.sub_id, s.description, s.sub_type;";

            List<VisitRow> lRows = new List<VisitRow>();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 90 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                // Both bounds are passed as dates. Check-ins compare visit_day inclusively, while
                // sales compare created_on against the day after @to, which includes sales at any
                // time on the last day.
                lCommand.Parameters.Add("@from", SqlDbType.Date).Value = aMonth;
                lCommand.Parameters.Add("@to", SqlDbType.Date).Value = aTo;

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lRows.Add(new VisitRow
                        {
                            Month = aMonth,
                            Source = lReader.GetInt32(0),
                            SubId = lReader.GetInt32(1),
                            Visits = lReader.GetInt32(2),
                            Description = lReader.IsDBNull(3) ? "" : lReader.GetString(3),
                            SubType = lReader.IsDBNull(4) ? 0 : lReader.GetInt32(4),
                        });
                    }
                }
            }

            return lRows;
        }

        /// <summary>
        /// revenue of <paramref name="aMonth"/> up to and including <paramref name="aTo"/> per
        /// revenue group, computed from the raw sales
        /// </summary>
        private List<RevenueRow> LoadPartialRevenueRows(int aOwnerId, DateTime aMonth, DateTime aTo)
        {
            // Revenue per group for the partial month. Ex-VAT uses amount1 as the base part when
            // present; otherwise it uses the amount minus the amount2 and amount3 parts that carry
            // their own VAT rate. The base is divided by 1 plus vat/100, and each extra part by
            // its own rate. Example: amount 121 at vat 21 with no other parts gives 100. Only
            // sales flagged as revenue are included.
            List<RevenueRow> lRows = new List<RevenueRow>();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
            SELECT ISNULL(p.revenue_id, 0) AS revenue_id,
                   SUM(ISNULL(p.amount, 0)) AS amount,
                   SUM((CASE WHEN p.amount1 IS NOT NULL THEN p.amount1
                             ELSE ISNULL(p.amount, 0)
                                  - CASE WHEN p.vat2 IS NOT NULL THEN ISNULL(p.amount2, 0) ELSE 0 END
                                  - CASE WHEN p.vat3 IS NOT NULL THEN ISNULL(p.amount3, 0) ELSE 0 END
                        END) / (1 + ISNULL(p.vat, 0) / 100.0)
                       + CASE WHEN p.vat2 IS NOT NULL THEN ISNULL(p.amount2, 0) / (1 + p.vat2 / 100.0) ELSE 0 END
                       + CASE WHEN p.vat3 IS NOT NULL THEN ISNULL(p.amount3, 0) / (1 + p.vat3 / 100.0) ELSE 0 END) AS amount_ex_vat,
                   MAX(g.description) AS description, MAX(g.sequence_no) AS sequence_no
            FROM Member.STMEMBERPOS p WITH (NOLOCK)
            LEFT JOIN Pos.STREVENUE g WITH (NOLOCK) ON g.revenue_id = p.revenue_id
            WHERE p.created_on >= @from AND p.created_on < DATEADD(day, 1, @to)
              AND (p.owner_id = @owner_id OR (@owner_id = 0 AND p.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND p.revenue = 1
            GROUP BY ISNULL(p.revenue_id, 0);", lConnection) { CommandTimeout = 90 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.Add("@from", SqlDbType.Date).Value = aMonth;
                lCommand.Parameters.Add("@to", SqlDbType.Date).Value = aTo;

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lRows.Add(new RevenueRow
                        {
                            Month = aMonth,
                            RevenueId = lReader.GetInt32(0),
                            Amount = lReader.GetDecimal(1),
                            AmountExVat = Convert.ToDecimal(lReader.GetValue(2)),
                            Description = lReader.IsDBNull(3) ? null : lReader.GetString(3),
                            SequenceNo = lReader.IsDBNull(4) ? int.MaxValue : lReader.GetInt32(4),
                        });
                    }
                }
            }

            return lRows;
        }

        private List<VisitRow> LoadVisitRows(int aOwnerId, DateTime aFrom, DateTime aTo)
        {
            List<VisitRow> lRows = new List<VisitRow>();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
            SELECT v.month_date, v.source, v.sub_id, v.visits, s.description, s.sub_type
            FROM General.STTRENDVISITMONTH v WITH (NOLOCK)
            LEFT JOIN Member.STSUB s WITH (NOLOCK) ON s.sub_id = v.sub_id
            WHERE v.month_date BETWEEN @from AND @to
              AND (v.owner_id = @owner_id OR (@owner_id = 0 AND v.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))", lConnection) { CommandTimeout = 90 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                // Both bounds are moved to the first of their month, so BETWEEN includes the month
                // containing aTo whatever its day.
                lCommand.Parameters.AddWithValue("@from", new DateTime(aFrom.Year, aFrom.Month, 1));
                lCommand.Parameters.AddWithValue("@to", new DateTime(aTo.Year, aTo.Month, 1));

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lRows.Add(new VisitRow
                        {
                            Month = lReader.GetDateTime(0),
                            Source = lReader.GetInt32(1),
                            SubId = lReader.GetInt32(2),
                            Visits = lReader.GetInt32(3),
                            Description = lReader.IsDBNull(4) ? "" : lReader.GetString(4),
                            SubType = lReader.IsDBNull(5) ? 0 : lReader.GetInt32(5),
                        });
                    }
                }
            }

            return lRows;
        }

        private bool HasDayPassArticles()
        {
            // Uses the same column check as the partial visit query, to tell whether any day-pass
            // article exists at all.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
            IF COL_LENGTH('Pos.STPOSITEM', 'item_type') IS NULL
                SELECT TOP 1 1 FROM Pos.STPOSITEM WITH (NOLOCK) WHERE qr_code_checkin = 1
            ELSE
                EXEC sp_executesql N'SELECT TOP 1 1 FROM Pos.STPOSITEM WITH (NOLOCK) WHERE item_type = 1'", lConnection) { CommandTimeout = 30 })
            {
                // ExecuteScalar returns null when the select yields no row, so this is true only
                // when at least one matching item exists.
                return lCommand.ExecuteScalar() != null;
            }
        }

        private List<RevenueRow> LoadRevenueRows(int aOwnerId, DateTime aFrom, DateTime aTo)
        {
            List<RevenueRow> lRows = new List<RevenueRow>();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
            SELECT r.month_date, r.revenue_id, r.amount, r.amount_ex_vat, g.description, g.sequence_no
            FROM General.STTRENDREVENUEMONTH r WITH (NOLOCK)
            LEFT JOIN Pos.STREVENUE g WITH (NOLOCK) ON g.revenue_id = r.revenue_id
            WHERE r.month_date BETWEEN @from AND @to
              AND (r.owner_id = @owner_id OR (@owner_id = 0 AND r.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))", lConnection) { CommandTimeout = 90 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                // Same first-of-month bounds as LoadVisitRows, so visit and revenue rows cover the
                // same months.
                lCommand.Parameters.AddWithValue("@from", new DateTime(aFrom.Year, aFrom.Month, 1));
                lCommand.Parameters.AddWithValue("@to", new DateTime(aTo.Year, aTo.Month, 1));

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lRows.Add(new RevenueRow
                        {
                            Month = lReader.GetDateTime(0),
                            RevenueId = lReader.GetInt32(1),
                            Amount = lReader.GetDecimal(2),
                            AmountExVat = lReader.GetDecimal(3),
                            Description = lReader.IsDBNull(4) ? null : lReader.GetString(4),
                            SequenceNo = lReader.IsDBNull(5) ? int.MaxValue : lReader.GetInt32(5),
                        });
                    }
                }
            }

            return lRows;
        }

        /// <summary>
        /// One row per month, source and subscription. Owner 0 can produce several rows for the
        /// same key from different owners; all sums simply add them.
        /// </summary>
        private sealed class VisitRow
        {
            /// <summary>
            /// Always the first day of the month, both from the monthly table and from the partial
            /// query.
            /// </summary>
            public DateTime Month;
            public int Source;
            public int SubId;
            /// <summary>
            /// Can be negative for day passes when refunds exceed sales in the partial month.
            /// </summary>
            public int Visits;
            public string Description;
            public int SubType;
        }

        /// <summary>
        /// One row per month and revenue group, holding the amount both with and without VAT; only
        /// AmountExVat enters the figures above.
        /// </summary>
        private sealed class RevenueRow
        {
            public DateTime Month;
            public int RevenueId;
            public decimal Amount;
            public decimal AmountExVat;
            public string Description;
            /// <summary>
            /// int.MaxValue when the revenue group has no sequence number.
            /// </summary>
            public int SequenceNo;
        }
    }
}
