using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
    /// <summary>
    /// Superset behaviour shared by every authoring client, so each of them
    /// does it identically. Pure: no database, no UI.
    ///
    /// Methods that change grouping mutate the model they are handed rather than
    /// returning a copy; ungrouping also edits the meta dictionary.
    /// Callers own serialisation and persistence.
    /// </summary>
    public static class Supersets
    {
        private const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>A - Z, then AA, AB, AC...</summary>
        public static string LetterFor(int zeroBasedGroupIndex)
        {
            // Indexes 0 to 25 are single letters. Negative input throws here, since a string index
            // cannot be negative.
            if (zeroBasedGroupIndex < 26) return Letters[zeroBasedGroupIndex].ToString();
            // Two letters cover 26 to 701: 26 gives AA, 27 gives AB, 52 gives BA. From 702 on
            // lHigh reaches 26 and indexing Letters throws.
            int lHigh = (zeroBasedGroupIndex / 26) - 1;
            int lLow = zeroBasedGroupIndex % 26;
            // The empty string forces string concatenation; char + char alone would add the two
            // character codes as numbers.
            return Letters[lHigh] + "" + Letters[lLow];
        }

        /// <summary>Letters in the order the groups first appear in the day.</summary>
        public static IReadOnlyDictionary<string, string> AssignLetters(IEnumerable<WorkoutExerciseDomain> exercisesInOrder)
        {
            var lGroups = new List<string>();
            foreach (var lExercise in exercisesInOrder)
            {
                // Only the first appearance of a key fixes its position, so letters follow the
                // day's order and not the dictionary's. Ungrouped exercises get no letter.
                if (lExercise.SupersetKey != null && !lGroups.Contains(lExercise.SupersetKey)) lGroups.Add(lExercise.SupersetKey);
            }
            var lResult = new Dictionary<string, string>();
            for (int i = 0; i < lGroups.Count; i++) lResult[lGroups[i]] = LetterFor(i);
            return lResult;
        }

        /// <summary>Join two exercises into one group, keeping the group of the
        /// next exercise when it has one. Returns the key that now links them.</summary>
        public static string LinkWithNext(WorkoutExerciseDomain exercise, WorkoutExerciseDomain next,
            Dictionary<string, SupersetMetaDomain> supersets, Func<string> newKey)
        {
            // Taking the next exercise's key lets a chain grow by linking one neighbour at a time.
            // Any group the first exercise was in before is left behind, and its meta stays.
            string lKey = next.SupersetKey ?? newKey();
            exercise.SupersetKey = lKey;
            next.SupersetKey = lKey;
            // Existing meta is kept, so joining an existing group never resets its rounds or rest.
            if (!supersets.ContainsKey(lKey)) supersets[lKey] = new SupersetMetaDomain { Rounds = 1, RestSec = 90 };
            return lKey;
        }

        /// <summary>Takes every exercise of the day out of the group and drops
        /// the group's meta.</summary>
        public static void Ungroup(IEnumerable<WorkoutExerciseDomain> exercisesInDay, string key,
            Dictionary<string, SupersetMetaDomain> supersets)
        {
            foreach (var exercise in exercisesInDay)
                if (exercise.SupersetKey == key) exercise.SupersetKey = null;
            // Remove on a missing key is a no-op, so ungrouping an unknown key changes nothing.
            supersets.Remove(key);
        }

        /// <summary>A superset needs at least two exercises. A group left with
        /// one loses its key and its meta.
        /// Returns the keys that were dissolved, so the caller can report it.</summary>
        public static List<string> AutoDissolveSingletons(List<WorkoutExerciseDomain> exercisesInDay,
            Dictionary<string, SupersetMetaDomain> supersets)
        {
            var lDissolved = new List<string>();
            // Grouping ignores adjacency: two members of one key anywhere in the day count as a
            // valid group.
            foreach (var lGroup in exercisesInDay.Where(x => x.SupersetKey != null).GroupBy(x => x.SupersetKey))
            {
                if (lGroup.Count() == 1)
                {
                    string lKey = lGroup.Key;
                    // Setting SupersetKey here only touches the exercise objects; the sequence
                    // being enumerated is unchanged, so the loop stays valid.
                    foreach (var exercise in lGroup) exercise.SupersetKey = null;
                    supersets.Remove(lKey);
                    lDissolved.Add(lKey);
                }
            }
            return lDissolved;
        }

        /// <summary>Copies the whole group, members and meta, as one new adjacent
        /// block - one copy per selected superset, not one per exercise. Returns
        /// the new key and the copies so the caller can sync them to wherever it
        /// keeps a flat list of every day's exercises.</summary>
        public static (string newKey, List<WorkoutExerciseDomain> copies) Duplicate(
            List<WorkoutExerciseDomain> exercisesInDay, string key,
            Dictionary<string, SupersetMetaDomain> supersets,
            Func<WorkoutExerciseDomain, WorkoutExerciseDomain> cloneExercise, Func<string> newKey)
        {
            var lMembers = exercisesInDay.Where(x => x.SupersetKey == key).ToList();
            // An unknown key gives a null key and no copies, and nothing is added to the day or
            // the meta.
            if (lMembers.Count == 0) return (null, new List<WorkoutExerciseDomain>());

            // The key is drawn once for the whole block, so all copies share one new group.
            string lNewKey = newKey();
            var lCopies = new List<WorkoutExerciseDomain>();
            foreach (var lMember in lMembers)
            {
                var lCopy = cloneExercise(lMember);
                lCopy.SupersetKey = lNewKey;
                lCopies.Add(lCopy);
            }
            // Meta is copied field by field, so editing the copy's rounds or rest leaves the
            // source group alone. Without source meta the copy gets none.
            if (supersets.TryGetValue(key, out var lMeta))
                supersets[lNewKey] = new SupersetMetaDomain { Rounds = lMeta.Rounds, RestSec = lMeta.RestSec };

            // The block goes right after the last member. Example: members at 2 and 4 put the
            // copies at 5 onward, even if another exercise sits at 3.
            int lInsertAt = exercisesInDay.LastIndexOf(lMembers[lMembers.Count - 1]) + 1;
            exercisesInDay.InsertRange(lInsertAt, lCopies);
            return (lNewKey, lCopies);
        }

        /// <summary>The group a new exercise should join at <paramref name="insertIndex"/>,
        /// or null. Only when its neighbours are already linked to each other, so
        /// inserting between two other groups does not silently join them.</summary>
        public static string GroupForPosition(IReadOnlyList<WorkoutExerciseDomain> exercisesInDay, int insertIndex)
        {
            // Index 0 has no previous exercise and an index at or past the end has no next one;
            // either way the result is null.
            var lPrevious = insertIndex - 1 >= 0 && insertIndex - 1 < exercisesInDay.Count ? exercisesInDay[insertIndex - 1] : null;
            var lNext = insertIndex >= 0 && insertIndex < exercisesInDay.Count ? exercisesInDay[insertIndex] : null;
            // Both neighbours must carry the same non-null key, so inserting at a group's edge
            // starts outside it.
            if (lPrevious != null && lPrevious.SupersetKey != null && lPrevious.SupersetKey == lNext?.SupersetKey)
                return lPrevious.SupersetKey;
            return null;
        }
    }
}
