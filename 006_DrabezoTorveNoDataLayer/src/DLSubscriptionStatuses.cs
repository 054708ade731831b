/*
 * Counts and deletes Member.STSUBSTATUS rows through Dapper on the supplied connection, either by
 * status_id or by the subscription they belong to.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSubscriptionStatuses
    {
        #region Members
        #endregion

        #region Methods

        public static object? CountStatusId(SqlConnection aConnection, int status_id)
        {
            string SqlCmd = "SELECT COUNT(*) FROM member.STSUBSTATUS\r\n" +
                         "where status_id = @status_id";
            AdapterParameters parms = new();
            parms.Add("@status_id", SqlDbType.Int, 4, status_id);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            // COUNT(*) always yields one row, so the result is a boxed int, 0 when no row has the
            // status; callers must unbox it.
            if (result != null && result != DBNull.Value)
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Metode til at slette udfaldet af et status svar.
        /// </summary>
        /// <param name="aConnection">Aktiv connection til DB.</param>
        /// <param name="status_id">Status ID på status der ønskes slettet.</param>
        /// <returns>Antal slettede rækker.</returns>
        public static int DeleteByStatusId(SqlConnection aConnection, int status_id)
        {
            // status_id is matched as a plain column, so every row carrying it is deleted and the
            // returned count is the number removed.
            string SqlCmd = "DELETE FROM [member].[stsubstatus] WHERE status_id = @status_id";
            AdapterParameters parms = new();
            parms.Add("@status_id", SqlDbType.Int, 4, status_id);
            return aConnection.Execute(SqlCmd, parms);
        }

        public static int DeleteBySubId(SqlConnection aConnection, int sub_id)
        {
            // Removes every status row of the subscription, alongside the DeleteBySubId methods of
            // DLSubscriptionOptions, DLSubscriptionAccess and DLSubscriptionOwners for the same
            // sub_id.
            string SqlCmd = "DELETE FROM [member].[stsubstatus] WHERE sub_id = @sub_id";
            AdapterParameters parms = new();
            parms.Add("@sub_id", SqlDbType.Int, 4, sub_id);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
