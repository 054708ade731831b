/*
 * Reads and updates rows of member.STBANKBATCH, each method issuing one parameterized Dapper
 * statement on a connection the caller opens and owns. Three methods read a single scalar and turn
 * a null or DBNull result into C# null, while UpdateStatus writes the status and its change time
 * together. The methods share no state, so they can be called in any order.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLBankBatches
    {
        #region SQL Statements

        private const string CountImportedBatchesSql =
@"SELECT COUNT(*) FROM member.STBANKBATCH where batch_name = @batch_name";

        private const string GetLastBatchIdSql =
@"SELECT max(batch_id) FROM member.STBANKBATCH where owner_id = @owner_id";

        private const string SelectFileContentSql =
@"SELECT file_content FROM member.STBANKBATCH where batch_id = @batch_id";

        private const string UpdateStatusSql =
@"UPDATE [Member].[STBANKBATCH] SET [status] = @status, [last_status_change] = @last_status_change WHERE batch_id = @batch_id";

        #endregion

        #region Count Method

        /// <summary>
        /// Counts batches with exactly this name and returns the boxed count as object; COUNT(*)
        /// always returns a row, so this is a number, 0 when no batch has the name.
        /// </summary>
        public static object CountImportedBatches(
            SqlConnection aConnection,
            string batch_name)
        {
            object obj = aConnection.ExecuteScalar(CountImportedBatchesSql, new AdapterParameters().Add("@batch_name", SqlDbType.NVarChar, 250, batch_name));

            return (obj == null || obj is System.DBNull) ? null : obj;
        }

        #endregion

        #region Get Method

        /// <summary>
        /// MAX over no rows gives SQL NULL, so an owner without batches yields null rather than 0;
        /// otherwise the boxed highest batch_id is returned.
        /// </summary>
        public static object GetLastBatchId(
            SqlConnection aConnection,
            int owner_id)
        {
            object obj = aConnection.ExecuteScalar(GetLastBatchIdSql, new AdapterParameters().Add("@owner_id", SqlDbType.Int, 4, owner_id));

            return (obj == null || obj is System.DBNull) ? null : obj;
        }

        #endregion
        #region Select Method

        /// <summary>
        /// Returns null both when no batch has this id and when its file_content is NULL, so
        /// callers cannot tell those two cases apart.
        /// </summary>
        public static string SelectFileContent(
            SqlConnection aConnection,
            Int32 batch_id)
        {
            object obj = aConnection.ExecuteScalar(SelectFileContentSql, new AdapterParameters().Add("@batch_id", SqlDbType.Int, 4, batch_id));

            return (obj == null || obj is System.DBNull) ? null : (string)obj;
        }

        #endregion
        #region Update Method

        /// <summary>
        /// Status and last_status_change are written in the same statement, so the change time
        /// stays in step with the status.
        /// </summary>
        public static int UpdateStatus(
                    SqlConnection aConnection,
                    String status,
                    Nullable<DateTime> last_status_change,
                    Int32 batch_id)
        {
            // A null status is rejected here, before any command reaches the database.
            if (status == null)
            {
                throw new ArgumentNullException("status");
            }
            return aConnection.Execute(UpdateStatusSql, new AdapterParameters()
                        .Add("@status", SqlDbType.NVarChar, 50, status)
                        .Add("@last_status_change", SqlDbType.DateTime, 8, last_status_change)
                        .Add("@batch_id", SqlDbType.Int, 4, batch_id));
        }

        #endregion
    }
}
