/*
 * Clears all line rows of one bank batch from Member.STBANKBATCHLINE with a single parameterized
 * delete on a caller-supplied connection.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLBankBatchLines
    {
        #region SQL Statements

        private const string DeleteByBatchIdSql =
@"DELETE FROM [Member].[STBANKBATCHLINE] WHERE batch_id = @batch_id";

        #endregion

        #region Delete Method

        /// <summary>
        /// Returns how many lines were deleted, so a batch with no lines gives 0.
        /// </summary>
        public static int DeleteByBatchId(
                    SqlConnection aConnection,
                    Int32 batch_id)
        {
            return aConnection.Execute(DeleteByBatchIdSql, new AdapterParameters()
                        .Add("@batch_id", SqlDbType.Int, 4, batch_id));
        }

        #endregion
    }
}
