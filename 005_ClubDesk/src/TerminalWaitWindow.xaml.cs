/*
 * Shows a wait window while a card terminal takes a payment. Once the window is loaded, a
 * background task creates an order with one item for the amount and sends it to the terminal. A
 * three-second timer then polls the order status until it is paid, ends in a failure status or
 * reaches MaxPolls, and a SignalR signal for the same order triggers an immediate poll. The first
 * cancel or close during a pending payment only sets _cancelRequested and keeps waiting, so a late
 * approval is still booked; a second request closes the window. After a failure the user can retry
 * with a new order or confirm the payment by hand.
 */
using System;
using System.Windows;

using Drabezo.TorveNo.Ctep;
using Drabezo.TorveNo.BusinessLayer;   // Order

namespace Club_Desk
{
    /// <summary>
    /// Wacht-venster voor een betaling op een BETAALTERMINAL (Mollie).
    ///
    /// Versturen naar de terminal gebeurt vanuit een achtergrondthread, daarna pollen we de
    /// order-status; UI-updates via de Dispatcher.
    /// </summary>
    public partial class TerminalWaitWindow : Window
    {
        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly decimal _amount;
        /// <summary>
        /// Fixed at construction: the explicit id if one was given, otherwise the configured one.
        /// </summary>
        private readonly string _terminalId;

        // pas gezet nadat de terminal het bedrag aanvaardde
        private int _orderId;
        /// <summary>
        /// Counts polls for the current order and is reset to 0 when a new order is accepted.
        /// </summary>
        private int _polls;
        private bool _busy;
        private bool _closed;
        // gebruiker vroeg af te breken terwijl de betaling nog liep
        private bool _cancelRequested;
        /// <summary>
        /// True from the start of Send until its result is handled on the UI thread; Pending
        /// depends on it.
        /// </summary>
        private bool _sending;          // de aanmaak loopt nog in de achtergrond

        /// <summary>
        /// 100 polls at 3 seconds make 300 seconds; polls triggered by SignalR also count, so the
        /// limit can be reached sooner.
        /// </summary>
        private const int MaxPolls = 100;  // × 3 s ≈ 5 minuten

        /// <summary>
        /// Terminal-id: eerst het per-toestel veld (App.ClientSettings), daarna de algemene parameter.
        /// </summary>
        internal static string ResolveTerminalId(ConnectedUser cu)
        {
            // The per-device setting wins; when it is empty or whitespace, the general parameter
            // is used, and an empty result means not configured.
            string id = (Application.Current as App)?.ClientSettings?.MollieTerminalId ?? string.Empty;
            if (id.Trim().Length == 0)
                id = cu?.GetParameterValue("mollie_terminal_id", 0) ?? string.Empty;
            return id.Trim();
        }

        internal static bool IsConfigured(ConnectedUser cu) => ResolveTerminalId(cu).Length > 0;

        public TerminalWaitWindow(ConnectedUser cu, int memberId, decimal amount)
            : this(cu, memberId, amount, null) { }

        private readonly System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(3),
        };

        /// <summary>
        /// <paramref name="terminalId"/>: uitdrukkelijk te gebruiken terminal;
        /// null/leeg = het geconfigureerde terminaltoestel.
        /// </summary>
        public TerminalWaitWindow(ConnectedUser cu, int memberId, decimal amount, string terminalId)
        {
            InitializeComponent();

            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            // An explicit id that is only whitespace counts as none.
            _terminalId = string.IsNullOrWhiteSpace(terminalId)
                ? ResolveTerminalId(cu) : terminalId.Trim();
            lblAmount.Text = Currency.Fmt(amount);

            _timer.Tick += (s, e) => Poll();
            // Static event subscription, removed again in OnClosed.
            SignalRService.OrderSignal += OnOrderSignal;

            // versturen pas nadat het venster geladen is
            Loaded += (s, e) => Send();
        }

        // SignalR-melding voor deze order: meteen pollen in plaats van op de timer te wachten
        private void OnOrderSignal(int orderId)
        {
            // Signals are ignored before an order exists, for other orders, or after the window
            // has closed.
            if (_closed || _orderId <= 0 || orderId != _orderId) return;
            DebugLog.Info($"SignalR-push voor order {orderId} → direct pollen", "Terminal");
            if (!_busy) Poll();
        }

