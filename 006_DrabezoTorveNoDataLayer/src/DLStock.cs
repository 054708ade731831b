/*
 * Keeps stock levels in Pos.STSTOCK per item_id and owner_id pair, through Dapper commands on a
 * caller-supplied SqlConnection. CountExists reports whether a row for the pair is present.
 * UpdateStock2 and SubstractStock change nothing when no row is present, and InsertStock adds one.
 * SubstractStock computes the new value inside the database from the stored value, while GetStock
 * reads it.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;

using Dapper;

namespace Drabezo.TorveNo.DataLayer
{

    public static class DLStock
    {
        private const string CountExistsSql = @"SELECT count(*)
FROM pos.ststock
where item_id = @id and owner_id = @owner
";

        /// <summary>
        /// COUNT(*) gives 0, not null, for a missing pair, so the result is null only if the
        /// command returns nothing at all.
        /// </summary>
        public static int? CountExists(SqlConnection aConnection, int id, int owner)
        {
        	object returnValue = aConnection.ExecuteScalar(CountExistsSql
        		, new AdapterParameters()
        			.Add("@id", SqlDbType.Int, 4, id, 0, 0)
        			.Add("@owner", SqlDbType.Int, 4, owner, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string GetStockSql = @"SELECT stock_value FROM Pos.STSTOCK WHERE (item_id = @id) AND (owner_id = @owner)";

        /// <summary>
        /// Unlike the item-table GetStock, no aggregate is used here. A missing pair therefore
        /// yields no row and a null scalar, while a NULL stock_value yields DBNull. Both end as
        /// null.
        /// </summary>
        public static int? GetStock(SqlConnection aConnection, int id, int owner)
        {
        	object returnValue = aConnection.ExecuteScalar(GetStockSql
        		, new AdapterParameters()
        			.Add("@id", SqlDbType.Int, 4, id, 0, 0)
        			.Add("@owner", SqlDbType.Int, 4, owner, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string InsertStockSql = @"INSERT INTO Pos.STSTOCK
                         (item_id, owner_id, stock_value, last_update, min_stock)
VALUES        (@id,@owner,@stock,@now,@min_stock)";

        /// <summary>
        /// The INSERT returns no result set, so the scalar read is null and the method returns null
        /// even when the row was added. A failed insert surfaces as an exception from the command.
        /// </summary>
        public static object InsertStock(SqlConnection aConnection, int id, int owner, int? stock, DateTime now, int? min_stock)
        {
        	object returnValue = aConnection.ExecuteScalar(InsertStockSql
        		, new AdapterParameters()
        			.Add("@id", SqlDbType.Int, 4, id, 0, 0)
        			.Add("@owner", SqlDbType.Int, 4, owner, 0, 0)
        			.Add("@stock", SqlDbType.Int, 4, stock, 0, 0)
        			.Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
        			.Add("@min_stock", SqlDbType.Int, 4, min_stock, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
		return returnValue;
		}
		return null;
}

        private const string SubstractStockSql = @"UPDATE pos.ststock set stock_value = (stock_value - @quantity) where item_id = @id and owner_id = @owner";

        /// <summary>
        /// The subtraction runs in the UPDATE against the current stored value: stock 10 with
        /// quantity 3 becomes 7. A null quantity makes the expression NULL, so stock_value becomes
        /// NULL.
        /// </summary>
        public static int SubstractStock(SqlConnection aConnection, int? quantity, int id, int owner)
        {
        	return aConnection.Execute(SubstractStockSql
        		, new AdapterParameters()
        			.Add("@quantity", SqlDbType.Int, 4, quantity, 0, 0)
        			.Add("@id", SqlDbType.Int, 4, id, 0, 0)
        			.Add("@owner", SqlDbType.Int, 4, owner, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string UpdateStock2Sql = @"UPDATE       Pos.STSTOCK
SET                stock_value = @stock, last_update = @now, min_stock = @min_stock
WHERE        (item_id = @id) AND (owner_id = @owner)";

        /// <summary>
        /// Overwrites stock_value, last_update and min_stock for the pair with the given values,
        /// including a null stock or min_stock. The result is 0 when the pair has no row.
        /// </summary>
        public static int UpdateStock2(SqlConnection aConnection, int? stock, DateTime now, int? min_stock, int id, int owner)
        {
        	return aConnection.Execute(UpdateStock2Sql
        		, new AdapterParameters()
        			.Add("@stock", SqlDbType.Int, 4, stock, 0, 0)
        			.Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
        			.Add("@min_stock", SqlDbType.Int, 4, min_stock, 0, 0)
        			.Add("@id", SqlDbType.Int, 4, id, 0, 0)
        			.Add("@owner", SqlDbType.Int, 4, owner, 0, 0)
        		, null, null, CommandType.Text);


        }

    }

}
