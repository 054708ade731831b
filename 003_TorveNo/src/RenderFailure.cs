using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /*
     * When DirectX loses the device (a driver reset), WPF's render thread dies with
     * UCEERR_RENDERTHREADFAILURE and the application cannot recover in process. The
     * recovery: a new instance is started before the shutdown, with the old process id
     * and a restart count passed through environment variables.
     */
    internal static class RenderFailure
    {
        /// <summary>
        /// The HRESULT as a signed int, to compare with Exception.HResult.
        /// </summary>
        private const int UCEERR_RENDERTHREADFAILURE = unchecked((int)0x88980406);

        private const string EnvRestartPid = "TORVENO_RESTART_PID";
        private const string EnvRestartCount = "TORVENO_RENDER_RESTARTS";

        // Quick failures in a row are counted; beyond this many TorveNo closes instead of restarting.
        private const int MaxQuickRestarts = 3;

        private static readonly TimeSpan QuickFailure = TimeSpan.FromMinutes(10.0);

        private static int _restartCount;
        private static bool _handled;

        // UCEERR_RENDERTHREADFAILURE is the explicit code; an OutOfMemoryException with a
        // Media.Composition.DUCE target site is the same failure out of video memory.
        public static bool IsRenderFailure(Exception ex)
        {
            // The failure can be wrapped, so the whole inner-exception chain is checked.
            for (Exception lE = ex; lE != null; lE = lE.InnerException)
            {
                if (lE.HResult == UCEERR_RENDERTHREADFAILURE || IsOutOfVideoMemory(lE))
                    return true;
            }

            return false;
        }

        private static bool IsOutOfVideoMemory(Exception e)
        {
            if (!(e is OutOfMemoryException))
                return false;

            string lSite = e.TargetSite?.DeclaringType?.FullName;
            return lSite != null && lSite.StartsWith("System.Windows.Media.Composition.DUCE", StringComparison.Ordinal);
        }

        // A restarted process: wait until the old one is gone before the new window opens, and
        // render without hardware acceleration when it already died this way before.
        public static void OnStartup()
        {
            string lPid = Environment.GetEnvironmentVariable(EnvRestartPid);

            if (string.IsNullOrEmpty(lPid))
                return;

            // A missing or invalid count leaves zero.
            int.TryParse(Environment.GetEnvironmentVariable(EnvRestartCount), out _restartCount);

            // Cleared so child processes started by this one do not think they are restarts.
            Environment.SetEnvironmentVariable(EnvRestartPid, null);
            Environment.SetEnvironmentVariable(EnvRestartCount, null);

            if (int.TryParse(lPid, out int lOldPid))
            {
                try
                {
                    // Waits at most 30 seconds; an exited process throws and the catch lets
                    // startup go on.
                    using (Process lOld = Process.GetProcessById(lOldPid))
                        lOld.WaitForExit(30000);
                }
                catch
                {
                }
            }

            // From the second quick restart onward, hardware rendering is dropped for this
            // process.
            if (_restartCount >= 2)
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;

            DebugLog.Info("restarted after a render thread failure (" + _restartCount + "/" + MaxQuickRestarts +
                          (_restartCount >= 2 ? ", software rendering)" : ")"), "Startup");
        }

        public static bool Handle(Exception ex, ConnectedUser aUser)
        {
            if (!IsRenderFailure(ex))
                return false;

            // Several threads or handlers can report the same failure; only the first restarts.
            if (_handled)
                return true;

            _handled = true;

            // A failure after 10 minutes of running resets the count to 1; e.g. count 2 within 10
            // minutes gives 3, still allowed, and then 4 closes.
            int lCount = RunningTime() < QuickFailure ? _restartCount + 1 : 1;
            bool lRestart = lCount <= MaxQuickRestarts;

            try
            {
                aUser?.InsertLoggingInformation(lRestart
                                                    ? "Render thread failure (display driver reset): TorveNo restarts (" + lCount + "/" + MaxQuickRestarts + ")"
                                                    : "Render thread failure (display driver reset): " + MaxQuickRestarts + " quick restarts in a row, TorveNo closes");
            }
            catch
            {
            }

            if (lRestart)
            {
                try
                {
                    StartNewInstance(lCount);
                }
                catch (Exception lStart)
                {
                    DebugLog.Warn("restart after render failure: " + lStart.Message);
                    // If no new instance could start, the user is told before the app closes.
                    lRestart = false;
                }
            }

            if (!lRestart)
            {
                // No new instance: show the error before closing.
                try
                {
                    MessageBox.Show(ex.Message, "TorveNo", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch
                {
                }
            }

            ErrorReporter.FatalExit = true;
            App.Quitting = true;
            Application.Current?.Shutdown();

            // Must end on its own: a process that survives shutdown on a broken render thread
            // would otherwise keep running.
            new Thread(() =>
            {
                Thread.Sleep(15000);
                Environment.Exit(0);
            }) { IsBackground = true }.Start();

            return true;
        }

        private static void StartNewInstance(int aCount)
        {
            using (Process lOld = Process.GetCurrentProcess())
            {
                // Same executable, arguments and working directory; the environment carries the
                // old pid and count.
                ProcessStartInfo lInfo = new ProcessStartInfo(lOld.MainModule.FileName, CommandLineArguments())
                {
                    UseShellExecute = false,
                    WorkingDirectory = Environment.CurrentDirectory
                };
                lInfo.EnvironmentVariables[EnvRestartPid] = lOld.Id.ToString();
                lInfo.EnvironmentVariables[EnvRestartCount] = aCount.ToString();

                using (Process.Start(lInfo))
                {
                }
            }
        }

        private static string CommandLineArguments()
        {
            string lCommandLine = Environment.CommandLine.TrimStart(Array.Empty<char>());
            // Drops the program path, quoted or not; e.g. "\"C:\\a b\\x.exe\" /y" gives "/y".
            int lIndex = lCommandLine.StartsWith("\"") ? lCommandLine.IndexOf('"', 1) : lCommandLine.IndexOf(' ');
            return lIndex >= 0 ? lCommandLine.Substring(lIndex + 1).Trim() : string.Empty;
        }

        private static TimeSpan RunningTime()
        {
            try
            {
                using (Process lProcess = Process.GetCurrentProcess())
                    return DateTime.Now - lProcess.StartTime;
            }
            catch
            {
                // When the start time cannot be read the failure counts as not quick, resetting
                // the count.
                return TimeSpan.MaxValue;
            }
        }
    }
} // namespace TorveNo
