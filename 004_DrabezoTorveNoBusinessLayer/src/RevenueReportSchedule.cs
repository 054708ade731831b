/*
 * Holds a recurring revenue report schedule, works out when it next fires and which past period
 * each run covers, and stores it per employee as JSON. ComputeNextRun reads HourOfDay and uses
 * SendDayIn to pick the send day inside a month or quarter, while PeriodFor turns a run moment
 * into the week, month or quarter that run reports on. ToJson and FromJson round-trip the whole
 * object. RevenueReportSchedules saves, loads and deletes one employee's schedule through the
 * employee settings, and LoadAll reads every stored schedule straight from the settings table,
 * dropping rows that do not parse.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Recurring schedule for the revenue report e-mail. Stored as JSON in the
    // per-employee settings table (setting_type = 14).
    public class RevenueReportSchedule
    {
        public const string FrequencyWeekly = "weekly";
        public const string FrequencyMonthly = "monthly";
        public const string FrequencyQuarterly = "quarterly";

        // How the send day is chosen within a month. DayOfWeek only
        // plays for "weekly".
        public const string DayRuleFirstWorkday = "firstworkday";
        public const string DayRuleFirst = "first";
        public const string DayRuleFifteenth = "fifteenth";

        /// <summary>
        /// Compared lowercased, so case does not matter; null or any value other than weekly or
        /// quarterly is treated as monthly by both ComputeNextRun and PeriodFor.
        /// </summary>
        public string Frequency { get; set; } = "monthly";

        // 1=Monday ... 7=Sunday, matching ISO numbering; only used for "weekly".
        public int DayOfWeek { get; set; } = 1;

        /// <summary>
        /// Also compared lowercased; anything other than "first" or "fifteenth" falls through to
        /// the first Monday-to-Friday day.
        /// </summary>
        public string DayRule { get; set; } = DayRuleFirstWorkday;

        // Hour of day, 24h "HH:mm".
        public string Hour { get; set; } = "07:00";

        public string Attachment { get; set; } = "classic";

        public bool Compare { get; set; } = true;

        public bool PerClub { get; set; }

        public List<string> Recipients { get; set; } = new List<string>();

        public string OwnerId { get; set; } = "0";

        // "groups,vat,pay,cash" - which sections to include.
        public string Sections { get; set; } = "groups,vat,pay,cash";

        /// <summary>
        /// ComputeNextRun only returns a time; it does not write NextRun, so the caller sets these
        /// before saving.
        /// </summary>
        public DateTime? NextRun { get; set; }
        public DateTime? LastRun { get; set; }
        public string LastResult { get; set; }

        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        // Falls back to 07:00 if the stored value is not parseable.
        public TimeSpan HourOfDay
        {
            get
            {
                // Besides "HH:mm", TimeSpan.TryParse accepts other forms; a bare number such as
                // "7" is read as seven days and is added as is.
                if (!TimeSpan.TryParse(Hour, out TimeSpan lHour))
                {
                    return new TimeSpan(7, 0, 0);
                }
                return lHour;
            }
        }

        // First moment after the given instant at which this schedule should fire.
        public DateTime ComputeNextRun(DateTime aAfter)
        {
            TimeSpan lHour = HourOfDay;
            string lFrequency = (Frequency ?? string.Empty).ToLowerInvariant();

            if (lFrequency == FrequencyWeekly)
            {
                // Out-of-range values are clamped, so 0 becomes Monday and 9 becomes Sunday; the
                // modulo then maps ISO 7 to .NET's Sunday 0.
                int lTarget = Math.Max(1, Math.Min(7, DayOfWeek));               // 1=Mon ... 7=Sun
                // .NET numbers Sunday = 0; ISO says Sunday = 7. Normalize once.
                int lTargetDotNet = lTarget % 7;                                 // Mon->1 ... Sun->0
                DateTime lFrom = aAfter.Date;
                // Eight days are needed because day 0 only counts if its send time is still ahead:
                // with aAfter on Monday 08:00 and a Monday 07:00 target, day 0 fails and day 7
                // returns the next Monday 07:00.
                for (int lAdd = 0; lAdd < 8; lAdd++)
                {
                    DateTime lCandidateDay = lFrom.AddDays(lAdd);
                    if ((int)lCandidateDay.DayOfWeek == lTargetDotNet
                        && lCandidateDay.Add(lHour) > aAfter)
                    {
                        return lCandidateDay.Add(lHour);
                    }
                }
                // Unreachable with lTargetDotNet normalized (every weekday number 0..6 hits
                // somewhere within one week), but keep a deterministic fallback.
                DateTime lNextWeek = lFrom.AddDays(7);
                return lNextWeek.Add(lHour);
            }
            else if (lFrequency == FrequencyQuarterly)
            {
                // Rounds the month down to its quarter's first month: May gives (5-1)/3*3+1 = 4,
                // so April 1st.
                DateTime lQuarterStart = new DateTime(aAfter.Year, ((aAfter.Month - 1) / 3) * 3 + 1, 1);
                // Tries the current quarter's send day first; once its time has passed, offset 1
                // gives the next quarter.
                for (int lOffset = 0; lOffset < 6; lOffset++)
                {
                    DateTime lSendDay = SendDayIn(lQuarterStart.AddMonths(lOffset * 3));
                    DateTime lCandidate = lSendDay.Add(lHour);
                    if (lCandidate > aAfter)
                    {
                        return lCandidate;
                    }
                }
                DateTime lLateSendDay = SendDayIn(lQuarterStart.AddMonths(18));
                return lLateSendDay.Add(lHour);
            }
            else
            {
                DateTime lMonthStart = new DateTime(aAfter.Year, aAfter.Month, 1);
                // The current month's send day is tried first; if its send time is already past,
                // offset 1 gives the following month's send day.
                for (int lOffset = 0; lOffset < 3; lOffset++)
                {
                    DateTime lSendDay = SendDayIn(lMonthStart.AddMonths(lOffset));
                    DateTime lCandidate = lSendDay.Add(lHour);
                    if (lCandidate > aAfter)
                    {
                        return lCandidate;
                    }
                }
                DateTime lNextSendDay = SendDayIn(lMonthStart.AddMonths(3));
                return lNextSendDay.Add(lHour);
            }
        }

        // The day the report is sent inside one month, per the configured rule.
        // The default rule takes the first day from Monday to Friday.
        private DateTime SendDayIn(DateTime aMonthStart)
        {
            switch ((DayRule ?? string.Empty).ToLowerInvariant())
            {
                case DayRuleFirst:
                    return aMonthStart;
                case DayRuleFifteenth:
                    // Adding 14 days to the 1st gives the 15th.
                    return aMonthStart.AddDays(14);
                default:
                    // Only weekends are skipped, so the result is at most two days in, the 1st to
                    // the 3rd.
                    DateTime lDay = aMonthStart;
                    while (lDay.DayOfWeek == System.DayOfWeek.Saturday || lDay.DayOfWeek == System.DayOfWeek.Sunday)
                    {
                        lDay = lDay.AddDays(1);
                    }
                    return lDay;
            }
        }

        // The period a run at aRunAt covers: the previous Monday-to-Sunday week,
        // the previous quarter, or the previous month.
        public (DateTime Start, DateTime End) PeriodFor(DateTime aRunAt)
        {
            DateTime lToday = aRunAt.Date;
            string lFrequency = (Frequency ?? string.Empty).ToLowerInvariant();
            switch (lFrequency)
            {
                case FrequencyWeekly:
                    // Days since Monday, Monday = 0 ... Sunday = 6.
                    int lSinceMonday = ((int)lToday.DayOfWeek + 6) % 7;
                    DateTime lThisMonday = lToday.AddDays(-lSinceMonday);
                    return (lThisMonday.AddDays(-7), lThisMonday.AddDays(-1));
                case FrequencyQuarterly:
                    // A run in May gives this quarter as April, so the period runs from the 1st of
                    // January to the 31st of March; January rolls back into the previous year
                    // through AddMonths.
                    DateTime lThisQuarterStart = new DateTime(lToday.Year, ((lToday.Month - 1) / 3) * 3 + 1, 1);
                    DateTime lPreviousQuarterStart = lThisQuarterStart.AddMonths(-3);
                    return (lPreviousQuarterStart, lThisQuarterStart.AddDays(-1));
                default:
                    // Both ends are dates at midnight, so End is the start of the last day, not
                    // its end; a run in January covers December of the previous year.
                    DateTime lThisMonthStart = new DateTime(lToday.Year, lToday.Month, 1);
                    DateTime lPreviousMonthStart = lThisMonthStart.AddMonths(-1);
                    return (lPreviousMonthStart, lThisMonthStart.AddDays(-1));
            }
        }

        public string ToJson()
        {
            // The read-only HourOfDay is written out too, but it has no setter, so FromJson
            // ignores it.
            return JsonConvert.SerializeObject(this);
        }

        public static RevenueReportSchedule FromJson(string aJson)
        {
            if (string.IsNullOrWhiteSpace(aJson))
            {
                return null;
            }
            try
            {
                // Properties absent from the stored JSON keep their initializer defaults, for
                // example Hour stays "07:00".
                return JsonConvert.DeserializeObject<RevenueReportSchedule>(aJson);
            }
            catch
            {
                // A malformed stored value yields no schedule.
                return null;
            }
        }
    }

    // One stored schedule together with the employee it belongs to.
    public class RevenueReportScheduleEntry
    {
        public int EmployeeId { get; set; }
        public RevenueReportSchedule Schedule { get; set; }
    }

    /// <summary>
    /// Each method builds a fresh Employee for the given id and works through its EmployeeSettings.
    /// </summary>
    public class RevenueReportSchedules : BusinessObject
    {
        public RevenueReportSchedules(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Returns null both when no schedule setting exists and when the stored value is empty or
        /// malformed.
        /// </summary>
        public RevenueReportSchedule Load(int aEmployeeId)
        {
            Employee lEmployee = new Employee(ConnectedUser, aEmployeeId);
            EmployeeSettings lSettings = lEmployee.EmployeeSettings;
            EmployeeSetting lSetting = lSettings.FindByType(EmployeeSettingsType.RevenueReportSchedule);
            if (lSetting == null)
            {
                return null;
            }
            return RevenueReportSchedule.FromJson(lSetting.Value);
        }

        public void Save(int aEmployeeId, RevenueReportSchedule aSchedule, string aCreatedBy)
        {
            Employee lEmployee = new Employee(ConnectedUser, aEmployeeId);
            EmployeeSettings lSettings = lEmployee.EmployeeSettings;
            // The whole schedule, including NextRun, LastRun and LastResult, is stored as one JSON
            // value.
            lSettings.AddSetting(EmployeeSettingsType.RevenueReportSchedule, aSchedule.ToJson(), aCreatedBy);
        }

        public void Delete(int aEmployeeId)
        {
            Employee lEmployee = new Employee(ConnectedUser, aEmployeeId);
            EmployeeSettings lSettings = lEmployee.EmployeeSettings;
            lSettings.DeleteSetting(EmployeeSettingsType.RevenueReportSchedule);
        }

        // Every schedule of every employee.
        public List<RevenueReportScheduleEntry> LoadAll()
        {
            List<RevenueReportScheduleEntry> lResult = new List<RevenueReportScheduleEntry>();
            // Reads the table directly on its own connection instead of through Employee; the
            // literal 14 selects the schedule rows, column 0 is emp_id and column 1 is the JSON.
            using (SqlConnection aConnection = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand aCommand = new SqlCommand(
                "SELECT emp_id, setting FROM Employee.STEMPSETTINGS WHERE setting_type = @type", aConnection))
            {
                aCommand.Parameters.AddWithValue("@type", 14);
                aConnection.Open();
                using (SqlDataReader lReader = aCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        RevenueReportSchedule lSchedule = RevenueReportSchedule.FromJson(
                            lReader.IsDBNull(1) ? null : lReader.GetString(1));
                        // Rows with a null or unparseable value are skipped without an error, so
                        // the result can hold fewer entries than the table.
                        if (lSchedule != null)
                        {
                            lResult.Add(new RevenueReportScheduleEntry
                            {
                                EmployeeId = lReader.GetInt32(0),
                                Schedule = lSchedule
                            });
                        }
                    }
                    return lResult;
                }
            }
        }
    }
}
