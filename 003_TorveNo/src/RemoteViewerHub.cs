/*
 * Keeps one SignalR hub connection that receives remote-viewer frames and sends frames out. Start
 * and Stop bump a generation counter under a lock. Each connect attempt runs on its own background
 * thread and carries the generation it began with; every handler, timer and worker compares it
 * with the current value, so work from a replaced connection is dropped. The hub's automatic
 * reconnect handles short drops. When that gives up, or a first connect or club rejoin fails, a
 * one-shot timer closes the old hub and connects afresh under a new generation. Incoming frames go
 * to the session or file-transfer windows, and sends use the current hub only while it is
 * connected.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;

namespace TorveNo
{
    /// <summary>
    /// SignalR link for remote-viewer frame traffic.
    /// Auto-reconnect plus a reconnect timer keep the link alive through network blips and sleep.
    /// </summary>
    internal sealed class RemoteViewerHub
    {
        /// <summary>
        /// Wait before a fresh connect after a failed attempt or closed link; the timer fires once
        /// and does not repeat.
        /// </summary>
        private const int ReconnectDelayMs = 10000;

        /// <summary>
        /// Static, so it is shared by every instance: after one MessagePack attempt fails, all
        /// later builds use JSON.
        /// </summary>
        private static volatile bool _noMessagePack;

        private readonly string _key;
        /// <summary>
        /// Called again on every connect attempt, so a changed URL is picked up on the next
        /// reconnect.
        /// </summary>
        private readonly Func<string> _url;
        private readonly int _clubId;
        private readonly bool _relay;
        private HubConnection _hub;
        /// <summary>
        /// Incremented by Start, StopCore and the reconnect timer; a captured value that no longer
        /// matches marks its callback as stale.
        /// </summary>
        private volatile int _generation;
        private volatile bool _connected;
        private volatile bool _connecting;
        private Timer _reconnectTimer;
        private readonly object _lock = new object();
        /// <summary>
        /// Starts true so that no connect or reconnect proceeds until Start is called.
        /// </summary>
        private volatile bool _stopping = true;

        public RemoteViewerHub(string aKey, Func<string> aUrl, int aClubId, bool aRelay)
        {
            _key      = aKey;
            _url      = aUrl;
            _clubId   = aClubId;
            _relay    = aRelay;
        }

        public bool IsConnected  => _connected;
        public bool IsConnecting => _connecting;

        /// <summary>
        /// Tears down any existing link first, so calling Start twice leaves one connection; the
        /// generation is taken under the lock, and the thread start happens outside it.
        /// </summary>
        public void Start()
        {
            int lGeneration;
            lock (_lock)
            {
                StopCore();
                _stopping = false;
                lGeneration = ++_generation;
            }
            Connect(lGeneration);
        }

        public void Stop()
        {
            lock (_lock)
            {
                StopCore();
            }
        }

        /// <summary>
        /// Callers must hold _lock. Bumping the generation makes any in-flight worker, handler or
        /// timer of the old link bail out at its next check.
        /// </summary>
        private void StopCore()
        {
            _stopping = true;
            _generation++;
            _connected = false;
            _connecting = false;
            try { _reconnectTimer?.Dispose(); } catch { }
            _reconnectTimer = null;
            HubConnection lHub = _hub;
            _hub = null;
            Close(lHub);
        }

        /// <summary>
        /// Stops and disposes on the thread pool so a caller holding _lock does not wait on the
        /// network; errors are swallowed.
        /// </summary>
        private static void Close(HubConnection aHub)
        {
            if (aHub == null)
                return;

            Task.Run(async () =>
            {
                try { await aHub.StopAsync().ConfigureAwait(false); } catch { }
                try { await aHub.DisposeAsync().ConfigureAwait(false); } catch { }
            });
        }

        private void Connect(int aGeneration)
        {
            // Set before the thread starts so IsConnecting reads true at once.
            _connecting = true;
            new Thread(() => ConnectWorker(aGeneration))
            {
                IsBackground = true,
                Name = "RemoteViewer-" + _key
            }.Start();
        }

        /// <summary>
        /// Re-checks the generation before publishing the hub in _hub and again after it starts. If
        /// Stop runs during the blocking StartAsync, StopCore closes the hub and this worker does
        /// not mark it connected.
        /// </summary>
        private void ConnectWorker(int aGeneration)
        {
            HubConnection lHub = null;
            bool lMessagePack = false;
            try
            {
                try
                {
                    lock (_lock)
                    {
                        if (_stopping || aGeneration != _generation)
                            return;
                    }

                    // An empty URL ends the attempt without scheduling a retry; only a later Start
                    // tries again.
                    string lUrl = _url();
                    if (string.IsNullOrEmpty(lUrl))
                    {
                        Log("viewer link skipped: no web_baseurl_core (" + _key + ")");
                        _connecting = false;
                        return;
                    }

                    Log("viewer link connecting to " + lUrl);
                    // Ten built-in retries with delays from 0 to 15 seconds; after the last one
                    // the hub raises Closed and OnClosed falls back to the timer.
                    IHubConnectionBuilder lBuilder = new HubConnectionBuilder()
                        .WithUrl(lUrl)
                        .WithAutomaticReconnect(new[]
                        {
                            TimeSpan.Zero,
                            TimeSpan.FromSeconds(1),
                            TimeSpan.FromSeconds(2),
                            TimeSpan.FromSeconds(3),
                            TimeSpan.FromSeconds(5),
                            TimeSpan.FromSeconds(5),
                            TimeSpan.FromSeconds(10),
                            TimeSpan.FromSeconds(10),
                            TimeSpan.FromSeconds(10),
                            TimeSpan.FromSeconds(15)
                        });

                    // MessagePack is tried only for relay links, and only until some MessagePack
                    // attempt has failed.
                    if (_relay && !_noMessagePack)
                        lMessagePack = TryAddMessagePack(lBuilder);

                    lHub = lBuilder.Build();
                    lHub.On<string, string>("Frame", (aFrom, aPayload) => OnFrame(aGeneration, aFrom, aPayload));
                    lHub.On<string, byte[]>("FrameBytes", (aFrom, aPayload) => OnFrameBytes(aGeneration, aFrom, aPayload));

                    // Captured so the handlers can tell whether the hub raising the event is still
                    // the one in _hub.
                    HubConnection lThisHub = lHub;
                    lHub.Closed       += ex => OnClosed(lThisHub, aGeneration, ex);
                    lHub.Reconnecting += ex => OnReconnecting(aGeneration, ex);
                    lHub.Reconnected  += id => OnReconnected(lThisHub, aGeneration);

                    lock (_lock)
                    {
                        if (_stopping || aGeneration != _generation)
                        {
                            Close(lHub);
                            return;
                        }
                        // Published before StartAsync so that StopCore can close a hub that is
                        // still starting.
                        _hub = lHub;
                    }

                    // Blocks this background thread. Non-relay links must also join the club
                    // before they count as connected.
                    lHub.StartAsync().Wait();
                    if (!_relay)
                        lHub.InvokeAsync("joinClub", _clubId.ToString()).Wait();

                    lock (_lock)
                    {
                        if (_stopping || aGeneration != _generation)
                            return;
                        _connected = true;
                        _connecting = false;
                    }

                    Log("viewer link connected (" + _key + (lMessagePack ? ", MessagePack" : ", JSON") + ")");
                }
                catch (Exception ex)
                {
                    Log("viewer link connect failed (" + _key + "): " + (ex.InnerException?.Message ?? ex.Message));
                    // Any failure on a MessagePack attempt switches all later attempts to JSON,
                    // whatever the actual cause.
                    if (lMessagePack)
                        _noMessagePack = true;

                    lock (_lock)
                    {
                        if (_stopping || aGeneration != _generation)
                            return;

                        // The failed hub is closed whether or not it was published, and a timed
                        // retry is queued.
                        if (_hub == lHub)
                        {
                            _hub = null;
                            Close(lHub);
                        }
                        else if (lHub != null)
                        {
                            Close(lHub);
                        }
                        ScheduleReconnect(aGeneration);
                    }
                }
            }
            finally
            {
                // Cleared only if no newer generation has begun, so a newer attempt's connecting
                // state is not overwritten.
                if (aGeneration == _generation)
                    _connecting = false;
            }
        }

        /// <summary>
        /// Loads the MessagePack protocol extension by reflection, so the package is optional.
        /// Returns false if the type or the one-parameter method is missing or the call throws.
        /// </summary>
        private bool TryAddMessagePack(IHubConnectionBuilder aBuilder)
        {
            try
            {
                Type lType = Type.GetType("Microsoft.Extensions.DependencyInjection.MessagePackProtocolDependencyInjectionExtensions, Microsoft.AspNetCore.SignalR.Protocols.MessagePack", false);
                MethodInfo lMethod = lType?.GetMethods()
                    .FirstOrDefault(m => m.Name == "AddMessagePackProtocol" && m.GetParameters().Length == 1);
                if (lMethod == null)
                    return false;

                // A generic extension is closed over IHubConnectionBuilder before it is invoked.
                if (lMethod.IsGenericMethodDefinition)
                    lMethod = lMethod.MakeGenericMethod(typeof(IHubConnectionBuilder));

                lMethod.Invoke(null, new object[] { aBuilder });
                return true;
            }
            catch (Exception ex)
            {
                Log("viewer link: MessagePack not available, JSON (" + (ex.InnerException?.Message ?? ex.Message) + ")");
                return false;
            }
        }

        /// <summary>
        /// Callers hold _lock. Replaces any pending timer. The callback re-checks under the lock
        /// and skips if the link has come back; otherwise it closes the old hub and connects under
        /// a new generation.
        /// </summary>
        private void ScheduleReconnect(int aGeneration)
        {
            if (_stopping || aGeneration != _generation)
                return;

            try { _reconnectTimer?.Dispose(); } catch { }
            _reconnectTimer = new Timer(_ =>
            {
                int lGeneration;
                lock (_lock)
                {
                    if (_stopping || aGeneration != _generation || _connected)
                        return;

                    try { _reconnectTimer?.Dispose(); } catch { }
                    _reconnectTimer = null;
                    HubConnection lOld = _hub;
                    _hub = null;
                    Close(lOld);
                    lGeneration = ++_generation;
                }
                Connect(lGeneration);
            }, null, ReconnectDelayMs, Timeout.Infinite);
        }

        private Task OnReconnecting(int aGeneration, Exception ex)
        {
            // While automatic reconnect runs, sends return null until Reconnected or a new connect
            // sets _connected again.
            if (aGeneration == _generation)
                _connected = false;
            Log("viewer link reconnecting (" + _key + ")" + (ex == null ? string.Empty : ": " + ex.Message));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Raised when automatic reconnect is exhausted or the link closes. It is ignored for a
        /// stopped link or a hub that has already been replaced.
        /// </summary>
        private Task OnClosed(HubConnection aHub, int aGeneration, Exception ex)
        {
            lock (_lock)
            {
                if (_stopping || aGeneration != _generation || _hub != aHub)
                    return Task.CompletedTask;

                _connected = false;
                Log("viewer link closed (" + _key + ")" + (ex == null ? string.Empty : ": " + ex.Message));
                ScheduleReconnect(aGeneration);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Non-relay links rejoin their club before they are marked connected again; a failed
        /// rejoin falls back to the timed reconnect.
        /// </summary>
        private async Task OnReconnected(HubConnection aHub, int aGeneration)
        {
            lock (_lock)
            {
                if (_stopping || aGeneration != _generation || _hub != aHub)
                    return;
            }

            try
            {
                if (!_relay)
                    await aHub.InvokeAsync("joinClub", _clubId.ToString()).ConfigureAwait(false);

                if (aGeneration == _generation && !_stopping)
                    _connected = true;
            }
            catch (Exception ex)
            {
                Log("viewer link rejoin failed (" + _key + "): " + ex.Message);
                lock (_lock)
                {
                    if (_stopping || aGeneration != _generation)
                        return;
                    _connected = false;
                    ScheduleReconnect(aGeneration);
                }
            }
        }

        /// <summary>
        /// Frames from stale generations are dropped; routing errors are logged rather than passed
        /// back to the hub.
        /// </summary>
        private void OnFrame(int aGeneration, string aFrom, string aPayload)
        {
            if (_stopping || aGeneration != _generation)
                return;
            try
            {
                RemoteSessionWindow.RouteFrame(aFrom, aPayload);
            }
            catch (Exception ex)
            {
                Log("frame from " + aFrom + " failed: " + ex.Message);
            }
        }

        private void OnFrameBytes(int aGeneration, string aFrom, byte[] aPayload)
        {
            if (_stopping || aGeneration != _generation)
                return;
            try
            {
                // Byte 0 tells a file frame (FileTransfer.FrameKind) from a screen frame.
                if (aPayload != null && aPayload.Length > 0 && aPayload[0] == Helpers.FileTransfer.FrameKind
                    && RemoteFileTransferWindow.RouteFrameBytes(aFrom, aPayload)) return;
                // Also reached for null or empty payloads and for file-kind frames that the
                // file-transfer window declined.
                RemoteSessionWindow.RouteFrameBytes(aFrom, aPayload);
            }
            catch (Exception ex)
            {
                Log("frame bytes from " + aFrom + " failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns null rather than a task when not connected or when the invoke throws
        /// synchronously, so callers must check for null before awaiting.
        /// </summary>
        public Task SendFrameAsync(string aTo, string aKind, string aPayload)
        {
            HubConnection lHub = _hub;
            if (lHub == null || !_connected)
                return null;
            try
            {
                return lHub.InvokeAsync("SendFrame", aTo, aKind, aPayload);
            }
            catch (Exception ex)
            {
                Log("SendFrame failed: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same contract as SendFrameAsync, for binary payloads.
        /// </summary>
        public Task SendFrameBytesAsync(string aTo, string aKind, byte[] aPayload)
        {
            HubConnection lHub = _hub;
            if (lHub == null || !_connected)
                return null;
            try
            {
                return lHub.InvokeAsync("SendFrameBytes", aTo, aKind, aPayload);
            }
            catch (Exception ex)
            {
                Log("SendFrameBytes failed: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Logging errors are swallowed so a failed log never breaks connection handling.
        /// </summary>
        private static void Log(string aText)
        {
            try
            {
                DebugLog.Info(aText, "ClubAssist");
            }
            catch
            {
            }
        }
    }
}
