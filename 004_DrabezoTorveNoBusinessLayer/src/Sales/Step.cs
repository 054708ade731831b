/*
 * Wraps one typed STSTEP data row as a sales step and exposes its columns as properties.
 * Translated texts come from ConnectedUser.Translations, and the step's results are loaded on
 * demand. A step is built from a row someone already holds, or it is loaded by id, which throws
 * when no row matches. Setters only change the in-memory row until Update writes it back through
 * the step table adapter, while Delete removes the step by id directly in the database.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class Step : BusinessObject, IEntity
    {
        private readonly STSTEPRow mRow;
        private StepResults mResults;

        public int Id { get { return mRow.step_id; } }
        public bool IsBegin { get { return mRow.is_begin; } }
        public bool IsEnd { get { return mRow.is_end; } }
        public bool IsPlanning { get { return mRow.is_planning; } }
        public bool IsReferral { get { return mRow.is_referral; } }

        public bool IsTrialLesson
        {
            get { return mRow.is_trial_lesson; }
            set { mRow.is_trial_lesson = value; }
        }
        public StepType StepType { get { return (StepType) mRow.step_type; } }

        public Step(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (STSTEPTableAdapter tableAdapter = TableAdapters.StepTableAdapter)
            {
                STSTEPDataTable data = tableAdapter.GetDataById(aId);
                // An unknown id fails with ReturnCodes.StepNotFound rather than leaving mRow
                // unset.
                if (data.Rows.Count == 0)
                    throw new BLException(ReturnCodes.StepNotFound);
                mRow = data[0];
            }
        }

        public Step(ConnectedUser aConnectedUser, STSTEPRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public string Description { get { return mRow.description; } set { mRow.description = value; } }

        /// <summary>
        /// Uses the translation for langid when Translate returns anything but an empty string, and
        /// otherwise falls back to the untranslated Description; CallScriptTranslation and
        /// PopupTextTranslation follow the same pattern.
        /// </summary>
        public string DescriptionTranslation(string langid)
        {
            string test = ConnectedUser.Translations.Translate(Id, TranslationType.SaleStep, langid);
            return (test != string.Empty) ? test : Description;
        }

        public StepResults Results
        {
            get
            {
                // Loaded once on first access and then cached, so results changed in the database
                // afterwards are not seen through this step.
                if (mResults == null)
                    mResults = new StepResults(ConnectedUser, Id);
                return mResults;
            }
        }

        public int? Duration
        {
            get { return mRow.IsdurationNull() ? (int?) null : mRow.duration; }
        }

        public string CallScript
        {
            get { return mRow.Iscall_scriptNull() ? string.Empty : mRow.call_script; }
            set { mRow.call_script = value; }
        }

        public string CallScriptTranslation(string langid)
        {
            string test = ConnectedUser.Translations.Translate(Id, TranslationType.SaleCallScript, langid);
            return (test != string.Empty) ? test : CallScript;
        }

        public string PopupText
        {
            get { return mRow.Ispopup_textNull() ? string.Empty : mRow.popup_text; }
            set { mRow.popup_text = value; }
        }

        public string PopupTextTranslation(string langid)
        {
            string test = ConnectedUser.Translations.Translate(Id, TranslationType.SalePopupText, langid);
            return (test != string.Empty) ? test : PopupText;
        }

        /// <summary>
        /// Pushes mRow's pending changes through the adapter and returns a new ReturnModel whenever
        /// that call does not throw.
        /// </summary>
        public ReturnModel Update(string aEmployee = "")
        {
            using (STSTEPTableAdapter tableAdapter = TableAdapters.StepTableAdapter)
            {
                tableAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        /// <summary>
        /// Deletes by Id in the database without marking mRow as deleted, and returns true whenever
        /// the adapter call does not throw, whatever number of rows it removed.
        /// </summary>
        public bool Delete(string aEmployee = "")
        {
            using (STSTEPTableAdapter tableAdapter = TableAdapters.StepTableAdapter)
            {
                tableAdapter.Delete(Id);
                return true;
            }
        }
		
		public int EmailId
        {
            get { return mRow.Ismail_idNull() ? 0 : mRow.mail_id; }
            set { mRow.mail_id = value; }
        }
		
		public InviteLeadMode InviteLead
        {
            // A null invite_lead column reads as InviteLeadMode.Never; the setter stores the
            // enum's integer value.
            get { return !mRow.Isinvite_leadNull() ? (InviteLeadMode) mRow.invite_lead : InviteLeadMode.Never; }
            set { mRow.invite_lead = (int) value; }
        }
    }
}
