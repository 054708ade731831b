/*
 * Holds one subscription option shown at check-in, whether it may be used and why not, plus
 * optional remaining visits and expiry.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class CheckInSubChoice
    {
        public int SubId { get; set; }
        public string Description { get; set; }
        public bool Allowed { get; set; } = true;
        public string Reason { get; set; } = string.Empty;
        public int? VisitsLeft { get; set; } // resterende beurten
        public System.DateTime? ValidUntil { get; set; } // geldig t/m
    }
}
