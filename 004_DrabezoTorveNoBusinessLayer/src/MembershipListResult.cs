/*
 * Bundles a list of membership rows with two totals that are set separately from the list.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MembershipListResult
    {
        public List<MembershipRunRow> Memberships { get; set; } = new List<MembershipRunRow>();
        public int TotalMemberships { get; set; }
        public int TotalMembers { get; set; }
    }
}
