/*
 * Watches the database connection and shows a small always-on-top window while the connection is
 * lost. Test and TestAsync ping through ConnectionCheck at most once per five seconds, counted
 * from the last success, and call ShowLost on failure. While that window exists, both report false
 * without pinging. The window retries the ping every five seconds on its own timer, calls
 * Recovered on success and closes itself. Its Closed handler clears the shared _window field, and
 * that is what ends the lost state.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo;

internal static class ConnectionGuard
{
    /// <summary>
    /// Time of the last successful ping. Because it starts at type load, the first five seconds
    /// pass without a ping.
    /// </summary>
    private static DateTime _lastOk = DateTime.Now;
    private static ConnectionLostWindow? _window;

    private static ConnectedUser? User => (Application.Current as App)?.ConnectedUser;
    public static bool IsLost => _window != null;

    public static bool Test()
    {
        ConnectedUser? lUser = User;
        if (lUser == null) return false;
        if (_window != null) return false;
        // Throttle: if the last success was 3 seconds ago this returns true at once; at 5 seconds
        // or more it pings again.
        if (DateTime.Now.Subtract(_lastOk).TotalSeconds < 5) return true;

        try
        {
            // Any exception from the ping counts as a lost connection.
            ConnectionCheck.Ping(lUser);
            _lastOk = DateTime.Now;
            return true;
        }
        catch (Exception ex)
        {
            DebugLog.Warn("TestSqlConnection: " + ex.Message, "Connection");
            ShowLost();
            return false;
        }
    }

    public static async Task<bool> TestAsync()
    {
        ConnectedUser? lUser = User;
        if (lUser == null) return false;
        if (_window != null) return false;
        if (DateTime.Now.Subtract(_lastOk).TotalSeconds < 5) return true;

        try
        {
            // Same check as Test, but the blocking ping runs on a thread-pool thread so the
            // caller's thread is not held.
            await Task.Run(() => ConnectionCheck.Ping(lUser));
            _lastOk = DateTime.Now;
            return true;
        }
        catch (Exception ex)
        {
            DebugLog.Warn("TestSqlConnection: " + ex.Message, "Connection");
            ShowLost();
            return false;
        }
    }

    public static void ShowLost()
    {
        Dispatcher? lDispatcher = Application.Current?.Dispatcher;
        if (lDispatcher == null) return;
        // From a non-UI thread this re-posts itself to the UI thread, where the window is created
        // and _window is set.
        if (!lDispatcher.CheckAccess())
        {
            lDispatcher.BeginInvoke(new Action(ShowLost));
            return;
        }
        if (_window != null) return;

        try
        {
            _window = new ConnectionLostWindow();
            // Clearing the field on close is what makes IsLost false and lets Test ping again.
            _window.Closed += (s, e) => _window = null;
            _window.Show();
        }
        catch (Exception ex)
        {
            // Reset so that a later call can try to show the window again.
            _window = null;
            DebugLog.Warn("connection lost window: " + ex.Message, "Connection");
        }
    }

    internal static void Recovered()
    {
        // Counts as a fresh success, so Test calls in the next five seconds return true without a
        // ping.
        _lastOk = DateTime.Now;
        DebugLog.Info("database connection back", "Connection");
    }

    public static void CloseLost()
    {
        try { _window?.Close(); } catch { }
    }
}

internal sealed class ConnectionLostWindow : Window
{
    private bool _pinging;
    /// <summary>
    /// The retry interval matches the five-second throttle in ConnectionGuard.
    /// </summary>
    private readonly DispatcherTimer _retry = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };

    public ConnectionLostWindow()
    {
        string lServer = string.Empty;
        try
        {
            lServer = (Application.Current as App)?.ConnectedUser?.DatabaseServer?.TrimEnd('\\').Trim() ?? string.Empty;
        }
        catch { }
        Title = "Connection lost to " + lServer;

        WindowStyle = WindowStyle.None;
        AllowsTransparency = true;
        Background = System.Windows.Media.Brushes.Transparent;
        ResizeMode = ResizeMode.NoResize;
        ShowInTaskbar = false;
        ShowActivated = false;
        Topmost = true;
        Opacity = 0.5;
        Width = 197;
        Height = 215;
        WindowStartupLocation = WindowStartupLocation.Manual;
        System.Windows.Rect lWork = SystemParameters.WorkArea;
        // Places the window in the top-right corner with a 10 px margin: a work area ending at x
        // 1920 gives Left 1920 - 197 - 10 = 1713.
        Left = lWork.Right - Width - 10;
        Top = lWork.Top + 10;
        FontFamily = new System.Windows.Media.FontFamily("Segoe UI");

        Border lBackground = new Border
        {
            CornerRadius = new System.Windows.CornerRadius(10),
            Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(32, 32, 32)),
            Padding = new System.Windows.Thickness(8)
        };

        DockPanel lContent = new System.Windows.Controls.DockPanel();
        TextBlock lText = new System.Windows.Controls.TextBlock
        {
            Text = "Connection lost" + (lServer.Length > 0 ? Environment.NewLine + lServer : string.Empty),
            Foreground = System.Windows.Media.Brushes.White,
            FontSize = 11.5,
            FontWeight = FontWeights.SemiBold,
            TextAlignment = TextAlignment.Center,
            TextWrapping = TextWrapping.Wrap,
            Margin = new System.Windows.Thickness(0, 6, 0, 0)
        };
        System.Windows.Controls.DockPanel.SetDock(lText, Dock.Bottom);
        lContent.Children.Add(lText);
        PackIconLucide lIcon = new MahApps.Metro.IconPacks.PackIconLucide
        {
            Kind = MahApps.Metro.IconPacks.PackIconLucideKind.WifiOff,
            Width = 96,
            Height = 96,
            Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(248, 113, 113)),
            HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
            VerticalAlignment = System.Windows.VerticalAlignment.Center
        };
        lContent.Children.Add(lIcon);
        lBackground.Child = lContent;
        Content = lBackground;
        ToolTip = Title;
        MouseLeftButtonDown += (s, e) => { try { DragMove(); } catch { } };
        _retry.Tick += Retry_Tick;
        // The timer runs only while the window is loaded. On close it is stopped and its handler
        // removed, so no tick fires on a closed window.
        Loaded += (s, e) => _retry.Start();
        Closed += (s, e) =>
        {
            _retry.Stop();
            _retry.Tick -= Retry_Tick;
        };
    }

    private async void Retry_Tick(object? sender, EventArgs e)
    {
        // Skips a tick while the previous ping is still awaited, so slow pings never overlap.
        if (_pinging) return;

        ConnectedUser? lUser = (System.Windows.Application.Current as App)?.ConnectedUser;
        if (lUser == null)
        {
            // With no connected user there is nothing to test, so the window just closes.
            Close();
            return;
        }

        _pinging = true;
        try
        {
            await Task.Run(() => ConnectionCheck.Ping(lUser));
            // Recovered runs before Close, whose Closed handler in ConnectionGuard clears _window
            // and ends the lost state.
            ConnectionGuard.Recovered();
            Close();
        }
        catch (Exception ex)
        {
            DebugLog.Info("still no connection: " + ex.Message, "Connection");
        }
        finally
        {
            _pinging = false;
        }
    }
}
