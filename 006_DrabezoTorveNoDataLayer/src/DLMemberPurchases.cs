/*
 * Reads and writes purchase lines in Member.STMEMBERPOS. It inserts a line, sets a line's revenue
 * flag and bank date, and detaches lines from an invoice. It also counts lines by revenue_id or by
 * sub_pay_sequence and note, and collects the pay ids of revenue lines in a date range. Each
 * method wraps one SQL statement, passes typed parameters built with AdapterParameters, and runs
 * it through Dapper on the connection the caller supplies. The counting and pay-id methods turn a
 * null or DBNull scalar into null.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberPurchases
    {
        /// <summary>
        /// Sets invoice_id to NULL on every line that carried this invoice and keeps the lines
        /// themselves.
        /// </summary>
        private const string ClearInvoiceSql = "UPDATE [Member].[STMEMBERPOS] SET  [invoice_id] = null where invoice_id = @invoice_id";

        private const string CountByRevenueIdSql = "SELECT COUNT(*) FROM member.STMEMBERPOS\r\nwhere revenue_id = @revenue_id";

        private const string CountBySubAndNoteSql = "select count(*) from member.stmemberpos where sub_pay_sequence = @sub_pay_sequence and note like '%' + @note + '%'";

        private const string SelectPayIdsWithRevenueSql = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
SELECT STRING_AGG(CAST(pay_id AS nvarchar(max)), ',')
FROM (SELECT DISTINCT pay_id
      FROM         Member.STMEMBERPOS
      WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
      and (owner_id = @owner_id or  @owner_id=0)
      and revenue = 1
      and credit_sequence_no is null
      and pay_id is not null
      and pay_id <> 0) x;
ELSE
SELECT STRING_AGG(CAST(pay_id AS nvarchar(max)), ',')
FROM (SELECT DISTINCT pay_id
      FROM         Member.STMEMBERPOS
      WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
      and (owner_id = @owner_id)
      and revenue = 1
      and credit_sequence_no is null
      and pay_id is not null
      and pay_id <> 0) x;";

        private const string UpdateRevenueSql = "UPDATE    Member.STMEMBERPOS\r\nSET           revenue = @revenue, bank_date = @bank_date\r\nWHERE     (pos_sequence_id = @pos_sequence_id)";

        private const string InsertItemSql = "INSERT INTO Member.STMEMBERPOS\r\n                         (member_id, amount, created_on, credit_sequence_no, pay_id, pos_point_id, item_id, item_name, quantity, note, created_by, revenue, sub_pay_sequence, revenue_id, vat, extra_info, owner_id, batch_id, invoice_id, \r\n                         planned_bank_date, bank_date, amount1, amount2, vat2, set_sequence_no, cal_id, web_order_id, coupon_id, coupon_buy_id, terminal_trans_id, bill_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_account, reduction_perc)\r\nVALUES        (@member_id,@amount,@created_on,@credit_sequence_no,@pay_id,@pos_point_id,@item_id,@item_name,@quantity,@note,@created_by,@revenue,@sub_pay_sequence,@revenue_id,@vat,@extra_info,@owner_id,@batch_id,@invoice_id,@planned_bank_date,@bank_date,@amount1,NULLIF(@amount2, 0),@vat2,@set_sequence_no,@cal_id,@web_order_id,@coupon_id,@coupon_buy_id,@transaction_id,@bill_id,NULLIF(@amount3, 0),@vat3,@pos_source,@book_date,@set_id,@action_id,@action_name,@gl_account,@reduction_perc)";

        /// <summary>
        /// Returns the number of rows updated. Under the default ANSI_NULLS setting a null
        /// invoice_id compares as unknown, so it matches no row and 0 comes back.
        /// </summary>
        public static int ClearInvoice(SqlConnection aConnection, int? invoice_id)
        {
            return aConnection.Execute(ClearInvoiceSql, new AdapterParameters().Add( "@invoice_id", SqlDbType.Int, 4, invoice_id), commandType: System.Data.CommandType.Text);
        }

        /// <summary>
        /// COUNT(*) yields an int, so the cast to int? unboxes it directly; for example, three
        /// lines with revenue_id 7 return 3.
        /// </summary>
        public static int? CountByRevenueId(SqlConnection aConnection, int revenue_id)
        {
            object ret;
            ret = aConnection.ExecuteScalar(CountByRevenueIdSql, new AdapterParameters().Add( "@revenue_id", SqlDbType.Int, 4, revenue_id), commandType: System.Data.CommandType.Text);
            if (ret == null)
            {
                return null;
            }
            else if (ret is DBNull)
            {
                return null;
            }
            else
            {
                return (int?)ret;
            }
        }

        /// <summary>
        /// The note is matched as a substring, so "gift" counts lines whose note is "gift card" or
        /// "old gift". A % or _ inside the note acts as a LIKE wildcard.
        /// </summary>
        public static int? CountBySubAndNote(SqlConnection aConnection, int? sub_pay_sequence, string note)
        {
            if ((note == null))
            {
                throw new ArgumentNullException("note");
            }
            object ret;
            // sub_pay_sequence may be null; under the default ANSI_NULLS setting, sub_pay_sequence
            // = NULL then matches no line and the count is 0.
            ret = aConnection.ExecuteScalar(CountBySubAndNoteSql, new AdapterParameters().Add( "@sub_pay_sequence", SqlDbType.Int, 4, sub_pay_sequence).Add( "@note", SqlDbType.NVarChar, 250, note), commandType: System.Data.CommandType.Text);
            if (ret == null)
            {
                return null;
            }
            else if (ret is DBNull)
            {
                return null;
            }
            else
            {
                return (int?)ret;
            }
        }

        /// <summary>
        /// Returns the distinct pay ids of matching lines as one comma-separated string. For
        /// example, lines with pay ids 12, 12 and 40 give "12,40", in no fixed order. An owner_id
        /// of 0 covers all clubs. Only revenue lines with no credit_sequence_no and a non-zero
        /// pay_id count. created_on is cut to a date, so the whole d2 day is included.
        /// </summary>
        public static object SelectPayIdsWithRevenue(SqlConnection aConnection, DateTime d1, DateTime d2, int owner_id)
        {
            object ret;
            ret = aConnection.ExecuteScalar(SelectPayIdsWithRevenueSql, new AdapterParameters().Add( "@d1", SqlDbType.DateTime, 1024, d1).Add( "@d2", SqlDbType.DateTime, 1024, d2).Add( "@owner_id", SqlDbType.Int, 4, owner_id), commandType: System.Data.CommandType.Text);
            // STRING_AGG over no rows gives NULL, which arrives as DBNull and is returned as null.
            if (ret == null)
            {
                return null;
            }
            else if (ret is DBNull)
            {
                return null;
            }
            else
            {
                return ret;
            }
        }

        /// <summary>
        /// Sets the revenue flag and bank date of the one line picked by pos_sequence_id. A null
        /// bank_date writes NULL, and the result is 0 when no line has that id.
        /// </summary>
        public static int UpdateRevenue(SqlConnection aConnection, bool revenue, DateTime? bank_date, int pos_sequence_id)
        {
            return aConnection.Execute(UpdateRevenueSql, new AdapterParameters().Add( "@revenue", SqlDbType.Bit, 1, revenue).Add( "@bank_date", SqlDbType.DateTime, 8, bank_date).Add( "@pos_sequence_id", SqlDbType.Int, 4, pos_sequence_id), commandType: System.Data.CommandType.Text);
        }

        /// <summary>
        /// Inserts one line and returns the rows affected. The transaction_id argument fills the
        /// terminal_trans_id column; every other argument fills the column of its own name.
        /// </summary>
        public static int InsertItem(SqlConnection aConnection, int? member_id, decimal? amount, DateTime? created_on, int? credit_sequence_no, int? pay_id, int? pos_point_id, int item_id, string item_name, int quantity, string note, string created_by, bool revenue, int? sub_pay_sequence, int revenue_id, decimal? vat, string extra_info, int owner_id, int? batch_id, int? invoice_id, DateTime? planned_bank_date, DateTime? bank_date, decimal? amount1, decimal? amount2, decimal? vat2, int? set_sequence_no, int? cal_id, int? web_order_id, int? coupon_id, int? coupon_buy_id, int? transaction_id, int bill_id, decimal? amount3, decimal? vat3, string pos_source, DateTime? book_date, string set_id, int? action_id, string action_name, string gl_account, decimal? reduction_perc)
        {
            // NULLIF stores an amount2 or amount3 of 0 as NULL, while an amount1 of 0 is stored as
            // 0. The three VAT values and reduction_perc are sent as decimal(5,2), so they hold
            // values up to 999.99 with two decimals.
            return aConnection.Execute(InsertItemSql, new AdapterParameters().Add( "@member_id", SqlDbType.Int, 4, member_id).Add( "@amount", SqlDbType.Money, 8, amount).Add( "@created_on", SqlDbType.DateTime, 8, created_on).Add( "@credit_sequence_no", SqlDbType.Int, 4, credit_sequence_no).Add( "@pay_id", SqlDbType.Int, 4, pay_id).Add( "@pos_point_id", SqlDbType.Int, 4, pos_point_id).Add( "@item_id", SqlDbType.Int, 4, item_id).Add( "@item_name", SqlDbType.NVarChar, 50, item_name).Add( "@quantity", SqlDbType.Int, 4, quantity).Add( "@note", SqlDbType.NVarChar, 250, note).Add( "@created_by", SqlDbType.NVarChar, 50, created_by).Add( "@revenue", SqlDbType.Bit, 1, revenue).Add( "@sub_pay_sequence", SqlDbType.Int, 4, sub_pay_sequence).Add( "@revenue_id", SqlDbType.Int, 4, revenue_id).Add( "@vat", SqlDbType.Decimal, 5, vat, 5, 2).Add( "@extra_info", SqlDbType.NVarChar, 250, extra_info).Add( "@owner_id", SqlDbType.Int, 4, owner_id).Add( "@batch_id", SqlDbType.Int, 4, batch_id).Add( "@invoice_id", SqlDbType.Int, 4, invoice_id).Add( "@planned_bank_date", SqlDbType.DateTime, 8, planned_bank_date).Add( "@bank_date", SqlDbType.DateTime, 8, bank_date).Add( "@amount1", SqlDbType.Money, 8, amount1).Add( "@amount2", SqlDbType.Money, 8, amount2).Add( "@vat2", SqlDbType.Decimal, 5, vat2, 5, 2).Add( "@set_sequence_no", SqlDbType.Int, 4, set_sequence_no).Add( "@cal_id", SqlDbType.Int, 4, cal_id).Add( "@web_order_id", SqlDbType.Int, 4, web_order_id).Add( "@coupon_id", SqlDbType.Int, 4, coupon_id).Add( "@coupon_buy_id", SqlDbType.Int, 4, coupon_buy_id).Add( "@transaction_id", SqlDbType.Int, 4, transaction_id).Add( "@bill_id", SqlDbType.Int, 4, bill_id).Add( "@amount3", SqlDbType.Money, 0, amount3).Add( "@vat3", SqlDbType.Decimal, 0, vat3, 5, 2).Add( "@pos_source", SqlDbType.NVarChar, 0, pos_source).Add( "@book_date", SqlDbType.DateTime, 0, book_date).Add( "@set_id", SqlDbType.NVarChar, 0, set_id).Add( "@action_id", SqlDbType.Int, 0, action_id).Add( "@action_name", SqlDbType.NVarChar, 0, action_name).Add( "@gl_account", SqlDbType.NVarChar, 0, gl_account).Add( "@reduction_perc", SqlDbType.Decimal, 0, reduction_perc, 5, 2), commandType: System.Data.CommandType.Text);
        }
    }
}
