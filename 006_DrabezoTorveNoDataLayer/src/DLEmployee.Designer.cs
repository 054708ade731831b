namespace Drabezo.TorveNo.DataLayer {
    partial class DLEmployee {
        public partial class STEMPDataTable {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnemp_id = base.Columns["emp_id"];
                this.columnname = base.Columns["name"];
                this.columnfirstname = base.Columns["firstname"];
                this.columnstreet = base.Columns["street"];
                this.columncity = base.Columns["city"];
                this.columnzip = base.Columns["zip"];
                this.columnbirthday = base.Columns["birthday"];
                this.columncreated_on = base.Columns["created_on"];
                this.columntelephone_nbr = base.Columns["telephone_nbr"];
                this.columnmobile_nbr = base.Columns["mobile_nbr"];
                this.columnemail_address = base.Columns["email_address"];
                this.columnnote = base.Columns["note"];
                this.columnbarcode = base.Columns["barcode"];
                this.columnmale = base.Columns["male"];
                this.columnlast_visit = base.Columns["last_visit"];
                this.columnfin_account_nbr = base.Columns["fin_account_nbr"];
                this.columnfin_vat_nbr = base.Columns["fin_vat_nbr"];
                this.columncreated_by = base.Columns["created_by"];
                this.columnowner = base.Columns["owner"];
                this.columnfullname = base.Columns["fullname"];
                this.columnallow_member = base.Columns["allow_member"];
                this.columnallow_member_update = base.Columns["allow_member_update"];
                this.columnallow_member_delete = base.Columns["allow_member_delete"];
                this.columnallow_memberpay = base.Columns["allow_memberpay"];
                this.columnallow_membercredit = base.Columns["allow_membercredit"];
                this.columnallow_emp = base.Columns["allow_emp"];
                this.columnallow_emp_update = base.Columns["allow_emp_update"];
                this.columnallow_emp_delete = base.Columns["allow_emp_delete"];
                this.columnallow_bar = base.Columns["allow_bar"];
                this.columnallow_report = base.Columns["allow_report"];
                this.columnallow_planning = base.Columns["allow_planning"];
                this.columnallow_planning_update = base.Columns["allow_planning_update"];
                this.columnallow_planning_reservation = base.Columns["allow_planning_reservation"];
                this.columnallow_settings = base.Columns["allow_settings"];
                this.columnallow_bartender = base.Columns["allow_bartender"];
                this.columnallow_barundo = base.Columns["allow_barundo"];
                this.columnallow_barremove = base.Columns["allow_barremove"];
                this.columnallow_dashboard = base.Columns["allow_dashboard"];
                this.columnallow_bar_stock = base.Columns["allow_bar_stock"];
                this.columnlast_web_session = base.Columns["last_web_session"];
                this.columnallow_pos = base.Columns["allow_pos"];
                this.columnallow_invoices = base.Columns["allow_invoices"];
                this.columnallow_invoice_delete = base.Columns["allow_invoice_delete"];
                this.columnallow_invoice_update = base.Columns["allow_invoice_update"];
                this.columnallow_invoices_view = base.Columns["allow_invoices_view"];
                this.columnallow_pos_tables = base.Columns["allow_pos_tables"];
                this.columnallow_pos_change_filter = base.Columns["allow_pos_change_filter"];
                this.columnallow_sms = base.Columns["allow_sms"];
                this.columnallow_member_block = base.Columns["allow_member_block"];
                this.columnallow_incasso = base.Columns["allow_incasso"];
                this.columnallow_memberpay_add = base.Columns["allow_memberpay_add"];
                this.columnallow_memberpay_del = base.Columns["allow_memberpay_del"];
                this.columnopen_gate = base.Columns["open_gate"];
                this.columnallow_member_new = base.Columns["allow_member_new"];
                this.columnallow_export_members = base.Columns["allow_export_members"];
                this.columnallow_export_pos = base.Columns["allow_export_pos"];
                this.columnallow_export_planner = base.Columns["allow_export_planner"];
                this.columnallow_pos_delete = base.Columns["allow_pos_delete"];
                this.columnallow_pos_settings = base.Columns["allow_pos_settings"];
                this.columnallow_change_price = base.Columns["allow_change_price"];
                this.columnallow_change_date = base.Columns["allow_change_date"];
                this.columnallow_change_id = base.Columns["allow_change_id"];
                this.columnallow_sub_maintain = base.Columns["allow_sub_maintain"];
                this.columnallow_sub_search = base.Columns["allow_sub_search"];
                this.columnallow_bar_tables_empty = base.Columns["allow_bar_tables_empty"];
                this.columnallow_change_visits = base.Columns["allow_change_visits"];
                this.columnactive = base.Columns["active"];
                this.columnallow_change_payline = base.Columns["allow_change_payline"];
                this.columngroup_id = base.Columns["group_id"];
                this.columnschedule = base.Columns["schedule"];
                this.columnallow_change_enddate = base.Columns["allow_change_enddate"];
                this.columnallow_bar_today = base.Columns["allow_bar_today"];
                this.columnhome_owner_id = base.Columns["home_owner_id"];
                this.columnpassword = base.Columns["password"];
                this.columnemail_display = base.Columns["email_display"];
                this.columncheckin_type = base.Columns["checkin_type"];
                this.columnallow_member_suspend = base.Columns["allow_member_suspend"];
                this.columnallow_member_suspend_update = base.Columns["allow_member_suspend_update"];
                this.columnallow_planning_settings = base.Columns["allow_planning_settings"];
                this.columnallow_virtual_fitness = base.Columns["allow_virtual_fitness"];
                this.columnlang_id = base.Columns["lang_id"];
                this.columnallow_change_club = base.Columns["allow_change_club"];
                this.columnallow_tasks = base.Columns["allow_tasks"];
                this.columnallow_search_checkin = base.Columns["allow_search_checkin"];
                this.columnallow_mailbox = base.Columns["allow_mailbox"];
                this.columninitials = base.Columns["initials"];
                this.columnsalt = base.Columns["salt"];
                this.columnallow_sub_pay = base.Columns["allow_sub_pay"];
                this.columnallow_checkin_remove = base.Columns["allow_checkin_remove"];
                this.columnallow_sales = base.Columns["allow_sales"];
                this.columncolor = base.Columns["color"];
                this.columnonline_status = base.Columns["online_status"];
                this.columnaccess_id = base.Columns["access_id"];
                this.columnGuid = base.Columns["Guid"];
                this.columnonline_activated = base.Columns["online_activated"];
                this.columnlast_modified = base.Columns["last_modified"];
                this.columnlast_app_session = base.Columns["last_app_session"];
                this.columnpicture_hash = base.Columns["picture_hash"];
                this.columnapp_os_info = base.Columns["app_os_info"];
                this.columnfin_company = base.Columns["fin_company"];
                this.columnlast_owner_id = base.Columns["last_owner_id"];
                this.columnsettings = base.Columns["settings"];
                this.columncompany_address = base.Columns["company_address"];
                this.columncompany_city = base.Columns["company_city"];
                this.columncompany_zip = base.Columns["company_zip"];
                this.columncompany_email = base.Columns["company_email"];
                this.columncompany_name = base.Columns["company_name"];
                this.columnglobal_id = base.Columns["global_id"];
                this.columncountry_code = base.Columns["country_code"];
                this.columnlogin_code = base.Columns["login_code"];
                this.columncompany_peppol_id = base.Columns["company_peppol_id"];
                this.columnemployed_since = base.Columns["employed_since"];
                this.columncontract_hours = base.Columns["contract_hours"];
                this.columnhourly_wage = base.Columns["hourly_wage"];
            }
        }
    }
}
