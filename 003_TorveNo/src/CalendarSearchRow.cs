/*
 * Holds one calendar search result as plain settable properties with no logic of its own; the
 * nullable members let a row leave a time, capacity, booking count or cost empty.
 */
using System;

namespace TorveNo
{
    /// <summary>Een rij van het zoekresultaat. Tijden, data en bedragen zijn getypte waarden.</summary>
    public class CalendarSearchRow
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string ProgramId { get; set; }
        public string Room { get; set; }
        public string Employee { get; set; }
        public int EmployeeId { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? Stop { get; set; }
        /// <summary>
        /// MaxItems and Booked are separate nullable counts, so a row can carry either one without
        /// the other.
        /// </summary>
        public int? MaxItems { get; set; }
        public int? Booked { get; set; }
        public bool Cancelled { get; set; }
        public decimal? Cost { get; set; }
        public bool Private { get; set; }
        public string Note { get; set; }
        public string CreatedBy { get; set; }
    }
}
