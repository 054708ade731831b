/*
 * Runs the Test button of each row in the hardware list. Run picks a check by terminal kind, and
 * each check reports progress and its result back to the row through SetTestBusy and SetStatus.
 * Mollie is checked by looking the terminal up in the club's account, and PAX and ZVT by a timed
 * TCP connect. CCV and C-TEP start a real one-cent payment, on a background task or an await.
 * Those two tests record their row in a static running collection so the row can offer Cancel, and
 * CancelCcv and CancelCtep act only while that entry exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Mollie;
using Drabezo.TorveNo.Ctep;

namespace TorveNo
{
    /// <summary>
    /// Klikken-op-<c>Testen</c> voor de hardware-lijst.
    /// </summary>
    internal static class TerminalTester
    {
        /// <summary>
        /// Testbedrag voor CCV. Bewust een cent: de knop raakt een echt betaalautomaat.
        /// </summary>
        private static readonly decimal CcvTestAmount = 0.01m;
        /// <summary>Lopende CCV-tests, per testknop: bij Annuleer stuurt een tweede CCV-flow.</summary>
        private static readonly Dictionary<IHwRow, string> _ccvRunning = new Dictionary<IHwRow, string>();
        /// <summary>Testbedrag voor C-TEP.</summary>
        private static readonly decimal CtepTestAmount = 0.01m;

        /// <summary>Poortnummers voor de verbindingstests.</summary>
        private const int PaxPort = 50000;
        private const int ZvtPort = 5577;
        private const int CcvPort = 4100;
        /// <summary>
        /// Wait timeout for the TCP probe in TestTcp, in milliseconds.
        /// </summary>
        private const int ProbeTimeoutMs = 4000;

        /// <summary>Of de CCV-test nog loopt op deze rij.</summary>
        public static bool IsCcvRunning(IHwRow aRow) {
            // A null row counts as not running. The entry is added when TestCcv starts and removed
            // once the flow returns or throws.
            return aRow != null && _ccvRunning.ContainsKey(aRow);
        }

        /// <summary>
        /// Dispatches on the kind string. Any kind not listed, including an unknown or null one,
        /// falls into the default branch, which only reports that payments go through the bridge
        /// and contacts nothing.
        /// </summary>
        public static void Run(IHwRow aRow, string aKind, string aAddress)
        {
            switch (aKind)
            {
                case "mollie": TestMollie(aRow, aAddress); break;
                case "ccv": TestCcv(aRow, aAddress); break;
                case "pax": TestTcp(aRow, aAddress, PaxPort, "PAX / PayWorld"); break;
                case "zvt": TestTcp(aRow, aAddress, ZvtPort, "ZVT"); break;
                case "ctep": TestCtep(aRow, aAddress); break;
                default: // banksys: loopt via de bridge
                    aRow.SetStatus(Ok(T.Or("msgBanksysBridgeConfigured", "betalingen worden via de TorveNo-bridge naar terminal ") + aAddress
                        + " " + T.Or("msgBanksysBridgeSent", "gestuurd.")));
                    break;
            }
        }

        /// <summary>
        /// Every exception from the lookup, including a null user or club, lands in the catch, so
        /// this async void method does not throw to its caller. The finally block clears the busy
        /// state in every outcome.
        /// </summary>
        private static async void TestMollie(IHwRow aRow, string aId)
        {
            aRow.SetTestBusy(true, false);
            aRow.SetStatus(T.Or("msgFetchingMollieTerminals", "Terminals ophalen bij Mollie…"));
            try
            {
                var lUser = (Application.Current as App)?.ConnectedUser;
                // The terminal list is fetched off the UI thread. A null list or a null Embedded
                // collection yields a null terminal through the null-conditional chain, which is
                // reported as not in the account. The id match ignores case.
                MollieTerminal lTerminal = (await Task.Run(() => new Terminals(lUser).GetMollieTerminals(lUser.CurrentClub.OwnerId)))?.Embedded?
                    .FirstOrDefault(t => string.Equals(t.Id, aId, StringComparison.OrdinalIgnoreCase));
                // Only status "active" (in any case) passes. The success text appends the
                // non-blank parts of description, brand and model joined by spaces: a description
                // of "Kassa 1" with blank brand and model gives ", Kassa 1".
                if (lTerminal == null)
                    aRow.SetStatus(Fail(T.Or("msgTerminalNotInMollieAccount", "deze terminal staat niet (meer) in het Mollie-account van de club. Kies ze opnieuw.")));
                else if (!string.Equals(lTerminal.Status, "active", StringComparison.OrdinalIgnoreCase))
                    aRow.SetStatus(Fail(T.Or("msgMollieTerminalNotActive", "Mollie meldt deze terminal als ") + lTerminal.Status + "."));
                else
                    aRow.SetStatus(Ok(T.Or("msgMollieTerminalReachable", "terminal gevonden bij Mollie en actief")
                        + string.Format(", {0}", string.Join(" ", new[] { lTerminal.Description, lTerminal.Brand, lTerminal.Model }
                            .Where(s => !string.IsNullOrWhiteSpace(s))))));
            }
            catch (Exception ex) { aRow.SetStatus(Fail(ex.Message)); }
            finally { aRow.SetTestBusy(false, false); }
        }

        private static void TestCcv(IHwRow aRow, string aIp)
        {
            // The row is registered before the cancel state is shown, so a Cancel click right away
            // finds the IP for the abort flow.
            _ccvRunning[aRow] = aIp;
            aRow.SetTestBusy(true, true); // Annuleer aan: test loopt nog
            aRow.SetStatus(T.Or("msgCcvTestPaymentRunning", "Testbetaling van € 0,01 op de terminal. Annuleer daar, of klik Annuleer."));
            // The blocking flow runs on a pool thread. Nothing awaits this task, so the method
            // returns at once and the outcome reaches the user only through the row status.
            Task.Run(() =>
            {
                // An error takes precedence over the result. A null response becomes an empty
                // result, which falls through to the last branch and is shown as a failure.
                string lResult = null, lError = null;
                try
                {
                    // StartCardServiceFlow blokkeert tot de terminal antwoordt (OPI/TCP op poort 4100).
                    var lFlow = NewCcvFlowManager(aIp);
                    var lResponse = lFlow.StartCardServiceFlow("POS1", RALSALIA.OPI.Message.CardServiceRequestType.CardPayment,
                        RALSALIA.OPI.Message.LanguageCode.nl, 0, 0,
                        RALSALIA.OPI.Message.PrinterStatus.Available, RALSALIA.OPI.Message.JournalPrinterStatus.Available,
                        RALSALIA.OPI.Message.EJournalStatus.Available, RALSALIA.OPI.Message.Currency.EUR, CcvTestAmount);
                    lResult = lResponse?.OverallResult ?? string.Empty;
                }
                catch (Exception ex) { lError = ex.Message; }

                // The entry is cleared before the final status is set, so Cancel is no longer
                // offered and CancelCcv returns early from here on.
                _ccvRunning.Remove(aRow);
                aRow.SetTestBusy(false, false);
                // The overall result is compared with enum names. Aborted counts as success
                // because the terminal did show the amount. Success also passes but warns that the
                // cent was charged. ConnectionError and TimedOut mean unreachable.
                // DeviceUnavailable and FlowTimedOut mean reached but expired. Any other value is
                // shown raw as a failure.
                if (lError != null)
                    aRow.SetStatus(Fail(lError));
                else if (lResult == RALSALIA.OPI.Message.CardServiceResponseOverallResult.Aborted.ToString())
                    aRow.SetStatus(Ok(T.Or("msgCcvTestAborted", "de terminal toonde het bedrag en de betaling werd geannuleerd")));
                else if (lResult == RALSALIA.OPI.Message.CardServiceResponseOverallResult.Success.ToString())
                    aRow.SetStatus(Ok(T.Or("msgCcvTestPaidForReal", "koppeling werkt. Let op: de € 0,01 werd wél effectief betaald")));
                else if (lResult == RALSALIA.OPI.Message.CardServiceResponseOverallResult.ConnectionError.ToString()
                      || lResult == RALSALIA.OPI.Message.CardServiceResponseOverallResult.TimedOut.ToString())
                    aRow.SetStatus(Fail(T.Or("msgTerminalNotReachableAt", "geen verbinding met de terminal op ") + aIp));
                else if (lResult == RALSALIA.OPI.Message.CardServiceResponseOverallResult.DeviceUnavailable.ToString()
                      || lResult == RALSALIA.OPI.Message.CardServiceResponseOverallResult.FlowTimedOut.ToString())
                    aRow.SetStatus(Fail(T.Or("msgTerminalReachedButTimedOut", "terminal bereikt, maar de testbetaling verliep (time-out)")));
                else
                    aRow.SetStatus(Fail(lResult));
            });
        }

        /// <summary>
        /// Stuurt de OPI-annuleringsflow. Die blokkeert tot de terminal antwoordt;
        /// poort 4104 om niet op het lopende transactiekanaal te botsen.
        /// </summary>
        public static void CancelCcv(IHwRow aRow) {
            string lIp;
            // Does nothing when the row has no running CCV test, for example after the payment
            // already ended.
            if (aRow == null || !_ccvRunning.TryGetValue(aRow, out lIp)) return;
            aRow.SetStatus(T.Or("msgCancelOnItsWayToTerminal", "Annulering onderweg naar de terminal, dit duurt enkele seconden…"));
            // Runs on a pool thread because the abort flow blocks. Success sets no status here:
            // the payment flow in TestCcv sets the final text when it returns.
            Task.Run(() => {
                try {
                    // Uses its own log file and device port 4104 instead of the default 4102, with
                    // an amount of 0 for the abort request.
                    NewCcvFlowManager(lIp, "ccvOPI_test-abort.log", 4104).StartCardServiceFlow(
                        "POS1", RALSALIA.OPI.Message.CardServiceRequestType.AbortRequest, RALSALIA.OPI.Message.LanguageCode.nl, 0, 0,
                        RALSALIA.OPI.Message.PrinterStatus.Available, RALSALIA.OPI.Message.JournalPrinterStatus.Available,
                        RALSALIA.OPI.Message.EJournalStatus.Available, RALSALIA.OPI.Message.Currency.EUR, 0);
                }
                catch (Exception ex) {
                    // A failed abort is logged and the row tells the user to cancel on the
                    // terminal itself. The running entry stays until the payment flow ends.
                    DebugLog.Warn("CCV abort mislukt: " + ex.Message, "Hardware");
                    aRow.SetStatus(T.Get("msgCancelFailedUseTerminal", ex.Message));
                }
            });
        }

        /// <summary>
        /// FlowManager met alle verplichte callbacks en met logging in de tijdelijke map.
        /// Gedeeld door de test en de annulering.
        /// </summary>
        private static RALSALIA.OPI.FlowManager NewCcvFlowManager(string aIp, string aLogName = "ccvOPI_test.log", int aDevicePort = 4102) {
            // Connects to CcvPort with the given device port and writes its log under the user's
            // temp folder, so the test and the abort write separate logs.
            var lFlow = new RALSALIA.OPI.FlowManager(
                aIp, CcvPort, aDevicePort, 120, System.IO.Path.Combine(System.IO.Path.GetTempPath(), aLogName), 0, 0);
            // These device callbacks report success without doing anything, so printer, journal
            // and delivery requests from the terminal are simply acknowledged.
            lFlow.DeliveryBox  += (s, e) => e.Success = true;
            lFlow.Printer      += (s, e) => e.Success = true;
            lFlow.JournalPrinter += (s, e) => e.Success = true;
            lFlow.EJournal     += (s, e) => e.Success = true;
            // For a GetChar request to the cashier display, the answer is set to no input and
            // false, so no keystroke is supplied. Errors while reading the request are swallowed,
            // and success is still reported.
            lFlow.CashierDisplay += (s, e) => {
                try
                {
                    if ((e.DeviceRequest?.Command ?? string.Empty) == RALSALIA.OPI.Message.DeviceRequestCommand.GetChar.ToString())
                    {
                        e.DeviceResponseInputType = RALSALIA.OPI.Message.DeviceResponseInputType.None;
                        e.DeviceResponseInBoolean = false;
                    }
                }
                catch { }
                e.Success = true;
            };
            return lFlow;
        }

        private static void TestTcp(IHwRow aRow, string aIp, int aPort, string aName)
        {
            aRow.SetTestBusy(true, false);
            aRow.SetStatus(T.Or("msgConnectingToTerminal", "Verbinding maken met ") + aIp + ":" + aPort + "…");
            Task.Run(() =>
            {
                string lError = null;
                // Only checks that a TCP connection opens within ProbeTimeoutMs; no data is sent.
                try
                {
                    // A failed connect surfaces through Wait as an AggregateException, which is
                    // why the catch shows the inner exception's message.
                    using (var lClient = new TcpClient())
                        if (!lClient.ConnectAsync(aIp, aPort).Wait(ProbeTimeoutMs))
                            lError = T.Or("msgTerminalNoAnswerInTime", "geen antwoord binnen de tijd");
                }
                catch (Exception ex) { lError = (ex.InnerException ?? ex).Message; }
                aRow.SetTestBusy(false, false);
                // With the default text, success reads like "ZVT bereikbaar op aIp:5577", using
                // the display name and port passed in by Run.
                aRow.SetStatus(lError == null ? Ok(aName + " " + T.Or("msgTerminalPortReachable", "bereikbaar op ") + aIp + ":" + aPort)
                                              : Fail(lError));
            });
        }

        /// <summary>Of deze rij momenteel een C-TEP-testbetaling toont.</summary>
        public static bool IsCtepRunning(IHwRow aRow) {
            return aRow != null && _ctepRunning.Contains(aRow);
        }
        /// <summary>
        /// Rows with a C-TEP test payment in progress. It is filled and emptied by TestCtep and
        /// checked by IsCtepRunning, which CancelCtep uses as its guard.
        /// </summary>
        private static readonly HashSet<IHwRow> _ctepRunning = new HashSet<IHwRow>();

        private static async void TestCtep(IHwRow aRow, string aPort) {
            try {
                // Without a configured C-TEP host nothing is contacted. The message depends on
                // whether the client setting BankTerminalMaster equals "2".
                if (!CtepHost.Configured) {
                    bool lMaster = (Application.Current as App)?.ClientSettings?.BankTerminalMaster == "2";
                    aRow.SetStatus(Fail(lMaster
                        ? T.Or("msgCtepDrivenByClubDesk", "de C-TEP-terminal wordt op deze pc door Club Desk aangestuurd, niet door TorveNo.")
                        : T.Or("msgCtepNotConfigured", "deze pc stuurt geen C-TEP-terminal aan: kies C-TEP en vul de poort in.")));
                    return;
                }
                aRow.SetTestBusy(true, false);
                aRow.SetStatus(T.Or("msgCheckingTerminalConnection", "Verbinding met de terminal controleren…"));
                // Awaits a connected terminal. A null result means there is none, and the busy
                // state is cleared before the cause is reported.
                var lTerminal = await CtepHost.Instance.EnsureTerminalAsync();
                if (lTerminal == null) {
                    aRow.SetTestBusy(false, false);
                    // The failure text is chosen by cause. A null host port means the service did
                    // not start. An all-digit port gives a text naming this pc's IPv4 addresses
                    // and the port to enter in the terminal. Any other port text gets the plain
                    // "does not answer" message.
                    if (CtepHost.Instance.Port == null)
                        aRow.SetStatus(Fail(T.Or("msgCtepServiceStartFailed", "de terminalservice kon niet starten op ") + aPort + " (debuglog)."));
                    else if (aPort.All(char.IsDigit))
                        aRow.SetStatus(Fail(T.Or("msgCtepListeningNoTerminal", "TorveNo luistert op poort ") + aPort + T.Or("msgCtepSetEcrInTerminal", ", maar de terminal is niet verbonden. Zet in de terminal (Kassaconfiguratie) het kassa-IP ") + LocalIpv4() + " " + T.Or("msgAndPort", "en poort") + " " + aPort + "."));
                    else
                        aRow.SetStatus(Fail(T.Or("msgCtepSerialNoTerminal", "de terminal antwoordt niet op ") + aPort + "."));
                    return;
                }
                // Model and terminal id are joined by " · ", and stray spaces and dots are
                // trimmed, so a missing model leaves just the id and a missing id leaves just the
                // model.
                string lInfo = (lTerminal.Model + " · " + lTerminal.TerminalId).Trim(' ', '·');
                // Een echte test: € 0,01 betalen. De terminal toont het
                // bedrag en staat annulering toe.
                _ctepRunning.Add(aRow);
                // The row is marked running before Cancel is enabled, so CancelCtep's guard passes
                // as soon as the button can be clicked.
                aRow.SetTestBusy(true, true);
                aRow.SetStatus(T.Or("msgCtepTestPaymentRunning", "Verbonden met ") + lInfo + ". " + T.Or("msgCcvTestPaymentRunning", "Testbetaling van € 0,01 op de terminal. Annuleer daar, of klik Annuleer."));
                CtepSaleResult lResult;
                // The finally block clears the running mark and busy state whether the sale
                // returns or throws. A throw then reaches the outer catch, which removes the mark
                // again; removing an absent row changes nothing.
                try { lResult = await CtepService.Instance.SaleAsync(CtepTestAmount, "Test TorveNo"); }
                finally { _ctepRunning.Remove(aRow); aRow.SetTestBusy(false, false); }
                // A null or not-Ok result is still shown as an Ok status, because the terminal
                // showed the amount. The terminal's description is appended in parentheses when it
                // is not blank.
                if (lResult != null && lResult.Ok)
                    aRow.SetStatus(Ok(lInfo + ": " + T.Or("msgCcvTestPaidForReal", "koppeling werkt. Let op: de € 0,01 werd wél effectief betaald")));
                else
                    aRow.SetStatus(Ok(lInfo + ": " + T.Or("msgCtepTestNotPaid", "de terminal toonde het bedrag en antwoordde: niet betaald")
                        + (string.IsNullOrWhiteSpace(lResult?.Description) ? string.Empty : " (" + lResult.Description.Trim() + ")")));
            }
            catch (Exception ex) {
                _ctepRunning.Remove(aRow);
                aRow.SetTestBusy(false, false);
                aRow.SetStatus(Fail(ex.Message));
            }
        }

        /// <summary>Stuurt een annulering naar de terminal.</summary>
        public static async void CancelCtep(IHwRow aRow) {
            // Acts only while a C-TEP sale is outstanding for this row. A successful cancel sets
            // no status here; the final text comes from TestCtep once its sale completes.
            if (!IsCtepRunning(aRow)) return;
            aRow.SetStatus(T.Or("msgCancelOnItsWayToTerminal", "Annulering onderweg naar de terminal, dit duurt enkele seconden…"));
            try { await CtepService.Instance.CancelAsync(); }
            catch (Exception ex) {
                DebugLog.Warn("C-TEP annuleren mislukt: " + ex.Message, "Hardware");
                aRow.SetStatus(T.Get("msgCancelFailedUseTerminal", ex.Message));
            }
        }

        /// <summary>
        /// Lists this machine's IPv4 addresses, skipping link-local ones that start with 169.254.,
        /// and joins them with " / ". With no address, or on a lookup error, it returns the
        /// localized "of this pc" text, which still fits the sentence built in TestCtep.
        /// </summary>
        private static string LocalIpv4() {
            try {
                var lIps = Dns.GetHostAddresses(Dns.GetHostName())
                    .Where(a => a.AddressFamily == AddressFamily.InterNetwork && !a.ToString().StartsWith("169.254."))
                    .Select(a => a.ToString()).ToArray();
                return lIps.Length == 0 ? T.Or("msgOfThisPc", "van deze pc") : string.Join(" / ", lIps);
            }
            catch { return T.Or("msgOfThisPc", "van deze pc"); }
        }

        /// <summary>
        /// Formatting of success and failure texts is delegated to HardwareTester, so all hardware
        /// tests mark their results the same way.
        /// </summary>
        private static string Ok(string s)   => HardwareTester.Ok(s);
        private static string Fail(string s) => HardwareTester.Fail(s);
    }
}
