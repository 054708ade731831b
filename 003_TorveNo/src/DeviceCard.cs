/*
 * Builds one settings card for a single hardware device described by an HwDeviceDef, and picks the
 * editor from that definition: a free text box, or a drop-down of installed printers, serial ports
 * or drawer entries, plus an address row for a network printer. Every user edit goes through
 * Commit, which writes the composed value back through the definition's Set, reconnects serial and
 * drawer ports, recolours the tile and calls the owner's changed callback. The _suspend flag
 * blocks those handlers while the card loads or refills its own controls, so programmatic changes
 * never store a value. The used-ports callback lets the owner hide COM ports that other cards
 * already hold.
 */
namespace TorveNo
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using TorveNo.Helpers;
    using MahApps.Metro.IconPacks;

    internal sealed class DeviceCard : HwCardBase
    {
        /// <summary>
        /// Source and target of the setting; its Editor decides which controls are shown and how
        /// CurrentValue is composed.
        /// </summary>
        private readonly HwDeviceDef _def;
        private readonly Action<DeviceCard>? _remove;
        private readonly Action<DeviceCard> _changed;
        /// <summary>
        /// Called each time the port list is filled and returns the ports taken by other cards,
        /// which are then left out here; when it is null, no port is excluded.
        /// </summary>
        private readonly Func<DeviceCard, List<string>>? _usedPorts;

        /// <summary>
        /// Main drop-down for every editor except Text; FillPick always makes NoneOption its first
        /// entry.
        /// </summary>
        private readonly ComboBox _pick = Combo();
        /// <summary>
        /// Holds the free text for the Text editor, and the network printer address in the address
        /// row for the other editors.
        /// </summary>
        private readonly TextBox _text;
        private readonly ComboBox _width = Combo();
        /// <summary>
        /// Address row; null for the Text editor and visible only while IpOption is picked for a
        /// printer.
        /// </summary>
        private readonly Grid? _ipRow;
        private readonly ComboBox _dialect = Combo();

        /// <summary>
        /// Sentinel entries that are matched by equality in the drop-down; SelectedPick returns an
        /// empty string for both, so neither is ever stored.
        /// </summary>
        private static readonly string IpOption = T.Or("lblNetworkPrinterIp", "Netwerkprinter (IP)");
        private static readonly string NoneOption = T.Or("lblNotSet", "(niet ingesteld)");
        /// <summary>
        /// True while the card sets its own controls, so the change handlers skip Commit.
        /// </summary>
        private bool _suspend;

        public DeviceCard(HwDeviceDef aDef, Action<DeviceCard>? aRemove, Action<DeviceCard> aChanged, Func<DeviceCard, List<string>>? aUsedPorts)
        {
            this._def = aDef;
            this._remove = aRemove;
            this._changed = aChanged;
            this._usedPorts = aUsedPorts;

            this.Title.Text = aDef.Label;
            this.Hint.Text = aDef.Hint;
            this.SetIcon(IconOf(aDef));

            // The tooltip asks for an IP address on printer cards and for a device address on
            // every other editor.
            this._text = Field(aDef.Editor == HwEditor.Printer ? T.Or("msgPrinterIpHint", "IP-adres van de printer, bv. 192.168.1.60") : T.Or("msgDeviceUrlHint", "adres van het toestel, bv. http://192.168.1.70/asmp"));

            // IP-printer: adres in het vak, keuzelijst voor breedte en protocol
            _ = this._width.Items.Add("80 mm");
            // Entry order matters: CurrentValue and LoadFromSetting treat index 1 as the second
            // entry of each list, so reordering the entries changes the stored value.
            _ = this._width.Items.Add("58 mm");
            _ = this._dialect.Items.Add("ESC/POS");
            _ = this._dialect.Items.Add("STAR");

            if (aDef.Editor == HwEditor.Text)
            {
                this.SetMain(this._text);
            }
            else
            {
                this._pick.ToolTip = aDef.Editor == HwEditor.Printer ? T.Or("lblPrinter", "Printer") : T.Or("lblPort", "Poort");
                this.SetMain(this._pick);

                // Also built for serial and drawer editors, but it stays collapsed there because
                // IsIpSelected requires the Printer editor. The address column fills, width takes
                // 86 px and protocol 90 px.
                var aIpGrid = new Grid();
                aIpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                aIpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
                aIpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
                aIpGrid.Children.Add(this._text);

                this._width.Margin = new Thickness(8, 0, 0, 0);
                Grid.SetColumn(this._width, 1);
                _ = aIpGrid.Children.Add(this._width);

                this._dialect.Margin = new Thickness(8, 0, 0, 0);
                Grid.SetColumn(this._dialect, 2);
                _ = aIpGrid.Children.Add(this._dialect);

                this._ipRow = CaptionRow(T.Or("LBLADDRESS", "Adres"), aIpGrid);
                _ = this.Rows.Children.Add(this._ipRow);
            }

            // A new pick can open or close the address row, so ApplyEditor runs before the value
            // is stored.
            this._pick.SelectionChanged += (s, e) =>
            {
                if (this._suspend)
                {
                    return;
                }

                this.ApplyEditor();
                this.Commit();
            };

            this._text.TextChanged += (s, e) =>
            {
                if (!this._suspend)
                {
                    this.Commit();
                }
            };
            this._width.SelectionChanged += (s, e) => { if (!this._suspend) { this.Commit(); } };
            this._dialect.SelectionChanged += (s, e) => { if (!this._suspend) { this.Commit(); } };

            // Runs after the handlers are attached; LoadFromSetting sets _suspend itself, so
            // loading triggers no Commit.
            this.LoadFromSetting();
        }

        /// <summary>
        /// Chooses the header icon by the Kind string first; an unknown kind falls back to an icon
        /// for its editor, with Printer as the last default.
        /// </summary>
        private static PackIconLucideKind IconOf(HwDeviceDef def)
        {
            switch (def.Kind)
            {
                case "printer.ticket":
                case "printer.bar":
                    return PackIconLucideKind.Receipt;
                case "printer.qr":
                case "printer.qrbutton":
                    return PackIconLucideKind.QrCode;
                case "printer.idcard":
                    return PackIconLucideKind.IdCard;
                case "printer.reservation":
                    return PackIconLucideKind.Ticket;

                case "serial.bar":
                    return PackIconLucideKind.ScanBarcode;
                case "serial.tanita":
                    return PackIconLucideKind.Scale;
                case "serial.relay":
                    return PackIconLucideKind.Plug;
                case "shopmaster":
                    return PackIconLucideKind.Drill;

                default:
                    return def.Editor switch
                    {
                        HwEditor.Serial => PackIconLucideKind.ScanLine,
                        HwEditor.Drawer => PackIconLucideKind.Inbox,
                        _ => PackIconLucideKind.Printer
                    };
            }
        }

        public string Kind { get { return this._def.Kind; } }
        /// <summary>
        /// Also decides the tile colour, because IsActive returns it.
        /// </summary>
        public bool HasValue { get { return !string.IsNullOrWhiteSpace(this.CurrentValue); } }
        protected override bool IsActive { get { return this.HasValue; } }

        /// <summary>
        /// De seriële poort waar dit toestel op zit, anders leeg.
        /// </summary>
        public string ComPortInUse
        {
            // Returns the trimmed value only when it starts with COM, compared case-insensitively:
            // " com3" gives "com3", while a printer name gives an empty string.
            get
            {
                var aValue = (this.CurrentValue ?? string.Empty).Trim();
                return aValue.StartsWith("COM", StringComparison.OrdinalIgnoreCase) ? aValue : string.Empty;
            }
        }

        private bool IsIpSelected
        {
            // True only for the Printer editor with the IP entry picked.
            get { return this._def.Editor == HwEditor.Printer && object.Equals(_pick.SelectedItem, IpOption); }
        }

        private string SelectedPick
        {
            get
            {
                // Empty when nothing, NoneOption or IpOption is selected; otherwise the text of
                // the picked entry.
                return this._pick.SelectedItem != null && !object.Equals(_pick.SelectedItem, NoneOption) && !object.Equals(_pick.SelectedItem, IpOption)
                    ? this._pick.SelectedItem.ToString() ?? string.Empty
                    : string.Empty;
            }
        }

        /// <summary>
        /// Composes the value that is stored and tested from the controls as they are now, not from
        /// the stored setting.
        /// </summary>
        private string CurrentValue
        {
            get
            {
                switch (this._def.Editor)
                {
                    case HwEditor.Printer:
                        if (!this.IsIpSelected)
                        {
                            return this.SelectedPick;
                        }

                        // An empty address yields an empty value even with IP picked; otherwise
                        // MakeName gets the address, whether 58 mm is chosen (width index 1) and
                        // whether STAR is chosen (dialect index 1).
                        var aEntered = (this._text.Text ?? string.Empty).Trim();
                        return aEntered.Length == 0 ? string.Empty : IpTicketPrinter.MakeName(aEntered, this._width.SelectedIndex == 1, this._dialect.SelectedIndex == 1);

                    case HwEditor.Text:
                        return (this._text.Text ?? string.Empty).Trim();

                    default:
                        return this.SelectedPick;
                }
            }
        }

        private void LoadFromSetting()
        {
            string aValue = string.Empty;
            // A failing Get is treated as an empty setting.
            try
            {
                aValue = (this._def.Get() ?? string.Empty).Trim();
            }
            catch { /* een lege opgave */ }

            this._suspend = true;
            try
            {
                if (this._def.Editor == HwEditor.Text)
                {
                    this._text.Text = aValue;
                }
                else if (this._def.Editor == HwEditor.Printer && IpTicketPrinter.IsIp(aValue))
                {
                    // Splits a stored network printer value back into the address and the two list
                    // choices, which is the reverse of what CurrentValue builds.
                    bool aAbove, aStar;
                    this._text.Text = IpTicketPrinter.StripPrefix(aValue, out aAbove, out aStar);
                    this._width.SelectedIndex = aAbove ? 1 : 0;
                    this._dialect.SelectedIndex = aStar ? 1 : 0;
                }
                else
                {
                    // Any other value resets both lists to their first entries.
                    this._width.SelectedIndex = 0;      // 80 mm
                    this._dialect.SelectedIndex = 0;    // ESC/POS
                }

                // Stays inside the suspended block because refilling the list raises
                // SelectionChanged.
                this.FillPick(aValue);
            }
            finally
            {
                this._suspend = false;
            }

            // Runs after _suspend is cleared and sets the address row visibility and tile colour
            // for the loaded value without storing it.
            this.ApplyEditor();
        }

        /// <summary>
        /// Vult de keuzelijst opnieuw; wat ertussen is ingevuld blijft staan.
        /// </summary>
        public void RefreshOptions()
        {
            // Text cards have no drop-down to refill.
            if (this._def.Editor == HwEditor.Text)
            {
                return;
            }

            this._suspend = true;
            try
            {
                // Refills from CurrentValue so the on-screen choice survives, for example after
                // another card takes or frees a COM port.
                this.FillPick(this.CurrentValue);
            }
            finally
            {
                this._suspend = false;
            }
        }

        /// <summary>
        /// Rebuilds the entry list and selects aCurrent in it. Callers must set _suspend, because
        /// clearing and selecting raise SelectionChanged.
        /// </summary>
        private void FillPick(string aCurrent)
        {
            var aItems = new List<string> { NoneOption };

            switch (this._def.Editor)
            {
                case HwEditor.Printer:
                    // If the installed printers can't be read, the list offers only NoneOption and
                    // IpOption.
                    try { aItems.AddRange(PrinterSettings.InstalledPrinters.Cast<string>()); } catch { }
                    aItems.Add(IpOption);
                    break;

                case HwEditor.Drawer:
                    aItems.AddRange(this.FreePorts(aCurrent));
                    aItems.AddRange(HwDeviceDef.DrawerVendors);
                    break;

                // Covers serial editors and any editor not listed above: free ports followed by
                // the definition's extra entries, or none when Extras is null.
                default: // seriële poort
                    aItems.AddRange(this.FreePorts(aCurrent));
                    aItems.AddRange(this._def.Extras ?? new string[0]);
                    break;
            }

            // de keuzelijst niet legen en weer vullen wanneer er niets is veranderd, dan springt het beeld
            if (aItems.SequenceEqual(this._pick.Items.Cast<object>().Select(o => o == null ? null : o.ToString())))
            {
                return;
            }

            // Reached only when the entries differ; the early return above also keeps the current
            // selection untouched.
            this._pick.Items.Clear();
            foreach (var aItem in aItems)
            {
                _ = this._pick.Items.Add(aItem);
            }

            // A network printer value selects IpOption. A value found case-insensitively selects
            // the list's own spelling, so "com3" selects "COM3". Anything else, including a port
            // that no longer exists, falls back to NoneOption.
            var aWanted = (aCurrent ?? string.Empty).Trim();
            if (this._def.Editor == HwEditor.Printer && IpTicketPrinter.IsIp(aWanted))
            {
                this._pick.SelectedItem = IpOption;
            }
            else if (aWanted.Length > 0 && aItems.Contains(aWanted, StringComparer.OrdinalIgnoreCase))
            {
                this._pick.SelectedItem = aItems.First(i => string.Equals(i, aWanted, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                this._pick.SelectedItem = NoneOption;
            }
        }

        private List<string> FreePorts(string aCurrent)
        {
            var aUsed = this._usedPorts?.Invoke(this) ?? new List<string>();
            // Drops ports held by other cards but always keeps aCurrent, so a card never loses its
            // own port. With COM3 in use elsewhere and aCurrent COM4, COM3 is dropped and COM4
            // stays.
            return HwDeviceDef.ComPorts(aCurrent).Where(p => string.Equals(p, aCurrent, StringComparison.OrdinalIgnoreCase) || !aUsed.Contains(p, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Writes an empty value through Store and leaves the controls as they are.
        /// </summary>
        public void ClearSetting()
        {
            this.Store(string.Empty);
        }

        /// <summary>
        /// A failing Set is logged as a warning with the device kind and is not rethrown.
        /// </summary>
        private void Store(string aValue)
        {
            try
            {
                this._def.Set(aValue ?? string.Empty);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("hardware " + this._def.Kind + ": " + ex.Message, "Hardware");
            }
        }

        private void Commit()
        {
            this.Store(this.CurrentValue);

            // Serial and drawer ports are reconnected on every change; printer and text values are
            // only stored.
            if (this._def.Editor == HwEditor.Serial || this._def.Editor == HwEditor.Drawer)
            {
                // de poort meteen opnieuw verbinden in de lopende app
                HardwarePortReconnect.Port(this._def.Kind, Window.GetWindow(this));
            }

            // The status line is cleared because an earlier test result no longer matches the new
            // value.
            this.RefreshState();
            this.SetStatus(string.Empty);
            this._changed?.Invoke(this);
        }

        private void ApplyEditor()
        {
            // het IP-onderdeel staat alleen open als printer/IP wordt gekozen
            if (this._ipRow != null)
            {
                this._ipRow.Visibility = this.IsIpSelected ? Visibility.Visible : Visibility.Collapsed;
            }

            this.RefreshState();
        }

        protected override void RemoveSelf()
        {
            this._remove?.Invoke(this);
        }

        /// <summary>
        /// Nothing is tested while CurrentValue is empty; the card shows a message instead.
        /// </summary>
        protected override void RunTest()
        {
            var aValue = this.CurrentValue;
            if (aValue.Length == 0)
            {
                this.SetStatus(T.Or("msgFillDeviceFirst", "Stel dit toestel eerst in."));
                return;
            }

            switch (this._def.Editor)
            {
                case HwEditor.Printer:
                    HardwareTester.TestPrinter(this, aValue, this._def.Label);
                    break;
                case HwEditor.Drawer:
                    HardwareTester.TestDrawer(this, aValue);
                    break;
                case HwEditor.Serial:
                    HardwareTester.TestSerial(this, aValue);
                    break;
                // Any other editor, including Text, is tested as a ShopMaster address.
                default:
                    HardwareTester.TestShopMaster(this, aValue);
                    break;
            }
        }
    }
}
