/*
 * Flat result for a member subscription. It holds ids, name, check-in status and dates as strings.
 * Money is split into decimal subscription, pro-rata and options amounts, plus a remainder,
 * reference and note.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class AddSubscriptionResult
    {
        public int Id { get; set; }
        public int MemberId { get; set; }
        public int SubscriptionId { get; set; }
        public string FullName { get; set; }
        public string CheckInStatus { get; set; }
        public string CheckInStatusId { get; set; }

        /// <summary>
        /// Dates are plain strings here, so whoever fills these fields sets their format.
        /// </summary>
        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string AutoEndDate { get; set; }

        public decimal SubscriptionAmount { get; set; }

        public decimal ProrataAmount { get; set; }

        public decimal OptionsAmount { get; set; }

        public decimal Remainder { get; set; }

        public string Reference { get; set; }

        public string Note { get; set; }

    }
}
