using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.General;

namespace TorveNo.Helpers
{
    /// <summary>
    /// Opens the gates of this client: through the ethernet relay when the client settings switch it on, else the
    /// USB IO unit, else the relay controller on a COM port (its own or the check-in reader's). A gate is one of
    /// 1 to 16; the check-in, check-out and the second and third reader each have their gate in the settings.
    /// </summary>
    internal static class GateController
    {
        private static readonly object _lock = new object();
        private static int _ioHandle;
        private static bool _ioChecked;
        private static SerialPort _relayPort;
        private static readonly Timer _releaseTimer = new Timer(s => ReleaseIoUnit());

        /// <summary>The port of the check-in reader, which the relay controller may share.</summary>
        public static Func<SerialPort> ReaderPort { get; set; }

        private static ClientSettings Settings => (Application.Current as App)?.ClientSettings;

        public static bool IoUnitInstalled
        {
            get
            {
                lock (_lock)
                {
                    if (!_ioChecked)
                    {
                        _ioChecked = true;
                        _ioHandle = ioKit.IowKitOpenDevice() != 0 ? ioKit.IowKitGetDeviceHandle(1) : 0;
                    }
                    return _ioHandle != 0;
                }
            }
        }

        /// <summary>Version 2 units take gates 1 to 8 in one byte.</summary>
        public static bool IoUnitVersion2 => IoUnitInstalled && ioKit.IowKitGetProductId(_ioHandle) == ioKit.IOWKIT_PRODUCT_ID_IOW24;

        public static string IoUnitSerial
        {
            get
            {
                if (!IoUnitInstalled) return string.Empty;
                byte[] lBuffer = new byte[18];
                return ioKit.IowKitGetSerialNumber(_ioHandle, ref lBuffer[0]) != 0
                    ? Encoding.Unicode.GetString(lBuffer).TrimEnd('\0')
                    : string.Empty;
            }
        }

        /// <summary>A USB IO unit was plugged in: it is looked up again at the next use.</summary>
        public static void IoUnitArrived()
        {
            lock (_lock) _ioChecked = false;
        }

        public static void IoUnitRemoved()
        {
            lock (_lock)
            {
                if (_ioHandle != 0) ioKit.IowKitCloseDevice(_ioHandle);
                _ioHandle = 0;
                _ioChecked = true;
            }
        }

        /// <summary>The COM port of the relay controller when it has one of its own, else empty.</summary>
        public static string RelayPortName
        {
            get
            {
                string lPort = Settings?.ComPortRelayController ?? string.Empty;
                return lPort.Length > 0 && lPort != (Settings?.ComPort ?? string.Empty) ? lPort : string.Empty;
            }
        }

        /// <summary>Opens the entry gate of the reader aSource (empty: the check-in gate), with its buzzer.</summary>
        public static void OpenIn(string aSource)
        {
            ClientSettings lSettings = Settings;
            if (lSettings == null) return;
            if (Same(aSource, lSettings.Comport2ndCheckin)) OpenGate(lSettings.Gate2ndCheckIn);
            else if (Same(aSource, lSettings.Comport3thCheckin)) OpenGate(lSettings.Gate3thCheckIn);
            else OpenGate(lSettings.GateCheckIn, lSettings.GateCheckInBuzzer);
        }

        public static void OpenIn() => OpenIn(string.Empty);

        /// <summary>Opens the exit gate of the reader aSource (empty: the check-out gate).</summary>
        public static void OpenOut(string aSource)
        {
            ClientSettings lSettings = Settings;
            if (lSettings == null) return;
            OpenGate(Same(aSource, lSettings.ComPort2ndCheckOut) ? lSettings.Gate2ndCheckOut : lSettings.GateCheckOut);
        }

        public static void OpenOut() => OpenOut(string.Empty);

        /// <summary>A refused scan: the gates stay shut and the check-in points hear of it.</summary>
        public static void OpenNegative()
        {
            try { GateSignal.Broadcast("REFUSED"); }
            catch (Exception ex) { DebugLog.Warn("gate: " + ex.Message, "Gate"); }
        }

        public static void OpenGate(int aGate) => OpenGate(aGate, 0);

        /// <summary>Opens gate aGate (and aGate2, e.g. a buzzer, at the same time); gates run from 1 to 16.</summary>
        public static void OpenGate(int aGate, int aGate2)
        {
            if (aGate < 1 || aGate > 16)
            {
                DebugLog.Warn("gate number not possible: " + aGate, "Gate");
                return;
            }
            ClientSettings lSettings = Settings;
            try
            {
                if (lSettings != null && lSettings.EthernetRelayCheckIn == 1)
                {
                    string lText = lSettings.EthernetRelayCheckInText;
                    SendEthernet((string.IsNullOrEmpty(lText) ? "OPENGATE" : lText) + " " + aGate, lSettings);
                }
                else if (IoUnitInstalled && WriteIoUnit(aGate, aGate2))
                    _releaseTimer.Change(GateTimeMs((Application.Current as App)?.ConnectedUser), Timeout.Infinite);
                else if (!string.IsNullOrEmpty(lSettings?.ComPortRelayController)) WriteRelay("OPENGATE " + aGate, lSettings);
                else DebugLog.Info("gate " + aGate + ": no relay connected", "Gate");
            }
            catch (Exception ex) { DebugLog.Warn("gate " + aGate + ": " + ex.Message, "Gate"); CustomerDisplay.ShowGateFailed(); }
        }

