/*
 * Reads typed values out of DataRow cells through one shared lookup, V, which turns a missing
 * column or a database null into null; each typed reader then maps that null to its own default:
 * an empty string, null, 0m or false. The brush helpers build frozen WPF brushes from
 * System.Drawing colours: Pill picks white or black text from the background's brightness, and
 * RetentionPill picks theme-dependent badge colours and passes them through Frozen.
 */
using System;
using System.Data;
using Drabezo.TorveNo.BusinessLayer;
using Media = System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// Typed, null-tolerant reads from search result rows, plus badge brushes.
    /// </summary>
    public static class SearchRowValues
    {
        private static object V(DataRow r, string c)
        {
            // Checking Columns.Contains first lets a column that this result set lacks read as
            // null instead of throwing; IsNull covers DBNull.
            if (!r.Table.Columns.Contains(c) || r.IsNull(c))
                return null;
            return r[c];
        }

        public static string S(DataRow r, string c)
        {
            // A missing or null cell gives an empty string, never null.
            return Convert.ToString(V(r, c) ?? string.Empty);
        }

        public static int? I(DataRow r, string c)
        {
            object value = V(r, c);
            if (value == null) return null;
            // Non-string values go through Convert.ToInt32, which rounds fractions to even (2.5
            // gives 2) and throws on overflow; text is parsed with TryParse, so "abc" gives null
            // instead of an exception.
            if (!(value is string text)) return Convert.ToInt32(value);
            return int.TryParse(text, out int parsed) ? parsed : (int?)null;
        }

        public static long? L(DataRow r, string c)
        {
            object value = V(r, c);
            if (value == null) return null;
            // Same rules as I, widened to long.
            if (!(value is string text)) return Convert.ToInt64(value);
            return long.TryParse(text, out long parsed) ? parsed : (long?)null;
        }

        public static decimal M(DataRow r, string c)
        {
            object value = V(r, c);
            // A missing cell reads as 0m; MN below keeps missing apart from zero.
            return value == null ? 0m : Convert.ToDecimal(value);
        }

        public static decimal? MN(DataRow r, string c)
        {
            object value = V(r, c);
            return value == null ? (decimal?)null : Convert.ToDecimal(value);
        }

        public static DateTime? D(DataRow r, string c)
        {
            object value = V(r, c);
            return value == null ? (DateTime?)null : Convert.ToDateTime(value);
        }

        public static bool B(DataRow r, string c)
        {
            object value = V(r, c);
            if (value == null) return false;
            if (value is bool flag) return flag;
            // Any non-bool value must convert to a number; any nonzero number is true, so 1 and -1
            // both give true and 0 gives false.
            return Convert.ToDecimal(value) != 0m;
        }

        /// <summary>Frozen brush for a colour; a fully transparent colour is drawn opaque.</summary>
        public static Media.Brush Frozen(System.Drawing.Color c)
        {
            // A zero alpha is replaced by 255, so ARGB (0,255,0,0) draws solid red; freezing makes
            // the brush immutable and usable from any thread.
            var brush = new Media.SolidColorBrush(Media.Color.FromArgb(c.A == 0 ? (byte)255 : c.A, c.R, c.G, c.B));
            brush.Freeze();
            return brush;
        }

        /// <summary>Background and a readable (white or black) foreground for a pill.</summary>
        public static (Media.Brush, Media.Brush) Pill(System.Drawing.Color c)
        {
            // Integer weighted brightness: pure red (255,0,0) gives 76245/1000 = 76, below 160, so
            // white text; white (255,255,255) gives 255, so black text.
            bool dark = (c.R * 299 + c.G * 587 + c.B * 114) / 1000 < 160;
            return (Frozen(c), dark ? Media.Brushes.White : Media.Brushes.Black);
        }

        /// <summary>Background and foreground of a retention badge, following the app theme.</summary>
        public static (Media.Brush, Media.Brush) RetentionPill(RetentionStatusType aStatus)
        {
            var colors = Colors.GetRetentionBadgeColors(aStatus);
            // When there is no current application or it is not App, the light-theme colours are
            // used.
            bool darkTheme = (System.Windows.Application.Current as App)?.IsDarkTheme ?? false;
            // The neutral badge is too pale on the search grid: use a stronger grey.
            if (string.Equals(colors.Back, "#F2F3F6", StringComparison.OrdinalIgnoreCase))
            {
                // Only the background is replaced per theme; in the dark theme the badge keeps its
                // own ForeDark text colour.
                return (Frozen(System.Drawing.ColorTranslator.FromHtml(darkTheme ? "#3A3D43" : "#E1E4E9")),
                        Frozen(System.Drawing.ColorTranslator.FromHtml(darkTheme ? colors.ForeDark : "#4B5260")));
            }
            return (Frozen(System.Drawing.ColorTranslator.FromHtml(darkTheme ? colors.BackDark : colors.Back)),
                    Frozen(System.Drawing.ColorTranslator.FromHtml(darkTheme ? colors.ForeDark : colors.Fore)));
        }
    }
}
