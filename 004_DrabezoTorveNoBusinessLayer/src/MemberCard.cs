/*
 * Wraps one row of the member barcode table as a card, saves or deletes it through the table
 * adapter, and logs each change in the member history. Update reads the row state before saving,
 * because the adapter accepts the changes when it saves. WriteHistory is shared with MemberCards
 * and MemberBadges, and it logs its own failures instead of throwing them.
 */
using DL = Drabezo.TorveNo.DataLayer.DLMember;
using DLA = Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using System;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberCard : BusinessObject, IEntity
    {
        private readonly DL.STMEMBERBARCODERow _row;

        /// <summary>
        /// A card row is keyed by member and barcode together, not by one integer, so Id throws.
        /// </summary>
        public int Id => throw new NotSupportedException();

        /// <summary>Indien default constructor gebruikt moet worden. Standaard doorgeven ConnectedUser</summary>
        public MemberCard(ConnectedUser aConnectedUser, DL.STMEMBERBARCODERow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// Description and UID read and write the same barcode column.
        /// </summary>
        public string Description { get { return _row.barcode; } set { _row.barcode = value; } }

        public string UID { get { return _row.barcode; } set { _row.barcode = value; } }

        public int MemberId { get { return _row.member_id; } set { _row.member_id = value; } }

        public DateTime? LastUsed
        {
            get { return _row.Islast_usedNull() ? (DateTime?)null : _row.last_used; }
            // Null is stored as a database null.
            set { if (value == null) _row.Setlast_usedNull(); else _row.last_used = value.Value; }
        }

        public ReturnModel Update(string aEmployee = "")
        {
            // State and original barcode are captured before saving; after the adapter's Update,
            // the row no longer reports them.
            System.Data.DataRowState lState = _row.RowState;
            string lOldBarcode = lState == System.Data.DataRowState.Modified
                ? Convert.ToString(_row["barcode", System.Data.DataRowVersion.Original]) : string.Empty;

            using (DLA.STMEMBERBARCODETableAdapter lAdapter = TableAdapters.MemberBarcodeTableAdapter)
            {
                lAdapter.Update(_row);

                // A new card logs empty to barcode, and a changed barcode logs old to new. Edits
                // that leave the barcode alone, such as last_used only, log nothing.
                if (lState == System.Data.DataRowState.Added)
                    WriteHistory(ConnectedUser, MemberId, aEmployee, string.Empty, UID);
                else if (lState == System.Data.DataRowState.Modified && lOldBarcode != UID)
                    WriteHistory(ConnectedUser, MemberId, aEmployee, lOldBarcode, UID);
            }

            return new ReturnModel();
        }

        public bool Delete(string aEmployee = "")
        {
            using (DLA.STMEMBERBARCODETableAdapter lAdapter = TableAdapters.MemberBarcodeTableAdapter)
            {
                // Deletes by member and barcode straight through the adapter, leaving the
                // in-memory row untouched, and always returns true.
                lAdapter.Delete(MemberId, Description);
                WriteHistory(ConnectedUser, MemberId, aEmployee, Description, string.Empty);
                return true;
            }
        }

        /// <summary>
        /// Logs a change of the member card in the member history. A failed write must never undo the change itself.
        /// </summary>
        internal static void WriteHistory(ConnectedUser aUser, int aMemberId, string aEmployee, string aOld, string aNew)
        {
            try
            {
                // Without an employee name, the current employee's name is used, or empty when
                // there is none.
                string lEmployee = string.IsNullOrWhiteSpace(aEmployee)
                    ? (aUser.CurrentEmployee?.FullName ?? string.Empty) : aEmployee;

                // The owner goes on every entry of the history; without one nothing is logged.
                int lGroupId;
                using (SqlConnection lConnection = aUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "SELECT owner FROM Member.STMEMBER WHERE member_id = @member_id", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);

                    object lResult = lCommand.ExecuteScalar();
                    if (lResult == null || lResult == DBNull.Value) return;
                    lGroupId = Convert.ToInt32(lResult);
                }

                using (DLA.STMEMBERHISTORYTableAdapter lAdapter = aUser.TableAdapters.MemberHistoryTableAdapter)
                {
                    // Texts are cut to 50, 20 and 100 characters; the category is the translated
                    // card label in the user's culture.
                    lAdapter.InsertLog(aMemberId, Truncate(lEmployee, 50),
                        Truncate(aUser.LanguageResources.Translate("lblMemberCard", aUser.CultureId), 20),
                        Truncate(aOld ?? string.Empty, 100), Truncate(aNew ?? string.Empty, 100),
                        lGroupId, aUser.Now);
                }
            }
            catch (Exception ex)
            {
                aUser.InsertLoggingError(ex);
            }
        }
    }
}
