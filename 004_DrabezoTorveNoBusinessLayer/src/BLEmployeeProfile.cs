/*
 * Assembles one employee's profile for a given date by calling the schedule, presence, task,
 * leave, note and change-log services and packing their results into plain model classes.
 * GetProfile anchors everything on the Monday of the date's week. One schedule fetch for that week
 * feeds both today's block list and the per-day list. Presence entries feed worked minutes, last
 * week's figures and year-to-date figures. Clock-in state comes from presence records around
 * today, and CountPendingRequests supplies the pending leave count by reading absence rows
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLEmployee;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ProfileTodayModel
    {
        public DateTime? ClockedInSince { get; set; }
        public string ClockInSource { get; set; }
        public List<StaffShiftBlockModel> Blocks { get; set; } = new List<StaffShiftBlockModel>();
        /// <summary>
        /// Derived only from ClockedInSince, so setting that property is what marks the employee as
        /// clocked in.
        /// </summary>
        public bool IsClockedIn => ClockedInSince.HasValue;
    }

    public class ProfileWeekDayModel
    {
        public DateTime Date { get; set; }
        public List<StaffShiftBlockModel> Blocks { get; set; } = new List<StaffShiftBlockModel>();
        /// <summary>
        /// Null when no schedule absence covers the day, because the day list uses FirstOrDefault.
        /// </summary>
        public TaskAbsenceBand Absence { get; set; }
    }

    public class ProfileWeekModel
    {
        public DateTime Monday { get; set; }
        public int PlannedMinutes { get; set; }
        public int WorkedMinutes { get; set; }
        public int DeviationLastWeekMinutes { get; set; }
        public int OvertimeYtdMinutes { get; set; }
        public int PlannedLastWeekMinutes { get; set; }
        public int PlannedYtdMinutes { get; set; }
        public List<ProfileWeekDayModel> Days { get; set; } = new List<ProfileWeekDayModel>();
    }

    public class EmployeeProfileData
    {
        public ProfileTodayModel Today { get; set; }
        public ProfileWeekModel Week { get; set; }
        public TaskOverviewData Tasks { get; set; }
        public EmployeeLeaveSummary Leave { get; set; }
        public int PendingLeaveRequests { get; set; }
        public List<EmployeeNote> Notes { get; set; } = new List<EmployeeNote>();
        public List<EmployeeChangeLogEntry> History { get; set; } = new List<EmployeeChangeLogEntry>();
    }

    public class EmployeeProfileFactory : BusinessObject
    {
        public EmployeeProfileFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        private static DateTime MondayOf(DateTime aDate)
        {
            // DayOfWeek numbers Sunday as 0, so (d + 6) % 7 gives the number of days since Monday.
            // For example, Wednesday (3) steps back 2 days and Sunday (0) steps back 6 days to the
            // preceding Monday. The time part is dropped.
            return aDate.Date.AddDays(-(((int)aDate.DayOfWeek + 6) % 7));
        }

        public EmployeeProfileData GetProfile(int aEmpId, DateTime aDate, int aOwnerId, bool aIncludeLeads)
        {
            var lResult = new EmployeeProfileData();
            DateTime lToday = aDate.Date;
            DateTime lMonday = MondayOf(lToday);
            // Exclusive upper bound of the week, used both for presence queries and for the day
            // loop.
            DateTime lNextMonday = lMonday.AddDays(7);

            // Fetched once and reused for today's blocks and for every day in the week, so all of
            // them share one snapshot.
            StaffScheduleData lSchedule = ConnectedUser.StaffScheduleFactory
                .GetWeek(lMonday, new List<int> { aEmpId });

            lResult.Today = new ProfileTodayModel
            {
                Blocks = lSchedule.Blocks
                    .Where(b => b.Start.Date == lToday)
                    .OrderBy(b => b.Start)
                    .ToList()
            };

            // The window runs from yesterday to tomorrow, so a check-in started before midnight
            // still counts. Each record without a check-out overwrites the previous one, so the
            // last open record enumerated wins. If none is open, ClockedInSince stays null.
            foreach (EmployeePresence lPresence in
                new EmployeePresences(ConnectedUser, aEmpId, lToday.AddDays(-1), lToday.AddDays(1)))
            {
                if (!lPresence.HasCheckOut)
                {
                    lResult.Today.ClockedInSince = lPresence.CheckIn;
                    lResult.Today.ClockInSource = lPresence.Location;
                }
            }

            var lWeek = new ProfileWeekModel { Monday = lMonday };
            // An employee absent from the planned-minutes dictionary gets 0 rather than an
            // exception.
            if (!lSchedule.PlannedMinutes().TryGetValue(aEmpId, out int lPlanned))
                lPlanned = 0;
            lWeek.PlannedMinutes = lPlanned;
            List<PresenceEntryModel> lWeekEntries =
                ConnectedUser.PresenceAnalysis.GetEntries(aEmpId, lMonday, lNextMonday);
            // Worked minutes are summed from raw entry durations, while planned minutes come from
            // the schedule above.
            lWeek.WorkedMinutes = lWeekEntries.Sum(e => e.DurationMinutes);
            // Last week is the seven days ending at this Monday, with the end exclusive.
            List<PresenceEntryModel> lLastWeek =
                ConnectedUser.PresenceAnalysis.GetEntries(aEmpId, lMonday.AddDays(-7), lMonday);
            PresenceKpiModel lLwKpi =
                ConnectedUser.PresenceAnalysis.GetKpis(lLastWeek, aEmpId, lMonday.AddDays(-7), lMonday);
            lWeek.DeviationLastWeekMinutes = lLwKpi.DeviationMinutes;
            lWeek.PlannedLastWeekMinutes = lLwKpi.PlannedMinutes;
            // Year to date runs from 1 January to tomorrow's midnight, so today's entries are
            // included. The deviation over that range is reported as overtime.
            DateTime lYearStart = new DateTime(lToday.Year, 1, 1);
            List<PresenceEntryModel> lYearEntries =
                ConnectedUser.PresenceAnalysis.GetEntries(aEmpId, lYearStart, lToday.AddDays(1));
            PresenceKpiModel lYearKpi =
                ConnectedUser.PresenceAnalysis.GetKpis(lYearEntries, aEmpId, lYearStart, lToday.AddDays(1));
            lWeek.OvertimeYtdMinutes = lYearKpi.DeviationMinutes;
            lWeek.PlannedYtdMinutes = lYearKpi.PlannedMinutes;
            for (DateTime lDay = lMonday; lDay < lNextMonday; lDay = lDay.AddDays(1))
            {
                // A block is placed on its start date only, so one crossing midnight appears on a
                // single day. An absence matches when the day lies between its From and To dates
                // inclusive.
                var lDayModel = new ProfileWeekDayModel
                {
                    Date = lDay,
                    Blocks = lSchedule.Blocks.Where(b => b.Start.Date == lDay)
                        .OrderBy(b => b.Start).ToList(),
                    Absence = lSchedule.Absences.FirstOrDefault(
                        a => a.FromDate.Date <= lDay && a.ToDate.Date >= lDay)
                };
                lWeek.Days.Add(lDayModel);
            }

            lResult.Week = lWeek;
            // Tasks cover today through seven days ahead, not the Monday-based week.
            lResult.Tasks = ConnectedUser.TaskOverviewFactory.GetOverview(
                lToday, lToday.AddDays(7), new List<int> { aEmpId }, aOwnerId, aIncludeLeads);
            var lLeaves = new EmployeeLeaves(ConnectedUser, aEmpId);
            lResult.Leave = lLeaves.GetSummary(lToday.Year, aOwnerId);
            lResult.PendingLeaveRequests = CountPendingRequests(aEmpId);
            lResult.Notes = new EmployeeNotes(ConnectedUser, aEmpId).GetNotes();
            lResult.History = new EmployeeChangeLog(ConnectedUser, aEmpId).GetEntries(10);
            return lResult;
        }

        /// <summary>
        /// Counts across all of the employee's absence rows, with no filter by year or owner.
        /// </summary>
        public int CountPendingRequests(int aEmpId)
        {
            STEMPABSENCEDataTable lData = new STEMPABSENCEDataTable();
            using (var ta = TableAdapters.EmployeeAbsenceTableAdapter)
            {
                ta.FillByEmp(lData, aEmpId);
            }
            int lCount = 0;
            // The filled table is counted in memory after the adapter has been disposed.
            foreach (STEMPABSENCERow lRow in lData.Rows)
            {
                if (lRow.absence_status == (int)EmployeeAbsence.AbsenceStatusType.Pending)
                    lCount++;
            }
            return lCount;
        }
    }
}
