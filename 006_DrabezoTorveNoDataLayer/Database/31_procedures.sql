-- Procedures and functions of the dbo schema that the programs call (jobs of the server, the
-- business layer's retention, trends, billing and device code). Written from their callers.

-- True when the member holds a membership today: a subscription (1) or a turn card (2) with
-- visits left, of a subscription that counts as membership, not deleted.
CREATE FUNCTION dbo.f_active_member(@member_id int) RETURNS bit
AS
BEGIN
    IF EXISTS (SELECT 1 FROM Member.STMEMBERPAY mp
               JOIN Member.STSUB s ON s.sub_id = mp.sub_id
               WHERE mp.member_id = @member_id
                 AND mp.deleted IS NULL
                 AND mp.sub_type IN (1, 2)
                 AND s.is_member_active = 1
                 AND mp.sub_begin < DATEADD(day, 1, CONVERT(date, dbo.datenow()))
                 AND (mp.sub_end IS NULL OR mp.sub_end >= CONVERT(date, dbo.datenow()))
                 AND (mp.sub_type = 1 OR ISNULL(mp.max_visits_left, 1) > 0))
        RETURN 1;
    RETURN 0;
END
GO

-- The retention status of a member today (RetentionStatusType): -1 suspended, 0 inactive,
-- 1 low, 2 medium, 3 high risk, 4 sleeping (by the days since the last visit), 5 visitor (no
-- membership, but a visit in the last 30 days).
CREATE FUNCTION dbo.f_get_retention(@member_id int) RETURNS int
AS
BEGIN
    DECLARE @today date = CONVERT(date, dbo.datenow());
    DECLARE @last datetime = (SELECT MAX(visit_date) FROM Member.STMEMBERLOG WHERE member_id = @member_id);
    IF dbo.f_active_member(@member_id) = 0
    BEGIN
        IF @last >= DATEADD(day, -30, @today) RETURN 5;
        RETURN 0;
    END
    IF EXISTS (SELECT 1 FROM Member.STMEMBERSUSPEND WHERE member_id = @member_id AND @today BETWEEN suspend_from AND suspend_to)
        RETURN -1;
    IF @last IS NULL
        SET @last = (SELECT MIN(sub_begin) FROM Member.STMEMBERPAY WHERE member_id = @member_id AND deleted IS NULL AND sub_type IN (1, 2));
    DECLARE @days int = DATEDIFF(day, @last, @today);
    IF @days <= 14 RETURN 1;
    IF @days <= 30 RETURN 2;
    IF @days <= 60 RETURN 3;
    RETURN 4;
END
GO

-- Members who joined in the month of @date: a membership line starting in that month that no
-- earlier line of the member covered the day before.
CREATE FUNCTION dbo.f_joiner_members(@date datetime) RETURNS TABLE
AS
RETURN
    SELECT DISTINCT mp.member_id
    FROM Member.STMEMBERPAY mp
    JOIN Member.STSUB s ON s.sub_id = mp.sub_id
    WHERE mp.deleted IS NULL AND mp.sub_type IN (1, 2) AND s.is_member_active = 1
      AND mp.sub_begin >= DATEADD(day, 1 - DAY(@date), CONVERT(date, @date))
      AND mp.sub_begin < DATEADD(month, 1, DATEADD(day, 1 - DAY(@date), CONVERT(date, @date)))
      AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY mp2
                      WHERE mp2.member_id = mp.member_id AND mp2.deleted IS NULL AND mp2.sub_type IN (1, 2)
                        AND mp2.pay_sequence <> mp.pay_sequence
                        AND mp2.sub_begin < mp.sub_begin
                        AND (mp2.sub_end IS NULL OR mp2.sub_end >= DATEADD(day, -1, CONVERT(date, mp.sub_begin))))
GO

-- Members who left in the month of @date: a membership line ending in that month that no
-- other line of the member continues (an open end, or an auto-extension before its auto_end,
-- counts as still covering).
CREATE FUNCTION dbo.f_leaver_members(@date datetime) RETURNS TABLE
AS
RETURN
    SELECT DISTINCT mp.member_id
    FROM Member.STMEMBERPAY mp
    JOIN Member.STSUB s ON s.sub_id = mp.sub_id
    WHERE mp.deleted IS NULL AND mp.sub_type IN (1, 2) AND s.is_member_active = 1
      AND mp.sub_end >= DATEADD(day, 1 - DAY(@date), CONVERT(date, @date))
      AND mp.sub_end < DATEADD(month, 1, DATEADD(day, 1 - DAY(@date), CONVERT(date, @date)))
      AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY mp2
                      WHERE mp2.member_id = mp.member_id AND mp2.deleted IS NULL AND mp2.sub_type IN (1, 2)
                        AND mp2.pay_sequence <> mp.pay_sequence
                        AND mp2.sub_begin <= DATEADD(day, 1, CONVERT(date, mp.sub_end))
                        AND (mp2.sub_end IS NULL OR mp2.sub_end > mp.sub_end))
      AND NOT (mp.auto_extend = 1 AND (mp.auto_end IS NULL OR mp.auto_end > mp.sub_end))
GO

-- Per member the begin (@begin = 1) or end (@begin = 2) of the current membership line, or of
-- the last one when none runs today. With @auto_end = 1 an auto-extending line ends at its
-- auto_end.
CREATE FUNCTION dbo.f_sub_current_or_last_members(@begin int, @auto_end int) RETURNS TABLE
AS
RETURN
    SELECT mp.member_id,
           CONVERT(date, CASE WHEN @begin = 1 THEN mp.sub_begin
                              WHEN @auto_end = 1 AND mp.auto_extend = 1 THEN mp.auto_end
                              ELSE mp.sub_end END) AS value
    FROM Member.STMEMBERPAY mp
    WHERE mp.deleted IS NULL AND mp.sub_type IN (1, 2)
      AND mp.pay_sequence = (SELECT TOP 1 mp2.pay_sequence FROM Member.STMEMBERPAY mp2
                             WHERE mp2.member_id = mp.member_id AND mp2.deleted IS NULL AND mp2.sub_type IN (1, 2)
                               AND mp2.sub_begin < DATEADD(day, 1, CONVERT(date, dbo.datenow()))
                             ORDER BY mp2.sub_begin DESC, mp2.pay_sequence DESC)
GO

-- Sets the retention status of one member and whether it holds a membership (is_active).
CREATE PROCEDURE dbo.sp_set_retention @member_id int
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE Member.STMEMBER SET retention_status_id = dbo.f_get_retention(member_id), is_active = dbo.f_active_member(member_id) WHERE member_id = @member_id;
END
GO

-- Sets the retention status and is_active of every member.
CREATE PROCEDURE dbo.sp_update_retention
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE Member.STMEMBER SET retention_status_id = dbo.f_get_retention(member_id)
    WHERE ISNULL(retention_status_id, -99) <> dbo.f_get_retention(member_id);
    UPDATE Member.STMEMBER SET is_active = dbo.f_active_member(member_id) WHERE is_active <> dbo.f_active_member(member_id);
