/*
 * Records when a codabox interface last ran by writing a timestamp into general.stcodabox for one
 * interface_id.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLCodabox
    {
        #region SQL Statements

        private const string SetProcessedSql =
@"UPDATE general.stcodabox set last_run_timestamp = @now where interface_id = @id";

        #endregion

        #region Set Method

        /// <summary>
        /// The caller supplies the time in now, so the stored value comes from the caller's clock;
        /// the return is the affected-row count, 0 for an unknown id.
        /// </summary>
        public static int SetProcessed(
                    SqlConnection aConnection,
                    Nullable<DateTime> now,
                    Int32 id)
        {
            return aConnection.Execute(SetProcessedSql, new AdapterParameters()
                        .Add("@now", SqlDbType.DateTime, 8, now)
                        .Add("@id", SqlDbType.Int, 4, id));
        }

        #endregion
    }
}
