/*
 * Wraps one typed STSTEPINFO row, exposing its step link, mandatory flag and config type, and
 * writes the row back or deletes it through the step info table adapter.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class StepInfo : BusinessObject, IEntity
    {
        private readonly STSTEPINFORow mRow;

        public int Id { get { return mRow.info_id; } }
        public int StepId { get { return mRow.step_id; } }
        public bool Mandatory { get { return mRow.mandatory; } }
        public ConfigItemType ResultConfigType { get { return (ConfigItemType) mRow.config_type; } }

        public StepInfo(ConnectedUser aConnectedUser, STSTEPINFORow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public string Description { get { return string.Empty; } set {} }

        public ReturnModel Update(string aEmployee = "")
        {
            using (STSTEPINFOTableAdapter tableAdapter = TableAdapters.StepInfoTableAdapter)
            {
                tableAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        /// <summary>
        /// Removes the record by Id directly in the database but leaves the wrapped row in its
        /// current state, so a StepInfos collection built from the same table still lists it.
        /// </summary>
        public bool Delete(string aEmployee = "")
        {
            using (STSTEPINFOTableAdapter tableAdapter = TableAdapters.StepInfoTableAdapter)
            {
                tableAdapter.Delete(Id);
                return true;
            }
        }
    }
}
