/*
 * Manages queued outgoing messages in Planner.STOUTBOX. Insert queues a row, and three Fill
 * methods load up to 100 sendable rows into a typed STOUTBOX DataTable. UpdateFailed,
 * UpdateErrorText and DeleteMessage then record the outcome for one message or remove it. Every
 * Fill query skips rows with failed set and rows whose send_on is still later than the @now passed
 * in. Each Fill clears the table before loading, so it holds only the latest batch. Every method
 * runs one text command through Dapper on the caller's connection.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.DataLayer
{
public static class DLOutbox
{
    private const string DeleteMessageSql = "DELETE FROM [Planner].[STOUTBOX] WHERE ([message_id] = @message_id) ";
    private const string UpdateErrorTextSql = "UPDATE [Planner].[STOUTBOX] SET error_text = @error_text\r\nWHERE (message_id = @message_id)";
    private const string UpdateFailedSql = "UPDATE [Planner].[STOUTBOX] SET failed = @failed, error_text = @error_text, sending = NULL\r\nWHERE (message_id = @message_id)";
    /// <summary>
    /// Besides the address and time tests, a row is kept only when dbo.f_send_sms returns 1 for its
    /// message_id and the given port string.
    /// </summary>
    private const string FillByCustomFunctionSql = "SELECT TOP (100) attachment_name, client_pc, created_on, emp_id, error_text, failed, file_id, from_address, invoice_id, member_id, message, message_id, orginal_message_id, owner_id, priority, recipient_address, sale_id, save_copy, send_on, subject, sender FROM Planner.STOUTBOX WHERE (failed = 0) AND (recipient_address LIKE '%' + @address_filter + '%') AND (send_on IS NULL OR send_on < @now)\r\nand dbo.f_send_sms(message_id, @comport) = 1\r\n ORDER BY message_id";
    private const string FillByTop100NotLikeSql = "SELECT TOP (100) attachment_name, bcc_recipients, cal_id, cc_recipients, client_pc, created_on, email_id, emp_id, error_text, failed, file_id, from_address, invoice_id, member_id, message, message_id, order_id, orginal_message_id, owner_id, priority, recipient_address, report, sale_id, save_copy, send_on, sending, set_sequence_no, subject, sender FROM Planner.STOUTBOX WHERE (failed = 0) AND (recipient_address NOT LIKE '%' + @address_filter + '%') AND (send_on IS NULL OR send_on < @now) ORDER BY priority DESC, message_id";
    private const string FillByTop100ClubServerSql = "SELECT TOP (100) attachment_name, bcc_recipients, cal_id, cc_recipients, client_pc, created_on, email_id, emp_id, error_text, failed, file_id, from_address, invoice_id, member_id, message, message_id, order_id, orginal_message_id, owner_id, priority, recipient_address, report, sale_id, save_copy, send_on, sending, set_sequence_no, subject, sender FROM Planner.STOUTBOX WHERE (failed = 0) AND (recipient_address LIKE '%' + @address_filter + '%' OR recipient_address LIKE '%' + @address_filter2 + '%') AND (send_on IS NULL OR send_on < @now) AND (sending IS NULL OR sending < DATEADD(MINUTE, - 15, @now)) ORDER BY priority DESC, message_id";
    private const string InsertSql = "INSERT INTO [Planner].[STOUTBOX] ([orginal_message_id], [subject], [message], [recipient_address], [created_on], [attachment_name], [client_pc], [save_copy], [member_id], [error_text], [owner_id], [invoice_id], [from_address], [failed], [emp_id], [send_on], [priority], [sale_id], [file_id], [report], [email_id], [cc_recipients], [bcc_recipients], [cal_id], [order_id], [sending], [set_sequence_no], [sender]) VALUES (@orginal_message_id, @subject, @message, @recipient_address, @created_on, @attachment_name, @client_pc, @save_copy, @member_id, @error_text, @owner_id, @invoice_id, @from_address, @failed, @emp_id, @send_on, @priority, @sale_id, @file_id, @report, @email_id, @cc_recipients, @bcc_recipients, @cal_id, @order_id, @sending, @set_sequence_no, @sender)";

    public static int DeleteMessage(SqlConnection aConnection, int message_id)
    {
        // Returns the count of rows removed, or 0 when that message_id is not in the table.
        return aConnection.Execute(DeleteMessageSql, new AdapterParameters().Add("@message_id", SqlDbType.Int, 4, message_id, 0, 0), commandType: CommandType.Text);
    }

    public static int UpdateErrorText(SqlConnection aConnection, string error_text, int message_id)
    {
        // Only the error text changes; failed and sending keep their values. A row whose failed
        // flag is 0 therefore stays eligible for the Fill methods.
        return aConnection.Execute(UpdateErrorTextSql, new AdapterParameters().Add("@error_text", SqlDbType.NVarChar, 250, error_text, 0, 0).Add("@message_id", SqlDbType.Int, 4, message_id, 0, 0), commandType: CommandType.Text);
    }

    public static int UpdateFailed(SqlConnection aConnection, bool failed, string error_text, int message_id)
    {
        // Setting sending to NULL together with the failure flag ends any in-progress mark. The
        // 15-minute test in FillByTop100ClubServer then no longer holds the row back once failed
        // is 0 again.
        return aConnection.Execute(UpdateFailedSql, new AdapterParameters().Add("@failed", SqlDbType.Bit, 1, failed, 0, 0).Add("@error_text", SqlDbType.NVarChar, 250, error_text, 0, 0).Add("@message_id", SqlDbType.Int, 4, message_id, 0, 0), commandType: CommandType.Text);
    }

    /// <summary>
    /// comport must be non-null. address_filter is placed between % wildcards, so an empty filter
    /// matches every non-null recipient_address. Under SQL Server's default null concatenation, a
    /// null filter turns the pattern into NULL and no row matches. Rows come back in message_id
    /// order only, with no priority ordering.
    /// </summary>
    public static int FillByCustomFunction(SqlConnection aConnection, DLPlanner.STOUTBOXDataTable aTable, string address_filter, DateTime? now, string comport)
    {
        if ((comport == null))
        {
            throw new ArgumentNullException("comport");
        }
        // Clearing first means the table and the returned count reflect only this query's rows, at
        // most 100.
        aTable.Clear();
        using (IDataReader reader = aConnection.ExecuteReader(FillByCustomFunctionSql, new AdapterParameters().Add("@address_filter", SqlDbType.NVarChar, int.MaxValue, address_filter, 0, 0).Add("@now", SqlDbType.DateTime, 8, now, 0, 0).Add("@comport", SqlDbType.VarChar, 1024, comport, 0, 0), commandType: CommandType.Text))
        {
            aTable.Load(reader);
            return aTable.Rows.Count;
        }
    }

    /// <summary>
    /// Applies the opposite address test: rows whose recipient_address contains address_filter are
    /// left out, so an empty filter excludes every row. Priority rows come first, then rows in
    /// ascending message_id order.
    /// </summary>
    public static int FillByTop100NotLike(SqlConnection aConnection, DLPlanner.STOUTBOXDataTable aTable, string address_filter, DateTime? now)
    {
        aTable.Clear();
        using (IDataReader reader = aConnection.ExecuteReader(FillByTop100NotLikeSql, new AdapterParameters().Add("@address_filter", SqlDbType.NVarChar, int.MaxValue, address_filter, 0, 0).Add("@now", SqlDbType.DateTime, 8, now, 0, 0), commandType: CommandType.Text))
        {
            aTable.Load(reader);
            return aTable.Rows.Count;
        }
    }

    public static int FillByTop100ClubServer(SqlConnection aConnection, DLPlanner.STOUTBOXDataTable aTable, string address_filter, string address_filter2, DateTime? now)
    {
        aTable.Clear();
        using (IDataReader reader = aConnection.ExecuteReader(FillByTop100ClubServerSql, new AdapterParameters().Add("@address_filter", SqlDbType.NVarChar, int.MaxValue, address_filter, 0, 0).Add("@address_filter2", SqlDbType.NVarChar, int.MaxValue, address_filter2, 0, 0).Add("@now", SqlDbType.DateTime, 8, now, 0, 0), commandType: CommandType.Text))
        {
            aTable.Load(reader);
            return aTable.Rows.Count;
        }
    }

    /// <summary>
    /// Only the first eleven arguments are required; the rest default to null or false, so a plain
    /// message needs no file, calendar, order or cc values. Every parameter is given size 0, and
    /// sender is typed VarChar while the other strings are NVarChar. Returns the affected-row
    /// count.
    /// </summary>
    public static int Insert(SqlConnection aConnection, int? orginal_message_id, string subject, string message, string recipient_address, DateTime? created_on, string attachment_name, string client_pc, bool save_copy, int member_id, string error_text, int owner_id, int? invoice_id = null, string from_address = null, bool failed = false, int? emp_id = null, DateTime? send_on = null, bool priority = false, int? sale_id = null, int? file_id = null, string report = null, int? email_id = null, string cc_recipients = null, string bcc_recipients = null, int? cal_id = null, int? order_id = null, DateTime? sending = null, int? set_sequence_no = null, string sender = null)
    {
        return aConnection.Execute(InsertSql, new AdapterParameters().Add("@orginal_message_id", SqlDbType.Int, 0, orginal_message_id, 0, 0).Add("@subject", SqlDbType.NVarChar, 0, subject, 0, 0).Add("@message", SqlDbType.NVarChar, 0, message, 0, 0).Add("@recipient_address", SqlDbType.NVarChar, 0, recipient_address, 0, 0).Add("@created_on", SqlDbType.DateTime, 0, created_on, 0, 0).Add("@attachment_name", SqlDbType.NVarChar, 0, attachment_name, 0, 0).Add("@client_pc", SqlDbType.NVarChar, 0, client_pc, 0, 0).Add("@save_copy", SqlDbType.Bit, 0, save_copy, 0, 0).Add("@member_id", SqlDbType.Int, 0, member_id, 0, 0).Add("@error_text", SqlDbType.NVarChar, 0, error_text, 0, 0).Add("@owner_id", SqlDbType.Int, 0, owner_id, 0, 0).Add("@invoice_id", SqlDbType.Int, 0, invoice_id, 0, 0).Add("@from_address", SqlDbType.NVarChar, 0, from_address, 0, 0).Add("@failed", SqlDbType.Bit, 0, failed, 0, 0).Add("@emp_id", SqlDbType.Int, 0, emp_id, 0, 0).Add("@send_on", SqlDbType.DateTime, 0, send_on, 0, 0).Add("@priority", SqlDbType.Bit, 0, priority, 0, 0).Add("@sale_id", SqlDbType.Int, 0, sale_id, 0, 0).Add("@file_id", SqlDbType.Int, 0, file_id, 0, 0).Add("@report", SqlDbType.NVarChar, 0, report, 0, 0).Add("@email_id", SqlDbType.Int, 0, email_id, 0, 0).Add("@cc_recipients", SqlDbType.NVarChar, 0, cc_recipients, 0, 0).Add("@bcc_recipients", SqlDbType.NVarChar, 0, bcc_recipients, 0, 0).Add("@cal_id", SqlDbType.Int, 0, cal_id, 0, 0).Add("@order_id", SqlDbType.Int, 0, order_id, 0, 0).Add("@sending", SqlDbType.DateTime, 0, sending, 0, 0).Add("@set_sequence_no", SqlDbType.Int, 0, set_sequence_no, 0, 0).Add("@sender", SqlDbType.VarChar, 0, sender, 0, 0), commandType: CommandType.Text);
    }
}
}
