/*
 * Two inputs for a subscription calculation, both with option lists. The first takes start date
 * and amount as strings. The second takes them as a nullable DateTime and a nullable decimal.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class MemberSubCalculatorPostModel
    {
        public string token { get; set; }
        public int memberid { get; set; }
        public int subid { get; set; }
        /// <summary>
        /// startdate and amount start as empty strings rather than null.
        /// </summary>
        public string startdate { get; set; } = "";
        public string amount { get; set; } = "";
        public List<OptionResult> options { get; set; }
    }

    public class MemberSubCalculatorCorePostModel
    {
        public int MemberId { get; set; }
        public int SubId { get; set; }
        public DateTime? StartDate { get; set; }
        public decimal? Amount { get; set; }
        public List<OptionResult> Options { get; set; }
    }
}
