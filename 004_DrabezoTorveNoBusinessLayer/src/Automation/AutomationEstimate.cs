namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// What the configured rules would cost.
    /// </summary>
    public class AutomationEstimate
    {
        public int PerMonth { get; set; }
        public int Backlog { get; set; }
        public int TotalMembers { get; set; }

        /// <summary>
        /// Costs and budget figures are decimal, so sums and comparisons against MonthlyBudget keep
        /// exact base-ten amounts without binary rounding drift.
        /// </summary>
        public decimal CostPerRun { get; set; }
        public decimal MonthlyCost { get; set; }
        public decimal BacklogCost { get; set; }

        public decimal MonthlyBudget { get; set; }
        public decimal SpentThisMonth { get; set; }
        public bool StopOnLimit { get; set; }
        public bool OptInOnly { get; set; }

        // Grant-workflow automations.
        public int GrantSteps { get; set; }
        public decimal GrantValuePerRun { get; set; }

        // Bidirectional agent.
        public int AgentSteps { get; set; }
        public decimal AgentMessagesPerConversation { get; set; }
        /// <summary>
        /// Kept separate from AgentMessagesPerConversation, so the flag and its value are set
        /// independently and can disagree.
        /// </summary>
        public bool AgentAverageFromData { get; set; }
        public decimal AgentRepliedCost { get; set; }

        // Bidirectional WhatsApp agents.
        public int AgentWhatsAppSteps { get; set; }
        public decimal AgentConversationsPerMember { get; set; }
        public bool AgentConversationsFromData { get; set; }
        public decimal AgentWhatsAppRepliedCost { get; set; }

        /// <summary>
        /// Whether the tenant has any send history at all.
        /// </summary>
        public bool HasHistory { get; set; } = true;

        /// <summary>
        /// Defaults to true, like HasHistory, so a newly built estimate reports backfill as
        /// possible until a caller sets it to false.
        /// </summary>
        public bool CanBackfill { get; set; } = true;

        /// <summary>Display name of the language with the longest SMS.</summary>
        public string SmsLongestLanguage { get; set; } = "";
    }
}
