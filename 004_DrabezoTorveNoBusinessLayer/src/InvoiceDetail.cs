/*
 * Carries one invoice's full detail as a plain property bag: its summary, references, Peppol
 * sending state, notes, reminder dates, and lists of lines, payments and three InvoiceDetailSource
 * lists named Subscriptions, Reservations and Sales. Strings start empty and every list starts
 * empty, so readers can iterate without null checks, but Summary starts null until a caller
 * assigns it.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class InvoiceDetail
    {        
        public InvoiceSummary Summary { get; set; }
        public string RefYours { get; set; } = string.Empty;   
        public DateTime? PeppolSentOn { get; set; }
        public string RefOurs { get; set; } = string.Empty;
        public string StructuredMessage { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public string PeppolStatus { get; set; } = string.Empty;
        public List<DateTime> RemindersSentOn { get; set; } = new List<DateTime>();
        public List<InvoiceDetailLine> Lines { get; set; } = new List<InvoiceDetailLine>();
        public List<InvoiceDetailPayment> Payments { get; set; } = new List<InvoiceDetailPayment>();
        public List<InvoiceDetailSource> Subscriptions { get; set; } = new List<InvoiceDetailSource>();
        public List<InvoiceDetailSource> Reservations { get; set; } = new List<InvoiceDetailSource>();
        public List<InvoiceDetailSource> Sales { get; set; } = new List<InvoiceDetailSource>();
    }
}
