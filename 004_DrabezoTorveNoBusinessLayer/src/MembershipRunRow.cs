/*
 * Holds one membership as a flat record: its holder, type, start and optional end, pricing, visit
 * counts, any following membership and stop details. String properties start as empty strings, and
 * nullable ones start unset.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MembershipRunRow
    {
        public int MembershipId { get; set; }
        public int MemberId { get; set; }
        public int OwnerId { get; set; }
        public int SubId { get; set; }
        public SubType Kind { get; set; }
        public string MemberName { get; set; } = string.Empty;
        public string Membership { get; set; } = string.Empty;
        public string Group { get; set; } = string.Empty;
        public DateTime Start { get; set; }
        public DateTime? End { get; set; }
        public string Status { get; set; } = string.Empty;
        public bool Prolongs { get; set; }
        public DateTime? ProlongsUntil { get; set; }
        public int Periods { get; set; }
        /// <summary>
        /// PricePerPeriod is always present, but MonthlyPrice and PaymentIntervalMonths are
        /// nullable, so a row can carry a per-period price without a monthly figure.
        /// </summary>
        public decimal PricePerPeriod { get; set; }
        public int PeriodQuantity { get; set; }
        public TimeTypes.Type? PeriodUnit { get; set; }
        public decimal? MonthlyPrice { get; set; }
        public int? PaymentIntervalMonths { get; set; }
        public int? Visits { get; set; }
        public int? VisitsLeft { get; set; }
        public int? NextMembershipId { get; set; }
        public string NextMembership { get; set; } = string.Empty;
        public DateTime? NextStart { get; set; }
        public bool NextIsSameType { get; set; }
        /// <summary>
        /// StoppedOn is nullable, while the stop reason and channel default to empty strings.
        /// </summary>
        public DateTime? StoppedOn { get; set; }
        public string StopReason { get; set; } = string.Empty;
        public string StopChannel { get; set; } = string.Empty;
    }
}
