-- Procedures of the sales timeline (SalesReports of 004, shown by 003's SalesTimelineView and
-- SalesDrilldownWindow) and of the mailing statistics (MailCampaignStats of 004, shown by 003's
-- MailStatsPanel). Written from their callers. @todate is the exclusive end of the period; an empty
-- id list means no filter on it; @prospect_source, @sale_source and @funnel_stage filter the lead
-- (Sales.STSALE prospect_source, sale_source, status).

-- Results per day: per result type (ischild 0) and result (ischild 1) the finished steps of the
-- leads of the chosen clubs and employees, and the rows the timeline builds on: -1 planned hours
-- (Employee.STSCHEDULE, unit hours), -4 entered prospects, -3 reached prospects, -6 appointments,
-- -5 tours held with -51 the ones the prospect showed up to, -10 appointments after a reached call,
-- -7 sign-ups on the day of a tour and -9 sign-ups after a tour.
CREATE PROCEDURE dbo.GetLeadsReport @result_types dbo.IdTableType READONLY, @owner_ids dbo.IdTableType READONLY,
    @employee_ids dbo.IdTableType READONLY, @fromdate datetime, @todate datetime,
    @prospect_source nvarchar(250) = NULL, @sale_source int = NULL, @funnel_stage nvarchar(250) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @no_types int = (SELECT COUNT(*) FROM @result_types);
    DECLARE @no_owners int = (SELECT COUNT(*) FROM @owner_ids);
    DECLARE @no_emps int = (SELECT COUNT(*) FROM @employee_ids);

    CREATE TABLE #leads (sale_id int, created_on datetime NULL, emp_id int NULL);
    INSERT INTO #leads (sale_id, created_on, emp_id)
    SELECT s.sale_id, s.created_on, s.emp_id
    FROM Sales.STSALE s
    WHERE (@no_owners = 0 OR s.owner_id IN (SELECT ID FROM @owner_ids))
      AND (@prospect_source IS NULL OR s.prospect_source = @prospect_source)
      AND (@sale_source IS NULL OR s.sale_source = @sale_source)
      AND (@funnel_stage IS NULL OR s.status = @funnel_stage);

    CREATE TABLE #steps (sale_id int, finished_date datetime, day datetime, result_id int NULL, result_type int NULL,
        is_reached bit, is_appointment bit, is_show_up bit, is_signup bit, is_tour bit);
    INSERT INTO #steps (sale_id, finished_date, day, result_id, result_type, is_reached, is_appointment, is_show_up, is_signup, is_tour)
    SELECT ss.sale_id, ss.finished_date, CONVERT(date, ss.finished_date), ss.result_id, r.result_type,
           ISNULL(r.is_reached, 0), ISNULL(r.is_appointment, 0), ISNULL(r.is_show_up, 0), ISNULL(r.is_signup, 0), ISNULL(st.is_tour_execution, 0)
    FROM Sales.STSALESTEP ss
    JOIN #leads l ON l.sale_id = ss.sale_id
    LEFT JOIN Sales.STSTEPRESULT r ON r.result_id = ss.result_id
    LEFT JOIN Sales.STSTEP st ON st.step_id = ss.step_id
    WHERE ss.cancelled = 0 AND ss.finished_date >= CONVERT(date, @fromdate) AND ss.finished_date < CONVERT(date, @todate)
      AND (@no_emps = 0 OR ss.finished_by_emp_id IN (SELECT ID FROM @employee_ids));

    CREATE TABLE #report (result_type int, result_id int NULL, ischild int, description nvarchar(max) NULL, unit nvarchar(20),
        parent_result_id int NULL, is_appt_source int, day datetime NULL, cnt decimal(18, 2) NULL);

    -- Every chosen result type, also without steps (a row without a day).
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT t.result_type, NULL, 0, t.description, 'count', NULL, 0, NULL, NULL
    FROM Sales.STSTEPRESULTTYPE t
    WHERE (@no_types = 0 OR t.result_type IN (SELECT ID FROM @result_types))
      AND NOT EXISTS (SELECT 1 FROM #steps st WHERE st.result_type = t.result_type);
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT st.result_type, NULL, 0, (SELECT t.description FROM Sales.STSTEPRESULTTYPE t WHERE t.result_type = st.result_type),
           'count', NULL, 0, st.day, COUNT(*)
    FROM #steps st
    WHERE st.result_type IS NOT NULL AND (@no_types = 0 OR st.result_type IN (SELECT ID FROM @result_types))
    GROUP BY st.result_type, st.day;
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT st.result_type, st.result_id, 1, (SELECT r.description FROM Sales.STSTEPRESULT r WHERE r.result_id = st.result_id),
           'count', NULL, MAX(CONVERT(int, st.is_appointment)), st.day, COUNT(*)
    FROM #steps st
    WHERE st.result_type IS NOT NULL AND (@no_types = 0 OR st.result_type IN (SELECT ID FROM @result_types))
    GROUP BY st.result_type, st.result_id, st.day;

    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -1, -1, 0, 'lblPlannedHours', 'hours', NULL, 0, CONVERT(date, sc.start_date), SUM(DATEDIFF(minute, sc.start_date, sc.stop_date)) / 60.0
    FROM Employee.STSCHEDULE sc
    WHERE sc.schedule_type = 1 AND sc.start_date >= CONVERT(date, @fromdate) AND sc.start_date < CONVERT(date, @todate)
      AND (@no_owners = 0 OR sc.owner_id IN (SELECT ID FROM @owner_ids))
      AND (@no_emps = 0 OR sc.emp_id IN (SELECT ID FROM @employee_ids))
    GROUP BY CONVERT(date, sc.start_date);

    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -4, -4, 0, 'lblEnteredProspects', 'count', NULL, 0, CONVERT(date, l.created_on), COUNT(*)
    FROM #leads l
    WHERE l.created_on >= CONVERT(date, @fromdate) AND l.created_on < CONVERT(date, @todate)
      AND (@no_emps = 0 OR l.emp_id IN (SELECT ID FROM @employee_ids))
    GROUP BY CONVERT(date, l.created_on);
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -3, -3, 0, 'lblReachedProspects', 'count', NULL, 0, day, COUNT(DISTINCT sale_id) FROM #steps WHERE is_reached = 1 GROUP BY day;
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -6, -6, 0, 'lblAppointmentsFirstTour', 'count', NULL, 0, day, COUNT(*) FROM #steps WHERE is_appointment = 1 GROUP BY day;
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -5, -5, 0, 'lblFirstTours', 'count', NULL, 0, day, COUNT(*) FROM #steps WHERE is_tour = 1 GROUP BY day;
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -5, -51, 1, 'lblTourShowUp', 'count', NULL, 0, day, COUNT(*) FROM #steps WHERE is_tour = 1 AND is_show_up = 1 GROUP BY day;
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -10, -10, 0, 'lblAppointmentRate', 'count', NULL, 0, day, COUNT(*) FROM #steps WHERE is_reached = 1 AND is_appointment = 1 GROUP BY day;
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -7, -7, 0, 'lblDirectCloseRate', 'count', NULL, 0, su.day, COUNT(*)
    FROM #steps su
    WHERE su.is_signup = 1
      AND EXISTS (SELECT 1 FROM #steps tr WHERE tr.sale_id = su.sale_id AND tr.is_tour = 1 AND tr.day = su.day)
    GROUP BY su.day;
    INSERT INTO #report (result_type, result_id, ischild, description, unit, parent_result_id, is_appt_source, day, cnt)
    SELECT -9, -9, 0, 'lblFinalCloseRate', 'count', NULL, 0, su.day, COUNT(*)
    FROM #steps su
    WHERE su.is_signup = 1
      AND EXISTS (SELECT 1 FROM Sales.STSALESTEP tr JOIN Sales.STSTEP st ON st.step_id = tr.step_id
                  WHERE tr.sale_id = su.sale_id AND tr.cancelled = 0 AND st.is_tour_execution = 1 AND tr.finished_date <= su.finished_date)
    GROUP BY su.day;

    SELECT rp.result_type, rp.result_id, rp.ischild, rp.description, rp.unit, rp.parent_result_id, rp.is_appt_source, rp.day, rp.cnt
    FROM #report rp
    ORDER BY CASE rp.result_type WHEN -1 THEN 0 WHEN -4 THEN 1 WHEN -3 THEN 3 WHEN -6 THEN 4 WHEN -5 THEN 5
                              WHEN -10 THEN 6 WHEN -9 THEN 7 WHEN -7 THEN 8 ELSE 2 END,
             (SELECT ISNULL(t.reporting_seq_no, t.result_type) FROM Sales.STSTEPRESULTTYPE t WHERE t.result_type = rp.result_type),
             rp.result_type, rp.ischild, rp.result_id, rp.day;
END
GO

-- The finished steps behind one figure of GetLeadsReport: of a result type (@parent_result_type
-- above 0, with @result_type one result of it) or of a row the report adds (-3 reached, -6
-- appointments, -5 tours with -51 the show-ups, -10 appointments after a reached call, -7 and -9
-- sign-ups after a tour), on @day or in the period. For -4 the leads entered, one row each.
CREATE PROCEDURE dbo.GetLeadsDrilldown @parent_result_type int, @result_type int, @day datetime,
    @fromdate datetime, @todate datetime, @owner_ids dbo.IdTableType READONLY, @employee_ids dbo.IdTableType READONLY,
    @prospect_source nvarchar(250) = NULL, @sale_source int = NULL, @funnel_stage nvarchar(250) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @no_owners int = (SELECT COUNT(*) FROM @owner_ids);
    DECLARE @no_emps int = (SELECT COUNT(*) FROM @employee_ids);
    DECLARE @from datetime = CONVERT(date, ISNULL(@day, @fromdate));
    DECLARE @to datetime = CASE WHEN @day IS NULL THEN CONVERT(date, @todate) ELSE DATEADD(day, 1, CONVERT(date, @day)) END;

    SELECT s.sale_id, LTRIM(RTRIM(ISNULL(s.firstname, '') + ' ' + ISNULL(s.lastname, ''))) AS lead_name, ss.finished_date,
           s.prospect_source AS sales_source, s.prospect_sub_source AS sales_sub_source,
           st.description AS step_description, r.description AS result_description, ss.finished_by_emp_id
    FROM Sales.STSALESTEP ss
    JOIN Sales.STSALE s ON s.sale_id = ss.sale_id
    LEFT JOIN Sales.STSTEPRESULT r ON r.result_id = ss.result_id
    LEFT JOIN Sales.STSTEP st ON st.step_id = ss.step_id
    WHERE @parent_result_type <> -4
      AND ss.cancelled = 0 AND ss.finished_date >= @from AND ss.finished_date < @to
      AND (@no_owners = 0 OR s.owner_id IN (SELECT ID FROM @owner_ids))
      AND (@no_emps = 0 OR ss.finished_by_emp_id IN (SELECT ID FROM @employee_ids))
      AND (@prospect_source IS NULL OR s.prospect_source = @prospect_source)
      AND (@sale_source IS NULL OR s.sale_source = @sale_source)
      AND (@funnel_stage IS NULL OR s.status = @funnel_stage)
      AND ((@parent_result_type > 0 AND r.result_type = @parent_result_type AND (@result_type IS NULL OR ss.result_id = @result_type))
        OR (@parent_result_type = -3 AND r.is_reached = 1)
        OR (@parent_result_type = -6 AND r.is_appointment = 1)
        OR (@parent_result_type = -5 AND st.is_tour_execution = 1 AND (ISNULL(@result_type, -5) <> -51 OR r.is_show_up = 1))
        OR (@parent_result_type = -10 AND r.is_reached = 1 AND r.is_appointment = 1)
        OR (@parent_result_type = -7 AND r.is_signup = 1
            AND EXISTS (SELECT 1 FROM Sales.STSALESTEP tr JOIN Sales.STSTEP tst ON tst.step_id = tr.step_id
                        WHERE tr.sale_id = ss.sale_id AND tr.cancelled = 0 AND tst.is_tour_execution = 1
                          AND CONVERT(date, tr.finished_date) = CONVERT(date, ss.finished_date)))
        OR (@parent_result_type = -9 AND r.is_signup = 1
            AND EXISTS (SELECT 1 FROM Sales.STSALESTEP tr JOIN Sales.STSTEP tst ON tst.step_id = tr.step_id
                        WHERE tr.sale_id = ss.sale_id AND tr.cancelled = 0 AND tst.is_tour_execution = 1
                          AND tr.finished_date <= ss.finished_date)))
    UNION ALL
    SELECT s.sale_id, LTRIM(RTRIM(ISNULL(s.firstname, '') + ' ' + ISNULL(s.lastname, ''))), s.created_on,
           s.prospect_source, s.prospect_sub_source, NULL, NULL, s.emp_id
    FROM Sales.STSALE s
    WHERE @parent_result_type = -4
      AND s.created_on >= @from AND s.created_on < @to
      AND (@no_owners = 0 OR s.owner_id IN (SELECT ID FROM @owner_ids))
      AND (@no_emps = 0 OR s.emp_id IN (SELECT ID FROM @employee_ids))
      AND (@prospect_source IS NULL OR s.prospect_source = @prospect_source)
      AND (@sale_source IS NULL OR s.sale_source = @sale_source)
      AND (@funnel_stage IS NULL OR s.status = @funnel_stage)
    ORDER BY 3;
END
GO

-- The members that the leads of one figure of GetLeadsReport became (the leads that
-- GetLeadsDrilldown lists for the same figure): their membership lines sold in the period.
CREATE PROCEDURE dbo.GetInscriptionsDrilldown @parent_result_type int, @result_type int, @day datetime,
    @fromdate datetime, @todate datetime, @owner_ids dbo.IdTableType READONLY, @employee_ids dbo.IdTableType READONLY,
    @prospect_source nvarchar(250) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @no_owners int = (SELECT COUNT(*) FROM @owner_ids);
    DECLARE @no_emps int = (SELECT COUNT(*) FROM @employee_ids);
    DECLARE @from datetime = CONVERT(date, ISNULL(@day, @fromdate));
    DECLARE @to datetime = CASE WHEN @day IS NULL THEN CONVERT(date, @todate) ELSE DATEADD(day, 1, CONVERT(date, @day)) END;

    CREATE TABLE #leads (sale_id int);
    INSERT INTO #leads (sale_id)
    SELECT ss.sale_id
    FROM Sales.STSALESTEP ss
    JOIN Sales.STSALE s ON s.sale_id = ss.sale_id
    LEFT JOIN Sales.STSTEPRESULT r ON r.result_id = ss.result_id
    LEFT JOIN Sales.STSTEP st ON st.step_id = ss.step_id
    WHERE @parent_result_type <> -4
      AND ss.cancelled = 0 AND ss.finished_date >= @from AND ss.finished_date < @to
      AND (@no_owners = 0 OR s.owner_id IN (SELECT ID FROM @owner_ids))
      AND (@no_emps = 0 OR ss.finished_by_emp_id IN (SELECT ID FROM @employee_ids))
      AND (@prospect_source IS NULL OR s.prospect_source = @prospect_source)
      AND ((@parent_result_type > 0 AND r.result_type = @parent_result_type AND (@result_type IS NULL OR ss.result_id = @result_type))
        OR (@parent_result_type = -3 AND r.is_reached = 1)
        OR (@parent_result_type = -6 AND r.is_appointment = 1)
        OR (@parent_result_type = -5 AND st.is_tour_execution = 1 AND (ISNULL(@result_type, -5) <> -51 OR r.is_show_up = 1))
        OR (@parent_result_type = -10 AND r.is_reached = 1 AND r.is_appointment = 1)
        OR (@parent_result_type = -7 AND r.is_signup = 1
            AND EXISTS (SELECT 1 FROM Sales.STSALESTEP tr JOIN Sales.STSTEP tst ON tst.step_id = tr.step_id
                        WHERE tr.sale_id = ss.sale_id AND tr.cancelled = 0 AND tst.is_tour_execution = 1
                          AND CONVERT(date, tr.finished_date) = CONVERT(date, ss.finished_date)))
        OR (@parent_result_type = -9 AND r.is_signup = 1
            AND EXISTS (SELECT 1 FROM Sales.STSALESTEP tr JOIN Sales.STSTEP tst ON tst.step_id = tr.step_id
                        WHERE tr.sale_id = ss.sale_id AND tr.cancelled = 0 AND tst.is_tour_execution = 1
                          AND tr.finished_date <= ss.finished_date)));
    INSERT INTO #leads (sale_id)
    SELECT s.sale_id
    FROM Sales.STSALE s
    WHERE @parent_result_type = -4
      AND s.created_on >= @from AND s.created_on < @to
      AND (@no_owners = 0 OR s.owner_id IN (SELECT ID FROM @owner_ids))
      AND (@no_emps = 0 OR s.emp_id IN (SELECT ID FROM @employee_ids))
      AND (@prospect_source IS NULL OR s.prospect_source = @prospect_source);

    SELECT mp.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS member_name,
           ISNULL(mp.description, su.description) AS subscription_description, mp.sub_begin AS subscription_begin,
           mp.amount AS subscription_amount
    FROM Member.STMEMBERPAY mp
    JOIN Member.STMEMBER m ON m.member_id = mp.member_id
    LEFT JOIN Member.STSUB su ON su.sub_id = mp.sub_id
    WHERE mp.deleted IS NULL AND mp.sub_type IN (1, 2)
      AND mp.created_on >= CONVERT(date, @fromdate) AND mp.created_on < CONVERT(date, @todate)
      AND mp.member_id IN (SELECT s.member_id FROM Sales.STSALE s WHERE s.sale_id IN (SELECT sale_id FROM #leads))
    ORDER BY mp.sub_begin, mp.member_id;
END
GO

-- The planned working hours (Employee.STSCHEDULE, type 1) behind the -1 row of GetLeadsReport, on
-- @day or in the period, of the chosen clubs and employees.
CREATE PROCEDURE dbo.GetPlannedHoursDrilldown @day datetime, @fromdate datetime, @todate datetime,
    @owner_ids dbo.IdTableType READONLY, @employee_ids dbo.IdTableType READONLY
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @no_owners int = (SELECT COUNT(*) FROM @owner_ids);
    DECLARE @no_emps int = (SELECT COUNT(*) FROM @employee_ids);
    DECLARE @from datetime = CONVERT(date, ISNULL(@day, @fromdate));
    DECLARE @to datetime = CASE WHEN @day IS NULL THEN CONVERT(date, @todate) ELSE DATEADD(day, 1, CONVERT(date, @day)) END;

    SELECT sc.schedule_id, sc.emp_id, sc.start_date, sc.stop_date, sc.description, sc.owner_id
    FROM Employee.STSCHEDULE sc
    WHERE sc.schedule_type = 1 AND sc.start_date >= @from AND sc.start_date < @to
      AND (@no_owners = 0 OR sc.owner_id IN (SELECT ID FROM @owner_ids))
      AND (@no_emps = 0 OR sc.emp_id IN (SELECT ID FROM @employee_ids))
    ORDER BY sc.start_date, sc.emp_id;
END
GO

-- The statistics of one mailing: the sent items (Planner.STSENTITEMS) with the subject and template
-- of @message_out_id sent within @window_hours of it. First the summary (recipients, members,
-- opens, whether the mail carried the read beacon), then per metric the members that did it after
-- the send (within @window_days, else until now), split by whether they opened the mail, and with
-- @include_recipients = 1 one row per member.
CREATE PROCEDURE dbo.GetMailCampaignStats @message_out_id int, @window_days int, @window_hours int, @include_recipients int
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @subject nvarchar(250), @sent datetime, @email_id int;
    SELECT @subject = subject, @sent = sent_on, @email_id = email_id FROM Planner.STSENTITEMS WHERE message_out_id = @message_out_id;

    CREATE TABLE #sent (message_out_id int, member_id int NULL, recipient_address nvarchar(max) NULL, sent_on datetime NULL,
        read_on datetime NULL, message nvarchar(max) NULL);
    INSERT INTO #sent (message_out_id, member_id, recipient_address, sent_on, read_on, message)
    SELECT message_out_id, member_id, recipient_address, sent_on, read_on, message
    FROM Planner.STSENTITEMS
    WHERE ISNULL(subject, '') = ISNULL(@subject, '') AND ISNULL(email_id, 0) = ISNULL(@email_id, 0)
      AND sent_on >= DATEADD(hour, -@window_hours, @sent) AND sent_on <= DATEADD(hour, @window_hours, @sent);

    DECLARE @from datetime = (SELECT MIN(sent_on) FROM #sent);
    DECLARE @to datetime = CASE WHEN @window_days IS NULL THEN NULL ELSE DATEADD(day, @window_days, @from) END;
    DECLARE @until datetime = ISNULL(@to, DATEADD(day, 1, GETDATE()));

    CREATE TABLE #base (member_id int, email_address nvarchar(max) NULL, sent_on datetime NULL, read_on datetime NULL);
    INSERT INTO #base (member_id, email_address, sent_on, read_on)
    SELECT member_id, MAX(recipient_address), MIN(sent_on), MIN(read_on)
    FROM #sent
    WHERE member_id IS NOT NULL
    GROUP BY member_id;
    UPDATE #base SET read_on = NULL WHERE read_on >= @until;

    CREATE TABLE #rcp (member_id int, email_address nvarchar(max) NULL, sent_on datetime NULL, read_on datetime NULL, opened int,
        was_online int, checkins int, reservations int, sub_amount decimal(18, 4) NULL, did_sub int, did_subnew int,
        purchase_amount decimal(18, 2) NULL, did_purchase int, webshop_amount decimal(18, 2) NULL, did_webshop int);
    INSERT INTO #rcp (member_id, email_address, sent_on, read_on, opened, was_online, checkins, reservations, sub_amount, did_sub, did_subnew,
        purchase_amount, did_purchase, webshop_amount, did_webshop)
    SELECT b.member_id, b.email_address, b.sent_on, b.read_on, CASE WHEN b.read_on IS NULL THEN 0 ELSE 1 END,
        CASE WHEN EXISTS (SELECT 1 FROM General.STLOGIN l WHERE l.member_id = b.member_id AND l.success = 1
                          AND l.created_on >= @from AND l.created_on < @until) THEN 1 ELSE 0 END,
        (SELECT COUNT(*) FROM Member.STMEMBERLOG v WHERE v.member_id = b.member_id AND v.visit_date >= @from AND v.visit_date < @until),
        (SELECT COUNT(*) FROM Member.STMEMBERSET ms WHERE ms.member_id = b.member_id AND ms.cancelled = 0
            AND ms.booked_on >= @from AND ms.booked_on < @until),
        (SELECT SUM(mp.amount) FROM Member.STMEMBERPAY mp WHERE mp.member_id = b.member_id AND mp.deleted IS NULL
            AND mp.sub_type IN (1, 2) AND mp.created_on >= @from AND mp.created_on < @until),
        CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERPAY mp WHERE mp.member_id = b.member_id AND mp.deleted IS NULL
                          AND mp.sub_type IN (1, 2) AND mp.created_on >= @from AND mp.created_on < @until) THEN 1 ELSE 0 END,
        CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERPAY mp WHERE mp.member_id = b.member_id AND mp.deleted IS NULL
                          AND mp.sub_type IN (1, 2) AND mp.created_on >= @from AND mp.created_on < @until)
              AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY mp WHERE mp.member_id = b.member_id AND mp.deleted IS NULL
                          AND mp.sub_type IN (1, 2) AND mp.created_on < @from AND (mp.sub_end IS NULL OR mp.sub_end >= CONVERT(date, @from)))
             THEN 1 ELSE 0 END,
        (SELECT SUM(bi.amount) FROM Pos.STBILL bi WHERE bi.member_id = b.member_id AND bi.created_on >= @from AND bi.created_on < @until),
        CASE WHEN EXISTS (SELECT 1 FROM Pos.STBILL bi WHERE bi.member_id = b.member_id AND bi.created_on >= @from AND bi.created_on < @until) THEN 1 ELSE 0 END,
        (SELECT SUM(o.total_amount) FROM Pos.STSALESORDER o WHERE o.member_id = b.member_id AND o.order_date >= @from AND o.order_date < @until),
        CASE WHEN EXISTS (SELECT 1 FROM Pos.STSALESORDER o WHERE o.member_id = b.member_id AND o.order_date >= @from AND o.order_date < @until) THEN 1 ELSE 0 END
    FROM #base b;

    SELECT @subject AS subject, @from AS first_sent, (SELECT MAX(sent_on) FROM #sent) AS last_sent,
           (SELECT COUNT(*) FROM #sent) AS sent_rows, (SELECT COUNT(*) FROM #rcp) AS members,
           CASE WHEN EXISTS (SELECT 1 FROM #sent WHERE read_on IS NOT NULL OR message LIKE '%EmailBeacon?id=%') THEN 1 ELSE 0 END AS tracked,
           (SELECT COUNT(*) FROM #rcp WHERE opened = 1) AS opened,
           (SELECT COUNT(*) FROM #rcp WHERE opened = 1 AND read_on < DATEADD(hour, 24, sent_on)) AS opened_24h,
           (SELECT COUNT(*) FROM #rcp WHERE opened = 1 AND read_on < DATEADD(day, 7, sent_on)) AS opened_7d,
           (SELECT AVG(DATEDIFF(minute, sent_on, read_on)) FROM #rcp WHERE opened = 1) AS avg_open_minutes,
           @from AS window_from, @to AS window_to;

    SELECT 'ONLINE' AS code, SUM(was_online) AS members, SUM(was_online * opened) AS opened, SUM(was_online * (1 - opened)) AS not_opened, NULL AS amount FROM #rcp
    UNION ALL SELECT 'CHECKIN', SUM(CASE WHEN checkins > 0 THEN 1 ELSE 0 END), SUM(CASE WHEN checkins > 0 THEN opened ELSE 0 END),
                     SUM(CASE WHEN checkins > 0 THEN 1 - opened ELSE 0 END), SUM(checkins) FROM #rcp
    UNION ALL SELECT 'RESERVATION', SUM(CASE WHEN reservations > 0 THEN 1 ELSE 0 END), SUM(CASE WHEN reservations > 0 THEN opened ELSE 0 END),
                     SUM(CASE WHEN reservations > 0 THEN 1 - opened ELSE 0 END), SUM(reservations) FROM #rcp
    UNION ALL SELECT 'SUB', SUM(did_sub), SUM(did_sub * opened), SUM(did_sub * (1 - opened)), SUM(sub_amount) FROM #rcp
    UNION ALL SELECT 'SUBNEW', SUM(did_subnew), SUM(did_subnew * opened), SUM(did_subnew * (1 - opened)), NULL FROM #rcp
    UNION ALL SELECT 'PURCHASE', SUM(did_purchase), SUM(did_purchase * opened), SUM(did_purchase * (1 - opened)), SUM(purchase_amount) FROM #rcp
    UNION ALL SELECT 'WEBSHOP', SUM(did_webshop), SUM(did_webshop * opened), SUM(did_webshop * (1 - opened)), SUM(webshop_amount) FROM #rcp;

    IF @include_recipients = 1
        SELECT r.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) AS fullname, r.email_address, r.sent_on, r.read_on,
               r.was_online, CASE WHEN r.checkins > 0 THEN 1 ELSE 0 END AS did_checkin, CASE WHEN r.reservations > 0 THEN 1 ELSE 0 END AS did_reserve,
               r.did_sub, r.did_subnew, r.did_purchase, r.did_webshop,
               ISNULL(r.purchase_amount, 0) + ISNULL(r.webshop_amount, 0) AS spent
        FROM #rcp r
        LEFT JOIN Member.STMEMBER m ON m.member_id = r.member_id
        ORDER BY fullname;
END
GO
