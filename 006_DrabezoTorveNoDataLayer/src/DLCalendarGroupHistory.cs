/*
 * Appends one change record for a calendar group to Planner.STCALENDARGROUPHISTORY, holding who
 * changed which value from what to what and when.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLCalendarGroupHistory
{
    /// <summary>
    /// logged_on is taken from the caller, not the database clock, and the old and new values are
    /// sent as NVarChar sized 1000 while the name is sized 100; the result is the affected row
    /// count.
    /// </summary>
    public static int InsertLog(SqlConnection aConnection, int cal_group_id, string emp_name, string value_type, string old_value, string new_value, int owner_id, DateTime logged_on)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        aParams.Add("@emp_name", SqlDbType.NVarChar, 100, emp_name, 0, 0);
        aParams.Add("@value_type", SqlDbType.NVarChar, 50, value_type, 0, 0);
        aParams.Add("@old_value", SqlDbType.NVarChar, 1000, old_value, 0, 0);
        aParams.Add("@new_value", SqlDbType.NVarChar, 1000, new_value, 0, 0);
        aParams.Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0);
        aParams.Add("@logged_on", SqlDbType.DateTime, 8, logged_on, 0, 0);
        return aConnection.Execute(InsertLogSql, aParams, null, null, CommandType.Text);
    }

    const string InsertLogSql = @"INSERT INTO [Planner].[STCALENDARGROUPHISTORY] ([cal_group_id], [emp_name], [value_type], [old_value], [new_value], [owner_id], [logged_on]) VALUES (@cal_group_id, @emp_name, @value_type, @old_value, @new_value, @owner_id, @logged_on)";
}
