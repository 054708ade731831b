using System;
using System.Data;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Data.SqlClient;
using System.Data.Common;
using System.CodeDom.Compiler;

namespace Drabezo.TorveNo.DataLayer {
	public class DLMemberSetSearch : System.ComponentModel.Component {

		private SqlDataAdapter __adapter;
		
		private SqlConnection _connection;
		
		private SqlCommand[] _commandCollection; 
        private bool _clearBeforeFill;

        private string mConnectionString;

        private string mBaseSelectSql;

        private  SqlDataAdapter _adapter {
			[MethodImpl(MethodImplOptions.Synchronized)]
			get {
				return this.__adapter;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				this.__adapter = value;
			}
		}
		
		[DebuggerNonUserCode()]
		public DLMemberSetSearch(string aConnectionString) {
			ClearBeforeFill = true;
			mConnectionString = aConnectionString;
		}

		[DebuggerNonUserCode()]
		private SqlDataAdapter Adapter {
			get {
				if ((this._adapter == null)) {
					this.InitAdapter();
				}
				return this._adapter;
			}
        }
        
		[DebuggerNonUserCode()]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		private void InitConnection() {
			this._connection = new SqlConnection();
			this._connection.ConnectionString = mConnectionString;
		}

		[DebuggerNonUserCode()]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
		internal SqlConnection Connection {
			get {
				if ((this._connection == null)) {
					this.InitConnection();
				}
				return this._connection;
			}
			set {
				this._connection = value;
				if ((this.Adapter.InsertCommand != null)) {
					this.Adapter.InsertCommand.Connection = value;
				}
				if ((this.Adapter.DeleteCommand != null)) {
					this.Adapter.DeleteCommand.Connection = value;
				}
				if ((this.Adapter.UpdateCommand != null)) {
					this.Adapter.UpdateCommand.Connection = value;
				}
				for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
					if ((this.CommandCollection[i] != null)) {
						((SqlCommand)(this.CommandCollection[i])).Connection = value;
					}
				}
			}
		}

		[DebuggerNonUserCode()]
		private void InitAdapter() {
			this._adapter = new SqlDataAdapter();
			DataTableMapping tableMapping = new DataTableMapping();
			tableMapping.SourceTable = "Table";
			tableMapping.DataSetTable = "Member.STMEMBERSET";
			this._adapter.TableMappings.Add(tableMapping);
		}

		[DebuggerNonUserCode()]
		protected SqlCommand[] CommandCollection {
			get {
				if ((this._commandCollection == null)) {
					this.InitCommandCollection();
				}
				return this._commandCollection;
			}
		}

		[DebuggerNonUserCode()]
		public bool ClearBeforeFill {
			get {
				return this._clearBeforeFill;
			}
			set {
				this._clearBeforeFill = value;
			}
		}
		
		private void InitCommandCollection() {
			this._commandCollection = new SqlCommand[1];
			this._commandCollection[0] = new SqlCommand();
			this._commandCollection[0].Connection = this.Connection;
			this._commandCollection[0].CommandText = @"SELECT Member.STMEMBERSET.set_sequence_no, Member.STMEMBERSET.booked_on, Member.STMEMBERSET.member_id, Member.STMEMBERSET.name, Member.STMEMBERSET.quantity, Member.STMEMBERSET.cal_id, Member.STMEMBERSET.cancelled, Member.STMEMBERSET.present,  Planner.STCALENDAR.start_date, Planner.STCALENDAR.stop_date, Planner.STCALENDAR.cal_description,  Member.STMEMBERSET.log_type, Member.STMEMBERSET.cancelled_on, Planner.STCALENDAR.cost, Member.STMEMBERSET.ticket_printed, Member.STMEMBERSET.amount_charged, Member.STMEMBERSET.refunded, Member.STMEMBERSET.points, Planner.STCALENDAR.cal_emp_id, Planner.STCALENDAR.room_id, Member.STMEMBERSET.web_order_id, Member.STMEMBERSET.created_by, Member.STMEMBERSET.reminder_sent, Member.STMEMBERSET.confirmation, Planner.STCALENDAR.cal_group_id, Member.STMEMBERSET.booking_status, Member.STMEMBERSET.popup_answer, Member.STMEMBERSET.popup_id, Member.STMEMBERSET.invoice_id, Member.STMEMBERSET.note, Member.STMEMBERSET.amount_refunded, Member.STMEMBERSET.cancel_reason_id, " +
"Member.STMEMBER.street, Member.STMEMBER.city, Member.STMEMBER.zip, Member.STMEMBER.birthday, Member.STMEMBER.telephone_nbr, Member.STMEMBER.mobile_nbr, Member.STMEMBER.email_address, " +
"Member.STMEMBER.info_1, Member.STMEMBER.info_2, Member.STMEMBER.info_3, Member.STMEMBER.info_4, Member.STMEMBER.info_5, Member.STMEMBER.info_6, Member.STMEMBER.info_7, Member.STMEMBER.info_8, Member.STMEMBER.info_9, Member.STMEMBER.info_10, " +
"Member.STMEMBER.info_11, Member.STMEMBER.info_12, Member.STMEMBER.info_13, Member.STMEMBER.info_14, Member.STMEMBER.info_15, Member.STMEMBER.info_16, Member.STMEMBER.info_17, Member.STMEMBER.info_18, Member.STMEMBER.info_19, Member.STMEMBER.info_20, " +
"Member.STMEMBER.info_21, Member.STMEMBER.info_22, Member.STMEMBER.info_23, Member.STMEMBER.info_24, Member.STMEMBER.info_25, Member.STMEMBER.info_26, Member.STMEMBER.info_27, Member.STMEMBER.info_28, Member.STMEMBER.info_29, Member.STMEMBER.info_30, " +
"Member.STMEMBERSET.sale_id, Member.STMEMBERSET.set_price_id, Planner.STSETPRICE.description AS set_price_description " +
"FROM Member.STMEMBERSET INNER JOIN Planner.STCALENDAR ON Member.STMEMBERSET.cal_id = Planner.STCALENDAR.cal_id LEFT JOIN Member.STMEMBER ON Member.STMEMBERSET.member_id = Member.STMEMBER.member_id LEFT JOIN Planner.STSETPRICE ON Member.STMEMBERSET.set_price_id = Planner.STSETPRICE.set_price_id ";
			this._commandCollection[0].CommandType = System.Data.CommandType.Text;
			mBaseSelectSql = this._commandCollection[0].CommandText;
		}

