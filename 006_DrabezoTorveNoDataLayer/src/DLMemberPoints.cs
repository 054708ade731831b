/*
 * Writes and removes point history rows in Member.STMEMBERPOINTS, one row per change to a member's
 * points. Inserts store the before, after and change values exactly as passed. Deletes work either
 * on one row by points_sequence_id or on a member's whole history.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberPoints
    {
        #region SQL Statements

        private const string DeleteByMemberIdSql =
@"DELETE FROM [Member].[STMEMBERPOINTS] WHERE member_id = @member_id";

        private const string InsertPointsSql =
@"INSERT INTO Member.STMEMBERPOINTS
                         (member_id, before_points, after_points, change_points, points_type, note, created_on, created_by)
VALUES        (@member_id,@before_points,@after_points,@change_points,@points_type,@note,@now,@created_by)";

        private const string DeletePointsSql =
@"DELETE FROM [Member].[STMEMBERPOINTS] WHERE  points_sequence_id = @points_sequence_id";

        #endregion

        #region Delete Method

        /// <summary>
        /// Removes every points row of the member and returns how many were deleted, 0 when the
        /// member had none.
        /// </summary>
        public static int DeleteByMemberId(
                    SqlConnection aConnection,
                    Int32 member_id)
        {
            return aConnection.Execute(DeleteByMemberIdSql, new AdapterParameters()
                        .Add("@member_id", SqlDbType.Int, 4, member_id));
        }

        /// <summary>
        /// No check ties the three point values together: for before 100 and change 20 the caller
        /// must pass after 120 itself, since the figures are stored as given. The now argument
        /// fills created_on.
        /// </summary>
        public static int InsertPoints(
                    SqlConnection aConnection,
                    Int32 member_id,
                    Int32 before_points,
                    Int32 after_points,
                    Int32 change_points,
                    Int32 points_type,
                    String note,
                    Nullable<DateTime> now,
                    String created_by)
        {
            return aConnection.Execute(InsertPointsSql, new AdapterParameters()
                        .Add("@member_id", SqlDbType.Int, 4, member_id)
                        .Add("@before_points", SqlDbType.Int, 4, before_points)
                        .Add("@after_points", SqlDbType.Int, 4, after_points)
                        .Add("@change_points", SqlDbType.Int, 4, change_points)
                        .Add("@points_type", SqlDbType.Int, 4, points_type)
                        .Add("@note", SqlDbType.NVarChar, 250, note)
                        .Add("@now", SqlDbType.DateTime, 8, now)
                        .Add("@created_by", SqlDbType.NVarChar, 50, created_by));
        }

        /// <summary>
        /// Deletes a single history entry by its sequence id and leaves the member's other rows in
        /// place.
        /// </summary>
        public static int DeletePoints(
                    SqlConnection aConnection,
                    Int32 points_sequence_id)
        {
            return aConnection.Execute(DeletePointsSql, new AdapterParameters()
                        .Add("@points_sequence_id", SqlDbType.Int, 4, points_sequence_id));
        }

        #endregion
    }
}
