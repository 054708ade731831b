/*
 * Runs fixed SQL against the sent-items table, and for one count also against the outbox, through
 * Dapper with parameters built by AdapterParameters chains. Two reads give a day's count or the
 * latest id for a recipient. A third guards against duplicate lesson mails by counting sent and
 * queued copies together. The two writes insert a sent item and store an attachment on an existing
 * one by message_out_id.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.DataLayer
{
public static class DLSentItems
{
    /// <summary>
    /// FLOOR over the float form of a datetime drops the time of day. For example, 45000.75 (six in
    /// the evening) becomes 45000, which is midnight, so both sides compare as dates and any send
    /// on the current day counts.
    /// </summary>
    private const string CountByMobileTodaySql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nSELECT     COUNT(*) AS Expr1\r\nFROM         Planner.STSENTITEMS\r\nWHERE     (CONVERT(datetime, FLOOR(CONVERT(float, sent_on))) = CONVERT(datetime, FLOOR(CONVERT(float, @clubnow))))\r\nand recipient_address = @mobile_nbr";
    /// <summary>
    /// MAX yields NULL when the address has no rows, and SelectLastMsgId turns that into a null
    /// result.
    /// </summary>
    private const string SelectLastMsgIdSql = "SELECT max(message_out_id)  FROM planner.STSENTITEMS where recipient_address = @recepient_address ";
    /// <summary>
    /// The two subcounts are added in SQL, so one scalar comes back: one sent copy plus one queued
    /// copy gives 2. The email_id/subject test appears in both halves, so any change to it must be
    /// made in both.
    /// </summary>
    private const string CountLessonMailSinceSql = "SELECT\r\n    (SELECT COUNT(*) FROM Planner.STSENTITEMS\r\n      WHERE sent_on > @since AND member_id = @member_id AND cal_id = @cal_id\r\n        AND ((@email_id IS NOT NULL AND email_id = @email_id) OR (@email_id IS NULL AND email_id IS NULL AND subject = @subject)))\r\n  + (SELECT COUNT(*) FROM Planner.STOUTBOX\r\n      WHERE created_on > @since AND member_id = @member_id AND cal_id = @cal_id AND failed = 0\r\n        AND ((@email_id IS NOT NULL AND email_id = @email_id) OR (@email_id IS NULL AND email_id IS NULL AND subject = @subject)))";
    private const string UpdateAttachmentSql = "UPDATE [Planner].[STSENTITEMS] SET attachment = @attachment WHERE (message_out_id = @message_out_id)";
    /// <summary>
    /// The trailing SELECT finds the new row through SCOPE_IDENTITY(), which sees only the identity
    /// created in this same batch.
    /// </summary>
    private const string InsertSql = "INSERT INTO [Planner].[STSENTITEMS] ([recipient_address], [message], [subject], [sent_on], [original_message_id], [attachment_name], [member_id], [owner_id], [invoice_id], [emp_id], [sale_id], [file_id], [read_on], [email_id], [cc_recipients], [bcc_recipients], [order_id], [sender], [cal_id], [set_sequence_no]) VALUES (@recipient_address, @message, @subject, @sent_on, @p1, @attachment_name, @member_id, @owner_id, @invoice_id, @emp_id, @sale_id, @file_id, @read_on, @email_id, @cc_recipients, @bcc_recipients, @order_id, @sender, @cal_id, @set_sequence_no);\r\nSELECT message_out_id, recipient_address, message, subject, sent_on, original_message_id, attachment_name, member_id, owner_id, invoice_id, emp_id, sale_id, file_id, read_on, email_id, cc_recipients, bcc_recipients, order_id, sender, cal_id, set_sequence_no FROM Planner.STSENTITEMS WHERE (message_out_id = SCOPE_IDENTITY())";

    public static object CountByMobileToday(SqlConnection aConnection, string mobile_nbr)
    {
        object aValue = aConnection.ExecuteScalar(CountByMobileTodaySql, new AdapterParameters().Add("@mobile_nbr", SqlDbType.NVarChar, int.MaxValue, mobile_nbr, 0, 0), commandType: CommandType.Text);
        // COUNT(*) returns a value even when nothing matches. This branch therefore fires only if
        // the scalar itself is missing or NULL; otherwise the boxed count is returned unchanged.
        if (((aValue == null) 
                    || (aValue is DBNull)))
        {
            return null;
        }
        return aValue;
    }

    public static int? SelectLastMsgId(SqlConnection aConnection, string recepient_address)
    {
        object aValue = aConnection.ExecuteScalar(SelectLastMsgIdSql, new AdapterParameters().Add("@recepient_address", SqlDbType.NVarChar, int.MaxValue, recepient_address, 0, 0), commandType: CommandType.Text);
        if (((aValue == null) 
                    || (aValue is DBNull)))
        {
            return null;
        }
        // The cast unboxes the value, so it works only while the scalar comes back as an SQL int.
        return ((int)(aValue));
    }

    /// <summary>
    /// Lesson mails to a member for a calendar item since a moment, sent or still queued (not failed).
    /// With an email_id that id decides; without one, system mails without an email_id are matched by subject.
    /// Counting the queue keeps a second run from sending before the first mail has gone.
    /// </summary>
    public static int CountLessonMailSince(SqlConnection aConnection, DateTime aSince, int aMemberId, int aCalId, int? aEmailId, string aSubject)
    {
        // A null aEmailId leaves @email_id NULL in SQL, which switches both halves to the subject
        // match. Because the comparison with the since value is a strict >, a mail stamped exactly
        // at aSince is not counted.
        return aConnection.ExecuteScalar<int>(CountLessonMailSinceSql, new AdapterParameters().Add("@since", SqlDbType.DateTime, 8, aSince, 0, 0).Add("@member_id", SqlDbType.Int, 4, aMemberId, 0, 0).Add("@cal_id", SqlDbType.Int, 4, aCalId, 0, 0).Add("@email_id", SqlDbType.Int, 4, aEmailId, 0, 0).Add("@subject", SqlDbType.NVarChar, 1000, aSubject, 0, 0), commandType: CommandType.Text);
    }

    public static int UpdateAttachment(SqlConnection aConnection, byte[] attachment, int message_out_id)
    {
        // Returns the affected row count, so 0 means no sent item has that message_out_id.
        return aConnection.Execute(UpdateAttachmentSql, new AdapterParameters().Add("@attachment", SqlDbType.VarBinary, int.MaxValue, attachment, 0, 0).Add("@message_out_id", SqlDbType.Int, 4, message_out_id, 0, 0), commandType: CommandType.Text);
    }

    /// <summary>
    /// p1 is bound to original_message_id, and the optional trailing parameters default to null.
    /// </summary>
    public static int Insert(SqlConnection aConnection, string recipient_address, string message, string subject, DateTime? sent_on, int? p1, string attachment_name, int member_id, int owner_id, int? invoice_id, int? emp_id = null, int? sale_id = null, int? file_id = null, DateTime? read_on = null, int? email_id = null, string cc_recipients = null, string bcc_recipients = null, int? order_id = null, string sender = null, int? cal_id = null, int? set_sequence_no = null)
    {
        // Execute reports affected rows, so the result is a row count and not the new
        // message_out_id: the row from the trailing SELECT is not read here. Note that sender is
        // bound as VarChar, while the other text columns use NVarChar.
        return aConnection.Execute(InsertSql, new AdapterParameters().Add("@recipient_address", SqlDbType.NVarChar, 0, recipient_address, 0, 0).Add("@message", SqlDbType.NVarChar, 0, message, 0, 0).Add("@subject", SqlDbType.NVarChar, 0, subject, 0, 0).Add("@sent_on", SqlDbType.DateTime, 0, sent_on, 0, 0).Add("@p1", SqlDbType.Int, 0, p1, 0, 0).Add("@attachment_name", SqlDbType.NVarChar, 0, attachment_name, 0, 0).Add("@member_id", SqlDbType.Int, 0, member_id, 0, 0).Add("@owner_id", SqlDbType.Int, 0, owner_id, 0, 0).Add("@invoice_id", SqlDbType.Int, 0, invoice_id, 0, 0).Add("@emp_id", SqlDbType.Int, 0, emp_id, 0, 0).Add("@sale_id", SqlDbType.Int, 0, sale_id, 0, 0).Add("@file_id", SqlDbType.Int, 0, file_id, 0, 0).Add("@read_on", SqlDbType.DateTime, 0, read_on, 0, 0).Add("@email_id", SqlDbType.Int, 0, email_id, 0, 0).Add("@cc_recipients", SqlDbType.NVarChar, 0, cc_recipients, 0, 0).Add("@bcc_recipients", SqlDbType.NVarChar, 0, bcc_recipients, 0, 0).Add("@order_id", SqlDbType.Int, 0, order_id, 0, 0).Add("@sender", SqlDbType.VarChar, 0, sender, 0, 0).Add("@cal_id", SqlDbType.Int, 0, cal_id, 0, 0).Add("@set_sequence_no", SqlDbType.Int, 0, set_sequence_no, 0, 0), commandType: CommandType.Text);
    }
}
}
