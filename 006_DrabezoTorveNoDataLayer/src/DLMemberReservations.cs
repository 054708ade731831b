/*
 * Wraps a fixed set of parameterised T-SQL batches on member reservations. Each batch is joined as
 * needed to calendar, calendar group, plan set and member tables, and each sits behind one static
 * method that takes an open SqlConnection. Each method builds a chained AdapterParameters list and
 * hands it to Dapper's Execute, ExecuteScalar or ExecuteReader. Writes return the affected-row
 * count, and scalar reads turn a missing value or DBNull into a C# null. The methods share nothing
 * but the constant SQL strings and never open, close or dispose the connection, so they can be
 * called in any order. Several counts share a check-in window: the activity starts no later than
 * now plus some minutes, and its stop, sometimes plus a grace period, is still after now.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Dapper data access for member reservations (STMEMBERSET).
    /// </summary>
    public static class DLMemberReservations
    {
        /// <summary>
        /// Cancels every still-active reservation on one activity. The cancelled = 0 test keeps the
        /// first cancelled_on of rows cancelled earlier and keeps those rows out of the returned
        /// count.
        /// </summary>
        private const string CancelCalIdSql = "UPDATE    Member.STMEMBERSET\r\nSET              cancelled = 1, cancelled_on = @datenow\r\nWHERE     (cal_id = @cal_id) and cancelled = 0";
        private const string CancelUnpaidSql = "DECLARE @unpaid TABLE (member_id int, cal_id int);\r\nUPDATE       Member.STMEMBERSET\r\nSET                cancelled = 1, booking_status = @booking_status, cancelled_on = @now\r\nOUTPUT inserted.member_id, inserted.cal_id INTO @unpaid\r\nWHERE        (cancelled = 0) AND (log_type IN (4, 5, 6)) AND (amount_charged = 0) AND (amount > 0) AND (booked_on >= @from_booked_on) AND (booked_on < @until_booked_on);\r\n-- series: the sibling days were booked at 0 together with the unpaid anchor day, cancel them along\r\nUPDATE       s\r\nSET                cancelled = 1, booking_status = @booking_status, cancelled_on = @now\r\nFROM         Member.STMEMBERSET AS s INNER JOIN Planner.STCALENDAR AS c ON c.cal_id = s.cal_id INNER JOIN @unpaid AS u ON u.member_id = s.member_id AND u.cal_id = c.series_id\r\nWHERE        (s.cancelled = 0) AND (ISNULL(s.amount_charged, 0) = 0) AND (c.cal_id <> c.series_id)";
        /// <summary>
        /// A booking adds its quantity at moment d only when start_date &lt;= d &lt; stop_date, so
        /// one that ends exactly at this activity's start adds nothing. Example: activity
        /// 10:00-12:00 with bookings 9:00-10:30 for 3, 10:00-11:30 for 2 and 11:00-12:00 for 4. The
        /// moments are 10:00, 10:30, 11:00 and 11:30, because 9:00 and 12:00 fall outside. Their
        /// loads are 5, 2, 6 and 4, so 6 is returned. With no bookings, or an unknown cal_id, MAX
        /// is NULL and the CASE yields 0.
        /// </summary>
        private const string CheckMaxCapacityRoomSql = "-- Same result as dbo.F_CountBookingByRoomId(@cal_id), set-based instead of a cursor with one SUM per moment:\r\n-- the highest number of booked places in the room at any start/stop moment within this activity. The bookings\r\n-- of the overlapping activities are read once into @b (seek per activity on cal_id) and all moments use that.\r\n-- All calendar groups count: the room capacity is about people in the room, whatever they booked (16-10-2026,\r\n-- ticket 7592: kids zone and birthdays in the same room were each checked against their own group only).\r\n-- The start of this activity is always a moment, also when only an earlier activity is still running then.\r\nDECLARE @start_date datetime, @stop_date datetime, @room_id int;\r\nDECLARE @b TABLE (start_date datetime, stop_date datetime, quantity int);\r\nSELECT @room_id = room_id, @start_date = start_date, @stop_date = stop_date FROM Planner.STCALENDAR WHERE cal_id = @cal_id;\r\nINSERT INTO @b (start_date, stop_date, quantity)\r\nSELECT c.start_date, c.stop_date, s.quantity\r\nFROM Planner.STCALENDAR AS c INNER JOIN Member.STMEMBERSET AS s ON s.cal_id = c.cal_id\r\nWHERE (c.room_id = @room_id) AND (s.cancelled = 0) AND (c.deleted IS NULL)\r\n  AND (c.stop_date >= @start_date) AND (c.start_date < @stop_date)\r\n  AND ((c.start_date >= @start_date AND c.start_date < @stop_date)\r\n    OR (c.stop_date > @start_date AND c.stop_date <= @stop_date)\r\n    OR (c.start_date < @start_date AND c.stop_date > @stop_date));\r\nSELECT CASE WHEN MAX(x.q) > 0 THEN MAX(x.q) ELSE 0 END\r\nFROM (SELECT @start_date AS d UNION SELECT start_date FROM @b UNION SELECT stop_date FROM @b) AS p\r\nCROSS APPLY (SELECT SUM(b.quantity) AS q FROM @b AS b WHERE b.start_date <= p.d AND b.stop_date > p.d) AS x\r\nWHERE (p.d >= @start_date) AND (p.d < @stop_date);";
        private const string RoomBookingsBetweenSql = "SELECT c.room_id AS RoomId, c.start_date AS StartDate, c.stop_date AS StopDate, s.quantity AS Quantity\r\nFROM Planner.STCALENDAR AS c INNER JOIN Member.STMEMBERSET AS s ON s.cal_id = c.cal_id\r\nWHERE c.room_id IN @room_ids AND s.cancelled = 0 AND c.deleted IS NULL\r\n  AND c.stop_date >= @from_date AND c.start_date < @to_date";
        private const string ClearInvoiceSql = "UPDATE [Member].[STMEMBERSET] SET invoice_id = null WHERE invoice_id = @invoice_id";
        /// <summary>
        /// Credits are quantity times the plan set's visits_used: 2 places on an activity whose set
        /// uses 3 visits give 6. Only uncancelled, not-yet-present reservations count. The activity
        /// must start no later than now plus the check-in minutes, must not have stopped yet, and
        /// must be in a group with substract_visit = 1. DATEADD drops the fraction of the decimal
        /// minutes, so 7.9 adds 7 minutes. SUM over no rows is NULL.
        /// </summary>
        private const string CountCreditsToBeExtractedUponCheckInSql = "SELECT        SUM(a.quantity * b.visits_used) AS Expr1\r\nFROM            Member.STMEMBERSET AS a INNER JOIN\r\n                         Planner.STCALENDAR AS c ON a.cal_id = c.cal_id INNER JOIN\r\n                         Planner.STSET AS b ON c.plan_set_id = b.set_id\r\nWHERE        (a.cancelled = 0) AND (a.present = 0) AND (a.member_id = @member_id) AND (c.start_date <=\r\n                             (SELECT        DATEADD(n, @checkin_reservation_minutes, @now) AS Expr1)) AND (c.stop_date > @now) AND (c.cal_group_id IN\r\n                             (SELECT        cal_group_id\r\n                               FROM            Planner.STCALENDARGROUP\r\n                               WHERE        (substract_visit = 1))) AND (b.visits_used > 0)";
        private const string CountOtherReservationsBetweenDatesByMemberIdSql = "SELECT sum(quantity) \r\nFROM Member.STMEMBERSET, Planner.STCALENDAR\r\nwhere  Member.STMEMBERSET.cal_id = Planner.STCALENDAR.cal_id\r\nand Member.STMEMBERSET.cancelled = 0\r\nand Member.STMEMBERSET.member_id = @member_id\r\nand Planner.STCALENDAR.cal_id <> @cal_id\r\nand (\r\n(start_date BETWEEN @d1 AND @d2)  OR\r\n((stop_date > @d1) AND (stop_date <= @d2)) OR\r\n( (start_date < @d1) AND (stop_date > @d2))\r\n)";
        private const string CountPopupValueByCalIdSql = "SELECT     SUM(quantity) AS Expr1\r\nFROM         (SELECT     quantity\r\n                       FROM          Member.STMEMBERSET\r\n                       WHERE      (cal_id = @cal_id) AND (cancelled = 0) and (popup_id = @popup_id)\r\n                       UNION ALL select 0) derivedtbl_1";
        /// <summary>
        /// Same zero-row union: a member with no active places on the activity gets 0, not NULL.
        /// </summary>
        private const string CountReservationsByCalIdMemberIdSql = "SELECT     SUM(quantity) AS Expr1\r\nFROM         (SELECT     quantity\r\n                       FROM          Member.STMEMBERSET\r\n                       WHERE      (cal_id = @cal_id) AND (cancelled = 0) and (member_id = @member_id)\r\n                       UNION ALL select 0) derivedtbl_1";
        private const string CountReservationsFutureSql = "SELECT     COUNT(*) AS Expr1\r\nFROM         Member.STMEMBERSET\r\nWHERE     (member_id = @member_id) AND (cancelled = 0) AND (cal_id IN\r\n                          (SELECT     cal_id\r\n                            FROM          Planner.STCALENDAR\r\n                            WHERE      (stop_date > @now) and (@cal_group_id = 0 or cal_group_id = @cal_group_id)\r\n))";
        /// <summary>
        /// The activity starts no later than now plus the access minutes, and its stop plus the
        /// after minutes is still later than now. Example with now 18:00, access 30 and after 15:
        /// 18:20-19:20 counts (18:20 &lt;= 18:30) and 17:00-17:50 counts (17:50 + 15 = 18:05 &gt;
        /// 18:00). 16:00-17:40 does not (17:55). Places are summed over uncancelled reservations of
        /// every calendar group.
        /// </summary>
        private const string CountReservationsInConfiguredIntervalSql = "SELECT        SUM(quantity) AS Expr1\r\nFROM            Member.STMEMBERSET\r\nWHERE        (cancelled = 0) AND (member_id = @member_id) AND (cal_id IN\r\n                             (SELECT        cal_id\r\n                               FROM            Planner.STCALENDAR\r\n                               WHERE        (start_date <=\r\n                                                             (SELECT        DATEADD(n, @checkin_reservation_minutes_access, @now) AS Expr1)) AND\r\n                                                             ((SELECT        DATEADD(n, @checkin_reservation_minutes_after, STCALENDAR.stop_date) AS Expr1) > @now)))";
        private const string CountReservationsInPeriodByCalGroupIdSql = "SELECT     sum(Member.STMEMBERSET.quantity)\r\nFROM         Member.STMEMBERSET INNER JOIN\r\n                      Planner.STCALENDAR ON Member.STMEMBERSET.cal_id = Planner.STCALENDAR.cal_id\r\nWHERE     Member.STMEMBERSET.member_id = @member_id \r\nand Planner.STCALENDAR.start_date BETWEEN @d1 AND @d2 \r\nAND ((Planner.STCALENDAR.cal_group_id = @cal_group_id) or @cal_group_id = 0)\r\nand member.stmemberset.cancelled = 0\r\nand (pay_sequence is not null or @count_also_not_sub = 1)";
        private const string CountReservationsToBeSetPresentOnCheckinSql = "SELECT        SUM(quantity) AS Expr1\r\nFROM            Member.STMEMBERSET\r\nWHERE        (cancelled = 0) AND (present = 0) AND (member_id = @member_id) AND (cal_id IN\r\n                             (SELECT        cal_id\r\n                               FROM            Planner.STCALENDAR\r\n                               WHERE        (start_date <=\r\n                                                             (SELECT        DATEADD(n, @checkin_reservation_minutes, @now) AS Expr1)) AND\r\n                                                             ((SELECT        DATEADD(n, @checkin_reservation_minutes_after, STCALENDAR.stop_date) AS Expr1) > @now)))";
        /// <summary>
        /// Counts places rather than credits, with the uncancelled, not-present, window and group
        /// tests of CountCreditsToBeExtractedUponCheckInSql. There is no plan set join and no grace
        /// period after stop_date.
        /// </summary>
        private const string CountToSubstractVisitsSql = "SELECT     SUM(quantity)  \r\nFROM       Member.STMEMBERSET\r\nWHERE     cancelled = 0 \r\nAND\t present = 0\r\nAND          member_id = @member_id\r\nAND          cal_id in   (SELECT     cal_id\r\n                            FROM          Planner.STCALENDAR\r\n                            WHERE      start_date <= (select dateadd( \"n\", @checkin_reservation_minutes, @now)) and stop_date > @now\r\nAND             cal_group_id in (select cal_group_id FROM Planner.STcalendargroup where substract_visit = 1))";
        /// <summary>
        /// Ignores present and looks at groups with substract_visit_immediate = 1. An activity
        /// stays in the window until stop_date plus the after minutes has passed.
        /// </summary>
        private const string CountVisitsSubtractedUponReservationSql = " SELECT     SUM(quantity)  \r\nFROM       Member.STMEMBERSET\r\nWHERE     cancelled = 0 \r\nAND          member_id = @member_id\r\nAND          cal_id in   (SELECT     cal_id\r\n                            FROM          Planner.STCALENDAR\r\n                            WHERE      start_date <= DATEADD(n, @checkin_reservation_minutes, @now) and \r\n                           @now <  DATEADD(n, @checkin_reservation_minutes_after, stop_date)\r\nAND             cal_group_id in (select cal_group_id FROM Planner.STcalendargroup where substract_visit_immediate = 1))";
        /// <summary>
        /// Removes reservation rows, cancelled or not, but not the activities. It covers every
        /// activity whose start falls in date1..date2, both ends included, so an activity that
        /// started before date1 keeps its reservations.
        /// </summary>
        private const string DeleteAllSql = "DELETE \r\nFROM Member.STMEMBERSET \r\nwhere cal_id in \r\n(select cal_id FROM Planner.STCALENDAR where start_date >= @date1 and start_date <= @date2)";
        private const string HasLimitedAccessReservationsWithSubSql = "SELECT        COUNT(*) AS Expr1\r\nFROM            Member.STMEMBERSET\r\nWHERE        (member_id = @member_id) AND (cal_id IN\r\n                             (SELECT        cal_id\r\n                               FROM            Planner.STCALENDAR\r\n                               WHERE        (start_date <=\r\n                                                             (SELECT        DATEADD(n, @checkin_reservation_minutes, @now) AS Expr1)) AND (stop_date > @now) AND (cal_group_id IN\r\n                                                             (SELECT        cal_group_id\r\n                                                               FROM            Planner.STCALENDARGROUP AS a\r\n                                                               WHERE        (substract_visit_immediate = 1) AND EXISTS\r\n                                                                                             (SELECT        cal_group_id, sub_id, days_upfront, max_places_time_quantity, max_places_time_unit, max_reservations, cancel_until_min\r\n                                                                                               FROM            Planner.STCALENDARGROUPACCESS AS b\r\n                                                                                               WHERE        (a.cal_group_id = cal_group_id)) AND EXISTS\r\n                                                                                             (SELECT        cal_group_id, sub_id, days_upfront, max_places_time_quantity, max_places_time_unit, max_reservations, cancel_until_min\r\n                                                                                               FROM            Planner.STCALENDARGROUPACCESS AS c\r\n                                                                                               WHERE        (a.cal_group_id = cal_group_id) AND (sub_id = @sub_id))))))";
        private const string InsertLeadReservationSql = "DECLARE @inserted TABLE (set_sequence_no int)\r\nINSERT INTO Member.STMEMBERSET\r\n                         (booked_on, member_id, sale_id, name, quantity, cal_id, cancelled, log_type, present, created_by, booking_status, popup_answer, popup_id, note)\r\nOUTPUT inserted.set_sequence_no INTO @inserted\r\nVALUES        (@now,0,@sale_id,@name,@quantity,@cal_id,\r\n                         0,@log_type,@present,@created_by,@booking_status,@popup_answer,@popup_id,@note)\r\nSELECT set_sequence_no FROM @inserted";
        /// <summary>
        /// Changes only cal_id; quantity, amounts, status and presence stay as they were, and this
        /// statement does not look at room capacity.
        /// </summary>
        private const string MoveReservationSql = "UPDATE member.stmemberset\r\nset cal_id = @cal_id\r\nwhere set_sequence_no =@set_sequence_no";
        /// <summary>
        /// Takes the highest set_sequence_no among all the member's reservations, cancelled ones
        /// included. MAX over no rows is NULL.
        /// </summary>
        private const string SelectLastReservationIdSql = "SELECT        max(Member.STMEMBERSET.set_sequence_no)\r\nFROM            Member.STMEMBERSET \r\nWHERE        (Member.STMEMBERSET.member_id = @member_id)";
        private const string SelectPointsSql = "SELECT   points\r\nFROM     Member.STMEMBERSET \r\nWHERE   set_sequence_no = @id";
        /// <summary>
        /// Writes the charge and the status together. Once amount_charged is above 0, the row no
        /// longer matches the amount_charged = 0 test of CancelUnpaidSql.
        /// </summary>
        private const string UpdateAmountChargedSql = "UPDATE       Member.STMEMBERSET\r\nSET                amount_charged = @amount_charged, booking_status = @booking_status\r\nWHERE        (set_sequence_no = @set_sequence_no)";
        private const string UpdateConfirmationSql = "UPDATE member.stmemberset set confirmation = @date where set_sequence_no = @id ";
        /// <summary>
        /// Stores the payment order id and its URL on one reservation in a single update.
        /// </summary>
        private const string UpdateOrderIdSql = "UPDATE member.stmemberset\r\nset web_order_id = @order_id, pay_order_url = @url\r\nwhere set_sequence_no = @id";
        private const string UpdatePointsSql = "UPDATE    Member.STMEMBERSET\r\nSET              points = @points \r\nWHERE     (set_sequence_no = @set_sequence_no)";
        private const string UpdateQuantitySql = "UPDATE Member.STMemberSET \r\nSET quantity = @quantity\r\nWHERE (set_sequence_no = @set_sequence_no) ";
        private const string UpdateVisitsUsedSql = "UPDATE       Member.STMEMBERSET\r\nSET                visits_used = @visits_used\r\nWHERE        (set_sequence_no = @set_sequence_no)";
        private const string FillByStartCalGroupSql = "-- The activities in the period first, then their reservations through the cal_id index: joined directly, SQL Server\r\n-- scanned every reservation of the club (Sampleclub 60k reads per call instead of a few thousand).\r\nSET NOCOUNT ON;\r\nDECLARE @cal TABLE (cal_id int PRIMARY KEY);\r\nINSERT INTO @cal (cal_id)\r\nSELECT cal_id FROM Planner.STCALENDAR\r\nWHERE (stop_date >= @d1) AND (start_date <= @d2) AND (@cal_group_id = 0 OR cal_group_id = @cal_group_id);\r\nSELECT        s.set_sequence_no, s.booked_on, s.member_id, s.name, s.quantity, s.cal_id, s.cancelled, s.present, c.start_date, c.stop_date, c.cal_description, s.log_type, s.cancelled_on, c.cost, s.ticket_printed, s.amount_charged, \r\n                         s.refunded, s.points, s.visits_used, s.pay_sequence, c.room_id, c.cal_emp_id, s.web_order_id, s.created_by, s.reminder_sent, s.confirmation, c.cal_group_id, s.spot, s.booking_status, s.popup_answer, s.popup_id, \r\n                         s.invoice_id, s.pay_order_url, s.amount, s.note, m.street, m.city, m.zip, m.birthday, m.telephone_nbr, m.mobile_nbr, m.email_address, m.info_1, m.info_2, m.info_3, m.info_4, m.info_5, m.info_6, m.info_7, m.info_8, m.info_9, \r\n                         m.info_10, m.info_11, m.info_12, m.info_13, m.info_14, m.info_15, m.info_16, m.info_17, m.info_18, m.info_19, m.info_20, m.info_21, m.info_22, m.info_23, m.info_24, m.info_25, m.info_26, m.info_27, m.info_28, m.info_29, \r\n                         m.info_30, s.amount_refunded, s.cancel_reason_id, s.cancel_reason, s.sale_id, s.set_price_id, s.booking_group_id\r\nFROM @cal AS k INNER JOIN\r\n                         Member.STMEMBERSET AS s ON s.cal_id = k.cal_id INNER JOIN\r\n                         Planner.STCALENDAR AS c ON c.cal_id = k.cal_id LEFT OUTER JOIN\r\n                         Member.STMEMBER AS m ON s.member_id = m.member_id;";

        /// <summary>
        /// Returns how many reservations were cancelled, 0 when the activity had none left active.
        /// datenow is passed as given; the method does not read the clock.
        /// </summary>
        public static int CancelCalId(
                    SqlConnection aConnection,
                    System.DateTime? datenow,
                    int cal_id)
        {
            return aConnection.Execute(
                    CancelCalIdSql,
                    param: new AdapterParameters()
                    .Add("@datenow", SqlDbType.DateTime, 8, datenow, 0, 0)
                    .Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Runs both cancellation steps in one round trip. The caller picks the booking window and
        /// the status text written to every cancelled row, including series siblings.
        /// </summary>
        public static int CancelUnpaid(
                    SqlConnection aConnection,
                    string booking_status,
                    System.DateTime? now,
                    System.DateTime? from_booked_on,
                    System.DateTime? until_booked_on)
        {
            return aConnection.Execute(
                    CancelUnpaidSql,
                    param: new AdapterParameters()
                    .Add("@booking_status", SqlDbType.NVarChar, 250, booking_status, 0, 0)
                    .Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
                    .Add("@from_booked_on", SqlDbType.DateTime, 8, from_booked_on, 0, 0)
                    .Add("@until_booked_on", SqlDbType.DateTime, 8, until_booked_on, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Returns the peak number of booked places in the activity's room as the boxed scalar.
        /// Because the SQL turns an empty result into 0, the null branch is reached only if
        /// ExecuteScalar returns nothing.
        /// </summary>
        public static object CheckMaxCapacityRoom(
                    SqlConnection aConnection,
                    int cal_id)
        {
            object lVal = aConnection.ExecuteScalar(
                    CheckMaxCapacityRoomSql,
                    param: new AdapterParameters()
                    .Add("@cal_id", SqlDbType.Int, 0, cal_id, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Removes duplicate ids and turns a null sequence into an empty list. With no ids the
        /// method returns an empty list without a round trip, so the IN clause is never sent empty.
        /// Dapper expands the id list from the anonymous object, and the command timeout is 60
        /// seconds.
        /// </summary>
        public static System.Collections.Generic.List<RoomBookingSpan> RoomBookingsBetween(
                    SqlConnection aConnection,
                    System.Collections.Generic.IEnumerable<int> aRoomIds,
                    System.DateTime aFrom,
                    System.DateTime aTo)
        {
            var lRoomIds = (aRoomIds == null ? null : aRoomIds.Distinct().ToList())
                    ?? new System.Collections.Generic.List<int>();
            if (lRoomIds.Count == 0) { return new System.Collections.Generic.List<RoomBookingSpan>(); }
            return aConnection.Query<RoomBookingSpan>(RoomBookingsBetweenSql,
                    new { room_ids = lRoomIds, from_date = aFrom, to_date = aTo }, commandTimeout: 60).ToList();
        }

        /// <summary>
        /// Returns how many reservations were detached from the invoice.
        /// </summary>
        public static int ClearInvoice(
                    SqlConnection aConnection,
                    System.Nullable<int> invoice_id)
        {
            return aConnection.Execute(
                    ClearInvoiceSql,
                    param: new AdapterParameters()
                    .Add("@invoice_id", SqlDbType.Int, 4, invoice_id, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Returns the boxed SUM, or null when no reservation qualifies, since SUM then gives
        /// DBNull.
        /// </summary>
        public static object CountCreditsToBeExtractedUponCheckIn(
                    SqlConnection aConnection,
                    int member_id,
                    System.DateTime now,
                    decimal checkin_reservation_minutes)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountCreditsToBeExtractedUponCheckInSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
                    .Add("@checkin_reservation_minutes", SqlDbType.Decimal, 0, checkin_reservation_minutes, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Returns null, not 0, when the member has no other overlapping reservation, so callers
        /// need a null check before using the sum.
        /// </summary>
        public static object CountOtherReservationsBetweenDatesByMemberId(
                    SqlConnection aConnection,
                    int member_id,
                    int cal_id,
                    System.DateTime d1,
                    System.DateTime d2)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountOtherReservationsBetweenDatesByMemberIdSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0)
                    .Add("@d1", SqlDbType.DateTime, 8, d1, 0, 0)
                    .Add("@d2", SqlDbType.DateTime, 8, d2, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Casts straight to int. The SQL always yields a number, so null comes back only if
        /// ExecuteScalar returns nothing.
        /// </summary>
        public static System.Nullable<int> CountPopupValueByCalId(
                    SqlConnection aConnection,
                    int cal_id,
                    System.Nullable<int> popup_id)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountPopupValueByCalIdSql,
                    param: new AdapterParameters()
                    .Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0)
                    .Add("@popup_id", SqlDbType.Int, 4, popup_id, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return (int)lVal; }
            else { return null; }
        }

        /// <summary>
        /// Gives the member's active places on one activity, 0 when there are none.
        /// </summary>
        public static System.Nullable<int> CountReservationsByCalIdMemberId(
                    SqlConnection aConnection,
                    int cal_id,
                    int member_id)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountReservationsByCalIdMemberIdSql,
                    param: new AdapterParameters()
                    .Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0)
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return (int)lVal; }
            else { return null; }
        }

        /// <summary>
        /// Returns the boxed row count, 0 when the member has no reservation on an activity still
        /// to end.
        /// </summary>
        public static object CountReservationsFuture(
                    SqlConnection aConnection,
                    int member_id,
                    System.DateTime now,
                    int cal_group_id)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountReservationsFutureSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
                    .Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Returns null when no uncancelled reservation falls in the window.
        /// </summary>
        public static object CountReservationsInConfiguredInterval(
                    SqlConnection aConnection,
                    int member_id,
                    System.DateTime now,
                    decimal checkin_reservation_minutes_access,
                    decimal checkin_reservation_minutes_after)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountReservationsInConfiguredIntervalSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@now", SqlDbType.DateTime, 1024, now, 0, 0)
                    .Add("@checkin_reservation_minutes_access", SqlDbType.Decimal, 0, checkin_reservation_minutes_access, 0, 0)
                    .Add("@checkin_reservation_minutes_after", SqlDbType.Decimal, 0, checkin_reservation_minutes_after, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// A null count_also_not_sub is rejected with ArgumentNullException before any database
        /// call. Callers pass a string that converts to a number, such as "0" or "1".
        /// </summary>
        public static object CountReservationsInPeriodByCalGroupId(
                    SqlConnection aConnection,
                    int member_id,
                    System.DateTime d1,
                    System.DateTime d2,
                    int cal_group_id,
                    string count_also_not_sub)
        {
            if (count_also_not_sub == null)
            {
                throw new System.ArgumentNullException("count_also_not_sub");
            }
            object lVal = aConnection.ExecuteScalar(
                    CountReservationsInPeriodByCalGroupIdSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@d1", SqlDbType.DateTime, 8, d1, 0, 0)
                    .Add("@d2", SqlDbType.DateTime, 8, d2, 0, 0)
                    .Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0)
                    .Add("@count_also_not_sub", SqlDbType.VarChar, 1024, count_also_not_sub, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Gives the places still to be marked present at check-in, or null when none are left.
        /// </summary>
        public static object CountReservationsToBeSetPresentOnCheckin(
                    SqlConnection aConnection,
                    int member_id,
                    System.DateTime now,
                    decimal checkin_reservation_minutes,
                    decimal checkin_reservation_minutes_after)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountReservationsToBeSetPresentOnCheckinSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@now", SqlDbType.DateTime, 1024, now, 0, 0)
                    .Add("@checkin_reservation_minutes", SqlDbType.Decimal, 0, checkin_reservation_minutes, 0, 0)
                    .Add("@checkin_reservation_minutes_after", SqlDbType.Decimal, 0, checkin_reservation_minutes_after, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Gives the places on uncancelled, not-present reservations that will cost a visit at
        /// check-in, or null when there are none.
        /// </summary>
        public static object CountToSubstractVisits(
                    SqlConnection aConnection,
                    int member_id,
                    System.DateTime now,
                    decimal checkin_reservation_minutes)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountToSubstractVisitsSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
                    .Add("@checkin_reservation_minutes", SqlDbType.Decimal, 0, checkin_reservation_minutes, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// The parameter order differs from the other counts: the minutes come before now, so
        /// positional callers must keep this order.
        /// </summary>
        public static object CountVisitsSubtractedUponReservation(
                    SqlConnection aConnection,
                    int member_id,
                    decimal checkin_reservation_minutes,
                    System.DateTime now,
                    decimal checkin_reservation_minutes_after)
        {
            object lVal = aConnection.ExecuteScalar(
                    CountVisitsSubtractedUponReservationSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@checkin_reservation_minutes", SqlDbType.Decimal, 8, checkin_reservation_minutes, 23, 3)
                    .Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
                    .Add("@checkin_reservation_minutes_after", SqlDbType.Decimal, 0, checkin_reservation_minutes_after, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Returns the number of reservation rows deleted.
        /// </summary>
        public static int DeleteAll(
                    SqlConnection aConnection,
                    System.DateTime date1,
                    System.DateTime date2)
        {
            return aConnection.Execute(
                    DeleteAllSql,
                    param: new AdapterParameters()
                    .Add("@date1", SqlDbType.DateTime, 8, date1, 0, 0)
                    .Add("@date2", SqlDbType.DateTime, 8, date2, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Returns the boxed count, 0 when nothing matches.
        /// </summary>
        public static object HasLimitedAccessReservationsWithSub(
                    SqlConnection aConnection,
                    int member_id,
                    System.DateTime now,
                    decimal checkin_reservation_minutes,
                    int sub_id)
        {
            object lVal = aConnection.ExecuteScalar(
                    HasLimitedAccessReservationsWithSubSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0)
                    .Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
                    .Add("@checkin_reservation_minutes", SqlDbType.Decimal, 0, checkin_reservation_minutes, 0, 0)
                    .Add("@sub_id", SqlDbType.Int, 4, sub_id, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Returns the new set_sequence_no as a boxed value from the batch's final SELECT, or null
        /// if none comes back. member_id is fixed to 0 in the SQL, so no member is passed in.
        /// </summary>
        public static object InsertLeadReservation(
                    SqlConnection aConnection,
                    System.Nullable<System.DateTime> now,
                    System.Nullable<int> sale_id,
                    string name,
                    int quantity,
                    int cal_id,
                    int log_type,
                    bool present,
                    string created_by,
                    string booking_status,
                    string popup_answer,
                    System.Nullable<int> popup_id,
                    string note)
        {
            object lVal = aConnection.ExecuteScalar(
                    InsertLeadReservationSql,
                    param: new AdapterParameters()
                    .Add("@now", SqlDbType.DateTime, 8, now, 0, 0)
                    .Add("@sale_id", SqlDbType.Int, 4, sale_id, 0, 0)
                    .Add("@name", SqlDbType.NVarChar, 50, name, 0, 0)
                    .Add("@quantity", SqlDbType.Int, 4, quantity, 0, 0)
                    .Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0)
                    .Add("@log_type", SqlDbType.Int, 4, log_type, 0, 0)
                    .Add("@present", SqlDbType.Bit, 1, present, 0, 0)
                    .Add("@created_by", SqlDbType.NVarChar, 100, created_by, 0, 0)
                    .Add("@booking_status", SqlDbType.NVarChar, 250, booking_status, 0, 0)
                    .Add("@popup_answer", SqlDbType.NVarChar, 100, popup_answer, 0, 0)
                    .Add("@popup_id", SqlDbType.Int, 4, popup_id, 0, 0)
                    .Add("@note", SqlDbType.NVarChar, int.MaxValue, note, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        /// <summary>
        /// Returns 0 when no row has that set_sequence_no.
        /// </summary>
        public static int MoveReservation(
                    SqlConnection aConnection,
                    int cal_id,
                    int set_sequence_no)
        {
            return aConnection.Execute(
                    MoveReservationSql,
                    param: new AdapterParameters()
                    .Add("@cal_id", SqlDbType.Int, 4, cal_id, 0, 0)
                    .Add("@set_sequence_no", SqlDbType.Int, 4, set_sequence_no, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Returns null when the member has no reservation at all.
        /// </summary>
        public static System.Nullable<int> SelectLastReservationId(
                    SqlConnection aConnection,
                    int member_id)
        {
            object lVal = aConnection.ExecuteScalar(
                    SelectLastReservationIdSql,
                    param: new AdapterParameters()
                    .Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return (int)lVal; }
            else { return null; }
        }

        /// <summary>
        /// Returns null both for an unknown id and for a reservation whose points column is NULL.
        /// </summary>
        public static System.Nullable<int> SelectPoints(
                    SqlConnection aConnection,
                    int id)
        {
            object lVal = aConnection.ExecuteScalar(
                    SelectPointsSql,
                    param: new AdapterParameters()
                    .Add("@id", SqlDbType.Int, 4, id, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return (int)lVal; }
            else { return null; }
        }

        /// <summary>
        /// Returns 0 when no row has that set_sequence_no, leaving charge and status unchanged.
        /// </summary>
        public static int UpdateAmountCharged(
                    SqlConnection aConnection,
                    System.Nullable<decimal> amount_charged,
                    string booking_status,
                    int set_sequence_no)
        {
            return aConnection.Execute(
                    UpdateAmountChargedSql,
                    param: new AdapterParameters()
                    .Add("@amount_charged", SqlDbType.Decimal, 9, amount_charged, 10, 2)
                    .Add("@booking_status", SqlDbType.NVarChar, 250, booking_status, 0, 0)
                    .Add("@set_sequence_no", SqlDbType.Int, 4, set_sequence_no, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Returns 0 when no row has that id.
        /// </summary>
        public static int UpdateConfirmation(
                    SqlConnection aConnection,
                    System.Nullable<System.DateTime> date,
                    int id)
        {
            return aConnection.Execute(
                    UpdateConfirmationSql,
                    param: new AdapterParameters()
                    .Add("@date", SqlDbType.DateTime, 8, date, 0, 0)
                    .Add("@id", SqlDbType.Int, 4, id, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Returns 0 when no row has that id; order id and URL are written together or not at all.
        /// </summary>
        public static int UpdateOrderId(
                    SqlConnection aConnection,
                    System.Nullable<int> order_id,
                    string url,
                    int id)
        {
            return aConnection.Execute(
                    UpdateOrderIdSql,
                    param: new AdapterParameters()
                    .Add("@order_id", SqlDbType.Int, 4, order_id, 0, 0)
                    .Add("@url", SqlDbType.NVarChar, int.MaxValue, url, 0, 0)
                    .Add("@id", SqlDbType.Int, 4, id, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Returns 0 when no row has that set_sequence_no.
        /// </summary>
        public static int UpdatePoints(
                    SqlConnection aConnection,
                    System.Nullable<int> points,
                    int set_sequence_no)
        {
            return aConnection.Execute(
                    UpdatePointsSql,
                    param: new AdapterParameters()
                    .Add("@points", SqlDbType.Int, 4, points, 0, 0)
                    .Add("@set_sequence_no", SqlDbType.Int, 4, set_sequence_no, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Overwrites the place count of one reservation. The sums and room-capacity counts in this
        /// class read quantity, so they change with it.
        /// </summary>
        public static int UpdateQuantity(
                    SqlConnection aConnection,
                    int quantity,
                    int set_sequence_no)
        {
            return aConnection.Execute(
                    UpdateQuantitySql,
                    param: new AdapterParameters()
                    .Add("@quantity", SqlDbType.Int, 4, quantity, 0, 0)
                    .Add("@set_sequence_no", SqlDbType.Int, 4, set_sequence_no, 0, 0),
                    commandType: CommandType.Text
             );
        }

        /// <summary>
        /// Runs the UPDATE through ExecuteScalar. An UPDATE produces no result set, so the value is
        /// null and the method returns null whether or not a row changed.
        /// </summary>
        public static object UpdateVisitsUsed(
                    SqlConnection aConnection,
                    System.Nullable<int> visits_used,
                    int set_sequence_no)
        {
            object lVal = aConnection.ExecuteScalar(
                    UpdateVisitsUsedSql,
                    param: new AdapterParameters()
                    .Add("@visits_used", SqlDbType.Int, 4, visits_used, 0, 0)
                    .Add("@set_sequence_no", SqlDbType.Int, 4, set_sequence_no, 0, 0),
                    commandType: CommandType.Text
             );
            if (lVal != null && !(lVal is System.DBNull)) { return lVal; }
            else { return null; }
        }

        public static int FillByStartCalGroup(
                    SqlConnection aConnection,
                    DLMember.STMEMBERSETDataTable aTable,
                    System.DateTime d1,
                    System.DateTime d2,
                    int cal_group_id)
        {
            // Clearing first keeps rows from an earlier fill out of this result.
            aTable.Clear();
            using (System.Data.IDataReader lReader = aConnection.ExecuteReader(
                     FillByStartCalGroupSql,
                     param: new AdapterParameters()
                     .Add("@d1", SqlDbType.DateTime, 8, d1, 0, 0)
                     .Add("@d2", SqlDbType.DateTime, 8, d2, 0, 0)
                     .Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id, 0, 0),
                     commandType: CommandType.Text))
            {
                // DataTable.Load reads the whole result set into aTable, and the using block
                // disposes the reader after it. The returned count is the table's row count after
                // the load.
                aTable.Load(lReader);
                return aTable.Rows.Count;
            }
        }

    }
}
