/*
 * Runs one payment on a ShopMaster device from a WPF window. When the window loads, Send creates
 * an in-processing transaction row and starts the debit on a background task; after that, a
 * one-second timer drives Poll, which asks the device for its state and checks it against the
 * transaction id and the amount in cents. A paid state writes the row as OK and closes with true.
 * A failed state or a refused send rejects the row and shows a retry button that runs Send again,
 * as does a state request without an answer, though that leaves the row as it is. Cancel, a close
 * by other means and a close during the send each send a Cancel to the device and reject the row.
 * The flags _closed, _deviceDone and _busy are shared between the UI thread and the background
 * tasks and decide which of these paths still applies.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using static System.Math;
using static System.Environment;
using static Drabezo.TorveNo.BusinessLayer.Transaction;

namespace TorveNo
{
    /// <summary>
    /// Wachtvenster voor een ShopMaster-betaling: het bedrag gaat naar de ShopMaster, de klant
    /// werpt het bedrag in, en dit venster wacht tot het bedrag binnen is. "Annuleren" = Cancel
    /// naar het toestel.
    /// Zonder ingelogde gebruiker (cu == null) geen transactie-rij en geen debit; het venster
    /// toont dan alleen de wachtstatus.
    /// </summary>
    public partial class ShopMasterWaitWindow : Window
    {
        /// <summary>
        /// Written as the model column of every row this window creates, accepts or rejects.
        /// </summary>
        private const string Model = "ShopMaster";

        /// <summary>
        /// May be null; then no row is created and Send only shows the waiting status.
        /// </summary>
        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly string _issuer;
        private readonly decimal _amount;
        /// <summary>
        /// Amount in whole cents, sent with the debit and used by ParseStatus to check the device's
        /// state.
        /// </summary>
        private readonly long _cents;
        private readonly ShopMasterClient _client;

        /// <summary>
        /// Row the timer polls for; stays 0 until a send has been accepted, so Poll does nothing
        /// before that.
        /// </summary>
        private int _transId;
        /// <summary>
        /// True while a state request runs, so a tick that arrives during a slow request is skipped
        /// rather than stacked.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// Set by Finish and OnClosed. Background callbacks read it to stop updating the window and
        /// to cancel a debit whose send finished after the close.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// True once the device has reached a final state or a Cancel was already sent, so OnClosed
        /// sends no second Cancel.
        /// </summary>
        private bool _deviceDone;

        /// <summary>ShopMaster-URL uit de instellingen (kan leeg zijn).</summary>
        internal static string ResolveUrl()
        {
            // A missing App or missing settings fall back to an empty string, which IsConfigured
            // treats as not configured.
            return ((App.Current as App)?.ClientSettings?.ShopMasterUrl ?? string.Empty).Trim();
        }

        internal static bool IsConfigured() => ResolveUrl().Length > 0;

        /// <summary>
        /// Started only after a debit was accepted; every final path stops it.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public ShopMasterWaitWindow(ConnectedUser cu, int memberId, decimal amount)
        {
            InitializeComponent();
            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            // Math.Round on a decimal rounds halves to even: 12.50 gives 1250, while 12.345 gives
            // 1234.5, which rounds to 1234.
            _cents = (long)Round(amount * 100m, 0);
            _issuer = ResolveIssuer(cu, memberId);
            // Snapshot: eenmaal hier bepaald sturen we naar dit adres, ook als de instellingen
            // tijdens het wachten wijzigen
            _client = new ShopMasterClient(ResolveUrl());
            lblAmount.Text = Currency.Fmt(amount);

            _timer.Tick += (s, e) => Poll();
            // The first send waits for Loaded so the window is visible and its labels exist while
            // the request runs.
            Loaded += (s, e) => Send();
        }

        /// <summary>Volledige naam van het lid, of "kassa" zonder lid.</summary>
        private static string ResolveIssuer(ConnectedUser cu, int memberId)
        {
            // No user or no positive member id means the debit is issued as "kassa"; a failing
            // member lookup falls back to the same.
            if (cu == null || memberId <= 0)
                return "kassa";
            try
            {
                return new Member(cu, memberId, false, 0).FullName;
            }
            catch { return "kassa"; }
        }

        /// <summary>
        /// Debit naar de ShopMaster sturen. Voor de transactie-rij is een ingelogde gebruiker
        /// nodig; zonder gebruiker alleen de wacht-UI volgen, zonder rij.
        /// </summary>
        private void Send()
        {
            DebugLog.Method($"member {_memberId} · {Currency.Fmt(_amount)} → ShopMaster {_client.Endpoint}");
            // Hides the retry button left by an earlier Fail and shows progress again, since
            // Retry_Click runs this method too.
            btnRetry.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            SetStatus("Bedrag wordt naar de ShopMaster gestuurd…");

            if (_cu == null)
            {
                SetStatus("Wachten op de betaling…");
                return;
            }
            if (!_client.HasEndpoint)
            {
                Fail("Geen geldig ShopMaster-adres ingesteld");
                return;
            }

            ConnectedUser cu = _cu;
            Task.Run(() =>
            {
                int transId = 0;
                try
                {
                    int clubId = _cu.CurrentClub?.Id ?? 0;
                    // Each call creates a new row, so a retry after a refused send starts with a
                    // fresh transaction id.
                    transId = cu.TransactionFactory.CreateInProcessing(
                        _memberId, _amount, clubId, MachineName, string.Empty, Model);

                    string msg;
                    // StartDebit gets a check that reports whether the window is still open and a
                    // callback that, while it is open, shows the closing-previous message on the
                    // UI thread. msg receives the device's text.
                    ShopMasterClient.SmStatus st = _client.StartDebit(
                        _cents, _issuer, transId,
                        () => !_closed,
                        () =>
                        {
                            Dispatcher.Invoke(() =>
                            {
                                if (!_closed)
                                    SetStatus(T.Get("msgShopMasterClosingPrevious"));
                            });
                        },
                        out msg);

                    // Handled on the UI thread because it touches _transId, the timer and the
                    // labels.
                    Dispatcher.Invoke(() =>
                    {
                        // A window closed during the send cancels the device debit once the send
                        // has finished and rejects the row.
                        if (_closed)
                        {
                            _transId = transId;
                            // When StartDebit reported an error there is no debit to cancel.
                            // Otherwise a Cancel is sent in the background without waiting for it.
                            if (st != ShopMasterClient.SmStatus.Error)
                            {
                                ShopMasterClient client = _client;
                                Task.Run(() =>
                                {
                                    try
                                    {
                                        client.SendXml(ShopMasterClient.CancelXml());
                                    }
                                    catch { }
                                });
                            }
                            RejectTransaction("Cancelled");
                            return;
                        }
                        if (st == ShopMasterClient.SmStatus.Error)
                        {
                            // RejectTransaction writes the row held in _transId, so the new id is
                            // put there for the write and the earlier value is restored
                            // afterwards, leaving Poll's target unchanged.
                            int active = _transId;
                            _transId = transId;
                            RejectTransaction(msg);
                            Fail("ShopMaster weigerde: " + (msg ?? "onbekende fout"));
                            _transId = active;
                            return;
                        }
                        // Only an accepted send makes the new row the polled one and starts the
                        // timer.
                        _transId = transId;
                        SetStatus("Wachten op de betaling, laat de klant het bedrag inwerpen…");
                        _timer.Start();
                    });
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() =>
                    {
                        // A row exists only if CreateInProcessing returned before the exception.
                        // It is rejected with the exception text, using the same temporary swap of
                        // _transId.
                        if (transId > 0)
                        {
                            int active = _transId;
                            _transId = transId;
                            RejectTransaction(ex.Message);
                            _transId = active;
                        }
                        if (!_closed)
                            Fail(T.Get("msgSendToShopMasterFailed", ex.Message));
                    });
                }
            });
        }

        /// <summary>Status opvragen (CurrState); slaat deze ronde over als de vorige nog loopt.</summary>
        private void Poll()
        {
            if (_busy || _transId <= 0)
                return;
            _busy = true;

            Task.Run(() =>
            {
                // These defaults keep the state in progress and received at -1 when the request
                // throws.
                ShopMasterClient.SmStatus st = ShopMasterClient.SmStatus.InProgress;
                long received = -1;
                string msg = null;
                string err = null;
                try
                {
                    string xml = _client.SendXml(ShopMasterClient.StateXml());
                    // Checks the reply against this transaction and amount and returns the cents
                    // received so far through received.
                    st = ShopMasterClient.ParseStatus(xml, _transId, _cents, out received, out msg);
                }
                catch (Exception ex)
                {
                    err = ex.Message;
                }

                Dispatcher.Invoke(() =>
                {
                    // Cleared first so the next tick can poll again, even when the window has
                    // closed in the meantime.
                    _busy = false;
                    if (_closed)
                        return;
                    // A failed request stops polling without touching the row; Retry then runs
                    // Send, which creates a new row.
                    if (err != null)
                    {
                        _timer.Stop();
                        Fail("Geen antwoord van de ShopMaster: " + err);
                        return;
                    }
                    // received is in cents: 750 shows as 7,50 next to the full amount.
                    if (received >= 0)
                        SetStatus("ShopMaster ontvangen: " + Currency.Fmt(received / 100m) + " / " + Currency.Fmt(_amount));

                    if (st == ShopMasterClient.SmStatus.Paid)
                    {
                        _timer.Stop();
                        // Marked before Finish so OnClosed sends no Cancel for a completed debit.
                        _deviceDone = true;
                        try
                        {
                            // A failed OK write is only logged; the window still closes with true.
                            _cu.TransactionFactory.WriteResult(
                                _transId, TransactionStatus.OK,
                                string.Empty, string.Empty, string.Empty, string.Empty, Model);
                        }
                        catch (Exception ex)
                        {
                            DebugLog.Warn("ShopMaster-transactie OK schrijven mislukt: " + ex.Message, "Terminal");
                        }
                        Finish(true);
                    }
                    else if (st == ShopMasterClient.SmStatus.Failed || st == ShopMasterClient.SmStatus.Error)
                    {
                        // Failed and Error both end the debit: the row is rejected with the device
                        // message and the retry button appears.
                        _timer.Stop();
                        _deviceDone = true;
                        RejectTransaction(msg);
                        Fail(msg ?? "Betaling niet gelukt op de ShopMaster.");
                    }
                });
            });
        }

        /// <summary>
        /// Shows the message and swaps the progress bar for the retry button; the row itself is not
        /// written here.
        /// </summary>
        private void Fail(string message)
        {
            DebugLog.Warn($"ShopMaster {_transId} · {message}", "Terminal");
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Visible;
        }

        private void SetStatus(string text)
        {
            lblStatus.Text = text;
        }

        private void Header_Drag(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                try
                {
                    DragMove();
                }
                catch
                {
                    // niet aangeklikt - geen probleem
                }
            }
        }

        private void Retry_Click(object sender, RoutedEventArgs e)
        {
            // Runs the whole send again, including a new transaction row.
            Send();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"ShopMaster {_transId}");
            _timer.Stop();
            // Set before closing so OnClosed does not send a second Cancel.
            _deviceDone = true;
            // Without a user or an accepted row there is nothing on the device or in the database
            // to cancel.
            if (_cu != null && _transId > 0)
            {
                // Cancel naar het toestel, asynchroon: dit venster hoeft niet te wachten op de
                // netwerk-timeout
                Task.Run(() =>
                {
                    try
                    {
                        _client.SendXml(ShopMasterClient.CancelXml());
                    }
                    catch
                    {
                        // niet bereikbaar / timeout - de transactie wordt hoe dan ook geweigerd
                    }
                });
                // The row is rejected at once, whether or not the Cancel reaches the device.
                RejectTransaction("Cancelled");
            }
            Finish(false);
        }

        /// <summary>Transactie als geweigerd wegschrijven.</summary>
        private void RejectTransaction(string reason)
        {
            try
            {
                _cu?.TransactionFactory.WriteResult(
                    _transId, TransactionStatus.Reject,
                    string.Empty, string.Empty, reason ?? string.Empty, string.Empty, Model);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("ShopMaster-transactie Reject schrijven mislukt: " + ex.Message, "Terminal");
            }
        }

        private void Finish(bool ok)
        {
            DebugLog.Method($"ShopMaster {_transId} · ok {ok}");
            // Set before the window closes so background callbacks that are still running stop
            // updating it.
            _closed = true;
            _timer.Stop();
            // DialogResult alleen als dit venster door ShowDialog is geopend; bij Show (kaartweergave)
            // sluiten we gewoon
            try
            {
                DialogResult = ok;
            }
            catch (InvalidOperationException)
            {
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Also reached after Finish; _deviceDone then decides whether a Cancel is still
            // needed.
            _closed = true;
            _timer.Stop();
            // Venster dicht (Escape, kruisje, Alt+F4) terwijl het toestel mogelijk nog een debit
            // afwerkt: zonder Cancel verwerkt het toestel gewoon door. Fire-and-forget.
            if (!_deviceDone && _cu != null && _client != null && _client.HasEndpoint)
            {
                DebugLog.Warn("ShopMaster-venster dicht met mogelijk lopende debit (trans " + _transId
                              + ") → Cancel gestuurd", "Terminal");
                ShopMasterClient client = _client;
                Task.Run(() =>
                {
                    try
                    {
                        client.SendXml(ShopMasterClient.CancelXml());
                    }
                    catch { }
                });
                // Rejects only a row whose send was accepted. A close while the send is still
                // running leaves that row to the _closed check in Send.
                if (_transId > 0)
                    RejectTransaction("Cancelled");
            }
            base.OnClosed(e);
        }
    }
}
