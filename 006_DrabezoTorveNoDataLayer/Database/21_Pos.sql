CREATE TABLE [Pos].[STBALANCE] (
    [balance_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [pos_point_id] int NULL,
    [owner_id] int NULL,
    [start_amount] decimal(18, 2) NULL,
    [start_date] datetime NULL,
    [start_created_by] nvarchar(250) NULL,
    [end_amount] decimal(18, 2) NULL,
    [end_date] datetime NULL,
    [end_created_by] nvarchar(250) NULL
);

CREATE TABLE [Pos].[STBILL] (
    [bill_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [amount] decimal(18, 2) NULL,
    [book_date] datetime NULL,
    [member_id] int NULL,
    [pos_point_id] int NULL,
    [invoice_id] int NULL,
    [revenue] bit NULL DEFAULT (0),
    [reason] nvarchar(250) NULL,
    [owner_id] int NULL,
    [interfaced_on] datetime NULL
);

CREATE TABLE [Pos].[STBILLITEMS] (
    [bill_item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [bill_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [amount] decimal(18, 2) NULL,
    [pay_id] int NULL,
    [book_date] datetime NULL,
    [invoice_id] int NULL,
    [note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [coupon_nbr] bigint NULL,
    [revenue] bit NULL DEFAULT (0)
);

CREATE TABLE [Pos].[STCOUPON] (
    [coupon_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [amount] decimal(18, 2) NULL,
    [remainder] decimal(18, 2) NULL,
    [note] nvarchar(max) NULL,
    [expiry_date] datetime NULL,
    [bill_id] int NULL,
    [order_id] int NULL,
    [owner_id] int NULL,
    [check_key] nvarchar(250) NULL,
    [personal_msg] nvarchar(250) NULL,
    [member_id] int NULL,
    [coupon_nbr] bigint NULL,
    [pos_item_id] int NULL
);

CREATE TABLE [Pos].[STINVOICE] (
    [invoice_id] int NOT NULL PRIMARY KEY,
    [customer] nvarchar(250) NULL,
    [street] nvarchar(250) NULL,
    [city] nvarchar(250) NULL,
    [zip] nvarchar(100) NULL,
    [vat_nbr] nvarchar(250) NULL,
    [note] nvarchar(max) NULL,
    [valid_from] datetime NULL,
    [valid_to] datetime NULL,
    [created_by] nvarchar(250) NULL,
    [ref_ours] nvarchar(250) NULL,
    [ref_yours] nvarchar(250) NULL,
    [amount] decimal(18, 2) NULL,
    [remainder] decimal(18, 2) NULL,
    [status] int NULL,
    [relation_id] int NULL,
    [member_id] int NULL,
    [customer_name] nvarchar(250) NULL,
    [vat] decimal(18, 2) NULL,
    [customer_email] nvarchar(250) NULL,
    [template] nvarchar(250) NULL,
    [country_code] nvarchar(100) NULL,
    [structured_msg] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [invoice_type] int NULL,
    [owner_id] int NULL,
    [company_id] int NULL,
    [printed] bit NULL DEFAULT (0),
    [interfaced] bit NULL DEFAULT (0),
    [interfaced_on] datetime NULL,
    [peppol_id] nvarchar(100) NULL,
    [peppol_sent_on] datetime NULL,
    [peppol_status] nvarchar(250) NULL,
    [peppol_status_code] nvarchar(250) NULL,
    [pos_sequence_id] int NULL,
    [amount1] decimal(18, 2) NULL,
    [amount2] decimal(18, 2) NULL,
    [vat2] decimal(18, 2) NULL,
    [quantity] decimal(18, 2) NULL,
    [item_name] nvarchar(250) NULL,
    [sub_pay_sequence] int NULL,
    [paid_on] datetime NULL,
    [sent_on] datetime NULL,
    [work_status_id] int NULL,
    [credit_for_invoice_id] int NULL,
    [channel] nvarchar(250) NULL,
    [pdf] varbinary(max) NULL,
    [draft_ref] int NULL,
    [level] int NULL,
    [reminder_level] int NULL,
    [reminder_status] int NULL,
    [reminder1_sent_on] datetime NULL,
    [reminder2_sent_on] datetime NULL,
    [reminder3_sent_on] datetime NULL,
    [codabox] bit NULL DEFAULT (0),
    [codabox_pending] bit NULL DEFAULT (0),
    [codabox_retry] int NULL,
    [peppol_retry] int NULL,
    [peppol_submitted_on] datetime NULL
);

CREATE TABLE [Pos].[STINVOICEHISTORY] (
    [logging_seq_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [INVOICE_id] int NULL,
    [logged_on] datetime NULL,
    [emp_name] nvarchar(250) NULL,
    [value_type] nvarchar(250) NULL,
    [old_value] nvarchar(max) NULL,
    [new_value] nvarchar(max) NULL,
    [member_id] int NULL
);

CREATE TABLE [Pos].[STINVOICELINE] (
    [invoice_id] int NOT NULL,
    [line_seq_no] int NOT NULL,
    [pos_sequence_id] int NULL,
    [description] nvarchar(250) NULL,
    [quantity] decimal(18, 2) NULL,
    [unit_price] decimal(18, 2) NULL,
    [reduction_perc] int NULL,
    [vat] decimal(18, 2) NULL,
    [line_total] decimal(18, 2) NULL,
    [SHORTCODE] nvarchar(250) NULL,
    [gl_account] nvarchar(250) NULL,
    [extra_description] nvarchar(250) NULL,
    [advance_invoice_id] int NULL,
    PRIMARY KEY ([invoice_id], [line_seq_no])
);

CREATE TABLE [Pos].[STINVOICEPAYMENT] (
    [payment_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [invoice_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [amount] decimal(18, 2) NULL,
    [note] nvarchar(max) NULL,
    [pay_id] int NULL,
    [transfer_payment_id] int NULL
);

CREATE TABLE [Pos].[STINVOICERELATION] (
    [relation_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [invoice_name] nvarchar(250) NULL,
    [invoice_nbr_format] nvarchar(250) NULL,
    [active] bit NULL DEFAULT (0),
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [invoice_type] bit NULL DEFAULT (0),
    [creditnote_type] bit NULL DEFAULT (0),
    [proforma_type] bit NULL DEFAULT (0),
    [quote_type] bit NULL DEFAULT (0),
    [others_type] bit NULL DEFAULT (0),
    [self_billing_type] bit NULL DEFAULT (0),
    [default_template] nvarchar(250) NULL,
    [templates] nvarchar(250) NULL,
    [invoice_header_text] nvarchar(max) NULL,
    [invoice_footer_text] nvarchar(max) NULL,
    [logo] varbinary(max) NULL,
    [mand_member_id] bit NULL DEFAULT (0),
    [mand_status] bit NULL DEFAULT (0),
    [reminder_config] nvarchar(max) NULL,
    [start_invoice_id] int NULL
);

CREATE TABLE [Pos].[STINVOICERELATIONOWNER] (
    [relation_id] int NOT NULL,
    [owner_id] int NOT NULL,
    PRIMARY KEY ([relation_id], [owner_id])
);

CREATE TABLE [Pos].[STINVOICESTATUS] (
    [status_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [status_name] nvarchar(250) NULL,
    [color] int NULL,
    [active] bit NULL DEFAULT (0),
    [initial] bit NULL DEFAULT (0),
    [next_status_id] int NULL,
    [readonly_days] int NULL,
    [auto_send] bit NULL DEFAULT (0),
    [auto_codabox] bit NULL DEFAULT (0),
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STMONEY] (
    [money_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [amount] decimal(18, 2) NULL,
    [pos_point_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [money_note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [pos_sequence_id] int NULL
);

CREATE TABLE [Pos].[STORDER] (
    [order_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NULL,
    [total_amount] decimal(18, 2) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [order_status] nvarchar(250) NULL,
    [payment_id] nvarchar(100) NULL,
    [payment_method] nvarchar(250) NULL,
    [paid_on] datetime NULL,
    [memo] nvarchar(250) NULL,
    [source] nvarchar(250) NULL,
    [table_id] int NULL,
    [printed] bit NULL DEFAULT (0),
    [owner_id] int NULL,
    [Guid] uniqueidentifier NULL
);

CREATE TABLE [Pos].[STORDERITEM] (
    [order_item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [order_id] int NULL,
    [item_type] nvarchar(250) NULL,
    [item_description] nvarchar(250) NULL,
    [item_id] int NULL,
    [quantity] int NULL,
    [amount] decimal(18, 2) NULL,
    [pro_rata] decimal(18, 2) NULL,
    [start_date] datetime NULL,
    [extra_data] nvarchar(250) NULL,
    [child_member_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate())
);

CREATE TABLE [Pos].[STPOSGROUP] (
    [group_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [group_name] nvarchar(250) NULL,
    [picture] varbinary(max) NULL,
    [color] int NULL,
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STPOSITEM] (
    [item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [cost] decimal(18, 2) NULL,
    [pos_name] nvarchar(250) NULL,
    [barcode] nvarchar(250) NULL,
    [stock] int NULL,
    [min_stock] int NULL,
    [last_modified_on] datetime NULL DEFAULT (GETDATE()),
    [revenue_id] int NULL DEFAULT (0),
    [timer] bit NULL DEFAULT (0),
    [started] datetime NULL,
    [stopped] datetime NULL,
    [started_member_id] int NULL,
    [started_gate_nbr] int NULL,
    [revenue] bit NULL DEFAULT (1),
    [stock_item_id] int NULL DEFAULT (0),
    [active] bit NULL DEFAULT (1),
    [printer] nvarchar(250) NULL,
    [popup] bit NULL DEFAULT (0),
    [popup_default] nvarchar(250) NULL,
    [group_id] int NULL,
    [show_price] bit NULL DEFAULT (0),
    [picture_sizemode] int NULL DEFAULT (0),
    [ask_price] bit NULL DEFAULT (0),
    [SHORTCODE] nvarchar(250) NULL,
    [purchase_cost] decimal(18, 2) NULL,
    [stock_mode] int NULL,
    [web_visible] bit NULL DEFAULT (0),
    [web_title] nvarchar(250) NULL,
    [web_note] nvarchar(max) NULL,
    [cost1] decimal(18, 2) NULL,
    [vat1] decimal(18, 2) NULL,
    [cost2] decimal(18, 2) NULL,
    [vat2] decimal(18, 2) NULL,
    [picture_hash] nvarchar(250) NULL,
    [owner_id] int NULL DEFAULT (0),
    [webshop_status] int NULL,
    [qr_code_checkin] int NULL,
    [pos_description] nvarchar(250) NULL,
    [web_visible_type] int NULL,
    [qr_code_checkin_access] nvarchar(250) NULL,
    [is_coupon] bit NULL DEFAULT (0),
    [cost3] decimal(18, 2) NULL,
    [vat3] decimal(18, 2) NULL,
    [color] int NULL,
    [position] int NULL,
    [shortcut] nvarchar(250) NULL,
    [voucher] bit NULL DEFAULT (0),
    [monday] bit NULL DEFAULT (1),
    [tuesday] bit NULL DEFAULT (1),
    [wednesday] bit NULL DEFAULT (1),
    [thursday] bit NULL DEFAULT (1),
    [friday] bit NULL DEFAULT (1),
    [saturday] bit NULL DEFAULT (1),
    [sunday] bit NULL DEFAULT (1),
    [monday_max] int NULL,
    [tuesday_max] int NULL,
    [wednesday_max] int NULL,
    [thursday_max] int NULL,
    [friday_max] int NULL,
    [saturday_max] int NULL,
    [sunday_max] int NULL,
    [holiday] bit NULL DEFAULT (0),
    [holiday_max] int NULL,
    [holiday2] bit NULL DEFAULT (0),
    [holiday2_max] int NULL,
    [holiday3] bit NULL DEFAULT (0),
    [holiday3_max] int NULL,
    [holiday4] bit NULL DEFAULT (0),
    [holiday4_max] int NULL,
    [holiday5] bit NULL DEFAULT (0),
    [holiday5_max] int NULL,
    [holiday6] bit NULL DEFAULT (0),
    [holiday6_max] int NULL,
    [holiday7] bit NULL DEFAULT (0),
    [holiday7_max] int NULL,
    [holiday8] bit NULL DEFAULT (0),
    [holiday8_max] int NULL,
    [holiday9] bit NULL DEFAULT (0),
    [holiday9_max] int NULL,
    [holiday10] bit NULL DEFAULT (0),
    [holiday10_max] int NULL,
    [invoice_extra] nvarchar(max) NULL,
    [is_advance] bit NULL DEFAULT (0),
    [item_type] int NULL,
    [membership_sub_id] int NULL,
    [picture] varbinary(max) NULL
);

CREATE TABLE [Pos].[STPOSITEMINFO] (
    [item_id] int NOT NULL,
    [sequence_no] int NOT NULL,
    [info_text] nvarchar(max) NULL,
    [extra_amount] decimal(18, 2) NULL,
    PRIMARY KEY ([item_id], [sequence_no])
);

CREATE TABLE [Pos].[STPOSITEMSUBITEM] (
    [item_id] int NOT NULL,
    [sequence_no] int NOT NULL,
    [sub_item_id] int NULL,
    [cost] decimal(18, 2) NULL,
    PRIMARY KEY ([item_id], [sequence_no])
);

CREATE TABLE [Pos].[STPOSLAYOUT] (
    [layout_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STPOSLAYOUTGROUP] (
    [layout_id] int NOT NULL,
    [group_id] int NOT NULL,
    [tab_seq] int NULL,
    [rowcount] int NULL,
    [columncount] int NULL,
    PRIMARY KEY ([layout_id], [group_id])
);

CREATE TABLE [Pos].[STPOSLAYOUTGROUPITEM] (
    [layout_id] int NOT NULL,
    [group_id] int NOT NULL,
    [item_id] int NOT NULL,
    [row] int NULL,
    [column] int NULL,
    [rowspan] int NULL,
    [columnspan] int NULL,
    [backgroundcolor] int NULL,
    [forecolor] int NULL,
    [show_name] bit NULL DEFAULT (0),
    PRIMARY KEY ([layout_id], [group_id], [item_id])
);

CREATE TABLE [Pos].[STPOSPOINT] (
    [post_point_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [pos_point_name] nvarchar(250) NULL,
    [layout_id] int NULL,
    [default_emp_id] int NULL,
    [ticket_printer] nvarchar(250) NULL,
    [print_ticket] bit NULL DEFAULT (0),
    [show_tables] bit NULL DEFAULT (0),
    [show_orders] bit NULL DEFAULT (0),
    [show_stock] bit NULL DEFAULT (0),
    [show_subscriptions] bit NULL DEFAULT (0),
    [show_border] bit NULL DEFAULT (0),
    [maximize] bit NULL DEFAULT (0),
    [hide_taskbar] bit NULL DEFAULT (0),
    [balance_type] int NULL,
    [reception_type] int NULL,
    [auto_close_task] int NULL,
    [auto_close_app] nvarchar(250) NULL,
    [auto_close_app_2] nvarchar(250) NULL,
    [auto_start_app] nvarchar(250) NULL,
    [auto_start_app_2] nvarchar(250) NULL,
    [auto_start_mac] nvarchar(250) NULL,
    [ip_address] nvarchar(250) NULL,
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STPOSROOM] (
    [room_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [room_name] nvarchar(250) NULL,
    [width] int NULL,
    [length] int NULL,
    [background] varbinary(max) NULL,
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STPOSTABLE] (
    [table_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [table_name] nvarchar(250) NULL,
    [width] int NULL,
    [length] int NULL,
    [pos_x] int NULL,
    [pos_y] int NULL,
    [room_id] int NULL,
    [active] bit NULL DEFAULT (0),
    [color] int NULL,
    [picture] varbinary(max) NULL,
    [layout_type] int NULL,
    [Guid] uniqueidentifier NULL,
    [rotation] int NULL,
    [seats] int NULL
);

CREATE TABLE [Pos].[STPOSTABLEITEM] (
    [sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [table_id] int NULL,
    [item_id] int NULL,
    [amount] decimal(18, 2) NULL,
    [item_name] nvarchar(250) NULL,
    [quantity] int NULL,
    [member_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [vat] decimal(18, 2) NULL,
    [revenue_id] int NULL,
    [set_id] nvarchar(100) NULL,
    [cal_id] int NULL,
    [popup] nvarchar(250) NULL,
    [printer] nvarchar(250) NULL,
    [printed] bit NULL DEFAULT (0),
    [print_wait] bit NULL DEFAULT (0),
    [ticket_no] int NULL,
    [extra_info] nvarchar(250) NULL,
    [reduction_perc] decimal(18, 2) NULL,
    [cost1] decimal(18, 2) NULL,
    [cost2] decimal(18, 2) NULL,
    [vat2] decimal(18, 2) NULL,
    [cost3] decimal(18, 2) NULL,
    [vat3] decimal(18, 2) NULL,
    [coupon_id] bigint NULL,
    [coupon_invoice_id] int NULL,
    [pay_sequence_no] int NULL,
    [pos_source] nvarchar(250) NULL,
    [owner_id] int NULL,
    [emp_id] int NULL,
    [full_name] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (GETDATE()),
    [bill_id] int NULL,
    [sub_id] int NULL,
    [sub_type] int NULL,
    [valid_date] datetime NULL,
    [action_id] int NULL
);

CREATE TABLE [Pos].[STREVENUE] (
    [revenue_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(250) NULL,
    [revenue_type] int NULL,
    [active] bit NULL DEFAULT (0),
    [sequence_no] int NULL,
    [gl_account] nvarchar(250) NULL,
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STSALESORDER] (
    [salesorder_id] int NOT NULL PRIMARY KEY,
    [order_status_id] int NULL,
    [member_id] int NULL,
    [total_amount] decimal(18, 2) NULL,
    [owner_id] int NULL,
    [Guid] uniqueidentifier NULL,
    [order_date] datetime NULL,
    [invoiced_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [updated_on] datetime NULL,
    [created_by] nvarchar(250) NULL,
    [last_status_change] datetime NULL,
    [invoiced_on] datetime NULL,
    [version] int NULL,
    [memo] nvarchar(250) NULL,
    [email] nvarchar(250) NULL,
    [reference] nvarchar(250) NULL,
    [order_origin_id] int NULL,
    [status_changed_on] datetime NULL
);

CREATE TABLE [Pos].[STSALESORDERHISTORY] (
    [history_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [salesorder_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [value_type] nvarchar(250) NULL,
    [old_value] nvarchar(max) NULL,
    [new_value] nvarchar(max) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [member_id] int NULL
);

CREATE TABLE [Pos].[STSALESORDERITEM] (
    [salesorder_id] int NOT NULL,
    [line_seq_no] int NOT NULL,
    [pos_item_id] int NULL,
    [item_description] nvarchar(250) NULL,
    [unit_price] decimal(18, 2) NULL,
    [reduction_perc] int NULL,
    [line_total] decimal(18, 2) NULL,
    [shortcode] nvarchar(250) NULL,
    [quantity] decimal(18, 2) NULL,
    PRIMARY KEY ([salesorder_id], [line_seq_no])
);

CREATE TABLE [Pos].[STSALESORDERORIGIN] (
    [origin_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [origin_name] nvarchar(250) NULL,
    [color] int NULL,
    [active] bit NULL DEFAULT (0),
    [is_default] bit NULL DEFAULT (0),
    [is_online] bit NULL DEFAULT (0),
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STSALESORDERSTATUS] (
    [status_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [status_name] nvarchar(250) NULL,
    [color] int NULL,
    [active] bit NULL DEFAULT (0),
    [initial] bit NULL DEFAULT (0),
    [is_readonly] bit NULL DEFAULT (0),
    [create_invoice] bit NULL DEFAULT (0),
    [send_email] bit NULL DEFAULT (0),
    [document_title] nvarchar(250) NULL,
    [next_status_id] int NULL,
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STSALESORDERSTATUSFLOW] (
    [status_id] int NOT NULL,
    [next_status_id] int NOT NULL,
    PRIMARY KEY ([status_id], [next_status_id])
);

CREATE TABLE [Pos].[STSTOCKHISTORY] (
    [history_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [emp_name] nvarchar(250) NULL,
    [pos_item_name] nvarchar(250) NULL,
    [old_value] int NULL,
    [new_value] int NULL,
    [logged_on] datetime NULL DEFAULT (getdate())
);

CREATE TABLE [Pos].[STSTOCKITEM] (
    [stock_seq_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [item_id] int NULL,
    [stock_key] nvarchar(250) NULL,
    [owner_id] int NULL,
    [room_id] int NULL,
    [emp_id] int NULL,
    [member_id] int NULL,
    [last_modified_on] datetime NULL,
    [last_modified_by] nvarchar(250) NULL
);

CREATE TABLE [Pos].[STTRANSACTION] (
    [transaction_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NULL,
    [amount] decimal(18, 2) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [send_from] nvarchar(250) NULL,
    [owner_id] int NULL,
    [processed_on] datetime NULL,
    [processed_by] nvarchar(250) NULL,
    [brand_name] nvarchar(250) NULL,
    [card_id] nvarchar(100) NULL,
    [result_msg] nvarchar(250) NULL,
    [transaction_status] int NULL DEFAULT (0),
    [model] nvarchar(250) NULL,
    [serial_no] nvarchar(250) NULL
);

CREATE TABLE [Pos].[STVOUCHER] (
    [voucher_id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [voucher_nbr] bigint NULL,
    [item_id] int NULL,
    [item_type] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [single_use] bit NULL DEFAULT (0),
    [used_on] datetime NULL,
    [note] nvarchar(max) NULL,
    [valid_from] datetime NULL,
    [valid_to] datetime NULL,
    [owner_id] int NULL,
    [monday] bit NULL DEFAULT (0),
    [tuesday] bit NULL DEFAULT (0),
    [wednesday] bit NULL DEFAULT (0),
    [thursday] bit NULL DEFAULT (0),
    [friday] bit NULL DEFAULT (0),
    [saturday] bit NULL DEFAULT (0),
    [sunday] bit NULL DEFAULT (0)
);

CREATE TABLE [Pos].[STFISCALEVENT] (
    [event_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [is_training] bit NULL DEFAULT (0),
    [prepared_at] nvarchar(50) NULL,
    [owner_id] int NULL
);

CREATE TABLE [Pos].[STINVOICESOURCE] (
    [invoice_id] int NOT NULL,
    [source_id] int NOT NULL,
    [source_type] int NOT NULL,
    PRIMARY KEY ([invoice_id], [source_type], [source_id])
);

CREATE TABLE [Pos].[STINVOICEWORKSTATUS] (
    [work_status_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [color] int NULL,
    [is_default] bit NULL DEFAULT (0),
    [name] nvarchar(250) NULL,
    [owner_id] int NULL,
    [phase] int NULL,
    [sort] int NULL
);

CREATE TABLE [Pos].[STPOSITEMCOUPON] (
    [pos_item_id] int NOT NULL PRIMARY KEY,
    [valid_till] date NULL
);

CREATE TABLE [Pos].[STPOSITEMSTATUS] (
    [item_id] int NOT NULL,
    [reduction_amount] decimal(18, 2) NULL,
    [reduction_perc] decimal(18, 2) NULL,
    [status_id] int NOT NULL,
    PRIMARY KEY ([item_id], [status_id])
);

CREATE TABLE [Pos].[STPRICESUBSIDY] (
    [subsidy_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [active] bit NULL DEFAULT (1),
    [amount] decimal(18, 4) NULL,
    [changed_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [item_id] int NULL,
    [item_kind] tinyint NULL,
    [valid_from] date NULL
);

CREATE TABLE [Pos].[STPRICESUBSIDYLINE] (
    [line_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [amount] decimal(18, 4) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [pos_sequence_id] int NULL,
    [quantity] int NULL,
    [source_pos_sequence_id] int NULL,
    [subsidy_id] int NULL,
    [unit_amount] decimal(18, 4) NULL,
    [vat] decimal(5, 2) NULL
);

CREATE TABLE [Pos].[STSTOCK] (
    [item_id] int NOT NULL,
    [last_update] datetime NULL,
    [min_stock] int NULL,
    [owner_id] int NOT NULL,
    [stock_value] int NULL,
    PRIMARY KEY ([item_id], [owner_id])
);
