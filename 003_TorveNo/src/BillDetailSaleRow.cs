using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Een verkoop als de bill-dialoog die toont: hoeveel× en wat, met bedrag en tijd.
    /// </summary>
    public sealed class BillDetailSaleRow
    {
        public int Quantity { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Example: 3 becomes "3×".
        /// </summary>
        public string QuantityText => Quantity.ToString() + "×";
        public string AmountText { get; set; }

        public string TimeText =>
            CreatedOn == default(DateTime) ? string.Empty : CreatedOn.ToString("HH:mm");
    }
}
