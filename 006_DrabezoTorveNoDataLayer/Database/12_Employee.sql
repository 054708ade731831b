-- Tables of the schema Employee: the columns the typed DataSets and the inline SQL of 004 and 006 use.

CREATE TABLE [Employee].[STACCESS] (
    [access_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [access_level] nvarchar(250) NULL,
    [description] nvarchar(max) NULL,
    [color] int NULL
);
GO

CREATE TABLE [Employee].[STACCESSCLUB] (
    [day_of_week] int NULL,
    [owner_id] int NULL,
    [access_id] int NULL,
    [accessclub_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [end_time] time NULL,
    [start_time] time NULL
);
GO

CREATE TABLE [Employee].[STEMP] (
    [emp_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [name] nvarchar(250) NULL,
    [firstname] nvarchar(250) NULL,
    [street] nvarchar(250) NULL,
    [city] nvarchar(250) NULL,
    [zip] nvarchar(250) NULL,
    [birthday] datetime NULL,
    [created_on] datetime NOT NULL DEFAULT (getdate()),
    [telephone_nbr] nvarchar(250) NULL,
    [mobile_nbr] nvarchar(250) NULL,
    [email_address] nvarchar(max) NULL,
    [note] nvarchar(max) NULL,
    [barcode] nvarchar(250) NOT NULL DEFAULT (''),
    [male] int NULL,
    [last_visit] datetime NOT NULL DEFAULT ('19000101'),
    [fin_account_nbr] nvarchar(250) NULL,
    [fin_vat_nbr] nvarchar(250) NULL,
    [created_by] nvarchar(250) NULL,
    [owner] int NOT NULL DEFAULT ((0)),
    [fullname] nvarchar(250) NULL,
    [allow_member] bit NOT NULL DEFAULT ((0)),
    [allow_member_update] bit NOT NULL DEFAULT ((0)),
    [allow_member_delete] bit NOT NULL DEFAULT ((0)),
    [allow_memberpay] bit NOT NULL DEFAULT ((0)),
    [allow_membercredit] bit NOT NULL DEFAULT ((0)),
    [allow_emp] bit NOT NULL DEFAULT ((0)),
    [allow_emp_update] bit NOT NULL DEFAULT ((0)),
    [allow_emp_delete] bit NOT NULL DEFAULT ((0)),
    [allow_bar] bit NOT NULL DEFAULT ((0)),
    [allow_report] bit NOT NULL DEFAULT ((0)),
    [allow_planning] bit NOT NULL DEFAULT ((0)),
    [allow_planning_update] bit NOT NULL DEFAULT ((0)),
    [allow_planning_reservation] bit NOT NULL DEFAULT ((0)),
    [allow_settings] bit NOT NULL DEFAULT ((0)),
    [allow_bartender] bit NOT NULL DEFAULT ((0)),
    [allow_barundo] bit NOT NULL DEFAULT ((0)),
    [allow_barremove] bit NOT NULL DEFAULT ((0)),
    [allow_dashboard] bit NOT NULL DEFAULT ((0)),
    [allow_bar_stock] bit NOT NULL DEFAULT ((0)),
    [last_web_session] datetime NULL,
    [allow_pos] bit NOT NULL DEFAULT ((0)),
    [allow_invoices] bit NOT NULL DEFAULT ((0)),
    [allow_invoice_delete] bit NOT NULL DEFAULT ((0)),
    [allow_invoice_update] bit NOT NULL DEFAULT ((0)),
    [allow_invoices_view] bit NOT NULL DEFAULT ((0)),
    [allow_pos_tables] bit NOT NULL DEFAULT ((0)),
    [allow_pos_change_filter] bit NOT NULL DEFAULT ((0)),
    [allow_sms] bit NOT NULL DEFAULT ((0)),
    [allow_member_block] bit NOT NULL DEFAULT ((0)),
    [allow_incasso] bit NOT NULL DEFAULT ((0)),
    [allow_memberpay_add] bit NOT NULL DEFAULT ((0)),
    [allow_memberpay_del] bit NOT NULL DEFAULT ((0)),
    [open_gate] bit NOT NULL DEFAULT ((0)),
    [allow_member_new] bit NOT NULL DEFAULT ((0)),
    [allow_export_members] bit NOT NULL DEFAULT ((0)),
    [allow_export_pos] bit NOT NULL DEFAULT ((0)),
    [allow_export_planner] bit NOT NULL DEFAULT ((0)),
    [allow_pos_delete] bit NOT NULL DEFAULT ((0)),
    [allow_pos_settings] bit NOT NULL DEFAULT ((0)),
    [allow_change_price] bit NOT NULL DEFAULT ((0)),
    [allow_change_date] bit NOT NULL DEFAULT ((0)),
    [allow_change_id] bit NOT NULL DEFAULT ((0)),
    [allow_sub_maintain] bit NOT NULL DEFAULT ((0)),
    [allow_sub_search] bit NOT NULL DEFAULT ((0)),
    [allow_bar_tables_empty] bit NOT NULL DEFAULT ((0)),
    [allow_change_visits] bit NOT NULL DEFAULT ((0)),
    [active] bit NOT NULL DEFAULT ((1)),
    [allow_change_payline] bit NOT NULL DEFAULT ((0)),
    [group_id] int NOT NULL DEFAULT ((0)),
    [schedule] bit NOT NULL DEFAULT ((0)),
    [allow_change_enddate] bit NOT NULL DEFAULT ((0)),
    [allow_bar_today] bit NOT NULL DEFAULT ((0)),
    [home_owner_id] int NOT NULL DEFAULT ((0)),
    [password] nvarchar(250) NULL,
    [email_display] nvarchar(250) NULL,
    [checkin_type] int NOT NULL DEFAULT ((0)),
    [allow_member_suspend] bit NOT NULL DEFAULT ((0)),
    [allow_member_suspend_update] bit NOT NULL DEFAULT ((0)),
    [allow_planning_settings] bit NOT NULL DEFAULT ((0)),
    [allow_virtual_fitness] bit NOT NULL DEFAULT ((0)),
    [lang_id] nvarchar(250) NULL,
    [allow_change_club] bit NOT NULL DEFAULT ((0)),
    [allow_tasks] bit NOT NULL DEFAULT ((0)),
    [allow_search_checkin] bit NOT NULL DEFAULT ((0)),
    [allow_mailbox] bit NOT NULL DEFAULT ((0)),
    [initials] nvarchar(250) NULL,
    [salt] nvarchar(250) NULL,
    [allow_sub_pay] bit NOT NULL DEFAULT ((0)),
    [allow_checkin_remove] bit NOT NULL DEFAULT ((0)),
    [allow_sales] int NOT NULL DEFAULT ((0)),
    [color] int NOT NULL DEFAULT ((0)),
    [online_status] int NOT NULL DEFAULT ((0)),
    [access_id] int NULL,
    [Guid] uniqueidentifier NULL DEFAULT (newid()),
    [online_activated] datetime NULL,
    [last_modified] datetime NOT NULL DEFAULT (getdate()),
    [last_app_session] datetime NULL,
    [picture_hash] nvarchar(250) NULL,
    [app_os_info] nvarchar(max) NULL,
    [fin_company] nvarchar(250) NULL,
    [last_owner_id] int NULL,
    [settings] nvarchar(max) NULL,
    [company_address] nvarchar(max) NULL,
    [company_city] nvarchar(250) NULL,
    [company_zip] nvarchar(250) NULL,
    [company_email] nvarchar(250) NULL,
    [company_name] nvarchar(250) NULL,
    [global_id] nvarchar(250) NULL,
    [country_code] nvarchar(250) NULL,
    [login_code] int NULL,
    [company_peppol_id] nvarchar(250) NULL,
    [employed_since] datetime NULL,
    [contract_hours] decimal(18, 4) NULL,
    [hourly_wage] decimal(18, 4) NULL,
    [cal_group_id] int NULL,
    [sale_calid] nvarchar(250) NULL,
    [set_id] nvarchar(250) NULL,
    [employed_until] datetime NULL,
    [salestep_id] int NULL,
    [picture] varbinary(max) NULL,
    [is_coach] bit NOT NULL DEFAULT ((0)),
    [mo] nvarchar(250) NULL,
    [allow_me] bit NOT NULL DEFAULT ((0)),
    [allow_ba] bit NOT NULL DEFAULT ((0)),
    [al] nvarchar(250) NULL,
    [allow_invoice] bit NOT NULL DEFAULT ((0)),
    [allow_pos_cha] bit NOT NULL DEFAULT ((0)),
    [allow_member_b] bit NOT NULL DEFAULT ((0)),
    [allow_sub_se] bit NOT NULL DEFAULT ((0)),
    [allow_change_i] bit NOT NULL DEFAULT ((0)),
    [allow_] bit NOT NULL DEFAULT ((0)),
    [allow_member_sus] bit NOT NULL DEFAULT ((0)),
    [allow_vir] bit NOT NULL DEFAULT ((0))
);
GO

CREATE TABLE [Employee].[STEMPABSENCE] (
    [absence_status] int NULL,
    [absence_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [absence_part] int NULL,
    [absence_sub] int NULL,
    [absence_type] int NULL,
    [created_by] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [decided_by] int NULL,
    [decided_on] datetime NULL,
    [emp_id] int NULL,
    [from_date] datetime NULL,
    [owner_id] int NULL,
    [requested_on] datetime NULL,
    [requested_via] int NULL,
    [to_date] datetime NULL
);
GO

CREATE TABLE [Employee].[STEMPCHANGELOG] (
    [changed_by] int NULL,
    [changed_on] datetime NULL,
    [emp_id] int NULL,
    [field_key] nvarchar(250) NULL,
    [log_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [new_value] nvarchar(250) NULL,
    [old_value] nvarchar(250) NULL,
    [owner_id] int NULL
);
GO

CREATE TABLE [Employee].[STEMPFINGERPRINT] (
    [finger_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [emp_id] int NOT NULL,
    [template] varbinary(max) NULL,
    [created_on] datetime NULL DEFAULT (getdate())
);
GO

CREATE TABLE [Employee].[STEMPGROUP] (
    [emp_group_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [emp_group_name] nvarchar(250) NULL
);
GO

-- What employees did outside the member screens (table lines removed, tables cleared, bookings
-- deleted): who, what, the old and new value, when.
CREATE TABLE [Employee].[STEMPHISTORY] (
    [history_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [emp_name] nvarchar(250) NULL,
    [description] nvarchar(250) NULL,
    [old_value] nvarchar(max) NULL,
    [new_value] nvarchar(max) NULL,
    [logged_on] datetime NULL DEFAULT (getdate())
);
GO

CREATE TABLE [Employee].[STEMPLANG] (
    [emp_id] int NOT NULL,
    [lang_code] varchar(3) NOT NULL,
    [sort_order] int NULL,
    PRIMARY KEY ([emp_id], [lang_code])
);
GO

CREATE TABLE [Employee].[STEMPLEAVE] (
    [allowance] decimal(18, 4) NULL,
    [created_by] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [emp_id] int NULL,
    [leave_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [leave_year] int NULL,
    [owner_id] int NULL
);
GO

CREATE TABLE [Employee].[STEMPLOYEELOG] (
    [check_out] datetime NULL,
    [checkin_message] nvarchar(max) NULL,
    [checkin_point_name] nvarchar(250) NULL,
    [emp_id] int NULL,
    [owner_id] int NULL,
    [sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [visit_date] datetime NULL
);
GO

CREATE TABLE [Employee].[STEMPNOTE] (
    [author_id] int NULL,
    [body] nvarchar(max) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [emp_id] int NULL,
    [is_popup] bit NOT NULL DEFAULT ((0)),
    [note_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [owner_id] int NULL
);
GO

CREATE TABLE [Employee].[STEMPOWNER] (
    [emp_id] int NOT NULL,
    [owner_id] int NOT NULL,
    PRIMARY KEY ([emp_id], [owner_id])
);
GO

CREATE TABLE [Employee].[STEMPPROFILE] (
    [emp_id] int NOT NULL PRIMARY KEY,
    [show_languages] bit NOT NULL DEFAULT ((0)),
    [public_bio] nvarchar(max) NULL,
    [changed_on] datetime NULL,
    [changed_by] nvarchar(100) NULL
);
GO

CREATE TABLE [Employee].[STEMPSETTINGS] (
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [emp_id] int NOT NULL,
    [setting] nvarchar(250) NULL,
    [setting_type] int NOT NULL,
    [type_id2] int NULL,
    PRIMARY KEY ([emp_id], [setting_type])
);
GO

CREATE TABLE [Employee].[STEMPTASK] (
    [created_by] nvarchar(250) NULL,
    [covering_for_emp_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [due_date] datetime NULL,
    [emp_id] int NULL,
    [end_date] datetime NULL,
    [finished_by] int NULL,
    [finished_on] datetime NULL,
    [member_id] int NULL,
    [needs_cover] bit NOT NULL DEFAULT ((0)),
    [owner_id] int NULL,
    [recurring_end_date] datetime NULL,
    [recurring_last_date] datetime NULL,
    [recurring_task_id] int NULL,
    [recurring_time_quantity] int NULL,
    [recurring_time_unit] int NULL,
    [start_date] datetime NULL,
    [subject] nvarchar(250) NULL,
    [task] nvarchar(250) NULL,
    [task_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [task_status] int NULL,
    [task_type] int NULL,
    [creator] nvarchar(250) NULL
);
GO

CREATE TABLE [Employee].[STNEEDSCOVER] (
    [absence_id] int NULL,
    [item_type] int NOT NULL,
    [item_id] int NOT NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    PRIMARY KEY ([item_type], [item_id])
);
GO

CREATE TABLE [Employee].[STROSTERPATTERN] (
    [pattern_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [emp_id] int NULL,
    [name] nvarchar(250) NULL,
    [cycle_weeks] int NULL,
    [start_date] datetime NULL,
    [end_date] datetime NULL,
    [is_template] bit NOT NULL DEFAULT ((0)),
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL,
    [changed_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [deleted_on] datetime NULL,
    [generated_until] datetime NULL
);
GO

CREATE TABLE [Employee].[STROSTERPATTERNBLOCK] (
    [pattern_id] int NOT NULL,
    [week_no] int NULL,
    [day_no] int NULL,
    [is_break] bit NOT NULL DEFAULT ((0)),
    [start_min] int NULL,
    [end_min] int NULL,
    [memo] nvarchar(250) NULL,
    [bookable] bit NOT NULL DEFAULT ((1))
);
GO

CREATE TABLE [Employee].[STROSTEREXCEPTION] (
    [exc_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [pattern_id] int NOT NULL,
    [emp_id] int NOT NULL,
    [exc_date] date NOT NULL
);
GO

CREATE TABLE [Employee].[STSCHEDULE] (
    [emp_id] int NULL,
    [schedule_type] int NULL,
    [start_date] datetime NULL,
    [stop_date] datetime NULL,
    [bookable] bit NOT NULL DEFAULT ((0)),
    [cal_note] nvarchar(max) NULL,
    [created_by] nvarchar(250) NULL,
    [description] nvarchar(max) NULL,
    [owner_id] int NULL,
    [schedule_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [d] datetime NULL,
    [pattern_id] int NULL
);
GO
