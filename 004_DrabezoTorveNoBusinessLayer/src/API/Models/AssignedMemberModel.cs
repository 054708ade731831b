/*
 * Holds a member's id and name, a member-scheme id, a meta string and an optional assignment time.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class AssignedMemberModel
    {
        public int MemberId { get; set; }

        public int MemberSchemeId { get; set; }

        public string MemberName { get; set; }

        public string MembershipMeta { get; set; }

        public DateTime? AssignedOn { get; set; }
    }
}
