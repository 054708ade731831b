/*
 * Input for a calendar item: description, date range as strings, calendar, member, employee and
 * room ids, quantity, cost, activity and privacy.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CalendarItemAddModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public int CalendarId { get; set; }
        /// <summary>
        /// Quantity, MemberId, EmployeeId and RoomId start at -1 instead of 0 when the sender omits
        /// them.
        /// </summary>
        public int Quantity { get; set; } = -1;
        public decimal Cost { get; set; }
        public string token { get; set; }
        public string Note { get; set; } = "";
        public int MemberId { get; set; } = -1;
        public int EmployeeId { get; set; } = -1;
        public string Activity { get; set; } = "";
        public bool Private { get; set; }
        public int RoomId { get; set; } = -1;
    }
}
