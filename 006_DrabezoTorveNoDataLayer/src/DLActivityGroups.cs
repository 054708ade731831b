/*
 * Reads and replaces the picture column of one planner.STSETGROUP row, chosen by group_id, through
 * Dapper on the supplied connection.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLActivityGroups
    {
        #region Members
        #endregion

        #region Methods

        public static byte[]? SelectPicture(SqlConnection aConnection, int id)
        {
            string SqlCmd = "SELECT picture FROM planner.STSETGROUP where group_id = @id";
            AdapterParameters parms = new();
            parms.Add("@id", SqlDbType.Int, 4, id);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            // A missing group row and a group whose picture is NULL both give null.
            if (result != null && result != DBNull.Value)
            {
                return (byte[])result;
            }
            else
            {
                return default(byte[]?);
            }
        }

        public static int UpdatePicture(SqlConnection aConnection, byte[] picture, int id)
        {
            string SqlCmd = "UPDATE [Planner].[STSETGROUP] SET picture = @picture WHERE group_id = @id";
            AdapterParameters parms = new();
            // The picture is sent as SqlDbType.Image with its size set to int.MaxValue.
            parms.Add("@picture", SqlDbType.Image, 2147483647, picture)
                .Add("@id", SqlDbType.Int, 4, id);
            // Returns 0 when no group has this id, since no row is updated.
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
