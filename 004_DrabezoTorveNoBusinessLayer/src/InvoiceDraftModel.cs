using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// An invoice document being edited: its header (type, club, relation, customer, dates,
    /// references) and its lines, as InvoiceDrafts loads and saves it.
    /// </summary>
    public class InvoiceDraftModel
    {
        public int Id { get; set; }
        /// <summary>
        /// The document type as stored, an InvoiceType value.
        /// </summary>
        public int DocType { get; set; }
        public int OwnerId { get; set; }
        public int RelationId { get; set; }
        public int? MemberId { get; set; }
        public string Customer { get; set; } = string.Empty;
        public string ContactName { get; set; } = string.Empty;
        public string Street { get; set; } = string.Empty;
        public string Zip { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string CountryCode { get; set; } = string.Empty;
        public string VatNumber { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
        public string RefOurs { get; set; } = string.Empty;
        public string RefYours { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public int? WorkStatusId { get; set; }
        public int? CreditForInvoiceId { get; set; }
        public List<InvoiceV2Line> Lines { get; set; } = new List<InvoiceV2Line>();
    }
}
