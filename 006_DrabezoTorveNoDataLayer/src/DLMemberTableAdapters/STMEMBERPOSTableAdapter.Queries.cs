namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERPOSTableAdapter : global::System.ComponentModel.Component {

        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter;

        private global::Microsoft.Data.SqlClient.SqlConnection _connection;

        private global::Microsoft.Data.SqlClient.SqlTransaction _transaction;

        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;

        private bool _clearBeforeFill;

        public STMEMBERPOSTableAdapter(string aConnectionString) {
            this.ClearBeforeFill = true;
            ((global::System.Data.Common.DbConnection)(Connection)).ConnectionString = aConnectionString;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public STMEMBERPOSTableAdapter() {
            this.ClearBeforeFill = true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection {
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
                        ((global::Microsoft.Data.SqlClient.SqlCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlTransaction Transaction {
            get {
                return this._transaction;
            }
            set {
                this._transaction = value;
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                if (((this.Adapter != null) && (this.Adapter.DeleteCommand != null))) {
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) && (this.Adapter.InsertCommand != null))) {
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) && (this.Adapter.UpdateCommand != null))) {
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "STMEMBERPOS";
            tableMapping.ColumnMappings.Add("member_id", "member_id");
            tableMapping.ColumnMappings.Add("bill_id", "bill_id");
            tableMapping.ColumnMappings.Add("pos_sequence_id", "pos_sequence_id");
            tableMapping.ColumnMappings.Add("cal_id", "cal_id");
            tableMapping.ColumnMappings.Add("created_on", "created_on");
            tableMapping.ColumnMappings.Add("owner_id", "owner_id");
            tableMapping.ColumnMappings.Add("pos_point_id", "pos_point_id");
            tableMapping.ColumnMappings.Add("web_order_id", "web_order_id");
            tableMapping.ColumnMappings.Add("sub_pay_sequence", "sub_pay_sequence");
            tableMapping.ColumnMappings.Add("revenue", "revenue");
            tableMapping.ColumnMappings.Add("amount", "amount");
            tableMapping.ColumnMappings.Add("credit_sequence_no", "credit_sequence_no");
            tableMapping.ColumnMappings.Add("pay_id", "pay_id");
            tableMapping.ColumnMappings.Add("item_id", "item_id");
            tableMapping.ColumnMappings.Add("item_name", "item_name");
            tableMapping.ColumnMappings.Add("quantity", "quantity");
            tableMapping.ColumnMappings.Add("note", "note");
            tableMapping.ColumnMappings.Add("created_by", "created_by");
            tableMapping.ColumnMappings.Add("revenue_id", "revenue_id");
            tableMapping.ColumnMappings.Add("vat", "vat");
            tableMapping.ColumnMappings.Add("extra_info", "extra_info");
            tableMapping.ColumnMappings.Add("batch_id", "batch_id");
            tableMapping.ColumnMappings.Add("invoice_id", "invoice_id");
            tableMapping.ColumnMappings.Add("planned_bank_date", "planned_bank_date");
            tableMapping.ColumnMappings.Add("bank_date", "bank_date");
            tableMapping.ColumnMappings.Add("amount1", "amount1");
            tableMapping.ColumnMappings.Add("amount2", "amount2");
            tableMapping.ColumnMappings.Add("vat2", "vat2");
            tableMapping.ColumnMappings.Add("set_sequence_no", "set_sequence_no");
            tableMapping.ColumnMappings.Add("coupon_id", "coupon_id");
            tableMapping.ColumnMappings.Add("coupon_buy_id", "coupon_buy_id");
            tableMapping.ColumnMappings.Add("terminal_trans_id", "terminal_trans_id");
            tableMapping.ColumnMappings.Add("amount3", "amount3");
            tableMapping.ColumnMappings.Add("vat3", "vat3");
            tableMapping.ColumnMappings.Add("pos_source", "pos_source");
            tableMapping.ColumnMappings.Add("book_date", "book_date");
            tableMapping.ColumnMappings.Add("set_id", "set_id");
            tableMapping.ColumnMappings.Add("action_id", "action_id");
            tableMapping.ColumnMappings.Add("action_name", "action_name");
            tableMapping.ColumnMappings.Add("gl_account", "gl_account");
            tableMapping.ColumnMappings.Add("reduction_perc", "reduction_perc");
            tableMapping.ColumnMappings.Add("table_id", "table_id");
            tableMapping.ColumnMappings.Add("full_name", "full_name");
            this._adapter.TableMappings.Add(tableMapping);
            this._adapter.DeleteCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = "DELETE FROM Member.STMEMBERPOS WHERE (pos_sequence_id = @Original_pos_sequence_id)";
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_pos_sequence_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.InsertCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            this._adapter.InsertCommand.CommandText = "INSERT INTO Member.STMEMBERPOS (member_id, bill_id, cal_id, created_on, owner_id, pos_point_id, web_order_id, sub_pay_sequence, revenue, amount, credit_sequence_no, pay_id, item_id, item_name, quantity, note, created_by, revenue_id, vat, extra_info, batch_id, invoice_id, planned_bank_date, bank_date, amount1, amount2, vat2, set_sequence_no, coupon_id, coupon_buy_id, terminal_trans_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_account, reduction_perc, table_id, full_name) VALUES (@member_id, @bill_id, @cal_id, @created_on, @owner_id, @pos_point_id, @web_order_id, @sub_pay_sequence, @revenue, @amount, @credit_sequence_no, @pay_id, @item_id, @item_name, @quantity, @note, @created_by, @revenue_id, @vat, @extra_info, @batch_id, @invoice_id, @planned_bank_date, @bank_date, @amount1, @amount2, @vat2, @set_sequence_no, @coupon_id, @coupon_buy_id, @terminal_trans_id, @amount3, @vat3, @pos_source, @book_date, @set_id, @action_id, @action_name, @gl_account, @reduction_perc, @table_id, @full_name); SELECT * FROM Member.STMEMBERPOS WHERE (pos_sequence_id = SCOPE_IDENTITY())";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bill_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "bill_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cal_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cal_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_point_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pos_point_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_order_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "web_order_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_pay_sequence", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sub_pay_sequence", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@credit_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "credit_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "item_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_name", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "item_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@quantity", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "quantity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_by", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "created_by", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "vat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@extra_info", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "extra_info", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@batch_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "batch_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@invoice_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "invoice_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@planned_bank_date", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "planned_bank_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bank_date", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "bank_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount1", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount2", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat2", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "vat2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@coupon_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "coupon_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@coupon_buy_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "coupon_buy_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@terminal_trans_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "terminal_trans_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "vat3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_source", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pos_source", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@book_date", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "book_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_id", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@action_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "action_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@action_name", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "action_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@gl_account", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "gl_account", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@reduction_perc", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "reduction_perc", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@table_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "table_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@full_name", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "full_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = "UPDATE Member.STMEMBERPOS SET member_id = @member_id, bill_id = @bill_id, cal_id = @cal_id, created_on = @created_on, owner_id = @owner_id, pos_point_id = @pos_point_id, web_order_id = @web_order_id, sub_pay_sequence = @sub_pay_sequence, revenue = @revenue, amount = @amount, credit_sequence_no = @credit_sequence_no, pay_id = @pay_id, item_id = @item_id, item_name = @item_name, quantity = @quantity, note = @note, created_by = @created_by, revenue_id = @revenue_id, vat = @vat, extra_info = @extra_info, batch_id = @batch_id, invoice_id = @invoice_id, planned_bank_date = @planned_bank_date, bank_date = @bank_date, amount1 = @amount1, amount2 = @amount2, vat2 = @vat2, set_sequence_no = @set_sequence_no, coupon_id = @coupon_id, coupon_buy_id = @coupon_buy_id, terminal_trans_id = @terminal_trans_id, amount3 = @amount3, vat3 = @vat3, pos_source = @pos_source, book_date = @book_date, set_id = @set_id, action_id = @action_id, action_name = @action_name, gl_account = @gl_account, reduction_perc = @reduction_perc, table_id = @table_id, full_name = @full_name WHERE (pos_sequence_id = @Original_pos_sequence_id)";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bill_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "bill_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cal_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cal_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_point_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pos_point_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_order_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "web_order_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_pay_sequence", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sub_pay_sequence", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@credit_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "credit_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "item_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_name", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "item_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@quantity", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "quantity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_by", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "created_by", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "vat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@extra_info", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "extra_info", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@batch_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "batch_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@invoice_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "invoice_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@planned_bank_date", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "planned_bank_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bank_date", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "bank_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount1", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount2", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat2", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "vat2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@coupon_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "coupon_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@coupon_buy_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "coupon_buy_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@terminal_trans_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "terminal_trans_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "vat3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_source", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pos_source", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@book_date", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "book_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_id", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@action_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "action_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@action_name", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "action_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@gl_account", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "gl_account", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@reduction_perc", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "reduction_perc", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@table_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "table_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@full_name", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "full_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_pos_sequence_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private global::Microsoft.Data.SqlClient.SqlCommand NewQueryCommand(string commandText, params object[] nameValues) {
            global::Microsoft.Data.SqlClient.SqlCommand command = new global::Microsoft.Data.SqlClient.SqlCommand(commandText, this.Connection);
            command.CommandType = global::System.Data.CommandType.Text;
            command.Transaction = this._transaction;
            for (int i = 0; (i < nameValues.Length); i = (i + 2)) {
                command.Parameters.AddWithValue(((string)(nameValues[i])), (nameValues[(i + 1)] ?? global::System.DBNull.Value));
            }
            return command;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private object RunQuery(global::Microsoft.Data.SqlClient.SqlCommand command, bool scalar) {
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            try {
                if (scalar) {
                    return command.ExecuteScalar();
                }
                return command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private int RunNonQuery(global::Microsoft.Data.SqlClient.SqlCommand command) {
            return ((int)(this.RunQuery(command, false)));
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private int FillWith(global::System.Data.DataTable dataTable, global::Microsoft.Data.SqlClient.SqlCommand command) {
            this.Adapter.SelectCommand = command;
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public virtual int Update(DLMember.STMEMBERPOSDataTable dataTable) {
            return this.Adapter.Update(dataTable);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public virtual int Update(DLMember dataSet) {
            return this.Adapter.Update(dataSet, "STMEMBERPOS");
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            return this.Adapter.Update(dataRows);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumAmountByPayIdRevenueIdNoCredit(global::System.DateTime d1, global::System.DateTime d2, int pay_id, int revenue_id, int owner_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[18];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(pay_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = (((object)(revenue_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumAmountByVATRevenueId(global::System.DateTime d1, global::System.DateTime d2, decimal vat, int revenue_id, int owner_id, string credit) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[20];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(vat)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = (((object)(revenue_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = (((object)(credit)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DLMember.STMEMBERPOSDataTable GetDataBySubPaySequence(int sub_pay_sequence, bool revenue1, bool revenue2) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[10];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(sub_pay_sequence)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(revenue1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(revenue2)) ?? global::System.DBNull.Value);
            this.Adapter.SelectCommand = command;
            DLMember.STMEMBERPOSDataTable dataTable = new DLMember.STMEMBERPOSDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumAmountByRevenueIdCredit(global::System.DateTime d1, global::System.DateTime d2, int revenue_id, int owner_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[19];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(revenue_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumAmountByPayId(global::System.DateTime d1, global::System.DateTime d2, int pay_id, int owner_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[16];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(pay_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumExVATByPayId(global::System.DateTime d1, global::System.DateTime d2, int owner_id, int pay_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[24];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = (((object)(pay_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int DeleteByCalItemId(int cal_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[2];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(cal_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DLMember.STMEMBERPOSDataTable GetDataByCalId(int cal_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[4];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(cal_id)) ?? global::System.DBNull.Value);
            this.Adapter.SelectCommand = command;
            DLMember.STMEMBERPOSDataTable dataTable = new DLMember.STMEMBERPOSDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DLMember.STMEMBERPOSDataTable GetDataByOrderId(int order_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[8];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(order_id)) ?? global::System.DBNull.Value);
            this.Adapter.SelectCommand = command;
            DLMember.STMEMBERPOSDataTable dataTable = new DLMember.STMEMBERPOSDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DLMember.STMEMBERPOSDataTable GetDataByBillId(int bill_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[11];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(bill_id)) ?? global::System.DBNull.Value);
            this.Adapter.SelectCommand = command;
            DLMember.STMEMBERPOSDataTable dataTable = new DLMember.STMEMBERPOSDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DLMember.STMEMBERPOSDataTable GetDataByMemberId(int member_id, global::System.DateTime @from, global::System.DateTime to) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[7];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(member_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(@from)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(to)) ?? global::System.DBNull.Value);
            this.Adapter.SelectCommand = command;
            DLMember.STMEMBERPOSDataTable dataTable = new DLMember.STMEMBERPOSDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual DLMember.STMEMBERPOSDataTable GetDataBySequenceNo(int sequence_no) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[9];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(sequence_no)) ?? global::System.DBNull.Value);
            this.Adapter.SelectCommand = command;
            DLMember.STMEMBERPOSDataTable dataTable = new DLMember.STMEMBERPOSDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int DeleteBillId(int bill_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[1];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(bill_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int DeletePositem(int pos_sequence_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[3];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(pos_sequence_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object GetVats(global::System.DateTime d1, global::System.DateTime d2, int owner_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[15];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int InsertItem(int member_id, decimal amount, global::System.DateTime created_on, global::System.Nullable<int> credit_sequence_no, global::System.Nullable<int> pay_id, int pos_point_id, int item_id, string item_name, int quantity, string note, string created_by, bool revenue, global::System.Nullable<int> sub_pay_sequence, int revenue_id, decimal? vat, string extra_info, int owner_id, int? batch_id, global::System.Nullable<int> invoice_id, global::System.DateTime? planned_bank_date, global::System.DateTime? bank_date, decimal? amount1, global::System.Nullable<decimal> amount2, global::System.Nullable<decimal> vat2, int? set_sequence_no, global::System.Nullable<int> cal_id, global::System.Nullable<int> web_order_id, global::System.Nullable<int> coupon_id, global::System.Nullable<int> coupon_buy_id, global::System.Nullable<int> transaction_id, int bill_id, global::System.Nullable<decimal> amount3, global::System.Nullable<decimal> vat3, string pos_source, global::System.DateTime? book_date, string set_id, global::System.Nullable<int> action_id, string action_name, string gl_account, global::System.Nullable<decimal> reduction_perc) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[12];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(member_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(amount)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(created_on)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = (((object)(credit_sequence_no)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = (((object)(pay_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = (((object)(pos_point_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = (((object)(item_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[7])).Value = (((object)(item_name)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = (((object)(quantity)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[9])).Value = (((object)(note)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[10])).Value = (((object)(created_by)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[11])).Value = (((object)(revenue)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[12])).Value = (((object)(sub_pay_sequence)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[13])).Value = (((object)(revenue_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[14])).Value = (((object)(vat)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[15])).Value = (((object)(extra_info)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[16])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[17])).Value = (((object)(batch_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[18])).Value = (((object)(invoice_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[19])).Value = (((object)(planned_bank_date)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[20])).Value = (((object)(bank_date)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[21])).Value = (((object)(amount1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[22])).Value = (((object)(amount2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[23])).Value = (((object)(vat2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[24])).Value = (((object)(set_sequence_no)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[25])).Value = (((object)(cal_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[26])).Value = (((object)(web_order_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[27])).Value = (((object)(coupon_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[28])).Value = (((object)(coupon_buy_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[29])).Value = (((object)(transaction_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[30])).Value = (((object)(bill_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[31])).Value = (((object)(amount3)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[32])).Value = (((object)(vat3)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[33])).Value = (((object)(pos_source)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[34])).Value = (((object)(book_date)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[35])).Value = (((object)(set_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[36])).Value = (((object)(action_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[37])).Value = (((object)(action_name)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[38])).Value = (((object)(gl_account)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[39])).Value = (((object)(reduction_perc)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SelectVATs(global::System.DateTime d1, global::System.DateTime d2, int pay_id, int owner_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[17];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(pay_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int SetInvoiced(int pay_id, int invoice_id, int pos_sequence_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[14];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(pay_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(invoice_id)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(pos_sequence_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumAmountNoPayIdNoCredit(global::System.DateTime d1, global::System.DateTime d2, int owner_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[22];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumAmountPaidWithCredit(global::System.DateTime d1, global::System.DateTime d2, int owner_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[23];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumExVatCredit(global::System.DateTime d1, global::System.DateTime d2, int owner_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[25];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(d1)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = (((object)(d2)) ?? global::System.DBNull.Value);
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = (((object)(owner_id)) ?? global::System.DBNull.Value);
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int FillByCalId(DLMember.STMEMBERPOSDataTable dataTable, int cal_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[4];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = (((object)(cal_id)) ?? global::System.DBNull.Value);
            this.Adapter.SelectCommand = command;
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public virtual int FillByLastedTransactionToday(DLMember.STMEMBERPOSDataTable dataTable, int pospointid, int clubid) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STMEMBERPOS WHERE pos_point_id = @pospointid AND owner_id = @clubid AND created_on = (SELECT MAX(created_on) FROM Member.STMEMBERPOS WHERE pos_point_id = @pospointid AND owner_id = @clubid AND created_on >= CONVERT(date, GETDATE()))", "@pospointid", pospointid, "@clubid", clubid));
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public virtual int InsertItem(int member_id, decimal amount, global::System.DateTime? created_on, int? credit_sequence_no, int pay_id, int pos_point_id, int item_id, string item_name, int quantity, string note, string created_by, bool revenue, string p12, int revenue_id, decimal vat, string extra_info, int owner_id, string p17, int? invoice_id, string p19, string p20, decimal amount1, string p22, string p23, string p24, int? cal_id, int? web_order_id, int? coupon_id, int? coupon_buy_id, int? transaction_id, int bill_id) {
            // The short form of the line insert: the columns its callers leave out (passed as null) stay empty.
            return this.InsertItem(member_id, amount, created_on ?? global::System.DateTime.Now, credit_sequence_no, pay_id, pos_point_id, item_id, item_name, quantity, note, created_by, revenue, null, revenue_id, vat, extra_info, owner_id, null, invoice_id, null, null, amount1, null, null, null, cal_id, web_order_id, coupon_id, coupon_buy_id, transaction_id, bill_id, null, null, null, null, null, null, null, null, null);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public virtual int InsertItem(int member_id, decimal amount, global::System.DateTime created_on, int? credit_sequence_no, int pay_id, int pos_point_id, int item_id, string item_name, int quantity, string note, string created_by, bool revenue, string p12, int revenue_id, decimal vat, string extra_info, int owner_id, string p17, string p18, string p19, string p20, decimal amount1, string p22, string p23, int set_sequence_no, int cal_id, int? web_order_id, int? coupon_id, string p28, string p29, int bill_id, string p31, string p32, string p33, string p34, string set_id) {
            // A booking paid at the bar: the full line insert, carrying the booking in set_sequence_no.
            return this.InsertItem(member_id, amount, created_on, credit_sequence_no, pay_id, pos_point_id, item_id, item_name, quantity, note, created_by, revenue, null, revenue_id, vat, extra_info, owner_id, null, null, null, null, amount1, null, null, set_sequence_no, cal_id, web_order_id, coupon_id, null, null, bill_id, null, null, null, null, set_id, null, null, null, null);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public virtual int InsertItem(int member_id, decimal amount, global::System.DateTime created_on, int? credit_sequence_no, int pay_id, int pos_point_id, int item_id, string item_name, int quantity, string note, string created_by, bool revenue, string p12, int revenue_id, decimal vat, string extra_info, int owner_id, string p17, string p18, string p19, string p20, decimal amount1, string p22, string p23, int set_sequence_no, int cal_id, int? web_order_id, string p27, string p28, string p29, int bill_id, string p31, string p32, string p33, string p34, string set_id, string p36) {
            // The refund of a booking: the same line as its payment, without a coupon.
            return this.InsertItem(member_id, amount, created_on, credit_sequence_no, pay_id, pos_point_id, item_id, item_name, quantity, note, created_by, revenue, null, revenue_id, vat, extra_info, owner_id, null, null, null, null, amount1, null, null, set_sequence_no, cal_id, web_order_id, null, null, null, bill_id, null, null, null, null, set_id, null, null, null, null);
        }

    }
}
