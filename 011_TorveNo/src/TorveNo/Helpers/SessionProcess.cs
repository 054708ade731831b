using System;
using System.Runtime.InteropServices;

namespace TorveNo.Helpers
{
    /// <summary>
    /// The Windows sessions of this PC, as a service sees them: which one owns the console, who is signed in to it
    /// and whether it is active.
    /// </summary>
    internal static class SessionProcess
    {
        private const int WTSUserName = 5;
        private const int WTSConnectState = 8;
        private const int WTSActive = 0;

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr aServer, int aSessionId, int aInfoClass, out IntPtr aBuffer, out int aBytes);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr aMemory);

        /// <summary>The session attached to the console; -1 when there is none.</summary>
        public static int ActiveConsoleSessionId()
        {
            uint lId = WTSGetActiveConsoleSessionId();
            return lId == 0xFFFFFFFF ? -1 : (int)lId;
        }

        /// <summary>The user signed in to the session; empty when nobody is.</summary>
        public static string SessionUserName(int aSessionId)
        {
            IntPtr lBuffer;
            int lBytes;
            if (!WTSQuerySessionInformation(IntPtr.Zero, aSessionId, WTSUserName, out lBuffer, out lBytes))
                return string.Empty;
            try
            {
                return Marshal.PtrToStringUni(lBuffer) ?? string.Empty;
            }
            finally
            {
                WTSFreeMemory(lBuffer);
            }
        }

        /// <summary>True when the session is connected and in use (not disconnected or locked away).</summary>
        public static bool IsSessionActive(int aSessionId)
        {
            IntPtr lBuffer;
            int lBytes;
            if (!WTSQuerySessionInformation(IntPtr.Zero, aSessionId, WTSConnectState, out lBuffer, out lBytes))
                return false;
            try
            {
                return Marshal.ReadInt32(lBuffer) == WTSActive;
            }
            finally
            {
                WTSFreeMemory(lBuffer);
            }
        }
    }
}
