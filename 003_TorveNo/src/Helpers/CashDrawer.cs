using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace TorveNo.Helpers
{
    /// <summary>
    /// The cash drawer of this client, and the messages this program hands to the separate bar
    /// program (Club BarTender) through its window.
    /// </summary>
    internal static class CashDrawer
    {
        private const int WM_USER = 0x400;
        private const string BartenderTitle = "Club BarTender";

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string aClassName, string aWindowName);

        /// <summary>Opens the drawer as the hardware panel sets it up (a COM port or the ticket printer's make); aSound also
        /// rings once it opened. False when none is set up or the port or printer fails.</summary>
        public static bool Open(bool aSound = false)
        {
            ClientSettings lSettings = (Application.Current as App)?.ClientSettings;
            string lDrawer = (lSettings?.ComPortDrawer ?? string.Empty).Trim();
            if (lDrawer.Length == 0)
            {
                DebugLog.Info("kassalade: geen poort ingesteld", "CashDrawer");
                return false;
            }
            try
            {
                if (!CashDrawerKick.Send(lDrawer, lSettings.TicketPrinter, out string lError))
                {
                    DebugLog.Warn("kassalade " + lDrawer + ": " + lError, "CashDrawer");
                    return false;
                }
                if (aSound) System.Media.SystemSounds.Asterisk.Play();
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("kassalade " + lDrawer + ": " + ex.Message, "CashDrawer");
                return false;
            }
        }

        public static bool Open() => Open(false);

        /// <summary>Posts aMessage to the bar program's window; false when it isn't running.</summary>
        public static bool SendToBartender(string aMessage)
        {
            try
            {
                IntPtr lWindow = FindWindow(null, BartenderTitle);
                if (lWindow == IntPtr.Zero) return false;
                new BuildStringType().PostString(lWindow.ToInt32(), WM_USER, 0, aMessage ?? string.Empty);
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bar: " + ex.Message, "Bartender");
                return false;
            }
        }
    }
}
