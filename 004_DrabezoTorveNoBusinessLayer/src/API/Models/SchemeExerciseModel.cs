/*
 * Three pairs of shapes for an exercise placed in a scheme program. Each pair has an outer record
 * (scheme, sequence, program, club flag) and an extra-info record with per-set lists. The first
 * pair stores Duration and Rest as TimeSpan?, while the DTO and request pairs use int?. Only the
 * DTO extra info adds note, types, rest seconds, units and per-side flags. The request pair drops
 * token and day name.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class SchemeExerciseModel
    {
        public string Token { get; set; }
        public int SchemeId { get; set; }
        public int SequenceNo { get; set; }
        public int ProgramId { get; set; }
        public string DayName { get; set; }
        public bool IsForClub { get; set; }
        public SchemeExerciseExtraInfoModel ExtraInfo { get; set; }
    }

    public class SchemeExerciseExtraInfoModel
    {
        public int ExerciseId { get; set; }
        /// <summary>
        /// These are TimeSpan values, but the DTO types hold plain ints, so converting between them
        /// needs a unit that the types do not state.
        /// </summary>
        public TimeSpan? Duration { get; set; }
        public int? Level { get; set; }
        public TimeSpan? Rest { get; set; }

        public List<decimal?> Weight { get; set; }

        public List<int?> Sets { get; set; }

        public List<string> Repeats { get; set; }
    }

    public class SchemeExerciseModelDTO
    {
        public string Token { get; set; }
        public int SchemeId { get; set; }
        public int SequenceNo { get; set; }
        public int ProgramId { get; set; }
        public string DayName { get; set; }
        public bool IsForClub { get; set; }
        public SchemeExerciseExtraInfoModelDTO ExtraInfo { get; set; }
    }
    public class SchemeExerciseExtraInfoModelDTO
    {
        public int ExerciseId { get; set; }
        /// <summary>
        /// Plain nullable ints, with no unit fixed by this type.
        /// </summary>
        public int? Duration { get; set; }
        public int? Level { get; set; }
        public int? Rest { get; set; }

        public List<decimal?> Weight { get; set; }

        public List<int?> Sets { get; set; }

        public List<string> Repeats { get; set; }

        public string Note { get; set; }

        public List<string> Types { get; set; }
        public List<int?> RestSeconds { get; set; }
        /// <summary>
        /// String here is System.String, the same type as string.
        /// </summary>
        public List<String> RepUnit { get; set; }

        public List<string> WeightUnit { get; set; }

        /// <summary>
        /// Unlike the other lists, PerSide holds non-nullable bools.
        /// </summary>
        public List<bool> PerSide { get; set; }
    }

    public class SchemeExerciseRequestDTO
    {
        public int SchemeId { get; set; }
        public int SequenceNo { get; set; }
        public int ProgramId { get; set; }
        public bool IsForClub { get; set; }
        public SchemeExerciseExtraInfoRequestDTO ExtraInfo { get; set; }

    }
    public class SchemeExerciseExtraInfoRequestDTO
    {
        public int ExerciseId { get; set; }
        public int? Duration { get; set; }
        public int? Level { get; set; }
        public int? Rest { get; set; }
        public List<decimal?> Weight { get; set; }
        public List<int?> Sets { get; set; }
        public List<string> Repeats { get; set; }
    }
}
