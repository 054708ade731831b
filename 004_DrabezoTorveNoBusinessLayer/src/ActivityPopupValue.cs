/*
 * Wraps one STSETPOPUPVALUE row, which links a set to a popup value with a sequence number and an
 * optional maximum. Edits stay in the row until Update sends it through the adapter, while Delete
 * removes it in the database directly by set id and popup id.
 */
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ActivityPopupValue : BaseEntity, IEntity
    {
        /// <summary>This entity has no description of its own.</summary>
        public override string Description { get => string.Empty; set { } }

        private readonly STSETPOPUPVALUERow mRow;

        /// <summary>
        /// Id and PopupId both read popup_id, so changing PopupId also changes Id.
        /// </summary>
        public int Id => mRow.popup_id;

        public string ActivityId => mRow.set_id;

        public override bool IsInUse() => false;

        public ActivityPopupValue(ConnectedUser aConnectedUser, STSETPOPUPVALUERow aRow )
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Resolved on every access from the user's popup value list.
        /// </summary>
        public PopupValue PopupValue => ConnectedUser.PopupValues.FindById(Id);

        public override ReturnModel Update(string aEmployee = "")
        {
            using (STSETPOPUPVALUETableAdapter lAdapter = TableAdapters.SetPopupValueTableAdapter)
            {
                lAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            using (STSETPOPUPVALUETableAdapter lAdapter = TableAdapters.SetPopupValueTableAdapter)
            {
                lAdapter.Delete(ActivityId, Id);
                return true;
            }
        }

        public int? MaxAvailable
        {
            // A null max_available maps to a null int?, and setting null writes the column's null
            // back.
            get { return mRow.Ismax_availableNull() ? (int?)null : mRow.max_available; }
            set
            {
                if (value.HasValue) mRow.max_available = value.Value;
                else mRow.Setmax_availableNull();
            }
        }

        public int PopupId
        {
            get { return mRow.popup_id; }
            set { mRow.popup_id = value; }
        }

        public int SeqNo
        {
            get { return mRow.seq_no; }
            set { mRow.seq_no = value; }
        }
    }
}
