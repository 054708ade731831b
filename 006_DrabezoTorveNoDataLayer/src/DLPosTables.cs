/*
 * Deletes point-of-sale tables from Pos.STPOSTABLE by id and reads the highest table_id present.
 */
namespace Drabezo.TorveNo.DataLayer {
    using System;
    using System.Data;
    using Dapper;
    using Microsoft.Data.SqlClient;
    
    
    /// <summary>
    ///Represents the DataAccessLayer class workwith database.
    ///</summary>
    public static class DLPosTables {
        
        /// <summary>
        /// This statement touches only Pos.STPOSTABLE. Items are cleared with
        /// DLPosTableItems.DeleteTable, which leaves rows that have an emp_id.
        /// </summary>
        private const string DeleteTableSql = @"DELETE FROM [Pos].[STPOSTABLE] WHERE table_id = @table_id";

        private const string SelectLastTableIdSql = @"SELECT max(table_id) FROM Pos.STPOStable";

        public static int DeleteTable(SqlConnection aConnection, int table_id) {
            return aConnection.Execute(DeleteTableSql, new AdapterParameters().Add("@table_id", SqlDbType.Int, 4, table_id), null, null, CommandType.Text);
        }

        public static System.Nullable<int> SelectLastTableId(SqlConnection aConnection) {
            var result = aConnection.ExecuteScalar(SelectLastTableIdSql, null, null, null, CommandType.Text);
            if ((result != null) 
                        && (result.GetType() != typeof(DBNull))) {
                // An empty table gives MAX as NULL, then DBNull, then null. Otherwise the boxed
                // result is unboxed to int?, which needs the column to come back as int.
                return ((System.Nullable<int>)(result));
            }
            return null;
        }
    }
}
