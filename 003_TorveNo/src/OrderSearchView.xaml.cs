/*
 * Builds the sales-order search screen. Clicking an order or member cell opens it, and toolbar or
 * row-menu actions copy, print or invoice the selected orders. Opening and copying use
 * SalesOrdersCanvasView.OpenInShell when that hook is set, otherwise SalesOrderWindow, where a
 * true result reruns the search. Order and member openers receive the ids of the other results so
 * the opened item can step through them. Invoicing uses the user passed to the constructor, while
 * opening, copying and printing take the user from the running App.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class OrderSearchView : UserControl
    {
        /// <summary>
        /// The constructor's user, used when the invoice button creates an invoice.
        /// </summary>
        private ConnectedUser _invoiceUser;

        public OrderSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            this.screen.RowMenu = m => this.RowMenu(m, aUser);
            this.DataContext = new OrderSearchViewModel(aUser)
            { Warn = text => MessageDialog.Warn(Window.GetWindow(this), text) };
            this._invoiceUser = aUser;
            // A missing employee leaves the invoice button disabled.
            this.btnCreateInvoice.IsEnabled = aUser.CurrentEmployee?.AllowInvoiceUpdate ?? false;
        }

        private void Order_Click(object sender, MouseButtonEventArgs e)
        {
            if (!((sender as FrameworkElement)?.DataContext is OrderSearchRow row) || row.Id <= 0) return;
            // Marked handled so handlers further along the route that skip handled events do not
            // process the click again.
            e.Handled = true;
            this.OpenOrder(row.Id);
        }

        private void OpenOrder(Int32 aId)
        {
            // The navigator holds the Id of every view-model row in result order, so the opened
            // order can step through the results.
            List<Int32> navigator = new List<Int32>();
            if (this.DataContext is OrderSearchViewModel vm)
                foreach (OrderSearchRow r in vm.Rows) navigator.Add(r.Id);
            if (SalesOrdersCanvasView.OpenInShell != null)
            {
                // False here, while CopySelected passes true when it opens copies.
                SalesOrdersCanvasView.OpenInShell(aId, navigator, false);
                return;
            }
            if (SalesOrderWindow.Open(Window.GetWindow(this), (System.Windows.Application.Current as App)?.ConnectedUser, aId, navigator)) this.screen.SearchNow();
        }

        private void Print_Click(object sender, RoutedEventArgs e) { this.PrintSelected(); }

        private void PrintSelected()
        {
            List<Int32> ids = new List<Int32>();
            foreach (OrderSearchRow r in this.screen.Selected<OrderSearchRow>()) ids.Add(r.Id);
            // An empty selection prints nothing.
            if (ids.Count == 0) return;
            SalesOrderPrint.Print(Window.GetWindow(this), (System.Windows.Application.Current as App)?.ConnectedUser, ids);
        }

        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            // Returns when MemberId is null or not positive, because a lifted comparison with null
            // is false.
            if (!((sender as FrameworkElement)?.DataContext is OrderSearchRow row) || !(row.MemberId > 0)) return;
            e.Handled = true;
            // Every distinct member in the results, for navigation
            List<Int32> all = new List<Int32>();
            // Member ids 5, 8, 5 in the grid give the list 5, 8.
            if (this.screen.Results is DataGrid grid)
                foreach (Object o in grid.Items)
                    if (o is OrderSearchRow r && r.MemberId > 0 && !all.Contains(r.MemberId.Value)) all.Add(r.MemberId.Value);
            // The OpenMemberWindow hook is used when it is set, otherwise OpenMember.
            if (ShellLinks.OpenMemberWindow != null) { ShellLinks.OpenMemberWindow(row.MemberId.Value, all); return; }
            ShellLinks.OpenMember(row.MemberId.Value, all);
        }

        private void Copy_Click(object sender, RoutedEventArgs e) { this.CopySelected(); }

        private void CopySelected()
        {
            ConnectedUser u = (System.Windows.Application.Current as App)?.ConnectedUser;
            // Inside the shell a copy opens as a tab; otherwise in its own window
            if (SalesOrdersCanvasView.OpenInShell != null)
            {
                foreach (OrderSearchRow row in this.screen.Selected<OrderSearchRow>())
                    if (row.Id > 0) SalesOrdersCanvasView.OpenInShell(row.Id, null, true);
                return;
            }
            Boolean opened = false;
            foreach (OrderSearchRow row in this.screen.Selected<OrderSearchRow>())
                if (row.Id > 0 && SalesOrderWindow.Open(Window.GetWindow(this), u, row.Id, null, true)) opened = true;
            // The search reruns once if at least one copy window returned true.
            if (opened) this.screen.SearchNow();
        }

        private void CreateInvoice_Click(object sender, RoutedEventArgs e) { this.CreateInvoice(this._invoiceUser); }

        private void CreateInvoice(ConnectedUser u)
        {
            List<Int32> ids = new List<Int32>();
            foreach (OrderSearchRow row in this.screen.Selected<OrderSearchRow>()) ids.Add(row.Id);
            // The search reruns when invoice creation returns true.
            if (InvoiceCreate.ForSalesOrders(Window.GetWindow(this), u, ids)) this.screen.SearchNow();
        }

        private void RowMenu(SearchRowMenu m, ConnectedUser u)
        {
            Employee emp = u.CurrentEmployee;
            // Copy and print get no enable flag, while invoicing follows AllowInvoiceUpdate like
            // the toolbar button.
            m.Item("lblCopy", "Kopiëren", "Invoices/copy32.png", this.CopySelected);
            m.Item("lblcreateinvoice", "Factuur aanmaken", "Invoices/invoice.png", () => this.CreateInvoice(u),
                (emp?.AllowInvoiceUpdate ?? false));
            m.Item("btnPrint", "Afdrukken", "Invoices/printer2.png", this.PrintSelected);
        }
    }
}
