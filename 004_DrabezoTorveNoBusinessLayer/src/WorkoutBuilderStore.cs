/*
 * Reads, edits, saves and versions workout plans, either a member's plan or a club workout
 * template, on SQL Server tables. A Target instance picks the table and column names, so one code
 * path serves both kinds. Loads read a header row and then a body of days, exercises and up to
 * eight set rows per exercise, and add exercise details such as muscles, equipment and images.
 * Saving diffs the stored state against the edited model and may first take an automatic version
 * snapshot. It then rewrites the header, replaces all days and exercises, and writes an audit line
 * inside one transaction. Many queries first probe for optional columns or tables and put
 * constants in their place, so older database layouts still load. Change texts are stored as
 * {{key|fallback}} tokens and translated only when they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;
using static Drabezo.TorveNo.BusinessLayer.Exercise;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Drabezo.TorveNo.DataLayer;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Workout builder client: workout editing, exercise search from STEXERCISE and
	/// saving to STMEMBERSCHEME/STMEMBERSCHEMEDAY/STMEMBERSCHEMEEXERCISE.
	/// </summary>
	public class WorkoutBuilderStore : BusinessObject
	{
		/// <summary>
		/// Number of set slots per exercise row; the columns are sets, sets_2 … sets_8 and so on.
		/// LoadBody reads exactly this many slots and SaveCore refuses exercises with more rows.
		/// </summary>
		public const int MaxSetRows = 8;
		/// <summary>
		/// Window used by AutoVersion: a new automatic snapshot is skipped if the newest stored
		/// version is younger than this and was made by the same employee.
		/// </summary>
		private const int AutoVersionMinutes = 120;

		/// <summary>Language of displayed names (multi-language clubs); empty = primary.</summary>
		public string DisplayLanguage { get; set; } = string.Empty;

		/// <summary>
		/// Every method opens its own connections through the connected user stored here, so the
		/// instance holds no open connection between calls.
		/// </summary>
		public WorkoutBuilderStore(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
		}

		/// <summary>
		/// Maps a 0-based set row index to a column suffix: 0 gives "", 1 gives "_2", 7 gives "_8".
		/// So "sets" + Slot(2) is "sets_3".
		/// </summary>
		private static string Slot(int aIndex) { return aIndex == 0 ? string.Empty : "_" + (aIndex + 1).ToString(); }

		#region RD-301: library (favorites/available)

		/// <summary>
		/// Lists active, non-archived templates ordered by description, with day and exercise
		/// counts. Source is "mine" when the owner equals aEmployeeId and is not 0. It is "cp" when
		/// there is no owner and the favorite flag is off, and "club" otherwise. Example: owner 12
		/// viewed by employee 7 gives "club", and owner 0 with favorite 1 also gives "club".
		/// </summary>
		public List<WorkoutTemplateRow> ListTemplates(int aEmployeeId)
		{
			List<WorkoutTemplateRow> lResult = new List<WorkoutTemplateRow>();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				// Each probe runs its own query. A missing column is replaced by a constant, so
				// the reader ordinals 0 to 8 stay the same whichever columns exist.
				bool lArchived = ColumnExists(lConnection, null, "Fitness.STSCHEME", "archived");
				bool lOwner = ColumnExists(lConnection, null, "Fitness.STSCHEME", "emp_id");
				bool lFavorite = ColumnExists(lConnection, null, "Fitness.STSCHEME", "favorite");
				bool lDuration = ColumnExists(lConnection, null, "Fitness.STSCHEME", "duration_minutes");
				// The day count takes the UNION of program_sequence_no from the day and exercise
				// tables. A day with exercises but no day row, or a day row with no exercises,
				// each counts once.
				using (SqlCommand lCommand = new SqlCommand(@"
SELECT s.scheme_id, ISNULL(s.description, ''), ISNULL(s.group_id, 0), ISNULL(s.level, 1),
       " + (lFavorite ? "ISNULL(s.favorite, 0)" : "CAST(0 AS bit)") + @", " + (lOwner ? "ISNULL(s.emp_id, 0)" : "0") + @",
       (SELECT COUNT(*) FROM (SELECT d.program_sequence_no FROM Fitness.STSCHEMEDAY d WHERE d.scheme_id = s.scheme_id
                              UNION SELECT e.program_sequence_no FROM Fitness.STSCHEMEEXERCISE e WHERE e.scheme_id = s.scheme_id) u),
       (SELECT COUNT(*) FROM Fitness.STSCHEMEEXERCISE e WHERE e.scheme_id = s.scheme_id),
       " + (lDuration ? "ISNULL(s.duration_minutes, 0)" : "0") + @"
FROM Fitness.STSCHEME s
WHERE ISNULL(s.active, 1) = 1 " + (lArchived ? "AND ISNULL(s.archived, 0) = 0" : "") + @"
ORDER BY s.description", lConnection))
				{
					lCommand.CommandTimeout = 30;
					using (SqlDataReader lReader = lCommand.ExecuteReader())
					{
						while (lReader.Read())
						{
							// Column 4 is the favorite flag, or constant 0 when the column is
							// missing, so without it no template is treated as a club workout by
							// that flag.
							bool lClub = Convert.ToBoolean(lReader.GetValue(4));
							int lOwnerId = Convert.ToInt32(lReader.GetValue(5));
							lResult.Add(new WorkoutTemplateRow
							{
								Id = lReader.GetInt32(0),
								Name = lReader.GetString(1),
								GroupId = Convert.ToInt32(lReader.GetValue(2)),
								Level = Convert.ToInt32(lReader.GetValue(3)),
								Days = Convert.ToInt32(lReader.GetValue(6)),
								Exercises = Convert.ToInt32(lReader.GetValue(7)),
								DurationMinutes = Convert.ToInt32(lReader.GetValue(8)),
								Source = (lOwnerId != 0 && lOwnerId == aEmployeeId) ? "mine"
									: (lOwnerId == 0 && !lClub) ? "cp" : "club"
							});
						}
					}
				}
			}
			return lResult;
		}

		#endregion

		#region RD-506: avoid movements

		/// <summary>
		/// Clashes with movements to avoid: per exercise (name order) the tokens that apply; uses the movement_tags
		/// of the linked exercise when available, otherwise the exercise name.
		/// </summary>
		public List<(string, List<string>)> Clashes(WorkoutBuilderModel aModel, IEnumerable<string> aAvoid)
		{
			// Normalizes the tokens to avoid; a null list counts as empty. A null model or an
			// empty avoid list returns an empty result without touching the database.
			List<string> lAvoid = ExerciseMovements.Normalize(aAvoid ?? Array.Empty<string>());
			List<(string, List<string>)> lResult = new List<(string, List<string>)>();
			if (aModel == null || lAvoid.Count == 0) return lResult;

			// Only positive ids can have a row in the exercise table. Items with id 0 or less, and
			// ids without tags, fall back to matching on their name.
			List<int> lIds = aModel.Days.SelectMany(d => d.Exercises).Select(e => e.ExerciseId).Where(i => i > 0).Distinct().ToList();
			Dictionary<int, List<string>> lTags = new Dictionary<int, List<string>>();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				// Tags are read only when the exercise table has the movement tags column and
				// there is at least one id. This also keeps the IN list from being empty. The ids
				// are integers joined directly into the list.
				if (lIds.Count > 0 && ExerciseMovements.HasColumn(lConnection))
				{
					using (SqlCommand lCommand = new SqlCommand("SELECT exercise_id, ISNULL(movement_tags, '') FROM Fitness.STEXERCISE WHERE exercise_id IN (" + string.Join(",", lIds) + ")", lConnection))
					using (SqlDataReader lReader = lCommand.ExecuteReader())
						while (lReader.Read()) lTags[lReader.GetInt32(0)] = ExerciseMovements.Parse(lReader.GetString(1));
				}
			}

			foreach (WorkoutExerciseItem lEx in aModel.Days.SelectMany(d => d.Exercises))
			{
				// An exercise whose linked row has tags is judged only by those tags intersected
				// with the avoid list, even if its name would match. Without tags, each avoid
				// token is tested against the name.
				List<string> lHit = lTags.TryGetValue(lEx.ExerciseId, out List<string> lTag) && lTag.Count > 0
					? lTag.Intersect(lAvoid).ToList()
					: lAvoid.Where(a => ExerciseMovements.NameMatches(lEx.Name, new[] { a })).ToList();
				// One entry per exercise name. The first occurrence in day order decides the hit
				// list, and the same exercise on a later day is not added again.
				if (lHit.Count > 0 && !lResult.Any(r => r.Item1 == lEx.Name)) lResult.Add((lEx.Name, lHit));
			}
			return lResult;
		}

		#endregion

		#region RD-301: load (book view)

		/// <summary>
		/// Returns the table's column names for case-insensitive lookup. When the table does not
		/// exist, OBJECT_ID yields NULL and the set comes back empty.
		/// </summary>
		private static HashSet<string> Columns(SqlConnection aConnection, SqlTransaction aTransaction, string aTable)
		{
			HashSet<string> lResult = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			using (SqlCommand lCommand = new SqlCommand("SELECT name FROM sys.columns WHERE object_id = OBJECT_ID(@table)", aConnection, aTransaction))
			{
				lCommand.Parameters.AddWithValue("@table", aTable);
				using (SqlDataReader lReader = lCommand.ExecuteReader()) while (lReader.Read()) lResult.Add(lReader.GetString(0));
			}
			return lResult;
		}

		/// <summary>
		/// Fills aModel.Days in four steps: day names, then exercises with their set slots, then a
		/// merge of both in day number order, then exercise details. The exercise SELECT is built
		/// from a list, and the reader ordinals below depend on its exact order. The layout is
		/// eleven fixed columns followed by eight columns for each of the eight set slots.
		/// </summary>
		private void LoadBody(SqlConnection aConnection, Target aTarget, int aId, WorkoutBuilderModel aModel)
		{
			// Days
			SortedDictionary<int, string> lDayNames = new SortedDictionary<int, string>();
			// Day names are keyed by program_sequence_no in a sorted dictionary, so later merging
			// walks days in ascending number.
			using (SqlCommand lCommand = new SqlCommand("SELECT program_sequence_no, ISNULL(description, '') FROM " + aTarget.DayTable + " WHERE " + aTarget.Key + " = @id", aConnection))
			{
				lCommand.Parameters.AddWithValue("@id", aId);
				using (SqlDataReader lReader = lCommand.ExecuteReader()) while (lReader.Read()) lDayNames[lReader.GetInt32(0)] = lReader.GetString(1);
			}

			// RD-405: optional unit columns per set row (older databases do not have them)
			HashSet<string> lHas = Columns(aConnection, null, aTarget.ExerciseTable);
			// Returns "e.column" when the column exists and the fallback expression otherwise. The
			// column count, and so every ordinal, stays fixed.
			string Opt(string aColumn, string aDefault) { return lHas.Contains(aColumn) ? "e." + aColumn : aDefault; }
			// The last slot's unit columns are taken as the marker that all per-row unit columns
			// exist.
			bool lUnits = lHas.Contains("rep_unit_8") && lHas.Contains("weight_unit_8");

			// Exercises per day (joined with exercise list for the name)
			List<string> lColumns = new List<string> { "e.exercise_id", "e.program_sequence_no", "e." + aTarget.Sequence, "ISNULL(e.note, '')",
				"e.duration", "ISNULL(e.cardio_zone, '')", "ISNULL(" + Opt("superset", "0") + ", 0)", Opt("superset_rounds", "NULL"), Opt("superset_rest", "NULL"),
				"ISNULL(x.description, '')", "e.level" };
			// Per slot the order is sets, number, weight, type, rest, rep unit, weight unit, per
			// side. Without per-row units, slots after the first read the first row's unit
			// columns. Example: on such a database slot index 3 reads e.rep_unit. Rest for later
			// slots falls back to time_rest when time_rest_N is missing.
			for (int i = 0; i < MaxSetRows; i++)
			{
				string lSlot = Slot(i);
				// Older databases: the units of the first row apply to every row; RD-503: per-side flag
				lColumns.AddRange(new[] { "e.sets" + lSlot, "e.number" + lSlot, "e.weight" + lSlot, Opt("type" + lSlot, "NULL"),
					i == 0 ? Opt("time_rest", "NULL") : Opt("time_rest" + lSlot, Opt("time_rest", "NULL")),
					i == 0 || lUnits ? Opt("rep_unit" + lSlot, "NULL") : Opt("rep_unit", "NULL"),
					i == 0 || lUnits ? Opt("weight_unit" + lSlot, "NULL") : Opt("weight_unit", "NULL"),
					Opt("per_side" + lSlot, "NULL") });
			}
			// Exercises are grouped per day number; within a day the list keeps the query order.
			SortedDictionary<int, List<WorkoutExerciseItem>> lDayExercises = new SortedDictionary<int, List<WorkoutExerciseItem>>();
			// Ordering by day and then by the sequence column makes each day's list match the
			// stored order.
			using (SqlCommand lCommand = new SqlCommand("\r\nSELECT " + string.Join(", ", lColumns) + @"
FROM " + aTarget.ExerciseTable + @" e
LEFT JOIN Fitness.STEXERCISE x ON x.exercise_id = e.exercise_id
WHERE e." + aTarget.Key + " = @id" +
					"\r\nORDER BY e.program_sequence_no, e." + aTarget.Sequence, aConnection))
			{
				lCommand.Parameters.AddWithValue("@id", aId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						// Duration and superset rest come from time columns. They are cast to
						// TimeSpan and stored on the item as whole seconds; NULL stays null.
						WorkoutExerciseItem lItem = new WorkoutExerciseItem
						{
							ExerciseId = lReader.GetInt32(0),
							Note = lReader.GetString(3),
							Duration = lReader.IsDBNull(4) ? (int?)null : (int)((TimeSpan)lReader.GetValue(4)).TotalSeconds,
							CardioZone = lReader.GetString(5),
							Superset = Convert.ToInt32(lReader.GetValue(6)),
							SupersetRounds = lReader.IsDBNull(7) ? (int?)null : Convert.ToInt32(lReader.GetValue(7)),
							SupersetRest = lReader.IsDBNull(8) ? (int?)null : (int)((TimeSpan)lReader.GetValue(8)).TotalSeconds,
							Name = lReader.GetString(9),
							ExerciseLevel = lReader.IsDBNull(10) ? (int?)null : Convert.ToInt32(lReader.GetValue(10))
						};
						// Slot i starts at ordinal 11 + i * 8. Example: i = 2 reads ordinals 27 to
						// 34.
						for (int i = 0; i < MaxSetRows; i++)
						{
							int lBase = 11 + i * 8;
							int? lRepeat = lReader.IsDBNull(lBase) ? (int?)null : Convert.ToInt32(lReader.GetValue(lBase));
							string lNumber = lReader.IsDBNull(lBase + 1) ? string.Empty : Convert.ToString(lReader.GetValue(lBase + 1));
							decimal? lWeight = lReader.IsDBNull(lBase + 2) ? (decimal?)null : Convert.ToDecimal(lReader.GetValue(lBase + 2));
							// A slot with no repeat (null or 0), no number and no weight (null or
							// 0) is skipped without ending the loop. Gaps collapse: an empty slot
							// 1 followed by a filled slot 2 gives two rows.
							if (lRepeat.GetValueOrDefault() == 0 && lNumber.Length == 0 && lWeight.GetValueOrDefault() == 0) continue;
							string lType = lReader.IsDBNull(lBase + 3) ? string.Empty : Convert.ToString(lReader.GetValue(lBase + 3)).Trim();
							lItem.Sets.Add(new WorkoutSetRow
							{
								Repeat = Math.Max(1, lRepeat.GetValueOrDefault(1)),
								Number = lNumber,
								Weight = lWeight,
								Type = lType.Length == 0 ? "N" : lType,
								Rest = lReader.IsDBNull(lBase + 4) ? (int?)null : (int)((TimeSpan)lReader.GetValue(lBase + 4)).TotalSeconds,
								RepUnit = lReader.IsDBNull(lBase + 5) ? string.Empty : Convert.ToString(lReader.GetValue(lBase + 5)),
								WeightUnit = lReader.IsDBNull(lBase + 6) ? string.Empty : Convert.ToString(lReader.GetValue(lBase + 6)),
								PerSide = !lReader.IsDBNull(lBase + 7) && Convert.ToBoolean(lReader.GetValue(lBase + 7))
							});
						}
						// Column 1 is the day number the exercise belongs to. It does not have to
						// match a row in the day table.
						int lDayNumber = lReader.GetInt32(1);
						List<WorkoutExerciseItem> lList;
						if (!lDayExercises.TryGetValue(lDayNumber, out lList)) lDayExercises[lDayNumber] = lList = new List<WorkoutExerciseItem>();
						lList.Add(lItem);
					}
				}
			}

			// Every stored day (also a day without a name) appears again
			foreach (int lNumber in lDayNames.Keys.Union(lDayExercises.Keys).OrderBy(d => d))
			{
				// The union of named days and days with exercises makes every stored day appear,
				// in ascending number. A missing or empty name stays empty for templates and
				// becomes "Dag " plus the number for member plans. Gaps such as days 1 and 3 give
				// two consecutive days, which SaveCore renumbers 1 and 2 on the next save.
				aModel.Days.Add(new WorkoutDayItem
				{
					Name = lDayNames.TryGetValue(lNumber, out string lName) && lName.Length > 0 ? lName : (aTarget.Template ? string.Empty : "Dag " + lNumber),
					Exercises = lDayExercises.TryGetValue(lNumber, out List<WorkoutExerciseItem> lEx) ? lEx : new List<WorkoutExerciseItem>()
				});
			}
			// The builder always gets at least one day, even for a workout with no stored content.
			if (aModel.Days.Count == 0)
				// Empty workout: one empty day for the builder (nothing stored yet)
				aModel.Days.Add(new WorkoutDayItem { Name = string.Empty });

			// Exercise details (screenshot, muscle groups, equipment) for the rows
			FillExerciseMeta(aConnection, aModel.Days.SelectMany(d => d.Exercises));
		}

		/// <summary>
		/// Turns a template into a new, unsaved member plan. Days, exercises and header texts are
		/// kept, while id, member, dates, coach, version and template flags are reset. Returns null
		/// when the template is not found.
		/// </summary>
		public WorkoutBuilderModel LoadTemplate(int aSchemeId, int aMemberId, int aEmployeeId)
		{
			WorkoutBuilderModel lModel = LoadScheme(aSchemeId);
			if (lModel == null) return null;
			// Apply to a member: a new plan based on the template (nothing existing apart from the contents)
			lModel.Context = "member"; lModel.Id = 0; lModel.MemberId = aMemberId;
			// The plan starts today, using the date part of the connected user's current time.
			lModel.ValidFrom = ConnectedUser.Now.Date;
			lModel.CoachId = aEmployeeId; lModel.Version = 1; lModel.Archived = false;
			// A fresh plan is not a club workout, has no assignments and no modification stamp.
			lModel.ClubWorkout = false; lModel.AssignedCount = 0; lModel.LastModifiedOn = null; lModel.LastModifiedBy = string.Empty;
			return lModel;
		}

		/// <summary>
		/// The header query filters on both the plan id and the member. A plan of another member
		/// gives null, just like a missing one. Header and body are read on the same connection.
		/// </summary>
		public WorkoutBuilderModel Load(int aMemberSchemeId, int aMemberId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				WorkoutBuilderModel lModel = LoadHeader(lConnection, null, aMemberSchemeId, aMemberId);
				if (lModel == null) return null;
				LoadBody(lConnection, Target.Member, aMemberSchemeId, lModel);
				return lModel;
			}
		}

		/// <summary>
		/// Same as Load, but for a template. It returns null when the STSCHEME row does not exist.
		/// </summary>
		public WorkoutBuilderModel LoadScheme(int aSchemeId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				WorkoutBuilderModel lModel = LoadSchemeHeader(lConnection, null, aSchemeId);
				if (lModel == null) return null;
				LoadBody(lConnection, Target.Scheme, aSchemeId, lModel);
				return lModel;
			}
		}

		/// <summary>
		/// Reads the member plan header. cover_url, avoid_movements and source_scheme_id are
		/// optional and become constants when missing. The other selected columns must exist.
		/// Ordinals 0 to 17 are fixed by the SELECT below.
		/// </summary>
		private WorkoutBuilderModel LoadHeader(SqlConnection aConnection, SqlTransaction aTransaction, int aMemberSchemeId, int aMemberId)
		{
			HashSet<string> lHas = Columns(aConnection, aTransaction, "Fitness.STMEMBERSCHEME");
			// RD-304: weeks/progression/archived/version; RD-310: cover_url; RD-506: avoid_movements
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT memberscheme_id, member_id, ISNULL(description, ''), ISNULL(group_id, 0), ISNULL(level, 1), weeks, emp_id, ISNULL(progression, ''),
       valid_from, valid_until, ISNULL(note, ''), ISNULL(duration_minutes, 0), ISNULL(archived, 0), ISNULL(version, 1),
       " + (lHas.Contains("cover_url") ? "ISNULL(cover_url, '')" : "''") + @", last_modified_on, " + (lHas.Contains("avoid_movements") ? "ISNULL(avoid_movements, '')" : "''") + @",
       " + (lHas.Contains("source_scheme_id") ? "source_scheme_id" : "NULL") + @"
FROM Fitness.STMEMBERSCHEME WHERE memberscheme_id = @id AND member_id = @member_id", aConnection, aTransaction))
			{
				lCommand.Parameters.AddWithValue("@id", aMemberSchemeId);
				lCommand.Parameters.AddWithValue("@member_id", aMemberId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					// No row means the plan does not exist or belongs to another member; callers
					// treat null as not found.
					if (!lReader.Read()) return null;
					WorkoutBuilderModel lModel = new WorkoutBuilderModel
					{
						Context = "member",
						Id = lReader.GetInt32(0),
						MemberId = lReader.GetInt32(1),
						Name = lReader.GetString(2),
						GroupId = Convert.ToInt32(lReader.GetValue(3)),
						Level = Convert.ToInt32(lReader.GetValue(4)),
						Weeks = lReader.IsDBNull(5) ? (int?)null : Convert.ToInt32(lReader.GetValue(5)),
						CoachId = lReader.IsDBNull(6) ? (int?)null : Convert.ToInt32(lReader.GetValue(6)),
						Progression = lReader.GetString(7),
						ValidFrom = lReader.IsDBNull(8) ? (DateTime?)null : lReader.GetDateTime(8),
						ValidUntil = lReader.IsDBNull(9) ? (DateTime?)null : lReader.GetDateTime(9),
						Note = lReader.GetString(10),
						DurationMinutes = Convert.ToInt32(lReader.GetValue(11)),
						Archived = Convert.ToBoolean(lReader.GetValue(12)),
						Version = Convert.ToInt32(lReader.GetValue(13)),
						Cover = lReader.GetString(14),
						LastModifiedOn = lReader.IsDBNull(15) ? (DateTime?)null : lReader.GetDateTime(15),
						AvoidMovements = ExerciseMovements.Parse(lReader.GetString(16)),
						SourceSchemeId = lReader.IsDBNull(17) ? (int?)null : Convert.ToInt32(lReader.GetValue(17))
					};
					return lModel;
				}
			}
		}

		/// <summary>
		/// Workout template (STSCHEME): same column layout as the member header.
		/// </summary>
		private WorkoutBuilderModel LoadSchemeHeader(SqlConnection aConnection, SqlTransaction aTransaction, int aSchemeId)
		{
			// Most template header columns are optional here; the three-argument Opt picks the
			// expression or its default depending on the column's presence.
			HashSet<string> lHas = Columns(aConnection, aTransaction, "Fitness.STSCHEME");
			string Opt(string aColumn, string aExpression, string aDefault) { return lHas.Contains(aColumn) ? aExpression : aDefault; }
			// AssignedCount needs source_scheme_id on the member table. It counts the non-archived
			// member plans that point at this template; without the column it is 0.
			bool lSource = ColumnExists(aConnection, aTransaction, "Fitness.STMEMBERSCHEME", "source_scheme_id");
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT s.scheme_id, ISNULL(s.description, ''), ISNULL(s.group_id, 0), ISNULL(s.level, 1), " + Opt("weeks", "s.weeks", "NULL") + @", s.emp_id,
       " + Opt("progression", "ISNULL(s.progression, '')", "''") + ", " + Opt("note", "ISNULL(s.note, '')", "''") + ", " + Opt("duration_minutes", "ISNULL(s.duration_minutes, 0)", "0") + @",
       " + Opt("archived", "ISNULL(s.archived, 0)", "0") + ", " + Opt("version", "ISNULL(s.version, 1)", "1") + ", " + Opt("cover_url", "ISNULL(s.cover_url, '')", "''") + @",
       " + Opt("last_modified_on", "s.last_modified_on", "NULL") + ", " + Opt("last_modified_by", "ISNULL(s.last_modified_by, '')", "''") + @",
       " + Opt("avoid_movements", "ISNULL(s.avoid_movements, '')", "''") + @", ISNULL(s.favorite, 0),
       " + (lSource ? "(SELECT COUNT(*) FROM Fitness.STMEMBERSCHEME ms WHERE ms.source_scheme_id = s.scheme_id AND ISNULL(ms.archived, 0) = 0)" : "0") + @"
FROM Fitness.STSCHEME s WHERE s.scheme_id = @id", aConnection, aTransaction))
			{
				lCommand.Parameters.AddWithValue("@id", aSchemeId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					if (!lReader.Read()) return null;
					// A template has no member and no validity dates, so ValidFrom and ValidUntil
					// keep their defaults.
					return new WorkoutBuilderModel
					{
						Context = "template",
						Id = lReader.GetInt32(0),
						MemberId = 0,
						Name = lReader.GetString(1),
						GroupId = Convert.ToInt32(lReader.GetValue(2)),
						Level = Convert.ToInt32(lReader.GetValue(3)),
						Weeks = lReader.IsDBNull(4) ? (int?)null : Convert.ToInt32(lReader.GetValue(4)),
						CoachId = lReader.IsDBNull(5) ? (int?)null : Convert.ToInt32(lReader.GetValue(5)),
						Progression = lReader.GetString(6),
						Note = lReader.GetString(7),
						DurationMinutes = Convert.ToInt32(lReader.GetValue(8)),
						Archived = Convert.ToBoolean(lReader.GetValue(9)),
						Version = Convert.ToInt32(lReader.GetValue(10)),
						Cover = lReader.GetString(11),
						LastModifiedOn = lReader.IsDBNull(12) ? (DateTime?)null : lReader.GetDateTime(12),
						LastModifiedBy = lReader.GetString(13),
						AvoidMovements = ExerciseMovements.Parse(lReader.GetString(14)),
						// RD-301: favorite = club workout
						ClubWorkout = Convert.ToBoolean(lReader.GetValue(15)),
						// RD-303: number of members with this workout
						AssignedCount = Convert.ToInt32(lReader.GetValue(16))
					};
				}
			}
		}

		/// <summary>RD-310: screenshot/muscle groups/equipment on the exercise rows.</summary>
		public void FillMeta(IEnumerable<WorkoutExerciseItem> aItems)
		{
			// Convenience entry that opens a connection for FillExerciseMeta.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
				FillExerciseMeta(lConnection, aItems);
		}

		private void FillExerciseMeta(SqlConnection aConnection, IEnumerable<WorkoutExerciseItem> aItems)
		{
			// The items are materialized once because they are enumerated twice, and the input is
			// often a lazy SelectMany over days.
			List<WorkoutExerciseItem> lAll = aItems.ToList();
			// Without any positive id there is nothing to look up, and an empty IN list would not
			// be valid SQL.
			List<int> lIds = lAll.Select(i => i.ExerciseId).Where(i => i > 0).Distinct().ToList();
			if (lIds.Count == 0) return;
			Dictionary<int, WorkoutExerciseHit> lMeta = GetExerciseMeta(aConnection, lIds);
			foreach (WorkoutExerciseItem lItem in lAll)
				if (lMeta.TryGetValue(lItem.ExerciseId, out WorkoutExerciseHit lHit))
				{
					// An existing name, for example from the load join, is kept. Image, muscles,
					// equipment and kind are always replaced. Items whose id has no exercise row
					// stay unchanged.
					if (lItem.Name.Length == 0) lItem.Name = lHit.Name;
					lItem.Image = lHit.Image; lItem.Muscles = lHit.Muscles; lItem.Equipment = lHit.Equipment; lItem.Kind = lHit.Kind;
				}
		}

		/// <summary>RD-310: exercise meta data for the given exercises (screenshot, muscle groups, equipment).</summary>
		private Dictionary<int, WorkoutExerciseHit> GetExerciseMeta(SqlConnection aConnection, List<int> aIds)
		{
			Dictionary<int, WorkoutExerciseHit> lResult = new Dictionary<int, WorkoutExerciseHit>();
			// The ids are integers, so the IN list is a plain comma-joined string.
			string lList = string.Join(",", aIds);
			// Muscles and equipment each arrive as one string of "id:description" parts joined by
			// character 31, which Names splits again. Column 5 flags whether any picture row
			// exists, and column 6 is the kind expression from ExerciseKinds.
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT x.exercise_id, ISNULL(x.description, ''),
       ISNULL((SELECT STRING_AGG(CONCAT(m.muscle_id, ':', m.description), CHAR(31)) FROM Fitness.STEXERCISEMUSCLE em JOIN Fitness.STMUSCLE m ON m.muscle_id = em.muscle_id WHERE em.exercise_id = x.exercise_id), ''),
       ISNULL((SELECT STRING_AGG(CONCAT(t.material_id, ':', t.description), CHAR(31)) FROM Fitness.STEXERCISEMATERIAL et JOIN Fitness.STMATERIAL t ON t.material_id = et.material_id WHERE et.exercise_id = x.exercise_id), ''),
       ISNULL(x.picture_hash, ''),
       CASE WHEN EXISTS (SELECT 1 FROM Fitness.STEXERCISEPICTURE p WHERE p.exercise_id = x.exercise_id) THEN 1 ELSE 0 END,
       " + ExerciseKinds.Sql("x", ExerciseKinds.HasColumn(aConnection)) + @"
FROM Fitness.STEXERCISE x WHERE x.exercise_id IN (" + lList + ")", aConnection))
			{
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						WorkoutExerciseHit lHit = new WorkoutExerciseHit
						{
							ExerciseId = lReader.GetInt32(0),
							Name = lReader.GetString(1),
							Kind = lReader.GetString(6),
							Muscles = Names(lReader.GetString(2), TranslationType.MuscleDescription),
							Equipment = Names(lReader.GetString(3), TranslationType.MaterialDescription)
						};
						// An image path is requested only when a picture row exists. Otherwise
						// Image keeps the value the hit was created with.
						if (lReader.GetInt32(5) == 1) lHit.Image = ExerciseImage(lHit.ExerciseId, lReader.GetString(4));
						lResult[lHit.ExerciseId] = lHit;
					}
				}
			}
			return lResult;
		}

		/// <summary>RD-301: cover image per workout template (scheme_id → URL/path).</summary>
		public Dictionary<int, string> GetSchemeCovers(IEnumerable<int> aSchemeIds)
		{
			// Returns covers only for ids above 0 that have a non-empty cover. It returns an empty
			// map when there are no ids or the database has no cover_url column.
			Dictionary<int, string> lResult = new Dictionary<int, string>();
			List<int> lIds = (aSchemeIds ?? Array.Empty<int>()).Where(i => i > 0).Distinct().ToList();
			if (lIds.Count == 0) return lResult;
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				if (!ColumnExists(lConnection, null, "Fitness.STSCHEME", "cover_url")) return lResult;
				using (SqlCommand lCommand = new SqlCommand("SELECT scheme_id, cover_url FROM Fitness.STSCHEME WHERE ISNULL(cover_url, '') <> '' AND scheme_id IN (" + string.Join(",", lIds) + ")", lConnection))
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read()) lResult[lReader.GetInt32(0)] = lReader.GetString(1);
			}
			return lResult;
		}

		/// <summary>RD-305: cover image per assignment (memberscheme_id → URL/path).</summary>
		public Dictionary<int, string> GetMemberSchemeCovers(IEnumerable<int> aMemberSchemeIds)
		{
			// Same rules as GetSchemeCovers, applied to member plans.
			Dictionary<int, string> lResult = new Dictionary<int, string>();
			List<int> lIds = (aMemberSchemeIds ?? Array.Empty<int>()).Where(i => i > 0).Distinct().ToList();
			if (lIds.Count == 0) return lResult;
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				if (!ColumnExists(lConnection, null, "Fitness.STMEMBERSCHEME", "cover_url")) return lResult;
				using (SqlCommand lCommand = new SqlCommand("SELECT memberscheme_id, cover_url FROM Fitness.STMEMBERSCHEME WHERE ISNULL(cover_url, '') <> '' AND memberscheme_id IN (" + string.Join(",", lIds) + ")", lConnection))
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read()) lResult[lReader.GetInt32(0)] = lReader.GetString(1);
			}
			return lResult;
		}

		/// <summary>RD-310: image path via ExerciseImageResolver; empty when not available or on failure.</summary>
		private string ExerciseImage(int aExerciseId, string aHash)
		{
			// A missing resolver, a null result or any exception from the resolver all give an
			// empty path, so image failures never break loading.
			try { return ExerciseImageResolver?.Invoke(aExerciseId, aHash) ?? string.Empty; }
			catch { return string.Empty; }
		}

		/// <summary>
		/// RD-310 (optional): exercise image path from hash; null = no image.
		/// Registered by the Coach class (it knows the image infrastructure).
		/// </summary>
		public Func<int, string, string> ExerciseImageResolver { get; set; }

		/// <summary>Names behind ResourceID:Description, localized to DisplayLanguage, comma separated.</summary>
		private string Names(string aItems, TranslationType aType)
		{
			// Splits on character 31 and keeps the text after the first ':' of each
			// "id:description" part. A part with no ':' after at least one character, or a
			// non-numeric prefix, is returned as it is. Translation runs only when DisplayLanguage
			// is set, with the stored description as fallback. Example: "12:Biceps" and
			// "7:Triceps" give "Biceps, Triceps".
			if (string.IsNullOrEmpty(aItems)) return string.Empty;
			return string.Join(", ", aItems.Split((char)31).Select(i =>
			{
				int lIndex = i.IndexOf(':');
				if (lIndex <= 0 || !int.TryParse(i.Substring(0, lIndex), out int lResourceId)) return i;
				string lDescription = i.Substring(lIndex + 1);
				return string.IsNullOrEmpty(DisplayLanguage) ? lDescription : ConnectedUser.Translations.TranslateOrDefault(lResourceId, aType, DisplayLanguage, lDescription);
			}));
		}

		/// <summary>RD-304: materials/equipment for the equipment filter.</summary>
		public List<(int, string)> GetMaterials()
		{
			// The IF guard means that without the material table no result set is produced, so the
			// list stays empty. Blank descriptions are left out and the rest are trimmed.
			List<(int, string)> lResult = new List<(int, string)>();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand("IF OBJECT_ID('Fitness.STMATERIAL', 'U') IS NOT NULL SELECT material_id, LTRIM(RTRIM(ISNULL(description, ''))) FROM Fitness.STMATERIAL WHERE LTRIM(RTRIM(ISNULL(description, ''))) <> '' ORDER BY description", lConnection))
			using (SqlDataReader lReader = lCommand.ExecuteReader())
				while (lReader.Read()) lResult.Add((lReader.GetInt32(0), lReader.GetString(1)));
			return lResult;
		}

		#endregion

		#region RD-302: exercise search

		/// <summary>
		/// Same search without an equipment filter (material 0).
		/// </summary>
		public List<WorkoutExerciseHit> SearchExercises(string aSearch, int aGroupId, int aTop = 40)
		{
			return SearchExercises(aSearch, aGroupId, 0, aTop);
		}

		/// <summary>RD-304: search with optional muscle group and equipment filter.</summary>
		public List<WorkoutExerciseHit> SearchExercises(string aSearch, int aGroupId, int aMaterialId, int aTop) { return SearchExercises(aSearch, aGroupId, aMaterialId, null, aTop); }

		/// <summary>Search with optional muscle group/equipment filter and movements to exclude (RD-506).</summary>
		public List<WorkoutExerciseHit> SearchExercises(string aSearch, int aGroupId, int aMaterialId, IEnumerable<string> aExcludeMovements, int aTop)
		{
			// A null search is treated as empty. Once trimmed, an empty search disables the text
			// filter through @search = ''.
			string lSearch = (aSearch ?? string.Empty).Trim();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				List<int> lIds = new List<int>();
				// Excluded movements apply only when the exercise table has movement tags;
				// otherwise aExcludeMovements is ignored.
				List<string> lExclude = ExerciseMovements.HasColumn(lConnection) ? ExerciseMovements.Normalize(aExcludeMovements) : new List<string>();
				// movement_tags empty: also exercises without tags are left out if their name contains the movement
				List<string> lWords = lExclude.SelectMany(t => ExerciseMovements.NameWords.TryGetValue(t, out string[] lW) ? lW : Array.Empty<string>()).Distinct().ToList();
				// For token i the padded list ",tags," must contain ",token," as a whole entry.
				// Example: tags "squat,lunge" become ",squat,lunge,", which matches "%,lunge,%"
				// but not "%,lun,%". Words match on the lower-cased description padded with
				// spaces. Only parameter names are concatenated; the values go in as parameters.
				string lExclusion = lExclude.Count == 0 ? "" : "AND NOT (" + string.Join(" OR ", lExclude.Select((t, i) => string.Format("(',' + ISNULL(x.movement_tags, '') + ',') LIKE '%,' + @mv{0} + ',%'", i))) +
					(lWords.Count == 0 ? "" : " OR (ISNULL(x.movement_tags, '') = '' AND (" + string.Join(" OR ", lWords.Select((w, i) => string.Format("(' ' + LOWER(x.description) + ' ') LIKE @nw{0}", i))) + "))") + ")";
				// Active, not deleted (when deleted_on exists), text on description or muscle name
				// with case- and accent-insensitive collation, optional group and equipment
				// filter, non-blank description. The first @top ids in description order are
				// returned.
				using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP (@top) x.exercise_id FROM Fitness.STEXERCISE x
WHERE ISNULL(x.active, 1) = 1 " + (ColumnExists(lConnection, null, "Fitness.STEXERCISE", "deleted_on") ? "AND x.deleted_on IS NULL" : "") + @"
  AND (@search = '' OR x.description COLLATE Latin1_General_CI_AI LIKE @like
       OR EXISTS (SELECT 1 FROM Fitness.STEXERCISEMUSCLE em JOIN Fitness.STMUSCLE m ON m.muscle_id = em.muscle_id WHERE em.exercise_id = x.exercise_id AND m.description COLLATE Latin1_General_CI_AI LIKE @like))
  AND (@group = 0 OR EXISTS (SELECT 1 FROM Fitness.STEXERCISEGROUP g WHERE g.exercise_id = x.exercise_id AND g.group_id = @group))
  AND (@material = 0 OR EXISTS (SELECT 1 FROM Fitness.STEXERCISEMATERIAL em2 WHERE em2.exercise_id = x.exercise_id AND em2.material_id = @material))
  AND LTRIM(RTRIM(ISNULL(x.description, ''))) <> '' " + lExclusion + @"
ORDER BY x.description", lConnection))
				{
					for (int i = 0; i < lExclude.Count; i++) lCommand.Parameters.AddWithValue("@mv" + i, lExclude[i]);
					// Escapes LIKE wildcards. '[' is replaced first, so the brackets added for '%'
					// and '_' are not escaped a second time. Example: "50%_x" becomes
					// "%50[%][_]x%".
					for (int i = 0; i < lWords.Count; i++) lCommand.Parameters.AddWithValue("@nw" + i, "%" + lWords[i].Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%");
					lCommand.Parameters.AddWithValue("@top", aTop);
					lCommand.Parameters.AddWithValue("@search", lSearch);
					lCommand.Parameters.AddWithValue("@like", "%" + lSearch.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%");
					lCommand.Parameters.AddWithValue("@group", aGroupId);
					lCommand.Parameters.AddWithValue("@material", aMaterialId);
					using (SqlDataReader lReader = lCommand.ExecuteReader()) while (lReader.Read()) lIds.Add(lReader.GetInt32(0));
				}
				// Nothing matched, so no metadata query is run.
				if (lIds.Count == 0) return new List<WorkoutExerciseHit>();
				Dictionary<int, WorkoutExerciseHit> lMeta = GetExerciseMeta(lConnection, lIds);
				// The dictionary has no order, so the result follows the id list and keeps the
				// description order of the search. Ids without metadata are dropped.
				return lIds.Where(lMeta.ContainsKey).Select(i => lMeta[i]).ToList();
			}
		}

		#endregion

		#region RD-307/308: save and history

		/// <summary>
		/// The stored plan is loaded as the "before" state used for the diff and the automatic
		/// version. A missing plan, or one of another member, throws MemberSchemeNotFound.
		/// </summary>
		public List<string> Save(WorkoutBuilderModel aModel, int aMemberId, string aEmployee)
		{
			WorkoutBuilderModel lBefore = Load(aModel.Id, aMemberId) ?? throw new BLException(ReturnCodes.MemberSchemeNotFound);
			return SaveCore(Target.Member, aModel, lBefore, aMemberId, aEmployee);
		}

		/// <summary>RD-504: workout template saving.</summary>
		public List<string> SaveScheme(WorkoutBuilderModel aModel, string aEmployee)
		{
			// A missing template throws SchemeNotFound before anything is written.
			WorkoutBuilderModel lBefore = LoadScheme(aModel.Id) ?? throw new BLException(ReturnCodes.SchemeNotFound);
			return SaveCore(Target.Scheme, aModel, lBefore, 0, aEmployee);
		}

		/// <summary>
		/// Order: reject oversize set lists, diff before and after, take an automatic version, then
		/// in one transaction update the header, delete and reinsert the days and exercises, and
		/// write the audit line. AutoVersion runs on its own connection before the transaction, so
		/// its snapshot is the pre-save content. Returns the change lines translated for display.
		/// </summary>
		private List<string> SaveCore(Target aTarget, WorkoutBuilderModel aModel, WorkoutBuilderModel aBefore, int aMemberId, string aEmployee)
		{
			// This check runs before any write, so an exercise with more than eight rows leaves
			// the stored plan untouched.
			if (aModel.Days.Any(d => d.Exercises.Any(e => e.Sets.Count > MaxSetRows)))
				throw new InvalidOperationException($"Max {MaxSetRows} set rows per exercise");

			// aStore makes the lines carry {{key|fallback}} tokens, so the stored audit text can
			// be translated into any language later.
			List<string> lChanges = Describe(aBefore, aModel, aStore: true);
			// An unchanged save takes no automatic version and writes no audit row.
			if (lChanges.Count > 0) AutoVersion(aTarget, aBefore, aEmployee);

			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				// Header columns decide the optional SET parts. The exercise table's columns
				// decide which unit and per-side columns the INSERT lists, using the same markers
				// as LoadBody.
				HashSet<string> lHas = Columns(lConnection, null, aTarget.Header);
				HashSet<string> lDb = Columns(lConnection, null, aTarget.ExerciseTable);
				bool lUnits = lDb.Contains("rep_unit_8") && lDb.Contains("weight_unit_8");
				bool lPerSide = lDb.Contains("per_side_8");
				using (SqlTransaction lTransaction = lConnection.BeginTransaction())
				{
					try
					{
						// RD-301 (template): favorite = club workout, last_modified_on/by instead of valid_from/until.
						string lSetClause = aTarget.Template
							? @"description = @name, group_id = ISNULL(@group, group_id), level = @level, weeks = @weeks, emp_id = @coach, progression = @progression,
                     note = @note, duration_minutes = @duration, archived = @archived, favorite = @club, last_modified_on = @now, last_modified_by = @by"
							: @"description = @name, group_id = ISNULL(@group, group_id), level = @level, weeks = @weeks, emp_id = @coach, progression = @progression,
                    valid_from = @from, valid_until = @until, note = @note, duration_minutes = @duration, archived = @archived, last_modified_on = @now";
						// The cover clause and its @cover parameter further down are both keyed on
						// the same column check and must stay in step.
						if (lHas.Contains("cover_url")) lSetClause += ", cover_url = @cover";
						// RD-506: movements to avoid
						if (lHas.Contains("avoid_movements")) lSetClause += ", avoid_movements = @avoid";
						// One batch updates the header and empties the content. Exercises are
						// deleted before days, and both are then reinserted from the model. A
						// member plan update also matches member_id.
						using (SqlCommand lCommand = new SqlCommand(@"
UPDATE " + aTarget.Header + @" SET " + lSetClause + @"
WHERE " + aTarget.Key + @" = @id" + (aTarget.Template ? "" : " AND member_id = @member_id") + @";
DELETE FROM " + aTarget.ExerciseTable + " WHERE " + aTarget.Key + @" = @id;
DELETE FROM " + aTarget.DayTable + " WHERE " + aTarget.Key + " = @id;", lConnection, lTransaction))
						{
							lCommand.Parameters.AddWithValue("@id", aModel.Id);
							if (!aTarget.Template)
							{
								lCommand.Parameters.AddWithValue("@member_id", aMemberId);
								// Without a start date the plan starts today (date part only). A
								// missing end date is stored as NULL.
								lCommand.Parameters.AddWithValue("@from", (aModel.ValidFrom ?? Now).Date);
								lCommand.Parameters.AddWithValue("@until", (object)aModel.ValidUntil?.Date ?? DBNull.Value);
							}
							else
							{
								lCommand.Parameters.AddWithValue("@club", aModel.ClubWorkout);
								// For templates the editor's name is stored as last_modified_by,
								// cut to 100 characters.
								lCommand.Parameters.AddWithValue("@by", Truncate(aEmployee ?? string.Empty, 100));
							}
							// Names are trimmed and cut to 50 characters; a null name is saved as
							// empty.
							lCommand.Parameters.AddWithValue("@name", Truncate((aModel.Name ?? string.Empty).Trim(), 50));
							// A group of 0 or less is sent as NULL, and ISNULL(@group, group_id)
							// then keeps the stored group.
							lCommand.Parameters.AddWithValue("@group", aModel.GroupId > 0 ? (object)aModel.GroupId : DBNull.Value);
							// Level is clamped to 1–3: 0 is saved as 1 and 5 as 3.
							lCommand.Parameters.AddWithValue("@level", Math.Min(3, Math.Max(1, aModel.Level)));
							lCommand.Parameters.AddWithValue("@weeks", (object)aModel.Weeks ?? DBNull.Value);
							// A null or non-positive coach id is stored as NULL.
							lCommand.Parameters.AddWithValue("@coach", aModel.CoachId > 0 ? (object)aModel.CoachId : DBNull.Value);
							lCommand.Parameters.AddWithValue("@progression", Truncate(aModel.Progression ?? string.Empty, 30));
							lCommand.Parameters.AddWithValue("@note", aModel.Note ?? string.Empty);
							// Negative durations are saved as 0.
							lCommand.Parameters.AddWithValue("@duration", Math.Max(0, aModel.DurationMinutes));
							lCommand.Parameters.AddWithValue("@archived", aModel.Archived);
							lCommand.Parameters.AddWithValue("@now", Now);
							if (lHas.Contains("cover_url")) lCommand.Parameters.AddWithValue("@cover", Truncate(aModel.Cover ?? string.Empty, 500));
							// Avoided movements are normalized and stored comma-joined; an empty
							// list is stored as NULL.
							if (lHas.Contains("avoid_movements")) { List<string> lAvoidCore = ExerciseMovements.Normalize(aModel.AvoidMovements); lCommand.Parameters.AddWithValue("@avoid", lAvoidCore.Count > 0 ? (object)string.Join(",", lAvoidCore) : DBNull.Value); }
							lCommand.ExecuteNonQuery();
						}

						// Reinsert days + exercises (replaces the contents atomically)
						List<string> lColumns = new List<string> { aTarget.Key, "exercise_id", aTarget.Sequence, "program_sequence_no", "note", "duration", "cardio_zone", "superset", "superset_rounds", "superset_rest", "level" };
						// The column list mirrors LoadBody's layout. Each slot has five base
						// columns, unit columns only for the first slot or when per-row units
						// exist, and per_side only when that column exists. Each parameter name is
						// the column name with '@', so every column listed here needs a matching
						// AddWithValue below.
						for (int lSetIndex = 0; lSetIndex < MaxSetRows; lSetIndex++)
						{
							string lSlot = Slot(lSetIndex);
							lColumns.AddRange(new[] { "sets" + lSlot, "number" + lSlot, "weight" + lSlot, "type" + lSlot, "time_rest" + lSlot });
							if (lSetIndex == 0 || lUnits) lColumns.AddRange(new[] { "rep_unit" + lSlot, "weight_unit" + lSlot });
							if (lPerSide) lColumns.Add("per_side" + lSlot);
						}
						// The INSERT text is built once and reused for each exercise.
						string lInsert = "INSERT INTO " + aTarget.ExerciseTable + " (" + string.Join(", ", lColumns) + ") VALUES ("
							+ string.Join(", ", lColumns.Select(c => "@" + c)) + ")";
						// Days are written as 1, 2, 3 … in list order, so stored numbering is
						// always consecutive whatever numbers were loaded.
						for (int lDayIndex = 0; lDayIndex < aModel.Days.Count; lDayIndex++)
						{
							WorkoutDayItem lDay = aModel.Days[lDayIndex];
							// A day row is written even for an unnamed day without exercises, so
							// such days survive a reload.
							using (SqlCommand lCommand = new SqlCommand("INSERT INTO " + aTarget.DayTable + " (" + aTarget.Key + ", program_sequence_no, description) VALUES (@id, @day, @name)", lConnection, lTransaction))
							{
								lCommand.Parameters.AddWithValue("@id", aModel.Id);
								lCommand.Parameters.AddWithValue("@day", lDayIndex + 1);
								lCommand.Parameters.AddWithValue("@name", Truncate((lDay.Name ?? string.Empty).Trim(), 50));
								lCommand.ExecuteNonQuery();
							}
							// Exercise sequence numbers restart at 1 per day and follow the list
							// order.
							for (int lEx = 0; lEx < lDay.Exercises.Count; lEx++)
							{
								WorkoutExerciseItem lItem = lDay.Exercises[lEx];
								using (SqlCommand lCommand = new SqlCommand(lInsert, lConnection, lTransaction))
								{
									lCommand.Parameters.AddWithValue("@" + aTarget.Key, aModel.Id);
									lCommand.Parameters.AddWithValue("@exercise_id", lItem.ExerciseId);
									lCommand.Parameters.AddWithValue("@" + aTarget.Sequence, lEx + 1);
									lCommand.Parameters.AddWithValue("@program_sequence_no", lDayIndex + 1);
									lCommand.Parameters.AddWithValue("@note", lItem.Note ?? string.Empty);
									lCommand.Parameters.AddWithValue("@duration", Time(lItem.Duration));
									// A blank cardio zone is stored as NULL; otherwise it is
									// trimmed and cut to 50 characters.
									lCommand.Parameters.AddWithValue("@cardio_zone", string.IsNullOrWhiteSpace(lItem.CardioZone) ? (object)DBNull.Value : Truncate(lItem.CardioZone.Trim(), 50));
									lCommand.Parameters.AddWithValue("@superset", Math.Max(0, lItem.Superset));
									// Rounds are stored only for exercises in a superset with a
									// positive round count; superset rest also only when in a
									// superset.
									lCommand.Parameters.AddWithValue("@superset_rounds", lItem.Superset > 0 && lItem.SupersetRounds > 0 ? (object)lItem.SupersetRounds : DBNull.Value);
									lCommand.Parameters.AddWithValue("@superset_rest", lItem.Superset > 0 ? Time(lItem.SupersetRest) : DBNull.Value);
									// RD-305: per-exercise personal level (empty when not set by the coach)
									lCommand.Parameters.AddWithValue("@level", (object)lItem.ExerciseLevel ?? DBNull.Value);
									// Slots beyond the exercise's set count get NULL in every
									// column, which clears older data in those slots.
									for (int i = 0; i < MaxSetRows; i++)
									{
										string lSlot = Slot(i);
										WorkoutSetRow lSet = i < lItem.Sets.Count ? lItem.Sets[i] : null;
										// A stored row always has a repeat of at least 1, matching
										// how LoadBody reads it back.
										lCommand.Parameters.AddWithValue("@sets" + lSlot, lSet != null ? (object)Math.Max(1, lSet.Repeat) : DBNull.Value);
										lCommand.Parameters.AddWithValue("@number" + lSlot, lSet != null && !string.IsNullOrWhiteSpace(lSet.Number) ? (object)Truncate(lSet.Number.Trim(), 20) : DBNull.Value);
										lCommand.Parameters.AddWithValue("@weight" + lSlot, (object)lSet?.Weight ?? DBNull.Value);
										// Empty type = normal set
										lCommand.Parameters.AddWithValue("@type" + lSlot, lSet != null ? (object)Truncate(string.IsNullOrWhiteSpace(lSet.Type) ? "N" : lSet.Type.Trim(), 10) : DBNull.Value);
										// Rest is not stored for sets of type "E". The comparison
										// is exact, so " E" or "e" would still store rest.
										lCommand.Parameters.AddWithValue("@time_rest" + lSlot, lSet != null && lSet.Type != "E" ? Time(lSet.Rest) : DBNull.Value);
										// Rep/weight units per row only exist on the current database (RD-502)
										if (i == 0 || lUnits)
										{
											// Units are trimmed and cut to 20 characters, and
											// blank units are stored as NULL. LoadBody reads NULL
											// back as empty text.
											lCommand.Parameters.AddWithValue("@rep_unit" + lSlot, lSet != null && !string.IsNullOrWhiteSpace(lSet.RepUnit) ? (object)Truncate(lSet.RepUnit.Trim(), 20) : DBNull.Value);
											lCommand.Parameters.AddWithValue("@weight_unit" + lSlot, lSet != null && !string.IsNullOrWhiteSpace(lSet.WeightUnit) ? (object)Truncate(lSet.WeightUnit.Trim(), 20) : DBNull.Value);
										}
										if (lPerSide) lCommand.Parameters.AddWithValue("@per_side" + lSlot, lSet != null ? (object)lSet.PerSide : DBNull.Value);
									}
									lCommand.ExecuteNonQuery();
								}
							}
						}

						// The audit row shares the transaction, so it is committed or rolled back
						// together with the content.
						if (lChanges.Count > 0) WriteAudit(lConnection, lTransaction, aTarget, aModel.Id, aEmployee, lChanges);
						lTransaction.Commit();
					}
					catch { lTransaction.Rollback(); throw; }
					// The stored lines keep their tokens; the returned copy is translated for the
					// current display language.
					return lChanges.Select(Localize).ToList();
				}
			}
		}

		/// <summary>
		/// Seconds become a time value only between 1 and 86399; null, zero, negative values and a
		/// full day or more become NULL. Example: 90 gives 00:01:30, 86400 gives NULL. The lifted
		/// comparison on null is false.
		/// </summary>
		private static object Time(int? aSeconds)
		{
			return aSeconds > 0 && aSeconds < 24 * 3600 ? (object)TimeSpan.FromSeconds(aSeconds.Value) : DBNull.Value;
		}

		/// <summary>Generic day names ("Day 5") that carry no information.</summary>
		private static readonly Regex DefaultDayName = new Regex(@"^(day|dag|jour|tag|d)\s*\d+$", RegexOptions.IgnoreCase);

		/// <summary>A day that is shown as its generic name ("Day 5") carries no information; compared as empty.</summary>
		private static string DayName(WorkoutDayItem aDay)
		{
			// Generic names such as "Day 5" or "d3" become empty, so default names never count as
			// a rename or as an added or removed day.
			string lName = (aDay.Name ?? "").Trim();
			return DefaultDayName.IsMatch(lName) ? "" : lName;
		}

		/// <summary>Readable list of changes between old and new (history RD-308).</summary>
		private List<string> Describe(WorkoutBuilderModel aBefore, WorkoutBuilderModel aAfter, bool aStore = false)
		{
			// Builds readable change lines in this order: header fields, day renames and additions
			// or removals, exercises added or removed by name, then set or order detail, then
			// superset changes. With aStore the labels are tokens; otherwise they are translated
			// text.
			List<string> lLines = new List<string>();
			// The local Token hides the static one, so the static method is called by its
			// qualified name.
			string Token(string aKey, string aFallback) { return aStore ? WorkoutBuilderStore.Token(aKey, aFallback) : T(aKey, aFallback); }
			void Diff(string aLabel, object aOld, object aNew)
			{
				// Values are compared as text, so null and empty are equal. An empty side is shown
				// as a dash. Example: level 1 to 2 gives "label: 1 → 2".
				string lOld = Convert.ToString(aOld) ?? string.Empty, lNew = Convert.ToString(aNew) ?? string.Empty;
				if (lOld != lNew) lLines.Add(aLabel + ": " + (lOld.Length > 0 ? lOld : "–") + " → " + (lNew.Length > 0 ? lNew : "–"));
			}
			Diff(Token("lblname", "Naam"), aBefore.Name, aAfter.Name);
			Diff(Token("lblLevel", "Niveau"), aBefore.Level, aAfter.Level);
			Diff(Token("lblWeeks", "Weken"), aBefore.Weeks, aAfter.Weeks);
			Diff(Token("lblProgressionField", "Progressie"), aBefore.Progression, aAfter.Progression);
			// Durations of 0 or less are compared as null, so a change from 0 to -5 is not
			// reported.
			Diff(Token("lblMpSessionLength", "Duur per sessie"), aBefore.DurationMinutes <= 0 ? (int?)null : aBefore.DurationMinutes, aAfter.DurationMinutes <= 0 ? (int?)null : aAfter.DurationMinutes);
			// RD-506: movements to avoid
			Diff(Token("lblMpAiAvoid", "Te vermijden bewegingen"), string.Join(", ", ExerciseMovements.Normalize(aBefore.AvoidMovements)), string.Join(", ", ExerciseMovements.Normalize(aAfter.AvoidMovements)));
			// Dates are compared in day/month/year form, so time-of-day differences are ignored.
			Diff(Token("lblfrom", "Van"), aBefore.ValidFrom?.ToString("dd/MM/yyyy"), aAfter.ValidFrom?.ToString("dd/MM/yyyy"));
			Diff(Token("lblto", "Tot"), aBefore.ValidUntil?.ToString("dd/MM/yyyy"), aAfter.ValidUntil?.ToString("dd/MM/yyyy"));
			if (aBefore.Archived != aAfter.Archived) lLines.Add(aAfter.Archived ? Token("lblArchived", "Gearchiveerd") : Token("lblMpUnarchived", "Uit archief gehaald"));
			if (aBefore.ClubWorkout != aAfter.ClubWorkout) lLines.Add(aAfter.ClubWorkout ? Token("lblWbClubWorkoutOn", "Clubworkout aangezet") : Token("lblWbClubWorkoutOff", "Clubworkout uitgezet"));
			// A note change is reported without its content.
			if ((aBefore.Note ?? "") != (aAfter.Note ?? "")) lLines.Add(Token("lblMpMemoChanged", "Memo gewijzigd"));

			// Days after renaming/reordering differ; normalize days and exercises to see whether sets changed
			List<string> lOldDays = aBefore.Days.Select(DayName).Where(n => n.Length > 0).ToList(), lNewDays = aAfter.Days.Select(DayName).Where(n => n.Length > 0).ToList();
			// Renames are looked for only when the day count is equal, position by position. A
			// pair is skipped when either name still exists on the other side. Example:
			// ["Push","Pull"] to ["Pull","Push"] gives no line, while ["Push"] to ["Upper"] gives
			// "Push → Upper". An empty side is shown as the day label plus its position.
			List<string> lRenamedOld = new List<string>(), lRenamedNew = new List<string>();
			if (aBefore.Days.Count == aAfter.Days.Count)
				for (int i = 0; i < aAfter.Days.Count; i++)
				{
					string lOld = DayName(aBefore.Days[i]), lNew = DayName(aAfter.Days[i]);
					if (lOld == lNew) continue;
					if (lOld.Length > 0 && lNewDays.Contains(lOld)) continue;
					if (lNew.Length > 0 && lOldDays.Contains(lNew)) continue;
					lLines.Add(Token("lblWbDayRenamed", "Dag hernoemd") + ": " + (lOld.Length > 0 ? lOld : Token("lblday", "Dag") + " " + (i + 1)) + " → " + (lNew.Length > 0 ? lNew : Token("lblday", "Dag") + " " + (i + 1)));
					lRenamedOld.Add(lOld); lRenamedNew.Add(lNew);
				}
			// Names counted as renames are not reported again as added or removed. Except also
			// removes duplicate names.
			foreach (string lDay in lNewDays.Except(lOldDays).Except(lRenamedNew)) lLines.Add(Token("lblMpDayAdded", "Dag toegevoegd") + ": " + lDay);
			foreach (string lDay in lOldDays.Except(lNewDays).Except(lRenamedOld)) lLines.Add(Token("msgDayRemoved", "Dag verwijderd") + ": " + lDay);

			// Marks where exercise lines start. Set and order detail is added only when no
			// exercise was added or removed after this point.
			int lLinesBeforeExercises = lLines.Count;
			// Exercises are counted by name across all days, so moving one to another day is not
			// reported as added or removed.
			Dictionary<string, int> lOldEx = aBefore.Days.SelectMany(d => d.Exercises.Select(e => e.Name)).GroupBy(n => n).ToDictionary(g => g.Key, g => g.Count());
			Dictionary<string, int> lNewEx = aAfter.Days.SelectMany(d => d.Exercises.Select(e => e.Name)).GroupBy(n => n).ToDictionary(g => g.Key, g => g.Count());

			// ExerciseKey serializes only the fields that affect the plan's content. Name, image
			// and other details are left out. Rest of 0 or less is normalized to null, so 0 and an
			// empty rest compare equal.
			static string ExerciseKey(WorkoutExerciseItem e) { return JsonConvert.SerializeObject(new { e.ExerciseId, e.Superset, Note = e.Note ?? "", e.Duration, Sets = e.Sets.Select(s => new { s.Type, s.Repeat, Number = s.Number ?? "", RepUnit = s.RepUnit ?? "", s.Weight, WeightUnit = s.WeightUnit ?? "", Rest = s.Rest > 0 ? s.Rest : null, s.PerSide }) }); }
			string Sets(WorkoutBuilderModel aModel) { return JsonConvert.SerializeObject(aModel.Days.Select(d => d.Exercises.Select(ExerciseKey))); }

			// An exercise is reported as added when its name is new or occurs more often. Example:
			// Squat once before and twice after gives one "added: Squat" line.
			foreach (KeyValuePair<string, int> lPair in lNewEx.Where(p => !lOldEx.TryGetValue(p.Key, out int lCount) || lCount < p.Value)) lLines.Add(Token("lblexadded", "Oefening toegevoegd") + ": " + lPair.Key);
			foreach (KeyValuePair<string, int> lPair in lOldEx.Where(p => !lNewEx.TryGetValue(p.Key, out int lCount) || lCount < p.Value)) lLines.Add(Token("lblexdeleted", "Oefening verwijderd") + ": " + lPair.Key);

			// Set detail is only worked out when no exercise was added or removed and the
			// serialized content of all days differs.
			if (lLines.Count <= lLinesBeforeExercises && Sets(aBefore) != Sets(aAfter))
			{
				List<string> lChanged = new List<string>();
				bool lOrder = false;
				// Only positions present in both models are compared. A different exercise id at a
				// position sets the order flag, and the same id with a different key adds its name
				// once.
				for (int i = 0; i < Math.Min(aBefore.Days.Count, aAfter.Days.Count); i++)
				{
					List<WorkoutExerciseItem> lEx1 = aBefore.Days[i].Exercises, lEx2 = aAfter.Days[i].Exercises;
					for (int j = 0; j < Math.Min(lEx1.Count, lEx2.Count); j++)
						if (lEx1[j].ExerciseId != lEx2[j].ExerciseId) lOrder = true;
						else if (ExerciseKey(lEx1[j]) != ExerciseKey(lEx2[j]) && !lChanged.Contains(lEx2[j].Name)) lChanged.Add(lEx2[j].Name);
				}
				// At most six names are listed. Example: eight changed exercises give six names
				// followed by " +2".
				if (lChanged.Count > 0) lLines.Add(Token("lblWbSetsChangedOf", "Sets aangepast") + ": " + string.Join(", ", lChanged.Take(6)) + (lChanged.Count > 6 ? " +" + (lChanged.Count - 6) : ""));
				if (lOrder) lLines.Add(Token("lblWbOrderChanged", "Volgorde aangepast"));
				// The generic line covers differences that no shared position reveals, such as
				// content beyond the shorter day or exercise list.
				if (lChanged.Count == 0 && !lOrder) lLines.Add(Token("lblMpSetsChanged", "Sets of volgorde aangepast"));
			}

			// RD-508: superset rounds/rest changed on the same group of exercises
			for (int lDayIndex = 0; lDayIndex < Math.Min(aBefore.Days.Count, aAfter.Days.Count); lDayIndex++)
			{
				// Superset groups of the old day are keyed by their superset number, but matched
				// below by their members.
				List<IGrouping<int, WorkoutExerciseItem>> lSuper = aBefore.Days[lDayIndex].Exercises.Where(e => e.Superset > 0).GroupBy(e => e.Superset).ToList();
				foreach (IGrouping<int, WorkoutExerciseItem> lGroup in aAfter.Days[lDayIndex].Exercises.Where(e => e.Superset > 0).GroupBy(e => e.Superset))
				{
					// Groups are matched by their sorted exercise ids, not by superset number, so
					// a renumbered group still matches. Example: ids 12 and 5 give "5,12".
					string lIds = string.Join(",", lGroup.Select(e => e.ExerciseId).OrderBy(n => n));
					IGrouping<int, WorkoutExerciseItem> lOldGroup = lSuper.FirstOrDefault(g => string.Join(",", g.Select(e => e.ExerciseId).OrderBy(n => n)) == lIds);
					if (lOldGroup == null) continue;
					// Only the first item of each group is compared. Missing rounds count as 1 and
					// missing rest as 0.
					WorkoutExerciseItem lFirst = lOldGroup.First(), lSecond = lGroup.First();
					if (lFirst.SupersetRounds.GetValueOrDefault(1) == lSecond.SupersetRounds.GetValueOrDefault(1) && lFirst.SupersetRest.GetValueOrDefault() == lSecond.SupersetRest.GetValueOrDefault()) continue;
					lLines.Add(Token("lblWbSupersetChanged", "Superset aangepast") + ": " + string.Join(" + ", lGroup.Select(e => e.Name)));
				}
			}
			return lLines;
		}

		/// <summary>
		/// Skipped when the audit table does not exist. The lines are joined with newlines and cut
		/// to 4000 characters.
		/// </summary>
		private void WriteAudit(SqlConnection aConnection, SqlTransaction aTransaction, Target aTarget, int aId, string aEmployee, List<string> aLines)
		{
			if (!TableExists(aConnection, aTransaction, aTarget.AuditTable)) return;
			using (SqlCommand lCommand = new SqlCommand("INSERT INTO " + aTarget.AuditTable + " (" + aTarget.Key + ", changed_on, changed_by, changes) VALUES (@id, @now, @by, @changes)", aConnection, aTransaction))
			{
				lCommand.Parameters.AddWithValue("@id", aId);
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.Parameters.AddWithValue("@by", Truncate(aEmployee ?? string.Empty, 100));
				lCommand.Parameters.AddWithValue("@changes", Truncate(string.Join("\n", aLines), 4000));
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>Change log per member scheme (newest first).</summary>
		public List<WorkoutAuditLine> GetAudit(int aMemberSchemeId, int aTop = 30)
		{
			return GetAudit(Target.Member, aMemberSchemeId, aTop);
		}

		/// <summary>RD-304: change log of the workout template.</summary>
		public List<WorkoutAuditLine> GetSchemeAudit(int aSchemeId, int aTop = 30)
		{
			return GetAudit(Target.Scheme, aSchemeId, aTop);
		}

		/// <summary>
		/// Newest entries first, at most aTop of them. Stored tokens are translated into the
		/// current display language on the way out, and a missing audit table gives an empty list.
		/// </summary>
		private List<WorkoutAuditLine> GetAudit(Target aTarget, int aId, int aTop)
		{
			List<WorkoutAuditLine> lResult = new List<WorkoutAuditLine>();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				if (!TableExists(lConnection, null, aTarget.AuditTable)) return lResult;
				using (SqlCommand lCommand = new SqlCommand("SELECT TOP (@top) changed_on, ISNULL(changed_by, ''), ISNULL(changes, '') FROM " + aTarget.AuditTable + " WHERE " + aTarget.Key + " = @id ORDER BY changed_on DESC", lConnection))
				{
					lCommand.Parameters.AddWithValue("@id", aId);
					lCommand.Parameters.AddWithValue("@top", aTop);
					using (SqlDataReader lReader = lCommand.ExecuteReader())
						while (lReader.Read())
							lResult.Add(new WorkoutAuditLine { On = lReader.GetDateTime(0), By = lReader.GetString(1), Text = Localize(lReader.GetString(2)) });
				}
			}
			return lResult;
		}

		#endregion

		#region RD-309: template updates

		/// <summary>Remember the template basis for further comparisons.</summary>
		public void StoreSourceBaseline(int aMemberSchemeId, int aMemberId, int aSchemeId)
		{
			// Stores the plan's current days as JSON together with the template's current version
			// number. PreviewApply later uses them as the baseline. Nothing happens when the plan
			// is not found or the snapshot column is missing.
			WorkoutBuilderModel lModel = Load(aMemberSchemeId, aMemberId);
			if (lModel == null) return;
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				if (!ColumnExists(lConnection, null, "Fitness.STMEMBERSCHEME", "source_snapshot")) return;
				using (SqlCommand lCommand = new SqlCommand(@"UPDATE Fitness.STMEMBERSCHEME
SET source_scheme_version = (SELECT ISNULL(s.version, 1) FROM Fitness.STSCHEME s WHERE s.scheme_id = @scheme), source_snapshot = @json
WHERE memberscheme_id = @id", lConnection))
				{
					lCommand.Parameters.AddWithValue("@scheme", aSchemeId);
					// Only the day list is stored, not the full model, which is why PreviewApply
					// reads it back as a list of days.
					lCommand.Parameters.AddWithValue("@json", JsonConvert.SerializeObject(lModel.Days));
					lCommand.Parameters.AddWithValue("@id", aMemberSchemeId);
					lCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>Changes of the schedule (days) compared to a stored schedule.</summary>
		public List<string> DescribeContent(WorkoutBuilderModel aBefore, List<WorkoutDayItem> aAfterDays)
		{
			// A JSON round trip copies the header, so only the day content differs and Describe
			// reports day and exercise changes only. A null day list counts as empty. The lines
			// are translated text, not tokens.
			WorkoutBuilderModel lAfter = JsonConvert.DeserializeObject<WorkoutBuilderModel>(JsonConvert.SerializeObject(aBefore));
			lAfter.Days = aAfterDays ?? new List<WorkoutDayItem>();
			return Describe(aBefore, lAfter);
		}

		/// <summary>RD-309 staff: per assigned member a conflict check (own changes?) before overwriting.</summary>
		public List<TemplateApplyMember> PreviewApply(int aSchemeId)
		{
			// Covers every non-archived member plan that references the template, ordered by
			// member name (the third column).
			WorkoutBuilderModel lTemplate = LoadScheme(aSchemeId) ?? throw new BLException(ReturnCodes.SchemeNotFound);
			List<(int, int, string, int?, string)> lMembers = new List<(int, int, string, int?, string)>();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				// Without the snapshot column, version and snapshot are read as NULL, so no plan
				// has a known baseline.
				bool lHas = ColumnExists(lConnection, null, "Fitness.STMEMBERSCHEME", "source_snapshot");
				using (SqlCommand lCommand = new SqlCommand(@"
SELECT ms.memberscheme_id, ms.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))),
       " + (lHas ? "ms.source_scheme_version, ms.source_snapshot" : "NULL, NULL") + @"
FROM Fitness.STMEMBERSCHEME ms LEFT JOIN Member.STMEMBER m ON m.member_id = ms.member_id
WHERE ms.source_scheme_id = @id AND ms.archived = 0
ORDER BY 3", lConnection))
				{
					lCommand.Parameters.AddWithValue("@id", aSchemeId);
					using (SqlDataReader lReader = lCommand.ExecuteReader())
						while (lReader.Read())
							lMembers.Add((lReader.GetInt32(0), lReader.GetInt32(1), lReader.GetString(2),
								lReader.IsDBNull(3) ? (int?)null : Convert.ToInt32(lReader.GetValue(3)), lReader.IsDBNull(4) ? null : lReader.GetString(4)));
				}
			}
			List<TemplateApplyMember> lResult = new List<TemplateApplyMember>();
			foreach ((int, int, string, int?, string) lMember in lMembers)
			{
				// Each plan is loaded in full on its own connection; a plan that can no longer be
				// loaded is left out.
				WorkoutBuilderModel lCurrent = Load(lMember.Item1, lMember.Item2);
				if (lCurrent == null) continue;
				// Incoming lists what applying the template would change in the member's current
				// days.
				TemplateApplyMember lRow = new TemplateApplyMember { MemberSchemeId = lMember.Item1, MemberId = lMember.Item2, Name = lMember.Item3, AssignedVersion = lMember.Item4, BaselineKnown = !string.IsNullOrEmpty(lMember.Item5), Incoming = DescribeContent(lCurrent, lTemplate.Days) };
				if (lRow.BaselineKnown)
				{
					// OwnChanges compares the stored baseline with the current days. An empty list
					// means no edits since the template was applied.
					WorkoutBuilderModel lBaseline = JsonConvert.DeserializeObject<WorkoutBuilderModel>(JsonConvert.SerializeObject(lCurrent));
					lBaseline.Days = JsonConvert.DeserializeObject<List<WorkoutDayItem>>(lMember.Item5) ?? new List<WorkoutDayItem>();
					lRow.OwnChanges = DescribeContent(lBaseline, lCurrent.Days);
				}
				lResult.Add(lRow);
			}
			return lResult;
		}

		#endregion

		#region RD-307: versions (rollback per member scheme)

		public int SaveVersion(int aMemberSchemeId, int aMemberId, string aLabel, int aEmployeeId, string aEmployee)
		{
			WorkoutBuilderModel lModel = Load(aMemberSchemeId, aMemberId) ?? throw new BLException(ReturnCodes.MemberSchemeNotFound);
			return SaveVersion(Target.Member, lModel, aLabel, aEmployeeId, aEmployee);
		}

		/// <summary>RD-304: version of the workout template.</summary>
		public int SaveSchemeVersion(int aSchemeId, string aLabel, int aEmployeeId, string aEmployee)
		{
			WorkoutBuilderModel lModel = LoadScheme(aSchemeId) ?? throw new BLException(ReturnCodes.SchemeNotFound);
			return SaveVersion(Target.Scheme, lModel, aLabel, aEmployeeId, aEmployee);
		}

		/// <summary>
		/// Writes the model as a snapshot under its current version number and then raises the
		/// header's version by one; returns the new number. Example: Version 3 is stored as
		/// snapshot 3, and the header and return value become 4. Both statements run in one batch
		/// without a transaction.
		/// </summary>
		private int SaveVersion(Target aTarget, WorkoutBuilderModel aModel, string aLabel, int aEmployeeId, string aEmployee)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO " + aTarget.VersionTable + " (" + aTarget.Key + @", version_no, label, snapshot_json, emp_id, created_by, created_on)
VALUES (@id, @no, @label, @json, @emp, @by, @now);
UPDATE " + aTarget.Header + " SET version = @no + 1, last_modified_on = @now WHERE " + aTarget.Key + " = @id;", lConnection))
			{
				lCommand.Parameters.AddWithValue("@id", aModel.Id);
				lCommand.Parameters.AddWithValue("@no", aModel.Version);
				lCommand.Parameters.AddWithValue("@label", Truncate((aLabel ?? string.Empty).Trim(), 200));
				// Model as JSON (days/exercises/sets); rollback restores this snapshot
				lCommand.Parameters.AddWithValue("@json", JsonConvert.SerializeObject(aModel));
				// An employee id of 0 or less is stored as NULL, which AutoVersion relies on.
				lCommand.Parameters.AddWithValue("@emp", aEmployeeId > 0 ? (object)aEmployeeId : DBNull.Value);
				lCommand.Parameters.AddWithValue("@by", Truncate(aEmployee ?? string.Empty, 100));
				lCommand.Parameters.AddWithValue("@now", Now);
				lCommand.ExecuteNonQuery();
				return aModel.Version + 1;
			}
		}

		/// <summary>
		/// Automatic version before changing an existing workout (always recoverable) -
		/// at most once per 2 hours per employee and only for workouts with content. A failure never breaks the save.
		/// </summary>
		private void AutoVersion(Target aTarget, WorkoutBuilderModel aBefore, string aEmployee)
		{
			// Skips unsaved workouts and workouts without any exercise. Only the newest version is
			// checked: if it is under 120 minutes old and by the same employee (ignoring case), no
			// snapshot is made. Example: last version at 10:00 by the same employee, now 11:30,
			// gives no snapshot; by another employee it gives a new one.
			try
			{
				if (aBefore.Id <= 0 || !aBefore.Days.Any(d => d.Exercises.Count > 0)) return;
				using (SqlConnection lConnection = ConnectedUser.GetConnection())
				{
					if (!TableExists(lConnection, null, aTarget.VersionTable)) return;
					using (SqlCommand lCommand = new SqlCommand("SELECT TOP 1 created_on, ISNULL(created_by, '') FROM " + aTarget.VersionTable + " WHERE " + aTarget.Key + " = @id ORDER BY created_on DESC", lConnection))
					{
						lCommand.Parameters.AddWithValue("@id", aBefore.Id);
						using (SqlDataReader lReader = lCommand.ExecuteReader())
						{
							if (lReader.Read() && lReader.GetDateTime(0) > Now.AddMinutes(-AutoVersionMinutes)
								&& string.Equals(lReader.GetString(1), aEmployee ?? string.Empty, StringComparison.OrdinalIgnoreCase)) return;
						}
					}
				}
				// The label is stored as a token, so GetVersions shows it in the reader's
				// language.
				SaveVersion(aTarget, aBefore, Token("lblWbAutoVersion", "Automatisch bewaard voor bewerken"), 0, aEmployee);
			}
			catch (Exception lException)
			{
				// Errors are reported to the club error channel and not rethrown, so the save goes
				// on without a snapshot.
				ConnectedUser.SendClubError("Workout " + aTarget.Key + " " + aBefore.Id + ": automatic version: " + lException.Message);
			}
		}

		public List<WorkoutVersionInfo> GetVersions(int aMemberSchemeId)
		{
			return GetVersions(Target.Member, aMemberSchemeId);
		}

		/// <summary>RD-304: versions of the workout template.</summary>
		public List<WorkoutVersionInfo> GetSchemeVersions(int aSchemeId)
		{
			return GetVersions(Target.Scheme, aSchemeId);
		}

		/// <summary>
		/// Versions come newest number first with translated labels; a missing version table gives
		/// an empty list.
		/// </summary>
		private List<WorkoutVersionInfo> GetVersions(Target aTarget, int aId)
		{
			List<WorkoutVersionInfo> lResult = new List<WorkoutVersionInfo>();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			{
				if (!TableExists(lConnection, null, aTarget.VersionTable)) return lResult;
				using (SqlCommand lCommand = new SqlCommand("SELECT version_id, version_no, ISNULL(label, ''), ISNULL(created_by, ''), created_on FROM " + aTarget.VersionTable + " WHERE " + aTarget.Key + " = @id ORDER BY version_no DESC", lConnection))
				{
					lCommand.Parameters.AddWithValue("@id", aId);
					using (SqlDataReader lReader = lCommand.ExecuteReader())
						while (lReader.Read())
							lResult.Add(new WorkoutVersionInfo { VersionId = lReader.GetInt32(0), VersionNo = lReader.GetInt32(1), Label = Localize(lReader.GetString(2)), CreatedBy = lReader.GetString(3), CreatedOn = lReader.GetDateTime(4) });
				}
			}
			return lResult;
		}

		/// <summary>Snapshot (JSON) of a version as WorkoutBuilderModel; null when not found.</summary>
		public WorkoutBuilderModel GetVersion(int aMemberSchemeId, int aVersionId)
		{
			return GetVersion(Target.Member, aMemberSchemeId, aVersionId);
		}

		/// <summary>RD-304: snapshot of a workout template version.</summary>
		public WorkoutBuilderModel GetSchemeVersion(int aSchemeId, int aVersionId)
		{
			return GetVersion(Target.Scheme, aSchemeId, aVersionId);
		}

		/// <summary>
		/// Filters on both the owner id and the version id, so a version of another plan gives
		/// null. An empty snapshot gives null. A JSON array is not a JObject and is also rejected,
		/// as is an object with neither Context nor MemberId.
		/// </summary>
		private WorkoutBuilderModel GetVersion(Target aTarget, int aId, int aVersionId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand("SELECT snapshot_json FROM " + aTarget.VersionTable + " WHERE " + aTarget.Key + " = @id AND version_id = @version", lConnection))
			{
				lCommand.Parameters.AddWithValue("@id", aId);
				lCommand.Parameters.AddWithValue("@version", aVersionId);
				string lJson = lCommand.ExecuteScalar() as string;
				if (string.IsNullOrEmpty(lJson)) return null;
				// RD-309: template_apply versions store a list (days) without wrapper – it is no model version
				JObject lProbe = JToken.Parse(lJson) as JObject;
				if (lProbe == null || (lProbe["Context"] == null && lProbe["MemberId"] == null)) return null;
				return lProbe.ToObject<WorkoutBuilderModel>();
			}
		}

		/// <summary>RD-304: model from a template snapshot applied over the current model (ids/validity kept).</summary>
		public WorkoutBuilderModel FromSchemeSnapshot(WorkoutBuilderModel aCurrent, SchemeSnapshot aSnapshot)
		{
			// A JSON round trip copies the current model, so ids, member, dates and version stay.
			// Header texts and all days come from the snapshot, and missing weeks become 1.
			WorkoutBuilderModel lResult = JsonConvert.DeserializeObject<WorkoutBuilderModel>(JsonConvert.SerializeObject(aCurrent));
			lResult.Name = aSnapshot.Name ?? lResult.Name; lResult.GroupId = aSnapshot.GroupId; lResult.Level = aSnapshot.Level;
			lResult.Weeks = aSnapshot.Weeks ?? 1; lResult.Progression = aSnapshot.Progression ?? string.Empty; lResult.Note = aSnapshot.Note ?? string.Empty;
			lResult.DurationMinutes = aSnapshot.DurationMinutes; lResult.ClubWorkout = aSnapshot.ClubWorkout;
			lResult.Days = new List<WorkoutDayItem>();
			foreach (DayDomain lDay in aSnapshot.Days ?? new List<DayDomain>())
			{
				WorkoutDayItem lDayItem = new WorkoutDayItem { Name = lDay.Name ?? string.Empty };
				foreach (WorkoutExerciseDomain lEx in lDay.Exercises ?? new List<WorkoutExerciseDomain>())
				{
					// An exercise id that does not parse becomes 0, and such items get no details
					// filled in.
					int.TryParse(lEx.ExerciseId, out int lExId);
					// Only keys of the form "g" plus a number mark a superset. Example: "g3" gives
					// 3, while "x3" or a bad number gives 0, meaning no superset.
					int lSuperset = 0; if (!string.IsNullOrEmpty(lEx.SupersetKey) && lEx.SupersetKey.StartsWith("g")) int.TryParse(lEx.SupersetKey.Substring(1), out lSuperset);
					SupersetMetaDomain lMeta = null;
					// Rounds and rest come from the day's superset map under the same key; a
					// missing map or key leaves both null.
					if (lSuperset > 0) lDay.Supersets?.TryGetValue(lEx.SupersetKey, out lMeta);
					// Sets are cut to MaxSetRows. Repeat is at least 1, units default to "reps"
					// and "kg", and rest of 0 or less becomes null.
					lDayItem.Exercises.Add(new WorkoutExerciseItem
					{
						ExerciseId = lExId, Note = lEx.Note ?? string.Empty, Superset = lSuperset,
						SupersetRounds = lMeta?.Rounds, SupersetRest = lMeta?.RestSec,
						Sets = (lEx.Sets ?? new List<WorkoutSetDomain>()).Take(MaxSetRows).Select(s => new WorkoutSetRow
						{
							Type = s.Type.ToString(), Repeat = Math.Max(1, s.Repeat), Number = s.Reps?.ToString() ?? string.Empty,
							RepUnit = s.RepUnit ?? "reps", Weight = s.Weight, WeightUnit = s.WeightUnit ?? "kg",
							Rest = s.RestSec > 0 ? (int?)s.RestSec : null, PerSide = s.PerSide
						}).ToList()
					});
				}
				lResult.Days.Add(lDayItem);
			}
			// Names and other details come from the exercise table, since the snapshot carries
			// only ids.
			using (SqlConnection lConnection = ConnectedUser.GetConnection()) FillExerciseMeta(lConnection, lResult.Days.SelectMany(d => d.Exercises));
			return lResult;
		}

		/// <summary>RD-304: version_no of a stored template version.</summary>
		public int? GetSchemeVersionNo(int aSchemeId, int aVersionId)
		{
			// Returns null when the version row does not exist or its number is NULL.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand("SELECT version_no FROM Fitness.STSCHEMEVERSION WHERE scheme_id = @id AND version_id = @version", lConnection))
			{
				lCommand.Parameters.AddWithValue("@id", aSchemeId);
				lCommand.Parameters.AddWithValue("@version", aVersionId);
				object lValue = lCommand.ExecuteScalar();
				return lValue == null || lValue is DBNull ? (int?)null : Convert.ToInt32(lValue);
			}
		}
		#endregion

		#region Shared helpers

		/// <summary>
		/// COL_LENGTH is NULL when either the table or the column does not exist, so both cases
		/// give false.
		/// </summary>
		private static bool ColumnExists(SqlConnection aConnection, SqlTransaction aTransaction, string aTable, string aColumn)
		{
			using (SqlCommand lCommand = new SqlCommand("SELECT CASE WHEN COL_LENGTH(@table, @column) IS NULL THEN 0 ELSE 1 END", aConnection, aTransaction))
			{
				lCommand.Parameters.AddWithValue("@table", aTable);
				lCommand.Parameters.AddWithValue("@column", aColumn);
				return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
			}
		}

		/// <summary>
		/// Only user tables count ('U'); a view with the same name gives false.
		/// </summary>
		private static bool TableExists(SqlConnection aConnection, SqlTransaction aTransaction, string aTable)
		{
			using (SqlCommand lCommand = new SqlCommand("SELECT CASE WHEN OBJECT_ID(@table, 'U') IS NULL THEN 0 ELSE 1 END", aConnection, aTransaction))
			{
				lCommand.Parameters.AddWithValue("@table", aTable);
				return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
			}
		}

		// RD-307: stored change notes (logs) as tokens, so they are readable in every language: {{key|fallback}}
		private string T(string aKey, string aFallback)
		{
			// Translates aKey, in DisplayLanguage when one is set. An empty result, or one equal
			// to the key itself, is treated as untranslated and the fallback is used.
			string lSelected = string.IsNullOrEmpty(DisplayLanguage) ? Translate(aKey) : Translate(aKey, DisplayLanguage);
			return !string.IsNullOrEmpty(lSelected) && !string.Equals(lSelected, aKey, StringComparison.OrdinalIgnoreCase) ? lSelected : aFallback;
		}

		/// <summary>
		/// Builds a placeholder such as {{lblname|Name}}. "}}" is removed from the fallback so it
		/// cannot end the placeholder early.
		/// </summary>
		public static string Token(string aKey, string aFallback) { return "{{" + aKey + "|" + (aFallback ?? string.Empty).Replace("}}", "") + "}}"; }

		public string Localize(string aText)
		{
			// Only text containing "{{" is scanned, and each placeholder is replaced through T.
			// Example: "{{lblLevel|Level}}: 1 → 2" becomes the translated label followed by ": 1 →
			// 2". Null gives empty text.
			return !string.IsNullOrEmpty(aText) && aText.IndexOf("{{", StringComparison.Ordinal) >= 0
				? TokenPattern.Replace(aText, m => T(m.Groups[1].Value, m.Groups[2].Value)) : aText ?? string.Empty;
		}

		/// <summary>
		/// Group 1 is the key (letters, digits, underscore) and group 2 the fallback up to the
		/// first '}'.
		/// </summary>
		private static readonly Regex TokenPattern = new Regex(@"\{\{([A-Za-z0-9_]+)\|([^}]*)\}\}");

		#endregion
		#region Inner types

		/// <summary>
		/// Holds the table and column names of one storage family, which the load, save, audit and
		/// version methods splice into their SQL. Key is both the header's id column and the link
		/// column in the day, exercise, audit and version tables. Only the two static instances
		/// below are created.
		/// </summary>
		private sealed class Target
		{
			public bool Template { get; private set; }
			public string Header { get; private set; }
			public string Key { get; private set; }
			public string DayTable { get; private set; }
			public string ExerciseTable { get; private set; }
			public string Sequence { get; private set; }
			public string AuditTable { get; private set; }
			public string VersionTable { get; private set; }
			/// <summary>
			/// Member plans number exercises in exercise_sequence_no, templates in sequence_no;
			/// Sequence carries that difference into LoadBody and SaveCore.
			/// </summary>
			public static readonly Target Member = new Target { Template = false, Header = "Fitness.STMEMBERSCHEME", Key = "memberscheme_id", DayTable = "Fitness.STMEMBERSCHEMEDAY", ExerciseTable = "Fitness.STMEMBERSCHEMEEXERCISE", Sequence = "exercise_sequence_no", AuditTable = "Fitness.STMEMBERSCHEMEAUDIT", VersionTable = "Fitness.STMEMBERSCHEMEVERSION" };
			public static readonly Target Scheme = new Target { Template = true, Header = "Fitness.STSCHEME", Key = "scheme_id", DayTable = "Fitness.STSCHEMEDAY", ExerciseTable = "Fitness.STSCHEMEEXERCISE", Sequence = "sequence_no", AuditTable = "Fitness.STSCHEMEAUDIT", VersionTable = "Fitness.STSCHEMEVERSION" };
		}

		#endregion
	}
}
