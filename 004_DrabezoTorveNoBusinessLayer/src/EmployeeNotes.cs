/*
 * Caches one employee's notes in a typed table and works on that cache. The constructor loads it
 * through Refresh, and GetNotes and GetPopupNotes read only from it. Add and SetPopup change
 * cached rows and push each row through the table adapter. DeleteNote deletes in the database and
 * then reloads the cache.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeNotes : BusinessObject
    {
        private readonly int mEmpId;

        /// <summary>
        /// Reads never reach the database until Refresh runs again.
        /// </summary>
        private DLEmployee.STEMPNOTEDataTable _data;

        public EmployeeNotes(ConnectedUser aConnectedUser, int aEmpId)
        {
            ConnectedUser = aConnectedUser;
            mEmpId = aEmpId;
            Refresh();
        }

        public void Refresh()
        {
            _data = new DLEmployee.STEMPNOTEDataTable();
            using (var ta = TableAdapters.EmployeeNoteTableAdapter)
            {
                ta.FillByEmp(_data, mEmpId);
            }
        }

        public List<EmployeeNote> GetNotes()
        {
            var lResult = new List<EmployeeNote>();
            foreach (DLEmployee.STEMPNOTERow lRow in _data.Rows)
            {
                // Deleted rows are skipped because reading field values of a deleted DataRow
                // throws.
                if (lRow.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                lResult.Add(new EmployeeNote(lRow));
            }
            return lResult;
        }

        public List<EmployeeNote> GetPopupNotes()
        {
            return GetNotes().Where(n => n.IsPopup).ToList();
        }

        public int Add(string aBody, bool aIsPopup, int aAuthorEmpId, int aOwnerId)
        {
            var lRow = _data.NewSTEMPNOTERow();
            lRow.owner_id = aOwnerId;
            lRow.emp_id = mEmpId;
            lRow.author_id = aAuthorEmpId;
            // A null body is stored as an empty string.
            lRow.body = aBody ?? string.Empty;
            lRow.is_popup = aIsPopup;
            lRow.created_on = ConnectedUser.Now;
            _data.AddSTEMPNOTERow(lRow);
            using (var ta = TableAdapters.EmployeeNoteTableAdapter)
            {
                ta.Update(lRow);
            }
            // The id is read from the row after Update, so it holds whatever key the adapter wrote
            // back.
            return lRow.note_id;
        }

        public void SetPopup(int aNoteId, bool aIsPopup)
        {
            // Searches only the cached rows, so an unknown id, or one added elsewhere since the
            // last Refresh, is silently ignored.
            var lRow = _data.FindBynote_id(aNoteId);
            if (lRow == null)
            {
                return;
            }
            lRow.is_popup = aIsPopup;
            using (var ta = TableAdapters.EmployeeNoteTableAdapter)
            {
                ta.Update(lRow);
            }
        }

        public void DeleteNote(int aNoteId)
        {
            using (var lConn = ConnectedUser.GetConnection())
            {
                DLEmployeeNotes.DeleteNote(lConn, aNoteId);
            }
            // The delete bypasses the cached table, so without this reload GetNotes would still
            // return the deleted note.
            Refresh();
        }
    }
}
