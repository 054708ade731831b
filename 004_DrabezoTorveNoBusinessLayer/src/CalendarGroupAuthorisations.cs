/*
 * Holds the access groups authorised for one calendar group. The constructor copies the matching
 * rows from the connected user's cached authorisation table into a private table. Refresh replaces
 * that table with a fresh database read for the same group id. Both then rebuild the item list
 * through ReList, which looks up each row's access_id among the user's access groups. Contains
 * reads the table rows instead of the items.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CalendarGroupAuthorisations : BaseEnumerable<AccessGroup>
    {
        internal int mCalendarGroupId;

        private STCALENDARGROUPAUTHORISATIONDataTable mSet;
        public STCALENDARGROUPAUTHORISATIONDataTable GetData()
        {
            return mSet;
        }

        public CalendarGroupAuthorisations(ConnectedUser aConnectedUser, int aCalendarGroupId) : base(aConnectedUser)
        {
            mCalendarGroupId = aCalendarGroupId;
            mSet = new STCALENDARGROUPAUTHORISATIONDataTable();
            // Only rows whose cal_group_id equals the requested id are copied; every other group's
            // authorisations in the cache are ignored.
            foreach (STCALENDARGROUPAUTHORISATIONRow connectedUserCalendarROw in ConnectedUser.CalendarAuthorisations)
            {
                if (connectedUserCalendarROw.cal_group_id == aCalendarGroupId)
                {
                    STCALENDARGROUPAUTHORISATIONRow setRow = mSet.NewSTCALENDARGROUPAUTHORISATIONRow();
                    // ItemArray copies column values into a row owned by mSet, so later edits here
                    // leave the user's cached rows untouched.
                    setRow.ItemArray = connectedUserCalendarROw.ItemArray;
                    mSet.AddSTCALENDARGROUPAUTHORISATIONRow(setRow);
                }
            }
            // Marks the copied rows Unchanged instead of Added, so they count as existing database
            // rows rather than pending inserts.
            mSet.AcceptChanges();
            ReList();
        }


        public void Refresh()
        {
            using (STCALENDARGROUPAUTHORISATIONTableAdapter tableAdapter = TableAdapters.CalendarGroupAuthorisationTableAdapter)
            {
                // The table reference is replaced, so a table obtained earlier from GetData keeps
                // the old rows.
                mSet = tableAdapter.GetDataByCalGroupId(mCalendarGroupId);
                ReList();
            }
        }

        private void ReList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STCALENDARGROUPAUTHORISATIONRow tSTCALENDARGROUPAUTHORISATIONRow in mSet)
                {
                    // Reading a column of a Deleted row throws, so such rows are skipped.
                    if (tSTCALENDARGROUPAUTHORISATIONRow.RowState != System.Data.DataRowState.Deleted)
                        Items.Add(ConnectedUser.AccessGroups.FindById(tSTCALENDARGROUPAUTHORISATIONRow.access_id));
                }
            }
        }

        /// <summary>
        /// Checks access ids, not row ids; deleted rows are skipped.
        /// </summary>
        public bool Contains(int aAuthorisationId)
        {
            foreach (var item in mSet.Rows)
            {
                if (((STCALENDARGROUPAUTHORISATIONRow)item).RowState != System.Data.DataRowState.Deleted
                    && ((STCALENDARGROUPAUTHORISATIONRow)item).access_id == aAuthorisationId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
