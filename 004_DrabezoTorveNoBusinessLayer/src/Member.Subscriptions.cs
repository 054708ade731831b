using System;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>The member's last stopped subscription, for the SUBSCRIPTIONSTOP tags of texts.</summary>
    public partial class Member
    {
        /// <summary>The subscription that ended last before today; null when none has ended.</summary>
        public MemberSubscription LastStoppedSubscription =>
            Subscriptions.Items.Where(s => s.EndDate.HasValue && s.EndDate.Value.Date < Now.Date)
                               .OrderByDescending(s => s.EndDate.Value)
                               .FirstOrDefault();

        public DateTime? LastStoppedSubscriptionDate => LastStoppedSubscription?.EndDate;
    }
}
