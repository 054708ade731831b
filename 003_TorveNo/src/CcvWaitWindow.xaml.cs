/*
 * Shows a modal wait dialog while a card payment for a given amount runs on a network payment
 * terminal, and records the outcome against a transaction. When the window loads it calls Send,
 * which checks the terminal address, reuses or creates an in-processing transaction, and starts
 * RunFlow on a background task. The terminal's response comes back to HandleResult on the UI
 * thread through the Dispatcher. HandleResult writes an OK or Reject result, then either closes
 * the dialog with a DialogResult or shows a failure with a retry button or an auto-close. The
 * flags _flowRunning, _cancelRequested and _closed are shared between the UI thread and the
 * background callbacks, and they decide what cancel, close and late results still do.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.Transaction;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Modaal venster 'Bezig met verwerken…' voor de CCV-externe pin-betaling.
    /// Start op <see cref="Window.Loaded"/> de betaling in een background-Task via
    /// <see cref="RALSALIA.OPI.FlowManager"/>. De UI-thread blokkeert nooit op de protocol-
    /// timeout. Resultaat: sluit met DialogResult true (approved) of false (geannuleerd
    /// of mislukt).
    /// </summary>
    public partial class CcvWaitWindow : Window
    {
        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly decimal _amount;
        private readonly string _ip;
        /// <summary>
        /// Stays 0 until Send resolves a transaction; WriteReject writes nothing while it is 0 or
        /// below.
        /// </summary>
        private int _transId;
        /// <summary>
        /// Set by Finish and OnClosed; once true, Finish does nothing more and late results from
        /// the background flow are dropped, so DialogResult is set at most once.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// True from the start of the background flow until its result or exception reaches the UI
        /// thread; while true, cancel and window close send an abort instead of closing at once.
        /// </summary>
        private bool _flowRunning;
        /// <summary>
        /// Reset on each Send; HandleResult uses it to tell a late approval apart from a cancelled
        /// payment.
        /// </summary>
        private bool _cancelRequested;

        /// <summary>Transactie-ID van de betaling.</summary>
        internal int TransactionId => _transId;

        /// <summary>
        /// CCV serial_no van de vooraf aangemaakte transactie.
        /// </summary>
        private string _serial = string.Empty;

        private void LoadSerial()
        {
            // Cleared first so a skipped or failed lookup leaves an empty serial, not a value from
            // an earlier Send.
            _serial = string.Empty;
            // Only a pre-created transaction has a serial to read; for a new transaction the
            // serial passed to CreateInProcessing stays empty.
            if (ExistingTransactionId <= 0 || _cu == null) return;
            try { _serial = _cu.TransactionFactory.Get(ExistingTransactionId).SerialNo ?? string.Empty; }
            catch (Exception ex)
            {
                // A failed lookup is only logged, and the payment goes ahead with an empty serial.
                DebugLog.Warn("CCV serial_no van transactie " + ExistingTransactionId + " lezen mislukt: "
                    + ex.Message, "Terminal");
            }
        }

        /// <summary>
        /// Vooraf aangemaakte transactie; 0 → er wordt een nieuwe aangemaakt.
        /// </summary>
        public int ExistingTransactionId { get; set; }

        /// <summary>
        /// Terminal alléén gebruiken als het protocol CCV is en het IP is ingevuld.
        /// </summary>
        internal static bool IsConfigured()
        {
            // A missing App, missing settings or any exception while reading them all give false,
            // so this check never throws.
            var s = (Application.Current as App)?.ClientSettings;
            if (s == null) return false;
            try
            {
                // The protocol name is compared case-insensitively, and an IP made only of
                // whitespace counts as unset.
                return string.Equals(s.BankTerminalProtocol, "CCV", StringComparison.OrdinalIgnoreCase)
                    && !string.IsNullOrWhiteSpace(s.BankTerminalIp);
            }
            catch { return false; }
        }

        /// <summary>
        /// terminal-ip uit de instellingen van deze kassa (ini [Io] bankterminal_ip).
        /// </summary>
        public CcvWaitWindow(ConnectedUser cu, int memberId, decimal amount) : this(cu, memberId, amount, null) { }

        /// <param name="ip">
        /// null of leeg → standaard bankterminal_ip van deze kassa.
        /// </param>
        public CcvWaitWindow(ConnectedUser cu, int memberId, decimal amount, string ip)
        {
            InitializeComponent();
            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            // An explicit ip wins over the till's configured address, and both are trimmed. A
            // missing setting becomes an empty string, which Send then reports as a failure.
            _ip = string.IsNullOrWhiteSpace(ip)
                ? ((Application.Current as App)?.ClientSettings?.BankTerminalIp ?? string.Empty).Trim()
                : ip.Trim();
            lblAmount.Text = Currency.Fmt(amount);
            // The payment starts only after loading, so the labels and progress bar exist before
            // Send changes them.
            Loaded += (s, e) => Send();
        }

        private void Send()
        {
            DebugLog.Method("member " + _memberId + " · " + Currency.Fmt(_amount) + " · ip " + _ip);
            // Resetting the retry button, the progress bar and the cancel flag lets Retry_Click
            // run Send again after a failure.
            btnRetry.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            _cancelRequested = false;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");

            // In this case the window stays open until the user cancels; cancel then closes it at
            // once, because no flow is running.
            if (_cu == null)
            {
                // Ontwerp-modus: geen BusinessLayer-context — alleen het scherm tonen.
                SetStatus("Wachten op de kaartbetaling…");
                return;
            }
            if (_ip.Length == 0)
            {
                Fail("Geen IP-adres van de CCV-terminal ingesteld (ini [Io] bankterminal_ip).");
                return;
            }

            // The serial has to be loaded before CreateInProcessing, because it is stored with the
            // new transaction and with every result written later.
            LoadSerial();
            try
            {
                // A pre-created transaction is reused as it is. Otherwise a new in-processing row
                // is created, with club id 0 when there is no current club. Retry only appears in
                // that second case, so each retry registers another transaction.
                _transId = ExistingTransactionId > 0
                    ? ExistingTransactionId
                    : _cu.TransactionFactory.CreateInProcessing(
                        _memberId, _amount, _cu.CurrentClub?.Id ?? 0, Environment.MachineName,
                        _serial, "CCV");
            }
            catch (Exception ex)
            {
                Fail("Transactie registreren mislukt: " + ex.Message);
                return;
            }

            SetStatus("Wachten op de kaartbetaling…");
            // Set before the task starts, so a cancel clicked straight away already takes the
            // abort path.
            _flowRunning = true;
            Task.Run(() => RunFlow());
        }

        private void RunFlow()
        {
            try
            {
                // A failed ping is only logged; the payment flow is attempted anyway.
                var fm = NewFlowManager();
                if (!fm.PingTerminal())
                    DebugLog.Warn("CCV ping " + _ip + " NIET ok — flow wordt toch geprobeerd (exe-gedrag)", "Terminal");
                else
                    DebugLog.Info("CCV ping " + _ip + " OK", "Terminal");

                // Blocks this background thread until the terminal answers or the timeout given in
                // NewFlowManager runs out.
                var result = fm.StartCardServiceFlow(
                    "POS1",
                    RALSALIA.OPI.Message.CardServiceRequestType.CardPayment,
                    RALSALIA.OPI.Message.LanguageCode.nl,
                    0,
                    0,
                    RALSALIA.OPI.Message.PrinterStatus.Available,
                    RALSALIA.OPI.Message.JournalPrinterStatus.Available,
                    RALSALIA.OPI.Message.EJournalStatus.Available,
                    RALSALIA.OPI.Message.Currency.EUR,
                    _amount);

                // Invoke runs synchronously on the UI thread, so clearing _flowRunning and
                // handling the result never happen on the background thread.
                Dispatcher.Invoke(() =>
                {
                    _flowRunning = false;
                    HandleResult(result);
                });
            }
            catch (Exception ex)
            {
                DebugLog.Warn("CCV-flow faalde: " + ex.Message, "Terminal");
                // An exception from the flow becomes a rejected transaction and a failure message,
                // unless the window has already closed. The outer empty catch keeps a failing
                // Invoke from escaping the task.
                try { Dispatcher.Invoke(() => { _flowRunning = false;
                        if (_closed) return;   // venster al gesloten
                        WriteReject(Trim50(ex.Message));
                        Fail(T.Get("msgCcvTerminalError", ex.Message, "", "")); }); }
                catch { }
            }
        }

        /// <summary>
        /// Eigen log per run, device-handlers registreren, standaard timeout 120 s.
        /// </summary>
        private RALSALIA.OPI.FlowManager NewFlowManager(string logName = "ccvOPI.log",
            int timeoutSeconds = 120, int devicePort = 4102)
        {
            // Every run uses the same file in the temp folder and deletes it first, so the log
            // holds only that run; a failed delete is ignored.
            string log = System.IO.Path.Combine(System.IO.Path.GetTempPath(), logName);
            try { System.IO.File.Delete(log); } catch { }
            // Port 4100 is fixed, while the device port and the timeout vary: the payment and the
            // reprint use 4102 with 120 seconds, and the abort uses 4104 with 30 seconds and its
            // own log.
            var fm = new RALSALIA.OPI.FlowManager(_ip, 4100, devicePort, timeoutSeconds, log, 0, 0);
            // alle device-verzoeken bevestigen.
            fm.DeliveryBox   += OnDeviceAck;
            // Only the cashier display gets its own handler, because it may need a yes/no answer.
            fm.CashierDisplay+= OnCashierDisplay;
            fm.Printer       += OnDeviceAck;
            fm.JournalPrinter+= OnDeviceAck;
            fm.EJournal      += OnDeviceAck;
            return fm;
        }

        /// <summary>
        /// Marks the device request as handled without acting on it.
        /// </summary>
        private void OnDeviceAck(object sender, RALSALIA.OPI.FlowManagerEventArgs e) => e.Success = true;

        private void OnCashierDisplay(object sender, RALSALIA.OPI.FlowManagerEventArgs e)
        {
            try
            {
                // Only GetConfirmation gets an answer, matched by its enum name string; other
                // commands, and a missing request, are just acknowledged.
                if ((e.DeviceRequest?.Command ?? string.Empty)
                    == RALSALIA.OPI.Message.DeviceRequestCommand.GetConfirmation.ToString())
                {
                    e.DeviceResponseInputType = RALSALIA.OPI.Message.DeviceResponseInputType.Boolean;
                    // terminal-tekst als ja/nee-vraag aan de kassier tonen.
                    bool yes = false;
                    // Dispatcher.Invoke shows the question on the UI thread and returns only after
                    // the cashier answers, so the terminal waits for that answer.
                    Dispatcher.Invoke(() => yes = ConfirmWindow.Ask(this,
                        T.Get("lblCcvTerminal"), e.DeviceRequest.OutputXML ?? string.Empty,
                        T.Get("lblYes"), T.Get("lblNo"), null, "Accent"));
                    e.DeviceResponseInBoolean = yes;
                }
            }
            catch (Exception ex) { DebugLog.Warn("CCV CashierDisplay mislukt: " + ex.Message, "Terminal"); }
            // Success is set even when the confirmation block threw, so the flow always gets a
            // device response.
            e.Success = true;
        }

        private void HandleResult(RALSALIA.OPI.Message.CardServiceResponse result)
        {
            if (_closed) return; // venster al gesloten
            string overall = result?.OverallResult ?? string.Empty;
            string original = string.Empty;
            // Guarded on its own, so a failure here still leaves the overall result to act on.
            try { original = result?.OriginalOverallResult ?? string.Empty; } catch { }
            DebugLog.Info("CCV OverallResult " + overall + " · " + original, "Terminal");
            // Approval is detected by comparing the result string with the enum name Success.
            if (overall == RALSALIA.OPI.Message.CardServiceResponseOverallResult.Success.ToString())
            {
                try
                {
                    // The OK result is written even after a cancel request, because the terminal
                    // has already approved. A failed write is swallowed and the dialog still
                    // closes as paid.
                    _cu?.TransactionFactory.WriteResult(_transId,
                        TransactionStatus.OK, string.Empty, string.Empty, string.Empty, _serial,
                        "CCV");
                }
                catch { }

                // The cancel arrived too late: the cashier is told that the payment was booked.
                if (_cancelRequested)
                {
                    DebugLog.Warn("trans " + _transId + " · goedgekeurd na annuleren, wordt geboekt", "Terminal");
                    MessageDialog.Info(this, T.Get("lblCcvTerminal"), "De terminal had de betaling al goedgekeurd voor het annuleren aankwam. De betaling is geboekt.");
                }
                Finish(true);
            }
            else
            {
                // After a cancel request, a failure result counts as the cancellation: it is
                // stored as rejected with the message Cancelled, and the dialog closes as not
                // paid.
                if (_cancelRequested && (overall == RALSALIA.OPI.Message.CardServiceResponseOverallResult.Failure.ToString()
                    || overall == RALSALIA.OPI.Message.CardServiceResponseOverallResult.Failure.ToString()))
                {
                    WriteReject("Cancelled");
                    Finish(false);
                }
                else
                {
                // When the terminal asks to print its last ticket, the payment is stored as
                // rejected and the dialog stays on a retry message. The optional reprint runs on
                // its own task.
                if (overall == RALSALIA.OPI.Message.CardServiceResponseOverallResult.PrintLastTicket.ToString())
                {
                    // vragen of de laatste ticket opnieuw afgedrukt moet worden.
                    WriteReject(Trim50(overall));
                    if (ConfirmWindow.Ask(this, T.Get("lblCcvTerminal"), T.Get("msgReprintLastTicket"),
                        T.Get("BTNPRINT"), T.Get("lblNo"), null, "Accent"))
                    {
                        Task.Run(() => Reprint());
                    }
                    Fail(T.Get("msgPaymentNotCompletedRetry"));
                }
                else
                {
                // Other results store the original result when there is one, else the overall
                // result, cut to 50 characters.
                WriteReject(Trim50(string.IsNullOrEmpty(original) ? overall : original));
                Fail("Betaling niet gelukt: " + overall + ". Blijft dit terugkomen, contacteer dan je CCV-verdeler.");
                }
                }
            }
        }

        /// <summary>
        /// Opnieuw afdrukken van de laatste ticket — zelfde taal/poort als de betaling,
        /// zonder DB-schrijving; fouten gaan alleen naar de DebugLog.
        /// </summary>
        private void Reprint()
        {
            try
            {
                // Uses the default log name, port and timeout, so it overwrites the payment run's
                // log file.
                DebugLog.Method("trans " + _transId);
                var fm = NewFlowManager();
                fm.StartCardServiceFlow("POS1",
                    RALSALIA.OPI.Message.CardServiceRequestType.TicketReprint,
                    RALSALIA.OPI.Message.LanguageCode.nl,
                    0, 0,
                    RALSALIA.OPI.Message.PrinterStatus.Available,
                    RALSALIA.OPI.Message.JournalPrinterStatus.Available,
                    RALSALIA.OPI.Message.EJournalStatus.Available,
                    RALSALIA.OPI.Message.Currency.EUR,
                    _amount);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("CCV reprint mislukt: " + ex.Message, "Terminal");
            }
        }

        /// <summary>Een betaling die niet OK kwam als afgekeurd wegschrijven.</summary>
        private void WriteReject(string message)
        {
            // With no transaction id or no user there is nothing to update; write failures are
            // swallowed so that recording a reject never interrupts the dialog.
            if (_transId <= 0 || _cu == null) return; // ontwerp-modus
            try { _cu.TransactionFactory.WriteResult(_transId,
                TransactionStatus.Reject, string.Empty, string.Empty, message ?? string.Empty, _serial,
                "CCV"); }
            catch { }
        }

        /// <summary>
        /// Null becomes empty; a 72-character message keeps only characters 0 to 49.
        /// </summary>
        private static string Trim50(string s)
            => string.IsNullOrEmpty(s) ? string.Empty
             : (s.Length <= 50 ? s : s.Substring(0, 50));

        private void Fail(string message)
        {
            DebugLog.Warn("trans " + _transId + " · " + message, "Terminal");
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            // A pre-created transaction gets no retry here: the message shows for 5 seconds, then
            // the window closes as failed. A transaction created in Send shows the retry button
            // instead.
            if (ExistingTransactionId > 0)
            {
                // melding 5 s tonen, dan afsluiten.
                var t = new System.Windows.Threading.DispatcherTimer
                { Interval = TimeSpan.FromSeconds(5) };
                // The timer stops on its first tick so Finish is called only once from it.
                t.Tick += (s, e) => { t.Stop(); Finish(false); };
                t.Start();
            }
            else btnRetry.Visibility = Visibility.Visible;
        }

        private void SetStatus(string text) => lblStatus.Text = text;

        /// <summary>
        /// Runs the whole Send path again, including the IP check and the serial lookup.
        /// </summary>
        private void Retry_Click(object sender, RoutedEventArgs e) => Send();

        private void Cancel_Click(object sender, RoutedEventArgs e) => RequestCancel();

        /// <summary>
        /// Annuleren: zonder lopende flow meteen sluiten; anders een AbortRequest naar
        /// de terminal sturen en pas sluiten bij het terminalantwoord.
        /// </summary>
        private void RequestCancel()
        {
            DebugLog.Method("trans " + _transId + (_flowRunning ? " · flow loopt" : ""));
            // With no flow running, cancel closes the window at once as failed.
            if (!_flowRunning)
            {
                Finish(false);
                return;
            }
            // Repeated cancel clicks or close attempts send only one abort.
            if (_cancelRequested) return;
            _cancelRequested = true;
            SetStatus("Annuleren op de terminal, even wachten op het antwoord van de terminal…");
            // The abort runs on its own task with its own flow manager. The window stays open
            // until the original flow returns through HandleResult or the exception path.
            if (_cu != null && _ip.Length > 0)
                Task.Run(() => {
                    try { NewFlowManager("ccvOPI-abort.log", 30, 4104).StartCardServiceFlow(
                            "POS1", RALSALIA.OPI.Message.CardServiceRequestType.AbortRequest,
                            RALSALIA.OPI.Message.LanguageCode.nl, 0, 0,
                            RALSALIA.OPI.Message.PrinterStatus.Available, RALSALIA.OPI.Message.JournalPrinterStatus.Available,
                            RALSALIA.OPI.Message.EJournalStatus.Available, RALSALIA.OPI.Message.Currency.EUR, _amount);
                          DebugLog.Info("CCV AbortRequest verstuurd", "Terminal"); }
                    catch (Exception ex) { DebugLog.Warn("CCV AbortRequest mislukt: " + ex.Message, "Terminal"); }
                });
        }

        private void Finish(bool ok)
        {
            if (_closed) return;
            // Set before closing so that OnClosing lets this close through even while a flow is
            // running.
            _closed = true;
            // Setting DialogResult closes a window shown with ShowDialog; when that throws
            // InvalidOperationException, Close is called instead.
            try { DialogResult = ok; }
            catch (InvalidOperationException) { Close(); } // geen eigenaar (ontwerp-modus)
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // While the flow runs, closing the window is refused and turned into a cancel request;
            // the window closes later through Finish.
            if (_flowRunning && !_closed)
            {
                e.Cancel = true;   // afsluiten af via Cancel/antwoord
                RequestCancel();
            }
            base.OnClosing(e);
        }
        protected override void OnClosed(EventArgs e)
        {
            _closed = true;        // achtergrondthread schrijft niets meer weg
            base.OnClosed(e);
        }
    }
}
