using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Wait for the card payment on the Banksys terminal. Creates the transaction in the background (so the call doesn't block the UI),
    /// polls the transaction up to the outcome and leaves the payment confirmed or failed — on failure Retry and manual confirmation are offered.
    /// A cancel while the terminal is still processing is held until the terminal answers.
    /// </summary>
    public partial class BanksysWaitWindow : Window
    {
        /// <summary>
        /// Null only in design mode: Send then skips every backend call and the window just shows
        /// the waiting text.
        /// </summary>
        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly decimal _amount;
        private readonly string _terminalId;
        /// <summary>
        /// The machine name identifies this station to CancelOpen, which cancels by sender rather
        /// than by transaction id.
        /// </summary>
        private readonly string _sendFrom = Environment.MachineName;
        private readonly System.Windows.Threading.DispatcherTimer _timer =
            new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
        /// <summary>
        /// Stays 0 until Send has created a transaction; Poll and the final status check in
        /// RequestCancel do nothing while it is 0 or below.
        /// </summary>
        private int _transId;
        private int _polls;
        /// <summary>
        /// int.MinValue means no status has been read yet. Pending relies on this value being 1, so
        /// each new Send resets it.
        /// </summary>
        private int _lastStatus = int.MinValue;
        /// <summary>
        /// Set while a Get is in flight, so a 3-second tick never starts a second request before
        /// the first one returns.
        /// </summary>
        private bool _busy;
        private bool _closed;
        private bool _cancelRequested;
        /// <summary>
        /// At 3 seconds per tick, 100 polls give about five minutes before the window gives up with
        /// a time-out.
        /// </summary>
        private const int MaxPolls = 100;

        /// <summary>The card brand after an approved payment.</summary>
        public string Brand { get; private set; } = string.Empty;

        // Shown when the operator taps Cancel while the terminal is still processing the payment — the window then waits for the terminal's answer.
        private const string StillProcessingKey = "msgTerminalStillProcessingStopThere";
        private const string StillProcessingNl =
            "De terminal verwerkt de betaling nog. Stop de betaling op de terminal, dan sluit dit venster vanzelf. " +
            "Heeft de klant zeker niet betaald? Annuleer dan nog een keer.";

        /// <summary>The configured Banksys terminal id, if any ("" is not a valid id).</summary>
        internal static string ResolveTerminalId() =>
            ((Application.Current as App)?.ClientSettings?.BanksysTerminalId ?? string.Empty).Trim();

        /// <summary>Whether a terminal id is configured.</summary>
        internal static bool IsConfigured() => ResolveTerminalId().Length > 0;

        /// <summary>Uses the configured terminal id.</summary>
        public BanksysWaitWindow(ConnectedUser cu, int memberId, decimal amount) : this(cu, memberId, amount, null) { }

        /// <param name="terminalId">The terminal id to use; null/blank takes the configured one.</param>
        public BanksysWaitWindow(ConnectedUser cu, int memberId, decimal amount, string terminalId)
        {
            InitializeComponent();
            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            _terminalId = string.IsNullOrWhiteSpace(terminalId) ? ResolveTerminalId() : terminalId.Trim();
            lblAmount.Text = Currency.Fmt(amount);
            _timer.Tick += (s, e) => Poll();
            // Starting in Loaded keeps the window from showing blank while the API call runs.
            Loaded += (s, e) => Send(); // the window is up and painted before the API call starts
        }

        private void Send()
        {
            DebugLog.Method($"member {_memberId} · {Currency.Fmt(_amount)} · terminal {_terminalId}", "Send");
            btnRetry.Visibility = Visibility.Collapsed;
            btnManual.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            _lastStatus = int.MinValue;
            // A cancel from an earlier failed attempt must not carry over into the retry.
            _cancelRequested = false;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");

            if (_cu == null) { SetStatus("Wachten op de kaartbetaling…"); return; } // design mode: nothing to send

            // create in background so the call doesn't block (and freeze) the UI window
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    int id = _cu.TransactionFactory.Create(_memberId, _amount, _cu.CurrentClub?.Id ?? 0, _sendFrom, _terminalId, string.Empty);
                    UdpTerminalSignal.SendBanksysDebit(); // nudge the terminal over the LAN
                    // Checked off the UI thread after the create returns. A close during the
                    // create would otherwise leave an open row that no window polls any more.
                    if (_closed) // closed the window while it was creating; drop this open terminal transaction
                    {
                        try { _cu.TransactionFactory.CancelOpen(_sendFrom); } catch { }
                        return;
                    }
                    Dispatcher.Invoke(() =>
                    {
                        // Checked again on the UI thread because the window may close between the
                        // first check and Invoke.
                        if (_closed) return; // closed the window while it was creating; don't poll a window that's gone
                        if (id <= 0) { Fail("Kon de transactie niet aanmaken."); return; }
                        _transId = id;
                        _polls = 0;
                        SetStatus("Wachten op de kaartbetaling…");
                        _timer.Start();
                    });
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() => { if (!_closed) Fail(T.Get("msgSendToTerminalFailed", ex.Message, "", "")); });
                }
            });
        }

        private void Poll()
        {
            DebugLog.Method($"trans {_transId} · poll {_polls}", "Poll");
            // The transaction id is 0 from a new Send until the background create finishes, and
            // Poll skips those ticks.
            if (_busy || _transId <= 0) return;
            _busy = true;
            _polls++;
            System.Threading.Tasks.Task.Run(() =>
            {
                // int.MinValue stays as the status when Get threw, so a failed read never
                // overwrites _lastStatus or counts as an outcome.
                int status = int.MinValue; string brand = string.Empty, msg = string.Empty; bool notFound = false;
                try { var b = _cu.TransactionFactory.Get(_transId); status = b.Status; brand = b.Brand; msg = b.ResultMessage; }
                catch (BLException) { notFound = true; }
                catch { /* transient — retry next tick */ }
                Dispatcher.Invoke(() =>
                {
                    _busy = false;
                    if (_closed) return;
                    // Only a real reading updates _lastStatus, so one failed Get does not clear
                    // the state Pending depends on.
                    if (!notFound && status != int.MinValue) _lastStatus = status;
                    if (status == (int)Transaction.TransactionStatus.OK)
                    {
                        _timer.Stop();
                        Brand = brand;
                        // An approval after the operator pressed Cancel is still booked, and the
                        // operator is told before the window closes.
                        if (_cancelRequested)
                        {
                            DebugLog.Warn($"trans {_transId} · goedgekeurd na annuleren, wordt geboekt", "Terminal");
                            ConfirmWindow.Info(this, T.Get("lblBankTerminal"),
                                "De terminal heeft de betaling toch nog goedgekeurd. De betaling is geboekt.", "OK", "\uE8A1", "Warn");
                        }
                        Finish(true);
                    }
                    else if (status == (int)Transaction.TransactionStatus.Reject)
                    {
                        _timer.Stop();
                        // A refusal after Cancel is what the operator asked for, so the window
                        // closes without offering Retry.
                        if (_cancelRequested) Finish(false);
                        else Fail(string.IsNullOrWhiteSpace(msg) ? "Betaling niet gelukt. Probeer opnieuw of kies een andere betaalwijze." : $"Betaling niet gelukt: {msg}");
                    }
                    else
                    {
                        // Still open — re-send the UDP nudge on every poll while the transaction has not been picked up by the terminal.
                        if (!notFound && status == (int)Transaction.TransactionStatus.Open) UdpTerminalSignal.SendBanksysDebit();
                        // _polls also counts ticks whose Get failed or returned not-found, so the
                        // time-out cannot be put off forever.
                        if (_polls >= MaxPolls)
                        {
                            _timer.Stop();
                            try { _cu.TransactionFactory.CancelOpen(_sendFrom); } catch { } // give up → don't leave the member with a phantom open row
                            Fail("Geen bevestiging ontvangen (time-out) — controleer de terminal.");
                        }
                    }
                });
            });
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
            if (ManualTerminalConfirm.Run(this, _cu, _memberId, _amount, _transId, _terminalId, "Banksys"))
                Finish(true);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => RequestCancel();

        /// <summary>True while the terminal is processing the payment (last polled status 1) and the window is still polling.</summary>
        private bool Pending => !_closed && _timer.IsEnabled && _lastStatus == (int)Transaction.TransactionStatus.InProcessing;

        /// <summary>Cancel: while the terminal is processing, the first cancel only shows a notice and the window waits for the terminal's answer.
        /// Otherwise the open transaction is cancelled; if the terminal had approved it meanwhile, the payment is booked after all.</summary>
        private void RequestCancel()
        {
            DebugLog.Method($"trans {_transId}" + (Pending ? " · terminal bezig" : string.Empty), "RequestCancel");
            // The first cancel while the terminal is processing (status 1) does not stop anything.
            // A second cancel falls through and force-cancels.
            if (Pending && !_cancelRequested)
            {
                _cancelRequested = true;
                SetStatus(StillProcessingText()); // the window stays up: the approval/decline outcome is handled in Poll when the terminal answers
                return;
            }
            _timer.Stop();
            // CancelOpen runs before the last status check. An approval that is already recorded
            // is then still picked up and booked below.
            if (_cu != null) try { _cu.TransactionFactory.CancelOpen(_sendFrom); } catch { }
            // Check the transaction once more: the terminal may have started processing or approved it before the cancel arrived.
            if (!_closed && _cu != null && _transId > 0)
            {
                int status = int.MinValue; string brand = string.Empty;
                try { var t = _cu.TransactionFactory.Get(_transId); status = t.Status; brand = t.Brand; } catch { }
                // The terminal began processing before the cancel arrived. Waiting resumes with
                // the cancel already counted as the first one.
                if (status == (int)Transaction.TransactionStatus.InProcessing && !_cancelRequested) { _lastStatus = status; _cancelRequested = true; SetStatus(StillProcessingText()); _timer.Start(); return; }
                if (status == (int)Transaction.TransactionStatus.OK)
                {
                    Brand = brand;
                    DebugLog.Warn($"trans {_transId} · goedgekeurd net voor het annuleren, wordt geboekt", "Terminal");
                    ConfirmWindow.Info(this, T.Get("lblBankTerminal"),
                        "De terminal heeft de betaling toch nog goedgekeurd. De betaling is geboekt.", "OK", "\uE8A1", "Warn");
                    Finish(true);
                    return;
                }
            }
            Finish(false);
        }

        /// <summary>
        /// T.Get seems to return the key itself when no translation exists; in that case the
        /// built-in Dutch text is shown.
        /// </summary>
        private static string StillProcessingText() { string t = T.Get(StillProcessingKey); return t == StillProcessingKey ? StillProcessingNl : t; }

        private void Finish(bool ok)
        {
            DebugLog.Method($"trans {_transId} · ok {ok}", "Finish");
            _closed = true;
            _timer.Stop();
            // Setting DialogResult throws on a window not opened with ShowDialog, so Close is used
            // instead.
            try { DialogResult = ok; } catch (InvalidOperationException) { Close(); } // shown non-modal — fall back to a plain close
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // e.Cancel keeps the window open. RequestCancel then closes it itself through Finish
            // once there is an answer.
            if (Pending && !_cancelRequested) { e.Cancel = true; RequestCancel(); } // window-X close while processing behaves like the Cancel button
            else if (!_closed && _cu != null && _timer.IsEnabled) try { _cu.TransactionFactory.CancelOpen(_sendFrom); } catch { } // closing while still polling drops the open terminal transaction
            base.OnClosing(e);
        }

        /// <summary>
        /// Covers closes that do not go through Finish, so the background create and later polls
        /// see _closed.
        /// </summary>
        protected override void OnClosed(EventArgs e) { _closed = true; _timer.Stop(); base.OnClosed(e); }
    }
}
