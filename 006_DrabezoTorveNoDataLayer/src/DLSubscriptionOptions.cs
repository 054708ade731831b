using Dapper;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Static deletes of subscription option lines.
    /// </summary>
    public static class DLSubscriptionOptions
    {
        #region Members
        #endregion

        #region Methods

        /// <summary>
        /// Metode til at slette sub-service linjer når abonnementet slettes
        /// </summary>
        /// <param name="aConnection">Aktiv forbindelse til SQL server</param>
        /// <param name="sub_id">Den sub_id der ønskes delete på</param>
        /// <returns>Antal slettede rækker</returns>
        public static int DeleteBySubId(SqlConnection aConnection, int sub_id)
        {
            // Deletes every option line of the subscription. Returns 0 when it has none.
            string SqlCmd = "DELETE FROM [Member].[STSUBOPTION] WHERE sub_id = @sub_id";
            AdapterParameters parms = new();
            parms.Add("@sub_id", SqlDbType.Int, 4, sub_id);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