END
GO

-- Scores the members of @owner_id (0: all) or only @member_id (0: all), stores status and
-- score, and returns the members whose status changed.
CREATE PROCEDURE dbo.sp_retention_score @owner_id int, @member_id int
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @today date = CONVERT(date, dbo.datenow());
    CREATE TABLE #score (member_id int, owner_id int, old_status_id int NULL, new_status_id int, score int, reasons nvarchar(250));
    INSERT INTO #score (member_id, owner_id, old_status_id, new_status_id, reasons)
    SELECT m.member_id, ISNULL(m.owner, 0), m.retention_status_id, dbo.f_get_retention(m.member_id),
           'days_since_last_visit=' + ISNULL(CONVERT(nvarchar(20),
               DATEDIFF(day, (SELECT MAX(l.visit_date) FROM Member.STMEMBERLOG l WHERE l.member_id = m.member_id), @today)), '-')
    FROM Member.STMEMBER m
    WHERE (@member_id = 0 OR m.member_id = @member_id)
      AND (@owner_id = 0 OR m.owner = @owner_id);
    UPDATE #score SET score = CASE new_status_id WHEN 1 THEN 100 WHEN 2 THEN 60 WHEN 3 THEN 30 WHEN 4 THEN 10 ELSE 0 END;

    UPDATE Member.STMEMBER SET retention_status_id = s.new_status_id
    FROM Member.STMEMBER JOIN #score s ON s.member_id = Member.STMEMBER.member_id;
    DELETE FROM Member.STMEMBERRETENTION WHERE member_id IN (SELECT member_id FROM #score);
    INSERT INTO Member.STMEMBERRETENTION (score, owner_id, member_id, top_reason, calculated_on)
    SELECT CONVERT(nvarchar(20), score), owner_id, member_id, reasons, dbo.datenow() FROM #score;

    SELECT member_id, owner_id, old_status_id, new_status_id, score, reasons, CAST(1 AS bit) AS enabled
    FROM #score
    WHERE old_status_id IS NULL OR old_status_id <> new_status_id;
END
GO

-- Gives a turn card that is used up and has no end date the date of its last visit (today when
-- it has none), and logs the change so a top-up can undo it.
CREATE PROCEDURE dbo.sp_set_enddate_turncards
AS
BEGIN
    SET NOCOUNT ON;
    CREATE TABLE #cards (pay_sequence int, member_id int, owner_id int, sub_end datetime);
    INSERT INTO #cards (pay_sequence, member_id, owner_id, sub_end)
    SELECT mp.pay_sequence, mp.member_id, mp.owner_id,
           CONVERT(date, ISNULL((SELECT MAX(l.visit_date) FROM Member.STMEMBERLOG l WHERE l.pay_sequence = mp.pay_sequence), dbo.datenow()))
    FROM Member.STMEMBERPAY mp
    WHERE mp.sub_type = 2 AND mp.sub_end IS NULL AND mp.deleted IS NULL AND mp.max_visits_left <= 0;

    UPDATE Member.STMEMBERPAY SET sub_end = c.sub_end, last_modified_on = dbo.datenow()
    FROM Member.STMEMBERPAY JOIN #cards c ON c.pay_sequence = Member.STMEMBERPAY.pay_sequence;
    INSERT INTO Member.STMEMBERPAYHISTORY (member_id, emp_name, logged_on, new_value, old_value, owner_id, value_type, pay_sequence_no)
    SELECT member_id, 'sp_set_enddate_turncards', dbo.datenow(), CONVERT(varchar, sub_end, 103), '-', owner_id, 'lblenddate', pay_sequence
    FROM #cards;
END
GO

-- Renews the auto-extending subscription lines that end before the month after @CurrentDate
-- begins: each last line of a member's subscription gets a next period of the subscription's
-- length, up to its auto_end.
CREATE PROCEDURE dbo.sp_auto_extend_subscriptions @CurrentDate datetime
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @until date = DATEADD(month, 1, DATEADD(day, 1 - DAY(@CurrentDate), CONVERT(date, @CurrentDate)));
    DECLARE @pay int, @new int, @begin date, @end date, @qty int, @unit int;
    DECLARE c CURSOR LOCAL FOR
        SELECT mp.pay_sequence, CONVERT(date, DATEADD(day, 1, mp.sub_end)), ISNULL(s.quantity, 1), CONVERT(int, ISNULL(s.duration_unit, '3'))
        FROM Member.STMEMBERPAY mp
        JOIN Member.STSUB s ON s.sub_id = mp.sub_id
        WHERE mp.auto_extend = 1 AND mp.sub_type = 1 AND mp.deleted IS NULL
          AND mp.sub_end IS NOT NULL AND mp.sub_end < @until
          AND (mp.auto_end IS NULL OR mp.auto_end > mp.sub_end)
          AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY mp2
                          WHERE mp2.member_id = mp.member_id AND mp2.sub_id = mp.sub_id AND mp2.deleted IS NULL
                            AND mp2.sub_begin > mp.sub_begin);
    OPEN c;
    FETCH NEXT FROM c INTO @pay, @begin, @qty, @unit;
    WHILE @@FETCH_STATUS = 0
    BEGIN
        SET @end = CASE @unit WHEN 1 THEN DATEADD(day, @qty, @begin)
                              WHEN 2 THEN DATEADD(week, @qty, @begin)
                              WHEN 4 THEN DATEADD(year, @qty, @begin)
                              ELSE DATEADD(month, @qty, @begin) END;
        SET @end = DATEADD(day, -1, @end);
        INSERT INTO Member.STMEMBERPAY (member_id, sub_id, sub_begin, sub_end, amount, pro_rata, remainder, auto_extend, auto_end,
            sub_type, owner_id, pay_id, pay_type, max_visits, max_visits_left, options_amount, options_remainder, contract_id,
            parent_member_id, full_name, created_by, created_on, last_modified_on)
        SELECT member_id, sub_id, @begin, CASE WHEN auto_end IS NOT NULL AND auto_end < @end THEN auto_end ELSE @end END,
            amount, amount, amount, auto_extend, auto_end,
            sub_type, owner_id, pay_id, pay_type, max_visits, max_visits, options_amount, options_amount, contract_id,
            parent_member_id, full_name, 'sp_auto_extend_subscriptions', dbo.datenow(), dbo.datenow()
        FROM Member.STMEMBERPAY WHERE pay_sequence = @pay;
        SET @new = SCOPE_IDENTITY();
        EXEC dbo.sp_sub_recurring_action @pay, @new;
        FETCH NEXT FROM c INTO @pay, @begin, @qty, @unit;
    END
    CLOSE c;
    DEALLOCATE c;
END
GO

