using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Modules
{
    /// <summary>
    /// Asks GenAPI (/api/modules/Subscription) to link or release the share code <c>subid</c>
    /// as a module booking for one club/location of this database.
    /// </summary>
    public class ModuleSubscriptionRequest
    {
        /// <summary>
        /// Increment this when the contract changes so the receiver can tell payload versions
        /// apart.
        /// </summary>
        public int SchemaVersion { get; set; } = 1;  // bump when the contract changes
        public string DbId { get; set; }             // uniquedatabasekey or uniquedatabasekey-clubid (sub-locations)
        public int ClubMemberId { get; set; }
        public string CompanyName { get; set; }
        public string DbName { get; set; }           // sql database

        public string Module { get; set; }           // "ACM:*" (ACM module) or e.g. "SITE" (site builder)
        /// <summary>
        /// SubId is the share code. SubIdNoVat carries the code used when no VAT applies.
        /// </summary>
        public int SubId { get; set; }
        public int SubIdNoVat { get; set; }
        public decimal PriceExcl { get; set; }       // module price excl. VAT
        public bool Activate { get; set; }           // true = turn the module on, false = off

        public string RequestedBy { get; set; }
        public DateTime RequestedOn { get; set; }    // from local ConnectedUser.Now
    }
}
