using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Collection manager for Calendars.
    /// </summary>
    public class CalendarItems : BusinessObject
    {
        /// <summary>
        /// Zero means all groups. It is also used by the CalendarGroup property to look up the
        /// group.
        /// </summary>
        private readonly int mCalendarGroupId;
        private readonly STCALENDARDataTable mTable;
        private readonly STCALENDARDataTable mTableAvailable;
        private CalendarGroup mCalendarGroup;
            
        /// <summary>
        /// Gets all calendar items of this search.
        /// </summary>
        /// <returns>A datatable with a row per activity.</returns>
        public STCALENDARDataTable GetData()
        {
            return mTable;
        }

        /// <summary>
        /// Gets all available activities of tis search.
        /// </summary>
        /// <returns>A datatable with a row per activity.</returns>
        public STCALENDARDataTable GetAvailableData()
        {
            return mTableAvailable;
        }

        /// <summary>
        /// Gets the date, for wich the data in this object are returned
        /// </summary>
        public DateTime SelectedDate
        {
            get { return mDateFrom; }
        }
        
        /// <summary>
        /// These initializers are overwritten by every constructor. They are only defaults for the
        /// declaration.
        /// </summary>
        private readonly DateTime mDateFrom = DateTime.Today;
        private readonly DateTime mDateTo = DateTime.Today.AddDays(1);

        /// <summary>
        /// Gets all calendar items of the given calendar group, on the given day.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aDay">The day of interest.</param>
        /// <param name="aCalendarGroupId">The calendar group. If 0 all calendar items are retrieved.</param>
        /// <param name="aDeleteCancelled">If true, all cancelled calendar items will be removed.</param>
        /// <param name="aShowHistoricToday">If false cannot view items which started before "now" eg cannot see earlier items now</param>
        public CalendarItems(ConnectedUser aConnectedUser, DateTime aDay, int aCalendarGroupId = 0, bool aDeleteCancelled = true, bool aShowHistoricToday = true)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId = aCalendarGroupId;
            mDateFrom = aDay;
            mDateTo = aDay.AddDays(1);
            mTable = new STCALENDARDataTable();
            mTableAvailable = new STCALENDARDataTable();
            // For today, when historic items are hidden, the range starts at the current moment.
            // Only items from now until midnight are loaded.
            if(aDay.Date == ConnectedUser.Today && !aShowHistoricToday)
            {
                mDateFrom = Now;
            }

            using (STCALENDARTableAdapter tableAdapter = TableAdapters.CalendarTableAdapter)
            {
                tableAdapter.FillBy(mTable, mDateFrom, mDateTo, aCalendarGroupId);
                // mTable keeps the cancelled rows and only the copy loses them, so GetData still
                // returns cancelled items while GetAvailableData does not.
                mTableAvailable = (STCALENDARDataTable)mTable.Copy();

                if (aDeleteCancelled)
                {
                    // Rows are found by cal_id in the copy and marked Deleted there. Changes are
                    // not accepted, so the marked rows stay in the copy's Rows collection.
                    foreach (STCALENDARRow row in mTable.Rows)
                        if (row.cancelled)
                            mTableAvailable.FindBycal_id(row.cal_id).Delete();
                }
            }
        }

        /// <summary>
        /// Gets all calendar items pf the given calendar group, between the to days.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aFromDay">The start day of interest.</param>
        /// <param name="aToDay">The last day of interest.</param>
        /// <param name="aCalendarGroupId">The calendar group. If 0 all calendar items are retrieved.</param>
        /// <param name="aDeleteCancelled">If true, all cancelled calendar items will be removed.</param>
        public CalendarItems(ConnectedUser aConnectedUser, DateTime aFromDay, DateTime aToDay, int aCalendarGroupId = 0, bool aDeleteCancelled = true)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId = aCalendarGroupId;
            mDateFrom = aFromDay;
            mDateTo = aToDay;
            mTable = new STCALENDARDataTable();
            mTableAvailable = new STCALENDARDataTable();

            using (STCALENDARTableAdapter tableAdapter = TableAdapters.CalendarTableAdapter)
            {
                tableAdapter.FillBy(mTable, mDateFrom, mDateTo, aCalendarGroupId);
                // The copy is taken before cancelled rows are removed, for the same reason as in
                // the single-day constructor.
                mTableAvailable = (STCALENDARDataTable)mTable.Copy();

                if (aDeleteCancelled)
                {
                    foreach (STCALENDARRow row in mTable.Rows)
                    {
                        if (row.cancelled)
                        {
                            mTableAvailable.FindBycal_id(row.cal_id).Delete();
                        }
                    }
                } 
            }
        }

        /// <summary>
        /// Gets the calendar items the employee is allowed to book for on the day
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aDay"></param>
        /// <param name="aCalendarGroupId"></param>
        /// <param name="aMemberId"></param>
        public CalendarItems(ConnectedUser aConnectedUser, DateTime aDay, int aCalendarGroupId, int aMemberId)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId = aCalendarGroupId;
            mDateFrom = aDay;
            mDateTo = aDay.AddDays(1);
            mTable = new STCALENDARDataTable();
            mTableAvailable = new STCALENDARDataTable();

            using (STCALENDARTableAdapter tableAdapter = TableAdapters.CalendarTableAdapter)
            {
                tableAdapter.FillByCalGroupDateWithAccess(mTable, aCalendarGroupId, aDay, aMemberId);
                // Accepting here puts the copy's rows in the Unchanged state. Delete on an
                // Unchanged row only marks it, whereas on an Added row it would remove the row at
                // once.
                mTable.AcceptChanges();
                mTableAvailable = (STCALENDARDataTable)mTable.Copy();

                // Cancelled items are always removed from the available table here; there is no
                // parameter to keep them.
                foreach (STCALENDARRow row in mTable.Rows)
                    if (row.cancelled)
                        mTableAvailable.FindBycal_id(row.cal_id).Delete();

            }
        }

        /// <summary>
        /// The type of calendar items to search for
        /// </summary>
        public enum CalendarItemsType
        {
            AutoCancel = 1, 
            Rating = 2
        }

        /// <summary>
        /// Gets all calendar items of the given type.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="type">The type of calendar items to search for.</param>
        public CalendarItems(ConnectedUser aConnectedUser, CalendarItemsType type)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId = 0;
            mDateFrom = Now.Date;
            // Both dates are today, so SelectedDate reports today and the range does not describe
            // the loaded rows. The same holds for the other constructors that set both dates to
            // today.
            mDateTo = Now.Date;
            mTable = new STCALENDARDataTable();
            mTableAvailable = new STCALENDARDataTable();

            using (STCALENDARTableAdapter tableAdapter = TableAdapters.CalendarTableAdapter)
            {
                switch (type)
                {
                    // Any other value leaves both tables empty. The available table is never
                    // filled by this constructor.
                    case CalendarItemsType.AutoCancel:
                        tableAdapter.FillByAutoCancel(mTable, Now);
                        break;
                    case CalendarItemsType.Rating:
                        tableAdapter.FillBySendRating(mTable);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets all calendar items of the given calendar group, between the to days.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aFromDay">The start day of interest.</param>
        /// <param name="aToDay">The last day of interest.</param>
        /// <param name="aCalendarGroupId">The calendar group. If 0 all calendar items are retrieved.</param>
        /// <param name="filter">The filter to apply on name, description, short description.</param>
        public CalendarItems(ConnectedUser aConnectedUser, DateTime aFromDay, DateTime aToDay, int aCalendarGroupId, string filter)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId = aCalendarGroupId;
            mDateFrom = aFromDay;
            mDateTo = aToDay;
            mTable = new STCALENDARDataTable();
            mTableAvailable = new STCALENDARDataTable();

            using (STCALENDARTableAdapter tableAdapter = TableAdapters.CalendarTableAdapter)
            {
                // The text is wrapped in % on both sides for a contains match. Wildcard characters
                // inside the filter itself are passed through unchanged.
                tableAdapter.FillByFilter(mTable, "%" + filter + "%", mDateFrom, mDateTo, aCalendarGroupId);
                mTableAvailable = (STCALENDARDataTable)mTable.Copy();
            }
        }
        /// <summary>
        /// Total number of matches across all pages. Only the paged constructor sets it, so it is 0
        /// for every other constructor.
        /// </summary>
        public readonly int mTotalSearchRecords;

        /// <summary>
        /// Gets a paged subgroup of all calendar items of the given calendar group, between the to days.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aFromDay">The start day of interest.</param>
        /// <param name="aToDay">The last day of interest.</param>
        /// <param name="aCalendarGroupId">The calendar group. If 0 all calendar items are retrieved.</param>
        /// <param name="aHasEmployeeView">Whether employee has view access to a calendar group</param>
        /// <param name="aReservationUntilMinutes">How long before start a group session can be reserved</param>
        /// <param name="aPageSize">Number of records per page</param>
        /// <param name="aPageNumber">Which page number to show</param>
        /// <param name="aAllowDuringActivity">Whether to show activities which have started but not finished</param>
        public CalendarItems(ConnectedUser aConnectedUser, DateTime aFromDay, DateTime aToDay, int aCalendarGroupId, bool aHasEmployeeView, int aReservationUntilMinutes, int aPageSize, int aPageNumber, bool aAllowDuringActivity = false)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId= aCalendarGroupId;
            mDateFrom = aFromDay;
            mDateTo = aToDay;
            mTable = new STCALENDARDataTable();
            mTableAvailable = new STCALENDARDataTable();

            DLCalendarSearch search = new DLCalendarSearch(ConnectedUser.ConnectionString);
            // Only one page is loaded into mTable. The separate count call below, with the same
            // criteria, gives the total needed for paging.
            search.FillByDateRangeAndGroup(mDateFrom, mDateTo, mCalendarGroupId, mTable, aHasEmployeeView, aReservationUntilMinutes, Now, aAllowDuringActivity, aPageSize, aPageNumber);
            mTableAvailable = (STCALENDARDataTable)mTable.Copy();
            mTotalSearchRecords= search.CountByDateRangeAndGroup(mDateFrom, mDateTo, mCalendarGroupId, aHasEmployeeView, aReservationUntilMinutes, Now, aAllowDuringActivity);
        }
        
        /// <summary>
        /// Initializes a collection of calendar items, based a priorly cennected data table. No filters are applied.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aData">The data to manage.</param>
        /// <remarks>Used for customized data selections.</remarks>
        public CalendarItems(ConnectedUser aConnectedUser, STCALENDARDataTable aData)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId = 0;
            mDateFrom = DateTime.Today;
            mDateTo = DateTime.Today;
            // The given table is used as is, not copied, so the filter methods also change the
            // caller's table.
            mTable = aData;
            mTableAvailable = new STCALENDARDataTable();
        }

        /// <summary>
        /// Gets all calendar items of the series of the given activity.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="activity">The details of the selected activity</param>
        public CalendarItems(ConnectedUser aConnectedUser, Activity activity)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId = 0;
            mDateFrom = Now.Date;
            mDateTo = Now.Date;
            mTable = new STCALENDARDataTable();
            mTableAvailable = new STCALENDARDataTable();

            using (STCALENDARTableAdapter tableAdapter = TableAdapters.CalendarTableAdapter)
            {
                    tableAdapter.FillByActivitySeries(mTable, activity.SetId);
            }
        }

        /// <summary>
        /// Gets all calendar items with this series id 
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aSeriesId">The series Id of the activity</param>
        public CalendarItems(ConnectedUser aConnectedUser, int aSeriesId)
        {
            ConnectedUser = aConnectedUser;
            mCalendarGroupId = 0;
            mDateFrom = Now.Date;
            mDateTo = Now.Date;
            mTable = new STCALENDARDataTable();
            mTableAvailable = new STCALENDARDataTable();

            using (STCALENDARTableAdapter tableAdapter = TableAdapters.CalendarTableAdapter)
            {
                tableAdapter.FillBySeriesId(mTable, aSeriesId);
            }
        }

        /// <summary>
        /// Removes all calendar items from this object to only leave items of certin employees.
        /// </summary>
        /// <param name="aEmpIds">The employee id's.</param>
        public void FilterOnEmpId(int[] aEmpIds)
        {
            // Delete marks rows without removing them, so iterating Rows while deleting is
            // allowed. AcceptChanges then removes the marked rows.
            foreach (STCALENDARRow row in mTable.Rows)
            {
                bool lFound = false;
                foreach (int lId in aEmpIds)
                {
                    // Rows with no employee never match and are therefore always removed. An empty
                    // id array removes every row.
                    if (!row.Iscal_emp_idNull() && lId == row.cal_emp_id)
                    {
                        lFound = true;
                        break;
                    }
                }
                // A row already marked Deleted by an earlier filter is still in Rows until
                // AcceptChanges. Reading its columns here would throw.
                if (!lFound)
                    row.Delete();
            }
            // The deleted rows are physically removed from mTable, so they are lost here and are
            // never sent to the database as deletions.
            mTable.AcceptChanges();
        }

        /// <summary>
        /// Removes all calendar items from this object to only leave items in certin rooms.
        /// </summary>
        /// <param name="aRoomIds">The room id's.</param>
        public void FilterOnRoomId(int[] aRoomIds)
        {
            foreach (STCALENDARRow row in mTable.Rows)
            {
                bool lFound = false;
                foreach (int lId in aRoomIds)
                {
                    // An empty room id array removes every row.
                    if (lId == row.room_id)
                    {
                        lFound=true;
                        break;
                    }
                }
                if (!lFound)
                    row.Delete();
            }
            mTable.AcceptChanges();
        }

        /// <summary>
        /// Removes all private calendar items from this object.
        /// </summary>
        public void FilterOutPrivate()
        {
            foreach (STCALENDARRow row in mTable.Rows)
            {
                if (row._private)
                {
                    // A private item whose private_until has passed counts as public and is kept.
                    // Without an end date it stays private and is removed.
                    if (!row.Isprivate_untilNull() &&  row.private_until <= Now)
                        continue;
                    row.Delete();
                }
            }
            mTable.AcceptChanges();
        }


        /// <summary>
        /// Gets all calendar items in this collection
        /// </summary>
        /// <returns>All calendar items in this collection</returns>
        public List<CalendarItem> GetItems
        {
            get
            {
                // build sort sequence
                Dictionary<int, int> lSequenceByRoomId = new Dictionary<int, int>();
                // Rooms without an OrderSequenceNo sort after rooms that have one. If two rooms
                // share a sequence number, they are ordered by RoomId.
                foreach (Room lRoom in ConnectedUser.Rooms)
                    lSequenceByRoomId[lRoom.Id] = lRoom.OrderSequenceNo ?? int.MaxValue;

                // add
                List<CalendarItem> lItems = new List<CalendarItem>();
                // Sorting by start_date here only fixes the insertion order; the OrderBy below
                // determines the final order.
                foreach (STCALENDARRow row in mTable.Select("", "start_date"))
                {
                    var lItem = new CalendarItem(ConnectedUser, row);
                    lItems.Add(lItem);
                }

                // sort
                return lItems
                    .OrderBy(x => x.StartTime)
                    .ThenBy(x => x.RoomId == 0 ? int.MinValue : lSequenceByRoomId.TryGetValue(x.RoomId, out int lSeq) ? lSeq : int.MaxValue)
                    .ThenBy(x => x.RoomId)
                    .ToList();
            }
        }


        /// <summary>
        /// Gets the calendar group of the wrapped calendar items. 
        /// </summary>
        public CalendarGroup CalendarGroup
        {
            get
            {
                if (mCalendarGroup == null)
                {
                    // When the group id is not known, the cached groups are cleared, so reading
                    // CalendarGroups again reloads them before the lookup.
                    if (!ConnectedUser.CalendarGroups.Contains(mCalendarGroupId))
                        ConnectedUser.CalendarGroups = null;
                    mCalendarGroup = ConnectedUser.CalendarGroups.FindById(mCalendarGroupId);
                }
                return mCalendarGroup;
            }
        }
    }
}
