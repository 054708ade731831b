/*
 * Removes room links of activity sets from Planner.STSETROOM, either every link of one room or
 * every link of one set, each returning the affected row count from Dapper's Execute.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLActivityRooms
{
    public static int DeleteByRoom(SqlConnection aConnection, int room_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@room_id", SqlDbType.Int, 4, room_id, 0, 0);
        return aConnection.Execute(DeleteByRoomSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByRoomSql = @"DELETE FROM [Planner].[STSETROOM] WHERE room_id = @room_id";
    /// <summary>
    /// Returns 0 when the set has no room rows; a null set_id is rejected before any SQL runs.
    /// </summary>
    public static int DeleteBySetId(SqlConnection aConnection, string set_id)
    {
        if(set_id == null) throw new ArgumentNullException("set_id");
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@set_id", SqlDbType.NVarChar, 50, set_id, 0, 0);
        return aConnection.Execute(DeleteBySetIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteBySetIdSql = @"DELETE FROM [Planner].[STSETROOM] WHERE set_id = @set_id";

}
