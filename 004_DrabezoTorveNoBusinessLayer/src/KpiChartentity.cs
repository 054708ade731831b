/*
 * Plain containers for chart series, where each label lines up by index with the value at the same
 * index in the other lists. The lists start empty so callers can append without null checks.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class KpiChartData<T>
    {
        public System.Collections.Generic.List<string> Labels { get; set; } = new();
        public System.Collections.Generic.List<T> Data { get; set; } = new();
    }

    public class MonthlyBilledAmountResult
    {
        /// <summary>
        /// Labels are matched by position with AvgAmounts, ActiveMembers and TotalValues, and
        /// nothing here makes their lengths equal.
        /// </summary>
        public System.Collections.Generic.List<string> Labels { get; set; } = new();
        public System.Collections.Generic.List<decimal> AvgAmounts { get; set; } = new();
        public System.Collections.Generic.List<int> ActiveMembers { get; set; } = new();
        public System.Collections.Generic.List<decimal> TotalValues { get; set; } = new();
    }
}
