/*
 * Reads and writes the max_items_per_order setting of one General.STWEBSHOPPAGE row, chosen by
 * page_id.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STWEBSHOPPAGE.
    /// </summary>
    public static class DLWebShopPages
    {
        /// <summary>
        /// Select max_items_per_order
        /// </summary>
        public static int? SelectMaxItemsPerOrder(SqlConnection aConnection, int page_id)
        {
            const string SelectMaxItemsPerOrderSql = @"SELECT max_items_per_order FROM General.STWEBSHOPPAGE WHERE page_id = @page_id";

            object lResult = aConnection.ExecuteScalar(SelectMaxItemsPerOrderSql, new AdapterParameters()


        .Add("@page_id", System.Data.SqlDbType.Int, 4, page_id)
        );
            // Convert.ToInt32 accepts whatever numeric type the column comes back as. A null
            // result means either that no page has that id or that its limit is NULL.
            if (lResult != null && !(lResult is DBNull))
            {
                return Convert.ToInt32(lResult);
            }
            return null;
        }

        /// <summary>
        /// Update max_items_per_order
        /// </summary>
        public static int UpdateMaxItemsPerOrder(SqlConnection aConnection, int? max_items_per_order, int page_id)
        {
            const string UpdateMaxItemsPerOrderSql = @"UPDATE General.STWEBSHOPPAGE SET max_items_per_order = @max_items_per_order WHERE page_id = @page_id";

            // Returns the number of pages updated, which is 0 when page_id does not exist.
            return aConnection.Execute(UpdateMaxItemsPerOrderSql, new AdapterParameters()


        .Add("@max_items_per_order", System.Data.SqlDbType.Int, 4, max_items_per_order)
        .Add("@page_id", System.Data.SqlDbType.Int, 4, page_id)
        );
        }
    } /* End of static class DLWebShopPages */

} /* End of namespace Drabezo.TorveNo.DataLayer */
