/*
 * Holds the data models for a club's engagement features: settings, streak state, badges, points
 * ledger lines, referrals, buddy passes and campaigns, and the result objects that actions return.
 * EngagementSettings is the JSON-serialized configuration. Its Active flags are computed on every
 * read from the master switch and one module switch, and are never stored. Normalize repairs the
 * settings in place and returns the same instance, so a caller can chain it. The static Localized
 * lookup serves both the settings texts and BadgeModel.DisplayName. The other types hold no logic
 * beyond small derived properties such as StreakState.VisitsToGo and BuddyEntitlement.Left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Engagement
{
    // ------------------------------------------------------------------
    // Settings

    /// <summary>
    /// The Engagement configuration of a club, serialized as JSON.
    /// </summary>
    public class EngagementSettings
    {
        /// <summary>
        /// Master switch, false by default. While it is false, StreaksActive, ReferralsActive and
        /// BuddyActive are all false, whatever the module switches say.
        /// </summary>
        public bool Enabled { get; set; }

        // Module switches.
        public bool StreaksEnabled { get; set; } = true;
        public bool BadgesEnabled { get; set; } = true;
        public bool ReferralsEnabled { get; set; } = true;
        /// <summary>
        /// Unlike the other module switches, this one defaults to false, so a fresh settings object
        /// has buddy off even after Enabled is turned on.
        /// </summary>
        public bool BuddyEnabled { get; set; }

        /// <summary>
        /// JsonIgnore keeps these getter-only combinations out of the JSON. They are always derived
        /// again from Enabled and the matching module switch.
        /// </summary>
        [JsonIgnore]
        public bool StreaksActive => Enabled && StreaksEnabled;
        [JsonIgnore]
        public bool ReferralsActive => Enabled && ReferralsEnabled;
        [JsonIgnore]
        public bool BuddyActive => Enabled && BuddyEnabled;

        // Streak settings.
        public StreakPeriod StreakPeriod { get; set; } = StreakPeriod.Week;
        /// <summary>
        /// Normalize keeps the target between 1 and 31. CurrentPeriodVisits is measured against
        /// this value through StreakState.Target.
        /// </summary>
        public int StreakTarget { get; set; } = 1;
        /// <summary>
        /// Normalize bounds GraceCount to 0–10 and GraceWindow to 1–52. A GraceCount of 0 is
        /// therefore kept as it is.
        /// </summary>
        public int GraceCount { get; set; } = 1 ;
        public int GraceWindow { get; set; } = 8 ;
        /// <summary>
        /// Only 24, 48 and 72 survive Normalize. Any other value, such as 36 or 0, is reset to 48.
        /// </summary>
        public int AtRiskHours { get; set; } = 48 ;
        public bool ReservationsCount { get; set; } = true;
        /// <summary>
        /// Initialized so a fresh instance never holds a null list. A JSON null can still set it to
        /// null, and Normalize then replaces that with an empty list.
        /// </summary>
        public List<int> ExcludedCheckInPointIds { get; set; } = new List<int>();

        public int ReferredPoints { get; set; }

        // Points.
        public int PointsStreakPeriodMet { get; set; } = 20;
        public int PointsBirthday { get; set; } = 50;
        public int PointsBuddyVisited { get; set; } = 25;

        // Offer texts: language id -> text, for the cards and the public landing page.
        public Dictionary<string, string> OfferText { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> LandingOfferText { get; set; } = new Dictionary<string, string>();

        // Referrals.
        public ReferralConversionEvent ConversionEvent { get; set; } = ReferralConversionEvent.FirstPaid;
        public int ReferrerPoints { get; set; } = 200;
        /// <summary>
        /// Discount a new member gets when they come in through a friend's link. Negative values are
        /// clamped to 0 by Normalize.
        /// </summary>
        public decimal ReferredCouponAmount { get; set; }
        public int CapPerYear { get; set; }
        public string LandingNextUrl { get; set; }
        public bool ShowReferrerName { get; set; } = true;
        /// <summary>
        /// Normalize bounds this to 0–365.
        /// </summary>
        public int ClawbackDays { get; set; } = 30;
        public int FlagConversionsPer30Days { get; set; } = 5;

        // Buddy default campaign settings.
        public int BuddyValidDays { get; set; } = 14;
        public int BuddyMaxVisitsPerGuest { get; set; } = 2;
        public int BuddyTogetherMinutes { get; set; } = 30;
        public List<int> BuddyCheckInPointIds { get; set; } = new List<int>();
        /// <summary>
        /// Language id -> invitation text sent with the buddy link.
        /// </summary>
        public Dictionary<string, string> BuddyInviteText { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Language id -> house rules for buddy guests.
        /// </summary>
        public Dictionary<string, string> BuddyHouseRules { get; set; } = new Dictionary<string, string>();

        /// <summary>Brings out-of-range values back to valid ones and replaces missing lists and texts.</summary>
        public EngagementSettings Normalize()
        {
            // An enum property deserialized from a number can hold a value with no named member.
            // Enum.IsDefined catches that case and restores the default.
            if (!Enum.IsDefined(typeof(StreakPeriod), StreakPeriod)) StreakPeriod = StreakPeriod.Week;
            if (!Enum.IsDefined(typeof(ReferralConversionEvent), ConversionEvent)) ConversionEvent = ReferralConversionEvent.FirstPaid;
            
            // Each numeric setting is passed with its lower and upper bound, in that order. For
            // example, a StreakTarget of 0 is brought back to 1 and a StreakTarget of 40 is
            // brought back to 31.
            StreakTarget = EngagementUtil.Clamp(StreakTarget, 1, 31);
            GraceCount = EngagementUtil.Clamp(GraceCount, 0, 10);
            GraceWindow = EngagementUtil.Clamp(GraceWindow, 1, 52);
            // This uses a C# pattern of allowed constants rather than a range, because only the
            // three listed hour values are valid.
            AtRiskHours = AtRiskHours is 24 or 48 or 72 ? AtRiskHours : 48;
            ClawbackDays = EngagementUtil.Clamp(ClawbackDays, 0, 365);
            BuddyValidDays = EngagementUtil.Clamp(BuddyValidDays, 1, 90);
            BuddyMaxVisitsPerGuest = EngagementUtil.Clamp(BuddyMaxVisitsPerGuest, 0, 52);
            BuddyTogetherMinutes = EngagementUtil.Clamp(BuddyTogetherMinutes, 0, 240);
            // Missing lists and dictionaries are replaced so that code reading the settings can
            // enumerate them without null checks.
            if (ExcludedCheckInPointIds == null) ExcludedCheckInPointIds = new List<int>();
            if (BuddyCheckInPointIds == null) BuddyCheckInPointIds = new List<int>();
            if (OfferText == null) OfferText = new Dictionary<string, string>();
            if (LandingOfferText == null) LandingOfferText = new Dictionary<string, string>();
            if (BuddyInviteText == null) BuddyInviteText = new Dictionary<string, string>();
            if (BuddyHouseRules == null) BuddyHouseRules = new Dictionary<string, string>();
            // Only a lower bound is applied to the coupon amount. A positive amount is kept
            // whatever its size.
            if (ReferredCouponAmount < 0) ReferredCouponAmount = 0;
            // Returns the same mutated instance rather than a copy.
            return this;
        }

        /// <summary>
        /// Text value for a language from a per-language dictionary. Falls back to nl, en, fr and de in
        /// that order, then any non-empty value; returns an empty string when the dictionary has nothing at all.
        /// </summary>
        public static string Localized(Dictionary<string, string> aTexts, string aLanguageId)
        {
            // Returns an empty string, never null, for a null or empty dictionary, so callers can
            // use the result directly.
            if (aTexts == null || aTexts.Count == 0) return string.Empty;
            // A null language id falls back to "nl". The id is trimmed and lowercased, so " EN "
            // looks up "en".
            string lId = (aLanguageId ?? "nl").Trim().ToLowerInvariant();
            // A key that exists but holds only whitespace counts as missing, and the lookup moves
            // on to the fallbacks.
            if (aTexts.TryGetValue(lId, out string lText) && !string.IsNullOrWhiteSpace(lText)) return lText;
            // The fallbacks run in a fixed order. Asking for "es" with {"en":"Hi","de":"Hallo"}
            // returns "Hi", because "nl" is absent and "en" comes before "de".
            foreach (string iFallback in new[] { "nl", "en", "fr", "de" })
            {
                if (aTexts.TryGetValue(iFallback, out lText) && !string.IsNullOrWhiteSpace(lText)) return lText;
            }
            // The last resort is the first non-blank value in the dictionary's enumeration order,
            // which Dictionary does not guarantee. If every value is blank, the result is an empty
            // string.
            return aTexts.Values.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v)) ?? string.Empty;
        }
    }

    // ------------------------------------------------------------------
    // Streaks

    /// <summary>State of one member's streak.</summary>
    public class StreakState
    {
        public int CurrentLength { get; set; }
        public int LongestLength { get; set; }
        public int LastLength { get; set; }
        public DateTime? CurrentPeriodStart { get; set; }
        public DateTime? CurrentPeriodEnd { get; set; }
        public int CurrentPeriodVisits { get; set; }
        public bool CurrentPeriodMet { get; set; }
        public int GraceRemaining { get; set; }
        public int VisitsTotal { get; set; }
        public DateTime? BrokenOn { get; set; }
        public DateTime? SavedOn { get; set; }
        public DateTime? AtRiskPeriod { get; set; }
        public int Target { get; set; }
        public StreakPeriod Period { get; set; }
        /// <summary>
        /// Never negative. With Target 3 and 1 visit the result is 2, and with 5 visits it is 0
        /// rather than -2.
        /// </summary>
        public int VisitsToGo => Math.Max(0, Target - CurrentPeriodVisits);
        /// <summary>
        /// This property has no setter, so the dictionary instance stays fixed for the life of the
        /// object and entries can only be added to it.
        /// </summary>
        public Dictionary<int, DateTime> ReachedOn { get; } = new Dictionary<int, DateTime>();
    }

    // ------------------------------------------------------------------
    // Badges

    public class BadgeModel
    {
        public int BadgeId { get; set; }
        public int OwnerId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public Dictionary<string, string> NameTranslations { get; set; } = new Dictionary<string, string>();
        public string Description { get; set; }
        public string Icon { get; set; }
        public BadgeRuleType RuleType { get; set; }
        public int RuleValue { get; set; }
        public int Points { get; set; }
        public int SortOrder { get; set; }
        public bool Active { get; set; } = true;

        /// <summary>Text of the badge for the member's language, falling back to the default name.</summary>
        public string DisplayName(string aLanguageId)
        {
            // Uses the per-language lookup first and falls back to Name only when the result is
            // blank. If Name is also null, the method returns null.
            string lName = EngagementSettings.Localized(NameTranslations, aLanguageId);
            return string.IsNullOrWhiteSpace(lName) ? Name : lName;
        }
    }

    /// <summary>Badge plus per-member flags.</summary>
    public class MemberBadgeModel
    {
        public int BadgeId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public BadgeRuleType RuleType { get; set; }
        public int RuleValue { get; set; }
        public int Points { get; set; }
        public bool Earned { get; set; }
        public DateTime? EarnedOn { get; set; }
        public int? Progress { get; set; }
    }

    // ------------------------------------------------------------------
    // Points

    public class PointsLineModel
    {
        public int SequenceId { get; set; }
        public DateTime CreatedOn { get; set; }
        public int Delta { get; set; }
        public int BalanceAfter { get; set; }
        public int PointsType { get; set; }
        public string RefType { get; set; }
        public string Note { get; set; }
        public string CreatedBy { get; set; }
    }

    // ------------------------------------------------------------------
    // Summary / member panel

    /// <summary>Visits of one measured period and whether the target was met.</summary>
    public class VisitWeekModel
    {
        public DateTime PeriodStart { get; set; }
        public int Visits { get; set; }
        public bool Met { get; set; }
    }

    /// <summary>
    /// Engagement KPI figures of a club over a period.
    /// </summary>
    public class EngagementDashboardModel
    {
        public int Days { get; set; }
        public bool PointsEnabled { get; set; }
        public int ActiveStreaks { get; set; }
        public int StreaksMetThisPeriod { get; set; }
        public int ReferralsConverted { get; set; }
        public int ReferralsConvertedBefore { get; set; }
        public int ReferralLeads { get; set; }
        public int PointsIssued { get; set; }
        public int PointsRedeemed { get; set; }
        public int PointsIssuedBefore { get; set; }
        public int BuddyVisits { get; set; }
        public int BuddyVisitsBefore { get; set; }
        public int BuddyPassesCreated { get; set; }
    }

    public class EngagementSummary
    {
        /// <summary>Master "Engagement on/off" switch.</summary>
        public bool Enabled { get; set; }
        public bool StreaksEnabled { get; set; }
        public bool PointsEnabled { get; set; }
        public bool ReferralsEnabled { get; set; }
        public bool BuddyEnabled { get; set; }

        public StreakState Streak { get; set; }
        public int Points { get; set; }
        public int BadgesEarned { get; set; }
        /// <summary>Most recently earned badge.</summary>
        public MemberBadgeModel LastBadge { get; set; }
        public string ReferralCode { get; set; }
        public string ReferralLink { get; set; }
        public int ReferralsConverted { get; set; }
        public int BuddyPassesLeft { get; set; }
        public bool BuddyUnlimited { get; set; }
    }

    /// <summary>Result of recording a confirmed visit.</summary>
    public class VisitResult
    {
        public bool Recorded { get; set; }
        public bool NewDay { get; set; }
        public StreakState Streak { get; set; }
        public bool PeriodJustMet { get; set; }
        public int PointsAwarded { get; set; }
        /// <summary>Badges newly earned by this visit.</summary>
        public List<MemberBadgeModel> NewBadges { get; set; } = new List<MemberBadgeModel>();
        public string ToastText { get; set; }
    }

    // ------------------------------------------------------------------
    // Referrals

    public class ReferralModel
    {
        public int ReferralId { get; set; }
        public int OwnerId { get; set; }
        public int ReferrerMemberId { get; set; }
        public string ReferrerName { get; set; }
        public string Code { get; set; }
        public ReferralChannel Channel { get; set; }
        public int? SaleId { get; set; }
        public int? BuddyPassId { get; set; }
        public int? ReferredMemberId { get; set; }
        public string ReferredName { get; set; }
        public string ReferredEmail { get; set; }
        public string ReferredPhone { get; set; }
        public ReferralStatus Status { get; set; }
        public int ReviewState { get; set; }
        public string Flags { get; set; }
        public int ReferrerPoints { get; set; }
        public int ReferredPoints { get; set; }
        public int? CouponId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? RegisteredOn { get; set; }
        public DateTime? ConvertedOn { get; set; }
        public DateTime? RewardedOn { get; set; }
        public DateTime? ClawedBackOn { get; set; }
        public string ReviewedBy { get; set; }
        public string Note { get; set; }
    }

    /// <summary>Referral code/link + offer text for the member view.</summary>
    public class ReferralInfoModel
    {
        public string Code { get; set; }
        public string Link { get; set; }
        public string OfferText { get; set; }
        public int ReferrerPoints { get; set; }
        public decimal ReferredCouponAmount { get; set; }
        public int Converted { get; set; }
        public List<ReferralModel> Referrals { get; set; } = new List<ReferralModel>();
    }

    // ------------------------------------------------------------------
    // Buddy passes and campaigns

    /// <summary>One invitation pass.</summary>
    public class BuddyPassModel
    {
        public int PassId { get; set; }
        public int OwnerId { get; set; }
        public int MemberId { get; set; }
        public string MemberName { get; set; }
        public int? SaleId { get; set; }
        public string Code { get; set; }
        public string BuddyFirstName { get; set; }
        public string BuddyLastName { get; set; }
        public string BuddyPhone { get; set; }
        public string BuddyEmail { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public BuddyPassStatus Status { get; set; }
        public int Source { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? SentOn { get; set; }
        public DateTime? UsedOn { get; set; }
        public string RefuseReason { get; set; }
        public string Flags { get; set; }
        public bool Converted { get; set; }
        public string PassUrl { get; set; }
    }

    /// <summary>
    /// Data of a guest to invite with a buddy pass.
    /// </summary>
    public class BuddyPassRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public DateTime? Date { get; set; }
    }

    /// <summary>
    /// What a member may do as a buddy host: allowance, campaign extra passes and passes used.
    /// </summary>
    public class BuddyEntitlement
    {
        public bool Allowed { get; set; }
        public int Passes { get; set; }
        public int CampaignExtra { get; set; }
        public string CampaignName { get; set; }
        public int Used { get; set; }
        public bool TogetherRequired { get; set; }
        public int AccessLevel { get; set; }
        /// <summary>
        /// Defaults to a monthly period. Together with Unlimited, this period decides whether Left
        /// is capped.
        /// </summary>
        public BuddyPassPeriod Period { get; set; } = BuddyPassPeriod.Month;
        /// <summary>
        /// A period of Unlimited counts only when Passes is above 0. An Unlimited period with 0
        /// passes is handled as a limited allowance that holds only the campaign extra.
        /// </summary>
        public bool Unlimited => Period == BuddyPassPeriod.Unlimited && Passes > 0;
        /// <summary>
        /// For a limited allowance the result is the allowance plus the campaign extra minus the
        /// passes used, floored at 0. For example, Passes 2, CampaignExtra 1 and Used 4 gives 0,
        /// and Passes 4, CampaignExtra 2 and Used 1 gives 5. An unlimited allowance returns
        /// int.MaxValue, so adding to Left would overflow.
        /// </summary>
        public int Left => Unlimited ? int.MaxValue : Math.Max(0, Passes + CampaignExtra - Used);
    }

    /// <summary>Buddy settings for one subscription.</summary>
    public class SubBuddySettings
    {
        public int SubId { get; set; }
        public int Passes { get; set; }
        public BuddyPassPeriod Period { get; set; } = BuddyPassPeriod.Month;
        public int AccessLevel { get; set; }
        public bool TogetherRequired { get; set; }
    }

    public class BuddyCampaignModel
    {
        public int CampaignId { get; set; }
        public int OwnerId { get; set; }
        public string Name { get; set; }
        public DateTime StartOn { get; set; }
        public DateTime EndOn { get; set; }
        public int ExtraPasses { get; set; }
        public bool Active { get; set; } = true;
    }

    /// <summary>
    /// Result of checking a guest code in: whether it succeeded, whether to open the gate, a message
    /// and the names to show.
    /// </summary>
    public class GuestCheckInResult
    {
        public bool Success { get; set; }
        public bool OpenGate { get; set; }
        public string Message { get; set; }
        public string BuddyName { get; set; }
        public string HostName { get; set; }
        public int? PassId { get; set; }
    }

    public class EngagementActionResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }

        /// <summary>
        /// Both arguments are optional, so Ok() alone yields a success with null Data and a null
        /// Message.
        /// </summary>
        public static EngagementActionResult Ok(object aData = null, string aMessage = null)
        {
            return new EngagementActionResult { Success = true, Data = aData, Message = aMessage };
        }

        /// <summary>
        /// A failure carries only a message and leaves Data null.
        /// </summary>
        public static EngagementActionResult Fail(string aMessage)
        {
            return new EngagementActionResult { Success = false, Message = aMessage };
        }
    }
}
