namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public class DLMemberPays : global::System.ComponentModel.Component
    {
        
        private bool _clearBeforeFill;
        private global::Microsoft.Data.SqlClient.SqlDataAdapter __adapter;
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;
        private global::Microsoft.Data.SqlClient.SqlConnection mConnection;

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
        public DLMemberPays(global::Microsoft.Data.SqlClient.SqlConnection aConnection)
        {
            this.ClearBeforeFill = true;
            mConnection = aConnection;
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
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection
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
            tableMapping.DataSetTable = "Member.STMEMBERPAY";
            this._adapter.TableMappings.Add(tableMapping);
        }
        
        private void InitCommandCollection()
        {
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[1];
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandTimeout = 240;
            this._commandCollection[0].CommandText = @"SELECT pay_sequence, Member.STMEMBERPAY.member_id, sub_id, amount, pro_rata, sub_begin, sub_end, pay_note, Member.STMEMBERPAY.created_on, pay_ref, pay_id, remainder, last_modified_on, max_visits, max_visits_left, sub_type, options_amount, action_discount, action_id, RTRIM (LTRIM (Member.STMEMBER.surname + ' ' + Member.STMEMBER.name)) as full_name, Member.STMEMBER.sepa_mandate_id as fin_dom_nbr, Member.STMEMBER.fin_account_nbr, Member.STMEMBER.fin_company, Member.STMEMBER.fin_vat_nbr, Member.STMEMBERPAY.created_by, Member.STMEMBERPAY.auto_extend, Member.STMEMBERPAY.auto_end, Member.STMEMBERPAY.owner_id, Member.STMEMBERPAY.contract_id, Member.STMEMBER.parent_member_id, Member.STMEMBERPAY.DELETED FROM Member.STMEMBERPAY, Member.STMEMBER where Member.STMEMBERPAY.member_id = Member.STMEMBER.member_id and Member.STMEMBERPAY.DELETED is null ";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
        }
        
        public virtual int Fill(string aWhereClauseSql, Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPAYDataTable dataTable)
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            string prevSql = this._commandCollection[0].CommandText;
            this._commandCollection[0].CommandText = prevSql + aWhereClauseSql;
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            this._commandCollection[0].CommandTimeout = 240;            
            int returnValue;
            try
            {
                returnValue = this.Adapter.Fill(dataTable);
            }
            finally
            {
                this._commandCollection[0].CommandText = prevSql;
            }
            return returnValue;
        }
        
        public virtual int FillKeysByParms(string aWhereClauseSql, global::System.Data.DataTable dataTable)
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            string prevSql = this.CommandCollection[0].CommandText;
            this._commandCollection[0].CommandText = "SELECT pay_sequence, Member.STMEMBERPAY.member_id, (IsNull(amount, 0) + IsNull(pro_rata, 0) + IsNull(options_amount, 0) - IsNull(action_discount, 0)) as total_amount FROM Member.STMEMBERPAY, Member.STMEMBER where Member.STMEMBERPAY.member_id = Member.STMEMBER.member_id and Member.STMEMBERPAY.DELETED is null " + aWhereClauseSql;
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            this._commandCollection[0].CommandTimeout = 240;
            int returnValue = this.Adapter.Fill(dataTable);
            this._commandCollection[0].CommandText = prevSql;
            return returnValue;
        }
        
        public virtual int FillByPaySequences(string aPaySequenceCsv, Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPAYDataTable dataTable)
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            string prevSql = this.CommandCollection[0].CommandText;
            global::System.Collections.Generic.List<string> paySequences = new global::System.Collections.Generic.List<string>();
            foreach (string item in (aPaySequenceCsv ?? "").Split(','))
            {
                long paySequence;
                if (long.TryParse(item.Trim(), out paySequence))
                {
                    paySequences.Add(paySequence.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            this._commandCollection[0].CommandText = prevSql + " and pay_sequence in (" + string.Join(",", paySequences) + ") ";
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            this._commandCollection[0].CommandTimeout = 240;
            int returnValue = this.Adapter.Fill(dataTable);
            this._commandCollection[0].CommandText = prevSql;
            return returnValue;
        }

        public void AddCreatedOnParameters(System.DateTime aCreatedDateFrom, System.DateTime aCreatedDateTo)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on1", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on1", global::System.Data.DataRowVersion.Current, false, aCreatedDateFrom.Date, "", "", ""));
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on2", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on2", global::System.Data.DataRowVersion.Current, false, aCreatedDateTo.Date, "", "", ""));
        }

        public void AddSubEndDateParameters(System.DateTime aSubEnd)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_end", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "sub_end", global::System.Data.DataRowVersion.Current, false, aSubEnd.Date, "", "", ""));
        }

        public void AddSubStartDateParameters(System.DateTime aSubStart)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_start", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "sub_start", global::System.Data.DataRowVersion.Current, false, aSubStart.Date, "", "", ""));
        }

        public void AddEndProgDateParameters(System.DateTime aProEnd1, System.DateTime aProEnd2)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@end_prog1", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "end_prog1", global::System.Data.DataRowVersion.Current, false, aProEnd1.Date, "", "", ""));
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@end_prog2", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "end_prog2", global::System.Data.DataRowVersion.Current, false, aProEnd2.Date, "", "", ""));
        }

        public void AddSubEndDateParameters(System.DateTime aSubEnd1, System.DateTime aSubEnd2)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_end1", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "sub_end1", global::System.Data.DataRowVersion.Current, false, aSubEnd1.Date, "", "", ""));
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_end2", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "sub_end2", global::System.Data.DataRowVersion.Current, false, aSubEnd2.Date, "", "", ""));
        }

        public void AddRemainderParameter(decimal aRemainder)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@remainder", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "remainder", global::System.Data.DataRowVersion.Current, false, aRemainder, "", "", ""));
        }

        public void AddLastModifiedOnDateParameters(System.DateTime aLastModifiedOn)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@last_modified_on", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified_on", global::System.Data.DataRowVersion.Current, false, aLastModifiedOn, "", "", ""));
        }

        public void AddLastModifiedOnToDateParameters(System.DateTime aLastModifiedOn)
        {
            this.CommandCollection[0].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@last_modified_on_to", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified_on", global::System.Data.DataRowVersion.Current, false, aLastModifiedOn, "", "", ""));
        }
    }
}
