/*
 * Outcome of a terminal payment: a success flag and an optional transaction id.
 */
namespace Club_BarTender_Wpf.Models
{
    public class PayByTerminalResult
    {
        public bool IsSuccess { get; set; }
        public int? TransactionId { get; set; }
    }
}
