/*
 * Keeps the whole muscle table in memory and mirrors it as Muscle objects sorted by description,
 * rebuilding that list under Lock after every load, add and delete. Adds and deletes change only
 * the in-memory table until Update writes all pending changes and reloads; Delete refuses muscles
 * that still have sub-muscles.
 */
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using System.Collections.Generic;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Muscles : BaseEnumerable<Muscle>
    {
        #region Fields

        /// <summary>
        /// Replaced on every Refresh; the Muscle wrappers share its rows, so edits through them
        /// show up in IsChanged and are saved by Update.
        /// </summary>
        private STMUSCLEDataTable _data;

        #endregion Fields

        #region IEnumerable<Muscle> Members
        override protected string TitleKey
        {
            get { return "lblMuscles"; }
        }

        override protected string SubtitleKey
        {
            get { return "lblAddEditMuscles"; }
        }

        #endregion IEnumerable<Muscle> Members

        #region Methods

        public Muscles(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            Refresh();
        }

        public bool Contains(int aId)
        {
            return _data.FindBymuscle_id(aId) != null;
        }

        public void Refresh()
        {
            using (STMUSCLETableAdapter lAdapter = TableAdapters.MuscleTableAdapter)
            {
                _data = lAdapter.GetData();
                ResetList();
            }
        }

        private void ResetList()
        {
            // The list is cleared and refilled under Lock, so readers holding the same lock never
            // see it half-built.
            lock (Lock)
            {
                Items.Clear();
                DataRow[] lRows = _data.Select("", "description");
                foreach (STMUSCLERow lRow in lRows)
                {
                    // Rows marked deleted by Delete are skipped, so they leave the list before
                    // Update saves the deletion.
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Muscle(ConnectedUser, lRow));
                    }
                }
            }
        }

        /// <summary>
        /// returns Muscle datatable
        /// </summary>
        /// <param name="aWithBlank">set to true, to have a first blank record</param>
        /// <returns></returns>
        public STMUSCLEDataTable GetData(bool aWithBlank = false)
        {
            if (aWithBlank)
            {
                // Works on a copy, so the blank row with id 0 at index 0 never enters the cached
                // table and is never saved.
                STMUSCLEDataTable lResult = (STMUSCLEDataTable)_data.Copy();
                STMUSCLERow lRow = lResult.NewSTMUSCLERow();
                lRow.muscle_id = 0;
                lRow.level = 1;
                lRow.description = string.Empty;
                lResult.Rows.InsertAt(lRow, 0);
                return lResult;
            }
            return _data;
        }

        public Muscle FindById(int id)
        {
            STMUSCLERow lReportType = _data.FindBymuscle_id(id);
            if (lReportType == null)
            {
                return null; 
            }
            // Each call builds a new wrapper over the shared row.
            return new Muscle(ConnectedUser, lReportType);
        }

        public bool IsChanged
        {
            // GetChanges returns null when nothing changed, and null compared with 0 is false.
            get { return _data.GetChanges()?.Rows.Count > 0; }
        }

        /// <summary>
        /// All movement patterns keyed by muscle id, for the splitting of
        /// training stress per movement type.
        /// </summary>
        public Dictionary<int, string> GetMovementPatterns()
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                return new Drabezo.TorveNo.DataLayer.DLCoachSearch(lConnection).GetMuscleMovementPatterns();
            }
        }

        public STMUSCLERow AddNew(string name = "", int? parentId = null)
        {
            STMUSCLERow lRow = _data.NewSTMUSCLERow();
            lRow.description = name;
            lRow.level = 1;
            if (parentId != null)
            {
                lRow.parent_id = parentId.Value;
            }

            // The row exists only in memory until Update saves it and reloads the table.
            _data.Rows.Add(lRow);
            ResetList();
            return lRow;
        }

        public bool Delete(int aId)
        {
            int? lCount;
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // Children are counted in the database, so sub-muscles added in memory and not yet
                // saved are not seen.
                lCount = DLMuscles.CountByParentId(lConnection, aId);
            }
            if (lCount.Value > 0)
            {
                return false;
            }
            // An unknown id is ignored, and the method still returns true.
            _data.FindBymuscle_id(aId)?.Delete();
            ResetList();
            return true;
        }

        public void Update()
        {
            using (STMUSCLETableAdapter lAdapter = TableAdapters.MuscleTableAdapter)
            {
                lAdapter.Update(_data);
                // Reloads the table after saving, so the list matches the database.
                Refresh();
            }
        }
        #endregion Methods
    }
}
