CREATE TABLE [Automation].[STAGENTTHREAD] (
    [thread_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [address] nvarchar(250) NULL,
    [automation_id] int NULL,
    [channel] tinyint NULL,
    [close_reason] nvarchar(250) NULL,
    [closed_on] datetime NULL,
    [conversation_id] nvarchar(100) NULL,
    [created_by] nvarchar(250) NULL,
    [expires_on] datetime NULL,
    [handed_over_emp_id] int NULL,
    [handed_over_on] datetime NULL,
    [last_inbound_on] datetime NULL,
    [last_outbound_on] datetime NULL,
    [member_id] int NULL,
    [node_id] nvarchar(100) NULL,
    [opened_on] datetime NULL,
    [opening] nvarchar(max) NULL,
    [outcome] tinyint NULL,
    [owner_id] int NULL,
    [pending_reply] nvarchar(1000) NULL,
    [pending_reply_on] datetime NULL,
    [run_id] int NULL,
    [sale_id] int NULL,
    [status] tinyint NULL,
    [tag] nvarchar(250) NULL,
    [turns] int NULL,
    [window_until] datetime NULL
);

CREATE TABLE [Automation].[STAUTOMATION] (
    [automation_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [autopause_reason] nvarchar(250) NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [deleted_on] datetime NULL,
    [description] nvarchar(250) NULL,
    [edited_by] int NULL,
    [edited_on] datetime NULL,
    [exit_conditions] nvarchar(max) NULL,
    [goal_type] int NULL,
    [journey_group] tinyint NULL,
    [live_version_id] int NULL,
    [max_entries_per_day] int NULL DEFAULT (0),
    [monthly_spend_ceiling] decimal(18, 2) NULL,
    [name] nvarchar(250) NULL,
    [owner_id] int NULL,
    [priority] tinyint NULL,
    [status] tinyint NULL,
    [trigger_type] int NULL
);

CREATE TABLE [Automation].[STAUTOMATIONRUN] (
    [run_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [automation_id] int NULL,
    [available_points] int NULL,
    [calc_date] date NULL,
    [calculated_on] datetime NULL,
    [context_json] nvarchar(max) NULL,
    [current_node] nvarchar(250) NULL,
    [entered_on] datetime NULL,
    [exit_reason] nvarchar(250) NULL,
    [exited_by_emp_id] int NULL,
    [finished_on] datetime NULL,
    [goal_reached_on] datetime NULL,
    [member_id] int NULL,
    [next_run_on] datetime NULL,
    [owner_id] int NULL,
    [raw_points] decimal(18, 2) NULL,
    [reasons] nvarchar(max) NULL,
    [ref_id] int NULL,
    [sale_id] int NULL,
    [score] decimal(18, 2) NULL,
    [signals] nvarchar(max) NULL,
    [status] tinyint NULL,
    [status_id] int NULL,
    [top_reason] nvarchar(250) NULL,
    [version_id] int NULL
);

CREATE TABLE [Automation].[STAUTOMATIONRUNSTEP] (
    [runstep_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [category] nvarchar(250) NULL,
    [detail] nvarchar(max) NULL,
    [executed_on] datetime NULL,
    [node_id] nvarchar(100) NULL,
    [outbox_id] int NULL,
    [owner_id] int NULL,
    [run_id] int NULL,
    [status] tinyint NULL,
    [step_type] nvarchar(250) NULL
);

CREATE TABLE [Automation].[STAUTOMATIONTRIGGERQUEUE] (
    [queue_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [member_id] int NULL,
    [owner_id] int NULL,
    [payload] nvarchar(max) NULL,
    [processed_on] datetime NULL,
    [ref_id] int NULL,
    [sale_id] int NULL,
    [trigger_type] int NULL
);

CREATE TABLE [Automation].[STAUTOMATIONVERSION] (
    [version_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [automation_id] int NULL,
    [flow_json] nvarchar(max) NULL,
    [owner_id] int NULL,
    [published_by] int NULL,
    [published_on] datetime NULL,
    [version_nr] int NULL
);

CREATE TABLE [Automation].[STFILLBOOSTCLASS] (
    [booked_before] int NULL,
    [cal_id] int NOT NULL PRIMARY KEY,
    [capacity_before] int NULL,
    [first_boosted_on] datetime NULL,
    [last_booked] int NULL,
    [last_evaluated_on] datetime NULL,
    [last_state] varchar(20) NULL,
    [owner_id] int NULL,
    [underfilled_on] datetime NULL
);

CREATE TABLE [Automation].[STFILLBOOSTINVITE] (
    [invite_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [booked_direct] bit NULL DEFAULT (0),
    [booked_on] datetime NULL,
    [cal_id] int NULL,
    [cancelled_on] datetime NULL,
    [channel] tinyint NULL,
    [clicked_on] datetime NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [detail] nvarchar(max) NULL,
    [fallback_channel] tinyint NULL,
    [fallback_outbox_id] int NULL,
    [fallback_sent_on] datetime NULL,
    [member_id] int NULL,
    [messages] nvarchar(max) NULL,
    [opened_on] datetime NULL,
    [outbox_id] int NULL,
    [owner_id] int NULL,
    [retention_before] decimal(18, 2) NULL,
    [revenue] decimal(18, 2) NULL,
    [revenue_estimated] decimal(18, 2) NULL,
    [run_id] int NULL,
    [score] int NULL,
    [score_json] nvarchar(max) NULL,
    [sent_on] datetime NULL,
    [set_sequence_no] int NULL,
    [status] tinyint NULL,
    [token] nvarchar(250) NULL
);

CREATE TABLE [Automation].[STFILLBOOSTRUN] (
    [run_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [classes_evaluated] int NULL,
    [classes_selected] int NULL,
    [finished_on] datetime NULL,
    [invites_sent] int NULL,
    [kind] tinyint NULL,
    [members_evaluated] int NULL,
    [owner_id] int NULL,
    [skipped_json] nvarchar(max) NULL,
    [started_by] int NULL,
    [started_on] datetime NULL
);

CREATE TABLE [Automation].[STPLANNERMESSAGEOWNER] (
    [cal_group_id] int NOT NULL,
    [changed_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [moment] tinyint NOT NULL,
    [owner_id] int NOT NULL,
    PRIMARY KEY ([cal_group_id], [moment])
);
