/*
 * Records a client program's name, application, version and path, with an optional owner and the
 * given time, as one row of General.STCLIENTLOGGING.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STCLIENTLOGGING.
    /// </summary>
    public static class DLClientLogging
    {
        private const string InsertLogSql = @"INSERT INTO General.STCLIENTLOGGING
                         (client_name, application, version, path, owner_id, created_on)
VALUES        (@client_name,@application,@version,@path,@owner_id,@datenow)";

        /// <summary>
        /// The four strings are checked in parameter order, and the first null one is named in the
        /// ArgumentNullException. Only owner_id may be null. The result is the affected-row count
        /// from Dapper, which is 1 when the insert succeeds.
        /// </summary>
        public static int InsertLog(SqlConnection aConnection, string client_name, string application, string version, string path, int? owner_id, DateTime datenow)
        {
            if (client_name == null)
            {
                throw new ArgumentNullException("client_name");
            }
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            return aConnection.Execute(InsertLogSql, new AdapterParameters()


        .Add("@client_name", System.Data.SqlDbType.NVarChar, 50, client_name)
        .Add("@application", System.Data.SqlDbType.NVarChar, 50, application)
        .Add("@version", System.Data.SqlDbType.NVarChar, 10, version)
        .Add("@path", System.Data.SqlDbType.NVarChar, 250, path)
        .Add("@owner_id", System.Data.SqlDbType.Int, 4, owner_id)
        .Add("@datenow", System.Data.SqlDbType.DateTime, 8, datenow)
        );
        }
    } /* End of static class DLClientLogging */

} /* End of namespace Drabezo.TorveNo.DataLayer */
