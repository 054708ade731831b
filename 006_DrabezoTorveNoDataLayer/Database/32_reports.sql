-- Procedures of the sales timeline (SalesReports of 004, shown by 003's SalesTimelineView and
-- SalesDrilldownWindow) and of the mailing statistics (MailCampaignStats of 004, shown by 003's
-- MailStatsPanel). Written from their callers. @todate is the exclusive end of the period; an empty
-- id list means no filter on it.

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
