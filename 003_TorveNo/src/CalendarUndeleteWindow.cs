/*
 * Shows the user's deleted calendar groups in a read-only grid and lets them restore one. The
 * constructor builds the command bar and the grid, then loads the list once through
 * CalendarGroupFactory.GetDeleted. Selecting a row enables the undo button, and a double-click on
 * a row does the same as the button. Undo asks for confirmation, calls Undelete, refreshes the
 * user's calendar-group data, sets Saved and closes the window. The window closes only after a
 * successful restore, so the caller can read Saved to decide whether to reload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TorveNo;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// "Verwijderen ongedaan maken" voor kalenders: toont de verwijderde kalenders.
    /// Enig item: "Ongedaan maken" (zet het verwijderen terug).
    /// Toont EmptyState wanneer er geen verwijderde kalenders zijn.
    /// </summary>
    internal sealed class CalendarUndeleteWindow : ConfigWindow
    {
        /// <summary>
        /// The same user is handed to both factory calls, supplies CurrentEmployee for Undelete and
        /// receives the refresh afterwards.
        /// </summary>
        private readonly ConnectedUser _user;

        /// <summary>True na een geslaagde herstel.</summary>
        public bool Saved { get; private set; }

        private readonly DataGrid _grid = new DataGrid();
        private readonly Button _undo = new Button();
        /// <summary>
        /// Overlaid on the grid and shown only when the loaded list is empty.
        /// </summary>
        private readonly EmptyState _empty = new EmptyState
        {
            Icon = MahApps.Metro.IconPacks.PackIconLucideKind.Calendar,
        };

        public CalendarUndeleteWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            Owner = aOwner;
            Title = T.Or("lblundodelete", "Verwijderen ongedaan maken");
            Width = 780;
            Height = 460;
            MinWidth = 560;
            MinHeight = 320;
            // Without an owner the window is centred on the screen instead.
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            // A failure to load the icon is ignored, so the window still opens, just without an
            // icon.
            try { Icon = AppIcons.Source("Sidebar/event_32.png"); } catch { }

            ContentScrolls = false;
            CommandBar = BuildCommandBar();
            // Build runs before LoadData, so the grid already has its columns and its
            // SelectionChanged handler when ItemsSource is assigned.
            Content = Build();
            LoadData();
            PreviewKeyDown += delegate (object s, System.Windows.Input.KeyEventArgs e)
            {
                // Escape closes the window from any focused control; marking the key as handled
                // stops it from being processed further.
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        private UIElement BuildCommandBar()
        {
            var row = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            _undo.SetResourceReference(StyleProperty, "ConfigPrimary");
            var u = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            u.Children.Add(new MahApps.Metro.IconPacks.PackIconLucide
            {
                Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Undo,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center,
            });
            u.Children.Add(new TextBlock { Text = T.Or("chkUndo", "Ongedaan maken"), VerticalAlignment = VerticalAlignment.Center });
            _undo.Content = u;
            // Stays disabled until UpdateButtons sees a selected row, including right after
            // LoadData.
            _undo.IsEnabled = false;
            _undo.Click += delegate { Undo(); };
            row.Children.Add(_undo);

            var close = ConfigCode.TextButton(T.Or("btnClose", "Sluiten"));
            close.ToolTip = "Esc";
            close.Click += delegate { Close(); };
            row.Children.Add(close);
            return row;
        }

        private UIElement Build()
        {
            _grid.AutoGenerateColumns = false;
            _grid.CanUserAddRows = false;
            _grid.CanUserDeleteRows = false;
            _grid.IsReadOnly = true;
            _grid.SelectionMode = DataGridSelectionMode.Single;
            _grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            // Keeps the undo button's enabled state in line with the current row selection.
            _grid.SelectionChanged += delegate { UpdateButtons(); };
            // Dubbelklik op een rij = "Ongedaan maken".
            _grid.MouseDoubleClick += delegate(object s, System.Windows.Input.MouseButtonEventArgs e)
            {
                // Alleen op een echte rij — lege ruimte/kop negeren.
                DependencyObject origin = e.OriginalSource as DependencyObject;
                // Walks up from the clicked element until it reaches the grid itself. Clicks on
                // the header or on empty space reach the DataGrid without passing a DataGridRow,
                // so they do nothing.
                while (origin != null && !(origin is DataGrid))
                {
                    if (origin is System.Windows.Controls.DataGridRow) { e.Handled = true; Undo(); return; }
                    // VisualTreeHelper.GetParent accepts only visuals, so non-visual elements such
                    // as text runs are walked through the logical tree instead.
                    origin = origin is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(origin) : System.Windows.LogicalTreeHelper.GetParent(origin);
                }
            };
            AddColumns();

            var root = new System.Windows.Controls.DockPanel();
            var hint = ConfigCode.Note(T.Or("lblUndoDeleteHint", "Nieuwste eerst · dubbelklik op een kalender = ongedaan maken."));
            hint.FontSize = 12;
            hint.Margin = new Thickness(2, 10, 2, 0);
            // The hint is added first and docked to the bottom, so the content grid, added last,
            // fills the remaining space.
            System.Windows.Controls.DockPanel.SetDock(hint, System.Windows.Controls.Dock.Bottom);
            root.Children.Add(hint);

            var content = new System.Windows.Controls.Grid();
            content.Children.Add(ConfigCode.GridCard(_grid));
            _empty.Title = T.Or("msgNoDeletedCalendars", "Er zijn geen verwijderde kalenders.");
            // With hit testing off, clicks pass through the empty-state overlay to the grid
            // underneath.
            _empty.IsHitTestVisible = false;
            _empty.Visibility = Visibility.Collapsed;
            content.Children.Add(_empty);
            root.Children.Add(content);
            return root;
        }

        private void AddColumns()
        {
            var numberStyle = new Style(typeof(TextBlock));
            numberStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
            // The star widths 10:60:30 split the available width; for example, 1000 px gives 100,
            // 600 and 300 px, and the Id column never drops below 50 px.
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lblid", "Id"),
                Binding = new System.Windows.Data.Binding("Id"),
                Width = new DataGridLength(10, DataGridLengthUnitType.Star),
                MinWidth = 50,
                ElementStyle = numberStyle,
            });
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lblCalendar", "Kalender"),
                Binding = new System.Windows.Data.Binding("Description"),
                Width = new DataGridLength(60, DataGridLengthUnitType.Star),
            });
            _grid.Columns.Add(new DataGridTextColumn
            {
                Header = T.Or("lbldeleted", "Verwijderd"),
                Binding = new System.Windows.Data.Binding("Deleted") { StringFormat = "dd/MM/yyyy HH:mm" },
                Width = new DataGridLength(30, DataGridLengthUnitType.Star),
            });
        }

        private void LoadData()
        {
            List<DeletedCalendarGroup> items;
            try
            {
                // If loading fails, the error is logged and shown, and an empty list is used
                // instead, so the window still opens with its empty state.
                items = new CalendarGroupFactory(_user).GetDeleted();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("kalenders herstellen: laden: " + ex, "Planner");
                MessageDialog.Warn(this, ex.Message);
                items = new List<DeletedCalendarGroup>();
            }
            _grid.ItemsSource = items;
            // Zero items shows the overlay; one or more hides it.
            _empty.Visibility = items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Enabled only when the selection is a DeletedCalendarGroup; no selection disables the
            // button.
            _undo.IsEnabled = _grid.SelectedItem is DeletedCalendarGroup;
        }

        private void Undo()
        {
            var g = _grid.SelectedItem as DeletedCalendarGroup;
            if (g == null) return;
            int id = g.Id;
            // A null selection or a non-positive id returns silently without asking the user
            // anything.
            if (id <= 0) return;
            if (!MessageDialog.Ask(this, T.Or("msgAskUndoDelete", "Wil je het verwijderen ongedaan maken?"))) return;

            // The wait cursor is cleared on every path: before each warning, so the dialog shows a
            // normal cursor, and again in finally.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                var model = new CalendarGroupFactory(_user).Undelete(id, _user.CurrentEmployee);
                // Any code other than Success shows the model's message and leaves the window open
                // with Saved unchanged.
                if (model.ReturnCode != Drabezo.TorveNo.BusinessLayer.ReturnCodes.Success)
                {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                    MessageDialog.Warn(this, model.Message);
                    return;
                }
                // A failed refresh is only logged; the restore itself has succeeded, so Saved is
                // still set.
                try { _user.RefreshMyTorveNo("CALENDARGROUP"); }
                catch (Exception exRefresh) { DebugLog.Warn("kalenders herstellen: mycp: " + exRefresh.Message, "Planner"); }
                Saved = true;
            }
            catch (Exception ex)
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
                DebugLog.Warn("kalenders herstellen: " + ex, "Planner");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
            // Reached only after success, because both failure paths return; finally has already
            // reset the cursor.
            Close();
        }
    }
}
