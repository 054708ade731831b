/*
 * Starts the WPF desk application. OnStartup registers class-wide handlers for every window,
 * button and scroll viewer, then claims a named mutex so only one instance runs. It then shows the
 * club logon dialog, then an employee login, and finally the main window. ClubLogon_Completed
 * fires while the logon dialog is still open; it copies the connected user, runs the resource
 * upgrade with an 8-second cap, picks the club and closes the dialog. ShowMainWindow starts the
 * SignalR, scanner and C-TEP terminal services, which OnExit stops before releasing the mutex.
 * Three global exception hooks all route into LogException, and the window helpers fit borderless
 * overlays to their root owner and re-centre auto-sized dialogs.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Unitouch;
using Drabezo.TorveNo.Ctep;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.Models;
using Forms = System.Windows.Forms;

namespace Club_Desk;

/// <summary>
/// Startpunt van de ClubDesk WPF-app.
/// </summary>
public partial class App : Application
{
  /// <summary>
  /// Name of the system-wide mutex; a second process that finds it already existing shuts down in
  /// OnStartup.
  /// </summary>
  private const string SingleInstanceMutexName = "ClubDesk_SingleInstance";

  /// <summary>
  /// Held from startup until OnExit releases and disposes it.
  /// </summary>
  private Mutex _singleInstanceMutex;
  /// <summary>
  /// The logon dialog; ClientSettings reads through it, so settings stay null until
  /// ShowLogonThenMainWindow has created it.
  /// </summary>
  private ClubLogon _clubLogon;

  /// <summary>Ingelogde gebruiker (Gebruiker + Employees + Clubs + …).</summary>
  public ConnectedUser ConnectedUser { get; set; }

  /// <summary>Club-instellingen van de ingestelde balie (ClientSettings uit ClubLogon).</summary>
  public Drabezo.TorveNo.Logon.ClientSettings ClientSettings
  {
    get { return _clubLogon != null ? _clubLogon.ClientSettings : null; }
  }

  /// <summary>Toggles Light/Dark — vervangt de theme-dictionary.</summary>
  public void ToggleTheme()
  {
    // The flag is flipped first so both the dictionary path and the saved LightTheme follow the
    // new value; only slot 0 of MergedDictionaries is replaced, so the theme dictionary must stay
    // the first merged dictionary.
    IsDarkTheme = !IsDarkTheme;
    Resources.MergedDictionaries[0] = new ResourceDictionary
    {
      Source = new Uri("Themes/" + (IsDarkTheme ? "Dark" : "Light") + ".xaml", UriKind.Relative)
    };
    try
    {
      var settings = ClientSettings;
      // The saved value is the inverse of IsDarkTheme; any settings error is swallowed so
      // switching the theme itself still succeeds.
      if (settings != null) settings.LightTheme = !IsDarkTheme;
    }
    catch { }
  }

  /// <summary>Past het door de beheerder opgeslagen<i>thema toe</i> (ClientSettings.LightTheme).</summary>
  public void ApplySavedTheme()
  {
    try
    {
      // A missing setting counts as not light, so without settings the app stays dark. Example:
      // LightTheme true while IsDarkTheme is true gives light == IsDarkTheme, so it toggles to
      // Light; LightTheme false leaves Dark unchanged.
      bool light = ClientSettings?.LightTheme == true;
      if (light == IsDarkTheme) ToggleTheme();
    }
    catch { }
  }

  /// <summary>Default thema is Dark — eerste <see cref="ToggleTheme" /> switcht naar Light.</summary>
  public bool IsDarkTheme { get; private set; } = true;

  public App()
  {
    // Registered in the constructor so exceptions raised during OnStartup are already covered.
    DispatcherUnhandledException += App_DispatcherUnhandledException;
    AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
    System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
  }

  protected override void OnStartup(StartupEventArgs e)
  {
    base.OnStartup(e);
    // OnExplicitShutdown keeps the app alive while the logon and employee dialogs close before any
    // main window exists; ShowMainWindow switches it to OnMainWindowClose.
    ShutdownMode = ShutdownMode.OnExplicitShutdown;
    // Class handlers fire for every instance of the type, including windows created later, so one
    // registration covers all dialogs.
    EventManager.RegisterClassHandler(typeof(Window),
      Keyboard.PreviewKeyDownEvent, new KeyEventHandler(OnGlobalPreviewKeyDown));
    EventManager.RegisterClassHandler(typeof(Window),
      FrameworkElement.LoadedEvent, new RoutedEventHandler(OnGlobalWindowLoaded));
    EventManager.RegisterClassHandler(typeof(Window),
      FrameworkElement.SizeChangedEvent, new SizeChangedEventHandler(OnGlobalWindowSizeChanged));
    EventManager.RegisterClassHandler(typeof(ButtonBase),
      ButtonBase.ClickEvent, new RoutedEventHandler(OnGlobalButtonClick));
    EventManager.RegisterClassHandler(typeof(ScrollViewer),
      FrameworkElement.LoadedEvent, new RoutedEventHandler(OnGlobalScrollViewerLoaded));
    // Marking boundary feedback handled stops the window from bouncing when a touch pan reaches
    // the end of the scroll range.
    EventManager.RegisterClassHandler(typeof(ScrollViewer),
      ScrollViewer.ManipulationBoundaryFeedbackEvent, new EventHandler<ManipulationBoundaryFeedbackEventArgs>((_, a) => a.Handled = true));
    InputManager.Current.PreProcessInput += (s, a) =>
    {
      // PreProcessInput sees every input before routing; a mouse-down carrying a StylusDevice was
      // promoted from touch or pen, so LastPressWasTouch tracks the most recent press.
      if (a.StagingItem.Input is MouseButtonEventArgs m && m.RoutedEvent == Mouse.PreviewMouseDownEvent)
        LastPressWasTouch = m.StylusDevice != null;
    };
    UnitouchService.DebugSink = t => DebugLog.Info(t, "Unitouch");
    EventManager.RegisterClassHandler(typeof(Window),
      Window.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnGlobalWindowMouseDown));

    bool createdNew;
    _singleInstanceMutex = new Mutex(true, SingleInstanceMutexName, out createdNew);
    // The mutex is requested with initial ownership; createdNew is false when another process
    // already created the name, and that instance exits before showing any window.
    if (!createdNew)
    {
      // ClubDesk draait al op deze client.
      Shutdown();
      return;
    }

    ShowLogonThenMainWindow();
  }

  /// <summary>
  /// Aanmeldgegevens uit de opdrachtregel (gebruiker, wachtwoord, server, catalogus);
  /// zonder die argumenten meldt de logon automatisch aan met de bewaarde gegevens.
  /// </summary>
  private static ServerCredentialModel BuildLogonCredentials()
  {
    // Index 0 is the executable path, so args[1] to args[4] are user, password, server and
    // catalog. Example: "app.exe u p srv db" has length 5 and matches.
    string[] args = Environment.GetCommandLineArgs();
    // An args[1] starting with "--" is treated as a switch, not a user name, so the positional
    // form is skipped.
    if (args.Length >= 5 && !args[1].StartsWith("--"))
    {
      return new ServerCredentialModel
      {
        UserName = args[1],
        Password = args[2],
        Server = args[3],
        Catalog = args[4],
        AutoLogOn = true
      };
    }
    return new ServerCredentialModel { AutoLogOn = true };
  }

  /// <summary>Medewerker-id uit de opdrachtregel, of 0.</summary>
  private static int StartupEmployeeId()
  {
    string[] args = Environment.GetCommandLineArgs();
    int id;
    // Two forms are accepted: a single number after the executable, or a sixth argument after the
    // four credentials. Example: "app.exe 42" or "app.exe u p srv db 42" gives 42; anything
    // unparsable gives 0, meaning no preselected employee.
    if (args.Length == 2 && int.TryParse(args[1], out id)) return id;
    if (args.Length >= 6 && !args[1].StartsWith("--") && int.TryParse(args[5], out id)) return id;
    return 0;
  }

  private void ShowLogonThenMainWindow()
  {
    try
    {
      string appName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
      _clubLogon = new ClubLogon(BuildLogonCredentials(), appName);
      // Subscribed before ShowDialog because the completion event is raised while the modal dialog
      // is still open, and the handler is what closes it.
      _clubLogon.CompleteEventHost.CompletedEventTriggered += ClubLogon_Completed;
      _clubLogon.ShowInTaskbar = true;
      ApplySavedTheme();
      DebugLog.SyncWindow();
      // Blocks until ClubLogon_Completed closes the dialog or the user dismisses it.
      _clubLogon.ShowDialog();
    }
    catch (Exception ex)
    {
      LogException(ex);
    }

    // ConnectedUser is only set in ClubLogon_Completed, so null here means the logon did not
    // complete and the app exits.
    if (ConnectedUser == null)
    {
      Shutdown();
      return;
    }
    if (ShowEmployeeLogin()) ShowMainWindow();
    else Shutdown();
  }

  private bool ShowEmployeeLogin()
  {
    try
    {
      int startupId = StartupEmployeeId();
      // A startup id bypasses the login dialog only when the employee is found and
      // EmployeeAccess.CanSignIn accepts them; otherwise the normal dialog follows.
      if (startupId > 0)
      {
        Employee employee = null;
        try
        {
          // A failed lookup is logged and leaves employee null.
          employee = ConnectedUser?.Employees?.FindById(startupId);
        }
        catch (Exception ex)
        {
          DebugLog.Warn("startup-employee " + startupId + " opzoeken mislukt: " + ex.Message, "Login");
        }
        if (EmployeeAccess.CanSignIn(employee))
        {
          DebugLog.Info("startup-employee → " + employee.FullName + " aangemeld", "Login");
          ConnectedUser.CurrentEmployee = employee;
          // ClockInTime records the sign-in moment on both the startup-id path and the dialog
          // path.
          ClockInTime = DateTime.Now;
          return true;
        }
      }

      var login = new EmployeeLoginWindow(ConnectedUser, false);
      bool ok = login.ShowDialog() == true;
      if (ok) ClockInTime = DateTime.Now;
      return ok;
    }
    catch (Exception ex)
    {
      LogException(ex);
      // Any exception in this flow returns false, so ShowLogonThenMainWindow shuts the app down.
      return false;
    }
  }

  private void ShowMainWindow()
  {
    ApplySavedTheme();
    var main = new MainWindow();
    // MainWindow is assigned before ShutdownMode changes, so closing this window ends the
    // application.
    MainWindow = main;
    ShutdownMode = ShutdownMode.OnMainWindowClose;
    main.Show();
    DebugLog.SyncWindow();
    CustomerDisplay.Startup();
    // Each service start has its own try so one failing service does not keep the others from
    // starting.
    try { SignalRService.Start(ConnectedUser); }
    catch (Exception ex) { LogException(ex); }
    try { ScannerService.Start(ConnectedUser); }
    catch (Exception ex) { LogException(ex); }
    try { StartTerminalService(); }
    catch (Exception ex) { LogException(ex); }
  }

  /// <summary>
  /// async void because it is an event handler; failures in the try are logged and the dialog is
  /// still closed afterwards.
  /// </summary>
  private async void ClubLogon_Completed(object sender, EventArgs e)
  {
    // Completion without a connected user is ignored and the handler stays subscribed for a later
    // attempt.
    if (_clubLogon?.ConnectedUser == null) return;
    // Unsubscribing first means the setup below runs at most once even if the event fires again.
    _clubLogon.CompleteEventHost.CompletedEventTriggered -= ClubLogon_Completed;
    ConnectedUser = _clubLogon.ConnectedUser;
    DebugLog.SyncWindow();
    try
    {
      // Progress 70 and 100 bracket the resource upgrade and the club choice.
      await _clubLogon.SetProgress(70, string.Empty);
      await UpgradeResourcesAsync();
      try { SetClub(); }
      catch (Exception ex) { LogException(ex); }
      await _clubLogon.SetProgress(100, string.Empty);
    }
    catch (Exception ex)
    {
      LogException(ex);
    }
    // Closing the dialog returns ShowDialog in ShowLogonThenMainWindow, which then reads
    // ConnectedUser.
    _clubLogon.Close();
  }

  /// <summary>
  /// Werkt de resources bij; na 8 seconden gaat het opstarten verder en loopt
  /// de update op de achtergrond door.
  /// </summary>
  private async Task UpgradeResourcesAsync()
  {
    var cu = ConnectedUser;
    if (cu == null) return;
    var lWatch = Stopwatch.StartNew();
    try
    {
      // Task.WhenAny returns whichever finishes first without throwing; the upgrade task is never
      // awaited itself, so its result is discarded and a fault in it does not reach the catch
      // below.
      Task<ReturnModel> lSync = Task.Run(() => cu.UpgradeFactory.UpgradeResources());
      Task first = await Task.WhenAny(lSync, Task.Delay(8000));
      DebugLog.Info("UpgradeResources: " + (first == lSync ? "klaar" : "loopt verder op de achtergrond")
        + " na " + lWatch.ElapsedMilliseconds + "ms", "Startup");
    }
    catch (Exception ex)
    {
      LogException(ex);
    }
  }

  /// <summary>Kiest de club van de balie (DbOwnerBar, anders DbOwner, anders 1).</summary>
  private void SetClub()
  {
    // Returns early once a club is chosen, so table initialisation is not repeated.
    if (ConnectedUser == null || ConnectedUser.CurrentClub != null) return;
    var settings = _clubLogon?.ClientSettings;
    // DbOwnerBar wins; -1 means take DbOwner and write it back; anything at or below 0, including
    // missing settings, becomes 1. Example: DbOwnerBar -1 with DbOwner 3 gives 3; DbOwnerBar -1
    // with DbOwner 0 gives 1; DbOwnerBar 5 gives 5.
    int clubId = settings?.DbOwnerBar ?? 0;
    if (clubId == -1)
    {
      if (settings != null) settings.DbOwnerBar = settings.DbOwner;
      clubId = settings?.DbOwner ?? 0;
    }
    if (clubId <= 0)
    {
      if (settings != null) settings.DbOwnerBar = 1;
      clubId = 1;
    }
    try
    {
      // General tables are loaded before POS tables; CurrentClub is checked again afterwards in
      // case initialisation already set it.
      ConnectedUser.InitGeneralDatatables(clubId);
      ConnectedUser.InitPosDatatables();
    }
    catch (Exception ex)
    {
      LogException(ex);
    }
    if (ConnectedUser.CurrentClub == null)
    {
      try
      {
        // Falls back to a new Club built from the id when the user's club list has no match.
        ConnectedUser.CurrentClub = ConnectedUser.Clubs?.FindByClubId(clubId) ?? new Club(ConnectedUser, clubId);
      }
      catch (Exception ex)
      {
        LogException(ex);
      }
    }
  }

  protected override void OnExit(ExitEventArgs e)
  {
    // Each stop is guarded separately so a failing service never keeps the mutex from being
    // released.
    try { SignalRService.Stop(); } catch { }
    try { ScannerService.Stop(); } catch { }
    try { StopTerminalService(); } catch { }
    // An instance that found the mutex already existing never owned it, so ReleaseMutex throws
    // there and the error is ignored.
    try { _singleInstanceMutex?.ReleaseMutex(); } catch { }
    _singleInstanceMutex?.Dispose();
    base.OnExit(e);
  }

  /// <summary>
  /// Vensters die door de gebruiker versleept zijn; die worden niet meer gecentreerd
  /// bij een volgende SizeChanged en worden bij sluiten eruit gehaald.
  /// </summary>
  private static readonly HashSet<Window> _draggedAside = new HashSet<Window>();

  /// <summary>
  /// Matches the Win32 RECT layout: four ints in screen pixels, as filled by GetWindowRect.
  /// </summary>
  private struct RECT
  {
    public int Left, Top, Right, Bottom;
  }

  [System.Runtime.InteropServices.DllImport("user32.dll")]
  private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

  [System.Runtime.InteropServices.DllImport("user32.dll")]
  private static extern bool IsWindowVisible(IntPtr hWnd);

  public static bool UiPreview { get; private set; }

  public static int PreviewScreen { get; private set; }

  public static int PreviewDeskTab { get; private set; }

  /// <summary>Klok van de medewerker-aanmelding.</summary>
  public static DateTime? ClockInTime { get; set; }

  public static bool Quitting { get; set; }

  /// <summary>Het laatst ingedrukte was aantikken met de stylus?</summary>
  public static bool LastPressWasTouch { get; private set; }

  private void OnGlobalPreviewKeyDown(object sender, KeyEventArgs e)
  {
    const ModifierKeys ctrlShift = ModifierKeys.Control | ModifierKeys.Shift;
    // The mask requires both Control and Shift but tolerates extra modifiers such as Alt.
    if (e.Key == Key.D && (Keyboard.Modifiers & ctrlShift) == ctrlShift)
    {
      e.Handled = true;
      DebugLog.Toggle(MainWindow);
    }
    else if (e.Key == Key.U && (Keyboard.Modifiers & ctrlShift) == ctrlShift)
    {
      // Start de upgrader rechtstreeks.
      e.Handled = true;
      StartUpgrader();
    }
  }

  private void StartUpgrader()
  {
    var cu = ConnectedUser;
    // Does nothing before logon, since the upgrader runs through the connected user.
    if (cu == null) return;
    try
    {
      string folder = ClientFolders.DataFolder;
      DebugLog.Method("upgrader op " + folder);

      // The returned text can span several lines; the full text goes to the debug log on one line,
      // and only its last line is shown as a toast.
      string log = cu.UpgradeTorveNoClients(folder, ConnectedUser.ClientEdition.TorveNo);

      DebugLog.Info("upgrader: " + (log ?? string.Empty).Replace(Environment.NewLine, " | "),
        "Upgrade");
      (MainWindow as MainWindow)?.Toast(LastLine(log));
    }
    catch (Exception ex)
    {
      DebugLog.Warn("upgrader mislukt: " + ex.Message, "Upgrade");
      (MainWindow as MainWindow)?.Toast(T.Get("msgUpgraderFailed", ex.Message));
    }
  }

  private static string LastLine(string s)
  {
    // Splitting on both CR and LF with empty entries removed handles either line ending. Example:
    // "a\r\nb\r\n" gives ["a","b"] and returns "b"; null or blank text returns the fallback.
    string[] lines = (s ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    return lines.Length > 0 ? lines[lines.Length - 1] : "Upgrader gestart";
  }

  private void OnGlobalWindowLoaded(object sender, RoutedEventArgs e)
  {
    if (!(sender is DebugWindow)) DebugLog.KeepInteractive();

    // Overlays are fitted when they load as well as on size changes while they are not yet
    // visible.
    if (sender is Window w) FitScrimOverlayToOwner(w);

    // Window openings are logged only while capturing, and never for the debug window itself.
    if (!DebugLog.Capturing || sender is DebugWindow) return;
    Window win = sender as Window;
    string title = win != null && !string.IsNullOrWhiteSpace(win.Title) ? " (" + win.Title + ")" : string.Empty;
    DebugLog.Ui("venster geopend: " + (win?.GetType().Name ?? "?") + title, "Window");
  }

  private void OnGlobalWindowSizeChanged(object sender, SizeChangedEventArgs e)
  {
    Window w = sender as Window;
    if (w == null) return;
    IntPtr h = new WindowInteropHelper(w).Handle;
    // The handle is zero until the native window exists; only a visible window is re-centred,
    // otherwise it is treated as an overlay that may need fitting to its owner.
    if (h != IntPtr.Zero && IsWindowVisible(h))
    {
      if (e.HeightChanged || e.WidthChanged) RecenterSizeToContent(w);
    }
    else FitScrimOverlayToOwner(w);
  }

  /// <summary>
  /// Een randloos, gemaximaliseerd venster krijgt precies de positie en grootte van
  /// het venster van zijn (hoogste) eigenaar.
  /// </summary>
  private static void FitScrimOverlayToOwner(Window w)
  {
    // The main window itself is never reshaped.
    if (w == null || w == Application.Current?.MainWindow) return;
    // Only borderless maximized windows count as overlays; fitting sets the state to Normal, so
    // later calls stop here and leave the window in place.
    if (w.WindowStyle != WindowStyle.None || w.WindowState != WindowState.Maximized) return;
    Window owner = RootOwner(w) ?? Application.Current?.MainWindow;
    if (owner == null) return;
    IntPtr h = new WindowInteropHelper(owner).Handle;
    if (h == IntPtr.Zero || !GetWindowRect(h, out RECT r)) return;
    // An empty or inverted owner rectangle is ignored.
    if (r.Right <= r.Left || r.Bottom <= r.Top) return;
    // Pixels → DIPs via de DPI van het venster.
    DpiScale dpi = VisualTreeHelper.GetDpi(w);
    // Dividing by the DPI scale turns pixels into device-independent units; at 150% a
    // 1920-pixel-wide owner becomes 1280 wide. A zero scale falls back to 1 to avoid dividing by
    // zero.
    double sx = dpi.DpiScaleX > 0 ? dpi.DpiScaleX : 1, sy = dpi.DpiScaleY > 0 ? dpi.DpiScaleY : 1;
    // The state is set to Normal before the bounds because a maximized window does not use Left,
    // Top, Width and Height.
    w.WindowState = WindowState.Normal;
    w.Left = r.Left / sx;
    w.Top = r.Top / sy;
    w.Width = (r.Right - r.Left) / sx;
    w.Height = (r.Bottom - r.Top) / sy;
  }

  private static Window RootOwner(Window w)
  {
    Window o = w?.Owner;
    // Follows Owner links to the topmost owner, capped at 16 extra steps; returns null when w has
    // no owner. Example: dialog owned by popup owned by the main window returns the main window.
    for (int i = 0; o != null && o.Owner != null && i < 16; i++) o = o.Owner;
    return o;
  }

  /// <summary>
  /// Same pixel-to-DIP conversion as FitScrimOverlayToOwner, returned as a Rect; on false, box
  /// stays default.
  /// </summary>
  private static bool OwnerRectDips(Window w, Window owner, out Rect box)
  {
    box = default;
    IntPtr h = new WindowInteropHelper(owner).Handle;
    if (h == IntPtr.Zero || !GetWindowRect(h, out RECT r)) return false;
    if (r.Right <= r.Left || r.Bottom <= r.Top) return false;
    DpiScale dpi = VisualTreeHelper.GetDpi(w);
    double sx = dpi.DpiScaleX > 0 ? dpi.DpiScaleX : 1, sy = dpi.DpiScaleY > 0 ? dpi.DpiScaleY : 1;
    box = new Rect(r.Left / sx, r.Top / sy, (r.Right - r.Left) / sx, (r.Bottom - r.Top) / sy);
    return true;
  }

  /// <summary>
  /// Centreert een SizeToContent-venster met CenterOwner opnieuw binnen het venster
  /// van zijn eigenaar (of het werkgebied) wanneer zijn grootte verandert.
  /// </summary>
  private static void RecenterSizeToContent(Window w)
  {
    if (w == null || w.SizeToContent == SizeToContent.Manual) return;
    if (w.WindowState != WindowState.Normal) return;
    if (w.WindowStartupLocation != WindowStartupLocation.CenterOwner) return;
    // Door de gebruiker versleepte vensters blijven staan.
    if (_draggedAside.Contains(w)) return;
    Window owner = RootOwner(w) ?? Application.Current?.MainWindow;
    // When the fallback owner is the window itself, it is centred in the work area instead.
    if (owner == w) owner = null;
    Rect box = SystemParameters.WorkArea;
    // If the owner's rectangle cannot be read, the window keeps its position rather than being
    // centred on the screen.
    if (owner != null && !OwnerRectDips(w, owner, out box)) return;
    if (w.ActualWidth <= 0 || w.ActualHeight <= 0) return;
    w.Left = box.Left + (box.Width - w.ActualWidth) / 2;
    // Horizontally the window may extend past the box when wider, but Top is clamped to the box
    // top. Example: box top 0, height 800, window height 1000 gives max(0, -100) = 0.
    w.Top = Math.Max(box.Top, box.Top + (box.Height - w.ActualHeight) / 2);
  }

  /// <summary>
  /// Randloze vensters (behalve het hoofdvenster) zijn te verslepen door ergens in het venster te klikken.
  /// </summary>
  private void OnGlobalWindowMouseDown(object sender, MouseButtonEventArgs e)
  {
    Window w = sender as Window;
    if (w == null || w == MainWindow) return;
    // Bordered and maximized windows keep their normal move behaviour.
    if (w.WindowStyle != WindowStyle.None || w.WindowState == WindowState.Maximized) return;
    if (e.ButtonState != MouseButtonState.Pressed) return;
    double l = w.Left, t = w.Top;
    try
    {
      // DragMove blocks until the button is released; its exceptions, such as when the button is
      // no longer pressed, are swallowed.
      w.DragMove();
      // Only a move of more than 1 unit counts as a drag, so a plain click does not pin the
      // window; Add returns true once, so the Closed cleanup is attached only once.
      if (Math.Abs(w.Left - l) > 1 || Math.Abs(w.Top - t) > 1)
        if (_draggedAside.Add(w)) w.Closed += (_, __) => _draggedAside.Remove(w);
    }
    catch { }
  }

  /// <summary>
  /// Zet PanningMode=Both op elke ScrollViewer die zelf geen PanningMode kiest
  /// (niet in tekstvakken en wachtwoordvakken).
  /// </summary>
  private void OnGlobalScrollViewerLoaded(object sender, RoutedEventArgs e)
  {
    // Scroll viewers in text box and password box templates are left alone so touch input there is
    // not turned into panning.
    if (!(sender is ScrollViewer sv) || sv.TemplatedParent is TextBoxBase || sv.TemplatedParent is PasswordBox) return;
    // A base value source of Default means no local value, style or template chose PanningMode;
    // any explicit choice is kept.
    if (DependencyPropertyHelper.GetValueSource(sv, ScrollViewer.PanningModeProperty).BaseValueSource != BaseValueSource.Default)
      return;
    sv.PanningMode = PanningMode.Both;
  }

  /// <summary>Iedere knop-klik → knop · venster in het debuglog.</summary>
  private void OnGlobalButtonClick(object sender, RoutedEventArgs e)
  {
    // Returns before walking the visual tree when the log is not capturing.
    if (!DebugLog.Capturing) return;
    ButtonBase btn = sender as ButtonBase;
    if (btn == null) return;
    Window win = Window.GetWindow(btn);
    if (win is DebugWindow) return;                  // de knoppen van het debugvenster zelf
    string wname = win != null ? " · " + win.GetType().Name : string.Empty;
    // Buttons in EmployeeLoginWindow are logged only as "(knop)", so their captions never reach
    // the debug log.
    string label = win is EmployeeLoginWindow ? "(knop)" : ButtonLabel(btn);
    DebugLog.Ui("klik: " + label + wname, "Click");
  }

  /// <summary>Hoe de knop heet: tekst-inhoud, dan de eerste tekst in de visuele boom,
  /// dan de tooltip, dan de x:Name.</summary>
  private static string ButtonLabel(ButtonBase b)
  {
    try
    {
      // When every source is empty or a lookup throws, the button's type name is used.
      if (b.Content is string s && !string.IsNullOrWhiteSpace(s)) return s.Trim();
      string fromTree = FindText(b, 0);
      if (!string.IsNullOrWhiteSpace(fromTree)) return fromTree.Trim();
      if (b.ToolTip is string tip && !string.IsNullOrWhiteSpace(tip)) return tip.Trim();
      if (!string.IsNullOrEmpty(b.Name)) return b.Name;
    }
    catch { }
    return b.GetType().Name;
  }

  /// <summary>Eerste TextBlock met tekst in de visuele boom; losse icoontjes
  /// (Private Use Area-tekens) worden overgeslagen.</summary>
  private static string FindText(DependencyObject root, int depth)
  {
    // The search is depth-first, stops after 6 levels below the button, and the first match wins.
    if (root == null || depth > 6) return null;
    int n = VisualTreeHelper.GetChildrenCount(root);
    for (int i = 0; i < n; i++)
    {
      DependencyObject c = VisualTreeHelper.GetChild(root, i);
      if (c is TextBlock tb && !string.IsNullOrWhiteSpace(tb.Text))
      {
        // A single character in U+E000 to U+F8FF is taken as an icon glyph and skipped; the search
        // then continues into that element's children.
        if (tb.Text.Length != 1 || tb.Text[0] < 0xE000 || tb.Text[0] > 0xF8FF) return tb.Text;
      }
      string r = FindText(c, depth + 1);
      if (r != null) return r;
    }
    return null;
  }

  private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
  {
    LogException(e.Exception);
    // Marking it handled keeps the app running after a UI-thread exception.
    e.Handled = true;
  }

  private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
  {
    // ExceptionObject that is not an Exception becomes null and is skipped by LogException; this
    // event cannot keep the process from ending.
    LogException(e.ExceptionObject as Exception);
  }

  private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
  {
    LogException(e.Exception);
    // SetObserved stops the unobserved exception from being escalated.
    e.SetObserved();
  }

  /// <summary>
  /// Three independent sinks, each in its own try, so one failing sink does not skip the others and
  /// logging never throws.
  /// </summary>
  private void LogException(Exception ex)
  {
    if (ex == null) return;
    try { DebugLog.Error(ex.GetType().Name + ": " + ex.Message, "Exception"); } catch { }
    try
    {
      var cu = ConnectedUser;
      // Before logon there is no connected user, so the database sink is skipped.
      cu?.InsertLoggingError(ex, "LogException");
    }
    catch { }
    try
    {
      // One file per day in DataFolder; each entry starts with the time to milliseconds followed
      // by the full exception text including its stack trace.
      var path = Path.Combine(ClientFolders.DataFolder, $"clubdesk-{DateTime.Now:dd-MM-yyyy}.log");
      File.AppendAllText(path, DateTime.Now.ToString("HH:mm:ss:fff ") + ex + Environment.NewLine, Encoding.UTF8);
    }
    catch { }
  }

  #region C-TEP / Banksys

  /// <summary>
  /// Set and cleared on the UI thread by the connect and disconnect handlers; TerminalConnected
  /// requires it to be non-null.
  /// </summary>
  public CtepTerminalInfo BanksysTerminal;

  /// <summary>
  /// Port the running service was started on, null when stopped or when starting failed;
  /// EnsureTerminalAsync compares it with the settings to detect a changed port.
  /// </summary>
  public string TerminalServicePort { get; private set; }
  

  /// <summary>
  /// Terminal is fysiek gekoppeld (onafhankelijk van welke poort er is).
  /// </summary>
  public bool TerminalConnected
  {
    get
    {
      // Both the stored terminal and the service's own flag must agree; an exception from the
      // service counts as not connected.
      try { return BanksysTerminal != null && CtepService.Instance.IsTerminalConnected; }
      catch { return false; }
    }
  }

  private bool _terminalServiceStarted;

  /// <summary>
  /// Of een C-TEP-terminal geconfigureerd is: een master-instelling (niet "1"),
  /// protocol C-TEP en een ingevulde COM-poort. Bij master "2" altijd; anders alleen
  /// als TorveNo niet draait.
  /// </summary>
  public bool CtepConfigured
  {
    get
    {
      var cs = ClientSettings;
      // Before logon there are no settings, so nothing counts as configured.
      if (cs == null) return false;
      try
      {
        string master = cs.BankTerminalMaster ?? string.Empty;
        // Rules in order: a non-empty master other than "1", protocol C-TEP in any case, and a
        // non-blank COM port. Master "2" always qualifies; any other master only while no
        // TorveNo process is running.
        return master.Length > 0
          && master != "1"
          && string.Equals(cs.BankTerminalProtocol, "C-TEP", StringComparison.OrdinalIgnoreCase)
          && (cs.ComPortBanksys ?? string.Empty).Trim().Length > 0
          && (master == "2" || System.Diagnostics.Process.GetProcessesByName("TorveNo").Length == 0);
      }
      catch { return false; }
    }
  }

  /// <summary>
  /// Start de C-TEP-terminalservice op de COM-poort uit de instellingen.
  /// </summary>
  public void StartTerminalService()
  {
    if (!CtepConfigured)
    {
      DebugLog.Info("C-TEP niet geconfigureerd — terminalservice niet gestart", "Terminal");
      return;
    }
    if (_terminalServiceStarted) return;
    // The flag is set synchronously before Task.Run so calls made while the start is still running
    // return early.
    _terminalServiceStarted = true;

    string port = (ClientSettings.ComPortBanksys ?? string.Empty).Trim();
    TerminalServicePort = port;
    DebugLog.Method("poort " + port);

    // The port is opened on the thread pool so the UI thread does not wait; events are hooked
    // before Start so early events are not missed.
    System.Threading.Tasks.Task.Run(() =>
    {
      try
      {
        CtepService ctep = CtepService.Instance;
        ctep.ServiceStarted += OnServiceStart;
        ctep.ServiceStopped += OnServiceStop;
        ctep.ServiceError += OnServiceError;
        ctep.TerminalConnected += OnTerminalConnect;
        ctep.TerminalDisconnected += OnTerminalDisconnect;
        ctep.Start(port);
        DebugLog.Info("C-TEP terminalservice gestart op " + port
          + " (Easy Integrator " + CtepService.LibraryVersion + ")", "Terminal");
        string warn = CtepService.RuntimeWarning;
        if (warn != null) DebugLog.Warn("C-TEP: oudere VC-runtime al geladen: " + warn, "Terminal");
      }
      catch (Exception ex)
      {
        // Resetting lets a later EnsureTerminalAsync retry, and lets its wait loop stop early.
        _terminalServiceStarted = false;
        TerminalServicePort = null;
        DebugLog.Warn("C-TEP terminalservice starten mislukt: " + ex.Message, "Terminal");
      }
    });
  }

  /// <summary>Stopt de C-TEP-terminalservice en ontkoppelt de events.</summary>
  public void StopTerminalService()
  {
    DebugLog.Method(null);
    // Returns when the service was never started; Stop runs before the events are unhooked.
    if (!_terminalServiceStarted) return;
    var s = CtepService.Instance;
    try { s.Stop(); } catch { }
    s.ServiceStarted -= OnServiceStart;
    s.ServiceStopped -= OnServiceStop;
    s.ServiceError -= OnServiceError;
    s.TerminalConnected -= OnTerminalConnect;
    s.TerminalDisconnected -= OnTerminalDisconnect;
    _terminalServiceStarted = false;
    TerminalServicePort = null;
    // Clearing the terminal makes TerminalConnected false immediately.
    BanksysTerminal = null;
  }

  /// <summary>
  /// Zorgt dat de terminal verbonden is: herstart de service als de poort gewijzigd is,
  /// start hem zo nodig en wacht dan kort op de verbinding.
  /// </summary>
  public async Task<CtepTerminalInfo> EnsureTerminalAsync()
  {
    if (TerminalConnected) return BanksysTerminal;
    if (!CtepConfigured) return null;

    string port = (ClientSettings?.ComPortBanksys ?? string.Empty).Trim();
    // Ports are compared case-insensitively, so "com3" against "COM3" does not restart the
    // service.
    if (_terminalServiceStarted && !string.Equals(TerminalServicePort, port, StringComparison.OrdinalIgnoreCase))
    {
      DebugLog.Info("C-TEP poort gewijzigd (" + TerminalServicePort + " -> " + port + "), service herstarten", "Terminal");
      StopTerminalService();
    }

    // Waits 3 s when the service was already running and 15 s after a fresh start, polling every
    // 500 ms; a fresh start therefore allows up to 30 checks.
    int waitMs = 3000;
    if (!_terminalServiceStarted)
    {
      StartTerminalService();
      waitMs = 15000;
    }

    var sw = Stopwatch.StartNew();
    while (sw.ElapsedMilliseconds < waitMs)
    {
      await Task.Delay(500);
      if (TerminalConnected) return BanksysTerminal;
      // The start failure handler resets the flag, which ends the wait early.
      if (!_terminalServiceStarted) return null; // starten mislukt
    }
    return null;
  }

  /// <summary>
  /// Wordt gevuurd als de C-TEP-service start.
  /// </summary>
  private void OnServiceStart()
  {
    DebugLog.Info("C-TEP service gestart", "Terminal");
  }

  /// <summary>
  /// Wordt gevuurd als de C-TEP-service stopt.
  /// </summary>
  private void OnServiceStop()
  {
    DebugLog.Info("C-TEP service gestopt", "Terminal");
  }

  /// <summary>
  /// Wordt gevuurd bij een C-TEP-service-fout.
  /// </summary>
  private void OnServiceError(CtepResult e)
  {
    DebugLog.Warn("C-TEP service-fout " + e?.ErrorCode + "/" + e?.CauseCode + ": " + e?.Description, "Terminal");
  }

  /// <summary>
  /// Wordt aangeroepen wanneer de terminal zich verbindt.
  /// </summary>
  private void OnTerminalConnect(CtepTerminalInfo terminal)
  {
    try
    {
      // Service events arrive off the UI thread; BeginInvoke moves the update of BanksysTerminal
      // onto the dispatcher.
      Dispatcher?.BeginInvoke(new Action(() =>
      {
        BanksysTerminal = terminal;
        DebugLog.Info("C-TEP terminal verbonden: " + terminal?.Model + " " + terminal?.TerminalId
          + " (sw " + terminal?.SoftwareVersion + ")", "Terminal");
      }));
    }
    catch (Exception ex) { DebugLog.Warn("OnTerminalConnect faalde: " + ex.Message, "Terminal"); }
  }

  /// <summary>
  /// Wordt aangeroepen wanneer de terminal verbroken wordt.
  /// </summary>
  private void OnTerminalDisconnect(string terminalId)
  {
    try
    {
      // Cleared on the dispatcher too, so connect and disconnect updates run in the order they
      // were queued.
      Dispatcher?.BeginInvoke(new Action(() =>
      {
        BanksysTerminal = null;
        DebugLog.Info("C-TEP terminal losgekoppeld " + terminalId, "Terminal");
      }));
    }
    catch { }
  }

  #endregion
}
