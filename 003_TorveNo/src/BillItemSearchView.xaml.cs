/*
 * Code-behind for a search screen of bill lines that wires grid events to a view model which owns
 * the result rows and the search. Links in the grid's cells open the member, the invoice or the
 * source bill, and each link marks the click handled only when the row carries that id. Saving and
 * printing both go through the view model, and the print total is computed from its current rows.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class BillItemSearchView : UserControl
    {
        private readonly BillItemSearchViewModel _vm;

        public BillItemSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            // The owner window is looked up each time a warning is shown, not once here, so the
            // dialog attaches to whatever window hosts the control at that moment.
            _vm = new BillItemSearchViewModel(aUser) { Warn = text => MessageDialog.Warn(Window.GetWindow(this), text) };
            DataContext = _vm;
        }

        internal BillItemSearchViewModel Vm => _vm;
        internal SearchScreen Screen => screen;

        // Credit rows and invoiced rows are not edited here.
        private void Grid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // A null InvoiceId compares as false, so a non-credit row with no invoice can still be
            // edited.
            if (e.Row.Item is BillItemSearchRow aRow && (aRow.IsCredit || aRow.InvoiceId > 0))
            {
                e.Cancel = true;
            }
        }

        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            BillItemSearchRow row = (sender as FrameworkElement)?.DataContext as BillItemSearchRow;
            // A missing row or a null MemberId makes the comparison false, so the click keeps
            // routing unhandled.
            if (row?.MemberId > 0)
            {
                e.Handled = true;
                ShellLinks.OpenMember(row.MemberId.Value);
            }
        }

        // Opens the row's invoice, along with the distinct invoices of the results.
        private void Invoice_Click(object sender, MouseButtonEventArgs e)
        {
            BillItemSearchRow row = (sender as FrameworkElement)?.DataContext as BillItemSearchRow;
            if (row?.InvoiceId > 0)
            {
                e.Handled = true;
                // The list spans every result row, not just the clicked one; rows with invoices 5,
                // 5, 7 and null give [5, 7]. If OpenInvoice is unset, the click is still marked
                // handled but nothing opens.
                ShellLinks.OpenInvoice?.Invoke(row.InvoiceId.Value,
                    _vm.Rows.Where(x => x.InvoiceId > 0).Select(x => x.InvoiceId.Value).Distinct().ToList());
            }
        }

        // Opens the bill the line came from and redoes the search when the bill window reports a change.
        private void Bill_Click(object sender, MouseButtonEventArgs e)
        {
            BillItemSearchRow row = (sender as FrameworkElement)?.DataContext as BillItemSearchRow;
            if (row?.BillId > 0)
            {
                e.Handled = true;
                if (BillDetailWindow.Open(Window.GetWindow(this), (App.Current as App)?.ConnectedUser, row.BillId.Value))
                {
                    _vm.SearchAsync(SearchMode.New);
                }
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e) => _vm.Save();

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // The total covers all rows, not the selection; amounts 10 and -4 print as the
            // formatted sum of 6.
            SearchGridPrint.Print(Window.GetWindow(this), T.Or("lblpayments", "Betalingen"), screen.Results as DataGrid, null,
                new SearchGridPrintOptions { DocumentName = _vm.ExportName, TotalText = T.Get("lblTotal") + " " + SearchGridPrint.Money(_vm.Rows.Sum(r => r.Amount)) });
        }
    }
}
