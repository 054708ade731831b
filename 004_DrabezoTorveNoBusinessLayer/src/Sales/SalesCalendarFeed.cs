/*
 * Builds planner feeds for a sales calendar and writes planner moves back to the underlying
 * objects. GetOrCreate returns the first calendar of a club, or creates one seeded with eligible
 * employees. Load gathers several sources into one PlannerFeed: planned sale steps, the calendar's
 * own appointments, shifts for non-monthly views, activities of a linked calendar group, and items
 * from mirrored planner and sales calendars. LinkedGroup and AppointmentItem are helpers for Load.
 * The move methods set new times, employees or rooms and persist through Update, except MoveStep,
 * which hands off to the step and only collects mails.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Microsoft.Data.SqlClient;
using SSD = System.Data;


namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SalesCalendarFeed : BusinessObject
    {
        public SalesCalendarFeed(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// If the club already has calendars, the one at index 0 is returned unchanged. Otherwise a
        /// calendar named after the club description is added. It is seeded with employees that
        /// have a non-blank full name, are active, may sell and can access the club.
        /// </summary>
        public Calendar GetOrCreate(int aClubId, string aClubDescription)
        {
            var tCalendars = ConnectedUser.SalesCalendarFactory.GetCalendars(aClubId);
            if (tCalendars.Count > 0)
            {
                return tCalendars[0];
            }
            var tCalendar = ConnectedUser.SalesCalendarFactory.Add(aClubDescription, aClubId);
            var tColleagueAdded = 0;
            foreach (Employee tEmployee in ConnectedUser.Employees)
            {
                if (tEmployee.FullName.Trim().Length > 0 && tEmployee.Active && tEmployee.AllowSales &&
                    tEmployee.HasClubAccess(aClubId))
                {
                    tCalendar.AddEmployee(tEmployee.EmployeeId);
                    // The pre-increment counts the employee just added, so seeding stops after the
                    // tenth one. With fewer eligible employees, all of them are added.
                    if (++tColleagueAdded == 10)
                    {
                        break;
                    }
                }
            }
            return tCalendar;
        }

        /// <summary>
        /// A linked group id of zero or less means no group, and null is returned so Load skips
        /// group activities. Otherwise the result is whatever FindById gives for that id.
        /// </summary>
        public CalendarGroup LinkedGroup(Calendar aCalendar)
        {
            if (aCalendar.LinkedCalGroupId <= 0)
            {
                return null;
            }
            return ConnectedUser.CalendarGroups.FindById(aCalendar.LinkedCalGroupId);
        }

        /// <summary>
        /// A null calendar yields an empty feed instead of an exception. Both fills use the same
        /// period and employee, but sale steps are filtered by club and appointments by calendar
        /// id.
        /// </summary>
        public PlannerFeed Load(Calendar aCalendar, int aClubId, int aEmployeeId, DateTime aFrom, DateTime aTo, bool aMonthly)
        {
            var tFeed = new PlannerFeed();
            if (aCalendar == null)
            {
                return tFeed;
            }
            var tTodos = new STSALESTEPDataTable();
            using (var tAdapter = TableAdapters.SaleStepTableAdapter)
            {
                tAdapter.FillByDates(tTodos, aFrom, aTo, aEmployeeId, aClubId);
            }
            var tAppointments = new STCALENDARITEMDataTable();
            using (var tAdapter = TableAdapters.SaleCalendarItemTableAdapter)
            {
                tAdapter.FillByDates(tAppointments, aFrom, aTo, aEmployeeId, aCalendar.Id);
            }
            foreach (STSALESTEPRow tStepRow in tTodos)
            {
                var tStep = new SaleStep(ConnectedUser, tStepRow);
                // A step without a planned date has no place on the planner and is skipped.
                if (tStep.PlannedDate == null)
                {
                    continue;
                }
                // A Sale is loaded for each step to supply the lead name and status.
                var tSale = new Sale(ConnectedUser, tStep.SaleId);
                var tStart = (DateTime)tStep.PlannedDate;
                // With no planned end, the item lasts one hour; for example, a step planned at
                // 09:00 shows as 09:00 to 10:00. Overdue is set only when the sale is Planned, the
                // step is unfinished and its start lies before Now.
                tFeed.Items.Add(new PlannerFeedItem
                {
                    Kind = PlannerFeedKind.SaleStep,
                    Source = tStep,
                    Start = tStart,
                    End = tStep.PlannedDateEnd ?? tStart.AddHours(1),
                    Description = ConnectedUser.Steps.FindById(tStep.StepId)?.Description ?? string.Empty,
                    LeadName = tSale.FullName,
                    Color = tStep.ColorId,
                    EmployeeId = tStep.PlannedFor,
                    Overdue = tSale.Status == SaleStatusType.Planned &&
                              tStep.FinishedDate == null && tStart < Now
                });
            }
            foreach (STCALENDARITEMRow tRow in tAppointments)
            {
                tFeed.Items.Add(AppointmentItem(tRow, PlannerFeedKind.SalesCalendarItem));
            }
            var tCalFeed = new PlannerCalendarFeed(ConnectedUser);
            // Shifts are only added for non-monthly views.
            if (!aMonthly)
            {
                tCalFeed.LoadShifts(tFeed, aFrom, aTo);
            }
            var tGroup = LinkedGroup(aCalendar);
            if (tGroup != null)
            {
                tFeed.Items.AddRange(tCalFeed.LoadActivities(tGroup, aFrom, aTo));
            }
            // The linked group id is filtered out of the planner mirrors, so that group is not
            // loaded a second time next to the activities from LoadActivities.
            tCalFeed.LoadMirrors(tFeed, aCalendar.Mirrors.PlannerCalendarIds.Where(id => id != aCalendar.LinkedCalGroupId),
                                 aFrom, aTo);
            // The calendar's own id is dropped from its sales mirrors. The remaining ids go to the
            // query as one comma-separated string, for example 4,7.
            var tSalesMirrors = aCalendar.Mirrors.SalesCalendarIds.Where(id => id != aCalendar.Id).ToList();
            if (tSalesMirrors.Count > 0)
            {
                STCALENDARITEMDataTable tMirrored;
                using (var tAdapter = TableAdapters.SaleCalendarItemTableAdapter)
                {
                    tMirrored = tAdapter.GetDataByDatesSaleCalIds(aFrom, aTo, string.Join(",", tSalesMirrors));
                }
                foreach (STCALENDARITEMRow tRow in tMirrored.Rows)
                {
                    // A mirrored row whose item id already belongs to a sales CalendarItem in the
                    // feed is skipped, so an item shared by two calendars shows once.
                    var tAlreadyAdded = tFeed.Items.Any(i => i.Source is CalendarItem tItem && tItem.Id == tRow.cal_item_id);
                    if (!tAlreadyAdded)
                    {
                        tFeed.Items.Add(AppointmentItem(tRow, PlannerFeedKind.SalesMirror));
                    }
                }
            }
            return tFeed;
        }

        /// <summary>
        /// Times are taken straight from the row's start and stop dates, and all other fields come
        /// from the CalendarItem that wraps the row.
        /// </summary>
        private PlannerFeedItem AppointmentItem(STCALENDARITEMRow aRow, PlannerFeedKind aKind)
        {
            var tItem = new CalendarItem(ConnectedUser, aRow);
            return new PlannerFeedItem
            {
                Kind = aKind,
                Source = tItem,
                Start = aRow.start_date,
                End = aRow.stop_date,
                Description = tItem.Description,
                LeadName = tItem.FullName,
                Note = tItem.Note,
                Color = tItem.ColorId,
                EmployeeId = tItem.EmployeeId
            };
        }

        /// <summary>
        /// Moves a sales-step appointment. Mails for a reschedule are only collected in aMails.
        /// </summary>
        public ReturnModel MoveStep(SaleStep aStep, DateTime aStart, DateTime aEnd, int aEmployeeId, Employee aEmployee,
                                    List<ComposedMail> aMails)
        {
            // MailMode.Collect is fixed here, so any reschedule mails end up in aMails rather than
            // being handled by this call.
            return aStep.MoveAppointment(aStart, aEnd, aEmployeeId, aEmployee, MailMode.Collect, aMails);
        }

        /// <summary>
        /// The new times and employee are set on the item before Update persists them, with
        /// aEmployee passed as Update's argument.
        /// </summary>
        public void MoveAppointment(CalendarItem aItem, DateTime aStart, DateTime aEnd, int aEmployeeId, string aEmployee)
        {
            aItem.StartTime = aStart;
            aItem.StopTime = aEnd;
            aItem.EmployeeId = aEmployeeId;
            aItem.Update(aEmployee);
        }

        /// <summary>
        /// A room outside the activity's calendar group is ignored and the move still goes ahead.
        /// An employee id of zero or less keeps the current employee. A positive employee id
        /// outside the group returns false before Update is called, though the room may already
        /// have been set on the object.
        /// </summary>
        public bool MoveActivity(BusinessLayer.CalendarItem aItem, DateTime aStart, DateTime aEnd, int aEmployeeId, int aRoomId,
                                 string aEmployee)
        {
            if (aItem.CalendarGroup.Rooms.Contains(aRoomId))
            {
                aItem.RoomId = aRoomId;
            }
            if (aItem.CalendarGroup.Employees.Contains(aEmployeeId))
            {
                aItem.EmployeeId = aEmployeeId;
            }
            else if (aEmployeeId > 0)
            {
                return false;
            }
            aItem.StartTime = aStart;
            aItem.StopTime = aEnd;
            aItem.Update(aEmployee);
            return true;
        }

        public void InterruptStep(SaleStep aStep, Employee aEmployee)
        {
            // The sale owning the step is loaded by SaleId and performs the interruption.
            new Sale(ConnectedUser, aStep.SaleId).InterruptAppointment(aStep, aEmployee);
        }
    }
}
