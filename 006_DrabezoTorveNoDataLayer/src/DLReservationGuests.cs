/*
 * Looks up a reservation by its guest key in Member.STMEMBERSET and reads or appends guest lines
 * in Member.STMEMBERSETGUEST. The set_sequence_no returned by GetReservationIdByKey is the key
 * that GetGuests and AddGuest take, so a caller resolves the guest key first and then lists or
 * adds guests. AddGuest takes line_no from the caller, which leaves choosing the next number to
 * it, for instance from the last line GetGuests returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper reads/writes on Member.STMEMBERSETGUEST (reservation guests) and the reservation lookup
    /// by guest key. Static members only.
    /// </summary>
    public static class DLReservationGuests
    {
        private const string GetReservationIdByKeySql =
            "SELECT TOP 1 set_sequence_no FROM Member.STMEMBERSET WHERE guest_key = @guest_key";

        /// <summary>
        /// Ordered by line_no, so the last element carries the highest line number.
        /// </summary>
        private const string GetGuestsSql =
            "SELECT line_no, member_id FROM Member.STMEMBERSETGUEST WHERE set_sequence_no = @set_sequence_no ORDER BY line_no";

        private const string AddGuestSql =
            "INSERT INTO Member.STMEMBERSETGUEST (set_sequence_no, line_no, member_id, created_on) VALUES (@set_sequence_no, @line_no, @member_id, @created_on)";

        /// <summary>Read shape for one reservation guest line.</summary>
        public sealed class GuestRow
        {
            public int line_no { get; set; }

            public int member_id { get; set; }
        }

        public static int? GetReservationIdByKey(SqlConnection aConnection, Guid guest_key)
        {
            // ExecuteScalar yields null when no reservation has the key, and that becomes a null
            // result.
            object lValue = aConnection.ExecuteScalar(
                GetReservationIdByKeySql,
                new AdapterParameters().Add("@guest_key", SqlDbType.UniqueIdentifier, 16, guest_key),
                commandType: CommandType.Text);
            if (lValue == null || lValue is DBNull)
            {
                return null;
            }
            // Unboxing needs the column to arrive as int; any other type throws
            // InvalidCastException.
            return (int)lValue;
        }

        public static List<GuestRow> GetGuests(SqlConnection aConnection, int set_sequence_no)
        {
            // An unknown set_sequence_no gives an empty list, not null.
            return aConnection.Query<GuestRow>(
                GetGuestsSql,
                new AdapterParameters().Add("@set_sequence_no", SqlDbType.Int, 4, set_sequence_no),
                commandType: CommandType.Text).ToList();
        }

        public static void AddGuest(SqlConnection aConnection, int set_sequence_no, int line_no, int member_id, DateTime created_on)
        {
            // Returns nothing, so the caller cannot see how many rows were added.
            aConnection.Execute(
                AddGuestSql,
                new AdapterParameters()
                    .Add("@set_sequence_no", SqlDbType.Int, 4, set_sequence_no)
                    .Add("@line_no", SqlDbType.Int, 4, line_no)
                    .Add("@member_id", SqlDbType.Int, 4, member_id)
                    .Add("@created_on", SqlDbType.DateTime, 8, created_on),
                commandType: CommandType.Text);
        }
    }
}
