/*
 * A WPF window, built entirely in code, lists locker terminal rows from a DataTable in an editable
 * grid with save, add and remove buttons. The constructor sets the title and layout. Bind then
 * loads the table from a LockerTerminals object created for the given user and points the grid at
 * the table's default view. Add, Remove and Save each commit pending grid edits before calling
 * into LockerTerminals, and Save closes the window only when Update does not throw. Typing and
 * cell-edit endings enable the save button directly, while adds, deletes and the initial bind set
 * it from the IsChanged flag.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Editable listing of configured locker terminals.
    /// </summary>
    internal sealed class LockerTerminalWindow : Window
    {
        /// <summary>
        /// Columns where every typed character must be a digit. Grid_PreviewTextInput compares
        /// these names against the column binding path with its brackets stripped, so they must
        /// match the field names passed to TextColumn.
        /// </summary>
        private static readonly string[] NumberFields = { "ip_port", "owner_id" };

        private readonly DataGrid _grid = new DataGrid();
        private readonly Button _save = new Button();
        private readonly TextBlock _subtitle = new TextBlock();
        /// <summary>
        /// Created once per window for the given user. Loading, change tracking, add, delete and
        /// update all go through this one object.
        /// </summary>
        private readonly LockerTerminals _terminals;

        /// <summary>
        /// Assigned in Bind from GetData. SelectLastRow reads its default view, which is the same
        /// view the grid shows.
        /// </summary>
        private DataTable _table;

        /// <summary>
        /// Becomes true only after Update returns without throwing in Save, so it can be read after
        /// the window closes to see whether a save completed.
        /// </summary>
        public bool Saved { get; private set; }

        public LockerTerminalWindow(Window aOwner, ConnectedUser aUser)
        {
            _terminals = new LockerTerminals(aUser);
            Owner = aOwner;
            Title = T.Or("lblLockerTerminals", "Locker Terminals");
            // The translated label is the fallback title. A non-blank screen title replaces it,
            // and an exception leaves the fallback in place.
            try
            {
                string lTitle = _terminals.ScreenTitle(null);
                if (!string.IsNullOrWhiteSpace(lTitle))
                    Title = lTitle;
            }
            catch { }
            Width = 760;
            Height = 500;
            MinWidth = 620;
            MinHeight = 380;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            UseLayoutRounding = true;
            FontFamily = new FontFamily("Segoe UI");
            SetResourceReference(BackgroundProperty, "Bg");
            SetResourceReference(TextElement.ForegroundProperty, "Text");
            try { Icon = AppIcons.Source("Settings/preferences.ico", null); } catch { }
            // Build runs after the title is settled because it copies Title into the heading. Bind
            // runs after Build so the grid and its columns exist before ItemsSource is set.
            Content = Build();
            Bind();
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        private UIElement Build()
        {
            DockPanel lRoot = new DockPanel { Margin = new Thickness(12) };

            // The heading text is copied once here, so later changes to Title do not reach it.
            TextBlock lTitle = new TextBlock { Text = Title, Margin = new Thickness(0, 0, 0, 8) };
            lTitle.SetResourceReference(StyleProperty, "ExeScreenTitle");
            DockPanel.SetDock(lTitle, Dock.Top);
            lRoot.Children.Add(lTitle);

            StackPanel lTop = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(lTop, Dock.Top);

            _save.SetResourceReference(StyleProperty, "ExeSaveButton");
            _save.Content = T.Or("btnSaveAndClose", "Opslaan en sluiten");
            _save.Margin = new Thickness(0, 0, 16, 0);
            // Starts disabled. Bind calls SetButtons right after Build, which sets the real state
            // from IsChanged.
            _save.IsEnabled = false;
            _save.Click += delegate { Save(); };
            lTop.Children.Add(_save);

            Button lAdd = BarButton(T.Or("BtnAdd", "Toevoegen"), new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Plus, Width = 16, Height = 16, Foreground = new SolidColorBrush(Color.FromRgb(22, 163, 74)) });
            lAdd.Click += delegate { Add(); };
            lTop.Children.Add(lAdd);
            System.Windows.Shapes.Path lDeleteIcon = new System.Windows.Shapes.Path();
            lDeleteIcon.SetResourceReference(StyleProperty, "ExeDeleteIcon");
            Button lRemove = BarButton(T.Or("BtnRemove", "Verwijderen"), lDeleteIcon);
            lRemove.Click += delegate { Remove(); };
            lTop.Children.Add(lRemove);

            lRoot.Children.Add(lTop);

            _subtitle.TextWrapping = TextWrapping.Wrap;
            _subtitle.Margin = new Thickness(2, 8, 2, 0);
            _subtitle.FontSize = 12;
            _subtitle.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            DockPanel.SetDock(_subtitle, Dock.Bottom);
            // The subtitle is hidden when the text is null or blank, or when fetching it throws.
            try
            {
                string lSub = _terminals.ScreenSubtitle(null);
                _subtitle.Text = lSub ?? string.Empty;
                _subtitle.Visibility = string.IsNullOrWhiteSpace(lSub) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch { _subtitle.Visibility = Visibility.Collapsed; }
            lRoot.Children.Add(_subtitle);
            _grid.SetResourceReference(StyleProperty, "ExeDataGrid");
            // Columns are defined explicitly, and the grid's own row adding and deleting are off.
            // Rows are only created and removed through LockerTerminals via the bar buttons.
            _grid.AutoGenerateColumns = false;
            _grid.CanUserAddRows = false;
            _grid.CanUserDeleteRows = false;
            _grid.SelectionMode = DataGridSelectionMode.Single;
            // CellEditEnding fires for cancelled edits as well as committed ones, so ending any
            // edit enables save.
            _grid.CellEditEnding += delegate { MarkEdited(); };
            _grid.PreviewTextInput += Grid_PreviewTextInput;
            AddColumns();
            Border lCard = new Border { Child = _grid };
            lCard.SetResourceReference(StyleProperty, "ExeGridCard");
            lRoot.Children.Add(lCard);

            return lRoot;
        }

        /// <summary>
        /// Builds a flat button with the icon placed left of the text. Margin and vertical centring
        /// are applied only when the icon is a FrameworkElement.
        /// </summary>
        private static Button BarButton(string aText, UIElement aIcon)
        {
            Button lButton = new Button { Margin = new Thickness(0, 0, 6, 0) };
            lButton.SetResourceReference(StyleProperty, "ExeFlatButton");
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            FrameworkElement lIcon = aIcon as FrameworkElement;
            if (lIcon != null)
            {
                lIcon.Margin = new Thickness(0, 0, 7, 0);
                lIcon.VerticalAlignment = VerticalAlignment.Center;
            }
            lPanel.Children.Add(aIcon);
            lPanel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
            lButton.Content = lPanel;
            return lButton;
        }

        private void AddColumns()
        {
            // Terminal id is read-only with a one-way binding. Its max length of 0 means
            // TextColumn adds no editing style.
            _grid.Columns.Add(TextColumn("lblTerminalId", "Terminal Id", "terminal_id", 90, 0, true, true));
            // Star width makes the description take the space left by the fixed-width columns. The
            // PropertyChanged trigger writes each keystroke into the row instead of waiting for
            // the cell commit.
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lbldescription", "Omschrijving"),
                Binding = new Binding("[description]") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                MinWidth = 150,
                EditingElementStyle = MaxLength(250, false)
            });
            _grid.Columns.Add(TextColumn("lblIP", "IP", "ip_number", 130, 250, false, false));
            _grid.Columns.Add(TextColumn("lblPort", "Port", "ip_port", 90, 5, true, false));
            _grid.Columns.Add(TextColumn("lblClubId", "Club Id", "owner_id", 90, 5, true, false));
        }

        /// <summary>
        /// The binding path wraps the field in brackets so it goes through the DataRowView indexer;
        /// for example "ip_port" becomes "[ip_port]". SortMemberPath keeps the plain name so
        /// sorting works on the view's column.
        /// </summary>
        private static DataGridTextColumn TextColumn(string aKey, string aFallback, string aField, double aWidth,
            int aMaxLength, bool aRight, bool aReadOnly)
        {
            DataGridTextColumn lColumn = new DataGridTextColumn
            {
                Header = T.Or(aKey, aFallback),
                Binding = aReadOnly
                    ? new Binding("[" + aField + "]") { Mode = BindingMode.OneWay }
                    : new Binding("[" + aField + "]"),
                SortMemberPath = aField,
                IsReadOnly = aReadOnly,
                Width = aWidth
            };
            if (aRight)
            {
                Style lRight = new Style(typeof(TextBlock));
                lRight.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
                lColumn.ElementStyle = lRight;
            }
            if (aMaxLength > 0)
                lColumn.EditingElementStyle = MaxLength(aMaxLength, aRight);
            return lColumn;
        }

        /// <summary>
        /// Editing TextBox style that caps the number of characters. When aRight is set, it also
        /// right-aligns the editor to match the right-aligned display style.
        /// </summary>
        private static Style MaxLength(int aLength, bool aRight)
        {
            Style lStyle = new Style(typeof(TextBox));
            lStyle.Setters.Add(new Setter(TextBox.MaxLengthProperty, aLength));
            if (aRight)
                lStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Right));
            return lStyle;
        }

        private void Bind()
        {
            _table = _terminals.GetData(false);
            _grid.ItemsSource = _table.DefaultView;
            SetButtons();
        }

        /// <summary>
        /// If reading IsChanged throws, the data is treated as unchanged and save is disabled.
        /// </summary>
        private void SetButtons()
        {
            bool lChanged;
            try { lChanged = _terminals.IsChanged; }
            catch { lChanged = false; }
            _save.IsEnabled = lChanged;
        }

        /// <summary>
        /// Enables save without consulting IsChanged, so a keystroke counts as a change even when
        /// the next method rejects it.
        /// </summary>
        private void MarkEdited()
        {
            _save.IsEnabled = true;
        }

        /// <summary>
        /// Example: in the Port column the path "[ip_port]" trims to "ip_port", which is in
        /// NumberFields. Typing "a" is marked handled and never reaches the cell, while "7" passes.
        /// The IP and description columns accept any text.
        /// </summary>
        private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            MarkEdited();
            var lColumn = _grid.CurrentColumn as DataGridTextColumn;
            string lPath = (lColumn?.Binding as Binding)?.Path?.Path?.Trim('[', ']');
            if (lPath != null && NumberFields.Contains(lPath) && !e.Text.All(char.IsDigit))
                e.Handled = true;
        }

        /// <summary>
        /// The cell commit pushes the editor text into the row, and the row commit ends the row
        /// edit. This lets LockerTerminals see the latest values before Update, AddNew or Delete.
        /// </summary>
        private void CommitEdits()
        {
            _grid.CommitEdit(DataGridEditingUnit.Cell, true);
            _grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        private void Save()
        {
            CommitEdits();
            try
            {
                // On failure the error is logged and shown. The window stays open with edits
                // intact, and Saved stays false.
                _terminals.Update();
            }
            catch (Exception lError)
            {
                DebugLog.Warn("locker terminals: opslaan: " + lError, "Locker");
                MessageDialog.Warn(this, lError.Message, null);
                return;
            }
            Saved = true;
            Close();
        }

        private void Add()
        {
            try
            {
                CommitEdits();
                // After adding, SelectLastRow selects whichever row is last in the view and opens
                // its description cell for editing.
                _terminals.AddNew();
                SelectLastRow(true);
                SetButtons();
            }
            catch (Exception lError)
            {
                DebugLog.Warn("locker terminals: toevoegen: " + lError, "Locker");
                MessageDialog.Warn(this, lError.Message, null);
            }
        }

        private void Remove()
        {
            try
            {
                CommitEdits();
                // Nothing selected means nothing happens and no message is shown.
                if (!(_grid.SelectedItem is DataRowView lRow))
                    return;
                // The id is converted with the invariant culture. A value that is not an integer,
                // such as an empty cell, shows the select-a-row message instead of deleting.
                if (!int.TryParse(Convert.ToString(lRow["terminal_id"], System.Globalization.CultureInfo.InvariantCulture), out int lId))
                {
                    MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."), null);
                    return;
                }
                // Ids of 0 or below are ignored without a message.
                if (lId < 1)
                    return;
                // A false result is shown as the in-use warning and the selection is left
                // unchanged. A true result moves the selection to the last row without editing.
                if (_terminals.Delete(lId))
                {
                    SelectLastRow(false);
                    SetButtons();
                }
                else
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"), null);
            }
            catch (Exception lError)
            {
                DebugLog.Warn("locker terminals: verwijderen: " + lError, "Locker");
                MessageDialog.Warn(this, lError.Message, null);
            }
        }

        /// <summary>
        /// With an empty view, nothing happens. Otherwise the last row is selected and scrolled
        /// into view. When aEdit is true, the current cell becomes column index 1, the description.
        /// BeginEdit is queued at Background priority so it runs after the selection and focus
        /// changes are processed.
        /// </summary>
        private void SelectLastRow(bool aEdit)
        {
            DataRowView lRow = _table?.DefaultView.Cast<DataRowView>().LastOrDefault();
            if (lRow == null)
                return;
            _grid.SelectedItem = lRow;
            _grid.ScrollIntoView(lRow);
            if (!aEdit)
                return;
            _grid.CurrentCell = new DataGridCellInfo(lRow, _grid.Columns[1]);
            _grid.Focus();
            Dispatcher.BeginInvoke(
                new Action(() => _grid.BeginEdit()),
                System.Windows.Threading.DispatcherPriority.Background);
        }

        // Escape closes the window, except while a cell is being edited (the
        // cell editor handles Escape to revert the edit first).
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
                return;
            if (LockerWindow.FindParent<DataGridCell>(Keyboard.FocusedElement as DependencyObject)?.IsEditing == true)
                return;
            // Marking the key handled stops Escape from being processed further once the window
            // closes.
            e.Handled = true;
            Close();
        }
    }
}
