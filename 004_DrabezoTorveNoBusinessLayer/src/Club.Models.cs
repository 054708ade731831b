/*
 * Declares an empty part of the Club class, which derives from BaseImageEntity and implements
 * IImageEntity and IEntity, plus several plain carrier classes made only of auto-properties with
 * no behaviour. Each carrier just holds values that other code fills and reads, so nothing here
 * computes, validates or links the fields.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Club : BaseImageEntity, IImageEntity, IEntity
    {
    }

    public class BackupFile
    {
        public string aFilename { get; set; }
        public byte[] aFile { get; set; }
        /// <summary>
        /// Defaults to an empty string, so a BackupFile whose folder is never set reads as ""
        /// rather than null; the other three properties start as null.
        /// </summary>
        public string aFolder { get; set; } = string.Empty;
        public string aSender { get; set; }
    }

    public class PendingTaskItem
    {
        public string TaskType { get; set; }
        public string Subject { get; set; }
        public string Details { get; set; }
        /// <summary>
        /// Due, AssignedToEmpId and AssignedOn are nullable, so an item with no due date or no
        /// assignee keeps null rather than a default date or zero.
        /// </summary>
        public DateTime? Due { get; set; }
        public int? AssignedToEmpId { get; set; }
        public DateTime? AssignedOn { get; set; }
        public string Source { get; set; }
        public string TargetType { get; set; }
        /// <summary>
        /// TargetId is not nullable and starts at 0 when unset.
        /// </summary>
        public int TargetId { get; set; }
        public string TargetTab { get; set; }
        public string Priority { get; set; }
        public int DaysOverdue { get; set; }
        public double? OverdueHours { get; set; }
    }

    public class TrendMetricResult
    {
        public string Metric { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// The value properties from here to Significance are nullable, so a missing value stays
        /// null instead of reading as zero.
        /// </summary>
        public double? CurrentValue { get; set; }
        public double? PreviousValue { get; set; }
        public double? ChangeAbsolute { get; set; }
        public double? ChangePercent { get; set; }
        public string Direction { get; set; }
        public double? Significance { get; set; }
        public bool Surfaced { get; set; }
        public string Note { get; set; }
    }

    public class ClassFillRateSlot
    {
        public string ClassType { get; set; }
        public string Weekday { get; set; }
        public string StartTime { get; set; }
        public int Capacity { get; set; }
        public int OccurrencesInWindow { get; set; }
        public decimal AvgAttendance { get; set; }
        public decimal FillRatePercent { get; set; }
        /// <summary>
        /// Unlike the other counts in this class, WaitlistActivations is nullable, so it can be
        /// left null.
        /// </summary>
        public int? WaitlistActivations { get; set; }
        public string DefaultCoach { get; set; }
        public string Status { get; set; }
    }

    public class ClassTypeAttendance
    {
        public string ClassType { get; set; }
        public int Attendees { get; set; }
        public int OccurrencesInWindow { get; set; }
    }

    public class TotalRevenueRow
    {
        public string Month { get; set; }
        public string Stream { get; set; }
        public decimal Revenue { get; set; }
        public int Transactions { get; set; }
    }
}
