namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public class DLMemberCheckinSearch : global::System.ComponentModel.Component
    {
        private global::Microsoft.Data.SqlClient.SqlDataAdapter __adapter;
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;
        private bool _clearBeforeFill;

        private readonly string mConnectionString;

        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this.__adapter;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this.__adapter = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public DLMemberCheckinSearch(string aConnectionString)
        {
            this.ClearBeforeFill = true;
            mConnectionString = aConnectionString;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter
        {
            get
            {
                if ((this._adapter == null))
                {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
        private void InitConnection()
        {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
            this._connection.ConnectionString = mConnectionString;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection
        {
            get
            {
                if ((this._connection == null))
                {
                    this.InitConnection();
                }
                return this._connection;
            }
            set
            {
                this._connection = value;
                if ((this.Adapter.InsertCommand != null))
                {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null))
                {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null))
                {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                for (int i = 0; (i < this.CommandCollection.Length); i++)
                {
                    if ((this.CommandCollection[i] != null))
                    {
                        ((global::Microsoft.Data.SqlClient.SqlCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection
        {
            get
            {
                if ((this._commandCollection == null))
                {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitAdapter()
        {
            this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "Member.STMEMBERLOG";
            this._adapter.TableMappings.Add(tableMapping);
        }

        private void InitCommandCollection()
        {
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[1];
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = @"SELECT a.booking_status, a.check_out, a.checkin_message, a.checkin_point_id, a.checkin_point_name, a.checkin_status, a.created_by, a.member_id, a.owner_id, a.pay_sequence, a.picture_checkin, a.reservation_id, a.sequence_no, a.subscription, a.visit_date, rtrim(ltrim(b.surname + ' ' + b.name)) AS fullname, b.picture_hash, a.checkin_info FROM Member.STMEMBERLOG AS a INNER JOIN  Member.STMEMBER AS b ON a.member_id = b.member_id ";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
        }

        public virtual int FillByParms(string aWhereClauseSql, Drabezo.TorveNo.DataLayer.DLMember.STMEMBERLOGDataTable dataTable, int aLimit = 250000)
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            string baseSql = this._commandCollection[0].CommandText;
            string sql = baseSql + aWhereClauseSql + " ORDER BY a.sequence_no";
            if (aLimit > 0 
                && !this._commandCollection[0].CommandText.StartsWith("SELECT TOP"))
            {
                this._commandCollection[0].CommandText = "SELECT TOP " + aLimit.ToString() + " " + sql.Substring(7);
            }
            else
            {
                this._commandCollection[0].CommandText = sql;
            }

            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue;
            try
            {
                returnValue = this.Adapter.Fill(dataTable);
            }
            finally
            {
                this._commandCollection[0].CommandText = baseSql;
            }
            return returnValue;
        }

        public void AddDateParameters(System.DateTime aStart, System.DateTime aStop)
        {
            this.CommandCollection[0].Parameters.Clear();
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@start", global::System.Data.SqlDbType.DateTime, 16, global::System.Data.ParameterDirection.Input, 0, 0, "start", global::System.Data.DataRowVersion.Current, false, aStart, "", "", ""));
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@stop", global::System.Data.SqlDbType.DateTime, 16, global::System.Data.ParameterDirection.Input, 0, 0, "stop", global::System.Data.DataRowVersion.Current, false, aStop, "", "", ""));
        }

        public void AddDateSequenceParameters(System.DateTime aStart, int aSequenceNo)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@start", global::System.Data.SqlDbType.DateTime, 16, global::System.Data.ParameterDirection.Input, 0, 0, "start", global::System.Data.DataRowVersion.Current, false, aStart, "", "", ""));
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sequence_no", global::System.Data.SqlDbType.Int, 16, global::System.Data.ParameterDirection.Input, 0, 0, "sequence_no", global::System.Data.DataRowVersion.Current, false, aSequenceNo, "", "", ""));
        }
    }
}
