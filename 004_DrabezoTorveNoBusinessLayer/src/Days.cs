/*
 * Keeps the list of closed-day entries in memory, reading and replacing it under the shared Lock.
 * Holiday queries treat OwnerId 0 as applying to every club and otherwise match the given club id.
 * Edits stay in memory: AddNew appends entries, and Delete removes them and queues the ids of
 * stored rows. Update then deletes the queued rows, writes every remaining entry and reloads the
 * list through Refresh, which also drops any deletions still pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.API.Models.General;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    #region Class definition
    public class Days: BaseEnumerable<Day>
    {
        #region Private Members

        protected override string TitleKey => "lblholidays";
        protected override string SubtitleKey => "msgHolidaysDescription";
        /// <summary>
        /// Ids of stored rows removed from Items and not yet deleted in the database; entries that
        /// were never saved are not queued.
        /// </summary>
        private readonly List<int> _deletedIds = new(); 
		/// <summary>
		/// Set by every successful Delete, including deletions of unsaved entries, so IsChanged
		/// reports a removal even when nothing is queued.
		/// </summary>
		private bool _hasDeletes;
        #endregion


        #region Initialisation and clean-up

        public Days(ConnectedUser aConnectedUser) :base(aConnectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// Wraps an already loaded table without reading the database.
        /// </summary>
        public Days(ConnectedUser aConnectedUser,STDAYDataTable data) : base(aConnectedUser)
        {
            lock (Lock)
            {
                Items = data.Cast<STDAYRow>().Select(row => new Day(aConnectedUser, row)).ToList();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Passes the full current moment, so an entry with hours counts only during those hours.
        /// </summary>
        public bool IsHolidayToday(int aClubId) => IsHolidayAt(ConnectedUser.Now, aClubId);

        public bool IsHolidayAt(DateTime aMoment, int aClubId)
        {
            lock (Lock)
            {
                return Items.Any(day => day.DayType == ClubClosedType.Holiday
                                        && (day.OwnerId == 0 || day.OwnerId == aClubId)
                                        && day.IsActiveAt(aMoment));
            }
        }

        /// <summary>
        /// True when at least one holiday entry belongs to a specific club (OwnerId != 0).
        /// </summary>
        public bool HasClubHolidays
        {
            get
            {
                lock (Lock)
                {
                    return Items.Any(day => day.DayType == ClubClosedType.Holiday && day.OwnerId != 0);
                }
            }
        }

        /// <summary>
        /// True when aDate falls on or within a holiday entry belonging to this club (or club 0/all).
        /// </summary>
        public bool IsHolidayOn(DateTime aDate, int aClubId)
        {
            lock (Lock)
            {
                // Only dates are checked here; an entry's hours are ignored, unlike in
                // IsHolidayAt.
                return Items.Any(day => day.DayType == ClubClosedType.Holiday
                                        && (day.OwnerId == 0 || day.OwnerId == aClubId)
                                        && day.IsActiveOn(aDate));
            }
        }

        public List<ClosingPeriodResult> GetClosingPeriods()
        {
            lock (Lock)
            {
                // Returns holiday entries of every owner as stored; yearly entries are not
                // expanded into separate years.
                return Items.Where(day => day.DayType == ClubClosedType.Holiday
                                          && day.ValidFrom != null).Select
                (day => new ClosingPeriodResult
                {
                    Id = day.Id,
                    OwnerId = day.OwnerId,
                    From = day.ValidFrom,
                    Until = day.ValidUntil,
                    StartTime = day.StartTime,
                    EndTime = day.EndTime,
                    IsYearly = day.IsYearly
                })
                .ToList();
            }
        }

        /// <summary>	
        /// Return closing periods per clubid
        /// Recurring (yearly) entries are expanded into per-year periods covering year(From) - 1 through year(Until).
        /// </summary>
        public List<ClubClosedPeriod> GetClosedPeriods(int aClubId, DateTime aFrom, DateTime aUntil)
        {
            List<ClubClosedPeriod> aPeriods = new();
            DateTime aWindowStart = aFrom.Date;
            DateTime aWindowEnd = aUntil.Date;

            List<Day> aHolidays;
            // Copies the matching entries under the lock so the expansion below runs on a stable
            // list without holding the lock.
            lock (Lock)
            {
                aHolidays = Items.Where(day => day.DayType == ClubClosedType.Holiday && (day.OwnerId == 0 || day.OwnerId == aClubId)).ToList();
            }

            foreach (Day aHoliday in aHolidays)
            {
                if (aHoliday.ValidFrom == null) continue;

                if (!aHoliday.IsYearly)
                {
                    DateTime aStart = aHoliday.ValidFrom.Value.Date;
                    // A one-off holiday without an end date runs until DateTime.MaxValue, so it
                    // overlaps every window after its start.
                    DateTime aEnd = aHoliday.ValidUntil?.Date ?? DateTime.MaxValue.Date;
                    AddPeriod(aPeriods, aHoliday, aStart, aEnd, aWindowStart, aWindowEnd);
                    continue;
                }

                // Starting one year before the window catches a yearly period that begins in
                // December of the earlier year and runs into January inside the window.
                for (int aYear = aWindowStart.Year - 1; aYear <= aWindowEnd.Year; aYear++)
                {
                    // Skips a year in which the start day does not exist, such as 29 February in a
                    // non-leap year.
                    DateTime? aStartDate = SafeDate(aYear, aHoliday.ValidFrom.Value);
                    if (aStartDate == null) continue;

                    DateTime aEndDate;
                    if (aHoliday.ValidUntil == null)
                    {
                        aEndDate = aStartDate.Value;
                    }
                    else
                    {
                        DateTime? aRawEnd = SafeDate(aYear, aHoliday.ValidUntil.Value);
                        if (aRawEnd == null) continue;
                        aEndDate = aRawEnd.Value;
                        // With a start on 20 December and an end on 5 January, the raw end of the
                        // same year lies before the start, so it is moved one year on.
                        if (aEndDate < aStartDate.Value) aEndDate = aEndDate.AddYears(1); // period wraps into next year, e.g. Dec -> Jan
                    }

                    AddPeriod(aPeriods, aHoliday, aStartDate.Value, aEndDate, aWindowStart, aWindowEnd);
                }
            }

            // Results are sorted by start and then end, which interleaves one-off and yearly
            // periods.
            return aPeriods.OrderBy(p => p.From).ThenBy(p => p.Until).ToList();
        }

        /// <summary>
        /// Discards a period lying wholly outside the window, with both ends counted as touching.
        /// From is clamped to the window start, while Until keeps the period's own end.
        /// </summary>
        private static void AddPeriod(List<ClubClosedPeriod> aPeriods, Day aDay, DateTime aStart, DateTime aEnd, DateTime aFrom, DateTime aUntil)
        {
            if (aEnd < aFrom || aStart > aUntil) return;

            aPeriods.Add(new ClubClosedPeriod
            {
                From = aStart < aFrom ? aFrom : aStart,
                Until = aEnd,
                StartTime = aDay.StartTime,
                EndTime = aDay.EndTime,
            });
        }

        private static DateTime? SafeDate(int aYear, DateTime aDate)
        {
            if (aDate.Day > DateTime.DaysInMonth(aYear, aDate.Month)) return null; // e.g. Feb 29 on non-leap year
            return new DateTime(aYear, aDate.Month, aDate.Day);
        }

        /// <summary>
        /// Builds the new list before taking the lock and swaps it in together with clearing the
        /// pending deletions.
        /// </summary>
        public void Refresh()
        {
            using (STDAYDataTable aData = new())
            {
                using (STDAYTableAdapter aAdapter = TableAdapters.DayTableAdapter)
                {
                    aAdapter.Fill(aData);
                    List<Day> aItems = aData.Cast<STDAYRow>().Select(r => new Day(ConnectedUser, r)).ToList();
                    lock (Lock)
                    {
                        _hasDeletes = false;
                        _deletedIds.Clear();
                        Items = aItems;
                    }
                }
            }
        }

        public Day AddNew()
        {
            lock (Lock)
            {
                // The provisional Id is one above the current highest, so Delete can find the
                // entry before it is saved; Insert replaces it with the database id.
                int aMaxId = Items.Count > 0 ? Items.Max(i => i.Id) : 0;
                // Setting properties through the initializer also sets IsChanged on the new entry.
                var aDay = new Day(ConnectedUser)
                {
                    IsNew = true,
                    OwnerId = 0,
                    DayType = ClubClosedType.Holiday,
                    ValidFrom = DateTime.Now,
                    ValidUntil = DateTime.Now,
                    CreatedBy = "",
                    CreatedOn = DateTime.Now,
                    Id = aMaxId + 1
                };
                Items.Add(aDay);
                return aDay;
            }
        }

        public bool Delete(int id)
        {
            lock (Lock)
            {
                var aDay = Items.FirstOrDefault(i => i.Id == id);
                if (aDay == null)
                    return false;
                Items.Remove(aDay);
                // Unsaved entries only leave the list; stored ones are queued for deletion at the
                // next Update.
                if (!aDay.IsNew)
                    _deletedIds.Add(id);
                _hasDeletes = true;
            }

            return true;
        }

        public void Update()
        {
            lock (Lock)
            {
                using (STDAYTableAdapter aTable = TableAdapters.DayTableAdapter)
                {
                    // Deletions run before the writes, all on the same adapter.
                    foreach (int deletedId in _deletedIds)
                    {
                        aTable.Delete(deletedId);
                    }
                    _deletedIds.Clear();
                    _hasDeletes = false;

                    foreach (Day day in Items)
                    {
                        day.Update();
                    }
                }
            }

            // Called after the lock is released, since Refresh takes the lock itself; the reload
            // brings in database ids for inserted entries.
            Refresh();
        }
        public bool IsChanged
        {
            get
            {
                lock (Lock)
                {
                    return _hasDeletes || Items.Any(d => d.IsChanged || d.IsNew);
                }
            }
        }
        #endregion
    }
    #endregion
}
