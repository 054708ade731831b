/*
 * Implements the search screen for bank batches. A view model built with dialog callbacks does the
 * data work, and this view wires up drill-down, printing, file and folder pickers, and menus. The
 * Import and Actions toolbar buttons and the row right-click menu are all filled through
 * SearchRowMenuHost, which writes either into a fresh ContextMenu or into the grid's
 * SearchRowMenu. BatchItems takes an item's visibility from permissions and row presence, and its
 * enabled state from the current selection. Actions that change data re-run the search afterwards
 * so the grid shows the new state. Opening a row shows CodaItemsWindow for a BankBatch built from
 * the row's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;

namespace TorveNo
{
    /// <summary>
    /// Zoekscherm voor CODA-batches: opladen, importeren uit Codabox, verwerken,
    /// markeren als betaald, SEPA-export, ongedaan maken en verwijderen.
    /// </summary>
    public partial class CodaSearchView : UserControl
    {
        public CodaSearchView(ConnectedUser aUser)
        {
            this.InitializeComponent();
            _user = aUser;
            screen.RowMenu = RowMenu;
            // The callbacks look up the hosting window each time they run, so their dialogs are
            // parented to whatever window holds the view at that moment.
            _vm = new CodaSearchViewModel(aUser)
            {
                Ask = (string text) => MessageDialog.Ask(Window.GetWindow(this), text),
                Warn = (string text) => MessageDialog.Warn(Window.GetWindow(this), text),
                Info = (string text) => MessageDialog.Info(Window.GetWindow(this), text),
            };
            this.DataContext = _vm;

            // Club-kolom enkel zichtbaar als er actieve clubs zijn.
            try { this.colClub.Visibility = aUser.Clubs.ActiveCount > 0 ? Visibility.Visible : Visibility.Collapsed; } catch { }
        }

        private readonly CodaSearchViewModel _vm;
        private readonly ConnectedUser _user;

        /// <summary>
        /// Null when the control is not hosted in a window.
        /// </summary>
        private Window Owner => Window.GetWindow(this);

        /// <summary>Geselecteerde rijen (typed).</summary>
        private List<CodaSearchRow> Selected => screen.Selected<CodaSearchRow>();

        // Drillen naar de batch met zijn lijnen.
        private void Batch_Click(object sender, MouseButtonEventArgs e)
        {
            CodaSearchRow r = (sender as FrameworkElement)?.DataContext as CodaSearchRow;
            if (r == null) return;
            e.Handled = true;
            OpenBatch(r);
        }

        // Een rij openen — zelfde als de drill.
        private void Row_Open(object aRow)
        {
            CodaSearchRow r = aRow as CodaSearchRow;
            if (r != null) OpenBatch(r);
        }

        private void OpenBatch(CodaSearchRow r)
        {
            // Builds a new BankBatch from the row id each time, so the items window sees the
            // stored state; failures while loading or showing are reported as a warning.
            try { CodaItemsWindow.ShowFor(Owner, _user, new global::Drabezo.TorveNo.BusinessLayer.BankBatch(_user, r.Id)); }
            catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); }
        }

        // ---------------------------------------------------------------------
        // Afdrukken van de zoekresultaten
        // ---------------------------------------------------------------------
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // The results control is passed as a DataGrid, or as null when it is a different type.
            SearchGridPrint.Print(Owner, T.Get("lblResults"), screen.Results as System.Windows.Controls.DataGrid, null,
                new SearchGridPrintOptions { DocumentName = _vm.ExportName });
        }

        // ---------------------------------------------------------------------
        // Importeren van CODA-bankbestanden of uit Codabox.
        // ---------------------------------------------------------------------
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            // The menu is rebuilt on every click and placed below the button. Items are hidden
            // when the user lacks the matching permission and are otherwise always enabled.
            ContextMenu ctx = new ContextMenu { PlacementTarget = this.btnImport, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            SearchRowMenuHost m = new SearchRowMenuHost(ctx);
            m.Item("lblUploadCoda", "CODA-bestand opladen", "Sales/File_explorer.png", () => UploadCoda(), _vm.CanCoda, true);
            m.Item("lblImportCodabox", "Importeren uit Codabox", "Invoices/download512.png", () => ImportCodabox(), _vm.CanImportCodabox, true);
            ctx.IsOpen = true;
        }

        // ---------------------------------------------------------------------
        // Knoppenbalk "Acties".
        // ---------------------------------------------------------------------
        private void Actions_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu ctx = new ContextMenu { PlacementTarget = this.btnActions, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            // The toolbar hides batch items when there are no rows and leaves out SEPA, which has
            // its own button; the row menu always passes true and adds SEPA.
            BatchItems(new SearchRowMenuHost(ctx), _vm.HasRows, false);
            ctx.IsOpen = true;
        }

        // ---------------------------------------------------------------------
        // Rechtsklikmenu — dezelfde acties, aangevuld met de SEPA-export.
        // ---------------------------------------------------------------------
        private void RowMenu(SearchRowMenu m) { BatchItems(new SearchRowMenuHost(m), true, true); }

        // ---------------------------------------------------------------------
        // Selectie-helpers.
        // ---------------------------------------------------------------------
        private bool CanExportSelection
        {
            get
            {
                List<CodaSearchRow> sel = this.Selected;
                // Only the first selected row decides, so a mixed selection is judged by whichever
                // row comes first.
                return sel.Count > 0 && sel[0].IsExport;
            }
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the SEPA button's enabled state in step with the selection.
            this.btnSepa.IsEnabled = this.CanExportSelection;
        }

        private void Sepa_Click(object sender, RoutedEventArgs e)
        {
            try { ExportSepa(); }
            catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); }
        }

        /// <summary>
        /// Visibility is permission combined with aHasRows, while the enabled state depends on the
        /// selection. For example, selecting an export batch that contains a PAID row disables
        /// "mark as paid" but leaves Undo enabled. Processing is enabled only for a non-export
        /// first row.
        /// </summary>
        private void BatchItems(SearchRowMenuHost m, bool aHasRows, bool aWithSepa)
        {
            List<CodaSearchRow> sel = this.Selected;
            bool hasSel = sel.Count > 0;
            bool isExport = hasSel && sel[0].IsExport;
            bool selHasPaidRows = sel.Any(r => r.Status == "PAID");
            // These async lambdas become async void Actions, so each one catches its own errors.
            // They read the selection again when clicked rather than using sel, and they refresh
            // the search only when the action succeeds.
            m.Item("lblProcessBatch", "Batch verwerken", "Invoices/gear.png", async () => { try { await _vm.Process(this.Selected); screen.SearchNow(); } catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); } }, _vm.CanCoda && aHasRows, hasSel && !isExport);
            m.Item("lblMarkAsPaid", "Markeer als betaald", "Invoices/accept_32_square.png", async () => { try { await _vm.MarkPaid(this.Selected); screen.SearchNow(); } catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); } }, _vm.CanMarkPaid && aHasRows, isExport && !selHasPaidRows && _vm.CanCoda);
            if (aWithSepa) m.Item("lblExportSepaXml", "Export SEPA XML", "Search/sepa.png", () => ExportSepa(), _vm.CanExportSepa && aHasRows, isExport);
            m.Item("btnundo", "Ongedaan maken", "Sales/Undo32.png", async () => { try { await _vm.Undo(this.Selected); screen.SearchNow(); } catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); } }, _vm.CanCoda && aHasRows, isExport);
            m.Separator();
            // Delete has no try and no refresh of its own; in the ContextMenu path an exception it
            // throws is shown by the host's click wrapper.
            m.Item("msgDeleteSelected", "Verwijderen", "Sales/delete2.png", () => _vm.Delete(this.Selected), _vm.CanCoda && aHasRows, hasSel);
            // Hides separators that would otherwise sit next to hidden items.
            m.Tidy();
        }

        /// <summary>
        /// Een of meer CODA-bestanden kiezen en uploaden.
        /// </summary>
        private void UploadCoda()
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Filter = "CODA files (*.coda;*.txt;*.xml;*.csv)|*.coda;*.txt;*.xml;*.csv|All files (*.*)|*.*",
                Title = T.Or("lblUploadCoda", "CODA-bestand opladen"),
                Multiselect = true,
            };
            // Cancelling the dialog returns without uploading or refreshing.
            if (dlg.ShowDialog(this.Owner) != true) return;
            // The finally block restores the cursor even when the upload throws; the exception
            // then skips the refresh and goes on to the menu's click handler.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
            try { _vm.UploadCoda(dlg.FileNames); }
            finally { System.Windows.Input.Mouse.OverrideCursor = null; }
            screen.SearchNow(); // toon de (mogelijk) nieuwe batch
        }

        /// <summary>
        /// Batches importeren uit Codabox.
        /// </summary>
        private void ImportCodabox()
        {
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
            // Same pattern as the upload: the cursor is restored in finally, and the refresh only
            // runs if the import does not throw.
            try { _vm.ImportCodabox(); }
            finally { System.Windows.Input.Mouse.OverrideCursor = null; }
            screen.SearchNow(); // toon de nieuwe batches
        }

        private void ExportSepa()
        {
            Drabezo.TorveNo.Logon.ClientSettings settings = (System.Windows.Application.Current as App)?.ClientSettings;
            // Starts in the last saved folder; cancelling returns null and nothing is exported.
            string folder = ChooseFolder(settings?.SepaSaveAsFolder);
            if (folder == null) return;
            // Remembers the chosen folder for next time; a failure to store it is ignored.
            try { if (settings != null) settings.SepaSaveAsFolder = folder; } catch { }
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
            // AskCollectionDate is passed as a callback so the view model can ask for a date per
            // batch while the wait cursor is up.
            try { _vm.ExportSepa(this.Selected, folder, AskCollectionDate); }
            finally { System.Windows.Input.Mouse.OverrideCursor = null; }
        }

        /// <summary>Windows-mapkeuze (FolderBrowserDialog) — start in de laatst gebruikte map.</summary>
        private static string ChooseFolder(string aStart)
        {
            using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = aStart ?? string.Empty })
            {
                return dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dlg.SelectedPath : null;
            }
        }

        private DateTime? AskCollectionDate(global::Drabezo.TorveNo.BusinessLayer.BankBatch aBatch)
        {
            // Clears the wait cursor for the dialog and sets it again afterwards, since the caller
            // is still inside its wait-cursor block.
            System.Windows.Input.Mouse.OverrideCursor = null;
            BarCardWindow w = new BarCardWindow(Owner, aBatch.Name, MahApps.Metro.IconPacks.PackIconLucideKind.Calendar, T.Or("lblProcessDate", "Uitvoeringsdatum"));
            DatePicker picker = new DatePicker { Width = 200, SelectedDate = aBatch.GetDefaultReExportCollectionDate() };
            // Dates before tomorrow cannot be picked.
            picker.DisplayDateStart = DateTime.Today.AddDays(1);
            w.Body = picker;
            w.AddButton(T.Or("btncancel", "Annuleren"), false, delegate { w.DialogResult = false; });
            // OK closes with true only when a date is chosen; with no date, the dialog closes as
            // cancelled.
            w.AddButton(T.Or("btnok", "OK"), true, delegate { w.DialogResult = picker.SelectedDate.HasValue; });
            bool ok = w.ShowDialog() == true;
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
            // Returns the chosen date without its time, or null when the dialog was cancelled.
            return ok && picker.SelectedDate.HasValue ? (DateTime?)picker.SelectedDate.Value.Date : null;
        }
    }

    // ---------------------------------------------------------------------
    // Kleine adapter: vult ofwel een ContextMenu (knoppenbalk) ofwel een
    // SearchRowMenu (rechtsklik op een rij).
    // ---------------------------------------------------------------------
    internal sealed class SearchRowMenuHost
    {
        /// <summary>
        /// Each instance wraps exactly one target: a toolbar ContextMenu or a row SearchRowMenu.
        /// </summary>
        public SearchRowMenuHost(ContextMenu aMenu) { _menu = aMenu; }
        public SearchRowMenuHost(SearchRowMenu aRows) { _rows = aRows; }

        private readonly ContextMenu _menu;
        private readonly SearchRowMenu _rows;
        public void Item(string aKey, string aFallback, string aIcon, Action aClick, bool aVisible = true, bool aEnabled = true)
        {
            // For the row menu, building the item and handling its click are left to
            // SearchRowMenu.
            if (_rows != null) { _rows.Item(aKey, aFallback, aIcon, aClick, aVisible, aEnabled); return; }
            MenuItem m = new MenuItem
            {
                Header = T.Or(aKey, aFallback),
                IsEnabled = aEnabled,
                Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed,
            };
            // A missing or broken icon only leaves the item without an image.
            try { m.Icon = RecordMenu.Icon(aIcon); } catch { }
            m.Click += delegate
            {
                try { aClick(); }
                catch (Exception ex) { MessageDialog.Warn(Window.GetWindow(_menu.PlacementTarget ?? (UIElement)m), ex.Message); }
            };
            _menu.Items.Add(m);
        }

        public void Separator()
        {
            if (_rows != null) { _rows.Separator(); return; }
            _menu.Items.Add(new Separator());
        }

        /// <summary>Scheidingslijnen passend bij de zichtbare onderdelen.</summary>
        public void Tidy()
        {
            // Only ContextMenus are tidied; a SearchRowMenu is left as it is.
            if (_menu == null) return;
            bool seenItem = false;
            Separator pending = null;
            foreach (object o in _menu.Items)
            {
                Separator sep = o as Separator;
                if (sep != null)
                {
                    // Every separator starts hidden. One is shown only when a visible item comes
                    // before it and another comes after it. In a run of separators, only the last
                    // one can be shown; for example, [A shown, sep, B hidden] keeps the separator
                    // hidden, while [A shown, sep, B shown] shows it.
                    sep.Visibility = Visibility.Collapsed;
                    if (seenItem) pending = sep;
                    continue;
                }
                UIElement el = o as UIElement;
                if (el != null && el.Visibility == Visibility.Visible)
                {
                    if (pending != null) { pending.Visibility = Visibility.Visible; pending = null; }
                    seenItem = true;
                }
            }
        }
    }
}
