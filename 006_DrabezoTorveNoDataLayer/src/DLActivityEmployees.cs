/*
 * Removes every employee row tied to one planner set from Planner.STSETEMP in a single statement
 * and returns how many rows went; a null set_id throws before any SQL runs.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLActivityEmployees
    {
        #region Members
        #endregion

        #region Methods

        public static int DeleteBySetId(SqlConnection aConnection, string set_id)
        {
            if (set_id == null)
                throw new ArgumentNullException("set_id");

            string SqlCmd = "DELETE FROM [Planner].[STSETEMP] WHERE set_id = @set_id";
            AdapterParameters parms = new();
            parms.Add("@set_id", SqlDbType.NVarChar, 50, set_id);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
