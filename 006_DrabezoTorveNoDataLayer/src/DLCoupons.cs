/*
 * Reads and writes coupon rows in Pos.STCOUPON: the highest coupon id, links to a bill and to a
 * granted STPOSITEM, and the insert of a new coupon with the next free coupon number.
 * InsertNumbered runs a single batch that reserves the number, inserts the row and returns both
 * keys inside one transaction, so callers need no transaction of their own for it. The other
 * methods are single statements on the caller's connection.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper read/write on Pos.STCOUPON - number assignment and the invoice link. Static members only.
    /// </summary>
    public static class DLCoupons
    {
        private const string SelectLastCouponIdSql = @"SELECT max(coupon_id) FROM POS.STCOUPON";

        private const string UpdateBillIdSql =
            @"UPDATE [pos].[stcoupon] SET [bill_id] = @bill_id  WHERE (coupon_id = @coupon_id)";

        /// <summary>
        /// Allocates the next coupon number (MAX(coupon_nbr)+1) and inserts the row in one transaction.
        /// </summary>
        private const string InsertNumberedSql =
            "SET XACT_ABORT ON;\r\n" +
            "BEGIN TRANSACTION;\r\n" +
            "DECLARE @nbr bigint = (SELECT ISNULL(MAX(coupon_nbr), 0) + 1 FROM Pos.STCOUPON WITH (UPDLOCK, HOLDLOCK));\r\n" +
            "INSERT INTO Pos.STCOUPON (created_on, created_by, amount, remainder, note, expiry_date, coupon_nbr, order_id, owner_id, check_key, member_id)\r\n" +
            "VALUES (@created_on, @created_by, @amount, @amount, @note, @expiry_date, @nbr, @order_id, @owner_id, @check_key, @member_id);\r\n" +
            "DECLARE @id int = CAST(SCOPE_IDENTITY() AS int);\r\n" +
            "COMMIT TRANSACTION;\r\n" +
            "SELECT @id, @nbr;";

        public static int? SelectLastCouponId(SqlConnection aConnection)
        {
            object lValue = aConnection.ExecuteScalar(SelectLastCouponIdSql, commandType: CommandType.Text);
            // MAX over an empty table gives NULL, which arrives as DBNull and is turned into null.
            if (lValue == null || lValue is DBNull)
            {
                return null;
            }
            // Unboxing with (int) requires the column to come back as int; any other numeric type
            // would throw InvalidCastException.
            return (int)lValue;
        }

        public static int UpdateBillId(SqlConnection aConnection, int? bill_id, int coupon_id)
        {
            // A null bill_id unlinks the coupon from its bill.
            return aConnection.Execute(UpdateBillIdSql,
                new AdapterParameters()
                    .Add("@bill_id", SqlDbType.Int, 4, bill_id)
                    .Add("@coupon_id", SqlDbType.Int, 4, coupon_id),
                commandType: CommandType.Text);
        }

        /// <summary>Inserts a coupon and returns its new id plus the allocated coupon number.</summary>
        public static (int coupon_id, long coupon_nbr) InsertNumbered(SqlConnection aConnection,
            DateTime created_on, string created_by, decimal amount, string note, DateTime expiry_date,
            int? order_id, int owner_id, string check_key, int? member_id)
        {
            // The batch takes MAX(coupon_nbr)+1 under UPDLOCK, HOLDLOCK, so a concurrent insert
            // waits instead of reading the same maximum. For example, a highest number of 41 gives
            // 42, and an empty table gives ISNULL(NULL,0)+1 = 1. XACT_ABORT rolls the whole
            // transaction back on any runtime error. remainder starts equal to amount because
            // @amount is bound twice. QuerySingle maps the one final row by position to
            // (coupon_id, coupon_nbr) and throws if it gets no row.
            return aConnection.QuerySingle<(int, long)>(InsertNumberedSql, new AdapterParameters()
                .Add("@created_on", SqlDbType.DateTime, 8, created_on)
                .Add("@created_by", SqlDbType.NVarChar, -1, created_by)
                .Add("@amount", SqlDbType.Money, 8, amount)
                .Add("@note", SqlDbType.NVarChar, -1, note)
                .Add("@expiry_date", SqlDbType.DateTime, 8, expiry_date)
                .Add("@order_id", SqlDbType.Int, 4, order_id)
                .Add("@owner_id", SqlDbType.Int, 4, owner_id)
                .Add("@check_key", SqlDbType.NVarChar, -1, check_key)
                .Add("@member_id", SqlDbType.Int, 4, member_id),
                commandType: CommandType.Text);
        }

        /// <summary>Link a coupon to a granted STPOSITEM (pass null to unlink).</summary>
        public static int UpdatePosItemId(SqlConnection aConnection, int? pos_item_id, int coupon_id)
        {
            const string lSql = "UPDATE Pos.STCOUPON SET pos_item_id = @pos_item_id WHERE coupon_id = @coupon_id";
            // Returns the affected-row count, which is 0 when no coupon has that id.
            return aConnection.Execute(lSql,
                new AdapterParameters()
                    .Add("@pos_item_id", SqlDbType.Int, 4, pos_item_id)
                    .Add("@coupon_id", SqlDbType.Int, 4, coupon_id),
                commandType: CommandType.Text);
        }

        /// <summary>The STPOSITEM linked to a coupon, or null.</summary>
        public static int? SelectPosItemId(SqlConnection aConnection, int coupon_id)
        {
            const string lSql = "SELECT pos_item_id FROM Pos.STCOUPON WHERE coupon_id = @coupon_id";
            object lValue = aConnection.ExecuteScalar(lSql,
                new AdapterParameters().Add("@coupon_id", SqlDbType.Int, 4, coupon_id),
                commandType: CommandType.Text);
            // Convert.ToInt32 accepts any numeric type the driver returns; both a missing row and
            // a NULL column yield null.
            return lValue == null || lValue is DBNull ? null : (int?)Convert.ToInt32(lValue);
        }
    }
}
