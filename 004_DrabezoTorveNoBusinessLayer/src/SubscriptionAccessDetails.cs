/*
 * Keeps the whole access detail table in memory, along with a list of wrapper objects over its
 * non-deleted rows, guarded by the base class lock. Refresh reloads the table from the database
 * and rebuilds the list. AddNew and Delete change both the table and the list in memory only, and
 * Update then saves every pending row change through the adapter and rebuilds the list. The two
 * filter methods read the connected user's detail collection rather than this instance's list.
 */
using System.Collections.Generic;
using System.Data;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionAccessDetails : BaseEntities<SubscriptionAccessDetail>
    {
        /// <summary>
        /// Refresh replaces this table outright, so wrappers made before a refresh still point at
        /// rows of the old table.
        /// </summary>
        DLMember.STSUBACCESSDETAILDataTable mData;

        public override bool Contains(int aId)
        {
            return mData.FindByaccess_detail_id(aId) != null;
        }

        public SubscriptionAccessDetails(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }
       
        public override void Refresh()
        {
            using (STSUBACCESSDETAILTableAdapter ta = TableAdapters.SubAccessDetailTableAdapter)
            {
                mData = ta.GetData(); 
                ResetList();
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLMember.STSUBACCESSDETAILRow row in mData.Rows)
                {
                    // Rows that are deleted but not yet saved stay in the table until Update, so
                    // they are skipped here.
                    if (row.RowState != DataRowState.Deleted)
                        Items.Add(new SubscriptionAccessDetail(ConnectedUser, row));
                }
            }
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            // Copies the table and inserts an unsaved row at index 0, with day 0 and the other
            // columns at their defaults, to serve as an empty choice; the cached table itself is
            // left unchanged.
            if (aWithBlank)
            {
                DLMember.STSUBACCESSDETAILDataTable lReturnValue = (DLMember.STSUBACCESSDETAILDataTable)mData.Copy();
                DLMember.STSUBACCESSDETAILRow lRow = lReturnValue.NewSTSUBACCESSDETAILRow();
                lRow.day_of_week = 0;
                lReturnValue.Rows.InsertAt(lRow, 0);
                return lReturnValue;
            }

            return mData;
        }

        public override SubscriptionAccessDetail FindById(int aId)
        {
            // Each call returns a new wrapper over the row rather than the instance held in the
            // list, and returns null when the id is absent.
            return Contains(aId) ? new SubscriptionAccessDetail(ConnectedUser, mData.FindByaccess_detail_id(aId)) : null;
        }

        public List<SubscriptionAccessDetail> OptionDetailsList(int optionId, bool onlyActive = false)
        {
            List<SubscriptionAccessDetail> lReturnValue = new List<SubscriptionAccessDetail>();

            // Filters the connected user's detail collection, not this instance's list, and
            // details whose option id is null never match.
            foreach (var lAccess in ConnectedUser.SubscriptionAccessesDetails)
                if (!onlyActive || lAccess.Active)
                    if (lAccess.OptionId.HasValue)
                        if (lAccess.OptionId.Value == optionId)
                            lReturnValue.Add(lAccess);

            return lReturnValue;
        }

        public List<SubscriptionAccessDetail> SubscriptionDetailsList(int subscriptionId,int displayId, bool onlyActive = false)
        {
            List<SubscriptionAccessDetail> lReturnValue = new List<SubscriptionAccessDetail>();

            // A detail matches only when both its subscription id and its display id are set and
            // equal the arguments; with onlyActive, inactive details are dropped first.
            foreach (var lAccess in ConnectedUser.SubscriptionAccessesDetails)
                if (!onlyActive || lAccess.Active)
                    if (lAccess.SubscriptionId.HasValue)
                        if (lAccess.SubscriptionId.Value == subscriptionId)
                            if (lAccess.DisplayId.HasValue)
                                if (lAccess.DisplayId.Value == displayId)
                                    lReturnValue.Add(lAccess);

            return lReturnValue;
        }


        public override bool Delete(int aId)
        {
            DLMember.STSUBACCESSDETAILRow lRow = mData.FindByaccess_detail_id(aId);

            if (lRow == null)
                return false;

            lock (Lock)
            {
                // Removes the wrapper and then marks the row deleted; the deletion reaches the
                // database only on the next Update.
                Items.RemoveAll(x => x.Id == aId);
            }

            lRow.Delete();

            return true;
        }

        public override void Update()
        {
            using (STSUBACCESSDETAILTableAdapter ta = TableAdapters.SubAccessDetailTableAdapter)
            {
                ta.Update(mData);
                // Rebuilds the list after saving, so all wrappers are recreated over the saved
                // rows.
                ResetList();
            }
        }

        public override SubscriptionAccessDetail AddNew()
        {
            DLMember.STSUBACCESSDETAILRow lRow = mData.NewSTSUBACCESSDETAILRow();

            // Fills the required columns with day 0, owner 0 and active. The row joins the table
            // at once, so the next Update saves it as an insert.
            lRow.day_of_week = 0;
            lRow.owner_id			= 0;
            lRow.active				= true;
            mData.Rows.Add(lRow);

            SubscriptionAccessDetail lReturnValue = new SubscriptionAccessDetail(ConnectedUser, lRow);

            lock (Lock)
            {
                Items.Add(lReturnValue);
            }

            return lReturnValue;
        }
    }
}
