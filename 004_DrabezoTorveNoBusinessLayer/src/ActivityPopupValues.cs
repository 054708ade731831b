/*
 * Holds the popup-value rows of one set id in a typed table, with a list of wrappers sorted by
 * seq_no, then popup_id. Rows are keyed by the pair of set id and popup id, which Contains,
 * FindById and Delete all use. AddNew and Delete change only the in-memory table and list; Update
 * writes every pending change through the adapter and then reloads both. IsChanged tells whether
 * anything is still unsaved.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ActivityPopupValues : BaseEnumerable<ActivityPopupValue>
    {
        private readonly string _setId;
        private STSETPOPUPVALUEDataTable _data;

        protected override string TitleKey => "lblpopupvalues";
        protected override string SubtitleKey => "lblAddEditActivityPopupValues";

        public ActivityPopupValues(ConnectedUser connectedUser, string setId) : base(connectedUser)
        {
            _setId = setId;
            Refresh();
        }

        public DataTable GetData() => _data;

        /// <summary>
        /// The sort is applied only here, so items added later sit at the end of the list until the
        /// next reload.
        /// </summary>
        public void Refresh()
        {
            STSETPOPUPVALUEDataTable lData = new STSETPOPUPVALUEDataTable();
            using (STSETPOPUPVALUETableAdapter lAdapter = TableAdapters.SetPopupValueTableAdapter)
            {
                lAdapter.FillBySetId(lData, _setId);
                List<ActivityPopupValue> lItems = lData.Cast<STSETPOPUPVALUERow>()
                    .Where(r => r.RowState != DataRowState.Deleted)
                    .Select(r => new ActivityPopupValue(ConnectedUser, r))
                    .OrderBy(v => v.SeqNo)
                    .ThenBy(v => v.PopupId)
                    .ToList();
                // Table and list are swapped together under Lock so they always describe the same
                // rows.
                lock (Lock)
                {
                    _data = lData;
                    Items = lItems;
                }
            }
        }

        public bool Contains(string setId, int popupId) => _data.FindByset_idpopup_id(setId, popupId) != null;

        public ActivityPopupValue FindById(string setId, int popupId)
        {
            lock (Lock)
                return Items.FirstOrDefault(x => x.ActivityId == setId && x.PopupId == popupId);
        }

        public ActivityPopupValue AddNew(string setId)
        {
            // A default popup value is needed to fill the row, so with none configured nothing is
            // added and null is returned.
            if (ConnectedUser.PopupValues.Count == 0) return null;

            STSETPOPUPVALUERow lRow = _data.NewSTSETPOPUPVALUERow();
            lRow.set_id = setId;
            // Always the first popup value, so a second call for the same set before changing it
            // repeats the key pair and Rows.Add throws ConstraintException.
            lRow.popup_id = ConnectedUser.PopupValues[0].Id;
            lRow.seq_no = 0;
            _data.Rows.Add(lRow);
            ActivityPopupValue lItem = new ActivityPopupValue(ConnectedUser, lRow);
            lock (Lock) Items.Add(lItem);
            return lItem;
        }

        /// <summary>
        /// Creates row in memory. Call Update() to persist.
        /// </summary>
        public ActivityPopupValue AddNew(string setId, int popupValueId, int seqNo, int? maxAvailable)
        {
            STSETPOPUPVALUERow lRow = _data.NewSTSETPOPUPVALUERow();
            lRow.set_id = setId;
            lRow.popup_id = popupValueId;
            lRow.seq_no = seqNo;
            // Without a value, max_available stays null.
            if (maxAvailable.HasValue) lRow.max_available = maxAvailable.Value;
            _data.Rows.Add(lRow);
            ActivityPopupValue lItem = new ActivityPopupValue(ConnectedUser, lRow);
            lock (Lock) Items.Add(lItem);
            return lItem;
        }

        /// <summary>
        /// An Added row vanishes from the table outright; a loaded row is marked deleted and
        /// removed from the database on Update.
        /// </summary>
        public bool Delete(string setId, int popupId)
        {
            STSETPOPUPVALUERow lRow = _data.FindByset_idpopup_id(setId, popupId);
            if (lRow == null) return false;
            lock (Lock)
            {
                ActivityPopupValue lItem = Items.FirstOrDefault(
                    x => x.ActivityId == setId && x.PopupId == popupId);
                if (lItem != null) Items.Remove(lItem);
            }
            lRow.Delete();
            return true;
        }

        public void Update()
        {
            using (STSETPOPUPVALUETableAdapter lAdapter = TableAdapters.SetPopupValueTableAdapter)
            {
                lAdapter.Update(_data);
                Refresh();
            }
        }

        /// <summary>
        /// GetChanges returns null when nothing changed, and the lifted comparison null &gt; 0
        /// yields false.
        /// </summary>
        public bool IsChanged => _data?.GetChanges()?.Rows.Count > 0;
    }
}
