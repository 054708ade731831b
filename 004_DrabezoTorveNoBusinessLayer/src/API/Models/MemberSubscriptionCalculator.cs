/*
 * Two forms of a subscription calculation result. A struct keeps dates as strings and a class
 * keeps them as nullable DateTimes. Each carries amount, option amount, pro-rata, pay-period flag,
 * type, visit cap and optional pay id.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct MemberSubscriptionCalculator
    {
        /// <summary>
        /// Private backing fields for the struct's properties; ProRata is the only public field.
        /// </summary>
        decimal amount;
        decimal optionAmount;
        string startDate;
        string endDate;
        string autoEndDate;
        bool hasPayPeriod;
        int subType;
        int maxVisits;
        int? payId;
        public decimal ProRata;
        /// <summary>
        /// The getters are readonly, so reading them through a readonly struct reference needs no
        /// defensive copy.
        /// </summary>
        public decimal Amount { readonly get => amount; set => amount = value; }
        public decimal OptionAmount { readonly get => optionAmount; set => optionAmount = value; }
        public string StartDate { readonly get => startDate; set => startDate = value; }
        public string EndDate { readonly get => endDate; set => endDate = value; }
        public string AutoEndDate { readonly get => autoEndDate; set => autoEndDate = value; }
        public bool HasPayPeriod { readonly get => hasPayPeriod; set => hasPayPeriod = value; }
        public int SubType { readonly get => subType; set => subType = value; }
        public int MaxVisits { readonly get => maxVisits; set => maxVisits = value; }
        public int? PayId { readonly get => payId; set => payId = value; }
    }
    /// <summary>
    /// Holds the same values as auto-properties, with DateTime? dates that stay null when not set.
    /// </summary>
    public class MemberSubscriptionCoreCalculator
    {
        public decimal Amount { get; set; }
        public decimal OptionAmount { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? AutoEndDate { get; set; }
        public bool HasPayPeriod { get; set; }
        public int SubType { get; set; }
        public int MaxVisits { get; set; }
        public int? PayId { get; set; }
        public decimal ProRata { get; set; }

    }
}
