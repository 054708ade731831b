-- Parameters of General.STPARAMETER that the programs read from their first step on without a
-- fallback, for all clubs (owner_id 0), with their plainest working values.

-- 009, 010 and 016 stop at msgDBVersionIncorrect unless the database is this version.
INSERT INTO [General].[STPARAMETER] ([name], [value], [owner_id]) VALUES ('db_version', '3.0.0.0', 0);

-- One digit per option, read by position (010 reads up to the fifth): 0 is off or not configured,
-- as the readers that check the length take a missing digit (idle lock, backups, SMS, e-mail server,
-- lights).
INSERT INTO [General].[STPARAMETER] ([name], [value], [owner_id]) VALUES ('club_group_policy', '0000000', 0);

-- The letter of the Ctrl+Shift admin chord. '0' is Key.None for the programs that read a key name
-- (no admin chord, as when it is unset); 009 and 014 take its character code (Ctrl+Shift+0).
INSERT INTO [General].[STPARAMETER] ([name], [value], [owner_id]) VALUES ('admin_mode_char', '0', 0);

-- How long 014 keeps the gate relay open, in milliseconds (its timer's own interval).
INSERT INTO [General].[STPARAMETER] ([name], [value], [owner_id]) VALUES ('checkin_gate_time_ms', '1500', 0);

-- Seconds without a keypad action before the bar locks; 0 is no idle lock (009 and 016 read it on
-- every timer tick, 003 writes 0 for a value it cannot read).
INSERT INTO [General].[STPARAMETER] ([name], [value], [owner_id]) VALUES ('employee_idle_time_bar', '0', 0);

-- Minutes before a class that a check-in counts for its booking; 0 as the readers that check the value
-- take an empty one (014's ticket and 004's print count convert it as it is).
INSERT INTO [General].[STPARAMETER] ([name], [value], [owner_id]) VALUES ('checkin_reservation_minutes', '0', 0);

-- The gate relay 014 opens for an employee; 0 opens the members' check-in gate (any other value is converted).
INSERT INTO [General].[STPARAMETER] ([name], [value], [owner_id]) VALUES ('checkin_gate_nbr_emp', '0', 0);
