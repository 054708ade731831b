/*
 * Groups subscriptions under a name, using an observable collection so bound lists follow adds and
 * removals.
 */
using Drabezo.TorveNo.BusinessLayer;
using System.Collections.ObjectModel;

namespace Club_BarTender_Wpf.Models
{
    public class SubscriptionItemGroup
    {
        public string GroupName { get; set; }
        public ObservableCollection<Subscription> Items { get; set; }
    }
}