-- On a renewal, repeats the article discount of the old line when its action is recurring.
CREATE PROCEDURE dbo.sp_sub_recurring_action @from int, @new int
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE Member.STMEMBERPAY
    SET action_id = f.action_id, action_discount = f.action_discount
    FROM Member.STMEMBERPAY
    JOIN Member.STMEMBERPAY f ON f.pay_sequence = @from
    JOIN Member.STACTION a ON a.action_id = f.action_id
    WHERE Member.STMEMBERPAY.pay_sequence = @new
      AND ISNULL(a.recurring, '0') NOT IN ('0', '', 'false');
END
GO

-- The stepped price of a subscription: the step with the most months that the member has held
-- this subscription by @begin. Without a step the amount stays.
CREATE PROCEDURE dbo.sp_sub_price_step @member_id int, @sub_id int, @begin date, @amount money OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @first datetime = (SELECT MIN(sub_begin) FROM Member.STMEMBERPAY
                               WHERE member_id = @member_id AND sub_id = @sub_id AND deleted IS NULL AND sub_begin < @begin);
    IF @first IS NULL RETURN;
    DECLARE @months int = DATEDIFF(month, @first, @begin);
    DECLARE @step money = (SELECT TOP 1 amount FROM Member.STSUBPRICESTEP
                           WHERE sub_id = @sub_id AND after_months <= @months ORDER BY after_months DESC);
    IF @step IS NOT NULL SET @amount = @step;
END
GO

-- Deletes subscription lines: they are marked deleted, their unbilled sale lines go, and each is
-- logged for the employee.
CREATE PROCEDURE dbo.sp_delete_memberpay @ids dbo.IdTableType READONLY, @employeename nvarchar(250), @ownerid int
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO Member.STMEMBERPAYHISTORY (member_id, emp_name, logged_on, new_value, old_value, owner_id, value_type, pay_sequence_no)
    SELECT mp.member_id, @employeename, dbo.datenow(), 'deleted', CONVERT(varchar, mp.sub_begin, 103) + ' - ' + ISNULL(CONVERT(varchar, mp.sub_end, 103), '-'),
           @ownerid, 'deleted', mp.pay_sequence
    FROM Member.STMEMBERPAY mp WHERE mp.pay_sequence IN (SELECT ID FROM @ids) AND mp.deleted IS NULL;
    DELETE FROM Member.STMEMBERPOS WHERE sub_pay_sequence IN (SELECT ID FROM @ids) AND bill_id IS NULL AND invoice_id IS NULL;
    UPDATE Member.STMEMBERPAY SET deleted = dbo.datenow(), last_modified_on = dbo.datenow()
    WHERE pay_sequence IN (SELECT ID FROM @ids) AND deleted IS NULL;
END
GO

