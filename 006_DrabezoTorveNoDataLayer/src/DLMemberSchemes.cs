/*
 * Answers count and lookup questions on Fitness.STMEMBERSCHEME and deletes rows from it by
 * memberscheme_id. Every method runs one text command through Dapper on the caller's
 * SqlConnection. The scalar readers map a missing or NULL result to null, and return either object
 * or int? depending on the method. No state is shared between calls.
 */
using System;
using System.Data;

using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberSchemes
    {
        private const string CountByDescriptionSql = "SELECT COUNT(*) AS [description]  FROM fitness.STMEMBERSCHEME where description =@description and member_id = @member_id";

        private const string CountByGroupIdSql = "SELECT COUNT(*) AS [description]  FROM fitness.STMEMBERSCHEME where group_id =@group_id";

        private const string DeleteByIdSql = "DELETE FROM Fitness.STMEMBERSCHEME\r\nWHERE memberscheme_id = @memberscheme_id";

        private const string GetTotalMemberWithWorkOutSql = " SELECT COUNT(*) AS [count] FROM (SELECT DISTINCT member_id FROM [Fitness].[STMEMBERSCHEME] ) memberscheme";

        private const string GetTotalWorkOutAssignedToMemberSql = "SELECT COUNT(*) AS [count] FROM [Fitness].[STMEMBERSCHEME]";

        private const string SelectLastIdSql = "SELECT max(memberscheme_id) FROM fitness.STMEMBERSCHEME";
        public static object CountByDescription(Microsoft.Data.SqlClient.SqlConnection aConnection, string description, int member_id)
        {
            // description is checked before any SQL runs, so a null fails with
            // ArgumentNullException and no query is sent.
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = CountByDescriptionSql;
            // The count is scoped to one member, so the same description under another member_id
            // is not counted. For example, two 'Legs' rows for member 4 and one for member 9 give
            // 2 for member 4.
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@description", System.Data.SqlDbType.NVarChar, 50, description)
                .Add("@member_id", System.Data.SqlDbType.Int, 4, member_id)
                ;
            var lResult = connection.ExecuteScalar(sql, aParameters, commandType: CommandType.Text);
            // COUNT(*) without GROUP BY always returns one row, so in practice a number, possibly
            // 0, comes back as object.
            if (lResult != null && !(lResult is DBNull)) return lResult;
            return null;
        }

        public static int? CountByGroupId(Microsoft.Data.SqlClient.SqlConnection aConnection, int group_id)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = CountByGroupIdSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@group_id", System.Data.SqlDbType.Int, 4, group_id)
                ;
            var lResult = connection.ExecuteScalar(sql, aParameters, commandType: CommandType.Text);
            // The cast to int relies on COUNT(*) yielding an int. A group_id with no matching rows
            // gives 0, not null.
            if (lResult != null && !(lResult is DBNull)) return (int)lResult;
            return null;
        }

        public static int DeleteById(Microsoft.Data.SqlClient.SqlConnection aConnection, int memberscheme_id)
        {

            const string sql = DeleteByIdSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@memberscheme_id", System.Data.SqlDbType.Int, 4, memberscheme_id)
                ;
            // Only STMEMBERSCHEME is named in the statement; the scheme's exercise rows are
            // deleted through DLMemberSchemeExercises.DeleteByMemberSchemeId. Returns the number
            // of rows removed.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
        public static object GetTotalMemberWithWorkOut(Microsoft.Data.SqlClient.SqlConnection aConnection)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = GetTotalMemberWithWorkOutSql;
            // The inner DISTINCT keeps one row per member_id, so member_ids 5, 5 and 7 count as 2
            // members.
            var lResult = connection.ExecuteScalar(sql, commandType: CommandType.Text);
            if (lResult != null && !(lResult is DBNull)) return lResult;
            return null;
        }

        public static object GetTotalWorkOutAssignedToMember(Microsoft.Data.SqlClient.SqlConnection aConnection)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = GetTotalWorkOutAssignedToMemberSql;
            // Counts every scheme row, so member_ids 5, 5 and 7 give 3, unlike
            // GetTotalMemberWithWorkOut.
            var lResult = connection.ExecuteScalar(sql, commandType: CommandType.Text);
            if (lResult != null && !(lResult is DBNull)) return lResult;
            return null;
        }

        public static int? SelectLastId(Microsoft.Data.SqlClient.SqlConnection aConnection)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = SelectLastIdSql;
            var lResult = connection.ExecuteScalar(sql, commandType: CommandType.Text);
            // MAX over an empty table yields NULL, which arrives as DBNull and becomes null.
            // Otherwise the highest memberscheme_id is returned, for example 42 for ids 3, 17 and
            // 42.
            if (lResult != null && !(lResult is DBNull)) return (int)lResult;
            return null;
        }


    }
}
