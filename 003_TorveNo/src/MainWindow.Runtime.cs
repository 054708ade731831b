/*
 * Runs the main window's background work once a user is connected. InitRuntime hooks the close
 * events and starts the hub. Outside administration mode it also starts a 30-second timer and
 * queues an auto-extend run for when the UI is idle. Each tick checks the connection, runs the
 * daily jobs once a day during the 1 AM hour, and retries the UDP listener. Hub messages are
 * handed to the UI thread, parsed into a SignalModel and dispatched by Type. Closing can be
 * cancelled by an open payment-terminal window or by a record or member window that refuses to
 * close; Closed stops the timer, the hub and the Ctep host.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;
using Drabezo.TorveNo.Logon;
using TorveNo.Helpers;

namespace TorveNo
{
    public partial class MainWindow
    {
        /// <summary>
        /// The first element is the executable path, so four or more real arguments count as a
        /// credential start. For example, "app.exe a b c d" gives 5 elements, 4 arguments, true.
        /// </summary>
        private static bool StartedWithCredentials => Environment.GetCommandLineArgs().Length - 1 >= 4;

        private string RuntimeParam(string aName)
        {
            // A missing user, a null value or any exception all yield an empty string. Callers
            // compare against "1" or "0", so such a parameter matches neither. Club id 0 is passed
            // when there is no current club.
            try { return _connectedUser?.GetParameterValue(aName, _connectedUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { return string.Empty; }
        }

        private void InitRuntime()
        {
            // The flag is set before the handlers are attached, so repeated calls never hook
            // Closing, Closed or the timer twice.
            if (_runtimeStarted || _connectedUser == null) return;
            _runtimeStarted = true;
            Closing += Runtime_Closing;
            Closed += Runtime_Closed;
            // Queued at ApplicationIdle so the debug window appears only after the pending startup
            // work on the dispatcher.
            if (DebugConsole.Mode == DebugModeType.On)
                Dispatcher.BeginInvoke(new System.Action(DebugConsole.ShowWindow), DispatcherPriority.ApplicationIdle);
            if (!AppStartup.AdministrationMode) {
                _mainTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
                _mainTimer.Tick += MainTimer_Tick;
                _mainTimer.Start();
                Dispatcher.BeginInvoke(new System.Action(() => RunAutoExtend("startup")), DispatcherPriority.ApplicationIdle);
            }
            StartHub();
        }

        private void OnRuntimeClubChanged()
        {
            // A failed fingerprint reload is only logged; the hub is restarted either way so it
            // reconnects with the new club id.
            try { FingerPrintReader.Instance.ReloadTemplates(); } catch (Exception ex) { DebugLog.Warn("vingerafdruk: " + ex.Message, "Runtime"); }
            StartHub();
        }

        private async void MainTimer_Tick(object sender, EventArgs e)
        {
            // The handler is async void and can await longer than the 30-second interval. The busy
            // flag makes later ticks return at once until the running one reaches the finally
            // block.
            if (_mainTimerBusy) return;
            _mainTimerBusy = true;
            try {
                if (!await ConnectionGuard.TestAsync()) return;
                // Runs only when the hour is 1 and today's date is not yet recorded. A tick at
                // 01:00:20 records today; the tick at 01:00:50 sees today and skips. If the app is
                // down or offline for that whole hour, that day's jobs do not run. The date is
                // stored before the await, so a failed run is not retried the same day.
                if (_lastDailyJobs != DateTime.Today && DateTime.Now.Hour == 1) {
                    _lastDailyJobs = DateTime.Today;
                    await DailyJobsAsync();
                    ResetSearchesToToday();
                }
                UdpMessageListener.Instance.RetryIfNeeded();
            }
            catch (Exception ex) { DebugLog.Warn("main timer: " + ex.Message, "Runtime"); }
            finally { _mainTimerBusy = false; }
        }

        private async Task DailyJobsAsync()
        {
            // Parameters are refreshed first, so RunAutoExtend and every later RuntimeParam call
            // in this method read current values. The mail refresh is started without being
            // awaited.
            if (!ConnectionGuard.Test()) return;
            ConnectedUser lUser = _connectedUser;
            try {
                lUser.Parameters.Refresh();
                RunAutoExtend("nightly");
                lUser.mMemberQuickPick = null;
                lUser.mMemberQuickPickCheckIn = null;
                if (_vm?.Mail != null) _vm.Mail.RefreshAsync();
                // Passing true means only a configured automatic backup window can appear; the
                // plain warning dialog is kept for closing time.
                CheckDatabaseBackup(true);
                if (RuntimeParam("daily_database_job_cp") == "1" && ConnectionGuard.Test()) {
                    Club lClub = lUser.CurrentClub;
                    if (lClub != null) await Task.Run(() => lClub.DailyDatabaseJob("TorveNo", false));
                }
                Club lCurrent = lUser.CurrentClub;
                if (lCurrent != null) {
                    int lId = lCurrent.Id;
                    // The club is reloaded by id on the thread pool and then replaces CurrentClub.
                    // Because the tick came from a DispatcherTimer, the code after the await
                    // resumes on the UI thread.
                    lUser.CurrentClub = await Task.Run(() => new Club(lUser, lId));
                    Club lNow = lUser.CurrentClub;
                    // A heartbeat is sent when the license date falls before today plus one month.
                    // For example, a license ending 20 days from now qualifies; one ending three
                    // months from now does not.
                    if (lNow.Id > 0 && lNow.LicenseDate < DateTime.Today.AddMonths(1))
                        await Task.Run(() => lNow.SendHeartbeat());
                }
                _vm?.RefreshBadges();
                if (_vm != null && _vm.IsLocked) UpdateLogin();
                SetLicenseDateNotice();
            }
            catch (Exception ex) { DebugLog.Warn("DailyJobs: " + ex.Message, "Runtime"); try { lUser.InsertLoggingError(ex, "DailyJobsAsync"); } catch { } }
        }

        private void ResetSearchesToToday()
        {
            // Cached search and report screens for these keys are dropped from _screens. The one
            // currently shown in screenHost is kept so it is not pulled from under the user.
            foreach (string lKey in new[] { "SEARCHPOS", "REVENUEREPORT", "SEARCHCHECHIN", "SEARCHEMPCHANGES", "SEARCHCAL", "SEARCHRESERVATION" }) {
                if (_screens.TryGetValue(lKey, out System.Windows.Controls.UserControl lScreen) && screenHost.Content != lScreen)
                    _screens.Remove(lKey);
            }
        }

        private void RunAutoExtend(string aWhen)
        {
            // Both parameters must be exactly "1". The work runs without being awaited, and aWhen
            // only labels the log lines.
            if (RuntimeParam("auto_extend_subscriptions") != "1" || RuntimeParam("daily_database_job_extend_cp") != "1") return;
            if (!ConnectionGuard.Test()) return;
            ConnectedUser lUser = _connectedUser;
            int lClubId = lUser.CurrentClub?.Id ?? 0;
            Stopwatch lWatch = Stopwatch.StartNew();
            // The continuation runs off the UI thread, so the error dialog is posted through the
            // Dispatcher. Network errors are only logged. A false result is logged as nothing to
            // extend. The stopwatch covers the whole run from scheduling to completion.
            Task.Run(() => lUser.Clubs.RunAutoExtendSubscriptions(lClubId)).ContinueWith(t => {
                if (t.IsFaulted) {
                    Exception lEx = t.Exception?.GetBaseException();
                    DebugLog.Warn("AutoExtendSubscriptions (" + aWhen + "): " + (lEx?.Message), "Runtime");
                    if (lEx != null && !ErrorReporter.IsNetworkError(lEx)) {
                        try { Dispatcher.BeginInvoke(new System.Action(() => ErrorReporter.ShowError(this, lEx, T.Or("mnuAutoSubs", "Abonnementen Verlengen"), string.Empty))); } catch { }
                    }
                }
                else DebugLog.Info("AutoExtendSubscriptions (" + aWhen + "): " + (t.Result ? "done" : "0 months: nothing") + " in " + lWatch.ElapsedMilliseconds + " ms", "Runtime");
            });
        }

        private void CheckDatabaseBackup(bool aAtRunTime)
        {
            try {
                string lSource = (_connectedUser?.DatabaseServer ?? string.Empty).ToUpperInvariant();
                // Servers whose names contain these hosted-service domains are skipped entirely.
                if (lSource.Contains("WINDOWS.NET") || lSource.Contains("AMAZONAWS.COM")) return;
                if (!ConnectionGuard.Test()) return;
                string lPolicy = RuntimeParam("club_group_policy");
                // The second character of the policy must be "0": "10" continues, while "11" or a
                // one-character value returns.
                if (lPolicy.Length < 2 || lPolicy.Substring(1, 1) != "0") return;
                if (string.IsNullOrEmpty(RuntimeParam("database_last_backup"))) return;
                string lParam = _connectedUser.Parameters.GetParameterValue("database_last_backup", 0, true);
                if (!DateTime.TryParse(lParam, out DateTime lLast)) return;
                int lWarnDays = 7;
                if (int.TryParse(RuntimeParam("database_backup_warning_days"), out int lDays)) lWarnDays = lDays;
                // With 7 warning days and a last backup on day D, the check stays silent while D+7
                // is after today, so it acts from the seventh day on. A non-numeric warning
                // setting keeps the default of 7.
                if (lLast.Date.AddDays(lWarnDays) > DateTime.Today) return;
                ClientSettings lSettings = (System.Windows.Application.Current as App)?.ClientSettings;
                // With AutoBackup set, the backup window opens in automatic mode at any time.
                // Otherwise the warning and manual window appear only when closing, meaning
                // aAtRunTime is false.
                if (lSettings != null && lSettings.AutoBackup)
                    new ClubBackupWindow(this, _connectedUser, true).ShowDialog();
                else if (!aAtRunTime) {
                    MessageDialog.Warn(this, T.Or("ttlTorveNo", "TorveNo"), T.Get("msgLastBackupOf", lParam));
                    new ClubBackupWindow(this, _connectedUser, false).ShowDialog();
                }
            }
            catch (Exception ex) { DebugLog.Warn("backup check: " + ex.Message, "Backup"); }
        }

        private void Runtime_Closing(object sender, CancelEventArgs e)
        {
            // An earlier handler's cancel is respected, and a fatal exit skips every check.
            if (e.Cancel || ErrorReporter.FatalExit) return;
            if (TerminalPaymentOpen(true)) { e.Cancel = true; return; }
            try {
                foreach (RecordCanvas lCanvas in new[] { _members?.canvas, _employees?.canvas, _invoices?.canvas, _leads?.canvas }) {
                    if (lCanvas == null) continue;
                    foreach (RecordTabItem lTab in lCanvas.Tabs.ToList()) {
                        // The first record tab whose record refuses CanClose cancels the whole
                        // close. ToList takes a snapshot so the loop does not run over the live
                        // tab collection.
                        if (lTab.Record != null && !lTab.Record.CanClose()) { e.Cancel = true; return; }
                    }
                }
                foreach (Window lMemberWindow in _memberWindows.Values.ToList()) {
                    lMemberWindow.Close();
                    // A member window still present in _memberWindows after Close is taken as
                    // having refused to close, which cancels the main window's close.
                    if (_memberWindows.Values.Contains(lMemberWindow)) { e.Cancel = true; return; }
                }
            }
            catch (Exception ex) { DebugLog.Warn("closing: " + ex.Message, "Runtime"); }
            // The backup check runs only when nothing above cancelled. This includes the case
            // where an exception was logged.
            if (!AppStartup.AdministrationMode) CheckDatabaseBackup(false);
        }

        private static bool TerminalPaymentOpen(bool aActivate = true)
        {
            foreach (Window lWindow in System.Windows.Application.Current.Windows) {
                if (!lWindow.IsVisible) continue;
                // Only visible windows count. The first matching terminal wait window is brought
                // forward, with activation errors ignored, and true is returned.
                if (lWindow is TerminalWaitWindow || lWindow is BanksysWaitWindow || lWindow is CtepWaitWindow || lWindow is CcvWaitWindow || lWindow is PaxWaitWindow || lWindow is ZvtWaitWindow || lWindow is ShopMasterWaitWindow) {
                    if (aActivate) { try { lWindow.Activate(); } catch { } }
                    return true;
                }
            }
            return false;
        }

        private void Runtime_Closed(object sender, EventArgs e)
        {
            // The timer is stopped and unhooked. Hub and Ctep stop failures are ignored so the
            // rest of the teardown still runs.
            if (_mainTimer != null) { _mainTimer.Stop(); _mainTimer.Tick -= MainTimer_Tick; _mainTimer = null; }
            try { _hub?.Stop(); } catch { }
            _hub = null;
            try { CtepHost.Instance.Stop(); } catch { }
            ConnectionGuard.CloseLost();
        }

        private void StartHub()
        {
            try {
                // A value of "0" stops an existing hub but keeps the object, so a later call, for
                // example after a club change, restarts the same connection.
                if (RuntimeParam("torveno_signal") == "0") { _hub?.Stop(); return; }
                // The connection is created once with OnHubData as its callback and is then
                // started with the current club id on every call.
                if (_hub == null) _hub = new CoreHubConnection("myHubTorveNo", OnHubData);
                _hub.Start(_connectedUser, _connectedUser.CurrentClub?.Id ?? 0);
            }
            catch (Exception ex) { DebugLog.Warn("hub: " + ex.Message, "CoreHub"); }
        }

        private void OnHubData(string aData)
        {
            // The hub callback may arrive on another thread, so handling is posted to the UI
            // thread.
            try { Dispatcher.BeginInvoke(new System.Action(() => OnHubMessage(aData))); } catch { }
        }

        private void OnHubMessage(string aText)
        {
            try {
                DebugLog.Info("Received SignalR: " + aText, "CoreHub");
                SignalModel lSignal = JsonConvert.DeserializeObject<SignalModel>(aText);
                if (lSignal == null) return;
                string lMe = _connectedUser?.ComputerName ?? string.Empty;
                // Messages that came from this computer are ignored, except UPGRADE and
                // VERSIONCHECK, which also apply to the sender's own machine.
                if (lSignal.Type != "UPGRADE" && lSignal.Type != "VERSIONCHECK") {
                    if ((lSignal.From ?? string.Empty) == lMe) return;
                }
                switch (lSignal.Type) {
                    case "INBOX":
                        if (_vm?.Mail != null) _vm.Mail.RefreshAsync();
                        break;
                    case "OUTBOX":
                        if (_vm?.Mail != null && _vm.IsMailOpen) _vm.Mail.RefreshAsync();
                        break;
                    case "SALES":
                        _vm?.RefreshBadges();
                        break;
                    case "UPGRADE":
                    {
                        // An empty Receiver targets every computer; otherwise only the named
                        // computer upgrades.
                        if (!string.IsNullOrEmpty(lSignal.Receiver) && lSignal.Receiver != lMe) break;
                        ConnectedUser lUser = _connectedUser;
                        Task.Run(() => {
                            UpgradeStatus lStatus = new UpgradeStatus();
                            new UpdateApp(lUser).StartUpgrade("TorveNo", "", lStatus);
                            return lStatus.GetMessages;
                        }).ContinueWith(t => { if (t.IsFaulted) MessageBox.Show(t.Exception?.GetBaseException()?.Message); else if (t.Result != "$Ready") MessageBox.Show(t.Result); });
                        break;
                    }
                    case "VERSIONCHECK":
                        _connectedUser.Parameters.Refresh();
                        // Parameters are reloaded first, so the version check queued at idle
                        // priority reads the new values.
                        Dispatcher.BeginInvoke(new System.Action(CheckMinimumVersion), DispatcherPriority.ApplicationIdle);
                        break;
                    case "LICENSE":
                        CheckNewLicense();
                        break;
                    case "CONTRACT":
                    {
                        string lSigner = T.Get("msgContractSignedBy", lSignal.Data ?? string.Empty);
                        // When the translation is empty or comes back as its own key, the raw Data
                        // is shown instead.
                        if (string.IsNullOrEmpty(lSigner) || lSigner == "msgContractSignedBy") lSigner = lSignal.Data;
                        if (_vm != null && !string.IsNullOrEmpty(lSigner)) _vm.Notice = T.Or("lblcontract", "Contract") + ": " + lSigner;
                        break;
                    }
                }
            }
            catch (Exception ex) { DebugLog.Warn("hub message: " + ex.Message, "CoreHub"); ConnectedUser lUser = _connectedUser; Task.Run(() => lUser.InsertLoggingError(ex, "MainWindow.OnHubMessage")); }
        }
    }
}
