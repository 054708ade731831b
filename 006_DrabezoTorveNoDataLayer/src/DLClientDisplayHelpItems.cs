/*
 * Fetches and replaces the picture stored on a [General].[STCLIENTDISPLAYHELPITEM] row, picked by
 * help_item_id. Each method builds its parameters and runs one text command through Dapper on the
 * SqlConnection the caller passes in. Neither method keeps any state, so reads and writes may come
 * in any order.
 */
using System;
using System.Data;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLClientDisplayHelpItems
    {
        #region SqlStatements
        private const string SelectPictureSql = "SELECT picture FROM [General].[STCLIENTDISPLAYHELPITEM] WHERE help_item_id = @id";

        private const string UpdatePictureSql = "UPDATE [General].[STCLIENTDISPLAYHELPITEM] SET picture = @picture, picture_hash = @picture_hash WHERE help_item_id = @id";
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
            // A null from ExecuteScalar means no row has this id, and a DBNull means the row's
            // picture is NULL. Both become null here, so callers cannot tell a missing row from an
            // empty picture.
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
            // Returns Dapper's affected-row count, so 0 tells the caller that no row has this id
            // and nothing was saved.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
        #endregion
    }
}
