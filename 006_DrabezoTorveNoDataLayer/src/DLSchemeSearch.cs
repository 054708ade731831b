/*
 * Reads training schemes from Fitness.STSCHEME and related tables. FillByParms uses a lazily built
 * command and adapter with a where clause and parameters from the caller. Every other method
 * builds a short-lived SqlCommand on the constructor's connection. FillFiltered builds a
 * parameterised filter, then runs a count query and a paged data query over the same FROM and
 * WHERE text. The ID-list methods turn a list into one parameter per element for an IN clause, and
 * return an empty result without a query when the list is null or empty. The reader and scalar
 * calls need the connection already open, while adapter fills open a closed connection themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using Microsoft.Data.SqlClient;
using System.Runtime.CompilerServices;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
	public class DLSchemeSearch : Component
	{
		private SqlDataAdapter _adapter;
		private SqlConnection _connection;
		private SqlCommand[] _commandCollection;
		private bool _clearBeforeFill;
		/// <summary>
		/// Connection passed to the constructor; every query method reads it directly, and the
		/// Connection getter returns it.
		/// </summary>
		private SqlConnection mConnection;
		
/// <summary>
///Represents the connection and commands used to retrieve and save data.
///</summary>
		[DebuggerNonUserCode()]
		public DLSchemeSearch(SqlConnection aConnection)
		{ 
			ClearBeforeFill = true;
			this.mConnection = aConnection;
		}
		
		[DebuggerNonUserCode()]
		private SqlDataAdapter Adapter
		{
			get
			{
				if ((_adapter == null))
				{
					this.InitAdapter();
				}
				return this._adapter;
			}
		}
		
		[DebuggerNonUserCode()]
		internal SqlConnection Connection
		{
			get
			{
				return this.mConnection;
			}
			set
			{
				this._connection = value;
				for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
				{
					if ((this.CommandCollection[i] != null))
					{
						((SqlCommand)(this.CommandCollection[i])).Connection = this._connection;
					}
				}
			}
		}
		
		[DebuggerNonUserCode()]
		protected SqlCommand[] CommandCollection
		{
			get
			{
				if ((_commandCollection == null))
				{
					this.InitCommandCollection();
				}
				return this._commandCollection;
			}
		}
		
		[DebuggerNonUserCode()]
		public bool ClearBeforeFill
		{
			get
			{
				return this._clearBeforeFill;
			}
			set
			{
				this._clearBeforeFill = value;
			}
		}

		[DebuggerNonUserCode()]
		private void InitAdapter()
		{
			this._adapter = new SqlDataAdapter();
			System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
			tableMapping.SourceTable = "Table";
			tableMapping.DataSetTable = "Fitness.STSCHEME";
			this._adapter.TableMappings.Add(tableMapping);
		}
	
		private void InitCommandCollection()
		{
			this._commandCollection = new SqlCommand[1];
			this._commandCollection[0] = new SqlCommand();
			((SqlCommand)(this._commandCollection[0])).Connection = this.Connection;
			((SqlCommand)(this._commandCollection[0])).CommandText = "SELECT * FROM Fitness.STSCHEME ";
			((SqlCommand)(this._commandCollection[0])).CommandType = System.Data.CommandType.Text;
		}
	
		public virtual int FillByParms(string aWhereClauseSql, DLFitness.STSCHEMEDataTable dataTable)
		{
			// Passes null, so this form still clears any parameters an earlier call left on the
			// command.
			return this.FillByParms(aWhereClauseSql, dataTable, null);
		}
	
		public virtual int FillByParms(string aWhereClauseSql, DLFitness.STSCHEMEDataTable dataTable, SqlParameter[] aParameters)
		{
			this.Adapter.SelectCommand = this.CommandCollection[0];
			((SqlCommand)(this._commandCollection[0])).CommandText = "SELECT * FROM Fitness.STSCHEME " + aWhereClauseSql;
			((SqlCommand)(this._commandCollection[0])).Parameters.Clear();
			if ((aParameters != null))
			{
				this._commandCollection[0].Parameters.AddRange(aParameters);
			}
			if ((this.ClearBeforeFill == true))
			{
				dataTable.Clear();
			}
			return this.Adapter.Fill(dataTable);
		}

		public virtual int FillFiltered(DLFitness.STSCHEMEDataTable aDataTable,
			string aSearch, int? aLevel, List<int> aCategoryIds,
			bool aClubOnly, bool aArchived, string aSortField,
			bool aSortAsc, int aOffset, int aLimit, out int aTotalCount)
		{
			// The archived filter is always present, so a result holds live schemes or archived
			// ones, never both. Later conditions are appended with AND. Parameters are kept as
			// name/value tuples and added to each of the two commands separately.
			System.Text.StringBuilder where = new System.Text.StringBuilder("WHERE s.archived = @archived ");
			List<(string,object)> parms = new List<(string,object)>();
			parms.Add(("@archived", aArchived));

			// Matches the description, or the employee's first name and name joined by a space,
			// ignoring case and accents through the CI_AI collation. ISNULL stops a missing name
			// part from turning the whole joined name into NULL.
			if (!string.IsNullOrWhiteSpace(aSearch))
			{
				where.Append(" AND (s.description COLLATE Latin1_General_CI_AI LIKE @search COLLATE Latin1_General_CI_AI ESCAPE '\\' ")
					 .Append(" OR (ISNULL(stemp.firstname, '') + ' ' + ISNULL(stemp.name, '')) COLLATE Latin1_General_CI_AI LIKE @search COLLATE Latin1_General_CI_AI ESCAPE '\\') ");
				// Backslash is escaped first so the backslashes added for %, _ and [ are not
				// doubled, and with ESCAPE '\' those characters then match literally. Example: "
				// 50%_off " becomes "%50\%\_off%", which matches any text containing 50%_off.
				string sEsc = aSearch.Trim()
					.Replace("\\", "\\\\")
					.Replace("%", "\\%")
					.Replace("_", "\\_")
					.Replace("[", "\\[");
				parms.Add(("@search", "%" + sEsc + "%"));
			}
			if (aLevel.HasValue)
			{
				where.Append(" AND s.level = @level ");
				parms.Add(("@level", aLevel.Value));
			}
			if (aClubOnly)
			{
				where.Append(" AND s.favorite = 1 ");
			}
			// Each category id gets its own parameter; ids [4, 9] produce "s.group_id IN
			// (@cat0,@cat1)". A null or empty list adds no category filter at all, so it does not
			// match nothing.
			if (aCategoryIds != null && aCategoryIds.Count > 0)
			{
				List<string> catParams = new List<string>();
				for (int i = 0; i < aCategoryIds.Count; i++)
				{
					string pName = "@cat" + i;
					catParams.Add(pName);
					parms.Add((pName, aCategoryIds[i]));
				}
				where.Append(" AND s.group_id IN (")
					.Append(string.Join(",", catParams))
					.Append(") ");
			}

			// whitelist the order column -- never interpolate raw user input
			string orderExpr = aSortField == "updated"
				? "ISNULL(s.last_modified_on, s.created_on)"
				: "s.description";
			// Any aSortField other than "updated" sorts by description. The updated sort falls
			// back to created_on for schemes that were never modified.
			string orderDir = aSortAsc ? "ASC" : "DESC";

			// Both queries share this text, so the total counts exactly the rows the page is drawn
			// from; the LEFT JOIN keeps schemes that have no matching employee.
			string fromWhere = " FROM Fitness.STSCHEME s LEFT JOIN Employee.STEMP stemp ON s.emp_id = stemp.emp_id " + where;

			// count query -- no paging
			using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) " + fromWhere, this.mConnection))
			{
				foreach (var p in parms)
					cmd.Parameters.AddWithValue(p.Item1, p.Item2);
				// The total is set before offset and limit are checked, so it is returned even
				// when no rows are fetched.
				aTotalCount = (int)cmd.ExecuteScalar();
			}

			// clamp invalid offsets so a bad request doesn't error
			if (aOffset < 0) aOffset = 0;

			// aLimit <= 0 means no rows requested -- skip the fetch entirely
			if (aLimit <= 0)
			{
				// The table is cleared even though nothing is fetched, so it does not keep rows
				// from an earlier page.
				if ((this.ClearBeforeFill == true))
				{
					aDataTable.Clear();
				}
				return 0;
			}

			// data query -- scheme rows only
			using (SqlCommand cmd = new SqlCommand("SELECT s.* " + fromWhere +
				" ORDER BY " + orderExpr + " " + orderDir +
				" OFFSET @offset ROWS FETCH NEXT @limit ROWS ONLY", this.mConnection))
			{
				// SQL Server accepts OFFSET/FETCH only after an ORDER BY, which is always present
				// here. Selecting s.* keeps the joined employee columns out of the scheme table.
				// Example: offset 40, limit 20 returns rows 41 to 60 of the sorted result.
				foreach (var p in parms)
					cmd.Parameters.AddWithValue(p.Item1, p.Item2);
				cmd.Parameters.AddWithValue("@offset", aOffset);
				cmd.Parameters.AddWithValue("@limit", aLimit);

				using (SqlDataAdapter da = new SqlDataAdapter(cmd))
				{
					if ((this.ClearBeforeFill == true))
					{
						aDataTable.Clear();
					}
					// Returns the number of rows on this page, which is fewer than aLimit on the
					// last page; the overall count comes back through aTotalCount.
					return da.Fill(aDataTable);
				}
			}
		}

		/// <summary>
		/// One pass over the table gives three counts: live schemes, live schemes marked favorite,
		/// and archived schemes.
		/// </summary>
		public virtual ValueTuple<int, int, int> GetSummaryCounts()
		{
			using (SqlCommand cmd = new SqlCommand(
				"SELECT " +
				"SUM(CASE WHEN archived = 0 THEN 1 ELSE 0 END), " +
				"SUM(CASE WHEN archived = 0 AND favorite = 1 THEN 1 ELSE 0 END), " +
				"SUM(CASE WHEN archived = 1 THEN 1 ELSE 0 END) " +
				"FROM Fitness.STSCHEME", this.mConnection))
			using (SqlDataReader r = cmd.ExecuteReader())
			{
				if (r.Read())
				{
					// Over an empty table SUM returns NULL, which these checks turn into 0.
					return (r.IsDBNull(0) ? 0 : r.GetInt32(0),
						r.IsDBNull(1) ? 0 : r.GetInt32(1),
						r.IsDBNull(2) ? 0 : r.GetInt32(2));
				}
				// An aggregate without GROUP BY returns one row, so this line runs only if the
				// reader yields none.
				return (0, 0, 0);
			}
		}

		/// <summary>
		/// Counts non-archived assignments for each source scheme. Schemes with no assignments are
		/// absent from the dictionary rather than mapped to 0, so a lookup needs a default.
		/// </summary>
		public virtual Dictionary<int, int> GetAssignedCounts(List<int> aSchemeIds)
		{
			Dictionary<int, int> result = new Dictionary<int, int>();
			if (aSchemeIds == null || aSchemeIds.Count == 0) return result;

			List<string> paramNames = new List<string>();
			using (SqlCommand cmd = new SqlCommand { Connection = this.mConnection })
			{
				for (int i = 0; i < aSchemeIds.Count; i++)
				{
					string pName = "@id" + i;
					paramNames.Add(pName);
					cmd.Parameters.AddWithValue(pName, aSchemeIds[i]);
				}
				cmd.CommandText = "SELECT source_scheme_id, COUNT(*) FROM Fitness.STMEMBERSCHEME " +
					"WHERE archived = 0 AND source_scheme_id IN (" + string.Join(",", paramNames) + ") " +
					"GROUP BY source_scheme_id";

				using (SqlDataReader r = cmd.ExecuteReader())
				{
					while (r.Read())
					{
						result[r.GetInt32(0)] = r.GetInt32(1);
					}
					return result;
				}
			}
		}

		/// <summary>
		/// Gets the exercise rows of all listed schemes in one round trip. Rows come in no set
		/// order, so callers group them by scheme_id themselves.
		/// </summary>
		public virtual DLFitness.STSCHEMEEXERCISEDataTable GetExercisesByIds(List<int> aSchemeIds)
		{
			DLFitness.STSCHEMEEXERCISEDataTable result = new DLFitness.STSCHEMEEXERCISEDataTable();
			if (aSchemeIds == null || aSchemeIds.Count == 0) return result;

			List<string> paramNames = new List<string>();
			using (SqlCommand cmd = new SqlCommand { Connection = this.mConnection })
			{
				for (int i = 0; i < aSchemeIds.Count; i++)
				{
					string pName = "@id" + i;
					paramNames.Add(pName);
					cmd.Parameters.AddWithValue(pName, aSchemeIds[i]);
				}
				cmd.CommandText = "SELECT * FROM Fitness.STSCHEMEEXERCISE " +
					"WHERE scheme_id IN (" + string.Join(",", paramNames) + ")";

				using (SqlDataAdapter da = new SqlDataAdapter(cmd))
				{
					da.Fill(result);
					return result;
				}
			}
		}

		/// <summary>
		/// Same IN-list expansion as GetExercisesByIds, applied to scheme day rows.
		/// </summary>
		public virtual DLFitness.STSCHEMEDAYDataTable GetDaysByIds(List<int> aSchemeIds)
		{
			DLFitness.STSCHEMEDAYDataTable result = new DLFitness.STSCHEMEDAYDataTable();
			if (aSchemeIds == null || aSchemeIds.Count == 0) return result;

			List<string> paramNames = new List<string>();
			using (SqlCommand cmd = new SqlCommand { Connection = this.mConnection })
			{
				for (int i = 0; i < aSchemeIds.Count; i++)
				{
					string pName = "@id" + i;
					paramNames.Add(pName);
					cmd.Parameters.AddWithValue(pName, aSchemeIds[i]);
				}
				cmd.CommandText = "SELECT * FROM Fitness.STSCHEMEDAY " +
					"WHERE scheme_id IN (" + string.Join(",", paramNames) + ")";

				using (SqlDataAdapter da = new SqlDataAdapter(cmd))
				{
					da.Fill(result);
					return result;
				}
			}
		}

		/// <summary>
		/// Versions come newest first. A NULL label or creator becomes an empty string, while
		/// created_on is read as never NULL.
		/// </summary>
		public virtual List<(int VersionNo, string Label, DateTime CreatedOn, string CreatedBy)> GetVersions(int aSchemeId)
		{
			List<(int, string, DateTime, string)> result = new List<(int, string, DateTime, string)>();
			using (SqlCommand cmd = new SqlCommand(
				"SELECT version_no, label, created_on, created_by FROM Fitness.STSCHEMEVERSION " +
				"WHERE scheme_id = @id ORDER BY version_no DESC", this.mConnection))
			{
				cmd.Parameters.AddWithValue("@id", aSchemeId);
				using (SqlDataReader r = cmd.ExecuteReader())
				{
					while (r.Read())
					{
						result.Add((r.GetInt32(0),
							r.IsDBNull(1) ? "" : r.GetString(1),
							r.GetDateTime(2),
							r.IsDBNull(3) ? "" : r.GetString(3)));
					}
					return result;
				}
			}
		}

		/// <summary>
		/// Lists live assignments of one scheme, newest first. RowId is the memberscheme_id of the
		/// assignment row. In SQL Server, a NULL created_on sorts last under DESC and is returned
		/// as null.
		/// </summary>
		public virtual List<(int MemberId, int RowId, DateTime? CreatedOn)> GetAssignedMembers(int aSchemeId)
		{
			List<(int, int, DateTime?)> result = new List<(int, int, DateTime?)>();
			using (SqlCommand cmd = new SqlCommand(
				"SELECT member_id, memberscheme_id, created_on " +
				"FROM Fitness.STMEMBERSCHEME " +
				"WHERE source_scheme_id = @id AND archived = 0 " +
				"ORDER BY created_on DESC", this.mConnection))
			{
				cmd.Parameters.AddWithValue("@id", aSchemeId);
				using (SqlDataReader r = cmd.ExecuteReader())
				{
					while (r.Read())
					{
						int memberId = r.GetInt32(0);
						int rowId = r.GetInt32(1);
						DateTime? createdOn = r.IsDBNull(2) ? (DateTime?)null : r.GetDateTime(2);
						result.Add((memberId, rowId, createdOn));
					}
					return result;
				}
			}
		}
		public virtual Dictionary<int, string> GetPrimaryMuscleNames(List<int> aExerciseIds)
		{
			Dictionary<int, string> result = new Dictionary<int, string>();
			if (aExerciseIds == null || aExerciseIds.Count == 0) return result;

			List<string> paramNames = new List<string>();
			using (SqlCommand cmd = new SqlCommand { Connection = this.mConnection })
			{
				for (int i = 0; i < aExerciseIds.Count; i++)
				{
					string pName = "@ex" + i;
					paramNames.Add(pName);
					cmd.Parameters.AddWithValue(pName, aExerciseIds[i]);
				}
				// one muscle per exercise -- pick the lowest muscle_id as the representative
				cmd.CommandText =
					"SELECT em.exercise_id, m.description " +
					"FROM Fitness.STEXERCISEMUSCLE em " +
					"JOIN Fitness.STMUSCLE m ON m.muscle_id = em.muscle_id " +
					"WHERE em.exercise_id IN (" + string.Join(",", paramNames) + ") " +
					"AND em.muscle_id = (SELECT MIN(em2.muscle_id) FROM Fitness.STEXERCISEMUSCLE em2 WHERE em2.exercise_id = em.exercise_id)";

				using (SqlDataReader r = cmd.ExecuteReader())
				{
					while (r.Read())
					{
						// Example: exercise 7 linked to muscles 3 and 5 maps to muscle 3's
						// description. Exercises with no muscle links are missing from the
						// dictionary.
						result[r.GetInt32(0)] = r.GetString(1);
					}
					return result;
				}
			}
		}

		/// <summary>
		/// Lists every muscle id for each exercise. Because of the ORDER BY, each list is in
		/// ascending order, so its first element is the muscle GetPrimaryMuscleNames picks.
		/// </summary>
		public virtual Dictionary<int, List<int>> GetMuscleIdsByExercise(List<int> aExerciseIds)
		{
			Dictionary<int, List<int>> result = new Dictionary<int, List<int>>();
			if (aExerciseIds == null || aExerciseIds.Count == 0) return result;

			List<string> paramNames = new List<string>();
			using (SqlCommand cmd = new SqlCommand { Connection = this.mConnection })
			{
				for (int i = 0; i < aExerciseIds.Count; i++)
				{
					string pName = "@ex" + i;
					paramNames.Add(pName);
					cmd.Parameters.AddWithValue(pName, aExerciseIds[i]);
				}
				cmd.CommandText =
					"SELECT em.exercise_id, em.muscle_id " +
					"FROM Fitness.STEXERCISEMUSCLE em " +
					"WHERE em.exercise_id IN (" + string.Join(",", paramNames) + ") " +
					"ORDER BY em.exercise_id, em.muscle_id";

				using (SqlDataReader r = cmd.ExecuteReader())
				{
					while (r.Read())
					{
						int exerciseId = r.GetInt32(0);
						List<int> muscles;
						// The first row for an exercise creates its list, and later rows append to
						// that same list held in the dictionary.
						if (!result.TryGetValue(exerciseId, out muscles))
						{
							muscles = new List<int>();
							result[exerciseId] = muscles;
						}
						muscles.Add(r.GetInt32(1));
					}
					return result;
				}
			}
		}

		public virtual string GetVersionSnapshotJson(int aSchemeId, int aVersionNo)
		{
			using (SqlCommand cmd = new SqlCommand(
				"SELECT snapshot_json FROM Fitness.STSCHEMEVERSION " +
				"WHERE scheme_id = @id AND version_no = @v", this.mConnection))
			{
				cmd.Parameters.AddWithValue("@id", aSchemeId);
				cmd.Parameters.AddWithValue("@v", aVersionNo);
				object val = cmd.ExecuteScalar();
				// Returns null both when no version row matches and when snapshot_json is NULL,
				// because ExecuteScalar then gives null or DBNull and the as cast turns either
				// into null.
				return val as string;
			}
		}
	}

}
