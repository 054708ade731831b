/*
 * Wraps one lead row (STSALERow) and exposes its columns as properties: nulls read as empty
 * strings or null, and stored text is cut to column width. InsertStep records a new sale step,
 * closes or cancels the previous appointment, sets Status, can build a templated mail with an
 * iCalendar invite, and pushes the appointment to calendar sync. Outgoing mail and SMS are queued
 * as outbox rows after ReplaceWithMemberInfo fills the placeholder tokens. Update writes one
 * history row for each tracked column whose original value differs from the current one, then
 * saves the row and raises notifications. The cached mSaleSteps and mRefData are reset to null
 * after step changes so that later reads reload them.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using System.Data;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Integrations.Outlook;
using Newtonsoft.Json;
using Drabezo.TorveNo.BusinessLayer.Integrations.LeadGains;
using Microsoft.Data.SqlClient;
using System.Net.Http;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// Business entity for a single lead; every property reads or writes the wrapped _row, and
    /// nothing reaches the database until Update, Delete or one of the explicit insert methods
    /// runs.
    /// </summary>
    public class Sale : BaseImageEntity, IImageEntity, IEntity
    {
        /// <summary>
        /// Static and writable, so it is shared by every Sale in the process; the _imageFormat
        /// override and LoadImage's cache store both read it.
        /// </summary>
        public static System.Drawing.Imaging.ImageFormat ImageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
        /// <summary>
        /// Static limit shared by all instances and handed to the base image handling through the
        /// _imageMaxSize override.
        /// </summary>
        public static int ImageMaxSize = 256;
        /// <summary>
        /// One lock for the whole process, used by SendEmailQueued and SendSMSQueued so that an
        /// outbox insert and the MAX(message_id) read after it are not interleaved with another
        /// queued insert from this process.
        /// </summary>
        private static readonly object OutboxQueueLock = new object();
        /// <summary>
        /// Token names without brackets; ReplaceBuddyTokens checks this list first so it can skip
        /// the service calls, and its replacement dictionary uses the same keys.
        /// </summary>
        private static readonly string[] BuddyTokens = { "BUDDYPASSCODE", "BUDDYPASSURL", "BUDDYFIRSTNAME", "REFERRERFIRSTNAME", "BUDDYJOINURL" };

        /// <summary>
        /// Calendar sync for this lead, created on first use.
        /// </summary>
        internal LeadsCalendarSync LeadsCalendarSync
        {
            // Created lazily with the current ConnectedUser; both constructors set ConnectedUser
            // first, so it is available by the time this getter first runs.
            get { return mLeadsCalendarSync ?? (mLeadsCalendarSync = new LeadsCalendarSync(ConnectedUser)); }
        }

        /// <summary>
        /// True when inviting the prospect should be offered for this step: the step's InviteLead mode is "Ask",
        /// the prospect has a valid email and the owner can invite leads. When the sale step already has an
        /// appointment, do not ask again.
        /// </summary>
        public bool MustAskInviteLead(Step aStep, int aSaleStepId = 0)
        {
            // The checks short-circuit in order, so CanInviteLead and HasAppointment only run once
            // the step mode and the email check pass; an aSaleStepId of zero or less skips the
            // appointment lookup entirely.
            return aStep != null
                && aStep.InviteLead == InviteLeadMode.Ask
                && HasValidEmail
                && LeadsCalendarSync.CanInviteLead(OwnerId)
                && (aSaleStepId <= 0 || !LeadsCalendarSync.HasAppointment(aSaleStepId));
        }

        /// <summary>
        /// The wrapped data row; it is readonly, but its column values change through the property
        /// setters and are saved by Update.
        /// </summary>
        private readonly Drabezo.TorveNo.DataLayer.DLSales.STSALERow _row;
        /// <summary>
        /// Cache filled by SaleSteps(); the step-changing methods set it to null so the next call
        /// reloads from the database.
        /// </summary>
        private SaleSteps mSaleSteps;

        /// <summary>
        /// Owner-level parameter; when it equals "1", InsertStep does not send the automatic mail
        /// for a planned step unless the appointment was self-booked.
        /// </summary>
        public const string AppointmentMailSelfBookedOnlyParameter = "sale_appointment_mail_self_booked_only";
        /// <summary>
        /// Cache for Referrals, filled on first read or assigned through its setter.
        /// </summary>
        private Drabezo.TorveNo.DataLayer.DLSales.STSALEDataTable mRefData;
        private LeadsCalendarSync mLeadsCalendarSync;

        /// <summary>
        /// Read-only key taken from the row; it is used as the sale id in every adapter call below.
        /// </summary>
        public override int Id
        {
            get { return _row.sale_id; }
        }

        /// <summary>
        /// First name then last name, trimmed, so a missing part leaves no stray space: Firstname
        /// "Ann" with an empty Description gives "Ann".
        /// </summary>
        public string FullName
        {
            get { return (this.Firstname + " " + this.Description).Trim(); }
        }

        public string LastName
        {
            get { return this.Description; }
        }

        /// <summary>
        /// Same parts as FullName in reverse order, again trimmed at both ends.
        /// </summary>
        public string FullNameStartWithFamily
        {
            get { return (this.Description + " " + this.Firstname).Trim(); }
        }

        /// <summary>
        /// Reports this entity as not in use in every case.
        /// </summary>
        public override bool IsInUse()
        {
            return false;
        }

        protected override System.Drawing.Imaging.ImageFormat _imageFormat
        {
            get { return ImageFormat; }
        }

        protected override int _imageMaxSize
        {
            get { return ImageMaxSize; }
        }

        /// <summary>
        /// Builds a relative query string from Id and the image extension; HashSha1 comes from
        /// ImageHash and is empty when no picture hash is stored.
        /// </summary>
        public ImageInfo ImageInfo
        {
            get
            {
                return new ImageInfo
                {
                    Url = string.Format("type=sale&data={0}&format={1}", Id, ImageFormatExtension),
                    HashSha1 = this.ImageHash
                };
            }
        }

        /// <summary>
        /// Wraps a row the caller already loaded; no database access takes place.
        /// </summary>
        public Sale(ConnectedUser aConnectedUser, Drabezo.TorveNo.DataLayer.DLSales.STSALERow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this._row = aRow;
        }
        /// <summary>
        /// Loads the row by id and throws BLException(SaleNotFound) unless exactly one row comes
        /// back, so a missing id and duplicate rows are both rejected.
        /// </summary>
        public Sale(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            var lData = new Drabezo.TorveNo.DataLayer.DLSales.STSALEDataTable();
            using (var lTableAdapter = this.TableAdapters.SaleTableAdapter)
            {
                lTableAdapter.FillById(lData, aId);
                if (lData.Rows.Count != 1) { throw new BLException(ReturnCodes.SaleNotFound); }
                _row = (Drabezo.TorveNo.DataLayer.DLSales.STSALERow)lData.Rows[0];
            }
        }

        public override int OwnerId
        {
            get { return _row.owner_id; }
            set { _row.owner_id = value; }
        }

        /// <summary>
        /// Fallback chain: the club matching OwnerId, then the user's current club, then the first
        /// active club; mail sending, ICS data and placeholder replacement all use this club.
        /// </summary>
        public Club ClubOwner
        {
            get { return this.ConnectedUser.Clubs.FindByClubId(this.OwnerId) ?? this.ConnectedUser.CurrentClub ?? this.ConnectedUser.Clubs.GetFirstActiveClub; }
        }

        public override string Description
        {
            get
            {
                // Description is the lastname column, trimmed on read; LastName and FullName go
                // through this getter.
                if (!_row.IslastnameNull()) { return _row.lastname.Trim(); }
                return string.Empty;
            }
            set
            {
                // Truncated to 50 characters so the value fits the column before Update saves it.
                _row.lastname = BusinessObject.Truncate(value, 50);
            }
        }
        public string Firstname
        {
            get
            {
                if (!_row.IsfirstnameNull()) { return _row.firstname.Trim(); }
                return string.Empty;
            }
            set
            {
                _row.firstname = BusinessObject.Truncate(value, 50);
            }
        }

        public string LanguageId
        {
            get
            {
                // Unlike the name fields this value is not trimmed; it selects the template
                // language in InsertStep and SendSaleEnquiry.
                if (!_row.Islang_idNull()) { return _row.lang_id; }
                return string.Empty;
            }
            set
            {
                _row.lang_id = BusinessObject.Truncate(value, 5);
            }
        }
        public bool Male
        {
            // True only when the male column holds 1; the setter writes 1 or 0, and Gender reads
            // and writes the same column.
            get { return (_row.male == 1); }
            set
            {
                if (value) { _row.male = 1; } else { _row.male = 0; }
            }
        }

        public string CountryCode
        {
            get
            {
                // A stored code is used only when it is non-null and non-empty; otherwise the
                // owner's country code applies, or an empty string when there is no Owner.
                if (!_row.Iscountry_codeNull() && _row.country_code.Length > 0)
                {
                    return _row.country_code;
                }
                else
                {
                    if (Owner == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return Owner.CountryCode;
                    }
                }
            }
            set
            {
                _row.country_code = BusinessObject.Truncate(value, 3);
            }
        }

        public GenderType Gender
        {
            get
            {
                // Casts the shared male column straight to GenderType; Update's history maps 0, 1
                // and 2 to female, male and others, and any other value to unknown.
                return (GenderType)_row.male;
            }
            set
            {
                _row.male = (int)value;
            }
        }

        public SaleStatusType Status
        {
            // Plain cast of sale_status; InsertStep, StepBack and InterruptAppointment set it and
            // then call Update.
            get { return (SaleStatusType)_row.sale_status; }
            set
            {
                _row.sale_status = (int)value;
            }
        }

        public string TelephoneNumber
        {
            get
            {
                if (!_row.Istelephone_nbrNull()) { return _row.telephone_nbr.Trim(); }
                return string.Empty;
            }
            set
            {
                _row.telephone_nbr = BusinessObject.Truncate(value, 50);
            }
        }

        public DateTime? BirthDate
        {
            get
            {
                // A null column maps to a null date, and assigning null writes DBNull through
                // SetbirthdayNull.
                if (!_row.IsbirthdayNull()) { return _row.birthday; }
                return null;
            }
            set
            {
                if (value == null) { _row.SetbirthdayNull(); } else { _row.birthday = (DateTime)value; }
            }
        }

        public DateTime CreatedOn
        {
            get
            { return _row.created_on; }
            set
            {
                _row.created_on = value;
            }
        }
        public string CreatedBy
        {
            get
            {
                return _row.created_by;
            }
            set
            {
                _row.created_by = BusinessObject.Truncate(value, 100);
            }
        }
        /// <summary>
        /// The getter returns the stored value; the setter ignores the assigned value and stores
        /// ConnectedUser.Now.
        /// </summary>
        public DateTime LastModifiedOn
        {
            get { return _row.last_modified; }
            set
            {
                _row.last_modified = this.ConnectedUser.Now;
            }
        }

        public Int32 Age
        {
            get
            {
                // Returns 0 when no birth date is stored; otherwise ClubUtilities.GetAge computes
                // the age from BirthDate.
                if (!this.BirthDate.HasValue == true) { return 0; }
                return ClubUtilities.GetAge(this.BirthDate.Value);
            }
        }

        public string FullAddress
        {
            get
            {
                // Empty only when street, zip and city are all empty; otherwise formatted as
                // "street, zip city", for example "Main 1, 1000 Town".
                if ((this.AddressLine == string.Empty) && (this.Zip == string.Empty) && (this.City == string.Empty)) { return string.Empty; }
                return (this.AddressLine + ", " + this.Zip + " " + this.City).Trim();
            }
        }

        public string City
        {
            get
            {
                if (!_row.IscityNull()) { return _row.city.Trim(); }
                return string.Empty;
            }
            set
            {
                _row.city = BusinessObject.Truncate(value, 50);
            }
        }
        public string AddressLine
        {
            get
            {
                if (!_row.IsstreetNull()) { return _row.street.Trim(); }
                return string.Empty;
            }
            set
            {
                _row.street = BusinessObject.Truncate(value, 50);
            }
        }
        public string Zip
        {
            get
            {
                if (!_row.IszipNull()) { return _row.zip.Trim(); }
                return string.Empty;
            }
            set
            {
                _row.zip = BusinessObject.Truncate(value, 50);
            }
        }
        public string MobileNumber
        {
            get
            {
                if (!_row.Ismobile_nbrNull())
                {
                    // Keeps only '+' and digits from the stored value, so "+32 (0)470 12.34.56"
                    // reads as "+320470123456"; the setter stores the raw text, truncated to 50.
                    var lPhoneChars = "+0123456789";
                    var lPhoneNumber = string.Empty;
                    foreach (var lChar in _row.mobile_nbr.ToCharArray())
                    {
                        if (lPhoneChars.IndexOf(lChar) != -1)
                        { lPhoneNumber += Convert.ToString(lChar); }
                    }
                    return lPhoneNumber;
                }
                return string.Empty;
            }
            set
            {
                _row.mobile_nbr = BusinessObject.Truncate(value, 50);
            }
        }
        public string EmailAddress
        {
            get
            {
                // Maps the listed accented letters to plain ASCII on read and trims the result; a
                // null column reads as an empty string.
                var lMail = (_row.Isemail_addressNull()) ? string.Empty : _row.email_address
                    .Replace("é", "e")
                    .Replace("è", "e")
                    .Replace("á", "a")
                    .Replace("à", "a")
                    .Replace("ë", "e")
                    .Replace("ê", "e")
                    .Replace("ù", "u")
                    .Replace("ï", "i")
                    .Replace("ç", "c")
                    .Replace("ö", "o")
                    .Replace("ä", "a")
                    .Replace("ü", "u")
                    .Replace("ô", "o")
                    .Replace("î", "i")
                    .Replace("ñ", "n")
                    .Replace("Ü", "U")
                    .Replace("Ö", "O")
                    .Replace("Ï", "I")
                    .Replace("õ", "o")
                    .Replace("â", "a")
                    .Replace("i̎", "i")
                    .Replace("ñ", "n")
                    .Trim();
                var lMailChar = lMail.ToCharArray();
                lMail = string.Empty;
                foreach (var lChar in lMailChar)
                {
                    // The lChar < 256 test runs first, so Convert.ToByte never receives a
                    // character it cannot convert; characters at or below 32, such as spaces and
                    // control codes, are dropped, so "José @x" reads as "Jose@x".
                    if (lChar < 256 && Convert.ToByte(lChar) > 32) { lMail += Convert.ToString(lChar); }
                }
                return lMail;
            }
            set
            {
                // Alleen geldige ASCII chars toelaten.
                var lMailChar = value.ToCharArray();
                value = string.Empty;
                foreach (var lChar in lMailChar)
                {
                    if (lChar < 256 && Convert.ToByte(lChar) > 32) { value += Convert.ToString(lChar); }
                }
                _row.email_address = BusinessObject.Truncate(value, 50);
            }
        }
        public string NationalId
        {
            get
            {
                // Returned untrimmed; the setter truncates to 20 characters.
                if (!_row.Isnational_idNull()) { return _row.national_id; }
                return string.Empty;
            }
            set
            {
                _row.national_id = BusinessObject.Truncate(value, 20);
            }
        }
        public string Remarks
        {
            get
            {
                if (!_row.IsremarksNull()) { return _row.remarks; }
                return string.Empty;
            }
            set
            {
                // Stored without truncation, unlike the other text fields.
                _row.remarks = value;
            }
        }

        public string ProspectSource
        {
            get
            {
                // Used as the source sent to Leadgains, which falls back to a fixed name when this
                // is empty.
                if (!_row.Isprospect_sourceNull()) { return _row.prospect_source; }
                return string.Empty;
            }
            set
            {
                _row.prospect_source = BusinessObject.Truncate(value, 50);
            }
        }

        public string ProspectSubSource
        {
            get
            {
                if (!_row.Isprospect_sub_sourceNull()) { return _row.prospect_sub_source; }
                return string.Empty;
            }
            set
            {
                _row.prospect_sub_source = BusinessObject.Truncate(value, 50);
            }
        }

        /// <summary>
        /// Aantal verstuurde berichten naar deze lead.
        /// </summary>
        public int CountSentMessages
        {
            get
            {
                // Runs a count query on every read; the result is not cached.
                using (var lTableAdapter = this.TableAdapters.SentItemsTableAdapter)
                {
                    return lTableAdapter.CountBySaleId(Id);
                }
            }
        }

        public void InsertHistory(string updatedBy, string valueType, string oldValue, string newValue)
        {
            // Each argument is cut to its column width (50, 50, 250, 250) before the insert, which
            // stamps the row with Now and the current OwnerId.
            updatedBy = BusinessObject.Truncate(updatedBy, 50);
            valueType = BusinessObject.Truncate(valueType, 50);
            oldValue = BusinessObject.Truncate(oldValue, 250);
            newValue = BusinessObject.Truncate(newValue, 250);
            using (var lTableAdapter = this.TableAdapters.SaleHistoryTableAdapter)
            {
                lTableAdapter.Insert(this.Id, updatedBy, valueType, oldValue, newValue, Now, this.OwnerId);
            }
        }

        /// <summary>
        /// Builds a single-event iCalendar file as UTF-8 bytes; aSequence lets clients see a later
        /// invite as a newer version, and cancellation switches METHOD and STATUS to their cancel
        /// forms.
        /// </summary>
        public byte[] CreateICSFile(string subject, Step step, DateTime startdate, DateTime stopdate, bool cancellation = false, int aSequence = 0)
        {
            // Tijdzone uit de parameter "timezone", anders Europe/Brussels.
            var eventTimezone = GetParameterValue("timezone", 0);
            // The owner-independent "timezone" parameter is used as the TZID; an empty value or
            // the Windows zone name shown is replaced by the default IANA zone name.
            var timezone = string.IsNullOrEmpty(eventTimezone) || eventTimezone == "W.Europe Standard Time"
                ? "Europe/Brussels"
                : eventTimezone;

            var sb = new StringBuilder();
            // Every line goes through FoldLine before it is appended, so no single output line is
            // longer than 75 characters.
            void Append(string line) => sb.AppendLine(FoldLine(line));

            Append("BEGIN:VCALENDAR");
            Append("PRODID:-//Schedule an event");
            Append("VERSION:2.0");
            // CANCEL tells receiving clients to drop the event that has the same UID; REQUEST
            // creates or updates it.
            Append(cancellation ? "METHOD:CANCEL" : "METHOD:REQUEST");

            // iCalendar clients expect IANA zone names together with a VTIMEZONE definition.
            Append("BEGIN:VTIMEZONE");
            // The VTIMEZONE block carries the zone name from above with a +0100 standard offset
            // and a +0200 daylight offset, switching on the last Sunday of October and of March.
            Append("TZID:" + timezone);
            Append("BEGIN:STANDARD");
            Append("TZOFFSETFROM:+0200");
            Append("TZOFFSETTO:+0100");
            Append("TZNAME:CET");
            Append("DTSTART:19701025T030000");
            Append("RRULE:FREQ=YEARLY;BYDAY=-1SU;BYMONTH=10");
            Append("END:STANDARD");
            Append("BEGIN:DAYLIGHT");
            Append("TZOFFSETFROM:+0100");
            Append("TZOFFSETTO:+0200");
            Append("TZNAME:CEST");
            Append("DTSTART:19700329T020000");
            Append("RRULE:FREQ=YEARLY;BYDAY=-1SU;BYMONTH=3");
            Append("END:DAYLIGHT");
            Append("END:VTIMEZONE");

            Append("BEGIN:VEVENT");
            // Start and end are written as local wall-clock times under the TZID without any
            // conversion, while DTSTAMP is the current UTC time marked with Z.
            Append($"DTSTART;TZID={timezone}:{startdate:yyyyMMddTHHmmss}");
            Append($"DTEND;TZID={timezone}:{stopdate:yyyyMMddTHHmmss}");
            Append($"DTSTAMP:{DateTime.UtcNow:yyyyMMddTHHmmssZ}");
            // The UID depends only on the lead Id, so every invite for the same lead refers to one
            // calendar event, and a later request or cancel replaces the earlier one.
            Append($"UID:CPLEAD{Id}@torveno.local");
            Append("SUMMARY:" + EscapeIcs(subject));
            Append("DESCRIPTION:" + EscapeIcs(subject));
           Append("X-ALT-DESC;FMTTYPE=text/html:" + EscapeIcs(subject));
            Append($"LOCATION:" + EscapeIcs(ClubOwner.Description));
            // The organizer name falls back to "Club" when the club description is blank, and the
            // club email is the organizer address.
            Append($"ORGANIZER;CN=\"{EscapeIcs(string.IsNullOrWhiteSpace(ClubOwner.Description) ? "Club" : ClubOwner.Description)}\":MAILTO:{ClubOwner.Email}");
            Append($"ATTENDEE;CN=\"{EscapeIcs(this.FullName)}\";RSVP=FALSE;PARTSTAT=ACCEPTED:MAILTO:{this.EmailAddress}");
            // SEQUENCE laat clients een bijgewerkte uitnodiging herkennen.
            Append($"SEQUENCE:{(cancellation ? Math.Max(aSequence, new SaleSteps(ConnectedUser, Id).Count() + 1) : aSequence)}");
            if (cancellation) Append("STATUS:CANCELLED");

            Append("BEGIN:VALARM");
            // Display reminder 60 minutes before the start.
            Append("TRIGGER:-PT60M");
            Append("ACTION:DISPLAY");
            Append("DESCRIPTION:Reminder");
            Append("END:VALARM");

            Append("END:VEVENT");
            Append("END:VCALENDAR");

            // RFC 5545: moet UTF-8 zijn (namen/onderwerp)
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        // RFC 5545: escape teksten
        private string EscapeIcs(string input)
        {
            // Null or empty input gives an empty string; backslashes are escaped first so the
            // escapes added after them are not doubled, and CRLF is replaced before LF so one line
            // break becomes one \n, as in "a;b,c" to "a\;b\,c".
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            return input
                .Replace("\\", "\\\\")
                .Replace(";", "\\;")
                .Replace(",", "\\,")
                .Replace("\r\n", "\\n")
                .Replace("\n", "\\n");
        }

        // RFC 5545: max 75 chars per lijn
        private string FoldLine(string line)
        {
            // Lines up to 75 characters pass unchanged; longer ones are cut into 75-character
            // pieces joined by CRLF plus a space, so a 160-character line becomes pieces of 75, 75
            // and 10.
            if (line.Length <= 75)
                return line;

            var sb = new StringBuilder();
            int index = 0;
            while (index < line.Length)
            {
                int len = Math.Min(75, line.Length - index);
                sb.Append(line.Substring(index, len));
                index += len;
                if (index < line.Length)
                    sb.Append("\r\n ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends a step to this lead and returns a ReturnModel whose BalloonInfo holds the text
        /// for the user; aMailMode Collect puts mails into aMailCollector instead of the outbox,
        /// and aSkipBalloonAssembly returns before that text is built.
        /// </summary>
        public ReturnModel InsertStep(Step aStep, int? aResultId, string aEmployee, DateTime? aPlannedDate = null, DateTime? aPlannedDateEnd = null, int? aPlannedForEmpId = null, string aNote = "", int aColorId = 0, bool aSkipBalloonAssembly = false, MailMode aMailMode = MailMode.Auto, List<ComposedMail> aMailCollector = null, bool? aInviteLead = null, bool aSelfBooked = false)
        {
            ReturnModel lResult = new ReturnModel();
            StringBuilder lBalloon;

            // The last step is read before the insert, so its result decides how the previous
            // appointment is handled.
            var lLastStep = this.GetLastSaleStep();
            if (lLastStep != null)
            {
                if (lLastStep.ResultId != null)
                {
                    StepResult lStepResult = new StepResult(ConnectedUser, (int)lLastStep.ResultId);
                    //forward in activity
                    if (lStepResult.IsMove)
                    {
                        // A move result clears the old step's planned times and removes its
                        // calendar appointment; PushAppointment further down can create it again
                        // for the new step.
                        lLastStep.PlannedDate = null;
                        lLastStep.PlannedDateEnd = null;
                        lLastStep.Update(aEmployee);
                        // Verplaatsing: bestaande afspraak uit agenda's halen (wordt eventueel opnieuw aangemaakt)
                        this.LeadsCalendarSync.RemoveAppointment(lLastStep.Id, this.OwnerId);
                    }
                    else
                    {
                        // A still-planned, not yet cancelled step whose result is neither a call
                        // nor a show-up is marked cancelled and taken out of the calendars, and
                        // the user is told in BalloonInfo.
                        if (lLastStep.PlannedDate != null && !lLastStep.Cancelled && !lStepResult.IsCall && !lStepResult.IsShowUp)
                        {
                            var lHuman = lLastStep.PlannedDate.Value.ToString("ddd dd/MM/yyyy HH:mm");
                            lLastStep.Cancelled = true;
                            lLastStep.Update(aEmployee);
                            this.LeadsCalendarSync.RemoveAppointment(lLastStep.Id, this.OwnerId);
                            lResult.BalloonInfo = Translate("msgAppointmentRemovedFromCalendar", ConnectedUser.CultureId, lHuman, "", "", "");
                        }
                    }

                }
            }

            // Created outside a using block; the finally clause disposes it on every exit path,
            // including the early return for aSkipBalloonAssembly.
            var lSaleStepTableAdapter = this.TableAdapters.SaleStepTableAdapter;
            try
            {
                // The new step starts with the given result and plan, no finished date or
                // employee, and not cancelled.
                lSaleStepTableAdapter.Insert(Id, aStep.Id, aResultId, aPlannedForEmpId, aPlannedDate, null, null, aEmployee, ConnectedUser.Now, aPlannedDateEnd, false, aColorId, aNote);
                // Runs after the insert so the step just added is in place when overdue planned
                // steps of this sale are closed.
                lSaleStepTableAdapter.CloseOverduePlannedSteps(Id);

                // A planned date takes precedence over IsEnd, and IsEnd over a non-begin step; a
                // begin step without a date leaves Status unchanged, and each branch saves through
                // Update, which also writes history.
                if (aPlannedDate != null)
                { Status = SaleStatusType.Planned; this.Update(); }
                else if (aStep.IsEnd) { Status = SaleStatusType.Finished; this.Update(); }
                else if (!aStep.IsBegin) { Status = SaleStatusType.Interrupted; this.Update(); }

                #region send email
                // Mail is skipped for an automatic, not self-booked planned step when the owner
                // parameter is "1"; in every case it also needs a valid lead email and a template
                // id that ConnectedUser.EmailTemplates contains.
                if (!(aPlannedDate != null && !aSelfBooked && aMailMode == MailMode.Auto
                      && GetParameterValue(AppointmentMailSelfBookedOnlyParameter, this.OwnerId) == "1")
                    && this.HasValidEmail && aStep.EmailId > 0 && ConnectedUser.EmailTemplates.Contains(aStep.EmailId))
                {
                    Template lEmailTemplate = ConnectedUser.EmailTemplates.FindById(aStep.EmailId);
                    // The club placeholders are filled here; lead and buddy tokens are left for
                    // ReplaceWithMemberInfo when SendEmail runs.
                    var lMessage = this.ClubOwner.ReplaceWithClubInfo(lEmailTemplate.GetMessageForLanguage(this.LanguageId));
                    var lSubject = this.ClubOwner.ReplaceWithClubInfo(lEmailTemplate.GetSubjectForLanguage(this.LanguageId));
                    if (aPlannedDate != null)
                    {
                        // The @-wrapped forms are first reduced to plain bracket tokens so the
                        // replacements that follow handle both spellings.
                        lMessage = lMessage.Replace("@[APPOINTMENT_DATE]@", "[APPOINTMENT_DATE]");
                        lSubject = lSubject.Replace("@[APPOINTMENT_TIME]@", "[APPOINTMENT_TIME]");

                        // Dates are written as dd/MM/yyyy and times as HH:mm, so a 14:30 start
                        // gives "14:30".
                        lMessage = lMessage.Replace("[APPOINTMENT_DATE]", ((DateTime)aPlannedDate).ToString("dd/MM/yyyy"));
                        lMessage = lMessage.Replace("[APPOINTMENT_TIME]", ((DateTime)aPlannedDate).ToString("HH:mm"));
                        lSubject = lSubject.Replace("[APPOINTMENT_DATE]", ((DateTime)aPlannedDate).ToString("dd/MM/yyyy"));
                        lSubject = lSubject.Replace("[APPOINTMENT_TIME]", ((DateTime)aPlannedDate).ToString("HH:mm"));

                        lMessage = lMessage.Replace("@[ACTIVITYDAY]@", "[ACTIVITYDAY]");
                        lSubject = lSubject.Replace("@[ACTIVITYHOUR]@", "[ACTIVITYHOUR]");
                        lSubject = lSubject.Replace("@[ACTIVITYTIME]@", "[ACTIVITYTIME]");

                        lMessage = lMessage.Replace("[ACTIVITYDAY]", ((DateTime)aPlannedDate).ToString("dd/MM/yyyy"));
                        lMessage = lMessage.Replace("[ACTIVITYHOUR]", ((DateTime)aPlannedDate).ToString("HH:mm"));
                        lMessage = lMessage.Replace("[ACTIVITYTIME]", ((DateTime)aPlannedDate).ToString("HH:mm"));
                        lSubject = lSubject.Replace("[ACTIVITYDAY]", ((DateTime)aPlannedDate).ToString("dd/MM/yyyy"));
                        lSubject = lSubject.Replace("[ACTIVITYHOUR]", ((DateTime)aPlannedDate).ToString("HH:mm"));
                        lSubject = lSubject.Replace("[ACTIVITYTIME]", ((DateTime)aPlannedDate).ToString("HH:mm"));

                        // The employee name tokens are filled only in the body and only when the
                        // planned employee is found; the later pass in ReplaceWithMemberInfo uses
                        // the lead's assigned employee.
                        var lEmployee = aPlannedForEmpId != null ? this.ConnectedUser.Employees.FindById((int)aPlannedForEmpId) : null;
                        if (lEmployee != null)
                        {
                            lMessage = lMessage.Replace("[EMPLOYEENAME]", lEmployee.Name);
                            lMessage = lMessage.Replace("[EMPLOYEEFIRSTNAME]", lEmployee.FirstName);
                        }
                        // The cache is cleared so the count includes the step just inserted; that
                        // count becomes the SEQUENCE of the invite.
                        mSaleSteps = null;
                        var lSequence = this.SaleSteps().Count();
                        // Without an end time the appointment is given 30 minutes from its start.
                        var lICSFile = CreateICSFile(lSubject, aStep, (DateTime)aPlannedDate, aPlannedDateEnd ?? ((DateTime)aPlannedDate).AddMinutes(30), false, lSequence);
                        // The sent message is only reported when the mail was queued; in Collect
                        // mode SendOrCollectMail returns false, so no message is set.
                        if (SendOrCollectMail(lSubject, lMessage, ClubOwner.Email, lEmailTemplate.FileId, ClubOwner.NameStripped + ".ics", lICSFile, null, "", ""))
                        {
                            lResult.Message = Translate("msgEMailSent", ConnectedUser.CultureId, lSubject, "", "", "");
                        }
                    }
                    else
                    {
                        SendOrCollectMail(lSubject, lMessage, ClubOwner.Email, lEmailTemplate.FileId, "", null, null, "", "");
                    }


                }
                #endregion
                // Calendar sync for the planned appointment of the planned employee.
                if (aPlannedDate != null && aPlannedForEmpId != null)
                {
                    mSaleSteps = null; // force reload of sale steps so GetLastSaleStep returns the just-inserted one
                    this.LeadsCalendarSync.PushAppointment(this, this.GetLastSaleStep(), aStep, aInviteLead);
                }
                // Early exit still clears the step cache so later readers see the new step.
                if (aSkipBalloonAssembly) { mSaleSteps = null; return lResult; }
                lBalloon = new StringBuilder();

                // The balloon text is the previous step's result popup text, or the new step's
                // popup text when that is empty.
                string lStepResultDescription = string.Empty;
                if (lLastStep != null)
                {
                    if (lLastStep.ResultId != null)
                    {
                        StepResult lStepResult = new StepResult(ConnectedUser, (int)lLastStep.ResultId);
                        lStepResultDescription = lStepResult.PopupTextTranslation(ConnectedUser.CultureId);
                    }
                }
                if (string.IsNullOrEmpty(lStepResultDescription))
                {
                    if (aStep != null)
                    {
                        lStepResultDescription = aStep.PopupTextTranslation(ConnectedUser.CultureId);
                    }
                }

                // Lines are joined in this order: result text, planned employee and time, earlier
                // BalloonInfo, then Message.
                AppendBalloon(lStepResultDescription);
                if (aPlannedDate != null && aPlannedForEmpId != null)
                {
                    var lEmployee = this.ConnectedUser.Employees.FindById((int)aPlannedForEmpId);
                    if (lEmployee != null)
                    {
                        AppendBalloon(lEmployee.FullName.Trim() + " " + ((DateTime)aPlannedDate).ToString("ddd dd-MM-yyyy HH:mm"));
                    }
                }
                AppendBalloon(lResult.BalloonInfo);
                AppendBalloon(lResult.Message);

                // BalloonInfo is overwritten with the combined text, which already contains any
                // earlier BalloonInfo.
                lResult.BalloonInfo = lBalloon.ToString();
                mSaleSteps = null;
                return lResult;
            }
            finally
            {
                if (lSaleStepTableAdapter != null) { lSaleStepTableAdapter.Dispose(); }
            }
            // In Collect mode the mail goes into aMailCollector, or is dropped when that is null,
            // and false is returned; otherwise SendEmail queues it and reports success.
            bool SendOrCollectMail(string aMailSubject, string aMailBody, string aMailFrom = "", int? aMailFileId = null, string aMailFileName = "", byte[] aMailFileContent = null, int? aMailTemplateId = null, string aMailCC = "", string aMailBCC = "")
            {
                if (aMailMode == MailMode.Collect)
                {
                    aMailCollector?.Add(new ComposedMail
                    {
                        Subject = aMailSubject,
                        Body = aMailBody,
                        FromEmail = aMailFrom,
                        FileId = aMailFileId,
                        FileName = aMailFileName,
                        FileContent = aMailFileContent,
                        TemplateEmailId = aMailTemplateId,
                        CCRecipients = aMailCC,
                        BCCRecipients = aMailBCC
                    });
                    return false;
                }
                return SendEmail(aMailSubject, aMailBody, aMailFrom, aMailFileId, aMailFileName, aMailFileContent, aMailTemplateId, aMailCC, aMailBCC);
            }

            // Skips null or empty text and puts a line break between entries, so the result has no
            // blank lines.
            void AppendBalloon(string s) {
                if (string.IsNullOrEmpty(s)) return;
                if (lBalloon.Length > 0) lBalloon.AppendLine();
                lBalloon.Append(s);
            }
        }

        /// <summary>
        /// Stores the step result, then copies result types 1 to 5 into SaleSource and 6, 7 or 9
        /// into SaleResult, each followed by Update; other result types only change the step row.
        /// </summary>
        public void UpdateStepResult(int aSaleStepId, StepResult aResult, Employee aEmployee)
        {
            using (var lSaleStepTableAdapter = this.TableAdapters.SaleStepTableAdapter)
            {
                lSaleStepTableAdapter.UpdateResult(aResult.Id, aEmployee.EmployeeId, this.Now, aSaleStepId);
                if (aResult.ResultType == 1 || aResult.ResultType == 2 || aResult.ResultType == 4 || aResult.ResultType == 3 || aResult.ResultType == 5)
                {
                    this.SaleSource = (SaleSourceType)aResult.ResultType;
                    this.Update();
                }
                if (aResult.ResultType == 6 || aResult.ResultType == 7 || aResult.ResultType == 9)
                {
                    this.SaleResult = (SaleResultType)aResult.ResultType;
                    this.Update();
                }

            }
        }

        /// <summary>
        /// Fills the caller's table with every step of this sale; the adapter is disposed
        /// afterwards.
        /// </summary>
        public void LoadSteps(ref Drabezo.TorveNo.DataLayer.DLSales.STSALESTEPDataTable aSaleSteps)
        {
            using (var lSaleStepTableAdapter = this.TableAdapters.SaleStepTableAdapter)
            {
                lSaleStepTableAdapter.FillBySaleId(aSaleSteps, this.Id);
            }
        }

        /// <summary>
        /// Returns the cached collection, creating it on first use or after a step change has reset
        /// it.
        /// </summary>
        public SaleSteps SaleSteps()
        {
            if (mSaleSteps == null)
            {
                mSaleSteps = new SaleSteps(this.ConnectedUser, this.Id);
            }
            return mSaleSteps;
        }

        /// <summary>
        /// Queries the database on every call and returns null when the sale has no steps; it does
        /// not use the mSaleSteps cache.
        /// </summary>
        public SaleStep GetLastSaleStep()
        {
            var lSaleSteps = new Drabezo.TorveNo.DataLayer.DLSales.STSALESTEPDataTable();
            using (var lSaleStepTableAdapter = this.TableAdapters.SaleStepTableAdapter)
            {
                lSaleStepTableAdapter.FillByLastId(lSaleSteps, this.Id);
                SaleStep lSaleStep = null;
                if (lSaleSteps.Rows.Count > 0)
                {
                    lSaleStep = new SaleStep(this.ConnectedUser, (Drabezo.TorveNo.DataLayer.DLSales.STSALESTEPRow)lSaleSteps.Rows[0]);
                }
                return lSaleStep;
            }
        }

        /// <summary>
        /// Deletes the newest step, reopens the one before it and recomputes Status; SaleResult is
        /// always cleared and the row saved, even when there was no step to delete.
        /// </summary>
        public void StepBack()
        {
            var lLastStep = this.GetLastSaleStep();
            if (lLastStep != null)
            {
                lLastStep.Delete();
                mSaleSteps = null;

                lLastStep = this.GetLastSaleStep();
                if (lLastStep != null)
                {
                    // The result is looked up among the step's own results and is null when the
                    // step, its id or the match is missing.
                    var lStepResult = lLastStep.ResultId == null ? null : lLastStep.Step?.Results.FindById((int)lLastStep.ResultId);
                    if (lStepResult != null)
                    {
                        // Undoing a step whose result set the sale source (types 1 to 5) also
                        // clears SaleSource.
                        if (lStepResult.ResultType == 1 || lStepResult.ResultType == 2 || lStepResult.ResultType == 4 || lStepResult.ResultType == 3 || lStepResult.ResultType == 5)
                        {
                            this.SaleSource = SaleSourceType.Undefined;
                        }
                    }

                    // Reopening clears the result, planned employee, finish data and cancel flag,
                    // so the step reads as open again.
                    lLastStep.ResultId = null;
                    lLastStep.PlannedFor = null;
                    lLastStep.FinishedDate = null;
                    lLastStep.FinishedFor = null;
                    lLastStep.Cancelled = false;
                    lLastStep.Update();
                }
                mSaleSteps = null;
            }
            // Because the reopened step's ResultId was just cleared, Created is chosen when no
            // step remains or the remaining step is a begin step; otherwise Interrupted.
            var lNew = (lLastStep == null || (lLastStep.Step?.IsBegin == true && lLastStep.ResultId == null));
            Status = lNew ? SaleStatusType.Created : SaleStatusType.Interrupted;
            this.SaleResult = null;
            this.Update();


        }

        /// <summary>
        /// Onderbreekt een afspraak: markeert de bestaande step als geannuleerd en de lead als onderbroken.
        /// </summary>
        public void InterruptAppointment(SaleStep aSaleStep, Employee aEmployee)
        {
            // A null step does nothing and leaves Status unchanged.
            if (aSaleStep == null) return;

            aSaleStep.Cancelled = true;
            // The step is cancelled and finished now by the given employee; a null employee leaves
            // FinishedFor null and passes an empty name to Update.
            aSaleStep.FinishedDate = this.ConnectedUser.Now;
            aSaleStep.FinishedFor = aEmployee?.EmployeeId;
            aSaleStep.Update(aEmployee?.FullName ?? string.Empty);

            Status = SaleStatusType.Interrupted;
            this.Update();
            mSaleSteps = null;
        }

        public SaleSourceType SaleSource
        {
            // Undefined stands for a null column in both directions, so setting Undefined writes
            // DBNull.
            get { return (_row.Issale_sourceNull()) ? SaleSourceType.Undefined : (SaleSourceType)_row.sale_source; }
            set
            {
                if (value != SaleSourceType.Undefined) { _row.sale_source = (int)value; } else { _row.Setsale_sourceNull(); }

            }
        }

        public SaleResultType? SaleResult
        {
            // A null column maps to null; setting null writes DBNull.
            get { return (_row.Issale_resultNull()) ? null : (SaleResultType?)_row.sale_result; }
            set
            {
                if (value == null) { _row.Setsale_resultNull(); } else { _row.sale_result = (int)value; }
            }
        }

        public int? MemberId
        {
            get { return (_row.Ismember_idNull()) ? null : (int?)_row.member_id; }
            set
            {
                if (value == null) { _row.Setmember_idNull(); } else { _row.member_id = (int)value; }

            }
        }

        public int? EmployeeId
        {
            // The assigned employee id; Update compares it with its original value to decide
            // whether NotifyAssignedEmployee runs.
            get { return (_row.Isemp_idNull()) ? null : (int?)_row.emp_id; }
            set
            {
                if (value == null) { _row.Setemp_idNull(); } else { _row.emp_id = (int)value; }
            }
        }

        public string LeadgainsId
        {
            get
            {
                // Set from the contact id returned by Send2LeadgainsAsync; an empty string means
                // no id is stored.
                if (!_row.Isleadgains_idNull()) { return _row.leadgains_id; }
                return string.Empty;
            }
            set
            {
                _row.leadgains_id = BusinessObject.Truncate(value, 50);
            }
        }

        public Employee Employee
        {
            get
            {
                // Looked up in ConnectedUser.Employees on every read; null when unassigned or not
                // found.
                if (EmployeeId == null) { return null; }
                return this.ConnectedUser.Employees.FindById((int)EmployeeId);
            }
        }

        public string Campaign
        {
            get
            {
                // Unlike most text properties, a null column reads as null here, not as an empty
                // string.
                return _row.IscampaignNull() ? null : _row.campaign;
            }
            set
            {
                if (value is null) { _row.SetcampaignNull(); } else { _row.campaign = BusinessObject.Truncate(value, 50); }
            }
        }

        public int? ReferralId
        {
            get
            {
                // Id of the lead that referred this one; Delete clears this column on the leads
                // that point at the deleted lead.
                return _row.Isref_sale_idNull() ? null : (int?)_row.ref_sale_id;
            }
            set
            {
                if (value != null) { _row.ref_sale_id = (int)value; } else { _row.Setref_sale_idNull(); }
            }
        }

        public Drabezo.TorveNo.DataLayer.DLSales.STSALEDataTable Referrals
        {
            get
            {
                // The adapter is created and disposed on every read, but the query only runs while
                // mRefData is still null.
                using (var lTableAdapter = this.TableAdapters.SaleTableAdapter)
                {
                    if (mRefData == null) { mRefData = lTableAdapter.GetDataByRefSaleId(Id); }
                    return mRefData;
                }
            }
            set { mRefData = value; }
        }

        /// <summary>
        /// Builds a new BLSales list from Referrals on every access.
        /// </summary>
        public List<Sale> ListReferrals => new BLSales(ConnectedUser, Referrals).ToList;


        public void RemoveReferral(int aSaleId)
        {
            // Clears the referral link on the given sale; the cached Referrals table of this
            // instance is left unchanged.
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DLLeads.UpdateReferral(lConnection, null, aSaleId);
            }
        }

        public bool HasValidEmail
        {
            // Validates the filtered EmailAddress, so stored spaces and control characters do not
            // count against it.
            get { return ClubUtilities.IsValidEmail(this.EmailAddress); }
        }

        /// <summary>
        /// Zet een voorbereide mail in de uitgaande wachtrij.
        /// </summary>
        public bool SendComposedMail(ComposedMail aMail)
        {
            // A null mail returns false without queuing anything.
            if (aMail == null) return false;
            return SendEmail(aMail.Subject, aMail.Body, aMail.FromEmail, aMail.FileId, aMail.FileName, aMail.FileContent, aMail.TemplateEmailId, aMail.CCRecipients, aMail.BCCRecipients);
        }

        /// <summary>
        /// Queues a mail to the lead and returns true once the outbox row is inserted; an invalid
        /// address or any exception is logged and returns false.
        /// </summary>
        public bool SendEmail(string aSubject, string aText, string aFromEmail = "", int? aFileId = null, string aFileName = "", byte[] aFileContent = null, int? aTemplateEmailId = null, string aCCRecipients = "", string aBCCRecipients = "")
        {
            try
            {
                if (!this.HasValidEmail)
                {
                    this.InsertLoggingError("HasValidEmail FALSE: " + this.EmailAddress, "SendEmail");
                    return false;
                }
                var lFrom = string.Empty;
                // A sender address is used only when it contains "@"; otherwise the club email is
                // the sender.
                if (aFromEmail.Contains("@")) { lFrom = aFromEmail; } else { lFrom = this.ClubOwner.Email; }
                // Lead, club and buddy tokens are replaced at the moment the mail is queued.
                var lText = this.ReplaceWithMemberInfo(aText);
                var lSubject = this.ReplaceWithMemberInfo(aSubject);

                // With generated content, a new file group is made: the template's files are
                // copied first in SequenceNo order, then the generated file goes last, so two
                // template files plus an invite are numbered 1, 2 and 3.
                if (aFileContent != null)
                {
                    int lStat = 0;

                    int lNextId = this.ConnectedUser.EmailFileFactory.SelectNextFileId();

                    if (aFileId != null)
                    {
                        var lFiles = new EmailFiles(ConnectedUser, (int)aFileId);
                        foreach (var lEmailFile in lFiles.OrderBy(x => x.SequenceNo))
                        {
                            byte[] abFormFile = lEmailFile.Attachment;
                            // Empty template attachments are skipped without taking a sequence
                            // number.
                            if (abFormFile != null && abFormFile.Length > 0)
                            {
                                this.ConnectedUser.EmailFileFactory.Insert(lNextId, lStat += 1, lEmailFile.FileName, abFormFile);
                            }
                        }
                    }
                    this.ConnectedUser.EmailFileFactory.Insert(lNextId, lStat += 1, aFileName, aFileContent);
                    // The outbox row points at the new file group instead of the template's own
                    // group; without content, aFileId is passed through unchanged.
                    aFileId = lNextId;
                }
                using (var lOutBoxTableAdapter = this.TableAdapters.OutBoxTableAdapter)
                {
                    // The recipient is the filtered lead email, and the sale Id links the queued
                    // message to this lead.
                    lOutBoxTableAdapter.Insert(0, lSubject, lText, this.EmailAddress, this.Now, aFileName, this.ComputerName, true, 0, "", this.OwnerId, null, lFrom, false, null, null, false, Id, aFileId, null, aTemplateEmailId, aCCRecipients, aBCCRecipients, null, null, null, null, ConnectedUser.CurrentEmployee?.FullName);
                }
            }
            catch (Exception ex)
            {
                this.InsertLoggingError(ex, "SendEmail", "");
                return false;
            }
            return true;
        }

        public void SendSMS(string aText)
        {
            // Only a filtered mobile number longer than three characters is used; the text is
            // queued without placeholder replacement, and errors are not caught here.
            if (this.MobileNumber.Length > 3)
            {
                // Links in de tekst inkorten en registreren voor deze lead.
                aText = new Drabezo.TorveNo.BusinessLayer.ShortLink(ConnectedUser)
                    .ShortenLinksInText(
                        aText,
                        Drabezo.TorveNo.BusinessLayer.ShortLinkSubject.Lead,
                        Id,
                        OwnerId,
                        Drabezo.TorveNo.BusinessLayer.ShortLinkChannel.Sms,
                        ComputerName);

                using (var lOutBoxTableAdapter = this.TableAdapters.OutBoxTableAdapter)
                {
                    lOutBoxTableAdapter.Insert(0, "", aText, this.MobileNumber, this.Now, "", this.ComputerName, true, 0, "", this.OwnerId, null, "", false, null, null, false, this.Id, null, null, null, null, null, null, null, null, null, ConnectedUser.CurrentEmployee?.FullName);
                }
            }
        }

        /// <summary>
        /// Returns the outbox message_id of the queued mail, or 0 when the email is invalid or
        /// anything fails.
        /// </summary>
        public int SendEmailQueued(string aSubject, string aText, string aSentFrom, int? aTemplateEmailId = null)
        {
            try
            {
                if (!HasValidEmail) { return 0; }
                var lText = ReplaceWithMemberInfo(aText);
                var lSubject = ReplaceWithMemberInfo(aSubject);

                // Serieel invoegen zodat de opgevraagde message_id bij deze insert hoort.
                lock (OutboxQueueLock)
                {
                    using (var lOutBoxTableAdapter = this.TableAdapters.OutBoxTableAdapter)
                    {
                        lOutBoxTableAdapter.Insert(0, lSubject, lText, this.EmailAddress, this.Now, "", aSentFrom, true, 0, "", this.OwnerId, null, this.ClubOwner.Email, false, null, null, false, Id, null, null, aTemplateEmailId, "", "", null, null, null, null, ConnectedUser.CurrentEmployee?.FullName);
                    }
                    return LastOutboxId(EmailAddress);
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "SendEmailQueued", "");
                return 0;
            }
        }

        public int SendSMSQueued(string aText, string aSentFrom)
        {
            try
            {
                // Same three-character threshold as SendSMS; tokens are replaced before links are
                // shortened, so links that come from replaced values are shortened too.
                if ((MobileNumber ?? "").Length <= 3) { return 0; }
                aText = new Drabezo.TorveNo.BusinessLayer.ShortLink(ConnectedUser).ShortenLinksInText(
                    ReplaceWithMemberInfo(aText),
                    Drabezo.TorveNo.BusinessLayer.ShortLinkSubject.Lead,
                    Id,
                    OwnerId,
                    Drabezo.TorveNo.BusinessLayer.ShortLinkChannel.Sms,
                    aSentFrom);
                lock (OutboxQueueLock)
                {
                    using (var lOutBoxTableAdapter = this.TableAdapters.OutBoxTableAdapter)
                    {
                        lOutBoxTableAdapter.Insert(0, "", aText, this.MobileNumber, this.Now, "", aSentFrom, true, 0, "", this.OwnerId, null, "", false, null, null, false, this.Id, null, null, null, null, null, null, null, null, null, ConnectedUser.CurrentEmployee?.FullName);
                    }
                    // The recipient for the id lookup is the same filtered mobile number used for
                    // the insert.
                    return LastOutboxId(MobileNumber);
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "SendSMSQueued", "");
                return 0;
            }
        }

        /// <summary>Hoogste message_id in de outbox voor deze lead en ontvanger.</summary>
        private int LastOutboxId(string aRecipient)
        {
            // Returns 0 when no matching row exists because of ISNULL; both values are passed as
            // SQL parameters.
            using (var lConnection = ConnectedUser.GetConnection())
            {
                using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand("SELECT ISNULL(MAX(message_id), 0) FROM Planner.STOUTBOX WHERE sale_id = @sale_id AND recipient_address = @recipient", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@sale_id", Id);
                    lCommand.Parameters.AddWithValue("@recipient", aRecipient ?? "");
                    return Convert.ToInt32(lCommand.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Replaces BuddyPass tokens ([BUDDYPASSCODE], [BUDDYPASSURL], [BUDDYFIRSTNAME],
        /// [REFERRERFIRSTNAME], [BUDDYJOINURL]) with the most recent BuddyPass for this lead.
        /// </summary>
        private string ReplaceBuddyTokens(string aText)
        {
            // Quick check on an upper-cased copy so the services are only called when a token is
            // present in any letter case.
            var lUpper = aText.ToUpperInvariant();
            if (!BuddyTokens.Any(t => lUpper.Contains("[" + t + "]"))) { return aText; }
            try
            {
                var lService = new Drabezo.TorveNo.BusinessLayer.Engagement.BuddyPassService(ConnectedUser);
                // Uses the first pass that the service returns for this lead; with no pass, the
                // tokens below fall back to empty values.
                var lPass = lService.List(-1, null, null, null, null, 1, Id).FirstOrDefault();
                string lReferrerFirstName = string.Empty;
                string lBuddyJoinUrl = string.Empty;
                if (lPass != null)
                {
                    var lHolder = new Member(ConnectedUser, lPass.MemberId);
                    lReferrerFirstName = lHolder.Firstname;
                    var lReferralService = new Drabezo.TorveNo.BusinessLayer.Engagement.ReferralService(ConnectedUser);
                    var lEngagementSettings = new Drabezo.TorveNo.BusinessLayer.Engagement.EngagementService(ConnectedUser).GetSettings(OwnerId);
                    // The join link is the owner's landing URL when one is configured, otherwise
                    // the referral link built from the pass holder's code.
                    lBuddyJoinUrl = !string.IsNullOrWhiteSpace(lEngagementSettings.LandingNextUrl)
                        ? lEngagementSettings.LandingNextUrl
                        : lReferralService.LinkFor(lReferralService.GetOrCreateCode(lPass.MemberId), OwnerId);
                }
                foreach (var lToken in new Dictionary<string, string>
                {
                    ["BUDDYPASSCODE"] = lPass?.Code ?? string.Empty,
                    ["BUDDYPASSURL"] = lPass?.PassUrl ?? string.Empty,
                    ["BUDDYFIRSTNAME"] = lPass?.BuddyFirstName ?? Firstname,
                    ["REFERRERFIRSTNAME"] = lReferrerFirstName,
                    ["BUDDYJOINURL"] = lBuddyJoinUrl
                })
                {
                    // Matches the token with an optional @ on each side in any letter case; "$" is
                    // doubled so the value is inserted literally and not read as a group
                    // reference.
                    aText = System.Text.RegularExpressions.Regex.Replace(
                        aText,
                        @"@?\[" + lToken.Key + @"\]@?",
                        lToken.Value.Replace("$", "$$"),
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and the text is returned with whatever was already replaced.
                InsertLoggingError(ex, "ReplaceBuddyTokens", "");
            }
            return aText;
        }

        public string ReplaceWithMemberInfo(string aText, Employee aEmployee = null)
        {
            // Null or empty input returns an empty string; otherwise buddy tokens run first, then
            // each named holder, then the custom fields and form links.
            if ((aText ?? "") == string.Empty) { return string.Empty; }
            aText = ReplaceBuddyTokens(aText);
            aText = this.ReplaceInRtf(aText, "DATENOW", aEmployee);
            aText = this.ReplaceInRtf(aText, "YEARNOW", aEmployee);
            aText = this.ReplaceInRtf(aText, "MONTHNOW", aEmployee);
            aText = this.ReplaceInRtf(aText, "DAYNOW", aEmployee);
            aText = this.ReplaceInRtf(aText, "EMPLOYEENAME", aEmployee);
            aText = this.ReplaceInRtf(aText, "EMPLOYEEFIRSTNAME", aEmployee);
            aText = this.ReplaceInRtf(aText, "CLUBNAME", aEmployee);
            aText = this.ReplaceInRtf(aText, "CLUBVAT", aEmployee);
            aText = this.ReplaceInRtf(aText, "CLUBADDRESS", aEmployee);
            aText = this.ReplaceInRtf(aText, "CLUBZIP", aEmployee);
            aText = this.ReplaceInRtf(aText, "CLUBCITY", aEmployee);
            aText = this.ReplaceInRtf(aText, "CLUBPHONENUMBER", aEmployee);
            aText = this.ReplaceInRtf(aText, "CLUBBANKACCOUNTNUMBER", aEmployee);
            aText = this.ReplaceInRtf(aText, "CLUBEMAIL", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALEFIRSTNAME", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALENAME", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALESEX", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALEID", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALEADDRESS", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALEZIP", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALECITY", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALEBIRTHDATE", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALETELEPHONE", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALEEMAIL", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALEMOBILE", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALENOTE", aEmployee);
            aText = this.ReplaceInRtf(aText, "SALECREATEDON", aEmployee);
            // F_SQL1–F_SQL10 placeholders
            for (var lCustomField = 1; lCustomField <= 10; lCustomField++)
            {
                aText = ReplaceInRtf(aText, "F_SQL" + lCustomField, aEmployee);
            }
            // [FORMURL_slug]: form invite link for this lead
            if (aText.IndexOf("FORMURL_", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                aText = System.Text.RegularExpressions.Regex.Replace(
                    aText,
                    @"@?\[FORMURL_([A-Za-z0-9]{6,16})\]@?",
                    m => Drabezo.TorveNo.BusinessLayer.Forms.FormLinks.InviteUrl(ConnectedUser, OwnerId, 2, Id, m.Groups[1].Value),
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            return aText;
        }
        /// <summary>
        /// Replaces every "@[HOLDER]@" or "[HOLDER]" occurrence in any letter case; each search
        /// looks for the @ form first and falls back to the plain one.
        /// </summary>
        private string ReplaceInRtf(string aText, string aHolder, Employee aEmployee)
        {
            var lSwitchFrom = true;
            var lHolderFrom = aText.ToUpper().IndexOf(@"@[" + aHolder + "]@");
            if (lHolderFrom < 0)
            {
                lSwitchFrom = false;
                lHolderFrom = aText.ToUpper().IndexOf(@"[" + aHolder + "]");
            }

            // Starts empty for each call, so a holder without a matching case, or an employee
            // token with no employee, becomes an empty string.
            var lHolderTo = string.Empty;
            while (lHolderFrom >= 0)
            {
                switch (aHolder ?? "")
                {
                    case "DATENOW":
                        lHolderTo = Now.ToString("dd/MM/yyyy");
                        break;
                    case "YEARNOW":
                        lHolderTo = Now.ToString("yyyy");
                        break;
                    case "MONTHNOW":
                        lHolderTo = Now.ToString("MM");
                        break;
                    case "DAYNOW":
                        lHolderTo = Now.ToString("dd");
                        break;
                    case "EMPLOYEENAME":
                        if (this.Employee != null) { lHolderTo = this.Employee.Name; }
                        else if (aEmployee != null) { lHolderTo = aEmployee.Name; }
                        break;
                    case "EMPLOYEEFIRSTNAME":
                        if (this.Employee != null) { lHolderTo = this.Employee.FirstName; }
                        else if (aEmployee != null) { lHolderTo = aEmployee.FirstName; }
                        break;
                    case "CLUBNAME":
                        lHolderTo = this.ClubOwner.Description;
                        break;
                    case "CLUBVAT":
                        lHolderTo = this.ClubOwner.CompanyNumber;
                        break;
                    case "CLUBADDRESS":
                        lHolderTo = this.ClubOwner.Address;
                        break;
                    case "CLUBZIP":
                        lHolderTo = this.ClubOwner.Zip;
                        break;
                    case "CLUBCITY":
                        lHolderTo = this.ClubOwner.City;
                        break;
                    case "CLUBPHONENUMBER":
                        lHolderTo = this.ClubOwner.TelephoneNumber;
                        break;
                    case "CLUBBANKACCOUNTNUMBER":
                        lHolderTo = this.ClubOwner.IBANSepa;
                        break;
                    case "CLUBEMAIL":
                        lHolderTo = this.ClubOwner.Email;
                        break;
                    case "SALEFIRSTNAME":
                        lHolderTo = this.Firstname;
                        break;
                    case "SALENAME":
                        lHolderTo = this.Description;
                        break;
                    case "SALESEX":
                    case "SALEGENDER":
                        if (this.Gender == GenderType.Male) lHolderTo = Translate("CHKMALE");
                        else if (this.Gender == GenderType.Female) lHolderTo = Translate("CHKFEMALE");
                        else if (this.Gender == GenderType.Others) lHolderTo = Translate("lblOthers");
                        else lHolderTo = Translate("lblUnknown");
                        break;
                    case "SALEID":
                        lHolderTo = Id.ToString();
                        break;
                    case "SALEADDRESS":
                        lHolderTo = this.AddressLine;
                        break;
                    case "SALEZIP":
                        lHolderTo = this.Zip;
                        break;
                    case "SALECITY":
                        lHolderTo = this.City;
                        break;
                    case "SALEBIRTHDATE":
                        if (this.BirthDate.HasValue)
                        {
                            lHolderTo = ((DateTime)this.BirthDate).ToString("dd/MM/yyyy");
                        }
                        else { lHolderTo = string.Empty; }
                        break;
                    case "SALETELEPHONE":
                        lHolderTo = this.TelephoneNumber;
                        break;
                    case "SALEEMAIL":
                        lHolderTo = this.EmailAddress;
                        break;
                    case "SALEMOBILE":
                        lHolderTo = this.MobileNumber;
                        break;
                    case "SALENOTE":
                        lHolderTo = this.Remarks;
                        break;
                    case "SALECREATEDON":
                        lHolderTo = this.CreatedOn.ToString("dd/MM/yyyy");
                        break;
                }

                if (lSwitchFrom)
                {
                    // The wrapped form removes the holder plus four characters ("@[" and "]@") and
                    // the plain form plus two: "Hi [SALEFIRSTNAME]!" with Ann gives "Hi Ann!" (3 +
                    // 13 + 2 = 18).
                    aText = aText.Substring(0, lHolderFrom) + lHolderTo + aText.Substring(lHolderFrom + aHolder.Length + 4);
                }
                else
                {
                    aText = aText.Substring(0, lHolderFrom) + lHolderTo + aText.Substring(lHolderFrom + aHolder.Length + 2);
                }

                // The next search starts after the inserted value, so a value that contains the
                // token is not expanded again; a null value counts as length 0.
                var lNewFrom = (int)(lHolderFrom + (lHolderTo?.Length ?? 0));
                if (lNewFrom > aText.Length) { lNewFrom = aText.Length; }

                lHolderFrom = aText.ToUpper().IndexOf(@"@[" + aHolder + "]@", lNewFrom);
                if (lHolderFrom < 0)
                {
                    lHolderFrom = aText.ToUpper().IndexOf(@"[" + aHolder + "]", lNewFrom);
                    lSwitchFrom = false;
                }
                else { lSwitchFrom = true; }
            }
            return aText;
        }

        private string GetOriginalProperty(string aField)
        {
            // Reads the row's Original version, where DBNull becomes an empty string; a row in the
            // Added state has no Original version and ADO.NET throws when it is read.
            if (_row[aField, DataRowVersion.Original] == DBNull.Value) { return string.Empty; }
            return Convert.ToString(_row[aField, DataRowVersion.Original]);
        }

        private bool GetOriginalPropertyBool(string aField)
        {
            if (_row[aField, DataRowVersion.Original] == DBNull.Value) { return false; }
            return Convert.ToBoolean(_row[aField, DataRowVersion.Original]);
        }

        private DateTime GetOriginalPropertyDate(string aField)
        {
            // DateTime.MinValue.Date stands for a null date; Update turns it back into an empty
            // string.
            if (_row[aField, DataRowVersion.Original] == DBNull.Value) { return DateTime.MinValue.Date; }
            return Convert.ToDateTime(_row[aField, DataRowVersion.Original]);
        }

        /// <summary>
        /// Writes one history row for each tracked change, comparing original column values with
        /// the current properties, then saves the row; the history rows are inserted before the
        /// save.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            string lColumn;

            #region history
            string lPreviousValue = GetOriginalProperty("owner_id");
            string lExistingGymName;
            Club lNew;
            // int.Parse expects the original owner_id to hold a number; the original club's name
            // is compared with the current Owner's name.
            lNew = this.ConnectedUser.Clubs.FindByClubId(int.Parse(lPreviousValue));
            if (lNew != null)
            {
                lExistingGymName = this.Owner.Description;
                if (lExistingGymName != lNew.Description)
                {
                    lColumn = Translate("LBLCLUBNAME");
                    InsertHistory(aEmployee, lColumn, lNew.Description, lExistingGymName);
                }
            }

            lPreviousValue = GetOriginalProperty("emp_id");
            Employee lEmployee = null;
            // A change counts only when the new EmployeeId is positive and differs from the
            // original text: "" to 12 counts, while unassigning to null does not trigger a
            // notification.
            var lEmployeeChanged = (EmployeeId > 0 && lPreviousValue != EmployeeId.ToString());
            if (IsNum(lPreviousValue))
            {
                lEmployee = this.ConnectedUser.Employees.FindById(int.Parse(lPreviousValue));
            }
            // The history shows employee full names; an id that is no longer in the employee list
            // is logged as an empty name.
            if (lEmployee != null)
            {
                string lExistingFullName = string.Empty, lOldFullName = lEmployee.FullName;
                if (EmployeeId != null && this.ConnectedUser.Employees.Contains((int)EmployeeId))
                {
                    lExistingFullName = this.ConnectedUser.Employees.FindById((int)EmployeeId).FullName;
                }
                if (lExistingFullName != lOldFullName)
                {
                    lColumn = Translate("lblemployee");
                    InsertHistory(aEmployee, lColumn, lOldFullName, lExistingFullName);
                }
            }
            else
            {
                if (EmployeeId != null && this.ConnectedUser.Employees.Contains((int)EmployeeId))
                {
                    string lExistingFullName = this.ConnectedUser.Employees.FindById((int)EmployeeId).FullName,
                           lOldFullName = string.Empty;
                    lColumn = Translate("lblemployee");
                    InsertHistory(aEmployee, lColumn, lOldFullName, lExistingFullName);
                }
            }

            // Each block below compares the original column text with the current property value
            // and logs the translated label with both values.
            lPreviousValue = GetOriginalProperty("firstname");
            if (lPreviousValue != Firstname)
            {
                lColumn = Translate("lblfirstname");
                InsertHistory(aEmployee, lColumn, lPreviousValue, Firstname);
            }

            lPreviousValue = GetOriginalProperty("lastname");
            if (lPreviousValue != this.LastName)
            {
                lColumn = Translate("lblname");
                InsertHistory(aEmployee, lColumn, lPreviousValue, LastName);
            }

            lPreviousValue = GetOriginalProperty("mobile_nbr");
            if (lPreviousValue != this.MobileNumber)
            {
                lColumn = Translate("LBLMOBILE");
                InsertHistory(aEmployee, lColumn, lPreviousValue, MobileNumber);
            }

            lPreviousValue = GetOriginalProperty("email_address");
            if (lPreviousValue != this.EmailAddress)
            {
                lColumn = Translate("LBLEMAIL");
                InsertHistory(aEmployee, lColumn, lPreviousValue, EmailAddress);
            }

            lPreviousValue = GetOriginalProperty("lang_id");
            if (lPreviousValue != this.LanguageId)
            {
                lColumn = Translate("lbllanguage");
                InsertHistory(aEmployee, lColumn, lPreviousValue, LanguageId);
            }

            lPreviousValue = GetOriginalProperty("remarks");
            if (lPreviousValue != this.Remarks)
            {
                lColumn = Translate("lblnote");
                InsertHistory(aEmployee, lColumn, lPreviousValue, Remarks);
            }

            lPreviousValue = GetOriginalProperty("telephone_nbr");
            if (lPreviousValue != this.TelephoneNumber)
            {
                lColumn = Translate("lbltelephone");
                InsertHistory(aEmployee, lColumn, lPreviousValue, TelephoneNumber);
            }

            lPreviousValue = GetOriginalProperty("street");
            if (lPreviousValue != this.AddressLine)
            {
                lColumn = Translate("lblstreet");
                InsertHistory(aEmployee, lColumn, lPreviousValue, AddressLine);
            }

            lPreviousValue = GetOriginalProperty("city");
            if (lPreviousValue != this.City)
            {
                lColumn = Translate("lblCity");
                InsertHistory(aEmployee, lColumn, lPreviousValue, City);
            }

            lPreviousValue = GetOriginalProperty("zip");
            if (lPreviousValue != this.Zip)
            {
                lColumn = Translate("lblZip");
                InsertHistory(aEmployee, lColumn, lPreviousValue, Zip);
            }

            // Both dates are compared as dd/MM/yyyy strings, with "" for no date.
            var lBirthday = GetOriginalPropertyDate("birthday");
            string lPreviousBirthday = (lBirthday == DateTime.MinValue.Date) ? "" : ((DateTime)lBirthday).ToString("dd/MM/yyyy");
            string lBirthDay = (BirthDate == null) ? "" : ((DateTime)BirthDate).ToString("dd/MM/yyyy");
            if (lPreviousBirthday != lBirthDay)
            {
                lColumn = Translate("LBLBIRTHDAY");
                InsertHistory(aEmployee, lColumn, lPreviousBirthday, lBirthDay);
            }

            // The stored number is compared with the current Gender, and the history gets
            // translated labels for both sides.
            var lPreviousGender = GetOriginalProperty("male");
            if (lPreviousGender != ((int)Gender).ToString())
            {
                lColumn = Translate("btnsex");
                string lPreviousGenderDesc, lGenderDesc;
                if (lPreviousGender == "0") { lPreviousGenderDesc = Translate("chkfemale"); }
                else if (lPreviousGender == "1") { lPreviousGenderDesc = Translate("chkmale"); }
                else if (lPreviousGender == "2") { lPreviousGenderDesc = Translate("lblothers"); }
                else { lPreviousGenderDesc = Translate("lblUnknown"); }
                if (Gender == GenderType.Unknown) { lGenderDesc = Translate("lblUnknown"); }
                else if (Gender == GenderType.Female) { lGenderDesc = Translate("chkfemale"); }
                else if (Gender == GenderType.Male) { lGenderDesc = Translate("chkmale"); }
                else { lGenderDesc = Translate("lblUnknown"); }
                InsertHistory(aEmployee, lColumn, lPreviousGenderDesc, lGenderDesc);
            }

            lPreviousValue = GetOriginalProperty("prospect_source");
            if (lPreviousValue != this.ProspectSource)
            {
                lColumn = Translate("lblSalesSource");
                InsertHistory(aEmployee, lColumn, lPreviousValue, ProspectSource);
            }

            lPreviousValue = GetOriginalProperty("prospect_sub_source");
            if (lPreviousValue != this.ProspectSubSource)
            {
                lColumn = Translate("lblSalesSubSource");
                InsertHistory(aEmployee, lColumn, lPreviousValue, ProspectSubSource);
            }

            // Detect prospect becoming member (member_id set for the first time)
            lPreviousValue = GetOriginalProperty("member_id");
            // A first link counts when the original member_id was empty or "0" and the new one is
            // positive.
            var lMemberLinkedNow = (lPreviousValue == "" || lPreviousValue == "0") && MemberId != null && MemberId > 0;
            #endregion

            var lDataTable = this.TableAdapters.SaleTableAdapter;
            try
            {
                // Notifications and automation run only after the save succeeds, using flags
                // computed from the original values before the save.
                lDataTable.Update(_row);
                if (lEmployeeChanged)
                {
                    NotifyAssignedEmployee(aEmployee);
                }
                if (lMemberLinkedNow)
                {
                    // The automation event runs first; the form-link step has its own try so its
                    // failure is only logged.
                    Drabezo.TorveNo.BusinessLayer.Automation.AutomationEventHub.ApplyLeadBecameMember(ConnectedUser, OwnerId, Id);
                    // Koppel de formulierantwoorden van de lead aan het nieuwe lid; een fout mag het opslaan niet blokkeren.
                    try { new Drabezo.TorveNo.BusinessLayer.Forms.FormStore(ConnectedUser).LinkLeadToMember(Id, MemberId ?? 0); }
                    catch (Exception ex) { InsertLoggingError(ex, "Update", ""); }
                }
                return new ReturnModel();
            }
            finally
            {
                if (lDataTable != null) { lDataTable.Dispose(); }
            }
        }

        /// <summary>
        /// Writes a delete history row, clears ref_sale_id on leads that point here, deletes the
        /// row and logs a warning; an exception propagates and leaves IsDeleted unset.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            var lAction = Translate("lblDelete");
            this.InsertHistory(aEmployee, lAction, Id.ToString(), "");

            var lDataTable = this.TableAdapters.SaleTableAdapter;
            try
            {
                using (var lConn = ConnectedUser.GetConnection())
                {
                    Drabezo.TorveNo.DataLayer.DLLeads.RemoveRefSaleId(lConn, Id);
                }
                lDataTable.Delete(Id);
                InsertLoggingWarning(string.Format("Removed Lead: {0} Name: {1} Employee: {2}", Id, FullName, aEmployee), "Delete");
                IsDeleted = true;
            }
            finally
            {
                if (lDataTable != null) { lDataTable.Dispose(); }
            }
            return IsDeleted;
        }

        public string Reason
        {
            // Read as text; the setter truncates to 100 characters, as does SubReason's.
            get { return _row.IsreasonNull() ? string.Empty : System.Convert.ToString(_row.reason); }
            set { _row.reason = Drabezo.TorveNo.BusinessLayer.BusinessObject.Truncate(value, 100); }
        }
        public string SubReason
        {
            get { return _row.Issub_reasonNull() ? string.Empty : System.Convert.ToString(_row.sub_reason); }
            set { _row.sub_reason = Drabezo.TorveNo.BusinessLayer.BusinessObject.Truncate(value, 100); }
        }

        public override void LoadImage()
        {
            // A cached image found by hash is used without touching the database.
            if (this.HasImage)
            {
                if (ClubUtilities.GetPictureFromCache(ImageHash, "Sale", ImageFormatExtension) is Image lImage)
                {
                    Image = lImage;
                    this.mPictureLoaded = true;
                    return;
                }
            }
            using (var lConnection = ConnectedUser.GetConnection())
            {
                this._picture = DLLeads.GetPicture(lConnection, this.Id);
            }
            this.mPictureLoaded = true;
            // When a picture exists but its hash column is null, UpdateImage computes and stores
            // the hash; when no picture exists but a hash is recorded, UpdateImage clears it; in
            // every other case the image is cached under its hash.
            if (this._picture != null && _row.Ispicture_hashNull()) { UpdateImage(); }
            if (this._picture == null && this.HasImage) { UpdateImage(); }
            else { ClubUtilities.StorePictureInCache(ImageHash, "Sale", Image, ImageFormat); }
        }


        public override void UpdateImage()
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // A null picture clears the hash both in the row and in the database; otherwise
                // the hash is computed from the bytes and stored with the picture.
                if (this._picture == null)
                {
                    _row.Setpicture_hashNull();
                    DLLeads.UpdatePicture(lConnection, this._picture, this.Now, null, this.Id);
                }
                else
                {
                    _row.picture_hash = ClubUtilities.Hash(this._picture);
                    DLLeads.UpdatePicture(lConnection, this._picture, this.Now, _row.picture_hash, this.Id);
                }
            }
        }

        public override string ImageHash
        {
            get
            {
                // Reserved characters are removed so the hash can serve as the cache key in
                // LoadImage.
                if (!_row.Ispicture_hashNull()) { return ClubUtilities.RemoveReservedCharacters(_row.picture_hash); }
                return string.Empty;
            }
        }

        public async Task<ReturnModel> Send2LeadgainsAsync(Employee employee)
        {
            ReturnModel lResult = new ReturnModel();
            // Only an employee with AllowSales may send; both parameters below are read at owner
            // 0, and an empty value returns an Error result before any request is made.
            if (employee == null || !employee.AllowSales)
            {
                return ReturnModelNoAccessEmployee;
            }
            try
            {
                var lRequest = new LeadgainsUserModel();
                lRequest.locationId = GetParameterValue("leadgains_location_id", 0);
                if (lRequest.locationId == string.Empty)
                {
                    lResult.ReturnCode = ReturnCodes.Error;
                    lResult.Message = "Leadgains location_id not configured";
                    return lResult;
                }
                var lAuthorization = GetParameterValue("leadgains_authorization", 0);
                if (lAuthorization == string.Empty)
                {
                    lResult.ReturnCode = ReturnCodes.Error;
                    lResult.Message = "Leadgains authorization not configured";
                    return lResult;
                }

                lRequest.phone = MobileNumber;
                lRequest.email = EmailAddress;
                lRequest.firstName = Firstname;
                lRequest.lastName = LastName;
                // An empty ProspectSource is sent as the fixed source name.
                if (ProspectSource == string.Empty) { lRequest.source = "TorveNo"; } else { lRequest.source = ProspectSource; }

                if (ProspectSubSource.Length > 0)
                {
                    var lCustomField = new LeadgainsCustomField
                    {
                        key = "sub_source",
                        field_value = ProspectSubSource
                    };
                    lRequest.customFields.Add(lCustomField);
                }
                if (Remarks.Length > 0)
                {
                    var lCustomField = new LeadgainsCustomField
                    {
                        key = "remarks",
                        field_value = Remarks
                    };
                    lRequest.customFields.Add(lCustomField);
                }
                var lCustomIdField = new LeadgainsCustomField
                {
                    key = "cpbe_id",
                    field_value = 100.ToString()
                };
                lRequest.customFields.Add(lCustomIdField);


                // The first tag is the last step's description, or an empty tag when the lead has
                // no steps; club name and club member id follow.
                var saleStep = GetLastSaleStep();
                if (saleStep != null)
                {
                    lRequest.tags.Add(saleStep.Description);
                }
                else
                {
                    lRequest.tags.Add(string.Empty);
                }
                lRequest.tags.Add(Owner.Description);
                lRequest.tags.Add(Owner.ClubMemberId.ToString());

                var lLeadgainsResponse = await CreateLeadGains(lRequest, lAuthorization);
                InsertLoggingInformation(string.Format("Lead {0}, result: {1}", Id, lLeadgainsResponse), "Send2LeadgainsAsync");
                lResult.ReturnCode = ReturnCodes.Success;
                // The raw response is logged first; a contact id, when present, is stored through
                // Update, and a missing contact still returns Success.
                var lLeadgainsResult = Newtonsoft.Json.JsonConvert.DeserializeObject<LeadGainsResponse>(lLeadgainsResponse);
                if (lLeadgainsResult != null)
                {
                    if (lLeadgainsResult.Contact != null)
                    {
                        LeadgainsId = lLeadgainsResult.Contact.Id;
                        this.Update(employee.FullName);
                    }
                }
                lResult.Message = employee.Translate("msgItemSentTo", this.FullName, "Leadgains", "");
            }
            catch (Exception ex)
            {
                // Any failure returns Error with a generic translated message and the exception
                // attached, and is logged with the lead Id.
                lResult.ReturnCode = ReturnCodes.Error;
                lResult.Message = Translate("msgErrorOccured");
                lResult.Exception = ex;
                InsertLoggingError(ex, true, "Send2LeadgainsAsync", string.Format("Lead {0}", Id));
            }
            return lResult;
        }

        public async Task<string> CreateLeadGains(object model, string authorization)
        {
            var baseUrl = "https://services.leadconnectorhq.com";
            var url = "/contacts/upsert";
            Dictionary<string, string> URLHeaders = new Dictionary<string, string>();

            // A new HttpClient and helper are created on every call; the JSON header, bearer
            // authorization and API version header are added before the post.
            HttpClientHelper http = new HttpClientHelper(new HttpClient(), baseUrl);

            http.AddApplicationJsonHeader();
            URLHeaders.Add("Authorization", "Bearer " + authorization);
            URLHeaders.Add("Version", "2021-07-28");
            http.AddHeader(URLHeaders);

            var httpResponseMessage = await http.Post(model, url);
            // The response body is returned as text and parsed by the caller.
            return await httpResponseMessage.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Bevestigingsmail naar de lead met kopie naar de sales-adressen; zonder sjabloon enkel een interne melding.
        /// </summary>
        public void SendSaleEnquiry(string appName)
        {
            // Looks up the confirmation template by key, language and owner; when none exists, the
            // sales addresses get an internal notice instead, so the inquiry still reaches
            // someone.
            List<EmailAttachment> departmentAttachments = null;
            var lDepartmentMailTo = GetParameterValue("sales_enquiry_cc_mail", OwnerId);
            var lDepartmentMailBcc = GetParameterValue("sale_send_mail_bcc", OwnerId);
            int lTemplateId = ConnectedUser.EmailTemplates.GetTemplateId("contact_send_mail_prospect", LanguageId, false, OwnerId);
            string lMessage, lSubject;
            if (!ConnectedUser.EmailTemplates.Contains(lTemplateId))
            {
                //Still notify sales so the prospect's inquiry is never silently lost.
                InsertLoggingWarning(string.Format("No contact_send_mail_prospect template for owner {0} ({1}); lead {2} confirmed internally only", OwnerId, LanguageId, Id), "SendSaleEnquiry");
                lMessage = "New " + appName + " lead: " + FullName + " (" + EmailAddress + " " + MobileNumber + ")<br><br>" + Remarks;
                // The cc and bcc parameters are joined with ";", skipping blanks, and the notice
                // is sent only if the result contains "@".
                var lFallbackRecipients = string.Join(";", new[] { lDepartmentMailTo, lDepartmentMailBcc }.Where(x => !string.IsNullOrWhiteSpace(x)));
                if (lFallbackRecipients.Contains("@"))
                {
                    ConnectedUser.OutboxFactory.Add("[" + appName + "] New lead - " + FullName, lMessage, lFallbackRecipients, ref departmentAttachments, ConnectedUser.ComputerName, true, 0, OwnerId);
                }
            }
            else
            {
                Template lEmailReceiver = ConnectedUser.EmailTemplates.FindById(lTemplateId);
                // Plain string replacement; [FIRSTNAME] receives the full name and
                // [MEMBERFIRSTNAME] the first name, and a null template text becomes an empty
                // string.
                lMessage = (lEmailReceiver.GetMessageForLanguage(LanguageId) ?? "")
                    .Replace("[MEMBERFIRSTNAME]", Firstname ?? "")
                    .Replace("[FIRSTNAME]", FullName ?? "")
                    .Replace("[LASTNAME]", LastName ?? "")
                    .Replace("[EMAIL]", EmailAddress ?? "")
                    .Replace("[PHONE]", MobileNumber ?? "")
                    .Replace("[SPORTSCLUB]", ClubOwner.CompanyName ?? "")
                    .Replace("[APPNAME]", appName)
                    .Replace("[APPURL]", "https://www.torveno.be/")
                    .Replace("[CURRENTYEAR]", DateTime.Now.Year.ToString());
                lSubject = (lEmailReceiver.GetSubjectForLanguage(LanguageId) ?? "")
                    .Replace("[MEMBERFIRSTNAME]", Firstname ?? "")
                    .Replace("[FIRSTNAME]", FullName ?? "")
                    .Replace("[LASTNAME]", LastName ?? "")
                    .Replace("[APPNAME]", appName);
                // The lead is the recipient, with the sales cc and bcc parameters as copies.
                ConnectedUser.OutboxFactory.Add(lSubject, lMessage,
                    EmailAddress, ref departmentAttachments, ConnectedUser.ComputerName, true, 0, OwnerId, null, "",
                    null, null, null, null, lDepartmentMailTo, lDepartmentMailBcc);
            }
        }

        //Email the owner's sales team about a new lead.
        //The addresses in the sale_send_mail_bcc parameter are the recipients;
        //aExcludeEmail skips an address that must not receive this mail.
        public void NotifySalesTeam(string aCreatedBy, string aExcludeEmail = "")
        {
            try
            {
                // Splits the parameter on ';' or ',', trims each entry, keeps those containing
                // "@", drops the excluded address in any letter case and removes duplicates, so
                // "a; b, A" with no exclusion gives "a;b".
                var lToList = string.Join(";", (GetParameterValue("sale_send_mail_bcc", OwnerId) ?? "")
                    .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Trim())
                    .Where(x => x.Contains("@") && !string.Equals(x, aExcludeEmail?.Trim(), StringComparison.OrdinalIgnoreCase))
                    .Distinct(StringComparer.OrdinalIgnoreCase));
                // No recipients means nothing is queued; any error is logged rather than thrown.
                if (lToList.Length == 0) { return; }
                var lSubject = Translate("lblNewLead") + string.Format(" #{0} - {1}", Id, FullName);
                var lBody = Translate("lblId") + ": " + Id.ToString() + Environment.NewLine;
                lBody = lBody + Translate("lblName") + ": " + FullName + Environment.NewLine;
                lBody = lBody + Translate("LBLEMAIL") + ": " + EmailAddress + Environment.NewLine;
                lBody = lBody + Translate("LBLMOBILE") + ": " + MobileNumber + Environment.NewLine;
                lBody = lBody + Translate("lblExtraInfo") + ": " + Remarks + Environment.NewLine;
                lBody = lBody + Translate("lblCreatedBy") + ": " + aCreatedBy + Environment.NewLine;
                List<EmailAttachment> lAttachments = null;
                ConnectedUser.OutboxFactory.Add(lSubject, lBody,
                    lToList, ref lAttachments, ConnectedUser.ComputerName, true, 0, OwnerId);
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "NotifySalesTeam", string.Format("Lead {0}", Id));
            }
        }

        //Notify the employee a lead was assigned to (assignment change in Update()):
        //email when a valid address is present, plus a push message.
        //aAssignedBy = name of the user who made the assignment ("" when empty)
        public void NotifyAssignedEmployee(string aAssignedBy)
        {
            try
            {
                // Nothing is sent when the lead has no assigned employee, or when the assigner's
                // name equals that employee's, so self-assignments make no notification.
                var lEmployee = Employee;
                if (lEmployee == null) { return; }
                // An empty aAssignedBy falls back to the current employee's name, or to an empty
                // string.
                var lAssignedBy = !string.IsNullOrWhiteSpace(aAssignedBy)
                    ? aAssignedBy
                    : (ConnectedUser.CurrentEmployee?.FullName ?? "");
                if (string.Equals(lAssignedBy.Trim(), lEmployee.FullName, StringComparison.OrdinalIgnoreCase)) { return; }

                var lLeadTitle = string.Format("{0} #{1} - {2}", lEmployee.Translate("lblNewLead"), Id, FullName);
                var lTitle = lEmployee.Translate("lblAssignedToMe");
                var lMessage = lEmployee.Translate("msgTaskAssigned", lLeadTitle, lAssignedBy, "");
                // Texts are translated through the assigned employee; the email needs a valid
                // address, while the push message is always attempted.
                if (lEmployee.HasValidEmail)
                {
                    var lBody = lMessage + Environment.NewLine + Environment.NewLine;
                    lBody = lBody + lEmployee.Translate("lblName") + ": " + FullName + Environment.NewLine;
                    lBody = lBody + lEmployee.Translate("LBLEMAIL") + ": " + EmailAddress + Environment.NewLine;
                    lBody = lBody + lEmployee.Translate("LBLMOBILE") + ": " + MobileNumber + Environment.NewLine;
                    lBody = lBody + lEmployee.Translate("lblExtraInfo") + ": " + Remarks + Environment.NewLine;
                    lEmployee.SendEmail(lTitle + ": " + lLeadTitle, lBody, ClubOwner);
                }
                // The push runs on a pool thread and is not awaited, so its exceptions are not
                // caught by the catch below.
                Task.Run(() => lEmployee.SendPushMessage(lMessage, lTitle));
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "NotifyAssignedEmployee", string.Format("Lead {0}", Id));
            }
        }
    }
}