        private static bool Same(string aSource, string aPort)
        {
            return !string.IsNullOrEmpty(aSource) && !string.IsNullOrEmpty(aPort)
                && string.Equals(aSource.Trim(), aPort.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private static void SendEthernet(string aMessage, ClientSettings aSettings)
        {
            byte[] lBytes = Encoding.ASCII.GetBytes(aMessage);
            string lIp = aSettings.EthernetRelayCheckInIP ?? string.Empty;
            using (var lClient = new UdpClient(lIp.Contains("::") ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork))
            {
                if (lIp.Length == 0) lClient.Send(lBytes, lBytes.Length, new IPEndPoint(IPAddress.Broadcast, aSettings.EthernetRelayCheckInPort));
                else lClient.Send(lBytes, lBytes.Length, new IPEndPoint(IPAddress.Parse(lIp), aSettings.EthernetRelayCheckInPort));
            }
        }

        /// <summary>How long an opened gate stays open: the club's checkin_gate_time_ms, else 1500 ms.</summary>
        public static int GateTimeMs(ConnectedUser aUser)
        {
            string lValue;
            try { lValue = aUser?.GetParameterValue("checkin_gate_time_ms", aUser.CurrentClub?.Id ?? 0); }
            catch { lValue = null; }
            return int.TryParse(lValue, out int lMs) && lMs > 0 ? lMs : 1500;
        }

        /// <summary>
        /// Each relay bit is set for every gate that is not opened, so the gate to open is the cleared bit: gates 1 to
        /// 8 in the first byte, 9 to 16 in the second. False when the unit took fewer bytes: then no release follows.
        /// </summary>
        private static bool WriteIoUnit(int aGate, int aGate2)
        {
            // Stopped first, so the release is timed from this opening and not from an earlier one.
            _releaseTimer.Change(Timeout.Infinite, Timeout.Infinite);
            int lLow = 0, lHigh = 0;
            for (int g = 1; g <= 16; g++)
            {
                if (g == aGate || g == aGate2) continue;
                if (g <= 8) lLow |= 1 << (g - 1);
                else lHigh |= 1 << (g - 9);
            }
            int lProduct = ioKit.IowKitGetProductId(_ioHandle);
            int lLength = lProduct == ioKit.IOWKIT_PRODUCT_ID_IOW24 ? 3 : lProduct == ioKit.IOWKIT_PRODUCT_ID_IOW40 ? 5 : 8;
            byte[] lData = IoUnitVersion2
                ? new byte[] { 0, (byte)lLow, 0, 0, 0, 0, 0, 0 }
                : new byte[] { 0, 0, (byte)lLow, (byte)lHigh, 0, 0, 0, 0 };
            if (ioKit.IowKitWrite(_ioHandle, 0, ref lData[0], lLength) == lLength) return true;
            DebugLog.Warn("IO unit: write failed", "Gate");
            return false;
        }

        /// <summary>All relay bits set again: no gate is open.</summary>
        private static void ReleaseIoUnit()
        {
            lock (_lock)
            {
                if (_ioHandle == 0) return;
                int lProduct = ioKit.IowKitGetProductId(_ioHandle);
                int lLength = lProduct == ioKit.IOWKIT_PRODUCT_ID_IOW24 ? 3 : lProduct == ioKit.IOWKIT_PRODUCT_ID_IOW40 ? 5 : 8;
                byte[] lData = { 0, 255, 255, 255, 0, 0, 0, 0 };
                try { ioKit.IowKitWrite(_ioHandle, 0, ref lData[0], lLength); }
                catch (Exception ex) { DebugLog.Warn("IO unit release: " + ex.Message, "Gate"); }
            }
        }

        /// <summary>A text line to the relay controller, on the check-in reader's port when they share it.</summary>
        private static void WriteRelay(string aCommand, ClientSettings aSettings)
        {
            string lPortName = aSettings.ComPortRelayController;
            SerialPort lShared = ReaderPort?.Invoke();
            if (lShared != null && lShared.IsOpen && string.Equals(lShared.PortName, lPortName, StringComparison.OrdinalIgnoreCase))
            {
                lShared.WriteLine(aCommand);
                return;
            }
            lock (_lock)
            {
                if (_relayPort == null || !_relayPort.IsOpen || _relayPort.PortName != lPortName)
                {
                    _relayPort?.Dispose();
                    _relayPort = new SerialPort(lPortName, 9600);
                    _relayPort.Open();
                }
                _relayPort.WriteLine(aCommand);
            }
        }
    }
}
