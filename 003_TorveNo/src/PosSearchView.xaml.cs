/*
 * Code-behind for the sales search screen. The constructor builds a PosSearchViewModel, gives it
 * owner-bound Ask and Warn dialogs, registers its Rows for member filtering, and stores the
 * connected user. Button, key and row-menu handlers take the rows selected in `screen` and pass
 * them either to the view model or to a modal window. Several of those windows return a bool, and
 * a true result triggers a fresh search. Link clicks on member, invoice, bill and coupon cells
 * open the matching window, and the member and invoice windows get the visible result ids for
 * stepping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;



namespace TorveNo;

public partial class PosSearchView
{
    /// <summary>
    /// Created once in the constructor and also set as DataContext, so bindings and handlers work
    /// on the same instance.
    /// </summary>
    readonly PosSearchViewModel _vm;
    /// <summary>
    /// The constructor's user, used by the toolbar handlers; bill and coupon clicks read the App's
    /// ConnectedUser instead.
    /// </summary>
    ConnectedUser _invoiceUser;

    /// <summary>
    /// Runs on every show as well as every hide, but only a show re-applies access, so rights are
    /// re-read each time the screen returns.
    /// </summary>
    private void PosSearchView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (IsVisible)
        {
            // The modification switches follow the user's rights.
            _vm.ApplyAccess();
        }
    }
    
    public void SetPosPoints()
    {
        _vm.SetPosPoints();
    }

    void Save_Click(object sender, RoutedEventArgs e)
    {
        // Commits a cell still being edited before saving, so that value is part of the row the
        // view model saves.
        grid.CommitEdit(DataGridEditingUnit.Row, true);
        _vm.Save();
    }

    void Block_Click(object sender, RoutedEventArgs e)
    {
        // An empty selection only warns; the block window is not opened.
        if (screen.Selected<PosSearchRow>().Count == 0)
        {
            MessageDialog.Warn(Window.GetWindow(this), T.Get("msgNoRowsSelected"));
            return;
        }

        Block(_invoiceUser);
    }

    void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Delete on a checked row removes it.
        if (e.Key != Key.Delete)
            return;
        
        // Delete counts only when the grid has focus, which leaves Delete in the search fields
        // alone.
        if (e.OriginalSource is not (DataGridCell or DataGridRow or DataGrid))
            return;

        // Marked handled before the rights check, so the DataGrid's own row delete does not run
        // even for users without the delete right.
        e.Handled = true;
        if (_invoiceUser?.CurrentEmployee?.AllowPosDelete == true)
            _vm.Delete(screen.Selected<PosSearchRow>());
    }

    void OpenMemberWithList(int aMemberId)
    {
        // The sales results list rides along, so the member window can step through it.
        List<int> lIds = _vm.Rows.Where(x => x.MemberId > 0).Select(x => x.MemberId.Value).Distinct().ToList();
        // The window delegate wins when set. Ids keep first-seen order without nulls, so member
        // ids 7, null, 7, 3 give [7, 3].
        if (ShellLinks.OpenMemberWindow != null)
            ShellLinks.OpenMemberWindow(aMemberId, lIds);
        else
            ShellLinks.OpenMember(aMemberId, lIds);
    }

    public PosSearchView(ConnectedUser aUser)
    {
        InitializeComponent();
        // The lambda captures aUser, so menu rights are read from that user each time the menu is
        // built.
        screen.RowMenu = m => RowMenu(m, aUser);
        // Ask and Warn look up the owner window at call time, not at construction.
        _vm = new PosSearchViewModel(aUser)
        {
            Ask = text => MessageDialog.Ask(Window.GetWindow(this), text),
            Warn = text => MessageDialog.Warn(Window.GetWindow(this), text)
        };
        DataContext = _vm;
        
        SearchFilterOnFilter.Register(aUser, SearchMemberSource.Sales, _vm.Rows, r => r.MemberId);
        
        _invoiceUser = aUser;
        // Needs both the employee right and club invoicing; a null employee or club leaves the
        // button disabled.
        btnCreateInvoice.IsEnabled = aUser.CurrentEmployee?.AllowInvoiceUpdate == true && aUser.CurrentClub?.AllowInvoices == true;
        IsVisibleChanged += PosSearchView_IsVisibleChanged;
    }

    void Member_Click(object sender, MouseButtonEventArgs e)
    {
        // A null MemberId fails the `> 0` pattern, so rows without a member fall through
        // unhandled.
        if ((sender as FrameworkElement)?.DataContext is PosSearchRow { MemberId: > 0 } r)
        {
            e.Handled = true;
            OpenMemberWithList(r.MemberId!.Value);
        }
    }

    void Invoice_Click(object sender, MouseButtonEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is PosSearchRow { InvoiceId: > 0 } r)
        {
            // If OpenInvoice is null nothing opens, yet the click is still handled.
            e.Handled = true;
            // Prev/Next on the invoice window walk this sales list.
            ShellLinks.OpenInvoice?.Invoke(r.InvoiceId!.Value,
                _vm.Rows.Where(x => x.InvoiceId > 0).Select(x => x.InvoiceId!.Value).Distinct().ToList());
        }
    }

    void Bill_Click(object sender, MouseButtonEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is not PosSearchRow { BillId: > 0 } r)
            return;

        e.Handled = true;
        // A true result from the bill window restarts the search from scratch in SearchMode.New.
        if (BillDetailWindow.Open(Window.GetWindow(this), (Application.Current as App)?.ConnectedUser, r.BillId!.Value))
            _vm.SearchAsync(SearchMode.New);
    }

    void Coupon_Click(object sender, MouseButtonEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is not PosSearchRow { CouponId: > 0 } r)
            return;

        ConnectedUser u = (Application.Current as App)?.ConnectedUser;
        // Without an App user the click stays unhandled and no window opens.
        if (u == null)
            return;

        e.Handled = true;
        CouponWindow w = new CouponWindow(Window.GetWindow(this), u);
        w.SelectCoupon(r.CouponId!.Value);
        w.ShowDialog();
    }

    void Delete_Click(object sender, RoutedEventArgs e)
    {
        _vm.Delete(screen.Selected<PosSearchRow>());
    }

    void Counterbook_Click(object sender, RoutedEventArgs e)
    {
        Counterbook(_invoiceUser);
    }

    void Counterbook(ConnectedUser u)
    {
        if (CounterbookWindow.Open(Window.GetWindow(this), u, PosSearchViewModel.CounterbookIds(screen.Selected<PosSearchRow>())))
            screen.SearchNow();
    }

    void MarkRevenue_Click(object sender, RoutedEventArgs e)
    {
        _vm.SetRevenue(screen.Selected<PosSearchRow>(), true);
    }

    void MarkNotRevenue_Click(object sender, RoutedEventArgs e)
    {
        _vm.SetRevenue(screen.Selected<PosSearchRow>(), false);
    }

    void Print_Click(object sender, RoutedEventArgs e)
    {
        // The total sums Amount over all result rows, not just the selected ones.
        SearchGridPrint.Print(Window.GetWindow(this), T.Get("NODESALES"), screen.Results as DataGrid,
            aRows: null, new SearchGridPrintOptions
            {
                DocumentName = _vm.ExportName,
                TotalText = T.Get("lblTotal") + " " + SearchGridPrint.Money(_vm.Rows.Sum(r => r.Amount))
            });
    }

    void Bulk_Click(object sender, RoutedEventArgs e)
    {
        Bulk(_invoiceUser);
    }

    void Bulk(ConnectedUser u)
    {
        if (PosBulkUpdateWindow.Open(Window.GetWindow(this), u, screen.Selected<PosSearchRow>()))
            screen.SearchNow();
    }

    void Block(ConnectedUser u)
    {
        // Duplicate member ids are passed as they are: rows for member 5, none and 5 give 5, 5.
        MemberBlockBulkWindow.Open(Window.GetWindow(this), u,
            screen.Selected<PosSearchRow>().Where(r => r.MemberId > 0).Select(r => r.MemberId!.Value));
    }

    void RowMenu(SearchRowMenu m, ConnectedUser u)
    {
        Employee e = u.CurrentEmployee;
        bool lUpdate = e?.AllowPosUpdate ?? false;
        // True when the employee may update or delete; a null employee has neither right.
        bool lAnyChange = lUpdate || (e?.AllowPosDelete ?? false);

        m.Item("lblCounterbook", "Tegenboeken", "Undo2", () => Counterbook(u), _vm.CanCounterbook, true);
        m.Item("BtnRemove", "Verwijderen", "Search/remove18.png", () => _vm.Delete(screen.Selected<PosSearchRow>()),
            lAnyChange, e?.AllowPosDelete ?? false);
        // Revenue marking is off whenever the view model shows tables, even for users with the
        // update right.
        m.Item("lblMarkRevenue", "Markeer als omzet", "CircleCheck",
            () => _vm.SetRevenue(screen.Selected<PosSearchRow>(), true), lAnyChange && !_vm.ShowsTables, lUpdate);
        m.Item("lblMarkNotRevenue", "Markeer als geen omzet", "CircleX",
            () => _vm.SetRevenue(screen.Selected<PosSearchRow>(), false), lAnyChange && !_vm.ShowsTables, lUpdate);

        m.Item("lblbulkoperations", "Bulkbewerkingen", "Sidebar/memberedit.png", () => Bulk(u), lAnyChange, lUpdate);
        m.Item("lblBlock", "Blokkeren", "CheckIn/stop_icon.png", () => Block(u), e?.AllowMemberBlock ?? false, true);

        m.Separator();
        m.Item("lblcreateinvoice", "Factuur aanmaken", "Invoices/invoice.png", () => CreateInvoice(u),
            e?.AllowInvoiceUpdate == true && u.CurrentClub?.AllowInvoices == true, true);
    }

    void CreateInvoice_Click(object sender, RoutedEventArgs e)
    {
        CreateInvoice(_invoiceUser);
    }

    void CreateInvoice(ConnectedUser u)
    {
        // Only a true result from the invoice step re-runs the search.
        if (InvoiceCreate.ForPosRows(Window.GetWindow(this), u, screen.Selected<PosSearchRow>()))
            screen.SearchNow();
    }
}
