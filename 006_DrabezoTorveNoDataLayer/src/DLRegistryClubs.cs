/*
 * Reads app clubs from the member registry table into RegistryClubRecord objects using Dapper
 * column mapping. It lists all active app clubs of owner 1, fetches one active club by id and
 * looks up a member_id from the info_1 and info_2 login values. The shared ActiveAppClub fragment
 * keeps the list query and the single-club query applying the same filter.
 */
using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    // Club row read from the registry table Member.STMEMBER. An „App“ club is
    // an STMEMBER row with info_11 = '1'.
    public class RegistryClubRecord
    {
        /// <summary>
        /// Dapper fills these properties by matching column names, so each name must stay identical
        /// to the SELECT column list.
        /// </summary>
        public int member_id { get; set; }
        public string name { get; set; }
        public string surname { get; set; }
        public int? parent_member_id { get; set; }
        public string info_10 { get; set; }
        public string info_12 { get; set; }
        public string info_13 { get; set; }
        public string info_19 { get; set; }
    }
    
    public static class DLRegistryClubs
    {
        // Status 1 and 10 are the inactive ones.
        private const string ActiveAppClub = @"info_11 = '1' AND (status_id NOT IN (1, 10) OR status_id IS NULL)";

        /// <summary>
        /// The fragment is joined after "AND" with its own parentheses around the status test, so
        /// the OR cannot widen the owner filter.
        /// </summary>
        private const string GetAppClubsSql = @"SELECT member_id, name, surname, parent_member_id, info_10, info_12, info_13, info_19 FROM Member.STMEMBER WHERE owner = 1 AND " + ActiveAppClub;

        public static List<RegistryClubRecord> GetAppClubs(SqlConnection aConnection)
        {
            // The list is empty, not null, when no club qualifies.
            return aConnection.Query<RegistryClubRecord>(GetAppClubsSql).ToList();
        }

        private const string GetAppClubSql = @"SELECT member_id, name, surname, parent_member_id, info_10, info_12, info_13, info_19 FROM Member.STMEMBER WHERE member_id = @member_id AND " + ActiveAppClub;

        public static RegistryClubRecord GetAppClub(SqlConnection aConnection
            , int member_id
        )
        {
            // The result is null both for an unknown id and for a club that exists but is inactive
            // or not an app club.
            return aConnection.Query<RegistryClubRecord>(GetAppClubSql,
                new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id)
            ).FirstOrDefault();
        }

        private const string FindByDatabaseLoginSql = @"SELECT member_id FROM Member.STMEMBER WHERE info_1 = @info_1 AND info_2 = @info_2";

        // Looks a club up via info_1 / info_2. Returns the member_id or null
        // when unregistered.
        public static int? FindByDatabaseLogin(SqlConnection aConnection
            , string info_1
            , string info_2
        )
        {
            // Query<int?> plus FirstOrDefault returns the first matching id. The query has no
            // ORDER BY, so when several rows share the pair, which one comes first is not fixed.
            return aConnection.Query<int?>(FindByDatabaseLoginSql,
                new AdapterParameters()
                .Add("@info_1", SqlDbType.NVarChar, 250, info_1)
                .Add("@info_2", SqlDbType.NVarChar, 250, info_2)
            ).FirstOrDefault();
        }
    }
}
