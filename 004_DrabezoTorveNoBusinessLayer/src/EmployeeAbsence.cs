/*
 * Wraps one absence row from the data layer's STEMPABSENCE table as a business entity. Every
 * property reads or writes that row directly, so edits stay in memory until Update saves the row
 * through the table adapter. Approve and Reject set the status, the decider and the decision time,
 * then call Update themselves. Covers checks a moment against the inclusive date range by calendar
 * day only. Overlaps also honours the half-day Part, building a time window for each day from
 * WindowStartOf and WindowEndOf. Delete goes through a connection and DLEmployeeAbsences rather
 * than the adapter.
 */
using System;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeAbsence : BaseEntity, IEntity
    {
        /// <summary>
        /// Hour that splits a day into its morning and afternoon halves; WindowStartOf and
        /// WindowEndOf both use it, so changing it moves both edges of the half-day windows.
        /// </summary>
        public const int HalfDayBoundaryHour = 13;

        public enum AbsenceTypeType
        {
            Sick = 1,
            Leave = 2,
        }

        public enum AbsenceSubType
        {
            None = 0,
            Vacation = 1,
            Recup = 2,
            Unpaid = 3,
        }

        public enum AbsencePartType
        {
            Full = 0,
            Morning = 1,
            Afternoon = 2,
        }

        public enum AbsenceStatusType
        {
            Pending = 0,
            Approved = 1,
            Rejected = 2,
        }

        public enum AbsenceRequestedViaType
        {
            Manager = 0,
            StaffApp = 1,
        }

        private readonly DLEmployee.STEMPABSENCERow mRow;

        public int Id { get { return mRow.absence_id; } }
        public int EmployeeId { get { return mRow.emp_id; } }
        public int ClubOwnerId { get { return mRow.owner_id; } }
        public DateTime FromDate { get { return mRow.from_date; } }
        public DateTime ToDate { get { return mRow.to_date; } }
        public int CreatedByEmpId { get { return mRow.created_by; } }
        public DateTime CreatedOn { get { return mRow.created_on; } }

        public EmployeeAbsence(ConnectedUser aConnectedUser, DLEmployee.STEMPABSENCERow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public override bool IsInUse()
        {
            return false;
        }

        public override string Description
        {
            get { return string.Format("{0:dd/MM/yyyy} - {1:dd/MM/yyyy}", FromDate, ToDate); }
            // The setter discards any assigned value; the description is always built from the two
            // dates.
            set { }
        }

        public AbsenceTypeType AbsenceType
        {
            get { return (AbsenceTypeType)mRow.absence_type; }
            set { mRow.absence_type = (int)value; }
        }

        public AbsenceSubType SubType
        {
            get { return (AbsenceSubType)mRow.absence_sub; }
            set { mRow.absence_sub = (int)value; }
        }

        public AbsencePartType Part
        {
            get { return (AbsencePartType)mRow.absence_part; }
            set { mRow.absence_part = (int)value; }
        }

        public AbsenceStatusType Status
        {
            get { return (AbsenceStatusType)mRow.absence_status; }
            set { mRow.absence_status = (int)value; }
        }

        public DateTime? RequestedOn
        {
            // Null in the column comes back as a null DateTime rather than throwing on the typed
            // accessor.
            get { return mRow.Isrequested_onNull() ? (DateTime?)null : mRow.requested_on; }
        }

        public AbsenceRequestedViaType RequestedVia
        {
            get { return (AbsenceRequestedViaType)mRow.requested_via; }
            set { mRow.requested_via = (int)value; }
        }

        public int? DecidedByEmpId
        {
            get { return mRow.Isdecided_byNull() ? (int?)null : mRow.decided_by; }
        }

        public DateTime? DecidedOn
        {
            get { return mRow.Isdecided_onNull() ? (DateTime?)null : mRow.decided_on; }
        }

        public void Approve(int aDecidedByEmpId)
        {
            // The row fields change before Update runs, so if saving throws, the in-memory row
            // still holds the new status, decider and time.
            mRow.absence_status = (int)AbsenceStatusType.Approved;
            mRow.decided_by = aDecidedByEmpId;
            mRow.decided_on = ConnectedUser.Now;
            Update();
        }

        public void Reject(int aDecidedByEmpId)
        {
            mRow.absence_status = (int)AbsenceStatusType.Rejected;
            mRow.decided_by = aDecidedByEmpId;
            mRow.decided_on = ConnectedUser.Now;
            Update();
        }

        public static TimeSpan WindowStartOf(AbsencePartType aPart)
        {
            // Afternoon windows start at 13:00; Full and Morning start at midnight.
            return aPart == AbsencePartType.Afternoon
                ? TimeSpan.FromHours(HalfDayBoundaryHour)
                : TimeSpan.Zero;
        }

        public static TimeSpan WindowEndOf(AbsencePartType aPart)
        {
            // Morning windows end at 13:00; Full and Afternoon end at 24:00, the next midnight.
            return aPart == AbsencePartType.Morning
                ? TimeSpan.FromHours(HalfDayBoundaryHour)
                : TimeSpan.FromHours(24);
        }

        public bool Covers(DateTime aMoment)
        {
            // Only dates are compared, so time of day and Part are ignored: a Morning absence
            // still covers 16:00 on its day.
            if (aMoment.Date < FromDate.Date)
                return false;
            return aMoment.Date <= ToDate.Date;
        }

        public bool Overlaps(DateTime aStart, DateTime aStop)
        {
            // A zero or negative span is widened to one minute, so a single instant still hits the
            // slot that contains it.
            if (aStop <= aStart)
                aStop = aStart.AddMinutes(1);
            // The scan starts at the later of the query's start date and the absence's first day.
            DateTime vFirst = aStart.Date > FromDate.Date ? aStart.Date : FromDate.Date;
            // Subtracting one tick makes a stop exactly at midnight end on the previous day, so
            // the next day is not scanned.
            DateTime vLast = aStop.AddTicks(-1).Date < ToDate.Date ? aStop.AddTicks(-1).Date : ToDate.Date;
            for (DateTime vDay = vFirst; vDay <= vLast; vDay = vDay.AddDays(1))
            {
                DateTime vSlotStart = vDay.Add(WindowStartOf(Part));
                DateTime vSlotStop = vDay.Add(WindowEndOf(Part));
                // Half-open overlap test. For a Morning absence the slot is 00:00–13:00: a query
                // of 12:30–14:00 gives 00:00 < 14:00 and 13:00 > 12:30, which is true. A query of
                // 13:00–15:00 fails, because 13:00 > 13:00 is false.
                if (vSlotStart < aStop && vSlotStop > aStart)
                    return true;
            }
            return false;
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (DLEmployeeTableAdapters.STEMPABSENCETableAdapter vAdapter = TableAdapters.EmployeeAbsenceTableAdapter)
            {
                // Only this row is sent to the adapter, so other pending rows in its table are not
                // saved here.
                vAdapter.Update(mRow);
            }
            return new ReturnModel();
        }

        public override bool Delete(string aEmployee = "")
        {
            // The delete runs by Id through the data layer. The in-memory row and any list holding
            // this entity are left unchanged, and the method returns true whatever happens.
            using (var vConnection = ConnectedUser.GetConnection())
            {
                DLEmployeeAbsences.DeleteAbsence(vConnection, Id);
            }
            return true;
        }
    }
}
