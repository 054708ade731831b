/*
 * Writes invoice links and the revenue flag onto item rows of Pos.STBILLITEMS, matching rows
 * either by the invoice they point to or by the bill they belong to. Each method runs one
 * parameterised UPDATE on the caller's open connection and returns Dapper's affected-row count, so
 * 0 means no row matched.
 */
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper writes on Pos.STBILLITEMS - the line-level invoice link and revenue flag. Static
    /// members only.
    /// </summary>
    public static class DLBillItems
    {
        private const string ClearInvoiceSql =
            @"UPDATE [Pos].[STBILLITEMS] SET  [invoice_id] = null where invoice_id = @invoice_id";

        private const string UpdateInvoiceIdSql =
            @"UPDATE [Pos].[STBILLITEMS] SET invoice_id=  @invoice_id  WHERE (bill_id = @bill_id)";

        private const string UpdateRevenueSql =
            "UPDATE pos.stbillitems\r\nset revenue = @revenue where bill_id = @bill_id";

        /// <summary>Unlink all bill items of one invoice.</summary>
        public static int ClearInvoice(SqlConnection aConnection, int? invoice_id)
        {
            // Every item row of the invoice loses its link. With the default ANSI_NULLS setting, a
            // null invoice_id matches no rows and the call returns 0.
            return aConnection.Execute(ClearInvoiceSql,
                new AdapterParameters().Add("@invoice_id", SqlDbType.Int, 4, invoice_id),
                commandType: CommandType.Text);
        }

        public static int UpdateInvoiceId(SqlConnection aConnection, int? invoice_id, int bill_id)
        {
            // Relinks all items of one bill at once; passing null unlinks them.
            return aConnection.Execute(UpdateInvoiceIdSql,
                new AdapterParameters()
                    .Add("@invoice_id", SqlDbType.Int, 4, invoice_id)
                    .Add("@bill_id", SqlDbType.Int, 4, bill_id),
                commandType: CommandType.Text);
        }

        public static int UpdateRevenue(SqlConnection aConnection, bool revenue, int bill_id)
        {
            // The flag is written to every item row of the bill, not to a single line.
            return aConnection.Execute(UpdateRevenueSql,
                new AdapterParameters()
                    .Add("@revenue", SqlDbType.Bit, 1, revenue)
                    .Add("@bill_id", SqlDbType.Int, 4, bill_id),
                commandType: CommandType.Text);
        }
    }
}
