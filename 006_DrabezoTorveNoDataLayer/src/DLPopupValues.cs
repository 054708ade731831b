/*
 * Reads and replaces the picture stored on a popup value in planner.stpopupvalue.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLPopupValues
    {
        const string SelectImageSql = "select picture from planner.stpopupvalue where popup_id = @id";

        /// <summary>
        /// Gives null both for a NULL picture and for an unknown popup id, so callers can't tell
        /// the two apart.
        /// </summary>
        public static byte[] SelectImage(SqlConnection aConnection, int id)
        {
            object aObject = aConnection.ExecuteScalar(SelectImageSql, new AdapterParameters().Add("@id", SqlDbType.Int, 4, id, 0, 0));
            return (aObject is DBNull) ? null : ((byte[])aObject);
        }

        const string UpdatePictureSql = "UPDATE       Planner.STPOPUPVALUE\r\nSET                picture = @picture , picture_hash = @picture_hash\r\nWHERE        (popup_id = @id)";

        /// <summary>
        /// Stores picture and hash together in one statement, so a picture is never saved without
        /// its hash; returns 0 when the id matches no row.
        /// </summary>
        public static int UpdatePicture(SqlConnection aConnection, byte[] picture, string picture_hash, int id)
        {
            return aConnection.Execute(UpdatePictureSql, new AdapterParameters().Add("@picture", SqlDbType.VarBinary, 2147483647, picture, 0, 0).Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash, 0, 0).Add("@id", SqlDbType.Int, 4, id, 0, 0));
        }
    }
}
