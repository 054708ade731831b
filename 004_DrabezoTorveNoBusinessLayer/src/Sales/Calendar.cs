/*
 * Reads and saves one sales calendar row, and works out a day's free appointment slots and its
 * booked entries for that calendar. Both daily queries build a window from the start and stop
 * hours and minutes on the requested date. They then gather bookings from calendar items, planned
 * sale steps and, for free slots, the linked calendar group. Employee, calendar-employee and
 * mirror lists are loaded lazily and cached. Every method that changes those rows nulls the
 * matching cache, so the next read reloads it.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using STCALENDARRow = Drabezo.TorveNo.DataLayer.DLSales.STCALENDARRow;
using STCALENDARDataTable = Drabezo.TorveNo.DataLayer.DLSales.STCALENDARDataTable;
using STCALENDARTableAdapter = Drabezo.TorveNo.DataLayer.DLSalesTableAdapters.STCALENDARTableAdapter;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
   public class Calendar : BusinessObject
   {
      #region members

      /// <summary>
      /// Every property reads and writes this row directly, so changes stay in memory until Update
      /// is called. When the row comes from a caller or from Calendars, it is the same DataRow
      /// object.
      /// </summary>
      private readonly STCALENDARRow _row;
      /// <summary>
      /// Lazy caches. Null means the list must be reloaded on next access, which is why the
      /// employee and mirror methods reset them.
      /// </summary>
      private Employees mEmployees;
      private CalendarEmployees mCalEmployees;
      private CalendarGroupMirrors mMirrors;

      #endregion members

      #region construcors

      /// <summary>
      /// With id 0 this builds a detached new row with defaults and touches no database. With any
      /// other id it loads that calendar and throws BLException CalendarGroupNotFound when no row
      /// matches.
      /// </summary>
      public Calendar(ConnectedUser aConnectedUser, Int32 aSalesCalId = 0)
      {
         ConnectedUser = aConnectedUser;
         if (aSalesCalId == 0)
         {
            STCALENDARDataTable t = new STCALENDARDataTable();
            _row = t.NewSTCALENDARRow();
            _row.sale_cal_id = 0;
            _row.calendar_view = 1;
            _row.description = String.Empty;
            _row.owner_id = 0;
            _row.calendar_view = 0;
            _row.timespan = 2048;
            return;
         }

         // The adapter is disposed as soon as the row is read, and the row stays usable after
         // that.
         using (STCALENDARTableAdapter acal = TableAdapters.SaleCalendarTableAdapter)
         {
            STCALENDARDataTable tCalendars = acal.GetDataBy(aSalesCalId);
            if (tCalendars.Rows.Count == 0)
               throw new BLException(ReturnCodes.CalendarGroupNotFound);
            _row = (STCALENDARRow)tCalendars.Rows[0];
         }
      }

      /// <summary>
      /// Wraps an already loaded row as it is, with no database call.
      /// </summary>
      public Calendar(ConnectedUser aConnectedUser, STCALENDARRow aCalendarRow)
      {
         ConnectedUser = aConnectedUser;
         _row = aCalendarRow;
      }

      #endregion construcors

      #region properties

      public Int32 Id => _row.sale_cal_id;
      public Int32 StartHour { get => _row.start_hour; set => _row.start_hour = value; }
      public Int32 StartMinute { get => _row.start_minute; set => _row.start_minute = value; }
      public Int32 StopMinute { get => _row.stop_minute; set => _row.stop_minute = value; }

      public Int32 StopHour
      {
         // A stop time of 00:00 is read as 24:00, so the window runs to midnight at the end of the
         // day. With stop_hour 0 and stop_minute 0, the daily queries get an end date one day
         // after the date at 00:00.
         get => _row.stop_hour == 0 && StopMinute == 0 ? 24 : _row.stop_hour;
         set => _row.stop_hour = value;
      }

      public Int32 OwnerId { get => _row.owner_id; set => _row.owner_id = value; }

      public String Description { get => _row.description; set => _row.description = value; }

      public Int32 View { get => _row.calendar_view; set => _row.calendar_view = value; }

      public Int32 LinkedCalGroupId
      {
         // A null linked group reads as 0, and GetFreeTimeslots treats 0 as no linked group.
         get => _row.Iscal_group_idNull() ? 0 : _row.cal_group_id;
         set => _row.cal_group_id = value;
      }

      public Int32 Timespan
      {
         // A null timespan column reads as 2048, the same value the constructor and
         // CalendarFactory.Add give new rows.
         get => _row.IstimespanNull() ? 2048 : _row.timespan;
         set => _row.timespan = value;
      }

      /// <summary>
      /// Derived by ClubUtilities.TimespanToMinutes from Timespan, so it follows the 2048 default
      /// when the column is null.
      /// </summary>
      public Int32 SlotMinutes => ClubUtilities.TimespanToMinutes(Timespan);

      #endregion properties

      #region Implementation

      /// <summary>
      /// An id of 0 inserts a new row and takes the id its insert gave; any other id updates the
      /// existing row.
      /// </summary>
      public void Update()
      {
         if (_row.sale_cal_id == 0)
         {
            using (STCALENDARTableAdapter t = TableAdapters.SaleCalendarTableAdapter)
            {
               _row.sale_cal_id = t.Insert(Description, View, OwnerId, LinkedCalGroupId, StartHour, StartMinute, StopHour, StopMinute, Timespan);
            }
         }
         else
         {
            using (STCALENDARTableAdapter t = TableAdapters.SaleCalendarTableAdapter)
            {
               t.Update(Description, View, OwnerId, LinkedCalGroupId, StartHour, StartMinute, StopHour, StopMinute, Timespan, Id);
            }
         }
      }

      #endregion Implementation

      #region Employees

      public void RemoveAllEmployees()
      {
         // Deletes every employee link of this calendar, then drops both employee caches so the
         // next read reflects the empty list.
         using (SqlConnection conn = ConnectedUser.GetConnection())
         {
            DLLeadCalendarEmployees.DeleteBySaleCalId(conn, Id);
         }
         mEmployees = null;
         mCalEmployees = null;
      }

      public void AddEmployee(Int32 aEmpId)
      {
         using (STCALENDAREMPLOYEETableAdapter t = TableAdapters.SaleCalendarEmployeeTableAdapter)
         {
            // The link is inserted with its visible flag set to true.
            t.Insert(Id, aEmpId, true);
            mEmployees = null;
            mCalEmployees = null;
         }
      }

      public Employees Employees
      {
         get
         {
            if (mEmployees == null)
            {
               mEmployees = new Employees(ConnectedUser, "", 0, Id);
            }

            return mEmployees;
         }
      }

      public CalendarEmployees CalendarEmployees
      {
         get
         {
            if (mCalEmployees == null)
            {
               mCalEmployees = new CalendarEmployees(ConnectedUser, Id);
            }

            return mCalEmployees;
         }
      }

      #endregion Employees

      #region Mirrors

      public CalendarGroupMirrors Mirrors
      {
         get
         {
            // Built on first use for this calendar with the Sales host type, then reused until a
            // mirror is added or removed.
            mMirrors ??= new CalendarGroupMirrors(ConnectedUser, MirrorHostType.Sales, Id);
            return mMirrors;
         }
      }

      public void AddMirror(MirrorSourceType aSourceType, Int32 aSourceCalId)
      {
         // Adding a source that is already mirrored does nothing, so repeated calls create no
         // duplicate rows.
         if (Mirrors.Contains(aSourceType, aSourceCalId))
            return;

         using (STCALENDARGROUPMIRRORTableAdapter t = TableAdapters.CalendarGroupMirrorTableAdapter)
         {
            STCALENDARGROUPMIRRORDataTable table = new STCALENDARGROUPMIRRORDataTable();
            STCALENDARGROUPMIRRORRow row = table.NewSTCALENDARGROUPMIRRORRow();
            row.host_type = 1;
            row.cal_group_id = Id;
            row.source_type = (int)aSourceType;
            row.source_cal_id = aSourceCalId;
            row.created_on = Now;
            table.AddSTCALENDARGROUPMIRRORRow(row);
            // The row was added to the table as new, so Update inserts it. host_type is written as
            // 1 and created_on as Now.
            t.Update(row);
            mMirrors = null; // will cause the data to be refreshed if the next time they're needed.
         }
      }

      public void RemoveMirror(MirrorSourceType aSourceType, Int32 aSourceCalId)
      {
         // Removing a source that is not mirrored does nothing.
         CalendarGroupMirror mirror = Mirrors.Find(aSourceType, aSourceCalId);
         if (mirror is null)
            return;

         using (STCALENDARGROUPMIRRORTableAdapter t = TableAdapters.CalendarGroupMirrorTableAdapter)
         {
            t.Delete(mirror.Id);
            mMirrors = null; // will cause the data to be refreshed if the next time they're needed.
         }
      }

      #endregion Mirrors

      public void Clean()
      {
         using (SqlConnection conn = ConnectedUser.GetConnection())
         {
            // Deletes every calendar item row of this calendar, but leaves the calendar row and
            // its employee links in place.
            DLLeadCalendarItems.DeleteBySaleCalId(conn, Id);
         }
      }

      /// <summary>
      /// Returns one entry per employee and free start time, so the same time appears once for each
      /// free employee. Candidate starts are every 15 minutes inside the window, and each lasts
      /// duration minutes. A slot is free when it starts after Now, ends by the window end,
      /// overlaps none of the employee's bookings, and falls outside their absences. An employee
      /// with Schedule set must also be inside their schedule. An empid of 0 checks all the
      /// calendar's employees.
      /// </summary>
      public List<SalesFreeSlotModel> GetFreeTimeslots(DateTime aDate, Int32 duration, Int32 empid = 0)
      {
         // Gives a range such as "09:15-10:15" for a 60-minute slot starting at 09:15.
         const string FMT = "{0:HH:mm}-{1:HH:mm}";
         STSALESTEPDataTable tSaleSteps = new STSALESTEPDataTable();
         STCALENDARITEMDataTable tCalItems = new STCALENDARITEMDataTable();
         List<SalesFreeSlotModel> freeSlots = new List<SalesFreeSlotModel>();

         DateTime d = aDate;
         STSCHEDULEDataTable tEmpSchedule;
         using (STSCHEDULETableAdapter scheduleTableAdapter = TableAdapters.EmployeeScheduleTableAdapter)
         {
            // Schedules are read from midnight of the date to midnight of the next day, and
            // absences for that date only.
            tEmpSchedule = scheduleTableAdapter.GetDataByDates(d.Date, d.Date.AddDays(1));
         }

         EmployeeAbsences absence = new EmployeeAbsences(ConnectedUser, d.Date, d.Date);
         TimeSpan ts = new TimeSpan(StartHour, StartMinute, 0);
         DateTime startdate = d.Date.Add(ts);
         ts = new TimeSpan(StopHour, StopMinute, 0);
         DateTime enddate = d.Date.Add(ts); // endtime 00.... and I'm doint calcs + 15 min == tomorow
         using (STSALESTEPTableAdapter sqlStepAdapter = TableAdapters.SaleStepTableAdapter)
         using (STCALENDARITEMTableAdapter sqlItemAdapter = TableAdapters.SaleCalendarItemTableAdapter)
         {
            // Sale steps are filled with 0 as the last argument, while the calendar-item query
            // passes this calendar's id.
            sqlStepAdapter.FillByDates(tSaleSteps, startdate, enddate, empid, 0);
            sqlItemAdapter.FillByDates(tCalItems, startdate, enddate, empid, Id);
            // Example: a 09:00-22:00 window gives 780 / 15 = 52 candidate starts. A partial
            // quarter such as 09:00-22:10 gives 52.67, so the loop below also tries a 53rd start.
            double slots = (enddate.Subtract(startdate)).TotalMinutes / 15.0;
            // Replaces the cached employee list with a fresh load, which the Employees property
            // then returns.
            mEmployees = new Employees(ConnectedUser, "", 0, Id);
            Employees emps = mEmployees;
            List<SalesCalendarItem> bookeditems = new List<SalesCalendarItem>();
            // Calendar items booked for the employee (or any employee when empid is 0) count as
            // busy time.
            foreach (STCALENDARITEMRow r in tCalItems.Rows)
            {
               if (empid == 0 || r.emp_id == empid)
               {
                  bookeditems.Add(new SalesCalendarItem() 
                  { StartTime = r.start_date, StopTime = r.stop_date, EmployeeId = r.emp_id});
               }
            }

            foreach (STSALESTEPRow r in tSaleSteps.Rows)
            {
               // A planned sale step blocks time only if it has a planned employee and
               // SaleStep.IsFinishedBeforePlannedDay rejects it.
               if (!SaleStep.IsFinishedBeforePlannedDay(r) && !r.Isplanned_for_emp_idNull())
               {
                  if (empid == 0 || r.planned_for_emp_id == empid)
                  {
                     bookeditems.Add(new SalesCalendarItem() 
                     { StartTime = r.planned_date, StopTime = r.planned_date_end, EmployeeId = r.planned_for_emp_id });
                  }
               }
            }
            
            // Items of the linked calendar group from the date to the next day also block time. An
            // item with no employee is recorded under id 0.
            if (LinkedCalGroupId > 0)
            {
               CalendarItems gitems = new CalendarItems(ConnectedUser, aDate, aDate.AddDays(1), LinkedCalGroupId, true);
               foreach (Drabezo.TorveNo.BusinessLayer.CalendarItem r in gitems.GetItems)
               {
                  int empIdToAdd = r.EmployeeId ?? 0;
               
                  if (empid == 0 || empIdToAdd == empid)
                  {
                     bookeditems.Add(new SalesCalendarItem() 
                     { StartTime = r.StartTime, StopTime = r.StopTime, EmployeeId = empIdToAdd});
                  }
               }
            }

            // Example with a 09:00-22:00 window and a 60-minute duration: start 21:00 ends at
            // 22:00 and is kept, while 21:15 ends at 22:15 and is skipped.
            for (int i = 0; i < slots; i++)
            {
               DateTime currentSlotStart = startdate.AddMinutes(i * 15);
               DateTime currentSlotEnd = currentSlotStart.AddMinutes(duration);
               // Starts at or before Now are skipped, so on the current day only later slots are
               // offered.
               if (currentSlotStart <= Now || currentSlotEnd > enddate) continue;
               
               foreach (Employee e in emps)
               {
                  if (empid == 0 || e.EmployeeId == empid)
                  {
                     int empIdToCheck = e.EmployeeId;
                     // Bookings touching only at the edges do not clash. A 10:00-11:00 slot is
                     // free next to a booking from 09:00 to 10:00 or from 11:00 to 12:00.
                     if(!bookeditems.Any(x=>
                     {
                        if (x.EmployeeId == empIdToCheck)
                        {
                           // If the current slot starts inside an existing appointment OR
                           // If an existing appointment starts inside the current slot
                           // If the current slot ends inside an existing appointment
                           if ((currentSlotStart >= x.StartTime && currentSlotStart < x.StopTime) ||
                               (currentSlotStart < x.StartTime && currentSlotEnd >= x.StopTime) ||
                               (currentSlotEnd > x.StartTime && currentSlotEnd <= x.StopTime))
                           {
                              return true;
                           }
                        }
                        return false;
                     }) && !absence.IsAbsentDuring(empIdToCheck, currentSlotStart, currentSlotEnd))
                     {
                        // Use the tEmpSchedule from the outer scope
                        if (!e.Schedule || e.IsEmployeeInSchedule(currentSlotStart, currentSlotEnd, tEmpSchedule, true, absence, OwnerId))
                        {
                           // A slot is added only after the overlap, absence and schedule checks
                           // all pass for this employee.
                           freeSlots.Add(new SalesFreeSlotModel() 
                           { FreeSlots = string.Format(FMT, currentSlotStart, currentSlotEnd), EmployeeId = empIdToCheck });
                        }
                     }
                  }
               }
            }
            return freeSlots;
         }
      }

      /// <summary>
      /// Lists the day's entries within the calendar window, with no free-slot logic. Calendar
      /// items keep their id, description and optional sale id. Planned sale steps carry step,
      /// sale-step and sale ids with an empty description. An empid of 0 includes all employees.
      /// </summary>
      public List<SalesCalendarItemModel> GetCalendarItems(DateTime aDate, Int32 empid = 0)
      {
         STSALESTEPDataTable tSaleSteps = new STSALESTEPDataTable();
         STCALENDARITEMDataTable tCalItems = new STCALENDARITEMDataTable();

         DateTime d = aDate;
         TimeSpan ts = new TimeSpan(StartHour, StartMinute, 0);
         DateTime startdate = d.Date.Add(ts);
         ts = new TimeSpan(StopHour, StopMinute, 0);
         DateTime enddate = d.Date.Add(ts); // endtime 00.... and I'm doint calcs + 15 min == tomorow
         using (STSALESTEPTableAdapter sqlStepAdapter = TableAdapters.SaleStepTableAdapter)
         using (STCALENDARITEMTableAdapter sqlItemAdapter = TableAdapters.SaleCalendarItemTableAdapter)
         {
            // Unlike GetFreeTimeslots, the sale steps here are filled with OwnerId as the last
            // argument.
            sqlStepAdapter.FillByDates(tSaleSteps, startdate, enddate, empid, OwnerId);
            sqlItemAdapter.FillByDates(tCalItems, startdate, enddate, empid, Id);
            var items = new List<SalesCalendarItemModel>();
            foreach (STCALENDARITEMRow r in tCalItems.Rows)
            {
               if (empid == 0 || r.emp_id == empid)
               {
                  var item = new SalesCalendarItemModel()
                  { Description = r.description, CalItemId = r.cal_item_id, StartTime = r.start_date, StopTime = r.stop_date, EmployeeId = r.emp_id };
                  // SaleId stays null in the model when the item has no sale.
                  if (!r.Issale_idNull())
                  {
                     item.SaleId = r.sale_id;
                  }
                  items.Add(item);
               }
            }

            foreach (STSALESTEPRow r in tSaleSteps.Rows)
            {
               // The same step filter as GetFreeTimeslots, so both methods count the same steps as
               // booked.
               if (!SaleStep.IsFinishedBeforePlannedDay(r) && !r.Isplanned_for_emp_idNull())
               {
                  if (empid == 0 || r.planned_for_emp_id == empid)
                  {
                     var item = new SalesCalendarItemModel()
                     { StartTime = r.planned_date, StopTime = r.planned_date_end, EmployeeId = r.planned_for_emp_id, StepId = r.step_id,  SaleId = r.sale_id, SaleStepId = r.salestep_id };
                     items.Add(item);
                  }
               }
            }

            return items;
         }
      }
   }

   /// <summary>
   /// The busy interval of one employee used only for the overlap test in GetFreeTimeslots.
   /// </summary>
   internal class SalesCalendarItem
   {
      public DateTime StartTime { get; set; }
      public DateTime StopTime { get; set; }
      public int EmployeeId { get; set; }
   }
}
