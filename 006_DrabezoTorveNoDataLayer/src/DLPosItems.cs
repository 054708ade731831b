/*
 * Reads and updates single columns of Pos.STPOSITEM rows through Dapper on a caller-supplied
 * SqlConnection, and fills a typed DataTable with the items whose timer is running. The scalar
 * reads turn both DBNull and a missing row into null. Callers therefore cannot tell an absent item
 * from a NULL column. RestartTimer, GetStopped and FillByStarted share the stopped column:
 * clearing it on a timed item that has a started value puts that item back into the FillByStarted
 * result. UpdateImage and SelectImage share the picture column.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;

using Dapper;

namespace Drabezo.TorveNo.DataLayer
{

    public static class DLPosItems
    {
        private const string CountByGroupIdSql = @"SELECT COUNT(*) FROM Pos.STPOSITEM where group_id = @group_id";

        /// <summary>
        /// COUNT(*) always returns a row, so the result is 0 rather than null when nothing matches.
        /// If group_id is null, the comparison group_id = NULL is true for no row under the default
        /// ANSI_NULLS setting, so the count is 0.
        /// </summary>
        public static int? CountByGroupId(SqlConnection aConnection, int? group_id)
        {
        	object returnValue = aConnection.ExecuteScalar(CountByGroupIdSql
        		, new AdapterParameters()
        			.Add("@group_id", SqlDbType.Int, 4, group_id, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string CountByRevenueIdSql = @"SELECT COUNT(*) FROM Pos.STPOSITEM where revenue_id = @revenue_id";

        /// <summary>
        /// Same shape as CountByGroupId, keyed on revenue_id; a count of 0 means no item uses that
        /// revenue.
        /// </summary>
        public static int? CountByRevenueId(SqlConnection aConnection, int revenue_id)
        {
        	object returnValue = aConnection.ExecuteScalar(CountByRevenueIdSql
        		, new AdapterParameters()
        			.Add("@revenue_id", SqlDbType.Int, 4, revenue_id, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string DeleteByIdSql = @"DELETE FROM [Pos].[STPOSITEM] WHERE item_id = @item_id";

        public static int DeleteById(SqlConnection aConnection, int item_id)
        {
        	return aConnection.Execute(DeleteByIdSql
        		, new AdapterParameters()
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string GetStockSql = @"SELECT max(stock)  FROM Pos.STPOSITEM WHERE (item_id = @item_id)";

        /// <summary>
        /// MAX makes the query return a row even when no item matches, giving NULL. An unknown item
        /// and a NULL stock therefore both come back as null.
        /// </summary>
        public static int? GetStock(SqlConnection aConnection, int item_id)
        {
        	object returnValue = aConnection.ExecuteScalar(GetStockSql
        		, new AdapterParameters()
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string GetStoppedSql = @"SELECT max(stopped)  FROM Pos.STPOSITEM WHERE (item_id = @item_id)";

        /// <summary>
        /// Returns the stopped value boxed as read, or null when stopped is NULL or no item
        /// matches. RestartTimer sets this column back to NULL.
        /// </summary>
        public static object GetStopped(SqlConnection aConnection, int item_id)
        {
        	object returnValue = aConnection.ExecuteScalar(GetStoppedSql
        		, new AdapterParameters()
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
		return returnValue;
		}
		return null;
}

        private const string RestartTimerSql = @"
                      UPDATE    [Pos].STPOSITEM
                      SET          stopped = null
                      WHERE     (item_id = @item_id)";

        /// <summary>
        /// Clears stopped and nothing else; timer and started keep their values. A row with timer =
        /// 1 and a started value then appears again in FillByStarted.
        /// </summary>
        public static int RestartTimer(SqlConnection aConnection, int item_id)
        {
        	return aConnection.Execute(RestartTimerSql
        		, new AdapterParameters()
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string SelectImageSql = @"SELECT picture FROM Pos.STPOSITEM WHERE (item_id = @id)";

        /// <summary>
        /// Returns the picture column as read, without conversion. The result is null when the item
        /// has no picture or no item has that id.
        /// </summary>
        public static object SelectImage(SqlConnection aConnection, int id)
        {
        	object returnValue = aConnection.ExecuteScalar(SelectImageSql
        		, new AdapterParameters()
        			.Add("@id", SqlDbType.Int, 4, id, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
		return returnValue;
		}
		return null;
}

        private const string SelectLastPosItemIdSql = @"SELECT max(item_id) FROM Pos.STPOSITEM  ";

        /// <summary>
        /// Highest item_id in the table, or null when the table is empty.
        /// </summary>
        public static int? SelectLastPosItemId(SqlConnection aConnection)
        {
        	object returnValue = aConnection.ExecuteScalar(SelectLastPosItemIdSql
        		, null, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string UpdateImageSql = @"UPDATE [Pos].[STPOSITEM] SET picture = @image, [picture_hash] = @picture_hash WHERE item_id = @item_id";

        /// <summary>
        /// picture and picture_hash change in one statement, so both are replaced together for the
        /// item. A result of 0 means no item had that id.
        /// </summary>
        public static int UpdateImage(SqlConnection aConnection, byte[] image, string picture_hash, int item_id)
        {
        	return aConnection.Execute(UpdateImageSql
        		, new AdapterParameters()
        			.Add("@image", SqlDbType.VarBinary, int.MaxValue, image, 0, 0)
        			.Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash, 0, 0)
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string FillByStartedSql = @"SELECT SHORTCODE, active, ask_price, barcode, cost, cost1, cost2, group_id, is_coupon, item_id, last_modified_on, min_stock, owner_id, picture_hash, picture_sizemode, popup, popup_default, pos_description, pos_name, printer, purchase_cost, qr_code_checkin, qr_code_checkin_access, revenue, revenue_id, show_price, started, started_gate_nbr, started_member_id, stock, stock_item_id, stock_mode, stopped, timer, vat1, vat2, web_note, web_title, web_visible, web_visible_type, webshop_status, [cost3], [vat3], [color], [position], [shortcut], [voucher], [monday], [tuesday], [wednesday], [thursday], [friday], [saturday], [sunday], [monday_max], [tuesday_max], [wednesday_max], [thursday_max], [friday_max], [saturday_max], [sunday_max], [holiday], [holiday_max], [holiday2], [holiday2_max], [holiday3], [holiday3_max], [holiday4], [holiday4_max], [holiday5], [holiday5_max], [holiday6], [holiday6_max], [holiday7], [holiday7_max], [holiday8], [holiday8_max], [holiday9], [holiday9_max], [holiday10], [holiday10_max] FROM Pos.STPOSITEM WHERE (timer = 1) AND (stopped IS NULL) AND (started IS NOT NULL)";

        /// <summary>
        /// Selects only items with timer = 1, a started value and no stopped value, and replaces
        /// whatever aTable held. The return value is the number of rows loaded.
        /// </summary>
        public static int FillByStarted(SqlConnection aConnection, DLPos.STPOSITEMDataTable aTable)

        {
            // Clearing first keeps Load from merging these rows with an earlier fill, so the row
            // count reflects only this query.
            aTable.Clear();
            using (var reader = aConnection.ExecuteReader(FillByStartedSql
                , null, null, null, CommandType.Text))
            {
                aTable.Load(reader);
                return aTable.Rows.Count;
            }
        }

    }

}
