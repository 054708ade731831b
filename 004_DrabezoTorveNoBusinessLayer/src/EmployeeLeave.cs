/*
 * Read-only view over one leave-allowance row: each property reads the wrapped row on every
 * access, so it reflects later edits to that row, and nothing here writes back to the database.
 */
using System;
using DLEmployee = Drabezo.TorveNo.DataLayer.DLEmployee;

namespace Drabezo.TorveNo.BusinessLayer
{
    // One row per employee per year: the contracted leave allowance.
    public class EmployeeLeave
    {
        private readonly DLEmployee.STEMPLEAVERow mRow;

        public int Id { get { return mRow.leave_id; } }
        public int EmployeeId { get { return mRow.emp_id; } }
        public int ClubOwnerId { get { return mRow.owner_id; } }
        public int Year { get { return mRow.leave_year; } }
        public decimal Allowance { get { return mRow.allowance; } }
        public int CreatedByEmpId { get { return mRow.created_by; } }
        public System.DateTime CreatedOn { get { return mRow.created_on; } }

        public EmployeeLeave(DLEmployee.STEMPLEAVERow aRow)
        {
            mRow = aRow;
        }
    }
}
