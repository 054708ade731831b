/*
 * Keeps eight per-side opt-in flags for each planned exercise row in memory, attached to the
 * DataRow through a ConditionalWeakTable rather than stored in a dataset column. Reads load
 * lazily: the first Get or Set on an attached row fetches the flags for every scheme in that row's
 * table. Set and SetAll change memory only and mark the state dirty; nothing is stored until Flush
 * writes the dirty rows through DLWorkoutPerSide. Template rows (STSCHEMEEXERCISERow) and member
 * rows (STMEMBERSCHEMEEXERCISERow) use separate keys and separate save calls. SaveMemberRow
 * bypasses row state and writes by key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // The Per Side 1..8 opt-in flags of one planned exercise. The state is kept beside the typed row and stored
    // in a separate table. While that table is missing (SQL error 207), reads leave every flag off.
    internal static class WorkoutPerSide
    {
        /// <summary>
        /// Loaded means the stored values have been read or replaced; Dirty means in-memory changes
        /// are waiting for Flush. Flags[0] holds side number 1.
        /// </summary>
        internal sealed class State
        {
            public bool Loaded;
            public bool Dirty;
            public readonly bool[] Flags = new bool[8];
        }

        /// <summary>
        /// Weak keys let an entry disappear together with its DataRow, so no explicit cleanup is
        /// needed.
        /// </summary>
        private static readonly ConditionalWeakTable<DataRow, State> mStates = new ConditionalWeakTable<DataRow, State>();

        /// <summary>
        /// SQL Server error number for an invalid column name.
        /// </summary>
        private const int cInvalidColumn = 207;

        /// <summary>
        /// Creates an all-off, unloaded state the first time a row is looked up.
        /// </summary>
        private static State Of(DataRow aRow)
        {
            return mStates.GetValue(aRow, _ => new State());
        }

        // The first read of an attached row loads the flags of its whole table.
        public static bool Get(ConnectedUser aConnectedUser, STSCHEMEEXERCISERow aRow, int aNumber)
        {
            if (aNumber < 1 || aNumber > 8)
                return false;
            State lState = Of(aRow);
            if (!lState.Loaded && !lState.Dirty && aRow.RowState != DataRowState.Detached && aRow.Table != null)
                LoadTable(aConnectedUser, aRow.Table, true);
            return lState.Flags[aNumber - 1];
        }

        /// <summary>
        /// Same as the template overload, but loads by memberscheme_id.
        /// </summary>
        public static bool Get(ConnectedUser aConnectedUser, STMEMBERSCHEMEEXERCISERow aRow, int aNumber)
        {
            if (aNumber < 1 || aNumber > 8)
                return false;
            State lState = Of(aRow);
            if (!lState.Loaded && !lState.Dirty && aRow.RowState != DataRowState.Detached && aRow.Table != null)
                LoadTable(aConnectedUser, aRow.Table, false);
            return lState.Flags[aNumber - 1];
        }

        /// <summary>
        /// Out-of-range numbers are ignored. The row's runtime type decides which key the lazy load
        /// uses.
        /// </summary>
        public static void Set(ConnectedUser aConnectedUser, DataRow aRow, int aNumber, bool aValue)
        {
            if (aNumber < 1 || aNumber > 8)
                return;
            State lState = Of(aRow);
            //  Load the stored flags before overriding one of them.
            if (!lState.Loaded && !lState.Dirty && aRow.RowState != DataRowState.Detached && aRow.Table != null)
                LoadTable(aConnectedUser, aRow.Table, aRow is STSCHEMEEXERCISERow);
            // For example, Set(row, 3, true) sets Flags[2].
            lState.Flags[aNumber - 1] = aValue;
            lState.Dirty = true;
        }

        // Used when the caller already holds the whole grid. An all-false input is still marked dirty,
        // so a deliberate "all off" is saved.
        public static void SetAll(DataRow aRow, IList<bool> aFlags)
        {
            if (aFlags == null)
                return;
            State lState = Of(aRow);
            for (int lIndex = 0; lIndex < 8; lIndex++)
                lState.Flags[lIndex] = lIndex < aFlags.Count && aFlags[lIndex];
            lState.Dirty = true;
            lState.Loaded = true;
        }

        /// <summary>
        /// Skips deleted and detached rows, and rows that were never touched and so have no state.
        /// All saves share one connection.
        /// </summary>
        public static void Flush(ConnectedUser aConnectedUser, IEnumerable<DataRow> aRows)
        {
            List<(DataRow Row, State State)> lDirty = new List<(DataRow, State)>();
            foreach (DataRow lRow in aRows)
            {
                if (lRow.RowState == DataRowState.Deleted || lRow.RowState == DataRowState.Detached)
                    continue;
                State lState;
                if (mStates.TryGetValue(lRow, out lState) && lState.Dirty)
                    lDirty.Add((lRow, lState));
            }
            if (lDirty.Count == 0)
                return;
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            {
                foreach ((DataRow lRow, State lState) in lDirty)
                {
                    try
                    {
                        if (lRow is STSCHEMEEXERCISERow lTemplate)
                            DLWorkoutPerSide.SaveForScheme(lConnection, lTemplate.scheme_id,
                                lTemplate.program_sequence_no, lTemplate.sequence_no, lState.Flags);
                        else if (lRow is STMEMBERSCHEMEEXERCISERow lMemberRow)
                            DLWorkoutPerSide.SaveForMemberScheme(lConnection, lMemberRow.memberscheme_id,
                                lMemberRow.program_sequence_no, lMemberRow.exercise_sequence_no, lState.Flags);
                    }
                    catch (SqlException ex) when (ex.Number == cInvalidColumn && lState.Flags.All(_ => false == _))
                    {
                        //  an all-off grid needs no storage while the table is missing
                    }
                    // Reached after a save or a swallowed 207, so the row counts as stored.
                    lState.Dirty = false;
                    lState.Loaded = true;
                }
            }
        }

        //  Direct save by key, for callers that hold no typed row.
        public static void SaveMemberRow(ConnectedUser aConnectedUser, int aMemberSchemeId, int aProgram, int aSequence, IList<bool> aFlags)
        {
            bool[] lBits = new bool[8];
            if (aFlags != null)
                for (int lIndex = 0; lIndex < lBits.Length && lIndex < aFlags.Count; lIndex++)
                    lBits[lIndex] = aFlags[lIndex];
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
                DLWorkoutPerSide.SaveForMemberScheme(lConnection, aMemberSchemeId, aProgram, aSequence, lBits);
        }

        //  Lazy load of the stored flags for every scheme in the table. Rows still in `Added` have nothing stored.
        private static void LoadTable(ConnectedUser aConnectedUser, DataTable aTable, bool aTemplate)
        {
            if (aTable == null)
                return;
            List<DataRow> lRows = aTable.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached).ToList();
            HashSet<int> lSchemeIds = new HashSet<int>();
            foreach (DataRow lRow in lRows)
                lSchemeIds.Add(aTemplate ? ((STSCHEMEEXERCISERow)lRow).scheme_id : ((STMEMBERSCHEMEEXERCISERow)lRow).memberscheme_id);
            if (lSchemeIds.Count == 0)
                return;
            Dictionary<(int, int, int), bool[]> lLoaded = new Dictionary<(int, int, int), bool[]>();
            try
            {
                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                    foreach (int lSchemeId in lSchemeIds)
                        foreach (KeyValuePair<(int, int), bool[]> lFlags in aTemplate
                            ? DLWorkoutPerSide.GetBySchemeId(lConnection, lSchemeId)
                            : DLWorkoutPerSide.GetByMemberSchemeId(lConnection, lSchemeId))
                            lLoaded[(lSchemeId, lFlags.Key.Item1, lFlags.Key.Item2)] = lFlags.Value;
            }
            catch (SqlException ex) when (ex.Number == cInvalidColumn) { /* table missing: every flag off */ }
            foreach (DataRow lRow in lRows)
            {
                State lState = Of(lRow);
                // Rows already loaded or edited keep their in-memory flags.
                if (lState.Loaded || lState.Dirty)
                    continue;
                // Marked loaded even when nothing is stored, so a missing entry means all off and
                // is not queried again.
                lState.Loaded = true;
                if (lRow.RowState == DataRowState.Added)
                    continue;
                // The Original version matches the stored key even after an unsaved key change: a
                // row moved from sequence 3 to 4 still finds the flags stored under 3.
                DataRowVersion lVersion = lRow.HasVersion(DataRowVersion.Original)
                    ? DataRowVersion.Original : DataRowVersion.Current;
                int lSchemeId = (int)lRow[aTemplate ? "scheme_id" : "memberscheme_id", lVersion];
                int lProgram = (int)lRow["program_sequence_no", lVersion];
                int lSequence = (int)lRow[aTemplate ? "sequence_no" : "exercise_sequence_no", lVersion];
                if (lLoaded.TryGetValue((lSchemeId, lProgram, lSequence), out bool[] lFlags))
                    Array.Copy(lFlags, lState.Flags, 8);
            }
        }
    }
}
