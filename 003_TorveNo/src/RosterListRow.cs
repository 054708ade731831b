/*
 * Turns one roster entry and its person into display values for a row in the list view: date text,
 * start and end times, net hours, a type label with markers, colour brushes and a one-line memo.
 * Every column is computed on each read from Entry and Person, so Entry must be set before any
 * column is read. Only Checked stores its own state, through the base Set helper.
 */
using System;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>View-model rij voor de Lijst-modus in Planning & Roosterbeheer.</summary>
    internal sealed class RosterListRow : ObservableObject
    {
        public RosterEntry Entry { get; set; }
        public RosterPerson Person { get; set; }

        // ── Kolomwaardes ──
        public string Name => Person?.Name ?? string.Empty;
        /// <summary>
        /// A missing Person gives an empty name and "?" initials rather than an exception.
        /// </summary>
        public string Initials => Person?.Initials ?? "?";
        public DateTime Date => Entry.Day;
        public string DateText => RosterFormat.DayShort(Entry.Day) + " " + Entry.Day.ToString("dd/MM/yyyy");
        public string From => Entry.Start.ToString("HH:mm");
        public string To => Entry.End.ToString("HH:mm");
        /// <summary>
        /// Only shifts count toward net minutes, so memos and orphan breaks give 0.
        /// </summary>
        public int NetMinutes => Entry.Kind == RosterKind.Shift ? Entry.NetMinutes : 0;
        /// <summary>
        /// Memos show "-", while an orphan break shows the Hours text for 0 minutes.
        /// </summary>
        public string Net => Entry.Kind == RosterKind.Memo ? "-" : RosterFormat.Hours(NetMinutes);

        /// <summary>Soort met markeringen (geblokkeerd ⊘, vaste planning ↻).</summary>
        public string TypeText
        {
            get
            {
                switch (Entry.Kind)
                {
                    case RosterKind.OrphanBreak:
                        return T.Or("lbladdbreak", "Pauze") + " ⚠";
                    case RosterKind.Memo:
                        return T.Or("lblmemo", "Memo");
                    default:
                        // NotBookable is checked first, so an entry that is both not bookable and
                        // from a pattern shows only ⊘.
                        return T.Or("lblshift", "Shift") + (Entry.NotBookable ? " ⊘" : Entry.FromPattern ? " ↻" : string.Empty);
                }
            }
        }

        /// <summary>
        /// Any kind other than Shift or Memo, such as OrphanBreak, falls through to the orange chip
        /// resources.
        /// </summary>
        public Brush TypeBack => RosterUi.Res(Entry.Kind == RosterKind.Shift ? "RosterShiftBg"
                               : Entry.Kind == RosterKind.Memo ? "ChipGreyBg" : "ChipOrangeBg");
        public Brush TypeFore => RosterUi.Res(Entry.Kind == RosterKind.Shift ? "RosterShiftText"
                               : Entry.Kind == RosterKind.Memo ? "CardGridText" : "RosterLeaveText");

        /// <summary>
        /// Each line-break character becomes a space, so a memo "a\r\nb" shows as "a  b" with two
        /// spaces.
        /// </summary>
        public string Memo => Entry.Kind == RosterKind.OrphanBreak ? T.Or("lblbreakoutsideshiftshort", "buiten shift")
                            : (Entry.Memo ?? string.Empty).Replace("\r", " ").Replace("\n", " ");

        /// <summary>Sorteren/groeperen op volledige datum (dag eerst).</summary>
        public string DayGroup => Entry.Day.ToString("dddd dd/MM/yyyy");

        private bool _checked;
        public bool Checked { get => _checked; set => Set(ref _checked, value); }
    }
}
