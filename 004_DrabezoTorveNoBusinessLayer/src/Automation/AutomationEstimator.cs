/*
 * Estimates what an automation flow would reach and cost before it runs, and can queue its trigger
 * at once for the members it would reach right away. GetEstimate parses the draft flow and reads
 * the trigger's event and parameter. It sets the opt-in flag and asks CountReach for the monthly
 * and immediate reach. It then prices the SMS, agent and grant steps per run, multiplies, and
 * attaches the stored budget and this month's spending. CountReach sends lead and reservation
 * triggers to their own counters and answers member triggers with paired per-month and backfill
 * SELECTs, which CountCandidates counts after applying the opt-in filter and any segment rules.
 * Backfill reuses the same backfill SELECTs to insert queue rows spread over a number of days, and
 * both public methods run once per owner for a group automation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// The estimate behind an automation: how many members it would address per month, what it
    /// would grant if every step fired once per member, and what it would cost, set against the
    /// budget.
    /// </summary>
    public class AutomationEstimator : BusinessObject
    {
        //Fallbacks used until the agent has enough history for its own numbers: three messages per
        //conversation, and one conversation per member. Once 20 conversations have closed the
        //average from the data takes over.
        public static readonly decimal AgentDefaultMessages = 3m;
        public static readonly decimal AgentDefaultConversations = 1m;
        public const int AgentMinConversations = 20;

        public const int AgentRepliedMessages = 8;
        public const int AgentLateReplyConversations = 2;

        /// <summary>
        /// Set by GetEstimate from the flow's message steps and read by CountCandidates, which then
        /// keeps only members with newsletter = 1. Because the flag is instance state, GetEstimate
        /// clears it around the head count and restores it afterwards.
        /// </summary>
        private bool mOptInOnly;

        /// <summary>
        /// Keeps the connected user; every connection, settings load, club lookup and subscription
        /// lookup below goes through it.
        /// </summary>
        public AutomationEstimator(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Builds an estimate for one automation: its trigger decides which members count as "per
        /// month", its grant steps decide what one pass would hand out, its message steps decide how
        /// long the SMS ends up, and the store decides how much of the resulting cost is already
        /// spent this month.
        /// </summary>
        public AutomationEstimate GetEstimate(int aOwnerId, AutomationDetail aDetail)
        {
            // Owner 0 in both the argument and the detail marks a group automation. When the group
            // has no owners the code falls through and estimates owner 0 as a single owner.
            if (aOwnerId == 0 && aDetail.OwnerId == 0)
            {
                //a group automation: the sum over every owner of the group, set against the group's
                //own budget and spending
                List<int> lOwners = AutomationFactory.GroupOwners(ConnectedUser);
                if (lOwners.Count > 0)
                {
                    // The first owner's estimate object becomes the total. Counts and costs are
                    // summed into it, while per-run fields such as CostPerRun, GrantValuePerRun,
                    // the agent averages and OptInOnly stay those of the first owner.
                    AutomationEstimate lTotal = null;
                    foreach (int lOwnerId in lOwners)
                    {
                        AutomationEstimate lOwnerEstimate = GetEstimate(lOwnerId, aDetail);
                        if (lTotal == null)
                        {
                            lTotal = lOwnerEstimate;
                        }
                        else
                        {
                            lTotal.PerMonth += lOwnerEstimate.PerMonth;
                            lTotal.Backlog += lOwnerEstimate.Backlog;
                            lTotal.TotalMembers += lOwnerEstimate.TotalMembers;
                            lTotal.MonthlyCost += lOwnerEstimate.MonthlyCost;
                            lTotal.BacklogCost += lOwnerEstimate.BacklogCost;
                            // The group counts as having history when any one owner has it.
                            lTotal.HasHistory |= lOwnerEstimate.HasHistory;
                        }
                    }
                    // Budget and stop setting load for owner 0, and the SMS count since the first
                    // of the month is taken for owner 0, replacing the first owner's figures with
                    // the group's. Spending is priced at 0.10 per counted SMS, so 250 SMS give
                    // 25.00.
                    AutomationSettings lGroupSettings = AutomationSettings.Load(ConnectedUser, 0);
                    lTotal.MonthlyBudget = lGroupSettings.MonthlyBudget;
                    lTotal.StopOnLimit = lGroupSettings.StopOnLimit;
                    lTotal.SpentThisMonth = new AutomationGuard(ConnectedUser).CountAutomationSms(0, null, new DateTime(Now.Year, Now.Month, 1)) * 0.10m;
                    return lTotal;
                }
            }

            AutomationEstimate lEstimate = new AutomationEstimate();
            // A missing trigger node or config gives event 0, whose parameter falls back to
            // DefaultParam(0) = 0.
            AutomationFlow lFlow = AutomationFlow.Parse(aDetail.DraftFlowJson);
            AutomationFlowNode lTrigger = lFlow.TriggerNode;
            int lEvent = lTrigger?.Cfg?.Value<int?>("event") ?? 0;
            // A param in the trigger config wins; without one, DefaultParam supplies the trigger's
            // usual window, e.g. 30 for NoCheckInXDays.
            int lParam = lTrigger?.Cfg?.Value<int?>("param") ?? DefaultParam(lEvent);
            string lUnit = AutomationDailyScan.NormalizeUnit(lTrigger?.Cfg?.Value<string>("unit"));

            List<AutomationFlowNode> lMessageSteps = lFlow.Nodes.Where(n => AutomationStepTypes.MessageSteps.Contains(n.Type)).ToList();
            int lReplySteps = lFlow.Nodes.Count(n => n.Type == "agent");
            // Opt-in only holds when the flow has at least one message or agent step and every
            // message step is marked Commercial. With no message steps and one agent step, All
            // over the empty list is true, so only opted-in members are counted.
            mOptInOnly = (lMessageSteps.Count + lReplySteps) > 0
                && lMessageSteps.All(n => (n.Cfg?.Value<string>("category") ?? "") == "Commercial");
            lEstimate.OptInOnly = mOptInOnly;

            (lEstimate.PerMonth, lEstimate.Backlog, lEstimate.HasHistory) = CountReach(aOwnerId, (AutomationTriggerType) lEvent, lParam, lUnit, lTrigger?.Cfg);
            // CountReach runs after mOptInOnly is set, so its counts already honour the opt-in
            // filter. CanBackfill only asks whether the trigger has an immediate audience at all,
            // whatever its size.
            lEstimate.CanBackfill = BackfillSelect((AutomationTriggerType) lEvent) != null;

            //the head count the filters are chosen against: every current member, before any date
            //filter narrows it
            bool lOptInOnly = mOptInOnly;
            // Cleared so the head count includes opted-out members too, then restored at once so
            // later counts keep the flow's setting. Passing a null config keeps the audience at
            // all, so no segment rules narrow it either.
            mOptInOnly = false;
            lEstimate.TotalMembers = CountCandidates(aOwnerId, "SELECT m.member_id FROM Member.STMEMBER m WHERE m.owner = @owner_id AND m.block = 0", 0, Now.Date, null);
            mOptInOnly = lOptInOnly;

            // An empty club name is replaced by a fixed default inside EstimateSmsLength.
            string lClubName = ClubName(aOwnerId);
            // Each SMS step adds its longest language at 0.10 per part. A step with one language
            // of 1 part and another of 2 parts adds 0.20, and a step without a msg object adds
            // nothing.
            foreach (AutomationFlowNode lStep in lFlow.Nodes.Where(n => n.Type == "sms"))
            {
                //the longest of the languages is the worst case the club is warned about
                int lParts = 0;
                // msg holds one property per language, each an object with a body.
                JObject lMsg = lStep.Cfg?["msg"] as JObject;
                if (lMsg != null)
                {
                    foreach (JProperty lLang in lMsg.Properties())
                    {
                        // Bodies are measured with the owner's club name in place of its merge
                        // code.
                        int lLangParts = EstimateSmsParts(lLang.Value?.Value<string>("body") ?? "", lClubName);
                        if (lLangParts > lParts)
                        {
                            lParts = lLangParts;
                            // Only a multi-part language is recorded, and lParts restarts at 0 for
                            // each step. The field therefore ends up naming the longest multi-part
                            // language of the last step that had one.
                            if (lLangParts > 1)
                            {
                                lEstimate.SmsLongestLanguage = lLang.Name.ToUpperInvariant();
                            }
                        }
                    }
                }
                lEstimate.CostPerRun += lParts * 0.10m;
            }

            //SMS agent steps are priced per message of a conversation, WhatsApp agent steps per
            //conversation
            List<AutomationFlowNode> lAgentSteps = lFlow.Nodes.Where(n => n.Type == "agent").ToList();
            lEstimate.AgentSteps = lAgentSteps.Count;
            if (lEstimate.AgentSteps > 0)
            {
                AgentSettings lAgentSettings = AgentSettings.Load(ConnectedUser, aOwnerId);
                bool lWhatsAppReady = ConnectedUser.WhatsAppFactory.IsConfigured(aOwnerId);
                // UsesWhatsApp decides per step from its channel setting and whether WhatsApp is
                // configured for the owner; every other agent step is priced as SMS.
                lEstimate.AgentWhatsAppSteps = lAgentSteps.Count(n => lAgentSettings.UsesWhatsApp(n.Cfg?.Value<string>("channel"), lWhatsAppReady));
                int lSmsAgentSteps = lEstimate.AgentSteps - lEstimate.AgentWhatsAppSteps;
                if (lSmsAgentSteps > 0)
                {
                    (lEstimate.AgentMessagesPerConversation, lEstimate.AgentAverageFromData) = AverageAgentMessages(aOwnerId);
                    // A fixed 0.80, eight messages at the 0.10 rate. The per-run cost uses the
                    // averaged message count instead: one SMS agent step at 3 messages adds 0.30.
                    lEstimate.AgentRepliedCost = 0.80m;
                    lEstimate.CostPerRun += lSmsAgentSteps * lEstimate.AgentMessagesPerConversation * 0.10m;
                }
                if (lEstimate.AgentWhatsAppSteps > 0)
                {
                    (lEstimate.AgentConversationsPerMember, lEstimate.AgentConversationsFromData) = AverageAgentConversations(aOwnerId);
                    // A fixed figure shown alongside the estimate. The per-run cost uses the
                    // average: two WhatsApp agent steps at 1.6 conversations per member add 2 ×
                    // 1.6 × 0.10 = 0.32.
                    lEstimate.AgentWhatsAppRepliedCost = 0.20m;
                    lEstimate.CostPerRun += lEstimate.AgentWhatsAppSteps * lEstimate.AgentConversationsPerMember * 0.10m;
                }
            }

            // GrantSteps counts every grant step, but only vouchers and free subscription grants
            // add value.
            foreach (AutomationFlowNode lGrant in lFlow.Nodes.Where(n => AutomationStepTypes.GrantSteps.Contains(n.Type)))
            {
                lEstimate.GrantSteps++;
                if (lGrant.Type == "voucher")
                {
                    // A voucher without an amount adds 0.
                    lEstimate.GrantValuePerRun += lGrant.Cfg?.Value<decimal?>("amount") ?? 0;
                }
                else if (lGrant.Type == "sub" && (lGrant.Cfg?.Value<bool?>("free") ?? true))
                {
                    // A subscription grant counts as free unless its config says free: false. Its
                    // value is the subscription's amount, and an unknown subId adds nothing.
                    Subscription lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(lGrant.Cfg?.Value<int?>("subId") ?? 0);
                    if (lSubscription != null)
                    {
                        lEstimate.GrantValuePerRun += lSubscription.get_Amount(true);
                    }
                }
            }

            // Per-run cost times reach: 30 members a month at 0.30 cost 9.00 a month, and a
            // backlog of 12 costs 3.60 once.
            lEstimate.MonthlyCost = lEstimate.PerMonth * lEstimate.CostPerRun;
            lEstimate.BacklogCost = lEstimate.Backlog * lEstimate.CostPerRun;

            // The owner's own budget and stop setting. Spending counts automation SMS sent since
            // the first day of the current month at 0.10 each.
            AutomationSettings lSettings = AutomationSettings.Load(ConnectedUser, aOwnerId);
            lEstimate.MonthlyBudget = lSettings.MonthlyBudget;
            lEstimate.StopOnLimit = lSettings.StopOnLimit;
            lEstimate.SpentThisMonth = new AutomationGuard(ConnectedUser).CountAutomationSms(aOwnerId, null, new DateTime(Now.Year, Now.Month, 1)) * 0.10m;
            return lEstimate;
        }

        /// <summary>
        /// How many credits one WhatsApp agent conversation consumes on average: one per day the
        /// conversation spanned, at most its number of turns, over the conversations that closed.
        /// One is the fallback while there is too little history.
        /// </summary>
        private (decimal, bool) AverageAgentConversations(int aOwnerId)
        {
            try
            {
                // Each status-2 WhatsApp thread (channel 2) costs one credit per started day,
                // capped at its turns. A thread opened 50 hours before its last outbound message
                // spans 1 + 50/24 = 3 days, so 5 turns count 3 credits and 2 turns count 2. A
                // missing last outbound time counts as a single day.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT COUNT(*), ISNULL(SUM(CASE WHEN t.channel = 2 AND t.turns > 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24\r\n" +
                        "            THEN 1 + ISNULL(DATEDIFF(hour, t.opened_on, t.last_outbound_on), 0) / 24\r\n" +
                        "            ELSE t.turns END), 0)\n" +
                    "FROM Automation.STAGENTTHREAD t\n" +
                    "WHERE t.owner_id = @owner_id AND t.status = 2 AND t.turns > 0 AND t.channel = 2", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    using (SqlDataReader lData = lCommand.ExecuteReader())
                    {
                        if (lData.Read())
                        {
                            int lConversations = lData.GetInt32(0);
                            int lCredits = Convert.ToInt32(lData.GetValue(1));
                            // Below 20 conversations the data is ignored. Otherwise 25
                            // conversations with 40 credits give 1.6, rounded to one decimal; the
                            // decimal cast keeps the fraction.
                            if (lConversations >= AgentMinConversations)
                            {
                                return (Math.Round((decimal) lCredits / lConversations, 1), true);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception from connecting, querying or reading lands here, giving the default of
            // one and a false from-data flag.
            return (AgentDefaultConversations, false);
        }

        /// <summary>
        /// How many messages one agent conversation sends on average: the turns of the conversations
        /// that closed over how many they were. 3 (AgentDefaultMessages) is the fallback while there
        /// is too little history.
        /// </summary>
        private (decimal, bool) AverageAgentMessages(int aOwnerId)
        {
            try
            {
                // Unlike the WhatsApp average, threads of every channel count, and each counts all
                // its turns.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "\nSELECT COUNT(*), ISNULL(SUM(t.turns), 0)\n" +
                    "FROM Automation.STAGENTTHREAD t\n" +
                    "WHERE t.owner_id = @owner_id AND t.status = 2 AND t.turns > 0", lConnection))
                {
                    lCommand.CommandTimeout = 60;
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    using (SqlDataReader lData = lCommand.ExecuteReader())
                    {
                        if (lData.Read())
                        {
                            int lConversations = lData.GetInt32(0);
                            int lCredits = Convert.ToInt32(lData.GetValue(1));
                            // 30 threads with 96 turns give 3.2 messages per conversation.
                            if (lConversations >= AgentMinConversations)
                            {
                                return (Math.Round((decimal) lCredits / lConversations, 1), true);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Errors are swallowed here too; the default of 3 comes back with false.
            return (AgentDefaultMessages, false);
        }

        /// <summary>
        /// A failed club lookup, a missing club or a club without a description all yield an empty
        /// name.
        /// </summary>
        private string ClubName(int aOwnerId)
        {
            try
            {
                return ConnectedUser.Clubs.FindByClubId(aOwnerId)?.Description ?? "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// How long a message ends up, replaced the way the engine will replace it: the club's own
        /// name and sample member data stand in for the merge codes, links take ninety characters,
        /// and anything else between square brackets takes ten characters.
        /// </summary>
        public static int EstimateSmsLength(string aBody, string aClubName)
        {
            // A null or empty body measures 0, though EstimateSmsParts still counts it as one
            // part.
            if (string.IsNullOrEmpty(aBody))
            {
                return 0;
            }
            // Merge codes take fixed sample values: [MEMBERFIRSTNAME] counts 9 characters,
            // [MEMBERNAME] 12 and [MEMBERID] 5.
            string lMessage = aBody.Replace("[CLUBNAME]", string.IsNullOrEmpty(aClubName) ? "TorveNo" : aClubName)
                .Replace("[MEMBERFIRSTNAME]", "Frederick")
                .Replace("[MEMBERNAME]", "Vanderstraat")
                .Replace("[MEMBERID]", "12345");
            // URL codes are replaced before the general pattern, so a code such as [BOOKING_URL]
            // takes 90 characters rather than 10. The lowercase x fill is not matched again, and a
            // code with digits or lowercase letters keeps its typed length.
            lMessage = System.Text.RegularExpressions.Regex.Replace(lMessage, @"\[[A-Z_\-]*URL\]", new string('x', 90));
            lMessage = System.Text.RegularExpressions.Regex.Replace(lMessage, @"\[[A-Z_]+\]", new string('x', 10));
            // 'Hi [MEMBERFIRSTNAME], book at [BOOKING_URL]' becomes 22 characters plus 90 x's, so
            // 112.
            return lMessage.Length;
        }

        public static int EstimateSmsParts(string aBody, string aClubName)
        {
            int lLength = EstimateSmsLength(aBody, aClubName);
            // 160 characters per part, rounded up and at least one: 112 gives 1, 161 gives 2, and
            // 0 gives 1.
            return Math.Max(1, (int) Math.Ceiling(lLength / 160d));
        }

        /// <summary>
        /// The window used when the trigger config has no param. An unlisted trigger gets 0, which
        /// also leaves Backfill without a payload.
        /// </summary>
        private static int DefaultParam(int aEvent)
        {
            switch ((AutomationTriggerType) aEvent)
            {
                case AutomationTriggerType.NoFirstCheckIn:
                    return 7;
                case AutomationTriggerType.MembershipExpiring:
                    return 14;
                case AutomationTriggerType.NoCheckInXDays:
                    return 30;
                case AutomationTriggerType.FormerMember:
                    return 6;
                case AutomationTriggerType.NoReservationXDays:
                    return 21;
                case AutomationTriggerType.AgeReached:
                    return 100;
                case AutomationTriggerType.ReservationMilestone:
                    return 10;
                case AutomationTriggerType.LeadAppointmentBeforeStart:
                    return 24;
                case AutomationTriggerType.LeadClosedNoSignup:
                    return 30;
                case AutomationTriggerType.NoFutureReservation:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Per trigger: how many members the automation addresses per month (counted over a recent
        /// period and divided by its length in months), how many it addresses right away when
        /// switched on, and whether there is any history to stand on.
        /// </summary>
        private (int, int, bool) CountReach(int aOwnerId, AutomationTriggerType aTrigger, int aParam, string aUnit, JObject aTriggerCfg)
        {
            // Lead and reservation triggers have their own counters; only member triggers go
            // through the paired per-month and backfill SELECTs below.
            if (AutomationTriggerTypes.IsLeadTrigger(aTrigger))
            {
                return CountLeadReach(aOwnerId, aTrigger, aTriggerCfg);
            }
            if (AutomationReservationEvents.IsReservationTrigger(aTrigger))
            {
                return CountReservationReach(aOwnerId, aTrigger, aTriggerCfg);
            }
            string lBackfill = WithProducts(BackfillSelect(aTrigger), aTriggerCfg);
            // A member trigger without a backfill query has no estimate: 0, 0 and no history.
            if (lBackfill == null)
            {
                return (0, 0, false);
            }
            (string lPerMonth, int lMonthly) = PerMonthSelect(aTrigger);
            lPerMonth = WithProducts(lPerMonth, aTriggerCfg);

            if (aTrigger == AutomationTriggerType.MembershipExpiring && (aTriggerCfg?.Value<bool?>("skipAutoRenew") ?? false))
            {
                //members whose membership renews automatically are left out
                string lSkipInner = " o INNER JOIN Member.STMEMBER mr ON mr.member_id = o.member_id WHERE NOT "
                    + AutomationDailyScan.RenewsAutomaticallySql("o.member_id", AutomationDailyScan.ProductFilter(aTriggerCfg));
                // Both queries are wrapped as subquery o and filtered through
                // RenewsAutomaticallySql with the same product filter, so the monthly and
                // immediate counts leave out the same members.
                lPerMonth = "SELECT o.member_id FROM (" + lPerMonth + ")" + lSkipInner;
                lBackfill = "SELECT o.member_id FROM (" + lBackfill + ")" + lSkipInner;
            }
            // The mark only enters a query that refers to @mark, the FormerMember backfill, which
            // looks at memberships ending in the thirty days up to it.
            DateTime lFormerDate = AutomationDailyScan.FormerTargetDate(Now.Date, aParam, aUnit);
            // Integer division truncates: 29 members over 3 months give 9 a month, and 1,200
            // members with a birthday give 100.
            return (CountCandidates(aOwnerId, lPerMonth, aParam, lFormerDate, aTriggerCfg) / lMonthly,
                CountCandidates(aOwnerId, lBackfill, aParam, lFormerDate, aTriggerCfg), true);
        }

        private (int, int, bool) CountReservationReach(int aOwnerId, AutomationTriggerType aTrigger, JObject aCfg)
        {
            // Reads an array of ids from the config. A missing array gives an empty list; null
            // entries are dropped, duplicates removed, and at most 200 kept.
            List<int> Ints(JObject o, string p) => ((o?[p] as JArray) ?? new JArray()).Select(t => (int?)t).Where(i => i.HasValue).Select(i => i.Value).Distinct().Take(200).ToList();
            List<int> lCalGroups = Ints(aCfg, "calGroupIds");
            List<int> lSetGroups = Ints(aCfg, "setGroupIds");
            // Set ids stay strings and are bound as @set0, @set1 and so on, while the integer
            // group ids are written into the SQL directly.
            List<string> lSetIds = ((aCfg?["setIds"] as JArray) ?? new JArray()).Select(t => (string) t).Where(s => !string.IsNullOrEmpty(s)).Distinct().Take(200).ToList();
            bool lLeadJourney = AutomationTriggerTypes.IsLeadJourney((int) aTrigger, aCfg);
            //lead journeys count trial visits (a sale without a member), the others member
            //reservations; the group and set filters apply to both
            string lScanFilter = " AND " + (lLeadJourney ? "ISNULL(ms.member_id, 0) = 0 AND ms.sale_id > 0" : "ms.member_id > 0")
                + (lCalGroups.Count > 0 ? " AND c.cal_group_id IN (" + string.Join(",", lCalGroups) + ")" : "")
                + (lSetGroups.Count > 0 ? " AND s.group_id IN (" + string.Join(",", lSetGroups) + ")" : "")
                + (lSetIds.Count > 0 ? " AND c.plan_set_id IN (" + string.Join(",", lSetIds.Select((_, i) => "@set" + i)) + ")" : "");
            int lWithinHours = aCfg?.Value<int?>("withinHours") ?? 0;
            int lParam = aCfg?.Value<int?>("param") ?? 0;
            // Three triggers have fixed counting queries that do not use the scan filter built
            // above. WaitlistJoined counts waitlist rows booked in the last ninety days, and
            // WaitlistExpired those whose class started then. ReservationMilestone counts
            // reservations that are a member's Nth non-cancelled one by sequence number and were
            // booked in the last ninety days, with N from @param. Any other trigger leaves lQuery
            // null and uses the general count below.
            string lQuery = aTrigger switch
            {
                AutomationTriggerType.WaitlistJoined =>
                    @"
SELECT COUNT(*) FROM Member.STMEMBERSETWAIT ms
INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id
LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id
WHERE g.owner_id = @owner_id AND ms.booked_on >= DATEADD(day, -90, @today) AND ms.booked_on < @today",
                AutomationTriggerType.WaitlistExpired =>
                    @"
SELECT COUNT(*) FROM Member.STMEMBERSETWAIT ms
INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id
LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id
WHERE g.owner_id = @owner_id AND c.start_date >= DATEADD(day, -90, @today) AND c.start_date < @today",
                AutomationTriggerType.ReservationMilestone =>
                    @"
SELECT COUNT(*) FROM (SELECT ms.booked_on, ROW_NUMBER() OVER (PARTITION BY ms.member_id ORDER BY ms.set_sequence_no) AS nr
                      FROM Member.STMEMBERSET ms WHERE ms.member_id IN (SELECT member_id FROM Member.STMEMBER WHERE owner = @owner_id)
                        AND ISNULL(ms.cancelled, 0) = 0) x
WHERE x.nr = @param AND x.booked_on >= DATEADD(day, -90, @today)",
                _ => null,
            };

            if (aTrigger == AutomationTriggerType.ReservationCappedUse || aTrigger == AutomationTriggerType.ReservationCappedLastUse)
            {
                //capped-use triggers: a dry run of the bare trigger over thirty days counts who
                //would enter
                AutomationFlow lCountFlow = new AutomationFlow();
                // The config is deep-cloned so the caller's JObject stays unchanged. Setting
                // reentry to every lets the dry run count repeated entries; Entered over its 30
                // days stands for one month, the backlog is 0, and Supported decides whether there
                // is history.
                JObject lCountCfg = (JObject) (aCfg?.DeepClone() ?? new JObject());
                lCountCfg["event"] = (int) aTrigger;
                lCountCfg["reentry"] = "every";
                lCountFlow.Nodes.Add(new AutomationFlowNode { Id = "t", Type = "trigger", Cfg = lCountCfg });
                AutomationDryRunResult lDryRun = new AutomationRunner(ConnectedUser).DryRun(aOwnerId, 0, lCountFlow, 30);
                return (lDryRun.Entered, 0, lDryRun.Supported);
            }
            if (aTrigger == AutomationTriggerType.NoReservationXDays || aTrigger == AutomationTriggerType.NoFutureReservation)
            {
                //members with a current membership whose last day is at least N days behind: those
                //that crossed it within the last month per month, all of them right away
                int lDays = lParam > 0 ? lParam : (aTrigger == AutomationTriggerType.NoReservationXDays ? 21 : 1);
                //no-reservation looks at the last booking, no-future at the start of the last class booked
                string lLast = aTrigger == AutomationTriggerType.NoReservationXDays
                    ? @"SELECT ms.member_id, CAST(MAX(ms.booked_on) AS date) AS last_day FROM Member.STMEMBERSET ms WHERE ms.member_id > 0 AND ISNULL(ms.cancelled, 0) = 0 GROUP BY ms.member_id"
                    : @"SELECT ms.member_id, CAST(MAX(c.start_date) AS date) AS last_day FROM Member.STMEMBERSET ms INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id WHERE ms.member_id > 0 AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL GROUP BY ms.member_id";
                // With x = 21, a last day from 51 to 22 days ago counts toward the month, and any
                // last day more than 21 days ago counts toward the backlog. Only unblocked members
                // with a current membership that is not sub_type 3 count, and this path bypasses
                // the opt-in and segment filters of CountCandidates.
                string lScan = @"
SELECT SUM(CASE WHEN b.last_day >= DATEADD(day, -30 - @x, @today) AND b.last_day < DATEADD(day, -@x, @today) THEN 1 ELSE 0 END),
       SUM(CASE WHEN b.last_day < DATEADD(day, -@x, @today) THEN 1 ELSE 0 END)
FROM Member.STMEMBER m INNER JOIN (" + lLast + @") b ON b.member_id = m.member_id
WHERE m.owner = @owner_id AND m.block = 0 AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND CONVERT(date, a.sub_begin) <= @today
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))";
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(lScan, lConnection) { CommandTimeout = 180 })
                {
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@today", Now.Date);
                    lCommand.Parameters.AddWithValue("@x", lDays);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        // SUM over no rows returns NULL, which is read as 0. The counts are not
                        // divided, since the first already covers thirty days.
                        lReader.Read();
                        return (lReader.IsDBNull(0) ? 0 : lReader.GetInt32(0), lReader.IsDBNull(1) ? 0 : lReader.GetInt32(1), true);
                    }
                }
            }
            // Moved reservations get no estimate.
            if (aTrigger == AutomationTriggerType.ReservationMoved)
            {
                return (0, 0, false);
            }

            // Each trigger narrows the ninety-day reservation scan. ReservationCancelledByMember
            // with withinHours 12 keeps cancellations made at most 720 minutes before the class
            // started. ReservationNoShow counts only absences at finished classes where someone
            // else was marked present. FirstReservation keeps rows with no earlier sequence number
            // for the same member, or for the same member-less sale in a lead journey.
            string lScanRange = aTrigger switch
            {
                //the reservation a promotion granted
                AutomationTriggerType.WaitlistPromoted => lScanFilter + " AND ms.log_type = " + ((int) LogType.WaitingList).ToString(),
                AutomationTriggerType.ActivityCancelledByClub => lScanFilter + " AND c.cancelled = 1",
                AutomationTriggerType.ReservationCancelledByMember => lScanFilter + " AND ms.cancelled = 1 AND ISNULL(ms.cancelled_by, 0) = 0"
                    + (lWithinHours > 0 ? " AND DATEDIFF(minute, ms.cancelled_on, c.start_date) <= " + (lWithinHours * 60).ToString() : ""),
                AutomationTriggerType.ReservationNoShow => lScanFilter + " AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(ms.present, 0) = 0 AND c.stop_date < @today"
                    + " AND EXISTS (SELECT 1 FROM Member.STMEMBERSET p WHERE p.cal_id = ms.cal_id AND p.present = 1)",
                AutomationTriggerType.ReservationAttended => lScanFilter + " AND ms.present = 1",
                AutomationTriggerType.FirstReservation => lScanFilter + " AND ISNULL(ms.cancelled, 0) = 0 AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSET e WHERE e.set_sequence_no < ms.set_sequence_no" + (lLeadJourney ? " AND e.sale_id = ms.sale_id AND ISNULL(e.member_id, 0) = 0)" : " AND e.member_id = ms.member_id)"),
                AutomationTriggerType.ReservationAfterEnd => lScanFilter + ((aCfg?.Value<bool?>("onlyAttended") ?? false) ? " AND ms.present = 1" : " AND ISNULL(ms.cancelled, 0) = 0"),
                _ => lScanFilter + " AND ISNULL(ms.cancelled, 0) = 0",
            };
            // The general query counts reservations booked in the ninety days before today,
            // matched to the owner through the calendar group. The set join is a left join, so
            // classes without a set still count unless a set filter asks for one.
            string lCountQuery = lQuery ?? (@"
SELECT COUNT(*) FROM Member.STMEMBERSET ms
INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id
LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id
WHERE g.owner_id = @owner_id AND ms.booked_on >= DATEADD(day, -90, @today) AND ms.booked_on < @today" + lScanRange);
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lCountQuery, lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@today", Now.Date);
                // @param matters only to the milestone query; it is bound for every query and
                // defaults to 10.
                lCommand.Parameters.AddWithValue("@param", lParam > 0 ? lParam : 10);
                for (int i = 0; i < lSetIds.Count; i++)
                {
                    lCommand.Parameters.AddWithValue("@set" + i, lSetIds[i]);
                }
                // Ninety days over 3 months: 300 matching reservation rows give 100 a month. Rows
                // are counted rather than distinct members, and reservation triggers report no
                // backlog.
                return ((int) lCommand.ExecuteScalar() / 3, 0, true);
            }
        }

        private (int, int, bool) CountLeadReach(int aOwnerId, AutomationTriggerType aTrigger, JObject aTriggerCfg)
        {
            JArray lFormIds = aTriggerCfg?.Value<JArray>("formIds") ?? new JArray();
            // Form ids must be positive integers. Duplicates drop out, at most 100 are kept, and
            // they are written into the query as literals; an empty list counts every form.
            List<int> lForms = lFormIds.Select(t => (int?) t).Where(i => i.HasValue && i.Value > 0).Select(i => i.Value).Distinct().Take(100).ToList();
            string lQuery;
            // Appointment reminders are counted per month by AutomationLeadAppointments; a SQL
            // error there yields zeros with no history rather than an exception.
            if (aTrigger == AutomationTriggerType.LeadAppointmentBeforeStart)
            {
                try
                {
                    return (AutomationLeadAppointments.CountPerMonth(ConnectedUser, aOwnerId), 0, true);
                }
                catch (SqlException)
                {
                    return (0, 0, false);
                }
            }
            // Each query counts lead events over the last ninety days, so the result is divided by
            // 3. A lead trigger not listed here has no estimate.
            switch (aTrigger)
            {
                case AutomationTriggerType.NewLeadCreated:
                    lQuery = @"SELECT COUNT(*) FROM Sales.STSALE WHERE owner_id = @owner_id AND created_on >= DATEADD(day, -90, @today)";
                    break;
                case AutomationTriggerType.LeadFormSubmitted:
                    // Only submissions tied to a sale but not to a member count.
                    lQuery = @"SELECT COUNT(*) FROM Forms.STFORMSUBMISSION WHERE owner_id = @owner_id AND sale_id IS NOT NULL AND member_id IS NULL AND created_on >= DATEADD(day, -90, @today)"
                        + (lForms.Count > 0 ? " AND form_id IN (" + string.Join(",", lForms) + ")" : "");
                    break;
                case AutomationTriggerType.LeadClosedNoSignup:
                    // Sales with status 2, no member and a result other than 6 or 7 count, dated
                    // by their latest finished step.
                    lQuery = @"SELECT COUNT(*) FROM Sales.STSALE s WHERE s.owner_id = @owner_id AND s.sale_status = 2 AND ISNULL(s.member_id, 0) = 0 AND ISNULL(s.sale_result, 0) NOT IN (6, 7) AND (SELECT MAX(x.finished_date) FROM Sales.STSALESTEP x WHERE x.sale_id = s.sale_id) >= DATEADD(day, -90, @today)";
                    break;
                default:
                    return (0, 0, false);
            }
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection) { CommandTimeout = 60 })
                {
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@today", Now.Date);
                    // 45 leads in ninety days give 15 a month; lead triggers report no backlog,
                    // and a SQL error gives zeros with no history.
                    return ((int) lCommand.ExecuteScalar() / 3, 0, true);
                }
            }
            catch (SqlException)
            {
                return (0, 0, false);
            }
        }

        private const string ProductsMarker = "/*products*/";
        /// <summary>
        /// Fills the two markers in a SELECT: the products marker with a clause on alias mp built
        /// from the config's product filter, and the origin marker with OriginClause. A null SELECT
        /// comes back null through the null-conditional chain, which CountReach and Backfill read
        /// as no query.
        /// </summary>
        private static string WithProducts(string aSelect, JObject aTriggerCfg)
        {
            return aSelect?.Replace(ProductsMarker, AutomationDailyScan.ProductClause(AutomationDailyScan.ProductFilter(aTriggerCfg), "mp")).Replace(OriginMarker, OriginClause(aTriggerCfg));
        }

        /// <summary>
        /// Narrows new-member queries by who created the member. Origin staff keeps staff
        /// registrations, self keeps the rest, and any other value or a missing config adds
        /// nothing.
        /// </summary>
        private static string OriginClause(JObject aTriggerCfg)
        {
            return (aTriggerCfg?.Value<string>("origin")) switch
            {
                "staff" => " AND " + MemberFactory.StaffRegistrationSql("m.created_by"),
                "self" => " AND NOT " + MemberFactory.StaffRegistrationSql("m.created_by"),
                _ => "",
            };
        }

        private const string OriginMarker = "/*origin*/";
        /// <summary>
        /// Per-month queries for member triggers, paired with the months they span. Their windows
        /// differ from BackfillSelect: NewMemberRegistered looks back ninety days here and seven
        /// days there.
        /// </summary>
        private static (string, int) PerMonthSelect(AutomationTriggerType aTrigger)
        {
            switch (aTrigger)
            {
                case AutomationTriggerType.NewMemberRegistered:
                    return (@"
                SELECT m.member_id FROM Member.STMEMBER m
                WHERE m.owner = @owner_id AND m.block = 0 AND m.created_on >= DATEADD(day, -90, @today)" + OriginMarker, 3);
                // With param 30, recency must lie between 120 and 31 days before today, so members
                // crossing the inactivity mark are gathered over a ninety-day span.
                case AutomationTriggerType.NoCheckInXDays:
                    //recency is the later of the last visit and the end of the last finished
                    //suspension; members suspended today are left out, and only members with a
                    //current membership count
                    return (@"
                SELECT m.member_id FROM Member.STMEMBER m
                WHERE m.owner = @owner_id AND m.block = 0 AND m.last_visit IS NOT NULL
                  AND (SELECT MAX(v.d) FROM (VALUES (CONVERT(date, m.last_visit)),
                  ((SELECT MAX(CONVERT(date, fe.suspend_to)) FROM Member.STMEMBERSUSPEND fe
                    WHERE fe.member_id = m.member_id AND CONVERT(date, fe.suspend_to) < @today))) v(d)) >= DATEADD(day, -90 - @param, @today)
                  AND (SELECT MAX(v.d) FROM (VALUES (CONVERT(date, m.last_visit)),
                  ((SELECT MAX(CONVERT(date, fe.suspend_to)) FROM Member.STMEMBERSUSPEND fe
                    WHERE fe.member_id = m.member_id AND CONVERT(date, fe.suspend_to) < @today))) v(d)) < DATEADD(day, -@param, @today)
                  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSUSPEND fz
                  WHERE fz.member_id = m.member_id
                    AND CONVERT(date, fz.suspend_from) <= @today AND CONVERT(date, fz.suspend_to) >= @today)
                  AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND CONVERT(date, a.sub_begin) <= @today
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))", 3);
                case AutomationTriggerType.NoFirstCheckIn:
                    //no check-in ever, a first membership that began within the last ninety days,
                    //and a membership that is current today
                    return (@"
                SELECT m.member_id FROM Member.STMEMBER m
                INNER JOIN (SELECT mp.member_id, MIN(mp.sub_begin) AS first_begin FROM Member.STMEMBERPAY mp
                            WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL GROUP BY mp.member_id) p ON p.member_id = m.member_id
                WHERE m.owner = @owner_id AND m.block = 0 AND ISNULL(m.count_visits, 0) = 0
                  AND p.first_begin >= DATEADD(day, -90, @today)
                  AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND CONVERT(date, a.sub_begin) <= @today
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))", 3);
                case AutomationTriggerType.Birthday:
                    return (@"
                SELECT m.member_id FROM Member.STMEMBER m
                WHERE m.owner = @owner_id AND m.block = 0 AND m.birthday IS NOT NULL", 12);
                // The per-month window is a fixed ninety days ahead, while the backfill uses the
                // trigger's param. The products marker narrows the memberships considered in both.
                case AutomationTriggerType.MembershipExpiring:
                    //the last end of the member's memberships falls within the next ninety days
                    return (@"
                SELECT p.member_id FROM (SELECT mp.member_id, MAX(mp.sub_end) AS last_end
                    FROM Member.STMEMBERPAY mp
                    WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL/*products*/
                    GROUP BY mp.member_id) p
                WHERE p.last_end BETWEEN @today AND DATEADD(day, 90, @today)", 3);
                // The last membership ended within the last ninety days and nothing other than
                // sub_type 3 is current. Only members without a parent member count.
                case AutomationTriggerType.FormerMember:
                    return (@"
                SELECT m.member_id FROM Member.STMEMBER m
                INNER JOIN (SELECT mp.member_id, MAX(mp.sub_end) AS last_end FROM Member.STMEMBERPAY mp
                            WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL GROUP BY mp.member_id) p ON p.member_id = m.member_id
                WHERE m.owner = @owner_id AND m.block = 0 AND m.parent_member_id IS NULL
                  AND p.last_end >= DATEADD(day, -90, @today) AND p.last_end < @today
                  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))", 3);
                // Other triggers have no per-month query; the 1 keeps the division in CountReach
                // defined, and the null makes the count 0.
                default:
                    return (null, 1);
            }
        }

        private int CountCandidates(int aOwnerId, string aMemberSelect, int aParam, DateTime aMark, JObject aTriggerCfg)
        {
            if (aMemberSelect == null)
            {
                return 0;
            }
            if (mOptInOnly)
            {
                // The opt-in wrapper keeps members with newsletter = 1, driven by the instance
                // flag that GetEstimate sets.
                aMemberSelect = "SELECT o.member_id FROM (" + aMemberSelect + ") o INNER JOIN Member.STMEMBER mo ON mo.member_id = o.member_id WHERE mo.newsletter = 1";
            }
            string lAudience = aTriggerCfg?.Value<string>("audience") ?? "all";
            bool lSegment = lAudience == "segment";
            JArray lRules = lSegment ? aTriggerCfg?.Value<JArray>("segment") : null;
            // Audience all, a missing config, or a segment without rules falls back to the plain
            // distinct count.
            if (!lSegment || lRules == null || lRules.Count == 0)
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("SELECT COUNT(DISTINCT s.member_id) FROM (" + aMemberSelect + ") s", lConnection))
                {
                    lCommand.CommandTimeout = 120;
                    lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCommand.Parameters.AddWithValue("@today", Now.Date);
                    lCommand.Parameters.AddWithValue("@now", Now);
                    if (aMemberSelect.Contains("@param"))
                    {
                        lCommand.Parameters.AddWithValue("@param", aParam);
                    }
                    if (aMemberSelect.Contains("@mark"))
                    {
                        lCommand.Parameters.AddWithValue("@mark", aMark);
                    }
                    return (int) lCommand.ExecuteScalar();
                }
            }

            //With a segment, every candidate's facts are loaded and a candidate counts only when
            //the segment's rules admit them.
            AutomationRuleEvaluator lEvaluator = new AutomationRuleEvaluator(ConnectedUser);
            // Rules combine with AND unless the config names another segmentLogic. The same
            // parameters are bound through the callback, checked against the text of the command
            // LoadFactsBulk runs.
            string lLogic = aTriggerCfg?.Value<string>("segmentLogic") ?? "AND";
            // Each loaded fact set counts once when Evaluate admits it under the rules.
            return lEvaluator.LoadFactsBulk(aOwnerId, aMemberSelect, lCommand =>
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@today", Now.Date);
                lCommand.Parameters.AddWithValue("@now", Now);
                if (lCommand.CommandText.Contains("@param"))
                {
                    lCommand.Parameters.AddWithValue("@param", aParam);
                }
                if (lCommand.CommandText.Contains("@mark"))
                {
                    lCommand.Parameters.AddWithValue("@mark", aMark);
                }
            }).Count(f => lEvaluator.Evaluate(lRules, lLogic, f));
        }

        /// <summary>
        /// The members the automation would address if it were switched on today, per trigger;
        /// null where the trigger has no backfill.
        /// </summary>
        private static string BackfillSelect(AutomationTriggerType aTrigger)
        {
            // Unlike PerMonthSelect, these queries take their window from @param or @mark rather
            // than a fixed ninety days.
            switch (aTrigger)
            {
                case AutomationTriggerType.NewMemberRegistered:
                    //the registrations of the past week
                    return @"
                SELECT m.member_id FROM Member.STMEMBER m
                WHERE m.owner = @owner_id AND m.block = 0 AND m.created_on >= DATEADD(day, -7, @today)" + OriginMarker;
                // Recency is the later of the last visit and the end of the last finished
                // suspension. Members whose recency lies more than param days back, who are not
                // suspended today and who hold a current membership count.
                case AutomationTriggerType.NoCheckInXDays:
                    return @"
                SELECT m.member_id FROM Member.STMEMBER m
                WHERE m.owner = @owner_id AND m.block = 0 AND m.last_visit IS NOT NULL
                  AND (SELECT MAX(v.d) FROM (VALUES (CONVERT(date, m.last_visit)),
                  ((SELECT MAX(CONVERT(date, fe.suspend_to)) FROM Member.STMEMBERSUSPEND fe
                    WHERE fe.member_id = m.member_id AND CONVERT(date, fe.suspend_to) < @today))) v(d)) < DATEADD(day, -@param, @today)
                  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSUSPEND fz
                  WHERE fz.member_id = m.member_id
                    AND CONVERT(date, fz.suspend_from) <= @today AND CONVERT(date, fz.suspend_to) >= @today)
                  AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND CONVERT(date, a.sub_begin) <= @today
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))";
                case AutomationTriggerType.NoFirstCheckIn:
                    //no check-in ever, a first membership that began at least the window ago, and a
                    //membership that is current today
                    return @"
                SELECT m.member_id FROM Member.STMEMBER m
                INNER JOIN (SELECT mp.member_id, MIN(mp.sub_begin) AS first_begin FROM Member.STMEMBERPAY mp
                            WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL GROUP BY mp.member_id) p ON p.member_id = m.member_id
                WHERE m.owner = @owner_id AND m.block = 0 AND ISNULL(m.count_visits, 0) = 0
                  AND CONVERT(date, p.first_begin) <= DATEADD(day, -@param, @today)
                  AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND CONVERT(date, a.sub_begin) <= @today
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))";
                // Only today's birthdays count, so members born on 29 February match only in leap
                // years.
                case AutomationTriggerType.Birthday:
                    return @"
                SELECT m.member_id FROM Member.STMEMBER m
                WHERE m.owner = @owner_id AND m.block = 0 AND m.birthday IS NOT NULL
                  AND MONTH(m.birthday) = MONTH(@today) AND DAY(m.birthday) = DAY(@today)";
                // Memberships whose latest end lies between today and param days ahead: with the
                // default that is the next 14 days.
                case AutomationTriggerType.MembershipExpiring:
                    return @"
                SELECT p.member_id FROM (SELECT mp.member_id, MAX(mp.sub_end) AS last_end
                    FROM Member.STMEMBERPAY mp
                    WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL/*products*/
                    GROUP BY mp.member_id) p
                WHERE p.last_end BETWEEN @today AND DATEADD(day, @param, @today)";
                // @mark comes from FormerTargetDate with the trigger's param and unit, bound by
                // CountReach or Backfill.
                case AutomationTriggerType.FormerMember:
                    //the last membership ended in the thirty days up to the mark, and nothing is
                    //current since
                    return @"
                SELECT m.member_id FROM Member.STMEMBER m
                INNER JOIN (SELECT mp.member_id, MAX(mp.sub_end) AS last_end FROM Member.STMEMBERPAY mp
                            WHERE mp.owner_id = @owner_id AND mp.deleted IS NULL GROUP BY mp.member_id) p ON p.member_id = m.member_id
                WHERE m.owner = @owner_id AND m.block = 0 AND m.parent_member_id IS NULL
                  AND CONVERT(date, p.last_end) BETWEEN DATEADD(day, -30, @mark) AND @mark
                  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))";
                case AutomationTriggerType.NoReservationXDays:
                    //no reservation for as many days as the inactivity window, with an active
                    //membership
                    return @"
                SELECT m.member_id FROM Member.STMEMBER m
                INNER JOIN (SELECT ms.member_id, MAX(ms.booked_on) AS last_on FROM Member.STMEMBERSET ms
                            WHERE ms.member_id > 0 AND ISNULL(ms.cancelled, 0) = 0 GROUP BY ms.member_id) b ON b.member_id = m.member_id
                WHERE m.owner = @owner_id AND m.block = 0 AND CAST(b.last_on AS date) < DATEADD(day, -@param, @today)
                  AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND CONVERT(date, a.sub_begin) <= @today
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))";
                case AutomationTriggerType.NoFutureReservation:
                    //the start of the last class the member booked lies more than the window
                    //behind, with an active membership
                    return @"
                SELECT m.member_id FROM Member.STMEMBER m
                INNER JOIN (SELECT ms.member_id, MAX(c.start_date) AS last_start FROM Member.STMEMBERSET ms
                            INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
                            WHERE ms.member_id > 0 AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL
                            GROUP BY ms.member_id) b ON b.member_id = m.member_id
                WHERE m.owner = @owner_id AND m.block = 0 AND CAST(b.last_start AS date) < DATEADD(day, -@param, @today)
                  AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY a
                  WHERE a.member_id = m.member_id AND a.deleted IS NULL
                    AND CONVERT(date, a.sub_begin) <= @today
                    AND (a.sub_end IS NULL OR CONVERT(date, a.sub_end) >= @today) AND NOT EXISTS (SELECT 1 FROM Member.STSUB cs WHERE cs.sub_id = a.sub_id AND cs.sub_type = 3))";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Queues the automation for all members it would reach right away, with the trigger's
        /// parameter captured in the payload. The entries are spread over the given number of days,
        /// and members that already have an unprocessed entry for the trigger are skipped.
        /// </summary>
        public int Backfill(int aOwnerId, AutomationDetail aDetail, int aSpreadDays)
        {
            // Group handling mirrors GetEstimate: the inserted counts of all owners are added up,
            // and with no owners it falls through to owner 0.
            if (aOwnerId == 0 && aDetail.OwnerId == 0)
            {
                //a group automation: backfill every owner of the group
                List<int> lOwners = AutomationFactory.GroupOwners(ConnectedUser);
                if (lOwners.Count > 0)
                {
                    return lOwners.Sum(c => Backfill(c, aDetail, aSpreadDays));
                }
            }
            AutomationFlowNode lTrigger = AutomationFlow.Parse(aDetail.DraftFlowJson).TriggerNode;
            int lEvent = lTrigger?.Cfg?.Value<int?>("event") ?? 0;
            int lParam = lTrigger?.Cfg?.Value<int?>("param") ?? DefaultParam(lEvent);
            string lUnit = AutomationDailyScan.NormalizeUnit(lTrigger?.Cfg?.Value<string>("unit"));
            // The same backfill SELECT as the estimate, with products and origin filled in. A
            // trigger without one inserts nothing and returns 0.
            string lSelect = WithProducts(BackfillSelect((AutomationTriggerType) lEvent), lTrigger?.Cfg);
            if (lSelect == null)
            {
                return 0;
            }
            // The automation id goes into the payload only for MembershipExpiring with a product
            // filter; otherwise 0 is passed.
            int lProductsAutomationId = lEvent == (int) AutomationTriggerType.MembershipExpiring && AutomationDailyScan.ProductFilter(lTrigger?.Cfg).Count > 0
                ? aDetail.AutomationId : 0;
            // The payload carries the window: param 30 gives {"param":30}, FormerMember adds its
            // unit, and MembershipExpiring uses ExpiringPayload. A param of 0 or less stores NULL.
            string lPayload = lParam > 0
                ? ((AutomationTriggerType) lEvent == AutomationTriggerType.FormerMember
                    ? "{\"param\":" + lParam + ",\"unit\":\"" + lUnit + "\"}"
                    : (AutomationTriggerType) lEvent == AutomationTriggerType.MembershipExpiring
                        ? AutomationDailyScan.ExpiringPayload(lParam, lProductsAutomationId)
                        : "{\"param\":" + lParam + "}")
                : null;
            // Each distinct member gets one row, with created_on times stepping evenly from now.
            // Three members over one day (1440 minutes) get now, now plus 480 and now plus 960
            // minutes. NULLIF guards the division, and members that already have an unprocessed
            // row for the same owner and trigger are skipped.
            string lSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, payload, created_on)
