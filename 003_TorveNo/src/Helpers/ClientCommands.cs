using System;
using System.Drawing;
using System.Windows.Forms;

namespace TorveNo.Helpers
{
    /// <summary>
    /// What a support session's windows on this PC need from the client: its UI thread, the screens by the token
    /// a viewer names them with, and the club's own texts.
    /// </summary>
    internal static class ClientCommands
    {
        /// <summary>A control on the client's UI thread; null while the client shows none.</summary>
        public static Control UiInvoker { get; set; }

        /// <summary>The club's text for a key, as the client looks it up; null or empty when it has none.</summary>
        public static Func<string, string> Texts { get; set; }

        public static string ClubText(string aKey, string aDefault)
        {
            string lText = null;
            try
            {
                lText = Texts?.Invoke(aKey);
            }
            catch { }
            return string.IsNullOrEmpty(lText) ? aDefault : lText;
        }

        /// <summary>The bounds of the screen a token names (its device name, or its place in the list of screens);
        ///   the primary screen for any other token.</summary>
        public static Rectangle LogicalScreenBounds(string aScreenToken)
        {
            Screen[] lScreens = Screen.AllScreens;
            foreach (Screen lScreen in lScreens)
                if (string.Equals(lScreen.DeviceName, aScreenToken, StringComparison.OrdinalIgnoreCase))
                    return lScreen.Bounds;
            int lIndex;
            if (int.TryParse(aScreenToken, out lIndex) && lIndex >= 0 && lIndex < lScreens.Length)
                return lScreens[lIndex].Bounds;
            return Screen.PrimaryScreen.Bounds;
        }
    }
}
