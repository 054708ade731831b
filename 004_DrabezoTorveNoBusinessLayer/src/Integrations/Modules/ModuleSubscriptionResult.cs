namespace Drabezo.TorveNo.BusinessLayer.Integrations.Modules
{
    /// <summary>
    /// GenAPI's synchronous answer to a <see cref="ModuleSubscriptionRequest"/>.
    /// A refused attempt is thrown as an error by the business layer, so reaching this result
    /// means GenAPI accepted the booking.
    /// </summary>
    public class ModuleSubscriptionResult
    {
        /// <summary>
        /// ModuleSubscription.Post throws for any value other than 200.
        /// </summary>
        public int StatusCode { get; set; }           // 200 = accepted, anything else is treated as a failed update
        public string ResponseMessage { get; set; }   // reason in plain text, for logging
        /// <summary>
        /// Linked reports the result of the link or release.
        /// </summary>
        public bool Linked { get; set; }

        public int SubId { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Amount and ProRata come from the server as sent; they are not recomputed locally.
        /// </summary>
        public decimal ProRata { get; set; }
        /// <summary>
        /// Row counters describe changes reported by the server.
        /// </summary>
        public int RowsAdded { get; set; }
        public int RowsRemoved { get; set; }
        public int RowsStopped { get; set; }
    }
}
