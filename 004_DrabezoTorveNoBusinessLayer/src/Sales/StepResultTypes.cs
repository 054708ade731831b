/*
 * Loads all step result types once into _data and exposes them as StepResultType wrappers sorted
 * by reporting_seq_no. Refresh rebuilds that list from the same table without reloading. GetData
 * hands out either the live table or a copy with an extra blank row in front.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class StepResultTypes : BaseEnumerable<StepResultType>
    {
        public int StepResultTypeIdCreated;

        public Exception StepResultTypeException;

        private readonly DataLayer.DLSales.STSTEPRESULTTYPEDataTable _data;

        public DataLayer.DLSales.STSTEPRESULTTYPEDataTable GetData(bool withBlank = false)
        {
            if (!withBlank)
            {
                return _data;
            }

            // Works on a copy, so the blank row, with result_type 0, an empty description and
            // sequence 0, never lands in _data or in the list Refresh builds.
            DataLayer.DLSales.STSTEPRESULTTYPEDataTable blankData = (DataLayer.DLSales.STSTEPRESULTTYPEDataTable) _data.Copy();
            STSTEPRESULTTYPERow row = blankData.NewSTSTEPRESULTTYPERow();
            row.description = string.Empty;
            row.reporting_seq_no = 0;
            row.result_type = 0;
            row.dashboard = false;
            // InsertAt 0 puts the blank row first, however the copied rows are ordered.
            blankData.Rows.InsertAt(row, 0);
            return blankData;
        }

        public StepResultTypes(ConnectedUser connectedUser) : base(connectedUser)
        {
            using (STSTEPRESULTTYPETableAdapter da = TableAdapters.StepResultTypeTableAdapter)
            {
                _data = da.GetData();
                Refresh();
            }
        }

        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();
                // An empty filter selects every current row, ordered by reporting_seq_no, which
                // fixes the order of Items.
                DataLayer.DLSales.STSTEPRESULTTYPERow[] rows = ((DataLayer.DLSales.STSTEPRESULTTYPERow[]) _data.Select(string.Empty, "reporting_seq_no"));
                foreach (STSTEPRESULTTYPERow row in rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new StepResultType(ConnectedUser, row));
                    }
                }
            }
        }

        public StepResultType FindById(int id)
        {
            // Looks up the key in _data, not in Items, and wraps the row in a new object on each
            // call.
            STSTEPRESULTTYPERow row = _data.FindByresult_type(id);
            if (row != null)
                return new StepResultType(ConnectedUser, row);
            return null;
        }
    }
}
