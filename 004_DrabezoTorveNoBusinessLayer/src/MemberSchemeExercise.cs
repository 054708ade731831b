/*
 * Wraps one row of the member scheme exercise table. Slot-numbered get_ and set_ methods map slots
 * 1..8 onto the row's sets, weight, repeats, type and rest time columns, with database null
 * treated as no value. A row can come from a lookup by scheme, sequence number and program, from a
 * caller, or be built in memory. Per-set units for slots 2..8 are kept outside the typed row: a
 * separate SQL query reads them lazily into two arrays, and a separate UPDATE writes them back
 * only when they have changed. Update always converts pound or legacy loads, saves the row, saves
 * changed units and then flushes per-side flags, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Edits go only to the in-memory row and the extra-unit arrays until Update or Delete is
	/// called. The slot methods act only on slot numbers 1..8.
	/// </summary>
	public class MemberSchemeExercise : BusinessObject
	{
		/// <summary>
		/// The single row that every property reads and writes; changes stay in this in-memory row
		/// until Update or Delete sends it to the database.
		/// </summary>
		readonly DLFitness.STMEMBERSCHEMEEXERCISERow mRow;
		/// <summary>
		/// Cached result of the Exercise property; null means not yet loaded, and assigning
		/// ExerciseId clears it.
		/// </summary>
		Exercise mExercise;

		/// <summary>
		/// Null until EnsureExtraUnitsLoaded runs; a null entry means that slot uses the master
		/// RepUnit.
		/// </summary>
		string[] mExtraRepUnits; // indices 0..6 correspond to set #2..#8
		/// <summary>
		/// Allocated together with mExtraRepUnits, so checking that one array is enough to know
		/// both are loaded; a null entry falls back to WeightUnit.
		/// </summary>
		string[] mExtraWeightUnits;
		/// <summary>
		/// Set by set_RepUnit and set_WeightUnit for slots 2..8 and cleared only after
		/// SaveExtraUnitsIfDirty's UPDATE completes; whenever it is true, both arrays are already
		/// allocated.
		/// </summary>
		bool mExtraUnitsDirty;

		/// <summary>
		/// Loads the row by scheme id, exercise sequence number and program; anything other than
		/// exactly one match, including zero, throws BLException with ExerciseNotFound.
		/// </summary>
		public MemberSchemeExercise(ConnectedUser aConnectedUser, int aMemberSchemeId, int aExerciseSequenceNo, int aProgram)
		{
			ConnectedUser = aConnectedUser;
			DLFitness.STMEMBERSCHEMEEXERCISEDataTable mT =
				new DLFitness.STMEMBERSCHEMEEXERCISEDataTable();
			using (STMEMBERSCHEMEEXERCISETableAdapter ta = TableAdapters.MemberSchemeExerciseTableAdapter)
			{
				// The row is matched by the same three key columns that the extra-unit SELECT and
				// UPDATE use.
				ta.FillBySequenceNo(mT, aMemberSchemeId, aExerciseSequenceNo, aProgram);
				if (mT.Rows.Count != 1)
				{
					throw new BLException(ReturnCodes.ExerciseNotFound);
				}
				// The row stays attached to the local table, so its row state and change tracking
				// keep working after the adapter is disposed.
				mRow = mT[0];
			}
		}

		/// <summary>
		/// Wraps a row the caller already holds, with no database access; its row state, and so
		/// IsNew, is whatever the caller's table gives it.
		/// </summary>
		public MemberSchemeExercise(ConnectedUser aConnectedUser, DLFitness.STMEMBERSCHEMEEXERCISERow aRow)
		{
			ConnectedUser = aConnectedUser;
			mRow = aRow;
		}

		/// <summary>
		/// Builds an unsaved row. The parameter order puts exercise id and program before the
		/// exercise sequence number, unlike the first constructor.
		/// </summary>
		public MemberSchemeExercise(ConnectedUser aConnectedUser, int aMemberSchemeId, int aExerciseId, int aProgramSequenceNo, int aExerciseSequenceNo)
		{
			ConnectedUser = aConnectedUser;
			DLFitness.STMEMBERSCHEMEEXERCISEDataTable mT =
				new DLFitness.STMEMBERSCHEMEEXERCISEDataTable();
			// The new row is added to the table, so it stays Added until saved; IsNew relies on that,
			// and the extra unit lookup skips the database for it.
			mRow = mT.NewSTMEMBERSCHEMEEXERCISERow();
			mRow.memberscheme_id = aMemberSchemeId;
			mRow.exercise_id = aExerciseId;
			mRow.exercise_sequence_no = aExerciseSequenceNo;
			mRow.program_sequence_no = aProgramSequenceNo;
			mT.Rows.Add(mRow);
		}

		/// <summary>
		/// True only for rows that were built in memory and not yet saved.
		/// </summary>
		public bool IsNew => mRow.RowState == DataRowState.Detached || mRow.RowState == DataRowState.Added;

		/// <summary>
		/// Loads the Exercise for ExerciseId on first access and returns the cached object
		/// afterwards.
		/// </summary>
		public Exercise Exercise
		{
			get
			{
				if (mExercise == null)
				{
					mExercise = new Exercise(ConnectedUser, ExerciseId);
				}
				return mExercise;
			}
		}

		/// <summary>
		/// Replaces the cached Exercise without checking that it matches ExerciseId; the next
		/// ExerciseId assignment discards it again.
		/// </summary>
		public void SetExercise(Exercise aExercise)
		{
			mExercise = aExercise;
		}

		public int MemberSchemeId
		{
			get => mRow.memberscheme_id;
			set => mRow.memberscheme_id = value;
		}
		public int ExerciseId
		{
			get => mRow.exercise_id;
			set
			{
				mRow.exercise_id = value;
				// Clearing the cache makes the Exercise property load the newly assigned exercise
				// instead of returning the old one.
				mExercise = null;
			}
		}
		public int SequenceNo
		{
			get => mRow.exercise_sequence_no;
			set => mRow.exercise_sequence_no = value;
		}
		public int Program
		{
			get => mRow.program_sequence_no;
			set => mRow.program_sequence_no = value;
		}

		/// <summary>
		/// True when at least one of slots 1..8 has a positive set count; the || chain stops at the
		/// first slot that has one.
		/// </summary>
		public bool HasSets
		{
			get => (get_HasSets(1) || get_HasSets(2) || get_HasSets(3) ||
				 get_HasSets(4) || get_HasSets(5) || get_HasSets(6) ||
				 get_HasSets(7) || get_HasSets(8));
		}

		/// <summary>
		/// Same pattern for loads: a slot counts only when its weight is non-null and above zero,
		/// so a stored 0 is treated as no weight.
		/// </summary>
		public bool HasWeights
		{
			get => (get_HasWeight(1) || get_HasWeight(2) || get_HasWeight(3) ||
				 get_HasWeight(4) || get_HasWeight(5) || get_HasWeight(6) ||
				 get_HasWeight(7) || get_HasWeight(8));
		}

		/// <summary>
		/// Same pattern for repeats, where a slot counts when its text is non-null and not blank.
		/// </summary>
		public bool HasRepeats
		{
			get => (get_HasRepeats(1) || get_HasRepeats(2) || get_HasRepeats(3) ||
				 get_HasRepeats(4) || get_HasRepeats(5) || get_HasRepeats(6) ||
				 get_HasRepeats(7) || get_HasRepeats(8));
		}

		/// <summary>
		/// A slot has sets only when its column is non-null and greater than zero; slot numbers
		/// outside 1..8 return false. Example: sets_2 = 0 gives false, and sets_2 = 3 gives true.
		/// </summary>
		public bool get_HasSets(int aNumber)
		{
			if(aNumber == 1)
			{
				return !mRow.IssetsNull() && mRow.sets > 0;
			} 
			if(aNumber == 2)
			{
				return !mRow.Issets_2Null() && mRow.sets_2 > 0;
			}
			if(aNumber == 3)
			{
				return !mRow.Issets_3Null() && mRow.sets_3 > 0;
			}
			if(aNumber == 4)
			{
				return !mRow.Issets_4Null() && mRow.sets_4 > 0;
			}
			if(aNumber == 5)
			{
				return !mRow.Issets_5Null() && mRow.sets_5 > 0;
			}
			if(aNumber == 6)
			{
				return !mRow.Issets_6Null() && mRow.sets_6 > 0;
			}
			if(aNumber == 7)
			{
				return !mRow.Issets_7Null() && mRow.sets_7 > 0;
			}
			if(aNumber == 8)
			{
				return !mRow.Issets_8Null() && mRow.sets_8 > 0;
			}
			return false;
		}

		/// <summary>
		/// Maps slot 1 to sets and slots 2..8 to sets_2..sets_8, reading the column without a null
		/// test; get_HasSets is the way to check a slot first. Out-of-range numbers return 0.
		/// </summary>
		public int get_Sets(int aNumber)
		{
			if (aNumber == 1)
			{
				return mRow.sets;
			}
			if (aNumber == 2)
			{
				return mRow.sets_2;
			}
			if (aNumber == 3)
			{
				return mRow.sets_3;
			}
			if (aNumber == 4)
			{
				return mRow.sets_4;
			}
			if (aNumber == 5)
			{
				return mRow.sets_5;
			}
			if (aNumber == 6)
			{
				return mRow.sets_6;
			}
			if (aNumber == 7)
			{
				return mRow.sets_7;
			}
			if (aNumber == 8)
			{
				return mRow.sets_8;
			}
			return 0;
		}

		/// <summary>
		/// A null value clears the slot's column to database null; numbers outside 1..8 change
		/// nothing.
		/// </summary>
		public void set_Sets(int aNumber, int? value)
		{
			if (aNumber == 1)
			{
				if (value.HasValue)
					mRow.sets = value.Value;
				else
					mRow.SetsetsNull();
				return;
			}
			if (aNumber == 2)
			{
				if (value.HasValue)
					mRow.sets_2 = value.Value;
				else
					mRow.Setsets_2Null();
				return;
			}
			if (aNumber == 3)
			{
				if (value.HasValue)
					mRow.sets_3 = value.Value;
				else
					mRow.Setsets_3Null();
				return;
			}
			if (aNumber == 4)
			{
				if (value.HasValue)
					mRow.sets_4 = value.Value;
				else
					mRow.Setsets_4Null();
				return;
			}
			if (aNumber == 5)
			{
				if (value.HasValue)
					mRow.sets_5 = value.Value;
				else
					mRow.Setsets_5Null();
				return;
			}
			if (aNumber == 6)
			{
				if (value.HasValue)
					mRow.sets_6 = value.Value;
				else
					mRow.Setsets_6Null();
				return;
			}
			if (aNumber == 7)
			{
				if (value.HasValue)
					mRow.sets_7 = value.Value;
				else
					mRow.Setsets_7Null();
				return;
			}
			if (aNumber == 8)
			{
				if (value.HasValue)
					mRow.sets_8 = value.Value;
				else
					mRow.Setsets_8Null();
				return;
			}
		}

		/// <summary>
		/// Slot numbers outside 1..8, null weights and non-positive weights all return false.
		/// </summary>
		public bool get_HasWeight(int aNumber)
		{
			if (aNumber == 1)
			{
				return !mRow.IsweightNull() && mRow.weight > decimal.Zero;
			}
			if (aNumber == 2)
			{
				return !mRow.Isweight_2Null() && mRow.weight_2 > decimal.Zero;
			}
			if (aNumber == 3)
			{
				return !mRow.Isweight_3Null() && mRow.weight_3 > decimal.Zero;
			}
			if (aNumber == 4)
			{
				return !mRow.Isweight_4Null() && mRow.weight_4 > decimal.Zero;
			}
			if (aNumber == 5)
			{
				return !mRow.Isweight_5Null() && mRow.weight_5 > decimal.Zero;
			}
			if (aNumber == 6)
			{
				return !mRow.Isweight_6Null() && mRow.weight_6 > decimal.Zero;
			}
			if (aNumber == 7)
			{
				return !mRow.Isweight_7Null() && mRow.weight_7 > decimal.Zero;
			}
			if (aNumber == 8)
			{
				return !mRow.Isweight_8Null() && mRow.weight_8 > decimal.Zero;
			}
			return false;
		}

		/// <summary>
		/// Returns 0 both for a null column and for a slot outside 1..8, so a stored zero looks the
		/// same as an empty slot; get_HasWeight tells them apart. Example: with weight_3 null,
		/// get_Weight(3) fails its own test, skips the rest and returns decimal.Zero.
		/// </summary>
		public decimal get_Weight(int aNumber)
		{
			if (aNumber == 1 && !mRow.IsweightNull())
			{
				return mRow.weight;
			}
			if (aNumber == 2 && !mRow.Isweight_2Null())
			{
				return mRow.weight_2;
			}
			if (aNumber == 3 && !mRow.Isweight_3Null())
			{
				return mRow.weight_3;
			}
			if (aNumber == 4 && !mRow.Isweight_4Null())
			{
				return mRow.weight_4;
			}
			if (aNumber == 5 && !mRow.Isweight_5Null())
			{
				return mRow.weight_5;
			}
			if (aNumber == 6 && !mRow.Isweight_6Null())
			{
				return mRow.weight_6;
			}
			if (aNumber == 7 && !mRow.Isweight_7Null())
			{
				return mRow.weight_7;
			}
			if (aNumber == 8 && !mRow.Isweight_8Null())
			{
				return mRow.weight_8;
			}
			return decimal.Zero;
		}

		/// <summary>
		/// Null clears the column, and numbers outside 1..8 are ignored; NormalizeStoredLoads uses
		/// this to write converted loads back.
		/// </summary>
		public void set_Weight(int aNumber, decimal? value)
		{
			if (aNumber == 1)
			{
				if (value.HasValue)
					mRow.weight = value.Value;
				else
					mRow.SetweightNull();
				return;
			}
			if (aNumber == 2)
			{
				if (value.HasValue)
					mRow.weight_2 = value.Value;
				else
					mRow.Setweight_2Null();
				return;
			}
			if (aNumber == 3)
			{
				if (value.HasValue)
					mRow.weight_3 = value.Value;
				else
					mRow.Setweight_3Null();
				return;
			}
			if (aNumber == 4)
			{
				if (value.HasValue)
					mRow.weight_4 = value.Value;
				else
					mRow.Setweight_4Null();
				return;
			}
			if (aNumber == 5)
			{
				if (value.HasValue)
					mRow.weight_5 = value.Value;
				else
					mRow.Setweight_5Null();
				return;
			}
			if (aNumber == 6)
			{
				if (value.HasValue)
					mRow.weight_6 = value.Value;
				else
					mRow.Setweight_6Null();
				return;
			}
			if (aNumber == 7)
			{
				if (value.HasValue)
					mRow.weight_7 = value.Value;
				else
					mRow.Setweight_7Null();
				return;
			}
			if (aNumber == 8)
			{
				if (value.HasValue)
					mRow.weight_8 = value.Value;
				else
					mRow.Setweight_8Null();
				return;
			}
		}

		/// <summary>
		/// As with the per-slot checks, a level of zero or less counts as absent.
		/// </summary>
		public bool HasLevel 
		{
			get => !mRow.IslevelNull() && mRow.level > 0;
		}

		/// <summary>
		/// Reads the column directly; test HasLevel first when the level may be null.
		/// </summary>
		public int Level 
		{
			get => mRow.level;
			set => mRow.level = value;
		}

		public void SetLevelNull()
		{
			mRow.SetlevelNull();
		}

		/// <summary>
		/// Whitespace-only text counts as no repeats, which matches set_Repeats never storing blank
		/// text.
		/// </summary>
		public bool get_HasRepeats(int aNumber)
		{
			if (aNumber == 1)
			{
				return !mRow.IsnumberNull() && !string.IsNullOrWhiteSpace(mRow.number);
			}
			if (aNumber == 2)
			{
				return !mRow.Isnumber_2Null() && !string.IsNullOrWhiteSpace(mRow.number_2);
			}
			if (aNumber == 3)
			{
				return !mRow.Isnumber_3Null() && !string.IsNullOrWhiteSpace(mRow.number_3);
			}
			if (aNumber == 4)
			{
				return !mRow.Isnumber_4Null() && !string.IsNullOrWhiteSpace(mRow.number_4);
			}
			if (aNumber == 5)
			{
				return !mRow.Isnumber_5Null() && !string.IsNullOrWhiteSpace(mRow.number_5);
			}
			if (aNumber == 6)
			{
				return !mRow.Isnumber_6Null() && !string.IsNullOrWhiteSpace(mRow.number_6);
			}
			if (aNumber == 7)
			{
				return !mRow.Isnumber_7Null() && !string.IsNullOrWhiteSpace(mRow.number_7);
			}
			if (aNumber == 8)
			{
				return !mRow.Isnumber_8Null() && !string.IsNullOrWhiteSpace(mRow.number_8);
			}
			return false;
		}

		/// <summary>
		/// Returns an empty string rather than null for a null column or an out-of-range slot.
		/// </summary>
		public string get_Repeats(int aNumber)
		{
			if (aNumber == 1 && !mRow.IsnumberNull())
			{
				return mRow.number;
			}
			if (aNumber == 2 && !mRow.Isnumber_2Null())
			{
				return mRow.number_2;
			}
			if (aNumber == 3 && !mRow.Isnumber_3Null())
			{
				return mRow.number_3;
			}
			if (aNumber == 4 && !mRow.Isnumber_4Null())
			{
				return mRow.number_4;
			}
			if (aNumber == 5 && !mRow.Isnumber_5Null())
			{
				return mRow.number_5;
			}
			if (aNumber == 6 && !mRow.Isnumber_6Null())
			{
				return mRow.number_6;
			}
			if (aNumber == 7 && !mRow.Isnumber_7Null())
			{
				return mRow.number_7;
			}
			if (aNumber == 8 && !mRow.Isnumber_8Null())
			{
				return mRow.number_8;
			}
			return string.Empty;
		}

		/// <summary>
		/// Null, empty or whitespace-only text is stored as database null, so get_HasRepeats
		/// reports false for it. Example: set_Repeats(2, "  ") sets number_2 to null, and
		/// get_Repeats(2) then returns an empty string.
		/// </summary>
		public void set_Repeats(int aNumber, string value)
		{
			bool mIsSet = !string.IsNullOrWhiteSpace(value);
			if (aNumber == 1)
			{
				if (mIsSet)
					mRow.number = value;
				else
					mRow.SetnumberNull();
				return;
			}
			if (aNumber == 2)
			{
				if (mIsSet)
					mRow.number_2 = value;
				else
					mRow.Setnumber_2Null();
				return;
			}
			if (aNumber == 3)
			{
				if (mIsSet)
					mRow.number_3 = value;
				else
					mRow.Setnumber_3Null();
				return;
			}
			if (aNumber == 4)
			{
				if (mIsSet)
					mRow.number_4 = value;
				else
					mRow.Setnumber_4Null();
				return;
			}
			if (aNumber == 5)
			{
				if (mIsSet)
					mRow.number_5 = value;
				else
					mRow.Setnumber_5Null();
				return;
			}
			if (aNumber == 6)
			{
				if (mIsSet)
					mRow.number_6 = value;
				else
					mRow.Setnumber_6Null();
				return;
			}
			if (aNumber == 7)
			{
				if (mIsSet)
					mRow.number_7 = value;
				else
					mRow.Setnumber_7Null();
				return;
			}
			if (aNumber == 8)
			{
				if (mIsSet)
					mRow.number_8 = value;
				else
					mRow.Setnumber_8Null();
				return;
			}
		}

		/// <summary>
		/// Uses the same blank-to-null rule as set_Repeats for the type columns of slots 1..8.
		/// </summary>
		public void set_Type(int aNumber, string value)
		{
			bool mIsSet = !string.IsNullOrWhiteSpace(value);
			if (aNumber == 1)
			{
				if (mIsSet)
					mRow.type = value;
				else
					mRow.SettypeNull();
				return;
			}
			if (aNumber == 2)
			{
				if (mIsSet)
					mRow.type_2 = value;
				else
					mRow.Settype_2Null();
				return;
			}
			if (aNumber == 3)
			{
				if (mIsSet)
					mRow.type_3 = value;
				else
					mRow.Settype_3Null();
				return;
			}
			if (aNumber == 4)
			{
				if (mIsSet)
					mRow.type_4 = value;
				else
					mRow.Settype_4Null();
				return;
			}
			if (aNumber == 5)
			{
				if (mIsSet)
					mRow.type_5 = value;
				else
					mRow.Settype_5Null();
				return;
			}
			if (aNumber == 6)
			{
				if (mIsSet)
					mRow.type_6 = value;
				else
					mRow.Settype_6Null();
				return;
			}
			if (aNumber == 7)
			{
				if (mIsSet)
					mRow.type_7 = value;
				else
					mRow.Settype_7Null();
				return;
			}
			if (aNumber == 8)
			{
				if (mIsSet)
					mRow.type_8 = value;
				else
					mRow.Settype_8Null();
				return;
			}
		}

		/// <summary>
		/// Returns null both for a null column and for a slot outside 1..8.
		/// </summary>
		public TimeSpan? get_RestTime(int aNumber)
		{
			if (aNumber == 1)
			{
				if (!mRow.Istime_restNull())
					return mRow.time_rest;
				return null;
			}
			if (aNumber == 2)
			{
				if (!mRow.Istime_rest_2Null())
					return mRow.time_rest_2;
				return null;
			}
			if (aNumber == 3)
			{
				if (!mRow.Istime_rest_3Null())
					return mRow.time_rest_3;
				return null;
			}
			if (aNumber == 4)
			{
				if (!mRow.Istime_rest_4Null())
					return mRow.time_rest_4;
				return null;
			}
			if (aNumber == 5)
			{
				if (!mRow.Istime_rest_5Null())
					return mRow.time_rest_5;
				return null;
			}
			if (aNumber == 6)
			{
				if (!mRow.Istime_rest_6Null())
					return mRow.time_rest_6;
				return null;
			}
			if (aNumber == 7)
			{
				if (!mRow.Istime_rest_7Null())
					return mRow.time_rest_7;
				return null;
			}
			if (aNumber == 8)
			{
				if (!mRow.Istime_rest_8Null())
					return mRow.time_rest_8;
				return null;
			}
			return null;
		}

		/// <summary>
		/// A null value clears the column; slot 1 writes the same time_rest column that RestTime
		/// and HasRestTime use.
		/// </summary>
		public void set_RestTime(int aNumber, TimeSpan? value)
		{
			if (aNumber == 1)
			{
				if (value.HasValue)
					mRow.time_rest = value.Value;
				else
					mRow.Settime_restNull();
				return;
			}
			if (aNumber == 2)
			{
				if (value.HasValue)
					mRow.time_rest_2 = value.Value;
				else
					mRow.Settime_rest_2Null();
				return;
			}
			if (aNumber == 3)
			{
				if (value.HasValue)
					mRow.time_rest_3 = value.Value;
				else
					mRow.Settime_rest_3Null();
				return;
			}
			if (aNumber == 4)
			{
				if (value.HasValue)
					mRow.time_rest_4 = value.Value;
				else
					mRow.Settime_rest_4Null();
				return;
			}
			if (aNumber == 5)
			{
				if (value.HasValue)
					mRow.time_rest_5 = value.Value;
				else
					mRow.Settime_rest_5Null();
				return;
			}
			if (aNumber == 6)
			{
				if (value.HasValue)
					mRow.time_rest_6 = value.Value;
				else
					mRow.Settime_rest_6Null();
				return;
			}
			if (aNumber == 7)
			{
				if (value.HasValue)
					mRow.time_rest_7 = value.Value;
				else
					mRow.Settime_rest_7Null();
				return;
			}
			if (aNumber == 8)
			{
				if (value.HasValue)
					mRow.time_rest_8 = value.Value;
				else
					mRow.Settime_rest_8Null();
				return;
			}
		}

		/// <summary>
		/// Returns null, not an empty string as get_Repeats does, when the column is null or the
		/// slot is out of range.
		/// </summary>
		public string get_Type(int aNumber)
		{
			if (aNumber == 1)
			{
				if (!mRow.IstypeNull())
					return mRow.type;
				return null;
			}
			if (aNumber == 2)
			{
				if (!mRow.Istype_2Null())
					return mRow.type_2;
				return null;
			}
			if (aNumber == 3)
			{
				if (!mRow.Istype_3Null())
					return mRow.type_3;
				return null;
			}
			if (aNumber == 4)
			{
				if (!mRow.Istype_4Null())
					return mRow.type_4;
				return null;
			}
			if (aNumber == 5)
			{
				if (!mRow.Istype_5Null())
					return mRow.type_5;
				return null;
			}
			if (aNumber == 6)
			{
				if (!mRow.Istype_6Null())
					return mRow.type_6;
				return null;
			}
			if (aNumber == 7)
			{
				if (!mRow.Istype_7Null())
					return mRow.type_7;
				return null;
			}
			if (aNumber == 8)
			{
				if (!mRow.Istype_8Null())
					return mRow.type_8;
				return null;
			}
			return null;
		}

		/// <summary>
		/// Unlike HasSets and HasWeights, only nullness is tested here, so a stored zero still
		/// counts as present.
		/// </summary>
		public bool HasSupersetRounds
		{
			get => !mRow.Issuperset_roundsNull();
		}

		public bool HasSupersetRest
		{
			get => !mRow.Issuperset_restNull();
		}

		public bool HasRestTime
		{
			get => !mRow.Istime_restNull();
		}

		/// <summary>
		/// Reads slot 1's rest time directly; check HasRestTime first, since RestTimeString reads
		/// it the same way.
		/// </summary>
		public TimeSpan RestTime
		{
			get => mRow.time_rest;
			set => mRow.time_rest = value;
		}
		public void SetTimeRestNull()
		{
			mRow.Settime_restNull();
		}

		public bool HasDuration
		{
			get => !mRow.IsdurationNull();
		}

		/// <summary>
		/// Read without a null test; DurationString depends on it, so check HasDuration before
		/// formatting.
		/// </summary>
		public TimeSpan Duration
		{
			get => mRow.duration;
			set => mRow.duration = value;
		}
		public void SetDurationNull()
		{
			mRow.SetdurationNull();
		}

		public bool HasCardioZone
		{
			get => !mRow.Iscardio_zoneNull();
		}

		/// <summary>
		/// The getter reads the column without a null test; HasCardioZone reports whether a value
		/// is stored.
		/// </summary>
		public string CardioZone
		{
			get => mRow.cardio_zone;
			set => mRow.cardio_zone = value;
		}

		/// <summary>
		/// The getter turns a null note into an empty string; the setter writes the value straight
		/// to the column.
		/// </summary>
		public string Note
		{
			get {
				if(!mRow.IsnoteNull())
				{
					return mRow.note;
                }
				return string.Empty; 
			}
			set => mRow.note = value;
		}

		/// <summary>
		/// Extra units are written after ta.Update because their UPDATE finds the record by key and
		/// needs it to exist, which matters for a new row. Per-side flags for the same row are
		/// flushed last.
		/// </summary>
		public void Update()
		{
			NormalizeStoredLoads();
			using (STMEMBERSCHEMEEXERCISETableAdapter ta = TableAdapters.MemberSchemeExerciseTableAdapter)
			{
				ta.Update(mRow);
				SaveExtraUnitsIfDirty();
				// Passes the saved row so WorkoutPerSide can store the flags set through
				// set_PerSide.
				WorkoutPerSide.Flush(ConnectedUser, new DataRow[] { mRow });
			}
		}

		// Called from Update() before persisting: loads in a pound or legacy unit
		// are converted to the stored unit.
		private void NormalizeStoredLoads()
		{
			// Snapshots all eight effective units before anything changes. Slots without their own
			// unit fall back to the master, so rewriting WeightUnit first would make them see the
			// converted master. get_WeightUnit(2) also loads the extra-unit arrays, which the last
			// loop relies on.
			var units = Enumerable.Range(1, 8).Select(get_WeightUnit).ToList();
			// A slot needs conversion when its unit is lbs, none or one of the legacy units.
			bool IsLbUnit(string u) =>
				u == "lbs" ||
				u == "none" ||
				UnitRules.LegacyWeightUnits.Contains(u);
			if (!units.Any(IsLbUnit))
			{
				return; // nothing to convert
			}
			// weight columns
			for (int i = 1; i <= 8; i++)
			{
				// Slots with a null or non-positive weight are passed as null, so only real loads
				// are converted.
				decimal? load = get_HasWeight(i) ? get_Weight(i) : (decimal?)null;
				var (converted, newUnit) = UnitRules.ToStoredLoad(load, units[i - 1]);
				// Writes back only when the converted value differs, leaving other columns
				// untouched; the returned unit is unused here because the units are rewritten
				// below.
				if (converted != load)
				{
					set_Weight(i, converted);
				}
			}
			// master unit
			WeightUnit = UnitRules.ToStoredLoad((decimal?)null, WeightUnit).Item2;
			// extra-set weight units live in mExtraWeightUnits
			for (int i = 2; i <= 8; i++)
			{
				// The snapshot above loaded this array. A null entry means the slot uses the
				// master unit, which has already been converted, so that slot is left alone.
				var extra = mExtraWeightUnits?[i - 2];
				if (extra != null)
				{
					// set_WeightUnit marks the extra units dirty, so Update's
					// SaveExtraUnitsIfDirty writes the converted units.
					set_WeightUnit(i, UnitRules.ToStoredLoad((decimal?)null, extra).Item2);
				}
			}
		}

		/// <summary>Per-side flag of one set (1..8).</summary>
		public bool get_PerSide(int aNumber)
		{
			// Per-side flags are read and written through WorkoutPerSide for this row and slot;
			// Update calls WorkoutPerSide.Flush after saving the row.
			return WorkoutPerSide.Get(ConnectedUser, mRow, aNumber);
		}

		public void set_PerSide(int aNumber, bool aValue)
		{
			WorkoutPerSide.Set(ConnectedUser, mRow, aNumber, aValue);
		}

		/// <summary>All sets 1–8, indexed 0–7.</summary>
		public List<bool> PerSideList => Enumerable.Range(1, 8).Select(get_PerSide).ToList();

		/// <summary>
		/// Marks the row deleted and sends the change through the adapter at once; for a row in the
		/// Added state, DataRow.Delete detaches it instead.
		/// </summary>
		public void Delete()
		{
			mRow.Delete();
			using (STMEMBERSCHEMEEXERCISETableAdapter ta = TableAdapters.MemberSchemeExerciseTableAdapter)
			{
				ta.Update(mRow);
			}
		}


		/// <summary>
		/// Zero stands for no superset in both directions: a null column reads as 0, and assigning
		/// 0 writes null.
		/// </summary>
		public int Superset
		{
			get => mRow.IssupersetNull() ? 0 : mRow.superset;
			set
			{
				if(value == 0)
					mRow.SetsupersetNull();
				else
					mRow.superset = value;
			}
		}

		/// <summary>
		/// Maps database null to a null int? and back, so a stored 0 stays distinct from no value.
		/// </summary>
		public int? SupersetRounds
		{
			get 
			{ 
				if(mRow.Issuperset_roundsNull())
				{
					return null;
				}
				return mRow.superset_rounds;
			}
			set
			{
				if (value.HasValue)
					mRow.superset_rounds = value.Value;
				else
					mRow.Setsuperset_roundsNull();
			}
		}

		/// <summary>
		/// Uses the same null mapping as SupersetRounds for the superset rest time.
		/// </summary>
		public TimeSpan? SupersetRest
		{
			get
			{
				if (mRow.Issuperset_restNull())
				{
					return null;
				}
				return mRow.superset_rest;
			}
			set
			{
				if (value.HasValue)
					mRow.superset_rest = value.Value;
				else
					mRow.Setsuperset_restNull();
			}
		}

		/// <summary>
		/// Loads the per-set rep/weight unit columns (rep_unit_2..8, weight_unit_2..8) once.
		/// </summary>
		private void EnsureExtraUnitsLoaded()
		{
			// A non-null rep array means both arrays were already filled, so the query runs at
			// most once per object and later database changes are not seen.
			if (mExtraRepUnits != null) return;
			mExtraRepUnits = new string[7];
			mExtraWeightUnits = new string[7];
			// A new (detached or added) row has no database record yet, so sets 2..8 start with no units of their
			// own and fall back to the master units.
			if (IsNew) return; // not yet persisted
			// Columns 0..6 of the result are rep_unit_2..8 and columns 7..13 are weight_unit_2..8,
			// so the SELECT list order must match the indexes in the loops below.
			using (var conn = ConnectedUser.GetConnection())
			using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(
				@"SELECT rep_unit_2, rep_unit_3, rep_unit_4, rep_unit_5, rep_unit_6, rep_unit_7, rep_unit_8,
weight_unit_2, weight_unit_3, weight_unit_4, weight_unit_5, weight_unit_6, weight_unit_7, weight_unit_8
FROM Fitness.STMEMBERSCHEMEEXERCISE
WHERE memberscheme_id = @id AND exercise_sequence_no = @seq AND program_sequence_no = @prog", conn))
			{
				cmd.Parameters.AddWithValue("@id", mRow.memberscheme_id);
				cmd.Parameters.AddWithValue("@seq", mRow.exercise_sequence_no);
				cmd.Parameters.AddWithValue("@prog", mRow.program_sequence_no);
				using (var r = cmd.ExecuteReader())
				{
					// If no record matches the key, both arrays stay all null and every slot falls
					// back to the master units.
					if (r.Read())
					{
						for (int i = 0; i < 7; i++)
							mExtraRepUnits[i] = r.IsDBNull(i) ? null : r.GetString(i);
						for (int i = 0; i < 7; i++)
							mExtraWeightUnits[i] = r.IsDBNull(7 + i) ? null : r.GetString(7 + i);
					}
				}
			}
		}

		/// <summary>Rep unit of one rep set (1..8); falls back to the master unit "reps".</summary>
		public string get_RepUnit(int aNumber)
		{
			// Slot 1 is the master unit itself and is answered without touching the extra arrays
			// or the database.
			if (aNumber == 1) return RepUnit;
			EnsureExtraUnitsLoaded();
			// Out-of-range numbers still trigger the load above but return the master unit.
			// Example: rep_unit_3 null and rep_unit "sec" give "sec" for slot 3; with rep_unit
			// also null the result is "reps".
			if (aNumber < 2 || aNumber > 8) return RepUnit;
			return mExtraRepUnits[aNumber - 2] ?? RepUnit;
		}

		/// <summary>Stores the rep unit of one rep set (1..8); empty clears it (revert to master).</summary>
		public void set_RepUnit(int aNumber, string aValue)
		{
			if (aNumber == 1) { RepUnit = aValue; return; }
			// The range check comes before loading, so a bad slot number runs no query.
			if (aNumber < 2 || aNumber > 8) return;
			// Loading before writing matters: SaveExtraUnitsIfDirty writes all fourteen columns,
			// so slots never loaded would overwrite stored units with null.
			EnsureExtraUnitsLoaded();
			mExtraRepUnits[aNumber - 2] = string.IsNullOrWhiteSpace(aValue) ? null : aValue;
			mExtraUnitsDirty = true;
		}

		/// <summary>Weight unit of one load set (1..8); falls back to the master unit (default "kg").</summary>
		public string get_WeightUnit(int aNumber)
		{
			if (aNumber == 1) return WeightUnit;
			EnsureExtraUnitsLoaded();
			if (aNumber < 2 || aNumber > 8) return WeightUnit;
			return mExtraWeightUnits[aNumber - 2] ?? WeightUnit;
		}

		public string RepUnit
		{
			// A null column reads as "reps"; blank input is stored as null, so assigning
			// whitespace reads back as "reps".
			get => mRow.Isrep_unitNull() ? "reps" : mRow.rep_unit;
			set
			{
				if (string.IsNullOrWhiteSpace(value))
					mRow.Setrep_unitNull();
				else
					mRow.rep_unit = value;
			}
		}

		public string WeightUnit
		{
			// A null column reads as "kg"; blank input clears the column, so it also reads back as
			// "kg".
			get => mRow.Isweight_unitNull() ? "kg" : mRow.weight_unit;
			set
			{
				if (string.IsNullOrWhiteSpace(value))
					mRow.Setweight_unitNull();
				else
					mRow.weight_unit = value;
			}
		}

		/// <summary>Stores the weight unit of one load set (1..8); empty clears it (revert to master).</summary>
		public void set_WeightUnit(int aNumber, string aValue)
		{
			if (aNumber == 1) { WeightUnit = aValue; return; }
			if (aNumber < 2 || aNumber > 8) return;
			EnsureExtraUnitsLoaded();
			// Blank input becomes null, which reverts the slot to WeightUnit on the next
			// get_WeightUnit call.
			mExtraWeightUnits[aNumber - 2] = string.IsNullOrWhiteSpace(aValue) ? null : aValue;
			mExtraUnitsDirty = true;
		}

		private void SaveExtraUnitsIfDirty()
		{
			// Skips the query when no per-set unit has changed since loading or since the last
			// save.
			if (!mExtraUnitsDirty) return;
			using (var conn = ConnectedUser.GetConnection())
			using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(
				@"UPDATE Fitness.STMEMBERSCHEMEEXERCISE SET
rep_unit_2 = @ru2, rep_unit_3 = @ru3, rep_unit_4 = @ru4, rep_unit_5 = @ru5, rep_unit_6 = @ru6, rep_unit_7 = @ru7, rep_unit_8 = @ru8,
weight_unit_2 = @wu2, weight_unit_3 = @wu3, weight_unit_4 = @wu4, weight_unit_5 = @wu5, weight_unit_6 = @wu6, weight_unit_7 = @wu7, weight_unit_8 = @wu8
WHERE memberscheme_id = @id AND exercise_sequence_no = @seq AND program_sequence_no = @prog", conn))
			{
				// Null entries go out as DBNull.Value, because SqlClient does not send a parameter
				// whose value is a C# null; a null column is how a slot reverts to the master
				// unit.
				for (int i = 0; i < 7; i++)
					cmd.Parameters.AddWithValue(string.Format("@ru{0}", i + 2), (object)mExtraRepUnits[i] ?? System.DBNull.Value);
				for (int i = 0; i < 7; i++)
					cmd.Parameters.AddWithValue(string.Format("@wu{0}", i + 2), (object)mExtraWeightUnits[i] ?? System.DBNull.Value);
				// The record is matched by the key values in mRow at save time, so a changed
				// MemberSchemeId, SequenceNo or Program targets the record with the new key.
				cmd.Parameters.AddWithValue("@id", mRow.memberscheme_id);
				cmd.Parameters.AddWithValue("@seq", mRow.exercise_sequence_no);
				cmd.Parameters.AddWithValue("@prog", mRow.program_sequence_no);
				cmd.ExecuteNonQuery();
				// Cleared only after ExecuteNonQuery returns; if it throws, the flag stays set and
				// the next Update writes the units again.
				mExtraUnitsDirty = false;
			}
		}

		#region Utility functions

		/// <summary>
		/// Returns a translated string originating from the duration.
		/// </summary>
		/// <example>
		/// 18 min. 22 sec.
		/// </example>
		public string DurationString(string aLanguageId)
		{
			// Builds the text from seconds outward, prefixing each larger part to the text so far.
			// Example: 1:18:22 gives "22 sec.", then the minutes label form of "18 ... 22 sec.",
			// then the hours part in front; a zero duration gives an empty string.
			string mDurationString = string.Empty;

			// The seconds label is fixed text, while minutes, hours and days use Translate with
			// the given language; parts that are zero are left out, and fractions of a second are
			// dropped.
			if (Duration.Seconds > 0)
			{
				mDurationString = string.Format("{0} sec.", Duration.Seconds);
			}
			if (Duration.Minutes > 0)
			{
				if (Duration.Minutes < 60)
				{
					mDurationString = string.Format("{0} {1} {2}", Duration.Minutes, Translate("lblmin", aLanguageId), mDurationString);
				}
			}
			if (Duration.Hours > 0)
			{
				mDurationString = string.Format("{0} {1} {2}", Duration.Hours, Translate("lblhour", aLanguageId), mDurationString);
			}
			// TimeSpan.Days holds whole days, so a duration of 26 hours shows 1 day and 2 hours.
			if (Duration.Days >= 1)
			{
				mDurationString = string.Format("{0} {1} {2}", Duration.Days, Translate("lbldays", aLanguageId), mDurationString);
			}
			return mDurationString;
		}

		/// <summary>
		/// Returns a translated string originating from restTime
		/// </summary>
		/// <example>
		/// 18 min. 22 sec.
		/// </example>
		public string RestTimeString(string aLanguageId)
		{
			// Follows the same steps as DurationString for slot 1's rest time. Example: 0:01:30
			// gives the minutes part "1" with its translated label, followed by "30 sec.".
			string mRestTimeString = string.Empty;
			if (RestTime.Seconds > 0)
			{
				mRestTimeString = string.Format("{0} sec.", RestTime.Seconds);
			}
			if (RestTime.Minutes > 0)
			{
				if (RestTime.Minutes < 60)
				{
					mRestTimeString = string.Format("{0} {1} {2}", RestTime.Minutes, Translate("lblmin", aLanguageId), mRestTimeString);
				}
			}
			if (RestTime.Hours > 0)
			{
				mRestTimeString = string.Format("{0} {1} {2}", RestTime.Hours, Translate("lblhour", aLanguageId), mRestTimeString);
			}
			if (RestTime.Days >= 1)
			{
				mRestTimeString = string.Format("{0} {1} {2}", RestTime.Days, Translate("lbldays", aLanguageId), mRestTimeString);
			}
			return mRestTimeString;
		}

		#endregion
	}
}
