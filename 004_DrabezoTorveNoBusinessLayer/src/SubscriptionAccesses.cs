/*
 * Loads the subscription access table once, in the constructor, and keeps a list of wrappers over
 * its non-deleted rows under the base lock. Refresh only rebuilds that list from the same
 * in-memory table and does not reread the database, while GetData hands out the table itself.
 */
using System.Data;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionAccesses : BaseEnumerable<SubscriptionAccess>
    {
        readonly DLMember.STSUBACCESSDataTable _data;
        public DLMember.STSUBACCESSDataTable GetData()
        {
            return _data;
        }

        public SubscriptionAccesses(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            _data = new DLMember.STSUBACCESSDataTable();
            using (STSUBACCESSTableAdapter ta = TableAdapters.SubAccessTableAdapter)
            {
                ta.Fill(_data);
                BuildItems();
            }
        }

        public void Refresh()
        {
            BuildItems();
        }


        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLMember.STSUBACCESSRow row in _data.Rows)
                {
                    // Rows marked deleted, for example by SubscriptionAccess.Delete, are skipped
                    // for as long as the table still holds them.
                    if (row.RowState != DataRowState.Deleted)
                        Items.Add(new SubscriptionAccess(ConnectedUser, row));
                }
            }
        }
    }
}
