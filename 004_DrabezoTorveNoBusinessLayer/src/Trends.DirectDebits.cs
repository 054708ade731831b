/*
 * Builds chart data for direct-debit analytics from bank batch tables: billed against collected
 * per month, expected debits per day, and a monthly recurring revenue view around the current
 * month. Each public ...AnalyticData method calls a private query method that fills a DataTable
 * over its own connection and projects the rows into typed anonymous values. It then walks a
 * generated calendar of months or days, so periods with no rows still appear with zero values.
 * Sums pass through ConnectedUser.RoundMoney, and each result is an ExpandoObject whose Data holds
 * what CommonHelper.SerializeObject returns. In every query an owner id of 0 widens the filter to
 * the owners of all active profiles in General.STDBPROFILE; any other id limits it to that one
 * owner.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// Runs one query that returns at most one row per calendar month holding offered export
        /// lines, with the billed, rejected and unpaid sums for whole months from fromDate's month
        /// through toDate's month. A month without billed lines returns no row; the caller fills
        /// those months with zeros.
        /// </summary>
        private DataTable GetSubscriptionRevenueBilledVsCollectedRows(DateTime fromDate, DateTime toDate, int clubId)
        {
            DataTable dataTable = new DataTable();
            // Both bounds are widened to whole months: a fromDate on the 15th starts at the 1st of
            // that month, and a toDate on the 10th of May gives an exclusive end on the 1st of
            // June, so May counts in full.
            DateTime monthRangeStart = new DateTime(fromDate.Year, fromDate.Month, 1);
            DateTime monthRangeEndExclusive = new DateTime(toDate.Year, toDate.Month, 1).AddMonths(1);
            // The CTEs run in order: Offers gathers qualifying export lines of any date, Billed
            // keeps those inside the month range and tags each with its month start,
            // RejectedOffers maps each rejection to a single offer, and the Monthly sets sum per
            // month. RejectedOffers searches all Offers, but MonthlyRejected only counts those
            // that are also in Billed. Unpaid remainders skip lines already counted as rejected,
            // so a line is not subtracted twice when the caller derives collected. The batch
            // condition is SQL text from BankBatch.CountsAsOfferedSql for alias bb.
            var query = @"
            ;WITH Offers AS (
                -- Every export line of a batch that actually went to the bank: a REVERTED batch was
                -- undone and recreated, so counting it put the same payments in 'billed' twice
                -- (Harbor Fitness batch 3932, jul 2026), and a CREATED batch only counts with proof that it
                -- was sent (BankBatch.CountsAsOfferedSql). Lines from before created_at existed take
                -- the batch date.
                SELECT
                    bl.batch_id,
                    bl.line_seq_no,
                    bl.pay_sequence_no,
                    bl.line_total,
                    COALESCE(bl.created_at, bb.created_on) AS OfferedOn
                FROM Member.STBANKBATCHLINE bl
                JOIN Member.STBANKBATCH bb ON bb.batch_id = bl.batch_id
                WHERE (bl.owner_id = @OwnerId OR (@OwnerId = 0 AND bl.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND bl.line_type = 4
                  AND bb.batch_type = 0
                  AND " + BankBatch.CountsAsOfferedSql("bb") + @"
            ),
            Billed AS (
                SELECT o.*, DATEFROMPARTS(YEAR(o.OfferedOn), MONTH(o.OfferedOn), 1) AS MonthStart
                FROM Offers o
                WHERE o.OfferedOn >= @MonthRangeStart
                  AND o.OfferedOn < @MonthRangeEndExclusive
            ),
            -- A rejection (line_type 1 or 6) belongs to the last offer of that payment before the
            -- rejection came back, not to every offer of a payment that was ever rejected: a
            -- payment rejected in January and re-offered and paid in February is only rejected in
            -- January. Same assignment as RevenueOverview.QueryBankBatches.
            RejectedOffers AS (
                SELECT DISTINCT lo.batch_id, lo.line_seq_no
                FROM Member.STBANKBATCHLINE u
                JOIN Member.STBANKBATCH ub ON ub.batch_id = u.batch_id
                CROSS APPLY (
                    SELECT TOP (1) o.batch_id, o.line_seq_no
                    FROM Offers o
                    WHERE o.pay_sequence_no = u.pay_sequence_no
                      AND o.OfferedOn <= COALESCE(u.created_at, ub.created_on)
                    ORDER BY o.OfferedOn DESC, o.batch_id DESC
                ) lo
                WHERE (u.owner_id = @OwnerId OR (@OwnerId = 0 AND u.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
                  AND u.line_type IN (1, 6)
                  AND u.pay_sequence_no IS NOT NULL
                  -- a rejection from before the period cannot belong to an offer in it
                  AND COALESCE(u.created_at, ub.created_on) >= @MonthRangeStart
            ),
            MonthlyBilled AS (
                SELECT MonthStart, SUM(line_total) AS BilledAmount
                FROM Billed
                GROUP BY MonthStart
            ),
            MonthlyRejected AS (
                SELECT b.MonthStart, SUM(b.line_total) AS RejectedAmount
                FROM Billed b
                JOIN RejectedOffers r ON r.batch_id = b.batch_id AND r.line_seq_no = b.line_seq_no
                GROUP BY b.MonthStart
            ),
            MonthlyUnpaid AS (
                SELECT b.MonthStart, SUM(mp.remainder) AS UnpaidAmount
                FROM Billed b
                JOIN Member.STMEMBERPAY mp ON mp.pay_sequence = b.pay_sequence_no
                WHERE mp.remainder > 0
                  AND mp.deleted IS NULL
                  AND NOT EXISTS (SELECT 1 FROM RejectedOffers r WHERE r.batch_id = b.batch_id AND r.line_seq_no = b.line_seq_no)
                GROUP BY b.MonthStart
            )
            SELECT
                mb.MonthStart,
                mb.BilledAmount,
                ISNULL(mr.RejectedAmount, 0) AS RejectedAmount,
                ISNULL(mu.UnpaidAmount, 0) AS UnpaidAmount
            FROM MonthlyBilled mb
            LEFT JOIN MonthlyRejected mr ON mr.MonthStart = mb.MonthStart
            LEFT JOIN MonthlyUnpaid mu ON mu.MonthStart = mb.MonthStart
            WHERE mb.MonthStart >= @MonthRangeStart
              AND mb.MonthStart <= @ToDate
            ORDER BY mb.MonthStart
            OPTION (RECOMPILE);";

            // SqlDataAdapter.Fill opens the closed connection and closes it again afterwards; the
            // using blocks dispose of both objects. CommandTimeout is in seconds.
            using (SqlConnection con = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(query, con) { CommandTimeout = 90 })
            {
                // All four values go in as parameters; only the BankBatch fragment is joined into
                // the SQL text.
                cmd.Parameters.AddWithValue("@OwnerId", clubId);
                cmd.Parameters.AddWithValue("@MonthRangeStart", monthRangeStart);
                cmd.Parameters.AddWithValue("@MonthRangeEndExclusive", monthRangeEndExclusive);
                // @ToDate goes in unwidened and only bounds MonthStart from above; since every
                // MonthStart is the 1st, toDate's own month still passes.
                cmd.Parameters.AddWithValue("@ToDate", toDate);

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(dataTable);

                return dataTable;
            }
        }

        /// <summary>
        /// Lists type 0 bank batches created within the whole months spanned by fromDate and toDate
        /// that also meet BankBatch.IsOpenBatchSql, ordered by creation, each with the sum of its
        /// line_type 4 lines.
        /// </summary>
        private List<object> GetOpenSepaBatches(DateTime fromDate, DateTime toDate, int clubId)
        {
            // ISNULL turns a batch with no export lines into 0 instead of NULL, so
            // Convert.ToDecimal below always gets a number. batch_date prefers executed_on and
            // falls back to created_on, while the range filter uses created_on alone.
            string query = @"
            SELECT b.batch_id, b.batch_name, COALESCE(b.executed_on, b.created_on) AS batch_date,
                   (SELECT ISNULL(SUM(l.line_total), 0) FROM Member.STBANKBATCHLINE l WHERE l.batch_id = b.batch_id AND l.line_type = 4) AS amount
            FROM Member.STBANKBATCH b
            WHERE b.batch_type = 0
              AND (b.owner_id = @OwnerId OR (@OwnerId = 0 AND b.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND b.created_on >= @FromDate AND b.created_on < @ToExclusive
              AND " + BankBatch.IsOpenBatchSql("b") + @"
            ORDER BY b.created_on";

            var dt = new DataTable();
            using (var con = new SqlConnection(ConnectedUser.ConnectionString))
            using (var cmd = new SqlCommand(query, con) { CommandTimeout = 90 })
            {
                cmd.Parameters.AddWithValue("@OwnerId", clubId);
                // Same month widening as the billed query, so the open batches cover the same
                // months as the chart they go with.
                cmd.Parameters.AddWithValue("@FromDate", new DateTime(fromDate.Year, fromDate.Month, 1));
                cmd.Parameters.AddWithValue("@ToExclusive", new DateTime(toDate.Year, toDate.Month, 1).AddMonths(1));
                using (var da = new SqlDataAdapter(cmd))
                    da.Fill(dt);

                // Each row is boxed to object so the list can sit in the payload under lower-case
                // names; a NULL batch_name becomes an empty string.
                return dt.AsEnumerable().Select(r => (object)new
                {
                    id = Convert.ToInt32(r["batch_id"]),
                    name = r["batch_name"] == DBNull.Value ? string.Empty : r["batch_name"].ToString(),
                    date = Convert.ToDateTime(r["batch_date"]).ToString("yyyy-MM-dd"),
                    amount = ConnectedUser.RoundMoney(Convert.ToDecimal(r["amount"]))
                }).ToList();
            }
        }

        /// <summary>
        /// Collected is billed minus rejected minus unpaid. For example billed 1000, rejected 100
        /// and unpaid 50 give collected 850 and a collectionPercentage of 0.85, rounded to four
        /// places; when billed is 0 the percentage is 0 instead of a division by zero.
        /// </summary>
        public dynamic GetSubscriptionRevenueBilledVsCollectedAnalyticData(DateTime fromDate, DateTime toDate, int clubId)
        {
            var rows = GetSubscriptionRevenueBilledVsCollectedRows(fromDate, toDate, clubId).AsEnumerable()
                .Select(r => new
                {
                    Month = Convert.ToDateTime(r["MonthStart"]),
                    Billed = Convert.ToDecimal(r["BilledAmount"]),
                    Rejected = Convert.ToDecimal(r["RejectedAmount"]),
                    Unpaid = Convert.ToDecimal(r["UnpaidAmount"])
                })
                .ToList();

            // Each month's first day is compared with toDate itself, so toDate's own month is
            // included. If toDate falls before the first of fromDate's month, the list is empty
            // and every series comes out empty.
            var months = new List<DateTime>();
            for (var m = new DateTime(fromDate.Year, fromDate.Month, 1); m <= toDate; m = m.AddMonths(1))
                months.Add(m);

            var billedValues = new List<decimal>();
            var collectedValues = new List<decimal>();
            var rowsResult = new List<object>();
            foreach (var lMonth in months)
            {
                // GROUP BY MonthStart yields at most one row per month, so this finds that month's
                // row or null, and the ?? operators below turn null into zeros.
                var row = rows.FirstOrDefault(r => r.Month.Year == lMonth.Year && r.Month.Month == lMonth.Month);
                var billed = ConnectedUser.RoundMoney(row?.Billed ?? 0M);
                // The three raw sums are combined before rounding, so RoundMoney is applied once
                // to the difference.
                var collected = ConnectedUser.RoundMoney((row?.Billed ?? 0M) - (row?.Rejected ?? 0M) - (row?.Unpaid ?? 0M));

                billedValues.Add(billed);
                collectedValues.Add(collected);
                rowsResult.Add(new
                {
                    month = lMonth.ToString("yyyy-MM"),
                    billed = billed,
                    collected = collected,
                    collectionPercentage = billed > 0M ? Math.Round(collected / billed, 4) : 0M
                });
            }

            dynamic tr = new ExpandoObject();
            // openBatches runs a second query on its own connection after the monthly query has
            // finished.
            tr.Data = CommonHelper.SerializeObject(new
            {
                currencySymbol = GetCurrencySymbol(ConnectedUser.Currency),
                labels = months.Select(m => m.ToString("MMM yy")).ToArray(),
                billedValues = billedValues.ToArray(),
                collectedValues = collectedValues.ToArray(),
                rows = rowsResult.ToArray(),
                openBatches = GetOpenSepaBatches(fromDate, toDate, clubId)
            });
            return tr;
        }

        /// <summary>
        /// Returns one row per export line of non-reverted type 0 batches whose executed_on lies
        /// between fromDate and toDate inclusive. The inner join to Member.STMEMBER drops lines
        /// without a matching member, while the LEFT JOINs keep lines whose payment or subscription
        /// is missing, with a NULL Membership. Unlike the billed query it does not use
        /// BankBatch.CountsAsOfferedSql, and through ISNULL a NULL status is kept.
        /// </summary>
        private DataTable GetExpectedDirectDebitsRows(DateTime fromDate, DateTime toDate, int clubId)
        {
            DataTable dataTable = new DataTable();

            using (SqlConnection con = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(@"
            SELECT
                bb.executed_on AS ScheduledDate,
                bl.line_total AS Amount,
                CONCAT(m.surname, ' ', m.name) AS MemberName,
                s.description AS Membership,
                bl.description_1 AS BankReference
            FROM Member.STBANKBATCH bb
            JOIN Member.STBANKBATCHLINE bl ON bl.batch_id = bb.batch_id
            JOIN Member.STMEMBER m ON m.member_id = bl.member_id
            LEFT JOIN Member.STMEMBERPAY mp ON mp.pay_sequence = bl.pay_sequence_no
            LEFT JOIN Member.STSUB s ON s.sub_id = mp.sub_id
            WHERE (bb.owner_id = @OwnerId OR (@OwnerId = 0 AND bb.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND bb.batch_type = 0 -- SEPA_XML_OUT
              AND ISNULL(bb.status, '') <> 'REVERTED' -- undone batch, recreated as a new one
              AND bl.line_type = 4 -- EXPORT_SEPA_SUB
              AND bb.executed_on BETWEEN @FromDate AND @ToDate
            ORDER BY bb.executed_on, m.surname, m.name
            OPTION (RECOMPILE);", con) { CommandTimeout = 90 })
            {
                cmd.Parameters.AddWithValue("@OwnerId", clubId);
                // The dates are passed as given, time part included, and BETWEEN includes both
                // ends.
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(dataTable);

                return dataTable;
            }
        }

        /// <summary>
        /// Groups the lines by the calendar day of their executed_on across every day from
        /// fromDate.Date to toDate.Date. It returns per-day amount, count and average ticket, one
        /// entry per debit line, and totals for the range.
        /// </summary>
        public dynamic GetExpectedDirectDebitsAnalyticData(DateTime fromDate, DateTime toDate, int clubId)
        {
            var rows = GetExpectedDirectDebitsRows(fromDate, toDate, clubId).AsEnumerable()
                .Select(r => new
                {
                    ScheduledDate = Convert.ToDateTime(r["ScheduledDate"]).Date,
                    Amount = Convert.ToDecimal(r["Amount"]),
                    MemberName = r.Field<string>("MemberName"),
                    Membership = r["Membership"] == DBNull.Value ? string.Empty : r.Field<string>("Membership"),
                    BankReference = r["BankReference"] == DBNull.Value ? string.Empty : r.Field<string>("BankReference")
                })
                .ToList();

            // Inclusive of both ends: a range from the 1st to the 3rd gives three days, even when
            // one of them has no debits.
            var days = new List<DateTime>();
            for (var d = fromDate.Date; d <= toDate.Date; d = d.AddDays(1))
                days.Add(d);

            var amounts = new List<decimal>();
            var counts = new List<int>();
            var rowsResult = new List<object>();
            foreach (var lDay in days)
            {
                // A day with no debits yields amount 0, count 0 and averageTicket 0.
                var dayRows = rows.Where(r => r.ScheduledDate == lDay).ToList();
                // The day's raw amounts are summed and rounded once, and averageTicket divides
                // that rounded total: 100 over 3 debits gives RoundMoney of 33.333...
                var amount = ConnectedUser.RoundMoney(dayRows.Sum(r => r.Amount));
                var count = dayRows.Count;

                amounts.Add(amount);
                counts.Add(count);
                rowsResult.Add(new
                {
                    date = lDay.ToString("yyyy-MM-dd"),
                    amount = amount,
                    count = count,
                    averageTicket = count > 0 ? ConnectedUser.RoundMoney(amount / count) : 0M
                });
            }

            // One entry per line, not per member, so a member debited twice appears twice; OrderBy
            // is stable, so ties keep the order of the SQL result.
            var membersResult = rows.OrderBy(r => r.ScheduledDate).ThenBy(r => r.MemberName)
                .Select(r => new
                {
                    date = r.ScheduledDate.ToString("yyyy-MM-dd"),
                    member = r.MemberName,
                    membership = r.Membership,
                    amount = ConnectedUser.RoundMoney(r.Amount),
                    bankReference = r.BankReference
                })
                .ToArray();

            // Rounds the sum of raw amounts, so it can differ slightly from the sum of the rounded
            // daily amounts.
            var totalAmount = ConnectedUser.RoundMoney(rows.Sum(r => r.Amount));
            var totalDirectDebits = rows.Count;
            var activeDays = counts.Count(c => c > 0);
            // Divides by every day in the range, including days without debits: 300 over a
            // three-day range with one active day gives 100. activeDays counts only days with at
            // least one debit.
            var averageDailyAmount = days.Count > 0 ? ConnectedUser.RoundMoney(totalAmount / days.Count) : 0M;

            dynamic tr = new ExpandoObject();
            tr.Data = CommonHelper.SerializeObject(new
            {
                currencySymbol = GetCurrencySymbol(ConnectedUser.Currency),
                labels = days.Select(d => d.Day.ToString()).ToArray(),
                amounts = amounts.ToArray(),
                counts = counts.ToArray(),
                totalAmount = totalAmount,
                totalDirectDebits = totalDirectDebits,
                averageDailyAmount = averageDailyAmount,
                activeDays = activeDays,
                rows = rowsResult.ToArray(),
                members = membersResult
            });
            return tr;
        }

        /// <summary>
        /// Same line filter as GetExpectedDirectDebitsRows, but without member or subscription
        /// joins, returning only each line's date and amount.
        /// </summary>
        private DataTable GetRecurringRevenueForecastRows(DateTime fromDate, DateTime toDate, int clubId)
        {
            DataTable dataTable = new DataTable();

            using (SqlConnection con = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(@"
            SELECT
                bb.executed_on AS ScheduledDate,
                bl.line_total AS Amount
            FROM Member.STBANKBATCH bb
            JOIN Member.STBANKBATCHLINE bl ON bl.batch_id = bb.batch_id
            WHERE (bb.owner_id = @OwnerId OR (@OwnerId = 0 AND bb.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))
              AND bb.batch_type = 0 -- SEPA_XML_OUT
              AND ISNULL(bb.status, '') <> 'REVERTED' -- undone batch, recreated as a new one
              AND bl.line_type = 4 -- EXPORT_SEPA_SUB
              AND bb.executed_on BETWEEN @FromDate AND @ToDate
            ORDER BY bb.executed_on
            OPTION (RECOMPILE);", con) { CommandTimeout = 90 })
            {
                cmd.Parameters.AddWithValue("@OwnerId", clubId);
                cmd.Parameters.AddWithValue("@FromDate", fromDate);
                cmd.Parameters.AddWithValue("@ToDate", toDate);

                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(dataTable);

                return dataTable;
            }
        }

        /// <summary>
        /// Sums the amounts of non-reverted export lines by the month of their batch's executed_on,
        /// from three months before the current month through aForecastMonths - 1 months after it.
        /// Months before the current one are marked as historical actuals; the current month and
        /// later ones are marked as scheduled debits.
        /// </summary>
        public dynamic GetRecurringRevenueForecastAnalyticData(int clubId, int aForecastMonths = 3)
        {
            // Uses the local clock, truncated to the first of the month.
            var currentMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            var historyMonths = 3;
            // With the default of 3, lastMonth is two months ahead, giving six months: three past,
            // the current one and two ahead. With 0, lastMonth is the previous month and only
            // history remains.
            var forwardMonths = aForecastMonths - 1;

            var firstMonth = currentMonth.AddMonths(0 - historyMonths);
            var lastMonth = currentMonth.AddMonths(forwardMonths);

            // Amounts and dates from the exact per-line bank batch data (Member.STBANKBATCHLINE).
            var rangeStart = firstMonth;
            // rangeEnd is midnight on the last day of lastMonth, passed to the inclusive BETWEEN
            // of the query.
            var rangeEnd = lastMonth.AddMonths(1).AddDays(-1);
            var rows = GetRecurringRevenueForecastRows(rangeStart, rangeEnd, clubId).AsEnumerable()
                .Select(r => new
                {
                    ScheduledDate = Convert.ToDateTime(r["ScheduledDate"]).Date,
                    Amount = Convert.ToDecimal(r["Amount"])
                })
                .ToList();

            var months = new List<DateTime>();
            for (var m = firstMonth; m <= lastMonth; m = m.AddMonths(1))
                months.Add(m);

            var actualValues = new List<decimal>();
            var rowsResult = new List<object>();
            // Ends as the index of the last month before the current one; for any aForecastMonths
            // of 0 or more that is 2, the third history month.
            int cutoffIndex = 0;
            for (int idx = 0; idx < months.Count; idx++)
            {
                var lMonth = months[idx];
                var lBatchRows = rows.Where(r => r.ScheduledDate.Year == lMonth.Year && r.ScheduledDate.Month == lMonth.Month).ToList();
                var collected = ConnectedUser.RoundMoney(lBatchRows.Sum(r => r.Amount));
                var directDebitsCount = lBatchRows.Count;
                // Strict comparison: the current month counts as scheduled, including the days
                // already past.
                var isActual = lMonth < currentMonth;
                if (isActual)
                    cutoffIndex = idx;

                // Every month's sum goes into actualValues, including future ones; the payload
                // separates them only through cutoffIndex.
                actualValues.Add(collected);
                rowsResult.Add(new
                {
                    month = lMonth.ToString("yyyy-MM"),
                    amount = collected,
                    basis = isActual ? "Historical actual" : "Scheduled DDs",
                    count = directDebitsCount,
                    averageTicket = directDebitsCount > 0 ? ConnectedUser.RoundMoney(collected / directDebitsCount) : 0M
                });
            }

            dynamic tr = new ExpandoObject();
            // forecastMonths echoes the argument, while labels and actualValues hold history and
            // forecast months together.
            tr.Data = CommonHelper.SerializeObject(new
            {
                currencySymbol = GetCurrencySymbol(ConnectedUser.Currency),
                labels = months.Select(m => m.ToString("MMM yy")).ToArray(),
                actualValues = actualValues.ToArray(),
                cutoffIndex = cutoffIndex,
                forecastMonths = aForecastMonths,
                rows = rowsResult.ToArray()
            });
            return tr;
        }
    }
}
