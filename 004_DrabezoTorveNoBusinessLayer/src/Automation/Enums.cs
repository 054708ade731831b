namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// Values are grouped by hundreds per category, for example 100s member lifecycle, 300s finance
    /// and 600s booking; a new trigger takes a free number in its own block.
    /// </summary>
    public enum AutomationTriggerType
    {
        None = 0,

        // Member-lifecycle
        NewMemberRegistered = 100,     // CRMMembers INSERT
        NewLeadCreated = 101,          // CRMPersons INSERT
        TrialStarted = 102,            // Trial subscription starts
        TrialEnding = 103,             // Trial subscription ends soon, no renewal
        LeadClosedNoSignup = 104,      // CRMPersons.CloseDate filled in
        /// <summary>
        /// Fires a set number of days before a lead's appointment.
        /// </summary>
        LeadAppointmentBeforeStart = 105, // Appointment of a lead, N days before start
        AgeReached = 106,

        // Visit
        NoCheckInXDays = 200,          // No check-in within Days
        FirstCheckIn = 201,            // First-ever membership visit
        CheckInMilestone = 202,        // Cumulative check-in count hits Threshold
        Birthday = 203,
        MembershipExpiring = 204,      // Membership lapses in Days, no continuation
        MembershipCancelled = 205,
        RetentionStatusReached = 206,
        FormerMember = 207,
        MembershipPurchased = 208,
        NoFirstCheckIn = 209,          // Days after enrolment, still no visit
        VisitsLeftLow = 210,           // Visits left on the card within LowerLimit..UpperLimit
        RetentionStatusChanged = 211,  // Retention status changes (any direction; FromStatus/ToStatus)
        /// <summary>
        /// Number 212 sits directly after RetentionStatusChanged (211) in the visit block.
        /// </summary>
        RetentionBackToLow = 212,

        // Finance
        PaymentFailed = 300,
        InvoiceOverdue = 301,
        InvoicePaid = 302,             // Invoice fully paid
        /// <summary>
        /// Finance triggers use the 300 block.
        /// </summary>
        DirectDebitRejected = 303,

        // CX
        NpsSubmitted = 400,            // CRMNPS INSERT
        ManualEnrollment = 401,
        TagAdded = 402,
        FormSubmitted = 403,
        LeadFormSubmitted = 404,
        HealthFormExpired = 405,       // Health-consent form past expiry
        SurveyAnswerReceived = 406,
        ContactXMinutesLow = 407,
        ContactNoProgress = 408,

        // Gamification — streak events
        StreakPeriodMet = 500,
        StreakMilestone = 501,
        StreakAtRisk = 502,            // visit period passed without qualifying visit
        StreakBroken = 503,
        StreakSaved = 504,
        BadgeEarned = 505,
        PointsThresholdReached = 506,  // total points crossing @Threshold
        /// <summary>
        /// The gamification block skips 507..509, so referral triggers begin at 510.
        /// </summary>
        ReferralConverted = 510,
        BuddyPassCreated = 511,
        BuddyVisited = 512,
        WorkoutThresholdReached = 513,
        MilestoneReached = 514,
        BenefitAvailable = 515,

        // Booking
        ReservationMade        = 600,
        ReservationCancelledByMember = 601,
        ReservationNoShow      = 602,
        ReservationAttended    = 603,
        FirstReservation       = 604,
        ReservationBeforeStart = 605,
        ReservationAfterEnd    = 606,
        WaitlistJoined             = 607,
        WaitlistPromoted           = 608,
        WaitlistExpired            = 609,
        ReservationMilestone       = 610,
        NoShowsWithinDays          = 611,
        LateCancelsWithinDays      = 612,
        NoReservationXDays         = 613,
        NoFutureReservation        = 614,
        ActivityCancelledByClub    = 615,
        ReservationMoved           = 616,
        ReservationCappedUse       = 617,
        ReservationCappedLastUse   = 618,
        LastMinuteBookingsWithinDays = 619,
        BookingCreated             = 620,
        LastBookingDaysAgo         = 621,
    }

    /// <summary>
    /// Plain int constants, with None at 0 for an automation outside any journey group.
    /// </summary>
    public static class AutomationJourneyGroup
    // Journey group of an automation (onboarding|retention|renewal), used for the counters
    // and the per-card pill in the Automations library.
    {
        public const int None       = 0;
        public const int Onboarding = 1;
        public const int Retention  = 2;
        public const int Renewal    = 3;
    }

    public enum AutomationRunStatus
    {
        /// <summary>
        /// InProgress is 0, so a new run is InProgress by default.
        /// </summary>
        InProgress  = 0,
        Completed   = 1,
        ExitedEarly = 2,
        Failed      = 3,
        Skipped     = 4,
    }

    // CMAutomationsRunSteps.Status — the result of the scheduler's attempt to advance a run into a given step.
    public enum AutomationRunStepStatus
    {
        /// <summary>
        /// Done is 0, so a step result that is never set reads as Done.
        /// </summary>
        Done    = 0,
        Sent    = 1,
        Failed  = 2,
        Skipped = 3,
        Waiting = 4,
    }

    public enum AutomationStatus
    {
        /// <summary>
        /// Draft is 0, so a new automation starts as Draft.
        /// </summary>
        Draft       = 0,
        Active      = 1,
        Paused      = 2,
        AutoPaused  = 3,
    }

    public static class AutomationVisitsScope
    {
        public const string Card  = "card";
        public const string Total = "total";
    }

    /// <summary>
    /// Fill-a-class Boost — the Boost step's channel. None means no boost.
    /// Mirrors the DB CHECK constraint on CMAutomations.FillBoostChannel — any value added here needs the constraint
    /// updated alongside, or the save fails.
    /// </summary>
    public enum FillBoostChannel : byte
    {
        /// <summary>
        /// A value stored outside the DB check constraint makes the save fail.
        /// </summary>
        None  = 0,
        Push  = 1,
        Email = 2,
        Sms   = 3,
    }

    /// <summary>
    /// All is 0 and therefore the default; it is not a channel of its own.
    /// </summary>
    public enum AgentChannel
    {
        All = 0,
        Sms = 1,
        WhatsApp = 2,
    }

    public enum AgentThreadStatus
    {
        /// <summary>
        /// Open is 0, so a new thread is Open by default.
        /// </summary>
        Open = 0,
        HandedOver = 1,
        Closed = 2,
    }

    public enum AgentMessageFrom
    {
        Member = 0,
        Agent = 1,
        Club = 2,
    }

    public enum AgentOutcome
    {
        /// <summary>
        /// None is 0 and means no outcome has been recorded yet.
        /// </summary>
        None = 0,
        Appointment = 1,
        Declined = 2,
        NoReply = 3,
        OptedOut = 4,
        Reactivated = 5,
        HandedOver = 6,
        Error = 7,
    }
}
