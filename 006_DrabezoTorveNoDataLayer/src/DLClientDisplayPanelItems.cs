/*
 * Loads and overwrites the picture of a [General].[STCLIENTDISPLAYPANELITEM] row keyed by
 * panel_item_id. Both methods run one parameterized text command via Dapper on a caller-supplied
 * SqlConnection and hold no state of their own. UpdatePicture writes the image bytes and their
 * hash in the same statement, so the two columns change together.
 */
using System;
using System.Data;

using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLClientDisplayPanelItems
    {
        #region SqlStatements
        private const string SelectPictureSql = "SELECT picture FROM [General].[STCLIENTDISPLAYPANELITEM] WHERE panel_item_id = @id";

        private const string UpdatePictureSql = "UPDATE [General].[STCLIENTDISPLAYPANELITEM] SET picture = @picture, picture_hash = @picture_hash WHERE panel_item_id = @id";
        #endregion
        #region MethodSections
        public static byte[] SelectPicture(Microsoft.Data.SqlClient.SqlConnection aConnection, int id)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = SelectPictureSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@id", System.Data.SqlDbType.Int, 4, id)
                ;
            var lResult = connection.ExecuteScalar(sql, aParameters, commandType: CommandType.Text);
            // A missing row (null) and a NULL picture (DBNull) are both reported as null; any
            // other value is cast to byte[].
            if (lResult != null && !(lResult is DBNull)) return (byte[])lResult;
            return null;
        }

        public static int UpdatePicture(Microsoft.Data.SqlClient.SqlConnection aConnection, byte[] picture, string picture_hash, int id)
        {
            const string sql = UpdatePictureSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@picture", System.Data.SqlDbType.VarBinary, System.Int32.MaxValue, picture)
                .Add("@picture_hash", System.Data.SqlDbType.NVarChar, 50, picture_hash)
                .Add("@id", System.Data.SqlDbType.Int, 4, id)
                ;
            // Returns the count of updated rows, for example 0 for an unknown panel_item_id.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
        #endregion
    }
}
