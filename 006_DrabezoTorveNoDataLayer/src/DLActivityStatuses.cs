/*
 * Deletes every status row of one activity set from planner.stsetstatus and returns how many rows
 * went; a null set_id throws ArgumentNullException before the connection is used.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLActivityStatuses
{
    public static int DeleteBySetId(SqlConnection aConnection, string set_id)
    {
        if(set_id == null) throw new ArgumentNullException("set_id");
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@set_id", SqlDbType.NVarChar, 50, set_id, 0, 0);
        return aConnection.Execute(DeleteBySetIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteBySetIdSql = @"DELETE FROM [planner].[stsetstatus] WHERE set_id = @set_id";
}