-- Daily figures per club (@owner_id, 0: every active club) for the last @days days.
CREATE PROCEDURE dbo.sp_update_trends @owner_id int, @days int
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @owner int, @d int, @day date, @next date, @month date;
    DECLARE o CURSOR LOCAL FOR
        SELECT owner FROM General.STDBPROFILE WHERE (@owner_id = 0 AND active = 1) OR owner = @owner_id;
    OPEN o;
    FETCH NEXT FROM o INTO @owner;
    WHILE @@FETCH_STATUS = 0
    BEGIN
        SET @d = CASE WHEN @days > 0 THEN @days - 1 ELSE 0 END;
        WHILE @d >= 0
        BEGIN
            SET @day = DATEADD(day, -@d, CONVERT(date, dbo.datenow()));
            SET @next = DATEADD(day, 1, @day);
            SET @month = DATEADD(day, 1 - DAY(@day), @day);
            DELETE FROM General.STTRENDS WHERE owner_id = @owner AND created_on >= @day AND created_on < @next;
            DELETE FROM General.STTRENDSUB WHERE owner_id = @owner AND created_on >= @day AND created_on < @next;

            INSERT INTO General.STTRENDS (created_on, owner_id, total_members, active_members, active_members_turncard,
                joiners, newjoiners, rejoiners, exjoiners, leavers, nbr_checkins, debt_open, debt_open_total,
                retention_low_risk, retention_medium_risk, retention_high_risk, retention_sleeping, suspended, retention_visitor,
                reservations, reservations_no_shows, debt_open_1m, debt_open_2m)
            SELECT @day, @owner,
                (SELECT COUNT(*) FROM Member.STMEMBER WHERE owner = @owner AND ISNULL(created_on, @day) < @next),
                (SELECT COUNT(DISTINCT mp.member_id) FROM Member.STMEMBERPAY mp JOIN Member.STSUB s ON s.sub_id = mp.sub_id
                 WHERE mp.owner_id = @owner AND mp.deleted IS NULL AND mp.sub_type = 1 AND s.is_member_active = 1
                   AND mp.sub_begin < @next AND (mp.sub_end IS NULL OR mp.sub_end >= @day)),
                (SELECT COUNT(DISTINCT mp.member_id) FROM Member.STMEMBERPAY mp
                 WHERE mp.owner_id = @owner AND mp.deleted IS NULL AND mp.sub_type = 2 AND ISNULL(mp.max_visits_left, 1) > 0
                   AND mp.sub_begin < @next AND (mp.sub_end IS NULL OR mp.sub_end >= @day)),
                (SELECT COUNT(*) FROM dbo.f_joiner_members(@day) j JOIN Member.STMEMBER m ON m.member_id = j.member_id WHERE m.owner = @owner),
                (SELECT COUNT(*) FROM dbo.f_joiner_members(@day) j JOIN Member.STMEMBER m ON m.member_id = j.member_id WHERE m.owner = @owner
                   AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY p WHERE p.member_id = j.member_id AND p.deleted IS NULL AND p.sub_type IN (1, 2) AND p.sub_begin < @month)),
                (SELECT COUNT(*) FROM dbo.f_joiner_members(@day) j JOIN Member.STMEMBER m ON m.member_id = j.member_id WHERE m.owner = @owner
                   AND EXISTS (SELECT 1 FROM Member.STMEMBERPAY p WHERE p.member_id = j.member_id AND p.deleted IS NULL AND p.sub_type IN (1, 2) AND p.sub_begin < @month)),
                (SELECT COUNT(*) FROM dbo.f_leaver_members(DATEADD(month, -1, @day)) x JOIN Member.STMEMBER m ON m.member_id = x.member_id WHERE m.owner = @owner),
                (SELECT COUNT(*) FROM dbo.f_leaver_members(@day) x JOIN Member.STMEMBER m ON m.member_id = x.member_id WHERE m.owner = @owner),
                (SELECT COUNT(*) FROM Member.STMEMBERLOG WHERE owner_id = @owner AND visit_date >= @day AND visit_date < @next),
                (SELECT COUNT(*) FROM Pos.STINVOICE WHERE owner_id = @owner AND remainder > 0 AND created_on < @next),
                (SELECT ISNULL(SUM(remainder), 0) FROM Pos.STINVOICE WHERE owner_id = @owner AND remainder > 0 AND created_on < @next),
                (SELECT COUNT(*) FROM Member.STMEMBER WHERE owner = @owner AND retention_status_id = 1),
                (SELECT COUNT(*) FROM Member.STMEMBER WHERE owner = @owner AND retention_status_id = 2),
                (SELECT COUNT(*) FROM Member.STMEMBER WHERE owner = @owner AND retention_status_id = 3),
                (SELECT COUNT(*) FROM Member.STMEMBER WHERE owner = @owner AND retention_status_id = 4),
                (SELECT COUNT(DISTINCT su.member_id) FROM Member.STMEMBERSUSPEND su JOIN Member.STMEMBER m ON m.member_id = su.member_id
                 WHERE m.owner = @owner AND @day BETWEEN su.suspend_from AND su.suspend_to),
                (SELECT COUNT(*) FROM Member.STMEMBER WHERE owner = @owner AND retention_status_id = 5),
                (SELECT COUNT(*) FROM Member.STMEMBERSET ms JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
                 WHERE c.owner_id = @owner AND ms.cancelled = 0 AND c.start_date >= @day AND c.start_date < @next),
                (SELECT COUNT(*) FROM Member.STMEMBERSET ms JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
                 WHERE c.owner_id = @owner AND ms.cancelled = 0 AND c.start_date >= @day AND c.start_date < @next
                   AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERLOG l WHERE l.reservation_id = ms.set_sequence_no)),
                (SELECT COUNT(*) FROM Pos.STINVOICE WHERE owner_id = @owner AND remainder > 0 AND created_on < DATEADD(month, -1, @next)),
                (SELECT COUNT(*) FROM Pos.STINVOICE WHERE owner_id = @owner AND remainder > 0 AND created_on < DATEADD(month, -2, @next));

            -- Check-ins of the day per hour.
            UPDATE t SET checkins_hour_0 = x.h0, checkins_hour_1 = x.h1, checkins_hour_2 = x.h2, checkins_hour_3 = x.h3, checkins_hour_4 = x.h4, checkins_hour_5 = x.h5, checkins_hour_6 = x.h6, checkins_hour_7 = x.h7, checkins_hour_8 = x.h8, checkins_hour_9 = x.h9, checkins_hour_10 = x.h10, checkins_hour_11 = x.h11, checkins_hour_12 = x.h12, checkins_hour_13 = x.h13, checkins_hour_14 = x.h14, checkins_hour_15 = x.h15, checkins_hour_16 = x.h16, checkins_hour_17 = x.h17, checkins_hour_18 = x.h18, checkins_hour_19 = x.h19, checkins_hour_20 = x.h20, checkins_hour_21 = x.h21, checkins_hour_22 = x.h22, checkins_hour_23 = x.h23
            FROM General.STTRENDS t CROSS JOIN (SELECT SUM(CASE WHEN DATEPART(hour, visit_date) = 0 THEN 1 ELSE 0 END) AS h0, SUM(CASE WHEN DATEPART(hour, visit_date) = 1 THEN 1 ELSE 0 END) AS h1, SUM(CASE WHEN DATEPART(hour, visit_date) = 2 THEN 1 ELSE 0 END) AS h2, SUM(CASE WHEN DATEPART(hour, visit_date) = 3 THEN 1 ELSE 0 END) AS h3, SUM(CASE WHEN DATEPART(hour, visit_date) = 4 THEN 1 ELSE 0 END) AS h4, SUM(CASE WHEN DATEPART(hour, visit_date) = 5 THEN 1 ELSE 0 END) AS h5, SUM(CASE WHEN DATEPART(hour, visit_date) = 6 THEN 1 ELSE 0 END) AS h6, SUM(CASE WHEN DATEPART(hour, visit_date) = 7 THEN 1 ELSE 0 END) AS h7, SUM(CASE WHEN DATEPART(hour, visit_date) = 8 THEN 1 ELSE 0 END) AS h8, SUM(CASE WHEN DATEPART(hour, visit_date) = 9 THEN 1 ELSE 0 END) AS h9, SUM(CASE WHEN DATEPART(hour, visit_date) = 10 THEN 1 ELSE 0 END) AS h10, SUM(CASE WHEN DATEPART(hour, visit_date) = 11 THEN 1 ELSE 0 END) AS h11, SUM(CASE WHEN DATEPART(hour, visit_date) = 12 THEN 1 ELSE 0 END) AS h12, SUM(CASE WHEN DATEPART(hour, visit_date) = 13 THEN 1 ELSE 0 END) AS h13, SUM(CASE WHEN DATEPART(hour, visit_date) = 14 THEN 1 ELSE 0 END) AS h14, SUM(CASE WHEN DATEPART(hour, visit_date) = 15 THEN 1 ELSE 0 END) AS h15, SUM(CASE WHEN DATEPART(hour, visit_date) = 16 THEN 1 ELSE 0 END) AS h16, SUM(CASE WHEN DATEPART(hour, visit_date) = 17 THEN 1 ELSE 0 END) AS h17, SUM(CASE WHEN DATEPART(hour, visit_date) = 18 THEN 1 ELSE 0 END) AS h18, SUM(CASE WHEN DATEPART(hour, visit_date) = 19 THEN 1 ELSE 0 END) AS h19, SUM(CASE WHEN DATEPART(hour, visit_date) = 20 THEN 1 ELSE 0 END) AS h20, SUM(CASE WHEN DATEPART(hour, visit_date) = 21 THEN 1 ELSE 0 END) AS h21, SUM(CASE WHEN DATEPART(hour, visit_date) = 22 THEN 1 ELSE 0 END) AS h22, SUM(CASE WHEN DATEPART(hour, visit_date) = 23 THEN 1 ELSE 0 END) AS h23
                FROM Member.STMEMBERLOG WHERE owner_id = @owner AND visit_date >= @day AND visit_date < @next) x
            WHERE t.owner_id = @owner AND t.created_on >= @day AND t.created_on < @next;

            INSERT INTO General.STTRENDSUB (created_on, owner_id, sub_id, active_count)
            SELECT @day, @owner, mp.sub_id, COUNT(DISTINCT mp.member_id)
            FROM Member.STMEMBERPAY mp
            WHERE mp.owner_id = @owner AND mp.deleted IS NULL AND mp.sub_type IN (1, 2)
              AND mp.sub_begin < @next AND (mp.sub_end IS NULL OR mp.sub_end >= @day)
            GROUP BY mp.sub_id;
            SET @d = @d - 1;
        END
        FETCH NEXT FROM o INTO @owner;
    END
    CLOSE o;
    DEALLOCATE o;
END
GO

