/*
 * DeleteById removes every row of Planner.STSETSUB whose set_id matches, so one call may delete
 * several subscriptions; it returns the affected row count and throws on a null set_id.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLActivitySubscriptions
{
    public static int DeleteById(SqlConnection aConnection, string set_id)
    {
        if(set_id == null) throw new ArgumentNullException("set_id");
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@set_id", SqlDbType.NVarChar, 50, set_id, 0, 0);
        return aConnection.Execute(DeleteByIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByIdSql = @"DELETE FROM [Planner].[STSETSUB] WHERE set_id = @set_id";
}
