using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Ctep;

namespace Club_Desk
{
    /// <summary>
    /// Wait for the card payment on the C-TEP payment terminal. Connects to the terminal if needed, creates the
    /// transaction (in processing), sends the amount, writes the result to the transaction and leaves the payment
    /// confirmed or failed — on failure Retry and manual confirmation are offered. A sale still waiting for the
    /// customer can be cancelled on the terminal with the Cancel button.
    /// </summary>
    public partial class CtepWaitWindow : Window
    {
        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly decimal _amount;
        private int _transId;
        private bool _closed;
        /// <summary>
        /// True only while SaleAsync is awaited. Pending and the cancel handling on the terminal
        /// depend on it.
        /// </summary>
        private bool _salePending;
        private bool _cancelRequested;

        /// <summary>The card brand after an approved payment.</summary>
        public string Brand { get; private set; } = string.Empty;

        /// <summary>Whether a C-TEP payment terminal is configured for this station.</summary>
        internal static bool IsConfigured() => (Application.Current as App)?.CtepConfigured ?? false;

        public CtepWaitWindow(ConnectedUser cu, int memberId, decimal amount)
        {
            InitializeComponent();
            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            lblAmount.Text = Currency.Fmt(amount);
            Loaded += (s, e) => Send(); // the window is up and painted before the terminal call starts
        }

        /// <summary>The runtime C-TEP terminal info.</summary>
        private CtepTerminalInfo Terminal => (Application.Current as App)?.BanksysTerminal;

        /// <summary>Create the transaction (in processing) and send the amount to the terminal.</summary>
        private async void Send()
        {
            DebugLog.Method($"member {_memberId} · {Currency.Fmt(_amount)}", "Send");
            btnRetry.Visibility = Visibility.Collapsed;
            btnManual.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            _cancelRequested = false;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");

            if (_cu == null) { SetStatus("Wachten op de kaartbetaling…"); return; } // design mode: nothing to send

            // Bring the terminal connection up first if it is not connected.
            var app = Application.Current as App;
            var terminal = Terminal;
            // A null App gives connected = false, and Send then fails with the no-connection
            // message.
            bool connected = app?.TerminalConnected ?? false;
            if (!connected && app != null)
            {
                SetStatus("Verbinding met de betaalterminal maken…");
                terminal = await app.EnsureTerminalAsync();
                // EnsureTerminalAsync can take a while; the window may have closed meanwhile, and
                // then nothing is created.
                if (_closed) return; // the window closed while the terminal was being brought up
                connected = terminal != null;
            }
            if (!connected) { Fail("Geen verbinding met de betaalterminal — controleer de terminal en probeer opnieuw."); return; }

            CtepSaleResult result;
            int created = 0;
            try
            {
                string model = terminal.Model ?? string.Empty;
                string termId = terminal.TerminalId ?? string.Empty;
                // The row is created in processing before the sale starts, so every path below has
                // a transaction to write a result to.
                _transId = created = _cu.TransactionFactory.CreateInProcessing(_memberId, _amount, _cu.CurrentClub?.Id ?? 0, Environment.MachineName, termId, model);
                // The sale keeps waiting for the customer; while it is pending, Cancel asks the terminal to cancel it.
                var task = CtepService.Instance.SaleAsync(_amount, _cu.CurrentEmployee?.FirstName ?? "Club Desk");
                _salePending = true;
                SetStatus("Wachten op de kaartbetaling…");
                result = await task;
            }
            catch (Exception ex)
            {
                string desc = (ex.Message ?? string.Empty).Trim();
                if (desc.Length > 50) desc = desc.Substring(0, 50);
                if (created > 0)
                    try { _cu.TransactionFactory.WriteResult(created, Transaction.TransactionStatus.Reject, string.Empty, string.Empty, desc, terminal.TerminalId ?? string.Empty, terminal.Model ?? string.Empty); } catch { }
                Fail($"Versturen naar de terminal mislukt: {ex.Message}");
                return;
            }
            finally { _salePending = false; }

            HandleResult(result);
        }

        private void HandleResult(CtepSaleResult result)
        {
            // After the window has closed, the result is not written here. RejectCancelled or the
            // close path has already dealt with the transaction.
            if (_closed) return;
            try
            {
                var info = Terminal;
                string model = info?.Model ?? string.Empty;
                string termId = info?.TerminalId ?? string.Empty;
                if (result == null || !result.Ok)
                {
                    // The description is cut to 50 characters before it is stored. For example, a
                    // 72-character description keeps its first 50.
                    string desc = (result?.Description ?? result?.Exception ?? string.Empty).Trim();
                    if (desc.Length > 50) desc = desc.Substring(0, 50);
                    // A failure after the operator's Cancel is recorded as "Cancelled".
                    if (_cancelRequested) desc = "Cancelled";
                    // The write is best effort: if it fails, the operator still sees the refusal
                    // and can retry or confirm by hand.
                    try { _cu?.TransactionFactory.WriteResult(_transId, Transaction.TransactionStatus.Reject, string.Empty, string.Empty, desc, termId, model); } catch { }
                    if (_cancelRequested) { Finish(false); return; }
                    Fail(string.IsNullOrWhiteSpace(desc) ? "Betaling niet gelukt." : $"Betaling niet gelukt: {desc}");
                    return;
                }
                string brand = result.CardBrandName ?? string.Empty;
                string brandIdentifier = result.CardBrandIdentifier ?? string.Empty;
                try { _cu?.TransactionFactory.WriteResult(_transId, Transaction.TransactionStatus.OK, brand, brandIdentifier, string.Empty, termId, model); } catch { }
                Brand = brand;
                DebugLog.Info($"C-TEP betaald · merk {brand}", "Terminal");
                // The ticket prints before the late-approval notice. The notice waits for OK, and
                // this way the customer gets the ticket first.
                PrintClientTicket(result);
                if (_cancelRequested) // the terminal approved the amount after all — it is booked and the operator is told
                {
                    DebugLog.Warn($"trans {_transId} · goedgekeurd na annuleren, wordt geboekt", "Terminal");
                    ConfirmWindow.Info(this, T.Get("lblBankTerminal"),
                        "De terminal heeft de betaling toch nog goedgekeurd. De betaling is geboekt.", "OK", "\uE8A1", "Warn");
                }
                Finish(true);
            }
            catch (Exception ex) { Fail($"Terminalresultaat verwerken mislukt: {ex.Message}"); }
        }

