namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Week-over-week progression for multi-week rows, applied in place to the
    /// domain model: +2.5 kg or +5 kg, +1 rep, or +2.5 % rounded to 2.5 kg and
    /// at least one 2.5 kg step up. Weights are raised only in kg and only on
    /// normal, drop and one-rep-max sets.
    /// </summary>
    public static class Progression
    {
        /// <summary>
        /// Applies one week's progression to the model in place. No change for
        /// Kind.Manual, for a weight-kind on a set without a weight, or for a
        /// reps-kind on a set without reps. Sets whose (ExerciseId, Order) is in
        /// <paramref name="manuallyEditedThisWeek"/> are left untouched.
        /// </summary>
        public static void ApplyWeek(WorkoutDomain workout, ProgressionKind kind,
            ISet<(string ExerciseId, int Order)> manuallyEditedThisWeek)
        {
            if (kind == ProgressionKind.Manual)
            {
                return;
            }

            foreach (DayDomain day in workout.Days)
            {
                foreach (WorkoutExerciseDomain ex in day.Exercises)
                {
                    foreach (WorkoutSetDomain set in ex.Sets)
                    {
                        // The skip goes by exercise id and set order, so a repeated exercise on
                        // another day with the same order is skipped as well.
                        if (manuallyEditedThisWeek.Contains((ex.ExerciseId, set.Order)))
                        {
                            continue;
                        }

                        switch (kind)
                        {
                            case ProgressionKind.Kg2_5PerWeek:
                            case ProgressionKind.Kg5PerWeek:
                                // Only kg is raised; other units and missing weights stay as they
                                // are.
                                if (set.WeightUnit != "kg" || !set.Weight.HasValue)
                                {
                                    break;
                                }

                                // Only normal, drop and 1RM sets progress by weight.
                                if (set.Type != SetType.N && set.Type != SetType.D && set.Type != SetType.M)
                                {
                                    break;
                                }

                                set.Weight = set.Weight + (kind == ProgressionKind.Kg2_5PerWeek ? 2.5m : 5m);
                                break;
                            case ProgressionKind.Reps1PerWeek:
                                // Only the "reps" unit moves; an empty or null RepUnit is left
                                // alone here, though the estimate reads it as reps.
                                if (set.RepUnit != "reps" || !set.Reps.HasValue)
                                {
                                    break;
                                }

                                set.Reps = set.Reps + 1;
                                break;
                            case ProgressionKind.Percent2_5PerWeek:
                                if (set.WeightUnit != "kg" || !set.Weight.HasValue || set.Weight <= 0)
                                {
                                    break;
                                }

                                if (set.Type != SetType.N && set.Type != SetType.D && set.Type != SetType.M)
                                {
                                    break;
                                }

                                // For example, 60 kg × 1.025 = 61.5, which rounds to 62.5; the
                                // floor is 60 + 2.5 = 62.5.
                                decimal proposed = RoundToNearest(set.Weight.Value * 1.025m, 2.5m);
                                // The floor makes light weights rise by a full 2.5 kg step where
                                // 2.5 % would round back to the same value.
                                decimal floor = RoundToNearest(set.Weight.Value, 2.5m) + 2.5m;
                                set.Weight = Math.Max(proposed, floor);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Away-from-zero makes a midpoint go up, so 61.25 becomes 62.5.
        /// </summary>
        private static decimal RoundToNearest(decimal value, decimal step) => Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
    }
}
