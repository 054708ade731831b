/*
 * Builds one day's transaction list for a single POS point. It queries sales and credit rows from
 * PaymentFactory, filtered by club, date and POS point, and turns each row into a TxnVm. A second
 * pass marks sales that negative counterbook rows have fully or partly reversed. Voided bills from
 * BillFactory are then added as separate "voided" rows, and everything is sorted newest first. A
 * failure in the query or in reading rows returns an empty list, while a failure that affects only
 * the voided bills is logged and the other rows are kept.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Club_Desk;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    // Transactiegeschiedenis voor de POS, rechtstreeks uit de MEMBERPOS-gegevens van de PaymentFactory,
    // gefilterd op club, dag en kassapunt.
    public static class PosHistoryLoader
    {
        // de transacties van de opgegeven dag voor één kassapunt, nieuwste bovenaan, met de foutieve bonnen erbij
        public static List<TxnVm> LoadToday(ConnectedUser cu, int posPointId, DateTime today)
        {
            DebugLog.Method("posPoint " + posPointId + " · " + today.ToString("yyyy-MM-dd"),
                            "LoadToday", DebugLog.Here());
            var list = new List<TxnVm>();
            if (cu == null) return list;
            try
            {
                // With no current club ownerId is 0 and goes into both the query filter and the
                // voided-bill lookup.
                int ownerId = cu.CurrentClub?.Id ?? 0;

                // De transacties rechtstreeks uit MEMBERPOS.
                var filter = new List<FilterKeyValueOperator>
                {
                    new FilterKeyValueOperator("OWNERID", ownerId, FilterOperatorType.Equals),
                    new FilterKeyValueOperator("CREATEDONFROM", today, FilterOperatorType.Equals),
                    new FilterKeyValueOperator("POSPOINTID", posPointId, FilterOperatorType.Equals),
                };
                DataTable dt = cu.PaymentFactory.GetDataByQuery(
                    SearchPosMode.SalesAndCredit, filter, false);

                // Eerst alle rijen met sorteersleutel bouwen, dan omgekeerd op tijd (nieuwste bovenaan).
                var rows = new List<KeyValuePair<DateTime, TxnVm>>();
                // De NEGATIEVE (counterbook)-regels per originele bon optellen — dat bepaalt
                // of een positieve regel al (deels) geannuleerd is.
                var cbAgg = new Dictionary<int, KeyValuePair<int, decimal>>();   // bronBon → (totaal aantal, totaal geld)
                foreach (DataRow dr in dt.Rows)
                {
                    // A missing created_on becomes DateTime.MinValue, which shows an empty time
                    // and sorts last.
                    DateTime when = dr.IsNull("created_on") ? DateTime.MinValue : Convert.ToDateTime(dr["created_on"]);
                    string item   = Str(dr, "item_name");
                    string note   = Str(dr, "note");
                    int    qty    = dr.IsNull("quantity")        ? 0 : Convert.ToInt32(dr["quantity"]);
                    int    pm     = dr.IsNull("pay_id")          ? 0 : Convert.ToInt32(dr["pay_id"]);
                    decimal amt   = dr.IsNull("amount")          ? 0m : Convert.ToDecimal(dr["amount"]);
                    int cseq      = dr.IsNull("credit_sequence_no") ? 0 : Convert.ToInt32(dr["credit_sequence_no"]);
                    // A null credit_sequence_no reads as 0 and counts as a credit row; a row with
                    // -1 gets no sequence id and no source bill, so it is never a counterbook and
                    // can never be counterbooked.
                    bool isCredit = cseq >= 0;    // PAY-line (credit_sequence_no=-1) telt niet mee als aankoop
                    int posSeq    = isCredit && !dr.IsNull("pos_sequence_id") ? Convert.ToInt32(dr["pos_sequence_id"]) : 0;
                    int subSeq    = dr.IsNull("sub_pay_sequence") ? 0 : Convert.ToInt32(dr["sub_pay_sequence"]);
                    // A row counts as a counterbook only when extra_info points to a source bill
                    // and its quantity or amount is negative.
                    int srcBill   = isCredit ? MemberPaymentFactory.CounterbookSourceOf(Str(dr, "extra_info")) : 0;
                    bool isCb     = srcBill > 0 && (qty < 0 || amt < 0);

                    if (isCb)
                    {
                        KeyValuePair<int, decimal> cur; cbAgg.TryGetValue(srcBill, out cur);
                        // Negated sums make the totals positive: two rows for bill 40 with -1 each
                        // and -2.50 each give (2, 5.00). The first row starts from the default (0,
                        // 0) that TryGetValue leaves.
                        cbAgg[srcBill] = new KeyValuePair<int, decimal>(cur.Key - qty, cur.Value - amt);
                    }

                    string items  = !string.IsNullOrWhiteSpace(item) ? item
                                  : (!string.IsNullOrWhiteSpace(note) ? note : "—");
                    // A quantity of -2 shows as "-2× Cola"; quantities of 0 and 1 get no prefix.
                    if (qty > 1 || qty < 0) items = qty + "× " + items;   // -qty = aantal geannuleerd
                    // CanCounterbook needs a credit row that is not itself a counterbook, with a
                    // sequence id, sub_pay_sequence 0, and either a positive quantity or quantity
                    // 0 with a nonzero amount.
                    var txn = new TxnVm
                    {
                        Time    = when == DateTime.MinValue ? "" : when.ToString("HH:mm"),
                        Items   = items,
                        Who     = Str(dr, "full_name"),
                        Emp     = Str(dr, "created_by"),
                        Method  = cu.PayMethods?.SafeDescription(pm) ?? string.Empty,
                        Amount  = amt,
                        BillId  = dr.IsNull("bill_id") ? 0 : Convert.ToInt32(dr["bill_id"]),
                        Status  = isCb ? "counterbook" : null,
                        PosSequenceId = posSeq,
                        Quantity      = qty,
                        CanCounterbook = isCredit && !isCb && posSeq > 0 && subSeq == 0 && (qty > 0 || (qty == 0 && amt != 0m)),
                    };
                    rows.Add(new KeyValuePair<DateTime, TxnVm>(when, txn));
                }
                // na de eerste pas: de positieve regels met hun geannuleerde deel vullen + status afleiden
                foreach (var row in rows)
                {
                    var t = row.Value;
                    KeyValuePair<int, decimal> cb;
                    // The counterbook totals are keyed by source bill and matched here against
                    // each sale's PosSequenceId.
                    if (t.PosSequenceId > 0 && !t.IsCounterbook && cbAgg.TryGetValue(t.PosSequenceId, out cb))
                    {
                        t.CounterbookedQuantity = cb.Key;
                        // With quantity 3, a reversed count of 3 gives "refunded" and 1 gives
                        // "partial". With quantity 0, any nonzero reversed amount counts as fully
                        // refunded. Otherwise the status stays unchanged.
                        bool full = t.Quantity > 0 ? cb.Key >= t.Quantity : (cb.Value != 0m);
                        t.Status = full ? "refunded" : (cb.Key > 0 ? "partial" : t.Status);
                        if (full) t.CanCounterbook = false;
                    }
                }
                // foutieve bonnen als aparte regels mee, met hun reden
                try
                {
                    // Voided bills bypass the counterbook pass and keep CanCounterbook at its
                    // default.
                    foreach (var vb in cu.BillFactory.GetVoidedBills(ownerId, posPointId, today))
                        rows.Add(new KeyValuePair<DateTime, TxnVm>(vb.CreatedOn, new TxnVm
                        {
                            Time   = vb.CreatedOn == DateTime.MinValue ? "" : vb.CreatedOn.ToString("HH:mm"),
                            Items  = string.IsNullOrWhiteSpace(vb.Reason) ? "Foutieve bon" : vb.Reason,
                            Who    = vb.MemberName,
                            Emp    = vb.CreatedBy,
                            Method = vb.PayMethod,
                            Amount = vb.Amount,
                            BillId = vb.Id,
                            Status = "voided",
                        }));
                }
                catch (Exception vex) { DebugLog.Warn("geannuleerde bonnen ophalen faalde: " + vex.Message, "History"); }
                // Sorted on the stored time in descending order, so rows without a time end up at
                // the bottom.
                rows.Sort((a, b) => b.Key.CompareTo(a.Key));
                foreach (var row in rows) list.Add(row.Value);
            }
            catch { /* fout bij ophalen of lezen — lege lijst */ }
            return list;
        }

        private static string Str(DataRow r, string col)
        {
            // Null columns read as an empty string, never null.
            return r.IsNull(col) ? string.Empty : Convert.ToString(r[col]);
        }
    }
}
