/*
 * Reads and maintains the list of cancellation types in planner.stcanceltype, with
 * CancelTypeRecord as the row shape that Dapper maps by column name.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Collections.Generic;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Property names must match the column names for Dapper to fill them. Extra columns returned
    /// by select * are ignored. The description starts empty rather than null.
    /// </summary>
    public class CancelTypeRecord
    {
        public int cancel_type_id { get; set; }
        public string description { get; set; } = string.Empty;
        public bool active { get; set; }
        public decimal? cancel_cost { get; set; }
    }

    public static class DLCancelTypes
    {
        const string GetAllSql = "select * from planner.stcanceltype";

        public static List<CancelTypeRecord> GetAll(SqlConnection aConnection)
        {
            return aConnection.Query<CancelTypeRecord>(GetAllSql).ToList();
        }

        const string InsertSql = "INSERT INTO [planner].[stcanceltype] ([description], [active], [cancel_cost]) VALUES (@description, @active, @cancel_cost);\r\nSELECT CAST(SCOPE_IDENTITY() AS int)";

        /// <summary>
        /// The record's cancel_type_id is ignored on insert. The new id comes back from
        /// SCOPE_IDENTITY in the same batch, and the caller has to store it on the record if
        /// needed.
        /// </summary>
        public static int Insert(SqlConnection aConnection, CancelTypeRecord aRecord)
        {
            return aConnection.ExecuteScalar<int>(InsertSql, new AdapterParameters().Add("@description", SqlDbType.NVarChar, 0, aRecord.description, 0, 0).Add("@active", SqlDbType.Bit, 0, aRecord.active, 0, 0).Add("@cancel_cost", SqlDbType.Money, 0, aRecord.cancel_cost, 0, 0));
        }

        const string UpdateSql = "UPDATE [planner].[stcanceltype] SET [description] = @description, [active] = @active, [cancel_cost] = @cancel_cost WHERE (([cancel_type_id] = @Original_cancel_type_id))";

        /// <summary>
        /// Matches the row on the record's cancel_type_id, so an unsaved record with id 0 updates
        /// nothing and returns 0.
        /// </summary>
        public static int Update(SqlConnection aConnection, CancelTypeRecord aRecord)
        {
            return aConnection.Execute(UpdateSql, new AdapterParameters().Add("@description", SqlDbType.NVarChar, 0, aRecord.description, 0, 0).Add("@active", SqlDbType.Bit, 0, aRecord.active, 0, 0).Add("@cancel_cost", SqlDbType.Money, 0, aRecord.cancel_cost, 0, 0).Add("@Original_cancel_type_id", SqlDbType.Int, 0, aRecord.cancel_type_id, 0, 0));
        }

        const string DeleteSql = "DELETE FROM [planner].[stcanceltype] WHERE (([cancel_type_id] = @Original_cancel_type_id))";

        public static int Delete(SqlConnection aConnection, int aId)
        {
            return aConnection.Execute(DeleteSql, new AdapterParameters().Add("@Original_cancel_type_id", SqlDbType.Int, 0, aId, 0, 0));
        }
    }
}
