/*
 * Keeps the POS article table in memory as a typed DataTable (mData), with a parallel list of
 * PosItem wrappers (Items). It offers filtering, lookups by id, shortcode and shortcut, webshop
 * queries and saving. ResetList rebuilds Items from the current rows in pos_name order, while
 * AddNew and Delete keep Items and mData in step by hand. Update sends all pending row changes
 * through the table adapter and then writes one change log entry for each modified row.
 * HasAccessArticle and ItemTypes bypass the cache and query Pos.STPOSITEM directly.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosItems : BaseEntities<PosItem>
    {
        #region Constants
        /// <summary>
        /// This is the largest number of parent ids FindWebshopVariant accepts; a longer path
        /// returns null.
        /// </summary>
        public const int MaxWebshopVariantDepth = 3;
        #endregion

        #region Override
        protected override string TitleKey
        {
            get
            {
                return "tabarticles";
            }
        }

        protected override string SubtitleKey
        {
            get
            {
                return "lblAddEditArticles";
            }
        }
        #endregion

        #region Fields
        private DLPos.STPOSITEMDataTable mData;
        /// <summary>
        /// True only for instances that load their own table. Instances built on a caller's table
        /// ignore Refresh.
        /// </summary>
        private readonly bool mLoad;
        #endregion

        #region Constructor & destructor
        public PosItems(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            mLoad = true;
            Refresh();
        }

        /// <summary>
        /// Wraps a table supplied by the caller instead of loading one. mLoad stays false, so
        /// Refresh never replaces that table.
        /// </summary>
        public PosItems(ConnectedUser aConnectedUser, ref DLPos.STPOSITEMDataTable data) : base(aConnectedUser)
        {
            mData = data;
            ResetList();
            mLoad = false;
        }
        #endregion

        #region Properties
        public List<PosItem> List
        {
            get
            {
                lock (Lock)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while Items
                    // is being rebuilt.
                    return Items.ToList();
                }
            }
        }

        /// <summary>
        /// Looks up the row by primary key in mData instead of scanning Items.
        /// </summary>
        public override bool Contains(int aId)
        {
            return mData.FindByitem_id(aId) != null;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Four branches cover the combinations of a group filter (id above 0) and an active
        /// filter. In the first three branches aWebVisible also keeps only web-visible rows; the
        /// last branch does not check it. Results are new PosItem wrappers in pos_name order, not
        /// the instances held in Items. Example: group 0 with aOnlyActive false returns every row
        /// that is not deleted.
        /// </summary>
        public List<PosItem> FilterByGroup(int aPosGroupId, bool aOnlyActive, bool aWebVisible = false)
        {
            var myList = new List<PosItem>();
            var myData = GetData(false);
            // GetData(false) returns mData itself, so this takes the same lock as GetData(true)
            // and HasWebshopItems.
            lock (myData)
            {
                if (aPosGroupId > 0 & aOnlyActive)
                {
                    // An empty filter with sort key pos_name yields the current rows in name
                    // order.
                    var rows = myData.Select(string.Empty, "pos_name");
                    foreach (DLPos.STPOSITEMRow myRow in rows)
                    {
                        if (myRow.RowState != DataRowState.Deleted && myRow.active && myRow.group_id == aPosGroupId)
                        {
                            if (aWebVisible)
                            {
                                if (myRow.web_visible)
                                {
                                    myList.Add(new PosItem(ConnectedUser, myRow));
                                }
                            }
                            else
                            {
                                myList.Add(new PosItem(ConnectedUser, myRow));
                            }
                        }
                    }
                }
                else if (aPosGroupId > 0)
                {
                    var rows = myData.Select(string.Empty, "pos_name");
                    foreach (DLPos.STPOSITEMRow myRow in rows)
                    {
                        if (myRow.RowState != DataRowState.Deleted && myRow.group_id == aPosGroupId)
                        {
                            if (aWebVisible)
                            {
                                if (myRow.web_visible)
                                {
                                    myList.Add(new PosItem(ConnectedUser, myRow));
                                }
                            }
                            else
                            {
                                myList.Add(new PosItem(ConnectedUser, myRow));
                            }
                        }
                    }
                }
                else if (aOnlyActive)
                {
                    var rows = myData.Select(string.Empty, "pos_name");
                    foreach (DLPos.STPOSITEMRow myRow in rows)
                    {
                        if (myRow.RowState != DataRowState.Deleted && myRow.active)
                        {
                            if (aWebVisible)
                            {
                                if (myRow.web_visible)
                                {
                                    myList.Add(new PosItem(ConnectedUser, myRow));
                                }
                            }
                            else
                            {
                                myList.Add(new PosItem(ConnectedUser, myRow));
                            }
                        }
                    }
                }
                else
                {
                    var rows = myData.Select(string.Empty, "pos_name");
                    foreach (DLPos.STPOSITEMRow myRow in rows)
                    {
                        if (myRow.RowState != DataRowState.Deleted)
                        {
                            myList.Add(new PosItem(ConnectedUser, myRow));
                        }
                    }
                }
            }
            return myList;
        }

        /// <summary>
        /// Replacing mData leaves Items pointing at the old rows, so ResetList must run after the
        /// club stock is applied to the new table.
        /// </summary>
        public override void Refresh()
        {
            if (!mLoad)
            {
                return;
            }
            using (var myAdapter = TableAdapters.PosItemTableAdapter)
            {
                mData = myAdapter.GetData();
                RefreshMultiClubStock();
                ResetList();
            }
        }

        /// <summary>
        /// Runs only when parameter multi_club_type is "1" and more than one club is active. Each
        /// stock line owned by the current club overwrites that article's stock, and a missing
        /// stock value counts as 0.
        /// </summary>
        public void RefreshMultiClubStock()
        {
            if ((GetParameterValue("multi_club_type", 0) == "1") && (ConnectedUser.Clubs.ActiveCount > 1))
            {
                var myStockLines = new StockLines(ConnectedUser, 0);
                foreach (var myStockLine in myStockLines)
                {
                    if (ConnectedUser.CurrentClub != null)
                    {
                        if (myStockLine.OwnerId == ConnectedUser.CurrentClub.Id)
                        {
                            var myRow = mData.FindByitem_id(myStockLine.ItemId);
                            // Records whether the row was untouched. If it was, AcceptChanges
                            // returns it to Unchanged after the stock overwrite, so Update neither
                            // saves nor logs that overwrite.
                            bool lUnchanged = myRow.RowState == DataRowState.Unchanged;
                            if (myStockLine.StockValue.HasValue)
                            {
                                myRow.stock = myStockLine.StockValue.Value;
                            }
                            else
                            {
                                myRow.stock = 0;
                            }
                            if (lUnchanged)
                            {
                                myRow.AcceptChanges();
                            }
                        }
                    }
                }
            }
        }

        internal void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                // CurrentRows leaves out deleted rows, so Items holds only live articles, ordered
                // by pos_name.
                var rows = mData.Select(string.Empty, "pos_name", DataViewRowState.CurrentRows);
                foreach (DLPos.STPOSITEMRow myRow in rows)
                {
                    Items.Add(new PosItem(ConnectedUser, myRow));
                }
            }
        }

        /// <summary>
        /// With aWithBlank false, the live table itself is returned. With true, a copy is returned
        /// with an extra blank row at index 0, and mData is left as it was.
        /// </summary>
        public override DataTable GetData(bool aWithBlank = false)
        {
            if (aWithBlank)
            {
                DLPos.STPOSITEMDataTable myDataTable;
                lock (mData)
                {
                    // The copy is made under the table lock, so code holding that lock cannot
                    // change the rows during the copy.
                    myDataTable = (DLPos.STPOSITEMDataTable)mData.Copy();
                }
                var myRecord = myDataTable.NewSTPOSITEMRow();
                myRecord.pos_name = string.Empty;
                myRecord.popup_default = string.Empty;
                myRecord.popup = false;
                myRecord.active = true;
                myRecord.revenue_id = 0;
                myRecord.printer = string.Empty;
                myRecord.min_stock = 0;
                myRecord.vat1 = 0;
                myRecord.revenue = false;
                myRecord.cost = 0;
                myRecord.stock = 0;
                myRecord.last_modified_on = System.DateTime.Today;
                myRecord.timer = false;
                myRecord.stock_item_id = 0;
                myRecord.show_price = false;
                //(Nu is dit in sommige specifieke gevallen nodig, anders stond er 0 voor al de al toegevoegde pos_items)
                myRecord.picture_sizemode = (int)PosItem.SizeMode.Zoom;
                myRecord.ask_price = false;
                myRecord.web_visible = false;
                myRecord.owner_id = 0;
                myRecord.is_coupon = false;
                // Position 0 puts the blank row first in the copy's row order.
                myDataTable.Rows.InsertAt(myRecord, 0);
                return myDataTable;
            }
            return mData;
        }

        /// <summary>
        /// Compares Description exactly and case-sensitively, treating null as empty, so a null or
        /// empty name matches an item with no description.
        /// </summary>
        public bool HasArticle(string aName)
        {
            foreach (var myItem in this)
            {
                if ((myItem.Description ?? "") == (aName ?? ""))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a row with default values, adds it to mData and appends a wrapper to Items
        /// without re-sorting. Nothing reaches the database until Update is called.
        /// </summary>
        public override PosItem AddNew()
        {
            var myRecord = mData.NewSTPOSITEMRow();
            myRecord.pos_name = string.Empty;
            myRecord.last_modified_on = ConnectedUser.Now;
            myRecord.active = true;
            myRecord.barcode = string.Empty;
            myRecord.last_modified_on = ConnectedUser.Now;
            myRecord.revenue_id = 0;
            myRecord.cost = 0;
            myRecord.vat1 = 0;
            myRecord.stock_mode = 0;
            myRecord.timer = false;
            myRecord.revenue = false;
            myRecord.stock_item_id = 0;
            myRecord.popup = false;
            myRecord.show_price = false;
            myRecord.picture_sizemode = (int)PosItem.SizeMode.Stretch;
            myRecord.ask_price = false;
            myRecord.is_coupon = false;
            myRecord.web_visible = false;
            myRecord.owner_id = 0;
            mData.Rows.Add(myRecord);
            var myPosItem = new PosItem(ConnectedUser, myRecord);
            lock (Lock)
            {
                Items.Add(myPosItem);
            }
            return myPosItem;
        }

        /// <summary>
        /// Removes the wrapper from Items and marks the row deleted; the database delete happens on
        /// the next Update. Returns false when no row has this id.
        /// </summary>
        public override bool Delete(int aId)
        {
            var myRecord = mData.FindByitem_id(aId);
            if (myRecord == null)
            {
                return false;
            }
            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            myRecord.Delete();
            return true;
        }

        public override void Update()
        {
            // Changes are collected before saving, because the adapter update accepts the rows and
            // their original values are then gone.
            List<(int ItemId, int OwnerId, List<(string FieldName, string OldValue, string NewValue)> Changes)> mPosItemsChanges = new();

            foreach (DLPos.STPOSITEMRow myRow in mData.Rows)
            {
                if (myRow.RowState == DataRowState.Modified)
                {
                    // Only modified rows are logged. Added and deleted rows are saved but get no
                    // change log entry.
                    mPosItemsChanges.Add((myRow.item_id, myRow.owner_id, CollectRowChanges(myRow)));
                }
            }

            var myAdapter = TableAdapters.PosItemTableAdapter;
            try
            {
                myAdapter.Update(mData);
                foreach ((int ItemId, int OwnerId, List<(string FieldName, string OldValue, string NewValue)> Changes) in mPosItemsChanges)
                {
                    // Log entries are written only after the whole adapter update succeeds; if it
                    // throws, nothing is logged.
                    WriteChangeLog("POSITEM", ItemId, null, Changes, OwnerId);
                }
            }
            finally
            {
                myAdapter?.Dispose();
            }
        }

        /// <summary>
        /// Walks down the sub-item tree along a path of one to three parent ids. The first id is
        /// looked up among the top-level articles. Each later id, and finally aItemId, must be an
        /// active sub-item of the previous step that is not webshop-disabled. Example: parents [5,
        /// 9] and item 12 find 5, then 9 under 5, then 12 under 9. The result is null if any step
        /// fails or if the final item still has webshop variants.
        /// </summary>
        public PosItem FindWebshopVariant(IReadOnlyList<int> aParentIds, int aItemId)
        {
            if (aParentIds == null || aParentIds.Count == 0 || aParentIds.Count > MaxWebshopVariantDepth)
            {
                return null;
            }
            PosItem lParent = FindById(aParentIds[0]);
            for (int i = 1; i <= aParentIds.Count && lParent != null; i++)
            {
                int lNextId = i < aParentIds.Count ? aParentIds[i] : aItemId;
                lParent = lParent.SubItems.SubItems
                    .FirstOrDefault(x => x.Id == lNextId && x.Active && x.WebshopStatus != PosItem.WebshopStatusType.Disabled);
            }
            return lParent == null || lParent.HasWebshopVariants ? null : lParent;
        }

        /// <summary>
        /// The keyed lookup serves as a quick test for a missing id before the linear scan of
        /// Items.
        /// </summary>
        public override PosItem FindById(int aId)
        {
            if (Contains(aId))
            {
                foreach (var myItem in this)
                {
                    if (myItem.Id == aId)
                    {
                        return myItem;
                    }
                }
            }
            return null;
        }

        public PosItem FindByShortcode(string shortcode)
        {
            foreach (var myItem in this)
            {
                if (myItem.Shortcode == shortcode)
                {
                    return myItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first active article whose shortcut equals the trimmed input, ignoring case,
        /// and skips aExceptItemId. With a nonzero aOwnerId, articles of other owners are skipped,
        /// but articles with owner 0 match every owner.
        /// </summary>
        public PosItem FindByShortcut(string aShortcut, int aOwnerId = 0, int aExceptItemId = 0)
        {
            if (string.IsNullOrWhiteSpace(aShortcut))
            {
                return null;
            }
            foreach (var myItem in this)
            {
                if (myItem.Id == aExceptItemId || !myItem.Active)
                {
                    continue;
                }
                if (aOwnerId != 0 && myItem.OwnerId != 0 && myItem.OwnerId != aOwnerId)
                {
                    continue;
                }
                if (string.Equals(myItem.Shortcut, aShortcut.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return myItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the shortcut of the matching article and saves that article at once through its
        /// own Update. Returns the changed article, or null if none matched.
        /// </summary>
        public PosItem ReleaseShortcut(string aShortcut, int aOwnerId = 0, int aExceptItemId = 0)
        {
            PosItem lItem = FindByShortcut(aShortcut, aOwnerId, aExceptItemId);
            if (lItem == null)
            {
                return null;
            }
            lItem.Shortcut = string.Empty;
            lItem.Update(string.Empty);
            return lItem;
        }

        /// <summary>
        /// Uses the same owner rule as FindByShortcut: rows with owner 0 count for every owner.
        /// Scans mData directly, so it also sees edits not yet saved.
        /// </summary>
        public bool HasWebshopItems(int aOwnerId = 0)
        {
            var myData = mData;
            lock (myData)
            {
                foreach (DLPos.STPOSITEMRow myRow in myData)
                {
                    if (myRow.RowState == DataRowState.Deleted || !myRow.active || !myRow.web_visible)
                    {
                        continue;
                    }
                    if (aOwnerId != 0 && myRow.owner_id != 0 && myRow.owner_id != aOwnerId)
                    {
                        continue;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A group id of 0 or less returns an empty list. Results are new wrappers in pos_name
        /// order.
        /// </summary>
        public List<PosItem> WebItems(int aPosGroupId, int aOwnerId = 0)
        {
            var myList = new List<PosItem>();
            if (aPosGroupId > 0)
            {
                var myData = GetData(false);
                lock (myData)
                {
                    var myRows = myData.Select(string.Empty, "pos_name");
                    foreach (DLPos.STPOSITEMRow myRow in myRows)
                    {
                        if (myRow.RowState != DataRowState.Deleted && myRow.active && myRow.group_id == aPosGroupId && myRow.web_visible)
                        {
                            if (aOwnerId == 0 || myRow.owner_id == 0 || myRow.owner_id == aOwnerId)
                            {
                                myList.Add(new PosItem(ConnectedUser, myRow));
                            }
                        }
                    }
                }
            }
            return myList;
        }

        /// <summary>
        /// Queries the database directly, not the cache, for an article of item_type 1 with exactly
        /// this name. Errors are logged and reported as false. With NOLOCK the query can see
        /// uncommitted rows.
        /// </summary>
        public bool HasAccessArticle(string aName)
        {
            if (String.IsNullOrEmpty(aName))
            {
                return false;
            }
            try
            {
                using (var myConnection = ConnectedUser.GetConnection())
                {
                    var query = "SELECT TOP 1 1 FROM Pos.STPOSITEM WITH (NOLOCK) WHERE pos_name = @name AND item_type = 1";
                    using (var myCommand = new SqlCommand(query, myConnection) { CommandTimeout = 30 })
                    {
                        myCommand.Parameters.AddWithValue("@name", aName);
                        return myCommand.ExecuteScalar() != null;
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "PosItems.HasAccessArticle");
                return false;
            }
        }

        /// <summary>
        /// Reads the type of every article that has a non-null item_type into a map keyed by id. On
        /// any error it logs and returns whatever was read up to that point, which may be empty.
        /// </summary>
        public Dictionary<int, PosItemType> ItemTypes()
        {
            var lTypes = new Dictionary<int, PosItemType>();
            try
            {
                using (var myConnection = ConnectedUser.GetConnection())
                {
                    var query = "SELECT item_id, item_type FROM Pos.STPOSITEM WITH (NOLOCK) WHERE item_type IS NOT NULL";
                    using (var myCommand = new SqlCommand(query, myConnection) { CommandTimeout = 60 })
                    {
                        using (var myReader = myCommand.ExecuteReader())
                        {
                            while (myReader.Read())
                            {
                                // The integer is cast to PosItemType without checking that it is a
                                // defined member.
                                lTypes[myReader.GetInt32(0)] = (PosItemType)myReader.GetInt32(1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "PosItems.ItemTypes");
            }
            return lTypes;
        }
        #endregion
    }
}
