/*
 * Counts, deletes and looks up rows of Fitness.STSCHEME, each method running one text command
 * through Dapper on the caller's SqlConnection. Scalar reads turn a missing or NULL result into
 * null, and the counts come back as object or int? depending on the method. Unlike
 * DLMemberSchemes.CountByDescription, the description count here spans all schemes, not one
 * member.
 */
using System;
using System.Data;

using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSchemes
    {
        private const string CountByDescriptionSql = "SELECT COUNT(*) AS [description]  FROM fitness.STSCHEME where description =@description";

        private const string CountByGroupIdSql = "SELECT COUNT(*) AS [description]  FROM fitness.STSCHEME where group_id =@group_id";

        private const string DeleteBySchemeIDSql = "DELETE FROM [Fitness].[STSCHEME] WHERE scheme_id =  @scheme_id";

        private const string GetTotalClubWorkoutCountSql = "SELECT COUNT(*) as [count] FROM Fitness.STSCHEME WHERE active=1 AND favorite=1";

        private const string SelectLastIdSql = "SELECT max(scheme_id) FROM fitness.STSCHEME";
        public static object CountByDescription(Microsoft.Data.SqlClient.SqlConnection aConnection, string description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = CountByDescriptionSql;
            // description is matched as NVarChar of 150 against every scheme. For example, two
            // schemes named 'Core' give 2.
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@description", System.Data.SqlDbType.NVarChar, 150, description)
                ;
            var lResult = connection.ExecuteScalar(sql, aParameters, commandType: CommandType.Text);
            // COUNT(*) always yields one row, so a number is returned as object, with 0 when
            // nothing matches.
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
            // The int cast holds because COUNT(*) returns int. A group_id with no schemes gives 0.
            if (lResult != null && !(lResult is DBNull)) return (int)lResult;
            return null;
        }

        public static int DeleteBySchemeID(Microsoft.Data.SqlClient.SqlConnection aConnection, int scheme_id)
        {
            const string sql = DeleteBySchemeIDSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@scheme_id", System.Data.SqlDbType.Int, 4, scheme_id)
                ;
            // Only STSCHEME is named in the statement; rows that refer to the scheme are removed
            // through DLSchemeDays.DeleteBySchemeId and the DLSchemeExercises deletes. Returns the
            // number of rows removed.
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }

        public static object GetTotalClubWorkoutCount(Microsoft.Data.SqlClient.SqlConnection aConnection)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = GetTotalClubWorkoutCountSql;
            // Only schemes with both active=1 and favorite=1 are counted, so an active scheme that
            // is not a favorite is left out.
            var lResult = connection.ExecuteScalar(sql, commandType: CommandType.Text);
            if (lResult != null && !(lResult is DBNull)) return lResult;
            return null;
        }

        public static int? SelectLastId(Microsoft.Data.SqlClient.SqlConnection aConnection)
        {
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = SelectLastIdSql;

            var lResult = connection.ExecuteScalar(sql, commandType: CommandType.Text);
            // MAX returns NULL on an empty table, which comes back as DBNull and then null. With
            // scheme_ids 2, 8 and 5 it returns 8.
            if (lResult != null && !(lResult is DBNull)) return (int)lResult;
            return null;
        }

    }
}
