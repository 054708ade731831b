/*
 * Works on Member.STSUB subscription rows through Dapper on the supplied connection. It counts
 * rows by revenue id or by references in the three mandatory columns, deletes one row by sub_id,
 * and reads the highest sub_id.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSubscriptions
    {
        #region Members
        #endregion

        #region Methods

        public static int? CountByRevenueId(SqlConnection aConnection, int revenue_id)
        {
            string SqlCmd = "SELECT COUNT(*) FROM Member.stsub where revenue_id = @revenue_id";
            AdapterParameters parms = new();
            parms.Add("@revenue_id", SqlDbType.Int, 4, revenue_id);
            // COUNT(*) returns one row even with no match, so an unused revenue id gives 0 rather
            // than null.
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            if (result != null && result != DBNull.Value)
            {
                return (int?)result;
            }
            else
            {
                return default(int?);
            }
        }

        public static object? CountSubAsMandatory(SqlConnection aConnection, int? sub_id)
        {
            // A subscription row counts once even when several of its mandatory columns hold
            // sub_id. With mandatory_sub_id1 and mandatory_sub_id3 both set to 7, sub_id 7 adds 1,
            // not 2.
            string SqlCmd = "SELECT     COUNT(*) AS Expr1\r\n" +
                         "FROM         Member.STSUB\r\n" +
                         "WHERE     (mandatory_sub_id1 = @sub_id) OR\r\n" +
                         "                      (mandatory_sub_id2 = @sub_id) OR\r\n" +
                         "                      (mandatory_sub_id3 = @sub_id)";
            AdapterParameters parms = new();
            parms.Add("@sub_id", SqlDbType.Int, 4, sub_id);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            if (result != null && result != DBNull.Value)
            {
                // Returned as a boxed int; a value above 0 means at least one STSUB row lists
                // sub_id in a mandatory column.
                return result;
            }
            else
            {
                return null;
            }
        }

        public static int DeleteSub(SqlConnection aConnection, int sub_id)
        {
            // Only the STSUB row goes. Rows with the same sub_id in tables such as
            // Member.STSUBOPTION and Member.STSUBSTATUS are removed by their own DeleteBySubId
            // calls, not here.
            string SqlCmd = "DELETE FROM Member.STSUB WHERE sub_id = @sub_id";
            AdapterParameters parms = new();
            parms.Add("@sub_id", SqlDbType.Int, 4, sub_id);
            return aConnection.Execute(SqlCmd, parms);
        }

        public static int? SelectLastSubId(SqlConnection aConnection)
        {
            string SqlCmd = "SELECT max(sub_id) FROM member.STSUB";
            // Takes MAX over the whole table, so an empty STSUB gives null.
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

        #endregion
    }
}
