/*
 * Reads and changes calendar groups in Planner.STCALENDARGROUP and answers booking questions about
 * them, such as how many days ahead a member may book and the smallest cancel_until_min that
 * applies. The scalar queries share one pattern: ExecuteScalar gives null or DBNull when there is
 * no row or the aggregate is NULL, and both become a null result. DeleteGroup removes the group
 * row itself, while MarkAsDeleted keeps it and fills its deleted column.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer;

public static class DLCalendarGroups
{
    /// <summary>
    /// Counts access rows plus option access rows of the group that set days_upfront; UNION ALL
    /// keeps duplicates so each row counts, e.g. two access rows and one option row give 3.
    /// COUNT(*) yields 0, not NULL, when none match.
    /// </summary>
    public static int? CountUpfrontdays(SqlConnection aConnection, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        object aNewId = aConnection.ExecuteScalar(CountUpfrontdaysSql, aParams, null, null, CommandType.Text);
        if(aNewId != null && aNewId != DBNull.Value) return (int)aNewId;
        return null;
    }

    const string CountUpfrontdaysSql = @"SELECT COUNT(*)
FROM (
    SELECT 1 AS dummy
    FROM Planner.STCALENDARGROUPACCESS 
    WHERE cal_group_id = @cal_group_id AND days_upfront IS NOT NULL

    UNION ALL

    SELECT 1 AS dummy
    FROM Planner.STCALENDARGROUPOPTIONACCESS 
    WHERE cal_group_id = @cal_group_id AND days_upfront IS NOT NULL
) a;
";
    public static int DeleteGroup(SqlConnection aConnection, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        return aConnection.Execute(DeleteGroupSql, aParams, null, null, CommandType.Text);
    }

    const string DeleteGroupSql = @"DELETE FROM [Planner].[STCALENDARGROUP] WHERE ([cal_group_id] = @cal_group_id)";
    public static int MarkAsDeleted(SqlConnection aConnection, DateTime? now, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@now", SqlDbType.DateTime, 8, now, 0, 0);
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        return aConnection.Execute(MarkAsDeletedSql, aParams, null, null, CommandType.Text);
    }

    const string MarkAsDeletedSql = @"update [Planner].[STCALENDARGROUP]
set deleted = @now
WHERE cal_group_id = @cal_group_id";
    /// <summary>
    /// Returns the smallest cancel_until_min over the group's access rows whose sub_id belongs to
    /// one of the member's payments that is open-ended or spans the club date; null when no such
    /// row exists or all values are NULL. A null member_id matches no payment, so it also gives
    /// null.
    /// </summary>
    public static int? SelectCancelUntilMinWithAccess(SqlConnection aConnection, int cal_group_id, int? member_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        aParams.Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0);
        object aNewId = aConnection.ExecuteScalar(SelectCancelUntilMinWithAccessSql, aParams, null, null, CommandType.Text);
        if(aNewId != null && aNewId != DBNull.Value) return (int)aNewId;
        return null;
    }

    const string SelectCancelUntilMinWithAccessSql = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();
select min(cancel_until_min) from  Planner.STCALENDARGROUPACCESS WHERE cal_group_id = @cal_group_id AND (sub_id IN (SELECT DISTINCT sub_id FROM Member.STMEMBERPAY AS STMEMBERPAY_1 WHERE (member_id = @member_id) AND (sub_end IS NULL) OR (member_id = @member_id) AND (dbo.Trunc(@clubnow) BETWEEN sub_begin AND sub_end)))";
    /// <summary>
    /// Returns the raw icon bytes, or null when the group does not exist or has no icon.
    /// </summary>
    public static byte[] SelectImage(SqlConnection aConnection, int id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@id", SqlDbType.Int, 4, id, 0, 0);
        object aNewId = aConnection.ExecuteScalar(SelectImageSql, aParams, null, null, CommandType.Text);
        if(aNewId != null && aNewId != DBNull.Value) return (byte[])aNewId;
        return null;
    }

    const string SelectImageSql = @"SELECT icon FROM planner.STCALENDARGROUP where cal_group_id = @id";
    /// <summary>
    /// Gives the highest cal_group_id owned by owner_id, or null when the owner has none; it relies
    /// on MAX, not on any creation timestamp.
    /// </summary>
    public static int? SelectLastCalGroupId(SqlConnection aConnection, int owner_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0);
        object aNewId = aConnection.ExecuteScalar(SelectLastCalGroupIdSql, aParams, null, null, CommandType.Text);
        if(aNewId != null && aNewId != DBNull.Value) return (int)aNewId;
        return null;
    }

    const string SelectLastCalGroupIdSql = @"SELECT max(cal_group_id) FROM PLANNER.STCALENDARGROUP where owner_id = @owner_id";
    /// <summary>
    /// Takes the largest days_upfront the member gets for the group, from access rows of
    /// subscriptions active on today and option access rows of options on those payments. Active
    /// means today lies between sub_begin and sub_end, or on or after sub_begin with no sub_end.
    /// UNION drops duplicate values, which leaves MAX unchanged. The result is an untyped object,
    /// null for no match.
    /// </summary>
    public static object SelectMaxDaysUpfrontByMemberId(SqlConnection aConnection, int? member_id, DateTime today, int cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0);
        aParams.Add("@today", SqlDbType.Date, 8, today, 0, 0);
        aParams.Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0);
        object aNewId = aConnection.ExecuteScalar(SelectMaxDaysUpfrontByMemberIdSql, aParams, null, null, CommandType.Text);
        if(aNewId != null && aNewId != DBNull.Value) return aNewId;
        return null;
    }

    const string SelectMaxDaysUpfrontByMemberIdSql = @"-- Eerst relevante sub_ids en pay_sequences ophalen als CTE’s (Common Table Expressions)
WITH ActiveSubscriptions AS (
    SELECT sub_id, pay_sequence
    FROM Member.STMEMBERPAY
    WHERE member_id = @member_id
      AND ((@today BETWEEN sub_begin AND sub_end) OR (@today >= sub_begin AND sub_end IS NULL))
),
ActiveOptionIds AS (
    SELECT option_id
    FROM Member.STMEMBERPAYOPTION
    WHERE pay_sequence_no IN (SELECT pay_sequence FROM ActiveSubscriptions)
)

-- main query
SELECT MAX(days_upfront) AS max_days_upfront
FROM (
    SELECT days_upfront
    FROM Planner.STCALENDARGROUPACCESS
    WHERE cal_group_id = @cal_group_id
      AND sub_id IN (SELECT sub_id FROM ActiveSubscriptions)

    UNION

    SELECT days_upfront
    FROM Planner.STCALENDARGROUPOPTIONACCESS
    WHERE cal_group_id = @cal_group_id
      AND option_id IN (SELECT option_id FROM ActiveOptionIds)
) a;";
    /// <summary>
    /// Sets only calendar_view of one group and returns the affected row count, 0 when no group has
    /// that id.
    /// </summary>
    public static int UpdateGroupView(SqlConnection aConnection, int calendar_view, int Original_cal_group_id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@calendar_view", SqlDbType.Int, 4, calendar_view, 0, 0);
        aParams.Add("@Original_cal_group_id", SqlDbType.Int, 4, Original_cal_group_id, 0, 0);
        return aConnection.Execute(UpdateGroupViewSql, aParams, null, null, CommandType.Text);
    }

    const string UpdateGroupViewSql = @"UPDATE [Planner].[STCALENDARGROUP] SET [calendar_view] = @calendar_view WHERE ([cal_group_id] = @Original_cal_group_id) ";
    /// <summary>
    /// Writes the icon and picture_hash together in one UPDATE so the two stay paired; returns 0
    /// when no group has the id.
    /// </summary>
    public static int UpdateImage(SqlConnection aConnection, byte[] icon, string picture_hash, int id)
    {
        AdapterParameters aParams = new AdapterParameters();
        aParams.Add("@icon", SqlDbType.VarBinary, int.MaxValue, icon, 0, 0);
        aParams.Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash, 0, 0);
        aParams.Add("@id", SqlDbType.Int, 4, id, 0, 0);
        return aConnection.Execute(UpdateImageSql, aParams, null, null, CommandType.Text);
    }

    const string UpdateImageSql = @"UPDATE       Planner.STCALENDARGROUP
SET                icon = @icon, picture_hash = @picture_hash
WHERE        (cal_group_id = @id)"; 
}
