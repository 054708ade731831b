/*
 * Checks an automation journey before it is saved and returns a list of findings, each an error or
 * a warning with a code, the node it concerns, a title and an explanation. Validate is the entry
 * point: it reads the trigger configuration, walks the flow graph through MessageBeforeAnyWait,
 * FindLoop and IsReachable, checks each node's settings, and then checks the goal, the exit
 * conditions and the journey group of the detail. Some checks look up data through the connected
 * user: calendar groups, planner message settings, parameters, email templates, database jobs,
 * attendance counts and peer journeys. When one of those lookups throws, the exception is
 * swallowed and that check simply adds no finding.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    //Controleert een journey voor hij actief wordt, en geeft reden
    /// <summary>
    /// Reads a flow the way the executor would read it, and says what would go wrong BEFORE a member enters the journey.
    /// Nothing is written and nothing is sent.
    /// </summary>
    public class AutomationValidator : BusinessObject
    {
        /// <summary>
        /// The connected user supplies the database connection and every settings lookup the checks
        /// use, so it has to be set before Validate runs.
        /// </summary>
        public AutomationValidator(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Does a breadth-first search from the trigger and returns true as soon as a message step
        /// can be reached without passing a wait or wait_until node. For example, trigger →
        /// condition → email gives true, while trigger → wait → email gives false. Without a
        /// trigger it returns false.
        /// </summary>
        private static bool MessageBeforeAnyWait(AutomationFlow aFlow)
        {
            AutomationFlowNode lTrigger = aFlow.TriggerNode;
            if (lTrigger == null)
                return false;

            HashSet<string> lVisited = new HashSet<string>();
            Queue<string> lQueue = new Queue<string>();
            lQueue.Enqueue(lTrigger.Id);

            while (lQueue.Count > 0)
            {
                string lId = lQueue.Dequeue();
                // HashSet.Add returns false for an id already seen, so a node reached by two
                // branches, or again through a loop, is expanded only once.
                if (!lVisited.Add(lId))
                    continue;

                foreach (AutomationFlowEdge lEdge in aFlow.EdgesFrom(lId))
                {
                    AutomationFlowNode lNode = aFlow.GetNode(lEdge.To);
                    // An edge that points to an unknown node id is ignored.
                    if (lNode == null)
                        continue;

                    // A wait ends this path: the wait node is not enqueued, so what lies behind it
                    // is only found if another path without a wait reaches it.
                    if (lNode.Type == "wait" || lNode.Type == "wait_until")
                        continue;

                    // A message node is not enqueued either, because reaching one already decides
                    // the result.
                    if (AutomationStepTypes.MessageSteps.Contains(lNode.Type))
                        return true;

                    lQueue.Enqueue(lNode.Id);
                }
            }
            return false;
        }

        /// <summary>
        /// Van alle sessies met reservaties van de afgelopen dertig dagen, hoeveel hadden aanwezigheid geregistreerd.
        /// </summary>
        private (int Reservations, int WithAttendance) AttendanceCoverage(int aOwnerId, List<int> aCalGroupIds)
        {
            // An empty list means every calendar group the owner filter allows. Otherwise the ids
            // are joined into an IN clause, for example [4, 7] gives " AND c.cal_group_id IN
            // (4,7)".
            string lGroupFilter = aCalGroupIds.Count > 0
                ? " AND c.cal_group_id IN (" + string.Join(",", aCalGroupIds) + ")"
                : "";

            //een sessie telt als bijgehouden zodra een van haar reserveringen present staat
            string lSql = $@"
SELECT COUNT(*), ISNULL(SUM(s.with_attendance), 0)
FROM (SELECT CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERSET p WHERE p.cal_id = c.cal_id AND p.present = 1) THEN 1 ELSE 0 END AS with_attendance
      FROM Planner.STCALENDAR c INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id
      WHERE (g.owner_id = @owner_id OR @owner_id = 0) AND c.start_date >= DATEADD(day, -30, @now) AND c.start_date < @now
        AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL
        AND EXISTS (SELECT 1 FROM Member.STMEMBERSET b WHERE b.cal_id = c.cal_id AND ISNULL(b.cancelled, 0) = 0){lGroupFilter}) s";
            // The query counts sessions in the 30 days before Now that are not cancelled or
            // deleted and have at least one reservation that is not cancelled. Owner 0 matches
            // every owner. The second column counts the sessions where at least one reservation is
            // marked present, and ISNULL turns the sum into 0 when no session matches.
            using (SqlConnection lConn = this.ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(lSql, lConn))
            {
                lCmd.CommandTimeout = 60;

                lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCmd.Parameters.AddWithValue("@now", Now);

                using (SqlDataReader lReader = lCmd.ExecuteReader())
                {
                    // An aggregate without GROUP BY returns exactly one row, so a single Read
                    // positions the reader on it.
                    lReader.Read();
                    return (lReader.GetInt32(0), lReader.IsDBNull(1) ? 0 : lReader.GetInt32(1));
                }
            }
        }

        /// <summary>
        /// Actieve databasejobs die al een reminder voor reservaties sturen, hoogstens drie namen tussen quotes.
        /// </summary>
        private string ReservationReminderJobs()
        {
            // Uses STRING_AGG to collect at most three active job names whose validity has not
            // ended and whose job text matches reminder-like patterns, minus the excluded
            // patterns. Each name is wrapped in single quotes ('''' is one quote in T-SQL), which
            // gives something like 'Job A', 'Job B'.
            string lSql = $@"
SELECT STRING_AGG('''' + job_name + '''', ', ')
FROM (SELECT TOP 3 job_name FROM General.STJOB
      WHERE active = 1 AND (valid_to IS NULL OR valid_to >= CAST(@now AS date))
        AND (job LIKE '%appointment%' OR job LIKE '%reserv%' OR job LIKE '%reminder_activity%' OR job LIKE '%reminder_mail%')
        AND job NOT LIKE '%codabox%' AND job NOT LIKE '%sale%' AND job NOT LIKE '%zoom%') j";
            try
            {
                using (SqlConnection lConn = this.ConnectedUser.GetConnection())
                using (SqlCommand lCmd = new SqlCommand(lSql, lConn))
                {
                    lCmd.CommandTimeout = 30;

                    lCmd.Parameters.AddWithValue("@now", Now);
                    // With no matching job, STRING_AGG yields NULL, ExecuteScalar returns DBNull,
                    // and the `as string` cast turns that into null and then into an empty string.
                    return lCmd.ExecuteScalar() as string ?? "";
                }
            }
            catch
            {
                // On any failure the result is empty, so Validate does not raise W024.
                return "";
            }
        }

        /// <summary>
        /// Alle bevindingen bij een journey, voor hij opgeslagen wordt
        /// </summary>
        public List<AutomationValidationFinding> Validate(AutomationDetail aDetail, AutomationFlow aFlow, int aOwnerId = 0)
        {
            List<AutomationValidationFinding> lFindings = new List<AutomationValidationFinding>();
            // A null flow is replaced by a new flow object, so the checks below have an object to
            // work on instead of null.
            if (aFlow == null)
                aFlow = new AutomationFlow();

            AutomationFlowNode lTrigger = aFlow.TriggerNode;

            // Value<int?> returns null for a missing key, so both a missing event and event 0
            // count as no trigger and give E001.
            if (lTrigger == null || (lTrigger.Cfg?.Value<int?>("event") ?? 0) == 0)
                lFindings.Add(Error("E001", lTrigger?.Id, "Choose a trigger", "The journey has no starting event, so no member can ever enter it."));

            if (lTrigger?.Cfg != null)
            {
                // E012 applies only to the listed threshold and day-count triggers, and only when
                // param is actually present and below 1. For example, param 0 on
                // NoReservationXDays gives E012, while a trigger without param gives nothing.
                int lEventId = lTrigger.Cfg.Value<int?>("event") ?? 0;
                int? lParam = lTrigger.Cfg.Value<int?>("param");

                if ((lEventId == (int)AutomationTriggerType.PointsThresholdReached ||
                     lEventId == (int)AutomationTriggerType.BadgeEarned ||
                     lEventId == (int)AutomationTriggerType.WorkoutThresholdReached ||
                     lEventId == (int)AutomationTriggerType.ContactXMinutesLow ||
                     lEventId == (int)AutomationTriggerType.ContactNoProgress ||
                     lEventId == (int)AutomationTriggerType.MilestoneReached ||
                     lEventId == (int)AutomationTriggerType.SurveyAnswerReceived ||
                     lEventId == (int)AutomationTriggerType.BenefitAvailable || lEventId == (int)AutomationTriggerType.ReservationBeforeStart ||
                     lEventId == (int)AutomationTriggerType.NoReservationXDays || lEventId == (int)AutomationTriggerType.NoShowsWithinDays ||
                     lEventId == (int)AutomationTriggerType.LateCancelsWithinDays || lEventId == (int)AutomationTriggerType.ReservationMilestone ||
                     lEventId == (int)AutomationTriggerType.LastBookingDaysAgo) &&
                    lParam.HasValue && lParam.Value < 1)
                {
                    lFindings.Add(Error("E012", lTrigger.Id,
                        "The trigger needs a value of at least 1",
                        "With 0 the trigger fires on the day itself, which is never what this journey is for."));
                }
            }

            int lFindingEvent = lTrigger?.Cfg?.Value<int?>("event") ?? 0;

            //een leadjourney kent geen member-audience (filter op member-velden)
            if (AutomationTriggerTypes.IsLeadJourney(lFindingEvent, lTrigger?.Cfg))
            {
                // A missing audience counts as "all". Only "segment" is flagged, because the
                // segment filters on member fields.
                string lLeadAudience = lTrigger.Cfg.Value<string>("audience") ?? "all";

                // After this audience check, every step whose type is outside the lead step set
                // gets its own E014 on its node. Every message step whose category is "Commercial"
                // gets W015.
                if (lLeadAudience == "segment")
                    lFindings.Add(Error("E014", lTrigger.Id,
                        "A lead journey has no audience filter",
                        "The filter reads member data (memberships, visits, tags), which a lead does not have. Choose 'everybody'."));

                //memberstappen blijven stil overgeslagen
                foreach (AutomationFlowNode lBadLeadStep in aFlow.Nodes.Where(n => !AutomationStepTypes.LeadSteps.Contains(n.Type)))
                    lFindings.Add(Error("E014", lBadLeadStep.Id,
                        "This step is not available for a lead",
                        "A lead journey can send an email or sms, wait, notify a staff member or create a task. Everything else needs a member."));

                //commerciele wordt op het moment van verzenden overgeslagen, dit vangt het
                foreach (AutomationFlowNode lCommercialNode in aFlow.Nodes.Where(n =>
                    AutomationStepTypes.MessageSteps.Contains(n.Type) &&
                    (n.Cfg?.Value<string>("category") ?? "") == "Commercial"))
                    lFindings.Add(Warning("W015", lCommercialNode.Id,
                        "A lead never gets a commercial message",
                        "A lead has no newsletter opt-in, so the engine skips this message. Use 'Service' for a follow-up on the lead's own request."));
            }

            // Casting an int to the enum never throws. An unknown value just matches none of the
            // named triggers in the comparisons below.
            int lEventValue = lTrigger?.Cfg?.Value<int?>("event") ?? 0;
            AutomationTriggerType lTriggerType = (AutomationTriggerType)lEventValue;

            // This flag drives both the anchored-wait check and the missing-calendar-filter check
            // that follow.
            bool lReservationStep = AutomationReservationEvents.IsReservationTrigger(lEventValue);

            // Only wait_until steps in RelativeToField mode are examined here, because they anchor
            // their wait to a field of the member or of the reservation.
            foreach (AutomationFlowNode lAnchored in aFlow.Nodes.Where(n =>
                n.Type == "wait_until" &&
                (n.Cfg?.Value<string>("mode") ?? "") == "RelativeToField"))
            {
                string lField = lAnchored.Cfg?.Value<string>("field") ?? "";

                // E015 fires when the wait is anchored to reservation_start or reservation_end but
                // the trigger is not a reservation trigger, or is one that
                // AutomationReservationEvents classifies as member level.
                if ((lField == "reservation_start" || lField == "reservation_end") &&
                    (!lReservationStep || AutomationReservationEvents.IsMemberLevel(lTriggerType)))
                    lFindings.Add(Error("E015", lAnchored.Id,
                        "This journey has no reservation to wait for",
                        "Only a journey that starts on a reservation trigger can wait for the start or the end of the reservation."));

                // A positive offset on reservation_start waits past the start. For example, 2
                // means two hours after it and -24 means a day before. A missing offset counts as
                // 0 and is not flagged.
                if (lField == "reservation_start" && (lAnchored.Cfg?.Value<double?>("offsetHours") ?? 0) > 0)
                    lFindings.Add(Warning("W021", lAnchored.Id,
                        "Waits until after the start",
                        "The offset is positive, so this step waits until after the reservation started. For a reminder before the start, use a negative number (-24 = a day before)."));
            }

            //zonder kalender, activiteitstype of activiteit komt elke boeking van de club in de journey
            if (lReservationStep && !AutomationReservationEvents.IsMemberLevel(lTriggerType) &&
                lTriggerType != AutomationTriggerType.NoReservationXDays &&
                lTriggerType != AutomationTriggerType.NoShowsWithinDays &&
                lTriggerType != AutomationTriggerType.LateCancelsWithinDays &&
                (!(lTrigger.Cfg["calGroupIds"] is JArray lFilterGroupIds) || lFilterGroupIds.Count <= 0) &&
                (!(lTrigger.Cfg["setGroupIds"] is JArray lFilterSetGroupIds) || lFilterSetGroupIds.Count <= 0) &&
                (!(lTrigger.Cfg["setIds"] is JArray lFilterSetIds) || lFilterSetIds.Count <= 0))
            {
                // W020 is only considered for a reservation trigger that is not member level, is
                // not one of the three count-based triggers, and has no non-empty calGroupIds,
                // setGroupIds or setIds array. This line counts the calendar groups visible for
                // the owner: owner 0 counts every group, and groups with OwnerId 0 count for any
                // owner. If the lookup fails the count stays 0, so no warning is given.
                int lCalGroupCount = 0;
                try { lCalGroupCount = this.ConnectedUser.CalendarGroups.CalendarGroupList.Count(g => aOwnerId == 0 || g.OwnerId == aOwnerId || g.OwnerId == 0); }
                catch { }

                // Only more than three groups is flagged. For example, five groups give W020,
                // while three groups give nothing.
                if (lCalGroupCount > 3)
                    lFindings.Add(Warning("W020", lTrigger.Id,
                        "Every booking of every calendar enters",
                        "No calendar, activity type or activity is chosen on the trigger, so every booking of the club starts this journey. Pick the calendars it is meant for."));
            }

            // This looks for a message step anywhere in the flow, not on a particular path.
            bool lHasMessageStep = aFlow.Nodes.Any(n => AutomationStepTypes.MessageSteps.Contains(n.Type));

            //het plannermoment dat deze trigger dubbelt
            PlannerMessageMoment lMoment;
            // Maps the trigger to the planner message it would duplicate. BookingCreated and
            // ReservationMade map to the confirmation, a cancellation by the member maps to the
            // cancellation message, and every other trigger maps to None, which skips the block
            // below.
            switch (lEventValue)
            {
                case (int)AutomationTriggerType.BookingCreated:
                case (int)AutomationTriggerType.ReservationMade: lMoment = PlannerMessageMoment.Confirmation; break;
                case (int)AutomationTriggerType.ReservationCancelledByMember: lMoment = PlannerMessageMoment.Cancellation; break;
                default: lMoment = PlannerMessageMoment.None; break;
            }

            //een lege keuze geldt voor alle kalenders van de club
            if (lHasMessageStep && lMoment != PlannerMessageMoment.None)
            {
                // Any exception from the calendar, ownership or settings lookups is swallowed, so
                // E016, W022 and W023 are then simply absent.
                try
                {
                    // Reads the chosen calendar group ids from the trigger. A missing array
                    // becomes empty, and null entries are dropped.
                    List<int> lChosenCals = (aFlow.TriggerNode.Cfg["calGroupIds"] as JArray ?? new JArray())
                        .Select(t => (int?)t).Where(i => i.HasValue).Select(i => i.Value).ToList();

                    // No choice means every calendar group of the owner, using the same owner rule
                    // as above.
                    List<int> lThisGroups = lChosenCals.Count > 0
                        ? lChosenCals
                        : this.ConnectedUser.CalendarGroups.CalendarGroupList
                            .Where(g => aOwnerId == 0 || g.OwnerId == aOwnerId || g.OwnerId == 0).Select(g => g.Id).ToList();

                    // Keeps the ids that exist in the user's calendar group list and whose moment
                    // has not been handed to automation. In those calendars the planner still
                    // sends its own message.
                    List<int> lPlannerSends = lThisGroups.Where(c => this.ConnectedUser.CalendarGroups.CalendarGroupList
                        .Any(g => g.Id == c) && !PlannerMessageOwnership.IsHandledByAutomation(this.ConnectedUser, c, lMoment)).ToList();

                    if (lPlannerSends.Count > 0)
                    {
                        // At most five calendar descriptions are named in the finding text.
                        string lNames = string.Join(", ", this.ConnectedUser.CalendarGroups.CalendarGroupList
                            .Where(g => lPlannerSends.Contains(g.Id)).Select(g => g.Description).Take(5));

                        // This is an error only for BookingCreated when a message can be reached
                        // before any wait, because then two messages arrive at the same moment. A
                        // ReservationMade confirmation, or a confirmation behind a wait, gives
                        // W022. The cancellation moment gives W023.
                        if (lMoment == PlannerMessageMoment.Confirmation && lEventValue == (int)AutomationTriggerType.BookingCreated &&
                            MessageBeforeAnyWait(aFlow))
                            lFindings.Add(Error("E016", lTrigger.Id,
                                "The planner also confirms these bookings",
                                $"This journey sends a message right after the booking, and the planner still sends its own confirmation for {lNames}: every member would get two. Hand the confirmation of those calendars to the journeys in Messaging settings, or put a wait before the first message."));
                        else if (lMoment == PlannerMessageMoment.Confirmation)
                            lFindings.Add(Warning("W022", lTrigger.Id,
                                "The planner also confirms these bookings",
                                $"The planner still sends its own confirmation for {lNames}, so the member gets two messages. Hand the confirmation of those calendars to the journeys in Messaging settings, or leave the confirmation out of this journey."));
                        else
                            lFindings.Add(Warning("W023", lTrigger.Id,
                                "The planner also confirms these cancellations",
                                $"The planner still sends its own cancellation message for {lNames}, so the member gets two messages. Hand it to the journeys in Messaging settings."));
                    }
                }
                catch { }
            }

            // An hours-before wait is a wait_until on reservation_start with a negative offset,
            // such as -24. A step like that works as a reminder even without the
            // ReservationBeforeStart trigger.
            bool lHasHoursBeforeWait = aFlow.Nodes.Any(n => n.Type == "wait_until" && (n.Cfg?.Value<string>("field") ?? "") == "reservation_start"
                && (n.Cfg?.Value<double?>("offsetHours") ?? 0) < 0);

            if (lHasMessageStep && (lEventValue == (int)AutomationTriggerType.ReservationBeforeStart || lHasHoursBeforeWait))
            {
                // The job lookup has its own error handling and returns an empty string on
                // failure, so it sits outside the try below.
                string lJobs = ReservationReminderJobs();

                try
                {
                    List<int> lChosenCals = (aFlow.TriggerNode?.Cfg?["calGroupIds"] as JArray ?? new JArray())
                        .Select(t => (int?)t).Where(i => i.HasValue).Select(i => i.Value).ToList();

                    // Looks at the chosen calendar groups, or at every group of the owner when
                    // none is chosen. It keeps those whose planner reminder is on and not handed
                    // to automation, and quotes at most three of their descriptions for the
                    // message.
                    List<string> lReminding = this.ConnectedUser.CalendarGroups.CalendarGroupList
                        .Where(g => (lChosenCals.Count == 0 ? (aOwnerId == 0 || g.OwnerId == aOwnerId || g.OwnerId == 0) : lChosenCals.Contains(g.Id))
                            && CalendarGroupMessageSettings.Get(this.ConnectedUser, g.Id).ReminderOn
                            && !PlannerMessageOwnership.IsHandledByAutomation(this.ConnectedUser, g.Id, PlannerMessageMoment.Reminder))
                        .Select(g => "'" + g.Description + "'").Take(3).ToList();

                    if (lReminding.Count > 0)
                        lFindings.Add(Warning("W026", aFlow.TriggerNode?.Id,
                            "The planner reminds these bookings too",
                            $"The calendar {string.Join(", ", lReminding)} has its own reminder in the planner settings, so the member gets two. Hand the reminder to the journeys in Messaging settings, or switch it off on the calendar."));
                }
                catch { }

                // W024 does not depend on W026, so a journey can get both when the planner and a
                // database job both remind.
                if (!string.IsNullOrEmpty(lJobs))
                    lFindings.Add(Warning("W024", aFlow.TriggerNode?.Id,
                        "The club already sends a reminder",
                        $"The database job {lJobs} also reminds members of their reservations, so they may get two reminders. Stop that job (Settings > Database jobs) or leave the reminder out of this journey."));
            }

            // The same code W025 carries a different explanation for each of the two triggers.
            if (lHasMessageStep && (lEventValue == (int)AutomationTriggerType.WaitlistPromoted || lEventValue == (int)AutomationTriggerType.ActivityCancelledByClub))
                lFindings.Add(Warning("W025", aFlow.TriggerNode?.Id,
                    "The planner sends a message here too",
                    lEventValue == (int)AutomationTriggerType.WaitlistPromoted
                        ? "When a place comes free, the planner already sends its own push, sms and mail (waiting list settings). Use this journey for what comes after, or switch the planner's message off."
                        : "When the club cancels an activity, the planner already mails (and texts, when set on the calendar) every booking. Use this journey for the follow-up, such as a rebooking offer."));

            //een no-show is alleen te zien in sessies waar aanwezigheid wordt bijgehouden
            if (lTriggerType == AutomationTriggerType.ReservationNoShow || lTriggerType == AutomationTriggerType.NoShowsWithinDays)
            {
                try
                {
                    // The trigger's calendar group ids are passed on as they are. An empty list
                    // makes AttendanceCoverage count every group of the owner.
                    List<int> lTracked = (aFlow.TriggerNode.Cfg["calGroupIds"] as JArray ?? new JArray())
                        .Select(t => (int?)t).Where(i => i.HasValue).Select(i => i.Value).ToList();

                    (int lConfirmed, int lWithAttendance) lCoverage = AttendanceCoverage(aOwnerId, lTracked);

                    // Warns when fewer than half of the sessions had attendance taken. For
                    // example, 5 of 12 gives 10 < 12, which warns, while 6 of 12 gives 12 < 12,
                    // which does not. With no sessions at all there is no warning.
                    if (lCoverage.lConfirmed > 0 && lCoverage.lWithAttendance * 2 < lCoverage.lConfirmed)
                        lFindings.Add(Warning("W027", aFlow.TriggerNode.Id,
                            "Attendance is hardly registered",
                            $"Only {lCoverage.lWithAttendance} of the {lCoverage.lConfirmed} sessions of the last 30 days had attendance registered. A no-show can only be seen in a session where attendance is taken, so this journey reaches few members."));
                }
                catch { }
            }

            //een cyclus zou oneindig doorlopen
            if (aFlow.TriggerNode != null)
            {
                // Only loops reachable from the trigger are found. The finding is placed on the
                // node where the loop closes.
                string lCycle = FindLoop(aFlow, aFlow.TriggerNode.Id);
                if (lCycle != null)
                    lFindings.Add(Error("E009", lCycle,
                        "The flow loops back on itself",
                        "A member would go round this loop forever, receiving the same messages again and again."));
            }

            // Each node can collect several findings from the independent checks below.
            foreach (AutomationFlowNode lNode in aFlow.Nodes)
            {
                // A node without configuration is read as an empty object, so every Value lookup
                // below returns null and falls back to its default.
                JObject lCfg = lNode.Cfg ?? new JObject();

                if (AutomationStepTypes.MessageSteps.Contains(lNode.Type))
                {
                    // Only the English text under msg.en is read, so body and subject count as
                    // empty when only another language is filled in.
                    string lBody = GetMessageText(lCfg, "body");
                    string lSubject = GetMessageText(lCfg, "subject");
                    int lTemplateId = lCfg.Value<int?>("templateId") ?? 0;

                    // An email that uses a template is only checked for the template still
                    // existing, not for body or subject. Because the checks form an else-if chain,
                    // a node gets at most one of E007 or E002.
                    if (lTemplateId > 0 && lNode.Type == "email")
                    {
                        if (this.ConnectedUser.EmailTemplates.FindById(lTemplateId) == null)
                            lFindings.Add(Error("E007", lNode.Id,
                                "The chosen email template no longer exists",
                                "Pick another template, or write the message in the step itself."));
                    }
                    else if (lBody == "")
                        lFindings.Add(Error("E002", lNode.Id,
                            "Write the message",
                            "This message step has no content, so nothing would be sent."));
                    else if ((lNode.Type == "email" || lNode.Type == "nps") && lSubject == "")
                        lFindings.Add(Error("E002", lNode.Id,
                            "Add a subject",
                            "An email without a subject lands in spam or stays unread."));

                    if (lNode.Type == "sms")
                    {
                        // The estimate includes the club name for the merge fields. The number of
                        // parts is ceil(length / 160), so 230 characters are billed as 2 messages.
                        int lSmsLength = AutomationEstimator.EstimateSmsLength(lBody, ClubName(aOwnerId));
                        if (lSmsLength > 160)
                            lFindings.Add(Warning("W004", lNode.Id,
                                "SMS is longer than one part",
                                $"About {lSmsLength} characters once the merge fields are filled in, which bills as {Math.Ceiling(lSmsLength / 160.0)} messages per member."));
                    }

                    // A missing category and an empty category both give W006.
                    if ((lCfg.Value<string>("category") ?? "") == "")
                        lFindings.Add(Warning("W006", lNode.Id,
                            "Pick a message category",
                            "Without a category the consent and quiet-hours rules cannot be applied correctly."));
                }

                if (AutomationStepTypes.BranchSteps.Contains(lNode.Type))
                {
                    // Each branch that ChildOnBranch cannot resolve gets its own E003, so a
                    // condition with neither Yes nor No connected gets two.
                    foreach (string lBranch in GetBranchNames(lNode))
                    {
                        if (aFlow.ChildOnBranch(lNode.Id, lBranch) == null)
                            lFindings.Add(Error("E003", lNode.Id,
                                $"Connect the '{lBranch}' branch",
                                "A branch that leads nowhere strands every member who takes it."));
                    }
                }

                if (lNode.Type == "webhook" && (lCfg.Value<string>("url") ?? "") == "")
                    lFindings.Add(Error("E005", lNode.Id, "Enter the webhook URL", "The webhook step has no address to call."));

                // A missing empId counts as 0 and is flagged, just like a negative one.
                if ((lNode.Type == "assign_staff" || lNode.Type == "notify_staff") && (lCfg.Value<int?>("empId") ?? 0) <= 0)
                    lFindings.Add(Error("E008", lNode.Id,
                        lNode.Type == "assign_staff" ? "Choose who gets the task" : "Choose who gets the notification",
                        "This step is addressed to nobody, so it would be skipped for every member."));

                if (lNode.Type == "agent")
                {
                    // The agent counts as switched on only when the parameter is exactly "1" after
                    // trimming. A missing value is treated as an empty string.
                    string lAgentOn = this.ConnectedUser.Parameters.GetParameterValue("agent_enabled", aOwnerId, false) ?? "";

                    if (lAgentOn.Trim() != "1")
                        lFindings.Add(Warning("W008", lNode.Id,
                            "The reactivation agent is switched off",
                            "Switch it on under Settings > General > Chatbot > Reactivation agent, otherwise this step is skipped for every member."));

                    if (!AgentSettings.Load(this.ConnectedUser, aOwnerId).HasAnyOffer)
                        lFindings.Add(Warning("W009", lNode.Id,
                            "No offer written for the agent",
                            "Without an offer the opening message only says the club would like to see the member again."));

                    // The channel defaults to "auto", so only an explicit "whatsapp" is checked
                    // against the club's WhatsApp setup.
                    if ((lCfg.Value<string>("channel") ?? "auto") == "whatsapp" && !this.ConnectedUser.WhatsAppFactory.IsConfigured(aOwnerId))
                        lFindings.Add(Warning("W010", lNode.Id,
                            "WhatsApp is not connected",
                            "The step is set to WhatsApp only; without a connected number it falls back to sms."));
                }

                // A missing days value counts as 0 here, so it never triggers this long-wait
                // warning.
                if (lNode.Type == "wait" && (lCfg.Value<double?>("days") ?? 0) > 30)
                    lFindings.Add(Warning("W001", lNode.Id,
                        "Long wait",
                        "A wait of more than 30 days usually means the journey has gone stale for the member."));

                // Here a missing days value counts as 1, so only an explicit 0 or a negative
                // number is flagged, and only when no atTime is set. For example, days 0 with
                // atTime "09:00" passes.
                if (lNode.Type == "wait" && (lCfg.Value<double?>("days") ?? 1) <= 0 && string.IsNullOrEmpty(lCfg.Value<string>("atTime")))
                    lFindings.Add(Error("E010", lNode.Id,
                        "Set a wait time",
                        "A wait of 0 days does nothing; give it days, a send time, or remove the step."));

                // A missing rules array and an empty one both give E011.
                if (lNode.Type == "condition" && (lCfg.Value<JArray>("rules")?.Count ?? 0) == 0)
                    lFindings.Add(Error("E011", lNode.Id,
                        "Add a rule to the condition",
                        "Without a rule it is undefined which branch a member takes."));

                // Branch steps are left out because E003 checks their outgoing paths. End and exit
                // are left out because they are meant to have no child. Every other node without a
                // child, the trigger included, gets E004.
                if (lNode.Type != "end" && lNode.Type != "exit" && !AutomationStepTypes.BranchSteps.Contains(lNode.Type) && aFlow.ChildOf(lNode.Id) == null)
                    lFindings.Add(Error("E004", lNode.Id,
                        "Finish this path with an End step",
                        "Without an End step the journey never completes and reporting cannot close the run."));

                if (AutomationStepTypes.MessageSteps.Contains(lNode.Type))
                {
                    // Only the child returned by ChildOf is compared, so W002 flags two messages
                    // that directly follow each other.
                    AutomationFlowNode lNext = aFlow.ChildOf(lNode.Id);
                    if (lNext != null && AutomationStepTypes.MessageSteps.Contains(lNext.Type))
                        lFindings.Add(Warning("W002", lNode.Id,
                            "Two messages back to back",
                            "Two messages with no wait between them arrive as spam; give the member time to react."));
                }
            }

            if (aFlow.TriggerNode?.Cfg != null)
            {
                // The audience defaults to "all". For "segment", a missing or empty segment array
                // gives E006. So does any condition object whose value is missing or empty.
                // Entries that are not objects are skipped by OfType.
                string lAudience = aFlow.TriggerNode.Cfg.Value<string>("audience") ?? "all";
                if (lAudience == "segment")
                {
                    JArray lSegment = aFlow.TriggerNode.Cfg.Value<JArray>("segment") ?? new JArray();
                    if (lSegment.Count == 0)
                        lFindings.Add(Error("E006", aFlow.TriggerNode.Id,
                            "Add a segment condition",
                            "The audience is set to a segment, but the segment has no conditions."));
                    else if (lSegment.OfType<JObject>().Any(r => (r.Value<string>("value") ?? "") == ""))
                        lFindings.Add(Error("E006", aFlow.TriggerNode.Id,
                            "Complete the segment conditions",
                            "A segment condition without a value can never match a member."));
                }
            }

            int lValidatorTriggerEvent = lTrigger?.Cfg?.Value<int?>("event") ?? 0;
            bool lLeadJourney = AutomationTriggerTypes.IsLeadJourney(lValidatorTriggerEvent, lTrigger?.Cfg);
            // Goal type 0 is treated as the lead goal. A null goal becomes -1, so it is never the
            // lead goal.
            bool lLeadGoal = (aDetail?.GoalType ?? -1) == 0;

            // W003 needs a detail with no goal set. Its text depends on whether the journey starts
            // with a lead.
            if (aDetail != null && aDetail.GoalType == null && !lLeadGoal)
                lFindings.Add(Warning("W003", null,
                    "No goal defined",
                    lLeadJourney
                        ? "Choose 'Lead becomes a member' as the goal, so you can see how many leads this journey converts."
                        : "Without a goal there is no conversion metric, so you cannot see whether this journey works."));

            // Only a goal that is set is checked against the subject. FitsSubject decides whether
            // it suits a lead journey or a member journey.
            if (aDetail != null && aDetail.GoalType is int lGoalTyped &&
                !AutomationGoalType.FitsSubject(lGoalTyped, lLeadJourney))
            {
                if (lLeadJourney)
                    lFindings.Add(Warning("W016", null,
                        "This goal never happens for a lead",
                        "A lead has no visits, memberships or invoices. Choose 'Lead becomes a member'."));
                else
                    lFindings.Add(Warning("W017", null,
                        "This goal is only for lead journeys",
                        "'Lead becomes a member' only counts in a journey that starts with a lead. Choose another goal."));
            }

            if (aDetail != null && !string.IsNullOrWhiteSpace(aDetail.ExitConditions))
            {
                List<string> lExitEvents = new List<string>();
                // Exit conditions that cannot be parsed become an empty list. No W018 or W019
                // follows, and because the string is not blank, W005 is not raised either.
                try { lExitEvents = JArray.Parse(aDetail.ExitConditions).Select(e => (string)e).ToList(); }
                catch { }

                // An exit whose membership in the lead exit set differs from the journey type is a
                // mismatch. A lead journey with a member exit gives W018, and a member journey
                // with a lead exit gives W019. Several mismatches still give one finding.
                if (lExitEvents.Any(e => AutomationExitKeys.LeadExits.Contains(e) != lLeadJourney))
                {
                    if (lLeadJourney)
                        lFindings.Add(Warning("W018", null,
                            "An exit that never happens for a lead",
                            "A lead has no visits, memberships or invoices: only 'Lead becomes a member' can end its journey early."));
                    else
                        lFindings.Add(Warning("W019", null,
                            "An exit that is only for lead journeys",
                            "'Lead becomes a member' only ends a journey that starts with a lead."));
                }
            }

            // A journey with goal type 0 is not asked for an exit condition.
            if (aDetail != null && !lLeadGoal && string.IsNullOrWhiteSpace(aDetail.ExitConditions))
                lFindings.Add(Warning("W005", null,
                    "No exit condition",
                    "Members finish every step even when the journey's purpose is already met."));

            // Each grant type has one required setting, and a missing, zero or negative value
            // gives E013. A grant type not listed in the switch is never flagged.
            foreach (AutomationFlowNode lGrant in aFlow.Nodes.Where(n => AutomationStepTypes.GrantSteps.Contains(n.Type)))
            {
                JObject lGrantCfg = lGrant.Cfg ?? new JObject();
                bool lMissing;

                switch (lGrant.Type)
                {
                    case "actioncode": { int id = lGrantCfg.Value<int?>("actionId") ?? 0; lMissing = id <= 0; break; }
                    case "voucher": { decimal value = lGrantCfg.Value<decimal?>("amount") ?? 0; lMissing = value <= 0; break; }
                    case "sub": { int id = lGrantCfg.Value<int?>("subId") ?? 0; lMissing = id <= 0; break; }
                    case "workout": { int id = lGrantCfg.Value<int?>("schemeId") ?? 0; lMissing = id <= 0; break; }
                    case "points": { int p = lGrantCfg.Value<int?>("points") ?? 0; lMissing = p <= 0; break; }
                    case "badge": { int id = lGrantCfg.Value<int?>("badgeId") ?? 0; lMissing = id <= 0; break; }
                    default: lMissing = false; break;
                }

                if (lMissing)
                    lFindings.Add(Error("E013", lGrant.Id,
                        "Choose what this step gives",
                        "This step has nothing to give yet, so it would be skipped for every member."));
            }

            // Findings in this block and the next look at grant steps and the messages that show
            // what they gave.
            if (aFlow.Nodes.Any(n => AutomationStepTypes.GrantSteps.Contains(n.Type)))
            {
                // Searches the whole serialized configuration of each message for "[AUTOMATION",
                // ignoring case, so a field code in any text field or language counts. One such
                // message anywhere in the flow covers every grant step.
                bool lAnyMessageUses = aFlow.Nodes.Any(n => AutomationStepTypes.MessageSteps.Contains(n.Type) &&
                    ((n.Cfg?.ToString() ?? "").IndexOf("[AUTOMATION", StringComparison.OrdinalIgnoreCase) >= 0));

                if (!lAnyMessageUses)
                {
                    // W013 is reported once, on the first grant node in the flow's node order.
                    AutomationFlowNode lGiven = aFlow.Nodes.First(n => AutomationStepTypes.GrantSteps.Contains(n.Type));
                    lFindings.Add(Warning("W013", lGiven.Id,
                        "Nobody tells the member",
                        "This journey gives something, but no message uses its field codes (for example [AUTOMATIONCODE] or [AUTOMATIONVOUCHERCODE]). Add a message step after it, or the member never hears about it."));
                }
            }

            //de veldcodes houden een waarde per soort, dus van twee opeenvolgende stappen toont een bericht alleen de laatste
            foreach (var lKind in aFlow.Nodes
                .Where(n => AutomationStepTypes.GrantSteps.Contains(n.Type))
                .GroupBy(n => n.Type)
                .Where(g => g.Count() > 1))
            {
                // For each grant type with more than one node, this picks the first node that
                // another node of the same type can reach. For example, voucher V1 → wait →
                // voucher V2 flags V2. At most one W014 is given per type.
                AutomationFlowNode lLater = lKind.FirstOrDefault(b =>
                    lKind.Any(a => a.Id != b.Id && IsReachable(aFlow, a.Id, b.Id)));

                if (lLater != null)
                    lFindings.Add(Warning("W014", lLater.Id,
                        "Only the last one reaches the message",
                        "This journey has two steps of this kind after each other. The field codes hold one value per kind, so a message only shows what the last step gave. Put a message between them, or use one step."));
            }

            //zonder sms-provider wordt elke sms-stap overgeslagen
            if (aOwnerId > 0 && !IsSmsConnected(this.ConnectedUser, aOwnerId))
                foreach (AutomationFlowNode lSms in aFlow.Nodes.Where(n => n.Type == "sms"))
                    lFindings.Add(Warning("W012", lSms.Id,
                        "No SMS provider connected",
                        "This club has no SMS provider connected, so this step is skipped for every member. Connect one under Settings > Integrations, or use email or push."));

            //bij gelijke prioriteit houdt de journey die eerst start het lid
            if (aDetail != null && aDetail.JourneyGroup > 0 && aOwnerId > 0)
            {
                // Peers are only looked up when the journey belongs to a group and a club is
                // known. Each peer's name is listed in W011.
                List<string> lPeers = GetGroupPeers(aOwnerId, aDetail.AutomationId, aDetail.JourneyGroup, aDetail.Priority);

                if (lPeers.Count > 0)
                    lFindings.Add(Warning("W011", null,
                        "Same priority as another journey of this group",
                        $"A member runs one journey of a group at a time. '{string.Join("', '", lPeers)}' has the same priority, so whichever starts first keeps the member and the other is skipped. Give the more important journey a higher priority."));
            }

            // Findings come back in the order the checks ran, with errors and warnings mixed.
            return lFindings;
        }

        /// <summary>
        /// Does a depth-first search over all edges and returns true as soon as an edge points to
        /// the target. When the start and target are the same, the result is only true if a loop
        /// leads back to it.
        /// </summary>
        private static bool IsReachable(AutomationFlow aFlow, string aFromId, string aToId)
        {
            HashSet<string> lVisited = new HashSet<string>();
            Stack<string> lStack = new Stack<string>();
            lStack.Push(aFromId);

            while (lStack.Count > 0)
            {
                string lId = lStack.Pop();
                // A node can be pushed several times through different edges, and the visited set
                // expands it only once.
                if (!lVisited.Add(lId))
                    continue;

                foreach (AutomationFlowEdge lEdge in aFlow.Edges.Where(e => e.From == lId))
                {
                    if (lEdge.To == aToId)
                        return true;

                    lStack.Push(lEdge.To);
                }
            }
            return false;
        }

        /// <summary>
        /// Of deze club een sms-provider heeft. Lukt het lezen van de parameter niet, dan wordt aangenomen dat hij verbonden is.
        /// </summary>
        public static bool IsSmsConnected(ConnectedUser aConnectedUser, int aOwnerId)
        {
            try
            {
                // A missing parameter and one holding only whitespace both count as not connected.
                return (aConnectedUser.Parameters.GetParameterValue("SMS_API_KEY", aOwnerId, false) ?? "").Trim().Length > 0;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Namen van de andere actieve journeys van dezelfde groep met dezelfde prioriteit
        /// </summary>
        private List<string> GetGroupPeers(int aOwnerId, int aAutomationId, int aJourneyGroup, int aPriority)
        {
            List<string> lPeers = new List<string>();

            // Finds active journeys (status 1) of the same club, group and priority, excluding
            // this automation's own id, sorted by name.
            string lSql = $@"
SELECT a.name FROM Automation.STAUTOMATION a
WHERE a.owner_id = @owner_id AND a.automation_id <> @automation_id AND a.status = 1
  AND a.journey_group = @journey_group AND a.priority = @priority
ORDER BY a.name";
            try
            {
                using (SqlConnection lConn = this.ConnectedUser.GetConnection())
                using (SqlCommand lCmd = new SqlCommand(lSql, lConn))
                {
                    lCmd.CommandTimeout = 60;

                    lCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lCmd.Parameters.AddWithValue("@automation_id", aAutomationId);
                    lCmd.Parameters.AddWithValue("@journey_group", aJourneyGroup);
                    lCmd.Parameters.AddWithValue("@priority", aPriority);

                    using (SqlDataReader lReader = lCmd.ExecuteReader())
                    {
                        while (lReader.Read())
                            lPeers.Add(lReader.GetString(0));
                    }
                }
            }
            catch
            {
            }
            // If the query fails the list stays empty, so W011 is not raised.
            return lPeers;
        }


        /// <summary>
        /// Zoekt een cyclus via diepte-eerst van node naar node
        /// </summary>
        private static string FindLoop(AutomationFlow aFlow, string aStartNodeId)
        {
            // lOnPath holds the nodes on the current recursion path, while lDone holds every node
            // ever entered.
            HashSet<string> lOnPath = new HashSet<string>();
            HashSet<string> lDone = new HashSet<string>();

            //geeft het id waar de cyclus sluit, null als hier geen cyclus is
            string Walk(string aNodeId)
            {
                // Reaching a node that is still on the current path means an edge leads back into
                // it, so that node is where the loop closes. For example, A → B → C → B returns
                // "B".
                if (lOnPath.Contains(aNodeId))
                    return aNodeId;
                // A node that was already entered is not walked again. Any loop reachable from it
                // would already have been returned, or it is still on the path, which the previous
                // check handles.
                if (!lDone.Add(aNodeId))
                    return null;

                lOnPath.Add(aNodeId);
                foreach (AutomationFlowEdge lEdge in aFlow.EdgesFrom(aNodeId))
                {
                    string lHit = Walk(lEdge.To);
                    if (lHit != null)
                        return lHit;
                }
                // The node is taken off the path when the walk backs out, so another branch that
                // reaches it later is not mistaken for a loop.
                lOnPath.Remove(aNodeId);
                return null;
            }

            return Walk(aStartNodeId);
        }

        private string ClubName(int aOwnerId)
        {
            // An unknown club or a failed lookup gives an empty name, which the SMS length
            // estimate then uses.
            try { return this.ConnectedUser.Clubs.FindByClubId(aOwnerId)?.Description ?? ""; }
            catch { return ""; }
        }

        private static string GetMessageText(JObject aCfg, string aField)
        {
            // Any missing level of msg.en.<field> yields null, which becomes an empty string.
            // Surrounding whitespace is trimmed, so text made only of spaces counts as empty.
            string lText = aCfg.Value<JObject>("msg")?.Value<JObject>("en")?.Value<string>(aField);
            return (lText ?? "").Trim();
        }

        /// <summary>
        /// Condition steps always have Yes and No branches, and ab steps always have A and B. Other
        /// branch steps take their names from cfg.branches, where a string is used as the name and
        /// an object's "name" is used with "Default" as fallback. With no branches listed there is
        /// a single Default branch.
        /// </summary>
        private static List<string> GetBranchNames(AutomationFlowNode aNode)
        {
            if (aNode.Type == "condition")
                return new List<string> { "Yes", "No" };

            if (aNode.Type == "ab")
                return new List<string> { "A", "B" };

            JArray lBranches = aNode.Cfg?.Value<JArray>("branches");
            if (lBranches == null || lBranches.Count == 0)
                return new List<string> { "Default" };

            return lBranches.Select(b => b.Type != JTokenType.String ? ((JObject)b).Value<string>("name") ?? "Default" : b.Value<string>()).ToList();
        }

        /// <summary>
        /// Error and Warning build the same finding and differ only in IsError.
        /// </summary>
        private static AutomationValidationFinding Error(string aCode, string aNodeId, string aTitle, string aDetail)
        {
            return new AutomationValidationFinding { Code = aCode, IsError = true, NodeId = aNodeId, Title = aTitle, Detail = aDetail };
        }

        private static AutomationValidationFinding Warning(string aCode, string aNodeId, string aTitle, string aDetail)
        {
            return new AutomationValidationFinding { Code = aCode, IsError = false, NodeId = aNodeId, Title = aTitle, Detail = aDetail };
        }
    }
}
