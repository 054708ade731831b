/*
 * Deletes the owner rows of one relation from the invoice-relation-owner table on the caller's
 * connection through Dapper, and returns the number of rows removed, zero when none match.
 */
using System.Data;
using Microsoft.Data.SqlClient;
namespace Drabezo.TorveNo.DataLayer
{
    public static class DLInvoiceRelationOwners
    {
        const string DeleteByIdSql = "DELETE FROM [pos].[stinvoicerelationowner] WHERE relation_id = @relation_id";

        public static int DeleteById(SqlConnection aConnection, int relation_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@relation_id", System.Data.SqlDbType.Int, 4, relation_id);
            return Dapper.SqlMapper.Execute(aConnection, DeleteByIdSql, xParameters);
        }
    }
}
