/*
 * Logs an error message with its db_key, company name and time into general.aterror through one
 * parameterized insert.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLRegistryErrors
    {
        #region SQL Statements

        private const string InsertSql =
@"INSERT INTO [general].[aterror] ([db_key], [companyname], [created_on], [message]) VALUES (@db_key, @companyname, @created_on, @message)";

        #endregion

        #region Insert Method

        /// <summary>
        /// Every parameter is added with a size of 0, and created_on comes from the caller rather
        /// than the server clock. The return is the number of rows inserted.
        /// </summary>
        public static int Insert(
                    SqlConnection aConnection,
                    String db_key,
                    String companyname,
                    Nullable<DateTime> created_on,
                    String message)
        {
            return aConnection.Execute(InsertSql, new AdapterParameters()
                        .Add("@db_key", SqlDbType.NVarChar, 0, db_key)
                        .Add("@companyname", SqlDbType.NVarChar, 0, companyname)
                        .Add("@created_on", SqlDbType.DateTime, 0, created_on)
                        .Add("@message", SqlDbType.NVarChar, 0, message));
        }

        #endregion
    }
}
