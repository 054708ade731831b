using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper reads on the Planner tag tables - the in-use count check before deleting a tag.
    /// Static members only.
    /// </summary>
    public static class DLTags
    {
        private const string CountUsageSql =
            "SELECT (SELECT COUNT(*) FROM Planner.STSETTAG WHERE tag_id = @id)\r\n     + (SELECT COUNT(*) FROM Planner.STMULTISETTAG WHERE tag_id = @id) AS Expr1";

        /// <summary>Total number of reservations + mutations using the tag (null when no value is returned).</summary>
        public static int? CountUsage(SqlConnection aConnection, int id)
        {
            // COUNT always yields a row, so the null branch only guards an empty scalar result.
            object lValue = aConnection.ExecuteScalar(CountUsageSql,
                new AdapterParameters().Add("@id", SqlDbType.Int, 4, id),
                commandType: CommandType.Text);
            if (lValue == null || lValue is DBNull)
            {
                return null;
            }
            return (int)lValue;
        }
    }
}
