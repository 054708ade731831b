namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using System.Data; /* For IDataReader */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STSERVICELOGGING.
    /// </summary>
    public static class DLServiceLogging
    {
        /// <summary>
        /// Converting created_on to date and using a strict greater-than means rows from the
        /// created_on day itself are excluded; only later days are returned.
        /// </summary>
        private const string FillByCreatedOnDateSql = @"select * from General.STservicelogging where convert(date, created_on) > @created_on";

        /// <summary>
        /// Fill by created_on_date.
        /// </summary>
        public static int FillByCreatedOnDate(SqlConnection aConnection, DLGeneral.STSERVICELOGGINGDataTable aTable, DateTime created_on)
        {
            // Clearing first makes the table hold only this query's rows; the returned count is
            // the number of rows loaded.
            aTable.Clear();
            using (IDataReader aReader = aConnection.ExecuteReader(FillByCreatedOnDateSql, new AdapterParameters()


        .Add("@created_on", System.Data.SqlDbType.DateTime, 1024, created_on)
        ))
            {
                aTable.Load(aReader);
                return aTable.Rows.Count;
            }
        }
    } /* End of static class DLServiceLogging */

} /* End of namespace Drabezo.TorveNo.DataLayer */
