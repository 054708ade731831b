/*
 * Plain data carriers for bulk schedule work with no behaviour of their own. AddShiftsModel takes
 * one or more week-long day plans (DayPlanModel with DayPlanBlockModel time-of-day blocks) for an
 * employee, from a given Monday over a number of weeks, and AddShiftsResult returns the counts of
 * what was added, replaced or skipped. BulkEditModel names a date range, a day filter and an
 * action with optional new times and memo, and BulkEditResult returns the matching counters.
 * ShiftConflictDay pairs a date with the StaffShiftBlockModel blocks already on it.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer;

public class DayPlanBlockModel {
    public bool IsBreak { get; set; }
    public bool IsMemo { get; set; }
    /// <summary>
    /// Defaults to true, so a block is bookable unless the caller clears this.
    /// </summary>
    public bool Bookable { get; set; } = true;
    /// <summary>
    /// Start and End are times of day (TimeSpan), not dates; DatedPlanModel or the week fields give
    /// them a date.
    /// </summary>
    public TimeSpan Start { get; set; }
    public TimeSpan End { get; set; }
    public string Memo { get; set; }
}

public class DayPlanModel {
    public List<int> Days { get; set; } = new();
    public List<DayPlanBlockModel> Blocks { get; set; } = new();
}

public class DatedPlanModel {
    public DateTime Date { get; set; }
    public List<DayPlanBlockModel> Blocks { get; set; } = new();
}

public class AddShiftsModel {
    public int EmployeeId { get; set; }
    public int OwnerId { get; set; }
    public DateTime WeekMonday { get; set; }
    /// <summary>
    /// Defaults to one week when the caller does not set it.
    /// </summary>
    public int Weeks { get; set; } = 1;
    public List<DayPlanModel> DayPlans { get; set; } = new();
}

public class ShiftConflictDay {
    public DateTime Date { get; set; }
    public List<StaffShiftBlockModel> ExistingShifts { get; set; } = new();
}

public class AddShiftsResult {
    public int ShiftsAdded { get; set; }
    public int ConflictDaysSkipped { get; set; }
    public int ShiftsReplaced { get; set; }
    public int DoubleStaffedDays { get; set; }
    public int AbsenceDaysSkipped { get; set; }
    public int MemosAdded { get; set; }
}

public class BulkEditModel {
    public int EmployeeId { get; set; }
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }
    public List<int> Days { get; set; } = new();
    public BulkEditAction Action { get; set; }
    /// <summary>
    /// Nullable, so null can mean "leave unchanged" rather than midnight.
    /// </summary>
    public TimeSpan? NewStart { get; set; }
    public TimeSpan? NewEnd { get; set; }
    public string NewMemo { get; set; }
    public bool DryRun { get; set; }
}

public class BulkEditResult {
    public int Matched { get; set; }
    public int Changed { get; set; }
    public int Deleted { get; set; }
    public int AbsenceSkipped { get; set; }
    public int Exceptions { get; set; }
}
