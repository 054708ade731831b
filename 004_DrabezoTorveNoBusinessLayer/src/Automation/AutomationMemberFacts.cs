/*
 * A plain data holder for one member's profile, membership, engagement, reservation history and
 * agent-related values, with no logic of its own. Its list properties start as empty lists and
 * AgentOutcome as an empty string, so a fresh instance exposes no null there.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// Per-member data the engine's filter and content resolution read.
    /// </summary>
    public class AutomationMemberFacts
    {
        public int MemberId { get; set; }
        public DateTime? Birthday { get; set; }
        public int? Male { get; set; }
        public string LanguageId { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public DateTime? MemberSince { get; set; }
        public DateTime? LastVisit { get; set; }
        public int VisitsEver { get; set; }
        public decimal Credit { get; set; }
        public int StatusId { get; set; }
        public int RetentionStatusId { get; set; }
        public bool HasMembership { get; set; }
        public int ProductId { get; set; }
        public int ProductGroupId { get; set; }
        public bool AutoRenew { get; set; }
        public int PayMethodId { get; set; }
        public int? VisitsLeft { get; set; }
        public int VisitsLeftTotal { get; set; }
        public bool HasActiveMembership { get; set; }
        public int OwnerId { get; set; }
        /// <summary>
        /// Flag that travels with the engagement values below, which otherwise keep their defaults
        /// of 0, null or an empty list.
        /// </summary>
        public bool EngagementLoaded { get; set; }
        public int StreakCurrent { get; set; }
        public int StreakLongest { get; set; }
        public int Points { get; set; }
        public int ReferralsConverted { get; set; }
        public int? BuddyPassesLeft { get; set; }
        public List<int> BadgeIds { get; set; } = new List<int>();

        // Reservation history.
        public bool ReservationsLoaded { get; set; }
        public int ReservationsEver { get; set; }
        public DateTime? LastReservationStart { get; set; }
        public int NoShowsLast90Days { get; set; }
        public int LateCancelsLast90Days { get; set; }
        public bool HasFutureReservation { get; set; }

        // Customer-agent helpers: activity tags, the last agent outcome and the retention score.
        public List<string> Tags { get; set; } = new List<string>();
        public string AgentOutcome { get; set; } = "";
        public int LastActivityType { get; set; }
        /// <summary>
        /// Starts at -1 rather than 0, so a fresh instance holds -1 until a score is assigned.
        /// </summary>
        public int RetentionScore { get; set; } = -1;
    }
}
