namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>The database facts Club Maintenance shows about the connected database.</summary>
    public partial class ConnectedUser
    {
        /// <summary>When the connected database was created, as the server records it.</summary>
        public System.DateTime CreatedOn
        {
            get
            {
                using (Microsoft.Data.SqlClient.SqlConnection lConnection = GetConnection())
                using (Microsoft.Data.SqlClient.SqlCommand lCommand = new Microsoft.Data.SqlClient.SqlCommand("SELECT create_date FROM sys.databases WHERE name = DB_NAME()", lConnection))
                {
                    return System.Convert.ToDateTime(lCommand.ExecuteScalar());
                }
            }
        }
    }
}
