/*
 * Runs the view model's check-in once per second on a dispatcher timer and compares the process's
 * GDI handles, USER handles and private memory just before and just after each call. The first
 * tick's after-counts become a baseline, so each warning shows both the growth from one call and
 * the growth since that first tick. Stop halts the timer and detaches the handler. An exception in
 * a tick is logged, and the timer keeps running.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Once a second, drives the real check-in flow for the current card member and
    /// logs any growth in GDI/USER handles or private memory.</summary>
    internal sealed class CheckInTester
    {
        private readonly CheckInViewModel _vm;
        /// <summary>
        /// Tick is raised on the dispatcher of the thread that built this object, so CheckIn runs
        /// on that thread.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1000) };
        /// <summary>
        /// A value of -1 means no tick has finished yet; both baselines are set together on the
        /// first tick.
        /// </summary>
        private int _gdiBaseline = -1;
        private int _userBaseline = -1;

        public CheckInTester(CheckInViewModel aVm)
        {
            _vm = aVm;
            _timer.Tick += Tick;
        }

        public void Start()
        {
            DebugLog.Info("CHECKINTESTER started", "CheckIn");
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
            _timer.Tick -= Tick;
        }

        private void Tick(object sender, EventArgs e)
        {
            try
            {
                int gdiBefore = GuiObjects(GR_GDIOBJECTS), userBefore = GuiObjects(GR_USEROBJECTS);
                long memBefore = PrivateMemoryMb();

                Member member = _vm.CardMember;
                // A null card member, or one whose Id is 1, passes "0"; any other member passes
                // "1".
                string dateIn = (member == null || member.Id == 1) ? "0" : "1";
                _vm.CheckIn(dateIn, false, out _, false, false, false);

                int gdiAfter = GuiObjects(GR_GDIOBJECTS), userAfter = GuiObjects(GR_USEROBJECTS);
                long memAfter = PrivateMemoryMb();
                // The trend in the warning is the current count minus this baseline: a baseline of
                // 400 and a count of 412 give +12.
                if (_gdiBaseline == -1) { _gdiBaseline = gdiAfter; _userBaseline = userAfter; }

                int gdiDelta = gdiAfter - gdiBefore, userDelta = userAfter - userBefore;
                // Both values are truncated to whole megabytes, so a change from 10.9 MB to 13.0
                // MB reads as 10 to 13, a delta of 3, which is reported.
                long memDelta = memAfter - memBefore;

                // Report every tick where a handle table grew or private memory grew by more than 2 MB.
                if (gdiDelta > 0 || userDelta > 0 || memDelta > 2)
                {
                    DebugLog.Warn(
                        $"LEAK: GDI +{gdiDelta} ({gdiAfter}, " +
                        $"+{gdiAfter - _gdiBaseline} trend) | " +
                        $"USER +{userDelta} ({userAfter}, " +
                        $"+{userAfter - _userBaseline} trend) | " +
                        $"MEM +{memDelta}MB ({memAfter}MB private)",
                        "CheckIn");
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("CHECKINTESTER: " + ex.Message, "CheckIn");
            }
        }

        private const int GR_GDIOBJECTS = 0;
        private const int GR_USEROBJECTS = 1;

        // Native GDI and USER handle counts of this process.
        [DllImport("user32.dll")]
        private static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        private static int GuiObjects(int aKind)
        {
            // Each call creates a new Process object and disposes it, which releases the handle it
            // holds.
            using (Process proc = Process.GetCurrentProcess())
                return GetGuiResources(proc.Handle, aKind);
        }

        private static long PrivateMemoryMb()
        {
            using (Process proc = Process.GetCurrentProcess())
                return proc.PrivateMemorySize64 / (1024L * 1024L);
        }
    }
}
