/*
 * Plain data holder for one voided bill: creator, time, member, amount, payment method and reason.
 * The string properties start empty, so they are not null unless set so.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Gevoide bon (gedelete verkooporder)
    /// </summary>
    public class VoidedBill
    {
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
        public int MemberId { get; set; }
        public string MemberName { get; set; } = string.Empty;
        public decimal Amount { get; set; }
        public string Reason { get; set; } = string.Empty;
        public string PayMethod { get; set; } = string.Empty;
    }
}
