using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
    /// <summary>
    /// The largest tables of the database with their rows and size; a table that may be cleaned
    /// (a log or mail table, DatabaseTableInfo.IsCleanable) can be emptied here.
    /// </summary>
    public partial class LargestTablesWindow : Window
    {
        private const int Top = 25;
        private readonly ConnectedUser _user;

        private class TableRow
        {
            public DatabaseTableInfo Info { get; set; }
            public string Table => Info.FullTableName;
            public string Label { get; set; }
            public long Rows => Info.RowCount;
            public string Size => Math.Round(Info.TotalSpaceMB, 1).ToString("0.#", CultureInfo.CurrentCulture) + " MB";
            public bool Cleanable => Info.IsCleanable;
        }

        public LargestTablesWindow(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            Loaded += async (s, e) => await LoadTables();
        }

        private async Task LoadTables()
        {
            lblLoading.Visibility = Visibility.Visible;
            grid.ItemsSource = null;
            try
            {
                var lTables = await Task.Run(() => _user.Database.GetTopDatabaseTables(Top));
                grid.ItemsSource = lTables.Select(t => new TableRow { Info = t, Label = Label(t) }).ToList();
            }
            catch (Exception ex)
            {
                (Application.Current as App)?.LogException(ex);
                MessageDialog.Warn(this, T.Get("lblError"), ex.Message);
            }
            finally
            {
                lblLoading.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>The translated description of the table, else its plain description, else nothing.</summary>
        private static string Label(DatabaseTableInfo aInfo)
        {
            if (!string.IsNullOrEmpty(aInfo.DescriptionKey))
            {
                string lText = T.Get(aInfo.DescriptionKey);
                if (!string.IsNullOrEmpty(aInfo.DescriptionKeySuffixKey))
                {
                    lText += " (" + T.Get(aInfo.DescriptionKeySuffixKey) + ")";
                }
                return lText + aInfo.DescriptionKeySuffix;
            }
            return aInfo.Description ?? string.Empty;
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnClean.IsEnabled = (grid.SelectedItem as TableRow)?.Cleanable == true;
        }

        private async void Clean_Click(object sender, RoutedEventArgs e)
        {
            TableRow lRow = grid.SelectedItem as TableRow;
            if (lRow == null || !lRow.Cleanable) return;
            if (!MessageDialog.AskDefaultNo(this, T.Get("msgDeleteAllLog"), lRow.Table + (lRow.Label.Length > 0 ? " - " + lRow.Label : string.Empty)))
                return;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Only tables on the cleanable list get here; their names come from the catalog.
                _user.ExecuteSQL("TRUNCATE TABLE " + lRow.Table, true);
                Audit.Log(_user, "auditTableEmptied", lRow.Rows.ToString("N0", CultureInfo.CurrentCulture), lRow.Table);
            }
            catch (Exception ex)
            {
                (Application.Current as App)?.LogException(ex);
                MessageDialog.Warn(this, T.Get("lblError"), ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            await LoadTables();
        }
    }
}