        /// <summary>Prints the customer receipt from the terminal on the POS receipt printer when the station is set to do so.</summary>
        private static void PrintClientTicket(CtepSaleResult result)
        {
            var settings = (Application.Current as App)?.ClientSettings;
            if (settings == null || !settings.CtepTicketByPos) return;
            if (!ReceiptPrinter.PrintTerminalTicket(settings.BarTicketPrinter ?? string.Empty, result?.ClientTicket, out string error))
                DebugLog.Warn("klantticket van de terminal niet geprint: " + error, "Terminal");
        }

        private void Fail(string message)
        {
            DebugLog.Warn($"trans {_transId} · {message}", "Terminal");
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Visible;
            btnManual.Visibility = Visibility.Visible;
        }

        private void SetStatus(string text) => lblStatus.Text = text;

        private void Retry_Click(object sender, RoutedEventArgs e) => Send();

        private void Manual_Click(object sender, RoutedEventArgs e)
        {
            // An empty terminal id is passed here; unlike Banksys, this window keeps no terminal
            // id of its own.
            if (ManualTerminalConfirm.Run(this, _cu, _memberId, _amount, _transId, string.Empty, "C-TEP"))
                Finish(true);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => RequestCancel();

        /// <summary>True while the sale is still waiting for the terminal's answer.</summary>
        private bool Pending => _salePending && !_closed;

        /// <summary>Cancel: while the sale is pending, ask the terminal to cancel it and wait for its answer — HandleResult then records the
        /// transaction and closes the window. Otherwise the open transaction is marked "Cancelled" and the window closes with DialogResult false.</summary>
        private void RequestCancel()
        {
            DebugLog.Method($"trans {_transId}" + (Pending ? " · betaling loopt" : string.Empty), "RequestCancel");
            // The first cancel during a pending sale only asks the terminal. A second press falls
            // through and closes right away.
            if (Pending && !_cancelRequested)
            {
                _cancelRequested = true;
                CancelOnTerminal();
                // The window stays up while the terminal answers.
                SetStatus("De betaling wordt op de terminal geannuleerd. Dit venster sluit zodra de terminal antwoordt. " +
                          "Heeft de klant zeker niet betaald en blijft dit staan? Annuleer dan nog een keer.");
                return;
            }
            RejectCancelled();
            Finish(false);
        }

        /// <summary>Marks the transaction as failed with the "Cancelled" reason.</summary>
        private void RejectCancelled()
        {
            // Nothing is created before Send reaches CreateInProcessing, and in design mode
            // nothing is ever created, so there is nothing to mark.
            if (_transId <= 0 || _cu == null) return;
            try { _cu.TransactionFactory.WriteResult(_transId, Transaction.TransactionStatus.Reject, string.Empty, string.Empty, "Cancelled", string.Empty, string.Empty); } catch { }
        }

        /// <summary>Asks the terminal to cancel the pending sale. Fire and forget: the outcome only goes to the log;
        /// the waiting sale gets its own result.</summary>
        private static void CancelOnTerminal()
        {
            try
            {
                // The cancel is sent only if the service has started; otherwise the pending sale
                // just keeps waiting for its own result.
                if (CtepService.Instance.IsStarted)
                    CtepService.Instance.CancelAsync().ContinueWith(t =>
                    {
                        if (t.IsFaulted) DebugLog.Warn($"C-TEP annuleren mislukt: {t.Exception?.GetBaseException().Message}", "Terminal");
                        else if (t.Result != null && !t.Result.Ok) DebugLog.Info($"C-TEP annuleren: {t.Result.Description}", "Terminal");
                    });
            }
            catch (Exception ex) { DebugLog.Warn($"C-TEP annuleren mislukt: {ex.Message}", "Terminal"); }
        }

        private void Finish(bool ok)
        {
            _closed = true;
            try { DialogResult = ok; } catch (InvalidOperationException) { Close(); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (Pending && !_cancelRequested) { e.Cancel = true; RequestCancel(); } // window-X close while the sale is pending behaves like the Cancel button
            else if (Pending) RejectCancelled(); // closing after Cancel was already pressed: mark the transaction cancelled
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e) { _closed = true; base.OnClosed(e); }
    }
}
