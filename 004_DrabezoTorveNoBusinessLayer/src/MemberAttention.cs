using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One computed open attention item of a member.
    /// </summary>
    public class MemberAttentionItem
    {
        /// <summary>Machine key of the item.</summary>
        public string Key { get; set; } = string.Empty;
        /// <summary>Rule kind.</summary>
        public MemberAttentionKind Kind { get; set; }
        /// <summary>Optional date, e.g. the invoice date.</summary>
        public DateTime? Date { get; set; }
        /// <summary>Optional amount, e.g. the outstanding amount.</summary>
        public decimal? Amount { get; set; }
        /// <summary>Fingerprint of the item.</summary>
        public string Fingerprint { get; set; } = string.Empty;
        /// <summary>Reference id of the underlying row.</summary>
        public int RefId { get; set; }
        /// <summary>Optional score.</summary>
        public int? Score { get; set; }
        /// <summary>Details, e.g. the days past due.</summary>
        public string Detail { get; set; } = string.Empty;
    }

    /// <summary>
    /// The next charge of a member.
    /// </summary>
    public class MemberNextCharge
    {
        /// <summary>Planned charge date.</summary>
        public DateTime Date { get; set; }
        /// <summary>Planned amount.</summary>
        public decimal Amount { get; set; }
        /// <summary>Whether the charge is scheduled.</summary>
        public bool Scheduled { get; set; }
    }
}
