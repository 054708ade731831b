/*
 * Builds one employee's presence view by pairing clock entries over a date range with that
 * employee's planned shifts, then rolling the result up into KPIs. GetEntries groups schedule rows
 * of type 1 by calendar day. For each clock entry it computes a duration and, when that day has
 * shifts, attaches the shift whose start is closest to the clock-in. GetKpis takes the entries
 * GetEntries returned and adds planned minutes taken from the staff schedule feed for the same
 * employee and range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Combines the clock entries, the planned schedule and the KPIs
    /// for the employee detail panel.
    /// </summary>
    public class PresenceAnalysis : BusinessObject
    {
        public PresenceAnalysis(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>The entries, newest first, matched against the scheduled shift on the same day.</summary>
        public List<PresenceEntryModel> GetEntries(int aEmpId, DateTime aFrom, DateTime aTo)
        {
            var vEntries = new List<PresenceEntryModel>();
            var vNow = ConnectedUser.Now;
            var vSource = new EmployeePresences(ConnectedUser, aEmpId, aFrom, aTo);

            // The planned shifts, per day.
            var vSchedule = new STSCHEDULEDataTable();
            using (var vTab = TableAdapters.EmployeeScheduleTableAdapter) vTab.FillByEmpId(vSchedule, aEmpId, aFrom, aTo);

            var vShiftsByDay = new Dictionary<DateTime, List<STSCHEDULERow>>();
            foreach (STSCHEDULERow vRow in vSchedule.Rows)
            {
                // Rows of any other schedule_type are never matched against entries.
                if (vRow.schedule_type != 1)
                    continue;
                if (!vShiftsByDay.TryGetValue(vRow.start_date.Date, out var vDay))
                    vShiftsByDay[vRow.start_date.Date] = vDay = new List<STSCHEDULERow>();
                vDay.Add(vRow);
            }

            foreach (EmployeePresence vLog in vSource)
            {
                var vEntry = new PresenceEntryModel
                {
                    LogId = vLog.Id,
                    Date = vLog.CheckIn.Date,
                    ClockIn = vLog.CheckIn,
                    ClockOut = vLog.HasCheckOut ? (DateTime?)vLog.CheckOut : null,
                    Source = vLog.Location
                };

                // An entry without a clock-out runs until now, but never past the midnight after
                // its clock-in. For example, a clock-in at 22:00 yesterday with no clock-out, read
                // at 09:00 today, ends at midnight and lasts 120 minutes.
                var vEffectiveEnd = vNow < vEntry.ClockIn.Date.AddDays(1) ? vNow : vEntry.ClockIn.Date.AddDays(1);
                var vEnd = vEntry.ClockOut ?? vEffectiveEnd;
                // The cast truncates toward zero, so partial minutes are dropped.
                vEntry.DurationMinutes = (int)(vEnd - vEntry.ClockIn).TotalMinutes;

                // Match against the nearest shift of that day.
                if (vShiftsByDay.TryGetValue(vEntry.Date, out var vShifts))
                {
                    STSCHEDULERow vNearest = null;
                    double vBest = double.MaxValue;
                    foreach (STSCHEDULERow vShift in vShifts)
                    {
                        // For shifts starting at 08:00 and 14:00, a clock-in at 13:30 gives
                        // distances of 330 and 30 minutes, so the 14:00 shift wins. On a tie, the
                        // strict less-than keeps the earlier-listed shift.
                        var vDistance = Math.Abs((vLog.CheckIn - vShift.start_date).TotalMinutes);
                        if (vDistance < vBest)
                        {
                            vBest = vDistance;
                            vNearest = vShift;
                        }
                    }
                    if (vNearest != null)
                    {
                        vEntry.ScheduledStart = vNearest.start_date;
                        vEntry.ScheduledEnd = vNearest.stop_date;
                        // A positive value means the employee clocked in after the shift start:
                        // 09:07 against 09:00 gives 7, and 08:55 gives -5.
                        vEntry.ClockInOffsetMinutes = (int)(vLog.CheckIn - vNearest.start_date).TotalMinutes;
                        if (!vEntry.IsLive)
                            vEntry.DeviationMinutes = vEntry.DurationMinutes - vEntry.ScheduledMinutes;
                    }
                }

                vEntries.Add(vEntry);
            }

            // Sorting happens after matching, so the order of the source rows does not matter.
            return vEntries.OrderByDescending(e => e.ClockIn).ToList();
        }

        /// <summary>KPIs that are worth something for a coach: hours, deviation, punctuality.</summary>
        public PresenceKpiModel GetKpis(List<PresenceEntryModel> aEntries, int aEmpId, DateTime aFrom, DateTime aTo)
        {
            var vResult = new PresenceKpiModel();

            var vPlanned = ConnectedUser.StaffScheduleFactory.GetFeed(aFrom, aTo, new List<int> { aEmpId });
            // An employee missing from the feed counts as zero planned minutes.
            vResult.PlannedMinutes = vPlanned.PlannedMinutes().TryGetValue(aEmpId, out var vMinutes) ? vMinutes : 0;

            var vOffsets = new List<int>();
            foreach (PresenceEntryModel vEntry in aEntries)
            {
                vResult.WorkedMinutes += vEntry.DurationMinutes;
                if (vEntry.ClockInOffsetMinutes.HasValue)
                    vOffsets.Add(vEntry.ClockInOffsetMinutes.Value);
            }
            // With no matched entries, the average stays unset rather than being reported as zero.
            if (vOffsets.Count > 0)
                vResult.AvgClockInOffsetMinutes = vOffsets.Average();

            return vResult;
        }
    }
}
