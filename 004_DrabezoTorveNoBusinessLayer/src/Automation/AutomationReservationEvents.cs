/*
 * Turns reservation and waitlist changes into queued automation triggers, and reads reservation
 * data back for previews and message merge fields. Each public event method (Booked, Cancelled,
 * Attended, Promoted, Moved, Waitlisted) checks its inputs and the automation module. It then
 * loads the row with a JSON payload built from the shared SQL fragments below and passes it to
 * Queue, which routes it to the member queue or the lead queue. The *Latest variants only know a
 * member and a calendar entry, so they look up the highest matching sequence number and delegate
 * to the single-row method. Every event method catches and logs its own exceptions, so none of
 * them throws to its caller. DryRunCandidates, PayloadFor, GetTimes and ResolveFieldCodes are
 * read-only lookups built on the same joins.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
  // The reservation trigger family.
  public static class AutomationReservationEvents
  {
    internal const string WaitPayloadSelect =
      "(SELECT w.set_sequence_no AS waitId, c.cal_id AS calId, c.cal_group_id AS calGroupId,\n" +
      "        LEFT(c.plan_set_id, 50) AS setId, s.group_id AS setGroupId,\n" +
      "        CONVERT(varchar(16), c.start_date, 126) AS startsAt, CONVERT(varchar(16), c.stop_date, 126) AS endsAt,\n" +
      "        c.room_id AS roomId, c.cal_emp_id AS empId, w.log_type AS source, @param AS param\n" +
      "    FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)";

    /// <summary>
    /// The inner joins mean a waitlist row whose calendar entry or calendar group is missing yields
    /// no row at all. The group alias g is what supplies owner_id to callers.
    /// </summary>
    internal const string WaitFrom =
      "Member.STMEMBERSETWAIT w\nINNER JOIN Planner.STCALENDAR c ON c.cal_id = w.cal_id\nINNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id\nLEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id";

    /// <summary>
    /// Same shape as the waitlist payload, plus price, payment and attendance fields. paid is 1
    /// when the amount is null or 0, when the charged amount covers it, or when any visits were
    /// used. For example, amount 20, charged 10 and no visits gives 0. minutesBeforeStart is only
    /// set for a cancellation that has a timestamp: cancelled at 09:00 for a 10:30 start gives 90,
    /// and a cancel after the start gives a negative value. FOR JSON leaves out properties whose
    /// value is NULL.
    /// </summary>
    internal const string PayloadSelect =
      "(SELECT ms.set_sequence_no AS resId, c.cal_id AS calId, c.cal_group_id AS calGroupId,\n" +
      "        LEFT(c.plan_set_id, 50) AS setId, s.group_id AS setGroupId,\n" +
      "        CONVERT(varchar(16), c.start_date, 126) AS startsAt, CONVERT(varchar(16), c.stop_date, 126) AS endsAt,\n" +
      "        c.room_id AS roomId, c.cal_emp_id AS empId, ms.log_type AS source, ms.amount AS price,\n" +
      "        CAST(CASE WHEN ISNULL(ms.amount, 0) = 0 OR ISNULL(ms.amount_charged, 0) >= ms.amount OR ISNULL(ms.visits_used, 0) > 0 THEN 1 ELSE 0 END AS bit) AS paid,\n" +
      "        ms.cancelled_by AS cancelledBy, CONVERT(varchar(16), ms.cancelled_on, 126) AS cancelledAt,\n" +
      "        CASE WHEN ms.cancelled = 1 AND ms.cancelled_on IS NOT NULL THEN DATEDIFF(minute, ms.cancelled_on, c.start_date) END AS minutesBeforeStart,\n" +
      "        CAST(ISNULL(ms.present, 0) AS bit) AS present, @param AS param\n" +
      "    FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)";

    /// <summary>
    /// Reservation counterpart of WaitFrom, keyed on ms; it shares the same inner-join rule and the
    /// same g alias for the owner.
    /// </summary>
    internal const string ReservationFrom =
      "Member.STMEMBERSET ms\nINNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id\nINNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id\nLEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id";

    private const string RunActivityFrom =
      "Planner.STCALENDAR c\nINNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id\nLEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id\nLEFT JOIN Member.STMEMBERSET ms ON ms.set_sequence_no = @id AND @id > 0";

    private const string RunActivityWhere =
      "c.cal_id = CASE WHEN @id > 0 THEN (SELECT x.cal_id FROM Member.STMEMBERSET x WHERE x.set_sequence_no = @id) ELSE @cal_id END";

    /// <summary>
    /// Trigger codes 600 to 699 form the reservation family. The check is numeric, so any value in
    /// that range counts, whether or not it has a named enum member.
    /// </summary>
    public static bool IsReservationTrigger(AutomationTriggerType aType) => (int)aType >= 600 && (int)aType < 700;
    /// <summary>
    /// Overload for trigger types stored as plain integers.
    /// </summary>
    public static bool IsReservationTrigger(int aType) => IsReservationTrigger((AutomationTriggerType)aType);

    /// <summary>
    /// Reservation triggers outside 610 to 614 inclusive. For example, 609 gives true, 612 false,
    /// 615 true and 700 false.
    /// </summary>
    public static bool SupportsLeads(int aType) => IsReservationTrigger(aType) && (aType < 610 || aType > 614);

    // Judged by member history, so a leads run would never complete.
    public static bool IsMemberLevel(AutomationTriggerType aType) => aType == AutomationTriggerType.NoShowsWithinDays || aType == AutomationTriggerType.LateCancelsWithinDays;

    // A threshold belongs to the event it lowers it to - this is what the plan decomposes into.
    public static AutomationTriggerType DerivedFrom(AutomationTriggerType aType) =>
      aType == AutomationTriggerType.NoShowsWithinDays ? AutomationTriggerType.ReservationNoShow
      : aType == AutomationTriggerType.LateCancelsWithinDays ? AutomationTriggerType.ReservationCancelledByMember
      : AutomationTriggerType.None;

    // The event that re-decides a pending deferral like one of these.
    public static AutomationTriggerType DerivedListener(AutomationTriggerType aEvent) =>
      aEvent == AutomationTriggerType.ReservationNoShow ? AutomationTriggerType.NoShowsWithinDays
      : aEvent == AutomationTriggerType.ReservationCancelledByMember ? AutomationTriggerType.LateCancelsWithinDays
      : AutomationTriggerType.None;

    /// <summary>
    /// True only for the seven types listed. All other types, including the threshold types and
    /// ReservationBeforeStart, give false.
    /// </summary>
    public static bool AnswersAction(AutomationTriggerType aType) =>
      aType == AutomationTriggerType.ReservationMade || aType == AutomationTriggerType.ReservationCancelledByMember
      || aType == AutomationTriggerType.FirstReservation || aType == AutomationTriggerType.WaitlistJoined
      || aType == AutomationTriggerType.WaitlistPromoted
      || aType == AutomationTriggerType.WaitlistExpired || aType == AutomationTriggerType.ReservationMoved;

    /// <summary>
    /// True for exactly three trigger types and false for every other.
    /// </summary>
    public static bool AlwaysDelivers(AutomationTriggerType aType) => aType == AutomationTriggerType.ReservationBeforeStart || aType == AutomationTriggerType.WaitlistPromoted || aType == AutomationTriggerType.ActivityCancelledByClub;

    /// <summary>
    /// Fans one booking out into up to four triggers, in this order: ReservationMade always, then
    /// FirstReservation, WaitlistPromoted and ReservationMilestone when their conditions hold. All
    /// four share the same loaded event, so the row is read only once.
    /// </summary>
    public static void Booked(ConnectedUser aConnectedUser, int aSetSequenceNo)
    {
      try
      {
        // The module check runs before Load here. Cancelled does it in the opposite order.
        if (aConnectedUser == null || aSetSequenceNo <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        ReservationEvent vEvent = Load(aConnectedUser, aSetSequenceNo, null);
        if (vEvent == null) return;
        Queue(aConnectedUser, vEvent, AutomationTriggerType.ReservationMade);
        // ReservationsEver counts the non-cancelled reservations of the same member, or of the
        // same sale lead that has no member, including this one. A member whose only earlier
        // booking was cancelled therefore counts 1 again, and FirstReservation fires again.
        if (vEvent.ReservationsEver == 1) Queue(aConnectedUser, vEvent, AutomationTriggerType.FirstReservation);
        // A source (log_type) of 5 is the same value the WaitlistPromoted dry-run query filters
        // on, so the live and preview paths agree. Promoted skips these rows so the trigger is not
        // queued twice.
        if (vEvent.Source == 5) Queue(aConnectedUser, vEvent, AutomationTriggerType.WaitlistPromoted);
        // Only members get a milestone; lead bookings never do. WithCount builds a separate event,
        // so the payloads already queued above carry no count.
        if (vEvent.MemberId > 0) Queue(aConnectedUser, WithCount(vEvent), AutomationTriggerType.ReservationMilestone);
      }
      catch (Exception ex)
      {
        // The logging call is wrapped as well, so a failure to log is swallowed too.
        try { aConnectedUser?.InsertLoggingError(ex, false, "Booked", "AutomationReservationEvents.Booked " + aSetSequenceNo); } catch { }
      }
    }

    /// <summary>
    /// Serves callers that know only the member and the calendar entry. Leads cannot use this path,
    /// because aMemberId must be positive.
    /// </summary>
    public static void BookedLatest(ConnectedUser aConnectedUser, int aMemberId, int aCalId)
    {
      try
      {
        if (aConnectedUser == null || aMemberId <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        using SqlConnection vConn = aConnectedUser.GetConnection();
        using SqlCommand vCmd = new SqlCommand("SELECT MAX(set_sequence_no) FROM Member.STMEMBERSET WHERE member_id = @member_id AND cal_id = @cal_id", vConn) { CommandTimeout = 30 };
        vCmd.Parameters.AddWithValue("@member_id", aMemberId);
        vCmd.Parameters.AddWithValue("@cal_id", aCalId);
        // MAX over no rows returns DBNull, which fails the int pattern, so nothing is queued when
        // the member has no reservation on that entry.
        if (vCmd.ExecuteScalar() is int vId) Booked(aConnectedUser, vId);
      }
      catch (Exception ex)
      {
        try { aConnectedUser?.InsertLoggingError(ex, false, "BookedLatest", "AutomationReservationEvents.BookedLatest member " + aMemberId + " cal " + aCalId); } catch { }
      }
    }

    public static void Cancelled(ConnectedUser aConnectedUser, int aSetSequenceNo, ReservationCancelledBy aBy)
    {
      try
      {
        // The module check is deliberately left out here so Load can still record who cancelled.
        if (aConnectedUser == null || aSetSequenceNo <= 0) return;
        // Load writes cancelled_by before reading, so a disabled module still needs a committed source - 0 would be read as a member cancel.
        ReservationEvent vEvent = Load(aConnectedUser, aSetSequenceNo, aBy);
        // A missing row, or a disabled module, stops processing after cancelled_by has already
        // been written.
        if (vEvent == null || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        // Open runs are closed before the cancel trigger is queued. For an aBy that is neither
        // Member nor Club, runs are still closed but no trigger is queued.
        CloseRunsOfCancelledReservation(aConnectedUser, aSetSequenceNo);
        if (aBy == ReservationCancelledBy.Member) Queue(aConnectedUser, vEvent, AutomationTriggerType.ReservationCancelledByMember);
        else if (aBy == ReservationCancelledBy.Club) Queue(aConnectedUser, vEvent, AutomationTriggerType.ActivityCancelledByClub);
      }
      catch (Exception ex)
      {
        try { aConnectedUser?.InsertLoggingError(ex, false, "Cancelled", "AutomationReservationEvents.Cancelled " + aSetSequenceNo); } catch { }
      }
    }

    /// <summary>
    /// Queues ReservationAttended at most once per check-in sequence. Load reports whether the
    /// trigger queue already holds an attended entry for this reservation, and a repeat call that
    /// sees one does nothing.
    /// </summary>
    public static void Attended(ConnectedUser aConnectedUser, int aSetSequenceNo)
    {
      try
      {
        if (aConnectedUser == null || aSetSequenceNo <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        ReservationEvent vEvent = Load(aConnectedUser, aSetSequenceNo, null);
        if (vEvent == null || vEvent.AttendQueued) return;
        Queue(aConnectedUser, vEvent, AutomationTriggerType.ReservationAttended);
      }
      catch (Exception ex)
      {
        try { aConnectedUser?.InsertLoggingError(ex, false, "Attended", "AutomationReservationEvents.Attended " + aSetSequenceNo); } catch { }
      }
    }

    // Pending runs of the reservation-triggered family for this reservation become moot.
    private static void CloseRunsOfCancelledReservation(ConnectedUser aConnectedUser, int aSetSequenceNo)
    {
      using SqlConnection vConn = aConnectedUser.GetConnection();
      using SqlCommand vCmd = new SqlCommand(
        "\nDECLARE @closed TABLE (run_id int, owner_id int);\n\n" +
        "UPDATE r SET status = 2, next_run_on = NULL, finished_on = @now, exit_reason = @reason\n" +
        "OUTPUT inserted.run_id, inserted.owner_id INTO @closed\n" +
        "FROM Automation.STAUTOMATIONRUN r\nINNER JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id\n" +
        "WHERE r.ref_id = @id AND r.status = 0 AND a.trigger_type IN (@made, @attended, @first, @before, @promoted, @moved);\n\n" +
        "INSERT INTO Automation.STAUTOMATIONRUNSTEP (owner_id, run_id, node_id, step_type, executed_on, status, detail)\n" +
        "SELECT c.owner_id, c.run_id, '', 'engine', @now, 0, @reason FROM @closed c;", vConn) { CommandTimeout = 30 };
      // In one batch, the command closes the pending (status 0) runs whose ref_id is this
      // reservation and whose automation uses one of the six trigger types bound below. Each is
      // set to status 2, with a finish time and a reason. OUTPUT captures the closed run ids so
      // that one engine step carrying the same reason can be written per run. Runs started by
      // cancel, no-show, threshold or waitlist triggers are left untouched.
      vCmd.Parameters.AddWithValue("@id", aSetSequenceNo);
      vCmd.Parameters.AddWithValue("@now", aConnectedUser.Now);
      // The same text is stored both as the run's exit reason and as the step detail.
      vCmd.Parameters.AddWithValue("@reason", "Exited early: the reservation was cancelled");
      vCmd.Parameters.AddWithValue("@made", (int)AutomationTriggerType.ReservationMade);
      vCmd.Parameters.AddWithValue("@attended", (int)AutomationTriggerType.ReservationAttended);
      vCmd.Parameters.AddWithValue("@first", (int)AutomationTriggerType.FirstReservation);
      vCmd.Parameters.AddWithValue("@before", (int)AutomationTriggerType.ReservationBeforeStart);
      vCmd.Parameters.AddWithValue("@promoted", (int)AutomationTriggerType.WaitlistPromoted);
      vCmd.Parameters.AddWithValue("@moved", (int)AutomationTriggerType.ReservationMoved);
      // Any SQL error here propagates to Cancelled's catch, and no trigger is queued for that
      // cancellation.
      vCmd.ExecuteNonQuery();
    }

    public static void Promoted(ConnectedUser aConnectedUser, int aSetSequenceNo)
    {
      try
      {
        if (aConnectedUser == null || aSetSequenceNo <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        ReservationEvent vEvent = Load(aConnectedUser, aSetSequenceNo, null);
        // Rows with source 5 already got WaitlistPromoted from Booked. Skipping them means
        // PromotedLatest, which calls both methods, queues exactly one WaitlistPromoted whatever
        // the source.
        if (vEvent != null && vEvent.Source != 5) Queue(aConnectedUser, vEvent, AutomationTriggerType.WaitlistPromoted);
      }
      catch (Exception ex)
      {
        try { aConnectedUser?.InsertLoggingError(ex, false, "Promoted", "AutomationReservationEvents.Promoted " + aSetSequenceNo); } catch { }
      }
    }

    /// <summary>
    /// Uses the same MAX lookup as BookedLatest, then runs the full booking fan-out followed by the
    /// promotion trigger for that sequence number.
    /// </summary>
    public static void PromotedLatest(ConnectedUser aConnectedUser, int aMemberId, int aCalId)
    {
      try
      {
        if (aConnectedUser == null || aMemberId <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        using SqlConnection vConn = aConnectedUser.GetConnection();
        using SqlCommand vCmd = new SqlCommand("SELECT MAX(set_sequence_no) FROM Member.STMEMBERSET WHERE member_id = @member_id AND cal_id = @cal_id", vConn) { CommandTimeout = 30 };
        vCmd.Parameters.AddWithValue("@member_id", aMemberId);
        vCmd.Parameters.AddWithValue("@cal_id", aCalId);
        if (vCmd.ExecuteScalar() is int vId)
        {
          Booked(aConnectedUser, vId);
          Promoted(aConnectedUser, vId);
        }
      }
      catch (Exception ex)
      {
        try { aConnectedUser?.InsertLoggingError(ex, false, "PromotedLatest", "AutomationReservationEvents.PromotedLatest member " + aMemberId); } catch { }
      }
    }

    /// <summary>
    /// Rebuilds the JSON payload for one reservation, or for one waitlist row when aWaitlist is
    /// true. The row must belong to the given person: matched by member_id when aMemberId is
    /// positive, otherwise by sale_id. The method returns null when nothing matches.
    /// </summary>
    public static string PayloadFor(ConnectedUser aConnectedUser, int aId, bool aWaitlist, int aMemberId, int aSaleId)
    {
      string vSql = aWaitlist
        ? "SELECT " + WaitPayloadSelect + " FROM " + WaitFrom + " WHERE w.set_sequence_no = @id AND ((@member_id > 0 AND w.member_id = @member_id) OR (@member_id <= 0 AND w.sale_id = @sale_id))"
        : "SELECT " + PayloadSelect + " FROM " + ReservationFrom + " WHERE ms.set_sequence_no = @id AND ((@member_id > 0 AND ms.member_id = @member_id) OR (@member_id <= 0 AND ms.sale_id = @sale_id))";
      using SqlConnection vConn = aConnectedUser.GetConnection();
      using SqlCommand vCmd = new SqlCommand(vSql, vConn) { CommandTimeout = 30 };
      vCmd.Parameters.AddWithValue("@id", aId);
      vCmd.Parameters.AddWithValue("@member_id", aMemberId);
      vCmd.Parameters.AddWithValue("@sale_id", aSaleId);
      // Both payload fragments reference @param, so it must be bound. DBNull keeps the param
      // property out of the JSON.
      vCmd.Parameters.AddWithValue("@param", DBNull.Value);
      return vCmd.ExecuteScalar() as string;
    }

    // The trigger's query over the time span, without the anti-join: reservations change state (cancelled,
    // attended), so the carousel has to walk the true occurrences or it offers reservations that will never happen.
    public static List<AutomationDryRunCandidate> DryRunCandidates(ConnectedUser aConnectedUser, int aOwnerId, AutomationTriggerType aType, JObject aCfg, DateTime aFrom, DateTime aTo)
    {
      // A missing config or a missing "param" gives 0, and the defaults below then apply.
      int vParam = aCfg?.Value<int?>("param") ?? 0;
      // No stored window is what lets a carousel preview an unsaved flow.
      int vMinutesBefore = aType == AutomationTriggerType.ReservationBeforeStart ? (vParam > 0 ? vParam : 24)
        : aType == AutomationTriggerType.ReservationAfterEnd ? (vParam >= 0 && aCfg?["param"] != null ? vParam : 2) : 0;

      // No-show events are dated this many minutes after the activity ends. The value comes from
      // the owner's setting and falls back to 120 when unset or not positive.
      int vNoShowMinutes = 0;
      if (aType == AutomationTriggerType.ReservationNoShow || aType == AutomationTriggerType.NoShowsWithinDays)
      {
        vNoShowMinutes = new AutomationReservationScan(aConnectedUser).GetParameterValueNumeric("reservation_noshow_after_minutes", aOwnerId);
        if (vNoShowMinutes <= 0) vNoShowMinutes = 120;
      }

      // The switch picks the timestamp expression (vWhen) and the extra filters (vAnd). vWhen
      // serves both as the ev column that rows are ordered by and as the [from, to) window test.
      bool vWaitlist = false;
      string vWhen, vAnd = "";
      switch (aType)
      {
        case AutomationTriggerType.ReservationMade:
        case AutomationTriggerType.ReservationMilestone: vWhen = "ms.booked_on"; break;
        // Keeps only rows with no earlier non-cancelled reservation of the same member, or of the
        // same member-less sale lead, compared by set_sequence_no.
        case AutomationTriggerType.FirstReservation: vWhen = "ms.booked_on"; vAnd = " AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSET e WHERE e.set_sequence_no < ms.set_sequence_no AND ISNULL(e.cancelled, 0) = 0 AND ((ms.member_id > 0 AND e.member_id = ms.member_id) OR (ISNULL(ms.member_id, 0) = 0 AND ISNULL(e.member_id, 0) = 0 AND e.sale_id = ms.sale_id)))"; break;
        // Same log_type value that Booked treats as a promotion.
        case AutomationTriggerType.WaitlistPromoted: vWhen = "ms.booked_on"; vAnd = " AND ms.log_type = 5"; break;
        case AutomationTriggerType.ReservationCancelledByMember:
        // A null or 0 cancelled_by counts as a cancellation by the member. Each such row is dated
        // at its cancellation time.
        case AutomationTriggerType.LateCancelsWithinDays: vWhen = "ms.cancelled_on"; vAnd = " AND ms.cancelled = 1 AND ISNULL(ms.cancelled_by, 0) = 0"; break;
        case AutomationTriggerType.ReservationNoShow:
        // The reservation must be uncancelled and unattended on an uncancelled entry. At least one
        // booking on the same calendar entry must also be marked present, so an entry where nobody
        // was checked in yields no no-shows.
        case AutomationTriggerType.NoShowsWithinDays: vWhen = "DATEADD(minute, @x, c.stop_date)"; vAnd = " AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(ms.present, 0) = 0 AND ISNULL(c.cancelled, 0) = 0 AND EXISTS (SELECT 1 FROM Member.STMEMBERSET p WHERE p.cal_id = ms.cal_id AND p.present = 1)"; break;
        case AutomationTriggerType.ReservationAttended: vWhen = "c.start_date"; vAnd = " AND ms.present = 1"; break;
        case AutomationTriggerType.ReservationBeforeStart:
          // The event time is the start minus @x hours. For example, a start at 18:00 with @x 24
          // gives 18:00 the day before. A booking made at 20:00 that day is excluded, while a
          // booking cancelled after the event time still counts.
          vWhen = "DATEADD(hour, -@x, c.start_date)";
          vAnd = " AND ms.booked_on <= DATEADD(hour, -@x, c.start_date) AND ISNULL(c.cancelled, 0) = 0 AND (ISNULL(ms.cancelled, 0) = 0 OR ms.cancelled_on > DATEADD(hour, -@x, c.start_date))";
          break;
        // The event time is the end plus @x hours; cancelled reservations and cancelled entries
        // are excluded.
        case AutomationTriggerType.ReservationAfterEnd: vWhen = "DATEADD(hour, @x, c.stop_date)"; vAnd = " AND ISNULL(ms.cancelled, 0) = 0 AND ISNULL(c.cancelled, 0) = 0"; break;
        // A club cancellation is dated at the activity's start, not at the time it was cancelled.
        case AutomationTriggerType.ActivityCancelledByClub: vWhen = "c.start_date"; vAnd = " AND c.cancelled = 1"; break;
        case AutomationTriggerType.WaitlistJoined:
          // Switches the member columns, payload fragment and joins to the waitlist table.
          vWaitlist = true;
          vWhen = "w.booked_on"; break;
        case AutomationTriggerType.WaitlistExpired:
          vWaitlist = true;
          vWhen = "c.start_date";
          // Dated at the activity's start. It lists waitlist rows whose person holds no active
          // booking on the same calendar entry, for entries that were not cancelled.
          vAnd = " AND ISNULL(c.cancelled, 0) = 0 AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSET b WHERE b.cal_id = w.cal_id AND ISNULL(b.cancelled, 0) = 0 AND ((w.member_id > 0 AND b.member_id = w.member_id) OR (ISNULL(w.member_id, 0) = 0 AND b.sale_id = w.sale_id)))";
          break;
        // Unsupported types return null rather than an empty list, so "not supported" stays
        // distinguishable from "no matches".
        default: return null;
      }
      // Column order: 0 event time, 1 member, 2 sale, 3 name, 4 activity label (description, or
      // the plan set id when it is empty), 5 start, 6 payload, 7 the running count of
      // non-cancelled reservations up to and including this one (0 for waitlist rows). Rows need a
      // positive member or sale, and deleted calendar entries are excluded. TOP 5000 caps the
      // result.
      string vMember = vWaitlist ? "w" : "ms", vSql = "\nSELECT TOP 5000 " + vWhen + " AS ev, ISNULL(" + vMember + ".member_id, 0), ISNULL(" + vMember + ".sale_id, 0), " + vMember + ".name,\n" +
        "       ISNULL(NULLIF(c.cal_description, ''), c.plan_set_id), c.start_date, " + (vWaitlist ? WaitPayloadSelect : PayloadSelect) + "," + (vWaitlist ? " 0" :
        " (SELECT COUNT(*) FROM Member.STMEMBERSET x WHERE ISNULL(x.cancelled, 0) = 0 AND x.set_sequence_no <= ms.set_sequence_no\n          AND ((ms.member_id > 0 AND x.member_id = ms.member_id) OR (ISNULL(ms.member_id, 0) = 0 AND ISNULL(x.member_id, 0) = 0 AND x.sale_id = ms.sale_id)))") + "\n"
        + "FROM " + (vWaitlist ? WaitFrom : ReservationFrom) + "\n"
        + "WHERE g.owner_id = @owner_id AND (" + vMember + ".member_id > 0 OR " + vMember + ".sale_id > 0) AND c.deleted IS NULL" + vAnd + "\n  AND " + vWhen + " >= @from AND " + vWhen + " < @to\nORDER BY ev";

      List<AutomationDryRunCandidate> vOut = new List<AutomationDryRunCandidate>();
      using (SqlConnection vConn = aConnectedUser.GetConnection())
      using (SqlCommand vCmd = new SqlCommand(vSql, vConn) { CommandTimeout = 180 })
      {
        vCmd.Parameters.AddWithValue("@owner_id", aOwnerId);
        vCmd.Parameters.AddWithValue("@from", aFrom);
        vCmd.Parameters.AddWithValue("@to", aTo);
        // @x is vMinutesBefore when positive, otherwise the no-show minutes, which stay 0 for
        // every other type. So ReservationAfterEnd with a stored param of 0 gives stop_date plus 0
        // hours, while a missing param gives 2 hours.
        vCmd.Parameters.AddWithValue("@x", vMinutesBefore > 0 ? vMinutesBefore : vNoShowMinutes);
        // The payload's param property is filled only when the window is positive; otherwise it is
        // left out.
        vCmd.Parameters.AddWithValue("@param", vMinutesBefore > 0 ? (object)vMinutesBefore : DBNull.Value);
        using SqlDataReader vReader = vCmd.ExecuteReader();
        while (vReader.Read())
        {
          // A null payload becomes an empty object, so the milestone parse below never receives
          // null.
          string vPayload = vReader.IsDBNull(6) ? "{}" : vReader.GetString(6);
          // Adds the running count as "count", which is the same payload shape WithCount gives the
          // live milestone trigger.
          if (aType == AutomationTriggerType.ReservationMilestone)
          {
            JObject vWithCount = JObject.Parse(vPayload);
            vWithCount["count"] = Convert.ToInt32(vReader.GetValue(7));
            vPayload = vWithCount.ToString(Formatting.None);
          }
          vOut.Add(new AutomationDryRunCandidate
          {
            When = vReader.GetDateTime(0), MemberId = vReader.GetInt32(1), SaleId = vReader.GetInt32(2),
            Name = vReader.IsDBNull(3) ? "" : vReader.GetString(3), Activity = vReader.IsDBNull(4) ? "" : vReader.GetString(4),
            Start = vReader.IsDBNull(5) ? (DateTime?)null : vReader.GetDateTime(5), Payload = vPayload
          });
        }
      }
      return vOut;
    }

    /// <summary>
    /// Queues ReservationMoved with the reservation's current state. Nothing prevents repeated
    /// calls from queueing it more than once.
    /// </summary>
    public static void Moved(ConnectedUser aConnectedUser, int aSetSequenceNo)
    {
      try
      {
        if (aConnectedUser == null || aSetSequenceNo <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        ReservationEvent vEvent = Load(aConnectedUser, aSetSequenceNo, null);
        if (vEvent != null) Queue(aConnectedUser, vEvent, AutomationTriggerType.ReservationMoved);
      }
      catch (Exception ex)
      {
        try { aConnectedUser?.InsertLoggingError(ex, false, "Moved", "AutomationReservationEvents.Moved " + aSetSequenceNo); } catch { }
      }
    }

    // Also the path of the self-service waitlist join - the queue row means a member joined either way.
    public static void Waitlisted(ConnectedUser aConnectedUser, int aWaitId)
    {
      try
      {
        // Waitlist ids come from a separate table. The sequence number passed on to Queue is
        // therefore the waitlist id, not a reservation id.
        if (aConnectedUser == null || aWaitId <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        // Reads the owner, the person and the waitlist payload only. ReservationsEver, Source and
        // AttendQueued keep their defaults.
        string vSql = "\nSELECT g.owner_id, ISNULL(w.member_id, 0), ISNULL(w.sale_id, 0), " + WaitPayloadSelect +
          "\nFROM " + WaitFrom + "\nWHERE w.set_sequence_no = @id";
        using SqlConnection vConn = aConnectedUser.GetConnection();
        using SqlCommand vCmd = new SqlCommand(vSql, vConn) { CommandTimeout = 30 };
        vCmd.Parameters.AddWithValue("@id", aWaitId);
        vCmd.Parameters.AddWithValue("@param", DBNull.Value);
        using SqlDataReader vReader = vCmd.ExecuteReader();
        if (!vReader.Read()) return;
        ReservationEvent vEvent = new ReservationEvent { SetSequenceNo = aWaitId, OwnerId = vReader.GetInt32(0), MemberId = vReader.GetInt32(1), SaleId = vReader.GetInt32(2), Payload = vReader.IsDBNull(3) ? null : vReader.GetString(3) };
        // The reader is freed before Queue does its own database work.
        vReader.Close();
        Queue(aConnectedUser, vEvent, AutomationTriggerType.WaitlistJoined);
      }
      catch (Exception ex)
      {
        try { aConnectedUser?.InsertLoggingError(ex, false, "Waitlisted", "AutomationReservationEvents.Waitlisted " + aWaitId); } catch { }
      }
    }

    /// <summary>
    /// Same lookup as BookedLatest, but against the waitlist table.
    /// </summary>
    public static void WaitlistedLatest(ConnectedUser aConnectedUser, int aMemberId, int aCalId)
    {
      try
      {
        if (aConnectedUser == null || aMemberId <= 0 || !AutomationFactory.IsModuleEnabled(aConnectedUser)) return;
        using SqlConnection vConn = aConnectedUser.GetConnection();
        using SqlCommand vCmd = new SqlCommand("SELECT MAX(set_sequence_no) FROM Member.STMEMBERSETWAIT WHERE member_id = @member_id AND cal_id = @cal_id", vConn) { CommandTimeout = 30 };
        vCmd.Parameters.AddWithValue("@member_id", aMemberId);
        vCmd.Parameters.AddWithValue("@cal_id", aCalId);
        if (vCmd.ExecuteScalar() is int vId) Waitlisted(aConnectedUser, vId);
      }
      catch (Exception ex)
      {
        try { aConnectedUser?.InsertLoggingError(ex, false, "WaitlistedLatest", "AutomationReservationEvents.WaitlistedLatest member " + aMemberId); } catch { }
      }
    }

    /// <summary>
    /// Returns a copy of the event with "count" set to ReservationsEver. If the payload cannot be
    /// parsed, the original event is returned unchanged, so the milestone is still queued, just
    /// without a count.
    /// </summary>
    private static ReservationEvent WithCount(ReservationEvent aEvent)
    {
      try
      {
        JObject vPayload = JObject.Parse(aEvent.Payload ?? "{}");
        vPayload["count"] = aEvent.ReservationsEver;
        return new ReservationEvent { SetSequenceNo = aEvent.SetSequenceNo, OwnerId = aEvent.OwnerId, MemberId = aEvent.MemberId, SaleId = aEvent.SaleId, Payload = vPayload.ToString(Formatting.None), ReservationsEver = aEvent.ReservationsEver, Source = aEvent.Source };
      }
      catch { return aEvent; }
    }

    /// <summary>
    /// A member takes precedence over a sale lead. An event with neither is dropped silently. The
    /// sequence number travels as the reference id, which is what CloseRunsOfCancelledReservation
    /// and Load's attended check match on.
    /// </summary>
    private static void Queue(ConnectedUser aConnectedUser, ReservationEvent aEvent, AutomationTriggerType aType)
    {
      if (aEvent.MemberId > 0) AutomationTrigger.Queue(aConnectedUser, aEvent.OwnerId, aType, aEvent.MemberId, aEvent.Payload, aEvent.SetSequenceNo);
      else if (aEvent.SaleId > 0) AutomationTrigger.QueueLead(aConnectedUser, aEvent.OwnerId, aType, aEvent.SaleId, aEvent.Payload, aEvent.SetSequenceNo);
    }

    /// <summary>
    /// Returns null when the schema check fails or the reservation row is missing. With
    /// aCancelledBy set, the UPDATE runs in the same batch before the SELECT, so the payload's
    /// cancelledBy already shows the new value.
    /// </summary>
    private static ReservationEvent Load(ConnectedUser aConnectedUser, int aSetSequenceNo, ReservationCancelledBy? aCancelledBy)
    {
      // Every event method that calls Load stops queueing when this returns false.
      if (!AutomationSchema.HasReservationColumns(aConnectedUser)) return null;
      // Column order: 0 owner, 1 member, 2 sale, 3 payload, 4 non-cancelled reservation count of
      // the same member or member-less sale lead, 5 whether an attended trigger is already queued,
      // 6 log_type with null as 0.
      string vSql = (aCancelledBy.HasValue ? "UPDATE Member.STMEMBERSET SET cancelled_by = @cancelled_by WHERE set_sequence_no = @id;\n" : "") + "\n" +
        "SELECT g.owner_id, ISNULL(ms.member_id, 0), ISNULL(ms.sale_id, 0), " + PayloadSelect + ",\n" +
        "       CASE WHEN ms.member_id > 0\n            THEN (SELECT COUNT(*) FROM Member.STMEMBERSET x WHERE x.member_id = ms.member_id AND ISNULL(x.cancelled, 0) = 0)\n            ELSE (SELECT COUNT(*) FROM Member.STMEMBERSET x WHERE x.sale_id = ms.sale_id AND ISNULL(x.member_id, 0) = 0 AND ISNULL(x.cancelled, 0) = 0) END,\n" +
        "       CASE WHEN EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q WHERE q.ref_id = ms.set_sequence_no AND q.trigger_type = @attended) THEN 1 ELSE 0 END,\n" +
        "       ISNULL(ms.log_type, 0)\nFROM Member.STMEMBERSET ms\nINNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id\nINNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id\nLEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id\nWHERE ms.set_sequence_no = @id";

      using SqlConnection vConn = aConnectedUser.GetConnection();
      using SqlCommand vCmd = new SqlCommand(vSql, vConn) { CommandTimeout = 30 };
      vCmd.Parameters.AddWithValue("@id", aSetSequenceNo);
      vCmd.Parameters.AddWithValue("@param", DBNull.Value);
      vCmd.Parameters.AddWithValue("@attended", (int)AutomationTriggerType.ReservationAttended);
      // The enum is written as a byte into cancelled_by.
      if (aCancelledBy.HasValue) vCmd.Parameters.AddWithValue("@cancelled_by", (byte)aCancelledBy.Value);
      using SqlDataReader vReader = vCmd.ExecuteReader();
      if (!vReader.Read()) return null;
      return new ReservationEvent
      {
        SetSequenceNo = aSetSequenceNo, OwnerId = vReader.GetInt32(0), MemberId = vReader.GetInt32(1), SaleId = vReader.GetInt32(2),
        Payload = vReader.IsDBNull(3) ? null : vReader.GetString(3), ReservationsEver = vReader.GetInt32(4), AttendQueued = vReader.GetInt32(5) == 1, Source = vReader.GetInt32(6),
      };
    }

    /// <summary>
    /// Reads resId and calId from a payload, with 0 for missing or null values. Waitlist payloads
    /// carry waitId instead, so resId is 0 for them.
    /// </summary>
    public static (int ResId, int CalId) ContextIds(JObject aReservation) => (aReservation?.Value<int?>("resId") ?? 0, aReservation?.Value<int?>("calId") ?? 0);

    /// <summary>
    /// Looks the entry up through the reservation when aSetSequenceNo is positive, otherwise
    /// through aCalId. It returns null when neither is positive, when the row is missing, when the
    /// reservation or the entry is cancelled, or when the entry is deleted.
    /// </summary>
    public static (DateTime First, DateTime Last)? GetTimes(ConnectedUser aConnectedUser, int aSetSequenceNo, int aCalId = 0)
    {
      if (aSetSequenceNo <= 0 && aCalId <= 0) return null;
      using SqlConnection vConn = aConnectedUser.GetConnection();
      using SqlCommand vCmd = new SqlCommand(
        "\nSELECT c.start_date, c.stop_date FROM Planner.STCALENDAR c\n" +
        "INNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id\n" +
        "LEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id\n" +
        "LEFT JOIN Member.STMEMBERSET ms ON ms.set_sequence_no = @id AND @id > 0\n" +
        "WHERE c.cal_id = CASE WHEN @id > 0 THEN (SELECT x.cal_id FROM Member.STMEMBERSET x WHERE x.set_sequence_no = @id) ELSE @cal_id END AND (@id <= 0 OR ISNULL(ms.cancelled, 0) = 0) AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL", vConn) { CommandTimeout = 30 };
      vCmd.Parameters.AddWithValue("@id", aSetSequenceNo);
      vCmd.Parameters.AddWithValue("@cal_id", aCalId);
      using SqlDataReader vReader = vCmd.ExecuteReader();
      if (!vReader.Read()) return null;
      DateTime vStart = vReader.GetDateTime(0);
      // A null stop date makes Last equal First.
      return (vStart, vReader.IsDBNull(1) ? vStart : vReader.GetDateTime(1));
    }

    /// <summary>
    /// The ten placeholders that ResolveFieldCodes always returns keys for.
    /// </summary>
    public static readonly string[] FieldCodes = { "[RESERVATIONACTIVITY]", "[RESERVATIONDATE]", "[RESERVATIONTIME]", "[RESERVATIONENDTIME]", "[RESERVATIONLOCATION]", "[RESERVATIONROOM]", "[RESERVATIONSTAFF]", "[RESERVATIONCALENDAR]", "[RESERVATIONCANCELDEADLINE]", "[RESERVATIONPRICE]" };

    /// <summary>
    /// Every code starts as an empty string, so a missing reservation or entry still gives a full
    /// dictionary. The price is the reservation amount when a reservation id is given, otherwise
    /// the entry's cost.
    /// </summary>
    public static Dictionary<string, string> ResolveFieldCodes(ConnectedUser aConnectedUser, int aSetSequenceNo, int aCalId = 0)
    {
      Dictionary<string, string> vOut = FieldCodes.ToDictionary(c => c, _ => "");
      if (aSetSequenceNo <= 0 && aCalId <= 0) return vOut;
      using SqlConnection vConn = aConnectedUser.GetConnection();
      using SqlCommand vCmd = new SqlCommand(
        "\nSELECT ISNULL(NULLIF(c.cal_description, ''), c.plan_set_id), c.start_date, c.stop_date, g.owner_id, r.room_name,\n" +
        "       LTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, '')), g.cal_group_description,\n" +
        "       COALESCE(NULLIF(s.cancel_until, 0), NULLIF(g.cancel_until_min, 0), 0), CAST(CASE WHEN @id > 0 THEN ms.amount ELSE c.cost END AS decimal(18, 2))\n" +
        "FROM Planner.STCALENDAR c\nINNER JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id\nLEFT JOIN Planner.STSET s ON s.set_id = c.plan_set_id\n" +
        "LEFT JOIN Member.STMEMBERSET ms ON ms.set_sequence_no = @id AND @id > 0\nLEFT JOIN Planner.STROOM r ON r.room_id = c.room_id\nLEFT JOIN Employee.STEMP e ON e.emp_id = c.cal_emp_id\n" +
        "WHERE c.cal_id = CASE WHEN @id > 0 THEN (SELECT x.cal_id FROM Member.STMEMBERSET x WHERE x.set_sequence_no = @id) ELSE @cal_id END", vConn) { CommandTimeout = 30 };
      vCmd.Parameters.AddWithValue("@id", aSetSequenceNo);
      vCmd.Parameters.AddWithValue("@cal_id", aCalId);
      using SqlDataReader vReader = vCmd.ExecuteReader();
      if (!vReader.Read()) return vOut;
      DateTime vStart = vReader.GetDateTime(1);
      // The cancel deadline is in minutes: the set's cancel_until first, then the group's
      // cancel_until_min, with 0 treated as unset at each step.
      int vOwner = vReader.GetInt32(3), vDeadline = Convert.ToInt32(vReader.GetValue(7));
      string vClub = "";
      // A failed or empty club lookup leaves the location blank rather than failing the whole
      // resolve.
      try { vClub = aConnectedUser.Clubs.FindByClubId(vOwner)?.Description ?? ""; } catch { }
      vOut["[RESERVATIONACTIVITY]"] = vReader.IsDBNull(0) ? "" : vReader.GetString(0);
      // The formats are fixed strings, so output does not follow the user's culture.
      vOut["[RESERVATIONDATE]"] = vStart.ToString("dd/MM/yyyy");
      vOut["[RESERVATIONTIME]"] = vStart.ToString("HH:mm");
      vOut["[RESERVATIONENDTIME]"] = vReader.IsDBNull(2) ? "" : vReader.GetDateTime(2).ToString("HH:mm");
      vOut["[RESERVATIONLOCATION]"] = vClub;
      vOut["[RESERVATIONROOM]"] = vReader.IsDBNull(4) ? "" : vReader.GetString(4);
      vOut["[RESERVATIONSTAFF]"] = vReader.IsDBNull(5) ? "" : vReader.GetString(5);
      vOut["[RESERVATIONCALENDAR]"] = vReader.IsDBNull(6) ? "" : vReader.GetString(6);
      // For example, a start of 18:00 with a deadline of 120 gives 16:00 on the same day. A
      // deadline of 0 gives an empty value.
      vOut["[RESERVATIONCANCELDEADLINE]"] = vDeadline > 0 ? vStart.AddMinutes(-vDeadline).ToString("dd/MM/yyyy HH:mm") : "";
      // A null or zero price gives an empty value. Otherwise 12.5 becomes the user's currency, a
      // space and "12.50".
      vOut["[RESERVATIONPRICE]"] = vReader.IsDBNull(8) || vReader.GetDecimal(8) == decimal.Zero ? "" : aConnectedUser.Currency + " " + vReader.GetDecimal(8).ToString("0.00");
      return vOut;
    }

    /// <summary>
    /// One loaded reservation or waitlist row, carried from Load or Waitlisted to Queue.
    /// </summary>
    private class ReservationEvent
    {
      /// <summary>
      /// log_type of the reservation, with null read as 0. The value 5 drives the WaitlistPromoted
      /// handling.
      /// </summary>
      public int Source;
      public int SetSequenceNo;
      public int OwnerId;
      public int MemberId;
      public int SaleId;
      public string Payload;
      /// <summary>
      /// Count of non-cancelled reservations including this one. It drives FirstReservation and the
      /// milestone count.
      /// </summary>
      public int ReservationsEver;
      /// <summary>
      /// True when the trigger queue already holds a ReservationAttended entry for this
      /// reservation.
      /// </summary>
      public bool AttendQueued;
    }
  }
}
