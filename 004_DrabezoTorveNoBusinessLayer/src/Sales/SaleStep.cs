/*
 * Wraps one sales-step row in a business object: nullable-aware accessors over its columns, saving
 * and deleting through the step table adapter, and pushing to or removing from the leads calendar.
 * Property setters only change the in-memory row, so nothing reaches the database until Update or
 * Delete runs. MoveAppointment is the main workflow. When the step definition has a move result
 * that leads to a planning step, it records the result, finishes this step, inserts the planning
 * step and the step after it on the new date, then cancels this step. Otherwise it only changes
 * the date, end and employee. Either way it saves the row and logs the move in the sale's history.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Drabezo.TorveNo.BusinessLayer.Integrations.Outlook;
using Drabezo.TorveNo.BusinessLayer.Sales;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SaleStep : BusinessObject, IEntity
    {
        /// <summary>
        /// The wrapped row; every property reads or writes it directly, and Update and Delete use
        /// it or its Id.
        /// </summary>
        private readonly DLSales.STSALESTEPRow mRow;

        /// <summary>
        /// Backing field for LeadsCalendarSync, created on first use with the connected user and
        /// reused for the life of this instance.
        /// </summary>
        private LeadsCalendarSync mLeadsCalendarSync;

        /// <summary>
        /// Lazy agenda-sync wrapper.
        /// </summary>
        private LeadsCalendarSync LeadsCalendarSync
        {
            get { return mLeadsCalendarSync ?? (mLeadsCalendarSync = new LeadsCalendarSync(ConnectedUser)); }
        }

        public int Id => mRow.salestep_id;
        public int StepId => mRow.step_id;
        public int SaleId => mRow.sale_id;

        /// <summary>
        /// Wraps an already loaded row without a database call; the row object is shared with its
        /// table, so edits here also show in that table.
        /// </summary>
        public SaleStep(ConnectedUser aConnectedUser, DLSales.STSALESTEPRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;

        }

        /// <summary>
        /// Loads the step with this step id (salestep_id) and requires exactly one row; an unknown id
        /// raises SaleStepNotFound.
        /// </summary>
        public SaleStep(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            // The adapter is disposed after the query; the row stays usable because it belongs to
            // the returned data table.
            using (var TableAdapter = TableAdapters.SaleStepTableAdapter)
            {
                var Data = TableAdapter.GetDataBySaleStepId(aId);
                if (Data.Rows.Count != 1) throw new BLException(ReturnCodes.SaleStepNotFound);
                mRow = (DLSales.STSALESTEPRow)Data.Rows[0];
            }
        }

        /// <summary>
        /// Resolved on every access through ConnectedUser.Steps by StepId; nothing is cached here.
        /// </summary>
        public Step Step => ConnectedUser.Steps.FindById(StepId);

        public string Description { get => ""; set { } }

        /// <summary>
        /// Nullable pattern used by the properties below: a NULL column reads as null, and
        /// assigning null calls the row's Set...Null method, because a typed row throws when a NULL
        /// column is read directly.
        /// </summary>
        public int? ResultId
        {
            get
            {
                if (!mRow.Isresult_idNull()) return mRow.result_id;
                return null;
            }
            set
            {
                if (value == null)
                {
                    mRow.Setresult_idNull();
                }
                else
                {
                    mRow.result_id = (int)value;
                }
            }
        }

        public DateTime CreatedOn { get => mRow.created_on; set => mRow.created_on = value; }
        public string CreatedBy { get => mRow.created_by; set => mRow.created_by = value; }
        public DateTime? PlannedDate
        {
            get
            {
                if (mRow.Isplanned_dateNull()) return null;
                return mRow.planned_date;
            }
            set
            {
                if (value == null)
                {
                    mRow.Setplanned_dateNull();
                }
                else
                {
                    mRow.planned_date = (DateTime)value;

                }
            }
        }
        public DateTime? PlannedDateEnd
        {
            get
            {
                if (mRow.Isplanned_date_endNull()) return null;
                return mRow.planned_date_end;
            }
            set
            {
                if (value == null)
                {
                    mRow.Setplanned_date_endNull();
                }
                else
                {
                    mRow.planned_date_end = (DateTime)value;

                }
            }
        }
        public int? PlannedFor
        {
            get
            {
                if (mRow.Isplanned_for_emp_idNull()) return null;
                return mRow.planned_for_emp_id;
            }
            set
            {
                if (value == null)
                {
                    mRow.Setplanned_for_emp_idNull();
                }
                else
                {
                    mRow.planned_for_emp_id = (int)value;

                }
            }
        }
        public DateTime? FinishedDate
        {
            get
            {
                if (mRow.Isfinished_dateNull()) return null;
                return mRow.finished_date;
            }
            set
            {
                if (value == null)
                {
                    mRow.Setfinished_dateNull();
                }
                else
                {
                    mRow.finished_date = (DateTime)value;
                }
            }
        }

        /// <summary>
        /// Delegates to the static check so callers holding only a raw row get the same answer.
        /// </summary>
        public bool FinishedBeforePlannedDay
        {
            get
            {
                return IsFinishedBeforePlannedDay(mRow);
            }
        }


        /// <summary>
        /// Compares calendar days only and ignores the time: finished at 23:59 on the day before a
        /// step planned for 08:00 gives true, while finished at 07:00 and planned for 18:00 on the
        /// same day gives false. If either date is NULL, the result is false.
        /// </summary>
        public static bool IsFinishedBeforePlannedDay(DLSales.STSALESTEPRow aRow)
        {
            if (!aRow.Isfinished_dateNull() && !aRow.Isplanned_dateNull())
            {
                return aRow.finished_date.Date < aRow.planned_date.Date;
            }
            return false;
        }
        /// <summary>
        /// Maps finished_by_emp_id; null means no finishing employee is recorded.
        /// </summary>
        public int? FinishedFor
        {
            get
            {
                if (mRow.Isfinished_by_emp_idNull()) return null;
                return mRow.finished_by_emp_id;
            }
            set
            {
                if (value == null)
                {
                    mRow.Setfinished_by_emp_idNull();
                }
                else
                {
                    mRow.finished_by_emp_id = (int)value;
                }
            }
        }
        /// <summary>
        /// A NULL note reads as an empty string; the setter writes the given value as is.
        /// </summary>
        public string Note { get => mRow.IsnoteNull() ? string.Empty : mRow.note; set => mRow.note = value; }
        /// <summary>
        /// 0 stands for "no colour": a NULL column reads as 0 and assigning 0 stores NULL, so the
        /// two forms round-trip to each other.
        /// </summary>
        public int ColorId
        {
            get
            {
                if (!mRow.IscolorNull())
                {
                    return mRow.color == 0 ? 0 : mRow.color;
                }
                return 0;
            }
            set
            {
                if (value == 0)
                {
                    mRow.SetcolorNull();
                }
                else
                {
                    mRow.color = value;
                }
            }
        }

        public bool Cancelled { get => mRow.cancelled; set => mRow.cancelled = value; }

        /// <summary>
        /// Adds text to BalloonInfo on a new line, or sets it when BalloonInfo is still empty; null
        /// or empty text is ignored. Example: "A" then "B" gives "A", a newline, then "B".
        /// </summary>
        private static void AppendBalloonInfo(ReturnModel aTarget, string aText)
        {
            if (string.IsNullOrEmpty(aText)) return;
            aTarget.BalloonInfo = string.IsNullOrEmpty(aTarget.BalloonInfo) ? aText : aTarget.BalloonInfo + Environment.NewLine + aText;
        }
        /// <summary>
        /// Mainly for appointments except for move it will only change the date and employee.
        /// </summary>
        /// <param name="aNewDateStart"></param>
        /// <param name="aNewDateEnd"></param>
        /// <param name="aPlannedFor"></param>
        /// <param name="aMailMode">En-masse mode uses <see cref="MailMode.Queue"/> with <paramref name="aMailCollector"/>; default sends synchronously.</param>
        /// <param name="aMailCollector">Buffer for <see cref="MailMode.Queue"/>; follow-up mails may append when multiple was-nr transitions apply.</param>
        /// <param name="aInviteLead">Explicit Outlook attendee choice; null uses stored calendar preference in push helpers.</param>
        public ReturnModel MoveAppointment(DateTime aNewDateStart, DateTime aNewDateEnd, int aPlannedFor, Employee aEmployee, MailMode aMailMode = MailMode.Auto, List<ComposedMail> aMailCollector = null, bool? aInviteLead = null)
        {
            // Only the special move path fills this model. A cancelled step returns it empty, with
            // no change, save, calendar push or history entry.
            var lReturnModel = new ReturnModel();
            if (Cancelled) return lReturnModel;

            // Captured before any change so LogMoveInHistory can describe the old slot next to the
            // new one.
            DateTime? OldStart = PlannedDate;
            int? OldFor = PlannedFor;
            var lHasNewSteps = false;
            // The was-nr part of the step (!) and check if next step is planning from a was-nr move. 
            // If that is the case insert the next step on the new date. (special move)
            var lStep = new Step(ConnectedUser, StepId);
            // Each result flagged IsMove is handled: it becomes this step's ResultId and is
            // recorded on the sale through UpdateStepResult.
            foreach (var lResult in lStep.Results)
            {
                if (lResult.IsMove)
                {
                    var lSale = new Sale(ConnectedUser, SaleId);
                    // After there is another step, it got planned.
                    ResultId = lResult.Id;
                    lSale.UpdateStepResult(Id, lResult, aEmployee);
                    if (lResult.NextStepId != null)
                    {
                        var lStepNext = new Step(ConnectedUser, (int)lResult.NextStepId);
                        // Only a planning next step triggers the special move. This step is marked
                        // finished now, and the planning step is inserted with no date or
                        // employee. The step just inserted is then picked up as the sale's last
                        // step.
                        if (lStepNext.IsPlanning)
                        {
                            // When next step is for planning in step move the old step is done (finished).
                            FinishedDate = ConnectedUser.Now;
                            var lReturnedReturnModelNext = lSale.InsertStep(lStepNext, null, aEmployee.FullName, null, null, null, "", 0, true, aMailMode, aMailCollector);
                            var lNewSaleStep = lSale.GetLastSaleStep();
                            ReturnModel lReturnFollowUp = null;
                            if (lNewSaleStep != null)
                            {
                                // Records each result of the planning step on the new step until
                                // it reaches the first result that has a next step. That step is
                                // inserted on aNewDateStart..aNewDateEnd for aPlannedFor, and the
                                // loop stops, so each move result creates at most one follow-up
                                // step.
                                foreach (var lNextStepResult in lStepNext.Results)
                                {
                                    // Do not check the move for the next step (third step in line of planning after this) Use the old path of this step.
                                    lSale.UpdateStepResult(lNewSaleStep.Id, lNextStepResult, aEmployee);
                                    if (lNextStepResult.NextStepId != null)
                                    {
                                        var lStepAfterNext = new Step(ConnectedUser, (int)lNextStepResult.NextStepId);
                                        lReturnFollowUp = lSale.InsertStep(lStepAfterNext, null, aEmployee.FullName, aNewDateStart, aNewDateEnd, aPlannedFor, "", 0, true, aMailMode, aMailCollector, aInviteLead);
                                        lHasNewSteps = true;
                                        break;
                                    }
                                }
                            }
                            // The balloon text gets the planned employee's name with the new start
                            // (weekday, day-month-year, hours:minutes), then the planning insert's
                            // BalloonInfo, then the follow-up insert's Message.
                            var lReturned = ConnectedUser.Employees.FindById(aPlannedFor);
                            if (lReturned != null)
                            {
                                AppendBalloonInfo(lReturnModel, lReturned.FullName.Trim() + " " + aNewDateStart.ToString("ddd dd-MM-yyyy HH:mm"));
                            }
                            AppendBalloonInfo(lReturnModel, lReturnedReturnModelNext.BalloonInfo);
                            if (lReturnFollowUp != null) AppendBalloonInfo(lReturnModel, lReturnFollowUp.Message);
                        }
                    }
                }
            }
            // If a follow-up step now carries the new slot, this step is cancelled and keeps its
            // old date and employee. Otherwise it is rescheduled in place.
            if (lHasNewSteps)
            {
                Cancelled = true;
            }
            else
            {
                PlannedDate = aNewDateStart;
                PlannedDateEnd = aNewDateEnd;
                PlannedFor = aPlannedFor;
            }
            // The row is saved in both branches. The calendar is pushed only when the step itself
            // was rescheduled, using a freshly loaded sale and this step's new values.
            Update();
            if (!lHasNewSteps)
            {
                var lSale = new Sale(ConnectedUser, SaleId);
                LeadsCalendarSync.PushAppointment(lSale, this, Step, aInviteLead);
            }
            // History is written after the save in both branches, with the new start and employee
            // even when the step was cancelled rather than moved.
            LogMoveInHistory(OldStart, OldFor, aNewDateStart, aPlannedFor, aEmployee);

            return lReturnModel;
        }

        private void LogMoveInHistory(DateTime? aOldStart, int? aOldFor, DateTime aNewStart, int aNewFor, Employee aEmployee)
        {
            // Formats a slot as "dd/MM/yyyy HH:mm", then " · " and the trimmed employee name when
            // the id is positive and found. Either part may be empty, and the result is trimmed.
            // Example: a start with employee 0 gives only the date text.
            string describe(DateTime? aStart, int? aFor)
            {
                var lDate = aStart.HasValue ? aStart.Value.ToString("dd/MM/yyyy HH:mm") : string.Empty;
                var lWho = aFor.HasValue && aFor.Value > 0
                    ? ConnectedUser.Employees.FindById(aFor.Value)?.FullName?.Trim() ?? string.Empty
                    : string.Empty;
                return (lDate + (lWho.Length > 0 ? " · " + lWho : string.Empty)).Trim();
            }

            // Failures while loading the sale or inserting history are logged and swallowed, so
            // the move, already saved, is not undone or reported as failed.
            try
            {
                // Skip when nothing actually changed.
                if (aOldStart == aNewStart && aOldFor.GetValueOrDefault() == aNewFor) return;

                var lSale = new Sale(ConnectedUser, SaleId);
                lSale.InsertHistory(
                    aEmployee?.FullName ?? string.Empty,
                    Translate("lblMoveMailTitle", ConnectedUser.CultureId),
                    describe(aOldStart, aOldFor),
                    describe(aNewStart, aNewFor));
            }
            catch (Exception e)
            {
                InsertLoggingError(e, false, "SaleStep.LogMoveInHistory", string.Format("sale {0}, step {1}", SaleId, Id));
            }
        }
        /// <summary>
        /// Writes the row's pending changes through the adapter and returns an empty ReturnModel.
        /// </summary>
        public ReturnModel Update(string aEmployee = "")
        {
            using (var TableAdapter = TableAdapters.SaleStepTableAdapter)
            {
                TableAdapter.Update(mRow);
                return (new ReturnModel());
            }
        }

        /// <summary>
        /// Does nothing while calendar sync is inactive; otherwise it loads the sale and pushes
        /// this step's current state.
        /// </summary>
        public void SyncCalendarAppointment(bool? aInviteLead = null)
        {
            if (!LeadsCalendarSync.IsActive) return;
            var lSale = new Sale(ConnectedUser, SaleId);
            LeadsCalendarSync.PushAppointment(lSale, this, Step, aInviteLead);
        }

        /// <summary>
        /// The calendar appointment is removed first, keyed by this step's Id and the sale owner,
        /// and then the row is deleted by Id. The method returns true whenever the adapter call
        /// returns without throwing.
        /// </summary>
        public bool Delete(string aEmployee = "")
        {
            if (LeadsCalendarSync.IsActive)
            {
                LeadsCalendarSync.RemoveAppointment(Id, new Sale(ConnectedUser, SaleId).OwnerId);
            }
            using (var TableAdapter = TableAdapters.SaleStepTableAdapter)
            {
                TableAdapter.Delete(Id);
                return true;
            }
        }


    }
}
