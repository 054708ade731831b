/*
 * Plain data holder describing one subscription for conversion: its id, active flag, price,
 * description, kind, and whether a kind was chosen.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionConversionType 
    {
        public int SubId { get; set; }
        public bool Active { get; set; }
        public decimal Price { get; set; }
        public string Description { get; set; } = string.Empty;
        public SubscriptionKind Kind { get; set; }
        public bool KindChosen { get; set; }
    }
}
