using System;
using System.Runtime.InteropServices;

namespace Drabezo.TorveNo.BusinessLayer
{
    public static partial class ClubUtilities
    {
        /// <summary>Windows calls the desktop uses.</summary>
        public static class Win32
        {
            [StructLayout(LayoutKind.Sequential)]
            private struct LASTINPUTINFO
            {
                public uint cbSize;
                public uint dwTime;
            }

            [DllImport("user32.dll")]
            private static extern bool GetLastInputInfo(ref LASTINPUTINFO aInfo);

            /// <summary>Seconds since the last keyboard or mouse input on this machine.</summary>
            public static uint GetIdleTime()
            {
                var lInfo = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO)) };
                if (!GetLastInputInfo(ref lInfo)) return 0;
                return unchecked((uint)Environment.TickCount - lInfo.dwTime) / 1000;
            }
        }
    }
}
