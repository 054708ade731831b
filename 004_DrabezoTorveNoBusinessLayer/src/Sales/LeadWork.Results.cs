using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// The sales cockpit result options and result work
    /// </summary>
    public partial class LeadWork
    {
        #region results

        /// <summary>
        /// The result options to work the lead at its current step
        /// </summary>
        /// <param name="aSale"></param>
        /// <param name="aCurrentStep">The step the lead is currently on (Begin for a new lead)</param>
        /// <param name="aLastSaleStep">The last sale step, null for a new lead</param>
        /// <returns></returns>
        public List<LeadResultOption> GetResultOptions(Sale aSale, out Step aCurrentStep, out SaleStep aLastSaleStep)
        {
            aLastSaleStep = aSale.GetLastSaleStep();
            // A new lead without sale steps is worked at the begin step.
            aCurrentStep = aLastSaleStep != null ? ConnectedUser.Steps.FindById(aLastSaleStep.StepId)
                                                 : ConnectedUser.Steps.GetBegin();
            List<LeadResultOption> vOptions = new List<LeadResultOption>();
            // With no begin step configured, or a step id that is no longer known, no options are
            // offered.
            if (aCurrentStep == null)
                return vOptions;
            // the attempts already made at the last sale step (callback store)
            int vAttempts = 0;
            if (aLastSaleStep != null)
                using (var vConnection = ConnectedUser.GetConnection())
                    vAttempts = DLLeadWork.GetCallback(vConnection, aLastSaleStep.Id)?.Attempts ?? 0;
            // Moving a moment needs a planned, not cancelled last sale step.
            bool vPlanningOpen = aLastSaleStep != null && aLastSaleStep.PlannedDate != null && !aLastSaleStep.Cancelled;
            LeadPhase vReached = ReachedPhase(aSale, aLastSaleStep);
            // a step that waits for a call: at least reached
            if (vReached == LeadPhase.New && IsCallStep(aCurrentStep.Id))
                vReached = LeadPhase.Contacted;
            int vMaxAttempts = MaxCallbackAttempts;
            foreach (StepResult vResult in aCurrentStep.Results)
            {
                if (!vResult.Active)
                    continue;
                // planning moves need an open moment
                if (vResult.IsMove && !vPlanningOpen)
                    continue;
                Step vErrorStep;
                Step vNext = vResult.NextStepId != null ? ConnectedUser.Steps.FindById(vResult.NextStepId.Value) : null;
                // At a planning step the next step itself is the landing step; elsewhere a
                // planning next step is resolved to its first planned step.
                LeadResultKind vKind = aCurrentStep.IsPlanning ? KindOfPlanning(vNext, out vErrorStep) : KindOf(vResult, vNext, out vErrorStep);
                LeadResultOption vOption = new LeadResultOption
                {
                    ResultId = vResult.Id,
                    Label = (vResult.DescriptionTranslation(ConnectedUser.CultureId) ?? string.Empty).Trim(),
                    NextStepId = vErrorStep?.Id,
                    NextStepLabel = (vErrorStep?.DescriptionTranslation(ConnectedUser.CultureId) ?? string.Empty).Trim(),
                    Kind = vKind,
                    TargetPhase = Max(vReached, vErrorStep != null ? LeadPhases.For(vErrorStep.Id, vErrorStep.IsEnd ? (int)SaleStatusType.Finished : 0) : vReached),
                    Duration = vResult.Duration ?? vErrorStep?.Duration ?? aCurrentStep.Duration ?? ClosedDays
                };
                // last attempt: only reachable results
                if (vKind == LeadResultKind.NoAnswer && vAttempts + 1 >= vMaxAttempts)
                {
                    vOption.Disabled = true;
                    // The option is still returned, disabled and with its reason, so it can be
                    // shown but not chosen.
                    vOption.DisabledReason = Translate("msgLeadLastCallbackAttempt", ConnectedUser.CultureId, vMaxAttempts.ToString(), "", "", "");
                }
                vOptions.Add(vOption);
            }
            return vOptions;
        }

        /// <summary>
        /// The kind of a result, based on where it leads
        /// </summary>
        /// <param name="aResult"></param>
        /// <param name="aNext"></param>
        /// <param name="aLandingStep">The step the appointment/callback is planned in</param>
        /// <returns></returns>
        private LeadResultKind KindOf(StepResult aResult, Step aNext, out Step aLandingStep)
        {
            aLandingStep = aNext;
            // A move result is classified before anything else, even when it has no next step.
            if (aResult.IsMove)
                return LeadResultKind.Move;
            if (aNext == null)
                return LeadResultKind.Normal;
            // results that end the lead
            if (aResult.ResultType == 9 || aResult.ResultType == 17 || aResult.ResultType == 18 ||
                (aNext.IsEnd && !aResult.IsSignup && aNext.Id != 37))
                return LeadResultKind.End;
            if (!aNext.IsPlanning)
                return LeadResultKind.Normal;
            // a planning step leads on to its first planned step
            Step vPlanned = PlannedStepOf(aNext);
            aLandingStep = vPlanned ?? aNext;
            bool vIsCall = vPlanned != null && vPlanned.Results.Cast<StepResult>().Any(r => r.IsCall);
            // A planned step without any call result means a moment in the calendar, not a
            // callback.
            if (!vIsCall)
                return LeadResultKind.Appointment;
            // Only a call result that did not reach the lead counts as no answer; everything else
            // on a call path is a later call.
            if (aResult.IsCall && !aResult.IsReached)
                return LeadResultKind.NoAnswer;
            return LeadResultKind.LaterCall;
        }

        /// <summary>
        /// The kind of a result at a planning step
        /// </summary>
        /// <param name="aNext"></param>
        /// <param name="aLandingStep"></param>
        /// <returns></returns>
        private LeadResultKind KindOfPlanning(Step aNext, out Step aLandingStep)
        {
            aLandingStep = aNext;
            if (aNext == null)
                return LeadResultKind.Normal;
            return aNext.Results.Cast<StepResult>().Any(r => r.IsCall) ? LeadResultKind.LaterCall : LeadResultKind.Appointment;
        }

        /// <summary>
        /// The first planned step of a planning step: the next step of its first active result
        /// </summary>
        /// <param name="aPlanningStep"></param>
        /// <returns></returns>
        private Step PlannedStepOf(Step aPlanningStep)
        {
            // The first active result that has a next step decides; result order matters here.
            StepResult vResult = aPlanningStep.Results.Cast<StepResult>().FirstOrDefault(r => r.Active && r.NextStepId != null);
            return vResult != null ? ConnectedUser.Steps.FindById(vResult.NextStepId.Value) : null;
        }

        /// <summary>
        /// Is the result a result of the step the lead is currently on?
        /// </summary>
        /// <param name="aSale"></param>
        /// <param name="aResult"></param>
        /// <param name="aRequireActive"></param>
        /// <returns></returns>
        public bool ResultBelongsToCurrentStep(Sale aSale, StepResult aResult, bool aRequireActive = false)
        {
            SaleStep vLast = aSale.GetLastSaleStep();
            int? vCurrent = vLast != null ? (int?)vLast.StepId : ConnectedUser.Steps.GetBegin()?.Id;
            // The active flag is checked only when asked for; a lead without steps is compared
            // against the begin step.
            return (aResult.Active || !aRequireActive) && vCurrent != null && aResult.StepId == vCurrent.Value;
        }

        /// <summary>
        /// Work the lead through one of its result options (server-authored phase and duration)
        /// </summary>
        /// <param name="aRequest"></param>
        /// <param name="aEmployee"></param>
        /// <returns></returns>
        public ReturnModel SaveResult(LeadResultRequest aRequest, Employee aEmployee)
        {
            Sale vSale = new Sale(ConnectedUser, aRequest.SaleId);
            Step vCurrentStep;
            SaleStep vLastSaleStep;
            // The options are rebuilt on the server, so a result that is not on the current step,
            // or is filtered out, is rejected. Phase and duration come from the option, not from
            // the request.
            LeadResultOption vOption = GetResultOptions(vSale, out vCurrentStep, out vLastSaleStep).FirstOrDefault(o => o.ResultId == aRequest.ResultId)
                ?? throw new InvalidOperationException("msgLeadResultNotOfStep");
            // This repeats the last-attempt rule server-side, so a disabled option cannot be
            // submitted.
            if (vOption.Disabled)
                throw new InvalidOperationException("msgLeadLastCallbackAttempt");
            StepResult vResult = new StepResult(ConnectedUser, aRequest.ResultId);
            string vUserName = aEmployee.FullName;
            int vOutAttempts;
            Step vNextStep;
            StepResult vPlanningResult;
            Step vErrorStep;
            SaleStep vSaleStep;
            DateTime dtPlanned;
            DateTime? vCallBack;
            // move a moment of the lead
            if (vOption.Kind == LeadResultKind.Move)
            {
                if (aRequest.PlannedDate == null || vLastSaleStep == null)
                    throw new InvalidOperationException("msgLeadChooseMoment");
                // Moves take at least 5 minutes and go by default to the working employee; nothing
                // else is recorded for a move.
                return vLastSaleStep.MoveAppointment(aRequest.PlannedDate.Value, aRequest.PlannedDate.Value.AddMinutes(Math.Max(5, aRequest.Duration)),
                    aRequest.PlannedForEmpId ?? aEmployee.EmployeeId, aEmployee, MailMode.Auto, null, aRequest.InviteLead);
            }
            // Appointments always need a planned moment, and later calls need one unless a
            // callback date is given.
            if ((vOption.Kind == LeadResultKind.Appointment || (vOption.Kind == LeadResultKind.LaterCall && aRequest.CallbackDate == null)) &&
                aRequest.PlannedDate == null)
                throw new InvalidOperationException("msgLeadChooseMoment");
            if (vOption.Kind == LeadResultKind.End && string.IsNullOrWhiteSpace(aRequest.Reason))
                throw new InvalidOperationException("msgLeadChooseReason");
            // start the chain at the current (begin) step
            if (vLastSaleStep == null)
            {
                vSale.InsertStep(vCurrentStep, null, vUserName, null, null, null, "", 0, false, MailMode.Auto, null, null, false);
                vLastSaleStep = vSale.GetLastSaleStep();
            }
            // the attempt counter of a callback at this step
            int vAttempts;
            // The counter is read before the result is stored, so the same attempt count is
            // carried over to the new callback step.
            using (var vConnection = ConnectedUser.GetConnection())
                vAttempts = DLLeadWork.GetCallback(vConnection, vLastSaleStep.Id)?.Attempts ?? 0;
            vSale.UpdateStepResult(vLastSaleStep.Id, vResult, aEmployee);
            // an ending result records its reason
            if (vOption.Kind == LeadResultKind.End)
            {
                vSale.Reason = aRequest.Reason.Trim();
                vSale.SubReason = (aRequest.SubReason ?? string.Empty).Trim();
                vSale.Update(vUserName);
            }
            // With no next step, or an unknown one, only the result and any reason are saved.
            if (vResult.NextStepId == null)
                return new ReturnModel();
            vNextStep = ConnectedUser.Steps.FindById(vResult.NextStepId.Value);
            if (vNextStep == null)
                return new ReturnModel();
            // at a planning step the moment sits on the next step
            if (vCurrentStep.IsPlanning && (vOption.Kind == LeadResultKind.Appointment || vOption.Kind == LeadResultKind.LaterCall))
            {
                // At a planning step a later call with a callback date becomes a callback record
                // with the current count, not a calendar moment.
                if (vOption.Kind == LeadResultKind.LaterCall && aRequest.CallbackDate != null)
                {
                    ReturnModel vCallbackResult = vSale.InsertStep(vNextStep, null, vUserName, null, null, null, aRequest.Note ?? string.Empty, 0, false, MailMode.Auto, null, null, false);
                    SaleStep vNewCall = vSale.GetLastSaleStep();
                    using (var vConnection = ConnectedUser.GetConnection())
                        DLLeadWork.SetCallback(vConnection, vNewCall.Id, aRequest.CallbackDate.Value.Date,
                            vAttempts, aRequest.PreferredFrom);
                    return vCallbackResult;
                }
                dtPlanned = aRequest.PlannedDate.Value;
                // A request duration of zero or less uses the option duration, with a floor of 5
                // minutes.
                return vSale.InsertStep(vNextStep, null, vUserName, dtPlanned, dtPlanned.AddMinutes(Math.Max(5, aRequest.Duration > 0 ? aRequest.Duration : vOption.Duration)),
                    aRequest.PlannedForEmpId ?? aEmployee.EmployeeId, aRequest.Note ?? string.Empty, aRequest.ColorId, false, MailMode.Auto, null, aRequest.InviteLead, false);
            }
            // a next step that is no planning step, a normal or an ending result: insert the next step as is
            if (!vNextStep.IsPlanning || vOption.Kind == LeadResultKind.Normal || vOption.Kind == LeadResultKind.End)
                return vSale.InsertStep(vNextStep, null, vUserName, null, null, null, aRequest.Note ?? string.Empty, 0, false, MailMode.Auto, null, null, false);
            // a planning next step goes straight on with its first planned step
            vPlanningResult = vNextStep.Results.Cast<StepResult>().FirstOrDefault(r => r.Active && r.NextStepId != null);
            vErrorStep = vPlanningResult != null ? ConnectedUser.Steps.FindById(vPlanningResult.NextStepId.Value) : null;
            vSale.InsertStep(vNextStep, null, vUserName, null, null, null, "", 0, false, MailMode.Auto, null, null, false);
            // If the planning step has no usable result, the chain stops after the planning step.
            if (vErrorStep == null)
                return new ReturnModel();
            vSaleStep = vSale.GetLastSaleStep();
            vSale.UpdateStepResult(vSaleStep.Id, vPlanningResult, aEmployee);
            // no answer and callbacks: keyed in the callback store (callback date, attempt number, preferred moment)
            if (vOption.Kind == LeadResultKind.NoAnswer || ((vOption.Kind == LeadResultKind.LaterCall && aRequest.CallbackDate != null)))
            {
                ReturnModel vCallResult = vSale.InsertStep(vErrorStep, null, vUserName, null, null, null, aRequest.Note ?? string.Empty, 0, false, MailMode.Auto, null, null, false);
                SaleStep vSaleStepCall = vSale.GetLastSaleStep();
                // A no-answer callback is due today and raises the counter by one; a later call
                // keeps the count and its chosen date.
                vCallBack = vOption.Kind != LeadResultKind.NoAnswer ? aRequest.CallbackDate.Value.Date : this.ConnectedUser.Now.Date;
                vOutAttempts = vOption.Kind == LeadResultKind.NoAnswer ? vAttempts + 1 : vAttempts;
                using (var vConnection = ConnectedUser.GetConnection())
                    DLLeadWork.SetCallback(vConnection, vSaleStepCall.Id, vCallBack, vOutAttempts,
                        vOption.Kind == LeadResultKind.LaterCall ? aRequest.PreferredFrom : (TimeSpan?)null);
                return vCallResult;
            }
            // appointments plan a moment
            dtPlanned = aRequest.PlannedDate.Value;
            return vSale.InsertStep(vErrorStep, null, vUserName, dtPlanned, dtPlanned.AddMinutes(Math.Max(5, aRequest.Duration > 0 ? aRequest.Duration : vOption.Duration)),
                aRequest.PlannedForEmpId ?? aEmployee.EmployeeId, aRequest.Note ?? string.Empty, aRequest.ColorId, false, MailMode.Auto, null, aRequest.InviteLead, false);
        }

        #endregion results

        #region calendar and appointments

        /// <summary>
        /// The sales calendar shared by a team (first owner calendar, else any calendar)
        /// </summary>
        /// <param name="aOwnerId"></param>
        /// <returns></returns>
        public Calendar SalesCalendarOf(int aOwnerId)
        {
            // Calendars are ordered by id so the same one is picked each time; owner 0 calendars
            // are the shared fallback.
            List<Calendar> vCalendars = ConnectedUser.SalesCalendars.Where(x => x.OwnerId == aOwnerId).OrderBy(x => x.Id).ToList();
            if (vCalendars.Count == 0)
                vCalendars = ConnectedUser.SalesCalendars.Where(x => x.OwnerId == 0).OrderBy(x => x.Id).ToList();
            return vCalendars.FirstOrDefault();
        }

        /// <summary>
        /// The free slots of a day for a team and service duration
        /// </summary>
        /// <param name="aOwnerId"></param>
        /// <param name="aDate"></param>
        /// <param name="aDuration"></param>
        /// <param name="aEmpId"></param>
        /// <param name="aExcludeSaleStepId"></param>
        /// <returns></returns>
        public List<SalesFreeSlotModel> GetFreeSlots(int aOwnerId, DateTime aDate, int aDuration, int aEmpId = 0, int aExcludeSaleStepId = 0)
        {
            List<SalesFreeSlotModel> vFreeSlots = new List<SalesFreeSlotModel>();
            DateTime lDay = aDate.Date;
            // The slot length is at least 5 minutes.
            TimeSpan vDuration = TimeSpan.FromMinutes(Math.Max(5, aDuration));
            // An explicit employee overrides the team calendar; with no employees, no slots are
            // returned.
            List<int> vEmpIds = aEmpId > 0 ? new List<int> { aEmpId } : CalendarEmployeeIds(aOwnerId);
            if (vEmpIds.Count == 0)
                return vFreeSlots;
            TaskOverviewData vOverview = ConnectedUser.TaskOverviewFactory.GetOverview(lDay, lDay.AddDays(1), vEmpIds, aOwnerId, true);
            EmployeeAbsences vAbsences = new EmployeeAbsences(ConnectedUser, lDay, lDay);
            DateTime vNow = ConnectedUser.Now;
            foreach (int lEmpId in vEmpIds)
            {
                List<(DateTime Start, DateTime End)> vBusy = vOverview.Items
                    .Where(i => i.EmployeeId == lEmpId && i.Start != null && i.Start.Value.Date <= lDay && !(i.Type == TaskOverviewType.Lead && i.Id == aExcludeSaleStepId))
                    .Select(i => (i.Start.Value, i.End != null && i.End.Value > i.Start.Value ? i.End.Value : i.Start.Value.AddMinutes(30)))
                    .Where(b => b.Item2 > lDay)
                    .ToList();
                foreach (TaskScheduleBand s in vOverview.Schedules.Where(s => s.EmployeeId == lEmpId && s.Start.Date == lDay).OrderBy(s => s.Start))
                {
                    // Starts are rounded up to the next quarter hour; for example 09:07:30 becomes
                    // 09:15:00. Milliseconds are not cleared.
                    DateTime vStart = s.Start.AddMinutes((15 - s.Start.Minute % 15) % 15).AddSeconds(-s.Start.Second);
                    // A slot must end within the schedule band; steps are every 15 minutes.
                    for (; vStart + vDuration <= s.End; vStart = vStart.AddMinutes(15))
                    {
                        DateTime vEnd = vStart + vDuration;
                        // Slots that start at or before now, overlap a busy item or fall in an
                        // absence are skipped.
                        if (vStart <= vNow || vBusy.Any(b => vStart < b.Item2 && vEnd > b.Item1) || vAbsences.IsAbsentDuring(lEmpId, vStart, vEnd))
                            continue;
                        vFreeSlots.Add(new SalesFreeSlotModel { FreeSlots = string.Format("{0:HH:mm}-{1:HH:mm}", vStart, vEnd), EmployeeId = lEmpId });
                    }
                }
            }
            // The HH:mm text sorts in time order, and equal times are ordered by employee.
            return vFreeSlots.OrderBy(s => s.FreeSlots).ThenBy(s => s.EmployeeId).ToList();
        }

        /// <summary>
        /// The employees of the sales calendar of a team
        /// </summary>
        /// <param name="aOwnerId"></param>
        /// <returns></returns>
        public List<int> CalendarEmployeeIds(int aOwnerId)
        {
            Calendar vCalendar = SalesCalendarOf(aOwnerId);
            return vCalendar != null ? vCalendar.Employees.Cast<Employee>().Select(e => e.EmployeeId).Distinct().ToList() : new List<int>();
        }

        /// <summary>
        /// The first free slot of a team within 14 days
        /// </summary>
        /// <param name="aOwnerId"></param>
        /// <param name="aDuration"></param>
        /// <param name="aEmpId"></param>
        /// <param name="aDate"></param>
        /// <param name="aExcludeSaleStepId">The step itself is left out, so it can be moved</param>
        /// <returns></returns>
        public SalesFreeSlotModel FirstFreeSlot(int aOwnerId, int aDuration, int aEmpId, out DateTime aDate, int aExcludeSaleStepId = 0)
        {
            aDate = ConnectedUser.Now.Date;
            // Up to 14 days from today are searched. When nothing is found the result is null, and
            // the date out value is left at the day after the last day searched.
            for (int i = 0; i < 14; i++)
            {
                SalesFreeSlotModel vSlot = GetFreeSlots(aOwnerId, aDate, aDuration, aEmpId, aExcludeSaleStepId).FirstOrDefault();
                if (vSlot != null) return vSlot;
                aDate = aDate.AddDays(1);
            }
            return null;
        }

        #endregion calendar and appointments

        #region pool

        /// <summary>
        /// 'Take from pool': unassigned leads are assigned to the agent
        /// </summary>
        /// <param name="aSaleIds"></param>
        /// <param name="aEmployee"></param>
        /// <returns>The taken sale ids</returns>
        public List<int> TakeLeads(IEnumerable<int> aSaleIds, Employee aEmployee)
        {
            List<int> vTaken = new List<int>();
            // Duplicate ids are taken once, and a null list takes nothing.
            foreach (int vSaleId in (aSaleIds ?? Enumerable.Empty<int>()).Distinct())
            {
                Sale vSale = new Sale(ConnectedUser, vSaleId);
                // Only sales without an employee, or with 0, are taken; already assigned leads are
                // skipped silently and left out of the result.
                if (vSale.EmployeeId != null && vSale.EmployeeId.Value > 0)
                    continue;
                vSale.EmployeeId = aEmployee.EmployeeId;
                vSale.Update(aEmployee.FullName);
                vTaken.Add(vSaleId);
            }
            return vTaken;
        }

        #endregion pool
    }
}
