/*
 * Copies a scheme's fields into a SchemeSnapshot and writes such a snapshot back onto a scheme;
 * the days for the snapshot come from the shared SchemeMapper. On restore, PlanDays first turns
 * the snapshot's days into plain planned days with display numbers and per-set lists. Only then is
 * the scheme changed: its fields are overwritten and saved, all existing exercises and days are
 * deleted, and the planned ones are added back. The restore ends with a single Update(true) on the
 * exercise service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Versie-feature: een scheme-versie is een snapshot van een scheme (Capture) die
    /// later weer op een scheme teruggezet kan worden (ApplyTo).
    /// </summary>
    public static class SchemeVersioning
    {
        /// <summary>Capture: huidige scheme → snapshot (hydratatie via de gedeelde SchemeMapper).</summary>
        public static SchemeSnapshot Capture(Scheme aScheme)
        {
            // Days are taken from the mapped workout domain rather than read straight off the
            // scheme, so a snapshot holds the same day structure that ApplyTo later reads back.
            WorkoutDomain wDomain = Coach.Domain.SchemeMapper.ToWorkoutDomain(aScheme);
            return new SchemeSnapshot
            {
                Name = aScheme.Description,
                GroupId = aScheme.GroupId,
                Level = aScheme.Level,
                ClubWorkout = aScheme.ClubWorkout,
                Weeks = aScheme.Weeks,
                Progression = aScheme.Progression,
                Note = aScheme.Note,
                DurationMinutes = aScheme.DurationMinutes,
                Days = wDomain.Days
            };
        }

        /// <summary>
        /// Restore: zet de snapshot terug op het scheme — werkt de scheme-gegevens bij en
        /// vervangt de oefeningen en dagen door die van de snapshot.
        /// </summary>
        public static void ApplyTo(Scheme aScheme, SchemeSnapshot aSnapshot)
        {
            // Dagen met hun weergavenummer (zie PlanDays).
            var days = PlanDays(aSnapshot);

            SchemeExercises exerciseService = aScheme.Exercises;
            SchemeDays daysService = aScheme.SchemeProgramDays;

            // These field writes and Update run only after PlanDays has built the whole plan from
            // the snapshot.
            aScheme.Description = aSnapshot.Name;
            aScheme.GroupId = aSnapshot.GroupId;
            aScheme.Level = aSnapshot.Level;
            aScheme.ClubWorkout = aSnapshot.ClubWorkout;
            aScheme.Weeks = aSnapshot.Weeks;
            aScheme.Progression = aSnapshot.Progression;
            aScheme.Note = aSnapshot.Note;
            aScheme.DurationMinutes = aSnapshot.DurationMinutes;
            aScheme.Update();

            // The HashSet is filled completely before the first Delete runs, so the loop never
            // enumerates exerciseService while deleting from it, and each distinct Program value
            // is deleted only once.
            foreach (int pid in new HashSet<int>(exerciseService.Select(x => x.Program)))
                exerciseService.Delete(pid);
            daysService.DeleteAll();

            foreach (var d in days)
            {
                foreach (var pe in d.Exercises)
                {
                    // Each exercise is filed under its day's ProgramSeq, the same number the day
                    // itself gets from daysService.Add below.
                    exerciseService.AddExercise(pe.ExerciseId, d.ProgramSeq,
                        pe.Weights, pe.Sets, pe.Repeats,
                        null, null, null, pe.Note, pe.SupersetId,
                        null,
                        false,
                        pe.RestList, pe.TypeList, pe.RepUnit, pe.WeightUnit,
                        pe.SupersetRounds, pe.SupersetRest,
                        pe.PerSideList);
                }
                daysService.Add(d.ProgramSeq, d.Name);
            }

            exerciseService.Update(true);
        }

        /// <summary>
        /// Werkdag-planner: zet de dagen van de snapshot om en bepaalt per dag het
        /// weergavenummer (ProgramSeq).
        ///
        /// Resolutie per dag: 1) geldige Id → die Id, anders de positie (Order);
        /// 2) nummer ongeldig of al opgebruikt → laagste vrije nummer.
        /// Zo kan een dubbele dag nooit op een bestaand nummer belanden.
        /// </summary>
        private static List<PlannedDay> PlanDays(SchemeSnapshot aSnapshot)
        {
            var planned = new List<PlannedDay>();
            var used = new HashSet<int>();

            foreach (var d in aSnapshot.Days ?? new List<DayDomain>())
            {
                int seq;
                // When TryParse fails, seq becomes 0, so a missing or non-numeric Id falls through
                // to Order.
                int.TryParse(d.Id, out seq);
                if (seq <= 0) seq = d.Order;            // geen Id: positie = nummer
                // For example, Ids "3", "3" and null with Orders 1, 2 and 3 work out as follows:
                // the first day keeps 3, the second finds 3 taken and gets 0, and the third falls
                // back to Order 3, also taken, and gets 0.
                if (seq <= 0 || used.Contains(seq)) seq = 0; // bezet/ongeldig → later toewijzen
                if (seq > 0) used.Add(seq);

                var pd = new PlannedDay { ProgramSeq = seq, Name = d.Name };
                foreach (var ex in d.Exercises ?? new List<WorkoutExerciseDomain>())
                {
                    var sets = ex.Sets ?? new List<WorkoutSetDomain>();
                    int ssId = 0;
                    // A SupersetKey of the form "g" followed by digits gives that number as the
                    // superset id; any other key leaves ssId at 0.
                    if (!string.IsNullOrEmpty(ex.SupersetKey) && ex.SupersetKey.StartsWith("g"))
                        int.TryParse(ex.SupersetKey.Substring(1), out ssId);
                    SupersetMetaDomain meta = null;
                    // A null key is looked up as an empty string, and meta stays null when the day
                    // has no entry for it.
                    d.Supersets?.TryGetValue(ex.SupersetKey ?? "", out meta);

                    int exId;
                    // An ExerciseId that cannot be parsed is stored as 0.
                    int.TryParse(ex.ExerciseId, out exId);
                    pd.Exercises.Add(new PlannedExercise
                    {
                        ExerciseId = exId,
                        Weights = sets.Select(s => s.Weight).ToList(),
                        Sets = sets.Select(s => (int?)Math.Max(1, s.Repeat)).ToList(),
                        Repeats = sets.Select(s => s.Reps.HasValue ? s.Reps.Value.ToString() : null).ToList(),
                        RestList = sets.Select(s => (TimeSpan?)TimeSpan.FromSeconds(Math.Max(0, s.RestSec))).ToList(),
                        TypeList = sets.Select(s => s.Type.ToString()).ToList(),
                        Note = ex.Note,
                        SupersetId = ssId,
                        RepUnit = sets.FirstOrDefault()?.RepUnit,
                        WeightUnit = sets.FirstOrDefault()?.WeightUnit,
                        SupersetRounds = meta?.Rounds,
                        SupersetRest = meta == null ? (TimeSpan?)null : TimeSpan.FromSeconds(meta.RestSec),
                        PerSideList = sets.Select(s => s.PerSide).ToList()
                    });
                }
                planned.Add(pd);
            }

            int next = 1;
            // Unnumbered days are handled in list order and each gets the lowest free number. In
            // the example above, the second day gets 1 and the third gets 2.
            foreach (var d in planned.Where(d => d.ProgramSeq == 0))
            {
                while (used.Contains(next)) next++;
                d.ProgramSeq = next;
                used.Add(next);
            }
            return planned;
        }

        /// <summary>
        /// Holds an intermediate day whose ProgramSeq is always positive once PlanDays returns.
        /// </summary>
        private sealed class PlannedDay
        {
            public int ProgramSeq;
            public string Name;
            public List<PlannedExercise> Exercises = new List<PlannedExercise>();
        }

        /// <summary>
        /// Carries the already-flattened arguments for one AddExercise call.
        /// </summary>
        private sealed class PlannedExercise
        {
            public int ExerciseId;
            public List<decimal?> Weights;
            public List<int?> Sets;
            public List<string> Repeats;
            public List<TimeSpan?> RestList;
            public List<string> TypeList;
            public string Note;
            public int SupersetId;
            public string RepUnit;
            public string WeightUnit;
            public int? SupersetRounds;
            public TimeSpan? SupersetRest;
            public List<bool> PerSideList;
        }
    }
}
