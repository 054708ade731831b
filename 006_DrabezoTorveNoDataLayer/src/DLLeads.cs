/*
 * Queries and updates Sales.STSALE rows for leads. The first, previous, next and last id methods
 * let a caller step through sales in id order using MIN and MAX; each gives null when nothing
 * qualifies, for example when asking for the sale after the last one. Further methods count sales
 * by status or by creation date, find the highest sale id matching a mobile number or a mobile
 * number plus email, read and replace the stored picture, and set or clear the ref_sale_id link
 * between sales. Every method builds its own parameter set and runs one statement on the
 * connection the caller passes in.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Data access for leads (sales).
    /// </summary>
    public static class DLLeads
    {
        private const string SelectFirstIdSql =
            "SELECT min(sale_id) FROM Sales.STSALE";

        public static int? SelectFirstId(SqlConnection aConnection)
        {
            // MIN over an empty table is NULL, which is returned as null.
            object o = aConnection.ExecuteScalar(SelectFirstIdSql, null);
            return o == null || o is DBNull ? (int?)null : (int)o;
        }

        /// <summary>
        /// Only strictly lower ids qualify, so passing the first id gives null.
        /// </summary>
        private const string SelectPreviousIdSql =
            "SELECT max(sale_id) FROM Sales.STSALE where sale_id< @sale_id";

        public static int? SelectPreviousId(SqlConnection aConnection, int sale_id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@sale_id", SqlDbType.Int, 4, sale_id);

            object o = aConnection.ExecuteScalar(SelectPreviousIdSql, pars);
            return o == null || o is DBNull ? (int?)null : (int)o;
        }

        private const string SelectNextIdSql =
            "SELECT Min(sale_id)  FROM sales.stsale where sale_id>@sale_id";

        public static object SelectNextId(SqlConnection aConnection, int sale_id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@sale_id", SqlDbType.Int, 4, sale_id);

            object retval = aConnection.ExecuteScalar(SelectNextIdSql, pars);
            // Returns the next id boxed as an object, or null when sale_id is already the highest;
            // callers must unbox the value themselves.
            return retval != DBNull.Value ? retval : null;
        }

        private const string SelectLastIdSql =
            "SELECT max(sale_id) FROM SALES.STSALE";

        public static int? SelectLastId(SqlConnection aConnection)
        {
            object o = aConnection.ExecuteScalar(SelectLastIdSql, null);
            return o == null || o is DBNull ? (int?)null : (int)o;
        }

        private const string SelectLastIdByOwnerSql =
            "SELECT max(sale_id) FROM SALES.STSALE where owner_id = @owner_id or @owner_id = 0";

        /// <summary>
        /// An owner_id of 0 covers all owners. As in SelectNextId, the result is a boxed int or
        /// null.
        /// </summary>
        public static object SelectLastIdByOwner(SqlConnection aConnection, int owner_id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@owner_id", SqlDbType.Int, 4, owner_id);

            object retval = aConnection.ExecuteScalar(SelectLastIdByOwnerSql, pars);
            return retval != DBNull.Value ? retval : null;
        }

        private const string CountSalesByStatusSql =
            "SELECT COUNT(*) FROM sales.STSALE\r\nwhere @status = 0 or sale_status = @status ";

        /// <summary>
        /// A status of 0 counts every sale, so sales with status 0 cannot be counted on their own
        /// through this method.
        /// </summary>
        public static int? CountSalesByStatus(SqlConnection aConnection, int status)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@status", SqlDbType.Int, 4, status);

            object o = aConnection.ExecuteScalar(CountSalesByStatusSql, pars);
            return o == null || o is DBNull ? (int?)null : (int)o;
        }

        /// <summary>
        /// Only date parts are compared, so both bounds are inclusive whole days. An owner_id of 0
        /// covers all owners.
        /// </summary>
        private const string CountCreatedOnSql =
            "SELECT COUNT(*) FROM sales.STSALE\r\nwhere convert(date, created_on) >=@created_on_from\r\nand  convert(date, created_on) <= @created_on_to\r\nand (owner_id = @owner_id or @owner_id  = 0)";

        public static object CountCreatedOn(SqlConnection aConnection, DateTime created_on_from, DateTime created_on_to, int owner_id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@created_on_from", SqlDbType.DateTime, 1024, created_on_from)
                .Add("@created_on_to", SqlDbType.DateTime, 1024, created_on_to)
                .Add("@owner_id", SqlDbType.Int, 4, owner_id);

            object o = aConnection.ExecuteScalar(CountCreatedOnSql, pars);
            // The count is returned boxed as an object.
            return o == null || o is DBNull ? null : o;
        }

        private const string SelectSaleIdByMobileSql =
            "SELECT max(sale_id) FROM sales.STsale WHERE (mobile_nbr LIKE @mobile)";

        /// <summary>
        /// LIKE treats % and _ in the input as wildcards; without them it is an exact match. The
        /// highest matching sale_id is returned, or null if none matches.
        /// </summary>
        public static int? SelectSaleIdByMobile(SqlConnection aConnection, string mobile)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@mobile", SqlDbType.NVarChar, 50, mobile);

            object o = aConnection.ExecuteScalar(SelectSaleIdByMobileSql, pars);
            return o == null || o is DBNull ? (int?)null : (int)o;
        }

        private const string SelectSaleIdByMobileNbrAndEmailSql =
            "SELECT max(sale_id) FROM sales.STsale WHERE (mobile_nbr LIKE @mobile and email_address like @email)";

        /// <summary>
        /// Both values must match, under the same LIKE and MAX rules as SelectSaleIdByMobile.
        /// </summary>
        public static int? SelectSaleIdByMobileNbrAndEmail(SqlConnection aConnection, string mobile, string email)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@mobile", SqlDbType.NVarChar, 50, mobile)
                .Add("@email", SqlDbType.NVarChar, 50, email);

            object o = aConnection.ExecuteScalar(SelectSaleIdByMobileNbrAndEmailSql, pars);
            return o == null || o is DBNull ? (int?)null : (int)o;
        }

        private const string GetPictureSql =
            "SELECT picture FROM sales.STsale WHERE (sale_id = @id)";

        /// <summary>
        /// Returns null when the sale has no picture or no such sale exists.
        /// </summary>
        public static byte[] GetPicture(SqlConnection aConnection, int id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@id", SqlDbType.Int, 4, id);

            object o = aConnection.ExecuteScalar(GetPictureSql, pars);
            return o == null || o is DBNull ? null : (byte[])o;
        }

        private const string UpdatePictureSql =
            "UPDATE sales.STsale SET picture = @new_picture, last_modified = @last_modified, picture_hash = @picture_hash WHERE sale_id = @id\r\n";

        /// <summary>
        /// The picture bytes are sent as varbinary of unlimited length, and the picture, hash and
        /// last_modified change together. Returns the rows affected, which is 0 for an unknown id.
        /// </summary>
        public static int UpdatePicture(SqlConnection aConnection, byte[] new_picture, DateTime last_modified, string picture_hash, int id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@new_picture", SqlDbType.VarBinary, int.MaxValue, new_picture)
                .Add("@last_modified", SqlDbType.DateTime, 8, last_modified)
                .Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash)
                .Add("@id", SqlDbType.Int, 4, id);

            return aConnection.Execute(UpdatePictureSql, pars);
        }

        private const string RemoveRefSaleIdSql =
            "UPDATE       Sales.STSALE\r\nSET               ref_sale_id = null\r\nWHERE        ref_sale_id = @ref_sale_id ";

        /// <summary>
        /// Clears the link on every sale that refers to the given sale. A null value matches
        /// nothing.
        /// </summary>
        public static int RemoveRefSaleId(SqlConnection aConnection, int? ref_sale_id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@ref_sale_id", SqlDbType.Int, 4, ref_sale_id);

            return aConnection.Execute(RemoveRefSaleIdSql, pars);
        }

        private const string UpdateReferralSql =
            "UPDATE [Sales].[STSALE] SET [ref_sale_id] = @ref_sale_id WHERE sale_id = @sale_id;\r\n";

        /// <summary>
        /// A null ref_sale_id removes this sale's referral link.
        /// </summary>
        public static int UpdateReferral(SqlConnection aConnection, int? ref_sale_id, int sale_id)
        {
            AdapterParameters pars = new AdapterParameters()
                .Add("@ref_sale_id", SqlDbType.Int, 4, ref_sale_id)
                .Add("@sale_id", SqlDbType.Int, 4, sale_id);

            return aConnection.Execute(UpdateReferralSql, pars);
        }
    }
}
