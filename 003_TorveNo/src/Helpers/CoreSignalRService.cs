using Drabezo.TorveNo.BusinessLayer;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace TorveNo.Helpers
{
    /// <summary>
    /// SignalR client links to Core, keyed by name: the main hub myHubTorveNo, viewer links to other
    /// databases and the relay broker. A club link joins its club with joinClub(ClubId).
    /// </summary>
    internal static class CoreSignalRService
    {
        public const string HubTorveNo = "myHubTorveNo";
        public const string HubCheckin = "myHubCheckin";
        public static string ClientKind { get; set; } = KindTorveNo;
        public const string KindTorveNo = "cp";
        public const string KindSupport = "support";
        public const string KindViewer = "viewer";

        public const string RelayKey = "relay";
        // Set on the receiver thread while a command runs.
        [ThreadStatic] private static string tCommandLink;

        private static readonly Dictionary<string, CoreHubReceiver> _receivers = new Dictionary<string, CoreHubReceiver>(StringComparer.OrdinalIgnoreCase);
        // One id per process. A client's identity is machine plus this id, so two windows on one computer each keep their own link.
        public static readonly string SessionId = Guid.NewGuid().ToString("N").Substring(0, 8);
        public const char SessionSeparator = '#';

        public static bool IsConnected { get { return IsHubConnected(HubTorveNo); } }
        public static bool IsHubConnected(string aHubName)
        {
            lock (_receivers) return _receivers.TryGetValue(aHubName, out CoreHubReceiver lReceiver) && lReceiver.IsConnected;
        }

        // Handlers for commands and frames arriving on any link.
        public static Func<string, string, string> CommandHandler { get; set; }
        public static Action<string, string> FrameHandler { get; set; }
        public static Action<string, byte[]> FrameBytesHandler { get; set; }

        // Sends a frame to one client over the myHubTorveNo link; false when that link is not there.
        public static bool SendFrame(string aToClient, string aToKind, string aPayload)
        {
            CoreHubReceiver lReceiver;
            lock (_receivers) if (!_receivers.TryGetValue(HubTorveNo, out lReceiver)) return false;
            return lReceiver.SendFrame(aToClient, aToKind, aPayload);
        }

        /// <summary>Starts (or restarts) the connection on myHubTorveNo.</summary>
        public static void Start(ConnectedUser aConnectedUser, int aClubId, Action<string> aOnMessage, Action<string> aLog)
        {
            Start(HubTorveNo, aConnectedUser, aClubId, aOnMessage, aLog);
        }

        public static void StartStandalone(string aBaseUrl, int aClubId, Action<string> aLog)
        {
            if (string.IsNullOrWhiteSpace(aBaseUrl)) return;
            CoreHubReceiver lReceiver;
            lock (_receivers)
            {
                if (!_receivers.TryGetValue(HubTorveNo, out lReceiver))
                {
                    lReceiver = new CoreHubReceiver(HubTorveNo);
                    _receivers[HubTorveNo] = lReceiver;
                }
            }
            lReceiver.StartStandalone(aBaseUrl, aClubId, aLog);
        }

        // The link the command being handled came in on; myHubTorveNo by default.
        public static string CommandLink { get { return tCommandLink ?? HubTorveNo; } }

        // Link to the relay broker (the program's setting RelayUrl, when it has one). The machine identity and
        // this process's SessionId identify the client, dbid names the database.
        public static void StartRelay(string aStation, string aDbId, Action<string> aLog)
        {
            CoreHubReceiver lReceiver;
            lock (_receivers)
            {
                if (!_receivers.TryGetValue(RelayKey, out lReceiver))
                {
                    lReceiver = new CoreHubReceiver(RelayKey, "hub", false);
                    _receivers[RelayKey] = lReceiver;
                }
            }

            string lUrl = (System.Configuration.ConfigurationManager.AppSettings["RelayUrl"] ?? "https://relay-broker.example/hub") + "?machine=" + Uri.EscapeDataString(MachineIdentity.Get()) + "&station=" + Uri.EscapeDataString(aStation ?? System.Environment.MachineName) + "&kind=" + Uri.EscapeDataString(ClientKind ?? KindTorveNo) + "&dbid=" + Uri.EscapeDataString(aDbId ?? string.Empty) + "&session=" + Uri.EscapeDataString(SessionId);
            lReceiver.StartUrl(lUrl, aLog);
        }

        // This window's identity for viewers: machine and session, joined by the separator.
        public static string RelayViewerToken { get { return MachineIdentity.Get() + SessionSeparator + SessionId; } }

        // From a token Core sent back to us: just the machine part, for comparing with our own identity.
        public static string MachinePart(string aToken) { if (string.IsNullOrEmpty(aToken)) return string.Empty; int lPos = aToken.IndexOf(SessionSeparator); return lPos > 0 ? aToken.Substring(0, lPos) : aToken; }

        public static bool IsRelayConnected { get { return IsHubConnected(RelayKey); } }
        // How a link is connected, as its receiver describes it; null for an unknown key.
        public static string TransportOf(string aKey)
        {
            lock (_receivers) return _receivers.TryGetValue(aKey, out CoreHubReceiver lReceiver) ? lReceiver.Transport : null;
        }

        // Links to another database's Core, keyed "viewer:<database server>/<database name>".
        public static string OpenViewerLink(ConnectedUser aCustomer, int aClubId, Action<string> aLog)
        {
            if (aCustomer == null) return null;

            string lKey = "viewer:" + (aCustomer.DatabaseServer ?? string.Empty) + "/" + (aCustomer.DatabaseName ?? string.Empty);
            CoreHubReceiver lReceiver;
            bool lNew = false;
            lock (_receivers)
            {
                if (!_receivers.TryGetValue(lKey, out lReceiver))
                {
                    lReceiver = new CoreHubReceiver(lKey, HubTorveNo, true);
                    _receivers[lKey] = lReceiver;
                    lNew = true;
                }
            }
            if (lNew || !lReceiver.IsConnected) lReceiver.Start(aCustomer, aClubId, null, aLog);
            return lKey;
        }

        // Whether a given link is connected.
        public static bool IsLinkConnected(string aKey)
            => !string.IsNullOrEmpty(aKey) && IsHubConnected(aKey);

        public static void CloseViewerLink(string aKey)
        {
            if (string.IsNullOrEmpty(aKey)) return;
            CoreHubReceiver lReceiver;
            lock (_receivers)
            {
                if (!_receivers.TryGetValue(aKey, out lReceiver)) return;
                _receivers.Remove(aKey);
            }
            lReceiver.Stop();
        }

        // Binary frames go over the relay link only.
        public static bool SendFrameBytes(string aLinkKey, string aToClient, string aToKind, byte[] aPayload)
            => SendFrameBytesAsync(aLinkKey, aToClient, aToKind, aPayload) != null;
        public static Task SendFrameBytesAsync(string aLinkKey, string aToClient, string aToKind, byte[] aPayload)
        {
            CoreHubReceiver lReceiver;
            lock (_receivers)
            {
                if (aLinkKey != RelayKey || !_receivers.TryGetValue(aLinkKey, out lReceiver)) return null;
            }
            return lReceiver.SendFrameBytesAsync(aToClient, aToKind, aPayload);
        }

        // Frames go over the given link, myHubTorveNo when none is given.
        public static Task SendFrameAsync(string aLinkKey, string aToClient, string aToKind, string aPayload)
        {
            CoreHubReceiver lReceiver;
            lock (_receivers) if (!_receivers.TryGetValue(string.IsNullOrEmpty(aLinkKey) ? HubTorveNo : aLinkKey, out lReceiver)) return null;
            return lReceiver.SendFrameAsync(aToClient, aToKind, aPayload);
        }

        // Without a key the frame goes over myHubTorveNo.
        public static bool SendFrame(string aLinkKey, string aToClient, string aToKind, string aPayload)
        {
            if (string.IsNullOrEmpty(aLinkKey)) return SendFrame(aToClient, aToKind, aPayload);
            CoreHubReceiver lReceiver;
            lock (_receivers) if (!_receivers.TryGetValue(aLinkKey, out lReceiver)) return false;
            return lReceiver.SendFrame(aToClient, aToKind, aPayload);
        }

        public static void Start(string aHubName, ConnectedUser aConnectedUser, int aClubId, Action<string> aOnMessage, Action<string> aLog)
        {
            if (aConnectedUser == null || string.IsNullOrEmpty(aHubName)) return;
            CoreHubReceiver lReceiver;
            lock (_receivers)
            {
                if (!_receivers.TryGetValue(aHubName, out lReceiver))
                {
                    lReceiver = new CoreHubReceiver(aHubName);
                    _receivers[aHubName] = lReceiver;
                }
            }
            lReceiver.Start(aConnectedUser, aClubId, aOnMessage, aLog);
        }

        public static void Stop()
        {
            CoreHubReceiver[] lReceivers;
            lock (_receivers) { lReceivers = new CoreHubReceiver[_receivers.Count]; _receivers.Values.CopyTo(lReceivers, 0); }
            foreach (var lReceiver in lReceivers) lReceiver.Stop();
        }

        public static void Stop(string aHubName)
        {
            CoreHubReceiver lReceiver;
            lock (_receivers) if (!_receivers.TryGetValue(aHubName, out lReceiver)) return;
            lReceiver.Stop();
        }

        private sealed class CoreHubReceiver
        {
            private const int ReconnectDelayMs = 10000;
            private readonly string _hubName;
            private readonly string _hubPath;
            // A viewer link gets no messages and no commands, only frames.
            private readonly bool _viewerOnly;
            private HubConnection _hub;
            private ConnectedUser _cu;
            private int _clubId;
            private Action<string> _onMessage;
            private Action<string> _log;
            private volatile bool _connected;
            private volatile bool _stopping;
            private Timer _reconnectTimer;
            private volatile TransportProbe _probe;
            // How long direct WebSockets get before the connection negotiates instead.
            private const int DirectTimeoutMs = 10000;
            private volatile bool _noDirect;
            private volatile bool _direct;
            private volatile int _connectMs;
            private volatile string _directFailure;
            // A full url replaces base + path + query.
            private string _baseUrl;
            private string _fullUrl;

            public CoreHubReceiver(string aHubName) : this(aHubName, aHubName, false) { }
            public CoreHubReceiver(string aKey, string aHubPath, bool aViewerOnly)
            {
                _hubName = aKey;
                _hubPath = aHubPath;
                _viewerOnly = aViewerOnly;
            }

            public bool IsConnected { get { return _connected; } }
            public string Transport { get { var lProbe = _probe; if (!_connected || lProbe == null) return "not connected"; string lFailure = lProbe.Failure ?? _directFailure; return (lProbe.Transport ?? "unknown") + " (" + (_direct ? "direct" : "negotiated") + ", " + _connectMs + " ms" + (lFailure == null ? string.Empty : "; " + lFailure) + ")"; } }

            public void Start(ConnectedUser aConnectedUser, int aClubId, Action<string> aOnMessage, Action<string> aLog)
            {
                Stop();
                _cu = aConnectedUser;
                _baseUrl = null;
                _clubId = aClubId;
                _onMessage = aOnMessage;
                _log = aLog;
                _stopping = false;
                Connect();
            }

            // For the relay: connects to a complete URL.
            public void StartUrl(string aUrl, Action<string> aLog)
            {
                Stop();
                _cu = null;
                _baseUrl = null;
                _fullUrl = aUrl;
                _clubId = 0;
                _onMessage = null;
                _log = aLog;
                _stopping = false;
                Connect();
            }

            public void StartStandalone(string aBaseUrl, int aClubId, Action<string> aLog)
            {
                Stop();
                _cu = null;
                _baseUrl = aBaseUrl.TrimEnd('/');
                _clubId = aClubId;
                _onMessage = null;
                _log = aLog;
                _stopping = false;
                Connect();
            }

            public void Stop()
            {
                _stopping = true;
                try { _reconnectTimer?.Dispose(); } catch { }
                _reconnectTimer = null;
                Cleanup();
            }

            private void Connect()
            {
                new Thread(ConnectWorker) { IsBackground = true, Name = "CoreSignalR-" + _hubName }.Start();
            }

            private void ConnectWorker()
            {
                try
                {
                    string lBase = _baseUrl ?? string.Empty;
                    // The club's own web_baseurl_core first, then the general one.
                    if (lBase.Length == 0 && _fullUrl == null && _cu != null)
                    {
                        lBase = _cu.GetParameterValue("web_baseurl_core", _clubId).TrimEnd('/');
                        if (lBase.Length == 0) lBase = _cu.GetParameterValue("web_baseurl_core", 0).TrimEnd('/');
                    }
                    if (lBase.Length == 0 && _fullUrl == null) { Log("CoreSignalR skipped: no web_baseurl_core for club " + _clubId); return; }

                    string lKind = _viewerOnly ? KindViewer : (ClientKind ?? KindTorveNo);
                    string lUrl = _fullUrl ?? (lBase + "/" + _hubPath + "?owner=" + Uri.EscapeDataString(_clubId.ToString()) + "&client=" + Uri.EscapeDataString(_cu?.ComputerName ?? System.Environment.MachineName) + "&kind=" + Uri.EscapeDataString(lKind));
                    Log("CoreSignalR connecting to " + lUrl + " for club " + _clubId);

                    // Direct WebSockets skip negotiation; when they fail within the timeout the connection negotiates instead.
                    bool lDirect = !_noDirect;
                    Stopwatch lWatch = Stopwatch.StartNew();
                    _hub = BuildHub(lUrl, lDirect);
                    if (lDirect && !StartDirect(_hub))
                    {
                        // A timed out attempt leaves its connection running in the background, which would come up behind our back.
                        Cleanup();
                        lDirect = false;
                        lWatch.Restart();
                        _hub = BuildHub(lUrl, false);
                    }
                    if (!lDirect) _hub.StartAsync().Wait();
                    // Once a negotiated connection settles on something other than WebSockets, later connects skip the direct attempt.
                    if (!lDirect && _probe?.Transport != null && _probe.Transport != "WebSockets") _noDirect = true;
                    _direct = lDirect;
                    _connectMs = (int)lWatch.ElapsedMilliseconds;
                    // The relay link does not join a club.
                    if (_fullUrl == null)
                        _hub.InvokeAsync("joinClub", _clubId.ToString()).Wait();
                    _connected = true;
                    Log("CoreSignalR connected, joinClub(" + _clubId + ") on " + _hubName + " - " + Transport);
                }
                catch (Exception ex)
                {
                    Log("CoreSignalR connect failed on " + _hubName + ": " + ex.Message);
                    ScheduleReconnect();
                }
            }

            // Direct WebSockets, bounded by DirectTimeoutMs.
            private bool StartDirect(HubConnection aHub)
            {
                try
                {
                    using (var lCancel = new CancellationTokenSource(DirectTimeoutMs))
                        aHub.StartAsync(lCancel.Token).Wait();
                    _directFailure = null;
                    return true;
                }
                catch (Exception ex)
                {
                    _directFailure = "direct WebSockets failed: " + ex.GetBaseException().Message;
                    Log("CoreSignalR direct WebSockets failed on " + _hubName + ", negotiating instead: " + ex.GetBaseException().Message);
                    return false;
                }
            }

            private HubConnection BuildHub(string aUrl, bool aDirect)
            {
                // Automatic reconnect backs off up to 15 s; ScheduleReconnect retries once that gives up.
                var lBuilder = new HubConnectionBuilder().WithUrl(aUrl, lOptions => { if (aDirect) { lOptions.SkipNegotiation = true; lOptions.Transports = HttpTransportType.WebSockets; } }).WithAutomaticReconnect(new[] { TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(15) });
                if (_fullUrl != null) lBuilder.AddMessagePackProtocol(); // the relay speaks MessagePack
                // The transport chosen only shows in SignalR's logging, so a probe listens there.
                var lProbe = new TransportProbe();
                _probe = lProbe;
                lBuilder.ConfigureLogging(lLogging => { lLogging.SetMinimumLevel(LogLevel.Debug); lLogging.AddProvider(lProbe); });
                var lHub = lBuilder.Build();
                if (!_viewerOnly)
                {
                    lHub.On<string, string>("addMessage", OnAddMessage);
                    lHub.On<string, string, string>("Command", OnCommand);
                }
                lHub.On<string, string>("Frame", OnFrame);
                lHub.On<string, byte[]>("FrameBytes", OnFrameBytes);
                lHub.Closed += Hub_Closed;
                lHub.Reconnecting += Hub_Reconnecting;
                lHub.Reconnected += Hub_Reconnected;
                return lHub;
            }

            private void Cleanup()
            {
                var lHub = _hub;
                _hub = null;
                _connected = false;
                if (lHub == null) return;
                try { lHub.Closed -= Hub_Closed; } catch { }
                try { lHub.Reconnecting -= Hub_Reconnecting; } catch { }
                try { lHub.Reconnected -= Hub_Reconnected; } catch { }
                try { lHub.StopAsync().Wait(2000); } catch { }
                try { lHub.DisposeAsync().AsTask().Wait(2000); } catch { }
            }

            private void ScheduleReconnect()
            {
                if (_stopping) return;
                try { _reconnectTimer?.Dispose(); } catch { }
                _reconnectTimer = new Timer(_ =>
                {
                    if (_stopping || _connected) return;
                    Cleanup();
                    Connect();
                }, null, ReconnectDelayMs, Timeout.Infinite);
            }

            private Task Hub_Reconnecting(Exception ex)
            {
                _connected = false;
                Log("CoreSignalR reconnecting on " + _hubName + (ex == null ? "" : ": " + ex.Message));
                return Task.CompletedTask;
            }

            private Task Hub_Closed(Exception ex)
            {
                _connected = false;
                Log("CoreSignalR connection closed on " + _hubName + (ex == null ? "" : ": " + ex.Message));
                ScheduleReconnect();
                return Task.CompletedTask;
            }

            private async Task Hub_Reconnected(string connectionId)
            {
                var lHub = _hub;
                if (lHub == null) return;
                try
                {
                    if (_fullUrl == null)
                        await lHub.InvokeAsync("joinClub", _clubId.ToString()).ConfigureAwait(false);
                    _connected = true;
                }
                catch (Exception ex)
                {
                    _connected = false;
                    Log("CoreSignalR rejoin failed on " + _hubName + ": " + ex.Message);
                    ScheduleReconnect();
                }
            }

            // Frames are passed on to FrameHandler.
            private void OnFrame(string aFrom, string aPayload)
            {
                try { CoreSignalRService.FrameHandler?.Invoke(aFrom, aPayload); }
                catch (Exception ex) { Log("CoreSignalR frame from " + aFrom + " failed: " + ex.Message); }
            }

            public bool SendFrame(string aToClient, string aToKind, string aPayload)
            { return SendFrameAsync(aToClient, aToKind, aPayload) != null; }
            public Task SendFrameAsync(string aToClient, string aToKind, string aPayload)
            {
                var lHub = _hub;
                if (lHub == null || !_connected) return null;
                try { return lHub.InvokeAsync("SendFrame", aToClient, aToKind, aPayload); }
                catch (Exception ex) { Log("CoreSignalR SendFrame failed: " + ex.Message); return null; }
            }

            public bool SendFrameBytes(string aToClient, string aToKind, byte[] aPayload)
            { return SendFrameBytesAsync(aToClient, aToKind, aPayload) != null; }
            public Task SendFrameBytesAsync(string aToClient, string aToKind, byte[] aPayload)
            {
                var lHub = _hub;
                if (lHub == null || !_connected) return null;
                try { return lHub.InvokeAsync("SendFrameBytes", aToClient, aToKind, aPayload); }
                catch (Exception ex) { Log("CoreSignalR SendFrameBytes failed: " + ex.Message); return null; }
            }

            private void OnFrameBytes(string aFrom, byte[] aPayload)
            {
                try { CoreSignalRService.FrameBytesHandler?.Invoke(aFrom, aPayload); }
                catch (Exception ex) { Log("CoreSignalR frame bytes from " + aFrom + " failed: " + ex.Message); }
            }

            // A command from Core; the handler's answer is returned, empty when it gives none.
            private string OnCommand(string aType, string aData)
            {
                Log("CoreSignalR command received: " + aType);
                tCommandLink = _hubName;
                try
                {
                    var lHandler = CoreSignalRService.CommandHandler;
                    if (lHandler == null) return "No command handler on this client";
                    return lHandler(aType, aData) ?? string.Empty;
                }
                catch (Exception ex) { Log("CoreSignalR command " + aType + " failed: " + ex.Message); return "ERROR: " + ex.Message; }
            }

            private void OnAddMessage(string aFrom, string aData)
            {
                try { _onMessage?.Invoke(aData ?? string.Empty); }
                catch (Exception ex) { Log("CoreSignalR message dispatch failed on " + _hubName + ": " + ex.Message); }
            }

            private void Log(string aText)
            {
                try { _log?.Invoke(aText); } catch { }
            }
        }

        // SignalR publishes no transport event, but it logs what it settled on - this probe watches for that line,
        // and records the error when starting a transport fails.
        private sealed class TransportProbe : ILoggerProvider, ILogger
        {
            private const string ConnectionCategory = "Microsoft.AspNetCore.Http.Connections.Client.HttpConnection";
            public volatile string Transport;
            public volatile string Failure;
            public ILogger CreateLogger(string aCategoryName) { return aCategoryName == ConnectionCategory ? this : NullLogger.Instance; }
            public bool IsEnabled(LogLevel aLogLevel) { return aLogLevel >= LogLevel.Debug; }
            public IDisposable BeginScope<TState>(TState aState) { return null; }
            public void Log<TState>(LogLevel aLogLevel, EventId aEventId, TState aState, Exception aException, Func<TState, Exception, string> aFormatter)
            {
                try
                {
                    switch (aEventId.Name)
                    {
                        case "Starting": Transport = null; Failure = null; break;
                        case "TransportStarted": Transport = Value(aState, "Transport"); break;
                        case "ErrorStartingTransport": Failure = Value(aState, "Transport") + " failed: " + aException?.GetBaseException().Message; break;
                        case "WebSocketsNotSupportedByOperatingSystem": Failure = "WebSockets not supported by this Windows"; break;
                    }
                }
                catch { }
            }
            private static string Value<TState>(TState aState, string aName)
            {
                if (aState is IEnumerable<KeyValuePair<string, object>> lState) foreach (var lPair in lState) if (lPair.Key == aName) return lPair.Value?.ToString();
                return null;
            }
            public void Dispose() { }
        }
    }
}
