using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ExerciseGroups : BaseEntities<ExerciseGroup>
    {
        private DLFitness.STGROUPDataTable mGroups;
        public int mGroupIdCreated;
        public Exception GroupException;

        private void ResetList()
        {
            // With Kiosk wen send es signal wile we are reading the list so wen need to lock the section
            lock (Lock)
            {
                Items.Clear();
                //Parameter needed to leave out deleted items
                foreach (DLFitness.STGROUPRow row in mGroups.Select("", "description"))
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new ExerciseGroup(ConnectedUser, row));
                    }
                }
            }
        }

        protected override string TitleKey => "lblExerciseGroups";

        protected override string SubtitleKey => "lblAddEditExerciseGroupsInfo";

        /// <summary>
        /// Rows that are added but not yet saved count as well.
        /// </summary>
        public override bool Contains(int aId) => mGroups.FindBygroup_id(aId)!=null;

        public override DataTable GetData(bool aWithBlank = false) => mGroups;

        //Constructor
        public ExerciseGroups(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public override void Refresh()
        {
            using (var ta = TableAdapters.GroupTableAdapter)
            {
                mGroups = ta.GetData();
                ResetList();
            }
        }

        public override ExerciseGroup FindById(int aid)
        {
            var row = mGroups.FindBygroup_id(aid);
            // Each call builds a new wrapper, which is separate from the instance held in Items.
            return row == null ? null : new ExerciseGroup (ConnectedUser, row);
        }

        public override ExerciseGroup AddNew()
        {
            DLFitness.STGROUPRow row = mGroups.NewSTGROUPRow();
            row.description =string.Empty;
            row.note = string.Empty;

            // The row gets its real group_id only once Update saves the table.
            mGroups.Rows.Add(row);
            ExerciseGroup noe = new ExerciseGroup(ConnectedUser, row);
            // With Kiosk wen send es signal wile we are reading the list so wen need to lock the section
            lock (Lock)
            {
                Items.Add(noe);
            }
            return noe;
        }

        public override bool Delete(int aId)
        {
            DLFitness.STGROUPRow row=mGroups.FindBygroup_id(aId);
            if (row == null) return false;
            // With Kiosk wen send es signal wile we are reading the list so wen need to lock the section
            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            // The row is only marked deleted; the database delete happens on the next Update.
            row.Delete();
            return true;
        }

        public override void Update()
        {
            using (var ta = TableAdapters.GroupTableAdapter)
            {
                // Added, changed and deleted rows are all saved in one call, and then everything
                // is reloaded, which rebuilds Items.
                ta.Update(mGroups);
                Refresh();
            }
        }

        public List<ExerciseGroup> List
        {
            get
            {
                lock (Lock)
                {
                    // Returns a copy taken under the lock, so callers can walk it while Items
                    // changes.
                    return Items.ToList();
                }
            }
        }
    }
}
