/*
 * Appends one change record to Member.STSUBHISTORY. The record holds who made the change, which
 * value changed, its old and new text, the owner and when it was logged.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSubscriptionHistory
    {
        #region Members
        #endregion

        #region Methods

        public static int InsertLog(SqlConnection aConnection, int sub_id, string emp_name, string value_type, string old_value, string new_value, int owner_id, DateTime logged_on)
        {
            // logged_on comes from the caller, not the server clock, and is sent as DateTime. The
            // old and new values are sent as NVarChar of size 1000.
            string SqlCmd = "INSERT INTO [Member].[STSUBHISTORY] ([sub_id], [emp_name], [value_type], [old_value], [new_value], [owner_id], [logged_on]) VALUES (@sub_id, @emp_name, @value_type, @old_value, @new_value, @owner_id, @logged_on)";
            AdapterParameters parms = new();
            parms.Add("@sub_id", SqlDbType.Int, 4, sub_id)
                .Add("@emp_name", SqlDbType.NVarChar, 100, emp_name)
                .Add("@value_type", SqlDbType.NVarChar, 50, value_type)
                .Add("@old_value", SqlDbType.NVarChar, 1000, old_value)
                .Add("@new_value", SqlDbType.NVarChar, 1000, new_value)
                .Add("@owner_id", SqlDbType.Int, 4, owner_id)
                .Add("@logged_on", SqlDbType.DateTime, 8, logged_on);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
