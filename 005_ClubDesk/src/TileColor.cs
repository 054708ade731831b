using System;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Maps a tile's customised colour (a LayoutGroupItem BackGroundColor, ARGB int)
    /// onto the tile's background, glyph, text and border brushes.
    ///
    /// Tile text contrast is computed from the colour's relative luminance
    /// (WCAG-style): light backgrounds get dark text, dark backgrounds light text.
    /// Calling with 0 resets the tile to its default colours.
    /// </summary>
    public static class TileColor
    {
        /// <summary>From a layout group item that carries a BackGroundColor.</summary>
        public static void Apply(ProductVm p, LayoutGroupItem li)
        {
            int argb = 0;
            // Any failure reading the colour is treated as 0, which resets the tile.
            try { if (li is object && li.HasBackGroundColor) argb = li.BackGroundColor; }
            catch { argb = 0; }
            Apply(p, argb);
        }

        /// <summary>From a raw ARGB colour. 0 resets.</summary>
        public static void Apply(ProductVm p, int argb)
        {
            if (p is null) return;
            // All brushes are cleared first, so a reset or an early return leaves the defaults
            // rather than the previous tile colours.
            p.TileBg = null; p.TileGlyph = null; p.TileText = null; p.TileBorder = null;
            try
            {
                if (argb == 0) return;
                var c = Decode(argb);
                // Example: yellow (255,255,0) has luminance 0.928 and gets dark ink. Mid-grey 128
                // has 0.216 and gets light ink.
                bool lightBg = Luminance(c) > 0.45;
                var ink = lightBg ? Color.FromRgb(28, 31, 37) : Color.FromRgb(244, 245, 248);
                p.TileBg = Frozen(c);
                // The glyph uses the text ink at alpha 180 of 255, about 70 %.
                p.TileGlyph = Frozen(Color.FromArgb(180, ink.R, ink.G, ink.B));
                p.TileText = Frozen(ink);
                // The border goes 20 % darker on light backgrounds and 20 % lighter on dark ones.
                p.TileBorder = Frozen(Shade(c, lightBg ? -0.2 : 0.2));
            }
            catch { p.TileBg = null; }
        }

        /// <summary>ARGB int --> Color; a zero alpha is treated as opaque.</summary>
        private static Color Decode(int argb)
        {
            byte a = (byte)((argb >> 24) & 0xFF);
            // Without this, colours stored with no alpha byte (0x00FF0000) would draw fully
            // transparent instead of red.
            if (a == 0) a = 0xFF;
            return Color.FromArgb(a, (byte)((argb >> 16) & 0xFF), (byte)((argb >> 8) & 0xFF), (byte)(argb & 0xFF));
        }

        /// <summary>WCAG 2.x relative luminance, 0 (black) .. 1 (white).</summary>
        private static double Luminance(Color c)
            => 0.2126 * Lin(c.R) + 0.7152 * Lin(c.G) + 0.0722 * Lin(c.B);

        private static double Lin(byte v)
        {
            double s = v / 255.0;
            // sRGB-to-linear conversion. Channel values at or below 0.03928 use the linear
            // segment.
            return s <= 0.03928 ? s / 12.92 : Math.Pow((s + 0.055) / 1.055, 2.4);
        }

        /// <summary>Lightens (amount &gt; 0) or darkens (&lt; 0) a colour toward white/black.</summary>
        private static Color Shade(Color c, double amount)
        {
            // Example: amount -0.2 keeps 80 % toward black, so R 200 becomes 160.
            double keep = amount < 0 ? (1 + amount) : (1 - amount);
            byte t = (byte)(amount < 0 ? 0 : 255);
            return Color.FromArgb(c.A, Mix(c.R, t, keep), Mix(c.G, t, keep), Mix(c.B, t, keep));
        }

        private static byte Mix(byte from, byte to, double keep)
            => (byte)Math.Round(from * keep + to * (1 - keep));

        private static Brush Frozen(Color c)
        {
            var b = new SolidColorBrush(c);
            // A frozen brush is immutable, so it can be shared and used from other threads.
            b.Freeze();
            return b;
        }
    }
}
