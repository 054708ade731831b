using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// What the staff have to do in a period: their tasks, leads, appointments and classes, with
    /// their planned shifts and absences beside them (TaskOverviewFactory).
    /// </summary>
    public class TaskOverviewData
    {
        public List<TaskOverviewItem> Items { get; set; } = new List<TaskOverviewItem>();
        public List<TaskScheduleBand> Schedules { get; set; } = new List<TaskScheduleBand>();
        public List<TaskAbsenceBand> Absences { get; set; } = new List<TaskAbsenceBand>();
    }

    /// <summary>
    /// One thing to do: a general task, a lead step, a sales appointment or a class.
    /// </summary>
    public class TaskOverviewItem
    {
        public TaskOverviewType Type { get; set; }
        public int Id { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Meta { get; set; } = string.Empty;
        public int EmployeeId { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public int? MemberId { get; set; }
        public string MemberName { get; set; } = string.Empty;
        public bool Done { get; set; }
        public DateTime? DoneOn { get; set; }
        public string DoneByName { get; set; } = string.Empty;
        public bool NeedsCover { get; set; }
        public int? CoveringForEmpId { get; set; }
        public int? RecurringId { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
        public int SaleId { get; set; }
        public int SaleCalendarId { get; set; }
        /// <summary>
        /// The employees who may give the class; null when anyone may.
        /// </summary>
        public List<int> AllowedEmployeeIds { get; set; }
        public string SetId { get; set; } = string.Empty;
        public bool IsAppointment { get; set; }
        public int RoomId { get; set; }
        public string Room { get; set; } = string.Empty;
    }

    /// <summary>
    /// A planned shift of an employee.
    /// </summary>
    public class TaskScheduleBand
    {
        public int EmployeeId { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    /// <summary>
    /// An absence of an employee; Kind, Sub, Part and Status hold the EmployeeAbsence enums as numbers.
    /// </summary>
    public class TaskAbsenceBand
    {
        public int AbsenceId { get; set; }
        public int EmployeeId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int Kind { get; set; }
        public int Sub { get; set; }
        public int Part { get; set; }
        public int Status { get; set; }
    }

    /// <summary>
    /// What to do with one item hit by an absence: Type is a TaskOverviewType, NewEmployeeId the
    /// colleague who takes it over (0: none, the item then needs cover).
    /// </summary>
    public class AbsenceApplyItem
    {
        public int Type { get; set; }
        public int Id { get; set; }
        public int NewEmployeeId { get; set; }
    }

    /// <summary>
    /// An absence to register with the choices for the items it hits.
    /// </summary>
    public class AbsenceApplyModel
    {
        public int EmployeeId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public EmployeeAbsence.AbsenceTypeType Kind { get; set; }
        public EmployeeAbsence.AbsenceSubType SubType { get; set; }
        public EmployeeAbsence.AbsencePartType Part { get; set; }
        public List<AbsenceApplyItem> Items { get; set; } = new List<AbsenceApplyItem>();
    }

    /// <summary>
    /// The outcome of applying an absence; UndoItems restore the former assignees.
    /// </summary>
    public class AbsenceApplyResult
    {
        public int AbsenceId { get; set; }
        public int Reassigned { get; set; }
        public int NeedsCover { get; set; }
        public List<AbsenceApplyItem> UndoItems { get; set; } = new List<AbsenceApplyItem>();
        public List<int> ReplacementClassIds { get; set; } = new List<int>();
    }
}
