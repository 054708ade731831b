/*
 * Keeps a table of step results, either all of them or those of one step, and mirrors its
 * non-deleted rows as StepResult wrappers ordered by reporting_seq_no. AddNew and Delete change
 * the table and rebuild the wrappers at once, and IsChanged reports pending edits. Update first
 * calls DLLeadSteps.DeleteBuResultId for each deleted row, then saves the table through the
 * adapter. Refresh replaces the table with all results from the database and drops unsaved edits.
 */
using System;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class StepResults : BaseEnumerable<StepResult>
    {
        public int StepResultIdCreated { get; set; }

        public Exception StepResultException { get; set; }

        /// <summary>
        /// Replaced rather than merged by Refresh; wrappers built earlier still point at rows of
        /// the old table.
        /// </summary>
        private DataLayer.DLSales.STSTEPRESULTDataTable mData;

        public StepResults(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public StepResults(ConnectedUser aConnectedUser, int aStepId) : base(aConnectedUser)
        {
            using (STSTEPRESULTTableAdapter tableAdapter = TableAdapters.StepResultTableAdapter)
            {
                mData = tableAdapter.GetDataByStepId(aStepId);
                // Only this step's rows are loaded, so FindById, Contains and AddNew's local id
                // scan see only those rows.
                BuildItems();
            }
        }

        public int? GetLastId()
        {
            using (SqlConnection connection = ConnectedUser.GetConnection())
            {
                // Asks the database through DLLeadStepResults.SelectLastId; AddNew treats a null
                // answer as 0.
                return DLLeadStepResults.SelectLastId(connection);
            }
        }

        public bool Contains(int aId)
        {
            return mData?.FindByresult_id(aId) != null;
        }

        public void Refresh()
        {
            using (STSTEPRESULTTableAdapter tableAdapter = TableAdapters.StepResultTableAdapter)
            {
                mData = tableAdapter.GetData();
                BuildItems();
            }
        }

        private void BuildItems()
        {
            // Runs after every local change, so Items keeps up with mData; the lock stops readers
            // such as FindById from seeing a half-built list.
            lock (Lock)
            {
                Items.Clear();
                DataLayer.DLSales.STSTEPRESULTRow[] rows = (STSTEPRESULTRow[]) mData.Select(string.Empty, "reporting_seq_no");
                foreach (STSTEPRESULTRow row in rows)
                {
                    if (row.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new StepResult(ConnectedUser, row));
                    }
                }
            }
        }

        public StepResult FindById(int aId)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.Id == aId);
            }
        }

        public StepResult FindStepById(int aStepId)
        {
            lock (Lock)
            {
                // With several results for one step, returns the one with the lowest
                // reporting_seq_no, or null when the step has none.
                return Items.FirstOrDefault(x => x.StepId == aStepId);
            }
        }

        public StepResult Item(int index)
        {
            lock (Lock)
            {
                return Items[index];
            }
        }

        public DataLayer.DLSales.STSTEPRESULTDataTable GetData(bool aWithBlank = false)
        {
            if (!aWithBlank)
            {
                return mData;
            }

            // The blank row, with result_id 0 and step_id 0, lives only in the copy and sits ahead
            // of all copied rows.
            DataLayer.DLSales.STSTEPRESULTDataTable blankData = (DataLayer.DLSales.STSTEPRESULTDataTable) mData.Copy();
            STSTEPRESULTRow row = blankData.NewSTSTEPRESULTRow();
            row.description = string.Empty;
            row.result_id = 0;
            row.result_type = 0;
            row.step_id = 0;
            row.active = false;
            row.duration = 0;
            row.reporting_seq_no = 0;
            row.is_call = false;
            row.is_move = false;
            blankData.Rows.InsertAt(row, 0);
            return blankData;
        }

        public void Update()
        {
            foreach (STSTEPRESULTRow row in mData)
            {
                // A deleted row's id can only be read from its Original version, so the lookup
                // goes through DataRowVersion.Original.
                if (row.RowState == System.Data.DataRowState.Deleted)
                {
                    using (SqlConnection connection = ConnectedUser.GetConnection())
                    {
                        // Each deleted result gets its own connection and DeleteBuResultId call,
                        // and all of these run before the adapter sends the table's deletes.
                        DLLeadSteps.DeleteBuResultId(connection, (int?) row["result_id", System.Data.DataRowVersion.Original]);
                    }
                }
            }

            using (STSTEPRESULTTableAdapter tableAdapter = TableAdapters.StepResultTableAdapter)
            {
                tableAdapter.Update(mData);
            }
        }

        public bool Delete(int aId)
        {
            STSTEPRESULTRow row = mData.FindByresult_id(aId);
            if (row == null)
                return false;
            // Marks the row deleted in memory only, and the database changes when Update runs.
            // Returns false for an id not in the table.
            row.Delete();
            BuildItems();
            return true;
        }

        public bool IsChanged
        {
            get
            {
                System.Data.DataTable data = mData?.GetChanges();
                return (data != null) && (data.Rows != null) && (data.Rows.Count > 0);
            }
        }

        public STSTEPRESULTRow AddNew(int aStepId)
        {
            // The new id is one above both the database's last id and every id in the table,
            // deleted rows included. For example, database 40 and local 42 give 43, which also
            // becomes reporting_seq_no.
            int? lastIdValue = GetLastId();
            int lastId = (lastIdValue.HasValue) ? lastIdValue.Value : 0;
            foreach (STSTEPRESULTRow row in mData)
            {
                int rowId = (row.RowState == System.Data.DataRowState.Deleted)
                    ? (int) row["result_id", System.Data.DataRowVersion.Original]
                    : row.result_id;
                if (rowId > lastId)
                    lastId = rowId;
            }
            STSTEPRESULTRow newRow = mData.NewSTSTEPRESULTRow();
            newRow.description = string.Empty;
            newRow.is_move = false;
            newRow.step_id = aStepId;
            // Defaults are result_type 10, next step 1, active, and every flag false.
            newRow.result_type = 10;
            newRow.next_step_id = 1;
            newRow.active = true;
            newRow.is_call = false;
            newRow.is_appointment = false;
            newRow.is_reached = false;
            newRow.is_show_up = false;
            newRow.is_signup = false;
            newRow.result_id = lastId + 1;
            newRow.reporting_seq_no = newRow.result_id;
            mData.Rows.Add(newRow);
            BuildItems();
            return newRow;
        }
    }
}
