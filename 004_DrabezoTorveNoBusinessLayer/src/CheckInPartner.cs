/*
 * Three plain data holders for check-ins with cooperating clubs: the settings of one partner, the
 * visit totals per partner over a period, and single visit lines. They carry properties only, with
 * no logic, and share the partner club number and name as their common fields.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Cooperating club that may have its members check in here, and whose members we may have.</summary>
    public class CheckInPartnerModel
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public int PartnerClubNr { get; set; }
        public string PartnerName { get; set; }
        public string PartnerUrl { get; set; }
        /// <summary>
        /// A new partner starts out accepting their members, allowing ours and being active; only
        /// staff acceptance starts off.
        /// </summary>
        public bool AcceptTheirMembers { get; set; } = true;
        public bool AllowOurMembers { get; set; } = true;
        /// <summary>
        /// Starts as an empty list rather than null, though the setter can still assign null.
        /// </summary>
        public List<int> AllowedSubIds { get; set; } = new List<int>();
        public bool AcceptTheirStaff { get; set; }
        public int? CheckInPointId { get; set; }
        public decimal VisitFee { get; set; }
        public bool Active { get; set; } = true;
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? ChangedOn { get; set; }
        public string ChangedBy { get; set; }
    }
    /// <summary>Totals of the partner visits in a period, incoming and outgoing.</summary>
    public class PartnerVisitTotals
    {
        public int PartnerClubNr { get; set; }
        public string PartnerName { get; set; }
        /// <summary>
        /// The In fields count incoming visits and the Out fields outgoing ones, each split into
        /// accepted, refused and amount.
        /// </summary>
        public int InAccepted { get; set; }
        public int InRefused { get; set; }
        public decimal InAmount { get; set; }
        public int OutAccepted { get; set; }
        public int OutRefused { get; set; }
        public decimal OutAmount { get; set; }
    }
    /// <summary>One partner visit line.</summary>
    public class PartnerVisitLine
    {
        public DateTime VisitDate { get; set; }
        /// <summary>
        /// A free string; nothing here limits its values.
        /// </summary>
        public string Direction { get; set; }
        public int PartnerClubNr { get; set; }
        public string PartnerName { get; set; }
        public int MemberId { get; set; }
        public string MemberName { get; set; }
        public bool Accepted { get; set; }
        public decimal Fee { get; set; }
        public string Message { get; set; }
    }
}
