/*
 * Plain holder for one next status that can be offered for a confirmation: the status, its label
 * and accent, and two flags, one for whether it is enabled and one for invoice creation.
 */
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // ================================================================
    //  The possible next status for an open confirmation.
    // ================================================================
    public sealed class SalesOrderNextStatus
    {
        public SalesOrderStatus Status { get; set; }
        public string Text { get; set; }
        public Brush Accent { get; set; }
        public bool Enabled { get; set; }
        public bool CreatesInvoice { get; set; }
    }
}
