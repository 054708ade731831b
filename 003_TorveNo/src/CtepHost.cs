/*
 * Wraps the C-TEP terminal service in one shared instance that starts it on the configured COM
 * port, tracks whether a terminal is connected and cancels a running action. Start attaches the
 * event handlers and starts the service on a thread-pool task. The connect and disconnect handlers
 * set or clear Terminal through the UI dispatcher, and Connected combines that with the service's
 * own flag. EnsureTerminalAsync is the usual entry point: it restarts the service when the
 * configured port has changed, starts it if needed and polls Connected until a timeout. Stop
 * detaches the handlers and clears Port and Terminal.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Ctep;
using Drabezo.TorveNo.Logon;
using static System.DateTime;
using static System.Environment;
using static TorveNo.DebugLog;

namespace TorveNo
{
    /// <summary>
    /// Singleton rond de C-TEP-terminalservice: starten, stoppen, verbindingsstaat en annuleren.
    /// </summary>
    public sealed class CtepHost
    {
        /// <summary>
        /// Created once when the type is first used; every caller shares its state and its event
        /// subscriptions.
        /// </summary>
        public static CtepHost Instance { get; } = new CtepHost();

        /// <summary>
        /// Set before the background start finishes, so a second Start during startup returns at
        /// once. It is cleared again when that start throws or when Stop runs.
        /// </summary>
        private bool _started;

        /// <summary>Poort waarop de service gestart is (bv. "COM4"); null als niet gestart.</summary>
        public string Port { get; private set; }

        /// <summary>Zodra er een terminal verbonden is.</summary>
        public CtepTerminalInfo Terminal { get; private set; }

        /// <summary>
        /// Needs both a Terminal reported by the connect event and the service's own connected
        /// flag. Any exception from the service reads as not connected.
        /// </summary>
        public bool Connected
        {
            get
            {
                try { return Terminal != null && CtepService.Instance.IsTerminalConnected; }
                catch { return false; }
            }
        }

        /// <summary>
        /// Null when the running application is not an App or has no settings; Configured then
        /// returns false.
        /// </summary>
        private static ClientSettings Settings =>
            (App.Current as App)?.ClientSettings;

        /// <summary>
        /// Geconfigureerd als de hoofdterminal niet op "2" staat, het protocol C-TEP is en er een
        /// COM-poort is ingesteld.
        /// </summary>
        public static bool Configured
        {
            get
            {
                ClientSettings lSettings = Settings;
                if (lSettings == null)
                    return false;
                try
                {
                    // A null master value is treated as empty, so it never counts as "2". Example:
                    // master "1", protocol "c-tep" and port " COM4 " is configured; master "2" or
                    // a blank port is not.
                    return (lSettings.BankTerminalMaster ?? string.Empty) != "2"
                           && string.Equals(lSettings.BankTerminalProtocol, "C-TEP", StringComparison.OrdinalIgnoreCase)
                           && (lSettings.ComPortBanksys ?? string.Empty).Trim().Length > 0;
                }
                catch { return false; }
            }
        }

        /// <summary>
        /// Terminalservice starten (idempotent) op de ingestelde COM-poort.
        /// </summary>
        public void Start()
        {
            if (!Configured)
            {
                DebugLog.Info("C-TEP niet geconfigureerd — terminalservice niet gestart", "Terminal");
                return;
            }
            if (_started)
                return;
            // Marked before the task is queued so concurrent calls cannot attach the handlers
            // twice.
            _started = true;

            // Settings is not null here because Configured already returned true.
            String lPort = (Settings.ComPortBanksys ?? string.Empty).Trim();
            Port = lPort;
            Method("poort " + lPort);

            // The service starts on the thread pool so the UI thread does not block. The handlers
            // are attached before lService.Start so the first start and connect events are not
            // missed.
            Task.Run(() =>
            {
                try
                {
                    CtepService lService = CtepService.Instance;
                    lService.ServiceStarted += OnServiceStart;
                    lService.ServiceStopped += OnServiceStop;
                    lService.ServiceError += OnServiceError;
                    lService.TerminalConnected += OnTerminalConnect;
                    lService.TerminalDisconnected += OnTerminalDisconnect;
                    lService.Start(lPort, null);
                    DebugLog.Info("C-TEP terminalservice gestart op " + lPort + " (Easy Integrator " + CtepService.LibraryVersion + ")", "Terminal");
                    string lWarning = CtepService.RuntimeWarning;
                    if (lWarning != null)
                        DebugLog.Warn("C-TEP: oudere VC-runtime al geladen: " + lWarning, "Terminal");
                }
                catch (Exception lEx)
                {
                    // Resetting lets a later Start retry. It also makes EnsureTerminalAsync's loop
                    // see !_started and return null early.
                    _started = false;
                    Port = null;
                    DebugLog.Warn("C-TEP terminalservice starten mislukt: " + lEx.Message, "Terminal");
                }
            });
        }

        /// <summary>
        /// Terminalservice stoppen (idempotent): service uitschakelen en de eigen verbindingsstaat
        /// ontkoppelen.
        /// </summary>
        public void Stop()
        {
            if (!_started)
                return;
            CtepService lService = CtepService.Instance;
            try
            {
                // A failing service stop is ignored so the handlers are still detached and the
                // state below is still reset.
                lService.Stop();
            }
            catch { }
            lService.ServiceStarted -= OnServiceStart;
            lService.ServiceStopped -= OnServiceStop;
            lService.ServiceError -= OnServiceError;
            lService.TerminalConnected -= OnTerminalConnect;
            lService.TerminalDisconnected -= OnTerminalDisconnect;
            _started = false;
            Port = null;
            // Clearing Terminal makes Connected false until a new connect event arrives.
            Terminal = null;
        }

        /// <summary>
        /// Centraal startpunt (idempotent): zorgt dat er een verbonden terminal is, hooguit de
        /// wachttijd wachtend. Geeft null bij niet geconfigureerd, geen contact of timeout.
        /// </summary>
        public async Task<CtepTerminalInfo> EnsureTerminalAsync()
        {
            if (Connected)
                return Terminal;
            if (!Configured)
                return null;

            // Poortwissel: de service stoppen zodat hij op de nieuwe poort herstart
            // (anders blijft hij op de oude poort luisteren)
            string lPort = (Settings?.ComPortBanksys ?? string.Empty).Trim();
            // Compared case-insensitively, so "com4" against "COM4" does not force a restart.
            if (_started && !string.Equals(Port, lPort, StringComparison.OrdinalIgnoreCase))
            {
                DebugLog.Info("C-TEP poort gewijzigd (" + Port + " -> " + lPort + "), service herstarten", "Terminal");
                Stop();
            }

            // With the service already running the wait is 3 s (6 checks at 500 ms). A fresh start
            // waits 15 s (30 checks).
            int lWaitMs = 3000;
            if (!_started)
            {
                // Eerste start: langer wachten op de verbinding
                Start();
                lWaitMs = 15000;
            }
            Stopwatch lWatch = Stopwatch.StartNew();
            while (lWatch.ElapsedMilliseconds < lWaitMs)
            {
                await Task.Delay(500);
                if (Connected)
                    return Terminal;
                // The background start failed and reset _started, so waiting longer cannot produce
                // a terminal.
                if (!_started)
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Lopende C-TEP-actie annuleren, bv. als het venster sluit terwijl het toestel nog
        /// bezig is.
        /// </summary>
        public void CancelSale()
        {
            try
            {
                // With no started service there is nothing to cancel.
                if (!CtepService.Instance.IsStarted)
                    return;
                // Not awaited: the continuation only logs a fault or a result that is not Ok, and
                // CancelSale returns at once.
                CtepService.Instance.CancelAsync().ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        DebugLog.Warn("C-TEP annuleren mislukt: " + t.Exception?.GetBaseException().Message, "Terminal");
                    else if (t.Result != null && !t.Result.Ok)
                        DebugLog.Info("C-TEP annuleren: " + t.Result.Description, "Terminal");
                });
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("C-TEP annuleren mislukt: " + lEx.Message, "Terminal");
            }
        }

        /* --- events --- */

        private void OnServiceStart() => DebugLog.Info("C-TEP service gestart", "Terminal");

        private void OnServiceStop() => DebugLog.Info("C-TEP service gestopt", "Terminal");

        private void OnServiceError(CtepResult aError)
        {
            DebugLog.Warn("C-TEP service-fout " + aError?.ErrorCode + "/" + aError?.CauseCode + ": " + aError?.Description, "Terminal");
        }

        /// <summary>
        /// The service raises this from outside the UI thread. BeginInvoke queues the update, so
        /// Terminal is only changed on the dispatcher thread. With no Application, nothing is
        /// recorded.
        /// </summary>
        private void OnTerminalConnect(CtepTerminalInfo aTerminal)
        {
            try
            {
                Application.Current?.Dispatcher?.BeginInvoke((Action)(() =>
                {
                    Terminal = aTerminal;
                    DebugLog.Info("C-TEP terminal verbonden: " + aTerminal?.Model + " " + aTerminal?.TerminalId
                                  + " (sw " + aTerminal?.SoftwareVersion + ")", "Terminal");
                }));
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("OnTerminalConnect faalde: " + lEx.Message, "Terminal");
            }
        }

        /// <summary>
        /// Clears Terminal on the dispatcher thread, which makes Connected false; any exception
        /// while queuing is ignored.
        /// </summary>
        private void OnTerminalDisconnect(string aTerminalId)
        {
            try
            {
                Application.Current?.Dispatcher?.BeginInvoke((Action)(() =>
                {
                    Terminal = null;
                    DebugLog.Info("C-TEP terminal losgekoppeld " + aTerminalId, "Terminal");
                }));
            }
            catch { }
        }
    }
}
