/*
 * Code-behind for an invoice search control that connects an InvoiceSearchViewModel to the grid,
 * the chart and the menus, and passes row clicks on to its host through events. The rows live in
 * the view model, and the chart is redrawn in batches on the dispatcher whenever that Rows
 * collection changes. Actions on selected rows first check the grid selection. They then either
 * hand the work to the view model or a window, or run a per-row loop (print, PDF, UBL) that
 * fetches content on a worker task and writes files. Every bulk action calls StartProgress, always
 * calls EndProgress in a finally, and then summarises the outcome through Report. The export menu
 * and the row menu are rebuilt each time they open, so item visibility follows the current view
 * model flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;

namespace TorveNo {
  // Factuurzoekscherm: grafieken, weergave en excel export uit SearchScreen.
  // Gegevenslaag in InvoiceSearchViewModel.
  public partial class InvoiceSearchView : UserControl {
    private readonly InvoiceSearchViewModel _vm;
    private readonly ClientSettings _settings;
    private readonly ConnectedUser _user;
    /// <summary>
    /// Set while a chart refresh is queued on the dispatcher, so a burst of row changes schedules
    /// only one redraw.
    /// </summary>
    private bool _chartPending;

    public event Action<string> NotAvailable;
    /// <summary>
    /// Id_Click raises OpenInvoice, while Customer_Click and Row_Open raise OpenInvoiceWindow; both
    /// pass the clicked id together with _vm.AllIds() so the receiver can page through the result.
    /// </summary>
    public event Action<int, List<int>> OpenInvoice;
    public event Action<int, List<int>> OpenInvoiceWindow;

    public InvoiceSearchView(ConnectedUser aUser, ClientSettings aSettings) {
      InitializeComponent();

      _settings = aSettings;
      _user = aUser;
      // The Ask, Warn and Info delegates let the view model show dialogs owned by whatever window
      // currently hosts this control.
      _vm = new InvoiceSearchViewModel(aUser) {
        Ask = (text) => MessageDialog.Ask(Window.GetWindow(this), text),
        Warn = (text) => MessageDialog.Warn(Window.GetWindow(this), text),
        Info = (text) => MessageDialog.Info(Window.GetWindow(this), text)
      };
      DataContext = _vm;

      Loaded += (s, e) => txtCustomer.Focus();

      // member verrijking, zoals op het leden scherm
      SearchFilterOnFilter.Register(aUser, SearchMemberSource.Invoices, _vm.Rows, (r) => r.MemberId);

      // live bijwerken na wijzigen of verwijderen van een factuur
      InvoiceSearchSignal.Attach(this);

      // grafieken
      InvoiceSearchChart.Init(chart);
      chart.ModeChanged += RefreshChart;
      // Coalescing example: 100 rows added in one dispatcher pass set the flag once, so only one
      // Fill runs at Background priority. After that, RefreshChart clears the flag so the next
      // change queues again.
      _vm.Rows.CollectionChanged += (s, e) => {
        if (_chartPending) return;
        _chartPending = true;
        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action) RefreshChart);
      };
    }

    private void RefreshChart() {
      _chartPending = false;
      // Reads chart.Mode at draw time, so a ModeChanged refresh and a queued refresh both use the
      // current mode.
      InvoiceSearchChart.Fill(chart.Chart, _vm.Rows, chart.Mode);
    }

    /// <summary>
    /// Internal entry points for single-row updates; both only forward the invoice id to the view
    /// model.
    /// </summary>
    internal void OnInvoiceChanged(int aId) {
      _vm.RefreshRow(aId);
    }

    internal void OnInvoiceRemoved(int aId) {
      _vm.RemoveRow(aId);
    }

    public void RefreshRelations() {
      _vm.RefreshRelations();
    }

    // ---------- hulpmiddelen ----------

    private Window Owner {
      get { return Window.GetWindow(this); }
    }

    /// <summary>
    /// Selection comes from screen here, while HasSelection counts grid.SelectedItems.
    /// </summary>
    private List<InvoiceSearchRow> Selected() {
      return screen.Selected<InvoiceSearchRow>();
    }

    private System.Threading.CancellationToken StopToken {
      get { return _vm.Bulk.Token; }
    }

    private bool Stopping {
      get { return _vm.Bulk.Stopping; }
    }

    /// <summary>
    /// Every caller returns without doing any work when Start reports false.
    /// </summary>
    private bool StartProgress(string aTitle, int aCount) {
      return _vm.Bulk.Start(aTitle, aCount);
    }

    private void StepProgress() {
      _vm.Bulk.Step();
    }

    private string EndProgress() {
      return _vm.Bulk.End();
    }

    // codabox kolom direct verbergen als niet van toepassing
    private void Grid_Ready(DataGrid aGrid) {
      if(!_vm.ShowCodabox) colCodabox.Visibility = Visibility.Collapsed;
    }

    private void Settings_Click(object sender, RoutedEventArgs e) {
      // Uses the application's connected user rather than _user and opens nothing when there is no
      // current employee.
      ConnectedUser lUser = (Application.Current as App)?.ConnectedUser;
      if(lUser?.CurrentEmployee == null) return;

      InvoiceSearchSettingsWindow lWindow = new InvoiceSearchSettingsWindow(Window.GetWindow(this), lUser);
      lWindow.ShowDialog();
    }

    // ---------- linkjes in de rij ----------

    private void Id_Click(object sender, MouseButtonEventArgs e) {
      InvoiceSearchRow lRow = (sender as FrameworkElement)?.DataContext as InvoiceSearchRow;
      if(lRow == null) return;
      e.Handled = true;
      OpenInvoice?.Invoke(lRow.Id, _vm.AllIds());
    }

    private void Customer_Click(object sender, MouseButtonEventArgs e) {
      InvoiceSearchRow lRow = (sender as FrameworkElement)?.DataContext as InvoiceSearchRow;
      if(lRow == null) return;
      e.Handled = true;
      OpenInvoiceWindow?.Invoke(lRow.Id, _vm.AllIds());
    }

    private void Member_Click(object sender, MouseButtonEventArgs e) {
      InvoiceSearchRow lRow = (sender as FrameworkElement)?.DataContext as InvoiceSearchRow;
      // A null or non-positive MemberId leaves the click unhandled.
      if(lRow == null || !(lRow.MemberId > 0)) return;
      e.Handled = true;
      // Collects the distinct positive member ids over all rows. For example, rows with MemberId
      // 5, null, 5 and 8 give [5, 8].
      List<int> ids = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(_vm.Rows, (x) => x.MemberId > 0), (x) => x.MemberId.Value)));
      // Prefers the window variant when its delegate is set and otherwise falls back to OpenMember
      // with the same arguments.
      if(ShellLinks.OpenMemberWindow != null) ShellLinks.OpenMemberWindow(lRow.MemberId.Value, ids);
      else ShellLinks.OpenMember(lRow.MemberId.Value, ids);
    }

    // 'Open...' in het rechtsklik menu op een rij
    private void Row_Open(object aRow) {
      InvoiceSearchRow lRow = aRow as InvoiceSearchRow;
      if(lRow != null) OpenInvoiceWindow?.Invoke(lRow.Id, _vm.AllIds());
    }

    // ---------- acties ----------

    private async void Mail_Click(object sender, RoutedEventArgs e) {
      if(!HasSelection()) return;
      await MessageComposer.ForInvoices(Owner, MessageComposer.CurrentUser, System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(Selected(), (r) => r.Id)));
    }

    private bool HasSelection() {
      if(grid.SelectedItems.Count > 0) return true;
      MessageDialog.Warn(Owner, T.Get("msgNoRowsSelected"));
      return false;
    }

    private void SetPaid_Click(object sender, RoutedEventArgs e) {
      if(!HasSelection()) return;
      _vm.SetPaid(Selected());
    }

    private void Copy_Click(object sender, RoutedEventArgs e) {
      if(!HasSelection()) return;
      InvoiceCreate.Copy(Owner, _user, System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(Selected(), (r) => r.Id)));
    }

    private void Bulk_Click(object sender, RoutedEventArgs e) {
      if(!HasSelection()) return;
      List<InvoiceSearchRow> lSelection = Selected();
      // The selection is captured before the dialog opens; nothing is refreshed when Open returns
      // false.
      if(!InvoiceUpdateWindow.Open(Owner, _user, System.Linq.Enumerable.Select(lSelection, (r) => r.Id))) return;
      // After the refresh, the count uses the current selection, and the value filter is
      // re-applied so that updated rows are filtered again.
      _vm.RefreshRows(System.Linq.Enumerable.Select(lSelection, (r) => r.Id));
      _vm.UpdateCount(Selected());
      if(GridValueFilter.HasFilter(grid)) GridValueFilter.Refresh(grid);
    }

    private void Sepa_Click() {
      if(!HasSelection()) return;
      SepaInvoiceWindow.Open(Owner, _user, System.Linq.Enumerable.Select(Selected(), (r) => r.Id));
    }

    // SEPA export alleen met een standaard factuursjabloon
    private bool CanSepa {
      get {
        string lTemplate;
        // Any failure reading the parameter counts as an empty template, and a missing club is
        // looked up as id 0. Either way SEPA stays hidden unless a non-empty template and
        // CanUpdateRows are both present.
        try { lTemplate = _user.GetParameterValue("invoice_default_template", _user.CurrentClub?.Id ?? 0) ?? string.Empty; } catch { lTemplate = string.Empty; }
        return _vm.CanUpdateRows && lTemplate.Length > 0;
      }
    }

    private async void Print_Click(object sender, RoutedEventArgs e) {
      if(!HasSelection()) return;
      // ingebouwde pdf bekijker open, anders direct naar de printer
      bool lOpen = _vm.BuiltInPdf;
      List<InvoiceSearchRow> lSelection = Selected();
      if(!StartProgress(T.Or("btnPrint", "Afdrukken"), lSelection.Count)) return;
      string lStopped = null;
      try {
        foreach(InvoiceSearchRow lRow in lSelection) {
          if(Stopping) break;
          try {
            string lName = null;
            byte[] lContent = await Task.Run(() => _vm.Pdf(lRow.Id, out lName));
            // A row without PDF content still advances progress by one step and is skipped
            // silently.
            if(lContent == null) { StepProgress(); continue; }

            if(lOpen) {
              // open in de ingebouwde bekijker via de Downloads map
              string lFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads", $"{lRow.Id}.pdf");
              File.WriteAllBytes(lFile, lContent);
              // The using only releases the process handle and does not wait for the viewer to
              // close.
              using (Process lProcess = Process.Start(new ProcessStartInfo(lFile) { UseShellExecute = true })) { }
            } else {
              // direct naar de printer
              string lFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), lName);
              File.WriteAllBytes(lFile, lContent);
              using (Process lProcess = Process.Start(new ProcessStartInfo(lFile) { Verb = "print", UseShellExecute = true, CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden })) { }
              // Only the printer branch marks the row as printed.
              _vm.MarkPrinted(lRow);
            }
          } catch(Exception lException) {
            // Errors are shown per row as they happen, so Report later gets an empty list and
            // shows at most the stop message.
            MessageDialog.Warn(Owner, $"{lRow.Id}: {lException.Message}");
          }
          StepProgress();
        }
      } finally { lStopped = EndProgress(); }
      Report(new List<string>(), lStopped);
    }

    // vraagt een map met de vorige keuze als voorstel en onthoudt de nieuwe keuze
    private string PickFolder() {
      string lPrevious = null;
      // Settings failures on read or write are swallowed, so a missing or failing _settings only
      // loses the suggested folder. A cancelled picker returns null and stops the caller.
      try { lPrevious = _settings?.SaveAsFolder; } catch { }
      string lFolder = FolderPicker.Choose(Owner, lPrevious);
      if(lFolder == null) return null;
      try { if(_settings != null) _settings.SaveAsFolder = lFolder; } catch { }
      return lFolder;
    }

    private async void Pdf_Click() {
      if(!HasSelection()) return;
      string lFolder = PickFolder();
      if(lFolder == null) return;

      List<string> lErrors = new List<string>();
      List<InvoiceSearchRow> lSelection = Selected();
      if(!StartProgress("PDF", lSelection.Count)) return;
      string lStopped = null;
      int lSaved = 0;
      try {
        foreach(InvoiceSearchRow lRow in lSelection) {
          if(Stopping) break;
          try {
            string lName = null;
            byte[] lContent = await Task.Run(() => _vm.Pdf(lRow.Id, out lName));
            // Files are named by invoice id; a null result is recorded as "Id: PDF" and is not
            // counted as saved.
            if(lContent != null) { File.WriteAllBytes(System.IO.Path.Combine(lFolder, $"{lRow.Id}.pdf"), lContent); lSaved++; }
            else lErrors.Add($"{lRow.Id}: PDF");
          } catch(Exception lException) {
            lErrors.Add($"{lRow.Id}: {lException.Message}");
          }
          StepProgress();
        }
      } finally { lStopped = EndProgress(); }
      Report(lErrors, lStopped, lSaved, lFolder);
    }

    private async void Ubl_Click() {
      if(!HasSelection()) return;
      string lFolder = PickFolder();
      if(lFolder == null) return;

      List<string> lErrors = new List<string>();
      List<InvoiceSearchRow> lSelection = Selected();
      if(!StartProgress("UBL", lSelection.Count)) return;
      string lStopped = null;
      int lSaved = 0;
      try {
        foreach(InvoiceSearchRow lRow in lSelection) {
          if(Stopping) break;
          try {
            string lXml = await Task.Run(() => _vm.Ubl(lRow.Id));
            // A failing Ubl call or write lands in the catch, so lSaved counts only files actually
            // written.
            File.WriteAllText(System.IO.Path.Combine(lFolder, $"{lRow.Id}.xml"), lXml);
            lSaved++;
          } catch(Exception lException) {
            lErrors.Add($"{lRow.Id}: {lException.Message}");
          }
          StepProgress();
        }
      } finally { lStopped = EndProgress(); }
      Report(lErrors, lStopped, lSaved, lFolder);
    }

    private async void Codabox_Click() {
      if(!HasSelection()) return;
      List<InvoiceSearchRow> lSelection = Selected();
      if(!StartProgress("Codabox", lSelection.Count)) return;
      string lStopped = null;
      List<string> lErrors;
      try {
        // The view model runs the per-row loop itself, calling StepProgress back and watching
        // StopToken. If it throws, the finally still closes progress but Report is skipped.
        lErrors = await _vm.CodaboxAsync(lSelection, StepProgress, StopToken);
      } finally { lStopped = EndProgress(); }
      Report(lErrors, lStopped);
    }

    private async void Peppol_Click() {
      if(!HasSelection()) return;
      List<InvoiceSearchRow> lSelection = Selected();
      if(!StartProgress("Peppol", lSelection.Count)) return;
      string lStopped = null;
      List<string> lErrors;
      try {
        lErrors = await _vm.PeppolAsync(lSelection, StepProgress, StopToken);
      } finally { lStopped = EndProgress(); }
      Report(lErrors, lStopped);
    }

    private void Excel_Click() {
      screen.ExportExcel();
    }

    private void Report(List<string> aErrors, string aStopped = null, int aSaved = 0, string aFolder = null) {
      // Only the first 20 errors are listed. With a stop message, that message becomes the main
      // text and the list becomes the detail; without one, the list itself is the message.
      string lFailures = string.Join(Environment.NewLine, aErrors.Take(20));
      if(aErrors.Count > 0)
        MessageDialog.Warn(Owner, aStopped ?? lFailures, aStopped != null ? lFailures : null);
      else if(aStopped != null)
        MessageDialog.Info(Owner, aStopped);
      else if(aSaved > 0 && aFolder != null)
        MessageDialog.Info(Owner, string.Format(T.Or("msgFilesSavedInFolder", "{0} bestand(en) opgeslagen in {1}"), aSaved, aFolder));
    }


    // pictogrammen via de gedeelde RecordMenu
    private static FrameworkElement Icon(string aFile) {
      return RecordMenu.Icon(aFile);
    }

    private MenuItem Item(string aKey, string aFallback, string aIcon, Action aClick, bool aVisible = true) {
      MenuItem lItem = new MenuItem { Header = T.Or(aKey, aFallback) };
      lItem.Icon = aIcon == null ? null : Icon(aIcon);
      // Hidden items are collapsed rather than left out, so the menu keeps the same order and
      // keys.
      lItem.Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed;
      // The click arguments are dropped, which lets handlers with or without parameters share this
      // builder.
      lItem.Click += (s, e) => aClick();
      return lItem;
    }

    /// <summary>
    /// An iterator, so each enumeration builds new MenuItems and reads the flags as they are at
    /// that moment; items cannot be shared between the two menus.
    /// </summary>
    private IEnumerable<MenuItem> ExportItems() {
      yield return Item("btnSendToCodabox", "Verstuur naar Codabox", "Invoices/codabox.png", Codabox_Click, _vm.CanCodabox);
      yield return Item("btnSendToPeppol", "Verstuur naar Peppol", "Invoices/peppol_icon_alone.png", Peppol_Click, _vm.CanPeppol);
      yield return Item("btnExportSepa", "Export SEPA", "Search/sepa.png", Sepa_Click, CanSepa);
      yield return Item("btnExportToUbl", "Exporteer naar UBL", "Invoices/invoice.png", Ubl_Click, _vm.HasRows);
      yield return Item("btnSaveInvoiceAsPdf", "Factuur als PDF opslaan", "Invoices/pdf.png", Pdf_Click, _vm.HasRows);
      yield return Item("btnExcel", "Excel", "Invoices/excel.png", Excel_Click, _vm.CanExcel);
    }

    private void Export_Click(object sender, RoutedEventArgs e) {
      // A new context menu is created on every click, placed under the export button.
      ContextMenu lMenu = new ContextMenu { PlacementTarget = btnExport, Placement = PlacementMode.Bottom };
      foreach(MenuItem lItem in ExportItems()) lMenu.Items.Add(lItem);
      lMenu.IsOpen = true;
    }

    // ---------- rechtsklik op een factuurrij ----------

    private void RowMenu_Opened(object sender, RoutedEventArgs e) {
      // Rebuilt on each opening so visibility tracks the current rows and permissions. Marking as
      // paid needs both CanUpdateRows and CanSetPaid.
      rowMenu.Items.Clear();
      rowMenu.Items.Add(Item("BtnSetPayed", "Markeer als betaald", "Invoices/accept_32_square.png", () => _vm.SetPaid(Selected()), _vm.CanUpdateRows && _vm.CanSetPaid));
      // The click handlers are called with null sender and args, which they do not read.
      rowMenu.Items.Add(Item("lblCopy", "Kopiëren", "Invoices/copy32.png", () => Copy_Click(null, null), _vm.CanUpdateRows));
      rowMenu.Items.Add(Item("lblbulkoperations", "Bulkbewerkingen", "Invoices/Ordering.png", () => Bulk_Click(null, null), _vm.CanUpdateRows));
      rowMenu.Items.Add(Item("btnSendViaEmail", "Versturen via e-mail", "Sales/New_message.png", () => Mail_Click(null, null), _vm.HasRows));
      rowMenu.Items.Add(Item("btnPrint", "Afdrukken", "Invoices/printer2.png", () => Print_Click(null, null), _vm.HasRows));
      rowMenu.Items.Add(new Separator());
      foreach(MenuItem lItem in ExportItems()) rowMenu.Items.Add(lItem);
    }
  }

}
