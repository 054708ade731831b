/*
 * Maintains rows of Pos.STPOSITEMSUBITEM through Dapper commands on a caller-supplied connection.
 * Each row links a parent item_id to a sub_item_id with a sequence number and a cost. The three
 * deletes differ only in which side of the link they match. Every method returns the affected-row
 * count.
 */
using System.Data;
using Microsoft.Data.SqlClient;

using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLPosItemSubItems
    {
        private const string DeleteAllLinkedPosItemsSql = @"DELETE FROM [Pos].[STPOSITEMSUBITEM] WHERE item_id = @item_id OR sub_item_id = @item_id";

        /// <summary>
        /// Matches item_id on either side, so both the item's own sub-item links and the links
        /// where it is a sub-item are removed. With rows (5,8), (8,2) and (3,5), item 5 removes
        /// (5,8) and (3,5).
        /// </summary>
        public static int DeleteAllLinkedPosItems(SqlConnection aConnection, int item_id)
        {
        	return aConnection.Execute(DeleteAllLinkedPosItemsSql
        		, new AdapterParameters()
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string DeleteByPosItemIdSql = @"DELETE FROM [Pos].[STPOSITEMSUBITEM] WHERE  item_id = @item_id ";

        /// <summary>
        /// Matches only the parent side: with rows (5,8) and (3,5), item 5 removes (5,8) and leaves
        /// (3,5).
        /// </summary>
        public static int DeleteByPosItemId(SqlConnection aConnection, int item_id)
        {
        	return aConnection.Execute(DeleteByPosItemIdSql
        		, new AdapterParameters()
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string DeleteSubItemSql = @"DELETE FROM [Pos].[STPOSITEMSUBITEM] WHERE item_id = @item_id AND  sub_item_id = @sub_item_id";

        /// <summary>
        /// Removes the one link whose two ids both match; a result of 0 means that pair was not
        /// present.
        /// </summary>
        public static int DeleteSubItem(SqlConnection aConnection, int item_id, int sub_item_id)
        {
        	return aConnection.Execute(DeleteSubItemSql
        		, new AdapterParameters()
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        			.Add("@sub_item_id", SqlDbType.Int, 4, sub_item_id, 0, 0)
        		, null, null, CommandType.Text);


        }

        private const string InsertItemSql = @"INSERT INTO Pos.STPOSITEMSUBITEM
                         (item_id, sub_item_id, sequence_no, cost)
VALUES        (@item_id,@sub_item_id,@sequence_no,@cost)";

        /// <summary>
        /// Stores the values as given; cost may be null and is sent as Money.
        /// </summary>
        public static int InsertItem(SqlConnection aConnection, int item_id, int sub_item_id, int sequence_no, decimal? cost)
        {
        	return aConnection.Execute(InsertItemSql
        		, new AdapterParameters()
        			.Add("@item_id", SqlDbType.Int, 4, item_id, 0, 0)
        			.Add("@sub_item_id", SqlDbType.Int, 4, sub_item_id, 0, 0)
        			.Add("@sequence_no", SqlDbType.Int, 4, sequence_no, 0, 0)
        			.Add("@cost", SqlDbType.Money, 8, cost, 0, 0)
        		, null, null, CommandType.Text);


        }

    }

}
