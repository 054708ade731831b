/*
 * Keeps one optional validity date per pos item in Pos.STPOSITEMCOUPON and maps its rows to
 * PosItemCouponRecord. Get and GetAll read rows, Save writes the date with an update-or-insert
 * batch, and Delete removes the row. All of them run on a connection the caller owns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>Row shape for Pos.STPOSITEMCOUPON (gift card pass validity).</summary>
    public sealed class PosItemCouponRecord
    {
        public int pos_item_id { get; set; }

        /// <summary>
        /// Nullable because the column may hold NULL.
        /// </summary>
        public DateTime? valid_till { get; set; }
    }

    /// <summary>
    /// Dapper CRUD on Pos.STPOSITEMCOUPON - the gift card pass validity window. Static members
    /// only, using the AdapterParameters builder and the connection the caller owns.
    /// </summary>
    public static class DLPosItemCoupons
    {
        public static PosItemCouponRecord Get(SqlConnection aConnection, int pos_item_id)
        {
            const string lSql = "SELECT pos_item_id, valid_till FROM Pos.STPOSITEMCOUPON WHERE pos_item_id = @pos_item_id";
            // Returns null when no row exists for the item, since the record is a class.
            return aConnection.QueryFirstOrDefault<PosItemCouponRecord>(lSql,
                new AdapterParameters().Add("@pos_item_id", SqlDbType.Int, 4, pos_item_id),
                commandType: CommandType.Text);
        }

        public static List<PosItemCouponRecord> GetAll(SqlConnection aConnection)
        {
            const string lSql = "SELECT pos_item_id, valid_till FROM Pos.STPOSITEMCOUPON";
            // Returns the whole table, in no set order, since the query has no ORDER BY.
            return aConnection.Query<PosItemCouponRecord>(lSql, commandType: CommandType.Text).ToList();
        }

        /// <summary>Updates the validity date, inserting the row if none exists.</summary>
        public static int Save(SqlConnection aConnection, int pos_item_id, DateTime? valid_till)
        {
            // The UPDATE runs first. Only when it touched no row does @@ROWCOUNT = 0 trigger the
            // INSERT, so an existing item is updated in place rather than duplicated.
            const string lSql =
                "UPDATE Pos.STPOSITEMCOUPON SET valid_till = @valid_till WHERE pos_item_id = @pos_item_id;\n" +
                "IF @@ROWCOUNT = 0 INSERT INTO Pos.STPOSITEMCOUPON (pos_item_id, valid_till) VALUES (@pos_item_id, @valid_till);";
            return aConnection.Execute(lSql,
                new AdapterParameters()
                    .Add("@pos_item_id", SqlDbType.Int, 4, pos_item_id)
                    .Add("@valid_till", SqlDbType.Date, 3, valid_till),
                commandType: CommandType.Text);
        }

        public static int Delete(SqlConnection aConnection, int pos_item_id)
        {
            const string lSql = "DELETE FROM Pos.STPOSITEMCOUPON WHERE pos_item_id = @pos_item_id";
            // Returns 0 when the item had no row, so a second delete of the same item just returns
            // 0.
            return aConnection.Execute(lSql,
                new AdapterParameters().Add("@pos_item_id", SqlDbType.Int, 4, pos_item_id),
                commandType: CommandType.Text);
        }
    }
}
