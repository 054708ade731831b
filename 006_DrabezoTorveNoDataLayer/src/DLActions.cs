/*
 * Stamps the used_on time of one row in Member.STACTION through a single parameterized update on a
 * connection the caller supplies.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLActions
    {
        #region SQL Statements

        private const string SetUsedOnSql =
@"UPDATE [Member].[STACTION] SET used_on = @used_on  WHERE (action_id = @action_id)";

        #endregion

        #region Set Method

        /// <summary>
        /// The signature takes used_on before action_id; the return is the affected-row count, 0
        /// when no action has that id.
        /// </summary>
        public static int SetUsedOn(
                    SqlConnection aConnection,
                    Nullable<DateTime> used_on,
                    Int32 action_id)
        {
            return aConnection.Execute(SetUsedOnSql, new AdapterParameters()
                        .Add("@used_on", SqlDbType.DateTime, 8, used_on)
                        .Add("@action_id", SqlDbType.Int, 4, action_id));
        }

        #endregion
    }
}
