CREATE TYPE dbo.IdTableType AS TABLE (ID int NOT NULL);
GO
CREATE SEQUENCE dbo.TicketNoSequence AS bigint START WITH 1 INCREMENT BY 1;
GO
CREATE SEQUENCE dbo.FileIdSequence AS bigint START WITH 1 INCREMENT BY 1;
GO
-- The club's local date and time.
CREATE FUNCTION dbo.datenow() RETURNS datetime
AS
BEGIN
    RETURN GETDATE();
END
GO
-- Whether activity @cal_id switches a light (ClubServer's court lights): not cancelled, and its room
-- or its set has a relay contact.
CREATE FUNCTION dbo.F_SHOW_LIGHT(@cal_id int) RETURNS bit
AS
BEGIN
    RETURN (SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM Planner.STCALENDAR c
        LEFT JOIN Planner.STROOM r ON r.room_id = c.room_id LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id
        WHERE c.cal_id = @cal_id AND c.cancelled = 0 AND (ISNULL(r.contact_nbr, 0) > 0 OR ISNULL(s.contact_nbr, 0) > 0));
END
GO
-- Whether the modem on @comport may send outbox message @message_id (ClubServer's fill for a local
-- modem): one modem per database here, so every queued message may go through it.
CREATE FUNCTION dbo.f_send_sms(@message_id int, @comport varchar(1024)) RETURNS bit
AS
BEGIN
    RETURN 1;
END
GO
-- A member's full name, first name first (as Member.FullName).
CREATE FUNCTION dbo.GETNAME(@member_id int) RETURNS nvarchar(510)
AS
BEGIN
    RETURN (SELECT LTRIM(RTRIM(ISNULL(surname, '') + ' ' + ISNULL(name, ''))) FROM Member.STMEMBER WHERE member_id = @member_id);
END
GO
-- The description of step result type @result_type; a lead's sale_source is numbered as the result types.
CREATE FUNCTION Sales.GETRESULTTYPENAME(@result_type int) RETURNS nvarchar(max)
AS
BEGIN
    RETURN (SELECT description FROM Sales.STSTEPRESULTTYPE WHERE result_type = @result_type);
END
GO
-- The places booked on a calendar item: the quantities of its reservations that are not cancelled.
CREATE FUNCTION dbo.GETCALBOOKINGS(@cal_id int) RETURNS int
AS
BEGIN
    RETURN (SELECT ISNULL(SUM(ISNULL(quantity, 1)), 0) FROM Member.STMEMBERSET WHERE cal_id = @cal_id AND cancelled = 0);
END
GO
-- A club's own check whether member @member_id may use function @function (Member.HasAccessFunction);
-- a database without such rules grants none.
CREATE FUNCTION dbo.F_HasAccessFunction(@member_id int, @function nvarchar(100)) RETURNS int
AS
BEGIN
    RETURN 0;
END
GO
-- The value of a club's own column on the invoice index for invoice @invoice_id (caption: parameter
-- invoice_cst_column_text); a database without such a column gives none.
CREATE FUNCTION dbo.invoice_cst_column_text(@invoice_id int) RETURNS nvarchar(250)
AS
BEGIN
    RETURN NULL;
END
GO
-- A club's own check of sales order @order_id before it is saved (parameter pre_function_salesorder):
-- the text of the objection, empty when the order passes; a database without such rules passes every order.
CREATE FUNCTION dbo.CheckOrder(@order_id int) RETURNS nvarchar(250)
AS
BEGIN
    RETURN '';
END
GO
