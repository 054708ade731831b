/*
 * Deletes every Member.STSUBOWNER row of one subscription in a single statement and returns how
 * many rows were removed.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSubscriptionOwners
    {
        #region Members
        #endregion

        #region Methods

        public static int DeleteBySubId(SqlConnection aConnection, int sub_id)
        {
            string SqlCmd = "DELETE FROM [member].[stsubowner] WHERE [sub_id] = @sub_id";
            AdapterParameters parms = new();
            parms.Add("@sub_id", SqlDbType.Int, 4, sub_id);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
