namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DLPlanner : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class STCALENDARGROUPDataTable : global::System.Data.TypedTableBase<STCALENDARGROUPRow> {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STCALENDARGROUPRow FindBycal_group_id(int cal_group_id) {
                return ((STCALENDARGROUPRow)(this.Rows.Find(new object[] {cal_group_id})));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STCALENDARGROUPDataTable cln = ((STCALENDARGROUPDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STCALENDARGROUPDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columncal_group_id = base.Columns["cal_group_id"];
                this.columncal_group_description = base.Columns["cal_group_description"];
                this.columncalendar_view = base.Columns["calendar_view"];
                this.columnvisible_customer = base.Columns["visible_customer"];
                this.columntimespan = base.Columns["timespan"];
                this.columnstop_minute = base.Columns["stop_minute"];
                this.columnstop_hour = base.Columns["stop_hour"];
                this.columnstart_minute = base.Columns["start_minute"];
                this.columnstart_hour = base.Columns["start_hour"];
                this.columnvisible_web = base.Columns["visible_web"];
                this.columnvisible_mobile = base.Columns["visible_mobile"];
                this.columndays_upfront = base.Columns["days_upfront"];
                this.columnmax_reservations = base.Columns["max_reservations"];
                this.columnweeks_in_month = base.Columns["weeks_in_month"];
                this.columnshow_max_available = base.Columns["show_max_available"];
                this.columnclick_once_occupied_member_id = base.Columns["click_once_occupied_member_id"];
                this.columnclick_once_occupied = base.Columns["click_once_occupied"];
                this.columnshow_note_above_desc = base.Columns["show_note_above_desc"];
                this.columnshow_member_above_desc = base.Columns["show_member_above_desc"];
                this.columnsubstract_visit = base.Columns["substract_visit"];
                this.columnprint_ticket = base.Columns["print_ticket"];
                this.columncancel_until_min = base.Columns["cancel_until_min"];
                this.columnshow_footer = base.Columns["show_footer"];
                this.columnprint_web = base.Columns["print_web"];
                this.columnmax_places = base.Columns["max_places"];
                this.columnmax_places_time_quantity = base.Columns["max_places_time_quantity"];
                this.columnmax_places_time_unit = base.Columns["max_places_time_unit"];
                this.columnauto_shift_waitinglist = base.Columns["auto_shift_waitinglist"];
                this.columnmin_age = base.Columns["min_age"];
                this.columnwaiting_list_member_enabled = base.Columns["waiting_list_member_enabled"];
                this.columnsubstract_visit_immediate = base.Columns["substract_visit_immediate"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnracketsport_mode = base.Columns["racketsport_mode"];
                this.columnemp_mandatory = base.Columns["emp_mandatory"];
                this.columnmax_reservations_total = base.Columns["max_reservations_total"];
                this.columnhours_upfront = base.Columns["hours_upfront"];
                this.columnmin_upfront = base.Columns["min_upfront"];
                this.columnweb_show_room = base.Columns["web_show_room"];
                this.columnweb_show_employee = base.Columns["web_show_employee"];
                this.columnweb_show_count = base.Columns["web_show_count"];
                this.columnweb_show_other_reservations = base.Columns["web_show_other_reservations"];
                this.columnminutes_waitlist_shift = base.Columns["minutes_waitlist_shift"];
                this.columnweb_calendar_view = base.Columns["web_calendar_view"];
                this.columnreservation_mode = base.Columns["reservation_mode"];
                this.columnreservation_until_min = base.Columns["reservation_until_min"];
                this.columncustomer_info = base.Columns["customer_info"];
                this.columnpoints = base.Columns["points"];
                this.columnsub_active_mand_reservation = base.Columns["sub_active_mand_reservation"];
                this.columnstart_reservations = base.Columns["start_reservations"];
                this.columnbooking_wizard = base.Columns["booking_wizard"];
                this.columnemp_view = base.Columns["emp_view"];
                this.columncolor_mode = base.Columns["color_mode"];
                this.columnpicture_hash = base.Columns["picture_hash"];
                this.columnbooking_wizard_type = base.Columns["booking_wizard_type"];
                this.columnsend_qrcode_type = base.Columns["send_qrcode_type"];
                this.columnwizard_settings = base.Columns["wizard_settings"];
                this.columnreservation_mail_id = base.Columns["reservation_mail_id"];
                this.columncancel_mail_id = base.Columns["cancel_mail_id"];
                this.columnwebshop_mail_id = base.Columns["webshop_mail_id"];
                this.columnwizard_redirect = base.Columns["wizard_redirect"];
                this.columnsend_cancel_sms = base.Columns["send_cancel_sms"];
                this.columndeleted = base.Columns["deleted"];
                this.columnmirror_sales = base.Columns["mirror_sales"];
                this.columnshow_emp_schedule = base.Columns["show_emp_schedule"];
                this.columnregistration_page_id = base.Columns["registration_page_id"];
                this.columnlong_description = base.Columns["long_description"];
                this.columnseq_no = base.Columns["seq_no"];
                this.columnmax_lead_bookings = base.Columns["max_lead_bookings"];
                this.columnweb_booking_view = base.Columns["web_booking_view"];
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columncal_group_id = new global::System.Data.DataColumn("cal_group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncal_group_id);
                this.columncal_group_description = new global::System.Data.DataColumn("cal_group_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncal_group_description);
                this.columncalendar_view = new global::System.Data.DataColumn("calendar_view", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncalendar_view);
                this.columnvisible_customer = new global::System.Data.DataColumn("visible_customer", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvisible_customer);
                this.columntimespan = new global::System.Data.DataColumn("timespan", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntimespan);
                this.columnstop_minute = new global::System.Data.DataColumn("stop_minute", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstop_minute);
                this.columnstop_hour = new global::System.Data.DataColumn("stop_hour", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstop_hour);
                this.columnstart_minute = new global::System.Data.DataColumn("start_minute", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstart_minute);
                this.columnstart_hour = new global::System.Data.DataColumn("start_hour", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstart_hour);
                this.columnvisible_web = new global::System.Data.DataColumn("visible_web", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvisible_web);
                this.columnvisible_mobile = new global::System.Data.DataColumn("visible_mobile", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvisible_mobile);
                this.columndays_upfront = new global::System.Data.DataColumn("days_upfront", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndays_upfront);
                this.columnmax_reservations = new global::System.Data.DataColumn("max_reservations", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_reservations);
                this.columnweeks_in_month = new global::System.Data.DataColumn("weeks_in_month", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweeks_in_month);
                this.columnshow_max_available = new global::System.Data.DataColumn("show_max_available", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnshow_max_available);
                this.columnclick_once_occupied_member_id = new global::System.Data.DataColumn("click_once_occupied_member_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnclick_once_occupied_member_id);
                this.columnclick_once_occupied = new global::System.Data.DataColumn("click_once_occupied", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnclick_once_occupied);
                this.columnshow_note_above_desc = new global::System.Data.DataColumn("show_note_above_desc", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnshow_note_above_desc);
                this.columnshow_member_above_desc = new global::System.Data.DataColumn("show_member_above_desc", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnshow_member_above_desc);
                this.columnsubstract_visit = new global::System.Data.DataColumn("substract_visit", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsubstract_visit);
                this.columnprint_ticket = new global::System.Data.DataColumn("print_ticket", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprint_ticket);
                this.columncancel_until_min = new global::System.Data.DataColumn("cancel_until_min", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncancel_until_min);
                this.columnshow_footer = new global::System.Data.DataColumn("show_footer", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnshow_footer);
                this.columnprint_web = new global::System.Data.DataColumn("print_web", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprint_web);
                this.columnmax_places = new global::System.Data.DataColumn("max_places", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_places);
                this.columnmax_places_time_quantity = new global::System.Data.DataColumn("max_places_time_quantity", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_places_time_quantity);
                this.columnmax_places_time_unit = new global::System.Data.DataColumn("max_places_time_unit", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_places_time_unit);
                this.columnauto_shift_waitinglist = new global::System.Data.DataColumn("auto_shift_waitinglist", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnauto_shift_waitinglist);
                this.columnmin_age = new global::System.Data.DataColumn("min_age", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmin_age);
                this.columnwaiting_list_member_enabled = new global::System.Data.DataColumn("waiting_list_member_enabled", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwaiting_list_member_enabled);
                this.columnsubstract_visit_immediate = new global::System.Data.DataColumn("substract_visit_immediate", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsubstract_visit_immediate);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnracketsport_mode = new global::System.Data.DataColumn("racketsport_mode", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnracketsport_mode);
                this.columnemp_mandatory = new global::System.Data.DataColumn("emp_mandatory", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_mandatory);
                this.columnmax_reservations_total = new global::System.Data.DataColumn("max_reservations_total", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_reservations_total);
                this.columnhours_upfront = new global::System.Data.DataColumn("hours_upfront", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnhours_upfront);
                this.columnmin_upfront = new global::System.Data.DataColumn("min_upfront", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmin_upfront);
                this.columnweb_show_room = new global::System.Data.DataColumn("web_show_room", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_show_room);
                this.columnweb_show_employee = new global::System.Data.DataColumn("web_show_employee", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_show_employee);
                this.columnweb_show_count = new global::System.Data.DataColumn("web_show_count", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_show_count);
                this.columnweb_show_other_reservations = new global::System.Data.DataColumn("web_show_other_reservations", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_show_other_reservations);
                this.columnminutes_waitlist_shift = new global::System.Data.DataColumn("minutes_waitlist_shift", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnminutes_waitlist_shift);
                this.columnweb_calendar_view = new global::System.Data.DataColumn("web_calendar_view", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_calendar_view);
                this.columnreservation_mode = new global::System.Data.DataColumn("reservation_mode", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnreservation_mode);
                this.columnreservation_until_min = new global::System.Data.DataColumn("reservation_until_min", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnreservation_until_min);
                this.columncustomer_info = new global::System.Data.DataColumn("customer_info", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncustomer_info);
                this.columnpoints = new global::System.Data.DataColumn("points", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpoints);
                this.columnsub_active_mand_reservation = new global::System.Data.DataColumn("sub_active_mand_reservation", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsub_active_mand_reservation);
                this.columnstart_reservations = new global::System.Data.DataColumn("start_reservations", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstart_reservations);
                this.columnbooking_wizard = new global::System.Data.DataColumn("booking_wizard", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbooking_wizard);
                this.columnemp_view = new global::System.Data.DataColumn("emp_view", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_view);
                this.columncolor_mode = new global::System.Data.DataColumn("color_mode", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncolor_mode);
                this.columnpicture_hash = new global::System.Data.DataColumn("picture_hash", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture_hash);
                this.columnbooking_wizard_type = new global::System.Data.DataColumn("booking_wizard_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbooking_wizard_type);
                this.columnsend_qrcode_type = new global::System.Data.DataColumn("send_qrcode_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsend_qrcode_type);
                this.columnwizard_settings = new global::System.Data.DataColumn("wizard_settings", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwizard_settings);
                this.columnreservation_mail_id = new global::System.Data.DataColumn("reservation_mail_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnreservation_mail_id);
                this.columncancel_mail_id = new global::System.Data.DataColumn("cancel_mail_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncancel_mail_id);
                this.columnwebshop_mail_id = new global::System.Data.DataColumn("webshop_mail_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwebshop_mail_id);
                this.columnwizard_redirect = new global::System.Data.DataColumn("wizard_redirect", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwizard_redirect);
                this.columnsend_cancel_sms = new global::System.Data.DataColumn("send_cancel_sms", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsend_cancel_sms);
                this.columndeleted = new global::System.Data.DataColumn("deleted", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndeleted);
                this.columnmirror_sales = new global::System.Data.DataColumn("mirror_sales", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmirror_sales);
                this.columnshow_emp_schedule = new global::System.Data.DataColumn("show_emp_schedule", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnshow_emp_schedule);
                this.columnregistration_page_id = new global::System.Data.DataColumn("registration_page_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnregistration_page_id);
                this.columnlong_description = new global::System.Data.DataColumn("long_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlong_description);
                this.columnseq_no = new global::System.Data.DataColumn("seq_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnseq_no);
                this.columnmax_lead_bookings = new global::System.Data.DataColumn("max_lead_bookings", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmax_lead_bookings);
                this.columnweb_booking_view = new global::System.Data.DataColumn("web_booking_view", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweb_booking_view);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columncal_group_id}, true));
                this.columncal_group_id.AutoIncrement = true;
                this.columncal_group_id.AllowDBNull = false;
                this.columncal_group_id.ReadOnly = true;
                this.columncal_group_id.Unique = true;
                this.columncal_group_description.MaxLength = 50;
                this.columncalendar_view.AllowDBNull = false;
                this.columnvisible_customer.AllowDBNull = false;
                this.columntimespan.AllowDBNull = false;
                this.columnstop_minute.AllowDBNull = false;
                this.columnstop_hour.AllowDBNull = false;
                this.columnstart_minute.AllowDBNull = false;
                this.columnstart_hour.AllowDBNull = false;
                this.columnvisible_web.AllowDBNull = false;
                this.columnvisible_mobile.AllowDBNull = false;
                this.columndays_upfront.AllowDBNull = false;
                this.columnmax_reservations.AllowDBNull = false;
                this.columnweeks_in_month.AllowDBNull = false;
                this.columnshow_max_available.AllowDBNull = false;
                this.columnclick_once_occupied.AllowDBNull = false;
                this.columnshow_note_above_desc.AllowDBNull = false;
                this.columnshow_member_above_desc.AllowDBNull = false;
                this.columnsubstract_visit.AllowDBNull = false;
                this.columnprint_ticket.AllowDBNull = false;
                this.columncancel_until_min.AllowDBNull = false;
                this.columnshow_footer.AllowDBNull = false;
                this.columnprint_web.AllowDBNull = false;
                this.columnmax_places.AllowDBNull = false;
                this.columnmax_places_time_quantity.AllowDBNull = false;
                this.columnmax_places_time_unit.AllowDBNull = false;
                this.columnauto_shift_waitinglist.AllowDBNull = false;
                this.columnmin_age.AllowDBNull = false;
                this.columnwaiting_list_member_enabled.AllowDBNull = false;
                this.columnsubstract_visit_immediate.AllowDBNull = false;
                this.columnowner_id.AllowDBNull = false;
                this.columnracketsport_mode.AllowDBNull = false;
                this.columnemp_mandatory.AllowDBNull = false;
                this.columnweb_show_room.AllowDBNull = false;
                this.columnweb_show_employee.AllowDBNull = false;
                this.columnweb_show_count.AllowDBNull = false;
                this.columnweb_show_other_reservations.AllowDBNull = false;
                this.columnweb_calendar_view.AllowDBNull = false;
                this.columnreservation_mode.AllowDBNull = false;
                this.columnreservation_until_min.AllowDBNull = false;
                this.columncustomer_info.MaxLength = 2048;
                this.columnpoints.AllowDBNull = false;
                this.columnsub_active_mand_reservation.AllowDBNull = false;
                this.columnbooking_wizard.AllowDBNull = false;
                this.columnemp_view.AllowDBNull = false;
                this.columnpicture_hash.MaxLength = 50;
                this.columnwizard_settings.MaxLength = 50;
                this.columnwizard_redirect.MaxLength = 500;
                this.columnmirror_sales.AllowDBNull = false;
                this.columnshow_emp_schedule.AllowDBNull = false;
                this.columnlong_description.MaxLength = 2147483647;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STCALENDARGROUPRow NewSTCALENDARGROUPRow() {
                return ((STCALENDARGROUPRow)(this.NewRow()));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STCALENDARGROUPRow(builder);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STCALENDARGROUPRow);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STCALENDARGROUPRowChanged != null)) {
                    this.STCALENDARGROUPRowChanged(this, new STCALENDARGROUPRowChangeEvent(((STCALENDARGROUPRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STCALENDARGROUPRowChanging != null)) {
                    this.STCALENDARGROUPRowChanging(this, new STCALENDARGROUPRowChangeEvent(((STCALENDARGROUPRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STCALENDARGROUPRowDeleted != null)) {
                    this.STCALENDARGROUPRowDeleted(this, new STCALENDARGROUPRowChangeEvent(((STCALENDARGROUPRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STCALENDARGROUPRowDeleting != null)) {
                    this.STCALENDARGROUPRowDeleting(this, new STCALENDARGROUPRowChangeEvent(((STCALENDARGROUPRow)(e.Row)), e.Action));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTCALENDARGROUPRow(STCALENDARGROUPRow row) {
                this.Rows.Remove(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
                global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
                global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
                DLPlanner ds = new DLPlanner();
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
                global::System.Xml.Schema.XmlSchemaAttribute attribute1 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute1.Name = "namespace";
                attribute1.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute1);
                global::System.Xml.Schema.XmlSchemaAttribute attribute2 = new global::System.Xml.Schema.XmlSchemaAttribute();
                attribute2.Name = "tableTypeName";
                attribute2.FixedValue = "STCALENDARGROUPDataTable";
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
                if (xs.Contains(dsSchema.TargetNamespace)) {
                    global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                    global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                    try {
                        global::System.Xml.Schema.XmlSchema schema = null;
                        dsSchema.Write(s1);
                        for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                            schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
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
        [global::System.Xml.Serialization.XmlSchemaProvider("GetTypedTableSchema")]
        public partial class STCALENDARGROUPACCESSDataTable : global::System.Data.TypedTableBase<STCALENDARGROUPACCESSRow> {
            
            private global::System.Data.DataColumn columncal_group_id;
            
            private global::System.Data.DataColumn columnsub_id;
            
            private global::System.Data.DataColumn columndays_upfront;
            
            private global::System.Data.DataColumn columnmax_reservations;
            
            private global::System.Data.DataColumn columnmax_places_time_quantity;
            
            private global::System.Data.DataColumn columnmax_places_time_unit;
            
            private global::System.Data.DataColumn columncancel_until_min;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STCALENDARGROUPACCESSDataTable() {
                this.TableName = "STCALENDARGROUPACCESS";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STCALENDARGROUPACCESSDataTable(global::System.Data.DataTable table) {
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
            protected STCALENDARGROUPACCESSDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn cal_group_idColumn {
                get {
                    return this.columncal_group_id;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sub_idColumn {
                get {
                    return this.columnsub_id;
                }
            }
        }
    }
}
#pragma warning restore 1591
