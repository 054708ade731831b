/*
 * Runs fixed SQL against the Pos.STORDER table over a caller-supplied SqlConnection through
 * Dapper: one delete, one insert and five scalar lookups of order ids. Each method builds its
 * parameters with AdapterParameters and passes no transaction and no timeout. Connection state,
 * transactions and lifetime therefore stay with the caller. The lookups return null instead of
 * throwing when the database yields no value. A caller can start from SelectMinOrderId or
 * SelectMaxOrderId and step with SelectNextId or SelectPreviousId until null comes back.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;

using Dapper;

namespace Drabezo.TorveNo.DataLayer
{

    public static class DLOrders
    {
        private const string DeleteOrderSql = @"DELETE FROM [Pos].[STORDER] WHERE (([order_id] = @Original_order_id))";

        /// <summary>
        /// Returns Dapper's affected-row count: 1 when an order with that id existed, 0 when none
        /// did. Only the STORDER row is removed.
        /// </summary>
        public static int DeleteOrder(SqlConnection aConnection, int Original_order_id)
        {
        	return aConnection.Execute(DeleteOrderSql
        		, new AdapterParameters()
        			.Add("@Original_order_id", SqlDbType.Int, 4, Original_order_id, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string InsertNewOrderSql = @"INSERT INTO Pos.STORDER
                         (member_id, total_amount, owner_id, payment_id, created_on, created_by, order_status, memo, source)
VALUES        (@member_id,@total_amount,@owner_id,@payment_id,@created_on,@created_by,@order_status,@memo,@source)";

        /// <summary>
        /// order_id is not in the column list, so it is not supplied here. The result is the
        /// affected-row count, not the new id. total_amount may be null, and each string goes out
        /// with its declared NVarChar size.
        /// </summary>
        public static int InsertNewOrder(SqlConnection aConnection, int member_id, decimal? total_amount, int owner_id, string payment_id, DateTime created_on, string created_by, string order_status, string memo, string source)
        {
        	return aConnection.Execute(InsertNewOrderSql
        		, new AdapterParameters()
        			.Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
        			.Add("@total_amount", SqlDbType.Money, 8, total_amount, 0, 0)
        			.Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0)
        			.Add("@payment_id", SqlDbType.NVarChar, 250, payment_id, 0, 0)
        			.Add("@created_on", SqlDbType.DateTime, 8, created_on, 0, 0)
        			.Add("@created_by", SqlDbType.NVarChar, 100, created_by, 0, 0)
        			.Add("@order_status", SqlDbType.NVarChar, 50, order_status, 0, 0)
        			.Add("@memo", SqlDbType.NVarChar, int.MaxValue, memo, 0, 0)
        			.Add("@source", SqlDbType.NVarChar, int.MaxValue, source, 0, 0)
        		, null, null, CommandType.Text);


        }

        /// <summary>
        /// MAX over no rows yields NULL, so a member with no orders gets null. With orders 4, 9 and
        /// 12 for that member, the result is 12.
        /// </summary>
        private const string SelectLastOrderIdSql = @"SELECT max(order_id) FROM pos.STORDER where member_id = @member_id";

        public static int? SelectLastOrderId(SqlConnection aConnection, int member_id)
        {
        	object returnValue = aConnection.ExecuteScalar(SelectLastOrderIdSql
        		, new AdapterParameters()
        			.Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
        		, null, null, CommandType.Text);


        	// A NULL aggregate comes back as DBNull, and a missing row comes back as null; both
        	// become a null result. The cast unboxes, so the scalar must be a boxed int.
        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string SelectMaxOrderIdSql = @"SELECT        MAX(order_id)
FROM            Pos.STORDER";

        /// <summary>
        /// Highest order id across all members, or null only when STORDER has no rows.
        /// </summary>
        public static int? SelectMaxOrderId(SqlConnection aConnection)
        {
        	object returnValue = aConnection.ExecuteScalar(SelectMaxOrderIdSql
        		, null, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string SelectMinOrderIdSql = @"SELECT        MIN(order_id)
FROM            Pos.STORDER";

        /// <summary>
        /// Lowest order id across all members, or null only when STORDER has no rows.
        /// </summary>
        public static int? SelectMinOrderId(SqlConnection aConnection)
        {
        	object returnValue = aConnection.ExecuteScalar(SelectMinOrderIdSql
        		, null, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string SelectNextIdSql = @"SELECT min(order_id) FROM Pos.STORDER
where order_id > @order_id";

        /// <summary>
        /// Returns the smallest id above order_id and skips gaps. With ids 3, 7 and 9, order_id 7
        /// gives 9 and order_id 5 gives 7, so order_id need not exist. order_id 9 gives null
        /// because MIN has no rows to use.
        /// </summary>
        public static int? SelectNextId(SqlConnection aConnection, int order_id)
        {
        	object returnValue = aConnection.ExecuteScalar(SelectNextIdSql
        		, new AdapterParameters()
        			.Add("@order_id", SqlDbType.Int, 4, order_id, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

        private const string SelectPreviousIdSql = @"SELECT max(order_id) FROM Pos.STORDER 
where order_id < @order_id";

        /// <summary>
        /// Mirror of SelectNextId: with ids 3, 7 and 9, order_id 7 gives 3 and order_id 3 gives
        /// null.
        /// </summary>
        public static int? SelectPreviousId(SqlConnection aConnection, int order_id)
        {
        	object returnValue = aConnection.ExecuteScalar(SelectPreviousIdSql
        		, new AdapterParameters()
        			.Add("@order_id", SqlDbType.Int, 4, order_id, 0, 0)
        		, null, null, CommandType.Text);


        	if (returnValue != null && !(returnValue is DBNull))
                {
                    return (int)returnValue;
		}
		return null;
}

    }

}
