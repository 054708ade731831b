/*
 * Runs the bill search screen. The search itself lives in the view model, and this code-behind
 * wires grid clicks, the row context menu and the toolbar buttons to it, to the bill detail and
 * invoice windows, and to the shell's member and invoice links. A row expands in place, and its
 * payments load each time it is opened. When the detail or invoice window returns true, the search
 * runs again, but only if no row is marked Changed. Ticket, mail, health check, delete and invoice
 * creation all act on the grid's current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using TorveNo.Helpers;

namespace TorveNo
{
    /// <summary>Kassabonnen. Code behind is plumbing only — the search is <see cref="BillSearchViewModel"/>.</summary>
    public partial class BillSearchView : UserControl
    {
        private readonly BillSearchViewModel _vm;

        /// <summary>
        /// Keeps the constructor's user for the toolbar Mail and Create invoice buttons. The row
        /// menu captures the same user through its own closure.
        /// </summary>
        private ConnectedUser _invoiceUser;

        public BillSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            // The screen calls this callback to build the context menu. Permissions and the ticket
            // printer setting are therefore read each time it is invoked, not once here.
            screen.RowMenu = m => RowMenu(m, aUser);
            // The dialog callbacks look up the owner window when they run, because during
            // construction the control is not yet inside a window.
            _vm = new BillSearchViewModel(aUser)
            {
                Ask  = text => MessageDialog.Ask(Window.GetWindow(this), text),
                Warn = text => MessageDialog.Warn(Window.GetWindow(this), text)
            };
            DataContext = _vm;

            _invoiceUser = aUser;
            // The button needs the employee's invoice right and the club's invoice allowance. A
            // null employee or club disables it, because `== true` is false for null.
            btnCreateInvoice.IsEnabled = aUser.CurrentEmployee?.AllowInvoiceUpdate == true && aUser.CurrentClub?.AllowInvoices == true;
        }

        internal BillSearchViewModel Vm => _vm;

        internal SearchScreen Screen => screen;

        /// <summary>All payments of one bill.</summary>
        internal event Action<int> AllPaymentsOfBill;

        // --- Row template ------------------------------------------------------------

        private void Grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The DataGrid reuses row containers, so LoadingRow can fire for a row that is already
            // bound. Binding it again is skipped.
            if (BindingOperations.IsDataBound(e.Row, DataGridRow.DetailsVisibilityProperty))
            {
                return;
            }

            // Ties the details pane to the row item's IsExpanded flag through the BoolToVis
            // converter resource, so toggling the flag shows or hides the payments.
            e.Row.SetBinding(DataGridRow.DetailsVisibilityProperty, new System.Windows.Data.Binding("IsExpanded")
            {
                Converter = (System.Windows.Data.IValueConverter)Resources["BoolToVis"]
            });
        }

        private async void Expand_Click(object sender, MouseButtonEventArgs e)
        {
            BillSearchRow lRow = (sender as FrameworkElement)?.DataContext as BillSearchRow;
            if (lRow == null)
            {
                return;
            }

            // Marks the click handled so it goes no further than the expand toggle. Payments are
            // requested only when the row opens, and again on every later reopen.
            e.Handled = true;
            lRow.IsExpanded = !lRow.IsExpanded;
            if (lRow.IsExpanded)
            {
                await _vm.LoadPaymentsAsync(lRow);
            }
        }

        private void AllPayments_Click(object sender, RoutedEventArgs e)
        {
            // The sender here is a FrameworkContentElement, not a FrameworkElement, so the cast
            // used by the other click handlers would yield null.
            BillSearchRow lRow = (sender as FrameworkContentElement)?.DataContext as BillSearchRow;
            if (lRow != null && lRow.Id > 0)
            {
                AllPaymentsOfBill?.Invoke(lRow.Id);
            }
        }

        private void Bill_Click(object sender, MouseButtonEventArgs e)
        {
            if (!((sender as FrameworkElement)?.DataContext is BillSearchRow lRow) || lRow.Id <= 0)
            {
                return;
            }

            e.Handled = true;
            OpenBill(lRow.Id);
        }

        private void Row_Open(object aRow)
        {
            if (aRow is BillSearchRow lRow && lRow.Id > 0)
            {
                OpenBill(lRow.Id);
            }
        }

        private void OpenBill(int aBillId)
        {
            // The search reruns only when the window returns true and no row has unsaved changes,
            // so edits still pending in the grid are not replaced by fresh results.
            if (BillDetailWindow.Open(Window.GetWindow(this), (Application.Current as App)?.ConnectedUser, aBillId)
                && !_vm.Rows.Any(x => x.Changed))
            {
                screen.SearchNow();
            }
        }

        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            // `!(MemberId > 0)` also catches a null MemberId, because a lifted comparison with
            // null is false.
            if (!((sender as FrameworkElement)?.DataContext is BillSearchRow lRow) || !(lRow.MemberId > 0))
            {
                return;
            }

            e.Handled = true;
            ShellLinks.OpenMember(lRow.MemberId.Value);
        }

        private void Invoice_Click(object sender, MouseButtonEventArgs e)
        {
            if (!((sender as FrameworkElement)?.DataContext is BillSearchRow lRow) || !(lRow.InvoiceId > 0))
            {
                return;
            }

            e.Handled = true;
            // Passes the clicked invoice and the distinct invoice ids of every row in the results.
            // For example, rows with invoices 7, none, 7 and 9 give the list {7, 9}. If the shell
            // has not attached OpenInvoice, nothing happens, unlike OpenMember, which shows a
            // notice.
            ShellLinks.OpenInvoice?.Invoke(lRow.InvoiceId.Value, _vm.Rows.Where(x => x.InvoiceId > 0).Select(x => x.InvoiceId.Value).Distinct().ToList());
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            _vm.Save();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            _vm.Delete(screen.Selected<BillSearchRow>());
        }

        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete does nothing while the user is typing in a text box or when the view model
            // disallows deletion. Only otherwise does it remove the selection.
            if (e.Key != Key.Delete || e.OriginalSource is TextBoxBase || !_vm.CanDelete)
            {
                return;
            }

            e.Handled = true;
            _vm.Delete(screen.Selected<BillSearchRow>());
        }
        private void Mail_Click(object sender, RoutedEventArgs e)
        {
            Mail(_invoiceUser);
        }

        private void Mail(ConnectedUser u)
        {
            List<BillSearchRow> lRows = screen.Selected<BillSearchRow>();
            if (lRows.Count == 0)
            {
                return;
            }

            // Bills without a member are passed with member id 0.
            MessageComposer.ForBills(Window.GetWindow(this), u, lRows.Select(r => (r.Id, MemberId: r.MemberId ?? 0)).ToList());
        }

        // --- Ticket & receipts -------------------------------------------------------

        /// <summary>Checks the selected bills and shows the check and difference columns.</summary>
        private void HealthCheck()
        {
            // The finally block restores the cursor even on the early return or on an exception.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                List<BillSearchRow> lRows = screen.Selected<BillSearchRow>();
                if (!_vm.HealthCheckRows(lRows))
                {
                    return;
                }

                // The check and difference columns become visible only after HealthCheckRows
                // returns true for the selection.
                colHealthCheck.Visibility = Visibility.Visible;
                colPosDifference.Visibility = Visibility.Visible;
                _vm.UpdateCount(lRows);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private async void Ticket(ConnectedUser u)
        {
            // Any failure reading the client settings is treated as "no ticket printer", and then
            // the method returns without printing or telling the user.
            string lPrinter = string.Empty;
            try
            {
                lPrinter = (Application.Current as App)?.ClientSettings?.TicketPrinter ?? string.Empty;
            }
            catch
            {
                // ignored
            }

            // Selected rows without a positive id are left out. An empty result ends the method
            // silently.
            List<BillSearchRow> lRows = screen.Selected<BillSearchRow>().Where(r => r.Id > 0).ToList();
            if (lPrinter.Trim().Length == 0 || lRows.Count == 0)
            {
                return;
            }

            try
            {
                // Each bill is printed as a receipt carrying the reprint marker. An exception that
                // escapes the bulk run is shown as a warning.
                await _vm.RunBulkAsync(T.Or("btnTicket", "Ticket"), lRows, r =>
                {
                    ReceiptPrinter.Print(BillReceipt.For(u, r.Id, lPrinter, T.Or("lblreprint", "** HERAFDRUK **")));
                    return true;
                });
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Window.GetWindow(this), ex.Message);
            }
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // The printed total sums the Amount of every row in the view model, not only the
            // selected ones.
            SearchGridPrint.Print(Window.GetWindow(this), T.Or("lblbills", "Kassabonnen"), screen.Results as DataGrid, null, new SearchGridPrintOptions
            {
                DocumentName = _vm.ExportName,
                TotalText = T.Get("lblTotal") + " " + SearchGridPrint.Money(_vm.Rows.Sum(r => r.Amount))
            });
        }

        // --- Invoice -----------------------------------------------------------------

        /// <summary>Create an invoice for the first selected bill.</summary>
        private void CreateInvoice_Click(object sender, RoutedEventArgs e)
        {
            CreateInvoice(_invoiceUser);
        }

        private void CreateInvoice(ConnectedUser u)
        {
            // Only the first selected bill becomes an invoice. With no selection the user gets a
            // warning instead.
            List<BillSearchRow> lRows = screen.Selected<BillSearchRow>();
            if (lRows.Count == 0)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Get("msgNoRowsSelected"));
                return;
            }

            if (InvoiceCreate.ForBill(Window.GetWindow(this), u, lRows[0].Id, lRows[0].MemberId)
                && !_vm.Rows.Any(r => r.Changed))
            {
                screen.SearchNow();
            }
        }

        // --- Row menu ----------------------------------------------------------------

        private void RowMenu(SearchRowMenu m, ConnectedUser u)
        {
            Employee lEmp = u.CurrentEmployee;
            // Either the delete right or the update right enables the health check and remove
            // items. The remove item also receives AllowPosDelete as a further argument.
            bool lPosUpdate = lEmp?.AllowPosDelete == true || lEmp?.AllowPosUpdate == true;
            string lTicketPrinter = string.Empty;
            try
            {
                lTicketPrinter = (Application.Current as App)?.ClientSettings?.TicketPrinter ?? string.Empty;
            }
            catch
            {
                // ignored
            }

            // Details opens only the first selected bill, and only if it has a positive id.
            m.Item("lblDetails", "Details", "Sidebar/cashier_new.png", () =>
            {
                List<BillSearchRow> lRows = screen.Selected<BillSearchRow>();
                if (lRows.Count > 0 && lRows[0].Id > 0)
                {
                    OpenBill(lRows[0].Id);
                }
            });
            // The ticket item gets a flag that is true only when a ticket printer name, trimmed,
            // is non-empty.
            m.Item("btnTicket", "Ticket", "Sidebar/receipt.png", () => Ticket(u), lTicketPrinter.Trim().Length > 0);
            m.Item("lblSendEmail", "E-mail versturen", "Sales/New_message.png", () => Mail(u));
            m.Item("lblcreateinvoice", "Factuur aanmaken", "Invoices/invoice.png", () => CreateInvoice(u), lEmp?.AllowInvoiceUpdate == true && u.CurrentClub?.AllowInvoices == true);
            m.Separator();
            m.Item("lblhealthcheck", "Controle", "Sales/check.png", () => HealthCheck(), lPosUpdate);
            m.Item("BtnRemove", "Verwijderen", "Search/remove18.png", () => _vm.Delete(screen.Selected<BillSearchRow>()), lPosUpdate, lEmp?.AllowPosDelete == true);
        }
    }
}
