/*
 * Maintains the link rows between rooms and calendar groups in Planner.STCALENDARGROUPROOM: links
 * are added one pair at a time, removed one pair at a time, or all removed for a group.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLCalendarGroupRooms
{
    public static int DeleteByCalGroupId(SqlConnection aConnection, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        return aConnection.Execute(DeleteByCalGroupIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByCalGroupIdSql = @"DELETE FROM [Planner].[STCALENDARGROUPROOM] WHERE cal_group_id = @cal_group_id";
    /// <summary>
    /// Both room_id and cal_group_id must match, so only that one link goes and the room's links to
    /// other groups remain.
    /// </summary>
    public static int DeleteRoomCalGroup(SqlConnection aConnection, int room_id, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@room_id", SqlDbType.Int, 4, room_id, 0, 0);
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        return aConnection.Execute(DeleteRoomCalGroupSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteRoomCalGroupSql = @"DELETE FROM [Planner].[STCALENDARGROUPROOM] WHERE  room_id= @room_id and cal_group_id = @cal_group_id";
    /// <summary>
    /// The SQL does no existence check, so a repeated room and group pair is left to the table's
    /// own constraints to accept or reject.
    /// </summary>
    public static int InsertRoom(SqlConnection aConnection, int room_id, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@room_id", SqlDbType.Int, 4, room_id, 0, 0);
        aParams.Add("@cal_group_id", SqlDbType.Int,  4, cal_group_id, 0, 0);
        return aConnection.Execute(InsertRoomSql, aParams, null, null, CommandType.Text);
    }

    const string InsertRoomSql = @"INSERT INTO [Planner].[STCALENDARGROUPROOM] ([room_id], [cal_group_id]) VALUES (@room_id, @cal_group_id)";
}
