/*
 * Turns the trend rows in `_data` into chart and KPI figures: a subscription split, check-in
 * totals per day, week or month, a reservation histogram, start and end member counts, and growth.
 * Chart methods serialize labels and values through `CommonHelper.SerializeObject`, mostly inside
 * an `ExpandoObject` with a `Data` member. The MRR part reads member payment rows with SQL and can
 * reuse one cached window per club through `SharedMrrSource`. Those rows are then deduplicated per
 * member and subscription and reduced to monthly amounts by `MonthlyEquivalentValue`.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.Data.SqlClient;
using System.Dynamic;


namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// Returns two doughnut slices only for the customdate filter; any other filter gives an
        /// empty list. For example, 200 active members and 50 on turn cards give 75% and 25%.
        /// </summary>
        public object GetSubscriptionDevision(DateTime date, ChartDateFilterEnum aFilter)
        {
            var lDoughnutData = new List<object>();

            if (aFilter == ChartDateFilterEnum.customdate)
            {
                int turnCardSubscriptions = 0;
                int noTurnCardSubscriptions = 0;

                // Only rows created on the given calendar day count; the time of day is ignored.
                foreach (var item in _data.Where(x => x.created_on.Date == date.Date).ToList())
                {
                    if (!item.Isactive_membersNull())
                    {
                        turnCardSubscriptions = turnCardSubscriptions + item.active_members;
                    }
                    if (!item.Isactive_members_turncardNull())
                    {
                        noTurnCardSubscriptions = noTurnCardSubscriptions + item.active_members_turncard;
                    }
                }

                decimal percentage_turncardSubscription = default;
                decimal percentage_notturnCard = default;

                decimal total = default;
                decimal percentage_turncards = default;
                // A zero active-member total leaves both percentages at their default 0 and avoids
                // dividing by zero.
                if (turnCardSubscriptions != 0)
                {
                    // The product is formed on ints before the decimal division, so the decimal
                    // result keeps the fraction that integer division would drop.
                    total = (turnCardSubscriptions - noTurnCardSubscriptions) * 100;
                    percentage_turncardSubscription =
                        ConnectedUser.RoundMoney(total / turnCardSubscriptions);

                }

                if (turnCardSubscriptions != 0)
                {
                    percentage_turncards = noTurnCardSubscriptions * 100;
                    percentage_notturnCard = ConnectedUser.RoundMoney(percentage_turncards / turnCardSubscriptions);
                }
                lDoughnutData.Add(new
                {
                    title = $"{Translate("lblsubscription")} " +
                        $"{percentage_turncardSubscription}%",
                    text = percentage_turncardSubscription
                });
                lDoughnutData.Add(new
                {
                    title = $"{Translate("lblturncards")} " +
                        $"{percentage_notturnCard}%",
                    text = percentage_notturnCard
                });
            }

            return lDoughnutData;


        }

        /// <summary>
        /// Returns one check-in total per bucket with a matching label: one bucket for today, seven
        /// daily buckets for last7days, weekly buckets for the month filters and monthly buckets
        /// for the year filters. Only rows with a check-in count whose owner is among the active
        /// and current clubs are summed.
        /// </summary>
        public object GetCheckinAnalyticData(DateTime fromDate, DateTime toDate, ChartDateFilterEnum afilter)
        {

            var nbrCkeckins = new List<int>();
            var labels = new List<string>();
            var ActiveClubIds = ConnectedUser.Clubs.GetActiveAndCurrentClubs();

            if (afilter == ChartDateFilterEnum.today ||
                afilter == ChartDateFilterEnum.last7days)
            {

                var lNumberofDays = afilter == ChartDateFilterEnum.today
                    ? 1 : 7;

                // Both bounds are moved back one day. For today they stay there, so the single
                // bucket covers fromDate-1 to toDate-1; for last7days the first pass moves the
                // start forward again.
                var lFromDate = fromDate.AddDays(-1);
                var lToDate = toDate.AddDays(-1);

                for (int i = 1; i <= lNumberofDays; i++)
                {
                    if (afilter == ChartDateFilterEnum.last7days)
                    {
                        lFromDate = lFromDate.AddDays(1);
                        // Each daily bucket ends one tick before the next midnight. With fromDate
                        // on the 10th, the buckets cover the 10th through the 16th.
                        lToDate = lFromDate.Date.AddDays(1).AddTicks(-1);
                    }

                    var list = _data.Where(x => x.created_on.Date >= lFromDate.Date &&
                    x.created_on <= lToDate && x.Isnbr_checkinsNull() != true && ActiveClubIds.Contains(x.owner_id));

                    var accesscontrol = list != null ? list.Sum(l => l.nbr_checkins) : 0;

                    nbrCkeckins.Add(accesscontrol);

                    // The label is the bucket's start date as dd/MM/yyyy, formatted with the
                    // invariant culture so it does not depend on the server locale.
                    labels.Add(lFromDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));

                }

            }

            else if (afilter == ChartDateFilterEnum.thismonth ||
                afilter == ChartDateFilterEnum.previousmonth)
            {

                var lEndDate = fromDate;
                int numberOfdays = (toDate - fromDate).Days;
                // This is the number of days rounded up to whole weeks. From the 1st to the 31st,
                // Days is 30, so 30/7 = 4 plus 1 for the remainder gives five buckets: 1-7, 8-14,
                // 15-21, 22-28 and 29-31.
                int lDays = numberOfdays / 7 + (numberOfdays % 7 > 0 ? 1 : 0);

                for (int i = 1; i <= lDays; i++)
                {
                    lEndDate = fromDate.AddDays(6);
                    // The last week is clipped to toDate so it never reaches into the next month.
                    if (lEndDate > toDate)
                    {
                        lEndDate = toDate;
                    }
                    nbrCkeckins.Add(_data.Where(x => x.created_on.Date >= fromDate.Date && x.created_on.Date <= lEndDate.Date
                                && x.Isnbr_checkinsNull() != true && ActiveClubIds.Contains(x.owner_id))
                        .Sum(x => x.nbr_checkins));

                    labels.Add(fromDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));


                    // fromDate is reused as the moving week start. The query above has already run
                    // through Sum, so the lambda has read the value it needs.
                    fromDate = lEndDate.AddDays(1);
                }

            }

            else if (afilter == ChartDateFilterEnum.last1year ||
                afilter == ChartDateFilterEnum.last2year)
            {

                // This is the whole-month difference between the two dates. From 15 Mar 2023 to 15
                // Mar 2024 it gives 12.
                int lNumberOfMonths = ((toDate.Year - fromDate.Year) * 12) + toDate.Month - fromDate.Month;

                DateTime startDate;

                if (fromDate.Month == 12)
                {
                    // Buckets start on the first day of the month after fromDate; December rolls
                    // over to January of the next year.
                    startDate = new DateTime(fromDate.Year + 1, 1, 1);
                }
                else if (fromDate.Month == 24)
                {
                    startDate = new DateTime(fromDate.Year + 1, 1, 1);
                }
                else
                {
                    startDate = new DateTime(fromDate.Year, fromDate.Month + 1, 1);

                }

                // The end is the last day of startDate's month. For example, a start of 1 Apr
                // gives an end of 30 Apr.
                var lEndDate = startDate.AddMonths(1).AddDays(-1);
                // When both dates fall in the same month, one bucket is still produced.
                if (lNumberOfMonths == 0)
                {
                    lNumberOfMonths = 1;
                }

                for (int i = 1; i <= lNumberOfMonths; i++)
                {

                    nbrCkeckins.Add(_data.Where(x => x.created_on.Date >= startDate.Date && x.created_on.Date <= lEndDate.Date
                                && x.Isnbr_checkinsNull() != true && ActiveClubIds.Contains(x.owner_id))
                        .Sum(x => x.nbr_checkins));


                    labels.Add(startDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    startDate = startDate.AddMonths(1);
                    // The end is recomputed from the new start so each bucket covers exactly one
                    // calendar month.
                    lEndDate = startDate.AddMonths(1).AddDays(-1);
                }
            }

            dynamic retValue = new ExpandoObject();
            // When every bucket is zero, data is sent as null instead of an array of zeros, while
            // total still reports 0.
            var hasdata = nbrCkeckins.Sum() > 0;
            // The labels are serialized on their own, so inside the outer JSON they become a
            // string value rather than an array.
            retValue.Data = CommonHelper.SerializeObject(new
            {
                total = nbrCkeckins.Sum(),
                labels = CommonHelper.SerializeObject(labels.ToArray(), false),
                data = hasdata ? nbrCkeckins.ToArray() : null
            }, false);

            return retValue;

        }

        /// <summary>
        /// Appends one value to an array literal wrapped as '[...]'. For example, old "'[1]'" with
        /// new "2" gives "'[1,2]'", and an empty old value gives "'[2]'". When isString is set, the
        /// value is placed in double quotes.
        /// </summary>
        public string GenerateJsonString(string oldJson, string newVal, bool isString = false)
        {
            StringBuilder lFinalJSDyna = new StringBuilder();

            lFinalJSDyna.Append("'[");

            if (!string.IsNullOrEmpty(oldJson))
            {
                // The builder is replaced, so the "'[" added above is dropped; the old text
                // already starts with it.
                lFinalJSDyna = new StringBuilder();
                lFinalJSDyna.Append(oldJson.Replace("]'", ""));
                if (isString)
                {
                    lFinalJSDyna.Append(",\"" + newVal + "\"]'");
                }
                else
                {
                    lFinalJSDyna.Append("," + newVal + "]'");
                }

            }
            else
            {
                if (isString)
                {
                    lFinalJSDyna.Append("\"" + newVal + "\"]'");
                }
                else
                {
                    lFinalJSDyna.Append(newVal + "]'");
                }
            }

            return lFinalJSDyna.ToString();
        }

        /// <summary>
        /// Builds a reservation histogram only for last30days; other filters return the member
        /// total with an empty slice list.
        /// </summary>
        public object GetReservationsPieChartData(DateTime aFrom, DateTime aTo, ChartDateFilterEnum aFilter)
        {
            var lDoughnutData = new List<object>();


            var TotalMembers = TrendClub.ActiveUsers();

            if (aFilter == ChartDateFilterEnum.last30days)
            {
                // The range start is moved to the first day of its month, so the range spans from
                // that day to aTo.
                aFrom = new DateTime(aFrom.Year, aFrom.Month, 1);

                var reservations = _data
                    .Where(x => x.created_on.Date >= aFrom.Date && x.created_on.Date <= aTo.Date)
                    .Select(x => new { reservations = x.IsreservationsNull() ? 0 : Convert.ToInt32(x.reservations) }).ToList();

                // The reservation count of each row in the range; each row counts once, in the
                // slice its count falls in.
                var groupbydata = reservations
                   .Select(x => x.reservations).ToList();

                // The "0" slice is the active member count minus the sum of all reservations in
                // the range, not a count of rows with zero reservations.
                var sum = TotalMembers - reservations.Sum(x => x.reservations);

                lDoughnutData.Add(new
                {
                    title = "0",
                    text = sum
                });

                // The loop index is moved forward inside each branch, so the passes run at i = 1,
                // 4, 6, 8 and 13. These give the slices 1-3, 4-5, 6-7, 8-12 and 12+, after which
                // the loop breaks.
                for (int i = 1; i < 14; i++)
                {
                    if (i == 1)
                    {
                        lDoughnutData.Add(new
                        {
                            title = i + "-3",
                            text = groupbydata.Where(x => x == i || x == 2 || x == 3).Count()
                        });
                        i = 3;
                    }
                    else if (i == 4)
                    {
                        lDoughnutData.Add(new
                        {
                            title = i + "-5",
                            text = groupbydata.Where(x => x == i || x == 5).Count()
                        });
                        i = 5;
                    }
                    else if (i == 6)
                    {
                        lDoughnutData.Add(new
                        {
                            title = i + "-7",
                            text = groupbydata.Where(x => x == i || x == 7).Count()
                        });
                        i = 7;
                    }
                    else if (i == 8)
                    {
                        lDoughnutData.Add(new
                        {
                            title = i + "-12",
                            text = groupbydata.Where(x =>x > 7 && x <13).Count()
                        });
                        i = 12;
                    }
                    else if (i == 13)
                    {
                        lDoughnutData.Add(new
                        {
                            title = "12+" + Translate("lblreservations "),
                            text = groupbydata.Where(x => x > 12).Count()
                        });
                        break;
                    }
                }

            }

            dynamic retValue = new ExpandoObject();

            retValue.Data = CommonHelper.SerializeObject(new
            {
                TotalMembers,
                lDoughnutData
            }, false);
            return retValue;


        }

        public int StartPeriod()
        {
            // Adds up active_members over the rows chosen by `EarliestSnapshotPerOwner`, counting
            // null values as 0.
            return EarliestSnapshotPerOwner(_data).Sum(x => x.Isactive_membersNull() ? 0 : x.active_members);
        }

        public int EndPeriod()
        {
            // Works like `StartPeriod`, but uses the rows chosen by `LatestSnapshotPerOwner`.
            return LatestSnapshotPerOwner(_data).Sum(x => x.Isactive_membersNull() ? 0 : x.active_members);
        }

        public decimal GrowthPercent()
        {
            // A start of zero or less returns 0 instead of dividing. For example, a start of 200
            // and a Growth of 20 give 10.
            if (StartPeriod() > 0)
            {
                return 100m * Growth() / StartPeriod();
            }

            return 0;
        }


        /// <summary>
        /// Labels and values are projected from the same grouped rows, so both lists have the same
        /// length and order.
        /// </summary>
        public KpiChartData<int> GetActiveMembersKpiData(DateTime fromDate, DateTime toDate)
        {
            var lRows = GroupActiveMembersByMonth(_data, fromDate, toDate, mOwnerId);

            return new KpiChartData<int>
            {
                Labels = lRows.Select(x => x.label).ToList(),
                Data = lRows.Select(x => x.activeMembers).ToList()
            };
        }

        /// <summary>
        /// Set by a caller that runs many MRR queries. It holds one date window and the rows last
        /// loaded for a single club.
        /// </summary>
        public MrrSourceWindow SharedMrrSource { get; set; }

        /// <summary>
        /// Loads MRR source rows (with SubEnd). When a bulk caller sets SharedMrrSource and the requested
        /// period lies inside its window, the window is queried once per club and reused; the rows active
        /// in the requested period (SubEnd>=from, SubBegin<=to) are filtered from it in memory.
        /// </summary>
        System.Data.DataTable GetMrrSourceRows(DateTime fromDate, DateTime toDate, int clubId)
        {
            var aShared = SharedMrrSource;
            // When no window is shared, or the request reaches outside it, the database is queried
            // for exactly the requested period.
            if (aShared == null || fromDate < aShared.From || toDate > aShared.To)
            {
                return QueryMrrSourceRows(fromDate, toDate, clubId);
            }
            // The cache holds only one club; asking for another club reloads the whole window and
            // replaces the rows.
            if (aShared.Rows == null || aShared.ClubId != clubId)
            {
                aShared.Rows = QueryMrrSourceRows(aShared.From, aShared.To, clubId);
                aShared.ClubId = clubId;
            }

            // Clone copies only the table's columns. The loop then imports the rows that overlap
            // the request, using the same overlap test as the SQL, and leaves out rows whose
            // SubBegin is null.
            var lResult = aShared.Rows.Clone();
            foreach (System.Data.DataRow lRow in aShared.Rows.Rows)
            {
                if (lRow["SubBegin"] != DBNull.Value && !((DateTime)lRow["SubBegin"] > toDate)
                    && (lRow["SubEnd"] == DBNull.Value || !((DateTime)lRow["SubEnd"] < fromDate)))
                {
                    lResult.ImportRow(lRow);
                }
            }
            return lResult;
        }

        System.Data.DataTable QueryMrrSourceRows(DateTime fromDate, DateTime toDate, int clubId)
        {
            System.Data.DataTable lDt = new System.Data.DataTable();

            // Amount is the base amount plus pro rata and options, minus any action discount, with
            // each null part counted as 0. Club id 0 selects every owner whose profile is active.
            // Only sub_type 1 rows that are not deleted and overlap the period are returned.
            string lSql = @"
            SELECT
                mp.member_id AS MemberId,
                mp.sub_id AS SubId,
                mp.sub_begin AS SubBegin,
                mp.sub_end AS SubEnd,
                (mp.amount + ISNULL(mp.pro_rata, 0) + ISNULL(mp.options_amount, 0) - ISNULL(mp.action_discount, 0)) AS Amount,
                mp.pay_id AS PayId,
                s.pay_period_months AS PayPeriodMonths,
                s.quantity AS Quantity,
                s.duration_unit AS DurationUnit
            FROM Member.STMEMBERPAY mp
            JOIN Member.STSUB s ON s.sub_id = mp.sub_id
            WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND s.sub_type = 1
              AND mp.sub_begin <= @ToDate
              AND (mp.sub_end IS NULL OR mp.sub_end >= @FromDate)
              AND mp.deleted IS NULL
            OPTION (RECOMPILE)";

            using (SqlConnection lConn = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand lCmd = new SqlCommand(lSql, lConn) { CommandTimeout = 90 })
            {
                lCmd.Parameters.AddWithValue("@OwnerId", clubId);
                lCmd.Parameters.AddWithValue("@FromDate", fromDate);
                lCmd.Parameters.AddWithValue("@ToDate", toDate);

                using (SqlDataAdapter lDa = new SqlDataAdapter(lCmd))
                {
                    // Fill opens and closes the connection itself, so the connection is not opened
                    // here.
                    lDa.Fill(lDt);
                }
            }
            return lDt;
        }

        static List<MrrRow> ReadMrrRows(System.Data.DataTable dt)
        {
            // MemberId, SubId, SubBegin and Amount are converted without a DBNull check, so they
            // must hold values. PayId and Quantity become 0 when null, and a DurationUnit that
            // does not parse becomes 0.
            return dt.AsEnumerable().Select(r => new MrrRow
            {
                MemberId = Convert.ToInt32(r["MemberId"]),
                SubId = Convert.ToInt32(r["SubId"]),
                SubBegin = Convert.ToDateTime(r["SubBegin"]),
                SubEnd = r["SubEnd"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(r["SubEnd"]),
                Amount = Convert.ToDecimal(r["Amount"]),
                PayId = r["PayId"] == DBNull.Value ? 0 : Convert.ToInt32(r["PayId"]),
                PayPeriodMonths = r["PayPeriodMonths"] == DBNull.Value ? (int?)null : Convert.ToInt32(r["PayPeriodMonths"]),
                Quantity = r["Quantity"] == DBNull.Value ? 0 : Convert.ToInt32(r["Quantity"]),
                DurationUnit = int.TryParse(r["DurationUnit"]?.ToString(), out var lDu) ? lDu : 0
            }).ToList();
        }

        /// <summary>One row per member + subscription, keeping the row with the highest PayId.</summary>
        static IEnumerable<MrrRow> DedupeMrrRows(IEnumerable<MrrRow> rows)
        {
            // Ties on PayId keep the row that came first, because OrderByDescending keeps input
            // order for equal keys. A null PayId has already become 0, so it loses to any positive
            // PayId.
            return rows.GroupBy(r => (r.MemberId, r.SubId)).Select(g => g.OrderByDescending(r => r.PayId).First());
        }

        /// <summary>
        /// Monthly-equivalent amount of one subscription row. Uses the pay period (pay_period_months) unless the sub window
        /// (sub_begin..sub_end) is clearly longer than one period; otherwise the shorter of the sub window and the contract
        /// length (Quantity x DurationUnit).
        /// </summary>
        static decimal MonthlyEquivalentValue(MrrRow r)
        {
            // A positive pay period counts as months. A negative one counts as weeks converted to
            // months, so -2 gives 14/30.44, about 0.46. A zero or missing period is treated as
            // unknown.
            decimal? lPeriods = r.PayPeriodMonths.HasValue
                ? (r.PayPeriodMonths.Value > 0 ? r.PayPeriodMonths.Value
                    : r.PayPeriodMonths.Value < 0 ? Math.Abs(r.PayPeriodMonths.Value) * 7.0m / 30.44m : (decimal?)null)
                : (decimal?)null;

            decimal? lWindow = null;
            if (r.SubEnd.HasValue)
            {
                // The window counts both end days. Within 0.1 of a whole month of at least 1 it
                // snaps to that whole number: 1 Jan to 31 Mar is 90 days, or 2.957 months, which
                // becomes 3.
                lWindow = ((r.SubEnd.Value.Date - r.SubBegin.Date).Days + 1) / 30.44m;
                decimal lRounded = Math.Round(lWindow.Value);
                if (lRounded >= 1 && Math.Abs(lWindow.Value - lRounded) <= 0.1m)
                {
                    lWindow = lRounded;
                }
            }

            // A missing window makes the comparison false, so a known pay period is used. For
            // example, 120 over 3 periods gives 40; a 12-month window on a 1-month period exceeds
            // 1.5 and falls through.
            if (lPeriods.HasValue && !(lWindow > (lPeriods.Value * 1.5m)))
            {
                return r.Amount / lPeriods.Value;
            }

            decimal? lContractMonths = ContractMonths(r.Quantity, r.DurationUnit);
            // The window replaces the contract length when the contract is unknown or longer than
            // the window.
            if (lWindow.HasValue && (!lContractMonths.HasValue || lWindow.Value < lContractMonths.Value))
            {
                lContractMonths = lWindow;
            }

            // When no length can be found, the full amount is returned undivided. For example, 600
            // over a 12-month contract gives 50.
            return lContractMonths.HasValue && lContractMonths.Value > 0 ? r.Amount / lContractMonths.Value : r.Amount;
        }

        /// <summary>Overload for callers holding raw fields.</summary>
        public static decimal MonthlyEquivalent(decimal aAmount, DateTime aBegin, DateTime? aEnd, int? aPayPeriodMonths, int aQuantity, int aDurationUnit)
        {
            // Builds a temporary row so raw fields go through the same rules as database rows.
            return MonthlyEquivalentValue(new MrrRow
            {
                Amount = aAmount, SubBegin = aBegin, SubEnd = aEnd,
                PayPeriodMonths = aPayPeriodMonths, Quantity = aQuantity, DurationUnit = aDurationUnit
            });
        }

        /// <summary>Contract length in months from Quantity + DurationUnit (Days, Weeks, Months, Years); null = unknown/unlimited.</summary>
        static decimal? ContractMonths(int aQuantity, int aDurationUnit)
        {
            // A zero or negative quantity means the length is unknown and returns null.
            if (aQuantity <= 0) return null;
            switch ((TimeTypes.Type)aDurationUnit)
            {
                case TimeTypes.Type.Days:   return aQuantity / 30.44m;
                // For example, 4 weeks give 28/30.44, about 0.92 months. Unit values outside the
                // four listed cases return null.
                case TimeTypes.Type.Weeks:  return aQuantity * 7m / 30.44m;
                case TimeTypes.Type.Months: return aQuantity;
                case TimeTypes.Type.Years:  return aQuantity * 12m;
                default:                    return null;
            }
        }


        /// <summary>
        /// Calls the overload with an out parameter and throws away its live counts.
        /// </summary>
        public KpiChartData<decimal> GetMrrKpiData(DateTime fromDate, DateTime toDate, int clubId, DateTime? aClubToday = null)
        {
            List<int> lLiveCounts;
            return GetMrrKpiData(fromDate, toDate, clubId, aClubToday, out lLiveCounts);
        }
    }
}
