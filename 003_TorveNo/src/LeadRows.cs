/*
 * Defines two row types for the lead screen. LeadResultVm is a result button whose Enabled change
 * notifies the bound view. LeadHistoryRow is a timeline row whose *Text properties turn missing
 * values into display fallbacks.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>One selectable next result shown in the result panel.</summary>
    public class LeadResultVm : ObservableObject
    {
        private bool _enabled;
        public Drabezo.TorveNo.BusinessLayer.Sales.StepResult Result { get; set; }
        public string Text { get; set; }
        public string IconFile { get; set; }
        public Drabezo.TorveNo.BusinessLayer.Sales.Step Next { get; set; }
        /// <summary>
        /// Set after the row is built, by AfterBuildStep: true on a planning step when the next
        /// step exists and isn't an end step. Such a button stays disabled until a time is planned.
        /// </summary>
        public bool NeedsSlot { get; set; }
        /// <summary>
        /// Only Enabled raises a change notification, so it is the property the view picks up after
        /// binding; RefreshResultStates re-sets it whenever the source or the plan changes.
        /// </summary>
        public bool Enabled { get { return _enabled; } set { Set(ref _enabled, value, "Enabled"); } }
    }

    /// <summary>One previous result row: a done step with its outcome, or a still-open step.</summary>
    public class LeadHistoryRow
    {
        public string Step { get; set; }
        public string Result { get; set; }
        public string PlannedFor { get; set; }
        public DateTime? PlannedDate { get; set; }
        public string FinishedBy { get; set; }
        public DateTime? FinishedDate { get; set; }
        /// <summary>
        /// 0 to 3, looked up by result text in LeadViewModel.ResultKinds; text with no match also
        /// gives 0.
        /// </summary>
        public int ResultKind { get; set; }
        public string ResultText
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Result))
                    return Result;
                // An empty or whitespace result marks a step still open, shown with the translated
                // open label.
                return T.Or("lblOpen", "Open");
            }
        }
        public string StepText
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Step))
                    return Step;
                return "-";
            }
        }
        public string PlannedForText
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(PlannedFor))
                    return PlannedFor;
                return "-";
            }
        }
        public string PlannedDateText
        {
            get
            {
                DateTime? date = PlannedDate;
                return date.HasValue ? date.Value.ToString("dd/MM/yyyy HH:mm") : "-";
            }
        }
        public string FinishedByText
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(FinishedBy))
                    return FinishedBy;
                return "-";
            }
        }
        public string FinishedDateText
        {
            get
            {
                DateTime? date = FinishedDate;
                return date.HasValue ? date.Value.ToString("dd/MM/yyyy HH:mm") : "-";
            }
        }
    }
}
