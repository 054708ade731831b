/*
 * Names a calendar item and an optional member for a reservation membership lookup.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class MemberReservationMembershipGetDTO
    {
        public int? MemberId { get; set; }
        public int CalendarItemId { get; set; }
    }
}
