-- Tables of the schema Sales: the columns the typed DataSets and the inline SQL of 004 and 006 use.

CREATE TABLE [Sales].[STCALENDAR] (
    [sale_cal_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [description] nvarchar(max) NULL,
    [calendar_view] int NOT NULL DEFAULT ((0)),
    [owner_id] int NOT NULL,
    [cal_group_id] int NULL,
    [start_hour] int NOT NULL DEFAULT ((9)),
    [start_minute] int NOT NULL DEFAULT ((0)),
    [stop_hour] int NOT NULL DEFAULT ((22)),
    [stop_minute] int NOT NULL DEFAULT ((0)),
    [timespan] int NULL
);
GO

CREATE TABLE [Sales].[STCALENDAREMPLOYEE] (
    [emp_id] int NOT NULL,
    [visible] bit NOT NULL DEFAULT ((1)),
    [sale_cal_id] int NOT NULL,
    PRIMARY KEY ([sale_cal_id], [emp_id])
);
GO

CREATE TABLE [Sales].[STCALENDARITEM] (
    [cal_item_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [color] int NULL,
    [created_by] nvarchar(250) NULL,
    [description] nvarchar(max) NULL,
    [emp_id] int NULL,
    [last_modified_by] nvarchar(250) NULL,
    [last_modified_on] datetime NULL,
    [member_id] int NULL,
    [name] nvarchar(250) NULL,
    [note] nvarchar(max) NULL,
    [present] bit NOT NULL DEFAULT ((0)),
    [sale_cal_id] int NULL,
    [sale_id] int NULL,
    [start_date] datetime NULL,
    [stop_date] datetime NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [item_type] int NULL,
    [reminder_sent] datetime NULL
);
GO

CREATE TABLE [Sales].[STOUTLOOKEVENT] (
    [item_type] int NOT NULL,
    [item_id] int NOT NULL,
    [mailbox] nvarchar(200) NULL,
    [event_id] nvarchar(600) NULL,
    [join_url] nvarchar(1000) NULL,
    [invite_lead] bit NULL,
    [created_on] datetime NULL,
    PRIMARY KEY ([item_type], [item_id])
);
GO

CREATE TABLE [Sales].[STSALE] (
    [sale_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [firstname] nvarchar(250) NULL,
    [lastname] nvarchar(250) NULL,
    [street] nvarchar(250) NULL,
    [city] nvarchar(250) NULL,
    [zip] nvarchar(250) NULL,
    [birthday] datetime NULL,
    [telephone_nbr] nvarchar(250) NULL,
    [mobile_nbr] nvarchar(250) NULL,
    [email_address] nvarchar(max) NULL,
    [male] int NULL,
    [owner_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [remarks] nvarchar(max) NULL,
    [ref_sale_id] int NULL,
    [ref_relation] nvarchar(250) NULL,
    [sale_status] int NULL,
    [sale_source] int NULL,
    [sale_result] int NULL,
    [prospect_source] nvarchar(250) NULL,
    [prospect_sub_source] nvarchar(250) NULL,
    [member_id] int NULL,
    [campaign] nvarchar(250) NULL,
    [reason] nvarchar(250) NULL,
    [sub_reason] nvarchar(250) NULL,
    [lang_id] nvarchar(250) NULL,
    [picture] varbinary(max) NULL,
    [picture_hash] nvarchar(250) NULL,
    [national_id] nvarchar(250) NULL,
    [last_modified] datetime NULL DEFAULT (getdate()),
    [emp_id] int NULL,
    [leadgains_id] nvarchar(250) NULL,
    [country_code] nvarchar(250) NULL,
    [club_id] int NULL,
    [updated] nvarchar(250) NULL,
    [club] nvarchar(250) NULL,
    [sale] nvarchar(250) NULL,
    [member] nvarchar(250) NULL,
    [since] nvarchar(250) NULL,
    [conversation_id] int NULL,
    [messages] nvarchar(max) NULL,
    [cost] decimal(18, 4) NULL,
    [created] nvarchar(250) NULL,
    [referred_member_id] int NULL,
    [status] nvarchar(250) NULL,
    [registered_on] datetime NULL,
    [person_id] int NULL
);
GO

CREATE TABLE [Sales].[STSALEANALYTICS] (
    [count] int NULL,
    [item_description] nvarchar(max) NULL
);
GO

-- Each lead with the step it last finished and the date of its next open planned step.
CREATE VIEW [Sales].[STSALEDASHBOARD] AS
SELECT s.[birthday], s.[city], s.[created_by], s.[created_on], s.[email_address], s.[emp_id], s.[firstname], s.[lang_id],
       (SELECT TOP 1 ss.[step_id] FROM [Sales].[STSALESTEP] ss
        WHERE ss.[sale_id] = s.[sale_id] AND ss.[finished_date] IS NOT NULL ORDER BY ss.[finished_date] DESC) AS [last_step_id],
       s.[lastname], CAST(CASE WHEN s.[male] = 1 THEN 1 ELSE 0 END AS bit) AS [male], s.[male] AS [male1], s.[member_id],
       s.[mobile_nbr], s.[owner_id],
       (SELECT MIN(ss.[planned_date]) FROM [Sales].[STSALESTEP] ss
        WHERE ss.[sale_id] = s.[sale_id] AND ss.[finished_date] IS NULL AND ss.[cancelled] = 0) AS [planned_date],
       s.[prospect_source], s.[prospect_sub_source], s.[reason], s.[ref_sale_id], s.[remarks], s.[sale_id], s.[sale_result],
       s.[sale_source], s.[sale_status], s.[street], s.[sub_reason], s.[telephone_nbr], s.[zip]
FROM [Sales].[STSALE] s;
GO

CREATE TABLE [Sales].[STSALEHISTORY] (
    [emp_name] nvarchar(250) NULL,
    [history_sequence_no] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [logged_on] datetime NULL DEFAULT (getdate()),
    [new_value] nvarchar(250) NULL,
    [old_value] nvarchar(250) NULL,
    [owner_id] int NULL,
    [sale_id] int NULL,
    [value_type] nvarchar(250) NULL
);
GO

CREATE TABLE [Sales].[STSALESTEP] (
    [finished_date] datetime NULL,
    [planned_date] datetime NULL,
    [planned_date_end] datetime NULL,
    [planned_for_emp_id] int NULL,
    [sale_id] int NULL,
    [salestep_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [step_id] int NULL,
    [cancelled] bit NOT NULL DEFAULT ((0)),
    [color] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [finished_by_emp_id] int NULL,
    [note] nvarchar(max) NULL,
    [result_id] int NULL,
    [close_overdue_planned_steps] nvarchar(250) NULL,
    [last_id] int NULL,
    [callback_date] datetime NULL,
    [attempts] nvarchar(250) NULL,
    [preferred_from] datetime NULL
);
GO

CREATE TABLE [Sales].[STSALESTEPINFO] (
    [config_type] int NULL,
    [sale_id] int NULL,
    [value] nvarchar(250) NULL
);
GO

-- The steps of every lead, with step, result and employee names; owner_id and result_type for the filters.
CREATE VIEW [Sales].[STSALESTEPREPORT] AS
SELECT ss.[sale_id], ss.[created_on], ss.[cancelled], st.[description] AS [step], sr.[description] AS [result],
       sr.[result_type], s.[owner_id], ss.[planned_date], ss.[finished_date],
       LTRIM(ISNULL(pe.[firstname], '') + ' ' + ISNULL(pe.[name], '')) AS [planned_for_emp],
       LTRIM(ISNULL(fe.[firstname], '') + ' ' + ISNULL(fe.[name], '')) AS [finished_by_emp]
FROM [Sales].[STSALESTEP] ss
JOIN [Sales].[STSALE] s ON s.[sale_id] = ss.[sale_id]
LEFT JOIN [Sales].[STSTEP] st ON st.[step_id] = ss.[step_id]
LEFT JOIN [Sales].[STSTEPRESULT] sr ON sr.[result_id] = ss.[result_id]
LEFT JOIN [Employee].[STEMP] pe ON pe.[emp_id] = ss.[planned_for_emp_id]
LEFT JOIN [Employee].[STEMP] fe ON fe.[emp_id] = ss.[finished_by_emp_id];
GO

CREATE TABLE [Sales].[STSTEP] (
    [call_script] nvarchar(250) NULL,
    [description] nvarchar(max) NULL,
    [duration] int NULL,
    [invite_lead] int NULL,
    [is_begin] bit NOT NULL DEFAULT ((0)),
    [is_end] bit NOT NULL DEFAULT ((0)),
    [is_planning] bit NOT NULL DEFAULT ((0)),
    [is_referral] bit NOT NULL DEFAULT ((0)),
    [is_tour_execution] bit NOT NULL DEFAULT ((0)),
    [is_trial_lesson] bit NOT NULL DEFAULT ((0)),
    [mail_id] int NULL,
    [popup_text] nvarchar(max) NULL,
    [step_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [step_type] int NULL
);
GO

CREATE TABLE [Sales].[STSTEPINFO] (
    [config_type] int NULL,
    [info_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [mandatory] bit NOT NULL DEFAULT ((0)),
    [step_id] int NULL
);
GO

CREATE TABLE [Sales].[STSTEPRESULT] (
    [active] bit NOT NULL DEFAULT ((1)),
    [description] nvarchar(max) NULL,
    [duration] int NULL,
    [is_appointment] bit NOT NULL DEFAULT ((0)),
    [is_call] bit NOT NULL DEFAULT ((0)),
    [is_move] bit NOT NULL DEFAULT ((0)),
    [is_reached] bit NOT NULL DEFAULT ((0)),
    [is_show_up] bit NOT NULL DEFAULT ((0)),
    [is_signup] bit NOT NULL DEFAULT ((0)),
    [next_step_id] int NULL,
    [popup_text] nvarchar(max) NULL,
    [reporting_seq_no] int NULL,
    [result_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [result_type] int NULL,
    [step_id] int NULL
);
GO

CREATE TABLE [Sales].[STSTEPRESULTTYPE] (
    [dashboard] bit NOT NULL DEFAULT ((0)),
    [description] nvarchar(max) NULL,
    [duration] time NULL,
    [goal] int NULL,
    [goal_unit] int NULL,
    [help_text] nvarchar(max) NULL,
    [parent_result_type] int NULL,
    [reporting_seq_no] int NULL,
    [result_type] int IDENTITY(1,1) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE [Sales].[STCONFIG] (
    [active] bit NOT NULL DEFAULT ((1)),
    [config_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [config_type] int NOT NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [description] nvarchar(max) NULL
);
GO

CREATE TABLE [Sales].[STSUBCONFIG] (
    [active] bit NOT NULL DEFAULT ((1)),
    [config_id] int NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [description] nvarchar(max) NULL,
    [sub_config_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
);
GO
