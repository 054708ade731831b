CREATE TABLE [Forms].[STFORM] (
    [form_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [deleted_by] nvarchar(250) NULL,
    [deleted_on] datetime NULL,
    [draft_json] nvarchar(max) NULL,
    [draft_revision] int NULL,
    [language] nvarchar(250) NULL,
    [modified_by] nvarchar(250) NULL,
    [modified_on] datetime NULL DEFAULT (getdate()),
    [name] nvarchar(250) NULL,
    [owner_id] int NULL,
    [public_id] nvarchar(100) NULL,
    [published_version_id] int NULL,
    [settings_json] nvarchar(max) NULL,
    [status] int NULL
);

CREATE TABLE [Forms].[STFORMANSWER] (
    [field_key] nvarchar(250) NOT NULL,
    [form_id] int NULL,
    [submission_id] int NOT NULL,
    [value_json] nvarchar(max) NULL,
    [value_num] decimal(18, 2) NULL,
    [value_text] nvarchar(max) NULL,
    PRIMARY KEY ([submission_id], [field_key])
);

CREATE TABLE [Forms].[STFORMEVENT] (
    [event_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [channel] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [device] nvarchar(250) NULL,
    [event_type] nvarchar(250) NULL,
    [form_id] int NULL,
    [language] nvarchar(250) NULL,
    [owner_id] int NULL,
    [referrer_host] nvarchar(250) NULL,
    [session_id] nvarchar(100) NULL,
    [version_id] int NULL,
    [visitor_hash] nvarchar(250) NULL
);

CREATE TABLE [Forms].[STFORMFILE] (
    [file_id] char(32) NOT NULL PRIMARY KEY,
    [attached_on] datetime NULL,
    [blob_path] nvarchar(400) NULL,
    [content_type] nvarchar(250) NULL,
    [field_key] nvarchar(250) NULL,
    [file_name] nvarchar(250) NULL,
    [form_id] int NULL,
    [owner_id] int NULL,
    [purged_on] datetime NULL,
    [size_bytes] bigint NULL,
    [submission_id] int NULL,
    [uploaded_on] datetime NULL
);

CREATE TABLE [Forms].[STFORMINVITE] (
    [invite_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [completed_on] datetime NULL,
    [form_id] int NULL,
    [opened_on] datetime NULL,
    [owner_id] int NULL,
    [person_id] int NULL,
    [person_type] nvarchar(250) NULL,
    [reminded_on] datetime NULL,
    [reminder_count] int NULL DEFAULT (0),
    [required_on] datetime NULL,
    [sent_on] datetime NULL DEFAULT (getdate())
);

CREATE TABLE [Forms].[STFORMSUBMISSION] (
    [submission_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [anonymous] bit NULL DEFAULT (0),
    [channel] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [deleted_by] nvarchar(250) NULL,
    [deleted_on] datetime NULL,
    [duration_s] int NULL,
    [employee_id] int NULL,
    [form_id] int NULL,
    [hidden_json] nvarchar(max) NULL,
    [identity_source] nvarchar(250) NULL,
    [language] nvarchar(250) NULL,
    [link_sent_on] datetime NULL,
    [member_id] int NULL,
    [owner_id] int NULL,
    [purged_on] datetime NULL,
    [respondent_type] nvarchar(250) NULL,
    [sale_id] int NULL,
    [search_text] nvarchar(max) NULL,
    [status] int NULL,
    [version_id] int NULL,
    [visitor_hash] nvarchar(250) NULL
);

CREATE TABLE [Forms].[STFORMVERSION] (
    [version_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [draft_revision] int NULL,
    [form_id] int NULL,
    [published_by] nvarchar(250) NULL,
    [published_on] datetime NULL DEFAULT (getdate()),
    [texts_json] nvarchar(max) NULL,
    [tree_json] nvarchar(max) NULL,
    [version_no] int NULL
);
