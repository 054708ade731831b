/*
 * Records and reads field-level change history for one employee. EmployeeChangeLogEntry exposes a
 * log row read-only and shows null old or new values as empty strings. EmployeeChangeLog loads the
 * employee's rows on construction and returns them as entries in table order, with an optional
 * cap. Log appends and saves a new row only when the value actually changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeChangeLogEntry
    {
        private readonly DLEmployee.STEMPCHANGELOGRow mRow;

        public int Id { get { return mRow.log_id; } }
        public int EmployeeId { get { return mRow.emp_id; } }
        public int ClubOwnerId { get { return mRow.owner_id; } }
        public string FieldKey { get { return mRow.field_key; } }
        /// <summary>
        /// A stored null reads as an empty string, so callers cannot tell null from empty here.
        /// </summary>
        public string OldValue { get { return mRow.Isold_valueNull() ? string.Empty : mRow.old_value; } }
        public string NewValue { get { return mRow.Isnew_valueNull() ? string.Empty : mRow.new_value; } }
        public int ChangedByEmpId { get { return mRow.changed_by; } }
        public DateTime ChangedOn { get { return mRow.changed_on; } }

        public EmployeeChangeLogEntry(DLEmployee.STEMPCHANGELOGRow aRow)
        {
            mRow = aRow;
        }
    }

    public class EmployeeChangeLog : BusinessObject
    {
        private readonly int mEmpId;
        private DLEmployee.STEMPCHANGELOGDataTable _data;

        public EmployeeChangeLog(ConnectedUser aConnectedUser, int aEmpId)
        {
            ConnectedUser = aConnectedUser;
            mEmpId = aEmpId;
            Refresh();
        }

        public void Refresh()
        {
            _data = new DLEmployee.STEMPCHANGELOGDataTable();
            using (DLEmployeeTableAdapters.STEMPCHANGELOGTableAdapter vAdapter = TableAdapters.EmployeeChangeLogTableAdapter)
            {
                vAdapter.FillByEmp(_data, mEmpId);
            }
        }

        /// <summary>
        /// When aMax is zero or negative there is no limit; with aMax 5 the loop stops after the
        /// fifth entry.
        /// </summary>
        public List<EmployeeChangeLogEntry> GetEntries(int aMax = 0)
        {
            var vResult = new List<EmployeeChangeLogEntry>();
            foreach (DLEmployee.STEMPCHANGELOGRow vRow in _data.Rows)
            {
                if (vRow.RowState == DataRowState.Deleted)
                    continue;
                vResult.Add(new EmployeeChangeLogEntry(vRow));
                if ((aMax > 0) && (vResult.Count >= aMax))
                    break;
            }
            return vResult;
        }

        public void Log(string aFieldKey, string aOldValue, string aNewValue, int aChangedByEmpId, int aOwnerId)
        {
            // Null and empty count as equal, so null to "" writes nothing. The comparison is
            // ordinal, so "abc" to "ABC" is logged.
            if (string.Equals(aOldValue ?? string.Empty, aNewValue ?? string.Empty, StringComparison.Ordinal))
                return;
            DLEmployee.STEMPCHANGELOGRow vRow = _data.NewSTEMPCHANGELOGRow();
            vRow.owner_id = aOwnerId;
            vRow.emp_id = mEmpId;
            vRow.field_key = aFieldKey;
            // A null value is stored as a database null, while an empty string is stored as empty.
            if (aOldValue == null)
                vRow.Setold_valueNull();
            else
                vRow.old_value = aOldValue.Length > 255 ? aOldValue.Substring(0, 255) : aOldValue;
            if (aNewValue == null)
                vRow.Setnew_valueNull();
            else
                vRow.new_value = aNewValue.Length > 255 ? aNewValue.Substring(0, 255) : aNewValue;
            vRow.changed_by = aChangedByEmpId;
            vRow.changed_on = ConnectedUser.Now;
            // Adding the row to _data lets GetEntries return it without a Refresh.
            _data.AddSTEMPCHANGELOGRow(vRow);
            using (DLEmployeeTableAdapters.STEMPCHANGELOGTableAdapter vAdapter = TableAdapters.EmployeeChangeLogTableAdapter)
            {
                vAdapter.Update(vRow);
            }
        }
    }
}
