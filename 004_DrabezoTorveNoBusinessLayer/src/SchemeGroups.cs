using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Keeps the group table and a matching list of SchemeGroup wrappers. Every edit goes to both,
    /// and Update writes the table to the database.
    /// </summary>
    public class SchemeGroups : BaseEntities<SchemeGroup>
    {
        private STSCHEMEGROUPDataTable mGroups; //Data

        protected override string TitleKey => "lblWorkoutsGroups";
        protected override string SubtitleKey => "lblAddEditWorkoutGroupsInfo";

        public override bool Contains(int aId) => mGroups.FindBygroup_id(aId) != null;

        public override DataTable GetData(bool aWithBlank = false) => mGroups;

        /// <summary>
        /// Creates a new empty list of scheme groups
        /// </summary>
        /// <param name="aConnectedUser">The connected user</param>
        public SchemeGroups(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// Refresh the list of scheme groups with fresh data, discard all changes made to the current data
        /// </summary>
        public override void Refresh()
        {
            using (var localAdapter = TableAdapters.SchemeGroupTableAdapter)
            {
                // The adapter returns a fresh table, so any unsaved adds, edits or deletes in the
                // old table are dropped here.
                mGroups = localAdapter.GetData();
                ResetList();
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                // The rows are sorted by description, so Items comes out in alphabetical order. A
                // group added later by AddNew goes to the end until the next Refresh.
                foreach (STSCHEMEGROUPRow lRow in mGroups.Select("", "description"))
                {
                    // A row removed with Delete stays in the table as Deleted until Update runs.
                    // It must be skipped because its values can no longer be read.
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new SchemeGroup(ConnectedUser, lRow));
                    }
                }
            }
        }

        /// <summary>
        /// Find a specific scheme group by id
        /// </summary>
        /// <param name="aid">The id</param>
        public override SchemeGroup FindById(int aid)
        {
            STSCHEMEGROUPRow lRow = mGroups.FindBygroup_id(aid);
            return lRow == null ? null : new SchemeGroup(ConnectedUser, lRow);
        }

        /// <summary>
        /// Create a new scheme group, marked as new
        /// </summary>
        /// <returns>The new scheme group</returns>
        public override SchemeGroup AddNew()
        {
            var lRow = mGroups.NewSTSCHEMEGROUPRow();
            // The description is set to empty so the new row is never null in that column. The row
            // also shows up at the top of the description sort.
            lRow.description = string.Empty;
            mGroups.Rows.Add(lRow);
            var lSchemeGroup = new SchemeGroup(ConnectedUser, lRow);
            lock (Lock)
            {
                Items.Add(lSchemeGroup);
            }
            return lSchemeGroup;
        }

        /// <summary>
        /// Delete the scheme group with specified id
        /// </summary>
        /// <param name="aId">The id key</param>
        public override bool Delete(int aId)
        {
            // Only a key lookup on the table is done here. An id that is not present gives false
            // and changes nothing.
            STSCHEMEGROUPRow lRow = mGroups.FindBygroup_id(aId);
            if (lRow != null)
            {
                lock (Lock)
                {
                    Items.RemoveAll(x => x.Id == aId);
                }
                // The row is marked as Deleted instead of being removed, so the adapter's Update
                // can still issue the matching DELETE.
                lRow.Delete();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Update the database with the changes made to the data in the current list
        /// </summary>
        public override void Update()
        {
            using (var localAdapter = TableAdapters.SchemeGroupTableAdapter)
            {
                localAdapter.Update(mGroups);
                // After saving, the table is reloaded, so wrappers taken before Update point to
                // the old rows.
                Refresh(); //Reload data to actually see the changes (resets updated timestamp)
            }
        }
    }
}
