namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using System.Collections.Generic; /* For IEnumerable<T> */
    using System.Linq; /* For ToList() */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STEMAILLANG.
    /// </summary>
    public static class DLEmailTemplateLanguages
    {
        /// <summary>
        /// Removes every language row of the template.
        /// </summary>
        private const string DeleteByMessageIdSql = @"DELETE FROM [General].[STEMAILLANG] WHERE ([message_id] = @message_id)";

        public static int DeleteByMessageId(SqlConnection aConnection, int message_id)
        {
            return aConnection.Execute(DeleteByMessageIdSql, new AdapterParameters()


        .Add("@message_id", System.Data.SqlDbType.Int, 4, message_id)
        );
        }

        /// <summary>
        /// NOLOCK reads may include uncommitted rows. DATALENGTH counts bytes, so 8192 is 4096
        /// nvarchar characters.
        /// </summary>
        private const string SelectWithInlineImagesSql = @"SELECT message_id, lang_id FROM General.STEMAILLANG WITH (NOLOCK) WHERE DATALENGTH(message) > 8192 AND CHARINDEX(N'base64,', message) > 0";

        /// <summary>
        /// Template language rows (message_id + lang_id) whose message is larger than 8 KB and contains base64 data.
        /// </summary>
        public static List<(int message_id, string lang_id)> SelectWithInlineImages(SqlConnection aConnection)
        {
            return aConnection.Query<(int message_id, string lang_id)>(SelectWithInlineImagesSql, commandType: System.Data.CommandType.Text).ToList();
        }
    } /* End of static class DLEmailTemplateLanguages */

} /* End of namespace Drabezo.TorveNo.DataLayer */
