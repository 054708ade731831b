using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Mollie
{
    /// <summary>
    /// A member's card on file with the club's Mollie profile.
    /// last4, brand, holder and expiry are display metadata only.
    /// </summary>
    public sealed class CardMandate
    {
        public int Id { get; set; }
        public int MemberId { get; set; }
        public int OwnerId { get; set; }
        public string CustomerId { get; set; }
        public string MandateId { get; set; }
        public string Brand { get; set; }
        public string Last4 { get; set; }
        public string Holder { get; set; }
        public DateTime? Expiry { get; set; }
        public CardMandateStatus Status { get; set; }
        public bool IsDefault { get; set; }
        public DateTime CreatedOn { get; set; }
        public byte ExpiryWarned { get; set; }

        public string Label
        {
            get
            {
                // An empty or null brand shows as "Card". Trim only removes surrounding spaces, so
                // an empty Last4 still leaves the dots in the label.
                return ((String.IsNullOrEmpty(Brand) ? "Card" : Brand) + " •• " + Last4).Trim();
            }
        }
    }
}
