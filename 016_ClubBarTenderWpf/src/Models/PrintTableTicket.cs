/*
 * Ticket for a table: creator, ticket number, table id, an optional Order and its lines. Lines
 * starts as an empty list, so lines can be added right away.
 */
using Drabezo.TorveNo.BusinessLayer;
using System.Collections.Generic;

namespace Club_BarTender_Wpf.Models
{
    public class PrintTableTicket
    {
        public string CreatedBy { get; set; }= string.Empty;
        public int TicketNumber { get; set; }
        public Order Order { get; set; } = null;
        public List<PrintLineTableTicketLine> Lines { get; set; } = new List<PrintLineTableTicketLine>();
        public int TableId { get; set; }
    }
}
