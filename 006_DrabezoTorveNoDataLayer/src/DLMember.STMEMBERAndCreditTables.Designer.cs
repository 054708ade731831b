namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DLMember")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class DLMember : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class STMEMBERDataTable : global::System.Data.TypedTableBase<STMEMBERRow> {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnmember_id = new global::System.Data.DataColumn("member_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_id);
                this.columnname = new global::System.Data.DataColumn("name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columnsurname = new global::System.Data.DataColumn("surname", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsurname);
                this.columnstreet = new global::System.Data.DataColumn("street", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstreet);
                this.columncity = new global::System.Data.DataColumn("city", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncity);
                this.columnzip = new global::System.Data.DataColumn("zip", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnzip);
                this.columnbirthday = new global::System.Data.DataColumn("birthday", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbirthday);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columntelephone_nbr = new global::System.Data.DataColumn("telephone_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntelephone_nbr);
                this.columnmobile_nbr = new global::System.Data.DataColumn("mobile_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmobile_nbr);
                this.columnemail_address = new global::System.Data.DataColumn("email_address", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemail_address);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnbarcode = new global::System.Data.DataColumn("barcode", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbarcode);
                this.columnmale = new global::System.Data.DataColumn("male", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmale);
                this.columnlast_visit = new global::System.Data.DataColumn("last_visit", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_visit);
                this.columncredit = new global::System.Data.DataColumn("credit", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncredit);
                this.columnfin_dom_nbr = new global::System.Data.DataColumn("fin_dom_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfin_dom_nbr);
                this.columnfin_account_nbr = new global::System.Data.DataColumn("fin_account_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfin_account_nbr);
                this.columnfin_company = new global::System.Data.DataColumn("fin_company", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfin_company);
                this.columnfin_vat_nbr = new global::System.Data.DataColumn("fin_vat_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfin_vat_nbr);
                this.columnowner = new global::System.Data.DataColumn("owner", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner);
                this.columnpassword = new global::System.Data.DataColumn("password", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpassword);
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columnlast_web_session = new global::System.Data.DataColumn("last_web_session", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_web_session);
                this.columnblock_reservations_end = new global::System.Data.DataColumn("block_reservations_end", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnblock_reservations_end);
                this.columncount_visits = new global::System.Data.DataColumn("count_visits", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncount_visits);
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
                this.columnstatus_id = new global::System.Data.DataColumn("status_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstatus_id);
                this.columnblock = new global::System.Data.DataColumn("block", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnblock);
                this.columnblock_message = new global::System.Data.DataColumn("block_message", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnblock_message);
                this.columnlang_id = new global::System.Data.DataColumn("lang_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlang_id);
                this.columnmessage = new global::System.Data.DataColumn("message", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmessage);
                this.columnmessage_type = new global::System.Data.DataColumn("message_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmessage_type);
                this.columnmessage_end = new global::System.Data.DataColumn("message_end", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmessage_end);
                this.columnpoints = new global::System.Data.DataColumn("points", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpoints);
                this.columnreminder = new global::System.Data.DataColumn("reminder", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnreminder);
                this.columnfirst_sepa = new global::System.Data.DataColumn("first_sepa", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfirst_sepa);
                this.columnsepa_mandate_id = new global::System.Data.DataColumn("sepa_mandate_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsepa_mandate_id);
                this.columnsepa_signature = new global::System.Data.DataColumn("sepa_signature", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsepa_signature);
                this.columnnational_id = new global::System.Data.DataColumn("national_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnational_id);
                this.columnnewsletter = new global::System.Data.DataColumn("newsletter", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnewsletter);
                this.columncompany_name = new global::System.Data.DataColumn("company_name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_name);
                this.columnparent_member_id = new global::System.Data.DataColumn("parent_member_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnparent_member_id);
                this.columninterfaced_member_id = new global::System.Data.DataColumn("interfaced_member_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninterfaced_member_id);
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
                this.columncountry_code = new global::System.Data.DataColumn("country_code", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncountry_code);
                this.columnfb_id = new global::System.Data.DataColumn("fb_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfb_id);
                this.columnlast_app_session = new global::System.Data.DataColumn("last_app_session", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_app_session);
                this.columnapp_os_info = new global::System.Data.DataColumn("app_os_info", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnapp_os_info);
                this.columnsalt = new global::System.Data.DataColumn("salt", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsalt);
                this.columnsepa_amendment = new global::System.Data.DataColumn("sepa_amendment", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsepa_amendment);
                this.columntgs_interface_status = new global::System.Data.DataColumn("tgs_interface_status", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntgs_interface_status);
                this.columnsportmed_number = new global::System.Data.DataColumn("sportmed_number", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsportmed_number);
                this.columncompany_address = new global::System.Data.DataColumn("company_address", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_address);
                this.columncompany_city = new global::System.Data.DataColumn("company_city", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_city);
                this.columncompany_zip = new global::System.Data.DataColumn("company_zip", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_zip);
                this.columnGuid = new global::System.Data.DataColumn("Guid", typeof(global::System.Guid), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGuid);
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
                this.columnonline_status = new global::System.Data.DataColumn("online_status", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnonline_status);
                this.columnonline_activated = new global::System.Data.DataColumn("online_activated", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnonline_activated);
                this.columnsettings = new global::System.Data.DataColumn("settings", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsettings);
                this.columnlength = new global::System.Data.DataColumn("length", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlength);
                this.columnlast_modified = new global::System.Data.DataColumn("last_modified", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_modified);
                this.columnpicture_hash = new global::System.Data.DataColumn("picture_hash", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture_hash);
                this.columnwebshop_id = new global::System.Data.DataColumn("webshop_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwebshop_id);
                this.columncompany_email = new global::System.Data.DataColumn("company_email", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_email);
                this.columnretention_status_id = new global::System.Data.DataColumn("retention_status_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnretention_status_id);
                this.columnmobile_validated = new global::System.Data.DataColumn("mobile_validated", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmobile_validated);
                this.columnemail_validated = new global::System.Data.DataColumn("email_validated", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemail_validated);
                this.columnsepa_mandate_status = new global::System.Data.DataColumn("sepa_mandate_status", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsepa_mandate_status);
                this.columnsepa_mandate_code = new global::System.Data.DataColumn("sepa_mandate_code", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsepa_mandate_code);
                this.columnsepa_mandate_status_timestamp = new global::System.Data.DataColumn("sepa_mandate_status_timestamp", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsepa_mandate_status_timestamp);
                this.columnterms_agreement = new global::System.Data.DataColumn("terms_agreement", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnterms_agreement);
                this.columntgs_user_id = new global::System.Data.DataColumn("tgs_user_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntgs_user_id);
                this.columncompany_info = new global::System.Data.DataColumn("company_info", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_info);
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
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnmember_id}, true));
                this.columnmember_id.AllowDBNull = false;
                this.columnmember_id.Unique = true;
                this.columnname.MaxLength = 50;
                this.columnsurname.MaxLength = 50;
                this.columnstreet.MaxLength = 50;
                this.columncity.MaxLength = 50;
                this.columnzip.MaxLength = 50;
                this.columncreated_on.AllowDBNull = false;
                this.columntelephone_nbr.MaxLength = 50;
                this.columnmobile_nbr.MaxLength = 50;
                this.columnemail_address.MaxLength = 500;
                this.columnnote.MaxLength = 2147483647;
                this.columnbarcode.AllowDBNull = false;
                this.columnbarcode.MaxLength = 50;
                this.columnmale.AllowDBNull = false;
                this.columnlast_visit.AllowDBNull = false;
                this.columncredit.AllowDBNull = false;
                this.columnfin_dom_nbr.MaxLength = 20;
                this.columnfin_account_nbr.MaxLength = 50;
                this.columnfin_company.MaxLength = 50;
                this.columnfin_vat_nbr.MaxLength = 20;
                this.columnowner.AllowDBNull = false;
                this.columnpassword.MaxLength = 100;
                this.columncreated_by.MaxLength = 50;
                this.columncount_visits.AllowDBNull = false;
                this.columninfo_1.MaxLength = 250;
                this.columninfo_2.MaxLength = 250;
                this.columninfo_3.MaxLength = 250;
                this.columninfo_4.MaxLength = 250;
                this.columninfo_5.MaxLength = 250;
                this.columnblock.AllowDBNull = false;
                this.columnblock_message.MaxLength = 250;
                this.columnlang_id.MaxLength = 5;
                this.columnmessage.AllowDBNull = false;
                this.columnmessage.MaxLength = 250;
                this.columnmessage_type.AllowDBNull = false;
                this.columnpoints.AllowDBNull = false;
                this.columnreminder.AllowDBNull = false;
                this.columnfirst_sepa.AllowDBNull = false;
                this.columnsepa_mandate_id.MaxLength = 35;
                this.columnnational_id.MaxLength = 20;
                this.columnnewsletter.AllowDBNull = false;
                this.columncompany_name.MaxLength = 250;
                this.columninterfaced_member_id.MaxLength = 50;
                this.columninfo_6.MaxLength = 250;
                this.columninfo_7.MaxLength = 250;
                this.columninfo_8.MaxLength = 250;
                this.columninfo_9.MaxLength = 250;
                this.columninfo_10.MaxLength = 250;
                this.columncountry_code.MaxLength = 3;
                this.columnfb_id.MaxLength = 20;
                this.columnapp_os_info.MaxLength = 20;
                this.columnsalt.MaxLength = 100;
                this.columncompany_address.MaxLength = 50;
                this.columncompany_city.MaxLength = 50;
                this.columncompany_zip.MaxLength = 50;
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
                this.columnsettings.MaxLength = 100;
                this.columnpicture_hash.MaxLength = 50;
                this.columnwebshop_id.MaxLength = 50;
                this.columncompany_email.MaxLength = 250;
                this.columnsepa_mandate_code.MaxLength = 20;
                this.columntgs_user_id.MaxLength = 50;
                this.columncompany_info.MaxLength = 2147483647;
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
            public STMEMBERRow NewSTMEMBERRow() {
                return ((STMEMBERRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMEMBERRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMEMBERRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMEMBERRowChanged != null)) {
                    this.STMEMBERRowChanged(this, new STMEMBERRowChangeEvent(((STMEMBERRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STMEMBERRowChanging != null)) {
                    this.STMEMBERRowChanging(this, new STMEMBERRowChangeEvent(((STMEMBERRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STMEMBERRowDeleted != null)) {
                    this.STMEMBERRowDeleted(this, new STMEMBERRowChangeEvent(((STMEMBERRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STMEMBERRowDeleting != null)) {
                    this.STMEMBERRowDeleting(this, new STMEMBERRowChangeEvent(((STMEMBERRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTMEMBERRow(STMEMBERRow row) {
                this.Rows.Remove(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
                global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
                global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
                DLMember ds = new DLMember();
                global::System.Xml.Schema.XmlSchemaAny any1 = new global::System.Xml.Schema.XmlSchemaAny();
                any1.Namespace = "http://www.w3.org/2001/XMLSchema";
                any1.MinOccurs = new decimal(0);
                any1.MaxOccurs = decimal.MaxValue;
                any1.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any1);
                global::System.Xml.Schema.XmlSchemaAny any2 = new global::System.Xml.Schema.XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                any2.MinOccurs = new decimal(1);
                any2.ProcessContents = global::System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                global::System.Xml.Schema.XmlSchemaAttribute attribute = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute.Name = "namespace";
                attribute.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute);
                global::System.Xml.Schema.XmlSchemaAttribute attribute1 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute1.Name = "tableTypeName";
                attribute1.FixedValue = "STMEMBERDataTable";
                type.Attributes.Add(attribute1);
                type.Particle = sequence;
                global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
                if (xs.Contains(dsSchema.TargetNamespace)) {
                    global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                    global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                    try {
                        dsSchema.Write(s1);
                        for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                            global::System.Xml.Schema.XmlSchema schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                            s2.SetLength(0);
                            schema.Write(s2);
                            if ((s1.Length == s2.Length)) {
                                s1.Position = 0;
                                s2.Position = 0;
                                for (; ((s1.Position != s1.Length) 
                                            && (s1.ReadByte() == s2.ReadByte())); ) {
                                    ;
                                }
                                if ((s1.Position == s1.Length)) {
                                    return type;
                                }
                            }
                        }
                    }
                    finally {
                        if ((s1 != null)) {
                            s1.Close();
                        }
                        if ((s2 != null)) {
                            s2.Close();
                        }
                    }
                }
                xs.Add(dsSchema);
                return type;
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class STMEMBERCREDITDataTable : global::System.Data.TypedTableBase<STMEMBERCREDITRow> {
            
            private global::System.Data.DataColumn columncredit_sequence_id;
            
            private global::System.Data.DataColumn columnmember_id;
            
            private global::System.Data.DataColumn columnamount;
            
            private global::System.Data.DataColumn columncreated_on;
            
            private global::System.Data.DataColumn columnpay_id;
            
            private global::System.Data.DataColumn columnnote;
            
            private global::System.Data.DataColumn columncreated_by;
            
            private global::System.Data.DataColumn columnpos_point_id;
            
            private global::System.Data.DataColumn columnowner_id;
            
            private global::System.Data.DataColumn columnweb_order_id;
            
            private global::System.Data.DataColumn columnset_sequence_no;
            
            private global::System.Data.DataColumn columnbill_id;
            
            private global::System.Data.DataColumn columnbook_date;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERCREDITDataTable() {
                this.TableName = "STMEMBERCREDIT";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERCREDITDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected STMEMBERCREDITDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn credit_sequence_idColumn {
                get {
                    return this.columncredit_sequence_id;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn member_idColumn {
                get {
                    return this.columnmember_id;
                }
            }
        }
    }
}
#pragma warning restore 1591
