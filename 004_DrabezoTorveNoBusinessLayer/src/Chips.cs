using System;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    ///     Business object for the club's access-control chips (ST_CHIP).
    ///     Handles mifare-id &lt;-&gt; sequence-no translation.
    /// </summary>
    public class Chips : BusinessObject
    {
        public Chips(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        ///     Look up the chip sequence number for a mifare id. Returns null when
        ///     the id is empty or no chip is registered for it.
        /// </summary>
        public int? SequenceNoByMifare(string aMifare)
        {
            // Input is trimmed, so " ABC " and "ABC" find the same chip, and null or blank input
            // returns null without a database call.
            aMifare = (aMifare ?? string.Empty).Trim();
            if (aMifare.Length == 0)
                return null;

            using (var conn = ConnectedUser.GetConnection())
            {
                return DLChips.GetSequenceNoByMifareId(conn, aMifare);
            }
        }

        /// <summary>
        ///     Reverse lookup.
        /// </summary>
        public string MifareBySequenceNo(int aSequenceNo)
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                return DLChips.GetMifareBySeqNo(conn, aSequenceNo);
            }
        }

        /// <summary>
        ///     Look up sequence_no or auto-register a new chip row and return
        ///     the (possibly newly assigned) sequence_no.
        /// </summary>
        public int GetOrRegister(string aMifare)
        {
            // Trimmed the same way as in the lookup, so the stored value matches what
            // SequenceNoByMifare searches for. Blank input is not refused here and gets registered
            // as an empty id.
            aMifare = (aMifare ?? string.Empty).Trim();

            var existing = SequenceNoByMifare(aMifare);
            if (existing.HasValue)
                return existing.Value;

            using (var da = TableAdapters.ChipTableAdapter)
            {
                int newSeqNo;
                using (var conn = ConnectedUser.GetConnection())
                {
                    // The next number is the current maximum plus one, and 1 when there are no
                    // chips yet. The read and the insert that follows are separate steps, so two
                    // callers at once can get the same number.
                    newSeqNo = (DLChips.SelectMaxSequenceNo(conn) ?? 0) + 1;
                }

                var dt = new STCHIPDataTable();
                var row = dt.NewSTCHIPRow();
                row.mifare_id   = aMifare;
                row.sequence_no = newSeqNo;
                dt.Rows.Add(row);
                da.Update(dt);

                return newSeqNo;
            }
        }
    }
}
