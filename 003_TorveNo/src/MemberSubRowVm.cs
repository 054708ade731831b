using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>One subscription line of the member's subscription grid.</summary>
    public class MemberSubRowVm
    {
        /// <summary>The line itself, for the editor.</summary>
        public MemberSubscription Line { get; set; }
        public int LineType { get; set; }
        public int PaySequence { get; set; }
        public int SubscriptionId { get; set; }
        public int? ContractId { get; set; }
        public decimal Amount { get; set; }
        public decimal ProRata { get; set; }
        public decimal Remainder { get; set; }
        public decimal Options { get; set; }
        public decimal? Discount { get; set; }
        public int ActionId { get; set; }
        public int PayMethodId { get; set; }
        public string PayMethod { get; set; }
        public DateTime CreatedOn { get; set; }
        public string Type { get; set; }
        public DateTime Begin { get; set; }
        public DateTime? End { get; set; }
        public int? MaxVisits { get; set; }
        public int? VisitsLeft { get; set; }
        public DateTime LastModifiedOn { get; set; }
        public string Employee { get; set; }
        public bool AutoExtend { get; set; }
        public DateTime? AutoEnd { get; set; }
        public string Note { get; set; }
        public string Reference { get; set; }
        /// <summary>The date the line is judged against; today when not set.</summary>
        public DateTime Today { get; set; } = DateTime.Today;
        /// <summary>The contract the line belongs to, when it is shown in the contracts view.</summary>
        public MemberContractGroupVm Contract { get; set; }

        /// <summary>Begin – end; with an open end the dash stays, which callers trim.</summary>
        public string PeriodText => Begin.ToString("dd/MM/yyyy") + " – " + (End.HasValue ? End.Value.ToString("dd/MM/yyyy") : string.Empty);

        /// <summary>Who made a line, as shown: the name with its spaces collapsed, a dash when unknown.</summary>
        public static string Who(string aCreatedBy)
        {
            string lName = System.Text.RegularExpressions.Regex.Replace(aCreatedBy ?? string.Empty, @"\s+", " ").Trim();
            return lName.Length == 0 ? "—" : lName;
        }
    }
}
