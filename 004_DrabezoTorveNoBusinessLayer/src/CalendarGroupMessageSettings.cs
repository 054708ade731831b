/*
 * Holds each calendar group's settings for confirmation and reminder messages, each sent by mail,
 * by SMS or by both. The settings for all groups are read in one query and cached per connection
 * string for 60 seconds. Get picks one group out of that cache and falls back to defaults. Save
 * upserts one group with MERGE and evicts the cache entry. The Render and PlainText helpers build
 * subject and body from an email template and reduce HTML to plain text.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Per-calendar-group message settings (<c>Planner.STCALENDARGROUPMESSAGE</c>).</summary>
    public class CalendarGroupMessageSettings
    {
        /// <summary>
        /// Defaults are the Mail channel for both messages, with zero ids and zero reminder hours.
        /// </summary>
        public CalendarGroupMessageSettings() { }

        public int CalGroupId { get; set; }
        public CalendarMessageChannel ConfirmChannel { get; set; } = CalendarMessageChannel.Mail;
        public int ConfirmSmsId { get; set; }
        public int ReminderHours { get; set; }
        public CalendarMessageChannel ReminderChannel { get; set; } = CalendarMessageChannel.Mail;
        public int ReminderMailId { get; set; }
        public int ReminderSmsId { get; set; }

        /// <summary>
        /// Mail confirmation needs no template id, so any channel other than Sms enables it; SMS
        /// confirmation also needs a positive ConfirmSmsId.
        /// </summary>
        public bool ConfirmByMail => ConfirmChannel != CalendarMessageChannel.Sms;
        public bool ConfirmBySms => ConfirmChannel != CalendarMessageChannel.Mail && ConfirmSmsId > 0;
        /// <summary>
        /// Needs positive hours and one usable route. For example, hours 24, channel Mail and
        /// ReminderMailId 0 leave both routes false, so the reminder is off.
        /// </summary>
        public bool ReminderOn => ReminderHours > 0 && (ReminderByMail || ReminderBySms);
        public bool ReminderByMail => ReminderChannel != CalendarMessageChannel.Sms && ReminderMailId > 0;
        public bool ReminderBySms => ReminderChannel != CalendarMessageChannel.Mail && ReminderSmsId > 0;

        /// <summary>Cached; falls back to the defaults when no row exists.</summary>
        public static CalendarGroupMessageSettings Get(ConnectedUser aConnectedUser, int aCalGroupId)
        {
            try
            {
                // A null user skips the database and yields defaults for that group id.
                return aConnectedUser != null && LoadAll(aConnectedUser).TryGetValue(aCalGroupId, out var s)
                    ? s
                    : new CalendarGroupMessageSettings { CalGroupId = aCalGroupId };
            }
            catch (Exception ex)
            {
                // The inner catch swallows logging failures, so the error still ends in the
                // default settings.
                try { aConnectedUser?.InsertLoggingError(ex, false, "Get", "CalendarGroupMessageSettings " + aCalGroupId); } catch { }
                return new CalendarGroupMessageSettings { CalGroupId = aCalGroupId };
            }
        }

        private static readonly object mLock = new object();
        /// <summary>
        /// Keyed by connection string; each entry pairs its UTC load time with settings by group
        /// id, shared by every caller using that connection string.
        /// </summary>
        private static readonly Dictionary<string, (DateTime Loaded, Dictionary<int, CalendarGroupMessageSettings> Settings)> mCache =
            new Dictionary<string, (DateTime, Dictionary<int, CalendarGroupMessageSettings>)>();

        public static Dictionary<int, CalendarGroupMessageSettings> LoadAll(ConnectedUser aConnectedUser)
        {
            // A null connection string shares the key "".
            string key = aConnectedUser.ConnectionString ?? "";
            lock (mLock)
            {
                // An entry loaded 59.9 seconds ago is reused; at 60 seconds it is reloaded.
                if (mCache.TryGetValue(key, out var entry) && (DateTime.UtcNow - entry.Loaded).TotalSeconds < 60)
                    return entry.Settings;
            }

            // The lock is not held during the query, so two threads may both load, and the later
            // one overwrites the entry.
            var result = new Dictionary<int, CalendarGroupMessageSettings>();
            using (SqlConnection connection = aConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
IF OBJECT_ID('Planner.STCALENDARGROUPMESSAGE') IS NOT NULL
    SELECT cal_group_id, confirm_channel, confirm_sms_id, reminder_hours, reminder_channel, reminder_mail_id, reminder_sms_id
    FROM Planner.STCALENDARGROUPMESSAGE", connection))
            {
                command.CommandTimeout = 30;
                using (SqlDataReader r = command.ExecuteReader())
                {
                    while (r.Read())
                        result[r.GetInt32(0)] = new CalendarGroupMessageSettings
                        {
                            CalGroupId = r.GetInt32(0),
                            ConfirmChannel = (CalendarMessageChannel)r.GetByte(1),
                            ConfirmSmsId = r.IsDBNull(2) ? 0 : r.GetInt32(2),
                            ReminderHours = r.IsDBNull(3) ? 0 : r.GetInt32(3),
                            ReminderChannel = (CalendarMessageChannel)r.GetByte(4),
                            ReminderMailId = r.IsDBNull(5) ? 0 : r.GetInt32(5),
                            ReminderSmsId = r.IsDBNull(6) ? 0 : r.GetInt32(6)
                        };
                }
            }

            // The settings objects in the cache are shared, so changing one returned by Get
            // affects other callers until it expires.
            lock (mLock) { mCache[key] = (DateTime.UtcNow, result); }
            return result;
        }

        public void Save(ConnectedUser aConnectedUser, int aOwnerId, string aChangedBy)
        {
            using (SqlConnection connection = aConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
MERGE Planner.STCALENDARGROUPMESSAGE AS t
USING (SELECT @cal_group_id AS cal_group_id) AS s ON t.cal_group_id = s.cal_group_id
WHEN MATCHED THEN UPDATE SET owner_id = @owner_id, confirm_channel = @confirm_channel, confirm_sms_id = @confirm_sms_id,
    reminder_hours = @reminder_hours, reminder_channel = @reminder_channel, reminder_mail_id = @reminder_mail_id,
    reminder_sms_id = @reminder_sms_id, changed_on = @now, changed_by = @changed_by
WHEN NOT MATCHED THEN INSERT (cal_group_id, owner_id, confirm_channel, confirm_sms_id, reminder_hours, reminder_channel, reminder_mail_id, reminder_sms_id, changed_on, changed_by)
    VALUES (@cal_group_id, @owner_id, @confirm_channel, @confirm_sms_id, @reminder_hours, @reminder_channel, @reminder_mail_id, @reminder_sms_id, @now, @changed_by);", connection))
            {
                command.CommandTimeout = 30;
                command.Parameters.AddWithValue("@cal_group_id", CalGroupId);
                command.Parameters.AddWithValue("@owner_id", aOwnerId);
                command.Parameters.AddWithValue("@confirm_channel", (byte)ConfirmChannel);
                // Ids of zero or less are stored as NULL, which LoadAll reads back as 0.
                command.Parameters.AddWithValue("@confirm_sms_id", ConfirmSmsId > 0 ? (object)ConfirmSmsId : DBNull.Value);
                // Clamped to 0 through 336 in the stored value only; 500 becomes 336 and -5
                // becomes 0, and ReminderHours itself is unchanged.
                command.Parameters.AddWithValue("@reminder_hours", Math.Max(0, Math.Min(336, ReminderHours)));
                command.Parameters.AddWithValue("@reminder_channel", (byte)ReminderChannel);
                command.Parameters.AddWithValue("@reminder_mail_id", ReminderMailId > 0 ? (object)ReminderMailId : DBNull.Value);
                command.Parameters.AddWithValue("@reminder_sms_id", ReminderSmsId > 0 ? (object)ReminderSmsId : DBNull.Value);
                command.Parameters.AddWithValue("@now", aConnectedUser.Now);
                // A null name becomes empty, and longer names are cut to 100 characters.
                command.Parameters.AddWithValue("@changed_by", ClubUtilities.Truncate(aChangedBy ?? "", 100));
                command.ExecuteNonQuery();
            }
            // Evicts only this process's cache entry, so the next LoadAll reads the saved row.
            lock (mLock) { mCache.Remove(aConnectedUser.ConnectionString ?? ""); }
        }

        /// <summary>Renders subject and body of an existing template for a language.
        /// null when the template is not found.</summary>
        internal static (string Subject, string Body)? Render(ConnectedUser aConnectedUser, int aTemplateId, string aLanguageId, Func<string, string> aReplace)
        {
            // Ids of zero or less and unknown templates yield null before any lookup.
            if (aTemplateId <= 0 || !aConnectedUser.EmailTemplates.Contains(aTemplateId)) return null;
            Template t = aConnectedUser.EmailTemplates.FindById(aTemplateId);
            // A missing subject or body for the language becomes "" before aReplace runs on it.
            return (aReplace(t.GetSubjectForLanguage(aLanguageId) ?? ""), aReplace(t.GetMessageForLanguage(aLanguageId) ?? ""));
        }

        /// <summary>HTML stripped to plain text.</summary>
        internal static string PlainText(string aText)
        {
            if (string.IsNullOrEmpty(aText)) return "";
            // Removes head, style and script elements with their content; Singleline lets .*? span
            // lines, and \1 requires the matching closing tag.
            string t = Regex.Replace(aText, "<(head|style|script)\\b[^>]*>.*?</\\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Line-breaking tags become newlines before the other tags are dropped.
            t = Regex.Replace(t, "<br\\s*/?>|</p>|</div>|</tr>|</h[1-6]>", "\n", RegexOptions.IgnoreCase);
            t = Regex.Replace(t, "<[^>]+>", "");
            // Entities are decoded after tag removal, so an encoded "&lt;b&gt;" stays as the
            // visible text "<b>".
            t = WebUtility.HtmlDecode(t);
            // Collapses whitespace: "a  \n \n\n\nb" becomes "a \n \n\n\nb", then "a\n\n\n\nb", and
            // finally "a\n\nb".
            t = Regex.Replace(t, "[ \\t]+", " ");
            t = Regex.Replace(t, " ?\\n ?", "\n");
            return Regex.Replace(t, "\\n{3,}", "\n\n").Trim();
        }
    }
}
