using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The lead bot's tools and the rules they share with the reactivation agent: how far ahead
    /// may be booked, which start times are free, and what the member is told about the mail.
    /// </summary>
    public static class LeadBotTools
    {
        public const string ToolGetAvailableSlots = "get_available_slots";

        /// <summary>Appointments are offered at most this many days ahead.</summary>
        public const int MaxDaysAhead = 60;

        private static ToolOutcome Ok(string aText)
        {
            return new ToolOutcome { ResultText = aText };
        }

        private static ToolOutcome Error(string aText)
        {
            return new ToolOutcome { ResultText = aText, IsError = true };
        }

        public static ToolOutcome Execute(string aTool, JObject aInput, LeadBotToolContext aContext)
        {
            switch (aTool)
            {
                case ToolGetAvailableSlots: return GetAvailableSlots(aInput ?? new JObject(), aContext);
                default: return Error("Unknown tool '" + aTool + "'.");
            }
        }

        /// <summary>A date in the format YYYY-MM-DD.</summary>
        public static bool TryParseDate(string aText, out DateTime aDate)
        {
            return DateTime.TryParseExact((aText ?? "").Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out aDate);
        }

        /// <summary>Null when the day may be booked; else the error for the model.</summary>
        public static ToolOutcome CheckDateBounds(DateTime aDate, LeadBotToolContext aContext)
        {
            DateTime lToday = aContext.ConnectedUser.Now.Date;
            if (aDate.Date < lToday)
                return Error("That date is in the past.");
            if (aDate.Date > lToday.AddDays(MaxDaysAhead))
                return Error(string.Format("Appointments can be made at most {0} days ahead.", MaxDaysAhead));
            return null;
        }

        /// <summary>What to tell the member about the confirmation mail.</summary>
        public static string MailNote(ReturnModel aMail, string aEmailAddress)
        {
            if (aMail != null && !string.IsNullOrEmpty(aMail.Message))
                return " A confirmation e-mail was sent to " + aEmailAddress + ".";
            if (string.IsNullOrWhiteSpace(aEmailAddress))
                return " No e-mail address is known, so no confirmation e-mail was sent.";
            return " No confirmation e-mail was sent.";
        }

        /// <summary>The step's result that plans an appointment: the first active appointment result.</summary>
        public static StepResult PickAppointmentResult(Step aStep)
        {
            return aStep?.Results?.Cast<StepResult>().Where(r => r.Active)
                .OrderBy(r => r.IsAppointment ? 0 : 1).ThenBy(r => r.ReportingSequenceNo)
                .FirstOrDefault(r => r.IsAppointment || r.NextStepId.HasValue);
        }

        private static ToolOutcome GetAvailableSlots(JObject aInput, LeadBotToolContext aContext)
        {
            if (!aContext.LeadsAllowed())
                return Error("Appointments are not available for this club.");
            if (!TryParseDate((string)aInput["date"], out DateTime lDate))
                return Error("Invalid date. Use format YYYY-MM-DD.");
            ToolOutcome lBounds = CheckDateBounds(lDate, aContext);
            if (lBounds != null)
                return lBounds;

            Sales.Calendar lCalendar = aContext.Factory.ResolveCalendar(aContext.ClubId);
            if (lCalendar == null)
                return Error("Online booking is not configured for this club.");
            List<LeadBotAppointmentType> lTypes = aContext.Factory.GetAppointmentTypes(aContext.ClubId);
            LeadBotAppointmentType lType;
            if (lTypes.Count <= 1)
                lType = lTypes.FirstOrDefault() ?? new LeadBotAppointmentType();
            else
            {
                string lRequested = ((string)aInput["appointment_type"] ?? "").Trim();
                lType = lTypes.FirstOrDefault(x => string.Equals(x.Label, lRequested, StringComparison.OrdinalIgnoreCase));
                if (lType == null)
                    return Error("Specify appointment_type: one of " + string.Join(" | ", lTypes.Select(x => x.Label)) + ".");
            }

            DateTime lNow = aContext.ConnectedUser.Now;
            List<string> lStarts = lCalendar.GetFreeTimeslots(lDate, lType.Duration, 0)
                .Select(s => (s.FreeSlots ?? "").Split('-')[0])
                .Where(t => TimeSpan.TryParseExact(t, "hh\\:mm", CultureInfo.InvariantCulture, out TimeSpan lTime) && lDate.Date.Add(lTime) > lNow)
                .Distinct().OrderBy(t => t, StringComparer.Ordinal).ToList();
            if (lStarts.Count == 0)
                return Ok(string.Format("No free times on {0:dddd yyyy-MM-dd}. Offer another day.", lDate));
            return Ok(string.Format("Free start times on {0:dddd yyyy-MM-dd} ({1} minutes): {2}", lDate, lType.Duration, string.Join(", ", lStarts)));
        }
    }
}
