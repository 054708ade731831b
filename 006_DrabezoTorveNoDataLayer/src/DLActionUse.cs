/*
 * Counts the use rows recorded for one action in member.stactionuse with a single scalar query on
 * a caller-supplied connection.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLActionUse
    {
        #region SQL Statements

        private const string CountByActionIdSql =
@"SELECT COUNT(*) FROM member.stactionuse WHERE action_id = @action_id";

        #endregion

        #region Count Method

        /// <summary>
        /// COUNT(*) always yields one row, so the result is normally a number, 0 when the action
        /// has no uses; the null branch only covers a scalar that comes back null or DBNull.
        /// </summary>
        public static Nullable<Int32> CountByActionId(
            SqlConnection aConnection,
            Nullable<Int32> action_id)
        {
            object obj = aConnection.ExecuteScalar(CountByActionIdSql, new AdapterParameters().Add("@action_id", SqlDbType.Int, 4, action_id));

            return (obj == null || obj is System.DBNull) ? null : (int?)obj;
        }

        #endregion
    }
}
