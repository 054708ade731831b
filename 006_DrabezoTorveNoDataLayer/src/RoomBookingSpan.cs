namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// One active booking of a room: the activity's start and stop and the number of places the
    /// reservation takes. Filled by DLMemberReservations.RoomBookingsBetween for capacity checks.
    /// </summary>
    public class RoomBookingSpan
    {
        public int RoomId { get; set; }

        public System.DateTime? StartDate { get; set; }

        public System.DateTime? StopDate { get; set; }

        public int? Quantity { get; set; }
    }
}
