/*
 * Bundles a member id, a pay sequence and a total amount.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberSubscriptionKey
    {
        public int PaySequence { get; set; }
        public int MemberId { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
