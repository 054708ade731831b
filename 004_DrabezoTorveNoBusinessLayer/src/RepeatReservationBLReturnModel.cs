/*
 * Return shape for a repeat reservation: status code, message, and recurrence details.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public class RepeatReservationBLReturnModel
    {
        public string StatusCode { get; set; }
        public string Message { get; set; }
        public ReservationRecurrencePostModel Response { get; set; }
    }
}
