/*
 * Shows the lines of one bank batch in a modal dialog, with a grid bound to the default DataView
 * of a lines table fetched through the user's BankBatchFactory. A text box and two quick toggles
 * build a RowFilter on that view. The total, processed and open counts are recomputed when the
 * window opens and whenever a row's "processed" column changes. Clicking a member opens that
 * member together with the ids of the visible lines as a list. Saving commits the pending grid
 * edit, hands the whole table back to the factory and closes the window.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using ClubUtilities = Drabezo.TorveNo.BusinessLayer.ClubUtilities;
using Microsoft.Win32;

namespace TorveNo
{
    /// <summary>
    /// Window met de lijnen van 1 bankbatch: filter, aanklikbaar lid,
    /// Opslaan+Afsluiten, Excel export en het bestand openen.
    /// </summary>
    public partial class CodaItemsWindow : ConfigWindow
    {
        /// <summary>
        /// Read by the static ClubName converter and rebuilt by every constructor, so it holds the
        /// clubs of the most recently opened window.
        /// </summary>
        private static System.Collections.Generic.Dictionary<int, string> _clubs = new System.Collections.Generic.Dictionary<int, string>();
        /// <summary>
        /// Turns a numeric value into its BankBatchLineType name; a number that is not a defined
        /// member, or a value that cannot be converted to int, gives an empty string.
        /// </summary>
        public static readonly System.Windows.Data.IValueConverter LineTypeText = new FuncConverter(
            (v) => { try { int i = Convert.ToInt32(v); return Enum.IsDefined(typeof(global::Drabezo.TorveNo.BusinessLayer.BankBatch.BankBatchLineType), i) ? ((global::Drabezo.TorveNo.BusinessLayer.BankBatch.BankBatchLineType)i).ToString() : string.Empty; } catch { return string.Empty; } });

        /// <summary>
        /// Looks the value up as a club id; an unknown id or an unconvertible value gives an empty
        /// string.
        /// </summary>
        public static readonly System.Windows.Data.IValueConverter ClubName = new FuncConverter(
            (v) => { try { string s; return _clubs.TryGetValue(Convert.ToInt32(v), out s) ? s : string.Empty; } catch { return string.Empty; } });

        /// <summary>
        /// Positive ids are shown as digits, while zero, negatives and unconvertible values show
        /// "-"; null and DBNull never get here and show empty instead.
        /// </summary>
        public static readonly System.Windows.Data.IValueConverter MemberIdText = new FuncConverter(
            (v) => { try { int i = Convert.ToInt32(v); return i > 0 ? i.ToString() : "-"; } catch { return "-"; } });

        /// <summary>
        /// One-way adapter around a delegate; ConvertBack returns Binding.DoNothing, so bound cells
        /// are never written back through it.
        /// </summary>
        private sealed class FuncConverter : System.Windows.Data.IValueConverter
        {
            private readonly System.Func<object, object> _f;
            public FuncConverter(System.Func<object, object> f) { _f = f; }
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Null and DBNull stop here, so the delegates above only ever receive real column
                // values.
                return value == null || value is System.DBNull ? string.Empty : _f(value);
            }
            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) { return System.Windows.Data.Binding.DoNothing; }
        }

        private readonly ConnectedUser _user;
        private readonly global::Drabezo.TorveNo.BusinessLayer.BankBatch _batch;
        private readonly global::Drabezo.TorveNo.DataLayer.DLMember.STBANKBATCHLINEDataTable _lines;
        private readonly System.Data.DataView _view;

        /// <summary>
        /// Private so that callers go through ShowFor, which shows the window modally.
        /// </summary>
        private CodaItemsWindow(Window aOwner, ConnectedUser aUser, global::Drabezo.TorveNo.BusinessLayer.BankBatch aBatch)
        {
            this.InitializeComponent();
            this.Owner = aOwner;
            if (aOwner == null)
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            _user = aUser;
            _batch = aBatch;
            this.Title = T.Or("lblBatchLines", "Batchlijnen") + " · batch " + aBatch.Id;
            // Refills the shared club lookup; if enumerating the clubs fails, the dictionary stays
            // empty or partial and club cells show blank.
            _clubs = new System.Collections.Generic.Dictionary<int, string>();
            try { foreach (Club c in aUser.Clubs) _clubs[c.Id] = c.Description; } catch { }
            // The club column shows only when "multi_club_type" for the current club (or 0 when
            // there is none) is not "0"; on any error the column keeps its XAML visibility.
            try { colClub.Visibility = aUser.GetParameterValue("multi_club_type", aUser.CurrentClub?.Id ?? 0) != "0" ? Visibility.Visible : Visibility.Collapsed; } catch { }
            _lines = aUser.BankBatchFactory.GetLines(aBatch);
            _view = _lines.DefaultView;
            grid.ItemsSource = _view;
            // Only edits to "processed", such as ticking a line as done, trigger a recount;
            // changes to other columns leave the counters alone.
            _lines.ColumnChanged += delegate (object s, System.Data.DataColumnChangeEventArgs e) { if (e.Column.ColumnName == "processed") UpdateCounts(); };
            UpdateCounts();
            // Routes the base window's save request into the same commit, save and close path as
            // the button.
            SaveRequested += delegate { SaveClose_Click(this, null); };
            this.Loaded += delegate { txtFilter.Focus(); };
        }

        public static void ShowFor(Window aOwner, ConnectedUser aUser, global::Drabezo.TorveNo.BusinessLayer.BankBatch aBatch) { new CodaItemsWindow(aOwner, aUser, aBatch).ShowDialog(); }

        // ---------------------------------------------------------------------
        // Filteren
        // ---------------------------------------------------------------------
        private void Filter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) { ApplyFilter(); }
        private void Quick_Checked(object sender, RoutedEventArgs e) { ApplyFilter(); }

        private void ApplyFilter()
        {
            if (_view == null) return;
            System.Collections.Generic.List<string> clauses = new System.Collections.Generic.List<string>();
            // Escapes the term for a DataView LIKE: a quote is doubled, and [, * and % are wrapped
            // in brackets so they match literally. "[" must be replaced first, or the brackets
            // added for * and % would be escaped again; "50%" becomes "50[%]".
            string term = (txtFilter.Text ?? string.Empty).Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            if (term.Length > 0)
                clauses.Add("(fullname like '*" + term + "*' or counterpart_name like '*" + term + "*' or description_1 like '*" + term + "*' or iban like '*" + term + "*' or bank_bic like '*" + term + "*')");
            // "Open" also matches lines whose processed flag is null; with neither toggle checked
            // there is no status clause, and with no clauses at all the empty RowFilter shows
            // every line.
            if (segOpen.IsChecked == true) clauses.Add("(processed = false or processed is null)");
            else if (segProcessed.IsChecked == true) clauses.Add("processed = true");
            _view.RowFilter = string.Join(" and ", clauses);
        }

        private void UpdateCounts()
        {
            // Counts over the whole table, not the filtered view. Deleted rows are skipped because
            // reading their values throws. Only a true bool counts as done, so null and DBNull
            // count as open; 10 rows with 3 true give 10, 3 and 7.
            int total = 0, done = 0;
            foreach (System.Data.DataRow row in _lines.Rows)
            {
                if (row.RowState == System.Data.DataRowState.Deleted) continue;
                total++;
                object raw = row["processed"];
                if (raw is bool && (bool)raw) done++;
            }
            lblCountAll.Text = total + " " + ClubUtilities.ResolvePlural(T.Or("lblLinesLower", "lijnen"), total);
            lblCountProcessed.Text = done + " " + T.Or("lblProcessedLower", "verwerkt");
            lblCountOpen.Text = (total - done) + " " + T.Or("lblOpenLower", "open");
        }

        // ---------------------------------------------------------------------
        // Acties
        // ---------------------------------------------------------------------
        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement el = sender as FrameworkElement;
            System.Data.DataRowView drv = el == null ? null : el.DataContext as System.Data.DataRowView;
            int id;
            // Rows with an empty, non-numeric or non-positive member_id are ignored, and the click
            // is left unhandled.
            if (drv == null || !int.TryParse(Convert.ToString(drv["member_id"]), out id) || id <= 0) return;
            e.Handled = true;
            // Collects the member ids of the lines currently in the filtered view, in view order,
            // dropping zeros and duplicates, as the list to browse through in the member window.
            System.Collections.Generic.List<int> ids = System.Linq.Enumerable.ToList(
                System.Linq.Enumerable.Distinct(
                    System.Linq.Enumerable.Where(
                        System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Data.DataRowView>(_view), (System.Data.DataRowView x) => { int m; return int.TryParse(Convert.ToString(x["member_id"]), out m) ? m : 0; }),
                        (int m) => m > 0)));
            // Does nothing when no handler has been assigned to OpenMemberWindow.
            ShellLinks.OpenMemberWindow?.Invoke(id, ids);
        }

        private void SaveClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Commits the row being edited so its last cell value is in the table before it is
                // saved; if saving throws, the window stays open and shows the message.
                grid.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Row, true);
                _user.BankBatchFactory.SaveLines(_batch, _lines);
                this.Close();
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
        }

        private void Excel_Click(object sender, RoutedEventArgs e)
        {
            // Passes the grid, the batch name, the client settings (null when the current
            // application is not an App) and a default name such as "Batch-12".
            try { ExcelExport.Save(this, grid, _batch.Name, (System.Windows.Application.Current as App)?.ClientSettings, string.Format("Batch-{0}", _batch.Id)); }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
        }

        private void File_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Writes the batch's raw file content to "Batch-{Id}.txt" in the temp folder,
                // overwriting any earlier copy, and opens it with the shell's default program for
                // .txt.
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("Batch-{0}.txt", _batch.Id));
                System.IO.File.WriteAllText(path, _batch.FileContent ?? string.Empty);
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
        }
    }
}
