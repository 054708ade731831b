/*
 * Loads a list of exercises as Exercise objects sorted by description. With no filters it reads
 * the full table through the adapter. With any filter it builds a WHERE clause as text and fills
 * the table through DLExerciseSearch, keeping active exercises only. The table and the list are
 * swapped together under Lock. The bulk lookups return linked group, material or muscle ids per
 * exercise from one query over the given ids, or over the listed exercises when none are given.
 */
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Exercises : BaseEnumerable<Exercise>
    {
        /// <summary>
        /// Replaced together with Items under Lock in Refresh, so GetData matches the listed
        /// exercises.
        /// </summary>
        private STEXERCISEDataTable _data;

        private readonly string _nameFilter;
        private readonly string _groupFilter;
        private readonly string _muscleFilter;
        private readonly string _materialFilter;
        private readonly int _levelFilter;

        /// <summary>
        /// The filters are fixed at construction, and Refresh is private, so a different search
        /// needs a new instance.
        /// </summary>
        public Exercises(ConnectedUser connectedUser, string nameFilter = "", string groupIdFilter = "", string muscleIdFilter = "", string materialFilter = "", int levelFilter = 0) : base(connectedUser)
        {
            _nameFilter = nameFilter;
            _groupFilter = groupIdFilter;
            _muscleFilter = muscleIdFilter;
            _materialFilter = materialFilter;
            _levelFilter = levelFilter;
            Refresh();
        }

        public STEXERCISEDataTable GetData()
        {
            lock (Lock) { return _data; }
        }

        /// <summary>
        /// Group ids per exercise in one query. aExerciseIds null = all exercises in this listing.
        /// </summary>
        public Dictionary<int, List<int>> GetGroupIdsByExercise(IEnumerable<int> aExerciseIds = null)
        {
            return GetBulkIdMap("STEXERCISEGROUP", aExerciseIds);
        }

        public Dictionary<int, List<int>> GetMaterialIdsByExercise(IEnumerable<int> aExerciseIds = null)
        {
            return GetBulkIdMap("STEXERCISEMATERIAL", aExerciseIds);
        }

        public Dictionary<int, List<int>> GetMuscleIdsByExercise(IEnumerable<int> aExerciseIds = null)
        {
            return GetBulkIdMap("STEXERCISEMUSCLE", aExerciseIds);
        }

        private Dictionary<int, List<int>> GetBulkIdMap(string aLinkTable, IEnumerable<int> aExerciseIds = null)
        {
            List<int> ids;
            if (aExerciseIds != null)
            {
                // Duplicates are removed before querying. An empty list returns an empty map
                // without a query, unlike null.
                ids = aExerciseIds.Distinct().ToList();
            }
            else
            {
                ids = new List<int>();
                lock (Lock)
                {
                    // The ids are copied under Lock so a concurrent Refresh cannot swap Items
                    // mid-loop.
                    foreach (Exercise exc in Items) { ids.Add(exc.Id); }
                }
            }
            if (ids.Count == 0) { return new Dictionary<int, List<int>>(); }

            using (SqlConnection sqlConnection = ConnectedUser.GetConnection())
            {
                return new DLExerciseSearch(sqlConnection).GetLinkedIdsByExercise(aLinkTable, ids);
            }
        }

        private void Refresh()
        {
            STEXERCISEDataTable exercises;
            // When any search filter is applied, run the server-side query instead of the
            // generic full-table SELECT.
            if (!string.IsNullOrWhiteSpace(_nameFilter) || !string.IsNullOrWhiteSpace(_groupFilter) ||
                !string.IsNullOrWhiteSpace(_muscleFilter) || !string.IsNullOrWhiteSpace(_materialFilter) || _levelFilter > 0)
            {
                exercises = SearchExercises(_nameFilter, _groupFilter, _muscleFilter, _materialFilter, _levelFilter);
            }
            else
            {
                using (STEXERCISETableAdapter adapter = TableAdapters.ExerciseTableAdapter)
                {
                    exercises = adapter.GetData();
                }
            }

            // The rows are sorted again in memory with the default string comparison, which can
            // order differently from the database collation.
            var tmpItems = exercises.Cast<STEXERCISERow>()
                .OrderBy(r => r.description)
                .Select(r => new Exercise(this.ConnectedUser, r)).ToList();

            lock (Lock) { _data = exercises; Items = tmpItems; }
        }

        private STEXERCISEDataTable SearchExercises(string name, string group, string muscle, string material, int level)
        {
            using (SqlConnection sqlConnection = ConnectedUser.GetConnection())
            {
                var search = new DLExerciseSearch(sqlConnection);

                // Names are matched case- and accent-insensitively.
                string whereClasuse = "WHERE active = 1 ";
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // The name is trimmed and single quotes are doubled so it stays inside the
                    // literal. For example, farmer's walk becomes '%farmer''s walk%'.
                    whereClasuse = whereClasuse + " AND (description COLLATE Latin1_General_CI_AI LIKE '%" + name.Trim().Replace("'", "''") + "%' COLLATE Latin1_General_CI_AI) ";
                }

                if (level > 0)
                {
                    // The level is an int, so it is inlined directly.
                    whereClasuse += $" AND Level = {level}";
                }
                // The group/muscle/material filters arrive as comma-separated id strings
                // and are inlined into the WHERE clause. Only append them when the value is
                // strictly numeric so the inlined string can never carry free text.
                if (IsSafeIdList(group))
                {
                    // Trailing commas are cut, so "3,7," becomes IN (3,7).
                    whereClasuse = whereClasuse + " AND exercise_id IN (SELECT exercise_id FROM Fitness.STEXERCISEGROUP WHERE group_id IN (" + group.TrimEnd(',') + "))";
                }
                if (IsSafeIdList(muscle))
                {
                    whereClasuse = whereClasuse + " AND exercise_id IN (SELECT exercise_id FROM Fitness.STEXERCISEMUSCLE WHERE muscle_id IN (" + muscle.TrimEnd(',') + "))";
                }
                if (IsSafeIdList(material))
                {
                    whereClasuse = whereClasuse + " AND exercise_id IN (SELECT exercise_id FROM Fitness.STEXERCISEMATERIAL WHERE material_id IN (" + material.TrimEnd(',') + "))";
                }
                // The ORDER BY is appended to the same text, which FillByParms receives whole.
                whereClasuse += " ORDER BY description";

                var exercises = new STEXERCISEDataTable();
                search.FillByParms(whereClasuse, exercises);
                return exercises;
            }
        }

        /// <summary>
        /// True when the supplied filter value is not empty and holds only digits, commas and
        /// spaces — i.e. safe to inline as a numeric list inside IN (...).
        /// </summary>
        private static bool IsSafeIdList(string aValue)
        {
            // A blank value returns false, which drops that filter. "3, 7" passes, while "3;7" or
            // "a" fails.
            if (string.IsNullOrWhiteSpace(aValue)) { return false; }
            foreach (char c in aValue)
            {
                if (!char.IsDigit(c) && c != ',' && c != ' ') { return false; }
            }
            return true;
        }
    }
}
