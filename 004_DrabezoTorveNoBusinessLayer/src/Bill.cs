/*
 * Wraps one bill header row and keeps it in line with two related tables: its payment lines (bill
 * items) and the sale lines booked on it. Header setters change only the in-memory row, and Save
 * writes it back and copies the bill's invoice id onto its payment lines. Sale lines are queried
 * fresh on every access, while payment lines are cached in BillItems until an insert or rebuild
 * clears that cache. Several changing operations first refuse invoiced bills, and the recompute,
 * rebuild and unbook paths also consult the fiscal lock. A separate path posts the bill and its
 * sale lines as a JSON order to an external API configured per owner.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;


namespace Drabezo.TorveNo.BusinessLayer
{
    public class Bill : BusinessObject
    {
        /// <summary>
        /// The header row that every property reads and writes; setters change only this row until
        /// Save writes it back.
        /// </summary>
        private STBILLRow mData;
        /// <summary>
        /// Cached payment-line wrappers built by BillItems; setting it to null makes the next
        /// BillItems read query again.
        /// </summary>
        private List<BillItem> mList;
        /// <summary>
        /// Item table behind mList, reloaded by BillItems and by InsertItem.
        /// </summary>
        private STBILLITEMSDataTable mItems;

        /// <summary>
        /// Loads the header row by id through a disposable adapter and throws, with the numeric
        /// code as message, when no row matches.
        /// </summary>
        public Bill(ConnectedUser aConnectedUser, int aBillId)
        {
            ConnectedUser = aConnectedUser;
            using (STBILLTableAdapter adapter = ConnectedUser.TableAdapters.BillTableAdapter)
            {
                STBILLDataTable data = adapter.GetDataByBillId(aBillId);
                if (data.Rows.Count == 0)
                    throw new Exception(140.ToString());
                mData = (STBILLRow)data.Rows[0];
            }
        }
        /// <summary>
        /// Wraps a row the caller already loaded, without running a query.
        /// </summary>
        public Bill(ConnectedUser aConnectedUser, STBILLRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }

        public int Id => mData.bill_id;
        public int OwnerId => mData.owner_id;
        public string CreatedBy => mData.created_by;
        public DateTime CreatedOn => mData.created_on;
        public int PosPointId => mData.pos_point_id;
        public bool Revenue => mData.revenue;
        /// <summary>
        /// Null reason or member name columns read as empty strings, so callers never get null from
        /// these two.
        /// </summary>
        public string Reason => mData.IsreasonNull() ? string.Empty : mData.reason;
        public string MemberName => mData.Isfull_nameNull() ? string.Empty : mData.full_name;

        /// <summary>
        /// Queries the sale lines on every read and wraps each row; nothing is cached, so two reads
        /// cost two queries.
        /// </summary>
        public List<MemberPayment> SaleLines
        {
            get
            {
                System.Collections.Generic.List<MemberPayment> result = null;
                using (STMEMBERPOSTableAdapter adapter = this.TableAdapters.MemberPosTableAdapter)
                {
                    result = adapter.GetDataByBillId(Id).Cast<Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow>().Select(r => new MemberPayment(ConnectedUser, r)).ToList();
                }
                return result;
            }
        }

        /// <summary>
        /// Same query as SaleLines, but returns the raw rows without wrapping them.
        /// </summary>
        public List<Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow> SaleLineRows
        {
            get
            {
                System.Collections.Generic.List<Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow> result = null;
                using (STMEMBERPOSTableAdapter adapter = this.TableAdapters.MemberPosTableAdapter)
                {
                    result = adapter.GetDataByBillId(Id).Cast<Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow>().ToList();
                }
                return result;
            }
        }

        public int MemberId
        {
            get { return mData.member_id; }
            set { mData.member_id = value; }
        }
        public decimal Amount
        {
            get { return mData.amount; }
            set { mData.amount = value; }
        }
        /// <summary>
        /// A null column maps to null here and back; setting only changes the row, so Save is
        /// needed to persist it and copy it to the items.
        /// </summary>
        public int? InvoiceId
        {
            get { return mData.Isinvoice_idNull() ? (int?)null : mData.invoice_id; }
            set
            {
                if (value.HasValue)
                    mData.invoice_id = value.Value;
                else
                    mData.Setinvoice_idNull();
            }
        }
        public DateTime BookDate
        {
            get { return mData.book_date; }
            set { mData.book_date = value; }
        }
        public DateTime? InterfacedOn => mData.Isinterfaced_onNull() ? (DateTime?)null : mData.interfaced_on;

        /// <summary>
        /// Add a payment line to this bill.                                 ///GENERALLY USED IN THE BILLSCREEN
        /// </summary>
        public void InsertItem(decimal aAmount, string aCreatedBy, int aPayMethod, DateTime aBookDate, int? aInvoiceId, string aNote, int aOwnerId, int? aCouponId = null)
        {
            // Inserts the line, then rereads every item of the bill and sets the header amount to
            // their sum before saving, so the header matches the items after the call. A coupon id
            // of zero or less is stored as null. Example: existing items 20 and 15 plus a new 10
            // give Amount 45.
            using (STBILLITEMSTableAdapter adapter = ConnectedUser.TableAdapters.BillItemsTableAdapter)
            {
                adapter.InsertBillItem(Id, ConnectedUser.Now, aCreatedBy, aAmount, aPayMethod, aBookDate, aInvoiceId, aNote, aOwnerId,
                    aCouponId.HasValue && aCouponId.Value > 0 ? (long?)aCouponId.Value : null);

                // Update the ST_BILL data
                decimal lBillAmount = 0;

                mItems = adapter.GetDataByBillId(Id);
                // Clearing the wrapper cache makes BillItems rebuild from the database on its next
                // access.
                mList = null;
                foreach (STBILLITEMSRow lRow in mItems)
                {
                    lBillAmount = lBillAmount + lRow.amount;
                }
                this.Amount = lBillAmount;
                Save();
            }
        }

        /// <summary>
        /// Adds an extra payment line to the bill without changing the bill amount.
        /// </summary>
        public void AddPaymentLine(decimal aAmount, string aCreatedBy, int aPayMethod, DateTime aBookDate, string aNote)
        {
            // Unlike InsertItem, this refuses invoiced bills and leaves Amount untouched, so the
            // items may no longer sum to the header. The new line inherits the bill's invoice id
            // and owner, and a null note becomes empty.
            ThrowWhenInvoiced();
            using (var adapter = ConnectedUser.TableAdapters.BillItemsTableAdapter)
            {
                adapter.InsertBillItem(Id, ConnectedUser.Now, aCreatedBy, aAmount, aPayMethod, aBookDate,
                    InvoiceId, aNote ?? string.Empty, OwnerId, null);
                // Invalidate cached item list.
                mList = null;
                mItems = null;
            }
        }
        /// <summary>
        /// Save enterd data
        /// </summary>
        public void Save()
        {
            // Writes the header row, then on a separate connection stamps the bill's invoice id,
            // or null, onto its payment lines so the items follow the header.
            using (STBILLTableAdapter adapter = ConnectedUser.TableAdapters.BillTableAdapter)
            {
                adapter.Update(mData);
                using (var conn = ConnectedUser.GetConnection())
                {
                    if (this.InvoiceId != null)
                        DLBillItems.UpdateInvoiceId(conn, this.InvoiceId, this.Id);
                    else
                        DLBillItems.UpdateInvoiceId(conn, null, this.Id);
                }
            }
        }

        /// <summary>
        /// Recomputes the bill and its ST_BILLITEMS rows from the ST_MemberPOS sale lines.
        /// A single item takes the whole total; with one item per payment method each item
        /// takes its method's total; otherwise the difference is put on the largest item.
        /// </summary>
        public void SyncWithSaleLines()
        {
            // Refuses invoiced bills and checks the fiscal lock before anything is written.
            ThrowWhenInvoiced();
            new GksFiscalLock(ConnectedUser).ThrowIfBillLocked(Id);
            Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSDataTable salesData;
            using (STMEMBERPOSTableAdapter adapter = this.TableAdapters.MemberPosTableAdapter)
            {
                salesData = adapter.GetDataByBillId(Id);
            }

            // Totals the sale lines overall and per payment method; a null amount counts as 0 and
            // a null pay id is grouped under method 0.
            decimal total = 0;
            Dictionary<int, decimal> payMethodTotals = new Dictionary<int, decimal>();
            foreach (Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow saleRow in salesData)
            {
                decimal rowAmount = saleRow.IsamountNull() ? 0m : saleRow.amount;
                total += rowAmount;
                int payMethodId = saleRow.Ispay_idNull() ? 0 : saleRow.pay_id;
                decimal existing;
                payMethodTotals.TryGetValue(payMethodId, out existing);
                payMethodTotals[payMethodId] = existing + rowAmount;
            }

            // The header gets the sale total first, before any item is adjusted.
            Amount = total;
            Save();

            List<BillItem> lItems = this.BillItems;
            if (lItems.Count == 0)
                return;
            // A single payment line simply takes the whole total, for example 50.
            if (lItems.Count == 1)
            {
                lItems[0].Amount = total;
                lItems[0].Save();
                return;
            }

            // Several payment methods: distribute per method when there is one item per
            // method, otherwise adjust on the largest item so the sum stays in sync.
            bool oneItemPerMethod =
                lItems.Select(i => i.PayMethodId).Distinct().Count() == lItems.Count &&
                payMethodTotals.Keys.All(id => lItems.Any(i => i.PayMethodId == id));
            // True when no two items share a method and every sale method has an item. Each item
            // then takes its method's total, and an item whose method has no sales gets 0.
            // Example: sales cash 30 and card 20 turn items cash 25 and card 25 into 30 and 20.
            if (oneItemPerMethod)
            {
                foreach (BillItem item in lItems)
                {
                    decimal methodTotal;
                    payMethodTotals.TryGetValue(item.PayMethodId, out methodTotal);
                    item.Amount = methodTotal;
                    item.Save();
                }
                return;
            }

            // Otherwise only the largest item by absolute amount absorbs the difference. Example:
            // sales total 50 with two cash items 25 and 10 gives delta 15, so the 25 item becomes
            // 40 and the items sum to 50.
            decimal delta = total - lItems.Sum(i => i.Amount);
            if (delta != 0)
            {
                BillItem largest = lItems.OrderByDescending(i => Math.Abs(i.Amount)).First();
                largest.Amount = largest.Amount + delta;
                largest.Save();
            }
        }

        /// <summary>
        /// Discards the bill's current payment lines and rebuilds them from the
        /// ST_MemberPOS sale lines, grouped per payment method.
        /// Returns the number of sale lines the rebuilt payment lines cover.
        /// </summary>
        public int BuildItemsFromSaleLines(string aCreatedBy)
        {
            // Read the sale lines once; the rows stay usable after the adapter is disposed.
            Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSDataTable salesData;
            using (STMEMBERPOSTableAdapter adapter = this.TableAdapters.MemberPosTableAdapter)
            {
                salesData = adapter.GetDataByBillId(Id);
            }
            // With no sale lines, the existing payment lines are left as they are and 0 is
            // returned.
            if (salesData.Count == 0)
                return 0;

            // Groups amounts per payment method as SyncWithSaleLines does: a null amount counts as
            // 0 and a null pay id as method 0.
            Dictionary<int, decimal> payMethodTotals = new Dictionary<int, decimal>();
            foreach (Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow saleRow in salesData)
            {
                decimal rowAmount = saleRow.IsamountNull() ? 0m : saleRow.amount;
                int payMethodId = saleRow.Ispay_idNull() ? 0 : saleRow.pay_id;
                decimal existing;
                payMethodTotals.TryGetValue(payMethodId, out existing);
                payMethodTotals[payMethodId] = existing + rowAmount;
            }

            // Deleting refuses invoiced bills and checks the fiscal lock when items exist, so
            // those cases throw before the header or any line is rewritten.
            DeleteBillItems();
            // Invalidate the cached item list so the rebuild reflects the new state.
            mList = null;
            mItems = null;

            // Update the bill header total once, then write the grouped payment lines.
            Amount = payMethodTotals.Values.Sum();
            Save();

            foreach (KeyValuePair<int, decimal> kvp in payMethodTotals)
            {
                // Methods that net to zero get no line. Each InsertItem call recomputes Amount
                // from the inserted items, which ends equal to the sum set above because the
                // skipped totals are zero.
                if (kvp.Value == 0)
                    continue;
                // Each new line takes the bill's book date, invoice id and owner.
                InsertItem(kvp.Value, aCreatedBy, kvp.Key, BookDate, InvoiceId, string.Empty, OwnerId);
            }

            // The count covers every sale line read, including those whose method netted to zero.
            return salesData.Count;
        }

        /// <summary>
        /// Counts the sale lines (ST_MemberPOS rows) still attached to this bill.
        /// </summary>
        public int SaleLineCount
        {
            get
            {
                // Runs a fresh query on every read.
                using (STMEMBERPOSTableAdapter adapter = this.TableAdapters.MemberPosTableAdapter)
                {
                    return adapter.GetDataByBillId(Id).Count;
                }
            }
        }

        /// <summary>
        /// Deletes all Bill Items of the current bill
        /// </summary>
        public void DeleteBillItems()
        {
            // Invoiced bills throw; the fiscal lock is consulted only when the bill has items, so
            // a bill with no items skips that check.
            ThrowWhenInvoiced();
            using (var check = ConnectedUser.TableAdapters.BillItemsTableAdapter)
            {
                if (check.GetDataByBillId(Id).Count > 0)
                    new GksFiscalLock(ConnectedUser).ThrowIfBillLocked(Id);
            }
            using (var adapter = ConnectedUser.TableAdapters.BillItemsTableAdapter)
            {
                adapter.DeleteByBillId(Id);
            }
        }

        /// <summary>
        /// Deletes the bill items and the bill header row. A bill that still carries
        /// sale lines (ST_MemberPOS rows) is not deleted; a warning is logged instead.
        /// </summary>
        public void Delete()
        {
            // Invoiced bills throw, but a bill that still has sale lines returns without an
            // exception after logging a warning, so callers cannot tell from the call alone
            // whether it was deleted.
            ThrowWhenInvoiced();
            int saleLineCount = this.SaleLineCount;
            if (saleLineCount > 0)
            {
                InsertLoggingWarning(
                    string.Format("Bill {0} not deleted: {1} sale line(s) still booked on it.", Id, saleLineCount),
                    "Delete");
                return;
            }

            // Items go first, then the header row.
            DeleteBillItems();
            using (STBILLTableAdapter adapter = ConnectedUser.TableAdapters.BillTableAdapter)
            {
                adapter.DeleteBill(Id);
            }
        }

        /// <summary>
        /// Unbooks the bill: releases its sale lines and removes the bill.
        /// </summary>
        public void DeleteAndReleaseSaleLines()
        {
            // The invoiced check and the lock are checked before the sale lines are released.
            ThrowWhenInvoiced();
            // The sale lines are detached before Delete runs, so that Delete's sale-line count
            // check does not stop the removal.
            new GksFiscalLock(ConnectedUser).ThrowIfBillLocked(Id);
            using (STMEMBERPOSTableAdapter adapter = ConnectedUser.TableAdapters.MemberPosTableAdapter)
            {
                adapter.DeleteBillId(Id);
            }
            Delete();
        }

        /// <summary>
        /// Changes the revenue flag
        /// </summary>
        public void SetRevenue(bool aRevenue, string aReason)
        {
            // Writes the flag and reason to the bill and its items directly, on two connections,
            // without going through Save.
            ThrowWhenInvoiced();
            using (var conn = ConnectedUser.GetConnection())
            {
                DLBills.UpdateRevenue(conn, aRevenue, aReason, Id);
            }
            using (var conn = ConnectedUser.GetConnection())
            {
                DLBillItems.UpdateRevenue(conn, aRevenue, Id);
            }
            // Mirrors the stored values into the in-memory row; an empty reason becomes null,
            // which Reason reads back as an empty string.
            mData.revenue = aRevenue;
            if (string.IsNullOrEmpty(aReason))
                mData.SetreasonNull();
            else
                mData.reason = aReason;
            // AcceptChanges marks the row unchanged, so a later Save does not write these columns
            // again as pending edits.
            mData.AcceptChanges();
        }

        /// <summary>
        /// List of all items of this bill
        /// </summary>
        public List<BillItem> BillItems
        {
            get
            {
                // Lazy load: the query runs only while the cache is null, so code that changes
                // items must clear mList or stale wrappers are returned.
                if (mList == null)
                {
                    mItems = ConnectedUser.TableAdapters.BillItemsTableAdapter.GetDataByBillId(Id);
                    mList = new List<BillItem>();
                    foreach (STBILLITEMSRow lRow in mItems)
                    {
                        BillItem lItem = new BillItem(ConnectedUser, lRow);
                        mList.Add(lItem);
                    }
                }
                return mList;
            }
        }

        /// <summary>
        /// Links a bill and all of its sale lines to an invoice.
        /// </summary>
        public void LinkToInvoice(int aInvoiceId)
        {
            // There is no invoiced check here, so linking can replace an existing invoice id. Save
            // also stamps the invoice id on the payment lines.
            this.InvoiceId = aInvoiceId;
            this.Save();
            using (STMEMBERPOSTableAdapter adapter = this.TableAdapters.MemberPosTableAdapter)
            {
                foreach (Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow row in adapter.GetDataByBillId(Id))
                {
                    // Each sale line is marked with its pay id (null as 0), the invoice id and its
                    // sequence id.
                    adapter.SetInvoiced(row.Ispay_idNull() ? 0 : row.pay_id, aInvoiceId, row.pos_sequence_id);
                }
            }
        }

        /// <summary>
        /// An invoice id of 0 or below counts as not invoiced.
        /// </summary>
        public bool IsInvoiced => InvoiceId.HasValue && InvoiceId.Value > 0;
        private void ThrowWhenInvoiced()
        {
            if (this.IsInvoiced)
                throw new BLException(ReturnCodes.BillInvoiced);
        }

        /// <summary>
        /// Get all invoice payment methods.
        /// </summary>
        public List<BillInvoicePayment> GetInvoicePayments(decimal aInvoiceTotal)
        {
            List<BillInvoicePayment> lResult = new List<BillInvoicePayment>();
            int lInvoicePayId = 0;
            {
                // The owner's invoice pay method is parsed from a parameter; when it is missing or
                // not a number it stays 0 and no method is skipped.
                int.TryParse(GetParameterValue("invoice_pay_id", OwnerId), out lInvoicePayId);
                decimal lPayTotal = 0;
                // Walks the items in id order and takes from each until the invoice total is
                // covered. Example: total 100 with items 60 then 50 yields 60 and 40, then stops.
                foreach (BillItem lItem in BillItems.OrderBy(i => i.Id))
                {
                    if (lPayTotal >= aInvoiceTotal)
                        break;

                    decimal lTakenAmount = Math.Min(lItem.Amount, aInvoiceTotal - lPayTotal);
                    if (lTakenAmount == 0)
                        continue;
                    lPayTotal += lTakenAmount;
                    // Items paid with the invoice method still count toward the covered total but
                    // produce no entry.
                    if (lInvoicePayId > 0 && lItem.PayMethodId == lInvoicePayId)
                    {
                        // An invoice payment will be added by the code...
                        continue;
                    }
                    // Each entry's note is a fixed prefix followed by the bill id.
                    lResult.Add(new BillInvoicePayment { Amount = lTakenAmount, PayMethodId = lItem.PayMethodId, 
                        CreatedOn = lItem.CreatedOn, CreatedBy = lItem.CreatedBy, Note = "Rek. " + this.Id.ToString() });
                }
            }
            return lResult;
        }

        /// <summary>
        /// Sends order to touchsystems api. if any ...
        /// </summary>
        /// <param name="pospointId"></param>
        public void Send2Touchsystems(int pospointId)
        {
            // Starts the send on the thread pool and returns at once; the task is not awaited, so
            // errors surface only through the logging in the async method.
            Task.Run(() => Send2TouchsystemsAsync(pospointId));
        }

        /// <summary>
        /// Async method to send data from torveno to touchsystems
        /// </summary>
        public async Task Send2TouchsystemsAsync(int pospointId)
        {
            try
            {
                // Returns silently unless the owner's interface flag is "1" and both the URL and
                // the API key are set.
                if (GetParameterValue("interface_ts", OwnerId) != "1")
                    return;
                string lUrl = GetParameterValue("interface_ts_api_url", OwnerId);
                string lApiKey = GetParameterValue("interface_ts_api_key", OwnerId);
                if (string.IsNullOrEmpty(lUrl) || string.IsNullOrEmpty(lApiKey))
                    return;
                // Trailing slashes are trimmed so the endpoint path is joined with a single slash.
                string lEndpointUrl = lUrl.TrimEnd('/') + "/api/Orders";
                // add products...
                using (STMEMBERPOSTableAdapter adapterMemberPos = TableAdapters.MemberPosTableAdapter)
                {
                    Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSDataTable lineItems = adapterMemberPos.GetDataByBillId(Id);

                    // A bill without sale lines is not sent.
                    if (lineItems.Count == 0)
                        return;
                    string lOrderJson = CommonHelper.SerializeObject(BuildOrder(pospointId, lineItems), false);

                    // Send data to TouchSystems...
                    using (var client = new HttpClient())
                    {
                        // Add content types headers...
                        client.DefaultRequestHeaders.Add("x-api-key", lApiKey);
                        using (HttpContent content = new StringContent(lOrderJson, Encoding.UTF8, "application/json"))
                        {
                            HttpResponseMessage response = await client.PostAsync(lEndpointUrl, content);

                            // Only a success status marks the bill as interfaced; any other status
                            // leaves InterfacedOn unchanged and writes no log entry.
                            if (response.IsSuccessStatusCode)
                            {
                                // Get back the response
                                string responseBody = await response.Content.ReadAsStringAsync();
                                // Mark bill row as interfaced
                                using (var conn = ConnectedUser.GetConnection())
                                {
                                    DLBills.SetInterfaced(conn, Now, Id);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a network failure, is logged rather than thrown,
                // because no caller awaits this task.
                InsertLoggingError(ex, "Send2TouchsystemsAsync", "");
            }
        }

        /// <summary>
        /// Builds the outgoing order from the header amount as net total, one payment per payment
        /// line named by its pay method description (null when the method is unknown), and one
        /// order line per sale line.
        /// </summary>
        private TouchsystemsOrder BuildOrder(int pospointId, Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSDataTable lineItems)
        {
            // First copy the payment methods...
            return new TouchsystemsOrder()
            {
                id = Id,
                nettotal = Amount,
                pospointid = pospointId,
                paymentmethods = BillItems.Select(p => new TouchsystemsPayment
                {
                    amount = p.Amount,
                    name = this.ConnectedUser.PayMethods.Contains(p.PayMethodId) ? this.ConnectedUser.PayMethods.FindById(p.PayMethodId).Description : null
                }).ToArray(),
                // Copy the order lines next...
                Orderlines = lineItems.Cast<Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow>().Select(row =>
                {
                    decimal lAmount = row.IsamountNull() ? 0m : row.amount;

                    // The unit price is the line amount divided by the quantity, rounded by the
                    // user's money rounding, and quantity 0 gives 0. Example: amount 10 over
                    // quantity 4 gives 2.5.
                    return new TouchsystemsOrderLine
                    {
                        id = row.pos_sequence_id,
                        quantity = row.quantity,
                        title = row.Isitem_nameNull() ? string.Empty : row.item_name,
                        unitprice = row.quantity == 0 ? 0 : ConnectedUser.RoundMoney(lAmount / row.quantity),
                        externalid = row.item_id.ToString()
                    };
                }).ToArray()
            };
        }
    }

    /// <summary>
    /// Outgoing order payload; payed defaults to 1, and BuildOrder overwrites the default
    /// pospointid.
    /// </summary>
    public class TouchsystemsOrder
    {
        public int id;
        public string tablenumber = "";
        public TouchsystemsPayment[] paymentmethods;
        public decimal nettotal;
        public int payed = 1;
        public int pospointid = 1;
        public TouchsystemsOrderLine[] Orderlines;
    }

    /// <summary>
    /// One sale line in the payload; externalid carries the item id as text.
    /// </summary>
    public class TouchsystemsOrderLine
    {
        public int id;
        public string externalid;
        public string title;
        public int quantity;
        public decimal unitprice;
    }

    /// <summary>
    /// One payment entry; name starts empty but BuildOrder may set it to null.
    /// </summary>
    public class TouchsystemsPayment
    {
        public string name = "";
        public decimal amount;
    }


}
