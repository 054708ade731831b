/*
 * Wraps the reads and writes the planner needs on calendar activities in Planner.STCALENDAR, plus
 * one lookup in Member.STMEMBERSET. Each method binds its arguments with AdapterParameters and
 * runs one SQL text through Dapper on the caller's connection. No state is shared between calls,
 * so they can run in any order. Writes return the affected row count, and scalar lookups turn
 * DBNull into null. The updates to cancelled, color and plan_set_id set last_modified_on on the
 * server, but the timestamp and rating updates leave it as it was.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLCalendarItems
    {
        const string CancelCalIdSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nUPDATE [Planner].[STCALENDAR] SET cancelled = 1, last_modified_on = @clubnow WHERE  (cal_id = @cal_id) ";

        /// <summary>
        /// Marks one activity as cancelled without deleting it; returns 0 when no row has that
        /// cal_id.
        /// </summary>
        public static int CancelCalId(SqlConnection aConnection, int cal_id)
        {
            return aConnection.Execute(CancelCalIdSql, new AdapterParameters().Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0));
        }

        const string CountCalIdSql = "SELECT COUNT(*) FROM Planner.STCALENDAR where cal_id = @calid";

        /// <summary>
        /// COUNT(*) always yields a row, so this returns a boxed int, 0 for an unknown id, which
        /// the caller must unbox.
        /// </summary>
        public static object CountCalId(SqlConnection aConnection, int calid)
        {
            object aObject = aConnection.ExecuteScalar(CountCalIdSql, new AdapterParameters().Add("@calid", SqlDbType.Int, 4, calid, 0, 0));
            return (aObject is DBNull) ? null : aObject;
        }

        const string DeleteByGroupSql = "DELETE FROM [Planner].[STCALENDAR] WHERE ([cal_group_id] = @Original_cal_group_id)";

        /// <summary>
        /// Deletes every activity that shares the group id, so one call can remove a whole group of
        /// rows.
        /// </summary>
        public static int DeleteByGroup(SqlConnection aConnection, int Original_cal_group_id)
        {
            return aConnection.Execute(DeleteByGroupSql, new AdapterParameters().Add("@Original_cal_group_id", SqlDbType.Int, 4, Original_cal_group_id, 0, 0));
        }

        const string GetCalIdByDescriptionEmpIdSql = "SELECT max(cal_id) FROM Planner.STCALENDAR WHERE (cal_description = @description) AND start_date = @start_date and cal_emp_id = @emp_id ";

        /// <summary>
        /// MAX(cal_id) yields one row even when nothing matches, and that row holds NULL, so no
        /// match comes back as null. A match needs the description, the exact start time and the
        /// employee to be equal.
        /// </summary>
        public static int? GetCalIdByDescriptionEmpId(SqlConnection aConnection, string description, DateTime start_date, int? emp_id)
        {
            object aObject = aConnection.ExecuteScalar(GetCalIdByDescriptionEmpIdSql, new AdapterParameters().Add("@description", SqlDbType.NVarChar, 50, description, 0, 0).Add("@start_date", SqlDbType.DateTime, 8, start_date, 0, 0).Add("@emp_id", SqlDbType.Int, 4, emp_id, 0, 0));
            return (aObject is DBNull) ? null : (int?)aObject;
        }

        const string GetCalIdBySetSequenceNoSql = "SELECT max(cal_id) FROM member.stmemberset where set_sequence_no = @set_sequence_no";

        /// <summary>
        /// Reads from the member set table, not the calendar, and returns the highest cal_id booked
        /// under that sequence number, or null when there is none.
        /// </summary>
        public static object GetCalIdBySetSequenceNo(SqlConnection aConnection, int set_sequence_no)
        {
            object aObject = aConnection.ExecuteScalar(GetCalIdBySetSequenceNoSql, new AdapterParameters().Add("@set_sequence_no", SqlDbType.Int, 4, set_sequence_no, 0, 0));
            return (aObject is DBNull) ? null : aObject;
        }

        const string GetMaxCalIdByDescriptionSql = "SELECT max(cal_id)\r\nFROM Planner.STCALENDAR \r\nWHERE (cal_description = @description) AND start_date = @start_date and room_id = @room_id";

        /// <summary>
        /// Same lookup as GetCalIdByDescriptionEmpId but keyed on the room instead of the employee,
        /// and returned untyped as object.
        /// </summary>
        public static object GetMaxCalIdByDescription(SqlConnection aConnection, string description, DateTime start_date, int room_id)
        {
            object aObject = aConnection.ExecuteScalar(GetMaxCalIdByDescriptionSql, new AdapterParameters().Add("@description", SqlDbType.NVarChar, 50, description, 0, 0).Add("@start_date", SqlDbType.DateTime, 8, start_date, 0, 0).Add("@room_id", SqlDbType.Int, 4, room_id, 0, 0));
            return (aObject is DBNull) ? null : aObject;
        }

        const string ResetPlanSetIdSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nUPDATE    Planner.STCALENDAR\r\nSET          plan_set_id = @new_plan_set_id , last_modified_on = @clubnow\r\nWHERE     plan_set_id = @old_plan_set_id";

        /// <summary>
        /// Moves every activity from the old plan set id to the new one in a single statement. Null
        /// ids are rejected before any SQL runs.
        /// </summary>
        public static int ResetPlanSetId(SqlConnection aConnection, string new_plan_set_id, string old_plan_set_id)
        {
            if (new_plan_set_id == null)
                throw new ArgumentNullException("new_plan_set_id");

            if (old_plan_set_id == null)
                throw new ArgumentNullException("old_plan_set_id");

            return aConnection.Execute(ResetPlanSetIdSql, new AdapterParameters().Add("@new_plan_set_id", SqlDbType.NVarChar, 50, new_plan_set_id, 0, 0).Add("@old_plan_set_id", SqlDbType.NVarChar, 50, old_plan_set_id, 0, 0));
        }

        const string UpdateAutoCancelTimestampSql = "UPDATE       Planner.STCALENDAR\r\nSET                auto_cancel_timestamp = @now\r\nWHERE        (cal_id = @cal_id)";

        /// <summary>
        /// Sets or overwrites the stamp for a single activity. A row whose stamp is NULL is again a
        /// candidate for UpdateAutoCancelTimestampChecked.
        /// </summary>
        public static int UpdateAutoCancelTimestamp(SqlConnection aConnection, DateTime? now, int cal_id)
        {
            return aConnection.Execute(UpdateAutoCancelTimestampSql, new AdapterParameters().Add("@now", SqlDbType.DateTime, 8, now, 0, 0).Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0));
        }

        const string UpdateAutoCancelTimestampCheckedSql = "-- Candidates first: the activities of an auto-cancel set that start within its auto_cancel_minutes (seek per\r\n-- set on auto_cancel_timestamp, cancelled, plan_set_id, start_date); only for those the bookings are counted.\r\nDECLARE @until datetime = DATEADD(mi, (SELECT MAX(auto_cancel_minutes) FROM Planner.STSET WHERE auto_cancel_minutes > 0), @now);\r\nDECLARE @cal TABLE (cal_id int PRIMARY KEY, min_items int);\r\nINSERT INTO @cal (cal_id, min_items)\r\nSELECT STCALENDAR.cal_id, STSET.min_items\r\nFROM Planner.STSET INNER JOIN Planner.STCALENDAR ON STCALENDAR.plan_set_id = STSET.set_id\r\nWHERE (STSET.auto_cancel_minutes > 0) AND (STCALENDAR.auto_cancel_timestamp IS NULL) AND (STCALENDAR.cancelled = 0) AND (STCALENDAR.start_date > @now) AND (STCALENDAR.start_date < @until) AND (STCALENDAR.start_date < DATEADD(mi, STSET.auto_cancel_minutes, @now))\r\nOPTION (FORCE ORDER);\r\nUPDATE Planner.STCALENDAR\r\nSET auto_cancel_timestamp = @now\r\nFROM @cal AS c INNER JOIN Planner.STCALENDAR ON STCALENDAR.cal_id = c.cal_id CROSS APPLY (SELECT ISNULL(SUM(STMEMBERSET.quantity), 0) AS booked_items FROM Member.STMEMBERSET WHERE (STMEMBERSET.cal_id = STCALENDAR.cal_id) AND (STMEMBERSET.cancelled = 0)) AS BOOKED\r\nWHERE (STCALENDAR.auto_cancel_timestamp IS NULL) AND (STCALENDAR.cancelled = 0) AND (BOOKED.booked_items >= c.min_items)";

        public static int UpdateAutoCancelTimestampChecked(SqlConnection aConnection, DateTime? now)
        {
            return aConnection.Execute(UpdateAutoCancelTimestampCheckedSql, new AdapterParameters().Add("@now", SqlDbType.DateTime, 8, now, 0, 0));
        }

        const string UpdateColorSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nUPDATE    Planner.STCALENDAR\r\nSET    color =@color, last_modified_on = @clubnow\r\nWHERE     (cal_id = @cal_id)";

        public static int UpdateColor(SqlConnection aConnection, int? color, int cal_id)
        {
            return aConnection.Execute(UpdateColorSql, new AdapterParameters().Add("@color", SqlDbType.Int, 4, color, 0, 0).Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0));
        }

        const string UpdateLastModifiedOnSql = "UPDATE [Planner].[STCALENDAR] SET last_modified_on = @datenow  WHERE (cal_id = @cal_id)";

        /// <summary>
        /// Unlike the other edits, the timestamp comes from the caller, not dbo.datenow() on the
        /// server.
        /// </summary>
        public static int UpdateLastModifiedOn(SqlConnection aConnection, DateTime datenow, int cal_id)
        {
            return aConnection.Execute(UpdateLastModifiedOnSql, new AdapterParameters().Add("@datenow", SqlDbType.DateTime, 8, datenow, 0, 0).Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0));
        }

        const string UpdateRatingProcessedSql = "UPDATE       Planner.STCALENDAR\r\nSET                rating_processed = @rating_processed WHERE (cal_id = @cal_id)";

        /// <summary>
        /// Leaves last_modified_on untouched, so this change is not visible through that column.
        /// </summary>
        public static int UpdateRatingProcessed(SqlConnection aConnection, DateTime? rating_processed, int cal_id)
        {
            return aConnection.Execute(UpdateRatingProcessedSql, new AdapterParameters().Add("@rating_processed", SqlDbType.DateTime, 8, rating_processed, 0, 0).Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0));
        }

        const string FillByOngoingSql = "-- The running activities first, then dbo.GETCALBOOKINGS for those rows only: from compat level 150 SQL Server\r\n-- inlines that function and otherwise works it out for every activity that ever started (500k reads instead of 2k).\r\n-- Only activities that started at most 7 days before the window (agreed with Maren 24/09/2026; the longest\r\n-- activity was 24 h): without that bound finding what runs now meant reading the whole planner history.\r\nSET NOCOUNT ON;\r\nDECLARE @running TABLE (cal_id int PRIMARY KEY);\r\nINSERT INTO @running (cal_id)\r\nSELECT cal_id FROM Planner.STCALENDAR\r\nWHERE (start_date <= @start) AND (stop_date >= @stop)\r\nAND (start_date > DATEADD(day, -7, CASE WHEN @start < @stop THEN @start ELSE @stop END)) AND (dbo.F_SHOW_LIGHT(cal_id) = 1);\r\nSELECT c.ar_id, dbo.GETCALBOOKINGS(c.cal_id) AS booked_items, c.cal_description, c.cal_emp_id, c.cal_group_id, c.cal_id, c.cal_note, c.cancelled, c.color, c.cost, c.created_by, c.max_items, c.plan_set_id, c.private, c.private_until, c.racket_status, c.room_id, c.series_id, c.start_date, c.stop_date\r\nFROM Planner.STCALENDAR AS c INNER JOIN @running AS r ON r.cal_id = c.cal_id";

        /// <summary>
        /// Returns activities that span the whole window: they start at or before start and stop at
        /// or after stop, and F_SHOW_LIGHT must return 1. Example: for a window from 10:00 to
        /// 10:15, an activity running from 09:00 to 11:00 is returned. One that started more than 7
        /// days before the earlier of the two bounds is skipped even if it is still running.
        /// </summary>
        public static int FillByOngoing(SqlConnection aConnection, DLPlanner.STCALENDARDataTable aTable, DateTime start, DateTime stop)
        {
            // Clearing first makes the returned count equal to the rows of this query alone.
            aTable.Clear();
            // SET NOCOUNT ON in the batch keeps the table-variable insert from reporting a row
            // count, so the reader's result is the final SELECT.
            using var rdr = aConnection.ExecuteReader(FillByOngoingSql, new AdapterParameters().Add("@start", SqlDbType.DateTime, 8, start, 0, 0).Add("@stop", SqlDbType.DateTime, 8, stop, 0, 0));
            aTable.Load(rdr);
            return aTable.Rows.Count;
        }

        const string DeleteCalIdSql = "DELETE FROM [Planner].[STCALENDAR] WHERE [cal_id] = @Original_cal_id";

        /// <summary>
        /// Removes exactly one activity by key; returns 0 if it was already gone.
        /// </summary>
        public static int DeleteCalId(SqlConnection aConnection, int Original_cal_id)
        {
            return aConnection.Execute(DeleteCalIdSql, new AdapterParameters().Add("@Original_cal_id", SqlDbType.Int, 4, Original_cal_id, 0, 0));
        }
    }
}
