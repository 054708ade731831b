/*
 * Queries and deletes email template rows in General.STEMAIL, which link to one another through
 * parent_message_id. The read methods return a count, the highest message_id or a list of ids, and
 * the delete removes a template together with rows nested beneath it.
 */
namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using System.Collections.Generic; /* For IEnumerable<T> */
    using System.Linq; /* For ToList() */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STEMAIL.
    /// </summary>
    public static class DLEmailTemplates
    {
        private const string CountByDescriptionSql = @"SELECT COUNT(*)  AS [description] FROM General.STEMAIL where description =@description";

        /// <summary>
        /// Counts templates whose description equals the given text. COUNT always yields a row, so
        /// an unmatched description gives 0.
        /// </summary>
        public static int? CountByDescription(SqlConnection aConnection, string description)
        {
            object lResult = aConnection.ExecuteScalar(CountByDescriptionSql, new AdapterParameters()


        .Add("@description", System.Data.SqlDbType.NVarChar, 2147483647, description)
        );
            if (lResult != null && !(lResult is DBNull))
            {
                return (int)lResult;
            }
            return null;
        }

        private const string DeleteEmailSql = @"delete FROM [General].[STEMAIL] WHERE 
([message_id] = @message_id) 
or message_id in (select message_id from general.stemail where parent_message_id = @message_id)
or message_id in (select message_id from general.stemail where parent_message_id in (select message_id from general.stemail where parent_message_id = @message_id))
or message_id in (select message_id from general.stemail where parent_message_id in (select message_id from general.stemail where parent_message_id in (select message_id from general.stemail where parent_message_id = @message_id)))
or message_id in (select message_id from general.stemail where parent_message_id in (select message_id from general.stemail where parent_message_id in (select message_id from general.stemail where parent_message_id in (select message_id from general.stemail where parent_message_id = @message_id))))";

        /// <summary>
        /// A single DELETE removes the given message and every row up to four parent_message_id
        /// levels below it: children, grandchildren, great-grandchildren and the level below those.
        /// Rows nested deeper are not reached. Returns the total number of rows removed.
        /// </summary>
        public static int DeleteEmail(SqlConnection aConnection, int message_id)
        {
            return aConnection.Execute(DeleteEmailSql, new AdapterParameters()


        .Add("@message_id", System.Data.SqlDbType.Int, 4, message_id)
        );
        }
        /// <summary>
        /// SelectLastMessageId.
        /// </summary>
        private const string SelectLastMessageIdSql = @"SELECT max(message_id) FROM general.STEMAIL";

        /// <summary>
        /// Returns the highest message_id, or null when the table is empty and MAX gives NULL.
        /// </summary>
        public static int? SelectLastMessageId(SqlConnection aConnection)
        {
            object lResult = aConnection.ExecuteScalar(SelectLastMessageIdSql);
            if (lResult != null && !(lResult is DBNull))
            {
                return (int)lResult;
            }
            return null;
        }

        private const string SelectIdsWithInlineImagesSql = @"SELECT message_id FROM General.STEMAIL WITH (NOLOCK) WHERE DATALENGTH(message) > 8192 AND CHARINDEX(N'base64,', message) > 0";

        /// <summary>
        /// Message ids whose message is larger than 8 KB and contains base64 data.
        /// </summary>
        public static List<int> SelectIdsWithInlineImages(SqlConnection aConnection)
        {
            // DATALENGTH counts bytes, so for a two-byte-per-character nvarchar message the 8192
            // limit means more than 4096 characters. The text must also contain 'base64,'. NOLOCK
            // lets this read include uncommitted rows.
            return aConnection.Query<int>(SelectIdsWithInlineImagesSql, commandType: System.Data.CommandType.Text).ToList();
        }
    } /* End of static class DLEmailTemplates */

} /* End of namespace Drabezo.TorveNo.DataLayer */
