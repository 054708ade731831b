/*
 * Parses a TextBox's text leniently as a time of day. TryTime unifies separators and pads short
 * forms before an exact parse, and NormaliseTime rewrites the box as hh:mm only when parsing
 * succeeds, leaving invalid text untouched.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace TorveNo {
    /// <summary>
    /// Uurvelden op het rooster laten ook een korte invoer toe — "9", "0930" — en zetten die om naar
    /// het werkformaat "hh:mm".
    /// </summary>
    internal static class TimeInput {
        internal static bool TryTime(TextBox aBox, out TimeSpan aTime) {
            // "9.30" and "9h30" both become "9:30".
            string lText = (aBox.Text ?? string.Empty).Trim().Replace('.', ':').Replace('h', ':');
            // One or two digits count as hours, so "9" becomes "9:00".
            if (lText.Length > 0 && lText.IndexOf(':') < 0 && lText.Length <= 2) {
                lText += ":00";
            }
            // "0930" becomes "09:30". Three digits such as "930" are not split and then fail the
            // parse.
            if (lText.Length == 4 && lText.IndexOf(':') < 0) {
                lText = lText.Substring(0, 2) + ":" + lText.Substring(2);
            }
            string[] lFormats = { "h\\:mm", "hh\\:mm", "h\\:m" };
            if (TimeSpan.TryParseExact(lText, lFormats, CultureInfo.InvariantCulture, out aTime) && aTime < TimeSpan.FromDays(1)) {
                return true;
            }
            // On failure the out value is reset to zero.
            aTime = TimeSpan.Zero;
            return false;
        }

        internal static void NormaliseTime(TextBox aBox) {
            if (TryTime(aBox, out TimeSpan lTime)) {
                aBox.Text = lTime.ToString(@"hh\:mm");
            }
        }
    }
}
