using System;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One row of a member's outstanding debt: a single subscription payment with its own remainder.
    /// </summary>
    public class MemberOutstandingLine
    {
        public int PaySequence { get; set; }
        public int MemberId { get; set; }
        public int SubscriptionId { get; set; }
        public DateTime Begin { get; set; }
        public DateTime? End { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Belongs to this one payment; the member's outstanding debt is made up of these per-line
        /// remainders.
        /// </summary>
        public decimal Remainder { get; set; }
        public int? InvoiceId { get; set; }
        public string Note { get; set; } = string.Empty;
    }
}
