namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */
    using Dapper;
    using Microsoft.Data.SqlClient; /* For datatype definitions */

    /// <summary>
    /// Data layer methods for General.STWIDGET.
    /// </summary>
    public static class DLWidgets
    {
        private const string SelectLastIdSql = @"SELECT max(widget_id) FROM General.STWIDGET";

        /// <summary>
        /// Select last id.
        /// </summary>
        public static int? SelectLastId(SqlConnection aConnection)
        {
            // MAX over an empty table yields DBNull, which is returned as null.
            object lResult = aConnection.ExecuteScalar(SelectLastIdSql);
            if (lResult != null && !(lResult is DBNull))
            {
                // The direct unbox requires widget_id to come back as int; another numeric type
                // would throw InvalidCastException.
                return (int)lResult;
            }
            return null;
        }
    } /* End of static class DLWidgets */

} /* End of namespace Drabezo.TorveNo.DataLayer */
