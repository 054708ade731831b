/*
 * Plain data for the items in InvoiceDetail's Subscriptions, Reservations and Sales lists; dates,
 * quantity, amount and member id may be null.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class InvoiceDetailSource
    {        
        public string Description { get; set; } = string.Empty;
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public int? Quantity { get; set; }
        public decimal? Amount { get; set; }
        public bool Cancelled { get; set; }
        public int? MemberId { get; set; }
    }
}
