using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>The invoice line search screen. A tap on the invoice number or opening a row
    /// opens the invoice, in the search order.</summary>
    public partial class InvoiceLineSearchView : UserControl
    {
        private readonly InvoiceLineSearchViewModel _vm;

        /// <summary>Tap on the invoice number opens the invoice.</summary>
        public event Action<int, List<int>>? OpenInvoice;
        private void Id_Click(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is FrameworkElement lElement) || !(lElement.DataContext is InvoiceLineSearchRow lRow)) return;
            e.Handled = true;
            // Both events carry the tapped invoice plus the ids from the view model, so the
            // receiver can step through the invoices in the search order.
            OpenInvoice?.Invoke(lRow.InvoiceId, _vm.InvoiceIds());
        }

        /// <summary>Opening a row opens the invoice window.</summary>
        public event Action<int, List<int>>? OpenInvoiceWindow;
        private void Row_Open(object aRow)
        {
            if (aRow is InvoiceLineSearchRow lRow) OpenInvoiceWindow?.Invoke(lRow.InvoiceId, _vm.InvoiceIds());
        }

        /// <summary>
        /// Passed through so the screen that holds this view can have its relations reloaded.
        /// </summary>
        public void RefreshRelations() => _vm.RefreshRelations();

        public InvoiceLineSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            _vm = new InvoiceLineSearchViewModel(aUser) { Warn = text => MessageDialog.Warn(Window.GetWindow(this), text) };
            DataContext = _vm;
        }
    }
}
