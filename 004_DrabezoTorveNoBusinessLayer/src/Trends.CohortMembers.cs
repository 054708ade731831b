/*
 * Loads cohort members for a date range from the data layer and computes the median current tenure
 * of active members to project revenue. It returns display rows in the data layer's order, or a
 * not-ok result when loading fails.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        #region Public Methods
        /// <summary>
        /// Each row holds the cohort, member name, join date as yyyy-MM-dd, Active or Left, tenure,
        /// lifetime revenue rounded by the connected user, membership count, and a cancellation
        /// date only for members who left. Projected revenue adds the days left until the median,
        /// floored at zero, as 30-day months at the current rate: median 300, tenure 240 and rate
        /// 50 add 100.
        /// </summary>
        public async Task<dm<IEnumerable<du<string, string, string, string, int?, decimal, int, string>>>> GetCohortMembers(DateTime dateFrom, DateTime dateUntil)
        {
            // Step 1: Fetch data from SQL functions
            var fromSqlData = await this.ConnectedUser.DataLayer.GetTrendMembers(dateFrom, dateUntil);
            // On a data-layer failure the method returns with no value, so callers must check IsOk
            // before reading Value.
            if (!fromSqlData.IsOk)
                return new dm<IEnumerable<du<string, string, string, string, int?, decimal, int, string>>>(IsOk: false, Value: null);
            var lAllMembers = fromSqlData.Value;

            // Step 1b: Compute median tenure of ALL Active members across all cohorts
            double? lMedianTenure = null;
            // Only active members with a known current tenure count toward the median. The tenures
            // are sorted ascending so the middle items can be picked.
            var lAllActiveTenures = lAllMembers.Where(m => m.IsActive && m.CurrentTenureDays.HasValue).Select(m => (double)m.CurrentTenureDays.Value).OrderBy(d => d).ToList();
            if (lAllActiveTenures.Count > 0)
            {
                int nMid = lAllActiveTenures.Count / 2;
                // An odd count takes the middle item and an even count averages the two middle
                // ones: tenures 10, 20, 40 and 70 give (20+40)/2 = 30. With no tenures the median
                // stays null.
                lMedianTenure = lAllActiveTenures.Count % 2 == 1 ? lAllActiveTenures[nMid] : (lAllActiveTenures[nMid - 1] + lAllActiveTenures[nMid]) / 2.0;
            }

            // Step 2: Project revenue using the median tenure
            var lProjectedMembers = lAllMembers
                .Select(m => new
                {
                    m.Cohort,
                    m.MemberName,
                    m.JoinedDate,
                    m.IsActive,
                    m.TenureDays,
                    m.LifetimeRevenue,
                    m.MembershipCount,
                    m.CancellationDate,
                    ProjectedRevenue = m.IsActive && m.CurrentMonthlyRate.HasValue && lMedianTenure.HasValue
                        ? m.LifetimeRevenue + (decimal)Math.Max(0, lMedianTenure.Value - (m.CurrentTenureDays ?? 0)) / 30m * m.CurrentMonthlyRate.Value
                        : m.LifetimeRevenue
                })
                .ToList();

            // Project to view model
            var projectedData = lProjectedMembers
                .Select(m => new du<string, string, string, string, int?, decimal, int, string>(
                    m.Cohort,
                    m.MemberName,
                    m.JoinedDate.ToString("yyyy-MM-dd"),
                    m.IsActive ? "Active" : "Left",
                    m.TenureDays,
                    ConnectedUser.RoundMoney(m.LifetimeRevenue),
                    m.MembershipCount,
                    m.IsActive || !m.CancellationDate.HasValue ? null : m.CancellationDate.Value.ToString("yyyy-MM-dd")
                ))
                .ToList();

            // The result is marked as successful once the data-layer result has been checked.
            return new dm<IEnumerable<du<string, string, string, string, int?, decimal, int, string>>>(IsOk: true, Value: projectedData);
        }
        #endregion
    }
}
