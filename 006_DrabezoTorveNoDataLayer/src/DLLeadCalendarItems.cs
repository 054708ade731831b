/*
 * Reads and deletes calendar items of sales calendars in Sales.STCALENDARITEM. Each fill method
 * empties the caller's typed table, loads the reader's rows into it and returns the resulting row
 * count. The rows arrive ordered by start_date. One fill method selects a single calendar and can
 * filter by employee, and the other takes a list of calendars.
 */
namespace Drabezo.TorveNo.DataLayer {
    using System;
    using System.Data;
    using Dapper;
    using Microsoft.Data.SqlClient;

    /// <summary>
    ///Represents the DataAccessLayer class workwith database.
    ///</summary>
    public static class DLLeadCalendarItems {
        
        private const string DeleteBySaleCalIdSql = @"DELETE FROM [Sales].[STCALENDARITEM] WHERE sale_cal_id = @sale_cal_id";

        /// <summary>
        /// This is an overlap test: an item is kept when it ends on or after datefrom and starts on
        /// or before dateto. An item from 9:00 to 11:00 therefore matches a range of 10:00 to
        /// 12:00. An emp_id of 0 turns the employee filter off, so all employees of the calendar
        /// are returned.
        /// </summary>
        private const string FillByDatesSql = @"SELECT cal_item_id, color, created_by, created_on, description, emp_id, item_type, last_modified_by, last_modified_on, member_id, name, note, present, reminder_sent, sale_cal_id, sale_id, start_date, stop_date FROM Sales.STCALENDARITEM 
WHERE (stop_date >= @datefrom AND start_date <=@dateto) 
AND (@emp_id = 0 OR emp_id = @emp_id) 
and sale_cal_id = @sale_cal_id ORDER BY start_date";

        /// <summary>
        /// The same overlap test applies, but sale_cal_ids is a comma-separated text such as
        /// "3,7,12". STRING_SPLIT breaks it into pieces that are each cast to int, so a piece that
        /// is not a number makes the whole query fail.
        /// </summary>
        private const string FillByDatesSaleCalIdsSql = @"SELECT cal_item_id, color, created_by, created_on, description, emp_id, item_type,
       last_modified_by, last_modified_on, member_id, name, note, present, reminder_sent,
       sale_cal_id, sale_id, start_date, stop_date
FROM   Sales.STCALENDARITEM
WHERE  (stop_date >= @datefrom AND start_date <= @dateto)
   AND sale_cal_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@sale_cal_ids, ','))
ORDER BY start_date";
        
        public static int DeleteBySaleCalId(SqlConnection aConnection, int sale_cal_id) {
            return aConnection.Execute(DeleteBySaleCalIdSql, new AdapterParameters().Add("@sale_cal_id", SqlDbType.Int, 4, sale_cal_id), null, null, CommandType.Text);
        }

        public static int FillByDates(SqlConnection aConnection, DLSales.STCALENDARITEMDataTable aTable, System.DateTime datefrom, System.DateTime dateto, int emp_id, int sale_cal_id) {
            // Clearing the table first means the count returned below covers only the rows of this
            // query, not rows left over from an earlier fill.
            aTable.Clear();
            using (var data = aConnection.ExecuteReader(FillByDatesSql, new AdapterParameters().Add("@datefrom", SqlDbType.DateTime, 8, datefrom).Add("@dateto", SqlDbType.DateTime, 8, dateto).Add("@emp_id", SqlDbType.Int, 4, emp_id).Add("@sale_cal_id", SqlDbType.Int, 4, sale_cal_id), null, null, CommandType.Text)) {
                aTable.Load(data);
                return aTable.Rows.Count;
            }
        }

        public static int FillByDatesSaleCalIds(SqlConnection aConnection, DLSales.STCALENDARITEMDataTable aTable, System.DateTime datefrom, System.DateTime dateto, string sale_cal_ids) {
            // A null list is rejected before any database work. The list itself is then sent as
            // VarChar with a declared size of 1024.
            if ((sale_cal_ids == null)) {
                throw new ArgumentNullException("sale_cal_ids");
            }
            aTable.Clear();
            using (var data = aConnection.ExecuteReader(FillByDatesSaleCalIdsSql, new AdapterParameters().Add("@datefrom", SqlDbType.DateTime, 8, datefrom).Add("@dateto", SqlDbType.DateTime, 8, dateto).Add("@sale_cal_ids", SqlDbType.VarChar, 1024, sale_cal_ids), null, null, CommandType.Text)) {
                aTable.Load(data);
                return aTable.Rows.Count;
            }
        }
    }
}
