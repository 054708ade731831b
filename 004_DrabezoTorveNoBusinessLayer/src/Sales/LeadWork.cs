using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// The sales 'lead' cockpit: works the open leads (callback attempts,
    /// phases, figures) of a sales employee on top of the standard sale steps.
    /// The few extra facts of a callback (attempt number, preferred moment)
    /// are stored by sale step id.
    /// </summary>
    public partial class LeadWork : BusinessObject
    {
        /// <summary>Club parameter with the maximum number of attempts to reach a lead by phone</summary>
        public const string MaxAttemptsParameter = "lead_callback_max_attempts";
        /// <summary>Club parameter with the figure goals (JSON)</summary>
        public const string GoalsParameter = "lead_goals";
        /// <summary>Number of days closed leads stay in the pipeline; also the last fallback duration of a result</summary>
        public const int ClosedDays = 30;

        /// <summary>Cache of the 'call'-step evaluation by step id</summary>
        private readonly Dictionary<int, bool> mCallSteps = new Dictionary<int, bool>();

        /// <summary>
        /// Initialize a new LeadWork
        /// </summary>
        /// <param name="aConnectedUser"></param>
        public LeadWork(ConnectedUser aConnectedUser) : base()
        {
            // The connected user supplies connections, parameters, steps and the clock for every
            // member, so it must be set before any other call.
            ConnectedUser = aConnectedUser;
        }

        #region parameters

        /// <summary>
        /// The maximum number of callback attempts before a lead is handed over or closed
        /// </summary>
        public int MaxCallbackAttempts
        {
            get
            {
                int vValue = 0;
                // A missing, non-numeric, zero or negative parameter falls back to 3 attempts, so
                // callers always get at least one attempt.
                return int.TryParse(ConnectedUser.Parameters.GetParameterValueFromDatabase(MaxAttemptsParameter, 0), out vValue) && vValue > 0
                    ? vValue : 3;
            }
        }

        /// <summary>
        /// The figure goals
        /// </summary>
        public LeadGoals Goals
        {
            get
            {
                // Goals are stored as one JSON text; empty, whitespace, invalid JSON or a JSON
                // null all yield default goals instead of an error.
                string vValue = ConnectedUser.Parameters.GetParameterValueFromDatabase(GoalsParameter, 0);
                if (string.IsNullOrWhiteSpace(vValue))
                    return new LeadGoals();
                try
                {
                    return JsonConvert.DeserializeObject<LeadGoals>(vValue) ?? new LeadGoals();
                }
                catch
                {
                    return new LeadGoals();
                }
            }
        }

        /// <summary>
        /// Save the settings (maximum attempts and figure goals)
        /// </summary>
        /// <param name="aMaxAttempts"></param>
        /// <param name="aGoals"></param>
        /// <param name="aEmployee"></param>
        public void SaveSettings(int aMaxAttempts, LeadGoals aGoals, string aEmployee)
        {
            // The stored maximum is clamped to at least 1, which matches the read side that
            // ignores values below 1.
            ConnectedUser.Parameters.SetParameterValueInDatabase(MaxAttemptsParameter, Math.Max(1, aMaxAttempts).ToString(), aEmployee);
            // A null goals object is saved as the default goals, so the read side never finds a
            // JSON null here.
            ConnectedUser.Parameters.SetParameterValueInDatabase(GoalsParameter, JsonConvert.SerializeObject(aGoals ?? new LeadGoals()), aEmployee);
        }

        #endregion parameters

        #region leads

        /// <summary>
        /// All open leads, to the lead agent or to his colleagues
        /// </summary>
        /// <param name="aOwnerId"></param>
        /// <param name="aEmpId">0 = all employees</param>
        /// <returns></returns>
        public List<LeadWorkItem> GetMyLeads(int aOwnerId, int aEmpId)
        {
            List<LeadWorkRow> vRows;
            using (var vConnection = ConnectedUser.GetConnection())
                vRows = DLLeadWork.GetLeads(vConnection, aOwnerId, aEmpId, true, null);
            // Each row is converted with the current date of the connected user, so lateness and
            // callback dates shift day by day.
            return vRows.Select(ToItem).ToList();
        }

        /// <summary>
        /// The sales pipeline: open leads and recently finally closed ones
        /// </summary>
        /// <param name="aOwnerId"></param>
        /// <param name="aEmpIds">The leads of these agents; empty = all</param>
        /// <returns></returns>
        public List<LeadWorkItem> GetPipeline(int aOwnerId, ICollection<int> aEmpIds)
        {
            List<LeadWorkRow> vRows;
            using (var vConnection = ConnectedUser.GetConnection())
                vRows = DLLeadWork.GetLeads(vConnection, aOwnerId, 0, true, ConnectedUser.Now.Date.AddDays(-ClosedDays));
            IEnumerable<LeadWorkItem> vItems = vRows.Select(ToItem);
            // Null or empty means all agents; leads without an agent are dropped whenever a filter
            // is given.
            if (aEmpIds != null && aEmpIds.Count > 0)
                vItems = vItems.Where(i => i.EmpId != null && aEmpIds.Contains(i.EmpId.Value));
            return vItems.ToList();
        }

        /// <summary>
        /// Convert a database row into a presentation model
        /// </summary>
        /// <param name="aRow"></param>
        /// <returns></returns>
        private LeadWorkItem ToItem(LeadWorkRow aRow)
        {
            DateTime vToday = ConnectedUser.Now.Date;
            Step vStep = aRow.StepId != null ? ConnectedUser.Steps.FindById(aRow.StepId.Value) : null;
            // A lead counts as open only while it has neither a finished date nor a cancelled
            // flag; late and planning details are filled in only for open leads.
            bool vOpen = aRow.FinishedDate == null && !aRow.Cancelled;
            LeadWorkItem vItem = new LeadWorkItem
            {
                SaleId = aRow.SaleId,
                FirstName = aRow.FirstName.Trim(),
                Name = (aRow.FirstName.Trim() + " " + aRow.LastName.Trim()).Trim(),
                Phone = !string.IsNullOrWhiteSpace(aRow.Mobile) ? aRow.Mobile.Trim() : aRow.Phone.Trim(),
                Email = aRow.Email.Trim(),
                EmpId = aRow.EmpId,
                SaleStatus = aRow.SaleStatus,
                Source = aRow.ProspectSource,
                CreatedOn = aRow.CreatedOn,
                StepId = aRow.StepId,
                StepName = (vStep?.DescriptionTranslation(ConnectedUser.CultureId) ?? string.Empty).Trim(),
                Phase = LeadPhases.Reached(aRow.StepId, aRow.SaleStatus, ParseIds(aRow.StepIds),
                    ParseIds(aRow.ResultStepIds).Any(IsCallStep)),
                LastFinishedDate = aRow.LastFinishedDate
            };
            // Won is set only for the closed phase and stays at its default otherwise.
            if (vItem.Phase == LeadPhase.Closed)
                vItem.Won = LeadPhases.IsWon(aRow.StepId, aRow.SaleResult);
            if (vOpen)
            {
                if (aRow.CallbackDate != null)
                {
                    // An overdue callback is shown as due today, while the days late still count
                    // from the original date; for example a callback on the 3rd seen on the 7th
                    // shows the 7th with 4 days late.
                    vItem.CallbackDate = aRow.CallbackDate.Value.Date < vToday ? vToday : aRow.CallbackDate.Value.Date;
                    // Days late never goes below zero for a callback in the future.
                    vItem.DaysLate = Math.Max(0, (vToday - aRow.CallbackDate.Value.Date).Days);
                    vItem.Attempts = aRow.Attempts ?? 0;
                    vItem.PreferredFrom = aRow.PreferredFrom != null ? aRow.PreferredFrom.Value.ToString("hh\\:mm") : string.Empty;
                }
                else if (aRow.PlannedDate != null)
                {
                    vItem.PlannedDate = aRow.PlannedDate;
                    vItem.PlannedForEmpId = aRow.PlannedForEmpId;
                    vItem.DaysLate = Math.Max(0, (vToday - aRow.PlannedDate.Value.Date).Days);
                    // Whole days are compared, so any time on today's date counts as today.
                    vItem.IsToday = aRow.PlannedDate.Value.Date == vToday;
                }
            }
            return vItem;
        }

        /// <summary>
        /// Convert the ','-separated id list
        /// </summary>
        /// <param name="aIds"></param>
        /// <returns></returns>
        private static List<int> ParseIds(string aIds)
        {
            // Entries that are not integers are dropped silently; for example "4,x,,7" yields 4
            // and 7. int.MinValue serves as the skip marker, so that value itself can never be
            // kept.
            return (aIds ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => { int v; return int.TryParse(x, out v) ? v : int.MinValue; })
                .Where(x => x != int.MinValue)
                .ToList();
        }

        /// <summary>
        /// The highest of two phases
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static LeadPhase Max(LeadPhase a, LeadPhase b)
        {
            // Relies on the declaration order of the phases: a later phase compares as higher.
            return a >= b ? a : b;
        }

        /// <summary>
        /// Is this step a 'call'-step?
        /// </summary>
        /// <param name="aStepId"></param>
        /// <returns></returns>
        private bool IsCallStep(int aStepId)
        {
            // The cache lives as long as this instance, so step result changes made after a lookup
            // are not seen by the same instance.
            if (!mCallSteps.TryGetValue(aStepId, out bool vIsCall))
            {
                Step vStep = ConnectedUser.Steps.FindById(aStepId);
                // An unknown step id counts as not a call step and is cached as such.
                vIsCall = vStep != null && vStep.Results.Cast<StepResult>().Any(r => r.IsCall);
                mCallSteps[aStepId] = vIsCall;
            }
            return vIsCall;
        }

        /// <summary>
        /// The phase a sale already reached, looking at all (reset) steps it was on
        /// </summary>
        /// <param name="aSale"></param>
        /// <param name="aLastSaleStep"></param>
        /// <returns></returns>
        public LeadPhase ReachedPhase(Sale aSale, SaleStep aLastSaleStep = null)
        {
            if (aLastSaleStep == null)
                aLastSaleStep = aSale.GetLastSaleStep();
            List<int> vHistory;
            List<int> vCallResults;
            using (var vConnection = ConnectedUser.GetConnection())
            {
                vHistory = DLLeadWork.GetStepIds(vConnection, aSale.Id);
                vCallResults = DLLeadWork.GetResultStepIds(vConnection, aSale.Id);
            }
            // A lead counts as contacted-capable when any of its past results was given at a call
            // step.
            return LeadPhases.Reached(aLastSaleStep?.StepId, (int)aSale.Status, vHistory, vCallResults.Any(IsCallStep));
        }

        #endregion leads

        #region figures

        /// <summary>
        /// The lead figures of an agent, today and this month
        /// </summary>
        /// <param name="aEmpId"></param>
        /// <returns></returns>
        public LeadFigures GetFigures(int aEmpId)
        {
            DateTime vNow = ConnectedUser.Now;
            LeadFigureCounts vCounts;
            using (var vConnection = ConnectedUser.GetConnection())
                vCounts = DLLeadWork.GetFigureCounts(vConnection, aEmpId, new DateTime(vNow.Year, vNow.Month, 1), vNow.Date);
            return new LeadFigures
            {
                ContactsToday = vCounts.ContactsToday,
                ContactsMonth = vCounts.ContactsMonth,
                AppointmentsToday = vCounts.AppointmentsToday,
                AppointmentsMonth = vCounts.AppointmentsMonth,
                VisitsToday = vCounts.VisitsToday,
                VisitsMonth = vCounts.VisitsMonth,
                SignupsToday = vCounts.SignupsToday,
                SignupsMonth = vCounts.SignupsMonth,
                Goals = Goals
            };
        }

        #endregion figures
    }
}