		public virtual int FillByParms(string aWhereClauseSql, string aWhereClauseWaitListSql, DLMember.STMEMBERSETDataTable dataTable) {
			Adapter.SelectCommand = this.CommandCollection[0];
			this._commandCollection[0].CommandText = mBaseSelectSql + aWhereClauseSql;
			if (!String.IsNullOrEmpty(aWhereClauseWaitListSql))
            {
				this._commandCollection[0].CommandText = this._commandCollection[0].CommandText + 
                " UNION SELECT Member.STMEMBERSETWAIT.set_sequence_no, Member.STMEMBERSETWAIT.booked_on, Member.STMEMBERSETWAIT.member_id, " +
                " Member.STMEMBERSETWAIT.name, Member.STMEMBERSETWAIT.quantity, Member.STMEMBERSETWAIT.cal_id, 0 as cancelled,   " +
                " 0 as present, Planner.STCALENDAR.start_date, Planner.STCALENDAR.stop_date, Planner.STCALENDAR.cal_description, " +
                " 9 as log_type, null as cancelled_on, Planner.STCALENDAR.cost, 0, 0, null, null, Planner.STCALENDAR.cal_emp_id, " + 
                "Planner.STCALENDAR.room_id, null, Member.STMEMBERSETWAIT.created_by, null," +
                "null, Planner.STCALENDAR.cal_group_id, '' booking_status, Member.STMEMBERSETWAIT.popup_answer, " +
                "Member.STMEMBERSETWAIT.popup_id, null, null, null, null, " +
                " Member.STMEMBER.street, Member.STMEMBER.city, Member.STMEMBER.zip, Member.STMEMBER.birthday, Member.STMEMBER.telephone_nbr, Member.STMEMBER.mobile_nbr, Member.STMEMBER.email_address, " +
                " Member.STMEMBER.info_1, Member.STMEMBER.info_2, Member.STMEMBER.info_3, Member.STMEMBER.info_4, Member.STMEMBER.info_5, Member.STMEMBER.info_6, Member.STMEMBER.info_7, Member.STMEMBER.info_8, Member.STMEMBER.info_9, Member.STMEMBER.info_10, " +
                " Member.STMEMBER.info_11, Member.STMEMBER.info_12, Member.STMEMBER.info_13, Member.STMEMBER.info_14, Member.STMEMBER.info_15, Member.STMEMBER.info_16, Member.STMEMBER.info_17, Member.STMEMBER.info_18, Member.STMEMBER.info_19, Member.STMEMBER.info_20, " +
                " Member.STMEMBER.info_21, Member.STMEMBER.info_22, Member.STMEMBER.info_23, Member.STMEMBER.info_24, Member.STMEMBER.info_25, Member.STMEMBER.info_26, Member.STMEMBER.info_27, Member.STMEMBER.info_28, Member.STMEMBER.info_29, Member.STMEMBER.info_30, " +
                " null as sale_id, null as set_price_id, null as set_price_description " +
                " FROM Member.STMEMBERSETWAIT INNER JOIN Planner.STCALENDAR ON Member.STMEMBERSETWAIT.cal_id = Planner.STCALENDAR.cal_id LEFT JOIN Member.STMEMBER ON Member.STMEMBERSETWAIT.member_id = Member.STMEMBER.member_id " +
                aWhereClauseWaitListSql;
			}
			_commandCollection[0].CommandText += " ORDER BY start_date, cal_description, booked_on";
			if ((this.ClearBeforeFill == true)) {
				dataTable.Clear();
			}
            _commandCollection[0].CommandTimeout = 90;
            return Adapter.Fill(dataTable);
        }
        
