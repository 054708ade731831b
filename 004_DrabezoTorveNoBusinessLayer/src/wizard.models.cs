namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One activity card of the Activity Catalog (Phase 1). Ids rather than
    /// entity references so the shape serialises straight onto the DTO.
    /// </summary>
    public class BookableActivityModel
    {
        public int Id { get; set; }                // Activity id
        public string SetId { get; set; } = "";    // STCALENDAR.plan_set_id
        public string Name { get; set; } = "";     // Activity.Description
        public int PlannedCount { get; set; }      // upcoming planned STCALENDAR sessions
        public string IconUrl { get; set; }        // Activity image (default shape when null)
        public int ColorId { get; set; }           // Activity colour
    }

    /// <summary>
    /// One planned session of the Calendar Scheduler (Phase 2). StartTime is a
    /// zone-less local ISO string composed server-side, so the client parses
    /// it as local time.
    /// </summary>
    public class BookableSessionModel
    {
        public int CalendarItemId { get; set; }   // STCALENDAR.cal_id
        public string StartTime { get; set; } = ""; // local ISO yyyy-MM-ddTHH:mm:ss
        public string InstructorName { get; set; } = "";
        public string RoomName { get; set; } = "";
        /// <summary>
        /// Never negative; a full session shows 0, not a minus count.
        /// </summary>
        public int? SpotsLeft { get; set; }       // null when unlimited (max_items == 0)
        public int CalendarGroupId { get; set; }
    }
}
