/*
 * Reads and writes rows of Member.STMEMBERPAY, which are keyed by pay_sequence and grouped by
 * member_id and sub_id, with one SQL text constant for each public static method. Each method
 * builds an AdapterParameters chain that names every @parameter with its SqlDbType and size, then
 * hands it to Dapper's ExecuteScalar or Execute on the caller's SqlConnection with no transaction
 * and the default timeout. The scalar readers turn a missing result or DBNull into a C# null, so
 * callers see null when a SUM, MIN or CASE finds nothing. The writers return the affected-row
 * count. Most queries skip rows whose deleted column is set, and UpdateDeleted is the method that
 * sets or clears that stamp.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using Microsoft.Data.SqlClient;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Holds no state, and each method stands alone, so any order between calls, such as updating
    /// and then re-reading a sum, is up to the caller.
    /// </summary>
    public static class DLMemberSubscriptions
    {

        #region SQL statements
        /// <summary>
        /// Counts the member's zero-amount, auto-extending type 1 rows that have no auto_end and
        /// whose sub_end equals the latest type 1 sub_end. MAX ignores NULL ends, and a row with a
        /// NULL sub_end never passes the equality test. Neither the query nor its subquery filters
        /// on deleted.
        /// </summary>
        private const string CheckForZeroRecurrencySql = "select count(*) from member.stmemberpay\r\nwhere auto_end is null\r\nand auto_extend = 1\r\nand sub_type = 1\r\nand amount = 0\r\nand sub_end = (select max(sub_end) from member.stmemberpay where sub_type = 1 and member_id = @member_id)\r\nand member_id = @member_id";
        /// <summary>
        /// Scoped to a single member, so other members' rows that carry the same contract_id keep
        /// it.
        /// </summary>
        private const string ClearContractIdSql = "UPDATE member.stmemberpay\r\nset contract_id = null\r\nwhere contract_id = @contract_id\r\nand member_id = @member_id";
        /// <summary>
        /// Not scoped by member: every row that references the invoice is detached.
        /// </summary>
        private const string ClearInvoiceSql = "UPDATE member.stmemberpay set invoice_id = null where invoice_id = @invoice_id";
        private const string CountActiveBetweenBeginDatesSql = "SELECT COUNT(*) FROM Member.STMEMBERpay where sub_id = @sub_id and sub_begin >= @from_sub_begin and (sub_begin is null or sub_begin < @until_sub_begin)\r\nand deleted is null";
        /// <summary>
        /// Adds up how many rows in six tables reference the pay_id, so any result above zero means
        /// the id is still in use somewhere. Only the STMEMBERPAY part skips soft-deleted rows.
        /// </summary>
        private const string CountPaySql = "SELECT        (SELECT COUNT(*) FROM Member.STMEMBERPAY WHERE (pay_id = @pay_id) AND (deleted IS NULL))\r\n            + (SELECT COUNT(*) FROM Member.STMEMBERPOS WHERE (pay_id = @pay_id))\r\n            + (SELECT COUNT(*) FROM Member.STMEMBERCREDIT WHERE (pay_id = @pay_id))\r\n            + (SELECT COUNT(*) FROM Pos.STBILLITEMS WHERE (pay_id = @pay_id))\r\n            + (SELECT COUNT(*) FROM Pos.STINVOICEPAYMENT WHERE (pay_id = @pay_id))\r\n            + (SELECT COUNT(*) FROM Member.STSUB WHERE (pay_id = @pay_id)) AS Expr1";
        private const string CountSubSql = "SELECT        COUNT(*) AS Expr1\r\nFROM            Member.STMEMBERPAY\r\nWHERE        (sub_id = @sub_id) AND (deleted IS NULL)";
        private const string CountSubActiveOrFutureSql = "SELECT        COUNT(*) AS Expr1\r\nFROM            Member.STMEMBERPAY\r\nWHERE        (sub_id = @sub_id) AND (sub_end IS NULL OR\r\n                         sub_end >= @enddate) AND (deleted IS NULL)";
        /// <summary>
        /// Physically deletes rows instead of stamping deleted. Only the given member's rows for
        /// the sub are removed, and only those with a lower pay_sequence, a remainder above zero, a
        /// matching created_by, and no hit in the NOT EXISTS check against member.stmemberpos on
        /// sub_pay_sequence.
        /// </summary>
        private const string DeleteUnpaidBeforeSql = "delete from member.stmemberpay where member_id = @member_id and pay_sequence < @pay_sequence_no and sub_id = @sub_id and remainder > 0 and created_by = @created_by\r\nand not exists (select 1 from member.stmemberpos where sub_pay_sequence =pay_sequence)";
        /// <summary>
        /// Adds amount, pro_rata and options_amount for every non-deleted row that has not ended
        /// yet, future rows included. If any of the three is NULL in a row, that row's sum is NULL
        /// and SUM skips it. For example, 30 + 5 + 10 gives 45 for one row.
        /// </summary>
        private const string GetSumAllAmountsSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nSELECT     SUM(amount + pro_rata + options_amount) AS Expr1\r\nFROM         Member.STMEMBERPAY\r\nWHERE     (member_id = @member_id)\r\nand (sub_end is null or sub_end > @clubnow)\r\nand deleted is null";
        private const string GetSumAllCurrentAmountsSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nSELECT     SUM(amount + pro_rata + options_amount ) AS Expr1\r\nFROM         Member.STMEMBERPAY\r\nWHERE     (member_id = @member_id)\r\nand (sub_end is null or sub_end > @clubnow) and sub_begin <= @clubnow\r\nand deleted is null";
        /// <summary>
        /// Subtracts the remainder from each row's full price. For example, a row with amount 30,
        /// options 10, pro_rata 5 and remainder 15 adds 30.
        /// </summary>
        private const string GetSumAllPaidSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nSELECT     SUM(amount + options_amount + pro_rata - remainder) AS Expr1\r\nFROM         Member.STMEMBERPAY\r\nWHERE     (member_id = @member_id)\r\nand (sub_end is null or sub_end > @clubnow)\r\nand deleted is null";
        /// <summary>
        /// Same sum as GetSumAllAmountsSql, narrowed to one sub_id.
        /// </summary>
        private const string GetSumAmountBySubSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nSELECT     sum(amount + pro_rata + options_amount)\r\nFROM         Member.STMEMBERPAY\r\nWHERE    member_id = @member_id\r\nand sub_id = @sub_id\r\nand (sub_end is null or sub_end > @clubnow)\r\nand deleted is null";
        private const string GetSumOpenRemaindersSql = "SELECT        SUM(remainder) AS Expr1\r\nFROM            Member.STMEMBERPAY\r\nWHERE        (member_id = @member_id) AND (CONVERT(date, sub_begin) <= @checkdate) AND (pay_id NOT IN\r\n                             (SELECT        pay_id\r\n                               FROM            General.STPAY\r\n                               WHERE        (check_remainder = 0))) AND (deleted IS NULL)";
        private const string GetSumOpenRemaindersWithFalseDaysSql = "SELECT        SUM(Expr1) AS Expr1\r\nFROM            (SELECT        SUM(remainder) AS Expr1\r\n                          FROM            Member.STMEMBERPAY\r\n                          WHERE        (member_id = @member_id) AND (deleted IS NULL) AND (sub_begin <= @checkdate) AND (pay_id NOT IN\r\n                                                        (SELECT        pay_id\r\n                                                          FROM            General.STPAY\r\n                                                          WHERE        (check_remainder = 0)))\r\n                          UNION ALL\r\n                          SELECT        SUM(remainder) AS Expr1\r\n                          FROM            Member.STMEMBERPAY AS STMEMBERPAY_1\r\n                          WHERE        (member_id = @member_id) AND (deleted IS NULL) AND (sub_begin < @todayMinusFreedays) AND (pay_id IN\r\n                                                       (SELECT        pay_id\r\n                                                         FROM            General.STPAY AS STPAY_1\r\n                                                         WHERE        (check_remainder = 0)))) AS a";
        /// <summary>
        /// Covers every non-deleted row of the member and sub, whatever its dates.
        /// </summary>
        private const string GetSumRemainderBySubIdSql = "SELECT        SUM(remainder) AS Expr1\r\nFROM            Member.STMEMBERPAY\r\nWHERE        (member_id = @member_id) AND (sub_id = @sub_id) AND (deleted IS NULL)";
        private const string HasSubscriptionSql = "SELECT        COUNT(*) AS Expr1\r\nFROM            Member.STMEMBERPAY\r\nWHERE        (sub_begin <= @date) AND (sub_end >= @date OR\r\n                         sub_end IS NULL) AND (member_id = @member_id) AND (sub_type = 1) AND (deleted IS NULL) OR\r\n                         (sub_begin <= @date) AND (sub_end >= @date OR\r\n                         sub_end IS NULL) AND (member_id = @member_id) AND (sub_type = 2) AND (max_visits_left > 0 or @checkmax = 1) AND (deleted IS NULL)";
        /// <summary>
        /// Checks the same date window as HasSubscriptionSql for one sub_id, with no sub_type or
        /// visit condition.
        /// </summary>
        private const string HasSubscriptionByIdSql = "SELECT        COUNT(*) AS Expr1\r\nFROM            Member.STMEMBERPAY\r\nWHERE        (sub_begin <= @date) AND (sub_end >= @date OR\r\n                         sub_end IS NULL) AND (member_id = @member_id) AND (sub_id = @sub_id) AND (deleted IS NULL)";
        private const string IsCostAvailableSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nSELECT     COUNT(*) AS Expr1\r\nFROM         Member.STMEMBERPAY INNER JOIN\r\n                      Member.STSUB ON Member.STMEMBERPAY.sub_id = Member.STSUB.sub_id\r\nWHERE     (Member.STSUB.sub_type = 3 and deleted is null) AND (Member.STMEMBERPAY.member_id = @member_id) AND (CONVERT(datetime, FLOOR(CONVERT(float, @clubnow))) >= Member.STMEMBERPAY.sub_begin) AND (CONVERT(datetime, FLOOR(CONVERT(float, @clubnow))) \r\n                      < DATEADD(day,1  - @gracedays, Member.STMEMBERPAY.sub_end)) AND (Member.STMEMBERPAY.sub_id = @sub_id) OR\r\n                      (Member.STSUB.sub_type = 3 and deleted is null) AND (Member.STMEMBERPAY.member_id = @member_id) AND (CONVERT(datetime, FLOOR(CONVERT(float, \r\n                      @clubnow ))) >= Member.STMEMBERPAY.sub_begin)  AND (Member.STMEMBERPAY.sub_id = @sub_id) AND     (Member.STMEMBERPAY.sub_end IS NULL)";
        /// <summary>
        /// Returns the earliest begin among non-deleted rows that still have a remainder above
        /// zero, or NULL when nothing is outstanding.
        /// </summary>
        private const string SelectOldestRemainderDateSql = "select min(sub_begin) from member.stmemberpay where remainder > 0 and member_id = @member_id and deleted is null";
        /// <summary>
        /// Decrements with no lower bound and no check on how many visits are left.
        /// SubstractVisitsWhenLeftSql is the guarded form.
        /// </summary>
        private const string SubstractVisitsSql = "UPDATE member.stmemberpay \r\nset max_visits_left = (max_visits_left  - @removevisits), last_modified_on = @now\r\nwhere pay_sequence = @pay_sequence";
        private const string SubstractVisitsWhenLeftSql = "UPDATE member.stmemberpay \r\nset max_visits_left = (max_visits_left - @removevisits), last_modified_on = @now\r\nwhere pay_sequence = @pay_sequence\r\nand max_visits_left >= @removevisits;\r\nselect case when @@ROWCOUNT = 1 then (select max_visits_left from member.stmemberpay where pay_sequence = @pay_sequence) end";
        /// <summary>
        /// Writes the new remainder together with the discount, so the caller must pass a remainder
        /// that already reflects the discount.
        /// </summary>
        private const string UpdateActionDiscountSql = "UPDATE member.stmemberpay\r\nset remainder =@remainder, action_id = @action_id, action_discount = @action_discount , last_modified_on = @last_modified_on \r\nwhere pay_sequence = @pay_sequence ";
        private const string UpdateAmountSql = "UPDATE member.stmemberpay\r\nset amount = @amount\r\nwhere pay_sequence = @pay_sequence";
        /// <summary>
        /// Sets all three money columns in one statement so they cannot end up half-updated
        /// relative to each other.
        /// </summary>
        private const string UpdateAmountProRataRemainderSql = "UPDATE member.stmemberpay\r\nset amount = @amount, pro_rata = @pro_rata, remainder = @remainder\r\nwhere pay_sequence = @pay_sequence";
        private const string UpdateAutoEndSql = "UPDATE Member.STMEMBERPAY\r\nSET auto_end = @auto_end, last_modified_on = @last_modified_on\r\nWHERE (pay_sequence = @pay_sequence) ";
        private const string UpdateContractIdSql = "UPDATE       Member.STMEMBERPAY\r\nSET                contract_id = @contract_id\r\nWHERE        (pay_sequence >= @pay_sequence) AND (member_id = @member_id) AND (sub_id = @sub_id) AND (pay_sequence = @pay_sequence OR contract_id IS NULL OR contract_id = @contract_id)";
        /// <summary>
        /// Soft delete: a timestamp hides the row from the filtered queries above, and NULL
        /// restores it.
        /// </summary>
        private const string UpdateDeletedSql = "UPDATE Member.STMEMBERPAY\r\nset deleted = @deleted\r\nwhere pay_sequence = @id";
        /// <summary>
        /// Re-assigns the owner only on the member's rows that end after the current club time.
        /// Rows with a NULL sub_end are open-ended and are matched too. Soft-deleted rows are not filtered out.
        /// </summary>
        private const string UpdateOwneractivefutureSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nUPDATE member.stmemberpay\r\nset owner_id = @owner_id\r\nwhere member_id = @member_id \r\nand (sub_end is null or sub_end > @clubnow)";
        /// <summary>
        /// Unlike UpdateSubIdSql, this also refreshes last_modified_on.
        /// </summary>
        private const string UpdateRefSql = "UPDATE Member.STMEMBERPAY\r\nSET pay_ref= @pay_ref, last_modified_on = @last_modified_on\r\nWHERE (pay_sequence = @pay_sequence) ";
        /// <summary>
        /// Leaves last_modified_on unchanged.
        /// </summary>
        private const string UpdateSubIdSql = "UPDATE member.stmemberpay set sub_id = @new_sub_id where pay_sequence = @pay_sequence ";
        private const string UpdateVisitsLeftSql = "UPDATE Member.STMEMBERPAY\r\nSET max_visits_left = @max_visits_left , last_modified_on = @last_modified_on\r\nWHERE (pay_sequence = @pay_sequence) ";
        /// <summary>
        /// Takes last_modified_on from the server's club time instead of a caller-supplied value,
        /// unlike the other updates.
        /// </summary>
        private const string UpdatePayIdSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nUPDATE Member.STMEMBERPAY\r\nSET pay_id = @pay_id, last_modified_on = @clubnow\r\nWHERE (pay_sequence = @pay_sequence) ";
        /// <summary>
        /// Lists 26 columns in the same order as the VALUES parameters. It returns no generated
        /// key, so the caller cannot learn the new pay_sequence from this statement.
        /// </summary>
        private const string InsertPaySql = "INSERT INTO Member.STMEMBERPAY\r\n                         (member_id, sub_id, amount, pro_rata, sub_begin, sub_end, pay_note, created_on, pay_ref, pay_id, last_modified_on, max_visits, max_visits_left, created_by, remainder, auto_extend, sub_type, auto_end, owner_id, \r\n                         options_amount, options_remainder, action_discount, action_id, sales_emp_id, invoice_id, pay_type)\r\nVALUES        (@member_id,@sub_id,@amount,@pro_rata,@sub_begin,@sub_end,@pay_note,@created_on,@pay_ref,@pay_id,@last_modified_on,@max_visits,@max_visits_left,@created_by,@remainder,@auto_extend,@sub_type,@auto_end,@owner_id,@options_amount,@options_remainder,@action_discount,@action_id,@sales_emp_id,@invoice_id,@pay_type)";

        #endregion
        /// <summary>
        /// The unboxing cast to int? works because COUNT(*) yields a SQL int.
        /// </summary>
        public static int? CheckForZeroRecurrency(SqlConnection aConnection, int? member_id)
        {
			object result = null;
			// The two nulls are Dapper's transaction and commandTimeout arguments, so the command
			// uses no transaction and the default timeout.
			result = aConnection.ExecuteScalar(CheckForZeroRecurrencySql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0), null, null, CommandType.Text);
			// DBNull.Value stands for a SQL NULL and null for no result at all, and both become C#
			// null.
			if ((result != null) && !(result is System.DBNull))
			{
				return (int?)result;
			}
            else
            {
                return null;
            }
        }
        public static int ClearContractId(SqlConnection aConnection, int? contract_id, int? member_id)
        {
			return aConnection.Execute(ClearContractIdSql, new AdapterParameters().Add("@contract_id", System.Data.SqlDbType.Int, 4, contract_id, 0, 0).Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0), null, null, CommandType.Text);
        }
        public static int ClearInvoice(SqlConnection aConnection, int? invoice_id)
        {
			return aConnection.Execute(ClearInvoiceSql, new AdapterParameters().Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id, 0, 0), null, null, CommandType.Text);
        }
        /// <summary>
        /// Returns the boxed count, or null when no scalar came back.
        /// </summary>
        public static object CountActiveBetweenBeginDates(SqlConnection aConnection, int? sub_id, DateTime from_sub_begin, DateTime until_sub_begin)
        {
			object result = null;
			result = aConnection.ExecuteScalar(CountActiveBetweenBeginDatesSql, new AdapterParameters().Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0).Add("@from_sub_begin", System.Data.SqlDbType.DateTime, 8, from_sub_begin, 0, 0).Add("@until_sub_begin", System.Data.SqlDbType.DateTime, 8, until_sub_begin, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// A non-null result above zero means the pay_id is still referenced and should be treated
        /// as in use.
        /// </summary>
        public static object CountPay(SqlConnection aConnection, int pay_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(CountPaySql, new AdapterParameters().Add("@pay_id", System.Data.SqlDbType.Int, 4, pay_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Counts only non-deleted rows for the sub, across all members.
        /// </summary>
        public static int? CountSub(SqlConnection aConnection, int? sub_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(CountSubSql, new AdapterParameters().Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return (int?)result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// A null enddate is sent as-is, which limits the count to open-ended rows.
        /// </summary>
        public static int? CountSubActiveOrFuture(SqlConnection aConnection, int? sub_id, DateTime? enddate)
        {
			object result = null;
			result = aConnection.ExecuteScalar(CountSubActiveOrFutureSql, new AdapterParameters().Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0).Add("@enddate", System.Data.SqlDbType.DateTime, 8, enddate, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return (int?)result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns how many rows were physically removed, which is 0 when none matched.
        /// </summary>
        public static int DeleteUnpaidBefore(SqlConnection aConnection, int? member_id, int pay_sequence_no, int? sub_id, string created_by)
        {
			return aConnection.Execute(DeleteUnpaidBeforeSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@pay_sequence_no", System.Data.SqlDbType.Int, 4, pay_sequence_no, 0, 0).Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0).Add("@created_by", System.Data.SqlDbType.NVarChar, 50, created_by, 0, 0), null, null, CommandType.Text);
        }
        /// <summary>
        /// Returns the boxed SUM, or null when the member has no matching rows.
        /// </summary>
        public static object GetSumAllAmounts(SqlConnection aConnection, int? member_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(GetSumAllAmountsSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        public static object GetSumAllCurrentAmounts(SqlConnection aConnection, int? member_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(GetSumAllCurrentAmountsSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns null when no row matches, not zero, so callers must handle null before doing
        /// arithmetic.
        /// </summary>
        public static object GetSumAllPaid(SqlConnection aConnection, int? member_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(GetSumAllPaidSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        public static object GetSumAmountBySub(SqlConnection aConnection, int? member_id, int? sub_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(GetSumAmountBySubSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// The time part of checkdate has no effect here because the SQL compares against the date
        /// part of sub_begin.
        /// </summary>
        public static object GetSumOpenRemainders(SqlConnection aConnection, int? member_id, DateTime checkdate)
        {
			object result = null;
			result = aConnection.ExecuteScalar(GetSumOpenRemaindersSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@checkdate", System.Data.SqlDbType.DateTime, 1024, checkdate, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Both date cut-offs are passed with their time parts and compared as full datetimes.
        /// </summary>
        public static object GetSumOpenRemaindersWithFalseDays(SqlConnection aConnection, int? member_id, DateTime checkdate, DateTime todayMinusFreedays)
        {
			object result = null;
			result = aConnection.ExecuteScalar(GetSumOpenRemaindersWithFalseDaysSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@checkdate", System.Data.SqlDbType.DateTime, 8, checkdate, 0, 0).Add("@todayMinusFreedays", System.Data.SqlDbType.DateTime, 8, todayMinusFreedays, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        public static object GetSumRemainderBySubId(SqlConnection aConnection, int? member_id, int? sub_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(GetSumRemainderBySubIdSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// A null checkmax throws before any query runs. Pass "1" to skip the visits-left test for
        /// type 2 rows.
        /// </summary>
        public static object HasSubscription(SqlConnection aConnection, DateTime date, int? member_id, string checkmax)
        {
			if (checkmax == null)
			{
				throw (new System.ArgumentNullException("checkmax"));
			}
			object result = null;
			result = aConnection.ExecuteScalar(HasSubscriptionSql, new AdapterParameters().Add("@date", System.Data.SqlDbType.DateTime, 8, date, 0, 0).Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@checkmax", System.Data.SqlDbType.VarChar, 1024, checkmax, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        public static object HasSubscriptionById(SqlConnection aConnection, DateTime date, int? member_id, int? sub_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(HasSubscriptionByIdSql, new AdapterParameters().Add("@date", System.Data.SqlDbType.DateTime, 8, date, 0, 0).Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// A positive count means a type 3 row for the sub is valid today once the grace days are
        /// applied.
        /// </summary>
        public static object IsCostAvailable(SqlConnection aConnection, int? member_id, decimal gracedays, int? sub_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(IsCostAvailableSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@gracedays", System.Data.SqlDbType.Decimal, 0, gracedays, 0, 0).Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the boxed earliest sub_begin, or null when no row has an open remainder.
        /// </summary>
        public static object SelectOldestRemainderDate(SqlConnection aConnection, int? member_id)
        {
			object result = null;
			result = aConnection.ExecuteScalar(SelectOldestRemainderDateSql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				return result;
			}
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the number of rows updated, which is 0 when the pay_sequence does not exist. A
        /// value below zero can still be stored.
        /// </summary>
        public static int SubstractVisits(SqlConnection aConnection, int? removevisits, DateTime now, int pay_sequence)
        {
			return aConnection.Execute(SubstractVisitsSql, new AdapterParameters().Add("@removevisits", System.Data.SqlDbType.Int, 4, removevisits, 0, 0).Add("@now", System.Data.SqlDbType.DateTime, 8, now, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        /// <summary>
        /// Returns the visits left after a successful decrement, or null when there were too few
        /// visits or no such row.
        /// </summary>
        public static int? SubstractVisitsWhenLeft(SqlConnection aConnection, int removevisits, DateTime now, int pay_sequence)
        {
			object result = null;
			result = aConnection.ExecuteScalar(SubstractVisitsWhenLeftSql, new AdapterParameters().Add("@removevisits", System.Data.SqlDbType.Int, 4, removevisits, 0, 0).Add("@now", System.Data.SqlDbType.DateTime, 8, now, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
			if ((result != null) && !(result is System.DBNull))
			{
				// Convert.ToInt32 accepts whatever numeric type the CASE expression comes back as.
				return Convert.ToInt32(result);
			}
            else
            {
                return null;
            }
        }
        public static int UpdateActionDiscount(SqlConnection aConnection, decimal? remainder, int? action_id, decimal? action_discount, DateTime last_modified_on, int pay_sequence)
        {
			return aConnection.Execute(UpdateActionDiscountSql, new AdapterParameters().Add("@remainder", System.Data.SqlDbType.Money, 8, remainder, 0, 0).Add("@action_id", System.Data.SqlDbType.Int, 4, action_id, 0, 0).Add("@action_discount", System.Data.SqlDbType.Money, 8, action_discount, 0, 0).Add("@last_modified_on", System.Data.SqlDbType.DateTime, 8, last_modified_on, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        public static int UpdateAmount(SqlConnection aConnection, decimal? amount, int pay_sequence)
        {
			return aConnection.Execute(UpdateAmountSql, new AdapterParameters().Add("@amount", System.Data.SqlDbType.Money, 8, amount, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        public static int UpdateAmountProRataRemainder(SqlConnection aConnection, decimal? amount, decimal? pro_rata, decimal? remainder, int pay_sequence)
        {
			return aConnection.Execute(UpdateAmountProRataRemainderSql, new AdapterParameters().Add("@amount", System.Data.SqlDbType.Money, 8, amount, 0, 0).Add("@pro_rata", System.Data.SqlDbType.Money, 8, pro_rata, 0, 0).Add("@remainder", System.Data.SqlDbType.Money, 8, remainder, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        public static int UpdateAutoEnd(SqlConnection aConnection, DateTime? auto_end, DateTime last_modified_on, int pay_sequence)
        {
			return aConnection.Execute(UpdateAutoEndSql, new AdapterParameters().Add("@auto_end", System.Data.SqlDbType.DateTime, 8, auto_end, 0, 0).Add("@last_modified_on", System.Data.SqlDbType.DateTime, 8, last_modified_on, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        /// <summary>
        /// Returns how many rows received the contract, counting the starting row if it exists.
        /// </summary>
        public static int UpdateContractId(SqlConnection aConnection, int? contract_id, int pay_sequence, int? member_id, int? sub_id)
        {
			return aConnection.Execute(UpdateContractIdSql, new AdapterParameters().Add("@contract_id", System.Data.SqlDbType.Int, 4, contract_id, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0).Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0), null, null, CommandType.Text);
        }
        /// <summary>
        /// Pass null as deleted to undo a soft delete. The id is matched against pay_sequence.
        /// </summary>
        public static int UpdateDeleted(SqlConnection aConnection, DateTime? deleted, int id)
        {
			return aConnection.Execute(UpdateDeletedSql, new AdapterParameters().Add("@deleted", System.Data.SqlDbType.DateTime, 8, deleted, 0, 0).Add("@id", System.Data.SqlDbType.Int, 4, id, 0, 0), null, null, CommandType.Text);
        }
        /// <summary>
        /// Returns how many of the member's current or future rows were re-assigned.
        /// </summary>
        public static int UpdateOwneractivefuture(SqlConnection aConnection, int owner_id, int? member_id)
        {
			return aConnection.Execute(UpdateOwneractivefutureSql, new AdapterParameters().Add("@owner_id", System.Data.SqlDbType.Int, 4, owner_id, 0, 0).Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0), null, null, CommandType.Text);
        }
        public static int UpdateRef(SqlConnection aConnection, string pay_ref, DateTime last_modified_on, int pay_sequence)
        {
			return aConnection.Execute(UpdateRefSql, new AdapterParameters().Add("@pay_ref", System.Data.SqlDbType.NVarChar, 50, pay_ref, 0, 0).Add("@last_modified_on", System.Data.SqlDbType.DateTime, 8, last_modified_on, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        public static int UpdateSubId(SqlConnection aConnection, int? new_sub_id, int pay_sequence)
        {
			return aConnection.Execute(UpdateSubIdSql, new AdapterParameters().Add("@new_sub_id", System.Data.SqlDbType.Int, 4, new_sub_id, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        public static int UpdateVisitsLeft(SqlConnection aConnection, int? max_visits_left, DateTime last_modified_on, int pay_sequence)
        {
			return aConnection.Execute(UpdateVisitsLeftSql, new AdapterParameters().Add("@max_visits_left", System.Data.SqlDbType.Int, 4, max_visits_left, 0, 0).Add("@last_modified_on", System.Data.SqlDbType.DateTime, 8, last_modified_on, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        public static int UpdatePayId(SqlConnection aConnection, int pay_id, int pay_sequence)
        {
			return aConnection.Execute(UpdatePayIdSql, new AdapterParameters().Add("@pay_id", System.Data.SqlDbType.Int, 4, pay_id, 0, 0).Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0), null, null, CommandType.Text);
        }
        /// <summary>
        /// Returns the affected-row count, which is 1 on success. A constraint or conversion
        /// failure surfaces as the SqlException thrown by Execute.
        /// </summary>
        public static int InsertPay(SqlConnection aConnection, int? member_id, int? sub_id, decimal? amount, decimal? pro_rata, DateTime sub_begin, DateTime? sub_end, string pay_note, DateTime created_on, string pay_ref, int pay_id, DateTime last_modified_on, int? max_visits, int? max_visits_left, string created_by, decimal? remainder, bool auto_extend, int sub_type, DateTime? auto_end, int owner_id, decimal? options_amount, decimal? options_remainder, decimal? action_discount, int? action_id, int? sales_emp_id, int? invoice_id, int? pay_type)
        {
			return aConnection.Execute(InsertPaySql, new AdapterParameters().Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0).Add("@sub_id", System.Data.SqlDbType.Int, 4, sub_id, 0, 0).Add("@amount", System.Data.SqlDbType.Money, 8, amount, 0, 0).Add("@pro_rata", System.Data.SqlDbType.Money, 8, pro_rata, 0, 0).Add("@sub_begin", System.Data.SqlDbType.DateTime, 8, sub_begin, 0, 0).Add("@sub_end", System.Data.SqlDbType.DateTime, 8, sub_end, 0, 0).Add("@pay_note", System.Data.SqlDbType.NVarChar, 255, pay_note, 0, 0).Add("@created_on", System.Data.SqlDbType.DateTime, 8, created_on, 0, 0).Add("@pay_ref", System.Data.SqlDbType.NVarChar, 50, pay_ref, 0, 0).Add("@pay_id", System.Data.SqlDbType.Int, 4, pay_id, 0, 0).Add("@last_modified_on", System.Data.SqlDbType.DateTime, 8, last_modified_on, 0, 0).Add("@max_visits", System.Data.SqlDbType.Int, 4, max_visits, 0, 0).Add("@max_visits_left", System.Data.SqlDbType.Int, 4, max_visits_left, 0, 0).Add("@created_by", System.Data.SqlDbType.NVarChar, 100, created_by, 0, 0).Add("@remainder", System.Data.SqlDbType.Money, 8, remainder, 0, 0).Add("@auto_extend", System.Data.SqlDbType.Bit, 1, auto_extend, 0, 0).Add("@sub_type", System.Data.SqlDbType.Int, 4, sub_type, 0, 0).Add("@auto_end", System.Data.SqlDbType.DateTime, 8, auto_end, 0, 0).Add("@owner_id", System.Data.SqlDbType.Int, 4, owner_id, 0, 0).Add("@options_amount", System.Data.SqlDbType.Money, 8, options_amount, 0, 0).Add("@options_remainder", System.Data.SqlDbType.Money, 8, options_remainder, 0, 0).Add("@action_discount", System.Data.SqlDbType.Money, 8, action_discount, 0, 0).Add("@action_id", System.Data.SqlDbType.Int, 4, action_id, 0, 0).Add("@sales_emp_id", System.Data.SqlDbType.Int, 4, sales_emp_id, 0, 0).Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id, 0, 0).Add("@pay_type", System.Data.SqlDbType.Int, 4, pay_type, 0, 0), null, null, CommandType.Text);
        }
    }
}
