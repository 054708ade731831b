/*
 * Carries a subscription id and an owner id in one request.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class SubscriptionOptionsRequestDT
    {
        public int SubscriptionId { get; set; }
        public int OwnerId { get; set; }
    }
}
