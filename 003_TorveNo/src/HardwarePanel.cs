/*
 * Lists the hardware each program can configure on this PC, shows each configured device or
 * payment terminal as a card, and writes changes back to the client settings. HwDeviceDef.All
 * filters the full definition list by an HwApp flag, and each definition reads and writes one
 * client setting through its Get and Set delegates. HardwarePanel rebuilds its cards from those
 * settings whenever the program selector changes. Every add, remove or edit goes through
 * RefreshState, which updates port choices, the add buttons, the club-wide toggle and the hint
 * text. TerminalKinds supplies the terminal types offered and their display names.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
  /// <summary>
  /// One configurable device: which setting it edits, which editor its card shows, and which
  /// programs offer it.
  /// </summary>
  internal sealed class HwDeviceDef
  {
    /// <summary>
    /// Key for the device; cards are matched to definitions by this string, so each definition
    /// needs a distinct value.
    /// </summary>
    public string Kind;
    /// <summary>
    /// Labels may repeat across definitions: ticket and bar printers are both "Bonprinter", but no
    /// program offers both, so labels stay distinct within a program's list.
    /// </summary>
    public string Label;
    public string Hint;
    /// <summary>
    /// Chooses the kind of editor the card shows: printer, drawer, serial port or free text.
    /// </summary>
    public HwEditor Editor;
    /// <summary>
    /// Both delegates go through Cs, which is null when the running application is not App, so they
    /// can throw; LoadDevices reads through Safe for that reason.
    /// </summary>
    public Func<string> Get;
    public Action<string> Set;

    /// <summary>
    /// Defaults to TorveNo only; set it explicitly for devices other programs use, combining
    /// flags with |.
    /// </summary>
    public HwApp Apps = HwApp.TorveNo;
    /// <summary>
    /// Extra option values for this device; only the bar scanner sets one, "USB".
    /// </summary>
    public string[] Extras = new string[0];

    /// <summary>
    /// Vendor names a drawer setting may hold instead of a port; ComPorts keeps a saved value in
    /// this list out of the port list.
    /// </summary>
    public static readonly string[] DrawerVendors = new string[] { "EPSON", "EPSON2", "CITIZEN", "STAR" };
    private static Drabezo.TorveNo.Logon.ClientSettings Cs { get { return System.Windows.Application.Current is App lApp ? lApp.ClientSettings : null; } }

    /// <summary>Welke exe, voor wie de naam en de toestellen bedoeld zijn.</summary>
    public static IEnumerable<HwApp> AllApps { get { return new[] { HwApp.TorveNo, HwApp.ClubDesk, HwApp.ClubCheckIn, HwApp.ClubKiosk }; } }

    /// <summary>De naam van een exe.</summary>
    public static string AppName(HwApp aApp)
    {
      // Any value not listed here, including TorveNo itself, is shown as "TorveNo".
      switch (aApp)
      {
        case HwApp.ClubDesk: return "Club Desk";
        case HwApp.ClubCheckIn: return "Club CheckIn";
        case HwApp.ClubKiosk: return "Club Kiosk";
        default: return "TorveNo";
      }
    }

    /// <summary>Of die exe een betaalterminal gebruikt.</summary>
    public static bool UsesTerminals(HwApp aApp) { return aApp == HwApp.TorveNo || aApp == HwApp.ClubDesk; }

    /// <summary>
    /// Apps is tested with a bitwise AND, so a device flagged TorveNo | ClubCheckIn is returned for
    /// either program; for ClubCheckIn the result is the ticket printer and the check-in and
    /// check-out readers.
    /// </summary>
    public static List<HwDeviceDef> All(HwApp aApp)
    {
      return Every().Where(lDef => (lDef.Apps & aApp) != 0).ToList();
    }

    /// <summary>
    /// Builds new definitions on every call, so results from separate calls never share instances;
    /// callers compare by Kind.
    /// </summary>
    private static List<HwDeviceDef> Every()
    {
      return new List<HwDeviceDef>
      {
        new HwDeviceDef { Kind = "printer.ticket", Label = T.Or("lblTicketPrinter", "Bonprinter"), Hint = T.Or("msgTicketPrinterHint", "bonnen na een betaling, vanuit de ledenfiche, de check-in en het kassaoverzicht"),
          Editor = HwEditor.Printer, Apps = HwApp.TorveNo | HwApp.ClubCheckIn, Get = () => Cs.TicketPrinter, Set = v => Cs.TicketPrinter = v },
        new HwDeviceDef { Kind = "printer.qr", Label = T.Or("lblQrCodePrinter", "QR-printer agenda"), Hint = T.Or("msgQrPrinterHint", "QR-codes vanuit een activiteit en QR-etiketten voor barartikels"),
          Editor = HwEditor.Printer, Get = () => Cs.QRCodePrinter, Set = v => Cs.QRCodePrinter = v },
        new HwDeviceDef { Kind = "printer.qrbutton", Label = T.Or("lblQrButtonPrinter", "QR-printer"), Hint = T.Or("msgQrButtonPrinterHint", "de QR-knop op de kiosk stuurt zijn code naar deze printer"),
          Editor = HwEditor.Printer, Apps = HwApp.ClubKiosk, Get = () => Cs.QRCodeButtonPrinter, Set = v => Cs.QRCodeButtonPrinter = v },
        new HwDeviceDef { Kind = "printer.idcard", Label = T.Or("lblIdCardPrinter", "Kaartprinter"), Hint = T.Or("msgIdCardPrinterHint", "lidkaarten en personeelsbadges"),
          Editor = HwEditor.Printer, Get = () => Cs.IDCardPrinter, Set = v => Cs.IDCardPrinter = v },
        new HwDeviceDef { Kind = "printer.bar", Label = T.Or("lblTicketPrinter", "Bonprinter"), Hint = T.Or("msgBarTicketPrinterHint", "de bonnen van de bar-kassa"),
          Editor = HwEditor.Printer, Apps = HwApp.ClubDesk, Get = () => Cs.BarTicketPrinter, Set = v => Cs.BarTicketPrinter = v },
        new HwDeviceDef { Kind = "printer.reservation", Label = T.Or("lblReservationPrinter", "Reservatieprinter"), Hint = T.Or("msgReservationPrinterHint", "reservatiebriefjes bij de check-in; leeg = op de bonprinter"),
          Editor = HwEditor.Printer, Apps = HwApp.ClubDesk, Get = () => Cs.ReservationPrinter, Set = v => Cs.ReservationPrinter = v },
        new HwDeviceDef { Kind = "printer.invoice", Label = T.Or("lblInvoicePrinter", "Factuurprinter"), Hint = T.Or("msgInvoicePrinterHint", "A4-printer voor de factuur-PDF; leeg = openen in de pdf-lezer"),
          Editor = HwEditor.Printer, Apps = HwApp.ClubDesk, Get = () => Cs.InvoicePrinter, Set = v => Cs.InvoicePrinter = v },
        new HwDeviceDef { Kind = "printer.tablebooker", Label = T.Or("lblTableBookerPrinter", "TableBooker-printer"), Hint = T.Or("msgTableBookerPrinterHint", "de printer voor TableBooker-reservaties"),
          Editor = HwEditor.Printer, Apps = HwApp.ClubDesk, Get = () => Cs.BarTableBookerPrinter, Set = v => Cs.BarTableBookerPrinter = v },
        new HwDeviceDef { Kind = "drawer.main", Label = T.Or("lblDrawerTorveNo", "Kassalade"), Hint = T.Or("msgDrawerHint", "seriële poort, of de bonprinter die de lade aanstuurt"),
          Editor = HwEditor.Drawer, Get = () => Cs.ComPortDrawer, Set = v => Cs.ComPortDrawer = v },
        new HwDeviceDef { Kind = "drawer.bar", Label = T.Or("lblDrawerTorveNo", "Kassalade"), Hint = T.Or("msgDrawerHint", "seriële poort, of de bonprinter die de lade aanstuurt"),
          Editor = HwEditor.Drawer, Apps = HwApp.ClubDesk, Get = () => Cs.ComPortDrawerBar, Set = v => Cs.ComPortDrawerBar = v },
        new HwDeviceDef { Kind = "serial.checkin", Label = T.Or("lblCheckInReader", "Check-in lezer"), Hint = T.Or("msgCheckInReaderHint", "de badge-/barcodelezer aan de check-in"),
          Editor = HwEditor.Serial, Apps = HwApp.TorveNo | HwApp.ClubCheckIn, Get = () => Cs.ComPort, Set = v => Cs.ComPort = v },
        new HwDeviceDef { Kind = "serial.checkout", Label = T.Or("lblCheckOutReader", "Check-out lezer"), Hint = T.Or("msgCheckOutReaderHint", "de tweede lezer, aan de uitgang"),
          Editor = HwEditor.Serial, Apps = HwApp.TorveNo | HwApp.ClubCheckIn, Get = () => Cs.ComPortCheckOut, Set = v => Cs.ComPortCheckOut = v },
        new HwDeviceDef { Kind = "serial.bar", Label = T.Or("lblBarScanner", "Scanner"), Hint = T.Or("msgBarScannerHint", "de scanner aan de kassa (USB = ACR120-lezer)"),
          Editor = HwEditor.Serial, Apps = HwApp.ClubDesk, Extras = new[] { "USB" }, Get = () => Cs.ComPortBar, Set = v => Cs.ComPortBar = v },
        new HwDeviceDef { Kind = "serial.tanita", Label = T.Or("lblTanitaTest", "Tanita weging"), Hint = T.Or("msgTanitaHint", "de weegschaal die metingen doorstuurt"),
          Editor = HwEditor.Serial, Get = () => Cs.ComPortTanita, Set = v => Cs.ComPortTanita = v },
        new HwDeviceDef { Kind = "serial.relay", Label = T.Or("lblRelayController", "Relaiscontroller"), Hint = T.Or("msgRelayControllerHint", "stuurt poorten, verlichting of een deurslot aan"),
          Editor = HwEditor.Serial, Get = () => Cs.ComPortRelayController, Set = v => Cs.ComPortRelayController = v },
        new HwDeviceDef { Kind = "shopmaster", Label = T.Or("lblShopMaster", "ShopMaster geldacceptor"), Hint = T.Or("msgShopMasterHint", "het adres van het muntautomaat-toestel"),
          Editor = HwEditor.Text, Apps = HwApp.TorveNo | HwApp.ClubDesk, Get = () => Cs.ShopMasterUrl, Set = v => Cs.ShopMasterUrl = v }
      };
    }

    /// <summary>Alle COM-poorten die de pc laat zien, plus de in de ini opgeslagen poort als die er niet bij staat.</summary>
    public static List<string> ComPorts(string aCurrent)
    {
      // Gets the result in two steps: the sorted port names the machine reports, then the saved
      // value in front if it is missing.
      var lPorts = new List<string>();
      // If the port query throws, the list starts empty and only the saved value can appear.
      try { lPorts.AddRange(SerialPort.GetPortNames().OrderBy(p => p)); } catch { }
      string lCurrent = (aCurrent ?? string.Empty).Trim();
      // Example: saved "COM7" with reported COM1 and COM3 gives COM7, COM1, COM3; "com3" is found
      // case-insensitively and is not added again; a saved "epson" is a drawer vendor and is left
      // out.
      if (lCurrent.Length > 0 && !lPorts.Contains(lCurrent, StringComparer.OrdinalIgnoreCase) && !DrawerVendors.Contains(lCurrent.ToUpperInvariant()))
        lPorts.Insert(0, lCurrent);
      return lPorts;
    }
  }

  /// <summary>Het toestel-blokje, met de toestel-lijst en de knop om toestellen toe te voegen.</summary>
  internal sealed class HardwarePanel : System.Windows.Controls.UserControl
  {
    /// <summary>
    /// Maximum width of the card column; the star column shrinks below it but never grows past it.
    /// </summary>
    private const double ColumnWidth = 500;

    /// <summary>
    /// Checkbox supplied by the host; this panel restyles it and attaches it to the first Mollie
    /// card.
    /// </summary>
    public System.Windows.Controls.CheckBox ClubWideToggle { get; }

    private readonly System.Windows.Controls.StackPanel _cards = new System.Windows.Controls.StackPanel();
    private readonly System.Windows.Controls.Button _add;
    private readonly System.Windows.Controls.Button _emptyAdd;
    private readonly System.Windows.Controls.Border _empty;
    /// <summary>
    /// Shows the one hint RefreshState picks; it is collapsed when that text is empty.
    /// </summary>
    private readonly System.Windows.Controls.TextBlock _hint = ConfigCode.Note(null);
    /// <summary>
    /// Terminal cards in display order; PersistTerminals saves them in this order.
    /// </summary>
    private readonly List<TerminalCard> _terminals = new List<TerminalCard>();
    private readonly List<DeviceCard> _devices = new List<DeviceCard>();
    private HwApp _app = HwApp.TorveNo;
    /// <summary>
    /// Set while LoadDevices rebuilds the cards, so change callbacks raised then do not save
    /// terminals.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// Trimmed club terminal id; when it is non-empty and this PC has no terminals, the hint names
    /// it as the fallback.
    /// </summary>
    private readonly string _clubMollieId;
    private readonly string _clubWideText;

    public HardwarePanel(string aClubMollieTerminalId, System.Windows.Controls.CheckBox aClubWideToggle)
    {
      // A null id becomes empty, so the Length check in RefreshState is enough.
      _clubMollieId = (aClubMollieTerminalId ?? string.Empty).Trim();
      ClubWideToggle = aClubWideToggle;
      // The toggle's text is taken before its content is cleared, so RefreshState can pass it on
      // to the Mollie card; a non-string or blank content falls back to the translated default.
      _clubWideText = aClubWideToggle?.Content as string;
      if (string.IsNullOrWhiteSpace(_clubWideText))
        _clubWideText = T.Or("lblusesameterminal", "Gebruik deze terminal op alle pc's binnen deze club.");
      if (ClubWideToggle != null)
      {
        // Switch style, no inline content, and the text kept only as the accessible name.
        ClubWideToggle.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ConfigSwitch");
        ClubWideToggle.Content = null;
        System.Windows.Automation.AutomationProperties.SetName(ClubWideToggle, _clubWideText);
      }

      var lPage = new System.Windows.Controls.StackPanel();

      // Header row: title and machine name on the left, then the program selector and the add
      // button in an auto-sized column.
      var lHead = new System.Windows.Controls.Grid { Margin = new System.Windows.Thickness(0, 0, 0, 14) };
      lHead.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
      lHead.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = System.Windows.GridLength.Auto });
      var lTitleBlock = new System.Windows.Controls.StackPanel { Margin = new System.Windows.Thickness(0, 0, 16, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center };
      var lTitle = new System.Windows.Controls.TextBlock { TextWrapping = System.Windows.TextWrapping.Wrap };
      lTitle.Inlines.Add(new System.Windows.Documents.Run(T.Or("lblDevicesOfThisPc", "Toestellen van deze pc")) { FontSize = 15, FontWeight = System.Windows.FontWeights.SemiBold });
      // Appends the machine name to the title; MachineName returns empty if it cannot be read,
      // leaving only the separator.
      var lMachine = new System.Windows.Documents.Run("  ·  " + MachineName()) { FontSize = 11.5 };
      lMachine.SetResourceReference(System.Windows.Documents.TextElement.ForegroundProperty, "CardGridMuted");
      lTitle.Inlines.Add(lMachine);
      lTitle.SetResourceReference(System.Windows.Controls.TextBlock.ForegroundProperty, "CardGridText");
      lTitleBlock.Children.Add(lTitle);
      var lExplain = ConfigCode.Note(T.Or("msgHardwareIniExplain", "Elke wijziging gaat meteen naar de ini van deze pc; Test doet het echte werk."));
      lExplain.Margin = new System.Windows.Thickness(0, 2, 0, 0);
      lTitleBlock.Children.Add(lExplain);
      lHead.Children.Add(lTitleBlock);
      var lAppPanel = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, VerticalAlignment = System.Windows.VerticalAlignment.Center };
      System.Windows.Controls.Grid.SetColumn(lAppPanel, 1);
      var lAppLabel = ConfigCode.Note(T.Or("lblDevicesOf", "Toestellen van"));
      lAppLabel.Margin = new System.Windows.Thickness(0, 0, 8, 0);
      lAppPanel.Children.Add(lAppLabel);
      lAppPanel.Children.Add(BuildAppSegments());
      _add = new System.Windows.Controls.Button { Content = PlusText(T.Or("btnAddDevice", "Toestel")), Margin = new System.Windows.Thickness(12, 0, 0, 0) };
      _add.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ConfigPrimary");
      // Both add buttons open the same menu, placed under whichever button was clicked.
      _add.Click += (s, e) => ShowAddMenu(_add);
      lAppPanel.Children.Add(_add);
      lHead.Children.Add(lAppPanel);
      lPage.Children.Add(lHead);

      var lColumn = new System.Windows.Controls.Grid
      {
        HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
      };
      lColumn.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star), MaxWidth = ColumnWidth });
      lColumn.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = System.Windows.GridLength.Auto });
      var lBody = new System.Windows.Controls.StackPanel();
      lBody.Children.Add(_cards);

      // Second add button inside the empty-state card; RefreshState enables it together with _add.
      _emptyAdd = ConfigCode.Add(T.Or("btnAddDevice", "Toestel"), false);
      _emptyAdd.Margin = new System.Windows.Thickness(0, 12, 0, 0);
      _emptyAdd.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
      _emptyAdd.Click += (s, e) => ShowAddMenu(_emptyAdd);
      var lEmptyText = ConfigCode.Note(T.Or("msgNoHardwareConfigured", "Er is nog geen hardware ingesteld op deze pc."));
      lEmptyText.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
      lEmptyText.TextAlignment = System.Windows.TextAlignment.Center;
      var lEmptyPanel = new System.Windows.Controls.StackPanel();
      lEmptyPanel.Children.Add(lEmptyText);
      lEmptyPanel.Children.Add(_emptyAdd);
      // Empty-state card; RefreshState shows it only when there are no terminals and no devices.
      _empty = HwCardBase.CardBorder();
      _empty.Padding = new System.Windows.Thickness(24, 28, 24, 24);
      _empty.Child = lEmptyPanel;
      lBody.Children.Add(_empty);

      _hint.Margin = new System.Windows.Thickness(2, 0, 2, 0);
      lBody.Children.Add(_hint);
      lColumn.Children.Add(lBody);
      lPage.Children.Add(lColumn);

      Content = lPage;
      // Cards are built only after every control RefreshState touches exists.
      LoadDevices();
    }

    /// <summary>
    /// Same lookup as HwDeviceDef.Cs; null when the application is not App.
    /// </summary>
    private static Drabezo.TorveNo.Logon.ClientSettings Settings { get { return System.Windows.Application.Current is App lApp ? lApp.ClientSettings : null; } }

    private static string MachineName() { try { return Environment.MachineName; } catch (Exception) { return string.Empty; } }

    private static System.Windows.Controls.StackPanel PlusText(string aText)
    {
      return new System.Windows.Controls.StackPanel
      {
        Orientation = System.Windows.Controls.Orientation.Horizontal,
        Children =
        {
          new MahApps.Metro.IconPacks.PackIconLucide { Kind = PackIconLucideKind.Plus, Width = 14, Height = 14, Margin = new System.Windows.Thickness(0, 0, 6, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center },
          new System.Windows.Controls.TextBlock { Text = aText, VerticalAlignment = System.Windows.VerticalAlignment.Center }
        }
      };
    }

    /// <summary>
    /// One radio segment per program from AllApps; the segment equal to _app starts checked.
    /// </summary>
    private System.Windows.Controls.Border BuildAppSegments()
    {
      var lBorder = new System.Windows.Controls.Border();
      lBorder.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "CompactSegments");
      var lPanel = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
      // Adding this instance's hash code to the group name keeps the segments of separate panels
      // in their own groups.
      string lGroup = "hwapp" + GetHashCode();
      foreach (HwApp lOpt in HwDeviceDef.AllApps)
      {
        HwApp lApp = lOpt;
        var lSeg = new System.Windows.Controls.RadioButton { Content = HwDeviceDef.AppName(lOpt), GroupName = lGroup, IsChecked = lOpt == _app };
        lSeg.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "CompactSegment");
        // Checking the current program again does nothing; any other program replaces _app and
        // rebuilds every card.
        lSeg.Checked += (s, e) => { if (lApp == _app) { return; } _app = lApp; LoadDevices(); };
        lPanel.Children.Add(lSeg);
      }
      lBorder.Child = lPanel;
      return lBorder;
    }

    /// <summary>Alle toestellen uit de ini op de kaarten zetten.</summary>
    public void LoadDevices()
    {
      // The finally block clears the flag even if loading throws, so later edits still save
      // terminals.
      _loading = true;
      try
      {
        _cards.Children.Clear();
        _terminals.Clear();
        _devices.Clear();
        // Terminals load only for programs that use them, TorveNo and Club Desk, in the stored
        // order.
        if (HwDeviceDef.UsesTerminals(_app))
          foreach (PaymentTerminalDef lDef in PaymentTerminals.Load(Settings))
            AddTerminalCard(lDef);
        // A device gets a card only when its setting holds non-blank text; empty or unreadable
        // settings stay off the page until added from the menu.
        foreach (HwDeviceDef lDef in HwDeviceDef.All(_app))
          if (!string.IsNullOrWhiteSpace(Safe(lDef.Get)))
            AddDeviceCard(lDef);
      }
      finally { _loading = false; }
      // Runs after the flag is cleared, once per load rather than once per card.
      RefreshState();
    }

    /// <summary>
    /// Turns any exception from the getter into null, which the blank check above treats as not
    /// configured.
    /// </summary>
    private static string Safe(Func<string> aGet) { try { return aGet(); } catch (Exception) { return null; } }

    private void PersistTerminals()
    {
      if (_loading) { return; }
      // Replaces the stored terminal list with all current cards, in card order.
      PaymentTerminals.Save(Settings, _terminals.Select(lCard => lCard.ToDef()));
    }

    /// <summary>Geeft het eerste toestel zonder waarde terug.</summary>
    public bool TryValidate(out System.Windows.FrameworkElement aOffender)
    {
      // Only device cards are checked; terminal cards never make validation fail.
      aOffender = _devices.FirstOrDefault(lCard => !lCard.HasValue);
      return aOffender == null;
    }

    /// <summary>
    /// Builds the add menu fresh on each click so its checked and enabled states match the current
    /// cards.
    /// </summary>
    private void ShowAddMenu(System.Windows.Controls.Button aTarget)
    {
      var lMenu = new System.Windows.Controls.ContextMenu { PlacementTarget = aTarget, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
      if (HwDeviceDef.UsesTerminals(_app))
      {
        // Computed once, with no card excluded, for all terminal items.
        List<string> lFreeKinds = FreeTerminalKinds(null);
        foreach (string lKind in TerminalKinds.All)
        {
          string lScheme = lKind;
          // A terminal item is checked when a card of that kind exists, but stays enabled while
          // the kind is still free, so kinds that are not exclusive can be added more than once.
          bool lHave = _terminals.Any(lCard => lCard.Kind == lKind);
          AddMenuItem(lMenu, T.Or("lblpaymentterminal", "Betaalterminal") + " · " + TerminalKinds.ShortName(lKind), lHave, lFreeKinds.Contains(lKind), () => AddTerminal(lScheme));
        }
      }
      foreach (HwDeviceDef lDef in HwDeviceDef.All(_app))
      {
        HwDeviceDef lScheme = lDef;
        // A device item is checked and disabled as soon as a card of its kind exists, so each
        // device kind appears at most once.
        bool lHave = _devices.Any(lCard => lCard.Kind == lDef.Kind);
        // A new device card starts empty and nothing is saved here; TryValidate reports it until
        // it has a value.
        AddMenuItem(lMenu, lDef.Label, lHave, !lHave, () => { AddDeviceCard(lScheme); RefreshState(); });
      }
      // The menu opens only when it has at least one item.
      if (lMenu.Items.Count > 0) { lMenu.IsOpen = true; }
    }

    private static void AddMenuItem(System.Windows.Controls.ContextMenu aMenu, string aText, bool aHave, bool aAddable, Action aClick)
    {
      var lItem = new System.Windows.Controls.MenuItem { Header = aText, IsChecked = aHave, IsEnabled = aAddable };
      lItem.Click += (s, e) => aClick();
      aMenu.Items.Add(lItem);
    }

    /// <summary>
    /// A new terminal card is saved right away, before its settings are filled in.
    /// </summary>
    private void AddTerminal(string aKind)
    {
      TerminalCard lCard = AddTerminalCard(new PaymentTerminalDef { Kind = aKind });
      RefreshState();
      PersistTerminals();
      // For Mollie, the card's picker opens after the save.
      if (aKind == "mollie") { lCard.PickMollieTerminal(); }
    }

    private TerminalCard AddTerminalCard(PaymentTerminalDef aDef)
    {
      // Every change on a terminal card refreshes the page and saves all terminals; during
      // LoadDevices the save is skipped.
      var lCard = new TerminalCard(aDef, Remove, _ =>
      {
        RefreshState();
        PersistTerminals();
      });
      _terminals.Add(lCard);
      _cards.Children.Add(lCard);
      return lCard;
    }

    private DeviceCard AddDeviceCard(HwDeviceDef aDef)
    {
      // The card gets UsedComPorts so it can ask for the ports held by other devices and C-TEP
      // terminals, excluding itself.
      var lCard = new DeviceCard(aDef, Remove, _ => RefreshState(), UsedComPorts);
      _devices.Add(lCard);
      _cards.Children.Add(lCard);
      return lCard;
    }

    private void Remove(TerminalCard aCard)
    {
      // A card that is null or already removed is ignored, so a second removal saves nothing.
      if (aCard == null || !_terminals.Remove(aCard)) { return; }
      _cards.Children.Remove(aCard);
      RefreshState();
      PersistTerminals();
    }

    private void Remove(DeviceCard aCard)
    {
      if (aCard == null || !_devices.Remove(aCard)) { return; }
      // Clears the device's setting before the card goes away, so a removed device is not loaded
      // again.
      aCard.ClearSetting();
      _cards.Children.Remove(aCard);
      RefreshState();
    }

    /// <summary>De betaalterminal-types die nog toegevoegd kunnen worden.</summary>
    private List<string> FreeTerminalKinds(TerminalCard aExcept)
    {
      // Only kinds for which PaymentTerminals.IsExclusive is true count as taken; aExcept lets one
      // card leave out its own kind.
      List<string> lTaken = _terminals.Where(lCard => !ReferenceEquals(lCard, aExcept) && PaymentTerminals.IsExclusive(lCard.Kind)).Select(lCard => lCard.Kind).ToList();
      return TerminalKinds.All.Where(lKind => !lTaken.Contains(lKind)).ToList();
    }

    /// <summary>De COM-poorten die de andere toestellen en de C-TEP-terminals gebruiken.</summary>
    private List<string> UsedComPorts(DeviceCard aExcept)
    {
      // Ports held by the other device cards, skipping those with none.
      var lPorts = _devices.Where(lCard => !ReferenceEquals(lCard, aExcept)).Select(lCard => lCard.ComPortInUse).Where(lPort => !string.IsNullOrEmpty(lPort)).ToList();
      // C-TEP terminals count only when their trimmed address starts with "COM" in any case; for
      // example " com4 " adds "com4", and a network address adds nothing.
      lPorts.AddRange(_terminals.Where(lCard => lCard.Kind == "ctep").Select(lCard => (lCard.Address ?? string.Empty).Trim()).Where(lPort => lPort.StartsWith("COM", StringComparison.OrdinalIgnoreCase)));
      return lPorts;
    }

    /// <summary>
    /// Brings every dependent control up to date; it is called after each add, remove, edit and
    /// load.
    /// </summary>
    private void RefreshState()
    {
      // Runs first so each device card's port choices reflect the current cards.
      foreach (DeviceCard lCard in _devices) { lCard.RefreshOptions(); }
      // Only the first Mollie card gets the club-wide toggle; every other terminal detaches it.
      TerminalCard lMollie = _terminals.FirstOrDefault(lCard => lCard.Kind == "mollie");
      foreach (TerminalCard lCard in _terminals)
        if (!ReferenceEquals(lCard, lMollie))
          lCard.DetachClubToggle();
      // Without a Mollie card the toggle is collapsed; showing it again is left to
      // AttachClubToggle.
      if (ClubWideToggle != null)
      {
        if (lMollie != null) { lMollie.AttachClubToggle(ClubWideToggle, _clubWideText); }
        else { ClubWideToggle.Visibility = System.Windows.Visibility.Collapsed; }
      }
      // The add buttons stay enabled while any terminal kind or any device kind is still free,
      // e.g. with all 16 TorveNo-listed kinds added and every terminal kind taken, both are
      // disabled.
      _add.IsEnabled = _emptyAdd.IsEnabled = FreeTerminalKinds(null).Count > 0 || HwDeviceDef.All(_app).Any(lDef => _devices.All(lCard => lCard.Kind != lDef.Kind));
      // The empty-state card and the hint never show together, because the empty case clears the
      // hint.
      bool lEmpty = _terminals.Count == 0 && _devices.Count == 0;
      _empty.Visibility = lEmpty ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
      // Checked in order: no cards means no hint; no terminals with a club id gives the fallback
      // hint, with {0} replaced by that id; more than one terminal gives the hint on which
      // terminal is used; one terminal gives none.
      if (lEmpty)
        _hint.Text = string.Empty;
      else if (_terminals.Count == 0 && _clubMollieId.Length > 0)
        _hint.Text = T.Or("msgTerminalClubFallback", "Geen betaalterminal op deze pc. Kaartbetalingen gaan naar de terminal van de club ({0}).").Replace("{0}", _clubMollieId);
      else if (_terminals.Count > 1)
        _hint.Text = T.Or("msgSeveralTerminalsExeUsesFirst", "TorveNo stuurt een kaartbetaling naar de eerste terminal van elk type; Club Desk vraagt bij meerdere terminals welke het bedrag ontvangt.");
      else { _hint.Text = string.Empty; }
      // Collapsed when the text is empty, so no gap is left below the cards.
      _hint.Visibility = string.IsNullOrEmpty(_hint.Text) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
    }
  }

  /// <summary>
  /// Terminal type keys as stored on PaymentTerminalDef.Kind, with their display names.
  /// </summary>
  internal static class TerminalKinds
  {
    /// <summary>
    /// Builds a temporary definition only to read its KindName for this kind.
    /// </summary>
    public static string NameOf(string aKind) { return new PaymentTerminalDef { Kind = aKind }.KindName; }
    /// <summary>
    /// Short names for the menu; unknown kinds fall back to NameOf.
    /// </summary>
    public static string ShortName(string aKind)
    {
      switch (aKind)
      {
        case "ctep": return "Bancontact C-TEP";
        case "ccv": return "CCV";
        case "pax": return "PAX";
        case "zvt": return "ZVT";
        case "banksys": return "Banksys";
        case "mollie": return "Mollie";
        default: return NameOf(aKind);
      }
    }

    /// <summary>
    /// Sets the order of terminal items in the add menu and the kinds FreeTerminalKinds considers.
    /// </summary>
    public static readonly string[] All = { "mollie", "ctep", "ccv", "pax", "zvt", "banksys" };
  }
}
