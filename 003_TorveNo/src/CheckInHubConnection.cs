/*
 * Keeps a SignalR client connected to the check-in hub for one club and forwards each received
 * "addMessage" payload to the callback given to the constructor. Start and Stop bump a shared
 * generation counter under _lock. Every connect thread, timer and hub event carries the generation
 * it was made for and drops out once that no longer matches, so work from a replaced or stopped
 * connection cannot touch the current one. Short outages are left to the client's automatic
 * reconnect. After a failed connect, a final close or a failed rejoin, a one-shot timer rebuilds
 * the hub 10 seconds later under a new generation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Drabezo.TorveNo.BusinessLayer;
using Microsoft.AspNetCore.SignalR.Client;

namespace TorveNo
{
	/// <summary>
	/// Remote check-in over the "myHubCheckin" SignalR hub: connects with owner=&lt;clubId&gt;,
	/// client=&lt;computer name&gt; and kind=cp, joins the club and relays the data of every
	/// "addMessage" event to the message callback. Reconnects after a failure or a close.
	/// </summary>
	internal sealed class CheckInHubConnection : IDisposable
	{
		public const string HubName = "myHubCheckin";
		private const int ReconnectDelayMs = 10000;

		private readonly Action<string> _onMessage;
		private HubConnection _hub;
		private ConnectedUser _user;
		private int _clubId;
		/// <summary>
		/// Incremented only while _lock is held, but read without it in the event handlers, hence
		/// volatile. A mismatch with a captured value marks that work as stale.
		/// </summary>
		private volatile int _generation;
		private volatile bool _connected;
		private Timer _reconnectTimer;
		private readonly object _lock = new object();
		/// <summary>
		/// Starts true, so a new instance reports disconnected and ignores events until Start runs.
		/// </summary>
		private volatile bool _stopping = true;

		public CheckInHubConnection(Action<string> aOnMessage)
		{
			_onMessage = aOnMessage;
		}

		/// <summary>
		/// Becomes true only after joinClub has succeeded, not as soon as the transport opens.
		/// </summary>
		public bool IsConnected { get { return _connected; } }

		public void Start(ConnectedUser aUser, int aClubId)
		{
			if (aUser == null) return;
			int lGeneration;
			lock (_lock)
			{
				// StopCore bumps the generation once and the line below bumps it again, so the new
				// connect's number differs from every earlier one.
				StopCore();
				_user = aUser;
				_clubId = aClubId;
				_stopping = false;
				lGeneration = ++_generation;
			}
			Connect(lGeneration);
		}

		public void Stop()
		{
			lock (_lock) StopCore();
		}

		public void Dispose()
		{
			Stop();
		}

		/// <summary>Bumps the generation (orphaning pending connects/reconnects) and closes the hub.</summary>
		private void StopCore()
		{
			_stopping = true;
			_generation++;
			_connected = false;
			try { _reconnectTimer?.Dispose(); } catch { }
			_reconnectTimer = null;
			HubConnection lHub = _hub;
			_hub = null;
			Close(lHub);
		}

		private static void Close(HubConnection aHub)
		{
			if (aHub == null) return;
			// Stopping and disposing run on the thread pool and are not awaited, so callers
			// holding _lock do not wait on network shutdown. Their errors are swallowed.
			Task.Run(async () =>
			{
				try { await aHub.StopAsync().ConfigureAwait(false); } catch { }
				try { await aHub.DisposeAsync().ConfigureAwait(false); } catch { }
			});
		}

		private void Connect(int aGeneration)
		{
			// A dedicated background thread is used because ConnectWorker blocks with Wait().
			// Being a background thread, it does not keep the process alive.
			new Thread(() => ConnectWorker(aGeneration))
			{
				IsBackground = true,
				Name = "CoreSignalR-" + HubName
			}.Start();
		}

		private void ConnectWorker(int aGeneration)
		{
			HubConnection lHub = null;
			try
			{
				ConnectedUser lUser;
				int lClubId;
				lock (_lock)
				{
					if (_stopping || aGeneration != _generation) return;
					lUser = _user;
					lClubId = _clubId;
				}
				// base url at club level first, then the global default
				string lBaseUrl = (lUser.GetParameterValue("web_baseurl_core", lClubId) ?? string.Empty).TrimEnd('/');
				if (lBaseUrl.Length == 0)
					lBaseUrl = (lUser.GetParameterValue("web_baseurl_core", 0) ?? string.Empty).TrimEnd('/');
				if (lBaseUrl.Length == 0)
				{
					Log("CoreSignalR skipped: no web_baseurl_core for club " + lClubId);
					return;
				}
				string lUrl = lBaseUrl + "/" + HubName
					+ "?owner=" + Uri.EscapeDataString(lClubId.ToString())
					+ "&client=" + Uri.EscapeDataString(lUser.ComputerName ?? Environment.MachineName)
					+ "&kind=cp";
				Log("CoreSignalR connecting to " + lUrl + " for club " + lClubId);

				// Automatic reconnect makes ten attempts after 0, 1, 2, 3, 5, 5, 10, 10, 10 and 15
				// seconds (61 seconds in all). Once these run out the hub raises Closed, and
				// OnClosed takes over.
				lHub = new HubConnectionBuilder()
					.WithUrl(lUrl)
					.WithAutomaticReconnect(new[]
					{
						TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(5),
						TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10),
						TimeSpan.FromSeconds(15)
					})
					.Build();
				HubConnection lThisHub = lHub;

				// The sender argument is ignored; only the data string is passed on.
				lHub.On<string, string>("addMessage", (aFrom, aData) => OnAddMessage(aGeneration, aData));
				lHub.Closed += ex => OnClosed(lThisHub, aGeneration, ex);
				lHub.Reconnecting += ex => OnReconnecting(aGeneration, ex);
				lHub.Reconnected += id => OnReconnected(lThisHub, aGeneration);

				// publish the hub (under the lock) BEFORE connecting, so OnAddMessage sees it;
				// a connect that was orphaned (Stop/Start in the meantime) gets closed instead.
				lock (_lock)
				{
					if (_stopping || aGeneration != _generation) { Close(lHub); return; }
					_hub = lHub;
				}

				// Wait wraps failures in an AggregateException, which is why the catch logs the
				// inner exception's message first.
				lHub.StartAsync().Wait();
				lHub.InvokeAsync("joinClub", lClubId.ToString()).Wait();
				// If Stop or Start ran during the handshake, StopCore has already closed this
				// published hub, so the flag stays false.
				lock (_lock) { if (_stopping || aGeneration != _generation) return; _connected = true; }
				Log("CoreSignalR connected, joinClub(" + lClubId + ") on " + HubName);
			}
			catch (Exception ex)
			{
				Log("CoreSignalR connect failed on " + HubName + ": " + (ex.InnerException?.Message ?? ex.Message));
				lock (_lock)
				{
					if (_stopping || aGeneration != _generation) return;
					// _hub is cleared only when it still points at this attempt's hub. Either way
					// the failed hub is closed before a retry is queued.
					if (ReferenceEquals(_hub, lHub)) { _hub = null; Close(lHub); }
					else if (lHub != null) Close(lHub);
					ScheduleReconnect(aGeneration);
				}
			}
		}

		private void ScheduleReconnect(int aGeneration)
		{
			// Called only with _lock held, which guards _reconnectTimer. The timer fires once
			// after ReconnectDelayMs and does not repeat.
			if (_stopping || aGeneration != _generation) return;
			try { _reconnectTimer?.Dispose(); } catch { }
			_reconnectTimer = new Timer(_ =>
			{
				int lNewGeneration;
				lock (_lock)
				{
					// A connection that recovered in the meantime makes the retry unnecessary.
					// Otherwise the old hub is dropped and a new generation starts, so that hub's
					// late events are ignored.
					if (_stopping || aGeneration != _generation || _connected) return;
					try { _reconnectTimer?.Dispose(); } catch { }
					_reconnectTimer = null;
					HubConnection lHub = _hub;
					_hub = null;
					Close(lHub);
					lNewGeneration = ++_generation;
				}
				Connect(lNewGeneration);
			}, null, ReconnectDelayMs, Timeout.Infinite);
		}

		private Task OnReconnecting(int aGeneration, Exception ex)
		{
			// Only the flag is cleared here; the client library keeps retrying on its own
			// schedule.
			if (aGeneration == _generation) _connected = false;
			Log("CoreSignalR reconnecting on " + HubName + (ex == null ? string.Empty : ": " + ex.Message));
			return Task.CompletedTask;
		}

		private Task OnClosed(HubConnection aHub, int aGeneration, Exception ex)
		{
			lock (_lock)
			{
				// ignore closes of stale (replaced) hubs and of deliberately stopped connections
				if (_stopping || aGeneration != _generation || !ReferenceEquals(_hub, aHub)) return Task.CompletedTask;
				_connected = false;
				Log("CoreSignalR connection closed on " + HubName + (ex == null ? string.Empty : ": " + ex.Message));
				ScheduleReconnect(aGeneration);
			}
			return Task.CompletedTask;
		}

		/// <summary>SignalR automatic reconnect completed: rejoin the club.</summary>
		private async Task OnReconnected(HubConnection aHub, int aGeneration)
		{
			int lClubId;
			lock (_lock)
			{
				if (_stopping || aGeneration != _generation || !ReferenceEquals(_hub, aHub)) return;
				lClubId = _clubId;
			}
			try
			{
				// _connected stays false until this rejoin succeeds. A failure falls back to the
				// 10-second rebuild.
				await aHub.InvokeAsync("joinClub", lClubId.ToString()).ConfigureAwait(false);
				if (aGeneration == _generation && !_stopping) _connected = true;
			}
			catch (Exception ex)
			{
				Log("CoreSignalR rejoin failed on " + HubName + ": " + ex.Message);
				lock (_lock)
				{
					if (_stopping || aGeneration != _generation) return;
					_connected = false;
					ScheduleReconnect(aGeneration);
				}
			}
		}

		private void OnAddMessage(int aGeneration, string aData)
		{
			// Events from stale or stopped hubs are dropped. Callback exceptions are logged so
			// they do not propagate into the SignalR client.
			if (_stopping || aGeneration != _generation) return;
			try { _onMessage?.Invoke(aData ?? string.Empty); }
			catch (Exception ex) { Log("CoreSignalR message dispatch failed on " + HubName + ": " + ex.Message); }
		}

		private static void Log(string aText)
		{
			// Logging failures are swallowed so they cannot break connection handling.
			try { DebugLog.Info(aText, "CheckInHub"); } catch { }
		}
	}
}
