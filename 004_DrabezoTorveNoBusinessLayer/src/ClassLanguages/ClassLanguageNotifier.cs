/*
 * Finds the booked members of a future, uncancelled class who can no longer follow it in any
 * language they booked in, and sends each of them a push message and, where a mail template
 * exists, an email. NotifyIfDropped compares the class's current effective languages from
 * ClassLanguageStore with each reservation's stored booking languages, falling back to the
 * caller's list of languages shown before the change, and hands each affected reservation to
 * Notify. Notify builds the text through MessageTemplate in the member's language, or the
 * connected user's culture when the member has none, then calls SendMail. Failures inside both
 * methods are logged and swallowed, so the caller gets a count.
 */
using static Drabezo.TorveNo.BusinessLayer.Notifications;
using static Drabezo.TorveNo.BusinessLayer.Parameters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.ClassLanguages
{
    /// <summary>
    /// Tells the people already signed up when a class is no longer taught in a
    /// language they booked in.
    ///
    /// Only members none of whose booked languages the class still offers count
    /// as changed.
    /// </summary>
    public class ClassLanguageNotifier : BusinessObject
    {
        /// <summary>Translation key of the push message.</summary>
        public const string MessageKey = "msgclasslanguagechanged";

        public ClassLanguageNotifier(ConnectedUser aConnectedUser)
        {
            // The store, reservations and members built below are all created with this connected
            // user.
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>Returns how many members were told. Zero whenever there is nothing to say.</summary>
        public int NotifyIfDropped(CalendarItem aCalendarItem, List<string> aShownBefore, string aChangedBy)
        {
            int count = 0;
            try
            {
                // Nothing is sent for an unsaved class (Id zero or less), a cancelled one, or one
                // whose StartTime is at or before Now.
                if (aCalendarItem == null || aCalendarItem.Id <= 0 || aCalendarItem.Cancelled ||
                    aCalendarItem.StartTime <= this.Now)
                {
                    return 0;
                }

                ClassLanguageStore store = new ClassLanguageStore(this.ConnectedUser);
                // When store.InUse is false, no reservation is checked and zero is returned.
                if (!store.InUse) { return 0; }

                List<string> lNow = store.EffectiveLanguages(aCalendarItem.Id, aCalendarItem.EmployeeId);
                // With no current languages every booking would fail the match below, so an empty
                // list sends nothing instead.
                if (lNow.Count == 0) { return 0; }

                // Keyed by reservation id; a reservation missing here, or with an empty list, uses
                // aShownBefore instead.
                Dictionary<int, List<string>> bookedIn = store.LanguagesAtBooking(aCalendarItem.Id);

                Reservations reservations = new Reservations(this.ConnectedUser, aCalendarItem.Id);
                foreach (Reservation reservation in reservations)
                {
                    if (reservation == null || reservation.Cancelled) { continue; }
                    // Without languages stored at booking, the languages shown before
                    // the change are taken instead.
                    List<string> bookedLanguages = bookedIn.TryGetValue(reservation.Id, out List<string> found) && found.Count > 0
                        ? found : aShownBefore ?? new List<string>();
                    // A member with no known booking language, neither stored nor passed in, is
                    // not told.
                    if (bookedLanguages.Count == 0) { continue; }

                    // One shared language keeps the member out; e.g. booked NL and FR, class now
                    // FR and DE, so no message. The string match is case-sensitive.
                    if (bookedLanguages.Any(language => lNow.Contains(language))) { continue; }

                    // The count grows only when Notify got through the push and mail without an
                    // exception.
                    if (Notify(reservation, aCalendarItem, lNow)) { count++; }
                }

                // A log line with the notified count is written on the calendar item only when at
                // least one member was told.
                if (count > 0)
                {
                    aCalendarItem.InsertLogging(aChangedBy, store.LanguageCaption(), string.Empty,
                        string.Format("{0} {1}", Translate("lblnotified"), count), 0);
                }
            }
            catch (Exception e)
            {
                // After an error the count reached so far is still returned.
                InsertLoggingError(e, "NotifyIfDropped", "");
            }
            return count;
        }

        private bool Notify(Reservation aReservation, CalendarItem aCalendarItem, List<string> aNow)
        {
            try
            {
                using (Member member = new Member(this.ConnectedUser, aReservation.MemberId, true, 0))
                {
                    // This language drives both the language names in the text and the choice of
                    // message template.
                    string language = string.IsNullOrWhiteSpace(member.LanguageId) ? this.ConnectedUser.CultureId : member.LanguageId;
                    string now = LanguageCatalog.NamesText(aNow, language);
                    // Placeholders: {0} is the class description, {1} the start as day-month-year
                    // hours:minutes, {2} the current language names.
                    string message = string.Format(MessageTemplate(member, language),
                        aCalendarItem.Description,
                        aCalendarItem.StartTime.ToString("dd-MM-yyyy HH:mm"),
                        now);

                    // The JSON payload attaches the calendar group, item, start time, member and
                    // owner ids to the push message.
                    member.SendPushMessage(message, aCalendarItem.Description, -1, NotificationType.TextNotification, null,
                        JsonConvert.SerializeObject(new
                        {
                            calendargroupid = aCalendarItem.CalendarGroupId,
                            calendaritemid = aCalendarItem.Id,
                            starttime = aCalendarItem.StartTime,
                            memberid = member.MemberId,
                            ownerid = member.OwnerId
                        }));
                    SendMail(member, aReservation, aCalendarItem);
                    // True once the push and mail calls returned, even when SendMail sent no mail.
                    return true;
                }
            }
            catch (Exception e)
            {
                InsertLoggingError(e, "Notify", "");
                // False keeps this member out of the count in NotifyIfDropped.
                return false;
            }
        }

        /// <summary>
        /// The mail is optional: a deployment that keeps no template for it simply
        /// relies on the push message. One template per language, matched on the
        /// member's language.
        /// </summary>
        private void SendMail(Member aMember, Reservation aReservation, CalendarItem aCalendarItem)
        {
            // The template is looked up by the member's own LanguageId, not the fallback used for
            // the push, and by the owner of the class's calendar group.
            int templateId = ConnectedUser.EmailTemplates.GetTemplateId("class_language_changed_mail_id",
                aMember.LanguageId, false, aCalendarItem.CalendarGroup.OwnerId);
            // Zero means no template is configured; members without a valid address get only the
            // push.
            if (templateId == 0 || !aMember.HasValidEmail)
            {
                return;
            }
            // An id that the template collection does not hold is also skipped.
            if (!ConnectedUser.EmailTemplates.Contains(templateId)) { return; }

            Template template = ConnectedUser.EmailTemplates.FindById(templateId);
            // Body and subject both pass through the reservation's ReplaceSuperlinks before
            // sending.
            string message = aReservation.ReplaceSuperlinks(template.GetMessageForLanguage(aMember.LanguageId));
            string subject = aReservation.ReplaceSuperlinks(template.GetSubjectForLanguage(aMember.LanguageId));
            aMember.SendEmail(subject, message, string.Empty, template.FileId, "", null, 0, true, "",
                templateId, false, "", aReservation.Id, null, aCalendarItem.Id, "");
        }

        private static string MessageTemplate(Member aMember, string aLanguageId)
        {
            string template = string.Empty;
            // A failing or null translation counts as empty, so the built-in texts take over.
            try { template = aMember.Translate(MessageKey) ?? string.Empty; } catch { }
            // A translation equal to the key itself is rejected like an empty one.
            if (template.Trim().Length > 0 && !string.Equals(template.Trim(), MessageKey, StringComparison.OrdinalIgnoreCase))
            {
                // A translation without the "{2}" placeholder falls back to the built-in text.
                if (template.Contains("{2}"))
                {
                    return template;
                }
            }
            // Case and spaces are ignored, so " nl " matches NL; any other language gets the
            // English text.
            switch ((aLanguageId ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "NL": return "{0} op {1} wordt nu gegeven in het {2}.";
                case "FR": return "{0} du {1} sera désormais donné en {2}.";
                case "DE": return "{0} am {1} wird jetzt auf {2} gegeben.";
                default: return "{0} on {1} will now be taught in {2}.";
            }
        }
    }
}
