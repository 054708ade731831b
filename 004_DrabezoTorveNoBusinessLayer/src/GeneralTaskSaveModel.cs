/*
 * Carries the values for saving a general task: title, body, employee, optional start, end and
 * member, recurrence settings, a due-date flag, the creator and the task type. The task type
 * defaults to Normal.
 */
using System;
using Drabezo.TorveNo.DataLayer;

#nullable enable
 

namespace Drabezo.TorveNo.BusinessLayer


{
  public class GeneralTaskSaveModel
  {
    public int Id { get; set; }
    public string? Title { get; set; } = null;
    public string? Body { get; set; } = null;
    public int EmployeeId { get; set; }
    public DateTime? Start { get; set; } = null;
    public DateTime? End { get; set; } = null;
    public int? MemberId { get; set; } = null;
    public int Recurrence { get; set; }
    public int RecurrenceWeeks { get; set; } = 0;
    public TimeUnit RecurrenceUnit { get; set; }
    public DateTime? RecurrenceUntil { get; set; } = null;
    public bool WriteDueDate { get; set; } = false;
    public int CreatedId { get; set; }
    /// <summary>
    /// Defaults to 1 while RecurrenceWeeks defaults to 0, so an unset object has an interval of one
    /// and no week count.
    /// </summary>
    public int RecurrenceEvery { get; set; } = 1;
    public EmployeeTask.TaskTypeType TaskType { get; set; } = EmployeeTask.TaskTypeType.Normal;
  }
}
