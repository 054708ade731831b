using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace TorveNo
{
    // Maintenance > Clubs (STDBPROFILE). Save also reloads the clubs and refreshes the torveno.
    internal sealed class DbProfilesWindow : Window
    {
        /// <summary>
        /// Set only in Save, after Clubs.Update has succeeded; Window_Closing reads it to decide
        /// whether pending edits must be thrown away by reloading the clubs.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// Set only by the double-click handler, just before it closes the window with the chosen
        /// club as the current club.
        /// </summary>
        public bool ClubSwitched { get; private set; }
        /// <summary>
        /// Compares the current club id, with no club counting as 0, against the id captured in the
        /// constructor. For example, opened on club 3, then Save makes the PC's club 1 current: 1
        /// != 3, so this is true. A switch to all clubs (id 0) by RefreshMultiClubs also counts.
        /// </summary>
        public bool ClubChanged => (_user.CurrentClub?.Id ?? 0) != _startClubId;

        private readonly ConnectedUser _user;
        private readonly int _startClubId;
        private readonly DataGrid _grid = new DataGrid();
        private readonly Button _save = new Button();
        private readonly TextBlock _subtitle = new TextBlock();
        private STDBPROFILEDataTable _table;
        private DataView _view;
        private DataGridColumn _region;
        private readonly SupportGridFilter _filter = new SupportGridFilter();
        private string _lastExcel;

        public DbProfilesWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            // Captured before anything in the window can replace the current club, so ClubChanged
            // has a fixed reference point.
            _startClubId = aUser.CurrentClub?.Id ?? 0;
            Owner = aOwner;
            Title = "Clubs";
            // Width is capped at 1500 and kept 40 below the work area. On a 1366-wide work area
            // the result is 1326; on 1920 it is 1500.
            Width = Math.Min(1500, SystemParameters.WorkArea.Width - 40);
            Height = 640;
            MinWidth = 820;
            MinHeight = 420;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            UseLayoutRounding = true;
            FontFamily = new FontFamily("Segoe UI");
            SetResourceReference(BackgroundProperty, "Bg");
            SetResourceReference(TextElement.ForegroundProperty, "Text");
            // If the icon cannot be loaded, the window opens without one rather than failing.
            try { Icon = AppIcons.Source("Menu/warehouses.png"); } catch { }
            // Build must run before Bind: Bind sets the grid's ItemsSource and the region column's
            // visibility, and both objects are created in Build through AddColumns.
            Content = Build();
            Bind();
            Closing += Window_Closing;
            // Escape goes through Close, so Window_Closing still runs and discards unsaved edits.
            PreviewKeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; Close(); } };
        }

        // Unless multi_club_type is "0", a current club that is inactive or not accessible to the
        // employee is replaced by all clubs.
        // Returns true when a real club was replaced by all clubs.
        public static bool RefreshMultiClubs(ConnectedUser aUser)
        {
            Employee lEmployee = aUser?.CurrentEmployee;
            // Without a current employee nothing is changed, and the method reports no
            // replacement.
            if (lEmployee == null) return false;
            int lOwner = aUser.CurrentClub?.Id ?? 0;
            string lType;
            // If the parameter lookup throws, it is treated as empty, so the validity check below
            // runs instead of stopping at "own club only".
            try { lType = aUser.GetParameterValue("multi_club_type", lOwner) ?? string.Empty; }
            catch { lType = string.Empty; }
            if (lType.Trim() == "0") return false;                                        // own club only

            bool lHasRow = false;
            // The current club counts as valid only if a club in the list has the same id and is
            // active, and the employee id is 0 or the employee has access to it. Example: the
            // current club is 4 and club 4 is inactive, so no match is found and the current club
            // becomes 0.
            foreach (Club lClub in aUser.Clubs)
                if (lClub.Active && lClub.Id == lOwner)
                    if (lEmployee.EmployeeId == 0 || lEmployee.HasClubAccess(lClub.Id))
                        lHasRow = true;
            if (lHasRow) return false;                                                    // current club is already valid

            aUser.CurrentClub = new Club(aUser, 0);                                       // all clubs
            // When the current club was already 0 (all clubs), it is replaced by another all-clubs
            // object, but false is returned because no real club was lost.
            return lOwner != 0;
        }

        private UIElement Build()
        {
            var lDock = new DockPanel { Margin = new Thickness(12) };

            var lTitle = new TextBlock { Text = Title, Margin = new Thickness(0, 0, 0, 8) };
            lTitle.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenTitle");
            DockPanel.SetDock(lTitle, Dock.Top);
            lDock.Children.Add(lTitle);

            var lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(lBar, Dock.Top);
            _save.SetResourceReference(FrameworkElement.StyleProperty, "ExeSaveButton");
            _save.Content = T.Or("btnSaveAndClose", "Opslaan en sluiten");
            _save.Margin = new Thickness(0, 0, 16, 0);
            _save.IsEnabled = true;
            _save.Click += (s, e) => Save();
            lBar.Children.Add(_save);

            var lAdd = MaintenanceGridParts.BarButton(T.Or("BtnAdd", "Toevoegen"), MaintenanceGridParts.AddIcon());
            lAdd.Click += (s, e) => Add();
            lBar.Children.Add(lAdd);
            var lRemove = MaintenanceGridParts.BarButton(T.Or("BtnRemove", "Verwijderen"), MaintenanceGridParts.DeleteIcon());
            lRemove.Click += (s, e) => Remove();
            lBar.Children.Add(lRemove);

            var lCopy = MaintenanceGridParts.IconButton(new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.CopyPlus, Width = 16, Height = 16 }, T.Or("lblCopy", "Kopiëren"));
            lCopy.SetResourceReference(Control.ForegroundProperty, "Text2");
            lCopy.Margin = new Thickness(0, 0, 16, 0);
            lCopy.Click += (s, e) => Copy();
            lBar.Children.Add(lCopy);

            var lExcel = MaintenanceGridParts.IconButton(MaintenanceGridParts.ExcelIcon(), "Excel");
            lExcel.Click += (s, e) => Excel();
            lBar.Children.Add(lExcel);

            lDock.Children.Add(lBar);

            // The subtitle is hidden when ScreenSubtitle returns null or whitespace, or when it
            // throws.
            _subtitle.TextWrapping = TextWrapping.Wrap;
            _subtitle.Margin = new Thickness(2, 8, 2, 0);
            _subtitle.FontSize = 12;
            _subtitle.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            // The subtitle is docked at the bottom and added before the grid card. The card, as
            // the DockPanel's last child, then fills the space that remains.
            DockPanel.SetDock(_subtitle, Dock.Bottom);
            try
            {
                string lSubtitle = _user.Clubs.ScreenSubtitle();
                _subtitle.Text = lSubtitle ?? string.Empty;
                _subtitle.Visibility = string.IsNullOrWhiteSpace(lSubtitle) ? Visibility.Collapsed : Visibility.Visible;
            }
            catch { _subtitle.Visibility = Visibility.Collapsed; }
            lDock.Children.Add(_subtitle);

            _grid.SetResourceReference(FrameworkElement.StyleProperty, "ExeDataGrid");
            _grid.AutoGenerateColumns = false;
            // Adding and deleting rows in the grid itself is turned off. Rows only come and go
            // through Add and Remove, which fill in defaults and protect owner 1.
            _grid.CanUserAddRows = false;
            _grid.CanUserDeleteRows = false;
            _grid.SelectionMode = DataGridSelectionMode.Single;
            _grid.MouseDoubleClick += Grid_MouseDoubleClick;
            AddColumns();
            MaintenanceGridParts.OneClickChecks(_grid, null);

            var lGridCard = new Border { Child = _grid };
            lGridCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeGridCard");
            lDock.Children.Add(lGridCard);
            return lDock;
        }

        // The name is the sixth visible column (after Club Id, volgorde, TorveNo Id and the member id range); a new or
        // selected club opens there for editing.
        private const int NameColumn = 5;

        /// <summary>
        /// Column order matters: NameColumn indexes into this list, so inserting a column before
        /// the name shifts which cell Add and Remove open for editing.
        /// </summary>
        private void AddColumns()
        {
            // Club Id and TorveNo Id are the key columns and get the muted background from
            // ReadOnlyKey.
            _grid.Columns.Add(ReadOnlyKey(MaintenanceGridParts.TextColumn("Club Id", "owner", 75, true, true, 3, null, aConvert: true)));
            _grid.Columns.Add(MaintenanceGridParts.TextColumn(T.Or("LBLSEQUENCENO", "Volgorde"), "sequence_no", 75, false, true, 0, null, aConvert: true));
            _grid.Columns.Add(ReadOnlyKey(MaintenanceGridParts.TextColumn("TorveNo Id", "club_member_id", 75, true, true, 10, null, aConvert: true)));
            _grid.Columns.Add(MaintenanceGridParts.TextColumn(T.Or("LBLSTARTMEMBERIDS", "Start lidnummers"), "member_id_start", 80, false, true, 7, null, aConvert: true));
            _grid.Columns.Add(MaintenanceGridParts.TextColumn(T.Or("lblend", "Einde"), "member_id_end", 80, false, true, 7, null, aConvert: true));
            var lName = MaintenanceGridParts.TextColumn(T.Or("lblname", "Naam"), "name", 0, false, aMaxLength: 50);
            lName.MinWidth = 220;
            _grid.Columns.Add(lName);
            // The region column is kept in a field so Bind can hide it when there are fewer than
            // two clubs. Its header gets the filter for the "region" field, and the filter works
            // on the view that Bind assigns.
            _region = MaintenanceGridParts.TextColumn(T.Or("lblregion", "Regio"), "region", 200);
            _filter.Header(_region, T.Or("lblregion", "Regio"), "region");
            _grid.Columns.Add(_region);
            _grid.Columns.Add(MaintenanceGridParts.TextColumn(T.Or("lbladdress", "Adres"), "address", 220, false, aMaxLength: 50));
            _grid.Columns.Add(MaintenanceGridParts.TextColumn(T.Or("lblZip", "Postcode"), "zip", 100, false, aMaxLength: 10));
            _grid.Columns.Add(MaintenanceGridParts.TextColumn(T.Or("lblcity", "Gemeente"), "city", 140, false, aMaxLength: 50));
            // If loading the countries throws, the combo column is still added but with no items.
            // The "as" cast also yields null when the result is not enumerable.
            object lCountries = null;
            try { lCountries = Countries.GetAll(); }
            catch (Exception lEx) { DebugLog.Warn("clubs: landen: " + lEx.Message, "Maintenance"); }
            // Value path and display path are both CountryCode, so the cell shows the code and
            // writes that same code into the row's country field.
            _grid.Columns.Add(new DataGridComboBoxColumn
            {
                Header = T.Or("lblcountry", "Land"),
                ItemsSource = lCountries as System.Collections.IEnumerable,
                SelectedValuePath = "CountryCode",
                DisplayMemberPath = "CountryCode",
                SelectedValueBinding = new System.Windows.Data.Binding("country"),
                SortMemberPath = "country",
                Width = 60,
            });
            _grid.Columns.Add(MaintenanceGridParts.TextColumn(T.Or("LBLTELEPHONE", "Telefoon"), "telephone_nbr", 120, false, aMaxLength: 20));
            _grid.Columns.Add(MaintenanceGridParts.TextColumn(T.Or("lblemail", "E-mail"), "email_address", 180, false, aMaxLength: 50));

            // These check columns follow the text columns; AddFlag wraps each header so narrow
            // columns can show longer labels.
            AddFlag(T.Or("lblmembers", "Leden"), "allow_members", 70);
            AddFlag(T.Or("lblcheckin", "Check-in"), "allow_checkin", 75);
            AddFlag(T.Or("LBLMAINTENANCESUBSCRIPTIONS", "Abonnementen"), "allow_subs", 70);
            AddFlag(T.Or("lblSaleSub", "Verkoop abonnement"), "allow_member_pays", 70);
            AddFlag(T.Or("lblinvoices", "Facturen"), "allow_invoices", 70);
            AddFlag(T.Or("lblplanner", "Planner"), "allow_planner", 70);
            AddFlag(T.Or("MNUBAR", "Kassa"), "allow_pos", 70);
            AddFlag(T.Or("lblSalesModule", "Sales"), "allow_sales", 70);
            AddFlag(T.Or("lblChatbot", "Chatbot"), "allow_chatbot", 70);
            AddFlag(T.Or("CHKACTIVE", "Actief"), "active", 70);
        }

        private void AddFlag(string aHeader, string aField, double aWidth)
        {
            var lColumn = MaintenanceGridParts.CheckColumn(aHeader, aField, aWidth);
            MaintenanceGridParts.WrapHeader(lColumn);
            _grid.Columns.Add(lColumn);
        }

        // key column (owner / club_member_id) shown on a muted background
        private static DataGridTextColumn ReadOnlyKey(DataGridTextColumn aColumn)
        {
            // The new style is based on the column's existing element style, so its original
            // setters stay and only the background, padding and stretch are added.
            var lStyle = new Style(typeof(TextBlock), aColumn.ElementStyle);
            // A DynamicResourceExtension is used so the muted background follows later resource
            // changes instead of being fixed at creation.
            lStyle.Setters.Add(new Setter(TextBlock.BackgroundProperty, new DynamicResourceExtension("ExeMutedSurface")));
            lStyle.Setters.Add(new Setter(TextBlock.PaddingProperty, new Thickness(0, 0, 4, 0)));
            // Stretching makes the background fill the whole cell height instead of only the text
            // line.
            lStyle.Setters.Add(new Setter(VerticalAlignmentProperty, VerticalAlignment.Stretch));
            aColumn.ElementStyle = lStyle;
            return aColumn;
        }

        private void Bind()
        {
            try
            {
                // Called again after a copy, so the previous view is disposed before a new one is
                // made over the fresh table.
                _table = _user.Clubs.GetData() as STDBPROFILEDataTable;
                _view?.Dispose();
                _view = new DataView(_table);
                _filter.View = _view;
                _grid.ItemsSource = _view;
                // With fewer than two clubs the region column is hidden.
                _region.Visibility = _user.Clubs.Count < 2 ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (System.Exception lEx) { DebugLog.Warn("clubs: laden: " + lEx, "Maintenance"); MessageDialog.Warn(this, lEx.Message); }
        }

        /// <summary>
        /// Returns the highest integer owner across all table rows, or 0 for an empty table.
        /// Deleted rows are read through their Original version, because their current values
        /// cannot be read. This keeps a deleted but unsaved owner number from being reused.
        /// Example: owners 1, 2 and 5, with 5 deleted, give 5, so the next new club gets 6. Owners
        /// that are not integers are skipped.
        /// </summary>
        private int MaxOwner()
        {
            int lMax = 0;
            foreach (DataRow lRow in _table.Rows)
            {
                if (MaintenanceGridParts.TryInt(lRow.RowState == DataRowState.Deleted ? lRow["owner", DataRowVersion.Original] : lRow["owner"], out int lValue) && lValue > lMax) lMax = lValue;
            }
            return lMax;
        }

        private void Save()
        {
            // Commits the cell being edited first, so its value reaches the table before Update
            // writes it.
            MaintenanceGridParts.CommitEdits(_grid);
            // On failure Saved stays false and the window stays open, so the edits can be
            // corrected or dropped on close.
            try { _user.Clubs.Update(); }
            catch (Exception lEx) { DebugLog.Warn("clubs: opslaan: " + lEx, "Maintenance"); MessageDialog.Warn(this, lEx.Message); return; }
            // Set before the reload steps, so that even if they fail, Window_Closing does not
            // refresh away what was just saved.
            Saved = true;
            try
            {
                // The clubs object is cleared and then read again by MakePcClubCurrent and
                // RefreshMultiClubs. Errors in these steps are only logged, because the save
                // itself has already succeeded.
                _user.Clubs = null;
                MakePcClubCurrent();
                RefreshMultiClubs(_user);
            }
            catch (Exception lEx) { DebugLog.Warn("clubs: herladen: " + lEx.Message, "Maintenance"); }
            // Runs even when the reload above failed; its own failure is only logged.
            try { _user.RefreshMyTorveNo("CLUB"); }
            catch (System.Exception lEx) { DebugLog.Warn("clubs: mycp: " + lEx.Message, "Maintenance"); }
            Close();
        }

        // makes the PC's own club (from the client settings) the current club
        private void MakePcClubCurrent()
        {
            int lOwner = 0;
            // Any error reading the client setting leaves 0. A value of 0 or less, or an id not
            // found among the clubs, leaves the current club unchanged.
            try { lOwner = ((App)Application.Current)?.ClientSettings?.DbOwner ?? 0; }
            catch { }
            if (lOwner <= 0) return;
            Club lClub = _user.Clubs.FindByClubId(lOwner);
            if (lClub != null) _user.CurrentClub = lClub;
        }

        // new club: next free owner number, sequence_no = owner
        private void Add()
        {
            // When Bind failed there is no table, and nothing is added.
            if (_table == null) return;
            try
            {
                MaintenanceGridParts.CommitEdits(_grid);
                var lRow = _table.NewSTDBPROFILERow();
                lRow.name = string.Empty;
                // Example: owners 1 to 3 exist, so the new row gets owner 4 and, below,
                // sequence_no 4.
                lRow.owner = MaxOwner() + 1;
                lRow.address = "";
                lRow.zip = "";
                // The country default is taken from club 1.
                lRow.country = _user.Clubs.FindByClubId(1).CountryCode;
                lRow.telephone_nbr = "";
                lRow.url = "";
                lRow.email_address = "";
                lRow.email_display_name = "";
                lRow.member_id_start = 1;
                lRow.allow_add_members = true;
                lRow.allow_member_pays = true;
                lRow.allow_remove_members = true;
                lRow.allow_subs = true;
                lRow.bank_account_nbr = "";
                lRow.bank_bic = "";
                lRow.bank_creditor_id = "";
                lRow.fin_code = "";
                lRow.vat = "";
                lRow.active = true;
                lRow.allow_invoices = true;
                lRow.allow_members = true;
                lRow.allow_checkin = true;
                lRow.allow_planner = true;
                lRow.allow_pos = true;
                lRow.allow_ticketdesk = false;
                lRow.allow_sales = false;
                lRow.allow_chatbot = false;
                lRow.sequence_no = lRow.owner;
                _table.Rows.Add(lRow);
                // The row stays in the Added state until Save. It is selected and its name cell is
                // opened for editing.
                MaintenanceGridParts.SelectAndEdit(_grid, lRow, NameColumn);
            }
            catch (System.Exception lEx) { DebugLog.Warn("clubs: toevoegen: " + lEx, "Maintenance"); MessageDialog.Warn(this, lEx.Message); }
        }

        private void Remove()
        {
            try
            {
                MaintenanceGridParts.CommitEdits(_grid);
                if (!(_grid.SelectedItem is DataRowView lRow)) return;
                if (!MaintenanceGridParts.TryInt(lRow["owner"], out int lOwner)) return;
                // Owner 1 is refused before any confirmation is asked.
                if (lOwner == 1) { MessageDialog.Info(this, "ID 1 can never be removed."); return; }
                if (!MessageDialog.Ask(this, T.Get("msgAskDelRecords"))) return;
                // Delete marks a stored row as Deleted, to be removed by Update or restored by the
                // reload on close. A row added in this session is removed from the table at once.
                _table.FindByowner(lOwner)?.Delete();
                // The deleted row no longer appears in the view's current rows, so this selects
                // the last visible row, if any remain.
                if (_view.Count > 0) MaintenanceGridParts.SelectAndEdit(_grid, _view[_view.Count - 1].Row, NameColumn);
            }
            catch (System.Exception lEx) { DebugLog.Warn("clubs: verwijderen: " + lEx, "Maintenance"); MessageDialog.Warn(this, lEx.Message); }
        }

        private void Copy()
        {
            try
            {
                MaintenanceGridParts.CommitEdits(_grid);
                if (!(_grid.SelectedItem is DataRowView lRow)) return;
                // The target number comes from MaxOwner, so it also skips the numbers of unsaved
                // deleted rows.
                int lOwnerTo = MaxOwner() + 1;
                if (!MaintenanceGridParts.TryInt(lRow["owner"], out int lOwnerFrom)) return;
                // The copy is saved by the clubs object directly and joins the same table, so
                // unsaved edits stay pending; the grid is then rebound.
                if (_user.Clubs.CopyClub(lOwnerFrom, lOwnerTo)) { MakePcClubCurrent(); Bind(); }
            }
            catch (System.Exception lEx) { DebugLog.Warn("clubs: kopiëren: " + lEx, "Maintenance"); MessageDialog.Warn(this, lEx.Message); }
        }

        private void Excel()
        {
            try
            {
                MaintenanceGridParts.CommitEdits(_grid);
                // The last chosen file name is offered again; the first export suggests
                // "ClubList".
                string lSaved = ExcelExport.Save(this, _grid, _lastExcel ?? "ClubList", (Application.Current as App)?.ClientSettings, "ClubList");
                // A null result keeps the earlier name, so a cancelled export changes nothing.
                if (lSaved != null) _lastExcel = lSaved;
            }
            catch (Exception lEx) { DebugLog.Warn("clubs: excel: " + lEx, "Maintenance"); MessageDialog.Warn(this, lEx.Message); }
        }

        // choose club: switch the current club and close
        private void Grid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicks that are not on a row, such as on a header or empty grid space, are
            // ignored.
            if (!(MaintenanceGridParts.FindParent<DataGridRow>(e.OriginalSource as DependencyObject)?.Item is DataRowView lRow)) return;
            // A row whose owner is not an integer gets a message and no switch.
            if (!MaintenanceGridParts.TryInt(lRow["owner"], out int lOwner)) { MessageDialog.Info(this, T.Get("msgSelectRow")); return; }
            try
            {
                // The club is built from the owner number of the clicked row, not taken from the
                // loaded club list.
                _user.CurrentClub = new Club(_user, lOwner);
                ClubSwitched = true;
                e.Handled = true;
                // Saved is still false here, so Window_Closing reloads the clubs if edits are
                // pending.
                Close();
            }
            catch (System.Exception lEx) { DebugLog.Warn("clubs: wisselen naar " + lOwner + ": " + lEx.Message, "Maintenance"); }
        }

        // unsaved edits are discarded by reloading the clubs
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!Saved)
            {
                try
                {
                    // The row edit is cancelled first, so a half-typed cell is not counted as a
                    // change.
                    _grid.CancelEdit(DataGridEditingUnit.Row);
                    // GetChanges returns null when no row was added, modified or deleted, so the
                    // reload happens only when there is something to discard.
                    if (_table?.GetChanges() != null) _user.Clubs.Refresh();
                }
                catch (Exception lEx) { DebugLog.Warn("clubs: verversen: " + lEx.Message, "Maintenance"); }
            }
            // The grid is detached from the view before the view is disposed, so it no longer
            // refers to a disposed source.
            _grid.ItemsSource = null;
            _view?.Dispose();
        }
    }
}
