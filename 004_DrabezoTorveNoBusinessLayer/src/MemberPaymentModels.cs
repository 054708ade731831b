/*
 * Plain data holders for membership payments: payment lines for a subscription, option choices, a
 * proposal with its cost parts, a stop request with its signing, sending and processing fields,
 * and label/text lines. The types hold values and do not call each other. MembershipProposal keeps
 * its offered and chosen options as lists of MembershipOptionChoice. The only logic is two
 * read-only computed properties, Total and IsOpen.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MembershipPaymentLine
    {
        public int LineId { get; set; }

        public int SubscriptionId { get; set; }

        public DateTime Begin { get; set; }

        /// <summary>
        /// Null leaves the line without an end date.
        /// </summary>
        public DateTime? End { get; set; }

        public decimal Paid { get; set; }

        public decimal Remainder { get; set; }
    }

    public class MembershipOptionChoice
    {
        public int OptionId { get; set; }

        /// <summary>
        /// Name starts as an empty string rather than null.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        public decimal? Amount { get; set; }

        public decimal? Percentage { get; set; }

        public bool Exclusive { get; set; }
    }

    public class MembershipProposal
    {
        public int SubscriptionId { get; set; }

        public SubType SubType { get; set; }

        public int OwnerId { get; set; }

        public DateTime SuggestedStart { get; set; }

        public DateTime Start { get; set; }

        public DateTime? End { get; set; }

        public DateTime? AutoEnd { get; set; }

        public bool AutoExtend { get; set; }

        public decimal Amount { get; set; }

        public decimal ProRata { get; set; }

        public decimal OptionsAmount { get; set; }

        public decimal Discount { get; set; }

        /// <summary>
        /// Total is recomputed on every read from its four parts, so it cannot drift from them.
        /// Discount is subtracted: Amount 100, ProRata 20, OptionsAmount 15 and Discount 10 give
        /// 125. A Discount larger than the other three together gives a negative total.
        /// </summary>
        public decimal Total
        {
            get { return Amount + ProRata + OptionsAmount - Discount; }
        }

        public int? ActionId { get; set; }

        public int? Visits { get; set; }

        public int? DefaultPayMethodId { get; set; }

        public bool HasContract { get; set; }

        public int OptionCount { get; set; }

        /// <summary>
        /// These lists start empty rather than null, so items can be added right after
        /// construction.
        /// </summary>
        public List<MembershipOptionChoice> AvailableOptions { get; set; } = new List<MembershipOptionChoice>();

        public List<MembershipOptionChoice> Options { get; set; } = new List<MembershipOptionChoice>();

        public List<string> Blockers { get; set; } = new List<string>();

        public List<int> MandatoryCostsMissing { get; set; } = new List<int>();
    }

    public class MembershipStopRequest
    {
        public int RequestId { get; set; }

        public int OwnerId { get; set; }

        public int MemberId { get; set; }

        public int PaySequenceId { get; set; }

        public int SubscriptionId { get; set; }

        public int? FormId { get; set; }

        public string RequestKey { get; set; }

        public DateTime StopDate { get; set; }

        public string Channel { get; set; }

        public int Status { get; set; }

        public int? SubmissionId { get; set; }

        public DateTime? SignedOn { get; set; }

        public string SignedIp { get; set; }

        public int? AttachmentId { get; set; }

        public string SentTo { get; set; }

        public DateTime? SentOn { get; set; }

        public string OverrideReason { get; set; }

        public DateTime? ProcessedOn { get; set; }

        public string ProcessedBy { get; set; }

        public DateTime CreatedOn { get; set; }

        public string CreatedBy { get; set; }

        public bool IsOpen
        {
            // True only for Status 0 or 1; every other value, negatives included, counts as not
            // open.
            get { return Status == 0 || Status == 1; }
        }
    }

    public class StopDocumentLine
    {
        public string Label { get; set; }

        public string Text { get; set; }
    }
}
