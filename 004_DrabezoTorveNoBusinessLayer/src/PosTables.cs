/*
 * Manages the venue's tables in an in-memory typed table loaded by a table adapter, and mirrors
 * its non-deleted rows into the shared Items list of PosTable objects under Lock. AddNew and
 * Delete change only that table and list, and Update writes every pending change and rebuilds the
 * list. The open-line methods bypass it and go straight to the table-item adapter or a connection,
 * querying or writing on each call. Settling turns lines into a bill through the user's
 * BillFactory and then deletes them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The venue's tables, the layer over <c>STPOSTABLE</c>, and the open lines on their bills
    /// (<c>STPOSTABLEITEM</c>).
    /// </summary>
    public class PosTables : BaseEntities<PosTable>
    {
        /// <summary>
        /// Holds the edits from AddNew, Delete and changed rows until Update sends them.
        /// </summary>
        private DLPos.STPOSTABLEDataTable mData;

        protected override string TitleKey => "lblTables";
        protected override string SubtitleKey => "lblAddEditTables";

        /// <summary>
        /// aWithBlank is ignored, and the live table is returned, so changes made through it land
        /// in mData.
        /// </summary>
        public override DataTable GetData(bool aWithBlank = false)
        {
            return mData;
        }

        public override bool Contains(int aId)
        {
            return mData.FindBytable_id(aId) != null;
        }

        public override bool HasActive => true;

        public PosTables(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public override void Refresh()
        {
            using (var lTA = this.TableAdapters.PosTableTableAdapter)
            {
                // Replaces mData wholesale, dropping any edits not yet sent, and then rebuilds
                // Items from it.
                mData = lTA.GetData();
                ResetList();
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLPos.STPOSTABLERow lItem in mData.Rows)
                {
                    // Rows that Delete marked stay in mData until Update sends them, so they are
                    // skipped here.
                    if (lItem.RowState != DataRowState.Deleted)
                        Items.Add(new PosTable(this.ConnectedUser, lItem));
                }
            }
        }

        /// <summary>
        /// The new row is 200 x 200 at the origin in room 1, active, with layout_type 0 (a plain
        /// tile) and a fresh Guid. It lives only in memory until Update, and the same PosTable
        /// instance goes into Items and back to the caller.
        /// </summary>
        public override PosTable AddNew()
        {
            var lRow = mData.NewSTPOSTABLERow();
            lRow.table_name = string.Empty;
            lRow.width = 200;
            lRow.length = 200;
            lRow.pos_x = 0;
            lRow.pos_y = 0;
            lRow.room_id = 1;
            lRow.active = true;
            lRow.layout_type = 0;
            lRow.Guid = Guid.NewGuid();
            mData.Rows.Add(lRow);
            var lResult = new PosTable(this.ConnectedUser, lRow);
            lock (Lock)
            {
                Items.Add(lResult);
            }
            return lResult;
        }

        public override bool Delete(int aId)
        {
            if (aId == 1) //the default table can't be deleted
                return false;
            DLPos.STPOSTABLERow lRow = mData.FindBytable_id(aId);
            if (lRow == null)
                return false;
            lock (Lock)
            {
                // The list entry goes at once, but Delete only marks the row; the removal reaches
                // the database on the next Update.
                Items.RemoveAll(x => x.Id == aId);
            }
            lRow.Delete();
            return true;
        }

        public override void Update()
        {
            using (var lTA = this.TableAdapters.PosTableTableAdapter)
            {
                // After saving, Items is rebuilt with new PosTable instances, so those held from
                // before are no longer in the list.
                lTA.Update(mData);
                ResetList();
            }
        }

        public override PosTable FindById(int aId)
        {
            // Each call wraps the row in a new PosTable, not the instance held in Items.
            return Contains(aId) ? new PosTable(this.ConnectedUser, mData.FindBytable_id(aId)) : null;
        }

        /// <summary>The open lines on the tables' bills of an owner.</summary>
        public List<PosTableLine> GetOpenLines(int aOwnerId)
        {
            using (var lTA = this.TableAdapters.PosTableItemTableAdapter)
            {
                return lTA.GetData(aOwnerId).Cast<DLPos.STPOSTABLEITEMRow>().Select(PosTableLine.From).ToList();
            }
        }

        /// <summary>One open line by its sequence number.</summary>
        public PosTableLine FindOpenLine(int aSequenceNo)
        {
            using (var lTA = this.TableAdapters.PosTableItemTableAdapter)
            {
                DLPos.STPOSTABLEITEMDataTable lData = lTA.GetDataBySequenceNo(aSequenceNo);
                // Returns null when the sequence number matches no row, and otherwise the first
                // row.
                return lData.Rows.Count == 0 ? null : PosTableLine.From((DLPos.STPOSTABLEITEMRow)lData.Rows[0]);
            }
        }

        /// <summary>
        /// Adds one order to a table's open bill through <c>PosTable.AddItem</c>, activates the table
        /// when it wasn't, and returns the newest matching line.
        /// </summary>
        public PosTableLine AddOpenLine(int aTableId, int aMemberId, int aItemId, string aItemName, int aQuantity,
            decimal aAmount, decimal aVat, int aRevenueId, string aExtraInfo, decimal? aReductionPerc,
            int aOwnerId, string aCreatedBy)
        {
            // An unknown table id throws before anything is written.
            var lTable = FindById(aTableId) ?? throw new ArgumentException("Table " + aTableId + " does not exist.", nameof(aTableId));
            // The truncated creator is kept so the match below compares against the same
            // 50-character value stored with the line.
            string lCreatedBy = BusinessObject.Truncate(aCreatedBy ?? string.Empty, 50);
            lTable.AddItem(aItemId, BusinessObject.Truncate(aItemName ?? string.Empty, 50), aQuantity, aAmount, aMemberId,
                lCreatedBy, aVat, aRevenueId, string.Empty, aExtraInfo ?? string.Empty, aOwnerId,
                null,
                0, string.Empty, aReductionPerc, null, null, null, null, null);
            // An inactive table is switched on and saved straight away.
            if (!lTable.Active)
            {
                lTable.Active = true;
                lTable.Update();
            }
            // Reloading makes the new line visible. The matching line with the highest SequenceNo
            // is taken as the one just added, and the result is null if no line matches.
            lTable.RefreshItems();
            return lTable.GetLines().Where(x => x.MemberId == aMemberId && x.ItemId == aItemId && x.CreatedBy == lCreatedBy)
                              .OrderByDescending(x => x.SequenceNo).FirstOrDefault();
        }

        /// <summary>Changes the quantity, amount and reduction of an open line.</summary>
        public void UpdateOpenLine(int aSequenceNo, int aQuantity, decimal aAmount, decimal? aReductionPerc)
        {
            using (var lConnection = this.ConnectedUser.GetConnection())
            {
                // Both writes use the connection opened here, which is disposed when they finish.
                DLPosTableItems.UpdateQuantity(lConnection, aQuantity, aAmount, aSequenceNo);
                DLPosTableItems.UpdateReduction(lConnection, aReductionPerc, aSequenceNo);
            }
        }

        /// <summary>
        /// Takes an open line off its bill, unless the removal is blocked, in which case the blocking
        /// message id is returned. The removal is written to the employee history.
        /// </summary>
        public bool TryDeleteOpenLine(PosTableLine aLine, string aDeletedBy, out string aBlockedMessageId)
        {
            // A non-null message id blocks the removal, and the method returns false without
            // writing anything.
            aBlockedMessageId = Member.TableItemRemoveBlockedMessageId(aLine);
            if (aBlockedMessageId != null)
                return false;
            using (var lHistoryTA = this.TableAdapters.EmployeeHistoryTableAdapter)
            {
                // The history row is written before the line itself is deleted.
                lHistoryTA.Insert(aDeletedBy, Translate("lblTables") + " - " + Translate("lblRemove"), aLine.ItemName, "", Now);
            }
            using (var lTA = this.TableAdapters.PosTableItemTableAdapter)
            {
                lTA.DeleteTableItem(aLine.SequenceNo);
            }
            return true;
        }

        /// <summary>
        /// Settles open lines into one bill on a payment point and removes exactly those lines from
        /// the table.
        /// </summary>
        public Bill SettleOpenLines(IReadOnlyList<PosTableLine> aLines, int aMemberId, int aPayId,
            int aPosPointId, int aOwnerId, string aCreatedBy)
        {
            // The bill is made first, and the lines are deleted only after SellLines returns, so
            // if it throws, every line stays on the table.
            Bill lResult = this.ConnectedUser.BillFactory.SellLines(aLines, aMemberId, aPayId, aPosPointId, aOwnerId, aCreatedBy);
            using (var lTA = this.TableAdapters.PosTableItemTableAdapter)
            {
                foreach (PosTableLine lLine in aLines)
                    lTA.DeleteTableItem(lLine.SequenceNo);
            }
            return lResult;
        }

        public PosTable FindByGuid(string aGuid)
        {
            foreach (DLPos.STPOSTABLERow row in mData.Rows)
            {
                // Scans every row, upper-casing both Guid strings so case doesn't matter. Deleted
                // rows and rows without a Guid are skipped, and each match is wrapped in a new
                // PosTable.
                if (row.RowState != DataRowState.Deleted && !row.IsGuidNull() && row.Guid.ToString().ToUpper() == aGuid.ToUpper())
                    return new PosTable(this.ConnectedUser, row);
            }
            return null;
        }
    }
}
