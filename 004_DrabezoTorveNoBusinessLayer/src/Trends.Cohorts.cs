using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends
    {
        /// <summary>
        /// The cohort a member joined in: "yyyy-MM" per month, "yyyy-Qn" per quarter.
        /// </summary>
        private static string GetCohortLabel(DateTime aJoinedDate, bool aQuarterly)
        {
            return aQuarterly
                ? aJoinedDate.Year + "-Q" + ((aJoinedDate.Month - 1) / 3 + 1)
                : aJoinedDate.ToString("yyyy-MM", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cohort's first day as sort key; a cohort is completed once its join period has ended.
        /// </summary>
        private static (DateTime SortKey, bool IsCompleted) GetCohortMetadata(string aLabel, bool aQuarterly)
        {
            int lYear = int.Parse(aLabel.Substring(0, 4), CultureInfo.InvariantCulture);
            int lMonth = aQuarterly
                ? (int.Parse(aLabel.Substring(6), CultureInfo.InvariantCulture) - 1) * 3 + 1
                : int.Parse(aLabel.Substring(5, 2), CultureInfo.InvariantCulture);
            DateTime lStart = new DateTime(lYear, lMonth, 1);
            return (lStart, lStart.AddMonths(aQuarterly ? 3 : 1) <= DateTime.Today);
        }

        /// <summary>
        /// Realised revenue of the cohort plus, for each active member with a current rate, that rate for the
        /// months still to go until the club-wide median tenure.
        /// </summary>
        private static decimal ProjectCohortLifetimeValue(IEnumerable<dynamic> aMembers, double? aMedianTenureDays)
        {
            decimal lTotal = 0;
            foreach (var lMember in aMembers)
            {
                lTotal += (decimal)lMember.LifetimeRevenue;
                decimal? lRate = lMember.CurrentMonthlyRate;
                int? lTenure = lMember.CurrentTenureDays;
                if (!(bool)lMember.IsActive || !lRate.HasValue || !aMedianTenureDays.HasValue) continue;
                double lDaysToGo = aMedianTenureDays.Value - (lTenure ?? 0);
                if (lDaysToGo > 0)
                    lTotal += lRate.Value * (decimal)(lDaysToGo / 30.44);
            }
            return Math.Round(lTotal, 2);
        }

        /// <summary>
        /// Average tenure of the cohort: tenure to date for active members, ended tenure for the others.
        /// </summary>
        private static double? ComputeAverageCohortTenureDays(IEnumerable<dynamic> aMembers)
        {
            var lDays = new List<int>();
            foreach (var lMember in aMembers)
            {
                int? lTenure = (bool)lMember.IsActive ? lMember.CurrentTenureDays : lMember.TenureDays;
                if (lTenure.HasValue) lDays.Add(lTenure.Value);
            }
            return lDays.Count == 0 ? (double?)null : Math.Round(lDays.Average(), 1);
        }
    }
}
