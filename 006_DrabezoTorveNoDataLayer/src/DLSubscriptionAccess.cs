/*
 * Deletes every Member.STSUBACCESS row of one subscription in a single statement and returns how
 * many rows were removed, 0 when there were none.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSubscriptionAccess
    {
        #region Members
        #endregion

        #region Methods

        public static int DeleteBySubId(SqlConnection aConnection, int sub_id)
        {
            string SqlCmd = "DELETE FROM [Member].[STSUBACCESS] WHERE sub_id = @sub_id ";
            AdapterParameters parms = new();
            parms.Add("@sub_id", SqlDbType.Int, 4, sub_id);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
