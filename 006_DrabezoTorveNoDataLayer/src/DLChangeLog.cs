/*
 * Writes one audit row to General.STCHANGELOG that records an old and a new value for a typed
 * entity, with an employee name, an owner and a timestamp. The single method builds typed
 * parameters and runs one INSERT on the connection the caller passes.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STCHANGELOG.
    /// </summary>
    public static class DLChangeLog
    {
        private const string InsertLogSql = @"INSERT INTO [General].[STCHANGELOG] ([entity_type], [entity_id], [emp_name], [value_type], [old_value], [new_value], [owner_id], [logged_on]) VALUES (@entity_type, @entity_id, @emp_name, @value_type, @old_value, @new_value, @owner_id, @logged_on)";

        /// <summary>
        /// Returns the affected-row count that Dapper reports, which is 1 for a successful insert.
        /// Only entity_type is rejected when null, and every other argument is passed through as
        /// given.
        /// </summary>
        public static int InsertLog(SqlConnection aConnection, string entity_type, int entity_id, string emp_name, string value_type, string old_value, string new_value, int owner_id, DateTime logged_on)
        {
            if (entity_type == null)
            {
                throw new ArgumentNullException("entity_type");
            }

            return aConnection.Execute(InsertLogSql, new AdapterParameters()


        .Add("@entity_type", System.Data.SqlDbType.NVarChar, 50, entity_type)
        .Add("@entity_id", System.Data.SqlDbType.Int, 4, entity_id)
        .Add("@emp_name", System.Data.SqlDbType.NVarChar, 100, emp_name)
        .Add("@value_type", System.Data.SqlDbType.NVarChar, 50, value_type)
        .Add("@old_value", System.Data.SqlDbType.NVarChar, 1000, old_value)
        .Add("@new_value", System.Data.SqlDbType.NVarChar, 1000, new_value)
        .Add("@owner_id", System.Data.SqlDbType.Int, 4, owner_id)
        .Add("@logged_on", System.Data.SqlDbType.DateTime, 8, logged_on)
        );
        }
    } /* End of static class DLChangeLog */

} /* End of namespace Drabezo.TorveNo.DataLayer */
