using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Mollie;
using Drabezo.TorveNo.Ctep;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// 
    /// Modal 'Terminal Wait' card. Creates an order for the amount and sends it to the Mollie
    /// terminal; the dialog result is True only when the order is confirmed paid. Polls the order
    /// status every 3 s.
    /// 
    /// </summary>
    public partial class TerminalWaitWindow
    {
        readonly ConnectedUser _cu;
        readonly int _memberId;
        readonly decimal _amount;
        readonly string _terminalId;
        readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
        int _orderId;
        int _polls;
        bool _busy;
        bool _closed;
        const int MaxPolls = 100; //  ~5 min

        public TerminalWaitWindow(ConnectedUser cu, int memberId, decimal amount)
            : this(cu, memberId, amount, null)
        { }

        /// <summary>
        /// 
        /// De weergavenaam van de gekozen terminal, getoond als kop "Verbonden met …";
        /// rawStatus houdt de laatste statustekst zonder kop.
        /// 
        /// </summary>
        string _terminalTitle = string.Empty;
        string _rawStatus = string.Empty;

        string WithTerminalName(string aText)
        {
            // The bare text is kept so the status can be redrawn with a new header once the Mollie
            // description arrives.
            _rawStatus = aText ?? string.Empty;
            var lName = TerminalDisplayName();
            if (lName.Length == 0)
            {
                return _rawStatus;
            }
            var lHeader = T.Get("lblConnectedTo", lName);
            // T.Get returning the key itself means there is no translation, so a Dutch header is
            // built here instead.
            if (string.IsNullOrEmpty(lHeader) || lHeader == "lblConnectedTo")
            {
                lHeader = "Verbonden met " + lName;
            }
            if (_rawStatus.Length == 0)
            {
                return lHeader;
            }
            return lHeader + Environment.NewLine + _rawStatus;
        }

        string TerminalDisplayName()
        {
            if (_terminalTitle.Length > 0)
            {
                return _terminalTitle;
            }
            // Eerst de lokale terminallijst doorzoeken — daar staat de naam al, zonder API-roundtrip.
            try
            {
                // A local entry is used only if it is a Mollie entry with a non-empty label. The
                // value is compared to the terminal id, trimmed and case-insensitive.
                var lDef = PaymentTerminals.Load().FirstOrDefault(d =>
                    d.Kind == "mollie" &&
                    string.Equals((d.Value ?? string.Empty).Trim(), _terminalId, StringComparison.OrdinalIgnoreCase) &&
                    (d.Label ?? string.Empty).Trim().Length > 0);
                if (lDef != null)
                {
                    _terminalTitle = lDef.Label.Trim();
                    return _terminalTitle;
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("terminalnaam uit de instellingen lezen mislukt: " + lEx.Message, "Terminal");
            }
            // The lookup starts in the background and does not wait. Until it finishes, the raw
            // terminal id is shown, and the result replaces it later through _terminalTitle.
            LookupMollieDescription();
            return _terminalId ?? string.Empty;
        }

        /// <summary>
        /// 
        /// Zoekt op de achtergrond de Mollie-description van de gekozen terminal en werkt het
        /// statuslabel bij zodra die binnenkomt.
        /// 
        /// </summary>
        async void LookupMollieDescription()
        {
            // The lookup runs at most once per window. It is skipped when there is no user or no
            // terminal id.
            if (_titleLookupStarted || _cu == null || string.IsNullOrEmpty(_terminalId))
            {
                return;
            }
            _titleLookupStarted = true;
            try
            {
                var lUser = _cu;
                var lOwnerId = _cu.CurrentClub?.OwnerId ?? 0;
                // The API call runs off the UI thread. After the await, execution is back on the
                // dispatcher, so the label can be set directly.
                var lTerminals = await System.Threading.Tasks.Task.Run(() => new Terminals(lUser).GetMollieTerminals(lOwnerId));
                var lTerminal = lTerminals?.Embedded?.Find(t => string.Equals(t.Id, _terminalId, StringComparison.OrdinalIgnoreCase));
                // If the window has already closed, the name found here is not applied.
                if (lTerminal == null || string.IsNullOrWhiteSpace(lTerminal.Description) || _closed)
                {
                    return;
                }
                _terminalTitle = lTerminal.Description.Trim();
                lblStatus.Text = WithTerminalName(_rawStatus);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("Mollie-terminalnaam ophalen mislukt: " + lEx.Message, "Terminal");
            }
        }

        /// <summary>
        /// 
        /// Logt het sluiten van het venster terwijl de order nog niet afgerond is, met het
        /// dialoogresultaat, de terminal en een ingekorte stacktrace.
        /// 
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (e.Cancel || _cu == null)
            {
                return;
            }
            try
            {
                var lStatus = "(no order)";
                if (_orderId > 0)
                {
                    // This reads the order again from the store, because _orderId alone does not
                    // say whether the payment is still running at the terminal.
                    try { lStatus = new Order(_cu, _orderId).Status ?? string.Empty; }
                    catch (Exception lRead) { lStatus = "(unreadable: " + lRead.Message + ")"; }
                }
                // These five statuses are the ones Poll already acts on, so only an open or
                // unknown state is logged. That includes "(no order)" and an unreadable status,
                // because neither is in this list.
                var lClosedByUs = lStatus == Order.OrderStatus.PAID.ToString() || lStatus == Order.OrderStatus.EXPIRED.ToString()
                               || lStatus == Order.OrderStatus.FAILED.ToString() || lStatus == Order.OrderStatus.CANCELLED.ToString()
                               || lStatus == Order.OrderStatus.CREATED.ToString();
                if (!lClosedByUs)
                {
                    var lResult = DialogResult.HasValue ? DialogResult.Value.ToString() : "none";
                    _cu.InsertLoggingInformation("Terminal card closed while order " + (_orderId > 0 ? _orderId.ToString() : string.Empty) + " is " + lStatus
                        + " | result=" + lResult + " terminal=" + _terminalId + " | " + TrimmedStack(),
                        "TerminalWaitWindow.Closing");
                }
            }
            catch (Exception lLogEx)
            {
                DebugLog.Warn("sluitlog Mollie-terminal mislukt: " + lLogEx.Message, "Terminal");
            }
        }

        static string TrimmedStack()
        {
            var lOut = new System.Text.StringBuilder();
            foreach (var lLine in System.Environment.StackTrace.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // This skips the frames for Environment.StackTrace and for this method, so the
                // stack starts at the code that closed the window.
                if (lLine.Contains("System.Environment.") || lLine.Contains("TrimmedStack"))
                {
                    continue;
                }
                lOut.Append(lLine.Trim()).Append(" << ");
                // The length cap keeps the log entry bounded. The check runs after the append, so
                // the text can go somewhat past 3600 characters before the loop stops.
                if (lOut.Length > 3600)
                {
                    break;
                }
            }
            return lOut.ToString();
        }

        /// <summary>
        /// 
        /// De gekozen (Mollie) terminal voor deze host, of lege string als er geen is gekozen.
        /// </summary>
        internal static string ResolveTerminalId(ConnectedUser cu)
        {
            //  per-host op deze host via Instellingen gekozen
            var lClient = (System.Windows.Application.Current as App)?.ClientSettings;
            var lId = lClient?.MollieTerminalId ?? string.Empty;
            // The per-host client setting wins. The parameter is used only when that setting is
            // empty or whitespace.
            if (lId.Trim().Length == 0)
            {
                //  terugval: parameter
                lId = cu?.GetParameterValue("mollie_terminal_id", 0) ?? string.Empty;
            }
            return lId.Trim();
        }

        internal static bool IsConfigured(ConnectedUser cu)
        {
            return ResolveTerminalId(cu).Length > 0;
        }

        bool _titleLookupStarted;

        public TerminalWaitWindow(ConnectedUser cu, int memberId, decimal amount, string terminalId)
        {
            InitializeComponent();
            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            // An explicit terminal id overrides the configured one.
            _terminalId = string.IsNullOrWhiteSpace(terminalId) ? ResolveTerminalId(cu) : terminalId.Trim();
            lblAmount.Text = Currency.Fmt(amount);
            _timer.Tick += (s, e) => Poll();
            // SignalR-push: bij een signaal voor onze order direct pollen i.p.v. op het 3 s-tikken
            // te wachten. Het timer-tikje blijft als back-up voor het geval de push wegvalt.
            SignalRService.OrderSignal += OnOrderSignal;
            Loaded += (s, e) => Send();
        }

        void OnOrderSignal(int orderId)
        {
            // Van onze eigen order? — alleen als we 'm zelf al hebben (na SendToTerminal ingevuld).
            if (_closed || _orderId <= 0 || orderId != _orderId) { return; }
            DebugLog.Info("SignalR-push voor order " + orderId + " → direct pollen", "Terminal");
            // Niet dubbel pollen als er al een poll loopt.
            if (!_busy) { Poll(); }
        }

        void Send()
        {
            DebugLog.Method("member " + _memberId + " · " + Currency.Fmt(_amount) + " → terminal " + _terminalId);
            btnRetry.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");

            if (_cu == null)
            {
                SetStatus("Wachten op de kaartbetaling…");
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    // Create a dedicated order for this amount so its status can be tracked.
                    var lOrder = _cu.OrderFactory.Add(_memberId, _cu.CurrentClub?.Id ?? 0, string.Empty, "TERMINAL", "", "");
                    lOrder.AddOrderItem(Order.OrderItemType.POSITEM, 0, 1, _amount, "Terminal", null, null, "");
                    lOrder.Amount = _amount;
                    lOrder.Update();

                    var lRet = lOrder.SendToTerminal(_terminalId);
                    Dispatcher.Invoke(() =>
                    {
                        // The user may have cancelled while the order was being created off the UI
                        // thread.
                        if (_closed) return;
                        // A null result counts as sent; only an explicit Error return code fails
                        // here.
                        if (lRet != null && lRet.ReturnCode == ReturnCodes.Error)
                        {
                            Fail("Versturen naar de terminal mislukt: " + lRet.Message);
                            return;
                        }
                        // The order id is stored on the UI thread, inside Invoke, because Poll and
                        // OnOrderSignal read it there without a lock.
                        _orderId = lOrder.Id;
                        // The poll count is reset for each send, so every retry gets its own full
                        // time-out window.
                        _polls = 0;
                        SetStatus("Wachten op de kaartbetaling…");
                        _timer.Start();
                    });
                }
                catch (Exception lEx)
                {
                    Dispatcher.Invoke(() => { if (!_closed) Fail(T.Get("msgSendToTerminalFailed", lEx.Message)); });
                }
            });
        }

        void Poll()
        {
            DebugLog.Method("order " + _orderId + " · poll " + _polls);
            // _busy keeps one request at a time, because the timer tick and a SignalR push can
            // both call Poll. With no order id yet there is nothing to read.
            if (_busy || _orderId <= 0) return;
            _busy = true;
            // The counter goes up before the request, so even failed reads count toward the
            // time-out. For example, 100 polls every 3 s gives about 5 minutes.
            _polls++;
            Task.Run(() =>
            {
                string lStatus = null;
                try { lStatus = new Order(_cu, _orderId).Status; }
                catch { lStatus = null; }
                Dispatcher.Invoke(() =>
                {
                    _busy = false;
                    if (_closed) return;
                    if (lStatus == Order.OrderStatus.PAID.ToString())
                    {
                        _timer.Stop();
                        Finish(true);
                        return;
                    }
                    // New also counts as a failure: the order exists, but the terminal no longer
                    // has it in progress.
                    if (lStatus == Order.OrderStatus.FAILED.ToString()
                        || lStatus == Order.OrderStatus.CANCELLED.ToString()
                        || lStatus == Order.OrderStatus.EXPIRED.ToString()
                        || lStatus == Order.OrderStatus.CREATED.ToString())
                    {
                        _timer.Stop();
                        Fail("Betaling niet gelukt (" + lStatus.ToLowerInvariant() + "). Probeer opnieuw of kies een andere betaalwijze.");
                        return;
                    }
                    if (_polls >= MaxPolls)
                    {
                        _timer.Stop();
                        Fail("Geen bevestiging ontvangen (time-out). Controleer de terminal.");
                    }
                });
            });
        }

        void Fail(string message)
        {
            DebugLog.Warn("order " + _orderId + " · " + message, "Terminal");
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Visible;
        }

        void SetStatus(string text)
        {
            lblStatus.Text = WithTerminalName(text);
        }

        void Retry_Click(object sender, RoutedEventArgs e)
        {
            Send();
        }

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("order " + _orderId);
            _timer.Stop();
            Finish(false);
        }

        void Finish(bool ok)
        {
            DebugLog.Method("order " + _orderId + " · ok " + ok);
            // _closed is set first so that any background callback or push still in flight returns
            // without touching this window.
            _closed = true;
            _timer.Stop();
            try
            {
                // Setting DialogResult closes the window, but only when it was opened with
                // ShowDialog. Otherwise WPF throws InvalidOperationException, and the catch closes
                // the window directly.
                DialogResult = ok;
            }
            catch (InvalidOperationException)
            {
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // OrderSignal is a static event. Without this unsubscribe the static handler list
            // keeps the closed window reachable, and its handler keeps being called.
            SignalRService.OrderSignal -= OnOrderSignal;
            _closed = true;
            _timer.Stop();
            base.OnClosed(e);
        }
    }

    /// <summary>
    /// 
    /// Modale 'C-TEP wacht'-kaart voor een kaartbetaling op de lokale C-TEP-terminal via CtepHost
    /// en CtepService. Maakt vooraf een transactierij 'in verwerking' aan (of hervat een bestaande),
    /// voert de sale uit en schrijft het resultaat in die rij. Bij succes wordt de klantbon
    /// (indien ingesteld) op de POS-bonprinter gedrukt en sluit het venster met True.
    /// 
    /// </summary>
    public partial class CtepWaitWindow
    {
        readonly ConnectedUser _cu;
        readonly int _memberId;
        readonly decimal _amount;
        int _transId;
        bool _closed;
        // Loopt er een sale (de aanroep is nog bezig)? Dan roept Cancel CancelSale zodat de
        // hangende betaling wordt afgebroken.
        bool _salePending;

        public CtepWaitWindow(ConnectedUser cu, int memberId, decimal amount)
        {
            InitializeComponent();
            _cu = cu;
            _memberId = memberId;
            _amount = amount;
            lblAmount.Text = Currency.Fmt(amount);
            Loaded += (s, e) => Send();
        }

        /// <summary>
        /// 
        /// Existing transaction row id for a resume, or ≤0 for a fresh chain (creates a new row).
        /// 
        /// </summary>
        public int ExistingTransactionId { get; set; }

        /// <summary>
        /// 
        /// Id van de transactierij die deze chain schreef (de nieuw aangemaakte rij of
        /// ExistingTransactionId bij een hervatting).
        /// </summary>
        internal int TransactionId { get { return _transId; } }

        /// <summary>
        /// 
        /// Is er een C-TEP-terminal ingesteld?
        /// </summary>
        internal static bool IsConfigured()
        {
            return CtepHost.Configured;
        }

        public string Brand { get; private set; } = string.Empty;

        CtepTerminalInfo Terminal { get { return CtepHost.Instance.Terminal; } }

        async void Send()
        {
            DebugLog.Method("member " + _memberId + " · " + Currency.Fmt(_amount));
            btnRetry.Visibility = Visibility.Collapsed;
            prg.Visibility = Visibility.Visible;
            SetStatus("Bedrag wordt naar de terminal gestuurd…");

            if (_cu == null)
            {
                // No connected user — show the waiting state, but there IS nothing more we can do.
                SetStatus("Wachten op de kaartbetaling…");
                return;
            }

            var lInfo = Terminal;
            var lConnected = CtepHost.Instance.Connected;
            if (!lConnected)
            {
                SetStatus("Verbinding met de betaalterminal maken…");
                lInfo = await CtepHost.Instance.EnsureTerminalAsync();
                // The connection attempt is awaited, and Cancel may have closed the window in the
                // meantime.
                if (_closed) return;            // user clicked Cancel meanwhile
                // A null result from EnsureTerminalAsync means no terminal could be reached.
                lConnected = lInfo != null;
            }
            if (!lConnected)
            {
                Fail("Geen verbinding met de betaalterminal. Controleer de terminal en probeer opnieuw.");
                return;
            }

            CtepSaleResult lResult;
            try
            {
                var lModel = lInfo.Model ?? string.Empty;
                var lTerminalId = lInfo.TerminalId ?? string.Empty;

                // A resume writes to the existing row instead of creating a second "in processing"
                // row for the same payment.
                if (ExistingTransactionId > 0)
                    _transId = ExistingTransactionId;
                else
                    _transId = _cu.TransactionFactory.CreateInProcessing(_memberId, _amount, _cu.CurrentClub?.Id ?? 0, System.Environment.MachineName, lTerminalId, lModel);
                // The sale starts before _salePending is set, and the flag is set before the
                // await. That way a Cancel during the wait can abort the pending sale.
                var lProcess = CtepService.Instance.SaleAsync(_amount, _cu.CurrentEmployee?.FirstName ?? "Club Desk");
                _salePending = true;
                SetStatus("Wachten op de kaartbetaling…");
                lResult = await lProcess;
            }
            catch (Exception lEx)
            {
                Fail("Versturen naar de terminal mislukt: " + lEx.Message);
                return;
            }
            finally
            {
                // The flag is cleared on success, on failure and on an exception, so a later
                // Cancel does not abort a sale that has already finished.
                _salePending = false;
            }

            HandleResult(lResult);
        }

        /// <summary>
        /// 
        /// Schrijft het C-TEP-resultaat in de transactierij: merk en pan bij succes, de (ingekorte)
        /// omschrijving bij een fout. Bij succes volgt de klantbon en sluit het venster.
        /// </summary>
        void HandleResult(CtepSaleResult result)
        {
            // The sale can finish after Cancel has already set the row to cancelled and closed the
            // window. In that case the result is not written.
            if (_closed)
                return;

            try
            {
                var lInfo = Terminal;
                var lModel = lInfo != null ? (lInfo.Model ?? string.Empty) : string.Empty;
                var lTerminalId = lInfo != null ? (lInfo.TerminalId ?? string.Empty) : string.Empty;

                if (result == null || !result.Ok)
                {
                    // Description takes precedence; the exception text is used only when there is
                    // no description.
                    var lDesc = (result?.Description ?? result?.Exception ?? string.Empty).Trim();
                    // The description is cut to its first 50 characters before it is stored and
                    // shown. For example, an 80-character error keeps only the first 50.
                    if (lDesc.Length > 50)
                    {
                        lDesc = lDesc.Substring(0, 50);
                    }
                    try
                    {
                        _cu?.TransactionFactory.WriteResult(_transId, Transaction.TransactionStatus.Reject, string.Empty, string.Empty, lDesc, lTerminalId, lModel);
                    }
                    catch
                    {
                        //  transactielog failure must never mask the terminal error shown
                    }
                    Fail(string.IsNullOrWhiteSpace(lDesc) ? "Betaling niet gelukt." : "Betaling niet gelukt: " + lDesc);
                    return;
                }

                var lBrand = result.CardBrandName ?? string.Empty;
                var lPan = result.ClippedPan ?? string.Empty;
                var lComment = string.Empty;

                try
                {
                    _cu?.TransactionFactory.WriteResult(_transId, Transaction.TransactionStatus.OK, lBrand, lPan, lComment, lTerminalId, lModel);
                }
                catch
                {
                    //  transactielog failure must never mask the payment
                }

                // Brand is set before Finish so the caller can read it once the dialog returns
                // True.
                Brand = lBrand;
                DebugLog.Info("C-TEP betaald · merk " + lBrand, "Terminal");
                // Klantbon op de POS-bonprinter (indien ingesteld).
                PrintClientTicket(result);
                Finish(true);
            }
            catch (Exception ex)
            {
                Fail("Terminalresultaat verwerken mislukt: " + ex.Message);
            }
        }

        /// <summary>
        /// 
        /// Drukt de C-TEP-klantbon op de POS-bonprinter.
        /// </summary>
        static void PrintClientTicket(CtepSaleResult result)
        {
            var lClientSettings = (System.Windows.Application.Current as App)?.ClientSettings;
            if (lClientSettings == null || !lClientSettings.CtepTicketByPos)
                return;

            // Geen bonprinter ingesteld: terugvallen op de barbonprinter.
            var lPrinter = (lClientSettings.TicketPrinter ?? string.Empty).Trim();
            // An empty TicketPrinter setting falls back to the bar printer. The printer name may
            // still end up empty.
            if (lPrinter.Length == 0)
                lPrinter = (lClientSettings.BarTicketPrinter ?? string.Empty).Trim();

            string lError;
            if (!TorveNo.Helpers.ReceiptPrinter.PrintTerminalTicket(lPrinter, result?.ClientTicket, out lError))
            {
                DebugLog.Warn("klantticket van de terminal niet geprint: " + lError, "Terminal");
            }
        }

        void Fail(string message)
        {
            DebugLog.Warn("trans " + _transId + " · " + message, "Terminal");
            SetStatus(message);
            prg.Visibility = Visibility.Collapsed;
            // For a resume there is no retry button. Instead the window closes after 5 s with
            // False.
            if (ExistingTransactionId > 0)
            {
                //  bij een hervatting sluit het venster na 5 s vanzelf
                var lTimer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
                // The timer stops itself so Finish runs only once. Finish also ignores a second
                // call.
                lTimer.Tick += (s, e) => { lTimer.Stop(); Finish(false); };
                lTimer.Start();
            }
            else
            {
                //  anders kan opnieuw geprobeerd worden
                btnRetry.Visibility = Visibility.Visible;
            }
        }

        void SetStatus(string text)
        {
            lblStatus.Text = text;
        }

        void Retry_Click(object sender, RoutedEventArgs e)
        {
            Send();
        }

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("trans " + _transId);
            //  Annuleren zet de rij op geannuleerd en keert terug naar de kassa.
            if (_transId > 0 && _cu != null)
            {
                try
                {
                    _cu.TransactionFactory.WriteResult(_transId, Transaction.TransactionStatus.Reject, string.Empty, string.Empty, "Cancelled", string.Empty, string.Empty);
                }
                catch
                {
                    //  transactielog failure must never block changing payment method
                }
            }
            // The pending sale is aborted after the row is marked cancelled. HandleResult then
            // skips writing the sale's result because _closed is set.
            if (_salePending)
            {
                //  de hangende C-TEP-sale afbreken
                CtepHost.Instance.CancelSale();
            }
            Finish(false);
        }

        void Finish(bool ok)
        {
            // This guard makes repeated calls harmless, for example from the resume timer after a
            // manual Cancel.
            if (_closed) return;
            _closed = true;
            try
            {
                DialogResult = ok;
            }
            catch (InvalidOperationException)
            {
                // opened non-modally — there is no dialog result to set.
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            _closed = true;
            base.OnClosed(e);
        }
    }
}
