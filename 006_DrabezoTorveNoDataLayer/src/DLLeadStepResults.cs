using System;
using Microsoft.Data.SqlClient;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Data access for lead step results (outcomes of steps).
    /// </summary>
    public static class DLLeadStepResults
    {
        /// <summary>
        /// Null when no results exist yet.
        /// </summary>
        private const string SelectLastIdSql =
            "SELECT max(result_id) FROM sales.STSTEPRESULT";

        public static int? SelectLastId(SqlConnection aConnection)
        {
            object o = aConnection.ExecuteScalar(SelectLastIdSql, null);
            return o == null || o is DBNull ? (int?)null : (int)o;
        }
    }
}
