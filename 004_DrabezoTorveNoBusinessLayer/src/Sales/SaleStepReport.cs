/*
 * Read-write view over one row of the sales-step report: creation date, step name, planned and
 * finished dates, employee names, result and cancelled flag. NULL dates read as null, and
 * assigning null sets NULL. NULL strings read as an empty string. Only the explicit Set...Null
 * methods make a string column NULL again.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Drabezo.TorveNo.BusinessLayer.Sales;
using System;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SaleStepReport : BusinessObject
    {
        private readonly DLSales.STSALESTEPREPORTRow mRow;

        /// <summary>
        /// Both Id and saleId return sale_id, so all report rows of one sale share the same Id.
        /// </summary>
        public int Id => mRow.sale_id;
        public int saleId => mRow.sale_id;

        public SaleStepReport(ConnectedUser aConnectedUser, DLSales.STSALESTEPREPORTRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }
        public DateTime CreatedOn { get => mRow.created_on; set => mRow.created_on = value; }
        public string Step { get => mRow._step; set => mRow._step = value; }
        /// <summary>
        /// Assigning null routes to SetFinishDateNull; any other value is written as given.
        /// </summary>
        public DateTime? FinishedDate
        {
            get
            {
                if (!mRow.Isfinished_dateNull()) return mRow.finished_date;
                return null;
            }
            set
            {
                if (value != null)
                {
                    mRow.finished_date = (DateTime)value;
                }
                else
                {
                    SetFinishDateNull();
                }
            }
        }
        public void SetFinishDateNull()
        {
            mRow.Setfinished_dateNull();
        }
        /// <summary>
        /// A NULL name reads as an empty string, but assigning an empty string stores it as such
        /// rather than NULL; use SetFinishByEmpNull for NULL.
        /// </summary>
        public string FinishByEmp { get => mRow.Isfinished_by_empNull() ? "" : mRow.finished_by_emp; set => mRow.finished_by_emp = value; }
        public void SetFinishByEmpNull()
        {
            mRow.Setfinished_by_empNull();
        }
        /// <summary>
        /// Same mapping as FinishedDate: a NULL column reads as null, and assigning null calls
        /// SetPlannnedDateNull.
        /// </summary>
        public DateTime? PlannedDate
        {
            get
            {
                if (!mRow.Isplanned_dateNull()) return mRow.planned_date;
                return null;
            }
            set
            {
                if (value != null)
                {
                    mRow.planned_date = (DateTime)value;
                }
                else
                {
                    SetPlannnedDateNull();
                }
            }
        }
        public void SetPlannnedDateNull()
        {
            mRow.Setplanned_dateNull();
        }
        /// <summary>
        /// NULL reads as an empty string; SetPlannnedForEmployeeNull is the only way shown here to
        /// clear the column to NULL.
        /// </summary>
        public string PlannedForEmployee { get => mRow.Isplanned_for_empNull() ? "" : mRow.planned_for_emp; set => mRow.planned_for_emp = value; }
        public void SetPlannnedForEmployeeNull()
        {
            mRow.Setplanned_for_empNull();
        }
        /// <summary>
        /// NULL reads as an empty string; use SetResultNull to store NULL.
        /// </summary>
        public string Result { get => mRow.IsresultNull() ? "" : mRow.result; set => mRow.result = value; }
        public void SetResultNull()
        {
            mRow.SetresultNull();
        }
        /// <summary>
        /// Maps the cancelled column directly; it is never NULL-checked here.
        /// </summary>
        public bool HasCancelled { get => mRow.cancelled; set => mRow.cancelled = value; }
    }

}
