/*
 * Covers two configuration helpers: a dialog for choosing one of the club's Mollie terminals, and
 * a static class of hardware checks. The dialog fetches the terminals on a background thread once
 * it has loaded, shows each one as a radio-button tile in one group per dialog, and on Choose
 * copies the picked terminal into SelectedId and SelectedDescription before closing with
 * DialogResult true. Most HardwareTester methods mark the row busy, do the blocking work inside
 * Task.Run, then clear the busy state and report a status built by Ok or Fail. All visible texts
 * come from T.Or with Dutch fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Mollie;

namespace TorveNo
{
    /// <summary>
    /// Kiest een terminal uit het Mollie-account van de club.
    /// </summary>
    internal sealed class MollieTerminalWindow : ConfigWindow
    {
        /// <summary>
        /// Tile look: a rounded border whose brush changes on mouse-over. When checked, the border
        /// uses the primary brush and a thickness of 2, and the padding drops from 16,14 to 15,13,
        /// so the extra pixel of border does not shift the content.
        /// </summary>
        const string TileTemplate =
            "<ControlTemplate TargetType='RadioButton' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>"
            + "<Border x:Name='b' CornerRadius='10' BorderThickness='1' Padding='16,14' "
            + "BorderBrush='{DynamicResource CardGridBorder}' Background='{DynamicResource CardGridRow}'>"
            + "<ContentPresenter />"
            + "</Border>"
            + "<ControlTemplate.Triggers>"
            + "<Trigger Property='IsMouseOver' Value='True'>"
            + "<Setter TargetName='b' Property='BorderBrush' Value='{DynamicResource CardToolBorder}' />"
            + "</Trigger>"
            + "<Trigger Property='IsChecked' Value='True'>"
            + "<Setter TargetName='b' Property='BorderBrush' Value='{DynamicResource CardPrimary}' />"
            + "<Setter TargetName='b' Property='BorderThickness' Value='2' />"
            + "<Setter TargetName='b' Property='Padding' Value='15,13' />"
            + "</Trigger>"
            + "</ControlTemplate.Triggers>"
            + "</ControlTemplate>";

        /// <summary>
        /// Filled only by Choose, so it stays null when the dialog is cancelled or closed without a
        /// choice.
        /// </summary>
        public string SelectedId { get; private set; }

        /// <summary>
        /// Never null after Choose: a null terminal description becomes an empty string.
        /// </summary>
        public string SelectedDescription { get; private set; }

        private readonly WrapPanel _list = new WrapPanel { Margin = new Thickness(0, 12, 0, 0) };
        /// <summary>
        /// One text block serves as the loading message, the empty-result message and the error
        /// message. ShowTerminals hides it once there are tiles.
        /// </summary>
        private readonly TextBlock _status = ConfigCode.Note(null);
        /// <summary>
        /// Starts disabled and is enabled by a tile's Checked handler, so Choose cannot run from
        /// this button before a terminal is selected.
        /// </summary>
        private readonly Button _choose;
        private readonly string _group;
        /// <summary>
        /// The last checked or double-clicked terminal, which is the only input Choose reads.
        /// </summary>
        private MollieTerminal _selected;

        public MollieTerminalWindow(Window aOwner)
        {
            Owner = aOwner;
            Title = T.Or("lblChoosePaymentTerminal", "Betaalterminal kiezen");
            Width = 760;
            MinWidth = 420;
            SizeToContent = SizeToContent.Height;
            MaxHeight = 640;
            // Centres on the owner when there is one, otherwise on the screen.
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            // elke dialoog een eigen groep
            _group = "mollie" + GetHashCode();

            // IsDefault lets Enter trigger Choose, which does nothing while no terminal is
            // selected.
            _choose = new Button { Content = T.Or("lblChoose", "Kiezen"), IsEnabled = false, IsDefault = true, MinWidth = 72 };
            _choose.SetResourceReference(StyleProperty, "ConfigPrimary");
            _choose.Click += (s, e) => Choose();
            // IsCancel closes on Escape without touching the Selected properties.
            var cancel = new Button { Content = T.Or("btnCancel", "Annuleren"), IsCancel = true };
            cancel.SetResourceReference(StyleProperty, "ConfigButton");
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(_choose);
            buttons.Children.Add(cancel);
            CommandBar = buttons;

            var stack = new StackPanel();
            stack.Children.Add(ConfigCode.Note(T.Or("msgMollieTerminalsOfClub", "De terminals uit het Mollie-account van de club.")));
            _status.Text = T.Or("msgLoading", "Laden…");
            _status.Margin = new Thickness(0, 12, 0, 0);
            stack.Children.Add(_status);
            stack.Children.Add(_list);
            Content = stack;

            // Loading waits for Loaded so the window first appears with the loading text.
            // LoadAsync catches its own exceptions, so this async lambda does not throw.
            Loaded += async (s, e) => await LoadAsync();
        }

        async System.Threading.Tasks.Task LoadAsync()
        {
            try
            {
                // If there is no connected user, the access to lUser.CurrentClub inside Task.Run
                // throws. The exception surfaces at the await and its message ends up in _status.
                var lUser = (Application.Current as App)?.ConnectedUser;
                // The account lookup runs off the UI thread. After the await the code resumes on
                // the UI thread, where _status and the tiles are updated.
                var tree = await System.Threading.Tasks.Task.Run(()
                    => new Terminals(lUser).GetMollieTerminals(lUser.CurrentClub.OwnerId));
                var terminals = tree?.Embedded?.ToList();
                // A null tree shows "not found". A tree whose Embedded is null or empty shows "no
                // terminals linked". In both cases the list stays empty and Choose stays disabled.
                if (terminals == null || terminals.Count == 0)
                {
                    _status.Text = tree == null
                        ? T.Or("msgNoMollieTerminalsFound", "Geen terminals gevonden.")
                        : T.Or("msgNoMollieTerminalsLinked", "Er zijn geen terminals gekoppeld aan dit Mollie-account.");
                    return;
                }
                ShowTerminals(terminals);
            }
            catch (Exception aEx)
            {
                // The raw exception message is shown and no tiles are created.
                _status.Text = aEx.Message;
            }
        }

        void ShowTerminals(IList<MollieTerminal> aTerminals)
        {
            _status.Visibility = Visibility.Collapsed;
            // Clears earlier tiles so a repeated call does not duplicate them.
            _list.Children.Clear();
            // The template is parsed once per call and shared by every tile.
            var tmpl = (ControlTemplate)XamlReader.Parse(TileTemplate);
            foreach (var t in aTerminals)
            {
                // Each tile's handlers capture this copy, so every tile refers to its own
                // terminal.
                var lTerminal = t;
                var tile = new RadioButton
                {
                    GroupName = _group, Template = tmpl,
                    Width = 220, MinHeight = 112, Margin = new Thickness(0, 0, 12, 12),
                    Cursor = System.Windows.Input.Cursors.Hand,
                    Content = Tile(t),
                };
                // The shared GroupName keeps only one tile checked, so _selected always matches
                // the visible selection.
                tile.Checked += (s, e) => { _selected = lTerminal; _choose.IsEnabled = true; };
                // A double-click sets the terminal and closes the dialog at once, without needing
                // the button.
                tile.MouseDoubleClick += (s, e) => { _selected = lTerminal; Choose(); };
                _list.Children.Add(tile);
            }
        }

        static StackPanel Tile(MollieTerminal t)
        {
            // The status is compared case-insensitively. Inactive terminals are muted and get a
            // red chip but remain selectable.
            var active = string.Equals(t.Status, "active", StringComparison.OrdinalIgnoreCase);
            var stack = new StackPanel();
            var icon = new PackIconLucide { Kind = PackIconLucideKind.Monitor, Width = 22, Height = 22 };
            icon.SetResourceReference(Control.ForegroundProperty, active ? "Accent" : "CardGridMuted");
            stack.Children.Add(icon);
            var name = new TextBlock
            {
                Text = t.Description ?? string.Empty, FontSize = 13.5, FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(0, 10, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis,
            };
            name.SetResourceReference(TextBlock.ForegroundProperty, active ? "CardGridText" : "CardGridMuted");
            stack.Children.Add(name);
            // Blank parts are skipped: Brand "X" with a null Model gives "X", and both blank give
            // an empty subtitle.
            var parts = new[] { t.Brand, t.Model }.Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
            var sub = new TextBlock
            {
                Text = string.Join(" · ", parts), FontSize = 12,
                Margin = new Thickness(0, 3, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis,
            };
            sub.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            stack.Children.Add(sub);
            if (!active)
            {
                var chip = new Border
                {
                    Margin = new Thickness(0, 8, 0, 0),
                    Child = new TextBlock { Text = T.Or("lblNotActive", "Niet actief") },
                };
                chip.SetResourceReference(StyleProperty, "ChipRed");
                stack.Children.Add(chip);
            }
            return stack;
        }

        void Choose()
        {
            // Guards against Enter or the button being used before any tile is checked.
            if (_selected == null) return;
            SelectedId = _selected.Id;
            SelectedDescription = _selected.Description ?? string.Empty;
            // Setting DialogResult closes a window shown with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }
    }

    /// <summary>
    /// Test de hardware uit de configuratie. Elke methode geeft via <paramref name="aRow"/>
    /// een expliciet geslaagd/mislukt terug.
    /// </summary>
    internal static class HardwareTester
    {
        /// <summary>
        /// Used as the HTTP timeout for the ShopMaster probe, 5000 ms.
        /// </summary>
        const int ProbeTimeoutMs = 5000;

        /// <summary>
        /// Fixed XML request body that TestShopMaster posts as UTF-8.
        /// </summary>
        const string StateRequestXml =
            "<?xml version='1.0'?>\r\n" +
            "<StateRequest xmlns='http://download.antenor.eu/APS/ShopmasterXML' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://download.antenor.eu/APS/ShopmasterXML  http://download.antenor.eu/APS/ShopmasterXML/ASMP.xsd' asmpversion='1.0'>\r\n" +
            "<StateType>101</StateType>\r\n" +
            "</StateRequest>\r\n";

        /// <summary>
        /// Prints a one-line test receipt with a zero total. The header holds the club description
        /// and the label, with nulls replaced by empty strings.
        /// </summary>
        public static void TestPrinter(IHwRow aRow, string aPrinter, string aLabel)
        {
            aRow.SetTestBusy(true, false);
            aRow.SetStatus(T.Or("msgSendingTestTicketTo", "Testticket wordt gestuurd naar ") + Display(aPrinter) + "…");
            var lUser = (Application.Current as App)?.ConnectedUser;
            var lModel = new Helpers.ReceiptModel
            {
                PrinterName   = aPrinter,
                Title         = T.Or("lblTestTicket", "Testticket"),
                HeaderLines   = new[] { lUser?.CurrentClub?.Description ?? string.Empty, aLabel ?? string.Empty },
                CustomerName  = string.Empty,
                When          = DateTime.Now,
                Currency      = "EUR",
                TotalQuantity = 1,
                FooterLines   = new[] { T.Or("msgIfYouReadThisPrinterWorks", "Als je dit leest, werkt de printer.") },
            };
            // The line name falls back to "OK" when no label is given.
            lModel.Lines.Add(new Helpers.ReceiptLineModel { Quantity = 1, Name = aLabel ?? "OK", Total = 0m });

            System.Threading.Tasks.Task.Run(() =>
            {
                bool ok; string lErr = null;
                // Print can return false without throwing. In that case lErr stays null and the
                // generic "printer did not accept" text is shown.
                try { ok = Helpers.ReceiptPrinter.Print(lModel); }
                catch (Exception aEx) { ok = false; lErr = aEx.Message; }
                // Both row calls are made from the worker thread.
                aRow.SetTestBusy(false, false);
                aRow.SetStatus(ok
                    ? Ok(T.Or("msgTestTicketSent", "testticket verstuurd, kijk of de printer het afdrukt"))
                    : Fail(lErr ?? T.Or("msgPrinterDidNotAccept", "de printer nam het ticket niet aan, kijk het debuglog na")));
            });
        }

        /// <summary>
        /// Sends the drawer-open command, passing both the drawer setting and the configured ticket
        /// printer.
        /// </summary>
        public static void TestDrawer(IHwRow aRow, string aDrawer)
        {
            aRow.SetTestBusy(true, false);
            aRow.SetStatus(T.Or("msgDrawerBeingTriggered", "Kassalade wordt aangestuurd…"));
            string lPrinter = string.Empty;
            // The printer setting is read before Task.Run. Any failure while reading it is
            // swallowed and leaves an empty string.
            try { lPrinter = (Application.Current as App)?.ClientSettings?.TicketPrinter ?? string.Empty; }
            catch { }

            System.Threading.Tasks.Task.Run(() =>
            {
                bool ok; string err;
                // Send reports its own error through err. Fail replaces a blank err with "unknown
                // error".
                try { ok = Helpers.CashDrawerKick.Send(aDrawer, lPrinter, out err); }
                catch (Exception aEx) { ok = false; err = aEx.Message; }
                aRow.SetTestBusy(false, false);
                aRow.SetStatus(ok
                    ? Ok(T.Or("msgDrawerCommandSent", "commando verstuurd, de lade zou open moeten springen"))
                    : Fail(err));
            });
        }

        /// <summary>
        /// aPort must not be null. Any name not starting with "COM" is treated as a USB reader and
        /// reported as passed without opening anything or setting the row busy.
        /// </summary>
        public static void TestSerial(IHwRow aRow, string aPort)
        {
            if (!aPort.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
            {
                aRow.SetStatus(Ok(T.Or("msgUsbReaderAtStartup", "USB-lezer: die wordt bij het opstarten van TorveNo aangesproken")));
                return;
            }

            // The port name is checked case-insensitively against the ports present on this PC
            // before any open attempt.
            if (!System.IO.Ports.SerialPort.GetPortNames().Contains(aPort, StringComparer.OrdinalIgnoreCase))
            {
                aRow.SetStatus(Fail(aPort + " " + T.Or("msgPortNotOnThisPc", "bestaat niet op deze pc")));
                return;
            }

            aRow.SetTestBusy(true, false);
            aRow.SetStatus(T.Or("msgOpeningPort", "Poort openen: ") + aPort + "…");
            System.Threading.Tasks.Task.Run(() =>
            {
                string lErr = null;
                try
                {
                    // The port is opened and closed right away. Success only means it can be
                    // opened, since nothing is read or written.
                    using (var sp = new System.IO.Ports.SerialPort(aPort))
                    {
                        sp.ReadTimeout = 500;
                        sp.WriteTimeout = 500;
                        sp.Open();
                    }
                }
                catch (UnauthorizedAccessException) { lErr = T.Or("msgPortHeldByOtherApp", "de poort is in gebruik door een ander programma"); }
                catch (Exception aEx) { lErr = aEx.Message; }
                aRow.SetTestBusy(false, false);
                aRow.SetStatus(lErr == null
                    ? Ok(aPort + " " + T.Or("msgPortOpensFine", "kan geopend worden, het toestel wordt bij het opstarten uitgelezen"))
                    : Fail(lErr));
            });
        }

        /// <summary>
        /// Posts the state request to aUrl and reports success with up to 60 characters of the
        /// trimmed reply.
        /// </summary>
        public static void TestShopMaster(IHwRow aRow, string aUrl)
        {
            aRow.SetTestBusy(true, false);
            aRow.SetStatus(T.Or("msgAskingDeviceState", "Toestand wordt opgevraagd bij ") + aUrl + "…");
            System.Threading.Tasks.Task.Run(() =>
            {
                string lErr = null, lAnswer = string.Empty;
                try
                {
                    var req = System.Net.WebRequest.Create(aUrl);
                    req.Method = "POST";
                    req.ContentType = "text/xml";
                    // The timeout covers getting the request stream and the response, so an
                    // unreachable device fails after about five seconds.
                    req.Timeout = ProbeTimeoutMs;
                    var body = System.Text.Encoding.UTF8.GetBytes(StateRequestXml);
                    req.ContentLength = body.Length;
                    using (var stream = req.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                    using (var resp = req.GetResponse())
                    using (var sr = new System.IO.StreamReader(resp.GetResponseStream() ?? System.IO.Stream.Null))
                    {
                        lAnswer = (sr.ReadToEnd() ?? string.Empty).Trim();
                    }
                }
                catch (Exception aEx) { lErr = (aEx.InnerException ?? aEx).Message; }
                aRow.SetTestBusy(false, false);
                aRow.SetStatus(lErr == null
                    ? Ok(T.Or("msgDeviceAnswered", "het toestel antwoordde") + (lAnswer.Length > 0 ? " (" + Shorten(lAnswer) + ")" : string.Empty))
                    : Fail(lErr));
            });
        }

        /// <summary>
        /// IP printer names are shown without their prefix, and other printer names are shown as
        /// they are.
        /// </summary>
        static string Display(string aPrinter) => !Helpers.IpTicketPrinter.IsIp(aPrinter) ? aPrinter
            : Helpers.IpTicketPrinter.StripPrefix(aPrinter, out _, out _);

        /// <summary>
        /// A reply longer than 60 characters keeps its first 57 plus "…". For example, a
        /// 100-character reply becomes 58 characters.
        /// </summary>
        static string Shorten(string s) => s.Length <= 60 ? s : s.Substring(0, 57) + "…";

        /// <summary>
        /// The prefix is read through T.Or on every use rather than cached.
        /// </summary>
        internal static string OkPrefix { get { return T.Or("msgTestSucceeded", "Test geslaagd") + " ✓: "; } }
        internal static string FailPrefix { get { return T.Or("msgTestFailed", "Test mislukt") + ": "; } }

        internal static string Ok(string s) => OkPrefix + s;
        /// <summary>
        /// A null or blank message becomes "unknown error", so a failed test never shows only the
        /// prefix.
        /// </summary>
        internal static string Fail(string s) => FailPrefix + (string.IsNullOrWhiteSpace(s) ? T.Or("msgUnknownError", "onbekende fout") : s);
    }
}
