/*
 * Handles the employee session on the main window: Ctrl+Shift hotkeys, sign-in and idle handling,
 * lead popups, messages from the bartender application, member window setup, the bar badge and the
 * sales-order screens. StartEmployeeSession attaches the sign-in event, the bartender string
 * event, the window-message hook and the session timer, and StopEmployeeSession detaches them when
 * the window closes. Each timer tick first runs the idle check, which switches to the default
 * employee or locks the station. It then polls for new leads, shows at most ten popups and
 * advances LastSaleIdShown. WM_USER messages are passed to _bartenderString, and the text it
 * reports is queued on the dispatcher and matched against fixed commands. State shared across
 * these methods includes _connectedUser, _vm, _bar, _bartenderEmployee, _leadsBusy and
 * _memberWindowTab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.SmartCard;
using TorveNo.Helpers;

namespace TorveNo
{
  public partial class MainWindow : Window
  {
    /// <summary>Ctrl+Shift-sneltoetsen op het werkstation.</summary>
    private bool HandleRuntimeKey(KeyEventArgs e)
    {
      // Masking with all three modifiers and comparing to Control|Shift passes only exactly
      // Ctrl+Shift. Ctrl+Alt+Shift and Ctrl alone return false, so the key is reported as not
      // handled.
      if ((Keyboard.Modifiers
           & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift)) != (ModifierKeys.Control | ModifierKeys.Shift))
      {
        return false;
      }
      // WPF reports some keys as Key.System and puts the real key in SystemKey, so the real key is
      // read in both cases.
      Key lKey = (e.Key == Key.System) ? e.SystemKey : e.Key;
      // A missing view model counts as not signed in.
      bool lSignedIn = _vm?.IsSignedIn ?? false;

      try
      {
        // A case that breaks here is not rejected yet: control falls through to the admin chord
        // test and the second switch. If neither matches, the method ends with false.
        switch (lKey)
        {
          // onderhoudsvenster
          case Key.M:
            // This is blocked only when nobody is signed in and the app was started with
            // credentials. In that mode StartClubMaintenance passes the login name and password on
            // the command line.
            if (!lSignedIn && StartedWithCredentials) break;
            e.Handled = true;
            StartClubMaintenance();
            return true;
          // station vergrendelen
          case Key.L:
            if (!lSignedIn) break;
            e.Handled = true;
            OnLockRequested();
            return true;
          // Multi Clubs venster
          case Key.C:
            if (!lSignedIn) break;
            e.Handled = true;
            OpenMultiClubs();
            return true;
          // bar-actie
          case Key.B:
            if (!lSignedIn) break;
            e.Handled = true;
            OnBarAction();
            return true;
          // toon Run Time
          case Key.N:
            // Works without sign-in; e.Handled is set even when there is no view model to show the
            // notice.
            e.Handled = true;
            if (_vm != null)
            {
              _vm.Notice = "Running time: " + ErrorReporter.RunningTime + " · " + (_connectedUser?.CurrentClub?.Description ?? string.Empty);
            }
            return true;
          // vingerafdrukserver (niet in gebruik)
          case Key.F:
            e.Handled = true;
            DebugLog.Info("Ctrl+Shift+F: fingerprint server not in use", "Runtime");
            return true;
          // menu en schermen opnieuw laden
          case Key.R:
            if (!lSignedIn) break;
            e.Handled = true;
            ReloadLayoutAndReports();
            return true;
        }

        // Tested only for keys the first switch did not return on. When signed out the chord
        // returns false at once and the second switch is skipped.
        if (AdminHotkey.IsChord(e, _connectedUser))
        {
          if (!lSignedIn) return false;
          e.Handled = true;
          SignInAdmin();
          return true;
        }

        // These keys need no sign-in.
        switch (lKey)
        {
          // server starten
          case Key.S:
            e.Handled = true;
            RunClubServer();
            return true;
          // debug-venster
          case Key.D:
            e.Handled = true;
            DebugConsole.Toggle();
            return true;
          // toepassing afsluiten
          case Key.E:
            e.Handled = true;
            Close();
            return true;
          // update
          case Key.U:
            e.Handled = true;
            // The value returned by AppUpdate.Run is written to the log under "Upgrade".
            DebugLog.Info(AppUpdate.Run(_connectedUser, ConnectedUser.ClientEdition.TorveNo), "Upgrade");
            return true;
        }
      }
      catch (Exception lError)
      {
        // Every action sets e.Handled before it runs. A failing action is shown in a dialog and
        // still reported as handled.
        ErrorReporter.ShowError(this, lError, "", "");
        return true;
      }
      // Reached for unmatched keys and for cases that were blocked by the sign-in checks.
      return false;
    }

    /// <summary>Beheerdersmodus: meldt de beheerder-medewerker aan (admin_mode_emp_id, standaard 1).</summary>
    private void SignInAdmin()
    {
      // If ConnectionGuard.Test is false, nothing changes and AdminSession stays as it was.
      if (!ConnectionGuard.Test()) return;
      int lAdminId = 1;
      // Only a positive integer overrides the default. "7" gives 7, while "0", "-3", an empty
      // value or text keep 1.
      if (int.TryParse(RuntimeParam("admin_mode_emp_id"), out int lSuppliedId) && (lSuppliedId > 0))
      {
        lAdminId = lSuppliedId;
      }
      // Set before SignInEmployee runs; CheckIdle sets it back to false when it switches to the
      // default employee.
      ReleaseNoteWindow.AdminSession = true;
      SignInEmployee(lAdminId, true, this);
    }

    /// <summary>Ctrl+Shift+R: herlaadt de bar (als die getoond wordt), de rapportenlijst en de
    /// bovenste tabbladen.</summary>
    private void ReloadLayoutAndReports()
    {
      // The bar is reloaded only while it is the content on screen; a bar that is not shown is
      // left as it is.
      if ((_bar != null) && ReferenceEquals(screenHost.Content, _bar))
      {
        ReloadBar();
      }
      // Reports is cleared on the connected user before RebuildTopTabs is called with that same
      // user.
      _connectedUser.Reports = null;
      _vm?.RebuildTopTabs(_connectedUser);
    }

    /// <summary>Ctrl+Shift+M: start het onderhoudsvenster ClubMaintenance (met inlognaam en wachtwoord,
    /// als de toepassing in die modus draait).</summary>
    private void StartClubMaintenance()
    {
      string lExePath = ClientFolders.App("ClubMaintenance.exe");
      // A missing executable is ignored silently, unlike StartBartender, which shows a notice.
      if (!System.IO.File.Exists(lExePath)) return;
      ConnectedUser lUser = _connectedUser;
      // Arguments are user, password, server and the database name in quotes, so a name with
      // spaces stays one argument: user pass server "Club Data".
      if (StartedWithCredentials)
      {
        // The using only disposes the returned Process object; it does not stop the started
        // program. A null return is allowed by using.
        using (System.Diagnostics.Process.Start(
          lExePath,
          lUser.User + " " + lUser.Password + " " + lUser.DatabaseServer + " \"" + lUser.DatabaseName + "\""))
        { }
      }
      else
      {
        using (System.Diagnostics.Process.Start(lExePath)) { }
      }
    }

    /// <summary>
    /// Start Club Desk met de ingelogde medewerker (en de inloggegevens, als de toepassing
    /// daarmee gestart werd).
    /// </summary>
    private void StartBartender()
    {
      string lExePath = Bartender.ClubDeskPath;
      if (!System.IO.File.Exists(lExePath))
      {
        if (_vm != null) _vm.Notice = "Club Desk.exe: " + T.Or("msgFileNotFound", "niet gevonden");
        DebugLog.Warn(lExePath + " niet gevonden", "Runtime");
        return;
      }
      ConnectedUser lUser = _connectedUser;
      // 0 is passed when nobody is signed in.
      int lEmployeeId = lUser.CurrentEmployee?.EmployeeId ?? 0;
      string lArgs;
      if (StartedWithCredentials)
      {
        // Same four arguments as the maintenance tool plus the employee id as a fifth. The log
        // line below writes ***** where the password goes.
        lArgs = lUser.User + " " + lUser.Password + " " + lUser.DatabaseServer + " \"" + lUser.DatabaseName + "\" " + lEmployeeId;
        DebugLog.Info(lExePath + " " + lUser.User + " ***** " + lUser.DatabaseServer + " \"" + lUser.DatabaseName + "\" " + lEmployeeId, "Runtime");
      }
      else
      {
        // Without credentials the only argument is the employee id, for example "12".
        lArgs = lEmployeeId.ToString();
        DebugLog.Info(lExePath + " " + lArgs, "Runtime");
      }
      using (System.Diagnostics.Process.Start(lExePath, lArgs)) { }
    }

    /// <summary>Opent het lid-venster op het opgegeven tabblad.</summary>
    private void OpenMemberWindowOnTab(int aMemberId, string aTab)
    {
      // SetUpMemberWindow leest het tabblad terwijl het venster opent
      _memberWindowTab = aTab;
      // The finally clears the tab even if opening throws, so a later OpenMemberWindow call does
      // not inherit it.
      try { OpenMemberWindow(aMemberId, null, true); }
      finally { _memberWindowTab = null; }
    }

    /// <summary>
    /// Prepares a newly created member window and its view. It restores and later stores the window
    /// size, adds keyboard shortcuts, opens the credit tab when requested and warns about an
    /// expired club license.
    /// </summary>
    private void SetUpMemberWindow(Window aWindow, MemberView aView)
    {
      ClientSettings lSettings = (Application.Current as App)?.ClientSettings;

      // grootte onthouden; een gemaximaliseerd venster telt niet mee
      try
      {
        // Stored sizes of 200 or less, including 0 when there are no settings, keep the size from
        // XAML. Larger values are capped to the work area, so 2500 on a 1920-wide work area
        // becomes 1920.
        int lWidth = lSettings?.MemberFormWidth ?? 0;
        int lHeight = lSettings?.MemberFormHeight ?? 0;
        if (lWidth > 200)  aWindow.Width  = Math.Min(lWidth,  SystemParameters.WorkArea.Width);
        if (lHeight > 200) aWindow.Height = Math.Min(lHeight, SystemParameters.WorkArea.Height);
      }
      catch (Exception rEx) { DebugLog.Warn("ledenvenster: grootte lezen: " + rEx.Message, "Members"); }
      // lSize is captured by both handlers below. It starts from Width and Height, which can be
      // NaN when no size was set.
      Size lSize = new Size(aWindow.Width, aWindow.Height);
      aWindow.SizeChanged += (s, e) =>
      {
        // Only sizes in the Normal state are kept. Closing a maximized window stores the last
        // normal size instead of the maximized one.
        if (aWindow.WindowState == WindowState.Normal) lSize = e.NewSize;
      };
      aWindow.Closed += (s, e) =>
      {
        // NaN means the window never had an explicit size and was never resized in the Normal
        // state, so nothing is stored.
        if (lSettings == null || double.IsNaN(lSize.Width) || double.IsNaN(lSize.Height)) return;
        try
        {
          // Rounded to whole pixels, so 812.6 becomes 813.
          lSettings.MemberFormWidth  = (int)Math.Round(lSize.Width);
          lSettings.MemberFormHeight = (int)Math.Round(lSize.Height);
        }
        catch (Exception rEx) { DebugLog.Warn("ledenvenster: grootte bewaren: " + rEx.Message, "Members"); }
      };
      // Ctrl+pijl links/rechts en Ctrl+S op het ledenformulier
      aWindow.PreviewKeyDown += (s, e) =>
      {
        // Requires exactly Control, so Ctrl+Shift+Left passes through to the window.
        if (Keyboard.Modifiers != ModifierKeys.Control) return;
        if (e.Key == Key.Left)  { aView.PreviousFromKeyboard(); e.Handled = true; }
        else if (e.Key == Key.Right) { aView.NextFromKeyboard(); e.Handled = true; }
        else if (e.Key == Key.S) { aView.SaveFromKeyboard(); e.Handled = true; }
      };
      // tabblad "credit" direct tonen
      if (_memberWindowTab == "credit") aView.ShowCreditTab();

      // verlopen licentie van de club melden
      try
      {
        Club lClub = _connectedUser?.CurrentClub;
        // The warning appears each time a member window is set up while the current club's license
        // is expired.
        if ((lClub != null) && lClub.LicenseExpired)
        {
          MessageDialog.Warn(this, T.Get("msgLicenseExpired", lClub.Description, lClub.LicenseDate.ToLongDateString(), ""));
        }
      }
      catch (Exception rEx) { DebugLog.Warn("ledenvenster: licentie: " + rEx.Message, "Members"); }
    }

    /// <summary>
    /// Null when the current application is not an App instance; every caller checks for that.
    /// </summary>
    private static ClientSettings SessionSettings
      => (Application.Current as App)?.ClientSettings;

    /// <summary>
    /// Koppelt aanmeldgebeurtenissen, barberichten en de sessietimer (idle en leads) voor de hele sessie.
    /// </summary>
    private void StartEmployeeSession()
    {
      // Each call adds one more handler of each kind, and StopEmployeeSession removes one of each.
      EmployeeSignIn.SignedIn += OnEmployeeSignedIn;
      _bartenderString.StringOK += OnBartenderString;
      // The window handle exists only once SourceInitialized has fired, so the message hook is
      // attached then.
      SourceInitialized += (s, e) => HookBartenderMessages();
      _sessionTimer.Tick += SessionTimer_Tick;
      // niet in administration mode
      if (!AppStartup.AdministrationMode) _sessionTimer.Start();
      // het aanmeldscherm wordt pas getoond als het venster in beeld staat
      ContentRendered += Session_ContentRendered;
      // Detaches everything on close so events and the timer no longer reach a closed window.
      Closed += (s, e) => StopEmployeeSession();
    }

    private void StopEmployeeSession()
    {
      _sessionTimer.Stop();
      _sessionTimer.Tick -= SessionTimer_Tick;
      EmployeeSignIn.SignedIn -= OnEmployeeSignedIn;
      _bartenderString.StringOK -= OnBartenderString;
      // _bartenderSource is cleared so HookBartenderMessages could attach again.
      _bartenderSource?.RemoveHook(BartenderWndProc);
      _bartenderSource = null;
    }

    private void Session_ContentRendered(object sender, EventArgs e)
    {
      // Unsubscribes itself, so the check-in prompt is considered only on the first render.
      ContentRendered -= Session_ContentRendered;
      bool lShowCheckIn = false;
      try
      {
        // A failure to read the setting counts as false.
        lShowCheckIn = SessionSettings?.ShowCheckinOnStartup ?? false;
      }
      catch { }
      if (lShowCheckIn)
      {
        // Background priority queues ShowCheckIn behind pending rendering and input work on the
        // dispatcher.
        Dispatcher.BeginInvoke(new Action(ShowCheckIn), DispatcherPriority.Background);
      }
    }

    /// <summary>Titelbalk: "TorveNo" plus de gekozen club.</summary>
    private void SetApplicationTitle()
    {
      Title = "TorveNo " + (_connectedUser?.CurrentClub?.Description ?? string.Empty);
    }

    /// <summary>
    /// Refreshes controls that depend on the current employee, where id 0 means nobody is signed
    /// in. It tells the bartender application when the employee changes and closes or checks lead
    /// popups.
    /// </summary>
    private void OnShellBound()
    {
      // inklokpuntknop alleen voor medewerkers met instellingenrecht
      Employee lEmployee = _connectedUser?.CurrentEmployee;
      int lEmployeeId = lEmployee?.Id ?? 0;
      bool lAllowSettings = false;
      // AllowSettings is read only for an id above 0, and any exception leaves the button
      // disabled.
      try { lAllowSettings = (lEmployeeId > 0) && lEmployee.AllowSettings; } catch { }
      btnCheckInPoint.IsEnabled = lAllowSettings;
      UpdateClockButton();

      // de bartenderapplicatie alleen bij een wissel van medewerker inlichten
      if (_bartenderEmployee >= 0 && _bartenderEmployee != lEmployeeId) TellBartender(lEmployeeId);
      _bartenderEmployee = lEmployeeId;

      // _leadToasts may not exist yet, because it is created at the first lead.
      if (lEmployeeId == 0) { _leadToasts?.CloseAll(); return; }
      CheckNewLeads();
    }

    /// <summary>
    /// Meldt de aangemelde medewerker-id aan de bartenderapplicatie (EMP&lt;id&gt;); 0 = niemand aangemeld.
    /// </summary>
    private static void TellBartender(int aEmployeeId)
    {
      // A failed send is only logged and the sign-in flow continues.
      try { CashDrawer.SendToBartender("EMP" + aEmployeeId); }
      catch (Exception rEx) { DebugLog.Warn("bar: EMP: " + rEx.Message, "Bartender"); }
    }

    private void OnEmployeeSignedIn(Employee aEmployee, string aClocked)
    {
      // The sound plays first, then the task counters update. The clock button update is queued
      // and runs after this handler returns.
      EmployeeSignIn.PlaySound();
      // takenteller en pop-uptaken van de aangemelde medewerker
      _vm?.AfterSignIn();
      // inklokknop bijwerken
      Dispatcher.BeginInvoke(new Action(UpdateClockButton), DispatcherPriority.Background);
    }

    /// <summary>
    /// Inklokknop: alleen zichtbaar voor een aangemelde medewerker met inklokpunt; de tekst volgt
    /// de inklokstatus.
    /// </summary>
    private void UpdateClockButton()
    {
      Employee lEmployee = _connectedUser?.CurrentEmployee;
      bool lHasCheckIn = false;
      // Shown only for a signed-in employee with CheckInType 1; any exception hides the button.
      try { lHasCheckIn = (lEmployee != null) && (lEmployee.Id > 0) && (lEmployee.CheckInType == 1); }
      catch { }
      btnEmpClock.Visibility = lHasCheckIn ? Visibility.Visible : Visibility.Collapsed;
      if (!lHasCheckIn) return;

      bool lClockedIn = false;
      // If the status cannot be read, lClockedIn stays false and the clock-in text is shown.
      try { lClockedIn = lEmployee.get_IsCheckedIn(0); }
      catch (Exception rEx) { DebugLog.Warn("inklokken: status: " + rEx.Message, "Employee"); }
      txtEmpClock.Text = lClockedIn ? T.Or("btnclockout", "Uitklokken") : T.Or("btnclockin", "Inklokken");
    }

    private void EmpClock_Click(object sender, RoutedEventArgs e)
    {
      Employee lEmployee = _connectedUser?.CurrentEmployee;
      // Ignored when no employee is signed in or the id is 0.
      if ((lEmployee == null) || (lEmployee.Id == 0)) return;
      try
      {
        if (lEmployee.CheckInType != 1) return;
        // The club id falls back to 1 when there is no current club.
        int lClubId = _connectedUser.CurrentClub?.Id ?? 1;
        // When no check-in point is returned, an empty description and id 0 are passed instead.
        ClientDisplay lClientDisplay = EmployeeSignIn.CheckInPoint(_connectedUser);
        if (lClientDisplay != null)
        {
          lEmployee.CheckInOut(lClientDisplay.Description, lClientDisplay.Id, lClubId);
        }
        else
        {
          lEmployee.CheckInOut(string.Empty, 0, lClubId);
        }
      }
      catch (Exception lError)
      {
        // Errors are shown as a warning, and the button is still refreshed below so its text
        // follows whatever state resulted.
        MessageDialog.Warn(this, lError.Message);
      }
      UpdateClockButton();
    }

    /// <summary>Sessietimer: idle-time en nieuwe leads nalopen.</summary>
    private void SessionTimer_Tick(object sender, EventArgs e)
    {
      // Idle runs first, so the lead check reads the employee as it is after any idle switch.
      CheckIdle();
      CheckNewLeads();
    }

    /// <summary>Vergrendelt het station als er iemand aangemeld is.</summary>
    private void LockIfSignedIn()
    {
      if (_vm != null && _vm.IsSignedIn) OnLockRequested();
    }

    /// <summary>
    /// Idle: na EmployeeIdleTime seconden zonder invoer wisselt de toepassing naar de
    /// standaardmedewerker (EmployeeDefault) of vergrendelt ze.
    /// </summary>
    private void CheckIdle()
    {
      // The steps are: no settings, user or positive idle time means do nothing; otherwise a group
      // policy starting with '1' locks, no default employee locks, and else the app switches to
      // the default employee. For example, idle time 300 with 301 idle seconds acts, while 300
      // does not.
      ClientSettings lSettings = SessionSettings;
      if ((lSettings == null) || (_connectedUser == null)) return;

      int lIdleTime;
      try { lIdleTime = lSettings.EmployeeIdleTime; }
      catch { return; }
      // 0 or a negative value turns idle handling off.
      if (lIdleTime <= 0) return;

      uint lIdleSeconds;
      try { lIdleSeconds = ClubUtilities.Win32.GetIdleTime(); }
      catch (Exception rEx)
      {
        DebugLog.Warn("idle: " + rEx.Message, "Employee");
        return;
      }
      // The uint and int are compared as long; lIdleTime is positive here.
      if (lIdleSeconds <= lIdleTime) return;
      // niet tijdens een open betaalterminal
      if (TerminalPaymentOpen()) return;

      // club_group_policy die met '1' begint: bij idle altijd vergrendelen
      string lGroupPolicy = string.Empty;
      // Looked up for the current club id, or 0 without a club; null becomes an empty string.
      try { lGroupPolicy = _connectedUser.GetParameterValue("club_group_policy", _connectedUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
      catch { }
      // Only the first character counts: "1", "10" and "1x" lock, while "", "0" and "21" go on.
      if ((lGroupPolicy.Length > 0) && (lGroupPolicy.Substring(0, 1) == "1"))
      {
        LockIfSignedIn();
        return;
      }

      int lDefaultEmployeeId;
      try { lDefaultEmployeeId = lSettings.EmployeeDefault; }
      catch { lDefaultEmployeeId = 0; }

      // A value of 0 or less, including a failed read, means there is no default employee, so the
      // station locks when someone is signed in.
      if (lDefaultEmployeeId <= 0)
      {
        LockIfSignedIn();
        return;
      }

      Employee lCurrent = _connectedUser.CurrentEmployee;
      // Already the default employee, so the shell is not rebound on every tick.
      if ((lCurrent != null) && (lCurrent.Id == lDefaultEmployeeId)) return;

      Employee lDefaultEmployee = null;
      try
      {
        lDefaultEmployee = _connectedUser.Employees?.FindById(lDefaultEmployeeId);
      }
      catch (Exception rEx)
      {
        DebugLog.Warn("idle: " + rEx.Message, "Employee");
      }
      if (lDefaultEmployee == null)
      {
        // Resetting the setting to 0 makes the next idle tick lock instead of showing this warning
        // again, as long as the write succeeds.
        try { lSettings.EmployeeDefault = 0; } catch { }
        MessageDialog.Warn(this, T.Get("msgEmployeeNotFound", lDefaultEmployeeId, "", ""));
        return;
      }

      HideToast(); // de app-toast wijst naar de medewerker van net
      ReleaseNoteWindow.AdminSession = false; // de nieuwe medewerker is geen beheerder
      // The current employee is replaced on the connected user first, so BindShell binds the shell
      // for the default employee.
      _connectedUser.CurrentEmployee = lDefaultEmployee;
      BindShell();
    }

    /// <summary>Nieuwe leads van vandaag als popup; alleen ids boven de laatst getoonde lead.</summary>
    private async void CheckNewLeads()
    {
      // The method is async void and awaits a background query. A tick or OnShellBound that
      // arrives meanwhile returns here instead of starting a second query; the flag is cleared in
      // the finally.
      if (_leadsBusy) return;
      ClientSettings lSettings = SessionSettings;
      ConnectedUser lUser = _connectedUser;
      Employee lEmp = lUser?.CurrentEmployee;
      Club lClub = lUser?.CurrentClub;
      // Returns before the busy flag is set, so these early exits leave it untouched.
      if ((lSettings == null) || (lEmp == null) || (lEmp.Id == 0) || (lClub == null)) return;
      try
      {
        // All three conditions must hold, and an exception while reading them counts as no.
        if (!lSettings.ShowPopupLeads || !lEmp.AllowSales || !AllowSalesAnyClub()) return;
      }
      catch { return; }
      _leadsBusy = true;
      try
      {
        // Captured before Task.Run along with the club id and the label texts, so the worker reads
        // only these locals and lUser.
        int lLast = lSettings.LastSaleIdShown;
        int lClubId = lClub.Id;
        string lNewLead = T.Or("lblNewLead", "Nieuwe lead");
        string lSource = T.Or("lblSalesSource", "Bron");
        string lMobile = T.Or("LBLMOBILE", "Gsm");

        List<NewLeadCard> lFound = await Task.Run(() =>
        {
          List<NewLeadCard> lItems = new List<NewLeadCard>();
          // With club id 0 and more than one club, each title gets the owning club appended, as in
          // "Nieuwe lead - <club description>".
          bool lOverview = (lClubId == 0) && (lUser.Clubs.Count > 1);
          foreach (Sale lSale in lUser.SaleSaleFactory.SelectNewLeadsToday(lLast, lClubId))
          {
            NewLeadCard lCard = new NewLeadCard
            {
              Id = lSale.Id,
              Name = lSale.FullName,
              Title = lNewLead,
              SubTitle = string.Empty,
            };
            try
            {
              // Priority: source and sub-source when a source is present, else the mobile number,
              // else an empty subtitle. Source "Web" with sub-source "Form" gives "Bron: Web
              // Form".
              if ((lSale.ProspectSource ?? string.Empty).Length > 0)
              {
                lCard.SubTitle = lSource + ": " + lSale.ProspectSource + " " + lSale.ProspectSubSource;
              }
              else if ((lSale.MobileNumber ?? string.Empty).Length > 0)
              {
                lCard.SubTitle = lMobile + ": " + lSale.MobileNumber;
              }
              if (lOverview && (lSale.ClubOwner != null))
              {
                lCard.Title = lCard.Title + " - " + lSale.ClubOwner.Description;
              }
            }
            catch { }
            // A failure while filling the subtitle or title still adds the card, using whatever
            // was already set.
            lItems.Add(lCard);
          }
          return lItems;
        });

        // After the await this runs on the UI thread again. If the employee changed during the
        // query, the results are dropped and LastSaleIdShown is not advanced.
        if ((_connectedUser.CurrentEmployee != lEmp) || (lFound.Count == 0)) return;

        const int lMaxVisible = 10; // niet meer popups tegelijk; de rest telt wel als getoond
        int lShown = 0;
        foreach (NewLeadCard lItem in lFound)
        {
          // Every found lead is written here, not only those shown, so the setting ends at the
          // last item's id. With 14 leads, 10 popups appear and all 14 are recorded.
          lSettings.LastSaleIdShown = lItem.Id;
          if (lShown < lMaxVisible)
          {
            LeadCards.Show(lItem.Id, lItem.Name, lItem.Title, lItem.SubTitle);
            lShown++;
          }
        }
        if (lFound.Count > lMaxVisible)
        {
          // For 14 leads this logs "4 lead popups skipped (max 10)".
          DebugLog.Info("SetSalesCount: " + (lFound.Count - lMaxVisible) + " lead popups skipped (max " + lMaxVisible + ")", "Sales");
        }
      }
      catch (Exception rEx)
      {
        // LastSaleIdShown keeps any ids written before the failure.
        DebugLog.Warn("nieuwe leads: " + rEx.Message, "Sales");
      }
      finally
      {
        _leadsBusy = false;
      }
    }

    /// <summary>True als de huidige club of een van de clubs verkoop toelaat.</summary>
    private bool AllowSalesAnyClub()
    {
      Club lCurrent = _connectedUser?.CurrentClub;
      // The current club is tried first, then any club. A null Clubs list throws inside Any and
      // gives false.
      if ((lCurrent != null) && lCurrent.AllowSales) return true;
      try { return _connectedUser.Clubs.Any(c => c.AllowSales); }
      catch { return false; }
    }

    /// <summary>Leadpopups; worden pas gemaakt bij de eerste lead.</summary>
    private LeadToasts LeadCards
    {
      get
      {
        // Created at first access with the root and toast elements. The click handlers check
        // rights again at click time, so a popup left open after an employee change opens nothing
        // for someone without sales rights.
        if (_leadToasts == null)
        {
          _leadToasts = new LeadToasts(root, toast);
          _leadToasts.OpenLead = aId =>
          {
            if (MayOpenLeads()) OpenLeadWindow(aId, null);
          };
          _leadToasts.OpenOverview = () =>
          {
            if (MayOpenLeads()) _vm?.Navigate("SEARCHSALES");
          };
        }
        return _leadToasts;
      }
    }

    private bool MayOpenLeads()
    {
      try
      {
        // Requires sales rights on a club and on the current employee; any exception gives false.
        return AllowSalesAnyClub() && (_connectedUser?.CurrentEmployee?.AllowSales ?? false);
      }
      catch { return false; }
    }

    /// <summary>Vangt de WM_USER-berichten van de bartenderapplicatie op.</summary>
    private void HookBartenderMessages()
    {
      // Attaches at most once. A zero handle leaves _bartenderSource null, so a later call can
      // still attach.
      if (_bartenderSource != null) return;
      IntPtr lHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
      if (lHandle == IntPtr.Zero) return;
      _bartenderSource = System.Windows.Interop.HwndSource.FromHwnd(lHandle);
      _bartenderSource?.AddHook(BartenderWndProc);
    }

    private IntPtr BartenderWndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      // Other messages return zero without setting handled. WM_USER is ignored while there is no
      // connected user.
      if (msg != WM_USER || _connectedUser == null) return IntPtr.Zero;
      handled = true;
      // The lParam goes to _bartenderString.BuildString, and its text arrives through the StringOK
      // event in OnBartenderString.
      try { _bartenderString.BuildString(lParam); }
      catch (Exception rEx) { DebugLog.Warn("bar-bericht: " + rEx.Message, "Bartender"); }
      return IntPtr.Zero;
    }

    private void OnBartenderString(string aResult)
    {
      // The command is queued on the dispatcher, so the window procedure returns before it runs;
      // null becomes an empty string.
      Dispatcher.BeginInvoke(new Action(() => HandleBartenderMessage(aResult ?? string.Empty)),
        DispatcherPriority.Background);
    }

    private void HandleBartenderMessage(string aResult)
    {
      DebugLog.Info("SB_StringOK:" + aResult, "Bartender");
      try
      {
        // The exact commands are case-sensitive. The reservation and subscription prefixes are
        // matched without regard to case, and the id is cut from the original text by prefix
        // length: "reservation paid 123" gives " 123".
        string lUpper = aResult.ToUpperInvariant();
        if ((aResult == "MAIL SENT") || (aResult == "MAIL RECEIVED"))
        {
          _vm?.Mail?.RefreshAsync(); // mail gelezen/gestuurd door de bartenderapplicatie
        }
        else if (aResult == "OPENGATE")
        {
          GateController.OpenIn();
        }
        else if (aResult == "OPENDRAWER")
        {
          CashDrawer.Open();
        }
        else if (aResult == "OPENGATEOUT")
        {
          GateController.OpenOut();
        }
        else if (aResult == "MAIL SENT PARTIAL")
        {
          // deelresultaat tijdens versturen: lijst verversen zolang de mailbox open staat
          if (_vm != null && _vm.IsMailOpen) _vm.Mail?.RefreshAsync();
        }
        else if (lUpper.StartsWith("RESERVATION PAID"))
        {
          // The remaining text, such as " 123", is trimmed and parsed in SetReservationPaid.
          SetReservationPaid(aResult.Substring("RESERVATION PAID".Length), true);
        }
        else if (lUpper.StartsWith("RESERVATION UNPAID"))
        {
          SetReservationPaid(aResult.Substring("RESERVATION UNPAID".Length), false);
        }
        else if (lUpper.StartsWith("MEMBERSUBSCRIPTION REFRESH"))
        {
          RefreshMemberSubscriptions(aResult.Substring("MEMBERSUBSCRIPTION REFRESH".Length));
        }
      }
      catch (Exception rEx)
      {
        DebugLog.Warn("bar-bericht " + aResult + ": " + rEx.Message, "Bartender");
      }
    }

    private static void SetReservationPaid(string aId, bool aPaid)
    {
      // Text that is not a number is ignored.
      if (!int.TryParse(aId.Trim(), out int lId)) return;
      // Only the first open ActivityWindow is told; with none open nothing happens.
      Application.Current.Windows.OfType<ActivityWindow>().FirstOrDefault()?.SetReservationPaid(lId, aPaid);
    }

    /// <summary>Ververst de abonnementen van openstaande ledenvensters van dit lid.</summary>
    private void RefreshMemberSubscriptions(string aId)
    {
      // Non-numeric, zero or negative ids are ignored.
      if (!int.TryParse(aId.Trim(), out int lMemberId) || (lMemberId <= 0)) return;
      List<MemberView> lViews = new List<MemberView>();
      foreach (Window lWindow in Application.Current.Windows)
      {
        // Member views are collected from separate windows whose content is a Border wrapping a
        // MemberView, and from the records on _members.canvas.
        if (lWindow.Content is Border lBorder && lBorder.Child is MemberView lView) lViews.Add(lView);
      }
      if (_members != null) lViews.AddRange(_members.canvas.Records.OfType<MemberView>());
      foreach (MemberView lView in lViews)
      {
        if (lView.Vm.MemberId == lMemberId)
        {
          // Each view is refreshed on its own, so one failure does not stop the rest.
          try { lView.Vm.AfterPayment(); }
          catch (Exception rEx) { DebugLog.Warn("lid abonnementen: " + rEx.Message, "Bartender"); }
        }
      }
    }

    /// <summary>Extra velden opnieuw aanbieden bij openstaande ledenvensters.</summary>
    private void AfterMemberSettingsSaved()
    {
      List<MemberView> lViews = new List<MemberView>();
      foreach (Window lWindow in Application.Current.Windows)
      {
        if (lWindow.Content is Border lBorder && lBorder.Child is MemberView lView) lViews.Add(lView);
      }
      if (_members != null) lViews.AddRange(_members.canvas.Records.OfType<MemberView>());
      foreach (MemberView lView in lViews)
      {
        // A failure in one view is logged and the others are still updated.
        try { lView.AfterFieldSettings(); }
        catch (Exception rEx) { DebugLog.Warn("extra velden herladen: " + rEx.Message, "MemberSettings"); }
      }
    }

    /// <summary>Herlaadt de bar (optioneel met voorraad) en werkt de badge bij.</summary>
    internal void ReloadBar(bool aStock = false)
    {
      if (_bar == null) return;
      try { _bar.Reload(aStock); }
      catch (Exception rEx) { DebugLog.Warn("bar: herladen: " + rEx.Message, "Bar"); }
      // The badge is synced even when the reload failed.
      SyncBarBadge();
    }

    /// <summary>Alleen de betaalwijzen in de bar verversen.</summary>
    private void ReloadBarPayMethods()
    {
      if (_bar == null) return;
      try { _bar.ReloadPayMethods(); }
      catch (Exception rEx) { DebugLog.Warn("bar: betaalwijzen: " + rEx.Message, "Bar"); }
    }

    /// <summary>Aantal in de bar teruggeven in de menubalk-badge op Bar.</summary>
    private void HookBarBadge(BarView aBar)
    {
      if (aBar == null) return;
      // Each call adds another handler to that cart; the badge follows every change to the cart.
      aBar.Vm.Cart.CollectionChanged += (s, e) => SyncBarBadge();
      SyncBarBadge();
    }

    private void SyncBarBadge()
    {
      if (_vm == null) return;
      // Uses the Bar module entry that is not an action entry. The badge shows the cart count, or
      // 0 without a bar.
      SidebarModuleVm lBar = _vm.Modules.FirstOrDefault(x => (x.Key == "PageBartender") && !x.IsAction);
      if (lBar != null) lBar.Badge = _bar?.Vm.Cart.Count ?? 0;
    }

    /// <summary>Orders-entries gebruiken deschermen (OrdersDashboard, SalesOrdersCanvas); ze worden pas
    /// gemaakt als de module geopend wordt, voor het eerst.</summary>
    private void ResetSalesOrderScreens()
    {
      // Dropping both screens makes the next use build new ones for the current connected user.
      _ordersDashboard = null;
      _salesOrders = null;
      // This static callback lets a sales-order canvas hand an order to OpenSalesOrder on this
      // window.
      SalesOrdersCanvasView.OpenInShell = OpenSalesOrder;
    }

    /// <summary>False: geen orders-entry</summary>
    private bool ShowSalesOrderScreen(string aKey)
    {
      if (aKey == "DASHBOARDORDER")
      {
        // Created once and refreshed each time it is shown; the orders canvas below is not
        // refreshed.
        if (_ordersDashboard == null) _ordersDashboard = new OrdersDashboardView(_connectedUser, (Application.Current as App)?.ClientSettings);
        screenHost.Content = _ordersDashboard;
        placeholder.Visibility = Visibility.Collapsed;
        _ordersDashboard.RefreshAsync();
        return true;
      }
      if (aKey == "MAINTAINORDER")
      {
        screenHost.Content = SalesOrders;
        placeholder.Visibility = Visibility.Collapsed;
        return true;
      }
      return false;
    }

    /// <summary>Tabbladvenster wordt pas gemaakt wanneer het voor het eerst getoond wordt.</summary>
    private SalesOrdersCanvasView SalesOrders
    {
      get
      {
        if (_salesOrders == null)
        {
          _salesOrders = new SalesOrdersCanvasView(_connectedUser);
          // Writing an order refreshes an open order search that already has results.
          _salesOrders.Written += RefreshOrderSearch;
        }
        return _salesOrders;
      }
    }

    private void OpenSalesOrder(int aOrderId, List<int> aList, bool aCopy)
    {
      // The order is added to the canvas before navigating to MAINTAINORDER.
      SalesOrders.AddOrder(aOrderId, aList, aCopy);
      _vm.Navigate("MAINTAINORDER");
    }

    /// <summary>Orderzoek open en al gezocht: resultaat vernieuwen na schrijven of verwijderen.</summary>
    private void RefreshOrderSearch()
    {
      // Only a search screen that was already created and shows rows is searched again; an empty
      // search is left alone.
      if (_screens.TryGetValue("SEARCHORDERS", out UserControl lView)
          && (lView is OrderSearchView lSearch)
          && lSearch.DataContext is OrderSearchViewModel lVm
          && lVm.HasRows)
      {
        lSearch.screen.SearchNow();
      }
    }

    /// <summary>Kassa-instellingen; na opslaan de kassapunten van het zoekscherm verversen.</summary>
    private void OpenPosSettings()
    {
      PosSettingsWindow lDialog = new PosSettingsWindow(this, _connectedUser);
      lDialog.ShowDialog();
      // Checked after the modal dialog closes. The bar module is rebuilt on BarModeChanged whether
      // or not Saved is true.
      if (lDialog.Saved && _screens.TryGetValue("SEARCHPOS", out UserControl lView)
          && (lView is PosSearchView lSearchView))
      {
        lSearchView.SetPosPoints();
      }
      if (lDialog.BarModeChanged) _vm?.RebuildBarModule(_connectedUser);
    }
  }
}
