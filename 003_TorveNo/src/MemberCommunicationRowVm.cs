using System;

namespace TorveNo
{
    /// <summary>
    /// Plain row model for the member-detail messages chip list - one row per
    /// mail / sms / push in/outgoing.
    /// </summary>
    public class MemberCommunicationRowVm
    {
        public string Type { get; set; }
        public string Subject { get; set; }
        public string Address { get; set; }
        public DateTime Date { get; set; }

        public int MessageId { get; set; }
        public int MailBoxType { get; set; }
        // Reference day for the "today"/"yesterday" framing.
        public DateTime Today { get; set; }

        /// <summary>
        /// Any mailbox type other than 2 or 3 is shown as sent.
        /// </summary>
        public bool IsOutbox => MailBoxType == 3;
        public bool IsInbox => MailBoxType == 2;

        // Mail when the address has an '@'; SMS when it reads as a bare phone number
        // (all-[0-9 +-./()], at least 6 digits); anything else is a push.
        public bool IsMail => (Address ?? string.Empty).IndexOf('@') >= 0;
        /// <summary>
        /// For example, "+32 (0)470-12.34.56" reads as SMS; any letter makes the row a push.
        /// </summary>
        public bool IsSms => !IsMail && IsPhoneNumber(Address);
        public bool IsPush => !IsMail && !IsSms;

        private static bool IsPhoneNumber(string a)
        {
            if (string.IsNullOrWhiteSpace(a)) return false;
            int digits = 0;
            foreach (char c in a)
            {
                if (char.IsDigit(c)) { digits++; continue; }
                if (" +-./()".IndexOf(c) < 0) return false;
            }
            return digits >= 6;
        }
        public string KindIcon => IsMail ? "Mail" : IsSms ? "MessageSquareText" : "Bell";
        /// <summary>
        /// Non-inbox mail and SMS rows, including queued ones, are labelled outgoing.
        /// </summary>
        public string KindTip => !IsPush
            ? (IsInbox
                ? (IsSms ? T.Or("lblincomingsms", "Inkomende sms") : T.Or("lblincomingmail", "Inkomende e-mail"))
                : (IsSms ? T.Or("lbloutgoingsms", "Uitgaande sms") : T.Or("lbloutgoingmail", "Uitgaande e-mail")))
            : T.Or("lblpushmessage", "Pushbericht");

        public string StatusText => IsOutbox
            ? T.Or("lblinqueue", "In wachtrij")
            : (IsInbox ? T.Or("lblreceived", "Ontvangen") : T.Or("lblsent", "Verzonden"));

        // "Vandaag HH:mm"/"Gisteren HH:mm"/"dd/MM/yyyy"; the sub line shows the date for
        // today and yesterday and the time for older rows.
        public string DateMain => DateMainText(Date, Today);
        /// <summary>
        /// Any date from yesterday on, including future dates, shows the full date; only older rows
        /// show the time.
        /// </summary>
        public string DateSub => Date.Date >= Today.Date.AddDays(-1) ? Date.ToString("dd/MM/yyyy") : Date.ToString("HH:mm");

        /// <summary>
        /// Compares calendar days only, so the time of day never changes which label is chosen.
        /// </summary>
        public static string DateMainText(DateTime aDate, DateTime aToday)
            => aDate.Date == aToday.Date ? T.Or("lblToday", "Vandaag") + " " + aDate.ToString("HH:mm")
             : aDate.Date == aToday.Date.AddDays(-1) ? T.Or("lblyesterday", "Gisteren") + " " + aDate.ToString("HH:mm")
             : aDate.ToString("dd/MM/yyyy");

        // Subject + address, case-insensitive.
        public bool Matches(string aText)
        {
            // A null or empty filter matches every row.
            if (string.IsNullOrEmpty(aText)) return true;
            return (Subject ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0
                   || (Address ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}
