/*
 * Describes a logged workout session with its sets, plus requests to save or delete a member's
 * maximum for an exercise. A session carries timing, an optional Rpe and note, and a list of sets,
 * each with planned values beside performed ones. Property initializers set the defaults, so a new
 * set has type "N", one repeat, reps and kg, and a new session starts with an empty set list
 * rather than null.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.coach
{
    public class WorkoutSessionSetRequestDT
    {
        public int ExerciseSequenceNo { get; set; }

        public int? ExerciseId { get; set; }

        /// <summary>
        /// Free-text name persisted on the day-exercise link. Optional but recommended when
        /// <see cref="ExerciseId"/> is null so the row stays self-describing.
        /// </summary>
        public string ExerciseDescription { get; set; } = "";

        public int SetNo { get; set; }

        public int? Superset { get; set; }


        // ============ Plan fields ============
        public string PlannedType { get; set; } = "N";
        /// <summary>
        /// PlannedNumber is a string while ActualNumber is a nullable decimal, so the planned side
        /// can hold text that the performed side cannot.
        /// </summary>
        public string PlannedNumber { get; set; }
        public decimal? PlannedWeight { get; set; }
        public int? PlannedRestSec { get; set; }
        public int PlannedRepeat { get; set; } = 1;
        public string RepUnit { get; set; } = "reps";
        public string WeightUnit { get; set; } = "kg";

        // ============ Actual / performed fields ============
        public decimal? ActualNumber { get; set; }
        public decimal? ActualWeight { get; set; }
        public bool Done { get; set; }
        public bool PerSide { get; set; }
    }

    public class LogWorkoutSessionRequestDT
    {
        public int? MemberSchemeId { get; set; }

        public int ProgramSequenceNo { get; set; }

        public string DayDescription { get; set; }

        public string SchemeDescription { get; set; } = "";

        /// <summary>
        /// StartedOn and EndedOn are plain DateTime values, and nothing here checks that the end
        /// comes after the start.
        /// </summary>
        public DateTime StartedOn { get; set; }

        public DateTime EndedOn { get; set; }

        public int? Rpe { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// Client-generated GUID so the caller can retry without creating duplicate sessions.
        /// </summary>
        public string IdempotencyKey { get; set; }

        public List<WorkoutSessionSetRequestDT> Sets { get; set; } = new List<WorkoutSessionSetRequestDT>();
    }

    public class SaveMemberMaxRequestDT
    {
        public int MemberId { get; set; }

        public int ExerciseId { get; set; }

        public decimal Value { get; set; }

        public DateTime? AchievedOn { get; set; }
    }

    public class DeleteMemberMaxRequestDT
    {
        public int MemberId { get; set; }

        public int MaxId { get; set; }
    }
}
