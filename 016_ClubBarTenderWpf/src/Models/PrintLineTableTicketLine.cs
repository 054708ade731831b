/*
 * One ticket line with description, extra info, quantity, total and printer name. The string
 * fields default to empty rather than null.
 */
namespace Club_BarTender_Wpf.Models
{
    public class PrintLineTableTicketLine
    {
        public string Description { get; set; } = string.Empty;
        public string ExtraInfo { get; set; } = string.Empty;
        public int Quantity { get; set; }
        public decimal Total { get; set; }
        public string Printer { get; set; } = string.Empty;
    }
}
