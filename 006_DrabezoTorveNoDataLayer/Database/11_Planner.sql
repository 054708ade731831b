-- Tables of the schema Planner: the columns the typed DataSets and the inline SQL of 004 and 006 use.

CREATE TABLE [Planner].[STBOOKINGACCESSLOG] (
    [log_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [save_id] uniqueidentifier NOT NULL,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [emp_name] nvarchar(250) NULL,
    [screen] nvarchar(250) NULL,
    [item_type] tinyint NULL,
    [item_id] int NULL,
    [item_name] nvarchar(250) NULL,
    [previous_state] nvarchar(max) NULL,
    [new_state] nvarchar(max) NULL,
    [impact_count] int NULL,
    [undo_of] uniqueidentifier NULL,
    [undone_on] datetime NULL,
    [undone_by] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STCALENDAR] (
    [_private] bit NOT NULL DEFAULT ((0)),
    [cal_description] nvarchar(max) NULL,
    [cal_emp_id] int NULL,
    [cal_group_id] int NULL,
    [cal_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [deleted] datetime NULL,
    [cal_note] nvarchar(max) NULL,
    [calendar_view] int NULL,
    [cancelled] bit NOT NULL DEFAULT ((0)),
    [description] nvarchar(max) NULL,
    [owner_id] int NULL,
    [private_until] datetime NULL,
    [room_id] int NULL,
    [sale_cal_id] int NULL,
    [start_date] datetime NULL,
    [start_hour] int NULL,
    [start_minute] int NULL,
    [stop_date] datetime NULL,
    [stop_hour] int NULL,
    [stop_minute] int NULL,
    [timespan] int NULL,
    [ar_id] int NULL,
    [booked_items] int NULL,
    [color] int NULL,
    [cost] decimal(18, 4) NULL,
    [created_by] nvarchar(250) NULL,
    [max_items] int NULL,
    [plan_set_id] nvarchar(250) NULL,
    [racket_status] int NULL,
    [series_id] int NULL,
    [auto_cancel] nvarchar(250) NULL,
    [filter] nvarchar(250) NULL,
    [ar_i] nvarchar(250) NULL,
    [private] bit NOT NULL DEFAULT ((0)),
    [last_modified_on] datetime NULL,
    [auto_cancel_timestamp] datetime NULL,
    [rating_processed] nvarchar(250) NULL,
    [start] datetime NULL
);
GO

CREATE TABLE [Planner].[STCALENDARGROUP] (
    [cal_group_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [cal_group_description] nvarchar(max) NULL,
    [calendar_view] int NOT NULL DEFAULT ((0)),
    [visible_customer] bit NOT NULL DEFAULT ((0)),
    [timespan] int NOT NULL DEFAULT ((0)),
    [stop_minute] int NOT NULL DEFAULT ((0)),
    [stop_hour] int NOT NULL DEFAULT ((0)),
    [start_minute] int NOT NULL DEFAULT ((0)),
    [start_hour] int NOT NULL DEFAULT ((0)),
    [visible_web] bit NOT NULL DEFAULT ((0)),
    [visible_mobile] bit NOT NULL DEFAULT ((0)),
    [days_upfront] int NOT NULL DEFAULT ((0)),
    [max_reservations] int NOT NULL DEFAULT ((0)),
    [weeks_in_month] int NOT NULL DEFAULT ((0)),
    [show_max_available] bit NOT NULL DEFAULT ((0)),
    [click_once_occupied_member_id] int NULL,
    [click_once_occupied] bit NOT NULL DEFAULT ((0)),
    [show_note_above_desc] bit NOT NULL DEFAULT ((0)),
    [show_member_above_desc] bit NOT NULL DEFAULT ((0)),
    [substract_visit] bit NOT NULL DEFAULT ((0)),
    [print_ticket] bit NOT NULL DEFAULT ((0)),
    [cancel_until_min] int NOT NULL DEFAULT ((0)),
    [show_footer] bit NOT NULL DEFAULT ((0)),
    [print_web] bit NOT NULL DEFAULT ((0)),
    [max_places] int NOT NULL DEFAULT ((0)),
    [max_places_time_quantity] int NOT NULL DEFAULT ((0)),
    [max_places_time_unit] int NOT NULL DEFAULT ((0)),
    [auto_shift_waitinglist] bit NOT NULL DEFAULT ((0)),
    [min_age] int NOT NULL DEFAULT ((0)),
    [waiting_list_member_enabled] int NOT NULL DEFAULT ((0)),
    [substract_visit_immediate] bit NOT NULL DEFAULT ((0)),
    [owner_id] int NOT NULL DEFAULT ((0)),
    [racketsport_mode] bit NOT NULL DEFAULT ((0)),
    [emp_mandatory] bit NOT NULL DEFAULT ((0)),
    [max_reservations_total] int NULL,
    [hours_upfront] int NULL,
    [min_upfront] int NULL,
    [web_show_room] bit NOT NULL DEFAULT ((0)),
    [web_show_employee] bit NOT NULL DEFAULT ((0)),
    [web_show_count] bit NOT NULL DEFAULT ((0)),
    [web_show_other_reservations] bit NOT NULL DEFAULT ((0)),
    [minutes_waitlist_shift] int NULL,
    [web_calendar_view] int NOT NULL DEFAULT ((0)),
    [reservation_mode] int NOT NULL DEFAULT ((0)),
    [reservation_until_min] int NOT NULL DEFAULT ((0)),
    [customer_info] nvarchar(max) NULL,
    [points] bit NOT NULL DEFAULT ((0)),
    [sub_active_mand_reservation] int NOT NULL DEFAULT ((0)),
    [start_reservations] datetime NULL,
    [booking_wizard] bit NOT NULL DEFAULT ((0)),
    [emp_view] bit NOT NULL DEFAULT ((0)),
    [color_mode] int NULL,
    [picture_hash] nvarchar(250) NULL,
    [booking_wizard_type] int NULL,
    [send_qrcode_type] int NULL,
    [wizard_settings] nvarchar(max) NULL,
    [reservation_mail_id] int NULL,
    [cancel_mail_id] int NULL,
    [webshop_mail_id] int NULL,
    [wizard_redirect] nvarchar(250) NULL,
    [send_cancel_sms] bit NOT NULL DEFAULT ((0)),
    [deleted] datetime NULL,
    [mirror_sales] bit NOT NULL DEFAULT ((0)),
    [show_emp_schedule] bit NOT NULL DEFAULT ((0)),
    [registration_page_id] int NULL,
    [long_description] nvarchar(max) NULL,
    [seq_no] int NULL,
    [max_lead_bookings] int NULL,
    [web_booking_view] int NULL,
    [description] nvarchar(max) NULL,
    [icon] nvarchar(250) NULL,
    [locked] bit NULL
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPACCESS] (
    [days_upfront] int NULL,
    [max_reservations] int NULL,
    [max_places_time_quantity] int NULL,
    [max_places_time_unit] int NULL,
    [cancel_until_min] int NULL,
    [cal_group_id] int NULL,
    [sub_id] int NULL,
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPAUTHORISATION] (
    [access_id] int NOT NULL,
    [cal_group_id] int NOT NULL,
    PRIMARY KEY ([access_id], [cal_group_id])
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPEMPLOYEE] (
    [cal_group_id] int NOT NULL,
    [emp_id] int NOT NULL,
    [visible] bit NOT NULL DEFAULT ((1)),
    PRIMARY KEY ([emp_id], [cal_group_id])
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPHISTORY] (
    [cal_group_id] int NULL,
    [emp_name] nvarchar(250) NULL,
    [history_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [new_value] nvarchar(250) NULL,
    [old_value] nvarchar(250) NULL,
    [owner_id] int NULL,
    [value_type] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPMESSAGE] (
    [cal_group_id] int NOT NULL PRIMARY KEY,
    [confirm_channel] tinyint NOT NULL,
    [confirm_sms_id] int NULL,
    [reminder_hours] int NULL,
    [reminder_channel] tinyint NOT NULL,
    [reminder_mail_id] int NULL,
    [reminder_sms_id] int NULL,
    [owner_id] int NULL,
    [changed_on] datetime NULL,
    [changed_by] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPMIRROR] (
    [cal_group_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [host_type] int NULL,
    [mirror_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [source_cal_id] int NULL,
    [source_type] int NULL
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPOPTIONACCESS] (
    [cal_group_id] int NOT NULL,
    [days_upfront] int NULL,
    [option_id] int NOT NULL,
    PRIMARY KEY ([cal_group_id], [option_id])
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPROOM] (
    [room_id] int NOT NULL,
    [cal_group_id] int NOT NULL,
    [visible] bit NOT NULL DEFAULT ((1)),
    PRIMARY KEY ([room_id], [cal_group_id])
);
GO

CREATE TABLE [Planner].[STCALENDARGROUPSET] (
    [cal_group_id] int NOT NULL,
    [set_id] nvarchar(250) NOT NULL,
    PRIMARY KEY ([cal_group_id], [set_id])
);
GO

CREATE TABLE [Planner].[STCALENDARHISTORY] (
    [cal_id] int NULL,
    [calendar_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [emp_name] nvarchar(250) NULL,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [member_id] int NULL,
    [new_value] nvarchar(250) NULL,
    [old_value] nvarchar(250) NULL,
    [value_type] nvarchar(250) NULL,
    [calid] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STCALENDARLANG] (
    [lang_code] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [changed_by] nvarchar(250) NULL,
    [cal_id] int NULL
);
GO

CREATE TABLE [Planner].[STCALENDARLEVEL] (
    [cal_id] int NOT NULL PRIMARY KEY,
    [class_level] tinyint NOT NULL,
    [changed_on] datetime NULL,
    [changed_by] nvarchar(100) NULL
);
GO

CREATE TABLE [Planner].[STCALENDARSPOT] (
    [cal_id] int NOT NULL,
    [element_id] int NOT NULL,
    [state] tinyint NULL,
    [member_id] int NULL,
    [set_sequence_no] int NULL,
    [version_id] int NULL,
    [spot_number] nvarchar(250) NULL,
    [hold_expires_on] datetime NULL,
    [assigned_by] tinyint NULL,
    [assigned_on] datetime NULL,
    [changed_by] nvarchar(250) NULL,
    PRIMARY KEY ([cal_id], [element_id])
);
GO

CREATE TABLE [Planner].[STCALENDARSPOTHISTORY] (
    [cal_id] int NULL,
    [room_id] int NULL,
    [set_sequence_no] int NULL,
    [member_id] int NULL,
    [element_id] int NULL,
    [spot_number] nvarchar(250) NULL,
    [action] tinyint NULL,
    [assigned_by] tinyint NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STCANCELTYPE] (
    [description] nvarchar(max) NULL,
    [active] bit NOT NULL DEFAULT ((1)),
    [cancel_cost] decimal(18, 4) NULL,
    [cancel_type_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE [Planner].[STCATEGORY] (
    [category_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [category_name] nvarchar(250) NULL,
    [order_seq_no] int NULL,
    [parent_category_id] int NULL,
    [seq_mode] int NULL
);
GO

CREATE TABLE [Planner].[STEQUIPMENT] (
    [equipment_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [equipment_name] nvarchar(250) NULL,
    [set_id] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STFLOORPLAN] (
    [owner_id] int NULL,
    [room_id] int NULL,
    [name] nvarchar(250) NULL,
    [fill_order] tinyint NULL,
    [draft_layout] nvarchar(max) NULL,
    [draft_revision] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [changed_by] nvarchar(250) NULL,
    [floorplan_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [current_version_id] int NULL,
    [archived] bit NOT NULL DEFAULT ((0))
);
GO

CREATE TABLE [Planner].[STFLOORPLANVERSION] (
    [version_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [floorplan_id] int NULL,
    [version_no] int NULL,
    [layout] nvarchar(max) NULL,
    [spot_count] int NULL,
    [published_on] datetime NULL,
    [published_by] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STINBOX] (
    [current_name] nvarchar(250) NULL,
    [emp_id] int NULL,
    [member_id] int NULL,
    [message] nvarchar(max) NULL,
    [message_id] int NULL,
    [originator_address] nvarchar(max) NULL,
    [owner_id] int NULL,
    [parsed] bit NOT NULL DEFAULT ((0)),
    [processed] bit NOT NULL DEFAULT ((0)),
    [received_on] datetime NULL,
    [sale_id] int NULL,
    [subject] nvarchar(250) NULL,
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE [Planner].[STMAILOVERVIEW] (
    [sent_on] datetime NULL,
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [itype] int NULL,
    [message] nvarchar(max) NULL,
    [mtype] nvarchar(250) NULL,
    [read_on] datetime NULL,
    [recipient_address] nvarchar(max) NULL,
    [member_id] int NULL
);
GO

CREATE TABLE [Planner].[STMULTISET] (
    [multi_set_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(max) NULL,
    [cost_1] decimal(18, 4) NOT NULL DEFAULT ((0)),
    [cost_2] decimal(18, 4) NOT NULL DEFAULT ((0)),
    [cost_3] decimal(18, 4) NOT NULL DEFAULT ((0)),
    [vat] decimal(18, 4) NOT NULL DEFAULT ((0)),
    [active] bit NOT NULL DEFAULT ((1)),
    [pos_group_id] int NOT NULL DEFAULT ((0)),
    [revenue_id] int NOT NULL DEFAULT ((0)),
    [duration] int NOT NULL DEFAULT ((0)),
    [group_id] int NOT NULL DEFAULT ((0)),
    [owner_id] int NOT NULL DEFAULT ((0)),
    [web_visible] bit NOT NULL DEFAULT ((1)),
    [valid_until] datetime NULL,
    [valid_from] datetime NULL,
    [web_title] nvarchar(250) NULL,
    [note] nvarchar(max) NULL,
    [vat2] int NULL,
    [vat3] int NULL,
    [popular] bit NOT NULL DEFAULT ((0)),
    [org_price] decimal(18, 4) NULL,
    [last_modified_on] datetime NOT NULL DEFAULT ('19000101'),
    [next_multi_set_id] int NULL,
    [internal_note] nvarchar(max) NULL,
    [popup_memo_show] bit NOT NULL DEFAULT ((0)),
    [popup_memo] nvarchar(250) NULL,
    [category_id] int NULL,
    [monday] bit NOT NULL DEFAULT ((0)),
    [tuesday] bit NOT NULL DEFAULT ((0)),
    [wednesday] bit NOT NULL DEFAULT ((0)),
    [thursday] bit NOT NULL DEFAULT ((0)),
    [friday] bit NOT NULL DEFAULT ((0)),
    [saturday] bit NOT NULL DEFAULT ((0)),
    [sunday] bit NOT NULL DEFAULT ((0)),
    [holiday] bit NOT NULL DEFAULT ((0)),
    [monday_max] int NULL,
    [tuesday_max] int NULL,
    [wednesday_max] int NULL,
    [thursday_max] int NULL,
    [friday_max] int NULL,
    [saturday_max] int NULL,
    [sunday_max] int NULL,
    [holiday_max] int NULL,
    [online_sequence_no] int NULL,
    [debtor_pay_id] int NULL,
    [total_days] int NULL,
    [current_day] int NULL,
    [picture_hash] nvarchar(250) NULL,
    [holiday2] bit NOT NULL DEFAULT ((0)),
    [holiday2_max] int NULL,
    [webshop_visible] bit NOT NULL DEFAULT ((0)),
    [holiday3] bit NOT NULL DEFAULT ((0)),
    [holiday3_max] int NULL,
    [holiday4] bit NOT NULL DEFAULT ((0)),
    [holiday4_max] int NULL,
    [holiday5] bit NOT NULL DEFAULT ((0)),
    [holiday5_max] int NULL,
    [holiday6] bit NOT NULL DEFAULT ((0)),
    [holiday6_max] int NULL,
    [holiday7] bit NOT NULL DEFAULT ((0)),
    [holiday7_max] int NULL,
    [holiday8] bit NOT NULL DEFAULT ((0)),
    [holiday8_max] int NULL,
    [holiday9] bit NOT NULL DEFAULT ((0)),
    [holiday9_max] int NULL,
    [holiday10] bit NOT NULL DEFAULT ((0)),
    [holiday10_max] int NULL,
    [valid_from_reservation] datetime NULL,
    [valid_until_reservation] datetime NULL,
    [picture] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STMULTISETPOSITEM] (
    [add_separate] bit NOT NULL DEFAULT ((0)),
    [amount] decimal(18, 4) NULL,
    [item_id] int NOT NULL,
    [multi_set_id] int NOT NULL,
    [id] int IDENTITY(1,1) NOT NULL,
    PRIMARY KEY ([multi_set_id], [item_id])
);
GO

CREATE TABLE [Planner].[STMULTISETTAG] (
    [multi_set_id] int NOT NULL,
    [tag_id] int NOT NULL,
    PRIMARY KEY ([multi_set_id], [tag_id])
);
GO

CREATE TABLE [Planner].[STOUTBOX] (
    [attachment_name] nvarchar(max) NULL,
    [bcc_recipients] nvarchar(250) NULL,
    [cal_id] int NULL,
    [cc_recipients] nvarchar(250) NULL,
    [client_pc] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [email_id] int NULL,
    [emp_id] int NULL,
    [error_text] nvarchar(max) NULL,
    [failed] bit NOT NULL DEFAULT ((0)),
    [file_id] int NULL,
    [from_address] nvarchar(max) NULL,
    [invoice_id] int NULL,
    [member_id] int NULL,
    [message] nvarchar(max) NULL,
    [message_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [order_id] int NULL,
    [owner_id] int NULL,
    [recipient_address] nvarchar(max) NULL,
    [report] nvarchar(250) NULL,
    [sale_id] int NULL,
    [save_copy] bit NOT NULL DEFAULT ((0)),
    [send_on] datetime NULL,
    [sender] nvarchar(250) NULL,
    [sending] datetime NULL,
    [set_sequence_no] int NULL,
    [subject] nvarchar(250) NULL,
    [orginal_message_id] int NULL,
    [priority] bit NOT NULL DEFAULT ((0)),
    [attachment] varbinary(max) NULL
);
GO

CREATE TABLE [Planner].[STPOPUPVALUE] (
    [active] bit NOT NULL DEFAULT ((1)),
    [description] nvarchar(max) NULL,
    [note] nvarchar(max) NULL,
    [picture_hash] nvarchar(250) NULL,
    [popup_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [sub_description] nvarchar(max) NULL,
    [picture] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STREPLACEMENT] (
    [replacement_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [owner_id] int NOT NULL,
    [cal_id] int NOT NULL,
    [original_emp_id] int NOT NULL,
    [trigger_type] int NOT NULL,
    [absence_id] int NULL,
    [reason] nvarchar(500) NULL,
    [mode] int NOT NULL,
    [deadline_at] datetime NOT NULL,
    [status] int NOT NULL DEFAULT ((0)),
    [wave] int NOT NULL DEFAULT ((1)),
    [next_wave_at] datetime NULL,
    [half_alert_at] datetime NULL,
    [half_alert_sent] bit NOT NULL DEFAULT ((0)),
    [new_emp_id] int NULL,
    [filled_at] datetime NULL,
    [escalated_at] datetime NULL,
    [created_by] int NOT NULL,
    [created_on] datetime NOT NULL DEFAULT (getdate()),
    [closed_by] int NULL,
    [closed_on] datetime NULL,
    [close_reason] int NOT NULL DEFAULT ((0))
);
GO

CREATE TABLE [Planner].[STREPLACEMENTOFFER] (
    [offer_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [replacement_id] int NOT NULL,
    [emp_id] int NOT NULL,
    [wave] int NOT NULL,
    [sent_at] datetime NOT NULL,
    [response] int NOT NULL DEFAULT ((0)),
    [responded_at] datetime NULL
);
GO

CREATE TABLE [Planner].[STROOM] (
    [room_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [room_name] nvarchar(250) NULL,
    [contact_nbr] int NULL,
    [order_seq_no] int NULL,
    [owner_id] int NULL,
    [max_capacity] int NULL,
    [long_description] nvarchar(max) NULL,
    [picture] varbinary(max) NULL,
    [picture_hash] nvarchar(250) NULL,
    [cal_group_id] int NULL,
    [set_id] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STSENTITEMS] (
    [attachment_name] nvarchar(max) NULL,
    [bcc_recipients] nvarchar(250) NULL,
    [cal_id] int NULL,
    [cc_recipients] nvarchar(250) NULL,
    [emp_id] int NULL,
    [file_id] int NULL,
    [invoice_id] int NULL,
    [member_id] int NULL,
    [message] nvarchar(max) NULL,
    [message_out_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [read_on] datetime NULL,
    [recipient_address] nvarchar(max) NULL,
    [sender] nvarchar(250) NULL,
    [sent_on] datetime NULL,
    [set_sequence_no] int NULL,
    [subject] nvarchar(250) NULL,
    [sale_id] int NULL,
    [invoice_type] int NULL,
    [valid_to] nvarchar(250) NULL,
    [attachment] varbinary(max) NULL,
    [original_message_id] int NULL,
    [email_id] int NULL,
    [order_id] int NULL
);
GO

CREATE TABLE [Planner].[STSET] (
    [set_id] nvarchar(250) NOT NULL PRIMARY KEY,
    [min_items] int NULL,
    [check_min_items] datetime NULL,
    [reminder_hours] int NULL,
    [lookup_date] bit NOT NULL DEFAULT ((0)),
    [duration_minutes] int NULL,
    [max_available] int NULL,
    [vat] decimal(18, 4) NULL,
    [deduct_credit] bit NOT NULL DEFAULT ((0)),
    [cancel_until] int NULL,
    [contact_nbr] int NULL,
    [contact_minutes] int NULL,
    [color] int NULL,
    [revenue_id] int NULL,
    [item_type] int NULL,
    [cost_1] decimal(18, 4) NULL,
    [cost_2] decimal(18, 4) NULL,
    [cost_3] decimal(18, 4) NULL,
    [mandatory_2nd_member] bit NOT NULL DEFAULT ((0)),
    [group_id] int NULL,
    [visits_used] int NULL,
    [fixed_start_hour] int NULL,
    [fixed_start_min] int NULL,
    [owner_id] int NULL,
    [active] bit NOT NULL DEFAULT ((1)),
    [picture_hash] nvarchar(250) NULL,
    [web_visible] bit NOT NULL DEFAULT ((1)),
    [web_title] nvarchar(250) NULL,
    [web_note] nvarchar(max) NULL,
    [program_id] int IDENTITY(1,1) NOT NULL,
    [auto_cancel_minutes] int NULL,
    [popup_type] int NULL,
    [popup_question] nvarchar(250) NULL,
    [popup_values] nvarchar(250) NULL,
    [cost_type] int NULL,
    [pay_per_use] bit NOT NULL DEFAULT ((0)),
    [use_subscription] bit NOT NULL DEFAULT ((0)),
    [emp_mail_id] int NULL,
    [private_item] bit NOT NULL DEFAULT ((0)),
    [rating_days] int NULL,
    [min_age] int NULL,
    [max_age] int NULL,
    [allow_leads] bit NOT NULL DEFAULT ((0)),
    [reservation_mail_id] int NULL,
    [cancel_mail_id] int NULL,
    [no_class] bit NULL,
    [web_base_price] decimal(18, 4) NULL,
    [web_price_label] nvarchar(250) NULL,
    [invoice_description] nvarchar(max) NULL,
    [visit_type] int NULL,
    [picture] varbinary(max) NULL,
    [class_level] tinyint NOT NULL DEFAULT ((0)),
    [in_text] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STSETCALENDARITEM] (
    [set_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [cal_id] int NULL
);
GO

CREATE TABLE [Planner].[STSETEMP] (
    [set_id] nvarchar(250) NOT NULL,
    [emp_id] int NOT NULL,
    PRIMARY KEY ([set_id], [emp_id])
);
GO

CREATE TABLE [Planner].[STSETEQUIPMENT] (
    [equipment_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE [Planner].[STSETGROUP] (
    [group_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [group_name] nvarchar(250) NULL,
    [group_visible] bit NOT NULL DEFAULT ((0)),
    [sequence_no] int NULL,
    [last_modified_on] datetime NULL,
    [picture] nvarchar(250) NULL
);
GO

CREATE TABLE [Planner].[STSETLEVELLOG] (
    [log_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [set_id] nvarchar(100) NOT NULL,
    [class_level] tinyint NOT NULL,
    [valid_from] datetime NOT NULL,
    [changed_by] nvarchar(100) NULL
);
GO

CREATE TABLE [Planner].[STSETMULTISET] (
    [add_separate] bit NOT NULL DEFAULT ((0)),
    [cost_1] decimal(18, 4) NULL,
    [duration_between_minutes] int NULL,
    [duration_minutes] int NULL,
    [quantity] int NULL,
    [set_id] nvarchar(250) NOT NULL,
    [vat] decimal(18, 4) NULL,
    [cost_2] int NULL,
    [cost_3] int NULL,
    [multi_set_id] int NOT NULL,
    PRIMARY KEY ([set_id], [multi_set_id])
);
GO

CREATE TABLE [Planner].[STSETOPTION] (
    [set_id] nvarchar(250) NOT NULL,
    [option_id] int NOT NULL,
    PRIMARY KEY ([set_id], [option_id])
);
GO

CREATE TABLE [Planner].[STSETPOPUPVALUE] (
    [max_available] int NULL,
    [popup_id] int NOT NULL,
    [seq_no] int NULL,
    [set_id] nvarchar(250) NOT NULL,
    PRIMARY KEY ([set_id], [popup_id])
);
GO

CREATE TABLE [Planner].[STSETPRICE] (
    [active] bit NOT NULL DEFAULT ((1)),
    [cost] decimal(18, 4) NULL,
    [description] nvarchar(max) NULL,
    [seq_no] int NULL,
    [set_id] nvarchar(250) NULL,
    [set_price_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE [Planner].[STSETRATING] (
    [rating_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NULL,
    [set_id] nvarchar(250) NULL,
    [emp_id] int NULL,
    [rating] int NULL,
    [activity_date] datetime NULL,
    [comment] nvarchar(max) NULL,
    [owner_id] int NULL
);
GO

CREATE TABLE [Planner].[STSETROOM] (
    [set_id] nvarchar(250) NOT NULL,
    [room_id] int NOT NULL,
    PRIMARY KEY ([set_id], [room_id])
);
GO

CREATE TABLE [Planner].[STSETSPOT] (
    [set_id] nvarchar(50) NOT NULL PRIMARY KEY,
    [spot_mode] tinyint NOT NULL DEFAULT ((0)),
    [spot_label] nvarchar(50) NULL,
    [spot_label_translations] nvarchar(400) NULL,
    [capacity_follows_plan] bit NOT NULL DEFAULT ((0)),
    [change_until_minutes] int NOT NULL DEFAULT ((0)),
    [changed_on] datetime NULL,
    [changed_by] nvarchar(100) NULL
);
GO

CREATE TABLE [Planner].[STSETSTATUS] (
    [STATUS_id] int NOT NULL,
    [reduction_amount] decimal(18, 4) NULL,
    [reduction_perc] decimal(18, 4) NULL,
    [set_id] nvarchar(250) NOT NULL,
    PRIMARY KEY ([set_id], [STATUS_id])
);
GO

CREATE TABLE [Planner].[STSETSUB] (
    [set_id] nvarchar(250) NOT NULL,
    [sub_id] int NOT NULL,
    PRIMARY KEY ([set_id], [sub_id])
);
GO

CREATE TABLE [Planner].[STSETTAG] (
    [set_id] nvarchar(250) NOT NULL,
    [tag_id] int NOT NULL,
    PRIMARY KEY ([set_id], [tag_id])
);
GO

CREATE TABLE [Planner].[STTAG] (
    [tag_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [tag_name] nvarchar(250) NULL
);
GO
