using System.Windows.Media;

namespace TorveNo
{
    /// <summary>One activity of today on the start screen's planner widget, with the calendar it opens.</summary>
    public class HomePlannerRow
    {
        public string Time { get; set; }
        public Brush Color { get; set; }
        public string Description { get; set; }
        public string Sub { get; set; }
        public string Occupancy { get; set; }
        public string CalendarKey { get; set; }
        public bool IsPast { get; set; }
    }
}
