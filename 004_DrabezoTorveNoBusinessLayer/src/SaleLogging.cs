/*
 * Wraps one sale history row so callers can read its sequence number, sale, owner, value type and
 * old and new values, with null text columns returned as empty. The creator name and timestamp can
 * be written back into the row.
 */
using Drabezo.TorveNo.DataLayer;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SaleLogging : BusinessObject
    {
        private readonly DLSales.STSALEHISTORYRow mRow;

        public int Id => mRow.history_sequence_no;
        public int SaleId => mRow.sale_id;
        public int OwnerId => mRow.owner_id;

        public SaleLogging(ConnectedUser aConnectedUser, DLSales.STSALEHISTORYRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }
        public string ValueType => !mRow.Isvalue_typeNull() ? mRow.value_type : string.Empty;

        public string NewValue => !mRow.Isnew_valueNull() ? mRow.new_value : string.Empty;
        public string OldValue => !mRow.Isold_valueNull() ? mRow.old_value : string.Empty;
        public string CreatedBy
        {
            get => mRow.emp_name;
            set => mRow.emp_name = value;
        }

        public DateTime CreatedOn
        {
            get => mRow.logged_on;
            set => mRow.logged_on = value;
        }

        /// <summary>
        /// Only marks the row deleted in its in-memory table. Saving is left to whoever holds the
        /// table, and the method returns false.
        /// </summary>
        public bool Delete()
        {
            mRow.Delete();
            return false;
        }
    }
}
