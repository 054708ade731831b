/*
 * Keeps one SignalR hub connection per club and turns incoming "ORDER" messages into order-id
 * notifications on the UI thread. Start stores the user and club, then Connect runs ConnectCore on
 * a background thread that builds the hub, joins the club group and sets _connected. Connection
 * failures and hub closes go through ScheduleReconnect, a single 10-second one-shot timer that
 * cleans up and connects again. An assembly-load failure sets _loadFailed and _stopping, so no
 * reconnect is ever attempted. Stop sets _stopping, which blocks every pending or future
 * reconnect.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.AspNetCore.SignalR.Client;

namespace Club_Desk
{
    internal static class SignalRService
    {
        /// <summary>
        /// Replaced on every connect attempt; Cleanup swaps it to null before stopping the old
        /// instance.
        /// </summary>
        private static HubConnection _hub;
        private static ConnectedUser _cu;
        private static int _clubId;
        /// <summary>
        /// Volatile because it is written from hub callbacks and timer threads and read from the UI
        /// thread.
        /// </summary>
        private static volatile bool _connected;
        private static volatile bool _stopping;
        /// <summary>True als connect door een assembly-laadfout faalt (permanent) — dan nooit opnieuw proberen.</summary>
        private static volatile bool _loadFailed;
        private static Timer _reconnectTimer;
        private const int ReconnectDelayMs = 10000;

        /// <summary>Een hub-signal voor order_id — meerdere handlers mogen erop aansluiten.</summary>
        public static event Action<int> OrderSignal;

        public static bool IsConnected { get { return _connected; } }

        public static void Start(ConnectedUser cu)
        {
            DebugLog.Method("club " + (cu?.CurrentClub?.Id ?? 0), "Start");
            if (cu == null) return;
            _cu = cu;
            // A missing club gives id 0, which is still used for the base-URL lookup and the
            // joinClub call.
            _clubId = ((BaseImageEntity)cu.CurrentClub)?.Id ?? 0;
            _stopping = false;
            try
            {
                // Only an explicit "0" disables SignalR; if reading the parameter throws, the
                // exception is swallowed and the connection is attempted anyway.
                if (cu.GetParameterValue("bartender_signal", 0) == "0")
                {
                    DebugLog.Info("SignalR uitgeschakeld (bartender_signal=0)", "SignalR");
                    return;
                }
            }
            catch { }
            Connect();
        }

        public static void Stop()
        {
            DebugLog.Method(null, "Stop");
            _stopping = true;
            try { _reconnectTimer?.Dispose(); } catch { }
            _reconnectTimer = null;
            // Once loading has failed, Cleanup is skipped so the hub type is not touched again.
            if (!_loadFailed) Cleanup();
            DebugLog.Info("SignalR gestopt", "SignalR");
        }

        private static void Connect()
        {
            // Eigen achtergrond-thread: WithUrl() kan een TypeLoadException (Microsoft.Bcl.*)
            // gooien, en dat mag nooit op de UI-thread belanden.
            var t = new Thread(ConnectWorker) { IsBackground = true, Name = "SignalR" };
            t.Start();
        }

        private static void ConnectWorker()
        {
            try
            {
                // Example: a missing assembly raises FileNotFoundException and disables SignalR
                // permanently, while a network error falls through to the second catch and retries
                // after 10 s.
                ConnectCore();
            }
            catch (Exception ex) when (IsAssemblyLoadFailure(ex))
            {
                // Permanent: SignalR kan niet starten — dan nooit opnieuw proberen.
                _stopping = true;
                _loadFailed = true;
                DebugLog.Error("SignalR uitgeschakeld: assembly kan niet geladen worden (" + ex.Message + ")", "SignalR");
                try { _cu?.InsertLoggingError(ex, "ConnectWorker", "Helpers/SignalRService.cs", 100); } catch { }
            }
            catch (Exception ex)
            {
                DebugLog.Error("SignalR verbinden mislukt: " + ex.Message, "SignalR");
                try { _cu?.InsertLoggingError(ex, "ConnectWorker", "Helpers/SignalRService.cs", 105); } catch { }
                ScheduleReconnect();
            }
        }

        private static bool IsAssemblyLoadFailure(Exception ex)
        {
            return ex is System.IO.FileLoadException
                || ex is System.IO.FileNotFoundException
                || ex is TypeLoadException
                || ex is BadImageFormatException;
        }

        /// <summary>
        /// Eigen methode zodat de JIT pas compileert (en pas dan de Microsoft.Bcl-assemblies laadt)
        /// wanneer ConnectWorker deze aanroept — binnen zijn try/catch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ConnectCore()
        {
            // An empty base URL ends the attempt quietly; no reconnect is scheduled, so SignalR
            // stays off until Start is called again.
            string baseUrl = _cu.GetBaseUrlCore(_clubId, true);
            if (string.IsNullOrEmpty(baseUrl))
            {
                DebugLog.Info("SignalR overgeslagen: geen web_baseurl_core voor club " + _clubId, "SignalR");
                return;
            }
            string hubUrl = baseUrl.TrimEnd('/') + "/myHubBarTender";
            DebugLog.Info("SignalR verbinden met " + hubUrl + " · club " + _clubId, "SignalR");

            _hub = new HubConnectionBuilder()
                .WithUrl(hubUrl)
                .WithAutomaticReconnect()
                .Build();

            _hub.On<string, string>("addMessage", OnAddMessage);
            _hub.Closed += Hub_Closed;
            _hub.Reconnecting += Hub_Reconnecting;
            _hub.Reconnected += Hub_Reconnected;

            // Blocking waits are acceptable here because this runs on the dedicated background
            // thread. A failure surfaces as an exception to ConnectWorker, which then schedules a
            // retry.
            _hub.StartAsync().Wait();
            // The club group must be joined after StartAsync; messages only reach this client once
            // it is in that group.
            _hub.InvokeAsync("joinClub", _clubId.ToString()).Wait();
            // _connected becomes true only after both the start and the join have succeeded.
            _connected = true;
            DebugLog.Info("SignalR verbonden · joinClub(" + _clubId + ") · hub myHubBarTender", "SignalR");
        }

        private static void Cleanup()
        {
            var h = _hub;
            _hub = null;
            _connected = false;
            if (h == null) return;
            // Handlers are detached before StopAsync so that stopping the old hub does not raise
            // Closed and schedule another reconnect.
            try { h.Closed -= Hub_Closed; } catch { }
            try { h.Reconnecting -= Hub_Reconnecting; } catch { }
            try { h.Reconnected -= Hub_Reconnected; } catch { }
            // Stop and dispose are each bounded to 2 seconds, so an unresponsive server cannot
            // block shutdown indefinitely.
            try { h.StopAsync().Wait(2000); } catch { }
            try { h.DisposeAsync().AsTask().Wait(2000); } catch { }
        }

        private static void ScheduleReconnect()
        {
            if (_stopping) return;
            DebugLog.Info("SignalR reconnect over " + ReconnectDelayMs / 1000 + "s", "SignalR");
            // The previous timer is disposed so at most one reconnect is pending at a time.
            try { _reconnectTimer?.Dispose(); } catch { }
            _reconnectTimer = new Timer(_ =>
            {
                // Runs on a thread-pool thread. It does nothing if Stop was called or the
                // connection came back in the meantime.
                if (_stopping || _connected) return;
                DebugLog.Info("SignalR reconnect-poging", "SignalR");
                Cleanup();
                Connect();
            }, null, ReconnectDelayMs, Timeout.Infinite);
        }

        /// <summary>
        /// The automatic-reconnect policy raises Closed only once its own retries are exhausted or
        /// the connection ends, so this adds the service's own 10-second retry loop on top.
        /// </summary>
        private static Task Hub_Closed(Exception ex)
        {
            _connected = false;
            DebugLog.Info("SignalR verbinding gesloten" + (ex == null ? "" : ": " + ex.Message), "SignalR");
            ScheduleReconnect();
            return Task.CompletedTask;
        }

        private static Task Hub_Reconnecting(Exception ex)
        {
            _connected = false;
            DebugLog.Info("SignalR herverbinden…", "SignalR");
            return Task.CompletedTask;
        }

        private static Task Hub_Reconnected(string connectionId)
        {
            _connected = true;
            DebugLog.Info("SignalR herverbonden", "SignalR");
            // A reconnect gives the client a new connection id, so the club group is joined again;
            // the call is not awaited.
            try { _hub?.InvokeAsync("joinClub", _clubId.ToString()); } catch { }
            return Task.CompletedTask;
        }

        private static void OnAddMessage(string from, string data)
        {
            DebugLog.Info("SignalR ontvangen · from='" + from + "' data='" + data + "'", "SignalR");
            try
            {
                // Hub callbacks arrive off the UI thread, so handling is marshalled through the
                // dispatcher because the subscribers touch WPF windows. Null data becomes "" and
                // Handle then ignores it.
                Application.Current?.Dispatcher?.BeginInvoke(new Action(() => Handle(data ?? string.Empty)));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("SignalR bericht dispatchen mislukt: " + ex.Message, "SignalR");
            }
        }

        private static void Handle(string data)
        {
            // "ORDER <id>" — elke andere tekst wordt genegeerd.
            if (data.IndexOf("ORDER", StringComparison.OrdinalIgnoreCase) < 0) return;
            // Every digit in the message is concatenated: "ORDER 123" gives 123. With no digits,
            // or a number too large for int, TryParse fails and orderId is 0, which is still
            // passed on.
            int.TryParse(new string(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where((IEnumerable<char>)data, char.IsDigit))), out int orderId);
            DebugLog.Info("SignalR ORDER " + orderId + " → open terminal(s) verwittigen", "SignalR");
            // Each notification has its own try, so a failing event subscriber does not stop
            // MainWindow from being notified.
            try { OrderSignal?.Invoke(orderId); } catch (Exception ex) { DebugLog.Warn("OrderSignal-handler faalde: " + ex.Message, "SignalR"); }
            try { (Application.Current?.MainWindow as MainWindow)?.OnBarOrderSignal(orderId); } catch (Exception ex) { DebugLog.Warn("OnBarOrderSignal faalde: " + ex.Message, "SignalR"); }
        }
    }
}
