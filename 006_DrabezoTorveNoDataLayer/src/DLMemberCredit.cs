/*
 * Updates and queries credit rows of Member.STMEMBERCREDIT. UpdateBillId ties one credit to a bill
 * and a booking date, and GetLastCreditSequence finds a member's highest credit_sequence_id.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberCredit
    {
        #region SQL Statements

        private const string UpdateBillIdSql =
@"UPDATE [Member].[STMEMBERCREDIT] SET [bill_id] = @bill_id, [book_date] = @book_date WHERE (credit_sequence_id = @credit_sequence_id)";

        private const string GetLastCreditSequenceSql =
@"SELECT     MAX(credit_sequence_id) AS Expr1
FROM         Member.STMEMBERCREDIT
WHERE     (member_id = @member_id)";

        #endregion

        #region Update Method

        /// <summary>
        /// bill_id and book_date are set together in one update on the row named by
        /// credit_sequence_id; the result is the affected-row count, 0 when no credit has that id.
        /// </summary>
        public static int UpdateBillId(
                    SqlConnection aConnection,
                    Nullable<Int32> bill_id,
                    Nullable<DateTime> book_date,
                    Int32 credit_sequence_id)
        {
            return aConnection.Execute(UpdateBillIdSql, new AdapterParameters()
                        .Add("@bill_id", SqlDbType.Int, 4, bill_id)
                        .Add("@book_date", SqlDbType.DateTime, 8, book_date)
                        .Add("@credit_sequence_id", SqlDbType.Int, 4, credit_sequence_id));
        }

        #endregion
        #region Get Method

        /// <summary>
        /// The boxed MAX value comes back as object; a member with no credit rows gives SQL NULL,
        /// which is returned here as null.
        /// </summary>
        public static object GetLastCreditSequence(
            SqlConnection aConnection,
            Nullable<Int32> member_id)
        {
            object obj = aConnection.ExecuteScalar(GetLastCreditSequenceSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id));

            return (obj == null || obj is System.DBNull) ? null : obj;
        }

        #endregion
    }
}
