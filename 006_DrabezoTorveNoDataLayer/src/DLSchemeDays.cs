/*
 * Removes every [fitness].[stschemeday] row of one scheme through a single Dapper DELETE on the
 * caller's SqlConnection. Returns how many rows were removed, which is 0 when the scheme had none.
 */
using System.Data;

using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSchemeDays
    {


        private const string DeleteBySchemeIdSql = "DELETE FROM [fitness].[stschemeday] WHERE scheme_id = @scheme_id";


        public static int DeleteBySchemeId(Microsoft.Data.SqlClient.SqlConnection aConnection, int scheme_id)
        {
            const string sql = DeleteBySchemeIdSql;
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@scheme_id", System.Data.SqlDbType.Int, 4, scheme_id)
                ;
            return aConnection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
    }
}
