/*
 * Keeps the exercises of one member scheme as a typed DataTable together with a list of
 * MemberSchemeExercise items built from that table. Rows are loaded by scheme id and edited in
 * memory by the add, superset and sequence methods. Update writes them back through the table
 * adapter, and by default it first renumbers the exercises inside each program. Some deletes go
 * straight to the database through DLMemberSchemeExercises and then remove the rows from the
 * table, so the adapter has nothing left to send for them. Rows are found by scheme id, exercise
 * sequence number and program sequence number, so the methods that swap numbers park rows on
 * temporary values and save between steps. After each change to the table, BuildItems runs so that
 * Items matches the table again.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using Enumerable = System.Linq.Enumerable;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberSchemeExercises : BaseEnumerable<MemberSchemeExercise>
    {
        /// <summary>
        /// The table is the source of truth; Items is only a sorted projection of its rows that are
        /// not deleted, rebuilt by BuildItems.
        /// </summary>
        private readonly STMEMBERSCHEMEEXERCISEDataTable _data;
        /// <summary>
        /// Used as the first part of every composite-key lookup and for every scheme-wide load and
        /// delete.
        /// </summary>
        private int _memberSchemeId;

        public int MemberSchemeId
        {
            get { return _memberSchemeId; }
        }

        public STMEMBERSCHEMEEXERCISEDataTable MemberSchemeExercisesData
        {
            get { return _data; }
        }

        /// <summary>
        /// Loads every row of the given scheme from the database into a new table and builds Items
        /// from it straight away.
        /// </summary>
        public MemberSchemeExercises(ConnectedUser aConnectedUser, int aMemberSchemeId) : base(aConnectedUser)
        {
            _data = new STMEMBERSCHEMEEXERCISEDataTable();
            _memberSchemeId = aMemberSchemeId;

            using (var lAdapter = TableAdapters.MemberSchemeExerciseTableAdapter)
            {
                lAdapter.FillByMemberSchemeId(_data, aMemberSchemeId);
                BuildItems();
            }
        }

        /// <summary>
        /// Wraps a table the caller already owns instead of loading one, so edits made here land in
        /// the caller's table as well.
        /// </summary>
        public MemberSchemeExercises(ConnectedUser aConnectedUser, int aMemberSchemeId,
            STMEMBERSCHEMEEXERCISEDataTable aData) : base(aConnectedUser)
        {
            _data = aData;
            _memberSchemeId = aMemberSchemeId;

            BuildItems();
        }

        /// <summary>
        /// Attaches a fully loaded Exercise to each item whose exercise row is found. The early
        /// return skips all database reads when there are no items.
        /// </summary>
        public void PreloadExerciseData()
        {
            if (Items.Select(x => x.ExerciseId).Distinct().ToList().Count == 0)
            {
                return;
            }
            // Each of the four lookup tables is read in full once, and then filtered in memory for
            // each item. This avoids one query per exercise.
            using (var lExAdapter = TableAdapters.ExerciseTableAdapter)
            {
                var lExerciseData = lExAdapter.GetData();
                using (var lEgAdapter = TableAdapters.ExerciseGroupTableAdapter)
                {
                    var lEgData = lEgAdapter.GetData();
                    using (var lEmAdapter = TableAdapters.ExerciseMuscleTableAdapter)
                    {
                        var lEmData = lEmAdapter.GetData();
                        using (var lemAdapter = TableAdapters.ExerciseMaterialTableAdapter)
                        {
                            var lemData = lemAdapter.GetData();

                            foreach (MemberSchemeExercise lMemberSchemeExercise in Items)
                            {
                                // An item whose exercise id has no matching row is left without an
                                // exercise and gets no error.
                                var lExRow = lExerciseData.FindByexercise_id(lMemberSchemeExercise.ExerciseId);
                                if (lExRow != null)
                                {
                                    var lExercise = new Exercise(ConnectedUser, lExRow);

                                    lExercise.PreloadAssociations(FilterByExerciseId(lEgData, lMemberSchemeExercise.ExerciseId), FilterByExerciseId(lEmData, lMemberSchemeExercise.ExerciseId), FilterByExerciseId(lemData, lMemberSchemeExercise.ExerciseId));
                                    lMemberSchemeExercise.SetExercise(lExercise);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clone copies only the schema, including the typed table class, so the cast to T holds
        /// and the result starts empty. ImportRow then copies each matching row with its values and
        /// row state. For exercise id 7 the filter expression is "exercise_id = 7".
        /// </summary>
        private static T FilterByExerciseId<T>(T aSource, int aExerciseId) where T : DataTable
        {
            var lResult = (T) aSource.Clone();
            foreach (DataRow lRow in aSource.Select(string.Format("exercise_id = {0}", aExerciseId)))
            {
                lResult.ImportRow(lRow);
            }

            return lResult;
        }

        /// <summary>
        /// Runs under the shared Lock so that readers such as
        /// GetMemberSchemeExercisesByProgramSequenceId never see a half-built list. For example,
        /// rows with (program, exercise) of (2,1), (1,2) and (1,1) become items in the order (1,1),
        /// (1,2), (2,1).
        /// </summary>
        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();

                foreach (STMEMBERSCHEMEEXERCISERow lDataRow in _data.Select("", "program_sequence_no, exercise_sequence_no"))
                {
                    if (lDataRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new MemberSchemeExercise(ConnectedUser, lDataRow));
                    }
                }
            }
        }

        /// <summary>
        /// Pass false when the caller is moving rows through temporary numbers, because ReSequence
        /// would otherwise renumber those rows before they are saved.
        /// </summary>
        public void Update(bool reSequence = true)
        {
            if (reSequence)
            {
                ReSequence();
            }

            using (var lAdapter = TableAdapters.MemberSchemeExerciseTableAdapter)
            {
                // The adapter sends the pending inserts, updates and deletes. Items are rebuilt
                // after the save so that they reflect the saved table.
                lAdapter.Update(MemberSchemeExercisesData);
                WorkoutPerSide.Flush(ConnectedUser,
                    MemberSchemeExercisesData.Rows.Cast<DataRow>());
                BuildItems();
            }
        }

        /// <summary>
        /// Applies schema modifications inside the scheme exercise gate. Prior to running the supplied
        /// delegate, every schema-exercise row for this schema is reloaded from the database so that the aggregate's
        /// in-memory DataTable reflects the committed state. Afterwards all rows are written back via Update.
        /// </summary>
        public void UpdateSerialized(System.Action aChanges)
        {
            using (SchemeExerciseGate.Enter(ConnectedUser, true, _memberSchemeId))
            {
                // Reload discards any unsaved edits in this object's table, so changes must be
                // made inside aChanges and not before the call.
                Reload();
                aChanges();

                Update();
            }
        }

        /// <summary>
        /// Clear empties the table before the fill, so rows are replaced and not merged or
        /// duplicated.
        /// </summary>
        private void Reload()
        {
            _data.Clear();
            using (var lAdapter = TableAdapters.MemberSchemeExerciseTableAdapter)
            {
                lAdapter.FillByMemberSchemeId(_data, _memberSchemeId);
                BuildItems();
            }
        }

        /// <summary>
        /// Renumbers exercise_sequence_no from 1 inside each program and only changes the table,
        /// not the database. The rows are sorted by program, so a larger program number marks the
        /// start of the next program and resets the counter. For example, program 1 with numbers 2
        /// and 5 and program 2 with number 3 become 1, 2 and 1.
        /// </summary>
        private void ReSequence()
        {
            //Sorting
            var lSeqNo = 1;
            var lLastProgram = 0;
            var lRows = MemberSchemeExercisesData.Select("", "program_sequence_no, exercise_sequence_no");
            for (var i = 0; i < lRows.Length; i++)
            {
                var lExRow = (STMEMBERSCHEMEEXERCISERow) lRows[i];
                if (lExRow.RowState != DataRowState.Deleted)
                {
                    if (lLastProgram < lExRow.program_sequence_no)
                    {
                        lSeqNo = 1;
                    }

                    lExRow.exercise_sequence_no = lSeqNo;
                    // The item is looked up with the number the row has just been given.
                    var lExItem = Items.FirstOrDefault(x =>
                        x.Program == lExRow.program_sequence_no && x.SequenceNo == lExRow.exercise_sequence_no);
                    if (lExItem != null)
                    {
                        if (lExItem.SequenceNo != lSeqNo)
                        {
                            lExItem.SequenceNo = lSeqNo;
                        }
                    }

                    lLastProgram = lExRow.program_sequence_no;
                    lSeqNo++;
                }
            }
        }

        public string GetExerciseNotation(int sequenceNo)
        {
            return MemberSchemeExercisesData.Select("", "program_sequence_no, exercise_sequence_no").Length.ToString();
        }

        /// <summary>
        /// Returns a new list built under the lock, so callers can enumerate it while Items is
        /// rebuilt.
        /// </summary>
        public System.Collections.Generic.List<MemberSchemeExercise> GetMemberSchemeExercisesByProgramSequenceId(
            int programSeqNo)
        {
            lock (Lock)
            {
                return Items.Where(x => x.Program == programSeqNo).ToList();
            }
        }

        /// <summary>
        /// A row that is marked deleted but not yet saved counts as absent.
        /// </summary>
        public bool HasExercise(int exerciseSequenceNo, int programSequenceNo)
        {
            var lExercise = MemberSchemeExercisesData.FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(
                _memberSchemeId, exerciseSequenceNo, programSequenceNo);
            return lExercise != null && lExercise.RowState != DataRowState.Deleted;
        }

        /// <summary>
        /// Delete followed by AcceptChanges detaches a saved row, so a later adapter Update will
        /// not try to delete it again. A row that was never saved is detached by Delete itself and
        /// skips AcceptChanges. The database row is then removed directly. The renumbering that
        /// follows changes only the table until Update runs.
        /// </summary>
        public void DeleteExercise(int exerciseSequenceNo, int programSequenceNo)
        {
            var lExercise = MemberSchemeExercisesData.FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(
                _memberSchemeId, exerciseSequenceNo, programSequenceNo);
            if (lExercise != null)
            {
                lExercise.Delete();
                if (lExercise.RowState == DataRowState.Deleted)
                {
                    lExercise.AcceptChanges();
                }
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    DLMemberSchemeExercises.DeleteBySequenceNo(lConnection, _memberSchemeId, exerciseSequenceNo,
                        programSequenceNo);
                }

                BuildItems();
                ReSequence();
            }
        }

        /// <summary>
        /// Works like DeleteExercise but does not renumber. The gap at exerciseSequenceNo stays
        /// open, so a replacement can be added with aOldSequenceNo set to that number.
        /// </summary>
        public void ReplaceExercise(int exerciseSequenceNo, int programSequenceNo)
        {
            var lExercise = MemberSchemeExercisesData.FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(
                _memberSchemeId, exerciseSequenceNo, programSequenceNo);
            if (lExercise != null)
            {
                lExercise.Delete();
                if (lExercise.RowState == DataRowState.Deleted)
                {
                    lExercise.AcceptChanges();
                }
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    DLMemberSchemeExercises.DeleteBySequenceNo(lConnection, _memberSchemeId, exerciseSequenceNo,
                        programSequenceNo);
                }

                BuildItems();
            }
        }

        /// <summary>
        /// The rows of program A move to -1 and that is saved. The rows of program B move to A and
        /// that is saved. Then the rows at -1 move to B. The last step only changes the table; it
        /// reaches the database on the next Update. Each save passes false so that ReSequence does
        /// not run in between.
        /// </summary>
        public void SwapDayOrder(int aProgramA, int aProgramB)
        {
            //Set to temp value to prevent duplicate SequenceNo-ProgramNo combination.
            foreach (var lRow in MemberSchemeExercisesData)
            {
                if (lRow.RowState != DataRowState.Deleted && lRow.program_sequence_no == aProgramA)
                {
                    lRow.program_sequence_no = -1;
                }
            }

            Update(false);
            foreach (var lRow in MemberSchemeExercisesData)
            {
                if (lRow.RowState != DataRowState.Deleted && lRow.program_sequence_no == aProgramB)
                {
                    lRow.program_sequence_no = aProgramA;
                }
            }

            Update(false);
            foreach (var lRow in MemberSchemeExercisesData)
            {
                if (lRow.RowState != DataRowState.Deleted && lRow.program_sequence_no == -1)
                {
                    lRow.program_sequence_no = aProgramB;
                }
            }
        }

        /// <summary>
        /// A superset of zero or less clears the column. Nothing is saved until Update.
        /// </summary>
        public void UseSuperset(int sequenceNo, int programSequenceNo, int superset)
        {
            var lExercise = MemberSchemeExercisesData.FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(
                _memberSchemeId, sequenceNo, programSequenceNo);
            if (lExercise == null)
            {
                return;
            }

            if (superset > 0)
            {
                lExercise.superset = superset;
            }
            else
            {
                lExercise.SetsupersetNull();
            }
        }

        /// <summary>
        /// A rounds value that is null, zero or negative clears the column. A rest value that is
        /// null clears it, while zero is stored as a zero-length TimeSpan. Nothing is saved until
        /// Update.
        /// </summary>
        public void UpdateSupersetSettings(int sequenceNo, int programSequenceNo, int? rounds, int? restSeconds)
        {
            var lExercise = MemberSchemeExercisesData.FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(
                _memberSchemeId, sequenceNo, programSequenceNo);
            if (lExercise == null)
            {
                return;
            }

            if (rounds.HasValue && rounds.Value > 0)
            {
                lExercise.superset_rounds = rounds.Value;
            }
            else
            {
                lExercise.Setsuperset_roundsNull();
            }

            if (restSeconds.HasValue)
            {
                lExercise.superset_rest = System.TimeSpan.FromSeconds(restSeconds.Value);
            }
            else
            {
                lExercise.Setsuperset_restNull();
            }
        }

        /// <summary>
        /// Swaps two exercises inside one program through a negative temporary number, saving after
        /// each step so that no two rows share a key at any moment. For example, moving 2 to 4 sets
        /// row 4 to -4, then row 2 to 4, then the old row 4 to 2. The method returns false, and
        /// changes nothing, unless both rows exist. It does not rebuild Items afterwards.
        /// </summary>
        public bool MoveExercise(int sequenceNo, int programSequenceNo, int newSequenceNo)
        {
            var lExercise = MemberSchemeExercisesData.FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(
                _memberSchemeId, sequenceNo, programSequenceNo);
            var lExchange = MemberSchemeExercisesData.FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(
                _memberSchemeId, newSequenceNo, programSequenceNo);
            if (lExercise == null || lExchange == null)
            {
                return false;
            }

            using (var lDataAdapter = this.TableAdapters.MemberSchemeExerciseTableAdapter)
            {
                lExchange.exercise_sequence_no = -1 * newSequenceNo;
                lDataAdapter.Update(MemberSchemeExercisesData);

                lExercise.exercise_sequence_no = newSequenceNo;
                lDataAdapter.Update(MemberSchemeExercisesData);

                lExchange.exercise_sequence_no = sequenceNo;
                lDataAdapter.Update(MemberSchemeExercisesData);
                return true;
            }
        }

        public void AddExercise(int aExerciseId, int aProgramSequenceNo, System.Collections.Generic.List<decimal?>
            aWeight = null, System.Collections.Generic.List<int?> aSets = null, System.Collections.Generic.List<string>
        aRepeats = null, int? aLevel = null, System.TimeSpan? aDuration = null, System.TimeSpan? aRest = null, string
            aNote = "", int? aSuperset = null, int? aOldSequenceNo = null, System.Collections.Generic.List<System.TimeSpan?
        > aRestList = null, System.Collections.Generic.List<string> aTypeList = null, string aRepUnit = null, string
            aWeightUnit = null, int? aSupersetRounds = null, System.TimeSpan? aSupersetRest = null, System.Collections
                                      .Generic.List<bool> aPerSideList = null)
        {
            // The new row is detached until the duplicate check at the end adds it.
            var lRow = MemberSchemeExercisesData.NewSTMEMBERSCHEMEEXERCISERow();
            WorkoutPerSide.SetAll(lRow, aPerSideList);
            lRow.exercise_id = aExerciseId;
            if (aOldSequenceNo.HasValue)
            {
                lRow.exercise_sequence_no = aOldSequenceNo.Value;
            }
            else
            {
                // The number is one past the row count of the table. For example, a table with 3
                // rows gives the new row number 4.
                lRow.exercise_sequence_no = MemberSchemeExercisesData.Count + 1;
            }

            lRow.program_sequence_no = aProgramSequenceNo;
            lRow.memberscheme_id = _memberSchemeId;
            lRow.note = aNote;


            if (aSets != null)
            {
                // List positions 0 to 7 map to the sets columns sets to sets_8. Entries that are
                // null, zero or negative, and positions past 7, leave their columns unset.
                for (var i = 0; i <= aSets.Count - 1; i++)
                {
                    if (aSets[i] != null)
                    {
                        if (aSets[i] != null && aSets[i] > 0)
                        {
                            switch (i)
                            {
                                case 0:
                                    lRow.sets = aSets[i].Value;
                                    break;
                                case 1:
                                    lRow.sets_2 = aSets[i].Value;
                                    break;
                                case 2:
                                    lRow.sets_3 = aSets[i].Value;
                                    break;
                                case 3:
                                    lRow.sets_4 = aSets[i].Value;
                                    break;
                                case 4:
                                    lRow.sets_5 = aSets[i].Value;
                                    break;
                                case 5:
                                    lRow.sets_6 = aSets[i].Value;
                                    break;
                                case 6:
                                    lRow.sets_7 = aSets[i].Value;
                                    break;
                                case 7:
                                    lRow.sets_8 = aSets[i].Value;
                                    break;
                            }
                        }
                    }
                }
            }

            if (aWeight != null)
            {
                // Same position mapping as the sets list, onto weight to weight_8. Only values
                // above zero are stored.
                for (var i = 0; i <= aWeight.Count - 1; i++)
                {
                    if (aWeight[i] != null)
                    {
                        if (aWeight[i] != null && aWeight[i] > 0.0M)
                        {
                            switch (i)
                            {
                                case 0:
                                    lRow.weight = aWeight[i].Value;
                                    break;
                                case 1:
                                    lRow.weight_2 = aWeight[i].Value;
                                    break;
                                case 2:
                                    lRow.weight_3 = aWeight[i].Value;
                                    break;
                                case 3:
                                    lRow.weight_4 = aWeight[i].Value;
                                    break;
                                case 4:
                                    lRow.weight_5 = aWeight[i].Value;
                                    break;
                                case 5:
                                    lRow.weight_6 = aWeight[i].Value;
                                    break;
                                case 6:
                                    lRow.weight_7 = aWeight[i].Value;
                                    break;
                                case 7:
                                    lRow.weight_8 = aWeight[i].Value;
                                    break;
                            }
                        }
                    }
                }
            }

            if (aRepeats != null)
            {
                // Repeat texts map by position onto number to number_8. Entries that are null,
                // empty or only whitespace are skipped.
                for (var i = 0; i <= aRepeats.Count - 1; i++)
                {
                    if (!string.IsNullOrWhiteSpace(aRepeats[i]))
                    {
                        switch (i)
                        {
                            case 0:
                                lRow.number = aRepeats[i];
                                break;
                            case 1:
                                lRow.number_2 = aRepeats[i];
                                break;
                            case 2:
                                lRow.number_3 = aRepeats[i];
                                break;
                            case 3:
                                lRow.number_4 = aRepeats[i];
                                break;
                            case 4:
                                lRow.number_5 = aRepeats[i];
                                break;
                            case 5:
                                lRow.number_6 = aRepeats[i];
                                break;
                            case 6:
                                lRow.number_7 = aRepeats[i];
                                break;
                            case 7:
                                lRow.number_8 = aRepeats[i];
                                break;
                        }
                    }
                }
            }

            if (aSupersetRounds.HasValue && aSupersetRounds.Value > 0)
            {
                lRow.superset_rounds = aSupersetRounds.Value;
            }

            if (aSupersetRest.HasValue)
            {
                if (aSupersetRest.Value.TotalSeconds > 0)
                {
                    lRow.superset_rest = aSupersetRest.Value;
                }
            }

            if (aSuperset.HasValue)
            {
                lRow.superset = aSuperset.Value;
            }

            // Zero or negative durations leave the column unset.
            if (aDuration.HasValue)
            {
                if (aDuration.Value.TotalMinutes > 0)
                {
                    lRow.duration = aDuration.Value;
                }
            }

            if (aLevel != null && aLevel > 0)
            {
                lRow.level = aLevel.Value;
            }

            // aRest fills time_rest first. A non-null first entry of aRestList, applied below,
            // overwrites it.
            if (aRest.HasValue)
            {
                if (aRest.Value.TotalMinutes > 0)
                {
                    lRow.time_rest = aRest.Value;
                }
            }

            if (aTypeList != null)
            {
                // Type texts map by position onto type to type_8. Blank entries are skipped.
                for (var i = 0; i <= aTypeList.Count - 1; i++)
                {
                    if (!string.IsNullOrWhiteSpace(aTypeList[i]))
                    {
                        switch (i)
                        {
                            case 0:
                                lRow.type = aTypeList[i];
                                break;
                            case 1:
                                lRow.type_2 = aTypeList[i];
                                break;
                            case 2:
                                lRow.type_3 = aTypeList[i];
                                break;
                            case 3:
                                lRow.type_4 = aTypeList[i];
                                break;
                            case 4:
                                lRow.type_5 = aTypeList[i];
                                break;
                            case 5:
                                lRow.type_6 = aTypeList[i];
                                break;
                            case 6:
                                lRow.type_7 = aTypeList[i];
                                break;
                            case 7:
                                lRow.type_8 = aTypeList[i];
                                break;
                        }
                    }
                }
            }

            if (aRestList != null)
            {
                // Rest times map by position onto time_rest to time_rest_8. Unlike the other
                // lists, a zero TimeSpan is stored here.
                for (var i = 0; i <= aRestList.Count - 1; i++)
                {
                    if (aRestList[i] != null)
                    {
                        switch (i)
                        {
                            case 0:
                                lRow.time_rest = aRestList[i].Value;
                                break;
                            case 1:
                                lRow.time_rest_2 = aRestList[i].Value;
                                break;
                            case 2:
                                lRow.time_rest_3 = aRestList[i].Value;
                                break;
                            case 3:
                                lRow.time_rest_4 = aRestList[i].Value;
                                break;
                            case 4:
                                lRow.time_rest_5 = aRestList[i].Value;
                                break;
                            case 5:
                                lRow.time_rest_6 = aRestList[i].Value;
                                break;
                            case 6:
                                lRow.time_rest_7 = aRestList[i].Value;
                                break;
                            case 7:
                                lRow.time_rest_8 = aRestList[i].Value;
                                break;
                        }
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(aRepUnit))
            {
                lRow.rep_unit = aRepUnit;
            }

            if (!string.IsNullOrWhiteSpace(aWeightUnit))
            {
                lRow.weight_unit = aWeightUnit;
            }

            // This assignment runs after the guarded one above, so whenever a value is supplied it
            // is what stays in the row, including zero.
            if (aSupersetRounds.HasValue)
            {
                lRow.superset_rounds = aSupersetRounds.Value;
            }

            if (aSupersetRest.HasValue)
            {
                lRow.superset_rest = aSupersetRest.Value;
            }

            //Do not re-integrate existing records
            if (null == MemberSchemeExercisesData.FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(
                    _memberSchemeId, lRow.exercise_sequence_no, aProgramSequenceNo))
            {
                // If a row with the same key already exists, the new row is never added and its
                // values are dropped.
                MemberSchemeExercisesData.AddSTMEMBERSCHEMEEXERCISERow(lRow);
            }

            BuildItems();
        }

        /// <summary>
        /// The rows are removed from the database first, and then from the table with Rows.Remove,
        /// which leaves no pending delete for the adapter. ToList takes a copy first, because
        /// removing rows while enumerating the Rows collection would throw.
        /// </summary>
        public void Delete(int program)
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DLMemberSchemeExercises.DeleteByProgramSchemeId(lConnection, _memberSchemeId,
                    program);
            }

            foreach (var lRow in MemberSchemeExercisesData.Rows.Cast<STMEMBERSCHEMEEXERCISERow>()
                         .Where(r => r.program_sequence_no == program).ToList())
            {
                MemberSchemeExercisesData.Rows.Remove(lRow);
            }

            BuildItems();
        }

        /// <summary>
        /// AcceptChanges after Clear leaves the table with no pending changes, so a later Update
        /// does not touch the rows that were just deleted in the database.
        /// </summary>
        public void DeleteAll()
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DLMemberSchemeExercises.DeleteByMemberSchemeId(lConnection, _memberSchemeId);
            }

            MemberSchemeExercisesData.Clear();
            MemberSchemeExercisesData.AcceptChanges();
            BuildItems();
        }
    }
}
