/*
 * Plain data carriers for workout logging: a session with its executed sets, scheme adherence
 * figures, the outcome of logging a session, and history KPIs. They hold no logic. The defaults
 * describe an in-progress session with no sets, and empty lists of new records and maxes.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // One executed set inside a session.
    public class WorkoutSessionSet
    {
        public int ExerciseSequenceNo { get; set; }
        public int? ExerciseId { get; set; }
        public string ExerciseDescription { get; set; } = "";
        public int SetNo { get; set; }
        public int? Superset { get; set; }
        public string PlannedType { get; set; } = "N";
        /// <summary>
        /// Kept as text, unlike the numeric ActualNumber.
        /// </summary>
        public string PlannedNumber { get; set; }
        public decimal? PlannedWeight { get; set; }
        public int? PlannedRestSec { get; set; }
        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public int PlannedRepeat { get; set; } = 1;
        public decimal? ActualNumber { get; set; }       // reps or seconds as executed
        public decimal? ActualWeight { get; set; }
        public bool Done { get; set; }
        public bool PerSide { get; set; }               // see WorkoutPerSide
        public string RepUnit { get; set; } = "reps";
        public string WeightUnit { get; set; } = "kg";
    }

    /// <summary>
    /// A new instance starts with Status "IN_PROGRESS"; EndedOn, DurationSec and Rpe stay null
    /// until they are assigned.
    /// </summary>
    public class WorkoutSession
    {
        public int SessionId { get; set; }
        public int MemberId { get; set; }
        public int? MemberSchemeId { get; set; }
        public int ProgramSequenceNo { get; set; }
        public string DayDescription { get; set; }
        public string SchemeDescription { get; set; } = "";
        public DateTime StartedOn { get; set; }
        public DateTime? EndedOn { get; set; }
        public int? DurationSec { get; set; }
        public int? Rpe { get; set; }
        public string Status { get; set; } = "IN_PROGRESS";
        public string Note { get; set; }
        /// <summary>
        /// These totals are stored values; nothing here recomputes them from Sets.
        /// </summary>
        public int SetsDone { get; set; }
        public int SetsPlanned { get; set; }
        public int TotalReps { get; set; }
        public decimal TotalVolume { get; set; }
        public int ExercisesPlanned { get; set; }        // planned exercises only
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<WorkoutSessionSet> Sets { get; set; } = new List<WorkoutSessionSet>();
    }

    // Per-week completion and last logged date of a scheme.
    public class SchemeAdherence
    {
        public int WeekDone { get; set; }
        public int CalendarWeekDone { get; set; }
        public DateTime? LastLoggedOn { get; set; }      // null = never logged
        /// <summary>
        /// WeekIndex and WeekStart are plain values; nothing here derives one from the other.
        /// </summary>
        public DateTime WeekStart { get; set; }
        public int WeekIndex { get; set; }
        public bool HasStarted { get; set; }
    }

    // What came out of one persisted session log.
    public class LogSessionResult
    {
        /// <summary>
        /// The persisted session whose logging produced the records and maxes below.
        /// </summary>
        public WorkoutSession Session { get; set; }
        /// <summary>
        /// Starts empty. WorkoutCommunity.PostRecords also treats null as empty and skips maxes for
        /// exercises already listed here.
        /// </summary>
        public List<MemberRecord> NewRecords { get; set; } = new List<MemberRecord>();
        public List<MemberMax> NewMaxes { get; set; } = new List<MemberMax>();
    }

    // Dashboard KPIs for a period.
    public class HistoryKpis
    {
        public int SessionsCount { get; set; }
        /// <summary>
        /// Nullable, while the done and planned counts beside it always hold a number.
        /// </summary>
        public int? AdherencePct { get; set; }
        public int AdherenceDone { get; set; }
        public int AdherencePlanned { get; set; }
        /// <summary>
        /// Total volume in kg, whatever unit the individual sets use.
        /// </summary>
        public decimal VolumeKg { get; set; }
        public int StreakWeeks { get; set; }
    }
}
