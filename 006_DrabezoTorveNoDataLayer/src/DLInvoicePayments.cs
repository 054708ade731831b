/*
 * Rewrites the amount, note and pay_id of one existing invoice payment, found by its payment_id.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper writes on Pos.STINVOICEPAYMENT. Static members only, using the AdapterParameters
    /// builder and the connection the caller owns.
    /// </summary>
    public static class DLInvoicePayments
    {
        private const string UpdatePaymentSql =
            "UPDATE [Pos].[STINvoicepayment] SET  [amount] = @amount, [note] = @note, [pay_id] = @pay_id \r\nWHERE (([payment_id] = @Original_payment_id));\r\n";
        public static int UpdatePayment(SqlConnection aConnection, decimal amount, string note, int pay_id, int Original_payment_id)
        {
            if (note == null)
            {
                // A null note is rejected before any database call, so no partial update happens.
                throw new ArgumentNullException("note");
            }

            // Returns the affected-row count, which is 0 when Original_payment_id matches no row.
            return aConnection.Execute(UpdatePaymentSql,
                new AdapterParameters()
                    .Add("@amount", SqlDbType.Money, 8, amount)
                    .Add("@note", SqlDbType.NVarChar, 250, note)
                    .Add("@pay_id", SqlDbType.Int, 4, pay_id)
                    .Add("@Original_payment_id", SqlDbType.Int, 4, Original_payment_id),
                commandType: CommandType.Text);
        }
    }
}
