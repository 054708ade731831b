/*
 * Reads and updates employee rows in Employee.STEMP through Dapper. Each public static method runs
 * one parameterized statement, kept in a private constant beside it, on the connection the caller
 * passes in. Nothing is shared between calls besides those constants, and no method opens a
 * transaction, so atomicity across several calls comes from the caller. The lookups by email,
 * global id, mobile and barcode collapse duplicates with MAX and turn a SQL NULL into a C# null,
 * and the updates return the affected row count. SelectFirstEmployeeId and SelectNext together
 * walk all employee ids in ascending order.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System;
    using System.Data;
    using System.Data.SqlTypes;
    using Dapper;
    using Microsoft.Data.SqlClient;

    public static class DLEmployees
    {
        /// <summary>
        /// COUNT(*) always yields an int, 0 when no employee has this access_id, so the cast never
        /// sees DBNull. A null access_id matches no rows under default ANSI_NULLS and counts 0.
        /// </summary>
        private const string CountAccessIdSql = "SELECT COUNT(*) FROM Employee.STEMP where access_id = @access_id";

        public static int? CountAccessId(SqlConnection aConnection, int? access_id)
        {
            var aSelect = CountAccessIdSql;

            var parameters = new AdapterParameters()
                .Add("@access_id", SqlDbType.Int, 4, access_id)
                ;

            return (int?)aConnection.ExecuteScalar(aSelect, parameters);
        }

        /// <summary>
        /// Returns the number of rows deleted: 1 when emp_id existed, 0 otherwise. References to
        /// the employee in the Fitness tables are not touched here; ClearCoachReferences clears
        /// them as a separate call.
        /// </summary>
        private const string DeleteEmployeeSql = "DELETE FROM [Employee].[STEMP] WHERE ([emp_id] = @emp_id) ";

        public static int DeleteEmployee(SqlConnection aConnection, int emp_id)
        {
            var aSelect = DeleteEmployeeSql;

            var parameters = new AdapterParameters()
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, parameters);
        }

        private const string ClearCoachReferencesSql = @"
IF COL_LENGTH('Fitness.STSCHEME', 'emp_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STSCHEME SET emp_id = NULL WHERE emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STSCHEME', 'lock_expires_on') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STSCHEME SET lock_emp_id = NULL, lock_expires_on = NULL WHERE lock_emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STMEMBERSCHEME', 'emp_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STMEMBERSCHEME SET emp_id = NULL WHERE emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STMEMBERSCHEME', 'lock_expires_on') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STMEMBERSCHEME SET lock_emp_id = NULL, lock_expires_on = NULL WHERE lock_emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STSCHEMEVERSION', 'emp_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STSCHEMEVERSION SET emp_id = NULL WHERE emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STMEMBERSCHEMEVERSION', 'emp_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STMEMBERSCHEMEVERSION SET emp_id = NULL WHERE emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STFORMCHECK', 'coach_emp_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STFORMCHECK SET coach_emp_id = NULL WHERE coach_emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STFORMCHECKREPLY', 'emp_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STFORMCHECKREPLY SET emp_id = NULL WHERE emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STMEMBERMAX', 'entered_by_emp_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STMEMBERMAX SET entered_by_emp_id = NULL WHERE entered_by_emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;
IF COL_LENGTH('Fitness.STAIWORKOUTDRAFT', 'emp_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Fitness.STAIWORKOUTDRAFT SET emp_id = NULL WHERE emp_id = @emp_id', N'@emp_id int', @emp_id = @emp_id;";

        /// <summary>
        /// Sets to NULL each guarded Fitness column that points at this employee and leaves those
        /// rows in place. The affected row count is discarded, so callers cannot tell how many
        /// references were cleared.
        /// </summary>
        public static void ClearCoachReferences(SqlConnection aConnection, int emp_id)
        {
            var aSelect = ClearCoachReferencesSql;

            var parameters = new AdapterParameters()
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            aConnection.Execute(aSelect, parameters);
        }

        private const string GetCountSql = "SELECT COUNT(*) FROM Employee.STEMP";

        /// <summary>
        /// Counts every row in Employee.STEMP and returns 0, not null, for an empty table.
        /// </summary>
        public static int? GetCount(SqlConnection aConnection)
        {
            var aSelect = GetCountSql;

            return (int?)aConnection.ExecuteScalar(aSelect);
        }

        /// <summary>
        /// With LIKE, % and _ in the input act as wildcards, so a value such as 'a%' can match
        /// several addresses. MAX then returns the highest matching emp_id.
        /// </summary>
        private const string GetEmpIdByEmailAddressSql = @"SELECT max(emp_id) FROM employee.stemp WHERE 
(email_address LIKE @email_address)";

        /// <summary>
        /// Unlike the other lookups, this returns the raw scalar as object: the boxed emp_id when a
        /// row matches, or null when MAX finds nothing and yields DBNull.
        /// </summary>
        public static object GetEmpIdByEmailAddress(SqlConnection aConnection, string email_address)
        {
            var aSelect = GetEmpIdByEmailAddressSql;

            var parameters = new AdapterParameters()
                .Add("@email_address", SqlDbType.NVarChar, 50, email_address)
                ;

            var result = aConnection.ExecuteScalar(aSelect, parameters);

            return result is DBNull ? null : result;
        }

        /// <summary>
        /// Uses the same LIKE and MAX pattern as the email lookup, here on global_id, so wildcard
        /// characters in the id widen the match.
        /// </summary>
        private const string GetEmployeeIdByGlobalIdSql = @"SELECT max(emp_id) FROM employee.stemp WHERE 
(global_id LIKE @global_id)";

        public static int? GetEmployeeIdByGlobalId(SqlConnection aConnection, string global_id)
        {
            var aSelect = GetEmployeeIdByGlobalIdSql;

            var parameters = new AdapterParameters()
                .Add("@global_id", SqlDbType.NVarChar, 50, global_id)
                ;

            var result = aConnection.ExecuteScalar(aSelect, parameters);

            return result is DBNull ? null : (int?)result;
        }

        /// <summary>
        /// MAX(emp_id) + 1 is computed at call time: with ids 3, 7 and 12 it returns 13. On an
        /// empty table MAX is NULL, NULL + 1 stays NULL, and the method returns null.
        /// </summary>
        private const string GetNextEmployeeIdSql = "SELECT MAX(emp_id) + 1 FROM Employee.STEMP";

        public static int? GetNextEmployeeId(SqlConnection aConnection)
        {
            var aSelect = GetNextEmployeeIdSql;

            var result = aConnection.ExecuteScalar(aSelect);

            return result is DBNull ? null : (int?)result;
        }

        /// <summary>
        /// This is the starting point for walking employees in id order. Pass its result to
        /// SelectNext, then feed each result back in until it returns null.
        /// </summary>
        private const string SelectFirstEmployeeIdSql = "SELECT MIN(emp_id)  FROM Employee.STEMP";

        public static int? SelectFirstEmployeeId(SqlConnection aConnection)
        {
            var aSelect = SelectFirstEmployeeIdSql;

            var result = aConnection.ExecuteScalar(aSelect);

            return result is DBNull ? null : (int?)result;
        }

        /// <summary>
        /// Returns the smallest emp_id strictly greater than the one given. With ids 2, 5 and 9,
        /// SelectNext(5) is 9, and SelectNext(9) is null because MIN over no rows is NULL. The
        /// given id need not exist: SelectNext(6) also yields 9.
        /// </summary>
        private const string SelectNextSql = "SELECT Min(emp_id)  FROM Employee.STEMP where emp_id >@emp_id";

        public static int? SelectNext(SqlConnection aConnection, int emp_id)
        {
            var aSelect = SelectNextSql;

            var parameters = new AdapterParameters()
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            var result = aConnection.ExecuteScalar(aSelect, parameters);

            return result is DBNull ? null : (int?)result;
        }

        private const string SelectPictureSql = "SELECT picture FROM Employee.STEMP WHERE (emp_id = @emp_id)";

        /// <summary>
        /// Returns null both when the picture column is NULL (DBNull) and when no row has this
        /// emp_id. In the second case ExecuteScalar yields null, and casting null to byte[] gives
        /// null.
        /// </summary>
        public static byte[] SelectPicture(SqlConnection aConnection, int emp_id)
        {
            var aSelect = SelectPictureSql;

            var parameters = new AdapterParameters()
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            var result = aConnection.ExecuteScalar(aSelect, parameters);

            return result is DBNull ? null : (byte[])result;
        }

        /// <summary>
        /// Writes both columns together in one statement and returns 0 if no employee has this
        /// emp_id.
        /// </summary>
        private const string UpdateAppInfoSql = @"UPDATE employee.stemp
SET app_os_info =@app_os_info , last_app_session = @last_app_session 
WHERE emp_id= @emp_id";

        public static int UpdateAppInfo(SqlConnection aConnection, string app_os_info, DateTime? last_app_session, int emp_id)
        {
            var aSelect = UpdateAppInfoSql;

            var parameters = new AdapterParameters()
                .Add("@app_os_info", SqlDbType.NVarChar, 20, app_os_info)
                .Add("@last_app_session", SqlDbType.DateTime, 8, last_app_session)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, parameters);
        }

        /// <summary>
        /// UpdateAppSession and UpdateLastWebSession share this shape but write different columns,
        /// last_app_session versus last_web_session. UpdateAppInfo also writes last_app_session
        /// alongside app_os_info.
        /// </summary>
        private const string UpdateAppSessionSql = @"UPDATE [Employee].[STEMP]
set last_app_session=@datenow
WHERE emp_id = @emp_id";

        public static int UpdateAppSession(SqlConnection aConnection, DateTime? datenow, int emp_id)
        {
            var aSelect = UpdateAppSessionSql;

            var parameters = new AdapterParameters()
                .Add("@datenow", SqlDbType.DateTime, 8, datenow)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, parameters);
        }

        private const string UpdateLastOwnerIdSql = @"UPDATE employee.stemp
SET last_owner_id = @last_owner_id
WHERE emp_id= @emp_id";

        public static int UpdateLastOwnerId(SqlConnection aConnection, int? last_owner_id, int emp_id)
        {
            var aSelect = UpdateLastOwnerIdSql;

            var parameters = new AdapterParameters()
                .Add("@last_owner_id", SqlDbType.Int, 4, last_owner_id)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, parameters);
        }

        /// <summary>
        /// last_visit is a non-nullable DateTime, so this update always passes a concrete
        /// timestamp, unlike the other date updates here, which take DateTime?.
        /// </summary>
        private const string UpdateLastVisitSql = "UPDATE Employee.STEMP SET last_visit= @last_visit WHERE emp_id = @emp_id";

        public static int UpdateLastVisit(SqlConnection aConnection, DateTime last_visit, int emp_id)
        {
            var aSelect = UpdateLastVisitSql;

            var parameters = new AdapterParameters()
                .Add("@last_visit", SqlDbType.DateTime, 8, last_visit)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, parameters);
        }

        private const string UpdateLastWebSessionSql = @"UPDATE [Employee].[STEMP]
set  last_web_session=@datenow
WHERE emp_id = @emp_id";

        public static int UpdateLastWebSession(SqlConnection aConnection, DateTime? datenow, int emp_id)
        {
            var aSelect = UpdateLastWebSessionSql;

            var parameters = new AdapterParameters()
                .Add("@datenow", SqlDbType.DateTime, 8, datenow)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, parameters);
        }

        private const string UpdateOnlineActivatedSql = "UPDATE employee.stemp SET online_activated = @online_activated WHERE emp_id = @emp_id";

        public static int UpdateOnlineActivated(SqlConnection aConnection, DateTime? online_activated, int emp_id)
        {
            var aSelect = UpdateOnlineActivatedSql;

            var aParameters = new AdapterParameters()
                .Add("@online_activated", SqlDbType.DateTime, 8, online_activated)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, aParameters);
        }

        /// <summary>
        /// Password and salt are written exactly as passed, in one statement, so both columns
        /// change together.
        /// </summary>
        private const string UpdatePasswordSql = "UPDATE [Employee].[STEMP] SET  password=@password, salt = @salt WHERE (emp_id = @emp_id)";

        public static int UpdatePassword(SqlConnection aConnection, string password, string salt, int emp_id)
        {
            var aSelect = UpdatePasswordSql;

            var aParameters = new AdapterParameters()
                .Add("@password", SqlDbType.NVarChar, 100, password)
                .Add("@salt", SqlDbType.NVarChar, 100, salt)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, aParameters);
        }

        /// <summary>
        /// Picture, picture_hash and last_modified change in a single UPDATE, so the stored hash
        /// and modification time move with the image.
        /// </summary>
        private const string UpdatePictureSql = @"UPDATE Employee.STEMP SET picture = @new_picture, last_modified = @date, picture_hash = @picture_hash WHERE emp_id = @emp_id";

        public static int UpdatePicture(SqlConnection aConnection, byte[] new_picture, DateTime date, string picture_hash, int emp_id)
        {
            var aSelect = UpdatePictureSql;

            var parameters = new AdapterParameters()
                .Add("@new_picture", SqlDbType.VarBinary, int.MaxValue, new_picture)
                .Add("@date", SqlDbType.DateTime, 8, date)
                .Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, parameters);
        }

        private const string UpdateSettingsSql = @"UPDATE [Employee].[STEMP] 
SET                settings = @settings
WHERE        (emp_id = @emp_id)";

        public static int UpdateSettings(SqlConnection aConnection, string settings, int emp_id)
        {
            var aSelect = UpdateSettingsSql;

            var aParameters = new AdapterParameters()
                .Add("@settings", SqlDbType.NVarChar, 100, settings)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
                ;

            return aConnection.Execute(aSelect, aParameters);
        }

        /// <summary>
        /// This is another LIKE match, so the mobile number is treated as a pattern. MAX returns
        /// the highest emp_id when several rows share a number.
        /// </summary>
        private const string GetEmpIdByMobileSql = "SELECT max(emp_id) FROM employee.stemp WHERE (mobile_nbr LIKE @mobile)";

        public static int? GetEmpIdByMobile(SqlConnection aConnection, string mobile)
        {
            var aSelect = GetEmpIdByMobileSql;

            var parameters = new AdapterParameters()
                .Add("@mobile", SqlDbType.NVarChar, 50, mobile)
                ;

            var result = aConnection.ExecuteScalar(aSelect, parameters);

            return result is DBNull ? null : (int?)result;
        }

        private const string GetEmpIdByBarcodeSql = @"SELECT    max(emp_id)
FROM         Employee.STEMP
WHERE     (barcode = @barcode)";

        public static int? GetEmpIdByBarcode(SqlConnection aConnection, string barcode)
        {
            // A null barcode is rejected before any query runs. The lookup below uses exact
            // equality rather than LIKE, so wildcard characters in a barcode match only
            // themselves.
            if (barcode is null)
            {
                throw new System.ArgumentNullException(nameof(barcode));
            }

            var aSelect = GetEmpIdByBarcodeSql;

            var aParameters = new AdapterParameters()
                .Add("@barcode", SqlDbType.NVarChar, 50, barcode)
                ;

            var result = aConnection.ExecuteScalar(aSelect, aParameters);

            return result is DBNull ? null : (int?)result;
        }
    }
}
