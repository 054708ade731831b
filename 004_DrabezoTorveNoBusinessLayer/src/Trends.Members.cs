using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The member rows behind the cohort list (GetCohortMembers), read through the LTV member query.
    /// </summary>
    public partial class Trends
    {
        private Trends(ConnectedUser aConnectedUser) : base(aConnectedUser) { }

        /// <summary>
        /// Every member of the active clubs who joined from aFrom through aUntil (whole days), with
        /// the monthly cohort of the join date.
        /// </summary>
        internal static List<TrendMember> ReadTrendMembers(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aUntil)
        {
            return (from r in new Trends(aConnectedUser).GetLtvByJoinerCohortMemberRows(0).AsEnumerable()
                    let joinedDate = Convert.ToDateTime(r["JoinedDate"])
                    where joinedDate.Date >= aFrom.Date && joinedDate.Date <= aUntil.Date
                    select new TrendMember
                    {
                        Cohort = GetCohortLabel(joinedDate, false),
                        MemberName = r.Field<string>("MemberName"),
                        JoinedDate = joinedDate,
                        IsActive = Convert.ToInt32(r["IsActive"]) == 1,
                        TenureDays = r["TenureDays"] != DBNull.Value ? (int?)Convert.ToInt32(r["TenureDays"]) : null,
                        LifetimeRevenue = Convert.ToDecimal(r["LifetimeRevenue"]),
                        MembershipCount = Convert.ToInt32(r["MembershipCount"]),
                        CancellationDate = r["CancellationDate"] != DBNull.Value ? (DateTime?)Convert.ToDateTime(r["CancellationDate"]) : null,
                        CurrentTenureDays = r["CurrentTenureDays"] != DBNull.Value ? (int?)Convert.ToInt32(r["CurrentTenureDays"]) : null,
                        CurrentMonthlyRate = r["LatestAmount"] != DBNull.Value
                            ? MonthlyEquivalentRate(
                                Convert.ToDecimal(r["LatestAmount"]),
                                Convert.ToDateTime(r["LatestSubBegin"]),
                                r["LatestSubEnd"] != DBNull.Value ? (DateTime?)Convert.ToDateTime(r["LatestSubEnd"]) : null,
                                r["LatestPayPeriodMonths"] == DBNull.Value ? 1 : Convert.ToInt32(r["LatestPayPeriodMonths"]))
                            : null
                    }).ToList();
        }
    }

    /// <summary>One member of a join cohort.</summary>
    public class TrendMember
    {
        public string Cohort { get; set; }
        public string MemberName { get; set; }
        public DateTime JoinedDate { get; set; }
        public bool IsActive { get; set; }
        public int? TenureDays { get; set; }
        public decimal LifetimeRevenue { get; set; }
        public int MembershipCount { get; set; }
        public DateTime? CancellationDate { get; set; }
        public int? CurrentTenureDays { get; set; }
        public decimal? CurrentMonthlyRate { get; set; }
    }

    /// <summary>
    /// The session's data queries that answer asynchronously with a result (ConnectedUser.DataLayer).
    /// </summary>
    public class DataLayerFunctions
    {
        private readonly ConnectedUser mConnectedUser;

        public DataLayerFunctions(ConnectedUser aConnectedUser)
        {
            mConnectedUser = aConnectedUser;
        }

        /// <summary>The members who joined in the period, with their cohort, revenue and tenure.</summary>
        public Task<dm<IEnumerable<TrendMember>>> GetTrendMembers(DateTime aFrom, DateTime aUntil)
        {
            return Task.Run(() => new dm<IEnumerable<TrendMember>>(IsOk: true, Value: Trends.ReadTrendMembers(mConnectedUser, aFrom, aUntil)));
        }
    }

    /// <summary>A result: whether it succeeded and its value.</summary>
    public class dm<T>
    {
        public dm(bool IsOk, T Value)
        {
            this.IsOk = IsOk;
            this.Value = Value;
        }

        public bool IsOk { get; }
        public T Value { get; }
    }

    /// <summary>A row of eight values, in order.</summary>
    public class du<T1, T2, T3, T4, T5, T6, T7, T8>
    {
        public du(T1 aItem1, T2 aItem2, T3 aItem3, T4 aItem4, T5 aItem5, T6 aItem6, T7 aItem7, T8 aItem8)
        {
            Item1 = aItem1; Item2 = aItem2; Item3 = aItem3; Item4 = aItem4;
            Item5 = aItem5; Item6 = aItem6; Item7 = aItem7; Item8 = aItem8;
        }

        public T1 Item1 { get; }
        public T2 Item2 { get; }
        public T3 Item3 { get; }
        public T4 Item4 { get; }
        public T5 Item5 { get; }
        public T6 Item6 { get; }
        public T7 Item7 { get; }
        public T8 Item8 { get; }
    }
}
