/*
 * Builds and runs SELECT statements that load point-of-sale rows into a DLMember STMEMBERPOS
 * table, optionally merging credit, cash-money or table-item rows into the same 25-column shape
 * with UNION ALL. One lazily created SqlCommand is shared by every Fill method: each one rewrites
 * its CommandText from caller-supplied WHERE text, appends mSortorder, then lets the lazily
 * created adapter fill the target table. The Add…Parameter methods put parameters on that same
 * command, so they must run before the Fill whose WHERE text refers to them, and nothing here
 * removes them afterwards.
 */
using System;
using System.Diagnostics;
using System.Dynamic;
using Microsoft.Data.SqlClient;
using System.Data;
using Dapper;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace Drabezo.TorveNo.DataLayer
{
	public class DLPosSearch : Component
	{
		
		/// <summary>
		/// Appended verbatim after the whole statement, so in a UNION ALL it sorts the combined
		/// rows; it needs its leading space and must name a column of the first SELECT.
		/// </summary>
		public string mSortorder = " ORDER BY created_on";
		
		private SqlDataAdapter __adapter;
		
		private SqlDataAdapter _adapter {
			[MethodImpl(MethodImplOptions.Synchronized)]
			get {
				return __adapter;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				__adapter = value;
			}
		}
		
		private SqlCommand[] _commandCollection;
		
		private bool _clearBeforeFill;
		
		private SqlConnection _connection;
		
		private readonly string mCreditString;
		
		private string mBaseCommandText;
		
		[DebuggerNonUserCode()]
		public DLPosSearch(SqlConnection aConnection, string aCreditString) : 
				base()
		{
			this.ClearBeforeFill = true;
			this._connection = aConnection;
			// Single quotes are doubled because this text is later placed inside quoted SQL
			// literals; a null argument stays null and then concatenates as empty, giving ''.
			this.mCreditString = aCreditString?.Replace("'", "''");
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
		internal SqlConnection Connection {
			get {
				return this._connection;
			}
			// Reading CommandCollection builds the command first if needed, so the new connection
			// always reaches it.
			set {
				this._connection = value;
				int i = 0;
				for (i = 0; i < this.CommandCollection.Length; i++) {
					if ((this.CommandCollection[i] != null)) {
						this.CommandCollection[i].Connection = value;
					}
				}
			}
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
		
		[DebuggerNonUserCode()]
		private void InitAdapter()
		{
			this._adapter = new SqlDataAdapter();
			// Result sets named "Table", the adapter's default name, map to a dataset table named
			// Member.STMEMBERPOS.
			System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
			tableMapping.SourceTable = "Table";
			tableMapping.DataSetTable = "Member.STMEMBERPOS";
            this._adapter.TableMappings.Add(tableMapping);
		}
		
		private void InitCommandCollection()
		{
			this._commandCollection = new SqlCommand[1];
			this._commandCollection[0] = new SqlCommand();
			this._commandCollection[0].Connection = this.Connection;
			// Seconds, so a query may run up to four minutes.
			this._commandCollection[0].CommandTimeout = 240;
			// This column order fixes the shape every UNION ALL branch below repeats column for
			// column: 25 columns, with bill_id last.
			this._commandCollection[0].CommandText = "SELECT pos_sequence_id, member_id, amount, created_on, credit_sequence_no, " +
						"pay_id, pos_point_id, item_id, item_name, quantity, note, created_by, revenue_id," +
						" vat, revenue, dbo.getname(member_id) as full_name, extra_info, owner_id, sub_p" +
						"ay_sequence, invoice_id, amount1, amount2, vat2, coupon_id, bill_id FROM Member" +
						".STMEMBERPOS ";
			this._commandCollection[0].CommandType = System.Data.CommandType.Text;
			// Kept so FillByParms starts from the base text each time instead of appending to the
			// previous fill's statement.
			this.mBaseCommandText = this._commandCollection[0].CommandText;
		}

        public bool IncludeOrderedOn { get; set; }

        /// <summary>
        /// Returns ", " plus the expression, e.g. OrderedOn("null") gives ", null", a 26th column;
        /// every branch of one statement calls it, so column counts stay equal whichever way the
        /// flag is set.
        /// </summary>
        private string OrderedOn(string aExpression)
        {
            if (!IncludeOrderedOn)
            {
                return string.Empty;
            }
            else
            {
                return ", " + aExpression;
            }
        }

        /// <summary>
        /// Reads table items in the member POS shape: ids are negated, credit_sequence_no carries
        /// the marker -3 (credit rows use -1, money rows -2), and full_name comes from the employee
        /// when emp_id is set.
        /// </summary>
        public virtual int FillPOSTABLEByParms(string aWhereClauseSqlPOSTABLEITEM, DLMember.STMEMBERPOSDataTable dataTable)
        {
            // Assigning through CommandCollection first makes sure the command exists before
            // _commandCollection is used directly.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            this._commandCollection[0].CommandText = "SELECT -sequence_no as pos_sequence_id, member_id, amount, created_on, -3 as credit_sequence_no, " +
                        "null as pay_id, 0, item_id, item_name, quantity, popup, " +
						"created_by, revenue_id, vat, 0, " +
                        "CASE WHEN emp_id is not null then dbo.getempname(emp_id) else dbo.getname(member_id) END as full_name, " +
						"extra_info, owner_id, null, null, null, null, null, null, 0" + OrderedOn("created_on as ordered_on") + " FROM pos.STPOSTABLEITEM " + aWhereClauseSqlPOSTABLEITEM;


            this._commandCollection[0].CommandText = this._commandCollection[0].CommandText + this.mSortorder;
            // With ClearBeforeFill false, rows from earlier fills stay in the table.
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            // Returns the number of rows the adapter added or refreshed.
            return ((int)(this.Adapter.Fill(dataTable)));
		}

        /// <summary>
        /// cash_pay_id is raw SQL text placed as the pay_id of every money row; the default "null"
        /// yields SQL NULL.
        /// </summary>
        public virtual int FillByParms(string aWhereClauseSqlPOS, string aWhereClauseSqlCredit, string aWhereClauseSqlMoney, DLMember.STMEMBERPOSDataTable dataTable, string cash_pay_id = "null")
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // The search string must match the base text exactly, spaces included; with
            // IncludeOrderedOn true it becomes "…bill_id, ordered_on FROM Member.STMEMBERPOS "
            // followed by the POS WHERE text.
            this._commandCollection[0].CommandText = this.mBaseCommandText.Replace(" FROM Member.STMEMBERPOS ", OrderedOn("ordered_on") + " FROM Member.STMEMBERPOS ") + aWhereClauseSqlPOS;

            // A null or empty clause leaves out the credit branch entirely; otherwise the clause
            // is appended right after the table name.
            if (!(string.IsNullOrEmpty(aWhereClauseSqlCredit)))
            {
			    // Builds item_name from the credit text and note: with credit text "Credit", note
			    // "tip" gives "Credit (tip)" and an empty note gives "Credit"; SUBSTRING from 0
			    // with length 250 keeps at most 249 characters, and a null pay_id becomes 0.
			    this._commandCollection[0].CommandText = this._commandCollection[0].CommandText + " UNION ALL "+ "SELECT credit_sequence_id, member_id, amount, created_on, -1 as credit_sequence" +
						"_no, isnull(pay_id, 0) as pay_id,  pos_point_id, 0 as item_id, SUBSTRING(CASE no" +
						"te WHEN '' THEN '" + this.mCreditString + "'  ELSE '" + this.mCreditString + "' + ' (' + note + ')' END, 0, 250)" +
						", 1 as quantity, note, created_by, 0 as revenue_id, 0 as vat, 0 as re" +
						"venue, dbo.getname(member_id) as full_name, '' as extra_info, owner_id, null, n" +
						"ull, null, null, null, null, 0" + OrderedOn("null") + " FROM Member.STMEMBERCREDIT " + aWhereClauseSqlCredit;
            }
            if (!(string.IsNullOrEmpty(aWhereClauseSqlMoney)))
            {
                // Money rows have no member, so member_id and full_name are blank and the note
                // goes into the item_name column.
                this._commandCollection[0].CommandText = this._commandCollection[0].CommandText + " UNION ALL "+ "SELECT money_id, null as member_id, amount, created_on, -2 as credit_sequence" +
                        "_no, " + cash_pay_id + " as pay_id, pos_point_id, 0 as item_id,  money_note, 0 as quantity, '' as not" +
                        "e, created_by, 0 as revenue_id, 0 as vat, 0 as revenue, '' as full_name, '' as e" +
                        "xtra_info, owner_id, null, null, null, null, null, null, 0" + OrderedOn("null") + "  FROM Pos.STMONEY " + aWhereClauseSqlMoney;
            }
            // Added once after all branches, so the sort covers POS, credit and money rows
            // together.
            this._commandCollection[0].CommandText = this._commandCollection[0].CommandText + this.mSortorder;
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return ((int)(this.Adapter.Fill(dataTable)));
        }

		
		/// <summary>
		/// Unlike the DataTable overload, this one adds no ordered_on column, keeps credit pay_id
		/// as stored, always gives money rows a null pay_id, and never clears the table regardless
		/// of ClearBeforeFill.
		/// </summary>
		public virtual int FillByParms(string aWhereClauseSqlPOS, string aWhereClauseSqlCredit, string aWhereClauseSqlMoney, DLMember dataset)
		{
			this.Adapter.SelectCommand = this.CommandCollection[0];
			// Plain base text plus the WHERE clause, so this branch has 25 columns to match the
			// branches below.
			this._commandCollection[0].CommandText = this.mBaseCommandText + aWhereClauseSqlPOS;
            if (!(string.IsNullOrEmpty(aWhereClauseSqlCredit)))
            {
                this._commandCollection[0].CommandText = this._commandCollection[0].CommandText + " UNION ALL " + "SELECT credit_sequence_id, member_id, amount, created_on, -1 as credit_sequence" +
                        "_no, pay_id,  pos_point_id, 0 as item_id, SUBSTRING(CASE note WHEN '' THEN '" + this.mCreditString + "'  ELSE '" + this.mCreditString + "' + ' (' + note + ')' END, 0, 250)" +
                        ", 1 as quantity, note, created_by, 0 as revenue_id, 0 as vat, 0 as re" +
                        "venue, dbo.getname(member_id) as full_name, '' as extra_info, owner_id, null, n" +
                        "ull, null, null, null, null, 0 FROM Member.STMEMBERCREDIT " + aWhereClauseSqlCredit;
            }
            if (!(string.IsNullOrEmpty(aWhereClauseSqlMoney)))
            {
                this._commandCollection[0].CommandText = this._commandCollection[0].CommandText + " UNION ALL "+ "SELECT money_id, null as member_id, amount, created_on, -2 as credit_sequence" +
						"_no, null as pay_id, pos_point_id, 0 as item_id,  money_note, 0 as quantity, '' as not" +
						"e, created_by, 0 as revenue_id, 0 as vat, 0 as revenue, '' as full_name, '' as e" +
						"xtra_info, owner_id, null, null, null, null, null, null, 0  FROM Pos.STMONEY " + aWhereClauseSqlMoney;
            }
            this._commandCollection[0].CommandText = this._commandCollection[0].CommandText + this.mSortorder;
            return this.Adapter.Fill(dataset.STMEMBERPOS);
		}
		
		public void AddCreatedOnDateParameters(System.DateTime aCreatedOn1, System.DateTime aCreatedOn2)
		{
			this.CommandCollection[0].Parameters.Add(new SqlParameter("@created_on1", SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on1", System.Data.DataRowVersion.Current, false, aCreatedOn1, "", "", ""));
			this.CommandCollection[0].Parameters.Add(new SqlParameter("@created_on2", SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on2", System.Data.DataRowVersion.Current, false, aCreatedOn2, "", "", ""));
		}

		public void AddCreatedOnFromParameter(System.DateTime aCreatedOn1)
		{
			this.CommandCollection[0].Parameters.Add(new SqlParameter("@created_on1", SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on1", System.Data.DataRowVersion.Current, false, aCreatedOn1, "", "", ""));
		}

		public void AddCreatedOnToParameter(System.DateTime aCreatedOn2)
		{
			this.CommandCollection[0].Parameters.Add(new SqlParameter("@created_on2", SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on2", System.Data.DataRowVersion.Current, false, aCreatedOn2, "", "", ""));
		}

		public void AddTotalParameter(decimal aTotal)
		{
			// Passed as SqlDbType.Money with size 8; the WHERE text refers to it as @total.
			this.CommandCollection[0].Parameters.Add(new SqlParameter("@total", SqlDbType.Money, 8, System.Data.ParameterDirection.Input, 0, 0, "remainder", System.Data.DataRowVersion.Current, false, aTotal, "", "", ""));
		}
	}
}
