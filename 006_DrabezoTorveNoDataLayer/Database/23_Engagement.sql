CREATE TABLE [Engagement].[STBADGE] (
    [badge_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [active] bit NULL DEFAULT (0),
    [changed_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [code] nvarchar(100) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [description] nvarchar(250) NULL,
    [icon] nvarchar(250) NULL,
    [name] nvarchar(250) NULL,
    [name_translations] nvarchar(250) NULL,
    [owner_id] int NULL,
    [points] int NULL,
    [rule_type] tinyint NULL,
    [rule_value] int NULL,
    [sort_order] int NULL
);

CREATE TABLE [Engagement].[STBUDDYCAMPAIGN] (
    [campaign_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [active] bit NULL DEFAULT (0),
    [changed_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [end_on] datetime NULL,
    [extra_passes] int NULL,
    [name] nvarchar(250) NULL,
    [owner_id] int NULL,
    [start_on] datetime NULL
);

CREATE TABLE [Engagement].[STBUDDYPASS] (
    [pass_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [buddy_email] nvarchar(250) NULL,
    [buddy_first_name] nvarchar(250) NULL,
    [buddy_last_name] nvarchar(250) NULL,
    [buddy_phone] nvarchar(250) NULL,
    [campaign_id] int NULL,
    [checkin_by] nvarchar(250) NULL,
    [checkin_point_id] int NULL,
    [code] nvarchar(100) NULL,
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [flags] nvarchar(250) NULL,
    [member_id] int NULL,
    [owner_id] int NULL,
    [refuse_reason] nvarchar(250) NULL,
    [sale_id] int NULL,
    [sent_on] datetime NULL,
    [source] tinyint NULL,
    [status] tinyint NULL,
    [used_on] datetime NULL,
    [valid_from] datetime NULL,
    [valid_to] datetime NULL
);

CREATE TABLE [Engagement].[STMEMBERBADGE] (
    [badge_id] int NOT NULL,
    [earned_on] datetime NULL,
    [member_id] int NOT NULL,
    [owner_id] int NULL,
    [revoked_on] datetime NULL,
    [silent] bit NULL DEFAULT (0),
    PRIMARY KEY ([member_id], [badge_id])
);

CREATE TABLE [Engagement].[STREFERRAL] (
    [referral_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [buddy_pass_id] int NULL,
    [channel] tinyint NULL,
    [clawed_back_on] datetime NULL,
    [code] nvarchar(100) NULL,
    [converted_on] datetime NULL,
    [coupon_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [flags] varchar(200) NULL,
    [note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [referred_email] nvarchar(250) NULL,
    [referred_member_id] int NULL,
    [referred_name] nvarchar(250) NULL,
    [referred_phone] nvarchar(250) NULL,
    [referred_points] int NULL DEFAULT (0),
    [referrer_member_id] int NULL,
    [referrer_points] int NULL DEFAULT (0),
    [registered_on] datetime NULL,
    [review_state] tinyint NULL DEFAULT (0),
    [reviewed_by] nvarchar(250) NULL,
    [reviewed_on] datetime NULL,
    [rewarded_on] datetime NULL,
    [sale_id] int NULL,
    [status] tinyint NULL
);

CREATE TABLE [Engagement].[STREFERRALCODE] (
    [code] nvarchar(100) NOT NULL PRIMARY KEY,
    [created_on] datetime NULL DEFAULT (getdate()),
    [member_id] int NULL
);

CREATE TABLE [Engagement].[STSETTINGS] (
    [backfill] bit NULL DEFAULT (0),
    [backfill_done_on] datetime NULL,
    [backfill_requested_on] datetime NULL,
    [changed_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [owner_id] int NOT NULL PRIMARY KEY,
    [settings_json] nvarchar(max) NULL
);

CREATE TABLE [Engagement].[STSTREAK] (
    [at_risk_period] date NULL,
    [broken_on] datetime NULL,
    [computed_on] datetime NULL,
    [current_length] int NULL,
    [current_period_met] bit NULL DEFAULT (0),
    [current_period_start] date NULL,
    [current_period_visits] int NULL,
    [grace_remaining] int NULL,
    [last_length] int NULL,
    [longest_length] int NULL,
    [member_id] int NOT NULL,
    [owner_id] int NOT NULL,
    [saved_on] datetime NULL,
    [visits_total] int NULL,
    PRIMARY KEY ([member_id], [owner_id])
);

CREATE TABLE [Engagement].[STSUBBUDDY] (
    [access_level] tinyint NULL,
    [changed_by] nvarchar(250) NULL,
    [changed_on] datetime NULL,
    [passes] int NULL,
    [period] tinyint NULL,
    [sub_id] int NOT NULL PRIMARY KEY,
    [together_required] bit NULL DEFAULT (0)
);

CREATE TABLE [Engagement].[STVISITDAY] (
    [created_on] datetime NULL DEFAULT (getdate()),
    [member_id] int NOT NULL,
    [owner_id] int NOT NULL,
    [source] nvarchar(250) NULL,
    [visit_date] date NOT NULL,
    PRIMARY KEY ([member_id], [visit_date], [owner_id])
);
