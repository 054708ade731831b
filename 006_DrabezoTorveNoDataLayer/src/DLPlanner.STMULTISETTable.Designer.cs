namespace Drabezo.TorveNo.DataLayer {
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DLPlanner")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class DLPlanner : global::System.Data.DataSet {
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class STMULTISETDataTable : global::System.Data.TypedTableBase<STMULTISETRow> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn webshop_visibleColumn {
                get {
                    return this.columnwebshop_visible;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday3Column {
                get {
                    return this.columnholiday3;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday3_maxColumn {
                get {
                    return this.columnholiday3_max;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday4Column {
                get {
                    return this.columnholiday4;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday4_maxColumn {
                get {
                    return this.columnholiday4_max;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday5Column {
                get {
                    return this.columnholiday5;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday5_maxColumn {
                get {
                    return this.columnholiday5_max;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday6Column {
                get {
                    return this.columnholiday6;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday6_maxColumn {
                get {
                    return this.columnholiday6_max;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday7Column {
                get {
                    return this.columnholiday7;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday7_maxColumn {
                get {
                    return this.columnholiday7_max;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday8Column {
                get {
                    return this.columnholiday8;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday8_maxColumn {
                get {
                    return this.columnholiday8_max;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday9Column {
                get {
                    return this.columnholiday9;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday9_maxColumn {
                get {
                    return this.columnholiday9_max;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday10Column {
                get {
                    return this.columnholiday10;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn holiday10_maxColumn {
                get {
                    return this.columnholiday10_max;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn valid_from_reservationColumn {
                get {
                    return this.columnvalid_from_reservation;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn valid_until_reservationColumn {
                get {
                    return this.columnvalid_until_reservation;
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
            public STMULTISETRow this[int index] {
                get {
                    return ((STMULTISETRow)(this.Rows[index]));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMULTISETRowChangeEventHandler STMULTISETRowChanging;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMULTISETRowChangeEventHandler STMULTISETRowChanged;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMULTISETRowChangeEventHandler STMULTISETRowDeleting;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMULTISETRowChangeEventHandler STMULTISETRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTMULTISETRow(STMULTISETRow row) {
                this.Rows.Add(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMULTISETRow AddSTMULTISETRow(string description, decimal cost_1, decimal cost_2, decimal cost_3, decimal vat, bool active, int pos_group_id, int revenue_id, int duration, int group_id, int owner_id, bool web_visible, System.DateTime valid_until, System.DateTime valid_from, string web_title, string note, int vat2, int vat3, bool popular, decimal org_price, System.DateTime last_modified_on, int next_multi_set_id, string internal_note, bool popup_memo_show, string popup_memo, STCATEGORYRow parentSTCATEGORYRowByFK_STMULTISET_CATEGORY, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday, bool holiday, int monday_max, int tuesday_max, int wednesday_max, int thursday_max, int friday_max, int saturday_max, int sunday_max, int holiday_max, int online_sequence_no, int debtor_pay_id, int total_days, int current_day, string picture_hash, bool holiday2, int holiday2_max, bool webshop_visible, bool holiday3, int holiday3_max, bool holiday4, int holiday4_max, bool holiday5, int holiday5_max, bool holiday6, int holiday6_max, bool holiday7, int holiday7_max, bool holiday8, int holiday8_max, bool holiday9, int holiday9_max, bool holiday10, int holiday10_max, System.DateTime valid_from_reservation, System.DateTime valid_until_reservation) {
                STMULTISETRow rowSTMULTISETRow = ((STMULTISETRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        null,
                        description,
                        cost_1,
                        cost_2,
                        cost_3,
                        vat,
                        active,
                        pos_group_id,
                        revenue_id,
                        duration,
                        group_id,
                        owner_id,
                        web_visible,
                        valid_until,
                        valid_from,
                        web_title,
                        note,
                        vat2,
                        vat3,
                        popular,
                        org_price,
                        last_modified_on,
                        next_multi_set_id,
                        internal_note,
                        popup_memo_show,
                        popup_memo,
                        null,
                        monday,
                        tuesday,
                        wednesday,
                        thursday,
                        friday,
                        saturday,
                        sunday,
                        holiday,
                        monday_max,
                        tuesday_max,
                        wednesday_max,
                        thursday_max,
                        friday_max,
                        saturday_max,
                        sunday_max,
                        holiday_max,
                        online_sequence_no,
                        debtor_pay_id,
                        total_days,
                        current_day,
                        picture_hash,
                        holiday2,
                        holiday2_max,
                        webshop_visible,
                        holiday3,
                        holiday3_max,
                        holiday4,
                        holiday4_max,
                        holiday5,
                        holiday5_max,
                        holiday6,
                        holiday6_max,
                        holiday7,
                        holiday7_max,
                        holiday8,
                        holiday8_max,
                        holiday9,
                        holiday9_max,
                        holiday10,
                        holiday10_max,
                        valid_from_reservation,
                        valid_until_reservation};
                if ((parentSTCATEGORYRowByFK_STMULTISET_CATEGORY != null)) {
                    columnValuesArray[26] = parentSTCATEGORYRowByFK_STMULTISET_CATEGORY[0];
                }
                rowSTMULTISETRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowSTMULTISETRow);
                return rowSTMULTISETRow;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMULTISETRow FindBymulti_set_id(int multi_set_id) {
                return ((STMULTISETRow)(this.Rows.Find(new object[] {
                            multi_set_id})));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STMULTISETDataTable cln = ((STMULTISETDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STMULTISETDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnmulti_set_id = base.Columns["multi_set_id"];
                this.columndescription = base.Columns["description"];
                this.columncost_1 = base.Columns["cost_1"];
                this.columncost_2 = base.Columns["cost_2"];
                this.columncost_3 = base.Columns["cost_3"];
                this.columnvat = base.Columns["vat"];
                this.columnactive = base.Columns["active"];
                this.columnpos_group_id = base.Columns["pos_group_id"];
                this.columnrevenue_id = base.Columns["revenue_id"];
                this.columnduration = base.Columns["duration"];
                this.columngroup_id = base.Columns["group_id"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnweb_visible = base.Columns["web_visible"];
                this.columnvalid_until = base.Columns["valid_until"];
                this.columnvalid_from = base.Columns["valid_from"];
                this.columnweb_title = base.Columns["web_title"];
                this.columnnote = base.Columns["note"];
                this.columnvat2 = base.Columns["vat2"];
                this.columnvat3 = base.Columns["vat3"];
                this.columnpopular = base.Columns["popular"];
                this.columnorg_price = base.Columns["org_price"];
                this.columnlast_modified_on = base.Columns["last_modified_on"];
                this.columnnext_multi_set_id = base.Columns["next_multi_set_id"];
                this.columninternal_note = base.Columns["internal_note"];
                this.columnpopup_memo_show = base.Columns["popup_memo_show"];
                this.columnpopup_memo = base.Columns["popup_memo"];
                this.columncategory_id = base.Columns["category_id"];
                this.columnmonday = base.Columns["monday"];
                this.columntuesday = base.Columns["tuesday"];
                this.columnwednesday = base.Columns["wednesday"];
                this.columnthursday = base.Columns["thursday"];
                this.columnfriday = base.Columns["friday"];
                this.columnsaturday = base.Columns["saturday"];
                this.columnsunday = base.Columns["sunday"];
                this.columnholiday = base.Columns["holiday"];
                this.columnmonday_max = base.Columns["monday_max"];
                this.columntuesday_max = base.Columns["tuesday_max"];
                this.columnwednesday_max = base.Columns["wednesday_max"];
                this.columnthursday_max = base.Columns["thursday_max"];
                this.columnfriday_max = base.Columns["friday_max"];
                this.columnsaturday_max = base.Columns["saturday_max"];
                this.columnsunday_max = base.Columns["sunday_max"];
                this.columnholiday_max = base.Columns["holiday_max"];
                this.columnonline_sequence_no = base.Columns["online_sequence_no"];
                this.columndebtor_pay_id = base.Columns["debtor_pay_id"];
                this.columntotal_days = base.Columns["total_days"];
                this.columncurrent_day = base.Columns["current_day"];
                this.columnpicture_hash = base.Columns["picture_hash"];
                this.columnholiday2 = base.Columns["holiday2"];
                this.columnholiday2_max = base.Columns["holiday2_max"];
                this.columnwebshop_visible = base.Columns["webshop_visible"];
                this.columnholiday3 = base.Columns["holiday3"];
                this.columnholiday3_max = base.Columns["holiday3_max"];
                this.columnholiday4 = base.Columns["holiday4"];
                this.columnholiday4_max = base.Columns["holiday4_max"];
                this.columnholiday5 = base.Columns["holiday5"];
                this.columnholiday5_max = base.Columns["holiday5_max"];
                this.columnholiday6 = base.Columns["holiday6"];
                this.columnholiday6_max = base.Columns["holiday6_max"];
                this.columnholiday7 = base.Columns["holiday7"];
                this.columnholiday7_max = base.Columns["holiday7_max"];
                this.columnholiday8 = base.Columns["holiday8"];
                this.columnholiday8_max = base.Columns["holiday8_max"];
                this.columnholiday9 = base.Columns["holiday9"];
                this.columnholiday9_max = base.Columns["holiday9_max"];
                this.columnholiday10 = base.Columns["holiday10"];
                this.columnholiday10_max = base.Columns["holiday10_max"];
                this.columnvalid_from_reservation = base.Columns["valid_from_reservation"];
                this.columnvalid_until_reservation = base.Columns["valid_until_reservation"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnmulti_set_id = new global::System.Data.DataColumn("multi_set_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmulti_set_id);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columncost_1 = new global::System.Data.DataColumn("cost_1", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncost_1);
                this.columncost_2 = new global::System.Data.DataColumn("cost_2", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncost_2);
                this.columncost_3 = new global::System.Data.DataColumn("cost_3", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncost_3);
                this.columnvat = new global::System.Data.DataColumn("vat", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvat);
                this.columnactive = new global::System.Data.DataColumn("active", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnactive);
                this.columnpos_group_id = new global::System.Data.DataColumn("pos_group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpos_group_id);
                this.columnrevenue_id = new global::System.Data.DataColumn("revenue_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrevenue_id);
                this.columnduration = new global::System.Data.DataColumn("duration", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnduration);
                this.columngroup_id = new global::System.Data.DataColumn("group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columngroup_id);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnweb_visible = new global::System.Data.DataColumn("web_visible", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_visible);
                this.columnvalid_until = new global::System.Data.DataColumn("valid_until", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalid_until);
                this.columnvalid_from = new global::System.Data.DataColumn("valid_from", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalid_from);
                this.columnweb_title = new global::System.Data.DataColumn("web_title", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_title);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnvat2 = new global::System.Data.DataColumn("vat2", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvat2);
                this.columnvat3 = new global::System.Data.DataColumn("vat3", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvat3);
                this.columnpopular = new global::System.Data.DataColumn("popular", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpopular);
                this.columnorg_price = new global::System.Data.DataColumn("org_price", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnorg_price);
                this.columnlast_modified_on = new global::System.Data.DataColumn("last_modified_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_modified_on);
                this.columnnext_multi_set_id = new global::System.Data.DataColumn("next_multi_set_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnext_multi_set_id);
                this.columninternal_note = new global::System.Data.DataColumn("internal_note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninternal_note);
                this.columnpopup_memo_show = new global::System.Data.DataColumn("popup_memo_show", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpopup_memo_show);
                this.columnpopup_memo = new global::System.Data.DataColumn("popup_memo", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpopup_memo);
                this.columncategory_id = new global::System.Data.DataColumn("category_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncategory_id);
                this.columnmonday = new global::System.Data.DataColumn("monday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmonday);
                this.columntuesday = new global::System.Data.DataColumn("tuesday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntuesday);
                this.columnwednesday = new global::System.Data.DataColumn("wednesday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwednesday);
                this.columnthursday = new global::System.Data.DataColumn("thursday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnthursday);
                this.columnfriday = new global::System.Data.DataColumn("friday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfriday);
                this.columnsaturday = new global::System.Data.DataColumn("saturday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsaturday);
                this.columnsunday = new global::System.Data.DataColumn("sunday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsunday);
                this.columnholiday = new global::System.Data.DataColumn("holiday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday);
                this.columnmonday_max = new global::System.Data.DataColumn("monday_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmonday_max);
                this.columntuesday_max = new global::System.Data.DataColumn("tuesday_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntuesday_max);
                this.columnwednesday_max = new global::System.Data.DataColumn("wednesday_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwednesday_max);
                this.columnthursday_max = new global::System.Data.DataColumn("thursday_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnthursday_max);
                this.columnfriday_max = new global::System.Data.DataColumn("friday_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfriday_max);
                this.columnsaturday_max = new global::System.Data.DataColumn("saturday_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsaturday_max);
                this.columnsunday_max = new global::System.Data.DataColumn("sunday_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsunday_max);
                this.columnholiday_max = new global::System.Data.DataColumn("holiday_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday_max);
                this.columnonline_sequence_no = new global::System.Data.DataColumn("online_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnonline_sequence_no);
                this.columndebtor_pay_id = new global::System.Data.DataColumn("debtor_pay_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndebtor_pay_id);
                this.columntotal_days = new global::System.Data.DataColumn("total_days", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntotal_days);
                this.columncurrent_day = new global::System.Data.DataColumn("current_day", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncurrent_day);
                this.columnpicture_hash = new global::System.Data.DataColumn("picture_hash", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture_hash);
                this.columnholiday2 = new global::System.Data.DataColumn("holiday2", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday2);
                this.columnholiday2_max = new global::System.Data.DataColumn("holiday2_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday2_max);
                this.columnwebshop_visible = new global::System.Data.DataColumn("webshop_visible", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwebshop_visible);
                this.columnholiday3 = new global::System.Data.DataColumn("holiday3", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday3);
                this.columnholiday3_max = new global::System.Data.DataColumn("holiday3_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday3_max);
                this.columnholiday4 = new global::System.Data.DataColumn("holiday4", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday4);
                this.columnholiday4_max = new global::System.Data.DataColumn("holiday4_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday4_max);
                this.columnholiday5 = new global::System.Data.DataColumn("holiday5", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday5);
                this.columnholiday5_max = new global::System.Data.DataColumn("holiday5_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday5_max);
                this.columnholiday6 = new global::System.Data.DataColumn("holiday6", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday6);
                this.columnholiday6_max = new global::System.Data.DataColumn("holiday6_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday6_max);
                this.columnholiday7 = new global::System.Data.DataColumn("holiday7", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday7);
                this.columnholiday7_max = new global::System.Data.DataColumn("holiday7_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday7_max);
                this.columnholiday8 = new global::System.Data.DataColumn("holiday8", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday8);
                this.columnholiday8_max = new global::System.Data.DataColumn("holiday8_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday8_max);
                this.columnholiday9 = new global::System.Data.DataColumn("holiday9", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday9);
                this.columnholiday9_max = new global::System.Data.DataColumn("holiday9_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday9_max);
                this.columnholiday10 = new global::System.Data.DataColumn("holiday10", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday10);
                this.columnholiday10_max = new global::System.Data.DataColumn("holiday10_max", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnholiday10_max);
                this.columnvalid_from_reservation = new global::System.Data.DataColumn("valid_from_reservation", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalid_from_reservation);
                this.columnvalid_until_reservation = new global::System.Data.DataColumn("valid_until_reservation", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalid_until_reservation);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnmulti_set_id}, true));
                this.columnmulti_set_id.AutoIncrement = true;
                this.columnmulti_set_id.AllowDBNull = false;
                this.columnmulti_set_id.ReadOnly = true;
                this.columnmulti_set_id.Unique = true;
                this.columndescription.MaxLength = 100;
                this.columncost_1.AllowDBNull = false;
                this.columncost_2.AllowDBNull = false;
                this.columncost_3.AllowDBNull = false;
                this.columnvat.AllowDBNull = false;
                this.columnactive.AllowDBNull = false;
                this.columnpos_group_id.AllowDBNull = false;
                this.columnrevenue_id.AllowDBNull = false;
                this.columnduration.AllowDBNull = false;
                this.columngroup_id.AllowDBNull = false;
                this.columnowner_id.AllowDBNull = false;
                this.columnweb_visible.AllowDBNull = false;
                this.columnweb_title.MaxLength = 50;
                this.columnnote.MaxLength = 2550;
                this.columnpopular.AllowDBNull = false;
                this.columnlast_modified_on.AllowDBNull = false;
                this.columninternal_note.MaxLength = 2147483647;
                this.columnpopup_memo_show.AllowDBNull = false;
                this.columnpopup_memo.MaxLength = 2147483647;
                this.columnmonday.AllowDBNull = false;
                this.columntuesday.AllowDBNull = false;
                this.columnwednesday.AllowDBNull = false;
                this.columnthursday.AllowDBNull = false;
                this.columnfriday.AllowDBNull = false;
                this.columnsaturday.AllowDBNull = false;
                this.columnsunday.AllowDBNull = false;
                this.columnholiday.AllowDBNull = false;
                this.columnpicture_hash.MaxLength = 50;
                this.columnholiday2.AllowDBNull = false;
                this.columnwebshop_visible.AllowDBNull = false;
                this.columnholiday3.AllowDBNull = false;
                this.columnholiday4.AllowDBNull = false;
                this.columnholiday5.AllowDBNull = false;
                this.columnholiday6.AllowDBNull = false;
                this.columnholiday7.AllowDBNull = false;
                this.columnholiday8.AllowDBNull = false;
                this.columnholiday9.AllowDBNull = false;
                this.columnholiday10.AllowDBNull = false;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMULTISETRow NewSTMULTISETRow() {
                return ((STMULTISETRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMULTISETRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMULTISETRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMULTISETRowChanged != null)) {
                    this.STMULTISETRowChanged(this, new STMULTISETRowChangeEvent(((STMULTISETRow)(e.Row)), e.Action));
                }
            }
        }
    }
}
