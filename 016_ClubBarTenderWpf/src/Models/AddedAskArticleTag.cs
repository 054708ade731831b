/*
 * Pairs a description with a decimal added-ask price value.
 */
namespace Club_BarTender_Wpf.Models
{
    public class AddedAskArticleTag
    {
        public string Discription { get; set; }
        public decimal AddedAskPrice { get; set; }
    }
}
