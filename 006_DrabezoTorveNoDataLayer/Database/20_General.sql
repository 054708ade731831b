CREATE TABLE [General].[STAPIKEY] (
    [api_key_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [description] nvarchar(250) NULL,
    [api_key_hash] nvarchar(250) NULL,
    [api_key_hint] nvarchar(250) NULL,
    [active] bit NULL DEFAULT (0),
    [valid_until] datetime NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [last_used_on] datetime NULL,
    [call_count] int NULL,
    [max_calls] int NULL,
    [calls_period] int NULL,
    [calls_reset_on] datetime NULL,
    [logging_mode] int NULL,
    [general_access] int NULL,
    [members_access] int NULL,
    [planner_access] int NULL,
    [checkin_access] int NULL,
    [financial_access] int NULL,
    [employee_access] int NULL,
    [leads_access] int NULL,
    [coach_access] int NULL,
    [chat_access] int NULL,
    [io_access] int NULL
);

CREATE TABLE [General].[STAPIKEYLOGGING] (
    [apilog_seq_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [api_key_id] int NULL,
    [owner_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [method] nvarchar(250) NULL,
    [path] nvarchar(250) NULL,
    [query_string] nvarchar(1000) NULL,
    [status_code] int NULL,
    [duration_ms] int NULL,
    [ip_address] nvarchar(250) NULL,
    [user_agent] nvarchar(250) NULL,
    [error_message] nvarchar(1000) NULL,
    [request_body] nvarchar(max) NULL
);

CREATE TABLE [General].[STAPP] (
    [item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [parent_item_id] int NULL,
    [position] int NULL,
    [title] nvarchar(250) NULL,
    [content] nvarchar(max) NULL,
    [app_type] int NULL,
    [menu_icon_url] nvarchar(250) NULL,
    [dashboard_icon_url] nvarchar(250) NULL,
    [favorite] bit NULL DEFAULT (0),
    [login_needed] bit NULL DEFAULT (0),
    [owner_id] int NULL,
    [emp_login] bit NULL DEFAULT (0),
    [show_toolbar] int NULL,
    [access_groups] nvarchar(250) NULL,
    [show_on_toolbar] bit NULL DEFAULT (0),
    [user_type] int NULL
);

CREATE TABLE [General].[STCHANGELOG] (
    [logging_seq_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [entity_type] nvarchar(250) NULL,
    [entity_id] int NULL,
    [logged_on] datetime NULL,
    [emp_name] nvarchar(250) NULL,
    [value_type] nvarchar(250) NULL,
    [old_value] nvarchar(max) NULL,
    [new_value] nvarchar(max) NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STCHIP] (
    [sequence_no] int NOT NULL PRIMARY KEY,
    [mifare_id] nvarchar(100) NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STCITY] (
    [zip] nvarchar(100) NOT NULL,
    [name] nvarchar(250) NOT NULL,
    [country_code] nvarchar(100) NOT NULL,
    PRIMARY KEY ([zip], [name], [country_code])
);

CREATE TABLE [General].[STCLIENTDISPLAY] (
    [display_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [display_name] nvarchar(250) NULL,
    [show_member_info] bit NULL DEFAULT (0),
    [show_reservation] bit NULL DEFAULT (0),
    [check_in_member] bit NULL DEFAULT (0),
    [standby_text] nvarchar(max) NULL,
    [background_image] nvarchar(250) NULL,
    [maximize] bit NULL DEFAULT (0),
    [hide_taskbar] bit NULL DEFAULT (0),
    [auto_print_ticket] bit NULL DEFAULT (0),
    [self_service] bit NULL DEFAULT (0),
    [show_status] bit NULL DEFAULT (0),
    [auto_print_ticket_checkin] bit NULL DEFAULT (0),
    [print_ticket_button] bit NULL DEFAULT (0),
    [font_main] nvarchar(250) NULL,
    [font_color_main] nvarchar(250) NULL,
    [auto_close_app] nvarchar(250) NULL,
    [auto_close_task] int NULL,
    [display_type] nvarchar(250) NULL,
    [screensaver_time] int NULL,
    [open_gate] bit NULL DEFAULT (0),
    [substract_only_reservations] bit NULL DEFAULT (0),
    [substract_also_reservations] bit NULL DEFAULT (0),
    [show_picture] bit NULL DEFAULT (0),
    [auto_close_app_2] nvarchar(250) NULL,
    [auto_planner_room_id] int NULL,
    [checkin_manual] bit NULL DEFAULT (0),
    [show_points] bit NULL DEFAULT (0),
    [show_status_others] bit NULL DEFAULT (0),
    [take_picture_checkin] bit NULL DEFAULT (0),
    [tag] nvarchar(250) NULL,
    [welcome_text] nvarchar(max) NULL,
    [msg_text] nvarchar(max) NULL,
    [print_text] nvarchar(max) NULL,
    [min_sec_betweeen] int NULL,
    [checkin_function] nvarchar(250) NULL,
    [virtual_fitness] bit NULL DEFAULT (0),
    [hidden_mode] bit NULL DEFAULT (0),
    [show_balloon] bit NULL DEFAULT (0),
    [visit_valid_minutes] int NULL,
    [checkin_credit_amount] int NULL,
    [picture_hash] nvarchar(250) NULL,
    [display_layout] nvarchar(250) NULL,
    [reservation_checkin] bit NULL DEFAULT (0),
    [show_checkin_btn] bit NULL DEFAULT (0),
    [show_checkout_btn] bit NULL DEFAULT (0),
    [app_type] int NULL,
    [subscription_shop] bit NULL DEFAULT (0),
    [background] varbinary(max) NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STCLIENTDISPLAYHELPITEM] (
    [help_item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [display_id] int NULL,
    [title] nvarchar(250) NULL,
    [description] nvarchar(250) NULL,
    [long_description] nvarchar(250) NULL,
    [picture_hash] nvarchar(250) NULL,
    [email] nvarchar(250) NULL,
    [phone_number] nvarchar(250) NULL,
    [url] nvarchar(250) NULL,
    [url_label] nvarchar(250) NULL,
    [picture] varbinary(max) NULL
);

CREATE TABLE [General].[STCLIENTDISPLAYPANEL] (
    [panel_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [display_id] int NULL,
    [title] nvarchar(250) NULL,
    [description] nvarchar(250) NULL,
    [long_description] nvarchar(250) NULL,
    [picture_hash] nvarchar(250) NULL,
    [picture] varbinary(max) NULL
);

CREATE TABLE [General].[STCLIENTDISPLAYPANELITEM] (
    [panel_item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [panel_id] int NULL,
    [title] nvarchar(250) NULL,
    [description] nvarchar(250) NULL,
    [long_description] nvarchar(250) NULL,
    [picture_hash] nvarchar(250) NULL,
    [email] nvarchar(250) NULL,
    [phone_number] nvarchar(250) NULL,
    [url] nvarchar(250) NULL,
    [url_label] nvarchar(250) NULL,
    [picture] varbinary(max) NULL
);

CREATE TABLE [General].[STCLIENTLOGGING] (
    [log_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [client_name] nvarchar(250) NULL,
    [application] nvarchar(250) NULL,
    [version] nvarchar(250) NULL,
    [path] nvarchar(250) NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STCLIENTSETTINGS] (
    [client_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [app_id] int NULL,
    [client_name] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [last_modified_on] datetime NULL,
    [content] nvarchar(max) NULL
);

CREATE TABLE [General].[STCLUBACCESS] (
    [club_access_id] int NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [day_of_week] int NULL,
    [start_time] time NULL,
    [end_time] time NULL
);

CREATE TABLE [General].[STCLUBACCESSGATE] (
    [club_access_gate_id] int NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [display_id] int NULL,
    [day_of_week] int NULL,
    [start_time] time NULL,
    [end_time] time NULL,
    [date_access_start] datetime NULL,
    [date_access_end] datetime NULL,
    [open_gate] bit NULL DEFAULT (0)
);

CREATE TABLE [General].[STCODABOX] (
    [interface_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [interface_name] nvarchar(250) NULL,
    [feed_id] nvarchar(100) NULL,
    [user_id] nvarchar(100) NULL,
    [password] nvarchar(250) NULL,
    [mail_recipients] nvarchar(250) NULL,
    [last_run_timestamp] datetime NULL,
    [interface_type] int NULL,
    [owner_id] int NULL,
    [last_error] nvarchar(250) NULL,
    [last_reminder_timestamp] datetime NULL
);

CREATE TABLE [General].[STCOMPANYPROFILE] (
    [company_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [company_name] nvarchar(250) NULL,
    [address] nvarchar(250) NULL,
    [street_nbr] nvarchar(250) NULL,
    [zip] nvarchar(100) NULL,
    [city] nvarchar(250) NULL,
    [country] nvarchar(250) NULL,
    [vat_number] nvarchar(250) NULL,
    [enterprise_nbr] nvarchar(250) NULL,
    [email] nvarchar(250) NULL,
    [contact_email] nvarchar(250) NULL,
    [phone_nbr] nvarchar(250) NULL,
    [homepage] nvarchar(250) NULL,
    [bank_account_nbr] nvarchar(250) NULL,
    [bank_bic] nvarchar(250) NULL,
    [bank_creditor_id] nvarchar(100) NULL,
    [sepa_prefix] nvarchar(250) NULL,
    [responsible_fullname] nvarchar(250) NULL,
    [signature] varbinary(max) NULL,
    [signature_hash] nvarchar(250) NULL,
    [peppol_id] nvarchar(100) NULL,
    [peppol_created_on] datetime NULL
);

CREATE TABLE [General].[STCOUNTRY] (
    [country_code] nvarchar(100) NOT NULL PRIMARY KEY,
    [name] nvarchar(250) NULL
);

CREATE TABLE [General].[STDAY] (
    [day_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [valid_from] datetime NULL,
    [valid_to] datetime NULL,
    [day_type] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [start_time] time NULL,
    [end_time] time NULL,
    [is_yearly] bit NULL DEFAULT (0)
);

CREATE TABLE [General].[STDBPROFILE] (
    [owner] int NOT NULL PRIMARY KEY,
    [sequence_no] int NULL,
    [name] nvarchar(250) NULL,
    [address] nvarchar(250) NULL,
    [zip] nvarchar(100) NULL,
    [city] nvarchar(250) NULL,
    [country] nvarchar(250) NULL,
    [telephone_nbr] nvarchar(250) NULL,
    [fax_nbr] nvarchar(250) NULL,
    [email_address] nvarchar(250) NULL,
    [email_display_name] nvarchar(250) NULL,
    [url] nvarchar(250) NULL,
    [vat] nvarchar(250) NULL,
    [fin_code] nvarchar(250) NULL,
    [bank_account_nbr] nvarchar(250) NULL,
    [bank_bic] nvarchar(250) NULL,
    [bank_creditor_id] nvarchar(100) NULL,
    [sepa_prefix] nvarchar(250) NULL,
    [sepa_pmtinfid] nvarchar(250) NULL,
    [company_id] int NULL,
    [company_name] nvarchar(250) NULL,
    [club_member_id] int NULL,
    [member_id_start] bigint NULL,
    [member_id_end] int NULL,
    [club_type] nvarchar(250) NULL,
    [club_class] nvarchar(250) NULL,
    [_region] nvarchar(250) NULL,
    [active] bit NULL DEFAULT (1),
    [allow_add_members] bit NULL DEFAULT (0),
    [allow_remove_members] bit NULL DEFAULT (0),
    [allow_members] bit NULL DEFAULT (0),
    [allow_subs] bit NULL DEFAULT (0),
    [allow_member_pays] bit NULL DEFAULT (0),
    [allow_planner] bit NULL DEFAULT (0),
    [allow_pos] bit NULL DEFAULT (0),
    [allow_checkin] bit NULL DEFAULT (0),
    [allow_invoices] bit NULL DEFAULT (0),
    [allow_sales] bit NULL DEFAULT (0),
    [allow_chatbot] bit NULL DEFAULT (0),
    [allow_ticketdesk] bit NULL DEFAULT (0),
    [license_key] nvarchar(max) NULL,
    [picture_hash] nvarchar(250) NULL,
    [ticket_header] nvarchar(max) NULL,
    [ticket_footer] nvarchar(max) NULL,
    [social_media_tag_1] nvarchar(250) NULL,
    [social_media_tag_2] nvarchar(250) NULL,
    [social_media_tag_3] nvarchar(250) NULL,
    [social_media_tag_4] nvarchar(250) NULL,
    [logo] varbinary(max) NULL,
    [logo_non_trans] varbinary(max) NULL,
    [color] int NULL,
    [country_code] nvarchar(100) NULL
);

CREATE TABLE [General].[STDEVICEMANAGER] (
    [device_manager_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [description] nvarchar(250) NULL,
    [config] nvarchar(max) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [last_active_on] datetime NULL
);

CREATE TABLE [General].[STDOCUMENT] (
    [doc_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [filename] nvarchar(250) NULL,
    [document_type] int NULL,
    [active] bit NULL DEFAULT (0),
    [auto_print] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [folder] nvarchar(250) NULL,
    [lang_id] nvarchar(100) NULL,
    [owner_id] int NULL,
    [document] varbinary(max) NULL
);

CREATE TABLE [General].[STEMAIL] (
    [message_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [subject] nvarchar(1000) NULL,
    [message] nvarchar(max) NULL,
    [file_id] int NULL,
    [attachment_name] nvarchar(250) NULL,
    [message_type] int NULL,
    [parent_message_id] int NULL,
    [sequence_no] int NULL,
    [description] nvarchar(250) NULL,
    [system_used] bit NULL DEFAULT (0),
    [blocks_json] nvarchar(max) NULL,
    [owner_id] int NULL,
    [preview_text] nvarchar(max) NULL,
    [lang_id] nvarchar(100) NULL,
    [attachment] varbinary(max) NULL
);

CREATE TABLE [General].[STEMAILFILE] (
    [file_id] int NOT NULL,
    [sequence_no] int NOT NULL,
    [file_name] nvarchar(250) NULL,
    [file_hash] nvarchar(250) NULL,
    [file_data] varbinary(max) NULL,
    PRIMARY KEY ([file_id], [sequence_no])
);

CREATE TABLE [General].[STEMAILLANG] (
    [message_id] int NOT NULL,
    [lang_id] nvarchar(10) NOT NULL,
    [subject] nvarchar(1000) NULL,
    [message] nvarchar(max) NULL,
    [preview_text] nvarchar(max) NULL,
    [blocks_json] nvarchar(max) NULL,
    PRIMARY KEY ([message_id], [lang_id])
);

CREATE TABLE [General].[STGUILANG] (
    [lang_id] nvarchar(100) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [active] bit NULL DEFAULT (0)
);

CREATE TABLE [General].[STGUIRESOURCES] (
    [resource_id] nvarchar(100) NOT NULL,
    [lang_id] nvarchar(10) NOT NULL,
    [text] nvarchar(max) NULL,
    [tooltip] nvarchar(max) NULL,
    [custom] bit NULL DEFAULT (0),
    PRIMARY KEY ([resource_id], [lang_id])
);

CREATE TABLE [General].[STHTML] (
    [html_id] nvarchar(100) NOT NULL,
    [lang_id] nvarchar(100) NOT NULL,
    [description] nvarchar(250) NULL,
    [html] nvarchar(max) NULL,
    [title] nvarchar(250) NULL,
    [icon] nvarchar(max) NULL,
    [owner_id] int NOT NULL,
    [member_contract] bit NULL DEFAULT (0),
    [changed] datetime NULL,
    [changed_by] nvarchar(250) NULL,
    PRIMARY KEY ([html_id], [lang_id], [owner_id])
);

CREATE TABLE [General].[STIMAGE] (
    [image_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [item_type] int NULL,
    [item_id] int NULL,
    [sequence_no] int NULL,
    [image_content] varbinary(max) NULL,
    [picture_hash] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate())
);

CREATE TABLE [General].[STJOB] (
    [job_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [job_name] nvarchar(250) NULL,
    [active] bit NULL DEFAULT (0),
    [valid_from] datetime NULL,
    [valid_to] datetime NULL,
    [monday] bit NULL DEFAULT (0),
    [tuesday] bit NULL DEFAULT (0),
    [wednesday] bit NULL DEFAULT (0),
    [thursday] bit NULL DEFAULT (0),
    [friday] bit NULL DEFAULT (0),
    [saturday] bit NULL DEFAULT (0),
    [sunday] bit NULL DEFAULT (0),
    [run_timestamp] time NULL,
    [last_run_timestamp] datetime NULL,
    [job_type] int NULL,
    [job] nvarchar(max) NULL,
    [message_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [interval] time NULL,
    [last_run_fail] bit NULL DEFAULT (0),
    [json_config] nvarchar(max) NULL,
    [executing] datetime NULL
);

CREATE TABLE [General].[STJOBLOG] (
    [log_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [job_id] int NULL,
    [log_text] nvarchar(max) NULL,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL
);

CREATE TABLE [General].[STJOBTYPE] (
    [job_type_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [long_description] nvarchar(max) NULL,
    [group] nvarchar(250) NULL,
    [json_config] nvarchar(max) NULL
);

CREATE TABLE [General].[STLAYOUT] (
    [layout_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [view_type] int NULL,
    [column_name] nvarchar(250) NULL,
    [column_visible] bit NULL DEFAULT (0),
    [column_width] int NULL
);

CREATE TABLE [General].[STLOCKER] (
    [locker_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [terminal_id] int NULL,
    [door_nbr] int NULL,
    [relay_nbr] int NULL,
    [open_time] int NULL,
    [active] bit NULL DEFAULT (0),
    [locker_status] int NULL,
    [last_uid] nvarchar(250) NULL,
    [last_fullname] nvarchar(250) NULL,
    [last_opened] datetime NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STLOGIN] (
    [seq_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NULL,
    [emp_id] int NULL,
    [owner_id] int NULL,
    [fullname] nvarchar(250) NULL,
    [app_name] nvarchar(250) NULL,
    [device_id] nvarchar(100) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [overruled] bit NULL DEFAULT (0),
    [success] bit NULL DEFAULT (0),
    [error_msg] nvarchar(250) NULL,
    [verification] nvarchar(250) NULL,
    [login_used] nvarchar(250) NULL,
    [version] nvarchar(250) NULL
);

CREATE TABLE [General].[STNOTIFICATION] (
    [notification_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [emp_id] int NULL,
    [member_id] int NULL,
    [notification_type] int NULL,
    [notification_message] nvarchar(max) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [read_status] bit NULL DEFAULT (0),
    [notification_title] nvarchar(250) NULL,
    [valid_until] datetime NULL,
    [ref_id] int NULL,
    [payload] nvarchar(max) NULL
);

CREATE TABLE [General].[STPARAMETER] (
    [name] nvarchar(100) NOT NULL,
    [value] nvarchar(max) NULL,
    [last_modified_on] datetime NULL DEFAULT (GETDATE()),
    [last_modified_by] nvarchar(250) NULL,
    [comment] nvarchar(max) NULL,
    [logging] bit NULL DEFAULT (0),
    [owner_id] int NOT NULL DEFAULT (0),
    PRIMARY KEY ([name], [owner_id])
);

CREATE TABLE [General].[STPARAMETERHISTORY] (
    [logging_seq_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [name] nvarchar(250) NULL,
    [owner_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [old_value] nvarchar(max) NULL,
    [new_value] nvarchar(max) NULL
);

CREATE TABLE [General].[STPAY] (
    [pay_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [immediate] bit NULL DEFAULT (0),
    [pos] bit NULL DEFAULT (0),
    [always_revenue] bit NULL DEFAULT (0),
    [check_remainder] bit NULL DEFAULT (0),
    [is_revenue] bit NULL DEFAULT (0),
    [open_drawer] bit NULL DEFAULT (0),
    [print_ticket] bit NULL DEFAULT (0),
    [show_membersub] bit NULL DEFAULT (0),
    [check_remainder_future] bit NULL DEFAULT (0),
    [split_months] bit NULL DEFAULT (0),
    [send_terminal] bit NULL DEFAULT (0),
    [show_note] bit NULL DEFAULT (0),
    [is_coupon] bit NULL DEFAULT (0),
    [terminal_type] int NULL,
    [seq_nbr] int NULL,
    [auto_payment] bit NULL DEFAULT (0),
    [picture_hash] nvarchar(250) NULL,
    [ask_received] bit NULL DEFAULT (0),
    [picture] varbinary(max) NULL
);

CREATE TABLE [General].[STPAYJOB] (
    [job_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [job_name] nvarchar(250) NULL,
    [active] bit NULL DEFAULT (0),
    [day_of_month] int NULL,
    [day_of_week] int NULL,
    [run_timestamp] time NULL,
    [last_run_timestamp] datetime NULL,
    [owner_id] int NULL,
    [before_days] int NULL,
    [after_days] int NULL,
    [mail_recipients] nvarchar(250) NULL,
    [last_run_fail] bit NULL DEFAULT (0),
    [job_type] int NULL,
    [folder] nvarchar(250) NULL,
    [pay_id] int NULL,
    [cc_recipients] nvarchar(250) NULL,
    [bcc_recipients] nvarchar(250) NULL,
    [process_days] int NULL,
    [job_running] datetime NULL,
    [before_type] int NULL,
    [after_type] int NULL
);

CREATE TABLE [General].[STPAYOWNER] (
    [pay_id] int NOT NULL,
    [owner_id] int NOT NULL,
    PRIMARY KEY ([pay_id], [owner_id])
);

CREATE TABLE [General].[STPONTO] (
    [org_id] nvarchar(100) NOT NULL PRIMARY KEY,
    [org_name] nvarchar(250) NULL,
    [access_token] nvarchar(max) NULL,
    [refresh_token] nvarchar(max) NULL,
    [token_valid_until] datetime NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [last_reminder_timestamp] datetime NULL
);

CREATE TABLE [General].[STPONTOACCOUNT] (
    [org_id] nvarchar(100) NOT NULL,
    [account_id] nvarchar(100) NOT NULL,
    [account_name] nvarchar(250) NULL,
    [status] nvarchar(100) NULL,
    [mail_recipients] nvarchar(250) NULL,
    [cc_recipients] nvarchar(250) NULL,
    [bcc_recipients] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [last_sync_timestamp] datetime NULL,
    [interface_type] int NULL,
    [owner_id] int NULL,
    [authorization_expiration] datetime NULL,
    [iban] nvarchar(250) NULL,
    [last_transaction_id] nvarchar(100) NULL,
    PRIMARY KEY ([org_id], [account_id])
);

CREATE TABLE [General].[STQRCODE] (
    [qr_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [qr_string] nvarchar(250) NULL,
    [qr_type] int NULL,
    [item_id] int NULL,
    [valid_from] datetime NULL,
    [valid_to] datetime NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [single_use] bit NULL DEFAULT (0),
    [used_on] datetime NULL,
    [positem_id] int NULL
);

CREATE TABLE [General].[STREPORT] (
    [rep_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [active] bit NULL DEFAULT (0),
    [description] nvarchar(250) NULL,
    [folder] nvarchar(250) NULL,
    [created_by] nvarchar(250) NULL,
    [report_type] int NULL,
    [report_size] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [report] varbinary(max) NULL,
    [filename] nvarchar(250) NULL,
    [last_opened_by] nvarchar(250) NULL,
    [last_opened_on] datetime NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STREPORTACCESS] (
    [access_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [rep_id] int NULL,
    [access_type] int NULL,
    [emp_id] int NULL,
    [group_id] int NULL
);

CREATE TABLE [General].[STSERVICELOGGING] (
    [sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [client_name] nvarchar(250) NULL,
    [log_message] nvarchar(max) NULL
);

CREATE TABLE [General].[STTERMINAL] (
    [terminal_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [ip_number] nvarchar(250) NULL,
    [ip_port] int NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STTOKEN] (
    [token_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [Guid] uniqueidentifier NULL,
    [member_id] int NULL,
    [employee_id] int NULL,
    [full_name] nvarchar(250) NULL,
    [valid_until] datetime NULL,
    [json_config] nvarchar(max) NULL,
    [rep_id] int NULL,
    [doc_id] int NULL
);

CREATE TABLE [General].[STTRANS] (
    [item_id] int NOT NULL,
    [trans_type] int NOT NULL,
    [lang_id] nvarchar(10) NOT NULL,
    [translation] nvarchar(max) NULL,
    PRIMARY KEY ([item_id], [trans_type], [lang_id])
);

CREATE TABLE [General].[STTRENDREVENUE] (
    [sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [owner_id] int NULL,
    [pay_id] int NULL,
    [amount] decimal(18, 2) NULL
);

CREATE TABLE [General].[STTRENDS] (
    [sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [owner_id] int NULL,
    [total_members] int NULL,
    [active_members] int NULL,
    [active_members_turncard] int NULL,
    [joiners] int NULL,
    [newjoiners] int NULL,
    [rejoiners] int NULL,
    [exjoiners] int NULL,
    [leavers] int NULL,
    [nbr_checkins] int NULL,
    [debt_open] int NULL,
    [debt_open_total] decimal(18, 2) NULL,
    [retention_low_risk] int NULL,
    [retention_medium_risk] int NULL,
    [retention_high_risk] int NULL,
    [retention_sleeping] int NULL,
    [suspended] int NULL,
    [retention_visitor] int NULL,
    [reservations] int NULL,
    [reservations_no_shows] int NULL,
    [debt_open_1m] int NULL,
    [debt_open_2m] int NULL,
    [checkins_hour_0] int NULL,
    [checkins_hour_1] int NULL,
    [checkins_hour_2] int NULL,
    [checkins_hour_3] int NULL,
    [checkins_hour_4] int NULL,
    [checkins_hour_5] int NULL,
    [checkins_hour_6] int NULL,
    [checkins_hour_7] int NULL,
    [checkins_hour_8] int NULL,
    [checkins_hour_9] int NULL,
    [checkins_hour_10] int NULL,
    [checkins_hour_11] int NULL,
    [checkins_hour_12] int NULL,
    [checkins_hour_13] int NULL,
    [checkins_hour_14] int NULL,
    [checkins_hour_15] int NULL,
    [checkins_hour_16] int NULL,
    [checkins_hour_17] int NULL,
    [checkins_hour_18] int NULL,
    [checkins_hour_19] int NULL,
    [checkins_hour_20] int NULL,
    [checkins_hour_21] int NULL,
    [checkins_hour_22] int NULL,
    [checkins_hour_23] int NULL
);

CREATE TABLE [General].[STTRENDSUB] (
    [sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [owner_id] int NULL,
    [sub_id] int NULL,
    [active_count] int NULL
);

CREATE TABLE [General].[STWEBPAGE] (
    [page_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [page_name] nvarchar(250) NULL,
    [page_type] int NULL,
    [settings] nvarchar(max) NULL,
    [html_header_id] nvarchar(100) NULL,
    [html_footer_id] nvarchar(100) NULL,
    [message_id] int NULL,
    [show_menu] bit NULL DEFAULT (0),
    [post_function] nvarchar(250) NULL,
    [page_action] int NULL,
    [html_after_send_id] nvarchar(100) NULL,
    [logon_after] bit NULL DEFAULT (0),
    [redirect_after_url] nvarchar(250) NULL,
    [club_email] nvarchar(250) NULL,
    [config_json] nvarchar(max) NULL,
    [itsme_enabled] bit NULL DEFAULT (0)
);

CREATE TABLE [General].[STWEBSHOPPAGE] (
    [page_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [page_name] nvarchar(250) NULL,
    [max_items_per_order] int NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STWEBSHOPPAGEITEM] (
    [page_item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [page_id] int NULL,
    [item_id] int NULL,
    [sequence_no] int NULL
);

CREATE TABLE [General].[STWIDGET] (
    [widget_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [owner_id] int NULL
);

CREATE TABLE [General].[STWIDGETITEM] (
    [widget_item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [widget_id] int NULL,
    [description] nvarchar(250) NULL,
    [sequence_no] int NULL
);

CREATE TABLE [dbo].[STLOGGING] (
    [seq_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [logged_on] datetime NULL,
    [log_type] int NULL,
    [log_message] nvarchar(max) NULL,
    [source] nvarchar(250) NULL,
    [host] nvarchar(250) NULL,
    [os_user_id] nvarchar(100) NULL
);

CREATE TABLE [General].[STAIGRANT] (
    [grant_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [client_hash] nvarchar(250) NULL,
    [client_name] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [employee_id] int NULL,
    [expires_on] datetime NULL,
    [last_used_on] datetime NULL,
    [refresh_jti] nvarchar(250) NULL,
    [revoked_by] nvarchar(250) NULL,
    [revoked_on] datetime NULL,
    [scope] nvarchar(250) NULL
);

CREATE TABLE [General].[STAILOG] (
    [log_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [api_key_id] int NULL,
    [client_name] nvarchar(250) NULL,
    [club_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [duration_ms] int NULL,
    [employee_id] int NULL,
    [error] nvarchar(250) NULL,
    [grant_id] int NULL,
    [success] bit NULL DEFAULT (0),
    [tool] nvarchar(250) NULL
);

CREATE TABLE [General].[STASSISTANTCONV] (
    [conversation_id] nvarchar(100) NOT NULL PRIMARY KEY,
    [club_id] int NULL,
    [cost] decimal(18, 2) NULL,
    [created] datetime NULL,
    [employee_id] int NULL,
    [member_id] int NULL,
    [messages] nvarchar(max) NULL,
    [sale_id] int NULL,
    [updated] datetime NULL
);

CREATE TABLE [General].[STLEADBOTUSAGE] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [conversation_id] nvarchar(250) NULL,
    [owner_id] int NULL,
    [model] nvarchar(100) NULL,
    [calls] int NULL,
    [input_tokens] bigint NULL,
    [output_tokens] bigint NULL,
    [cache_write_tokens] bigint NULL,
    [cache_read_tokens] bigint NULL,
    [cost] decimal(18, 6) NULL,
    [created_on] datetime NULL
);

CREATE TABLE [General].[STCHATBOTQA] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [answer] nvarchar(max) NULL,
    [answered_by] nvarchar(250) NULL,
    [answered_on] datetime NULL,
    [conversation_id] nvarchar(100) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [deleted] datetime NULL,
    [lang_id] nvarchar(100) NULL,
    [mailed_on] datetime NULL,
    [owner_id] int NULL,
    [question] nvarchar(max) NULL,
    [use_in_prompt] bit NULL DEFAULT (0),
    [visitor_email] nvarchar(250) NULL,
    [visitor_name] nvarchar(250) NULL,
    [visitor_phone] nvarchar(250) NULL
);

CREATE TABLE [General].[STCHECKINPARTNER] (
    [partner_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [accept_their_members] bit NULL DEFAULT (0),
    [accept_their_staff] bit NULL DEFAULT (0),
    [active] bit NULL DEFAULT (0),
    [allow_our_members] bit NULL DEFAULT (0),
    [allowed_sub_ids] nvarchar(250) NULL,
    [changed_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [checkin_point_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [deleted_by] nvarchar(250) NULL,
    [deleted_on] datetime NULL,
    [owner_id] int NULL,
    [partner_club_nr] int NULL,
    [partner_name] nvarchar(250) NULL,
    [partner_url] nvarchar(250) NULL,
    [visit_fee] decimal(18, 2) NULL
);

CREATE TABLE [General].[STLOGGING] (
    [host] nvarchar(250) NULL,
    [log_message] nvarchar(max) NULL,
    [log_type] int NULL,
    [logged_on] datetime NULL,
    [os_user_id] nvarchar(100) NULL,
    [source] nvarchar(250) NULL
);

CREATE TABLE [General].[STSHORTLINK] (
    [channel] tinyint NULL,
    [code] nvarchar(100) NOT NULL PRIMARY KEY,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [disabled] bit NULL DEFAULT (0),
    [expires_on] datetime NULL,
    [first_hit_on] datetime NULL,
    [hit_count] int NULL DEFAULT (0),
    [last_hit_on] datetime NULL,
    [module] nvarchar(250) NULL,
    [owner_id] int NULL,
    [subject_id] int NULL,
    [subject_type] tinyint NULL,
    [target_url] nvarchar(2000) NULL
);

CREATE TABLE [General].[STSMSSENT] (
    [sms_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NULL,
    [owner_id] int NULL,
    [sent_on] datetime NULL,
    [source] nvarchar(250) NULL
);

CREATE TABLE [General].[STTRENDREVENUEMONTH] (
    [amount] decimal(18, 2) NULL,
    [amount_ex_vat] decimal(18, 2) NULL,
    [month_date] date NOT NULL,
    [owner_id] int NOT NULL,
    [revenue_id] int NOT NULL,
    PRIMARY KEY ([month_date], [owner_id], [revenue_id])
);

CREATE TABLE [General].[STTRENDVISITMONTH] (
    [month_date] date NOT NULL,
    [owner_id] int NOT NULL,
    [sub_id] int NOT NULL,
    [source] int NOT NULL DEFAULT (0),
    [visits] int NULL,
    PRIMARY KEY ([month_date], [owner_id], [sub_id], [source])
);

CREATE TABLE [General].[STWEBWIDGET] (
    [web_widget_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [calendar_group_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [description] nvarchar(250) NULL,
    [kind] nvarchar(250) NULL,
    [last_modified_by] nvarchar(250) NULL,
    [last_modified_on] datetime NULL,
    [settings] nvarchar(max) NULL
);

CREATE TABLE [General].[STWEBWIDGETVIEW] (
    [view_date] date NOT NULL,
    [views] int NULL,
    [web_widget_id] int NOT NULL,
    PRIMARY KEY ([web_widget_id], [view_date])
);

-- Devices (kiosks, check-in and bar clients) registered by dbo.sp_register_device, and their log.
CREATE TABLE [General].[ATDEVICE] (
    [device_id] nvarchar(100) NOT NULL PRIMARY KEY,
    [device_name] nvarchar(250) NULL,
    [device_version] nvarchar(100) NULL,
    [device_config] nvarchar(max) NULL,
    [device_info] nvarchar(max) NULL,
    [ip_address] nvarchar(100) NULL,
    [mac_address] nvarchar(100) NULL,
    [first_startup] datetime NULL,
    [last_startup] datetime NULL,
    [last_heartbeat] datetime NULL,
    [notification] bit NOT NULL DEFAULT ((0)),
    [notification_customer] nvarchar(250) NULL,
    [notification_customer_email] nvarchar(250) NULL
);

CREATE TABLE [General].[ATDEVICELOG] (
    [log_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [device_id] nvarchar(100) NULL,
    [log_type] nvarchar(100) NULL,
    [log_method] nvarchar(250) NULL,
    [log_message] nvarchar(max) NULL,
    [logged_on] datetime NULL
);

-- The payment provider's transaction report as the monthly closing imports it (one row per transaction id).
CREATE TABLE [General].[ATMOLLIETRANSACTIONS] (
    [id] nvarchar(100) NOT NULL,
    [paid_at] datetimeoffset NULL,
    [method] nvarchar(50) NULL,
    [amount] decimal(18, 2) NULL,
    [client_id] nvarchar(100) NULL,
    [client_name] nvarchar(250) NULL,
    [client_country_code] nvarchar(10) NULL,
    [application_fee_source] nvarchar(50) NULL,
    [application_fee_amount] decimal(18, 2) NULL,
    [transaction_fee_amount] decimal(18, 2) NULL,
    [transaction_fee_vat_amount] decimal(18, 2) NULL,
    [transaction_type] nvarchar(50) NULL,
    [payment_id] nvarchar(100) NULL,
    [created_at] datetimeoffset NULL,
    [description] nvarchar(500) NULL,
    [metadata] nvarchar(max) NULL,
    [method_card_audience] nvarchar(50) NULL,
    [method_card_label] nvarchar(50) NULL,
    [method_card_funding] nvarchar(50) NULL,
    [method_fee_region] nvarchar(50) NULL,
    [method_billing_country] nvarchar(10) NULL,
    [method_submethod] nvarchar(50) NULL,
    [method_channel] nvarchar(50) NULL,
    [method_voucher_brand] nvarchar(100) NULL,
    [method_terminal_id] nvarchar(100) NULL,
    [client_profile_id] nvarchar(100) NULL,
    [resell_rate_segment_id] nvarchar(100) NULL,
    [resell_rate_segment_name] nvarchar(250) NULL,
    [resell_rate_source] nvarchar(50) NULL,
    [application_id] nvarchar(100) NULL,
    [currency] nvarchar(10) NULL,
    [transaction_fee_fixed_amount] decimal(18, 2) NULL,
    [transaction_fee_variable_amount] decimal(18, 2) NULL,
    [application_fee_type] nvarchar(50) NULL,
    [application_fee_currency] nvarchar(10) NULL,
    [application_fee_fixed_amount] decimal(18, 2) NULL,
    [application_fee_variable_amount] decimal(18, 2) NULL
);

CREATE TABLE [General].[STWORKSTATION] (
    [workstation_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [db_id] nvarchar(250) NOT NULL,
    [station] nvarchar(250) NOT NULL,
    [machine_id] nvarchar(250) NULL,
    [club_id] int NULL,
    [company_name] nvarchar(250) NULL,
    [client] nvarchar(50) NULL,
    [access_mode] int NULL DEFAULT (0),
    [ask_first] bit NULL DEFAULT (0),
    [windows_user] nvarchar(250) NULL,
    [registered_on] datetime NULL DEFAULT (getdate()),
    [last_seen_on] datetime NULL
);

CREATE TABLE [General].[STWORKSTATIONSESSION] (
    [session_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [db_id] nvarchar(250) NOT NULL,
    [station] nvarchar(250) NOT NULL,
    [kind] nvarchar(50) NULL,
    [viewer_employee] nvarchar(250) NULL,
    [viewer_station] nvarchar(250) NULL,
    [permission] nvarchar(50) NULL,
    [mode] nvarchar(50) NULL,
    [started_on] datetime NOT NULL DEFAULT (getdate()),
    [first_input_on] datetime NULL,
    [ended_on] datetime NULL,
    [end_reason] nvarchar(250) NULL,
    [screen] nvarchar(100) NULL,
    [quality] nvarchar(50) NULL,
    [frames_sent] int NULL DEFAULT (0),
    [input_count] int NULL DEFAULT (0),
    [clipboard_get_count] int NULL DEFAULT (0),
    [clipboard_set_count] int NULL DEFAULT (0),
    [reported_by] nvarchar(250) NULL,
    [windows_user] nvarchar(250) NULL
);