SELECT @owner_id, @trigger_type, s.member_id, @payload,
       CASE WHEN @spread_minutes = 0 THEN @now
            ELSE DATEADD(minute, ((ROW_NUMBER() OVER (ORDER BY s.member_id) - 1) * @spread_minutes) / NULLIF(COUNT(*) OVER (), 0), @now)
       END
FROM (SELECT DISTINCT member_id FROM (" + lSelect + @") x) s
WHERE NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.owner_id = @owner_id AND q.member_id = s.member_id
                    AND q.trigger_type = @trigger_type AND q.processed_on IS NULL)";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 300 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@trigger_type", lEvent);
                // A null payload is passed as DBNull so the column gets NULL.
                lCommand.Parameters.AddWithValue("@payload", (object) lPayload ?? System.DBNull.Value);
                lCommand.Parameters.AddWithValue("@now", Now);
                lCommand.Parameters.AddWithValue("@today", Now.Date);
                // Negative days count as 0, which puts every row at now.
                lCommand.Parameters.AddWithValue("@spread_minutes", Math.Max(0, aSpreadDays) * 1440);
                if (lSql.Contains("@param"))
                {
                    lCommand.Parameters.AddWithValue("@param", lParam);
                }
                if (lSql.Contains("@mark"))
                {
                    lCommand.Parameters.AddWithValue("@mark", AutomationDailyScan.FormerTargetDate(Now.Date, lParam, lUnit));
                }
                // Returns the number of queue rows inserted.
                return lCommand.ExecuteNonQuery();
            }
        }
    }
}
