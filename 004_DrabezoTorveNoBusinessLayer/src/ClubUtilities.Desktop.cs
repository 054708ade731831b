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

            [DllImport("kernel32.dll")]
            private static extern uint SetThreadExecutionState(uint aFlags);

            private const uint ES_CONTINUOUS = 0x80000000, ES_SYSTEM_REQUIRED = 0x1;

            /// <summary>Keeps this machine from going to sleep until the result is disposed (a long send or job).</summary>
            public static IDisposable SuspendIdle()
            {
                try { SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED); }
                catch (Exception) { return new IdleResume(false); } // no such call on this system
                return new IdleResume(true);
            }

            private sealed class IdleResume : IDisposable
            {
                private bool _set;
                public IdleResume(bool aSet) { _set = aSet; }
                public void Dispose()
                {
                    if (!_set) return;
                    _set = false;
                    SetThreadExecutionState(ES_CONTINUOUS);
                }
            }
        }
    }
}
