/*
 * Publishes an employee's agenda as an iCalendar (.ics) text feed, reached through a secret
 * per-employee token. The token and the feed choices are stored as JSON in the employee's
 * CalendarFeed setting. CreateToken writes a fresh random token, RevokeToken clears it, BuildUrl
 * forms the link and FindByToken maps an incoming link back to an employee. Build loads those
 * settings and collects FeedEvent objects from each source the settings switch on, all within a
 * day window around today, then Render serializes them. A shared set of calendar ids keeps a class
 * out of the followed-calendar meetings, so AddClasses must run before AddFollowedCalendars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Drabezo.TorveNo.BusinessLayer.Sales;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Microsoft.Data.SqlClient;


namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeCalendarFeed : BusinessObject
    {
        /// <summary>
        /// Days before today where the feed window starts when no parameter overrides it; DaysBack
        /// hands it to ParameterDays as the default.
        /// </summary>
        const int DefaultDaysBack = 31;
        /// <summary>
        /// Days after today where the window ends by default, so the default window spans 31 + 183
        /// = 214 days.
        /// </summary>
        const int DefaultDaysAhead = 183;
        const int ReadStampMinutes = 10;

        /// <summary>
        /// Fallback for employees without a club that defines a timezone.
        /// </summary>
        const string FallbackTimeZone = "Europe/Brussels";

        /// <summary>
        /// Every database access, clock read (ConnectedUser.Now), parameter and cached lookup in
        /// the class goes through this user context.
        /// </summary>
        public EmployeeCalendarFeed(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        #region Tokens

        /// <summary>
        /// Loads the employee first, so a bad id fails in the Employee constructor before any
        /// setting is read.
        /// </summary>
        public EmployeeCalendarFeedSettings Load(int aEmployeeId)
        {
            Employee lEmployee = new Employee(ConnectedUser, aEmployeeId);
            return Load(lEmployee);
        }

        public EmployeeCalendarFeedSettings Load(Employee aEmployee)
        {
            // If the employee has no CalendarFeed setting, FromJson gets null; a null result is
            // replaced below by defaults with an empty token. Callers therefore never receive null
            // and can treat an empty Token as "no feed".
            EmployeeCalendarFeedSettings lSettings = EmployeeCalendarFeedSettings.FromJson(aEmployee.EmployeeSettings.FindByType(EmployeeSettingsType.CalendarFeed)?.Value);
            if (lSettings == null)
            {
                lSettings = new EmployeeCalendarFeedSettings();
                lSettings.Token = string.Empty;
            }

            return lSettings;
        }

        public void Save(Employee aEmployee, EmployeeCalendarFeedSettings aSettings, string aCreatedBy)
        {
            // The whole settings object is written as one JSON value, so CreateToken, RevokeToken
            // and StampRead each persist every field, not only the ones they change.
            aEmployee.EmployeeSettings.AddSetting(EmployeeSettingsType.CalendarFeed, aSettings.ToJson(), aCreatedBy);
        }

        public EmployeeCalendarFeedSettings CreateToken(Employee aEmployee, string aCreatedBy)
        {
            // Existing settings are loaded first so the feed choices (Classes, Leads, Schedule and
            // so on) survive; only the token fields are replaced.
            EmployeeCalendarFeedSettings lSettings = Load(aEmployee);

            // 40 characters of URL-safe randomness
            byte[] lBytes = new byte[20];
            using (RandomNumberGenerator lRng = RandomNumberGenerator.Create())
            {
                lRng.GetBytes(lBytes);
            }
            // BitConverter yields pairs like "AB-01"; dropping the dashes and lowering gives
            // "ab01", so 20 bytes become 40 lowercase hex characters.
            lSettings.Token = BitConverter.ToString(lBytes).Replace("-", string.Empty).ToLowerInvariant();
            lSettings.CreatedOn = ConnectedUser.Now;
            lSettings.CreatedBy = aCreatedBy;
            // A new token has never been read; clearing LastReadOn also lets the first read stamp
            // at once.
            lSettings.LastReadOn = null;

            Save(aEmployee, lSettings, aCreatedBy);
            return lSettings;
        }

        public EmployeeCalendarFeedSettings RevokeToken(Employee aEmployee, string aCreatedBy)
        {
            EmployeeCalendarFeedSettings lSettings = Load(aEmployee);

            // An empty token is the same state Load defaults to, so BuildUrl returns an empty
            // string and FindByToken rejects the old link immediately; CreatedBy is kept.
            lSettings.Token = string.Empty;
            lSettings.CreatedOn = null;
            lSettings.LastReadOn = null;

            Save(aEmployee, lSettings, aCreatedBy);
            return lSettings;
        }

        /// <summary>
        /// Resolve the employee behind a published URL. Unknown employee or mismatching token return null,
        /// so both render as the same 404.
        /// </summary>
        public Employee FindByToken(int aEmployeeId, string aToken)
        {
            // Rejects obviously invalid input before any database access.
            if (aEmployeeId <= 0 || string.IsNullOrWhiteSpace(aToken))
            {
                return null;
            }

            Employee lEmployee;
            try
            {
                // Any exception while loading the employee is turned into null, the same result as
                // a wrong token.
                lEmployee = new Employee(ConnectedUser, aEmployeeId);
            }
            catch (Exception)
            {
                return null;
            }

            EmployeeCalendarFeedSettings lSettings = Load(lEmployee);

            // An empty stored token means the feed is off, whatever token was sent.
            if (string.IsNullOrEmpty(lSettings.Token))
            {
                return null;
            }

            // The incoming token is trimmed, so surrounding whitespace still matches, but the
            // comparison is case-sensitive against the stored lowercase token.
            return SecureEquals(lSettings.Token, aToken.Trim()) ? lEmployee : null;
        }

        /// <summary>
        /// The XOR of each character pair is ORed into lDiff, so the loop always walks the full
        /// length instead of stopping at the first difference, and lDiff stays 0 only when every
        /// pair matched. Example: "ab" against "ac" gives 'b' ^ 'c' = 1, so false. Null or unequal
        /// lengths return false up front.
        /// </summary>
        static bool SecureEquals(string aLeft, string aRight)
        {
            if (aLeft == null || aRight == null || aLeft.Length != aRight.Length)
            {
                return false;
            }

            int lDiff = 0;
            for (int i = 0; i < aLeft.Length; i++)
            {
                lDiff = lDiff | (aLeft[i] ^ aRight[i]);
            }

            return lDiff == 0;
        }

        /// <summary>
        /// Full URL of the feed, or an empty string when no token is active.
        /// </summary>
        public string BuildUrl(Employee aEmployee, EmployeeCalendarFeedSettings aSettings)
        {
            if (aSettings == null || string.IsNullOrEmpty(aSettings.Token))
            {
                return string.Empty;
            }

            // Trailing slashes are trimmed so joining with "/agenda" gives no double slash; with
            // no base URL the result is a relative path.
            string lBaseUrl = ConnectedUser.GetBaseUrlCore(aEmployee.OwnerId, true)?.TrimEnd('/') ?? string.Empty;
            // The two path values, employee id and token, are exactly what FindByToken takes back.
            return $"{lBaseUrl}/agenda/{aEmployee.Id}/{aSettings.Token}.ics";
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Renders first and stamps afterwards, so an exception in rendering leaves LastReadOn
        /// untouched; StampRead swallows its own errors, so a successful render is always returned.
        /// </summary>
        public string Build(Employee aEmployee)
        {
            EmployeeCalendarFeedSettings lSettings = Load(aEmployee);

            string lResult = Build(aEmployee, lSettings);
            StampRead(aEmployee, lSettings);

            return lResult;
        }

        public string Build(Employee aEmployee, EmployeeCalendarFeedSettings aSettings)
        {
            int lDaysBack = DaysBack(aEmployee.OwnerId);
            int lDaysAhead = DaysAhead(aEmployee.OwnerId);

            // The window uses whole days: midnight DaysBack days ago up to midnight DaysAhead days
            // ahead, both read for the employee's owner.
            DateTime lFrom = ConnectedUser.Now.Date.AddDays(-lDaysBack);
            DateTime lTo = ConnectedUser.Now.Date.AddDays(lDaysAhead);

            List<FeedEvent> lEvents = new List<FeedEvent>();
            // Filled by AddClasses and read by AddFollowedCalendars; swapping those two calls
            // would let a meeting appear twice.
            HashSet<int> lAddedIds = new HashSet<int>();

            if (aSettings.Classes)
            {
                AddClasses(lEvents, aEmployee, lFrom, lTo, lAddedIds);
            }

            if (aSettings.CalendarGroups != null && aSettings.CalendarGroups.Count > 0)
            {
                AddFollowedCalendars(lEvents, aEmployee, lFrom, lTo, aSettings.CalendarGroups, lAddedIds);
            }

            if (aSettings.Leads)
            {
                // Both lead sources are controlled by the single Leads switch.
                AddLeadSteps(lEvents, aEmployee, lFrom, lTo);
                AddLeadCalendarItems(lEvents, aEmployee, lFrom, lTo);
            }

            if (aSettings.Schedule)
            {
                AddSchedule(lEvents, aEmployee, lFrom, lTo);
            }

            if (aSettings.Absences)
            {
                AddAbsences(lEvents, aEmployee, lFrom, lTo);
            }

            return Render(aEmployee, lEvents);
        }

        public int DaysBack(int aOwnerId)
        {
            return ParameterDays("calendar_feed_days_back", DefaultDaysBack, aOwnerId);
        }

        public int DaysAhead(int aOwnerId)
        {
            return ParameterDays("calendar_feed_days_ahead", DefaultDaysAhead, aOwnerId);
        }

        /// <summary>
        /// The owner's own parameter is tried first, then owner 0 when it is blank. The value must
        /// parse as an invariant integer from 0 to 730, otherwise the default is used: "1000" or
        /// "abc" gives the default, while "0" makes the window start or end today.
        /// </summary>
        int ParameterDays(string aParameter, int aDefault, int aOwnerId)
        {
            string lValue = GetParameterValue(aParameter, aOwnerId);
            if (string.IsNullOrWhiteSpace(lValue))
            {
                lValue = GetParameterValue(aParameter, 0);
            }

            // Any poll amplifies against the DB, clamp to something sane.
            if (int.TryParse(lValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int lDays) && lDays >= 0 && lDays <= 730)
            {
                return lDays;
            }

            return aDefault;
        }

        /// <summary>
        /// Records when the feed was last read. Only rewrites it once per 10 minutes.
        /// </summary>
        void StampRead(Employee aEmployee, EmployeeCalendarFeedSettings aSettings)
        {
            // Skips the write when the last stamp is under 10 minutes old: stamped at 09:00, a
            // read at 09:05 returns here, while a read at 09:10 fails the strict greater-than test
            // and writes.
            if (aSettings.LastReadOn.HasValue && aSettings.LastReadOn.Value.AddMinutes(10) > ConnectedUser.Now)
            {
                return;
            }

            try
            {
                aSettings.LastReadOn = ConnectedUser.Now;
                // The setting is written under the token's creator, or under the employee's full
                // name when no creator is stored.
                aEmployee.EmployeeSettings.AddSetting(EmployeeSettingsType.CalendarFeed, aSettings.ToJson(), aSettings.CreatedBy ?? aEmployee.FullName);
            }
            catch (Exception)
            {
                // Reading the feed must never fail because of bookkeeping
            }
        }

        void AddClasses(List<FeedEvent> aEvents, Employee aEmployee, DateTime aFrom, DateTime aTo, HashSet<int> aAddedIds)
        {
            DLPlanner.STCALENDARDataTable lTable = new DLPlanner.STCALENDARDataTable();
            DLCalendarSearch lSearch = new DLCalendarSearch(ConnectedUser.ConnectionString);
            // Overlap test: meetings ending on or after the window start and starting before its
            // end, so one that straddles aFrom is still included; only meetings given by this
            // employee (cal_emp_id) are selected.
            string lParms = "WHERE stop_date >= " + SqlDate(aFrom)
                          + " AND start_date < " + SqlDate(aTo)
                          + " AND cancelled = 0"
                          + " AND cal_emp_id = " + aEmployee.Id.ToString();
            lSearch.FillByParms(lParms, lTable);

            Rooms lRooms = ConnectedUser.Rooms;

            foreach (DLPlanner.STCALENDARRow lRow in lTable.Rows)
            {
                string lLocation = string.Empty;
                if (lRow.room_id > 0)
                {
                    // A room id missing from the cached rooms list yields an empty location rather
                    // than an error.
                    lLocation = lRooms.FirstOrDefault(r => r.Id == lRow.room_id)?.Description ?? string.Empty;
                }

                // Classes the employee gives are opaque, so they block time in the subscriber's
                // agenda.
                aEvents.Add(new FeedEvent
                {
                    Uid = $"CPCAL-{lRow.cal_id}",
                    Summary = lRow.Iscal_descriptionNull() ? string.Empty : lRow.cal_description,
                    Description = lRow.Iscal_noteNull() ? string.Empty : lRow.cal_note,
                    Location = lLocation,
                    Category = "TORVENO",
                    Start = lRow.start_date,
                    End = lRow.stop_date,
                    Free = false
                });

                // Recorded so AddFollowedCalendars skips the same cal_id.
                aAddedIds.Add(lRow.cal_id);
            }
        }

        /// <summary>
        /// Meetings of the calendar groups the employee follows. Meetings the employee
        /// already appears in (as a class instructor) stay out, they are in AddClasses.
        /// Private meetings stay out as well.
        /// </summary>
        void AddFollowedCalendars(List<FeedEvent> aEvents, Employee aEmployee, DateTime aFrom, DateTime aTo, List<int> aCalendarGroupIds, HashSet<int> aAddedIds)
        {
            // Drops non-positive and duplicate group ids; if none remain, no query is run.
            List<int> lGroupIds = aCalendarGroupIds.Where(id => id > 0).Distinct().ToList();
            if (lGroupIds.Count == 0)
            {
                return;
            }

            DLPlanner.STCALENDARDataTable lTable = new DLPlanner.STCALENDARDataTable();
            DLCalendarSearch lSearch = new DLCalendarSearch(ConnectedUser.ConnectionString);
            string lParms = "WHERE stop_date >= " + SqlDate(aFrom)
                          + " AND start_date < " + SqlDate(aTo)
                          + " AND cancelled = 0"
                          + " AND cal_group_id IN (" + string.Join(",", lGroupIds) + ")";
            lSearch.FillByParms(lParms, lTable);

            Rooms lRooms = ConnectedUser.Rooms;
            CalendarGroups lGroups = ConnectedUser.CalendarGroups;

            foreach (DLPlanner.STCALENDARRow lRow in lTable.Rows)
            {
                // Already added as a class of this employee.
                if (aAddedIds.Contains(lRow.cal_id))
                {
                    continue;
                }

                // A private meeting stays hidden while private: with no private_until it stays
                // hidden for good, otherwise only until that moment passes.
                if (lRow._private && (lRow.Isprivate_untilNull() || lRow.private_until > ConnectedUser.Now))
                {
                    continue;
                }

                string lLocation = string.Empty;
                if (lRow.room_id > 0)
                {
                    lLocation = lRooms.FirstOrDefault(r => r.Id == lRow.room_id)?.Description ?? string.Empty;
                }

                // Who gives it. Instructor might be an external one, hence the employee
                // lookup stays optional. Folded into SUMMARY, there is no clean ICS
                // property for a person.
                string lInstructor = string.Empty;
                if (!lRow.Iscal_emp_idNull() && lRow.cal_emp_id > 0)
                {
                    lInstructor = ConnectedUser.Employees.FindById(lRow.cal_emp_id)?.FullName ?? string.Empty;
                }

                string lSummary = lRow.Iscal_descriptionNull() ? string.Empty : lRow.cal_description;
                if (lInstructor.Length > 0)
                {
                    // With description "Yoga" and instructor N the summary becomes "Yoga - N";
                    // with no description it is just N.
                    lSummary = lSummary.Length == 0 ? lInstructor : lSummary + " - " + lInstructor;
                }

                string lResource = lLocation;
                string lCalendarName = lGroups.FindById(lRow.cal_group_id)?.Description ?? string.Empty;
                if (lCalendarName.Length > 0)
                {
                    // Same joining rule for the location and the group's description: "Room 1 -
                    // Group", or either part alone when the other is empty.
                    lResource = lLocation.Length == 0 ? lCalendarName : lLocation + " - " + lCalendarName;
                }

                // The UID uses the same prefix as classes, so a given cal_id always maps to one
                // UID; Free makes followed meetings informative only, not blocking.
                aEvents.Add(new FeedEvent
                {
                    Uid = $"CPCAL-{lRow.cal_id}",
                    Summary = lSummary,
                    Description = lRow.Iscal_noteNull() ? string.Empty : lRow.cal_note,
                    Location = lResource,
                    Category = "TORVENO-CALENDAR",
                    Start = lRow.start_date,
                    End = lRow.stop_date,
                    Free = true
                });

                aAddedIds.Add(lRow.cal_id);
            }
        }

        void AddLeadSteps(List<FeedEvent> aEvents, Employee aEmployee, DateTime aFrom, DateTime aTo)
        {
            STSALESTEPDataTable lTable = new STSALESTEPDataTable();
            using (STSALESTEPTableAdapter lTa = TableAdapters.SaleStepTableAdapter)
            {
                // The adapter is filtered by dates, employee and owner; the loops below still keep
                // only steps planned for this employee.
                lTa.FillByDates(lTable, aFrom, aTo, aEmployee.Id, aEmployee.OwnerId);
            }

            // Leads this employee handles in person.
            HashSet<int> lSaleIds = new HashSet<int>();
            foreach (STSALESTEPRow lStepRow in lTable.Rows)
            {
                // Gathers the sale ids first so all lead names come from one IN query instead of
                // one query per step.
                if (!lStepRow.Isplanned_dateNull() && !lStepRow.Isplanned_for_emp_idNull() && lStepRow.planned_for_emp_id == aEmployee.Id)
                {
                    lSaleIds.Add(lStepRow.sale_id);
                }
            }

            Dictionary<int, string> lNames = new Dictionary<int, string>();
            if (lSaleIds.Count > 0)
            {
                STSALEDataTable lSaleTable = new STSALEDataTable();
                DLSaleSearch lSaleSearch = new DLSaleSearch(ConnectedUser.GetConnection());
                lSaleSearch.FillByParms("WHERE sale_id IN (" + string.Join(",", lSaleIds) + ")", lSaleTable);
                foreach (STSALERow lSaleRow in lSaleTable.Rows)
                {
                    string lFirstName = lSaleRow.IsfirstnameNull() ? string.Empty : lSaleRow.firstname;
                    string lLastName = lSaleRow.IslastnameNull() ? string.Empty : lSaleRow.lastname;
                    // Trim removes the space left when first or last name is missing.
                    lNames[lSaleRow.sale_id] = (lFirstName + " " + lLastName).Trim();
                }
            }

            foreach (STSALESTEPRow lRow in lTable.Rows)
            {
                // Same filter as the collection loop, so every step reaching the event has its
                // sale id in lSaleIds, although the name may still be absent if no sale row came
                // back.
                if (lRow.Isplanned_dateNull() || lRow.Isplanned_for_emp_idNull() || lRow.planned_for_emp_id != aEmployee.Id)
                {
                    continue;
                }

                DateTime lStart = lRow.planned_date;
                // A missing end, or one not after the start, becomes a 30-minute block: planned
                // 14:00 with end 13:00 ends at 14:30.
                DateTime lEnd = lRow.Isplanned_date_endNull() ? lStart.AddMinutes(30) : lRow.planned_date_end;
                if (lEnd <= lStart)
                {
                    lEnd = lStart.AddMinutes(30);
                }

                string lStepDescription = ConnectedUser.Steps.FindById(lRow.step_id)?.Description ?? string.Empty;

                string lLeadName;
                // When no name was found the summary is just the step description.
                lLeadName = lNames.TryGetValue(lRow.sale_id, out lLeadName) ? lLeadName : string.Empty;

                aEvents.Add(new FeedEvent
                {
                    Uid = $"CPLEADSTEP-{lRow.salestep_id}",
                    Summary = lLeadName.Length == 0 ? lStepDescription : lStepDescription + " - " + lLeadName,
                    Category = "TORVENO-LEAD",
                    Start = lStart,
                    End = lEnd
                });
            }
        }

        void AddLeadCalendarItems(List<FeedEvent> aEvents, Employee aEmployee, DateTime aFrom, DateTime aTo)
        {
            // Items are only searched in the sales calendars of the employee's owner; with none,
            // no query is run.
            List<int> lCalendarIds = ConnectedUser.SalesCalendarFactory.GetCalendars(aEmployee.OwnerId).Select(c => c.Id).ToList();
            if (lCalendarIds.Count == 0)
            {
                return;
            }

            STCALENDARITEMDataTable lTable = new STCALENDARITEMDataTable();
            using (STCALENDARITEMTableAdapter lTa = TableAdapters.SaleCalendarItemTableAdapter)
            {
                lTa.FillByDatesSaleCalIds(lTable, aFrom, aTo, string.Join(",", lCalendarIds));
            }

            foreach (STCALENDARITEMRow lRow in lTable.Rows)
            {
                // Items linked to a sale are skipped; only unlinked items belonging to this
                // employee appear.
                if (!lRow.Issale_idNull() && lRow.sale_id > 0)
                {
                    continue;
                }

                if (lRow.emp_id != aEmployee.Id)
                {
                    continue;
                }

                // The trimmed description is preferred, with the trimmed name as fallback.
                string lSummary = lRow.IsdescriptionNull() ? string.Empty : lRow.description.Trim();
                if (lSummary.Length == 0)
                {
                    lSummary = lRow.IsnameNull() ? string.Empty : lRow.name.Trim();
                }

                // The end gets the same 30-minute rule as lead steps when it is not after the
                // start.
                aEvents.Add(new FeedEvent
                {
                    Uid = $"CPLEADITEM-{lRow.cal_item_id}",
                    Summary = lSummary,
                    Description = lRow.IsnoteNull() ? string.Empty : lRow.note,
                    Category = "TORVENO-LEAD",
                    Start = lRow.start_date,
                    End = lRow.stop_date <= lRow.start_date ? lRow.start_date.AddMinutes(30) : lRow.stop_date
                });
            }
        }

        void AddSchedule(List<FeedEvent> aEvents, Employee aEmployee, DateTime aFrom, DateTime aTo)
        {
            // Items come for the window and employee; only EmpIn entries with positive duration
            // become events.
            ScheduleItems lItems = new ScheduleItems(ConnectedUser, aFrom, aTo, aEmployee.Id);

            string lShiftLabel = Label("lblshift", "Shift", aEmployee.LanguageId);

            foreach (ScheduleItem lItem in lItems)
            {
                // Shifts only
                if (lItem.Type != ScheduleTypes.Type.EmpIn)
                {
                    continue;
                }

                if (lItem.StopTime <= lItem.StartTime)
                {
                    continue;
                }

                // A blank description falls back to the translated shift label.
                string lSummary = string.IsNullOrWhiteSpace(lItem.Description) ? lShiftLabel : lItem.Description.Trim();

                aEvents.Add(new FeedEvent
                {
                    Uid = $"CPSHIFT-{lItem.Id}",
                    Summary = lSummary,
                    Description = lItem.Note ?? string.Empty,
                    Category = "TORVENO-SHIFT",
                    Start = lItem.StartTime,
                    End = lItem.StopTime,
                    Free = true
                });
            }
        }

        void AddAbsences(List<FeedEvent> aEvents, Employee aEmployee, DateTime aFrom, DateTime aTo)
        {
            // Absences load for the whole window without an employee filter, so each one is
            // matched against the employee here.
            EmployeeAbsences lAbsences = new EmployeeAbsences(ConnectedUser, aFrom, aTo);

            string lSickLabel = Label("lblTasksOffSick", "Sick", aEmployee.LanguageId);
            string lLeaveLabel = Label("lblleave", "Leave", aEmployee.LanguageId);

            foreach (EmployeeAbsence lAbsence in lAbsences)
            {
                if (lAbsence.EmployeeId != aEmployee.Id)
                {
                    continue;
                }

                if (lAbsence.Status == EmployeeAbsence.AbsenceStatusType.Rejected)
                {
                    continue;
                }

                // Every type other than Sick is labelled Leave; rejected absences were dropped
                // above.
                string lSummary = lAbsence.AbsenceType == EmployeeAbsence.AbsenceTypeType.Sick ? lSickLabel : lLeaveLabel;

                if (lAbsence.Part == EmployeeAbsence.AbsencePartType.Full)
                {
                    // iCalendar treats an all-day DTEND as exclusive, hence the extra day: an
                    // absence from day 3 to day 5 ends on day 6 and shows three full days.
                    aEvents.Add(new FeedEvent
                    {
                        Uid = $"CPABS-{lAbsence.Id}",
                        Summary = lSummary,
                        Category = "TORVENO-ABSENCE",
                        Start = lAbsence.FromDate.Date,
                        End = lAbsence.ToDate.Date.AddDays(1),
                        AllDay = true
                    });

                    continue;
                }

                // Morning / afternoon blocks land as timed events
                for (int lDay = 0; ; lDay++)
                {
                    DateTime lDate = lAbsence.FromDate.Date.AddDays(lDay);
                    if (lDate > lAbsence.ToDate.Date)
                    {
                        break;
                    }

                    aEvents.Add(new FeedEvent
                    {
                        Uid = $"CPABS-{lAbsence.Id}-{lDay}",
                        Summary = lSummary,
                        Category = "TORVENO-ABSENCE",
                        Start = lDate + EmployeeAbsence.WindowStartOf(lAbsence.Part),
                        End = lDate + EmployeeAbsence.WindowEndOf(lAbsence.Part)
                    });
                }
            }
        }

        /// <summary>
        /// Translation with a fallback, so a missing key never puts a key name in someone's calendar.
        /// </summary>
        string Label(string aKey, string aFallback, string aLanguageId)
        {
            string lTranslation = Translate(aKey, aLanguageId);
            // A translation equal to its key counts as missing, like an empty one.
            return string.IsNullOrEmpty(lTranslation) || lTranslation == aKey ? aFallback : lTranslation;
        }

        static string SqlDate(DateTime aDate)
        {
            // Style 120 reads the "yyyy-MM-dd HH:mm:ss" text; the invariant culture keeps the
            // digits and separators independent of the server's culture.
            return "CONVERT(datetime, '" + aDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "', 120)";
        }

        string Render(Employee aEmployee, List<FeedEvent> aEvents)
        {
            // A blank value or the Windows id "W.Europe Standard Time" is replaced by the
            // IANA-style fallback used in TZID.
            string lTimeZone = GetParameterValue("timezone", aEmployee.OwnerId);
            if (string.IsNullOrWhiteSpace(lTimeZone) || lTimeZone == "W.Europe Standard Time")
            {
                lTimeZone = FallbackTimeZone;
            }

            // Owner 0 or less uses the first active club; a missing or blank club name falls back
            // to "TorveNo".
            Club lClub = aEmployee.OwnerId > 0 ? ConnectedUser.Clubs.FindByClubId(aEmployee.OwnerId) : ConnectedUser.Clubs.GetFirstActiveClub;
            string lClubName = string.IsNullOrWhiteSpace(lClub?.Description) ? "TorveNo" : lClub.Description;

            // One UTC DTSTAMP shared by all events of this render.
            string lDateTimeStamp = DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);

            StringBuilder lBuilder = new StringBuilder();

            // Every line is folded and then ended with CRLF, the line ending iCalendar requires.
            void Append(string aLine) => lBuilder.Append(FoldLine(aLine)).Append("\r\n");

            Append("BEGIN:VCALENDAR");
            Append("PRODID:-//TorveNo//Agenda//EN");
            Append("VERSION:2.0");
            Append("CALSCALE:GREGORIAN");
            Append("METHOD:PUBLISH");
            Append("X-WR-CALNAME:" + EscapeIcs(lClubName + " - " + aEmployee.FullName));
            Append("X-WR-TIMEZONE:" + lTimeZone);
            // Both properties ask subscribing clients to refresh hourly.
            Append("REFRESH-INTERVAL;VALUE=DURATION:PT1H");
            Append("X-PUBLISHED-TTL:PT1H");

            AppendTimeZone(Append, lTimeZone);

            // Events from all sources are merged and ordered by start time.
            foreach (FeedEvent lEvent in aEvents.OrderBy(e => e.Start))
            {
                Append("BEGIN:VEVENT");
                // UIDs come from row ids, so they stay the same across renders and clients update
                // existing events instead of duplicating them.
                Append("UID:" + lEvent.Uid + "@torveno.local");
                Append("DTSTAMP:" + lDateTimeStamp);

                if (lEvent.AllDay)
                {
                    // All-day events are written as bare dates without a zone.
                    Append($"DTSTART;VALUE=DATE:{lEvent.Start:yyyyMMdd}");
                    Append($"DTEND;VALUE=DATE:{lEvent.End:yyyyMMdd}");
                }
                else
                {
                    // Timed events are local wall-clock times tied to the VTIMEZONE block through
                    // TZID.
                    Append($"DTSTART;TZID={lTimeZone}:{lEvent.Start:yyyyMMddTHHmmss}");
                    Append($"DTEND;TZID={lTimeZone}:{lEvent.End:yyyyMMddTHHmmss}");
                }

                // An empty summary falls back to the club name, so no event is written with a
                // blank title.
                Append("SUMMARY:" + EscapeIcs(string.IsNullOrWhiteSpace(lEvent.Summary) ? lClubName : lEvent.Summary));

                if (!string.IsNullOrWhiteSpace(lEvent.Description))
                {
                    Append("DESCRIPTION:" + EscapeIcs(lEvent.Description));
                }

                if (!string.IsNullOrWhiteSpace(lEvent.Location))
                {
                    Append("LOCATION:" + EscapeIcs(lEvent.Location));
                }

                if (!string.IsNullOrWhiteSpace(lEvent.Category))
                {
                    // Categories are not escaped; every value passed in is a fixed constant.
                    Append("CATEGORIES:" + lEvent.Category);
                }

                // Events marked Free and all-day absences do not block the agenda; everything else
                // does.
                Append(lEvent.Free || lEvent.AllDay ? "TRANSP:TRANSPARENT" : "TRANSP:OPAQUE");
                Append("STATUS:CONFIRMED");
                Append("END:VEVENT");
            }

            Append("END:VCALENDAR");

            return lBuilder.ToString();
        }

        // Current DST rules in Europe, enough to keep the GMT offset right on devices
        // that do not resolve the TZID on their own
        static void AppendTimeZone(Action<string> aAppend, string aTimeZone)
        {
            aAppend("BEGIN:VTIMEZONE");
            aAppend("TZID:" + aTimeZone);
            aAppend("BEGIN:STANDARD");
            aAppend("TZOFFSETFROM:+0200");
            aAppend("TZOFFSETTO:+0100");
            aAppend("TZNAME:STD");
            aAppend("DTSTART:19701025T030000");
            aAppend("RRULE:FREQ=YEARLY;BYDAY=-1SU;BYMONTH=10");
            aAppend("END:STANDARD");
            aAppend("BEGIN:DAYLIGHT");
            aAppend("TZOFFSETFROM:+0100");
            aAppend("TZOFFSETTO:+0200");
            aAppend("TZNAME:DST");
            aAppend("DTSTART:19700329T020000");
            aAppend("RRULE:FREQ=YEARLY;BYDAY=-1SU;BYMONTH=3");
            aAppend("END:DAYLIGHT");
            aAppend("END:VTIMEZONE");
        }

        /// <summary>
        /// Backslashes are escaped first so the backslashes added later are not doubled; CRLF is
        /// replaced before lone LF and CR, so one line break becomes a single \n, not two.
        /// </summary>
        static string EscapeIcs(string aInput)
        {
            if (string.IsNullOrEmpty(aInput))
            {
                return string.Empty;
            }

            return aInput.Replace("\\", "\\\\")
                         .Replace(";", "\\;")
                         .Replace(",", "\\,")
                         .Replace("\r\n", "\\n")
                         .Replace("\n", "\\n")
                         .Replace("\r", "\\n");
        }

        // RFC 5545 wants lines no longer than 75 octets
        static string FoldLine(string aLine)
        {
            if (aLine.Length <= 75)
            {
                return aLine;
            }

            StringBuilder lResult = new StringBuilder();
            int lPos = 0;
            while (lPos < aLine.Length)
            {
                int lChunk = Math.Min(75, aLine.Length - lPos);
                lResult.Append(aLine.Substring(lPos, lChunk));
                lPos += lChunk;

                if (lPos < aLine.Length)
                {
                    lResult.Append("\r\n ");
                }
            }

            return lResult.ToString();
        }

        #endregion

        #region Helper classes

        /// <summary>
        /// The intermediate form filled by the Add methods and read only by Render; Start and End
        /// are local times, and for AllDay only their dates are written, with End exclusive.
        /// </summary>
        sealed class FeedEvent
        {
            public string Uid { get; set; }
            public string Summary { get; set; }
            public string Description { get; set; }
            public string Location { get; set; }
            public string Category { get; set; }
            public DateTime Start { get; set; }
            public DateTime End { get; set; }
            public bool AllDay { get; set; }

            /// <summary>True when it should NOT block the agenda, TRANSP:TRANSPARENT</summary>
            public bool Free { get; set; }
        }

        #endregion
    }
}
