namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Overall KPIs over all reactivation agent threads in a date range (by thread start).
    /// Money is reported as cost per appointment rather than a percentage.
    /// </summary>
    public class AgentStats
    {
        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public int Conversations { get; set; }

        /// <summary>
        /// WhatsApp and Sms split Conversations by the channel each thread used.
        /// </summary>
        public int WhatsApp { get; set; }

        public int Sms { get; set; }

        /// <summary>Conversations where the member answered at least once.</summary>
        public int Replied { get; set; }

        public int Open { get; set; }

        /// <summary>
        /// Rows holds the per-thread details behind these totals for the same From/To range of
        /// thread start dates.
        /// </summary>
        public int Appointments { get; set; }

        public int Leads { get; set; }

        /// <summary>Appointments among members who had been inactive before ("came back to life").</summary>
        public int Reactivated { get; set; }

        /// <summary>Quick-reply "no thanks"; counts as a reply, so it is excluded from NoReply.</summary>
        public int Declined { get; set; }

        /// <summary>
        /// Conversations without any member answer; declines count as replies and are not included.
        /// </summary>
        public int NoReply { get; set; }

        public int OptedOut { get; set; }

        public int HandedOver { get; set; }

        public int Errors { get; set; }

        /// <summary>Sum of the AI component (reply drafting).</summary>
        public decimal CostUsd { get; set; }

        public List<AgentThreadOverview> Rows { get; set; } = new List<AgentThreadOverview>();
    }

    /// <summary>
    /// A lightweight member row for the "send a test" member picker.
    /// </summary>
    public class AgentTestCandidate
    {
        public int MemberId { get; set; }

        public string Name { get; set; } = "";

        public string Mobile { get; set; } = "";

        public DateTime? LastVisit { get; set; }

        public bool Newsletter { get; set; }
    }
}
