/*
 * Unlinks all activity sets from one calendar group by deleting its Planner.STCALENDARGROUPSET
 * rows; only this link table is touched, and the return value is the removed row count.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLCalendarGroupActivities
{
    public static int DeleteByCalGroupId(SqlConnection aConnection, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        return aConnection.Execute(DeleteByCalGroupIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByCalGroupIdSql = @"DELETE FROM [Planner].[STCALENDARGROUPSET] WHERE cal_group_id = @cal_group_id";
}
