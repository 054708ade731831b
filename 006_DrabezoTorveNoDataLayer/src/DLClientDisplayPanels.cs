/*
 * Reads and sets the picture of a [General].[STCLIENTDISPLAYPANEL] row chosen by panel_id, each
 * method running one text command through Dapper on the caller's SqlConnection. The setter stores
 * the bytes together with picture_hash in one UPDATE.
 */
using System;
using System.Data;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLClientDisplayPanels
    {
        #region SqlStatements
        private const string SelectPictureSql = "SELECT picture FROM [General].[STCLIENTDISPLAYPANEL] WHERE panel_id = @id";

        private const string UpdatePictureSql = "UPDATE [General].[STCLIENTDISPLAYPANEL] SET picture = @picture, picture_hash = @picture_hash WHERE panel_id = @id";
        #endregion
        #region MethodSections
        public static object SelectPicture(Microsoft.Data.SqlClient.SqlConnection aConnection, int id)
        {
            const string sql = SelectPictureSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@id", System.Data.SqlDbType.Int, 4, id)
                ;
            var lResult = aConnection.ExecuteScalar(sql, aParameters, commandType: CommandType.Text);
            // Unlike the byte[] readers for help items and panel items, the value is handed back
            // as object without a cast. A null stands for both a missing row and a NULL picture.
            if (lResult != null && !(lResult is DBNull)) return lResult;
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
            // Returns the number of rows changed, which is 0 when panel_id matches nothing.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
        #endregion
    }
}
