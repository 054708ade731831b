/*
 * A payment method line with a description, numeric id and decimal total.
 */
namespace Club_BarTender_Wpf.Models
{
    public class PayMethodLine
    {
        public string Discription { get; set; }
        public int ID { get; set; }
        public decimal Total { get; set; }
    }
}
