using System.Globalization;
using System.Windows.Media;

namespace Drabezo.TorveNo.Logon.Customs
{
    /// <summary>The colour choices the programs offer for groups, planner items and tables, stored as ARGB integers.</summary>
    public static class AppPalette
    {
        public static readonly string[] Hex =
        {
            "#EF4444", "#F97316", "#F59E0B", "#EAB308", "#84CC16", "#22C55E", "#14B8A6", "#06B6D4",
            "#3B82F6", "#6366F1", "#8B5CF6", "#D946EF", "#EC4899", "#78716C"
        };

        public static int ToArgb(Color aColor) => (aColor.A << 24) | (aColor.R << 16) | (aColor.G << 8) | aColor.B;

        public static int ToArgb(string aHex)
        {
            string lHex = (aHex ?? string.Empty).TrimStart('#');
            if (lHex.Length == 6) lHex = "FF" + lHex;
            return int.Parse(lHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>0 means no colour: a transparent brush.</summary>
        public static SolidColorBrush ToBrush(int aArgb)
        {
            if (aArgb == 0) return Brushes.Transparent;
            byte lAlpha = (byte)(aArgb >> 24);
            var lBrush = new SolidColorBrush(Color.FromArgb(lAlpha == 0 ? (byte)255 : lAlpha, (byte)(aArgb >> 16), (byte)(aArgb >> 8), (byte)aArgb));
            lBrush.Freeze();
            return lBrush;
        }
    }
}
