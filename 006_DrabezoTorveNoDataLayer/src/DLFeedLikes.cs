/*
 * Static delete helpers for feed likes. A like can be removed by its own key, by a feed plus an
 * employee, or by a feed plus a member, and each method returns the number of rows the database
 * reports as deleted.
 */
using Dapper;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    public static class DLFeedLikes {

        private const string DeleteByFeedEmployeeIdSql = @"DELETE FROM [member].[stfeedlike] WHERE (([feed_id] = @feed_id)) and emp_id=@emp_id";

        /// <summary>
        /// Removes the given employee's like on one feed. The SQL compares with "=", so a row whose
        /// emp_id is NULL in the table is never matched.
        /// </summary>
        public static int DeleteByFeedEmployeeId(SqlConnection aConnection
            , int feed_id
            , int? emp_id
        ) {
            return aConnection.Execute(DeleteByFeedEmployeeIdSql
                , new AdapterParameters()
                .Add("@feed_id", SqlDbType.Int, 4, feed_id)
                .Add("@emp_id", SqlDbType.Int, 4, emp_id)
            );
        }

        private const string DeleteByFeedMemberIdSql = @"DELETE FROM [member].[stfeedlike] WHERE (([feed_id] = @feed_id)) and member_id = @member_id";

        /// <summary>
        /// This has the same shape as the employee variant but keys on member_id, so a member's
        /// like on the feed is removed without touching employee likes.
        /// </summary>
        public static int DeleteByFeedMemberId(SqlConnection aConnection
            , int feed_id
            , int? member_id
        ) {
            return aConnection.Execute(DeleteByFeedMemberIdSql
                , new AdapterParameters()
                .Add("@feed_id", SqlDbType.Int, 4, feed_id)
                .Add("@member_id", SqlDbType.Int, 4, member_id)
            );
        }

        private const string DeleteLikeSql = @"DELETE FROM [member].[stfeedlike] WHERE feed_like_id = @feed_like_id";

        /// <summary>
        /// Deletes exactly one like by its key. The result is 0 when the id does not exist.
        /// </summary>
        public static int DeleteLike(SqlConnection aConnection
            , int feed_like_id
        ) {
            return aConnection.Execute(DeleteLikeSql
                , new AdapterParameters().Add("@feed_like_id", SqlDbType.Int, 4, feed_like_id)
            );
        }
    }
}
