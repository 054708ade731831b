/*
 * Runs the SQL Server queries and updates behind an invoice list, its detail page, customer
 * lookups, advances and per-owner work statuses. Search applies every filter once to a temporary
 * table and reads several result sets from it in a fixed order. GetRow, GetCustomerHistory and
 * Search share the FromSql joins, so a document gets the same derived status, channel, paid date
 * and transfer amount wherever it appears. Every query opens its own connection from the connected
 * user's connection string through Fill or Execute, and money is rounded through the same user.
 * The only state held across calls is the API key name cache that ActorName fills.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Queries for the v2 invoice list: hybrid list (LIST_PLAN.md §14).
    // Server page for shown columns + per-user sort (invoice_id tie-break), phase totals for the
    // whole filtered set, status counts per phase incl. refund rows.
    public class InvoiceV2Store : BusinessObject
    {
        /// <summary>
        /// Upper bound for one page in Search: a requested Take of 0 becomes 1 and a Take of 500
        /// becomes 200.
        /// </summary>
        public const int MaxPageSize = 200;

        /// <summary>
        /// Filled lazily by ActorName the first time a stored "API key N" value is resolved. After
        /// a failed load it stays an empty dictionary, so later calls on this instance do not
        /// retry.
        /// </summary>
        private Dictionary<int, string> mApiKeys; // owner api key names, once
        /// <summary>
        /// The connected user must be set before any query runs, because Fill and Execute take its
        /// connection string and RoundMoney delegates to it.
        /// </summary>
        public InvoiceV2Store(ConnectedUser aConnectedUser) : base()
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Adds every filter to a WHERE list with its own parameter list, runs one batch that
        /// copies the matches into #b, and then reads five result sets by position. A separate
        /// query for the overdue banner follows, so the order of the SELECTs in the batch and the
        /// table indexes read below must stay in step.
        /// </summary>
        public InvoiceListResult Search(InvoiceListQuery aQuery)
        {
            // A null query behaves like a default query object, with no owners, filters or search.
            if (aQuery == null)
                aQuery = new InvoiceListQuery();

            // Take is clamped to the range 1 to MaxPageSize. Negative values therefore never reach
            // the OFFSET/FETCH clause.
            int lTake = Math.Min(Math.Max(aQuery.Take, 1), MaxPageSize);
            // A negative Skip starts at the first row rather than producing an invalid OFFSET.
            int lSkip = Math.Max(0, aQuery.Skip);

            List<string> lWhere = new List<string>();
            List<(string, object)> lParameters = new List<(string, object)>();
            // This always-true seed keeps the joined WHERE non-empty, so the later " AND " join is
            // valid even when no filter applies.
            lWhere.Add("1 = 1");
            // @today is always bound because the shared FromSql status CASE compares the due date
            // with it, and the Due filters use it too. Without it the batch fails on an undeclared
            // variable.
            lParameters.Add(("@today", Now.Date));

            // scope to the selected owners; empty selection = everything
            if (aQuery.OwnerIds != null && aQuery.OwnerIds.Count > 0)
                lWhere.Add("i.owner_id IN (" + string.Join(",", aQuery.OwnerIds.Distinct()) + ")");

            if (aQuery.OverdueView)
                lWhere.Add("x.sys_status = " + ((int)InvoiceSystemStatus.Overdue).ToString());
            else if (aQuery.From != null || aQuery.To != null) // based on invoice date
            {
                // From is inclusive on the calendar day, because only the date part of the value
                // is bound.
                if (aQuery.From != null)
                {
                    // Comparing with the start of the From day keeps rows dated that day whatever
                    // their time part.
                    lWhere.Add("i.valid_from >= @from");
                    lParameters.Add(("@from", aQuery.From.Value.Date));
                }
                if (aQuery.To != null)
                {
                    // To is made inclusive by using an exclusive bound on the following day. A To
                    // of day D keeps every row dated on D, including rows with a time part.
                    lWhere.Add("i.valid_from < @to_next");
                    // Adding one day after taking the date part means a To value carrying a time
                    // still covers the whole day.
                    lParameters.Add(("@to_next", aQuery.To.Value.Date.AddDays(1)));
                }
            }

            // Search and filters write into the same WHERE and parameter lists. They therefore
            // narrow #b, and with it every count, total and page built from it.
            AddSearch(aQuery.Search, lWhere, lParameters);
            // AddFilters may add conditions on x.channel and on @today. Both work only because the
            // batch selects from FromSql, where x is defined.
            AddFilters(aQuery, lWhere, lParameters);

            // The document type and relation scope is applied to the tab totals, the filtered
            // count and the page. It is not applied to the doc-type or relation counts, so those
            // counts show every type and relation matching the other filters.
            string lScopeSql = ScopeSql(aQuery);
            // Choosing a document type or a relation makes the tabs count every type. Without such
            // a choice, open, paid and the "all" amount only consider types 0, 1 and 2.
            bool lOwnTab = aQuery.DocType != null || aQuery.RelationId != null;
            // The overdue view already restricts #b by status, so the tab condition is dropped to
            // avoid hiding rows.
            string lTabSql = aQuery.OverdueView ? "1 = 1" : TabSql(aQuery.Tab, lOwnTab);
            // In the tab totals query, rows outside this condition fall into 'other' (except
            // concept rows), and their fiscal_amount is zero. The "all" amount therefore only sums
            // these types.
            string lFiscal = lOwnTab ? "1 = 1" : "invoice_type IN (0, 1, 2)";

            // one round trip
            string lQuery = @"
            SELECT i.invoice_id, i.invoice_type, i.relation_id, i.customer, i.customer_name, i.member_id, i.vat_nbr,
                   i.work_status_id, i.draft_ref, i.valid_from, i.valid_to, i.amount, i.vat, i.remainder, i.reminder_level,
                   i.owner_id, i.created_by, i.structured_msg, i.note, i.printed, i.peppol_status,
                   x.sys_status, x.channel, ISNULL(pp.paid_on, CASE WHEN x.sys_status = 3 THEN i.paid_on END) AS paid_on, pp.paid_sum, CASE WHEN ms.mailed IS NULL THEN 0 ELSE 1 END AS mailed, tf.to_transfer
            INTO #b
            " + InvoiceV2Store.FromSql + @"
            WHERE " + string.Join(" AND ", lWhere) + @";

            SELECT CASE WHEN invoice_type = 2 THEN 0 ELSE invoice_type END AS doc_type, COUNT(*) AS cnt FROM #b
            GROUP BY CASE WHEN invoice_type = 2 THEN 0 ELSE invoice_type END;

            SELECT t.tab, COUNT(*) AS cnt, ISNULL(SUM(t.amount), 0) AS amount, ISNULL(SUM(t.remainder), 0) AS remainder,
                   ISNULL(SUM(t.fiscal_amount), 0) AS fiscal_amount, ISNULL(SUM(CASE WHEN t.remainder < 0 THEN -t.remainder ELSE 0 END), 0) AS refund
            FROM (SELECT CASE WHEN sys_status = 0 THEN 'concept' WHEN NOT (" + lFiscal + @") THEN 'other'
                              WHEN sys_status IN (3, 7) THEN 'paid' WHEN sys_status IN (1, 2, 4, 6) THEN 'open' ELSE 'other' END AS tab,
                         amount, remainder, CASE WHEN " + lFiscal + @" THEN amount ELSE 0 END AS fiscal_amount
                  FROM #b WHERE " + lScopeSql + @") t
            GROUP BY t.tab;

            SELECT COUNT(*) AS cnt FROM #b WHERE " + lScopeSql + @" AND " + lTabSql + @";

            SELECT " + (aQuery.IdsOnly ? "invoice_id" : "*") + @" FROM #b WHERE " + lScopeSql + @" AND " + lTabSql + @"
            ORDER BY " + OrderSql(aQuery.Sort, aQuery.Desc) + (aQuery.IdsOnly ? "" : " OFFSET " + lSkip.ToString() + " ROWS FETCH NEXT " + lTake.ToString() + " ROWS ONLY") + @";

            SELECT relation_id, COUNT(*) AS cnt FROM #b GROUP BY relation_id;

            DROP TABLE #b;";

            // The batch returns tables in this order: 0 counts per doc type, with type 2 merged
            // into 0; 1 counts and sums per tab; 2 the filtered count; 3 the page or all ids; 4
            // counts per relation.
            InvoiceListResult lResult = new InvoiceListResult();
            // Fill closes its connection itself. The using block only disposes the returned
            // DataSet once every table has been copied into the result.
            using (DataSet lSet = Fill(lQuery, lParameters.ToArray()))
            {
                // The sum over doc types covers every row of #b, since the grouping has no scope
                // condition. It serves as "all" for both the doc-type and the relation counts.
                int lTotalCount = 0;
                foreach (DataRow lRow in lSet.Tables[0].Rows)
                {
                    int lCount = Convert.ToInt32(lRow["cnt"]);
                    lResult.DocTypeCounts[Convert.ToString(lRow["doc_type"])] = lCount;
                    lTotalCount += lCount;
                }
                lResult.DocTypeCounts["all"] = lTotalCount;
                foreach (DataRow lRow in lSet.Tables[4].Rows)
                    lResult.DossierCounts[Convert.ToString(lRow["relation_id"])] = Convert.ToInt32(lRow["cnt"]);
                lResult.DossierCounts["all"] = lTotalCount;
                // The four tabs are created up front, so a phase with no rows still reports a zero
                // count and amount.
                foreach (string lKey in new[] { "all", "concept", "open", "paid" })
                    lResult.Tabs[lKey] = new InvoiceTabTotal();
                foreach (DataRow lRow in lSet.Tables[1].Rows)
                {
                    string lTab = Convert.ToString(lRow["tab"]);
                    int lCount = Convert.ToInt32(lRow["cnt"]);

                    // Rows grouped as 'other' have no entry here. They only add to the "all" tab
                    // below.
                    if (lResult.Tabs.TryGetValue(lTab, out InvoiceTabTotal lTabTotal))
                    {
                        lTabTotal.Count += lCount;
                        // SUM(remainder) is net of negative remainders. Adding the refund back
                        // restores the positive part. For example, open remainders of 100 and -30
                        // give a SQL remainder of 70 and a refund of 30, so Amount is 100 and
                        // Refund is 30.
                        if (lTab == "open") // remainders add up, credit sticks out (§10)
                        {
                            decimal lTabRefund = Convert.ToDecimal(lRow["refund"]);
                            lTabTotal.Amount += Convert.ToDecimal(lRow["remainder"]) + lTabRefund;
                            lTabTotal.Refund += lTabRefund;
                        }
                        else
                            lTabTotal.Amount += Convert.ToDecimal(lRow["amount"]);
                    }

                    // The "all" count includes 'other' rows, but its amount uses fiscal_amount,
                    // which is zero for types outside the fiscal condition.
                    lResult.Tabs["all"].Count += lCount;
                    lResult.Tabs["all"].Amount += Convert.ToDecimal(lRow["fiscal_amount"]); // fiscal only
                }
                // Rounding happens once on the summed totals rather than per row, so rounding
                // steps on single rows do not accumulate.
                foreach (InvoiceTabTotal lTabTotal in lResult.Tabs.Values)
                {
                    lTabTotal.Amount = RoundMoney(lTabTotal.Amount);
                    lTabTotal.Refund = RoundMoney(lTabTotal.Refund);
                }
                // Total counts the rows under the scope and tab, not the rows on this page. A
                // COUNT without GROUP BY always returns one row, so row 0 is present.
                lResult.Total = Convert.ToInt32(lSet.Tables[2].Rows[0]["cnt"]); // filtered set (LIST_PLAN.md §14.3)

                // In ids-only mode the batch left out OFFSET/FETCH, so every id of the filtered,
                // ordered set is returned rather than one page.
                if (aQuery.IdsOnly)
                {
                    foreach (DataRow lRowId in lSet.Tables[3].Rows)
                        lResult.Ids.Add(Convert.ToInt32(lRowId["invoice_id"]));
                }
                else
                {
                    foreach (DataRow lRow in lSet.Tables[3].Rows)
                        lResult.Rows.Add(ReadRow(lRow));
                }
            }
            (lResult.OverdueCount, lResult.OverdueAmount) = OverdueTotals(aQuery);
            return lResult;
        }

        // Overdue count and euro total for the critical banner, one small query (§22)
        public (int, decimal) OverdueTotals(InvoiceListQuery aQuery)
        {
            // The overdue condition comes first. Owners and scope are appended, and all conditions
            // are joined with AND against the same derived sys_status that FromSql computes.
            List<string> lWhere = new List<string> { "x.sys_status = " + ((int)InvoiceSystemStatus.Overdue).ToString() };
            // scope to the selected owners
            if (aQuery.OwnerIds != null && aQuery.OwnerIds.Count > 0)
                lWhere.Add("i.owner_id IN (" + string.Join(",", aQuery.OwnerIds.Distinct()) + ")");
            
            // The scope SQL uses unqualified invoice_type and relation_id. In this query they
            // resolve against the invoice table i.
            lWhere.Add(ScopeSql(aQuery));
            using (DataSet lSet = Fill(@"SELECT COUNT(*) AS cnt, ISNULL(SUM(i.remainder), 0) AS amount 
            FROM Pos.STINVOICE i
            OUTER APPLY (SELECT SUM(ABS(c.amount)) AS credited FROM Pos.STINVOICE c
                         WHERE c.credit_for_invoice_id = i.invoice_id AND c.invoice_id > 0) cr
            OUTER APPLY (SELECT TOP 1 1 AS mailed FROM Planner.STSENTITEMS s WHERE s.invoice_id = i.invoice_id) ms
            OUTER APPLY (SELECT MAX(p.created_on) AS paid_on, SUM(p.amount) AS paid_sum FROM Pos.STINVOICEPAYMENT p
                         WHERE p.invoice_id = i.invoice_id) pp
            OUTER APPLY (SELECT SUM(p.amount - ISNULL(mv.moved, 0)) AS to_transfer
                         FROM Pos.STINVOICEPAYMENT p
                         OUTER APPLY (SELECT SUM(t.amount) AS moved FROM Pos.STINVOICEPAYMENT t WHERE t.transfer_payment_id = p.payment_id) mv
                         WHERE i.invoice_type = -1 AND p.invoice_id = i.invoice_id AND p.amount > 0 AND p.transfer_payment_id IS NULL) tf
            CROSS APPLY (SELECT CASE
            WHEN i.invoice_id < 0 THEN 0
            WHEN i.invoice_type = 1 THEN CASE WHEN i.remainder <= -0.005 THEN 6 ELSE 7 END
            WHEN i.amount > 0 AND ISNULL(cr.credited, 0) >= i.amount - 0.005 THEN 5
            WHEN ABS(i.remainder) < 0.005 THEN 3
            WHEN i.invoice_type IN (0, 2) AND i.remainder > 0 AND i.valid_to < @today THEN 4
            WHEN i.remainder > 0 AND i.remainder < i.amount - 0.005 THEN 2
            ELSE 1 END AS sys_status, CASE
            WHEN i.invoice_id < 0 THEN NULL
            WHEN i.channel IS NOT NULL THEN i.channel
            WHEN i.peppol_sent_on IS NOT NULL OR ISNULL(i.peppol_id, '') <> '' THEN 'peppol'
            WHEN i.interfaced = 1 THEN 'codabox'
            WHEN ms.mailed IS NOT NULL THEN 'email'
            ELSE 'none' END AS channel) x WHERE " + string.Join(" AND ", lWhere), ("@today", Now.Date)))
            {
                // An aggregate without GROUP BY yields exactly one row even when nothing matches,
                // and ISNULL turns the empty sum into 0.
                DataRow lRow = lSet.Tables[0].Rows[0];
                return (Convert.ToInt32(lRow["cnt"]), RoundMoney(Convert.ToDecimal(lRow["amount"])));
            }
        }

        // Document type scope; 0 covers invoices together with self-billing (type 2).
        private static string DocTypeSql(int? aDocType)
        {
            // With no type, nothing is restricted. Type 0 also takes type 2 rows, and any other
            // value matches that type exactly.
            return aDocType == null ? "1 = 1"
                 : aDocType == 0 ? "invoice_type IN (0, 2)"
                 : "invoice_type = " + aDocType.Value.ToString();
        }

        /// <summary>
        /// Combines the document type condition with an optional exact relation id. Both are
        /// written as unqualified columns so they work against #b.
        /// </summary>
        private static string ScopeSql(InvoiceListQuery aQuery)
        {
            return DocTypeSql(aQuery.DocType) + (aQuery.RelationId != null ? " AND relation_id = " + aQuery.RelationId.Value.ToString() : "");
        }

        /// <summary>
        /// Produces the tab condition on the derived status. The concept tab never gets the
        /// fiscal-type limit. Open and paid get it unless a type or relation was chosen, and an
        /// unknown or null tab matches everything.
        /// </summary>
        private static string TabSql(string aTab, bool aOwnTab)
        {
            string lFiscal = aOwnTab ? "" : " AND invoice_type IN (0, 1, 2)";
            // Tab names compare case-insensitively, so "Open" and "open" select the same rows.
            switch ((aTab ?? "all").ToLowerInvariant())
            {
                case "concept":
                    return "sys_status = 0";
                case "open":
                    return "sys_status IN (1, 2, 4, 6)" + lFiscal;
                case "paid":
                    return "sys_status IN (3, 7)" + lFiscal;
                default:
                    return "1 = 1";
            }
        }

        /// <summary>
        /// Builds the ORDER BY for the page and the id list. Every key takes the same direction,
        /// and invoice_id is always the last key, so rows with equal values keep a fixed order
        /// across pages.
        /// </summary>
        private static string OrderSql(string aSort, bool aDesc)
        {
            // The direction is applied to each key separately, because SQL Server's ORDER BY needs
            // it after each column.
            string lDir = aDesc ? " DESC" : " ASC";
            // Drafts carry negative ids. The draft flag is sorted in the same direction as the id,
            // so the direction also decides on which side of the numbered rows the drafts appear.
            if ((aSort ?? "").ToLowerInvariant() == "number")
                return "CASE WHEN invoice_id < 0 THEN 1 ELSE 0 END" + lDir + ", invoice_id" + lDir; // drafts after numbered ones
            string lCol;
            // A null or unknown sort key falls back to the invoice date, valid_from.
            switch ((aSort ?? "date").ToLowerInvariant())
            {
                case "customer":
                    lCol = "customer";
                    break;
                case "due":
                    lCol = "valid_to";
                    break;
                case "total":
                    lCol = "amount";
                    break;
                case "open":
                    lCol = "remainder";
                    break;
                case "vat":
                    lCol = "vat";
                    break;
                case "staff":
                    lCol = "created_by";
                    break;
                default:
                    lCol = "valid_from";
                    break;
            }
            return lCol + lDir + ", invoice_id" + lDir; // id breaks ties, same order prev/next uses
        }

        /// <summary>
        /// Collects every way the text can match and joins them with OR inside one parenthesised
        /// group, so a row qualifies through any branch. For example "C-1234" matches the text
        /// columns and draft reference 1234, but not the number branch (6 characters but only 4
        /// digits) or the amount branch ('C' is rejected).
        /// </summary>
        private static void AddSearch(string aSearch, List<string> aWhere, List<(string, object)> aParameters)
        {
            // Blank search text adds no condition and no parameters.
            if (string.IsNullOrWhiteSpace(aSearch))
                return;

            string lText = aSearch.Trim();
            List<string> lOr = new List<string>();
            lOr.Add(@"i.customer LIKE @q ESCAPE '\'");
            lOr.Add(@"i.customer_name LIKE @q ESCAPE '\'");
            lOr.Add(@"i.vat_nbr LIKE @q ESCAPE '\'");
            // The text branches and @q are always present. The other branches below are added only
            // when the text fits their shape.
            aParameters.Add(("@q", ContainsPattern(lText)));

            // "C-1234": a draft by its reference
            string lDraftText = lText.StartsWith("C-", StringComparison.OrdinalIgnoreCase) ? lText.Substring(2) : null;
            if (lDraftText != null && int.TryParse(lDraftText, out int lDraftRef))
            {
                lOr.Add("(i.invoice_id < 0 AND i.draft_ref = @draft_ref)");
                aParameters.Add(("@draft_ref", lDraftRef));
            }

            // invoice number: digits only, contained anywhere in the number
            string lDigits = new string(lText.Where(char.IsDigit).ToArray());
            // This branch applies only to text made of digits and spaces, with at most 10 digits.
            // For example "12 34" gives "1234", whose length equals that of the text without
            // spaces, so @num becomes "%1234%".
            if (lDigits.Length > 0 && lDigits.Length <= 10 && lDigits.Length == lText.Replace(" ", "").Length)
            {
                // Casting the id to text allows a partial-number match anywhere inside the invoice
                // number.
                lOr.Add("CAST(i.invoice_id AS varchar(12)) LIKE @num");
                aParameters.Add(("@num", "%" + lDigits + "%"));
            }

            // When the text reads as an amount, a row matches if its total or its remainder lies
            // within half a cent of it. For example "1.234,50" searches for 1234.50.
            if (TryParseAmount(lText, out decimal lAmount))
            {
                lOr.Add("ABS(i.amount - @amount) < 0.005 OR ABS(i.remainder - @amount) < 0.005");
                aParameters.Add(("@amount", lAmount));
            }

            // All branches are added as a single term, so the search narrows the other conditions
            // instead of widening them.
            aWhere.Add("(" + string.Join(" OR ", lOr) + ")");
        }

        /// <summary>
        /// Each filter that is set adds one AND term to the shared WHERE. Null or empty values
        /// leave that dimension unfiltered.
        /// </summary>
        private static void AddFilters(InvoiceListQuery aQuery, List<string> aWhere, List<(string, object)> aParameters)
        {
            // The customer filter matches the customer, the contact name or the VAT number
            // anywhere in the text, or a member id when the text is numeric.
            if (!string.IsNullOrWhiteSpace(aQuery.Customer))
            {
                string lCust = aQuery.Customer.Trim();
                List<string> lOr = new List<string>();
                lOr.Add(@"i.customer LIKE @cust ESCAPE '\'");
                lOr.Add(@"i.customer_name LIKE @cust ESCAPE '\'");
                // Dots and spaces are removed from the stored VAT number here and from the typed
                // text in @custvat. For example "12.34 56" then matches a stored "123 456".
                lOr.Add(@"REPLACE(REPLACE(i.vat_nbr, '.', ''), ' ', '') LIKE @custvat ESCAPE '\'");
                aParameters.Add(("@cust", ContainsPattern(lCust)));
                aParameters.Add(("@custvat", ContainsPattern(lCust.Replace(".", "").Replace(" ", ""))));
                // A numeric customer text also matches the member id exactly, in addition to the
                // text matches.
                if (int.TryParse(lCust, out int lCustMember))
                {
                    lOr.Add("i.member_id = @cust_member");
                    aParameters.Add(("@cust_member", lCustMember));
                }
                aWhere.Add("(" + string.Join(" OR ", lOr) + ")");
            }
            // Work status, doc type and relation lists become IN lists of ints. Duplicates are
            // removed first.
            if (aQuery.WorkStatusIds != null && aQuery.WorkStatusIds.Count > 0)
                aWhere.Add("i.work_status_id IN (" + string.Join(",", aQuery.WorkStatusIds.Distinct()) + ")");
            if (aQuery.DocTypes != null && aQuery.DocTypes.Count > 0)
                aWhere.Add("i.invoice_type IN (" + string.Join(",", aQuery.DocTypes.Distinct()) + ")");
            if (aQuery.RelationIds != null && aQuery.RelationIds.Count > 0)
                aWhere.Add("i.relation_id IN (" + string.Join(",", aQuery.RelationIds.Distinct()) + ")");
            // Channel values that pass InvoiceChannel.IsValid form an IN list, and "draft" adds
            // the negative-id rows. If neither is present, no term is added and the channel filter
            // has no effect.
            if (aQuery.Channels != null && aQuery.Channels.Count > 0)
            {
                List<string> lOrChannel = new List<string>();
                // Only values accepted by InvoiceChannel.IsValid reach the quoted IN list. Any
                // other value, including "draft", is left out of it.
                List<string> lOr = aQuery.Channels.Where(InvoiceChannel.IsValid).Distinct().ToList();
                if (lOr.Count > 0)
                    lOrChannel.Add("x.channel IN ('" + string.Join("','", lOr) + "')");
                // drafts carry no channel
                if (aQuery.Channels.Contains("draft"))
                    lOrChannel.Add("i.invoice_id < 0");
                // Channel alternatives are ORed together, so selecting "email" and "draft" shows
                // both kinds of row.
                if (lOrChannel.Count > 0)
                    aWhere.Add("(" + string.Join(" OR ", lOrChannel) + ")");
            }
            // "7" keeps due dates from today through the next 7 days, since the end day today+8 is
            // excluded. "30" works the same way with 31. "expired" keeps due dates before today.
            // Every Due option also requires a remainder of at least half a cent, and any other
            // value adds nothing.
            switch (aQuery.Due) // rows with a remainder due only
            {
                case "7":
                    aWhere.Add("i.remainder >= 0.005 AND i.valid_to >= @today AND i.valid_to < DATEADD(day, 8, @today)"); // end exclusive
                    break;
                case "30":
                    aWhere.Add("i.remainder >= 0.005 AND i.valid_to >= @today AND i.valid_to < DATEADD(day, 31, @today)");
                    break;
                case "expired":
                    aWhere.Add("i.remainder >= 0.005 AND i.valid_to < @today");
                    break;
            }
            // Both amount bounds are inclusive and compare the document total, not the remainder.
            if (aQuery.AmountMin != null)
            {
                aWhere.Add("i.amount >= @amin");
                aParameters.Add(("@amin", aQuery.AmountMin.Value));
            }
            if (aQuery.AmountMax != null)
            {
                aWhere.Add("i.amount <= @amax");
                aParameters.Add(("@amax", aQuery.AmountMax.Value));
            }
            // The SQL applies REPLACE of double spaces twice, which collapses runs of up to four
            // spaces to one. The parameter collapses any run of whitespace. For example a stored
            // "A" followed by three spaces and "B" becomes "A B".
            if (!string.IsNullOrWhiteSpace(aQuery.CreatedBy)) // filter labels are collapsed; the stored name may carry double spaces
            {
                aWhere.Add("LTRIM(RTRIM(REPLACE(REPLACE(i.created_by, '  ', ' '), '  ', ' '))) = @created_by");
                aParameters.Add(("@created_by", System.Text.RegularExpressions.Regex.Replace(aQuery.CreatedBy, @"\s+", " ").Trim()));
            }
            // Reminder filter "0" includes rows with no level stored, "2" means level two or
            // higher, and any other value adds nothing.
            switch (aQuery.Reminders)
            {
                case "0":
                    aWhere.Add("ISNULL(i.reminder_level, 0) = 0");
                    break;
                case "1":
                    aWhere.Add("i.reminder_level = 1");
                    break;
                case "2":
                    aWhere.Add("i.reminder_level >= 2");
                    break;
            }
        }

        /// <summary>
        /// Maps one list row from Search, GetRow or the detail page. Amounts are rounded for the
        /// user, and the draft number comes from InvoiceV2.DraftNumber with a missing draft_ref
        /// read as 0.
        /// </summary>
        private InvoiceListRow ReadRow(DataRow aRow)
        {
            int lId = Convert.ToInt32(aRow["invoice_id"]);
            // sys_status comes from the FromSql CASE, so the row's status is the same here as in
            // the list filters and tab totals.
            InvoiceSystemStatus lSysStatus = (InvoiceSystemStatus)Convert.ToInt32(aRow["sys_status"]);
            decimal lAmount = RoundMoney(Dec(aRow, "amount"));
            decimal lRemainder = RoundMoney(Dec(aRow, "remainder"));
            // PartlyPaid is set only for overdue rows whose remainder is more than half a cent
            // below the total. For example a total of 100 with a remainder of 40 gives true.
            // ToTransfer is null outside pro formas, so it reads as 0 and is never negative.
            return new InvoiceListRow
            {
                Id = lId,
                IsDraft = (lId < 0),
                Number = (lId < 0 ? InvoiceV2.DraftNumber(Int(aRow, "draft_ref") ?? 0) : lId.ToString()),
                DocType = Convert.ToInt32(aRow["invoice_type"]),
                RelationId = Convert.ToInt32(aRow["relation_id"]),
                Customer = Text(aRow, "customer"),
                ContactName = Text(aRow, "customer_name"),
                MemberId = Int(aRow, "member_id"),
                VatNumber = Text(aRow, "vat_nbr"),
                Status = lSysStatus,
                // Credits are covered, never overdue: red always means money chasing.
                PartlyPaid = (lSysStatus == InvoiceSystemStatus.Overdue && lRemainder < lAmount - (decimal)0.005),
                Channel = (aRow["channel"] is DBNull ? null : Convert.ToString(aRow["channel"])),
                WorkStatusId = Int(aRow, "work_status_id"),
                Date = Convert.ToDateTime(aRow["valid_from"]),
                DueDate = Convert.ToDateTime(aRow["valid_to"]),
                PaidOn = (aRow["paid_on"] is DBNull ? (DateTime?)null : Convert.ToDateTime(aRow["paid_on"])),
                Amount = lAmount,
                Vat = RoundMoney(Dec(aRow, "vat")),
                Remainder = lRemainder,
                Reminders = Int(aRow, "reminder_level") ?? 0,
                OwnerId = Convert.ToInt32(aRow["owner_id"]),
                CreatedBy = Text(aRow, "created_by"),
                CreatedByName = ActorName(Text(aRow, "created_by")),
                StructuredMsg = Text(aRow, "structured_msg"),
                Note = Text(aRow, "note"),
                Printed = (!(aRow["printed"] is DBNull) && Convert.ToBoolean(aRow["printed"])),
                PeppolStatus = Text(aRow, "peppol_status"),
                Mailed = (Convert.ToInt32(aRow["mailed"]) == 1),
                ToTransfer = Math.Max(0, RoundMoney(Dec(aRow, "to_transfer")))
            };
        }

        // One list row for the "back to the list" refresh. Same hybrid expressions
        // and joins as Search, so status, channel, mail, paid and transfer stay consistent (§1).
        public InvoiceListRow GetRow(int aInvoiceId)
        {
            // Uses the same columns and FromSql as Search. In the status CASE the first match
            // wins: a negative id gives 0; type 1 gives 6 when the remainder is at most -0.005,
            // otherwise 7; full crediting gives 5; a settled remainder gives 3; a positive
            // past-due remainder on types 0 or 2 gives 4; a partial remainder gives 2; anything
            // else gives 1. For example an invoice of type 0 with total 100, remainder 40 and a
            // due date before today gives 4, not 2.
            using (DataSet lSet = Fill(@"
            SELECT i.invoice_id, i.invoice_type, i.relation_id, i.customer, i.customer_name, i.member_id, i.vat_nbr,
                   i.work_status_id, i.draft_ref, i.valid_from, i.valid_to, i.amount, i.vat, i.remainder, i.reminder_level,
                   i.owner_id, i.created_by, i.structured_msg, i.note, i.printed, i.peppol_status,
                   x.sys_status, x.channel, ISNULL(pp.paid_on, CASE WHEN x.sys_status = 3 THEN i.paid_on END) AS paid_on, pp.paid_sum, CASE WHEN ms.mailed IS NULL THEN 0 ELSE 1 END AS mailed, tf.to_transfer
            " + FromSql + @" WHERE i.invoice_id = @id",
                ("@id", aInvoiceId), ("@today", Now.Date)))
            {
                // An unknown id gives null rather than an exception, which GetDetail relies on.
                return lSet.Tables[0].Rows.Count == 0 ? null : ReadRow(lSet.Tables[0].Rows[0]);
            }
        }

        // The conversion already bookkeeps a draft under its number: hand the user that one
        // instead of piling up duplicates.
        public int DraftIdByRef(int aDraftRef, int aOwnerId)
        {
            // Only negative ids carry a draft reference. The owner's own draft comes first, and
            // among equal ranks the highest id wins, that is the one closest to zero.
            using (DataSet lSet = Fill(@"SELECT TOP 1 invoice_id FROM Pos.STINVOICE WHERE invoice_id < 0 AND draft_ref = @ref
            ORDER BY CASE WHEN owner_id = @owner THEN 0 ELSE 1 END, invoice_id DESC",
                ("@ref", aDraftRef), ("@owner", aOwnerId)))
            {
                // When no draft has this reference the method returns 0, which is never a valid
                // draft id since drafts are negative.
                return lSet.Tables[0].Rows.Count == 0 ? 0 : Convert.ToInt32(lSet.Tables[0].Rows[0]["invoice_id"]);
            }
        }

        // API actions store an api key id instead of an employee; resolve on the way out (§16, LIST_PLAN.md).
        // Key names are read once per instance.
        public string ActorName(string aStored)
        {
            // Only values of exactly "API key" followed by digits are resolved. For example "API
            // key 17" becomes the translated "Via API" label, " · ", and key 17's description. Any
            // other value comes back unchanged, and null becomes empty.
            Match lParts = Regex.Match(aStored ?? string.Empty, @"^API key (\d+)$");
            if (!lParts.Success)
                return aStored ?? string.Empty;

            // The key table is read once per store instance, and the whole table is loaded on
            // first use.
            if (mApiKeys == null)
            {
                mApiKeys = new Dictionary<int, string>();
                // A failing read is logged and leaves an empty dictionary. Names then fall back to
                // the numbered label instead of breaking the list.
                try
                {
                    using (DataSet lSet = Fill(@"SELECT api_key_id, description FROM General.STAPIKEY"))
                    {
                        foreach (DataRow lRow in lSet.Tables[0].Rows)
                            mApiKeys[Convert.ToInt32(lRow["api_key_id"])] = Text(lRow, "description");
                    }
                }
                catch (Exception ex)
                {
                    ConnectedUser.InsertLoggingError(ex, "InvoiceV2Store.ActorName");
                }
            }

            int lKeyId = int.Parse(lParts.Groups[1].Value);
            // A missing key or an empty description falls back to a translated label formatted
            // with the key id.
            string lName = (mApiKeys.TryGetValue(lKeyId, out string lDescription) && lDescription.Length > 0
                ? lDescription : Tx("lbuPeberiaZ6VixXgt", "sleutel {0}", lKeyId));
            return Tx("lblInvoiceV2ViaApi", "Via API", Array.Empty<object>()) + " · " + lName;
        }

        // Resource text with a fallback when the key has no translation.
        private string Tx(string aKey, string aFallback, params object[] aArgs)
        {
            // Translate returning empty, or returning the key itself, counts as missing, and the
            // fallback text is used.
            string lText = Translate(aKey);
            if (string.IsNullOrEmpty(lText) || lText == aKey)
                lText = aFallback;
            // Formatting happens only when arguments are given, so fallback text with braces but
            // no arguments is returned as is.
            return (aArgs.Length == 0 ? lText : string.Format(lText, aArgs));
        }

        // Detail page: one document, with lines and payments, one round trip (§2).
        public InvoiceV2Detail GetDetail(int aInvoiceId)
        {
            // The list row is loaded first. An unknown id returns null before the larger detail
            // batch runs.
            InvoiceListRow lRow = GetRow(aInvoiceId);
            if (lRow == null)
                return null;

            // The batch returns six tables in order: lines, payments with method and transfer
            // source, the history log, the header fields, sent mails, and the credit notes
            // pointing at this document.
            using (DataSet lSet = Fill(@"
            SELECT * FROM Pos.STINVOICELINE WHERE invoice_id = @id ORDER BY line_seq_no;
            SELECT p.payment_id, p.created_on, p.amount, p.note, p.created_by, p.pay_id, s.description AS pay_name, p.transfer_payment_id,
                   src.invoice_id AS source_invoice_id, src.created_on AS source_received_on
            FROM Pos.STINVOICEPAYMENT p
            LEFT JOIN General.STPAY s ON s.pay_id = p.pay_id
            LEFT JOIN Pos.STINVOICEPAYMENT src ON src.payment_id = p.transfer_payment_id
            WHERE p.invoice_id = @id ORDER BY p.created_on, p.payment_id;
            SELECT emp_name, value_type, old_value, new_value, logged_on FROM Pos.STINVOICEHISTORY WHERE INVOICE_id = @id ORDER BY logged_on, history_sequence_no;
            SELECT ref_yours, ref_ours, sent_on, peppol_sent_on, peppol_status, interfaced_on, credit_for_invoice_id, customer_email, street, zip, city, country_code,
                   created_on, created_by, channel, reminder1_sent_on, reminder2_sent_on, reminder3_sent_on
            FROM Pos.STINVOICE WHERE invoice_id = @id;
            SELECT recipient_address, sent_on, sender FROM Planner.STSENTITEMS WHERE invoice_id = @id ORDER BY sent_on;
            SELECT invoice_id, created_on, created_by, amount FROM Pos.STINVOICE WHERE credit_for_invoice_id = @id AND invoice_id > 0 ORDER BY created_on;",
                ("@id", aInvoiceId)))
            {
                InvoiceV2Detail lDetail = new InvoiceV2Detail { Row = lRow };
                // Lines are read in line_seq_no order through InvoiceDrafts.ReadLine, the same
                // reader the draft code uses.
                foreach (DataRow lLine in lSet.Tables[0].Rows)
                    lDetail.Lines.Add(InvoiceDrafts.ReadLine(lLine));

                // A payment with a transfer_payment_id gets the source payment's invoice and date,
                // which BuildHistory then shows as a transfer.
                foreach (DataRow lRowPayment in lSet.Tables[1].Rows)
                    lDetail.Payments.Add(new InvoiceV2Payment
                    {
                        Id = Convert.ToInt32(lRowPayment["payment_id"]),
                        PaidOn = Convert.ToDateTime(lRowPayment["created_on"]),
                        Amount = RoundMoney(Dec(lRowPayment, "amount")),
                        Note = Text(lRowPayment, "note"),
                        CreatedBy = ActorName(Text(lRowPayment, "created_by")),
                        Method = Text(lRowPayment, "pay_name"),
                        SourceInvoiceId = Int(lRowPayment, "source_invoice_id"),
                        SourceReceivedOn = (lRowPayment["source_received_on"] is DBNull ? (DateTime?)null : Convert.ToDateTime(lRowPayment["source_received_on"]))
                    });

                // The header table has a row here, because GetRow already found the same invoice
                // id.
                DataRow lHead = lSet.Tables[3].Rows[0];
                // History is built after the payments list, because it reuses those payment
                // objects with their resolved names and methods.
                lDetail.History = BuildHistory(lRow, lHead, lSet.Tables[2], lSet.Tables[4], lSet.Tables[5], lDetail.Payments);
                lDetail.RefYours = Text(lHead, "ref_yours");
                lDetail.RefOurs = Text(lHead, "ref_ours");
                // The send date prefers sent_on, then peppol_sent_on, then interfaced_on, and
                // stays null when all three are empty.
                lDetail.SentOn = (lHead["sent_on"] is DBNull ? (!(lHead["peppol_sent_on"] is DBNull) ? (DateTime?)Convert.ToDateTime(lHead["peppol_sent_on"]) : (!(lHead["interfaced_on"] is DBNull) ? (DateTime?)Convert.ToDateTime(lHead["interfaced_on"]) : (DateTime?)null)) : (DateTime?)Convert.ToDateTime(lHead["sent_on"]));
                lDetail.PeppolStatus = Text(lHead, "peppol_status");
                lDetail.CreditForInvoiceId = Int(lHead, "credit_for_invoice_id");
                // Every credit note with a positive id that points at this document is listed. The
                // reverse link is the single CreditForInvoiceId.
                foreach (DataRow lRowCredit in lSet.Tables[5].Rows)
                    lDetail.CreditedBy.Add(Convert.ToInt32(lRowCredit["invoice_id"])); // several credits possible, one original

                // the delivery details are the overridable per-document values (§5.3), what really goes to the customer
                lDetail.Email = Text(lHead, "customer_email");
                // The address fields come from the document header rather than the member, as the
                // comment above describes.
                lDetail.Street = Text(lHead, "street");
                lDetail.Zip = Text(lHead, "zip");
                lDetail.City = Text(lHead, "city");

                // VAT table: lines with a total, grouped per rate, base/tax per rate (§3.2, §11.1A)
                foreach (IGrouping<decimal, DataRow> lGroup in lSet.Tables[0].AsEnumerable()
                    .Where(lLine => !(lLine["line_total"] is DBNull))
                    .GroupBy(lLine => Dec(lLine, "vat"))
                    .OrderByDescending(lRateGroup => lRateGroup.Key))
                {
                    // Lines with a null line_total are skipped, and a null rate groups as 0. Tax
                    // is computed on the summed base of each rate and then rounded. For example
                    // bases of 100 and 50 at rate 21 give a base of 150 and tax of 31.50.
                    decimal lBase = lGroup.Sum(lLine => Dec(lLine, "line_total"));
                    lDetail.VatRates.Add(new InvoiceV2VatRate { Rate = lGroup.Key, Base = RoundMoney(lBase), Vat = RoundMoney(lBase * lGroup.Key / 100) });
                }
                // Both figures come from the list row. For example a total of 121 with VAT 21 and
                // remainder 21 gives 100 excluding VAT and 100 paid.
                lDetail.TotalExcl = RoundMoney(lRow.Amount - lRow.Vat);
                lDetail.Paid = RoundMoney(lRow.Amount - lRow.Remainder);
                return lDetail;
            }
        }

        // One chronological timeline per document (§8.2), reconstructed from what the document already knows.
        private List<InvoiceV2HistoryItem> BuildHistory(InvoiceListRow aRow, DataRow aHead, DataTable aLog, DataTable aMails,
            DataTable aCredits, List<InvoiceV2Payment> aPayments)
        {
            // The sign is written separately from the absolute rounded value, formatted with the
            // nl-BE culture. For example -1234.5 becomes "-1.234,50 €".
            string Money(decimal aAmount) => (aAmount < 0 ? "-" : "") + Math.Abs(RoundMoney(aAmount)).ToString("#,##0.00", new CultureInfo("nl-BE")) + " €";
            // Null dates give null. The callers then skip the entry instead of inventing a date.
            DateTime? On(DataRow aSource, string aColumn) => (aSource[aColumn] is DBNull ? (DateTime?)null : Convert.ToDateTime(aSource[aColumn]));
            List<InvoiceV2HistoryItem> lItems = new List<InvoiceV2HistoryItem>();
            string lDocName = DocTypeName(aRow.DocType);

            // creation: logged "C-1234" draft, else the sales document itself (§1, §8.2)
            DataRow lDraft = aLog.AsEnumerable().FirstOrDefault(lHist => Regex.IsMatch(Text(lHist, "new_value"), @"^C-\d{4,}$") && Text(lHist, "old_value").Length == 0);
            if (lDraft != null)
                lItems.Add(new InvoiceV2HistoryItem { Kind = "created", What = Tx("lblInvoiceV2EvDraftCreated", "Concept {0} aangemaakt", Text(lDraft, "new_value")),
                    By = ActorName(Text(lDraft, "emp_name")), On = Convert.ToDateTime(lDraft["logged_on"]) });
            else if (On(aHead, "created_on") is DateTime lCreated) // rows without a date are skipped, never minDate
                lItems.Add(new InvoiceV2HistoryItem { Kind = "created", What = Tx("lblInvoiceV2EvCreated", "{0} aangemaakt", lDocName),
                    By = ActorName(Text(aHead, "created_by")), On = lCreated });

            // send: the electronic timestamp the send paths recorded; channel none = banked without sending (§6.3)
            string lChannel = aRow.Channel ?? string.Empty;
            // sent_on is shared by several send events below, so it is read once.
            DateTime? lSent = On(aHead, "sent_on");
            // A send entry is added when the channel is peppol or a peppol timestamp exists. It
            // uses peppol_sent_on, else sent_on, and adds nothing when both are empty.
            if (lChannel == "peppol" || On(aHead, "peppol_sent_on") != null)
            {
                DateTime? lPeppol = On(aHead, "peppol_sent_on") ?? lSent;
                if (lPeppol != null)
                    lItems.Add(new InvoiceV2HistoryItem { Kind = "sent", What = Tx("lblpeppolsenton", "Verstuurd via Peppol", Array.Empty<object>()), Detail = Text(aHead, "peppol_status"), On = lPeppol.Value });
            }
            if (On(aHead, "interfaced_on") is DateTime lInterfaced)
                lItems.Add(new InvoiceV2HistoryItem { Kind = "sent", What = Tx("lblcodaboxsenton", "Verstuurd naar CodaBox", Array.Empty<object>()), On = lInterfaced });
            if (lChannel == "none" && lSent != null) // printed, or marked sent without carrier
                lItems.Add(new InvoiceV2HistoryItem { Kind = "sent", What = Tx("lblInvoiceV2EvBooked", "Geboekt zonder versturen", Array.Empty<object>()), On = lSent.Value });

            // Each mail with a date becomes its own entry, with the recipient as detail.
            foreach (DataRow lMail in aMails.Rows)
                if (On(lMail, "sent_on") is DateTime lMailed)
                    lItems.Add(new InvoiceV2HistoryItem { Kind = "mail", What = Tx("lblInvoiceV2Mailed", "Verstuurd per e-mail", Array.Empty<object>()), Detail = Text(lMail, "recipient_address"), On = lMailed });
            // mailed without a sent item: the marked send date itself
            if (lChannel == "email" && aMails.Rows.Count == 0 && lSent != null)
                lItems.Add(new InvoiceV2HistoryItem { Kind = "mail", What = Tx("lblInvoiceV2Mailed", "Verstuurd per e-mail", Array.Empty<object>()), Detail = Text(aHead, "customer_email"), On = lSent.Value });

            // A credit note's payments are shown as refunds rather than received payments.
            bool lIsCredit = (aRow.DocType == (int)InvoiceType.CreditNote);
            foreach (InvoiceV2Payment lPayment in aPayments)
            {
                // A transferred payment is labelled with its source pro forma id, whatever the
                // document type.
                string lWhat = (lPayment.SourceInvoiceId != null ? Tx("lblInvoiceV2TransferredFrom", "Overgeboekt van pro forma {0}", lPayment.SourceInvoiceId.Value)
                              : (lIsCredit ? Tx("lblOrderSourceRefund", "Terugbetaling") : Tx("lblInvoiceV2EvPayment", "Betaling ontvangen")));
                // Empty parts are dropped, and transfers leave the note out. For example a payment
                // of -50 with a method and no note gives "50,00 €" and the method joined by " · ".
                string lDetail = string.Join(" · ", new[] { Money(Math.Abs(lPayment.Amount)), lPayment.Method, (lPayment.SourceInvoiceId != null ? "" : lPayment.Note) }.Where(lPart => !string.IsNullOrWhiteSpace(lPart)));
                lItems.Add(new InvoiceV2HistoryItem { Kind = (lPayment.SourceInvoiceId != null ? "transfer" : (lIsCredit ? "refund" : "payment")), What = lWhat,
                    Detail = lDetail, By = lPayment.CreatedBy, On = lPayment.PaidOn });
            }

            // Reminder dates are read from reminder1_sent_on to reminder3_sent_on. Each date that
            // is set adds one entry with its level.
            for (int lLevel = 1; lLevel <= 3; lLevel++)
                if (On(aHead, "reminder" + lLevel + "_sent_on") is DateTime lReminded)
                    lItems.Add(new InvoiceV2HistoryItem { Kind = "reminder", What = Tx("lblInvoiceV2EvReminder", "Herinnering {0} verstuurd", lLevel), On = lReminded });

            // this document's credits; the credited original is annotated from the other side
            foreach (DataRow lCredit in aCredits.Rows)
                lItems.Add(new InvoiceV2HistoryItem { Kind = "credit", What = Tx("lblInvoiceV2EvCreditNote", "Creditnota {0} gemaakt", Convert.ToInt32(lCredit["invoice_id"])),
                    Detail = Money(Math.Abs(Dec(lCredit, "amount"))), By = ActorName(Text(lCredit, "created_by")), On = Convert.ToDateTime(lCredit["created_on"]) });
            // For a credit note, the creation entry's detail names the invoice it credits. Nothing
            // is added when there is no creation entry.
            if (lIsCredit && Int(aHead, "credit_for_invoice_id") is int lOriginalId)
            {
                // At most one creation entry is added above, so the first one found is that entry.
                InvoiceV2HistoryItem lCreation = lItems.FirstOrDefault(lEntry => lEntry.Kind == "created");
                if (lCreation != null)
                    lCreation.Detail = Tx("lblInvoiceV2EvCreditFor", "Crediteert factuur {0}", lOriginalId);
            }

            // OrderByDescending is a stable sort, so entries with equal timestamps keep the order
            // in which they were added.
            return lItems.OrderByDescending(lEntry => lEntry.On).ToList(); // newest first
        }

        // Display name of a document type.
        public string DocTypeName(int aDocType)
        {
            // Labels are translated with Dutch fallbacks. Any type not listed, including the plain
            // invoice type, gets the invoice label.
            switch (aDocType)
            {
                case (int)InvoiceType.CreditNote:
                    return Tx("lblInvoiceV2CreditNote", "Creditnota", Array.Empty<object>());
                case (int)InvoiceType.Proforma:
                    return Tx("lblInvoiceV2Proforma", "Pro forma", Array.Empty<object>());
                case (int)InvoiceType.Quote:
                    return Tx("lblquote", "Offerte", Array.Empty<object>());
                case (int)InvoiceType.Other:
                    return Tx("lblInvoiceV2Order", "Order", Array.Empty<object>());
                case (int)InvoiceType.SelfBilling:
                    return Tx("lblInvoiceV2SelfBilling", "Self-billing", Array.Empty<object>());
                default:
                    return Tx("lblinvoice", "Factuur", Array.Empty<object>());
            }
        }

        // creator filter options: the most used createdBy values of the last two years
        public List<InvoiceCreator> GetCreatorOptions(List<int> aOwnerIds)
        {
            // Each distinct stored value becomes one option. The raw value stays the filter value,
            // and the display name goes through ActorName.
            return GetCreators(aOwnerIds).Select(lCreated => new InvoiceCreator { Value = lCreated, Name = ActorName(lCreated) }).ToList(); // API key names resolved same as the list
        }

        /// <summary>
        /// Returns at most twelve creator values from the last two years, with spacing normalised
        /// the same way the CreatedBy filter normalises it, so an option matches its rows.
        /// </summary>
        public List<string> GetCreators(List<int> aOwnerIds)
        {
            // An empty or null owner list leaves the owner unrestricted.
            string lOwner = (aOwnerIds != null && aOwnerIds.Count > 0 ? " AND owner_id IN (" + string.Join(",", aOwnerIds.Distinct()) + ")" : "");
            // Grouping by the normalised text merges spellings that differ only in spacing. The
            // most frequent values come first.
            using (DataSet lSet = Fill(@"SELECT TOP 12 LTRIM(RTRIM(REPLACE(REPLACE(created_by, '  ', ' '), '  ', ' '))) AS created_by, COUNT(*) AS cnt FROM Pos.STINVOICE
            WHERE ISNULL(created_by, '') <> '' AND valid_from >= DATEADD(year, -2, @today)" + lOwner + @"
            GROUP BY LTRIM(RTRIM(REPLACE(REPLACE(created_by, '  ', ' '), '  ', ' '))) ORDER BY COUNT(*) DESC",
                ("@today", Now.Date)))
            {
                // Values that are empty after trimming are removed, so the list may hold fewer
                // than twelve entries.
                return lSet.Tables[0].AsEnumerable().Select(lRow => Convert.ToString(lRow["created_by"]).Trim()).Where(lName => lName.Length > 0).ToList();
            }
        }

        // Customer lookup: the most recently invoiced members for an empty text, else a match on
        // name, company, e-mail, VAT number or a member id typed straight in.
        public List<InvoiceCustomerHit> SearchCustomers(string aText, int aMax = 8)
        {
            // The result size is held between 1 and 20, so the value placed in TOP is always a
            // small positive int.
            aMax = Math.Min(Math.Max(aMax, 1), 20);
            // Empty text lists the members with the latest invoice creation, newest first.
            if (string.IsNullOrWhiteSpace(aText))
            {
                // The subquery takes each member's newest invoice creation time. Members without
                // invoices never appear here.
                using (DataSet lRecentSet = Fill(@"
                SELECT TOP (" + aMax.ToString() + @") m.member_id, m.name, m.surname, m.company_name, m.fin_vat_nbr, m.email_address, m.company_email
                FROM (SELECT member_id, MAX(created_on) AS last_on FROM Pos.STINVOICE WHERE member_id IS NOT NULL GROUP BY member_id) r
                JOIN Member.STMEMBER m ON m.member_id = r.member_id
                ORDER BY r.last_on DESC"))
                {
                    return lRecentSet.Tables[0].AsEnumerable().Select(ReadCustomerHit).ToList();
                }
            }

            // person/company halves in either word order; digits also match a member id,
            // and the VAT match drops dots and spaces on both sides.
            string lSearch = aText.Trim();
            // The VAT pattern keeps only letters and digits of the typed text. The SQL side drops
            // dots and spaces, so "12.34 56" matches a stored "123 456".
            List<(string, object)> lSqlParams = new List<(string, object)>
            {
                ("@q", ContainsPattern(lSearch)),
                ("@qvat", ContainsPattern(new string(lSearch.Where(char.IsLetterOrDigit).ToArray())))
            };
            string lIdMatch = "";
            // Numeric text also matches the member id exactly, in addition to the text matches.
            if (int.TryParse(lSearch, out int lMemberId))
            {
                lIdMatch = " OR m.member_id = @id";
                lSqlParams.Add(("@id", lMemberId));
            }
            // Both name orders are tried so that "surname name" and "name surname" both match.
            // Company name hits sort first, then name and surname.
            using (DataSet lSet = Fill(@"
            SELECT TOP (" + aMax.ToString() + @") m.member_id, m.name, m.surname, m.company_name, m.fin_vat_nbr, m.email_address, m.company_email
            FROM Member.STMEMBER m
            WHERE (
                  (ISNULL(m.surname, '') + ' ' + ISNULL(m.name, '')) LIKE @q ESCAPE '\'
               OR (ISNULL(m.name, '') + ' ' + ISNULL(m.surname, '')) LIKE @q ESCAPE '\'
               OR m.company_name LIKE @q ESCAPE '\'
               OR m.email_address LIKE @q ESCAPE '\' OR m.company_email LIKE @q ESCAPE '\'
               OR REPLACE(REPLACE(ISNULL(m.fin_vat_nbr, ''), '.', ''), ' ', '') LIKE @qvat ESCAPE '\'" + lIdMatch + @")
            ORDER BY CASE WHEN m.company_name LIKE @q ESCAPE '\' THEN 0 ELSE 1 END, m.name, m.surname", lSqlParams.ToArray()))
            {
                return lSet.Tables[0].AsEnumerable().Select(ReadCustomerHit).ToList();
            }
        }

        private static InvoiceCustomerHit ReadCustomerHit(DataRow aRow)
        {
            // The person part is "surname name", trimmed so that a missing half leaves no stray
            // space.
            string lPerson = (Text(aRow, "surname") + " " + Text(aRow, "name")).Trim();
            string lCompany = Text(aRow, "company_name");
            // With a company, Name is the company and Person the contact. Otherwise Name is the
            // person and Person is empty. The company e-mail is used only when it contains "@".
            return new InvoiceCustomerHit
            {
                MemberId = Convert.ToInt32(aRow["member_id"]),
                Name = (lCompany.Length > 0 ? lCompany : lPerson),
                Person = (lCompany.Length > 0 ? lPerson : string.Empty),
                VatNumber = Text(aRow, "fin_vat_nbr").ToUpperInvariant(),
                Email = (Text(aRow, "company_email").Contains("@") ? Text(aRow, "company_email") : Text(aRow, "email_address"))
            };
        }

        // Member's open amount on sales documents, for the customer switch modal (§6.5).
        public decimal GetCustomerOpen(int aMemberId)
        {
            // Only numbered documents of types 0 and 2 with a positive remainder count, so credits
            // and negative remainders do not lower the sum.
            using (DataSet lSet = Fill(@"SELECT ISNULL(SUM(remainder), 0) AS open_sum FROM Pos.STINVOICE
            WHERE member_id = @m AND invoice_id > 0 AND invoice_type IN (0, 2) AND remainder > 0", ("@m", aMemberId)))
            {
                // SUM over no rows is turned into 0 by ISNULL, so the single row always has a
                // number.
                return RoundMoney(Convert.ToDecimal(lSet.Tables[0].Rows[0]["open_sum"]));
            }
        }

        // A customer's saved documents next to a draft, newest first, each flagged when it is the
        // source of an advance that is still open (§6.5).
        public List<InvoiceHistoryDoc> GetCustomerHistory(int aMemberId, int aExceptInvoiceId = 0)
        {
            // Advances are loaded first so that each history row can be flagged. Those applied to
            // the excluded draft count too.
            List<InvoiceAdvance> lAdvances = GetOpenAdvances(aMemberId, aExceptInvoiceId);
            // Only numbered documents of the member are listed, minus the excluded id. The first
            // line and line count come from correlated subqueries.
            using (DataSet lSet = Fill(@"
            SELECT i.invoice_id, i.invoice_type, i.draft_ref, i.valid_from, i.amount, i.remainder, x.sys_status,
                   (SELECT TOP 1 l.description FROM Pos.STINVOICELINE l WHERE l.invoice_id = i.invoice_id ORDER BY l.line_seq_no) AS first_line,
                   (SELECT COUNT(*) FROM Pos.STINVOICELINE l WHERE l.invoice_id = i.invoice_id) AS line_count
            " + FromSql + @"
            WHERE i.member_id = @m AND i.invoice_id <> @except AND i.invoice_id > 0
            ORDER BY i.valid_from DESC, i.invoice_id DESC",
                ("@m", aMemberId), ("@except", aExceptInvoiceId), ("@today", Now.Date)))
            {
                // For example a first line "Repair" on a document with three lines gives the
                // summary "Repair (+2)".
                return lSet.Tables[0].AsEnumerable().Select(lRow =>
                {
                    int lId = Convert.ToInt32(lRow["invoice_id"]);
                    string lFirstLine = Text(lRow, "first_line");
                    decimal lAmount = RoundMoney(Dec(lRow, "amount"));
                    decimal lRemainder = RoundMoney(Dec(lRow, "remainder"));
                    int lLineCount = Convert.ToInt32(lRow["line_count"]);
                    return new InvoiceHistoryDoc
                    {
                        Id = lId,
                        Number = lId.ToString(),
                        DocType = Convert.ToInt32(lRow["invoice_type"]),
                        Date = Convert.ToDateTime(lRow["valid_from"]),
                        Amount = lAmount,
                        Remainder = lRemainder,
                        Status = (InvoiceSystemStatus)Convert.ToInt32(lRow["sys_status"]),
                        Summary = (lLineCount > 1 ? lFirstLine + " (+" + (lLineCount - 1).ToString() + ")" : lFirstLine),
                        HasOpenAdvance = lAdvances.Any(lAdv => lAdv.SourceInvoiceId == lId)
                    };
                }).ToList();
            }
        }

        // Open advances of a member: advance article lines on paid invoices and payments received on
        // pro formas, minus what other documents already took; the part used by the draft is flagged as applied here.
        public List<InvoiceAdvance> GetOpenAdvances(int aMemberId, int aDraftId = 0)
        {
            // Passing int.MinValue when there is no draft leaves every deduction in "deducted" and
            // makes "here" zero. The first table holds advance lines on settled, uncredited
            // invoices per VAT rate. The second holds pro forma payments that are not themselves
            // transfers.
            using (DataSet lSet = Fill(@"
            -- advance articles on paid invoices, per source invoice and VAT rate, minus the deductions elsewhere
            SELECT i.invoice_id, i.invoice_type, MIN(l.description) AS description, MIN(l.SHORTCODE) AS shortcode, ISNULL(l.vat, 0) AS vat,
                   SUM(l.unit_price * l.quantity * (1 + ISNULL(l.vat, 0) / 100.0) * (1 - ISNULL(l.reduction_perc, 0) / 100.0)) AS gross,
                   ISNULL((SELECT -SUM(d.unit_price * d.quantity * (1 + ISNULL(d.vat, 0) / 100.0)) FROM Pos.STINVOICELINE d
                           WHERE d.advance_invoice_id = i.invoice_id AND ISNULL(d.vat, 0) = ISNULL(l.vat, 0) AND d.invoice_id <> @draft), 0) AS deducted,
                   ISNULL((SELECT -SUM(d.unit_price * d.quantity * (1 + ISNULL(d.vat, 0) / 100.0)) FROM Pos.STINVOICELINE d
                           WHERE d.advance_invoice_id = i.invoice_id AND ISNULL(d.vat, 0) = ISNULL(l.vat, 0) AND d.invoice_id = @draft), 0) AS here
            FROM Pos.STINVOICE i
            JOIN Pos.STINVOICELINE l ON l.invoice_id = i.invoice_id AND l.advance_invoice_id IS NULL
            JOIN Pos.STPOSITEM a ON a.SHORTCODE = l.SHORTCODE AND ISNULL(a.is_advance, 0) = 1
            WHERE i.member_id = @m AND i.invoice_id > 0 AND i.invoice_type IN (0, 2) AND ABS(i.remainder) < 0.005
              AND ISNULL(l.SHORTCODE, '') <> '' AND l.unit_price > 0
              -- a credited invoice was reversed, not paid: its advance was never received
              AND NOT EXISTS (SELECT 1 FROM Pos.STINVOICE c WHERE c.credit_for_invoice_id = i.invoice_id AND c.invoice_id > 0)
            GROUP BY i.invoice_id, i.invoice_type, ISNULL(l.vat, 0);

            -- payments received on a pro forma, minus what earlier invoices already took over (a transfer can be partial)
            SELECT p.payment_id, p.invoice_id, p.amount, p.created_on, s.description AS pay_name,
                   (SELECT ISNULL(SUM(t.amount), 0) FROM Pos.STINVOICEPAYMENT t WHERE t.transfer_payment_id = p.payment_id AND t.invoice_id <> @draft) AS moved,
                   (SELECT ISNULL(SUM(t.amount), 0) FROM Pos.STINVOICEPAYMENT t WHERE t.transfer_payment_id = p.payment_id AND t.invoice_id = @draft) AS here
            FROM Pos.STINVOICEPAYMENT p
            JOIN Pos.STINVOICE i ON i.invoice_id = p.invoice_id
            LEFT JOIN General.STPAY s ON s.pay_id = p.pay_id
            WHERE i.member_id = @m AND i.invoice_type = -1 AND p.amount > 0 AND p.transfer_payment_id IS NULL
            ORDER BY p.created_on;",
                ("@m", aMemberId), ("@draft", (aDraftId == 0 ? int.MinValue : aDraftId)))) // no draft: matches no document
            {
                // Lines come first, in result order, then payments by receipt date.
                List<InvoiceAdvance> lAdvances = new List<InvoiceAdvance>();

                // Each source invoice and VAT rate can give up to two entries: the part applied to
                // this draft and the part still free.
                foreach (DataRow lRow in lSet.Tables[0].Rows)
                {
                    decimal lGross = RoundMoney(Dec(lRow, "gross"));
                    decimal lDeducted = RoundMoney(Dec(lRow, "deducted"));
                    decimal lHere = RoundMoney(Dec(lRow, "here"));
                    // For example a gross of 500, deducted 200 and here 100 give an applied entry
                    // of 100 and an available entry of 200.
                    decimal lAvailable = lGross - lDeducted - lHere;
                    int lId = Convert.ToInt32(lRow["invoice_id"]);
                    if (lHere > 0)
                        lAdvances.Add(lLine(lHere, true));
                    // Leftovers under half a cent are treated as used up and get no entry.
                    if (lAvailable >= (decimal)0.005)
                        lAdvances.Add(lLine(lAvailable, false));
                    // The local function is declared after its calls, which C# allows. It captures
                    // this iteration's row and id.
                    InvoiceAdvance lLine(decimal aAmount, bool aHere) => new InvoiceAdvance
                    {
                        Kind = "line",
                        SourceInvoiceId = lId,
                        SourceNumber = lId.ToString(), // one visible system (§5.1)
                        SourceDocType = Convert.ToInt32(lRow["invoice_type"]),
                        Description = Text(lRow, "description"),
                        ShortCode = Text(lRow, "shortcode"),
                        Vat = Dec(lRow, "vat"),
                        Amount = aAmount,
                        AppliedHere = aHere
                    };
                }

                // Each pro forma payment is split the same way as the lines, into the part applied
                // here and the part still free.
                foreach (DataRow lRow in lSet.Tables[1].Rows)
                {
                    decimal lTotal = Dec(lRow, "amount");
                    decimal lTransferred = Dec(lRow, "moved");
                    decimal lHere = RoundMoney(Dec(lRow, "here"));
                    // For example a payment of 300, 100 moved to other invoices and 50 here give
                    // an applied entry of 50 and an available entry of 150.
                    decimal lAvailable = RoundMoney(lTotal - lTransferred) - lHere;
                    int lId = Convert.ToInt32(lRow["invoice_id"]);
                    if (lHere > 0)
                        lAdvances.Add(lLine(lHere, true));
                    if (lAvailable >= (decimal)0.005)
                        lAdvances.Add(lLine(lAvailable, false));
                    // Payment entries always carry the pro forma type and their own payment id, so
                    // the caller can transfer from that exact payment.
                    InvoiceAdvance lLine(decimal aAmount, bool aHere) => new InvoiceAdvance
                    {
                        Kind = "payment",
                        SourceInvoiceId = lId,
                        SourceNumber = lId.ToString(),
                        SourceDocType = (int)InvoiceType.Proforma,
                        PaymentId = Convert.ToInt32(lRow["payment_id"]),
                        Amount = aAmount,
                        ReceivedOn = Convert.ToDateTime(lRow["created_on"]),
                        PayMethod = Text(lRow, "pay_name"),
                        AppliedHere = aHere
                    };
                }

                // Entries flagged AppliedHere sit right before the available part of the same
                // source.
                return lAdvances;
            }
        }

        // Per-line extras for the edit modal: the advance flag and the legacy invoice extra text (§5.3,
        // LIST_PLAN.md). Articles without either are absent, the caller defaults to no advance, no extra.
        public Dictionary<int, (bool, string)> GetArticleExtras()
        {
            // Keyed by item id. Only articles marked as advance or with extra text are included.
            Dictionary<int, (bool, string)> lExtras = new Dictionary<int, (bool, string)>();
            using (DataSet lSet = Fill(@"SELECT item_id, ISNULL(is_advance, 0) AS is_advance, invoice_extra FROM Pos.STPOSITEM
            WHERE is_advance = 1 OR invoice_extra IS NOT NULL"))
            {
                // A null is_advance was turned into 0 by the query, so Convert.ToBoolean always
                // receives a number.
                foreach (DataRow aRow in lSet.Tables[0].Rows)
                    lExtras[Convert.ToInt32(aRow["item_id"])] = (Convert.ToBoolean(aRow["is_advance"]), Text(aRow, "invoice_extra"));
                return lExtras;
            }
        }

        /// <summary>
        /// Blank extra text is stored as NULL and other text is trimmed. An unknown item id updates
        /// no row and raises no error.
        /// </summary>
        public void SaveArticleExtras(int aItemId, bool aAdvance, string aExtra)
        {
            Execute(@"UPDATE Pos.STPOSITEM SET is_advance = @a, invoice_extra = @e WHERE item_id = @id",
                ("@id", aItemId), ("@a", aAdvance), ("@e", (string.IsNullOrWhiteSpace(aExtra) ? (object)DBNull.Value : aExtra.Trim())));
        }

        /// <summary>
        /// Work statuses ordered by owner, phase, sort and id. Usage counts every invoice with the
        /// status, whatever its owner, and is computed only when asked for, otherwise 0.
        /// </summary>
        public List<InvoiceWorkStatus> GetWorkStatuses(IEnumerable<int> aOwnerIds = null, bool aWithUsage = false)
        {
            // A null or empty owner set returns the statuses of every owner.
            string lWhere = aOwnerIds != null && aOwnerIds.Any() ? " WHERE w.owner_id IN (" + string.Join(",", aOwnerIds.Distinct()) + ")" : "";
            string lUsage = (aWithUsage ? "(SELECT COUNT(*) FROM Pos.STINVOICE i WHERE i.work_status_id = w.work_status_id)" : "0");
            using (DataSet lSet = Fill("SELECT w.work_status_id, w.owner_id, w.name, w.color, w.phase, w.is_default, w.sort, " + lUsage + @" AS usage
            FROM Pos.STINVOICEWORKSTATUS w" + lWhere + @" ORDER BY w.owner_id, w.phase, w.sort, w.work_status_id"))
            {
                return lSet.Tables[0].AsEnumerable().Select(lRow => new InvoiceWorkStatus
                {
                    Id = Convert.ToInt32(lRow["work_status_id"]),
                    OwnerId = Convert.ToInt32(lRow["owner_id"]),
                    Name = Text(lRow, "name"),
                    Color = Text(lRow, "color"),
                    Phase = (InvoiceWorkPhase)Convert.ToInt32(lRow["phase"]),
                    IsDefault = Convert.ToBoolean(lRow["is_default"]),
                    Sort = Convert.ToInt32(lRow["sort"]),
                    UsageCount = Convert.ToInt32(lRow["usage"])
                }).ToList();
            }
        }

        /// <summary>
        /// Inserts when Id is zero or negative, otherwise updates. The status object passed in is
        /// changed in place and returned.
        /// </summary>
        public InvoiceWorkStatus SaveWorkStatus(InvoiceWorkStatus aStatus)
        {
            // A missing name fails before any database work.
            if (aStatus == null || string.IsNullOrWhiteSpace(aStatus.Name))
                throw new BLException(ReturnCodes.Error, "Name is required");
            // A colour outside InvoiceV2.WorkColors is replaced by "grey" rather than rejected.
            if (!InvoiceV2.WorkColors.Contains(aStatus.Color))
                aStatus.Color = "grey";

            // The trimmed name is cut to 100 characters before both insert and update.
            string lName = Truncate(aStatus.Name.Trim(), 100);
            // A new status gets the next sort number within its owner (0 for the first) and is
            // never the default. On update, the CASE sees the phase before the change, so only a
            // real phase change clears the default. Assignments are then removed from drafts when
            // the phase is 1 and from numbered documents when it is 0.
            if (aStatus.Id <= 0)
            {
                using (DataSet lSet = Fill(@"INSERT INTO Pos.STINVOICEWORKSTATUS (owner_id, name, color, phase, is_default, sort)
                VALUES (@o, @n, @c, @p, 0, ISNULL((SELECT MAX(sort) + 1 FROM Pos.STINVOICEWORKSTATUS WHERE owner_id = @o), 0));
                SELECT CAST(SCOPE_IDENTITY() AS int) AS id;",
                    ("@o", aStatus.OwnerId), ("@n", lName), ("@c", aStatus.Color), ("@p", (int)aStatus.Phase)))
                {
                    // SCOPE_IDENTITY is read in the same batch as the insert, so it returns this
                    // insert's id.
                    aStatus.Id = Convert.ToInt32(lSet.Tables[0].Rows[0]["id"]);
                }
            }
            else
            {
                // a phase change retires the default, assignments in the other phase would become wrong
                Execute(@"UPDATE Pos.STINVOICEWORKSTATUS SET name = @n, color = @c, phase = @p,
                          is_default = CASE WHEN phase <> @p THEN 0 ELSE is_default END
                      WHERE work_status_id = @id AND owner_id = @o;
                      UPDATE Pos.STINVOICE SET work_status_id = NULL WHERE work_status_id = @id
                          AND ((@p = 0 AND invoice_id > 0) OR (@p = 1 AND invoice_id < 0));",
                    ("@id", aStatus.Id), ("@o", aStatus.OwnerId), ("@n", lName), ("@c", aStatus.Color), ("@p", (int)aStatus.Phase));
            }
            // The caller gets the same object, with the new Id after an insert and possibly the
            // replaced colour.
            return aStatus;
        }

        // At most one default per phase and owner; a duplicate flag would make the new-document pick
        // arbitrary (§8.5), the admin page flips the flag instead of checking a second box.
        public void SetDefaultWorkStatus(int aOwnerId, int aWorkStatusId)
        {
            // Reads the status's phase for this owner, then in one update sets its flag to 1 and
            // every other status of that owner and phase to 0. An unknown id or another owner's id
            // changes nothing.
            Execute(@"DECLARE @p tinyint = (SELECT phase FROM Pos.STINVOICEWORKSTATUS WHERE work_status_id = @id AND owner_id = @o);
                  IF @p IS NOT NULL
                      UPDATE Pos.STINVOICEWORKSTATUS SET is_default = CASE WHEN work_status_id = @id THEN 1 ELSE 0 END
                      WHERE owner_id = @o AND phase = @p;",
                ("@id", aWorkStatusId), ("@o", aOwnerId));
        }

        // deleting a used status requires a reassignment (§8.5)
        public void DeleteWorkStatus(int aOwnerId, int aWorkStatusId, int? aReplacementId)
        {
            // Usage is loaded so that a status still in use cannot be deleted without a
            // replacement.
            List<InvoiceWorkStatus> lStatuses = GetWorkStatuses(new[] { aOwnerId }, true);
            // Only the given owner's statuses are searched, so another owner's id is reported as
            // not found.
            InvoiceWorkStatus lStatus = lStatuses.FirstOrDefault(lItem => lItem.Id == aWorkStatusId)
                ?? throw new BLException(ReturnCodes.Error, "Work status not found");
            // A used status needs a replacement that exists for the same owner, differs from the
            // status and has the same phase.
            if (lStatus.UsageCount > 0)
            {
                InvoiceWorkStatus lReplacement = (aReplacementId != null ? lStatuses.FirstOrDefault(lItem => lItem.Id == aReplacementId.Value) : null);
                if (lReplacement == null || lReplacement.Id == lStatus.Id || lReplacement.Phase != lStatus.Phase)
                    throw new BLException(ReturnCodes.Error, "Choose a replacement in the same phase");
            }

            // Reassigning and deleting run in one transaction. For an unused status @r is NULL,
            // and the first update finds no rows because the usage count was zero.
            Execute(@"BEGIN TRAN;
                  UPDATE Pos.STINVOICE SET work_status_id = @r WHERE work_status_id = @id;
                  DELETE FROM Pos.STINVOICEWORKSTATUS WHERE work_status_id = @id AND owner_id = @o;
                  COMMIT;",
                ("@id", aWorkStatusId), ("@o", aOwnerId), ("@r", (object)aReplacementId ?? DBNull.Value));
        }

        // default status id of a phase, null if none set (edit modal default and new-document default, §8.2, §8.5)
        public int? DefaultWorkStatusId(int aOwnerId, InvoiceWorkPhase aPhase = InvoiceWorkPhase.Concept)
        {
            // Returns the first default of the phase in sort order. SetDefaultWorkStatus keeps at
            // most one per phase.
            return GetWorkStatuses(new[] { aOwnerId }, false).FirstOrDefault(lStatus => lStatus.IsDefault && lStatus.Phase == aPhase)?.Id;
        }

        // management right separate from document rights: settings right or one of the configured user groups
        public bool MayManageWorkStatuses(Employee aEmployee)
        {
            // A null employee never gets the right.
            if (aEmployee == null)
                return false;

            if (aEmployee.AllowSettings)
                return true;
            else
            {
                // The parameter holds a comma-separated list of group ids. Entries are trimmed and
                // empty ones dropped, so " 3, 7 ,," gives "3" and "7".
                string lRoles = GetParameterValue("invoice_workstatus_roles", 0);
                List<string> lGroups = lRoles.Split(',').Select(lGroup => lGroup.Trim()).Where(lGroup => lGroup.Length > 0).ToList();
                // Group ids compare as text, so each entry must be written exactly as the group id
                // converts to a string.
                return lGroups.Contains(Convert.ToString(aEmployee.GroupId));
            }
        }

        /// <summary>
        /// Returns a LIKE pattern for contains-matching. It only works together with the ESCAPE '\'
        /// clause used in every query that binds it.
        /// </summary>
        internal static string ContainsPattern(string aText)
        {
            // escape \, %, _, [ so a customer name can't broaden the search
            string lEscaped = aText.Trim()
                .Replace("\\", "\\\\")
                .Replace("%", "\\%")
                .Replace("_", "\\_")
                .Replace("[", "\\[");
            // For example "50%_off" becomes "%50\%\_off%". The backslash is doubled first so that
            // backslashes added later are not escaped again.
            return "%" + lEscaped + "%";
        }

        // an amount typed in any plausible form, false when the text is not an amount at all
        public static bool TryParseAmount(string aText, out decimal aAmount)
        {
            // The out value is set to 0 first, so it is defined even when the method returns
            // false.
            aAmount = 0;
            if (string.IsNullOrWhiteSpace(aText))
                return false;
            // The euro sign and all spaces are removed, so "€ 1 234,50" is read as "1234,50".
            string lText = aText.Replace("€", "").Replace(" ", "").Trim();
            // Any character other than digits, comma, dot or minus rejects the text. For example
            // "C-1234" is not an amount.
            if (lText.Length == 0 || lText.Any(lChar => !(char.IsDigit(lChar) || lChar == ',' || lChar == '.' || lChar == '-')))
                return false;
            // A comma marks the decimal point, and dots before it are thousands. For example
            // "1.234,50" becomes "1234.50".
            if (lText.Contains(','))
                lText = lText.Replace(".", "").Replace(',', '.');
            else if (Regex.IsMatch(lText, @"^-?\d{1,3}(\.\d{3})+$"))
                lText = lText.Replace(".", "");
            // Parsing uses the invariant culture, after the text has been normalised to a dot as
            // decimal point. Text like "1.2.3" still fails here.
            return decimal.TryParse(lText, NumberStyles.Number, CultureInfo.InvariantCulture, out aAmount);
        }

        internal static string Text(DataRow aRow, string aColumn)
        {
            // Database nulls and whitespace-only values both become an empty string, so callers
            // can test Length without a null check.
            return (aRow[aColumn] is DBNull ? string.Empty : Convert.ToString(aRow[aColumn])?.Trim() ?? string.Empty);
        }

        internal static decimal Dec(DataRow aRow, string aColumn)
        {
            // A database null reads as 0. Missing money columns therefore add nothing to sums.
            return (aRow[aColumn] is DBNull ? 0 : Convert.ToDecimal(aRow[aColumn]));
        }

        /// <summary>
        /// A database null stays null rather than 0, so callers can tell "not set" apart from zero.
        /// </summary>
        internal static int? Int(DataRow aRow, string aColumn)
        {
            return (aRow[aColumn] is DBNull ? (int?)null : Convert.ToInt32(aRow[aColumn]));
        }

        /// <summary>
        /// Runs a query or batch on a new connection. Each result set lands in the returned DataSet
        /// as Tables[0], [1] and so on, in batch order. The caller owns and disposes the set.
        /// </summary>
        internal DataSet Fill(string aQuery, params (string aName, object aValue)[] aParameters)
        {
            DataSet lSet = new DataSet();
            using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand lCommand = new SqlCommand(aQuery, lConnection))
            {
                // Null parameter values are sent as database nulls.
                foreach ((string aName, object aValue) in aParameters)
                    lCommand.Parameters.AddWithValue(aName, aValue ?? DBNull.Value);
                using (SqlDataAdapter lAdapter = new SqlDataAdapter(lCommand))
                {
                    // The adapter opens and closes the connection itself when it is not already
                    // open.
                    lAdapter.Fill(lSet);
                    return lSet;
                }
            }
        }

        // action statements: own connection, explicit parameters
        internal void Execute(string aQuery, params (string aName, object aValue)[] aParameters)
        {
            // The connection is opened explicitly because ExecuteNonQuery needs an open
            // connection. Batches with several statements or a transaction run as one command.
            using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                lConnection.Open();
                using (SqlCommand lCommand = new SqlCommand(aQuery, lConnection))
                {
                    foreach ((string aName, object aValue) in aParameters)
                        lCommand.Parameters.AddWithValue(aName, aValue ?? DBNull.Value);
                    lCommand.ExecuteNonQuery();
                }
            }
        }
        // money rounding as configured for the connected user
        private decimal RoundMoney(decimal aAmount)
        {
            // Every rounded amount in this class goes through here, so totals and rows follow the
            // same rule.
            return ConnectedUser.RoundMoney(aAmount);
        }

        // Shared FROM with the derived system status and delivery channel per document.
        private const string FromSql = @"
            FROM Pos.STINVOICE i
            OUTER APPLY (SELECT SUM(ABS(c.amount)) AS credited FROM Pos.STINVOICE c
                         WHERE c.credit_for_invoice_id = i.invoice_id AND c.invoice_id > 0) cr
            OUTER APPLY (SELECT TOP 1 1 AS mailed FROM Planner.STSENTITEMS s WHERE s.invoice_id = i.invoice_id) ms
            OUTER APPLY (SELECT MAX(p.created_on) AS paid_on, SUM(p.amount) AS paid_sum FROM Pos.STINVOICEPAYMENT p
                         WHERE p.invoice_id = i.invoice_id) pp
            OUTER APPLY (SELECT SUM(p.amount - ISNULL(mv.moved, 0)) AS to_transfer
                         FROM Pos.STINVOICEPAYMENT p
                         OUTER APPLY (SELECT SUM(t.amount) AS moved FROM Pos.STINVOICEPAYMENT t WHERE t.transfer_payment_id = p.payment_id) mv
                         WHERE i.invoice_type = -1 AND p.invoice_id = i.invoice_id AND p.amount > 0 AND p.transfer_payment_id IS NULL) tf
            CROSS APPLY (SELECT CASE
            WHEN i.invoice_id < 0 THEN 0
            WHEN i.invoice_type = 1 THEN CASE WHEN i.remainder <= -0.005 THEN 6 ELSE 7 END
            WHEN i.amount > 0 AND ISNULL(cr.credited, 0) >= i.amount - 0.005 THEN 5
            WHEN ABS(i.remainder) < 0.005 THEN 3
            WHEN i.invoice_type IN (0, 2) AND i.remainder > 0 AND i.valid_to < @today THEN 4
            WHEN i.remainder > 0 AND i.remainder < i.amount - 0.005 THEN 2
            ELSE 1 END AS sys_status, CASE
            WHEN i.invoice_id < 0 THEN NULL
            WHEN i.channel IS NOT NULL THEN i.channel
            WHEN i.peppol_sent_on IS NOT NULL OR ISNULL(i.peppol_id, '') <> '' THEN 'peppol'
            WHEN i.interfaced = 1 THEN 'codabox'
            WHEN ms.mailed IS NOT NULL THEN 'email'
            ELSE 'none' END AS channel) x";
    }
}
