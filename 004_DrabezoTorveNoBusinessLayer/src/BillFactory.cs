/*
 * Creates, sells into, lists and closes point-of-sale bills for the connected user. AddNewBill is
 * where a bill row gets inserted, and SellLines, OpenBill and EnsureBillForLine build on it before
 * adding bill items or payments through the returned Bill. SellLines first writes the bill, its
 * single item and one payment per line, and undoes them through RollBackSale if any of that fails.
 * Only then does it apply stock and member points, whose errors are logged but leave the sale in
 * place. Each table adapter taken from ConnectedUser is disposed after use.
 */
using Drabezo.TorveNo.DataLayer;
using SaleLine = Drabezo.TorveNo.BusinessLayer.PosTableLine;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class BillFactory : BusinessObject
    {
        public BillFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }
        
        /// <summary>
        /// Reads the last bill id over a connection from ConnectedUser that is closed when the
        /// using block ends.
        /// </summary>
        public int SelectLastBillId()
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                return (Int32)DLBills.SelectLastBillId(lConnection);
            }
        }
        
        /// <summary>
        /// Inserts one bill row and returns it as a Bill reloaded by its new id. The row is a fresh
        /// row in a new table, so Update performs an insert.
        /// </summary>
        public Bill AddNewBill(decimal aTotalAmount, Int32 aMemberId, Int32 aPosPointId, Int32 aClubId, String aCreatedBy)
        {
            using (DLPosTableAdapters.STBILLTableAdapter lBillAdapter = ConnectedUser.TableAdapters.BillTableAdapter)
            {
                DLPos.STBILLDataTable lBillTable = new DLPos.STBILLDataTable();
                DLPos.STBILLRow lBillRow = lBillTable.NewSTBILLRow();
                lBillRow.created_on = ConnectedUser.Now;
                // A null creator becomes empty text, and longer names are cut to 50 characters
                // before storing.
                lBillRow.created_by = Truncate(aCreatedBy ?? String.Empty, 50);
                lBillRow.amount = aTotalAmount;
                // The book date is the date part of ConnectedUser.Now, the same moment used for
                // created_on.
                lBillRow.book_date = ConnectedUser.Now.Date;
                lBillRow.member_id = aMemberId;
                lBillRow.pos_point_id = aPosPointId;
                lBillRow.Setinvoice_idNull();
                lBillRow.revenue = true;
                lBillRow.SetreasonNull();
                lBillRow.owner_id = aClubId;
                lBillRow.Setinterfaced_onNull();
                lBillTable.AddSTBILLRow(lBillRow);
                lBillAdapter.Update(lBillTable);

                // The check relies on the adapter writing the generated key back into the row
                // during Update. A key of zero or below means no usable bill exists, so the method
                // throws rather than hand out a Bill for it.
                if (lBillRow.bill_id <= 0)
                {
                    throw new Exception(140.ToString());
                }
                else
                {
                    return new Bill(ConnectedUser, lBillRow.bill_id);
                }
            }
        }


        public List<Bill> GetBills(Int32 aOwnerId, DateTime aFrom, DateTime aTo, Int32 aMemberId)
        {
            using (DLPosTableAdapters.STBILLTableAdapter lBillAdapter = ConnectedUser.TableAdapters.BillTableAdapter)
            {
                // Each returned row becomes a Bill built directly from the row rather than
                // reloaded by id.
                return lBillAdapter.GetDataByBookDate(aOwnerId, aFrom, aTo, aMemberId).Cast<DLPos.STBILLRow>().Select(r => new Bill(ConnectedUser, r)).ToList();
            }
        }
        
        /// <summary>
        /// Sells plain article lines as one bill. Example: lines with net amounts 10.00 and 5.50
        /// give a bill and one bill item of 15.50, plus two payments of 10.00 and 5.50 linked to
        /// the bill id.
        /// </summary>
        public Bill SellLines(IReadOnlyList<SaleLine> aLines, int aMemberId, int aPayId, int aPosPointId, int aOwnerId, string aCreatedBy)
        {
            if (aLines == null || aLines.Count == 0)
            {
                throw new ArgumentException("No lines to sell.", nameof(aLines));
            }

            // Every line must pass SaleLine.IsPlain; a single non-plain line rejects the whole
            // call before anything is written.
            if (aLines.Any(l => !SaleLine.IsPlain(l)))
            {
                throw new ArgumentException("Only plain article lines can be sold here.", nameof(aLines));
            }

            decimal lTotalAmount = aLines.Sum(l => l.NetAmount(ConnectedUser));

            Bill lBill = AddNewBill(lTotalAmount, aMemberId, aPosPointId, aOwnerId, aCreatedBy);

            try
            {
                // One bill item carries the whole total under the given pay method and the bill's
                // book date.
                lBill.InsertItem(lTotalAmount, aCreatedBy, aPayId, lBill.BookDate, null, String.Empty, aOwnerId, null);

                // Create a payment for every line
                foreach (SaleLine lLine in aLines)
                {
                    // Lines with ItemId 0 or below skip the lookup, and when no item is found the
                    // payment is marked as revenue.
                    var lItem = lLine.ItemId > 0 ? ConnectedUser.PosItems.FindById(lLine.ItemId) : null;
                    // A reduction percentage is passed on only when it is positive, and CreatedOn
                    // only when it is later than DateTime.MinValue; otherwise those arguments are
                    // null.
                    ConnectedUser.PaymentFactory.SellPosItem(
                        aMemberId,
                        lLine.NetAmount(ConnectedUser),
                        null,
                        aPayId,
                        aPosPointId,
                        lLine.ItemId,
                        lLine.ItemName,
                        lLine.Quantity,
                        lItem?.Revenue ?? true,
                        lLine.RevenueId,
                        lLine.Vat,
                        aOwnerId,
                        aCreatedBy,
                        lBill.Id,
                        null,
                        null,
                        "",
                        lLine.ExtraInfo ?? string.Empty,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        lLine.ReductionPerc > 0m ? (decimal?)lLine.ReductionPerc : null,
                        null,
                        lLine.CreatedOn > DateTime.MinValue ? (DateTime?)lLine.CreatedOn : null,
                        null,
                        null);
                }
            }
            catch
            {
                // Undoes the writes made so far, then rethrows the original exception.
                // RollBackSale swallows its own errors, so they cannot replace that exception.
                RollBackSale(lBill);
                throw;
            }

            // Stock and points come after the sale is stored and are best effort: a failure here
            // is logged and the bill stays.
            Member lMember = null;
            try
            {
                // Points are given only for a member id above 0 at an owner with member points
                // enabled; otherwise lMember stays null and the ?. call below skips them.
                if (aMemberId > 0 && ConnectedUser.EnableMemberPoints(aOwnerId))
                {
                    lMember = new Member(ConnectedUser, aMemberId, false, 0);
                }

                foreach (SaleLine lLine in aLines)
                {
                    // Remove stock
                    var lItem = lLine.ItemId > 0 ? ConnectedUser.PosItems.FindById(lLine.ItemId) : null;
                    // Stock moves only for items that are found and have StockEnabled, and it
                    // moves by the line's quantity.
                    if (lItem != null && lItem.StockMode == PosItem.StockModeType.StockEnabled)
                    {
                        lItem.SubstractStock(lLine.Quantity, aOwnerId);
                    }

                    // Give member points
                    lMember?.AddPointsForPosItemPayment(lLine.NetAmount(ConnectedUser), lLine.ItemName, aCreatedBy, false);
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "SellLines", "");
            }
            finally
            {
                // The member object is disposed even when adding points failed.
                lMember?.Dispose();
            }

            lBill.Send2Touchsystems(aPosPointId);

            // Returns a new Bill loaded by id, so the caller sees the state after the item and
            // payments were added.
            return new Bill(ConnectedUser, lBill.Id);
        }

        /// <summary>
        /// Deletes every payment listed in the bill's SaleLines, then the bill itself. Any error is
        /// logged and not rethrown.
        /// </summary>
        private void RollBackSale(Bill aBill)
        {
            try
            {
                foreach (MemberPayment lMemberPayment in aBill.SaleLines)
                {
                    lMemberPayment.Delete();
                }

                aBill.Delete();
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "RollBackSale", "");
            }
        }

        // Bills that were voided.
        public List<VoidedBill> GetVoidedBills(int aClubId, int aPosPointId, DateTime aBookDate)
        {
            List<VoidedBill> lBills = new List<VoidedBill>();

            using (DLPosTableAdapters.STBILLTableAdapter lAdapter = ConnectedUser.TableAdapters.BillTableAdapter)
            {
                DLPos.STBILLDataTable lTable = lAdapter.GetDataByVoided(aClubId, aPosPointId, aBookDate.Date);
                // When no bills are voided, the empty list is returned without opening the items
                // adapter.
                if (lTable.Rows.Count == 0)
                {
                    return lBills;
                }
                using (DLPosTableAdapters.STBILLITEMSTableAdapter lItemAdapter = ConnectedUser.TableAdapters.BillItemsTableAdapter)
                {
                    foreach (DLPos.STBILLRow lRow in lTable)
                    {
                        VoidedBill lBill = new VoidedBill
                        {
                            Id = lRow.bill_id,
                            CreatedOn = lRow.created_on,
                            CreatedBy = lRow.created_by ?? String.Empty,
                            MemberId = lRow.member_id,
                            MemberName = lRow.Isfull_nameNull() ? String.Empty : lRow.full_name,
                            Amount = lRow.amount,
                            Reason = lRow.IsreasonNull() ? String.Empty : lRow.reason
                        };

                        // The pay method of the first bill item
                        DLPos.STBILLITEMSDataTable lItemTable = lItemAdapter.GetDataByBillId(lBill.Id);
                        if (lItemTable.Rows.Count > 0)
                        {
                            // A null description from SafeDescription becomes empty text. A bill
                            // with no items keeps whatever PayMethod VoidedBill starts with.
                            lBill.PayMethod = ConnectedUser.PayMethods.SafeDescription(lItemTable[0].pay_id) ?? String.Empty;
                        }

                        lBills.Add(lBill);
                    }
                }
            }

            return lBills;
        }


         
        /// <summary>
        /// Starts a bill with amount 0. On failure the error is logged and null is returned, so
        /// callers must check for null.
        /// </summary>
        public Bill OpenBill(int aMemberId, int aPosPointId, int aOwnerId, String aCreatedBy)
        {
            try
            {
                return AddNewBill(0, aMemberId, aPosPointId, aOwnerId, aCreatedBy);
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "OpenBill", "");
                return null;
            }
        }

        // Deletes the bill when no items could be built from its sale lines.
        public void CloseBill(Bill aBill, string aCreatedBy)
        {
            if (aBill == null)
            {
                return;
            }
            try
            {
                // A bill whose sale lines yield no items is removed, so no empty bill remains.
                // Errors are logged, not thrown.
                if (aBill.BuildItemsFromSaleLines(aCreatedBy) == 0)
                {
                    aBill.Delete();
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "CloseBill", "");
            }
        }

        // Opens a bill for a line that has none yet; returns 0 when that fails.
        public int EnsureBillForLine(int aBillId, int aMemberId, int aPosPointId,
            int aOwnerId, string aCreatedBy, decimal aAmount, int aPayId, DateTime? aBookDate = null)
        {
            // An existing bill id above 0 is returned unchanged, and nothing is written.
            if (aBillId > 0)
            {
                return aBillId;
            }
            try
            {
                Bill lBill = AddNewBill(aAmount, aMemberId, aPosPointId, aOwnerId, aCreatedBy ?? string.Empty);
                // AddNewBill always books on today's date, so a different requested date is
                // applied afterwards and saved. Example: called with aBillId 0, aAmount 12 and
                // yesterday's date, the bill is created for today, moved to yesterday, then gets
                // an item of 12 booked yesterday.
                if (aBookDate.HasValue && aBookDate.Value.Date != lBill.BookDate.Date)
                {
                    lBill.BookDate = aBookDate.Value.Date;
                    lBill.Save();
                }
                // A zero amount leaves the new bill without items.
                if (aAmount != 0m)
                {
                    lBill.InsertItem(aAmount, aCreatedBy ?? string.Empty, aPayId, lBill.BookDate, null, string.Empty, aOwnerId, null);
                }
                return lBill.Id;
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "EnsureBillForLine", "");
                return 0;
            }
        }
    }
}
