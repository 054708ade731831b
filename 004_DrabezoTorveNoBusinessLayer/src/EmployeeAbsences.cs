/*
 * Keeps the absences returned for a date range in a data table and mirrors each row as an
 * EmployeeAbsence that shares that row. Reads and rebuilds of Items happen under Lock. Refresh
 * replaces both the table and the items. Add appends a row to the table, saves it and adds an
 * item. DeleteAbsence deletes through the data layer and then reloads. GetForEmployee is a
 * separate static path: it loads one employee's rows and filters them by date in memory, without
 * touching any instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeAbsences : BaseEnumerable<EmployeeAbsence>
    {
        /// <summary>
        /// Add creates its rows from this table, so it must already be loaded; the constructor
        /// ensures that by calling Refresh.
        /// </summary>
        private DLEmployee.STEMPABSENCEDataTable _data;
        private readonly DateTime _from;
        private readonly DateTime _to;

        public EmployeeAbsences(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo) : base(aConnectedUser)
        {
            // The bounds are cut to dates, so any time of day passed in has no effect on the
            // query.
            _from = aFrom.Date;
            _to = aTo.Date;
            Refresh();
        }

        public void Refresh()
        {
            _data = new DLEmployee.STEMPABSENCEDataTable();
            using (DLEmployeeTableAdapters.STEMPABSENCETableAdapter vAdapter = TableAdapters.EmployeeAbsenceTableAdapter)
            {
                // The table is filled before the lock is taken, so readers see the old Items until
                // the rebuild below swaps them.
                vAdapter.FillByDates(_data, _to, _from);
                lock (Lock)
                {
                    Items.Clear();
                    foreach (DLEmployee.STEMPABSENCERow vRow in _data.Rows)
                    {
                        // Rows marked deleted stay in the table until accepted, so they are
                        // skipped rather than shown.
                        if (vRow.RowState == DataRowState.Deleted)
                            continue;
                        Items.Add(new EmployeeAbsence(ConnectedUser, vRow));
                    }
                }
            }
        }

        public static List<EmployeeAbsence> GetForEmployee(ConnectedUser aConnectedUser, int aEmpId, DateTime aFrom, DateTime aTo)
        {
            var vData = new DLEmployee.STEMPABSENCEDataTable();
            using (DLEmployeeTableAdapters.STEMPABSENCETableAdapter vAdapter = aConnectedUser.TableAdapters.EmployeeAbsenceTableAdapter)
            {
                vAdapter.FillByEmp(vData, aEmpId);
            }
            var vResult = new List<EmployeeAbsence>();
            foreach (DLEmployee.STEMPABSENCERow vRow in vData.Rows)
            {
                // Keeps rows whose inclusive range touches the inclusive query range. A row from
                // day 3 to day 5 is kept for a query of days 5–10, but dropped for days 6–10,
                // because 5 < 6.
                if (vRow.from_date.Date > aTo.Date || vRow.to_date.Date < aFrom.Date)
                    continue;
                vResult.Add(new EmployeeAbsence(aConnectedUser, vRow));
            }
            return vResult;
        }

        public EmployeeAbsence FindById(int aId)
        {
            lock (Lock)
            {
                // Returns null when no loaded absence has that id.
                return Items.FirstOrDefault(x => x.Id == aId);
            }
        }

        public bool IsAbsentOn(int aEmpId, DateTime aMoment)
        {
            lock (Lock)
            {
                // This is a whole-day check that ignores Part; IsAbsentDuring is the
                // half-day-aware variant.
                return Items.Any(x => x.EmployeeId == aEmpId && x.Covers(aMoment));
            }
        }

        public bool IsAbsentDuring(int aEmpId, DateTime aStart, DateTime aStop)
        {
            lock (Lock)
            {
                return Items.Any(x => x.EmployeeId == aEmpId && x.Overlaps(aStart, aStop));
            }
        }

        public int Add(int aEmpId, int aOwnerId, DateTime aFrom, DateTime aTo,
                       EmployeeAbsence.AbsenceTypeType aType, int aCreatedByEmpId,
                       EmployeeAbsence.AbsenceSubType aSubType = EmployeeAbsence.AbsenceSubType.None,
                       EmployeeAbsence.AbsencePartType aPart = EmployeeAbsence.AbsencePartType.Full,
                       EmployeeAbsence.AbsenceStatusType aStatus = EmployeeAbsence.AbsenceStatusType.Approved,
                       EmployeeAbsence.AbsenceRequestedViaType aVia = EmployeeAbsence.AbsenceRequestedViaType.Manager)
        {
            DLEmployee.STEMPABSENCERow vRow = _data.NewSTEMPABSENCERow();
            vRow.emp_id = aEmpId;
            vRow.owner_id = aOwnerId;
            vRow.from_date = aFrom.Date;
            vRow.to_date = aTo.Date;
            vRow.absence_type = (int)aType;
            vRow.created_by = aCreatedByEmpId;
            vRow.created_on = ConnectedUser.Now;
            // A subtype is stored only for Leave; a Sick absence always gets None, whatever is
            // passed.
            vRow.absence_sub = aType == EmployeeAbsence.AbsenceTypeType.Leave ? (int)aSubType : (int)EmployeeAbsence.AbsenceSubType.None;
            // Part is kept only when the absence starts and ends on the same day. A
            // Monday-to-Tuesday Morning request is stored as Full.
            vRow.absence_part = aFrom.Date == aTo.Date ? (int)aPart : (int)EmployeeAbsence.AbsencePartType.Full;
            vRow.absence_status = (int)aStatus;
            vRow.requested_via = (int)aVia;
            // Only pending requests get requested_on; for any other status it stays null, and
            // RequestedOn returns null.
            if (aStatus == EmployeeAbsence.AbsenceStatusType.Pending)
                vRow.requested_on = ConnectedUser.Now;
            _data.AddSTEMPABSENCERow(vRow);
            using (DLEmployeeTableAdapters.STEMPABSENCETableAdapter vAdapter = TableAdapters.EmployeeAbsenceTableAdapter)
            {
                vAdapter.Update(vRow);
                lock (Lock)
                {
                    // The new item joins Items without being checked against _from and _to.
                    Items.Add(new EmployeeAbsence(ConnectedUser, vRow));
                }
                // The id is read from the row after the adapter update, so it is whatever value
                // the update left in absence_id.
                return vRow.absence_id;
            }
        }

        public void DeleteAbsence(int aId)
        {
            using (var vConnection = ConnectedUser.GetConnection())
            {
                DLEmployeeAbsences.DeleteAbsence(vConnection, aId);
            }
            // The delete bypasses _data, so a reload is what removes the absence from Items.
            Refresh();
        }
    }
}
