/*
 * Appends one row to the invoice change log in Pos.STINVOICEHISTORY. The row records who changed
 * which kind of value on an invoice, the old and new text, when the change happened, and for which
 * member.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper writes on Pos.STINVOICEHISTORY (the invoice change log). Static members only, using
    /// the AdapterParameters builder and the connection the caller owns.
    /// </summary>
    public static class DLInvoiceHistory
    {
        private const string InsertLogSql =
            @"INSERT INTO [pos].[stinvoicehistory] ([INVOICE_id], [emp_name], [value_type], [old_value], [new_value], [logged_on], member_id) VALUES (@INVOICE_id, @emp_name, @value_type, @old_value, @new_value, @date, @member_id)";
        /// <summary>
        /// Nothing is read back or checked, so each call adds a new row and repeated calls log the
        /// same change twice. The date argument is stored in logged_on. member_id is required here,
        /// unlike the nullable ids elsewhere in this layer.
        /// </summary>
        public static int InsertLog(SqlConnection aConnection, int INVOICE_id, string emp_name, string value_type, string old_value, string new_value, DateTime date, int member_id)
        {
            return aConnection.Execute(InsertLogSql,
                new AdapterParameters()
                    .Add("@INVOICE_id", SqlDbType.Int, 4, INVOICE_id)
                    .Add("@emp_name", SqlDbType.NVarChar, 50, emp_name)
                    .Add("@value_type", SqlDbType.NVarChar, 20, value_type)
                    .Add("@old_value", SqlDbType.NVarChar, 100, old_value)
                    .Add("@new_value", SqlDbType.NVarChar, 100, new_value)
                    .Add("@date", SqlDbType.DateTime, 8, date)
                    .Add("@member_id", SqlDbType.Int, 4, member_id),
                commandType: CommandType.Text);
        }
    }
}
