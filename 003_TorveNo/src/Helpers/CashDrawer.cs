using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows;

namespace TorveNo.Helpers
{
    /// <summary>
    /// The cash drawer on this client's drawer COM port, and the messages this program hands to the separate bar
    /// program (Club BarTender) through its window.
    /// </summary>
    internal static class CashDrawer
    {
        private const int WM_USER = 0x400;
        private const string BartenderTitle = "Club BarTender";
        // ESC p 0 t1 t2: the pulse that opens a drawer on its serial port.
        private static readonly byte[] Pulse = { 0x1B, (byte)'p', 0x00, 0xFA, 0xFA };

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string aClassName, string aWindowName);

        /// <summary>Opens the drawer; aSound also rings once it opened. False when none is set up or the port fails.</summary>
        public static bool Open(bool aSound = false)
        {
            string lPort = ((Application.Current as App)?.ClientSettings?.ComPortDrawer ?? string.Empty).Trim();
            if (lPort.Length == 0)
            {
                DebugLog.Info("kassalade: geen poort ingesteld", "CashDrawer");
                return false;
            }
            try
            {
                using (var lSerial = new SerialPort(lPort) { WriteTimeout = 500 })
                {
                    lSerial.Open();
                    lSerial.Write(Pulse, 0, Pulse.Length);
                }
                if (aSound) System.Media.SystemSounds.Asterisk.Play();
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("kassalade " + lPort + ": " + ex.Message, "CashDrawer");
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
