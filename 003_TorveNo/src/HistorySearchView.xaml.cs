using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>The history search screen.</summary>
    public partial class HistorySearchView : UserControl
    {
        private readonly HistorySearchViewModel _vm;

        /// <summary>Tap on the member's name. Opens the member.</summary>
        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            // Only acts when the tap came from a cell bound to a history row.
            if (!(sender is FrameworkElement lElement) || !(lElement.DataContext is HistorySearchRow lRow)) return;
            // A row without a member (null or 0) does nothing, and the click is left to the grid.
            if ((lRow.MemberId ?? 0) <= 0) return;
            e.Handled = true; // the grid's own click sets the current row; the tap is meant for the member
            ShellLinks.OpenMember(lRow.MemberId ?? 0);
        }

        /// <summary>Tap on the invoice number. Opens the invoice, in the search order of its own.</summary>
        private void Invoice_Click(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement lElement) || !(lElement.DataContext is HistorySearchRow lRow)) return;
            if ((lRow.InvoiceId ?? 0) <= 0) return;
            e.Handled = true;
            // The second argument is the distinct invoice ids in the list's order, so the invoice
            // screen can step through them; rows without an invoice are skipped.
            ShellLinks.OpenInvoice?.Invoke(lRow.InvoiceId ?? 0,
                _vm.Rows.Where(x => (x.InvoiceId ?? 0) > 0).Select(x => x.InvoiceId ?? 0).Distinct().ToList());
        }
        public HistorySearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            _vm = new HistorySearchViewModel(aUser) { Warn = text => MessageDialog.Warn(Window.GetWindow(this), text) };
            DataContext = _vm;
        }
    }
}
