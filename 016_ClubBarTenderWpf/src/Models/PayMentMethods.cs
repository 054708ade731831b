using Drabezo.TorveNo.BusinessLayer;

namespace Club_BarTender_Wpf.Models
{
    public class PayMentMethods
    {
        public PayMethod paymentMethod { get; set; }
        public int Tag { get; set; }
        /// <summary>
        /// Enabled checks if the pay method can be used at sale
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public string extraInfo { get; set; }

        public string CurrencySign { get; set; }
    }
}
