/*
 * Defines plain data shapes: one set of membership search criteria and four row types holding
 * cohort, mix, visit and club-usage figures. Each row type is keyed by SubId and an owner id. None
 * of them has behaviour, since every property is a plain get/set auto-property.
 */
using System;
using System.Collections.Generic;
namespace Drabezo.TorveNo.BusinessLayer
{
    public class MembershipListSearch
    {
        public int? MemberId { get; set; }
        public string MembershipSearch { get; set; }
        /// <summary>
        /// Both id lists start empty rather than null, so callers can add to them straight away.
        /// </summary>
        public List<int> OwnerIds { get; set; } = new List<int>();
        public List<int> SubIds { get; set; } = new List<int>();
        public SubType? Kind { get; set; }
        /// <summary>
        /// Start and end dates each take an optional from/to pair of bounds, while ActiveOn is a
        /// separate single date.
        /// </summary>
        public DateTime? StartedFrom { get; set; }
        public DateTime? StartedTo { get; set; }
        public DateTime? EndedFrom { get; set; }
        public DateTime? EndedTo { get; set; }
        public DateTime? ActiveOn { get; set; }
    }

    public class MembershipCohortRow
    {
        public DateTime Cohort { get; set; }
        public int SubId { get; set; }
        public int OwnerId { get; set; }
        public int Joiners { get; set; }
        /// <summary>
        /// Known and Active counts come in pairs with the suffixes 1, 3, 6 and 12, and SameType12
        /// only has a 12 variant.
        /// </summary>
        public int Known1 { get; set; }
        public int Active1 { get; set; }
        public int Known3 { get; set; }
        public int Active3 { get; set; }
        public int Known6 { get; set; }
        public int Active6 { get; set; }
        public int Known12 { get; set; }
        public int Active12 { get; set; }
        public int SameType12 { get; set; }
    }

    public class MembershipMixRow
    {
        public int DayIndex { get; set; }
        public int SubId { get; set; }
        public int OwnerId { get; set; }
        public int Members { get; set; }
    }

    public class MembershipVisitRow
    {
        public int SubId { get; set; }
        public int OwnerId { get; set; }
        public int Members { get; set; }
        public int MemberDays { get; set; }
        public int Visits { get; set; }
        public int MembersWithoutVisit { get; set; }
    }

    public class MembershipClubUsageRow
    {
        public int SubId { get; set; }
        public int CheckInOwnerId { get; set; }
        public int Visits { get; set; }
        public int Members { get; set; }
    }
}
