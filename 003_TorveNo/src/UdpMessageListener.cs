/*
 * Receives plain-text and XML datagrams on one UDP port on a background thread and turns them into
 * calls on public Action fields that other code assigns. Start binds the socket to the configured
 * port or DefaultPort, counts attempts and records the first failure. RetryIfNeeded opens the
 * socket again after a failed start unless Stop was called. Listen handles shutdown and restart
 * commands itself, normalises the rest and queues Handle on the WPF dispatcher, so handlers run on
 * the UI thread. Handle tests markers in a fixed order and parses XML payloads into ids or a
 * RemoteCheckIn, ignoring documents whose root Status is "fail".
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Listens for UDP messages from the payment terminal, the check-in controller
    /// and services, and raises the matching handler on the UI thread.
    /// </summary>
    public sealed class UdpMessageListener
    {
        /// <summary>
        /// Used when no positive port is configured or the settings cannot be read.
        /// </summary>
        public const int DefaultPort = 11001;

        /// <summary>
        /// Shared instance through which callers reach the listener.
        /// </summary>
        public static UdpMessageListener Instance { get; } = new UdpMessageListener();

        private UdpClient _udp;
        private Thread _thread;
        /// <summary>
        /// Written by Stop on the caller's thread and read by the listener thread's loop.
        /// </summary>
        private volatile bool _stopping;

        /// <summary>
        /// Handler fields are invoked with ?.Invoke, so a message whose handler is unassigned is
        /// dropped.
        /// </summary>
        public Action DebitRequest;

        public Action ReloadCheckIns;

        public Action<int> BarcodeNotFound;

        public Action<RemoteCheckIn> CheckInDone;

        public Action<int> CheckedOut;

        public Action<int> PrintReservations;

        public Action PrintQr;

        public Action OpenGateIn;

        public Action OpenGateOut;

        public Action<int> ShowMember;
        /// <summary>
        /// Counts Start calls that got past the early checks; used to log only the first failure
        /// and to report success after retries.
        /// </summary>
        private int _attempts;
        private bool _stopped;

        private static ClientSettings Settings
        {
            get
            {
                return (Application.Current as App)?.ClientSettings;
            }
        }

        /// <summary>
        /// True when this pc has a job for the UDP port: the terminal bridge or a
        /// configured port.
        /// </summary>
        public static bool ShouldListen
        {
            get
            {
                try
                {
                    // True when the terminal bridge is configured or a positive port is set; any
                    // exception gives false.
                    return TerminalBridge.Configured || (Settings?.UdpListenerPort ?? 0) > 0;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool Listening
        {
            get
            {
                // Reflects whether the socket is open, not whether the thread is still running.
                return _udp != null;
            }
        }

        public void Start()
        {
            // Does nothing, and counts no attempt, while a socket is open or nothing needs
            // listening.
            if (_udp != null || !ShouldListen)
                return;
            _attempts++;
            _stopped = false;

            int lPort = DefaultPort;
            try
            {
                // Null settings throw here and are caught, keeping DefaultPort.
                if (Settings.UdpListenerPort > 0)
                    lPort = Settings.UdpListenerPort;
            }
            catch
            {
            }

            try
            {
                _udp = new UdpClient(lPort);
            }
            catch (SocketException ex)
            {
                DebugLog.Warn("UDP-poort " + lPort + " niet beschikbaar (draait torveno.exe nog op deze pc?): " + ex.Message, "Udp");
                _udp = null;
                // Only the first failed attempt is written to the server log; it records a note
                // when more than one process named TorveNo is running, and otherwise the exception
                // itself.
                if (_attempts == 1)
                {
                    try
                    {
                        ConnectedUser lUser = (Application.Current as App)?.ConnectedUser;
                        if (Process.GetProcessesByName("TorveNo").Length > 1)
                            lUser?.InsertLoggingError("More than 1 torveno.exe running");
                        else
                            lUser?.InsertLoggingError(ex);
                    }
                    catch
                    {
                    }
                }
                return;
            }

            // Reset before the thread starts, so a previous Stop does not end the new loop; a
            // background thread does not keep the process alive.
            _stopping = false;
            _thread = new Thread(Listen) { IsBackground = true, Name = "UdpMessageListener" };
            _thread.Start();
            DebugLog.Info("luistert op UDP " + lPort, "Udp");

            // A success after earlier failures is reported with the count, for example "<3>" on
            // the third attempt.
            if (_attempts > 1)
            {
                try
                {
                    (Application.Current as App)?.ConnectedUser?.InsertLoggingInformation("StartListening success after <" + _attempts + "> attempts.", "TorveNo.Main.StartListening");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Tries to open the socket again when an earlier start could not get the
        /// port and the listener was not stopped on purpose.
        /// </summary>
        public void RetryIfNeeded()
        {
            // Retries only after at least one Start, while no socket is open and Stop has not been
            // called.
            if (_attempts == 0 || _udp != null || _stopped)
                return;
            Start();
        }

        public void Stop()
        {
            /* _stopped keeps RetryIfNeeded from re-opening the socket */
            _stopping = true;
            _stopped = true;
            try
            {
                // Closing the socket makes the blocking Receive on the listener thread throw;
                // _stopping is already set, so the SocketException branch breaks too.
                _udp?.Close();
            }
            catch
            {
            }
            // After this, a Receive on the cleared field raises NullReferenceException, which the
            // loop also treats as the end.
            _udp = null;
        }

        private void Listen()
        {
            // Receive fills this with the sender's address, which is only logged.
            IPEndPoint lRemote = new IPEndPoint(IPAddress.Any, 0);
            while (!_stopping)
            {
                byte[] lData;
                try
                {
                    lData = _udp.Receive(ref lRemote);
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (NullReferenceException)
                {
                    break;
                }
                catch (SocketException)
                {
                    // Other socket errors are skipped and the loop keeps listening.
                    if (_stopping)
                        break;
                    continue;
                }

                // Bytes outside ASCII decode as '?'; leading and trailing NUL, CR and LF
                // characters are removed.
                string lText = Encoding.ASCII.GetString(lData).Trim('\0', '\r', '\n');
                DebugLog.Info("UDP van " + lRemote.Address + ": " + lText, "Udp");

                try
                {
                    // EXIT is read and ignored.
                    if (lText == "EXIT")
                        continue;
                    if (lText == "SHUTDOWN")
                    {
                        // Shutdown and restart run the Windows shutdown command directly on this
                        // thread and are not passed to Handle.
                        Process.Start("shutdown", "/s");
                        continue;
                    }
                    if (lText == "RESTART")
                    {
                        Process.Start("shutdown", "/r");
                        continue;
                    }
                    // Prefix matching is case-sensitive: "MESSAGE<CheckIn>..." becomes
                    // "<CheckIn>...", and any text starting with CHECKIN collapses to "CHECKIN",
                    // which Handle turns into a reload.
                    if (lText.StartsWith("MESSAGE"))
                        lText = lText.Substring("MESSAGE".Length);
                    else if (lText.StartsWith("CHECKIN"))
                        lText = "CHECKIN";
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("UDP-bericht faalde: " + ex.Message, "Udp");
                    continue;
                }

                // Copied into a local for the lambda, since lText is reassigned on the next pass.
                string lMessage = lText;
                try
                {
                    // BeginInvoke queues the call without waiting; with no application or
                    // dispatcher the message is dropped.
                    Application.Current?.Dispatcher?.BeginInvoke(new Action(() => Handle(lMessage)));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Dispatches a received message to the matching handler.
        /// </summary>
        private void Handle(string aText)
        {
            try
            {
                // Upper-case copy for case-insensitive tag tests; the BANKSYS, CHECKIN and
                // DisplayId tests use the original, case-sensitive text.
                string lUpper = aText.ToUpperInvariant();

                // The first match wins, so order matters: a check-in document with BARCODENOTFOUND
                // is caught before the general </CHECKIN> branch. Text matching nothing is
                // ignored.
                if (aText.Contains("BANKSYS DEBIT"))
                {
                    DebitRequest?.Invoke();
                    return;
                }

                if (aText.StartsWith("CHECKIN"))
                {
                    ReloadCheckIns?.Invoke();
                    return;
                }

                if (lUpper.Contains("<CHECKIN>") && lUpper.Contains("BARCODENOTFOUND"))
                {
                    int lDisplayId = 0;
                    // DisplayId is optional; absent or non-numeric gives 0.
                    if (aText.Contains("<DisplayId>"))
                        lDisplayId = Int(Load(aText).SelectSingleNode("//DisplayId")?.InnerText) ?? 0;
                    BarcodeNotFound?.Invoke(lDisplayId);
                    return;
                }

                if (lUpper.Contains("</CHECKIN>"))
                {
                    HandleCheckIn(aText);
                    return;
                }

                if (lUpper.Contains("<CHECKOUT>"))
                {
                    XmlDocument lDoc = Load(aText);
                    if (Failed(lDoc))
                        return;
                    int? lMemberId = Int(lDoc.SelectSingleNode("//MemberId")?.InnerText);
                    // A checkout without a numeric MemberId is ignored.
                    if (lMemberId != null)
                        CheckedOut?.Invoke((int)lMemberId);
                    return;
                }

                if (lUpper.Contains("</PRINTRESERVATIONS>"))
                {
                    XmlDocument lDoc = Load(aText);
                    if (Failed(lDoc))
                        return;
                    // A missing SequenceNo attribute reads as empty and becomes 0.
                    PrintReservations?.Invoke(Int(lDoc.DocumentElement.GetAttribute("SequenceNo")) ?? 0);
                    return;
                }

                if (lUpper.Contains("</PRINTQR>"))
                {
                    if (Failed(Load(aText)))
                        return;
                    PrintQr?.Invoke();
                    return;
                }

                // Exact match, case-insensitive through lUpper.
                if (lUpper == "OPENGATE")
                {
                    OpenGateIn?.Invoke();
                    return;
                }

                if (lUpper == "OPENGATEOUT")
                {
                    OpenGateOut?.Invoke();
                    return;
                }

                if (lUpper.StartsWith("SHOWMEMBER"))
                {
                    // "SHOWMEMBER 1234" leaves " 1234", which Int trims to 1234; cutting the
                    // original text is safe because the ASCII-decoded text has the same length
                    // upper-cased.
                    int? lMemberId = Int(aText.Substring("SHOWMEMBER".Length));
                    if (lMemberId != null)
                        ShowMember?.Invoke((int)lMemberId);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Malformed XML from Load ends up here and is logged with the message text.
                DebugLog.Warn("UDP-bericht verwerken mislukt: " + ex.Message + " — " + aText, "Udp");
            }
        }

        private void HandleCheckIn(string aText)
        {
            XmlDocument lDoc = Load(aText);
            if (Failed(lDoc))
                return;
            // Without a MemberId node the result is ignored; a non-numeric MemberId still raises
            // CheckInDone with 0.
            System.Xml.XmlNode lMember = lDoc.SelectSingleNode("//MemberId");
            if (lMember == null)
                return;
            // Missing optional nodes give 0 or empty strings; PrintReservations is true only for
            // the root attribute "true", in any case.
            CheckInDone?.Invoke(new RemoteCheckIn
            {
                PrintReservations = string.Equals(lDoc.DocumentElement.GetAttribute("PrintReservations"), "true", StringComparison.OrdinalIgnoreCase),
                DisplayId = Int(lDoc.SelectSingleNode("//DisplayId")?.InnerText) ?? 0,
                DisplayName = lDoc.SelectSingleNode("//DisplayName")?.InnerText ?? string.Empty,
                MemberId = Int(lMember.InnerText) ?? 0,
                Message = lDoc.SelectSingleNode("//CheckInResult")?.InnerText ?? string.Empty,
                ResultId = Int(lDoc.SelectSingleNode("//CheckInResultId")?.InnerText) ?? 0,
                FullName = lDoc.SelectSingleNode("//FullName")?.InnerText ?? string.Empty,
                SequenceNo = Int(lDoc.SelectSingleNode("//SequenceNo")?.InnerText) ?? 0
            });
        }

        private static XmlDocument Load(string aText)
        {
            XmlDocument lDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed text, which Handle catches.
            lDoc.LoadXml(aText);
            return lDoc;
        }

        private static bool Failed(XmlDocument aDocument)
        {
            // A missing Status attribute reads as empty and counts as not failed.
            return string.Equals(aDocument.DocumentElement?.GetAttribute("Status"), "fail", StringComparison.OrdinalIgnoreCase);
        }

        private static int? Int(string aText)
        {
            int lValue;
            // Null becomes empty; surrounding spaces are trimmed: " 42 " gives 42, while "abc" or
            // an overflowing value gives null.
            return int.TryParse((aText ?? string.Empty).Trim(), out lValue) ? (int?)lValue : null;
        }
    }

    /// <summary>The result of a check-in reported over UDP</summary>
    public sealed class RemoteCheckIn
    {
        /// <summary>
        /// Filled only by HandleCheckIn, where missing numbers are 0 and missing texts are empty.
        /// </summary>
        public int DisplayId { get; set; }

        public string DisplayName { get; set; }

        public int MemberId { get; set; }

        public string Message { get; set; }

        public int ResultId { get; set; }

        public string FullName { get; set; }

        public int SequenceNo { get; set; }

        public bool PrintReservations { get; set; }
    }
}
