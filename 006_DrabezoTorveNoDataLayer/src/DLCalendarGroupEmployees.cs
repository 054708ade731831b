/*
 * Removes employee links from calendar groups, either all employees of one group or all groups of
 * one employee, through planner.stcalendargroupemployee; both return the affected row count.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLCalendarGroupEmployees
{
    public static int DeleteByCalGroupId(SqlConnection aConnection, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        return aConnection.Execute(DeleteByCalGroupIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByCalGroupIdSql = @"DELETE FROM [planner].[stcalendargroupemployee] WHERE cal_group_id = @cal_group_id";
    /// <summary>
    /// Removes the employee's rows across every calendar group, not only one; 0 means the employee
    /// had none.
    /// </summary>
    public static int DeleteByEmpId(SqlConnection aConnection, int emp_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0);
        return aConnection.Execute(DeleteByEmpIdSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteByEmpIdSql = @"DELETE FROM [planner].[stcalendargroupemployee] WHERE emp_id= @emp_id";
}
