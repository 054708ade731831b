/*
 * Defines the retention reason codes, the per-owner score settings and the view models used to
 * show scores. RetentionReasonCodes maps each code to a label and to a member-facing sentence,
 * each given as a resource key plus an English fallback. RetentionSettings reads the owner's
 * parameters through ConnectedUser.Parameters, falls back to defaults, and normalizes the
 * thresholds on both load and save so that Medium stays below High. The other classes are plain
 * data holders for a member snapshot, score history, team summary and at-risk table. Only
 * RetentionSummary computes values, namely AtRisk and its percentage.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Retention
{
    #region Reason codes

    /// <summary>
    /// Reason codes of the retention signals.
    /// </summary>
    public static class RetentionReasonCodes
    {
        /// <summary>
        /// Codes are plain strings, so matching is exact and case-sensitive. Label, MemberSentence
        /// and IsKnown all compare against these constant values.
        /// </summary>
        public const string NoticeGiven      = "NOTICE_GIVEN";
        public const string Sleeping         = "SLEEPING";
        public const string NoVisitLong      = "NO_VISIT_28D";
        public const string NoVisitShort     = "NO_VISIT_14D";
        public const string VisitDecline     = "VISIT_DECLINE";
        public const string Onboarding       = "ONBOARDING";
        public const string FailedDebit      = "FAILED_DEBIT";
        public const string OpenInvoice      = "OPEN_INVOICE";
        public const string NoReservation    = "NO_RESERVATION";
        public const string NoShows          = "NO_SHOWS";
        public const string Cancellations    = "CANCELLATIONS";

        public const string LowEngagement    = "LOW_ENGAGEMENT";

        public const string ContractEndSoon  = "CONTRACT_END_21D";
        public const string ContractEnd      = "CONTRACT_END_45D";
        public const string FreezeRecent     = "FREEZE_RECENT";
        public const string CoachLeft        = "COACH_LEFT";

        // Label resource key and English fallback text:
        public static (string key, string fallback) Label(string aCode)
        {
            // An unknown code gets an empty resource key and the code itself as fallback text, and
            // a null code gets an empty string. An empty key therefore marks a code this switch
            // does not know.
            switch (aCode)
            {
                case NoticeGiven:     return ("lblRetReasonNotice", "Cancellation notice received");
                case Sleeping:        return ("lblRetReasonSleeping", "No activity in 90 days (Sleeping)");
                case NoVisitLong:     return ("lblRetReasonNoVisitLong", "No visit in 28+ days");
                case NoVisitShort:    return ("lblRetReasonNoVisitShort", "No visit in 14+ days");
                case VisitDecline:    return ("lblRetReasonVisitDecline", "Visit decline vs own average");
                case Onboarding:      return ("lblRetReasonOnboarding", "Onboarding (first 90 days)");
                case FailedDebit:     return ("lblRetReasonFailedDebit", "Failed direct debit");
                case OpenInvoice:     return ("lblRetReasonOpenInvoice", "Open invoice older than 7 days");
                case NoReservation:   return ("lblRetReasonNoReservation", "Stopped booking");
                case NoShows:         return ("lblRetReasonNoShows", "No-show rate above 30%");
                case Cancellations:   return ("lblRetReasonCancellations", "Cancelled 2+ bookings in 14 days");
                case ContractEndSoon: return ("lblRetReasonContractEndSoon", "Contract ends within 21 days");
                case ContractEnd:     return ("lblRetReasonContractEnd", "Contract ends within 45 days");
                case FreezeRecent:    return ("lblRetReasonFreeze", "Frozen or downgraded in last 90 days");
                case CoachLeft:       return ("lblRetReasonCoachLeft", "Regular coach no longer in the calendar");
                case LowEngagement:   return ("lblRetReasonLowEngagement", "No app login, or negative feedback");
                default:              return ("", aCode ?? "");
            }
        }

        /// <summary>
        /// The member-facing sentence for a reason code.
        /// Returns (resource key, English fallback).
        /// </summary>
        public static (string key, string fallback) MemberSentence(string aCode)
        {
            // Several codes share one sentence: the three no-visit codes, the two payment codes,
            // the three booking codes and the three contract codes. Only the no-visit sentence
            // carries a {0} placeholder, and this method leaves it for the caller to format.
            switch (aCode)
            {
                case NoVisitLong:
                case NoVisitShort:
                case Sleeping:           return ("msgRetMemberNoVisit", "We haven't seen you for {0} days");
                case VisitDecline:       return ("msgRetMemberDecline", "You've been coming less often lately");
                case Onboarding:         return ("msgRetMemberOnboarding", "You're just getting started with us");
                case FailedDebit:
                case OpenInvoice:        return ("msgRetMemberPayment", "A payment of your membership didn't go through");
                case NoReservation:
                case NoShows:
                case Cancellations:      return ("msgRetMemberBooking", "You haven't been to a class lately");
                case NoticeGiven:
                case ContractEndSoon:
                case ContractEnd:        return ("msgRetMemberContract", "Your membership ends soon");
                case CoachLeft:          return ("msgRetMemberCoach", "Your regular coach is no longer on the schedule");
                case FreezeRecent:
                // FreezeRecent and LowEngagement return the same generic sentence as an unknown
                // code in the default branch.
                case LowEngagement:      return ("msgRetMemberGeneric", "We'd love to see you again");
                default:                 return ("msgRetMemberGeneric", "We'd love to see you again");
            }
        }

        /// <summary>All known reason codes.</summary>
        public static readonly string[] All = new[]
        {
            NoVisitLong, NoVisitShort, VisitDecline, Onboarding, FailedDebit,
            OpenInvoice, NoReservation, NoShows, Cancellations,
            ContractEndSoon, ContractEnd, FreezeRecent, CoachLeft,
            LowEngagement,
            NoticeGiven, Sleeping
        };

        /// <summary>
        /// Does an exact, case-sensitive lookup in All, which lists all 16 constants. A null code
        /// or a differently cased code returns false.
        /// </summary>
        public static bool IsKnown(string aCode)
        {
            return Array.Exists(All, x => x == aCode);
        }
    }

    #endregion

    #region Settings

    /// <summary>
    /// Per-owner retention score parameters.
    /// </summary>
    public class RetentionSettings
    {
        /// <summary>
        /// Parameter names under which each owner's settings are stored; Load reads all five.
        /// </summary>
        public const string ParamEnabled = "retention_score_enabled";
        public const string ParamSilent = "retention_score_silent";
        public const string ParamMedium = "retention_medium_threshold";
        public const string ParamHigh = "retention_high_threshold";
        public const string ParamScoreNew = "retention_score_new_members";

        /// <summary>
        /// Used when a stored threshold is missing, fails to parse or is rejected by Normalize.
        /// </summary>
        public const int DefaultMedium = 35;
        public const int DefaultHigh = 60;

        public int OwnerId { get; set; }

        public bool Enabled { get; set; }

        public bool Silent { get; set; }

        /// <summary>Calculated when enabled or running silently.</summary>
        public bool Active { get { return Enabled || Silent; } }

        public int MediumThreshold { get; set; } = DefaultMedium;

        public int HighThreshold { get; set; } = DefaultHigh;

        public bool ScoreNewMembers { get; set; } = true;

        /// <summary>
        /// Enabled and Silent are true only for the exact value "1", while ScoreNewMembers is true
        /// for every stored value except "0". A threshold that fails int.TryParse takes its
        /// default, and Normalize then repairs an out-of-range or crossed pair.
        /// </summary>
        public static RetentionSettings Load(ConnectedUser aConnectedUser, int aOwnerId)
        {
            Parameters tParameters = aConnectedUser.Parameters;

            RetentionSettings tSettings = new RetentionSettings();
            tSettings.OwnerId = aOwnerId;
            tSettings.Enabled = tParameters.GetParameterValue(ParamEnabled, aOwnerId, false) == "1";
            tSettings.Silent = tParameters.GetParameterValue(ParamSilent, aOwnerId, false) == "1";
            tSettings.MediumThreshold = int.TryParse(tParameters.GetParameterValue(ParamMedium, aOwnerId, false), out int tMedium) ? tMedium : DefaultMedium;
            tSettings.HighThreshold = int.TryParse(tParameters.GetParameterValue(ParamHigh, aOwnerId, false), out int tHigh) ? tHigh : DefaultHigh;
            tSettings.ScoreNewMembers = tParameters.GetParameterValue(ParamScoreNew, aOwnerId, false) != "0";

            tSettings.Normalize();
            return tSettings;
        }

        /// <summary>Falls back to the defaults for out-of-range or crossed thresholds.</summary>
        public void Normalize()
        {
            // The order matters: Medium is checked first so that High is compared with a valid
            // Medium, and the last check catches a Medium that is valid alone but not below the
            // default High. Example: Medium 70 and High 60 give High 60 again (not above 70), then
            // Medium 35, leaving 35/60. Medium 0 and High 50 give Medium 35 and keep High 50.
            if (MediumThreshold < 1 || MediumThreshold > 99)
                MediumThreshold = DefaultMedium;

            // After this method Medium lies in 1..99, High lies in 2..100, and High is always
            // greater than Medium, because any reset of High to 60 is followed by a reset of a
            // Medium that is not below it.
            if (HighThreshold <= MediumThreshold || HighThreshold > 100)
                HighThreshold = DefaultHigh;

            if (HighThreshold <= MediumThreshold)
                MediumThreshold = DefaultMedium;
        }

        public void Save(ConnectedUser aConnectedUser, string aChangedBy)
        {
            // Normalize runs before writing, so the stored thresholds are values that Load keeps
            // unchanged. Booleans are written as "1" or "0", the values Load tests for.
            Normalize();

            Parameters tParameters = aConnectedUser.Parameters;
            tParameters.Update(Enabled ? "1" : "0", ParamEnabled, aChangedBy, OwnerId);
            tParameters.Update(MediumThreshold.ToString(), ParamMedium, aChangedBy, OwnerId);
            tParameters.Update(HighThreshold.ToString(), ParamHigh, aChangedBy, OwnerId);
            tParameters.Update(ScoreNewMembers ? "1" : "0", ParamScoreNew, aChangedBy, OwnerId);
        }
    }
    #endregion

    #region Calculated view models

    /// <summary>One signal line of a member's score.</summary>
    public class RetentionSignalLine
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string MeasuredText { get; set; }
        public int Points { get; set; }
        public int MaxPoints { get; set; }

        public bool Measured { get; set; } = true;

        public string LinkTarget { get; set; }
    }

    /// <summary>One point of the score history; Score null = no evaluation that day.</summary>
    public class RetentionHistoryPoint
    {
        public DateTime Date { get; set; }
        public int? Score { get; set; }
        public int Status { get; set; }
    }

    /// <summary>When the member reached a status.</summary>
    public class RetentionStatusChange
    {
        public int Status { get; set; }
        public string StatusName { get; set; }
        public DateTime Since { get; set; }
    }

    /// <summary>The member's retention playbook run.</summary>
    public class RetentionJourney
    {
        public int AutomationId { get; set; }
        public string TemplateName { get; set; }
        public int Day { get; set; }
        public bool TaskOpen { get; set; }
    }

    /// <summary>Per-member retention snapshot.</summary>
    public class RetentionMemberScore
    {
        public int MemberId { get; set; }

        public bool Enabled { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
        /// <summary>
        /// Score and CalculatedAt are nullable, so a snapshot can exist before any score has been
        /// calculated.
        /// </summary>
        public int? Score { get; set; }
        public int MediumThreshold { get; set; }
        public int HighThreshold { get; set; }
        public DateTime? CalculatedAt { get; set; }
        public int AvailablePoints { get; set; }
        public int RawPoints { get; set; }
        public int ProtectivePoints { get; set; }
        public string TopReason { get; set; }
        public string TopReasonText { get; set; }
        public bool IsNewMember { get; set; }
        /// <summary>
        /// The list properties start as empty lists rather than null, so callers can add to them or
        /// iterate over them without a null check. Journey has no initializer and stays null until
        /// set.
        /// </summary>
        public List<RetentionSignalLine> Signals { get; set; } = new List<RetentionSignalLine>();
        public List<RetentionSignalLine> Protective { get; set; } = new List<RetentionSignalLine>();
        public List<string> Reasons { get; set; } = new List<string>();
        public List<RetentionHistoryPoint> History { get; set; } = new List<RetentionHistoryPoint>();

        public bool Sleeping { get; set; }

        public List<RetentionStatusChange> StatusChanges { get; set; } = new List<RetentionStatusChange>();

        public bool NoticeGiven { get; set; }
        public DateTime? NoticeEnd { get; set; }

        public RetentionJourney Journey { get; set; }
    }

    /// <summary>One week's status distribution.</summary>
    public class RetentionWeek
    {
        public DateTime WeekStart { get; set; }
        public int Low { get; set; }
        public int Medium { get; set; }
        public int High { get; set; }
        public int Sleeping { get; set; }
    }

    /// <summary>One reason code's share of the currently at-risk members.</summary>
    public class RetentionReasonCount
    {
        public string Code { get; set; }
        public string Text { get; set; }
        public int Count { get; set; }
    }

    /// <summary>Team overview: totals, weekly distribution and top reasons.</summary>
    public class RetentionSummary
    {
        public bool Enabled { get; set; }
        public DateTime? CalculatedAt { get; set; }
        public int ActiveMembers { get; set; }
        public int Low { get; set; }
        public int Medium { get; set; }
        public int High { get; set; }
        public int Sleeping { get; set; }

        /// <summary>Members currently at risk (MEDIUM+HIGH).</summary>
        public int AtRisk { get { return Medium + High; } }

        /// <summary>
        /// The share of active members at risk, rounded to one decimal place in decimal arithmetic;
        /// Math.Round without a mode rounds midpoints to even. Zero active members yields 0 instead
        /// of a division by zero. Example: Medium 12 and High 8 out of 160 active members gives 20
        /// * 100 / 160 = 12.5.
        /// </summary>
        public decimal AtRiskPct
        {
            get { return ActiveMembers == 0 ? 0m : Math.Round(AtRisk * 100m / ActiveMembers, 1); }
        }

        /// <summary>
        /// Nullable, so a missing comparison value stays distinct from a change of zero.
        /// </summary>
        public int? AtRiskDelta { get; set; }

        public int HighInJourney { get; set; }
        public int Saved { get; set; }
        public decimal SavedMonthlyRevenue { get; set; }
        public int OnboardingAtRisk { get; set; }
        public int NewMembers { get; set; }
        public List<RetentionWeek> Distribution { get; set; } = new List<RetentionWeek>();
        public List<RetentionReasonCount> TopReasons { get; set; } = new List<RetentionReasonCount>();
    }

    /// <summary>At-risk members table row.</summary>
    public class RetentionAtRiskRow
    {
        public int MemberId { get; set; }
        public int OwnerId { get; set; }
        public string Name { get; set; }
        public string Initials { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
        /// <summary>
        /// Unlike RetentionMemberScore.Score, this value is not nullable, so every row carries a
        /// number.
        /// </summary>
        public int Score { get; set; }
        public string TopReason { get; set; }
        public string TopReasonText { get; set; }
        public DateTime? LastVisit { get; set; }
        public int? DaysSinceVisit { get; set; }
        public DateTime? ContractEnd { get; set; }
        public string Journey { get; set; }
        public int JourneyDay { get; set; }
    }

    /// <summary>Preview of the threshold bands.</summary>
    public class RetentionThresholdPreview
    {
        public int Medium { get; set; }
        public int High { get; set; }
    }

    #endregion
}
