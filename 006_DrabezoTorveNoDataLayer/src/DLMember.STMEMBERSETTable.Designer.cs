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
        public partial class STMEMBERSETDataTable : global::System.Data.TypedTableBase<STMEMBERSETRow> {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_22Column {
                get {
                    return this.columninfo_22;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_23Column {
                get {
                    return this.columninfo_23;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_24Column {
                get {
                    return this.columninfo_24;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_25Column {
                get {
                    return this.columninfo_25;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_26Column {
                get {
                    return this.columninfo_26;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_27Column {
                get {
                    return this.columninfo_27;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_28Column {
                get {
                    return this.columninfo_28;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_29Column {
                get {
                    return this.columninfo_29;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn info_30Column {
                get {
                    return this.columninfo_30;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sale_idColumn {
                get {
                    return this.columnsale_id;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn set_price_idColumn {
                get {
                    return this.columnset_price_id;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn booking_group_idColumn {
                get {
                    return this.columnbooking_group_id;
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
            public STMEMBERSETRow this[int index] {
                get {
                    return ((STMEMBERSETRow)(this.Rows[index]));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSETRowChangeEventHandler STMEMBERSETRowChanging;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSETRowChangeEventHandler STMEMBERSETRowChanged;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSETRowChangeEventHandler STMEMBERSETRowDeleting;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSETRowChangeEventHandler STMEMBERSETRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTMEMBERSETRow(STMEMBERSETRow row) {
                this.Rows.Add(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSETRow AddSTMEMBERSETRow(System.DateTime booked_on, STMEMBERRow parentSTMEMBERRowBySTMEMBERSET_STMEMBER, string name, int quantity, int cal_id, bool cancelled, bool present, System.DateTime start_date, System.DateTime stop_date, string cal_description, int log_type, System.DateTime cancelled_on, decimal cost, bool ticket_printed, decimal amount_charged, System.DateTime refunded, int points, int visits_used, int pay_sequence, int room_id, int cal_emp_id, int web_order_id, string created_by, System.DateTime reminder_sent, System.DateTime confirmation, int cal_group_id, int spot, string booking_status, string popup_answer, int popup_id, int invoice_id, string pay_order_url, decimal amount, string note, decimal amount_refunded, int cancel_reason_id, string cancel_reason, string street, string city, string zip, System.DateTime birthday, string telephone_nbr, string mobile_nbr, string email_address, string info_1, string info_2, string info_3, string info_4, string info_5, string info_6, string info_7, string info_8, string info_9, string info_10, string info_11, string info_12, string info_13, string info_14, string info_15, string info_16, string info_17, string info_18, string info_19, string info_20, string info_21, string info_22, string info_23, string info_24, string info_25, string info_26, string info_27, string info_28, string info_29, string info_30, int sale_id, int set_price_id, System.Guid booking_group_id) {
                STMEMBERSETRow rowSTMEMBERSETRow = ((STMEMBERSETRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        null,
                        booked_on,
                        null,
                        name,
                        quantity,
                        cal_id,
                        cancelled,
                        present,
                        start_date,
                        stop_date,
                        cal_description,
                        log_type,
                        cancelled_on,
                        cost,
                        ticket_printed,
                        amount_charged,
                        refunded,
                        points,
                        visits_used,
                        pay_sequence,
                        room_id,
                        cal_emp_id,
                        web_order_id,
                        created_by,
                        reminder_sent,
                        confirmation,
                        cal_group_id,
                        spot,
                        booking_status,
                        popup_answer,
                        popup_id,
                        invoice_id,
                        pay_order_url,
                        amount,
                        note,
                        amount_refunded,
                        cancel_reason_id,
                        cancel_reason,
                        street,
                        city,
                        zip,
                        birthday,
                        telephone_nbr,
                        mobile_nbr,
                        email_address,
                        info_1,
                        info_2,
                        info_3,
                        info_4,
                        info_5,
                        info_6,
                        info_7,
                        info_8,
                        info_9,
                        info_10,
                        info_11,
                        info_12,
                        info_13,
                        info_14,
                        info_15,
                        info_16,
                        info_17,
                        info_18,
                        info_19,
                        info_20,
                        info_21,
                        info_22,
                        info_23,
                        info_24,
                        info_25,
                        info_26,
                        info_27,
                        info_28,
                        info_29,
                        info_30,
                        sale_id,
                        set_price_id,
                        booking_group_id};
                if ((parentSTMEMBERRowBySTMEMBERSET_STMEMBER != null)) {
                    columnValuesArray[2] = parentSTMEMBERRowBySTMEMBERSET_STMEMBER[0];
                }
                rowSTMEMBERSETRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowSTMEMBERSETRow);
                return rowSTMEMBERSETRow;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSETRow FindByset_sequence_no(int set_sequence_no) {
                return ((STMEMBERSETRow)(this.Rows.Find(new object[] {
                            set_sequence_no})));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STMEMBERSETDataTable cln = ((STMEMBERSETDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STMEMBERSETDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnset_sequence_no = base.Columns["set_sequence_no"];
                this.columnbooked_on = base.Columns["booked_on"];
                this.columnmember_id = base.Columns["member_id"];
                this.columnname = base.Columns["name"];
                this.columnquantity = base.Columns["quantity"];
                this.columncal_id = base.Columns["cal_id"];
                this.columncancelled = base.Columns["cancelled"];
                this.columnpresent = base.Columns["present"];
                this.columnstart_date = base.Columns["start_date"];
                this.columnstop_date = base.Columns["stop_date"];
                this.columncal_description = base.Columns["cal_description"];
                this.columnlog_type = base.Columns["log_type"];
                this.columncancelled_on = base.Columns["cancelled_on"];
                this.columncost = base.Columns["cost"];
                this.columnticket_printed = base.Columns["ticket_printed"];
                this.columnamount_charged = base.Columns["amount_charged"];
                this.columnrefunded = base.Columns["refunded"];
                this.columnpoints = base.Columns["points"];
                this.columnvisits_used = base.Columns["visits_used"];
                this.columnpay_sequence = base.Columns["pay_sequence"];
                this.columnroom_id = base.Columns["room_id"];
                this.columncal_emp_id = base.Columns["cal_emp_id"];
                this.columnweb_order_id = base.Columns["web_order_id"];
                this.columncreated_by = base.Columns["created_by"];
                this.columnreminder_sent = base.Columns["reminder_sent"];
                this.columnconfirmation = base.Columns["confirmation"];
                this.columncal_group_id = base.Columns["cal_group_id"];
                this.columnspot = base.Columns["spot"];
                this.columnbooking_status = base.Columns["booking_status"];
                this.columnpopup_answer = base.Columns["popup_answer"];
                this.columnpopup_id = base.Columns["popup_id"];
                this.columninvoice_id = base.Columns["invoice_id"];
                this.columnpay_order_url = base.Columns["pay_order_url"];
                this.columnamount = base.Columns["amount"];
                this.columnnote = base.Columns["note"];
                this.columnamount_refunded = base.Columns["amount_refunded"];
                this.columncancel_reason_id = base.Columns["cancel_reason_id"];
                this.columncancel_reason = base.Columns["cancel_reason"];
                this.columnstreet = base.Columns["street"];
                this.columncity = base.Columns["city"];
                this.columnzip = base.Columns["zip"];
                this.columnbirthday = base.Columns["birthday"];
                this.columntelephone_nbr = base.Columns["telephone_nbr"];
                this.columnmobile_nbr = base.Columns["mobile_nbr"];
                this.columnemail_address = base.Columns["email_address"];
                this.columninfo_1 = base.Columns["info_1"];
                this.columninfo_2 = base.Columns["info_2"];
                this.columninfo_3 = base.Columns["info_3"];
                this.columninfo_4 = base.Columns["info_4"];
                this.columninfo_5 = base.Columns["info_5"];
                this.columninfo_6 = base.Columns["info_6"];
                this.columninfo_7 = base.Columns["info_7"];
                this.columninfo_8 = base.Columns["info_8"];
                this.columninfo_9 = base.Columns["info_9"];
                this.columninfo_10 = base.Columns["info_10"];
                this.columninfo_11 = base.Columns["info_11"];
                this.columninfo_12 = base.Columns["info_12"];
                this.columninfo_13 = base.Columns["info_13"];
                this.columninfo_14 = base.Columns["info_14"];
                this.columninfo_15 = base.Columns["info_15"];
                this.columninfo_16 = base.Columns["info_16"];
                this.columninfo_17 = base.Columns["info_17"];
                this.columninfo_18 = base.Columns["info_18"];
                this.columninfo_19 = base.Columns["info_19"];
                this.columninfo_20 = base.Columns["info_20"];
                this.columninfo_21 = base.Columns["info_21"];
                this.columninfo_22 = base.Columns["info_22"];
                this.columninfo_23 = base.Columns["info_23"];
                this.columninfo_24 = base.Columns["info_24"];
                this.columninfo_25 = base.Columns["info_25"];
                this.columninfo_26 = base.Columns["info_26"];
                this.columninfo_27 = base.Columns["info_27"];
                this.columninfo_28 = base.Columns["info_28"];
                this.columninfo_29 = base.Columns["info_29"];
                this.columninfo_30 = base.Columns["info_30"];
                this.columnsale_id = base.Columns["sale_id"];
                this.columnset_price_id = base.Columns["set_price_id"];
                this.columnbooking_group_id = base.Columns["booking_group_id"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnset_sequence_no = new global::System.Data.DataColumn("set_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnset_sequence_no);
                this.columnbooked_on = new global::System.Data.DataColumn("booked_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbooked_on);
                this.columnmember_id = new global::System.Data.DataColumn("member_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_id);
                this.columnname = new global::System.Data.DataColumn("name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columnquantity = new global::System.Data.DataColumn("quantity", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnquantity);
                this.columncal_id = new global::System.Data.DataColumn("cal_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncal_id);
                this.columncancelled = new global::System.Data.DataColumn("cancelled", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncancelled);
                this.columnpresent = new global::System.Data.DataColumn("present", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpresent);
                this.columnstart_date = new global::System.Data.DataColumn("start_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstart_date);
                this.columnstop_date = new global::System.Data.DataColumn("stop_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstop_date);
                this.columncal_description = new global::System.Data.DataColumn("cal_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncal_description);
                this.columnlog_type = new global::System.Data.DataColumn("log_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlog_type);
                this.columncancelled_on = new global::System.Data.DataColumn("cancelled_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncancelled_on);
                this.columncost = new global::System.Data.DataColumn("cost", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncost);
                this.columnticket_printed = new global::System.Data.DataColumn("ticket_printed", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnticket_printed);
                this.columnamount_charged = new global::System.Data.DataColumn("amount_charged", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnamount_charged);
                this.columnrefunded = new global::System.Data.DataColumn("refunded", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrefunded);
                this.columnpoints = new global::System.Data.DataColumn("points", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpoints);
                this.columnvisits_used = new global::System.Data.DataColumn("visits_used", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvisits_used);
                this.columnpay_sequence = new global::System.Data.DataColumn("pay_sequence", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpay_sequence);
                this.columnroom_id = new global::System.Data.DataColumn("room_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnroom_id);
                this.columncal_emp_id = new global::System.Data.DataColumn("cal_emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncal_emp_id);
                this.columnweb_order_id = new global::System.Data.DataColumn("web_order_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_order_id);
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columnreminder_sent = new global::System.Data.DataColumn("reminder_sent", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnreminder_sent);
                this.columnconfirmation = new global::System.Data.DataColumn("confirmation", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnconfirmation);
                this.columncal_group_id = new global::System.Data.DataColumn("cal_group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncal_group_id);
                this.columnspot = new global::System.Data.DataColumn("spot", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnspot);
                this.columnbooking_status = new global::System.Data.DataColumn("booking_status", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbooking_status);
                this.columnpopup_answer = new global::System.Data.DataColumn("popup_answer", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpopup_answer);
                this.columnpopup_id = new global::System.Data.DataColumn("popup_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpopup_id);
                this.columninvoice_id = new global::System.Data.DataColumn("invoice_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninvoice_id);
                this.columnpay_order_url = new global::System.Data.DataColumn("pay_order_url", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpay_order_url);
                this.columnamount = new global::System.Data.DataColumn("amount", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnamount);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnamount_refunded = new global::System.Data.DataColumn("amount_refunded", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnamount_refunded);
                this.columncancel_reason_id = new global::System.Data.DataColumn("cancel_reason_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncancel_reason_id);
                this.columncancel_reason = new global::System.Data.DataColumn("cancel_reason", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncancel_reason);
                this.columnstreet = new global::System.Data.DataColumn("street", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstreet);
                this.columncity = new global::System.Data.DataColumn("city", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncity);
                this.columnzip = new global::System.Data.DataColumn("zip", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnzip);
                this.columnbirthday = new global::System.Data.DataColumn("birthday", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbirthday);
                this.columntelephone_nbr = new global::System.Data.DataColumn("telephone_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntelephone_nbr);
                this.columnmobile_nbr = new global::System.Data.DataColumn("mobile_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmobile_nbr);
                this.columnemail_address = new global::System.Data.DataColumn("email_address", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemail_address);
                this.columninfo_1 = new global::System.Data.DataColumn("info_1", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_1);
                this.columninfo_2 = new global::System.Data.DataColumn("info_2", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_2);
                this.columninfo_3 = new global::System.Data.DataColumn("info_3", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_3);
                this.columninfo_4 = new global::System.Data.DataColumn("info_4", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_4);
                this.columninfo_5 = new global::System.Data.DataColumn("info_5", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_5);
                this.columninfo_6 = new global::System.Data.DataColumn("info_6", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_6);
                this.columninfo_7 = new global::System.Data.DataColumn("info_7", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_7);
                this.columninfo_8 = new global::System.Data.DataColumn("info_8", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_8);
                this.columninfo_9 = new global::System.Data.DataColumn("info_9", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_9);
                this.columninfo_10 = new global::System.Data.DataColumn("info_10", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_10);
                this.columninfo_11 = new global::System.Data.DataColumn("info_11", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_11);
                this.columninfo_12 = new global::System.Data.DataColumn("info_12", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_12);
                this.columninfo_13 = new global::System.Data.DataColumn("info_13", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_13);
                this.columninfo_14 = new global::System.Data.DataColumn("info_14", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_14);
                this.columninfo_15 = new global::System.Data.DataColumn("info_15", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_15);
                this.columninfo_16 = new global::System.Data.DataColumn("info_16", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_16);
                this.columninfo_17 = new global::System.Data.DataColumn("info_17", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_17);
                this.columninfo_18 = new global::System.Data.DataColumn("info_18", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_18);
                this.columninfo_19 = new global::System.Data.DataColumn("info_19", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_19);
                this.columninfo_20 = new global::System.Data.DataColumn("info_20", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_20);
                this.columninfo_21 = new global::System.Data.DataColumn("info_21", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_21);
                this.columninfo_22 = new global::System.Data.DataColumn("info_22", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_22);
                this.columninfo_23 = new global::System.Data.DataColumn("info_23", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_23);
                this.columninfo_24 = new global::System.Data.DataColumn("info_24", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_24);
                this.columninfo_25 = new global::System.Data.DataColumn("info_25", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_25);
                this.columninfo_26 = new global::System.Data.DataColumn("info_26", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_26);
                this.columninfo_27 = new global::System.Data.DataColumn("info_27", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_27);
                this.columninfo_28 = new global::System.Data.DataColumn("info_28", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_28);
                this.columninfo_29 = new global::System.Data.DataColumn("info_29", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_29);
                this.columninfo_30 = new global::System.Data.DataColumn("info_30", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninfo_30);
                this.columnsale_id = new global::System.Data.DataColumn("sale_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsale_id);
                this.columnset_price_id = new global::System.Data.DataColumn("set_price_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnset_price_id);
                this.columnbooking_group_id = new global::System.Data.DataColumn("booking_group_id", typeof(global::System.Guid), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbooking_group_id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnset_sequence_no}, true));
                this.columnset_sequence_no.AutoIncrement = true;
                this.columnset_sequence_no.AllowDBNull = false;
                this.columnset_sequence_no.ReadOnly = true;
                this.columnset_sequence_no.Unique = true;
                this.columnmember_id.AllowDBNull = false;
                this.columnname.MaxLength = 50;
                this.columnquantity.AllowDBNull = false;
                this.columncal_id.AllowDBNull = false;
                this.columncancelled.AllowDBNull = false;
                this.columnpresent.AllowDBNull = false;
                this.columnstart_date.AllowDBNull = false;
                this.columnstop_date.AllowDBNull = false;
                this.columncal_description.MaxLength = 100;
                this.columnlog_type.AllowDBNull = false;
                this.columnticket_printed.AllowDBNull = false;
                this.columnroom_id.AllowDBNull = false;
                this.columncreated_by.MaxLength = 50;
                this.columncal_group_id.AllowDBNull = false;
                this.columnbooking_status.MaxLength = 250;
                this.columnpopup_answer.MaxLength = 100;
                this.columnpay_order_url.MaxLength = 2147483647;
                this.columnnote.MaxLength = 2147483647;
                this.columncancel_reason.MaxLength = 1000;
                this.columnstreet.MaxLength = 50;
                this.columncity.MaxLength = 50;
                this.columnzip.MaxLength = 50;
                this.columntelephone_nbr.MaxLength = 50;
                this.columnmobile_nbr.MaxLength = 50;
                this.columnemail_address.MaxLength = 500;
                this.columninfo_1.MaxLength = 250;
                this.columninfo_2.MaxLength = 250;
                this.columninfo_3.MaxLength = 250;
                this.columninfo_4.MaxLength = 250;
                this.columninfo_5.MaxLength = 250;
                this.columninfo_6.MaxLength = 250;
                this.columninfo_7.MaxLength = 250;
                this.columninfo_8.MaxLength = 250;
                this.columninfo_9.MaxLength = 250;
                this.columninfo_10.MaxLength = 250;
                this.columninfo_11.MaxLength = 250;
                this.columninfo_12.MaxLength = 250;
                this.columninfo_13.MaxLength = 250;
                this.columninfo_14.MaxLength = 250;
                this.columninfo_15.MaxLength = 250;
                this.columninfo_16.MaxLength = 250;
                this.columninfo_17.MaxLength = 250;
                this.columninfo_18.MaxLength = 250;
                this.columninfo_19.MaxLength = 250;
                this.columninfo_20.MaxLength = 250;
                this.columninfo_21.MaxLength = 250;
                this.columninfo_22.MaxLength = 250;
                this.columninfo_23.MaxLength = 250;
                this.columninfo_24.MaxLength = 250;
                this.columninfo_25.MaxLength = 250;
                this.columninfo_26.MaxLength = 250;
                this.columninfo_27.MaxLength = 250;
                this.columninfo_28.MaxLength = 250;
                this.columninfo_29.MaxLength = 250;
                this.columninfo_30.MaxLength = 250;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSETRow NewSTMEMBERSETRow() {
                return ((STMEMBERSETRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMEMBERSETRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMEMBERSETRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMEMBERSETRowChanged != null)) {
                    this.STMEMBERSETRowChanged(this, new STMEMBERSETRowChangeEvent(((STMEMBERSETRow)(e.Row)), e.Action));
                }
            }
        }
    }
}
#pragma warning restore 1591
