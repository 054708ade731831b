/*
 * Reads from Member.STOPTION: the highest option_id in the whole table, and the picture of one
 * option.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLOptions
    {
        #region Members
        #endregion

        #region Methods

        public static int? SelectLastId(SqlConnection aConnection)
        {
            string SqlCmd = "SELECT max(option_id) FROM Member.STOPTION";
            // Runs with no parameters across the whole table, so an empty table gives a NULL
            // maximum and therefore null.
            object result = aConnection.ExecuteScalar(SqlCmd);
            if (result != null && result != DBNull.Value)
            {
                return (int?)result;
            }
            else
            {
                return default(int?);
            }
        }

        public static byte[]? SelectPicture(SqlConnection aConnection, int id)
        {
            string SqlCmd = "SELECT picture FROM MEMBER.STOPTION where option_id = @id";
            AdapterParameters parms = new();
            parms.Add("@id", SqlDbType.Int, 4, id);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            // Returns null both when no option has this id and when its picture is NULL.
            if (result != null && result != DBNull.Value)
            {
                return (byte[])result;
            }
            else
            {
                return default(byte[]?);
            }
        }

        #endregion
    }
}
