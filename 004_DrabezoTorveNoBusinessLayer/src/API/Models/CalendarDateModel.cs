/*
 * One calendar date as a string, with availability and booking flags.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct CalendarDateModel
    {
        public string CalendarDate { get; set; }
        public bool Available { get; set; }
        public bool HasBooking { get; set; }
    }
}
