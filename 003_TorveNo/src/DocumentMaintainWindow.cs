/*
 * A WPF settings window for maintaining stored files of three document kinds, picked with
 * segmented radio buttons in the record bar. Each kind is loaded into a Documents object and its
 * DataTable, and the table's default view feeds the grid. Cell edits stay pending until Save calls
 * Update. Adding, replacing and removing files are sent straight to the Documents object. The save
 * button's enabled state, recomputed by SetButtons, is the shared signal for pending changes, and
 * closing the window or switching the kind checks it before anything is discarded. Opening a file
 * writes a temporary copy, waits for the editor on a background task, and writes changed bytes
 * back on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using MahApps.Metro.IconPacks;
using Microsoft.Win32;
using Drabezo.TorveNo.BusinessLayer;
using Path = System.IO.Path;

namespace TorveNo {
    /// <summary>
    /// Fills the base window's command bar, record bar and content, and answers its SaveRequested
    /// and AddRequested events with the same save and add logic as the buttons.
    /// </summary>
    internal sealed class DocumentMaintainWindow : ConfigWindow {
        #region Design

        private readonly ConnectedUser _user;
        private readonly DataGrid _grid = new DataGrid();
        /// <summary>
        /// Starts disabled. From then on, its IsEnabled value is the window's dirty flag, set only
        /// by SetButtons.
        /// </summary>
        private readonly Button _save = new Button { IsEnabled = false };

        /// <summary>
        /// Set true after a successful save, an add, a file replacement, an edited file written
        /// back, or a finished mailing import. A caller can read it after the window closes.
        /// </summary>
        public bool Changed { get; private set; }

        /// <summary>
        /// The buttons are kept so that Type_Changed can re-check the previous segment when saving
        /// fails.
        /// </summary>
        private readonly RadioButton[] _typeButtons = new RadioButton[3];
        /// <summary>
        /// Replaced in BuildRecordBar. Position i names the kind that CurrentType maps from index
        /// i.
        /// </summary>
        private string[] _typeNames = new string[3];
        private readonly Button _remove = new Button();
        private readonly TextBlock _removeText = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBlock _count = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 12.5,
            Margin = new Thickness(12, 0, 12, 0)
        };
        private readonly TextBox _search = new TextBox
        {
            Width = 190,
            Margin = new Thickness(0, 0, 12, 0),
            Visibility = Visibility.Collapsed
        };
        private readonly CheckBox _showInactive = new CheckBox { IsChecked = true, VerticalAlignment = VerticalAlignment.Center };
        private readonly EmptyState _empty = new EmptyState
        {
            Icon = PackIconLucideKind.FileText,
            Visibility = Visibility.Collapsed,
            IsHitTestVisible = false
        };

        #endregion Design

        /// <summary>
        /// The index of the selected segment; 0 is the first segment, which is checked at startup.
        /// </summary>
        private int _typeIndex;
        private DataGridTextColumn _description;
        private DataGridTextColumn _folder;
        /// <summary>
        /// Both _documents and _table are replaced on every LoadType, so they always belong to the
        /// kind currently shown.
        /// </summary>
        private Documents _documents;
        private DataTable _table;
        /// <summary>
        /// True only while a segment is re-checked in code, so that the Checked event it raises
        /// does not start another type switch.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Set after a save that leads to closing, so Window_Closing does not ask again.
        /// </summary>
        private bool _closingDecided;

        public DocumentMaintainWindow(Window aOwner, ConnectedUser aUser) {
            _user = aUser;
            Title = T.Or("lbldocuments", "Documenten");
            // Any value other than "0" counts as multi-club, including the empty string that Param
            // returns on failure. The multi-club layout is wider and adds a club column.
            bool lMultiClub = Param("multi_club_type") != "0";
            Owner = aOwner;
            Width = lMultiClub ? 1060 : 910;
            Height = 580;
            MinWidth = 680;
            MinHeight = 480;
            WindowStartupLocation = aOwner == null
                ? WindowStartupLocation.CenterScreen
                : WindowStartupLocation.CenterOwner;
            // A missing icon resource is ignored, and the window opens without an icon.
            try { Icon = AppIcons.Source("Menu/lbldocuments.png"); } catch { }
            ContentScrolls = false;
            CommandBar = BuildCommandBar();
            RecordBar = BuildRecordBar();
            Content = BuildContent(lMultiClub);
            // The mailing import runs before the first load, so any files it adds already show in
            // the first grid.
            Loaded += delegate { OfferMailingFolder(); LoadType(); };
            Closing += Window_Closing;
            // Only saves when there are pending changes, and closes only when the save succeeded.
            SaveRequested += delegate {
                if (_save.IsEnabled && Save()) {
                    _closingDecided = true;
                    Close();
                }
            };
            AddRequested += AddFiles;
            // Escape goes through Close, so Window_Closing still offers to save pending changes.
            PreviewKeyDown += delegate(object s, KeyEventArgs e) {
                if (e.Key == Key.Escape) {
                    e.Handled = true;
                    Close();
                }
            };
        }

        /// <summary>
        /// Falls back to 0 when no current club is set.
        /// </summary>
        private int ClubId { get { return ((BaseImageEntity)_user.CurrentClub)?.Id ?? 0; } }
        private string Employee { get { return _user.CurrentEmployee?.FullName ?? string.Empty; } }

        /// <summary>
        /// Returns an empty string both when the parameter is null and when reading it throws.
        /// </summary>
        private string Param(string aName) {
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Maps segment index i to DocumentType value i + 1; a negative index is clamped to 0, so
        /// it gives value 1.
        /// </summary>
        private DocumentType CurrentType { get { return (DocumentType)(Math.Max(0, _typeIndex) + 1); } }

        #region Opbouw

        /// <summary>
        /// Builds the left-hand buttons (save, cancel, separator, add, remove) with the row count
        /// docked on the right.
        /// </summary>
        private UIElement BuildCommandBar() {
            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal };

            _save.SetResourceReference(StyleProperty, "ConfigPrimary");
            _save.Content = CommandContent(PackIconLucideKind.Save, T.Or("btnSaveAndClose", "Opslaan en sluiten"), null);
            _save.ToolTip = "Ctrl+S";
            // The window closes only when Save returns true; otherwise it stays open with its
            // edits still pending.
            _save.Click += delegate {
                if (Save()) { _closingDecided = true; Close(); }
            };
            lButtons.Children.Add(_save);

            Button lCancel = new Button { Content = T.Or("btnNeoCancel", "Annuleren"), ToolTip = "Esc" };
            lCancel.SetResourceReference(StyleProperty, "ConfigButton");
            lCancel.Click += delegate { Close(); };
            lButtons.Children.Add(lCancel);

            lButtons.Children.Add(Separator());

            Button lAdd = new Button {
                ToolTip = "Ctrl+N",
                Content = CommandContent(
                    PackIconLucideKind.Plus,
                    T.Or("lblAddFiles", "Bestanden toevoegen"),
                    new SolidColorBrush(Color.FromRgb(0x2e, 0x7d, 0x32)))
            };
            lAdd.SetResourceReference(StyleProperty, "ConfigButton");
            lAdd.Click += delegate { AddFiles(); };
            lButtons.Children.Add(lAdd);

            // The text block is held in _removeText so that SetRemoveButton can append the
            // selection count to it later.
            StackPanel lRemoveContent = CommandContent(PackIconLucideKind.Trash, null, null);
            _removeText.Text = T.Or("btndelete", "Verwijderen");
            lRemoveContent.Children.Add(_removeText);
            _remove.Content = lRemoveContent;
            _remove.SetResourceReference(StyleProperty, "ConfigDanger");
            _remove.IsEnabled = false;
            _remove.Click += delegate { RemoveSelected(); };
            lButtons.Children.Add(_remove);

            _count.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            DockPanel lBar = new DockPanel { LastChildFill = false };
            DockPanel.SetDock(lButtons, Dock.Left);
            lBar.Children.Add(lButtons);
            DockPanel.SetDock(_count, Dock.Right);
            lBar.Children.Add(_count);
            return lBar;
        }

        /// <summary>
        /// The third segment label comes from the fittest_label parameter when it is not blank, and
        /// from the translated default otherwise.
        /// </summary>
        private UIElement BuildRecordBar() {
            string lFittest = Param("fittest_label");
            _typeNames = new[] {
                T.Or("lbldocuments", "Documenten"),
                T.Or("lblDocReminders", "Herinneringen"),
                string.IsNullOrWhiteSpace(lFittest) ? T.Or("lblFittest", "Fit-test") : lFittest
            };
            StackPanel lSegments = new StackPanel { Orientation = Orientation.Horizontal };
            for (int i = 0; i < _typeNames.Length; i++) {
                // A copy of the loop variable, so that each Checked handler passes its own index
                // rather than the final value of i.
                int lIndex = i;
                RadioButton lButton = new RadioButton {
                    GroupName = "documenttypes",
                    Content = _typeNames[i],
                    IsChecked = i == 0,
                    Focusable = true
                };
                lButton.SetResourceReference(StyleProperty, "CompactSegment");
                AutomationProperties.SetName(lButton, _typeNames[i]);
                // The handler is attached after IsChecked is set, so checking the first button
                // during construction does not call Type_Changed.
                lButton.Checked += delegate { Type_Changed(lIndex); };
                _typeButtons[i] = lButton;
                lSegments.Children.Add(lButton);
            }
            Border lSegmented = new Border { Child = lSegments };
            lSegmented.SetResourceReference(StyleProperty, "CompactSegments");

            StackPanel lTools = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            _search.SetResourceReference(StyleProperty, "CardSearchBox");
            _search.Tag = T.Or("lblSearchDots", "Zoeken…");
            // Typing in the search box and toggling the inactive checkbox both rebuild the row
            // filter immediately.
            _search.TextChanged += delegate { ApplyFilter(); };
            lTools.Children.Add(_search);
            _showInactive.Content = T.Or("lblShowInactive", "Inactieve tonen");
            _showInactive.Checked += delegate { ApplyFilter(); };
            _showInactive.Unchecked += delegate { ApplyFilter(); };
            lTools.Children.Add(_showInactive);

            DockPanel lBar = new DockPanel { LastChildFill = false };
            DockPanel.SetDock(lSegmented, Dock.Left);
            lBar.Children.Add(lSegmented);
            DockPanel.SetDock(lTools, Dock.Right);
            lBar.Children.Add(lTools);
            return lBar;
        }

        /// <summary>
        /// Puts the grid and the empty-state overlay in one grid cell, wraps them in a card, and
        /// docks a note underneath.
        /// </summary>
        private UIElement BuildContent(bool aMultiClub) {
            MemberConfigUi.StyleGrid(_grid);
            _grid.SelectionMode = DataGridSelectionMode.Extended;
            _grid.SelectionChanged += delegate { SetRemoveButton(); };
            _grid.SetResourceReference(StyleProperty, "ExeCardGrid");
            _grid.RowHeight = 32;
            // CellEditEnding is raised before the edited value reaches the row, so the change
            // check is deferred until the commit has happened.
            _grid.CellEditEnding += delegate { SetButtonsLater(); };
            _grid.PreviewTextInput += Grid_PreviewTextInput;
            AddColumns(aMultiClub);
            // A one-click checkbox writes its value straight into the row, then re-evaluates
            // pending changes.
            MemberConfigUi.OneClickChecks(_grid, delegate(DataRowView r, string f, bool v) {
                MemberConfigUi.SetValue(r, f, v);
                MarkEdited();
            });
            // Inactieve documenten worden uitgegrijsd getoond.
            Style lRowStyle = new Style(typeof(DataGridRow), TryFindResource("ExeCardGridRow") as Style);
            // The trigger binds to the row's active column and sets the greyed foreground when the
            // value is false.
            DataTrigger lInactive = new DataTrigger { Binding = new System.Windows.Data.Binding("active"), Value = false };
            lInactive.Setters.Add(new Setter(Control.ForegroundProperty,
                new SolidColorBrush(Color.FromRgb(0x9a, 0xa5, 0xb1))));
            lRowStyle.Triggers.Add(lInactive);
            _grid.RowStyle = lRowStyle;
            Grid lArea = new Grid();
            lArea.Children.Add(_grid);
            // The empty-state overlay sits on top of the grid but is not hit-testable, so clicks
            // still reach the grid beneath it.
            lArea.Children.Add(_empty);
            Border lCard = new Border { Child = lArea };
            lCard.SetResourceReference(StyleProperty, "ExeCardGridCard");

            TextBlock lNote = ConfigCode.Note(T.Or("lblDocsSavedAtOnce", "Toevoegen en Vervangen worden meteen bewaard."));
            lNote.FontSize = 12;
            lNote.Margin = new Thickness(2, 8, 0, 0);
            DockPanel lPanel = new DockPanel();
            DockPanel.SetDock(lNote, Dock.Bottom);
            lPanel.Children.Add(lNote);
            lPanel.Children.Add(lCard);
            return lPanel;
        }

        /// <summary>
        /// Builds a 14-pixel icon followed by an optional label. A null text gives the icon alone,
        /// which is how the remove button adds its own changeable label.
        /// </summary>
        private static StackPanel CommandContent(PackIconLucideKind aKind, string aText, Brush aIconBrush) {
            PackIconLucide lIcon = new PackIconLucide {
                Kind = aKind,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            if (aIconBrush != null) { lIcon.Foreground = aIconBrush; }
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            lPanel.Children.Add(lIcon);
            if (aText != null) { lPanel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center }); }
            return lPanel;
        }

        private static PackIconLucide Glyph(PackIconLucideKind aKind) {
            PackIconLucide lIcon = new PackIconLucide { Kind = aKind };
            lIcon.SetResourceReference(StyleProperty, "ConfigGlyph");
            return lIcon;
        }

        private static Rectangle Separator() {
            Rectangle lSeparator = new Rectangle();
            lSeparator.SetResourceReference(StyleProperty, "ConfigSep");
            return lSeparator;
        }

        /// <summary>
        /// Each cell holds three icon buttons: open, replace file and download. Each one calls its
        /// handler with the row that the cell shows.
        /// </summary>
        private DataGridTemplateColumn FileActionsColumn() {
            FrameworkElementFactory lPanel = new FrameworkElementFactory(typeof(StackPanel));
            lPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            lPanel.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            lPanel.AppendChild(RowAction(PackIconLucideKind.ExternalLink, T.Or("mnuOpen", "Openen"), OpenDocument));
            lPanel.AppendChild(RowAction(PackIconLucideKind.Upload, T.Or("lblReplaceDocFile", "Bestand vervangen"), ReplaceFile));
            lPanel.AppendChild(RowAction(PackIconLucideKind.Download, T.Or("lblDownloadDoc", "Downloaden"), ExportRow));
            return new DataGridTemplateColumn {
                Header = T.Or("lblFileName", "Bestand"),
                CellTemplate = new DataTemplate { VisualTree = lPanel },
                Width = 104,
                CanUserResize = false,
                CanUserSort = false,
                IsReadOnly = true,
                CellStyle = PosConfigUi.ConfigCompactCell()
            };
        }

        private DataGridTemplateColumn AutoPrintColumn() {
            // Aantal automatische afdrukken: 0, 1 of 2.
            FrameworkElementFactory lPanel = new FrameworkElementFactory(typeof(StackPanel));
            lPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            // One radio button is built for each print count from 0 to 2; lValue keeps that count
            // for the click handler.
            for (int i = 0; i <= 2; i++) {
                int lValue = i;
                FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(RadioButton));
                lButton.SetValue(ContentControl.ContentProperty, i.ToString());
                lButton.SetValue(Control.PaddingProperty, new Thickness(9, 0, 9, 0));
                lButton.SetValue(HeightProperty, 22.0);
                lButton.SetResourceReference(StyleProperty, "CompactSegment");
                // The converter checks the button whose count matches auto_print. Its ConvertBack
                // writes nothing, so the stored value changes only through the click handler
                // below.
                lButton.SetBinding(ToggleButton.IsCheckedProperty, new System.Windows.Data.Binding("auto_print") {
                    Converter = PrintCountIs.Instance,
                    ConverterParameter = lValue,
                    Mode = BindingMode.TwoWay
                });
                // Skips the write when the row already holds the clicked count. This keeps a
                // repeat click from marking the data as edited.
                lButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(delegate(object s, RoutedEventArgs e) {
                    if (!(((FrameworkElement)s).DataContext is DataRowView lRow)) { return; }
                    IConvertible lCurrent = lRow["auto_print"] as IConvertible;
                    if (lCurrent != null && !(lRow["auto_print"] is DBNull) && lCurrent.ToInt32(null) == lValue) { return; }
                    DataColumn lColumn = lRow.Row.Table.Columns["auto_print"];
                    // De waarde moet het type van de kolom hebben.
                    MemberConfigUi.SetValue(lRow, "auto_print", Convert.ChangeType(lValue, lColumn.DataType));
                    MarkEdited();
                }));
                lPanel.AppendChild(lButton);
            }
            FrameworkElementFactory lSegmented = new FrameworkElementFactory(typeof(Border));
            lSegmented.SetResourceReference(StyleProperty, "CompactSegments");
            lSegmented.AppendChild(lPanel);
            // The column is read-only, so the grid never tries to enter edit mode on it; sorting
            // still works on the auto_print value.
            return new DataGridTemplateColumn {
                Header = T.Or("btnPrint", "Afdrukken"),
                CellTemplate = new DataTemplate { VisualTree = lSegmented },
                Width = 110,
                CanUserResize = false,
                SortMemberPath = "auto_print",
                IsReadOnly = true,
                CellStyle = PosConfigUi.ConfigCompactCell()
            };
        }

        /// <summary>
        /// Builds a small flat icon button from a template whose border is named "bd", so the hover
        /// trigger can target it by that name.
        /// </summary>
        private static FrameworkElementFactory RowAction(PackIconLucideKind aKind, string aToolTip, Action<DataRowView> aClick) {
            FrameworkElementFactory lIcon = new FrameworkElementFactory(typeof(PackIconLucide));
            lIcon.SetValue(PackIconLucide.KindProperty, aKind);
            lIcon.SetValue(WidthProperty, 14.0);
            lIcon.SetValue(HeightProperty, 14.0);
            lIcon.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lIcon.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lIcon.SetResourceReference(ForegroundProperty, "Text2");
            FrameworkElementFactory lCell = new FrameworkElementFactory(typeof(Border), "bd");
            lCell.SetValue(Border.CornerRadiusProperty, new CornerRadius(6));
            lCell.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            lCell.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
            lCell.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            lCell.AppendChild(lIcon);
            ControlTemplate lCellTemplate = new ControlTemplate(typeof(Button)) { VisualTree = lCell };
            Trigger lHover = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
            lHover.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("NavHover"), "bd"));
            lCellTemplate.Triggers.Add(lHover);

            FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button));
            lButton.SetValue(Control.TemplateProperty, lCellTemplate);
            lButton.SetValue(WidthProperty, 28.0);
            lButton.SetValue(HeightProperty, 24.0);
            lButton.SetValue(MarginProperty, new Thickness(0, 0, 4, 0));
            lButton.SetValue(ToolTipProperty, aToolTip);
            lButton.SetValue(AutomationProperties.NameProperty, aToolTip);
            lButton.SetValue(CursorProperty, Cursors.Hand);
            // Not focusable, so clicking a row action does not take keyboard focus away from the
            // grid.
            lButton.SetValue(FocusableProperty, false);
            // Calls the action only when the cell's DataContext is a DataRowView; any other
            // context is ignored.
            lButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(delegate(object s, RoutedEventArgs e) {
                if (((FrameworkElement)s).DataContext is DataRowView lRow) { aClick?.Invoke(lRow); }
            }));
            return lButton;
        }

        /// <summary>
        /// Column order is active, description, folder, auto print, language, club (only for
        /// multi-club), then file actions.
        /// </summary>
        private void AddColumns(bool aMultiClub) {
            _grid.Columns.Add(MemberConfigUi.CheckColumn(T.Or("chkactive", "Actief"), "active", 60));
            _description = MemberConfigUi.TextColumn(T.Or("lbldescription", "Omschrijving"), "description", 0);
            _grid.Columns.Add(_description);
            _folder = MemberConfigUi.TextColumn(T.Or("LBLFOLDER", "Map"), "folder", 150);
            _grid.Columns.Add(_folder);
            _grid.Columns.Add(AutoPrintColumn());
            // Languages are shown by description, or by id when the description is blank. When
            // reading them fails, the combo column gets a null source and a warning is logged.
            IEnumerable lLanguages = null;
            try { lLanguages = _user.Languages.Items.Select(delegate(Language l) {
                return new { Id = l.Id, Name = string.IsNullOrWhiteSpace(l.Description) ? l.Id : l.Description };
            }).ToList(); }
            catch (Exception e) { DebugLog.Warn("documenten: talen: " + e.Message, "Documents"); }
            _grid.Columns.Add(MemberConfigUi.ComboColumn(T.Or("LBLLANGUAGE", "Taal"),
                "lang_id", lLanguages, "Id", "Name", 130));
            if (aMultiClub) {
                DataView lClubs = null;
                // The club list is loaded as a DataView. The column stores the owner value in
                // owner_id and shows the name; a failed load leaves the source null.
                try { lClubs = _user.Clubs.GetData(true).DefaultView; }
                catch (Exception e) { DebugLog.Warn("documenten: clubs: " + e.Message, "Documents"); }
                _grid.Columns.Add(MemberConfigUi.ComboColumn(T.Or("lblclubname", "Club"),
                    "owner_id", lClubs, "owner", "name", 150));
            }
            _grid.Columns.Add(FileActionsColumn());
        }

        #endregion

        #region Laden en filteren

        /// <summary>
        /// Loads the rows of the current kind. A load failure is logged and shown, and the rest of
        /// the refresh still runs on whatever table is present.
        /// </summary>
        private void LoadType() {
            try {
                _documents = new Documents(_user, CurrentType);
                _table = _documents.GetData(false);
                _grid.ItemsSource = _table.DefaultView;
            }
            catch (Exception e) {
                DebugLog.Warn("documenten: laden: " + e, "Documents");
                MessageDialog.Warn(this, e.Message);
            }
            // The folder column is shown only for the Document kind.
            _folder.Visibility = CurrentType == DocumentType.Document ? Visibility.Visible : Visibility.Collapsed;
            ApplyFilter();
            // Selects the first row when there is one, which also enables the remove button.
            if (_grid.Items.Count > 0) { _grid.SelectedIndex = 0; }
            SetButtons();
            SizeToRows();
        }

        /// <summary>
        /// Builds the view's RowFilter from the inactive toggle and the search text, then refreshes
        /// the count, the empty state, the search box visibility and the remove button.
        /// </summary>
        private void ApplyFilter() {
            if (_table == null) { return; }
            DataView lView = _table.DefaultView;
            string lText = (_search.Text ?? string.Empty).Trim();
            List<string> lParts = new List<string>();
            if (!_showInactive.IsChecked.GetValueOrDefault()) { lParts.Add("active = true"); }
            if (lText.Length > 0) {
                // The search text is escaped for a LIKE expression: single quotes are doubled and
                // [, % and * are wrapped in brackets. For example, typing 50% gives description
                // LIKE '%50[%]%'.
                lParts.Add("description LIKE '%" + lText.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]") + "%'");
            }
            // If the expression is still rejected, the filter is cleared and all rows are shown
            // instead of raising an error.
            try { lView.RowFilter = string.Join(" AND ", lParts); }
            catch { lView.RowFilter = string.Empty; }
            // Counts every row that is not marked deleted, ignoring the filter, so removed rows
            // still waiting for a save are not counted.
            int lAll = _table.Rows.Cast<DataRow>().Count(r => r.RowState != DataRowState.Deleted);
            // Het zoekvak verschijnt pas vanaf 12 regels, of zolang er een zoektekst is.
            _search.Visibility = lAll >= 12 || lText.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
            _count.Text = CountText(lView.Count, lAll);
            _empty.Title = T.Or("lblNoDocumentsYetTitle", "Nog geen documenten");
            _empty.Text = T.Or("msgListEmptyAddHint", "Klik op Toevoegen om er een aan te maken.");
            // The empty state appears only when the kind has no rows at all; a filter that hides
            // every row leaves the grid empty without it.
            _empty.Visibility = lAll == 0 ? Visibility.Visible : Visibility.Collapsed;
            SetRemoveButton();
        }

        /// <summary>
        /// Builds the count label. The plural form is chosen from the total count, and {0} and {1}
        /// are replaced by the shown and total counts.
        /// </summary>
        private string CountText(int aShown, int aAll) {
            switch (CurrentType) {
                case DocumentType.Document:
                    return aShown == aAll
                        ? ClubUtilities.ResolvePlural(
                            T.Or("lblDocumentsCount", "{0} documenten"), aAll).Replace("{0}", aAll.ToString())
                        : ClubUtilities.ResolvePlural(
                            T.Or("lblDocumentsOfCount", "{0} van {1} documenten"), aAll)
                            .Replace("{0}", aShown.ToString()).Replace("{1}", aAll.ToString());
                case DocumentType.Reminder:
                    return aShown == aAll
                        ? ClubUtilities.ResolvePlural(
                            T.Or("lblDocRemindersCount", "{0} herinneringen"), aAll).Replace("{0}", aAll.ToString())
                        : ClubUtilities.ResolvePlural(
                            T.Or("lblDocRemindersOfCount", "{0} van {1} herinneringen"), aAll)
                            .Replace("{0}", aShown.ToString()).Replace("{1}", aAll.ToString());
                default:
                    // The third kind has no count text of its own, so it uses its segment name
                    // with the index clamped to the array. For example, 3 of 10 shown gives "3",
                    // the lblCountOf text, "10" and the name.
                    string lUnit = _typeNames[Math.Min(_typeNames.Length - 1, Math.Max(0, _typeIndex))] ?? string.Empty;
                    return aShown == aAll
                        ? aAll + " " + lUnit
                        : aShown + " " + T.Or("lblCountOf", "van") + " " + aAll + " " + lUnit;
            }
        }

        /// <summary>
        /// The label gains the count only for more than one selected row; for example, three
        /// selected rows show the delete text followed by " (3)".
        /// </summary>
        private void SetRemoveButton() {
            int lSelected = _grid.SelectedItems.OfType<DataRowView>().Count();
            _remove.IsEnabled = lSelected > 0;
            _removeText.Text = T.Or("btndelete", "Verwijderen") + (lSelected > 1 ? " (" + lSelected + ")" : string.Empty);
        }

        /// <summary>
        /// Sizes the window to the visible rows: the row count is clamped to 6..16, times 32
        /// pixels, plus 236. For example, 10 rows give 556, and 2 rows give 428, which is raised to
        /// the 480 minimum. The work area height minus 60 caps the result.
        /// </summary>
        private void SizeToRows() {
            int lRows = _table == null ? 0 : _table.DefaultView.Count;
            double lWanted = 236 + Math.Max(6, Math.Min(lRows, 16)) * 32;
            Height = Math.Max(480, Math.Min(lWanted, SystemParameters.WorkArea.Height - 60));
        }

        #endregion

        #region Rijen

        /// <summary>
        /// Returns 0 when the row is null or doc_id is not a boxed int, for example DBNull.
        /// </summary>
        private static int DocId(DataRowView aRow) {
            object lId = aRow?["doc_id"];
            return lId is int ? (int)lId : 0;
        }

        private DataRowView SelectedRow { get { return _grid.SelectedItem as DataRowView; } }

        /// <summary>
        /// Ids of 0 or less give null without a lookup. Callers use that null to refuse actions on
        /// rows that have no stored document.
        /// </summary>
        private Document FindDocument(DataRowView aRow) {
            int lId = DocId(aRow);
            return lId <= 0 ? null : _documents?.FindById(lId);
        }

        /// <summary>
        /// Excel files for the fit-test kind and Word files otherwise. The trailing wildcard lets
        /// *.xls* match .xlsx and *.doc* match .docx.
        /// </summary>
        private string FileFilter {
            get {
                if (CurrentType == DocumentType.Fittest) { return "Excel (*.xls, *.xlsx)|*.xls*"; }
                return "Word (*.doc, *.docx)|*.doc*";
            }
        }

        /// <summary>
        /// Asks ConfigChanges whether the table holds real changes; a failing check counts as no
        /// changes. The record state shown by the base window follows the save button.
        /// </summary>
        private void SetButtons() {
            bool lChanged;
            try { lChanged = ConfigChanges.HasRealChanges(_table); }
            catch { lChanged = false; }
            _save.IsEnabled = lChanged;
            RecordState = _save.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        private void MarkEdited() { SetButtons(); }

        /// <summary>
        /// Runs the check at Background priority, after the pending cell commit has been processed.
        /// </summary>
        private void SetButtonsLater() {
            Dispatcher.BeginInvoke(new Action(SetButtons), DispatcherPriority.Background);
        }

        /// <summary>
        /// Every piece of text typed into the grid schedules a change check.
        /// </summary>
        private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e) { SetButtonsLater(); }

        #endregion

        #region Opslaan en oproepmomenten

        /// <summary>
        /// Commits open cell edits first, so values still being typed reach the table before
        /// Update. With no Documents object there is nothing to save, which counts as success.
        /// </summary>
        private bool Save() {
            MemberConfigUi.CommitEdits(_grid);
            if (_documents == null) { return true; }
            try { _documents.Update(); }
            catch (Exception e) {
                DebugLog.Warn("documenten: opslaan: " + e, "Documents");
                MessageDialog.Warn(this, e.Message);
                // On failure, the window keeps its pending changes and callers do not close or
                // switch kinds.
                return false;
            }
            Changed = true;
            SetButtons();
            return true;
        }

        /// <summary>
        /// Commits edits and recomputes the dirty flag before deciding. A null answer means the
        /// choice dialog was dismissed, which cancels closing. Choosing save cancels closing if the
        /// save fails, and choosing don't save closes without saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            MemberConfigUi.CommitEdits(_grid);
            SetButtons();
            if (!_closingDecided && _save.IsEnabled) {
                bool? lChoice = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
                    T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
                if (lChoice == null) { e.Cancel = true; return; }
                if (lChoice.GetValueOrDefault() && !Save()) { e.Cancel = true; return; }
            }
            // Reached on every close that is not cancelled.
            _user.Documents = null;
        }

        /// <summary>
        /// The new index is stored before the prompt. When the user declines saving, LoadType
        /// reloads the new kind and the unsaved edits of the old one are dropped.
        /// </summary>
        private void Type_Changed(int aIndex) {
            if (_loading || aIndex == _typeIndex) { return; }
            int lPrevious = _typeIndex;
            _typeIndex = aIndex;
            MemberConfigUi.CommitEdits(_grid);
            SetButtons();
            if (_save.IsEnabled && MessageDialog.Ask(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?")) && !Save()) {
                // Saving failed, so the previous type and its pending edits stay in view.
                _typeIndex = lPrevious;
                _loading = true;
                // Re-checking the old segment raises Checked again; _loading makes that call
                // return at once, and the finally block clears the flag even if setting it throws.
                try { _typeButtons[lPrevious].IsChecked = true; }
                finally { _loading = false; }
                return;
            }
            LoadType();
        }

        #endregion

        #region Toevoegen, verwijderen, exporteren

        /// <summary>
        /// Adds each chosen file with its name minus extension as description, reading the whole
        /// file into memory. An error stops the loop, and files added before it stay added.
        /// </summary>
        private void AddFiles() {
            if (_documents == null) { return; }
            MemberConfigUi.CommitEdits(_grid);
            OpenFileDialog lDialog = new OpenFileDialog {
                Filter = FileFilter,
                FilterIndex = 1,
                Multiselect = true
            };
            if (!lDialog.ShowDialog(this).GetValueOrDefault()) { return; }
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                foreach (string lFile in lDialog.FileNames) {
                    // The fourth argument is 0 here; OfferMailingFolder passes its print count in
                    // the same position.
                    _documents.Add(CurrentType, _user.CultureId, ClubId, 0,
                        Path.GetFileNameWithoutExtension(lFile), string.Empty,
                        File.ReadAllBytes(lFile), Path.GetFileName(lFile), Employee);
                    Changed = true;
                }
            }
            catch (Exception e) {
                DebugLog.Warn("documenten: toevoegen: " + e, "Documents");
                MessageDialog.Warn(this, e.Message);
            }
            finally { Mouse.OverrideCursor = null; }
            // Clears the search so the new rows are not hidden. Changing the text already triggers
            // ApplyFilter through TextChanged, and the explicit call below covers the case of an
            // empty search.
            if (_search.Text.Length > 0) { _search.Text = string.Empty; }
            ApplyFilter();
            // Het laatst toegevoegde document krijgt de focus.
            DataRowView lNew = _table?.DefaultView.Cast<DataRowView>().LastOrDefault();
            MemberConfigUi.FocusRow(_grid, lNew, null);
            SetButtons();
        }

        /// <summary>
        /// Asks once for the whole selection. A single row is named by its description, or "-" when
        /// that is not a string; several rows use the plural prompt with the count.
        /// </summary>
        private void RemoveSelected() {
            MemberConfigUi.CommitEdits(_grid);
            List<DataRowView> lRows = _grid.SelectedItems.OfType<DataRowView>().ToList();
            if (lRows.Count == 0) { return; }
            string lPrompt = lRows.Count == 1
                ? T.Or("msgDeleteRowNamed", "'{0}' verwijderen?").Replace("{0}", lRows[0]["description"] as string ?? "-")
                : ClubUtilities.ResolvePlural(
                    T.Or("msgDeleteRows", "{0} rijen verwijderen?"), lRows.Count).Replace("{0}", lRows.Count.ToString());
            if (!MessageDialog.Ask(this, lPrompt)) { return; }
            // Remembers the selected position, so that selection can be placed near it after the
            // rows are gone.
            int lIndex = _grid.SelectedIndex;
            try {
                // The ids are copied into a list first. Rows without a positive id are skipped,
                // and MarkEdited runs only for deletions that Delete reports as done.
                foreach (int lId in lRows.Select(DocId).Where(i => i > 0).ToList()) {
                    if (_documents.Delete(lId)) { MarkEdited(); }
                }
            }
            catch (Exception e) {
                DebugLog.Warn("documenten: verwijderen: " + e, "Documents");
                MessageDialog.Warn(this, e.Message);
            }
            ApplyFilter();
            // Clamps the old position to the remaining rows; for example, index 5 with 3 rows left
            // selects index 2.
            if (_grid.Items.Count > 0) { _grid.SelectedIndex = Math.Min(Math.Max(0, lIndex), _grid.Items.Count - 1); }
        }

        /// <summary>
        /// Needs a stored document; otherwise the user is asked to save first. The suggested name
        /// is the row's file name without any directory part.
        /// </summary>
        private void ExportRow(DataRowView aRow) {
            Document lDocument = FindDocument(aRow);
            if (lDocument == null) { MessageDialog.Info(this, T.Or("msgSaveFirst", "Sla eerst op.")); return; }
            string lFileName = Path.GetFileName(aRow["filename"] as string ?? string.Empty);
            SaveFileDialog lDialog = new SaveFileDialog {
                Filter = T.Or("lblFiles", "Bestanden") + " (*.*)|*.*",
                FilterIndex = 1,
                FileName = lFileName
            };
            if (!lDialog.ShowDialog(this).GetValueOrDefault()) { return; }
            try {
                // The bytes are fetched only after a target is chosen. Null bytes give the
                // not-opened warning, and nothing is written.
                byte[] lData = lDocument.DocumentObject;
                if (lData == null) { MessageDialog.Warn(this, NotOpened(lFileName)); return; }
                File.WriteAllBytes(lDialog.FileName, lData);
            }
            catch (Exception e) {
                DebugLog.Warn("documenten: exporteren: " + e, "Documents");
                MessageDialog.Warn(this, e.Message);
            }
        }

        /// <summary>
        /// Replaces the stored file with one chosen from disk. The wait cursor is reset in both
        /// paths, but the info message appears only after a successful update.
        /// </summary>
        private void ReplaceFile(DataRowView aRow) {
            Document lDocument = FindDocument(aRow);
            if (lDocument == null) { return; }
            OpenFileDialog lDialog = new OpenFileDialog { Filter = FileFilter, FilterIndex = 1 };
            if (!lDialog.ShowDialog(this).GetValueOrDefault()) { return; }
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                lDocument.UpdateDocumentFile(File.ReadAllBytes(lDialog.FileName), Path.GetFileName(lDialog.FileName));
                Changed = true;
            }
            catch (Exception e) {
                DebugLog.Warn("documenten: bestand: " + e, "Documents");
                MessageDialog.Warn(this, e.Message);
                return;
            }
            finally { Mouse.OverrideCursor = null; }
            MessageDialog.Info(this, T.Get("lbldatachanged"));
        }

        // Het document wordt als tijdelijk bestand geopend; na het sluiten van de editor wordt een
        // gewijzigd bestand teruggeschreven.
        private void OpenDocument(DataRowView aRow) {
            Document lDocument = FindDocument(aRow);
            if (lDocument == null) { return; }
            string lFileName = Path.GetFileName(aRow["filename"] as string ?? string.Empty);
            try {
                byte[] lOriginal = lDocument.DocumentObject;
                if (lOriginal == null) { return; }
                // An empty file name is raised as an exception, so it ends in the same not-opened
                // warning as any other failure.
                if (lFileName.Length == 0) { throw new InvalidOperationException("no file name"); }
                string lPath = Path.Combine(Path.GetTempPath(), lFileName);
                File.WriteAllBytes(lPath, lOriginal);
                // With shell execution, Process.Start can return null when no new process is
                // started. WaitForEditor then watches the file lock instead of a process.
                Process lProcess = Process.Start(new ProcessStartInfo(lPath) { UseShellExecute = true });
                // The wait runs off the UI thread. The continuation runs however the wait ended,
                // and it hands AfterEdit to the dispatcher because AfterEdit shows dialogs.
                Task.Run(delegate { WaitForEditor(lProcess, lPath); })
                    .ContinueWith(delegate { Dispatcher.BeginInvoke(new Action(delegate { AfterEdit(lDocument, lOriginal, lPath); })); });
            }
            catch (Exception e) {
                DebugLog.Warn("documenten: openen: " + e.Message, "Documents");
                MessageDialog.Warn(this, NotOpened(lFileName));
            }
        }

        /// <summary>
        /// Uses the generic file label when the name is empty, then trims the result.
        /// </summary>
        private static string NotOpened(string aFileName) {
            return ((string.IsNullOrEmpty(aFileName) ? T.Or("lblFileName", "Bestand") : aFileName)
                    + " " + T.Or("lblDevNotOpened", "kon niet geopend worden")).Trim();
        }

        /// <summary>
        /// With a process, waits for it to exit and disposes it. Without one, polls every second:
        /// once the file has been seen locked, the wait returns as soon as it is unlocked. If it is
        /// never seen locked, the wait gives up after 60000 ms. Errors are logged and end the wait.
        /// </summary>
        private static void WaitForEditor(Process aProcess, string aPath) {
            try {
                if (aProcess != null) {
                    using (aProcess) { aProcess.WaitForExit(); }
                    return;
                }
                int lStart = Environment.TickCount;
                bool lOpened = false;
                while (true) {
                    if (IsLocked(aPath)) { lOpened = true; }
                    else if (lOpened || Environment.TickCount - lStart > 60000) { return; }
                    Thread.Sleep(1000);
                }
            }
            catch (Exception e) { DebugLog.Warn("documenten: wachten op editor: " + e.Message, "Documents"); }
        }

        // Een bestand dat een editor open heeft, kan niet exclusief geopend worden.
        private static bool IsLocked(string aPath) {
            // A missing file counts as not locked. Only IOException means locked; any other
            // exception reaches WaitForEditor's catch and ends the wait.
            if (!File.Exists(aPath)) { return false; }
            try { using (new FileStream(aPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { } return false; }
            catch (IOException) { return true; }
        }

        /// <summary>
        /// Writes the temporary file back only when its bytes differ from those written before
        /// opening, using the temporary file's name. The message goes to the owner when this window
        /// is no longer visible. An exception is logged, and the temporary file then stays on disk.
        /// </summary>
        private void AfterEdit(Document aDocument, byte[] aOriginal, string aPath) {
            try {
                if (!File.Exists(aPath)) { return; }
                byte[] lNew = File.ReadAllBytes(aPath);
                if (!lNew.SequenceEqual(aOriginal)) {
                    aDocument.UpdateDocumentFile(lNew, Path.GetFileName(aPath));
                    Changed = true;
                    MessageDialog.Info(IsVisible ? this : Owner, T.Get("lbldatachanged"));
                }
                File.Delete(aPath);
            }
            catch (Exception e) { DebugLog.Warn("documenten: na bewerken: " + e.Message, "Documents"); }
        }

        #endregion

        #region Mailing-map

        /// <summary>
        /// Offers a one-time import only when the Document kind has no documents and a Mailing
        /// folder exists under the data folder. It uses its own Documents object, and LoadType
        /// later reloads from scratch.
        /// </summary>
        private void OfferMailingFolder() {
            string lRoot = ClientFolders.DataFolder;
            string lMailing = Path.Combine(lRoot, "Mailing");
            try {
                Documents lDocuments = new Documents(_user, DocumentType.Document);
                if (lDocuments.Count > 0 || !Directory.Exists(lMailing)) { return; }
                if (!MessageDialog.Ask(this, T.Or("msgImportMailingFolder",
                        "Alle bestaande documenten uit {0} automatisch toevoegen?").Replace("{0}", lMailing))) { return; }
                // Early returns happen before the wait cursor is set; the finally block resets it
                // in every case.
                Mouse.OverrideCursor = Cursors.Wait;
                string lFittest = Path.Combine(lRoot, "Fittest");
                // Excel files in a Fittest folder become fit-test entries with club 0 and the text
                // "Fittest" in the sixth argument.
                if (Directory.Exists(lFittest)) {
                    foreach (string lFile in Directory.GetFiles(lFittest, "*.xls*")) {
                        lDocuments.Add(DocumentType.Fittest, _user.CultureId, 0, 0,
                            FirstPart(lFile), "Fittest", File.ReadAllBytes(lFile), Path.GetFileName(lFile), Employee);
                    }
                }
                foreach (string lFolder in Directory.GetDirectories(lMailing)) {
                    string lLanguage = Path.GetFileName(lFolder);
                    // Subfolders named NL, FR or EN hold reminders stored under that language
                    // code. Files in any other subfolder become documents, and the subfolder name
                    // goes where AddFiles passes an empty string.
                    bool lIsLanguage = lLanguage == "NL" || lLanguage == "FR" || lLanguage == "EN";
                    foreach (string lFile in Directory.GetFiles(lFolder, "*.doc*")) {
                        if (lIsLanguage) {
                            lDocuments.Add(DocumentType.Reminder, lLanguage, 0, 0,
                                WithoutWordExtension(lFile), string.Empty, File.ReadAllBytes(lFile), Path.GetFileName(lFile), Employee);
                        }
                        else {
                            lDocuments.Add(DocumentType.Document, _user.CultureId, 0, 0,
                                FirstPart(lFile), lLanguage, File.ReadAllBytes(lFile), Path.GetFileName(lFile), Employee);
                        }
                    }
                }
                foreach (string lFile in Directory.GetFiles(lMailing, "*.doc*")) {
                    string lUpper = FirstPart(lFile).ToUpper();
                    // Takes the print count from the name: "Brief 2x.doc" gives "BRIEF 2X" and so
                    // 2; "Print factuur.docx" gives 1; any other name gives 0.
                    int lPrint = lUpper.Contains("2X") || lUpper.Contains("X2") ? 2 : (lUpper.Contains("PRINT") ? 1 : 0);
                    lDocuments.Add(DocumentType.Document, Param("club_culture"), 0, lPrint,
                        WithoutWordExtension(lFile), string.Empty, File.ReadAllBytes(lFile), Path.GetFileName(lFile), Employee);
                }
                // Set only when the whole import finished; after an exception partway, earlier
                // additions remain but Changed is not set here.
                Changed = true;
            }
            catch (Exception e) {
                DebugLog.Warn("documenten: Mailing-map: " + e, "Documents");
                MessageDialog.Warn(this, e.Message);
            }
            finally { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// FirstPart keeps the text before the first dot, so "Brief.v2.docx" gives "Brief".
        /// WithoutWordExtension removes ".docx" before ".doc" so that no stray "x" is left; for
        /// example, "Brief.docx" gives "Brief".
        /// </summary>
        private static string FirstPart(string aFile) { return Path.GetFileName(aFile).Split('.')[0]; }
        private static string WithoutWordExtension(string aFile) { return Path.GetFileName(aFile).Replace(".docx", string.Empty).Replace(".doc", string.Empty); }

        #endregion

        /// <summary>
        /// Checks a print-count button when the row value, converted to int, equals the button's
        /// count. DBNull or a non-convertible value counts as 0, which checks the 0 button.
        /// Converting back returns DoNothing, so the radio state never writes to the row.
        /// </summary>
        private sealed class PrintCountIs : IValueConverter {
            public static readonly PrintCountIs Instance = new PrintCountIs();
            public object Convert(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture) {
                int lValue = aValue is IConvertible lConvertible && !(aValue is DBNull) ? lConvertible.ToInt32(null) : 0;
                return aParameter is int lWanted && lWanted == lValue;
            }
            public object ConvertBack(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture) {
                return Binding.DoNothing;
            }
        }
    }
}
