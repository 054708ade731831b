/*
 * Loads the day rows of one member scheme into a typed DataTable and wraps each non-deleted row in
 * a MemberSchemeDay whose properties read and write that row directly. The collection's Add,
 * Delete and DeleteAll change the database first, then bring the in-memory table in line, then
 * rebuild the item list from it. Contains and GetMemberSchemeDayByProgramAndSchemeId read the item
 * list under the shared Lock, and so does BuildItems while it rebuilds it. Saving edits made
 * through a MemberSchemeDay needs an explicit call to its Update.
 */
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;



namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents one day row in a member scheme (STMEMBERSCHEMEDAY).
    /// </summary>
    public class MemberSchemeDay : BusinessObject
    {
        readonly int mId;
        /// <summary>
        /// This is the same row object held in the collection's table, so the setters below change
        /// that table's data in memory until Update writes it.
        /// </summary>
        readonly DLFitness.STMEMBERSCHEMEDAYRow mRow;

        /// <summary>
        /// The row must not be in the Deleted state, because reading its columns here would throw;
        /// BuildItems skips such rows for this reason.
        /// </summary>
        public MemberSchemeDay(ConnectedUser aConnectedUser, DLFitness.STMEMBERSCHEMEDAYRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this.mRow = aRow;
            this.mId = mRow.memberscheme_id;
        }

        public int MemberSchemeId
        {
            get { return mRow.memberscheme_id; }
            set { mRow.memberscheme_id = value; }
        }

        public int ProgramSequenceNo
        {
            get { return mRow.program_sequence_no; }
            set { mRow.program_sequence_no = value; }
        }

        public string Description
        {
            get { return mRow.description; }
            set { mRow.description = value; }
        }


        /// <summary>
        /// Sends only this row's pending changes to the database through the adapter; the adapter
        /// is disposed once the call ends.
        /// </summary>
        public void Update()
        {
            using (STMEMBERSCHEMEDAYTableAdapter lDaySchemeTableAdapter = this.TableAdapters.MemberSchemeDayTableAdapter)
            {
                lDaySchemeTableAdapter.Update(mRow);
            }
        }
    }

    /// <summary>
    /// Collection of MemberSchemeDay (STMEMBERSCHEMEDAY), for a given member scheme.
    /// </summary>
    public class MemberSchemeDays : BaseEnumerable<MemberSchemeDay>
    {
        readonly DLFitness.STMEMBERSCHEMEDAYDataTable _data;

        readonly int _memberSchemeId;
        public int MemberSchemeId { get { return _memberSchemeId; } }

        public DLFitness.STMEMBERSCHEMEDAYDataTable GetData() => _data;

        public MemberSchemeDays(ConnectedUser aConnectedUser, int aMemberSchemeId)
            : base(aConnectedUser)
        {
            _memberSchemeId = aMemberSchemeId;
            _data = new DLFitness.STMEMBERSCHEMEDAYDataTable();
            using (STMEMBERSCHEMEDAYTableAdapter lAdapter = this.TableAdapters.MemberSchemeDayTableAdapter)
            {
                lAdapter.FillByMemberSchemeId(_data, aMemberSchemeId);
                BuildItems();
            }
        }

        /// <summary>
        /// Runs after every change to _data so that the items match the table's live rows.
        /// </summary>
        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLFitness.STMEMBERSCHEMEDAYRow r in _data.Rows)
                {
                    // Deleted rows are skipped because the MemberSchemeDay constructor reads the
                    // row's columns.
                    if (r.RowState == System.Data.DataRowState.Deleted) continue;
                    Items.Add(new MemberSchemeDay(ConnectedUser, r));
                }
            }
        }

        /// <summary>
        /// A null or empty program name is stored as a single space. After the insert, the table is
        /// filled again from the database so the new row appears in _data before the items are
        /// rebuilt.
        /// </summary>
        public void Add(int aProgramSequenceNo, string aProgramName)
        {
            using (STMEMBERSCHEMEDAYTableAdapter lAdapter = this.TableAdapters.MemberSchemeDayTableAdapter)
            {
                lAdapter.Insert(_memberSchemeId, aProgramSequenceNo, string.IsNullOrEmpty(aProgramName) ? " " : aProgramName);
                lAdapter.FillByMemberSchemeId(_data, _memberSchemeId);
                BuildItems();
            }
        }

        public void Delete(int aProgramId)
        {
            // If no day with this sequence number exists for the scheme, nothing is sent to the
            // database; for example, with days 1 and 2, Delete(3) returns at once.
            if (!Contains(aProgramId)) return;
            using (STMEMBERSCHEMEDAYTableAdapter lAdapter = this.TableAdapters.MemberSchemeDayTableAdapter)
            {
                lAdapter.Delete(_memberSchemeId, aProgramId);
                DLFitness.STMEMBERSCHEMEDAYRow lRow = _data.FirstOrDefault(x => x.program_sequence_no == aProgramId);
                if (lRow != null)
                    lRow.Delete();
                lRow?.AcceptChanges();
                BuildItems();
            }
        }

        /// <summary>Delete all day rows for this member scheme.</summary>
        public void DeleteAll()
        {
            using (var lCon = this.ConnectedUser.GetConnection())
            {
                DLMemberSchemeDays.DeleteByMemberSchemeId(lCon, _memberSchemeId);
            }
            // The database rows are already gone, so the table is cleared and its changes accepted
            // to leave it empty with nothing pending.
            _data.Clear();
            _data.AcceptChanges();
            BuildItems();
        }

        public bool Contains(int aProgramId)
        {
            lock (Lock)
            {
                return Items.Any(x => x.MemberSchemeId == _memberSchemeId && x.ProgramSequenceNo == aProgramId);
            }
        }

        public MemberSchemeDay GetMemberSchemeDayByProgramAndSchemeId(int aProgramId)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.MemberSchemeId == _memberSchemeId && x.ProgramSequenceNo == aProgramId);
            }
        }
    }
}
