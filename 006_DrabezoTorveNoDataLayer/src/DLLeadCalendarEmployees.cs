/*
 * Deletes every employee row of one sales calendar from Sales.STCALENDAREMPLOYEE with a single
 * parameterized DELETE run through Dapper.
 */
namespace Drabezo.TorveNo.DataLayer {
    using System.Data;
    using Dapper;
    using Microsoft.Data.SqlClient;
    
    
    /// <summary>
    ///Represents the DataAccessLayer class workwith database.
    ///</summary>
    public static class DLLeadCalendarEmployees {
        
        private const string DeleteBySaleCalIdSql = @"DELETE FROM [Sales].[STCALENDAREMPLOYEE] WHERE  sale_cal_id = @sale_cal_id";

        /// <summary>
        /// Returns the number of rows removed, which is zero when the calendar has no employee
        /// rows.
        /// </summary>
        public static int DeleteBySaleCalId(SqlConnection aConnection, int sale_cal_id) {
            return aConnection.Execute(DeleteBySaleCalIdSql, new AdapterParameters().Add("@sale_cal_id", SqlDbType.Int, 4, sale_cal_id), null, null, CommandType.Text);
        }
    }
}
