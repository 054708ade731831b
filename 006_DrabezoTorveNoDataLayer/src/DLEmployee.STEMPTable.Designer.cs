namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DLEmployee")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class DLEmployee : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class STEMPDataTable : global::System.Data.TypedTableBase<STEMPRow> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnname = new global::System.Data.DataColumn("name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columnfirstname = new global::System.Data.DataColumn("firstname", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfirstname);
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
                this.columnfin_account_nbr = new global::System.Data.DataColumn("fin_account_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfin_account_nbr);
                this.columnfin_vat_nbr = new global::System.Data.DataColumn("fin_vat_nbr", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfin_vat_nbr);
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columnowner = new global::System.Data.DataColumn("owner", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner);
                this.columnfullname = new global::System.Data.DataColumn("fullname", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfullname);
                this.columnallow_member = new global::System.Data.DataColumn("allow_member", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_member);
                this.columnallow_member_update = new global::System.Data.DataColumn("allow_member_update", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_member_update);
                this.columnallow_member_delete = new global::System.Data.DataColumn("allow_member_delete", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_member_delete);
                this.columnallow_memberpay = new global::System.Data.DataColumn("allow_memberpay", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_memberpay);
                this.columnallow_membercredit = new global::System.Data.DataColumn("allow_membercredit", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_membercredit);
                this.columnallow_emp = new global::System.Data.DataColumn("allow_emp", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_emp);
                this.columnallow_emp_update = new global::System.Data.DataColumn("allow_emp_update", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_emp_update);
                this.columnallow_emp_delete = new global::System.Data.DataColumn("allow_emp_delete", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_emp_delete);
                this.columnallow_bar = new global::System.Data.DataColumn("allow_bar", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_bar);
                this.columnallow_report = new global::System.Data.DataColumn("allow_report", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_report);
                this.columnallow_planning = new global::System.Data.DataColumn("allow_planning", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_planning);
                this.columnallow_planning_update = new global::System.Data.DataColumn("allow_planning_update", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_planning_update);
                this.columnallow_planning_reservation = new global::System.Data.DataColumn("allow_planning_reservation", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_planning_reservation);
                this.columnallow_settings = new global::System.Data.DataColumn("allow_settings", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_settings);
                this.columnallow_bartender = new global::System.Data.DataColumn("allow_bartender", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_bartender);
                this.columnallow_barundo = new global::System.Data.DataColumn("allow_barundo", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_barundo);
                this.columnallow_barremove = new global::System.Data.DataColumn("allow_barremove", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_barremove);
                this.columnallow_dashboard = new global::System.Data.DataColumn("allow_dashboard", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_dashboard);
                this.columnallow_bar_stock = new global::System.Data.DataColumn("allow_bar_stock", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_bar_stock);
                this.columnlast_web_session = new global::System.Data.DataColumn("last_web_session", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_web_session);
                this.columnallow_pos = new global::System.Data.DataColumn("allow_pos", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_pos);
                this.columnallow_invoices = new global::System.Data.DataColumn("allow_invoices", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_invoices);
                this.columnallow_invoice_delete = new global::System.Data.DataColumn("allow_invoice_delete", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_invoice_delete);
                this.columnallow_invoice_update = new global::System.Data.DataColumn("allow_invoice_update", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_invoice_update);
                this.columnallow_invoices_view = new global::System.Data.DataColumn("allow_invoices_view", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_invoices_view);
                this.columnallow_pos_tables = new global::System.Data.DataColumn("allow_pos_tables", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_pos_tables);
                this.columnallow_pos_change_filter = new global::System.Data.DataColumn("allow_pos_change_filter", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_pos_change_filter);
                this.columnallow_sms = new global::System.Data.DataColumn("allow_sms", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_sms);
                this.columnallow_member_block = new global::System.Data.DataColumn("allow_member_block", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_member_block);
                this.columnallow_incasso = new global::System.Data.DataColumn("allow_incasso", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_incasso);
                this.columnallow_memberpay_add = new global::System.Data.DataColumn("allow_memberpay_add", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_memberpay_add);
                this.columnallow_memberpay_del = new global::System.Data.DataColumn("allow_memberpay_del", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_memberpay_del);
                this.columnopen_gate = new global::System.Data.DataColumn("open_gate", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnopen_gate);
                this.columnallow_member_new = new global::System.Data.DataColumn("allow_member_new", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_member_new);
                this.columnallow_export_members = new global::System.Data.DataColumn("allow_export_members", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_export_members);
                this.columnallow_export_pos = new global::System.Data.DataColumn("allow_export_pos", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_export_pos);
                this.columnallow_export_planner = new global::System.Data.DataColumn("allow_export_planner", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_export_planner);
                this.columnallow_pos_delete = new global::System.Data.DataColumn("allow_pos_delete", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_pos_delete);
                this.columnallow_pos_settings = new global::System.Data.DataColumn("allow_pos_settings", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_pos_settings);
                this.columnallow_change_price = new global::System.Data.DataColumn("allow_change_price", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_change_price);
                this.columnallow_change_date = new global::System.Data.DataColumn("allow_change_date", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_change_date);
                this.columnallow_change_id = new global::System.Data.DataColumn("allow_change_id", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_change_id);
                this.columnallow_sub_maintain = new global::System.Data.DataColumn("allow_sub_maintain", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_sub_maintain);
                this.columnallow_sub_search = new global::System.Data.DataColumn("allow_sub_search", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_sub_search);
                this.columnallow_bar_tables_empty = new global::System.Data.DataColumn("allow_bar_tables_empty", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_bar_tables_empty);
                this.columnallow_change_visits = new global::System.Data.DataColumn("allow_change_visits", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_change_visits);
                this.columnactive = new global::System.Data.DataColumn("active", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnactive);
                this.columnallow_change_payline = new global::System.Data.DataColumn("allow_change_payline", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_change_payline);
                this.columngroup_id = new global::System.Data.DataColumn("group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columngroup_id);
                this.columnschedule = new global::System.Data.DataColumn("schedule", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnschedule);
                this.columnallow_change_enddate = new global::System.Data.DataColumn("allow_change_enddate", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_change_enddate);
                this.columnallow_bar_today = new global::System.Data.DataColumn("allow_bar_today", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_bar_today);
                this.columnhome_owner_id = new global::System.Data.DataColumn("home_owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnhome_owner_id);
                this.columnpassword = new global::System.Data.DataColumn("password", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpassword);
                this.columnemail_display = new global::System.Data.DataColumn("email_display", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemail_display);
                this.columncheckin_type = new global::System.Data.DataColumn("checkin_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncheckin_type);
                this.columnallow_member_suspend = new global::System.Data.DataColumn("allow_member_suspend", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_member_suspend);
                this.columnallow_member_suspend_update = new global::System.Data.DataColumn("allow_member_suspend_update", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_member_suspend_update);
                this.columnallow_planning_settings = new global::System.Data.DataColumn("allow_planning_settings", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_planning_settings);
                this.columnallow_virtual_fitness = new global::System.Data.DataColumn("allow_virtual_fitness", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_virtual_fitness);
                this.columnlang_id = new global::System.Data.DataColumn("lang_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlang_id);
                this.columnallow_change_club = new global::System.Data.DataColumn("allow_change_club", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_change_club);
                this.columnallow_tasks = new global::System.Data.DataColumn("allow_tasks", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_tasks);
                this.columnallow_search_checkin = new global::System.Data.DataColumn("allow_search_checkin", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_search_checkin);
                this.columnallow_mailbox = new global::System.Data.DataColumn("allow_mailbox", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_mailbox);
                this.columninitials = new global::System.Data.DataColumn("initials", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninitials);
                this.columnsalt = new global::System.Data.DataColumn("salt", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsalt);
                this.columnallow_sub_pay = new global::System.Data.DataColumn("allow_sub_pay", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_sub_pay);
                this.columnallow_checkin_remove = new global::System.Data.DataColumn("allow_checkin_remove", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_checkin_remove);
                this.columnallow_sales = new global::System.Data.DataColumn("allow_sales", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallow_sales);
                this.columncolor = new global::System.Data.DataColumn("color", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncolor);
                this.columnonline_status = new global::System.Data.DataColumn("online_status", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnonline_status);
                this.columnaccess_id = new global::System.Data.DataColumn("access_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnaccess_id);
                this.columnGuid = new global::System.Data.DataColumn("Guid", typeof(global::System.Guid), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnGuid);
                this.columnonline_activated = new global::System.Data.DataColumn("online_activated", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnonline_activated);
                this.columnlast_modified = new global::System.Data.DataColumn("last_modified", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_modified);
                this.columnlast_app_session = new global::System.Data.DataColumn("last_app_session", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_app_session);
                this.columnpicture_hash = new global::System.Data.DataColumn("picture_hash", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture_hash);
                this.columnapp_os_info = new global::System.Data.DataColumn("app_os_info", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnapp_os_info);
                this.columnfin_company = new global::System.Data.DataColumn("fin_company", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfin_company);
                this.columnlast_owner_id = new global::System.Data.DataColumn("last_owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_owner_id);
                this.columnsettings = new global::System.Data.DataColumn("settings", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsettings);
                this.columncompany_address = new global::System.Data.DataColumn("company_address", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_address);
                this.columncompany_city = new global::System.Data.DataColumn("company_city", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_city);
                this.columncompany_zip = new global::System.Data.DataColumn("company_zip", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_zip);
                this.columncompany_email = new global::System.Data.DataColumn("company_email", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_email);
                this.columncompany_name = new global::System.Data.DataColumn("company_name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_name);
                this.columnglobal_id = new global::System.Data.DataColumn("global_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnglobal_id);
                this.columncountry_code = new global::System.Data.DataColumn("country_code", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncountry_code);
                this.columnlogin_code = new global::System.Data.DataColumn("login_code", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlogin_code);
                this.columncompany_peppol_id = new global::System.Data.DataColumn("company_peppol_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompany_peppol_id);
                this.columnemployed_since = new global::System.Data.DataColumn("employed_since", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemployed_since);
                this.columncontract_hours = new global::System.Data.DataColumn("contract_hours", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncontract_hours);
                this.columnhourly_wage = new global::System.Data.DataColumn("hourly_wage", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnhourly_wage);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnemp_id}, true));
                this.columnemp_id.AllowDBNull = false;
                this.columnemp_id.Unique = true;
                this.columnname.MaxLength = 50;
                this.columnfirstname.MaxLength = 50;
                this.columnstreet.MaxLength = 50;
                this.columncity.MaxLength = 50;
                this.columnzip.MaxLength = 50;
                this.columncreated_on.AllowDBNull = false;
                this.columntelephone_nbr.MaxLength = 50;
                this.columnmobile_nbr.MaxLength = 50;
                this.columnemail_address.MaxLength = 50;
                this.columnnote.MaxLength = 2147483647;
                this.columnbarcode.AllowDBNull = false;
                this.columnbarcode.MaxLength = 50;
                this.columnlast_visit.AllowDBNull = false;
                this.columnfin_account_nbr.MaxLength = 50;
                this.columnfin_vat_nbr.MaxLength = 20;
                this.columncreated_by.MaxLength = 50;
                this.columnowner.AllowDBNull = false;
                this.columnfullname.ReadOnly = true;
                this.columnfullname.MaxLength = 101;
                this.columnallow_member.AllowDBNull = false;
                this.columnallow_member_update.AllowDBNull = false;
                this.columnallow_member_delete.AllowDBNull = false;
                this.columnallow_memberpay.AllowDBNull = false;
                this.columnallow_membercredit.AllowDBNull = false;
                this.columnallow_emp.AllowDBNull = false;
                this.columnallow_emp_update.AllowDBNull = false;
                this.columnallow_emp_delete.AllowDBNull = false;
                this.columnallow_bar.AllowDBNull = false;
                this.columnallow_report.AllowDBNull = false;
                this.columnallow_planning.AllowDBNull = false;
                this.columnallow_planning_update.AllowDBNull = false;
                this.columnallow_planning_reservation.AllowDBNull = false;
                this.columnallow_settings.AllowDBNull = false;
                this.columnallow_bartender.AllowDBNull = false;
                this.columnallow_barundo.AllowDBNull = false;
                this.columnallow_barremove.AllowDBNull = false;
                this.columnallow_dashboard.AllowDBNull = false;
                this.columnallow_bar_stock.AllowDBNull = false;
                this.columnallow_pos.AllowDBNull = false;
                this.columnallow_invoices.AllowDBNull = false;
                this.columnallow_invoice_delete.AllowDBNull = false;
                this.columnallow_invoice_update.AllowDBNull = false;
                this.columnallow_invoices_view.AllowDBNull = false;
                this.columnallow_pos_tables.AllowDBNull = false;
                this.columnallow_pos_change_filter.AllowDBNull = false;
                this.columnallow_sms.AllowDBNull = false;
                this.columnallow_member_block.AllowDBNull = false;
                this.columnallow_incasso.AllowDBNull = false;
                this.columnallow_memberpay_add.AllowDBNull = false;
                this.columnallow_memberpay_del.AllowDBNull = false;
                this.columnopen_gate.AllowDBNull = false;
                this.columnallow_member_new.AllowDBNull = false;
                this.columnallow_export_members.AllowDBNull = false;
                this.columnallow_export_pos.AllowDBNull = false;
                this.columnallow_export_planner.AllowDBNull = false;
                this.columnallow_pos_delete.AllowDBNull = false;
                this.columnallow_pos_settings.AllowDBNull = false;
                this.columnallow_change_price.AllowDBNull = false;
                this.columnallow_change_date.AllowDBNull = false;
                this.columnallow_change_id.AllowDBNull = false;
                this.columnallow_sub_maintain.AllowDBNull = false;
                this.columnallow_sub_search.AllowDBNull = false;
                this.columnallow_bar_tables_empty.AllowDBNull = false;
                this.columnallow_change_visits.AllowDBNull = false;
                this.columnactive.AllowDBNull = false;
                this.columnallow_change_payline.AllowDBNull = false;
                this.columngroup_id.AllowDBNull = false;
                this.columnschedule.AllowDBNull = false;
                this.columnallow_change_enddate.AllowDBNull = false;
                this.columnallow_bar_today.AllowDBNull = false;
                this.columnhome_owner_id.AllowDBNull = false;
                this.columnpassword.MaxLength = 100;
                this.columnemail_display.MaxLength = 50;
                this.columncheckin_type.AllowDBNull = false;
                this.columnallow_member_suspend.AllowDBNull = false;
                this.columnallow_member_suspend_update.AllowDBNull = false;
                this.columnallow_planning_settings.AllowDBNull = false;
                this.columnallow_virtual_fitness.AllowDBNull = false;
                this.columnlang_id.MaxLength = 5;
                this.columnallow_change_club.AllowDBNull = false;
                this.columnallow_tasks.AllowDBNull = false;
                this.columnallow_search_checkin.AllowDBNull = false;
                this.columnallow_mailbox.AllowDBNull = false;
                this.columninitials.MaxLength = 10;
                this.columnsalt.MaxLength = 100;
                this.columnallow_sub_pay.AllowDBNull = false;
                this.columnallow_checkin_remove.AllowDBNull = false;
                this.columnallow_sales.AllowDBNull = false;
                this.columncolor.AllowDBNull = false;
                this.columnonline_status.AllowDBNull = false;
                this.columnlast_modified.AllowDBNull = false;
                this.columnpicture_hash.MaxLength = 50;
                this.columnapp_os_info.MaxLength = 20;
                this.columnfin_company.MaxLength = 50;
                this.columnsettings.MaxLength = 100;
                this.columncompany_address.MaxLength = 100;
                this.columncompany_city.MaxLength = 100;
                this.columncompany_zip.MaxLength = 50;
                this.columncompany_email.MaxLength = 250;
                this.columncompany_name.MaxLength = 100;
                this.columnglobal_id.MaxLength = 50;
                this.columncountry_code.MaxLength = 3;
                this.columncompany_peppol_id.MaxLength = 50;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPRow NewSTEMPRow() {
                return ((STEMPRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPRowChanged != null)) {
                    this.STEMPRowChanged(this, new STEMPRowChangeEvent(((STEMPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPRowChanging != null)) {
                    this.STEMPRowChanging(this, new STEMPRowChangeEvent(((STEMPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPRowDeleted != null)) {
                    this.STEMPRowDeleted(this, new STEMPRowChangeEvent(((STEMPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPRowDeleting != null)) {
                    this.STEMPRowDeleting(this, new STEMPRowChangeEvent(((STEMPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPRow(STEMPRow row) {
                this.Rows.Remove(row);
            }
        }
    }
}
#pragma warning restore 1591
