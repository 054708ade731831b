/*
 * Deletes rows of Member.STACTIONITEM that belong to one action, using a single parameterized
 * Dapper command on a connection the caller supplies.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLActionItems
    {
        #region SQL Statements

        private const string DeleteActionIdSql =
@"DELETE FROM [Member].[STACTIONITEM] WHERE action_id = @action_id";

        #endregion

        #region Delete Method

        /// <summary>
        /// Removes every item row with the given action_id and returns the affected-row count from
        /// Execute, so 0 means no items matched.
        /// </summary>
        public static int DeleteActionId(
                    SqlConnection aConnection,
                    Int32 action_id)
        {
            return aConnection.Execute(DeleteActionIdSql, new AdapterParameters()
                        .Add("@action_id", SqlDbType.Int, 4, action_id));
        }

        #endregion
    }
}
