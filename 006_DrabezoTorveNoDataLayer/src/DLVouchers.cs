using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper read on Pos.STVOUCHER (voucher numbers). Static members only, using the
    /// AdapterParameters builder and the connection the caller owns.
    /// </summary>
    public static class DLVouchers
    {
        /// <summary>
        /// Considers only 13-character numbers matching the LIKE pattern and takes the text MAX of
        /// the last five characters, which orders correctly only because all have equal length.
        /// </summary>
        private const string SelectNextEAN13Sql =
            @"select max(right(voucher_nbr, 5)) from pos.stvoucher where len(voucher_nbr)= 13 and ltrim(voucher_nbr) like @prefix";

        /// <summary>
        /// Returns the highest existing suffix, not the next one; null when nothing matches. The
        /// caller adds the wildcard to prefix.
        /// </summary>
        public static string SelectNextEAN13(SqlConnection aConnection, string prefix)
        {
            if (prefix == null)
            {
                throw new ArgumentNullException("prefix");
            }

            object lValue = aConnection.ExecuteScalar(SelectNextEAN13Sql,
                new AdapterParameters().Add("@prefix", SqlDbType.VarChar, 1024, prefix),
                commandType: CommandType.Text);
            if (lValue == null || lValue is DBNull)
            {
                return null;
            }

            return (string)lValue;
        }
    }
}
