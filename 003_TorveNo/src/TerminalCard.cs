/*
 * Shows and edits one payment terminal definition, choosing the address input by Kind. "mollie"
 * shows a clickable box and a Choose button that fill the hidden address field from
 * MollieTerminalWindow. "ctep" shows an editable list of serial ports plus TCP port 9000 and a
 * ticket-printing choice. Every other kind shows a plain address box. Edits run through
 * FieldChanged, which redraws the card and calls the owner's changed callback, and ToDef turns the
 * card back into a PaymentTerminalDef. The club checkbox moves between cards through
 * AttachClubToggle and DetachClubToggle. RunTest starts a test through TerminalTester, or cancels
 * a CCV or C-TEP test that is already running.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /*
     * De kaart van een betaalterminal: naam en adres, en onderaan het
     * koppelvinkje van de club.
     *
     * C-TEP kiest het adres uit een keuzelijst met de COM-poorten en TCP-poort 9000.
     *
     * Mollie is geen adres maar een terminal die je kiest bij Mollie, dus de kaart
     * opent de MollieTerminalWindow en neemt de keuze over.
     *
     * "Terminal drukt af / kassa drukt af" (CtepTicketByPos) staat in de
     * clientsettings en wordt meteen bewaard zodra er iets anders gekozen wordt.
     */
    internal sealed class TerminalCard : HwCardBase
    {
        /// <summary>
        /// Always added to the C-TEP port list, even when no COM port is found.
        /// </summary>
        private const string CtepTcpPort = "9000";

        /// <summary>
        /// Supplied by the owner: called with this card when the user removes it.
        /// </summary>
        private readonly Action<TerminalCard> _remove;
        /// <summary>
        /// Supplied by the owner: called after each relevant edit, once the card state is redrawn.
        /// </summary>
        private readonly Action<TerminalCard> _changed;

        private readonly TextBox      _name    = Field(T.Or("msgRegisterNameHint", "naam op de kassa, bv. Kassa bar"));
        private readonly TextBox      _address = Field(string.Empty);
        private readonly ComboBox     _port    = Combo();
        private readonly ComboBox     _ticket  = Combo();
        private readonly Grid         _ticketRow;
        private readonly Button       _pick;

        // Bij C-TEP mag de keuzelijst niet vanzelf reageren terwijl hij nog gevuld wordt.
        private bool _suspend;

        // Mollie heeft geen IP-adres om in te typen: de kaart toont hier de terminal
        // met zijn naam en het id rechts ervan. Het id staat in het adresveld.
        private readonly Border    _mollieBox  = new Border {
                                                     MinHeight = 32, CornerRadius = new CornerRadius(6),
                                                     BorderThickness = new Thickness(1),
                                                     Padding = new Thickness(10, 0, 10, 0),
                                                     Cursor = Cursors.Hand
                                                 };
        private readonly TextBlock _mollieText = new TextBlock {
                                                     FontSize = 13,
                                                     VerticalAlignment = VerticalAlignment.Center,
                                                     TextTrimming = TextTrimming.CharacterEllipsis
                                                 };
        private readonly TextBlock _mollieId   = new TextBlock {
                                                     FontSize = 12,
                                                     VerticalAlignment = VerticalAlignment.Center,
                                                     Margin = new Thickness(10, 0, 0, 0)
                                                 };

        private readonly ContentControl _toggleHost = new ContentControl {
                                                          Focusable = false,
                                                          VerticalAlignment = VerticalAlignment.Center
                                                      };
        private readonly TextBlock      _toggleText = new TextBlock {
                                                          FontSize = 13,
                                                          TextWrapping = TextWrapping.Wrap,
                                                          VerticalAlignment = VerticalAlignment.Center
                                                      };

        /// <summary>
        /// Description returned by MollieTerminalWindow; it is used as the label when the name
        /// field is blank.
        /// </summary>
        private string _description = string.Empty;

        public TerminalCard(PaymentTerminalDef aDef, Action<TerminalCard> aRemove, Action<TerminalCard> aChanged)
        {
            _remove  = aRemove;
            _changed = aChanged;

            // A missing definition or kind makes the card a "mollie" card.
            Kind  = aDef?.Kind ?? "mollie";
            Title.Text = T.Or("lblpaymentterminal", "Betaalterminal") + " · " + TerminalKinds.ShortName(Kind);
            SetIcon((MahApps.Metro.IconPacks.PackIconLucideKind)459);

            _name.Text    = aDef?.Label   ?? string.Empty;
            _address.Text = aDef?.Value   ?? string.Empty;

            _port.IsEditable = true;
            // The port list starts from the same stored Value as the address box, so a C-TEP card
            // shows its saved port before FillPorts runs.
            _port.Text       = aDef?.Value ?? string.Empty;

            _pick = new Button { Content = T.Or("lblChoose", "Kiezen") };
            _pick.SetResourceReference(StyleProperty, "ConfigButton");
            _pick.Click += (s, e) => PickMollieTerminal();

            _mollieBox.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
            _mollieBox.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
            _mollieText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            _mollieId.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");

            var mollieBody = new DockPanel();
            DockPanel.SetDock(_mollieId, Dock.Right);
            mollieBody.Children.Add(_mollieId);
            mollieBody.Children.Add(_mollieText);
            _mollieBox.Child = mollieBody;
            _mollieBox.MouseLeftButtonUp += (s, e) => PickMollieTerminal();

            // All three address inputs share one grid cell; ApplyKind makes exactly one of them
            // visible.
            var addressHost = new Grid();
            addressHost.Children.Add(_mollieBox);
            addressHost.Children.Add(_address);
            addressHost.Children.Add(_port);

            SetMain(addressHost, _pick);

            Rows.Children.Add(CaptionRow(T.Or("LBLNAME", "Naam"), _name));

            _ticket.Items.Add(T.Or("lblTicketByTerminal", "Terminal drukt af"));
            _ticket.Items.Add(T.Or("lblTicketByPos",      "Kassa drukt af (bonprinter)"));
            // Index 1 means the POS printer prints the customer ticket, index 0 means the terminal
            // does.
            _ticket.SelectedIndex = TicketSettings?.CtepTicketByPos == true ? 1 : 0;
            _ticket.SelectionChanged += (s, e) =>
            {
                var settings = TicketSettings;
                // SelectedIndex is -1 when nothing is selected, and then nothing is written.
                if (settings == null || _ticket.SelectedIndex < 0) return;

                try
                {
                    // Written straight into the client settings, with no save step; a failure is
                    // only logged.
                    settings.CtepTicketByPos = _ticket.SelectedIndex == 1;
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("ctep_ticket schrijven mislukt: " + ex.Message, "Hardware");
                }
            };
            _ticketRow = CaptionRow(T.Or("lblCustomerTicket", "Klantticket"), _ticket);
            Rows.Children.Add(_ticketRow);

            var toggleBody = new DockPanel();
            DockPanel.SetDock(_toggleHost, Dock.Right);
            _toggleHost.Margin = new Thickness(16, 0, 0, 0);
            toggleBody.Children.Add(_toggleHost);
            _toggleText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            toggleBody.Children.Add(_toggleText);
            Footer.Child = toggleBody;

            _name.TextChanged    += (s, e) => FieldChanged();
            _address.TextChanged += (s, e) => FieldChanged();

            // ComboBox.Text is bij het kiezen uit de lijst pas na SelectionChanged
            // bijgewerkt: daarom volgt FieldChanged() dan later via de Dispatcher.
            _port.AddHandler(TextBoxBase.TextChangedEvent,
                             new TextChangedEventHandler((s, e) => FieldChanged()));
            // Deferred so that FieldChanged reads _port.Text after the selection has reached it.
            _port.SelectionChanged += (s, e) => Dispatcher.BeginInvoke(
                new Action(FieldChanged));

            // ApplyKind runs last because it needs the controls and _ticketRow built above.
            ApplyKind();
        }

        public string Kind { get; private set; }

        private static ClientSettings TicketSettings => (Application.Current as App)?.ClientSettings;

        private bool IsMollie     => Kind == "mollie";
        private bool UsesPortList => Kind == "ctep";

        // Bij C-TEP de gekozen poort, anders het getypte adres.
        public string Address => (UsesPortList ? _port.Text : _address.Text) ?? string.Empty;

        /// <summary>
        /// The card counts as active as soon as its address is not blank.
        /// </summary>
        protected override bool IsActive => Address.Trim().Length > 0;

        /// <summary>
        /// Label falls back to the Mollie description when the name is blank; for example name ""
        /// with description "Bar" gives Label "Bar".
        /// </summary>
        public PaymentTerminalDef ToDef()
        {
            return new PaymentTerminalDef
            {
                Kind  = Kind,
                Value = Address.Trim(),
                Label = string.IsNullOrWhiteSpace(_name.Text) ? (_description ?? string.Empty).Trim() : _name.Text.Trim()
            };
        }

        /* ----- Het clubvinkje ----- */

        public void AttachClubToggle(CheckBox aToggle, string aText)
        {
            _toggleText.Text    = aText ?? string.Empty;
            // The text is dimmed when the checkbox is disabled, which happens when the club has no
            // Mollie connection.
            _toggleText.Opacity = aToggle.IsEnabled ? 1.0 : 0.5;
            Footer.Visibility   = Visibility.Visible;

            // Already on this card: only the text and footer are refreshed.
            if (_toggleHost.Content == aToggle) return;

            // A WPF element can have only one logical parent, so the checkbox is taken off its
            // previous card before it is hosted here.
            if (aToggle.Parent is ContentControl previousHost) previousHost.Content = null;

            aToggle.Visibility  = Visibility.Visible;
            _toggleHost.Content = aToggle;
        }

        public void DetachClubToggle()
        {
            _toggleHost.Content = null;
            Footer.Visibility   = Visibility.Collapsed;
        }

        /* ----- Mollie ----- */

        public void PickMollieTerminal()
        {
            var owner  = Window.GetWindow(this);
            var dialog = new MollieTerminalWindow(owner);
            // Only OK with a non-empty id counts; cancelling leaves the current address as it is.
            bool chosen = dialog.ShowDialog() == true && !string.IsNullOrEmpty(dialog.SelectedId);

            if (!chosen) return;

            _description    = dialog.SelectedDescription ?? string.Empty;
            // Changing the text fires TextChanged, and so FieldChanged and the owner callback,
            // with _description already set.
            _address.Text   = dialog.SelectedId;
            // Needed when the same id is chosen again: the text does not change, no TextChanged
            // fires, but the description may be new.
            ShowMollie();
            SetStatus(string.Empty);
        }

        /* ----- Kaart ----- */

        private void ApplyKind()
        {
            _pick.Visibility = IsMollie ? Visibility.Visible : Visibility.Collapsed;
            _mollieBox.Visibility = IsMollie ? Visibility.Visible : Visibility.Collapsed;
            // The free address box is visible only for kinds that are neither mollie nor ctep.
            _address.Visibility = IsMollie || UsesPortList ? Visibility.Collapsed : Visibility.Visible;
            _port.Visibility = UsesPortList ? Visibility.Visible : Visibility.Collapsed;
            _ticketRow.Visibility = Kind == "ctep"
                ? Visibility.Visible : Visibility.Collapsed;

            // Bij Mollie vult de keuze in het venster het adres; typen kan niet.
            _address.IsReadOnly = IsMollie;

            // The port list is filled only for C-TEP cards; the other kinds never read it.
            if (UsesPortList) FillPorts();

            _address.ToolTip = AddressHint();
            _port.ToolTip    = AddressHint();
            Hint.Text = CouplingHint();

            ShowMollie();
            RefreshState();
        }

        private void ShowMollie()
        {
            if (!IsMollie) return;

            // Example: blank name, description "Bar", id "X" shows "Bar" with "X" on the right;
            // without a description it shows "X" and nothing on the right.
            string id   = (_address.Text ?? string.Empty).Trim();
            string name = !string.IsNullOrWhiteSpace(_name.Text) ? _name.Text.Trim()
                        : (_description ?? string.Empty).Trim();

            if (id.Length == 0)
            {
                _mollieText.Text = T.Or("msgNotSetChooseTerminal", "nog niet gekozen, klik op Kiezen");
                _mollieText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                _mollieId.Text = string.Empty;
            }
            else
            {
                _mollieText.Text = name.Length > 0 ? name : id;
                _mollieText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
                _mollieId.Text = name.Length > 0 ? id : string.Empty;
            }

            _mollieBox.ToolTip = id.Length > 0 ? id : null;
        }

        /* ----- C-TEP-poorten ----- */

        private void FillPorts()
        {
            var items = HwDeviceDef.ComPorts(_port.Text);
            // After this the list holds the found COM ports plus "9000", each once.
            if (!items.Contains(CtepTcpPort)) items.Add(CtepTcpPort);

            _suspend = true;
            try
            {
                // The typed or chosen port is kept across the refill, and _suspend stops the text
                // changes this causes from calling FieldChanged.
                string keep = _port.Text;
                _port.Items.Clear();
                foreach (var item in items) _port.Items.Add(item);
                _port.Text = keep;
            }
            finally
            {
                _suspend = false;
            }
        }

        private string CouplingHint()
        {
            switch (Kind)
            {
                case "ctep":
                    return T.Or("msgCtepCoupling", "Bancontact via de C-TEP-koppeling van Worldline/Banksys");
                case "ccv":
                    return T.Or("msgCcvCoupling", "CCV-terminal via OPI over het netwerk");
                case "pax":
                    return T.Or("msgPaxCoupling", "PAX/PayWorld-terminal over het netwerk");
                case "zvt":
                    return T.Or("msgZvtCoupling", "ZVT-terminal over het netwerk");
                case "banksys":
                    return T.Or("msgBanksysCoupling", "terminal die betaald wordt via de TorveNo-bridge");
                // The default branch covers "mollie" as well as any kind not listed.
                default:
                    return T.Or("msgMollieCoupling", "betaalterminal uit het Mollie-account van de club");
            }
        }

        private string AddressHint()
        {
            switch (Kind)
            {
                case "ctep":    return T.Or("msgSerialOrTcpHint",          "bv. COM6 (serieel) of 9000 (TCP-poort)");
                case "banksys": return T.Or("msgBanksysBridgeIdHint",     "terminal-id van de Banksys-bridge");
                // Also returned for mollie cards, where the address box is hidden.
                default:        return T.Or("msgTerminalIpHint",          "IP-adres van de terminal, bv. 192.168.1.50");
            }
        }

        private void FieldChanged()
        {
            // Ignored while FillPorts rebuilds the port list.
            if (_suspend) return;
            ShowMollie();
            RefreshState();
            _changed?.Invoke(this);
        }

        protected override void RemoveSelf()
        {
            _remove?.Invoke(this);
        }

        protected override void RunTest()
        {
            // A second click while a CCV or C-TEP test is running cancels that test instead of
            // starting another one.
            if (TerminalTester.IsCcvRunning(this))
            {
                TerminalTester.CancelCcv(this);
                return;
            }

            if (TerminalTester.IsCtepRunning(this))
            {
                TerminalTester.CancelCtep(this);
                return;
            }

            string address = Address.Trim();
            // A blank address only shows a message in the status line, and no test is started.
            if (address.Length == 0)
            {
                SetStatus(T.Or("msgFillTerminalAddressFirst", "Vul eerst het adres van de terminal in."));
                return;
            }

            TerminalTester.Run(this, Kind, address);
        }
    }
}
