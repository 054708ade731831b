/*
 * Loads calendar slots from Planner.STCALENDAR into a DLPlanner.STCALENDARDataTable and counts
 * matching slots. The connection, the adapter and a three-entry command array are each built
 * lazily on first access, and every command is bound to the shared connection. Each Fill method
 * points the one adapter's SelectCommand at a prepared command, may append SQL text to it, fills
 * the table and restores the original text in a finally block. Command 0 is a bare SELECT that
 * callers extend with their own clause and parameters. Commands 1 and 2 are parameterized
 * date-range queries, and command 2 also requires an assigned employee; the count method rebuilds
 * the same filters in its own command.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using Microsoft.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Drabezo.TorveNo.DataLayer
{
	public class DLCalendarSearch : Component
	{

#region Private-Members-Members

		/// <summary>
		/// Backing store for _adapter; it stays null until the Adapter getter first calls
		/// InitAdapter.
		/// </summary>
		private SqlDataAdapter __adapter;
		private SqlConnection _connection;
		private SqlCommand[] _commandCollection;

		private bool _clearBeforeFill;

		/// <summary>
		/// Used only when InitConnection creates a connection; a connection assigned through the
		/// Connection setter keeps its own string.
		/// </summary>
		string mConnectionString = null;
		/// <summary>
		/// Each get and set locks the instance for the duration of that single access.
		/// </summary>
		private SqlDataAdapter _adapter
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get { return __adapter; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { __adapter = value; }
		}
#endregion
#region Constructor
		[DebuggerNonUserCode()]
		public DLCalendarSearch(string aConnectionString)
		{
			// By default every fill empties the target table first; set this to false to append
			// rows to what is already there.
			ClearBeforeFill = true;
			mConnectionString = aConnectionString;
		}
#endregion

#region Adapter
		[DebuggerNonUserCode()]
		private SqlDataAdapter Adapter
		{
			get
			{
				if ((_adapter == null))
				{
					// The new adapter has only a table mapping; its SelectCommand is assigned by
					// each Fill method right before filling.
					InitAdapter();
				}
				return _adapter;
			}
		}
#endregion

#region Connection
		[DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		private void InitConnection()
		{
			_connection = new SqlConnection();
            _connection.ConnectionString = mConnectionString;
		}

		[DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		internal SqlConnection Connection
		{
			get
			{
				if ((_connection == null))
				{
					InitConnection();
				}
				return _connection;
			}
			// Rebinds the adapter's insert, delete and update commands and every prepared command
			// to the new connection. Reading CommandCollection here builds the commands if needed,
			// and they pick up the connection just stored in _connection.
			set
			{
				_connection = value;
				if ((Adapter.InsertCommand != null))
				{
					Adapter.InsertCommand.Connection = value;
				}
				if ((Adapter.DeleteCommand != null))
				{
					Adapter.DeleteCommand.Connection = value;
				}
				if ((Adapter.UpdateCommand != null))
				{
					Adapter.UpdateCommand.Connection = value;
				}
				for (int i = 0; (i < CommandCollection.Length); i = (i + 1))
				{
					if ((CommandCollection[i] != null))
					{
						((SqlCommand)(CommandCollection[i])).Connection = value;
					}
				}
			}
		}
#endregion

#region Collections
		[DebuggerNonUserCode()]
		protected SqlCommand[] CommandCollection
		{
			get
			{
				if ((_commandCollection == null))
				{
					InitCommandCollection();
				}
				return _commandCollection;
			}
		}
#endregion

#region Misc
		[DebuggerNonUserCode()]
		public bool ClearBeforeFill
		{
			get { return _clearBeforeFill; }
			set { _clearBeforeFill = value; }
		}
#endregion

#region Init-Methods
		[DebuggerNonUserCode()]
		private void InitAdapter()
		{
			_adapter = new SqlDataAdapter();
			System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
			// "Table" is the source name SqlDataAdapter gives the first result set, so this
			// mapping sends it to the DataTable named Planner.STCALENDAR.
			tableMapping.SourceTable = "Table";
			tableMapping.DataSetTable = "Planner.STCALENDAR";
			_adapter.TableMappings.Add(tableMapping);
		}
		private void InitCommandCollection()
		{
			// Slot 0 is extended by FillByParms, and FillByDateRangeAndGroup uses slot 1 or slot 2
			// depending on the employee-view flag.
			_commandCollection = new SqlCommand[3];
			_commandCollection[0] = new SqlCommand();
			_commandCollection[0].Connection = Connection;
			// The text has no WHERE clause and ends in a space, so FillByParms can append a
			// caller's clause directly after the table name.
			_commandCollection[0].CommandText = "SELECT cal_id, start_date, stop_date, cal_description, cal_note, plan_set_id, max" +
				"_items, booked_items, cancelled, cal_group_id, cal_emp_id, color, room_id, ar_i" +
				"d, cost, created_by, private FROM Planner.STCALENDAR ";
			_commandCollection[0].CommandType = System.Data.CommandType.Text;

			// Calendar SELECT without employee filter: returns every visible calendar slot,
			// including booked_items computed via GETCALBOOKINGS.
			_commandCollection[1] = new SqlCommand();
			_commandCollection[1].Connection = Connection;
			// A slot is kept if it overlaps [@d1, @d2), is not private and is bookable. For
			// example, with @now 10:00 and @ReservationUntilMinutes 30, only slots starting after
			// 10:30 pass, unless @AllowDuringActivity is 1 and the slot ends after 10:00. A
			// @cal_group_id of 0 matches every group. The ORDER BY at the end is what lets the
			// OFFSET/FETCH paging suffix be appended.
			_commandCollection[1].CommandText = "SELECT ar_id, dbo.GETCALBOOKINGS(cal_id) AS booked_items, cal_description, cal_emp_id, cal_group_id, cal_id, cal_note, cancelled, color, cost, created_by, max_items, plan_set_id, private, racket_status, room_id, start_date, stop_date "
				+ "FROM Planner.STCALENDAR WITH (NOLOCK) "
				+ "WHERE stop_date >= @d1 AND start_date < @d2 AND private = 0 "
				+ "AND (start_date > DATEADD(MINUTE, @ReservationUntilMinutes, @now)      OR (@AllowDuringActivity = 1 AND stop_date > @now)) "
				+ "AND (cal_group_id = @cal_group_id OR @cal_group_id = 0) "
				+ "ORDER BY start_date, stop_date";
			_commandCollection[1].CommandType = System.Data.CommandType.Text;
			// The parameters are created without values; FillByDateRangeAndGroup sets all six by
			// name before every fill.
			_commandCollection[1].Parameters.Add(new SqlParameter("@d1", SqlDbType.DateTime));
			_commandCollection[1].Parameters.Add(new SqlParameter("@d2", SqlDbType.DateTime));
			_commandCollection[1].Parameters.Add(new SqlParameter("@cal_group_id", SqlDbType.Int));
			_commandCollection[1].Parameters.Add(new SqlParameter("@ReservationUntilMinutes", SqlDbType.Int));
			_commandCollection[1].Parameters.Add(new SqlParameter("@AllowDuringActivity", SqlDbType.Bit));
			_commandCollection[1].Parameters.Add(new SqlParameter("@now", SqlDbType.DateTime));

			// Calendar SELECT for the employee view. Restricts results to rows
			// that have an employee assigned (cal_emp_id > 0). Same column list as the
			// view without employee filter.
			_commandCollection[2] = new SqlCommand();
			_commandCollection[2].Connection = Connection;
			_commandCollection[2].CommandText = "SELECT ar_id, dbo.GETCALBOOKINGS(cal_id) AS booked_items, cal_description, cal_emp_id, cal_group_id, cal_id, cal_note, cancelled, color, cost, created_by, max_items, plan_set_id, private, racket_status, room_id, start_date, stop_date "
				+ "FROM Planner.STCALENDAR WITH (NOLOCK) "
				+ "WHERE stop_date >= @d1 AND start_date < @d2 AND private = 0 "
				+ "AND (cal_emp_id IS NOT NULL AND cal_emp_id > 0) "
				+ "AND (start_date > DATEADD(MINUTE, @ReservationUntilMinutes, @now)      OR (@AllowDuringActivity = 1 AND stop_date > @now)) "
				+ "AND (cal_group_id = @cal_group_id OR @cal_group_id = 0) "
				+ "ORDER BY start_date, stop_date";
			_commandCollection[2].CommandType = System.Data.CommandType.Text;
			_commandCollection[2].Parameters.Add(new SqlParameter("@d1", SqlDbType.DateTime));
			_commandCollection[2].Parameters.Add(new SqlParameter("@d2", SqlDbType.DateTime));
			_commandCollection[2].Parameters.Add(new SqlParameter("@cal_group_id", SqlDbType.Int));
			_commandCollection[2].Parameters.Add(new SqlParameter("@ReservationUntilMinutes", SqlDbType.Int));
			_commandCollection[2].Parameters.Add(new SqlParameter("@AllowDuringActivity", SqlDbType.Bit));
			_commandCollection[2].Parameters.Add(new SqlParameter("@now", SqlDbType.DateTime));

		}
#endregion

#region Fill-Methods
		[DebuggerNonUserCode()]
		public virtual int FillByParms(string aWhereClauseSql, DLPlanner.STCALENDARDataTable dataTable)
		{
			// The adapter is shared across queries, so its SelectCommand has to be switched to
			// command 0 on every call.
			Adapter.SelectCommand = CommandCollection[0];
			// The base text is saved so that the caller's clause is removed again in finally, even
			// if Fill throws; otherwise the next call would append onto the previous clause.
			var sql = _commandCollection[0].CommandText;
			try
			{
				// The clause is appended right after the table name, so it has to supply its own
				// leading keyword, such as WHERE. It can reference parameters added through
				// AddCreditParameter or AddDateParameters.
				_commandCollection[0].CommandText = sql + aWhereClauseSql;
				if ((ClearBeforeFill == true))
				{
					dataTable.Clear();
				}
				var returnValue = Adapter.Fill(dataTable);
				return returnValue;
			}
			finally
			{
				_commandCollection[0].CommandText = sql;
			}
		}

		/// <summary>
		/// Fills slots that overlap [aFrom, aTo) using command 2 when HasEmployeeView is set,
		/// otherwise command 1. A PageSize of 0 returns all rows, and the return value is the row
		/// count reported by Fill.
		/// </summary>
		public virtual int FillByDateRangeAndGroup(DateTime aFrom, DateTime aTo, int aCalGroupId, DLPlanner.STCALENDARDataTable dataTable, bool HasEmployeeView, int ReservationUntilMinutes, DateTime aNow, bool aAllowDuringActivity = false, int PageSize = 0, int PageNumber = 1)
		{
			SqlCommand command = HasEmployeeView ? CommandCollection[2] : CommandCollection[1];
			Adapter.SelectCommand = command;
			var sql = command.CommandText;
			try
			{
				// Paging applies only when both values are positive. For example, PageSize 20 with
				// PageNumber 3 gives an offset of 20 × 2 = 40, which fetches rows 41 to 60 in
				// start_date, stop_date order.
				if (PageSize > 0 && PageNumber > 0)
				{
					int offset = PageSize * (PageNumber - 1);
					command.CommandText = sql + string.Format(" OFFSET {0} ROWS FETCH NEXT {1} ROWS ONLY", offset, PageSize);
				}
				command.Parameters["@d1"].Value = aFrom;
				command.Parameters["@d2"].Value = aTo;
				command.Parameters["@cal_group_id"].Value = aCalGroupId;
				command.Parameters["@ReservationUntilMinutes"].Value = ReservationUntilMinutes;
				command.Parameters["@AllowDuringActivity"].Value = aAllowDuringActivity;
				command.Parameters["@now"].Value = aNow;
				if ((ClearBeforeFill == true))
				{
					dataTable.Clear();
				}
				// The 90-second timeout stays on the shared command after this call.
				command.CommandTimeout = 90;
				return Adapter.Fill(dataTable);
			}
			finally
			{
				// Strips the paging suffix so that the next call starts again from the unpaged
				// query.
				command.CommandText = sql;
			}
		}

		/// <summary>
		/// Counts slots using the same filters as the fill queries, but without ORDER BY or paging,
		/// so callers can work out a page count. Any exception returns -1, which keeps failure
		/// distinct from a count of 0.
		/// </summary>
		public virtual int CountByDateRangeAndGroup(DateTime aFrom, DateTime aTo, int aCalGroupId, bool IsEmployeeView, int ReservationUntilMinutes, DateTime aNow, bool aAllowDuringActivity = false)
		{
			try
			{
				string sql = "";
				if (IsEmployeeView)
				{
					sql = "SELECT COUNT(*) FROM Planner.STCALENDAR WITH (NOLOCK) "
						+ "WHERE stop_date >= @d1 AND start_date < @d2 AND private = 0 "
						+ "AND (cal_emp_id IS NOT NULL AND cal_emp_id > 0) "
						+ "AND (start_date > DATEADD(MINUTE, @ReservationUntilMinutes, @now)      OR (@AllowDuringActivity = 1 AND stop_date > @now)) "
						+ "AND (cal_group_id = @cal_group_id OR @cal_group_id = 0)";
				}
				else
				{
					sql = "SELECT COUNT(*) FROM Planner.STCALENDAR WITH (NOLOCK) "
						+ "WHERE stop_date >= @d1 AND start_date < @d2 AND private = 0 "
						+ "AND (start_date > DATEADD(MINUTE, @ReservationUntilMinutes, @now)      OR (@AllowDuringActivity = 1 AND stop_date > @now)) "
						+ "AND (cal_group_id = @cal_group_id OR @cal_group_id = 0)";
				}
				// Going through the Connection getter guarantees that _connection exists before
				// its state is checked below.
				using (SqlCommand command = new SqlCommand(sql, Connection))
				{
					command.Parameters.Add(new SqlParameter("@d1", SqlDbType.DateTime)).Value = aFrom;
					command.Parameters.Add(new SqlParameter("@d2", SqlDbType.DateTime)).Value = aTo;
					command.Parameters.Add(new SqlParameter("@cal_group_id", SqlDbType.Int)).Value = aCalGroupId;
					command.Parameters.Add(new SqlParameter("@ReservationUntilMinutes", SqlDbType.Int)).Value = ReservationUntilMinutes;
					command.Parameters.Add(new SqlParameter("@AllowDuringActivity", SqlDbType.Bit)).Value = aAllowDuringActivity;
					command.Parameters.Add(new SqlParameter("@now", SqlDbType.DateTime)).Value = aNow;
					// If the connection is already open, it is treated as the caller's and left
					// open; only a connection this method opens is closed again in finally.
					bool opened = _connection.State != ConnectionState.Open;
					if (opened)
					{
						_connection.Open();
					}
					try
					{
						command.CommandTimeout = 60;
						object result = command.ExecuteScalar();
						// A null scalar is mapped to 0; otherwise the COUNT value is converted to
						// int.
						return result == null ? 0 : Convert.ToInt32(result);
					}
					finally
					{
						if (opened)
						{
							_connection.Close();
						}
					}
				}
			}
			catch (SqlException)
			{
				return -1;
			}
			catch (Exception)
			{
				return -1;
			}
		}
#endregion

#region MethodeSignatures

		public void AddCreditParameter(decimal aCredit)
		{
			CommandCollection[0].Parameters.Add(new SqlParameter("@credit", System.Data.SqlDbType.Money, 16, System.Data.ParameterDirection.Input, 8, 8, "credit", System.Data.DataRowVersion.Current, false, aCredit, "", "", ""));

		}
		public void AddDateParameters(DateTime aStart, DateTime aStop)
		{
			// Date strips the time of day, so @start and @stop are both midnight values.
			CommandCollection[0].Parameters.Add(new SqlParameter("@start", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "start", System.Data.DataRowVersion.Current, false, aStart.Date, "", "", ""));
			CommandCollection[0].Parameters.Add(new SqlParameter("@stop", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "stop", System.Data.DataRowVersion.Current, false, aStop.Date, "", "", ""));

		}
#endregion
	}
}
