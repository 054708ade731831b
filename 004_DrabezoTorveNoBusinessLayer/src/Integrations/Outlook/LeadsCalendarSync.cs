/*
 * Mirrors lead appointments (sale steps and lead-linked calendar items) into an employee's Outlook
 * calendar through Microsoft Graph. The public Push and Remove methods check settings and data on
 * the calling thread, then Dispatch runs PushAsync or RemoveAsync on a background task. For a
 * push, an Appointment snapshot is built first, holding the resolved texts, settings and Graph
 * client. The Sales.STOUTLOOKEVENT table links each (item type, item id) pair to the mailbox,
 * Graph event id, Teams join URL and stored invitation choice. PushAsync reads that row to decide
 * between updating, moving or creating an event, and rewrites the row only after Graph succeeds.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Http.HttpClientLibrary.Middleware.Options;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Outlook
{
    /// <summary>
    /// Mirrors lead appointments (sales step meetings and calendar bookings on the sales calendars)
    /// into an employee's Outlook through Microsoft Graph. Nothing here may fail - or slow down -
    /// the sale save paths that call it: every Graph round trip runs on a background task and any
    /// error is logged and swallowed.
    /// </summary>
    public class LeadsCalendarSync : BusinessObject
    {
        /// <summary>
        /// Codes stored in the item_type column, so a sale step and a calendar item with the same
        /// numeric id keep separate correlation rows.
        /// </summary>
        private const int TypeSaleStep = 0;
        private const int TypeCalendarItem = 1;

        /// <summary>
        /// Windows time zone id sent to Graph as the event's time zone when the owner has no
        /// leads_graph_timezone value.
        /// </summary>
        private const string DefaultTimeZoneId = "Romance Standard Time";

        public LeadsCalendarSync(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>Portal databases only, switched off through the leads_graph_sync setting, and only when the Graph app secret is available.</summary>
        public bool IsActive
        {
            get
            {
                // leads_graph_sync turns sync off only on the exact value "0"; any other value
                // keeps it on.
                return this.GetParameterValue("is_portal_db", 0) == "1"
                    && this.GetParameterValue("leads_graph_sync", 0) != "0"
                    && ServerSecrets.Has(ServerSecret.GraphAppSecret);
            }
        }

        private bool UseTeams(int aOwnerId)
        {
            // Teams meetings are on for an owner unless the setting is exactly "0".
            return this.GetParameterValue("leads_graph_teams", aOwnerId) != "0";
        }

        private bool InviteLead(int aOwnerId)
        {
            // Owner-level switch: when it is off, the snapshot carries no lead e-mail, so the lead
            // is never added as an attendee whatever the per-save choice.
            return (this.GetParameterValue("leads_graph_invite_lead", aOwnerId) != "0");
        }

        public bool CanInviteLead(int aOwnerId)
        {
            return this.IsActive && this.InviteLead(aOwnerId);
        }

        /// <summary>Whether a sale step currently has a mirrored Outlook appointment. Reads only the correlation table - no Graph round trip.</summary>
        public bool HasAppointment(int aSaleStepId)
        {
            // Ids of zero or less skip the database entirely; with no row, ReadMapping returns an
            // empty EventId, which reads as false.
            return aSaleStepId > 0 && this.ReadMapping(TypeSaleStep, aSaleStepId).EventId.Length > 0;
        }

        private string TimeZoneId(int aOwnerId)
        {
            string lId = this.GetParameterValue("leads_graph_timezone", aOwnerId);
            return lId.Length > 0 ? lId : DefaultTimeZoneId;
        }

        /// <summary>A club can own the calendar in its own tenant (leads_graph_app = club); otherwise the headquarters client is used.</summary>
        private GraphServiceClient ResolveClient(int aOwnerId)
        {
            // Only the value "club" (any casing) selects the club's own client, and only if that
            // club is among the connected user's clubs; otherwise the headquarters client is used.
            if (String.Equals(this.GetParameterValue("leads_graph_app", aOwnerId), "club", StringComparison.OrdinalIgnoreCase))
            {
                Club lClub = this.ConnectedUser.Clubs.FindByClubId(aOwnerId);
                if (lClub != null)
                {
                    return lClub.GraphServiceClient;
                }
            }
            return this.ConnectedUser.GraphServiceClientTorveNo;
        }

        /// <summary>
        /// Creates, updates or removes the mirrored appointment belonging to a sale step. aInviteLead is the
        /// caller's per-save invitation choice; null means "no choice offered on this path", in which case an
        /// existing appointment keeps its stored choice and a new one follows the step's own setting.
        /// </summary>
        public void PushAppointment(Sales.Sale aSale, Sales.SaleStep aSaleStep, Sales.Step aStep, bool? aInviteLead = null)
        {
            if (!this.IsActive || aSale == null || aSaleStep == null)
            {
                return;
            }
            // PlannedFor is the employee whose mailbox receives the event; missing date, missing
            // employee or cancellation all lead to removal instead of a push.
            if (!aSaleStep.PlannedDate.HasValue || !aSaleStep.PlannedFor.HasValue || aSaleStep.Cancelled)
            {
                // No date any more or cancelled: the appointment must not linger.
                this.RemoveAppointment(aSaleStep?.Id ?? 0, aSale.OwnerId);
                return;
            }
            // Both the resolved default and the raw caller answer are passed on, so PushAsync can
            // tell an explicit choice from a default when an event already exists.
            this.Push(TypeSaleStep, aSaleStep.Id, aSale, aSaleStep.PlannedFor.Value, aSaleStep.PlannedDate.Value, aSaleStep.PlannedDateEnd,
                      aStep?.Description ?? String.Empty, aSaleStep.Note, StepDefault(aStep, aInviteLead), aInviteLead);
        }

        private static bool StepDefault(Sales.Step aStep, bool? aAnswer)
        {
            // An explicit answer wins; otherwise only InviteLeadMode.Always gives true, and a null
            // step counts as Never. Example: answer null, step set to Always, gives true.
            if (aAnswer.HasValue)
            {
                return aAnswer.Value;
            }
            return (aStep?.InviteLead ?? Sales.InviteLeadMode.Never) == Sales.InviteLeadMode.Always;
        }

        public void RemoveAppointment(int aSaleStepId, int aOwnerId)
        {
            this.Remove(TypeSaleStep, aSaleStepId, aOwnerId);
        }

        public void PushCalendarItem(Sales.CalendarItem aItem)
        {
            // The item id keys the correlation row, so items with an id of zero or less are not
            // mirrored.
            if (!this.IsActive || aItem == null || aItem.Id <= 0)
            {
                return;
            }
            if (!aItem.HasSaleId || !aItem.SaleId.HasValue)
            {
                // No lead linked: nothing to mirror.
                return;
            }
            // The sale is built from the linked id to supply the lead's name, owner, language and
            // contact data for subject and body.
            Sales.Sale lSale = new Sales.Sale(this.ConnectedUser, aItem.SaleId.Value);
            // Calendar items never pass an answer and default to inviting, so a new event invites
            // the lead when the owner allows it and the lead has a valid e-mail, while an existing
            // event keeps its stored choice.
            this.Push(TypeCalendarItem, aItem.Id, lSale, aItem.EmployeeId, aItem.StartTime, aItem.StopTime,
                      aItem.Description, aItem.Note, true, null);
        }

        public void RemoveCalendarItem(int aCalItemId, int aOwnerId)
        {
            this.Remove(TypeCalendarItem, aCalItemId, aOwnerId);
        }

        private void Push(int aType, int aId, Sales.Sale aSale, int aEmployeeId, DateTime aStart, DateTime? aStop,
                          string aDescription, string aNote, bool aInviteDefault, bool? aInviteAnswer)
        {
            Employee lEmployee = this.ConnectedUser.Employees.FindById(aEmployeeId);
            // The employee's address is the Graph mailbox, so it must be valid, and only employees
            // on a sales calendar get events; otherwise any earlier mirror is removed.
            if (lEmployee == null || !ClubUtilities.IsValidEmail(lEmployee.EmailAddress) || !this.IsOnLeadsCalendar(lEmployee.Id))
            {
                // Maybe it used to be mirrored to someone else or someone else's calendar.
                this.Remove(aType, aId, aSale.OwnerId);
                return;
            }
            // A missing or non-positive duration becomes 30 minutes. Example: start 10:00 with
            // stop null or 09:45 gives an end of 10:30.
            DateTime lEnd = aStop ?? aStart.AddMinutes(30);
            if (lEnd <= aStart)
            {
                lEnd = aStart.AddMinutes(30);
            }

            // Settings, translations, bodies and the client are all resolved here on the calling
            // thread. The background task then needs only this snapshot and the correlation table.
            Appointment lSnapshot = new Appointment
            {
                ItemType = aType,
                ItemId = aId,
                Mailbox = lEmployee.EmailAddress,
                SubjectInternal = ((aDescription.Length > 0 ? aDescription + " - " : String.Empty) + aSale.FullName).Trim(),
                SubjectExternal = this.BuildExternalSubject(aSale),
                Start = aStart,
                End = lEnd,
                LocationName = aSale.ClubOwner?.Description ?? String.Empty,
                LeadName = aSale.FullName,
                LeadEmail = (this.InviteLead(aSale.OwnerId) && aSale.HasValidEmail) ? aSale.EmailAddress : String.Empty,
                InviteDefault = aInviteDefault,
                InviteAnswer = aInviteAnswer,
                BodyInternal = this.BuildBody(aSale, aDescription, aNote),
                BodyExternal = this.BuildExternalBody(aSale, lEmployee),
                Teams = this.UseTeams(aSale.OwnerId),
                TimeZone = this.TimeZoneId(aSale.OwnerId),
                Client = this.ResolveClient(aSale.OwnerId)
            };
            // Dispatch returns at once; the caller does not wait for Graph.
            this.Dispatch(() => PushAsync(lSnapshot), "push " + DescribeItem(aType, aId));
        }

        private void Remove(int aType, int aId, int aOwnerId)
        {
            // Checked here too because RemoveAppointment and RemoveCalendarItem are public and can
            // be reached without the push guards.
            if (!this.IsActive || aId <= 0)
            {
                return;
            }
            // Resolved before dispatch because choosing the client reads owner settings.
            GraphServiceClient lClient = this.ResolveClient(aOwnerId);
            this.Dispatch(() => RemoveAsync(aType, aId, lClient), "remove " + DescribeItem(aType, aId));
        }

        private static string InviteSuffix(bool? aInvite)
        {
            // Log suffix for the three invitation states: true, false and null (attendees left as
            // they are).
            return aInvite.HasValue ? (aInvite.Value ? " (lead invited)" : " (without the lead)") : " (attendees untouched)";
        }

        private static string DescribeItem(int aType, int aId)
        {
            return aType == TypeCalendarItem ? "calendar item " + aId : "salestep " + aId;
        }

        /// <summary>Runs Graph work off the request thread; failures are logged only.</summary>
        private void Dispatch(Func<Task> aWork, string aWhat)
        {
            // The outer catch covers a failure to start the task, the inner one a failure of the
            // work itself. Neither rethrows, so callers never see Graph errors.
            try
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await aWork();
                    }
                    catch (Exception lException)
                    {
                        this.InsertLoggingError("LeadsCalendarSync " + aWhat + " failed: " + lException.GetType().FullName + " - " + lException.Message, "Dispatch");
                    }
                });
            }
            catch (Exception lException)
            {
                this.InsertLoggingError("LeadsCalendarSync " + aWhat + " dispatch failed: " + lException.GetType().FullName + " - " + lException.Message, "Dispatch");
            }
        }

        private async Task PushAsync(Appointment aAppointment)
        {
            GraphServiceClient lClient = aAppointment.Client;
            // A change of mailbox gets a brand new event in the new calendar - the old one is removed first.
            Mapping lExisting = this.ReadMapping(aAppointment.ItemType, aAppointment.ItemId);
            // Order of precedence: explicit answer, else the stored choice of an existing event
            // (which may itself be null), else the default. Example: an existing row storing null
            // with no answer gives null, and the attendees are left untouched.
            bool? lInvite = aAppointment.InviteAnswer ?? (lExisting.EventId.Length > 0 ? lExisting.InviteLead : aAppointment.InviteDefault);
            string lLeadEmail = (lInvite == true) ? aAppointment.LeadEmail : String.Empty;
            // Internal subject and body, which carry contact details, are used only for an
            // explicit "without the lead"; true and null both use the lead-facing texts.
            bool lInternal = (lInvite == false);

            // Times are sent as local wall-clock strings without offset and are interpreted by
            // Graph in the snapshot's time zone.
            Event lEvent = new Event
            {
                Subject = BusinessObject.Truncate(lInternal ? aAppointment.SubjectInternal : aAppointment.SubjectExternal, 250),
                Body = new ItemBody { ContentType = BodyType.Html, Content = lInternal ? aAppointment.BodyInternal : aAppointment.BodyExternal },
                Start = new DateTimeTimeZone { DateTime = aAppointment.Start.ToString("yyyy-MM-ddTHH:mm:ss"), TimeZone = aAppointment.TimeZone },
                End = new DateTimeTimeZone { DateTime = aAppointment.End.ToString("yyyy-MM-ddTHH:mm:ss"), TimeZone = aAppointment.TimeZone },
                Location = new Location { DisplayName = aAppointment.LocationName },
                ResponseRequested = true,
                ReminderMinutesBeforeStart = 15
            };
            // Teams is requested only when the lead is actually invited or attendees are left as
            // they are, not for an explicit internal-only event.
            if (aAppointment.Teams && (lLeadEmail.Length > 0 || lInvite == null))
            {
                // Teams only with the lead invited or when the attendees are left untouched.
                lEvent.IsOnlineMeeting = true;
                lEvent.OnlineMeetingProvider = OnlineMeetingProviderType.TeamsForBusiness;
            }
            // With null, Attendees stays unset, so a PATCH keeps whatever attendees the event
            // already has. With false, an empty list clears them.
            if (lInvite != null)
            {
                List<Attendee> lAttendees = new List<Attendee>();
                if (lLeadEmail.Length > 0)
                {
                    lAttendees.Add(new Attendee { Type = AttendeeType.Required, EmailAddress = new EmailAddress { Address = lLeadEmail, Name = aAppointment.LeadName } });
                }
                lEvent.Attendees = lAttendees;
            }

            // The employee's mailbox changed: the old event and row are removed and lExisting is
            // reset, so the code below takes the create path in the new mailbox.
            if (lExisting.EventId.Length > 0 && !String.Equals(lExisting.Mailbox, aAppointment.Mailbox, StringComparison.OrdinalIgnoreCase))
            {
                await this.DeleteEvent(lClient, lExisting.Mailbox, lExisting.EventId);
                this.DeleteMapping(aAppointment.ItemType, aAppointment.ItemId);
                lExisting = new Mapping { Mailbox = String.Empty, EventId = String.Empty, JoinUrl = String.Empty, InviteLead = lExisting.InviteLead };
            }

            if (lExisting.EventId.Length > 0)
            {
                // MaxRetry = 0 means a failed update is not retried here. The failure surfaces
                // in Dispatch's log and the mapping stays as it was.
                Event lUpdated = await lClient.Users[aAppointment.Mailbox].Events[lExisting.EventId].PatchAsync(lEvent, rc => rc.Options.Add(new RetryHandlerOption { MaxRetry = 0 }));
                this.SaveMapping(aAppointment.ItemType, aAppointment.ItemId, aAppointment.Mailbox, lExisting.EventId,
                    lUpdated?.OnlineMeeting?.JoinUrl ?? lExisting.JoinUrl, lInvite);
                this.InsertLoggingInformation("LeadsCalendarSync updated event for " + DescribeItem(aAppointment.ItemType, aAppointment.ItemId) + " in " + aAppointment.Mailbox + InviteSuffix(lInvite), "PushAsync");
                return;
            }

            // Create path, also used after a mailbox change; a null response leaves no row, so the
            // next push tries to create again.
            Event lCreated = await lClient.Users[aAppointment.Mailbox].Events.PostAsync(lEvent, rc => rc.Options.Add(new RetryHandlerOption { MaxRetry = 0 }));
            if (lCreated == null)
            {
                return;
            }
            // The row is written only after Graph returns the event, so a failed create leaves
            // nothing that would later be patched.
            this.SaveMapping(aAppointment.ItemType, aAppointment.ItemId, aAppointment.Mailbox, lCreated.Id, lCreated.OnlineMeeting?.JoinUrl, lInvite);
            this.InsertLoggingInformation("LeadsCalendarSync created event for " + DescribeItem(aAppointment.ItemType, aAppointment.ItemId) + " in " + aAppointment.Mailbox + InviteSuffix(lInvite) + (String.IsNullOrEmpty(lCreated.OnlineMeeting?.JoinUrl) ? String.Empty : " with Teams link"), "PushAsync");
        }

        private async Task RemoveAsync(int aType, int aId, GraphServiceClient aClient)
        {
            Mapping lMapping = this.ReadMapping(aType, aId);
            // No row means nothing was mirrored, so there is nothing to delete.
            if (lMapping.EventId.Length == 0)
            {
                return;
            }
            // The row is deleted only after the Graph delete succeeds or reports 404; any other
            // error leaves the row, so a later remove can try again.
            await this.DeleteEvent(aClient, lMapping.Mailbox, lMapping.EventId);
            this.DeleteMapping(aType, aId);
            this.InsertLoggingInformation("LeadsCalendarSync removed event for " + DescribeItem(aType, aId) + " from " + lMapping.Mailbox, "RemoveAsync");
        }

        /// <summary>Deletes an event; one that is already gone counts as deleted.</summary>
        private async Task DeleteEvent(GraphServiceClient aClient, string aMailbox, string aEventId)
        {
            try
            {
                await aClient.Users[aMailbox].Events[aEventId].DeleteAsync();
            }
            catch (Microsoft.Kiota.Abstractions.ApiException lException) when (lException.ResponseStatusCode == (int)HttpStatusCode.NotFound)
            {
            }
        }

        private string BuildExternalSubject(Sales.Sale aSale)
        {
            string lOwner = aSale.ClubOwner?.Description ?? String.Empty;
            // If the translation is empty, the fallback joins owner and name and trims spaces and
            // dashes. Example: owner empty and name "Ann" gives " - Ann", trimmed to "Ann".
            string lText = this.Translate("msgLeadAppointmentSubject", aSale.LanguageId, lOwner, aSale.FullName, String.Empty, String.Empty);
            if (lText.Length == 0)
            {
                lText = (lOwner + " - " + aSale.FullName).Trim(' ', '-');
            }
            return lText;
        }

        private string BuildExternalBody(Sales.Sale aSale, Employee aEmployee)
        {
            string lOwner = aSale.ClubOwner?.Description ?? String.Empty;
            // Lead-facing body: only the translated text and the owner name, with no phone,
            // e-mail, source or note.
            string lText = this.Translate("msgLeadAppointmentBody", aSale.LanguageId, aEmployee?.FullName?.Trim() ?? String.Empty, lOwner, String.Empty, String.Empty);
            StringBuilder lBody = new StringBuilder();
            if (lText.Length > 0)
            {
                lBody.Append("<p>").Append(WebUtility.HtmlEncode(lText)).Append("</p>");
            }
            if (lOwner.Length > 0)
            {
                lBody.Append("<p><i>").Append(WebUtility.HtmlEncode(lOwner)).Append("</i></p>");
            }
            return lBody.ToString();
        }

        private string BuildBody(Sales.Sale aSale, string aDescription, string aNote)
        {
            StringBuilder lBody = new StringBuilder();
            // Skips blank values so no empty labels appear; label and value are HTML-encoded
            // before insertion.
            void lAppend(string aLabel, string aValue)
            {
                if (String.IsNullOrWhiteSpace(aValue))
                {
                    return;
                }
                lBody.Append(WebUtility.HtmlEncode(aLabel)).Append(": ").Append(WebUtility.HtmlEncode(aValue.Trim())).Append("<br/>");
            }
            lBody.Append("<p><b>").Append(WebUtility.HtmlEncode(aSale.FullName)).Append("</b></p><p>");
            lAppend(this.Translate("LBLTELEPHONE"), aSale.TelephoneNumber);
            lAppend(this.Translate("LBLMOBILE"), aSale.MobileNumber);
            lAppend(this.Translate("LBLEMAIL"), aSale.EmailAddress);
            lAppend(this.Translate("lblSalesSource"), aSale.ProspectSource);
            lAppend(this.Translate("lblStep"), aDescription);
            lBody.Append("</p>");
            if (!String.IsNullOrWhiteSpace(aNote))
            {
                // Line breaks become <br/> after encoding, so the inserted tags themselves are not
                // encoded.
                lBody.Append("<p>").Append(WebUtility.HtmlEncode(aNote.Trim()).Replace("\n", "<br/>")).Append("</p>");
            }
            lBody.Append("<p><i>TorveNo</i></p>");
            return lBody.ToString();
        }

        /// <summary>Only employees on one of the sales calendars get a mirror.</summary>
        private bool IsOnLeadsCalendar(int aEmployeeId)
        {
            // Linear scan over every sales calendar; the first calendar listing the employee is
            // enough.
            foreach (Sales.Calendar lCalendar in this.ConnectedUser.SalesCalendars)
            {
                if (lCalendar.Employees.FindById(aEmployeeId) != null)
                {
                    return true;
                }
            }
            return false;
        }

        private Mapping ReadMapping(int aType, int aId)
        {
            // Empty strings rather than nulls let callers test EventId.Length directly; without a
            // matching row this empty mapping is returned.
            Mapping lMapping = new Mapping { Mailbox = String.Empty, EventId = String.Empty, JoinUrl = String.Empty, InviteLead = null };
            using (SqlConnection lConnection = new SqlConnection(this.ConnectedUser.ConnectionString))
            {
                lConnection.Open();
                using (SqlCommand lCommand = new SqlCommand("SELECT mailbox, event_id, join_url, invite_lead FROM Sales.STOUTLOOKEVENT WHERE item_type = @type AND item_id = @id", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@type", aType);
                    lCommand.Parameters.AddWithValue("@id", aId);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lMapping.Mailbox = lReader.IsDBNull(0) ? String.Empty : lReader.GetString(0);
                            lMapping.EventId = lReader.IsDBNull(1) ? String.Empty : lReader.GetString(1);
                            lMapping.JoinUrl = lReader.IsDBNull(2) ? String.Empty : lReader.GetString(2);
                            lMapping.InviteLead = lReader.IsDBNull(3) ? (bool?)null : lReader.GetBoolean(3);
                        }
                    }
                }
            }
            return lMapping;
        }

        private void SaveMapping(int aType, int aId, string aMailbox, string aEventId, string aJoinUrl, bool? aInviteLead)
        {
            using (SqlConnection lConnection = new SqlConnection(this.ConnectedUser.ConnectionString))
            {
                lConnection.Open();
                // Delete plus insert in one batch acts as an upsert, leaving one row for the item
                // from this path.
                using (SqlCommand lCommand = new SqlCommand(@"DELETE FROM Sales.STOUTLOOKEVENT WHERE item_type = @type AND item_id = @id;
                                          INSERT INTO Sales.STOUTLOOKEVENT (item_type, item_id, mailbox, event_id, join_url, created_on, invite_lead)
                                          VALUES (@type, @id, @mailbox, @event, @join, @created, @invite);", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@type", aType);
                    lCommand.Parameters.AddWithValue("@id", aId);
                    lCommand.Parameters.AddWithValue("@mailbox", Truncate(aMailbox, 200));
                    lCommand.Parameters.AddWithValue("@event", Truncate(aEventId, 600));
                    // Values are cut to the column limits; a null join URL is stored as NULL.
                    lCommand.Parameters.AddWithValue("@join", (object)Truncate(aJoinUrl, 1000) ?? DBNull.Value);
                    lCommand.Parameters.AddWithValue("@created", this.Now);
                    // A null choice is stored as NULL and read back as null by ReadMapping, which
                    // keeps the "attendees untouched" state across saves.
                    lCommand.Parameters.AddWithValue("@invite", (object)aInviteLead ?? DBNull.Value);
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        private void DeleteMapping(int aType, int aId)
        {
            using (SqlConnection lConnection = new SqlConnection(this.ConnectedUser.ConnectionString))
            {
                lConnection.Open();
                using (SqlCommand lCommand = new SqlCommand("DELETE FROM Sales.STOUTLOOKEVENT WHERE item_type = @type AND item_id = @id", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@type", aType);
                    lCommand.Parameters.AddWithValue("@id", aId);
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Plain snapshot passed to the background task; it holds no database or settings access of
        /// its own.
        /// </summary>
        private class Appointment
        {
            public int ItemType;
            public int ItemId;
            public string Mailbox;
            public string SubjectInternal;
            public string SubjectExternal;
            public DateTime Start;
            public DateTime End;
            public string LocationName;
            public string LeadName;
            public string LeadEmail;
            public bool InviteDefault;
            public bool? InviteAnswer;
            public string BodyInternal;
            public string BodyExternal;
            public bool Teams;
            public string TimeZone;
            public GraphServiceClient Client;
        }

        /// <summary>
        /// Value type: assigning or resetting lExisting in PushAsync copies the fields rather than
        /// sharing them.
        /// </summary>
        private struct Mapping
        {
            public string Mailbox;
            public string EventId;
            public string JoinUrl;
            public bool? InviteLead;
        }
    }
}
