/*
 * Deletes member pay options, either every option of a pay sequence or a single option within it.
 * Each method returns the number of rows removed.
 */
using Dapper;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    public static class DLMemberSubscriptionOptions {

        /// <summary>
        /// Every option row that shares this pay_sequence_no is removed, whatever its option_id.
        /// </summary>
        private const string DeleteByPaySequenceNoSql = @"DELETE FROM [Member].[STMEMBERPAYOPTION] WHERE pay_sequence_no= @pay_sequence_no";

        public static int DeleteByPaySequenceNo(SqlConnection aConnection
            , int pay_sequence_no
        ) {
            return aConnection.Execute(DeleteByPaySequenceNoSql
                , new AdapterParameters().Add("@pay_sequence_no", SqlDbType.Int, 4, pay_sequence_no)
            );
        }

        /// <summary>
        /// Both keys must match, so only the one option of that pay sequence is removed and its
        /// siblings stay.
        /// </summary>
        private const string DeleteOptionSql = @"DELETE FROM [Member].[STMEMBERPAYOPTION] WHERE pay_sequence_no = @pay_sequence_no AND option_id = @option_id";

        public static int DeleteOption(SqlConnection aConnection
            , int pay_sequence_no
            , int option_id
        ) {
            return aConnection.Execute(DeleteOptionSql
                , new AdapterParameters()
                .Add("@pay_sequence_no", SqlDbType.Int, 4, pay_sequence_no)
                .Add("@option_id", SqlDbType.Int, 4, option_id)
            );
        }
    }
}
