/*
 * Routes debug log lines to a daily file and, when enabled, to a live log window. Write appends
 * each line to the file unless the mode is Off. It also queues the line for the window when the
 * mode is On or a window is already open. The queue is emptied into the window in batches on the
 * UI dispatcher at Background priority. Interlocked flags keep at most one flush request and one
 * window-show request pending at a time. The mode is cached in _mode and saved to the client
 * settings when it changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo;

internal static class DebugConsole
{
    /// <summary>
    /// -1 means the mode has not yet been read from the settings; any other value is a cast
    /// DebugModeType.
    /// </summary>
    private static int _mode = -1;
    private static readonly object FileLock = new object();
    private static readonly ConcurrentQueue<DebugLogLine> Pending = new ConcurrentQueue<DebugLogLine>();
    private const int MaxPending = 5000;
    private static int _flushQueued;
    private static int _showQueued;
    private static DebugLogWindow? _window;

    private static ClientSettings? Settings => (Application.Current as App)?.ClientSettings;

    public static DebugModeType Mode
    {
        get
        {
            int lCached = System.Threading.Volatile.Read(ref _mode);
            if (lCached >= 0) return (DebugModeType)lCached;
            ClientSettings? lS = Settings;
            // Without settings the result is Off but is not cached, so a later call reads the
            // settings again.
            if (lS == null) return DebugModeType.Off;
            DebugModeType lM;
            try { lM = lS.DebugMode; } catch { lM = DebugModeType.Off; }
            System.Threading.Volatile.Write(ref _mode, (int)lM);
            return lM;
        }
        private set
        {
            System.Threading.Volatile.Write(ref _mode, (int)value);
            try
            {
                ClientSettings? lS = Settings;
                if (lS != null) lS.DebugMode = value;
            }
            catch { }
        }
    }

    public static void Write(string aLevel, string aModule, string aText)
    {
        DebugModeType lMode;
        try { lMode = Mode; } catch { return; }
        if (lMode == DebugModeType.Off) return;

        DateTime lNow = DateTime.Now;
        string lModule = (aModule ?? string.Empty);
        // Module names are cut to 20 characters, for both the file and the window.
        if (lModule.Length > 20) lModule = lModule.Substring(0, 20);

        AppendFile(lNow, aLevel, lModule, aText);

        if (lMode == DebugModeType.On) EnsureWindow();
        // In LogMode, lines go only to the file unless a window is already open. Empty texts are
        // written to the file but never queued.
        if (_window == null && lMode != DebugModeType.On) return;
        if (string.IsNullOrEmpty(aText)) return;

        // At 5000 pending lines, new lines are dropped rather than old ones, until a flush drains
        // the queue.
        if (Pending.Count < MaxPending) Pending.Enqueue(new DebugLogLine(lNow, aLevel, lModule, aText));
        ScheduleFlush();
    }

    public static void Toggle()
    {
        // A hidden window is shown again without changing the mode.
        if (_window != null && !_window.IsVisible)
        {
            _window.Show();
            return;
        }

        DebugModeType lMode = Mode;
        // Only On and Off flip. LogMode stays LogMode, and since it is not Off, the window is then
        // shown.
        if (lMode == DebugModeType.On) Mode = DebugModeType.Off;
        else if (lMode == DebugModeType.Off) Mode = DebugModeType.On;

        if (Mode != DebugModeType.Off) ShowWindow();
        else CloseWindow();
    }

    public static void Stop()
    {
        Mode = DebugModeType.Off;
        CloseWindow();
    }

    public static void LogMode()
    {
        Mode = DebugModeType.LogMode;
        try
        {
            _window?.Hide();
        }
        catch { }
    }

    public static void ShowWindow()
    {
        try
        {
            if (_window == null)
            {
                DebugLogWindow lWindow = new DebugLogWindow();
                lWindow.Closed += (s, e) => { if (_window == lWindow) _window = null; };
                _window = lWindow;
                lWindow.Show();
                Flush();
            }
            else if (!_window.IsVisible)
            {
                _window.Show();
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine("debug window: " + ex.Message);
        }
    }

    private static void CloseWindow()
    {
        try { _window?.Close(); } catch { }
        _window = null;
        // Lines queued for the closed window are discarded.
        while (Pending.TryDequeue(out _)) { }
    }

    private static void EnsureWindow()
    {
        if (_window != null) return;
        // Exchange returns the old flag, so only the first caller posts a show request. The flag
        // is cleared when the request runs or fails to post.
        if (System.Threading.Interlocked.Exchange(ref _showQueued, 1) == 1) return;
        try
        {
            Dispatcher? lDispatcher = Application.Current?.Dispatcher;
            if (lDispatcher == null || lDispatcher.HasShutdownStarted)
            {
                _showQueued = 0;
                return;
            }
            lDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                _showQueued = 0;
                // Mode is checked again when the request runs, since it may have changed while
                // queued.
                if (Mode == DebugModeType.On) ShowWindow();
            }));
        }
        catch
        {
            _showQueued = 0;
        }
    }

    private static void ScheduleFlush()
    {
        // Uses the same one-pending-request pattern as EnsureWindow, for flushes.
        if (System.Threading.Interlocked.Exchange(ref _flushQueued, 1) == 1) return;
        try
        {
            Dispatcher? lDispatcher = Application.Current?.Dispatcher;
            if (lDispatcher == null || lDispatcher.HasShutdownStarted)
            {
                _flushQueued = 0;
                return;
            }
            lDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                _flushQueued = 0;
                Flush();
            }));
        }
        catch
        {
            _flushQueued = 0;
        }
    }

    private static void Flush()
    {
        DebugLogWindow? lWindow = _window;
        // With no window the lines stay queued; ShowWindow flushes them right after creating one.
        if (lWindow == null) return;
        try
        {
            lWindow.Append(Drain());
        }
        catch (Exception ex)
        {
            Trace.WriteLine("debug window: " + ex.Message);
        }
    }

    private static List<DebugLogLine> Drain()
    {
        List<DebugLogLine> lBatch = new List<DebugLogLine>();
        while (Pending.TryDequeue(out DebugLogLine? lLine))
        {
            lBatch.Add(lLine);
        }
        return lBatch;
    }

    private static void AppendFile(DateTime aNow, string aLevel, string aModule, string aText)
    {
        try
        {
            // One file per day, named by the local date of the line, e.g.
            // torveno-wpf-05-03-2024.log.
            string lFile = System.IO.Path.Combine(ClientFolders.DataFolder, String.Format("torveno-wpf-{0:dd-MM-yyyy}.log", aNow));
            string lLine = String.Format("{0:HH:mm:ss:fff} [{1}] {2} {3}{4}", aNow, aLevel, aModule, aText, Environment.NewLine);
            lock (FileLock)
            {
                File.AppendAllText(lFile, lLine, Encoding.UTF8);
            }
        }
        catch { }
    }
}
