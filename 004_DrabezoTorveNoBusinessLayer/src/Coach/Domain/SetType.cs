namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
    using System.Collections.Generic;

    /// <summary>
    /// One entry of the set-type table.
    /// </summary>
    public sealed class SetTypeInfo
    {
        public SetType Type
        {
            get;
        }

        /// <summary>Resource key of the type's label.</summary>
        public string Name
        {
            get;
        }

        /// <summary>Resource key of the type's hint.</summary>
        public string Hint
        {
            get;
        }

        public SetTypeInfo(SetType type, string name, string hint)
        {
            Type = type;
            Name = name;
            Hint = hint;
        }
    }

    /// <summary>
    /// Set-type rules and the table of selectable types.
    /// </summary>
    public static class SetTypeRules
    {
        /// <summary>True when a warm-up set sits at any position but the
        /// first.</summary>
        public static bool IsDisabledAt(SetType type, int zeroBasedSetIndex)
        {
            // A warm-up is allowed only as the first set.
            return type == SetType.W && zeroBasedSetIndex > 0;
        }

        /// <summary>Column label: the type's name, except Normal = the 1-based
        /// set position and M = "1RM".</summary>
        public static string ChipLabel(SetType type, int zeroBasedSetIndex)
        {
            switch (type)
            {
                case SetType.N:
                    // Normal sets are labelled by their 1-based position, so set index 0 shows
                    // "1".
                    return (zeroBasedSetIndex + 1).ToString();
                case SetType.M:
                    return "1RM";
                default:
                    return type.ToString();
            }
        }

        /// <summary>True when the type locks the reps field.</summary>
        public static bool RepsLocked(SetType type)
        {
            return type == SetType.F || type == SetType.M;
        }

        /// <summary>
        /// Switches the set to the picked type and adjusts its values: drop and
        /// EMOM sets get no rest, to-failure sets clear the reps, and one-rep-max
        /// sets get one rep in reps. Every type is selectable.
        /// </summary>
        /// <param name="set">The set to adjust.</param>
        /// <param name="newType">The type the picker landed on.</param>
        public static void ApplySelection(WorkoutSetDomain set, SetType newType)
        {
            set.Type = newType;
            // Drop and EMOM sets lose their rest, which matches the estimate treating EMOM rest as
            // 0.
            if (newType == SetType.D || newType == SetType.E)
            {
                set.RestSec = 0;
            }

            if (newType == SetType.F)
            {
                set.Reps = null; // open-ended: reps not planned
            }

            if (newType == SetType.M)
            {
                // The unit is forced to reps as well, so Reps1PerWeek progression can apply to
                // this set.
                set.Reps = 1; // a one-rep max is a single rep
                set.RepUnit = "reps";
            }
        }

        /// <summary>A fresh default first set: 10 reps, kg, 90 s rest.</summary>
        public static WorkoutSetDomain DefaultSet(string id)
        {
            return new WorkoutSetDomain
            {
                Id = id,
                Order = 0, // the model is 0-based: the column is a position counter
                Type = SetType.N,
                Reps = 10,
                RepUnit = "reps",
                Weight = null,
                WeightUnit = "kg",
                RestSec = 90,
                Repeat = 1,
            };
        }

        /// <summary>The 7 selectable types with their label and hint resource
        /// keys.</summary>
        public static readonly IReadOnlyDictionary<SetType, SetTypeInfo> All = new Dictionary<SetType, SetTypeInfo>
        {
            [SetType.N] = new SetTypeInfo(SetType.N, "lblNormalSet", "msgStandardWorkingSet"),
            [SetType.W] = new SetTypeInfo(SetType.W, "lblWarmUpSet", "msgWarmUpOnlyAllowedAsSet1"),
            [SetType.D] = new SetTypeInfo(SetType.D, "lblDropSet", "msgDropSetNoRestDescendingLoad"),
            [SetType.F] = new SetTypeInfo(SetType.F, "lblToFailure", "msgToFailureOpenEndedRepsNotPlanned"),
            [SetType.A] = new SetTypeInfo(SetType.A, "lblAmrap", "msgAmrapMaxEffortWithinTime"),
            [SetType.E] = new SetTypeInfo(SetType.E, "lblEmom", "msgEmomRestIsRemainder"),
            [SetType.M] = new SetTypeInfo(SetType.M, "lblOneRepMax", "msgOneRepMaxEffort"),
        };
    }
}
