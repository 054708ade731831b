/*
 * Holds a member's barcode rows in a typed DataTable and mirrors the rows not marked deleted as
 * MemberCard items, so edits through a card change the row the table saves. Refresh and the data
 * constructor fill the table and rebuild the items; AddNew and Delete change the table and keep
 * the items in step. Update saves all staged changes at once, then writes one history entry for
 * each added, removed or renamed barcode. FindBarcodeOwner queries the database directly,
 * independent of the loaded rows.
 */
using DL = Drabezo.TorveNo.DataLayer.DLMember;
using DLA = Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using DLE = Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;
using System;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberCards : BaseEnumerable<MemberCard>
    {
        private DL.STMEMBERBARCODEDataTable _data;
        private readonly int _memberId;

        /// <summary>
        /// Setting it replaces the table without rebuilding Items.
        /// </summary>
        public DL.STMEMBERBARCODEDataTable GetData
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// GetChanges returns null when nothing is pending, hence the null check before counting.
        /// </summary>
        public bool IsChanged { get { return _data.GetChanges() != null && _data.GetChanges().Rows.Count > 0; } }

        public MemberCards(ConnectedUser aConnectedUser, int aMemberId) : base(aConnectedUser)
        {
            _memberId = aMemberId;
            // Loads this member's rows from the database at once.
            Refresh();
        }

        /// <summary>
        /// Constructor voor dat geval als je een reeds bestaande data wilt gebruiken.
        /// </summary>
        public MemberCards(ConnectedUser aConnectedUser, int aMemberId, DL.STMEMBERBARCODEDataTable aData) : base(aConnectedUser)
        {
            _memberId = aMemberId;
            _data = aData;
            // Builds the items from the given table without reading the database.
            ReList();
        }

        public void Refresh()
        {
            using (DLA.STMEMBERBARCODETableAdapter lAdapter = TableAdapters.MemberBarcodeTableAdapter)
            {
                // Replaces the table, so staged changes not yet saved are dropped.
                _data = lAdapter.GetDataByMemberId(_memberId);
                ReList();
            }
        }

        public void Update(string aEmployee = "")
        {
            // Changes must be captured before the adapter saves them — afterwards they are gone.
            System.Collections.Generic.List<(int MemberId, string Description, string NewBarcode)> lChanges =
                new System.Collections.Generic.List<(int, string, string)>();
            foreach (DL.STMEMBERBARCODERow lRow in _data.Rows)
            {
                switch (lRow.RowState)
                {
                    case System.Data.DataRowState.Added:
                        lChanges.Add((lRow.member_id, string.Empty, lRow.barcode));
                        break;
                    case System.Data.DataRowState.Deleted:
                        // A deleted row throws on current values, so its key is read from the
                        // Original version.
                        lChanges.Add((Convert.ToInt32(lRow["member_id", System.Data.DataRowVersion.Original]),
                            Convert.ToString(lRow["barcode", System.Data.DataRowVersion.Original]), string.Empty));
                        break;
                    case System.Data.DataRowState.Modified:
                        string lOldBarcode = Convert.ToString(lRow["barcode", System.Data.DataRowVersion.Original]);
                        // A modified row with the same barcode, such as a last_used change, gets
                        // no history entry.
                        if (lOldBarcode != lRow.barcode)
                            lChanges.Add((lRow.member_id, lOldBarcode, lRow.barcode));
                        break;
                }
            }

            using (DLA.STMEMBERBARCODETableAdapter lAdapter = TableAdapters.MemberBarcodeTableAdapter)
            {
                lAdapter.Update(_data);

                // History is written only after the save returns, so a failed save logs nothing.
                foreach ((int, string, string) lChange in lChanges)
                    MemberCard.WriteHistory(ConnectedUser, lChange.Item1, aEmployee, lChange.Item2, lChange.Item3);
            }
        }

        private void ReList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DL.STMEMBERBARCODERow lRow in _data.Rows)
                {
                    // Deleted rows stay in the table until Update but are left out of Items.
                    if( lRow.RowState != System.Data.DataRowState.Deleted )
                        Items.Add(new MemberCard(ConnectedUser, lRow));
                }
            }
        }

        public bool Contains(int memberId, string uid)
        {
            // Looks up the table's primary key, member and barcode.
            return _data.FindBymember_idbarcode(memberId, uid) != null;
        }

        /// <summary>
        /// Finds who already carries this barcode, whether as a card (STMEMBERBARCODE), as an employee's
        /// barcode or as the member's primary card (STMEMBER.barcode).
        /// </summary>
        /// <param name="aEmployee">True when the owner is an employee.</param>
        public int? FindBarcodeOwner(string aBarcode, out bool aEmployee)
        {
            aEmployee = false;
            if (string.IsNullOrWhiteSpace(aBarcode)) return null;

            using (DLA.STMEMBERBARCODETableAdapter lAdapter = TableAdapters.MemberBarcodeTableAdapter)
            {
                int? lOtherId = lAdapter.GetMemberIdByBarcode(aBarcode);
                // This member's own card rows do not count as taken; the search then goes on to
                // employees and member barcodes.
                if (lOtherId.HasValue && lOtherId.Value != _memberId) return lOtherId;
            }

            using (DLE.STEMPTableAdapter lAdapter = TableAdapters.EmployeeTableAdapter)
            {
                int? lEmpId = (int?)lAdapter.GetEmpIdByBarcode(aBarcode);
                if (lEmpId.HasValue)
                {
                    // A match here means the returned id is an employee id, not a member id.
                    aEmployee = true;
                    return lEmpId;
                }
            }

            // Not filtered by _memberId, so this lookup can return this member's own id.
            using (DLA.STMEMBERTableAdapter lAdapter = TableAdapters.MemberTableAdapter)
                return lAdapter.GetMemberIdByBarcode(aBarcode);
        }

        public MemberCard FindById(string uid)
        {
            lock (Lock)
            {
                // Exact, case-sensitive match on the barcode.
                return Items.FirstOrDefault(x => x.Description == uid);
            }
        }

        public MemberCard AddNew(int memberId, string uid)
        {
            DL.STMEMBERBARCODERow row = _data.NewSTMEMBERBARCODERow();
            row.member_id = memberId;
            row.barcode = uid;
            // Every card added here gets type 1.
            row.type = 1;

            // Staged only; nothing reaches the database until Update.
            _data.Rows.Add(row);

            var card = new MemberCard(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(card);
            }
            return card;
        }

        public bool Delete(int memberId, string uid)
        {
            var data = _data.FindBymember_idbarcode(memberId, uid);

            if (data == null) return false;

            // Marks the row deleted for the next Update; ReList then drops its card from Items.
            data.Delete();
            ReList();

            return true;
        }
    }
}
