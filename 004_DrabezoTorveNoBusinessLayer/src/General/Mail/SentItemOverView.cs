/*
 * Wraps one row of the sent-items overview table in a read-only object. Nullable text columns
 * become empty strings and nullable id and date columns become null, so callers never need the
 * row's null checks.
 */
using System;
using static Drabezo.TorveNo.DataLayer.DLPlanner;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    public class SentItemOverView
    {
        public SentItemOverView(STSENTITEMSOVERVIEWRow row)
        {
            Id = row.message_out_id;
            MemberId = row.member_id;
            FullName = row.IsfullnameNull() ? string.Empty : row.fullname;
            SentOn = row.sent_on;
            // Reading a null column straight from a typed DataSet row throws, so each nullable
            // column is tested with its Is...Null method first.
            InvoiceId = row.Isinvoice_idNull() ? null : (int?)row.invoice_id;
            Text = row.IstextNull() ? string.Empty : row.text;
            RecipientAddress = row.Isrecipient_addressNull() ? string.Empty : row.recipient_address;
            EmployeeId = row.Isemp_idNull() ? null : (int?)row.emp_id;
            ReadOn = row.Isread_onNull() ? null : (DateTime?)row.read_on;
            FileId = row.Isfile_idNull() ? null : (int?)row.file_id;
        }

        public int Id { get; }
        public int MemberId { get; }
        public string FullName { get; }
        public DateTime SentOn { get; }
        public int? InvoiceId { get; }
        /// <summary>
        /// Derived on each read, so it is true exactly when the row carried an invoice id.
        /// </summary>
        public bool IsInvoice => InvoiceId.HasValue;
        public string Text { get; }
        public string RecipientAddress { get; }
        public int? EmployeeId { get; }
        public DateTime? ReadOn { get; }
        public int? FileId { get; }
    }
}
