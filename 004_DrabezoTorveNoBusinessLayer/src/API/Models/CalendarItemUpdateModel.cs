/*
 * Changes the calendar item chosen by Id: date range as strings, quantity, employee, room,
 * description, note, privacy and activity.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CalendarItemUpdateModel
    {
        public int Id { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        /// <summary>
        /// Quantity, EmployeeId and RoomId default to -1 rather than 0.
        /// </summary>
        public int Quantity { get; set; } = -1;

        public int EmployeeId { get; set; } = -1;

        public string Description { get; set; }

        public int RoomId { get; set; } = -1;

        public string Note { get; set; } = "";
        public string token { get; set; }

        public bool Private { get; set; }

        public string Activity { get; set; }
    }
}
