/*
 * Counts the uses of a planner category: the multi-activities assigned to it plus the child
 * categories under it. Any total above 0 means the category is referenced.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLPlannerCategories
    {
        const string CountUsageSql = "SELECT (SELECT COUNT(*) FROM Planner.STMULTISET WHERE category_id = @id)\r\n     + (SELECT COUNT(*) FROM Planner.STCATEGORY WHERE parent_category_id = @id) AS Expr1";

        public static int? CountUsage(SqlConnection aConnection, int id)
        {
            object aObject = aConnection.ExecuteScalar(CountUsageSql, new AdapterParameters().Add("@id", SqlDbType.Int, 4, id, 0, 0));
            return (aObject is DBNull) ? null : (int?)aObject;
        }
    }
}
