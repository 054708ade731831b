using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{

    /// <summary>
    /// Marks whether a line is a single revenue item or a total row.
    /// </summary>
    public enum LineType
    {
        revenueitem,
        total
    }
    /// <summary>
    /// Values are stored in a tinyint column, so every member must stay within 0..255 and existing
    /// numbers must keep their meaning.
    /// </summary>
    public enum ShortLinkChannel
    // Which kind of recipient channel the link was delivered over. 
    // Stored as tinyint on ShortLink.Channel for cheap filtering during stats queries.
    {
        Unknown = 0,
        Sms = 1,
        Email = 2,
        Push = 3,
        WhatsApp = 4,
    }

    /// <summary>
    /// Unknown is 0, so a default or uninitialised value reads as Unknown rather than as a real
    /// recipient.
    /// </summary>
    public enum ShortLinkSubject
    // Who the link was minted for.
    {
        Unknown = 0,
        Member = 1,
        Lead = 2,
        Employee = 3,
    }

    /// <summary>
    /// Numbering starts at 1, so a default value of 0 matches no phase.
    /// </summary>
    public enum TrialProvisionPhase
    // Phases of the long-running trial club provisioning operation. 
    // A phase is the coarsest unit that lets the status endpoint report meaningful progress.
    {
        Creating = 1,     // trial DB physically being created
        Waiting = 2,      // waiting for the new database
        Configuring = 3,  // reconfiguring the new database
        Ready = 4,
        Failed = 5,
    }
    /// <summary>
    /// Records which front end or flow produced a log entry; the explicit numbers keep older
    /// entries readable.
    /// </summary>
    public enum LogType
    {
        Undefined = -1,
        Manual = 0,
        Mobile = 1,
        Email = 2,
        ClientDisplay = 3,
        Web = 4,
        WaitingList = 5,
        App = 6,
        Registration = 7,
        ReservationWizard = 8,
    }

    /// <summary>
    /// Values are fixed by hand and some numbers are skipped, so a new view needs an unused number
    /// rather than the next one in the list.
    /// </summary>
    public enum ViewType
    {
        NoLayout = 0,                 // No layout in database
        MemberSearch = 1,
        MemberMaintainSub = 2,
        SearchSubscription = 3,
        PosSearch = 4,
        MemberCheckIn = 5,
        SearchCalendar = 6,
        SearchMemberReservation = 8,
        MemberMaintainSubPayment = 9,

        SearchSales = 10,             // Detailed Sales List
        CalendarItem = 11,            // CalendarItem
        Invoices = 12,                // Invoice maintainance
        HistoryLogging = 13,          // History logging of a member
        SearchEmployee = 14,          // Employee search
        InvoiceLines = 15,            // all invoice lines for an given invoice

        SearchCoupons = 16,           // Coupon search

        // Used in WebPlatform

        MemberSearchWeb = 20,
        MemberCheckInWeb = 21,
        SearchSubscriptionWeb = 22,
        SearchSalesWeb = 23,
        SearchReservationWeb = 24,
        SearchCalendarWeb = 25,
        SearchInvoiceWeb = 26,
        CalendarItemReservationsWeb = 27,
        SearchLeadWeb = 28,
        SearchOrders = 29,
        CalendarItemCancelReservationsWeb = 30,
        MaintainSubscriptions = 31,   // Which subscriptions are available for sale in the Web
        SearchBill = 32,               // Min invoice type for Pos maintenance
        SearchBillItems = 33,          // All lookup for Bill items 
        CheckInDesk = 34,              // Checkin Desk
        SelectCalendarItem = 35,          // Select for Scheduler Input request
    }

    /// <summary>
    /// HTTP verbs this code distinguishes; the other verbs have no member.
    /// </summary>
    public enum RequestTypeDT { GET, POST, DELETE };

    /// <summary>
    /// Since UniqueID embeds the kind name, renaming a member changes the IDs the feed hands out.
    /// </summary>
    public enum PlannerFeedKind
    // Kinds of items the Central Dashboard "Klaar voor u" feed can return. Each kind maps
    // to its source table + per-kind query; new kinds are added so the existing ones stay
    // unchanged. UniqueID is always formatted as "<Kind>-<SourceId>".
    {
        Activity = 0,
        Mirror = 1,
        SaleStep = 2,
        SalesCalendarItem = 3,
        SalesMirror = 4,
        // Kinds the desktop's planners draw apart: an employee's leave, a bookable slot and a free slot.
        Leave = 5,
        VSCSpot = 6,
        Vacant = 7,
    }

    /// <summary>
    /// Since the kind is held in a VARCHAR(30) column, member names must stay within 30 characters.
    /// </summary>
    public enum NeedsCoverItemType
    // Polymorphic kind for CMNeedsHandling rows. We discriminate at the application layer
    // (a single VARCHAR(30) column in CMNeedsHandling.Type) rather than via a child table
    // per kind because "needs hours coverage" is fundamentally a cross-cutting concern -- 
    // it has to surface in one unified board across all four sources, has to count toward 
    // the same hours/colour computation, and child-table-per-kind adds coordination cost on 
    // every read/write for what is, in the end, one column of identifying data.
    {
        GeneralTask = 0,           // loose CMTasks
        LeadStep = 1,              // CMSaleSteps row in a sale (DateTodo)
        CalendarItem = 2,          // CRMCalendar row owned by a CMActivity
        SalesCalendarItem = 3,     // CRMCalendar row owned by a CMSale
    }

    /// <summary>
    /// None is -1, so default(TimeUnit) is Days (0), not None.
    /// </summary>
    public enum TimeUnit
    {
        None = -1,
        Days = 0,
        Weeks = 1,
        Months = 2,
        Years = 3,
        Hours = 4,
    }

    /// <summary>
    /// Setting values are stored as strings, for example "0" or "1", not as typed values.
    /// </summary>
    public enum MemberSettingsType
    {
        CheckoutLock = 1,      // "0"=Unlocked, "1"=Locked (Tablet, Scanner)
        UnitouchCustRef = 2,
        MilonLink = 3,         // "1"=Locked, otherwise "0"=Unlocked (Milon V1)
        MilonUnlinked = 4,     // Timestamp at which Milon is in sync with our Member Data
    }

    /// <summary>
    /// Default is 0, so an invoice with no status set keeps getting reminders.
    /// </summary>
    public enum InvoiceReminderStatus
    {
        Default = 0,
        Stopped = 1,
    }

    /// <summary>
    /// Default is 0, so reminders stay on unless NoReminders is set explicitly.
    /// </summary>
    public enum MemberReminderStatus
    {
        Default = 0,
        NoReminders = 1,
    }

    /// <summary>
    /// Records where a reservation delete came from; Desktop is 0 and is therefore the default.
    /// </summary>
    public enum ReservationDeleteSource
    {
        Desktop = 0,
        WebPlatform = 1,
        App = 2,
        Api = 3,
        Automatic = 4,
    }

    public enum InviteStatusTypes
    {
        None = 0,
        Invited = 1,
        LoggedIn = 2,
    }

    /// <summary>
    /// Numbering starts at 1, so a default value of 0 matches no way of booking.
    /// </summary>
    public enum ReservationByEmployeeType
    {
        UseGivenSubscription = 1,
        UseClubBalance = 2,
        AddAsUnpaid = 3,
        ManualFreeEntry = 4,
    }

    /// <summary>
    /// These numbers must not change, as the comments on each member insist; 0 means no reservation
    /// is possible.
    /// </summary>
    public enum ReservationType
    {
        NotPossible = 0,      // PLEASE NO SPERNING OF THIS NUMBER
        UseSubscription = 1,  // PLEASE NO SPERNING OF THIS NUMBER, web     Add Reservation
        UseTurncard = 2,      // PLEASE NO SPERNING OF THIS NUMBER, desk   Take by Coupon
        UseCreditscard = 3,   // PLEASE NO SPERNING OF THIS NUMBER, desk   Checkin
        UseClubBalance = 4,      // PLEASE NO SPERNING OF THIS NUMBER, WP     Pay by club balance 
        UsePPU = 5,           // PLEASE NO SPERNING OF THIS NUMBER, web    Add Reservation
        ManualFreeEntry = 6,  // PLEASE NO SPERNING OF THIS NUMBER
        NoMembershipNeeded = 7,  // PLEASE NO SPERNING OF THIS NUMBER, desk   Add Reservation 
    }

    /// <summary>
    /// Implicit numbering, so None is 0 and reordering the members changes their values.
    /// </summary>
    public enum MaxCheckInType
    {
        None,
        CheckinNegative2ndTime,
        UniqueCheckin
    }

    public enum PopupType
    {
        None = 0,
        ListOfValues = 1,
        FreeText = 2,
        FreeTextMandatory = 3,
    }

    public enum ReceptionType
    {
        NoReception = 0,
        ShowReception = 1,
    }

    public enum SortMode
    {
        Disabled = 0,
        PriceAscending = 1,
        PriceDescending = 2,
    }

    public enum WizardPayOptions
    {
        Online = 0,
        OnlineAndOffline = 1,
        Offline = 2,
    }

    /// <summary>
    /// Numbering starts at 1, so 0 matches no refund rule.
    /// </summary>
    public enum ReservationCancelRefundType
    // Decides whether a cancelled reservation may refund its turncard visit or 
    // credit to the member.
    //    Automatic    - use library default
    //    AlwaysRefund - visit returned
    //    NeverRefund  - visit discarded
    {
        Automatic = 1,
        AlwaysRefund = 2,
        NeverRefund = 3,
    }

    public enum QRCalendarType
    {
        Disabled = 0,
        ReservationQR = 1,
        CheckInQR = 2,
    }

    public enum RepeatReservationProblem
    {
        NoAccess = 1,
        NoMembership = 2,
        NoVisitsLeft = 3,
    }

    /// <summary>
    /// The values are 1, 2 and 4 with no 3, so a new job type must pick an unused number.
    /// </summary>
    public enum PayJobType
    {
        MolliePayment = 1,
        SddFileMail = 2,
        MollieCard = 4,
    }

    /// <summary>
    /// Says which database holds the row itself, while MirrorSourceType says what SourceId points
    /// to.
    /// </summary>
    public enum MirrorHostType
    {
        Planner = 0,   // this row's storage lives on the planner database
        Sales = 1,     // this row's storage lives on the sales database
    }

    public enum MirrorSourceType
    {
        Planner = 0,   // SourceId is a CMActivity
        Sales = 1,     // SourceId is a CMSaleStep
    }

    /// <summary>
    /// Backed by byte, so stored values are limited to 0..255; 9 is kept apart from 1..5 for the
    /// catch-all Other.
    /// </summary>
    public enum MemberRelationType : byte
    // Curated taxonomy for the member relation type. Consumers still tolerate
    // legacy or unrecognised values via Enum.TryParse + a safe default.
    {
        Child = 1,      // X is a child of Y (Y is the guardian/parent)
        Parent = 2,     // X is a guardian/parent of Y
        Partner = 3,    // partnership recorded from one side
        Employee = 4,   // X is an employee or delegate of the organisation Y
        Company = 5,    // X (a company/legal-entity member) represents Y
        Other = 9,      // catch-all when nothing above fits
    }

    public enum ReportType
    {
        Report = 1,
        Invoice = 2,
        VirtualFitness = 3,
    }

    /// <summary>
    /// Picks the input control used to show a member field.
    /// </summary>
    public enum MemberFieldLayout
    {
        Text = 0,
        Combobox = 1,
        CheckBox = 2,
        Datebox = 3,
        List = 4,
        MultiSelect = 5,
        Number = 6,
        Html = 7,
        FileUpload = 8,
        Email = 9,
        Password = 10,
        IBAN = 11,
        Mobile = 12,
    }

    public enum LoggingMode
    {
        Disabled = 0,
        Normal = 1,
        Full = 2,
    }

    public enum SchemeLayoutType
    {
        Full = 1,
        Compact = 2,
    }

    public enum MemberMessageChannel
    {
        Email = 1,
        Sms = 2,
        WhatsApp = 3,
        Push = 4,
    }

    /// <summary>
    /// Backed by byte to match the DocumentType column; Other is 0, so the default value is Other.
    /// </summary>
    public enum MemberDocumentType : byte
    // Stored in MemberDocuments.DocumentType.
    {
        Other = 0,
        Contract = 1,      // contract, signed contract copy
        Medical = 2,       // medical certificate, sick note
        Identity = 3,      // passport, ID card, licence
    }

    /// <summary>
    /// Success is 0 and Error is -1; other codes fall in numbered ranges by area, and callers
    /// compare against these numbers.
    /// </summary>
    public enum ReturnCodes
    {
        Error = -1,
        Success = 0,                          // 0 
        // Callers also name success Ok, OK or NoError.
        Ok = Success,
        OK = Success,
        NoError = Success,
        NoAccessEmployee = 1,
        Yes = 2,
        No = 3,
        Warning = 4,

        MemberNotFound = 100,
        UIDNotFound = 101,
        CalenderItemNotFound = 102,
        IdToLong = 103,
        MaxPlacesReached = 104,
        CannotBookCalItemCancelled = 105,
        OutboxItemNotFound = 106,
        MobileNbrNotFound = 107,
        EmployeeNotFound = 108,
        MemberSubscriptionNotFound = 109,
        NotEnoughVisitsLeftForReservations = 110,
        CalendarGroupNotFound = 111,
        PosPointNotFound = 112,
        PosItemNotFound = 113,
        DBOwnerNotFound = 114,
        PosTableNotFound = 115,
        MaxReservationsReachedForMember = 116,
        ReservationsBlockedForMember = 117,
        PayIdNotFound = 118,
        SubIdNotFound = 119,
        NotEnoughCreditForReservations = 120,
        SubscriptionNotActive = 121,
        RevenueGroupNotFound = 122,
        TransactionNotFound = 123,

        /// <summary>
        /// Suspension codes sit in the 500 range, apart from the 100-series lookup codes around
        /// them.
        /// </summary>
        SubscriptionNoEndDate = 507,
        SuspensionToShort = 508,
        SuspensionToLong = 509,
        SuspensionAlreadyActive = 510,
        SuspensionQuantityLimitReached = 511,
        SuspensionNotAllowedOnFreeLine = 512,
        StatusNotFound = 513,
        SuspensionFromToday = 514,

        RoomNotFound = 123,
        InvoiceNotFound = 124,
        ActivityNotFound = 125,
        ActivityGroupNotFound = 126,
        EquipmentNotFound = 127,
        CheckInPointNotFound = 128,
        MaxPlacesReachedInPeriod = 129,
        AlreadyBookingAtSametime = 130,
        NotEnoughPointsForReservations = 131,
        AllReadyBooked = 132,
        AllReadyAddedWaitingList = 133,
        FacebookIdNotFound = 134,
        AllReadyEnded = 135,
        PopupValueNotAvailable = 136,
        BillIdNotFound = 140,
        BillItemIdNotFound = 141,
        BarcodeInUse = 142,

        MinimumAgeNotReached = 149,
        MaximumAgeReached = 150,
        ReservationMaxDaysUpfront = 151,
        SubscriptionSingleUse = 152,
        MaxActiveSubscriptionCountReached = 153,

        PosRoomNotFound = 160,
        SentItemNotFound = 161,
        OptionIdNotFound = 162,
        TagIdNotFound = 163,
        CategoryNotFound = 164,
        CategoryOwnParent = 165,
        CategoryParentGone = 166,
        CategoryMaxTwoLevels = 167,
        NotEnoughCreditsLeftForReservations = 170,
        StopPeriodeNotPossibleReservation = 171,
        InvoiceRelationNotFound = 172,
        OpenRemainderCannotMakeReservation = 173,
        CannotBookPrivateItem = 174,
        CannotBookActivityLeads = 175,
        CostMissingCannotMakeReservation = 175,

        EmployeeScheduleItemNotFound = 200,
        MaxReservationsTotalReachedForMember = 201,
        CannotBookMaxTimeUpfront = 202,
        ReservationNotFound = 203,
        NoAccessViaProgram = 204,
        MemberTestNotFound = 205,
        WaitListItemNotFound = 206,
        EmailTemplateNotFound = 207,

        EmailFileNotFound = 511,

        CannotBookMinTimeUpfront = 208,
        ActionNotFound = 209,
        SaleNotFound = 210,
        SaleStepNotFound = 211,
        JobNotFound = 212,
        NoAccessViaCalendarGroupSub = 213,
        BankBatchNotFound = 214,
        StepNotFound = 215,
        InfofieldNotFound = 216,
        PopupValueNotFound = 217,

        CustomCheckError = 299,

        ExerciseNotFound = 300,
        GroupNotFound = 301,
        MaterialNotFound = 302,
        MuscleNotFound = 303,
        SchemeNotFound = 304,
        MemberSchemeNotFound = 305,
        ExercisePictureNotFound = 306,

        DescriptionMandatory = 400,
        SystemTemplateProtected = 401,
        MemberBlocked = 402,
        MemberAttachmentNotFound = 403,
        MemberSubscriptionNotFoundByRef = 404,
        InboxItemNotFound = 405,
        CheckInIdNotFound = 406,
        MemberViaEmailNotFound = 407,
        MemberContractNotFound = 408,
        BalanceNotFound = 409,
        CalendarOffline = 410,
        MoneyItemNotFound = 411,
        SuspensionNotFound = 412,

        OrderNotFound = 520,
        CouponNotFound = 521,
        VoucherNotFound = 570,
        VoucherNumberNotAvailable = 571,

        /// <summary>
        /// Codes from 1000 up cover session and usage states rather than missing records.
        /// </summary>
        ObjectInUse = 1000,
        ClubNotSelected = 1001,
        EmployeeNotSelected = 1002,
        // The club's licence has expired; the desktop shows the exception's own message for it.
        LicenseExpired = 1003,

        TokenNotFound = 601,
        FeedNotFound = 602,
        QrIdNotFound = 603,
        QrStringNotFound = 604,
        CodaboxNotFound = 605,
        ImageNotFound = 606,

        FoodItemNotFound = 700,
        FoodPlanNotFound = 701,
        FoodPlanItemNotFound = 702,
        AlreadyValidated = 703,
        InvalidMobileNumber = 704,
        InvalidEmailAddress = 705,
        NotificationNotFound = 706,
        CannotBeCancelled = 707,
        MemberCreditNotFound = 708,
        eGymNoSubscriptionFound = 709,
        MemberSchemeDayNotFound = 710,
        SchemeDayNotFound = 711,

        ClubClosedHoliday = 730,
        ClubClosedNotInOpeningsHours = 731,
        ClubClosedNotToday = 732,

        SuspendUpdateNotPossible = 733,
        SuspendTypeNotFound = 734,

        CompanyProfileNotFound = 740,
        OwnerMandatory = 750,
        JobTypeNotFound = 751,
        OrderStatusReadOnly = 752,

        InvoiceTypeLockedByPeppol = 753,
        InvoiceLockedByBill = 754,
        PosLineInvoiced = 755,
        BillInvoiced = 756,
        InvoiceLinesLockedByPeppol = 757,

        PosSaleFiscallyLocked = 758,

        WidgetNotFound = 760,
        EmployeeAlreadyPlanned = 761,
    }

    /// <summary>
    /// Implicit numbering: All is 0, so a default value asks for every state.
    /// </summary>
    public enum OrderState
    {
        All,
        Paid,
        Open,
        Failed,
    }

    /// <summary>
    /// The numbers are explicit, so the mode that combines sales, credit and cash comes after
    /// Tables as 4.
    /// </summary>
    public enum SearchPosMode
    {
        SalesAndCredit = 0,
        Sales = 1,
        CashInOut = 2,
        Tables = 3,
        SalesAndCreditAndCashInOut = 4,
    }

    /// <summary>
    /// Values start at 1 and give the sections of the member detail page.
    /// </summary>
    public enum MemberCardsSettingsEnum
    // Sections shown on the Member detail page.
    {
        GeneralInfo = 1,
        AdditionalInfo = 2,
        FinancialInfo = 3,
        CompanyInfo = 4,
        Note = 5
    }
    /// <summary>
    /// Accepted is 0, so the default value reads as success.
    /// </summary>
    public enum LoginLinkStatus
    {
        Accepted = 0,
        ClubNotFound = 1,
        ClubAmbiguous = 2,
        NotConfigured = 3,
        Failed = 4,
    }

    /// <summary>
    /// Each value names the source of a points entry; the explicit numbers keep existing entries
    /// meaningful.
    /// </summary>
    public enum PointsType
    {
        PointsManualyAdded = 0,
        PointsViaSubscription = 1,
        PointsViaPOSItem = 2,
        PointsViaCheckin = 3,
        PointsViaReservation = 4,
        PointsViaStreak = 5,
        PointsViaBadge = 6,
        PointsViaReferral = 7,
        PointsViaBuddy = 8,
        PointsViaBirthday = 9,
        PointsViaAutomation = 10,
    }

    public enum TagType
    {
        None = 0,
        Popular = 1,
        MostChoosen = 2,
        NearlySoldOut = 3,
    }

    public enum MessageType
    {
        Information = 1,
        Warning = 2,
        Error = 3,
        Confirm = 4,
        Success = 5,
        Critical = 6,
    }

    public enum IdType
    {
        Barcode = 0,
        Email = 1,
        Mobile = 2,
        Id = 3,
        FacebookId = 4,
    }

    /// <summary>
    /// The numbers are fixed, so a new status is added at the end rather than inserted.
    /// </summary>
    public enum InvoiceSystemStatus
    {
        Concept = 0,
        Sent = 1,
        PartlyPaid = 2,
        Paid = 3,
        Overdue = 4,
        Credited = 5,
        ToRefund = 6,
        Refunded = 7,
    }

    /// <summary>
    /// Quote, Proforma and Other are negative, so default(InvoiceType) is Invoice (0) and every
    /// non-invoice document is below zero.
    /// </summary>
    public enum InvoiceType
    {
        Other = -3,
        Quote = -2,
        Proforma = -1,
        Invoice = 0,
        CreditNote = 1,
        SelfBilling = 2,
    }

    /// <summary>
    /// A coarser, two-step phase next to InvoiceSystemStatus.
    /// </summary>
    public enum InvoiceWorkPhase
    {
        Concept = 0,
        Sent = 1,
    }

    public enum MemberImportLogKind
    {
        Info = 0,
        Error = 1,
        NewSubscriptionType = 2,
        Subscription = 3,
    }

    public enum MemberTimelineCategory
    {
        Created = 0,
        Membership = 1,
        Suspension = 2,
        Payment = 3,
        Access = 4,
        Family = 5,
        Journey = 6,
        Staff = 7,
        Lead = 8,
    }

    /// <summary>
    /// Kinds of line in a membership quote, with Total last at 6.
    /// </summary>
    public enum MembershipQuoteLineKind
    {
        Base = 0,
        StatusDiscount = 1,
        Option = 2,
        ActionDiscount = 3,
        Cost = 4,
        Rounding = 5,
        Total = 6,
    }

    public enum MembershipQuotePart
    {
        ProRata = 0,
        Period = 1,
        Cost = 2,
    }

    /// <summary>
    /// None is 0, so the default value means no connection is set up.
    /// </summary>
    public enum MollieConnectionKind
    {
        None = 0,
        ApiKey = 1,
        Connect = 2,
    }

    public enum OpeningHoursType
    {
        CompanyInfo = 1,
        MembershipAccess = 2,
    }

    public enum PdfInfoIcon
    {
        Start = 0,
        Movement = 1,
        End = 2,
        Material = 3,
    }

    public enum PosItemType
    {
        None = 0,
        Access = 1,
        Horeca = 2,
    }

    public enum PosLayoutShapeKind
    {
        Ellipse = 0,
        RoundedRect = 1,
        Path = 2,
    }

    public enum PosTableDecoration
    {
        None = 0,
        Flower = 1,
        Plant = 2,
        Tree = 3,
        Planter = 4,
        Pillar = 5,
        Sofa = 6,
        Counter = 7,
        Wall = 8,
        Door = 9,
    }

    public enum PriceSubsidyKind
    {
        PosItem = 1,
        Activity = 2,
    }

    public enum ProRataType
    {
        None = 0,
        ProrataType1 = 1,
        ProrataType2 = 2,
    }

    /// <summary>
    /// Values 0..2 have no ball and 3..5 have a ball, each with zero, one or two rackets.
    /// </summary>
    public enum RacketSportStatus
    {
        NoRacketNoBall = 0,
        OneRacketNoBall = 1,
        TwoRacketsNoBall = 2,
        BallNoRacket = 3,
        BallOneRacket = 4,
        BallTwoRackets = 5,
    }

    /// <summary>
    /// None is 0 and means the replacement has not been closed.
    /// </summary>
    public enum ReplacementCloseReason
    {
        None = 0,
        Withdrawn = 1,
        NoCoachAvailable = 2,
        ClassGone = 3,
        CoachChangedOnClass = 4,
    }

    public enum ReplacementMode
    {
        AllAtOnce = 1,
        Waves = 2,
        ManagerApproval = 3,
    }

    /// <summary>
    /// Pending is 0, so a new offer with no response is Pending by default.
    /// </summary>
    public enum ReplacementOfferResponse
    {
        Pending = 0,
        Accepted = 1,
        Declined = 2,
        TooLate = 3,
        Expired = 4,
    }

    /// <summary>
    /// Numbering starts at 1, so 0 is no valid result.
    /// </summary>
    public enum ReplacementRespondResult
    {
        Assigned = 1,
        Volunteered = 2,
        Declined = 3,
        AlreadyTaken = 4,
        Closed = 5,
        NotOffered = 6,
        NotAvailable = 7,
    }

    /// <summary>
    /// Open is 0, so a new replacement request is Open by default.
    /// </summary>
    public enum ReplacementStatus
    {
        Open = 0,
        Filled = 1,
        Escalated = 2,
        Cancelled = 3,
        Expired = 4,
    }

    public enum ReplacementTrigger
    {
        Absence = 1,
        CoachRequest = 2,
        Manager = 3,
        EndDate = 4,
    }

    public enum ReservationMode
    {
        None = 0,
        Max1ItemMode = 1,
        MultiSelectMode = 2,
        MultiSelectModeWithOnlinePayment = 3,
    }

    public enum ReservationRefundMethod
    {
        Online = 0,
        ClubBalance = 1,
        CreditNote = 2,
        PayMethod = 3,
    }

    public enum RevenueSeriesView
    {
        Month = 0,
        Quarter = 1,
        Year = 2,
    }

    public enum RevenueTimeBucket
    {
        Day = 0,
        Week = 1,
        Month = 2,
        Hour = 3,
        Weekday = 4,
    }

    /// <summary>
    /// NoMandate is 0, so a member without a value counts as having no mandate.
    /// </summary>
    public enum SepaStatusType
    {
        NoMandate = 0,
        NewMandate = 1,
        Valid = 2,
        Invalid = 3,
        DebtCollection = 4,
    }

    /// <summary>
    /// Only identifies which secret to look up; the secrets themselves are not kept here.
    /// </summary>
    public enum ServerSecret
    {
        AnthropicAssistant = 0,
        AnthropicLeadBot = 1,
        AnthropicTranslations = 2,
        GraphAppSecret = 3,
        SpryngSharedApiKey = 4,
        IbanityCertificatePassword = 5,
        PontoConnectClientSecret = 6,
        PontoConnectClientSecretSandbox = 7,
        GarvobexConnectClientSecretSandbox = 8,
        GarvobexConnectClientSecretIntegration = 9,
        GarvobexConnectClientSecretProduction = 10,
        WoltersKluwerGarvobexClientSecretIntegration = 11,
        WoltersKluwerGarvobexClientSecretProduction = 12,
        ItsmeClientSecretSandbox = 13,
        ItsmeClientSecret = 14,
        DeviceManagerToken = 15,
        MobileAppToken = 16,
        TechnogymSharedPassword = 17,
    }

    /// <summary>
    /// Numbering starts at 1, so 0 matches no set type.
    /// </summary>
    public enum SetType
    {
        GroupActivity = 1,
        SingleEvent = 2,
        TwinEvent = 3,
        Series = 4,
        Lead = 5,
        // Loans have no places: the planner hides their maximum and availability.
        Loan = 6,
        LoanPermanent = 7,
    }

    public enum ShiftRepeatKind
    {
        EveryNWeeks = 0,
        WeekdaysDaily = 1,
        MonthlySameWeekday = 2,
    }

    /// <summary>
    /// Plain string constants, so comparisons against these channel strings depend on exact text
    /// and case.
    /// </summary>
    public static class StopRequestChannel
    {
        public const string Desk = "desk";
        public const string Email = "email";
        public const string Override = "override";
    }

    /// <summary>
    /// Plain int constants rather than an enum, so stored values compare directly with these
    /// numbers.
    /// </summary>
    public static class StopRequestStatus
    {
        public const int Pending = 0;
        public const int Signed = 1;
        public const int Processed = 2;
        public const int Cancelled = 3;
        public const int Override = 4;
    }

    public enum SubType
    {
        stNone = 0,
        Subscription = 1,
        VisitsLimited = 2,
        Cost = 3,
    }

    public enum SubscriptionConversionStatus
    {
        NotConverted = 0,
        Converted = 1,
        Running = 2,
        Pending = 3,
    }

    public enum SubscriptionKind
    {
        Membership = 1,
        Trial = 2,
        Other = 3,
    }

    /// <summary>
    /// SuspensionAddFreeLine is 10, apart from the basic line types 0..3.
    /// </summary>
    public enum SubscriptionLineType
    {
        NoType = 0,
        Cash = 1,
        StartMembership = 2,
        ProlongedInContract = 3,
        SuspensionAddFreeLine = 10,
    }

    /// <summary>
    /// NoAction is 0 and is therefore the default.
    /// </summary>
    public enum SuspendProcessType
    {
        NoAction = 0,
        AskExtend = 1,
        AskProRata = 2,
        AddFreeLine = 3,
    }

    public enum TaskOverviewType
    {
        General = 0,
        Lead = 1,
        Class = 2,
        SalesCalendar = 3,
    }

    public enum TemplateType
    {
        Text = 0,
        Folder = 1,
        Email = 2,
        SMS = 3,
    }

    /// <summary>
    /// Values are grouped in number ranges by area; PosTableTitle (223) is listed here but takes
    /// its number from the 220 range, so a new member needs an unused number.
    /// </summary>
    public enum TranslationType
    {
        RevenueGroupDescription = 1,
        SubscriptionGroupDescription = 2,
        StatusDescription = 3,
        SuspendTypeDescription = 4,
        ActivityGroupDescription = 5,
        EmployeeGroupDescription = 6,
        PosTableDescription = 7,
        PosTableTitle = 223,
        PosPointDescription = 8,
        RoomDescription = 9,
        RoomLongDescription = 10,
        CalendarGroupDescription = 11,
        CalendarGroupLongDescription = 12,
        ActivityDescription = 20,
        ActivityWebTitle = 21,
        ActivityWebNote = 23,
        ActivityNote = 24,
        ActivityLongNote = 25,
        ActivityOnlineShortText = 26,
        ActivityOnlineLongText = 27,
        ActivityPopupQuestion = 28,
        ActivityPriceLabel = 29,
        SubscriptionDescription = 30,
        SubscriptionWebTitle = 31,
        SubscriptionWebNote = 32,
        SubscriptionNote = 33,
        SubscriptionLongNote = 34,
        SubscriptionWebAccessText = 35,
        SaleStep = 100,
        SaleStepResult = 101,
        SaleConfigItem = 102,
        SaleSubConfigItem = 103,
        SaleCallScript = 104,
        SalePopupText = 105,
        SaleResultPopupText = 106,
        ClientDisplayPanelTitle = 200,
        ClientDisplayPanelDescription = 201,
        ClientDisplayPanelLongDescription = 202,
        ClientDisplayPanelItemTitle = 210,
        ClientDisplayPanelItemDescription = 211,
        ClientDisplayPanelItemLongDescription = 212,
        ClientDisplayHelpItemTitle = 220,
        ClientDisplayHelpItemDescription = 221,
        ClientDisplayHelpItemLongDescription = 222,
        ActionDescription = 230,
        ActionNote = 231,
        ActionLinkNote = 232,
        TagDescription = 240,
        CategoryDescription = 241,
        PosItemDescription = 250,
        PosItemNote = 251,
        PosItemLongNote = 252,
        PosItemInvoiceDescription = 253,
        MultiActivityDescription = 260,
        MultiActivityNote = 261,
        MultiActivityLongNote = 262,
        MultiActivityOnlineShortText = 263,
        MultiActivityOnlineLongText = 264,
        ExerciseGroupDescription = 270,
        SchemeGroupDescription = 271,
        MuscleDescription = 272,
        MaterialDescription = 273,
        PopupValueDescription = 280,
        AppButtonTitle = 290,
    }

    /// <summary>
    /// Active is 0, so an unset card status reads as Active.
    /// </summary>
    public enum TurnCardStatus
    {
        Active = 0,
        AlmostUsedUp = 1,
        ExpiringSoon = 2,
        ExpiredUnused = 3,
        UsedUp = 4,
    }

    /// <summary>
    /// None is -1, so default(TurnCardType) is Visits (0).
    /// </summary>
    public enum TurnCardType
    {
        None = -1,
        Visits = 0,
        Reservations = 1,
        Scans = 2,
        Credits = 3,
    }

    public enum VoucherRefusal
    {
        None = 0,
        AlreadyUsed = 1,
        NotYetValid = 2,
        Expired = 3,
        NotOnThisDay = 4,
    }

    /// <summary>
    /// Backed by byte, so stored values stay within 0..255.
    /// </summary>
    public enum WebAccessDisplayMode : byte
    {
        Auto = 0,
        AutoPlusText = 1,
        TextOnly = 2,
    }

    /// <summary>
    /// Backed by byte, and numbering starts at 1, so 0 matches no item type.
    /// </summary>
    public enum WebAccessItemType : byte
    {
        Calendar = 1,
        Activity = 2,
        Option = 3,
        CheckInPoint = 4,
    }

    public enum WebShopPageItemType
    {
        stNone = 0,
        Subscription = 1,
        PosItem = 2,
    }

    /// <summary>
    /// Backed by byte, and numbering starts at 1, so 0 matches no widget kind.
    /// </summary>
    public enum WebWidgetKind : byte
    {
        Schedule = 1,
        Webshop = 2,
        Trial = 3,
    }

    /// <summary>
    /// Drafted is 0 and is therefore the default.
    /// </summary>
    public enum WebsiteDraftStatus
    {
        Drafted = 0,
        Discarded = 1,
        Unchanged = 2,
    }
}
