/*
 * Reads and updates invoices through Dapper on a SQL Server connection the caller supplies, with
 * each statement held in a constant or local string and bound to named parameters. The lookup
 * methods run a scalar query and turn both a missing row and a NULL aggregate into a C# null, so
 * callers test for null, never for DBNull. The update methods return the affected row count.
 * ReadComplete and FillLinesAndPayments send several SELECTs in one batch, and the result sets
 * must be consumed in the order the batch lists them.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
namespace Drabezo.TorveNo.DataLayer
{
    public static class DLInvoices
    {
        /// <summary>
        /// Has no aggregate, so no match gives no row and ExecuteScalar returns null. If several
        /// invoices share the structured message, the id comes from whichever row the server
        /// returns first.
        /// </summary>
        const string FindByStructuredMsgSql = "SELECT invoice_id " +
" FROM Pos.STINVOICE WHERE structured_msg= @structured_msg";

        const string FindInvoiceByCustomerSql = "select max(invoice_id) from pos.stinvoice where customer like @from and remainder = @remainder";

        /// <summary>
        /// Matches the line description exactly and returns the highest invoice id that owns such a
        /// line. MAX over no rows still yields one row holding NULL, which the method maps to null.
        /// </summary>
        const string FindInvoiceByLineDescriptionSql = "SELECT max(invoice_id) FROM pos.STINVOICELINE where description = @description";

        /// <summary>
        /// GetFirstId, SelectNextId and SelectPreviousId step through one relation's invoices in id
        /// order. With ids 5, 9 and 14, the first is 5, the next after 9 is 14, the previous before
        /// 9 is 5, and the next after 14 is NULL.
        /// </summary>
        const string GetFirstIdSql = "SELECT min(invoice_id) FROM Pos.STINVOICE\r\n"
+"where relation_id =@relation_id";

        const string SelectMaxInvoiceIdSql = "SELECT max(invoice_id) FROM Pos.STINVOICE where relation_id =@relation_id";

        /// <summary>
        /// LIKE against the integer invoice_id compares its text form. A pattern such as 12%
        /// matches 12, 120 and 1234, and the largest of those is returned.
        /// </summary>
        const string SelectMaxInvoiceIdFilterSql = "SELECT        MAX(invoice_id) AS Expr1\r\n"
+"FROM            Pos.STINVOICE\r\n"
+"WHERE        (invoice_id LIKE @filterinvoice)";

        const string SelectNextIdSql = "SELECT min(invoice_id) FROM Pos.STINVOICE\r\n"
+"where invoice_id > @invoice_id and relation_id =@relation_id";

        const string SelectPreviousIdSql = "SELECT max(invoice_id) FROM Pos.STINVOICE\r\n"
+"where invoice_id < @invoice_id and relation_id =@relation_id";

        const string SelectValidFromSql = "select max(invoice_id) from pos.stinvoice where relation_id = @relation_id and invoice_id < @last_invoice_id and convert(date, valid_from) > @valid_from";

        const string UpdatePdfSql = "                      UPDATE       [Pos].STINVOICE\r\n"
+"                      SET             pdf = @pdf\r\n"
+"                      WHERE        (invoice_id = @invoice_id) ";

        /// <summary>
        /// peppol_status_code, peppol_status and peppol_id are always overwritten, while
        /// peppol_sent_on keeps its stored value when the parameter is NULL. The CASE compares
        /// against the stored peppol_id as it was before this statement, with NULL counted as
        /// empty. A stored NULL, a new id X and the code 'created' stamp peppol_submitted_on;
        /// repeating the call with X leaves the stamp alone.
        /// </summary>
        const string UpdatePeppolStatusSql = "UPDATE [Pos].[STINVOICE] SET \r\n" +
"peppol_status_code = @peppol_status_code,\r\n" +
"peppol_status = @peppol_status,\r\n" +
"peppol_id = @peppol_id,\r\n" +
"peppol_sent_on = ISNULL(@peppol_sent_on, peppol_sent_on),\r\n" +
"peppol_submitted_on = CASE WHEN @peppol_status_code = 'created' AND ISNULL(@peppol_id, '') <> ISNULL(peppol_id, '') THEN dbo.datenow() ELSE peppol_submitted_on END\r\n" +
"FROM Pos.STINVOICE WHERE (invoice_id = @invoice_id)";

        /// <summary>
        /// Writes both interface columns exactly as given, with no ISNULL fallback, so each call
        /// replaces the stored values.
        /// </summary>
        const string UpdateTransferredSql = "UPDATE [Pos].[STINVOICE] \r\n" +
"SET   [interfaced] = @interfaced, \r\n" +
"[interfaced_on] = @interfaced_on  \r\n" +
"WHERE (invoice_id = @invoice_id)";

        /// <summary>
        /// ISNULL lets the first retry on a NULL counter store 1, and the server computes the new
        /// value, so the caller needs no prior read.
        /// </summary>
        const string UpdatePeppolRetrySql = "UPDATE [Pos].[STINVOICE] SET peppol_retry = ISNULL(peppol_retry, 0) + 1 WHERE (invoice_id = @invoice_id)";

        /// <summary>
        /// This column list, and those of the next four constants, are written out again inside the
        /// ReadComplete batches, so a column change has to be repeated in every copy.
        /// </summary>
        const string InvoiceByIdSql = "SELECT amount, city, company_id, country_code, created_by, created_on, customer, customer_email, customer_name, interfaced, interfaced_on, invoice_id, invoice_type, member_id, note, owner_id, paid_on, peppol_id, peppol_sent_on, peppol_status, peppol_status_code, printed, ref_ours, ref_yours, relation_id, remainder, status, street, structured_msg, template, valid_from, valid_to, vat, vat_nbr, zip FROM Pos.STINVOICE WHERE (invoice_id = @invoice_id)";

        const string LinesByInvoiceSql = "SELECT SHORTCODE, description, invoice_id, line_seq_no, line_total, pos_sequence_id, quantity, reduction_perc, unit_price, vat FROM Pos.STINVOICELINE WHERE (invoice_id = @invoice_id) order by  line_seq_no";

        const string PaymentsByInvoiceSql = "SELECT amount, created_by, created_on, invoice_id, note, pay_id, payment_id FROM Pos.STINVOICEPAYMENT WHERE (invoice_id = @invoice_id)";

        const string MemberByIdSql = "SELECT Guid, app_os_info, barcode, birthday, block, block_message, block_reservations_end, city, company_address, company_city, company_email, company_info, company_name, company_zip, count_visits, country_code, created_by, created_on, credit, email_address, email_validated, fb_id, fin_account_nbr, fin_company, fin_dom_nbr, fin_vat_nbr, first_sepa, info_1, info_10, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19, info_2, info_20, info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29, info_3, info_30, info_4, info_5, info_6, info_7, info_8, info_9, interfaced_member_id, lang_id, last_app_session, last_modified, last_visit, last_web_session, length, male, member_id, message, message_end, message_type, mobile_nbr, mobile_validated, name, national_id, newsletter, note, online_activated, online_status, owner, parent_member_id, password, picture_hash, points, reminder, retention_status_id, salt, sepa_amendment, sepa_mandate_code, sepa_mandate_id, sepa_mandate_status, sepa_mandate_status_timestamp, sepa_signature, settings, sportmed_number, status_id, street, surname, telephone_nbr, terms_agreement, tgs_interface_status, tgs_user_id, webshop_id, zip FROM Member.STMEMBER WHERE (member_id = @member_id)";

        /// <summary>
        /// The LEFT JOIN keeps sent items that have no matching email row. ISNULL uses the item's
        /// own message and falls back to the linked email's message only when the item's message is
        /// NULL.
        /// </summary>
        const string SentItemsByInvoiceSql = "SELECT s.attachment_name, s.bcc_recipients, s.cc_recipients, s.email_id, s.emp_id, s.file_id, s.invoice_id, s.member_id, ISNULL(s.message, e.message) AS message, s.message_out_id, s.order_id, s.original_message_id, s.owner_id, s.read_on, s.recipient_address, s.sale_id, s.sent_on, s.subject, s.sender, s.cal_id, s.set_sequence_no FROM Planner.STSENTITEMS s LEFT JOIN General.STEMAIL e ON e.message_id = s.email_id WHERE (invoice_id = @invoice_id)";

        const string ReadCompleteSql = "SELECT amount, city, company_id, country_code, created_by, created_on, customer, customer_email, customer_name, interfaced, interfaced_on, invoice_id, invoice_type, member_id, note, owner_id, paid_on, peppol_id, peppol_sent_on, peppol_status, peppol_status_code, printed, ref_ours, ref_yours, relation_id, remainder, status, street, structured_msg, template, valid_from, valid_to, vat, vat_nbr, zip FROM Pos.STINVOICE WHERE (invoice_id = @invoice_id);\n" +
"SELECT SHORTCODE, description, invoice_id, line_seq_no, line_total, pos_sequence_id, quantity, reduction_perc, unit_price, vat FROM Pos.STINVOICELINE WHERE (invoice_id = @invoice_id) order by  line_seq_no;\n" +
"SELECT amount, created_by, created_on, invoice_id, note, pay_id, payment_id FROM Pos.STINVOICEPAYMENT WHERE (invoice_id = @invoice_id);\n" +
"SELECT reminder_status, ISNULL(reminder_level,0), reminder1_sent_on, reminder2_sent_on, reminder3_sent_on FROM Pos.STINVOICE WHERE invoice_id = @invoice_id;\n" +
"DECLARE @member_id int = (SELECT member_id FROM Pos.STINVOICE WHERE invoice_id = @invoice_id);\n" +
"SELECT Guid, app_os_info, barcode, birthday, block, block_message, block_reservations_end, city, company_address, company_city, company_email, company_info, company_name, company_zip, count_visits, country_code, created_by, created_on, credit, email_address, email_validated, fb_id, fin_account_nbr, fin_company, fin_dom_nbr, fin_vat_nbr, first_sepa, info_1, info_10, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19, info_2, info_20, info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29, info_3, info_30, info_4, info_5, info_6, info_7, info_8, info_9, interfaced_member_id, lang_id, last_app_session, last_modified, last_visit, last_web_session, length, male, member_id, message, message_end, message_type, mobile_nbr, mobile_validated, name, national_id, newsletter, note, online_activated, online_status, owner, parent_member_id, password, picture_hash, points, reminder, retention_status_id, salt, sepa_amendment, sepa_mandate_code, sepa_mandate_id, sepa_mandate_status, sepa_mandate_status_timestamp, sepa_signature, settings, sportmed_number, status_id, street, surname, telephone_nbr, terms_agreement, tgs_interface_status, tgs_user_id, webshop_id, zip FROM Member.STMEMBER WHERE (member_id = @member_id);";

        public static int? FindByStructuredMsg(SqlConnection aConnection, string structured_msg)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@structured_msg", System.Data.SqlDbType.NVarChar, 25, structured_msg);
            // A structured message that matches nothing comes back as a plain null, not DBNull.
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, FindByStructuredMsgSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            // The unboxing cast requires invoice_id to arrive as a boxed Int32.
            // FindInvoiceByCustomer and FindInvoiceByLineDescription use the same cast.
            return (int)xResult;
        }

        public static int? FindInvoiceByCustomer(SqlConnection aConnection, string from, decimal remainder)
        {
            // A null pattern is rejected before any database work. An empty string is passed on
            // and, having no wildcard, matches only customers that are empty.
            if (from == null) throw new ArgumentNullException("from");

            var xParameters = new AdapterParameters();
            xParameters.Add("@from", System.Data.SqlDbType.NVarChar, 50, from);
            xParameters.Add("@remainder", System.Data.SqlDbType.Money, 8, remainder);
            // The result is the MAX aggregate, so a match on no row still returns one NULL value,
            // which the check below turns into null.
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, FindInvoiceByCustomerSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            return (int)xResult;
        }

        public static int? FindInvoiceByLineDescription(SqlConnection aConnection, string description)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@description", System.Data.SqlDbType.NVarChar, 100, description);
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, FindInvoiceByLineDescriptionSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            return (int)xResult;
        }

        /// <summary>
        /// Returns the boxed id as object, or null when the relation has no invoices, so callers do
        /// the cast themselves.
        /// </summary>
        public static object GetFirstId(SqlConnection aConnection, int relation_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@relation_id", System.Data.SqlDbType.Int, 4, relation_id);
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, GetFirstIdSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            return xResult;
        }

        /// <summary>
        /// Returns the relation's newest invoice id, boxed, or null when the relation has none.
        /// </summary>
        public static object SelectMaxInvoiceId(SqlConnection aConnection, int relation_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@relation_id", System.Data.SqlDbType.Int, 4, relation_id);
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, SelectMaxInvoiceIdSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            return xResult;
        }

        public static object SelectMaxInvoiceIdFilter(SqlConnection aConnection, string filterinvoice)
        {
            // As in FindInvoiceByCustomer, null is rejected before the query runs.
            if (filterinvoice == null) throw new ArgumentNullException("filterinvoice");

            var xParameters = new AdapterParameters();
            xParameters.Add("@filterinvoice", System.Data.SqlDbType.NVarChar, 50, filterinvoice);
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, SelectMaxInvoiceIdFilterSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            return xResult;
        }

        /// <summary>
        /// Pass the current invoice id and its relation; the result is null once the current
        /// invoice is the relation's last.
        /// </summary>
        public static object SelectNextId(SqlConnection aConnection, int invoice_id, int relation_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id);
            xParameters.Add("@relation_id", System.Data.SqlDbType.Int, 4, relation_id);
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, SelectNextIdSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            return xResult;
        }

        /// <summary>
        /// Mirror of SelectNextId; the result is null once the current invoice is the relation's
        /// first.
        /// </summary>
        public static object SelectPreviousId(SqlConnection aConnection, int invoice_id, int relation_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id);
            xParameters.Add("@relation_id", System.Data.SqlDbType.Int, 4, relation_id);
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, SelectPreviousIdSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            return xResult;
        }

        /// <summary>
        /// last_invoice_id is an exclusive upper bound, so the invoice with that id is never
        /// returned itself.
        /// </summary>
        public static object SelectValidFrom(SqlConnection aConnection, int relation_id, int last_invoice_id, DateTime valid_from)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@relation_id", System.Data.SqlDbType.Int, 4, relation_id);
            xParameters.Add("@last_invoice_id", System.Data.SqlDbType.Int, 4, last_invoice_id);
            xParameters.Add("@valid_from", System.Data.SqlDbType.DateTime, 1024, valid_from);
            object xResult = Dapper.SqlMapper.ExecuteScalar(aConnection, SelectValidFromSql, xParameters);
            if (xResult == null || xResult == DBNull.Value)
                return null;
            return xResult;
        }

        public static int UpdatePdf(SqlConnection aConnection, byte[] pdf, int invoice_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@pdf", System.Data.SqlDbType.VarBinary, Int32.MaxValue, pdf);
            xParameters.Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id);
            // Returns the rows affected, 0 when no invoice has that id.
            return Dapper.SqlMapper.Execute(aConnection, UpdatePdfSql, xParameters);
        }

        /// <summary>
        /// Returns the rows affected. Whether peppol_submitted_on changes depends on the stored
        /// peppol_id before the update, as the SQL constant shows.
        /// </summary>
        public static int UpdatePeppolStatus(SqlConnection aConnection, string peppol_status_code, string peppol_status, string peppol_id, DateTime? peppol_sent_on, int invoice_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@peppol_status_code", System.Data.SqlDbType.NVarChar, 50, peppol_status_code);
            xParameters.Add("@peppol_status", System.Data.SqlDbType.NVarChar, 500, peppol_status);
            xParameters.Add("@peppol_id", System.Data.SqlDbType.NVarChar, 50, peppol_id);
            xParameters.Add("@peppol_sent_on", System.Data.SqlDbType.DateTime, 8, peppol_sent_on);
            xParameters.Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id);
            return Dapper.SqlMapper.Execute(aConnection, UpdatePeppolStatusSql, xParameters);
        }

        /// <summary>
        /// Returns the rows affected, 0 when no invoice has the given id.
        /// </summary>
        public static int UpdateTransferred(SqlConnection aConnection, bool interfaced, DateTime? interfaced_on, int invoice_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@interfaced", System.Data.SqlDbType.Bit, 1, interfaced);
            xParameters.Add("@interfaced_on", System.Data.SqlDbType.DateTime, 8, interfaced_on);
            xParameters.Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id);
            return Dapper.SqlMapper.Execute(aConnection, UpdateTransferredSql, xParameters);
        }

        /// <summary>
        /// Each call adds exactly one to the stored retry count of the given invoice.
        /// </summary>
        public static int UpdatePeppolRetry(SqlConnection aConnection, int invoice_id)
        {
            var xParameters = new AdapterParameters();
            xParameters.Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id);
            return Dapper.SqlMapper.Execute(aConnection, UpdatePeppolRetrySql, xParameters);
        }

        /// <summary>
        /// Returns the reader still open, and the caller owns and must dispose it. The caller moves
        /// through the result sets with NextResult in the batch's order. The sent-items set comes
        /// sixth and is present only when aWithSentItems is true.
        /// </summary>
        public static IDataReader ReadComplete(SqlConnection aConnection, int invoice_id, bool aWithSentItems)
        {
            // The true branch repeats ReadCompleteSql statement for statement and appends the
            // sent-items SELECT, so the first five result sets are the same in both branches.
            string xSql = aWithSentItems ? "SELECT amount, city, company_id, country_code, created_by, created_on, customer, customer_email, customer_name, interfaced, interfaced_on, invoice_id, invoice_type, member_id, note, owner_id, paid_on, peppol_id, peppol_sent_on, peppol_status, peppol_status_code, printed, ref_ours, ref_yours, relation_id, remainder, status, street, structured_msg, template, valid_from, valid_to, vat, vat_nbr, zip FROM Pos.STINVOICE WHERE (invoice_id = @invoice_id);\n" +
"SELECT SHORTCODE, description, invoice_id, line_seq_no, line_total, pos_sequence_id, quantity, reduction_perc, unit_price, vat FROM Pos.STINVOICELINE WHERE (invoice_id = @invoice_id) order by  line_seq_no;\n" +
"SELECT amount, created_by, created_on, invoice_id, note, pay_id, payment_id FROM Pos.STINVOICEPAYMENT WHERE (invoice_id = @invoice_id);\n" +
"SELECT reminder_status, ISNULL(reminder_level,0), reminder1_sent_on, reminder2_sent_on, reminder3_sent_on FROM Pos.STINVOICE WHERE invoice_id = @invoice_id;\n" +
"DECLARE @member_id int = (SELECT member_id FROM Pos.STINVOICE WHERE invoice_id = @invoice_id);\n" +
"SELECT Guid, app_os_info, barcode, birthday, block, block_message, block_reservations_end, city, company_address, company_city, company_email, company_info, company_name, company_zip, count_visits, country_code, created_by, created_on, credit, email_address, email_validated, fb_id, fin_account_nbr, fin_company, fin_dom_nbr, fin_vat_nbr, first_sepa, info_1, info_10, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19, info_2, info_20, info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29, info_3, info_30, info_4, info_5, info_6, info_7, info_8, info_9, interfaced_member_id, lang_id, last_app_session, last_modified, last_visit, last_web_session, length, male, member_id, message, message_end, message_type, mobile_nbr, mobile_validated, name, national_id, newsletter, note, online_activated, online_status, owner, parent_member_id, password, picture_hash, points, reminder, retention_status_id, salt, sepa_amendment, sepa_mandate_code, sepa_mandate_id, sepa_mandate_status, sepa_mandate_status_timestamp, sepa_signature, settings, sportmed_number, status_id, street, surname, telephone_nbr, terms_agreement, tgs_interface_status, tgs_user_id, webshop_id, zip FROM Member.STMEMBER WHERE (member_id = @member_id);\n" +
"SELECT s.attachment_name, s.bcc_recipients, s.cc_recipients, s.email_id, s.emp_id, s.file_id, s.invoice_id, s.member_id, ISNULL(s.message, e.message) AS message, s.message_out_id, s.order_id, s.original_message_id, s.owner_id, s.read_on, s.recipient_address, s.sale_id, s.sent_on, s.subject, s.sender, s.cal_id, s.set_sequence_no FROM Planner.STSENTITEMS s LEFT JOIN General.STEMAIL e ON e.message_id = s.email_id WHERE (invoice_id = @invoice_id);" : ReadCompleteSql;
            var xParameters = new AdapterParameters();
            xParameters.Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id);
            // The single @invoice_id parameter serves every statement in the batch, including the
            // DECLARE that looks up the member.
            return Dapper.SqlMapper.ExecuteReader(aConnection, xSql, xParameters);
        }

        /// <summary>
        /// Runs lines and payments as one batch to save a round trip. The lines keep their
        /// line_seq_no order as they are loaded.
        /// </summary>
        public static void FillLinesAndPayments(SqlConnection aConnection, int invoice_id, DLPos.STINVOICELINEDataTable aLines, DLPos.STINVOICEPAYMENTDataTable aPayments)
        {
            string xSql = "SELECT SHORTCODE, description, invoice_id, line_seq_no, line_total, pos_sequence_id, quantity, reduction_perc, unit_price, vat FROM Pos.STINVOICELINE WHERE (invoice_id = @invoice_id) order by  line_seq_no;\n" +
"SELECT amount, created_by, created_on, invoice_id, note, pay_id, payment_id FROM Pos.STINVOICEPAYMENT WHERE (invoice_id = @invoice_id);";
            var xParameters = new AdapterParameters();
            xParameters.Add("@invoice_id", System.Data.SqlDbType.Int, 4, invoice_id);
            using (IDataReader xReader = Dapper.SqlMapper.ExecuteReader(aConnection, xSql, xParameters))
            {
                // DataTable.Load reads the current result set and then moves the reader to the
                // next one. The first Load therefore takes the lines and the second the payments,
                // and swapping either the SELECTs or the Load calls would put the result sets in
                // the wrong tables.
                aLines.Load(xReader);
                aPayments.Load(xReader);
            }
        }
    }
}
