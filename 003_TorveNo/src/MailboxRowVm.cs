/*
 * Builds read-only display rows for sent, outbox and chat lists from data rows or plain values.
 * Sent and outbox rows copy their columns in the constructor, with nulls turned into empty strings
 * or null ids. Their channel, glyph and tip come from MailChannels using Address. The outbox row
 * also splits its error text into a code and a readable reason.
 */
using System;
using System.Windows.Media;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo {

    public class SentRowVm {

        /// <summary>
        /// aEmployeeIsMale is called only when an employee id above 0 is present and no sale id is.
        /// </summary>
        public SentRowVm(DLPlanner.STSENTITEMSOVERVIEWRow aRow, Func<int, bool?> aEmployeeIsMale) {
            Id           = aRow.message_out_id;
            MemberId     = aRow.member_id;
            EmployeeId   = aRow.Isemp_idNull() ? (int?)null : aRow.emp_id;
            SaleId       = aRow.Issale_idNull() ? (int?)null : aRow.sale_id;
            InvoiceId    = aRow.Isinvoice_idNull() ? (int?)null : aRow.invoice_id;
            Name         = aRow.IsfullnameNull() ? string.Empty : aRow.fullname;
            Text         = aRow.IstextNull() ? string.Empty : aRow.text;
            Address      = aRow.Isrecipient_addressNull() ? string.Empty : aRow.recipient_address;
            SentOn       = aRow.sent_on;
            ReadOn       = aRow.Isread_onNull() ? (DateTime?)null : aRow.read_on;
            // Icon priority is sale, then employee, then invoice, then the default. Only an
            // explicit false from aEmployeeIsMale picks "employee"; true or null picks
            // "employee_man".
            if(SaleId != null) {
                Icon = MailIcons.Get("sales32");
            } else if(EmployeeId != null && EmployeeId.Value > 0) {
                Icon = MailIcons.Get(aEmployeeIsMale(EmployeeId.Value) == false ? "employee" : "employee_man");
            } else if(InvoiceId != null) {
                Icon = MailIcons.Get("invoice");
            } else {
                Icon = MailIcons.Get("man_16");
            }
        }

        public int            Id         { get; }
        public int            MemberId   { get; }
        public int?           EmployeeId { get; }
        public int?           SaleId     { get; }
        public int?           InvoiceId  { get; }
        public string         Name       { get; }
        public string         Text       { get; }
        public string         Address    { get; }
        public DateTime       SentOn     { get; }
        public DateTime?      ReadOn     { get; }
        public ImageSource    Icon       { get; }

        public MailChannel Channel => MailChannels.Of(Address);

        public PackIconLucideKind ChannelGlyph => MailChannels.Glyph(Channel);

        public string ChannelTip => MailChannels.Tip(Channel);

        /// <summary>
        /// A row with no member above 0 and no sale or invoice counts as a system message.
        /// </summary>
        public bool IsSystem => MemberId <= 0 && SaleId == null && InvoiceId == null;

        /// <summary>
        /// For system rows, an empty name or one starting with "Default" shows the T.Or text
        /// instead; IsNamed is false in exactly that case.
        /// </summary>
        public string DisplayName => IsSystem && (Name.Length == 0 || Name.StartsWith("Default", StringComparison.OrdinalIgnoreCase)) ? T.Or("lblsystem", "Systeem") : Name;

        public bool IsNamed => !IsSystem || (Name.Length > 0 && !Name.StartsWith("Default", StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// A message read today shows only "HH:mm"; one read earlier also shows day and month. An
        /// unread message shows "-".
        /// </summary>
        public string ReadText => ReadOn == null ? "-" : "✓ " + ReadOn.Value.ToString(ReadOn.Value.Date == DateTime.Today ? "HH:mm" : "dd/MM HH:mm");

        public bool IsRead => ReadOn != null;
    }

    public class OutboxRowVm {

        public OutboxRowVm(DLPlanner.STOUTBOXRow aRow) {
            Id         = aRow.message_id;
            CreatedOn  = aRow.created_on;
            // A member id of 0, and a null or 0 employee id, become null.
            MemberId   = aRow.member_id == 0 ? (int?)null : aRow.member_id;
            EmployeeId = aRow.Isemp_idNull() || aRow.emp_id == 0 ? (int?)null : aRow.emp_id;
            Address    = aRow.Isrecipient_addressNull() ? string.Empty : aRow.recipient_address;
            Subject    = aRow.IssubjectNull() ? string.Empty : aRow.subject;
            Message    = aRow.IsmessageNull() ? string.Empty : aRow.message;

            ErrorText  = aRow.Iserror_textNull() ? string.Empty : aRow.error_text;
            // Email rows with a subject show the subject; all others show the message body.
            Text       = Address.Contains("@") && Subject.Length > 0 ? Subject : Message;
        }

        public int       Id         { get; }
        public DateTime  CreatedOn  { get; }
        public int?      MemberId   { get; }
        public int?      EmployeeId { get; }
        public string    Text       { get; }
        public string    Address    { get; }
        public string    ErrorText  { get; }
        public string    Subject    { get; }
        public string    Message    { get; }

        public bool HasError => !string.IsNullOrEmpty(ErrorText);

        public MailChannel Channel => MailChannels.Of(Address);

        public PackIconLucideKind ChannelGlyph => MailChannels.Glyph(Channel);

        public string ChannelTip => MailChannels.Tip(Channel);

        /// <summary>
        /// Takes the text inside the last parentheses. For "Failed: number invalid, retry
        /// (MsisdnInvalid)", the result is "MsisdnInvalid"; without a closing parenthesis after the
        /// opening one, the result is empty.
        /// </summary>
        public string ReasonCode {
            get {
                int open  = ErrorText.LastIndexOf('(');
                int close = ErrorText.LastIndexOf(')');
                return open < 0 || close <= open ? string.Empty : ErrorText.Substring(open + 1, close - open - 1).Trim();
            }
        }

        /// <summary>
        /// For the same example: the text is cut before '(', then after the first ':', then before
        /// the first ','. After trimming, "number invalid" becomes "Number invalid". If nothing is
        /// left, the whole ErrorText is returned.
        /// </summary>
        public string ReasonText {
            get {
                string text = ErrorText;
                int    open = text.LastIndexOf('(');
                // The cut is only made when '(' is past the first character.
                if(open > 0) {
                    text = text.Substring(0, open);
                }
                int colon = text.IndexOf(':');
                if(colon >= 0 && colon < text.Length - 1) {
                    text = text.Substring(colon + 1);
                }
                int comma = text.IndexOf(',');
                if(comma > 0) {
                    text = text.Substring(0, comma);
                }
                text = text.Trim();
                return text.Length == 0 ? ErrorText : char.ToUpper(text[0]) + text.Substring(1);
            }
        }

        /// <summary>
        /// With a null MemberId, the lifted comparison is false, so rows without a member never ask
        /// for a number fix.
        /// </summary>
        public bool NeedsNumberFix => MemberId > 0 && (ReasonCode == "MsisdnInvalid" || ReasonCode == "LandlineNotAllowed");
    }

    /// <summary>
    /// A plain settable holder for one chat conversation row. HasOutcome reports whether Outcome,
    /// which defaults to an empty string, has text.
    /// </summary>
    public class ChatRowVm {

        public string ConversationId { get; set; }
        public DateTime Created { get; set; }
        public string Preview { get; set; }
        public int Questions { get; set; }
        public string Outcome { get; set; } = string.Empty;

        public bool HasOutcome => Outcome.Length > 0;
    }
}
