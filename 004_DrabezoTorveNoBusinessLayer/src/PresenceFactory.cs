/*
 * Defines two plain view models for clock data: one per presence entry with its schedule, and one
 * with worked and planned totals.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PresenceEntryModel
    {
        public int LogId { get; set; }
        public DateTime Date { get; set; }
        public DateTime ClockIn { get; set; }
        public DateTime? ClockOut { get; set; }
        public bool IsLive => !ClockOut.HasValue;
        public int DurationMinutes { get; set; }
        public DateTime? ScheduledStart { get; set; }
        public DateTime? ScheduledEnd { get; set; }
        /// <summary>
        /// Requires ScheduledEnd whenever ScheduledStart is set; a shift from 08:00 to 16:30 gives
        /// 510, and partial minutes are cut off.
        /// </summary>
        public int? ScheduledMinutes =>
            ScheduledStart.HasValue ? (int)(ScheduledEnd.Value - ScheduledStart.Value).TotalMinutes : (int?)null;
        public int? DeviationMinutes { get; set; }
        public int? ClockInOffsetMinutes { get; set; }
        public string Source { get; set; }
    }

    public class PresenceKpiModel
    {
        public int WorkedMinutes { get; set; }
        public int PlannedMinutes { get; set; }
        /// <summary>
        /// A negative result means less time worked than planned: 450 worked against 480 planned
        /// gives -30.
        /// </summary>
        public int DeviationMinutes => WorkedMinutes - PlannedMinutes;
        public double? AvgClockInOffsetMinutes { get; set; }
    }
}
