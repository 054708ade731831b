/*
 * Runs one card payment on a bank terminal as a WPF dialog. When the window loads, Send creates a
 * transaction on a background task, signals the terminal over UDP, and starts a three-second
 * DispatcherTimer. Each tick, Poll reads the transaction status off the UI thread and hands the
 * result back through Dispatcher.Invoke. Status 2 closes the dialog as paid, and -1 shows a retry
 * button. The _closed flag stops late background results from touching a finished window, and
 * _busy stops polls from overlapping.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Threading.Tasks;

namespace TorveNo
{
    public partial class BanksysWaitWindow : System.Windows.Window
    {
        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly decimal _amount;
        private readonly string _terminalId;

        /// <summary>
        /// Stays 0 until a Send succeeds, and Poll ignores ticks while it is 0 or less.
        /// </summary>
        private int _transId;
        /// <summary>
        /// Reset on each successful Send and compared against MaxPolls.
        /// </summary>
        private int _polls;
        private bool _busy;
        /// <summary>
        /// Set by Finish and OnClosed, and checked first in every dispatcher callback.
        /// </summary>
        private bool _closed;
        private bool _cancelRequested;
        /// <summary>
        /// Passed to Create and CancelOpen, so cancelling targets open transactions sent from this
        /// machine.
        /// </summary>
        private readonly string _sendFrom = System.Environment.MachineName;
        private readonly System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer { Interval = System.TimeSpan.FromSeconds(3) };
        /// <summary>
        /// int.MinValue means no status has been read yet; Pending needs this to be exactly 1.
        /// </summary>
        private int _lastStatus = int.MinValue;

        /// <summary>
        /// At the three-second interval, 100 polls give up after roughly 300 seconds.
        /// </summary>
        private const int MaxPolls = 100;

        internal int TransactionId { get { return _transId; } }

        /// <summary>
        /// A missing App or settings object yields an empty string rather than null.
        /// </summary>
        internal static string ResolveTerminalId()
        {
            App app = System.Windows.Application.Current as App;
            var s = app != null ? app.ClientSettings : null;
            return ((s != null ? s.BanksysTerminalId : null) ?? string.Empty).Trim();
        }

        internal static bool IsConfigured() { return ResolveTerminalId().Length > 0; }

        public string Brand { get; private set; } = string.Empty;

        public BanksysWaitWindow(ConnectedUser cu, int memberId, decimal amount)
            : this(cu, memberId, amount, null)
        {
        }

        /// <summary>
        /// A blank terminalId falls back to the configured one.
        /// </summary>
        public BanksysWaitWindow(ConnectedUser cu, int memberId, decimal amount, string terminalId)
        {
            InitializeComponent();

            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            _terminalId = string.IsNullOrWhiteSpace(terminalId) ? ResolveTerminalId() : terminalId.Trim();

            lblAmount.Text = Currency.Fmt(amount);
            _timer.Tick += (s, e) => Poll();
            // Send waits for Loaded so that the status controls exist and are shown before work
            // starts.
            this.Loaded += (s, e) => Send();
        }

        /// <summary>
        /// Retry_Click also calls this, so it resets the retry button, progress bar, last status
        /// and cancel flag first.
        /// </summary>
        private void Send()
        {
            DebugLog.Method("member " + _memberId + " · " + Currency.Fmt(_amount) + " · terminal " + _terminalId);
            btnRetry.Visibility = System.Windows.Visibility.Collapsed;
            prg.Visibility = System.Windows.Visibility.Visible;
            _lastStatus = int.MinValue;
            _cancelRequested = false;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");

            // Without a user no transaction is created and the timer never starts.
            if (_cu == null) { SetStatus("Wachten op de kaartbetaling…"); return; }

            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // Club id 0 is sent when there is no current club.
                    int id = _cu.TransactionFactory.Create(_memberId, _amount, _cu.CurrentClub?.Id ?? 0, _sendFrom, _terminalId, string.Empty);
                    UdpTerminalSignal.SendBanksysDebit();

                    this.Dispatcher.Invoke(() =>
                    {
                        if (_closed) return;
                        // A non-positive id is treated as a creation failure.
                        if (id <= 0) { Fail("Kon de transactie niet aanmaken."); return; }
                        _transId = id; _polls = 0;
                        SetStatus("Wachten op de kaartbetaling…");
                        _timer.Start();
                    });
                }
                catch (Exception ex)
                {
                    this.Dispatcher.Invoke(() => { if (!_closed) Fail(T.Get("msgSendToTerminalFailed", ex.Message, "", "")); });
                }
            });
        }

        private void Poll()
        {
            DebugLog.Method("trans " + _transId + " · poll " + _polls);
            if (_busy || _transId <= 0) return;
            _busy = true;
            _polls++;

            System.Threading.Tasks.Task.Run(() =>
            {
                int status = int.MinValue;
                string brand = string.Empty;
                string msg = string.Empty;
                bool notFound = false;
                try
                {
                    // A BLException marks the transaction as not found; any other error leaves
                    // status at int.MinValue, so the tick only counts.
                    var t = _cu.TransactionFactory.Get(_transId);
                    status = t.Status; brand = t.Brand; msg = t.ResultMessage;
                }
                catch (BLException) { notFound = true; }
                catch { }

                this.Dispatcher.Invoke(() =>
                {
                    _busy = false;
                    if (_closed) return;

                    if (!notFound && status != int.MinValue) _lastStatus = status;

                    // Approval wins even after a cancel request, because the terminal has already
                    // taken the money.
                    if (status == 2)
                    {
                        _timer.Stop(); Brand = brand;
                        if (_cancelRequested)
                        {
                            DebugLog.Warn("trans " + _transId + " · goedgekeurd na annuleren, wordt geboekt", "Terminal");
                            MessageDialog.Info(this, T.Get("lblBankTerminal"), "De terminal heeft de betaling toch nog goedgekeurd. De betaling is geboekt.");
                        }
                        Finish(true);
                        return;
                    }
                    if (status == -1)
                    {
                        _timer.Stop();
                        // A failure after a cancel request closes quietly as not paid.
                        if (_cancelRequested) { Finish(false); return; }
                        Fail(string.IsNullOrWhiteSpace(msg) ? "Betaling niet gelukt. Probeer opnieuw of kies een andere betaalwijze." : "Betaling niet gelukt: " + msg);
                        return;
                    }

                    // While the status reads 0, the terminal signal is repeated on every tick.
                    if (!notFound && status == 0) UdpTerminalSignal.SendBanksysDebit();

                    if (_polls >= MaxPolls)
                    {
                        _timer.Stop();
                        try { _cu.TransactionFactory.CancelOpen(_sendFrom); } catch { }
                        Fail("Geen bevestiging ontvangen (time-out). Controleer de terminal.");
                    }
                });
            });
        }

        /// <summary>
        /// Keeps the window open so the user can retry or cancel.
        /// </summary>
        private void Fail(string message)
        {
            DebugLog.Warn("trans " + _transId + " · " + message, "Terminal");
            SetStatus(message);
            prg.Visibility = System.Windows.Visibility.Collapsed;
            btnRetry.Visibility = System.Windows.Visibility.Visible;
        }

        private void SetStatus(string text) { lblStatus.Text = text; }

        private void Retry_Click(object sender, System.Windows.RoutedEventArgs e) { Send(); }

        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e) { RequestCancel(); }

        private bool Pending { get { return !_closed && _timer.IsEnabled && _lastStatus == 1; } }

        /// <summary>
        /// If the last status was 1, the first cancel only sets the flag and shows a warning. A
        /// second cancel, or any cancel when not pending, stops the timer, cancels open
        /// transactions and closes as unpaid.
        /// </summary>
        private void RequestCancel()
        {
            DebugLog.Method("trans " + _transId + (Pending ? " · terminal bezig" : ""));
            if (Pending && !_cancelRequested)
            {
                _cancelRequested = true;
                SetStatus(T.Or("msgTerminalStillProcessingStopThere", "De terminal verwerkt de betaling nog. Stop de betaling op de terminal, dan sluit dit venster vanzelf. Heeft de klant zeker niet betaald? Annuleer dan nog een keer."));
                return;
            }

            _timer.Stop();
            if (_cu != null) { try { _cu.TransactionFactory.CancelOpen(_sendFrom); } catch { } }
            Finish(false);
        }

        private void Finish(bool ok)
        {
            DebugLog.Method("trans " + _transId + " · ok " + ok);
            _closed = true;
            _timer.Stop();
            // Setting DialogResult throws when the window was not opened with ShowDialog, so it
            // falls back to Close.
            try { DialogResult = ok; }
            catch (System.InvalidOperationException) { Close(); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The first close while pending is blocked and turned into a cancel request; a second
            // close cancels open transactions and proceeds.
            if (Pending && !_cancelRequested) { e.Cancel = true; RequestCancel(); }
            else if (Pending)
            {
                _timer.Stop();
                if (_cu != null) { try { _cu.TransactionFactory.CancelOpen(_sendFrom); } catch { } }
            }
            base.OnClosing(e);
        }

        protected override void OnClosed(System.EventArgs e)
        {
            _closed = true; _timer.Stop();
            base.OnClosed(e);
        }
    }
}
