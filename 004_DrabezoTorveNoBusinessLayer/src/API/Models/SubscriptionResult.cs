/*
 * XML-serialisable shapes for subscriptions, their options, statuses and groups, a member's
 * purchased subscriptions with chosen options, and visit counts. Each XmlRoot attribute names the
 * element used when that type is serialised as the root. MemberSubscriptionResult keeps its
 * amounts as decimals and its dates as strings, and lists its options as
 * MemberSubscriptionOptionResult entries that share its MemberSubscriptionId and MemberId.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    [XmlRoot("subscription")]
    public class SubscriptionResult
    {
        public int SubscriptionId { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }  // cost per duration
        /// <summary>
        /// Together with DurationUnit, this gives the length of the period that Cost is charged
        /// for.
        /// </summary>
        public int DurationQuantity { get; set; }
        public string DurationUnit { get; set; }
        public bool HasPayperiod { get; set; }
        public bool Prorata { get; set; }
        public string SubType { get; set; }
        public string WebTitle { get; set; }
        public string WebNote { get; set; }
        public bool WebVisible { get; set; }
        public int GroupId { get; set; }
        /// <summary>
        /// Three fixed slots for mandatory cost ids; being plain ints, an unused slot holds 0
        /// unless set.
        /// </summary>
        public int MandatoryCostId1 { get; set; }
        public int MandatoryCostId2 { get; set; }
        public int MandatoryCostId3 { get; set; }
        public int MaxVisits { get; set; }

    }

    [XmlRoot("option")]
    public class SubscriptionOptionResult
    {
        public int OptionId { get; set; }
        public int SequenceId { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }
        public int OwnerId { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Image carries the picture data, and ImageUrl gives a link to it.
        /// </summary>
        public ImageInfo Image { get; set; }
        public string ImageUrl { get; set; }
    }

    [XmlRoot("status")]
    public class StatusResult
    {
        public int StatusId { get; set; }
        public string Description { get; set; }
    }

    [XmlRoot("subscriptionGroup")]
    public class SubscriptionGroupResult
    {
        public int GroupId { get; set; }
        public string Description { get; set; }

    }

    [XmlRoot("memberSubscription")]
    public class MemberSubscriptionResult
    {
        public int MemberSubscriptionId { get; set; }
        public int SubscriptionId { get; set; }

        public int MemberId { get; set; }
        public int PayId { get; set; }


        public string Description { get; set; }
        public decimal SubscriptionAmount { get; set; }
        public decimal ProRataAmount { get; set; }
        public decimal OptionsAmount { get; set; }
        /// <summary>
        /// Remainder, like the other amounts here, is a decimal, so sums avoid floating-point
        /// rounding.
        /// </summary>
        public decimal Remainder { get; set; }
        public string SubType { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string AutoEndDate { get; set; }
        public string Note { get; set; }
        public string Reference { get; set; }
        public int OwnerId { get; set; }
        public int MaxVisits { get; set; }
        public int MaxVisitsLeft { get; set; }

        public string CreatedOn { get; set; }
        public string LastModifiedOn { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null unless filled.
        /// </summary>
        public List<MemberSubscriptionOptionResult> Options { get; set; }
    }
    public class MemberSubscriptionOptionResult
    {
        public int MemberSubscriptionId { get; set; }
        public int MemberId { get; set; }
        public int OptionId { get; set; }
        public decimal OptionsAmount { get; set; }
    }

    /// <summary>
    /// Number of visits counted for a single owner.
    /// </summary>
    public class CountVisitsResult
    {
        public int Count { get; set; }
        public int OwnerId { get; set; }
    }
}
