using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper writes on Pos.STMONEY. Static members only, using the AdapterParameters builder and
    /// the connection the caller owns.
    /// </summary>
    public static class DLPosMoney
    {
        private const string DeleteMoneySql =
            @"DELETE FROM [Pos].[STMONEY] WHERE money_id = @money_id";
        /// <summary>
        /// Returns rows deleted; 0 means the money id did not exist.
        /// </summary>
        public static int DeleteMoney(SqlConnection aConnection, int money_id)
        {
            return aConnection.Execute(DeleteMoneySql,
                new AdapterParameters().Add("@money_id", SqlDbType.Int, 4, money_id),
                commandType: CommandType.Text);
        }
    }
}
