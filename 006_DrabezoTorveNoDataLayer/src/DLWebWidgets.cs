/*
 * Maps General.STWEBWIDGET rows to WebWidgetRecord objects and keeps per-day view counts for each
 * widget in General.STWEBWIDGETVIEW. Insert and Update take a record and stamp created_on or
 * last_modified_on on the server from dbo.datenow(). Delete removes a widget's view rows before
 * the widget itself, AddView adds one to today's count, and ViewsSince sums the counts per widget
 * from a start date. Parameters here are anonymous objects with Dapper DbString lengths instead of
 * AdapterParameters.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using System.Collections.Generic; /* List<T> */
    using System.Linq; /* For ToList() */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// A row in General.STWEBWIDGET.
    /// </summary>
    public sealed class WebWidgetRecord
    {
        /// <summary>
        /// Property names match the column names selected in SelectAll, which is how Dapper fills
        /// them. web_widget_id and the created and modified timestamps are set by the database, not
        /// taken from the record on insert.
        /// </summary>
        public int web_widget_id { get; set; }
        public string description { get; set; }
        public byte kind { get; set; }
        public int? calendar_group_id { get; set; }
        public string settings { get; set; }
        public DateTime created_on { get; set; }
        public string created_by { get; set; }
        public DateTime? last_modified_on { get; set; }
        public string last_modified_by { get; set; }
    }

    /// <summary>
    /// Data layer methods for General.STWEBWIDGET.
    /// </summary>
    public static class DLWebWidgets
    {
        /// <summary>
        /// All web widgets.
        /// </summary>
        public static List<WebWidgetRecord> SelectAll(SqlConnection aConnection)
        {
            const string SelectAllSql = @"SELECT web_widget_id, description, kind, calendar_group_id, settings, created_on, created_by, last_modified_on, last_modified_by
                  FROM General.STWEBWIDGET ORDER BY description, web_widget_id";

            // Rows are ordered by description, and web_widget_id breaks ties so widgets with equal
            // names keep a stable order.
            return aConnection.Query<WebWidgetRecord>(SelectAllSql).ToList();
        }

        public static int Insert(SqlConnection aConnection, WebWidgetRecord aRecord)
        {
            const string InsertSql = @"INSERT INTO General.STWEBWIDGET (description, kind, calendar_group_id, settings, created_on, created_by)
                  VALUES (@description, @kind, @calendar_group_id, @settings, dbo.datenow(), @created_by);
                  SELECT CAST(SCOPE_IDENTITY() AS int)";

            // A null description is stored as an empty string, while settings uses Length -1,
            // DbString's setting for an unbounded string. The trailing SELECT returns the new
            // identity as an int, which becomes the method's result.
            return aConnection.ExecuteScalar<int>(InsertSql, new
            {
                description = new DbString { Value = aRecord.description ?? string.Empty, Length = 100 },
                kind = aRecord.kind,
                calendar_group_id = aRecord.calendar_group_id,
                settings = new DbString { Value = aRecord.settings, Length = -1 },
                created_by = new DbString { Value = aRecord.created_by, Length = 100 },
            });
        }

        public static void Update(SqlConnection aConnection, WebWidgetRecord aRecord)
        {
            const string UpdateSql = @"UPDATE General.STWEBWIDGET SET description = @description, kind = @kind, calendar_group_id = @calendar_group_id,
                      settings = @settings, last_modified_on = dbo.datenow(), last_modified_by = @last_modified_by
                  WHERE web_widget_id = @web_widget_id";

            // web_widget_id selects the row, and created_on and created_by are left untouched.
            // Updating an unknown id changes nothing and raises no error here.
            aConnection.Execute(UpdateSql, new
            {
                web_widget_id = aRecord.web_widget_id,
                description = new DbString { Value = aRecord.description ?? string.Empty, Length = 100 },
                kind = aRecord.kind,
                calendar_group_id = aRecord.calendar_group_id,
                settings = new DbString { Value = aRecord.settings, Length = -1 },
                last_modified_by = new DbString { Value = aRecord.last_modified_by, Length = 100 },
            });
        }

        public static void Delete(SqlConnection aConnection, int aId)
        {
            const string DeleteSql = @"DELETE FROM General.STWEBWIDGETVIEW WHERE web_widget_id = @aId;
                  DELETE FROM General.STWEBWIDGET WHERE web_widget_id = @aId";

            // Both deletes run as one batch in this order, so no view rows remain for an id whose
            // widget has been removed.
            aConnection.Execute(DeleteSql, new { aId });
        }

        /// <summary>
        /// Records one view of a widget - increments today's count for that widget.
        /// </summary>
        public static void AddView(SqlConnection aConnection, int aId)
        {
            const string AddViewSql = @"DECLARE @d date = CAST(dbo.datenow() AS date);
                  UPDATE General.STWEBWIDGETVIEW SET views = views + 1 WHERE web_widget_id = @aId AND view_date = @d;
                  IF @@ROWCOUNT = 0
                      BEGIN TRY
                          INSERT INTO General.STWEBWIDGETVIEW (web_widget_id, view_date, views) VALUES (@aId, @d, 1);
                      END TRY
                      BEGIN CATCH
                          UPDATE General.STWEBWIDGETVIEW SET views = views + 1 WHERE web_widget_id = @aId AND view_date = @d;
                      END CATCH";

            // The update runs first, and a new row for today with views set to 1 is inserted only
            // when the update touched nothing. If that insert fails, the catch block runs the
            // update again so the view is still counted. Today is the date part of dbo.datenow(),
            // so days follow the server's clock.
            aConnection.Execute(AddViewSql, new { aId });
        }

        /// <summary>
        /// Total views since a date (inclusive), keyed by widget id.
        /// </summary>
        public static Dictionary<int, int> ViewsSince(SqlConnection aConnection, DateTime aFrom)
        {
            const string ViewsSinceSql = @"SELECT web_widget_id, SUM(views) FROM General.STWEBWIDGETVIEW WHERE view_date >= @aFrom GROUP BY web_widget_id";

            // aFrom.Date drops the time, so a start of 14:30 on a given day counts from midnight
            // that day. GROUP BY yields one row per widget, so ToDictionary meets no duplicate
            // keys. Widgets with no views in the range are absent from the dictionary rather than
            // mapped to 0.
            return aConnection.Query<(int web_widget_id, int views)>(ViewsSinceSql, new { aFrom = aFrom.Date }).ToDictionary(r => r.web_widget_id, r => r.views);
        }
    } /* End of static class DLWebWidgets */

} /* End of namespace Drabezo.TorveNo.DataLayer */
