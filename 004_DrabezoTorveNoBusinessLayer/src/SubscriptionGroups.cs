/*
 * Keeps all subscription groups in one loaded DataTable and mirrors its live rows as
 * SubscriptionGroup wrappers in the inherited Items list. AddNew and Delete change only that table
 * and list, Update writes the whole table through the adapter, and Refresh reloads it and discards
 * unsaved changes. Every access to Items happens under the inherited Lock, and both list getters
 * return copies, so callers can iterate while others edit.
 */
using Drabezo.TorveNo.DataLayer;

using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionGroups : BaseEntities<SubscriptionGroup>
    {
        private DLMember.STSUBGROUPDataTable mGroups;

        protected override string TitleKey => "lblSubscriptionGroups";
 
        protected override string SubtitleKey => "lblAddEditSubscriptionGroups";
        
        public override bool Contains(int aId)
        {
            return mGroups.FindBygroup_id(aId) != null;
        }

        public override bool HasOwnerId => true; 

        public override bool HasSequenceNo => true; 

        public List<SubscriptionGroup> GetList
        {
            get
            {
                lock (Lock)
                {
                    return Items.ToList();
                }
            }
        }

        public SubscriptionGroups(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }
        
        public override DataTable GetData(bool aWithBlank = false)
        {
            if (aWithBlank)
            {
                // The blank row goes into a copy, so mGroups keeps only real groups; with groups 4
                // and 7 the result lists 0, 4, 7, the empty entry first.
                DLMember.STSUBGROUPDataTable lTable = (DLMember.STSUBGROUPDataTable) mGroups.Copy();

                DLMember.STSUBGROUPRow lRow = lTable.NewSTSUBGROUPRow();
                lRow.group_id = 0;
                lRow.description = string.Empty;
                lRow.owner_id = 0;

                lTable.Rows.InsertAt(lRow, 0);

                return lTable;
            }
            else
            {
                return mGroups;
            }
        }
        
        public override SubscriptionGroup FindById(int aId)
        {
            if (Contains(aId))
            {
                // Each call builds a new wrapper, not the one held in Items, though both edit the
                // same row.
                return new SubscriptionGroup(ConnectedUser, mGroups.FindBygroup_id(aId));
            }
            else
            {
                return null;
            }
        }
        
        public override void Refresh()
        {
            mGroups = new DLMember.STSUBGROUPDataTable();
            using (DLMemberTableAdapters.STSUBGROUPTableAdapter lTableAdapter = TableAdapters.SubGroupTableAdapter)
            {
                lTableAdapter.Fill(mGroups);
                // Items must be rebuilt here, since the old wrappers still point at rows of the
                // discarded table.
                ResetList();
            }
        }
        
        public override SubscriptionGroup AddNew()
        {
            DLMember.STSUBGROUPRow lRow = mGroups.NewSTSUBGROUPRow();
           
            lRow.description = string.Empty;
            lRow.owner_id = 0;

            // Added only in memory; it reaches the database when Update runs.
            mGroups.Rows.Add(lRow);

            SubscriptionGroup lReturn = new SubscriptionGroup(ConnectedUser, lRow);

            lock (Lock)
            {
                Items.Add(lReturn);
            }


            return lReturn;
        }
        
        public override bool Delete(int aId)
        {
            // Same test as SubscriptionGroup.IsInUse: any subscription using the group blocks the
            // delete.
            foreach (Subscription lSubscription in ConnectedUser.Subscriptions)
            {
                if (lSubscription.GroupId == aId)
                {
                   return false;
                }
            }

            DLMember.STSUBGROUPRow lRow = mGroups.FindBygroup_id(aId);

            if (lRow == null)
            {
                return false;
            }

            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }

            // Marks the row Deleted so Update removes it and ResetList skips it; a row added since
            // the last fill is dropped outright by DataRow.Delete instead.
            lRow.Delete();


            return true;
        }

        
        public override void Update()
        {
            using (DLMemberTableAdapters.STSUBGROUPTableAdapter lTableAdapter = TableAdapters.SubGroupTableAdapter)
            {
                lTableAdapter.Update(mGroups);
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();

                foreach (DLMember.STSUBGROUPRow lRow in mGroups.Rows)
                {
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new SubscriptionGroup(ConnectedUser, lRow));
                    }
                }
            }
        }

        public List<SubscriptionGroup> List
        {
            get
            {
                lock (Lock)
                {
                    return Items.ToList();
                }
            }
        }
    }
}
