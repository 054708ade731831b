/*
 * Deletes a member contract by its id and finds the highest contract_id a member has. Both run a
 * single parameterised statement on the connection the caller passes in.
 */
using Dapper;
using System;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    public static class DLMemberContracts {

        private const string DeleteContractSql = @"DELETE FROM [Member].[STMEMBERCONTRACT] WHERE contract_id = @contract_id ";

        public static int DeleteContract(SqlConnection aConnection
            , int contract_id
        ) {
            return aConnection.Execute(DeleteContractSql
                , new AdapterParameters().Add("@contract_id", SqlDbType.Int, 4, contract_id)
            );
        }

        /// <summary>
        /// MAX gives the largest id among that member's contracts, not the most recently written
        /// row in general.
        /// </summary>
        private const string SelectLastContractIdSql = @"SELECT max(contract_id) FROM Member.STMEMBERCONTRACT where member_id = @member_id ";

        public static int? SelectLastContractId(SqlConnection aConnection
            , int member_id
        ) {
            var result = aConnection.ExecuteScalar(SelectLastContractIdSql,
                new AdapterParameters()
                .Add("@member_id", SqlDbType.Int, 4, member_id)
            );
            // A member without contracts makes MAX return NULL, which comes back as null rather
            // than 0.
            return result == null || result is DBNull ? (int?)null : (int)result;
        }
    }
}
