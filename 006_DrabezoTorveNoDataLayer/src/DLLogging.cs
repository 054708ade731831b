/*
 * Writes one diagnostic entry to General.STLOGGING with the operating-system user, a numeric log
 * type, the message text, a timestamp, the host and the source.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STLOGGING.
    /// </summary>
    public static class DLLogging
    {
        private const string InsertLoggingSql = @"INSERT INTO General.STLOGGING
                         (os_user_id, log_type, log_message, logged_on, host, source)
VALUES        (@os_user_id,@log_type,@log_message,@logged_on,@host,@source)";

        /// <summary>
        /// No argument is checked, so null strings and a null log_type are handed to the parameters
        /// unchanged. Returns the affected-row count, which is 1 on success.
        /// </summary>
        public static int InsertLogging(SqlConnection aConnection, string os_user_id, int? log_type, string log_message, DateTime logged_on, string host, string source)
        {
            return aConnection.Execute(InsertLoggingSql, new AdapterParameters()


        .Add("@os_user_id", System.Data.SqlDbType.NVarChar, 50, os_user_id)
        .Add("@log_type", System.Data.SqlDbType.Int, 4, log_type)
        .Add("@log_message", System.Data.SqlDbType.NVarChar, 2048, log_message)
        .Add("@logged_on", System.Data.SqlDbType.DateTime, 8, logged_on)
        .Add("@host", System.Data.SqlDbType.NVarChar, 250, host)
        .Add("@source", System.Data.SqlDbType.NVarChar, 250, source)
        );
        }
    } /* End of static class DLLogging */

} /* End of namespace Drabezo.TorveNo.DataLayer */