-- The posts of a feed type (1 dashboard, 2 community) of a club (@owner_id, 0: every club) of the last @days days
-- (0: all), with the name and retention status of their member or employee; then the likes of those posts.
CREATE PROCEDURE dbo.GetFeed @feedtype int, @owner_id int, @days int
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @from datetime = CASE WHEN @days > 0 THEN DATEADD(day, -@days, dbo.datenow()) ELSE '19000101' END;
    SELECT f.feed_id, f.parent_feed_id, f.created_by, f.created_on, f.emp_id, f.feed_link, f.feed_message, f.feed_type,
        CASE WHEN m.member_id IS NOT NULL THEN LTRIM(RTRIM(ISNULL(m.name, '') + ' ' + ISNULL(m.surname, ''))) ELSE ISNULL(e.fullname, f.fullname) END AS fullname,
        f.member_id, f.owner_id, ISNULL(m.retention_status_id, f.retention_status_id) AS retention_status_id
    FROM Member.STFEED f
    LEFT JOIN Member.STMEMBER m ON m.member_id = f.member_id
    LEFT JOIN Employee.STEMP e ON e.emp_id = f.emp_id
    WHERE f.feed_type = @feedtype AND f.parent_feed_id IS NULL AND (@owner_id = 0 OR f.owner_id = @owner_id) AND f.created_on >= @from;
    SELECT l.* FROM Member.STFEEDLIKE l
    WHERE l.feed_id IN (SELECT feed_id FROM Member.STFEED WHERE feed_type = @feedtype AND parent_feed_id IS NULL
        AND (@owner_id = 0 OR owner_id = @owner_id) AND created_on >= @from);
END
GO

