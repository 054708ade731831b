/*
 * Resolves a scanned barcode to its member through member.STMEMBERBARCODE.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberBarcodes
    {
        #region SQL Statements

        private const string GetMemberIdByBarcodeSql =
@"SELECT member_id FROM member.STMEMBERBARCODE
where barcode = @barcode ";

        #endregion

        #region Get Method

        /// <summary>
        /// Returns the member_id from the first row ExecuteScalar reads, or null when no row
        /// carries this barcode; a null barcode throws before the query runs.
        /// </summary>
        public static Nullable<Int32> GetMemberIdByBarcode(
            SqlConnection aConnection,
            String barcode)
        {
            if (barcode == null)
            {
                throw new ArgumentNullException("barcode");
            }
            object obj = aConnection.ExecuteScalar(GetMemberIdByBarcodeSql, new AdapterParameters().Add("@barcode", SqlDbType.NVarChar, 50, barcode));

            return (obj == null || obj is System.DBNull) ? null : (int?)obj;
        }

        #endregion
    }
}
