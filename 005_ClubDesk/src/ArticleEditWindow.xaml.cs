/*
 * Provides a dialog that collects the fields of a sales article and passes them, as one
 * NewArticleData, to a handler supplied by the caller for creating or for editing. Init fills the
 * VAT, revenue-group, printer, shortcut, QR-access and status choices from the connected user's
 * parameters and lists. In edit mode Prefill then selects the existing article's values among
 * those items, so it must run after Init. Status rules are built as dynamic grid rows tracked in
 * _statusRows. Ok_Click validates the input, builds the data, releases a changed shortcut from its
 * previous article and calls the handler; the chosen image is owned by the window and disposed
 * when it closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;

namespace Club_Desk
{
    /// <summary>
    /// Artikel aanmaken/bewerken: naam, prijs, BTW, afbeelding, voorraad (incl. min.),
    /// keuken-printer (met foutmelding indien niet gekozen), tonen prijs, vraag prijs,
    /// timer, snelkeuze en QR op bonnetje.
    /// </summary>
    public partial class ArticleEditWindow : Window
    {
        /// <summary>
        /// Returns false with an optional error text when saving fails; an empty text makes the
        /// window show its own default message.
        /// </summary>
        public delegate bool CreateArticleHandler(NewArticleData data, out string error);
        /// <summary>Bewerk-modus: slaat de wijzigingen op artikel <paramref name="itemId"/> op.</summary>
        public delegate bool EditArticleHandler(int itemId, NewArticleData data, out string error);

        /// <summary>
        /// Selectable shortcut codes, where the combo box index equals the array index; index 0,
        /// the empty string, means no shortcut and is shown as "geen".
        /// </summary>
        internal static readonly string[] Shortcuts = { "", "F1", "F2", "F3", "F4", "F5", "F6", "F7", "F8", "F9", "F10" };

        private readonly CreateArticleHandler _create;   // ingevuld in aanmaak-modus
        private readonly EditArticleHandler _edit;       // ingevuld in bewerk-modus
        private readonly int _editItemId;                // 0 = nieuw
        private System.Drawing.Image _image;             // null = geen nieuwe afbeelding
        private ConnectedUser _cu;
        /// <summary>
        /// One entry per status row in pnlStatusRows; removing a row removes it from both, so
        /// CollectStatuses reads only rows that are still shown.
        /// </summary>
        private readonly List<StatusRow> _statusRows = new List<StatusRow>();
        /// <summary>
        /// Statuses available for rules, loaded once in Init; each row's combo box lists them in
        /// this order.
        /// </summary>
        private readonly List<StatusOpt> _statusOptions = new List<StatusOpt>();
        /// <summary>
        /// Shortcut of the article when the window opened; Ok_Click releases the chosen shortcut
        /// from another article only when it differs from this value, ignoring case.
        /// </summary>
        private string _originalShortcut = "";

        /// <summary>
        /// ToString returns Name, so combo boxes display the name while the Id is read back from
        /// SelectedItem.
        /// </summary>
        private sealed class RevOpt { public int Id; public string Name; public override string ToString() { return Name; } }
        private sealed class QrOpt { public string Id; public string Name; public override string ToString() { return Name; } }
        private sealed class StatusOpt { public int Id; public string Name; public override string ToString() { return Name; } }
        private sealed class StatusRow
        {
            public ComboBox Status;
            public TextBox Perc;
            public TextBox Amount;
            public Grid Host;
        }

        /// <summary>Aanmaak-modus.</summary>
        public ArticleEditWindow(ConnectedUser cu, CreateArticleHandler create)
        {
            InitializeComponent();
            _create = create;
            Loaded += (s, e) => txtName.Focus();
            Init(cu);
        }

        /// <summary>Bewerk-modus: vult alle velden met het bestaande artikel.</summary>
        public ArticleEditWindow(ConnectedUser cu, PosItem item, EditArticleHandler edit)
        {
            InitializeComponent();
            _edit = edit;
            // A null item leaves the id at 0, which Ok_Click treats as creating a new article.
            _editItemId = item != null ? item.Id : 0;
            Loaded += (s, e) => txtName.Focus();
            // Init must come before Prefill, because Prefill selects values among the items that
            // Init adds to the combo boxes.
            Init(cu);
            if (item != null) Prefill(item);
            lblHeader.Text = T.Get("lbleditarticle");
        }

        private void Init(ConnectedUser cu)
        {
            _cu = cu;

            // BTW-keuze uit de parameter vat_options ("0;6;12;21"), standaard uit vat_default_positem
            string vatOptions = cu?.GetParameterValue("vat_options") ?? "";
            // An empty or missing parameter, including when cu is null, falls back to the four
            // default rates.
            if (string.IsNullOrWhiteSpace(vatOptions)) vatOptions = "0;6;12;21";
            foreach (string part in vatOptions.Split(';'))
                if (part.Trim().Length > 0) cmbVat.Items.Add(part.Trim() + "%");
            string vatDef = (cu?.GetParameterValue("vat_default_positem") ?? "21").Trim();
            // Picks the default rate if it is in the list, otherwise the last option; for example,
            // options "0;6" with default "21" select "6%".
            cmbVat.SelectedItem = cmbVat.Items.Cast<string>().FirstOrDefault(x => x == vatDef + "%")
                                  ?? cmbVat.Items.Cast<string>().LastOrDefault();

            // Omzetgroepen van de huidige club
            if (cu != null)
            {
                try
                {
                    // A club id of 0 disables the owner filter, so every active group is listed.
                    int clubId = cu.CurrentClub?.Id ?? 0;
                    foreach (RevenueGroup rg in cu.RevenueGroups)
                        if (rg != null && rg.Active && (rg.OwnerId == 0 || clubId == 0 || rg.OwnerId == clubId))
                            cmbRevenue.Items.Add(new RevOpt { Id = rg.Id, Name = rg.Description });
                }
                catch { }
            }
            // The first group is preselected; with no groups listed, Ok_Click refuses to save and
            // asks for one to be created first.
            if (cmbRevenue.Items.Count > 0) cmbRevenue.SelectedIndex = 0;

            // Geïnstalleerde printers (voor de keukenprinter)
            try
            {
                foreach (string p in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                    cmbPrinter.Items.Add(p);
                if (cmbPrinter.Items.Count > 0) cmbPrinter.SelectedIndex = 0;
            }
            catch { }

            // Index 0 shows as "geen", and SelectedShortcut maps it back to an empty string.
            foreach (string code in Shortcuts) cmbShortcut.Items.Add(code.Length == 0 ? "geen" : code);
            cmbShortcut.SelectedIndex = 0;

            // Id "0" stands for all access points and is also what Ok_Click stores when QR
            // printing is off.
            cmbQrAccess.Items.Add(new QrOpt { Id = "0", Name = "Alle toegangspunten" });
            if (cu != null)
                try { foreach (ClientDisplay cd in cu.ClientDisplays) cmbQrAccess.Items.Add(new QrOpt { Id = cd.Id.ToString(), Name = cd.Description }); } catch { }
            cmbQrAccess.SelectedIndex = 0;

            // Meldingen (statussen) beschikbaar voor dit item
            if (cu != null)
                try
                {
                    foreach (Status st in cu.Statusses.GetList(false))
                        if (st != null) _statusOptions.Add(new StatusOpt { Id = st.Id, Name = st.Description });
                }
                catch { }
            // Without statuses no rule row can be added, which matches the early return in
            // AddStatusRow.
            btnAddStatus.IsEnabled = _statusOptions.Count > 0;
        }

        /// <summary>
        /// Returns 0 for an empty code and -1 for an unknown one, which Prefill clamps to 0;
        /// matching ignores case and surrounding spaces, so " f3" gives 3.
        /// </summary>
        private static int ShortcutIndex(string shortcut)
        {
            if (string.IsNullOrWhiteSpace(shortcut)) return 0;
            return Array.FindIndex(Shortcuts, x => string.Equals(x, shortcut.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private string SelectedShortcut()
        {
            int i = cmbShortcut.SelectedIndex;
            // Guards the range, so any selection outside the array yields no shortcut.
            return (i > 0 && i < Shortcuts.Length) ? Shortcuts[i] : string.Empty;
        }

        /// <summary>Vult alle velden met een bestaand artikel (bewerk-modus).</summary>
        private void Prefill(PosItem item)
        {
            if (item == null) return;
            var inv = System.Globalization.CultureInfo.InvariantCulture;

            txtName.Text = item.Description;
            txtPrice.Text = item.Cost1.ToString("0.##", inv);
            // Formats with at most two decimals, so 5.50 becomes "5.5%". The rate is added to the
            // list when the parameter does not offer it, so the stored rate stays selectable.
            string vatStr = item.Vat1.ToString("0.##", inv) + "%";
            if (!cmbVat.Items.Cast<string>().Any(x => x == vatStr)) cmbVat.Items.Add(vatStr);
            cmbVat.SelectedItem = cmbVat.Items.Cast<string>().FirstOrDefault(x => x == vatStr);

            foreach (RevOpt ro in cmbRevenue.Items.Cast<RevOpt>())
                if (ro.Id == item.RevenueId) { cmbRevenue.SelectedItem = ro; break; }

            // The stock box stays empty when stock is not managed, and Ok_Click reads an empty box
            // back as no stock management.
            if (item.StockMode == PosItem.StockModeType.StockEnabled)
                txtStock.Text = item.Stock.ToString(inv);
            txtMinStock.Text = item.MinimumStock.ToString(inv);

            if (!string.IsNullOrWhiteSpace(item.Printer))
            {
                tglKitchen.IsChecked = true;
                // A printer saved on the article but not installed here is added to the list so
                // that it can stay selected.
                if (!cmbPrinter.Items.Cast<string>().Any(x => x == item.Printer)) cmbPrinter.Items.Add(item.Printer);
                cmbPrinter.SelectedItem = item.Printer;
            }
            tglShowPrice.IsChecked = item.ShowPrice;
            tglAskPrice.IsChecked = item.AskPrice;
            tglTimer.IsChecked = item.Timer;
            tglQr.IsChecked = item.PrintQRCode;
            string qr = string.IsNullOrWhiteSpace(item.QRCodeAccess) ? "0" : item.QRCodeAccess;
            foreach (QrOpt qo in cmbQrAccess.Items.Cast<QrOpt>())
                if (qo.Id == qr) { cmbQrAccess.SelectedItem = qo; break; }
            // An unknown stored shortcut gives -1 from ShortcutIndex and is shown as none.
            cmbShortcut.SelectedIndex = Math.Max(0, ShortcutIndex(item.Shortcut));
            _originalShortcut = item.Shortcut ?? string.Empty;

            // Webshop + tekst op de factuur
            tglWebshop.IsChecked = item.WebVisible;
            txtWebTitle.Text = item.WebTitle;
            txtWebNote.Text = item.WebNote;
            txtInvoiceCode.Text = item.Shortcode;
            txtInvoiceLines.Text = item.InvoiceDescription;

            // Al opgekoppelde meldingen
            try { foreach (PosItemStatus ps in _cu.PosItemStatuses.ForItem(item.Id)) AddStatusRow(ps); }
            catch { }

            if (item.HasImage)
                try { imgPreview.Source = BitmapUtil.FromBytes(item.ImageRaw); imgPreview.Visibility = Visibility.Visible; pnlUploadHint.Visibility = Visibility.Collapsed; }
                catch { }
        }

        /// <summary>Voegt een lege meldingsregel toe.</summary>
        private void AddStatus_Click(object sender, RoutedEventArgs e) { AddStatusRow(null); }

        /// <summary>
        /// Builds one rule row with a status combo, percentage and fixed-amount boxes, and a remove
        /// button; a null rule gives an empty row with the first status selected.
        /// </summary>
        private void AddStatusRow(PosItemStatus rule)
        {
            if (_statusOptions.Count == 0) return;

            // Columns are a stretching status combo, an 8px gap, an 80px percentage box, an 8px
            // gap, a 90px amount box and a 34px remove button.
            var row = new Grid { Margin = new Thickness(0, 0, 0, 6) };
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(34) });

            var cmb = new ComboBox { Style = (Style)Resources["DarkCombo"], VerticalAlignment = VerticalAlignment.Center };
            foreach (StatusOpt s in _statusOptions) cmb.Items.Add(s);
            cmb.SelectedIndex = 0;
            // Selects the rule's status when it is among the options; otherwise the first status
            // stays selected.
            if (rule != null)
                for (int i = 0; i < _statusOptions.Count; i++)
                    if (_statusOptions[i].Id == rule.StatusId) { cmb.SelectedIndex = i; break; }
            Grid.SetColumn(cmb, 0);
            row.Children.Add(cmb);

            // Korting: een percentage én/of een vast bedrag (leeg = geen korting)
            var tbPerc = MakeAmountBox(rule?.ReductionPerc);
            Grid.SetColumn(tbPerc.Item1, 2);
            row.Children.Add(tbPerc.Item1);
            var tbAmount = MakeAmountBox(rule?.ReductionAmount);
            Grid.SetColumn(tbAmount.Item1, 4);
            row.Children.Add(tbAmount.Item1);

            var sr = new StatusRow { Status = cmb, Perc = tbPerc.Item2, Amount = tbAmount.Item2, Host = row };

            var btnRemove = new Button
            {
                Content = "✕",
                Cursor = System.Windows.Input.Cursors.Hand,
                Background = System.Windows.Media.Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Foreground = (System.Windows.Media.Brush)FindResource("Text3"),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8, 0, 0, 0)
            };
            // Removes the row from the panel and from _statusRows, so it no longer takes part in
            // CollectStatuses.
            btnRemove.Click += (s, e) => { pnlStatusRows.Children.Remove(row); _statusRows.Remove(sr); };
            Grid.SetColumn(btnRemove, 5);
            row.Children.Add(btnRemove);

            _statusRows.Add(sr);
            pnlStatusRows.Children.Add(row);
        }

        /// <summary>
        /// Returns the bordered box for layout as Item1 and the inner TextBox for reading as Item2.
        /// A null value leaves the box empty; other values use the invariant format, so 12.50 shows
        /// as "12.5".
        /// </summary>
        private Tuple<Border, TextBox> MakeAmountBox(decimal? value)
        {
            var tb = new TextBox
            {
                Style = (Style)Resources["FieldText"],
                TextAlignment = TextAlignment.Right,
                MaxLength = 8,
                Text = value.HasValue ? value.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : string.Empty
            };
            var border = new Border { Style = (Style)Resources["FieldBox"], Height = 36, Child = tb };
            return Tuple.Create(border, tb);
        }

        /// <summary>
        /// Turns the visible rows into rules and skips rows without a status. It also skips rows
        /// whose percentage and amount are both empty, zero or unparsable. ItemId is 0 for a new
        /// article.
        /// </summary>
        private List<PosItemStatus> CollectStatuses()
        {
            var result = new List<PosItemStatus>();
            var seen = new Dictionary<int, int>();
            foreach (StatusRow sr in _statusRows)
            {
                int statusId = (sr.Status.SelectedItem as StatusOpt)?.Id ?? 0;
                if (statusId <= 0) continue;
                decimal perc = ParseAmount(sr.Perc.Text);
                decimal amount = ParseAmount(sr.Amount.Text);
                // ParseAmount yields -1 for unparsable text, so such a value counts as no
                // reduction here.
                if (perc <= 0 && amount <= 0) continue;
                var rule = new PosItemStatus
                {
                    ItemId = _editItemId,
                    StatusId = statusId,
                    ReductionPerc = perc > 0 ? perc : default(decimal?),
                    ReductionAmount = amount > 0 ? amount : default(decimal?),
                };
                int existing;
                // A later row for the same status replaces the earlier rule in place; rows A 10%,
                // B 2, A 5% give [A 5%, B 2].
                if (seen.TryGetValue(statusId, out existing)) result[existing] = rule;
                else { seen[statusId] = result.Count; result.Add(rule); }
            }
            return result;
        }

        private void Upload_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog { Filter = "Afbeeldingen|*.jpg;*.jpeg;*.png;*.bmp;*.gif", Title = "Artikelafbeelding kiezen" };
            if (dlg.ShowDialog(this) != true) return;
            try
            {
                // Disposes the previous image first, so only the latest choice is held and later
                // passed on.
                _image?.Dispose(); _image = null;
                // Copying into a new Bitmap lets the loaded image, and the file it keeps open, be
                // disposed immediately.
                using (System.Drawing.Image loaded = System.Drawing.Image.FromFile(dlg.FileName)) _image = new Bitmap(loaded);
                using (var ms = new System.IO.MemoryStream())
                {
                    _image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    ms.Position = 0;
                    var bi = new BitmapImage();
                    // OnLoad decodes the whole stream during EndInit, so the preview still works
                    // after the MemoryStream is disposed.
                    bi.BeginInit(); bi.CacheOption = BitmapCacheOption.OnLoad; bi.StreamSource = ms; bi.EndInit();
                    imgPreview.Source = bi;
                }
                imgPreview.Visibility = Visibility.Visible;
                pnlUploadHint.Visibility = Visibility.Collapsed;
                lblError.Visibility = Visibility.Collapsed;
            }
            catch { Fail("Afbeelding kon niet geladen worden."); }
        }

        /// <summary>
        /// Validates the name, price, VAT, revenue group and stock in that order and stops at the
        /// first error, which is shown via Fail; the window closes only when DialogResult is set.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            string name = (txtName.Text ?? "").Trim();
            if (name.Length == 0) { Fail("Vul een artikelnaam in."); return; }

            decimal price = ParseAmount(txtPrice.Text);
            // Unparsable text gives -1 from ParseAmount and is rejected here like a negative
            // price; empty text means a price of 0.
            if (price < 0) { Fail("Ongeldige prijs."); return; }
            // Selected text such as "21%" loses its percent sign and parses to 21.
            decimal vat = ParseAmount((cmbVat.SelectedItem as string ?? "0").TrimEnd('%'));
            if (vat < 0 || vat > 100) { Fail("Ongeldig BTW-percentage."); return; }

            int revenueId = (cmbRevenue.SelectedItem as RevOpt)?.Id ?? 0;
            if (revenueId <= 0)
            {
                Fail(cmbRevenue.Items.Count == 0
                    ? "Er zijn nog geen omzetgroepen. Maak er eerst één aan in TorveNo."
                    : "Kies een omzetgroep.");
                cmbRevenue.Focus();
                return;
            }

            int? stock = null;           // null = geen beheer (onbeperkt)
            string stockText = (txtStock.Text ?? "").Trim();
            if (stockText.Length > 0)
            {
                // Stock must be a non-negative whole number; 0 is accepted but, like an empty box,
                // leaves stock null.
                if (!int.TryParse(stockText, out int s) || s < 0) { Fail("Ongeldige voorraad."); return; }
                if (s > 0) stock = s;     // 0 = geen beheer
            }

            // Unparsable text leaves minStock at 0, and negative values are clamped to 0 below.
            int.TryParse((txtMinStock.Text ?? "0").Trim(), out int minStock);

            var data = new NewArticleData
            {
                Name = name,
                Price = price,
                Vat = vat,
                RevenueId = revenueId,
                Image = _image,
                StockValue = stock,
                MinStock = Math.Max(0, minStock),
                Printer = tglKitchen.IsChecked == true ? (cmbPrinter.SelectedItem as string ?? string.Empty) : string.Empty,
                ShowPrice = tglShowPrice.IsChecked == true,
                AskPrice = tglAskPrice.IsChecked == true,
                Timer = tglTimer.IsChecked == true,
                WebVisible = tglWebshop.IsChecked == true,
                WebTitle = (txtWebTitle.Text ?? "").Trim(),
                WebNote = (txtWebNote.Text ?? "").Trim(),
                InvoiceCode = (txtInvoiceCode.Text ?? "").Trim(),
                InvoiceLines = (txtInvoiceLines.Text ?? "").Trim(),
                Shortcut = SelectedShortcut(),
                PrintQr = tglQr.IsChecked == true,
                QrAccess = tglQr.IsChecked == true ? ((cmbQrAccess.SelectedItem as QrOpt)?.Id ?? "0") : "0",
                Statuses = CollectStatuses(),
            };

            // Reached only when kitchen routing is on but no printer is selected, for example when
            // no printers are installed.
            if (data.Printer.Length == 0 && tglKitchen.IsChecked == true)
            { Fail("Kies een stationsprinter, of zet de keuken-routering uit."); return; }

            // Waarschuwing: een snelkeuze kan maar aan één artikel tegelijk
            // gekoppeld zijn — bij conflict komt de code los bij het oude
            // artikel en het nieuwe krijgt 'm.
            if (data.Shortcut.Length > 0
                && !string.Equals(data.Shortcut, _originalShortcut, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // Runs before the save handler and only when the shortcut changed. It passes
                    // the club id and this article's id, and a returned article is the former
                    // holder named in the warning.
                    PosItem holder = _cu?.PosItems?.ReleaseShortcut(data.Shortcut,
                        _cu?.CurrentClub?.Id ?? 0, _editItemId);
                    if (holder != null)
                        ConfirmWindow.Info(this, T.Get("lblShortcutTitle", data.Shortcut),
                            T.Get("msgShortcutReassigned", holder.Description), "OK", null, "Warn");
                }
                catch { }
            }

            // A positive id means edit mode; the edit handler receives that id together with the
            // collected data.
            if (_editItemId > 0)
            {
                if (_edit == null) { DialogResult = true; return; }
                if (!_edit(_editItemId, data, out string editError))
                { Fail(string.IsNullOrWhiteSpace(editError) ? "Wijzigingen opslaan mislukt." : editError); return; }
                DialogResult = true;
                return;
            }

            if (_create == null) { DialogResult = true; return; }
            // Create mode: a failed handler keeps the window open and shows its error or a default
            // message.
            if (!_create(data, out string createError))
            { Fail(string.IsNullOrWhiteSpace(createError) ? "Artikel aanmaken mislukt." : createError); return; }
            DialogResult = true;
        }

        /// <summary>
        /// Accepts both comma and dot as the decimal separator by turning commas into dots before
        /// invariant parsing. "12,50" gives 12.50, empty text gives 0 and unparsable text gives -1,
        /// which callers treat as invalid or as no value.
        /// </summary>
        private static decimal ParseAmount(string s)
        {
            s = (s ?? "").Trim().Replace(',', '.');
            if (s.Length == 0) return 0m;
            return decimal.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal v)
                ? v : -1m;
        }

        /// <summary>
        /// Shows the message in the error label; only a successful image upload hides the label
        /// again.
        /// </summary>
        private void Fail(string message)
        {
            lblError.Text = message;
            lblError.Visibility = Visibility.Visible;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;

        /// <summary>
        /// Disposes the chosen image, which was passed to the handler inside NewArticleData, so the
        /// handler must be finished with it before the window closes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            _image?.Dispose();
            _image = null;
            base.OnClosed(e);
        }
    }
}
