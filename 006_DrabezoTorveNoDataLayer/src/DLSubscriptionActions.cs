/*
 * Deletes the Member.STSUBACTION rows that belong to one owner within one subscription and returns
 * the number removed.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSubscriptionActions
    {
        #region Members
        #endregion

        #region Methods

        public static int DeleteBySubIdAndOwnerId(SqlConnection aConnection, int Original_sub_id, int Original_owner_id)
        {
            // Both ids must match, so only that owner's rows for the subscription go; other
            // owners' rows with the same sub_id stay.
            string SqlCmd = "DELETE FROM [member].[stsubaction] WHERE  ([sub_id] = @Original_sub_id) AND ([owner_id] = @Original_owner_id)";
            AdapterParameters parms = new();
            parms.Add("@Original_sub_id", SqlDbType.Int, 4, Original_sub_id)
                .Add("@Original_owner_id", SqlDbType.Int, 4, Original_owner_id);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
