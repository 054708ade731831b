/*
 * Navigates and updates sales orders in Pos.STSALESORDER. The first, last, next and previous
 * lookups each return a neighbouring salesorder_id as an object, or null when there is none, which
 * lets a caller step through orders one at a time. An owner_id of 0 means all owners. The invoice
 * methods either link one order to an invoice or detach every order from a given invoice.
 */
namespace Drabezo.TorveNo.DataLayer {
    using System;
    using System.Data;
    using Dapper;
    using Microsoft.Data.SqlClient;
    
    
    /// <summary>
    ///Represents the DataAccessLayer class workwith database.
    ///</summary>
    public static class DLSalesOrders {
        
        /// <summary>
        /// Clears both invoice columns on every order that points at this invoice, so all of its
        /// orders are released together.
        /// </summary>
        private const string ClearInvoiceSql = @"UPDATE Pos.STSALESORDER
SET invoiced_id = NULL, invoiced_on = NULL
WHERE invoiced_id = @invoice_id";

        /// <summary>
        /// An owner_id of 0 matches every order; any other value matches only that owner's orders.
        /// </summary>
        private const string SelectFirstSalesorderIdSql = @"SELECT min(salesorder_id) FROM pos.STSALESORDER where owner_id = @owner_id or @owner_id = 0";

        private const string SelectLastOrderIdSql = @"SELECT max(salesorder_id) FROM pos.STSALESORDER where owner_id = @owner_id or @owner_id = 0";

        /// <summary>
        /// The pattern is applied with LIKE to the text of salesorder_id. For example '15%' matches
        /// 15, 150 and 1523, and MAX returns 1523.
        /// </summary>
        private const string SelectMaxSalesOrderIdFilterSql = @"SELECT max(salesorder_id) FROM pos.STSALESORDER where salesorder_id LIKE @filtersalesorder";

        private const string SelectNextIdSql = @"SELECT min(salesorder_id) FROM pos.STSALESORDER where (@owner_id =  0 or owner_id = @owner_id) and salesorder_id > @id";

        private const string SelectPreviousIdSql = @"SELECT max(salesorder_id) FROM pos.STSALESORDER where (@owner_id =0 or owner_id = @owner_id) and salesorder_id < @id";

        private const string SetInvoicedSql = @"UPDATE [Pos].[STSALESORDER] SET invoiced_id = @invoiced_id, [invoiced_on] = @invoiced_on WHERE (([salesorder_id] = @Original_salesorder_id));
";

        /// <summary>
        /// Returns how many orders were detached, which is zero when no order carries the invoice
        /// id.
        /// </summary>
        public static int ClearInvoice(SqlConnection aConnection, System.Nullable<int> invoice_id) {
            return aConnection.Execute(ClearInvoiceSql, new AdapterParameters().Add("@invoice_id", SqlDbType.Int, 4, invoice_id), null, null, CommandType.Text);
        }

        public static object SelectFirstSalesorderId(SqlConnection aConnection, int owner_id) {
            var result = aConnection.ExecuteScalar(SelectFirstSalesorderIdSql, new AdapterParameters().Add("@owner_id", SqlDbType.Int, 4, owner_id), null, null, CommandType.Text);
            // NULL from MIN over no rows arrives as DBNull, and it is turned into null like a
            // missing result.
            if ((result != null) 
                        && (result.GetType() != typeof(DBNull))) {
                return result;
            }
            return null;
        }

        public static object SelectLastOrderId(SqlConnection aConnection, int owner_id) {
            var result = aConnection.ExecuteScalar(SelectLastOrderIdSql, new AdapterParameters().Add("@owner_id", SqlDbType.Int, 4, owner_id), null, null, CommandType.Text);
            if ((result != null) 
                        && (result.GetType() != typeof(DBNull))) {
                return result;
            }
            return null;
        }

        public static object SelectMaxSalesOrderIdFilter(SqlConnection aConnection, string filtersalesorder) {
            // A null pattern is rejected before the query runs. The pattern is then sent as
            // NVarChar with a declared size of 50.
            if ((filtersalesorder == null)) {
                throw new ArgumentNullException("filtersalesorder");
            }
            var result = aConnection.ExecuteScalar(SelectMaxSalesOrderIdFilterSql, new AdapterParameters().Add("@filtersalesorder", SqlDbType.NVarChar, 50, filtersalesorder), null, null, CommandType.Text);
            if ((result != null) 
                        && (result.GetType() != typeof(DBNull))) {
                return result;
            }
            return null;
        }

        public static object SelectNextId(SqlConnection aConnection, int owner_id, int id) {
            var result = aConnection.ExecuteScalar(SelectNextIdSql, new AdapterParameters().Add("@owner_id", SqlDbType.Int, 4, owner_id).Add("@id", SqlDbType.Int, 4, id), null, null, CommandType.Text);
            if ((result != null) 
                        && (result.GetType() != typeof(DBNull))) {
                return result;
            }
            return null;
        }

        public static object SelectPreviousId(SqlConnection aConnection, int owner_id, int id) {
            var result = aConnection.ExecuteScalar(SelectPreviousIdSql, new AdapterParameters().Add("@owner_id", SqlDbType.Int, 4, owner_id).Add("@id", SqlDbType.Int, 4, id), null, null, CommandType.Text);
            if ((result != null) 
                        && (result.GetType() != typeof(DBNull))) {
                return result;
            }
            return null;
        }

        public static int SetInvoiced(SqlConnection aConnection, System.Nullable<int> invoiced_id, System.Nullable<System.DateTime> invoiced_on, int Original_salesorder_id) {
            // Writes invoiced_id and invoiced_on to the single order named by
            // Original_salesorder_id. Returns 0 when no order has that id.
            return aConnection.Execute(SetInvoicedSql, new AdapterParameters().Add("@invoiced_id", SqlDbType.Int, 4, invoiced_id).Add("@invoiced_on", SqlDbType.DateTime, 8, invoiced_on).Add("@Original_salesorder_id", SqlDbType.Int, 4, Original_salesorder_id), null, null, CommandType.Text);
        }
    }
}
