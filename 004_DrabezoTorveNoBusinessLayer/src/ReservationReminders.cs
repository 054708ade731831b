using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class ReservationReminders : BusinessObject
  {
    public ReservationReminders(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    // Claims every reservation that just entered its reminder window and sends the calendar's configured reminder.
    // Claiming is a single atomic UPDATE that stamps planner_reminded_on = now and returns the claimed rows, so a reminder
    // is spent at most once even if two server instances run concurrently. A claimed row also stops re-qualifying through
    // the window (planner_reminded_on is checked too).
    // Returns the number of successfully sent reminders.
    public int Run()
    {
      // Query already filters awake = 1, hence ToList()
      List<CalendarGroupMessageSettings> lMessageSettigns = CalendarGroupMessageSettings.LoadAll(ConnectedUser)
        .Values.Where(s => s.ReminderOn).ToList();

      int lSent = 0;
      foreach (CalendarGroupMessageSettings lCalendar in lMessageSettigns)
      {
        // If the Planner Automation's "Reminder" message exists for this calendar, it does the sending; this legacy
        // loop then leaves the calendar alone so no reminder is sent twice.
        if (PlannerMessageOwnership.IsHandledByAutomation(ConnectedUser, lCalendar.CalGroupId, PlannerMessageMoment.Reminder))
          continue;
        try
        {
          // The rows are already stamped when this loop runs, so a reservation whose send throws
          // or returns false is not claimed again on a later run.
          foreach (var (lSetSequenceNo, lMemberId, lSaleId, lCalId) in Claim(lCalendar))
          {
            try
            {
              if (Send(lCalendar, lSetSequenceNo, lMemberId, lSaleId, lCalId))
                lSent++;
            }
            catch (Exception ex)
            {
              // One reservation failing must not abort the others of the same calendar
              InsertLoggingError(ex, false, nameof(Run), $"ReservationReminders reservation {lSetSequenceNo}");
            }
          }
        }
        catch (Exception ex)
        {
          // Keep it reported when run as job in nightly process
          InsertLoggingError(ex, false, nameof(Run), $"ReservationReminders calendar {lCalendar.CalGroupId}");
        }
      }

      return lSent;
    }

    // Marks qualifying reservations as reminded (atomically) and returns their keys
    private List<(int SetSequenceNo, int MemberId, int SaleId, int CalId)> Claim(CalendarGroupMessageSettings aCalendar)
    {
      var lClaimed = new List<(int, int, int, int)>();

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(
        @"
DECLARE @claimed TABLE (set_sequence_no int, member_id int, sale_id int, cal_id int);

UPDATE ms SET planner_reminded_on = @now
OUTPUT inserted.set_sequence_no, ISNULL(inserted.member_id, 0), ISNULL(inserted.sale_id, 0), inserted.cal_id INTO @claimed
FROM Member.STMEMBERSET ms
INNER JOIN Planner.STCALENDAR c ON c.cal_id = ms.cal_id
WHERE c.cal_group_id = @cal_group_id
  AND ms.planner_reminded_on IS NULL AND (ms.reminder_sent IS NULL OR ms.reminder_sent >= c.start_date)
  AND ISNULL(ms.cancelled, 0) = 0
  AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL
  AND c.start_date > @now AND c.start_date <= DATEADD(hour, @hours, @now)
  AND ms.booked_on <= DATEADD(hour, -@hours, c.start_date)
  AND (ms.member_id > 0 OR ms.sale_id > 0);

SELECT set_sequence_no, member_id, sale_id, cal_id FROM @claimed;", lConnection))
      {
        // The claim UPDATE joins every reservation of the calendar group, so it gets a longer
        // timeout than the default 30 seconds.
        lCommand.CommandTimeout = 120;
        lCommand.Parameters.AddWithValue("@cal_group_id", aCalendar.CalGroupId);
        // Now is passed once and used both as the stamp and as the window anchor, so every row
        // claimed in one call carries the same planner_reminded_on.
        lCommand.Parameters.AddWithValue("@now", Now);
        // The window runs forward from now. With ReminderHours = 24 and now at 10:00, sessions up
        // to 10:00 tomorrow qualify, but only bookings made at least 24 hours before the session
        // start.
        lCommand.Parameters.AddWithValue("@hours", aCalendar.ReminderHours);

        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read())
            lClaimed.Add((lReader.GetInt32(0), lReader.GetInt32(1), lReader.GetInt32(2), lReader.GetInt32(3)));
          // The reader is only read after ExecuteReader returns. By then the UPDATE has committed,
          // so the list holds rows that are already marked as reminded.
          return lClaimed;
        }
      }
    }

    private bool Send(CalendarGroupMessageSettings aCalendar, int aSetSequenceNo, int aMemberId, int aSaleId, int aCalId)
    {
      bool lSent = false;

      // The claim turns a null member_id into 0, and it only claims rows with member_id > 0 or
      // sale_id > 0. So a row with no member is taken as a lead (sale) reservation.
      if (aMemberId > 0)
      {
        var lReservation = new Reservation(ConnectedUser, aSetSequenceNo);
        Member lMember = lReservation.Member;

        if (aCalendar.ReminderByMail && lMember.HasValidEmail)
        {
          var lRendered = CalendarGroupMessageSettings.Render(ConnectedUser, aCalendar.ReminderMailId, lMember.LanguageId, lReservation.ReplaceSuperlinks);
          if (lRendered != null)
          {
            // CalId is passed so the mail can be linked to the reservation when sending to a member: a parent
            // reservation has rspe lines without member_id, and the link lets them fall back to the parent's email.
            lMember.SendEmail(lRendered.Value.Subject, lRendered.Value.Body, "", null, "", null,
              lReservation.CalendarItem.CalendarGroup.OwnerId, true, "", aCalendar.ReminderMailId, false, "",
              aSetSequenceNo, null, aCalId, "");
            // Counted as sent once SendEmail is called; its outcome is not checked on this path.
            lSent = true;
          }
        }

        if (aCalendar.ReminderBySms && ConnectedUser.HasSMSProvider)
        {
          var lRendered = CalendarGroupMessageSettings.Render(ConnectedUser, aCalendar.ReminderSmsId, lMember.LanguageId, lReservation.ReplaceSuperlinks);
          if (lRendered != null && lMember.SendSMSQueued(lMember.ReplaceWithMemberInfo(CalendarGroupMessageSettings.PlainText(lRendered.Value.Body)), "", false, "") > 0)
            lSent = true;   // 0 = no phone, another failure or the provider declined it; aCheckSmsSent would only re-log what was just logged
        }

        // A member reservation returns here, so the lead branch below only runs for sale
        // reservations.
        return lSent;
      }

      var lLead = new Sales.Sale(ConnectedUser, aSaleId);
      var lItem = new CalendarItem(ConnectedUser, aCalId);

      if (aCalendar.ReminderByMail)
      {
        // Superlinks of the calendar item are replaced first, then the lead's own fields, in that
        // order.
        var lRendered = CalendarGroupMessageSettings.Render(ConnectedUser, aCalendar.ReminderMailId, lLead.LanguageId, t => lLead.ReplaceWithMemberInfo(lItem.ReplaceSuperlinks(t)));
        if (lRendered != null && lLead.SendEmail(lRendered.Value.Subject, lRendered.Value.Body, aTemplateEmailId: aCalendar.ReminderMailId))
          lSent = true;
      }

      if (aCalendar.ReminderBySms && ConnectedUser.HasSMSProvider)
      {
        var lRendered = CalendarGroupMessageSettings.Render(ConnectedUser, aCalendar.ReminderSmsId, lLead.LanguageId, t => lLead.ReplaceWithMemberInfo(lItem.ReplaceSuperlinks(t)));
        if (lRendered != null)
        {
          lLead.SendSMS(CalendarGroupMessageSettings.PlainText(lRendered.Value.Body));
          // The result of SendSMS is not checked, so a rendered SMS for a lead always counts as
          // sent.
          lSent = true;
        }
      }

      return lSent;
    }
  }
}
