/*
 * Talks ASMP XML to a ShopMaster payment device. Requests are built as strings by DebitXml,
 * StateXml and CancelXml and sent through SendXml, over either HTTP POST or a raw TCP socket. Each
 * reply is cut down to its XML, and ParseStatus turns it into an SmStatus. The only mutable state
 * is the protocol choice. SendXml flips it when the device answers in the other protocol, so later
 * calls on the same instance start with the protocol that last worked. StartDebit ties these
 * together: it sends a debit and, while the device reports a payment still ongoing, cancels and
 * retries.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Xml;

namespace TorveNo
{
    /// <summary>
    /// ShopMaster ASMP-client. Begint de configuratie met http:// of https://, dan gaat elk verzoek als HTTP POST
    /// ("Content-Type: application/xml") naar asmp.xml; anders over een ruwe TCP-sessie. Blijkt het toestel
    /// het andere protocol te spreken, dan wordt automatisch omgeschakeld.
    /// </summary>
    internal sealed class ShopMasterClient
    {
        /// <summary>
        /// Default namespace and schema base for every request envelope. Replies are read with
        /// GetElementsByTagName on unprefixed names, so elements in this default namespace match
        /// without a namespace check.
        /// </summary>
        private const string Ns = "http://download.antenor.eu/APS/ShopmasterXML";

        /// <summary>
        /// Host and port used by raw TCP, both taken from ParseEndpoint. They are an empty host and
        /// port 0 when the configuration is blank or does not parse as a URI.
        /// </summary>
        private readonly string _host;
        private readonly int    _port;
        private readonly string _url;      // absolute HTTP-URL op asmp.xml
        /// <summary>
        /// Not readonly because SendXml changes it after a protocol mismatch, and the change lasts
        /// for the rest of this instance's life.
        /// </summary>
        private bool _useHttp;             // true zodra verzoeken als HTTP POST gaan

        /// <summary>
        /// True only when ParseEndpoint found a host; raw TCP has nothing to connect to otherwise.
        /// </summary>
        public bool HasEndpoint { get { return _host.Length > 0; } }
        public string Endpoint  { get { return _host + ":" + _port; } }

        public ShopMasterClient(string cfg)
        {
            cfg = (cfg ?? string.Empty).Trim();
            ParseEndpoint(cfg, out _host, out _port);
            _useHttp = cfg.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                    || cfg.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            _url = _useHttp ? cfg : "http://" + cfg;
            // If the URI does not parse, _url stays as built, and the error only appears when
            // SendHttp calls WebRequest.Create.
            try
            {
                Uri u = new Uri(_url);
                if (u.AbsolutePath == "/" || u.AbsolutePath.Length == 0)
                    _url = _url.TrimEnd('/') + "/asmp.xml";
                else if (u.AbsolutePath.Equals("/asmp", StringComparison.OrdinalIgnoreCase))
                    _url = _url.TrimEnd('/') + ".xml";
            }
            catch { }
        }

        private static void ParseEndpoint(string url, out string host, out int port)
        {
            host = string.Empty;
            port = 0;
            if (string.IsNullOrWhiteSpace(url)) return;
            try
            {
                Uri u = new Uri(url.Contains("://") ? url : "tcp://" + url);
                host = u.Host;
                port = u.Port > 0 ? u.Port : 80;
            }
            catch { host = string.Empty; port = 0; }
        }

        /// <summary>
        /// Stuurt een ASMP-verzoek over het huidige protocol. Geeft HTTP een protocolfout, dan wordt naar raw TCP
        /// omgeschakeld; lijkt het TCP-antwoord op HTTP, dan wordt het verzoek opnieuw als HTTP POST verstuurd.
        /// </summary>
        public string SendXml(string xml)
        {
            // Only a protocol violation causes a switch. Time-outs, refused connections and HTTP
            // error statuses propagate to the caller as they are.
            if (_useHttp)
            {
                try { return SendHttp(xml); }
                catch (WebException wx) when (wx.Status == WebExceptionStatus.ServerProtocolViolation)
                {
                    DebugLog.Info("ShopMaster spreekt geen HTTP — omgeschakeld naar raw TCP", "Terminal");
                    // The flag is set before the retry, so later calls go straight to raw TCP even
                    // if this SendRaw also throws.
                    _useHttp = false;
                    return SendRaw(xml);
                }
            }
            else
            {
                string reply = SendRaw(xml);
                if (LooksLikeHttp(reply))
                {
                    DebugLog.Info("ShopMaster spreekt HTTP — omgeschakeld naar HTTP POST (" + _url + ")", "Terminal");
                    _useHttp = true;
                    return SendHttp(xml);
                }
                return reply;
            }
        }

        /// <summary>HTTP-statusregel/HTML-antwoord op onze TCP-verbinding, ipv het XML-antwoord van het apparaat.</summary>
        private static bool LooksLikeHttp(string reply)
        {
            // Replies have already passed through StripToXml, which cuts an HTTP status line and
            // headers off at the first '<'. An HTML error page therefore shows up as a leading
            // <!DOCTYPE or an <HTML tag, while the "HTTP/" test only catches replies that contain
            // no '<' at all.
            return !string.IsNullOrEmpty(reply)
                   && (reply.StartsWith("HTTP/", StringComparison.OrdinalIgnoreCase)
                       || reply.StartsWith("<!DOCTYPE", StringComparison.OrdinalIgnoreCase)
                       || reply.IndexOf("<HTML", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Posts the XML as UTF-8 with 6-second timeouts for both the response and the stream reads
        /// and writes. A non-success status makes GetResponse throw a WebException, which SendXml
        /// handles only when its status is ServerProtocolViolation.
        /// </summary>
        private string SendHttp(string xml)
        {
            DebugLog.Info("ShopMaster → (http) " + xml.Replace(Environment.NewLine, " "), "Terminal");
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(_url);
            req.Method = "POST";
            req.ContentType = "application/xml";
            req.Timeout = 6000;
            req.ReadWriteTimeout = 6000;
            // Without this the request would send only the headers first and wait for a 100
            // Continue reply before the body. The setting sits on the ServicePoint shared by
            // requests to this URL's host.
            req.ServicePoint.Expect100Continue = false;                 // geen Expect: 100-continue
            byte[] body = Encoding.UTF8.GetBytes(xml);
            req.ContentLength = body.Length;                              // expliciete Content-Length, niet chunked
            using (Stream ws = req.GetRequestStream())
            {
                ws.Write(body, 0, body.Length);
            }
            using (WebResponse resp = req.GetResponse())
            using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                string reply = StripToXml(sr.ReadToEnd());
                DebugLog.Info("ShopMaster ← " + reply.Replace("\r", " ").Replace("\n", " "), "Terminal");
                return reply;
            }
        }

        /// <summary>
        /// Opens a new TCP connection for every request and writes the UTF-8 XML. It then reads
        /// until IsComplete sees a closing response tag, the peer closes (Read returns 0), or a
        /// read fails or passes the 6-second timeout. Whatever arrived by then is returned, which
        /// can be empty.
        /// </summary>
        private string SendRaw(string xml)
        {
            DebugLog.Info("ShopMaster → " + xml.Replace(Environment.NewLine, " "), "Terminal");
            using (TcpClient client = new TcpClient())
            {
                // Waits 4 seconds for the connect and throws on time-out. A refused connection
                // instead surfaces from Wait as an AggregateException.
                if (!client.ConnectAsync(_host, _port).Wait(4000))
                    throw new Exception("verbinden met " + _host + ":" + _port + " duurde te lang");
                using (NetworkStream stream = client.GetStream())
                {
                    stream.WriteTimeout = 4000;
                    stream.ReadTimeout = 6000;
                    byte[] data = Encoding.UTF8.GetBytes(xml);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();

                    StringBuilder sb = new StringBuilder();
                    byte[] buf = new byte[4096];
                    do
                    {
                        int n;
                        try { n = stream.Read(buf, 0, buf.Length); }
                        catch (IOException) { break; }   // time-out of verbinding gesloten
                        if (n <= 0) break;
                        sb.Append(Encoding.UTF8.GetString(buf, 0, n));
                    } while (!IsComplete(sb.ToString()));
                    string reply = StripToXml(sb.ToString());
                    DebugLog.Info("ShopMaster ← " + reply.Replace("\r", " ").Replace("\n", " "), "Terminal");
                    return reply;
                }
            }
        }

        private static bool IsComplete(string s)
        {
            // The match is case-insensitive and can sit anywhere in the text. A reply that ends
            // with any other closing tag only finishes when the peer closes the connection or the
            // read times out.
            return s.IndexOf("</DebitResponse>", StringComparison.OrdinalIgnoreCase) >= 0
                || s.IndexOf("</StateResponse>", StringComparison.OrdinalIgnoreCase) >= 0
                || s.IndexOf("</CommandResponse>", StringComparison.OrdinalIgnoreCase) >= 0
                || s.IndexOf("</Error>", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Knipt alles vóór de eerste <c>&lt;?xml</c> (of anders vóór de eerste <c>&lt;</c>) weg.
        /// </summary>
        private static string StripToXml(string s)
        {
            // Example: "HTTP/1.1 200 OK\r\n\r\n<?xml ...>" becomes "<?xml ...>". Text with no '<'
            // at all, or text already starting at index 0, is returned unchanged.
            if (string.IsNullOrEmpty(s)) return string.Empty;
            int i = s.IndexOf("<?xml", StringComparison.OrdinalIgnoreCase);
            if (i < 0) i = s.IndexOf('<');
            return i > 0 ? s.Substring(i) : s;
        }

        /// <summary>
        /// Start een betaling. Weigert het toestel omdat er nog een betaling loopt, dan wordt die geannuleerd
        /// en de betaling opnieuw aangevraagd, tot 20 keer.
        /// </summary>
        /// <param name="keepGoing">false zodra het betaalscherm gesloten is — dan wachten we niet langer op het toestel.</param>
        /// <param name="onWait">Wordt één keer aangeroepen zodra er echt gewacht moet worden.</param>
        public SmStatus StartDebit(long cents, string issuer, int reference, Func<bool> keepGoing, Action onWait, out string message)
        {
            // Exceptions from SendXml on the first debit or on any retried debit reach the caller;
            // only the cancel sends are swallowed.
            long received;
            SmStatus status = ParseStatus(SendXml(DebitXml(cents, issuer, reference)), reference, cents, out received, out message);
            // Every result except an Error whose message contains "ongoing" is final at once,
            // including Paid, Failed and InProgress.
            if (status != SmStatus.Error || !IsBusyMessage(message)) return status;

            // Called only on this busy path and only once, before the first retry round.
            if (onWait != null) onWait();
            // At most 20 cancel-and-retry rounds, each with a 1.5-second pause, so at least 30
            // seconds pass in sleeps alone before giving up.
            for (int attempt = 0; attempt < 20; attempt++)
            {
                // The next debit's reply is what shows whether the old payment is gone, so a
                // failed cancel is simply retried in the next round.
                try { SendXml(CancelXml()); } catch { }
                System.Threading.Thread.Sleep(1500);
                // Checked after each pause, so closing the payment screen stops retries within
                // about 1.5 seconds plus request time. The last busy Error and the device's text
                // are returned.
                if (keepGoing != null && !keepGoing()) return status;
                status = ParseStatus(SendXml(DebitXml(cents, issuer, reference)), reference, cents, out received, out message);
                if (status != SmStatus.Error || !IsBusyMessage(message)) return status;
            }
            // Reached only after 20 busy replies in a row. The status is still Error, but the
            // device text is replaced by this instruction.
            message = "het toestel houdt een lopende betaling vast die niet geannuleerd raakt: sluit de transactie af op het toestel zelf (of in de testtool) en probeer opnieuw";
            return status;
        }

        private static bool IsBusyMessage(string message)
        {
            return message != null
                && message.IndexOf("ongoing", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Leest de ASMP-status uit het antwoord: ErrorDetails geeft Error; anders beslissen IncidentCode en
        /// AmountReceived van de transactie met onze referentie.
        /// </summary>
        public static SmStatus ParseStatus(string xml, int transRef, long cents, out long received, out string message)
        {
            // received stays -1 unless a matching transaction is found. Example with cents 1250:
            // AmountReceived 1250 and no IncidentCode gives Paid; AmountReceived 500 gives
            // InProgress with received 500; IncidentCode 6 gives Failed with that incident's text.
            received = -1;
            message = null;
            // Empty or unparseable replies count as not yet answered rather than as errors.
            if (string.IsNullOrWhiteSpace(xml)) return SmStatus.InProgress;   // nog niets: blijf pollen

            XmlDocument doc;
            try { doc = new XmlDocument(); doc.LoadXml(xml); }
            catch { return SmStatus.InProgress; }

            // An ErrorDetails element anywhere in the document wins over any transaction data. A
            // missing Description leaves the message empty.
            if (doc.GetElementsByTagName("ErrorDetails").Count > 0)
            {
                message = ChildText(doc.GetElementsByTagName("ErrorDetails")[0], "Description");
                return SmStatus.Error;
            }

            XmlNode tx = MatchingTransaction(doc, transRef);
            if (tx == null) return SmStatus.InProgress;                       // antwoord nog niet van deze betaling

            received = ParseLong(ChildText(tx, "AmountReceived"), -1);
            // A missing or non-numeric IncidentCode reads as 0 and falls through to the amount
            // test.
            int incident = (int)ParseLong(ChildText(tx, "IncidentCode"), 0);
            switch (incident)
            {
                case 1:  // betalingsfout
                case 4:  // time-out
                case 5:  // annulering met fout
                case 6:  // annulering
                case 8:  // annulatie
                    message = IncidentText(incident);
                    return SmStatus.Failed;
                case 3:  // betaling bevestigd
                    return SmStatus.Paid;
            }
            // With cents 0 or less, a payment can only become Paid through incident 3.
            if (cents > 0 && received >= cents) return SmStatus.Paid;
            return SmStatus.InProgress;
        }

        /// <summary>
        /// De transactie met onze TransactionReference: een LastTransaction heeft voorrang, anders de
        /// CurrentTransaction.
        /// </summary>
        private static XmlNode MatchingTransaction(XmlDocument doc, int transRef)
        {
            // A reference of 0 or less never matches. ParseStatus then stays InProgress unless the
            // reply has ErrorDetails.
            if (transRef <= 0) return null;
            XmlNode other = null;
            // LastTransaction elements are scanned first, and a match there is returned
            // immediately. Among several matching CurrentTransaction elements, the last one in
            // document order is kept.
            foreach (string elm in new string[] { "LastTransaction", "CurrentTransaction" })
            {
                foreach (XmlNode n in doc.GetElementsByTagName(elm))
                {
                    if (ParseLong(ChildText(n, "TransactionReference"), -1) != transRef) continue;
                    if (elm == "LastTransaction") return n;
                    other = n;
                }
            }
            return other;   // CurrentTransaction = wat er nu op het toestel gebeurt (AmountReceived e.d.)
        }

        /// <summary>Tekst van het eerste onderliggende element met deze naam, of leeg.</summary>
        private static string ChildText(XmlNode node, string localName)
        {
            // GetElementsByTagName searches all descendants, not only direct children, so the
            // first element with that name at any depth is used. A null or non-element node gives
            // an empty string.
            XmlElement elm = node as XmlElement;
            if (elm != null)
            {
                XmlNodeList found = elm.GetElementsByTagName(localName);
                if (found.Count > 0) return (found[0].InnerText ?? string.Empty).Trim();
            }
            return string.Empty;
        }

        private static long ParseLong(string s, long fallback)
        {
            long v;
            // NumberStyles.Any with the invariant culture also accepts surrounding spaces, a sign
            // and thousands separators, so "1,250" reads as 1250.
            return long.TryParse((s ?? string.Empty).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v : fallback;
        }

        /// <summary>
        /// Any code not listed gets the generic failure text. ParseStatus asks for text only for
        /// codes 1, 4, 5, 6 and 8.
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
        /// The amount is written as a plain integer in eurocent, and the reference as an integer.
        /// Only the issuer text needs escaping.
        /// </summary>
        public static string DebitXml(long cents, string issuer, int reference)
        {
            return "<?xml version='1.0'?>" + Environment.NewLine +
                   "<DebitRequest xmlns='" + Ns + "' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                   "xsi:schemaLocation='" + Ns + "  " + Ns + "/ASMP.xsd' asmpversion='1.0'>" + Environment.NewLine +
                   "<Transaction><AmountRequested units='eurocent'>" + cents + "</AmountRequested>" +
                   "<TransactionIssuer>" + Escape(issuer) + "</TransactionIssuer>" +
                   "<TransactionReference>" + reference + "</TransactionReference></Transaction>" + Environment.NewLine +
                   "</DebitRequest>" + Environment.NewLine;
        }

        public static string StateXml()
        {
            return "<?xml version='1.0'?>" + Environment.NewLine +
                   "<StateRequest xmlns='" + Ns + "' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                   "xsi:schemaLocation='" + Ns + "  " + Ns + "/ASMP.xsd' asmpversion='1.0'>" + Environment.NewLine +
                   "<StateType>101</StateType>" + Environment.NewLine +
                   "</StateRequest>" + Environment.NewLine;
        }

        /// <summary>Lopende betaling op het toestel annuleren.</summary>
        public static string CancelXml()
        {
            // StartDebit sends this between debit attempts while the device reports a payment
            // still ongoing.
            return "<?xml version='1.0'?>" + Environment.NewLine +
                   "<CommandRequest xmlns='" + Ns + "' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                   "xsi:schemaLocation='" + Ns + "  " + Ns + "/ASMP.xsd' asmpversion='1.0'>" + Environment.NewLine +
                   "<Cancel>1</Cancel>" + Environment.NewLine +
                   "</CommandRequest>" + Environment.NewLine;
        }

        private static string Escape(string s)
        {
            // Null becomes empty, and &, <, >, and both quote characters become entities so issuer
            // text cannot break the markup.
            return SecurityElement.Escape(s ?? string.Empty);
        }

        /// <summary>
        /// InProgress also covers empty, unparseable and unrelated replies, not only a payment
        /// still running on the device.
        /// </summary>
        internal enum SmStatus { InProgress, Paid, Failed, Error }
    }
}
