namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Duration estimate, per-day minute breakdown, muscle balance, and the
    /// sanity-cap gate — pure over the domain model.
    /// </summary>
    public static class Estimates
    {
        private const string PatternPush = "push";
        private const string PatternPull = "pull";

        /// <summary>
        /// Average estimate per non-empty day in minutes, rounded to the nearest
        /// 5. Sum of per-exercise work-time (expanded over Repeat) + rest
        /// (excluding the last set of each block; EMOM rest counts as 0), plus
        /// superset groups (sum of member work-times × rounds) + the rest
        /// between rounds, plus 30s per exercise-block transition, summed across
        /// non-empty days, over the non-empty day count. Cap 240 lives in
        /// <see cref="IsEstimateReliable"/>.
        /// </summary>
        public static int EstimateDurationMin(WorkoutDomain workout)
        {
            // long guards against overflow when rest and repeats are summed over many sets and
            // days.
            long totalSeconds = 0;
            int nonEmptyDays = 0;
            foreach (DayDomain day in workout.Days)
            {
                if (day.Exercises.Count == 0)
                {
                    continue;
                }

                nonEmptyDays++;

                // Superset members are held back and summed per key so the group's rounds multiply
                // their combined work once.
                Dictionary<string, long> supersetWork = new Dictionary<string, long>();
                int logicalExercises = 0;
                foreach (WorkoutExerciseDomain ex in day.Exercises)
                {
                    long work = 0;
                    long rest = 0;
                    int setCount = 0;
                    int lastRest = 0;
                    foreach (WorkoutSetDomain set in ex.Sets)
                    {
                        int repeat = set.Repeat > 0 ? set.Repeat : 1;
                        work += (long)SetWorkSec(set) * repeat;
                        // EMOM sets carry their rest inside the minute, so their RestSec never
                        // adds time.
                        int restSec = set.Type == SetType.E ? 0 : set.RestSec;
                        rest += (long)restSec * repeat;
                        // Only the rest of the final set is kept; with Repeat it stands for one
                        // pass and is subtracted once.
                        lastRest = restSec;
                        setCount += repeat;
                    }

                    if (ex.SupersetKey != null)
                    {
                        long accumulated;
                        supersetWork[ex.SupersetKey] = (supersetWork.TryGetValue(ex.SupersetKey, out accumulated) ? accumulated : 0L) + work;
                    }
                    else
                    {
                        // A superset counts as one block below, however many members it has.
                        logicalExercises++;
                        // Sets in order → all but the last set's rest; no sets → no rest.
                        totalSeconds += work + (setCount > 0 ? rest - lastRest : 0L);
                    }
                }

                foreach (KeyValuePair<string, long> pair in supersetWork)
                {
                    SupersetMetaDomain meta;
                    // A key with no meta entry counts as a single round with no rest.
                    SupersetMetaDomain resolved = day.Supersets.TryGetValue(pair.Key, out meta)
                        ? meta : new SupersetMetaDomain { Rounds = 1, RestSec = 0 };
                    int rounds = Math.Max(1, resolved.Rounds);
                    logicalExercises++;
                    // rounds * member-work + (rounds − 1) * transition-rest.
                    totalSeconds += (long)rounds * pair.Value + (long)(rounds - 1) * resolved.RestSec;
                }

                // +30s per exercise-block transition between adjacent blocks.
                totalSeconds += Math.Max(0, logicalExercises - 1) * 30L;
            }

            if (nonEmptyDays == 0)
            {
                return 0;
            }

            // Round to nearest 5, then floor positive results at 5.
            int rounded = (int)(Math.Round(totalSeconds / 60.0 / nonEmptyDays / 5.0, MidpointRounding.AwayFromZero) * 5.0);
            // Any positive workload returns at least 5 so a short day never shows as 0.
            return totalSeconds <= 0 ? rounded : Math.Max(5, rounded);
        }

        /// <summary>
        /// Per-day minutes, non-empty days only, each estimated as a single-day
        /// workout.
        /// </summary>
        public static List<int> EstimateDayMinutes(WorkoutDomain workout)
        {
            return workout.Days
                .Where(d => d.Exercises.Count > 0)
                .Select(d => EstimateDurationMin(new WorkoutDomain { Id = workout.Id, Name = workout.Name, Days = new List<DayDomain> { d } }))
                .ToList();
        }

        /// <summary>
        /// Any non-EMOM set with rest > 10 min, or any superset group with
        /// rest > 10 min.
        /// </summary>
        public static bool HasImplausibleRest(WorkoutDomain workout)
        {
            foreach (DayDomain day in workout.Days)
            {
                foreach (WorkoutExerciseDomain ex in day.Exercises)
                {
                    foreach (WorkoutSetDomain set in ex.Sets)
                    {
                        // EMOM rest is left out here just as it is in the estimate.
                        if (set.Type != SetType.E && set.RestSec > 600)
                        {
                            return true;
                        }
                    }
                }

                foreach (SupersetMetaDomain meta in day.Supersets.Values)
                {
                    if (meta.RestSec > 600)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The sanity cap: estimate ≤ 240 AND no implausible rest.
        /// </summary>
        public static bool IsEstimateReliable(WorkoutDomain workout, int estimatedMinutes)
        {
            // 240 is the minute cap named in the estimate's summary.
            return estimatedMinutes <= 240 && !HasImplausibleRest(workout);
        }

        /// <summary>
        /// Estimated work time in seconds for one pass over a set (EMOM 60s,
        /// seconds/minutes taken as is, reps at 3s each, per-side ×2); 48s when
        /// reps are missing or the unit is unknown.
        /// </summary>
        private static int SetWorkSec(WorkoutSetDomain set)
        {
            if (set.Type == SetType.E)
            {
                return 60;
            }

            int reps = set.Reps ?? 0;
            if (reps <= 0)
            {
                // Missing or non-positive reps fall back to 48 s, the same figure as an unknown
                // unit.
                return 48;
            }

            switch (set.RepUnit)
            {
                case "s":
                case "max time":
                    return reps;
                case "min":
                    return reps * 60;
                case "reps":
                // An empty or null unit is read as reps.
                case "":
                case null:
                    return 3 * reps * (set.PerSide ? 2 : 1);
                default:
                    return 48;
            }
        }

        // ---- muscle balance ------------------------------------------------

        /// <summary>One muscle's total share of the row, drawn as a bar.</summary>
        public sealed class MuscleBar
        {
            /// <summary>Muscle name (or the other-bucket label).</summary>
            public string Muscle { get; set; } = "";

            /// <summary>Sets counted for the muscle.</summary>
            public int Sets { get; set; }

            /// <summary>Bar size as % of the busiest bar (0–100).</summary>
            public int Pct { get; set; }
        }

        /// <summary>Output of <see cref="MuscleBalance"/>.</summary>
        public sealed class MuscleBalanceResult
        {
            /// <summary>Every hit muscle, busiest first.</summary>
            public List<MuscleBar> Bars { get; set; } = new List<MuscleBar>();

            /// <summary>Warn: push work &gt; 2× pull work (both present).</summary>
            public bool PushHeavy { get; set; }

            /// <summary>Warn: pull work &gt; 2× push work (both present).</summary>
            public bool PullHeavy { get; set; }
        }

        /// <summary>
        /// Per exercise, its muscle ids resolve to names, deduplicated per
        /// exercise and summed per muscle across the row; sets = the block's
        /// set count (Σ repeat) × its superset's round count (1 without one).
        /// An exercise without named muscles is binned to otherLabel.
        /// Every hit muscle is a bar, busiest first, bar size % of the busiest.
        /// Push/pull: each exercise's muscle patterns are trimmed, lowercased
        /// and deduplicated; "push" adds the block's sets to the push total,
        /// "pull" to the pull total, independently. Push-heavy = push &gt;
        /// 2×pull with both &gt; 0; pull-heavy = pull &gt; 2×push with both
        /// &gt; 0.
        /// </summary>
        /// <param name="workout">The row.</param>
        /// <param name="muscleIdsOfExercise">Any exercise id → its muscle ids;
        /// a null result and an empty list are treated identically — the
        /// exercise counts under otherLabel.</param>
        /// <param name="muscleName">A muscle id → its displayed name; null or
        /// blank names are ignored.</param>
        /// <param name="patternOfMuscle">Muscle id → push/pull pattern string
        /// (no entry / null value = no opinion).</param>
        /// <param name="otherLabel">The « Other » bucket's label.</param>
        public static MuscleBalanceResult MuscleBalance(WorkoutDomain workout,
            Func<string, IReadOnlyCollection<int>> muscleIdsOfExercise,
            Func<int, string> muscleName,
            IReadOnlyDictionary<int, string> patternOfMuscle,
            string otherLabel = "Other")
        {
            Dictionary<string, int> count = new Dictionary<string, int>();
            int pushTotal = 0;
            int pullTotal = 0;
            foreach (DayDomain day in workout.Days)
            {
                foreach (WorkoutExerciseDomain ex in day.Exercises)
                {
                    // A null result is handled like an empty list, so the exercise lands in
                    // otherLabel.
                    IReadOnlyCollection<int> muscleIds = muscleIdsOfExercise(ex.ExerciseId) ?? Array.Empty<int>();
                    // Names are compared case-insensitively, so two ids whose names differ only in
                    // case add one count.
                    List<string> names = muscleIds.Select(muscleName).Where(m => !string.IsNullOrWhiteSpace(m)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                    if (names.Count == 0)
                    {
                        names.Add(otherLabel);
                    }

                    int rounds = RoundsFor(day, ex);
                    int blockSets = 0;
                    foreach (WorkoutSetDomain set in ex.Sets)
                    {
                        // Superset rounds multiply the sets, so a 3-set member of a 4-round group
                        // counts 12.
                        blockSets += (set.Repeat > 0 ? set.Repeat : 1) * rounds;
                    }

                    foreach (string name in names)
                    {
                        count[name] = CountOf(count, name) + blockSets;
                    }

                    // push/pull (independent): count each pattern once, then
                    // accrue the block's sets to each side the block hits.
                    List<string> patterns = muscleIds.Select(id =>
                        patternOfMuscle != null && patternOfMuscle.TryGetValue(id, out string pattern) ? pattern : null)
                        .Where(p => p != null).Select(p => p.Trim().ToLowerInvariant()).Distinct().ToList();
                    // A block whose patterns include both push and pull adds to both totals.
                    if (patterns.Contains(PatternPush))
                    {
                        pushTotal += blockSets;
                    }

                    if (patterns.Contains(PatternPull))
                    {
                        pullTotal += blockSets;
                    }
                }
            }

            // A floor of 1 keeps the percentage from dividing by zero when every count is 0.
            int max = count.Count == 0 ? 1 : Math.Max(1, count.Values.Max());
            List<MuscleBar> bars = count.Keys.OrderByDescending(m => count[m]).Select(m => new MuscleBar
            {
                Muscle = m,
                Sets = count[m],
                Pct = (int)Math.Round(count[m] * 100.0 / max),
            }).ToList();

            // Both sides must be non-zero, so a row with only push work never warns.
            bool pushHeavy = pushTotal > 0 && pullTotal > 0 && pushTotal > pullTotal * 2;
            bool pullHeavy = pullTotal > 0 && pushTotal > 0 && pullTotal > pushTotal * 2;

            return new MuscleBalanceResult { Bars = bars, PushHeavy = pushHeavy, PullHeavy = pullHeavy };
        }

        /// <summary>Rounds of the exercise's superset; 1 without one.</summary>
        private static int RoundsFor(DayDomain day, WorkoutExerciseDomain ex)
        {
            SupersetMetaDomain meta;
            // A key with no meta entry counts as 1 round, the same default used in the estimate.
            return ex.SupersetKey != null && day.Supersets.TryGetValue(ex.SupersetKey, out meta) ? meta.Rounds : 1;
        }

        /// <summary>Safe dictionary read (0 for a name never seen).</summary>
        private static int CountOf(Dictionary<string, int> count, string key)
        {
            int value;
            return count.TryGetValue(key, out value) ? value : 0;
        }
    }
}
