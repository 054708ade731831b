/*
 * Builds the data behind several Trends charts. For the billed-amount trend, contract rows are
 * loaded with one SQL query. They are then walked month by month, from the first of fromDate's
 * month through toDate, and each contract's amount is prorated into the month and divided by the
 * distinct active members. The other two trends take rows from TrendClub and return a dynamic
 * object whose Data holds a serialized string. MrrSourceWindow and MrrRow are holders for a date
 * window and per-contract fields.
 */
using System;
using System.Data;
using System.Dynamic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Trend series for the Reporting → Trends tab, derived at query time from the
    /// membership register, sales and reservations.
    /// </summary>
    public partial class Trends : BaseEnumerable<Trend>
    {
        #region Monthly Billed Amount (per membership type avg/month)

        /// <summary>Loads the contract rows used by the monthly-billed-amount trend.</summary>
        private DataTable GetMonthlyBilledAmountRows(DateTime fromDate, DateTime toDate, int clubId)
        {
            DataTable result = new DataTable();
            // A clubId of 0 selects every owner listed as active in STDBPROFILE. A contract is
            // kept when it begins by @ToDate and ends on or after @FromDate, or has no end.
            // Grouping collapses several pay rows for the same member, subscription and period
            // into one row carrying the largest net amount.
            const string lSql = @"
            SELECT
                mp.member_id AS MemberId,
                mp.sub_begin AS SubBegin,
                mp.sub_end AS SubEnd,
                MAX(mp.amount + ISNULL(mp.pro_rata, 0) + ISNULL(mp.options_amount, 0) - ISNULL(mp.action_discount, 0)) AS Amount,
                s.pay_period_months AS PayPeriodMonths
            FROM Member.STMEMBERPAY mp
            JOIN Member.STSUB s ON s.sub_id = mp.sub_id
            WHERE (mp.owner_id = @OwnerId OR (@OwnerId = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND s.sub_type IN (1, 2)
              -- Same set as the active-member count this amount is divided by
              AND s.is_member_active = 1
              AND mp.sub_begin <= @ToDate
              AND (mp.sub_end IS NULL OR mp.sub_end >= @FromDate)
              AND mp.deleted IS NULL
            GROUP BY mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end, s.pay_period_months
            OPTION (RECOMPILE);";

            // SqlDataAdapter.Fill opens the closed connection itself and closes it again after
            // filling, so no explicit Open is needed.
            using (SqlConnection connection = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand command = new SqlCommand(lSql, connection) { CommandTimeout = 90 })
            {
                // AddWithValue infers the SQL type from the CLR value, so the owner id goes as int
                // and the dates as datetime.
                command.Parameters.AddWithValue("@OwnerId", clubId);
                command.Parameters.AddWithValue("@FromDate", fromDate);
                command.Parameters.AddWithValue("@ToDate", toDate);
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    adapter.Fill(result);
            }
            return result;
        }

        /// <summary>
        /// Returns monthly average amount per active member, time-weighted by days in each month.
        /// Month-matching and the per-member quotient are computed in memory.
        /// </summary>
        public MonthlyBilledAmountResult GetMonthlyBilledAmountData(
            DateTime fromDate,
            DateTime toDate,
            int clubId)
        {
            // A null SubEnd marks an open-ended contract. A null pay period defaults to 1, so such
            // a contract books its full amount in every month it is active.
            var contracts = GetMonthlyBilledAmountRows(fromDate, toDate, clubId).AsEnumerable().Select(row => new
            {
                MemberId = Convert.ToInt32(row["MemberId"]),
                SubBegin = Convert.ToDateTime(row["SubBegin"]),
                SubEnd = row["SubEnd"] != DBNull.Value ? (DateTime?)Convert.ToDateTime(row["SubEnd"]) : null,
                Amount = Convert.ToDecimal(row["Amount"]),
                PayPeriodMonths = row["PayPeriodMonths"] == DBNull.Value
                    ? 1
                    : Convert.ToInt32(row["PayPeriodMonths"])
            }).ToList();

            MonthlyBilledAmountResult result = new MonthlyBilledAmountResult();
            {
                // Starting on day 1 makes each month a whole-month bucket. For example, 15 Mar to
                // 10 May yields Mar, Apr and May, because 1 May is still <= 10 May.
                DateTime lMonth = new DateTime(fromDate.Year, fromDate.Month, 1);
                while (lMonth <= toDate)
                {
                    // The month end is midnight of the last day. Contract dates are truncated with
                    // .Date before comparison, so a contract starting on that day still counts.
                    DateTime lMonthEnd = new DateTime(lMonth.Year, lMonth.Month, DateTime.DaysInMonth(lMonth.Year, lMonth.Month));
                    // This keeps any contract overlapping the month by at least one day.
                    // Open-ended contracts overlap every month from their start onward.
                    var active = contracts.Where(r => r.SubBegin.Date <= lMonthEnd && (!r.SubEnd.HasValue || r.SubEnd.Value.Date >= lMonth)).ToList();
                    decimal monthTotal = active.Sum(r =>
                    {
                        if (r.SubEnd.HasValue)
                        {
                            // Both ends are inclusive. For example, a contract running 1 Jan to 31
                            // Mar in a non-leap year lasts 90 days; with an amount of 90, its
                            // February share is 90 × 28 / 90 = 28. An end date before the start
                            // gives zero or fewer days, and then the full amount is booked.
                            int daysInContract = (r.SubEnd.Value.Date - r.SubBegin.Date).Days + 1;
                            DateTime overlapStart = r.SubBegin.Date > lMonth ? r.SubBegin.Date : lMonth;
                            DateTime overlapEnd = r.SubEnd.Value.Date < lMonthEnd ? r.SubEnd.Value.Date : lMonthEnd;
                            int daysInMonth = (overlapEnd - overlapStart).Days + 1;
                            return daysInContract > 0 ? r.Amount * daysInMonth / daysInContract : r.Amount;
                        }
                        else
                        {
                            // Open-ended contracts spread the amount over the pay period. A
                            // positive value counts months, so 120 over 12 gives 10 a month. A
                            // negative value counts weeks, converted at 30.44 days per
                            // month, so -4 gives 4*7/30.44 ≈ 0.92 months and 50 becomes ≈ 54.35. A
                            // zero period books the full amount for each month, as the
                            // dated branch does for a contract with no days.
                            return r.PayPeriodMonths > 0 ? r.Amount / r.PayPeriodMonths : r.PayPeriodMonths < 0 ? r.Amount / (Math.Abs(r.PayPeriodMonths) * 7m / 30.44m) : r.Amount;
                        }
                    });
                    // A member holding two overlapping contracts is counted once, but both amounts
                    // go into the total, so the average is per member, not per contract.
                    int countMembers = active.Select(r => r.MemberId).Distinct().Count();
                    // With no active members the average is 0 rather than a division by zero.
                    decimal avgAmt = countMembers > 0 ? ConnectedUser.RoundMoney(monthTotal / countMembers) : 0m;

                    // The four lists stay parallel, and each index is one month.
                    result.Labels.Add(lMonth.ToString("MMM yy"));
                    result.AvgAmounts.Add(avgAmt);
                    result.ActiveMembers.Add(countMembers);
                    result.TotalValues.Add(ConnectedUser.RoundMoney(monthTotal));

                    // Adding a month to day 1 always lands on day 1, so the loop never drifts
                    // across month boundaries.
                    lMonth = lMonth.AddMonths(1);
                }
            }

            return result;
        }

        #endregion

        #region Top Selling Products (Sales & Memberships)

        public object GetTopProductsData(
            DateTime fromDate,
            DateTime toDate,
            bool includeMemberships = false)
        {
            dynamic result = new ExpandoObject();

            // A null SKU becomes an empty string, and quantities and revenue are read as decimal.
            var topItems = TrendClub.GetTopProducts(fromDate, toDate, includeMemberships)
                .AsEnumerable()
                .Select(r => new
                {
                    Name = r["item_name"].ToString(),
                    Sku = r["sku"] == DBNull.Value ? "" : r["sku"].ToString(),
                    Qty = Convert.ToDecimal(r["UnitsSold"]),
                    Total = Convert.ToDecimal(r["Revenue"])
                })
                .ToList();

            result.ChartId = "";
            // The payload starts with the currency symbol and the flag, and then gets a "data"
            // property holding the product list.
            result.Data = new { currency = GetCurrencySymbol(ConnectedUser.Currency), includeMemberships = includeMemberships };
            result.Data = CommonHelper.AddNewPropertyInObject(result.Data, "data", topItems);
            // The built object is kept in a local and the Data property is removed. Data is then
            // set again to the object's serialized form, so callers receive a string rather than
            // an object.
            var data = result.Data;
            result = CommonHelper.RemoveObjectProperty(result, new string[] { "Data" });
            result.Data = CommonHelper.SerializeObject(data);

            return result;
        }

        #endregion

        #region Activity Utilization (reservations per activity type)

        public object GetReservationsPerActivityTypeData(
            DateTime fromDate,
            DateTime toDate)
        {
            dynamic result = new ExpandoObject();

            var dt = TrendClub.GetReservationsPerActivityType(fromDate, toDate);

            // The grand total is needed before the per-row pass so each share can be computed. For
            // example, 30 of 120 reservations gives 25.0 percent.
            int totalReservations = dt.AsEnumerable().Sum(r => Convert.ToInt32(r["Reservations"]));

            var data = dt.AsEnumerable().Select(r => {
                int resv = Convert.ToInt32(r["Reservations"]);
                int sessions = Convert.ToInt32(r["SessionsOffered"]);
                // The fill rate is a ratio, not a percent. For example, 45 reservations over 30
                // sessions gives 1.5. Zero sessions or zero total reservations yield 0 instead of
                // dividing by zero.
                return new
                {
                    ActivityType = r["ActivityType"].ToString(),
                    Reservations = resv,
                    SharePercent = totalReservations > 0 ? Math.Round(resv * 100.0 / totalReservations, 1) : 0,
                    SessionsOffered = sessions,
                    AvgFillRate = sessions > 0 ? Math.Round((double)resv / sessions, 2) : 0,
                    UniqueMembers = Convert.ToInt32(r["UniqueMembers"])
                };
            }).ToList();

            result.Data = CommonHelper.SerializeObject(new { activityTypes = data });

            return result;
        }

        #endregion

        /// <summary>
        /// From and To are fixed by the constructor. ClubId and Rows can be set only from within
        /// this assembly, and ClubId stays null until it is assigned.
        /// </summary>
        public sealed class MrrSourceWindow
        {
            public MrrSourceWindow(DateTime aFrom, DateTime aTo)
            {
                From = aFrom;
                To = aTo;
            }

            public DateTime From { get; }

            public DateTime To { get; }

            internal int? ClubId { get; set; }

            internal DataTable Rows { get; set; }
        }

        /// <summary>
        /// Holds one contract's fields as plain public fields. SubEnd and PayPeriodMonths are
        /// nullable, matching columns that can be NULL.
        /// </summary>
        private sealed class MrrRow
        {
            public int MemberId;
            public int SubId;
            public DateTime SubBegin;
            public DateTime? SubEnd;
            public decimal Amount;
            public int PayId;
            public int? PayPeriodMonths;
            public int Quantity;
            public int DurationUnit;
        }
    }
}
