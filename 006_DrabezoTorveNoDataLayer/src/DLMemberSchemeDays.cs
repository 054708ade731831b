/*
 * Removes all day rows of one member scheme from fitness.stmemberschemeday through one
 * parameterized DELETE, run with Dapper on the caller's connection.
 */
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLMemberSchemeDays {
        /// <summary>
        /// Run DeleteByMemberSchemeId query
        /// </summary>
        /// <param name="memberscheme_id">The member scheme that could have links to exercises/groups/types</param>
        public static int DeleteByMemberSchemeId(SqlConnection aConnection, int memberscheme_id) {
      const string deleteByMemberSchemeIdSql = @"DELETE FROM [fitness].[stmemberschemeday] WHERE memberscheme_id = @memberscheme_id";

      // Returns how many day rows were deleted; 0 means the scheme had no days, and the null
      // transaction and timeout leave Dapper's defaults.
      return aConnection.Execute(deleteByMemberSchemeIdSql, new AdapterParameters()
        .Add("@memberscheme_id", SqlDbType.Int, 4, memberscheme_id)
        , null, null, CommandType.Text);
    }
    }
}
