using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Eén geplande tijd van een coach.
    public sealed class CoachPlan
    {
        public CoachPlan(int aEmployeeId, DateTime aStart, DateTime aStop, int aCalendarItemId = 0, string aDescription = "")
        {
            EmployeeId = aEmployeeId;
            Start = aStart;
            Stop = aStop;
            CalendarItemId = aCalendarItemId;
            // A null description is stored as empty, so readers need no null check.
            Description = aDescription ?? String.Empty;
        }

        public int EmployeeId { get; }

        public DateTime Start { get; }

        public DateTime Stop { get; }

        public int CalendarItemId { get; }

        public string Description { get; }
    }

    // Een planningsclash van een coach, voor weergave zonder verdere SQL.
    public sealed class CoachClash
    {
        // Aanspreekvorm: de voornaam als die is ingevuld, anders de volledige naam.
        public string FirstName { get; set; } = String.Empty;
        public string FullName { get; set; } = String.Empty;

        /// <summary>
        /// Trimmed, so a first name of only spaces counts as empty and the full name is used.
        /// </summary>
        public string Who => this.FirstName.Trim().Length > 0 ? this.FirstName.Trim() : this.FullName.Trim();

        // De les waarvoor de coach is gepland: de omschrijving van de les,
        // zo niet ingevuld de naam van de kalender.
        public string Description { get; set; } = String.Empty;
        public string CalendarName { get; set; } = String.Empty;

        /// <summary>
        /// Trimmed, so a description of only spaces falls back to the calendar name.
        /// </summary>
        public string Where => this.Description.Trim().Length > 0 ? this.Description.Trim() : this.CalendarName.Trim();

        public int CalendarItemId { get; set; }

        public int EmployeeId { get; set; }

        public DateTime Start { get; set; }

        public DateTime Stop { get; set; }

        // De club van de les.
        public int OwnerId { get; set; }
    }

    // Het detail van de clashes van één coach: het aantal geplande lessen en de starttijden van de
    // overlappingen, in chronologische volgorde, plus of de coach overgeslagen kan worden.
    public sealed class CoachClashDetail
    {
        public CoachClashDetail(int aPlanned, IEnumerable<DateTime> aStarts, bool aCanSkip)
        {
            this.Planned = aPlanned;
            // Null starts give an empty list. Sorting here keeps Starts chronological whatever the
            // input order. Duplicate times are kept, and Clashing counts them.
            this.Starts = (aStarts ?? Array.Empty<DateTime>()).OrderBy(d => d).ToList();
            this.CanSkip = aCanSkip;
        }

        public int Planned { get; }

        public List<DateTime> Starts { get; }

        public int Clashing => this.Starts.Count;

        public bool CanSkip { get; }
    }
}
