using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>One note of a memo: its stamp (pin, initials, date) and its text.</summary>
    public class MemoNote
    {
        public DateTime? Date { get; set; }
        public bool Pinned { get; set; }
        /// <summary>
        /// A note with neither initials nor date is written without a stamp.
        /// </summary>
        public bool HasStamp => !string.IsNullOrEmpty(Initials) || Date.HasValue;
        public string Initials { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>
    /// A memo is a string of dated notes, written one after the other. This class is the only place
    /// that knows how a memo is written down, so reading it, writing a note into it and showing it
    /// all rely on one layout:
    ///
    ///     !3/11/2025: pinned note
    ///     3/11/2025 - Ingeplant voor corona
    ///     5/10/2022 - Betaling blijft uitstaan.
    ///
    /// A note is the text between one date stamp and the next; lines that belong to the same note
    /// stay inside that note. Text that was there before any date stamp is kept as a note without
    /// a stamp.
    /// </summary>
    public static class MemberMemoNotes
    {
        /// <summary>
        /// Date part as it was typed - day/month, with the year optional. In all cases DMY.
        /// </summary>
        private const string DatePart = @"\d{1,2}[/-]\d{1,2}(?:[/-]\d{2,4})?";

        /// <summary>
        /// A note starts with a line that begins with a date, optionally preceded by a pin (!)
        /// and with the author's initials in front of or behind the date:
        ///
        ///     3/11/2025          (plain DMY stamp, date only)
        ///     !19-1-2024 ...     (pinned; the text may continue on the same line)
        ///     OP 28/11/2022:     (initials in front of the date)
        ///     !10/11 LV:         (no year, initials behind the date)
        ///
        /// Anchored to the start of the line so that e.g. "Maanden 5/11 - ..." in the middle of a text
        /// does not start a new note.
        /// </summary>
        private static readonly Regex StampRx = new Regex(
            @"^[ \t]*(?<pin>!)?[ \t]*" +
            @"(?:(?<ini>[A-Z]{2,4})[ \t]+(?<date>" + DatePart + @")" +
            @"|(?<date>" + DatePart + @")(?:[ \t]+(?<ini>[A-Z]{2,4}))?)" +
            @"[ \t]*[:\-]?[ \t]*",
            RegexOptions.Compiled | RegexOptions.Multiline);

        /// <summary>Breaks a memo into the notes it is written as.</summary>
        public static List<MemoNote> Parse(string aMemo)
        {
            var lNotes = new List<MemoNote>();
            // Only CRLF is normalised; a bare CR stays inside the text.
            string lMemo = (aMemo ?? string.Empty).Replace("\r\n", "\n").Trim();
            if (lMemo.Length == 0)
            {
                return lNotes;
            }

            // Multiline lets '^' match at every line start, so each stamp line is found in the
            // whole memo in one pass.
            MatchCollection lStamps = StampRx.Matches(lMemo);
            if (lStamps.Count == 0)
            {
                // A memo without any stamp is kept whole as one note.
                lNotes.Add(new MemoNote { Text = lMemo });
                return lNotes;
            }

            // Text before the first date stamp belongs to no note; it still has to be kept.
            if (lStamps[0].Index > 0)
            {
                string lHead = lMemo.Substring(0, lStamps[0].Index).Trim();
                if (lHead.Length > 0)
                {
                    lNotes.Add(new MemoNote { Text = lHead });
                }
            }

            for (int lIndex = 0; lIndex < lStamps.Count; lIndex++)
            {
                Match lStamp = lStamps[lIndex];
                int lStart = lStamp.Index + lStamp.Length;
                // A note runs up to the next stamp, so its continuation lines stay with it.
                int lEnd = lIndex + 1 < lStamps.Count ? lStamps[lIndex + 1].Index : lMemo.Length;
                lNotes.Add(new MemoNote
                {
                    Initials = lStamp.Groups["ini"].Success ? lStamp.Groups["ini"].Value : string.Empty,
                    Date = ParseDate(lStamp.Groups["date"].Value),
                    Pinned = lStamp.Groups["pin"].Success,
                    Text = lMemo.Substring(lStart, lEnd - lStart).Trim(),
                });
            }
            return lNotes;
        }

        /// <summary>Writes a whole memo out again, each note on its own stamp line.</summary>
        public static string Compose(IEnumerable<MemoNote> aNotes)
        {
            StringBuilder lMemo = new StringBuilder();
            foreach (MemoNote lNote in aNotes ?? Enumerable.Empty<MemoNote>())
            {
                if (lNote == null)
                {
                    continue;
                }
                string lText = (lNote.Text ?? string.Empty).Trim();
                // An empty note is still written when it has a stamp, so its date or initials are
                // kept.
                if (lText.Length == 0 && !lNote.HasStamp)
                {
                    continue;
                }
                if (lMemo.Length > 0)
                {
                    lMemo.Append("\r\n");
                }
                lMemo.Append(Stamp(lNote)).Append(lText);
            }
            return lMemo.ToString();
        }

        /// <summary>
        /// Puts a new note in front of a memo: newest on top, below any pinned notes.
        /// </summary>
        public static string Insert(string aMemo, MemoNote aNote)
        {
            // The new note is written right away, so a null note gives an empty entry.
            string lNote = Stamp(aNote) + (aNote?.Text ?? string.Empty).Trim();
            string lMemo = (aMemo ?? string.Empty).Trim();
            if (lMemo.Length == 0)
            {
                return lNote;
            }

            // New notes go above everything that was already there, but below anything that is pinned.
            List<MemoNote> lNotes = Parse(lMemo);
            // Only pinned notes at the very top count; a pinned note further down does not move
            // the new one.
            int lPinned = lNotes.TakeWhile(n => n.Pinned).Count();
            if (lPinned == 0)
            {
                // With nothing pinned on top the old memo is kept exactly as it was written.
                return lNote + "\r\n" + lMemo;
            }
            // Going through Compose rewrites every stamp in the dd/MM/yyyy form, so years left out
            // or two-digit years come out in full.
            lNotes.Insert(lPinned, aNote);
            return Compose(lNotes);
        }

        /// <summary>Turns what the user typed as initials into what goes into the memo: the letters
        /// A-Z only, in upper case, at most four. Fewer than two letters give no initials at all.</summary>
        public static string NormalizeInitials(string aInitials)
        {
            // Example: "l.v." gives "LV" and "a" gives an empty string.
            string lInitials = new string((aInitials ?? string.Empty).ToUpperInvariant().Where(c => c >= 'A' && c <= 'Z').ToArray());
            if (lInitials.Length > 4)
            {
                lInitials = lInitials.Substring(0, 4);
            }
            return lInitials.Length >= 2 ? lInitials : string.Empty;
        }

        /// <summary>The stamp a note is written as: "!INITIALS date: ".</summary>
        public static string Stamp(MemoNote aNote)
        {
            if (aNote == null || !aNote.HasStamp)
            {
                return string.Empty;
            }
            var lStamp = new StringBuilder();
            if (aNote.Pinned)
            {
                lStamp.Append('!');
            }
            if (!string.IsNullOrEmpty(aNote.Initials))
            {
                lStamp.Append(aNote.Initials).Append(' ');
            }
            if (aNote.Date != null)
            {
                // The Date is written with the current culture's date separator, which ParseDate
                // reads back only if it is '/' or '-'.
                lStamp.Append(((DateTime)aNote.Date).ToString("dd/MM/yyyy")).Append(' ');
            }
            // Removes the trailing space left by the last part, which is always there when
            // HasStamp holds.
            lStamp.Length -= 1;
            lStamp.Append(": ");
            return lStamp.ToString();
        }

        /// <summary>Reads DD/MM[/YYYY].</summary>
        private static DateTime? ParseDate(string aRaw)
        {
            if (string.IsNullOrWhiteSpace(aRaw))
            {
                return null;
            }
            string[] lPart = aRaw.Split('/', '-');
            if (lPart.Length < 2 || !int.TryParse(lPart[0], out int lDay) || !int.TryParse(lPart[1], out int lMonth))
            {
                return null;
            }

            // No year written - the current year is taken.
            if (lPart.Length >= 3 && int.TryParse(lPart[2], out int lYear))
            {
                // Two-digit years: 70 and up are 19xx, the rest 20xx.
                if (lYear < 100)
                {
                    lYear += lYear >= 70 ? 1900 : 2000;
                }
            }
            else
            {
                // Example: on 3/11/2025 "10/11" reads as 10/11/2024 and "1/11" as 1/11/2025.
                lYear = DateTime.Today.Year;
            }

            try
            {
                // The DateTime constructor throws on an invalid day, month or year, and the catch
                // turns this into no date.
                DateTime lDate = new DateTime(lYear, lMonth, lDay);
                // A date without a year that lies in the future was from last year.
                if (lPart.Length < 3 && lDate > DateTime.Today)
                {
                    lDate = lDate.AddYears(-1);
                }
                return lDate;
            }
            catch
            {
                return null;
            }
        }
    }
}
