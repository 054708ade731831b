/*
 * Lists the clubs table in a grid sorted by owner and opens the edit dialog for adding, editing or
 * copying a club. The table is read on the first Activate and read again after a refresh, a copy
 * or a saved edit, each time reselecting the affected club by owner. The admin-mode flag set from
 * outside is only passed on to the edit dialog. A copy takes the next owner number, has the clubs
 * object copy the selected club to it, is audited and then opens for editing.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
    /// <summary>
    /// The clubs list: the grid reads the clubs table, sorted by owner; clubs are added, edited or copied from here.
    /// </summary>
    public partial class ClubsView : UserControl, IMaintenanceScreen
    {
        private readonly ConnectedUser _user;
        private readonly MainWindow _main;
        private bool _loaded;
        private bool _adminMode;

        public ClubsView(ConnectedUser aUser, MainWindow aMain)
        {
            InitializeComponent();
            GridHelper.BindCount(grid, lblCount);
            _user = aUser;
            _main = aMain;
        }

        /// <summary>
        /// Loads only on the first activation; later activations keep the grid as it is.
        /// </summary>
        public void Activate() { if (!_loaded) { _loaded = true; Load(); } }

        public void SetAdminMode(bool aOn) => _adminMode = aOn;

        private void Load(int aSelectId = 0)
        {
            try
            {
                DataTable lData = _user.Clubs.GetData(includeMultiClub: false);
                DataView lView = lData.DefaultView;
                lView.Sort = "owner";
                grid.ItemsSource = lView;
                lblCount.Text = T.Get("msgRecordsFound", lData.Rows.Count, "", "");

                // Selects and scrolls to the row whose owner matches; an id of 0 or one not in the
                // view selects nothing here.
                if (aSelectId > 0)
                    foreach (DataRowView lRv in lView)
                        if (System.Convert.ToInt32(lRv["owner"]) == aSelectId) { grid.SelectedItem = lRv; grid.ScrollIntoView(lRv); break; }
            }
            catch (System.Exception ex) { MessageDialog.Warn(Window.GetWindow(this), T.Get("lblError"), ex.Message); }
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // A failed refresh is ignored and the table already held is shown again.
            try { _user.Clubs.Refresh(); } catch { }
            Load();
        }

        /// <summary>
        /// Gives 0 when no row is selected, which keeps Edit and Copy disabled.
        /// </summary>
        private int SelectedClubId => grid.SelectedItem is DataRowView rv ? System.Convert.ToInt32(rv["owner"]) : 0;
        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e) =>
            btnEdit.IsEnabled = btnCopy.IsEnabled = SelectedClubId > 0;

        // ---------------------------------------------------------------- copy club -----

        /// <summary>
        /// Copy the selected club under a fresh sequence number and open the copy for editing. Confirms first.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            int lFrom = SelectedClubId;
            if (lFrom <= 0) return;
            string lName = (grid.SelectedItem as DataRowView)?["name"]?.ToString()?.Trim();

            if (!MessageDialog.Ask(Window.GetWindow(this), T.Get("msgCopyClub", lName, "", ""))) return;

            int lNew = 0;
            try
            {
                // The new id is the highest owner plus one, with deleted rows read through their
                // original version; e.g. owners 1, 3 and 4 give 5.
                foreach (DataRow r in _user.Clubs.GetData(includeMultiClub: false).Rows)
                {
                    object lOwner = r.RowState == DataRowState.Deleted ? r["owner", DataRowVersion.Original] : r["owner"];
                    lNew = System.Math.Max(lNew, System.Convert.ToInt32(lOwner));
                }
                lNew++;

                Mouse.OverrideCursor = Cursors.Wait;
                bool lOk = _user.Clubs.CopyClub(lFrom, lNew);
                Mouse.OverrideCursor = null;

                // A false result warns and stops before the audit and the reload.
                if (!lOk) { MessageDialog.Warn(Window.GetWindow(this), T.Get("msgWarning"), T.Get("msgCopyClubFailed")); return; }
                Audit.Log(_user, "auditClubCopied", $"{lFrom} {lName}", $"{lNew} COPY - {lName}", lNew);
            }
            catch (System.Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(Window.GetWindow(this), T.Get("msgWarning"), ex.Message);
                return;
            }
            try { _user.RefreshMyTorveNo("CLUB"); } catch { }
            // Selects the copy in the grid, then opens it in the edit dialog.
            Load(lNew);
            _main.UpdateClubsTab();
            OpenClub(lNew);
        }

        // ---------------------------------------------------------------- add / edit -----

        private void Add_Click(object sender, RoutedEventArgs e) => OpenClub(0);
        private void Edit_Click(object sender, RoutedEventArgs e) { if (SelectedClubId > 0) OpenClub(SelectedClubId); }
        private void Grid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to its grid row, so double-clicks on headers or
            // empty space open nothing.
            for (var lElement = e.OriginalSource as DependencyObject; lElement != null; lElement = System.Windows.Media.VisualTreeHelper.GetParent(lElement))
                if (lElement is DataGridRow lRow && lRow.Item is DataRowView lRv) { e.Handled = true; OpenClub(System.Convert.ToInt32(lRv["owner"])); break; }
        }

        private void OpenClub(int aClubId)
        {
            ClubEditWindow lWindow = new ClubEditWindow(_user, aClubId, _adminMode) { Owner = Window.GetWindow(this) };
            // A cancelled dialog changes nothing, so the list is not reloaded.
            if (lWindow.ShowDialog() != true) return;

            int lMax = 0;
            // For a new club the highest club id is selected after the reload; if enumerating
            // fails it stays 0 and nothing is selected.
            try { foreach (Club c in _user.Clubs) lMax = System.Math.Max(lMax, c.Id); } catch { }
            Load(aClubId > 0 ? aClubId : lMax);
            _main.UpdateClubsTab();
            _main.ShowNotice(T.Get("msgClubSaved"));
        }
    }
}
