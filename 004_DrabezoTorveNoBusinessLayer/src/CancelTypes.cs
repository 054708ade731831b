using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CancelTypes : BaseEntities<CancelType>
    {
        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="aConnectedUser">The logged in manager.</param>
        public CancelTypes(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            Refresh();
        }

        // All cancel types which have been removed.
        private readonly List<CancelType> mRemoved = new List<CancelType>();

        /// <summary>
        /// Refreshes the collection.
        /// </summary>
        public override void Refresh()
        {
            // The records are loaded outside the lock, so the database call does not block
            // readers. Only the swap of Items takes the lock.
            var lItems = ConnectedUser.WithConnection(DLCancelTypes.GetAll)
                .Select(r =>  new CancelType(ConnectedUser, r)).ToList();
            
            lock (Lock)
            {
                Items = lItems;
                // Pending removals are discarded. A refresh without a prior Update drops all
                // unsaved deletions and edits.
                mRemoved.Clear();
            }
        }

        /// <summary>
        /// Checks whether an item with the given id is part of this collection.
        /// </summary>
        /// <param name="aId">The id to check for.</param>
        /// <returns>True, when already part, otherwise false.</returns>
        public override bool Contains(int aId)
        {
            lock (Lock) { return Items.Any(i => i.Id == aId); }
        }

        /// <summary>
        /// Gets a data table with the contents of this collection.
        /// </summary>
        /// <param name="aWithBlank">Include a blank row in the datatable</param>
        /// <returns>A data table.</returns>
        public override DataTable GetData(bool aWithBlank = false)
        {
            DataTable table = new DataTable("STCANCELTYPE");
            var lColId = table.Columns.Add("cancel_type_id", typeof(int));
            lColId.AllowDBNull = false;
            table.Columns.Add("description", typeof(string)).MaxLength = 100;
            table.Columns["description"].AllowDBNull = false;
            table.Columns.Add("active", typeof(bool)).AllowDBNull = false;
            table.Columns.Add("cancel_cost", typeof(decimal));
            table.PrimaryKey = new[] { lColId };

            // Negative auto-increment values are used for rows added to the table without an id,
            // so they never clash with positive ids that already exist. Rows below pass an
            // explicit id.
            lColId.AutoIncrement = true;
            lColId.AutoIncrementSeed = -1;
            lColId.AutoIncrementStep = -1;
            lColId.ReadOnly = true;

            List<CancelType> lAllItems;
            lock (Lock)
            {
                var lItemsInserted = Items;
                var lItemsDeleted = mRemoved;
                lAllItems = new List<CancelType>(lItemsInserted.Count + lItemsDeleted.Count);
                lAllItems.AddRange(lItemsInserted);
                lAllItems.AddRange(lItemsDeleted);
            }

            // add all items to table that are NOT new
            var lPossiblyModifedRows = new List<(DataRow Row, CancelType CancelType)>();
            // Existing items are added and then accepted so they count as Unchanged. Their real
            // state is then set with Delete or SetModified, which gives an adapter the right
            // command for each row.
            foreach (var lItem in lAllItems.Where(i => !i.IsNew))
            {
                var lRow = table.Rows.Add(lItem.Id, lItem.Description, lItem.Active, (object)lItem.RefundCost ?? DBNull.Value);
                lPossiblyModifedRows.Add((lRow, lItem));
            }

            // force table to 'unmodified' state
            table.AcceptChanges();

            // update state of unmodified rows (and delete those which are marked as deleted or removed
            foreach (var (lRow, lItem) in lPossiblyModifedRows)
            {
                if (lItem.IsDeleted || mRemoved.Contains(lItem))
                    lRow.Delete();
                else if (lItem.IsModified)
                    lRow.SetModified();
            }

            // add all new items
            foreach (var lItem in lAllItems.Where(i => i.IsNew && !i.IsDeleted && !mRemoved.Contains(i)))
                table.Rows.Add(lItem.Id, lItem.Description, lItem.Active, (object)lItem.RefundCost ?? DBNull.Value);

            if (aWithBlank)
            {
                DataRow lRowBlank = table.NewRow();
                lRowBlank["active"] = true;
                lRowBlank["description"] = string.Empty;
                lRowBlank["cancel_type_id"] = 0;
                // The blank row has id 0 and no cost. It is added after the other rows and
                // therefore also counts as Added.
                table.Rows.InsertAt(lRowBlank, 0);
            }

            return table;
        }

        public override CancelType AddNew()
        {
            lock (Lock)
            {
                // The new id is the highest id among non-deleted items plus one; an empty list
                // gives 1. For example, ids 1, 2 and 5 give 6. This only looks at local items, so
                // ids held by other sessions are not considered.
                int lId = Items.Where(i => !i.IsDeleted).Select(i => i.Id).DefaultIfEmpty(0).Max();
                CancelType lItem = new CancelType(ConnectedUser, new CancelTypeRecord {cancel_type_id = lId + 1, description = string.Empty, active = true}, true);
                Items.Add(lItem);
                return lItem;
            }
        }

        /// <summary>
        /// Updates all cancel types in the database.
        /// </summary>
        public override void Update()
        {
            List<CancelType> lAll;
            lock (Lock)
            {
                var lItems = Items;
                var lRemoved = mRemoved;
                lAll = new List<CancelType>(lItems.Count + lRemoved.Count);
                lAll.AddRange(lItems);
                lAll.AddRange(lRemoved);
            }

            // Each item is written with its own command on one open connection, without a
            // transaction. A failure part way through leaves the earlier writes in place.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                foreach (var lItem in lAll)
                {
                    var lDelete = lItem.IsDeleted || mRemoved.Contains(lItem);
                    // A new item that was also deleted never reached the database, so it is
                    // skipped.
                    if (lItem.IsNew)
                    {
                        if (!lDelete)
                            DLCancelTypes.Insert(lConnection, lItem.Record);
                        continue;
                    }
                    if (lDelete)
                        DLCancelTypes.Delete(lConnection, lItem.Id);
                    else if (lItem.IsModified)
                        DLCancelTypes.Update(lConnection, lItem.Record);
                }
            }

            // Reloading clears mRemoved and the flags, because every item is then rebuilt from the
            // database as not new and not modified.
            Refresh();
        }

        /// <summary>
        /// Removes a item from this collection.
        /// </summary>
        /// <param name="aId">The id of the item to be removed from this collection.</param>
        /// <returns>True, when removed.</returns>
        public override bool Delete(int aId)
        {
            lock (Lock)
            {
                var lItem = Items.FirstOrDefault(i => i.Id == aId);
                if (lItem == null)
                    return false;
                Items.Remove(lItem);
                // New items were never stored, so they are simply dropped. Existing ones are kept
                // in mRemoved until Update deletes them in the database.
                if (!lItem.IsNew)
                    mRemoved.Add(lItem);
                return true;
            }
        }
    }
}
