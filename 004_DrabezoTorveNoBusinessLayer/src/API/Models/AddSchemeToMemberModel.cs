/*
 * Carries a required scheme id, plus an optional member id, start date and week count.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class AddSchemeToMemberModel
    {
        public int SchemeId { get; set; }

        public int? MemberId { get; set; }

        public DateTime? StartDate { get; set; }
        public int? Weeks { get; set; }
    }
}
