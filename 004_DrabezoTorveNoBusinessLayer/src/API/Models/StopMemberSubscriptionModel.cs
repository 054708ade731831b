/*
 * Carries only the id of one member subscription.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class StopMemberSubscriptionModel
    {
        public int MemberSubscriptionId { get; set; }

    }
}
