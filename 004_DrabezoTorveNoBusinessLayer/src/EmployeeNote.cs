/*
 * Read-only wrapper over one note row, giving the note's employee, club owner, author, text, popup
 * flag and creation time; each property reads the row on every access, and nothing writes back.
 */
using System;
using DLEmployee = Drabezo.TorveNo.DataLayer.DLEmployee;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Note about an employee, optionally shown as a popup.
    public class EmployeeNote
    {
        private readonly DLEmployee.STEMPNOTERow mRow;

        public int Id { get { return mRow.note_id; } }
        public int EmployeeId { get { return mRow.emp_id; } }
        public int ClubOwnerId { get { return mRow.owner_id; } }
        public int AuthorEmpId { get { return mRow.author_id; } }
        public string Body { get { return mRow.body; } }
        public bool IsPopup { get { return mRow.is_popup; } }
        public DateTime CreatedOn { get { return mRow.created_on; } }

        public EmployeeNote(DLEmployee.STEMPNOTERow aRow)
        {
            mRow = aRow;
        }
    }
}
