/*
 * Turns a check-in result into frozen WPF brushes for a row's background and text. It picks
 * between the business layer's classic palette and its web palette using a client setting that is
 * read once and then kept. Both paths end in the hex overload of Make, which builds each distinct
 * color string into a brush only once and returns that same instance afterwards.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    internal static class CheckInColors
    {
        // True = the classic colors.
        private static bool? _classic;

        /// <summary>
        /// The neutral brush is the background of a successful check-in, so it follows the same
        /// classic or web choice.
        /// </summary>
        public static SolidColorBrush Neutral => Back(CheckInResultType.Success);

        /*
         * The full background tint. Classic look: Colors.GetColor; otherwise Colors.GetColorWeb,
         * with violet shown as a light-violet tint.
         */
        public static SolidColorBrush Back(CheckInResultType aResult)
        {
            if (Classic)
                return Make(Drabezo.TorveNo.BusinessLayer.Colors.GetColor(aResult));

            System.Drawing.Color lColor = Drabezo.TorveNo.BusinessLayer.Colors.GetColorWeb(aResult);

            // Violet: a light-violet tint.
            if (lColor == System.Drawing.Color.Violet)
                return Make("#FFE1FF");

            return Make(lColor);
        }

        public static SolidColorBrush Fore(CheckInResultType aResult)
        {
            if (Classic)
                return Make(Drabezo.TorveNo.BusinessLayer.Colors.GetForeColor(aResult));

            // A grape foreground so the text stays legible against the light-violet tint.
            if (Drabezo.TorveNo.BusinessLayer.Colors.GetColorWeb(aResult) == System.Drawing.Color.Violet)
                return Make("#CE3DCE");

            return Make(Drabezo.TorveNo.BusinessLayer.Colors.GetForeColorWeb(aResult));
        }

        /* From the client settings. */
        public static bool Classic
        {
            get
            {
                // When there is no App or no settings, false is returned without being stored, so
                // a later call still reads the setting once it has loaded; an exception stores
                // false for good.
                if (!_classic.HasValue)
                {
                    try
                    {
                        if (!(Application.Current is App lApp) || lApp.ClientSettings == null)
                        {
                            /* No settings loaded (design time): the fixed colors */
                            return false;
                        }

                        _classic = lApp.ClientSettings.CheckinClassicColors;
                    }
                    catch
                    {
                        _classic = false;
                    }
                }

                return _classic.Value;
            }
        }

        private static SolidColorBrush Make(System.Drawing.Color c)
        {
            // Builds an #AARRGGBB string: A=255, R=16, G=32, B=48 gives "#FF102030". The X2 format
            // keeps the hex uppercase, so equal colors share one cache key.
            return Make("#" + c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2"));
        }

        private static readonly Dictionary<string, SolidColorBrush> _cache = new Dictionary<string, SolidColorBrush>();

        private static SolidColorBrush Make(string aHex)
        {
            if (_cache.TryGetValue(aHex, out SolidColorBrush lCached))
                return lCached;

            SolidColorBrush lBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(aHex));
            // Freezing makes the brush read-only, so one instance can be shared by every row and
            // read from other threads.
            lBrush.Freeze();
            _cache[aHex] = lBrush;

            return lBrush;
        }
    }
} // namespace TorveNo
