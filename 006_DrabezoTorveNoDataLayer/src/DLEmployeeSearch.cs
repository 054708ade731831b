namespace Drabezo.TorveNo.DataLayer
{
    public class DLEmployeeSearch : System.ComponentModel.Component
    {
        private Microsoft.Data.SqlClient.SqlDataAdapter __adapter;
        private Microsoft.Data.SqlClient.SqlConnection _connection;
        private Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;
        private bool _clearBeforeFill;
        private string mConnectionString;
        private string mBaseSelectSql;

        private Microsoft.Data.SqlClient.SqlDataAdapter _adapter
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this.__adapter;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this.__adapter = value;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public DLEmployeeSearch(string aConnectionString)
        {
            this.ClearBeforeFill = true;
            this.mConnectionString = aConnectionString;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private Microsoft.Data.SqlClient.SqlDataAdapter Adapter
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

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
        private void InitConnection()
        {
            this._connection = new Microsoft.Data.SqlClient.SqlConnection();
            this._connection.ConnectionString = this.mConnectionString;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
        internal Microsoft.Data.SqlClient.SqlConnection Connection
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
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
                {
                    if ((this.CommandCollection[i] != null))
                    {
                        ((Microsoft.Data.SqlClient.SqlCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected Microsoft.Data.SqlClient.SqlCommand[] CommandCollection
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

        [System.Diagnostics.DebuggerNonUserCode()]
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

        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitAdapter()
        {
            this._adapter = new Microsoft.Data.SqlClient.SqlDataAdapter();
            System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "Employee.STEMP";
            this._adapter.TableMappings.Add(tableMapping);
        }

        private void InitCommandCollection()
        {
            this._commandCollection = new Microsoft.Data.SqlClient.SqlCommand[1];
            this._commandCollection[0] = new Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "SELECT emp_id,name,firstname,street,city,zip,birthday,created_on,telephone_nbr,mo" +
                    "bile_nbr,email_address,note,barcode,male,last_visit,fin_account_nbr,fin_vat_nbr" +
                    ",created_by,owner,allow_member,allow_member_update,allow_member_delete,allow_me" +
                    "mberpay,allow_membercredit,allow_emp,allow_emp_update,allow_emp_delete,allow_ba" +
                    "r,allow_report,allow_planning,allow_planning_update,allow_planning_reservation," +
                    "allow_settings,allow_bartender,allow_barundo,allow_barremove,allow_bar_stock,al" +
                    "low_dashboard,last_web_session,allow_pos,allow_sms,allow_invoices,allow_invoice" +
                    "_delete,allow_invoice_update,allow_invoices_view,allow_pos_tables,allow_pos_cha" +
                    "nge_filter,allow_memberpay_add,allow_memberpay_del,allow_incasso,allow_member_b" +
                    "lock,allow_pos_delete,allow_pos_settings,allow_export_members,allow_export_pos," +
                    "allow_export_planner,allow_member_new,open_gate,allow_sub_maintain,allow_sub_se" +
                    "arch,allow_bar_tables_empty,allow_change_price,allow_change_date,allow_change_i" +
                    "d,active,allow_change_visits,password,home_owner_id,allow_change_enddate,allow_" +
                    "bar_today,schedule,group_id,allow_change_payline,email_display,allow_member_sus" +
                    "pend,allow_member_suspend_update,checkin_type,allow_planning_settings,allow_vir" +
                    "tual_fitness,lang_id, allow_change_club, allow_tasks, allow_search_checkin, all" +
                    "ow_mailbox, allow_sub_pay, allow_checkin_remove, allow_sales, color, access_id," +
                    " online_status, last_modified, last_app_session, salt, picture_hash, guid FROM " +
                    "employee.STEMP ";
            this._commandCollection[0].CommandType = System.Data.CommandType.Text;
            this.mBaseSelectSql = this._commandCollection[0].CommandText;
        }

        public virtual int FillByParms(string aWhereClauseSql, DLEmployee.STEMPDataTable dataTable)
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            this._commandCollection[0].CommandText = this.mBaseSelectSql + aWhereClauseSql;
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }

        public void AddLastVisitParameter(System.DateTime aLastVisit)
        {
            this.CommandCollection[0].Parameters.Add(new Microsoft.Data.SqlClient.SqlParameter("@last_visit", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "last_visit", System.Data.DataRowVersion.Current, false, aLastVisit, "", "", ""));
        }

        public void AddLastVisitParameter2(System.DateTime aLastVisit)
        {
            this.CommandCollection[0].Parameters.Add(new Microsoft.Data.SqlClient.SqlParameter("@last_visit2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "last_visit2", System.Data.DataRowVersion.Current, false, aLastVisit, "", "", ""));
        }

        public void AddCreatedOnParameter(System.DateTime aCreatedOn)
        {
            this.CommandCollection[0].Parameters.Add(new Microsoft.Data.SqlClient.SqlParameter("@created_on", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on", System.Data.DataRowVersion.Current, false, aCreatedOn, "", "", ""));
        }

        public void AddCreatedOnParameter2(System.DateTime aCreatedOn)
        {
            this.CommandCollection[0].Parameters.Add(new Microsoft.Data.SqlClient.SqlParameter("@created_on2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on2", System.Data.DataRowVersion.Current, false, aCreatedOn, "", "", ""));
        }
    }
}
