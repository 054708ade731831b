using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Automation {

    /// <summary>
    /// Type strings of the flow steps.
    /// </summary>
    public static class AutomationStepTypes {
        /// <summary>
        /// These strings are persisted in each node's "type" field, so renaming a value orphans
        /// every saved flow that uses the old one.
        /// </summary>
        public const string Trigger        = "trigger";
        public const string Wait           = "wait";
        public const string WaitUntil      = "wait_until";
        public const string Email          = "email";
        public const string Sms            = "sms";
        public const string Push           = "push";
        public const string Nps            = "nps";
        public const string NotifyStaff    = "notify_staff";
        public const string AssignStaff    = "assign_staff";
        public const string ChatNotification = "chat";
        public const string CreateNote     = "note";
        public const string Condition      = "condition";
        public const string Switch         = "switch";
        public const string AbSplit        = "ab";
        public const string GoalCheckpoint = "goal";
        public const string Merge          = "merge";
        public const string End            = "end";
        public const string Tag            = "tag";
        public const string UpdateField    = "update_field";
        public const string AddSubscription = "sub";
        public const string AddReservation  = "reservation";
        public const string AddCredit       = "credit";
        public const string IssueVoucher    = "voucher";         // deal voucher — not cash credit
        public const string EnrollAutomation = "enroll";
        public const string ExitAutomation = "exit";
        public const string Webhook        = "webhook";
        public const string Agent          = "agent";
        public const string ActionCode     = "actioncode";
        public const string Workout        = "workout";         // a gym workout assigned to the member
        public const string AwardPoints    = "points";
        public const string GrantBadge     = "badge";
        /// <summary>Steps that assign something to one member's account — logged as a grant, not a send.</summary>
        public static readonly HashSet<string> GrantSteps = new HashSet<string> { ActionCode, IssueVoucher, AddSubscription, Workout, AwardPoints, GrantBadge };

        /// <summary>Steps a lead (non-member) journey may use.</summary>
        public static readonly HashSet<string> LeadSteps = new HashSet<string> { Trigger, Wait, WaitUntil, Email, Sms, NotifyStaff, AssignStaff, End };

        /// <summary>The step types of the first phase.</summary>
        public static readonly HashSet<string> Phase1 = new HashSet<string>
            { Trigger, Wait, WaitUntil, Email, Sms, Push, NotifyStaff, AssignStaff,
              Condition, Tag, End, Agent, ActionCode, IssueVoucher, AddSubscription, Workout, AwardPoints, GrantBadge };

        /// <summary>Message steps — the ones the volume caps count.</summary>
        public static readonly HashSet<string> MessageSteps = new HashSet<string> { Email, Sms, Push, Nps };
        /// <summary>Steps that open an outgoing edge labelled with a branch.</summary>
        public static readonly HashSet<string> BranchSteps = new HashSet<string> { Condition, Switch, AbSplit };
    }

    /// <summary>
    /// One node of the flow graph; the `cfg` object is schemaless per step type.
    /// </summary>
    public class AutomationFlowNode {
        [JsonProperty("id")]   public string Id { get; set; }
        [JsonProperty("type")] public string Type { get; set; }
        /// <summary>
        /// The shape of the config is read per step type by its consumer. It may be null when a
        /// node was saved without it.
        /// </summary>
        [JsonProperty("cfg")]  public JObject Cfg { get; set; }
        /// <summary>Editor position.</summary>
        [JsonProperty("x", NullValueHandling = NullValueHandling.Ignore)] public double? X { get; set; }
        [JsonProperty("y", NullValueHandling = NullValueHandling.Ignore)] public double? Y { get; set; }
    }

    /// <summary>
    /// One edge. `branch` labels the outgoing edge of a branching step.
    /// </summary>
    public class AutomationFlowEdge {
        [JsonProperty("from")]                            public string From { get; set; }
        [JsonProperty("to")]                              public string To { get; set; }
        /// <summary>
        /// An unlabelled edge omits "branch" entirely.
        /// </summary>
        [JsonProperty("branch", NullValueHandling = NullValueHandling.Ignore)] public string Branch { get; set; }
    }

    /// <summary>
    /// The flow graph, stored as JSON.
    /// </summary>
    public class AutomationFlow {
        [JsonProperty("nodes")] public List<AutomationFlowNode> Nodes { get; set; } = new List<AutomationFlowNode>();
        [JsonProperty("edges")] public List<AutomationFlowEdge> Edges { get; set; } = new List<AutomationFlowEdge>();

        /// <summary>
        /// Blank or whitespace input gives an empty graph with empty node and edge lists rather
        /// than null. Malformed JSON is not caught here and throws to the caller.
        /// </summary>
        public static AutomationFlow Parse(string aFlowJson) {
            if (string.IsNullOrWhiteSpace(aFlowJson)) return new AutomationFlow();
            // Deserializing the literal "null" yields null, so it too becomes an empty graph.
            return JsonConvert.DeserializeObject<AutomationFlow>(aFlowJson) ?? new AutomationFlow();
        }

        /// <summary>
        /// Null positions and branches are dropped, so a parse and serialize round trip does not
        /// add null fields.
        /// </summary>
        public string Serialize() { return JsonConvert.SerializeObject(this); }

        [JsonIgnore]
        public AutomationFlowNode TriggerNode { get { return Nodes.FirstOrDefault(n => n.Type == AutomationStepTypes.Trigger); } }

        /// <summary>
        /// Ids are compared by ordinal equality and the first match wins, so duplicate ids hide
        /// every later node with the same id.
        /// </summary>
        public AutomationFlowNode GetNode(string aNodeId) { return Nodes.FirstOrDefault(n => n.Id == aNodeId); }

        public List<AutomationFlowEdge> EdgesFrom(string aNodeId) { return Edges.Where(e => e.From == aNodeId).ToList(); }

        /// <summary>The first outgoing edge's target — null when there is none.</summary>
        public AutomationFlowNode ChildOf(string aNodeId) {
            // This ignores the branch label and takes the first edge in list order, so on a
            // branching step it returns whichever branch edge was stored first. Use ChildOnBranch
            // there.
            AutomationFlowEdge lEdge = Edges.FirstOrDefault(e => e.From == aNodeId);
            // An edge whose target id matches no node also yields null, the same result as having
            // no edge.
            return lEdge == null ? null : GetNode(lEdge.To);
        }

        /// <summary>The target of the outgoing edge carrying this branch label — null when missing.</summary>
        public AutomationFlowNode ChildOnBranch(string aNodeId, string aBranch) {
            // The label match is case-sensitive. A null branch matches only edges saved without a
            // label, since Branch is omitted from the JSON when null.
            AutomationFlowEdge lEdge = Edges.FirstOrDefault(e => e.From == aNodeId && e.Branch == aBranch);
            return lEdge == null ? null : GetNode(lEdge.To);
        }
    }

    /// <summary>
    /// One row of the automation list: live version, status, in-flow count, last 30 days' outcome and
    /// this month's cost.
    /// </summary>
    public class AutomationListRow {
        public int AutomationId { get; set; }
        public string Name { get; set; }
        public AutomationStatus Status { get; set; }
        public string AutoPauseReason { get; set; }
        public AutomationTriggerType TriggerType { get; set; }
        public int InFlow { get; set; }
        public int Sent30d { get; set; }
        public int Failing30d { get; set; }
        /// <summary>
        /// Nullable so that "no data" stays distinct from a zero conversion rate.
        /// </summary>
        public double? Conversion { get; set; }
        public decimal CostThisMonth { get; set; }
        public DateTime EditedOn { get; set; }
        public int LiveVersionNr { get; set; }
        public bool GroupWide { get; set; }
    }

    /// <summary>One automation with its versions.</summary>
    public class AutomationDetail {
        public int AutomationId { get; set; }
        public int OwnerId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public AutomationStatus Status { get; set; }
        public string AutoPauseReason { get; set; }
        public AutomationTriggerType TriggerType { get; set; }
        public int? GoalType { get; set; }
        public string ExitConditions { get; set; }
        public int Priority { get; set; }
        public int JourneyGroup { get; set; }
        public int MaxEntriesPerDay { get; set; }
        public decimal? MonthlySpendCeiling { get; set; }
        public int? LiveVersionId { get; set; }
        public int LiveVersionNr { get; set; }
        public DateTime EditedOn { get; set; }
        public int EditedBy { get; set; }
        public List<AutomationVersionInfo> Versions { get; set; } = new List<AutomationVersionInfo>();
        /// <summary>The newest draft's flow (the editing surface), null when there is none.</summary>
        public string DraftFlowJson { get; set; }
        /// <summary>The live version's flow, null when not live.</summary>
        public string LiveFlowJson { get; set; }
    }

    public class AutomationVersionInfo {
        public int VersionId { get; set; }
        public int VersionNr { get; set; }
        public DateTime? PublishedOn { get; set; }
        public int? PublishedBy { get; set; }
        public bool IsLive { get; set; }
    }

    /// <summary>One validation finding.</summary>
    public class AutomationValidationFinding {
        public string Code { get; set; }
        public bool IsError { get; set; }
        public string NodeId { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
    }

    /// <summary>
    /// The club-wide automation settings — stored as a club parameter.
    /// </summary>
    public class AutomationSettings {
        /// <summary>
        /// This is the parameter key the JSON settings are stored under. Changing it makes Load
        /// fall back to defaults for every club.
        /// </summary>
        public const string ParameterName = "AUTOMATION_SETTINGS";
        /// <summary>What happens to a message that would breach a volume cap: defer it or skip it.</summary>
        [JsonProperty("capBehaviour")] public string CapBehaviour { get; set; } = CapBehaviourDefer;
        /// <summary>How long a message may wait for the cap to clear.</summary>
        [JsonProperty("capDeferMaxDays")] public int  CapDeferMaxDays  { get; set; } = 3;
        /// <summary>
        /// Any value other than "skip", in any letter case, counts as defer, so a null, empty or
        /// misspelled behaviour defers rather than skips.
        /// </summary>
        public bool DefersOnCap { get { return !string.Equals(CapBehaviour, CapBehaviourSkip, StringComparison.OrdinalIgnoreCase); } }
        /// <summary>
        /// Zero means no budget is configured, not a budget of zero.
        /// </summary>
        [JsonProperty("monthlyBudget")] public decimal MonthlyBudget { get; set; } = 0;     // 0 = no budget configured

        // ---- volume caps --------------------------------------------------------------------------
        [JsonProperty("emailPerDay")]  public int EmailPerDay  { get; set; } = 1;
        [JsonProperty("emailPerWeek")] public int EmailPerWeek { get; set; } = 3;
        [JsonProperty("smsPerDay")]    public int SmsPerDay    { get; set; } = 1;
        [JsonProperty("smsPerWeek")]   public int SmsPerWeek   { get; set; } = 2;
        [JsonProperty("totalPerDay")]  public int TotalPerDay  { get; set; } = 2;

        public const string CapBehaviourSkip = "skip";
        public const string CapBehaviourDefer = "defer";
        // ---- quiet hours --------------------------------------------------------------------------
        [JsonProperty("quietFrom")]  public string QuietFrom  { get; set; } = "21:00";   // no message between these local times
        [JsonProperty("quietUntil")] public string QuietUntil { get; set; } = "08:00";
        // ---- hard ceiling -------------------------------------------------------------------------
        [JsonProperty("stopOnLimit")] public bool StopOnLimit { get; set; } = true;
        // ---- attribution --------------------------------------------------------------------------
        [JsonProperty("attributionDays")] public int AttributionDays { get; set; } = 7;
        // ---- brand --------------------------------------------------------------------------------
        /// <summary>
        /// 0 — none; <see cref="BrandPlainText"/> — plain text mail; > 0 — the id of the template the
        /// message bodies are wrapped in.
        /// </summary>
        [JsonProperty("brandTemplateId")] public int BrandTemplateId { get; set; } = 0;
        /// <summary>Plain text instead of an HTML wrap.</summary>
        public const int BrandPlainText = -1;
        /// <summary>The token a brand template holds — it is where a wrapped message's HTML goes.</summary>
        public const string BrandBodyToken = "[AUTOMATIONBODY]";
        /// <summary>
        /// Days of rest between two journeys of the same person.
        /// </summary>
        [JsonProperty("restDaysBetweenJourneys")] public int RestDaysBetweenJourneys { get; set; } = 3;
        public static AutomationSettings Load(ConnectedUser aConnectedUser, int aOwnerId) {
            try {
                // A missing parameter comes back as null and is folded to an empty string, so a
                // club that never saved settings gets the defaults below.
                string lRaw = aConnectedUser.Parameters.GetParameterValue(ParameterName, aOwnerId, false) ?? "";
                if (lRaw == "") return new AutomationSettings();
                // A JSON literal null deserializes to null, and the fallback keeps the engine from
                // ever getting a null settings object. Properties missing from the stored JSON
                // keep their initializer defaults, so a new setting added later is defaulted for
                // clubs saved before it.
                return JsonConvert.DeserializeObject<AutomationSettings>(lRaw) ?? new AutomationSettings();
            } catch { return new AutomationSettings(); }        // a corrupt setting never blocks the engine
        }

        public void Save(ConnectedUser aConnectedUser, int aOwnerId, string aChangedBy) {
            // The whole object is written back, so the defaults of properties never set are saved
            // along with it.
            aConnectedUser.Parameters.Update(JsonConvert.SerializeObject(this), ParameterName, aChangedBy, aOwnerId);
        }
    }

    /// <summary>The result counts of one automation.</summary>
    public class AutomationResults {
        public int Entered { get; set; }
        public int InFlowNow { get; set; }
        public int? GoalReached { get; set; }
        public decimal Cost { get; set; }
        public int FunnelVersionNr { get; set; }
        public int FunnelEntered { get; set; }
        public int OtherVersionRuns { get; set; }
        public List<AutomationNodeCount> PerNode { get; set; } = new List<AutomationNodeCount>();
        public List<AutomationChannelCost> PerChannel { get; set; } = new List<AutomationChannelCost>();
    }

    public class AutomationNodeCount {
        public string NodeId { get; set; }
        public string StepType { get; set; }
        public int Reached { get; set; }
        public int Skipped { get; set; }
    }

    public class AutomationChannelCost {
        public string Channel { get; set; }
        public int Count { get; set; }
        public decimal Cost { get; set; }
    }

    /// <summary>
    /// One row of the journeys list: the journey, who it runs for, where it stands.
    /// </summary>
    public class AutomationRunRow {
        public int SaleId { get; set; }
        public int RunId { get; set; }
        public int MemberId { get; set; }
        public string MemberName { get; set; }
        public string MemberMeta { get; set; }
        public AutomationRunStatus Status { get; set; }
        public string CurrentNode { get; set; }
        public DateTime EnteredOn { get; set; }
        public int MessageCount { get; set; }
    }

    /// <summary>One journey of one person and its steps.</summary>
    public class AutomationRunDetail {
        public int SaleId { get; set; }
        public int RunId { get; set; }
        public int MemberId { get; set; }
        public string MemberName { get; set; }
        public AutomationRunStatus Status { get; set; }
        public DateTime EnteredOn { get; set; }
        public DateTime? FinishedOn { get; set; }
        public string ExitReason { get; set; }
        public int MessageCount { get; set; }
        public List<AutomationRunStepRow> Steps { get; set; } = new List<AutomationRunStepRow>();
    }

    public class AutomationRunStepRow {
        public string NodeId { get; set; }
        public string StepType { get; set; }
        public AutomationRunStepStatus Status { get; set; }
        public string Detail { get; set; }
        public DateTime ExecutedOn { get; set; }
    }
}
