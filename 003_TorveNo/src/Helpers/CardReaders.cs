/*
 * Turns the readers of a check-in station into events raised on the UI thread: serial barcode and
 * framed Mifare ports, ACR120 readers polled over USB or serial, and smart card readers. Start
 * wires these events to CardScanRouter, then opens each reader group, and installs a window hook
 * for device hot-plug messages; Stop undoes these steps in reverse. Serial data arrives on each
 * port's event thread, ACR120 readers are polled on a background thread under _mifareLock, and
 * smart card inserts arrive on each CardNative's own thread, so every path ends in Post. Hot-plug
 * messages schedule debounced reconnects of the affected group, and StatusLines and DeviceStatuses
 * report the current state, including port failures kept in _issues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.SmartCard;

namespace TorveNo.Helpers
{
    // Card readers: serial COM ports, USB and serial Mifare readers and smart card readers.
    internal sealed class CardReaders
    {
        /// <summary>
        /// Single shared instance that holds all the state below. Start must run before any event
        /// is delivered, because Post drops actions until _started is set.
        /// </summary>
        public static CardReaders Instance { get; } = new CardReaders();

        public string LastIdScanned { get; set; } = string.Empty;

        // Raised on the UI thread once per scanned code; source is the port or reader the code came from (e.g. "COM1").
        public event Action<string, string> Scanned;
        // Raised on the UI thread when a chip was read from a smart card.
        public event Action<string, string> ChipRead;
        // Raised on the UI thread when an Id card is placed on a smart card reader.
        public event Action<string> EidInserted;
        // Raised on the UI thread when a card is removed from a smart card reader.
        public event Action CardRemoved;

        /// <summary>
        /// Queues an action on the UI dispatcher without waiting for it, which lets the serial,
        /// poll and card event threads hand their results over. Before Start and after Stop the
        /// action is silently dropped, and an exception from BeginInvoke is swallowed.
        /// </summary>
        private void Post(Action aAction)
        {
            var dispatcher = _dispatcher;
            if (dispatcher == null || !_started) return;
            try { dispatcher.BeginInvoke(aAction); } catch { }
        }

        /// <summary>
        /// Blank or whitespace-only codes never reach listeners. A null source becomes an empty
        /// string, so handlers always get two non-null arguments.
        /// </summary>
        private void RaiseScanned(string aCode, string aSource)
        {
            if (string.IsNullOrWhiteSpace(aCode)) return;
            Post(() => Scanned?.Invoke(aCode, aSource ?? string.Empty));
        }

        /// <summary>
        /// Captured from the window in Start and read only by Post; it stays null until Start runs.
        /// </summary>
        private Dispatcher _dispatcher;
        /// <summary>
        /// True between Start and Stop. Post, TakeOverLate, the hot-plug timers and
        /// ReconnectSerialPorts check it so they can ignore work that arrives after shutdown.
        /// </summary>
        private bool _started;
        // Same code read twice inside this window is treated as one scan.
        private const int BarcodeRepeatMs = 3000;

        /// <summary>
        /// Five slots in a fixed order: index 0 is check-in (also handed to GateController and
        /// compared with the relay port), 1 is check-out, 2 is second check-out, 3 is second
        /// check-in and 4 is third check-in. ConnectSerialPorts, StatusLines and DeviceStatuses
        /// address the slots by these indexes. Each Role also serves as the key in _issues and as
        /// the prefix of log lines.
        /// </summary>
        private PortSlot[] _slots = new[] { new PortSlot { Role = "CHECK-IN" }, new PortSlot { Role = "CHECK-OUT" }, new PortSlot { Role = "2nd CHECK-OUT" }, new PortSlot { Role = "2nd CHECK-IN" }, new PortSlot { Role = "3rd CHECK-IN" } };
        // Bumped on every disconnect; a late open from an older configuration is discarded.
        private int _generation;
        /// <summary>
        /// Holds the last failure text per slot role, so there is at most one entry per slot. Fail
        /// sets it, a successful open removes it, and StatusLines lists what remains.
        /// </summary>
        private Dictionary<string, string> _issues = new Dictionary<string, string>();

        /// <summary>
        /// Per-port state. Barcode is both the buffer for a partial barcode and the lock shared by
        /// BarcodeReceived and ClosePort. LastCode and LastSeen feed the repeat filter. Handler is
        /// kept so ClosePort can detach exactly the delegate that Adopt attached.
        /// </summary>
        private sealed class PortSlot
        {
            public string Role;
            public SerialPort Port;
            public SerialDataReceivedEventHandler Handler;
            public readonly StringBuilder Barcode = new StringBuilder();
            public string LastCode = string.Empty;
            public DateTime LastSeen = DateTime.MinValue;
        }

        /// <summary>
        /// Handles of the ACR120 readers. The value -1000 means not open, and every check uses
        /// &gt;= 0, so a negative result from an open call also counts as closed. The poll thread
        /// reads them under _mifareLock.
        /// </summary>
        private int _usb1 = -1000;
        private int _usb2 = -1000;
        private int _serial1 = -1000;
        private int _serial2 = -1000;
        /// <summary>
        /// Last UID reported per reader, so a card lying on the reader is raised only once. A
        /// failed select empties it, so the next card is raised again, even if it is the same one.
        /// </summary>
        private string _lastUsb1 = string.Empty;
        private string _lastUsb2 = string.Empty;
        private string _lastSerial1 = string.Empty;
        private string _lastSerial2 = string.Empty;
        /// <summary>
        /// Port names the serial ACR120 readers were opened on; they are used as the event source
        /// of those scans.
        /// </summary>
        private string _serialPort1 = string.Empty;
        private string _serialPort2 = string.Empty;
        /// <summary>
        /// Poll interval of the Mifare thread. ConnectMifare replaces it with
        /// checkin_mifare_timer_ms when that value parses to a positive number.
        /// </summary>
        private int _mifareIntervalMs = 1200;

        /// <summary>
        /// Time of the last accepted read in MifareReceived. It starts at midnight of the day the
        /// instance is created, so the first read normally falls outside any configured gap.
        /// </summary>
        private DateTime _lastComPortStamp = DateTime.Today;

        /// <summary>
        /// These look up the running application on each access and yield null when it is absent or
        /// of another type, so every use below tolerates null.
        /// </summary>
        private static App App => System.Windows.Application.Current as App;
        private static ConnectedUser User => App?.ConnectedUser;
        private static ClientSettings Settings => App?.ClientSettings;

        private static string Param(string aName)
        {
            // Reads a parameter for the current club, using club id 0 when there is no club. A
            // missing user or any exception yields an empty string, so checks such as == "1"
            // simply fail.
            try { var u = User; return u?.GetParameterValue(aName, u.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { return string.Empty; }
        }

        private static void Log(string aText) => DebugLog.Info(aText, "Hardware");

        private void Fail(PortSlot aSlot, string aText, List<string> aFailures)
        {
            // Records the failure under the slot's role, adds it to the caller's list when one is
            // given, and logs it as a warning.
            _issues[aSlot.Role] = aText;
            aFailures?.Add(aText);
            DebugLog.Warn(aText, "Hardware");
        }

        // A reader that didn't open in time is taken into use once its driver returns, unless the configuration changed meanwhile.
        private void TakeOverLate(PortSlot aSlot, SerialPort aPort, Exception aError, int aGeneration, int aKind, Stopwatch aWatch)
        {
            // Runs on the UI thread through Post once a timed-out open has finished. A late error
            // only disposes the port, because Open already recorded the timeout as the slot's
            // issue. The generation check compares the value captured when Open started with the
            // current one. Any DisconnectSerialPorts in between bumped it, so a port from the old
            // configuration is closed instead of replacing whatever the slot holds now.
            if (aError != null)
            {
                DebugLog.Warn($"[{aSlot.Role}] {aPort.PortName} FAILED after {aWatch.ElapsedMilliseconds} ms: {aError.GetType().Name}: {aError.Message}", "Hardware");
                try { aPort.Dispose(); } catch { }
                return;
            }
            if (!_started || aGeneration != _generation)
            {
                Log($"[{aSlot.Role}] {aPort.PortName} closing again - opened after {aWatch.ElapsedMilliseconds} ms but the configuration changed in the meantime");
                try { if (aPort.IsOpen) aPort.Close(); } catch { }
                try { aPort.Dispose(); } catch { }
                return;
            }
            // Success clears the timeout issue that Open recorded, so status views stop reporting
            // this slot as failed.
            Adopt(aSlot, aPort, aKind);
            _issues.Remove(aSlot.Role);
            Log($"[{aSlot.Role}] {aPort.PortName} opened after {aWatch.ElapsedMilliseconds} ms - reader is in use now");
        }

        // A port is only taken over once it is actually open.
        private void Adopt(PortSlot aSlot, SerialPort aPort, int aKind)
        {
            // One second bounds the blocking ReadChar and ReadLine calls in ReadUntilCr and
            // MifareReceived. A timeout there ends the read as if no data had arrived.
            aPort.ReadTimeout = 1000;
            SerialDataReceivedEventHandler handler;
            // aKind picks the parser: 0 collects barcodes per slot, 1 reads framed Mifare codes
            // with a hex filter and a minimum gap, and any other value reads check-out codes
            // without either. The sender is cast back because SerialPort raises DataReceived on a
            // secondary thread with itself as the sender.
            if (aKind == 0) handler = (sender, e) => BarcodeReceived(aSlot, (SerialPort)sender);
            else if (aKind == 1) handler = (sender, e) => MifareReceived((SerialPort)sender);
            else handler = (sender, e) => CheckOutReceived((SerialPort)sender);
            // Handler and Port are stored only after the port is open and wired, so a non-null
            // Port in a slot means its open succeeded.
            aPort.DataReceived += handler;
            aSlot.Handler = handler;
            aSlot.Port = aPort;
        }

        /// <summary>
        /// Upper bound for the smart card arrays; readers listed after the sixth are ignored.
        /// </summary>
        private const int MaxSmartCardReaders = 6;

        // Reader list of the last smart card connect, so a reconnect only happens when it changed.
        private string[] _lastReaders;

        /// <summary>
        /// Retry plan of ReadUidViaApdu: 24 attempts, the first 8 followed by 25 ms pauses and the
        /// rest by 90 ms. A card that never answers therefore costs 8×25 + 16×90 = 1640 ms of
        /// sleeping, plus the time of the calls themselves.
        /// </summary>
        private const int ApduAttempts = 24;
        private const int ApduFastAttempts = 8;
        private const int ApduFastMs = 25;
        private const int ApduRetryMs = 90;

        // --- WM_DEVICECHANGE plumbing ---
        private const int WM_DEVICECHANGE = 0x0219;
        /// <summary>
        /// Standard Windows values: the device arrival and removal-complete codes carried in
        /// wParam, the device-interface broadcast type, and registration flags for a window
        /// recipient that wants every interface class.
        /// </summary>
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        private const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;
        /// <summary>
        /// Layout of both the registration filter and the device-interface broadcast header.
        /// dbcc_name stands for the first character of the variable-length name that follows the
        /// class guid.
        /// </summary>
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }
        /// <summary>
        /// Registers the window for WM_DEVICECHANGE broadcasts that match the filter; Stop releases
        /// the returned handle, which is kept in _deviceNotify.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr notificationFilter, int flags);
        [DllImport("user32.dll")]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);

        /// <summary>
        /// Window source that carries the WndProc hook. It is null until the hook is in place, and
        /// HookDeviceChanges checks this to avoid hooking twice.
        /// </summary>
        private HwndSource _source;
        private IntPtr _deviceNotify = IntPtr.Zero;
        /// <summary>
        /// Quiet time after the last hot-plug message before a smart card reconnect is tried; each
        /// new message restarts it.
        /// </summary>
        private const int SmartCardDebounceMs = 1500;
        private const int SmartCardMinIntervalMs = 10_000; // reconnects at most once every 10 s
        /// <summary>
        /// Longest time ConnectSmartCardsBounded blocks its caller while waiting for the worker.
        /// </summary>
        private const int SmartCardConnectTimeoutMs = 10_000;
        /// <summary>
        /// Holds 0 or 1 and is swapped with Interlocked, so only one smart card connect worker
        /// exists at a time, even after one has timed out.
        /// </summary>
        private int _smartCardConnectBusy;
        /// <summary>
        /// Set when ConnectSmartCards starts listing readers; SmartCardTimer_Tick measures the 10 s
        /// minimum interval from this time.
        /// </summary>
        private DateTime _lastSmartCardConnect = DateTime.MinValue;
        /// <summary>
        /// Both timers are created lazily on first use and run on the dispatcher of the thread that
        /// created them, so their ticks run there too.
        /// </summary>
        private DispatcherTimer _smartCardTimer;
        private DispatcherTimer _mifareTimer;

        public void Start(Window aWindow)
        {
            // A second Start, or a null window, does nothing. The dispatcher is set before any
            // device opens, because Post needs it for the first scan.
            if (_started || aWindow == null) return;
            _started = true;
            _dispatcher = aWindow.Dispatcher;

            // The router subscribes before any device opens, so no early scan is lost. Stop
            // removes the same four handlers.
            var router = CardScanRouter.Instance;
            Scanned += router.Route;
            ChipRead += router.RouteChip;
            EidInserted += router.RouteEid;
            CardRemoved += router.RouteCardRemoved;
            // This is a delegate rather than the port itself, so GateController reads the current
            // check-in port at each call: the newest port after a reconnect, or null while the
            // slot is closed.
            GateController.ReaderPort = () => _slots[0].Port;

            // Each step is wrapped separately, so one failing device group does not stop the
            // others. Serial ports start without an owner window, so their failures are only
            // logged. The smart card connect blocks for at most 10 s and connects whatever the
            // last reader list was.
            Step("ConnectCOMPorts", () => ConnectSerialPorts(null));
            Step("ConnectMiFare", ConnectMifare);
            Step("ConnectSmartCard", () => ConnectSmartCardsBounded(false));
            Step("InitIoWarrior", () => Log("IO unit: " + GateController.IoUnitInstalled));
            Step("RegisterHidNotification", () => HookDeviceChanges(aWindow));
        }

        // Runs a start-up device call and logs how long it took or why it failed.
        private static void Step(string aName, Action aStep)
        {
            // Exceptions are logged as warnings and swallowed, which keeps startup and timer ticks
            // going; the elapsed time is logged in both cases.
            var lStart = Stopwatch.StartNew();
            try { aStep(); Log($"{aName}: {lStart.ElapsedMilliseconds} ms"); }
            catch (Exception ex) { DebugLog.Warn($"{aName}: FAILED after {lStart.ElapsedMilliseconds} ms: {ex.Message}", "Hardware"); }
        }

        public void Stop()
        {
            // Clearing _started first makes pending Post calls, late port opens and timer ticks
            // give up. The hook is removed and the notification unregistered before any device
            // closes, so no reconnect is scheduled during teardown.
            if (!_started) return;
            _started = false;
            try { _source?.RemoveHook(WndProc); } catch { }
            _source = null;
            try { if (_deviceNotify != IntPtr.Zero) UnregisterDeviceNotification(_deviceNotify); } catch { }
            _deviceNotify = IntPtr.Zero;
            _smartCardTimer?.Stop();
            _mifareTimer?.Stop();
            // StopMifare waits up to 2 s for the poll thread and StopSmartCards up to 4 s for the
            // card shutdowns, so Stop can block its caller for several seconds.
            StopMifare();
            StopSmartCards();
            DisconnectSerialPorts();
            GateController.ReaderPort = null;
            var router = CardScanRouter.Instance;
            Scanned -= router.Route;
            ChipRead -= router.RouteChip;
            EidInserted -= router.RouteEid;
            CardRemoved -= router.RouteCardRemoved;
        }

        // === Serial card readers ==========================================================
        // Opens the configured ports.
        public void ConnectSerialPorts(Window aOwner)
        {
            // Without settings nothing opens. Only configured ports are opened, each into its
            // fixed slot, and every failure goes both into _issues and into the local list.
            var s = Settings;
            if (s == null) return;

            var lWatch = Stopwatch.StartNew();
            Log("ConnectCOMPorts start | " + DescribeSettings(s));
            var failures = new List<string>();

            // With the serial ACR120 option, the COM ports belong to ConnectMifare, which opens
            // ComPort and ComPortCheckOut through ACR120.DLL, so none are opened here.
            if (Param("checkin_com_port_serial_acs120") == "1")
            {
                Log("ConnectCOMPorts exit | ConnectMifare via serial ACS120.");
                return;
            }
            // A checkin_mifare value of "0" or "-1" makes the check-in ports barcode readers (kind
            // 0). Any other value, including an empty one, makes them framed Mifare readers (kind
            // 1). Check-out slots always use kind 2.
            var lMifare = Param("checkin_mifare");
            bool lUsbMifare = lMifare == "0" || lMifare == "-1";
            var lMain = s.ComPort ?? string.Empty;
            // "USB" means the check-in reader is not on a serial port. Only this slot gets the
            // configured baud rate, and the others keep the SerialPort default. Handshake is
            // applied to slots 0 and 1 only.
            if (lMain.Length > 0 && lMain != "USB")
                Open(_slots[0], lMain, s.ComPortBaudrate, true, lUsbMifare ? 0 : 1, failures);
            var lCheckOut = s.ComPortCheckOut ?? string.Empty;
            if (lCheckOut.Length > 0)
                Open(_slots[1], lCheckOut, 0, true, 2, failures);
            var lCheckOut2 = s.ComPort2ndCheckOut ?? string.Empty;
            if (lCheckOut2.Length > 0)
                Open(_slots[2], lCheckOut2, 0, false, 2, failures);
            var lCheckIn2 = s.Comport2ndCheckin ?? string.Empty;
            if (lCheckIn2 != "USB" && lCheckIn2.Length > 0)
                Open(_slots[3], lCheckIn2, 0, false, lUsbMifare ? 0 : 1, failures);
            var lCheckIn3 = s.Comport3thCheckin ?? string.Empty;
            if (lCheckIn3 != "USB" && lCheckIn3.Length > 0)
                Open(_slots[4], lCheckIn3, 0, false, lUsbMifare ? 0 : 1, failures);

            Log($"ConnectCOMPorts end | {failures.Count} port(s) failed in {lWatch.ElapsedMilliseconds} ms");
            // A dialog appears only when an owner window is passed and at least one port failed.
            if (aOwner != null && failures.Count > 0)
                MessageDialog.Warn(aOwner, string.Join(Environment.NewLine, failures));
        }

        public void ReconnectSerialPorts(Window aOwner)
        {
            // Disconnecting first bumps _generation, so an open still pending from the previous
            // configuration is discarded when it finishes.
            if (!_started) return;
            DisconnectSerialPorts();
            ConnectSerialPorts(aOwner);
        }

        // Fingerprint of the settings that decide which serial ports are opened.
        public static string SerialPortSnapshot(ClientSettings s)
        {
            // Joins nine settings with "|", so two snapshots taken with unchanged values are
            // equal. A null settings object, or an exception while reading, yields an empty
            // string.
            if (s == null) return string.Empty;
            try
            {
                return string.Join("|", s.ComPort, s.ComPortCheckOut, s.Comport2ndCheckin, s.Comport3thCheckin, s.ComPort2ndCheckOut, s.ComPortRelayController, s.ComPortDrawer, s.ComPortBaudrate, s.ComPortHandshake);
            }
            catch { return string.Empty; }
        }

        private static string DescribeSettings(ClientSettings s)
        {
            // Builds one log line with the ports Windows reports and the configured ports. A
            // failure while reading either part still yields a line rather than an exception.
            string lPorts;
            try
            {
                var lNames = SerialPort.GetPortNames();
                lPorts = lNames.Length == 0 ? "none" : string.Join(", ", lNames);
            }
            catch (Exception ex) { lPorts = "unreadable (" + ex.Message + ")"; }
            try
            {
                return "ini=" + s.IniFilePath + " | windows ports: " + lPorts
                    + " | comport='" + s.ComPort + "' comport2='" + s.ComPortCheckOut + "' comport2ndout='" + s.ComPort2ndCheckOut
                    + "' comport2ndcheckin='" + s.Comport2ndCheckin + "' comport3thcheckin='" + s.Comport3thCheckin
                    + "' comportrelaycontroller='" + s.ComPortRelayController + "' comportdrawer='" + s.ComPortDrawer + "'"
                    + $" | baudrate={s.ComPortBaudrate} handshake={s.ComPortHandshake} opentimeout={s.ComPortOpenTimeoutMs}ms";
            }
            catch (Exception ex) { return "windows ports: " + lPorts + " (" + ex.Message + ")"; }
        }

        private void DisconnectSerialPorts()
        {
            _generation++; // an open that is still pending discards its result once it sees this
            // All five slots are processed. ClosePort resets the barcode state of empty slots as
            // well, then skips them.
            foreach (var slot in _slots) ClosePort(slot);
            Log("DisconnectCOMPorts End");
        }

        // Detaches the handler before closing so nothing fires against a port being torn down.
        private static void ClosePort(PortSlot aSlot)
        {
            // The slot is emptied before the port is touched, so the check-in port delegate and
            // the status views stop seeing the port at once. The lock on Barcode waits for any
            // BarcodeReceived call in progress and resets the repeat filter. Dispose runs in
            // finally, so the port is released even when Close throws.
            var port = aSlot.Port;
            var handler = aSlot.Handler;
            aSlot.Port = null;
            aSlot.Handler = null;
            lock (aSlot.Barcode) { aSlot.Barcode.Clear(); aSlot.LastCode = string.Empty; }
            if (port == null) return;
            try
            {
                if (handler != null) port.DataReceived -= handler;
                if (port.IsOpen) port.Close();
                Log("Disconnected " + port.PortName);
            }
            catch (Exception ex) { DebugLog.Warn("close " + aSlot.Role + ": " + ex.Message, "Hardware"); }
            finally { try { port.Dispose(); } catch { } }
        }

        private void Open(PortSlot aSlot, string aName, int aBaudRate, bool aHandshake, int aKind, List<string> aFailures)
        {
            var s = Settings;
            var lWatch = Stopwatch.StartNew();
            // The generation captured here lets a late completion tell whether the configuration
            // changed while it waited.
            var lGeneration = _generation;
            string FailText(string aReason) => $"[{aSlot.Role}] {aName} FAILED after {lWatch.ElapsedMilliseconds} ms: {aReason}";

            try
            {
                // A port that Windows does not list fails at once, with the list of present ports
                // in the message, so no open call is made and no timeout is spent.
                var lAvailable = SerialPort.GetPortNames();
                if (!lAvailable.Any(p => string.Equals(p, aName, StringComparison.OrdinalIgnoreCase)))
                {
                    Fail(aSlot, FailText("port not present on this PC (windows has: " + (lAvailable.Length == 0 ? "none" : string.Join(", ", lAvailable)) + ")"), aFailures);
                    return;
                }

                // A baud rate of 0 keeps the SerialPort default.
                var lPort = aBaudRate > 0 ? new SerialPort(aName, aBaudRate) : new SerialPort(aName);
                int lHandshake = 0;
                try { lHandshake = s?.ComPortHandshake ?? 0; } catch { }
                // Only values 1 to 3 are applied, cast to System.IO.Ports.Handshake (XOnXOff,
                // RequestToSend, RequestToSendXOnXOff). A value of 0, or any value out of range,
                // leaves the port without handshake.
                if (aHandshake && lHandshake > 0 && lHandshake < 4) lPort.Handshake = (Handshake)lHandshake;

                // Open off the UI thread, bounded by the configured open timeout.
                Exception lError = null;
                // lError is written inside the task and read only after the task has finished,
                // either after Wait returns true or in the continuation.
                var lOpen = Task.Run(() => { try { lPort.Open(); } catch (Exception ex) { lError = ex; } });
                // Falls back to 5000 ms when settings are missing or reading the value throws.
                int lTimeoutMs = 5000;
                try { lTimeoutMs = s?.ComPortOpenTimeoutMs ?? 5000; } catch { }
                // On timeout the slot is marked failed at once, but the task keeps running. Its
                // continuation posts TakeOverLate to the UI thread, which takes the port into use
                // if the configuration is unchanged. Example: with a 5000 ms timeout and a driver
                // that answers after 8 s, startup goes on after 5 s and the reader starts working
                // about 3 s later.
                if (!lOpen.Wait(lTimeoutMs))
                {
                    Fail(aSlot, FailText($"timed out after {lTimeoutMs} ms - startup continues, the reader is taken into use as soon as the driver returns"), aFailures);
                    lOpen.ContinueWith(_ => Post(() => TakeOverLate(aSlot, lPort, lError, lGeneration, aKind, lWatch)));
                    return;
                }
                // A failed open disposes the port and records the exception type and message as
                // the slot's issue.
                if (lError != null) { try { lPort.Dispose(); } catch { } Fail(aSlot, FailText(lError.GetType().Name + ": " + lError.Message), aFailures); return; }

                Adopt(aSlot, lPort, aKind);
                _issues.Remove(aSlot.Role);
                Log($"[{aSlot.Role}] {aName} open in {lWatch.ElapsedMilliseconds} ms");
            }
            catch (Exception ex) { Fail(aSlot, FailText($"{ex.GetType().Name}: {ex.Message}"), aFailures); }
        }

        // Collects characters until the configured end-of-line character and raises the finished code.
        private void BarcodeReceived(PortSlot aSlot, SerialPort aPort)
        {
            // Runs on the port's event thread. Data may arrive split over several calls, so a
            // partial code stays in aSlot.Barcode between calls. The lock keeps ClosePort from
            // clearing the buffer halfway through.
            try
            {
                var s = Settings;
                if (s == null) return;
                string lData = aPort.ReadExisting();
                // The end character is compared as a character code. Example with 13: "AB1"
                // followed by "23\r" in a second event gives the code "AB123".
                int lEndChar = s.BarcodeEndLineChar;
                lock (aSlot.Barcode)
                {
                    foreach (char lChar in lData)
                    {
                        if (lChar == lEndChar)
                        {
                            string lCode = aSlot.Barcode.ToString();
                            aSlot.Barcode.Clear();
                            // Every occurrence of the ignore text is removed before trimming.
                            string lIgnore = s.BarcodeIgnoreChar ?? string.Empty;
                            if (lIgnore.Length > 0) lCode = lCode.Replace(lIgnore, string.Empty);
                            lCode = lCode.Trim();
                            // When MifareReverse is set, only codes made entirely of uppercase hex
                            // digits go through ClubUtilities.ReverseUID; other codes keep their
                            // order.
                            if (s.MifareReverse && lCode.All(c => "0123456789ABCDEF".IndexOf(c) != -1))
                                ClubUtilities.ReverseUID(ref lCode);
                            lCode = lCode.Trim();
                            var lNow = DateTime.Now;
                            // LastSeen moves on every read, even an ignored one, so a code read
                            // every 2 s keeps being ignored and counts again only once 3000 ms
                            // pass without it. An empty code is never treated as a repeat, and
                            // RaiseScanned drops it anyway.
                            bool lRepeat = lCode.Length > 0 && lCode == aSlot.LastCode && (lNow - aSlot.LastSeen).TotalMilliseconds < BarcodeRepeatMs;
                            aSlot.LastCode = lCode;
                            aSlot.LastSeen = lNow;
                            if (lRepeat) Log($"barcode {aPort.PortName}: '{lCode}' ignored (same code within {BarcodeRepeatMs} ms)");
                            else RaiseScanned(lCode, aPort.PortName);
                            // Bytes still in the driver buffer after a finished code are thrown
                            // away. Characters already read into lData are still processed by this
                            // loop.
                            try { aPort.DiscardInBuffer(); } catch { }
                            continue;
                        }
                        // Characters with codes 0 to 10 are dropped, which removes line feed, tab
                        // and the other low control codes; carriage return is kept unless it is
                        // the end character.
                        if (lChar > '\n') aSlot.Barcode.Append(lChar);
                    }
                }
            }
            catch (Exception ex) { DebugLog.Warn("barcode " + aPort?.PortName + ": " + ex.Message, "Hardware"); }
        }

        private void MifareReceived(SerialPort aPort)
        {
            try
            {
                // Data that arrives within SerialPortTimebetweenMs of the last accepted read is
                // consumed as one line and dropped. Example with a gap of 500: after a read
                // accepted at time t, data at t+300 ms is swallowed and data at t+600 ms is read.
                // A negative elapsed time, as after the clock is set back, does not count as
                // inside the gap.
                int lGapMs = 0;
                try { lGapMs = Settings?.SerialPortTimebetweenMs ?? 0; } catch { }
                double lSinceMs = DateTime.Now.Subtract(_lastComPortStamp).TotalMilliseconds;
                if (lSinceMs < lGapMs && lSinceMs > 0)
                {
                    try { aPort.ReadLine(); } catch { }
                    return;
                }
                // The stamp moves before the read, so even a read that times out starts a new gap.
                _lastComPortStamp = DateTime.Now;
                if (ReadUntilCr(aPort, true) == null) return;
                // Whatever follows the carriage return is discarded, so the next event starts on a
                // fresh frame.
                try { aPort.ReadExisting(); } catch { }
            }
            catch (Exception ex) { DebugLog.Warn("mifare " + aPort?.PortName + ": " + ex.Message, "Hardware"); }
        }

        private void CheckOutReceived(SerialPort aPort)
        {
            // Check-out readers use the same framing, without the hex filter. Exceptions are
            // logged here so they do not escape onto the port's event thread.
            try { ReadUntilCr(aPort, false); }
            catch (Exception ex) { DebugLog.Warn("check-out " + aPort?.PortName + ": " + ex.Message, "Hardware"); }
        }

        // Reads characters up to a carriage return and raises the code; null when the port stops answering.
        private string ReadUntilCr(SerialPort aPort, bool aHexFilter)
        {
            // Blocks on ReadChar one character at a time, each call bounded by the one-second
            // ReadTimeout. A timeout or a NUL character ends the read with null, and nothing is
            // raised. STX (2) marks a framed Mifare code: it is not stored itself, but it later
            // switches on the hex filter and ReverseUID. Line feed is skipped, and carriage return
            // completes the code.
            var lCode = new StringBuilder();
            bool lStx = false;
            while (true)
            {
                int lChar = 0;
                try { lChar = aPort.ReadChar(); } catch { }
                if (lChar == 0) return null;
                if (lChar == 2) lStx = true;
                if (lChar == 10) continue;
                if (lChar == 13)
                {
                    // Example: STX, then "04a1?B2", then CR with the hex filter gives "041B2" once
                    // the '?' and the lowercase 'a' are removed; ClubUtilities.ReverseUID then
                    // processes that value.
                    string lValue = lCode.ToString().Replace("?", string.Empty);
                    if (lStx && aHexFilter)
                        lValue = new string(lValue.Where(c => "0123456789ABCDEF".IndexOf(c) != -1).ToArray());
                    if (lStx) ClubUtilities.ReverseUID(ref lValue);
                    // The code is raised even without STX. RaiseScanned drops an empty value, but
                    // the value is still returned.
                    RaiseScanned(lValue, aPort.PortName);
                    return lValue;
                }
                if (lChar > 10) lCode.Append((char)lChar);
            }
        }

        // === status ===================================================================

        public System.Collections.Generic.List<string> StatusLines()
        {
            // Builds text lines in a fixed order: IO unit, open serial slots, relay, ports that
            // failed to open, smart card readers, then Mifare readers. Errors from GateController
            // queries are swallowed, so a missing unit only leaves its line out.
            var lines = new System.Collections.Generic.List<string>();
            var s = Settings;
            void AddSerial(int aSlot, string aCaption)
            {
                var port = _slots[aSlot].Port;
                if (port != null) lines.Add("Connected to COM Port [" + aCaption + "]: " + port.PortName);
            }

            try { if (GateController.IoUnitInstalled) lines.Add("Connected to USB IO Unit " + GateController.IoUnitSerial + (GateController.IoUnitVersion2 ? " (v2)" : " (v1)")); } catch { }
            AddSerial(0, "CHECK-IN"); AddSerial(1, "CHECK-OUT"); AddSerial(3, "2nd CHECK-IN"); AddSerial(4, "3nd CHECK-IN");
            var lRelay = GateController.RelayPortName;
            if (!string.IsNullOrEmpty(lRelay)) lines.Add("Connected to COM Port [RELAY UNIT]: " + lRelay);
            // The relay controller may share the check-in reader's port.
            try { if (_slots[0].Port != null && (s?.ComPortRelayController ?? string.Empty) == (s?.ComPort ?? string.Empty)) lines.Add("Connected to COM Port [RELAY UNIT]: " + _slots[0].Port.PortName); } catch { }
            // Each failing slot contributes one line, because _issues keeps only the last failure
            // per role.
            foreach (var issue in _issues.Values) lines.Add("COM Port NOT connected: " + issue);
            for (int i = 0; i < MaxSmartCardReaders; i++)
                if (_readerNames[i].Length > 0) lines.Add($"Connected to SmartCard Reader [{i + 1}]: {_readerNames[i]}");
            if (_usb1 >= 0) lines.Add("Connected to USB1 Mifare Reader");
            if (_usb2 >= 0) lines.Add("Connected to USB2 Mifare Reader");
            if (_serial1 >= 0) lines.Add("Connected to Serial Mifare Reader on port " + (s?.ComPort ?? string.Empty));
            return lines;
        }

        // Same information as StatusLines(), but as data so the UI can show what is wrong with a port.
        public sealed class DeviceStatus
        {
            /// <summary>
            /// Ok is true only for devices that are open. Only DeviceStatuses fills Problem and
            /// Hint, and only for a configured serial port that is not open.
            /// </summary>
            public string Name { get; set; }
            public string Port { get; set; }
            public bool Ok { get; set; }
            public string Problem { get; set; } = string.Empty;
            public string Hint { get; set; } = string.Empty;
        }

        public List<DeviceStatus> DeviceStatuses()
        {
            // Unlike StatusLines, this includes configured serial ports that failed, as entries
            // with Ok false, and tells whether Windows has that port at all.
            var lStatuses = new List<DeviceStatus>();
            var s = Settings;
            string[] lPresent;
            // Port names are deduplicated case-insensitively and sorted for the hint text. A
            // failure gives an empty list, which leads to the no-ports hint.
            try { lPresent = SerialPort.GetPortNames().Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(p => p).ToArray(); }
            catch { lPresent = new string[0]; }
            void Slot(int aSlot, string aName, string aConfigured)
            {
                // Unconfigured slots and "USB" produce no entry. Example: check-in is configured
                // as COM5 and is not open while Windows lists COM1 and COM3, so the entry reports
                // the port as not found and the hint names COM1, COM3.
                if (string.IsNullOrWhiteSpace(aConfigured) || aConfigured == "USB") return;
                var p = _slots[aSlot].Port;
                var lStatus = new DeviceStatus { Name = aName, Port = p?.PortName ?? aConfigured, Ok = p != null };
                if (p == null)
                {
                    bool lPresentHere = lPresent.Any(x => string.Equals(x, aConfigured, StringComparison.OrdinalIgnoreCase));
                    lStatus.Problem = lPresentHere ? T.Or("lblDevNotOpened", "kon niet geopend worden") : T.Or("lblDevNotFound", "niet gevonden");
                    lStatus.Hint = lPresentHere
                        ? T.Or("msgDevPortInUse", "De poort bestaat maar is bezet of geweigerd – sluit andere programma's die ze gebruiken.")
                        : lPresent.Length == 0 ? T.Or("msgDevNoPorts", "Windows ziet geen COM-poorten – controleer de kabel of de driver.")
                        : T.Or("msgDevOnlyPorts", "Windows ziet enkel {0} – controleer de kabel of kies een andere poort.").Replace("{0}", string.Join(", ", lPresent));
                }
                lStatuses.Add(lStatus);
            }

            try { if (GateController.IoUnitInstalled) lStatuses.Add(new DeviceStatus { Name = T.Or("lblDevIoUnit", "USB IO-unit"), Port = GateController.IoUnitSerial, Ok = true }); } catch { }
            // With the serial ACR120 option, the COM slots are left out, because
            // ConnectSerialPorts does not open them in that case.
            if (Param("checkin_com_port_serial_acs120") != "1" && s != null)
            {
                Slot(0, T.Or("lblDevCheckInReader", "Check-in-lezer"), s.ComPort);
                Slot(1, T.Or("lblDevCheckOutReader", "Check-out-lezer"), s.ComPortCheckOut);
                Slot(2, T.Or("lblDevCheckOutReader2", "2de check-out-lezer"), s.ComPort2ndCheckOut);
                Slot(3, T.Or("lblDevCheckInReader2", "2de check-in-lezer"), s.Comport2ndCheckin);
                Slot(4, T.Or("lblDevCheckInReader3", "3de check-in-lezer"), s.Comport3thCheckin);
            }
            var lRelay = GateController.RelayPortName;
            if (!string.IsNullOrEmpty(lRelay)) lStatuses.Add(new DeviceStatus { Name = T.Or("lblDevRelay", "Relaiskaart"), Port = lRelay, Ok = true });
            for (int i = 0; i < MaxSmartCardReaders; i++)
                if (_readerNames[i].Length > 0) lStatuses.Add(new DeviceStatus { Name = T.Or("lblDevCardReader", "Kaartlezer"), Port = _readerNames[i], Ok = true });
            if (_usb1 >= 0) lStatuses.Add(new DeviceStatus { Name = T.Or("lblDevMifare", "Mifare-lezer"), Port = "USB 1", Ok = true });
            if (_usb2 >= 0) lStatuses.Add(new DeviceStatus { Name = T.Or("lblDevMifare", "Mifare-lezer"), Port = "USB 2", Ok = true });
            if (_serial1 >= 0) lStatuses.Add(new DeviceStatus { Name = T.Or("lblDevMifare", "Mifare-lezer"), Port = s?.ComPort ?? string.Empty, Ok = true });
            return lStatuses;
        }

        // === Mifare =====================================================================

        private readonly object _mifareLock = new object();

        /// <summary>Polls every open Mifare reader once. Only called while _mifareLock is held.</summary>
        private void PollMifareOnce()
        {
            // Each reader has its own last-value field, so a card raises one Scanned event for
            // each reader it lies on.
            if (_serial1 >= 0) PollSerial(_serial1, ref _lastSerial1, _serialPort1);
            if (_serial2 >= 0) PollSerial(_serial2, ref _lastSerial2, _serialPort2);
            if (_usb1 >= 0) PollUsb(_usb1, ref _lastUsb1, "USB1");
            if (_usb2 >= 0) PollUsb(_usb2, ref _lastUsb2, "USB2");
        }

        /// <summary>Whether the USB Mifare reader with this number is open.</summary>
        public bool Acr120UsbOpen(int aNumber)
        {
            // Any number other than 1 or 2 is reported as closed.
            if (aNumber == 1) return _usb1 >= 0;
            if (aNumber == 2) return _usb2 >= 0;
            return false;
        }

        /// <summary>
        /// Reads the card id through the GET DATA APDU; a failed attempt is retried, the first attempts quickly.
        /// </summary>
        /// <returns>The scanned id hex-encoded.</returns>
        private static string ReadUidViaApdu(string aReader)
        {
            // Each attempt opens its own context and a shared T1 connection, checks the card with
            // SCardStatus and sends the GET DATA command; the finally block releases both, even on
            // an early return. The first non-empty answer other than "6300" is returned. An
            // exception ends all attempts with an empty string, while a failed return code is kept
            // for the final warning and the attempt is retried.
            uint lError = 0;
            for (int lAttempt = 1; lAttempt <= ApduAttempts; lAttempt++)
            {
                uint lContext = 0, lCard = 0;
                try
                {
                    var lRet = WinSCard.SCardEstablishContext(0, 0, 0, ref lContext);
                    if (lRet == 0)
                    {
                        uint lAct = 0;
                        lRet = WinSCard.SCardConnect(lContext, aReader, 2 /*SCARD_SHARE_SHARED*/, 2 /*SCARD_PROTOCOL_T1*/, ref lCard, ref lAct);
                        if (lRet == 0)
                        {
                            uint lNameLen = (uint)aReader.Length, lState = 0, lProto = lAct;
                            uint lAtrLen = 32 + 1;
                            var lAtr = new byte[34];
                            lRet = WinSCard.SCardStatus(lCard, null, ref lNameLen, ref lState, ref lProto, ref lAtr[0], ref lAtrLen);
                            if (lRet == 0)
                            {
                                var lUid = TransmitGetUid(lCard);
                                if (lUid.Length > 0 && lUid.Trim() != "6300")
                                    return lUid;
                            }
                        }
                    }
                    lError = lRet;
                }
                catch (Exception ex) { DebugLog.Info("ReadMifareViaApdu " + aReader + ": " + ex.Message, "Hardware"); return string.Empty; }
                finally
                {
                    try { if (lCard != 0) WinSCard.SCardDisconnect(lCard, 0); } catch { }
                    try { if (lContext != 0) WinSCard.SCardReleaseContext(lContext); } catch { }
                }
                // The pause also follows the last attempt.
                Thread.Sleep(lAttempt <= ApduFastAttempts ? ApduFastMs : ApduRetryMs);
            }
            DebugLog.Warn($"ReadMifareViaApdu, rc: 0x{lError:X8} on {aReader}", "Hardware");
            return string.Empty;
        }

        private static string TransmitGetUid(uint aCard)
        {
            // Sends FF CA 00 00 00 with 8-byte T1 request headers. lLen goes in as the number of
            // bytes the driver may fill and comes back as the number of bytes received.
            var sendPci = new WinSCard.IoRequest { dwProtocol = 2, cbPciLength = 8 };
            var recvPci = new WinSCard.IoRequest { dwProtocol = 2, cbPciLength = 8 };
            var send = new byte[] { 0xFF, 0xCA, 0x00, 0x00, 0x00 };
            var recv = new byte[258];
            uint lLen = 0xFF;
            if (WinSCard.SCardTransmit(aCard, ref sendPci, ref send[0], (uint)send.Length, ref recvPci, ref recv[0], ref lLen) != 0)
                return string.Empty;
            var sb = new StringBuilder();
            for (int i = 0; i < lLen && i < recv.Length; i++) sb.Append(recv[i].ToString("X2"));
            var raw = sb.ToString();
            // The last four hex characters are the two status bytes and are cut off. Example: a
            // reply of 04 A1 B2 C3 90 00 becomes "04A1B2C39000" and then "04A1B2C3". A reply
            // shorter than two bytes is returned unchanged.
            return raw.Length < 4 ? raw : raw.Substring(0, raw.Length - 4);
        }

        // Reader names the smart card resource manager reports; null when it can't be reached.
        private static string[] ListReaders()
        {
            // The context is released whether or not listing succeeds. A null list from CardNative
            // becomes an empty array, while any exception gives null, which callers treat as an
            // unreachable resource manager.
            try
            {
                var card = new CardNative();
                try { return card.ListReaders() ?? new string[0]; }
                finally { try { card.ReleaseContext(); } catch { } }
            }
            catch { return null; }
        }

        // === USB Mifare readers ===========================================================

        private void ConnectMifare()
        {
            // Any ACR120 readers still open are closed first, so this method can run again from
            // the hot-plug timer.
            StopMifare();
            var s = Settings;
            // More than one process with this name means another instance is also running, and the
            // ACR120 readers are left to that instance.
            if (Process.GetProcessesByName("TorveNo").Length > 1)
            {
                Log("ConnectMiFare: There is already a torveno instance running.");
                return;
            }
            // Example: checkin_mifare_timer_ms "500" polls every 500 ms, while "abc", "0" or an
            // empty value restore the 1200 ms default.
            if (!int.TryParse(Param("checkin_mifare_timer_ms"), out _mifareIntervalMs) || _mifareIntervalMs <= 0)
                _mifareIntervalMs = 1200;

            try
            {
                lock (_mifareLock)
                {
                    // USB reader 1 is always tried. A checkin_mifare value of "2" stops there;
                    // otherwise the serial ACR120 readers follow when that option is set, and "3"
                    // adds USB reader 2. All opening happens under _mifareLock.
                    _usb1 = Acr120Native.ACR120_OpenUsb(0);
                    Log("ConnectMiFare USB1:" + _usb1);
                    if (Param("checkin_mifare") != "2")
                    {
                        if (Param("checkin_com_port_serial_acs120") == "1")
                        {
                            _serialPort1 = s?.ComPort ?? string.Empty;
                            _serialPort2 = s?.ComPortCheckOut ?? string.Empty;
                            _serial1 = OpenSerialAcr120(_serialPort1);
                            _serial2 = OpenSerialAcr120(_serialPort2);
                        }
                        if (Param("checkin_mifare") == "3")
                        {
                            _usb2 = Acr120Native.ACR120_OpenUsb(1);
                            Log("ConnectMiFare USB2:" + _usb2);
                        }
                    }
                }
            }
            catch (Exception ex) { Log("ConnectMiFare: " + ex.Message); }

            // The poll thread starts only when at least one open call returned a non-negative
            // handle. It is a background thread, so it does not keep the process alive.
            if (_usb1 >= 0 || _usb2 >= 0 || _serial1 >= 0 || _serial2 >= 0)
            {
                _mifarePolling = true;
                _mifareThread = new Thread(PollMifare) { IsBackground = true, Name = "ACR120" };
                _mifareThread.Start();
            }
        }

        private static int OpenSerialAcr120(string aPort)
        {
            // Only COM1 to COM4 are accepted, mapped to port numbers 0 to 3 with a baud value of
            // 0. Any other name, including an empty one, yields the closed value -1000.
            switch ((aPort ?? string.Empty).ToUpperInvariant())
            {
                case "COM1": return Acr120Native.ACR120_OpenSerial(0, 0);
                case "COM2": return Acr120Native.ACR120_OpenSerial(1, 0);
                case "COM3": return Acr120Native.ACR120_OpenSerial(2, 0);
                case "COM4": return Acr120Native.ACR120_OpenSerial(3, 0);
                default: return -1000;
            }
        }

        private volatile bool _mifarePolling;
        private Thread _mifareThread;

        // Polls the Mifare readers until StopMifare clears the flag; the handles are only released after the thread ended.
        private void PollMifare()
        {
            // Each round holds _mifareLock for one poll of every reader and sleeps outside the
            // lock, so StopMifare can take the lock between rounds. Exceptions are logged, and
            // polling continues.
            while (_mifarePolling)
            {
                try { lock (_mifareLock) { PollMifareOnce(); } }
                catch (Exception ex) { DebugLog.Warn("ACR120: " + ex.Message, "Hardware"); }
                Thread.Sleep(_mifareIntervalMs);
            }
        }

        private void PollSerial(int aHandle, ref string aLast, string aPort)
        {
            // Selects on station 1, reads four serial-number bytes and formats them as eight hex
            // characters. A negative result forgets the last value, so the same card is reported
            // again after it leaves and comes back.
            var sn = new byte[4];
            byte reason = 0;
            bool have = false;
            if (Acr120Native.ACR120_SelectSerial(aHandle, 1, ref have, ref reason, ref sn[0]) < 0) { aLast = string.Empty; return; }
            var value = string.Concat(sn.Select(b => b.ToString("X2")));
            if (value == aLast) return;
            aLast = value;
            RaiseScanned(value, aPort);
        }

        private void PollUsb(int aHandle, ref string aLast, string aSource)
        {
            var sn = new byte[11];
            byte resultLength = 0;
            var tag = new byte[51];
            if (Acr120Native.ACR120_SelectUsb(aHandle, ref tag[0], ref resultLength, ref sn[0]) < 0) { aLast = string.Empty; return; }

            // Tag types 4 and 5 use a 7-byte serial number; other types use the length the reader
            // returned, capped at the 11-byte buffer. Example: resultLength 4 with sn 04 A1 B2 C3
            // gives "04A1B2C3". An empty value resets the last value without raising anything.
            int lLen;
            switch (tag[0])
            {
                case 4:
                case 5: lLen = 7; break;
                default: lLen = resultLength; break;
            }
            var hex = new System.Text.StringBuilder();
            for (int i = 0; i < lLen && i < sn.Length; i++) hex.Append(sn[i].ToString("X2"));
            var value = hex.ToString();

            if (value == aLast) return;
            aLast = value;
            if (value.Length > 0) RaiseScanned(value, aSource);
        }

        // Stops the poll thread first, then releases the reader handles.
        private void StopMifare()
        {
            // Clearing the flag ends the loop after its current sleep, and Join waits up to 2 s
            // for that. The handles are then closed under the lock, so a poll round still running
            // finishes first. All fields return to their closed values, ready for a later
            // ConnectMifare.
            _mifarePolling = false;
            var thread = _mifareThread;
            _mifareThread = null;
            try { thread?.Join(2000); } catch { }
            lock (_mifareLock)
            {
                try { if (_usb1 >= 0) Acr120Native.ACR120_CloseUsb(_usb1); } catch { }
                try { if (_usb2 >= 0) Acr120Native.ACR120_CloseUsb(_usb2); } catch { }
                try { if (_serial1 >= 0) Acr120Native.ACR120_CloseSerial(_serial1); } catch { }
                try { if (_serial2 >= 0) Acr120Native.ACR120_CloseSerial(_serial2); } catch { }
                _usb1 = _usb2 = _serial1 = _serial2 = -1000;
                _lastUsb1 = _lastUsb2 = _lastSerial1 = _lastSerial2 = string.Empty;
                _serialPort1 = _serialPort2 = string.Empty;
            }
        }

        private static class Acr120Native
        {
            [DllImport("ACR120U.DLL", EntryPoint = "ACR120_Open")] public static extern int ACR120_OpenUsb(int aReaderPort);
            [DllImport("ACR120U.DLL", EntryPoint = "ACR120_Close")] public static extern int ACR120_CloseUsb(int aReader);
            [DllImport("ACR120U.DLL", EntryPoint = "ACR120_Select")] public static extern int ACR120_SelectUsb(int aReader, ref byte aResultTagType, ref byte aResultTagLength, ref byte aResultSn);
            [DllImport("ACR120.DLL", EntryPoint = "ACR120_Open")] public static extern int ACR120_OpenSerial(int aReaderPort, int aBaudRate);
            [DllImport("ACR120.DLL", EntryPoint = "ACR120_Close")] public static extern int ACR120_CloseSerial(int aReader);
            [DllImport("ACR120.DLL", EntryPoint = "ACR120_Select")] public static extern int ACR120_SelectSerial(int aReader, byte aStationId, ref bool aHaveTag, ref byte aTag, ref byte aSn);
        }

        private static class WinSCard
        {
            [DllImport("WINSCARD")] public static extern uint SCardEstablishContext(uint dwScope, uint pvReserved1, uint pvReserved2, ref uint phContext);
            [DllImport("WINSCARD", EntryPoint = "SCardConnectA", CharSet = CharSet.Ansi)] public static extern uint SCardConnect(uint hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, ref uint hCard, ref uint dwActiveProtocol);
            [DllImport("WINSCARD", EntryPoint = "SCardStatusA", CharSet = CharSet.Ansi)] public static extern uint SCardStatus(uint hCard, string szReaderName, ref uint pcchReaderLen, ref uint pdwState, ref uint pdwProtocol, ref byte pbAtr, ref uint pcbAtrLen);
            [DllImport("winscard.dll")] public static extern uint SCardTransmit(uint hCard, ref IoRequest pioSendRequest, ref byte SendBuff, uint SendBuffLen, ref IoRequest pioRecvRequest, ref byte RecvBuff, ref uint RecvBuffLen);
            [DllImport("WINSCARD")] public static extern uint SCardDisconnect(uint hCard, uint dwDisposition);
            [DllImport("WINSCARD")] public static extern uint SCardReleaseContext(uint hContext);
            [DllImport("scardsyn")] public static extern uint SCardI2CInit(uint hCard, ref uint pCardParameters, uint lType);
            [DllImport("scardsyn")] public static extern uint SCardI2CReadData(uint hCard, ref byte pbReadBuffer, uint ulReadBufferSize, uint ulAddress, uint ulBytesToRead);
            [DllImport("scardsyn")] public static extern uint SCardI2CWriteData(uint hCard, ref byte pbWriteBuffer, uint ulWriteBufferSize, uint ulAddress, uint ulBytesToWrite);
            public struct IoRequest { public int dwProtocol; public int cbPciLength; }
        }
        // === smart card readers ===========================================================
        private readonly CardNative[] _cards = new CardNative[MaxSmartCardReaders];
        /// <summary>
        /// Slot i holds the name of the reader that CardNative i serves, or an empty string. The
        /// status views, HasSmartCardReader and WriteSmartcard read these slots.
        /// </summary>
        private readonly string[] _readerNames = Enumerable.Repeat(string.Empty, MaxSmartCardReaders).ToArray();
        /// <summary>
        /// The exact delegates attached to each CardNative, kept so that StopCard can detach them.
        /// </summary>
        private readonly CardInsertedEventHandler[] _inserted = new CardInsertedEventHandler[MaxSmartCardReaders];
        private readonly CardRemovedEventHandler[] _removed = new CardRemovedEventHandler[MaxSmartCardReaders];

        /// <summary>
        /// A new list of the names in the occupied slots.
        /// </summary>
        public IReadOnlyList<string> SmartCardReaderNames => _readerNames.Where(n => n.Length > 0).ToList();
        public bool HasSmartCardReader
        {
            get
            {
                // While running, only slots 0 and 1 are checked. Before Start, the resource
                // manager is asked directly, unless the reader is disabled in the settings.
                if (_started) return _readerNames[0].Length > 0 || _readerNames[1].Length > 0;
                var s = Settings;
                if (s?.SmartcardReaderDisabled ?? false) return false;
                var names = ListReaders();
                return names != null && names.Length > 0;
            }
        }

        private void ConnectSmartCards()
        {
            // Previous readers are stopped first. The reader list and the time are then remembered
            // even when listing fails, so the next tick both waits 10 s and reconnects.
            var s = Settings;
            if (s == null) return;
            if (s.SmartcardReaderDisabled) { Log("ConnectSmartCard: Disabled in ini-file"); return; }
            StopSmartCards();
            var readers = ListReaders();
            _lastReaders = readers;
            _lastSmartCardConnect = DateTime.Now;
            if (readers == null) { Log("ConnectSmartCard: no readers found"); return; }
            Log("ConnectSmartCard: readers.Length: " + readers.Length);
            if (!s.Acr122Enabled)
            {
                // Filtering moves the remaining readers to lower indexes, so slot numbers follow
                // the filtered list.
                readers = readers.Where(r => !(r ?? string.Empty).ToUpperInvariant().Contains("ACR122")).ToArray();
                Log("ConnectSmartCard: ACR122 disabled in ini-file, readers.Length: " + readers.Length);
            }
            // Removal events are wired only in chip mode 2.
            bool chip = s.ChipSmartcardCheckin == 2;
            // Names that are empty or contain HELLO are skipped but still use up their index,
            // which leaves that slot empty. Example: readers A, HELLO, B fill slots 0 and 2, with
            // reader numbers 1 and 3.
            for (int lReader = 0; lReader < readers.Length && lReader < MaxSmartCardReaders; lReader++)
            {
                string lName = readers[lReader] ?? string.Empty;
                if (lName.Length == 0 || lName.ToUpperInvariant().Contains("HELLO")) continue;
                Log($"readers({lReader}): {lName}");
                var lCard = new CardNative();
                try
                {
                    // The reader number given to CardNative is the slot index plus one.
                    lCard.StartCardEvents(lName, lReader + 1);
                    CardInsertedEventHandler lIn = lo => OnCardInserted(lName);
                    lCard.OnCardInserted += lIn;
                    _inserted[lReader] = lIn;
                    if (chip)
                    {
                        CardRemovedEventHandler lOut = lo =>
                        {
                            Post(() => CardRemoved?.Invoke());
                        };
                        lCard.OnCardRemoved += lOut;
                        _removed[lReader] = lOut;
                    }
                    _cards[lReader] = lCard;
                    _readerNames[lReader] = lName;
                }
                catch (Exception ex)
                {
                    // A reader that fails to start is shut down and its slot stays empty; the loop
                    // goes on with the next reader.
                    Log($"readers({lReader}) not started: {ex.Message}");
                    StopCard(lCard, null, null);
                }
            }
        }

        /// <summary>
        /// Whether a card sits in one of the contact readers (contactless readers are skipped). Also true when the
        /// readers can't be queried.
        /// </summary>
        public static bool HasCardInReader()
        {
            // Contactless readers (names containing 122, 125 or 128) and HELLO readers are
            // skipped. For the others, a successful shared connect with protocol mask 3 (T0 or T1)
            // means a card is present. A failure to get a context, or any exception, answers true.
            // The result is false only when no remaining reader accepts a connection, which
            // includes the case where none remain.
            var readers = ListReaders();
            if (readers == null) return true;
            foreach (var lReader in readers)
            {
                var name = (lReader ?? string.Empty).ToUpperInvariant();
                if (name.Length == 0 || name.Contains("HELLO") || name.Contains("122") || name.Contains("125") || name.Contains("128")) continue;
                uint lContext = 0, lCard = 0;
                try
                {
                    if (WinSCard.SCardEstablishContext(0, 0, 0, ref lContext) != 0) return true;
                    uint lActive = 0;
                    if (WinSCard.SCardConnect(lContext, lReader, 2, 3, ref lCard, ref lActive) == 0) return true;
                }
                catch { return true; }
                finally
                {
                    try { if (lCard != 0) WinSCard.SCardDisconnect(lCard, 0); } catch { }
                    try { if (lContext != 0) WinSCard.SCardReleaseContext(lContext); } catch { }
                }
            }
            return false;
        }

        private void StopSmartCards()
        {
            // The slots are emptied at once on the calling thread, and the card shutdowns run in
            // parallel on the thread pool.
            var lTasks = new List<Task>();
            for (int i = 0; i < MaxSmartCardReaders; i++)
            {
                var lCard = _cards[i];
                var lIn = _inserted[i];
                var lOut = _removed[i];
                _cards[i] = null; _inserted[i] = null; _removed[i] = null; _readerNames[i] = string.Empty;
                if (lCard != null) lTasks.Add(Task.Run(() => StopCard(lCard, lIn, lOut)));
            }
            // Disconnecting can block as long as the reader's driver takes to answer, so the wait is bounded.
            try { if (lTasks.Count > 0) Task.WaitAll(lTasks.ToArray(), 4000); } catch { }
            // Clearing the remembered list makes the next change check reconnect.
            _lastReaders = null;
        }

        private static void StopCard(CardNative aCard, CardInsertedEventHandler aIn, CardRemovedEventHandler aOut)
        {
            // Each step is tried on its own, so one that throws does not skip the steps after it,
            // such as releasing the context.
            if (aCard == null) return;
            try { if (aIn != null) aCard.OnCardInserted -= aIn; } catch { }
            try { if (aOut != null) aCard.OnCardRemoved -= aOut; } catch { }
            try { aCard.StopCardEvents(); } catch { }
            try { aCard.Disconnect(DISCONNECT.Leave); } catch { }
            try { aCard.ReleaseContext(); } catch { }
        }

        private void OnCardInserted(string aReader)
        {
            // an exception escaping a card event runs on the card's own thread and cannot be caught anywhere else
            try
            {
                Log("CheckSmartCard, aSmartcardReader:" + aReader);
                var s = Settings;

                // Chip mode takes precedence: a chip value that is neither empty nor "0" is raised
                // as ChipRead and ends the handling. Otherwise the reader's name decides what
                // happens.
                if (s != null && s.ChipSmartcardCheckin > 0)
                {
                    var chip = ReadChip(aReader, s.ChipSmartcardCheckin);
                    if (!string.IsNullOrEmpty(chip) && chip != "0")
                    {
                        Post(() => ChipRead?.Invoke(chip, aReader));
                        return;
                    }
                }

                // Contactless readers answer the GET DATA APDU; any other reader means an Id card.
                if (aReader.Contains("122") || aReader.Contains("125") || aReader.Contains("128"))
                {
                    // The event source is the reader family name rather than the full reader name,
                    // picked by the number the name contains, checked in the order 128, 125, 122.
                    string lName = aReader.Contains("128") ? "ACR128" : (aReader.Contains("125") ? "ACR125" : "ACR122");
                    // The APDU retries can take over a second, and that time is spent on the
                    // card's event thread, not the UI thread.
                    var uid = ReadUidViaApdu(aReader);
                    Log("lUID: " + uid);
                    if (!string.IsNullOrEmpty(uid) && uid.Trim() != "6300")
                        RaiseScanned(uid, lName);
                }
                else
                {
                    // The full reader name goes along with the event.
                    Post(() => EidInserted?.Invoke(aReader));
                }
            }
            catch (Exception ex) { DebugLog.Warn("CheckSmartCard " + aReader + ": " + ex.Message, "Hardware"); }
        }

        // Reads the id stored on an I2C memory card; mode 2 stores it as a number, otherwise as text.
        private static string ReadChip(string aReader, int aMode)
        {
            // Connects in shared mode with T0, sets up the I2C layer and reads 19 bytes into a
            // 20-byte buffer, then decodes them according to the mode.
            uint lContext = 0, lCard = 0;
            try
            {
                if (WinSCard.SCardEstablishContext(0, 0, 0, ref lContext) != 0) return null;
                uint lProto = 0;
                WinSCard.SCardConnect(lContext, aReader, 2 /*SCARD_SHARE_SHARED*/, 1 /*SCARD_PROTOCOL_T0*/, ref lCard, ref lProto);
                uint cardParameters = 1307956;
                WinSCard.SCardI2CInit(lCard, ref cardParameters, 17);
                var data = new byte[20];
                WinSCard.SCardI2CReadData(lCard, ref data[0], 19, 2028, 19);

                string lValue;
                if (aMode == 2)
                {
                    // Reads bytes 10 and 11 of the buffer in machine byte order, which is
                    // little-endian on x86 and x64. Example: 39 30 gives 0x3039 = 12345.
                    lValue = BitConverter.ToUInt16(data, 10).ToString();
                }
                else
                {
                    // Zero bytes are dropped anywhere in the buffer, not only at the end, and each
                    // remaining byte becomes one character.
                    lValue = new string(data.Where(b => b > 0).Select(b => (char)b).ToArray());
                }
                Log("ReadSmartcard: " + lValue);
                return lValue;
            }
            catch (Exception ex) { DebugLog.Info("ReadSmartcard " + aReader + ": " + ex.Message, "Hardware"); return null; }
            finally
            {
                try { if (lCard != 0) WinSCard.SCardDisconnect(lCard, 0); } catch { }
                try { if (lContext != 0) WinSCard.SCardReleaseContext(lContext); } catch { }
            }
        }

        // Writes an id to the I2C memory card in the smart card reader.
        public void WriteSmartcard(Window aOwner, string aId)
        {
            uint lContext = 0, lCard = 0;
            try
            {
                Log("WriteSmartcard: " + aId);
                int lMode = Settings?.ChipSmartcardCheckin ?? 0;
                // Nothing is written when the chip mode is 0 or the id is empty.
                if (lMode == 0 || string.IsNullOrEmpty(aId)) return;

                // Writes to reader slot 0, unless checkin_smartcard_reader names that reader
                // (compared trimmed and case-insensitively) and slot 1 holds a reader; in that
                // case it writes to slot 1.
                var readerToUse = _readerNames[0];
                string what = Param("checkin_smartcard_reader");
                if (what.Length > 0 && _readerNames[1].Length > 0 && what.ToUpperInvariant().Trim() == readerToUse.ToUpperInvariant().Trim())
                    readerToUse = _readerNames[1];
                Log("WriteSmartcard, lReader: " + readerToUse);

                WinSCard.SCardEstablishContext(0, 0, 0, ref lContext);
                uint lProto = 0;
                WinSCard.SCardConnect(lContext, readerToUse, 2, 1, ref lCard, ref lProto);
                uint cardParameters = 0;
                WinSCard.SCardI2CInit(lCard, ref cardParameters, 17);

                var payload = new byte[20];
                uint lStatus;
                if (lMode == 2)
                {
                    // Mode 2 parses the id as an int and writes its first two bytes in machine
                    // order at the numeric location ReadChip decodes: the read starts at 2028, so
                    // its bytes 10 and 11 sit at 2038. Example: "12345" gives 39 30 00 00, so 39
                    // 30 is written. A non-numeric id throws and ends in the warning dialog.
                    var lBytes = BitConverter.GetBytes(int.Parse(aId));
                    Array.Copy(lBytes, payload, lBytes.Length);
                    lStatus = WinSCard.SCardI2CWriteData(lCard, ref payload[0], 19, 2038, 2);
                }
                else
                {
                    // Text mode writes the first 19 characters, each cut to its low byte, padded
                    // with zeros to the 19 bytes that ReadChip reads back.
                    for (int lChar = 0; lChar < aId.Length && lChar < 19; lChar++)
                        payload[lChar] = (byte)aId[lChar];
                    lStatus = WinSCard.SCardI2CWriteData(lCard, ref payload[0], 19, 2028, 19);
                }

                // A non-zero status is shown to the user with its code. Exceptions appear as a
                // warning dialog, and the handles are released in every case.
                if (lStatus == 0) { Log(aId + " written to chip"); MessageDialog.Info(aOwner, aId + " written to chip"); }
                else { DebugLog.Warn("Error writing to chip: " + lStatus, "Hardware"); MessageDialog.Info(aOwner, "Error writing to chip: " + lStatus); }
            }
            catch (Exception ex) { MessageDialog.Warn(aOwner, ex.Message); }
            finally
            {
                try { if (lCard != 0) WinSCard.SCardDisconnect(lCard, 0); } catch { }
                try { if (lContext != 0) WinSCard.SCardReleaseContext(lContext); } catch { }
            }
        }

        // === hot-plug events ==============================================================

        private void HookDeviceChanges(Window aWindow)
        {
            // Before the window has a handle, the hook is deferred to SourceInitialized through a
            // handler that removes itself. It is then installed only if the reader layer is still
            // running and not hooked yet.
            var lHandle = new WindowInteropHelper(aWindow).Handle;
            if (lHandle == IntPtr.Zero)
            {
                EventHandler lLater = null;
                lLater = (s, e) => { aWindow.SourceInitialized -= lLater; if (_started && _source == null) HookDeviceChanges(aWindow); };
                aWindow.SourceInitialized += lLater;
                return;
            }

            _source = HwndSource.FromHwnd(lHandle);
            _source?.AddHook(WndProc);

            // Only the type field is set, and together with DEVICE_NOTIFY_ALL_INTERFACE_CLASSES
            // the window receives interface messages for every device class. The unmanaged copy is
            // freed right after registration.
            var filter = new DEV_BROADCAST_DEVICEINTERFACE { dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE };
            filter.dbcc_size = Marshal.SizeOf(filter);
            var ptr = Marshal.AllocHGlobal(filter.dbcc_size);
            try
            {
                Marshal.StructureToPtr(filter, ptr, false);
                _deviceNotify = RegisterDeviceNotification(lHandle, ptr, DEVICE_NOTIFY_WINDOW_HANDLE | DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);
            }
            finally { Marshal.FreeHGlobal(ptr); }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Never sets handled and always returns zero, so other hooks and the default handling
            // still see every message.
            if (msg != WM_DEVICECHANGE) return IntPtr.Zero;
            try
            {
                int lType = wParam.ToInt32();
                if (lType != DBT_DEVICEARRIVAL && lType != DBT_DEVICEREMOVECOMPLETE) return IntPtr.Zero;
                // Hot-plug handling stays off unless auto_hardware_detection is "1". The parameter
                // is read again for each message.
                if (Param("auto_hardware_detection") != "1") return IntPtr.Zero;

                var lDevice = DeviceName(lParam);
                if (lDevice.Length == 0) return IntPtr.Zero;

                bool lArrived = lType == DBT_DEVICEARRIVAL;
                // Name matches are case-insensitive and checked in order: VID_072F&PID_8003
                // reconnects the USB Mifare readers after a delay, or stops them on removal;
                // VID_07C0 is passed to GateController; and any other device without VID_1162
                // schedules a smart card reconnect.
                if (lDevice.IndexOf("VID_072F&PID_8003", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    if (lArrived) ScheduleMifareReconnect();
                    else StopMifare();
                    return IntPtr.Zero;
                }
                if (lDevice.IndexOf("VID_07C0", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    if (lArrived) GateController.IoUnitArrived();
                    else GateController.IoUnitRemoved();
                    return IntPtr.Zero;
                }
                if (lDevice.IndexOf("VID_1162", StringComparison.OrdinalIgnoreCase) < 0) ScheduleSmartCardReconnect();
            }
            catch (Exception ex) { DebugLog.Warn("device change: " + ex.Message, "Hardware"); }
            return IntPtr.Zero;
        }

        private static string DeviceName(IntPtr lParam)
        {
            if (lParam == IntPtr.Zero) return string.Empty;
            // the struct is {size,type,reserved} and the name starts after the class guid
            if (Marshal.ReadInt32(lParam, 4) != DBT_DEVTYP_DEVICEINTERFACE) return string.Empty;
            // Offset 28 is size 4 + type 4 + reserved 4 + guid 16. The name is read as a
            // null-terminated UTF-16 string.
            return Marshal.PtrToStringUni(IntPtr.Add(lParam, 28)) ?? string.Empty;
        }

        private void ScheduleMifareReconnect()
        {
            // Each arrival restarts the 1.5 s timer, so a burst of messages leads to a single
            // ConnectMifare after the last one.
            if (_mifareTimer == null)
            {
                _mifareTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1500) };
                _mifareTimer.Tick += (s, e) => { _mifareTimer.Stop(); if (_started) Step("ConnectMiFare", ConnectMifare); };
            }
            _mifareTimer.Stop();
            _mifareTimer.Start();
        }

        private void ScheduleSmartCardReconnect()
        {
            // Missing settings count as disabled.
            if (Settings?.SmartcardReaderDisabled ?? true) return;
            if (_smartCardTimer == null)
            {
                _smartCardTimer = new DispatcherTimer();
                _smartCardTimer.Tick += SmartCardTimer_Tick;
            }
            // The interval is reset here because SmartCardTimer_Tick may have lengthened it to
            // respect the minimum gap.
            _smartCardTimer.Interval = TimeSpan.FromMilliseconds(SmartCardDebounceMs);
            _smartCardTimer.Stop();
            _smartCardTimer.Start();
        }

        private void SmartCardTimer_Tick(object sender, EventArgs e)
        {
            _smartCardTimer.Stop();
            if (!_started) return;
            // at most once per 10 s, measured from the last connect attempt
            int lElapsedMs = (int)Math.Min(DateTime.Now.Subtract(_lastSmartCardConnect).TotalMilliseconds, int.MaxValue);
            // Example: a last connect 4 s ago gives 4000 ms elapsed, so the timer restarts with
            // 6000 ms and connects then. Math.Min keeps the cast from overflowing when the last
            // connect is still DateTime.MinValue.
            if (lElapsedMs < SmartCardMinIntervalMs)
            {
                _smartCardTimer.Interval = TimeSpan.FromMilliseconds(SmartCardMinIntervalMs - lElapsedMs);
                _smartCardTimer.Start();
                return;
            }
            // A reconnect from a tick happens only when the reader list differs from the last one.
            Step("ConnectSmartCard", () => ConnectSmartCardsBounded(true));
        }

        /// <summary>
        /// Runs <see cref="ConnectSmartCards"/> on a worker thread and waits for it at most 10 seconds.
        /// </summary>
        private void ConnectSmartCardsBounded(bool aOnlyWhenReadersChanged)
        {
            // Only one worker runs at a time; a call made while a previous worker still waits for
            // the readers is skipped and logged.
            if (System.Threading.Interlocked.CompareExchange(ref _smartCardConnectBusy, 1, 0) != 0)
            {
                Log("ConnectSmartCard: the previous connect is still waiting for the readers - skipped");
                return;
            }
            var lWorker = new System.Threading.Thread(() =>
            {
                try
                {
                    // An unchanged list returns early, and the finally block still clears the busy
                    // flag.
                    if (aOnlyWhenReadersChanged && SameReaders(ListReaders(), _lastReaders))
                    {
                        Log("ScheduleSmartCardReconnect: reader list unchanged, no reconnect");
                        return;
                    }
                    ConnectSmartCards();
                }
                catch (Exception lEx) { DebugLog.Warn("ConnectSmartCard worker: " + lEx.Message, "Hardware"); }
                finally { System.Threading.Interlocked.Exchange(ref _smartCardConnectBusy, 0); }
            }) { IsBackground = true, Name = "ConnectSmartCard" };
            lWorker.Start();
            // The caller waits at most 10 s. A worker still running after that keeps going in the
            // background, connects the readers once they answer, and then clears the flag.
            if (!lWorker.Join(SmartCardConnectTimeoutMs))
                DebugLog.Warn($"ConnectSmartCard: no answer from the smartcard readers after {SmartCardConnectTimeoutMs} ms - continuing without them, they connect as soon as the readers answer", "Hardware");
        }

        // Case- and order-insensitive comparison of two reader lists.
        private static bool SameReaders(string[] aReaders, string[] aPrevious)
        {
            // Null on either side counts as different, so a failed listing always triggers a
            // reconnect. Example: {"b","A"} and {"a","B"} sort into the same order and compare
            // equal.
            if (aReaders == null || aPrevious == null || aReaders.Length != aPrevious.Length) return false;
            var lA = aReaders.OrderBy(r => r, StringComparer.OrdinalIgnoreCase).ToArray();
            var lB = aPrevious.OrderBy(r => r, StringComparer.OrdinalIgnoreCase).ToArray();
            for (int i = 0; i < lA.Length; i++)
                if (!string.Equals(lA[i], lB[i], StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }
    }
}
