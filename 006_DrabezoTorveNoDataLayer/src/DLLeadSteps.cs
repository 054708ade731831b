/*
 * Reads, deletes and counts rows of Sales.STSALESTEP, the individual steps of a sale. FillByDates
 * reloads a typed table with the uncancelled steps planned within a date window. DeleteBuResultId
 * removes every step that carries a given result, and CountByResultType counts finished steps
 * whose result belongs to a parent result type. Each method builds its own parameter set and runs
 * one statement on the connection the caller passes in. A value of 0 for an employee or owner
 * filter switches that filter off.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Data access for lead steps (individual activity entries).
    /// </summary>
    public static class DLLeadSteps
    {
        private const string FillByDatesSql =
            "SELECT cancelled, color, created_by, created_on, finished_by_emp_id, finished_date, note, planned_date, planned_date_end, planned_for_emp_id, result_id, sale_id, salestep_id, step_id FROM Sales.STSALESTEP WHERE (planned_date BETWEEN @datefrom AND @dateto) AND (@planned_for_emp_id = 0 OR planned_for_emp_id = @planned_for_emp_id) AND (cancelled = 0)\r\nand sale_id in (select sale_id from sales.stsale where owner_id = @owner_id or (@owner_id = 0 and owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))";

        /// <summary>Fills the steps in the date range. When <paramref name="planned_for_emp_id"/> is 0 the staff filter is skipped.</summary>
        public static int FillByDates(SqlConnection aConnection, DLSales.STSALESTEPDataTable aTable, DateTime? datefrom, DateTime? dateto, int? planned_for_emp_id, int owner_id)
        {
            // The table is cleared first so it holds only this query's rows; otherwise Load would
            // add to the rows already there.
            aTable.Clear();

            AdapterParameters pars = new AdapterParameters()
                .Add("@datefrom", SqlDbType.DateTime, 8, datefrom)
                .Add("@dateto", SqlDbType.DateTime, 8, dateto)
                .Add("@planned_for_emp_id", SqlDbType.Int, 4, planned_for_emp_id)
                .Add("@owner_id", SqlDbType.Int, 4, owner_id);

            using (IDataReader reader = aConnection.ExecuteReader(FillByDatesSql, pars))
            {
                aTable.Load(reader);
            }
            // Because the table was emptied first, the count equals the number of rows just
            // loaded.
            return aTable.Rows.Count;
        }

        private const string DeleteBuResultIdSql =
            "DELETE FROM [Sales].[STSALESTEP] WHERE  result_id = @result_id";

        /// <summary>
        /// Deletes every step with this result id and returns how many rows went. A null id matches
        /// nothing, since = NULL is never true.
        /// </summary>
        public static int DeleteBuResultId(SqlConnection aConnection, int? result_id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@result_id", SqlDbType.Int, 4, result_id);

            return aConnection.Execute(DeleteBuResultIdSql, pars);
        }

        private const string CountByResultTypeSql =
            "select count(*) from sales.stsalestep \r\nwhere result_id in (select result_id from sales.ststepresult  where result_type in (select result_type from sales.ststepresulttype where parent_result_type = @parent_result_type))\r\nand \r\n(CONVERT(date, finished_date) >= @created_on_from) AND (CONVERT(date,  finished_date) <= @created_on_to) \r\nAND sale_id in (select sale_id from sales.stsale where  (owner_id = @owner_id OR @owner_id = 0))";

        public static int? CountByResultType(SqlConnection aConnection, DateTime created_on_from, DateTime created_on_to, int? parent_result_type, int owner_id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@created_on_from", SqlDbType.DateTime, 1024, created_on_from)
                .Add("@created_on_to", SqlDbType.DateTime, 1024, created_on_to)
                .Add("@parent_result_type", SqlDbType.Int, 4, parent_result_type)
                .Add("@owner_id", SqlDbType.Int, 4, owner_id);

            object o = aConnection.ExecuteScalar(CountByResultTypeSql, pars);
            // COUNT(*) yields an int, so the cast to int holds.
            return o == null || o is DBNull ? (int?)null : (int)o;
        }
    }
}
