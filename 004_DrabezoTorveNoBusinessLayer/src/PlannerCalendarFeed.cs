/*
 * Builds the list of items a planner calendar shows for a period, and carries out the edits made
 * from that calendar. Load starts with the group's own activities from LoadActivities. In employee
 * view outside the monthly layout it adds shifts and sales entries, and it always ends with
 * activities mirrored from other groups. Each feed item keeps a Source object (a CalendarItem,
 * sale step or sales calendar item), which the command methods such as Move, Delete and Paste work
 * on later. Every lookup of rooms, employees, activities and groups goes through the ConnectedUser
 * given to the constructor.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PlannerDL = DataLayer.DLPlanner;

    /// <summary>
    /// Build the calendar item feed for a planner calendar.
    /// </summary>
    public class PlannerCalendarFeed : BusinessObject
    {
        #region Construction

        public PlannerCalendarFeed(ConnectedUser aConnectedUser)
        {
            // Every load and command reads its lookup lists and table adapters through this user,
            // so it must be set before any other call.
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Load the calendar feed for an operator calendar group.
        /// </summary>
        public PlannerFeed Load(CalendarGroup aGroup, DateTime aFrom, DateTime aTo, bool aMonthly)
        {
            PlannerFeed feed = new PlannerFeed();
            // A missing group gives an empty feed rather than an error.
            if (aGroup == null)
            {
                return feed;
            }
            // The group's own activities go in first, because LoadMirrors skips any row that
            // matches an item already in the feed.
            feed.Items.AddRange(LoadActivities(aGroup, aFrom, aTo));
            // Shifts and sales only appear in employee view and not in the monthly layout. A
            // monthly or room view gets only activities and mirrors.
            if (aGroup.EmployeeView && !aMonthly)
            {
                if (aGroup.ShowEmployeeSchedule)
                {
                    LoadShifts(feed, aFrom, aTo);
                }
                if (aGroup.ShowMirrorSales)
                {
                    LoadSales(feed, aGroup, aFrom, aTo);
                }
            }
            // The group's own id is left out of its mirror list so its activities are not loaded a
            // second time as mirrors.
            LoadMirrors(feed, aGroup.Mirrors.PlannerCalendarIds.Where(id => id != aGroup.Id), aFrom, aTo);
            return feed;
        }

        #endregion

        /// <summary>
        /// Load the group's activities in the period.
        /// </summary>
        public List<PlannerFeedItem> LoadActivities(CalendarGroup aGroup, DateTime aFrom, DateTime aTo)
        {
            List<PlannerFeedItem> result = new List<PlannerFeedItem>();
            PlannerDL.STCALENDARDataTable calendarTable = new PlannerDL.STCALENDARDataTable();
            DataLayer.DLMember.STMEMBERSETDataTable memberSetTable = new DataLayer.DLMember.STMEMBERSETDataTable();
            DataLayer.DLMember.STMEMBERSETWAITDataTable memberSetWaitTable = new DataLayer.DLMember.STMEMBERSETWAITDataTable();
            // Waiting-list rows are needed only when the group uses a waiting list and also shows
            // a reservation count or the maximum available.
            bool loadWaiters = aGroup.WaitingListMember && (aGroup.ShowCountReservations || aGroup.ShowMaxAvailable);
            using (DataLayer.DLPlannerTableAdapters.STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
            {
                adapter.FillBy(calendarTable, aFrom, aTo, aGroup.Id);
            }
            // Members and waiters are only queried when the period has activities. Otherwise the
            // member tables stay empty and the loops below do nothing.
            if (calendarTable.Count > 0)
            {
                using (DataLayer.DLMemberTableAdapters.STMEMBERSETTableAdapter adapter = TableAdapters.MemberSetTableAdapter)
                {
                    adapter.FillByStartCalGroup(memberSetTable, aFrom, aTo, aGroup.Id);
                }
                if (loadWaiters)
                {
                    using (DataLayer.DLMemberTableAdapters.STMEMBERSETWAITTableAdapter adapter = TableAdapters.MemberSetWaitTableAdapter)
                    {
                        adapter.FillByStartCalGroup(memberSetWaitTable, aFrom, aTo, aGroup.Id);
                    }
                }
            }
            Dictionary<int, List<PlannerFeedMember>> membersPerItem = new Dictionary<int, List<PlannerFeedMember>>();
            foreach (DataLayer.DLMember.STMEMBERSETRow memberSetRow in memberSetTable.Rows)
            {
                // Cancelled reservations are left out of the member names shown on an activity.
                if (memberSetRow.cancelled)
                {
                    continue;
                }
                // Groups member rows by cal_id, making one list per activity and creating it on
                // the first row seen.
                if (!membersPerItem.TryGetValue(memberSetRow.cal_id, out List<PlannerFeedMember> members))
                {
                    membersPerItem[memberSetRow.cal_id] = members = new List<PlannerFeedMember>();
                }
                members.Add(new PlannerFeedMember { Name = memberSetRow.IsnameNull() ? string.Empty : memberSetRow.name, Present = memberSetRow.present });
            }
            DataLayer.DLMember.STMEMBERSETWAITDataTable waitingTable = memberSetWaitTable;
            // Counts waiting rows per activity. For example, three wait rows with cal_id 42 give
            // waitingPerItem[42] = 3. When waiters were not loaded the dictionary is empty, so
            // every WaitingCount becomes 0.
            Dictionary<int, int> waitingPerItem = waitingTable.Rows.Cast<DataLayer.DLMember.STMEMBERSETWAITRow>().GroupBy(r => r.cal_id).ToDictionary(g => g.Key, g => g.Count());
            // Double-booked coaches are only checked when the period has activities. Otherwise an
            // empty set marks none as DoubleCoach.
            HashSet<int> doubleBooked = calendarTable.Count > 0 ? new CoachDoubleBooking(ConnectedUser).DoubleBooked(aFrom, aTo, new[] { aGroup.Id }) : new HashSet<int>();
            foreach (PlannerDL.STCALENDARRow calendarRow in calendarTable.Rows)
            {
                // Null columns become empty strings or 0, apart from the employee, which stays
                // null when no employee is set.
                PlannerFeedItem item = new PlannerFeedItem()
                {
                    Kind = PlannerFeedKind.Activity,
                    Start = calendarRow.start_date,
                    End = calendarRow.stop_date,
                    Description = calendarRow.Iscal_descriptionNull() ? string.Empty : calendarRow.cal_description,
                    Note = calendarRow.Iscal_noteNull() ? string.Empty : calendarRow.cal_note,
                    SetId = calendarRow.plan_set_id ?? string.Empty,
                    MaxItems = calendarRow.Ismax_itemsNull() ? 0 : calendarRow.max_items,
                    Booked = calendarRow.Isbooked_itemsNull() ? 0 : calendarRow.booked_items,
                    Cancelled = calendarRow.cancelled,
                    Private = calendarRow._private,
                    Color = calendarRow.IscolorNull() ? 0 : calendarRow.color,
                    RoomId = calendarRow.room_id,
                    EmployeeId = calendarRow.Iscal_emp_idNull() ? null : (int?)calendarRow.cal_emp_id,
                    WaitingCount = waitingPerItem.TryGetValue(calendarRow.cal_id, out int waitingCount) ? waitingCount : 0,
                    DoubleCoach = doubleBooked.Contains(calendarRow.cal_id)
                };
                if (membersPerItem.TryGetValue(calendarRow.cal_id, out List<PlannerFeedMember> item_members))
                {
                    item.Members.AddRange(item_members);
                }
                // In employee view the columns are employees, so the room name is what is added.
                // In room view the employee name is added instead. Each is added only when its web
                // setting is on.
                if (aGroup.EmployeeView)
                {
                    if ((calendarRow.room_id > 0) && aGroup.WebShowRooms)
                    {
                        // An unknown room id gives an empty name rather than a null.
                        item.RoomName = ConnectedUser.Rooms.FindById(calendarRow.room_id)?.Description.Trim() ?? string.Empty;
                    }
                }
                else if (item.EmployeeId.HasValue && aGroup.WebShowEmployee)
                {
                    item.EmployeeName = ConnectedUser.Employees.FindById(item.EmployeeId.Value)?.FullName.Trim() ?? string.Empty;
                }
                item.Cost = calendarRow.IscostNull() ? (decimal?)null : calendarRow.cost;
                // CreditsUsed is only filled when the item has a SetId, that activity is known and
                // it reports credits used. Otherwise the field keeps its default.
                Activity setActivity = item.SetId.Length > 0 ? ConnectedUser.Activities.FindById(item.SetId) : null;
                if ((setActivity != null) && setActivity.HasCreditsUsed)
                {
                    item.CreditsUsed = setActivity.CreditsUsed.ToString();
                }
                // A null racket status is read as 0 before the cast to RacketSportStatus.
                RacketSportStatus racketStatus = (RacketSportStatus)(calendarRow.Isracket_statusNull() ? 0 : calendarRow.racket_status);
                // The availability passed in is MaxItems minus Booked. For example, 12 places with
                // 9 booked gives 3.
                item.Source = new CalendarItem(ConnectedUser, calendarRow.cal_id, calendarRow.start_date, calendarRow.stop_date,
                    item.Description, item.SetId, item.MaxItems - item.Booked, item.MaxItems, calendarRow.cancelled,
                    item.EmployeeId, item.Note, calendarRow.room_id, item.Color,
                    calendarRow.Isar_idNull() ? null : (int?)calendarRow.ar_id,
                    item.Cost, aGroup, racketStatus, calendarRow._private);
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Load employee shifts and mark the days they are absent.
        /// </summary>
        internal void LoadShifts(PlannerFeed aFeed, DateTime aFrom, DateTime aTo)
        {
            DataLayer.DLEmployee.STSCHEDULEDataTable shiftTable = new DataLayer.DLEmployee.STSCHEDULEDataTable();
            using (DataLayer.DLEmployeeTableAdapters.STSCHEDULETableAdapter adapter = TableAdapters.EmployeeScheduleTableAdapter)
            {
                // Schedules are read for all employees in the period and not only those in the
                // group.
                adapter.FillByDates(shiftTable, aFrom, aTo);
            }
            // Absences cover whole days from aFrom to aTo. The feed's Absences are replaced on
            // each call.
            aFeed.Absences = new EmployeeAbsences(ConnectedUser, aFrom.Date, aTo.Date);
            // The empty filter keeps every row, and sorting on emp_id adds the shifts grouped by
            // employee.
            foreach (DataLayer.DLEmployee.STSCHEDULERow row in shiftTable.Select("", "emp_id"))
            {
                if (row.Isemp_idNull())
                {
                    continue;
                }
                // A row with schedule_type other than 0 is dropped when its employee is absent for
                // that time. Rows of type 0 are always kept. Only type 1 counts as working.
                if ((row.schedule_type != 0) && aFeed.Absences.IsAbsentDuring(row.emp_id, row.start_date, row.stop_date))
                {
                    continue;
                }
                aFeed.Shifts.Add(new PlannerFeedShift
                {
                    EmployeeId = row.emp_id,
                    Start = row.start_date,
                    Stop = row.stop_date,
                    Note = row.Iscal_noteNull() ? string.Empty : row.cal_note,
                    IsWorking = (row.schedule_type == 1)
                });
            }
        }

        private void LoadSales(PlannerFeed aFeed, CalendarGroup aGroup, DateTime aFrom, DateTime aTo)
        {
            DataLayer.DLSales.STSALESTEPDataTable saleStepTable = new DataLayer.DLSales.STSALESTEPDataTable();
            DataLayer.DLSales.STCALENDARITEMDataTable salesItemsTable = new DataLayer.DLSales.STCALENDARITEMDataTable();
            using (DataLayer.DLSalesTableAdapters.STSALESTEPTableAdapter adapter = TableAdapters.SaleStepTableAdapter)
            {
                // Both sales queries use the group id, the group owner and the period, so only
                // sales linked to this planner group are loaded.
                adapter.FillByPlannerCalGroupId(saleStepTable, aGroup.Id, aGroup.OwnerId, aFrom, aTo);
            }
            using (DataLayer.DLSalesTableAdapters.STCALENDARITEMTableAdapter adapter = TableAdapters.SaleCalendarItemTableAdapter)
            {
                adapter.FillByPlannerCalGroupId(salesItemsTable, aGroup.Id, aGroup.OwnerId, aFrom, aTo);
            }
            // Sales follow-up steps: shown over an hour when no end is planned
            foreach (DataLayer.DLSales.STSALESTEPRow stepRow in saleStepTable)
            {
                Sales.SaleStep step = new Sales.SaleStep(ConnectedUser, stepRow);
                // A step without a planned date has no place on the calendar and is skipped.
                if (step.PlannedDate is DateTime plannedDate)
                {
                    // The lead is loaded once per step to get its name and status.
                    Sales.Sale lead = new Sales.Sale(ConnectedUser, step.SaleId);
                    aFeed.Items.Add(new PlannerFeedItem()
                    {
                        Kind = PlannerFeedKind.SaleStep,
                        Source = step,
                        Start = plannedDate,
                        End = step.PlannedDateEnd ?? plannedDate.AddHours(1),
                        Description = ConnectedUser.Steps.FindById(step.StepId)?.Description ?? string.Empty,
                        LeadName = lead.FullName,
                        Color = step.ColorId,
                        EmployeeId = step.PlannedFor,
                        Overdue = (lead.Status == Sales.SaleStatusType.Planned) && (step.FinishedDate == null) && (plannedDate < Now)
                    });
                }
            }
            // Sales linked calendar items
            foreach (DataLayer.DLSales.STCALENDARITEMRow salesItemRow in salesItemsTable)
            {
                // Times come from the row. Description, name, note, colour and employee come from
                // the sales calendar item built from that row.
                Sales.CalendarItem salesItem = new Sales.CalendarItem(ConnectedUser, salesItemRow);
                aFeed.Items.Add(new PlannerFeedItem()
                {
                    Kind = PlannerFeedKind.SalesCalendarItem,
                    Source = salesItem,
                    Start = salesItemRow.start_date,
                    End = salesItemRow.stop_date,
                    Description = salesItem.Description,
                    LeadName = salesItem.FullName,
                    Note = salesItem.Note,
                    Color = salesItem.ColorId,
                    EmployeeId = salesItem.EmployeeId
                });
            }
        }

        /// <summary>
        /// Load events of other calendar groups mirrored into this group.
        /// </summary>
        internal void LoadMirrors(PlannerFeed aFeed, IEnumerable<int> aGroupIds, DateTime aFrom, DateTime aTo)
        {
            // The ids are read once, so the empty check and the query use the same list.
            List<int> groupIds = aGroupIds.ToList();
            if (groupIds.Count == 0)
            {
                return;
            }
            PlannerDL.STCALENDARDataTable table;
            using (DataLayer.DLPlannerTableAdapters.STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
            {
                // The group ids go to a single query as one comma-joined string, for example
                // "4,7".
                table = adapter.GetDataByCalGroupIds(aFrom, aTo, string.Join(",", groupIds));
            }
            foreach (PlannerDL.STCALENDARRow row in table.Rows)
            {
                if (row.cancelled)
                {
                    continue;
                }
                // Rows already present as a feed item are not added again as mirrors.
                if (aFeed.Items.Any(i => i.Item?.Id == row.cal_id))
                {
                    // Duplicate of an activity of this group itself, already in the feed
                    continue;
                }
                // A row whose group is not in the user's calendar groups is skipped.
                CalendarGroup sourceGroup = ConnectedUser.CalendarGroups.FindById(row.cal_group_id);
                if (sourceGroup == null)
                {
                    continue;
                }
                int? employeeId = row.Iscal_emp_idNull() ? null : (int?)row.cal_emp_id;
                int max_items = row.Ismax_itemsNull() ? 0 : row.max_items;
                string description = row.Iscal_descriptionNull() ? string.Empty : row.cal_description;
                string note = row.Iscal_noteNull() ? string.Empty : row.cal_note;
                // Mirrors are read-only copies. Availability and maximum both get max_items,
                // colour and cost are null, racket status is NoRacketNoBall and they are never
                // private. The source group's name and view are kept so the display can tell where
                // they come from.
                aFeed.Items.Add(new PlannerFeedItem()
                {
                    Kind = PlannerFeedKind.Mirror,
                    Source = new CalendarItem(ConnectedUser, row.cal_id, row.start_date, row.stop_date,
                        description, row.plan_set_id ?? string.Empty, max_items, max_items, row.cancelled, employeeId, note, row.room_id,
                        null, null, null, sourceGroup, RacketSportStatus.NoRacketNoBall, false),
                    Start = row.start_date,
                    End = row.stop_date,
                    Description = description,
                    Note = note,
                    RoomId = row.room_id,
                    EmployeeId = employeeId,
                    MaxItems = max_items,
                    SourceGroupName = sourceGroup.Description,
                    SourceEmployeeView = sourceGroup.EmployeeView
                });
            }
        }

        #region Commands

        /// <summary>
        /// Move a calendar item, returning whether to reload all events.
        /// </summary>
        public bool Move(CalendarItem aItem, DateTime aStart, DateTime aEnd, int? aRoomId, int? aEmployeeId, string aEmployee)
        {
            // A null room keeps the current room. A null employee keeps the current employee and
            // never counts as a change.
            int roomId = aRoomId ?? aItem.RoomId;
            bool employeeChanged = (aEmployeeId != null) && (aItem.EmployeeId != aEmployeeId);
            // Nothing is saved when time, room and employee are all unchanged, and no reload is
            // asked for.
            if ((aItem.StartTime == aStart) && (aItem.StopTime == aEnd) && (aItem.RoomId == roomId) && !employeeChanged)
            {
                return false;
            }
            if ((aItem.RoomId != roomId) && aItem.HasProgram)
            {
                // Keep the program selection in sync with a room change
                string newRoomName = ConnectedUser.Rooms.FindById(roomId)?.Description ?? string.Empty;
                string oldRoomName = ConnectedUser.Rooms.FindById(aItem.RoomId)?.Description ?? string.Empty;
                // The subgroup changes only when the new room is not already among the program's
                // rooms and both room names are longer than one character. The last character of
                // the set id is replaced by the last character of the new room name. For example,
                // "YOGA1" moved to "Room 2" becomes "YOGA2", and it is used only if that activity
                // exists.
                if (!(aItem.Program.Rooms(0).Contains(roomId)) && (oldRoomName.Length > 1) && (newRoomName.Length > 1))
                {
                    string newSubgroup = aItem.Program.SetId.Substring(0, aItem.Program.SetId.Length - 1) + newRoomName[newRoomName.Length - 1];
                    if (ConnectedUser.Activities.FindById(newSubgroup) != null)
                    {
                        aItem.SetId = newSubgroup;
                    }
                }
            }
            aItem.StartTime = aStart;
            aItem.StopTime = aEnd;
            aItem.RoomId = roomId;
            if (aEmployeeId != null)
            {
                aItem.EmployeeId = aEmployeeId;
            }
            // Save first, so the cleanup below sees the new times and room.
            aItem.Update(aEmployee);
            // In racket-sport mode an activity with reservation places has its empty court blocks
            // in the new slot deleted. The caller is then told to reload every event, since items
            // other than this one changed.
            if (aItem.CalendarGroup.RacketsportMode && (aItem.MaxReservations > 0))
            {
                // Rebuild the empty court blocks around the moved activity
                using (DataLayer.DLPlannerTableAdapters.STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
                {
                    adapter.DeleteRacketsportEmptyBlocks(aItem.StartTime, aItem.StopTime, aItem.CalendarGroup.Id, aItem.Id, roomId);
                    // Returning from inside the using block still disposes the adapter.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Number of members actually present in the activity's reservations.
        /// </summary>
        public int CountReservations(CalendarItem aItem)
        {
            using (DataLayer.DLMemberTableAdapters.STMEMBERSETTableAdapter adapter = TableAdapters.MemberSetTableAdapter)
            {
                // The adapter reads a null count as 0.
                return Convert.ToInt32(adapter.CountReservations(aItem.Id));
            }
        }

        /// <summary>
        /// Remove a calendar item, dependent records first where needed.
        /// </summary>
        public void Delete(CalendarItem aItem, CalendarGroup aGroup, string aEmployee)
        {
            // A null group, or a group not in racket-sport mode, goes straight to the item delete.
            if (aGroup?.RacketsportMode == true)
            {
                // The fiscal lock check runs before any delete, so a locked item loses none of its
                // POS rows.
                new GksFiscalLock(ConnectedUser).ThrowIfCalendarItemSalesLocked(aItem.Id);
                using (DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter adapter = TableAdapters.MemberPosTableAdapter)
                {
                    // The member POS rows for the item are removed before the item itself.
                    adapter.DeleteByCalItemId(aItem.Id);
                }
            }
            aItem.Delete(aEmployee);
        }

        /// <summary>
        /// Paste previously copied, new activities.
        /// </summary>
        public int Paste(IList<CalendarItem> aItems, CalendarGroup aGroup, DateTime aTarget, bool aMonthly, bool aTakeColumn, int aRoomId, int aEmployeeId, bool aEmployeeView, string aEmployee)
        {
            // Nothing to paste, or no target group, returns 0 pasted.
            if ((aItems == null) || (aItems.Count == 0) || (aGroup == null))
            {
                return 0;
            }
            // Keep the relative positions of all copied activities
            DateTime firstStart = aItems.Min(i => i.StartTime);
            // A parameter value of "*" turns on copying of reservations for every group. Otherwise
            // the value is read as a list of group ids, and the group id must match one of them
            // whole.
            string copyReservationsParameter = GetParameterValue("calendargroup_paste_reservations", 0);
            // Each part must equal the whole group id. For example, "12, 15" turns copying on for
            // group 15 but not for group 1 or 5.
            bool copyReservations = (copyReservationsParameter == "*") || copyReservationsParameter.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).Any(p => p.Trim() == aGroup.Id.ToString());
            int pasted = 0;
            // Compute all placements up front, so the coaches can be checked in one go
            List<(CalendarItem Source, DateTime Start, DateTime Stop, int RoomId, int? EmployeeId)> placements = new List<(CalendarItem, DateTime, DateTime, int, int?)>();
            foreach (CalendarItem source in aItems)
            {
                DateTime start, stop;
                if (aMonthly)
                {
                    // The monthly layout moves by whole days and keeps each item's own time of
                    // day. For example, if the anchor is on day 3 at 09:00 and the target is day
                    // 10, an item on day 4 from 14:00 to 15:00 lands on day 11 from 14:00 to
                    // 15:00.
                    TimeSpan shift = aTarget.Date.Subtract(firstStart.Date);
                    start = source.StartTime.Add(shift);
                    stop = source.StopTime.Add(shift);
                }
                else
                {
                    // Other layouts move to the target time exactly. For example, with the anchor
                    // at 09:00 and the target at 10:00, an item from 09:30 to 10:15 lands at 10:30
                    // to 11:15.
                    start = aTarget + (source.StartTime - firstStart);
                    stop = start.Add(source.StopTime - source.StartTime);
                }
                int roomId = source.RoomId;
                int? employeeId = source.EmployeeId;
                bool onTarget;
                // In room view the dropped-on column supplies the room, and in employee view it
                // supplies the employee, but only when aTakeColumn is set.
                if (!aEmployeeView)
                {
                    if (aTakeColumn)
                    {
                        roomId = aRoomId;
                    }
                    // Room 0 is accepted on any group. Other rooms must belong to the target
                    // group.
                    onTarget = aGroup.Rooms.Contains(roomId) || (roomId == 0);
                }
                else
                {
                    if (aTakeColumn)
                    {
                        employeeId = aEmployeeId;
                    }
                    // A null or non-positive employee is accepted. Other employees must belong to
                    // the target group.
                    onTarget = (employeeId ?? 0) <= 0 || aGroup.Employees.Contains(employeeId.Value);
                }
                // Items that fail the target check are dropped without notice and are not counted
                // in the result.
                if (onTarget)
                {
                    placements.Add((source, start, stop, roomId, employeeId));
                }
            }
            // The coach check runs on all placements before the first insert, so no item is
            // written before every placement has been checked. Placements without a coach and
            // cancelled items are left out of the check.
            new CoachDoubleBooking(ConnectedUser).EnsureFree(
                placements.Where(c => (c.EmployeeId ?? 0) > 0 && !c.Source.Cancelled)
                    .Select(c => new CoachPlan(c.EmployeeId.Value, c.Start, c.Stop, 0, c.Source.Description)).ToList());
            foreach ((CalendarItem source, DateTime start, DateTime stop, int roomId, int? employeeId) in placements)
            {
                using (DataLayer.DLPlannerTableAdapters.STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
                {
                    // Zero colour, level and cost, and a non-positive employee, are stored as
                    // null.
                    adapter.Insert(start, stop, source.Description, source.Note, source.SetId, source.MaxReservations,
                        source.Cancelled, aGroup.Id, (employeeId ?? 0) > 0 ? employeeId : null,
                        source.ColorId == 0 ? (int?)null : source.ColorId, roomId,
                        source.LevelId == 0 ? (int?)null : source.LevelId, source.Cost == 0 ? (decimal?)null : source.Cost,
                        aEmployee, (int)source.RacketsportStatus, source.PrivateItem, source.PrivateUntil, source.SeriesId);
                    pasted++;
                    if (!copyReservations)
                    {
                        // Without reservation copying, only the activity is copied.
                        continue;
                    }
                    // Also copy the current reservations
                    int newCalId = 0;
                    foreach (Reservation reservation in source.Reservations)
                    {
                        if (reservation.Cancelled)
                        {
                            continue;
                        }
                        // The new activity's id is looked up at most once per pasted item, and
                        // only when it has a reservation that is not cancelled. The code takes the
                        // group's last cal_id to be the row just inserted.
                        if (newCalId == 0)
                        {
                            newCalId = Convert.ToInt32(adapter.SelectLastCalId(aGroup.Id));
                        }
                        using (DataLayer.DLMemberTableAdapters.STMEMBERSETTableAdapter MSAdapter = TableAdapters.MemberSetTableAdapter)
                        {
                            // Copied reservations are stamped with the current time and the
                            // translated "added manually" label, in the current employee's
                            // language or an empty language id.
                            MSAdapter.InsertReservation(Now, reservation.MemberId, reservation.FullName, reservation.Quantity,
                                newCalId, (int)reservation.LogType, false, reservation.AmountCharged, null, null, null,
                                null, null, aEmployee, Translate("lbladdedmanually", ConnectedUser.CurrentEmployee?.LanguageId ?? string.Empty, aEmployee, "", "", ""),
                                reservation.PopupAnswer, null, null, string.Empty, reservation.SetPriceId, null);
                        }
                    }
                }
            }
            // The count covers pasted activities only and not copied reservations.
            return pasted;
        }

        #endregion

        /// <summary>
        /// Most recent modification time of the group's activities, for polling.
        /// </summary>
        public DateTime? LastModified(int aGroupId)
        {
            using (DataLayer.DLPlannerTableAdapters.STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
            {
                // Any result that is not a DateTime gives null, for example when the group has no
                // activities.
                return (adapter.SelectLastModifiedOn(aGroupId) is DateTime lastModified) ? lastModified : (DateTime?)null;
            }
        }

        /// <summary>
        /// List the reservations on a single activity.
        /// </summary>
        public List<PlannerReservationLine> ReservationLines(int aCalendarId)
        {
            List<PlannerReservationLine> lines = new List<PlannerReservationLine>();
            DataLayer.DLMember.STMEMBERSETDataTable memberSetTable = new DataLayer.DLMember.STMEMBERSETDataTable();
            using (DataLayer.DLMemberTableAdapters.STMEMBERSETTableAdapter adapter = TableAdapters.MemberSetTableAdapter)
            {
                adapter.FillByCalId(memberSetTable, aCalendarId);
            }
            foreach (DataLayer.DLMember.STMEMBERSETRow row in memberSetTable.Rows)
            {
                // The row is wrapped in a Reservation so that its Cancelled, Present and
                // PopupAnswer values are used instead of the raw columns.
                Reservation reservation = new Reservation(ConnectedUser, row);
                if (reservation.Cancelled)
                {
                    // Non-active reservations don't appear as a name in the grid
                    continue;
                }
                // A null name becomes empty, a null sale id becomes 0 and a null popup answer
                // becomes empty.
                lines.Add(new PlannerReservationLine
                {
                    Name = row.IsnameNull() ? string.Empty : row.name,
                    MemberId = row.member_id,
                    SaleId = row.Issale_idNull() ? 0 : row.sale_id,
                    Quantity = row.quantity,
                    Present = reservation.Present,
                    PopupAnswer = reservation.PopupAnswer ?? string.Empty
                });
            }
            return lines;
        }
    }
}
