/*
 * Adds one received message to Planner.STINBOX, with its sender address, subject, body, processed
 * and parsed flags, owner, and optional member, employee and sale links.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for Planner.STINBOX.
    /// </summary>
    public static class DLInbox
    {
        private const string InsertSql = @"INSERT INTO [Planner].[STINBOX] ([originator_address], [message], [subject], [received_on], [processed], [current_name], [parsed], [owner_id], [member_id], [emp_id], [sale_id]) VALUES (@originator_address, @message, @subject, @received_on, @processed, @current_name, @parsed, @owner_id, @member_id, @emp_id, @sale_id);
SELECT message_id, originator_address, message, subject, received_on, processed, current_name, parsed, owner_id, member_id, emp_id, sale_id FROM Planner.STINBOX WHERE (message_id = SCOPE_IDENTITY())";

        /// <summary>
        /// No argument is checked, and sale_id defaults to null. The SQL is a batch of the INSERT
        /// followed by a SELECT of the row with the new identity. The method returns the
        /// affected-row count that Dapper reports for that batch.
        /// </summary>
        public static int Insert(SqlConnection aConnection, string originator_address, string message, string subject, DateTime? received_on, bool? processed, string current_name, bool? parsed, int owner_id, int? member_id, int? emp_id, int? sale_id = null)
        {
            return aConnection.Execute(InsertSql, new AdapterParameters()


        .Add("@originator_address", System.Data.SqlDbType.NVarChar, 0, originator_address)
        .Add("@message", System.Data.SqlDbType.NVarChar, 0, message)
        .Add("@subject", System.Data.SqlDbType.NVarChar, 0, subject)
        .Add("@received_on", System.Data.SqlDbType.DateTime, 0, received_on)
        .Add("@processed", System.Data.SqlDbType.Bit, 0, processed)
        .Add("@current_name", System.Data.SqlDbType.NVarChar, 0, current_name)
        .Add("@parsed", System.Data.SqlDbType.Bit, 0, parsed)
        .Add("@owner_id", System.Data.SqlDbType.Int, 0, owner_id)
        .Add("@member_id", System.Data.SqlDbType.Int, 0, member_id)
        .Add("@emp_id", System.Data.SqlDbType.Int, 0, emp_id)
        .Add("@sale_id", System.Data.SqlDbType.Int, 0, sale_id)
        );
        }
    } /* End of static class DLInbox */

} /* End of namespace Drabezo.TorveNo.DataLayer */
