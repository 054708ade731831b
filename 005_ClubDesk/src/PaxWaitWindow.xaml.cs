using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using PayWorld.API;
using PayWorld.API.Messages.Pos;

namespace Club_Desk
{
    /// <summary>
    /// Wait for the card payment on a PAX (PayWorld) terminal over the LAN: the transaction row is made,
    /// the amount goes to the terminal as a PayWorld purchase and the window closes on the terminal's answer.
    /// A cancel while the terminal is processing is held until the terminal answers; a second cancel aborts.
    /// The desktop (003) links this window in as its own PAX payment.
    /// </summary>
    public partial class PaxWaitWindow : Window
    {
        private const int TerminalPort = 50000;
        private const int ConnectTimeoutMs = 60000;
        private const string Model = "Pax";

        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly decimal _amount;
        private readonly string _ip;
        private PayWorldTcpClient _client;
        private int _transId;
        private bool _sent;
        private bool _closed;
        private bool _cancelRequested;

        /// <summary>The card brand after an approved payment (the terminal reports none).</summary>
        public string Brand { get; private set; } = string.Empty;

        /// <summary>The terminal transaction of this payment, once it is made.</summary>
        public int? TransactionId => _transId > 0 ? _transId : (int?)null;

        /// <summary>A transaction already open for this payment (asked for by another workstation): used instead of a new one.</summary>
        public int ExistingTransactionId { get; set; }

        private const string StillProcessingKey = "msgTerminalStillProcessingStopThere";
        private const string StillProcessingNl =
            "De terminal verwerkt de betaling nog. Stop de betaling op de terminal, dan sluit dit venster vanzelf. " +
            "Heeft de klant zeker niet betaald? Annuleer dan nog een keer.";

        /// <summary>The notice shown when a cancel waits for the terminal; the built-in Dutch text when there is no translation.</summary>
        internal static string StillProcessingText() { string t = T.Get(StillProcessingKey); return t == StillProcessingKey ? StillProcessingNl : t; }

        /// <param name="ip">The terminal's address; null/blank takes the station's bank terminal address.</param>
        public PaxWaitWindow(ConnectedUser cu, int memberId, decimal amount, string ip)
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
            DebugLog.Method($"member {_memberId} · {Currency.Fmt(_amount)} · ip {_ip}", "Send");
            btnRetry.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            _cancelRequested = false;
            _sent = false;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");
            if (_cu == null) { SetStatus("Wachten op de kaartbetaling…"); return; }
            if (_ip.Length == 0) { Fail(T.Get("msgSendToTerminalFailed", "geen IP-adres ingesteld", "", "")); return; }
            int posId = (Application.Current as App)?.ClientSettings?.PosPointId ?? 0;
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    int id = ExistingTransactionId > 0
                        ? ExistingTransactionId
                        : _cu.TransactionFactory.CreateInProcessing(_memberId, _amount, _cu.CurrentClub?.Id ?? 0, Environment.MachineName, _ip, Model);
                    var request = new FinancialTrxRequest
                    {
                        posId = posId.ToString(),
                        trxData = new TransactionData
                        {
                            amount = checked((ulong)Math.Round(_amount * 100m)),
                            currency = CurrencyType.EUR,
                            transactionType = PayWorld.API.Helpers.TransactionType.Purchase
                        }
                    };
                    var client = new PayWorldTcpClient(_ip, TerminalPort, ConnectTimeoutMs);
                    client.MessageReceived += (s, e) =>
                    {
                        string msg = ((PayWorldTcpClient)s).LastMassageReveived;
                        if (msg == null || msg.Contains("printerNotification")) return;
                        Dispatcher.BeginInvoke(new Action(() => Process(msg)));
                    };
                    client.SendMessage(PayWorld.API.Helpers.XmlHelper.PosXmlSerialize(request));
                    Dispatcher.Invoke(() =>
                    {
                        _transId = id;
                        _client = client;
                        if (_closed) { Abort("Closed"); return; }
                        _sent = true;
                        SetStatus("Wachten op de kaartbetaling…");
                    });
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() =>
                    {
                        WriteResult(Transaction.TransactionStatus.Reject, ex.Message);
                        if (!_closed) Fail(T.Get("msgSendToTerminalFailed", ex.Message, "", ""));
                    });
                }
            });
        }

        /// <summary>One message from the terminal: an error, a display line or the outcome of the purchase.</summary>
        private void Process(string message)
        {
            DebugLog.Info("PAX: " + message, "Terminal");
            if (_closed || string.IsNullOrEmpty(message) || !message.StartsWith("<?xml")) return;
            string lower = message.ToLowerInvariant();
            if (lower.Contains("errornotification"))
            {
                string err;
                try { err = PayWorld.API.Helpers.XmlHelper.PosXmlDeserialize<ErrorNotification>(message).errorText; }
                catch { err = message; }
                Done(false, string.IsNullOrEmpty(err) ? "ERROR" : err);
            }
            else if (lower.Contains("displaynotification"))
            {
                string upper = message.ToUpperInvariant();
                if (upper.Contains("TRANSACTION OK") || upper.Contains("TRANSACTIE OK")) Done(true, string.Empty);
            }
            else if (lower.Contains("financialtrxresponse"))
            {
                Done(lower.Contains("<trxresult>0</trxresult>"), "Transaction declined");
            }
        }

        private void Done(bool paid, string error)
        {
            if (_client != null) _client.ContinueListening = false;
            WriteResult(paid ? Transaction.TransactionStatus.OK : Transaction.TransactionStatus.Reject, paid ? string.Empty : error);
            if (paid) { Finish(true); return; }
            if (_cancelRequested) { Finish(false); return; }
            Fail("Betaling niet gelukt: " + error);
        }

        private void WriteResult(Transaction.TransactionStatus status, string message)
        {
            if (_cu == null || _transId <= 0) return;
            try { _cu.TransactionFactory.WriteResult(_transId, status, Brand, string.Empty, message ?? string.Empty, _ip, Model); }
            catch (Exception ex) { DebugLog.Warn($"trans {_transId} · resultaat schrijven mislukt: {ex.Message}", "Terminal"); }
        }

        private void Fail(string message)
        {
            DebugLog.Warn($"trans {_transId} · {message}", "Terminal");
            Abort("Failed");
            _sent = false;
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Visible;
        }

        private void Abort(string reason)
        {
            var client = _client;
            _client = null;
            if (client == null) return;
            try { client.ContinueListening = false; client.Abort(reason); } catch { }
            try { client.Dispose(); } catch { }
        }

        private void SetStatus(string text) => lblStatus.Text = text;

        private void Retry_Click(object sender, RoutedEventArgs e) => Send();

        private void Cancel_Click(object sender, RoutedEventArgs e) => RequestCancel();

        private void RequestCancel()
        {
            DebugLog.Method($"trans {_transId}" + (_sent ? " · terminal bezig" : string.Empty), "RequestCancel");
            if (_sent && !_cancelRequested)
            {
                _cancelRequested = true;
                SetStatus(StillProcessingText());
                return;
            }
            if (_sent) WriteResult(Transaction.TransactionStatus.Reject, T.Get("LBLCANCELLED"));
            Finish(false);
        }

        private void Finish(bool ok)
        {
            DebugLog.Method($"trans {_transId} · ok {ok}", "Finish");
            _closed = true;
            Abort(ok ? "Paid" : "Cancelled");
            try { DialogResult = ok; } catch (InvalidOperationException) { Close(); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!_closed && _sent && !_cancelRequested) { e.Cancel = true; RequestCancel(); }
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e) { _closed = true; Abort("Closed"); base.OnClosed(e); }
    }
}