-- Monthly visit and revenue figures of the dashboard for the last @months months of a club
-- (@owner_id, 0: every active club). Visit sources: 0 check-ins per subscription, 1 day passes
-- sold, 2 visits counted once per member and day.
CREATE PROCEDURE dbo.sp_update_dashboard_months @owner_id int, @months int
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @from date = DATEADD(month, 1 - CASE WHEN @months > 0 THEN @months ELSE 1 END,
                                 DATEADD(day, 1 - DAY(dbo.datenow()), CONVERT(date, dbo.datenow())));
    CREATE TABLE #owners (owner int);
    INSERT INTO #owners (owner) SELECT owner FROM General.STDBPROFILE WHERE (@owner_id = 0 AND active = 1) OR owner = @owner_id;

    DELETE FROM General.STTRENDVISITMONTH WHERE month_date >= @from AND owner_id IN (SELECT owner FROM #owners);
    DELETE FROM General.STTRENDREVENUEMONTH WHERE month_date >= @from AND owner_id IN (SELECT owner FROM #owners);

    CREATE TABLE #visits (month_date date, owner_id int, sub_id int, member_id int, visit_day date);
    INSERT INTO #visits (month_date, owner_id, sub_id, member_id, visit_day)
    SELECT DATEADD(day, 1 - DAY(l.visit_date), CONVERT(date, l.visit_date)), l.owner_id, ISNULL(mp.sub_id, 0), l.member_id, CONVERT(date, l.visit_date)
    FROM Member.STMEMBERLOG l
    LEFT JOIN Member.STMEMBERPAY mp ON mp.pay_sequence = l.pay_sequence
    WHERE l.visit_date >= @from AND l.owner_id IN (SELECT owner FROM #owners);

    INSERT INTO General.STTRENDVISITMONTH (month_date, owner_id, sub_id, source, visits)
    SELECT month_date, owner_id, sub_id, 0, COUNT(*) FROM #visits GROUP BY month_date, owner_id, sub_id;
    INSERT INTO General.STTRENDVISITMONTH (month_date, owner_id, sub_id, source, visits)
    SELECT month_date, owner_id, sub_id, 2, COUNT(DISTINCT CONVERT(varchar(20), member_id) + '|' + CONVERT(varchar(10), visit_day, 112))
    FROM #visits GROUP BY month_date, owner_id, sub_id;
    INSERT INTO General.STTRENDVISITMONTH (month_date, owner_id, sub_id, source, visits)
    SELECT DATEADD(day, 1 - DAY(p.created_on), CONVERT(date, p.created_on)), p.owner_id, 0, 1, SUM(ISNULL(p.quantity, 1))
    FROM Member.STMEMBERPOS p JOIN Pos.STPOSITEM i ON i.item_id = p.item_id
    WHERE i.qr_code_checkin = 1 AND p.created_on >= @from AND p.owner_id IN (SELECT owner FROM #owners)
    GROUP BY DATEADD(day, 1 - DAY(p.created_on), CONVERT(date, p.created_on)), p.owner_id;

    INSERT INTO General.STTRENDREVENUEMONTH (month_date, owner_id, revenue_id, amount, amount_ex_vat)
    SELECT DATEADD(day, 1 - DAY(p.created_on), CONVERT(date, p.created_on)), p.owner_id, ISNULL(p.revenue_id, 0),
           SUM(ISNULL(p.amount, 0)), SUM(ISNULL(p.amount, 0) - ISNULL(p.vat, 0))
    FROM Member.STMEMBERPOS p
    WHERE p.created_on >= @from AND p.owner_id IN (SELECT owner FROM #owners)
    GROUP BY DATEADD(day, 1 - DAY(p.created_on), CONVERT(date, p.created_on)), p.owner_id, ISNULL(p.revenue_id, 0);
END
GO

-- Invoice reminders of the relations that have them switched on (reminder_config JSON: enabled,
-- reminders, day1..day3 after the due date, gapDays, maxAgeDays, paymentTermDays, minAmount,
-- maxPerRun, cc, bcc). @test = 1 lists the reminders due; @test = 0 queues their e-mails in the
-- outbox, raises the invoices' reminder level, and returns how many were queued.
CREATE PROCEDURE dbo.sp_invoice_reminders @test bit = 1
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @now datetime = dbo.datenow();
    CREATE TABLE #due (invoice_id int, relation_id int, member_id int, owner_id int, email nvarchar(250),
                       remainder decimal(18, 2), due_date datetime, next_level int, cc nvarchar(250), bcc nvarchar(250), max_per_run int, nr int);
    INSERT INTO #due (invoice_id, relation_id, member_id, owner_id, email, remainder, due_date, next_level, cc, bcc, max_per_run, nr)
    SELECT invoice_id, relation_id, member_id, owner_id, customer_email, remainder, due_date, next_level, cc, bcc, max_per_run,
           ROW_NUMBER() OVER (PARTITION BY relation_id ORDER BY due_date, invoice_id)
    FROM (
        SELECT i.invoice_id, i.relation_id, i.member_id, i.owner_id, i.customer_email, i.remainder,
               ISNULL(i.valid_to, DATEADD(day, ISNULL(CONVERT(int, JSON_VALUE(r.reminder_config, '$.paymentTermDays')), 0), i.created_on)) AS due_date,
               ISNULL(i.reminder_level, 0) + 1 AS next_level,
               CASE ISNULL(i.reminder_level, 0) WHEN 0 THEN i.created_on WHEN 1 THEN i.reminder1_sent_on ELSE i.reminder2_sent_on END AS last_sent,
               i.created_on,
               CONVERT(int, JSON_VALUE(r.reminder_config, '$.reminders')) AS reminders,
               CONVERT(int, JSON_VALUE(r.reminder_config, '$.day1')) AS day1,
               CONVERT(int, JSON_VALUE(r.reminder_config, '$.day2')) AS day2,
               CONVERT(int, JSON_VALUE(r.reminder_config, '$.day3')) AS day3,
               ISNULL(CONVERT(int, JSON_VALUE(r.reminder_config, '$.gapDays')), 0) AS gap_days,
               CONVERT(int, JSON_VALUE(r.reminder_config, '$.maxAgeDays')) AS max_age,
               ISNULL(CONVERT(decimal(18, 2), JSON_VALUE(r.reminder_config, '$.minAmount')), 0) AS min_amount,
               JSON_VALUE(r.reminder_config, '$.cc') AS cc,
               JSON_VALUE(r.reminder_config, '$.bcc') AS bcc,
               ISNULL(CONVERT(int, JSON_VALUE(r.reminder_config, '$.maxPerRun')), 0) AS max_per_run
        FROM Pos.STINVOICE i
        JOIN Pos.STINVOICERELATION r ON r.relation_id = i.relation_id
        WHERE ISJSON(r.reminder_config) = 1 AND JSON_VALUE(r.reminder_config, '$.enabled') = 'true'
          AND i.remainder > 0 AND ISNULL(i.customer_email, '') <> '' AND i.credit_for_invoice_id IS NULL
    ) x
    WHERE next_level <= ISNULL(reminders, 3)
      AND remainder >= min_amount
      AND (max_age IS NULL OR created_on >= DATEADD(day, -max_age, @now))
      AND @now >= DATEADD(day, ISNULL(CASE next_level WHEN 1 THEN day1 WHEN 2 THEN day2 ELSE day3 END, 14), due_date)
      AND (next_level = 1 OR @now >= DATEADD(day, gap_days, last_sent));

    DELETE FROM #due WHERE max_per_run > 0 AND nr > max_per_run;

    IF @test = 1
    BEGIN
        SELECT invoice_id, relation_id, member_id, owner_id, email, remainder, due_date, next_level FROM #due ORDER BY relation_id, nr;
        RETURN;
    END

    INSERT INTO Planner.STOUTBOX (subject, message, recipient_address, cc_recipients, bcc_recipients, invoice_id, member_id, owner_id, report, created_on, send_on)
    SELECT 'Reminder ' + CONVERT(varchar(10), d.next_level) + ' - ' + ISNULL(i.ref_ours, CONVERT(varchar(20), d.invoice_id)),
           'Invoice ' + ISNULL(i.ref_ours, CONVERT(varchar(20), d.invoice_id)) + ': ' + CONVERT(varchar(30), d.remainder) + ' open since ' + CONVERT(varchar(10), d.due_date, 103) + '.',
           d.email, d.cc, d.bcc, d.invoice_id, d.member_id, d.owner_id, 'InvoicingV2.Reminder', @now, @now
    FROM #due d JOIN Pos.STINVOICE i ON i.invoice_id = d.invoice_id;

    UPDATE Pos.STINVOICE SET reminder_level = d.next_level,
        reminder1_sent_on = CASE WHEN d.next_level = 1 THEN @now ELSE reminder1_sent_on END,
        reminder2_sent_on = CASE WHEN d.next_level = 2 THEN @now ELSE reminder2_sent_on END,
        reminder3_sent_on = CASE WHEN d.next_level = 3 THEN @now ELSE reminder3_sent_on END
    FROM Pos.STINVOICE JOIN #due d ON d.invoice_id = Pos.STINVOICE.invoice_id;

    INSERT INTO Pos.STINVOICEHISTORY (INVOICE_id, emp_name, value_type, old_value, new_value, logged_on, member_id)
    SELECT invoice_id, 'sp_invoice_reminders', 'reminder', '', CONVERT(varchar(10), next_level) + ' · ' + email, @now, ISNULL(member_id, 0)
    FROM #due;

    SELECT COUNT(*) FROM #due;
END
GO

-- Invoices a payment client (member @member_id, client @client_id) the application fees of its
-- resold payments over @months months from @date. A second run for the same period is refused.
CREATE PROCEDURE dbo.sp_create_invoice_mollie @date datetime, @member_id int, @client_id nvarchar(100), @months int = 1
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @from date = CONVERT(date, @date);
    DECLARE @to date = DATEADD(day, -1, DATEADD(month, @months, @from));
    DECLARE @ref nvarchar(250) = 'MOLLIE ' + FORMAT(@from, 'dd-MMM-yy') + ' / ' + FORMAT(@to, 'dd-MMM-yy');
    IF EXISTS (SELECT 1 FROM Pos.STINVOICE WHERE member_id = @member_id AND ref_yours = @ref)
    BEGIN
        RAISERROR('Invoice already generated for %s', 16, 1, @ref);
        RETURN;
    END
    DECLARE @count int, @amount decimal(18, 2);
    SELECT @count = COUNT(*), @amount = ISNULL(SUM(application_fee_amount), 0)
    FROM General.ATMOLLIETRANSACTIONS
    WHERE client_id = @client_id AND application_fee_source = 'resell_pricing'
      AND CONVERT(date, paid_at) >= @from AND CONVERT(date, paid_at) <= @to;
    IF @amount <= 0 RETURN;

    DECLARE @invoice_id int = (SELECT ISNULL(MAX(invoice_id), 0) + 1 FROM Pos.STINVOICE);
    DECLARE @vat decimal(18, 2) = ROUND(@amount - @amount / 1.21, 2);
    INSERT INTO Pos.STINVOICE (invoice_id, member_id, customer, customer_name, customer_email, street, zip, city, country_code,
        valid_from, valid_to, created_by, created_on, ref_yours, amount, remainder, vat, status, owner_id)
    SELECT @invoice_id, m.member_id, dbo.GETNAME(m.member_id), dbo.GETNAME(m.member_id), m.email_address, m.street, m.zip, m.city, m.country_code,
        dbo.datenow(), DATEADD(day, 14, dbo.datenow()), 'sp_create_invoice_mollie', dbo.datenow(), @ref, @amount, @amount, @vat, 0, ISNULL(m.owner, 1)
    FROM Member.STMEMBER m WHERE m.member_id = @member_id;
    INSERT INTO Pos.STINVOICELINE (invoice_id, line_seq_no, description, quantity, unit_price, vat, line_total)
    VALUES (@invoice_id, 1, 'Mollie ' + CONVERT(varchar(10), @count) + ' transactions ' + FORMAT(@from, 'dd-MMM-yy') + ' / ' + FORMAT(@to, 'dd-MMM-yy'),
            1, @amount, 21, @amount);
END
GO

-- Registers a device at its start: a new device is added (@action 1), a known one updated
-- (@action 0).
CREATE PROCEDURE dbo.sp_register_device @id nvarchar(100), @devicename nvarchar(250), @version nvarchar(100), @config nvarchar(max),
    @ip nvarchar(100), @mac nvarchar(100), @days int, @info nvarchar(max), @action int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    IF EXISTS (SELECT 1 FROM General.ATDEVICE WHERE device_id = @id)
    BEGIN
        UPDATE General.ATDEVICE SET device_name = @devicename, device_version = @version, device_config = @config, ip_address = @ip,
            mac_address = @mac, device_info = @info, last_startup = dbo.datenow(), last_heartbeat = dbo.datenow()
        WHERE device_id = @id;
        SET @action = 0;
    END
    ELSE
    BEGIN
        INSERT INTO General.ATDEVICE (device_id, device_name, device_version, device_config, ip_address, mac_address, device_info,
            first_startup, last_startup, last_heartbeat, notification)
        VALUES (@id, @devicename, @version, @config, @ip, @mac, @info, dbo.datenow(), dbo.datenow(), dbo.datenow(), 0);
        SET @action = 1;
    END
END
GO

-- Weekly index maintenance: refreshes the statistics of the database.
CREATE PROCEDURE dbo.sp_index_maintenance
AS
BEGIN
    SET NOCOUNT ON;
    EXEC sp_updatestats;
END
GO

-- The date part of a moment.
CREATE FUNCTION dbo.Trunc(@date datetime) RETURNS datetime
AS
BEGIN
    RETURN CONVERT(datetime, CONVERT(date, @date));
END
GO

-- An employee's full name, first name first.
CREATE FUNCTION dbo.getempname(@emp_id int) RETURNS nvarchar(510)
AS
BEGIN
    RETURN (SELECT LTRIM(RTRIM(ISNULL(firstname, '') + ' ' + ISNULL(name, ''))) FROM Employee.STEMP WHERE emp_id = @emp_id);
END
GO

-- The text of a resource in the club's active language, or the key itself when there is none.
CREATE FUNCTION dbo.f_translate(@resource_id nvarchar(100)) RETURNS nvarchar(max)
AS
BEGIN
    DECLARE @text nvarchar(max) = (SELECT TOP 1 r.text FROM General.STGUIRESOURCES r
                                   JOIN General.STGUILANG l ON l.lang_id = r.lang_id
                                   WHERE r.resource_id = @resource_id AND l.active = 1
                                   ORDER BY r.lang_id);
    RETURN ISNULL(@text, @resource_id);
END
GO

-- The member's last membership line: the one that begins last.
CREATE FUNCTION dbo.sub_last_pay(@member_id int) RETURNS int
AS
BEGIN
    RETURN (SELECT TOP 1 pay_sequence FROM Member.STMEMBERPAY
            WHERE member_id = @member_id AND deleted IS NULL AND sub_type IN (1, 2)
            ORDER BY sub_begin DESC, pay_sequence DESC);
END
GO

-- 1 when the member holds a running subscription, or a turn card with visits left, that gives
-- access to the calendar group of the item.
CREATE FUNCTION dbo.F_HasAccessReservation(@member_id int, @cal_id int) RETURNS int
AS
BEGIN
    IF EXISTS (SELECT 1 FROM Planner.STCALENDAR c
               JOIN Planner.STCALENDARGROUPACCESS a ON a.cal_group_id = c.cal_group_id
               JOIN Member.STMEMBERPAY mp ON mp.sub_id = a.sub_id
               WHERE c.cal_id = @cal_id AND mp.member_id = @member_id AND mp.deleted IS NULL
                 AND (mp.sub_end IS NULL OR mp.sub_end >= CONVERT(date, dbo.datenow()))
                 AND (ISNULL(mp.sub_type, 1) <> 2 OR ISNULL(mp.max_visits_left, 1) > 0))
        RETURN 1;
    RETURN 0;
END
GO

-- 1 when a subscription of the member that gives access to the item's calendar group covers
-- the day of the item, and the item lies within the days that may be booked ahead.
CREATE FUNCTION dbo.F_HasAccessReservationDate(@member_id int, @cal_id int) RETURNS int
AS
BEGIN
    IF EXISTS (SELECT 1 FROM Planner.STCALENDAR c
               JOIN Planner.STCALENDARGROUPACCESS a ON a.cal_group_id = c.cal_group_id
               JOIN Member.STMEMBERPAY mp ON mp.sub_id = a.sub_id
               WHERE c.cal_id = @cal_id AND mp.member_id = @member_id AND mp.deleted IS NULL
                 AND mp.sub_begin < DATEADD(day, 1, CONVERT(date, c.start_date))
                 AND (mp.sub_end IS NULL OR mp.sub_end >= CONVERT(date, c.start_date))
                 AND (ISNULL(mp.sub_type, 1) <> 2 OR ISNULL(mp.max_visits_left, 1) > 0)
                 AND (a.days_upfront IS NULL OR c.start_date < DATEADD(day, a.days_upfront + 1, CONVERT(date, dbo.datenow()))))
        RETURN 1;
    RETURN 0;
END
GO

-- The club figures the server mails to its info recipients: members, active members and the
-- check-ins of today.
CREATE FUNCTION dbo.ClubInfo() RETURNS nvarchar(max)
AS
BEGIN
    DECLARE @today date = CONVERT(date, dbo.datenow());
    RETURN 'Members: ' + CONVERT(nvarchar(20), (SELECT COUNT(*) FROM Member.STMEMBER))
        + ' | Active: ' + CONVERT(nvarchar(20), (SELECT COUNT(*) FROM Member.STMEMBER WHERE dbo.f_active_member(member_id) = 1))
        + ' | Check-ins today: ' + CONVERT(nvarchar(20), (SELECT COUNT(*) FROM Member.STMEMBERLOG WHERE visit_date >= @today AND visit_date < DATEADD(day, 1, @today)));
END
GO

-- Sales results of the finished steps in a period, per result type (and with @details = 1 per
-- result beneath it) for the chosen result types and clubs; the second set counts them per
-- result and employee.
CREATE PROCEDURE dbo.GETSALESREPORT @result_types dbo.IdTableType READONLY, @owner_ids dbo.IdTableType READONLY,
    @fromdate datetime, @todate datetime, @details int = 0, @showemp int = 0
AS
BEGIN
    SET NOCOUNT ON;
    CREATE TABLE #steps (result_id int, result_type int, finished_by_emp_id int NULL);
    INSERT INTO #steps (result_id, result_type, finished_by_emp_id)
    SELECT ss.result_id, r.result_type, ss.finished_by_emp_id
    FROM Sales.STSALESTEP ss
    JOIN Sales.STSTEPRESULT r ON r.result_id = ss.result_id
    JOIN Sales.STSALE s ON s.sale_id = ss.sale_id
    WHERE ss.cancelled = 0 AND ss.finished_date >= CONVERT(date, @fromdate) AND ss.finished_date < DATEADD(day, 1, CONVERT(date, @todate))
      AND r.result_type IN (SELECT ID FROM @result_types)
      AND s.owner_id IN (SELECT ID FROM @owner_ids);

    SELECT description, total, ischild, result_id, result_type
    FROM (
        SELECT t.description, CONVERT(decimal(18, 2), (SELECT COUNT(*) FROM #steps st WHERE st.result_type = t.result_type)) AS total,
               '0' AS ischild, NULL AS result_id, t.result_type, ISNULL(t.reporting_seq_no, t.result_type) AS seq, 0 AS sub_seq
        FROM Sales.STSTEPRESULTTYPE t
        WHERE t.result_type IN (SELECT ID FROM @result_types)
        UNION ALL
        SELECT r.description, CONVERT(decimal(18, 2), (SELECT COUNT(*) FROM #steps st WHERE st.result_id = r.result_id)),
               '1', r.result_id, r.result_type, ISNULL(t.reporting_seq_no, t.result_type), ISNULL(r.reporting_seq_no, r.result_id)
        FROM Sales.STSTEPRESULT r
        JOIN Sales.STSTEPRESULTTYPE t ON t.result_type = r.result_type
        WHERE @details = 1 AND r.result_type IN (SELECT ID FROM @result_types)
    ) x
    ORDER BY seq, result_type, sub_seq;

    SELECT COUNT(*) AS cnt, finished_by_emp_id, result_id, result_type
    FROM #steps
    GROUP BY finished_by_emp_id, result_id, result_type;
END
GO

-- The member card as MemberLoader maps it, by member id or by a scanned code (the barcode on the
-- member, else one of the member's extra barcodes): the counts (id, value), the member, its
-- subscription lines and its freezes; with @details = 1 also its files and attachments.
CREATE PROCEDURE dbo.GetMemberDetails @details int, @member_id int, @uid nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    IF ISNULL(@uid, '') <> ''
        SET @member_id = ISNULL((SELECT MAX(member_id) FROM Member.STMEMBER WHERE barcode = @uid),
                                (SELECT MAX(member_id) FROM Member.STMEMBERBARCODE WHERE barcode = @uid));

    SELECT 'membertests' AS id, (SELECT COUNT(*) FROM Member.STMEMBERTEST WHERE member_id = @member_id) AS value
    UNION ALL SELECT 'memberset', (SELECT COUNT(*) FROM Member.STMEMBERSET WHERE member_id = @member_id AND cancelled = 0)
    UNION ALL SELECT 'sentitems', (SELECT COUNT(*) FROM Planner.STSENTITEMS WHERE member_id = @member_id)
    UNION ALL SELECT 'memberpayamountzero', (SELECT COUNT(*) FROM Member.STMEMBERPAY WHERE member_id = @member_id AND deleted IS NULL AND ISNULL(amount, 0) = 0)
    UNION ALL SELECT 'memberchilds', (SELECT COUNT(*) FROM Member.STMEMBER WHERE parent_member_id = @member_id)
    UNION ALL SELECT 'getsumopenremainders', (SELECT CONVERT(int, SUM(remainder)) FROM Member.STMEMBERPAY WHERE member_id = @member_id AND deleted IS NULL
                                              AND CONVERT(date, sub_begin) <= CONVERT(date, dbo.datenow())
                                              AND pay_id NOT IN (SELECT pay_id FROM General.STPAY WHERE check_remainder = 0));
    SELECT * FROM Member.STMEMBER WHERE member_id = @member_id;
    SELECT * FROM Member.STMEMBERPAY WHERE member_id = @member_id;
    SELECT * FROM Member.STMEMBERSUSPEND WHERE member_id = @member_id;
    IF @details = 1
    BEGIN
        SELECT * FROM Member.STMEMBERFILE WHERE member_id = @member_id;
        SELECT * FROM Member.STMEMBERATTACHMENT WHERE member_id = @member_id;
    END
END
GO

-- The member fingerprint templates that FingerPrintManager keeps for matching: those of the members of a club
-- (@owner, 0: every club), the newest first as the prints added later are put in front.
CREATE PROCEDURE dbo.GetFingerprints @owner int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT f.member_id, f.finger_sequence_no, f.template
    FROM Member.STMEMBERFINGERPRINT f
    WHERE f.member_id IN (SELECT member_id FROM Member.STMEMBER WHERE owner = @owner OR @owner = 0)
    ORDER BY f.finger_sequence_no DESC;
END
GO

-- A changed value of a parameter with logging on is kept in its history (ParameterHistoryWindow).
CREATE TRIGGER General.tr_STPARAMETER_history ON General.STPARAMETER AFTER UPDATE
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO General.STPARAMETERHISTORY (name, owner_id, created_on, created_by, old_value, new_value)
    SELECT i.name, i.owner_id, GETDATE(), i.last_modified_by, d.value, i.value
    FROM inserted i JOIN deleted d ON d.name = i.name AND d.owner_id = i.owner_id
    WHERE ISNULL(i.logging, 0) = 1 AND ISNULL(d.value, '') <> ISNULL(i.value, '');
END
GO

-- The sent items as the mail screen lists them: the subject (or an SMS's text) as text, and the name of
-- the member, employee or lead it went to.
CREATE VIEW [Planner].[STSENTITEMSOVERVIEW] AS
SELECT s.[message_out_id], ISNULL(s.[member_id], 0) AS [member_id], s.[emp_id], s.[sale_id], s.[invoice_id], s.[file_id],
       s.[owner_id], s.[recipient_address], s.[sent_on], s.[read_on],
       ISNULL(NULLIF(s.[subject], ''), s.[message]) AS [text],
       COALESCE(NULLIF(LTRIM(RTRIM(ISNULL(m.[surname], '') + ' ' + ISNULL(m.[name], ''))), ''),
                NULLIF(LTRIM(RTRIM(ISNULL(e.[firstname], '') + ' ' + ISNULL(e.[name], ''))), ''),
                NULLIF(LTRIM(RTRIM(ISNULL(l.[firstname], '') + ' ' + ISNULL(l.[lastname], ''))), '')) AS [fullname]
FROM [Planner].[STSENTITEMS] s
LEFT JOIN [Member].[STMEMBER] m ON m.[member_id] = s.[member_id] AND s.[member_id] > 0
LEFT JOIN [Employee].[STEMP] e ON e.[emp_id] = s.[emp_id] AND s.[emp_id] > 0
LEFT JOIN [Sales].[STSALE] l ON l.[sale_id] = s.[sale_id];
GO
