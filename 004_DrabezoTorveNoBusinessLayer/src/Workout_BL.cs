using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One set of an exercise in the workout builder's editing model.
    /// </summary>
    public class WorkoutSetRow
    {
        /// <summary>
        /// Every set starts as type "N" with Repeat 1, so a freshly added row counts as one set
        /// rather than none.
        /// </summary>
        public string Type { get; set; } = "N";
        public decimal? Weight { get; set; }
        public int Repeat { get; set; } = 1;
        // Free-text so coaches can enter "10", "AMRAP", "30 sec steady", "max", etc.
        public string Number { get; set; } = string.Empty;
        public string RepUnit { get; set; } = string.Empty;
        /// <summary>
        /// Null means no rest was entered, which is different from a rest of 0 seconds.
        /// </summary>
        public int? Rest { get; set; }           // optional
        public string WeightUnit { get; set; } = string.Empty;
        public bool PerSide { get; set; }
    }

    /// <summary>
    /// One exercise placed on a day, holding copies of its display fields and its ordered list of
    /// sets.
    /// </summary>
    public class WorkoutExerciseItem
    {
        /// <summary>
        /// With 0 there is no library row to fall back on, so Name and the other display fields
        /// must carry everything shown for the item.
        /// </summary>
        public int ExerciseId { get; set; } // 0 = free-text (a drag that has no library row)
        public string Name { get; set; } = string.Empty; // display (denormalized for the free-text case)
        public string Image { get; set; } = string.Empty;        // video / image ref
        public string Muscles { get; set; } = string.Empty;      // denormalized for display
        public string Equipment { get; set; } = string.Empty;
        public string Kind { get; set; } = "strength";           // strength | cardio | hiit | mobility | flex
        /// <summary>
        /// Null means no duration was given; it is not the same as 0 seconds.
        /// </summary>
        public int? Duration { get; set; }                     // seconds — cardio / hiit / mobility
        public string Note { get; set; } = string.Empty;         // optional coaching note / cue (Combo: the combination)
        public string CardioZone { get; set; } = string.Empty;
        public string Why { get; set; } = string.Empty;          // optional "why it works" text on the workout builder
        public int? ExerciseLevel { get; set; }                // the exercise's difficulty within a tier (1/2/3)
        /// <summary>
        /// Items belong to one group only when they share a nonzero Superset number and sit in
        /// consecutive rows, so reordering exercises can split or merge a group.
        /// </summary>
        public int Superset { get; set; }             // 0 = normal; >0 = group with other items sharing the same number, in consecutive rows
        /// <summary>
        /// Only the first item of a group is read for this, so after reordering or removing that
        /// item, move the value onto the new first item or it is lost.
        /// </summary>
        public int? SupersetRounds { get; set; }    // how many times the group repeats before moving on; only read on the first item of each group
        public int? SupersetRest { get; set; }      // seconds of rest after the group; only read on the first item
        public List<WorkoutSetRow> Sets { get; set; } = new List<WorkoutSetRow>();
    }

    /// <summary>
    /// Exercises run in list order, and superset grouping depends on that order.
    /// </summary>
    public class WorkoutDayItem
    {
        public string Name { get; set; } = string.Empty;
        public List<WorkoutExerciseItem> Exercises { get; set; } = new List<WorkoutExerciseItem>();
    }

    /// <summary>
    /// Workout-level fields plus the days of the workout builder's editing model.
    /// </summary>
    public class WorkoutBuilderModel
    {
        public const string ContextMember = "member";
        public const string ContextTemplate = "template";

        public int Id { get; set; }
        public int MemberId { get; set; }
        public int GroupId { get; set; }
        /// <summary>
        /// New models default to the member context; templates must set ContextTemplate explicitly.
        /// </summary>
        public string Context { get; set; } = ContextMember; // "member"
        public string Name { get; set; } = string.Empty;
        public int Level { get; set; } = 1;                          // member's training level this workout was built for
        public int? Weeks { get; set; }
        public int? CoachId { get; set; }
        public string Progression { get; set; } = string.Empty;      // legacy free text (kept readable)
        public string Note { get; set; } = string.Empty;             // coach-wide note above the days
        public List<string> AvoidMovements { get; set; } = new List<string>(); // pattern tags this plan deliberately skipped
        public DateTime? ValidFrom { get; set; }
        public DateTime? ValidUntil { get; set; }
        /// <summary>
        /// New models start at version 1, not 0.
        /// </summary>
        public int Version { get; set; } = 1;                        // the revision
        public string Cover { get; set; } = string.Empty;            // optional plan cover photo
        // Roster fields.
        public int DurationMinutes { get; set; }
        public bool Archived { get; set; }
        public DateTime? LastModifiedOn { get; set; }
        public string LastModifiedBy { get; set; } = string.Empty;   // freeform note, e.g. "program builder"
        public bool ClubWorkout { get; set; }
        public int AssignedCount { get; set; }
        public int? SourceSchemeId { get; set; }                     // the scheme this was copied from, when applicable
        public List<WorkoutDayItem> Days { get; set; } = new List<WorkoutDayItem>();
    }

    /// <summary>One revision line — when, who, what.</summary>
    public class WorkoutAuditLine
    {
        /// <summary>
        /// The moment of the change; By and Text say who made it and what changed.
        /// </summary>
        public DateTime On { get; set; }
        public string By { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>One workout template of the library, as ListTemplates reads it.</summary>
    public class WorkoutTemplateRow
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public int GroupId { get; set; }
        public int Level { get; set; }
        public int Days { get; set; }
        public int Exercises { get; set; }
        public int DurationMinutes { get; set; }
        public string Source { get; set; } = string.Empty;           // mine | club | cp
    }

    /// <summary>One member holding a copy of a template, as PreviewApply checks it before overwriting.</summary>
    public class TemplateApplyMember
    {
        public int MemberSchemeId { get; set; }
        public int MemberId { get; set; }
        public string Name { get; set; } = string.Empty;
        public int? AssignedVersion { get; set; }
        public bool BaselineKnown { get; set; }
        public List<string> Incoming { get; set; } = new List<string>();
        public List<string> OwnChanges { get; set; } = new List<string>();
    }
}
