/*
 * Deletes every access row of one calendar group from Planner.STCALENDARGROUPACCESS and returns
 * the number of rows removed, which is 0 for a group with no access rows.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLCalendarGroupAccess
{
    public static int DeleteByCalGroup_id(SqlConnection aConnection, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        return aConnection.Execute(DeleteByCalGroup_idSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByCalGroup_idSql = @"DELETE FROM [Planner].[STCALENDARGROUPACCESS] WHERE  cal_group_id = @cal_group_id";
}
