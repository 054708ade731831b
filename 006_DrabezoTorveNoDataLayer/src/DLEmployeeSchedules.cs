/*
 * Runs two scalar lookups against Employee.STSCHEDULE, both limited to schedule_type 1. Each
 * returns the highest matching schedule_id, or null when no row matches. The first asks whether
 * any schedule starts inside a date window. The second asks whether one employee has a single
 * schedule row covering both given instants.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System;
    using System.Data;
    using System.Data.SqlTypes;
    using Dapper;
    using Microsoft.Data.SqlClient;

    public static class DLEmployeeSchedules
    {
        /// <summary>
        /// Matches on start_date alone, inclusive at both ends. With a window of 08:00 to 09:00, a
        /// schedule starting at 08:00 or 09:00 counts, but one starting at 07:30 does not, even if
        /// it runs past 09:00.
        /// </summary>
        private const string CheckIfAnyEmpIsInSomewhereSql = @"SELECT     MAX(schedule_id) AS Expr1
FROM         Employee.STSCHEDULE
WHERE     (start_date >= @date_to_check1) AND (start_date <= @date_to_check2) AND (schedule_type = 1)";

        public static int? CheckIfAnyEmpIsInSomewhere(SqlConnection aConnection, DateTime date_to_check1, DateTime date_to_check2)
        {
            var aSelect = CheckIfAnyEmpIsInSomewhereSql;

            var parameters = new AdapterParameters()
                .Add("@date_to_check1", SqlDbType.DateTime, 8, date_to_check1)
                .Add("@date_to_check2", SqlDbType.DateTime, 8, date_to_check2)
                ;

            var result = aConnection.ExecuteScalar(aSelect, parameters);

            return result is DBNull ? null : (int?)result;
        }

        /// <summary>
        /// Both dates must fall inside the same row's start_date..stop_date range, inclusive. With
        /// a null emp_id the equality matches nothing under default ANSI_NULLS, so MAX is NULL and
        /// the method returns null.
        /// </summary>
        private const string CheckIfEmpIsInSql = @"SELECT max(schedule_id) FROM Employee.STSCHEDULE 
where emp_id = @emp_id 
and start_date <= @date_to_check1 and stop_date >= @date_to_check1
and  start_date <= @date_to_check2 and stop_date >= @date_to_check2
and schedule_type = 1";

        public static int? CheckIfEmpIsIn(SqlConnection aConnection, int? emp_id, DateTime date_to_check1, DateTime date_to_check2)
        {
            var aSelect = CheckIfEmpIsInSql;

            var parameters = new AdapterParameters()
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                .Add("@date_to_check1", SqlDbType.DateTime, 8, date_to_check1)
                .Add("@date_to_check2", SqlDbType.DateTime, 8, date_to_check2)
                ;

            var result = aConnection.ExecuteScalar(aSelect, parameters);

            return result is DBNull ? null : (int?)result;
        }
    }
}
