/*
 * Builds the revenue report of a date range for one, several or all clubs from the sales lines
 * flagged as revenue, together with the figures around it: cash and register balances, invoiced
 * frames, refunds, coupons, bank batches, a flat export and monthly ledger bookings. Every query
 * is SQL text assembled from shared fragments (the club filter, the line filter, the invoiced
 * joins and the exclusive-amount expression) and run through Fill, which binds the period as
 * @d1/@d2 and the single club as @owner_id. Build is the main entry; it calls the private query
 * methods in a fixed order so credit revenue is merged before the totals are summed. The public
 * Get methods each serve one page or export and can be called on their own. The period, club
 * selection and view are fixed at construction; the only mutable state is mWindowFrom, which
 * GetComparison sets for the length of one call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Revenue of a date range per club, read from the sales lines in <c>Member.STMEMBERPOS</c>
    /// that are marked as revenue. The club of a line is its <c>owner_id</c>.
    ///
    /// A line can carry up to three tax rates, each with its own amount. The exclusive part of
    /// each amount is calculated with <c>100 * amount / (100 + rate)</c>.
    /// </summary>
    public class RevenueOverview : BusinessObject
    {
        private readonly DateTime mFrom;
        /// <summary>
        /// Last day of the period, inclusive and never before mFrom.
        /// </summary>
        private readonly DateTime mTo;
        /// <summary>
        /// Selected clubs: positive, distinct and ascending, where empty means all clubs; the count
        /// decides which form OwnerFilterFor produces.
        /// </summary>
        private readonly List<int> mOwnerIds;
        private readonly int mOwnerId;
        /// <summary>
        /// Chooses the bucket size of the sparkline series: year, quarter, or month for any other
        /// value.
        /// </summary>
        private readonly RevenueSeriesView mView;

        /// <summary>Periods shorter than this have no meaningful comparison with the year before</summary>
        public const int ShortPeriodDays = 28;

        /// <summary>
        /// SQL for the amount excluding tax of one sales line, summed from one share per rate. The
        /// main rate vat takes what is left of amount after amount2 and amount3, each of which
        /// counts only when its rate is set. Example: amount 230 at vat 21 with amount2 109 at vat2
        /// 9 gives 100 * 121 / 121 + 100 * 109 / 109 = 200. Other methods apply Replace to put an
        /// alias before amount and vat, which also reaches amount2/amount3 and vat2/vat3.
        /// </summary>
        private const string ExclExpression = @"(100.0 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END
                                             - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END) / (100 + vat)
                + CASE WHEN vat2 IS NOT NULL THEN 100.0 * ISNULL(amount2, 0) / (100 + vat2) ELSE 0 END
                + CASE WHEN vat3 IS NOT NULL THEN 100.0 * ISNULL(amount3, 0) / (100 + vat3) ELSE 0 END)";

        /// <summary>
        /// Marks a sales line paid with a coupon: either it has its own coupon_id, or its payment
        /// method is flagged as a coupon method. It relies on the alias s and carries no revenue
        /// condition.
        /// </summary>
        private const string RedeemedFilter = "(s.coupon_id IS NOT NULL OR s.pay_id IN (SELECT p.pay_id FROM General.STPAY p WHERE p.is_coupon = 1))";

        /// <summary>
        /// Start of the comparison windows while GetComparison runs; it is null otherwise, so
        /// YearWindows then starts at mFrom.
        /// </summary>
        private DateTime? mWindowFrom;

        /// <summary>
        /// Single-club form: an id of 0 or less becomes an empty list, which selects all clubs.
        /// </summary>
        public RevenueOverview(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, int aOwnerId, RevenueSeriesView aView)
            : this(aConnectedUser, aFrom, aTo, aOwnerId > 0 ? new int[] { aOwnerId } : Array.Empty<int>(), aView)
        {
        }

        /// <summary>An empty selection means all clubs, as in the rest of the program</summary>
        public RevenueOverview(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, IEnumerable<int> aOwnerIds, RevenueSeriesView aView)
        {
            // Supplies the connection string, rounding, clock, translations and cached lists for
            // every later call.
            ConnectedUser = aConnectedUser;
            // Times are dropped so the period always spans whole days.
            mFrom = aFrom.Date;
            // An end before the start is clamped to the start, so the period is at least one day
            // and the day counts in Build are never below 1.
            mTo = aTo.Date < mFrom ? mFrom : aTo.Date;
            // Null is read as empty, and ids of 0 or less and duplicates are dropped before
            // sorting. Example: 3, 0, 3, -1, 2 gives [2, 3], which is two clubs and therefore
            // mOwnerId 0.
            mOwnerIds = (aOwnerIds ?? Array.Empty<int>()).Where(x => x > 0).Distinct().OrderBy(x => x).ToList();
            // Several clubs give 0 here, which also switches off the single-club parts such as
            // QueryBalance and the per-day export.
            mOwnerId = mOwnerIds.Count == 1 ? mOwnerIds[0] : 0;
            mView = aView;
        }

        /// <summary>The clubs, for the export; empty means all of them</summary>
        public IReadOnlyList<int> OwnerIds => mOwnerIds;

        /// <summary>The club when exactly one club is selected, otherwise 0</summary>
        public int OwnerId => mOwnerId;

        private string OwnerFilterFor(string aColumn)
        {
            if (mOwnerIds.Count == 0)
            {
                return $"({aColumn} = 0 OR {aColumn} IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1))";
            }
            if (mOwnerIds.Count == 1)
            {
                return $"{aColumn} = @owner_id";
            }
            return $"{aColumn} IN ({string.Join(",", mOwnerIds)})";
        }

        /// <summary>
        /// Club condition on the unaliased owner_id column of whatever table the query reads.
        /// </summary>
        private string OwnerFilter => OwnerFilterFor("owner_id");

        /// <summary>
        /// Assembles the full report model. Both periods are queried the same way and the credit
        /// revenue is merged in. Totals are then computed from the unrounded per-rate sums, and
        /// only after that are the rate lines rounded for display. The remaining blocks are
        /// independent queries over the selected period.
        /// </summary>
        public RevenueOverviewModel Build()
        {
            // The previous period is the same dates one year back; a period ending on a leap day
            // gets a previous end one day earlier through AddYears.
            var lModel = new RevenueOverviewModel()
            {
                From = mFrom,
                To = mTo,
                OwnerId = mOwnerId,
                View = mView,
                PreviousFrom = mFrom.AddYears(-1),
                PreviousTo = mTo.AddYears(-1),
            };

            // Per-rate sums of the current and the previous period, with unrounded exclusive
            // parts, so the total over all rates is rounded only once.
            var lVatLines = this.QueryVatLines(mFrom, mTo);
            var lVatLinesPrevious = this.QueryVatLines(lModel.PreviousFrom, lModel.PreviousTo);
            // Per-group totals keyed by revenue id for both periods; the previous ones only feed
            // the group deltas.
            var lGroups = this.QueryGroups(mFrom, mTo);
            var lGroupsPrevious = this.QueryGroups(lModel.PreviousFrom, lModel.PreviousTo);

            // Credit loaded with a revenue payment method is revenue of the configured group and
            // a 0% amount; it goes in before the totals below so the figures agree with each other
            decimal lCreditThis = this.AddCreditRevenue(lGroups, mFrom, mTo);
            decimal lCreditPrevious = this.AddCreditRevenue(lGroupsPrevious, lModel.PreviousFrom, lModel.PreviousTo);
            // The credit amount goes into the 0% rate line, so the rate lines add up to the same
            // inclusive total as the groups.
            if (lCreditThis != decimal.Zero)
            {
                AddZeroRateAmount(lVatLines, lCreditThis);
            }
            if (lCreditPrevious != decimal.Zero)
            {
                AddZeroRateAmount(lVatLinesPrevious, lCreditPrevious);
            }

            // Totals are summed from the unrounded rate lines and rounded once. Tax is the
            // difference of the rounded totals, so incl = excl + vat holds exactly.
            var lIncl = RoundMoney(lVatLines.Sum(x => x.Incl));
            var lExcl = RoundMoney(lVatLines.Sum(x => x.Excl));
            var lVat = RoundMoney(lIncl - lExcl);
            var lInclPrevious = RoundMoney(lVatLinesPrevious.Sum(x => x.Incl));
            var lExclPrevious = RoundMoney(lVatLinesPrevious.Sum(x => x.Excl));
            var lVatPrevious = RoundMoney(lInclPrevious - lExclPrevious);

            // Both ends are inclusive, so the 1st to the 31st is 31 days; the previous period can
            // differ by a day when it crosses a leap day.
            int lDays = (mTo - mFrom).Days + 1;
            int lDaysPrevious = (lModel.PreviousTo - lModel.PreviousFrom).Days + 1;
            // Average inclusive revenue per day, e.g. 3100.00 over 31 days gives 100.00. lDays is
            // at least 1 because the constructor keeps mTo on or after mFrom.
            decimal lDayAverage = lDays > 0 ? RoundMoney(lIncl / lDays) : 0;
            decimal lDayAveragePrevious = lDaysPrevious > 0 ? RoundMoney(lInclPrevious / lDaysPrevious) : 0;
            // Below 28 days every delta stays null, so a 14-day period shows no comparison at all.
            var lShortPeriod = lDays < ShortPeriodDays;

            // The sparkline receives the current totals, so its last point equals the KPI figures.
            lModel.Kpi = new RevenueKpi()
            {
                Excl = lExcl,
                Incl = lIncl,
                Vat = lVat,
                Days = lDays,
                DayAverage = lDayAverage,
                ShortPeriod = lShortPeriod,
                DeltaExcl = lShortPeriod ? null : Delta(lExcl, lExclPrevious),
                DeltaIncl = lShortPeriod ? null : Delta(lIncl, lInclPrevious),
                DeltaVat = lShortPeriod ? null : Delta(lVat, lVatPrevious),
                DeltaDay = lShortPeriod ? null : Delta(lDayAverage, lDayAveragePrevious),
                PreviousExcl = lExclPrevious,
                PreviousIncl = lInclPrevious,
                PreviousVat = lVatPrevious,
                PreviousDayAverage = lDayAveragePrevious,
                Sparkline = this.QuerySeries(lIncl, lExcl),
            };

            // Rounding happens after the totals were taken. Each line's tax and share come from
            // its own rounded amounts, so the shares need not add to exactly 100.
            foreach (var lLine in lVatLines)
            {
                // The share of each rate is taken from the rounded amounts
                lLine.Incl = RoundMoney(lLine.Incl);
                lLine.Excl = RoundMoney(lLine.Excl);
                lLine.Vat = RoundMoney(lLine.Incl - lLine.Excl);
                // Share of the total tax to one decimal: a line with 21.00 tax out of a 30.00
                // total gets 70.0. With no tax at all, every share is 0.
                lLine.Share = lVat != decimal.Zero ? Math.Round(lLine.Vat / lVat * 100, 1) : 0;
            }
            lModel.VatLines = lVatLines.OrderBy(x => x.Rate).ToList();

            // Group totals are rounded before the comparison. A group missing from the previous
            // period compares against 0, which makes Delta return null.
            foreach (var lLine in lGroups.Values)
            {
                lLine.Total = RoundMoney(lLine.Total);
                lLine.Delta = lShortPeriod ? null : Delta(lLine.Total, lGroupsPrevious.TryGetValue(lLine.Id, out var lPrevious) ? RoundMoney(lPrevious.Total) : 0);
            }
            // Groups that net to zero, for example after refunds, are dropped; the rest are listed
            // largest first.
            lModel.Groups = lGroups.Values.Where(x => x.Total != decimal.Zero).OrderByDescending(x => x.Total).ToList();

            // Every payment received within the period, from the same sales lines as the totals
            lModel.PayLines = this.QueryPayLines(mFrom, mTo);
            // Payment lines are already rounded per method; their sum is rounded again for the
            // reconciliation.
            var lPayTotal = RoundMoney(lModel.PayLines.Sum(x => x.Total));

            // Diff is the inclusive revenue minus the payments. Credit revenue added above is part
            // of lIncl but not of the payment lines, so it shows up in Diff.
            lModel.Reconciliation = new RevenueReconciliation()
            {
                Incl = lIncl,
                PaySum = lPayTotal,
                Diff = RoundMoney(lIncl - lPayTotal),
            };

            // These blocks do not depend on the totals above, with two exceptions: QueryBalance
            // needs the payment lines and the cash block just set, and QueryRefunds receives the
            // net total.
            lModel.Cash = this.QueryCash(mFrom, mTo);
            lModel.Balance = this.QueryBalance(lModel.PayLines, lModel.Cash);
            lModel.DoubleCount = this.QueryDoubleCount();
            lModel.Invoiced = this.QueryInvoiced();
            lModel.Refunds = this.QueryRefunds(lIncl);
            lModel.ClubBalance = this.QueryClubBalance();
            lModel.Coupons = this.QueryCoupons();
            lModel.BankBatches = this.QueryBankBatches();

            return lModel;
        }

        /// <summary>
        /// The invoiced frame alone, for the pages that show invoiced sales without the whole report:
        /// one query for the totals and the line counts.
        /// </summary>
        public RevenueInvoicedBlock GetInvoicedTotals()
        {
            // Runs the same query Build uses for its invoiced block, without computing the rest of
            // the report.
            return this.QueryInvoiced();
        }

        /// <summary>Invoiced and not invoiced totals and line counts for the period</summary>
        private RevenueInvoicedBlock QueryInvoiced()
        {
            // Splits each revenue line of the period into invoiced or not using InvoicedFlagFor,
            // then sums amounts and counts per side. The aggregate has no GROUP BY, so it returns
            // one row even when nothing matches; the SUMs are then NULL, hence the DBNull checks
            // below.
            var lQuery = $@"
            SELECT ISNULL(SUM(CASE WHEN invoiced = 1 THEN amount END), 0) AS invoiced,
                   SUM(CASE WHEN invoiced = 1 THEN 1 ELSE 0 END) AS invoiced_cnt,
                   ISNULL(SUM(CASE WHEN invoiced = 0 THEN amount END), 0) AS not_invoiced,
                   SUM(CASE WHEN invoiced = 0 THEN 1 ELSE 0 END) AS not_invoiced_cnt
            FROM (
                SELECT s.amount, CASE WHEN {InvoicedFlagFor("s.")} THEN 1 ELSE 0 END AS invoiced
                FROM Member.STMEMBERPOS s
                {InvoicedJoinsFor("s.")}
                WHERE {LineFilterFor("s.")}
            ) x";

            using var lTable = this.Fill(lQuery, mFrom, mTo);

            var lResult = new RevenueInvoicedBlock();
            if (lTable.Rows.Count > 0)
            {
                var lRow = lTable.Rows[0];
                // NULL sums and counts become 0 before rounding.
                lResult.Invoiced = RoundMoney(lRow["invoiced"] is DBNull ? 0 : Convert.ToDecimal(lRow["invoiced"]));
                lResult.NotInvoiced = RoundMoney(lRow["not_invoiced"] is DBNull ? 0 : Convert.ToDecimal(lRow["not_invoiced"]));
                lResult.InvoicedCount = lRow["invoiced_cnt"] is DBNull ? 0 : Convert.ToInt32(lRow["invoiced_cnt"]);
                lResult.NotInvoicedCount = lRow["not_invoiced_cnt"] is DBNull ? 0 : Convert.ToInt32(lRow["not_invoiced_cnt"]);
            }
            return lResult;
        }

        /// <summary>The "Invoiced" frame per revenue group, same membership rule as the invoiced boxes</summary>
        public Dictionary<int, decimal> GetInvoicedPerGroup(bool aWithCreditLines = true)
        {
            // Sum per revenue group of the invoiced lines. With aWithCreditLines false, lines paid
            // with credit (credit_sequence_no set) are left out.
            var lQuery = $@"
            SELECT s.revenue_id, SUM(s.amount) AS invoiced
            FROM Member.STMEMBERPOS s
            {InvoicedJoinsFor("s.")}
            WHERE {LineFilterFor("s.")} AND {InvoicedFlagFor("s.")}" + (aWithCreditLines ? "" : @" AND s.credit_sequence_no IS NULL") + @"
            GROUP BY s.revenue_id";
            var lResult = new Dictionary<int, decimal>();
            using var lTable = this.Fill(lQuery, mFrom, mTo);
            foreach (DataRow lRow in lTable.Rows)
            {
                // A group whose amounts give a NULL sum is skipped rather than listed as 0.
                if (lRow["invoiced"] is DBNull)
                {
                    continue;
                }
                // Lines without a revenue group are keyed 0.
                var lRevenueId = lRow["revenue_id"] is DBNull ? 0 : Convert.ToInt32(lRow["revenue_id"]);
                lResult[lRevenueId] = RoundMoney(Convert.ToDecimal(lRow["invoiced"]));
            }
            return lResult;
        }

        /// <summary>The invoiced (or not invoiced) sales lines of the period for the revenue page, capped</summary>
        public List<RevenueSaleLine> GetInvoicedLines(bool aInvoiced, int? aRevenueId = null, int aMax = 200)
        {
            // aMax is an int, so the TOP clause stays numeric. The invoice id is the line's own if
            // present, else that of the subscription payment, else that of the member set.
            // invoiced_via names the source that matched: 'sub', 'set', or empty for the line's
            // own invoice or none. Newest lines come first.
            var lQuery = $@"
            SELECT TOP ({aMax}) s.pos_sequence_id, s.created_on, dbo.getname(s.member_id) AS full_name, s.item_name, s.amount, s.pay_id,
                   ISNULL(s.invoice_id, ISNULL(mp.invoice_id, ms.invoice_id)) AS invoice_id,
                   CASE WHEN s.invoice_id IS NOT NULL THEN '' WHEN mp.invoice_id IS NOT NULL THEN 'sub' WHEN ms.invoice_id IS NOT NULL THEN 'set' ELSE '' END AS invoiced_via,
                   p.description AS pay_name,
                   ISNULL(s.revenue_id, 0) AS revenue_id, r.description AS revenue_name
            FROM Member.STMEMBERPOS s
            LEFT JOIN General.STPAY p ON p.pay_id = s.pay_id
            LEFT JOIN Pos.STREVENUE r ON r.revenue_id = s.revenue_id
            {InvoicedJoinsFor("s.")}
            WHERE {LineFilterFor("s.")} AND {(aInvoiced ? string.Empty : "NOT ")}{InvoicedFlagFor("s.")}"
                + (aRevenueId != null ? " AND ISNULL(s.revenue_id, 0) = @revenue_id" : string.Empty) + @"
            ORDER BY s.created_on DESC";

            // @revenue_id is bound only when the query text refers to it. The group filter
            // compares with ISNULL(..., 0), so an id of 0 selects lines without a group.
            using var lTable = aRevenueId != null
                ? this.Fill(lQuery, mFrom, mTo, null, ("@revenue_id", aRevenueId.Value))
                : this.Fill(lQuery, mFrom, mTo);
            return ReadSaleLines(lTable);
        }

        /// <summary>The invoiced (or not invoiced) lines grouped by revenue group, for the group headers</summary>
        public List<RevenueInvoicedGroupCount> GetInvoicedLineGroups(bool aInvoiced)
        {
            // Counts and sums per revenue group, with lines lacking a group under 0.
            // MAX(r.description) is used because the description is not in the GROUP BY; it is
            // NULL for group 0 or an unknown id.
            var lQuery = $@"
            SELECT ISNULL(s.revenue_id, 0) AS revenue_id, MAX(r.description) AS revenue_name, COUNT(*) AS cnt, ISNULL(SUM(s.amount), 0) AS total
            FROM Member.STMEMBERPOS s
            LEFT JOIN Pos.STREVENUE r ON r.revenue_id = s.revenue_id
            {InvoicedJoinsFor("s.")}
            WHERE {LineFilterFor("s.")} AND {(aInvoiced ? string.Empty : "NOT ")}{InvoicedFlagFor("s.")}
            GROUP BY ISNULL(s.revenue_id, 0)
            ORDER BY MAX(r.description)";

            var lResult = new List<RevenueInvoicedGroupCount>();
            using var lTable = this.Fill(lQuery, mFrom, mTo);
            foreach (DataRow lRow in lTable.Rows)
            {
                // RevenueId is never NULL here because the query wraps it in ISNULL.
                lResult.Add(new RevenueInvoicedGroupCount()
                {
                    RevenueId = Convert.ToInt32(lRow["revenue_id"]),
                    Name = lRow["revenue_name"] is DBNull ? string.Empty : Convert.ToString(lRow["revenue_name"]),
                    Count = Convert.ToInt32(lRow["cnt"]),
                    Amount = RoundMoney(Convert.ToDecimal(lRow["total"])),
                });
            }
            return lResult;
        }

        /// <summary>
        /// Sales paid with a payment method that opens the drawer (open_drawer = 1) that are also
        /// on an invoice, so they would be counted twice when both are added up.
        /// </summary>
        private string DoubleCountFilter => LineFilter + @"
                AND s.invoice_id IS NOT NULL
                AND s.credit_sequence_no IS NULL
                AND EXISTS (SELECT 1 FROM General.STPAY p WHERE p.pay_id = s.pay_id AND p.open_drawer = 1)";

        /// <summary>
        /// Count and total of the lines DoubleCountFilter selects; the query has no GROUP BY, so
        /// one row always comes back.
        /// </summary>
        private RevenueDoubleCount QueryDoubleCount()
        {
            var lQuery = $@"
            SELECT COUNT(*) AS cnt, ISNULL(SUM(s.amount), 0) AS total
            FROM Member.STMEMBERPOS s
            WHERE {DoubleCountFilter}";

            using var lTable = this.Fill(lQuery, mFrom, mTo);
            var lResult = new RevenueDoubleCount();
            if (lTable.Rows.Count > 0)
            {
                lResult.Count = Convert.ToInt32(lTable.Rows[0]["cnt"]);
                lResult.Amount = RoundMoney(Convert.ToDecimal(lTable.Rows[0]["total"]));
            }
            return lResult;
        }

        /// <summary>The sales behind <see cref="QueryDoubleCount"/>, for listing on the revenue page</summary>
        public List<RevenueSaleLine> GetDoubleCountLines(int aMax = 200)
        {
            // Uses the same filter as QueryDoubleCount, newest first, capped at aMax lines. It has
            // no invoiced_via or revenue columns, which ReadSaleLines allows for.
            var lQuery = $@"
            SELECT TOP ({aMax}) s.pos_sequence_id, s.created_on, dbo.getname(s.member_id) AS full_name, s.item_name, s.amount, s.pay_id, s.invoice_id, p.description AS pay_name
            FROM Member.STMEMBERPOS s
            LEFT JOIN General.STPAY p ON p.pay_id = s.pay_id
            WHERE {DoubleCountFilter}
            ORDER BY s.created_on DESC";

            using var lTable = this.Fill(lQuery, mFrom, mTo);
            return ReadSaleLines(lTable);
        }

        /// <summary>
        /// Gross sales, refunds (negative sales lines) and credit notes (invoice type 1) of the period
        /// next to the net revenue.
        /// </summary>
        private RevenueRefundBlock QueryRefunds(decimal aNet)
        {
            // Gross and refunds split the revenue lines by sign; lines of exactly zero fall in
            // neither. The credit note count and total come from invoices of type 1 created in the
            // period, filtered on the invoice's own owner_id, with amounts taken as absolute
            // values.
            var lQuery = $@"
            SELECT ISNULL(SUM(CASE WHEN amount > 0 THEN amount END), 0) AS gross,
                   ISNULL(SUM(CASE WHEN amount < 0 THEN amount END), 0) AS refunds,
                   SUM(CASE WHEN amount < 0 THEN 1 ELSE 0 END) AS refund_cnt,
                   (SELECT COUNT(*) FROM Pos.STINVOICE i
                     WHERE i.invoice_type = 1 AND CONVERT(date, i.created_on) BETWEEN @d1 AND @d2
                       AND {OwnerFilterFor("i.owner_id")}) AS cn_cnt,
                   (SELECT ISNULL(SUM(ABS(i.amount)), 0) FROM Pos.STINVOICE i
                     WHERE i.invoice_type = 1 AND CONVERT(date, i.created_on) BETWEEN @d1 AND @d2
                       AND {OwnerFilterFor("i.owner_id")}) AS cn_total
            FROM Member.STMEMBERPOS
            WHERE {LineFilter}";

            using var lTable = this.Fill(lQuery, mFrom, mTo);
            // Net is passed in rather than queried, so it is the same figure as the KPI total,
            // including any credit revenue Build added.
            var lResult = new RevenueRefundBlock() { Net = aNet };
            if (lTable.Rows.Count > 0)
            {
                var lRow = lTable.Rows[0];
                lResult.Gross = RoundMoney(Convert.ToDecimal(lRow["gross"]));
                lResult.RefundAmount = RoundMoney(Convert.ToDecimal(lRow["refunds"]));
                // A SUM of the CASE over no rows is NULL, so an empty period gives 0 refunds.
                lResult.RefundCount = lRow["refund_cnt"] is DBNull ? 0 : Convert.ToInt32(lRow["refund_cnt"]);
                lResult.CreditNoteCount = Convert.ToInt32(lRow["cn_cnt"]);
                // The absolute credit note total is negated so credit notes show as a negative
                // amount, like the refunds.
                lResult.CreditNoteAmount = RoundMoney(-Convert.ToDecimal(lRow["cn_total"]));
            }
            return lResult;
        }

        /// <summary>
        /// Credit on member accounts: loaded and used in the period, and the outstanding credit of
        /// all members of the selected clubs.
        /// </summary>
        private RevenueClubBalanceBlock QueryClubBalance()
        {
            // Loaded and used split the credit mutations of the period by sign. Outstanding is the
            // current credit balance of all members whose owner matches, with no date condition.
            var lQuery = $@"
            SELECT ISNULL(SUM(CASE WHEN amount > 0 THEN amount END), 0) AS loaded,
                   ISNULL(SUM(CASE WHEN amount < 0 THEN amount END), 0) AS used,
                   (SELECT ISNULL(SUM(credit), 0) FROM Member.STMEMBER WHERE {OwnerFilterFor("owner")}) AS outstanding
            FROM Member.STMEMBERCREDIT
            WHERE CONVERT(date, created_on) BETWEEN @d1 AND @d2
              AND {OwnerFilter}";

            using var lTable = this.Fill(lQuery, mFrom, mTo);
            var lResult = new RevenueClubBalanceBlock();
            if (lTable.Rows.Count > 0)
            {
                var lRow = lTable.Rows[0];
                lResult.LoadedIn = RoundMoney(Convert.ToDecimal(lRow["loaded"]));
                // Used credit is stored negative and turned positive for display.
                lResult.Used = RoundMoney(-Convert.ToDecimal(lRow["used"]));
                lResult.Outstanding = RoundMoney(Convert.ToDecimal(lRow["outstanding"]));
            }
            return lResult;
        }

        /// <summary>
        /// Coupons sold, redeemed and expired in the period, and the remainder of coupons that have
        /// not expired yet, which is still outstanding.
        /// </summary>
        private RevenueCouponBlock QueryCoupons()
        {
            var lOwnerFilter = OwnerFilterFor("c.owner_id");
            // Five independent subqueries in one SELECT. Sold counts coupons created in the
            // period, and redeemed sums coupon-paid sales lines of the period whether or not they
            // are revenue. Expired is the remainder of coupons whose expiry date falls in the
            // period. Outstanding is the remainder of coupons not yet expired as of the database's
            // current date, independent of the selected period.
            var lQuery = $@"
            SELECT
              (SELECT COUNT(*) FROM Pos.STCOUPON c WHERE CONVERT(date, c.created_on) BETWEEN @d1 AND @d2 AND {lOwnerFilter}) AS sold_cnt,
              (SELECT ISNULL(SUM(c.amount), 0) FROM Pos.STCOUPON c WHERE CONVERT(date, c.created_on) BETWEEN @d1 AND @d2 AND {lOwnerFilter}) AS sold_total,
              (SELECT ISNULL(SUM(s.amount), 0) FROM Member.STMEMBERPOS s WHERE {RedeemedFilter} AND CONVERT(date, s.created_on) BETWEEN @d1 AND @d2 AND {OwnerFilterFor("s.owner_id")}) AS redeemed,
              (SELECT ISNULL(SUM(c.remainder), 0) FROM Pos.STCOUPON c WHERE c.remainder > 0 AND CONVERT(date, c.expiry_date) BETWEEN @d1 AND @d2 AND {lOwnerFilter}) AS expired,
              (SELECT ISNULL(SUM(c.remainder), 0) FROM Pos.STCOUPON c WHERE c.remainder > 0 AND c.expiry_date >= CONVERT(date, GETDATE()) AND {lOwnerFilter}) AS outstanding";

            using var lTable = this.Fill(lQuery, mFrom, mTo);
            var lResult = new RevenueCouponBlock();
            if (lTable.Rows.Count > 0)
            {
                var lRow = lTable.Rows[0];
                lResult.SoldCount = Convert.ToInt32(lRow["sold_cnt"]);
                lResult.SoldAmount = RoundMoney(Convert.ToDecimal(lRow["sold_total"]));
                lResult.Redeemed = RoundMoney(Convert.ToDecimal(lRow["redeemed"]));
                lResult.Expired = RoundMoney(Convert.ToDecimal(lRow["expired"]));
                lResult.Outstanding = RoundMoney(Convert.ToDecimal(lRow["outstanding"]));
            }
            return lResult;
        }

        /// <summary>
        /// Coupon sales of the period, for the coupon page and export tab: per day, per face value
        /// and per channel (a coupon with an order was sold through the web shop, one without at
        /// the desk), the number of redeemed lines and the sales of the year before for a delta.
        /// </summary>
        public RevenueCouponSales GetCouponSales()
        {
            // Starts from the same block as the overview, then runs five more statements in one
            // batch.
            var lResult = new RevenueCouponSales() { Block = this.QueryCoupons() };
            var lOwnerFilter = OwnerFilterFor("c.owner_id");

            // Result sets in order: sales per day, counts per face value (most common first), web
            // shop against desk, the redeemed line count, and the previous year's sales. A coupon
            // with an order id above 0 counts as web shop. The last two statements have no GROUP
            // BY, so each returns exactly one row.
            var lQuery = $@"
            SELECT CONVERT(date, c.created_on) AS d, COUNT(*) AS cnt, ISNULL(SUM(c.amount), 0) AS total
            FROM Pos.STCOUPON c WHERE CONVERT(date, c.created_on) BETWEEN @d1 AND @d2 AND {lOwnerFilter}
            GROUP BY CONVERT(date, c.created_on) ORDER BY d;

            SELECT c.amount AS face, COUNT(*) AS cnt
            FROM Pos.STCOUPON c WHERE CONVERT(date, c.created_on) BETWEEN @d1 AND @d2 AND {lOwnerFilter}
            GROUP BY c.amount ORDER BY COUNT(*) DESC, c.amount;

            SELECT CASE WHEN c.order_id IS NOT NULL AND c.order_id > 0 THEN 1 ELSE 0 END AS web, COUNT(*) AS cnt, ISNULL(SUM(c.amount), 0) AS total
            FROM Pos.STCOUPON c WHERE CONVERT(date, c.created_on) BETWEEN @d1 AND @d2 AND {lOwnerFilter}
            GROUP BY CASE WHEN c.order_id IS NOT NULL AND c.order_id > 0 THEN 1 ELSE 0 END;

            SELECT COUNT(*) AS cnt FROM Member.STMEMBERPOS s
            WHERE {RedeemedFilter} AND CONVERT(date, s.created_on) BETWEEN @d1 AND @d2 AND {OwnerFilterFor("s.owner_id")};

            SELECT COUNT(*) AS cnt, ISNULL(SUM(c.amount), 0) AS total
            FROM Pos.STCOUPON c WHERE CONVERT(date, c.created_on) BETWEEN @p1 AND @p2 AND {lOwnerFilter};";

            // Uses its own connection because Fill reads a single table and does not bind @p1/@p2;
            // the DataSet holds the five results as Tables[0] to Tables[4].
            var lTables = new DataSet();
            using (var lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            using (var lCommand = new SqlCommand(lQuery, lConnection))
            {
                lCommand.Parameters.AddWithValue("@d1", mFrom);
                lCommand.Parameters.AddWithValue("@d2", mTo);
                // @p1/@p2 are the same dates one year back, used only by the last statement.
                lCommand.Parameters.AddWithValue("@p1", mFrom.AddYears(-1));
                lCommand.Parameters.AddWithValue("@p2", mTo.AddYears(-1));
                // Bound always, although only the single-club form of the owner filter refers to
                // it.
                lCommand.Parameters.AddWithValue("@owner_id", mOwnerId);
                using var lAdapter = new SqlDataAdapter(lCommand);
                lAdapter.Fill(lTables);
            }

            foreach (DataRow lRow in lTables.Tables[0].Rows)
            {
                lResult.PerDay.Add((Convert.ToDateTime(lRow["d"]), Convert.ToInt32(lRow["cnt"]), RoundMoney(Convert.ToDecimal(lRow["total"]))));
            }
            foreach (DataRow lRow in lTables.Tables[1].Rows)
            {
                // A coupon without a face value is listed as 0.
                lResult.PerFaceValue.Add((lRow["face"] is DBNull ? 0m : RoundMoney(Convert.ToDecimal(lRow["face"])), Convert.ToInt32(lRow["cnt"])));
            }
            foreach (DataRow lRow in lTables.Tables[2].Rows)
            {
                // At most two rows come back, one per channel; a missing channel leaves its count
                // and amount at their defaults.
                if (Convert.ToInt32(lRow["web"]) == 1)
                {
                    lResult.WebshopCount = Convert.ToInt32(lRow["cnt"]);
                    lResult.WebshopAmount = RoundMoney(Convert.ToDecimal(lRow["total"]));
                }
                else
                {
                    lResult.DeskCount = Convert.ToInt32(lRow["cnt"]);
                    lResult.DeskAmount = RoundMoney(Convert.ToDecimal(lRow["total"]));
                }
            }
            // Row 0 always exists because these two statements are plain aggregates.
            lResult.RedeemedLines = Convert.ToInt32(lTables.Tables[3].Rows[0]["cnt"]);
            lResult.PreviousSoldCount = Convert.ToInt32(lTables.Tables[4].Rows[0]["cnt"]);
            lResult.PreviousSoldAmount = RoundMoney(Convert.ToDecimal(lTables.Tables[4].Rows[0]["total"]));

            return lResult;
        }

        /// <summary>
        /// Lists the type-0 bank batches of the period, newest first, with what each offered and
        /// what was rejected from it. Offered is the sum and member count of the batch's type-4
        /// lines. Rejected sums absolute totals of type 1 and 6 lines in any batch whose
        /// pay_sequence_no is on a type-4 line of this batch. The CROSS APPLY finds, per such line,
        /// the latest type-0 batch that offered that payment no later than the line was created,
        /// ties going to the higher batch id. The line counts only when that batch is this one, so
        /// a payment offered twice is charged to the later offer.
        /// </summary>
        private List<RevenueBankBatchLine> QueryBankBatches()
        {
            // A batch without an execution date is placed on its creation date
            var lQuery = $@"
            SELECT b.batch_id, b.batch_name, b.created_on, b.executed_on,
                   ISNULL(o.offered, 0) AS offered, ISNULL(o.members, 0) AS offered_members,
                   ISNULL(r.rejected, 0) AS rejected, ISNULL(r.members, 0) AS rejected_members,
                   CASE WHEN {BankBatch.IsOpenBatchSql("b")} THEN 1 ELSE 0 END AS is_open
            FROM Member.STBANKBATCH b
            OUTER APPLY (SELECT SUM(l.line_total) AS offered, COUNT(DISTINCT l.member_id) AS members
                         FROM Member.STBANKBATCHLINE l
                         WHERE l.batch_id = b.batch_id AND l.line_type = 4) o
            OUTER APPLY (SELECT SUM(ABS(u.line_total)) AS rejected, COUNT(DISTINCT u.member_id) AS members
                         FROM Member.STBANKBATCHLINE u
                         JOIN Member.STBANKBATCH ub ON ub.batch_id = u.batch_id
                         CROSS APPLY (SELECT TOP (1) l2.batch_id
                                      FROM Member.STBANKBATCHLINE l2
                                      JOIN Member.STBANKBATCH b2 ON b2.batch_id = l2.batch_id
                                      WHERE l2.pay_sequence_no = u.pay_sequence_no
                                        AND l2.line_type = 4
                                        AND b2.batch_type = 0
                                        AND {BankBatch.CountsAsOfferedSql("b2")}
                                        AND COALESCE(l2.created_at, b2.created_on) <= COALESCE(u.created_at, ub.created_on)
                                      ORDER BY COALESCE(l2.created_at, b2.created_on) DESC, l2.batch_id DESC) lo
                         WHERE u.line_type IN (1, 6)
                           AND u.pay_sequence_no IN (SELECT l3.pay_sequence_no FROM Member.STBANKBATCHLINE l3
                                                     WHERE l3.batch_id = b.batch_id AND l3.line_type = 4 AND l3.pay_sequence_no IS NOT NULL)
                           AND lo.batch_id = b.batch_id) r
            WHERE b.batch_type = 0
              AND ({BankBatch.CountsAsOfferedSql("b")} OR {BankBatch.IsOpenBatchSql("b")})
              AND CONVERT(date, COALESCE(b.executed_on, b.created_on)) BETWEEN @d1 AND @d2
              AND {OwnerFilterFor("b.owner_id")}
            ORDER BY COALESCE(b.executed_on, b.created_on) DESC, b.batch_id DESC";

            using var lTable = this.Fill(lQuery, mFrom, mTo);
            var lResult = new List<RevenueBankBatchLine>();
            foreach (DataRow lRow in lTable.Rows)
            {
                // ExecutedOn falls back to created_on, matching the date the query filtered and
                // sorted on.
                var lLine = new RevenueBankBatchLine()
                {
                    Id = Convert.ToInt32(lRow["batch_id"]),
                    Reference = lRow["batch_name"] is DBNull ? string.Empty : Convert.ToString(lRow["batch_name"]),
                    ExecutedOn = lRow["executed_on"] is DBNull ? Convert.ToDateTime(lRow["created_on"]) : Convert.ToDateTime(lRow["executed_on"]),
                    Offered = RoundMoney(Convert.ToDecimal(lRow["offered"])),
                    OfferedMembers = Convert.ToInt32(lRow["offered_members"]),
                    Rejected = RoundMoney(Convert.ToDecimal(lRow["rejected"])),
                    RejectedMembers = Convert.ToInt32(lRow["rejected_members"]),
                    IsOpen = Convert.ToInt32(lRow["is_open"]) == 1,
                };
                lResult.Add(lLine);
            }
            return lResult;
        }

        /// <summary>
        /// One payment method over the period: the count, total and average, the revenue groups
        /// booked on it and the most recent lines.
        /// </summary>
        public RevenuePayDetailModel GetPayMethodDetail(int aPayId, int aMaxLines = 5)
        {
            // -2 is paid with credit, 0 or less is no payment method
            var lPayFilter = aPayId == -2
                ? "s.credit_sequence_no IS NOT NULL"
                : aPayId <= 0
                    ? "s.credit_sequence_no IS NULL AND ISNULL(s.pay_id, 0) = 0"
                    : "s.credit_sequence_no IS NULL AND s.pay_id = @pay_id";

            // The description comes from the connected user's cached payment methods, falling back
            // to '#id' for an id not in that list.
            var lModel = new RevenuePayDetailModel()
            {
                PayId = aPayId,
                From = mFrom,
                To = mTo,
                OwnerId = mOwnerId,
            };

            if (aPayId == -2)
            {
                lModel.Description = this.Translate("lblPaidWithCredit");
            }
            else if (aPayId <= 0)
            {
                lModel.Description = this.Translate("lblNoPaymethod");
            }
            else
            {
                PayMethod? lPayMethod;
                // The payment method list is searched under a lock on the list object itself, as
                // in the other places in this class that search it.
                lock (ConnectedUser.PayMethods)
                {
                    lPayMethod = ConnectedUser.PayMethods.FirstOrDefault(x => x.Id == aPayId);
                }
                if (lPayMethod != null)
                {
                    lModel.Description = lPayMethod.Description;
                    lModel.ImageHash = lPayMethod.HasImage ? lPayMethod.ImageHash : string.Empty;
                    lModel.IsCoupon = lPayMethod.IsCoupon;
                }
                else
                {
                    lModel.Description = string.Format("#{0}", aPayId);
                }
            }

            // All three queries share lPayFilter. Fill binds @pay_id even for -2 or 0, where the
            // filter does not refer to it.
            var lTotalsQuery = $@"
            SELECT COUNT(*) AS cnt, ISNULL(SUM(s.amount), 0) AS total
            FROM Member.STMEMBERPOS s
            WHERE {LineFilter} AND {lPayFilter}";

            using (var lTable = this.Fill(lTotalsQuery, mFrom, mTo, aPayId))
            {
                if (lTable.Rows.Count > 0)
                {
                    lModel.Count = Convert.ToInt32(lTable.Rows[0]["cnt"]);
                    lModel.Total = RoundMoney(Convert.ToDecimal(lTable.Rows[0]["total"]));
                    // Average per sale, e.g. 250.00 over 4 lines gives 62.50; with no lines the
                    // average is 0 instead of a division by zero.
                    lModel.Average = lModel.Count > 0 ? RoundMoney(lModel.Total / lModel.Count) : 0;
                }
            }

            var lGroupsQuery = $@"
            SELECT s.revenue_id, ISNULL(SUM(s.amount), 0) AS total
            FROM Member.STMEMBERPOS s
            WHERE {LineFilter} AND {lPayFilter}
            GROUP BY s.revenue_id";

            using (var lTable = this.Fill(lGroupsQuery, mFrom, mTo, aPayId))
            {
                foreach (DataRow lRow in lTable.Rows)
                {
                    int lRevenueId = lRow["revenue_id"] is DBNull ? 0 : Convert.ToInt32(lRow["revenue_id"]);
                    decimal lTotal = RoundMoney(Convert.ToDecimal(lRow["total"]));
                    // Groups that net to zero are skipped; a NULL revenue_id is shown as group 0.
                    if (lTotal == 0)
                    {
                        continue;
                    }
                    RevenueGroup? lGroup = ConnectedUser.RevenueGroups.FindById(lRevenueId);
                    lModel.Groups.Add(new RevenueGroupLine()
                    {
                        Id = lRevenueId,
                        Description = lGroup != null ? lGroup.Description : string.Format("#{0}", lRevenueId),
                        Total = lTotal,
                    });
                }
                lModel.Groups = lModel.Groups.OrderByDescending(x => x.Total).ToList();
            }

            // pay_name is NULL because every line has the same method, which the model already
            // names. Lines with the same created_on are ordered by the higher sequence id.
            var lLinesQuery = $@"
            SELECT TOP ({aMaxLines}) s.pos_sequence_id, s.created_on, dbo.getname(s.member_id) AS full_name, s.item_name, s.amount, s.pay_id, s.invoice_id, NULL AS pay_name
            FROM Member.STMEMBERPOS s
            WHERE {LineFilter} AND {lPayFilter}
            ORDER BY s.created_on DESC, s.pos_sequence_id DESC";

            using (var lTable = this.Fill(lLinesQuery, mFrom, mTo, aPayId))
            {
                lModel.LastLines = ReadSaleLines(lTable);
            }

            return lModel;
        }

        /// <summary>
        /// The three periods that are charted and compared. The first runs from the start date (or
        /// the year-to-date start) up to the end date, or up to today when the end date is in the
        /// future. The other two are the same period one and two years earlier.
        /// </summary>
        private (DateTime From, DateTime To)[] YearWindows()
        {
            // A year-to-date start set by GetComparison takes precedence over the selected start.
            var lFrom = mWindowFrom ?? mFrom;
            var lTo = mTo;
            var lToday = ConnectedUser.Now.Date;
            // An end in the future is cut back to today only when the start is not itself in the
            // future, so a period lying wholly in the future stays as is. Example: start on the
            // 1st, end on the 30th and today the 12th gives the 1st to the 12th, and the earlier
            // windows end on the 12th as well.
            if (lTo > lToday && lFrom <= lToday)
            {
                lTo = lToday;
            }
            // AddYears moves a leap day to the 28th, so the earlier windows stay valid dates.
            return new[] { (lFrom, lTo), (lFrom.AddYears(-1), lTo.AddYears(-1)), (lFrom.AddYears(-2), lTo.AddYears(-2)) };
        }

        /// <summary>The three periods of <see cref="YearWindows"/> in one query</summary>
        private string ThreeYearFilter => $@"revenue = 1 AND {OwnerFilter}
                AND (CONVERT(date, created_on) BETWEEN @d1 AND @d2
                  OR CONVERT(date, created_on) BETWEEN @d1y1 AND @d2y1
                  OR CONVERT(date, created_on) BETWEEN @d1y2 AND @d2y2)";

        /// <summary>Parameters of <see cref="ThreeYearFilter"/>; @d1/@d2 come from <see cref="Fill"/></summary>
        private (string, object)[] YearParams()
        {
            // Recomputes the windows; within GetComparison they match the ones BuildComparison
            // read, since mWindowFrom is set for the whole call.
            var lWindows = YearWindows();
            return new (string, object)[]
            {
                ("@d1y1", lWindows[1].From),
                ("@d2y1", lWindows[1].To),
                ("@d1y2", lWindows[2].From),
                ("@d2y2", lWindows[2].To),
            };
        }

        /// <summary>Bucket per sale: 0 = selected period, 1 = year before, 2 = two years before</summary>
        private const string YearBucket = @"CASE WHEN CONVERT(date, created_on) BETWEEN @d1 AND @d2 THEN 0
                                             WHEN CONVERT(date, created_on) BETWEEN @d1y1 AND @d2y1 THEN 1
                                             ELSE 2 END";

        /// <summary>Pay id of the invoiced frame as one payment line in the ledger bookings</summary>
        public const int cInvoicedPayId = -3;

        /// <summary>
        /// Revenue excluding VAT per revenue group over the selected period and the two years before,
        /// with a month series of the period against the year before. With <paramref name="aYearToDate"/>
        /// the period starts on 1 January of the end date's year.
        /// </summary>
        public RevenueComparisonModel GetComparison(bool aYearToDate = false)
        {
            // YearWindows reads mWindowFrom, which is set only for this call and cleared in
            // finally. Later calls on the same instance therefore see the normal windows, even if
            // the build throws.
            mWindowFrom = aYearToDate ? new DateTime(mTo.Year, 1, 1) : null;
            try
            {
                return BuildComparison(aYearToDate);
            }
            finally
            {
                mWindowFrom = null;
            }
        }

        /// <summary>
        /// Queries the three windows in one pass, buckets each line by YearBucket and sums per
        /// group. A second query then gives the months of the selected window and of the year
        /// before for the chart.
        /// </summary>
        private RevenueComparisonModel BuildComparison(bool aYearToDate)
        {
            // Model arrays run oldest first: index 0 is two years back and index 2 is the selected
            // window.
            var lWindows = YearWindows();
            var lFrom = lWindows[0].From;
            var lTo = lWindows[0].To;
            var lModel = new RevenueComparisonModel()
            {
                From = lFrom,
                To = lTo,
                YearToDate = aYearToDate,
                Years = new[] { lWindows[2].From.Year, lWindows[1].From.Year, lWindows[0].From.Year },
                Windows = new[] { lWindows[2], lWindows[1], lWindows[0] },
            };

            // Fill binds @d1/@d2 to window 0 here, so with year-to-date they start on 1 January
            // and may end today.
            var lRevenueQuery = $@"
            SELECT yr, revenue_id, SUM(excl) AS excl
            FROM (SELECT {YearBucket} AS yr, revenue_id, {ExclExpression} AS excl
                  FROM Member.STMEMBERPOS
                  WHERE {ThreeYearFilter}) x
            GROUP BY yr, revenue_id";

            var lRows = new Dictionary<int, RevenueComparisonRow>();
            using (var lTable = this.Fill(lRevenueQuery, lFrom, lTo, null, this.YearParams()))
            {
                foreach (DataRow lRow in lTable.Rows)
                {
                    int lYear = Convert.ToInt32(lRow["yr"]);
                    int lRevenueId = lRow["revenue_id"] is DBNull ? 0 : Convert.ToInt32(lRow["revenue_id"]);
                    decimal lAmount = lRow["excl"] is DBNull ? 0 : RoundMoney(Convert.ToDecimal(lRow["excl"]));
                    if (!lRows.TryGetValue(lRevenueId, out var lRow2))
                    {
                        RevenueGroup? lGroup = ConnectedUser.RevenueGroups.FindById(lRevenueId);
                        lRow2 = lRows[lRevenueId] = new RevenueComparisonRow()
                        {
                            Id = lRevenueId,
                            Description = lGroup != null ? lGroup.Description : string.Format("#{0}", lRevenueId),
                        };
                    }
                    // Bucket 0 (selected) goes to index 2 and bucket 2 to index 0, matching the
                    // oldest-first Years and Windows. YearBucket returns 2 for any date outside
                    // the first two windows, and ThreeYearFilter restricts those to the third
                    // window.
                    lRow2.Excl[2 - lYear] += lAmount;
                }
            }

            foreach (var lRow in lRows.Values)
            {
                // Delta compares the selected window with the year before; it is null when the
                // year before is 0.
                lRow.Delta = Delta(lRow.Excl[2], lRow.Excl[1]);
                for (int lI = 0; lI < 3; lI++)
                {
                    lModel.Totals[lI] += lRow.Excl[lI];
                }
            }
            // Groups with only zeros in all three years are hidden. Sorting is by the selected
            // year, then by the year before.
            lModel.Rows = lRows.Values
                .Where(x => x.Excl.Any(v => v != decimal.Zero))
                .OrderByDescending(x => x.Excl[2]).ThenByDescending(x => x.Excl[1])
                .ToList();
            lModel.TotalDelta = Delta(lModel.Totals[2], lModel.Totals[1]);

            // Only buckets 0 and 1 are needed for the chart; grouping is by calendar month within
            // each bucket.
            var lMonthlyQuery = $@"
            SELECT yr, YEAR(created_on) AS y, MONTH(created_on) AS m, SUM(excl) AS excl
            FROM (SELECT {YearBucket} AS yr, created_on, {ExclExpression} AS excl
                  FROM Member.STMEMBERPOS
                  WHERE {ThreeYearFilter}) x
            WHERE yr IN (0, 1)
            GROUP BY yr, YEAR(created_on), MONTH(created_on)";

            var lByMonth = new Dictionary<(int Yr, int Y, int M), decimal>();
            using (var lTable = this.Fill(lMonthlyQuery, lFrom, lTo, null, this.YearParams()))
            {
                foreach (DataRow lRow in lTable.Rows)
                {
                    // Keyed by bucket, year and month, so the same calendar month in two buckets
                    // stays apart.
                    lByMonth[(Convert.ToInt32(lRow["yr"]), Convert.ToInt32(lRow["y"]), Convert.ToInt32(lRow["m"]))] = lRow["excl"] is DBNull ? 0 : RoundMoney(Convert.ToDecimal(lRow["excl"]));
                }
            }

            // Every month of the selected period, so the chart axis is the same for both years
            for (var lMonth = new DateTime(lFrom.Year, lFrom.Month, 1); lMonth <= lTo; lMonth = lMonth.AddMonths(1))
            {
                // Last day of the month. Example: a window from the 15th of one month to the 10th
                // of the month two later gives three entries: days 15 to the end (partial), a full
                // middle month, and days 1 to 10 (partial).
                var lLast = lMonth.AddMonths(1).AddDays(-1);
                // Previous is read from bucket 1 with the year one lower, so each month lines up
                // with the same month a year earlier; a month without sales shows 0.
                lModel.Months.Add(new RevenueMonthCompare()
                {
                    Year = lMonth.Year,
                    Month = lMonth.Month,
                    FirstDay = lMonth < lFrom ? lFrom.Day : 1,
                    LastDay = lLast > lTo ? lTo.Day : lLast.Day,
                    IsPartial = lMonth < lFrom || lLast > lTo,
                    Current = lByMonth.TryGetValue((0, lMonth.Year, lMonth.Month), out var lCurrent) ? lCurrent : 0,
                    Previous = lByMonth.TryGetValue((1, lMonth.Year - 1, lMonth.Month), out var lLast2) ? lLast2 : 0,
                });
            }

            return lModel;
        }

        /// <summary>
        /// Revenue per club with a small group breakdown and a rank line per club. Comparison
        /// figures are taken from a single query over the three periods, like the comparison page.
        /// An empty club selection means all clubs; a club given explicitly is shown even when it
        /// has no revenue in any of the periods.
        /// </summary>
        public RevenueClubsModel GetClubs(int aTopGroups = 3, IEnumerable<int>? aClubsToShow = null)
        {
            // Years come from the windows, but the revenue query binds @d1/@d2 to mFrom and mTo.
            // The selected bucket therefore covers the period as given, while the earlier buckets
            // use the windows.
            var lWindows = YearWindows();
            var lModel = new RevenueClubsModel()
            {
                From = mFrom,
                To = mTo,
                Years = new[] { lWindows[2].From.Year, lWindows[1].From.Year, lWindows[0].From.Year },
            };

            // Exclusive and inclusive sums per bucket and club; the inclusive sum only serves to
            // derive the tax of the selected period.
            var lRevenueQuery = $@"
            SELECT yr, owner_id, SUM(excl) AS excl, SUM(amount) AS incl
            FROM (SELECT {YearBucket} AS yr, owner_id, amount, {ExclExpression} AS excl
                  FROM Member.STMEMBERPOS
                  WHERE {ThreeYearFilter}) x
            GROUP BY yr, owner_id";

            var lClubs = new Dictionary<int, RevenueClubRow>();
            // Clubs asked for are added up front with empty figures, so they appear even without
            // any sales; ids of 0 or less are ignored.
            foreach (int lClubId in (aClubsToShow ?? Array.Empty<int>()).Where(x => x > 0).Distinct())
            {
                lClubs[lClubId] = new RevenueClubRow()
                {
                    Id = lClubId,
                    Name = ConnectedUser.Clubs.SafeClubDescription(lClubId),
                };
            }
            using (var lTable = this.Fill(lRevenueQuery, mFrom, mTo, null, this.YearParams()))
            {
                foreach (DataRow lDataRow in lTable.Rows)
                {
                    int lYear = Convert.ToInt32(lDataRow["yr"]);
                    // Lines with a NULL owner are counted under club 0.
                    int lClubId = lDataRow["owner_id"] is DBNull ? 0 : Convert.ToInt32(lDataRow["owner_id"]);
                    if (!lClubs.TryGetValue(lClubId, out var lRow))
                    {
                        lRow = lClubs[lClubId] = new RevenueClubRow()
                        {
                            Id = lClubId,
                            Name = ConnectedUser.Clubs.SafeClubDescription(lClubId),
                        };
                    }
                    decimal lExcl = lDataRow["excl"] is DBNull ? 0 : RoundMoney(Convert.ToDecimal(lDataRow["excl"]));
                    decimal lIncl = lDataRow["incl"] is DBNull ? 0 : RoundMoney(Convert.ToDecimal(lDataRow["incl"]));
                    // HasData marks buckets with at least one row; the delta below is computed
                    // only when the year before has one.
                    lRow.Excl[2 - lYear] += lExcl;
                    lRow.HasData[2 - lYear] = true;
                    if (lYear == 0)
                    {
                        // VAT of the selected period only
                        lRow.Vat += lIncl - lExcl;
                    }
                }
            }

            // Group breakdown of the selected period only. A club not already in lClubs is
            // skipped, and zero totals are left out.
            var lGroupsQuery = $@"
            SELECT owner_id, revenue_id, SUM({ExclExpression}) AS excl
            FROM Member.STMEMBERPOS
            WHERE {LineFilter}
            GROUP BY owner_id, revenue_id";

            using (var lTable = this.Fill(lGroupsQuery, mFrom, mTo))
            {
                foreach (DataRow lDataRow in lTable.Rows)
                {
                    int lClubId = lDataRow["owner_id"] is DBNull ? 0 : Convert.ToInt32(lDataRow["owner_id"]);
                    if (!lClubs.TryGetValue(lClubId, out var lRow))
                    {
                        continue;
                    }
                    int lRevenueId = lDataRow["revenue_id"] is DBNull ? 0 : Convert.ToInt32(lDataRow["revenue_id"]);
                    decimal lAmount = lDataRow["excl"] is DBNull ? 0 : RoundMoney(Convert.ToDecimal(lDataRow["excl"]));
                    if (lAmount == 0)
                    {
                        continue;
                    }
                    RevenueGroup? lGroup = ConnectedUser.RevenueGroups.FindById(lRevenueId);
                    lRow.TopGroups.Add(new RevenueGroupLine()
                    {
                        Id = lRevenueId,
                        Description = lGroup != null ? lGroup.Description : string.Format("#{0}", lRevenueId),
                        Total = lAmount,
                    });
                }
            }

            int lColourIndex = 0;
            // Clubs are ranked by the selected year's exclusive revenue, with ties broken by name;
            // colour index and rank follow this order.
            foreach (var lRow in lClubs.Values.OrderByDescending(x => x.Excl[2]).ThenBy(x => x.Name))
            {
                // Only the aTopGroups largest groups are kept per club.
                lRow.TopGroups = lRow.TopGroups.OrderByDescending(x => x.Total).Take(aTopGroups).ToList();
                // There is no delta when the year before had no rows for the club; Delta itself
                // also returns null when that year's total is 0.
                lRow.Delta = lRow.HasData[1] ? Delta(lRow.Excl[2], lRow.Excl[1]) : null;
                lRow.ColourIndex = lColourIndex++;
                lModel.Clubs.Add(lRow);
            }
            for (int lI = 0; lI < 3; lI++)
            {
                // Totals are summed from the rounded club rows, so they match the listed figures.
                lModel.Totals[lI] = lModel.Clubs.Sum(x => x.Excl[lI]);
            }
            lModel.TotalDelta = Delta(lModel.Totals[2], lModel.Totals[1]);
            lModel.VatTotal = RoundMoney(lModel.Clubs.Sum(x => x.Vat));
            foreach (var lClub in lModel.Clubs)
            {
                // Rank is the 1-based position in the sorted list. Share is the part of the
                // selected year's total, e.g. 250.00 of 1000.00 gives 25.0; it is 0 when the total
                // is 0.
                lClub.Rank = lModel.Clubs.IndexOf(lClub) + 1;
                lClub.Share = lModel.Totals[2] != 0 ? Math.Round(lClub.Excl[2] / lModel.Totals[2] * 100, 1) : 0;
            }

            var lWithDelta = lModel.Clubs.Where(x => x.Delta.HasValue).ToList();
            // Strongest is the club with the highest delta, which can be negative if every club
            // fell. BiggestDrop only considers negative deltas and is null when none dropped.
            lModel.Strongest = lWithDelta.OrderByDescending(x => x.Delta!.Value).FirstOrDefault();
            lModel.BiggestDrop = lWithDelta.Where(x => x.Delta!.Value < 0).OrderBy(x => x.Delta!.Value).FirstOrDefault();

            return lModel;
        }

        /// <summary>
        /// Returns the translation, or the fallback text when the key gives nothing.
        /// </summary>
        private string T(string aKey, string aFallback)
        {
            var lTranslation = this.Translate(aKey);
            return !string.IsNullOrEmpty(lTranslation) ? lTranslation : aFallback;
        }

        /// <summary>
        /// All figures of the selected window as one flat table: one row per period (month) and overview
        /// (club) with the amounts per section, so Excel can do its own pivoting. For consolidation the
        /// clubs are additionally summed per period into an extra block.
        /// </summary>
        public List<RevenueExportRow> GetFlatRows(bool aGroups, bool aVat, bool aPay, bool aCash, bool aPerClub, bool aConsolidated)
        {
            // Rows of every section are collected per club and month in lAmounts; the consolidated
            // and per-club output are both built from it at the end.
            var lAmounts = new List<RevenueExportRow>();

            var lSalesSection = this.Translate("lblrevenuegroups");
            var lVatRatesSection = this.T("lblVatRates", "BTW-tarieven");
            var lPaySection = this.Translate("lblmaintainpaymethods");
            var lCashSection = this.Translate("lblMoneyInOut");
            var lBalanceSection = this.T("lblCashStartEndBalance", "Start- en eindsaldo kassa");

            // Per revenue group
            if (aGroups)
            {
                // Replace puts the alias s into the exclusive expression, which also turns amount2
                // and vat2 into s.amount2 and s.vat2. The group name comes from the cached groups
                // first, then the joined description, then '#id'.
                var lGroupsQuery = $@"
                SELECT YEAR(s.created_on) AS y, MONTH(s.created_on) AS m, s.owner_id, s.revenue_id, g.description,
                       SUM(s.amount) AS incl, SUM({ExclExpression.Replace("amount", "s.amount").Replace("vat", "s.vat")}) AS excl
                FROM Member.STMEMBERPOS s
                LEFT JOIN Pos.STREVENUE g ON g.revenue_id = s.revenue_id
                WHERE {LineFilterFor("s.")}
                GROUP BY YEAR(s.created_on), MONTH(s.created_on), s.owner_id, s.revenue_id, g.description";

                using var lTable = this.Fill(lGroupsQuery, mFrom, mTo);
                foreach (DataRow lRow in lTable.Rows)
                {
                    int lRevenueId = lRow["revenue_id"] is DBNull ? 0 : Convert.ToInt32(lRow["revenue_id"]);
                    RevenueGroup? lGroup = ConnectedUser.RevenueGroups.FindById(lRevenueId);
                    string lItem = lGroup != null ? lGroup.Description : lRow["description"] is DBNull ? string.Format("#{0}", lRevenueId) : Convert.ToString(lRow["description"])!;
                    decimal lIncl = RoundMoney(Convert.ToDecimal(lRow["incl"]));
                    decimal lExcl = RoundMoney(Convert.ToDecimal(lRow["excl"]));
                    // Section order 1: revenue groups, with excl, incl and the tax as their
                    // difference.
                    this.AddExportRow(lAmounts, lRow, lSalesSection, 1, lItem, aExcl: lExcl, aIncl: lIncl, aVat: lIncl - lExcl);
                }
            }

            // Per tax rate; a line takes one amount per rate, the rounding is per club/month/rate
            if (aVat)
            {
                // Splits every line into one amount per rate, as QueryVatLines does, with month
                // and club added. The exclusive part is computed after the per-club, per-month,
                // per-rate sum is rounded, e.g. 121.00 at 21% gives 100.00 and a tax of 21.00.
                var lVatQuery = $@"
                SELECT y, m, owner_id, rate, SUM(incl) AS incl
                FROM (
                    SELECT YEAR(created_on) AS y, MONTH(created_on) AS m, owner_id, vat AS rate,
                           amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END
                                  - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END AS incl
                    FROM Member.STMEMBERPOS WHERE {LineFilter}
                    UNION ALL
                    SELECT YEAR(created_on), MONTH(created_on), owner_id, vat2, ISNULL(amount2, 0)
                    FROM Member.STMEMBERPOS WHERE {LineFilter} AND vat2 IS NOT NULL
                    UNION ALL
                    SELECT YEAR(created_on), MONTH(created_on), owner_id, vat3, ISNULL(amount3, 0)
                    FROM Member.STMEMBERPOS WHERE {LineFilter} AND vat3 IS NOT NULL
                ) p
                GROUP BY y, m, owner_id, rate";

                using var lTable = this.Fill(lVatQuery, mFrom, mTo);
                foreach (DataRow lRow in lTable.Rows)
                {
                    decimal lRate = lRow["rate"] is DBNull ? 0 : Convert.ToDecimal(lRow["rate"]);
                    decimal lIncl = RoundMoney(Convert.ToDecimal(lRow["incl"]));
                    decimal lExcl = lRate == 0 ? lIncl : RoundMoney(100 * lIncl / (100 + lRate));
                    // The rate label uses invariant formatting, so 21 becomes '21 %' and 5.50
                    // becomes '5.5 %' whatever the user's culture.
                    this.AddExportRow(lAmounts, lRow, lVatRatesSection, 2, lRate.ToString("0.##", CultureInfo.InvariantCulture) + " %", aExcl: lExcl, aIncl: lIncl, aVat: lIncl - lExcl);
                }
            }

            // Per payment method (pay_id 0 = no payment method, -2 = paid with credit)
            if (aPay)
            {
                // Lines paid with credit are grouped as -2 and lines without a method as 0, the
                // same codes QueryPayLines uses; payments export only the inclusive amount.
                var lPayQuery = $@"
                SELECT x.y, x.m, x.owner_id, x.pay_id, p.description, SUM(x.amount) AS total
                FROM (
                    SELECT YEAR(created_on) AS y, MONTH(created_on) AS m, owner_id,
                           CASE WHEN credit_sequence_no IS NOT NULL THEN -2 ELSE ISNULL(pay_id, 0) END AS pay_id, amount
                    FROM Member.STMEMBERPOS
                    WHERE {LineFilter}
                ) x
                LEFT JOIN General.STPAY p ON p.pay_id = x.pay_id
                GROUP BY x.y, x.m, x.owner_id, x.pay_id, p.description";

                using var lTable = this.Fill(lPayQuery, mFrom, mTo);
                foreach (DataRow lRow in lTable.Rows)
                {
                    int lPayId = Convert.ToInt32(lRow["pay_id"]);
                    // Credit and no-method rows get their fixed texts; an unknown method falls
                    // back to the joined description, then to '#id'.
                    string lItem = lPayId == -2 ? this.Translate("lblPaidWithCredit") : lPayId <= 0 ? this.Translate("lblNoPaymethod") : lRow["description"] is DBNull ? string.Format("#{0}", lPayId) : Convert.ToString(lRow["description"])!;
                    decimal lTotal = RoundMoney(Convert.ToDecimal(lRow["total"]));
                    this.AddExportRow(lAmounts, lRow, lPaySection, 3, lItem, aExcl: null, aIncl: lTotal, aVat: null);
                }
            }

            // Money in and out and the register balances
            if (aCash)
            {
                // Money in and out per club and month
                var lCashQuery = $@"
                SELECT YEAR(created_on) AS y, MONTH(created_on) AS m, owner_id,
                       ISNULL(SUM(CASE WHEN amount > 0 THEN amount END), 0) AS money_in,
                       ISNULL(SUM(CASE WHEN amount < 0 THEN amount END), 0) AS money_out
                FROM Pos.STMONEY
                WHERE CONVERT(date, created_on) BETWEEN @d1 AND @d2 AND {OwnerFilter}
                GROUP BY YEAR(created_on), MONTH(created_on), owner_id";

                // Each club-month gives two rows, money in and money out; money out stays
                // negative.
                using (var lTable = this.Fill(lCashQuery, mFrom, mTo))
                {
                    foreach (DataRow lRow in lTable.Rows)
                    {
                        this.AddExportRow(lAmounts, lRow, lCashSection, 4, this.Translate("lblMoneyIn"), aExcl: null, aIncl: RoundMoney(Convert.ToDecimal(lRow["money_in"])), aVat: null);
                        this.AddExportRow(lAmounts, lRow, lCashSection, 4, this.Translate("lblMoneyOut"), aExcl: null, aIncl: RoundMoney(Convert.ToDecimal(lRow["money_out"])), aVat: null);
                    }
                }

                // Start and end balance per register and month from Pos.STBALANCE
                {
                    // Per register and month, rn_first picks the earliest session by start_date
                    // for the start amount. rn_last is also partitioned by whether end_amount is
                    // NULL, so both the open and the closed sessions have a row numbered 1. MAX
                    // ignores the NULL from the open partition, which leaves the end amount of the
                    // latest closed session.
                    var lBalancesQuery = $@"
                SELECT y, m, owner_id, pos_point_id,
                       MAX(CASE WHEN rn_first = 1 THEN start_amount END) AS start_amount,
                       MAX(CASE WHEN rn_last = 1 THEN end_amount END) AS end_amount
                FROM (
                    SELECT YEAR(start_date) AS y, MONTH(start_date) AS m, owner_id, pos_point_id, start_amount, end_amount,
                           ROW_NUMBER() OVER (PARTITION BY YEAR(start_date), MONTH(start_date), owner_id, pos_point_id ORDER BY start_date) AS rn_first,
                           ROW_NUMBER() OVER (PARTITION BY YEAR(start_date), MONTH(start_date), owner_id, pos_point_id,
                                                           CASE WHEN end_amount IS NULL THEN 1 ELSE 0 END ORDER BY start_date DESC) AS rn_last
                    FROM Pos.STBALANCE
                    WHERE start_date >= @d1 AND start_date < DATEADD(day, 1, @d2) AND {OwnerFilter}
                ) b
                GROUP BY y, m, owner_id, pos_point_id";

                    using var lTable = this.Fill(lBalancesQuery, mFrom, mTo);
                    // Clubs with more than one register anywhere in the result; for them the
                    // register name is added to the balance items so the rows stay apart.
                    var lMultipleRegisterClubs = new HashSet<int>(lTable.Rows.Cast<DataRow>().GroupBy(x => Convert.ToInt32(x["owner_id"])).Where(x => x.Select(y => Convert.ToInt32(y["pos_point_id"])).Distinct().Count() > 1).Select(x => x.Key));
                    foreach (DataRow lRow in lTable.Rows)
                    {
                        // At a club with several registers the register is named next to the balance
                        string lRegister = lMultipleRegisterClubs.Contains(Convert.ToInt32(lRow["owner_id"])) ? " - " + (this.ConnectedUser.PosPoints.FindById(Convert.ToInt32(lRow["pos_point_id"]))?.Description ?? string.Format("#{0}", Convert.ToInt32(lRow["pos_point_id"]))) : string.Empty;
                        // Start and end rows are written only when the month has such an amount.
                        if (!(lRow["start_amount"] is DBNull))
                        {
                            this.AddExportRow(lAmounts, lRow, lBalanceSection, 5, this.Translate("lblstartbalance") + lRegister, aExcl: null, aIncl: RoundMoney(Convert.ToDecimal(lRow["start_amount"])), aVat: null);
                        }
                        if (!(lRow["end_amount"] is DBNull))
                        {
                            this.AddExportRow(lAmounts, lRow, lBalanceSection, 5, this.Translate("lblendbalance") + lRegister, aExcl: null, aIncl: RoundMoney(Convert.ToDecimal(lRow["end_amount"])), aVat: null);
                        }
                    }
                }

                // Per register and day the start and end balance, the cash received and the money in and out.
                // Only exported with one club selected.
                if (mOwnerId > 0)
                {
                    // The day section has content only for a period longer than one day, since
                    // GetRegisterDays returns an empty list otherwise.
                    var lSectionDays = lBalanceSection + " - " + T("lblPerDay", "Per dag");
                    var lClubName = this.ConnectedUser.Clubs.SafeClubDescription(mOwnerId);
                    // GetRegisterDays runs the pay line, cash and balance queries again for the
                    // whole period.
                    foreach (var lDay in this.GetRegisterDays())
                    {
                        var lDayText = lDay.Date.ToString("dd/MM/yyyy");
                        foreach (var lRegister in lDay.Registers)
                        {
                            // Four rows per register and day, each skipped by AddDayRow when its
                            // amount is null; items start with the day so they read by date.
                            this.AddDayRow(lAmounts, lDay.Date, lClubName, lSectionDays, lDayText + " - " + lRegister.Name + " - " + this.Translate("lblstartbalance"), lRegister.Start);
                            this.AddDayRow(lAmounts, lDay.Date, lClubName, lSectionDays, lDayText + " - " + lRegister.Name + " - " + T("lblCashReceived", "Cash ontvangen"), lRegister.CashReceived);
                            this.AddDayRow(lAmounts, lDay.Date, lClubName, lSectionDays, lDayText + " - " + lRegister.Name + " - " + this.Translate("lblMoneyInOut"), lRegister.Mutations);
                            this.AddDayRow(lAmounts, lDay.Date, lClubName, lSectionDays, lDayText + " - " + lRegister.Name + " - " + this.Translate("lblendbalance"), lRegister.End);
                        }
                        // Amounts not tied to any listed register only get a row when they are not
                        // zero.
                        if (lDay.CashOutsideRegisters != 0)
                        {
                            this.AddDayRow(lAmounts, lDay.Date, lClubName, lSectionDays, lDayText + " - " + T("lblNotOnARegister", "Niet aan een kassa gekoppeld") + " - " + T("lblCashReceived", "Cash ontvangen"), lDay.CashOutsideRegisters);
                        }
                        if (lDay.MutationsOutsideRegisters != 0)
                        {
                            this.AddDayRow(lAmounts, lDay.Date, lClubName, lSectionDays, lDayText + " - " + T("lblNotOnARegister", "Niet aan een kassa gekoppeld") + " - " + this.Translate("lblMoneyInOut"), lDay.MutationsOutsideRegisters);
                        }
                    }
                }
            }

            var lReturnValue = new List<RevenueExportRow>();
            if (aConsolidated)
            {
                // The consolidated block is named after all clubs, or after the selected club
                // names joined by commas.
                var lClubName = mOwnerIds.Count == 0 ? this.Translate("lblAllClubs") : string.Join(", ", mOwnerIds.Select(x => this.ConnectedUser.Clubs.SafeClubDescription(x)));
                // Rows are summed per month, section and item across clubs. A column stays null
                // only when every row in the group has it null, so pay rows keep Excl and Vat
                // empty.
                foreach (var lGroup in lAmounts.GroupBy(x => new { x.Month, x.SectionOrder, x.Section, x.Item }))
                {
                    lReturnValue.Add(new RevenueExportRow()
                    {
                        Month = lGroup.Key.Month,
                        ClubId = 0,
                        Club = lClubName,
                        SectionOrder = lGroup.Key.SectionOrder,
                        Section = lGroup.Key.Section,
                        Item = lGroup.Key.Item,
                        Excl = lGroup.Any(x => x.Excl != null) ? lGroup.Sum(x => x.Excl ?? 0) : null,
                        Incl = lGroup.Any(x => x.Incl != null) ? lGroup.Sum(x => x.Incl ?? 0) : null,
                        Vat = lGroup.Any(x => x.Vat != null) ? lGroup.Sum(x => x.Vat ?? 0) : null,
                    });
                }
            }
            // With both flags the result holds the consolidated and the per-club rows; with
            // neither flag it is empty.
            if (aPerClub)
            {
                lReturnValue.AddRange(lAmounts);
            }
            // The day rows (section 6) keep the order in which they were added
            return lReturnValue.OrderBy(x => x.Month).ThenBy(x => x.ClubId != 0 ? 1 : 0).ThenBy(x => x.Club).ThenBy(x => x.SectionOrder).ThenBy(x => x.SectionOrder == 6 ? string.Empty : x.Item).ToList();
        }

        /// <summary>
        /// Month comes from the y and m columns that every export query selects, and a NULL owner
        /// becomes club 0. Only the tax is rounded here, because excl and incl arrive already
        /// rounded.
        /// </summary>
        private void AddExportRow(List<RevenueExportRow> aRows, DataRow aRow, string aSection, int aOrder, string aItem, decimal? aExcl, decimal? aIncl, decimal? aVat)
        {
            int lClubId = aRow["owner_id"] is DBNull ? 0 : Convert.ToInt32(aRow["owner_id"]);
            aRows.Add(new RevenueExportRow()
            {
                Month = new DateTime(Convert.ToInt32(aRow["y"]), Convert.ToInt32(aRow["m"]), 1),
                ClubId = lClubId,
                Club = this.ConnectedUser.Clubs.SafeClubDescription(lClubId),
                SectionOrder = aOrder,
                Section = aSection,
                Item = aItem,
                Excl = aExcl,
                Incl = aIncl,
                Vat = aVat is null ? null : RoundMoney((decimal)aVat),
            });
        }

        /// <summary>One row of the per-day section of the selected club; nothing when there is no amount</summary>
        private void AddDayRow(List<RevenueExportRow> aRows, DateTime aDay, string aClub, string aSection, string aItem, decimal? aAmount)
        {
            // Start and end balances are null for a register that had none, so no row is written
            // for them.
            if (aAmount == null)
            {
                return;
            }
            aRows.Add(new RevenueExportRow()
            {
                Month = new DateTime(aDay.Year, aDay.Month, 1),
                ClubId = mOwnerId,
                Club = aClub,
                SectionOrder = 6,
                Section = aSection,
                Item = aItem,
                Incl = aAmount,
            });
        }

        /// <summary>Revenue per membership type over the three periods, for the membership types page</summary>
        public RevenueMembershipTypesModel GetMembershipTypes(int aMaxUnassigned = 50)
        {
            // Revenue per membership type over the three windows. The sales line alias s is put
            // into YearBucket and ThreeYearFilter because this query joins other tables.
            var lWindows = YearWindows();
            var lModel = new RevenueMembershipTypesModel()
            {
                From = mFrom,
                To = mTo,
                Years = new[] { lWindows[2].From.Year, lWindows[1].From.Year, lWindows[0].From.Year },
            };

            // The membership type is the sub_id of the subscription payment when the line has a
            // positive sub_pay_sequence, else the type set on the article. Lines with neither fall
            // under NULL, read as 0. In the filter, the Regex qualifies each bare owner_id as
            // s.owner_id, while the lookbehind leaves the @owner_id parameter untouched.
            var lQuery = $@"
            SELECT yr, sub_id, MAX(sub_name) AS sub_name, SUM(excl) AS excl, COUNT(*) AS cnt
            FROM (
                SELECT {YearBucket.Replace("created_on", "s.created_on")} AS yr,
                       COALESCE(p.sub_id, i.membership_sub_id) AS sub_id,
                       t.description AS sub_name,
                       {ExclExpression.Replace("amount", "s.amount").Replace("vat", "s.vat")} AS excl
                FROM Member.STMEMBERPOS s
                LEFT JOIN Member.STMEMBERPAY p ON s.sub_pay_sequence IS NOT NULL AND s.sub_pay_sequence > 0 AND p.pay_sequence = s.sub_pay_sequence
                LEFT JOIN Pos.STPOSITEM i ON s.item_id = i.item_id
                LEFT JOIN Member.STSUB t ON t.sub_id = COALESCE(p.sub_id, i.membership_sub_id)
                WHERE {Regex.Replace(ThreeYearFilter.Replace("revenue = 1", "s.revenue = 1").Replace("created_on", "s.created_on"), @"(?<!@)\bowner_id\b", "s.owner_id")}
            ) x
            GROUP BY yr, sub_id";

            var lRows = new Dictionary<int, RevenueMembershipTypeRow>();
            using (var lTable = this.Fill(lQuery, mFrom, mTo, null, this.YearParams()))
            {
                foreach (DataRow lDataRow in lTable.Rows)
                {
                    int lYear = Convert.ToInt32(lDataRow["yr"]);
                    int lSubId = lDataRow["sub_id"] is DBNull ? 0 : Convert.ToInt32(lDataRow["sub_id"]);
                    if (!lRows.TryGetValue(lSubId, out var lRow))
                    {
                        lRow = lRows[lSubId] = new RevenueMembershipTypeRow()
                        {
                            Id = lSubId,
                            Description = lSubId == 0 ? T("lblNotAssigned", "Niet toegewezen") : lDataRow["sub_name"] is DBNull ? string.Format("#{0}", lSubId) : Convert.ToString(lDataRow["sub_name"])!,
                        };
                    }
                    // Indexes run oldest first, as in BuildComparison: bucket 0 goes to index 2.
                    lRow.Excl[2 - lYear] += lDataRow["excl"] is DBNull ? 0 : RoundMoney(Convert.ToDecimal(lDataRow["excl"]));
                    lRow.Count[2 - lYear] += Convert.ToInt32(lDataRow["cnt"]);
                }
            }

            foreach (var lRow in lRows.Values)
            {
                lRow.DeltaExcl = Delta(lRow.Excl[2], lRow.Excl[1]);
                // Change in line count to one decimal: 40 lines a year ago and 50 now gives 25.0;
                // null when there were no lines a year ago.
                lRow.DeltaCount = lRow.Count[1] > 0 ? Math.Round((decimal)(lRow.Count[2] - lRow.Count[1]) / lRow.Count[1] * 100, 1) : null;
                for (int lI = 0; lI < 3; lI++)
                {
                    // Totals include the unassigned row, which is kept out of Rows.
                    lModel.TotalExcl[lI] += lRow.Excl[lI];
                    lModel.TotalCount[lI] += lRow.Count[lI];
                }
            }
            // Type rows without any amount or line are hidden. The unassigned row gets its own
            // property, an empty one when there were no such lines.
            lModel.Rows = lRows.Values.Where(x => x.Id != 0 && (x.Excl.Any(v => v != decimal.Zero) || x.Count.Any(c => c != 0))).OrderByDescending(x => x.Excl[2]).ThenByDescending(x => x.Excl[1]).ToList();
            lModel.Unassigned = lRows.TryGetValue(0, out var lUnassigned) ? lUnassigned : new RevenueMembershipTypeRow() { Description = T("lblNotAssigned", "Niet toegewezen") };
            lModel.TotalDeltaExcl = Delta(lModel.TotalExcl[2], lModel.TotalExcl[1]);
            lModel.TotalDeltaCount = lModel.TotalCount[1] > 0 ? Math.Round((decimal)(lModel.TotalCount[2] - lModel.TotalCount[1]) / lModel.TotalCount[1] * 100, 1) : null;
            lModel.UnassignedArticles = this.GetUnassignedArticles(aMaxUnassigned);
            return lModel;
        }

        /// <summary>
        /// Sales lines without an assigned membership type, because neither a sub pay sequence nor an
        /// article with a membership type is attached. Grouped per article over the selected period.
        /// </summary>
        public List<RevenueUnassignedArticle> GetUnassignedArticles(int aMax = 50)
        {
            // The inner join keeps only lines whose article exists. With no subscription payment,
            // a positive item id and no membership type on the article, these are lines that reach
            // no membership type through either path GetMembershipTypes uses. The top aMax are
            // taken by inclusive amount.
            var lQuery = $@"
            SELECT TOP ({aMax}) s.item_id, MAX(s.item_name) AS item_name, MAX(i.pos_name) AS pos_name,
                   SUM({ExclExpression.Replace("amount", "s.amount").Replace("vat", "s.vat")}) AS excl, COUNT(*) AS cnt
            FROM Member.STMEMBERPOS s
            INNER JOIN Pos.STPOSITEM i ON i.item_id = s.item_id
            WHERE {LineFilterFor("s.")}
              AND (s.sub_pay_sequence IS NULL OR s.sub_pay_sequence = 0)
              AND s.item_id > 0
              AND i.membership_sub_id IS NULL
            GROUP BY s.item_id
            ORDER BY SUM(s.amount) DESC";

            var lResult = new List<RevenueUnassignedArticle>();
            using var lTable = this.Fill(lQuery, mFrom, mTo);
            foreach (DataRow lRow in lTable.Rows)
            {
                // The till name of the article is preferred over the name stored on the line.
                lResult.Add(new RevenueUnassignedArticle()
                {
                    ItemId = Convert.ToInt32(lRow["item_id"]),
                    Name = lRow["pos_name"] is DBNull ? (lRow["item_name"] is DBNull ? string.Empty : Convert.ToString(lRow["item_name"])!) : Convert.ToString(lRow["pos_name"])!,
                    // The selected period is the last of the three years, as in GetMembershipTypes.
                    Excl = new decimal[] { 0, 0, lRow["excl"] is DBNull ? 0 : RoundMoney(Convert.ToDecimal(lRow["excl"])) },
                    Lines = new int[] { 0, 0, Convert.ToInt32(lRow["cnt"]) },
                });
            }
            return lResult;
        }

        /// <summary>
        /// Sales split per revenue group and article, per cashier and/or per time bucket, with
        /// optional text filters on the article name and the cashier. Quantities of negative lines
        /// count negative. RevenueId is -1 for a row that spans several revenue groups.
        /// </summary>
        public List<RevenueItemSale> GetSalesByItem(int? aRevenueId = null, bool aByItem = true, bool aBySeller = false, string? aItemSearch = null, string? aSellerSearch = null, RevenueTimeBucket? aBucket = null)
        {
            // Always at least one grouping
            if (!aByItem && !aBySeller && aBucket == null)
            {
                aByItem = true;
            }
            // The GROUP BY is assembled from the chosen groupings. Grouping by item uses the
            // revenue group, then the item id when positive, else the line's own name with id 0.
            // Loose lines with different names therefore stay apart, while lines of one article
            // merge even if it was renamed.
            var lGroupBy = new List<string>();
            if (aByItem)
            {
                lGroupBy.Add("ISNULL(s.revenue_id, 0)");
                lGroupBy.Add("CASE WHEN s.item_id > 0 THEN s.item_id ELSE 0 END");
                lGroupBy.Add("CASE WHEN s.item_id > 0 THEN N'' ELSE ISNULL(s.item_name, N'') END");
            }
            if (aBySeller)
            {
                // Seller names are trimmed and NULL is taken as empty, so stray spaces do not
                // split one cashier into two rows.
                lGroupBy.Add("LTRIM(RTRIM(ISNULL(s.created_by, N'')))");
            }
            // Day, week and month buckets produce a date; hour and weekday buckets produce a
            // number. Only one of the two is set.
            string? lDate = aBucket switch
            {
                RevenueTimeBucket.Day => "CONVERT(date, s.created_on)",
                // Weeks start on Monday, whatever DATEFIRST is set to
                RevenueTimeBucket.Week => "DATEADD(day, 1 - ((DATEPART(weekday, s.created_on) + @@DATEFIRST - 2) % 7 + 1), CONVERT(date, s.created_on))",
                RevenueTimeBucket.Month => "DATEFROMPARTS(YEAR(s.created_on), MONTH(s.created_on), 1)",
                _ => null,
            };
            // Weekday runs from 1 for Monday to 7 for Sunday whatever DATEFIRST is. With DATEFIRST
            // 7, a Monday has weekday 2 and gives (2 + 7 - 2) % 7 + 1 = 1; with DATEFIRST 1 it has
            // weekday 1 and gives (1 + 1 - 2) % 7 + 1 = 1. The week bucket uses the same number to
            // step back to Monday.
            string? lNumber = aBucket switch
            {
                RevenueTimeBucket.Hour => "DATEPART(hour, s.created_on)",
                RevenueTimeBucket.Weekday => "((DATEPART(weekday, s.created_on) + @@DATEFIRST - 2) % 7 + 1)",
                _ => null,
            };
            if (lDate != null)
            {
                lGroupBy.Add(lDate);
            }
            if (lNumber != null)
            {
                lGroupBy.Add(lNumber);
            }
            // Without item grouping the revenue group is not in the GROUP BY, so a row can span
            // groups; MIN and MAX of the group id reveal that. Quantity counts a missing quantity
            // as 1 and makes it negative on negative lines, so a refund line of quantity 2 counts
            // -2. The search texts are parameters, with the backslash as LIKE escape to match
            // ContainsPattern.
            var lQuery = $@"
            SELECT MIN(ISNULL(s.revenue_id, 0)) AS revenue_min, MAX(ISNULL(s.revenue_id, 0)) AS revenue_max,
                   {(aByItem ? "CASE WHEN s.item_id > 0 THEN s.item_id ELSE 0 END" : "0")} AS item_id,
                   {(aByItem ? "MAX(s.item_name)" : "N''")} AS item_name,
                   {(aBySeller ? "LTRIM(RTRIM(ISNULL(s.created_by, N'')))" : "N''")} AS seller,
                   {lDate ?? "CAST(NULL AS date)"} AS bucket_date,
                   {lNumber ?? "CAST(NULL AS int)"} AS bucket_number,
                   SUM(CASE WHEN s.amount < 0 THEN -ABS(ISNULL(s.quantity, 1)) ELSE ISNULL(s.quantity, 1) END) AS qty,
                   SUM(s.amount) AS incl,
                   SUM({ExclExpression.Replace("amount", "s.amount").Replace("vat", "s.vat")}) AS excl,
                   COUNT(*) AS cnt,
                   MIN(s.vat) AS vat_min, MAX(s.vat) AS vat_max
            FROM Member.STMEMBERPOS s
            WHERE {LineFilterFor("s.")}" + (aRevenueId != null ? " AND ISNULL(s.revenue_id, 0) = @revenue_id" : string.Empty) + (string.IsNullOrWhiteSpace(aItemSearch) ? string.Empty : " AND s.item_name LIKE @item_search ESCAPE '\\'") + (string.IsNullOrWhiteSpace(aSellerSearch) ? string.Empty : " AND s.created_by LIKE @seller_search ESCAPE '\\'") + $@"
            GROUP BY {string.Join(", ", lGroupBy)}";

            var lParams = new List<(string, object)>();
            if (aRevenueId != null)
            {
                lParams.Add(("@revenue_id", aRevenueId.Value));
            }
            if (!string.IsNullOrWhiteSpace(aItemSearch))
            {
                lParams.Add(("@item_search", ContainsPattern(aItemSearch!)));
            }
            if (!string.IsNullOrWhiteSpace(aSellerSearch))
            {
                lParams.Add(("@seller_search", ContainsPattern(aSellerSearch!)));
            }
            // Only the parameters the query text refers to are added.
            using var lTable = this.Fill(lQuery, mFrom, mTo, null, lParams.ToArray());
            var lResult = new List<RevenueItemSale>();
            foreach (DataRow lRow in lTable.Rows)
            {
                int lRevenueMin = Convert.ToInt32(lRow["revenue_min"]);
                // One group id when minimum and maximum agree, else -1; a row with -1 gets an
                // empty group name.
                int lRevenueId = lRevenueMin == Convert.ToInt32(lRow["revenue_max"]) ? lRevenueMin : -1;
                decimal? lVatMin = lRow["vat_min"] is DBNull ? null : Convert.ToDecimal(lRow["vat_min"]);
                decimal? lVatMax = lRow["vat_max"] is DBNull ? null : Convert.ToDecimal(lRow["vat_max"]);
                // VatRate is set only when all lines share one main rate; mixed rates leave it
                // null.
                lResult.Add(new RevenueItemSale()
                {
                    ItemId = Convert.ToInt32(lRow["item_id"]),
                    Name = lRow["item_name"] is DBNull ? string.Empty : Convert.ToString(lRow["item_name"])!,
                    Seller = lRow["seller"] is DBNull ? string.Empty : Convert.ToString(lRow["seller"])!,
                    BucketDate = lRow["bucket_date"] is DBNull ? null : Convert.ToDateTime(lRow["bucket_date"]),
                    BucketNumber = lRow["bucket_number"] is DBNull ? null : Convert.ToInt32(lRow["bucket_number"]),
                    RevenueId = lRevenueId,
                    RevenueName = lRevenueId >= 0 ? (this.ConnectedUser.RevenueGroups.FindById(lRevenueId)?.Description ?? string.Empty) : string.Empty,
                    Quantity = lRow["qty"] is DBNull ? 0 : Convert.ToInt32(lRow["qty"]),
                    Incl = lRow["incl"] is DBNull ? decimal.Zero : RoundMoney(Convert.ToDecimal(lRow["incl"])),
                    Excl = lRow["excl"] is DBNull ? decimal.Zero : RoundMoney(Convert.ToDecimal(lRow["excl"])),
                    Lines = Convert.ToInt32(lRow["cnt"]),
                    VatRate = lVatMin == lVatMax ? lVatMin : null,
                });
            }
            return lResult;
        }

        /// <summary>Wraps a text for a LIKE match with "contains" on both sides</summary>
        private static string ContainsPattern(string aText)
        {
            // Backslashes are escaped first, so the backslashes added before %, _ and [ are not
            // doubled. Example: ' 50%_off ' becomes '%50\%\_off%'.
            string lText = aText.Trim().Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace("[", "\\[");
            return "%" + lText + "%";
        }

        /// <summary>All active membership types, for selecting one on the membership types page</summary>
        public List<RevenueMembershipTypeOption> GetMembershipTypeOptions()
        {
            var lResult = new List<RevenueMembershipTypeOption>();
            // Fill binds the period and club, which this query does not use.
            using var lTable = this.Fill("SELECT sub_id, description, sub_type FROM Member.STSUB WHERE active = 1 ORDER BY description", mFrom, mTo);
            foreach (DataRow lRow in lTable.Rows)
            {
                lResult.Add(new RevenueMembershipTypeOption()
                {
                    Id = Convert.ToInt32(lRow["sub_id"]),
                    Description = lRow["description"] is DBNull ? string.Empty : Convert.ToString(lRow["description"])!,
                    SubType = lRow["sub_type"] is DBNull ? 0 : Convert.ToInt32(lRow["sub_type"]),
                });
            }
            return lResult;
        }

        /// <summary>Assigns a membership type to an article (null clears it)</summary>
        public void SaveArticleMembershipType(int aItemId, int? aSubId)
        {
            using var lConnection = new SqlConnection(this.ConnectedUser.ConnectionString);
            using var lCommand = new SqlCommand("UPDATE Pos.STPOSITEM SET membership_sub_id = @sub WHERE item_id = @item", lConnection);
            // An id of 0 or less is stored as NULL, the same as a missing id.
            lCommand.Parameters.AddWithValue("@sub", aSubId != null && aSubId.Value > 0 ? (object)aSubId.Value : DBNull.Value);
            lCommand.Parameters.AddWithValue("@item", aItemId);
            lConnection.Open();
            lCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Maps rows to sale lines for several queries with different column sets. invoiced_via,
        /// revenue_id and revenue_name are read only when present; every other column must be in
        /// each query.
        /// </summary>
        private static List<RevenueSaleLine> ReadSaleLines(DataTable aTable)
        {
            var lResult = new List<RevenueSaleLine>();
            foreach (DataRow lRow in aTable.Rows)
            {
                lResult.Add(new RevenueSaleLine()
                {
                    Id = Convert.ToInt32(lRow["pos_sequence_id"]),
                    CreatedOn = Convert.ToDateTime(lRow["created_on"]),
                    MemberName = lRow["full_name"] is DBNull ? string.Empty : Convert.ToString(lRow["full_name"])!,
                    ItemName = lRow["item_name"] is DBNull ? string.Empty : Convert.ToString(lRow["item_name"])!,
                    Amount = lRow["amount"] is DBNull ? 0 : Convert.ToDecimal(lRow["amount"]),
                    PayId = lRow["pay_id"] is DBNull ? 0 : Convert.ToInt32(lRow["pay_id"]),
                    PayName = lRow["pay_name"] is DBNull ? string.Empty : Convert.ToString(lRow["pay_name"])!,
                    InvoiceId = lRow["invoice_id"] is DBNull ? (int?)null : Convert.ToInt32(lRow["invoice_id"]),
                    InvoicedVia = aTable.Columns.Contains("invoiced_via") && !(lRow["invoiced_via"] is DBNull) ? Convert.ToString(lRow["invoiced_via"])! : string.Empty,
                    RevenueId = aTable.Columns.Contains("revenue_id") && !(lRow["revenue_id"] is DBNull) ? Convert.ToInt32(lRow["revenue_id"]) : 0,
                    RevenueName = aTable.Columns.Contains("revenue_name") && !(lRow["revenue_name"] is DBNull) ? Convert.ToString(lRow["revenue_name"])! : string.Empty,
                });
            }
            return lResult;
        }

        /// <summary>Revenue lines of the selected clubs inside the period</summary>
        private string LineFilter => LineFilterFor(string.Empty);

        /// <summary>
        /// A line counts as invoiced when it has an invoice itself, or when the subscription payment
        /// (mp) or the member set (ms) it belongs to has one.
        /// </summary>
        private static string InvoicedJoinsFor(string aAlias)
        {
            // The aliases mp and ms are fixed, so InvoicedFlagFor works only in a query that also
            // contains these joins. aAlias is a prefix such as 's.' or empty.
            return @"LEFT JOIN Member.STMEMBERPAY mp ON mp.pay_sequence = " + aAlias + @"sub_pay_sequence
            LEFT JOIN Member.STMEMBERSET ms ON ms.set_sequence_no = " + aAlias + @"set_sequence_no";
        }

        private static string InvoicedFlagFor(string aAlias)
        {
            // Any one of the three invoice ids makes the line invoiced.
            return "(" + aAlias + "invoice_id IS NOT NULL OR mp.invoice_id IS NOT NULL OR ms.invoice_id IS NOT NULL)";
        }

        private string LineFilterFor(string aAlias)
        {
            return $@"CONVERT(date, {aAlias}created_on) BETWEEN @d1 AND @d2
                AND {aAlias}revenue = 1
                AND {OwnerFilterFor(aAlias + "owner_id")}";
        }

        private List<RevenueVatLine> QueryVatLines(DateTime aFrom, DateTime aTo)
        {
            // UNION ALL keeps each part as its own row. Every line gives its main-rate remainder,
            // plus one row for vat2 and one for vat3 when set. Example: amount 230 with 109 at
            // vat2 gives 121 under vat and 109 under vat2.
            var lQuery = $@"
            SELECT rate, SUM(incl) AS incl
            FROM (
                SELECT vat AS rate,
                       amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END
                              - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END AS incl
                FROM Member.STMEMBERPOS
                WHERE {LineFilter}
                UNION ALL
                SELECT vat2, ISNULL(amount2, 0)
                FROM Member.STMEMBERPOS
                WHERE {LineFilter} AND vat2 IS NOT NULL
                UNION ALL
                SELECT vat3, ISNULL(amount3, 0)
                FROM Member.STMEMBERPOS
                WHERE {LineFilter} AND vat3 IS NOT NULL
            ) p
            GROUP BY rate";

            var lLines = new List<RevenueVatLine>();
            using var lTable = this.Fill(lQuery, aFrom, aTo);
            foreach (DataRow lRow in lTable.Rows)
            {
                // A NULL rate is read as 0%. The exclusive part is left unrounded so Build can sum
                // before rounding; 121 at 21 gives 100.
                decimal lRate = lRow["rate"] is DBNull ? decimal.Zero : Convert.ToDecimal(lRow["rate"]);
                decimal lIncl = lRow["incl"] is DBNull ? decimal.Zero : Convert.ToDecimal(lRow["incl"]);
                lLines.Add(new RevenueVatLine()
                {
                    Rate = lRate,
                    Incl = lIncl,
                    Excl = lRate == decimal.Zero ? lIncl : (100 * lIncl) / (100 + lRate),
                });
            }
            return lLines;
        }

        /// <summary>Amounts without a tax rate (0%) are booked on a separate line</summary>
        private static void AddZeroRateAmount(List<RevenueVatLine> aLines, decimal aAmount)
        {
            // Adds to the existing 0% line if there is one, else appends a new one; at 0% excl
            // equals incl.
            var lLine = aLines.FirstOrDefault(x => x.Rate == decimal.Zero);
            if (lLine == null)
            {
                lLine = new RevenueVatLine() { Rate = decimal.Zero };
                aLines.Add(lLine);
            }
            lLine.Incl += aAmount;
            lLine.Excl += aAmount;
        }

        private Dictionary<int, RevenueGroupLine> QueryGroups(DateTime aFrom, DateTime aTo)
        {
            // Gives the total per group and the invoiced part of that total. The result is grouped
            // by id and description, so a NULL id and id 0 can come back as separate rows; both
            // map to key 0 and are summed below.
            var lQuery = $@"
            SELECT revenue_id, description, SUM(total) AS total, SUM(invoiced) AS invoiced
            FROM (
                SELECT s.revenue_id, g.description, s.amount AS total,
                       CASE WHEN {InvoicedFlagFor("s.")} THEN s.amount ELSE 0 END AS invoiced
                FROM Member.STMEMBERPOS s
                LEFT JOIN Pos.STREVENUE g ON g.revenue_id = s.revenue_id
                {InvoicedJoinsFor("s.")}
                WHERE {LineFilterFor("s.")}
            ) x
            GROUP BY revenue_id, description";

            var lGroups = new Dictionary<int, RevenueGroupLine>();
            using var lTable = this.Fill(lQuery, aFrom, aTo);
            foreach (DataRow lRow in lTable.Rows)
            {
                // NULL and zero totals are skipped, so groups that net to zero do not appear.
                if (lRow["total"] is DBNull)
                {
                    continue;
                }
                var lTotal = Convert.ToDecimal(lRow["total"]);
                if (lTotal == decimal.Zero)
                {
                    continue;
                }
                int lRevenueId = lRow["revenue_id"] is DBNull ? 0 : Convert.ToInt32(lRow["revenue_id"]);
                RevenueGroup? lGroup = this.ConnectedUser.RevenueGroups.FindById(lRevenueId);
                var lDescription = lGroup != null ? lGroup.Description : lRow["description"] is DBNull ? string.Format("#{0}", lRevenueId) : Convert.ToString(lRow["description"])!;
                var lInvoiced = lRow["invoiced"] is DBNull ? decimal.Zero : Convert.ToDecimal(lRow["invoiced"]);
                if (lGroups.TryGetValue(lRevenueId, out var lLine))
                {
                    lLine.Total += lTotal;
                    lLine.Invoiced += lInvoiced;
                }
                else
                {
                    lGroups[lRevenueId] = new RevenueGroupLine() { Id = lRevenueId, Description = lDescription, Total = lTotal, Invoiced = lInvoiced };
                }
            }
            return lGroups;
        }

        /// <summary>
        /// Adds the credit loaded in the period with a revenue payment method to the revenue group set
        /// in the parameter pos_revenue_credit. Returns 0 when the parameter is not set, the group no
        /// longer exists or nothing was loaded in the period.
        /// </summary>
        private decimal AddCreditRevenue(Dictionary<int, RevenueGroupLine> aGroups, DateTime aFrom, DateTime aTo)
        {
            // The group id comes from the pos_revenue_credit parameter. A non-numeric value, or a
            // group not among the cached revenue groups, means no credit revenue.
            if (!int.TryParse(this.GetParameterValue("pos_revenue_credit", 0), out int lRevenueId))
            {
                return decimal.Zero;
            }
            RevenueGroup? lGroup = this.ConnectedUser.RevenueGroups.FindById(lRevenueId);
            if (lGroup == null)
            {
                return decimal.Zero;
            }
            // Credit mutations of the period made with a payment method flagged as revenue, for
            // the selected clubs.
            var lQuery = $@"
            SELECT ISNULL(SUM(amount), 0) AS total
            FROM Member.STMEMBERCREDIT
            WHERE CONVERT(date, created_on) BETWEEN @d1 AND @d2
              AND pay_id IN (SELECT pay_id FROM General.STPAY WHERE is_revenue = 1)
              AND {OwnerFilter}";
            decimal lTotal;
            using (var lTable = this.Fill(lQuery, aFrom, aTo))
            {
                lTotal = lTable.Rows.Count > 0 ? Convert.ToDecimal(lTable.Rows[0]["total"]) : decimal.Zero;
            }
            if (lTotal == decimal.Zero)
            {
                return decimal.Zero;
            }
            // The amount is added to the group's total only, not to its invoiced part. The
            // unrounded value is returned so Build can add it to the 0% line.
            if (aGroups.TryGetValue(lRevenueId, out var lLine))
            {
                lLine.Total += lTotal;
            }
            else
            {
                aGroups[lRevenueId] = new RevenueGroupLine() { Id = lRevenueId, Description = lGroup.Description, Total = lTotal };
            }
            return lTotal;
        }

        private List<RevenuePayLine> QueryPayLines(DateTime aFrom, DateTime aTo)
        {
            // A set credit_sequence_no means paid with credit and becomes -2; no method becomes 0.
            // The join supplies the stored description for methods not in the cache.
            var lQuery = $@"
            SELECT x.pay_id, p.description, SUM(x.amount) AS total, COUNT(*) AS cnt
            FROM (
                SELECT CASE WHEN credit_sequence_no IS NOT NULL THEN -2 ELSE ISNULL(pay_id, 0) END AS pay_id, amount
                FROM Member.STMEMBERPOS
                WHERE {LineFilter}
            ) x
            LEFT JOIN General.STPAY p ON p.pay_id = x.pay_id
            GROUP BY x.pay_id, p.description";

            var lPayLines = new List<RevenuePayLine>();
            using var lTable = this.Fill(lQuery, aFrom, aTo);
            foreach (DataRow lRow in lTable.Rows)
            {
                var lLine = this.PayLineOf(lRow);
                if (lLine != null)
                {
                    lPayLines.Add(lLine);
                }
            }
            // Largest first; zero totals were already dropped by PayLineOf.
            return lPayLines.OrderByDescending(x => x.Total).ToList();
        }

        /// <summary>Turns a row of pay_id/total/cnt into a payment method line, null when the amount is zero</summary>
        private RevenuePayLine? PayLineOf(DataRow aRow)
        {
            // Shared by QueryPayLines and GetDailyStatement, which both pass rows with pay_id,
            // description, total and cnt.
            int lPayId = Convert.ToInt32(aRow["pay_id"]);
            var lTotal = aRow["total"] is DBNull ? decimal.Zero : Convert.ToDecimal(aRow["total"]);
            if (lTotal == decimal.Zero)
            {
                return null;
            }
            // IsRevenue starts true, so credit, no-method and unknown-method lines count as
            // revenue; a known method takes its own flags.
            var lLine = new RevenuePayLine()
            {
                PayId = lPayId,
                Total = RoundMoney(lTotal),
                Count = Convert.ToInt32(aRow["cnt"]),
                IsRevenue = true,
            };
            if (lPayId == -2)
            {
                lLine.Description = this.Translate("lblPaidWithCredit");
            }
            else if (lPayId <= 0)
            {
                lLine.Description = this.Translate("lblNoPaymethod");
            }
            else
            {
                PayMethod? lPayMethod;
                lock (this.ConnectedUser.PayMethods)
                {
                    lPayMethod = this.ConnectedUser.PayMethods.FirstOrDefault(x => x.Id == lPayId);
                }
                if (lPayMethod != null)
                {
                    lLine.Description = lPayMethod.Description;
                    lLine.ImageHash = lPayMethod.HasImage ? lPayMethod.ImageHash : string.Empty;
                    lLine.IsRevenue = lPayMethod.IsRevenue;
                    lLine.IsCoupon = lPayMethod.IsCoupon;
                    lLine.OpensDrawer = lPayMethod.OpenDrawer;
                }
                else
                {
                    lLine.Description = aRow["description"] is DBNull ? string.Format("#{0}", lPayId) : Convert.ToString(aRow["description"])!;
                }
            }
            return lLine;
        }

        private RevenueCashBlock QueryCash(DateTime aFrom, DateTime aTo)
        {
            // Money movements of the period split by sign, with money out kept negative; one row
            // always comes back.
            var lQuery = $@"
            SELECT ISNULL(SUM(CASE WHEN amount > 0 THEN amount END), 0) AS money_in,
                   ISNULL(SUM(CASE WHEN amount < 0 THEN amount END), 0) AS money_out,
                   COUNT(*) AS cnt
            FROM Pos.STMONEY
            WHERE CONVERT(date, created_on) BETWEEN @d1 AND @d2
              AND {OwnerFilter}";

            using var lTable = this.Fill(lQuery, aFrom, aTo);
            var lResult = new RevenueCashBlock();
            if (lTable.Rows.Count > 0)
            {
                var lRow = lTable.Rows[0];
                lResult.In = RoundMoney(Convert.ToDecimal(lRow["money_in"]));
                lResult.Out = RoundMoney(Convert.ToDecimal(lRow["money_out"]));
                lResult.Count = Convert.ToInt32(lRow["cnt"]);
            }
            return lResult;
        }

        /// <summary>
        /// Cash received in the period (payment methods that open the drawer) and money in/out against
        /// the start and end balances of the registers, per register and per day. Only for a single
        /// club; null otherwise.
        /// </summary>
        private RevenueBalanceBlock? QueryBalance(List<RevenuePayLine> aPayLines, RevenueCashBlock aCash)
        {
            // Register balances are kept per club, so without a single club there is nothing to
            // show.
            if (mOwnerId <= 0)
            {
                return null;
            }
            // Cash received is the total of the payment lines whose method opens the drawer.
            var lResult = new RevenueBalanceBlock()
            {
                CashReceived = RoundMoney(aPayLines.Where(x => x.OpensDrawer).Sum(x => x.Total)),
                Mutations = aCash.Net,
            };

            // Selects sessions that started in the period, or closed in it with an end amount; an
            // open session's end date is its start date. The upper bound is the start of the day
            // after @d2, so the whole last day counts.
            var lQuery = @"
            SELECT pos_point_id, start_amount, end_amount, start_date, ISNULL(end_date, start_date) AS end_date
            FROM Pos.STBALANCE
            WHERE owner_id = @owner_id
              AND ((start_date >= @d1 AND start_date < DATEADD(day, 1, @d2))
                OR (end_amount IS NOT NULL AND ISNULL(end_date, start_date) >= @d1 AND ISNULL(end_date, start_date) < DATEADD(day, 1, @d2)))
            ORDER BY start_date";

            using var lTable = this.Fill(lQuery, mFrom, mTo);
            // Start and end per register over the whole period.
            lResult.Registers = RegistersIn(lTable, mFrom, mTo);

            // Cash received and money in/out per day and register, needed for several registers
            // or a period of more than one day
            bool lPerRegister = lResult.Registers.Count > 1;
            // Per-day figures are only needed when the period has more than one day and at least
            // one register.
            bool lHasDays = mTo > mFrom && lResult.Registers.Count > 0;
            var lReceived = new List<(DateTime Day, int Register, decimal Amount)>();
            var lMutations = new List<(DateTime Day, int Register, decimal Amount)>();
            if (lPerRegister || lHasDays)
            {
                // Lines of the period not paid with credit, per day, register and method. Only
                // methods that open the drawer are kept, judged by the same payment lines as
                // CashReceived.
                var lOpensDrawerIds = new HashSet<int>(aPayLines.Where(x => x.OpensDrawer).Select(x => x.PayId));
                var lReceivedQuery = $@"
                SELECT CONVERT(date, created_on) AS d, ISNULL(pos_point_id, 0) AS pos_point_id, ISNULL(pay_id, 0) AS pay_id, SUM(amount) AS total
                FROM Member.STMEMBERPOS
                WHERE {LineFilter}
                  AND credit_sequence_no IS NULL
                GROUP BY CONVERT(date, created_on), ISNULL(pos_point_id, 0), ISNULL(pay_id, 0)";
                using (var lPays = this.Fill(lReceivedQuery, mFrom, mTo))
                {
                    foreach (DataRow lRow in lPays.Rows)
                    {
                        if (!(lRow["total"] is DBNull) && lOpensDrawerIds.Contains(Convert.ToInt32(lRow["pay_id"])))
                        {
                            lReceived.Add((Convert.ToDateTime(lRow["d"]).Date, Convert.ToInt32(lRow["pos_point_id"]), Convert.ToDecimal(lRow["total"])));
                        }
                    }
                }

                // Money in and out per day and register.
                var lMutationsQuery = $@"
                SELECT CONVERT(date, created_on) AS d, pos_point_id, ISNULL(SUM(amount), 0) AS total
                FROM Pos.STMONEY
                WHERE CONVERT(date, created_on) BETWEEN @d1 AND @d2
                  AND {OwnerFilter}
                GROUP BY CONVERT(date, created_on), pos_point_id";
                using var lValues = this.Fill(lMutationsQuery, mFrom, mTo);
                foreach (DataRow lRow in lValues.Rows)
                {
                    lMutations.Add((Convert.ToDateTime(lRow["d"]).Date, Convert.ToInt32(lRow["pos_point_id"]), Convert.ToDecimal(lRow["total"])));
                }
            }
            // With one register, the period totals belong to it entirely. With several, each
            // register gets its own sum, and what is on no listed register, such as lines with
            // register 0, goes to the outside amounts.
            if (lResult.Registers.Count == 1)
            {
                lResult.Registers[0].CashReceived = lResult.CashReceived;
                lResult.Registers[0].Mutations = lResult.Mutations;
            }
            else if (lPerRegister)
            {
                foreach (var lRegister in lResult.Registers)
                {
                    lRegister.CashReceived = RoundMoney(lReceived.Where(x => x.Register == lRegister.PosPointId).Sum(x => x.Amount));
                    lRegister.Mutations = RoundMoney(lMutations.Where(x => x.Register == lRegister.PosPointId).Sum(x => x.Amount));
                }
                // Example: 500.00 received in total, with 300.00 and 150.00 on two registers,
                // leaves 50.00 outside.
                lResult.CashOutsideRegisters = RoundMoney(lResult.CashReceived - lResult.Registers.Sum(x => x.CashReceived));
                lResult.MutationsOutsideRegisters = RoundMoney(lResult.Mutations - lResult.Registers.Sum(x => x.Mutations));
            }

            // Balance per register per day of the period
            if (lHasDays)
            {
                // Each day re-reads the loaded balance rows for that day alone, so a register
                // appears only on days it opened or closed.
                for (var lDay = mFrom; lDay <= mTo; lDay = lDay.AddDays(1))
                {
                    var lDayBalance = new RevenueBalanceDay()
                    {
                        Date = lDay,
                        Registers = RegistersIn(lTable, lDay, lDay),
                    };
                    decimal lCashReceivedDay = lReceived.Where(x => x.Day == lDay).Sum(x => x.Amount);
                    decimal lMoneyMutationsDay = lMutations.Where(x => x.Day == lDay).Sum(x => x.Amount);
                    foreach (var lRegister in lDayBalance.Registers)
                    {
                        // lPerRegister is false only when the period has at most one register, so
                        // a day has at most one too, and that register takes all of the day's
                        // amounts.
                        lRegister.CashReceived = RoundMoney(lPerRegister ? lReceived.Where(x => x.Day == lDay && x.Register == lRegister.PosPointId).Sum(x => x.Amount) : lCashReceivedDay);
                        lRegister.Mutations = RoundMoney(lPerRegister ? lMutations.Where(x => x.Day == lDay && x.Register == lRegister.PosPointId).Sum(x => x.Amount) : lMoneyMutationsDay);
                    }
                    if (lPerRegister)
                    {
                        lDayBalance.CashOutsideRegisters = RoundMoney(lCashReceivedDay - lDayBalance.Registers.Sum(x => x.CashReceived));
                        lDayBalance.MutationsOutsideRegisters = RoundMoney(lMoneyMutationsDay - lDayBalance.Registers.Sum(x => x.Mutations));
                    }
                    // Days without registers or outside amounts are left out.
                    if (lDayBalance.Registers.Count > 0 || lDayBalance.HasOutsideRegisters)
                    {
                        lResult.Days.Add(lDayBalance);
                    }
                }
            }

            // Start is the sum over registers with a start amount, and StartDate the earliest of
            // them; End likewise, with the latest date.
            if (lResult.Registers.Any(x => x.StartDate != null))
            {
                lResult.Start = RoundMoney(lResult.Registers.Sum(x => x.Start ?? 0));
                lResult.StartDate = lResult.Registers.Where(x => x.StartDate != null).Min(x => x.StartDate);
            }
            if (lResult.Registers.Any(x => x.End != null))
            {
                lResult.End = RoundMoney(lResult.Registers.Sum(x => x.End ?? 0));
                lResult.EndDate = lResult.Registers.Where(x => x.EndDate != null).Max(x => x.EndDate);
            }

            return lResult;
        }

        /// <summary>
        /// Per register the balance over the given days: the earliest opening amount and the latest
        /// closing amount.
        /// </summary>
        private List<RevenueRegisterBalance> RegistersIn(DataTable aBalances, DateTime aFrom, DateTime aTo)
        {
            // Works on the rows QueryBalance already loaded, so each day of the per-day loop
            // reuses them without a new query.
            var lRegisters = new List<RevenueRegisterBalance>();
            // The edges of the period are whole days
            var lFrom = aFrom.Date;
            // Exclusive upper bound: the start of the day after aTo.
            var lTo = aTo.Date.AddDays(1);
            foreach (DataRow lRow in aBalances.Rows)
            {
                var lStartDate = Convert.ToDateTime(lRow["start_date"]);
                var lEndDate = Convert.ToDateTime(lRow["end_date"]);
                // A session counts if it closed within the window with an end amount, or started
                // within it.
                bool lClosedIn = !(lRow["end_amount"] is DBNull) && lEndDate >= lFrom && lEndDate < lTo;
                if (!lClosedIn && (lStartDate < lFrom || lStartDate >= lTo))
                {
                    continue;
                }
                int lPosPointId = Convert.ToInt32(lRow["pos_point_id"]);
                var lRegister = lRegisters.FirstOrDefault(x => x.PosPointId == lPosPointId);
                if (lRegister == null)
                {
                    lRegister = new RevenueRegisterBalance()
                    {
                        PosPointId = lPosPointId,
                        Name = this.ConnectedUser.PosPoints.FindById(lPosPointId)?.Description ?? string.Format("#{0}", lPosPointId),
                    };
                    lRegisters.Add(lRegister);
                }
                // The first row with a start amount sets the start, and rows come ordered by
                // start_date, so it is the earliest. Example: a session from 100.00 to 350.00 on
                // day 1, then one from 350.00 to 420.00 on day 2, gives 100.00 and 420.00 over
                // both days.
                if (lRegister.StartDate == null && !(lRow["start_amount"] is DBNull))
                {
                    lRegister.Start = RoundMoney(Convert.ToDecimal(lRow["start_amount"]));
                    lRegister.StartDate = lStartDate;
                }
                // The latest closing wins; on equal end dates the later row wins.
                if (lClosedIn && (lRegister.EndDate == null || lEndDate >= lRegister.EndDate))
                {
                    lRegister.End = RoundMoney(Convert.ToDecimal(lRow["end_amount"]));
                    lRegister.EndDate = lEndDate;
                }
            }
            // Sorted by register id so the order is stable.
            return lRegisters.OrderBy(x => x.PosPointId).ToList();
        }

        /// <summary>
        /// The register balances per day, for the per-day export of the cash tab. Only for a single
        /// club and a period of more than one day.
        /// </summary>
        public List<RevenueBalanceDay> GetRegisterDays()
        {
            // A single-day period has no per-day breakdown.
            if (mOwnerId <= 0 || mTo <= mFrom)
            {
                return new List<RevenueBalanceDay>();
            }
            var lPayLines = this.QueryPayLines(mFrom, mTo);
            // QueryBalance returns null only without a single club, which the check above already
            // excludes.
            return this.QueryBalance(lPayLines, this.QueryCash(mFrom, mTo))?.Days ?? new List<RevenueBalanceDay>();
        }

        /// <summary>
        /// Revenue by day and payment method for the statement print, with the money in and out and
        /// the register balances. Days without any figures are left out of the print.
        /// </summary>
        public List<RevenueStatementDay> GetDailyStatement()
        {
            var lDays = new SortedDictionary<DateTime, RevenueStatementDay>();
            // Gets or creates the entry for a date; the sorted dictionary keeps the days in date
            // order.
            RevenueStatementDay DayOf(DateTime aDay)
            {
                if (!lDays.TryGetValue(aDay.Date, out var lResult))
                {
                    lDays[aDay.Date] = lResult = new RevenueStatementDay() { Date = aDay.Date };
                }
                return lResult;
            }

            // Revenue of the period per day and payment method
            var lPerDayQuery = $@"
            SELECT x.d, x.pay_id, p.description, SUM(x.amount) AS total, COUNT(*) AS cnt
            FROM (
                SELECT CONVERT(date, created_on) AS d,
                       CASE WHEN credit_sequence_no IS NOT NULL THEN -2 ELSE ISNULL(pay_id, 0) END AS pay_id, amount
                FROM Member.STMEMBERPOS
                WHERE {LineFilter}
            ) x
            LEFT JOIN General.STPAY p ON p.pay_id = x.pay_id
            GROUP BY x.d, x.pay_id, p.description";
            // Revenue lines per day and payment method; PayLineOf drops zero totals.
            using (var lPerDay = this.Fill(lPerDayQuery, mFrom, mTo))
            {
                foreach (DataRow lRow in lPerDay.Rows)
                {
                    var lLine = this.PayLineOf(lRow);
                    if (lLine != null)
                    {
                        DayOf(Convert.ToDateTime(lRow["d"])).PayLines.Add(lLine);
                    }
                }
            }

            // Lines that are not revenue but were paid with a payment method (pay_id > 0): they
            // explain why the sales total and the drawer differ. Lines paid with credit stay out of it.
            var lNonRevenueQuery = $@"
            SELECT CONVERT(date, s.created_on) AS d, s.pay_id, p.description, SUM(s.amount) AS total, COUNT(*) AS cnt
            FROM Member.STMEMBERPOS s
            LEFT JOIN General.STPAY p ON p.pay_id = s.pay_id
            WHERE CONVERT(date, s.created_on) BETWEEN @d1 AND @d2
              AND s.revenue = 0
              AND s.pay_id > 0
              AND s.credit_sequence_no IS NULL
              AND {OwnerFilterFor("s.owner_id")}
            GROUP BY CONVERT(date, s.created_on), s.pay_id, p.description";
            // Non-revenue lines with a payment method; a day only gets these when it has any.
            using (var lTable = this.Fill(lNonRevenueQuery, mFrom, mTo))
            {
                foreach (DataRow lRow in lTable.Rows)
                {
                    var lLine = this.PayLineOf(lRow);
                    if (lLine != null)
                    {
                        DayOf(Convert.ToDateTime(lRow["d"])).NonRevenuePayLines.Add(lLine);
                    }
                }
            }

            // Money in and out per day; a day with only money movements still gets an entry.
            var lMoneyQuery = $@"
            SELECT CONVERT(date, created_on) AS d,
                   ISNULL(SUM(CASE WHEN amount > 0 THEN amount END), 0) AS money_in,
                   ISNULL(SUM(CASE WHEN amount < 0 THEN amount END), 0) AS money_out
            FROM Pos.STMONEY
            WHERE CONVERT(date, created_on) BETWEEN @d1 AND @d2
              AND {OwnerFilter}
            GROUP BY CONVERT(date, created_on)";
            using (var lMoney = this.Fill(lMoneyQuery, mFrom, mTo))
            {
                foreach (DataRow lRow in lMoney.Rows)
                {
                    var lDay = DayOf(Convert.ToDateTime(lRow["d"]));
                    lDay.MoneyIn = RoundMoney(Convert.ToDecimal(lRow["money_in"]));
                    lDay.MoneyOut = RoundMoney(Convert.ToDecimal(lRow["money_out"]));
                }
            }

            // Balance per register per day, only with one club selected
            if (mOwnerId > 0)
            {
                // Runs the payment, cash and balance queries again for the whole period.
                var lBalance = this.QueryBalance(this.QueryPayLines(mFrom, mTo), this.QueryCash(mFrom, mTo));
                List<RevenueBalanceDay> lBalanceDays;
                if (lBalance == null)
                {
                    lBalanceDays = new List<RevenueBalanceDay>();
                }
                else if (mTo > mFrom)
                {
                    lBalanceDays = lBalance.Days;
                }
                else
                {
                    // For a single day QueryBalance builds no days, so one day is made from the
                    // period registers; outside amounts are taken only when PerRegister is set.
                    lBalanceDays = new List<RevenueBalanceDay>()
                    {
                        new RevenueBalanceDay()
                        {
                            Date = mFrom,
                            Registers = lBalance.Registers,
                            CashOutsideRegisters = lBalance.PerRegister ? lBalance.CashOutsideRegisters : decimal.Zero,
                            MutationsOutsideRegisters = lBalance.PerRegister ? lBalance.MutationsOutsideRegisters : decimal.Zero,
                        },
                    };
                }
                // Register figures are attached only to days with registers or outside amounts;
                // this can add a day that had no sales.
                foreach (var lDayBalance in lBalanceDays.Where(x => x.Registers.Count > 0 || x.HasOutsideRegisters))
                {
                    DayOf(lDayBalance.Date).Registers = lDayBalance;
                }
            }

            foreach (var lDay in lDays.Values)
            {
                lDay.PayLines = lDay.PayLines.OrderByDescending(x => x.Total).ToList();
                lDay.NonRevenuePayLines = lDay.NonRevenuePayLines.OrderByDescending(x => x.Total).ToList();
                // The day total counts revenue lines only; non-revenue lines and money movements
                // stay out of it.
                lDay.Total = RoundMoney(lDay.PayLines.Sum(x => x.Total));
            }
            return lDays.Values.ToList();
        }

        private List<RevenueSeriesPoint> QuerySeries(decimal aCurrentIncl, decimal aCurrentExcl)
        {
            // The year view gives 4 buckets, the quarter view 8, and any other view 12 months.
            int lBuckets = mView == RevenueSeriesView.Year ? 4 : mView == RevenueSeriesView.Quarter ? 8 : 12;
            var lSeries = new List<RevenueSeriesPoint>();
            // Buckets are built backwards from the day before the period: each starts on the first
            // day of its month, quarter or year, and the next one ends the day before. Example: in
            // month view with a period starting on the 10th, the newest bucket is days 1 to 9 of
            // that month, followed by the 11 whole months before it.
            var lEnd = mFrom.AddDays(-1);
            for (int lI = 0; lI < lBuckets; lI++)
            {
                var lStart = BucketStart(lEnd);
                // Inserting at the front keeps the list oldest first.
                lSeries.Insert(0, new RevenueSeriesPoint() { From = lStart, To = lEnd });
                lEnd = lStart.AddDays(-1);
            }

            if (lSeries.Count > 0)
            {
                var lQuery = $@"
                SELECT YEAR(created_on) AS y, MONTH(created_on) AS m, SUM(amount) AS incl,
                       SUM({ExclExpression}) AS excl
                FROM Member.STMEMBERPOS
                WHERE {LineFilter}
                GROUP BY YEAR(created_on), MONTH(created_on)";

                // One monthly query covers the whole span. The first day of every month falls in
                // exactly one bucket, since each bucket starts on the first day of a month.
                using var lTable = this.Fill(lQuery, lSeries[0].From, lSeries[lSeries.Count - 1].To);
                foreach (DataRow lRow in lTable.Rows)
                {
                    var lMonth = new DateTime(Convert.ToInt32(lRow["y"]), Convert.ToInt32(lRow["m"]), 1);
                    var lPoint = lSeries.FirstOrDefault(x => lMonth >= x.From && lMonth <= x.To);
                    if (lPoint == null)
                    {
                        continue;
                    }
                    if (!(lRow["incl"] is DBNull))
                    {
                        lPoint.Incl += Convert.ToDecimal(lRow["incl"]);
                    }
                    if (!(lRow["excl"] is DBNull))
                    {
                        lPoint.Excl += Convert.ToDecimal(lRow["excl"]);
                    }
                }
                foreach (var lPoint in lSeries)
                {
                    lPoint.Incl = RoundMoney(lPoint.Incl);
                    lPoint.Excl = RoundMoney(lPoint.Excl);
                }
            }

            // The current period is appended last with Build's totals rather than queried again.
            lSeries.Add(new RevenueSeriesPoint()
            {
                From = mFrom,
                To = mTo,
                Incl = aCurrentIncl,
                Excl = aCurrentExcl,
                Current = true,
            });
            return lSeries;
        }

        /// <summary>First day of the bucket that a given end date belongs to</summary>
        private DateTime BucketStart(DateTime aEnd)
        {
            switch (mView)
            {
                case RevenueSeriesView.Quarter:
                    // Quarter start: month 8 gives ((8 - 1) / 3) * 3 + 1 = 7.
                    return new DateTime(aEnd.Year, ((aEnd.Month - 1) / 3) * 3 + 1, 1);
                case RevenueSeriesView.Year:
                    return new DateTime(aEnd.Year, 1, 1);
                default:
                    return new DateTime(aEnd.Year, aEnd.Month, 1);
            }
        }

        private DataTable Fill(string aQuery, DateTime aFrom, DateTime aTo, int? aPayId = null, params (string, object)[] aExtra)
        {
            var lTable = new DataTable();
            using var lConnection = new SqlConnection(ConnectedUser.ConnectionString);
            using var lCommand = new SqlCommand(aQuery, lConnection);
            lCommand.Parameters.AddWithValue("@d1", aFrom.Date);
            lCommand.Parameters.AddWithValue("@d2", aTo.Date);
            lCommand.Parameters.AddWithValue("@owner_id", mOwnerId);
            if (aPayId.HasValue)
            {
                lCommand.Parameters.AddWithValue("@pay_id", aPayId.Value);
            }
            foreach ((string lName, object lValue) in aExtra)
            {
                lCommand.Parameters.AddWithValue(lName, lValue);
            }
            using var lAdapter = new SqlDataAdapter(lCommand);
            lAdapter.Fill(lTable);
            return lTable;
        }

        private decimal RoundMoney(decimal aAmount)
        {
            // All amounts use the connected user's rounding.
            return this.ConnectedUser.RoundMoney(aAmount);
        }

        /// <summary>Change in percent, rounded to one decimal; null when there is nothing to compare with</summary>
        public static decimal? Delta(decimal aCurrent, decimal aPrevious)
        {
            if (aPrevious == decimal.Zero)
            {
                return null;
            }
            // Dividing by the absolute previous value keeps the sign pointing in the direction of
            // change: 100 to 110 gives 10.0, and -50 to -25 gives 50.0 because the loss shrank.
            return Math.Round((aCurrent - aPrevious) / Math.Abs(aPrevious) * 100, 1);
        }

        /// <summary>
        /// Journal bookings for the period, grouped per month (optionally per club, optionally
        /// consolidated over all clubs), with the general ledger accounts of the revenue groups and
        /// payment methods from <paramref name="aSettings"/>; anything without an account goes to the
        /// suspense account and is reported as unmapped.
        /// </summary>
        public RevenueLedgerResult GetLedgerBookings(bool aPerClub, bool aConsolidated, RevenueLedgerSettings? aSettings)
        {
            // Bookings are collected per month and club in lRaw, then optionally consolidated, and
            // finally totalled and numbered.
            var lResult = new RevenueLedgerResult();
            var lRaw = new Dictionary<(DateTime Month, int ClubId), RevenueLedgerBooking>();

            // Gets or creates the booking for a row's month and club; the booking date is set when
            // the booking is created.
            RevenueLedgerBooking LineFor(DataRow aRow)
            {
                int lClubId = aRow["owner_id"] is DBNull ? 0 : Convert.ToInt32(aRow["owner_id"]);
                var lMonth = new DateTime(Convert.ToInt32(aRow["y"]), Convert.ToInt32(aRow["m"]), 1);
                if (!lRaw.TryGetValue((lMonth, lClubId), out var lLine))
                {
                    lLine = lRaw[(lMonth, lClubId)] = new RevenueLedgerBooking()
                    {
                        Month = lMonth,
                        BookingDate = BookingDateFor(lMonth),
                        ClubId = lClubId,
                        Club = this.ConnectedUser.Clubs.SafeClubDescription(lClubId),
                    };
                }
                return lLine;
            }
            var lUnmappedGroups = new SortedSet<string>(StringComparer.CurrentCultureIgnoreCase);
            var lUnmappedPayMethods = new SortedSet<string>(StringComparer.CurrentCultureIgnoreCase);
            // Unmapped lines go to the suspense account, which may itself be empty.
            string lSuspense = (aSettings?.SuspenseAccount ?? string.Empty).Trim();
            // Invoiced flag per line
            string lInvoicedFlag = $"CASE WHEN {InvoicedFlagFor("s.")} THEN 1 ELSE 0 END";

            // Sales per month, club, revenue group and tax rate. A line carries one amount per
            // rate (tax, tax2, tax3); the rounding is done per club, month and rate.
            var lGroupsQuery = $@"
            SELECT y, m, owner_id, revenue_id, rate, invoiced, SUM(incl) AS incl
            FROM (
                SELECT YEAR(s.created_on) AS y, MONTH(s.created_on) AS m, s.owner_id, s.revenue_id, s.vat AS rate,
                       {lInvoicedFlag} AS invoiced,
                       s.amount - CASE WHEN s.vat2 IS NOT NULL THEN ISNULL(s.amount2, 0) ELSE 0 END
                                - CASE WHEN s.vat3 IS NOT NULL THEN ISNULL(s.amount3, 0) ELSE 0 END AS incl
                FROM Member.STMEMBERPOS s {InvoicedJoinsFor("s.")}
                WHERE {LineFilterFor("s.")}
                UNION ALL
                SELECT YEAR(s.created_on), MONTH(s.created_on), s.owner_id, s.revenue_id, s.vat2, {lInvoicedFlag}, ISNULL(s.amount2, 0)
                FROM Member.STMEMBERPOS s {InvoicedJoinsFor("s.")}
                WHERE {LineFilterFor("s.")} AND s.vat2 IS NOT NULL
                UNION ALL
                SELECT YEAR(s.created_on), MONTH(s.created_on), s.owner_id, s.revenue_id, s.vat3, {lInvoicedFlag}, ISNULL(s.amount3, 0)
                FROM Member.STMEMBERPOS s {InvoicedJoinsFor("s.")}
                WHERE {LineFilterFor("s.")} AND s.vat3 IS NOT NULL
            ) p
            GROUP BY y, m, owner_id, revenue_id, rate, invoiced";
            // Each row is one combination of month, club, group, rate and invoiced flag. Rounding
            // happens per row, so excl comes from the rounded incl.
            using (var lTable = this.Fill(lGroupsQuery, mFrom, mTo))
            {
                foreach (DataRow lRow in lTable.Rows)
                {
                    decimal lRate = lRow["rate"] is DBNull ? decimal.Zero : Convert.ToDecimal(lRow["rate"]);
                    decimal lIncl = RoundMoney(Convert.ToDecimal(lRow["incl"]));
                    if (lIncl == decimal.Zero)
                    {
                        continue;
                    }
                    // At 0% excl equals incl; otherwise 121.00 at 21 gives 100.00 and 21.00 tax.
                    decimal lExcl = lRate == decimal.Zero ? lIncl : RoundMoney(100 * lIncl / (100 + lRate));
                    int lRevenueId = lRow["revenue_id"] is DBNull ? 0 : Convert.ToInt32(lRow["revenue_id"]);
                    RevenueGroup? lGroup = this.ConnectedUser.RevenueGroups.FindById(lRevenueId);
                    string lDescription = (lGroup != null ? lGroup.Description : "#" + lRevenueId).Trim();
                    // The ledger account is the group's GL account. A group without one, or a
                    // group id not in the cache, is unmapped.
                    string lAccount = lGroup != null ? (lGroup.GLAccount ?? string.Empty).Trim() : string.Empty;
                    bool lUnmapped = lAccount.Length == 0;
                    if (lUnmapped)
                    {
                        lAccount = lSuspense;
                        lUnmappedGroups.Add(lDescription);
                    }
                    // Invoiced rows get the invoiced label in their description, so they stay
                    // apart from the non-invoiced row of the same group and rate.
                    bool lInvoiced = !(lRow["invoiced"] is DBNull) && Convert.ToInt32(lRow["invoiced"]) == 1;
                    LineFor(lRow).SalesLines.Add(new RevenueLedgerSalesLine()
                    {
                        GroupId = lRevenueId,
                        Description = lInvoiced ? lDescription + " (" + this.Translate("lblinvoiced") + ")" : lDescription,
                        Rate = lRate,
                        Account = lAccount,
                        Excl = lExcl,
                        Vat = RoundMoney(lIncl - lExcl),
                        Incl = lIncl,
                        Unmapped = lUnmapped,
                        Invoiced = lInvoiced,
                    });
                }
            }

            // Payments per month, club and payment method: what is not part of the invoiced frame
            var lPaysQuery = $@"
            SELECT y, m, owner_id, pay_id, SUM(amount) AS total
            FROM (
                SELECT YEAR(s.created_on) AS y, MONTH(s.created_on) AS m, s.owner_id,
                       CASE WHEN s.credit_sequence_no IS NOT NULL THEN -2 ELSE ISNULL(s.pay_id, 0) END AS pay_id, s.amount
                FROM Member.STMEMBERPOS s {InvoicedJoinsFor("s.")}
                WHERE {LineFilterFor("s.")} AND NOT {InvoicedFlagFor("s.")}
            ) x
            GROUP BY y, m, owner_id, pay_id";
            // Only non-invoiced lines are booked per method; the invoiced lines are booked below
            // as one line, so the pay lines cover the same sales lines as the sales side.
            using (var lTable = this.Fill(lPaysQuery, mFrom, mTo))
            {
                foreach (DataRow lRow in lTable.Rows)
                {
                    decimal lTotal = RoundMoney(lRow["total"] is DBNull ? decimal.Zero : Convert.ToDecimal(lRow["total"]));
                    if (lTotal == decimal.Zero)
                    {
                        continue;
                    }
                    int lPayId = Convert.ToInt32(lRow["pay_id"]);
                    string lName = this.PayMethodName(lPayId);
                    // The settings give the account per method; missing settings or no account
                    // means unmapped.
                    string lAccount = aSettings?.PayAccountFor(lPayId) ?? string.Empty;
                    bool lUnmapped = lAccount.Length == 0;
                    if (lUnmapped)
                    {
                        lAccount = lSuspense;
                        lUnmappedPayMethods.Add(lName);
                    }
                    LineFor(lRow).PayLines.Add(new RevenueLedgerPayLine()
                    {
                        PayId = lPayId,
                        Description = lName,
                        Account = lAccount,
                        Amount = lTotal,
                        Unmapped = lUnmapped,
                    });
                }
            }

            // The invoiced frame as one payment line on the invoiced account, or else the customer account
            string lInvoicedOnlyQuery = $@"
            SELECT YEAR(s.created_on) AS y, MONTH(s.created_on) AS m, s.owner_id, SUM(s.amount) AS total
            FROM Member.STMEMBERPOS s {InvoicedJoinsFor("s.")}
            WHERE {LineFilterFor("s.")} AND {InvoicedFlagFor("s.")}
            GROUP BY YEAR(s.created_on), MONTH(s.created_on), s.owner_id";
            using (var lTable = this.Fill(lInvoicedOnlyQuery, mFrom, mTo))
            {
                // One account covers the whole invoiced frame: the invoiced account, else the
                // customer account, else suspense.
                string lAccount = (aSettings?.InvoicedAccount ?? string.Empty).Trim();
                if (lAccount.Length == 0)
                {
                    lAccount = (aSettings?.CustomerAccount ?? string.Empty).Trim();
                }
                bool lUnmapped = lAccount.Length == 0;
                if (lUnmapped)
                {
                    lAccount = lSuspense;
                }
                foreach (DataRow lRow in lTable.Rows)
                {
                    decimal lTotal = RoundMoney(lRow["total"] is DBNull ? decimal.Zero : Convert.ToDecimal(lRow["total"]));
                    if (lTotal == decimal.Zero)
                    {
                        continue;
                    }
                    string lName = this.Translate("lblinvoiced");
                    if (lUnmapped)
                    {
                        lUnmappedPayMethods.Add(lName);
                    }
                    // Gets the fixed pay id cInvoicedPayId, so consolidation groups it apart from
                    // the real methods.
                    LineFor(lRow).PayLines.Add(new RevenueLedgerPayLine()
                    {
                        PayId = cInvoicedPayId,
                        Description = lName,
                        Account = lAccount,
                        Amount = lTotal,
                        Unmapped = lUnmapped,
                    });
                }
            }

            var lBookings = new List<RevenueLedgerBooking>();
            var lConsolidatedBookings = new List<RevenueLedgerBooking>();
            if (aConsolidated)
            {
                // Consolidated bookings are one per month, summed over all clubs in lRaw.
                string lClubName = mOwnerIds.Count == 0 ? this.Translate("lblAllClubs") : string.Join(", ", mOwnerIds.Select(x => this.ConnectedUser.Clubs.SafeClubDescription(x)));
                foreach (var lByMonth in lRaw.Values.GroupBy(x => x.Month))
                {
                    var lGroup = new RevenueLedgerBooking()
                    {
                        Month = lByMonth.Key,
                        BookingDate = BookingDateFor(lByMonth.Key),
                        ClubId = 0,
                        Club = lClubName,
                    };
                    // Sales lines merge on group, rate and invoiced flag. Description, account and
                    // flags come from the first line, and they are the same for every line in such
                    // a group.
                    foreach (var lByGroup in lByMonth.SelectMany(x => x.SalesLines).GroupBy(x => new { x.GroupId, x.Rate, x.Invoiced }))
                    {
                        var lFirst = lByGroup.First();
                        lGroup.SalesLines.Add(new RevenueLedgerSalesLine()
                        {
                            GroupId = lFirst.GroupId,
                            Description = lFirst.Description,
                            Rate = lFirst.Rate,
                            Account = lFirst.Account,
                            Excl = lByGroup.Sum(x => x.Excl),
                            Vat = lByGroup.Sum(x => x.Vat),
                            Incl = lByGroup.Sum(x => x.Incl),
                            Unmapped = lFirst.Unmapped,
                            Invoiced = lFirst.Invoiced,
                        });
                    }
                    foreach (var lByPay in lByMonth.SelectMany(x => x.PayLines).GroupBy(x => x.PayId))
                    {
                        var lFirst = lByPay.First();
                        lGroup.PayLines.Add(new RevenueLedgerPayLine()
                        {
                            PayId = lFirst.PayId,
                            Description = lFirst.Description,
                            Account = lFirst.Account,
                            Amount = lByPay.Sum(x => x.Amount),
                            Unmapped = lFirst.Unmapped,
                        });
                    }
                    // A consolidated booking goes into both lists. lConsolidatedBookings tells it
                    // apart by reference, since ClubId 0 can also be a real club row.
                    lBookings.Add(lGroup);
                    lConsolidatedBookings.Add(lGroup);
                }
            }
            if (aPerClub)
            {
                lBookings.AddRange(lRaw.Values);
            }

            // Lines without an amount are dropped and sorted, the VAT lines and totals are summed from
            // the lines, and each booking gets its document numbers (YYMM, club number, 01/02)
            var lSortedClubs = lRaw.Values.Select(x => x.ClubId).Where(x => x >= 0).Distinct().OrderBy(x => x).ToList();
            // Club numbers are positions in the sorted club ids plus one, and consolidated
            // bookings get 00. Example: with club ids 0, 4 and 7, club 7 is number 03, so its
            // month YYMM gets sales document YYMM0301 and memorial YYMM0302.
            foreach (var lBooking in lBookings)
            {
                // Zero lines are dropped. Sales lines sort by description, then rate; pay lines
                // sort by description.
                lBooking.SalesLines = lBooking.SalesLines.Where(x => x.Incl != decimal.Zero).OrderBy(x => x.Description).ThenBy(x => x.Rate).ToList();
                lBooking.PayLines = lBooking.PayLines.Where(x => x.Amount != decimal.Zero).OrderBy(x => x.Description).ToList();
                // VAT lines sum base and tax per rate from the sales lines, so each booking's
                // totals equal the sum of its lines.
                lBooking.VatLines = lBooking.SalesLines.GroupBy(x => x.Rate).OrderBy(x => x.Key).Select(x => new RevenueLedgerVatLine()
                {
                    Rate = x.Key,
                    Base = x.Sum(l => l.Excl),
                    Vat = x.Sum(l => l.Vat),
                }).ToList();
                lBooking.Excl = lBooking.SalesLines.Sum(x => x.Excl);
                lBooking.Vat = lBooking.SalesLines.Sum(x => x.Vat);
                lBooking.Incl = lBooking.SalesLines.Sum(x => x.Incl);
                lBooking.PaySum = lBooking.PayLines.Sum(x => x.Amount);
                int lClubNo = lConsolidatedBookings.Any(x => ReferenceEquals(x, lBooking)) ? 0 : lSortedClubs.IndexOf(lBooking.ClubId) + 1;
                string lNo = lBooking.Month.ToString("yyMM") + lClubNo.ToString("00");
                lBooking.SalesDocNo = lNo + "01";
                lBooking.MemorialDocNo = lNo + "02";
            }

            // Empty bookings are dropped. The order is by month, with consolidated bookings first,
            // then club 0 before the others, then by name.
            lResult.Bookings = lBookings.Where(x => x.SalesLines.Count > 0 || x.PayLines.Count > 0).OrderBy(x => x.Month).ThenBy(x => lConsolidatedBookings.Any(c => ReferenceEquals(c, x)) ? 0 : 1).ThenBy(x => x.ClubId != 0 ? 1 : 0).ThenBy(x => x.Club).ToList();
            lResult.UnmappedGroups.AddRange(lUnmappedGroups);
            lResult.UnmappedPayMethods.AddRange(lUnmappedPayMethods);
            lResult.BookingCount = lResult.Bookings.Count;
            // Every rate that appears in any kept booking, ascending.
            lResult.Rates = lResult.Bookings.SelectMany(x => x.VatLines).Select(x => x.Rate).Distinct().OrderBy(x => x).ToList();
            return lResult;
        }

        /// <summary>Name of a payment method for a booking, or the standard text for credit and for a missing method</summary>
        private string PayMethodName(int aPayId)
        {
            if (aPayId == -2)
            {
                return this.Translate("lblPaidWithCredit");
            }
            if (aPayId <= 0)
            {
                return this.Translate("lblNoPaymethod");
            }
            PayMethod? lPayMethod;
            lock (this.ConnectedUser.PayMethods)
            {
                lPayMethod = this.ConnectedUser.PayMethods.FirstOrDefault(x => x.Id == aPayId);
            }
            // A method missing from the cache is shown as '#id'.
            return lPayMethod != null ? lPayMethod.Description : "#" + aPayId;
        }

        /// <summary>Last day of the month, or the end date of the period when the month runs past it</summary>
        private DateTime BookingDateFor(DateTime aMonth)
        {
            // A period ending on the 20th books its last month on the 20th; earlier months are
            // booked on their last day.
            var lLastDay = aMonth.AddMonths(1).AddDays(-1);
            return lLastDay <= mTo ? lLastDay : mTo.Date;
        }
    }
}
