/*
 * Plain data model of a workout: a workout holds days, each day holds exercises and a dictionary
 * of superset settings, and each exercise holds sets. Exercises sharing a SupersetKey form one
 * superset, whose rounds and rest are found in the day's Supersets dictionary under that key.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
    public sealed class WorkoutSetDomain
    {
        public string Id { get; set; } = "";
        public int Order { get; set; }
        public SetType Type { get; set; }
        public int? Reps { get; set; }
        /// <summary>
        /// Defaults are the reps and kg codes used in UnitRules.
        /// </summary>
        public string RepUnit { get; set; } = "reps";
        public decimal? Weight { get; set; }
        public string WeightUnit { get; set; } = "kg";
        public bool PerSide { get; set; }
        public int Repeat { get; set; } = 1;
        public int RestSec { get; set; }
    }

    public sealed class WorkoutExerciseDomain
    {
        public string Id { get; set; } = "";
        public int Order { get; set; }
        public string ExerciseId { get; set; } = "";
        /// <summary>
        /// Null means the exercise belongs to no superset.
        /// </summary>
        public string SupersetKey { get; set; }
        public string Note { get; set; } = "";
        public List<WorkoutSetDomain> Sets { get; set; } = new List<WorkoutSetDomain>();
    }

    public sealed class SupersetMetaDomain
    {
        /// <summary>
        /// These defaults match what LinkWithNext gives a new group: one round, 90 seconds rest.
        /// </summary>
        public int Rounds { get; set; } = 1;
        public int RestSec { get; set; } = 90;
    }

    public sealed class DayDomain
    {
        public string Id { get; set; } = "";
        public int Order { get; set; }
        public string Name { get; set; } = "";
        public List<WorkoutExerciseDomain> Exercises { get; set; } = new List<WorkoutExerciseDomain>();
        /// <summary>
        /// Keyed by SupersetKey; the Supersets helpers add and remove its entries.
        /// </summary>
        public Dictionary<string, SupersetMetaDomain> Supersets { get; set; } = new Dictionary<string, SupersetMetaDomain>();
    }

    public sealed class WorkoutDomain
    {
        public string Id { get; set; } = "";
        public string Name { get; set; } = "";
        public List<DayDomain> Days { get; set; } = new List<DayDomain>();
    }
}
