/*
 * Counts, deletes and reads member test rows. The rows are counted or deleted by test type, and a
 * member's highest test_id or latest recorded weight is read. The scalar readers turn a database
 * NULL, or a missing result, into a C# null.
 */
using Dapper;
using System;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    public static class DLMemberTests {

        private const string CountAllByTestTypeSql = @"SELECT COUNT(*) FROM member.STMEMBERTEST where test_type = @test_type_id";

        /// <summary>
        /// Counts tests of the given type across all members, not just one member.
        /// </summary>
        public static int? CountAllByTestType(SqlConnection aConnection
            , int test_type_id
        ) {
            var result = aConnection.ExecuteScalar(CountAllByTestTypeSql,
                new AdapterParameters()
                .Add("@test_type_id", SqlDbType.Int, 4, test_type_id)
            );
            return result == null || result is DBNull ? (int?)null : (int)result;
        }

        /// <summary>
        /// Removes every member's tests of this type in one statement. The return value is the
        /// number of rows deleted.
        /// </summary>
        private const string DeleteAllByTestTypeSql = @"DELETE FROM [Member].[STMEMBERTEST] WHERE test_type = @test_type_id";

        public static int DeleteAllByTestType(SqlConnection aConnection
            , int test_type_id
        ) {
            return aConnection.Execute(DeleteAllByTestTypeSql
                , new AdapterParameters().Add("@test_type_id", SqlDbType.Int, 4, test_type_id)
            );
        }

        /// <summary>
        /// The largest test_id for the member, which is null when the member has no tests.
        /// </summary>
        private const string SelectLastIdSql = @"SELECT max(test_id) FROM member.STMEMBERTEST where member_id = @member_id";

        public static int? SelectLastId(SqlConnection aConnection
            , int member_id
        ) {
            var result = aConnection.ExecuteScalar(SelectLastIdSql,
                new AdapterParameters()
                .Add("@member_id", SqlDbType.Int, 4, member_id)
            );
            return result == null || result is DBNull ? (int?)null : (int)result;
        }

        /// <summary>
        /// The weight is taken from the test with the highest test_id that has a weight recorded.
        /// Null is returned only when no test of the member holds a weight.
        /// </summary>
        private const string SelectLastKnownWeightSql = @"select top 1 weight from member.stmembertest where member_id = @member_id and weight is not null order by test_id desc";

        public static decimal? SelectLastKnownWeight(SqlConnection aConnection
            , int member_id
        ) {
            var result = aConnection.ExecuteScalar(SelectLastKnownWeightSql,
                new AdapterParameters()
                .Add("@member_id", SqlDbType.Int, 4, member_id)
            );
            // The unboxing cast needs the weight column to arrive as decimal. If the value comes
            // back as any other numeric type, the cast throws InvalidCastException.
            return result == null || result is DBNull ? (decimal?)null : (decimal)result;
        }
    }
}
