/*
 * Adds and removes links between a planner set and a calendar item in planner.stsetcalendaritem,
 * each as one parameterized statement run through Dapper. Both methods throw ArgumentNullException
 * on a null set_id before any SQL is sent.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLActivityCalendarItems
    {
        #region Members
        #endregion

        #region Methods

        public static int DeleteCalendarItem(SqlConnection aConnection, string Original_set_id, int Original_cal_id)
        {
            if (Original_set_id == null)
                throw new ArgumentNullException("Original_set_id");

            // Both set_id and cal_id must match, so only the link between that set and that
            // calendar item is removed; the set's other calendar links stay.
            string SqlCmd = "DELETE FROM [planner].[stsetcalendaritem] WHERE (([set_id] = @Original_set_id) AND ([cal_id] = @Original_cal_id))";
            AdapterParameters parms = new();
            parms.Add("@Original_set_id", SqlDbType.NVarChar, 50, Original_set_id)
                .Add("@Original_cal_id", SqlDbType.Int, 4, Original_cal_id);
            return aConnection.Execute(SqlCmd, parms);
        }

        public static int InsertCalendarItem(SqlConnection aConnection, string set_id, int cal_id)
        {
            if (set_id == null)
                throw new ArgumentNullException("set_id");

            // Inserts one link row. Whether a repeated (set_id, cal_id) pair is refused depends on
            // the table's constraints, since nothing here checks for it.
            string SqlCmd = "INSERT INTO Planner.STSETCALENDARITEM\r\n" +
                         "                         (set_id, cal_id)\r\n" +
                         "VALUES        (@set_id,@cal_id)";
            AdapterParameters parms = new();
            parms.Add("@set_id", SqlDbType.NVarChar, 50, set_id)
                .Add("@cal_id", SqlDbType.Int, 4, cal_id);
            return aConnection.Execute(SqlCmd, parms);
        }

        #endregion
    }
}
