/*
 * Keeps one scheme's exercise rows in an in-memory table, loaded by scheme id or handed in by the
 * caller, and mirrors the table's non-deleted rows as SchemeExercise objects in the base class's
 * Items list. Edits such as adding, removing, moving, superset changes and program renumbering act
 * on the table rows, and ResetList then rebuilds Items from them in program-then-sequence order.
 * Update renumbers each program's rows with ReSequence before writing the table back. Deleting,
 * moving and program renumbering also write to the database directly. UpdateSerialized runs a
 * reload, the caller's changes and Update inside a gate keyed by the scheme id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Data;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer;


namespace Drabezo.TorveNo.BusinessLayer
{
    public class SchemeExercises : BaseEnumerable<SchemeExercise>
    {
        /// <summary>
        /// The rows of record; Items is derived from them, so a change is made on a row and
        /// followed by ResetList to become visible in Items.
        /// </summary>
        private readonly STSCHEMEEXERCISEDataTable mData;
        /// <summary>
        /// Returns a copy of Items taken under Lock, so a caller can iterate it while ResetList
        /// clears and refills Items; the SchemeExercise objects themselves are shared, not copied.
        /// </summary>
        public List<SchemeExercise> GetList
        {
            get
            {
                lock (this.Lock)
                {
                    return this.Items.ToList();
                }
            }
        }

        /// <summary>
        /// Scheme id used for every key lookup and every fill, and stamped onto rows by ReSequence
        /// and AddExercise.
        /// </summary>
        public int mSchemeId;

        public SchemeExercises(ConnectedUser aConnectedUser, int aSchemeId)
            : base(aConnectedUser)
        {
            this.mData = new STSCHEMEEXERCISEDataTable();
            this.mSchemeId = aSchemeId;

            using (var adapter = this.TableAdapters.SchemeExerciseTableAdapter)
            {
                // Loads only this scheme's rows; ResetList builds Items from them before the
                // adapter is disposed.
                adapter.FillBySchemeID(this.mData, aSchemeId);
                this.ResetList();
            }
        }

        /// <summary>
        /// Wraps a table the caller already holds, with no database read; the reference is kept, so
        /// edits made here show up in the caller's table.
        /// </summary>
        public SchemeExercises(ConnectedUser aConnectedUser, int aSchemeId, STSCHEMEEXERCISEDataTable aData)
            : base(aConnectedUser)
        {
            this.mData = aData;
            this.mSchemeId = aSchemeId;

            this.ResetList();
        }

        public STSCHEMEEXERCISEDataTable GetData => this.mData;

        public void PreloadExerciseData()
        {
            // The distinct ids serve only the early return: with no items, none of the four tables
            // is read.
            var Ids = this.Items.Select(x => x.ExerciseId).Distinct().ToList();
            if (Ids.Count == 0)
            {
                return;
            }

            // Each related table is read once in full and then filtered in memory per item, rather
            // than queried per exercise.
            using (var adapter = this.TableAdapters.ExerciseTableAdapter)
            {
                var exercises = adapter.GetData();
                using (var adapterGroups = this.TableAdapters.ExerciseGroupTableAdapter)
                {
                    var groups = adapterGroups.GetData();
                    using (var adapterMuscles = this.TableAdapters.ExerciseMuscleTableAdapter)
                    {
                        var muscles = adapterMuscles.GetData();
                        using (var adapterMaterials = this.TableAdapters.ExerciseMaterialTableAdapter)
                        {
                            var materials = adapterMaterials.GetData();

                            foreach (var item in this.Items)
                            {
                                // Primary-key lookup; when the exercise row is missing the item is
                                // left without an Exercise.
                                var workoutRow = exercises.FindByexercise_id(item.ExerciseId);
                                if (workoutRow != null)
                                {
                                    var workout = new Exercise(this.ConnectedUser, workoutRow);
                                    var aGroups = FilterByExerciseId(groups, item.ExerciseId);
                                    var aMuscles = FilterByExerciseId(muscles, item.ExerciseId);
                                    var aMaterials = FilterByExerciseId(materials, item.ExerciseId);

                                    workout.PreloadAssociations(aGroups, aMuscles, aMaterials);
                                    item.SetExercise(workout);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clone copies the typed table's structure without rows, and ImportRow copies each match
        /// with its values and row state, so the result is a separate table of the same type.
        /// Example: exercise 42 gives the filter expression "exercise_id = 42"; the id is an int,
        /// so the expression is always a plain number.
        /// </summary>
        private static T FilterByExerciseId<T>(T aSource, int aExerciseId)
            where T : DataTable
        {
            T result = (T)aSource.Clone();

            var matches = aSource.Select($"exercise_id = {aExerciseId}");
            foreach (var match in matches)
            {
                result.ImportRow(match);
            }

            return result;
        }

        /// <summary>
        /// With reSequence left true, each program's sequence numbers are made consecutive and
        /// scheme_id is set before the write. WorkoutPerSide.Flush is given every row of the table,
        /// including rows still marked Deleted, and ResetList then rebuilds Items from the saved
        /// rows.
        /// </summary>
        public void Update(bool reSequence = true)
        {
            if (reSequence)
            {
                this.ReSequence();
            }

            using (var adapter = this.TableAdapters.SchemeExerciseTableAdapter)
            {
                adapter.Update(this.GetData);
                BusinessLayer.WorkoutPerSide.Flush(this.ConnectedUser, this.GetData.Rows.Cast<System.Data.DataRow>());
                this.ResetList();
            }
        }

        /// <summary>
        /// Reload throws away any unsaved edits in the table, so aChanges works on current database
        /// rows. The gate is disposed by the using block even when aChanges or Update throws.
        /// </summary>
        public void UpdateSerialized(Action aChanges)
        {
            using (SchemeExerciseGate.Enter(this.ConnectedUser, false, this.mSchemeId))
            {
                this.Reload();
                aChanges();
                this.Update();
            }
        }

        private void Reload()
        {
            // Clearing first drops pending changes and keeps the fill from merging with old rows.
            this.mData.Clear();
            using (var adapter = this.TableAdapters.SchemeExerciseTableAdapter)
            {
                adapter.FillBySchemeID(this.mData, this.mSchemeId);
                this.ResetList();
            }
        }

        /// <summary>
        /// Numbers rows 1, 2, 3 within each program, restarting at 1 whenever program_sequence_no
        /// rises. Example: rows (program 1, seq 2), (1, 5), (2, 3) become (1, 1), (1, 2), (2, 1).
        /// The new numbers stay in memory until Update writes them.
        /// </summary>
        private void ReSequence()
        {
            int seq = 1;
            int prog = 0;
            // An empty filter with this sort gives a snapshot array ordered by program first, so
            // changing sequence_no inside the loop does not reorder it.
            foreach (STSCHEMEEXERCISERow item in this.GetData.Select(string.Empty, "program_sequence_no, sequence_no"))
            {
                if (item.RowState != DataRowState.Deleted)
                {
                    // prog starts at 0, so the first program of 1 or more starts at 1; rows are
                    // sorted ascending, so prog only ever stays the same or rises.
                    if (prog < item.program_sequence_no)
                    {
                        seq = 1;
                    }

                    item.sequence_no = seq;
                    item.scheme_id = this.mSchemeId;

                    var schemeExercise = this.GetList.Where(x => x.SequenceNo == item.sequence_no && x.Program == item.program_sequence_no);
                    if (schemeExercise.Any())
                    {
                        schemeExercise.First().SequenceNo = seq;
                        schemeExercise.First().Program = item.program_sequence_no;
                    }

                    prog = item.program_sequence_no;
                    seq++;
                }
            }
        }

        public bool get_HasExerciseSequence(int aExerciseSequenceNo, int aProgramSequenceNo)
        {
            // A row that is found but marked Deleted counts as absent.
            if (this.GetData.FindByscheme_idsequence_noprogram_sequence_no(this.mSchemeId, aExerciseSequenceNo, aProgramSequenceNo) != null && this.GetData.FindByscheme_idsequence_noprogram_sequence_no(this.mSchemeId, aExerciseSequenceNo, aProgramSequenceNo).RowState != DataRowState.Deleted)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delete followed by AcceptChanges removes the row from the table with no pending delete,
        /// so a later Update sends nothing for it; the database delete below takes its place.
        /// ResetList and ReSequence then close the gap in memory only, and the numbering is saved
        /// on the next Update.
        /// </summary>
        public void DeleteExercise(int aExerciseSequenceNo, int aProgramSequenceNo)
        {
            var row = this.GetData.FindByscheme_idsequence_noprogram_sequence_no(this.mSchemeId, aExerciseSequenceNo, aProgramSequenceNo);
            if (row == null)
            {
                return;
            }

            row.Delete();
            // A row that was only added and never saved is detached by Delete at once, so its
            // state is no longer Deleted and AcceptChanges is skipped.
            if (row.RowState == DataRowState.Deleted)
            {
                row.AcceptChanges();
            }
            using (var conn = this.ConnectedUser.GetConnection())
            {
                DataLayer.DLSchemeExercises.DeleteBySequenceNo(conn, aExerciseSequenceNo, this.mSchemeId, aProgramSequenceNo);
            }

            this.ResetList();
            this.ReSequence();
        }

        /// <summary>
        /// Removes the row from the table and the database as DeleteExercise does, but without
        /// ReSequence, so the slot number stays free; AddExercise can fill it by being passed that
        /// number as aOldSequenceNo.
        /// </summary>
        public void ReplaceExercise(int aExerciseSequenceNo, int aProgramSequenceNo)
        {
            var row = this.GetData.FindByscheme_idsequence_noprogram_sequence_no(this.mSchemeId, aExerciseSequenceNo, aProgramSequenceNo);
            if (row == null)
            {
                return;
            }

            row.Delete();
            if (row.RowState == DataRowState.Deleted)
            {
                row.AcceptChanges();
            }
            using (var conn = this.ConnectedUser.GetConnection())
            {
                DataLayer.DLSchemeExercises.DeleteBySequenceNo(conn, aExerciseSequenceNo, this.mSchemeId, aProgramSequenceNo);
            }

            this.ResetList();
        }

        /// <summary>
        /// Changes only the row in memory; zero or a negative number sets the column to DB null.
        /// Update saves the change.
        /// </summary>
        public void UseSuperset(int aExerciseSequenceNo, int aProgramSequenceNo, int aSuperset)
        {
            var row = this.GetData.FindByscheme_idsequence_noprogram_sequence_no(this.mSchemeId, aExerciseSequenceNo, aProgramSequenceNo);
            if (row == null)
            {
                return;
            }

            if (aSuperset > 0)
            {
                row.superset = aSuperset;
            }
            else
            {
                row.SetsupersetNull();
            }
        }

        /// <summary>
        /// Swaps the sequence numbers of two rows in one program and saves after each step, going
        /// through a negative number so the key (scheme, sequence, program) is never held twice.
        /// Example: moving 2 to 5 sets the row at 5 to -5 and saves, sets the row at 2 to 5 and
        /// saves, then finds the row at -5 again and sets it to 2. Returns false when either row is
        /// missing or the new number is not positive, and true with no write when the numbers are
        /// equal.
        /// </summary>
        public bool MoveExercise(int aSequenceNo, int aProgramSequenceNo, int aNewSequenceNo)
        {
            bool result;
            var row = this.GetData.FindByscheme_idsequence_noprogram_sequence_no(this.mSchemeId, aSequenceNo, aProgramSequenceNo);
            if (row == null)
            {
                return false;
            }

            // This lookup comes before the positive check, so a target of zero or less usually
            // returns false here already.
            var row2 = this.GetData.FindByscheme_idsequence_noprogram_sequence_no(this.mSchemeId, aNewSequenceNo, aProgramSequenceNo);
            if (row2 == null)
            {
                return false;
            }

            if (aNewSequenceNo > 0)
            {
                if (aNewSequenceNo == aSequenceNo)
                {
                    return true;
                }
                using (var adapter = this.TableAdapters.SchemeExerciseTableAdapter)
                {
                    row2.sequence_no = -1 * aNewSequenceNo;
                    // Each adapter.Update writes every pending change in the table, not only these
                    // two rows.
                    adapter.Update(this.GetData);
                    row.sequence_no = aNewSequenceNo;
                    adapter.Update(this.GetData);
                    row2 = this.GetData.FindByscheme_idsequence_noprogram_sequence_no(this.mSchemeId, -1 * aNewSequenceNo, aProgramSequenceNo);
                    row2.sequence_no = aSequenceNo;
                    adapter.Update(this.GetData);
                    result = true;
                }
            }
            else
            {
                return false;
            }

            return result;
        }

        /// <summary>
        /// Builds one new row from up to eight values per list, each index mapped to its numbered
        /// column. Null, zero, negative or blank entries and indexes above 7 are skipped, so those
        /// columns keep their defaults. Without aOldSequenceNo the row gets the table's row count
        /// plus one. Example: six rows, program 2 holding 1, 2, 3; the new row gets 7, sorts after
        /// 3, and ReSequence renumbers it 4. aOldSequenceNo must not already be held in that
        /// program, or adding the row breaks the table's key.
        /// </summary>
        public void AddExercise(
            int aExerciseId,
            int aProgramSequenceNo,
            List<decimal?> aWeight = null,
            List<int?> aSets = null,
            List<string> aRepeats = null,
            int? aLevel = null,
            TimeSpan? aDuration = null,
            TimeSpan? aRest = null,
            string aNote = "",
            int? aSuperset = null,
            int? aOldSequenceNo = null,
            bool IsDayTabMove = false,
            List<TimeSpan?> aRestList = null,
            List<string> aTypeList = null,
            string aRepUnit = null,
            string aWeightUnit = null,
            int? aSupersetRounds = null,
            TimeSpan? aSupersetRest = null,
            List<bool> aPerSideList = null)
        {
            // Each weight goes through ToStoredLoad with the given unit, and only Item1 of the
            // result is kept.
            if (aWeight != null)
                aWeight = aWeight.Select(w => Coach.Domain.UnitRules.ToStoredLoad(w, aWeightUnit).Item1).ToList();
            // A call with a null load is used only for its Item2, which replaces aWeightUnit and
            // is what gets stored in weight_unit below.
            aWeightUnit = Coach.Domain.UnitRules.ToStoredLoad(null, aWeightUnit).Item2;
            var row = this.GetData.NewSTSCHEMEEXERCISERow();

            // Per-side flags are set from aPerSideList before the other columns are filled.
            WorkoutPerSide.SetAll(row, aPerSideList);

            row.exercise_id = aExerciseId;
            row.scheme_id = this.mSchemeId;
            row.note = aNote;
            if (aOldSequenceNo.HasValue)
            {
                row.sequence_no = aOldSequenceNo.Value;
            }
            else
            {
                row.sequence_no = this.GetData.Count + 1;
            }

            row.program_sequence_no = aProgramSequenceNo;
            if (aSuperset.HasValue && aSuperset.Value > 0)
            {
                row.superset = aSuperset.Value;
            }

            if (aSets != null)
            {
                // Index 0 maps to sets and indexes 1 to 7 to sets_2 through sets_8; an index of 8
                // or more matches no case and is ignored.
                for (int i = 0, loopTo = aSets.Count - 1; i <= loopTo; i++)
                {
                    if (aSets[i] != null && aSets[i] > 0)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    row.sets = aSets[i].Value;
                                    break;
                                }

                            case 1:
                                {
                                    row.sets_2 = aSets[i].Value;
                                    break;
                                }

                            case 2:
                                {
                                    row.sets_3 = aSets[i].Value;
                                    break;
                                }

                            case 3:
                                {
                                    row.sets_4 = aSets[i].Value;
                                    break;
                                }

                            case 4:
                                {
                                    row.sets_5 = aSets[i].Value;
                                    break;
                                }

                            case 5:
                                {
                                    row.sets_6 = aSets[i].Value;
                                    break;
                                }

                            case 6:
                                {
                                    row.sets_7 = aSets[i].Value;
                                    break;
                                }

                            case 7:
                                {
                                    row.sets_8 = aSets[i].Value;
                                    break;
                                }
                        }
                    }
                }
            }

            if (aWeight != null)
            {
                for (int i = 0, loopTo1 = aWeight.Count - 1; i <= loopTo1; i++)
                {
                    // The positive check runs on the converted load, not on the value the caller
                    // passed.
                    if (aWeight[i] != null && aWeight[i] > 0m)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    row.weight = aWeight[i].Value;
                                    break;
                                }

                            case 1:
                                {
                                    row.weight_2 = aWeight[i].Value;
                                    break;
                                }

                            case 2:
                                {
                                    row.weight_3 = aWeight[i].Value;
                                    break;
                                }

                            case 3:
                                {
                                    row.weight_4 = aWeight[i].Value;
                                    break;
                                }

                            case 4:
                                {
                                    row.weight_5 = aWeight[i].Value;
                                    break;
                                }

                            case 5:
                                {
                                    row.weight_6 = aWeight[i].Value;
                                    break;
                                }

                            case 6:
                                {
                                    row.weight_7 = aWeight[i].Value;
                                    break;
                                }

                            case 7:
                                {
                                    row.weight_8 = aWeight[i].Value;
                                    break;
                                }
                        }
                    }
                }
            }

            if (aRepeats != null)
            {
                for (int i = 0, loopTo2 = aRepeats.Count - 1; i <= loopTo2; i++)
                {
                    // Repeat values are strings and are stored as given; only null, empty or
                    // whitespace entries are skipped.
                    if (!string.IsNullOrWhiteSpace(aRepeats[i]))
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    row.number = aRepeats[i];
                                    break;
                                }

                            case 1:
                                {
                                    row.number_2 = aRepeats[i];
                                    break;
                                }

                            case 2:
                                {
                                    row.number_3 = aRepeats[i];
                                    break;
                                }

                            case 3:
                                {
                                    row.number_4 = aRepeats[i];
                                    break;
                                }

                            case 4:
                                {
                                    row.number_5 = aRepeats[i];
                                    break;
                                }

                            case 5:
                                {
                                    row.number_6 = aRepeats[i];
                                    break;
                                }

                            case 6:
                                {
                                    row.number_7 = aRepeats[i];
                                    break;
                                }

                            case 7:
                                {
                                    row.number_8 = aRepeats[i];
                                    break;
                                }
                        }
                    }
                }
            }

            if (aTypeList != null)
            {
                for (int i = 0, loopTo3 = aTypeList.Count - 1; i <= loopTo3; i++)
                {
                    // Type values follow the same index-to-column mapping and blank rule as the
                    // repeats.
                    if (!string.IsNullOrWhiteSpace(aTypeList[i]))
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    row.type = aTypeList[i];
                                    break;
                                }

                            case 1:
                                {
                                    row.type_2 = aTypeList[i];
                                    break;
                                }

                            case 2:
                                {
                                    row.type_3 = aTypeList[i];
                                    break;
                                }

                            case 3:
                                {
                                    row.type_4 = aTypeList[i];
                                    break;
                                }

                            case 4:
                                {
                                    row.type_5 = aTypeList[i];
                                    break;
                                }

                            case 5:
                                {
                                    row.type_6 = aTypeList[i];
                                    break;
                                }

                            case 6:
                                {
                                    row.type_7 = aTypeList[i];
                                    break;
                                }

                            case 7:
                                {
                                    row.type_8 = aTypeList[i];
                                    break;
                                }
                        }
                    }
                }
            }

            if (aDuration.HasValue)
            {
                // Any positive duration passes: 30 seconds is 0.5 minutes and is stored.
                if (aDuration.Value.TotalMinutes > 0d)
                {
                    row.duration = aDuration.Value;
                }
            }

            if (aLevel != null && aLevel > 0)
            {
                row.level = aLevel.Value;
            }

            // aRest fills time_rest, but a non-null first entry in aRestList below overwrites it.
            if (aRest.HasValue)
            {
                if (aRest.Value.TotalMinutes > 0d)
                {
                    row.time_rest = aRest.Value;
                }
            }

            if (aRestList != null)
            {
                for (int i = 0, loopTo4 = aRestList.Count - 1; i <= loopTo4; i++)
                {
                    // Unlike the other lists, rest entries are checked only for null, so a zero
                    // duration is stored.
                    if (aRestList[i] != null)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    row.time_rest = aRestList[i].Value;
                                    break;
                                }

                            case 1:
                                {
                                    row.time_rest_2 = aRestList[i].Value;
                                    break;
                                }

                            case 2:
                                {
                                    row.time_rest_3 = aRestList[i].Value;
                                    break;
                                }

                            case 3:
                                {
                                    row.time_rest_4 = aRestList[i].Value;
                                    break;
                                }

                            case 4:
                                {
                                    row.time_rest_5 = aRestList[i].Value;
                                    break;
                                }

                            case 5:
                                {
                                    row.time_rest_6 = aRestList[i].Value;
                                    break;
                                }

                            case 6:
                                {
                                    row.time_rest_7 = aRestList[i].Value;
                                    break;
                                }

                            case 7:
                                {
                                    row.time_rest_8 = aRestList[i].Value;
                                    break;
                                }
                        }
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(aRepUnit))
            {
                row.rep_unit = aRepUnit;
            }

            if (!string.IsNullOrWhiteSpace(aWeightUnit))
            {
                row.weight_unit = aWeightUnit;
            }

            // Superset rounds and rest are stored as given, including zero.
            if (aSupersetRounds.HasValue)
            {
                row.superset_rounds = aSupersetRounds.Value;
            }

            if (aSupersetRest.HasValue)
            {
                row.superset_rest = aSupersetRest.Value;
            }

            // The row is added in the Added state and reaches the database on the next Update.
            this.GetData.AddSTSCHEMEEXERCISERow(row);
            // A day-tab move keeps the sequence numbers exactly as set above.
            if (!IsDayTabMove)
            {
                this.ReSequence();
            }

            this.ResetList();
        }

        /// <summary>
        /// Deletes the program's rows in the database first. Removing rows from the table does not
        /// queue deletes, so a later Update sends nothing for them.
        /// </summary>
        public void Delete(int aProgram)
        {
            // The database delete runs first, before the table rows are removed.
            using (var conn = this.ConnectedUser.GetConnection())
            {
                DataLayer.DLSchemeExercises.DeleteBySchemeIdProgram(conn, this.mSchemeId, aProgram);
            }

            int rowCount = this.GetData.Rows.Count;
            int deleted = 0;
            // rowCount is taken before the loop, and each removal shifts later rows down by one,
            // so i - deleted points at the next unchecked row. Example: programs [1, 2, 2, 3] with
            // aProgram 2: i=1 removes index 1, then i=2 reads index 1 (the second 2) and removes
            // it, and i=3 reads index 1, which is the program-3 row.
            for (int i = 0; i < rowCount; i++)
            {
                var row = this.GetData[i - deleted];
                if (row.program_sequence_no == aProgram)
                {
                    this.GetData.Rows.Remove(row);
                    deleted++;
                }
            }

            this.ResetList();
        }

        /// <summary>
        /// Under Lock, replaces Items with new SchemeExercise objects built from the non-deleted
        /// rows in program-then-sequence order; the old objects are dropped, so any change held
        /// only on them is lost.
        /// </summary>
        private void ResetList()
        {
            lock (this.Lock)
            {
                this.Items.Clear();
                foreach (STSCHEMEEXERCISERow item in this.GetData.Select(string.Empty, "program_sequence_no, sequence_no"))
                {
                    if (item.RowState != DataRowState.Deleted)
                    {
                        var schemeExercise = new SchemeExercise(this.ConnectedUser, item);
                        this.Items.Add(schemeExercise);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the program numbers used by the exercise rows and by the scheme's day rows, and
        /// maps them in ascending order to 1 through n so both tables stay aligned. Example:
        /// exercises use {1, 4} and days use {1, 2, 4, 7}; then 1→1, 2→2, 4→3 and 7→4.
        /// </summary>
        public void ResequenceExercisesProgramId()
        {
            using (var scheme = this.TableAdapters.SchemeDayTableAdapter)
            {
                var schemeDays = new DLFitness.STSCHEMEDAYDataTable();
                scheme.FillBySchemeId(schemeDays, this.mSchemeId);

                var uniquePrograms = new SortedSet<int>();

                // Deleted rows are skipped here and below because their current values cannot be
                // read.
                foreach (var item in this.GetData.Where(x => x.RowState != DataRowState.Deleted))
                {
                    uniquePrograms.Add(item.program_sequence_no);
                }

                foreach (var item in schemeDays)
                {
                    uniquePrograms.Add(item.program_sequence_no);
                }

                var programMapping = new Dictionary<int, int>();
                int nextProgram = 1;
                foreach (var originalProgram in uniquePrograms)
                {
                    programMapping[originalProgram] = nextProgram++;
                }

                var changedSchemeExercises = new List<DLFitness.STSCHEMEEXERCISERow>();
                // With program numbers of 1 or more, no program moves up, and going through the
                // rows in ascending order frees each target number before another row takes it,
                // both in the table's key and in the rows sent to the database.
                foreach (var item in this.GetData.Where(x => x.RowState != DataRowState.Deleted).OrderBy(x => x.program_sequence_no))
                {
                    if (programMapping[item.program_sequence_no] != item.program_sequence_no)
                    {
                        item.program_sequence_no = programMapping[item.program_sequence_no];
                        changedSchemeExercises.Add(item);
                    }
                }

                var changedSchemeDays = new List<DLFitness.STSCHEMEDAYRow>();
                foreach (var item in schemeDays.OrderBy(x => x.program_sequence_no))
                {
                    if (programMapping[item.program_sequence_no] != item.program_sequence_no)
                    {
                        item.program_sequence_no = programMapping[item.program_sequence_no];
                        changedSchemeDays.Add(item);
                    }
                }

                using (var adapter = this.TableAdapters.SchemeExerciseTableAdapter)
                {
                    // Renumbered rows are written first; the full-table Update that follows writes
                    // any other pending changes, and rows already saved are not sent again.
                    if (changedSchemeExercises.Count > 0)
                    {
                        adapter.Update(changedSchemeExercises.Cast<DataRow>().ToArray());
                    }

                    adapter.Update(this.GetData);
                }

                // Day rows are written only when one changed, using the adapter that filled them.
                if (changedSchemeDays.Count > 0)
                {
                    scheme.Update(changedSchemeDays.Cast<DataRow>().ToArray());
                }

                this.ResetList();
            }
        }
    }
}
