/*
 * Static helpers that delete feed rows, count the comments under a feed post and find a member's
 * newest feed id, each using one parameterised SQL statement on a caller-supplied SqlConnection.
 * The connection's open state and any transaction are left to the caller.
 */
using Dapper;
using System;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    public static class DLFeed {

        /// <summary>
        /// The feed row itself is matched, and so are rows whose parent_feed_id is that feed.
        /// Replies to those replies have a different parent and are not matched.
        /// </summary>
        private const string DeleteFeedSql = @"DELETE FROM [member].[stfeed] WHERE (feed_id = @feed_id or parent_feed_id = @feed_id)";

        public static int DeleteFeed(SqlConnection aConnection
            , int feed_id
        ) {
            return aConnection.Execute(DeleteFeedSql
                , new AdapterParameters().Add("@feed_id", SqlDbType.Int, 4, feed_id)
            );
        }

        /// <summary>
        /// The recursive CTE starts from the direct replies and then repeatedly adds rows whose
        /// parent is already in the set, so the total covers every nesting depth. The post itself
        /// is not counted: a post with two replies, one of which has one reply, gives 3.
        /// </summary>
        private const string GetFeedCommentsCountByFeedParentIdSql = @";WITH FeedHierarchy AS
(
    -- Direct comments
    SELECT
        feed_id,
        parent_feed_id
    FROM member.STFEED
    WHERE parent_feed_id = @FeedParentId UNION ALL
    -- Nested comments
    SELECT
        f.feed_id,
        f.parent_feed_id
    FROM member.STFEED f
    INNER JOIN FeedHierarchy fh
        ON f.parent_feed_id = fh.feed_id
) 
SELECT COUNT(*) AS TotalComments
FROM FeedHierarchy;";

        public static object GetFeedCommentsCountByFeedParentId(SqlConnection aConnection
            , int FeedParentId
        ) {
            var result = aConnection.ExecuteScalar(GetFeedCommentsCountByFeedParentIdSql,
                new AdapterParameters().Add("@FeedParentId", SqlDbType.Int, 4, FeedParentId)
            );
            // Callers receive a plain object, with a database NULL turned into C# null.
            return result is DBNull ? null : result;
        }

        private const string SelectLastIdSql = @"SELECT max(feed_id) FROM member.STFEED where owner_id = @owner_id";

        public static int? SelectLastId(SqlConnection aConnection
            , int owner_id
        ) {
            var result = aConnection.ExecuteScalar(SelectLastIdSql,
                new AdapterParameters()
                .Add("@owner_id", SqlDbType.Int, 4, owner_id)
            );
            // MAX over no rows yields NULL, so an owner with no feed rows gets null instead of 0.
            return result == null || result is DBNull ? (int?)null : (int)result;
        }
    }
}
