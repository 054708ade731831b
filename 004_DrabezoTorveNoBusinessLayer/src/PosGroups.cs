/*
 * Keeps an in-memory table of point-of-sale group rows and a list of PosGroup wrappers over its
 * undeleted rows, loading and saving through a table adapter. One constructor fetches the table
 * through Refresh and the other adopts a table passed in; ResetList rebuilds the wrapper list
 * under Lock whenever the table is replaced. AddNew and Delete change the table and the list
 * together, and nothing reaches the database until Update saves the table and reloads it.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    using Microsoft.Data.SqlClient;

    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using static Drabezo.TorveNo.DataLayer.DLPos;
    using static Drabezo.TorveNo.DataLayer.DLPosItems;

    public class PosGroups : BaseEntities<PosGroup>
    {
        private STPOSGROUPDataTable mPosGroups;
        private readonly bool mLoad;

        protected override string TitleKey => "lblBarGroups";

        protected override string SubtitleKey => "lblAddEditBarGroups";

        public override DataTable GetData(bool aWithBlank = false)
        {
            return mPosGroups;
        }

        public override bool Contains(int aId)
        {
            return mPosGroups.FindBygroup_id(aId) != null;
        }

        public PosGroups(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            // Must be set before Refresh, because Refresh returns without loading while mLoad is
            // still false.
            mLoad = true;
            Refresh();
        }

        public PosGroups(ConnectedUser aConnectedUser, ref STPOSGROUPDataTable data) : base(aConnectedUser)
        {
            mPosGroups = data;
            // The passed table is wrapped as it stands, with no database fetch.
            ResetList();
            mLoad = true;
        }

        public override void Refresh()
        {
            if (!mLoad)
                return;

            using (var Adapter = TableAdapters.PosGroupTableAdapter)
            {
                mPosGroups = Adapter.GetData();
                ResetList();
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (var x in mPosGroups.Rows.OfType<STPOSGROUPRow>())
                {
                    // Rows marked deleted stay in the table until Update saves them, so they are
                    // skipped here.
                    if (x.RowState != DataRowState.Deleted)
                        Items.Add(new PosGroup(ConnectedUser, x));
                }
            }
        }

        public override PosGroup AddNew()
        {
            STPOSGROUPRow Row = mPosGroups.NewSTPOSGROUPRow();
            Row.group_name = string.Empty;
            mPosGroups.Rows.Add(Row);
            PosGroup NewItem = new PosGroup(ConnectedUser, Row);
            lock (Lock)
            {
                Items.Add(NewItem);
            }
            return NewItem;
        }

        public override bool Delete(int aId)
        {
            int? FoundCount;
            using (SqlConnection Connection = ConnectedUser.GetConnection())
            {
                // A count above zero for this group id makes Delete return false, leaving the
                // table and the list untouched.
                FoundCount = CountByGroupId(Connection, aId);
            }
            if (FoundCount.Value > 0)
                return false;
            
            STPOSGROUPRow Row = mPosGroups.FindBygroup_id(aId);
            if (Row == null)
                return false;

            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            // Marks the row for deletion on the next Update; a row added but never saved is
            // removed from the table at once.
            Row.Delete();
            return true;
        }

        public override void Update()
        {
            using (var Adapter = TableAdapters.PosGroupTableAdapter)
            {
                Adapter.Update(mPosGroups);
                // Reloading after the save rebuilds Items from what the database now holds.
                Refresh();
                ConnectedUser.PosGroups = this;
            }
        }

        public override PosGroup FindById(int aId)
        {
            if (Contains(aId))
                return new PosGroup(ConnectedUser, mPosGroups.FindBygroup_id(aId));

            return null;
        }

        public List<PosGroup> List
        {
            get
            {
                lock (Lock)
                {
                    // Returns a sorted copy taken under the lock, so callers can iterate it
                    // without holding Lock.
                    return Items.OrderBy(x => x.Description).ToList();
                }
            }
        }
    }
}
