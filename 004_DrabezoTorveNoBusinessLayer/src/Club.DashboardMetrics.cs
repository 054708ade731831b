/*
 * Computes a club's dashboard figures: class fill rates from scheduled calendar occurrences and
 * monthly revenue from membership payments plus point-of-sale lines, with helpers that group leads
 * and add up per-month revenue. Each query opens its own connection from
 * ConnectedUser.ConnectionString and is scoped by the club's Id, where an Id of 0 widens it to
 * every owner in an active profile. Rows are then shaped in memory with LINQ.
 * GetClassFillRateForPeriod builds on GetClassFillRateData, and GetTotalRevenueData merges its two
 * result sets through AddMonthRevenue. Static tables describe trend metrics, age buckets and a
 * lock-guarded cache of expiring values.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    using Microsoft.Data.SqlClient;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing.Imaging;
    using System.Linq;

    public partial class Club : BaseImageEntity, IImageEntity, IEntity
    {
        /// <summary>
        /// Mutable static fields, so a change here applies to every Club in the process.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;
        public static int ImageMaxSize = 512;

        /// <summary>
        /// Bounds are inclusive at both ends and run contiguously from 0 to 130 with no overlap, so
        /// any age in that range matches exactly one label.
        /// </summary>
        private static readonly (string Label, int MinAge, int MaxAge)[] DashboardAgeGroups = new (string Label, int MinAge, int MaxAge)[]
        {
            ("<15", 0, 14),
            ("15-24", 15, 24),
            ("25-34", 25, 34),
            ("35-44", 35, 44),
            ("45-54", 45, 54),
            ("55-64", 55, 64),
            ("+65", 65, 130)
        };

        /// <summary>
        /// Each of these 15 names is also a key in TrendMetricWeights, TrendMetricGoodUp and
        /// TrendMetricUnit, so a metric renamed or added here must be changed in all four places to
        /// keep lookups from missing.
        /// </summary>
        private static readonly string[] TrendMetricOrder = new string[]
        {
            "Active members", "Net member growth", "MRR", "Churn rate", "Retention rate", "Ghost members count", "New leads",
            "Conversion rate", "Avg lead conversion time", "Avg time to first action", "Avg class fill rate", "Coach avg rating",
            "No-show rate", "Outstanding balance", "ARPU"
        };

        /// <summary>
        /// Keys are exact, case-sensitive strings matching TrendMetricOrder; values range from 0.7
        /// up to 2.
        /// </summary>
        private static readonly Dictionary<string, double> TrendMetricWeights = new Dictionary<string, double>()
        {
            ["Churn rate"] = 2d,
            ["Ghost members count"] = 1.8,
            ["MRR"] = 1.5,
            ["Conversion rate"] = 1.4,
            ["Retention rate"] = 1.4,
            ["Net member growth"] = 1.3,
            ["Avg time to first action"] = 1.2,
            ["Outstanding balance"] = 1.2,
            ["New leads"] = 1d,
            ["ARPU"] = 1d,
            ["Avg lead conversion time"] = 1d,
            ["Avg class fill rate"] = 0.9,
            ["Coach avg rating"] = 0.8,
            ["No-show rate"] = 0.8,
            ["Active members"] = 0.7
        };

        /// <summary>
        /// True means a rise in the metric counts as an improvement and false means a fall does, as
        /// for churn or outstanding balance.
        /// </summary>
        private static readonly Dictionary<string, bool> TrendMetricGoodUp = new Dictionary<string, bool>()
        {
            ["Active members"] = true,
            ["Net member growth"] = true,
            ["MRR"] = true,
            ["Churn rate"] = false,
            ["Retention rate"] = true,
            ["Ghost members count"] = false,
            ["New leads"] = true,
            ["Conversion rate"] = true,
            ["Avg lead conversion time"] = false,
            ["Avg time to first action"] = false,
            ["Avg class fill rate"] = true,
            ["Coach avg rating"] = true,
            ["No-show rate"] = false,
            ["Outstanding balance"] = false,
            ["ARPU"] = true
        };

        /// <summary>
        /// Unit tags are one of count, currency, percent, days, hours or rating.
        /// </summary>
        private static readonly Dictionary<string, string> TrendMetricUnit = new Dictionary<string, string>()
        {
            ["Active members"] = "count",
            ["Net member growth"] = "count",
            ["MRR"] = "currency",
            ["Churn rate"] = "percent",
            ["Retention rate"] = "percent",
            ["Ghost members count"] = "count",
            ["New leads"] = "count",
            ["Conversion rate"] = "percent",
            ["Avg lead conversion time"] = "days",
            ["Avg time to first action"] = "hours",
            ["Avg class fill rate"] = "percent",
            ["Coach avg rating"] = "rating",
            ["No-show rate"] = "percent",
            ["Outstanding balance"] = "currency",
            ["ARPU"] = "currency"
        };

        /// <summary>
        /// A subset of the trend metric names.
        /// </summary>
        private static readonly HashSet<string> TrendMetricMonthLockedSources = new HashSet<string>()
        {
            "Net member growth", "Outstanding balance"
        };

        /// <summary>
        /// Lifetime that pairs with NoiseFloorCacheEntry.ExpiresOn.
        /// </summary>
        private static readonly TimeSpan NoiseFloorCacheDuration = TimeSpan.FromHours(1d);
        /// <summary>
        /// A plain Dictionary does not support concurrent writes; mNoiseFloorCacheLock is the
        /// object kept beside it for locking.
        /// </summary>
        private static readonly Dictionary<string, NoiseFloorCacheEntry> mNoiseFloorCache = new Dictionary<string, NoiseFloorCacheEntry>();
        private static readonly object mNoiseFloorCacheLock = new object();

        /// <summary>
        /// Reads the dynamic result's Data as a JSON object string and returns the last element of
        /// the array under aArrayKey, converted by JToken's explicit double? conversion; null when
        /// the key is absent, is not an array or the array is empty. Data that is not a JSON object
        /// makes Parse throw.
        /// </summary>
        private static System.Nullable<double> GetLastJsonArrayValue(dynamic aChartResult, string aArrayKey) {
            var obj = Newtonsoft.Json.Linq.JObject.Parse((string)aChartResult.Data); var arr = obj[aArrayKey] as Newtonsoft.Json.Linq.JArray; if (arr == null || arr.Count == 0) return null; return (System.Nullable<double>)arr.Last;
        }
        /// <summary>
        /// Same as GetLastJsonArrayValue but reads the "value" property of the last item in the
        /// "data" array, e.g. {"data":[{"value":3},{"value":5}]} gives 5; null when the array or
        /// that property is missing.
        /// </summary>
        private static System.Nullable<double> GetLastJsonDataListValue(dynamic aChartResult) {
            var obj = Newtonsoft.Json.Linq.JObject.Parse((string)aChartResult.Data); var arr = obj["data"] as Newtonsoft.Json.Linq.JArray; if (arr == null || arr.Count == 0) return null; var tok = arr.Last["value"]; if (tok == null) return null; return (System.Nullable<double>)tok;
        }
        /// <summary>One row per unique class slot (class type, weekday, start time) over the window, with
        /// averaged capacity/attendance/fill-rate, the coach who most often teaches it, and a fill status.</summary>
        public List<ClassFillRateSlot> GetClassFillRateData(DateTime fromDate, DateTime toDate) {
            // The query returns one row per occurrence: its capacity, its coach name, and its
            // count of non-cancelled reservations from STMEMBERSET. Only web-visible, uncancelled
            // occurrences with capacity above zero whose start lies inclusively between both dates
            // are included, so a toDate at midnight leaves out that day's classes.
            using (var lConnection = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString)) {
                using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand(
                "" +
                "            SELECT\n" +
                "                sg.cal_group_description AS ClassType,\n" +
                "                DATENAME(WEEKDAY, sc.start_date) AS Weekday,\n" +
                "                CONVERT(char(5), sc.start_date, 108) AS StartTime,\n" +
                "                sc.max_items AS Capacity,\n" +
                "                sc.cal_id AS CalId,\n" +
                "                ISNULL(e.name + ' ' + e.firstname, '') AS CoachName,\n" +
                "                (SELECT COUNT(*) FROM Member.STMEMBERSET ms WHERE ms.cal_id = sc.cal_id AND ms.cancelled = 0) AS Reservations\n" +
                "            FROM Planner.STCALENDAR sc\n" +
                "            JOIN Planner.STCALENDARGROUP sg ON sc.cal_group_id = sg.cal_group_id\n" +
                "            LEFT JOIN Employee.STEMP e ON e.emp_id = sc.cal_emp_id\n" +
                "            WHERE (sg.owner_id = @OwnerId OR (@OwnerId = 0 AND sg.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))\n" +
                "              AND sg.visible_web = 1\n" +
                "              AND sc.cancelled = 0\n" +
                "              AND sc.max_items > 0\n" +
                "              AND sc.start_date >= @FromDate\n" +
                "              AND sc.start_date <= @ToDate;", lConnection)) {
                    // When Id is 0 the WHERE clause spans every owner in an active profile.
                    lCommand.Parameters.AddWithValue("@OwnerId", Id);
                    lCommand.Parameters.AddWithValue("@FromDate", fromDate);
                    lCommand.Parameters.AddWithValue("@ToDate", toDate);
                    using (var lAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter(lCommand)) {
                        var lTable = new DataTable();
                        lAdapter.Fill(lTable);
                        // Occurrences are grouped into slots by class type, weekday name and the
                        // HH:mm start time that CONVERT style 108 cut to five characters yields.
                        // DATENAME returns the weekday in the SQL Server session's language.
                        return lTable.AsEnumerable().GroupBy(r => new { ClassType = r["ClassType"].ToString(), Weekday = r["Weekday"].ToString(), StartTime = r["StartTime"].ToString() }).Select(g => {
                            var list = g.ToList();
                            // The slot's capacity is the largest seen, since a slot's capacity can
                            // vary between occurrences.
                            var capacity = list.Max(r => Convert.ToInt32(r["Capacity"]));
                            // Fill is averaged per occurrence, not pooled: occurrences at 10/20
                            // and 15/20 give 0.5 and 0.75, averaging 62.5 percent. Reservations
                            // above capacity push it past 100, and decimal Math.Round uses
                            // banker's rounding at midpoints.
                            var avgFill = Math.Round(list.Select(r => { int mC = Convert.ToInt32(r["Capacity"]); int mRes = Convert.ToInt32(r["Reservations"]); return mC > 0 ? (decimal)mRes / (decimal)mC : 0m; }).ToList().Average() * 100m, 1);
                            var avgAttendance = Math.Round((decimal)list.Average(r => Convert.ToInt32(r["Reservations"])), 1);
                            // Picks the most frequent non-blank coach name. On a tie the name met
                            // first wins, as GroupBy keeps first-seen order and OrderByDescending
                            // is stable. The SQL yields an empty name when no coach is linked or
                            // either name part is null.
                            var defaultCoach = list.Select(r => r["CoachName"].ToString()).Where(n => !string.IsNullOrWhiteSpace(n)).GroupBy(n => n).OrderByDescending(cg => cg.Count()).Select(cg => cg.Key).FirstOrDefault() ?? "";
                            // The 40 and 90 boundaries both count as OK.
                            var status = avgFill < 40 ? "Underused" : avgFill > 90 ? "Full" : "OK";
                            // WaitlistActivations is always null from this method.
                            return new ClassFillRateSlot { ClassType = g.Key.ClassType, Weekday = g.Key.Weekday, StartTime = g.Key.StartTime, Capacity = capacity, OccurrencesInWindow = list.Count, AvgAttendance = avgAttendance, FillRatePercent = avgFill, WaitlistActivations = null, DefaultCoach = defaultCoach, Status = status };
                        }).OrderByDescending(s => s.FillRatePercent).ToList();
                    }
                }
            }
        }

        /// <summary>Occurrence-weighted average fill rate. Null if there are no scheduled occurrences with capacity.</summary>
        private decimal? GetClassFillRateForPeriod(DateTime aFrom, DateTime aTo)
        {
            // Each slot's OccurrencesInWindow serves as its weight; e.g. 80 percent over 3
            // occurrences and 40 percent over 1 give (240 + 40) / 4 = 70.0. Because slot averages
            // are already rounded, the result can differ slightly from averaging raw occurrences.
            List<ClassFillRateSlot> lSlots = GetClassFillRateData(aFrom, aTo);
            if (lSlots.Count == 0)
                return null;
            int lTotalOccurrences = lSlots.Sum(s => s.OccurrencesInWindow);
            if (lTotalOccurrences == 0)
                return null;
            return Math.Round(lSlots.Sum(s => s.FillRatePercent * s.OccurrencesInWindow) / lTotalOccurrences, 1);
        }

        /// <summary>Gross revenue per month split by subscription (recurring) vs other memberships and POS
        /// one-off sales, for the whole window with zero-revenue months included. One row per month and
        /// revenue stream (recurring, one-off), so the grid shows revenue side by side with transactions.</summary>
        public List<TotalRevenueRow> GetTotalRevenueData(DateTime fromDate, DateTime toDate)
        {
            // The Deduped CTE collapses payment rows sharing member, subscription and period into
            // one, keeping the largest net amount (amount plus pro rata and options, less
            // discount). A period recorded twice is therefore counted once in both Amount and
            // Transactions. Periods are bucketed by the month of sub_begin, inclusive of both
            // dates as given.
            var lSubResults = new DataTable();
            using (var lConnection = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand(
                "" +
                "            ;WITH Deduped AS (\n" +
                "                SELECT\n" +
                "                    mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end, s.sub_type,\n" +
                "                    MAX(mp.amount + ISNULL(mp.pro_rata, 0) + ISNULL(mp.options_amount, 0) - ISNULL(mp.action_discount, 0)) AS Amount\n" +
                "                FROM Member.STMEMBERPAY mp\n" +
                "                JOIN Member.STSUB s ON s.sub_id = mp.sub_id\n" +
                "                WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))\n" +
                "                  AND s.sub_type IN (1, 2, 3)\n" +
                "                  AND mp.sub_begin >= @FromDate AND mp.sub_begin <= @ToDate\n" +
                "                  AND mp.deleted IS NULL\n" +
                "                GROUP BY mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end, s.sub_type\n" +
                "            )\n" +
                "            SELECT\n" +
                "                DATEFROMPARTS(YEAR(sub_begin), MONTH(sub_begin), 1) AS MonthStart,\n" +
                "                sub_type AS SubType,\n" +
                "                SUM(Amount) AS Amount,\n" +
                "                COUNT(*) AS Transactions\n" +
                "            FROM Deduped\n" +
                "            GROUP BY DATEFROMPARTS(YEAR(sub_begin), MONTH(sub_begin), 1), sub_type;", lConnection))
            {
                lCommand.Parameters.AddWithValue("@OwnerId", Id);
                lCommand.Parameters.AddWithValue("@FromDate", fromDate);
                lCommand.Parameters.AddWithValue("@ToDate", toDate);
                using (var lAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter(lCommand)) {
                    lAdapter.Fill(lSubResults);
                }
            }
            // Unlike the query above, the upper bound is the start of the day after toDate, so all
            // of toDate's date counts whatever its time of day. Lines tied to a membership payment
            // are excluded to avoid counting them twice.
            var lPos = new DataTable();
            using (var lConnection = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand(
                "" +
                "            SELECT DATEFROMPARTS(YEAR(created_on), MONTH(created_on), 1) AS MonthStart,\n" +
                "                   SUM(amount) AS Amount,\n" +
                "                   COUNT(*) AS Transactions\n" +
                "            FROM Member.STMEMBERPOS\n" +
                "            WHERE (owner_id = @OwnerId OR (@OwnerId = 0 AND owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))\n" +
                "              AND revenue = 1\n" +
                "              -- A POS line paying a membership line is that membership's revenue, already\n" +
                "              -- counted above from STMEMBERPAY (Example Gym: 28.8K of January's 32.6K one-off)\n" +
                "              AND ISNULL(sub_pay_sequence, 0) = 0\n" +
                "              AND created_on >= @FromDate AND created_on < DATEADD(day, 1, CONVERT(date, @ToDate))\n" +
                "            GROUP BY DATEFROMPARTS(YEAR(created_on), MONTH(created_on), 1);", lConnection))
            {
                lCommand.Parameters.AddWithValue("@OwnerId", Id);
                lCommand.Parameters.AddWithValue("@FromDate", fromDate);
                lCommand.Parameters.AddWithValue("@ToDate", toDate);
                using (var lAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter(lCommand)) {
                    lAdapter.Fill(lPos);
                }
            }
            // Keys are first-of-month midnight values, matching both DATEFROMPARTS from SQL and
            // the DateTime built in the month loop, so TryGetValue finds them.
            var lRecurring = new Dictionary<DateTime, (decimal Amount, int Transactions)>();
            var lOneOff = new Dictionary<DateTime, (decimal Amount, int Transactions)>();
            foreach (DataRow lRow in lSubResults.Rows) {
                var lMonthStart = Convert.ToDateTime(lRow["MonthStart"]);
                // SUM returns NULL when every summed value is NULL, which is read as zero.
                decimal lAmount = lRow["Amount"] == DBNull.Value ? 0m : Convert.ToDecimal(lRow["Amount"]);
                int lTransactions = Convert.ToInt32(lRow["Transactions"]);
                // Only sub_type 1 is recurring; the other subscription types and every POS line go
                // to one-off.
                AddMonthRevenue(Convert.ToInt32(lRow["SubType"]) == 1 ? lRecurring : lOneOff, lMonthStart, lAmount, lTransactions);
            }
            foreach (DataRow lRow in lPos.Rows) {
                var lMonthStart = Convert.ToDateTime(lRow["MonthStart"]);
                decimal lAmount = lRow["Amount"] == DBNull.Value ? 0m : Convert.ToDecimal(lRow["Amount"]);
                int lTransactions = Convert.ToInt32(lRow["Transactions"]);
                AddMonthRevenue(lOneOff, lMonthStart, lAmount, lTransactions);
            }
            var lResult = new List<TotalRevenueRow>();
            // Starts at the first of fromDate's month and emits two rows per month up to toDate;
            // 15 Jan to 10 Mar gives Jan, Feb and Mar, six rows. A month with no data reads the
            // default (0, 0) tuple from the failed TryGetValue, and a toDate before that first of
            // month yields an empty list.
            var lMonth = new DateTime(fromDate.Year, fromDate.Month, 1);
            while (lMonth <= toDate) {
                // The label follows the current culture's month abbreviations.
                string lLabel = lMonth.ToString("MMM yy");
                lRecurring.TryGetValue(lMonth, out var lRec);
                lOneOff.TryGetValue(lMonth, out var lOne);
                lResult.Add(new TotalRevenueRow { Month = lLabel, Stream = "Recurring", Revenue = ConnectedUser.RoundMoney(lRec.Amount), Transactions = lRec.Transactions });
                lResult.Add(new TotalRevenueRow { Month = lLabel, Stream = "One-off", Revenue = ConnectedUser.RoundMoney(lOne.Amount), Transactions = lOne.Transactions });
                lMonth = lMonth.AddMonths(1);
            }
            return lResult;
        }

        /// <summary>
        /// Builds one anonymous object per key with lowercase properties, taking id from Item5 and
        /// type from Item3 of the group's first lead and treating Item6 as converted. Example: 4
        /// leads with 1 converted give conversionRate 25.0. Groups are ordered by lead count
        /// descending, with ties kept in first-seen order.
        /// </summary>
        internal static List<object> GroupLeadsBy(List<(string, string, int, string, int?, bool)> leads, Func<(string, string, int, string, int?, bool), string> key)
        {
            return leads
                .GroupBy(key)
                .Select(g => new
                {
                    name = g.Key,
                    id = g.First().Item5,
                    type = g.First().Item3,
                    leads = g.Count(),
                    converted = g.Count(x => x.Item6),
                    conversionRate = g.Count() > 0 ? Math.Round(g.Count(x => x.Item6) * 100d / g.Count(), 1) : 0d
                })
                .OrderByDescending(x => x.leads)
                .Cast<object>()
                .ToList();
        }

        /// <summary>
        /// Adds to an existing month bucket or creates it; adding (10, 1) then (5, 2) to one month
        /// leaves (15, 3).
        /// </summary>
        internal static void AddMonthRevenue(Dictionary<DateTime, (decimal Amount, int Transactions)> aTarget, DateTime aMonth, decimal aAmount, int aTransactions)
        {
            if (aTarget.TryGetValue(aMonth, out var lBucket))
                aTarget[aMonth] = (lBucket.Amount + aAmount, lBucket.Transactions + aTransactions);
            else
                aTarget[aMonth] = (aAmount, aTransactions);
        }

        /// <summary>
        /// Holds a raw string with an optional date, both fixed at construction and read-only
        /// afterwards.
        /// </summary>
        private sealed class TermsAgreementCache
        {
            public TermsAgreementCache(string aRaw, DateTime? aDate)
            {
                Raw = aRaw;
                Date = aDate;
            }

            public string Raw { get; }

            public DateTime? Date { get; }
        }

        /// <summary>
        /// Plain settable model of one revenue amount for a date string, hour and description.
        /// </summary>
        public class RevenuePerHourChartModel
        {
            public string RevenueDate { get; set; }

            public int RevenueHour { get; set; }

            public string Description { get; set; }

            public decimal Revenue { get; set; }
        }

        /// <summary>
        /// Cache entry whose nullable Value lets a cached null be told apart from a key absent from
        /// the dictionary.
        /// </summary>
        private class NoiseFloorCacheEntry
        {
            public double? Value { get; set; }

            public DateTime ExpiresOn { get; set; }
        }

    }
}
