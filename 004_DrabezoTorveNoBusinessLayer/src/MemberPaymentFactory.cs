/*
 * Writes member sales lines to Member.STMEMBERPOS, searches and edits them, and books count-backs,
 * which are negative refund lines against an earlier sale. The Pay, Add, Sell and invoice methods
 * each get a bill header from the connected user's bill factory first and then insert one row
 * through the POS table adapter, so each line they write carries a bill id. GetDataByQuery turns a
 * filter list into three WHERE clauses, for sales lines, credit movements and cash in/out
 * movements, and hands them to a search adapter that fills one shared row type; GetCounterbookBill
 * reuses it to find earlier refunds. Counterbook loads the source bill through GetCounterbookBill,
 * then creates a negative counter bill, an optional credit, the refund lines through SellPosItem,
 * stock corrections and one bill payment. When any of these steps fails it calls
 * RollbackCounterbook to undo what it can.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Drabezo.TorveNo.DataLayer;
    using Microsoft.Data.SqlClient;

    /// <summary>
    /// Uses Now, TableAdapters, Translate, GetParameterValue, IsNum and InsertLoggingError without
    /// declaring them, and reads ConnectedUser everywhere, so an instance is only usable through
    /// the constructor that sets ConnectedUser.
    /// </summary>
    public class MemberPaymentFactory : BusinessObject
    {
        /// <summary>pos_source marker for counterbook (refund/correction) lines.</summary>
        public const string PosSourceCounterbook = "COUNTERBOOK";

        /// <summary>
        /// Anchored at the start of the text: "#1234 broken" yields group 1 = "1234", while "x
        /// #1234" does not match. CounterbookExtraInfo writes this prefix and CounterbookSourceOf
        /// reads it back. The regex is static and compiled once for all instances.
        /// </summary>
        private static readonly Regex CounterbookSourceRegex = new Regex(@"^#(\d+)", RegexOptions.Compiled);

        /// <summary>Stelt bij aankoop op krediet een invoice in voor de pos-lijn (invoicing.STINVOICE + invoicing.STINVOICELINE).</summary>
        public void CounterbookInvoiceLine(int aMemberId, decimal aAmount, int aPayId, int aPosPointId, string aDescription, int aQuantity, string aCreatedBy, int aRevenueId, decimal aVat, int aOwnerId, int aInvoiceId)
        {
            // Passes 0 as the bill id, so this line can never be attached to an existing bill
            // header, and passes null as the date. The pay id and amount are the same values that
            // go into the row.
            var mBillId = this.ConnectedUser.BillFactory.EnsureBillForLine(0, aMemberId, aPosPointId, aOwnerId, aCreatedBy, aAmount, aPayId, null);
            using (var mTableAdapter = this.TableAdapters.MemberPosTableAdapter)
            {
                // InsertItem takes its arguments by position. Credit sequence is null, item id is
                // 0, the revenue flag is true, aInvoiceId sits in the invoice slot, and aAmount is
                // written both as the line amount and into the amount-1 slot. A null description
                // or creator is stored as an empty string.
                mTableAdapter.InsertItem(aMemberId, aAmount, Now, null, aPayId, aPosPointId, 0, aDescription ?? string.Empty, aQuantity, "", aCreatedBy ?? string.Empty, true, null, aRevenueId, aVat, "", aOwnerId, null, aInvoiceId, null, null, aAmount, null, null, null, null, null, null, null, null, mBillId);
            }
        }

        /// <summary>
        /// Keeps the connected user, which every method uses for bill creation, adapters,
        /// connections, parameters and the credit purchase pay id.
        /// </summary>
        public MemberPaymentFactory(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>Pos is member payment, no revenue declarated, count as credit</summary>
        /// <param name="aAmount">totale prijs van pos item</param>
        /// <param name="aPayMethod">betaalmiddel</param>
        /// <param name="aPosPointId">POS punt waar verkocht is</param>
        /// <param name="aCreatedBy">medewerker</param>
        public void PayPosItem(int aMemberId, PosItem aPosItem, int aQuantity, decimal aAmount, int aOwnerId, int aPayMethod, string aCreatedBy, int aPosPointId, int? aCalId, int? aWebOrderId = null, int? aCouponId = null, int? aCouponBuyId = null, int? aTransactionId = null, int aBillId = 0, string aNote = "", decimal? aReductionPerc = null)
        {
            // Stays null for an ordinary sale. SellPosItem and AddPosItem apply the same rule: the
            // credit sequence becomes 0 only when the pay method equals the credit purchase pay
            // id.
            int? lCreditSeqNo = null;

            if (aPayMethod == this.ConnectedUser.CreditPurchasePayId)
            {
                lCreditSeqNo = 0;
            }

            // ensure a bill_id header exists for this line (creates one when aBillId = 0)
            aBillId = this.ConnectedUser.BillFactory.EnsureBillForLine(aBillId, aMemberId, aPosPointId, aOwnerId, aCreatedBy, aAmount, aPayMethod, null);

            // aPosItem supplies the item id, description, revenue flag, revenue id and first VAT
            // rate, so it must not be null.
            using (DLMemberTableAdapters.STMEMBERPOSTableAdapter mTableAdapter = this.TableAdapters.MemberPosTableAdapter)
            {
                // aAmount goes unsplit into the amount-1 slot; unlike SellPosItem, this overload
                // does no VAT split. It is the only Pay overload that passes aReductionPerc, in
                // the last position.
                mTableAdapter.InsertItem(aMemberId, aAmount, Now, lCreditSeqNo, aPayMethod, aPosPointId, aPosItem.Id, aPosItem.Description, aQuantity, aNote, aCreatedBy, aPosItem.Revenue, null, aPosItem.RevenueId, aPosItem.Vat1, "", aOwnerId, null, null, null, null, aAmount, null, null, null, aCalId, aWebOrderId, aCouponId, aCouponBuyId, aTransactionId, aBillId, null, null, null, null, null, null, null, null, aReductionPerc);
            }
        }

        /// <summary>
        /// Same booking as the PosItem overload, for a line without a catalogue item: item id 0,
        /// with name, revenue id and VAT given by the caller.
        /// </summary>
        public void PayPosItem(int aMemberId, string aPosName, int aQuantity, decimal aAmount, int aRevenueId, decimal aVat, int aOwnerId, int aPayMethod, string aCreatedBy, int aPosPointId, int? aCalId, int? aWebOrderId = null, int? aCouponId = null, int? aCouponBuyId = null, bool aIsRevenue = true, int? aCreditSequence = null, int? aTransactionId = null, string aNote = "", int aBillId = 0)
        {
            // A caller that gives a credit sequence but pay method 0 gets the credit purchase pay
            // method. A different non-zero pay method with a sequence is left as it is.
            if (aCreditSequence.HasValue && aPayMethod == 0)
            {
                // Auto set to credit purchase
                aPayMethod = this.ConnectedUser.CreditPurchasePayId;
            }

            // Runs after the pay method default. With no sequence and the credit purchase pay id,
            // the sequence becomes 0, so a credit purchase never goes out without a sequence. A
            // sequence passed in together with pay method 0 keeps its own value.
            if (!aCreditSequence.HasValue && aPayMethod == this.ConnectedUser.CreditPurchasePayId)
            {
                aCreditSequence = 0;
            }

            // ensure a bill_id header exists for this line (creates one when aBillId = 0)
            aBillId = this.ConnectedUser.BillFactory.EnsureBillForLine(aBillId, aMemberId, aPosPointId, aOwnerId, aCreatedBy, aAmount, aPayMethod, null);

            using (DLMemberTableAdapters.STMEMBERPOSTableAdapter mTableAdapter = this.TableAdapters.MemberPosTableAdapter)
            {
                // aIsRevenue becomes the revenue flag and aCreditSequence the credit sequence.
                // Slots after the bill id are left to the adapter's defaults.
                mTableAdapter.InsertItem(aMemberId, aAmount, Now, aCreditSequence, aPayMethod, aPosPointId, 0, aPosName, aQuantity, aNote, aCreatedBy, aIsRevenue, null, aRevenueId, aVat, "", aOwnerId, null, null, null, null, aAmount, null, null, null, aCalId, aWebOrderId, aCouponId, aCouponBuyId, aTransactionId, aBillId);
            }
        }

        /// <summary>Adds a charge to a customer's POS line on the given pay method.
        /// Without a creation date the line is stamped with the current time.</summary>
        public void AddPosItem(int aMemberId, string aPosName, int aQuantity, decimal aAmount, int aRevenueId, decimal aVat, int aOwnerId, int aPayMethod, string aCreatedBy, int aPosPointId, DateTime? aCreatedOn = null, int? aTransactionId = null, int aBillId = 0, string aNote = "", string aExtraInfo = "")
        {
            // Same credit rule as PayPosItem: the sequence is 0 only for the credit purchase pay
            // id, otherwise null.
            int? lCreditSeqNo = null;

            if (aPayMethod == this.ConnectedUser.CreditPurchasePayId)
            {
                lCreditSeqNo = 0;
            }

            // The default is set before EnsureBillForLine, so the bill header and the line get the
            // same timestamp.
            if (!aCreatedOn.HasValue)
            {
                aCreatedOn = Now;
            }

            // ensure a bill_id header exists for this line (creates one when aBillId = 0)
            aBillId = this.ConnectedUser.BillFactory.EnsureBillForLine(aBillId, aMemberId, aPosPointId, aOwnerId, aCreatedBy, aAmount, aPayMethod, aCreatedOn);

            using (DLMemberTableAdapters.STMEMBERPOSTableAdapter mTableAdapter = this.TableAdapters.MemberPosTableAdapter)
            {
                // aExtraInfo fills the extra-info slot and the revenue flag is fixed to true;
                // calendar, web order and coupon slots stay null.
                mTableAdapter.InsertItem(aMemberId, aAmount, aCreatedOn, lCreditSeqNo, aPayMethod, aPosPointId, 0, aPosName, aQuantity, aNote, aCreatedBy, true, null, aRevenueId, aVat, aExtraInfo, aOwnerId, null, null, null, null, aAmount, null, null, null, null, null, null, null, aTransactionId, aBillId);
            }
        }

        /// <summary>Counter-current sale (aankoop).
        ///
        /// A credit sequence without pay method is booked as a credit purchase, and a credit purchase
        /// without credit sequence gets credit sequence 0. The amount is split over the amount-1/2/3 slots
        /// by the vat split of the pos item, or stored in amount_1 when the item is unknown.</summary>
        /// <param name="aCreditSequence">null for non-credit sales, 0 for credit purchases.</param>
        public void SellPosItem(int aMemberId, decimal aAmount, int? aCreditSequence, int? aPayId, int aPosPointId, int aItemId, string aName, int aQuantity, bool aRevenue, int aRevenueId, decimal aVat1, int aOwnerId, string aCreatedBy, int aBillId, DateTime? aCreatedOn = null, int? aPaySequenceNo = null, string aNote = "", string aExtraInfo = "", int? aCalId = null, int? aWebOrderId = null, int? aCouponId = null, int? aCouponBuyId = null, int? aTransactionId = null, int? aInvoiceId = null, decimal? aReductionPerc = null, string aPosSource = null, DateTime? aOrderedOn = null, int? aActionId = null, string aActionName = null)
        {
            //set default pay method if necessary
            if (aCreditSequence.HasValue && aPayId == 0)
            {
                // aPayId is nullable here: a null pay id is not equal to 0, so a credit sequence
                // with a null pay id keeps the null pay id.
                aPayId = this.ConnectedUser.CreditPurchasePayId;
            }

            //set default credit sequence no if necassary
            if (!aCreditSequence.HasValue && aPayId == this.ConnectedUser.CreditPurchasePayId)
            {
                // A null aPayId never equals the credit purchase id, so it never triggers the 0
                // sequence. Together with the step above, a credit sequence and the credit
                // purchase pay id end up paired whenever either one is given (with pay id 0 for
                // the first case).
                aCreditSequence = 0;
            }

            // aItemId 0, or an id that FindById does not return, leads to the single-slot split
            // below.
            var lPosItem = this.ConnectedUser.PosItems.FindById(aItemId);
            PosItem.VatSplit tva;

            if (lPosItem != null)
            {
                //set the vat split of the pos item
                tva = lPosItem.GetVatSplit(aAmount);
            }
            else
            {
                // Used for item id 0 lines and for any id FindById does not resolve.
                tva = PosItem.VatSplit.Single(aAmount);
            }

            // Computed once, so the bill header, the inserted row and the ordered_on lookup window
            // all use the same instant.
            DateTime lCreatedOn = aCreatedOn ?? Now;

            // ensure a bill_id header exists for this line (creates one when aBillId = 0)
            aBillId = this.ConnectedUser.BillFactory.EnsureBillForLine(aBillId, aMemberId, aPosPointId, aOwnerId, aCreatedBy, aAmount, aPayId ?? 0, lCreatedOn);

            using (DLMemberTableAdapters.STMEMBERPOSTableAdapter mTableAdapter = this.TableAdapters.MemberPosTableAdapter)
            {
                // The split writes three amount slots and two extra VAT rates. pos_source and the
                // action fields come right after the bill id. Action names longer than 50
                // characters are cut: a 60-character name keeps its first 50.
                mTableAdapter.InsertItem(aMemberId, aAmount, lCreatedOn, aCreditSequence, aPayId, aPosPointId, aItemId, aName, aQuantity,
                    aNote, aCreatedBy, aRevenue, aPaySequenceNo, aRevenueId, aVat1, aExtraInfo, aOwnerId, null, aInvoiceId,
                    null, null, tva.Amount1, tva.Amount2, tva.Vat2, null, aCalId, aWebOrderId, aCouponId, aCouponBuyId, aTransactionId, aBillId, tva.Amount3, tva.Vat3, aPosSource, null, null, aActionId, aActionName != null && aActionName.Length > 50 ? aActionName.Substring(0, 50) : aActionName, null, aReductionPerc);
            }

            // ordered_on may not exist yet on older databases; it is only written when the column is there.
            if (aOrderedOn.HasValue)
                StoreOrderedOn(aMemberId, aItemId, aBillId, lCreatedOn, aOrderedOn.Value);
        }

        /// <summary>Member.STMEMBERPOS.ordered_on does not exist on older databases.
        /// Returns false when the column is missing or the check fails.</summary>
        private static bool HasOrderedOnColumn(SqlConnection aConnection)
        {
            // COL_LENGTH gives NULL when the table or column does not exist. Any exception, such
            // as missing rights, also gives false, so callers just leave the column out.
            try
            {
                // Runs on the caller's connection as given; this method neither opens nor closes
                // it.
                using (var lCmd = new SqlCommand("SELECT COL_LENGTH('Member.STMEMBERPOS', 'ordered_on')", aConnection))
                {
                    object lResult = lCmd.ExecuteScalar();
                    // ExecuteScalar returns DBNull for a SQL NULL and null when there is no row;
                    // both mean the column is absent.
                    return lResult != null && lResult != System.DBNull.Value;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Store the moment an article was ordered on the POS line.
        /// Best effort: a failed timing update must never abort a sale.</summary>
        private void StoreOrderedOn(int aMemberId, int aItemId, int aBillId, DateTime aCreatedOn, DateTime aOrderedOn)
        {
            // Runs after the row insert. It targets the newest row matching member, item and bill
            // that was created at or after the sale time and still has no ordered_on, so repeated
            // sales of the same item in one bill are stamped one by one.
            try
            {
                // Opens its own connection through GetConnection and disposes it after the single
                // update. The UPDATE sits inside sp_executesql because SQL Server checks column
                // names when it compiles a batch, so a plain UPDATE on a database without
                // ordered_on would fail before the IF could skip it.
                using (var lCon = this.ConnectedUser.GetConnection())
                using (var lCmd = new SqlCommand(@"
IF COL_LENGTH('Member.STMEMBERPOS', 'ordered_on') IS NOT NULL
    EXEC sp_executesql N'
        UPDATE Member.STMEMBERPOS SET ordered_on = @ordered_on
        WHERE pos_sequence_id = (SELECT MAX(pos_sequence_id) FROM Member.STMEMBERPOS
                                 WHERE member_id = @member_id AND item_id = @item_id AND bill_id = @bill_id
                                   AND created_on >= @since AND ordered_on IS NULL)',
        N'@ordered_on datetime, @member_id int, @item_id int, @bill_id int, @since datetime',
        @ordered_on, @member_id, @item_id, @bill_id, @since;", lCon))
                {
                    // Explicit 30-second limit, so a slow timing update cannot hold the sale for
                    // long.
                    lCmd.CommandTimeout = 30;
                    lCmd.Parameters.Add("@ordered_on", System.Data.SqlDbType.DateTime).Value = aOrderedOn;
                    lCmd.Parameters.Add("@member_id", System.Data.SqlDbType.Int).Value = aMemberId;
                    lCmd.Parameters.Add("@item_id", System.Data.SqlDbType.Int).Value = aItemId;
                    lCmd.Parameters.Add("@bill_id", System.Data.SqlDbType.Int).Value = aBillId;
                    // One second before the line's timestamp. For a line stamped 10:00:05.400 this
                    // matches rows from 10:00:04.400 on, which covers the rounding of SQL datetime
                    // to steps of about 3 ms.
                    lCmd.Parameters.Add("@since", System.Data.SqlDbType.DateTime).Value = aCreatedOn.AddSeconds(-1);
                    lCmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception lEx)
            {
                // The failure is logged and swallowed; the inserted sale line stays as it is,
                // without ordered_on.
                InsertLoggingError(lEx, "StoreOrderedOn", "");
            }
        }

        /// <summary>Adds a note to the existing pos lines of a web order, without touching the money.
        /// The note is truncated at 250 characters.</summary>
        public void AddOrderMemo(int aWebOrderId, string aMemo)
        {
            // A null memo is treated as empty, and surrounding whitespace is removed before the
            // length checks.
            string lMemo = (aMemo ?? string.Empty).Trim();
            // Non-positive web order ids and empty or whitespace-only memos do nothing.
            if (aWebOrderId <= 0 || lMemo.Length == 0)
                return;
            try
            {
                // The memo is appended to an existing note as "note | memo", or becomes the note
                // when there was none, and the result is cut to 250 characters. CHARINDEX skips
                // rows that already contain the memo, so calling twice with "late" on a note
                // "gift" leaves "gift | late" and does not add it again.
                using (var lCon = this.ConnectedUser.GetConnection())
                using (var lCmd = new SqlCommand(@"
UPDATE Member.STMEMBERPOS
SET note = LEFT(CASE WHEN ISNULL(note, '') = '' THEN @memo ELSE note + ' | ' + @memo END, 250)
WHERE web_order_id = @web_order_id AND CHARINDEX(@memo, ISNULL(note, '')) = 0", lCon))
                {
                    lCmd.CommandTimeout = 30;
                    // Cut to 250 characters to fit the NVarChar(250) parameter; the SQL cuts the
                    // combined note again.
                    lCmd.Parameters.Add("@memo", System.Data.SqlDbType.NVarChar, 250).Value = lMemo.Length > 250 ? lMemo.Substring(0, 250) : lMemo;
                    lCmd.Parameters.Add("@web_order_id", System.Data.SqlDbType.Int).Value = aWebOrderId;
                    lCmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception lEx)
            {
                // Any database error is logged and swallowed, so the caller never sees a memo
                // failure.
                InsertLoggingError(lEx, "AddOrderMemo", "");
            }
        }

        /// <summary>Delete all pos lines of one bill header. Fiscal lock is enforced first.</summary>
        public void DeleteByBillId(int aBillId)
        {
            // Bill ids of 0 or less are ignored, so rows without a bill header can never be
            // removed here.
            if (aBillId <= 0)
                return;
            var lLock = new GksFiscalLock(this.ConnectedUser);
            // Throws before anything is deleted, so a locked bill keeps all of its lines.
            lLock.ThrowIfBillLocked(aBillId);
            using (var lTableAdapter = this.TableAdapters.MemberPosTableAdapter)
            {
                // Removes every line with this bill id but not the bill header;
                // RollbackCounterbook deletes the header separately.
                lTableAdapter.DeleteBillId(aBillId);
            }
        }

        /// <summary>
        /// Get data for pay from, update, add to credit or use fo pos payment
        /// </summary>
        /// <param name="aFilters">Optional filter list to filter pos lines</param>
        public DLMember.STMEMBERPOSDataTable GetDataByQuery(SearchPosMode searchmode, List<FilterKeyValueOperator> aFilters, bool aWithOrderedOn = false)
        {
            // Connection and adapter are disposed when the method returns; the returned table
            // stays usable on its own.
            using (SqlConnection mConnection = this.ConnectedUser.GetConnection())
            using (DLPosSearch mAdapter = new DLPosSearch(mConnection, this.Translate("lblCredit")))
            {
                // ordered_on only on request, and only when the column exists
                if (aWithOrderedOn)
                    mAdapter.IncludeOrderedOn = searchmode == SearchPosMode.Tables || HasOrderedOnColumn(mConnection);

                // The three clauses start with an always-true condition, so every filter can
                // append " AND ..." in the same way. The first clause is for sales lines, the
                // second for credit movements and the third for cash in/out movements.
                string sqlfilterpos = "WHERE 0 = 0";
                string sqlfiltercredit = "WHERE 0 = 0";
                string sqlfiltermoney = "WHERE 0 = 0";
                // Passed to the adapter as text; it stays the literal "null" unless the parameter
                // names a known pay method.
                string lpayID = "null";

                // The parameter is only used when it is numeric and also appears in the connected
                // user's pay methods; it is read again for each use.
                if (IsNum(this.GetParameterValue("money_in_out_cash_pay_id", 0)))
                {
                    string lValue = this.GetParameterValue("money_in_out_cash_pay_id", 0);

                    var lCashPayId = int.Parse(lValue);

                    if (this.ConnectedUser.PayMethods.Contains(lCashPayId))
                        lpayID = this.GetParameterValue("money_in_out_cash_pay_id", 0);
                }

                if (aFilters != null)
                {
                    foreach (FilterKeyValueOperator lFilter in aFilters)
                    {
                        // Date filters compare only the date part of created_on. The value goes
                        // through the adapter as @created_on1 (@created_on2 for the upper bound),
                        // and the same parameter serves all three clauses.
                        if (lFilter.Key == "CREATEDONFROM" && lFilter.ValueDate != null)
                        {
                            mAdapter.AddCreatedOnFromParameter((DateTime)lFilter.ValueDate);
                            sqlfilterpos += " AND CONVERT(date, created_on)  " + lFilter.GetOperator + " " + "@created_on1";
                            sqlfiltercredit += " AND CONVERT(date, created_on)  " + lFilter.GetOperator + " " + "@created_on1";
                            sqlfiltermoney += " AND CONVERT(date, created_on)  " + lFilter.GetOperator + " " + "@created_on1";
                        }
                        else if (lFilter.Key == "CREATEDONTO" && lFilter.ValueDate != null)
                        {
                            mAdapter.AddCreatedOnToParameter((DateTime)lFilter.ValueDate);
                            sqlfilterpos += " AND CONVERT(date, created_on)  " + lFilter.GetOperator + " " + "@created_on2";
                            sqlfiltercredit += " AND CONVERT(date, created_on)  " + lFilter.GetOperator + " " + "@created_on2";
                            sqlfiltermoney += " AND CONVERT(date, created_on)  " + lFilter.GetOperator + " " + "@created_on2";
                        }
                        else if (lFilter.Key == "MEMBERID" && lFilter.ValueInteger != null)
                        {
                            sqlfilterpos += string.Format(" AND member_id {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                            sqlfiltercredit += string.Format(" AND member_id {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                        }
                        else if (lFilter.Key == "MEMBERID" && lFilter.Operator == FilterOperatorType.In)
                        {
                            // For In, Value is wrapped in parentheses here, while the OWNERID In
                            // branch appends Value unchanged and the ITEMID, REVENUEID and PAYID
                            // list branches use GetFilterValueString.
                            sqlfilterpos += " AND member_id " + lFilter.GetOperator + " " + "(" + lFilter.Value + ")";
                            sqlfiltercredit += " AND member_id " + lFilter.GetOperator + " " + "(" + lFilter.Value + ")";
                        }
                        else if (lFilter.Key == "OWNERID" && lFilter.ValueInteger != null)
                        {
                            sqlfilterpos += string.Format(" AND OWNER_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                            sqlfiltercredit += string.Format(" AND OWNER_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                            sqlfiltermoney += string.Format(" AND OWNER_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                        }
                        else if (lFilter.Key == "OWNERID" && lFilter.Operator == FilterOperatorType.In)
                        {
                            sqlfilterpos += " AND OWNER_ID " + lFilter.GetOperator + " " + lFilter.Value;
                            sqlfiltercredit += " AND OWNER_ID " + lFilter.GetOperator + " " + lFilter.Value;
                            sqlfiltermoney += " AND OWNER_ID " + lFilter.GetOperator + " " + lFilter.Value;
                        }
                        else if (lFilter.Key == "ITEMID" && lFilter.Operator == FilterOperatorType.In)
                        {
                            sqlfilterpos += " AND ITEM_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                            // An item filter sets the credit and cash clauses to always-false, so
                            // only sales lines come back; conditions that later filters append to
                            // them cannot bring rows back.
                            sqlfiltercredit = "WHERE 1 = 2 ";
                            sqlfiltermoney = "WHERE 1 = 2 ";
                        }
                        else if (lFilter.Key == "ITEMNAME")
                        {
                            sqlfilterpos += " AND ITEM_NAME " + lFilter.GetOperator + " " + lFilter.Value;
                            // The item-name filter searches NOTE on credit movements and
                            // MONEY_NOTE on cash movements, since those parts are matched on their
                            // note columns instead.
                            sqlfiltercredit += " AND NOTE " + lFilter.GetOperator + " " + lFilter.Value;
                            sqlfiltermoney += " AND MONEY_NOTE " + lFilter.GetOperator + " " + lFilter.Value;
                        }
                        else if (lFilter.Key == "REVENUEID" && lFilter.ValueInteger != null)
                        {
                            sqlfilterpos += string.Format(" AND REVENUE_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                            sqlfiltercredit = "WHERE 1 = 2 ";
                            sqlfiltermoney = "WHERE 1 = 2 ";
                        }
                        else if (lFilter.Key == "REVENUEID" && lFilter.Operator == FilterOperatorType.In)
                        {
                            sqlfilterpos += " AND REVENUE_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                            sqlfiltercredit = "WHERE 1 = 2 ";
                            sqlfiltermoney = "WHERE 1 = 2 ";
                        }
                        else if (lFilter.Key == "REVENUEID" && lFilter.Operator == FilterOperatorType.NotIn)
                        {
                            sqlfilterpos += " AND REVENUE_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                            sqlfiltercredit = "WHERE 1 = 2 ";
                            sqlfiltermoney = "WHERE 1 = 2 ";
                        }
                        else if (lFilter.Key == "PAYID" && lFilter.ValueInteger != null)
                        {
                            sqlfilterpos += string.Format(" AND PAY_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                            sqlfiltercredit += string.Format(" AND PAY_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                        }
                        else if (lFilter.Key == "PAYID" && lFilter.Operator == FilterOperatorType.In)
                        {
                            sqlfilterpos += " AND PAY_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                            sqlfiltercredit += " AND PAY_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString;
                        }
                        else if (lFilter.Key == "PAYID" && lFilter.Operator == FilterOperatorType.NotIn)
                        {
                            // NOT IN never matches a NULL pay id in SQL, so the extra OR keeps
                            // lines without a pay method in the result.
                            sqlfilterpos += " AND (PAY_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString + " OR PAY_ID IS NULL)";
                            sqlfiltercredit += " AND (PAY_ID " + lFilter.GetOperator + " " + lFilter.GetFilterValueString + " OR PAY_ID IS NULL)";
                        }
                        else if (lFilter.Key == "REVENUE")
                        {
                            // The REVENUE branch does not check ValueInteger, and it limits the
                            // result to sales lines.
                            sqlfilterpos += string.Format(" AND REVENUE {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                            sqlfiltercredit = "WHERE 1 = 2 ";
                            sqlfiltermoney = "WHERE 1 = 2 ";
                        }
                        else if (lFilter.Key == "CREATEDBY")
                        {
                            sqlfilterpos += " AND CREATED_BY " + lFilter.GetOperator + " " + lFilter.Value;
                            sqlfiltercredit += " AND CREATED_BY " + lFilter.GetOperator + " " + lFilter.Value;
                            sqlfiltermoney += " AND CREATED_BY " + lFilter.GetOperator + " " + lFilter.Value;
                        }
                        else if (lFilter.Key == "NOTE")
                        {
                            sqlfilterpos += " AND NOTE " + lFilter.GetOperator + " " + lFilter.Value;
                            sqlfiltercredit += " AND NOTE " + lFilter.GetOperator + " " + lFilter.Value;
                            sqlfiltermoney += " AND MONEY_NOTE " + lFilter.GetOperator + " " + lFilter.Value;
                        }
                        else if (lFilter.Key == "POSPOINTID")
                        {
                            sqlfilterpos += string.Format(" AND POS_POINT_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                            sqlfiltercredit += string.Format(" AND POS_POINT_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                            sqlfiltermoney += string.Format(" AND POS_POINT_ID {0} {1}", lFilter.GetOperator, lFilter.ValueInteger);
                        }
                        else if (lFilter.Key == "AMOUNT" && lFilter.ValueDecimal != null)
                        {
                            mAdapter.AddTotalParameter((decimal)lFilter.ValueDecimal);
                            sqlfilterpos += " AND AMOUNT " + lFilter.GetOperator + " " + "@total";
                            sqlfiltercredit += " AND AMOUNT " + lFilter.GetOperator + " " + "@total";
                            sqlfiltermoney += " AND AMOUNT " + lFilter.GetOperator + " " + "@total";
                        }
                        else if (lFilter.Key == "NOPOSLINES")
                        {
                            // Hides sales lines while keeping the credit and cash clauses as built
                            // so far.
                            sqlfilterpos = "WHERE 1 = 2 ";
                        }

                        else if (lFilter.Key == "HASCREDITSEQUENCE" && lFilter.ValueInteger == 0)
                        {
                            // Only the values 0 (no credit sequence) and 1 (has one) are handled;
                            // other values add no condition.
                            sqlfilterpos += " AND credit_sequence_no is null ";
                        }
                        else if (lFilter.Key == "HASCREDITSEQUENCE" && lFilter.ValueInteger == 1)
                        {
                            sqlfilterpos += " AND credit_sequence_no is not null ";
                        }
                        else if (lFilter.Key == "VAT" && lFilter.Operator == FilterOperatorType.In)
                        {
                            // VAT is only filtered on sales lines.
                            sqlfilterpos += " AND VAT " + lFilter.GetOperator + " " + lFilter.Value;
                        }
                    }
                }

                // Applied after all filters, so the search mode decides which parts are queried
                // whatever the filters built. Sales passes an empty clause for credit and cash,
                // SalesAndCredit for cash only, and CashInOut makes sales always-false and empties
                // credit. Tables keeps all three here.
                if (searchmode == SearchPosMode.Sales)
                {
                    sqlfiltercredit = string.Empty;
                    sqlfiltermoney = string.Empty;
                }
                else if (searchmode == SearchPosMode.SalesAndCredit)
                {
                    sqlfiltermoney = string.Empty;
                }
                else if (searchmode == SearchPosMode.CashInOut)
                {
                    sqlfilterpos = "WHERE 1 = 0";
                    sqlfiltercredit = string.Empty;
                }

                DLMember tableAdapterAll = new DLMember();
                // Turned off so rows from several sources fill one typed table without tripping
                // its key or null constraints.
                tableAdapterAll.EnforceConstraints = false;

                if (searchmode == SearchPosMode.Tables)
                {
                    // TableLines filter on EXTRA_INFO instead of NOTE
                    sqlfilterpos = sqlfilterpos.Replace(" AND NOTE ", " AND EXTRA_INFO ");
                    // In Tables mode only the sales clause is used; the credit and cash clauses
                    // and the cash pay id are ignored.
                    mAdapter.FillPOSTABLEByParms(sqlfilterpos, tableAdapterAll.STMEMBERPOS);
                }
                else
                {
                    mAdapter.FillByParms(sqlfilterpos, sqlfiltercredit, sqlfiltermoney, tableAdapterAll.STMEMBERPOS, lpayID);
                }

                return tableAdapterAll.STMEMBERPOS;
            }
        }

        /// <summary>Search for the global search by member name, member id or sequence id.
        /// Returns pos lines as lightweight SearchHits.</summary>
        public List<SearchHit> SearchForGlobal(string aQuery, int aLimit, SearchPosMode aMode)
        {
            var lHits = new List<SearchHit>();
            if (string.IsNullOrWhiteSpace(aQuery))
                return lHits;

            // Single quotes are doubled because the text is pasted into a SQL string literal, so
            // "it's" becomes "it''s".
            var lValue = aQuery.Trim().Replace("'", "''");
            // Case- and accent-insensitive substring match on dbo.getname(member_id), for both the
            // sales and the credit clause.
            var lPosWhere = $"dbo.getname(member_id) COLLATE Latin1_General_CI_AI LIKE '%{lValue}%' COLLATE Latin1_General_CI_AI";
            var lCreditWhere = $"dbo.getname(member_id) COLLATE Latin1_General_CI_AI LIKE '%{lValue}%' COLLATE Latin1_General_CI_AI";

            if (int.TryParse(aQuery.Trim(), out int lIntVal))
            {
                lPosWhere += $" OR member_id = {lIntVal} OR pos_sequence_id = {lIntVal}";
                lCreditWhere += $" OR member_id = {lIntVal}";
            }

            string sqlfilterpos = $"WHERE ({lPosWhere})";
            string sqlfiltercredit = $"WHERE ({lCreditWhere})";
            string sqlfiltermoney = string.Empty;

            // The cash clause is always empty here. Sales also drops credit, and CashInOut returns
            // an empty list without querying.
            if (aMode == SearchPosMode.Sales)
            {
                sqlfiltercredit = string.Empty;
            }
            else if (aMode == SearchPosMode.CashInOut)
            {
                return lHits;
            }

            using (SqlConnection mConnection = this.ConnectedUser.GetConnection())
            using (DLPosSearch mAdapter = new DLPosSearch(mConnection, this.Translate("lblCredit")))
            {
                DLMember tableAdapterAll = new DLMember();
                tableAdapterAll.EnforceConstraints = false;
                // The literal "null" cash pay id, the same as GetDataByQuery passes when no valid
                // parameter is set.
                mAdapter.FillByParms(sqlfilterpos, sqlfiltercredit, sqlfiltermoney, tableAdapterAll.STMEMBERPOS, "null");

                // Walks the rows from the last to the first until aLimit hits are collected: with
                // 100 rows and a limit of 10, rows 99 down to 90 are used. A limit of 0 or less
                // returns nothing.
                for (int i = tableAdapterAll.STMEMBERPOS.Count - 1; i >= 0 && lHits.Count < aLimit; i--)
                {
                    var r = tableAdapterAll.STMEMBERPOS[i];
                    string lId = r.pos_sequence_id.ToString();
                    // Falls back to "Sale #<id>" in Sales mode and "Payment #<id>" otherwise when
                    // the row has no usable full name.
                    string lTitle = (!r.Isfull_nameNull() && r.full_name.Trim().Length > 0)
                        ? r.full_name.Trim()
                        : (aMode == SearchPosMode.Sales ? "Sale #" : "Payment #") + lId;
                    string lDate = r.Iscreated_onNull() ? "" : r.created_on.ToString("dd-MM-yyyy");
                    string lAmt = r.IsamountNull() ? "" : ConnectedUser.RoundMoneyCurrency(r.amount);
                    // Date and rounded amount are joined with " · ", and an empty part is left out
                    // together with its separator.
                    string lSub = string.Join(" · ", new[] { lDate, lAmt }.Where(s => !string.IsNullOrEmpty(s)));
                    lHits.Add(new SearchHit { Id = lId, Title = lTitle, Subtitle = lSub });
                }
            }
            return lHits;
        }

        /// <summary>Search for the global search, restricted to specific member ids.
        /// Returns up to aLimit pos lines for those members.</summary>
        public List<SearchHit> SearchForGlobal(IReadOnlyCollection<int> aMemberIds, int aLimit, SearchPosMode aMode)
        {
            var lHits = new List<SearchHit>();
            // A null or empty id set returns an empty list without touching the database.
            if (aMemberIds == null || aMemberIds.Count == 0)
                return lHits;
            if (aMode == SearchPosMode.CashInOut)
                return lHits;

            // The ids are ints, so the IN list is built straight from their text form.
            string lMembers = "member_id IN (" + string.Join(",", aMemberIds) + ")";
            string sqlfilterpos = $"WHERE ({lMembers})";
            string sqlfiltercredit = $"WHERE ({lMembers})";
            string sqlfiltermoney = string.Empty;

            // Only Sales mode drops the credit clause; the cash clause is always empty.
            if (aMode == SearchPosMode.Sales)
                sqlfiltercredit = string.Empty;

            using (SqlConnection mConnection = this.ConnectedUser.GetConnection())
            using (DLPosSearch mAdapter = new DLPosSearch(mConnection, this.Translate("lblCredit")))
            {
                DLMember tableAdapterAll = new DLMember();
                tableAdapterAll.EnforceConstraints = false;
                mAdapter.FillByParms(sqlfilterpos, sqlfiltercredit, sqlfiltermoney, tableAdapterAll.STMEMBERPOS, "null");

                // Same newest-first collection and title, date and amount formatting as the text
                // overload.
                for (int i = tableAdapterAll.STMEMBERPOS.Count - 1; i >= 0 && lHits.Count < aLimit; i--)
                {
                    var r = tableAdapterAll.STMEMBERPOS[i];
                    string lId = r.pos_sequence_id.ToString();
                    string lTitle = (!r.Isfull_nameNull() && r.full_name.Trim().Length > 0)
                        ? r.full_name.Trim()
                        : (aMode == SearchPosMode.Sales ? "Sale #" : "Payment #") + lId;
                    string lDate = r.Iscreated_onNull() ? "" : r.created_on.ToString("dd-MM-yyyy");
                    string lAmt = r.IsamountNull() ? "" : ConnectedUser.RoundMoneyCurrency(r.amount);
                    string lSub = string.Join(" · ", new[] { lDate, lAmt }.Where(s => !string.IsNullOrEmpty(s)));
                    lHits.Add(new SearchHit { Id = lId, Title = lTitle, Subtitle = lSub });
                }
            }
            return lHits;
        }

        /// <summary>
        /// Get latest transaction
        /// </summary>
        public DLMember.STMEMBERPOSDataTable GetDataByLatestTransaction(int pospointid, int clubid)
        {
            using (SqlConnection mConnection = this.ConnectedUser.GetConnection())
            {
                DLMember tableAdapterAll = new DLMember();
                tableAdapterAll.EnforceConstraints = false;

                using (DLMemberTableAdapters.STMEMBERPOSTableAdapter mAdapter = this.ConnectedUser.TableAdapters.MemberPosTableAdapter)
                {
                    // Fills by pos point id and the clubid argument; GetLastTransactionToday
                    // passes its owner id into that second argument.
                    mAdapter.FillByLastedTransactionToday(tableAdapterAll.STMEMBERPOS, pospointid, clubid);

                    // Returned after the adapter is disposed; the filled table does not depend on
                    // it.
                    return tableAdapterAll.STMEMBERPOS;
                }
            }
        }

        /// <summary>The most recent sale of today on pos point aPosPointId, or null.
        /// Backs the undo bar.</summary>
        public UndoTransactionModel GetLastTransactionToday(int aPosPointId, int aOwnerId)
        {
            DLMember.STMEMBERPOSDataTable lTable = GetDataByLatestTransaction(aPosPointId, aOwnerId);
            // No row means no undo candidate, and callers get null.
            if (lTable == null || lTable.Rows.Count == 0)
                return null;

            // Only the first row is used, so which sale counts as the latest depends on the order
            // the adapter returns.
            DLMember.STMEMBERPOSRow lRow = (DLMember.STMEMBERPOSRow)lTable.Rows[0];
            // A null credit sequence is reported as 0, and a subscription is any line with a
            // positive sub_pay_sequence.
            var lResult = new UndoTransactionModel
            {
                PosSequenceId = lRow.pos_sequence_id,
                MemberId = lRow.member_id,
                ItemText = lRow.quantity + " x " + lRow.item_name,
                Amount = lRow.amount,
                CreditSequenceNo = lRow.Iscredit_sequence_noNull() ? 0 : lRow.credit_sequence_no,
                IsSubscription = !lRow.Issub_pay_sequenceNull() && lRow.sub_pay_sequence > 0,
            };
            // Any failure to load the member gives "#<id>" as the name instead of aborting the
            // undo bar.
            try { lResult.MemberName = new Member(this.ConnectedUser, lRow.member_id, false, 0).FullName; }
            catch { lResult.MemberName = "#" + lRow.member_id; }
            return lResult;
        }

        /// <summary>Closes one sale (counter-booking) with an automatic reason. When the sale was paid
        /// with credit, the charge is refunded back to the member's credit.</summary>
        public void UndoTransaction(int aPosSequenceId, string aEmployeeName, int aOwnerId)
        {
            // Throws BLException when the pos line does not exist.
            CounterbookBillModel lSource = GetCounterbookBill(aPosSequenceId, aOwnerId);
            CounterbookLineModel lLine = lSource.SourceLine;
            // A null source line, or one that cannot be counterbooked, stops the undo before
            // anything is written.
            if (lLine == null || !lLine.CanCounterbook)
                throw new BLException(ReturnCodes.Error);

            // the refund returns the money over the same pay method the sale used, onto the line's own voucher when it has one
            CounterbookPaymentModel lPayment = lSource.Payments.FirstOrDefault(p => p.PayId == lLine.PayId)
                ?? lSource.Payments.OrderByDescending(p => Math.Abs(p.Amount)).FirstOrDefault();

            // The payment used is the bill payment with the line's pay id, otherwise the largest
            // payment by absolute amount. It only supplies a voucher when the line has no coupon
            // of its own: with a line coupon 0 and a matching payment on coupon 7, the refund goes
            // to coupon 7, and with no payments it goes to 0.
            var lRequest = new CounterbookRequest
            {
                RefundToCredit = lLine.PaidWithCredit,
                RefundPayId = lLine.PayId,
                RefundCouponId = lLine.CouponId > 0 ? lLine.CouponId : lPayment?.CouponId ?? 0,
                Reason = Translate("lblUndoBar"),
                EmployeeName = aEmployeeName,
                OwnerId = aOwnerId,
                PosPointId = lLine.PosPointId,
            };
            // Books back the whole remaining quantity of this one line.
            lRequest.Lines.Add(new KeyValuePair<int, int>(aPosSequenceId, lLine.RemainingQuantity));
            // The CounterbookResult is discarded; failures surface as exceptions from Counterbook.
            Counterbook(lRequest);
        }

        /// <summary>Delete one transaction line. Returns host POS bill id when applicable.</summary>
        public int? DeleteSearchLine(int aPosSequenceId, int? aPosPointId, int? aMemberId, int aRevenueId, int? aBillId)
        {
            // Starts from the caller's bill id, which only the sale-line branch returns.
            int? lHostBillId = aBillId;

            // Rows without a pos point are table items. The id is negated before the delete, so a
            // sequence id of -17 deletes table item 17, and null is returned.
            if (!aPosPointId.HasValue)
            {
                using (DLPosTableAdapters.STPOSTABLEITEMTableAdapter mAdapter = this.ConnectedUser.TableAdapters.PosTableItemTableAdapter)
                {
                    mAdapter.DeleteTableItem(-aPosSequenceId);
                    return null;
                }
            }

            // Non-positive ids outside the table-item case delete nothing.
            if (aPosSequenceId <= 0)
                return null;

            if (aMemberId.HasValue)
            {
                // A revenue id above 0 marks a sale line: the fiscal lock is checked first and
                // throws before the delete, and the bill id is returned only when it is above 0.
                if (aRevenueId > 0)
                {
                    new GksFiscalLock(this.ConnectedUser).ThrowIfSaleLineLocked(aPosSequenceId);
                    using (DLMemberTableAdapters.STMEMBERPOSTableAdapter mAdapter = this.ConnectedUser.TableAdapters.MemberPosTableAdapter)
                    {
                        mAdapter.DeletePositem(aPosSequenceId);
                        lHostBillId = (aBillId ?? 0) > 0 ? aBillId : null;
                    }
                }
                else
                {
                    // A member row without a revenue id is a credit line and is removed through
                    // Member; no bill id is returned.
                    new Member(this.ConnectedUser, aMemberId.Value, false, 0).DeleteCreditLine(aPosSequenceId);
                    return null;
                }
            }
            else
            {
                // Rows without a member id are cash in/out movements and belong to no bill, so
                // null is returned.
                using (DLPosTableAdapters.STMONEYTableAdapter mAdapter = this.ConnectedUser.TableAdapters.PosMoneyTableAdapter)
                {
                    mAdapter.DeleteMoney(aPosSequenceId);
                    lHostBillId = null;
                }
            }

            return lHostBillId;
        }
        /// <summary>Set revenue on/off for one transaction line.</summary>
        public void SetSearchLineRevenue(int aPosSequenceId, bool aRevenue)
        {
            using (DLMemberTableAdapters.STMEMBERPOSTableAdapter mAdapter = this.ConnectedUser.TableAdapters.MemberPosTableAdapter)
            {
                // Switching revenue on stores today's date from ConnectedUser.Now (date part
                // only); switching it off clears the date.
                mAdapter.UpdateRevenue(aRevenue, aRevenue ? this.ConnectedUser.Now.Date : (DateTime?)null, aPosSequenceId);
            }
        }

        /// <summary>Normalize and persist one edited transaction line.
        /// Returns host POS bill id when applicable.</summary>
        public int? SaveSearchLine(DLMember.STMEMBERPOSRow aRow)
        {
            // A null row does nothing and returns null.
            if (aRow == null)
                return null;

            // Pay id and note are captured before the row is changed; a null note is treated as
            // empty.
            int? lCurrentPayId = aRow.Ispay_idNull() ? (int?)null : aRow.pay_id;
            string lNote = aRow.IsnoteNull() ? string.Empty : aRow.note;

            // A positive revenue id sends the row down the sale-line path; otherwise
            // credit_sequence_no decides between a credit and a cash movement.
            if (!aRow.IsNull("revenue_id") && aRow.revenue_id > 0)
            {
                // Rows not yet stored (sequence id of 0 or less) are ignored.
                if (aRow.pos_sequence_id <= 0)
                    return null;

                decimal? lAmount1 = !aRow.Isamount1Null() ? (decimal?)aRow.amount1 : null;
                decimal? lAmount2 = !aRow.Isamount2Null() ? (decimal?)aRow.amount2 : null;
                // A null amount3 counts as 0 and is not written back.
                decimal lAmount3 = aRow.Isamount3Null() ? 0 : aRow.amount3;
                decimal? lVat2 = null;
                if (lAmount2.HasValue && !aRow.Isvat2Null())
                    lVat2 = aRow.vat2;

                // The total is rebuilt from the parts: amount1 8, amount2 2 and amount3 1 give an
                // amount of 11. When neither amount1 nor amount2 is set, amount1 is derived
                // instead: amount 10 with amount3 1 gives amount1 9, and vat2 is cleared.
                if (lAmount1.HasValue && lAmount2.HasValue)
                    aRow.amount = lAmount1.Value + lAmount2.Value + lAmount3;
                else if (lAmount1.HasValue)
                    aRow.amount = lAmount1.Value + lAmount3;
                else if (lAmount2.HasValue)
                    aRow.amount = lAmount2.Value + lAmount3;
                else
                {
                    aRow.amount1 = aRow.amount - lAmount3;
                    aRow.Setvat2Null();
                }

                // Runs after the total, so a zero amount2 adds nothing and is then cleared
                // together with its VAT. A non-zero amount2 without a VAT rate gets vat2 0.
                if (lAmount2.HasValue && lAmount2.Value == 0)
                {
                    aRow.Setamount2Null();
                    aRow.Setvat2Null();
                }
                else if (lAmount2.HasValue && !lVat2.HasValue)
                {
                    aRow.vat2 = 0;
                }

                MemberPayment lPayment = new MemberPayment(this.ConnectedUser, aRow);
                // MemberPayment writes the normalized row back.
                lPayment.Update();
                // The bill id is returned only when it is set and above 0.
                return (!aRow.IsNull("bill_id") && aRow.bill_id > 0) ? (int?)aRow.bill_id : null;
            }

            // A row with neither revenue id nor credit sequence is not saved.
            if (aRow.Iscredit_sequence_noNull())
                return null;

            // -1 marks a credit movement and -2 a cash in/out movement, both loaded by
            // pos_sequence_id. Any other sequence value saves nothing.
            if (aRow.credit_sequence_no == -1)
            {
                MemberCredit lCredit = new MemberCredit(this.ConnectedUser, aRow.pos_sequence_id);
                lCredit.Amount = aRow.amount;
                lCredit.CreatedOn = aRow.created_on;
                lCredit.PosPointId = aRow.pos_point_id;
                lCredit.OwnerId = aRow.owner_id;
                lCredit.Note = lNote;
                // The stored pay id is only overwritten when the edited row has one.
                if (lCurrentPayId.HasValue)
                    lCredit.PayId = lCurrentPayId.Value;
                lCredit.Update();
            }
            else if (aRow.credit_sequence_no == -2)
            {
                MoneyInOutItem lMoney = new MoneyInOutItem(this.ConnectedUser, aRow.pos_sequence_id);
                lMoney.Amount = aRow.amount;
                lMoney.CreatedOn = aRow.created_on;
                lMoney.Note = lNote;
                lMoney.OwnerId = aRow.owner_id;
                // Unlike the credit path, a cash movement takes no pos point or pay id from the
                // row.
                lMoney.Update();
            }

            return null;
        }
        /// <summary>Original sale sequence number stamped by a counterbook line; 0 when not a counterbook line.</summary>
        public static int CounterbookSourceOf(string aExtraInfo)
        {
            // A null or empty text gives 0 without running the regex.
            if (string.IsNullOrEmpty(aExtraInfo))
                return 0;
            Match lMatch = CounterbookSourceRegex.Match(aExtraInfo);
            // "#1234 broken" gives 1234. Text without the leading "#digits", or digits too large
            // for an int, give 0.
            return lMatch.Success && int.TryParse(lMatch.Groups[1].Value, out int lResult) ? lResult : 0;
        }

        /// <summary>Extra info of a counterbook line: "#&lt;source&gt; &lt;reason&gt;", at most 250 chars (the column width).</summary>
        public static string CounterbookExtraInfo(int aSourcePosSequenceId, string aReason)
        {
            // Source 1234 with reason " broken " gives "#1234 broken". A null reason gives "#1234
            // " with a trailing space.
            string lInfo = "#" + aSourcePosSequenceId + " " + (aReason ?? string.Empty).Trim();
            // The id comes first, so cutting to 250 characters only shortens the reason and
            // CounterbookSourceOf can still read the source.
            return lInfo.Length <= 250 ? lInfo : lInfo.Substring(0, 250);
        }

        /// <summary>Opens one sale for return - the counterbook bill with its sale lines.
        /// Throws BLException(Error) when the POS line does not exist.</summary>
        public CounterbookBillModel GetCounterbookBill(int aPosSequenceId, int aOwnerId)
        {
            using (DLMemberTableAdapters.STMEMBERPOSTableAdapter lAdapter = this.ConnectedUser.TableAdapters.MemberPosTableAdapter)
            {
                // Exactly one row must come back for the sequence id; zero or several rows throw.
                DLMember.STMEMBERPOSDataTable lSource = lAdapter.GetDataBySequenceNo(aPosSequenceId);
                if (lSource == null || lSource.Rows.Count != 1)
                    throw new BLException(ReturnCodes.Error);

                DLMember.STMEMBERPOSRow lSourceRow = (DLMember.STMEMBERPOSRow)lSource.Rows[0];
                // Read without a null check; a bill id of 0 or less means the sale is handled on
                // its own.
                int lBillId = lSourceRow.bill_id;
                int lMemberId = lSourceRow.Ismember_idNull() ? 0 : lSourceRow.member_id;
                // The date part of the sale, or today when it has none, becomes the lower bound
                // for finding earlier refunds.
                DateTime lSaleDate = lSourceRow.Iscreated_onNull() ? System.DateTime.Today : lSourceRow.created_on.Date;

                var lResult = new CounterbookBillModel { BillId = lBillId, MemberId = lMemberId, SourcePosSequenceId = aPosSequenceId };
                // A member that cannot be loaded is shown as "#<id>".
                try { lResult.MemberName = new Member(this.ConnectedUser, lMemberId, false, 0).FullName; }
                catch { lResult.MemberName = "#" + lMemberId; }

                // With a bill id all lines of that bill are loaded; when that gives nothing, the
                // single source row is used.
                DLMember.STMEMBERPOSDataTable lBillRows = lBillId > 0 ? lAdapter.GetDataByBillId(lBillId) : lSource;
                if (lBillRows == null || lBillRows.Rows.Count == 0)
                    lBillRows = lSource;
                foreach (DLMember.STMEMBERPOSRow lRow in lBillRows.Rows)
                    lResult.Lines.Add(ToCounterbookLine(lRow));

                // counterbooks already issued since the sale day for this member, to show/prevent over-refunding
                try
                {
                    // Searches sales and credit lines of the same member and owner from the sale
                    // date on. Because of the catch below, a failure part-way keeps the totals
                    // added before it.
                    var lFilters = new List<FilterKeyValueOperator>
                    {
                        new FilterKeyValueOperator("MEMBERID", lMemberId, FilterOperatorType.Equals),
                        new FilterKeyValueOperator("OWNERID", aOwnerId, FilterOperatorType.Equals),
                        new FilterKeyValueOperator("CREATEDONFROM", lSaleDate, FilterOperatorType.GreaterThanEqual),
                    };
                    foreach (DataRow lExisting in GetDataByQuery(SearchPosMode.SalesAndCredit, lFilters).Rows)
                    {
                        if (lExisting.IsNull("extra_info") || lExisting.IsNull("amount"))
                            continue;
                        // Only rows whose extra_info starts with "#<seq>" pointing at a line of
                        // this bill are counted.
                        int lSourceSeq = CounterbookSourceOf(Convert.ToString(lExisting["extra_info"]));
                        if (lSourceSeq <= 0)
                            continue;
                        CounterbookLineModel lOriginal = lResult.Lines.FirstOrDefault(l => l.PosSequenceId == lSourceSeq);
                        if (lOriginal == null)
                            continue;
                        int lQty = lExisting.IsNull("quantity") ? 0 : Convert.ToInt32(lExisting["quantity"]);
                        // Refund rows carry negative quantity and amount, so negating adds them up
                        // as positive values: a row with quantity -2 and amount -9.00 adds 2 and
                        // 9.00 to the original line.
                        lOriginal.CounterbookedQuantity += -1 * lQty;
                        lOriginal.CounterbookedAmount += -1m * Convert.ToDecimal(lExisting["amount"]);
                    }
                }
                catch
                {
                    // already-counterbooked info is advisory only
                }

                // payments of the sale's bill
                if (lBillId > 0)
                {
                    // Payments are only loaded for a real bill, and a failure leaves the list
                    // empty.
                    try
                    {
                        // One payment model per bill item, with a missing coupon id turned into 0.
                        foreach (BillItem lPayment in new Bill(this.ConnectedUser, lBillId).BillItems)
                            lResult.Payments.Add(new CounterbookPaymentModel
                            {
                                PayId = lPayment.PayMethodId,
                                Amount = lPayment.Amount,
                                CouponId = lPayment.CouponId.GetValueOrDefault(),
                            });
                    }
                    catch
                    {
                        // payment info is optional
                    }
                }

                return lResult;
            }
        }

        /// <summary>One sale line as a counterbook line.</summary>
        private static CounterbookLineModel ToCounterbookLine(DLMember.STMEMBERPOSRow aRow)
        {
            // Null text columns become empty strings, so the prefix and regex tests below cannot
            // fail on null.
            string lPosSource = aRow.Ispos_sourceNull() ? string.Empty : aRow.pos_source;
            string lExtraInfo = aRow.Isextra_infoNull() ? string.Empty : aRow.extra_info;
            int lQuantity = aRow.quantity;
            // A null amount counts as 0, which matters for the zero-quantity counterbook test.
            decimal lAmount = aRow.IsamountNull() ? decimal.Zero : aRow.amount;

            // bill_id, item_id, revenue_id, revenue and quantity are read without null checks.
            // IsExternal comes from a case-insensitive prefix test on pos_source. A line counts as
            // a counterbook when it carries the pos_source marker, or has a "#<seq>" extra info
            // with either a negative quantity or quantity 0 and a negative amount. A quantity -1
            // line with "#55 broken" counts; the same line with "gift" does not.
            return new CounterbookLineModel
            {
                PosSequenceId = aRow.pos_sequence_id,
                MemberId = aRow.Ismember_idNull() ? 0 : aRow.member_id,
                BillId = aRow.bill_id,
                ItemId = aRow.item_id,
                ItemName = aRow.Isitem_nameNull() ? string.Empty : aRow.item_name,
                Quantity = lQuantity,
                Amount = lAmount,
                PayId = aRow.Ispay_idNull() ? 0 : aRow.pay_id,
                CouponId = aRow.Iscoupon_idNull() ? 0 : aRow.coupon_id,
                CreditSequenceNo = aRow.Iscredit_sequence_noNull() ? 0 : aRow.credit_sequence_no,
                PosPointId = aRow.Ispos_point_idNull() ? 0 : aRow.pos_point_id,
                Vat = aRow.IsvatNull() ? decimal.Zero : aRow.vat,
                RevenueId = aRow.revenue_id,
                Revenue = aRow.revenue,
                CreatedOn = aRow.Iscreated_onNull() ? System.DateTime.MinValue : aRow.created_on,
                CreatedBy = aRow.Iscreated_byNull() ? string.Empty : aRow.created_by,
                IsSubscription = !aRow.Issub_pay_sequenceNull() && aRow.sub_pay_sequence > 0,
                IsReservation = !aRow.Isset_sequence_noNull() && aRow.set_sequence_no > 0,
                ReservationId = aRow.Isset_sequence_noNull() ? 0 : aRow.set_sequence_no,
                IsExternal = lPosSource.StartsWith("UNITOUCH", StringComparison.OrdinalIgnoreCase),
                // our own counter-bookings
                IsCounterbook = lPosSource == PosSourceCounterbook || (lQuantity < 0 && CounterbookSourceOf(lExtraInfo) > 0)
                    || (lQuantity == 0 && lAmount < 0 && CounterbookSourceOf(lExtraInfo) > 0),
            };
        }

        /// <summary>Books a count-back for selected lines of one sale: negative quantities in the pos
        /// lines, stock goes back in, the refunded money goes out via the pay method (or onto the
        /// credit balance) and the counterbook bill gets its own payment.</summary>
        public CounterbookResult Counterbook(CounterbookRequest aRequest)
        {
            // A null request or an empty line list fails before any lookup.
            if (aRequest == null || aRequest.Lines == null || aRequest.Lines.Count == 0)
                throw new BLException(ReturnCodes.Error);

            // selected lines with their quantity, all from the one source bill
            CounterbookBillModel lSource = GetCounterbookBill(aRequest.Lines[0].Key, aRequest.OwnerId);
            // The reason is trimmed once and reused in each line's extra info and in the history
            // log.
            string lReason = (aRequest.Reason ?? string.Empty).Trim();
            string lEmployee = aRequest.EmployeeName ?? string.Empty;

            // Pairs each requested line with the quantity that will actually be refunded.
            var lWanted = new List<KeyValuePair<CounterbookLineModel, int>>();
            decimal lTotal = decimal.Zero;
            foreach (KeyValuePair<int, int> lWantedRow in aRequest.Lines)
            {
                // Every requested id must be a line of the bill loaded from the first id, and must
                // allow a count-back; otherwise the whole request fails before anything is
                // written.
                CounterbookLineModel lLine = lSource.Lines.FirstOrDefault(l => l.PosSequenceId == lWantedRow.Key);
                if (lLine == null || !lLine.CanCounterbook)
                    throw new BLException(ReturnCodes.Error);
                // split records are not split over quantities: booked back in full
                int lCbQuantity = lLine.IsSplitRecord ? 0 : Math.Min(Math.Max(1, lWantedRow.Value), lLine.RemainingQuantity);
                // The requested quantity is held between 1 and the remaining quantity, so asking
                // for 5 with 3 left books 3 and asking for 0 books 1. Split records use quantity
                // 0, and their amount comes from AmountFor(0).
                lWanted.Add(new KeyValuePair<CounterbookLineModel, int>(lLine, lCbQuantity));
                lTotal += lLine.AmountFor(lCbQuantity);
            }
            // The total is rounded once, after all lines are summed.
            lTotal = ConnectedUser.RoundMoney(lTotal);
            // A zero total throws before any coupon, bill or credit is touched.
            if (lTotal == decimal.Zero)
                throw new BLException(ReturnCodes.Error);

            int lMemberId = lSource.MemberId;
            // The request's pos point wins when it is positive; otherwise the first line's pos
            // point is used.
            int lPosPointId = aRequest.PosPointId > 0 ? aRequest.PosPointId : lWanted[0].Key.PosPointId;
            // Taken from the machine clock with DateTime.Now, not from ConnectedUser.Now.
            DateTime lCounterDate = DateTime.Now.Date;
            // The translated label plus " #" and the source bill id, used on the credit and on the
            // bill payment.
            string lBillNote = Translate("lblUndoBar") + " #" + lSource.BillId;

            Coupon lCoupon = null;
            // Subtracting the negative total puts the amount onto the coupon: a total of 12.50
            // calls SubstractAmount(-12.50). A false result stops the count-back before a bill
            // exists, and RollbackCounterbook reverses this by subtracting the positive total.
            if (aRequest.RefundCouponId > 0)
            {
                lCoupon = new Coupon(this.ConnectedUser, aRequest.RefundCouponId);
                if (!lCoupon.SubstractAmount(-1m * lTotal))
                    throw new BLException(ReturnCodes.Error);
            }

            // Declared outside the try, so the catch can hand whatever has already been created to
            // RollbackCounterbook.
            Bill lCounterBill = null;
            Member lMember = null;
            int lCreditSequenceNo = 0;
            var lBooked = new List<CounterbookLineModel>();
            try
            {
                // The counter bill holds the negative total, and every refund line below is
                // attached to it.
                lCounterBill = ConnectedUser.BillFactory.AddNewBill(-1m * lTotal, lMemberId, lPosPointId, aRequest.OwnerId, lEmployee);

                if (aRequest.RefundToCredit)
                {
                    // The credit is booked as the positive total and linked to the counter bill.
                    // Its sequence number is kept for the rollback and for the first refund line.
                    lMember = new Member(this.ConnectedUser, lMemberId, true, 0);
                    lCreditSequenceNo = lMember.AddCredit(lTotal, null, lBillNote, lEmployee, lPosPointId, aRequest.OwnerId);
                    lMember.SetCreditBill(lCreditSequenceNo, lCounterBill.Id, lCounterDate);
                }

                // Marks the first refund line, which alone gets the new credit sequence number.
                bool lFirst = true;
                foreach (KeyValuePair<CounterbookLineModel, int> lPair in lWanted)
                {
                    CounterbookLineModel lLine = lPair.Key;
                    int lCbQuantity = lPair.Value;
                    // Each line is rounded on its own, and this rounded amount is what is booked
                    // and reported.
                    decimal lLineAmount = this.ConnectedUser.RoundMoney(lLine.AmountFor(lCbQuantity));

                    // only the first refund row carries the credit sequence - a balance movement, not per line
                    int? lLineCreditSeqNo = aRequest.RefundToCredit ? (lFirst ? (int?)lCreditSequenceNo : 0) : (int?)null;
                    // Credit refunds pass pay id 0 with a non-null credit sequence, which
                    // SellPosItem turns into the credit purchase pay id. Other refunds use the
                    // request's pay id with a null sequence. With two lines refunded to credit,
                    // the first gets the new credit sequence and the second gets 0.
                    int? lLinePayId = aRequest.RefundToCredit ? 0 : (int?)aRequest.RefundPayId;

                    // Booked through SellPosItem with negative amount and quantity on the counter
                    // bill's id, so no further bill header is created. Each line gets the
                    // "#<source> reason" extra info, the refund coupon and the counterbook
                    // pos_source.
                    SellPosItem(
                        lMemberId, -1m * lLineAmount, lLineCreditSeqNo, lLinePayId,
                        lPosPointId, lLine.ItemId, lLine.ItemName, -1 * lCbQuantity, lLine.Revenue, lLine.RevenueId,
                        lLine.Vat, aRequest.OwnerId, lEmployee, lCounterBill.Id,
                        null, null, "", CounterbookExtraInfo(lLine.PosSequenceId, lReason), null, null,
                        aRequest.RefundCouponId > 0 ? (int?)aRequest.RefundCouponId : null, null, null, null, null,
                        PosSourceCounterbook);

                    // Cleared after the first line whatever the refund type; it only has an effect
                    // for credit refunds.
                    lFirst = false;

                    // stock goes back in for the refunded quantity only, not for the rest of the bill
                    if (lLine.ItemId > 0 && lCbQuantity > 0)
                    {
                        // Stock is only corrected for a known item with a positive quantity, so
                        // split records are skipped. Two units refunded call SubstractStock(-2);
                        // an item FindById does not return is skipped, and any error is swallowed.
                        try
                        {
                            this.ConnectedUser.PosItems.FindById(lLine.ItemId)?.SubstractStock(-1 * lCbQuantity, aRequest.OwnerId);
                        }
                        catch
                        {
                            // stock correction is not a reason to fail a count-back
                        }
                    }

                    // Records what was booked: the source sequence id, the clamped quantity and
                    // the rounded amount.
                    lBooked.Add(new CounterbookLineModel
                    {
                        PosSequenceId = lLine.PosSequenceId,
                        ItemId = lLine.ItemId,
                        ItemName = lLine.ItemName,
                        Quantity = lCbQuantity,
                        Amount = lLineAmount,
                        Vat = lLine.Vat,
                    });
                }

                // the main payment is recorded only once for the whole bill:
                // over the credit balance when the customer wants that back, else over the pay method
                int lPayId = aRequest.RefundPayId;
                // The bill payment of a credit refund uses the pos_credit_pay_id parameter when it
                // parses to a positive int, and falls back to 1 otherwise.
                if (aRequest.RefundToCredit)
                {
                    lPayId = 1;
                    int lCreditPayId;  // Credit
                    if (int.TryParse(this.GetParameterValue("pos_credit_pay_id", 0), out lCreditPayId) && lCreditPayId > 0)
                        lPayId = lCreditPayId;
                }

                // One payment for the whole negative total, dated on the counter date and carrying
                // the refund coupon when there is one.
                lCounterBill.InsertItem(-1m * lTotal, lEmployee, lPayId, lCounterDate, null, lBillNote, aRequest.OwnerId,
                    aRequest.RefundCouponId > 0 ? (int?)aRequest.RefundCouponId : null);

                // log note so the counter-booking is traceable from the member's log
                try
                {
                    // Each booked line is logged as "quantity x name", or as the name alone for a
                    // quantity-0 split line, joined with ", ".
                    using (DLMemberTableAdapters.STMEMBERHISTORYTableAdapter lHistory = this.ConnectedUser.TableAdapters.MemberHistoryTableAdapter)
                    {
                        lHistory.InsertLog(lMemberId, lEmployee, Translate("lblUndoBar"),
                            string.Join(", ", lBooked.Select(l => (l.Quantity > 0 ? l.Quantity + " x " : string.Empty) + l.ItemName)), lReason, aRequest.OwnerId, Now);
                    }
                }
                catch
                {
                    // the accounting is already consistent - a missing log line is no reason to fail
                }
            }
            catch
            {
                // Any exception after the coupon step undoes the bill, lines, credit and coupon as
                // far as it can, then rethrows the original exception.
                RollbackCounterbook(lCounterBill, lMember, lCreditSequenceNo, lTotal, lCoupon);
                throw;
            }

            // RefundPayId reports the credit purchase pay id for credit refunds, which is not
            // necessarily the pay id used for the bill payment above.
            return new CounterbookResult
            {
                BillId = lCounterBill.Id,
                SourceBillId = lSource.BillId,
                MemberId = lMemberId,
                MemberName = lSource.MemberName,
                Amount = lTotal,
                RefundPayId = aRequest.RefundToCredit ? this.ConnectedUser.CreditPurchasePayId : aRequest.RefundPayId,
                RefundToCredit = aRequest.RefundToCredit,
                Lines = lBooked,
            };
        }

        /// <summary>Best effort roll back of a failed counterbook: no half-done return sales.</summary>
        private void RollbackCounterbook(Bill aBill, Member aMember, int aCreditSequenceNo, decimal aTotal, Coupon aCoupon)
        {
            // Each undo step has its own empty catch, so one failing step does not stop the
            // others. Lines go before the header, and DeleteByBillId still applies the fiscal
            // lock, so on a locked bill the lines stay.
            if (aBill != null)
            {
                try { DeleteByBillId(aBill.Id); } catch { }
                try { aBill.Delete(); } catch { }
            }
            // The credit is only undone when one was booked (sequence above 0): the credit row is
            // deleted and the member's balance is lowered by the total through a negative
            // RaiseCredit.
            if (aMember != null && aCreditSequenceNo > 0)
            {
                try
                {
                    using (DLMemberTableAdapters.STMEMBERCREDITTableAdapter lCredRest = this.ConnectedUser.TableAdapters.MemberCreditTableAdapter)
                    {
                        lCredRest.DeleteCredit(aCreditSequenceNo);
                        using (DLMemberTableAdapters.STMEMBERTableAdapter lMemberRest = this.ConnectedUser.TableAdapters.MemberTableAdapter)
                        {
                            lMemberRest.RaiseCredit(-1m * aTotal, aMember.MemberId);
                        }
                    }
                }
                catch { }
            }
            if (aCoupon != null)
            {
                // Subtracting the positive total reverses the negative subtraction made before the
                // bill was created.
                try { aCoupon.SubstractAmount(aTotal); } catch { }
            }
        }
    }
}
