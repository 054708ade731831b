using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Helper class that allows for a cheap "ping" to check the database connection.
    /// </summary>
    public static class ConnectionCheck
    {
        /// <summary>
        /// Executes a trivial SELECT 1 to verify the DB connection is alive.
        /// Throws if the connection cannot be opened or the query fails.
        /// </summary>
        public static void Ping(ConnectedUser aUser)
        {
            if (aUser == null) throw new System.ArgumentNullException(nameof(aUser));

            // The connection comes back ready for the command, and both are disposed even when the
            // query throws.
            using (var tConn = aUser.GetConnection())
            using (var tCmd = new SqlCommand("select 1", tConn))
            {
                // The result is ignored; only the absence of an exception matters.
                tCmd.ExecuteScalar();
            }
        }
    }
}
