using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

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

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQueryUserToken(int aSessionId, out IntPtr aToken);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateProcessAsUser(IntPtr aToken, string aApplication, StringBuilder aCommandLine, IntPtr aProcessAttributes,
            IntPtr aThreadAttributes, bool aInheritHandles, int aCreationFlags, IntPtr aEnvironment, string aCurrentDirectory,
            ref StartupInfo aStartupInfo, out ProcessInformation aProcessInformation);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr aHandle);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct StartupInfo
        {
            public int cb;
            public string lpReserved, lpDesktop, lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        private struct ProcessInformation
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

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

        /// <summary>Starts the program as the user signed in to the session, on that user's desktop; false when it could not
        /// (a service running as LocalSystem can).</summary>
        public static bool StartInSession(int aSessionId, string aExe, string aArguments)
        {
            IntPtr lToken;
            if (!WTSQueryUserToken(aSessionId, out lToken))
                return false;
            try
            {
                StartupInfo lStartup = new StartupInfo { lpDesktop = "winsta0\\default" };
                lStartup.cb = Marshal.SizeOf(lStartup);
                ProcessInformation lProcess;
                if (!CreateProcessAsUser(lToken, aExe, new StringBuilder("\"" + aExe + "\" " + aArguments), IntPtr.Zero, IntPtr.Zero, false, 0,
                        IntPtr.Zero, Path.GetDirectoryName(aExe), ref lStartup, out lProcess))
                    return false;
                CloseHandle(lProcess.hThread);
                CloseHandle(lProcess.hProcess);
                return true;
            }
            finally
            {
                CloseHandle(lToken);
            }
        }
    }
}
