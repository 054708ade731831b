/*
 * A WPF settings window lists the invoice statuses in a grid bound to the table from the user's
 * InvoiceStatusses object. Each column is a CellColumn that builds live controls for each row.
 * Those controls write straight into the row through Set, which keeps a single start status, marks
 * the window as changed and redraws the flow strip under the grid. Add, Remove and Save call the
 * InvoiceStatusses object directly, and Save closes the window only after Update succeeds. Closing
 * without a successful save calls Refresh on the statuses. The constructor builds the command bar
 * and the content before Bind, because Bind fills the grid and sets the save button's state.
 */
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TorveNo
{
    /// <summary>Beheert de factuurstatussen: de naam, de kleur, de startstatus, het automatisch versturen,
    /// de status na het versturen, het aantal alleen-lezen dagen en of de status actief is.
    /// De wijzigingen worden samen weggeschreven bij het opslaan.</summary>
    internal sealed class InvoiceStatusWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        /// <summary>
        /// Supplies the edited table, the separate copy used for next-status choices, and the add,
        /// delete, update and refresh operations.
        /// </summary>
        private readonly InvoiceStatusses _statusses;
        private readonly DataGrid _grid = new DataGrid();
        private readonly Button _save = new Button();
        private readonly TextBlock _subtitle = new TextBlock();
        private readonly WrapPanel _flow = new WrapPanel { Margin = new Thickness(2, 10, 2, 0) };
        /// <summary>
        /// Table from GetData(false) shown in the grid; Set, ShowFlow and Add walk its default
        /// view.
        /// </summary>
        private DataTable _table;
        /// <summary>
        /// Snapshot copy of GetData(true), taken once in AddColumns, so the next-status combo boxes
        /// share a view that is independent of the rows being edited; rows added or renamed
        /// afterwards are not in it.
        /// </summary>
        private DataView _next;
        /// <summary>
        /// Becomes true only after Update succeeded; the Closing handler reads it to decide whether
        /// to refresh.
        /// </summary>
        private bool _saved;

        public InvoiceStatusWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            _statusses = aUser.InvoiceStatusses;

            Owner = aOwner;
            Title = T.Or("lblStatuses", "Statussen");
            // De titel van de databasebeschrijving gaat voor de harde tekst.
            try { string lTitle = _statusses.ScreenTitle(); if (!string.IsNullOrWhiteSpace(lTitle)) Title = lTitle; }
            catch { }
            // Minimum sizes keep the seven columns, about 834 pixels of fixed width plus the star
            // column, mostly visible.
            Width = 1080; Height = 560; MinWidth = 760; MinHeight = 380;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            try { Icon = AppIcons.Source("Settings/preferences.ico"); } catch { }
            // The grid has its own scrolling, so the window's content is not wrapped in a second
            // scroller.
            ContentScrolls = false;

            // Order matters: BuildContent runs AddColumns, which fills _next before any cell is
            // generated, and Bind needs _save and _grid to exist.
            CommandBar = BuildCommandBar();
            Content = BuildContent();
            Bind();

            // Ctrl+S / Escape / Ctrl+N.
            SaveRequested += () => { if (_save.IsEnabled) Save(); };
            // The base window's save-before-close hook uses the same Save, so a failed Update
            // keeps the window open there too.
            SaveBeforeClose = Save;
            AddRequested += Add;

            Closing += (s, e) =>
            {
                // Zonder opslaan wordt de lijst opnieuw ingelezen.
                if (!_saved) { try { _statusses.Refresh(); } catch (Exception lException) { DebugLog.Warn("factuurstatussen: verversen: " + lException.Message, "Invoice"); } }
            };
            // Escape sluit, ook wanneer een controle de toets anders eerst verwerkt.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
        }

        /// <summary>
        /// Command bar with save, a separator, add and remove; the save button starts disabled
        /// until SetButtons or an edit enables it.
        /// </summary>
        private UIElement BuildCommandBar()
        {
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };

            _save.SetResourceReference(StyleProperty, "ConfigPrimary");
            _save.Content = CommandContent(PackIconLucideKind.Save, T.Or("btnSaveAndClose", "Opslaan en sluiten"), null);
            _save.ToolTip = "Ctrl+S"; _save.IsEnabled = false;
            _save.Click += (s, e) => Save();
            lPanel.Children.Add(_save);

            Rectangle lSep = new Rectangle();
            lSep.SetResourceReference(StyleProperty, "ConfigSep");
            lPanel.Children.Add(lSep);

            // Toevoegen: een nieuwe rij onderaan de lijst.
            Button lAdd = new Button { ToolTip = "Ctrl+N", Content = CommandContent(PackIconLucideKind.Plus, T.Or("btnAdd", "Toevoegen"), ConfigCode.Green) };
            lAdd.SetResourceReference(StyleProperty, "ConfigButton");
            lAdd.Click += (s, e) => Add();
            lPanel.Children.Add(lAdd);

            Button lRemove = new Button { Content = CommandContent(PackIconLucideKind.Trash2, T.Or("btndelete", "Verwijderen"), null) };
            lRemove.SetResourceReference(StyleProperty, "ConfigDanger");
            lRemove.Click += (s, e) => Remove();
            lPanel.Children.Add(lRemove);

            return lPanel;
        }

        /// <summary>
        /// Root dock panel: the flow strip and subtitle are docked at the bottom and added first,
        /// so the grid card, added last, fills the remaining space.
        /// </summary>
        private UIElement BuildContent()
        {
            DockPanel lRoot = new DockPanel();

            // Het verloop en de beschrijving onder het raster (zie ShowFlow()).
            StackPanel lHead = new StackPanel();
            DockPanel.SetDock(lHead, Dock.Bottom);
            lHead.Children.Add(_flow);

            _subtitle.TextWrapping = TextWrapping.Wrap;
            _subtitle.Margin = new Thickness(2, 8, 2, 0);
            _subtitle.FontSize = 12;
            _subtitle.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            // A failing or blank ScreenSubtitle collapses the subtitle instead of leaving an empty
            // line.
            try
            {
                string lText = _statusses.ScreenSubtitle();
                _subtitle.Text = lText ?? string.Empty;
                _subtitle.Visibility = string.IsNullOrWhiteSpace(lText) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch { _subtitle.Visibility = Visibility.Collapsed; }
            lHead.Children.Add(_subtitle);
            lRoot.Children.Add(lHead);

            _grid.SetResourceReference(StyleProperty, "ExeCardGrid");
            _grid.AutoGenerateColumns = false;
            _grid.CanUserAddRows = false;
            _grid.CanUserDeleteRows = false;
            // The grid itself never enters edit mode; every change goes through the cell controls
            // and Set.
            _grid.IsReadOnly = true;
            _grid.SelectionMode = DataGridSelectionMode.Single;
            _grid.RowHeight = 44;
            // With row virtualization off, each row's container exists, so ContainerFromItem in
            // Add can find the new row and its name box.
            _grid.EnableRowVirtualization = false;
            VirtualizingPanel.SetVirtualizationMode(_grid, VirtualizationMode.Standard);
            AddColumns();

            // Een klik ergens in een rij, ook op een controle in een cel, kiest die rij.
            _grid.PreviewMouseLeftButtonDown += (s, e) =>
            {
                // Van de aangeklikte controle omhoog tot de rij.
                DependencyObject lElement = e.OriginalSource as DependencyObject;
                while (lElement != null)
                {
                    if (lElement is DataGridRow lRow) { _grid.SelectedItem = lRow.Item; return; }
                    // Non-visual elements, for example text runs, have no visual parent, so the
                    // logical tree is used for them; VisualTreeHelper.GetParent throws on
                    // non-visual objects.
                    lElement = lElement is Visual ? VisualTreeHelper.GetParent(lElement) : LogicalTreeHelper.GetParent(lElement);
                }
            };

            Border lCard = new Border { Child = _grid };
            lCard.SetResourceReference(StyleProperty, "ExeCardGridCard");
            lRoot.Children.Add(lCard);
            return lRoot;
        }

        /// <summary>De inhoud van een knop: een pictogram en een tekst.</summary>
        private static StackPanel CommandContent(PackIconLucideKind aKind, string aText, Brush aIconBrush)
        {
            PackIconLucide lIcon = new PackIconLucide
            {
                Kind = aKind,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            if (aIconBrush != null) lIcon.Foreground = aIconBrush;
            return new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children = { lIcon, new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center } }
            };
        }

        /// <summary>
        /// Builds the seven columns; each passes a builder that creates one control for a row and
        /// writes its changes through Set.
        /// </summary>
        private void AddColumns()
        {
            // De lijst om de volgende status te kiezen: een kopie van de tabel, los van de bewerkte rijen.
            try { _next = _statusses.GetData(true).Copy().DefaultView; }
            catch (Exception lException) { DebugLog.Warn("factuurstatussen: lijst: " + lException.Message, "Invoice"); }

            // Start column: the radio buttons have no group, so Set clears the other rows and
            // refreshes the grid to uncheck them.
            _grid.Columns.Add(new CellColumn(T.Or("lblBegin", T.Or("lblstart", "Start")), 64, r =>
            {
                RadioButton lStart = new RadioButton
                {
                    IsChecked = Bool(r, "initial"),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Focusable = false
                };
                // Only Checked is handled; a start status is cleared only when another row becomes
                // the start.
                lStart.Checked += (s, e) => Set(r, "initial", true);
                return lStart;
            }));

            _grid.Columns.Add(new CellColumn(T.Or("lbldescription", "Omschrijving"), 0, r =>
            {
                TextBox lName = new TextBox
                {
                    Text = Convert.ToString(r["status_name"], CultureInfo.CurrentCulture),
                    Margin = new Thickness(0, 0, 12, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };
                lName.SetResourceReference(StyleProperty, "ConfigText");
                // Written without a grid refresh, which would rebuild this text box and lose focus
                // and caret; Set still redraws the flow, and the colour label follows the name
                // through its binding.
                lName.TextChanged += (s, e) => Set(r, "status_name", lName.Text, false);
                return lName;
            }));
            // Index 1 is the description column, the only star-width column, so it never shrinks
            // below 200.
            _grid.Columns[1].MinWidth = 200;

            // Kleur: een klik opent het palet.
            _grid.Columns.Add(new CellColumn(T.Or("LBLFORECOLOR", "Kleur"), 130, ColorLabel));

            _grid.Columns.Add(new CellColumn(T.Or("lblautomaticsend", "Automatisch versturen"), 250, AutoSendChoice));

            _grid.Columns.Add(new CellColumn(T.Or("lblinvoicesentstatus", "Status na versturen"), 190, r =>
            {
                ComboBox lNext = new ComboBox
                {
                    ItemsSource = _next,
                    DisplayMemberPath = "status_name",
                    SelectedValuePath = "status_id",
                    IsSynchronizedWithCurrentItem = false,
                    Margin = new Thickness(0, 0, 12, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };
                lNext.SetResourceReference(StyleProperty, "ConfigCombo");
                // A DBNull or non-int next_status_id leaves the combo box with no selection.
                lNext.SelectedValue = r["next_status_id"] is int id ? (object)id : null;
                // A cleared selection is stored as DBNull rather than null, matching what an empty
                // database column holds.
                lNext.SelectionChanged += (s, e) => Set(r, "next_status_id", lNext.SelectedValue ?? DBNull.Value);
                return lNext;
            }));

            _grid.Columns.Add(new CellColumn(T.Or("lblreadonlydays", "Alleen-lezen dagen"), 130, r =>
            {
                // MaxLength 5 limits input to values such as 99999 or -9999.
                TextBox lCell = new TextBox
                {
                    Text = Convert.ToString(r["readonly_days"], CultureInfo.CurrentCulture),
                    MaxLength = 5,
                    TextAlignment = TextAlignment.Right,
                    Width = 90,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    ToolTip = T.Or("lblReadOnlyDaysHelp", "−1 = altijd bewerkbaar")
                };
                lCell.SetResourceReference(StyleProperty, "ConfigText");
                // Typed characters other than digits and the minus sign are rejected; the parse in
                // TextChanged still decides what is stored.
                lCell.PreviewTextInput += (s, e) =>
                {
                    foreach (char lChar in e.Text)
                    {
                        if (char.IsDigit(lChar) || lChar == '-') continue;
                        e.Handled = true; return;
                    }
                };
                lCell.TextChanged += (s, e) =>
                {
                    // Invariant integer parse: "-1" stores -1, while "-" or "12-" fails, sets Tag
                    // to true and keeps the last valid value in the row; empty text is neither
                    // stored nor flagged.
                    bool lValid = int.TryParse(lCell.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int lDays);
                    lCell.Tag = !lValid && lCell.Text.Length > 0; // markeert een ongeldige, niet-lege waarde
                    if (lValid) Set(r, "readonly_days", lDays, false);
                };
                return lCell;
            }));

            // The active switch writes with a refresh, like the start column.
            _grid.Columns.Add(new CellColumn(T.Or("CHKACTIVE", "Actief"), 70, r => Switch(r, "active")));
        }

        /// <summary>
        /// DBNull, null and non-bool values count as false.
        /// </summary>
        private static bool Bool(DataRowView aRow, string aField) { return aRow[aField] is bool lValue && lValue; }

        /// <summary>Een schakelaar voor een ja/nee-veld; wijzigen past de rij meteen aan.</summary>
        private System.Windows.Controls.CheckBox Switch(DataRowView aRow, string aField)
        {
            System.Windows.Controls.CheckBox lSwitch = new System.Windows.Controls.CheckBox
            {
                IsChecked = Bool(aRow, aField),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            lSwitch.SetResourceReference(StyleProperty, "ConfigSwitch");
            // Click fires only on user toggles, so building the switch with IsChecked never writes
            // to the row.
            lSwitch.Click += (s, e) => Set(aRow, aField, lSwitch.IsChecked == true);
            return lSwitch;
        }

        /// <summary>De keuze wat er automatisch met de factuur gebeurt: niet, via Peppol of e-mail, of daarna
        /// ook naar CodaBox; die laatste keuze enkel als de tabel daar een kolom voor heeft.</summary>
        private FrameworkElement AutoSendChoice(DataRowView aRow)
        {
            // Three options map onto two bool columns: 0 means auto_send is false, 1 means
            // auto_send is true, and 2 also sets auto_codabox.
            var lOptions = new[]
            {
                new { Value = 0, Text = T.Or("lblInvAutoSendOff", "Niet") },
                new { Value = 1, Text = T.Or("lblInvAutoSendPeppolMail", "Peppol, anders e-mail") },
                new { Value = 2, Text = T.Or("lblInvAutoSendPlusCodabox", "Peppol of e-mail, daarna CodaBox") }
            };
            bool lCodabox = aRow.Row.Table.Columns.Contains("auto_codabox");
            // Trace: auto_send false gives 0 whatever auto_codabox holds; auto_send true and
            // auto_codabox true, with the column present, gives 2; any other case gives 1.
            int lCurrent = !Bool(aRow, "auto_send") ? 0 : lCodabox && Bool(aRow, "auto_codabox") ? 2 : 1;
            ComboBox lCombo = new ComboBox
            {
                ItemsSource = lCodabox ? lOptions : lOptions.Take(2).ToArray(),
                DisplayMemberPath = "Text",
                SelectedValuePath = "Value",
                SelectedValue = lCurrent,
                Margin = new Thickness(0, 0, 12, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            lCombo.SetResourceReference(StyleProperty, "ConfigCombo");
            lCombo.SelectionChanged += (s, e) =>
            {
                // No selection counts as 0, which turns automatic sending off.
                int lChoice = lCombo.SelectedValue is int lValue ? lValue : 0;
                // No refresh, so this combo box is not rebuilt while it handles its own selection.
                Set(aRow, "auto_send", lChoice > 0, false);
                if (lCodabox) Set(aRow, "auto_codabox", lChoice == 2, false);
            };
            return lCombo;
        }

        /// <summary>Een knop met de naam in de kleur van de status; een klik opent het palet.</summary>
        private FrameworkElement ColorLabel(DataRowView aRow)
        {
            // A non-int colour and the value 0 both fall back to the grey 156,163,175, as does a
            // null brush from ColorPalette.
            int lArgb = aRow["color"] is int i ? i : 0;
            Color lColor = ColorPalette.ToBrush(lArgb)?.Color ?? Color.FromRgb(156, 163, 175);
            if (lArgb == 0) lColor = Color.FromRgb(156, 163, 175);
            TextBlock lName = new TextBlock
            {
                FontSize = 11.5,
                FontWeight = FontWeights.SemiBold,
                Foreground = new SolidColorBrush(Readable(lColor, IsDarkTheme())),
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            // The text binds to the row, the DataContext the cell passes down, so renaming updates
            // the label without rebuilding it.
            lName.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("status_name") { Mode = System.Windows.Data.BindingMode.OneWay });
            // The pill uses the status colour at alpha 38 for the fill and 140 for the border, and
            // the readable variant for the text.
            Border lMark = new Border
            {
                Child = lName,
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(8, 1, 8, 2),
                BorderThickness = new Thickness(1),
                Background = new SolidColorBrush(Color.FromArgb(38, lColor.R, lColor.G, lColor.B)),
                BorderBrush = new SolidColorBrush(Color.FromArgb(140, lColor.R, lColor.G, lColor.B)),
                MaxWidth = 116
            };
            Button lButton = new Button
            {
                Content = lMark,
                Cursor = Cursors.Hand,
                Focusable = false,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                ToolTip = T.Or("lblClickForPalette", "Klik = kleur kiezen"),
                Template = BareButton()
            };
            // The palette starts at the current ARGB; the chosen value goes through Set, whose
            // refresh rebuilds this label in the new colour.
            lButton.Click += (s, e) => ColorPalette.Show(lButton, lArgb, false, true, argb => Set(aRow, "color", argb));
            return lButton;
        }

        private static ControlTemplate BareButton()
        {
            // A template holding only a content presenter, so the button shows the pill without
            // button chrome.
            return new ControlTemplate(typeof(Button)) { VisualTree = new FrameworkElementFactory(typeof(ContentPresenter)) };
        }

        // De helderheid van een kleur, van 0 tot 1.
        private static double Luminance(Color c) { return (0.299 * c.R + 0.587 * c.G + 0.114 * c.B) / 255; }

        private bool IsDarkTheme()
        {
            // The theme counts as dark when the CardGridRow brush is a solid colour with luminance
            // below 0.5; a missing or non-solid resource counts as light.
            return TryFindResource("CardGridRow") is SolidColorBrush lRow && Luminance(lRow.Color) < 0.5;
        }

        /// Een kleur als tekst op donkere en op lichte grond.
        private static Color Readable(Color c, bool aDark)
        {
            // The luminance uses weights 0.299, 0.587 and 0.114, so white gives 1 and black gives
            // 0.
            double l = Luminance(c);
            // On dark rows, colours at luminance 0.55 or below move 45% toward white: navy
            // (0,0,128), with luminance about 0.057, becomes (114,114,185).
            if (aDark) return l > 0.55 ? c : Color.FromRgb((byte)(c.R + (255 - c.R) * 0.45), (byte)(c.G + (255 - c.G) * 0.45), (byte)(c.B + (255 - c.B) * 0.45));
            // On light rows, colours at luminance 0.6 or above are scaled to 55%: yellow
            // (255,255,0), with luminance about 0.886, becomes (140,140,0).
            return l < 0.6 ? c : Color.FromRgb((byte)(c.R * 0.55), (byte)(c.G * 0.55), (byte)(c.B * 0.55));
        }

        private void Bind()
        {
            // GetData(false) is the editable table; the true variant is only read for the
            // next-status copy.
            _table = _statusses.GetData(false);
            _grid.ItemsSource = _table.DefaultView;
            SetButtons();
            ShowFlow();
        }

        /// <summary>Het verloop onder het raster: de startstatus, en daarnaast de status na het versturen.</summary>
        private void ShowFlow()
        {
            _flow.Children.Clear();
            // Only the first row marked initial is shown; Set normally keeps at most one.
            DataRowView lInitial = _table?.DefaultView.Cast<DataRowView>().FirstOrDefault(r => Bool(r, "initial"));
            if (lInitial == null) { _flow.Visibility = Visibility.Collapsed; return; }
            _flow.Visibility = Visibility.Visible;

            _flow.Children.Add(FlowText(T.Or("lblFlow", "Verloop") + ":"));
            _flow.Children.Add(FlowChip(lInitial));
            // The next status is looked up by status_id in the same view; if the id is missing or
            // no row matches, only the start chip appears.
            DataRowView lNext = lInitial["next_status_id"] is int lNextId
                ? _table.DefaultView.Cast<DataRowView>().FirstOrDefault(r => r["status_id"] is int id && id == lNextId)
                : null;
            if (lNext != null)
            {
                // Example: a start status whose next_status_id points to another row shows "Flow:
                // Start → send → That status".
                _flow.Children.Add(FlowText("→  " + T.Or("lblSendVerb", "versturen") + "  →"));
                _flow.Children.Add(FlowChip(lNext));
            }
        }

        private static TextBlock FlowText(string aText)
        {
            TextBlock lText = new TextBlock { Text = aText, FontSize = 12, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
            lText.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            return lText;
        }

        private static Border FlowChip(DataRowView aRow)
        {
            Border lChip = InvoiceCreateUi.Chip(Convert.ToString(aRow["status_name"], CultureInfo.CurrentCulture), "ChipGrey");
            lChip.Margin = new Thickness(0, 0, 8, 0);
            return lChip;
        }

        private void SetButtons()
        {
            // If IsChanged throws, the window treats the data as unchanged and disables save.
            bool lChanged; try { lChanged = _statusses.IsChanged; } catch { lChanged = false; }
            _save.IsEnabled = lChanged;
            RecordState = lChanged ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        /// <summary>Een wijziging: de opslaan-knop aan en de toestand "gewijzigd".</summary>
        private void MarkEdited() { _save.IsEnabled = true; RecordState = ConfigRecordState.Dirty; }

        /// <summary>Een cel in de rij wijzigen. De startstatus is enkelvoudig: een nieuwe startstatus wist
        /// de startstatus van de andere rijen.</summary>
        private void Set(DataRowView aRow, string aField, object aValue, bool aRefresh = true)
        {
            // Equal values return early, so reselecting the same option or retyping the same text
            // does not mark the window as changed; DBNull equals DBNull here.
            if (Equals(aRow[aField], aValue)) return;
            // BeginEdit and EndEdit commit the value to the row at once, so the table's change
            // tracking sees it before the next edit.
            aRow.BeginEdit();
            aRow[aField] = aValue;
            aRow.EndEdit();

            // Setting a row as start clears initial on every other row, keeping a single start
            // status.
            if (aField == "initial" && aValue is bool lInitial && lInitial && _table != null)
                foreach (DataRowView lOther in _table.DefaultView)
                    if (!ReferenceEquals(lOther.Row, aRow.Row) && Bool(lOther, "initial"))
                    { lOther.BeginEdit(); lOther["initial"] = false; lOther.EndEdit(); }
            MarkEdited();
            // A refresh rebuilds every cell, so radio buttons, combo boxes and colour labels
            // reflect the rows changed above.
            if (aRefresh) _grid.Items.Refresh(); // de cellen en de keuzelijsten volgen de gewijzigde rijen
            ShowFlow();
        }

        /// <summary>Opslaan en sluiten; bij een fout blijft het scherm open.</summary>
        private void Save()
        {
            // On failure the error is logged and shown, _saved stays false and the window stays
            // open.
            try { _statusses.Update(); }
            catch (Exception lException) { DebugLog.Warn("factuurstatussen: opslaan: " + lException, "Invoice"); MessageDialog.Warn(this, lException.Message); return; }
            _saved = true; CloseSaved();
        }

        /// <summary>Een nieuwe statusrij toevoegen, die rij kiezen en het naamveld de focus geven.</summary>
        private void Add()
        {
            try
            {
                _statusses.AddNew();
                // The new row is taken to be the last row of the default view, where AddNew is
                // expected to place it.
                DataRowView lLast = _table?.DefaultView.Cast<DataRowView>().LastOrDefault();
                if (lLast != null)
                {
                    _grid.SelectedItem = lLast;
                    _grid.ScrollIntoView(lLast);
                    // Focus is deferred to Background priority so the grid has generated the new
                    // row's container and cells first.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        DataGridRow lRow = _grid.ItemContainerGenerator.ContainerFromItem(lLast) as DataGridRow;
                        // The first TextBox found in a row, depth first, is the description box,
                        // because the start column holds only a radio button.
                        TextBox lName = lRow == null ? null : FindChild<TextBox>(lRow);
                        lName?.Focus();
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
                MarkEdited();
            }
            catch (Exception lException) { DebugLog.Warn("factuurstatussen: toevoegen: " + lException, "Invoice"); MessageDialog.Warn(this, lException.Message); }
        }

        /// <summary>De gekozen status verwijderen; een status die in gebruik is, kan niet weg.</summary>
        private void Remove()
        {
            try
            {
                DataRowView lRow = _grid.SelectedItem as DataRowView;
                if (lRow == null) return;
                // Rows whose status_id is not an integer are ignored without a message.
                if (!int.TryParse(Convert.ToString(lRow["status_id"], CultureInfo.InvariantCulture), out int lId)) return;
                // Delete returning false means the status is in use; the row stays and a warning
                // is shown.
                if (_statusses.Delete(lId)) { MarkEdited(); ShowFlow(); }
                else MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
            }
            catch (Exception lException) { DebugLog.Warn("factuurstatussen: verwijderen: " + lException, "Invoice"); MessageDialog.Warn(this, lException.Message); }
        }

        // Het eerste kind van het gevraagde type, diepte eerst.
        private static TChild FindChild<TChild>(DependencyObject aParent) where TChild : DependencyObject
        {
            // Depth first: each child is checked, then its subtree, before the next sibling, so
            // the first match in visual order wins.
            for (int lIndex = 0; lIndex < VisualTreeHelper.GetChildrenCount(aParent); lIndex++)
            {
                DependencyObject lChild = VisualTreeHelper.GetChild(aParent, lIndex);
                if (lChild is TChild lMatch) return lMatch;
                TChild lDeeper = FindChild<TChild>(lChild);
                if (lDeeper != null) return lDeeper;
            }
            return null;
        }

        /// <summary>Een kolom die per rij een eigen cel bouwt.</summary>
        private sealed class CellColumn : DataGridColumn
        {
            private readonly Func<DataRowView, FrameworkElement> _build;

            /// <summary>
            /// A width of 0 or less makes the column star-sized and take the remaining space.
            /// </summary>
            public CellColumn(string aHeader, double aWidth, Func<DataRowView, FrameworkElement> aBuild)
            {
                Header = aHeader;
                Width = aWidth > 0 ? new DataGridLength(aWidth) : new DataGridLength(1, DataGridLengthUnitType.Star);
                // The column is read-only, so the grid never switches a cell to editing mode; the
                // built controls do the editing.
                IsReadOnly = true;
                _build = aBuild;
            }

            protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
            {
                // Items that are not DataRowView, such as a placeholder row, get an empty cell.
                return dataItem is DataRowView lRow ? _build(lRow) : null;
            }

            protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
            {
                // Editing mode, if it is ever reached, shows the same live control as display
                // mode.
                return GenerateElement(cell, dataItem);
            }
        }
    }
}
