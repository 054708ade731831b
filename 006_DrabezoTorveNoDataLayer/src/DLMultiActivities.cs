/*
 * Handles multi-activities in planner.stmultiset: it reads the highest id and reads or replaces
 * the stored picture together with its hash.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMultiActivities
    {
        const string GetlastIdSql = "select max(multi_set_id) from planner.stmultiset";

        /// <summary>
        /// Returns null when the table is empty, because MAX over no rows is NULL.
        /// </summary>
        public static int? GetlastId(SqlConnection aConnection)
        {
            object aObject = aConnection.ExecuteScalar(GetlastIdSql);
            return (aObject is DBNull) ? null : (int?)aObject;
        }

        const string GetPictureSql = "select picture from planner.stmultiset where multi_set_id = @multi_set_id ";

        /// <summary>
        /// Returns null both when the picture column is NULL and when no row has that id.
        /// </summary>
        public static byte[] GetPicture(SqlConnection aConnection, int multi_set_id)
        {
            object aObject = aConnection.ExecuteScalar(GetPictureSql, new AdapterParameters().Add("@multi_set_id", SqlDbType.Int, 4, multi_set_id, 0, 0));
            return (aObject is DBNull) ? null : ((byte[])aObject);
        }

        const string UpdatePictureSql = "UPDATE [Planner].[STMULTISET] SET picture = @picture , picture_hash = @hash WHERE (multi_set_id = @multi_set_id)";

        /// <summary>
        /// Writes the picture and its hash in one statement so the two stay in step; returns 0 for
        /// an unknown id.
        /// </summary>
        public static int UpdatePicture(SqlConnection aConnection, byte[] picture, string hash, int multi_set_id)
        {
            return aConnection.Execute(UpdatePictureSql, new AdapterParameters().Add("@picture", SqlDbType.VarBinary, 2147483647, picture, 0, 0).Add("@hash", SqlDbType.NVarChar, 50, hash, 0, 0).Add("@multi_set_id", SqlDbType.Int, 4, multi_set_id, 0, 0));
        }
    }
}
