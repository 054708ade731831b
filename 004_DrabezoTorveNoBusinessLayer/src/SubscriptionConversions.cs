/*
 * Data holders for a subscription conversion report over a date range. A result carries
 * per-subscription summaries, a grand total, one row per trial participant, and lists of members
 * who joined and who left. The classes hold no logic. Every string property starts as an empty
 * string and every list as an empty list, so consumers need no null checks on them until something
 * assigns a new value.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionConversionRow
    {
        public int MemberId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;

        // Trial span
        public int TrialSubId { get; set; }
        public string TrialDescription { get; set; } = string.Empty;
        public DateTime TrialBegin { get; set; }
        /// <summary>
        /// Nullable, unlike TrialBegin, so a trial row can be filled in without an end date.
        /// </summary>
        public DateTime? TrialEnd { get; set; }

        // Conversion signal
        public SubscriptionConversionStatus Status { get; set; }
        /// <summary>
        /// The conversion fields are nullable and the description starts empty, so a row can
        /// describe a trial with no conversion filled in.
        /// </summary>
        public int? ConvertedSubId { get; set; }
        public string ConvertedDescription { get; set; } = string.Empty;
        public DateTime? ConvertedOn { get; set; }
        public DateTime? ConversionStart { get; set; }
        public int? DaysToConversion { get; set; }
        public DateTime? ConvertBy { get; set; }

        // Member context
        public bool MemberBefore { get; set; }
        public int OwnerId { get; set; }
        public int SalesEmployeeId { get; set; }
        public DateTime? Birthday { get; set; }
        public int? Male { get; set; }
        public string LeadSource { get; set; } = string.Empty;
    }

    public class SubscriptionConversionSummary
    {
        public int SubId { get; set; }
        public string Description { get; set; } = string.Empty;
        public int Participants { get; set; }
        public int Converted { get; set; }
        public int NotConverted { get; set; }
        public int Running { get; set; }
        public int Pending { get; set; }
        /// <summary>
        /// Nullable decimals, so a summary can leave the rate and the average unset instead of
        /// carrying a number.
        /// </summary>
        public decimal? ConversionRate { get; set; }
        public decimal? AvgDaysToConversion { get; set; }
    }

    /// <summary>
    /// Shares the member and context fields of SubscriptionConversionRow but records only one
    /// subscription and one date; the result uses it for both joiners and leavers.
    /// </summary>
    public class SubscriptionMovementRow
    {
        public int MemberId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;

        public int SubId { get; set; }
        public string Description { get; set; } = string.Empty;
        public DateTime Date { get; set; }

        public bool MemberBefore { get; set; }
        public int OwnerId { get; set; }
        public int SalesEmployeeId { get; set; }
        public DateTime? Birthday { get; set; }
        public int? Male { get; set; }
        public string LeadSource { get; set; } = string.Empty;
    }

    public class SubscriptionConversionResult
    {
        /// <summary>
        /// Bounds of the reported range; nothing here checks that From comes before To.
        /// </summary>
        public DateTime From { get; set; }
        public DateTime To { get; set; }

        /// <summary>Per-subscription breakdown.</summary>
        public List<SubscriptionConversionSummary> Summaries { get; set; } = new List<SubscriptionConversionSummary>();

        /// <summary>Grand total across all subscriptions in the range.</summary>
        public SubscriptionConversionSummary Total { get; set; } = new SubscriptionConversionSummary();

        /// <summary>
        /// Member-level detail rows, kept separate from the aggregated summaries.
        /// </summary>
        public List<SubscriptionConversionRow> Participants { get; set; } = new List<SubscriptionConversionRow>();

        /// <summary>
        /// Both lists use the same row type, so only the list an entry sits in tells whether the
        /// member joined or left.
        /// </summary>
        public List<SubscriptionMovementRow> Joiners { get; set; } = new List<SubscriptionMovementRow>();
        public List<SubscriptionMovementRow> Leavers { get; set; } = new List<SubscriptionMovementRow>();
    }
}
