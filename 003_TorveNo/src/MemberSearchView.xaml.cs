/*
 * Code-behind for the member search screen. The view model holds the rows, filters and search,
 * while this class connects dialogs, extra grid columns and the toolbar and row drop-down menus to
 * it. Each menu action reads the connected user when clicked and collects the selected member ids
 * through SelectedIds. It then opens a bulk window, runs a per-member loop through the view
 * model's RunBulkAsync, or merges a stored document for each member. Setting Pick switches the
 * screen into a selection mode, where a click hands a member id to the caller instead of opening
 * the member. The constructor creates _vm, which every other member dereferences, so nothing else
 * may run before it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorveNo.Helpers;
using Drabezo.TorveNo.BusinessLayer;
using Window = System.Windows.Window;
using Binding = System.Windows.Data.Binding;
using Cursors = System.Windows.Input.Cursors;

namespace TorveNo
{
    public partial class MemberSearchView : UserControl
    {
        // wanneer gezet: selecteer-modus, een klik kiest een lid
        private Action<int> _pick;
        /// <summary>
        /// Created once in the constructor and also set as the DataContext. Every helper below
        /// dereferences it without a null check.
        /// </summary>
        private readonly MemberSearchViewModel _vm;
        /// <summary>
        /// Read again on each call from the running application. It is null when the current
        /// application is not an App or has no user, and the click handlers that use it then do
        /// nothing.
        /// </summary>
        private static ConnectedUser CurrentUser => (System.Windows.Application.Current as App)?.ConnectedUser;

        private Window OwnerWindow
        {
            // Looked up on each access, so it is null while the control is not hosted in a window.
            get { return Window.GetWindow(this); }
        }

        // vragen en info melden gaan via het venster waarin het scherm zit
        private void InitExtras(ConnectedUser aUser)
        {
            // These are lambdas so the window is looked up when the view model asks. During
            // construction the control is not yet inside a window.
            _vm.AskNo = text => MessageDialog.AskDefaultNo(Window.GetWindow(this), text);
            _vm.Info = text => MessageDialog.Info(Window.GetWindow(this), text);

            // Only the first TextBox found in addressField gets city completion, and without one
            // the attach is skipped. The predicate is checked later and is true only when a second
            // address kind exists and is the chosen one, e.g. AddressKinds [a, b] with AddressKind
            // b.
            var tbAddress = addressField.Children.OfType<TextBox>().FirstOrDefault();
            if (tbAddress != null)
                CityAutoComplete.Attach(tbAddress, aUser, () => _vm.AddressKinds.Count > 1 && _vm.AddressKind == _vm.AddressKinds[1]);
        }

        // de filterlijsten opnieuw opbouwen
        public void RefreshFilterLists()
        {
            _vm.RefreshFilterLists();
        }

        // <summary>
        // Selecteer-modus: de knoppen van de balk worden verborgen, een klik selecteert een lid.
        // </summary>
        public Action<int> Pick
        {
            get { return _pick; }
            set
            {
                _pick = value;
                // The setter applies pick mode at once. Assigning null stores null but leaves the
                // controls as they are, because ApplyPickMode returns early.
                ApplyPickMode();
            }
        }

        private void ApplyPickMode()
        {
            if (_pick == null)
                return;
            // Single selection makes the Select button and a click resolve to one member. The row
            // menu, add/remove and the Excel button are switched off as well.
            grid.SelectionMode = DataGridSelectionMode.Single;
            screen.RowMenu = null;
            screen.ShowAddRemove = false;
            screen.ShowExcel = false;
            // Every toolbar action that works on a selection is hidden, and btnSelect becomes the
            // way to hand a member back.
            foreach (var e in new FrameworkElement[] { btnTools, btnMessage, btnPrint, btnDocuments, sepPrint, sepDocuments, sepMessage, cardSub })
                e.Visibility = Visibility.Collapsed;
            btnSelect.Visibility = Visibility.Visible;
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            // Uses the grid's current item. With nothing selected the user is warned and Pick is
            // not called.
            var row = grid.SelectedItem as MemberSearchRow;
            if (row == null)
            {
                MessageDialog.Warn(OwnerWindow, T.Or("msgPleaseSelectMember", "Selecteer een lid."));
                return;
            }
            _pick?.Invoke(row.Id);
        }

        private ContextMenu DropMenu(FrameworkElement aButton)
        {
            // A new menu is built on each click and anchored under the pressed button, so items
            // reflect the user's rights and settings at that moment.
            return new ContextMenu { PlacementTarget = aButton, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
        }

        // een menu-item met icoon; een fout in de actie wordt gemeld in plaats van de applicatie neer te halen
        private static MenuItem MenuEntry(string aHeader, string aIcon, Action aClick, bool aVisible = true)
        {
            // A disallowed item is created Collapsed rather than left out.
            var mi = new MenuItem { Header = aHeader, Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed };
            if (aIcon != null)
            {
                // An icon that fails to load is dropped without a message, and the item still
                // appears without it.
                try
                {
                    mi.Icon = new System.Windows.Controls.Image { Source = AppIcons.Source(aIcon), Width = 16, Height = 16 };
                }
                catch { }
            }
            // A null action gives a plain container item, as used for the document folders.
            if (aClick != null)
                mi.Click += (s, e) =>
                {
                    // Handled stops the routed click from bubbling further up the menu tree. An
                    // exception from the action becomes a warning owned by the item's window
                    // instead of propagating.
                    e.Handled = true;
                    try { aClick(); }
                    catch (Exception ex) { MessageDialog.Warn(Window.GetWindow(mi), ex.Message); }
                };
            return mi;
        }

        private List<MemberSearchRow> ShownRows()
        {
            // Takes the grid's displayed items, which follow its current sorting and filtering,
            // rather than _vm.Rows. Printing therefore uses what the user sees.
            return grid.Items.OfType<MemberSearchRow>().ToList();
        }

        /// <summary>Notificatie, mail of sms naar de geselecteerde leden.</summary>
        private void Message_Click(object sender, RoutedEventArgs e)
        {
            var u = CurrentUser;
            if (u == null)
                return;
            // The items come from AddMessageItems, which the row menu also uses, so both menus
            // offer the same messaging actions with the same rights checks.
            var cm = DropMenu(btnMessage);
            var m = new SearchRowMenuHost(cm);
            AddMessageItems(m, u);
            m.Tidy();
            cm.IsOpen = true;
        }

        private void AddMessageItems(SearchRowMenuHost m, ConnectedUser u)
        {
            Employee emp = u.CurrentEmployee;
            // SMS appears only for employees with AllowSms and notification only with
            // AllowMemberUpdate, and a null employee hides both. E-mail has no check. SelectedIds
            // is read when an item is clicked, not when the menu is built.
            m.Item("lblSendSMS", "SMS versturen", "Sales/SMS3.png",
               () => MessageComposer.ToMembers(OwnerWindow, u, SelectedIds(), MessageKind.Sms), emp?.AllowSms == true);
            m.Item("lblSendEmail", "E-mail versturen", "Sales/New_message.png",
               () => MessageComposer.ToMembers(OwnerWindow, u, SelectedIds(), MessageKind.Email));
            m.Item("lblsendnotification", "Notificatie versturen", "Search/chat32.png",
               () => PushMessageWindow.ForMembers(OwnerWindow, u, SelectedIds()), emp?.AllowMemberUpdate == true);
        }

        // afdrukken van de getoonde rijen
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            var u = CurrentUser;
            if (u == null)
                return;
            var cm = DropMenu(btnPrint);
            // The boolean argument selects the list variant with photos.
            cm.Items.Add(MenuEntry(T.Or("LBLMEMBERLIST", "Ledenlijst"), "Invoices/printer2.png", () => MemberSearchPrint.PrintList(OwnerWindow, u, ShownRows(), false)));
            cm.Items.Add(MenuEntry(T.Or("LBLMEMBERLISTPhoto", "Ledenlijst met foto"), "Invoices/printer2.png", () => MemberSearchPrint.PrintList(OwnerWindow, u, ShownRows(), true)));
            cm.Items.Add(new Separator());
            string cards = T.Or("lblIdCards", "Lidkaarten");
            // There are three card layouts. Card 1 is always visible, while cards 2 and 3 appear
            // only when CardName returns a non-empty name. lCard copies i so each lambda keeps its
            // own number. The header is the name plus the cards label, trimmed, so an empty name
            // leaves just the label.
            for (int i = 1; i <= 3; i++)
            {
                int lCard = i;
                string name = MemberCardPrint.CardName(u, i);
                cm.Items.Add(MenuEntry((name + " " + cards).Trim(), "Invoices/user_info_16.png", () => MemberSearchPrint.PrintIdCards(OwnerWindow, u, ShownRows(), lCard), i == 1 || name.Length > 0));
            }
            cm.IsOpen = true;
        }

        // Word-documenten, het menu toont de mapstructuur
        private void Documents_Click(object sender, RoutedEventArgs e)
        {
            var u = CurrentUser;
            if (u == null)
                return;
            var cm = DropMenu(btnDocuments);
            Documents docs = null;
            // If loading the documents fails, the failure is logged and the menu ends up with the
            // single disabled empty entry.
            try { docs = u.Documents; }
            catch (Exception ex) { DebugLog.Warn("ledenzoeken: documenten: " + ex.Message, "Members"); }
            if (docs != null && docs.Count > 0)
            {
                // Club id is 0 when no club is current. Documents with OwnerId 0 match every club.
                int lClubId = u.CurrentClub?.Id ?? 0;
                List<Document> all;
                try { all = docs.Cast<Document>().ToList(); }
                catch { all = new List<Document>(); }
                // Keeps only active documents of type Document that are either shared (OwnerId 0)
                // or owned by the current club.
                bool IsForClub(Document d)
                {
                    return d.Active && d.DocumentType == DocumentType.Document
                        && (d.OwnerId == 0 || d.OwnerId == lClubId);
                }
                List<string> folders;
                // Each folder name becomes a container item holding its matching documents. A
                // folder without any matching document still appears, empty. A failing folder
                // lookup gives no folders.
                try { folders = docs.get_FolderList(lClubId); }
                catch { folders = new List<string>(); }
                foreach (string f in folders)
                {
                    string lFolder = f;
                    var mi = MenuEntry(lFolder, "Invoices/folder.png", null);
                    // A null folder name compares as an empty string on both sides. lDoc gives
                    // each lambda its own document.
                    foreach (Document d in all.Where(x => IsForClub(x) && (x.Folder ?? string.Empty) == (lFolder ?? string.Empty)))
                    {
                        Document lDoc = d;
                        mi.Items.Add(MenuEntry(d.Description, "Search/word.png", () => MergeDocument(u, lDoc)));
                    }
                    cm.Items.Add(mi);
                }
                // Documents without a folder are added at top level, after all folder entries.
                foreach (Document d in all.Where(x => IsForClub(x) && (x.Folder ?? string.Empty).Length == 0))
                {
                    Document lDoc = d;
                    cm.Items.Add(MenuEntry(d.Description, "Search/word.png", () => MergeDocument(u, lDoc)));
                }
            }
            // With no entries at all, one disabled item keeps the menu from opening empty.
            if (cm.Items.Count == 0)
                cm.Items.Add(new MenuItem { Header = T.Or("lblfilterblanks", "(Leeg)"), IsEnabled = false });
            cm.IsOpen = true;
        }

        /// <summary>Document (Word) samenvoegen met elk geselecteerd lid; per lid wordt een bestand naar de printer gestuurd.</summary>
        private void MergeDocument(ConnectedUser u, Document aDocument)
        {
            // The owner is captured once so every dialog in this run uses the same window.
            Window owner = OwnerWindow;
            List<int> lIds = SelectedIds();
            if (lIds.Count == 0)
            {
                MessageDialog.Warn(owner, T.Get("msgNoRowsSelected"));
                return;
            }

            // het document wordt eenmalig uitgelezen; per lid wordt het opnieuw naar de
            // temp-map geschreven en samengevoegd
            byte[] lContent;
            // Reading DocumentObject can throw. That ends the run with a warning before anything
            // is asked or opened.
            try { lContent = aDocument.DocumentObject; }
            catch (Exception ex) { MessageDialog.Warn(owner, ex.Message); return; }
            if (lContent == null)
            {
                DebugLog.Warn(aDocument.Description + " has no document attached", "Members");
                return;
            }
            // The confirmation text carries the member count and passes through ResolvePlural, so
            // 1 and 3 members get matching wording.
            if (!MessageDialog.Ask(owner, ClubUtilities.ResolvePlural(T.Get("msgAskPrintDocs", lIds.Count.ToString()), lIds.Count)))
                return;

            dynamic lWord = null;
            // The wait cursor is reset in finally, whether the loop completes, throws or returns
            // early.
            System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                lWord = OfficeMerge.CreateWord(owner);
                // A null automation object ends the run, and finally still resets the cursor.
                if (lWord == null)
                    return;
                lWord.Visible = false;
                // The file name is the ANSI description with every character from
                // Path.GetInvalidFileNameChars removed. For example, "Welcome: A/B" becomes
                // "Welcome AB", and a null description gives "document".
                string lName = new string((aDocument.DescriptionANSI ?? "document").Where(c => Array.IndexOf(Path.GetInvalidFileNameChars(), c) < 0).ToArray());
                foreach (int lMemberId in lIds)
                {
                    // One temp file per member, e.g. Welcome AB_42.doc for member 42. An older
                    // copy is deleted first, and a failed delete is ignored.
                    string lPath = Path.Combine(Path.GetTempPath(), lName + "_" + lMemberId + ".doc");
                    try { File.Delete(lPath); } catch { }
                    File.WriteAllBytes(lPath, lContent);
                    if (!File.Exists(lPath))
                        continue;
                    // Each member is loaded, merged into its own file and disposed before the next
                    // id.
                    using (Member lMember = new Member(u, lMemberId, true, 0))
                        OfficeMerge.FillWord(lWord, lPath, lMember, u, owner, true);
                    OfficeMerge.DoEvents();
                }
                // After the loop, printing is awaited before finally quits the instance. Any
                // exception is logged with its full text but shown with only its message.
                OfficeMerge.WaitForPrinting(lWord);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("ledenzoeken: document " + aDocument.Description + ": " + ex, "Members");
                MessageDialog.Warn(owner, ex.Message);
            }
            finally
            {
                // Quit(false) sits in its own try so a failing shutdown cannot prevent the cursor
                // reset.
                if (lWord != null)
                    try { lWord.Quit(false); } catch { }
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        public MemberSearchView(ConnectedUser aUser)
        {
            // InitializeComponent must come first because screen, grid and txtName are created by
            // it. The Ask and Warn lambdas look up the window lazily, like those in InitExtras.
            InitializeComponent();
            // het menu per rij
            screen.RowMenu = m => RowMenu(m, aUser);
            _vm = new MemberSearchViewModel(aUser)
            {
                Ask = t => MessageDialog.Ask(Window.GetWindow(this), t),
                Warn = t => MessageDialog.Warn(Window.GetWindow(this), t)
            };
            DataContext = _vm;
            // InitExtras sets more delegates on _vm, so it must follow the view model creation.
            InitExtras(aUser);
            AddInfoColumns(aUser);
            // Loaded can fire each time the control enters a visual tree, so focusing and
            // registration are repeated on each load.
            Loaded += (s, e) => txtName.Focus();
            // de filter-koppeling registreren van zodra het scherm in het hoofdvenster staat
            Loaded += (s, e) =>
            {
                // Registration happens only when the hosting window is a MainWindow. In any other
                // window type it is skipped.
                if (Window.GetWindow(this) is MainWindow)
                    SearchFilterOnFilter.Register(aUser, SearchMemberSource.Members, _vm.Rows, r => r.Id);
            };
        }

        // informatievelden uit de clubparameters (member_fields_1..30) als verborgen kolommen
        private void AddInfoColumns(ConnectedUser aUser)
        {
            // Checks parameters member_fields_1_text to member_fields_30_text for the current
            // club. Each non-empty text becomes a hidden column bound to Info[i]. For example,
            // member_fields_4_text set to "Locker" adds a hidden 110-wide column "Locker" bound to
            // Info[4] and keyed info_4. A lookup that throws counts as empty and adds nothing.
            for (int i = 1; i <= 30; i++)
            {
                string lHeader;
                try { lHeader = aUser?.GetParameterValue(string.Format("member_fields_{0}_text", i), aUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
                catch { lHeader = string.Empty; }
                if (lHeader.Length == 0)
                    continue;
                var col = new DataGridTextColumn
                {
                    Header = lHeader,
                    Binding = new Binding(string.Format("Info[{0}]", i)),
                    Width = new DataGridLength(110),
                    Visibility = Visibility.Collapsed
                };
                SearchColumns.SetKey(col, "info_" + i);
                grid.Columns.Add(col);
            }
        }

        // zoeken op een naam
        public void SearchByName(string aName)
        {
            // Filters are cleared before the name is set, so the new search uses only that name. A
            // null name searches on an empty string. SearchAsync is not awaited, so this returns
            // before results arrive.
            _vm.ClearFilters();
            _vm.Name = aName ?? string.Empty;
            _vm.SearchAsync(SearchMode.New);
        }

        // alle leden met een openstaand bedrag
        public void ShowOpenBalances()
        {
            // The preset replaces the current filter state before a new search is started without
            // awaiting it.
            _vm.PresetOpenBalances();
            _vm.SearchAsync(SearchMode.New);
        }

        private List<int> Ids()
        {
            // Ids of all loaded rows in view-model order, passed with the chosen id when a member
            // is opened.
            return _vm.Rows.Select(x => x.Id).ToList();
        }

        private void Member_Click(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext supplies the row. A click on anything without a
            // row is left unhandled.
            var row = (sender as FrameworkElement)?.DataContext as MemberSearchRow;
            if (row != null)
            {
                e.Handled = true;                                // enkele klik opent het lid
                // In pick mode the id goes to the caller, otherwise the member opens along with
                // the list of all loaded ids.
                if (Pick != null)
                    Pick(row.Id);
                else
                    ShellLinks.OpenMember(row.Id, Ids());
            }
        }

        private void Row_Open(object aRow)
        {
            var row = aRow as MemberSearchRow;
            if (row == null)
                return;
            // Makes the same choice as Member_Click but opens through the OpenMemberWindow
            // delegate, which is skipped when unset.
            if (Pick != null)
                Pick(row.Id);
            else
                ShellLinks.OpenMemberWindow?.Invoke(row.Id, Ids());
        }

        private List<int> SelectedIds()
        {
            // Distinct makes bulk actions run once per member even if several selected rows share
            // an id.
            return screen.Selected<MemberSearchRow>().Select(r => r.Id).Distinct().ToList();
        }

        // bulkbewerking voor de geselecteerde leden
        private void BulkSelected(ConnectedUser u)
        {
            // Each bulk window returns true when it changed something, and only then is the search
            // rerun to refresh the rows. PointsSelected and BlockSelected follow the same rule.
            if (MemberBulkEditWindow.Open(Window.GetWindow(this), u, SelectedIds()))
                screen.SearchNow();
        }

        // punten voor de geselecteerde leden
        private void PointsSelected(ConnectedUser u)
        {
            if (MemberPointsBulkWindow.Open(Window.GetWindow(this), u, SelectedIds()))
                screen.SearchNow();
        }

        // blokkeren voor de geselecteerde leden
        private void BlockSelected(ConnectedUser u)
        {
            if (MemberBlockBulkWindow.Open(Window.GetWindow(this), u, SelectedIds()))
                screen.SearchNow();
        }

        // IBAN-converter voor de geselecteerde leden
        private async void IbanSelected(ConnectedUser u)
        {
            // Async void because it starts from a menu click. Errors are logged per member and
            // swallowed inside the lambda, which always returns true, so one failing member does
            // not stop the run. A false result from RunBulkAsync counts as cancelled and skips the
            // refresh.
            List<int> lIds = SelectedIds();
            if (lIds.Count == 0)
                return;
            // The employee's full name is recorded as the author of the mandate update. It is
            // empty when there is no employee.
            string lBy = u.CurrentEmployee?.FullName ?? string.Empty;
            bool lCancelled = !await _vm.RunBulkAsync("IBAN", lIds, async lId =>
            {
                try
                {
                    // The conversion, including loading the member, runs on a worker thread.
                    await Task.Run(() => IbanConvert(u, lId, lBy));
                }
                catch (Exception ex)
                {
                    DebugLog.Warn(String.Format("IBAN converter lid {0}: {1}", lId, ex.Message), "Members");
                }
                return true;
            });
            if (lCancelled)
                return;
            screen.SearchNow();
        }

        // het rekeningnummer van een lid omzetten naar IBAN/BIC in de SEPA-machtiging
        private static void IbanConvert(ConnectedUser u, int aMemberId, string aBy)
        {
            // There are two paths. When CheckAccount accepts the stored number and conversion
            // succeeds, the converted IBAN is written along with a BIC, which is null if the BIC
            // lookup fails. Otherwise, when conversion of the stored value succeeds, only a BIC
            // looked up from that value is written, with null passed for the number. Both paths
            // keep the mandate id, amendment, first flag and status.
            using (Member m = new Member(u, aMemberId, false, 0))
            {
                string lBban = m.IBAN ?? string.Empty;
                ReturnModel lResult = ClubUtilities.ConvertBBAN2IBAN(lBban);
                // The signature date falls back to today when it is unset or its year is before
                // 2000, e.g. year 1 or 1999.
                DateTime lDate = m.SepaSignatureDate == default(DateTime) || m.SepaSignatureDate.Year < 2000
                    ? u.Now.Date : m.SepaSignatureDate;
                if (ClubUtilities.CheckAccount(lBban))
                {
                    // A number accepted by CheckAccount whose conversion fails is left without any
                    // update.
                    if (lResult.ReturnCode != ReturnCodes.Success)
                        return;
                    ReturnModel lBic = ClubUtilities.ConvertIBAN2BIC(lResult.Message);
                    string lBicCode = lBic.ReturnCode == ReturnCodes.Success ? lBic.Message : null;
                    m.UpdateSepa(m.SepaMandateId, lResult.Message, lBicCode, m.SepaAmendment, lDate,
                        m.SepaFirst, aBy, (int)m.SepaMandateStatus);
                    return;
                }
                if (lResult.ReturnCode == ReturnCodes.Success)
                {
                    ReturnModel lBic = ClubUtilities.ConvertIBAN2BIC(lBban);
                    if (lBic.ReturnCode == ReturnCodes.Success)
                        m.UpdateSepa(m.SepaMandateId, null, lBic.Message, m.SepaAmendment, lDate,
                            m.SepaFirst, aBy, (int)m.SepaMandateStatus);
                }
            }
        }

        // "maak prospect": één sale per geselecteerd lid met alle gegevens, campagne vooraf te geven
        private async void ProspectSelected(ConnectedUser u)
        {
            List<int> lIds = SelectedIds();
            if (lIds.Count == 0)
                return;
            Window lOwner = Window.GetWindow(this);
            // A null from AskText means cancel. An empty campaign still continues. A campaign
            // longer than 50 characters is cut to its first 50.
            string lCampaign = MessageDialog.AskText(lOwner, T.Or("btnmakesprospect", "Maak prospect"), string.Empty, T.Or("lblCampaign", "Campagne"));
            if (lCampaign == null)
                return;
            if (lCampaign.Length > 50)
                lCampaign = lCampaign.Substring(0, 50);
            string lBy = u.CurrentEmployee?.FullName ?? string.Empty;
            // lMade counts members whose sale was created and saved. There is no per-member catch
            // here, unlike the IBAN run. An exception reaching the outer catch is logged and
            // shown, and the summary is skipped.
            int lMade = 0;
            try
            {
                // A false result from RunBulkAsync ends the method without the summary.
                if (!await _vm.RunBulkAsync(T.Or("btnmakesprospect", "Maak prospect"), lIds, async lId =>
                {
                    await Task.Run(() =>
                        {
                            // The new sale copies the member's name, address, birth date, phone
                            // numbers, e-mail, gender and owner, together with the author and
                            // campaign. It is then linked to the member id and saved with Update.
                            using (Member lMember = new Member(u, lId, false, 0))
                            using (Drabezo.TorveNo.BusinessLayer.Sales.Sale lSale = u.SaleSaleFactory.Add(lMember.Firstname, lMember.Name, lMember.AddressLine, lMember.City, lMember.Zip,
                                lMember.BirthDate, lMember.TelephoneNumber, lMember.MobileNumber, lMember.EmailAddress,
                                lMember.Male ? GenderType.Male : GenderType.Female, lMember.OwnerId, lBy,
                                string.Empty, lCampaign, null, false, string.Empty, string.Empty, null, string.Empty, string.Empty))
                            {
                                lSale.MemberId = lMember.MemberId;
                                lSale.Update(string.Empty);
                            }
                        });
                    lMade++;
                    return true;
                }))
                    return;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("maak prospect: " + ex, "Members");
                MessageDialog.Warn(lOwner, ex.Message);
                return;
            }
            // The count passes through ResolvePlural, so 1 and 4 prospects get matching wording.
            MessageDialog.Info(lOwner, ClubUtilities.ResolvePlural(T.Get("msgprospectscreated", lMade.ToString()), lMade));
        }

        // Send2Technogym voor de geselecteerde leden
        private async void TechnogymSelected(ConnectedUser u)
        {
            List<int> lIds = SelectedIds();
            if (lIds.Count == 0)
                return;
            Window lOwner = Window.GetWindow(this);
            int lClubId = u.CurrentClub?.Id ?? 0;
            // For each id a GET goes to the club's base URL plus /Home/SendToTechnoGym/{id}, e.g.
            // member 42 ends in /Home/SendToTechnoGym/42. The response is logged, and failures are
            // logged per member and skipped. The ready message appears only when the run was not
            // cancelled.
            bool lCancelled = !await _vm.RunBulkAsync("Technogym", lIds, async lId =>
            {
                try
                {
                    string lUrl = string.Format("{0}/Home/SendToTechnoGym/{1}", u.GetBaseUrlCore(lClubId, true), lId);
                    string lResult = await Task.Run(() => u.ExecuteGetAPI(lUrl, 15000));
                    DebugLog.Info(lResult, "Technogym");
                }
                catch (Exception ex)
                {
                    DebugLog.Warn(String.Format("Send2Technogym lid {0}: {1}", lId, ex.Message), "Technogym");
                }
                return true;
            });
            if (lCancelled)
                return;
            MessageDialog.Info(lOwner, T.Get("BTNREADY"));
        }

        // Send2Egym voor de geselecteerde leden
        private async void EgymSelected(ConnectedUser u)
        {
            List<int> lIds = SelectedIds();
            if (lIds.Count == 0)
                return;
            Window lOwner = Window.GetWindow(this);
            string lBy = u.CurrentEmployee?.FullName ?? string.Empty;
            // Same pattern as above: on a worker thread each member is loaded, Send2EgymV2 is
            // called with the employee name, and its result code and message are logged. Errors
            // are logged per member.
            bool lCancelled = !await _vm.RunBulkAsync("eGym", lIds, async lId =>
            {
                try
                {
                    await Task.Run(() =>
                        {
                            using (Member lMember = new Member(u, lId, false, 0))
                            {
                                ReturnModel lReturn = lMember.Send2EgymV2(lBy);
                                DebugLog.Info(string.Format("Send2Egym {0} Result: {1} Message: {2}",
                                    lMember.FullName, lReturn.ReturnCode, lReturn.Message), "Egym");
                            }
                        });
                }
                catch (Exception ex)
                {
                    DebugLog.Warn(String.Format("Send2Egym lid {0}: {1}", lId, ex.Message), "Egym");
                }
                return true;
            });
            if (lCancelled)
                return;
            MessageDialog.Info(lOwner, T.Get("BTNREADY"));
        }

        // Bulk Upgrader
        private void UpgradeRobotSelected(ConnectedUser u)
        {
            List<int> lIds = SelectedIds();
            // Unlike the other bulk actions, no search is rerun afterwards.
            if (lIds.Count == 0)
                return;
            ClubUpgradeRobotWindow.Open(Window.GetWindow(this), u, lIds);
        }

        private void Tools_Click(object sender, RoutedEventArgs e)
        {
            var u = (System.Windows.Application.Current as App)?.ConnectedUser;
            if (u == null)
                return;
            // lParm returns an empty string for a missing or failing parameter. Items then show
            // only as the comparisons below allow. The value "5" for interface_technogym and "1"
            // for is_portal_db must match exactly. For interface_egym, any value other than "0",
            // including empty, shows the item.
            string lParm(string n) { try { return u.GetParameterValue(n, u.CurrentClub?.Id ?? 0) ?? string.Empty; } catch { return string.Empty; } }
            Employee emp = u.CurrentEmployee;
            bool lUpdate = emp?.AllowMemberUpdate == true;
            bool lPoints;
            // Points show only when the club has member points enabled and the employee may update
            // members. A failing check counts as disabled.
            try { lPoints = u.EnableMemberPoints(u.CurrentClub?.Id ?? 0); } catch { lPoints = false; }
            ContextMenu cm = new ContextMenu { PlacementTarget = btnTools, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            SearchRowMenuHost m = new SearchRowMenuHost(cm);
            m.Item("lblbulkoperations", "Bulkbewerkingen", "Sidebar/memberedit.png", () => BulkSelected(u), lUpdate);
            m.Separator();
            m.Item("lblpoints", "Punten", "Search/Clubs32.png", () => PointsSelected(u), lUpdate && lPoints);
            m.Item("lblBlock", "Blokkeren", "CheckIn/stop_icon.png", () => BlockSelected(u), emp?.AllowMemberBlock == true);
            m.Item("btnremove", "Verwijderen", "Search/remove_male_user_32.png", () => _vm.Delete(screen.Selected<MemberSearchRow>()), emp?.AllowMemberDelete == true);
            m.Item("lblMergeIntoOneCustomer", "Samenvoegen tot één klant", "Search/arrow_join.png", () => _vm.Merge(screen.Selected<MemberSearchRow>()), lUpdate);
            // The IBAN and subscription items carry no rights condition.
            m.Item("btnIBAN", "IBAN Converter", "Search/sepa.png", () => IbanSelected(u));
            m.Item("NODESUBS", "Abonnementen", "Sidebar/Puzzles_48.png",
                () => SubscriptionBulkAddWindow.Open(Window.GetWindow(this), u, SelectedIds()));
            // Prospects need both the employee's AllowSales and a current club that allows sales.
            m.Item("btnmakesprospect", "Maak prospect", "Sales/sales32.png", () => ProspectSelected(u), emp?.AllowSales == true && u.CurrentClub != null && u.CurrentClub.AllowSales);
            m.Item("btnTechnogym", "Send2Technogym", "CloudUpload", () => TechnogymSelected(u), lParm("interface_technogym") == "5");
            m.Item("Send2Egym", "Send2Egym", "CloudUpload", () => EgymSelected(u), lParm("interface_egym") != "0");
            m.Item("UpgradeRobot", "Bulk Upgrader", "Sales/cp_app_2.png", () => UpgradeRobotSelected(u), lParm("is_portal_db") == "1");
            m.Tidy();
            cm.IsOpen = true;
        }

        /// <summary>Het lid openen in TorveNo.</summary>
        private void OpenTorveNo(ConnectedUser u, int aMemberId)
        {
            Member lMember;
            // A member that fails to load is reported, and nothing is launched.
            try { lMember = new Member(u, aMemberId, false, 0); }
            catch (Exception ex) { MessageDialog.Warn(Window.GetWindow(this), ex.Message); return; }
            CustomerClubLauncher.StartTorveNo(Window.GetWindow(this), lMember, true);
        }

        // het menu per rij
        private void RowMenu(SearchRowMenu m, ConnectedUser u)
        {
            // Applies the same rights checks as the toolbar, in a different order. The messaging
            // items are appended at the end.
            Employee emp = u.CurrentEmployee;
            bool lUpdate = emp?.AllowMemberUpdate == true;
            bool lPoints;
            try { lPoints = u.EnableMemberPoints(u.CurrentClub?.Id ?? 0); } catch { lPoints = false; }
            m.Item("btnremove", "Verwijderen", "Search/remove_male_user_32.png", () => _vm.Delete(screen.Selected<MemberSearchRow>()), emp?.AllowMemberDelete == true);
            m.Item("lblBlock", "Blokkeren", "CheckIn/stop_icon.png", () => BlockSelected(u), emp?.AllowMemberBlock == true);
            m.Item("lblpoints", "Punten", "Search/Clubs32.png", () => PointsSelected(u), lUpdate && lPoints);
            m.Item("lblbulkoperations", "Bulkbewerkingen", "Sidebar/memberedit.png", () => BulkSelected(u), lUpdate);
            m.Item("lblMergeIntoOneCustomer", "Samenvoegen", "Search/arrow_join.png", () => _vm.Merge(screen.Selected<MemberSearchRow>()), lUpdate);
            m.Item("btnmakesprospect", "Maak prospect", "Sales/sales32.png", () => ProspectSelected(u), emp?.AllowSales == true && u.CurrentClub != null && u.CurrentClub.AllowSales);

            // enkelvoudige selectie in een BVBA-database: het lid in TorveNo openen
            List<MemberSearchRow> lRows = screen.Selected<MemberSearchRow>();
            // Opening in TorveNo needs exactly one selected row in a BVBA database.
            if (lRows.Count == 1 && CustomerClubLauncher.IsBvbaDatabase(u))
            {
                // The item captures lRows[0], so it opens the row that was selected when the menu
                // was built.
                m.Separator();
                m.Item("lblOpenTorveNo", "TorveNo openen", "Help/monitor.png", () => OpenTorveNo(u, lRows[0].Id));
            }
            m.Separator();
            // Wrapping the row menu in a SearchRowMenuHost lets AddMessageItems fill it exactly as
            // it fills the toolbar menu.
            AddMessageItems(new SearchRowMenuHost(m), u);
        }
    }
}
