using System;
using System.Threading.Tasks;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using RALSALIA.OPI;
using RALSALIA.OPI.Message;

namespace Club_Desk
{
    /// <summary>
    /// Wait for the card payment on a CCV terminal (OPI over the LAN): the transaction row is made in
    /// processing state, the payment flow runs in the background and the window closes on its result.
    /// A cancel while the flow runs sends an abort to the terminal and waits for its answer.
    /// </summary>
    public partial class CcvWaitWindow : Window
    {
        private const string Model = "CCV";
        private const int TerminalPort = 4100;

        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly decimal _amount;
        private readonly string _ip;
        private int _transId;
        private bool _flowRunning;
        private bool _cancelRequested;
        private bool _closed;

        /// <param name="ip">The terminal's address; null/blank takes the station's bank terminal address.</param>
        public CcvWaitWindow(ConnectedUser cu, int memberId, decimal amount, string ip)
        {
            InitializeComponent();
            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            _ip = string.IsNullOrWhiteSpace(ip)
                ? ((Application.Current as App)?.ClientSettings?.BankTerminalIp ?? string.Empty).Trim()
                : ip.Trim();
            lblAmount.Text = Currency.Fmt(amount);
            Loaded += (s, e) => Send();
        }

        private void Send()
        {
            DebugLog.Method("member " + _memberId + " · " + Currency.Fmt(_amount) + " · ip " + _ip, "Send");
            btnRetry.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            _cancelRequested = false;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");
            if (_cu == null) { SetStatus("Wachten op de kaartbetaling…"); return; }
            if (_ip.Length == 0) { Fail(T.Get("msgSendToTerminalFailed", "geen IP-adres ingesteld", "", "")); return; }
            try
            {
                _transId = _cu.TransactionFactory.CreateInProcessing(_memberId, _amount, _cu.CurrentClub?.Id ?? 0,
                    Environment.MachineName, string.Empty, Model);
            }
            catch (Exception ex) { Fail(T.Get("msgSendToTerminalFailed", ex.Message, "", "")); return; }
            SetStatus("Wachten op de kaartbetaling…");
            _flowRunning = true;
            Task.Run(() => RunFlow(CardServiceRequestType.CardPayment, _amount));
        }

        private void RunFlow(CardServiceRequestType type, decimal amount)
        {
            try
            {
                CardServiceResponse result = NewFlowManager("ccvOPI.log", 120, 4102).StartCardServiceFlow("POS1", type,
                    LanguageCode.nl, 0, 0, PrinterStatus.Available, JournalPrinterStatus.Available, EJournalStatus.Available,
                    RALSALIA.OPI.Message.Currency.EUR, amount);
                Dispatcher.Invoke(() => { _flowRunning = false; HandleResult(result); });
            }
            catch (Exception ex)
            {
                DebugLog.Warn("CCV-flow faalde: " + ex.Message, "Terminal");
                try
                {
                    Dispatcher.Invoke(() =>
                    {
                        _flowRunning = false;
                        if (_closed) return;
                        WriteResult(Transaction.TransactionStatus.Reject, ex.Message);
                        if (_cancelRequested) Finish(false); else Fail(T.Get("msgSendToTerminalFailed", ex.Message, "", ""));
                    });
                }
                catch { }
            }
        }

        private FlowManager NewFlowManager(string logName, int timeoutSeconds, int devicePort)
        {
            string log = System.IO.Path.Combine(System.IO.Path.GetTempPath(), logName);
            try { System.IO.File.Delete(log); } catch { }
            var fm = new FlowManager(_ip, TerminalPort, devicePort, timeoutSeconds, log, 0, 0);
            fm.DeliveryBox += OnDeviceAck;
            fm.CashierDisplay += OnDeviceAck;
            fm.Printer += OnDeviceAck;
            fm.JournalPrinter += OnDeviceAck;
            fm.EJournal += OnDeviceAck;
            return fm;
        }

        /// <summary>Every device request of the terminal (display, printers) is confirmed.</summary>
        private void OnDeviceAck(object sender, FlowManagerEventArgs e) => e.Success = true;

        private void HandleResult(CardServiceResponse result)
        {
            if (_closed) return;
            string overall = result?.OverallResult ?? string.Empty;
            DebugLog.Info("CCV OverallResult " + overall, "Terminal");
            if (overall == CardServiceResponseOverallResult.Success.ToString())
            {
                WriteResult(Transaction.TransactionStatus.OK, string.Empty);
                Finish(true);
                return;
            }
            WriteResult(Transaction.TransactionStatus.Reject, overall);
            if (_cancelRequested) Finish(false);
            else Fail("Betaling niet gelukt (" + overall + "). Probeer opnieuw of kies een andere betaalwijze.");
        }

        private void WriteResult(Transaction.TransactionStatus status, string message)
        {
            if (_cu == null || _transId <= 0) return;
            try { _cu.TransactionFactory.WriteResult(_transId, status, string.Empty, string.Empty, message ?? string.Empty, string.Empty, Model); }
            catch (Exception ex) { DebugLog.Warn("trans " + _transId + " · resultaat schrijven mislukt: " + ex.Message, "Terminal"); }
        }

        private void Fail(string message)
        {
            DebugLog.Warn("trans " + _transId + " · " + message, "Terminal");
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Visible;
        }

        private void SetStatus(string text) => lblStatus.Text = text;

        private void Retry_Click(object sender, RoutedEventArgs e) => Send();

        private void Cancel_Click(object sender, RoutedEventArgs e) => RequestCancel();

        /// <summary>Without a running flow the window closes; otherwise one abort goes to the terminal and its answer closes the window.</summary>
        private void RequestCancel()
        {
            DebugLog.Method("trans " + _transId + (_flowRunning ? " · flow loopt" : string.Empty), "RequestCancel");
            if (!_flowRunning) { Finish(false); return; }
            if (_cancelRequested) return;
            _cancelRequested = true;
            SetStatus(PaxWaitWindow.StillProcessingText());
            Task.Run(() =>
            {
                try { NewFlowManager("ccvOPI-abort.log", 30, 4104).StartCardServiceFlow("POS1", CardServiceRequestType.AbortRequest,
                        LanguageCode.nl, 0, 0, PrinterStatus.Available, JournalPrinterStatus.Available, EJournalStatus.Available,
                        RALSALIA.OPI.Message.Currency.EUR, 0m); }
                catch (Exception ex) { DebugLog.Warn("CCV AbortRequest mislukt: " + ex.Message, "Terminal"); }
            });
        }

        private void Finish(bool ok)
        {
            DebugLog.Method("trans " + _transId + " · ok " + ok, "Finish");
            _closed = true;
            try { DialogResult = ok; } catch (InvalidOperationException) { Close(); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!_closed && _flowRunning) { e.Cancel = true; RequestCancel(); }
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e) { _closed = true; base.OnClosed(e); }
    }
}
