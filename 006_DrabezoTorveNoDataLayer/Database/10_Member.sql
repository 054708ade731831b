-- Tables of the schema Member: the columns the typed DataSets and the inline SQL of 004 and 006 use.

CREATE TABLE [Member].[STACTION] (
    [action_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [action_name] nvarchar(250) NULL,
    [birthday_days_after] int NULL,
    [birthday_days_before] int NULL,
    [birthday_mode] tinyint NULL,
    [booked_from] datetime NULL,
    [booked_to] datetime NULL,
    [client_active] bit NOT NULL DEFAULT ((0)),
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [discount_amount] decimal(18, 4) NULL,
    [fixed_amount] decimal(18, 4) NULL,
    [fixed_per_place] bit NULL DEFAULT ((0)),
    [fixed_price] decimal(18, 4) NULL,
    [friday] bit NOT NULL DEFAULT ((0)),
    [item_id] int NULL,
    [link_enabled] bit NULL DEFAULT ((0)),
    [max_persons] int NULL,
    [max_uses] int NULL,
    [min_persons] int NULL,
    [monday] bit NOT NULL DEFAULT ((0)),
    [multi_set_id] int NULL,
    [note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [pro_rata_amount] int NULL,
    [promo_code] nvarchar(250) NULL,
    [saturday] bit NOT NULL DEFAULT ((0)),
    [set_id] nvarchar(250) NULL,
    [single_use] bit NOT NULL DEFAULT ((0)),
    [stays] int NULL,
    [sunday] bit NOT NULL DEFAULT ((0)),
    [thursday] bit NOT NULL DEFAULT ((0)),
    [tuesday] bit NOT NULL DEFAULT ((0)),
    [used_on] datetime NULL,
    [valid_all] bit NOT NULL DEFAULT ((0)),
    [valid_all_articles] bit NOT NULL DEFAULT ((0)),
    [valid_from] datetime NULL,
    [valid_to] datetime NULL,
    [web_active] bit NOT NULL DEFAULT ((0)),
    [wednesday] bit NOT NULL DEFAULT ((0)),
    [min_age] nvarchar(250) NULL,
    [max_age] nvarchar(250) NULL,
    [link_note] nvarchar(max) NULL,
    [recurring] nvarchar(250) NULL,
    [from_base_price] decimal(18, 4) NULL
);
GO

CREATE TABLE [Member].[STACTIONITEM] (
    [item_id] int NOT NULL,
    [item_type] int NULL,
    [action_id] int NULL
);
GO

CREATE TABLE [Member].[STACTIONREQUIREMENT] (
    [action_id] int NOT NULL PRIMARY KEY,
    [required_field] nvarchar(250) NULL,
    [allowed_zipcodes] nvarchar(250) NULL,
    [modified_on] datetime NULL,
    [modified_by] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STACTIONUSE] (
    [use_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [action_id] int NULL,
    [member_id] int NULL,
    [used_on] datetime NULL
);
GO

CREATE TABLE [Member].[STBANKBATCH] (
    [batch_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [batch_name] nvarchar(250) NULL,
    [incasso_nbr] nvarchar(250) NULL,
    [fin_code] nvarchar(250) NULL,
    [vat_nbr] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [executed_on] datetime NULL,
    [created_by] nvarchar(250) NULL,
    [total_amount] decimal(18, 4) NULL,
    [owner_id] int NULL,
    [batch_type] int NULL,
    [status] nvarchar(250) NULL,
    [last_status_change] datetime NULL,
    [tx_count] int NULL,
    [file_content] nvarchar(max) NULL,
    [downloaded_on] datetime NULL
);
GO

CREATE TABLE [Member].[STBANKBATCHLINE] (
    [batch_id] int NULL,
    [line_seq_no] int NULL,
    [description_1] nvarchar(max) NULL,
    [description_2] nvarchar(max) NULL,
    [bank_bic] nvarchar(250) NULL,
    [counterpart_name] nvarchar(250) NULL,
    [created_at] datetime NULL,
    [fullname] nvarchar(250) NULL,
    [iban] nvarchar(250) NULL,
    [line_total] decimal(18, 4) NULL,
    [line_type] int NULL,
    [member_id] int NULL,
    [owner_id] int NULL,
    [pay_sequence_no] int NULL,
    [processed] bit NOT NULL DEFAULT ((0)),
    [transaction_code] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STCARDCHARGE] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [pay_sequence] int NOT NULL,
    [member_id] int NOT NULL,
    [owner_id] int NOT NULL DEFAULT ((0)),
    [mandate_row_id] int NULL,
    [amount] decimal(18, 4) NOT NULL DEFAULT ((0)),
    [charge_date] datetime NOT NULL,
    [notified_on] datetime NULL,
    [attempt] tinyint NOT NULL DEFAULT ((0)),
    [retry_on] datetime NULL,
    [payment_id] nvarchar(250) NULL,
    [status] tinyint NOT NULL DEFAULT ((0)),
    [failure_reason] nvarchar(max) NULL
);
GO

CREATE TABLE [Member].[STCARDMANDATE] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NOT NULL,
    [owner_id] int NOT NULL DEFAULT ((0)),
    [customer_id] nvarchar(250) NULL,
    [mandate_id] nvarchar(250) NULL,
    [brand] nvarchar(250) NULL,
    [last4] nvarchar(10) NULL,
    [holder] nvarchar(250) NULL,
    [expiry] datetime NULL,
    [status] tinyint NOT NULL DEFAULT ((0)),
    [is_default] bit NOT NULL DEFAULT ((0)),
    [created_on] datetime NOT NULL,
    [expiry_warned] tinyint NOT NULL DEFAULT ((0))
);
GO

CREATE TABLE [Member].[STCONTACTOPTOUT] (
    [owner_id] int NOT NULL,
    [address] nvarchar(100) NOT NULL,
    [channel] tinyint NOT NULL,
    [member_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [source] nvarchar(50) NULL,
    PRIMARY KEY ([owner_id], [address], [channel])
);
GO

CREATE TABLE [Member].[STFEED] (
    [feed_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [parent_feed_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [emp_id] int NULL,
    [feed_link] nvarchar(250) NULL,
    [feed_message] nvarchar(max) NULL,
    [feed_type] int NULL,
    [fullname] nvarchar(250) NULL,
    [member_id] int NULL,
    [owner_id] int NULL,
    [retention_status_id] int NULL
);
GO

CREATE TABLE [Member].[STFEEDLIKE] (
    [feed_id] int NOT NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [emp_id] int NULL,
    [feed_like_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NULL
);
GO

CREATE TABLE [Member].[STINFOFIELDS] (
    [description] nvarchar(max) NOT NULL,
    [info_field_id] int NOT NULL,
    [active] bit NOT NULL DEFAULT ((1)),
    PRIMARY KEY ([description], [info_field_id])
);
GO

CREATE TABLE [Member].[STMEMBER] (
    [member_id] int NOT NULL PRIMARY KEY,
    [name] nvarchar(250) NULL,
    [surname] nvarchar(250) NULL,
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
    [male] int NOT NULL DEFAULT ((0)),
    [last_visit] datetime NOT NULL DEFAULT ('19000101'),
    [credit] decimal(18, 4) NOT NULL DEFAULT ((0)),
    [fin_dom_nbr] nvarchar(250) NULL,
    [fin_account_nbr] nvarchar(250) NULL,
    [fin_company] nvarchar(250) NULL,
    [fin_vat_nbr] nvarchar(250) NULL,
    [owner] int NOT NULL DEFAULT ((1)),
    [password] nvarchar(250) NULL,
    [created_by] nvarchar(250) NULL,
    [last_web_session] datetime NULL,
    [block_reservations_end] datetime NULL,
    [count_visits] int NOT NULL DEFAULT ((0)),
    [info_1] nvarchar(max) NULL,
    [info_2] nvarchar(max) NULL,
    [info_3] nvarchar(max) NULL,
    [info_4] nvarchar(max) NULL,
    [info_5] nvarchar(max) NULL,
    [status_id] int NULL,
    [block] bit NOT NULL DEFAULT ((0)),
    [block_message] nvarchar(max) NULL,
    [is_active] bit NOT NULL DEFAULT ((0)), -- holds a membership today; set by sp_set_retention/sp_update_retention
    [lang_id] nvarchar(250) NULL,
    [message] nvarchar(max) NOT NULL DEFAULT (''),
    [message_type] int NOT NULL DEFAULT ((0)),
    [message_end] datetime NULL,
    [points] int NOT NULL DEFAULT ((0)),
    [reminder] int NOT NULL DEFAULT ((0)),
    [first_sepa] bit NOT NULL DEFAULT ((0)),
    [sepa_mandate_id] nvarchar(250) NULL,
    [sepa_signature] datetime NULL,
    [national_id] nvarchar(250) NULL,
    [newsletter] bit NOT NULL DEFAULT ((0)),
    [company_name] nvarchar(250) NULL,
    [parent_member_id] int NULL,
    [interfaced_member_id] nvarchar(250) NULL,
    [info_6] nvarchar(max) NULL,
    [info_7] nvarchar(max) NULL,
    [info_8] nvarchar(max) NULL,
    [info_9] nvarchar(max) NULL,
    [info_10] nvarchar(max) NULL,
    [country_code] nvarchar(250) NULL,
    [fb_id] nvarchar(250) NULL,
    [last_app_session] datetime NULL,
    [app_os_info] nvarchar(max) NULL,
    [salt] nvarchar(250) NULL,
    [sepa_amendment] bit NOT NULL DEFAULT ((0)),
    [tgs_interface_status] int NULL,
    [sportmed_number] int NULL,
    [company_address] nvarchar(max) NULL,
    [company_city] nvarchar(250) NULL,
    [company_zip] nvarchar(250) NULL,
    [Guid] uniqueidentifier NULL DEFAULT (newid()),
    [info_11] nvarchar(max) NULL,
    [info_12] nvarchar(max) NULL,
    [info_13] nvarchar(max) NULL,
    [info_14] nvarchar(max) NULL,
    [info_15] nvarchar(max) NULL,
    [info_16] nvarchar(max) NULL,
    [info_17] nvarchar(max) NULL,
    [info_18] nvarchar(max) NULL,
    [info_19] nvarchar(max) NULL,
    [info_20] nvarchar(max) NULL,
    [online_status] int NULL,
    [online_activated] datetime NULL,
    [settings] nvarchar(max) NULL,
    [length] int NULL,
    [last_modified] datetime NULL DEFAULT (getdate()),
    [picture_hash] nvarchar(250) NULL,
    [webshop_id] nvarchar(250) NULL,
    [company_email] nvarchar(250) NULL,
    [retention_status_id] int NULL,
    [mobile_validated] datetime NULL,
    [email_validated] datetime NULL,
    [sepa_mandate_status] int NULL,
    [sepa_mandate_code] nvarchar(250) NULL,
    [sepa_mandate_status_timestamp] datetime NULL,
    [terms_agreement] datetime NULL,
    [tgs_user_id] nvarchar(250) NULL,
    [company_info] nvarchar(max) NULL,
    [info_21] nvarchar(max) NULL,
    [info_22] nvarchar(max) NULL,
    [info_23] nvarchar(max) NULL,
    [info_24] nvarchar(max) NULL,
    [info_25] nvarchar(max) NULL,
    [info_26] nvarchar(max) NULL,
    [info_27] nvarchar(max) NULL,
    [info_28] nvarchar(max) NULL,
    [info_29] nvarchar(max) NULL,
    [info_30] nvarchar(max) NULL,
    [picture] varbinary(max) NULL,
    [company_registration_nr] nvarchar(250) NULL,
    [latin1_general_ci_ai] nvarchar(250) NULL,
    [automation_id] int NULL,
    [ref_id] int NULL,
    [owner_id] int NULL,
    [status] nvarchar(250) NULL,
    [cal_id] int NULL,
    [trigger_type] int NULL,
    [payload] nvarchar(250) NULL,
    [code] nvarchar(250) NULL,
    [referrer_member_id] int NULL,
    [channel] nvarchar(250) NULL,
    [referred_member_id] int NULL,
    [referred_name] nvarchar(250) NULL,
    [referred_email] nvarchar(250) NULL,
    [referred_phone] nvarchar(250) NULL,
    [registered_on] datetime NULL,
    [referral_id] int NULL,
    [sale_id] int NULL,
    [badge_id] int NULL,
    [invoice_id] int NULL,
    [company_id] int NULL,
    [customer] nvarchar(250) NULL,
    [customer_email] nvarchar(250) NULL,
    [customer_name] nvarchar(250) NULL,
    [interfaced] nvarchar(250) NULL,
    [interfaced_on] datetime NULL,
    [invoice_type] int NULL,
    [paid_on] datetime NULL,
    [peppol_id] int NULL,
    [peppol_sent_on] datetime NULL,
    [peppol_status] nvarchar(250) NULL,
    [peppol_status_code] nvarchar(250) NULL,
    [printed] bit NOT NULL DEFAULT ((0)),
    [ref_ours] nvarchar(250) NULL,
    [ref_yours] nvarchar(250) NULL,
    [relation_id] int NULL,
    [structured_msg] nvarchar(250) NULL,
    [template] nvarchar(250) NULL,
    [valid_from] datetime NULL,
    [valid_to] nvarchar(250) NULL,
    [vat] decimal(18, 4) NULL,
    [vat_nbr] nvarchar(250) NULL,
    [id] int NULL
);
GO

CREATE TABLE [Member].[STMEMBERAGEGROUP] (
    [age] int NULL,
    [count] int NULL,
    [male] int NULL
);
GO

CREATE TABLE [Member].[STMEMBERATTACHMENT] (
    [member_id] int NULL,
    [attachment_hash] nvarchar(max) NULL,
    [attachment_sequence_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [description] nvarchar(max) NULL,
    [filename] nvarchar(250) NULL,
    [folder] nvarchar(250) NULL,
    [doc_type] tinyint NULL,
    [expires_on] datetime NULL,
    [sign_requested_on] datetime NULL,
    [signed_on] datetime NULL,
    [shared_on] datetime NULL,
    [attachment] nvarchar(max) NULL
);
GO

CREATE TABLE [Member].[STMEMBERATTENTIONDISMISS] (
    [member_id] int NOT NULL,
    [emp_id] int NOT NULL,
    [item_key] nvarchar(60) NOT NULL,
    [fingerprint] nvarchar(100) NULL,
    [dismissed_on] datetime NULL,
    PRIMARY KEY ([member_id], [emp_id], [item_key])
);
GO

CREATE TABLE [Member].[STMEMBERBADGE] (
    [barcode] nvarchar(250) NULL,
    [member_id] int NULL,
    [label] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [changed_by] nvarchar(250) NULL,
    [blocked_on] datetime NULL,
    [blocked_by] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STMEMBERBARCODE] (
    [member_id] int NOT NULL,
    [barcode] nvarchar(250) NOT NULL,
    [last_used] datetime NULL,
    [type] int NULL,
    PRIMARY KEY ([member_id], [barcode])
);
GO

CREATE TABLE [Member].[STMEMBERCHIP] (
    [child_member_id] int NOT NULL,
    [chip_id] int NOT NULL,
    [locker_id] int NULL,
    [member_id] int NOT NULL,
    PRIMARY KEY ([member_id], [chip_id], [child_member_id])
);
GO

CREATE TABLE [Member].[STMEMBERCONSENT] (
    [consent_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NOT NULL,
    [kind] nvarchar(30) NULL,
    [text_version] nvarchar(40) NULL,
    [consent_text] nvarchar(1000) NULL,
    [given_on] datetime NULL,
    [given_by] nvarchar(100) NULL,
    [source] nvarchar(20) NULL,
    [submission_id] int NULL,
    [revoked_on] datetime NULL,
    [revoked_by] nvarchar(100) NULL
);
GO

CREATE TABLE [Member].[STMEMBERCONTRACT] (
    [member_id] int NOT NULL,
    [contract] varbinary(max) NULL,
    [contract_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [end_date] datetime NULL,
    [file_name] nvarchar(250) NULL,
    [start_date] datetime NULL
);
GO

CREATE TABLE [Member].[STMEMBERCREDIT] (
    [member_id] int NULL,
    [credit_sequence_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [amount] decimal(18, 4) NULL,
    [bill_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [pay_id] int NULL,
    [pos_point_id] int NULL,
    [set_sequence_no] int NULL,
    [web_order_id] int NULL,
    [book_date] datetime NULL
);
GO

CREATE TABLE [Member].[STMEMBERFILE] (
    [file_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NOT NULL,
    [file_text] nvarchar(max) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [file_read] bit NOT NULL DEFAULT ((0)),
    [created_by] nvarchar(250) NULL,
    [file_type] int NULL,
    [read_only] bit NOT NULL DEFAULT ((0))
);
GO

CREATE TABLE [Member].[STMEMBERFILEREAD] (
    [file_sequence_no] int NOT NULL,
    [emp_id] int NOT NULL,
    [read_on] datetime NULL,
    PRIMARY KEY ([file_sequence_no], [emp_id])
);
GO

CREATE TABLE [Member].[STMEMBERFINGERPRINT] (
    [member_id] int NULL,
    [finger_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [template] varbinary(max) NULL,
    [last_used] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STMEMBERHEALTH] (
    [member_id] int NOT NULL PRIMARY KEY,
    [injuries] nvarchar(2000) NULL,
    [contra_indications] nvarchar(2000) NULL,
    [medication] nvarchar(2000) NULL,
    [goals] nvarchar(2000) NULL,
    [changed_on] datetime NULL,
    [changed_by] nvarchar(100) NULL,
    [avoid_movements] varchar(200) NULL,
    [parq_json] nvarchar(1000) NULL,
    [parq_yes] int NULL,
    [source] varchar(20) NULL,
    [submission_id] int NULL,
    [answered_on] datetime NULL
);
GO

CREATE TABLE [Member].[STMEMBERHEALTHHISTORY] (
    [history_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NULL,
    [injuries] nvarchar(2000) NULL,
    [contra_indications] nvarchar(2000) NULL,
    [medication] nvarchar(2000) NULL,
    [goals] nvarchar(2000) NULL,
    [changed_on] datetime NULL,
    [changed_by] nvarchar(100) NULL,
    [avoid_movements] varchar(200) NULL,
    [parq_json] nvarchar(1000) NULL,
    [parq_yes] int NULL,
    [source] varchar(20) NULL,
    [submission_id] int NULL
);
GO

CREATE TABLE [Member].[STMEMBERHISTORY] (
    [member_id] int NULL,
    [emp_name] nvarchar(250) NULL,
    [history_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [new_value] nvarchar(250) NULL,
    [old_value] nvarchar(250) NULL,
    [owner_id] int NULL,
    [value_type] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STMEMBERHISTORYSEARCH] (
    [member_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [to] datetime NULL
);
GO

CREATE TABLE [Member].[STMEMBERLINK] (
    [member_id] int NOT NULL,
    [linked_member_id] int NOT NULL,
    [note] nvarchar(max) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [reduction] bit NOT NULL DEFAULT ((0)),
    PRIMARY KEY ([member_id], [linked_member_id])
);
GO

CREATE TABLE [Member].[STMEMBERLOG] (
    [member_id] int NULL,
    [booking_status] nvarchar(250) NOT NULL DEFAULT (''),
    [check_out] datetime NULL,
    [checkin_info] nvarchar(max) NULL,
    [checkin_message] nvarchar(max) NULL,
    [checkin_point_id] int NOT NULL DEFAULT ((0)),
    [checkin_point_name] nvarchar(250) NULL,
    [checkin_status] int NOT NULL DEFAULT ((0)),
    [child_member_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [fullname] nvarchar(250) NULL,
    [nbr_persons] int NULL,
    [owner_id] int NOT NULL DEFAULT ((0)),
    [pay_sequence] int NULL,
    [picture_hash] nvarchar(250) NULL,
    [picture_checkin] varbinary(max) NULL,
    [sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [subscription] nvarchar(250) NULL,
    [visit_date] datetime NULL,
    [visit_day] AS CONVERT(date, [visit_date]),
    [reservation_id] int NULL,
    [badge] nvarchar(250) NULL,
    [closed] bit NOT NULL DEFAULT ((0))
);
GO

CREATE TABLE [Member].[STMEMBERLOGAnalytics] (
    [member_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [count] int NULL
);
GO

CREATE TABLE [Member].[STMEMBERMEMOIMPORT] (
    [member_id] int NULL,
    [entry_hash] nvarchar(250) NULL,
    [file_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [imported_on] datetime NULL
);
GO

CREATE TABLE [Member].[STMEMBERPAY] (
    [member_id] int NULL,
    [sub_id] int NULL,
    [pay_sequence] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [sub_begin] datetime NULL,
    [sub_end] datetime NULL,
    [action_discount] decimal(18, 4) NULL,
    [action_id] int NULL,
    [amount] decimal(18, 4) NULL,
    [auto_end] datetime NULL,
    [auto_extend] bit NOT NULL DEFAULT ((0)),
    [contract_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [deleted] datetime NULL,
    [fin_account_nbr] nvarchar(250) NULL,
    [fin_company] nvarchar(250) NULL,
    [fin_dom_nbr] nvarchar(250) NULL,
    [fin_vat_nbr] nvarchar(250) NULL,
    [full_name] nvarchar(250) NULL,
    [invoice_id] int NULL,
    [last_modified_on] datetime NULL,
    [max_visits] int NULL,
    [max_visits_left] int NULL,
    [options_amount] decimal(18, 4) NULL,
    [options_remainder] decimal(18, 4) NULL,
    [owner_id] int NULL,
    [parent_member_id] int NULL,
    [pay_id] int NULL,
    [pay_note] nvarchar(max) NULL,
    [pay_ref] nvarchar(250) NULL,
    [pay_type] int NULL,
    [pro_rata] decimal(18, 4) NULL,
    [remainder] decimal(18, 4) NULL,
    [sales_emp_id] int NULL,
    [sub_type] int NULL,
    [ref] nvarchar(250) NULL,
    [description] nvarchar(max) NULL,
    [trigger_type] int NULL,
    [payload] nvarchar(250) NULL,
    [last_end] datetime NULL
);
GO

CREATE TABLE [Member].[STMEMBERPAYHISTORY] (
    [member_id] int NULL,
    [emp_name] nvarchar(250) NULL,
    [history_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [new_value] nvarchar(250) NULL,
    [old_value] nvarchar(250) NULL,
    [owner_id] int NULL,
    [value_type] nvarchar(250) NULL,
    [pay_sequence_no] int NULL
);
GO

CREATE TABLE [Member].[STMEMBERPAYOPTION] (
    [pay_sequence_no] int NOT NULL,
    [amount] decimal(18, 4) NULL,
    [option_id] int NOT NULL,
    [created_by] nvarchar(250) NULL,
    [perc] decimal(18, 4) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [pay_sequence] int NULL,
    PRIMARY KEY ([pay_sequence_no], [option_id])
);
GO

CREATE TABLE [Member].[STMEMBERPOINTS] (
    [member_id] int NULL,
    [after_points] int NULL,
    [before_points] int NULL,
    [change_points] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [note] nvarchar(max) NULL,
    [points_sequence_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [points_type] int NULL,
    [ref_type] varchar(20) NULL,
    [ref_id] varchar(50) NULL,
    [owner_id] int NULL
);
GO

CREATE TABLE [Member].[STMEMBERPOS] (
    [member_id] int NULL,
    [bill_id] int NULL,
    [pos_sequence_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [cal_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [owner_id] int NULL,
    [pos_point_id] int NULL,
    [web_order_id] int NULL,
    [sub_pay_sequence] int NULL,
    [revenue] bit NOT NULL DEFAULT ((0)),
    [amount] decimal(18, 4) NULL,
    [credit_sequence_no] int NULL,
    [pay_id] int NULL,
    [item_id] int NULL,
    [item_name] nvarchar(250) NULL,
    [quantity] int NULL,
    [note] nvarchar(max) NULL,
    [created_by] nvarchar(250) NULL,
    [revenue_id] int NULL,
    [vat] decimal(18, 4) NULL,
    [extra_info] nvarchar(max) NULL,
    [batch_id] int NULL,
    [invoice_id] int NULL,
    [planned_bank_date] datetime NULL,
    [bank_date] datetime NULL,
    [amount1] decimal(18, 4) NULL,
    [amount2] decimal(18, 4) NULL,
    [vat2] decimal(18, 4) NULL,
    [set_sequence_no] int NULL,
    [coupon_id] int NULL,
    [coupon_buy_id] int NULL,
    [terminal_trans_id] int NULL,
    [amount3] decimal(18, 4) NULL,
    [vat3] decimal(18, 4) NULL,
    [pos_source] nvarchar(250) NULL,
    [book_date] datetime NULL,
    [set_id] nvarchar(250) NULL,
    [action_id] int NULL,
    [action_name] nvarchar(250) NULL,
    [gl_account] nvarchar(250) NULL,
    [reduction_perc] decimal(18, 4) NULL,
    [table_id] int NULL,
    [full_name] nvarchar(250) NULL,
    [pay_sequence] int NULL,
    [ordered_on] datetime NULL
);
GO

CREATE TABLE [Member].[STMEMBERRELATION] (
    [member_id] int NOT NULL,
    [related_member_id] int NOT NULL,
    [relation_type] tinyint NOT NULL DEFAULT ((0)),
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(100) NULL,
    PRIMARY KEY ([member_id], [related_member_id])
);
GO

CREATE TABLE [Member].[STMEMBERRETENTION] (
    [member_id] int NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [score] int NULL,
    [status_id] int NULL,
    [reasons] nvarchar(max) NULL,
    [top_reason] nvarchar(250) NULL,
    [raw_points] int NULL,
    [available_points] int NULL,
    [signals] nvarchar(max) NULL,
    [calculated_on] datetime NULL
);
GO

CREATE TABLE [Member].[STMEMBERRETENTIONHISTORY] (
    [member_id] int NOT NULL,
    [score_date] date NOT NULL,
    [owner_id] int NULL,
    [score] int NULL,
    [status_id] int NULL,
    PRIMARY KEY ([member_id], [score_date])
);
GO

CREATE TABLE [Member].[STMEMBERSET] (
    [set_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [booked_on] datetime NULL DEFAULT (getdate()),
    [member_id] int NOT NULL DEFAULT ((0)),
    [name] nvarchar(250) NULL,
    [quantity] int NOT NULL DEFAULT ((0)),
    [cal_id] int NOT NULL DEFAULT ((0)),
    [cancelled] bit NOT NULL DEFAULT ((0)),
    [present] bit NOT NULL DEFAULT ((0)),
    [cal_description] nvarchar(max) NULL,
    [log_type] int NOT NULL DEFAULT ((0)),
    [cancelled_on] datetime NULL,
    [cost] decimal(18, 4) NULL,
    [ticket_printed] bit NOT NULL DEFAULT ((0)),
    [amount_charged] decimal(18, 4) NULL,
    [refunded] datetime NULL,
    [points] int NULL,
    [visits_used] int NULL,
    [pay_sequence] int NULL,
    [room_id] int NOT NULL DEFAULT ((0)),
    [cal_emp_id] int NULL,
    [web_order_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [reminder_sent] datetime NULL,
    [confirmation] datetime NULL,
    [cal_group_id] int NOT NULL DEFAULT ((0)),
    [spot] int NULL,
    [booking_status] nvarchar(250) NULL,
    [popup_answer] nvarchar(250) NULL,
    [popup_id] int NULL,
    [invoice_id] int NULL,
    [pay_order_url] nvarchar(max) NULL,
    [amount] decimal(18, 4) NULL,
    [note] nvarchar(max) NULL,
    [amount_refunded] decimal(18, 4) NULL,
    [cancel_reason_id] int NULL,
    [cancel_reason] nvarchar(250) NULL,
    [street] nvarchar(250) NULL,
    [city] nvarchar(250) NULL,
    [zip] nvarchar(250) NULL,
    [birthday] datetime NULL,
    [telephone_nbr] nvarchar(250) NULL,
    [mobile_nbr] nvarchar(250) NULL,
    [email_address] nvarchar(max) NULL,
    [info_1] nvarchar(max) NULL,
    [info_2] nvarchar(max) NULL,
    [info_3] nvarchar(max) NULL,
    [info_4] nvarchar(max) NULL,
    [info_5] nvarchar(max) NULL,
    [info_6] nvarchar(max) NULL,
    [info_7] nvarchar(max) NULL,
    [info_8] nvarchar(max) NULL,
    [info_9] nvarchar(max) NULL,
    [info_10] nvarchar(max) NULL,
    [info_11] nvarchar(max) NULL,
    [info_12] nvarchar(max) NULL,
    [info_13] nvarchar(max) NULL,
    [info_14] nvarchar(max) NULL,
    [info_15] nvarchar(max) NULL,
    [info_16] nvarchar(max) NULL,
    [info_17] nvarchar(max) NULL,
    [info_18] nvarchar(max) NULL,
    [info_19] nvarchar(max) NULL,
    [info_20] nvarchar(max) NULL,
    [info_21] nvarchar(max) NULL,
    [info_22] nvarchar(max) NULL,
    [info_23] nvarchar(max) NULL,
    [info_24] nvarchar(max) NULL,
    [info_25] nvarchar(max) NULL,
    [info_26] nvarchar(max) NULL,
    [info_27] nvarchar(max) NULL,
    [info_28] nvarchar(max) NULL,
    [info_29] nvarchar(max) NULL,
    [info_30] nvarchar(max) NULL,
    [sale_id] int NULL,
    [set_price_id] int NULL,
    [booking_group_id] uniqueidentifier NULL,
    [print_ticket] nvarchar(250) NULL,
    [group] int NULL,
    [visits_returned] int NULL,
    [plan_set_id] int NULL,
    [languages_at_booking] nvarchar(250) NULL,
    [level_at_booking] nvarchar(250) NULL,
    [owner_id] int NULL,
    [owner] nvarchar(250) NULL,
    [guest_key] nvarchar(250) NULL,
    [planner_reminded_on] datetime NULL,
    [cancelled_by] tinyint NULL
);
GO

CREATE TABLE [Member].[STMEMBERSETAnalytics] (
    [member_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [count] int NULL
);
GO

CREATE TABLE [Member].[STMEMBERSETGUEST] (
    [set_sequence_no] int NOT NULL,
    [line_no] int NOT NULL,
    [member_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    PRIMARY KEY ([set_sequence_no], [line_no])
);
GO

CREATE TABLE [Member].[STMEMBERSETTINGS] (
    [member_id] int NOT NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [setting] nvarchar(250) NULL,
    [setting_type] int NOT NULL,
    [visible] bit NULL,
    [read_only] bit NULL,
    PRIMARY KEY ([member_id], [setting_type])
);
GO

CREATE TABLE [Member].[STMEMBERSETWAIT] (
    [popup_id] int NULL,
    [booked_on] datetime NULL DEFAULT (getdate()),
    [name] nvarchar(250) NULL,
    [popup_answer] nvarchar(250) NULL,
    [member_id] int NULL,
    [cal_id] int NULL,
    [log_type] int NULL,
    [quantity] int NULL,
    [set_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [group] int NULL,
    [sale_id] int NULL,
    [start_date] datetime NULL,
    [cal_group_id] int NULL,
    [created_by] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STMEMBERSTOPREQUEST] (
    [status] int NULL,
    [member_id] int NULL,
    [submission_id] int NULL,
    [signed_on] datetime NULL,
    [signed_ip] nvarchar(250) NULL,
    [request_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [attachment_id] int NULL,
    [sent_to] nvarchar(255) NULL,
    [sent_on] datetime NULL,
    [override_reason] nvarchar(500) NULL,
    [processed_on] datetime NULL,
    [processed_by] nvarchar(250) NULL,
    [pay_sequence_id] int NULL,
    [owner_id] int NULL,
    [sub_id] int NULL,
    [form_id] int NULL,
    [request_key] char(32) NULL,
    [stop_date] date NULL,
    [channel] nvarchar(20) NULL,
    [created_on] datetime NULL,
    [created_by] nvarchar(100) NULL
);
GO

CREATE TABLE [Member].[STMEMBERSUSPEND] (
    [member_id] int NULL,
    [suspend_sequence] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_by] nvarchar(250) NULL,
    [pay_sequence] int NULL,
    [process_type] int NULL,
    [processed] datetime NULL,
    [suspend_from] datetime NULL,
    [suspend_note] nvarchar(max) NULL,
    [suspend_to] datetime NULL,
    [suspend_type] int NULL
);
GO

CREATE TABLE [Member].[STMEMBERSUSPENDHISTORY] (
    [member_id] int NULL,
    [emp_name] nvarchar(250) NULL,
    [history_sequence] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [new_value] nvarchar(250) NULL,
    [old_value] nvarchar(250) NULL,
    [owner_id] int NULL,
    [suspend_sequence] int NULL,
    [value_type] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STMEMBERSUSPENDPAY] (
    [suspend_sequence] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [pay_sequence] int NULL,
    [new_amount] decimal(18, 4) NULL,
    [new_enddate] datetime NULL,
    [new_options_amount] decimal(18, 4) NULL,
    [new_prorata_amount] decimal(18, 4) NULL,
    [original_amount] decimal(18, 4) NULL,
    [original_enddate] datetime NULL,
    [original_options_amount] decimal(18, 4) NULL,
    [original_prorata_amount] decimal(18, 4) NULL
);
GO

CREATE TABLE [Member].[STMEMBERTAG] (
    [owner_id] int NOT NULL,
    [member_id] int NOT NULL,
    [tag] nvarchar(100) NOT NULL,
    [expires_on] datetime NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] int NULL,
    PRIMARY KEY ([owner_id], [member_id], [tag])
);
GO

CREATE TABLE [Member].[STMEMBERTEST] (
    [member_id] int NULL,
    [bmi] decimal(18, 4) NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [device_string] nvarchar(250) NULL,
    [emp_id] int NULL,
    [exercise_id] int NULL,
    [fat] decimal(18, 4) NULL,
    [fluid] decimal(18, 4) NULL,
    [info_1] nvarchar(max) NULL,
    [info_2] nvarchar(max) NULL,
    [info_3] nvarchar(max) NULL,
    [info_4] nvarchar(max) NULL,
    [info_5] nvarchar(max) NULL,
    [length] decimal(18, 4) NULL,
    [metabolic_age] int NULL,
    [muscle] decimal(18, 4) NULL,
    [note] nvarchar(max) NULL,
    [num_1] decimal(18, 4) NULL,
    [num_10] decimal(18, 4) NULL,
    [num_11] decimal(18, 4) NULL,
    [num_12] decimal(18, 4) NULL,
    [num_13] decimal(18, 4) NULL,
    [num_14] decimal(18, 4) NULL,
    [num_15] decimal(18, 4) NULL,
    [num_16] decimal(18, 4) NULL,
    [num_17] decimal(18, 4) NULL,
    [num_18] decimal(18, 4) NULL,
    [num_19] decimal(18, 4) NULL,
    [num_2] decimal(18, 4) NULL,
    [num_20] decimal(18, 4) NULL,
    [num_3] decimal(18, 4) NULL,
    [num_4] decimal(18, 4) NULL,
    [num_5] decimal(18, 4) NULL,
    [num_6] decimal(18, 4) NULL,
    [num_7] decimal(18, 4) NULL,
    [num_8] decimal(18, 4) NULL,
    [num_9] decimal(18, 4) NULL,
    [speed] int NULL,
    [test_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [test_type] int NULL,
    [visceral_fat] decimal(18, 4) NULL,
    [vo2max] decimal(18, 4) NULL,
    [weight] decimal(18, 4) NULL,
    [cal] int NULL,
    [hfmax] int NULL
);
GO

CREATE TABLE [Member].[STOPTION] (
    [option_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [access_id] int NULL,
    [note] nvarchar(max) NULL,
    [option_name] nvarchar(250) NULL,
    [picture_hash] nvarchar(250) NULL,
    [picture] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STRESERVATIONLOG] (
    [seq_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NULL,
    [owner_id] int NULL,
    [cal_id] int NULL,
    [cal_group_id] int NULL,
    [set_id] nvarchar(50) NULL,
    [start_date] datetime NULL,
    [attempt_on] datetime NULL,
    [return_code] int NULL,
    [return_code_name] nvarchar(64) NULL,
    [log_type] int NULL,
    [quantity] int NULL,
    [message] nvarchar(500) NULL,
    [created_by] nvarchar(100) NULL,
    [check_only] bit NOT NULL DEFAULT ((0))
);
GO

CREATE TABLE [Member].[STRETENTIONCLUB] (
    [owner_id] int NOT NULL PRIMARY KEY,
    [calculated_on] datetime NULL
);
GO

CREATE TABLE [Member].[STSTATUS] (
    [status_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [status_name] nvarchar(250) NULL,
    [owner_id] int NULL,
    [active] bit NOT NULL DEFAULT ((1))
);
GO

CREATE TABLE [Member].[STSUB] (
    [sub_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(max) NULL,
    [quantity] int NOT NULL DEFAULT ((0)),
    [duration_unit] nvarchar(250) NOT NULL DEFAULT (''),
    [active] bit NOT NULL DEFAULT ((1)),
    [default_cost] decimal(18, 4) NULL,
    [pro_rata] bit NOT NULL DEFAULT ((0)),
    [max_visits] int NULL,
    [sub_type] int NOT NULL DEFAULT ((0)),
    [vat] decimal(18, 4) NULL,
    [sub_limited_quantity] int NULL,
    [sub_limited_duration_unit] nvarchar(250) NULL,
    [default_cost_alt1] int NULL,
    [default_cost_alt2] int NULL,
    [default_cost_alt3] int NULL,
    [mandatory_sub_id1] int NULL,
    [mandatory_sub_id2] int NULL,
    [mandatory_sub_id3] int NULL,
    [note] nvarchar(max) NULL,
    [pay_id] int NULL,
    [open_gate_1] bit NOT NULL DEFAULT ((0)),
    [revenue_id] int NOT NULL DEFAULT ((0)),
    [pay_period_months] int NULL,
    [turncard_type] int NOT NULL DEFAULT ((0)),
    [bonus_months] int NOT NULL DEFAULT ((0)),
    [bonus_months_after] int NULL,
    [revenue] bit NOT NULL DEFAULT ((0)),
    [suspend_type] int NOT NULL DEFAULT ((0)),
    [suspend_min] int NOT NULL DEFAULT ((0)),
    [suspend_max] int NULL,
    [fixed_startdate] datetime NULL,
    [fixed_enddate] datetime NULL,
    [checkin_negative_2nd_time] int NOT NULL DEFAULT ((0)),
    [show_note] bit NOT NULL DEFAULT ((0)),
    [web_visible] bit NOT NULL DEFAULT ((1)),
    [group_id] int NOT NULL DEFAULT ((0)),
    [web_title] nvarchar(250) NULL,
    [web_note] nvarchar(max) NULL,
    [visit_valid_minutes] int NULL,
    [parent_mandatory] bit NOT NULL DEFAULT ((0)),
    [web_cost] decimal(18, 4) NULL,
    [web_cost_vat2] decimal(18, 4) NULL,
    [default_cost_vat2] decimal(18, 4) NULL,
    [vat2] decimal(18, 4) NULL,
    [pro_rata_months] int NOT NULL DEFAULT ((0)),
    [is_member_active] bit NOT NULL DEFAULT ((0)),
    [contract_quantity] int NULL,
    [contract_duration_unit] int NULL,
    [contract_html] nvarchar(max) NULL,
    [single_use] bit NOT NULL DEFAULT ((0)),
    [max_active] int NULL,
    [webshop_background] nvarchar(250) NULL,
    [web_visible_type] int NULL,
    [interface_settings] nvarchar(max) NULL,
    [invoice_description] nvarchar(max) NULL,
    [member_suspend] bit NOT NULL DEFAULT ((0)),
    [suspend_max_quantity] int NULL,
    [suspend_max_limited_quantity] int NULL,
    [suspend_max_duration_unit] int NULL,
    [member_stop] bit NOT NULL DEFAULT ((0)),
    [suspend_max_days] int NULL,
    [use_company_sepa] int NULL,
    [egym_config_json] nvarchar(max) NULL,
    [webshop_seq_no] int NULL,
    [min_age] int NULL,
    [max_age] int NULL,
    [owner_id] nvarchar(250) NULL,
    [type] int NULL,
    [sub_kind] nvarchar(250) NULL,
    [kind] nvarchar(250) NULL,
    [id] int NULL,
    [month_date] datetime NULL,
    [visits] int NULL,
    [stop_form_id] int NULL,
    [web_access_show] bit NOT NULL DEFAULT ((0)),
    [web_access_mode] tinyint NOT NULL DEFAULT ((0))
);
GO

CREATE TABLE [Member].[STSUBACCESS] (
    [sub_id] int NOT NULL,
    [display_id] int NOT NULL,
    [owner_id] int NULL,
    PRIMARY KEY ([sub_id], [display_id])
);
GO

CREATE TABLE [Member].[STSUBACCESSDETAIL] (
    [option_id] int NULL,
    [sub_id] int NULL,
    [access_detail_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [active] bit NOT NULL DEFAULT ((1)),
    [day_of_week] int NULL,
    [display_id] int NULL,
    [end_time] time NULL,
    [owner_id] int NULL,
    [start_time] time NULL
);
GO

CREATE TABLE [Member].[STSUBACTION] (
    [action_id] int NOT NULL,
    [sub_id] int NOT NULL,
    [owner_id] int NOT NULL DEFAULT ((0)),
    PRIMARY KEY ([action_id], [sub_id], [owner_id])
);
GO

CREATE TABLE [Member].[STSUBGROUP] (
    [description] nvarchar(max) NULL,
    [group_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [owner_id] int NULL,
    [webshop_seq_no] int NULL
);
GO

CREATE TABLE [Member].[STSUBHISTORY] (
    [emp_name] nvarchar(250) NULL,
    [history_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [new_value] nvarchar(250) NULL,
    [old_value] nvarchar(250) NULL,
    [owner_id] int NULL,
    [sub_id] int NULL,
    [value_type] nvarchar(250) NULL
);
GO

CREATE TABLE [Member].[STSUBOPTION] (
    [sub_id] int NULL,
    [option_id] int NULL,
    [amount] decimal(18, 4) NULL,
    [exclusive] bit NOT NULL DEFAULT ((0)),
    [owner_id] int NULL,
    [perc] int NULL,
    [sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [vat] decimal(18, 4) NULL,
    [web_visible] bit NOT NULL DEFAULT ((1))
);
GO

CREATE TABLE [Member].[STSUBOWNER] (
    [sub_id] int NOT NULL,
    [checkin] bit NOT NULL DEFAULT ((0)),
    [owner_id] int NOT NULL,
    [sales] bit NOT NULL DEFAULT ((0)),
    PRIMARY KEY ([sub_id], [owner_id])
);
GO

CREATE TABLE [Member].[STSUBPRICESTEP] (
    [sub_id] int NOT NULL,
    [after_months] int NOT NULL,
    [amount] decimal(18, 4) NULL,
    [modified_on] datetime NULL,
    [modified_by] nvarchar(250) NULL,
    PRIMARY KEY ([sub_id], [after_months])
);
GO

CREATE TABLE [Member].[STSUBSTATUS] (
    [sub_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [status_id] int NULL,
    [reduction_perc] decimal(18, 4) NULL,
    [reduction_amount] decimal(18, 4) NULL
);
GO

CREATE TABLE [Member].[STSUBWEBACCESSHIDDEN] (
    [sub_id] int NOT NULL,
    [item_type] tinyint NOT NULL,
    [item_id] int NOT NULL,
    PRIMARY KEY ([sub_id], [item_type], [item_id])
);
GO

CREATE TABLE [Member].[STSUSPENDTYPE] (
    [description] nvarchar(max) NULL,
    [suspend_type_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [active] bit NOT NULL DEFAULT ((1))
);
GO

CREATE TABLE [Member].[STTESTTYPE] (
    [test_type_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(max) NULL,
    [vo2max] bit NOT NULL DEFAULT ((0)),
    [fat] bit NOT NULL DEFAULT ((0)),
    [weight] bit NOT NULL DEFAULT ((0)),
    [bmi] bit NOT NULL DEFAULT ((0)),
    [info_1] bit NOT NULL DEFAULT ((0)),
    [info_2] bit NOT NULL DEFAULT ((0)),
    [info_3] bit NOT NULL DEFAULT ((0)),
    [info_4] bit NOT NULL DEFAULT ((0)),
    [info_5] bit NOT NULL DEFAULT ((0)),
    [info_1_caption] nvarchar(max) NULL,
    [info_2_caption] nvarchar(max) NULL,
    [info_3_caption] nvarchar(max) NULL,
    [info_4_caption] nvarchar(max) NULL,
    [info_5_caption] nvarchar(max) NULL,
    [info_1_type] int NULL,
    [info_2_type] int NULL,
    [info_3_type] int NULL,
    [info_4_type] int NULL,
    [info_5_type] int NULL,
    [info_1_width] int NULL,
    [info_2_width] int NULL,
    [info_3_width] int NULL,
    [info_4_width] int NULL,
    [info_5_width] int NULL,
    [length] bit NOT NULL DEFAULT ((0)),
    [num_1_caption] nvarchar(250) NULL,
    [num_2_caption] nvarchar(250) NULL,
    [num_3_caption] nvarchar(250) NULL,
    [num_4_caption] nvarchar(250) NULL,
    [num_5_caption] nvarchar(250) NULL,
    [num_1_formula] nvarchar(250) NULL,
    [num_2_formula] nvarchar(250) NULL,
    [num_3_formula] nvarchar(250) NULL,
    [num_4_formula] nvarchar(250) NULL,
    [num_5_formula] nvarchar(250) NULL,
    [num_6_caption] nvarchar(250) NULL,
    [num_7_caption] nvarchar(250) NULL,
    [num_8_caption] nvarchar(250) NULL,
    [num_9_caption] nvarchar(250) NULL,
    [num_10_caption] nvarchar(250) NULL,
    [num_6_formula] nvarchar(250) NULL,
    [num_7_formula] nvarchar(250) NULL,
    [num_8_formula] nvarchar(250) NULL,
    [num_9_formula] nvarchar(250) NULL,
    [num_10_formula] nvarchar(250) NULL,
    [online_visible] bit NOT NULL DEFAULT ((0)),
    [note] nvarchar(max) NULL,
    [online_edit] bit NOT NULL DEFAULT ((0)),
    [exercise] bit NOT NULL DEFAULT ((0)),
    [num_11_caption] nvarchar(250) NULL,
    [num_12_caption] nvarchar(250) NULL,
    [num_13_caption] nvarchar(250) NULL,
    [num_14_caption] nvarchar(250) NULL,
    [num_15_caption] nvarchar(250) NULL,
    [num_16_caption] nvarchar(250) NULL,
    [num_17_caption] nvarchar(250) NULL,
    [num_18_caption] nvarchar(250) NULL,
    [num_19_caption] nvarchar(250) NULL,
    [num_20_caption] nvarchar(250) NULL,
    [visceral_fat] bit NOT NULL DEFAULT ((0)),
    [fluid] bit NOT NULL DEFAULT ((0)),
    [muscle] bit NOT NULL DEFAULT ((0)),
    [metabolic_age] bit NOT NULL DEFAULT ((0))
);
GO
