/*
 * Shows a wait window while a cash payment device collects an amount. Once the window is loaded it
 * creates an in-processing transaction and starts a debit on a background task, then polls the
 * device every second until it reports paid, failed or an error. Background work reports back
 * through Dispatcher.Invoke, and the UI-thread flags _closed, _busy, _deviceDone and _cancelling
 * decide whether a late result is still applied. Results are written to the transaction as OK when
 * paid and as Reject on failure or cancel. Cancelling first checks whether the full amount already
 * arrived and books it if so; closing without a final device state sends one last cancel.
 */
using System;
using System.Windows;
using System.Windows.Input;             // venster verslepen via de kop
using Drabezo.TorveNo.BusinessLayer;   // Transaction

namespace Club_Desk
{
    /// <summary>
    /// Wacht-venster voor een betaling op een ShopMaster-betaalautomaat (de eigenlijke
    /// communicatie zit in <see cref="ShopMasterClient"/>).
    ///
    /// ShopMaster blijft het bedrag innen tot het volledig bedrag is ontvangen of de betaling wordt
    /// geannuleerd.
    /// </summary>
    public partial class ShopMasterWaitWindow : Window
    {
        /// <summary>
        /// Passed as the model argument to every CreateInProcessing and WriteResult call in this
        /// class.
        /// </summary>
        private const string Model = "ShopMaster";

        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly string _issuer;
        private readonly decimal _amount;
        /// <summary>
        /// The amount in whole cents, derived once in the constructor; the debit and every state
        /// check use it.
        /// </summary>
        private readonly long _cents;

        /// <summary>
        /// Built from ResolveUrl and shared by the UI thread and the background tasks.
        /// </summary>
        private readonly ShopMasterClient _client;

        /// <summary>
        /// Stays 0 until the debit has started; Poll and Cancel_Click treat 0 or less as nothing
        /// running on the device yet.
        /// </summary>
        private int _transId;
        /// <summary>
        /// Keeps ticks from overlapping: a tick is skipped while a previous state request is still
        /// outstanding, and the flag is cleared on the UI thread once that result is handled.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// Set by Finish and OnClosed; background continuations check it before touching the UI,
        /// and StartDebit reads it through its callback.
        /// </summary>
        private bool _closed;
        // het toestel is klaar (betaald, geweigerd of geannuleerd): bij sluiten geen Cancel meer sturen
        private bool _deviceDone;
        /// <summary>
        /// Turns repeated cancel clicks into no-ops while the background cancel is still running.
        /// </summary>
        private bool _cancelling;

        // opeenvolgende polls zonder antwoord; pas na MaxPollErrors wordt opgegeven
        private int _pollErrors;
        /// <summary>
        /// With one-second ticks, five failed state requests in a row mean about five seconds
        /// without an answer; any answered poll resets the count.
        /// </summary>
        private const int MaxPollErrors = 5;
        /// <summary>
        /// Trimmed per-machine setting; empty when the app or its settings are missing, and empty
        /// means not configured.
        /// </summary>
        internal static string ResolveUrl()
            => (Application.Current as App)?.ClientSettings?.ShopMasterUrl?.Trim() ?? string.Empty;
        internal static bool IsConfigured() => ResolveUrl().Length > 0;

        // elke seconde de status opvragen
        private readonly System.Windows.Threading.DispatcherTimer _timer =
            new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public ShopMasterWaitWindow(ConnectedUser cu, int memberId, decimal amount)
        {
            InitializeComponent();

            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            // Math.Round on a decimal rounds midpoints to even, so 12.345 becomes 1234 cents and
            // 12.355 becomes 1236.
            _cents = (long)Math.Round(amount * 100m, 0);
            // The issuer sent with the debit is the member's full name, or "kassa" when there is
            // none.
            _issuer = ResolveIssuer(cu, memberId);
            _client = new ShopMasterClient(ResolveUrl());
            lblAmount.Text = Currency.Fmt(amount);

            // The timer is only started after a successful debit start, so ticks before that find
            // _transId at 0 and do nothing.
            _timer.Tick += (s, e) => Poll();
            // versturen pas nadat het venster geladen is
            Loaded += (s, e) => Send();
        }

        /// <summary>
        /// Falls back to "kassa" when there is no connection, when the member id is 0 or negative,
        /// or when loading the member throws.
        /// </summary>
        private static string ResolveIssuer(ConnectedUser cu, int memberId)
        {
            if (cu == null || memberId <= 0) return "kassa";
            try { return new Member(cu, memberId, false, 0).FullName; }
            catch { return "kassa"; }
        }

        // ── versturen ───────────────────────────────────────────────────

