/*
 * Carries the fields of a posted task form into EmployeeTasks.AddTask,
 * EmployeeTasks.AddForEmployees and EmployeeTask.ApplyEdit.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeTaskPostModel
    {
        public int EmpId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? DueDate { get; set; }
        public string Subject { get; set; }
        public string Task { get; set; }
        public EmployeeTask.TaskTypeType TaskType { get; set; }
        public EmployeeTask.TaskStatusType TaskStatus { get; set; }
        public int RecurringTimeUnit { get; set; }
        public int RecurringTimeQuantity { get; set; }
        public DateTime? RecurringEndDate { get; set; }
        public DateTime? RecurringLastDate { get; set; }
        public int? OwnerId { get; set; }
        /// <summary>
        /// Chooses the recurring path in AddTask and AddForEmployees, and in ApplyEdit only for a
        /// task that is already Recurring.
        /// </summary>
        public bool HasRecurringTask { get; set; }
    }
}
