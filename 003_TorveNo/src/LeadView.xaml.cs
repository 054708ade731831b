/*
 * Code-behind for a WPF tab that edits one sales lead. Most of the logic lives in LeadViewModel.
 * The constructor gives the view model delegates for dialogs, notifications, step planning,
 * activities and member lookup, and each delegate finds the owning window only when it is called.
 * Most click handlers just pass the action on to the view model. A few do the work here: reading
 * an eID card into the fields, importing a photo, opening mail and SMS rows, and resending a sent
 * SMS on a background task. The IRecordTab members and the NotAvailable, OpenLead and
 * ReferralsChanged events let the hosting tab strip read the tab's state and react when the lead
 * changes.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.Logon;
using TorveNo.Helpers;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;

namespace TorveNo
{
    /// <summary>
    /// LeadView tab
    /// </summary>
    public partial class LeadView : UserControl, IRecordTab
    {
        /// <summary>
        /// Connected user.
        /// </summary>
        private readonly ConnectedUser _user;

        /// <summary>
        /// LeadView
        /// </summary>
        public LeadView(ConnectedUser aUser, ClientSettings aSettings)
        {
            // InitializeComponent runs first so named controls exist before anything else uses
            // them. Every lambda below calls Window.GetWindow(this) when it is invoked, not here,
            // so dialogs get the host window rather than nothing while the control is still being
            // built.
            InitializeComponent();
            _user = aUser;
            // The object initializer sets the view model's dialog callbacks. NotAvailable is
            // passed on to this control's own event and does nothing when no handler is attached.
            Vm = new LeadViewModel(aUser, aSettings)
            {
                Ask = text => MessageDialog.Ask(Window.GetWindow(this), text),
                AskYesNoCancel = text => MessageDialog.AskYesNoCancel(Window.GetWindow(this), T.Get("msgWarning"), text),
                Warn = text => MessageDialog.Warn(Window.GetWindow(this), text),
                Info = text => MessageDialog.Info(Window.GetWindow(this), text),
                NotAvailable = text => NotAvailable?.Invoke(text),
            };
            // When the shell offers a toast, the message appears as a toast titled with the lead
            // header. Otherwise it falls back to a modal info dialog.
            Vm.Notify = text =>
            {
                if (ShellLinks.Toast != null)
                {
                    ShellLinks.Toast(Vm.HeaderTitle, T.Or("lblsalesflow", "Verkoopflow"), text);
                }
                else
                {
                    MessageDialog.Info(Window.GetWindow(this), text);
                }
            };
            // PlanSlot and ReplanSlot differ only in the last flag passed to SaleStepPlanner.Plan:
            // false here, true for ReplanSlot.
            Vm.PlanSlot = (sale, step) => SaleStepPlanner.Plan(Window.GetWindow(this), _user, sale, step, false);
            // Referral changes saved inside the view model reach the host through
            // ReferralsChanged, the same event the add and remove handlers raise.
            Vm.ReferralsSaved += () => ReferralsChanged?.Invoke();
            // The view model names a missing required field by key, and FocusMissing turns that
            // key into a focused, opened combo box.
            Vm.FocusField += FocusMissing;
            Vm.ReplanSlot = (sale, step) => SaleStepPlanner.Plan(Window.GetWindow(this), _user, sale, step, true);
            // Loads the calendar item by id with 0 as its second argument. Any failure is logged
            // under "Sales" and shown as a warning instead of propagating into the view model.
            Vm.OpenActivity = id =>
            {
                try
                {
                    ActivityWindow.Open(Window.GetWindow(this), _user, new CalendarItem(_user, id, 0));
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("lead agenda: activiteit: " + ex.Message, "Sales");
                    MessageDialog.Warn(Window.GetWindow(this), ex.Message);
                }
            };
            Vm.PromptMoveMails = (saleId, mails) => MoveMailPrompt.Ask(Window.GetWindow(this), _user, saleId, mails);
            Vm.PickMember = () => MemberIdField.SearchMember(Window.GetWindow(this));
            // Prefers the member window opener, passing null as its second argument. It falls back
            // to ShellLinks.OpenMember when no window opener is registered.
            Vm.OpenMemberFile = id =>
            {
                if (ShellLinks.OpenMemberWindow != null)
                {
                    ShellLinks.OpenMemberWindow(id, null);
                }
                else
                {
                    ShellLinks.OpenMember(id);
                }
            };
            // DataContext is assigned last, so bindings attach to a view model whose callbacks are
            // already wired.
            DataContext = Vm;
        }

        /// <summary>Raised when a feature is not available.</summary>
        public event Action<string> NotAvailable;

        /// <summary>Raised to open a lead (0 = new) with an optional list to browse.</summary>
        public event Action<int, List<int>> OpenLead;

        /// <summary>Raised when the referrals changed.</summary>
        public event Action ReferralsChanged;

        /// <summary>Per sub-tab uniek.</summary>
        public string TabGroup { get; } = "lead" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Owning window.
        /// </summary>
        private Window Owner => Window.GetWindow(this);

        /// <summary>View model.</summary>
        public LeadViewModel Vm { get; }

        /// <summary>
        /// IRecordTab.RecordKey
        /// </summary>
        object IRecordTab.RecordKey => Vm.SaleId;

        /// <summary>
        /// IRecordTab.TabCaption
        /// </summary>
        string IRecordTab.TabCaption => Vm.TabCaption;

        /// <summary>
        /// IRecordTab.TabDot
        /// </summary>
        Brush IRecordTab.TabDot => Vm.StatusBrush;

        /// <summary>
        /// IRecordTab.TabInitials
        /// </summary>
        string IRecordTab.TabInitials => Vm.TabInitials;

        /// <summary>
        /// IRecordTab.TabChanged.
        /// </summary>
        event Action IRecordTab.TabChanged
        {
            // Tab-strip subscribers attach straight to the view model's StateChanged, so caption,
            // dot and initials can be refreshed whenever that state changes.
            add => Vm.StateChanged += value;
            remove => Vm.StateChanged -= value;
        }

        /// <summary>
        /// IRecordTab.CanClose
        /// </summary>
        bool IRecordTab.CanClose()
        {
            // Returns Vm.CheckChanged, the same check NewLead uses before discarding the current
            // record; a false result from it makes NewLead stop.
            return Vm.CheckChanged();
        }

        private void SelectDate_Click(object sender, RoutedEventArgs e)
        {
            Vm.SelectDate();
        }

        /// <summary>
        /// The menu is rebuilt on every click, so each item's enabled state reflects the view model
        /// at that moment.
        /// </summary>
        private void LeadMenu_Click(object sender, RoutedEventArgs e)
        {
            ContextMenu lMenu = new ContextMenu();
            lMenu.Items.Add(RecordMenu.Item("lblNewLead", "Nieuwe lead", "UserPlus", NewLead, Vm.CanUpdate));
            lMenu.Items.Add(new Separator());
            if (Vm.ShowReadId)
            {
                // The eID item calls the click handler directly with null arguments;
                // ReadIdCard_Click does not use them.
                lMenu.Items.Add(RecordMenu.Item("btnreadeid", "eID inlezen", "IdCard", () => ReadIdCard_Click(this, null), true));
            }
            lMenu.Items.Add(RecordMenu.Item("btnRefresh", "Vernieuwen", "RefreshCw", Vm.Refresh, Vm.HasSale));
            lMenu.Items.Add(RecordMenu.Item("ttlHistoryChanges", "Wijzigingen", "History", () => History_Click(this, null), Vm.HasSale));
            // The delete entry is added only when the user may delete, and it is enabled only when
            // a sale is loaded.
            if (Vm.CanDelete)
            {
                lMenu.Items.Add(new Separator());
                lMenu.Items.Add(RecordMenu.Item("lblDeleteLead", "Verwijder lead", "UserX", () => Vm.Delete(), Vm.HasSale));
            }
            RecordMenu.Drop(hdr.MenuButton, lMenu);
        }

        private void NewLead()
        {
            // When the host listens to OpenLead, the new lead (id 0) opens elsewhere and this
            // record is left untouched. Otherwise the record is reset here, but only after
            // CheckChanged allows it.
            if (OpenLead != null)
            {
                OpenLead(0, null);
                return;
            }
            if (!Vm.CheckChanged())
            {
                return;
            }
            Vm.New();
            // Focus moves to the first-name box so typing can start on the blank lead.
            txtFirstName.Focus();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Vm.Save();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            Vm.Refresh();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            Vm.Delete();
        }

        private async void Leadgains_Click(object sender, RoutedEventArgs e)
        {
            await Vm.SendToLeadgainsAsync();
        }

        private void First_Click(object sender, RoutedEventArgs e)
        {
            Vm.GoFirst();
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            Vm.GoPrevious();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            Vm.GoNext();
        }

        private void Last_Click(object sender, RoutedEventArgs e)
        {
            Vm.GoLast();
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            // Ids of zero or less mean no stored sale, so there is no history to show.
            if (Vm.SaleId <= 0)
            {
                return;
            }
            try
            {
                // Failures opening the history window appear as a warning rather than escaping the
                // click handler.
                HistoryWindow.Lead(Window.GetWindow(this), _user, Vm.SaleId);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Window.GetWindow(this), ex.Message);
            }
        }

        private void ReadIdCard_Click(object sender, RoutedEventArgs e)
        {
            // The user is asked for confirmation only when the sale id text is non-empty.
            // Declining leaves every field as it was.
            if (Vm.SaleIdText.Length > 0 && !MessageDialog.Ask(Owner, T.Get("msgOverwriteWithIdCard")))
            {
                return;
            }
            // The wait cursor is cleared in finally. The extra resets in the early-return and
            // catch paths clear it before the modal warning appears.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                EidCard lCard = EidReader.ReadInfo();
                // A null card or an empty national id is treated as no card present, and no field
                // is changed.
                if (lCard == null || lCard.NationalId.Length == 0)
                {
                    Mouse.OverrideCursor = null;
                    MessageDialog.Warn(Owner, "No card was inserted.");
                    return;
                }
                Vm.LastName = lCard.Surname;
                Vm.FirstName = lCard.FirstName;
                Vm.BirthDate = lCard.BirthDate;
                // The card's Male flag maps to Male, otherwise Female. Gender is set only if the
                // view model's Genders list has an option with that id.
                GenderType lGender = lCard.Male ? GenderType.Male : GenderType.Female;
                LeadOption lG = Vm.Genders.FirstOrDefault(g => g.Id is GenderType t && t == lGender);
                if (lG != null) Vm.Gender = lG;
                Vm.NationalId = lCard.NationalId;
                // The address is read by a separate reader. Null parts become empty, and NUL
                // characters are stripped before trimming.
                Drabezo.Utilities.Beid.EidAddress lAddr = new Drabezo.Utilities.Beid.ReadData().GetAddress();
                if (lAddr != null)
                {
                    Vm.Street = (lAddr.Address ?? string.Empty).Replace("\0", string.Empty).Trim();
                    Vm.Zip = (lAddr.Zip ?? string.Empty).Replace("\0", string.Empty).Trim();
                    Vm.City = (lAddr.City ?? string.Empty).Replace("\0", string.Empty).Trim();
                }
                // The photo is optional. Its raw bytes go to the view model together with the
                // decoded image.
                System.Drawing.Image lPhoto = EidReader.ReadPhoto(out byte[] lBytes);
                if (lPhoto != null)
                {
                    Vm.SetPicture(lPhoto, lBytes);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("eID lezen (lead): " + ex.Message, "Eid");
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(Owner, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void AddReferral_Click(object sender, RoutedEventArgs e)
        {
            if (!Vm.HasSale)
            {
                return;
            }
            Sale lSale;
            try
            {
                // A fresh Sale is loaded by id for the referral window. A load failure is shown as
                // a warning and nothing else happens.
                lSale = new Sale(_user, Vm.SaleId);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Owner, ex.Message);
                return;
            }
            // A null result from the window means nothing was added, so the view model and host
            // are not told.
            if (SalesAddReferralWindow.Ask(Owner, _user, lSale) == null)
            {
                return;
            }
            Vm.ReferralAdded();
            ReferralsChanged?.Invoke();
        }

        private void City_LostFocus(object sender, RoutedEventArgs e)
        {
            // The city is checked only when the field loses focus, not on every keystroke.
            Vm.CityValidated();
        }

        private void RemarkStamp_Click(object sender, RoutedEventArgs e)
        {
            // After the stamp is appended, the caret moves to the end and the box scrolls there,
            // so typing continues after the stamp.
            Vm.AppendRemark();
            txtRemarks.Focus();
            txtRemarks.CaretIndex = txtRemarks.Text.Length;
            txtRemarks.ScrollToEnd();
        }

        private void ZipMenu_Click(object sender, RoutedEventArgs e)
        {
            // The menu opens below the zip button and lists Vm.ZipCities. An empty list opens a
            // menu with no items.
            ContextMenu lMenu = new ContextMenu
            {
                PlacementTarget = btnZip,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
            };
            foreach (string lCity in Vm.ZipCities)
            {
                MenuItem lItem = new MenuItem { Header = lCity };
                // Each item captures its own city, because a foreach variable is a new variable on
                // each pass. Clicking an item sets exactly that city.
                lItem.Click += (s, a) => { Vm.City = lCity; };
                lMenu.Items.Add(lItem);
            }
            lMenu.IsOpen = true;
        }

        private void Mail_Click(object sender, RoutedEventArgs e)
        {
            // Without a usable email address, the user sees a warning and the composer never
            // opens.
            if (!Vm.CanMail)
            {
                MessageDialog.Warn(Owner, T.Get("msgInvalidEmail"));
                return;
            }
            // The composer gets this single sale id. When it returns true, the tab lists reload;
            // the returned task is not awaited.
            if (MessageComposer.ToSales(Owner, _user, new[] { Vm.SaleId }, MessageKind.Email))
            {
                Vm.LoadTabsAsync();
            }
        }

        private void Sms_Click(object sender, RoutedEventArgs e)
        {
            // The SMS path mirrors mail, but it is guarded by CanText and shows the invalid-mobile
            // message.
            if (!Vm.CanText)
            {
                MessageDialog.Warn(Owner, T.Get("msgInvalidMobile"));
                return;
            }
            if (MessageComposer.ToSales(Owner, _user, new[] { Vm.SaleId }, MessageKind.Sms))
            {
                Vm.LoadTabsAsync();
            }
        }

        private void AddPicture_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns a nullable bool, so both false and null stop here.
            OpenFileDialog lDialog = new OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif" };
            if (lDialog.ShowDialog(Owner) != true)
            {
                return;
            }
            try
            {
                byte[] lBytes = File.ReadAllBytes(lDialog.FileName);
                System.Drawing.Image lPhoto;
                // The image is decoded from an in-memory copy and cloned into a new Bitmap. The
                // clone does not depend on the stream, which is disposed when the using blocks
                // end. The original file bytes are passed on unchanged alongside it.
                using (MemoryStream lStream = new MemoryStream(lBytes))
                using (System.Drawing.Image lSource = System.Drawing.Image.FromStream(lStream))
                {
                    lPhoto = new System.Drawing.Bitmap(lSource);
                }
                RecordPhotoWindow.EditNew(Owner, Vm, lPhoto, lBytes);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Owner, ex.Message);
            }
        }

        private void RemovePicture_Click(object sender, RoutedEventArgs e)
        {
            // Passing nulls for both image and bytes clears the picture.
            Vm.SetPicture(null, null);
        }

        private void Result_Click(object sender, RoutedEventArgs e)
        {
            // The clicked result comes from the button's DataContext, which is its templated item.
            // Any other context is ignored.
            if (((FrameworkElement)sender).DataContext is LeadResultVm lSlot)
            {
                Vm.ClickResult(lSlot);
            }
        }

        private void StepBack_Click(object sender, RoutedEventArgs e)
        {
            Vm.StepBack();
        }

        private void ToggleScript_Click(object sender, RoutedEventArgs e)
        {
            Vm.CallScriptCollapsed = !Vm.CallScriptCollapsed;
        }

        private void ResultsHint_Click(object sender, RoutedEventArgs e)
        {
            Vm.ShowWhatIsMissing();
        }

        /// <summary>
        /// Zet het ontbrekende verplichte veld in beeld en opent de keuzelijst.
        /// </summary>
        private void FocusMissing(string aKey)
        {
            // Only four keys map to combo boxes, and any other key returns without doing anything.
            ComboBox lField = aKey == "source" ? cmbSource
                            : aKey == "subsource" ? cmbSubSource
                            : aKey == "planemployee" ? cmbPlanEmployee
                            : aKey == "plantime" ? cmbPlanTime
                            : null;
            if (lField == null)
            {
                return;
            }
            // Queuing at Input priority runs these steps after work already waiting at higher
            // priorities, such as pending layout and rendering. By then the field can be scrolled
            // into view, focused and opened.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() =>
            {
                lField.BringIntoView();
                lField.Focus();
                lField.IsDropDownOpen = true;
            }));
        }

        private void AddReferralEntry_Click(object sender, RoutedEventArgs e)
        {
            Vm.AddReferralEntry();
        }

        private void RemoveReferralEntry_Click(object sender, RoutedEventArgs e)
        {
            // Only clicks whose DataContext is a referral entry remove anything.
            if (((FrameworkElement)sender).DataContext is LeadReferralEntry lEntry)
            {
                Vm.RemoveReferralEntry(lEntry);
            }
        }

        private void Member_Click(object sender, RoutedEventArgs e)
        {
            Vm.MemberButton();
        }

        /// <summary>
        /// Koppeling met het lid ongedaan maken.
        /// </summary>
        private void UnlinkMember_Click(object sender, RoutedEventArgs e)
        {
            Vm.UnlinkMember();
        }

        /// <summary>
        /// Lead aan een lid koppelen.
        /// </summary>
        private void LinkMember_Click(object sender, RoutedEventArgs e)
        {
            Vm.LinkMember();
        }

        /// <summary>
        /// De vier tabbladen — enkel het gekozen lijstje toont.
        /// </summary>
        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while the XAML is still loading, before the grids exist. The null
            // check skips that early call.
            if (gridHistory == null)
            {
                return;
            }
            gridHistory.Visibility = tabHistory.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            gridReferrals.Visibility = tabReferrals.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            gridMails.Visibility = tabMails.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            gridAgenda.Visibility = tabAgenda.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            // The mail toolbar is shown and hidden together with the mail list.
            mailBar.Visibility = gridMails.Visibility;
        }

        /// <summary>
        /// De lijstjes opnieuw inladen.
        /// </summary>
        private async void MailRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The refresh icon spins for as long as the tab lists are reloading.
            await RefreshSpin.Around(icoMailRefresh, Vm.LoadTabsAsync);
        }

        /// <summary>
        /// Klik op een doorverwijzing opent die verkoop.
        /// </summary>
        private void Referral_Click(object sender, MouseButtonEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is LeadReferralRow lRow)
            {
                // Opens the clicked sale and passes the ids of all listed referrals, in list
                // order, so the opened lead can browse them.
                OpenLead?.Invoke(lRow.SaleId, Vm.Referrals.Select(x => x.SaleId).ToList());
            }
        }

        /// <summary>
        /// Dubbelklik op een agendapost opent die — enkel op een rij zelf.
        /// </summary>
        private void Agenda_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The double-click acts only when it lands inside an agenda row. Clicks on headers or
            // empty space find no row container, stay unhandled and open nothing.
            if (!(e.OriginalSource is DependencyObject lSource))
            {
                return;
            }
            if (ItemsControl.ContainerFromElement(gridAgenda, lSource) is DataGridRow lContainer && lContainer.Item is LeadAgendaRow lRow)
            {
                e.Handled = true;
                Vm.OpenAgendaRow(lRow);
            }
        }

        private void RemoveReferral_Click(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is LeadReferralRow lRow)
            {
                Vm.RemoveReferral(lRow);
                // After a removal, the host is told the referrals changed, just as after an add.
                ReferralsChanged?.Invoke();
            }
        }

        private void Mail_Open_Click(object sender, MouseButtonEventArgs e)
        {
            // Rows with a negative message id cannot be opened, and their clicks are left
            // unhandled.
            if (!(((FrameworkElement)sender).DataContext is LeadMailRow lRow) || lRow.MessageId < 0)
            {
                return;
            }
            // Any row that gets past the check marks the click handled, even when type 2 rows then
            // open nothing.
            e.Handled = true;
            if (lRow.MailBoxType == 2)
            {
                return;
            }

            // Type 3 rows load an OutboxItem. A business-layer error shows its error code, and any
            // other error shows its message.
            if (lRow.MailBoxType == 3)
            {
                OutboxItem lOut;
                try
                {
                    lOut = new OutboxItem(_user, lRow.MessageId);
                }
                catch (BLException lBle)
                {
                    MessageDialog.Warn(Owner, lBle.ErrorCode.ToString());
                    return;
                }
                catch (Exception lEx)
                {
                    MessageDialog.Warn(Owner, lEx.Message);
                    return;
                }
                MessageWindow lWinOut = MessageWindow.ForOutboxItem(lOut);
                lWinOut.Owner = Owner;
                lWinOut.ShowDialog();
                return;
            }

            // All other types load as SentItem. Only this window can ask for a resend.
            SentItem lMail;
            try
            {
                lMail = new SentItem(_user, lRow.MessageId);
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(Owner, lEx.Message);
                return;
            }
            MessageWindow lWin = MessageWindow.ForSentItem(lMail);
            lWin.Owner = Owner;
            if (lWin.ShowDialog() == true && lWin.ResendRequested)
            {
                // Recipients containing "@" return here. Only the other recipients, the SMS path,
                // are queued again below.
                if ((lMail.RecipientAddress ?? string.Empty).Contains("@"))
                {
                    // Mails worden hier niet opnieuw verstuurd.
                    return;
                }
                // Tekst zoals in het scherm, ook na een wijziging.
                string lText = lWin.BodyText;
                // Numbers are split on ';', trimmed, and blanks are dropped; for example, "a ; ;b"
                // becomes ["a","b"].
                List<string> lNumbers = (lWin.ToText ?? string.Empty).Split(';').Select(a => a.Trim()).Where(a => a.Length > 0).ToList();
                // The club id is read on the UI thread, before the background task starts, so the
                // task never touches the view model.
                int lClubId = Vm.WorkClubId;

                // The task is started and not awaited. Each number is queued on its own, and a
                // failure for one number is logged while the loop goes on with the rest.
                System.Threading.Tasks.Task.Run(() =>
                {
                    foreach (string lNumber in lNumbers)
                    {
                        try
                        {
                            _user.OutboxFactory.QueueMessage(
                                lText,
                                lNumber,
                                lClubId,
                                string.Empty,
                                true,
                                0,
                                0,
                                null,
                                null,
                                false,
                                null,
                                false,
                                true);
                        }
                        catch (Exception lEx)
                        {
                            DebugLog.Warn("lead: opnieuw versturen: " + lEx, "Messages");
                        }
                    }
                });
            }
        }
    }
}
