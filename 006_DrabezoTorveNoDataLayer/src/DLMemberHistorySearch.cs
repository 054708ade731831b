/*
 * Fills a typed table with member field changes and pay history changes, merged by one UNION ALL
 * query and sorted by logged_on.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberHistorySearch
    {
        /// <summary>
        /// Only the member half filters on owner_id and only the pay half filters on value_type. A
        /// member_id or owner_id of 0 drops that filter, and logged_on is cut to a date so the
        /// whole d2 day counts.
        /// </summary>
        private const string FillMemberAndPaysHistorySql = "SELECT emp_name, NULL AS invoice_id, logged_on, member_id, new_value, old_value, NULL AS pay_sequence_no, value_type FROM Member.STMEMBERHISTORY WHERE (emp_name LIKE @emp_name) AND (CONVERT (date, logged_on) BETWEEN @d1 AND @d2) AND (@member_id = 0 OR member_id = @member_id) AND (@owner_id = 0 OR owner_id = @owner_id) UNION ALL SELECT emp_name, NULL AS invoice_id, logged_on, member_id, new_value, old_value, pay_sequence_no, value_type FROM Member.STMEMBERPAYHISTORY WHERE (emp_name LIKE @emp_name) AND (CONVERT (date, logged_on) BETWEEN @d1 AND @d2) AND (@member_id = 0 OR member_id = @member_id) AND (value_type LIKE @value_type) ORDER BY logged_on";

        public static int FillMemberAndPaysHistory(SqlConnection aConnection, DLMember.STMEMBERHISTORYSEARCHDataTable aTable, string emp_name, DateTime d1, DateTime d2, int member_id, int owner_id, string value_type)
        {
            // Cleared first so the returned count covers only the rows loaded by this call.
            aTable.Clear();
            using (IDataReader reader = aConnection.ExecuteReader(FillMemberAndPaysHistorySql, new AdapterParameters().Add( "@emp_name", SqlDbType.NVarChar, 50, emp_name).Add( "@d1", SqlDbType.DateTime, 1024, d1).Add( "@d2", SqlDbType.DateTime, 1024, d2).Add( "@member_id", SqlDbType.Int, 4, member_id).Add( "@owner_id", SqlDbType.Int, 4, owner_id).Add( "@value_type", SqlDbType.NVarChar, 20, value_type), commandType: System.Data.CommandType.Text)) {
                aTable.Load(reader);
                return aTable.Rows.Count;
            }
        }
    }
}
