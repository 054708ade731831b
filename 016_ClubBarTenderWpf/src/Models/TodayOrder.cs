/*
 * A row for an order made today, stored mostly as display strings. Amount is text, while amount
 * holds the decimal value; the two names differ only by case.
 */
namespace Club_BarTender_Wpf.Models
{
    public class TodayOrder
    {
        public string CreatedOn { get; set; }
        public string ItemName { get; set; }
        public string ItemId { get; set; }
        public string Quantity { get; set; }
        public string Amount { get; set; }
        public decimal amount { get; set; }
        public string MemberId { get; set; }
        public string paymentMethod { get; set; }
        public string CreatedBy { get; set; }
        public string SequenceNo { get; set; }
        public string Creditsequenceno { get; set; }
        public string pos_point_id { get; set; }
    }
}
