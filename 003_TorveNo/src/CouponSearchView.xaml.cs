/*
 * Code-behind for a coupon search grid that builds its view model with Ask and Warn dialogs and
 * attaches a per-row context menu. A preview double-click handler records whether the hit was an
 * editable cell, and Row_Open reads and clears that flag, so the preview event must come before
 * the open. When it is not suppressed, opening a row shows the coupon editor modally and may
 * refresh the search. Coupons can be deleted by key, menu or button. Selected rows can be exported
 * to PDF through the view model's bulk runner. Printing reports totals of amount and remainder
 * over all rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class CouponSearchView : UserControl
    {
        private readonly CouponSearchViewModel _vm;
        /// <summary>
        /// One-shot flag: set by Grid_PreviewMouseDoubleClick, consumed and cleared by Row_Open.
        /// </summary>
        private bool _doubleClickOnEditableCell;

        public CouponSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            // The user is captured here, so the menu's enabled state reflects that user's current
            // employee permissions when the menu is built.
            screen.RowMenu = m => RowMenu(m, aUser);
            _vm = new CouponSearchViewModel(aUser)
            {
                Ask = text => MessageDialog.Ask(Window.GetWindow(this), text),
                Warn = text => MessageDialog.Warn(Window.GetWindow(this), text)
            };
            DataContext = _vm;
        }

        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            CouponSearchRow row = (sender as FrameworkElement)?.DataContext as CouponSearchRow;
            if (row?.MemberId > 0)
            {
                e.Handled = true;
                ShellLinks.OpenMember(row.MemberId.Value);
            }
        }

        // Enter / double-click opens the coupon editor.
        private void Row_Open(object aRow)
        {
            // Cleared here so only the single open that followed the editable-cell double-click is
            // skipped.
            if (_doubleClickOnEditableCell)
            {
                _doubleClickOnEditableCell = false;
                return;
            }
            ConnectedUser anUser = (App.Current as App)?.ConnectedUser;
            if (anUser == null)
            {
                return;
            }
            CouponWindow aWindow = new CouponWindow(Window.GetWindow(this), anUser);
            CouponSearchRow coupon = aRow as CouponSearchRow;
            if (coupon != null)
            {
                // Anything that is not a CouponSearchRow opens the editor with no coupon
                // preselected.
                aWindow.SelectCoupon(coupon.Id);
            }
            aWindow.ShowDialog();
            // The search is redone only after a save and when no grid row has unsaved changes, so
            // a refresh cannot throw away pending edits.
            if (aWindow.Saved && !_vm.Rows.Any(x => x.Changed))
            {
                _vm.SearchAsync(SearchMode.New);
            }
        }

        // A double-click on an editable cell must start editing rather than open the editor.
        private void Grid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject aHit = e.OriginalSource as DependencyObject;
            while (aHit != null && !(aHit is DataGridCell) && !(aHit is DataGrid))
            {
                // Text elements such as a Run are not Visuals, so their parent comes from the
                // logical tree. The walk stops at the first cell or at the grid itself, so a hit
                // on a header ends at the DataGrid and leaves the flag false.
                aHit = aHit is Visual ? VisualTreeHelper.GetParent(aHit) : LogicalTreeHelper.GetParent(aHit);
            }
            _doubleClickOnEditableCell = aHit is DataGridCell cell && !cell.IsReadOnly;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Committing the cell and then the row pushes a value still being typed into its row
            // before Save reads the rows.
            grid.CommitEdit(DataGridEditingUnit.Cell, true);
            grid.CommitEdit(DataGridEditingUnit.Row, true);
            _vm.Save();
        }

        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete is left alone inside a text box, so it still erases text there. Otherwise the
            // key is marked handled so the grid's own row deletion does not run.
            if (e.Key != Key.Delete || e.OriginalSource is System.Windows.Controls.Primitives.TextBoxBase || !_vm.CanDelete)
            {
                return;
            }
            e.Handled = true;
            _vm.Delete(screen.Selected<CouponSearchRow>());
        }

        private void Bill_Click(object sender, MouseButtonEventArgs e)
        {
            CouponSearchRow row = (sender as FrameworkElement)?.DataContext as CouponSearchRow;
            if (row?.BillId > 0)
            {
                e.Handled = true;
                // Unlike opening the editor, the result of the bill window is ignored and the
                // search is not redone.
                BillDetailWindow.Open(Window.GetWindow(this), (App.Current as App)?.ConnectedUser, row.BillId.Value);
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e) => _vm.Delete(screen.Selected<CouponSearchRow>());

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            SearchGridPrint.Print(Window.GetWindow(this), T.Get("lblcoupons"), screen.Results as DataGrid, null,
                new SearchGridPrintOptions
                {
                    DocumentName = _vm.ExportName,
                    TotalText = T.Get("lblTotal") + " " + SearchGridPrint.Money(_vm.Rows.Sum(r => r.Amount))
                        + "  •  " + T.Get("lblremainder") + " " + SearchGridPrint.Money(_vm.Rows.Sum(r => r.Remainder))
                });
        }

        private void RowMenu(SearchRowMenu m, ConnectedUser u)
        {
            Employee e = u.CurrentEmployee;
            m.Item("lblcouponpdf", "Cadeaubon (PDF)", "Invoices/pdf.png", () => Pdf_Click(this, new RoutedEventArgs()));
            m.Separator();
            // Enabled only when an employee is present and has both permissions; a null employee
            // leaves the item disabled.
            m.Item("BtnRemove", "Verwijderen", "Search/remove18.png", () => _vm.Delete(screen.Selected<CouponSearchRow>()),
                aEnabled: e?.AllowPosDelete == true && (e?.AllowCouponEdit ?? false));
        }

        // Each selected coupon's PDF is written into the user's Downloads folder and opened.
        // A coupon that fails is reported and the run goes on with the next one.
        private async void Pdf_Click(object sender, RoutedEventArgs e)
        {
            List<CouponSearchRow> rows = screen.Selected<CouponSearchRow>();
            // With an empty selection, the bulk run is skipped entirely.
            if (rows.Count == 0)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Get("msgNoRowsSelected"));
                return;
            }
            // The per-row callback returns true on every path, including an empty PDF and a
            // failure.
            await _vm.RunBulkAsync(T.Or("lblcouponpdf", "Cadeaubon (PDF)"), rows, async row =>
            {
                try
                {
                    byte[] aBytes = await Task.Run(() => _vm.Pdf(row.Id));
                    // With no bytes, nothing is written or opened and the row still counts as
                    // done.
                    if (aBytes == null || aBytes.Length == 0)
                    {
                        return true;
                    }
                    // Coupon id 42 gives Downloads\cadeaubon_42.pdf under the user profile, and
                    // WriteAllBytes replaces any existing file with that name.
                    string aPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads",
                        "cadeaubon_" + row.Id + ".pdf");
                    File.WriteAllBytes(aPath, aBytes);
                    // Shell execution opens the file in the system's default PDF viewer.
                    Process.Start(new ProcessStartInfo(aPath) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    // The coupon id prefixes the message so the user can tell which row failed.
                    MessageDialog.Warn(Window.GetWindow(this), row.Id + ": " + ex.Message);
                }
                return true;
            });
        }
    }
}
