/*
 * Loads employee schedule entries, each joined to its employee's name, into a typed
 * Employee.StSchedule table. It works on a connection handed in by the caller rather than building
 * one from a string. AddDateParameters places @start and @stop on the single lazily built command.
 * FillByParms then appends the caller's filter to the base query and fills the table.
 */
using System;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;

#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
    public class DLEmployeeScheduleSearch : Component {
        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlCommand[] _commandCollection;
        private bool _clearBeforeFill;
        /// <summary>
        /// Connection handed in by the constructor; the Connection getter returns it and the
        /// command is bound to it.
        /// </summary>
        private SqlConnection mConnection;
        /// <summary>
        /// Base query text captured once when the command is built, so each fill starts from it
        /// instead of from a previously extended text.
        /// </summary>
        private string mBaseCommandText;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public DLEmployeeScheduleSearch(SqlConnection aConnection) : base() {
            ClearBeforeFill = true;
      mConnection = aConnection;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private SqlDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal SqlConnection Connection {
            get {
                return this.mConnection;
            }
            set {
                this._connection = value;
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        this.CommandCollection[i].Connection = value;
                    }
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected SqlCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitAdapter() {
            this._adapter = new SqlDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "Employee.StSchedule";
            this._adapter.TableMappings.Add(tableMapping);
        }
        
        private void InitCommandCollection() {
            this._commandCollection = new SqlCommand[1];
            this._commandCollection[0] = new SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            // The join condition already forms the WHERE clause, so appended filters must start
            // with AND; with SQL Server's default null handling, a NULL first name or name gives a
            // NULL emp_name.
            this._commandCollection[0].CommandText = "SELECT schedule_id, start_date, stop_date, description, cal_note, Employee.STSche" +
                "dule.created_by, employee.stschedule.emp_id, schedule_type, stemp.firstname + \' \'" +
                " + name emp_name, owner_id FROM Employee.STSchedule, Employee.STEMP where Employ" +
                "ee.STSchedule.emp_id = Employee.STEMP.emp_id ";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this.mBaseCommandText = this._commandCollection[0].CommandText;
        }
        
        /// <summary>
        /// No ORDER BY or timeout is set here, so rows come in the server's order and the command
        /// keeps its default timeout.
        /// </summary>
        public virtual int FillByParms(string aWhereClauseSql, DLEmployee.STSCHEDULEDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            _commandCollection[0].CommandText = mBaseCommandText + aWhereClauseSql;
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }

    public void AddDateParameters(DateTime aStart, DateTime aStop) {
      // Existing @start and @stop parameters are removed before new ones are added, so repeated
      // calls never leave two parameters with the same name.
      if (CommandCollection[0].Parameters.Contains("@start")) CommandCollection[0].Parameters.RemoveAt("@start");
      if (CommandCollection[0].Parameters.Contains("@stop")) CommandCollection[0].Parameters.RemoveAt("@stop");
      // Values are cut to the date part, so a time of 14:30 is sent as midnight of that day.
      CommandCollection[0].Parameters.Add(new SqlParameter("@start", SqlDbType.DateTime, 8, ParameterDirection.Input, 0, 0, "start", DataRowVersion.Current, false, aStart.Date, "", "", ""));
      CommandCollection[0].Parameters.Add(new SqlParameter("@stop", SqlDbType.DateTime, 8, ParameterDirection.Input, 0, 0, "stop", DataRowVersion.Current, false, aStop.Date, "", "", ""));
    }
  }
}

#pragma warning restore 1591
