/*
 * Updates bill headers in Pos.STBILL and reads the highest bill id, each call running one text
 * command on a connection the caller opens and owns. Writes match on bill_id, except
 * ClearInvoiceNo, which matches on the invoice a bill points to. Every write returns Dapper's
 * affected-row count, so 0 means no bill matched.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper writes on Pos.STBILL (invoice link, interfaced flag, revenue flag) plus the bill-id
    /// lookup. Static members only, using the AdapterParameters builder and the connection the
    /// caller owns.
    /// </summary>
    public static class DLBills
    {
        private const string ClearInvoiceNoSql =
            @"UPDATE [Pos].[STBILL] SET  [invoice_id] = null where invoice_id = @invoice_id";

        private const string SelectLastBillIdSql = @"SELECT max(bill_id) FROM pos.STBILL";

        private const string SetInterfacedSql =
            @"UPDATE [Pos].[STBILL] SET  interfaced_on= @interfaced_on WHERE (bill_id = @bill_id)";

        private const string UpdateInvoiceIdSql =
            @"UPDATE [Pos].[STBILL] SET invoice_id=  @invoice_id  WHERE (bill_id = @bill_id)";

        private const string UpdateRevenueSql =
            @"UPDATE [Pos].[STBILL] SET revenue = @revenue, reason = @reason WHERE (bill_id = @bill_id)";

        /// <summary>Unlink all bills of one invoice.</summary>
        public static int ClearInvoiceNo(SqlConnection aConnection, int? invoice_id)
        {
            // With the default ANSI_NULLS setting, a null invoice_id matches no bill and nothing
            // is cleared.
            return aConnection.Execute(ClearInvoiceNoSql,
                new AdapterParameters().Add("@invoice_id", SqlDbType.Int, 4, invoice_id),
                commandType: CommandType.Text);
        }

        /// <summary>Max bill id, null when there are none.</summary>
        public static object SelectLastBillId(SqlConnection aConnection)
        {
            // MAX over an empty table yields SQL NULL, which arrives here as DBNull rather than
            // null.
            object lValue = aConnection.ExecuteScalar(SelectLastBillIdSql, commandType: CommandType.Text);
            if (lValue == null || lValue is DBNull)
            {
                // Both null and DBNull collapse to plain null, so callers have only one case to
                // test.
                return null;
            }
            // The value comes back boxed, in whatever type the column maps to, and callers cast
            // it.
            return lValue;
        }

        public static int SetInterfaced(SqlConnection aConnection, DateTime? interfaced_on, int bill_id)
        {
            // A null interfaced_on writes NULL, which clears the interfaced mark.
            return aConnection.Execute(SetInterfacedSql,
                new AdapterParameters()
                    .Add("@interfaced_on", SqlDbType.DateTime, 8, interfaced_on)
                    .Add("@bill_id", SqlDbType.Int, 4, bill_id),
                commandType: CommandType.Text);
        }

        public static int UpdateInvoiceId(SqlConnection aConnection, int? invoice_id, int bill_id)
        {
            // Passing null unlinks the bill from its invoice.
            return aConnection.Execute(UpdateInvoiceIdSql,
                new AdapterParameters()
                    .Add("@invoice_id", SqlDbType.Int, 4, invoice_id)
                    .Add("@bill_id", SqlDbType.Int, 4, bill_id),
                commandType: CommandType.Text);
        }

        public static int UpdateRevenue(SqlConnection aConnection, bool revenue, string reason, int bill_id)
        {
            // The revenue flag and the reason always change together in one statement.
            return aConnection.Execute(UpdateRevenueSql,
                new AdapterParameters()
                    .Add("@revenue", SqlDbType.Bit, 1, revenue)
                    .Add("@reason", SqlDbType.NVarChar, 100, reason)
                    .Add("@bill_id", SqlDbType.Int, 4, bill_id),
                commandType: CommandType.Text);
        }
    }
}
