using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Data.Common;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;

namespace Drabezo.TorveNo.DataLayer.DLPosTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSD" +
        "esigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class STPOSITEMTableAdapter : global::System.ComponentModel.Component {
        
        private SqlDataAdapter _adapter;
        
        private SqlConnection _connection;

        private SqlTransaction _transaction;
        
        private SqlCommand[] _commandCollection;
        
        private bool _clearBeforeFill;

        public STPOSITEMTableAdapter(string aConnectionString)
        {
            ClearBeforeFill = true;
            Connection.ConnectionString = aConnectionString;
        }

        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public STPOSITEMTableAdapter() {
            this.ClearBeforeFill = true;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal SqlDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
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
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal SqlTransaction Transaction
        {
            get
            {
                return this._transaction;
            }
            set
            {
                this._transaction = value;
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
                {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                if ((this.Adapter != null) && (this.Adapter.DeleteCommand != null))
                {
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                }
                if ((this.Adapter != null) && (this.Adapter.InsertCommand != null))
                {
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                }
                if ((this.Adapter != null) && (this.Adapter.UpdateCommand != null))
                {
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
                }
            }
        }

        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected SqlCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            this._adapter = new SqlDataAdapter();
            DataTableMapping tableMapping = new DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "STPOSITEM";
            tableMapping.ColumnMappings.Add("item_id", "item_id");
            tableMapping.ColumnMappings.Add("cost", "cost");
            tableMapping.ColumnMappings.Add("pos_name", "pos_name");
            tableMapping.ColumnMappings.Add("barcode", "barcode");
            tableMapping.ColumnMappings.Add("stock", "stock");
            tableMapping.ColumnMappings.Add("min_stock", "min_stock");
            tableMapping.ColumnMappings.Add("last_modified_on", "last_modified_on");
            tableMapping.ColumnMappings.Add("revenue_id", "revenue_id");
            tableMapping.ColumnMappings.Add("timer", "timer");
            tableMapping.ColumnMappings.Add("started", "started");
            tableMapping.ColumnMappings.Add("stopped", "stopped");
            tableMapping.ColumnMappings.Add("started_member_id", "started_member_id");
            tableMapping.ColumnMappings.Add("started_gate_nbr", "started_gate_nbr");
            tableMapping.ColumnMappings.Add("revenue", "revenue");
            tableMapping.ColumnMappings.Add("stock_item_id", "stock_item_id");
            tableMapping.ColumnMappings.Add("active", "active");
            tableMapping.ColumnMappings.Add("printer", "printer");
            tableMapping.ColumnMappings.Add("popup", "popup");
            tableMapping.ColumnMappings.Add("popup_default", "popup_default");
            tableMapping.ColumnMappings.Add("group_id", "group_id");
            tableMapping.ColumnMappings.Add("show_price", "show_price");
            tableMapping.ColumnMappings.Add("picture_sizemode", "picture_sizemode");
            tableMapping.ColumnMappings.Add("ask_price", "ask_price");
            tableMapping.ColumnMappings.Add("SHORTCODE", "SHORTCODE");
            tableMapping.ColumnMappings.Add("purchase_cost", "purchase_cost");
            tableMapping.ColumnMappings.Add("stock_mode", "stock_mode");
            tableMapping.ColumnMappings.Add("web_visible", "web_visible");
            tableMapping.ColumnMappings.Add("web_title", "web_title");
            tableMapping.ColumnMappings.Add("web_note", "web_note");
            tableMapping.ColumnMappings.Add("cost1", "cost1");
            tableMapping.ColumnMappings.Add("vat1", "vat1");
            tableMapping.ColumnMappings.Add("cost2", "cost2");
            tableMapping.ColumnMappings.Add("vat2", "vat2");
            tableMapping.ColumnMappings.Add("picture_hash", "picture_hash");
            tableMapping.ColumnMappings.Add("owner_id", "owner_id");
            tableMapping.ColumnMappings.Add("webshop_status", "webshop_status");
            tableMapping.ColumnMappings.Add("qr_code_checkin", "qr_code_checkin");
            tableMapping.ColumnMappings.Add("pos_description", "pos_description");
            tableMapping.ColumnMappings.Add("web_visible_type", "web_visible_type");
            tableMapping.ColumnMappings.Add("qr_code_checkin_access", "qr_code_checkin_access");
            tableMapping.ColumnMappings.Add("is_coupon", "is_coupon");
            tableMapping.ColumnMappings.Add("cost3", "cost3");
            tableMapping.ColumnMappings.Add("vat3", "vat3");
            tableMapping.ColumnMappings.Add("color", "color");
            tableMapping.ColumnMappings.Add("position", "position");
            tableMapping.ColumnMappings.Add("shortcut", "shortcut");
            tableMapping.ColumnMappings.Add("voucher", "voucher");
            tableMapping.ColumnMappings.Add("monday", "monday");
            tableMapping.ColumnMappings.Add("tuesday", "tuesday");
            tableMapping.ColumnMappings.Add("wednesday", "wednesday");
            tableMapping.ColumnMappings.Add("thursday", "thursday");
            tableMapping.ColumnMappings.Add("friday", "friday");
            tableMapping.ColumnMappings.Add("saturday", "saturday");
            tableMapping.ColumnMappings.Add("sunday", "sunday");
            tableMapping.ColumnMappings.Add("monday_max", "monday_max");
            tableMapping.ColumnMappings.Add("tuesday_max", "tuesday_max");
            tableMapping.ColumnMappings.Add("wednesday_max", "wednesday_max");
            tableMapping.ColumnMappings.Add("thursday_max", "thursday_max");
            tableMapping.ColumnMappings.Add("friday_max", "friday_max");
            tableMapping.ColumnMappings.Add("saturday_max", "saturday_max");
            tableMapping.ColumnMappings.Add("sunday_max", "sunday_max");
            tableMapping.ColumnMappings.Add("holiday", "holiday");
            tableMapping.ColumnMappings.Add("holiday_max", "holiday_max");
            tableMapping.ColumnMappings.Add("holiday2", "holiday2");
            tableMapping.ColumnMappings.Add("holiday2_max", "holiday2_max");
            tableMapping.ColumnMappings.Add("holiday3", "holiday3");
            tableMapping.ColumnMappings.Add("holiday3_max", "holiday3_max");
            tableMapping.ColumnMappings.Add("holiday4", "holiday4");
            tableMapping.ColumnMappings.Add("holiday4_max", "holiday4_max");
            tableMapping.ColumnMappings.Add("holiday5", "holiday5");
            tableMapping.ColumnMappings.Add("holiday5_max", "holiday5_max");
            tableMapping.ColumnMappings.Add("holiday6", "holiday6");
            tableMapping.ColumnMappings.Add("holiday6_max", "holiday6_max");
            tableMapping.ColumnMappings.Add("holiday7", "holiday7");
            tableMapping.ColumnMappings.Add("holiday7_max", "holiday7_max");
            tableMapping.ColumnMappings.Add("holiday8", "holiday8");
            tableMapping.ColumnMappings.Add("holiday8_max", "holiday8_max");
            tableMapping.ColumnMappings.Add("holiday9", "holiday9");
            tableMapping.ColumnMappings.Add("holiday9_max", "holiday9_max");
            tableMapping.ColumnMappings.Add("holiday10", "holiday10");
            tableMapping.ColumnMappings.Add("holiday10_max", "holiday10_max");
            this._adapter.TableMappings.Add(tableMapping);
            this._adapter.DeleteCommand = new SqlCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = "DELETE FROM [Pos].[STPOSITEM] WHERE (([item_id] = @Original_item_id))";
            this._adapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
            this._adapter.DeleteCommand.Parameters.Add(new SqlParameter("@Original_item_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "item_id", System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.InsertCommand = new SqlCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            this._adapter.InsertCommand.CommandText = @"INSERT INTO [Pos].[STPOSITEM] ([cost], [pos_name], [barcode], [stock], [min_stock], [last_modified_on], [revenue_id], [timer], [started], [stopped], [started_member_id], [started_gate_nbr], [revenue], [stock_item_id], [active], [printer], [popup], [popup_default], [group_id], [show_price], [picture_sizemode], [ask_price], [SHORTCODE], [purchase_cost], [stock_mode], [web_visible], [web_title], [web_note], [cost1], [vat1], [cost2], [vat2], [picture_hash], [owner_id], [webshop_status], [qr_code_checkin], [pos_description], [web_visible_type], [qr_code_checkin_access], [is_coupon], [cost3], [vat3], [color], [position], [shortcut], [voucher], [monday], [tuesday], [wednesday], [thursday], [friday], [saturday], [sunday], [monday_max], [tuesday_max], [wednesday_max], [thursday_max], [friday_max], [saturday_max], [sunday_max], [holiday], [holiday_max], [holiday2], [holiday2_max], [holiday3], [holiday3_max], [holiday4], [holiday4_max], [holiday5], [holiday5_max], [holiday6], [holiday6_max], [holiday7], [holiday7_max], [holiday8], [holiday8_max], [holiday9], [holiday9_max], [holiday10], [holiday10_max]) VALUES (@cost, @pos_name, @barcode, @stock, @min_stock, @last_modified_on, @revenue_id, @timer, @started, @stopped, @started_member_id, @started_gate_nbr, @revenue, @stock_item_id, @active, @printer, @popup, @popup_default, @group_id, @show_price, @picture_sizemode, @ask_price, @SHORTCODE, @purchase_cost, @stock_mode, @web_visible, @web_title, @web_note, @cost1, @vat1, @cost2, @vat2, @picture_hash, @owner_id, @webshop_status, @qr_code_checkin, @pos_description, @web_visible_type, @qr_code_checkin_access, @is_coupon, @cost3, @vat3, @color, @position, @shortcut, @voucher, @monday, @tuesday, @wednesday, @thursday, @friday, @saturday, @sunday, @monday_max, @tuesday_max, @wednesday_max, @thursday_max, @friday_max, @saturday_max, @sunday_max, @holiday, @holiday_max, @holiday2, @holiday2_max, @holiday3, @holiday3_max, @holiday4, @holiday4_max, @holiday5, @holiday5_max, @holiday6, @holiday6_max, @holiday7, @holiday7_max, @holiday8, @holiday8_max, @holiday9, @holiday9_max, @holiday10, @holiday10_max)";
            this._adapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@cost", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "cost", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@pos_name", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "pos_name", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@barcode", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "barcode", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@stock", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "stock", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@min_stock", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "min_stock", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@last_modified_on", System.Data.SqlDbType.DateTime, 0, System.Data.ParameterDirection.Input, 0, 0, "last_modified_on", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@revenue_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "revenue_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@timer", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "timer", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@started", System.Data.SqlDbType.DateTime, 0, System.Data.ParameterDirection.Input, 0, 0, "started", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@stopped", System.Data.SqlDbType.DateTime, 0, System.Data.ParameterDirection.Input, 0, 0, "stopped", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@started_member_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "started_member_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@started_gate_nbr", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "started_gate_nbr", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@revenue", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "revenue", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@stock_item_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "stock_item_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@active", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "active", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@printer", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "printer", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@popup", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "popup", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@popup_default", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "popup_default", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@group_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "group_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@show_price", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "show_price", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@picture_sizemode", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "picture_sizemode", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@ask_price", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "ask_price", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@SHORTCODE", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "SHORTCODE", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@purchase_cost", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "purchase_cost", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@stock_mode", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "stock_mode", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@web_visible", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "web_visible", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@web_title", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "web_title", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@web_note", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "web_note", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@cost1", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "cost1", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@vat1", System.Data.SqlDbType.Decimal, 0, System.Data.ParameterDirection.Input, 5, 2, "vat1", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@cost2", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "cost2", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@vat2", System.Data.SqlDbType.Decimal, 0, System.Data.ParameterDirection.Input, 5, 2, "vat2", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@picture_hash", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "picture_hash", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@owner_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "owner_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@webshop_status", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "webshop_status", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@qr_code_checkin", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "qr_code_checkin", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@pos_description", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "pos_description", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@web_visible_type", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "web_visible_type", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@qr_code_checkin_access", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "qr_code_checkin_access", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@is_coupon", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "is_coupon", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@cost3", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "cost3", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@vat3", System.Data.SqlDbType.Decimal, 0, System.Data.ParameterDirection.Input, 5, 2, "vat3", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@color", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "color", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@position", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "position", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@shortcut", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "shortcut", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@voucher", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "voucher", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@monday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "monday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@tuesday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "tuesday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@wednesday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "wednesday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@thursday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "thursday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@friday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "friday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@saturday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "saturday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@sunday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "sunday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@monday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "monday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@tuesday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "tuesday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@wednesday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "wednesday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@thursday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "thursday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@friday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "friday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@saturday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "saturday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@sunday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "sunday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday2", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday2", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday2_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday2_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday3", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday3", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday3_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday3_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday4", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday4", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday4_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday4_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday5", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday5", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday5_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday5_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday6", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday6", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday6_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday6_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday7", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday7", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday7_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday7_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday8", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday8", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday8_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday8_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday9", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday9", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday9_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday9_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday10", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday10", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@holiday10_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday10_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand = new SqlCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = @"UPDATE [Pos].[STPOSITEM] SET [cost] = @cost, [pos_name] = @pos_name, [barcode] = @barcode, [stock] = @stock, [min_stock] = @min_stock, [last_modified_on] = @last_modified_on, [revenue_id] = @revenue_id, [timer] = @timer, [started] = @started, [stopped] = @stopped, [started_member_id] = @started_member_id, [started_gate_nbr] = @started_gate_nbr, [revenue] = @revenue, [stock_item_id] = @stock_item_id, [active] = @active, [printer] = @printer, [popup] = @popup, [popup_default] = @popup_default, [group_id] = @group_id, [show_price] = @show_price, [picture_sizemode] = @picture_sizemode, [ask_price] = @ask_price, [SHORTCODE] = @SHORTCODE, [purchase_cost] = @purchase_cost, [stock_mode] = @stock_mode, [web_visible] = @web_visible, [web_title] = @web_title, [web_note] = @web_note, [cost1] = @cost1, [vat1] = @vat1, [cost2] = @cost2, [vat2] = @vat2, [picture_hash] = @picture_hash, [owner_id] = @owner_id, [webshop_status] = @webshop_status, [qr_code_checkin] = @qr_code_checkin, [pos_description] = @pos_description, [web_visible_type] = @web_visible_type, [qr_code_checkin_access] = @qr_code_checkin_access, [is_coupon] = @is_coupon, [cost3] = @cost3, [vat3] = @vat3, [color] = @color, [position] = @position, [shortcut] = @shortcut, [voucher] = @voucher, [monday] = @monday, [tuesday] = @tuesday, [wednesday] = @wednesday, [thursday] = @thursday, [friday] = @friday, [saturday] = @saturday, [sunday] = @sunday, [monday_max] = @monday_max, [tuesday_max] = @tuesday_max, [wednesday_max] = @wednesday_max, [thursday_max] = @thursday_max, [friday_max] = @friday_max, [saturday_max] = @saturday_max, [sunday_max] = @sunday_max, [holiday] = @holiday, [holiday_max] = @holiday_max, [holiday2] = @holiday2, [holiday2_max] = @holiday2_max, [holiday3] = @holiday3, [holiday3_max] = @holiday3_max, [holiday4] = @holiday4, [holiday4_max] = @holiday4_max, [holiday5] = @holiday5, [holiday5_max] = @holiday5_max, [holiday6] = @holiday6, [holiday6_max] = @holiday6_max, [holiday7] = @holiday7, [holiday7_max] = @holiday7_max, [holiday8] = @holiday8, [holiday8_max] = @holiday8_max, [holiday9] = @holiday9, [holiday9_max] = @holiday9_max, [holiday10] = @holiday10, [holiday10_max] = @holiday10_max WHERE (([item_id] = @Original_item_id))";
            this._adapter.UpdateCommand.CommandType = System.Data.CommandType.Text;
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@cost", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "cost", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@pos_name", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "pos_name", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@barcode", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "barcode", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@stock", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "stock", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@min_stock", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "min_stock", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@last_modified_on", System.Data.SqlDbType.DateTime, 0, System.Data.ParameterDirection.Input, 0, 0, "last_modified_on", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@revenue_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "revenue_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@timer", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "timer", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@started", System.Data.SqlDbType.DateTime, 0, System.Data.ParameterDirection.Input, 0, 0, "started", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@stopped", System.Data.SqlDbType.DateTime, 0, System.Data.ParameterDirection.Input, 0, 0, "stopped", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@started_member_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "started_member_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@started_gate_nbr", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "started_gate_nbr", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@revenue", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "revenue", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@stock_item_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "stock_item_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@active", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "active", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@printer", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "printer", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@popup", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "popup", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@popup_default", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "popup_default", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@group_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "group_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@show_price", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "show_price", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@picture_sizemode", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "picture_sizemode", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@ask_price", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "ask_price", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@SHORTCODE", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "SHORTCODE", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@purchase_cost", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "purchase_cost", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@stock_mode", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "stock_mode", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@web_visible", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "web_visible", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@web_title", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "web_title", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@web_note", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "web_note", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@cost1", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "cost1", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@vat1", System.Data.SqlDbType.Decimal, 0, System.Data.ParameterDirection.Input, 5, 2, "vat1", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@cost2", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "cost2", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@vat2", System.Data.SqlDbType.Decimal, 0, System.Data.ParameterDirection.Input, 5, 2, "vat2", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@picture_hash", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "picture_hash", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@owner_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "owner_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@webshop_status", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "webshop_status", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@qr_code_checkin", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "qr_code_checkin", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@pos_description", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "pos_description", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@web_visible_type", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "web_visible_type", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@qr_code_checkin_access", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "qr_code_checkin_access", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@is_coupon", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "is_coupon", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@cost3", System.Data.SqlDbType.Money, 0, System.Data.ParameterDirection.Input, 0, 0, "cost3", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@vat3", System.Data.SqlDbType.Decimal, 0, System.Data.ParameterDirection.Input, 5, 2, "vat3", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@color", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "color", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@position", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "position", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@shortcut", System.Data.SqlDbType.NVarChar, 0, System.Data.ParameterDirection.Input, 0, 0, "shortcut", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@voucher", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "voucher", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@monday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "monday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@tuesday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "tuesday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@wednesday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "wednesday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@thursday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "thursday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@friday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "friday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@saturday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "saturday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@sunday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "sunday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@monday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "monday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@tuesday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "tuesday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@wednesday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "wednesday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@thursday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "thursday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@friday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "friday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@saturday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "saturday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@sunday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "sunday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday2", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday2", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday2_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday2_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday3", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday3", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday3_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday3_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday4", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday4", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday4_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday4_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday5", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday5", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday5_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday5_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday6", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday6", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday6_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday6_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday7", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday7", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday7_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday7_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday8", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday8", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday8_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday8_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday9", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday9", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday9_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday9_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday10", System.Data.SqlDbType.Bit, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday10", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@holiday10_max", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "holiday10_max", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@Original_item_id", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, 0, 0, "item_id", System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }

        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            this._connection = new SqlConnection();
            this._connection.ConnectionString = "Data Source=db-server.example\\;Initial Catalog=Demo;Persist Sec" +
                "urity Info=True;User ID=appuser;Password=";
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new SqlCommand[7];
            this._commandCollection[0] = new SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "SELECT        item_id, cost, pos_name, barcode, stock, min_stock, last_modified_on, revenue_id, timer, started, stopped, started_member_id, started_gate_nbr, revenue, stock_item_id, active, printer, popup, popup_default, group_id, \r\n" +
                "                         show_price, picture_sizemode, ask_price, SHORTCODE, purchase_cost, stock_mode, web_visible, web_title, web_note, cost1, vat1, cost2, vat2, picture_hash, owner_id, webshop_status, qr_code_checkin, pos_description, \r\n" +
                "                         web_visible_type, qr_code_checkin_access, is_coupon, [cost3], [vat3], [color], [position], [shortcut], [voucher], [monday], [tuesday], [wednesday], [thursday], [friday], [saturday], [sunday], [monday_max], [tuesday_max], [wednesday_max], [thursday_max], [friday_max], [saturday_max], [sunday_max], [holiday], [holiday_max], [holiday2], [holiday2_max], [holiday3], [holiday3_max], [holiday4], [holiday4_max], [holiday5], [holiday5_max], [holiday6], [holiday6_max], [holiday7], [holiday7_max], [holiday8], [holiday8_max], [holiday9], [holiday9_max], [holiday10], [holiday10_max]\r\n" +
                "FROM            Pos.STPOSITEM\r\n" +
                "ORDER BY pos_name";
            this._commandCollection[0].CommandType = System.Data.CommandType.Text;
            this._commandCollection[1] = new SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            this._commandCollection[1].CommandText = @"SELECT SHORTCODE, active, ask_price, barcode, cost, cost1, cost2, group_id, is_coupon, item_id, last_modified_on, min_stock, owner_id, picture_hash, picture_sizemode, popup, popup_default, pos_description, pos_name, printer, purchase_cost, qr_code_checkin, qr_code_checkin_access, revenue, revenue_id, show_price, started, started_gate_nbr, started_member_id, stock, stock_item_id, stock_mode, stopped, timer, vat1, vat2, web_note, web_title, web_visible, web_visible_type, webshop_status, [cost3], [vat3], [color], [position], [shortcut], [voucher], [monday], [tuesday], [wednesday], [thursday], [friday], [saturday], [sunday], [monday_max], [tuesday_max], [wednesday_max], [thursday_max], [friday_max], [saturday_max], [sunday_max], [holiday], [holiday_max], [holiday2], [holiday2_max], [holiday3], [holiday3_max], [holiday4], [holiday4_max], [holiday5], [holiday5_max], [holiday6], [holiday6_max], [holiday7], [holiday7_max], [holiday8], [holiday8_max], [holiday9], [holiday9_max], [holiday10], [holiday10_max] FROM Pos.STPOSITEM WHERE (barcode = @barcode)";
            this._commandCollection[1].CommandType = System.Data.CommandType.Text;
            this._commandCollection[1].Parameters.Add(new SqlParameter("@barcode", System.Data.SqlDbType.NVarChar, 50, System.Data.ParameterDirection.Input, 0, 0, "barcode", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2] = new SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            this._commandCollection[2].CommandText = @"SELECT SHORTCODE, active, ask_price, barcode, cost, cost1, cost2, group_id, is_coupon, item_id, last_modified_on, min_stock, owner_id, picture_hash, picture_sizemode, popup, popup_default, pos_description, pos_name, printer, purchase_cost, qr_code_checkin, qr_code_checkin_access, revenue, revenue_id, show_price, started, started_gate_nbr, started_member_id, stock, stock_item_id, stock_mode, stopped, timer, vat1, vat2, web_note, web_title, web_visible, web_visible_type, webshop_status, [cost3], [vat3], [color], [position], [shortcut], [voucher], [monday], [tuesday], [wednesday], [thursday], [friday], [saturday], [sunday], [monday_max], [tuesday_max], [wednesday_max], [thursday_max], [friday_max], [saturday_max], [sunday_max], [holiday], [holiday_max], [holiday2], [holiday2_max], [holiday3], [holiday3_max], [holiday4], [holiday4_max], [holiday5], [holiday5_max], [holiday6], [holiday6_max], [holiday7], [holiday7_max], [holiday8], [holiday8_max], [holiday9], [holiday9_max], [holiday10], [holiday10_max] FROM Pos.STPOSITEM WHERE (item_id = @item_id)";
            this._commandCollection[2].CommandType = System.Data.CommandType.Text;
            this._commandCollection[2].Parameters.Add(new SqlParameter("@item_id", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Input, 0, 0, "item_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[3] = new SqlCommand();
            this._commandCollection[3].Connection = this.Connection;
            this._commandCollection[3].CommandText = @"SELECT SHORTCODE, active, ask_price, barcode, cost, cost1, cost2, group_id, is_coupon, item_id, last_modified_on, min_stock, owner_id, picture_hash, picture_sizemode, popup, popup_default, pos_description, pos_name, printer, purchase_cost, qr_code_checkin, qr_code_checkin_access, revenue, revenue_id, show_price, started, started_gate_nbr, started_member_id, stock, stock_item_id, stock_mode, stopped, timer, vat1, vat2, web_note, web_title, web_visible, web_visible_type, webshop_status, [cost3], [vat3], [color], [position], [shortcut], [voucher], [monday], [tuesday], [wednesday], [thursday], [friday], [saturday], [sunday], [monday_max], [tuesday_max], [wednesday_max], [thursday_max], [friday_max], [saturday_max], [sunday_max], [holiday], [holiday_max], [holiday2], [holiday2_max], [holiday3], [holiday3_max], [holiday4], [holiday4_max], [holiday5], [holiday5_max], [holiday6], [holiday6_max], [holiday7], [holiday7_max], [holiday8], [holiday8_max], [holiday9], [holiday9_max], [holiday10], [holiday10_max] FROM Pos.STPOSITEM WHERE (stock_mode = 1) 
and (owner_id  =0 or owner_id = @owner_id)
ORDER BY pos_name";
            this._commandCollection[3].CommandType = System.Data.CommandType.Text;
            this._commandCollection[3].Parameters.Add(new SqlParameter("@owner_id", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Input, 0, 0, "owner_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4] = new SqlCommand();
            this._commandCollection[4].Connection = this.Connection;
            this._commandCollection[4].CommandText = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();

                      UPDATE    [Pos].STPOSITEM
                      SET          started = @clubnow, stopped = null, started_member_id = @timer_member_id
                      WHERE     (item_id = @item_id)";
            this._commandCollection[4].CommandType = System.Data.CommandType.Text;
            this._commandCollection[4].Parameters.Add(new SqlParameter("@timer_member_id", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Input, 0, 0, "started_member_id", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4].Parameters.Add(new SqlParameter("@item_id", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Input, 0, 0, "item_id", System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[5] = new SqlCommand();
            this._commandCollection[5].Connection = this.Connection;
            this._commandCollection[5].CommandText = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();

                      UPDATE    [Pos].STPOSITEM
                      SET          stopped = @clubnow
                      WHERE     (item_id = @item_id)";
            this._commandCollection[5].CommandType = System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new SqlParameter("@item_id", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Input, 0, 0, "item_id", System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[6] = new SqlCommand();
            this._commandCollection[6].Connection = this.Connection;
            this._commandCollection[6].CommandText = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();

                      UPDATE    [Pos].STPOSITEM
                      SET           stock = (stock  - @nbr_to_remove_from_stock), last_modified_on = @clubnow
                      WHERE     (item_id = @item_id)";
            this._commandCollection[6].CommandType = System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new SqlParameter("@nbr_to_remove_from_stock", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Input, 0, 0, "stock", System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6].Parameters.Add(new SqlParameter("@item_id", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Input, 0, 0, "item_id", System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(DLPos.STPOSITEMDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual DLPos.STPOSITEMDataTable GetData() {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            DLPos.STPOSITEMDataTable dataTable = new DLPos.STPOSITEMDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillByBarcode(DLPos.STPOSITEMDataTable dataTable, string barcode) {
            this.Adapter.SelectCommand = this.CommandCollection[1];
            if ((barcode == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((object)(barcode));
            }
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLPos.STPOSITEMDataTable GetDataByBarcode(string barcode) {
            this.Adapter.SelectCommand = this.CommandCollection[1];
            if ((barcode == null)) {
                this.Adapter.SelectCommand.Parameters[0].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.SelectCommand.Parameters[0].Value = ((object)(barcode));
            }
            DLPos.STPOSITEMDataTable dataTable = new DLPos.STPOSITEMDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillById(DLPos.STPOSITEMDataTable dataTable, int item_id) {
            this.Adapter.SelectCommand = this.CommandCollection[2];
            this.Adapter.SelectCommand.Parameters[0].Value = ((object)(item_id));
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLPos.STPOSITEMDataTable GetDataById(int item_id) {
            this.Adapter.SelectCommand = this.CommandCollection[2];
            this.Adapter.SelectCommand.Parameters[0].Value = ((object)(item_id));
            DLPos.STPOSITEMDataTable dataTable = new DLPos.STPOSITEMDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillStockList(DLPos.STPOSITEMDataTable dataTable, int owner_id) {
            this.Adapter.SelectCommand = this.CommandCollection[3];
            this.Adapter.SelectCommand.Parameters[0].Value = ((object)(owner_id));
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLPos.STPOSITEMDataTable GetDataByStockList(int owner_id) {
            this.Adapter.SelectCommand = this.CommandCollection[3];
            this.Adapter.SelectCommand.Parameters[0].Value = ((object)(owner_id));
            DLPos.STPOSITEMDataTable dataTable = new DLPos.STPOSITEMDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DLPos.STPOSITEMDataTable dataTable) {
            return this.Adapter.Update(dataTable);
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DLPos dataSet) {
            return this.Adapter.Update(dataSet, "STPOSITEM");
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            return this.Adapter.Update(new System.Data.DataRow[] {
                        dataRow});
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            return this.Adapter.Update(dataRows);
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_item_id) {
            this.Adapter.DeleteCommand.Parameters[0].Value = ((object)(Original_item_id));
            DbConnection cn = this.Adapter.DeleteCommand.Connection;
            ConnectionState previousConnectionState = cn.State;
            if (((cn.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                cn.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    cn.Close();
                }
            }
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(decimal? cost, string pos_name, string barcode, int? stock, int? min_stock, System.DateTime last_modified_on, int revenue_id, bool timer, System.DateTime? started, System.DateTime? stopped, int? started_member_id, int? started_gate_nbr, bool revenue, int stock_item_id, bool active, string printer, bool popup, string popup_default, int? group_id, bool show_price, int picture_sizemode, bool ask_price, string SHORTCODE, decimal? purchase_cost, int? stock_mode, bool web_visible, string web_title, string web_note, decimal? cost1, decimal? vat1, decimal? cost2, decimal? vat2, string picture_hash, int owner_id, int? webshop_status, int? qr_code_checkin, string pos_description, int? web_visible_type, string qr_code_checkin_access, bool is_coupon, decimal? cost3, decimal? vat3, int? color, int? position, string shortcut, bool voucher, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday, int? monday_max, int? tuesday_max, int? wednesday_max, int? thursday_max, int? friday_max, int? saturday_max, int? sunday_max, bool holiday, int? holiday_max, bool holiday2, int? holiday2_max, bool holiday3, int? holiday3_max, bool holiday4, int? holiday4_max, bool holiday5, int? holiday5_max, bool holiday6, int? holiday6_max, bool holiday7, int? holiday7_max, bool holiday8, int? holiday8_max, bool holiday9, int? holiday9_max, bool holiday10, int? holiday10_max) {
            if ((cost.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[0].Value = ((decimal)(cost.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[0].Value = ((object)(System.DBNull.Value));
            }
            if ((pos_name == null)) {
                this.Adapter.InsertCommand.Parameters[1].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[1].Value = ((object)(pos_name));
            }
            if ((barcode == null)) {
                this.Adapter.InsertCommand.Parameters[2].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[2].Value = ((object)(barcode));
            }
            if ((stock.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[3].Value = ((int)(stock.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[3].Value = ((object)(System.DBNull.Value));
            }
            if ((min_stock.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[4].Value = ((int)(min_stock.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[4].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[5].Value = ((System.DateTime)(last_modified_on));
            this.Adapter.InsertCommand.Parameters[6].Value = ((int)(revenue_id));
            this.Adapter.InsertCommand.Parameters[7].Value = ((bool)(timer));
            if ((started.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[8].Value = ((System.DateTime)(started.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[8].Value = ((object)(System.DBNull.Value));
            }
            if ((stopped.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[9].Value = ((System.DateTime)(stopped.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[9].Value = ((object)(System.DBNull.Value));
            }
            if ((started_member_id.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[10].Value = ((int)(started_member_id.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[10].Value = ((object)(System.DBNull.Value));
            }
            if ((started_gate_nbr.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[11].Value = ((int)(started_gate_nbr.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[11].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[12].Value = ((bool)(revenue));
            this.Adapter.InsertCommand.Parameters[13].Value = ((int)(stock_item_id));
            this.Adapter.InsertCommand.Parameters[14].Value = ((bool)(active));
            if ((printer == null)) {
                this.Adapter.InsertCommand.Parameters[15].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[15].Value = ((object)(printer));
            }
            this.Adapter.InsertCommand.Parameters[16].Value = ((bool)(popup));
            if ((popup_default == null)) {
                this.Adapter.InsertCommand.Parameters[17].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[17].Value = ((object)(popup_default));
            }
            if ((group_id.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[18].Value = ((int)(group_id.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[18].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[19].Value = ((bool)(show_price));
            this.Adapter.InsertCommand.Parameters[20].Value = ((int)(picture_sizemode));
            this.Adapter.InsertCommand.Parameters[21].Value = ((bool)(ask_price));
            if ((SHORTCODE == null)) {
                this.Adapter.InsertCommand.Parameters[22].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[22].Value = ((object)(SHORTCODE));
            }
            if ((purchase_cost.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[23].Value = ((decimal)(purchase_cost.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[23].Value = ((object)(System.DBNull.Value));
            }
            if ((stock_mode.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[24].Value = ((int)(stock_mode.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[24].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[25].Value = ((bool)(web_visible));
            if ((web_title == null)) {
                this.Adapter.InsertCommand.Parameters[26].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[26].Value = ((object)(web_title));
            }
            if ((web_note == null)) {
                this.Adapter.InsertCommand.Parameters[27].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[27].Value = ((object)(web_note));
            }
            if ((cost1.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[28].Value = ((decimal)(cost1.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[28].Value = ((object)(System.DBNull.Value));
            }
            if ((vat1.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[29].Value = ((decimal)(vat1.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[29].Value = ((object)(System.DBNull.Value));
            }
            if ((cost2.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[30].Value = ((decimal)(cost2.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[30].Value = ((object)(System.DBNull.Value));
            }
            if ((vat2.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[31].Value = ((decimal)(vat2.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[31].Value = ((object)(System.DBNull.Value));
            }
            if ((picture_hash == null)) {
                this.Adapter.InsertCommand.Parameters[32].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[32].Value = ((object)(picture_hash));
            }
            this.Adapter.InsertCommand.Parameters[33].Value = ((int)(owner_id));
            if ((webshop_status.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[34].Value = ((int)(webshop_status.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[34].Value = ((object)(System.DBNull.Value));
            }
            if ((qr_code_checkin.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[35].Value = ((int)(qr_code_checkin.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[35].Value = ((object)(System.DBNull.Value));
            }
            if ((pos_description == null)) {
                this.Adapter.InsertCommand.Parameters[36].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[36].Value = ((object)(pos_description));
            }
            if ((web_visible_type.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[37].Value = ((int)(web_visible_type.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[37].Value = ((object)(System.DBNull.Value));
            }
            if ((qr_code_checkin_access == null)) {
                this.Adapter.InsertCommand.Parameters[38].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[38].Value = ((object)(qr_code_checkin_access));
            }
            this.Adapter.InsertCommand.Parameters[39].Value = ((bool)(is_coupon));
            if ((cost3.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[40].Value = ((decimal)(cost3.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[40].Value = ((object)(System.DBNull.Value));
            }
            if ((vat3.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[41].Value = ((decimal)(vat3.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[41].Value = ((object)(System.DBNull.Value));
            }
            if ((color.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[42].Value = ((int)(color.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[42].Value = ((object)(System.DBNull.Value));
            }
            if ((position.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[43].Value = ((int)(position.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[43].Value = ((object)(System.DBNull.Value));
            }
            if ((shortcut == null)) {
                throw new global::System.ArgumentNullException("shortcut");
            }
            else {
                this.Adapter.InsertCommand.Parameters[44].Value = ((string)(shortcut));
            }
            this.Adapter.InsertCommand.Parameters[45].Value = ((bool)(voucher));
            this.Adapter.InsertCommand.Parameters[46].Value = ((bool)(monday));
            this.Adapter.InsertCommand.Parameters[47].Value = ((bool)(tuesday));
            this.Adapter.InsertCommand.Parameters[48].Value = ((bool)(wednesday));
            this.Adapter.InsertCommand.Parameters[49].Value = ((bool)(thursday));
            this.Adapter.InsertCommand.Parameters[50].Value = ((bool)(friday));
            this.Adapter.InsertCommand.Parameters[51].Value = ((bool)(saturday));
            this.Adapter.InsertCommand.Parameters[52].Value = ((bool)(sunday));
            if ((monday_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[53].Value = ((int)(monday_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[53].Value = ((object)(System.DBNull.Value));
            }
            if ((tuesday_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[54].Value = ((int)(tuesday_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[54].Value = ((object)(System.DBNull.Value));
            }
            if ((wednesday_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[55].Value = ((int)(wednesday_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[55].Value = ((object)(System.DBNull.Value));
            }
            if ((thursday_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[56].Value = ((int)(thursday_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[56].Value = ((object)(System.DBNull.Value));
            }
            if ((friday_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[57].Value = ((int)(friday_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[57].Value = ((object)(System.DBNull.Value));
            }
            if ((saturday_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[58].Value = ((int)(saturday_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[58].Value = ((object)(System.DBNull.Value));
            }
            if ((sunday_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[59].Value = ((int)(sunday_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[59].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[60].Value = ((bool)(holiday));
            if ((holiday_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[61].Value = ((int)(holiday_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[61].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[62].Value = ((bool)(holiday2));
            if ((holiday2_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[63].Value = ((int)(holiday2_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[63].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[64].Value = ((bool)(holiday3));
            if ((holiday3_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[65].Value = ((int)(holiday3_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[65].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[66].Value = ((bool)(holiday4));
            if ((holiday4_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[67].Value = ((int)(holiday4_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[67].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[68].Value = ((bool)(holiday5));
            if ((holiday5_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[69].Value = ((int)(holiday5_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[69].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[70].Value = ((bool)(holiday6));
            if ((holiday6_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[71].Value = ((int)(holiday6_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[71].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[72].Value = ((bool)(holiday7));
            if ((holiday7_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[73].Value = ((int)(holiday7_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[73].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[74].Value = ((bool)(holiday8));
            if ((holiday8_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[75].Value = ((int)(holiday8_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[75].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[76].Value = ((bool)(holiday9));
            if ((holiday9_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[77].Value = ((int)(holiday9_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[77].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.InsertCommand.Parameters[78].Value = ((bool)(holiday10));
            if ((holiday10_max.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[79].Value = ((int)(holiday10_max.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[79].Value = ((object)(System.DBNull.Value));
            }
            DbConnection cn = this.Adapter.InsertCommand.Connection;
            ConnectionState previousConnectionState = cn.State;
            if (((cn.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                cn.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    cn.Close();
                }
            }
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(decimal? cost, string pos_name, string barcode, int? stock, int? min_stock, System.DateTime last_modified_on, int revenue_id, bool timer, System.DateTime? started, System.DateTime? stopped, int? started_member_id, int? started_gate_nbr, bool revenue, int stock_item_id, bool active, string printer, bool popup, string popup_default, int? group_id, bool show_price, int picture_sizemode, bool ask_price, string SHORTCODE, decimal? purchase_cost, int? stock_mode, bool web_visible, string web_title, string web_note, decimal? cost1, decimal? vat1, decimal? cost2, decimal? vat2, string picture_hash, int owner_id, int? webshop_status, int? qr_code_checkin, string pos_description, int? web_visible_type, string qr_code_checkin_access, bool is_coupon, decimal? cost3, decimal? vat3, int? color, int? position, string shortcut, bool voucher, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday, int? monday_max, int? tuesday_max, int? wednesday_max, int? thursday_max, int? friday_max, int? saturday_max, int? sunday_max, bool holiday, int? holiday_max, bool holiday2, int? holiday2_max, bool holiday3, int? holiday3_max, bool holiday4, int? holiday4_max, bool holiday5, int? holiday5_max, bool holiday6, int? holiday6_max, bool holiday7, int? holiday7_max, bool holiday8, int? holiday8_max, bool holiday9, int? holiday9_max, bool holiday10, int? holiday10_max, int Original_item_id) {
            if ((cost.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[0].Value = ((decimal)(cost.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[0].Value = ((object)(System.DBNull.Value));
            }
            if ((pos_name == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((object)(pos_name));
            }
            if ((barcode == null)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((object)(barcode));
            }
            if ((stock.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((int)(stock.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((object)(System.DBNull.Value));
            }
            if ((min_stock.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((int)(min_stock.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[5].Value = ((System.DateTime)(last_modified_on));
            this.Adapter.UpdateCommand.Parameters[6].Value = ((int)(revenue_id));
            this.Adapter.UpdateCommand.Parameters[7].Value = ((bool)(timer));
            if ((started.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((System.DateTime)(started.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((object)(System.DBNull.Value));
            }
            if ((stopped.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((System.DateTime)(stopped.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((object)(System.DBNull.Value));
            }
            if ((started_member_id.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((int)(started_member_id.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((object)(System.DBNull.Value));
            }
            if ((started_gate_nbr.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((int)(started_gate_nbr.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[12].Value = ((bool)(revenue));
            this.Adapter.UpdateCommand.Parameters[13].Value = ((int)(stock_item_id));
            this.Adapter.UpdateCommand.Parameters[14].Value = ((bool)(active));
            if ((printer == null)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((object)(printer));
            }
            this.Adapter.UpdateCommand.Parameters[16].Value = ((bool)(popup));
            if ((popup_default == null)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((object)(popup_default));
            }
            if ((group_id.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((int)(group_id.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[19].Value = ((bool)(show_price));
            this.Adapter.UpdateCommand.Parameters[20].Value = ((int)(picture_sizemode));
            this.Adapter.UpdateCommand.Parameters[21].Value = ((bool)(ask_price));
            if ((SHORTCODE == null)) {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((object)(SHORTCODE));
            }
            if ((purchase_cost.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((decimal)(purchase_cost.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((object)(System.DBNull.Value));
            }
            if ((stock_mode.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((int)(stock_mode.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[25].Value = ((bool)(web_visible));
            if ((web_title == null)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((object)(web_title));
            }
            if ((web_note == null)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((object)(web_note));
            }
            if ((cost1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((decimal)(cost1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((object)(System.DBNull.Value));
            }
            if ((vat1.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((decimal)(vat1.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((object)(System.DBNull.Value));
            }
            if ((cost2.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((decimal)(cost2.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((object)(System.DBNull.Value));
            }
            if ((vat2.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((decimal)(vat2.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((object)(System.DBNull.Value));
            }
            if ((picture_hash == null)) {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(picture_hash));
            }
            this.Adapter.UpdateCommand.Parameters[33].Value = ((int)(owner_id));
            if ((webshop_status.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((int)(webshop_status.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(System.DBNull.Value));
            }
            if ((qr_code_checkin.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((int)(qr_code_checkin.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((object)(System.DBNull.Value));
            }
            if ((pos_description == null)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(pos_description));
            }
            if ((web_visible_type.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((int)(web_visible_type.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((object)(System.DBNull.Value));
            }
            if ((qr_code_checkin_access == null)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(System.DBNull.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(qr_code_checkin_access));
            }
            this.Adapter.UpdateCommand.Parameters[39].Value = ((bool)(is_coupon));
            if ((cost3.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((decimal)(cost3.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(System.DBNull.Value));
            }
            if ((vat3.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((decimal)(vat3.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((object)(System.DBNull.Value));
            }
            if ((color.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((int)(color.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(System.DBNull.Value));
            }
            if ((position.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((int)(position.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(System.DBNull.Value));
            }
            if ((shortcut == null)) {
                throw new global::System.ArgumentNullException("shortcut");
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((string)(shortcut));
            }
            this.Adapter.UpdateCommand.Parameters[45].Value = ((bool)(voucher));
            this.Adapter.UpdateCommand.Parameters[46].Value = ((bool)(monday));
            this.Adapter.UpdateCommand.Parameters[47].Value = ((bool)(tuesday));
            this.Adapter.UpdateCommand.Parameters[48].Value = ((bool)(wednesday));
            this.Adapter.UpdateCommand.Parameters[49].Value = ((bool)(thursday));
            this.Adapter.UpdateCommand.Parameters[50].Value = ((bool)(friday));
            this.Adapter.UpdateCommand.Parameters[51].Value = ((bool)(saturday));
            this.Adapter.UpdateCommand.Parameters[52].Value = ((bool)(sunday));
            if ((monday_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((int)(monday_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(System.DBNull.Value));
            }
            if ((tuesday_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((int)(tuesday_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(System.DBNull.Value));
            }
            if ((wednesday_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((int)(wednesday_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((object)(System.DBNull.Value));
            }
            if ((thursday_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((int)(thursday_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(System.DBNull.Value));
            }
            if ((friday_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((int)(friday_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((object)(System.DBNull.Value));
            }
            if ((saturday_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((int)(saturday_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(System.DBNull.Value));
            }
            if ((sunday_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[59].Value = ((int)(sunday_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[59].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[60].Value = ((bool)(holiday));
            if ((holiday_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[61].Value = ((int)(holiday_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[61].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[62].Value = ((bool)(holiday2));
            if ((holiday2_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[63].Value = ((int)(holiday2_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[63].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[64].Value = ((bool)(holiday3));
            if ((holiday3_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[65].Value = ((int)(holiday3_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[65].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[66].Value = ((bool)(holiday4));
            if ((holiday4_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[67].Value = ((int)(holiday4_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[67].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[68].Value = ((bool)(holiday5));
            if ((holiday5_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[69].Value = ((int)(holiday5_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[69].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[70].Value = ((bool)(holiday6));
            if ((holiday6_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[71].Value = ((int)(holiday6_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[71].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[72].Value = ((bool)(holiday7));
            if ((holiday7_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[73].Value = ((int)(holiday7_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[73].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[74].Value = ((bool)(holiday8));
            if ((holiday8_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[75].Value = ((int)(holiday8_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[75].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[76].Value = ((bool)(holiday9));
            if ((holiday9_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[77].Value = ((int)(holiday9_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[77].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[78].Value = ((bool)(holiday10));
            if ((holiday10_max.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[79].Value = ((int)(holiday10_max.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[79].Value = ((object)(System.DBNull.Value));
            }
            this.Adapter.UpdateCommand.Parameters[80].Value = ((int)(Original_item_id));
            DbConnection cn = this.Adapter.UpdateCommand.Connection;
            ConnectionState previousConnectionState = cn.State;
            if (((cn.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                cn.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    cn.Close();
                }
            }
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int StartTimer(int? timer_member_id, int item_id) {
            SqlCommand command = this.CommandCollection[4];
            if ((timer_member_id.HasValue == true)) {
                command.Parameters[0].Value = ((int)(timer_member_id.Value));
            }
            else {
                command.Parameters[0].Value = ((object)(System.DBNull.Value));
            }
            command.Parameters[1].Value = ((int)(item_id));
            DbConnection cn = command.Connection;
            ConnectionState previousConnectionState = cn.State;
            if (((cn.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                cn.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    cn.Close();
                }
            }
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int StopTimer(int item_id) {
            SqlCommand command = this.CommandCollection[5];
            command.Parameters[0].Value = ((int)(item_id));
            DbConnection cn = command.Connection;
            ConnectionState previousConnectionState = cn.State;
            if (((cn.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                cn.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    cn.Close();
                }
            }
            return returnValue;
        }
        
        [DebuggerNonUserCode()]
        [GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [HelpKeyword("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int Substract(int? nbr_to_remove_from_stock, int item_id) {
            SqlCommand command = this.CommandCollection[6];
            if ((nbr_to_remove_from_stock.HasValue == true)) {
                command.Parameters[0].Value = ((int)(nbr_to_remove_from_stock.Value));
            }
            else {
                command.Parameters[0].Value = ((object)(System.DBNull.Value));
            }
            command.Parameters[1].Value = ((int)(item_id));
            DbConnection cn = command.Connection;
            ConnectionState previousConnectionState = cn.State;
            if (((cn.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                cn.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == ConnectionState.Closed)) {
                    cn.Close();
                }
            }
            return returnValue;
        }
    }
}
#pragma warning restore 1591
