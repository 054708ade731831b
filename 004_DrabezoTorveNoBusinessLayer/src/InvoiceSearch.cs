using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /* Filter of the invoice overview. Empty list / empty string / null = that criterion is left out. */
    public class InvoiceSearch
    {
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        /* filter on valid_to (the due date) instead of created_on */
        public bool ByDueDate { get; set; }
        /// <summary>
        /// Owner and status ids are matched only when the list holds at least one id; a null list
        /// also leaves the criterion out.
        /// </summary>
        public List<int> OwnerIds { get; set; } = new List<int>();
        /* status ids to leave out */
        public List<int> ExcludeStatusIds { get; set; } = new List<int>();
        public int? InvoiceType { get; set; }
        public int? MemberId { get; set; }
        /* matched against the customer and the contact name */
        public string CustomerSearch { get; set; }
        /* matched against the description of at least one line */
        public string LineSearch { get; set; }
        /// <summary>
        /// OpenOnly and OverdueOnly can be combined, and then both conditions apply.
        /// </summary>
        public bool OpenOnly { get; set; }
        public bool OverdueOnly { get; set; }
        /* what was still open at the end of that calendar day */
        public DateTime? OpenOn { get; set; }
    }
}
