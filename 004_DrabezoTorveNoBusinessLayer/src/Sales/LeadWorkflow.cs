/*
 * Maps lead step ids onto funnel phases and decides whether a lead is won. It also defines the
 * data objects passed around for the lead work list, result choices and goal widgets. For and
 * Reached read the static step map, and Reached raises the current phase from the step history and
 * a call attempt. IsWon uses a separate set of step ids plus sale result codes. The classes below
 * add only a few derived flags and the conversion percentages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Forms;
using static Drabezo.TorveNo.DataLayer.DLSales;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    #region Sales funnel phases
    /// <summary>
    /// Which funnel phase a lead step belongs to.
    /// </summary>
    public static class LeadPhases
    {
        /// <summary>
        /// Step ids missing here fall back to Contacted in both For and Reached, so a new step id
        /// needs an entry to land in any other phase.
        /// </summary>
        private static readonly Dictionary<int, LeadPhase> mMap = new Dictionary<int, LeadPhase>
        {
            // NEW
            [-1] = LeadPhase.New,
            [1]  = LeadPhase.New,
            [6]  = LeadPhase.New,
            [8]  = LeadPhase.New,
            [9]  = LeadPhase.New,
            [10] = LeadPhase.New,
            [11] = LeadPhase.New,
            [12] = LeadPhase.New,
            [14] = LeadPhase.New,
            [40] = LeadPhase.New,
            [41] = LeadPhase.New,
            [42] = LeadPhase.New,

            // CONTACTED
            [2]  = LeadPhase.Contacted,
            [5]  = LeadPhase.Contacted,
            [7]  = LeadPhase.Contacted,
            [39] = LeadPhase.Contacted,
            [17] = LeadPhase.Contacted,
            [38] = LeadPhase.Contacted,
            [33] = LeadPhase.Contacted,
            [34] = LeadPhase.Contacted,
            [36] = LeadPhase.Contacted,
            [51] = LeadPhase.Contacted,

            // APPOINTMENT
            [13] = LeadPhase.Appointment,
            [15] = LeadPhase.Appointment,
            [31] = LeadPhase.Appointment,
            [32] = LeadPhase.Appointment,

            // AFTER THE VISIT
            [3]  = LeadPhase.AfterVisit,
            [21] = LeadPhase.AfterVisit,
            [24] = LeadPhase.AfterVisit,
            [43] = LeadPhase.AfterVisit,
            [25] = LeadPhase.AfterVisit,
            [26] = LeadPhase.AfterVisit,
            [27] = LeadPhase.AfterVisit,
            [28] = LeadPhase.AfterVisit,
            [29] = LeadPhase.AfterVisit,
            [30] = LeadPhase.AfterVisit,

            // CLOSED
            [18] = LeadPhase.Closed,
            [20] = LeadPhase.Closed,
            [4]  = LeadPhase.Closed,
            [37] = LeadPhase.Closed,
            [44] = LeadPhase.Closed,
            [45] = LeadPhase.Closed,
            [46] = LeadPhase.Closed,
            [47] = LeadPhase.Closed,
            [48] = LeadPhase.Closed,
            [49] = LeadPhase.Closed,
            [50] = LeadPhase.Closed
        };

        /// <summary>
        /// Each id here is also mapped to Closed above, but not every Closed step is in this set:
        /// 18 and 20 close a lead without winning it.
        /// </summary>
        private static readonly HashSet<int> mWonSteps = new HashSet<int>
        {
            4, 37, 44, 45, 46, 47, 48, 49, 50
        };

        /// <summary>A lead with no step yet (and sale_status -1) is NEW.</summary>
        public static LeadPhase For(int? aStepId, int aSaleStatus)
        {
            // Checks run in order: status 2 overrides everything, then status -1 or a missing step
            // gives New, then the map applies. For example, For(13, 0) is Appointment, For(13, -1)
            // is New and For(99, 0) is Contacted.
            if (aSaleStatus == 2) return LeadPhase.Closed;
            if (!aStepId.HasValue || aSaleStatus == -1) return LeadPhase.New;
            return mMap.TryGetValue(aStepId.Value, out LeadPhase lPhase) ? lPhase : LeadPhase.Contacted;
        }

        /// <summary>
        /// The furthest phase the lead has reached, taking its step history into account.
        /// </summary>
        public static LeadPhase Reached(int? aCurrentStepId, int aSaleStatus,
            IEnumerable<int> aHistoryStepIds, bool aCallAttempted)
        {
            LeadPhase lReached = For(aCurrentStepId, aSaleStatus);
            if (lReached == LeadPhase.Closed) return lReached;

            // History is ignored for leads with status -1. Closed history steps are never taken
            // over, so a past closing step does not close an open lead. Phases are compared by
            // their underlying enum values.
            if (aSaleStatus != -1)
            foreach (int lStep in aHistoryStepIds ?? Enumerable.Empty<int>())
            {
                LeadPhase lPhase = mMap.TryGetValue(lStep, out LeadPhase lPhaseOfStep) ? lPhaseOfStep : LeadPhase.Contacted;
                if (lPhase != LeadPhase.Closed && lPhase > lReached) lReached = lPhase;
            }

            // A call attempt alone lifts a lead from New to Contacted; for example, Reached(null,
            // 0, empty, true) gives Contacted.
            if (lReached == LeadPhase.New && aCallAttempted) lReached = LeadPhase.Contacted;
            return lReached;
        }

        /// <summary>A lead is won by a won step or by a won sale result.</summary>
        public static bool IsWon(int? aStepId, int? aSaleResult)
        {
            // && binds tighter than ||, so sale result 6 or 7 makes a lead won even with no step;
            // for example, IsWon(null, 6) is true.
            return aStepId.HasValue && mWonSteps.Contains(aStepId.Value)
                || aSaleResult == 6 || aSaleResult == 7;
        }
    }

    /// <summary>
    /// One lead on the work list, enriched with the funnel phase.
    /// </summary>
    public class LeadWorkItem
    {
        public int SaleId { get; set; }
        public int? EmpId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string Phone { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Source { get; set; } = string.Empty;

        public int SaleStatus { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? LastFinishedDate { get; set; }

        public int? StepId { get; set; }
        public string StepName { get; set; } = string.Empty;
        public LeadPhase Phase { get; set; }
        public bool? Won { get; set; }

        public DateTime? PlannedDate { get; set; }
        public int? PlannedForEmpId { get; set; }
        /// <summary>True when a callback date is set.</summary>
        public bool IsCallback => CallbackDate.HasValue;
        public DateTime? CallbackDate { get; set; }

        public int Attempts { get; set; }
        public int DaysLate { get; set; }
        /// <summary>
        /// Any positive DaysLate counts as late; zero or a negative value does not.
        /// </summary>
        public bool IsLate => DaysLate > 0;
        public bool IsToday { get; set; }
        /// <summary>
        /// Uses the same status -1 that LeadPhases.For maps to New.
        /// </summary>
        public bool IsNew => SaleStatus == -1;
        /// <summary>
        /// Both no employee and employee id 0 count as unassigned.
        /// </summary>
        public bool IsUnassigned => !EmpId.HasValue || EmpId.Value == 0;
        public string PreferredFrom { get; set; } = string.Empty;
    }

    /// <summary>
    /// A labelled result option for a lead.
    /// </summary>
    public class LeadResultOption
    {
        public int ResultId { get; set; }
        public string Label { get; set; } = string.Empty;
        public int? NextStepId { get; set; }
        public string NextStepLabel { get; set; } = string.Empty;
        public LeadResultKind Kind { get; set; }
        public LeadPhase TargetPhase { get; set; }
        public int Duration { get; set; }

        /// <summary>Set when this result cannot be chosen.</summary>
        public bool Disabled { get; set; }
        public string DisabledReason { get; set; } = string.Empty;
    }

    /// <summary>
    /// The result a caller has chosen for a lead.
    /// </summary>
    public class LeadResultRequest
    {
        public int SaleId { get; set; }
        public int ResultId { get; set; }
        public string Note { get; set; } = string.Empty;
        public string Reason { get; set; } = string.Empty;
        public string SubReason { get; set; } = string.Empty;

        public DateTime? PlannedDate { get; set; }
        public int Duration { get; set; }

        public int? PlannedForEmpId { get; set; }
        public int ColorId { get; set; }

        public bool? InviteLead { get; set; }

        public DateTime? CallbackDate { get; set; }
        public TimeSpan? PreferredFrom { get; set; }
    }

    /// <summary>
    /// Goals per widget.
    /// </summary>
    public class LeadGoals
    {
        public int Contacts { get; set; }
        public int Appointments { get; set; }
        public int Visits { get; set; }
        public int Signups { get; set; }

        /// <summary>Conversion goal in percent.</summary>
        public int Conversion { get; set; }
    }

    public class LeadFigures
    {
        public int ContactsToday { get; set; }
        public int ContactsMonth { get; set; }
        public int AppointmentsToday { get; set; }
        public int AppointmentsMonth { get; set; }
        public int VisitsMonth { get; set; }
        public int VisitsToday { get; set; }
        public int SignupsMonth { get; set; }
        public int SignupsToday { get; set; }

        /// <summary>Percent of visits that became signups, 0 when there were no visits.</summary>
        public int ConversionMonth => VisitsMonth == 0 ? 0 : (int)Math.Round(100.0 * SignupsMonth / VisitsMonth);
        /// <summary>
        /// Math.Round defaults to banker's rounding: 3 signups of 7 visits give 42.86 and round to
        /// 43, while 1 of 8 gives 12.5 and rounds to 12.
        /// </summary>
        public int ConversionToday => VisitsToday == 0 ? 0 : (int)Math.Round(100.0 * SignupsToday / VisitsToday);

        /// <summary>
        /// Starts as an empty LeadGoals, so reading goals before any are set gives zeros rather
        /// than null.
        /// </summary>
        public LeadGoals Goals { get; set; } = new LeadGoals();
    }
    #endregion
}
