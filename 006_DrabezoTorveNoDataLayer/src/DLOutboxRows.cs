namespace Drabezo.TorveNo.DataLayer
{
    using System; /* For exception class */

    /// <summary>
    /// A row of the Sent (outbox) member-messages list.
    /// </summary>
    public class SentItemListRow
    {
        public int MessageOutId { get; set; }
        public DateTime? SentOn { get; set; }
        public string RecipientAddress { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
    } /* End of class SentItemListRow */

    /// <summary>
    /// One member-messages row - inbox or outbox, distinguished by Box (0=inbox, 1=outbox).
    /// </summary>
    public class MemberMessageRecord
    {
        /// <summary>
        /// Box is 0 for an inbox row and 1 for an outbox row.
        /// </summary>
        public int Box { get; set; }
        public int Id { get; set; }
        public string Addr { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime? Dt { get; set; }
        /// <summary>
        /// Opened and Failed are int, not bool, as the row mapping requires.
        /// </summary>
        public int Opened { get; set; }
        public int Failed { get; set; }
        public string ErrorText { get; set; }
        public string Sender { get; set; }
        public string Journey { get; set; }
    } /* End of class MemberMessageRecord */

} /* End of namespace Drabezo.TorveNo.DataLayer */
