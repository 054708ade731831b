/*
 * Plain data holders that pair a display description with a subscription id, or with a
 * subscription option and a member option.
 */
using Drabezo.TorveNo.BusinessLayer;

namespace ClubTablet.Models
{
    public class SubscriptionModel
    {
        public string Description { get; set; }
        public int SubscriptionId { get; set; }
    }

    public class SubscriptionOptionModel
    {
        public string Description { get; set; }
        public SubscriptionOption opt { get; set; }
        public MemberOption opt1 { get; set; }
    }
}
