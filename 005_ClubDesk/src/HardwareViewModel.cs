/*
 * Holds the state of the hardware settings page for this workstation. It reads the stored values
 * from the ClientSettings object and asks Windows what is present: serial ports, installed
 * printers, screens and smartcard readers. It then exposes all of this as device view models, row
 * collections and option lists for the view. Setters and row callbacks write each change straight
 * back to the settings. Most of those writes go through wrappers that only log a failure. A set of
 * "added" flags controls which devices are shown, and RefreshAddable rebuilds the add-picker from
 * those flags and the terminal rows after every add or remove. With a null settings object the
 * constructor runs in preview mode: it fills in fixed sample data and persists nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;

namespace Club_Desk
{
    /// <summary>
    /// Hardware-pagina: alles wat de kassa op deze machine gebruikt, met leesbare uitleg
    /// per device en toevoegbare categorieën.
    /// Waarden komen uit de ini-instellingen + Windows (COM-poorten, printers, schermen, kaartlezers).
    /// </summary>
    public class HardwareViewModel : ObservableObject
    {
        /// <summary>
        /// Null means preview mode. Every write path checks this field before touching the
        /// settings.
        /// </summary>
        private readonly ClientSettings _cs;
        /// <summary>
        /// Each printer row gets its own copy of this list through PrinterOptionsWithIp, so adding
        /// a stored or network entry to one row never changes this list.
        /// </summary>
        private readonly List<string> _printerOptions;   // gedeelde keuzelijst voor printer-rijen
        /// <summary>
        /// Enumerated once in the constructor, sorted and without duplicates. Both the scanner and
        /// drawer option lists are built from it, and it is not refreshed afterwards.
        /// </summary>
        private readonly List<string> _ports;

        /// <summary>
        /// These three backing fields are filled directly in the constructor so that loading them
        /// does not go through the setters and write the loaded value back.
        /// </summary>
        private bool _connectEid;
        private bool _smartcardEnabled;
        private bool _serialDecimalUid;

        public string AppName { get; }
        public string Version { get; }
        public string InstallPath { get; }

        /// <summary>
        /// The scanner device. Changes to its selected port are persisted to ComPortBar by the
        /// OnPortChanged callback attached in the constructor.
        /// </summary>
        public HwDeviceVm Serial { get; }
        /// <summary>
        /// The drawer device. Its selection holds either a COM port or a display name from
        /// DrawerVendors, and it is translated back through DrawerStored before being saved.
        /// </summary>
        public HwDeviceVm Drawer { get; }

        /// <summary>
        /// All four commands are created at the end of the constructor, after every collection and
        /// flag they touch has been initialised.
        /// </summary>
        public ICommand AddPrinterCommand { get; }
        public ICommand RemovePrinterCommand { get; }
        public ICommand AddDeviceCommand { get; }
        public ICommand RemoveDeviceCommand { get; }

        /// <summary>Door de view gezet: laat de gebruiker een Mollie-terminal kiezen (huidige waarde erin).</summary>
        public Func<string, MollieTerminalPick> RequestMolliePick { get; set; }

        /// <summary>
        /// Rows are only added through AddPrinterRow, which also hooks their change callback to
        /// SyncPrinterSetting.
        /// </summary>
        public ObservableCollection<PrinterRowVm> Printers { get; } = new ObservableCollection<PrinterRowVm>();
        /// <summary>
        /// Filled once by the constructor from EnumReaders, already reduced to one entry per
        /// physical device.
        /// </summary>
        public ObservableCollection<ReaderVm> Readers { get; } = new ObservableCollection<ReaderVm>();
        /// <summary>
        /// Never edited piecemeal: RefreshAddable clears and refills it completely.
        /// </summary>
        public ObservableCollection<AddOptionVm> AddableDevices { get; } = new ObservableCollection<AddOptionVm>();

        // --- toegevoegd ---------------------------------------------------------------------
        // Welke onderdelen onder "Toegevoegd" staan. De waarde zelf (leeg / COM-poort) leeft in
        // de device-VM; dit is alleen de toon: een device verschijnt pas wanneer het gekozen wordt.

        private bool _serialAdded, _acr120Added, _drawerAdded, _printerAdded, _eidAdded;
        /// <summary>
        /// The constructor assigns these fields directly, so loading the initial state raises no
        /// change notifications.
        /// </summary>
        private bool _shopMasterAdded, _clientScreenAdded;

        /// <summary>
        /// Set returns true only when the value actually changed, so IsEmpty is re-announced only
        /// on a real change.
        /// </summary>
        public bool SerialAdded { get => _serialAdded; private set { if (Set(ref _serialAdded, value)) { RaiseListState(); } } }
        public bool Acr120Added { get => _acr120Added; private set { if (Set(ref _acr120Added, value)) { RaiseListState(); } } }
        public bool DrawerAdded { get => _drawerAdded; private set { if (Set(ref _drawerAdded, value)) { RaiseListState(); } } }
        public bool PrinterAdded { get => _printerAdded; private set { if (Set(ref _printerAdded, value)) { RaiseListState(); } } }
        public bool EidAdded { get => _eidAdded; private set { if (Set(ref _eidAdded, value)) { RaiseListState(); } } }
        public bool ShopMasterAdded { get => _shopMasterAdded; private set { if (Set(ref _shopMasterAdded, value)) { RaiseListState(); } } }
        public bool ClientScreenAdded { get => _clientScreenAdded; private set { if (Set(ref _clientScreenAdded, value)) { RaiseListState(); } } }

        /// <summary>Geen enkel werkstation-hardware: de hint "Nog niets toegevoegd" verschijnt.</summary>
        public bool IsEmpty => !SerialAdded && !Acr120Added && !DrawerAdded && !PrinterAdded && !EidAdded && !ShopMasterAdded && !ClientScreenAdded && Terminals.Count == 0 && !HasReaders;

        /// <summary>
        /// IsEmpty is computed from the flags, Terminals and Readers, so each of those paths must
        /// call this for the view to update the empty hint.
        /// </summary>
        private void RaiseListState() => OnPropertyChanged(nameof(IsEmpty));

        // --- toevoegen ----------------------------------------------------------------------

        private bool _pickerOpen;
        /// <summary>
        /// AddDevice closes the picker after a successful add.
        /// </summary>
        public bool PickerOpen { get => _pickerOpen; set => Set(ref _pickerOpen, value); }

        /// <summary>Alles toegevoegd: het lege toevoegpaneel toont tekst i.p.v. een lijst.</summary>
        public bool NoneAddable => AddableDevices.Count == 0;

        /// <summary>Wat nog niet toegevoegd is. Bij elke wijziging opnieuw opbouwen.</summary>
        private void RefreshAddable()
        {
            // Rebuilt from scratch in a fixed order, so the picker shows the same sequence every
            // time regardless of what was added or removed.
            AddableDevices.Clear();
            // Serial and ACR120 share one scanner slot. Both are offered only while neither is
            // added, and both disappear as soon as either one is added.
            if (!SerialAdded && !Acr120Added)
            {
                AddableDevices.Add(new AddOptionVm { Kind = "serial", Glyph = "\uEFE6", Label = "Barcode / MiFare-scanner (serieel)" });
                AddableDevices.Add(new AddOptionVm { Kind = "acr120", Glyph = "\uE1BB", Label = "ACR120 USB-lezer" });
            }
            if (!DrawerAdded)
            {
                AddableDevices.Add(new AddOptionVm { Kind = "drawer", Glyph = "\uE156", Label = "Kassalade (kassasturing)" });
            }
            if (!PrinterAdded)
            {
                AddableDevices.Add(new AddOptionVm { Kind = "printer", Glyph = "\uE8AD", Label = "Ticketprinter" });
            }
            // The eID option also requires ShowEid, so clubs outside BE never see it, even when
            // nothing is added.
            if (ShowEid && !EidAdded)
            {
                AddableDevices.Add(new AddOptionVm { Kind = "eid", Glyph = "\uEA67", Label = "eID-lezer" });
            }
            if (!ShopMasterAdded)
            {
                AddableDevices.Add(new AddOptionVm { Kind = "shopmaster", Glyph = "\uEF63", Label = "ShopMaster geldacceptor" });
            }
            if (!ClientScreenAdded)
            {
                AddableDevices.Add(new AddOptionVm { Kind = "clientscreen", Glyph = "\uE63B", Label = T.Get("lblCustomerDisplay") });
            }
            // Offered unconditionally because several terminals of this kind may exist side by
            // side.
            AddableDevices.Add(new AddOptionVm { Kind = "mollie", Glyph = "\uF17E", Label = "Mollie betaalterminal" });
            // Offered while at least one exclusive bank protocol is still unused. For example,
            // with ctep, ccv and pax rows present, banksys is still free and the entry stays; once
            // all four are used it disappears.
            if (BankProtocolsFree().Count > 0)
            {
                AddableDevices.Add(new AddOptionVm { Kind = "bankterminal", Glyph = "\uE8A1", Label = "Bankterminal (C-TEP / CCV / Banksys)" });
            }
            // Both properties are computed, so the view is told explicitly after the list and
            // flags change.
            OnPropertyChanged(nameof(NoneAddable));
            OnPropertyChanged(nameof(IsEmpty));
        }

        /// <summary>
        /// Dispatches on the kind string passed as the command parameter. A null or unknown kind
        /// leaves through the default branch before logging, closing the picker or refreshing.
        /// </summary>
        private void AddDevice(string kind)
        {
            switch (kind)
            {
                case "serial":
                    Acr120Added = false;   // één scanner-interface: serieel sluit ACR120 uit
                    SerialAdded = true;
                    break;
                case "acr120":
                    SerialAdded = false;
                    // Setting the port to "Geen" runs OnPortChanged, which clears ComPortBar;
                    // the "USB" write below must come after it or it would be overwritten.
                    Serial.SelectedPort = "Geen";
                    if (_cs != null)
                    {
                        _cs.ComPortBar = "USB";
                    }
                    Acr120Added = true;
                    break;
                case "drawer":
                    DrawerAdded = true;
                    break;
                case "printer":
                    // A row is created only when none exists yet. If rows are already there,
                    // adding just sets the flag. The new row takes the first installed printer, or
                    // null when none are installed, on the "Bar" station.
                    if (Printers.Count == 0)
                    {
                        AddPrinterRow(_printerOptions.FirstOrDefault(), "Bar");
                    }
                    PrinterAdded = true;
                    break;
                case "eid":
                    // Goes through the ConnectEid property so that the setter writes the ini value
                    // and logs.
                    ConnectEid = true;
                    EidAdded = true;
                    break;
                case "shopmaster":
                    ShopMasterAdded = true;
                    break;
                case "clientscreen":
                    // Persists whatever the client-screen selection currently shows. ScreenIdFor
                    // turns that text back into its index, or -1 when the text is not in the
                    // option list.
                    SaveClientScreen(ScreenIdFor(ClientScreen.SelectedPort));
                    ClientScreenAdded = true;
                    break;
                case "mollie":
                    // Terminals set no flag. Their visibility comes from the Terminals collection,
                    // which IsEmpty and HasTerminals read.
                    AddTerminalRow("mollie");
                    break;
                case "bankterminal":
                    // Takes the first free protocol in the fixed order ctep, ccv, pax, banksys.
                    // When none is free this passes null, and AddTerminalRow returns without
                    // adding a row.
                    AddTerminalRow(BankProtocolsFree().FirstOrDefault());
                    break;
                default:
                    return;
            }
            DebugLog.Info("hardware toegevoegd: " + kind, "Hardware");
            PickerOpen = false;
            // Runs after the flag has been set, so the newly added device drops out of the picker.
            RefreshAddable();
            // Nieuw Mollie-device: vraag meteen om de terminal.
            if (kind == "mollie")
            {
                // The new row is the last one because NewTerminalRow appends, so this opens the
                // terminal choice for exactly the row just created.
                PickMollieTerminal(Terminals.LastOrDefault());
            }
        }

        /// <summary>
        /// Undoes AddDevice per kind and resets the stored value where one exists. Terminal kinds
        /// have no case here: terminal rows remove themselves through their RemoveTerminal
        /// callback.
        /// </summary>
        private void RemoveDevice(string kind)
        {
            switch (kind)
            {
                case "serial":
                    // Setting the port through the device VM goes through its OnPortChanged
                    // callback, so the stored scanner port is rewritten as well.
                    Serial.SelectedPort = "Geen";
                    SerialAdded = false;
                    break;
                case "acr120":
                    if (_cs != null)
                    {
                        // The ACR120 is stored only as the "USB" marker in ComPortBar, not as a
                        // port selection, so the marker is cleared directly here.
                        _cs.ComPortBar = string.Empty;
                    }
                    Acr120Added = false;
                    break;
                case "drawer":
                    Drawer.SelectedPort = "Geen";
                    DrawerAdded = false;
                    break;
                case "printer":
                    // Removing all rows and then syncing writes empty strings to all three printer
                    // settings.
                    Printers.Clear();
                    SyncPrinterSetting();
                    PrinterAdded = false;
                    break;
                case "eid":
                    ConnectEid = false;
                    EidAdded = false;
                    break;
                case "shopmaster":
                    // Assigned through the property so the setter persists the empty URL. An empty
                    // URL also leaves _shopMasterAdded false on the next load.
                    ShopMasterUrl = string.Empty;
                    ShopMasterAdded = false;
                    break;
                case "clientscreen":
                    // -2 is the stored "none" value. SafeClientScreen also returns it when reading
                    // fails.
                    SaveClientScreen(-2);
                    ClientScreenAdded = false;
                    break;
                default:
                    return;
            }
            DebugLog.Info("hardware verwijderd: " + kind, "Hardware");
            RefreshAddable();
        }

        /// <summary>
        /// A null settings object switches the whole view model to preview mode with sample data.
        /// The steps below run in dependency order: option lists first, then devices and rows, then
        /// the added flags, and finally the commands and the first RefreshAddable.
        /// </summary>
        public HardwareViewModel(ClientSettings cs)
        {
            _cs = cs;
            bool preview = cs == null;

            // Safe turns any exception into null, which the ?? then replaces with the fallback
            // name.
            AppName = Safe(() => Assembly.GetEntryAssembly()?.GetName().Name) ?? "Club Desk";
            Version = "7.0.0.90";
            InstallPath = Safe(() => System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) ?? string.Empty;

            // Enumerated before Serial and Drawer are built, because both option lists are derived
            // from _ports.
            _ports = EnumPorts(preview);
            _printerOptions = EnumPrinters(preview);

            // eID hoort in BE: buiten BE wordt het hele veld weggelaten, niet alleen vergrijsd.
            try
            {
                // Any failure along the chain, for example an Application.Current of another type,
                // is caught below and hides the eID field.
                ShowEid = preview || string.Equals(((App)Application.Current)?.ConnectedUser?.CurrentClub?.CountryCode, "BE", StringComparison.OrdinalIgnoreCase);
            }
            catch { ShowEid = false; }

            // SafeBaud returns 0 on failure, and a baud of 0 produces an empty BaudSuffix below.
            int baud = preview ? 9600 : SafeBaud();

            string barPort = preview ? "COM3" : (_cs.ComPortBar ?? string.Empty);
            // The literal "USB", matched in any case, marks the ACR120 reader rather than a COM
            // port.
            bool usb = barPort.Equals("USB", StringComparison.OrdinalIgnoreCase);
            string serialShown = usb ? string.Empty : barPort;   // "USB" = ACR120; niet in de COM-lijst

            string drawerPort = preview ? "COM4" : (_cs.ComPortDrawerBar ?? string.Empty);

            // PortOptionsWithNone puts back a stored port that Windows no longer reports. For
            // example, a stored COM7 with only COM1 and COM3 present gives the list Geen, COM7,
            // COM1, COM3, so the saved value stays visible.
            Serial = new HwDeviceVm
            {
                Glyph = "\uEFE6",
                Title = "Barcode / MiFare-scanner",
                BaudSuffix = baud > 0 ? " · " + baud + " baud" : string.Empty,
                PortOptions = PortOptionsWithNone(_ports, serialShown),
            };
            // An empty value, which includes the USB case, is shown as "Geen".
            Serial.SelectedPort = string.IsNullOrEmpty(serialShown) ? "Geen" : serialShown;
            // The callback is attached only after the initial selection, so that assignment cannot
            // reach this callback.
            Serial.OnPortChanged = v =>
            {
                DebugLog.Info("serieel poort → '" + v + "'", "Hardware");
                if (_cs != null)
                {
                    // A null selection is stored as an empty string.
                    _cs.ComPortBar = v ?? string.Empty;
                }
            };

            // Kassalade hangt op een COM-poort of op de bonprinter.
            Drawer = new HwDeviceVm
            {
                Glyph = "\uE156",
                Title = "Kassalade (kassasturing)",
                PortOptions = DrawerOptions(drawerPort),
                ShowTest = true,
            };
            // A stored vendor code such as STAR2 is shown as its display name from DrawerVendors,
            // while a COM port is shown as it stands.
            Drawer.SelectedPort = string.IsNullOrEmpty(drawerPort) ? "Geen" : DrawerDisplay(drawerPort);
            Drawer.OnPortChanged = v =>
            {
                // Converts the chosen display text back to the value kept in ComPortDrawerBar
                // before logging and saving it.
                string stored = DrawerStored(v);
                DebugLog.Info("kassalade → '" + stored + "'", "Hardware");
                if (_cs != null)
                {
                    _cs.ComPortDrawerBar = stored;
                }
            };

            // Preview uses -1, the automatic entry. Outside preview, a failed read yields -2.
            int screenNow = preview ? -1 : SafeClientScreen();
            ClientScreen = new HwDeviceVm
            {
                Glyph = "\uE63B",
                Title = T.Get("lblCustomerDisplay"),
                PortOptions = ScreenOptions(screenNow),
            };
            // ScreenOptions must run first because ScreenText reads _screenOptions. A stored -2 is
            // shown as the automatic entry (-1), which is always the first option.
            ClientScreen.SelectedPort = ScreenText(screenNow > -2 ? screenNow : -1);
            ClientScreen.OnPortChanged = v => SaveClientScreen(ScreenIdFor(v));

            // Fills _pointOptions, which the next lines search by id.
            CheckInPointOptions = PointOptions(preview);
            int point = preview ? 7 : SafeCheckInPoint();
            // For a missing id, FirstOrDefault on KeyValuePair returns a default pair whose Value
            // is null, and that null is what the check below detects.
            _checkInPoint = _pointOptions.FirstOrDefault(o => o.Key == point).Value;
            if (_checkInPoint == null)
            {
                // Een id dat in de lijst niet voorkomt (uitgeschakeld, andere club): tonen, niets herschrijven.
                _pointOptions.Add(new KeyValuePair<int, string>(point, T.Get("lblCheckinPoint") + " " + point));
                CheckInPointOptions = _pointOptions.Select(o => o.Value).ToList();
                // Assigned to the backing field rather than the property, so nothing is written
                // back during loading.
                _checkInPoint = CheckInPointOptions.Last();
            }

            try
            {
                // On in preview. Outside preview, a failing read turns it off.
                _scanChecksIn = preview || _cs.ClubDeskScanChecksIn;
            }
            catch { _scanChecksIn = false; }

            // Printers zijn per station in de ini.
            string barNow = (preview ? "EPSON TM-T20III (USB)" : _cs.BarTicketPrinter) ?? string.Empty;
            // Both helpers return an empty string when the read fails, so those stations simply
            // get no row.
            string reservationNow = preview ? "EPSON TM-m30 (LAN)" : SafeReservationPrinter();
            string invoiceNow = preview ? "HP LaserJet M404 (A4)" : SafeInvoicePrinter();

            // Rijen alleen voor wat opgeslagen is: printerloze clubs zien geen spookrij.
            if (!string.IsNullOrEmpty(barNow))
            {
                // The station names "Bar", "Reservatie" and "A4" must match those in
                // SyncPrinterSetting. All three values are read before any row is added because
                // every AddPrinterRow syncs all three settings from the rows present so far.
                AddPrinterRow(barNow, "Bar");
            }
            if (!string.IsNullOrEmpty(reservationNow))
            {
                AddPrinterRow(reservationNow, "Reservatie");
            }
            if (!string.IsNullOrEmpty(invoiceNow))
            {
                AddPrinterRow(invoiceNow, "A4");
            }

            // eID-kaartlezer. Standaard uit.
            try
            {
                // Off in preview, and off when reading fails.
                _connectEid = !preview && _cs.ConnectEid;
            }
            catch { _connectEid = false; }

            // Shopmaster = geldacceptor-gateway.
            _shopMasterUrl = preview ? "http://192.168.1.50:8080/asmp" : (SafeShopMasterUrl() ?? string.Empty);

            // Mollie: clubinstelling als terugval wanneer dit station geen terminal heeft.
            _mollieClubFallback = preview ? string.Empty : SafeMollieClubParameter();

            // Runs after _mollieClubFallback is set, because RefreshTerminalState announces
            // ShowMollieClubFallback, which depends on it.
            LoadTerminals(preview);

            // Filled before the flags below, because IsEmpty reads HasReaders.
            foreach (ReaderVm r in EnumReaders(preview))
            {
                Readers.Add(r);
            }

            try
            {
                // The setting is stored inverted, as disabled. On in preview, and on when reading
                // fails.
                _smartcardEnabled = preview || !_cs.SmartcardReaderDisabled;
            }
            catch { _smartcardEnabled = true; }

            try
            {
                _serialDecimalUid = !preview && _cs.SerialDecimalUid;
            }
            catch { _serialDecimalUid = false; }

            // Wat hierboven blijkt opgeslagen staat verschijnt meteen onder "Toegevoegd".
            _serialAdded = preview || (!usb && !string.IsNullOrEmpty(serialShown));
            // The "USB" marker in ComPortBar means an ACR120 reader was configured. A serial port
            // and USB exclude each other here, matching the single scanner slot.
            _acr120Added = usb;
            _drawerAdded = preview || !string.IsNullOrEmpty(drawerPort);
            // Printers counts as added exactly when the loading above created at least one row.
            _printerAdded = Printers.Count > 0;
            // Enkel wanneer het eID-veld ook getoond wordt: andere clubs verbergen het en hebben niets toegevoegd.
            _eidAdded = ShowEid && _connectEid;
            _shopMasterAdded = !string.IsNullOrWhiteSpace(_shopMasterUrl);
            _clientScreenAdded = preview || screenNow > -2;   // "geen" (-2) staat niet op scherm

            // Adds another "Bar" row with the first installed printer. It does not touch
            // PrinterAdded, which AddDevice or the loaded rows have already set.
            AddPrinterCommand = new RelayCommand(() => AddPrinterRow(_printerOptions.FirstOrDefault(), "Bar"));
            // Ignores anything that is not a printer row. Removing the last row clears the flag
            // and offers the printer in the picker again.
            RemovePrinterCommand = new RelayCommand(o =>
            {
                if (!(o is PrinterRowVm vm))
                {
                    return;
                }
                Printers.Remove(vm);
                SyncPrinterSetting();
                if (Printers.Count == 0)
                {
                    PrinterAdded = false;
                    RefreshAddable();
                }
            });
            // The as-cast yields null for a non-string parameter, which the default branch of the
            // switch ignores.
            AddDeviceCommand = new RelayCommand(o => AddDevice(o as string));
            RemoveDeviceCommand = new RelayCommand(o => RemoveDevice(o as string));
            DebugLog.Info("hardware-init: scanner '" + barPort + "' · lade '" + drawerPort + "' · printer '" + (preview ? "?" : _cs.BarTicketPrinter) + "' · " + baud + " baud", "Hardware");
            // First build of the picker, after all added flags and terminal rows are known.
            RefreshAddable();
        }

        /// <summary>Alleen in BE wordt het eID-veld getoond.</summary>
        public bool ShowEid { get; }

        /// <summary>eID-kaartlezer aan/uit; bewaard in de ini.</summary>
        public bool ConnectEid
        {
            get => _connectEid;
            set
            {
                // Set returns false for an unchanged value, so neither logging nor writing happens
                // then.
                if (!Set(ref _connectEid, value))
                {
                    return;
                }
                DebugLog.Info("eID-kaartlezer → " + value, "Hardware");
                if (_cs != null)
                {
                    _cs.ConnectEid = value;
                }
            }
        }

        /// <summary>
        /// Readers is filled only in the constructor, so this stays fixed for the lifetime of the
        /// view model.
        /// </summary>
        public bool HasReaders => Readers.Count > 0;

        /// <summary>Minstens één contactloze lezer gevonden.</summary>
        public bool HasContactless => Readers.Any(r => r.IsContactless);

        /// <summary>Uit = RFID/chipkaartlezer (smartcard-api) niet aanspreken.</summary>
        public bool SmartcardEnabled
        {
            get => _smartcardEnabled;
            set
            {
                if (!Set(ref _smartcardEnabled, value))
                {
                    return;
                }
                DebugLog.Info("RFID-kaartlezer → " + value, "Hardware");
                if (_cs != null)
                {
                    // Stored inverted: enabling writes SmartcardReaderDisabled = false.
                    _cs.SmartcardReaderDisabled = !value;
                }
            }
        }

        /// <summary>Seriële scanner: het kaartnummer decimaal in plaats van hex.</summary>
        public bool SerialDecimalUid
        {
            get => _serialDecimalUid;
            set
            {
                if (!Set(ref _serialDecimalUid, value))
                {
                    return;
                }
                DebugLog.Info("serieel decimaal kaartnummer → " + value, "Hardware");
                if (_cs != null)
                {
                    // Written directly to the settings, without the logging wrapper that the
                    // check-in and screen writes use.
                    _cs.SerialDecimalUid = value;
                }
            }
        }

        /// <summary>
        ///     Het klantenscherm: index in Screen.AllScreens, -1 = automatisch, -2 = geen;
        ///     bewaard als ClubDeskClientScreenId.
        /// </summary>
        public HwDeviceVm ClientScreen { get; }

        /// <summary>Pseudo-monitorindex per optie: -1 (automatisch/primair), 0..n de aansluitingen, -2 (geen).</summary>
        private readonly List<KeyValuePair<int, string>> _screenOptions = new List<KeyValuePair<int, string>>();

        /// <summary>
        /// Rebuilds _screenOptions, which ScreenText and ScreenIdFor read. With two screens, for
        /// example, the pairs are -1 automatic, then 0 and 1 with the translated screen label, the
        /// resolution and a main-screen suffix on the primary one.
        /// </summary>
        private List<string> ScreenOptions(int current)
        {
            _screenOptions.Clear();
            _screenOptions.Add(new KeyValuePair<int, string>(-1, T.Get("lblAutomaticClubSetting")));
            System.Windows.Forms.Screen[] screens;
            try
            {
                screens = System.Windows.Forms.Screen.AllScreens;
            }
            catch
            {
                // If screens cannot be enumerated, only the automatic entry remains.
                screens = new System.Windows.Forms.Screen[0];
            }
            for (int i = 0; i < screens.Length; i++)
            {
                System.Drawing.Rectangle bounds = screens[i].Bounds;
                // The label shows the index plus one, so index 0 is presented as screen 1.
                string text = T.Get("lblScreenN").Replace("{0}", (i + 1).ToString()) + " · "
                    + bounds.Width + " × " + bounds.Height;
                if (screens[i].Primary)
                {
                    text = text + " (" + T.Get("lblMainScreen") + ")";
                }
                _screenOptions.Add(new KeyValuePair<int, string>(i, text));
            }
            // Een opgeslagen aansluiting die nu niet is aangekoppeld blijft zichtbaar staan (niets overschrijven).
            if (current >= screens.Length)
            {
                _screenOptions.Add(new KeyValuePair<int, string>(current, T.Get("lblScreenN").Replace("{0}", (current + 1).ToString()) + " (" + T.Get("lblScreenNotConnected") + ")"));
            }
            return _screenOptions.Select(o => o.Value).ToList();
        }

        /// <summary>
        /// An id that is not in the list, such as -2, falls back to entry 0, the automatic option,
        /// which ScreenOptions always adds first.
        /// </summary>
        private string ScreenText(int id)
        {
            string text = _screenOptions.FirstOrDefault(o => o.Key == id).Value;
            return text ?? _screenOptions[0].Value;
        }

        /// <summary>
        /// Text that is not in the list, including null, maps to -1, automatic.
        /// </summary>
        private int ScreenIdFor(string text)
        {
            var hit = _screenOptions.FirstOrDefault(o => o.Value == text);
            return hit.Value == null ? -1 : _screenOptions.First(o => o.Value == text).Key;
        }

        /// <summary>
        /// In preview it only logs. Otherwise the write goes through the logging Set wrapper, and
        /// CustomerDisplay.Apply runs whether or not that write succeeded.
        /// </summary>
        private void SaveClientScreen(int id)
        {
            DebugLog.Info("klantenscherm → " + id, "Hardware");
            if (_cs == null)
            {
                return;
            }
            Set(() => _cs.ClubDeskClientScreenId = id);
            CustomerDisplay.Apply();
        }

        /// <summary>
        /// A failing read yields -2, which the constructor treats as not added and shows as
        /// automatic.
        /// </summary>
        private int SafeClientScreen()
        {
            try
            {
                return _cs.ClubDeskClientScreenId;
            }
            catch { return -2; }
        }

        // --- Check-in punt ------------------------------------------------------------------

        public List<string> CheckInPointOptions { get; private set; }
        /// <summary>
        /// Holds the display text of the chosen point, not its id. The id is looked up in
        /// _pointOptions when needed.
        /// </summary>
        private string _checkInPoint;

        /// <summary>
        /// Id and label pairs in the same order as CheckInPointOptions. Labels are made unique in
        /// PointOptions so that text lookups resolve to one id.
        /// </summary>
        private readonly List<KeyValuePair<int, string>> _pointOptions = new List<KeyValuePair<int, string>>();

        /// <summary>De check-in-punten (klantenschermen van de club), op naam gesorteerd. Voorbeeldmodus: vaste lijst.</summary>
        private List<string> PointOptions(bool preview)
        {
            // Preview has the two fixed ids 3 and 7, and the constructor selects 7 in preview.
            _pointOptions.Clear();
            if (preview)
            {
                _pointOptions.Add(new KeyValuePair<int, string>(3, "Receptie Petite-Ile"));
                _pointOptions.Add(new KeyValuePair<int, string>(7, "Receptie Hall9"));
            }
            else
            {
                try
                {
                    var displays = ((App)Application.Current)?.ConnectedUser?.ClientDisplays;
                    // Sorted by description, ignoring case. A null user or display list yields no
                    // points, and a failure is logged below.
                    foreach (var d in displays?.OrderBy(x => x.Description, StringComparer.CurrentCultureIgnoreCase) ?? Enumerable.Empty<ClientDisplay>())
                    {
                        // A blank description is replaced by the id so that the entry still has a
                        // label.
                        _pointOptions.Add(new KeyValuePair<int, string>(d.Id, string.IsNullOrWhiteSpace(d.Description) ? d.Id.ToString() : d.Description.Trim()));
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("check-in punten laden mislukt: " + ex.Message, "Hardware");
                }
            }
            // Gelijknamige punten blijven apart zichtbaar: het id achter de naam.
            var dubbel = _pointOptions.GroupBy(o => o.Value).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            for (int i = 0; i < _pointOptions.Count; i++)
            {
                if (dubbel.Contains(_pointOptions[i].Value))
                {
                    _pointOptions[i] = new KeyValuePair<int, string>(_pointOptions[i].Key, _pointOptions[i].Value + " (" + _pointOptions[i].Key + ")");
                }
            }
            return _pointOptions.Select(o => o.Value).ToList();
        }

        /// <summary>
        /// Returns 3 when the read fails.
        /// </summary>
        private int SafeCheckInPoint()
        {
            try
            {
                return _cs.ClubDeskCheckInPointId;
            }
            catch { return 3; }
        }

        public string CheckInPoint
        {
            get => _checkInPoint;
            set
            {
                // A null value from the binding, or an unchanged value, does nothing.
                if (value == null || !Set(ref _checkInPoint, value))
                {
                    return;
                }
                // When the text is not found, the default pair's Key is 0, so the id <= 0 check
                // below stops without saving.
                int id = _pointOptions.FirstOrDefault(o => o.Value == value).Key;
                if (id <= 0)
                {
                    return;   // preview / niets opgehaald: niets vastleggen
                }
                DebugLog.Info("check-in punt → " + id, "Hardware");
                if (_cs != null)
                {
                    // The write is wrapped so that a failure is only logged. Reload runs only when
                    // settings exist.
                    Set(() => _cs.ClubDeskCheckInPointId = id);
                    CustomerDisplay.Reload();   // opgeslagen keuze toont het scherm direct
                }
            }
        }

        private bool _scanChecksIn;

        /// <summary>Een scan checkt in i.p.v. een lid te openen.</summary>
        public bool ScanChecksIn
        {
            get => _scanChecksIn;
            set
            {
                if (!Set(ref _scanChecksIn, value))
                {
                    return;
                }
                DebugLog.Info("scan = inchecken → " + value, "Hardware");
                if (_cs != null)
                {
                    // Goes through the logging wrapper, unlike the eID and smartcard setters.
                    Set(() => _cs.ClubDeskScanChecksIn = value);
                }
            }
        }

        // --- Shopmaster ---------------------------------------------------------------------

        private string _shopMasterUrl;

        public string ShopMasterUrl
        {
            get => _shopMasterUrl;
            set
            {
                if (!Set(ref _shopMasterUrl, value))
                {
                    return;
                }
                DebugLog.Info("ShopMaster-URL → '" + value + "'", "Hardware");
                if (_cs != null)
                {
                    // A null URL is stored as an empty string.
                    _cs.ShopMasterUrl = value ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Any read failure yields an empty URL, which the constructor treats as not added.
        /// </summary>
        private string SafeShopMasterUrl()
        {
            try
            {
                return _cs.ShopMasterUrl ?? string.Empty;
            }
            catch { return string.Empty; }
        }

        // --- betaalterminals ----------------------------------------------------------------

        public ObservableCollection<TerminalRowVm> Terminals { get; } = new ObservableCollection<TerminalRowVm>();

        /// <summary>De Mollie-terminal uit de clubinstellingen (parameter mollie_terminal_id).</summary>
        private string _mollieClubFallback = string.Empty;

        /// <summary>Er is minstens één betaalterminal.</summary>
        public bool HasTerminals => Terminals.Count > 0;

        /// <summary>Geen terminal op dit station maar wel een clubinstelling: toon dat die gebruikt wordt.</summary>
        public bool ShowMollieClubFallback => Terminals.Count == 0 && !string.IsNullOrWhiteSpace(_mollieClubFallback);

        /// <summary>
        /// Only meaningful while ShowMollieClubFallback is true, that is, with no terminals on this
        /// station and a non-blank club value.
        /// </summary>
        public string MollieClubFallbackText => "Clubinstelling wordt gebruikt: " + _mollieClubFallback;

        public bool ShowMultiTerminalHint => Terminals.Count > 1;

        /// <summary>
        /// Preview uses two sample definitions. Otherwise the definitions come from
        /// PaymentTerminals.Load, and every row receives the same master label computed once here.
        /// </summary>
        private void LoadTerminals(bool preview)
        {
            List<PaymentTerminalDef> defs = preview
                ? new List<PaymentTerminalDef>
                {
                    new PaymentTerminalDef { Kind = "mollie", Value = "term_PLACEHOLDER", Label = "Kassa bar" },
                    new PaymentTerminalDef { Kind = "ccv", Value = "192.168.1.60", Label = "Onthaal A35" },
                }
                : PaymentTerminals.Load(_cs);
            // Preview passes "0", and a failed read passes an empty string. Both map to the
            // neutral label.
            string master = MasterLabel(preview ? "0" : (Safe(() => _cs.BankTerminalMaster) ?? string.Empty));
            foreach (PaymentTerminalDef def in defs)
            {
                NewTerminalRow(def, master);
            }
            RefreshTerminalState();
        }

        /// <summary>
        /// Builds a terminal row, appends it and wires its callbacks. The ticket text is the same
        /// for every row and depends on CtepTicketByPos: a failed read counts as the terminal
        /// printing the ticket.
        /// </summary>
        private TerminalRowVm NewTerminalRow(PaymentTerminalDef def, string master)
        {
            bool bonPrinter = Safe(() => _cs != null && _cs.CtepTicketByPos ? "pos" : string.Empty) == "pos";
            var row = new TerminalRowVm(RemoveTerminal)
            {
                Kind = def.Kind,
                Value = def.Value ?? string.Empty,
                Label = def.Label ?? string.Empty,
                Master = master,
                Ticket = bonPrinter ? "Klantticket: kassa drukt af" : "Klantticket: terminal drukt af",
            };
            // Storing the label as Description lets PickMollieTerminal recognise a label that was
            // filled in automatically.
            if (row.IsMollie)
            {
                row.Description = def.Label ?? string.Empty;
            }
            // The row's initial properties are set before any callback is attached, so building it
            // triggers no persistence.
            Terminals.Add(row);
            // Any change to a row saves the whole terminal list, not just that row.
            row.OnChanged = _ => PersistTerminals();
            row.OnPick = PickMollieTerminal;
            row.OnMasterChanged = v =>
            {
                if (_cs != null)
                {
                    // Translates the chosen label back to "0", "1" or "2" before storing it.
                    Set(() => _cs.BankTerminalMaster = MasterValue(v));
                }
            };
            row.OnTicketChanged = v =>
            {
                if (_cs != null)
                {
                    // Compared against the exact ticket text assigned above. Changing one string
                    // without the other would always store false.
                    Set(() => _cs.CtepTicketByPos = v == "Klantticket: kassa drukt af");
                }
            };
            return row;
        }

        private void AddTerminalRow(string kind)
        {
            // A null kind comes from AddDevice when no bank protocol is free, and nothing is added
            // then.
            if (kind == null)
            {
                return;
            }
            // Master nog niet vastgelegd en er komt een C-TEP-terminal bij: "0" expliciet vastleggen.
            string master = MasterLabel(Safe(() => _cs?.BankTerminalMaster) ?? string.Empty);
            // Any stored master other than "1" or "2", including an empty or unreadable value,
            // counts as neutral. For a new ctep row, "0" is then written explicitly.
            if (kind == "ctep" && master == MasterNeutral && _cs != null)
            {
                Set(() => _cs.BankTerminalMaster = "0");
            }
            // The definition carries only Kind, so Value and Label start as empty strings.
            NewTerminalRow(new PaymentTerminalDef { Kind = kind }, master);
            RefreshTerminalState();
            // Saves the list with the new row. PersistTerminals refreshes the state once more
            // afterwards.
            PersistTerminals();
        }

        private void RemoveTerminal(TerminalRowVm row)
        {
            // Remove returns false for a row that is not in the collection, and such a call is
            // ignored.
            if (row == null || !Terminals.Remove(row))
            {
                return;
            }
            DebugLog.Info("betaalterminal verwijderd: " + row.Protocol + " '" + row.Value + "'", "Hardware");
            RefreshTerminalState();
            PersistTerminals();
            // Removing a bank row frees its protocol, so the bank-terminal entry may reappear in
            // the picker.
            RefreshAddable();
        }

        /// <summary>
        /// Saves every row through ToDef and then refreshes the derived state. In preview only the
        /// refresh happens.
        /// </summary>
        private void PersistTerminals()
        {
            if (_cs != null)
            {
                PaymentTerminals.Save(_cs, Terminals.Select(r => r.ToDef()));
            }
            RefreshTerminalState();
        }

        /// <summary>Banken zijn elkaars alternatief: één per protocol. Toegevoegd = niet meer in de keuzelijsten.</summary>
        private List<string> BankProtocolsFree() => BankProtocolsFor(null);

        /// <summary>Wat deze regel mag kiezen: zijn eigen keuze plus wat nog vrij is.</summary>
        private List<string> BankProtocolsFor(TerminalRowVm row)
        {
            // Alleen exclusieve protocollen tellen: een bank mag naast Mollie blijven.
            var used = Terminals.Where(r => r != row && PaymentTerminals.IsExclusive(r.Kind)).Select(r => r.Kind).ToList();
            // The fixed order sets both the option order and which protocol AddDevice picks first.
            // For example, with a ctep and a ccv row, and assuming both kinds count as exclusive,
            // the ccv row's list is ccv, pax, banksys, because the row's own kind is excluded from
            // "used".
            var free = new List<string>();
            foreach (string kind in new[] { "ctep", "ccv", "pax", "banksys" })
            {
                if (!used.Contains(kind))
                {
                    free.Add(kind);
                }
            }
            // A row whose kind is not free, for example one of two loaded ctep rows or a
            // non-listed kind, gets that kind put at the front, so its current choice stays
            // selectable.
            if (row != null && !free.Contains(row.Kind))
            {
                free.Insert(0, row.Kind);
            }
            return free;
        }

        /// <summary>
        /// Recomputes every row's protocol list, because one row's choice changes what the others
        /// may pick, and then announces all terminal-dependent properties.
        /// </summary>
        private void RefreshTerminalState()
        {
            foreach (TerminalRowVm row in Terminals)
            {
                // Terminal rows of kind mollie are locked to a single option. Bank rows get their
                // allowed kinds converted to labels through LabelForKind.
                row.ProtocolOptions = row.IsMollie ? new List<string> { "Mollie" } : BankProtocolsFor(row).Select(TerminalRowVm.LabelForKind).ToList();
            }
            OnPropertyChanged(nameof(HasTerminals));
            OnPropertyChanged(nameof(ShowMollieClubFallback));
            OnPropertyChanged(nameof(ShowMultiTerminalHint));
            // IsEmpty also counts terminals, so it is re-raised here.
            RaiseListState();
        }

        /// <summary>Mollie-terminal kiezen via de view ("term_…"). Het naamveld neemt de omschrijving
        /// alleen over als het leeg was of nog de vorige omschrijving droeg.</summary>
        private void PickMollieTerminal(TerminalRowVm row)
        {
            // Only rows of kind mollie can be picked this way.
            if (row == null || !row.IsMollie)
            {
                return;
            }
            DebugLog.Method("huidige terminal '" + row.Value + "'");
            // Without a picker supplied by the view, nothing happens.
            if (RequestMolliePick == null)
            {
                return;
            }
            // The current id is passed so that the picker can preselect it. A null value is passed
            // as an empty string.
            var pick = RequestMolliePick(row.Value ?? string.Empty);
            if (pick == null || string.IsNullOrWhiteSpace(pick.Id))
            {
                return;   // Annuleer of geen keuze: het ID-veld blijft zoals het was
            }
            // Naam/omschrijving vult zich alleen als die leeg is of nog op de vorige automatische
            // omschrijving staat — niet op een tekst die de gebruiker zelf intikte.
            bool labelOpEerste = string.IsNullOrWhiteSpace(row.Label) || row.Label == (row.Description ?? string.Empty);
            row.Description = pick.Description ?? string.Empty;
            if (labelOpEerste)
            {
                row.Label = row.Description;
            }
            // The chosen id is stored trimmed.
            row.Value = pick.Id.Trim();
            RefreshTerminalState();
            RefreshAddable();
        }

        /// <summary>
        /// Reads the club parameter through the connected user. Any failure, or a missing user,
        /// yields an empty string.
        /// </summary>
        private static string SafeMollieClubParameter()
        {
            try
            {
                var user = ((App)Application.Current)?.ConnectedUser;
                return (user?.GetParameterValue("mollie_terminal_id", 0) ?? string.Empty).Trim();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>Wie de bankterminal aanstuurt: niet vastgelegd ("0"), enkel TorveNo ("1") of enkel Club Desk ("2").</summary>
        private const string MasterNeutral = "Niet vastgelegd";
        /// <summary>
        /// These labels are compared by exact text in MasterValue, so they double as the
        /// stored-value mapping.
        /// </summary>
        private const string MasterTorveNo = "Alleen TorveNo.exe";
        private const string MasterClubDesk = "Alleen Club Desk";

        /// <summary>
        /// The raw value is trimmed first, so " 1 " maps to the second label. Null, empty, "0" and
        /// any other text map to the neutral label.
        /// </summary>
        private static string MasterLabel(string raw)
        {
            switch ((raw ?? string.Empty).Trim())
            {
                case "1": return MasterTorveNo;
                case "2": return MasterClubDesk;
                default: return MasterNeutral;
            }
        }

        /// <summary>
        /// The inverse of MasterLabel. Any label it does not recognise becomes "0".
        /// </summary>
        private static string MasterValue(string label)
        {
            if (label == MasterTorveNo)
            {
                return "1";
            }
            if (label == MasterClubDesk)
            {
                return "2";
            }
            return "0";
        }

        /// <summary>
        /// Runs a settings write and only logs an exception, so a failing ini write never
        /// interrupts the UI.
        /// </summary>
        private static void Set(Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("ini schrijven mislukt: " + ex.Message, "Hardware");
            }
        }

        // --- kaartlezers --------------------------------------------------------------------

        /// <summary>
        ///     De aangesloten kaartlezers via de smartcard-api, per toestel ontdubbeld.
        ///     Voorbeeldmodus: voorbeeldlijst.
        /// </summary>
        private static List<ReaderVm> EnumReaders(bool preview)
        {
            // Preview returns a single contactless sample reader.
            if (preview)
            {
                return new List<ReaderVm> { new ReaderVm { Name = "ACS ACR122U PICC Interface", IsContactless = true } };
            }
            var found = new List<ReaderVm>();
            try
            {
                // Any failure of the smartcard API leaves the list empty, and this is only logged.
                var native = new Drabezo.Utilities.SmartCard.CardNative();
                string[] readers = native.ListReaders();
                if (readers != null)
                {
                    foreach (string r in readers)
                    {
                        if (!string.IsNullOrWhiteSpace(r))
                        {
                            // Blank names are skipped and the others are stored trimmed.
                            found.Add(new ReaderVm { Name = r.Trim(), IsContactless = IsContactless(r) });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Geen smartcard-dienst: een lege lijst is dan juist.
                DebugLog.Warn("kaartlezers uitlezen mislukt: " + ex.Message, "Hardware");
            }
            List<ReaderVm> apparaten = DedupeByDevice(found);
            DebugLog.Info("kaartlezers: " + (apparaten.Count == 0 ? "geen" : string.Join(", ", apparaten.Select(r => r.Name))), "Hardware");
            return apparaten;
        }

        /// <summary>
        ///     Een leesapparaat kan in Windows meermaals voorkomen: een contactlezer en een
        ///     contactloze lezer (… PICC) voor hetzelfde toestel. Eén apparaat per toestel,
        ///     met bij voorkeur de contactloze naam.
        /// </summary>
        private static List<ReaderVm> DedupeByDevice(List<ReaderVm> readers)
        {
            // Keeps the order of first appearance. For example, "X ICC 0" followed by "X PICC 0"
            // yields one entry named "X PICC 0" marked contactless.
            var result = new List<ReaderVm>();
            var byDevice = new Dictionary<string, ReaderVm>(StringComparer.OrdinalIgnoreCase);
            foreach (ReaderVm r in readers)
            {
                string key = DeviceKey(r.Name);
                if (byDevice.TryGetValue(key, out ReaderVm existing))
                {
                    if (r.IsContactless && !existing.IsContactless)
                    {
                        existing.Name = r.Name;
                        existing.IsContactless = true;
                    }
                    continue;
                }
                // A new object is stored, so renaming it never changes the caller's list.
                var vm = new ReaderVm { Name = r.Name, IsContactless = r.IsContactless };
                byDevice[key] = vm;
                result.Add(vm);
            }
            return result;
        }

        /// <summary>De naam zonder het lees-deel: "ACS ACR122U PICC Interface 0" en "… CL Reader" zijn één apparaat.</summary>
        private static string DeviceKey(string name)
        {
            // Upper-cases the name and, for each marker, cuts the key at that marker unless it
            // sits at the very start. "ACS ACR122U PICC Interface 0" becomes "ACS ACR122U ".
            string key = (name ?? string.Empty).ToUpperInvariant();
            foreach (string deel in new[] { "PICC", "CONTACTLESS", "ICC", "SAM" })
            {
                int pos = key.IndexOf(deel, StringComparison.Ordinal);
                if (pos > 0)
                {
                    key = key.Substring(0, pos);
                }
            }
            // Collapses runs of spaces and trims, so names that differ only in spacing get the
            // same key.
            return string.Join(" ", key.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        ///     Uit de naam: PICC/contactloos = contactloos, ICC/SAM = contact; anders op het modelnummer.
        /// </summary>
        private static bool IsContactless(string name)
        {
            // PICC is tested before ICC because "PICC" contains "ICC". Names with neither marker
            // count as contactless only when they contain one of the three listed digit groups.
            string n = (name ?? string.Empty).ToUpperInvariant();
            if (n.Contains("PICC") || n.Contains("CONTACTLESS"))
            {
                return true;
            }
            if (n.Contains("ICC") || n.Contains("SAM"))
            {
                return false;
            }
            return n.Contains("122") || n.Contains("125") || n.Contains("128");
        }

        /// <summary>
        /// Stored network printers are split into address, width and protocol. Their option list is
        /// built without the stored string, so only the network entry represents them.
        /// </summary>
        private void AddPrinterRow(string printer, string station)
        {
            bool ip = IpTicketPrinter.IsIp(printer);
            bool is58mm = false, star = false;
            string ipAddress = ip ? IpTicketPrinter.StripPrefix(printer, out is58mm, out star) : string.Empty;
            var h = new PrinterRowVm
            {
                PrinterOptions = PrinterOptionsWithIp(ip ? null : printer),
                Printer = ip ? "Netwerkprinter (IP-adres)" : printer,
                IpText = ipAddress,
                Station = station,
            };
            if (ip)
            {
                // The is58mm flag from StripPrefix selects 58 mm and its absence 80 mm, as the code
                // maps it.
                h.IpWidth = is58mm ? "58 mm" : "80 mm";
                // The star flag selects the Star protocol label, and otherwise ESC/POS is used.
                h.IpProtocol = star ? "Star (TSP100/TSP650)" : "ESC/POS";
            }
            Printers.Add(h);
            // The callback is attached after the initial values are set, then all three printer
            // settings are synced, including this new row.
            h.OnChanged = PersistPrinter;
            SyncPrinterSetting();
        }

        /// <summary>
        /// A copy of the installed printers, with the current printer put first if missing and the
        /// network entry appended once.
        /// </summary>
        private List<string> PrinterOptionsWithIp(string current)
        {
            List<string> options = WithCurrent(_printerOptions, current);
            if (!options.Contains("Netwerkprinter (IP-adres)"))
            {
                options.Add("Netwerkprinter (IP-adres)");
            }
            return options;
        }

        /// <summary>Rij gewijzigd: de printer-instellingen bijwerken.</summary>
        private void PersistPrinter(PrinterRowVm r)
        {
            // Logs null-safely, so a null row only produces empty text before the sync.
            DebugLog.Method("station " + r?.Station + " · printer '" + r?.Printer + "'");
            SyncPrinterSetting();
        }

        /// <summary>De BarTicketPrinter-/ReservationPrinter-/InvoicePrinter-setting volgt de eerste ingevulde rij per station.</summary>
        private void SyncPrinterSetting()
        {
            // Only the first row per station with a non-empty EffectivePrinter counts. For
            // example, with two "Bar" rows, one empty and one set, the set one is stored. A
            // station without any row gets an empty string.
            if (_cs == null)
            {
                return;
            }
            PrinterRowVm bar = Printers.FirstOrDefault(p => p.Station == "Bar" && !string.IsNullOrEmpty(p.EffectivePrinter));
            // This write is not wrapped. The reservation and invoice writes below swallow any
            // exception.
            _cs.BarTicketPrinter = bar?.EffectivePrinter ?? string.Empty;
            PrinterRowVm reservation = Printers.FirstOrDefault(p => p.Station == "Reservatie" && !string.IsNullOrEmpty(p.EffectivePrinter));
            try
            {
                _cs.ReservationPrinter = reservation?.EffectivePrinter ?? string.Empty;
            }
            catch { }
            PrinterRowVm invoice = Printers.FirstOrDefault(p => p.Station == "A4" && !string.IsNullOrEmpty(p.EffectivePrinter));
            try
            {
                _cs.InvoicePrinter = invoice?.EffectivePrinter ?? string.Empty;
            }
            catch { }
        }

        private string SafeInvoicePrinter()
        {
            // Returns an empty string if the read fails or returns null.
            return Safe(() => _cs.InvoicePrinter) ?? string.Empty;
        }

        private string SafeReservationPrinter()
        {
            return Safe(() => _cs.ReservationPrinter) ?? string.Empty;
        }

        /// <summary>
        /// Preview returns three fixed port names.
        /// </summary>
        private static List<string> EnumPorts(bool preview)
        {
            if (preview)
            {
                return new List<string> { "COM1", "COM3", "COM4" };
            }
            var found = new List<string>();
            try
            {
                // Sorted as plain strings, so "COM10" comes before "COM2".
                found.AddRange(System.IO.Ports.SerialPort.GetPortNames().Distinct().OrderBy(p => p));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("COM-poorten uitlezen mislukt: " + ex.Message, "Hardware");
            }
            DebugLog.Info("COM-poorten: " + (found.Count == 0 ? "geen" : string.Join(", ", found)), "Hardware");
            return found;
        }

        /// <summary>
        /// Keeps the order in which Windows lists the installed printers. Preview returns three
        /// fixed names.
        /// </summary>
        private static List<string> EnumPrinters(bool preview)
        {
            if (preview)
            {
                return new List<string> { "EPSON TM-T20III (USB)", "EPSON TM-m30 (LAN)", "Microsoft Print to PDF" };
            }
            var found = new List<string>();
            try
            {
                foreach (string name in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                {
                    found.Add(name);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("printers uitlezen mislukt: " + ex.Message, "Hardware");
            }
            DebugLog.Info("printers: " + (found.Count == 0 ? "geen" : string.Join(", ", found)), "Hardware");
            return found;
        }

        /// <summary>
        ///     Lade via de bonprinter: weergavenaam en de waarde die in ComPortDrawerBar bewaard wordt.
        /// </summary>
        private static readonly (string Name, string Ini)[] DrawerVendors = new[]
        {
            ("Bonprinter · Epson / ESC-POS", "EPSON"),
            ("Bonprinter · ESC-POS (pin 5)", "EPSON2"),
            ("Bonprinter · Citizen (lange puls)", "CITIZEN"),
            ("Bonprinter · Star", "STAR"),
            ("Bonprinter · Star (lade 2)", "STAR2"),
        };

        /// <summary>
        /// Matches the trimmed value against the vendor codes, ignoring case. A non-matching value,
        /// such as a COM port, is returned untouched.
        /// </summary>
        private static string DrawerDisplay(string stored)
        {
            string key = (stored ?? string.Empty).Trim();
            foreach (var v in DrawerVendors)
            {
                if (string.Equals(key, v.Ini, StringComparison.OrdinalIgnoreCase))
                {
                    return v.Name;
                }
            }
            return stored;   // COM-poort: is zelf de waarde
        }

        /// <summary>
        /// Exact match on the display name. Any other text is stored as it stands, and null is
        /// stored as an empty string.
        /// </summary>
        private static string DrawerStored(string display)
        {
            foreach (var v in DrawerVendors)
            {
                if (display == v.Name)
                {
                    return v.Ini;
                }
            }
            return display ?? string.Empty;
        }

        /// <summary>Keuzelijst voor de lade: geen, de COM-poorten en de bonprinter-lades.</summary>
        private List<string> DrawerOptions(string stored)
        {
            // The current value is passed in its display form, so a stored vendor name is not
            // inserted twice. The vendor names that are still missing are then appended after the
            // ports.
            List<string> options = PortOptionsWithNone(_ports, DrawerDisplay(stored));
            // Een lade is een COM-poort OF een bonprinter: beide moeten te kiezen zijn.
            foreach (var v in DrawerVendors)
            {
                if (!options.Contains(v.Name))
                {
                    options.Add(v.Name);
                }
            }
            return options;
        }

        /// <summary>Keuzelijst met de huidige waarde erbij, ook als die niet meer in de actuele lijst staat.</summary>
        private static List<string> WithCurrent(List<string> options, string current)
        {
            // Always returns a new list, so the shared option lists are never changed. A current
            // value that is not present goes to the front.
            List<string> list = options != null ? new List<string>(options) : new List<string>();
            if (!string.IsNullOrEmpty(current) && !list.Contains(current))
            {
                list.Insert(0, current);
            }
            return list;
        }

        private static List<string> PortOptionsWithNone(List<string> ports, string current)
        {
            List<string> list = WithCurrent(ports, current);
            // "Geen" always goes in front, even ahead of a re-inserted stored value. For example,
            // ports COM1 and COM3 with current COM7 give Geen, COM7, COM1, COM3.
            list.Insert(0, "Geen");   // eerst in de lijst
            return list;
        }

        /// <summary>
        /// A failing read returns 0, which suppresses the baud suffix.
        /// </summary>
        private int SafeBaud()
        {
            try
            {
                return _cs.ComPortBaudrate;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Turns any exception into null. Callers add ?? to supply their own fallback value.
        /// </summary>
        private static string Safe(Func<string> f)
        {
            try
            {
                return f();
            }
            catch { return null; }
        }
    }
}
