using System;
using System.Collections.Generic;
namespace Drabezo.TorveNo.BusinessLayer
{
    #region Member portal workout models -----------------------------------
    /// <summary>
    ///  One logged training session, as listed in the member's "Workout
    ///  history".
    /// </summary>
    public class MemberWorkoutSession
    {
        public int SessionId { get; set; }
        public int MemberSchemeId { get; set; }
        public string Workout { get; set; } = string.Empty;
        public string Day { get; set; } = string.Empty;
        public DateTime StartedOn { get; set; }
        /// <summary>
        /// Session length in seconds.
        /// </summary>
        public int DurationSec { get; set; }
        /// <summary>
        /// Null when no exertion rating was given.
        /// </summary>
        public int? Rpe { get; set; }
        public int SetsDone { get; set; }
        public int SetsPlanned { get; set; }
        public int TotalReps { get; set; }
        /// <summary>
        /// Decimal so fractional weights add up without rounding.
        /// </summary>
        public decimal TotalVolume { get; set; }
        public int Exercises { get; set; }
        public string Note { get; set; } = string.Empty;
    }

    /// <summary>
    ///  One performed set of a session, with the plan context (unit labels
    ///  and the ordering exercise) for display.
    /// </summary>
    public class MemberWorkoutSet
    {
        public int SessionId { get; set; }
        public string Exercise { get; set; } = string.Empty;
        public int ExerciseSequenceNo { get; set; }
        public int SetNo { get; set; }
        /// <summary>
        /// Kept as text, read together with RepUnit.
        /// </summary>
        public string Number { get; set; } = string.Empty;
        public string RepUnit { get; set; } = string.Empty;
        /// <summary>
        /// Null for sets done without a weight.
        /// </summary>
        public decimal? Weight { get; set; }
        public string WeightUnit { get; set; } = string.Empty;
        public bool Done { get; set; }
    }

    /// <summary>
    ///  One personal record, for the "Personal records" list.
    /// </summary>
    public class MemberPersonalRecord
    {
        public int ExerciseId { get; set; }
        public string Exercise { get; set; } = string.Empty;
        public string Metric { get; set; } = string.Empty;
        public decimal Value { get; set; }
        /// <summary>
        /// Null when this is the first record for the metric.
        /// </summary>
        public decimal? Previous { get; set; }
        public DateTime AchievedOn { get; set; }
    }

    /// <summary>
    ///  Workout adherence roll-up: how many logged sessions there are for the
    ///  member and when the last one happened.
    /// </summary>
    public class MemberWorkoutAdherence
    {
        public int Sessions { get; set; }
        /// <summary>
        /// Null when the member has no logged sessions.
        /// </summary>
        public DateTime? Last { get; set; }
    }

    /// <summary>
    ///  Current member health state. An all-empty snapshot with null
    ///  AnsweredOn counts as empty.
    /// </summary>
    public class MemberHealth
    {
        public string Injuries { get; set; } = string.Empty;
        public string ContraIndications { get; set; } = string.Empty;
        public string Medication { get; set; } = string.Empty;
        public string Goals { get; set; } = string.Empty;
        public List<string> AvoidMovements { get; set; } = new List<string>();
        /// <summary>
        /// Count of "yes" answers; the full answers are kept in ParqJson.
        /// </summary>
        public int ParqYes { get; set; }
        public string ParqJson { get; set; } = string.Empty;
        public string Source { get; set; } = string.Empty;
        public string ChangedBy { get; set; } = string.Empty;
        public DateTime? ChangedOn { get; set; }
        public int? SubmissionId { get; set; }
        public DateTime? AnsweredOn { get; set; }
        /// <summary>
        /// Counts only the four text fields and AnsweredOn, so a snapshot holding just
        /// avoid-movements or a PAR-Q count still counts as empty. For example, Goals "run 5k"
        /// makes it non-empty, but an AnsweredOn date with all four texts blank does as well.
        /// </summary>
        public bool IsEmpty => Injuries.Length + ContraIndications.Length + Medication.Length + Goals.Length == 0
                               && !AnsweredOn.HasValue;
    }

    /// <summary>
    ///  One row of the health-change timeline.
    /// </summary>
    public class MemberHealthVersion
    {
        public int Id { get; set; }
        public string Injuries { get; set; } = string.Empty;
        public string ContraIndications { get; set; } = string.Empty;
        public string Medication { get; set; } = string.Empty;
        public string Goals { get; set; } = string.Empty;
        public List<string> AvoidMovements { get; set; } = new List<string>();
        public int ParqYes { get; set; }
        public string ParqJson { get; set; } = string.Empty;
        public string Source { get; set; } = string.Empty;
        public string ChangedBy { get; set; } = string.Empty;
        /// <summary>
        /// Unlike MemberHealth, a timeline row always carries a change date.
        /// </summary>
        public DateTime ChangedOn { get; set; }
        public int? SubmissionId { get; set; }
    }
    #endregion Member portal workout models
}
