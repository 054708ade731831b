/*
 * Deletes calendar group authorisation rows either by access_id or by cal_group_id, each as one
 * parameterised DELETE that returns the affected row count.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLCalendarGroupAuthorisations
{
    /// <summary>
    /// Removes only the authorisations of one access_id, a narrower cut than clearing the whole
    /// group; a count of 0 means none existed.
    /// </summary>
    public static int DeleteByAccessId(SqlConnection aConnection, int access_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@access_id", SqlDbType.Int, 4, access_id, 0, 0);
        return aConnection.Execute(DeleteByAccessIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByAccessIdSql = @"DELETE FROM [planner].[stcalendargroupauthorisation] WHERE access_id= @access_id";
    public static int DeleteByCalGroupId(SqlConnection aConnection, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        return aConnection.Execute(DeleteByCalGroupIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByCalGroupIdSql = @"DELETE FROM [planner].[stcalendargroupauthorisation] WHERE cal_group_id = @cal_group_id";
}