        private void Send()
        {
            DebugLog.Method($"member {_memberId} · {Currency.Fmt(_amount)} → ShopMaster {_client.Endpoint}");

            btnRetry.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            SetStatus("Bedrag wordt naar de ShopMaster gestuurd…");
            // Without a connection nothing is sent and nothing is polled, because _transId stays
            // 0.
            if (_cu == null) { SetStatus("Wachten op de betaling…"); return; }
            // No endpoint: Fail leaves the window open with the retry button.
            if (!_client.HasEndpoint)
            {
                Fail("Geen geldig ShopMaster-adres ingesteld");
                return;
            }

            // transactie aanmaken en debit starten in de achtergrond
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    int clubId = _cu.CurrentClub?.Id ?? 0;
                    // The transaction is created first so that its id can go with the debit and
                    // later results can be written to it.
                    int transId = _cu.TransactionFactory.CreateInProcessing(
                        _memberId, _amount, clubId, Environment.MachineName, string.Empty, Model);

                    string detail;
                    // StartDebit gets the cents, the issuer and the transaction id, plus a
                    // callback reporting whether the window is still open and one that shows a
                    // translated status on the UI thread unless the window has closed; detail
                    // receives the device's error text.
                    var st = _client.StartDebit(_cents, _issuer, transId, () => !_closed, () => Dispatcher.Invoke(() =>
                    {
                        if (!_closed) SetStatus(T.Get("msgShopMasterClosingPrevious"));
                    }),out detail);

                    // venster intussen gesloten: lopende debit annuleren en de transactie als geannuleerd schrijven
                    if (_closed)
                    {
                        // The window closed while the debit was starting: a cancel is sent unless
                        // the start itself failed, and the transaction is written as Reject with
                        // "Cancelled".
                        if (st != ShopMasterClient.SmStatus.Error)
                        {
                            DebugLog.Warn(
                                $"ShopMaster-debit {transId} gestart na annuleren → Cancel gestuurd", "Terminal");
                            try { _client.SendXml(ShopMasterClient.CancelXml()); } catch { /* finale poging */ }
                        }
                        try { _cu.TransactionFactory.WriteResult(transId, Transaction.TransactionStatus.Reject, string.Empty, string.Empty, "Cancelled", string.Empty, Model); }
                        catch { /* niet fataal */ }
                        return;
                    }

                    Dispatcher.Invoke(() =>
                    {
                        // Checked again because the window can close between the background check
                        // and this invoke.
                        if (_closed) return;

                        if (st == ShopMasterClient.SmStatus.Error)
                        {
                            Fail("ShopMaster weigerde: " + (detail ?? "onbekende fout"));
                            return;
                        }

                        // Only set here, after a successful start; from now on Poll does work.
                        _transId = transId;
                        SetStatus("Wachten op de betaling — laat de klant het bedrag inwerpen…");
                        _timer.Start();
                    });
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() => { if (!_closed) Fail(T.Get("msgSendToShopMasterFailed", ex.Message, "", "")); });
                }
            });
        }

        // ── aftasten ─────────────────────────────────────────────────────

        private void Poll()
        {
            if (_busy || _transId <= 0) return;
            _busy = true;

            System.Threading.Tasks.Task.Run(() =>
            {
                ShopMasterClient.SmStatus st = ShopMasterClient.SmStatus.InProgress;
                // A value of -1 means the device reported no amount, so no progress text is shown.
                long received = -1;
                string detail = null;
                string error = null;
                try
                {
                    string xml = _client.SendXml(ShopMasterClient.StateXml());
                    // ParseStatus judges the answer against this transaction and the expected
                    // cents; for 12.50 it expects 1250.
                    st = ShopMasterClient.ParseStatus(xml, _transId, _cents, out received, out detail);
                }
                catch (Exception ex) { error = ex.Message; }

                Dispatcher.Invoke(() =>
                {
                    _busy = false;
                    if (_closed) return;

                    if (error != null)
                    {   // tijdelijk: bij de volgende tick opnieuw proberen
                        // A failed request counts toward MaxPollErrors: failures 1 to 4 are only
                        // logged, and the fifth stops the timer and calls Fail.
                        if (++_pollErrors < MaxPollErrors)
                        {
                            DebugLog.Warn($"ShopMaster {_transId} · geen antwoord ({_pollErrors}/{MaxPollErrors}): {error}", "Terminal");
                            return;
                        }
                        _timer.Stop();
                        Fail("Geen antwoord van de ShopMaster: " + error);
                        return;
                    }
                    _pollErrors = 0;

                    // The cents are turned back into money before formatting, so 500 received
                    // becomes 5.00 against the full amount.
                    if (received >= 0)
                        SetStatus("ShopMaster ontvangen: " + Currency.Fmt(received / 100m) + " / " + Currency.Fmt(_amount));

                    if (st == ShopMasterClient.SmStatus.Paid)
                    {
                        _timer.Stop();
                        // The device is finished, so OnClosed sends no cancel; a failed OK write
                        // is only logged and the window still closes with success.
                        _deviceDone = true;
                        try { _cu.TransactionFactory.WriteResult(_transId, Transaction.TransactionStatus.OK, string.Empty, string.Empty, string.Empty, string.Empty, Model); }
                        catch (Exception ex) { DebugLog.Warn($"ShopMaster-transactie OK schrijven mislukt: {ex.Message}", "Terminal"); }
                        Finish(true);
                    }
                    else if (st == ShopMasterClient.SmStatus.Failed || st == ShopMasterClient.SmStatus.Error)
                    {
                        // transactie als geweigerd schrijven
                        _timer.Stop();
                        // Failed or Error: the device is finished, the transaction is rejected
                        // with the device detail as reason, and the window stays open for a retry.
                        _deviceDone = true;
                        RejectTransaction(detail);
                        Fail(detail ?? "Betaling niet gelukt op de ShopMaster.");
                    }
                });
            });
        }

        // ── gui-actions ───────────────────────────────────────────────

        private void Fail(string message)
        {
            // Leaves the window open with retry visible; callers stop the timer where it runs.
            DebugLog.Warn($"ShopMaster {_transId} · {message}", "Terminal");
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Visible;
        }

        private void SetStatus(string text) => lblStatus.Text = text;

        // venster verslepen via de kop
        private void Header_Drag(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // DragMove throws when the left mouse button is not down, so the exception is
                // swallowed.
                try { DragMove(); }
                catch { }
            }
        }

        /// <summary>
        /// A retry runs Send again, which creates a new transaction.
        /// </summary>
        private void Retry_Click(object sender, RoutedEventArgs e) => Send();
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"ShopMaster {_transId}");
            if (_cancelling) return;
            _timer.Stop();
            // With no started debit there is nothing to cancel on the device, so the window closes
            // with false straight away.
            if (_cu == null || _transId <= 0) { Finish(false); return; }

            // annuleren in de achtergrond; het venster blijft open tot het antwoord er is
            _cancelling = true;
            // Set before the answer arrives so that OnClosed does not send a second cancel.
            _deviceDone = true;
            btnRetry.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            SetStatus("Betaling wordt geannuleerd…");

            // Copied so the background task works with a fixed id.
            int transId = _transId;
            System.Threading.Tasks.Task.Run(() =>
            {
                // eerst nagaan of het bedrag al volledig betaald is: dan boeken in plaats van annuleren
                bool paid = false;
                try
                {
                    string xml = _client.SendXml(ShopMasterClient.StateXml());
                    // If the device already reports this transaction fully paid, it is booked
                    // instead of cancelled; no answer counts as not paid.
                    paid = ShopMasterClient.ParseStatus(xml, transId, _cents, out _, out _) == ShopMasterClient.SmStatus.Paid;
                }
                catch { /* geen antwoord: als niet betaald beschouwen */ }

                if (!paid)
                {
                    try { _client.SendXml(ShopMasterClient.CancelXml()); } catch { /* geen antwoord */ }
                }

                Dispatcher.Invoke(() =>
                {
                    // Once the window has closed, nothing is written here.
                    if (_closed) return;
                    if (paid)
                    {
                        DebugLog.Warn($"ShopMaster {transId} · volledig betaald bij het annuleren, wordt geboekt", "Terminal");
                        try { _cu.TransactionFactory.WriteResult(transId, Transaction.TransactionStatus.OK, string.Empty, string.Empty, string.Empty, string.Empty, Model); }
                        catch (Exception ex) { DebugLog.Warn($"ShopMaster-transactie OK schrijven mislukt: {ex.Message}", "Terminal"); }
                        ConfirmWindow.Info(this, "ShopMaster",
                            "De ShopMaster had het volledige bedrag al ontvangen. De betaling is geboekt.", "OK", null, "Warn");
                        Finish(true);
                        return;
                    }
                    // Not paid: the transaction is rejected with reason "Cancelled" and the window
                    // closes with false.
                    RejectTransaction("Cancelled");
                    Finish(false);
                });
            });
        }

        private void RejectTransaction(string reason)
        {
            // Uses the current _transId; write failures are only logged, and a null connection
            // skips the write.
            try { _cu?.TransactionFactory.WriteResult(_transId, Transaction.TransactionStatus.Reject, string.Empty, string.Empty, reason ?? string.Empty, string.Empty, Model); }
            catch (Exception ex) { DebugLog.Warn($"ShopMaster-transactie Reject schrijven mislukt: {ex.Message}", "Terminal"); }
        }

        private void Finish(bool ok)
        {
            DebugLog.Method($"ShopMaster {_transId} · ok {ok}");
            // Set first so that pending background continuations ignore their results.
            _closed = true;
            _timer.Stop();
            // DialogResult throws InvalidOperationException when the window was not shown as a
            // dialog, and Close is used then.
            try { DialogResult = ok; }
            catch (InvalidOperationException) { Close(); } // niet als dialoog geopend
        }

        protected override void OnClosed(EventArgs e)
        {
            _closed = true;
            _timer.Stop();
            // venster dicht terwijl het toestel nog bezig kan zijn: Cancel sturen
            if (!_deviceDone && _cu != null && _client != null && _client.HasEndpoint)
            {
                DebugLog.Warn($"ShopMaster-venster dicht met mogelijk lopende debit (trans {_transId}) → Cancel gestuurd", "Terminal");
                // Captured in a local for the background task.
                var client = _client;
                System.Threading.Tasks.Task.Run(() =>
                {
                    try { client.SendXml(ShopMasterClient.CancelXml()); } catch { /* finale poging */ }
                });
            }
            base.OnClosed(e);
        }
    }
}
