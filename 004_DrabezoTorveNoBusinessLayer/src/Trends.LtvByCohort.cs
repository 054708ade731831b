/*
 * Builds lifetime-value analytics for one club's members, grouped into joining cohorts by month or
 * quarter. Raw member rows are first turned into typed records, with database nulls becoming
 * nulls. A single median tenure is then worked out from all cancelled members. The records are
 * grouped and sorted into cohorts, and metrics are computed for each cohort. The result is
 * serialized as parallel per-cohort arrays, a per-cohort summary and one row per member, all on
 * the Data property of a dynamic object.
 */
using System;
using System.Linq;
using System.Data;
using System.Dynamic;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Trends : BaseEnumerable<Trend>
    {
        /// <summary>
        /// The quarterly flag is passed unchanged to the cohort label and metadata helpers. The
        /// result is an ExpandoObject returned as object, and its payload is in Data.
        /// </summary>
        public object GetLtvByJoinerCohortAnalyticData(int clubId, bool quarterly)
        {
            // Rows are materialized once into a list because the median, the grouping and the
            // member output all enumerate them again. A member counts as active only when IsActive
            // converts to exactly 1. CurrentMonthlyRate is computed only when LatestAmount is
            // present. In that case LatestSubBegin is converted without a null check, and a
            // missing pay period defaults to 1 month.
            var memberRows =
                (from r in GetLtvByJoinerCohortMemberRows(clubId).AsEnumerable()
                 let memberName = r.Field<string>("MemberName")
                 let joinedDate = Convert.ToDateTime(r["JoinedDate"])
                 let lifetimeRevenue = Convert.ToDecimal(r["LifetimeRevenue"])
                 let membershipCount = Convert.ToInt32(r["MembershipCount"])
                 let isActive = Convert.ToInt32(r["IsActive"]) == 1
                 let tenureDays = r["TenureDays"] != DBNull.Value ? (int?)Convert.ToInt32(r["TenureDays"]) : null
                 let cancellationDate = r["CancellationDate"] != DBNull.Value ? (DateTime?)Convert.ToDateTime(r["CancellationDate"]) : null
                 let currentTenureDays = r["CurrentTenureDays"] != DBNull.Value ? (int?)Convert.ToInt32(r["CurrentTenureDays"]) : null
                 let currentMonthlyRate = r["LatestAmount"] != DBNull.Value
                     ? MonthlyEquivalentRate(
                         Convert.ToDecimal(r["LatestAmount"]),
                         Convert.ToDateTime(r["LatestSubBegin"]),
                         r["LatestSubEnd"] != DBNull.Value ? (DateTime?)Convert.ToDateTime(r["LatestSubEnd"]) : null,
                         r["LatestPayPeriodMonths"] == DBNull.Value ? 1 : Convert.ToInt32(r["LatestPayPeriodMonths"]))
                     : (decimal?)null
                 select new
                 {
                     MemberName = memberName,
                     JoinedDate = joinedDate,
                     LifetimeRevenue = lifetimeRevenue,
                     MembershipCount = membershipCount,
                     IsActive = isActive,
                     TenureDays = tenureDays,
                     CancellationDate = cancellationDate,
                     CurrentTenureDays = currentTenureDays,
                     CurrentMonthlyRate = currentMonthlyRate
                 }).ToList();

            // Club-wide median tenure uses the full historical tenure of every member who
            // has ever cancelled, regardless of membership count (cross-cohort base rate).
            var clubWideMedianTenure = Median(
                memberRows.Where(r => !r.IsActive && r.TenureDays.HasValue)
                    .Select(r => r.TenureDays.Value));

            // Each distinct label from GetCohortLabel becomes one cohort. Ordering by the metadata
            // SortKey fixes the cohort order that every later array and summary follows. No member
            // rows means no cohorts and empty output arrays.
            var cohorts =
                (from r in memberRows
                 group r by GetCohortLabel(r.JoinedDate, quarterly) into g
                 let meta = GetCohortMetadata(g.Key, quarterly)
                 orderby meta.SortKey
                 select new
                 {
                     // Key is the cohort label string, and it is used as the cohort name in every
                     // output.
                     g.Key,
                     meta.SortKey,
                     meta.IsCompleted,
                     Members = g.ToList()
                 }).ToList();

            // Every cohort gets the same club-wide median, so MedianSource is the constant
            // "Club-wide". Each member list goes to the projection and average-tenure helpers.
            var cohortMetrics = (from c in cohorts
                                 select new
                                 {
                                     // RealisedLtv sums revenue from active and cancelled members
                                     // alike. For example, members with 100, 250 and 0 give 350.
                                     Cohort = c.Key,
                                     CohortSize = c.Members.Count,
                                     CurrentlyActive = c.Members.Count(m => m.IsActive),
                                     IsCompleted = c.IsCompleted,
                                     RealisedLtv = c.Members.Sum(m => m.LifetimeRevenue),

                                     ProjectedLtv = ProjectCohortLifetimeValue(c.Members, clubWideMedianTenure),
                                     MedianSource = "Club-wide",
                                     MedianTenureDays = (double?)clubWideMedianTenure,
                                     AvgTenureDays = ComputeAverageCohortTenureDays(c.Members)
                                 }).ToArray();

            // Level 1: summary per cohort
            var summary = cohortMetrics.Select(c => new
            {
                cohort = c.Cohort,
                cohortSize = c.CohortSize,
                currentlyActive = c.CurrentlyActive,
                cohortStatus = c.IsCompleted ? "Completed" : "In-flight",
                realisedLtv = c.RealisedLtv,
                projectedLtv = c.ProjectedLtv,
                avgTenureDays = c.AvgTenureDays
            }).ToArray();

            // Level 2: one row per member of each cohort.
            var sampleArr = cohorts
                .SelectMany(c => c.Members.Select(m => new
                {
                    cohort = c.Key,
                    memberName = m.MemberName,
                    joinedDate = m.JoinedDate.ToString("dd-MM-yyyy"),
                    status = m.IsActive ? "Active" : "Cancelled",
                    tenureDays = m.IsActive ? m.CurrentTenureDays : m.TenureDays,
                    lifetimeRevenue = m.LifetimeRevenue,
                    membershipCount = m.MembershipCount,
                    cancellationDate = m.CancellationDate.HasValue ? m.CancellationDate.Value.ToString("dd-MM-yyyy") : ""
                }))
                .ToArray();

            // Data is added as a dynamic property on the ExpandoObject.
            dynamic metricInstructions = new System.Dynamic.ExpandoObject();
            // The per-cohort arrays line up by index, so element i of each describes the same
            // cohort. In the data rows, tenure is the current tenure for active members and the
            // historical tenure for cancelled ones. Dates use dd-MM-yyyy, and a missing
            // cancellation date becomes an empty string.
            metricInstructions.Data = CommonHelper.SerializeObject(
                new
                {
                    currencySymbol = GetCurrencySymbol(ConnectedUser.Currency),
                    cohort = cohortMetrics.Select(c => c.Cohort).ToArray(),
                    realisedLtv = cohortMetrics.Select(c => c.RealisedLtv).ToArray(),
                    projectedLtv = cohortMetrics.Select(c => c.ProjectedLtv).ToArray(),
                    isCompleted = cohortMetrics.Select(c => c.IsCompleted).ToArray(),
                    currentlyActive = cohortMetrics.Select(c => c.CurrentlyActive).ToArray(),
                    medianSource = cohortMetrics.Select(c => c.MedianSource).ToArray(),
                    medianTenureDays = cohortMetrics.Select(c => c.MedianTenureDays).ToArray(),
                    summary,
                    data = sampleArr
                }, false);

            // Callers get the dynamic object typed as object and must read Data from it
            // dynamically.
            return metricInstructions;
        }
    }
}
