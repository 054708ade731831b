using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TorveNo
{
    /// <summary>
    /// A typed column of a reservation document: its header and its relative width. Each section
    /// row holds one cell per <c>ReservationPrintDocument.Columns</c> entry.
    /// </summary>
    sealed class ReservationPrintColumn
    {
        /// <summary>
        /// Free choice - the caller owns the words and the language.
        /// </summary>
        public string Header = string.Empty;

        /// <summary>
        /// Relative width.
        /// </summary>
        public float Weight = 1f;

        /// <summary>
        /// A secondary cell rendered in the muted colour.
        /// </summary>
        public bool Muted;
    }
    /// <summary>
    /// One row of a reservation section: a cell per column and a marker when the booking is
    /// already checked in.
    /// </summary>
    sealed class ReservationPrintRow
    {
        /// <summary>
        /// One cell per <c>ReservationPrintDocument.Columns</c> entry, left to right.
        /// </summary>
        public string[] Cells = new string[0];

        /// <summary>
        /// A checked-in booking.
        /// </summary>
        public bool Present;

        /// <summary>
        /// A lighter tail rendered after all cells.
        /// </summary>
        public string Suffix = string.Empty;
    }
    /// <summary>
    /// One section of a reservation document - e.g. one activity and its bookings.
    /// </summary>
    sealed class ReservationPrintSection
    {
        /// <summary>
        /// Start and Stop are plain fields with no default, so an unset section carries
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Start;
        public DateTime Stop;
        /// <summary>
        /// Free text - the section heading.
        /// </summary>
        public string Title = string.Empty;
        /// <summary>
        /// Free text - e.g. the staff line.
        /// </summary>
        public string Details = string.Empty;
        /// <summary>
        /// The section's accent colour.
        /// </summary>
        public Color Accent = ReservationPrint.DefaultAccent;
        /// <summary>
        /// Free text - the counter on the section, empty when there is nothing to count.
        /// </summary>
        public string Count = string.Empty;
        /// <summary>
        /// Free text - shown with the counter.
        /// </summary>
        public string CountLabel = string.Empty;
        /// <summary>
        /// False for a plain table.
        /// </summary>
        public bool Card = true;

        /// <summary>
        /// Unlike the other lists, Rows has no initial value and stays null until a caller assigns
        /// it.
        /// </summary>
        public List<ReservationPrintRow> Rows;
    }

    /// <summary>
    /// The printable sections of a reservation document.
    /// </summary>
    sealed class ReservationPrintDocument
    {
        /// <summary>
        /// The document title - free text carrying the caller's own words.
        /// </summary>
        public string Title = string.Empty;

        /// <summary>
        /// The second title line - e.g. the date.
        /// </summary>
        public string Subtitle = string.Empty;

        /// <summary>
        /// The name of the document.
        /// </summary>
        public string DocumentName = string.Empty;

        /// <summary>
        /// The number tiles - count plus its noun.
        /// </summary>
        public List<Tuple<int, string>> Stats = new List<Tuple<int, string>>();

        /// <summary>
        /// Extra free-text lines, split on line breaks and trimmed.
        /// </summary>
        public string Note
        {
            // Whitespace-only input clears the lines. Otherwise the outer Trim drops leading and
            // trailing blank lines, while inner empty lines are kept as empty strings because
            // StringSplitOptions.None is used. For example, " a\n\n b " gives "a", "", "b".
            set => NoteLines = string.IsNullOrWhiteSpace(value)
                ? new List<string>()
                : value.Trim().Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Select(aLine => aLine.Trim()).ToList();
        }

        /// <summary>
        /// This field is the readable form of Note, which has a setter only; assigning it directly
        /// skips the splitting and trimming.
        /// </summary>
        public List<string> NoteLines = new List<string>();

        /// <summary>
        /// The body header row.
        /// </summary>
        public List<ReservationPrintColumn> Columns = new List<ReservationPrintColumn>();

        /// <summary>
        /// Index of the name column.
        /// </summary>
        public int MainColumn;

        /// <summary>
        /// Whether a checked-in booking is marked.
        /// </summary>
        public bool PresentColumn = true;

        /// <summary>
        /// Printed in list order; the day report passes sections already sorted by start time.
        /// </summary>
        public List<ReservationPrintSection> Sections = new List<ReservationPrintSection>();
    }
}
