/*
 * Wraps one typed STSTEPRESULT row as a result of a sales step. It exposes flags such as IsCall,
 * IsSignup and IsAppointment, the optional next step and duration, and translated description and
 * popup texts. It is built from a row held by a StepResults collection or loaded alone by id.
 * Changes stay in the row until Update writes them through the step result table adapter.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class StepResult : BusinessObject, IEntity
    {
        /// <summary>
        /// When the object comes from StepResults, this is the same row object held in that
        /// collection's table, so setters here change what that collection later saves.
        /// </summary>
        private readonly STSTEPRESULTRow mRow;

        public int Id { get { return mRow.result_id; } }
        public int StepId { get { return mRow.step_id; } }
        public bool Active { get { return mRow.active; } }
        public int ResultType { get { return mRow.result_type; } }
        public int ReportingSequenceNo { get { return mRow.reporting_seq_no; } }
        public bool IsMove { get { return mRow.is_move; } }
        public bool IsCall { get { return mRow.is_call; } }
        public bool IsSignup { get { return mRow.is_signup; } }
        public bool IsShowUp { get { return mRow.is_show_up; } }
        public bool IsReached { get { return mRow.is_reached; } }
        public bool IsAppointment { get { return mRow.is_appointment; } }

        public StepResult(ConnectedUser aConnectedUser, STSTEPRESULTRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public StepResult(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (STSTEPRESULTTableAdapter tableAdapter = TableAdapters.StepResultTableAdapter)
            {
                DataLayer.DLSales.STSTEPRESULTDataTable data = tableAdapter.GetDataById(aId);
                // A missing id throws BLException with ReturnCodes.StepNotFound, the same code
                // Step uses for a missing step.
                if (data.Rows.Count == 0)
                    throw new BLException(ReturnCodes.StepNotFound);
                mRow = (STSTEPRESULTRow) data.Rows[0];
            }
        }

        public int? NextStepId
        {
            // Null when the row has no next step; StepMaintenance.PlannableStepIds skips such
            // rows.
            get { return mRow.Isnext_step_idNull() ? (int?) null : mRow.next_step_id; }
        }

        public int? Duration
        {
            get { return mRow.IsdurationNull() ? (int?) null : mRow.duration; }
        }

        public string Description { get { return mRow.description; } set { mRow.description = value; } }

        public string DescriptionTranslation(string langid)
        {
            string test = ConnectedUser.Translations.Translate(Id, TranslationType.SaleStepResult, langid);
            // Falls back to Description when Translate gives an empty string; PopupTextTranslation
            // does the same with PopupText and its own translation type.
            return (test != string.Empty) ? test : Description;
        }

        public string PopupText
        {
            get { return mRow.Ispopup_textNull() ? string.Empty : mRow.popup_text; }
            set { mRow.popup_text = value; }
        }

        public string PopupTextTranslation(string langid)
        {
            string test = ConnectedUser.Translations.Translate(Id, TranslationType.SaleResultPopupText, langid);
            return (test != string.Empty) ? test : PopupText;
        }

        public ReturnModel Update(string aEmployee = "")
        {
            using (STSTEPRESULTTableAdapter tableAdapter = TableAdapters.StepResultTableAdapter)
            {
                tableAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        /// <summary>
        /// Deletes by Id in the database and returns true whenever the call does not throw; unlike
        /// StepResults.Update, it does not call DLLeadSteps.DeleteBuResultId first.
        /// </summary>
        public bool Delete(string aEmployee = "")
        {
            using (STSTEPRESULTTableAdapter tableAdapter = TableAdapters.StepResultTableAdapter)
            {
                tableAdapter.Delete(Id);
                return true;
            }
        }
    }
}
