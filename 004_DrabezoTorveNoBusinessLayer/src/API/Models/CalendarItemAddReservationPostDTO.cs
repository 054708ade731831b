/*
 * Request body for booking a member onto a calendar item, with optional popup answer, price,
 * subscription and spot choices.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CalendarItemAddReservationPostDTO
    {
        public int CalendarItemId { get; set; }
        public int MemberId { get; set; }
        public bool Present { get; set; }
        public int ReservationType { get; set; }
        public int? PopupId { get; set; }
        public string PopupAnswer { get; set; }
        public int? PriceId { get; set; }
        /// <summary>
        /// Defaults to 0 rather than null, so an omitted value arrives as zero, not as absent.
        /// </summary>
        public int? MemberSubscriptionId { get; set; } = 0;
        public bool CheckIn { get; set; }
        public int? SpotElementId { get; set; }
    }
}
