/*
 * Finds when a member last rated an activity set, optionally for one employee, by taking the
 * latest activity_date among the matching planner.stsetrating rows.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLActivityRatings
{
    public static DateTime? SelectLastRating(SqlConnection aConnection, int member_id, string set_id, int? emp_id)
    {
        if(set_id == null) throw new ArgumentNullException("set_id");
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0);
        aParams.Add("@set_id", SqlDbType.NVarChar, 50, set_id, 0, 0);
        // A null emp_id matches the rows that have no employee.
        aParams.Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0);
        object aNewId = aConnection.ExecuteScalar(SelectLastRatingSql, aParams, null, null, CommandType.Text);
        // MAX over no matching rows returns a SQL NULL, which arrives as DBNull, so a member with
        // no ratings for the set and employee gets null here instead of a cast error.
        if(aNewId != null && aNewId != DBNull.Value) return (DateTime)aNewId;
        return null;
    }

    const string SelectLastRatingSql = @"select max(activity_date) from planner.stsetrating where member_id = @member_id and set_id = @set_id and (emp_id = @emp_id or (@emp_id is null and emp_id is null))";

}