		public virtual int FillKeysByParms(string aWhereClauseSql, string aWhereClauseWaitListSql, string aOrderBySql, System.Data.DataTable dataTable) {
            Adapter.SelectCommand = this.CommandCollection[0];
            this._commandCollection[0].CommandText =
                " SELECT k.set_sequence_no, k.member_id, k.is_wait FROM ( SELECT Member.STMEMBERSET.set_sequence_no, Member.STMEMBERSET.member_id, 0 AS is_wait, Member.STMEMBERSET.log_type, Member.STMEMBERSET.web_order_id, Member.STMEMBERSET.name, Member.STMEMBERSET.quantity,  Member.STMEMBERSET.cancelled, Member.STMEMBERSET.present, Planner.STCALENDAR.cal_description, Planner.STCALENDAR.start_date, Planner.STCALENDAR.stop_date, Member.STMEMBERSET.booked_on,  Member.STMEMBERSET.cancelled_on, Planner.STCALENDAR.cost, Member.STMEMBERSET.amount_charged, Member.STMEMBERSET.refunded, Member.STMEMBERSET.points, Member.STMEMBERSET.ticket_printed,  Member.STMEMBERSET.booking_status, Member.STMEMBERSET.created_by, Member.STMEMBERSET.confirmation, Member.STMEMBERSET.reminder_sent, Member.STMEMBERSET.popup_answer,  Member.STMEMBER.email_address, Member.STMEMBER.mobile_nbr  FROM Member.STMEMBERSET INNER JOIN Planner.STCALENDAR ON Member.STMEMBERSET.cal_id = Planner.STCALENDAR.cal_id LEFT JOIN Member.STMEMBER ON Member.STMEMBERSET.member_id = Member.STMEMBER.member_id LEFT JOIN Planner.STSETPRICE ON Member.STMEMBERSET.set_price_id = Planner.STSETPRICE.set_price_id " +
                    aWhereClauseSql +
                    " UNION ALL SELECT Member.STMEMBERSETWAIT.set_sequence_no, Member.STMEMBERSETWAIT.member_id, 1 AS is_wait, 9 AS log_type, NULL AS web_order_id, Member.STMEMBERSETWAIT.name, Member.STMEMBERSETWAIT.quantity,  0 AS cancelled, 0 AS present, Planner.STCALENDAR.cal_description, Planner.STCALENDAR.start_date, Planner.STCALENDAR.stop_date, Member.STMEMBERSETWAIT.booked_on,  NULL AS cancelled_on, Planner.STCALENDAR.cost, 0 AS amount_charged, NULL AS refunded, NULL AS points, 0 AS ticket_printed,  '' AS booking_status, Member.STMEMBERSETWAIT.created_by, NULL AS confirmation, NULL AS reminder_sent, Member.STMEMBERSETWAIT.popup_answer,  Member.STMEMBER.email_address, Member.STMEMBER.mobile_nbr  FROM Member.STMEMBERSETWAIT INNER JOIN Planner.STCALENDAR ON Member.STMEMBERSETWAIT.cal_id = Planner.STCALENDAR.cal_id LEFT JOIN Member.STMEMBER ON Member.STMEMBERSETWAIT.member_id = Member.STMEMBER.member_id " +
                    aWhereClauseWaitListSql +
                    ") k " + aOrderBySql;
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            _commandCollection[0].CommandTimeout = 90;
            return Adapter.Fill(dataTable);
        }

        public void AddDateParameters(DateTime aStart, DateTime aStop) {
            if (this.CommandCollection[0].Parameters.Contains("@start")) {
                this.CommandCollection[0].Parameters.RemoveAt("@start");
            }
            if (this.CommandCollection[0].Parameters.Contains("@stop")) {
                this.CommandCollection[0].Parameters.RemoveAt("@stop");
            }
            this.CommandCollection[0].Parameters.Add(new SqlParameter("@start", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "start", System.Data.DataRowVersion.Current, false, aStart.Date, "", "", ""));
            this.CommandCollection[0].Parameters.Add(new SqlParameter("@stop", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "stop", System.Data.DataRowVersion.Current, false, aStop.Date, "", "", ""));
		}
	}
}
