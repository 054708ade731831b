#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DLMember : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class STSUBDataTable : global::System.Data.TypedTableBase<STSUBRow> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn default_cost_vat2Column {
                get {
                    return this.columndefault_cost_vat2;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn vat2Column {
                get {
                    return this.columnvat2;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn pro_rata_monthsColumn {
                get {
                    return this.columnpro_rata_months;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn is_member_activeColumn {
                get {
                    return this.columnis_member_active;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn contract_quantityColumn {
                get {
                    return this.columncontract_quantity;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn contract_duration_unitColumn {
                get {
                    return this.columncontract_duration_unit;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn contract_htmlColumn {
                get {
                    return this.columncontract_html;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn single_useColumn {
                get {
                    return this.columnsingle_use;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn max_activeColumn {
                get {
                    return this.columnmax_active;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn webshop_backgroundColumn {
                get {
                    return this.columnwebshop_background;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn web_visible_typeColumn {
                get {
                    return this.columnweb_visible_type;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn interface_settingsColumn {
                get {
                    return this.columninterface_settings;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn invoice_descriptionColumn {
                get {
                    return this.columninvoice_description;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn member_suspendColumn {
                get {
                    return this.columnmember_suspend;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn suspend_max_quantityColumn {
                get {
                    return this.columnsuspend_max_quantity;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn suspend_max_limited_quantityColumn {
                get {
                    return this.columnsuspend_max_limited_quantity;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn suspend_max_duration_unitColumn {
                get {
                    return this.columnsuspend_max_duration_unit;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn member_stopColumn {
                get {
                    return this.columnmember_stop;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn suspend_max_daysColumn {
                get {
                    return this.columnsuspend_max_days;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn use_company_sepaColumn {
                get {
                    return this.columnuse_company_sepa;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn egym_config_jsonColumn {
                get {
                    return this.columnegym_config_json;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn webshop_seq_noColumn {
                get {
                    return this.columnwebshop_seq_no;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn min_ageColumn {
                get {
                    return this.columnmin_age;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn max_ageColumn {
                get {
                    return this.columnmax_age;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSUBRow this[int index] {
                get {
                    return ((STSUBRow)(this.Rows[index]));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSUBRowChangeEventHandler STSUBRowChanging;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSUBRowChangeEventHandler STSUBRowChanged;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSUBRowChangeEventHandler STSUBRowDeleting;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSUBRowChangeEventHandler STSUBRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTSUBRow(STSUBRow row) {
                this.Rows.Add(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSUBRow AddSTSUBRow(string description, int quantity, string duration_unit, bool active, decimal default_cost, bool pro_rata, int max_visits, int sub_type, decimal vat, int sub_limited_quantity, string sub_limited_duration_unit, int default_cost_alt1, int default_cost_alt2, int default_cost_alt3, int mandatory_sub_id1, int mandatory_sub_id2, int mandatory_sub_id3, string note, int pay_id, bool open_gate_1, int revenue_id, int pay_period_months, int turncard_type, int bonus_months, int bonus_months_after, bool revenue, int suspend_type, int suspend_min, int suspend_max, System.DateTime fixed_startdate, System.DateTime fixed_enddate, int checkin_negative_2nd_time, bool show_note, bool web_visible, int group_id, string web_title, string web_note, int visit_valid_minutes, bool parent_mandatory, decimal web_cost, decimal web_cost_vat2, decimal default_cost_vat2, decimal vat2, int pro_rata_months, bool is_member_active, int contract_quantity, int contract_duration_unit, string contract_html, bool single_use, int max_active, string webshop_background, int web_visible_type, string interface_settings, string invoice_description, bool member_suspend, int suspend_max_quantity, int suspend_max_limited_quantity, int suspend_max_duration_unit, bool member_stop, int suspend_max_days, int use_company_sepa, string egym_config_json, int webshop_seq_no, int min_age, int max_age) {
                STSUBRow rowSTSUBRow = ((STSUBRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        null,
                        description,
                        quantity,
                        duration_unit,
                        active,
                        default_cost,
                        pro_rata,
                        max_visits,
                        sub_type,
                        vat,
                        sub_limited_quantity,
                        sub_limited_duration_unit,
                        default_cost_alt1,
                        default_cost_alt2,
                        default_cost_alt3,
                        mandatory_sub_id1,
                        mandatory_sub_id2,
                        mandatory_sub_id3,
                        note,
                        pay_id,
                        open_gate_1,
                        revenue_id,
                        pay_period_months,
                        turncard_type,
                        bonus_months,
                        bonus_months_after,
                        revenue,
                        suspend_type,
                        suspend_min,
                        suspend_max,
                        fixed_startdate,
                        fixed_enddate,
                        checkin_negative_2nd_time,
                        show_note,
                        web_visible,
                        group_id,
                        web_title,
                        web_note,
                        visit_valid_minutes,
                        parent_mandatory,
                        web_cost,
                        web_cost_vat2,
                        default_cost_vat2,
                        vat2,
                        pro_rata_months,
                        is_member_active,
                        contract_quantity,
                        contract_duration_unit,
                        contract_html,
                        single_use,
                        max_active,
                        webshop_background,
                        web_visible_type,
                        interface_settings,
                        invoice_description,
                        member_suspend,
                        suspend_max_quantity,
                        suspend_max_limited_quantity,
                        suspend_max_duration_unit,
                        member_stop,
                        suspend_max_days,
                        use_company_sepa,
                        egym_config_json,
                        webshop_seq_no,
                        min_age,
                        max_age};
                rowSTSUBRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowSTSUBRow);
                return rowSTSUBRow;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSUBRow FindBysub_id(int sub_id) {
                return ((STSUBRow)(this.Rows.Find(new object[] {
                            sub_id})));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STSUBDataTable cln = ((STSUBDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STSUBDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnsub_id = base.Columns["sub_id"];
                this.columndescription = base.Columns["description"];
                this.columnquantity = base.Columns["quantity"];
                this.columnduration_unit = base.Columns["duration_unit"];
                this.columnactive = base.Columns["active"];
                this.columndefault_cost = base.Columns["default_cost"];
                this.columnpro_rata = base.Columns["pro_rata"];
                this.columnmax_visits = base.Columns["max_visits"];
                this.columnsub_type = base.Columns["sub_type"];
                this.columnvat = base.Columns["vat"];
                this.columnsub_limited_quantity = base.Columns["sub_limited_quantity"];
                this.columnsub_limited_duration_unit = base.Columns["sub_limited_duration_unit"];
                this.columndefault_cost_alt1 = base.Columns["default_cost_alt1"];
                this.columndefault_cost_alt2 = base.Columns["default_cost_alt2"];
                this.columndefault_cost_alt3 = base.Columns["default_cost_alt3"];
                this.columnmandatory_sub_id1 = base.Columns["mandatory_sub_id1"];
                this.columnmandatory_sub_id2 = base.Columns["mandatory_sub_id2"];
                this.columnmandatory_sub_id3 = base.Columns["mandatory_sub_id3"];
                this.columnnote = base.Columns["note"];
                this.columnpay_id = base.Columns["pay_id"];
                this.columnopen_gate_1 = base.Columns["open_gate_1"];
                this.columnrevenue_id = base.Columns["revenue_id"];
                this.columnpay_period_months = base.Columns["pay_period_months"];
                this.columnturncard_type = base.Columns["turncard_type"];
                this.columnbonus_months = base.Columns["bonus_months"];
                this.columnbonus_months_after = base.Columns["bonus_months_after"];
                this.columnrevenue = base.Columns["revenue"];
                this.columnsuspend_type = base.Columns["suspend_type"];
                this.columnsuspend_min = base.Columns["suspend_min"];
                this.columnsuspend_max = base.Columns["suspend_max"];
                this.columnfixed_startdate = base.Columns["fixed_startdate"];
                this.columnfixed_enddate = base.Columns["fixed_enddate"];
                this.columncheckin_negative_2nd_time = base.Columns["checkin_negative_2nd_time"];
                this.columnshow_note = base.Columns["show_note"];
                this.columnweb_visible = base.Columns["web_visible"];
                this.columngroup_id = base.Columns["group_id"];
                this.columnweb_title = base.Columns["web_title"];
                this.columnweb_note = base.Columns["web_note"];
                this.columnvisit_valid_minutes = base.Columns["visit_valid_minutes"];
                this.columnparent_mandatory = base.Columns["parent_mandatory"];
                this.columnweb_cost = base.Columns["web_cost"];
                this.columnweb_cost_vat2 = base.Columns["web_cost_vat2"];
                this.columndefault_cost_vat2 = base.Columns["default_cost_vat2"];
                this.columnvat2 = base.Columns["vat2"];
                this.columnpro_rata_months = base.Columns["pro_rata_months"];
                this.columnis_member_active = base.Columns["is_member_active"];
                this.columncontract_quantity = base.Columns["contract_quantity"];
                this.columncontract_duration_unit = base.Columns["contract_duration_unit"];
                this.columncontract_html = base.Columns["contract_html"];
                this.columnsingle_use = base.Columns["single_use"];
                this.columnmax_active = base.Columns["max_active"];
                this.columnwebshop_background = base.Columns["webshop_background"];
                this.columnweb_visible_type = base.Columns["web_visible_type"];
                this.columninterface_settings = base.Columns["interface_settings"];
                this.columninvoice_description = base.Columns["invoice_description"];
                this.columnmember_suspend = base.Columns["member_suspend"];
                this.columnsuspend_max_quantity = base.Columns["suspend_max_quantity"];
                this.columnsuspend_max_limited_quantity = base.Columns["suspend_max_limited_quantity"];
                this.columnsuspend_max_duration_unit = base.Columns["suspend_max_duration_unit"];
                this.columnmember_stop = base.Columns["member_stop"];
                this.columnsuspend_max_days = base.Columns["suspend_max_days"];
                this.columnuse_company_sepa = base.Columns["use_company_sepa"];
                this.columnegym_config_json = base.Columns["egym_config_json"];
                this.columnwebshop_seq_no = base.Columns["webshop_seq_no"];
                this.columnmin_age = base.Columns["min_age"];
                this.columnmax_age = base.Columns["max_age"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnsub_id = new global::System.Data.DataColumn("sub_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsub_id);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnquantity = new global::System.Data.DataColumn("quantity", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnquantity);
                this.columnduration_unit = new global::System.Data.DataColumn("duration_unit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnduration_unit);
                this.columnactive = new global::System.Data.DataColumn("active", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnactive);
                this.columndefault_cost = new global::System.Data.DataColumn("default_cost", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndefault_cost);
                this.columnpro_rata = new global::System.Data.DataColumn("pro_rata", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpro_rata);
                this.columnmax_visits = new global::System.Data.DataColumn("max_visits", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_visits);
                this.columnsub_type = new global::System.Data.DataColumn("sub_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsub_type);
                this.columnvat = new global::System.Data.DataColumn("vat", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvat);
                this.columnsub_limited_quantity = new global::System.Data.DataColumn("sub_limited_quantity", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsub_limited_quantity);
                this.columnsub_limited_duration_unit = new global::System.Data.DataColumn("sub_limited_duration_unit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsub_limited_duration_unit);
                this.columndefault_cost_alt1 = new global::System.Data.DataColumn("default_cost_alt1", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndefault_cost_alt1);
                this.columndefault_cost_alt2 = new global::System.Data.DataColumn("default_cost_alt2", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndefault_cost_alt2);
                this.columndefault_cost_alt3 = new global::System.Data.DataColumn("default_cost_alt3", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndefault_cost_alt3);
                this.columnmandatory_sub_id1 = new global::System.Data.DataColumn("mandatory_sub_id1", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmandatory_sub_id1);
                this.columnmandatory_sub_id2 = new global::System.Data.DataColumn("mandatory_sub_id2", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmandatory_sub_id2);
                this.columnmandatory_sub_id3 = new global::System.Data.DataColumn("mandatory_sub_id3", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmandatory_sub_id3);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnpay_id = new global::System.Data.DataColumn("pay_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpay_id);
                this.columnopen_gate_1 = new global::System.Data.DataColumn("open_gate_1", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnopen_gate_1);
                this.columnrevenue_id = new global::System.Data.DataColumn("revenue_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrevenue_id);
                this.columnpay_period_months = new global::System.Data.DataColumn("pay_period_months", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpay_period_months);
                this.columnturncard_type = new global::System.Data.DataColumn("turncard_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnturncard_type);
                this.columnbonus_months = new global::System.Data.DataColumn("bonus_months", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbonus_months);
                this.columnbonus_months_after = new global::System.Data.DataColumn("bonus_months_after", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbonus_months_after);
                this.columnrevenue = new global::System.Data.DataColumn("revenue", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrevenue);
                this.columnsuspend_type = new global::System.Data.DataColumn("suspend_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuspend_type);
                this.columnsuspend_min = new global::System.Data.DataColumn("suspend_min", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuspend_min);
                this.columnsuspend_max = new global::System.Data.DataColumn("suspend_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuspend_max);
                this.columnfixed_startdate = new global::System.Data.DataColumn("fixed_startdate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfixed_startdate);
                this.columnfixed_enddate = new global::System.Data.DataColumn("fixed_enddate", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfixed_enddate);
                this.columncheckin_negative_2nd_time = new global::System.Data.DataColumn("checkin_negative_2nd_time", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncheckin_negative_2nd_time);
                this.columnshow_note = new global::System.Data.DataColumn("show_note", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnshow_note);
                this.columnweb_visible = new global::System.Data.DataColumn("web_visible", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_visible);
                this.columngroup_id = new global::System.Data.DataColumn("group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columngroup_id);
                this.columnweb_title = new global::System.Data.DataColumn("web_title", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_title);
                this.columnweb_note = new global::System.Data.DataColumn("web_note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_note);
                this.columnvisit_valid_minutes = new global::System.Data.DataColumn("visit_valid_minutes", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvisit_valid_minutes);
                this.columnparent_mandatory = new global::System.Data.DataColumn("parent_mandatory", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnparent_mandatory);
                this.columnweb_cost = new global::System.Data.DataColumn("web_cost", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_cost);
                this.columnweb_cost_vat2 = new global::System.Data.DataColumn("web_cost_vat2", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_cost_vat2);
                this.columndefault_cost_vat2 = new global::System.Data.DataColumn("default_cost_vat2", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndefault_cost_vat2);
                this.columnvat2 = new global::System.Data.DataColumn("vat2", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvat2);
                this.columnpro_rata_months = new global::System.Data.DataColumn("pro_rata_months", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpro_rata_months);
                this.columnis_member_active = new global::System.Data.DataColumn("is_member_active", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnis_member_active);
                this.columncontract_quantity = new global::System.Data.DataColumn("contract_quantity", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncontract_quantity);
                this.columncontract_duration_unit = new global::System.Data.DataColumn("contract_duration_unit", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncontract_duration_unit);
                this.columncontract_html = new global::System.Data.DataColumn("contract_html", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncontract_html);
                this.columnsingle_use = new global::System.Data.DataColumn("single_use", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsingle_use);
                this.columnmax_active = new global::System.Data.DataColumn("max_active", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_active);
                this.columnwebshop_background = new global::System.Data.DataColumn("webshop_background", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwebshop_background);
                this.columnweb_visible_type = new global::System.Data.DataColumn("web_visible_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_visible_type);
                this.columninterface_settings = new global::System.Data.DataColumn("interface_settings", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninterface_settings);
                this.columninvoice_description = new global::System.Data.DataColumn("invoice_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninvoice_description);
                this.columnmember_suspend = new global::System.Data.DataColumn("member_suspend", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_suspend);
                this.columnsuspend_max_quantity = new global::System.Data.DataColumn("suspend_max_quantity", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuspend_max_quantity);
                this.columnsuspend_max_limited_quantity = new global::System.Data.DataColumn("suspend_max_limited_quantity", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuspend_max_limited_quantity);
                this.columnsuspend_max_duration_unit = new global::System.Data.DataColumn("suspend_max_duration_unit", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuspend_max_duration_unit);
                this.columnmember_stop = new global::System.Data.DataColumn("member_stop", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_stop);
                this.columnsuspend_max_days = new global::System.Data.DataColumn("suspend_max_days", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuspend_max_days);
                this.columnuse_company_sepa = new global::System.Data.DataColumn("use_company_sepa", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuse_company_sepa);
                this.columnegym_config_json = new global::System.Data.DataColumn("egym_config_json", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnegym_config_json);
                this.columnwebshop_seq_no = new global::System.Data.DataColumn("webshop_seq_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwebshop_seq_no);
                this.columnmin_age = new global::System.Data.DataColumn("min_age", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmin_age);
                this.columnmax_age = new global::System.Data.DataColumn("max_age", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_age);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnsub_id}, true));
                this.columnsub_id.AutoIncrement = true;
                this.columnsub_id.AllowDBNull = false;
                this.columnsub_id.ReadOnly = true;
                this.columnsub_id.Unique = true;
                this.columndescription.MaxLength = 50;
                this.columnquantity.AllowDBNull = false;
                this.columnduration_unit.AllowDBNull = false;
                this.columnduration_unit.MaxLength = 50;
                this.columnactive.AllowDBNull = false;
                this.columnsub_type.AllowDBNull = false;
                this.columnsub_limited_duration_unit.MaxLength = 50;
                this.columnnote.MaxLength = 2000;
                this.columnopen_gate_1.AllowDBNull = false;
                this.columnrevenue_id.AllowDBNull = false;
                this.columnturncard_type.AllowDBNull = false;
                this.columnbonus_months.AllowDBNull = false;
                this.columnrevenue.AllowDBNull = false;
                this.columnsuspend_type.AllowDBNull = false;
                this.columnsuspend_min.AllowDBNull = false;
                this.columncheckin_negative_2nd_time.AllowDBNull = false;
                this.columnshow_note.AllowDBNull = false;
                this.columnweb_visible.AllowDBNull = false;
                this.columngroup_id.AllowDBNull = false;
                this.columnweb_title.MaxLength = 50;
                this.columnweb_note.MaxLength = 500;
                this.columnparent_mandatory.AllowDBNull = false;
                this.columnpro_rata_months.AllowDBNull = false;
                this.columnis_member_active.AllowDBNull = false;
                this.columncontract_html.MaxLength = 100;
                this.columnsingle_use.AllowDBNull = false;
                this.columnwebshop_background.MaxLength = 4000;
                this.columninterface_settings.MaxLength = 50;
                this.columninvoice_description.MaxLength = 2147483647;
                this.columnegym_config_json.MaxLength = 2147483647;
            }
        }
    }
}

#pragma warning restore 1591
