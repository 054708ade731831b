/*
 * Holds the per-club settings and plain data shapes used to pick under-booked classes and invite
 * members to them, plus a helper that tallies why candidates were skipped. FillBoostSettings.Load
 * reads one JSON parameter per owner, falls back to defaults on an empty value or any error, and
 * clamps values through Normalized. Save normalizes before writing, so stored JSON stays within
 * the clamp ranges. FillBoostSkipReason.Add accumulates counts into a string-to-int dictionary of
 * the same shape as FillBoostRunRow.Skipped. Apart from FillBoostClass's two computed properties,
 * the remaining types only carry data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    // Skip-reason codes, used as keys in the skipped-reason counters.
    public static class FillBoostSkipReason
    {
        public const string Audience = "audience";
        public const string Status = "status";
        public const string OptIn = "optin";
        public const string NoRecent = "norecent";
        public const string Booked = "booked";
        public const string Overlap = "overlap";
        public const string Invited = "invited";
        public const string Cooldown = "cooldown";
        public const string LowScore = "lowscore";
        public const string NoAccess = "noaccess";
        public const string NoChannel = "nochannel";
        public const string Failed = "failed";
        public const string NotNeeded = "notneeded";

        /// <summary>
        /// Lists all thirteen codes declared above, each once, giving a fixed sequence that does
        /// not depend on how a counter dictionary enumerates its keys.
        /// </summary>
        public static readonly string[] Order = new[] { Audience, Status, OptIn, NoRecent, Booked, Overlap, Invited, Cooldown, LowScore, NoAccess, NoChannel, Failed, NotNeeded };

        /// <summary>
        /// Does nothing for a null dictionary, a null or empty reason, or a count of zero or less.
        /// Otherwise it adds to the existing tally or starts from 0, so {"cooldown":2} plus Add(d,
        /// "cooldown", 3) gives 5. The reason is not checked against the constants above, and keys
        /// match by the dictionary's own comparer.
        /// </summary>
        public static void Add(Dictionary<string, int> aReasons, string aReason, int aCount = 1)
        {
            if (aReasons == null || string.IsNullOrEmpty(aReason) || aCount <= 0) { return; }
            int lValue;
            aReasons[aReason] = (aReasons.TryGetValue(aReason, out lValue) ? lValue : 0) + aCount;
        }
    }

    /// <summary>
    /// Fill Boost configuration. Stored as JSON in the parameter
    /// <see cref="ParameterName"/>, one value per club.
    /// </summary>
    public class FillBoostSettings
    {
        public const string ParameterName = "FILLBOOST_SETTINGS";

        /// <summary>
        /// These static constants are not serialized with the settings, so the stored JSON cannot
        /// change them.
        /// </summary>
        public const int MinimumScore = 25;
        public const int FallbackAfterHours = 2;
        /// <summary>
        /// Also serves as the upper bound for InvitesPerSpot in Normalized, so changing it changes
        /// the accepted range of that setting.
        /// </summary>
        public const int StopAbovePoints = 10;
        public const int OverlapBufferMinutes = 30;

        [JsonProperty("enabled")] public bool Enabled { get; set; }
        /// <summary>
        /// Newtonsoft keeps these initializers for keys absent from the JSON. Enabled and Sms have
        /// no initializer, so they default to false, and EmailTemplateId defaults to 0.
        /// </summary>
        [JsonProperty("thresholdPct")] public int ThresholdPct { get; set; } = 70;
        [JsonProperty("minBookings")] public int MinBookings { get; set; } = 1;
        [JsonProperty("windowStartHours")] public int WindowStartHours { get; set; } = 2;
        [JsonProperty("windowEndHours")] public int WindowEndHours { get; set; } = 72;
        [JsonProperty("invitesPerSpot")] public int InvitesPerSpot { get; set; } = 3;
        [JsonProperty("maxInvitesPerClass")] public int MaxInvitesPerClass { get; set; } = 20;
        [JsonProperty("cooldownDays")] public int CooldownDays { get; set; } = 14;
        [JsonProperty("retentionBoost")] public bool RetentionBoost { get; set; } = true;
        [JsonProperty("push")] public bool Push { get; set; } = true;
        [JsonProperty("email")] public bool Email { get; set; } = true;
        [JsonProperty("sms")] public bool Sms { get; set; }
        [JsonProperty("emailTemplateId")] public int EmailTemplateId { get; set; }

        // per-channel invitation texts
        [JsonProperty("pushTexts")] public Dictionary<string, string> PushTexts { get; set; } = new Dictionary<string, string>();

        // exclusions
        [JsonProperty("excludeSetIds")] public List<string> ExcludeSetIds { get; set; } = new List<string>();
        /// <summary>
        /// Set ids are strings, while the other exclusion ids are ints. Normalized replaces any of
        /// these lists with an empty one when the JSON sets it to null.
        /// </summary>
        [JsonProperty("excludeSetGroupIds")] public List<int> ExcludeSetGroupIds { get; set; } = new List<int>();
        [JsonProperty("excludeCalGroupIds")] public List<int> ExcludeCalGroupIds { get; set; } = new List<int>();
        [JsonProperty("excludeRoomIds")] public List<int> ExcludeRoomIds { get; set; } = new List<int>();
        [JsonProperty("excludeEmpIds")] public List<int> ExcludeEmpIds { get; set; } = new List<int>();

        /// <summary>
        /// An empty or missing parameter returns defaults without normalizing, since every
        /// initializer already lies inside its clamp range. A JSON null literal deserializes to
        /// null and becomes normalized defaults. Any exception, whether from malformed JSON,
        /// mismatched types or the parameter lookup itself, is swallowed and yields defaults, which
        /// leaves Enabled false.
        /// </summary>
        public static FillBoostSettings Load(ConnectedUser aConnectedUser, int aOwnerId)
        {
            try
            {
                string lJson = aConnectedUser.Parameters.GetParameterValue(ParameterName, aOwnerId, false) ?? "";
                if (lJson == "") { return new FillBoostSettings(); }
                return (JsonConvert.DeserializeObject<FillBoostSettings>(lJson) ?? new FillBoostSettings()).Normalized();
            }
            catch
            {
                return new FillBoostSettings();
            }
        }

        /// <summary>
        /// Normalized mutates this instance, so the caller's object carries the clamped values
        /// after saving, not only the stored JSON.
        /// </summary>
        public void Save(ConnectedUser aConnectedUser, int aOwnerId, string aChangedBy)
        {
            Normalized();
            aConnectedUser.Parameters.Update(JsonConvert.SerializeObject(this), ParameterName, aChangedBy, aOwnerId);
        }

        /// <summary>
        /// Works in place and returns this so Load can chain it. Each value is clamped to its
        /// range: ThresholdPct 100 becomes 95, InvitesPerSpot 0 becomes 1 and 15 becomes 10, and
        /// WindowEndHours 200 becomes 168. No check ties WindowStartHours to WindowEndHours.
        /// </summary>
        public FillBoostSettings Normalized()
        {
            ThresholdPct = Clamp(ThresholdPct, 20, 95);
            MinBookings = Clamp(MinBookings, 0, 5);
            WindowStartHours = Clamp(WindowStartHours, 1, 24);
            WindowEndHours = Clamp(WindowEndHours, 12, 168);
            InvitesPerSpot = Clamp(InvitesPerSpot, 1, StopAbovePoints);
            MaxInvitesPerClass = Clamp(MaxInvitesPerClass, 5, 50);
            CooldownDays = Clamp(CooldownDays, 3, 60);
            if (ExcludeSetIds == null) { ExcludeSetIds = new List<string>(); }
            if (ExcludeSetGroupIds == null) { ExcludeSetGroupIds = new List<int>(); }
            if (ExcludeCalGroupIds == null) { ExcludeCalGroupIds = new List<int>(); }
            if (ExcludeRoomIds == null) { ExcludeRoomIds = new List<int>(); }
            if (ExcludeEmpIds == null) { ExcludeEmpIds = new List<int>(); }
            // Drops entries with null keys or blank values, trims keys and upper-cases them
            // invariantly, and trims values and cuts them to 240 characters. If two keys fold
            // together, such as "en" and " EN ", the first in enumeration order wins. The rebuilt
            // dictionary uses the default case-sensitive comparer, so lookups need upper-case
            // keys.
            PushTexts = (PushTexts ?? new Dictionary<string, string>())
                .Where(t => !string.IsNullOrWhiteSpace(t.Value) && t.Key != null)
                .GroupBy(t => t.Key.Trim().ToUpperInvariant())
                .ToDictionary(g => g.Key, g => g.First().Value.Trim().Length <= 240 ? g.First().Value.Trim() : g.First().Value.Trim().Substring(0, 240));
            return this;
        }

        /// <summary>
        /// Each call above passes aMin below aMax. For example, Clamp(200, 12, 168) returns 168 and
        /// Clamp(-1, 0, 5) returns 0.
        /// </summary>
        static int Clamp(int aValue, int aMin, int aMax)
        {
            return aValue < aMin ? aMin : (aValue > aMax ? aMax : aValue);
        }
    }

    /// <summary>
    /// An upcoming bookable class, as prepared for one Fill Boost evaluation.
    /// </summary>
    public class FillBoostClass
    {
        public int CalId { get; set; }
        public int OwnerId { get; set; }
        public string SetId { get; set; }
        public int SetGroupId { get; set; }
        public int CalGroupId { get; set; }
        public string Activity { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int RoomId { get; set; }
        public string Room { get; set; }
        public int EmpId { get; set; }
        public string Coach { get; set; }
        public int Capacity { get; set; }
        public int Booked { get; set; }
        public bool HasWaitingList { get; set; }
        public bool Cancelled { get; set; }
        public bool Bookable { get; set; }
        public DateTime? AutoCancelAt { get; set; }
        public int AlreadyInvited { get; set; }
        public int? BookedBefore { get; set; }
        public int? LastBooked { get; set; }
        public DateTime? UnderfilledOn { get; set; }
        public DateTime? LastEvaluatedOn { get; set; }
        public string LastState { get; set; }

        /// <summary>
        /// Never negative: an overbooked class with Capacity 10 and Booked 12 reports 0 free spots.
        /// </summary>
        public int FreeSpots { get { return Math.Max(0, Capacity - Booked); } }
        /// <summary>
        /// Rounds down, so 7 booked of 12 gives 58. It can exceed 100 when overbooked (12 of 10
        /// gives 120). A capacity of zero or less reports 100, so such a class reads as full.
        /// </summary>
        public int OccupancyPct { get { return Capacity > 0 ? (int)Math.Floor(Booked * 100.0 / Capacity) : 100; } }
    }

    /// <summary>
    /// Breakdown starts empty rather than null, so callers can add entries without a null check.
    /// </summary>
    public class FillBoostCandidate
    {
        public int MemberId { get; set; }
        public string Name { get; set; }
        public int Score { get; set; }
        public Dictionary<string, int> Breakdown { get; set; } = new Dictionary<string, int>();
        public DateTime? LastVisit { get; set; }
        public int RetentionStatus { get; set; }
        public bool HasApp { get; set; }
        public bool PushOn { get; set; }
        public bool HasEmail { get; set; }
        public bool HasMobile { get; set; }
    }

    /// <summary>
    /// One invitation with its outcome.
    /// </summary>
    public class FillBoostInviteRow
    {
        public int InviteId { get; set; }
        public int MemberId { get; set; }
        public string Name { get; set; }
        public FillBoostChannel Channel { get; set; }
        public FillBoostChannel FallbackChannel { get; set; }
        public FillBoostInviteStatus Status { get; set; }
        public string Detail { get; set; }
        public int Score { get; set; }
        public string ScoreJson { get; set; }
        public DateTime? SentOn { get; set; }
        public DateTime? BookedOn { get; set; }
        public bool BookedDirect { get; set; }
        public bool Cancelled { get; set; }
    }

    /// <summary>
    /// Invites starts as an empty list, so a panel with no invitations serializes as an empty
    /// array.
    /// </summary>
    public class FillBoostClassPanel
    {
        public FillBoostClass Class { get; set; }
        public string State { get; set; }
        public string ExcludedBy { get; set; }
        public int Invited { get; set; }
        public int Booked { get; set; }
        public bool CanBoostNow { get; set; }
        public List<FillBoostInviteRow> Invites { get; set; } = new List<FillBoostInviteRow>();
    }

    public class FillBoostClassRow
    {
        public int CalId { get; set; }
        public DateTime Start { get; set; }
        public string Activity { get; set; }
        public string Coach { get; set; }
        public int Capacity { get; set; }
        /// <summary>
        /// This is a plain int, while FillBoostClass.BookedBefore is nullable, so code filling a
        /// row must pick a value for the null case.
        /// </summary>
        public int BookedBefore { get; set; }
        public int BookedNow { get; set; }
        public int Invites { get; set; }
        public int Bookings { get; set; }
        public decimal Revenue { get; set; }
    }

    /// <summary>
    /// OccupancyGain is nullable, which allows no value as distinct from zero. Days and Classes
    /// start empty rather than null.
    /// </summary>
    public class FillBoostStats
    {
        public int Invites { get; set; }
        public int MembersInvited { get; set; }
        public int Bookings { get; set; }
        public int BookingsDirect { get; set; }
        public int Cancelled { get; set; }
        public decimal Revenue { get; set; }
        public bool RevenueEstimated { get; set; }
        public int MembersReactivated { get; set; }
        public double? OccupancyGain { get; set; }
        public List<FillBoostDay> Days { get; set; } = new List<FillBoostDay>();
        public List<FillBoostClassRow> Classes { get; set; } = new List<FillBoostClassRow>();
    }

    /// <summary>
    /// One Fill Boost evaluation run.
    /// </summary>
    public class FillBoostRunRow
    {
        public int RunId { get; set; }
        public FillBoostRunKind Kind { get; set; }
        public DateTime StartedOn { get; set; }
        public DateTime? FinishedOn { get; set; }
        public int ClassesEvaluated { get; set; }
        public int ClassesSelected { get; set; }
        public int InvitesSent { get; set; }
        public int MembersEvaluated { get; set; }
        /// <summary>
        /// Has the same Dictionary&lt;string,int&gt; shape that FillBoostSkipReason.Add accepts,
        /// and starts empty so Add has a target.
        /// </summary>
        public Dictionary<string, int> Skipped { get; set; } = new Dictionary<string, int>();
        public string StartedBy { get; set; }
    }

    public class FillBoostDay
    {
        public DateTime Day { get; set; }
        public int Invites { get; set; }
        public int Bookings { get; set; }
    }

    /// <summary>
    /// Target of an invitation link.
    /// </summary>
    public class FillBoostLinkTarget
    {
        /// <summary>
        /// Expired is carried as a stored flag, and nothing in this type derives it from Start.
        /// </summary>
        public int InviteId { get; set; }
        public int OwnerId { get; set; }
        public int MemberId { get; set; }
        public int CalId { get; set; }
        public int CalGroupId { get; set; }
        public DateTime Start { get; set; }
        public bool Expired { get; set; }
    }

    /// <summary>
    /// Id/name pair for lookups.
    /// </summary>
    public class FillBoostLookupItem
    {
        /// <summary>
        /// Id is a string, so one item shape can carry the string set ids as well as numeric ids.
        /// </summary>
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class FillBoostLookups
    {
        /// <summary>
        /// Each list starts empty, so an unfilled category serializes as an empty array rather than
        /// null.
        /// </summary>
        public List<FillBoostLookupItem> Activities { get; set; } = new List<FillBoostLookupItem>();
        public List<FillBoostLookupItem> ActivityGroups { get; set; } = new List<FillBoostLookupItem>();
        public List<FillBoostLookupItem> Calendars { get; set; } = new List<FillBoostLookupItem>();
        public List<FillBoostLookupItem> Rooms { get; set; } = new List<FillBoostLookupItem>();
        public List<FillBoostLookupItem> Coaches { get; set; } = new List<FillBoostLookupItem>();
    }
}
