/*
 * Fetches the highest sale_cal_id in Sales.STCALENDAR as a single boxed scalar, or null when the
 * table is empty.
 */
namespace Drabezo.TorveNo.DataLayer {
    using System;
    using System.Data;
    using Dapper;
    using Microsoft.Data.SqlClient;

    /// <summary>
    ///Represents the DataAccessLayer class workwith database.
    ///</summary>
    public static class DLLeadCalendars {
        
        private const string SelectLastCalIdSql = @"SELECT        MAX(sale_cal_id) AS Expr1
FROM            Sales.STCALENDAR";

        public static object SelectLastCalId(SqlConnection aConnection) {
            var result = aConnection.ExecuteScalar(SelectLastCalIdSql, null, null, null, CommandType.Text);
            // MAX over no rows yields SQL NULL, which arrives as DBNull. That case and a null
            // result both become a plain null, so callers test only for null.
            if ((result != null) 
                        && (result.GetType() != typeof(DBNull))) {
                return result;
            }
            return null;
        }
    }
}
