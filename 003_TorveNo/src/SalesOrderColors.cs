using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // ================================================================
    //  Shared read-only brushes for the sales screens.
    // ================================================================
    //  Built from the colour the status already carries (SalesOrderStatuses.GetColor).
    internal static class SalesOrderColors
    {
        /// <summary>The solid colour of a status, grey when there is none.</summary>
        public static SolidColorBrush Of(SalesOrderStatus aStatus)
        {
            // Statuses without a colour of their own fall back to a fixed grey.
            var lC = aStatus != null ? SalesOrderStatuses.GetColor(aStatus) : System.Drawing.Color.FromArgb(156, 163, 175);
            // The alpha of the status colour is dropped, so the brush is always opaque.
            return Frozen(Color.FromRgb(lC.R, lC.G, lC.B));
        }

        /// <summary>The colour mixed with white.</summary>
        public static SolidColorBrush Tint(SolidColorBrush aFore, double aWeight)
        {
            Color lC = aFore.Color;
            // Weight 1 gives the colour itself and 0 gives white; e.g. 100 at weight 0.2 gives 20
            // + 204 = 224. Weights outside 0 to 1 overflow the byte.
            byte M(byte v) => (byte)(v * aWeight + 255 * (1 - aWeight));
            return Frozen(Color.FromRgb(M(lC.R), M(lC.G), M(lC.B)));
        }

        /// <summary>White or black, whichever reads on aBack.</summary>
        public static SolidColorBrush TextOn(SolidColorBrush aBack)
        {
            Color lC = aBack.Color;
            // Weighted luminance on a 0 to 255 scale; below 140 the background counts as dark and
            // gets white text.
            double lLum = 0.299 * lC.R + 0.587 * lC.G + 0.114 * lC.B;
            return lLum < 140 ? Brushes.White : Brushes.Black;
        }

        public static SolidColorBrush Alpha(SolidColorBrush aColor, byte aAlpha)
        {
            Color lC = aColor.Color;
            return Frozen(Color.FromArgb(aAlpha, lC.R, lC.G, lC.B));
        }

        /// <summary>
        /// Frozen brushes are read-only and can be shared across threads and screens.
        /// </summary>
        public static SolidColorBrush Frozen(Color aColor)
        {
            var lBrush = new SolidColorBrush(aColor);
            lBrush.Freeze();
            return lBrush;
        }
    }
}
