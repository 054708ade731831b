/*
 * Deletes one row from the member pay-history table, matched on history_sequence_no, and returns
 * the affected row count.
 */
using Dapper;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    public static class DLMemberSubscriptionHistory {

        private const string DeleteByIdSql = @"DELETE from member.stmemberpayhistory where history_sequence_no = @id";

        public static int DeleteById(SqlConnection aConnection
            , int id
        ) {
            return aConnection.Execute(DeleteByIdSql
                , new AdapterParameters().Add("@id", SqlDbType.Int, 4, id)
            );
        }
    }
}
