using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents a single occurrence used for building a recurring calendar preview.
    /// </summary>
    public class CalendarItemOccurrencePreview
    {
        /// <summary>
        /// Gets or sets the start date and time of the occurrence.
        /// </summary>
        public DateTime Start { get; set; }

        /// <summary>
        /// Gets or sets the stop date and time of the occurrence.
        /// </summary>
        public DateTime Stop { get; set; }

        /// <summary>
        /// Gets or sets the number of attendees currently booked for the occurrence.
        /// </summary>
        public int Booked { get; set; }
    }
}
