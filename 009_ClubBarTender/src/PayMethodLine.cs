/*
 * Carries one payment method's total, description and id as plain public fields.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System.Timers;
namespace ClubBarTender
{
    public class PayMethodLine
    {
        public decimal Total;
        public string Description;
        public int PayMethodId;
        /// <summary>
        /// Description starts empty, not null.
        /// </summary>
        public PayMethodLine()
        {
            Total = 0.0m;
            Description = "";
            PayMethodId = 0;
        }
    }
}
