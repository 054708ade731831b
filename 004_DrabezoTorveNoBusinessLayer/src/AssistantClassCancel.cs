using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Assistant agent — cancel a class session.
    /// 
    ///   - Preview — what will happen if the session is cancelled, as facts: activity, start, instructor,
    ///     capacity, participants and waitlist, bookings per member language, and other sessions of the
    ///     same activity with room later that day. Read-only.
    ///   - Execute — cancels the session through CalendarItem.Cancel. A session already cancelled is
    ///     reported as such rather than cancelled again.
    /// </summary>
    public class AssistantClassCancel : BusinessObject
    {
        public AssistantClassCancel(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// What WILL happen if the session is cancelled — strictly read-only. Resolution is club-scoped:
        /// an id that does not belong to this club is reported as not found.
        /// </summary>
        public ClassCancelPreview Preview(int aCalendarItemId, int aClubId)
        {
            ClassCancelPreview r = new ClassCancelPreview { CalendarItemId = aCalendarItemId };
            CalendarItem lItem = LoadItem(aCalendarItemId, aClubId);
            if (lItem == null) return r;

            r.Found = true;
            r.AlreadyCancelled = lItem.Cancelled;
            // Each property read is wrapped so that one failing getter leaves a blank, zero or
            // MinValue field instead of failing the whole preview.
            r.Activity = SafeText(() => lItem.Description);
            r.Start = SafeDate(() => lItem.StartTime);
            r.Instructor = SafeText(() => lItem.HasEmployee ? (lItem.Employee == null ? "" : lItem.Employee.FullName) : "");
            r.Capacity = SafeInt(() => lItem.MaxReservations);
            r.Participants = SafeInt(() => lItem.CountCurrentReservations);
            r.Waitlist = SafeInt(() => lItem.CountWaitList);
            // Failures in the breakdown and the alternatives are logged and come back as empty
            // lists, so an empty list can mean none or a failed query.
            r.LanguageBreakdown = LanguageBreakdown(aCalendarItemId);
            r.Alternatives = Alternatives(lItem, aClubId);
            return r;
        }

        /// <summary>
        /// Cancels the session through CalendarItem.Cancel; aNotify is passed on to it. A session that is
        /// not found at this club, or that is already cancelled, is reported instead.
        /// </summary>
        public ReturnModel Execute(int aCalendarItemId, int aClubId, string aBy, bool aNotify)
        {
            CalendarItem lItem = LoadItem(aCalendarItemId, aClubId);
            if (lItem == null)
                return new ReturnModel("That session does not exist at this club.", ReturnCodes.CalenderItemNotFound);
            // Checked before Cancel so members on a cancelled session are not notified a second
            // time.
            if (lItem.Cancelled)
                return new ReturnModel("That session was already cancelled — nothing changed and nobody was notified again.", ReturnCodes.CannotBookCalItemCancelled);

            // Only the notify flag comes from the caller; the other two arguments to Cancel are
            // fixed here, so Execute always cancels the same way.
            return lItem.Cancel(true, aBy, false, aNotify);
        }

        private CalendarItem LoadItem(int aCalendarItemId, int aClubId)
        {
            // Ids of zero or below never reach the database; they are reported as not found, the
            // same as an id from another club.
            if (aCalendarItemId <= 0) return null;
            try
            {
                CalendarItem lItem = new CalendarItem(ConnectedUser, aCalendarItemId, 0);
                // The constructor can hand back an item whose Id differs from the one asked for,
                // which is treated as not found so a different session is never previewed or
                // cancelled.
                if (lItem == null || lItem.Id != aCalendarItemId) return null;
                int lOwner = SafeInt(() => lItem.CalendarGroup?.OwnerId ?? 0);
                // A group owner of 0, or an owner that cannot be read, is not treated as foreign,
                // so such an item stays visible to any club.
                if (lOwner != 0 && lOwner != aClubId) return null;   // owned by another club — not found
                return lItem;
            }
            catch (Exception ex)
            {
                InsertLoggingWarning(String.Format("Assistant class-cancel could not load calendar item {0}: {1}", aCalendarItemId, ex.Message), "AssistantClassCancel.LoadItem");
                return null;
            }
        }

        /// <summary>
        /// How many non-cancelled bookings there are per member language. Missing or empty languages are
        /// grouped as "?", not hidden.
        /// </summary>
        private List<string> LanguageBreakdown(int aCalendarItemId)
        {
            List<string> lOut = new List<string>();
            try
            {
                using (SqlConnection lCon = ConnectedUser.GetConnection())
                using (SqlCommand lCom = new SqlCommand(
                    "SELECT ISNULL(NULLIF(LTRIM(RTRIM(m.lang_id)),''),'?') AS lang, COUNT(*) AS cnt "
                  + "FROM Member.STMEMBERSET ms JOIN Member.STMEMBER m ON m.member_id = ms.member_id "
                  + "WHERE ms.cal_id = @cal AND (ms.cancelled = 0 OR ms.cancelled IS NULL) "
                  + "GROUP BY ISNULL(NULLIF(LTRIM(RTRIM(m.lang_id)),''),'?') ORDER BY COUNT(*) DESC", lCon))
                {
                    lCom.CommandTimeout = 30;
                    lCom.Parameters.AddWithValue("@cal", aCalendarItemId);
                    using (SqlDataReader lRdr = lCom.ExecuteReader())
                    {
                        while (lRdr.Read())
                            lOut.Add(Convert.ToString(lRdr["lang"]).ToUpperInvariant() + " " + Convert.ToInt32(lRdr["cnt"]));
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingWarning(String.Format("Assistant class-cancel language breakdown failed for {0}: {1}", aCalendarItemId, ex.Message), "AssistantClassCancel.LanguageBreakdown");
            }
            return lOut;
        }

        /// <summary>
        /// What is free instead that day: up to five later sessions of the same plan set at this club on
        /// the same day, that have not been cancelled and have room.
        /// </summary>
        private List<string> Alternatives(CalendarItem aItem, int aClubId)
        {
            List<string> lOut = new List<string>();
            string lSetId = SafeText(() => aItem.SetId);
            DateTime lDay = SafeDate(() => aItem.StartTime);
            // Without a plan set or a readable start time there is nothing to match on, so no
            // query is run.
            if (lSetId.Length == 0 || lDay == DateTime.MinValue) return lOut;
            try
            {
                using (SqlConnection lCon = ConnectedUser.GetConnection())
                using (SqlCommand lCom = new SqlCommand(
                    "SELECT TOP 5 c.cal_id, c.start_date, c.max_items, ISNULL(r.booked, 0) AS booked_items "
                  + "FROM Planner.STCALENDAR c JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id "
                  + "OUTER APPLY (SELECT SUM(ms.quantity) AS booked FROM Member.STMEMBERSET ms WHERE ms.cal_id = c.cal_id AND ms.cancelled = 0) r "
                  + "WHERE g.owner_id = @owner AND c.plan_set_id = @setid "
                  + "  AND (c.cancelled = 0 OR c.cancelled IS NULL) "
                  + "  AND c.start_date > @start AND c.start_date < @endOfDay "
                  + "  AND (c.max_items = 0 OR ISNULL(r.booked, 0) < c.max_items) "
                  + "ORDER BY c.start_date", lCon))
                {
                    lCom.CommandTimeout = 30;
                    lCom.Parameters.AddWithValue("@owner", aClubId);
                    lCom.Parameters.AddWithValue("@setid", lSetId);
                    lCom.Parameters.Add("@start", System.Data.SqlDbType.DateTime).Value = lDay;
                    lCom.Parameters.Add("@endOfDay", System.Data.SqlDbType.DateTime).Value = lDay.Date.AddDays(1);
                    using (SqlDataReader lRdr = lCom.ExecuteReader())
                    {
                        while (lRdr.Read())
                        {
                            int lMax = lRdr["max_items"] == DBNull.Value ? 0 : Convert.ToInt32(lRdr["max_items"]);
                            int lBooked = lRdr["booked_items"] == DBNull.Value ? 0 : Convert.ToInt32(lRdr["booked_items"]);
                            // For example max 20 with 17 booked shows "3 free"; a max of 0 shows
                            // "unlimited".
                            string lLeft = lMax > 0 ? (lMax - lBooked) + " free" : "unlimited";
                            lOut.Add(String.Format("cal_id={0} at {1:HH:mm} ({2})", Convert.ToInt32(lRdr["cal_id"]), Convert.ToDateTime(lRdr["start_date"]), lLeft));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingWarning(String.Format("Assistant class-cancel alternatives failed for {0}: {1}", aItem == null ? 0 : aItem.Id, ex.Message), "AssistantClassCancel.Alternatives");
            }
            return lOut;
        }

        private static string SafeText(Func<string> aGet)
        {
            // Null becomes an empty string and the value is trimmed, so callers can test Length
            // without a null check.
            try { return (aGet() ?? "").Trim(); } catch { return ""; }
        }
        private static int SafeInt(Func<int> aGet)
        {
            try { return aGet(); } catch { return 0; }
        }
        private static DateTime SafeDate(Func<DateTime> aGet)
        {
            try { return aGet(); } catch { return DateTime.MinValue; }
        }
    }
}
