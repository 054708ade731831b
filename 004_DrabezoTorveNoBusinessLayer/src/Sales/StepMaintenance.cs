/*
 * Editable copy of all sales steps: the constructor fills one STSTEP table, AddNew and Delete
 * change it in memory, IsChanged reports pending edits and Update writes them back in one adapter
 * call. PlannableStepIds combines the local step flags with result rows read fresh from the
 * database. MailTemplates lists mail templates by id and description.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class StepMaintenance : BusinessObject
    {
        private readonly DataLayer.DLSales.STSTEPDataTable _data = new DataLayer.DLSales.STSTEPDataTable();

        public StepMaintenance(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            using (DataLayer.DLSalesTableAdapters.STSTEPTableAdapter tableAdapter = TableAdapters.StepTableAdapter)
            {
                tableAdapter.Fill(_data);
                foreach (STSTEPRow row in _data)
                {
                    // A null mail_id or invite_lead becomes 0. Writing these values moves the
                    // affected rows to Modified, so IsChanged is true straight after loading and
                    // Update writes the zeros back.
                    if (row.Ismail_idNull())
                        row.mail_id = 0;
                    if (row.Isinvite_leadNull())
                        row.invite_lead = 0;
                }
            }
        }

        public DataLayer.DLSales.STSTEPDataTable GetData()
        {
            // Returns the live table, so edits callers make to its rows count as pending changes
            // here.
            return _data;
        }

        public bool IsChanged
        {
            get
            {
                DataTable data = _data.GetChanges();
                return (data != null) && (data.Rows != null) && (data.Rows.Count > 0);
            }
        }

        public STSTEPRow AddNew()
        {
            STSTEPRow row = _data.NewSTSTEPRow();
            row.step_id = NextStepId();
            row.description = string.Empty;
            row.is_begin = false;
            row.is_end = false;
            row.is_planning = false;
            row.is_referral = false;
            row.is_tour_execution = false;
            row.is_trial_lesson = false;
            row.invite_lead = 0;
            row.mail_id = 0;
            row.step_type = 1;
            _data.Rows.Add(row);
            return row;
        }

        private int NextStepId()
        {
            // Takes the highest step_id in the table and adds one. Deleted rows are read through
            // their Original version because the current version of a deleted row cannot be read.
            // For example, rows 1 and 3 plus a deleted 5 give 6, so ids of deletions not yet saved
            // are not reused.
            int lastId = 0;
            foreach (STSTEPRow row in _data)
            {
                int rowId = (row.RowState == DataRowState.Deleted)
                    ? (int) row["step_id", DataRowVersion.Original]
                    : row.step_id;
                if (rowId > lastId)
                    lastId = rowId;
            }
            return lastId + 1;
        }

        public bool Delete(int aStepId)
        {
            STSTEPRow row = _data.FindBystep_id(aStepId);
            if (row == null)
                return false;
            // Only marks the row; the database row goes away when Update runs.
            row.Delete();
            return true;
        }

        public void Update()
        {
            using (DataLayer.DLSalesTableAdapters.STSTEPTableAdapter tableAdapter = TableAdapters.StepTableAdapter)
            {
                tableAdapter.Update(_data);
                // Cleared only after the adapter Update returns; if that call throws,
                // ConnectedUser.Steps keeps its value.
                ConnectedUser.Steps = null;
            }
        }

        /// <summary>
        /// Collects the next step of every result that belongs to a planning step.
        /// </summary>
        public HashSet<int> PlannableStepIds()
        {
            // First gathers the ids of planning steps not deleted locally, then keeps the
            // next_step_id of every database result row whose step_id is among them. For example,
            // planning step 3 with results 3→5 and 3→7, plus step 4→8, gives {5, 7}. The returned
            // set holds the next steps, not the planning steps.
            HashSet<int> result = new HashSet<int>();

            foreach (STSTEPRow step in _data)
            {
                if (step.RowState == DataRowState.Deleted)
                    continue;
                if (step.is_planning)
                    result.Add(step.step_id);
            }

            using (DataLayer.DLSalesTableAdapters.STSTEPRESULTTableAdapter tableAdapter = TableAdapters.StepResultTableAdapter)
            {
                DataLayer.DLSales.STSTEPRESULTDataTable results = tableAdapter.GetData();
                HashSet<int> seen = new HashSet<int>();
                foreach (STSTEPRESULTRow row in results)
                {
                    if (row.Isnext_step_idNull())
                        continue;
                    if (result.Contains(row.step_id))
                        seen.Add(row.next_step_id);
                }
                return seen;
            }
        }

        /// <summary>
        /// Returns id and description of every mail template whose message type is not 1, sorted by description.
        /// </summary>
        public List<KeyValuePair<int, string>> MailTemplates()
        {
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            var data = ConnectedUser.EmailTemplates.get_Getdata(true);
            DataRow[] rows = data.Select("message_type <> 1", "description");
            foreach (DataRow row in rows)
            {
                // The message_id cast fails if the column is not an int, while Convert.ToString
                // turns a null description into an empty string.
                list.Add(new KeyValuePair<int, string>((int) row["message_id"], Convert.ToString(row["description"])));
            }
            return list;
        }
    }
}
