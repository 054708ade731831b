/*
 * Result of adding a reservation: its id, spot, and whether check-in was requested and done.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CalendarItemAddReservationResultDTO
    {
        public int ReservationId { get; set; }
        public string SpotNumber { get; set; }
        public bool CheckInRequested { get; set; }
        public bool CheckedIn { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string CheckInMessage { get; set; } = string.Empty;
    }
}
