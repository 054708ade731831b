/*
 * Row models for a member's invoice chip list, plus the helpers that colour its status chips.
 * MemberInvoiceRowVm stores raw invoice fields and derives display values from them: the status
 * split into a label and a "via" part, signed money text, paid/open state, "-" placeholders for
 * empty references, and a free-text filter. StatusBrush unpacks an ARGB integer into a frozen
 * brush meant for RowBrush. StatusBack and StatusFore pass that brush's colour to ChipColors,
 * which returns a translucent background and a text colour adjusted to the current theme.
 */
using System;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// Plain row model for the member-detail invoice chip list.
    /// </summary>
    public class MemberInvoiceRowVm
    {
        public int Id { get; set; }
        public string Status { get; set; }
        public string Customer { get; set; }
        public decimal Total { get; set; }
        public decimal Remainder { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ValidUntil { get; set; }

        public string CreatedBy { get; set; }
        public string RefOurs { get; set; }
        public string RefYours { get; set; }

        public int StatusId { get; set; }
        public Brush RowBrush { get; set; }

        public bool HasRowBrush => RowBrush != null;

        /// <summary>
        /// Only a remainder above one cent turns red, so 0.01 and negative remainders do not.
        /// </summary>
        public bool RemainderRed => Remainder > 0.01m;

        // Splits "Status - via X" only at the FIRST " - ".
        public string StatusLabel => SplitStatus().label;

        public string StatusVia
        {
            get
            {
                // For example, "Open - via bank" gives via "bank", which is shown as "via bank".
                var (label, via) = SplitStatus();
                return via.Length > 0 ? T.Or("lblvia", "via") + " " + via : string.Empty;
            }
        }

        public bool HasStatusVia => StatusVia.Length > 0;

        private (string label, string via) SplitStatus()
        {
            string s = Status ?? string.Empty;
            // The search is ordinal and finds the first separator, so "A - B - C" gives label "A"
            // and via "B - C"; sep + 3 skips the three separator characters.
            int sep = s.IndexOf(" - ", StringComparison.Ordinal);
            return sep >= 0
                ? (s.Substring(0, sep).Trim(), s.Substring(sep + 3).Trim())
                : (s.Trim(), string.Empty);
        }

        // Theme-aware back/fore pair for the status chip.
        public Brush StatusBack => RowBrush is SolidColorBrush sb ? ChipColors.Back(sb.Color) : null;
        public Brush StatusFore => RowBrush is SolidColorBrush sb ? ChipColors.Fore(sb.Color) : null;

        public bool IsCreditNote => Total < 0;
        /// <summary>
        /// Paid means the remainder rounds to zero at two decimals in either sign, so -0.004 counts
        /// as paid.
        /// </summary>
        public bool IsPaid => Math.Abs(Remainder) < 0.005m;
        public bool IsOpen => !IsPaid;
        public string PaidLabel => IsCreditNote ? T.Or("lblsettled", "Verrekend") : T.Or("LBLPAYED", "Betaald");

        public string TotalText => Money(Total);
        public string RemainderText => Money(Remainder);

        public string RefOursText => string.IsNullOrWhiteSpace(RefOurs) ? "-" : RefOurs;
        public bool RefOursEmpty => string.IsNullOrWhiteSpace(RefOurs);
        public string RefYoursText => string.IsNullOrWhiteSpace(RefYours) ? "-" : RefYours;
        public bool RefYoursEmpty => string.IsNullOrWhiteSpace(RefYours);

        /// <summary>
        /// Negative amounts get a Unicode minus before the absolute value, so -12.5 becomes
        /// "−12.50", with separators from the current culture.
        /// </summary>
        public static string Money(decimal aAmount)
            => aAmount >= 0 ? aAmount.ToString("N2") : "−" + (-aAmount).ToString("N2");

        public bool Matches(string aText)
        {
            if (string.IsNullOrEmpty(aText)) return true;
            // TotalText is the formatted amount, so the search text must match its culture
            // separators and sign character.
            return Id.ToString().IndexOf(aText, StringComparison.Ordinal) >= 0
                   || (Customer ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0
                   || (Status ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0
                   || (CreatedBy ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0
                   || (RefOurs ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0
                   || (RefYours ?? string.Empty).IndexOf(aText, StringComparison.CurrentCultureIgnoreCase) >= 0
                   || TotalText.IndexOf(aText, StringComparison.Ordinal) >= 0;
        }

        public static Brush StatusBrush(int aArgb)
        {
            // The top byte of the integer is read as alpha; System.Drawing only unpacks the
            // channels into a WPF Color.
            var c = System.Drawing.Color.FromArgb(aArgb);
            var brush = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            // A frozen brush is immutable and can be shared across threads.
            brush.Freeze();
            return brush;
        }
    }

    /// <summary>
    /// Theme-aware back/fore pair for status chips. The back is a translucent tint of
    /// the status colour; the fore is brightened in the dark theme and darkened in the
    /// light theme so the text stays legible.
    /// </summary>
    public static class ChipColors
    {
        /// <summary>
        /// An alpha of 56 out of 255 gives about a 22% tint.
        /// </summary>
        public static Brush Back(Color c) => Frozen(Color.FromArgb(56, c.R, c.G, c.B));

        public static Brush Fore(Color c)
        {
            // Up moves a channel 35% of the way to 255: 100 becomes 154.
            byte Up(byte v) => (byte)System.Math.Min(255, v + (255 - v) * 0.35);
            // If the running application is not App, the light branch is used.
            bool dark = (System.Windows.Application.Current as App)?.IsDarkTheme == true;
            int mx = System.Math.Max(c.R, System.Math.Max(c.G, c.B));
            // Black returns unchanged in both themes, and returning here avoids dividing by zero
            // below.
            if (mx == 0) return Frozen(c); // black status: no max component; as-is

            // DARK theme: brighten toward white, never darken.
            if (dark)
            {
                return Frozen(Color.FromRgb(Up(c.R), Up(c.G), Up(c.B)));
            }

            // LIGHT theme: scale the max channel down to at most 130, keeping hue and ratio.
            double k = System.Math.Min(1d, 130d / mx);
            // For example, (200,100,50) gives k = 0.65 and the colour (130,65,32); colours whose
            // highest channel is at most 130 keep k = 1, and the result is opaque.
            return Frozen(Color.FromRgb((byte)(c.R * k), (byte)(c.G * k), (byte)(c.B * k)));
        }

        private static Brush Frozen(Color c)
        {
            var b = new SolidColorBrush(c);
            b.Freeze();
            return b;
        }
    }
}
