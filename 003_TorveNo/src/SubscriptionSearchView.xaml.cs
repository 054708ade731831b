/*
 * Hosts the subscription search results and the actions on them. The constructor builds the view
 * model with dialog callbacks, registers the filter box on member id, and captures the user into
 * _invoiceUser, which the later actions use; header button states are set once here from that
 * user's rights and club. Header buttons, the Payments footer menu and the row menu share the
 * helpers Bulk, ExportSepa and CreateInvoice and the view model's SetPaid and Delete, mostly over
 * the screen's selected rows. Actions that report success call screen.SearchNow to reload the
 * grid.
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
    /// <summary>Subscriptions search view: search grid + Message / Delete / Bulk /
    /// Print / Payments, with a row right-click menu.</summary>
    public partial class SubscriptionSearchView
    {
        private readonly SubscriptionSearchViewModel _vm;
        /// <summary>The connected user actually on screen — NOT ShellState.CurrentUser.
        /// With two viewports the shell's current user can be the OTHER login, so every
        /// on-screen action must use this captured user.</summary>
        private ConnectedUser? _invoiceUser;

        public SubscriptionSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            // Row right-click menu.
            screen.RowMenu = (m) => this.RowMenu(m, aUser);
            _vm = new SubscriptionSearchViewModel(aUser)
            {
                Ask = text => MessageDialog.Ask(Window.GetWindow(this), text),
                Warn = text => MessageDialog.Warn(Window.GetWindow(this), text)
            };
            DataContext = _vm;
            // Per-search filter box over the current results.
            SearchFilterOnFilter.Register<SubscriptionSearchRow>(
                aUser, SearchMemberSource.Subscriptions, _vm.Rows, r => r.MemberId);
        // The null-forgiving uses of _invoiceUser in the handlers rely on this assignment having
        // run in the constructor.
        _invoiceUser = aUser;
        // XAML-constructed user control — set the button states for this user.
        btnCreateInvoice.IsEnabled =
            ((aUser.CurrentEmployee?.AllowInvoiceUpdate ?? false)
             && (((aUser.CurrentClub?.AllowInvoices ?? false)
                  || (aUser.CurrentClub?.Id ?? 0) == 0)));
        // Without the block right the button is collapsed, not merely disabled.
        if (!(aUser.CurrentEmployee?.AllowMemberBlock ?? false))
            btnBlock.Visibility = Visibility.Collapsed;
        }

        /// <summary>Header btnBlock: block the selected members.</summary>
        private void Block_Click(object sender, RoutedEventArgs e)
        {
            // Passes the member id of each selected row; ids are not de-duplicated here.
            MemberBlockBulkWindow.Open(Window.GetWindow(this), _invoiceUser!,
                screen.Selected<SubscriptionSearchRow>().Select(r => r.MemberId));
        }

        /// <summary>Header btnCreateInvoice → CreateInvoice for the selected rows.</summary>
        private void CreateInvoice_Click(object sender, RoutedEventArgs e)
        {
            CreateInvoice(_invoiceUser!);
        }

        /// <summary>Result links: the sporter/parent name opens their account card.</summary>
        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            // Alongside the clicked member, the distinct member ids of the shown rows are passed
            // to the member card.
            if ((sender as FrameworkElement)?.DataContext is SubscriptionSearchRow r && r.MemberId >= 0)
            { e.Handled = true; ShellLinks.OpenMember(r.MemberId, ShownIds(x => x.MemberId)); }
        }
        private void Parent_Click(object sender, MouseButtonEventArgs e)
        {
            // A null ParentMemberId makes the lifted comparison false, so .Value below is only
            // reached with a value above zero.
            if ((sender as FrameworkElement)?.DataContext is SubscriptionSearchRow r
                && r.ParentMemberId > 0)
            { e.Handled = true; ShellLinks.OpenMember(r.ParentMemberId!.Value,
                ShownIds(x => x.ParentMemberId ?? 0)); }
        }

        /// <summary>The distinct ids of the CURRENTLY shown result rows.</summary>
        private List<int> ShownIds(Func<SubscriptionSearchRow, int> aId)
        {
            // When the results are a DataGrid, Items follows the grid's current view (its sorting
            // and filtering); otherwise all view-model rows are used.
            var shown = screen.Results is DataGrid g
                ? g.Items.OfType<SubscriptionSearchRow>()
                : _vm.Rows;
            // Ids of zero or less are dropped, which removes the 0 that Parent_Click maps null
            // parents to. Example: ids 4, 0, 4, 7 give [4, 7].
            return shown.Select(aId).Where(i => i > 0).Distinct().ToList();
        }
        /// <summary>Results link «Contract» → opens the member contract of the row's
        /// paysequence (on the captured user).</summary>
        private void Contract_Click(object sender, MouseButtonEventArgs e)
        {
            // The property pattern needs ContractId above zero, yet the window is opened by the
            // row's PaySequence.
            if ((sender as FrameworkElement)?.DataContext is SubscriptionSearchRow { ContractId: > 0 } r)
            {
                e.Handled = true;
                MemberContractWindow.Open(Window.GetWindow(this), _invoiceUser!, r.PaySequence);
            }
        }

        /// <summary>Programmatic entry: show exactly these paysequences.</summary>
        public void ShowPaySequences(IEnumerable<int> aPaySequences)
        {
            // The preset has to reach the view model before SearchNow, or the search would run on
            // the old criteria.
            _vm.PresetPaySequences(aPaySequences);
            screen.SearchNow();
        }
        /// <summary>Loads the subscription types in the view model.</summary>
        public void LoadSubscriptionTypes() => _vm.LoadSubscriptionTypes();

        /// <summary>Refreshes the groups in the view model.</summary>
        public void RefreshGroups() => _vm.RefreshGroups();

        // ── Actions (ported from legacy search.cs) ──
        private void Message_Click(object sender, RoutedEventArgs e)
        {
            // The on-screen captured user — not ShellState; with two viewports the
            // shell's current user can be the OTHER login.
            SearchMessageMenu.Show(btnMessage, _invoiceUser!,
                () => screen.Selected<SubscriptionSearchRow>().Select(r => r.MemberId), true);
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // The totals line comes from the view model and the document is named after its export
            // name.
            SearchGridPrint.Print(Window.GetWindow(this), T.Get("lblResults"),
                screen.Results as DataGrid,
                null,
                new SearchGridPrintOptions
                {
                    DocumentName = _vm.ExportName,
                    TotalText = _vm.PrintTotals()
                });
        }

        /// <summary>Pick CODA statement files, remember their folder as data_import_dir,
        /// check the club's company and account number, then run UploadCoda and
        /// refresh the results.</summary>
        private void ImportCoda_Click(object sender, RoutedEventArgs e)
        {
            var u = _invoiceUser!;
            Window? lOwner = Window.GetWindow(this);
            Club? lClub = u.CurrentClub;
            // Any exception or null value becomes an empty string, so callers only test length or
            // compare with "0".
            string Param(string n)
            {
                try { return u.GetParameterValue(n, lClub?.Id ?? 0) ?? string.Empty; }
                catch { return string.Empty; }
            }
            var lDialog = new Microsoft.Win32.OpenFileDialog { Filter = "All Files |*.*", Multiselect = true, Title = T.Or("msgSelectFile", "Selecteer een bestand") };
            // The stored folder is only used as a start when it still exists on disk.
            string lDec = Param("data_import_dir");
            if (lDec.Length > 0 && System.IO.Directory.Exists(lDec))
                lDialog.InitialDirectory = lDec;
            // Closing or cancelling the dialog returns before any parameter is written.
            if (lDialog.ShowDialog(lOwner) != true)
                return;
            // The pre-checks only apply for a REAL club; in set-up (no club yet) skip
            // both, the data_import_dir user parameter is still remapped.
            try { string lD = System.IO.Path.GetDirectoryName(lDialog.FileName) ?? string.Empty;
                // The folder of the first chosen file is stored. When no parameter exists for id 0
                // it is inserted there; otherwise it is updated with the current club's id, 0 when
                // there is no club.
                if (lD.Length > 0 && !u.Parameters.HasParameter("data_import_dir", 0))
                    u.Parameters.Insert("data_import_dir", lD, 0, "", "", true);
                else if (lD.Length > 0)
                    u.Parameters.Update(lD, "data_import_dir", string.Empty, lClub?.Id ?? 0); }
            catch (Exception ex) { DebugLog.Warn("import coda: map: " + ex.Message, "Coda"); }
            // The company and account checks run only for a club with an id above zero.
            if ((lClub?.Id ?? 0) > 0)
            {
                // The length test runs on the numeric part of the company number prefixed with
                // "00"; a result shorter than three characters aborts with a warning before any
                // upload.
                if (ClubUtilities.GetNumericPart("00" + lClub!.CompanyNumber).Length < 3)
                {
                    MessageDialog.Warn(lOwner, T.Get("msgInvalidCompanyNbr"));
                    return;
                }
                // Passing either account check is enough to continue.
                if (!(ClubUtilities.CheckAccountNbr(lClub.IBANSepa)
                      || ClubUtilities.CheckAccount(lClub.IBANSepa)))
                {
                    MessageDialog.Warn(lOwner, T.Get("msgInvalidAccountNbr"));
                    return;
                }
            }
            // A separate CODA view model does the upload, with its messages owned by the same
            // window.
            var lVm = new CodaSearchViewModel(u)
            {
                Info = text => MessageDialog.Info(lOwner, text),
                Warn = text => MessageDialog.Warn(lOwner, text)
            };
            // The finally restores the cursor even when UploadCoda throws; the exception still
            // propagates and the refresh below is skipped.
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try { lVm.UploadCoda(lDialog.FileNames); }
            finally { Mouse.OverrideCursor = null; }
            // Reloads the results so payments changed by the upload show up.
            screen.SearchNow();
        }

        private void Delete_Click(object sender, RoutedEventArgs e) => _vm.Delete(screen.Selected<SubscriptionSearchRow>());

        private void Bulk_Click(object sender, RoutedEventArgs e) => Bulk(_invoiceUser!);

        /// <summary>Footer btnPayments → menu with mark paid / mark unpaid / SEPA export /
        /// CODA import / reminder generation / invoices.</summary>
        private void Payments_Click(object sender, RoutedEventArgs e)
        {
            var u = _invoiceUser!;
            var lUser = u.CurrentEmployee;
            var c = u.CurrentClub;
            string Param(string n)
            {
                try { return u.GetParameterValue(n, c?.Id ?? 0) ?? string.Empty; }
                catch { return string.Empty; }
            }
            // SEPA export and CODA import need both the pay right and the CODA right.
            bool lPay = lUser?.AllowMemberPay ?? false;
            bool lSepa = lPay && (lUser?.AllowCoda ?? false);
            var lMenu = new ContextMenu
            {
                PlacementTarget = btnPayments,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
            };
            var lm = new SearchRowMenuHost(lMenu);
            lm.Item("BTNSETPAYED", "Markeer als betaald", "CircleCheck",
                () => _vm.SetPaid(screen.Selected<SubscriptionSearchRow>(), true), lPay);
            lm.Item("btnSetUnpayed", "Markeer als niet betaald", "Ban",
                () => _vm.SetPaid(screen.Selected<SubscriptionSearchRow>(), false), lPay);
            lm.Separator();
            lm.Item("btnExportSepav3", "Export SEPA", "Landmark", () => ExportSepa(u), lSepa);
            // The event arguments are null here; ImportCoda_Click does not read them.
            lm.Item("lblImportCoda", "Import CODA", "Upload", () => ImportCoda_Click(this, null), lSepa);
            lm.Item("lblGenerateReminders", "Herinneringen genereren", "FileText",
                () =>
                {
                    // A warning is shown when nothing is selected, but the reminders are then
                    // generated for the member ids of all result rows, not only the selected ones.
                    if (screen.Selected<SubscriptionSearchRow>().Count == 0)
                    {
                        MessageDialog.Warn(Window.GetWindow(this), T.Get("msgNoRowsSelected"));
                        return;
                    }
                    SubscriptionReminders.Generate(
                        Window.GetWindow(this), u,
                        _vm.Rows.Select(r => r.MemberId).ToList());
                }, lPay && Param("generate_reminder_type") != "0");
            lm.Item("lblInvoice", "Factuur", "ReceiptText",
                () =>
                {
                    // The grid reloads only when the bulk invoice call returns true.
                    if (InvoiceCreate.SubscriptionsBulk(
                            Window.GetWindow(this), u,
                            screen.Selected<SubscriptionSearchRow>().Select(r => r.PaySequence).ToList()))
                    { screen.SearchNow(); }
                }, lPay && (lUser?.AllowInvoiceUpdate ?? false)
                         && Param("invoice_default_template").Length > 0);
            lm.Tidy();
            // The menu opens only if at least one item remains after Tidy.
            lMenu.IsOpen = lMenu.Items.Count > 0;
        }

        /// <summary>Open Subscriptions Bulk-modal for the rows selected in the search grid.</summary>
        private void Bulk(ConnectedUser u)
        {
            // The grid reloads only when the bulk window returns true.
            if (SubscriptionBulkUpdateWindow.Open(Window.GetWindow(this), u,
                screen.Selected<SubscriptionSearchRow>()))
                screen.SearchNow();
        }

        /// <summary>SEPA export over the selected paysequences; refresh the results.</summary>
        private void ExportSepa(ConnectedUser u)
        {
            var lSequences = screen.Selected<SubscriptionSearchRow>().Select(r => r.PaySequence);
            // The grid reloads only when the SEPA window returns true.
            if (SubscriptionSepaWindow.Open(Window.GetWindow(this), u, lSequences))
                screen.SearchNow();
        }

        /// <summary>Legacy frmSearch.cs header btnCreateInvoice_Click — the member of the
        /// FIRST selected row, with the paysequences of all selected rows.</summary>
        private void CreateInvoice(ConnectedUser u)
        {
            var lRows = screen.Selected<SubscriptionSearchRow>();
            // With no selection a warning is shown and nothing is created.
            if (lRows.Count == 0)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Get("msgNoRowsSelected"));
                return;
            }
            // The member comes from the first selected row only, while the paysequences come from
            // every selected row, so a selection across members is invoiced to the first row's
            // member.
            InvoiceCreate.ForSubscriptions(Window.GetWindow(this), u,
                lRows[0].MemberId, lRows.Select(r => r.PaySequence).ToList(), false);
        }
        // ════════════════════════════════ ROW MENU ══
        /// <summary>Row menu — payment updates (mark paid / delete / bulk / block),
        /// invoice handling, SEPA export, reminders, messaging.</summary>
        private void RowMenu(SearchRowMenu m, ConnectedUser u)
        {
            // The rights and parameter reads below repeat the footer menu's, each item getting its
            // own enabled flag.
            var lUser = u.CurrentEmployee;
            var c = u.CurrentClub;
            string Param(string n)
            {
                try { return u.GetParameterValue(n, c?.Id ?? 0) ?? string.Empty; }
                catch { return string.Empty; }
            }
            bool lPay = lUser?.AllowMemberPay ?? false;
            bool lInv = lUser?.AllowInvoiceUpdate ?? false;
            // Mark the selected payments paid / unpaid.
            m.Item("btnSetPayed", "Markeer als voldaan", "Invoices/accept_32_square.png",
                () => _vm.SetPaid(screen.Selected<SubscriptionSearchRow>(), true), lPay);
            m.Item("btnSetUnPayed", "Markeer als onbetaald", "CircleX",
                () => _vm.SetPaid(screen.Selected<SubscriptionSearchRow>(), false), lPay);
            // Delete is gated on its own payment-delete right, independent of the pay right.
            m.Item("btnRemove", "Verwijderen", "Search/Puzzle_32_delete.png",
                () => _vm.Delete(screen.Selected<SubscriptionSearchRow>()),
                lUser?.AllowMemberPayDelete ?? false);
            // Opens the Subscriptions Bulk-modal.
            m.Item("lblbulkoperations", "Bulkbewerkingen", "Sidebar/memberedit.png",
                () => Bulk(u), lPay);
            // Blocking (modal).
            m.Item("lblBlock", "Blokkeren", "CheckIn/stop_icon.png",
                () => MemberBlockBulkWindow.Open(Window.GetWindow(this), u,
                    screen.Selected<SubscriptionSearchRow>().Select(r => r.MemberId)),
                lUser?.AllowMemberBlock ?? false);
            m.Separator();
            // Uses the same invoice condition as the header button set in the constructor.
            m.Item("lblcreateinvoice", "Maak factuur", "Invoices/invoice.png",
                () => CreateInvoice(u),
                lInv && ((c?.AllowInvoices ?? false) || (c?.Id ?? 0) == 0));
            m.Item("lblInvoice", "Factuur", "Invoices/invoice32.png",
                () =>
                {
                    if (InvoiceCreate.SubscriptionsBulk(
                            Window.GetWindow(this), u,
                            screen.Selected<SubscriptionSearchRow>().Select(r => r.PaySequence).ToList()))
                    { screen.SearchNow(); }
                },
                lPay && lInv && Param("invoice_default_template").Length > 0);
            // SEPA export needs both the pay right and the CODA right, as in the footer menu.
            m.Item("btnExportSepav3", "Export SEPA", "Search/sepa.png", () => ExportSepa(u), lPay && (lUser?.AllowCoda ?? false));
            m.Item("lblGenerateReminders", "Herinneringen maken", "Search/word.png",
                () =>
                {
                    // Unlike the footer menu, an empty selection returns silently; with a
                    // selection, reminders cover the member ids of all result rows.
                    if (screen.Selected<SubscriptionSearchRow>().Count == 0) return;
                    SubscriptionReminders.Generate(
                        Window.GetWindow(this), u,
                        _vm.Rows.Select(r => r.MemberId).ToList());
                },
                lPay && Param("generate_reminder_type") != "0");
            m.Separator();
            m.Item("lblSendSMS", "SMS versturen", "Sales/SMS3.png",
                // on the SAME captured user (not ShellState)
                () => MessageComposer.ToMembers(
                    Window.GetWindow(this), u,
                    screen.Selected<SubscriptionSearchRow>().Select(r => r.MemberId),
                    MessageKind.Sms), lUser?.AllowSms ?? false);
            // The e-mail item passes no right, unlike the SMS and notification items.
            m.Item("lblSendEmail", "E-mail versturen", "Sales/New_message.png",
                () => MessageComposer.ToMembers(
                    Window.GetWindow(this), u,
                    screen.Selected<SubscriptionSearchRow>().Select(r => r.MemberId),
                    MessageKind.Email));
            // Push notifications are gated on the member-update right.
            m.Item("lblsendnotification", "Notificatie versturen", "Search/chat32.png",
                () => PushMessageWindow.ForMembers(
                    Window.GetWindow(this), u,
                    screen.Selected<SubscriptionSearchRow>().Select(r => r.MemberId)),
                lUser?.AllowMemberUpdate ?? false);
        }
    }
}