        // ── versturen ───────────────────────────────────────────────────

        private void Send()
        {
            DebugLog.Method($"member {_memberId} · {Currency.Fmt(_amount)} → terminal {_terminalId}");

            btnRetry.Visibility = Visibility.Collapsed;
            btnManual.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            // A retry starts with no pending cancel request.
            _cancelRequested = false;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");
            // Without a connection nothing is created or polled; only the waiting text is shown.
            if (_cu == null) { SetStatus("Wachten op de kaartbetaling…"); return; }
            _sending = true;
            System.Threading.Tasks.Task.Run(() =>
            {
                Order order; ReturnModel ret;
                try
                {
                    // The order gets the member, the club (0 when none), one item for the full
                    // amount, and is saved before it goes to the terminal.
                    order = _cu.OrderFactory.Add(_memberId, _cu.CurrentClub?.Id ?? 0,
                        string.Empty, "TERMINAL", "", "");
                    order.AddOrderItem(Order.OrderItemType.POSITEM, 0, 1, _amount, "Terminal");
                    order.Amount = _amount;
                    order.Update();

                    ret = order.SendToTerminal(_terminalId);
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() =>
                    {
                        _sending = false;
                        if (_closed) return;
                        // The creation or the send threw: after a cancel request the window closes
                        // quietly with false, otherwise the error is shown with retry.
                        if (_cancelRequested) { Finish(false); return; }

                        Fail(T.Get("msgSendToTerminalFailed", ex.Message, "", ""));
                    });
                    return;
                }

                Dispatcher.Invoke(() =>
                {
                    _sending = false;

                    // Only an explicit Error return counts as failed; a null result is treated as
                    // accepted.
                    bool failed = ret != null && ret.ReturnCode == ReturnCodes.Error;
                    // The window closed in the meantime: the order is only logged when it did
                    // reach the terminal.
                    if (_closed)
                    {
                        if (!failed)
                            DebugLog.Warn(
                                $"order {order.Id} · op de terminal gezet na het sluiten van het venster",
                                "Terminal");
                        return;
                    }
                    if (failed)
                    {
                        // afbreken gevraagd en de terminal aanvaardde het bedrag niet: gewoon stoppen
                        if (_cancelRequested) { Finish(false); return; }

                        Fail("Versturen naar de terminal mislukt: " + ret.Message);
                        return;
                    }

                    // The order id is set only when the terminal accepted the amount, and only
                    // then does polling start.
                    _orderId = order.Id;
                    _polls = 0;
                    // After a cancel request the still-processing text stays on screen.
                    if (!_cancelRequested) SetStatus("Wachten op de kaartbetaling…");
                    _timer.Start();
                });
            });
        }

        // status van de order opvragen in de achtergrond; UI-update terug via Dispatcher
        private void Poll()
        {
            // Logged before the guard, so skipped polls are logged too.
            DebugLog.Method($"order {_orderId} · poll {_polls}");

            if (_busy || _orderId <= 0) return;
            _busy = true;
            // Counted once per poll that actually starts.
            _polls++;

            System.Threading.Tasks.Task.Run(() =>
            {
                string status = null;
                // A failed load leaves status null, so this tick only checks the poll limit.
                try { var orderRow = new Order(_cu, _orderId); status = orderRow.Status; }
                catch { /* tijdelijke fout → nieuwe poging bij de volgende timer-tick */ }

                Dispatcher.Invoke(() =>
                {
                    _busy = false;
                    if (_closed) return;

                    if (status == Order.OrderStatus.PAID.ToString())
                    {
                        _timer.Stop();
                        // A cancel was requested but the terminal approved anyway: the payment is
                        // booked and the user is told.
                        if (_cancelRequested)
                        {
                            // afbreken gevraagd, maar de terminal ging toch door: de betaling
                            // is er nu en wordt geboekt
                            DebugLog.Warn(
                                $"order {_orderId} · betaald na annuleren, wordt geboekt", "Terminal");
                            ConfirmWindow.Info(this, T.Get("lblBankTerminal"),
                                "De terminal heeft de betaling toch nog goedgekeurd. De betaling is geboekt.", "OK", "\uE8A1", "Warn");
                        }
                        Finish(true);
                    }
                    else if (status == Order.OrderStatus.ERROR.ToString()
                             || status == Order.OrderStatus.CANCELLED.ToString()
                             || status == Order.OrderStatus.EXPIRED.ToString()
                             || status == Order.OrderStatus.FAILED.ToString())
                    {
                        _timer.Stop();
                        // A cancel was requested, so a failed payment closes with false and shows
                        // no error.
                        if (_cancelRequested)
                        {
                            // afbreken gevraagd — dat de betaling mislukt is, is geen foutmelding
                            Finish(false);
                            return;
                        }
                        // The status is lower-cased for the message, so EXPIRED appears as
                        // "expired".
                        Fail($"Betaling niet gelukt ({status.ToLowerInvariant()}). Probeer opnieuw of kies een andere betaalwijze.");
                    }
                    else if (_polls >= MaxPolls)
                    {
                        // Still open after MaxPolls polls: polling stops and the order is left as
                        // it is.
                        _timer.Stop();
                        Fail("Geen bevestiging ontvangen (time-out) — controleer de terminal.");
                    }
                });
            });
        }

        private void Fail(string message)
        {
            DebugLog.Warn($"order {_orderId} · {message}", "Terminal");
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Visible;
            // Unlike retry, this lets the user book the payment by hand.
            btnManual.Visibility = Visibility.Visible; // betaling handmatig bevestigen
        }

        private void SetStatus(string text) => lblStatus.Text = text;
        /// <summary>
        /// A retry runs Send again, which creates a new order.
        /// </summary>
        private void Retry_Click(object sender, RoutedEventArgs e) => Send();
        private void Manual_Click(object sender, RoutedEventArgs e)
        {
            // Closes with success only when the manual confirmation returns true.
            if (ManualTerminalConfirm.Run(this, _cu, _memberId, _amount, 0, _terminalId, "Mollie"))
                Finish(true);
        }
        private void Cancel_Click(object sender, RoutedEventArgs e) => RequestCancel();

        // Een betaling loopt tussen versturen en het einde van het pollen
        private bool Pending => !_closed && (_sending || (_orderId > 0 && _timer.IsEnabled));

        // Eerste keer afbreken tijdens een lopende betaling: enkel noteren en verder wachten
        private void RequestCancel()
        {
            DebugLog.Method($"order {_orderId}{(Pending ? " · betaling loopt" : string.Empty)}");

            // First cancel while a payment is pending: only noted, and the window keeps waiting.
            if (Pending && !_cancelRequested)
            {
                _cancelRequested = true;
                SetStatus(PaxWaitWindow.StillProcessingText());
                return;
            }

            // A second request while still pending is logged and the window closes anyway.
            if (Pending)
                DebugLog.Warn($"order {_orderId} · venster gesloten terwijl de order nog open staat op de terminal", "Terminal");

            _timer.Stop();
            Finish(false);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing through the window frame is handled like the cancel button: the first
            // attempt is blocked and becomes a cancel request, and later attempts, or the Close
            // from Finish once _closed is set, go through.
            if (Pending && !_cancelRequested) { e.Cancel = true; RequestCancel(); }
            base.OnClosing(e);
        }

        private void Finish(bool ok)
        {
            DebugLog.Method($"order {_orderId} · ok {ok}");
            _closed = true;
            _timer.Stop();
            // DialogResult throws InvalidOperationException when the window was not shown as a
            // dialog, and Close is used then.
            try { DialogResult = ok; }
            catch (InvalidOperationException) { Close(); } // niet als dialoog geopend
        }

        protected override void OnClosed(EventArgs e)
        {
            // Unsubscribes from the static event and marks the window closed, so background work
            // still running ignores its results.
            SignalRService.OrderSignal -= OnOrderSignal;
            _closed = true;
            _timer.Stop();
            base.OnClosed(e);
        }
    }
}
