/*
 * Loads locker rows from the Lockers business object into a DataTable and shows them in a DataGrid
 * built entirely in code, where rows can be added, removed and edited before saving and closing.
 * The grid binds to the table's DefaultView. The terminal filter is a set of selected terminal
 * values that ApplyFilter turns into a RowFilter expression, and the same step sets the header
 * object's Active flag, which colours the funnel icon. Grid edits enable the save button, and Save
 * commits any open cell editor before calling Update. Saved becomes true only when Update returns
 * without an exception. Escape closes the window unless a cell is being edited.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Filterkop: titel + actief-indicator.</summary>
    public sealed class LockerFilterHeader : ObservableObject
    {
        /// <summary>
        /// Backing field for Active; the funnel icon's DataTrigger in FilterColumn binds to Active,
        /// so it is assigned through the base Set helper rather than directly.
        /// </summary>
        private bool _active;
        public string Text { get; set; }
        public string Property { get; set; }
        public bool Active { get { return _active; } set { Set(ref _active, value); } }
        /// <summary>
        /// Returns Text, so turning the header object into a string gives the column title instead
        /// of the type name.
        /// </summary>
        public override string ToString() { return Text; }
    }

    /// <summary>
    /// Lockers: aanmaak en beheer in een raster (toevoegen, verwijderen, opslaan en sluiten),
    /// met een filter op terminal-nummer.
    /// </summary>
    internal sealed class LockerWindow : Window
    {
        /// <summary>
        /// Row fields whose cells accept digits only; Grid_PreviewTextInput compares them with the
        /// column's binding path after trimming the indexer brackets.
        /// </summary>
        private static readonly string[] NumberFields = { "door_nbr","relay_nbr","terminal_id","open_time" };
        /// <summary>
        /// Every data operation goes through this object: GetData, AddNew, Delete, Update,
        /// IsChanged and the screen titles.
        /// </summary>
        private readonly Lockers _lockers;
        /// <summary>
        /// Set only in Save, after Update succeeded and just before the window closes.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Null until Bind runs; ShowTerminalFilter and ApplyFilter return early while it is null.
        /// </summary>
        private DataTable? _table;
        private readonly DataGrid _grid = new DataGrid();
        private readonly Button _save  = new Button();
        private readonly TextBlock _subtitle = new TextBlock();
        /// <summary>
        /// A single instance serves as the terminal column's header object; the header template
        /// binds to its Text and Active.
        /// </summary>
        private readonly LockerFilterHeader _terminalHeader = new LockerFilterHeader { Property = "terminal_id" };
        /// <summary>
        /// Selected terminal values as strings, as shown in the filter menu; an empty set means no
        /// filter.
        /// </summary>
        private readonly HashSet<string> _terminalFilter = new HashSet<string>();

        // ------------------------------------------------------------- venster / opbouw

        public LockerWindow(Window? aOwner, ConnectedUser aUser)
        {
            _lockers = new Lockers(aUser);
            Owner = aOwner;
            Title = T.Or("lblLockers", "Lockers - Aanmaak & beheer");
            // The translated fallback title stays when ScreenTitle throws or returns blank text.
            try { string t = _lockers.ScreenTitle(null); if (!string.IsNullOrWhiteSpace(t)) Title = t; } catch { }

            Width = 1060; Height = 540;
            MinWidth = 720; MinHeight = 400;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            UseLayoutRounding = true;
            FontFamily = new FontFamily("Segoe UI");
            SetResourceReference(BackgroundProperty, "Bg");
            SetResourceReference(TextElement.ForegroundProperty, "Text");
            try { Icon = AppIcons.Source("Settings/preferences.ico", null); } catch { }
            // Title must be final before Build, because Build copies it into the title block;
            // Build must run before Bind, which sets the grid's ItemsSource.
            Content = Build();
            Bind();
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        /// <summary>
        /// Docks the title and the button bar at the top and the subtitle at the bottom; the grid
        /// card is added last, so it fills the remaining space.
        /// </summary>
        private UIElement Build()
        {
            var dock = new DockPanel { Margin = new Thickness(12) };

            var titleBlock = new TextBlock { Text = Title, Margin = new Thickness(0, 0, 0, 8) };
            titleBlock.SetResourceReference(StyleProperty, "ExeScreenTitle");
            DockPanel.SetDock(titleBlock, Dock.Top);
            dock.Children.Add(titleBlock);

            var bar = new StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10),
            };
            DockPanel.SetDock(bar, Dock.Top);

            _save.SetResourceReference(StyleProperty, "ExeSaveButton");
            _save.Content = T.Or("btnSaveAndClose", "Opslaan en sluiten");
            _save.Margin = new Thickness(0, 0, 16, 0);
            // Stays disabled until MarkEdited runs or SetButtons finds changes in the business
            // object.
            _save.IsEnabled = false;
            _save.Click += (s, e) => Save();
            bar.Children.Add(_save);

            Button bAdd = BarButton(T.Or("BtnAdd", "Toevoegen"),
                new PackIconLucide { Kind = PackIconLucideKind.Plus, Width = 16, Height = 16, Foreground = new SolidColorBrush(Color.FromRgb(0x16, 0xA3, 0x4A)) });
            bAdd.Click += (s, e) => Add();
            bar.Children.Add(bAdd);

            var delIcon = new Path();
            delIcon.SetResourceReference(StyleProperty, "ExeDeleteIcon");
            Button bDel = BarButton(T.Or("BtnRemove", "Verwijderen"), delIcon);
            bDel.Click += (s, e) => Remove();
            bar.Children.Add(bDel);

            dock.Children.Add(bar);

            _subtitle.TextWrapping = TextWrapping.Wrap;
            _subtitle.Margin = new Thickness(2, 8, 2, 0);
            _subtitle.FontSize = 12;
            _subtitle.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            DockPanel.SetDock(_subtitle, Dock.Bottom);
            // The subtitle is collapsed when the text is blank or when ScreenSubtitle throws, so
            // it takes no space.
            try
            {
                string sub = _lockers.ScreenSubtitle(null);
                _subtitle.Text = sub ?? string.Empty;
                _subtitle.Visibility = string.IsNullOrWhiteSpace(sub) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch { _subtitle.Visibility = Visibility.Collapsed; }
            dock.Children.Add(_subtitle);

            _grid.SetResourceReference(StyleProperty, "ExeDataGrid");
            _grid.AutoGenerateColumns = false;
            // Both are off so rows are only created and removed through Add and Remove, which go
            // through the business object.
            _grid.CanUserAddRows = false;
            _grid.CanUserDeleteRows = false;
            _grid.SelectionMode = DataGridSelectionMode.Single;
            _grid.CellEditEnding += (s, e) => MarkEdited();
            // getalvelden: numeriek invoerfilter
            _grid.PreviewTextInput += Grid_PreviewTextInput;
            AddColumns();
            var gridBorder = new Border { Child = _grid };
            gridBorder.SetResourceReference(StyleProperty, "ExeGridCard");
            dock.Children.Add(gridBorder);

            return dock;
        }

        /// <summary>
        /// Builds a flat button whose content is the icon followed by the text; margin and
        /// alignment are only set when the icon is a FrameworkElement.
        /// </summary>
        private static Button BarButton(string aText, UIElement aIcon)
        {
            var b = new Button { Margin = new Thickness(0, 0, 6, 0) };
            b.SetResourceReference(StyleProperty, "ExeFlatButton");
            var sp = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            if (aIcon is FrameworkElement iFw)
            {
                iFw.Margin = new Thickness(0, 0, 7, 0);
                iFw.VerticalAlignment = VerticalAlignment.Center;
            }
            sp.Children.Add(aIcon);
            sp.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
            b.Content = sp;
            return b;
        }

        // ------------------------------------------------------------- grid

        private void AddColumns()
        {
            // maxLength 0 adds no editing style; this column is read-only and binds one-way.
            _grid.Columns.Add(TextColumn("lblLockerId", "Locker Id", "locker_id", 70, maxLength: 0, isRight: true, readOnly: true));
            var cActive = new DataGridCheckBoxColumn
            {
                Header = T.Or("chkActive", "Actief"),
                Binding = new Binding("[active]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = 60,
            };
            _grid.Columns.Add(cActive);
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lbldescription", "Omschrijving"),
                Binding = new Binding("[description]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 150,
                EditingElementStyle = MaxLength(250),
            });
            // Max lengths limit the editor: three characters for door, relay and terminal numbers,
            // four for open time.
            _grid.Columns.Add(TextColumn("lblDoorNbr", "Door Nbr", "door_nbr", 80, 3, isRight: true));
            _grid.Columns.Add(TextColumn("lblRelayNbr", "Relay Nbr", "relay_nbr", 80, 3, isRight: true));
            _grid.Columns.Add(FilterColumn(TextColumn("lblTerminal", "Terminal", "terminal_id", 90, 3, isRight: true)));
            _grid.Columns.Add(TextColumn("lblOpenTime", "Open Time", "open_time", 90, 4, isRight: true));
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lblLastOpened", "Last Opened"),
                Binding = new Binding("[last_opened]") { Mode = BindingMode.OneWay, Converter = new PosConfigCellConverter("G", typeof(DateTime)) },
                SortMemberPath = "last_opened",
                IsReadOnly = true,
                Width = 140,
            });
            _grid.Columns.Add(TextColumn("lblLastUID", "Last UID", "last_uid", 110, maxLength: 0, readOnly: true));
            _grid.Columns.Add(TextColumn("lblLastFullname", "Last Fullname", "last_fullname", 200, maxLength: 0, readOnly: true));

            // Actief-kolom: een klik in de cel naast het vakje wisselt de waarde ook.
            _grid.PreviewMouseLeftButtonDown += (s, e) =>
            {
                // Walks up from the clicked element to its cell; clicks on the CheckBox itself are
                // left to the box, which toggles on its own.
                DataGridCell? cell = FindParent<DataGridCell>(e.OriginalSource as DependencyObject);
                if (cell?.Column == cActive && !(e.OriginalSource is CheckBox)
                    && cell.DataContext is DataRowView drv)
                {
                    // Commits any open editor before the row is edited here, so a pending edit is
                    // not mixed into this change.
                    CommitEdits();
                    drv.BeginEdit();
                    // A DBNull or false value counts as off: DBNull becomes true, true becomes
                    // false.
                    bool wasOn = drv["active"] is bool b && b;
                    // leeg of niet actief → actief; actief → niet actief
                    drv["active"] = !wasOn;
                    drv.EndEdit();
                    // Refresh redraws the rows so the check box shows the value written through
                    // the row view.
                    _grid.Items.Refresh();
                    MarkEdited();
                    // Handled keeps the grid from also selecting or starting an edit for this
                    // click.
                    e.Handled = true;
                }
            };
        }

        // tekstkolom op een veld van de rij, eventueel rechts uitgelijnd en met maximale lengte
        private static System.Windows.Controls.DataGridTextColumn TextColumn(
            string aKey, string aFallback, string aField, double aWidth, int maxLength, bool isRight = false, bool readOnly = false)
        {
            // The binding path "[field]" uses the DataRowView indexer; read-only columns bind
            // one-way.
            var column = new DataGridTextColumn
            {
                Header = T.Or(aKey, aFallback),
                Binding = new Binding("[" + aField + "]") { Mode = readOnly ? BindingMode.OneWay : BindingMode.Default },
                SortMemberPath = aField,
                IsReadOnly = readOnly,
                Width = aWidth,
            };
            // The right-alignment style applies only to the display TextBlock; the editor gets its
            // own alignment through MaxLength.
            if (isRight)
            {
                var align = new Style(typeof(TextBlock));
                align.Setters.Add(new Setter(System.Windows.Controls.TextBlock.TextAlignmentProperty, TextAlignment.Right));
                column.ElementStyle = align;
            }
            if (maxLength > 0)
                column.EditingElementStyle = MaxLength(maxLength, isRight);

            return column;
        }

        /// <summary>
        /// Builds the editing TextBox style with a character limit, and right alignment when asked,
        /// so the editor lines up with the display text.
        /// </summary>
        private static Style MaxLength(int aLength, bool isRight = false)
        {
            var explicitStyle = new Style(typeof(TextBox));
            explicitStyle.Setters.Add(new Setter(System.Windows.Controls.TextBox.MaxLengthProperty, aLength));
            if (isRight)
                explicitStyle.Setters.Add(new Setter(System.Windows.Controls.TextBox.TextAlignmentProperty, TextAlignment.Right));

            return explicitStyle;
        }

        /// <summary>Kolomkop met filterknop op terminal-nummer voor de terminal-kolom
        /// (meervoudige keuze).</summary>
        private System.Windows.Controls.DataGridColumn FilterColumn(System.Windows.Controls.DataGridColumn column)
        {
            // The translated title is kept in the header object before the header itself is
            // replaced by that object, which becomes the DataContext of the header template.
            _terminalHeader.Text = Convert.ToString(column.Header) ?? string.Empty;
            column.Header = _terminalHeader;

            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.SetValue(DockPanel.LastChildFillProperty, true);

            // als knop: vangt de klik op de kolomkop eerst op (geen sorteren bij het filteren)
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(DockPanel.DockProperty, Dock.Right);
            button.SetValue(FocusableProperty, false);
            button.SetValue(CursorProperty, Cursors.Hand);
            button.SetValue(MarginProperty, new Thickness(6, 0, 0, 0));
            button.SetValue(PaddingProperty, new Thickness(2));
            // The template is a Transparent Border around a ContentPresenter: only the funnel
            // shows, and the Transparent background keeps the whole padded area clickable.
            var bTemplate = new ControlTemplate(typeof(Button));
            var bBorder = new FrameworkElementFactory(typeof(Border));
            bBorder.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            bBorder.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            bBorder.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            bTemplate.VisualTree = bBorder;
            button.SetValue(TemplateProperty, bTemplate);
            button.SetValue(ToolTipProperty, T.Or("lblFilter", "Filter"));
            // Handling the preview event stops the click from reaching the column header, so
            // filtering does not also sort; the button is the menu's anchor.
            button.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler((s, e) =>
            {
                e.Handled = true;
                ShowTerminalFilter((FrameworkElement)s);
            }));
            var funnel = new FrameworkElementFactory(typeof(PackIconLucide));
            funnel.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Funnel);
            funnel.SetValue(WidthProperty, 11.0);
            funnel.SetValue(HeightProperty, 11.0);
            var fStyle = new Style(typeof(PackIconLucide));
            fStyle.Setters.Add(new Setter(ForegroundProperty, new System.Windows.DynamicResourceExtension("Text3")));
            // When Active is true the funnel takes the Accent brush, otherwise Text3.
            var fTrigger = new DataTrigger { Binding = new Binding("Active"), Value = true };
            fTrigger.Setters.Add(new Setter(ForegroundProperty, new System.Windows.DynamicResourceExtension("Accent")));
            fStyle.Triggers.Add(fTrigger);
            funnel.SetValue(StyleProperty, fStyle);
            button.AppendChild(funnel);
            panel.AppendChild(button);

            // koptekst: stijl uit het grid-stijlsheet
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(LockerFilterHeader.Text)));
            // The header text style is looked up once in the application resources; if it is
            // missing, TryFindResource returns null.
            text.SetValue(StyleProperty, Application.Current.TryFindResource("ExeGridHeaderText"));
            text.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            text.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            panel.AppendChild(text);

            column.HeaderTemplate = new DataTemplate { VisualTree = panel };
            return column;
        }

        /// <summary>Terminal-filtermenu: Alles + aangetroffen terminal-nummers
        /// (meervoudige keuze).</summary>
        private void ShowTerminalFilter(FrameworkElement aAnchor)
        {
            if (_table == null)
                return;

            // Reads every non-deleted row of the table, including rows hidden by the current
            // filter, so all terminals stay selectable. Numbers sort numerically and anything else
            // goes last, e.g. "10", "2", "" becomes "2", "10", "".
            List<string> values = _table.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => Convert.ToString(r["terminal_id"], System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty)
                .Distinct()
                .OrderBy(v => int.TryParse(v, out int n) ? n : int.MaxValue)
                .ToList();

            // StaysOpen keeps the menu up while focus moves between its items.
            var menu = new ContextMenu { PlacementTarget = aAnchor, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom, StaysOpen = true };

            // "(All)" is checked when no terminal is selected; clicking it clears the whole
            // selection.
            var all = new MenuItem { Header = T.Or("lblAll", "(Alles)"), IsCheckable = true, IsChecked = _terminalFilter.Count == 0 };
            all.Click += (s, e) => { _terminalFilter.Clear(); ApplyFilter(); };
            menu.Items.Add(all);
            menu.Items.Add(new Separator());
            foreach (string value in values)
            {
                // Local copy captured by this item's click handler.
                string checkValue = value;
                // StaysOpenOnClick lets several terminals be ticked while the menu stays open.
                var item = new MenuItem { Header = checkValue, IsCheckable = true, IsChecked = _terminalFilter.Contains(checkValue), StaysOpenOnClick = true };
                item.Click += (s, e) =>
                {
                    // A checkable MenuItem has already toggled IsChecked when Click fires, so this
                    // reads the new state.
                    if (item.IsChecked)
                        _terminalFilter.Add(checkValue);
                    else
                        _terminalFilter.Remove(checkValue);
                    all.IsChecked = _terminalFilter.Count == 0;
                    ApplyFilter();
                };
                menu.Items.Add(item);
            }
            menu.IsOpen = true;
        }

        private void ApplyFilter()
        {
            if (_table == null)
                return;

            // Only numeric values go into the expression, e.g. {"2","10"} gives "terminal_id IN
            // (2,10)"; an empty set gives an empty filter, which shows every row.
            string filter = _terminalFilter.Count == 0
                ? string.Empty
                : "terminal_id IN (" + string.Join(",", _terminalFilter.Where(v => int.TryParse(v, out _))) + ")";

            // If the view rejects the expression, the filter falls back to showing all rows.
            try { _table.DefaultView.RowFilter = filter; }
            catch { _table.DefaultView.RowFilter = string.Empty; }
            _terminalHeader.Active = _terminalFilter.Count > 0;
        }

        /// <summary>
        /// Reloads the table, binds the grid to its default view, reapplies the current terminal
        /// selection to that new view and refreshes the save button.
        /// </summary>
        private void Bind()
        {
            _table = _lockers.GetData(false);
            _grid.ItemsSource = _table.DefaultView;
            ApplyFilter();
            SetButtons();
        }

        /// <summary>
        /// The save state comes from the business object's change tracking; if that throws, the
        /// button stays disabled.
        /// </summary>
        private void SetButtons()
        {
            bool canSave;
            try { canSave = _lockers.IsChanged; } catch { canSave = false; }
            _save.IsEnabled = canSave;        }

        /// <summary>
        /// Enables saving without checking for an actual change; a later SetButtons call can
        /// disable it again.
        /// </summary>
        private void MarkEdited() => _save.IsEnabled = true;

        /// <summary>Getalvelden: alleen cijfers toelaten bij invoer.</summary>
        private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            MarkEdited();
            if (((_grid.CurrentColumn as DataGridTextColumn)?.Binding as Binding)?.Path?.Path is string field
                && NumberFields.Contains(field.Trim('[', ']'))
                && !e.Text.All(char.IsDigit))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The cell commit comes first so the open editor's value is in the row before the row edit
        /// is committed.
        /// </summary>
        private void CommitEdits()
        {
            _grid.CommitEdit(DataGridEditingUnit.Cell, true);
            _grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// The commit writes the open editor's value to the DataTable before Update. On failure the
        /// error is logged and shown, and the window stays open with Saved false.
        /// </summary>
        private void Save()
        {
            CommitEdits();
            try { _lockers.Update(); }
            catch (Exception ex) { DebugLog.Warn("lockers: opslaan: " + ex, "Locker"); MessageDialog.Warn(this, ex.Message); return; }
            Saved = true;
            Close();
        }

        /// <summary>
        /// The filter is cleared first because a new row whose terminal is not selected would
        /// otherwise be hidden and could not be selected for editing.
        /// </summary>
        private void Add()
        {
            try
            {
                CommitEdits();
                // filter wissen zodat de nieuwe rij zichtbaar is
                _terminalFilter.Clear();
                ApplyFilter();
                _lockers.AddNew();
                SelectLastRow(edit: true);
                SetButtons();
            }
            catch (Exception ex) { DebugLog.Warn("lockers: toevoegen: " + ex, "Locker"); MessageDialog.Warn(this, ex.Message); }
        }

        /// <summary>
        /// The selected row's locker_id must parse as an integer; a row with an empty id only shows
        /// a select-row message.
        /// </summary>
        private void Remove()
        {
            try
            {
                CommitEdits();
                if (!(_grid.SelectedItem is DataRowView drv))
                    return;
                if (!int.TryParse(Convert.ToString(drv["locker_id"], System.Globalization.CultureInfo.InvariantCulture), out int lockerId))
                { MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij.")); return; }

                // Delete returns false when the locker cannot be removed; the grid is then left
                // unchanged and a warning is shown.
                if (_lockers.Delete(lockerId))
                {
                    SelectLastRow(edit: false);
                    SetButtons();
                }
                else
                {
                    // in gebruik: kan niet worden verwijderd
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
                }
            }
            catch (Exception ex) { DebugLog.Warn("lockers: verwijderen: " + ex, "Locker"); MessageDialog.Warn(this, ex.Message); }
        }

        /// <summary>
        /// With edit true, it looks for the view row that wraps the table's last row; with edit
        /// false, it takes the last row in view order.
        /// </summary>
        private void SelectLastRow(bool edit)
        {
            // The last row of the table is taken as the one just added, and the last row in the
            // view as the new selection after a delete. If the view is empty, nothing is selected.
            DataRowView? last = _table?.DefaultView.Cast<DataRowView>()
                .LastOrDefault(v => !edit || v.Row == _table!.Rows[_table.Rows.Count - 1]);
            if (last == null)
                return;
            _grid.SelectedItem = last;
            _grid.ScrollIntoView(last);
            if (!edit)
                return;
            // bewerken starten in de omschrijving
            _grid.CurrentCell = new DataGridCellInfo(last, _grid.Columns[2]);
            _grid.Focus();
            // BeginEdit is deferred to Background priority so it runs after the selection,
            // scrolling and focus work queued by the lines above.
            Dispatcher.BeginInvoke(new Action(() => _grid.BeginEdit()), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
                return;
            // Escape inside an open cell editor is left to the grid, which cancels the edit.
            if (Keyboard.FocusedElement is DependencyObject fe && FindParent<DataGridCell>(fe)?.IsEditing == true)
                return; // Escape in een cel-editor sluit het venster niet
            e.Handled = true;
            Close();
        }

        /// <summary>
        /// Returns the element itself when it already matches. It follows the visual parent for
        /// Visual elements and the logical parent otherwise, for example for a Run inside a
        /// TextBlock, and returns null when no ancestor matches.
        /// </summary>
        internal static TParent? FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
        {
            DependencyObject? cur = aChild;
            while (cur != null)
            {
                if (cur is TParent found) return found;
                cur = cur is Visual ? VisualTreeHelper.GetParent(cur) : LogicalTreeHelper.GetParent(cur);
            }
            return default;
        }
    }
}
