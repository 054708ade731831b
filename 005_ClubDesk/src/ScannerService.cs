/*
 * Turns scanner, card-reader and eID input into one stream of events on the UI thread, and talks
 * to a payment terminal in XML. ScannerService.Start reads this machine's client settings once and
 * starts the serial scanner or the ACR120 reader, and the PC/SC reader if it is enabled. Every
 * reader reports through Raise, RaiseEid or RaiseHint, which drop blanks and duplicates and queue
 * the handler onto the WPF dispatcher. ShopMasterClient builds request XML, sends it over HTTP or
 * raw TCP and switches protocol when the reply shows the other one, then parses the terminal's
 * reply into an SmStatus. EidReader first checks through the PKCS#11 module that a card token is
 * present, then reads identity, address and photo into an EidData.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.Beid;
using Drabezo.Utilities.SmartCard;
using Net.Sf.Pkcs11;
using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;

namespace Club_Desk
{
    /// <summary>
    /// Altijd-aan scanner/kaartlezer-service voor de hele app.
    /// Eén plek die alle mogelijke bronnen aanspreekt en de resultaten samenvoegt tot één stroom
    /// die elke pagina kan afvragen.
    ///
    /// Wat er start hangt af van de clientsettings van deze machine:
    ///   - ComPortBar = COMx                → seriële scanner
    ///   - ComPortBar = USB                 → ACR120-lezer
    ///   - SmartcardReaderDisabled uit      → PC/SC-kaartlezer
    ///   - ConnectEid aan                   → + Belgische eID-lezer
    /// </summary>
    internal static class ScannerService
    {
        /// <summary>
        /// Each reader field stays null when that source is not configured or its Start returned
        /// false, so Stop can skip it.
        /// </summary>
        private static SerialScanner _serial;
        private static Acr120Reader _acr120;
        private static SmartCardReader _smartcard;
        /// <summary>
        /// Set only after client settings were found, so a preview run without settings can still
        /// start the readers on a later call; only Stop clears it.
        /// </summary>
        private static bool _started;

        private static readonly object _sync = new object();
        /// <summary>
        /// Last accepted code and its time. They are shared by all sources and only touched under
        /// _sync.
        /// </summary>
        private static string _lastCode = string.Empty;
        private static DateTime _lastAt = DateTime.MinValue;
        /// <summary>
        /// The window is measured from the last accepted scan: the same code at 0, 500 and 1000 ms
        /// is accepted, dropped (500 &lt; 750), then accepted again (1000 ≥ 750).
        /// </summary>
        private const int DedupMs = 750;  // zelfde code binnen dit venster = tweede event van dezelfde scan

        /// <summary>
        /// All three events are raised on the dispatcher thread, never on a reader's own thread.
        /// </summary>
        public static event System.Action<string> CodeScanned;   // gescande code / kaartnummer
        public static event System.Action<EidData> EidRead;       // gelezen Belgische eID
        public static event System.Action<string> ScanHint;       // toelichting voor de gebruiker

        /// <summary>Start eenmalig per sessie; veilig om meerdere keren aan te roepen.</summary>
        public static void Start(ConnectedUser cu)
        {
            // Logs club id 0 when there is no user or no current club.
            DebugLog.Method("club " + (cu?.CurrentClub?.Id ?? 0));
            if (_started) { DebugLog.Info("scanners al gestart", "Scanner"); return; }
            // Without an App instance or its settings (designer preview), nothing starts and
            // _started stays false.
            var cs = (Application.Current as App)?.ClientSettings;
            if (cs == null) { DebugLog.Info("scanners: geen clientsettings (preview) — niet gestart", "Scanner"); return; }
            _started = true;

            // Zelfde poort voor scanner en kassalade: de lade kan de scanner blokkeren. Enkel loggen.
            try
            {
                // Null ports become empty and the comparison ignores case, so "com3" and "COM3"
                // trigger the warning; an empty scanner port never warns. This check is diagnostic
                // only, so any failure is swallowed.
                var bar = (cs.ComPortBar ?? string.Empty).Trim();
                var dl = (cs.ComPortDrawerBar ?? string.Empty).Trim();
                if (bar.Length > 0 && bar.Equals(dl, StringComparison.OrdinalIgnoreCase))
                    DebugLog.Warn("scanner én kassalade op dezelfde poort " + bar + " — de lade kan de scanner blokkeren", "Scanner");
            }
            catch { }

            // The two start steps are independent: a failed serial or ACR120 start does not stop
            // the PC/SC reader from starting.
            StartSerialOrAcr120(cu, cs);
            StartSmartcard(cu, cs);
        }

        // Seriële scanner (COM) of ACR120 (USB) — beide via dezelfde poort-instelling.
        private static void StartSerialOrAcr120(ConnectedUser cu, ClientSettings cs)
        {
            // The port stays empty if the settings getter throws, which ends in the "not
            // configured" branch.
            var port = string.Empty;
            try { port = (cs.ComPortBar ?? string.Empty).Trim(); } catch { }

            // "USB" = ACR120-lezer.
            if (port.Equals("USB", StringComparison.OrdinalIgnoreCase))
            {
                // The ACR120 is chosen by the exact word USB, ignoring case, and the COM check is
                // then skipped.
                _acr120 = new Acr120Reader();
                if (!_acr120.Start(Raise)) _acr120 = null;
                return;
            }

            // Een COMx-poort = seriële scanner. Geen/onbekende poort → niks.
            if (port.IndexOf("COM", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Any value containing COM, such as "COM3" or "com10", selects the serial scanner.
                // autoSend is false only when parameter "checkin_mifare" is exactly "0"; a null
                // user or a failing lookup leaves it true.
                var autoSend = true;
                try { autoSend = cu?.GetParameterValue("checkin_mifare", 0) != "0"; } catch { }
                _serial = new SerialScanner();
                if (!_serial.Start(cs, autoSend, Raise)) _serial = null;
                return;
            }
            // Reached for an empty port and for any value that is neither USB nor contains COM.
            DebugLog.Info("geen seriële/ACR120 scanner geconfigureerd (ComPortBar leeg)", "Scanner");
        }

        private static void StartSmartcard(ConnectedUser cu, ClientSettings cs)
        {
            // Both flags default to false when their getter throws, so a failing
            // SmartcardReaderDisabled leaves PC/SC enabled.
            var connectEid = false;
            try { connectEid = cs.ConnectEid; } catch { }

            var disabled = false;
            try { disabled = cs.SmartcardReaderDisabled; } catch { }
            if (disabled) { DebugLog.Info("PC/SC uitgeschakeld (SmartcardReaderDisabled)", "Scanner"); return; }

            DebugLog.Info("PC/SC starten (eid=" + connectEid + ")", "Scanner");
            _smartcard = new SmartCardReader();
            // The eID callback is passed only with ConnectEid, otherwise null, while hints are
            // always wired. EidPresence starts whenever ConnectEid is on, even if the reader's
            // Start failed.
            if (!_smartcard.Start(Raise, connectEid ? (System.Action<EidData>)RaiseEid : null, RaiseHint)) _smartcard = null;
            // ConnectEid: ook de aanwezigheid van een eID-kaart blijven volgen.
            if (connectEid) EidPresence.Start();
        }

        /// <summary>
        /// Each source is stopped in its own try, so one failure does not skip the others. Clearing
        /// _started lets Start run again afterwards.
        /// </summary>
        public static void Stop()
        {
            DebugLog.Method(null);
            try { EidPresence.Stop(); } catch { }
            try { _serial?.Stop(); } catch { }
            try { _acr120?.Stop(); } catch { }
            try { _smartcard?.Stop(); } catch { }
            _serial = null;
            _acr120 = null;
            _smartcard = null;
            _started = false;
            DebugLog.Info("scanners gestopt", "Scanner");
        }

        /// <summary>
        /// Called from reader threads. Blank codes are dropped and the code is trimmed before the
        /// duplicate check, so " 123" and "123" count as the same scan.
        /// </summary>
        private static void Raise(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return;
            code = code.Trim();
            // Onder één lock: meerdere bronnen kunnen tegelijk een code melden.
            lock (_sync)
            {
                var now = DateTime.Now;
                // Zelfde code vlak na elkaar = het tweede event van dezelfde scan.
                if (code == _lastCode && (now - _lastAt).TotalMilliseconds < DedupMs)
                { DebugLog.Info("scan '" + code + "' genegeerd (dubbel binnen " + DedupMs + "ms)", "Scanner"); return; }
                // Updated only for accepted codes, so a dropped duplicate does not extend the
                // window.
                _lastCode = code;
                _lastAt = now;
            }
            try
            {
                // BeginInvoke queues the handler without blocking the reader thread. Without an
                // application or dispatcher the code is silently dropped. A handler exception is
                // logged so one failing page does not break the dispatcher.
                Application.Current?.Dispatcher?.BeginInvoke((System.Action)(() =>
                {
                    try { CodeScanned?.Invoke(code); }
                    catch (Exception ex) { DebugLog.Warn("scan-handler faalde: " + ex.Message, "Scanner"); }
                }));
            }
            catch (Exception ex) { DebugLog.Warn("scan marshallen mislukt: " + ex.Message, "Scanner"); }
        }

        /// <summary>Toelichting voor de gebruiker bij PC/SC, doorgegeven op de UI-thread.</summary>
        private static void RaiseHint(string message)
        {
            // Same marshalling as Raise, but without duplicate suppression: repeated hints all
            // reach the handlers.
            if (string.IsNullOrWhiteSpace(message)) return;
            try
            {
                Application.Current?.Dispatcher?.BeginInvoke((System.Action)(() =>
                {
                    try { ScanHint?.Invoke(message); }
                    catch (Exception ex) { DebugLog.Warn("scan-hint handler faalde: " + ex.Message, "Scanner"); }
                }));
            }
            catch (Exception ex) { DebugLog.Warn("scan-hint marshallen mislukt: " + ex.Message, "Scanner"); }
        }

        private static void RaiseEid(EidData data)
        {
            // Null results are dropped; otherwise queued to EidRead on the UI thread just like
            // scans.
            if (data == null) return;
            try
            {
                Application.Current?.Dispatcher?.BeginInvoke((System.Action)(() =>
                {
                    try { EidRead?.Invoke(data); }
                    catch (Exception ex) { DebugLog.Warn("eID-handler faalde: " + ex.Message, "Scanner"); }
                }));
            }
            catch (Exception ex) { DebugLog.Warn("eID marshallen mislukt: " + ex.Message, "Scanner"); }
        }
    }

    /// <summary>
    /// Client voor de ShopMaster (ASMP). Het toestel is ingesteld als "http://host:port" of "host:port":
    /// - "http://..."  → HTTP POST.
    /// - anders (host:port) → ruwe TCP-socket.
    /// Antwoordt het toestel in het andere protocol, dan wordt omgeschakeld.
    /// </summary>
    internal sealed class ShopMasterClient
    {
        /// <summary>
        /// XML namespace shared by the debit, state and cancel requests.
        /// </summary>
        private const string Ns = "http://download.antenor.eu/APS/ShopmasterXML";
        private readonly string _host;
        private readonly int _port;
        private readonly string _url;
        /// <summary>
        /// Kept per instance, so after one switch all later sends go straight to the detected
        /// protocol.
        /// </summary>
        private bool _useHttp;   // start volgens de instelling, schakelt om als het toestel anders antwoordt

        /// <summary>
        /// False when the setting was empty or could not be parsed as host and port.
        /// </summary>
        public bool HasEndpoint { get { return _host.Length > 0; } }
        public string Endpoint { get { return _host + ":" + _port; } }

        public ShopMasterClient(string cfg)
        {
            cfg = (cfg ?? string.Empty).Trim();
            ParseEndpoint(cfg, out _host, out _port);
            _useHttp = cfg.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                       || cfg.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            _url = _useHttp ? cfg : "http://" + cfg;

            // De ShopMaster serveert zijn XML op /asmp.xml — niet op de root.
            try
            {
                var u = new Uri(_url);
                if (u.AbsolutePath == "/" || u.AbsolutePath.Length == 0)
                    _url = _url.TrimEnd('/') + "/asmp.xml";
                else if (u.AbsolutePath.Equals("/asmp", StringComparison.OrdinalIgnoreCase))
                    _url = _url.TrimEnd('/') + ".xml"; // /asmp zonder extensie aanvullen
            }
            catch { }
        }

        private static void ParseEndpoint(string url, out string host, out int port)
        {
            host = string.Empty; port = 0;
            if (string.IsNullOrWhiteSpace(url)) return;
            try
            {
                var u = new Uri(url.Contains("://") ? url : "tcp://" + url);
                host = u.Host;
                port = u.Port > 0 ? u.Port : 80;
            }
            catch { host = string.Empty; port = 0; }
        }

        /// <summary>
        /// Stuurt een ASMP-XML-bericht naar de ShopMaster en geeft het antwoord terug. Begint met het
        /// ingestelde protocol en schakelt om als het toestel het andere blijkt te spreken.
        /// </summary>
        public string SendXml(string xml)
        {
            // Only a ServerProtocolViolation, meaning the reply was not HTTP, causes a fallback to
            // TCP; other web errors propagate to the caller. In both switch paths the same message
            // is sent a second time over the other protocol.
            if (_useHttp)
            {
                try { return SendHttp(xml); }
                catch (System.Net.WebException ex) when (ex.Status == System.Net.WebExceptionStatus.ServerProtocolViolation)
                {
                    DebugLog.Info("ShopMaster spreekt geen HTTP — omgeschakeld naar raw TCP", "Terminal");
                    _useHttp = false;
                    return SendRaw(xml);
                }
            }
            var reply = SendRaw(xml);
            if (LooksLikeHttp(reply))
            {
                DebugLog.Info("ShopMaster spreekt HTTP — omgeschakeld naar HTTP POST (" + _url + ")", "Terminal");
                _useHttp = true;
                return SendHttp(xml);
            }
            return reply;
        }

        /// <summary>
        /// Treated as HTTP when the reply starts with a status line or a doctype, or contains an
        /// HTML tag anywhere.
        /// </summary>
        private static bool LooksLikeHttp(string reply)
        {
            return !string.IsNullOrEmpty(reply)
                && (reply.StartsWith("HTTP/", StringComparison.OrdinalIgnoreCase)
                    || reply.StartsWith("<!DOCTYPE", StringComparison.OrdinalIgnoreCase)
                    || reply.IndexOf("<HTML", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private string SendHttp(string xml)
        {
            // Newlines are flattened so each message fits on one log line.
            DebugLog.Info("ShopMaster → (http) " + xml.Replace(Environment.NewLine, " "), "Terminal");
            var req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(_url);
                {
                    req.Method = "POST";
                    req.ContentType = "application/xml";
                    // Six-second limits for the request and for reading. With Expect100Continue
                    // off, the body is sent at once instead of first waiting for a 100 reply.
                    req.Timeout = 6000;
                    req.ReadWriteTimeout = 6000;
                    req.ServicePoint.Expect100Continue = false;
                    var data = Encoding.UTF8.GetBytes(xml);
                    req.ContentLength = data.Length;
                    using (var rs = req.GetRequestStream())
                        rs.Write(data, 0, data.Length);
                    // GetResponse throws a WebException on error statuses; SendXml catches only
                    // the protocol-violation case.
                    using (var resp = req.GetResponse())
                    using (var reader = new System.IO.StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    {
                        // Anything before the XML, such as leading junk, is cut off before the
                        // reply is logged and returned.
                        var reply = StripToXml(reader.ReadToEnd());
                        DebugLog.Info("ShopMaster ← " + reply.Replace("\r", " ").Replace("\n", " "), "Terminal");
                        return reply;
                    }
                }
        }

        private string SendRaw(string xml)
        {
            DebugLog.Info("ShopMaster → " + xml.Replace(Environment.NewLine, " "), "Terminal");
            using (var tcp = new TcpClient())
            {
                // A connect that takes longer than 4 seconds throws a plain Exception, which
                // reaches the caller of SendXml.
                if (!tcp.ConnectAsync(_host, _port).Wait(4000))
                    throw new Exception("verbinden met " + _host + ":" + _port + " duurde te lang");
                using (var ns = tcp.GetStream())
                {
                    ns.WriteTimeout = 4000;
                    ns.ReadTimeout = 6000;
                    var data = Encoding.UTF8.GetBytes(xml);
                    ns.Write(data, 0, data.Length);
                    ns.Flush();

                    var sb = new StringBuilder();
                    var buf = new byte[4096];
                    // Reads until IsComplete finds a known closing tag, the peer closes (n = 0) or
                    // a read times out after 6 s. A reply without a known tag therefore costs one
                    // full read timeout.
                    do
                    {
                        int n;
                        try { n = ns.Read(buf, 0, buf.Length); }
                        catch (System.IO.IOException) { break; } // time-out = geen verdere data
                        if (n <= 0) break;
                        sb.Append(Encoding.UTF8.GetString(buf, 0, n));
                    } while (!IsComplete(sb.ToString()));

                    var reply = StripToXml(sb.ToString());
                    DebugLog.Info("ShopMaster ← " + reply.Replace("\r", " ").Replace("\n", " "), "Terminal");
                    return reply;
                }
            }
        }

        /// <summary>
        /// The whole buffer is checked again after each chunk, for the closing tag of each expected
        /// reply type, ignoring case.
        /// </summary>
        private static bool IsComplete(string s)
        {
            return s.IndexOf("</DebitResponse>", StringComparison.OrdinalIgnoreCase) >= 0
                || s.IndexOf("</StateResponse>", StringComparison.OrdinalIgnoreCase) >= 0
                || s.IndexOf("</CommandResponse>", StringComparison.OrdinalIgnoreCase) >= 0
                || s.IndexOf("</Error>", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Prefers the XML declaration, otherwise the first '&lt;'. "junk&lt;?xml…" is cut to
        /// "&lt;?xml…". Text that already starts with '&lt;', or has none, is returned unchanged.
        /// </summary>
        private static string StripToXml(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            var i = s.IndexOf("<?xml", StringComparison.OrdinalIgnoreCase);
            if (i < 0) i = s.IndexOf('<');
            return i > 0 ? s.Substring(i) : s;
        }

        /// <summary>
        /// InProgress also covers empty or unparsable replies and replies with no matching
        /// transaction.
        /// </summary>
        internal enum SmStatus { InProgress, Paid, Failed, Error }

        /// <summary>
        /// Start een debit op de ShopMaster. Weigert het toestel omdat er nog een lopende transactie
        /// hangt ("ongoing"), dan wordt die geannuleerd en het debit opnieuw geprobeerd, tot 20 keer
        /// of tot <paramref name="keepGoing"/> false geeft.
        /// </summary>
        public SmStatus StartDebit(long cents, string issuer, int reference, Func<bool> keepGoing, Action onWait, out string message)
        {
            // Only an Error whose message contains "ongoing" enters the retry loop; every other
            // first result is returned as it is.
            var status = ParseStatus(SendXml(DebitXml(cents, issuer, reference)), reference, cents, out _, out message);
            if (status != SmStatus.Error || !IsBusyMessage(message)) return status;

            // onWait is called once, before the first cancel round, not on every round.
            if (onWait != null) onWait();
            // Each round sends a cancel, waits 1.5 s, asks keepGoing, then resends the debit. The
            // 20 rounds take at least 30 s of sleeping in the worst case. If keepGoing stops the
            // loop, the last Error status and its message are returned.
            for (int i = 0; i < 20; i++)
            {
                // The cancel reply is ignored, and so is a failed cancel; the next debit attempt
                // shows whether it worked.
                try { SendXml(CancelXml()); } catch { }   // wis de hangende transactie
                System.Threading.Thread.Sleep(1500);
                if (keepGoing != null && !keepGoing()) return status;
                status = ParseStatus(SendXml(DebitXml(cents, issuer, reference)), reference, cents, out _, out message);
                if (status != SmStatus.Error || !IsBusyMessage(message)) return status;
            }

            // Reached only after 20 busy replies; it replaces the terminal's own message but keeps
            // the Error status.
            message = "het toestel houdt een lopende betaling vast die niet geannuleerd raakt — sluit de transactie af op het toestel zelf (of in de testtool) en probeer opnieuw";
            return status;
        }

        /// <summary>
        /// Case-insensitive substring test; a null message is never busy.
        /// </summary>
        private static bool IsBusyMessage(string message)
            => message != null && message.IndexOf("ongoing", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// Leest het antwoord op een Debit of StateRequest. De transactie staat in CurrentTransaction
        /// of LastTransaction, met AmountReceived en IncidentCode (3 = gelukt).
        /// </summary>
        public static SmStatus ParseStatus(string xml, int transRef, long cents, out long received, out string message)
        {
            // received stays -1 unless a matching transaction gives a parsable amount.
            received = -1;
            message = null;
            // An empty or malformed reply counts as still running, not as an error.
            if (string.IsNullOrWhiteSpace(xml)) return SmStatus.InProgress;

            System.Xml.XmlDocument doc;
            // With XmlResolver null no external DTDs or entities are fetched while parsing.
            try { doc = new System.Xml.XmlDocument { XmlResolver = null }; doc.LoadXml(xml); }
            catch { return SmStatus.InProgress; }

            // ErrorDetails anywhere in the reply wins over transaction data. The message is its
            // Description, or empty if there is none.
            var err = doc.GetElementsByTagName("ErrorDetails");
            if (err.Count > 0)
            {
                message = ChildText(err[0], "Description");
                return SmStatus.Error;
            }

            var tx = MatchingTransaction(doc, transRef);
            if (tx == null) return SmStatus.InProgress;

            // A missing amount gives -1 and a missing incident code gives 0, which then falls
            // through to the amount check.
            received = ParseLong(ChildText(tx, "AmountReceived"), -1);
            var incident = (int)ParseLong(ChildText(tx, "IncidentCode"), 0);
            // Example with cents 250: incident 6 gives Failed, incident 3 gives Paid, and incident
            // 0 gives Paid only if received ≥ 250. With cents 0 the amount rule never applies.
            switch (incident)
            {
                case 1: case 4: case 5: case 6: case 8:
                    message = IncidentText(incident);
                    return SmStatus.Failed;
                case 3:
                    return SmStatus.Paid;
            }
            // Bedrag voldaan maar incident nog niet definitief → als gelukt behandelen.
            if (cents > 0 && received >= cents) return SmStatus.Paid;
            return SmStatus.InProgress;
        }

        /// <summary>
        /// Returns null when the reference is not positive. The first matching LastTransaction is
        /// returned at once. Among CurrentTransaction elements, the last match found is kept.
        /// </summary>
        private static System.Xml.XmlNode MatchingTransaction(System.Xml.XmlDocument doc, int transRef)
        {
            if (transRef <= 0) return null;
            // Alleen een transactie met dit referentienummer telt; LastTransaction gaat voor.
            System.Xml.XmlNode altTransaction = null;
            foreach (var name in new[] { "LastTransaction", "CurrentTransaction" })
            {
                var nodes = doc.GetElementsByTagName(name);
                foreach (System.Xml.XmlNode node in nodes)
                {
                    if (ParseLong(ChildText(node, "TransactionReference"), -1) != transRef) continue;
                    if (name == "LastTransaction") return node;
                    altTransaction = node;
                }
            }
            return altTransaction;
        }

        /// <summary>
        /// Searches all descendants, not just direct children, and returns the first match trimmed;
        /// for a missing element or a non-element node it returns an empty string.
        /// </summary>
        private static string ChildText(System.Xml.XmlNode node, string localName)
        {
            if (node is System.Xml.XmlElement el)
            {
                var nodes = el.GetElementsByTagName(localName);
                if (nodes.Count > 0) return (nodes[0].InnerText ?? string.Empty).Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// NumberStyles.Any with invariant culture accepts signs, spaces and thousands separators,
        /// so "1,250" parses as 1250; anything unparsable gives the fallback.
        /// </summary>
        private static long ParseLong(string s, long fallback)
        {
            long v;
            return long.TryParse((s ?? string.Empty).Trim(),
                System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture, out v) ? v : fallback;
        }

        /// <summary>
        /// Public; codes other than 1, 4, 5, 6 and 8 get the generic text.
        /// </summary>
        public static string IncidentText(int incident)
        {
            switch (incident)
            {
                case 1: return "ShopMaster-fout tijdens de betaling (kon geen wisselgeld geven?).";
                case 4: return "Betaling verlopen (time-out) op de ShopMaster.";
                case 5: return "Betaling geannuleerd met een fout op de ShopMaster.";
                case 6: return "Betaling geannuleerd op de ShopMaster.";
                case 8: return "Betaling geannuleerd.";
                default: return "Betaling niet gelukt op de ShopMaster.";
            }
        }

        /// <summary>
        /// The amount is in eurocents. Only the issuer is escaped; the numeric values are inserted
        /// as they are.
        /// </summary>
        public static string DebitXml(long cents, string issuer, int reference)
        {
            return "<?xml version='1.0'?>" + Environment.NewLine +
                   "<DebitRequest xmlns='" + Ns + "' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='" + Ns + "  " + Ns + "/ASMP.xsd' asmpversion='1.0'>" + Environment.NewLine +
                   "<Transaction><AmountRequested units='eurocent'>" + cents + "</AmountRequested>" +
                   "<TransactionIssuer>" + Escape(issuer) + "</TransactionIssuer>" +
                   "<TransactionReference>" + reference + "</TransactionReference></Transaction>" + Environment.NewLine +
                   "</DebitRequest>" + Environment.NewLine;
        }

        /// <summary>
        /// Takes no parameters, so every state request sent is identical.
        /// </summary>
        public static string StateXml()
        {
            return "<?xml version='1.0'?>" + Environment.NewLine +
                   "<StateRequest xmlns='" + Ns + "' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='" + Ns + "  " + Ns + "/ASMP.xsd' asmpversion='1.0'>" + Environment.NewLine +
                   "<StateType>101</StateType>" + Environment.NewLine +
                   "</StateRequest>" + Environment.NewLine;
        }

        /// <summary>
        /// Annuleert een lopende (of hangende) transactie op de ShopMaster via een ASMP-CommandRequest.
        /// </summary>
        public static string CancelXml()
        {
            return "<?xml version='1.0'?>" + Environment.NewLine +
                   "<CommandRequest xmlns='" + Ns + "' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='" + Ns + "  " + Ns + "/ASMP.xsd' asmpversion='1.0'>" + Environment.NewLine +
                   "<Cancel>1</Cancel>" + Environment.NewLine +
                   "</CommandRequest>" + Environment.NewLine;
        }

        /// <summary>
        /// Null becomes empty; XML special characters such as &lt;, &amp; and quotes are escaped.
        /// </summary>
        private static string Escape(string s) => System.Security.SecurityElement.Escape(s ?? string.Empty);
    }

    /// <summary>
    /// Plain mutable record, filled by EidReader.TryRead and passed unchanged to EidRead handlers.
    /// </summary>
    internal sealed class EidData
    {
        public string NationalId, FirstName, Surname;
        public GenderType Gender;
        public DateTime BirthDate;
        public string Address, City, Zip;
        public byte[] Photo;   // pasfoto uit de kaartchip
        /// <summary>
        /// Trim covers a missing part: FirstName "Anna" with an empty Surname gives "Anna".
        /// </summary>
        public string FullName => (FirstName + " " + Surname).Trim();
    }

    /// <summary>
    /// Leest een Belgische eID via de eID-middleware, maar alleen als er een kaart in de lezer zit.
    /// </summary>
    internal static class EidReader
    {
        /// <summary>
        /// Returns false with data null when there is no token, the national id is invalid or
        /// reading throws.
        /// </summary>
        public static bool TryRead(out EidData data)
        {
            data = null;
            if (!HasEidToken()) return false;
            try
            {
                var info = new ReadData().GetInfo();
                var nationalId = Clean(info != null ? info.NationalId : null);
                // After Clean the id must have at least six characters, all digits; "12345" is
                // rejected.
                if (nationalId.Length < 6 || !nationalId.All(char.IsDigit)) return false;

                var address = new ReadData().GetAddress();
                byte[] photo = null;
                // The photo is optional: if reading it fails, the rest of the data is still
                // returned with Photo null.
                try { photo = new ReadData().GetPhotoFile(); } catch { }

                // Alleen de eerste voornaam.
                var firstName = Clean(info.Firstnames);
                // Keeps only the text before the first space: "Anna Maria" becomes "Anna".
                var space = firstName.IndexOf(' ');
                if (space > 0) firstName = firstName.Substring(0, space);

                // Gender is Male only when the cleaned value starts with M, ignoring case;
                // anything else, even empty, becomes Female.
                data = new EidData
                {
                    NationalId = nationalId,
                    FirstName = firstName,
                    Surname = Clean(info.Surname),
                    Gender = Clean(info.Gender).ToUpperInvariant().StartsWith("M") ? GenderType.Male : GenderType.Female,
                    BirthDate = info.Birthdate,
                    Address = Clean(address != null ? address.Address : null),
                    City = Clean(address != null ? address.City : null),
                    Zip = Clean(address != null ? address.Zip : null),
                    Photo = photo,
                };
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Info("geen eID / lezen mislukt: " + ex.Message, "Scanner");
                data = null;
                return false;
            }
        }

        /// <summary>
        /// Loads the PKCS#11 module on each call and asks only for slots with a token present; the
        /// first such slot decides. The module is disposed in finally, even when the middleware is
        /// missing and the call fails.
        /// </summary>
        private static bool HasEidToken()
        {
            Module module = null;
            try
            {
                module = Module.GetInstance("beidpkcs11.dll");
                var slots = module.GetSlotList(true);
                return slots != null && slots.Length != 0 && slots[0].Token != null;
            }
            catch (Exception ex)
            {
                DebugLog.Info("eID-middleware niet beschikbaar: " + ex.Message, "Scanner");
                return false;
            }
            finally
            {
                try { module?.Dispose(); } catch { }
            }
        }

        /// <summary>
        /// Removes NUL padding anywhere in the value, then trims; null becomes empty.
        /// </summary>
        private static string Clean(string s)
        {
            return (s ?? string.Empty).Replace("\0", string.Empty).Trim();
        }
    }
}
