-- Tables of the schema Fitness: the columns the typed DataSets and the inline SQL of 004 and 006 use.

CREATE TABLE [Fitness].[STAIWORKOUTDRAFT] (
    [memberscheme_id] int NULL,
    [program_sequence_no] int NULL,
    [input_json] nvarchar(max) NULL,
    [model] nvarchar(250) NULL,
    [model_version] nvarchar(250) NULL,
    [output_json] nvarchar(max) NULL,
    [rationale] nvarchar(250) NULL,
    [status] nvarchar(250) NULL,
    [emp_id] int NULL,
    [member_id] int NULL,
    [owner_id] int NULL,
    [created_on] datetime NULL DEFAULT (getdate())
);
GO

CREATE TABLE [Fitness].[STEXERCISE] (
    [active] bit NOT NULL DEFAULT ((1)),
    [attention_points] nvarchar(250) NULL,
    [description] nvarchar(max) NULL,
    [end_position] nvarchar(250) NULL,
    [exercise_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [last_image_timstamp] datetime NULL,
    [level] int NULL,
    [movement] nvarchar(250) NULL,
    [note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [picture_hash] nvarchar(250) NULL,
    [start_position] nvarchar(250) NULL,
    [video] nvarchar(250) NULL,
    [kind] nvarchar(250) NULL,
    [movement_tags] nvarchar(250) NULL
);
GO

CREATE TABLE [Fitness].[STEXERCISEGROUP] (
    [group_id] int NOT NULL,
    [exercise_id] int NOT NULL,
    PRIMARY KEY ([group_id], [exercise_id])
);
GO

CREATE TABLE [Fitness].[STEXERCISEMATERIAL] (
    [exercise_id] int NOT NULL,
    [material_id] int NOT NULL,
    PRIMARY KEY ([material_id], [exercise_id])
);
GO

CREATE TABLE [Fitness].[STEXERCISEMUSCLE] (
    [muscle_id] int NOT NULL,
    [exercise_id] int NOT NULL,
    PRIMARY KEY ([muscle_id], [exercise_id])
);
GO

CREATE TABLE [Fitness].[STEXERCISEPICTURE] (
    [created_on] datetime NULL DEFAULT (getdate()),
    [exercise_id] int NOT NULL,
    [picture] varbinary(max) NULL,
    [picture_hash] nvarchar(250) NULL,
    [sequence_no] int NOT NULL,
    PRIMARY KEY ([exercise_id], [sequence_no])
);
GO

CREATE TABLE [Fitness].[STFORMCHECK] (
    [formcheck_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [member_id] int NOT NULL,
    [owner_id] int NOT NULL,
    [memberscheme_id] int NULL,
    [session_id] int NULL,
    [exercise_id] int NULL,
    [exercise_description] nvarchar(100) NULL,
    [exercise_sequence_no] int NULL,
    [set_no] int NULL,
    [coach_emp_id] int NULL,
    [member_note] nvarchar(1000) NULL,
    [status] nvarchar(20) NOT NULL,
    [blob_path] nvarchar(250) NULL,
    [content_type] nvarchar(100) NULL,
    [size_bytes] bigint NULL,
    [duration_sec] decimal(9, 2) NULL,
    [coach_seen_on] datetime NULL,
    [member_seen_on] datetime NULL,
    [purged_on] datetime NULL,
    [created_on] datetime NOT NULL DEFAULT (getdate())
);
GO

CREATE TABLE [Fitness].[STFORMCHECKREPLY] (
    [reply_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [formcheck_id] int NOT NULL,
    [emp_id] int NULL,
    [from_member] bit NOT NULL DEFAULT ((0)),
    [author] nvarchar(100) NULL,
    [message] nvarchar(2000) NULL,
    [at_sec] decimal(9, 2) NULL,
    [voice_blob_path] nvarchar(250) NULL,
    [voice_content_type] nvarchar(100) NULL,
    [voice_duration_sec] decimal(9, 2) NULL,
    [created_on] datetime NOT NULL DEFAULT (getdate()),
    [purged_on] datetime NULL
);
GO

CREATE TABLE [Fitness].[STGROUP] (
    [description] nvarchar(max) NULL,
    [group_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [long_description] nvarchar(max) NULL,
    [note] nvarchar(max) NULL
);
GO

CREATE TABLE [Fitness].[STMATERIAL] (
    [active] bit NOT NULL DEFAULT ((1)),
    [description] nvarchar(max) NULL,
    [material_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [note] nvarchar(max) NULL,
    [picture_hash] nvarchar(250) NULL,
    [picture] nvarchar(250) NULL
);
GO

CREATE TABLE [Fitness].[STMEMBERMAX] (
    [member_id] int NOT NULL,
    [exercise_id] int NULL,
    [exercise_description] nvarchar(max) NULL,
    [value_kg] decimal(18, 2) NULL,
    [source] nvarchar(50) NULL,
    [based_on_weight] decimal(18, 2) NULL,
    [based_on_reps] decimal(18, 2) NULL,
    [session_id] int NULL,
    [achieved_on] datetime NULL,
    [entered_by_emp_id] int NULL,
    [entered_by_member] bit NULL,
    [owner_id] int NULL,
    [max_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE [Fitness].[STMEMBERRECORD] (
    [achieved_on] datetime NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [exercise_description] nvarchar(max) NULL,
    [exercise_id] int NULL,
    [last_modified_on] datetime NULL,
    [member_id] int NULL,
    [metric] nvarchar(250) NULL,
    [owner_id] int NULL,
    [previous_value] decimal(18, 4) NULL,
    [record_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [session_id] int NULL,
    [value] decimal(18, 4) NULL
);
GO

CREATE TABLE [Fitness].[STMEMBERSCHEME] (
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [description] nvarchar(max) NULL,
    [member_id] int NULL,
    [valid_from] datetime NULL,
    [duration_minutes] int NULL,
    [friday] bit NOT NULL DEFAULT ((0)),
    [group_id] int NULL,
    [level] int NULL,
    [memberscheme_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [monday] bit NOT NULL DEFAULT ((0)),
    [note] nvarchar(max) NULL,
    [saturday] bit NOT NULL DEFAULT ((0)),
    [sunday] bit NOT NULL DEFAULT ((0)),
    [template_id] int NULL,
    [thursday] bit NOT NULL DEFAULT ((0)),
    [tuesday] bit NOT NULL DEFAULT ((0)),
    [wednesday] bit NOT NULL DEFAULT ((0)),
    [archived] bit NOT NULL DEFAULT ((0)),
    [emp_id] int NULL,
    [last_modified_on] datetime NULL,
    [lock_emp_id] int NULL,
    [lock_expires_on] datetime NULL,
    [progression] nvarchar(250) NULL,
    [progression_applied_on] datetime NULL,
    [progression_week_applied] int NULL,
    [source_scheme_id] int NULL,
    [valid_until] datetime NULL,
    [version] int NULL,
    [weeks] int NULL,
    [date] datetime NULL,
    [cover_url] nvarchar(max) NULL,
    [coach_emp_id] int NULL
);
GO

CREATE TABLE [Fitness].[STMEMBERSCHEMEDAY] (
    [description] nvarchar(max) NULL,
    [memberscheme_id] int NOT NULL,
    [program_sequence_no] int NOT NULL,
    [member_scheme_id] int NULL,
    PRIMARY KEY ([memberscheme_id], [program_sequence_no])
);
GO

CREATE TABLE [Fitness].[STMEMBERSCHEMEEXERCISE] (
    [memberscheme_id] int NOT NULL,
    [exercise_id] int NULL,
    [exercise_sequence_no] int NOT NULL,
    [program_sequence_no] int NOT NULL,
    [sets] int NULL,
    [number] nvarchar(250) NULL,
    [time_rest] time NULL,
    [duration] time NULL,
    [level] int NULL,
    [cardio_zone] nvarchar(250) NULL,
    [weight] decimal(18, 4) NULL,
    [note] nvarchar(max) NULL,
    [sets_2] int NULL,
    [number_2] nvarchar(250) NULL,
    [weight_2] decimal(18, 4) NULL,
    [sets_3] int NULL,
    [number_3] nvarchar(250) NULL,
    [weight_3] decimal(18, 4) NULL,
    [sets_4] int NULL,
    [number_4] nvarchar(250) NULL,
    [weight_4] decimal(18, 4) NULL,
    [sets_5] int NULL,
    [number_5] nvarchar(250) NULL,
    [weight_5] decimal(18, 4) NULL,
    [sets_6] int NULL,
    [number_6] nvarchar(250) NULL,
    [weight_6] decimal(18, 4) NULL,
    [sets_7] int NULL,
    [number_7] nvarchar(250) NULL,
    [weight_7] decimal(18, 4) NULL,
    [sets_8] int NULL,
    [number_8] nvarchar(250) NULL,
    [weight_8] decimal(18, 4) NULL,
    [superset] int NULL,
    [type] nvarchar(250) NULL,
    [type_2] nvarchar(250) NULL,
    [type_3] nvarchar(250) NULL,
    [type_4] nvarchar(250) NULL,
    [type_5] nvarchar(250) NULL,
    [type_6] nvarchar(250) NULL,
    [type_7] nvarchar(250) NULL,
    [type_8] nvarchar(250) NULL,
    [time_rest_2] time NULL,
    [time_rest_3] time NULL,
    [time_rest_4] time NULL,
    [time_rest_5] time NULL,
    [time_rest_6] time NULL,
    [time_rest_7] time NULL,
    [time_rest_8] time NULL,
    [superset_rounds] int NULL,
    [superset_rest] time NULL,
    [rep_unit] nvarchar(250) NULL,
    [weight_unit] nvarchar(250) NULL,
    [rep_unit_2] nvarchar(250) NULL,
    [rep_unit_3] nvarchar(250) NULL,
    [rep_unit_4] nvarchar(250) NULL,
    [rep_unit_5] nvarchar(250) NULL,
    [rep_unit_6] nvarchar(250) NULL,
    [rep_unit_7] nvarchar(250) NULL,
    [rep_unit_8] nvarchar(250) NULL,
    [weight_unit_2] nvarchar(250) NULL,
    [weight_unit_3] nvarchar(250) NULL,
    [weight_unit_4] nvarchar(250) NULL,
    [weight_unit_5] nvarchar(250) NULL,
    [weight_unit_6] nvarchar(250) NULL,
    [weight_unit_7] nvarchar(250) NULL,
    [weight_unit_8] nvarchar(250) NULL,
    [zone] nvarchar(250) NULL,
    [umber_2] nvarchar(250) NULL,
    [eight_4] nvarchar(250) NULL,
    [ets_7] nvarchar(250) NULL,
    [pe] nvarchar(250) NULL,
    [est_2] nvarchar(250) NULL,
    [ence_no] int NULL,
    [nce_no] int NULL,
    [ogram_sequence_no] int NULL,
    [exercise_sequence] int NULL,
    [num] nvarchar(250) NULL,
    [ti] nvarchar(250) NULL,
    [per_side] bit NULL,
    [per_side_2] bit NULL,
    [per_side_3] bit NULL,
    [per_side_4] bit NULL,
    [per_side_5] bit NULL,
    [per_side_6] bit NULL,
    [per_side_7] bit NULL,
    [per_side_8] bit NULL,
    PRIMARY KEY ([memberscheme_id], [exercise_sequence_no], [program_sequence_no])
);
GO

CREATE TABLE [Fitness].[STMUSCLE] (
    [description] nvarchar(max) NULL,
    [level] int NULL,
    [muscle_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [note] nvarchar(max) NULL,
    [parent_id] int NULL,
    [picture_hash] nvarchar(250) NULL,
    [movement_pattern] nvarchar(250) NULL,
    [picture] nvarchar(250) NULL
);
GO

CREATE TABLE [Fitness].[STSCHEME] (
    [description] nvarchar(max) NULL,
    [active] bit NOT NULL DEFAULT ((1)),
    [archived] bit NOT NULL DEFAULT ((0)),
    [created_by] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [duration_minutes] int NULL,
    [emp_id] int NULL,
    [favorite] bit NOT NULL DEFAULT ((0)),
    [group_id] int NULL,
    [last_modified_by] nvarchar(250) NULL,
    [last_modified_on] datetime NULL,
    [level] int NULL,
    [lock_emp_id] int NULL,
    [lock_expires_on] datetime NULL,
    [note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [progression] nvarchar(250) NULL,
    [scheme_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [template_id] int NULL,
    [version] int NULL,
    [weeks] int NULL,
    [cover_url] nvarchar(max) NULL
);
GO

CREATE TABLE [Fitness].[STSCHEMEDAY] (
    [description] nvarchar(max) NULL,
    [program_sequence_no] int NOT NULL,
    [scheme_id] int NOT NULL,
    PRIMARY KEY ([scheme_id], [program_sequence_no])
);
GO

CREATE TABLE [Fitness].[STSCHEMEEXERCISE] (
    [scheme_id] int NOT NULL,
    [exercise_id] int NULL,
    [sets] int NULL,
    [number] nvarchar(250) NULL,
    [time_rest] time NULL,
    [weight] decimal(18, 4) NULL,
    [sequence_no] int NOT NULL,
    [duration] time NULL,
    [level] int NULL,
    [cardio_zone] nvarchar(250) NULL,
    [note] nvarchar(max) NULL,
    [program_sequence_no] int NOT NULL,
    [sets_2] int NULL,
    [number_2] nvarchar(250) NULL,
    [weight_2] decimal(18, 4) NULL,
    [sets_3] int NULL,
    [number_3] nvarchar(250) NULL,
    [weight_3] decimal(18, 4) NULL,
    [sets_4] int NULL,
    [number_4] nvarchar(250) NULL,
    [weight_4] decimal(18, 4) NULL,
    [sets_5] int NULL,
    [number_5] nvarchar(250) NULL,
    [weight_5] decimal(18, 4) NULL,
    [sets_6] int NULL,
    [number_6] nvarchar(250) NULL,
    [weight_6] decimal(18, 4) NULL,
    [sets_7] int NULL,
    [number_7] nvarchar(250) NULL,
    [weight_7] decimal(18, 4) NULL,
    [sets_8] int NULL,
    [number_8] nvarchar(250) NULL,
    [weight_8] decimal(18, 4) NULL,
    [superset] int NULL,
    [type] nvarchar(250) NULL,
    [type_2] nvarchar(250) NULL,
    [type_3] nvarchar(250) NULL,
    [type_4] nvarchar(250) NULL,
    [type_5] nvarchar(250) NULL,
    [type_6] nvarchar(250) NULL,
    [type_7] nvarchar(250) NULL,
    [type_8] nvarchar(250) NULL,
    [time_rest_2] time NULL,
    [time_rest_3] time NULL,
    [time_rest_4] time NULL,
    [time_rest_5] time NULL,
    [time_rest_6] time NULL,
    [time_rest_7] time NULL,
    [time_rest_8] time NULL,
    [superset_rounds] int NULL,
    [superset_rest] time NULL,
    [rep_unit] nvarchar(250) NULL,
    [weight_unit] nvarchar(250) NULL,
    [ion] nvarchar(250) NULL,
    [ets_4] nvarchar(250) NULL,
    [r_6] nvarchar(250) NULL,
    [t_8] nvarchar(250) NULL,
    [ype_3] nvarchar(250) NULL,
    [ype_7] nvarchar(250) NULL,
    [e_rest_6] nvarchar(250) NULL,
    [p_unit] nvarchar(250) NULL,
    [no] int NULL,
    [sequence_] nvarchar(250) NULL,
    [nu] nvarchar(250) NULL,
    [superset_r] nvarchar(250) NULL,
    [per_side] bit NULL,
    [per_side_2] bit NULL,
    [per_side_3] bit NULL,
    [per_side_4] bit NULL,
    [per_side_5] bit NULL,
    [per_side_6] bit NULL,
    [per_side_7] bit NULL,
    [per_side_8] bit NULL,
    PRIMARY KEY ([scheme_id], [sequence_no], [program_sequence_no])
);
GO

CREATE TABLE [Fitness].[STSCHEMEGROUP] (
    [description] nvarchar(max) NULL,
    [group_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [image_url] nvarchar(max) NULL
);
GO

CREATE TABLE [Fitness].[STSCHEMEVERSION] (
    [scheme_id] int NOT NULL,
    [version_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [version_no] int NULL,
    [label] nvarchar(250) NULL,
    [created_on] datetime NULL DEFAULT (getdate()),
    [created_by] nvarchar(250) NULL,
    [snapshot_json] nvarchar(max) NULL,
    [emp_id] int NULL
);
GO

CREATE TABLE [Fitness].[STWORKOUTSESSION] (
    [created_on] datetime NULL DEFAULT (getdate()),
    [day_description] nvarchar(max) NULL,
    [duration_sec] int NULL,
    [ended_on] datetime NULL,
    [exercises_planned] int NULL,
    [idempotency_key] nvarchar(250) NULL,
    [member_id] int NULL,
    [memberscheme_id] int NULL,
    [note] nvarchar(max) NULL,
    [owner_id] int NULL,
    [program_sequence_no] int NULL,
    [rpe] int NULL,
    [scheme_description] nvarchar(max) NULL,
    [session_id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [sets_done] int NULL,
    [sets_planned] int NULL,
    [started_on] datetime NULL,
    [status] nvarchar(250) NULL,
    [total_reps] int NULL,
    [total_volume] decimal(18, 4) NULL,
    [member_scheme_id] int NULL,
    [since] datetime NULL
);
GO

CREATE TABLE [Fitness].[STWORKOUTSESSIONSET] (
    [actual_number] decimal(18, 4) NULL,
    [actual_weight] decimal(18, 4) NULL,
    [completed_on] datetime NULL,
    [done] bit NOT NULL DEFAULT ((0)),
    [exercise_description] nvarchar(max) NULL,
    [exercise_id] int NULL,
    [exercise_sequence_no] int NOT NULL,
    [planned_number] nvarchar(250) NULL,
    [planned_repeat] int NULL,
    [planned_rest_sec] int NULL,
    [planned_type] nvarchar(250) NULL,
    [planned_weight] decimal(18, 4) NULL,
    [rep_unit] nvarchar(250) NULL,
    [session_id] int NOT NULL,
    [set_no] int NOT NULL,
    [superset] int NULL,
    [weight_unit] nvarchar(250) NULL,
    [per_side] bit NULL,
    PRIMARY KEY ([session_id], [exercise_sequence_no], [set_no])
);
GO
