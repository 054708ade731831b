/*
 * Checks that the connected user's database is reachable by running a trivial query, at most once
 * every five seconds.
 */
using System;
using ClubServer.My;
using Microsoft.Data.SqlClient;

namespace ClubServer
{
    public class TestConnection
    {
        #region Utility methods
        internal static bool TestSqlConnection()
        {
            try
            {
                if (MyProject.Application.ConnectedUser is null) { return false; }
                // A success within the last 5 seconds counts as still connected. Because the
                // timestamp starts at application launch, checks in the first 5 seconds also
                // return true without querying.
                if (DateTime.Now.Subtract(MyProject.Application.LastTestConnectionTimestamp).TotalSeconds < 5)
                { return true; }
                var qry = "select @@SERVERNAME";
                using (var connection = MyProject.Application.ConnectedUser.GetConnection())
                {
                    using (var command = new SqlCommand(qry, connection))
                    {
                        var lResult = command.ExecuteScalar();
                        MyProject.Application.LastTestConnectionTimestamp = DateTime.Now;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            { return false; }
        }
        #endregion
    }
}
