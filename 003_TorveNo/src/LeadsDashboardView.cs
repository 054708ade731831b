/*
 * Data rows shown on the leads dashboard: a selectable period, one outcome row per source, and one
 * funnel stage. Total and ValueText are derived from the counts, and the other values are set by
 * callers.
 */
using System.Windows;

namespace TorveNo
{
    public class LeadsPeriod
    {
        public string Key { get; set; }
        public string Text { get; set; }
        public int MonthsBack { get; set; }
    }
    public class LeadOutcomeRow
    {
        public string Label { get; set; }
        public int Converted { get; set; }
        public int Pending { get; set; }
        public int Lost { get; set; }
        /// <summary>
        /// Sum of the three counts; the handout scales bars and computes conversion from it.
        /// </summary>
        public int Total => Converted + Pending + Lost;
        /// <summary>
        /// Star widths split a bar in proportion to the counts, so 3, 1 and 1 give 60%, 20% and
        /// 20%.
        /// </summary>
        public GridLength ConvertedWidth => Star(Converted);
        public GridLength PendingWidth => Star(Pending);
        public GridLength LostWidth => Star(Lost);
        public GridLength RestWidth { get; set; }
        private static GridLength Star(int n) => new GridLength(n, GridUnitType.Star);
        public string ValueText => Total.ToString("N0");
        public string Tip { get; set; }
    }
    public class LeadFunnelStage
    {
        public string Label { get; set; }
        public int Count { get; set; }
        public double Share { get; set; }
        public string ValueText => Count.ToString("N0");
        public string PercentText { get; set; }
    }
}
