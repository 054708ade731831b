/*
 * Converts stored club schemes and member schemes into the workout domain model that the estimate
 * and progression code works on. Each overload first makes one day per program tab, keyed by
 * program number, and then files each exercise under its program's day. A program that appears
 * only on exercises gets an unnamed day of its own. Each exercise becomes a domain exercise with
 * one set per used set column, up to eight. On each day, the first member of a superset group that
 * is met fixes that group's rounds and rest.
 */
namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Adapter from the stored scheme models to the domain model. Days come
    /// from the scheme's program tabs; superset groups are collected per day
    /// from the exercises' rounds/rest columns.
    /// </summary>
    public static class SchemeMapper
    {
        /// <summary>
        /// Domain model for a club Scheme, read from the scheme's own exercise
        /// and program-day collections.
        /// </summary>
        public static WorkoutDomain ToWorkoutDomain(Scheme scheme)
        {
            // Passes the scheme's own collections on; the overload below also accepts other
            // exercise and day collections for the same scheme.
            return ToWorkoutDomain(scheme, scheme.Exercises, scheme.SchemeProgramDays);
        }

        /// <summary>
        /// Domain model for a club Scheme from the given exercises and days.
        /// </summary>
        public static WorkoutDomain ToWorkoutDomain(Scheme scheme,
            SchemeExercises aExercises, SchemeDays aDays)
        {
            // The domain Id is the scheme id as text, and the name is the scheme's description.
            WorkoutDomain model = new WorkoutDomain { Id = scheme.Id.ToString(), Name = scheme.Description };

            // Program → tab name through the scheme's own helper.
            IDictionary<int, string> programTabs = scheme.GetSchemeProgramTabDetails(aDays, aExercises);
            // Maps program number to day, so each exercise finds its day in one lookup and an
            // extra program is created only once.
            Dictionary<int, DayDomain> days = new Dictionary<int, DayDomain>();
            foreach (KeyValuePair<int, string> tab in programTabs)
            {
                DayDomain day = new DayDomain { Id = tab.Key.ToString(), Name = tab.Value, Order = tab.Key };
                days[tab.Key] = day;
                model.Days.Add(day);
            }

            // With no exercises, the sort at the end is skipped and days keep the enumeration
            // order of the tab dictionary.
            if (aExercises == null)
            {
                return model;
            }

            foreach (SchemeExercise ex in aExercises)
            {
                DayDomain day;
                // For example, tabs for programs 1 and 2 plus an exercise on program 3 yield a
                // third day with Id "3", an empty name and Order 3.
                if (!days.TryGetValue(ex.Program, out day))
                {
                    // Tolerate a program missing from the days rather than
                    // dropping the row.
                    day = new DayDomain { Id = ex.Program.ToString(), Name = "", Order = ex.Program };
                    days[ex.Program] = day;
                    model.Days.Add(day);
                }

                // Exercises join their day in the order the collection yields them; nothing here
                // re-sorts them by sequence number.
                WorkoutExerciseDomain modelEx = ToExerciseDomain(ex);
                day.Exercises.Add(modelEx);

                // Superset meta from the group's first member: rounds default
                // to 1, rest to 90 s.
                if (modelEx.SupersetKey != null && !day.Supersets.ContainsKey(modelEx.SupersetKey))
                {
                    // Only the first member seen sets the group's meta, and later members' rounds
                    // and rest columns are ignored. Rounds of 0 or less become 1, missing rest
                    // becomes 90 s, and fractional rest seconds are truncated.
                    day.Supersets[modelEx.SupersetKey] = new SupersetMetaDomain
                    {
                        Rounds = ex.HasSupersetRounds && ex.SupersetRounds > 0 ? ex.SupersetRounds : 1,
                        RestSec = ex.HasSupersetRest ? (int)ex.SupersetRest.TotalSeconds : 90,
                    };
                }
            }

            // Orders days by program number, so an extra program lands in its numeric place among
            // the tabs. Program numbers are dictionary keys, so no two days share an Order.
            model.Days.Sort((a, b) => a.Order.CompareTo(b.Order));
            return model;
        }

        /// <summary>
        /// Domain model for one scheme exercise: every set column that carries
        /// data (the first always), or a default set when none does.
        /// </summary>
        public static WorkoutExerciseDomain ToExerciseDomain(SchemeExercise ex)
        {
            // The Id joins scheme id and sequence number, so scheme 12, sequence 3 gives "12-3".
            // Superset number 2 becomes key "g2", and 0 or less means the exercise is in no group.
            WorkoutExerciseDomain modelEx = new WorkoutExerciseDomain
            {
                Id = $"{ex.SchemeId}-{ex.SequenceNo}",
                ExerciseId = ex.ExerciseId.ToString(),
                Order = ex.SequenceNo,
                Note = ex.Note,
                SupersetKey = ex.Superset > 0 ? "g" + ex.Superset : null,
            };

            // Set columns run 1 to 8 here and map to 0-based set Order.
            for (int col = 1; col <= 8; col++)
            {
                // A later column is treated as empty only when it has no sets, weight or repeats
                // flag and a blank type. Column 1 is always kept.
                if (col != 1 && !ex.get_HasSets(col) && !ex.get_HasWeight(col) && !ex.get_HasRepeats(col) && string.IsNullOrWhiteSpace(ex.get_Type(col)))
                {
                    continue;
                }

                // A blank or unparsable type falls back to a normal set.
                SetType setType = Enum.TryParse(ex.get_Type(col), out SetType parsed) ? parsed : SetType.N;
                // Repeats is text, and a non-numeric value leaves repeats at 0. Zero or negative
                // becomes null reps, which the duration estimate prices at 48 s for non-EMOM sets.
                int.TryParse(ex.get_Repeats(col), out int repeats);
                // Units come from the exercise, so all sets of a club exercise share them. Missing
                // rest becomes 0. Repeat is at least 1, so HasSets with Sets 0 still gives 1.
                modelEx.Sets.Add(new WorkoutSetDomain
                {
                    Order = col - 1,
                    Type = setType,
                    Reps = repeats > 0 ? repeats : (int?)null,
                    RepUnit = ex.RepUnit,
                    Weight = ex.get_HasWeight(col) ? ex.get_Weight(col) : (decimal?)null,
                    WeightUnit = ex.WeightUnit,
                    PerSide = ex.get_PerSide(col),
                    RestSec = (int)(ex.get_RestTime(col) ?? TimeSpan.Zero).TotalSeconds,
                    Repeat = ex.get_HasSets(col) ? Math.Max(1, ex.get_Sets(col)) : 1,
                });
            }

            if (modelEx.Sets.Count == 0)
            {
                modelEx.Sets.Add(SetTypeRules.DefaultSet(modelEx.Id + "-1"));
            }

            return modelEx;
        }

        /// <summary>
        /// Domain model for a MemberScheme: same grouping, program tab names
        /// computed without a gender.
        /// </summary>
        public static WorkoutDomain ToWorkoutDomain(MemberScheme scheme)
        {
            // Follows the same construction as the club overload, but it reads units per column
            // and takes nullable superset rounds and rest.
            WorkoutDomain model = new WorkoutDomain { Id = scheme.Id.ToString(), Name = scheme.Description };

            Dictionary<int, DayDomain> days = new Dictionary<int, DayDomain>();
            // Program tab names without a gender.
            foreach (KeyValuePair<int, string> tab in scheme.GetProgramTabDetails(null))
            {
                DayDomain day = new DayDomain { Id = tab.Key.ToString(), Name = tab.Value, Order = tab.Key };
                days[tab.Key] = day;
                model.Days.Add(day);
            }

            if (scheme.Exercises == null)
            {
                return model;
            }

            foreach (MemberSchemeExercise ex in scheme.Exercises)
            {
                DayDomain day;
                if (!days.TryGetValue(ex.Program, out day))
                {
                    day = new DayDomain { Id = ex.Program.ToString(), Name = "", Order = ex.Program };
                    days[ex.Program] = day;
                    model.Days.Add(day);
                }

                // The Id uses the member scheme's id together with the exercise's sequence number.
                WorkoutExerciseDomain modelEx = new WorkoutExerciseDomain
                {
                    Id = $"{scheme.Id}-{ex.SequenceNo}",
                    ExerciseId = ex.ExerciseId.ToString(),
                    Order = ex.SequenceNo,
                    Note = ex.Note,
                    SupersetKey = ex.Superset > 0 ? "g" + ex.Superset : null,
                };

                for (int col = 1; col <= 8; col++)
                {
                    if (col != 1 && !ex.get_HasSets(col) && !ex.get_HasWeight(col) && !ex.get_HasRepeats(col) && string.IsNullOrWhiteSpace(ex.get_Type(col)))
                    {
                        continue;
                    }

                    SetType setType = Enum.TryParse(ex.get_Type(col), out SetType parsed) ? parsed : SetType.N;
                    int.TryParse(ex.get_Repeats(col), out int repeats);
                    // Rep and weight units are read per column here, so sets of one exercise can
                    // carry different units.
                    modelEx.Sets.Add(new WorkoutSetDomain
                    {
                        Order = col - 1,
                        Type = setType,
                        Reps = repeats > 0 ? repeats : null,
                        RepUnit = ex.get_RepUnit(col),
                        Weight = ex.get_HasWeight(col) ? ex.get_Weight(col) : null,
                        WeightUnit = ex.get_WeightUnit(col),
                        PerSide = ex.get_PerSide(col),
                        RestSec = (int)(ex.get_RestTime(col) ?? TimeSpan.Zero).TotalSeconds,
                        Repeat = ex.get_HasSets(col) ? Math.Max(1, ex.get_Sets(col)) : 1,
                    });
                }

                if (modelEx.Sets.Count == 0)
                {
                    modelEx.Sets.Add(SetTypeRules.DefaultSet(modelEx.Id + "-1"));
                }

                day.Exercises.Add(modelEx);
                if (modelEx.SupersetKey != null && !day.Supersets.ContainsKey(modelEx.SupersetKey))
                {
                    // Null or non-positive rounds become 1, and null rest becomes 90 s; the first
                    // member seen wins, as in the club mapping.
                    day.Supersets[modelEx.SupersetKey] = new SupersetMetaDomain
                    {
                        Rounds = ex.SupersetRounds is > 0 ? ex.SupersetRounds.Value : 1,
                        RestSec = ex.SupersetRest is { } r ? (int)r.TotalSeconds : 90,
                    };
                }
            }

            // Days are not sorted here: they stay in tab order, followed by programs first met
            // through exercises.
            return model;
        }

        /// <summary>Total number of exercises across all days.</summary>
        public static int ExerciseCount(WorkoutDomain workout)
        {
            // Counts exercise blocks, not sets, and each superset member counts separately.
            return workout.Days.Sum(d => d.Exercises.Count);
        }
    }
}
