/*
 * Queries and changes suspension rows in Member.STMEMBERSUSPEND through Dapper on the supplied
 * connection. Rows are updated and deleted by suspend_sequence, counted by type or by member and
 * date, and the highest sequence per member can be read. Scalar results come back as nullable or
 * boxed values, with null standing for a missing or NULL scalar.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberSuspensions
    {
        #region Members
        #endregion

        #region Methods

        public static int? CountBySuspendType(SqlConnection aConnection, int? suspend_type)
        {
            // COUNT(*) yields one row even when no suspension has the type, so a miss gives 0
            // rather than null.
            string SqlCmd = "SELECT COUNT(*) FROM Member.STMEMBERSUSPEND where suspend_type = @suspend_type";
            AdapterParameters parms = new();
            parms.Add("@suspend_type", SqlDbType.Int, 4, suspend_type);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            if (result != null && result != DBNull.Value)
            {
                return (int?)result;
            }
            else
            {
                return default(int?);
            }
        }

        public static int DeleteBySuspendSequence(SqlConnection aConnection, int suspend_sequence)
        {
            // Removes only the suspension row; pay rows written by
            // DLMemberSuspensionLines.InsertPay with the same suspend_sequence are left alone by
            // this statement.
            string SqlCmd = "DELETE FROM Member.STMEMBERSUSPEND WHERE (suspend_sequence = @suspend_sequence ) ";
            AdapterParameters parms = new();
            parms.Add("@suspend_sequence", SqlDbType.Int, 4, suspend_sequence);
            return aConnection.Execute(SqlCmd, parms);
        }

        public static object? IsSuspendedAtDate(SqlConnection aConnection, DateTime date, int member_id)
        {
            // Both bounds are inclusive, so a suspension from 1 to 31 March matches a date of 31
            // March at midnight but not 1 April. The comparison uses full datetime values, so 31
            // March 10:00 matches only if suspend_to holds a time at or after that.
            string SqlCmd = "SELECT        COUNT(*) AS Expr1\r\n" +
                         "FROM            Member.STMEMBERSUSPEND\r\n" +
                         "WHERE        (suspend_from <= @date) AND (suspend_to >= @date) AND (member_id = @member_id)";
            AdapterParameters parms = new();
            parms.Add("@date", SqlDbType.DateTime, 8, date)
                .Add("@member_id", SqlDbType.Int, 4, member_id);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            if (result != null && result != DBNull.Value)
            {
                // The count is returned boxed, not as a bool, so callers must unbox it as an int
                // and test for a value above 0. Overlapping suspensions give counts above 1.
                return result;
            }
            else
            {
                return null;
            }
        }

        public static int? SelectLastSequence(SqlConnection aConnection, int member_id)
        {
            // MAX over no rows gives NULL, so a member without suspensions yields null rather than
            // 0.
            string SqlCmd = "SELECT max(suspend_sequence) FROM Member.STMEMBERSUSPEND where member_id = @member_id";
            AdapterParameters parms = new();
            parms.Add("@member_id", SqlDbType.Int, 4, member_id);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            if (result != null && result != DBNull.Value)
            {
                return (int?)result;
            }
            else
            {
                return default(int?);
            }
        }

        public static int UpdateSuspend(SqlConnection aConnection, DateTime suspend_from, DateTime suspend_to, string suspend_note, int suspend_sequence)
        {
            // Only the three listed columns of the row with this suspend_sequence change;
            // suspend_note is sent as NVarChar of size 255.
            string SqlCmd = "UPDATE [Member].[STMEMBERSUSPEND]\r\n" +
                         " SET  suspend_from = @suspend_from, suspend_to = @suspend_to, suspend_note = @suspend_note\r\n" +
                         " WHERE  suspend_sequence = @suspend_sequence";
            AdapterParameters parms = new();
            parms.Add("@suspend_from", SqlDbType.DateTime, 8, suspend_from)
                .Add("@suspend_to", SqlDbType.DateTime, 8, suspend_to)
                .Add("@suspend_note", SqlDbType.NVarChar, 255, suspend_note)
                .Add("@suspend_sequence", SqlDbType.Int, 4, suspend_sequence);
            return aConnection.Execute(SqlCmd, parms);
        }

        #endregion
    }
}
