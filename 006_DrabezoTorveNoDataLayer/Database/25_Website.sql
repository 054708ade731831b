CREATE TABLE [Website].[STCMSBLOCK] (
    [block_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [archived] bit NULL DEFAULT (0),
    [block_key] nvarchar(250) NULL,
    [block_type] nvarchar(250) NULL,
    [content] nvarchar(max) NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [draft_changed_by] nvarchar(250) NULL,
    [draft_changed_on] datetime NULL,
    [draft_content] nvarchar(max) NULL,
    [lang_id] nvarchar(100) NULL,
    [published_by] nvarchar(250) NULL,
    [published_on] datetime NULL,
    [section_id] int NULL,
    [seq_no] int NULL
);

CREATE TABLE [Website].[STCMSCHANGELOG] (
    [log_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [action] nvarchar(250) NULL,
    [block_id] int NULL,
    [changed_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [lang_id] nvarchar(100) NULL,
    [new_value] nvarchar(max) NULL,
    [old_value] nvarchar(max) NULL,
    [owner_id] int NULL,
    [page_id] int NULL,
    [section_id] int NULL,
    [source] nvarchar(250) NULL
);

CREATE TABLE [Website].[STCMSPAGE] (
    [page_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [archived] bit NULL DEFAULT (0),
    [draft_visible] bit NULL DEFAULT (0),
    [last_modified_by] nvarchar(250) NULL,
    [last_modified_on] datetime NULL,
    [name] nvarchar(250) NULL,
    [owner_id] int NULL,
    [seq_no] int NULL,
    [slug] nvarchar(250) NULL,
    [visible] bit NULL DEFAULT (0)
);

CREATE TABLE [Website].[STCMSSECTION] (
    [section_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [archived] bit NULL DEFAULT (0),
    [draft_visible] bit NULL DEFAULT (0),
    [last_modified_by] nvarchar(250) NULL,
    [last_modified_on] datetime NULL,
    [name] nvarchar(250) NULL,
    [page_id] int NULL,
    [section_key] nvarchar(250) NULL,
    [seq_no] int NULL,
    [visible] bit NULL DEFAULT (0)
);

CREATE TABLE [Website].[STSITE] (
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [enabled] bit NULL DEFAULT (0),
    [owner_id] int NOT NULL PRIMARY KEY,
    [template] nvarchar(250) NULL,
    [updated_by] nvarchar(250) NULL,
    [updated_on] datetime NULL
);
