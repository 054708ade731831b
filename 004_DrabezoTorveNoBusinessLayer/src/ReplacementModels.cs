using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>One row of a replacement request — the question sent to one employee and their answer.</summary>
    public class ReplacementOffer
    {
        public int Id { get; set; }
        public int RequestId { get; set; }
        public int EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// Which wave this employee was asked in; compare with the request's Wave.
        /// </summary>
        public int Wave { get; set; }
        public DateTime SentAt { get; set; }
        /// <summary>
        /// No answer yet is whatever the enum's default value is, until RespondedAt is set.
        /// </summary>
        public ReplacementOfferResponse Response { get; set; }
        public DateTime? RespondedAt { get; set; }
    }

    /// <summary>One class whose coach is missing — what the dashboard and the cascade work on.</summary>
    public class ReplacementRequest
    {
        public int Id { get; set; }
        /// <summary>The brand.</summary>
        public int OwnerId { get; set; }
        public int CalendarItemId { get; set; }
        public int OriginalEmployeeId { get; set; }
        public ReplacementTrigger Trigger { get; set; }
        public int? AbsenceId { get; set; }
        public string Reason { get; set; }
        public ReplacementMode Mode { get; set; }
        /// <summary>The class start — end of the cascade window.</summary>
        public DateTime DeadlineAt { get; set; }
        public ReplacementStatus Status { get; set; }
        /// <summary>Who fills the class.</summary>
        public int? NewEmployeeId { get; set; }
        public DateTime? FilledAt { get; set; }
        /// <summary>
        /// Current wave number of the request; each offer records the wave it was sent in.
        /// </summary>
        public int Wave { get; set; }
        /// <summary>Set while the request is still Open.</summary>
        public DateTime? NextWaveAt { get; set; }
        public DateTime? EscalatedAt { get; set; }
        public int CreatedByEmpId { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? ClosedByEmpId { get; set; }
        public DateTime? ClosedOn { get; set; }
        /// <summary>
        /// Meaningful only once ClosedOn is set.
        /// </summary>
        public ReplacementCloseReason CloseReason { get; set; }

        // From the calendar item, for the work lists.
        public string Title { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public int CalendarGroupId { get; set; }
        public int RoomId { get; set; }

        // counts
        public int Asked { get; set; }
        public int Declined { get; set; }
        public int Accepted { get; set; }

        /// <summary>
        /// Escalated still counts as open, so escalated requests stay in the open work lists.
        /// </summary>
        public bool IsOpen => Status == ReplacementStatus.Open || Status == ReplacementStatus.Escalated;

        /// <summary>The offers — one per asked employee.</summary>
        public List<ReplacementOffer> Offers { get; set; } = new List<ReplacementOffer>();
    }

    /// <summary>One answer to the question "who can cover" — everyone in the brand who could take the class, with a reason when they do not.</summary>
    public class ReplacementCandidate
    {
        public int EmployeeId { get; set; }
        public string Name { get; set; }
        public bool Qualified { get; set; }
        /// <summary>Listed under "who can cover this class".</summary>
        public bool ViaCalendar { get; set; }
        /// <summary>
        /// The five flags below together decide Eligible; Taught, Shift, BusyWith and WeekClasses
        /// only rank.
        /// </summary>
        public bool InService { get; set; }
        public bool Free { get; set; }
        /// <summary>A sick report or a holiday that covers the class.</summary>
        public bool Absent { get; set; }
        /// <summary>Can be reached to be asked.</summary>
        public bool Reachable { get; set; }
        /// <summary>Ranking data — how many classes he teaches.</summary>
        public int Taught { get; set; }
        /// <summary>Ranking data — the planned hours that day.</summary>
        public string Shift { get; set; } = string.Empty;
        /// <summary>Ranking data — who or what he is still busy with until then.</summary>
        public string BusyWith { get; set; } = string.Empty;
        /// <summary>Classes he already teaches that week — used to rank, never to exclude.</summary>
        public int WeekClasses { get; set; }

        /// <summary>
        /// Every flag must hold; ViaCalendar and the ranking fields never exclude anyone.
        /// </summary>
        public bool Eligible => Qualified && InService && Free && !Absent && Reachable;
    }

    /// <summary>The dashboard figures.</summary>
    public class ReplacementStats
    {
        public int Requests { get; set; }
        public int Filled { get; set; }
        public int ClassesCancelled { get; set; }
        public int Open { get; set; }
        /// <summary>
        /// Kept apart from ClassesCancelled; only filled and cancelled enter FillRate.
        /// </summary>
        public int Expired { get; set; }
        /// <summary>For the filter tabs.</summary>
        public int Decided { get; set; }
        /// <summary>Filled ÷ (filled + cancelled), in percent.</summary>
        public int FillRate { get; set; }
        /// <summary>Request raised → class filled.</summary>
        public double? AverageMinutesToFill { get; set; }

        /// <summary>Who fills and who turns down, so a coach who keeps declining stands out.</summary>
        public List<(int EmployeeId, string Name, int Asked)> TopCoaches { get; set; } = new List<(int, string, int)>();
        /// <summary>Requests per month, mini grid.</summary>
        public List<(string Month, int Requests, int FillRate)> PerMonth { get; set; } = new List<(string, int, int)>();
    }
}
