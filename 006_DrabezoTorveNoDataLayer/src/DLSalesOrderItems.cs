/*
 * Deletes rows of Pos.STSALESORDERITEM through Dapper on a caller-supplied connection, either one
 * line or every line of a sales order. Both methods return the affected-row count.
 */
using System.Data;
using Microsoft.Data.SqlClient;

using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSalesOrderItems
    {
        private const string DeleteLineSql = @"DELETE FROM [Pos].[STSALESORDERITEM] WHERE (([salesorder_id] = @Original_salesorder_id) AND ([line_seq_no] = @Original_line_seq_no))";

        public static int DeleteLine(SqlConnection aConnection, int Original_salesorder_id, int Original_line_seq_no)
        {
        	return aConnection.Execute(DeleteLineSql
        		, new AdapterParameters()
        			.Add("@Original_salesorder_id", SqlDbType.Int, 4, Original_salesorder_id, 0, 0)
        			.Add("@Original_line_seq_no", SqlDbType.Int, 4, Original_line_seq_no, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string DeleteSalesOrderSql = @"DELETE FROM [pos].[stsalesorderitem] WHERE [salesorder_id] = @salesorder_id";

        /// <summary>
        /// Removes every item line of the sales order; the result is 0 for an order with no lines.
        /// </summary>
        public static int DeleteSalesOrder(SqlConnection aConnection, int salesorder_id)
        {
        	return aConnection.Execute(DeleteSalesOrderSql
        		, new AdapterParameters()
        			.Add("@salesorder_id", SqlDbType.Int, 4, salesorder_id, 0, 0)
        		, null, null, CommandType.Text);


        }

    }

}
