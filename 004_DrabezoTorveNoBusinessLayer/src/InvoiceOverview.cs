/*
 * Search turns an InvoiceSearch into a list of SQL conditions and a matching parameter list. It
 * places them in one FROM clause shared by a totals query and a page query, and sends both in a
 * single batch. Fill runs any batch on a fresh connection and returns one DataTable per result
 * set, so Search and Get read results by table index in the order their SELECTs appear.
 * ReadSummary maps header rows for both pages, and every amount passes through
 * ConnectedUser.RoundMoney.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /*
     * Read-only overview of a sales site's invoices: the searchable list plus the detail page. This works
     * on plain parameterised queries, no typed dataset or adapter, because nothing is written back.
     * Filtering and paging happen in the database so that a list is never loaded whole.
     */
    public class InvoiceOverview : BusinessObject
    {
        /// <summary>
        /// Search clamps the requested page size into 1..100: a take of 500 becomes 100, and a take
        /// of 0 or -3 becomes 1.
        /// </summary>
        public const int MaxPageSize = 100;
        /// <summary>
        /// This value is written into each TOP clause of Get, so a detail page lists at most 100
        /// subscriptions, 100 reservations and 100 sales.
        /// </summary>
        public const int MaxSourceRows = 100;

        /* Open means: a remainder of at least half a cent. */
        private const string OpenThreshold = "0.005";

        public InvoiceOverview(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /*
         * Whether any invoice has left its initial status. If none has, status columns would only add noise.
         */
        public bool UsesStatusWorkflow()
        {
            // EXISTS stops at the first matching invoice, and the CASE around it always yields
            // exactly one row, so Rows[0] is present even when there are no invoices.
            using (var lData = Fill(@"
            SELECT CASE WHEN EXISTS (SELECT 1 FROM Pos.STINVOICE i
                                     WHERE i.status NOT IN (SELECT s.status_id FROM Pos.STINVOICESTATUS s WHERE s.initial = 1))
                        THEN 1 ELSE 0 END AS uses"))
            {
                return Convert.ToInt32(lData.Tables[0].Rows[0]["uses"]) == 1;
            }
        }

        public InvoiceSearchResult Search(InvoiceSearch aSearch, int aSkip, int aTake)
        {
            aTake = Math.Min(Math.Max(aTake, 1), MaxPageSize);
            // A negative skip is treated as 0. Skip and take are then written into the OFFSET and
            // FETCH text as integers.
            aSkip = Math.Max(0, aSkip);

            // The always-true condition keeps the WHERE clause valid when no filter is set; all
            // conditions are joined with AND.
            var lConditions = new List<string> { "1 = 1" };
            var lParams = new List<(string Name, object Value)>();

            if (aSearch.From.HasValue || aSearch.To.HasValue)
            {
                var lField = aSearch.ByDueDate ? "i.valid_to" : "i.created_on";
                if (aSearch.From.HasValue)
                {
                    lConditions.Add(lField + " >= @from");
                    // From is cut to midnight and compared with >=, so the whole starting day is
                    // included.
                    lParams.Add(("@from", aSearch.From.Value.Date));
                }
                if (aSearch.To.HasValue)
                {
                    lConditions.Add(lField + " < @to_next");
                    // To is made exclusive by moving it to midnight of the next day. An invoice at
                    // 23:59 on the To day still matches; one at that following midnight does not.
                    lParams.Add(("@to_next", aSearch.To.Value.Date.AddDays(1)));
                }
            }
            // A null list makes Count null and the comparison false, so null and empty lists both
            // leave the filter out. The ids are integers written as a literal list, and Distinct
            // turns 3, 3, 7 into IN (3,7).
            if (aSearch.OwnerIds?.Count > 0)
            {
                lConditions.Add("i.owner_id IN (" + string.Join(",", aSearch.OwnerIds.Distinct()) + ")");
            }
            if (aSearch.ExcludeStatusIds?.Count > 0)
            {
                lConditions.Add("i.status NOT IN (" + string.Join(",", aSearch.ExcludeStatusIds.Distinct()) + ")");
            }
            if (aSearch.InvoiceType.HasValue)
            {
                lConditions.Add("i.invoice_type = @type");
                lParams.Add(("@type", aSearch.InvoiceType.Value));
            }
            if (aSearch.MemberId.HasValue)
            {
                lConditions.Add("i.member_id = @member_id");
                lParams.Add(("@member_id", aSearch.MemberId.Value));
            }
            if (!string.IsNullOrWhiteSpace(aSearch.CustomerSearch))
            {
                // Both columns use the same @customer parameter. The backslash declared as ESCAPE
                // matches the one ContainsPattern puts before wildcard characters.
                lConditions.Add("(i.customer LIKE @customer ESCAPE '\\' OR i.customer_name LIKE @customer ESCAPE '\\')");
                lParams.Add(("@customer", ContainsPattern(aSearch.CustomerSearch)));
            }
            if (!string.IsNullOrWhiteSpace(aSearch.LineSearch))
            {
                // EXISTS returns each invoice once, however many of its lines match, so counts and
                // totals are not multiplied by lines.
                lConditions.Add("EXISTS (SELECT 1 FROM Pos.STINVOICELINE l WHERE l.invoice_id = i.invoice_id"
                                + " AND l.description LIKE @line ESCAPE '\\')");
                lParams.Add(("@line", ContainsPattern(aSearch.LineSearch)));
            }
            if (aSearch.OpenOnly)
            {
                // ABS makes credit remainders count too: -0.01 is open, while 0.004 and -0.004 are
                // not.
                lConditions.Add("ABS(i.remainder) >= " + OpenThreshold);
            }
            if (aSearch.OverdueOnly)
            {
                // Overdue needs a positive remainder and a due date before today's date from
                // ConnectedUser.Now. An invoice due today is not overdue, and a null valid_to
                // never matches.
                lConditions.Add("i.remainder >= " + OpenThreshold + " AND i.valid_to < @today");
                lParams.Add(("@today", ConnectedUser.Now.Date));
            }

            /*
             * "Open on a past date" reconstructs the state at the end of that day: what was outstanding
             * then is what is outstanding now plus what was paid afterwards. Invoices issued after the
             * date did not exist yet and are left out.
             */
            var lOpenOnJoin = "CROSS APPLY (SELECT CAST(NULL AS money) AS later) lp";
            // Without OpenOn, the CROSS APPLY adds one row whose later is NULL, so both SELECT
            // lists can use lp.later and open_on equals the remainder. With OpenOn, the aggregate
            // in the OUTER APPLY yields one row, NULL when no payment follows the date. Example: a
            // remainder of 20 with 30 paid afterwards gives open_on 50. A payment made on the date
            // itself counts as paid.
            if (aSearch.OpenOn.HasValue)
            {
                lOpenOnJoin = @"OUTER APPLY (SELECT SUM(p.amount) AS later FROM Pos.STINVOICEPAYMENT p
                         WHERE p.invoice_id = i.invoice_id AND p.created_on >= @open_next) lp";
                lParams.Add(("@open_next", aSearch.OpenOn.Value.Date.AddDays(1)));
                lConditions.Add("i.created_on < @open_next");
                lConditions.Add("ABS(i.remainder + ISNULL(lp.later, 0)) >= " + OpenThreshold);
            }

            // Both statements share lFrom and the same parameters, so the totals and the page see
            // identical filters. Ties on created_on are broken by invoice_id so that pages neither
            // overlap nor skip rows.
            var lFrom = $@"
            FROM Pos.STINVOICE i
            {lOpenOnJoin}
            WHERE {string.Join(" AND ", lConditions)}";

            /* first result set = totals over all hits, second = the page itself, newest first */
            var lSql = $@"
            SELECT COUNT(*) AS cnt, ISNULL(SUM(i.amount), 0) AS amount, ISNULL(SUM(i.remainder), 0) AS remainder,
                   ISNULL(SUM(i.remainder + ISNULL(lp.later, 0)), 0) AS open_on
            {lFrom};
            SELECT i.invoice_id, i.invoice_type, i.created_on, i.valid_to, i.customer, i.customer_name, i.member_id,
                   i.owner_id, i.amount, i.vat, i.remainder, i.status, i.reminder_level,
                   i.remainder + ISNULL(lp.later, 0) AS open_on
            {lFrom}
            ORDER BY i.created_on DESC, i.invoice_id DESC
            OFFSET {aSkip} ROWS FETCH NEXT {aTake} ROWS ONLY";

            using (var lData = Fill(lSql, lParams.ToArray()))
            {
                var result = new InvoiceSearchResult();
                // COUNT and SUM without GROUP BY always return one row, giving 0 and NULL when
                // there are no hits, and ISNULL turns the NULL into 0.
                var lTotals = lData.Tables[0].Rows[0];
                result.Total = Convert.ToInt32(lTotals["cnt"]);
                // Totals are rounded once after summing unrounded values, so they can differ from
                // the sum of the rounded Amount of each row.
                result.TotalAmount = RoundMoney(Convert.ToDecimal(lTotals["amount"]));
                result.TotalRemainder = RoundMoney(Convert.ToDecimal(lTotals["remainder"]));
                result.TotalOpenOn = RoundMoney(Convert.ToDecimal(lTotals["open_on"]));
                foreach (DataRow lRow in lData.Tables[1].Rows)
                {
                    result.Rows.Add(ReadSummary(lRow));
                }
                return result;
            }
        }

        /* Detail page: header, lines, payments, the sources that were charged for, the reminder history. */
        public InvoiceDetail Get(int aInvoiceId)
        {
            // The six SELECTs fill Tables[0] to Tables[5] in this order: header, lines, payments,
            // subscriptions, reservations, sales. Reordering them means changing the indexes
            // below.
            var lSql = $@"
            SELECT i.invoice_id, i.invoice_type, i.created_on, i.valid_to, i.customer, i.customer_name, i.member_id,
                   i.owner_id, i.amount, i.vat, i.remainder, i.status, i.reminder_level,
                   i.remainder AS open_on, i.ref_yours, i.ref_ours, i.structured_msg, i.note, i.created_by,
                   i.reminder1_sent_on, i.reminder2_sent_on, i.reminder3_sent_on, i.peppol_status, i.peppol_sent_on
            FROM Pos.STINVOICE i WHERE i.invoice_id = @id;

            SELECT line_seq_no, description, quantity, unit_price, reduction_perc, vat, line_total
            FROM Pos.STINVOICELINE WHERE invoice_id = @id ORDER BY line_seq_no;

            SELECT p.created_on, p.amount, p.note, p.created_by, s.description AS pay_name
            FROM Pos.STINVOICEPAYMENT p LEFT JOIN General.STPAY s ON s.pay_id = p.pay_id
            WHERE p.invoice_id = @id ORDER BY p.created_on, p.payment_id;

            SELECT TOP ({MaxSourceRows}) s.description, mp.sub_begin, mp.sub_end, mp.amount, mp.member_id
            FROM Member.STMEMBERPAY mp LEFT JOIN Member.STSUB s ON s.sub_id = mp.sub_id
            WHERE mp.invoice_id = @id ORDER BY mp.sub_begin;

            SELECT TOP ({MaxSourceRows}) c.cal_description, c.start_date, ms.amount, ms.cancelled, ms.member_id
            FROM Member.STMEMBERSET ms LEFT JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
            WHERE ms.invoice_id = @id ORDER BY c.start_date;

            SELECT TOP ({MaxSourceRows}) item_name, quantity, amount, created_on, member_id
            FROM Member.STMEMBERPOS WHERE invoice_id = @id ORDER BY created_on;";

            using (var lData = Fill(lSql, ("@id", aInvoiceId)))
            {
                // An unknown id returns null, and the other result sets are not read.
                if (lData.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                var lHeader = lData.Tables[0].Rows[0];
                // The header also selects remainder as open_on so that ReadSummary can map it; on
                // the detail page OpenOn therefore equals Remainder.
                var lDetail = new InvoiceDetail
                {
                    Summary = ReadSummary(lHeader),
                    RefYours = Text(lHeader, "ref_yours"),
                    RefOurs = Text(lHeader, "ref_ours"),
                    StructuredMessage = Text(lHeader, "structured_msg"),
                    Note = Text(lHeader, "note"),
                    CreatedBy = Text(lHeader, "created_by"),
                    PeppolStatus = Text(lHeader, "peppol_status"),
                    PeppolSentOn = Date(lHeader, "peppol_sent_on"),
                };
                // Only filled dates are added, in column order. If only the first and third
                // reminder are set, the list holds two dates.
                foreach (var lColumn in new[] { "reminder1_sent_on", "reminder2_sent_on", "reminder3_sent_on" })
                {
                    var lSent = Date(lHeader, lColumn);
                    if (lSent.HasValue)
                    {
                        lDetail.RemindersSentOn.Add(lSent.Value);
                    }
                }

                // Unlike in ReadSummary, null numbers on lines stay null instead of becoming 0, so
                // an unfilled value can be told apart from zero.
                foreach (DataRow lRow in lData.Tables[1].Rows)
                {
                    lDetail.Lines.Add(new InvoiceDetailLine
                    {
                        Description = Text(lRow, "description"),
                        Quantity = DecimalOrNull(lRow, "quantity"),
                        UnitPriceExVat = DecimalOrNull(lRow, "unit_price"),
                        ReductionPerc = lRow["reduction_perc"] is DBNull ? (int?)null : Convert.ToInt32(lRow["reduction_perc"]),
                        VatPerc = DecimalOrNull(lRow, "vat"),
                        TotalExVat = DecimalOrNull(lRow, "line_total"),
                    });
                }
                // pay_name comes from a LEFT JOIN, so a payment without a matching pay type gets
                // an empty Method. Ordering by payment_id keeps payments with equal times in a
                // fixed order.
                foreach (DataRow lRow in lData.Tables[2].Rows)
                {
                    lDetail.Payments.Add(new InvoiceDetailPayment
                    {
                        PaidOn = Convert.ToDateTime(lRow["created_on"]),
                        Amount = RoundMoney(Convert.ToDecimal(lRow["amount"])),
                        Method = Text(lRow, "pay_name"),
                        Note = Text(lRow, "note"),
                        CreatedBy = Text(lRow, "created_by"),
                    });
                }
                foreach (DataRow lRow in lData.Tables[3].Rows)
                {
                    lDetail.Subscriptions.Add(new InvoiceDetailSource
                    {
                        Description = Text(lRow, "description"),
                        From = Date(lRow, "sub_begin"),
                        To = Date(lRow, "sub_end"),
                        Amount = DecimalOrNull(lRow, "amount") is decimal lAmount ? (decimal?)RoundMoney(lAmount) : null,
                        MemberId = lRow["member_id"] is DBNull ? (int?)null : Convert.ToInt32(lRow["member_id"]),
                    });
                }
                // A null cancelled flag reads as false. A reservation whose calendar row is
                // missing has a null start_date, which sorts first.
                foreach (DataRow lRow in lData.Tables[4].Rows)
                {
                    lDetail.Reservations.Add(new InvoiceDetailSource
                    {
                        Description = Text(lRow, "cal_description"),
                        From = Date(lRow, "start_date"),
                        Amount = DecimalOrNull(lRow, "amount") is decimal lAmount ? (decimal?)RoundMoney(lAmount) : null,
                        Cancelled = !(lRow["cancelled"] is DBNull) && Convert.ToBoolean(lRow["cancelled"]),
                        MemberId = lRow["member_id"] is DBNull ? (int?)null : Convert.ToInt32(lRow["member_id"]),
                    });
                }
                foreach (DataRow lRow in lData.Tables[5].Rows)
                {
                    lDetail.Sales.Add(new InvoiceDetailSource
                    {
                        Description = Text(lRow, "item_name"),
                        From = Date(lRow, "created_on"),
                        Quantity = lRow["quantity"] is DBNull ? (int?)null : Convert.ToInt32(lRow["quantity"]),
                        Amount = DecimalOrNull(lRow, "amount") is decimal lAmount ? (decimal?)RoundMoney(lAmount) : null,
                        MemberId = lRow["member_id"] is DBNull ? (int?)null : Convert.ToInt32(lRow["member_id"]),
                    });
                }
                return lDetail;
            }
        }

        /// <summary>
        /// This method maps both search rows and the detail header, so both SELECTs must include
        /// every column read here, open_on included; a missing column throws. Null numbers become
        /// 0, while DueOn and MemberId stay null.
        /// </summary>
        private InvoiceSummary ReadSummary(DataRow aRow)
        {
            return new InvoiceSummary
            {
                Id = Convert.ToInt32(aRow["invoice_id"]),
                InvoiceType = aRow["invoice_type"] is DBNull ? 0 : Convert.ToInt32(aRow["invoice_type"]),
                CreatedOn = Convert.ToDateTime(aRow["created_on"]),
                DueOn = Date(aRow, "valid_to"),
                Customer = Text(aRow, "customer"),
                ContactName = Text(aRow, "customer_name"),
                MemberId = aRow["member_id"] is DBNull ? (int?)null : Convert.ToInt32(aRow["member_id"]),
                OwnerId = aRow["owner_id"] is DBNull ? 0 : Convert.ToInt32(aRow["owner_id"]),
                Amount = RoundMoney(DecimalOrNull(aRow, "amount") ?? 0),
                Vat = RoundMoney(DecimalOrNull(aRow, "vat") ?? 0),
                Remainder = RoundMoney(DecimalOrNull(aRow, "remainder") ?? 0),
                OpenOn = RoundMoney(DecimalOrNull(aRow, "open_on") ?? 0),
                StatusId = aRow["status"] is DBNull ? 0 : Convert.ToInt32(aRow["status"]),
                ReminderLevel = aRow["reminder_level"] is DBNull ? 0 : Convert.ToInt32(aRow["reminder_level"])
            };
        }

        /// <summary>
        /// DBNull gives an empty string; any other value is converted and trimmed.
        /// </summary>
        private static string Text(DataRow aRow, string aColumn)
        {
            return aRow[aColumn] is DBNull ? string.Empty : Convert.ToString(aRow[aColumn])?.Trim() ?? string.Empty;
        }

        private static decimal? DecimalOrNull(DataRow aRow, string aColumn)
        {
            return aRow[aColumn] is DBNull ? (decimal?)null : Convert.ToDecimal(aRow[aColumn]);
        }

        private static DateTime? Date(DataRow aRow, string aColumn)
        {
            return aRow[aColumn] is DBNull ? (DateTime?)null : Convert.ToDateTime(aRow[aColumn]);
        }

        /* the search words themselves must not be taken as LIKE wildcards */
        private static string ContainsPattern(string aText)
        {
            // Backslashes are doubled first; otherwise the backslashes added by the later
            // replacements would be escaped again. Example: " 50%_off " becomes %50\%\_off%. The
            // bracket is escaped because SQL Server LIKE reads it as the start of a character
            // range.
            var lEscaped = aText.Trim().Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace("[", "\\[");
            return "%" + lEscaped + "%";
        }

        /// <summary>
        /// Each call opens its own connection, and SqlDataAdapter.Fill opens and closes it. Every
        /// result set of the batch becomes one table. AddWithValue takes the SQL type from each
        /// value's .NET type, and the caller disposes the returned DataSet.
        /// </summary>
        private DataSet Fill(string aQuery, params (string Name, object Value)[] aParameters)
        {
            var lData = new DataSet();
            using (var lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            using (var lCommand = new SqlCommand(aQuery, lConnection))
            {
                foreach (var (lName, lValue) in aParameters)
                {
                    lCommand.Parameters.AddWithValue(lName, lValue);
                }
                using (var lAdapter = new SqlDataAdapter(lCommand))
                {
                    lAdapter.Fill(lData);
                }
            }
            return lData;
        }

        private decimal RoundMoney(decimal aAmount)
        {
            return ConnectedUser.RoundMoney(aAmount);
        }
    }
}
