/*
 * Deletes item info rows from the POS item info table on the caller's connection through Dapper.
 * It removes either every row of one item or the single row given by item and sequence number, and
 * returns the affected count.
 */
using System.Data;
using Microsoft.Data.SqlClient;
namespace Drabezo.TorveNo.DataLayer
{
    public static class DLPosItemInfos
    {
        const string DeleteByPosItemIdSql = "DELETE FROM [Pos].[STPOSITEMINFO] WHERE item_id = @item_id";

        const string DeleteInfoSql = "DELETE FROM [Pos].[STPOSITEMINFO] WHERE " +
" item_id = @item_id AND sequence_no = @sequence_no";

        public static int DeleteByPosItemId(SqlConnection aConnection, int item_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@item_id", System.Data.SqlDbType.Int, 4, item_id);
            return Dapper.SqlMapper.Execute(aConnection, DeleteByPosItemIdSql, xParameters);
        }

        /// <summary>
        /// Both keys must match, so a sequence number belonging to another item removes nothing and
        /// 0 is returned.
        /// </summary>
        public static int DeleteInfo(SqlConnection aConnection, int item_id, int sequence_no)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@item_id", System.Data.SqlDbType.Int, 4, item_id);
            xParameters.Add("@sequence_no", System.Data.SqlDbType.Int, 4, sequence_no);
            return Dapper.SqlMapper.Execute(aConnection, DeleteInfoSql, xParameters);
        }
    }
}
