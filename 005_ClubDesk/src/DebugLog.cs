/*
 * Collects debug lines in memory, shows them in a debug window and, in log mode, also appends them
 * to a daily file. Every logging call ends in Add. Add checks Capturing, appends to a bounded
 * buffer under _sync, writes the file when the mode is LogMode, and then raises EntryAdded for
 * listeners. The mode lives in the app's ClientSettings; when no settings exist, ForcePreview
 * keeps capturing on instead. TurnOn, TurnOff, Toggle and SyncWindow change the mode and open or
 * close the window, which is created and closed on the application's dispatcher thread.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Drabezo.TorveNo.BusinessLayer;
using Logon = Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>Eén regel in de debugbuffer.</summary>
    public class DebugEntry
    {
        /// <summary>
        /// Local time at which Add created the entry.
        /// </summary>
        public DateTime Time;
        public DebugLevel Level;
        public String Module;
        public String Text;
    }

    /// <summary>Debuglog: een buffer met de laatste regels, het debugvenster en in mode 2 ook een logbestand.
    /// Met mode 0 (en zonder ForcePreview) wordt niets bijgehouden.</summary>
    public static class DebugLog
    {
        /// <summary>
        /// The oldest entries are dropped once the buffer holds more than this many, so entry 4001
        /// pushes out entry 1.
        /// </summary>
        private const Int32 MaxBuffer = 4000;

        /// <summary>
        /// Guards _buffer only; _window and ForcePreview are read and written without it.
        /// </summary>
        private static readonly Object _sync = new Object();
        private static readonly System.Collections.Generic.LinkedList<DebugEntry> _buffer = new System.Collections.Generic.LinkedList<DebugEntry>();
        private static DebugWindow _window;

        /// <summary>Houdt de log aan als er geen ClientSettings zijn om de mode in te bewaren.</summary>
        public static Boolean ForcePreview;

        /// <summary>
        /// Win32 EnableWindow, used by Reenable to let the debug window accept input again.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        /// <summary>Bij elke nieuwe regel.</summary>
        public static event Action<DebugEntry> EntryAdded;

        /// <summary>De debugmode uit de ClientSettings; uit bij een fout.</summary>
        private static Logon.DebugModeType Mode
        {
            get
            {
                try
                {
                    // Read on every log call; any exception, for example when Current is not an
                    // App, gives Off, as do a missing app or missing settings.
                    return ((App)System.Windows.Application.Current)?.ClientSettings?.ClubDeskDebugMode ?? Logon.DebugModeType.Off;
                }
                catch
                {
                    return Logon.DebugModeType.Off;
                }
            }
        }

        private static void SetMode(Logon.DebugModeType aMode)
        {
            try
            {
                // Without settings the mode cannot be stored; TurnOn and TurnOff cover that case
                // with ForcePreview.
                Logon.ClientSettings lSettings = ((App)System.Windows.Application.Current)?.ClientSettings;
                if (lSettings != null)
                {
                    lSettings.ClubDeskDebugMode = aMode;
                }
            }
            catch
            {
            }
        }

        /// <summary>Mode 0 zonder ForcePreview: niets bijhouden.</summary>
        public static Boolean Capturing => ForcePreview || Mode != Logon.DebugModeType.Off;

        #region logging

        /// <summary>Regel bij het begin van een methode; bestand en methode vormen de module.</summary>
        public static void Method(String detail = null, [CallerMemberName] String method = "", [CallerFilePath] String file = "")
        {
            // Checked before the caller string is built, so disabled logging costs only this test.
            if (!Capturing)
            {
                return;
            }
            // Example: a call inside Attach in BarMessageListener.cs gives module
            // "BarMessageListener.Attach()".
            String lCaller = ShortFile(file) + "." + method + "()";
            Add(DebugLevel.Method, lCaller, detail ?? String.Empty);
        }

        /// <summary>Source file of the calling code, for the file argument of <see cref="Method"/>.</summary>
        public static String Here([CallerFilePath] String file = "") => file;

        /// <summary>Same as <see cref="Here"/>: the calling code's source file.</summary>
        public static String Caller([CallerFilePath] String file = "") => file;

        public static void Info(String text, [CallerMemberName] String module = "")
        {
            // When no module is passed, CallerMemberName fills in the calling method's name; the
            // callers here pass an explicit module such as "AppMsg".
            Add(DebugLevel.Info, module, text);
        }

        public static void Ui(String text, [CallerMemberName] String module = "")
        {
            Add(DebugLevel.Ui, module, text);
        }

        public static void Warn(String text, [CallerMemberName] String module = "")
        {
            Add(DebugLevel.Warn, module, text);
        }

        public static void Error(String text, [CallerMemberName] String module = "")
        {
            Add(DebugLevel.Error, module, text);
        }

        private static void Add(DebugLevel level, String module, String text)
        {
            if (!Capturing)
            {
                return;
            }
            // A null module or text becomes an empty string, so Format and listeners never see
            // null.
            DebugEntry lEntry = new DebugEntry { Time = DateTime.Now, Level = level, Module = module ?? String.Empty, Text = text ?? String.Empty };
            lock (_sync)
            {
                _buffer.AddLast(lEntry);
                while (_buffer.Count > MaxBuffer)
                {
                    _buffer.RemoveFirst();
                }
            }
            // Mode is read again here, so a line goes to the file only while the settings say
            // LogMode; ForcePreview alone never writes the file.
            if (Mode == Logon.DebugModeType.LogMode)
            {
                AppendFile(lEntry);
            }
            try
            {
                // Listeners run on the logging thread outside the lock; their exceptions are
                // swallowed, so logging never throws into the caller.
                EntryAdded?.Invoke(lEntry);
            }
            catch
            {
            }
        }

        public static DebugEntry[] Snapshot()
        {
            lock (_sync)
            {
                // Copied under the lock, so callers get a stable array while other threads keep
                // adding.
                DebugEntry[] lResult = new DebugEntry[_buffer.Count];
                _buffer.CopyTo(lResult, 0);
                return lResult;
            }
        }

        public static void Clear()
        {
            lock (_sync)
            {
                _buffer.Clear();
            }
        }

        #endregion

        #region venster

        /// <summary>Zet het debugvenster aan of uit.</summary>
        public static void Toggle(System.Windows.Window owner)
        {
            // Only a visible window counts as on; otherwise TurnOn runs, and EnsureWindow replaces
            // a window that exists but is hidden.
            if (_window != null && _window.IsVisible)
            {
                TurnOff();
                return;
            }
            TurnOn();
        }

        public static void TurnOn()
        {
            // An existing LogMode is kept instead of being lowered to On.
            if (Mode == Logon.DebugModeType.Off)
            {
                SetMode(Logon.DebugModeType.On);
            }
            /// Zonder ClientSettings kan de mode niet bewaard worden.
            if (((App)System.Windows.Application.Current)?.ClientSettings == null)
            {
                ForcePreview = true;
            }
            EnsureWindow();
            // Mode is read after SetMode, so it reports the stored mode, or Off when no settings
            // exist.
            Info("Debug aan — mode " + ((Int32)Mode) + " (" + Mode + ")", "DebugLog");
        }

        public static void TurnOff()
        {
            SetMode(Logon.DebugModeType.Off);
            if (((App)System.Windows.Application.Current)?.ClientSettings == null)
            {
                // Cleared only when there are no settings, which is the case in which TurnOn set
                // it.
                ForcePreview = false;
            }
            CloseWindow();
        }

        /// <summary>Opent het venster als mode 1 of ForcePreview aanstaat.</summary>
        public static void SyncWindow()
        {
            // Only On opens the window; LogMode writes the file without opening it, unless
            // ForcePreview is set.
            if (Mode != Logon.DebugModeType.On && !ForcePreview)
            {
                return;
            }
            EnsureWindow();
        }

        private static void EnsureWindow()
        {
            if (_window != null && _window.IsVisible)
            {
                return;
            }
            System.Windows.Application lApp = System.Windows.Application.Current;
            if (lApp == null)
            {
                return;
            }
            lApp.Dispatcher.Invoke(() =>
            {
                // Checked again on the dispatcher thread because another call may have opened the
                // window in between.
                if (_window != null && _window.IsVisible)
                {
                    return;
                }
                _window = new DebugWindow();
                // Closing the window by hand clears _window, so the next EnsureWindow creates a
                // fresh one.
                _window.Closed += (s, e) => { _window = null; };
                _window.Show();
                ParkTopRight(_window);
                // Placement and re-enabling run after Show, once the window has a handle.
                Reenable(_window);
            });
        }

        /// <summary>Rechtsboven in het werkgebied.</summary>
        private static void ParkTopRight(System.Windows.Window w)
        {
            try
            {
                System.Windows.Rect lArea = System.Windows.SystemParameters.WorkArea;
                // Example: a work-area right edge of 1920 and a width of 400 give Left 1504,
                // leaving a 16-pixel margin, the same as at the top.
                w.Left = lArea.Right - w.Width - 16;
                w.Top = lArea.Top + 16;
            }
            catch
            {
            }
        }

        /// <summary>Schakelt het venster weer in via EnableWindow.</summary>
        private static void Reenable(System.Windows.Window w)
        {
            try
            {
                // The handle is zero until the window has been created; then nothing is done.
                IntPtr lHandle = new System.Windows.Interop.WindowInteropHelper(w).Handle;
                if (lHandle != IntPtr.Zero)
                {
                    EnableWindow(lHandle, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>Schakelt het debugvenster via de dispatcher weer in.</summary>
        public static void KeepInteractive()
        {
            DebugWindow lWindow = _window;
            if (lWindow == null)
            {
                return;
            }
            try
            {
                // Queued on the window's own dispatcher with BeginInvoke, so callers on any thread
                // do not wait.
                lWindow.Dispatcher.BeginInvoke(new Action(() => { Reenable(lWindow); }));
            }
            catch
            {
            }
        }

        private static void CloseWindow()
        {
            DebugWindow lWindow = _window;
            // The field is cleared first, so a later EnsureWindow sees no window; Invoke then
            // closes the window on its own thread.
            _window = null;
            if (lWindow == null)
            {
                return;
            }
            try
            {
                lWindow.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        lWindow.Close();
                    }
                    catch
                    {
                    }
                });
            }
            catch
            {
            }
        }

        #endregion

        #region bestand (mode 2)

        /// <summary>Eén logbestand per dag in ClientFolders.DataFolder.</summary>
        private static void AppendFile(DebugEntry e)
        {
            try
            {
                // One file per machine and day. The date at write time picks the file, so lines
                // after midnight go into a new file; write errors are ignored.
                string lPath = Path.Combine(ClientFolders.DataFolder, "clubdesk-debug-" + Environment.MachineName + "-" + DateTime.Now.ToString("dd-MM-yyyy") + ".log");
                File.AppendAllText(lPath, Format(e) + Environment.NewLine, Encoding.UTF8);
            }
            catch
            {
            }
        }

        public static String Format(DebugEntry e)
        {
            // Example line: 14:03:07:120 [WARN] [AppMsg] text, with a colon before the
            // milliseconds.
            return e.Time.ToString("HH:mm:ss:fff") + " [" + e.Level.ToString().ToUpperInvariant() + "] [" + e.Module + "] " + e.Text;
        }

        private static String ShortFile(String path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return String.Empty;
            }
            try
            {
                // Example: a path ending in PdfOutput.cs gives PdfOutput; if the call rejects the
                // path, the whole path is used.
                return Path.GetFileNameWithoutExtension(path);
            }
            catch
            {
                return path;
            }
        }

        #endregion
    }
}
