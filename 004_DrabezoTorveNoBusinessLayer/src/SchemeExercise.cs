/*
 * Wraps one row of the scheme-exercise table and exposes its columns as properties. Eight numbered
 * slots for type, rest time, sets, weight, repeats and per-side are read and written through
 * get_/set_ pairs that map the slot number to a column. An instance comes from one of three
 * places: a row loaded by sequence number, an existing row, or a new row in a fresh table. Update
 * first rewrites weights and their unit in NormalizeStoredLoads, then saves the row through the
 * adapter and flushes per-side data for that same row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
	#region Business Objects

	public class SchemeExercise : BusinessObject
	{
		/// <summary>
		/// Every property reads and writes this row directly, so changes stay in memory until
		/// Update or Delete saves them.
		/// </summary>
		private readonly STSCHEMEEXERCISERow mRow;
		/// <summary>
		/// Cache for the Exercise property; it is cleared whenever ExerciseId changes.
		/// </summary>
		private Exercise mExercise;

		#region Properties

		/// <summary>
		/// Returns null when the slot's column is null or the number is outside 1–8, so callers
		/// cannot tell an empty slot from an invalid number.
		/// </summary>
		public string get_Type(int aNumber)
		{
			if (aNumber == 1) return !mRow.IstypeNull() ? mRow.type : null;
			if (aNumber == 2) return !mRow.Istype_2Null() ? mRow.type_2 : null;
			if (aNumber == 3) return !mRow.Istype_3Null() ? mRow.type_3 : null;
			if (aNumber == 4) return !mRow.Istype_4Null() ? mRow.type_4 : null;
			if (aNumber == 5) return !mRow.Istype_5Null() ? mRow.type_5 : null;
			if (aNumber == 6) return !mRow.Istype_6Null() ? mRow.type_6 : null;
			if (aNumber == 7) return !mRow.Istype_7Null() ? mRow.type_7 : null;
			if (aNumber == 8) return !mRow.Istype_8Null() ? mRow.type_8 : null;

			return null;
		}

		/// <summary>
		/// Null, empty or whitespace values clear the column instead of storing text. For example,
		/// set_Type(3, "  ") nulls type_3, and get_Type(3) then returns null. Numbers outside 1–8
		/// change nothing.
		/// </summary>
		public void set_Type(int aNumber, string value)
		{
			bool valueSetted = !string.IsNullOrWhiteSpace(value);
			if (aNumber == 1) { if (valueSetted) mRow.type = value; else mRow.SettypeNull(); }
			if (aNumber == 2) { if (valueSetted) mRow.type_2 = value; else mRow.Settype_2Null(); }
			if (aNumber == 3) { if (valueSetted) mRow.type_3 = value; else mRow.Settype_3Null(); }
			if (aNumber == 4) { if (valueSetted) mRow.type_4 = value; else mRow.Settype_4Null(); }
			if (aNumber == 5) { if (valueSetted) mRow.type_5 = value; else mRow.Settype_5Null(); }
			if (aNumber == 6) { if (valueSetted) mRow.type_6 = value; else mRow.Settype_6Null(); }
			if (aNumber == 7) { if (valueSetted) mRow.type_7 = value; else mRow.Settype_7Null(); }
			if (aNumber == 8) { if (valueSetted) mRow.type_8 = value; else mRow.Settype_8Null(); }
		}

		/// <summary>
		/// Slot 1 is the same time_rest column used by RestTime and HasRestTime.
		/// </summary>
		public TimeSpan? get_RestTime(int aNumber)
		{
			if (aNumber == 1) return !mRow.Istime_restNull() ? mRow.time_rest : (TimeSpan?)null;
			if (aNumber == 2) return !mRow.Istime_rest_2Null() ? mRow.time_rest_2 : (TimeSpan?)null;
			if (aNumber == 3) return !mRow.Istime_rest_3Null() ? mRow.time_rest_3 : (TimeSpan?)null;
			if (aNumber == 4) return !mRow.Istime_rest_4Null() ? mRow.time_rest_4 : (TimeSpan?)null;
			if (aNumber == 5) return !mRow.Istime_rest_5Null() ? mRow.time_rest_5 : (TimeSpan?)null;
			if (aNumber == 6) return !mRow.Istime_rest_6Null() ? mRow.time_rest_6 : (TimeSpan?)null;
			if (aNumber == 7) return !mRow.Istime_rest_7Null() ? mRow.time_rest_7 : (TimeSpan?)null;
			if (aNumber == 8) return !mRow.Istime_rest_8Null() ? mRow.time_rest_8 : (TimeSpan?)null;

			return null;
		}

		public void set_RestTime(int aNumber, TimeSpan? value)
		{
			// The else binds to the inner if, so a null value clears only the addressed slot and
			// numbers outside 1–8 change nothing.
			if (aNumber == 1) if (value.HasValue) mRow.time_rest = value.Value; else mRow.Settime_restNull();
			if (aNumber == 2) if (value.HasValue) mRow.time_rest_2 = value.Value; else mRow.Settime_rest_2Null();
			if (aNumber == 3) if (value.HasValue) mRow.time_rest_3 = value.Value; else mRow.Settime_rest_3Null();
			if (aNumber == 4) if (value.HasValue) mRow.time_rest_4 = value.Value; else mRow.Settime_rest_4Null();
			if (aNumber == 5) if (value.HasValue) mRow.time_rest_5 = value.Value; else mRow.Settime_rest_5Null();
			if (aNumber == 6) if (value.HasValue) mRow.time_rest_6 = value.Value; else mRow.Settime_rest_6Null();
			if (aNumber == 7) if (value.HasValue) mRow.time_rest_7 = value.Value; else mRow.Settime_rest_7Null();
			if (aNumber == 8) if (value.HasValue) mRow.time_rest_8 = value.Value; else mRow.Settime_rest_8Null();
		}

		public bool HasSupersetRounds { get { return !mRow.Issuperset_roundsNull(); } }
		/// <summary>
		/// A null column reads as 0, but the setter always stores a value, so it cannot clear the
		/// column.
		/// </summary>
		public int SupersetRounds { get { return !mRow.Issuperset_roundsNull() ? mRow.superset_rounds : 0; } set { mRow.superset_rounds = value; } }
		public bool HasSupersetRest { get { return !mRow.Issuperset_restNull(); } }
		/// <summary>
		/// Reads the column with no null check, unlike SupersetRounds; check HasSupersetRest first.
		/// </summary>
		public TimeSpan SupersetRest { get { return mRow.superset_rest; } set { mRow.superset_rest = value; } }

		/// <summary>
		/// A row built by the insert constructor is added to its table, so it stays Added until
		/// saved.
		/// </summary>
		public bool IsNew { get { return mRow.RowState == DataRowState.Detached || mRow.RowState == DataRowState.Added; } }
		public bool HasRestTime { get { return !mRow.Istime_restNull(); } }
		public bool HasCardioZone { get { return !mRow.Iscardio_zoneNull(); } }
		public bool HasDuration { get { return !mRow.IsdurationNull(); } }

		/// <summary>
		/// Exposes the wrapped row to the rest of the assembly, for code that works on the row
		/// itself.
		/// </summary>
		internal STSCHEMEEXERCISERow Row { get { return mRow; } }

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Loads the row matching the scheme, program and sequence number. The adapter takes them
		/// in the order sequence, scheme, program. Zero matches or several matches both throw
		/// ExerciseNotFound.
		/// </summary>
		public SchemeExercise(ConnectedUser aConnectedUser, int aSchemeId, int aExerciseSequenceNo, int aProgram)
		{
			ConnectedUser = aConnectedUser;
			STSCHEMEEXERCISEDataTable arows = new STSCHEMEEXERCISEDataTable();
			using (var adapter = TableAdapters.SchemeExerciseTableAdapter)
			{
				adapter.FillBySequenceNo(arows, aExerciseSequenceNo, aSchemeId, aProgram);

				if (arows.Rows.Count != 1) throw new BLException(ReturnCodes.ExerciseNotFound);

				mRow = arows[0];
			}
		}

		/// <summary>
		/// Shares the caller's row instead of copying it, so edits made here are visible through
		/// that row as well.
		/// </summary>
		public SchemeExercise(ConnectedUser aConnectedUser, STSCHEMEEXERCISERow aRow)
		{
			ConnectedUser = aConnectedUser;
			mRow = aRow;
		}

		/// <summary>
		/// Creates an unsaved row with its key columns filled in. Adding the row to a fresh table
		/// puts it in the Added state, so the adapter's Update inserts it. The argument order here
		/// (program before sequence number) differs from the loading constructor.
		/// </summary>
		public SchemeExercise(ConnectedUser aConnectedUser, int aSchemeId, int aExerciseId, int aProgram, int aSequenceNo)
		{
			ConnectedUser = aConnectedUser;

			STSCHEMEEXERCISEDataTable arows = new STSCHEMEEXERCISEDataTable();
			mRow = arows.NewSTSCHEMEEXERCISERow();
			mRow.scheme_id = aSchemeId;
			mRow.exercise_id = aExerciseId;
			mRow.sequence_no = aSequenceNo;
			mRow.program_sequence_no = aProgram;
			arows.Rows.Add(mRow);
		}

		#endregion Constructors

		#region Public Methods

		public int SchemeId { get { return mRow.scheme_id; } set { mRow.scheme_id = value; } }
		/// <summary>
		/// Loads the exercise on first access and keeps it until ExerciseId is set again.
		/// </summary>
		public Exercise Exercise { get { if (mExercise == null) mExercise = new Exercise(ConnectedUser, ExerciseId); return mExercise; } }
		/// <summary>
		/// Replaces the cached exercise without checking it against ExerciseId.
		/// </summary>
		public void SetExercise(Exercise aExercise) { mExercise = aExercise; }

		public int ExerciseId { get { return mRow.exercise_id; } set { mRow.exercise_id = value; mExercise = null; } }
		public int SequenceNo { get { return mRow.sequence_no; } set { mRow.sequence_no = value; } }
		public int Program { get { return mRow.program_sequence_no; } set { mRow.program_sequence_no = value; } }

		/// <summary>
		/// A slot counts only when its column is non-null and greater than zero, so a stored 0
		/// reads as no sets.
		/// </summary>
		public bool get_HasSets(int aNumber)
		{
			if (aNumber == 1) return !mRow.IssetsNull() && mRow.sets > 0;
			if (aNumber == 2) return !mRow.Issets_2Null() && mRow.sets_2 > 0;
			if (aNumber == 3) return !mRow.Issets_3Null() && mRow.sets_3 > 0;
			if (aNumber == 4) return !mRow.Issets_4Null() && mRow.sets_4 > 0;
			if (aNumber == 5) return !mRow.Issets_5Null() && mRow.sets_5 > 0;
			if (aNumber == 6) return !mRow.Issets_6Null() && mRow.sets_6 > 0;
			if (aNumber == 7) return !mRow.Issets_7Null() && mRow.sets_7 > 0;
			if (aNumber == 8) return !mRow.Issets_8Null() && mRow.sets_8 > 0;
			return false;
		}

		public bool HasSets
		{
			get
			{
				for (int i = 1; i <= 8; i++)
				{
					if (get_HasSets(i)) return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Reads the column with no null check; call get_HasSets first when the slot may be empty.
		/// Numbers outside 1–8 return 0.
		/// </summary>
		public int get_Sets(int aNumber)
		{
			if (aNumber == 1) return mRow.sets;
			if (aNumber == 2) return mRow.sets_2;
			if (aNumber == 3) return mRow.sets_3;
			if (aNumber == 4) return mRow.sets_4;
			if (aNumber == 5) return mRow.sets_5;
			if (aNumber == 6) return mRow.sets_6;
			if (aNumber == 7) return mRow.sets_7;
			if (aNumber == 8) return mRow.sets_8;
			return 0;
		}

		/// <summary>
		/// Null clears the slot. A stored 0 is kept as a value, yet get_HasSets still reports false
		/// for it.
		/// </summary>
		public void set_Sets(int aNumber, int? value)
		{
			if (aNumber == 1) if (value.HasValue) mRow.sets = value.Value; else mRow.SetsetsNull();
			if (aNumber == 2) if (value.HasValue) mRow.sets_2 = value.Value; else mRow.Setsets_2Null();
			if (aNumber == 3) if (value.HasValue) mRow.sets_3 = value.Value; else mRow.Setsets_3Null();
			if (aNumber == 4) if (value.HasValue) mRow.sets_4 = value.Value; else mRow.Setsets_4Null();
			if (aNumber == 5) if (value.HasValue) mRow.sets_5 = value.Value; else mRow.Setsets_5Null();
			if (aNumber == 6) if (value.HasValue) mRow.sets_6 = value.Value; else mRow.Setsets_6Null();
			if (aNumber == 7) if (value.HasValue) mRow.sets_7 = value.Value; else mRow.Setsets_7Null();
			if (aNumber == 8) if (value.HasValue) mRow.sets_8 = value.Value; else mRow.Setsets_8Null();
		}

		/// <summary>
		/// Zero and negative weights count as absent, just as sets do.
		/// </summary>
		public bool get_HasWeight(int aNumber)
		{
			if (aNumber == 1) return !mRow.IsweightNull() && mRow.weight > 0;
			if (aNumber == 2) return !mRow.Isweight_2Null() && mRow.weight_2 > 0;
			if (aNumber == 3) return !mRow.Isweight_3Null() && mRow.weight_3 > 0;
			if (aNumber == 4) return !mRow.Isweight_4Null() && mRow.weight_4 > 0;
			if (aNumber == 5) return !mRow.Isweight_5Null() && mRow.weight_5 > 0;
			if (aNumber == 6) return !mRow.Isweight_6Null() && mRow.weight_6 > 0;
			if (aNumber == 7) return !mRow.Isweight_7Null() && mRow.weight_7 > 0;
			if (aNumber == 8) return !mRow.Isweight_8Null() && mRow.weight_8 > 0;
			return false;
		}

		public bool HasWeights
		{
			get
			{
				for (int i = 1; i <= 8; i++)
				{
					if (get_HasWeight(i)) return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Has no null check; NormalizeStoredLoads guards each call with get_HasWeight.
		/// </summary>
		public decimal get_Weight(int aNumber)
		{
			if (aNumber == 1) return mRow.weight;
			if (aNumber == 2) return mRow.weight_2;
			if (aNumber == 3) return mRow.weight_3;
			if (aNumber == 4) return mRow.weight_4;
			if (aNumber == 5) return mRow.weight_5;
			if (aNumber == 6) return mRow.weight_6;
			if (aNumber == 7) return mRow.weight_7;
			if (aNumber == 8) return mRow.weight_8;
			return 0;
		}

		/// <summary>
		/// Set a weight and store it in the exercise's WeightUnit.
		/// The aNumber is for the set, 1 to 8.
		/// </summary>
		/// <param name="aNumber">Set 1 through 8</param>
		/// <param name="value">Weight in the exercise WeightUnit frame</param>
		public void set_Weight(int aNumber, decimal? value)
		{
			if (aNumber == 1) if (value.HasValue) mRow.weight = value.Value; else mRow.SetweightNull();
			if (aNumber == 2) if (value.HasValue) mRow.weight_2 = value.Value; else mRow.Setweight_2Null();
			if (aNumber == 3) if (value.HasValue) mRow.weight_3 = value.Value; else mRow.Setweight_3Null();
			if (aNumber == 4) if (value.HasValue) mRow.weight_4 = value.Value; else mRow.Setweight_4Null();
			if (aNumber == 5) if (value.HasValue) mRow.weight_5 = value.Value; else mRow.Setweight_5Null();
			if (aNumber == 6) if (value.HasValue) mRow.weight_6 = value.Value; else mRow.Setweight_6Null();
			if (aNumber == 7) if (value.HasValue) mRow.weight_7 = value.Value; else mRow.Setweight_7Null();
			if (aNumber == 8) if (value.HasValue) mRow.weight_8 = value.Value; else mRow.Setweight_8Null();
		}

		/// <summary>
		/// A stored level of 0 counts as no level.
		/// </summary>
		public bool HasLevel
		{
			get { return !mRow.IslevelNull() && mRow.level > 0; }
		}

		public int Level { get { return mRow.level; } set { mRow.level = value; } }

		public void SetLevelNull()
		{
			mRow.SetlevelNull();
		}

		/// <summary>
		/// Repeats are stored as text, so a slot counts only if it holds non-whitespace characters.
		/// </summary>
		public bool get_HasRepeats(int aNumber)
		{
			if (aNumber == 1) return !mRow.IsnumberNull() && !string.IsNullOrWhiteSpace(mRow.number);
			if (aNumber == 2) return !mRow.Isnumber_2Null() && !string.IsNullOrWhiteSpace(mRow.number_2);
			if (aNumber == 3) return !mRow.Isnumber_3Null() && !string.IsNullOrWhiteSpace(mRow.number_3);
			if (aNumber == 4) return !mRow.Isnumber_4Null() && !string.IsNullOrWhiteSpace(mRow.number_4);
			if (aNumber == 5) return !mRow.Isnumber_5Null() && !string.IsNullOrWhiteSpace(mRow.number_5);
			if (aNumber == 6) return !mRow.Isnumber_6Null() && !string.IsNullOrWhiteSpace(mRow.number_6);
			if (aNumber == 7) return !mRow.Isnumber_7Null() && !string.IsNullOrWhiteSpace(mRow.number_7);
			if (aNumber == 8) return !mRow.Isnumber_8Null() && !string.IsNullOrWhiteSpace(mRow.number_8);
			return false;
		}

		public bool HasRepeats
		{
			get
			{
				for (int i = 1; i <= 8; i++)
				{
					if (get_HasRepeats(i)) return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns an empty string, not null, for a null slot or a number outside 1–8. A whitespace
		/// value already in the row is returned as is, although get_HasRepeats reports false for
		/// it.
		/// </summary>
		public string get_Repeats(int aNumber)
		{
			if (aNumber == 1 && !mRow.IsnumberNull()) return mRow.number;
			if (aNumber == 2 && !mRow.Isnumber_2Null()) return mRow.number_2;
			if (aNumber == 3 && !mRow.Isnumber_3Null()) return mRow.number_3;
			if (aNumber == 4 && !mRow.Isnumber_4Null()) return mRow.number_4;
			if (aNumber == 5 && !mRow.Isnumber_5Null()) return mRow.number_5;
			if (aNumber == 6 && !mRow.Isnumber_6Null()) return mRow.number_6;
			if (aNumber == 7 && !mRow.Isnumber_7Null()) return mRow.number_7;
			if (aNumber == 8 && !mRow.Isnumber_8Null()) return mRow.number_8;
			return string.Empty;
		}

		/// <summary>
		/// Whitespace-only input clears the slot, the same rule set_Type follows.
		/// </summary>
		public void set_Repeats(int aNumber, string value)
		{
			bool valueSetted = !string.IsNullOrWhiteSpace(value);
			if (aNumber == 1) { if (valueSetted) mRow.number = value; else mRow.SetnumberNull(); }
			if (aNumber == 2) { if (valueSetted) mRow.number_2 = value; else mRow.Setnumber_2Null(); }
			if (aNumber == 3) { if (valueSetted) mRow.number_3 = value; else mRow.Setnumber_3Null(); }
			if (aNumber == 4) { if (valueSetted) mRow.number_4 = value; else mRow.Setnumber_4Null(); }
			if (aNumber == 5) { if (valueSetted) mRow.number_5 = value; else mRow.Setnumber_5Null(); }
			if (aNumber == 6) { if (valueSetted) mRow.number_6 = value; else mRow.Setnumber_6Null(); }
			if (aNumber == 7) { if (valueSetted) mRow.number_7 = value; else mRow.Setnumber_7Null(); }
			if (aNumber == 8) { if (valueSetted) mRow.number_8 = value; else mRow.Setnumber_8Null(); }
		}

		/// <summary>
		/// This is slot 1's column, the same one get_RestTime(1) reads. The getter has no null
		/// check, so test HasRestTime first.
		/// </summary>
		public TimeSpan RestTime
		{
			get
			{
				return mRow.time_rest;
			}
			set
			{
				mRow.time_rest = value;
			}
		}

		public void SetTimeRestNull()
		{
			mRow.Settime_restNull();
		}

		/// <summary>
		/// Has no null check; test HasDuration before reading.
		/// </summary>
		public TimeSpan Duration { get { return mRow.duration; } set { mRow.duration = value; } }

		public void SetDurationNull()
		{
			mRow.SetdurationNull();
		}

		/// <summary>
		/// Has no null check and no clearing path; test HasCardioZone before reading.
		/// </summary>
		public string CardioZone { get { return mRow.cardio_zone; } set { mRow.cardio_zone = value; } }

		public string Note
		{
			// A null note reads as an empty string. The setter caps the stored text at 255 through
			// Truncate.
			get { return !mRow.IsnoteNull() ? mRow.note : string.Empty; }
			set { mRow.note = Truncate(value, 255); }
		}

		public void Update()
		{
			// Normalization runs before the adapter call so that the converted weights and unit
			// are written in the same save.
			NormalizeStoredLoads();

			using (var adapter = TableAdapters.SchemeExerciseTableAdapter)
			{
				adapter.Update(mRow);
				// The per-side flush runs after the row is saved, inside the adapter's scope, and
				// receives only this row.
				WorkoutPerSide.Flush(ConnectedUser, new DataRow[] { mRow });
			}
		}

		private void NormalizeStoredLoads()
		{
			// A Deleted row's current values cannot be read, so this return lets Delete reach the
			// save without touching columns.
			if (mRow.RowState == DataRowState.Deleted) return;

			string unit = WeightUnit;
			// Only the units "none" and "lbs" and those in LegacyWeightUnits are rewritten; any
			// other unit leaves the row untouched.
			bool needsCapture = unit == "none" || unit == "lbs"
				|| UnitRules.LegacyWeightUnits.Contains(unit);
			if (!needsCapture) return;

			for (int i = 1; i <= 8; i++)
			{
				// An empty or non-positive slot is passed as null. A slot is written back only
				// when ToStoredLoad returns something different, so a stored 0 stays as it is if
				// null comes back.
				decimal? value = get_HasWeight(i) ? (decimal?)get_Weight(i) : null;
				var normalized = UnitRules.ToStoredLoad(value, unit);
				if (normalized.Item1 != value) set_Weight(i, normalized.Item1);
			}

			// Converting a null load with the same unit yields the unit the converted weights are
			// now in. That unit goes through the WeightUnit setter, so a whitespace result clears
			// the column.
			WeightUnit = UnitRules.ToStoredLoad((decimal?)null, unit).Item2;
		}

		/// <summary>
		/// Per-side flags live in WorkoutPerSide, keyed by this row and the slot number, not in the
		/// row's own columns.
		/// </summary>
		public bool get_PerSide(int aNumber)
		{
			return WorkoutPerSide.Get(ConnectedUser, mRow, aNumber);
		}

		public void set_PerSide(int aNumber, bool aValue)
		{
			WorkoutPerSide.Set(ConnectedUser, mRow, aNumber, aValue);
		}

		public List<bool> PerSideList
		{
			get
			{
				// Index 0 of the list holds slot 1, up to index 7 for slot 8.
				return Enumerable.Range(1, 8).Select(get_PerSide).ToList();
			}
		}

		public void Delete()
		{
			// Marking the row Deleted makes the following Update send a delete;
			// NormalizeStoredLoads skips Deleted rows.
			mRow.Delete();
			Update();
		}

		/// <summary>
		/// 0 and null are the same here: a null column reads as 0, and setting 0 stores null.
		/// </summary>
		public int Superset { get { return !mRow.IssupersetNull() ? mRow.superset : 0; } set { if (value == 0) mRow.SetsupersetNull(); else mRow.superset = value; } }

		/// <summary>
		/// The unit in which the sets and repetitions are expressed. Defaults to "reps"
		/// when no value is stored.
		/// </summary>
		public string RepUnit
		{
			get { return !mRow.Isrep_unitNull() ? mRow.rep_unit : "reps"; }
			// A whitespace value clears the column, so the getter falls back to "reps".
			set { if (string.IsNullOrWhiteSpace(value)) mRow.Setrep_unitNull(); else mRow.rep_unit = value; }
		}

		/// <summary>
		/// The unit in which the weight is expressed. Defaults to "kg" when
		/// no value is stored.
		/// </summary>
		public string WeightUnit
		{
			get { return !mRow.Isweight_unitNull() ? mRow.weight_unit : "kg"; }
			// NormalizeStoredLoads also writes through this setter. A cleared column reads back as
			// "kg".
			set { if (string.IsNullOrWhiteSpace(value)) mRow.Setweight_unitNull(); else mRow.weight_unit = value; }
		}

		/// <summary>
		/// Builds the text from the smallest unit up, prefixing each larger part. For 1 h 5 min 30
		/// s it goes "30 sec.", then "5 &lt;min&gt; 30 sec.", then "1 &lt;hour&gt; 5 &lt;min&gt; 30
		/// sec.". A zero duration gives an empty string, and a part with nothing smaller after it
		/// keeps a trailing space, as in "5 &lt;min&gt; ". Duration is read without a null check.
		/// </summary>
		public string DurationString(string aLanguageId)
		{
			string sec_min_hour = string.Empty;
			if (Duration.Seconds > 0) sec_min_hour = string.Format("{0} sec.", Duration.Seconds);
			if (Duration.Minutes > 0 && Duration.Minutes < 60) sec_min_hour = string.Format("{0} {1} {2}", Duration.Minutes, Translate("lblmin", aLanguageId), sec_min_hour);
			if (Duration.Hours > 0) sec_min_hour = string.Format("{0} {1} {2}", Duration.Hours, Translate("lblhour", aLanguageId), sec_min_hour);
			if (Duration.TotalDays == 1 || Duration.TotalDays > 1) sec_min_hour = string.Format("{0} {1} {2}", Duration.TotalDays, Translate("lbldays", aLanguageId), sec_min_hour);
			return sec_min_hour;
		}

		/// <summary>
		/// Same assembly as DurationString, applied to RestTime (slot 1's rest column); check
		/// HasRestTime before calling.
		/// </summary>
		public string RestTimeString(string aLanguageId)
		{
			string sec_min_hour = string.Empty;
			if (RestTime.Seconds > 0) sec_min_hour = string.Format("{0} sec.", RestTime.Seconds);
			if (RestTime.Minutes > 0 && RestTime.Minutes < 60) sec_min_hour = string.Format("{0} {1} {2}", RestTime.Minutes, Translate("lblmin", aLanguageId), sec_min_hour);
			if (RestTime.Hours > 0) sec_min_hour = string.Format("{0} {1} {2}", RestTime.Hours, Translate("lblhour", aLanguageId), sec_min_hour);
			if (RestTime.TotalDays == 1 || RestTime.TotalDays > 1) sec_min_hour = string.Format("{0} {1} {2}", RestTime.TotalDays, Translate("lbldays", aLanguageId), sec_min_hour);
			return sec_min_hour;
		}

		#endregion Public Methods
	}

	#endregion Business Objects
}
