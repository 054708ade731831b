/*
 * Three sealed view-model classes hold activity, group-member and activity-group data as public
 * fields and auto-properties. Only ActivityGroupVm computes anything: it derives a display label
 * from its Name and Category.
 */
using System;
using System.Collections.Generic;

namespace Club_Desk
{
    public sealed class ActivityVm
    {
        public int     CalId;
        public string  SetId;
        public decimal Price;
        public int     RevenueId;
        public decimal Vat;

        public DateTime Start;

        public int FreePlaces;

        public string Name { get; set; }
        public string TimeFmt { get; set; }
        public string LabelFmt { get; set; }
        public string SubTitle { get; set; }
        public string PriceFmt { get; set; }
        public string StateFmt { get; set; }
        public bool Bookable { get; set; }
        public bool AlreadyBooked { get; set; }
        public bool Running { get; set; }
        public string Haystack { get; set; }
        /// <summary>
        /// Initialized on construction, so a new instance never starts with a null set, and adding
        /// the same member id twice keeps one entry.
        /// </summary>
        public HashSet<int> BookedMemberIds = new HashSet<int>();
    }

    public sealed class GroupMemberVm
    {
        public int    MemberId;
        public bool   IsHost;
        public string Name     { get; set; }
        public string Initials { get; set; }
    }

    public sealed class ActivityGroupVm
    {
        public string  SetId;
        public decimal Price;
        public int     RevenueId;
        public decimal Vat;
        public int     PriceId;
        public bool    AskPrice;

        public string Name     { get; set; }
        public string PriceFmt { get; set; }
        public string Haystack { get; set; }

        public string Category { get; set; }
        /// <summary>
        /// A null or empty Category both count as no category.
        /// </summary>
        public bool   HasCategory => !string.IsNullOrEmpty(Category);
        /// <summary>
        /// Recomputed on every read. For example, Name "Yoga" with Category "Adults" gives "Yoga ·
        /// Adults", and with an empty Category it gives just "Yoga".
        /// </summary>
        public string LabelFmt => HasCategory ? Name + " · " + Category : Name;
    }
}
