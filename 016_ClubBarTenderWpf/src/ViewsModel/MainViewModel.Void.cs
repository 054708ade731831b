/*
 * Reverses recorded bar transactions (sales, subscription sales, reservation payments and member
 * credit entries) and exposes the commands the main window binds to. UndoItem looks up the row for
 * a sequence number and sends it down one of four undo paths: a credit entry, a subscription sale,
 * a reservation sale, or a plain sale. Each path deletes the record, reverses the member balance,
 * money or stock effect, and refreshes the today list and sales totals. They share mMember, the
 * member on screen, which is rebuilt or refreshed when its credit changes. They also share
 * SelectedPage, whose hosted control's view model is reached through its DataContext. Command
 * properties are created on first access and cached in backing fields; several of them also close
 * the operation-button flyout after running.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Views.Tables;
using Club_BarTender_Wpf.ViewsModel.Tables;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.SmartCard;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel
    {
        /// <summary>
        /// Undoes one transaction. With aCreditSequenceNo of -1, aSequenceNo is a credit entry.
        /// Otherwise it is a sale row, and a positive aCreditSequenceNo names a credit entry to
        /// reverse with that sale; the default 0 reverses no credit. The undo button is disabled
        /// once no recent transaction remains for this point of sale and club.
        /// </summary>
        public void UndoItem(int aSequenceNo, int aCreditSequenceNo = 0)
        {
            try
            {
                // With no database connection the method returns at once and changes nothing.
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                // -1 is a marker for the credit-entry path, so the sale-row lookup below is
                // skipped entirely.
                if (aCreditSequenceNo == -1)
                {
                    STMEMBERCREDITDataTable vMemberCreditTable = ConnectedUser.TableAdapters.MemberCreditTableAdapter.GetDataBySequenceNo(aSequenceNo);
                    // Zero matches or duplicates both count as "not found" and leave everything
                    // untouched.
                    if (vMemberCreditTable.Rows.Count != 1)
                    {
                        return;
                    }
                    STMEMBERCREDITRow vPayRow = vMemberCreditTable.Rows[0] as STMEMBERCREDITRow;
                    // The credit row was read above, so its amount and member stay available after
                    // the row is deleted. Example: an entry of 20 for member 7 leads to
                    // RaiseCredit(-20, 7), the negated amount of the deleted entry.
                    ConnectedUser.TableAdapters.MemberCreditTableAdapter.DeleteCredit(aSequenceNo);
                    ConnectedUser.TableAdapters.MemberTableAdapter.RaiseCredit(-1 * vPayRow.amount, vPayRow.member_id);

                    RefreshToday();

                    // Only when the affected member is the one on screen is the object rebuilt
                    // from the database, so that SetCredit shows the new balance.
                    if (mMember != null && mMember.MemberId == vPayRow.member_id)
                    {
                        mMember = new Member(ConnectedUser, vPayRow.member_id, true, 0);
                        SetCredit();
                    }
                    return;
                }

                // Otherwise the sequence number is looked up as a sale row. Exactly one row must
                // match, otherwise nothing more is done.
                STMEMBERPOSDataTable vMemberPosTable = ConnectedUser.TableAdapters.MemberPosTableAdapter.GetDataBySequenceNo(aSequenceNo);
                if (vMemberPosTable.Rows.Count != 1)
                {
                    return;
                }

                STMEMBERPOSRow vMemberPosRow = vMemberPosTable.Rows[0] as STMEMBERPOSRow;

                // Subscription sales take their own path. The credit sequence comes from the row
                // itself, not from aCreditSequenceNo. When the row has none, the default 0 is used
                // and no credit is reversed.
                if (!vMemberPosRow.Issub_pay_sequenceNull() && vMemberPosRow.sub_pay_sequence > 0)
                {
                    if (!vMemberPosRow.Iscredit_sequence_noNull())
                    {
                        // The row's pos_sequence_id is passed on, and UndoSubscriptionItem loads
                        // the row again by that id.
                        UndoSubscriptionItem(vMemberPosRow.pos_sequence_id, vMemberPosRow.sub_pay_sequence, vMemberPosRow.credit_sequence_no);
                    }
                    else
                    {
                        UndoSubscriptionItem(vMemberPosRow.pos_sequence_id, vMemberPosRow.sub_pay_sequence);
                    }
                    return;
                }

                // A sale linked to a reservation is undone through the reservation, and
                // TorveNo is told it is unpaid. Stock and credit are left to that path, so the
                // method returns here.
                if (!vMemberPosRow.Isset_sequence_noNull() && vMemberPosRow.set_sequence_no > 0)
                {
                    Reservation vReservation = new Reservation(ConnectedUser, vMemberPosRow.set_sequence_no, null);
                    // The sale's own sequence number tells the reservation which payment to undo.
                    vReservation.UndoPayment(aSequenceNo);
                    SendMessageToTorveNo(string.Format("RESERVATION UNPAID {0}", vMemberPosRow.set_sequence_no));
                    return;
                }

                // Plain sale path: the sale row is deleted first. Its values stay in vMemberPosRow
                // for the credit and stock steps that follow.
                ConnectedUser.TableAdapters.MemberPosTableAdapter.DeletePositem(aSequenceNo);

                if (aCreditSequenceNo > 0)
                {
                    // The sale amount is passed as it stands, so a sale of 4.50 paid from credit
                    // for member 7 becomes RaiseCredit(4.50, 7) inside UndoCredit.
                    UndoCredit(aCreditSequenceNo, vMemberPosRow.amount, vMemberPosRow.member_id);
                }
                // An item_id of 0 or less marks a sale with no stock item behind it, and stock is
                // not touched.
                if (vMemberPosRow.item_id > 0)
                {
                    PosItem vPosItem = ConnectedUser.PosItems.FindById(vMemberPosRow.item_id);
                    // The quantity is negated before being subtracted. Undoing a sale of 3 calls
                    // SubstractStock(-3, club), which takes away minus three.
                    vPosItem.SubstractStock(-1 * vMemberPosRow.quantity, Club.Id);
                    // The table view refreshes this item only when a table view model exists.
                    MainTableViewModel?.RefreshFromDB(vPosItem.Id);
                }

                // The latest transaction for the selected point of sale and club is queried again
                // after the undo. An empty result disables the undo button; this code never
                // re-enables it.
                vMemberPosTable = ConnectedUser.PaymentFactory.GetDataByLatestTransaction(SelectedPosPoint.Id, Club.Id);
                if (vMemberPosTable.Rows.Count == 0)
                {
                    IsUnoButtonEnabled = false;
                }

                // Sales totals are recalculated for the reservation-free paths only; the
                // reservation path returned earlier.
                SetSalesToday();
            }
            catch (Exception e)
            {
                // Any failure is passed to the shared handler with the method name, so the method
                // never throws to its caller.
                HandleGeneralError(e, "UndoItem");
            }
        }

        /// <summary>
        /// Reloads today's data only when the current page hosts a TableOrderUserControl whose
        /// DataContext is a TableOrderViewmodel. Any other page, or a missing page or content,
        /// makes this a no-op.
        /// </summary>
        public void RefreshToday()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                if (SelectedPage != null && SelectedPage.Content != null)
                {
                    TableOrderUserControl vLocalTodayControl = SelectedPage.Content as TableOrderUserControl;
                    if (vLocalTodayControl != null)
                    {
                        TableOrderViewmodel vLocalViewModel = vLocalTodayControl.DataContext as TableOrderViewmodel;

                        if (vLocalViewModel != null)
                        {
                            vLocalViewModel.SetTodayData();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "RefreshToday");
            }
        }


        /// <summary>
        /// Deletes credit entry aCreditSequenceNo and calls RaiseCredit with aAmount unchanged. The
        /// caller supplies the sign; UndoItem passes the positive sale amount. Unlike the
        /// credit-entry path in UndoItem, the on-screen member is refreshed in place with
        /// RefreshCredit rather than rebuilt.
        /// </summary>
        public void UndoCredit(int aCreditSequenceNo, decimal aAmount, int aMemberId)
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                // The action time is stamped before any database work.
                mLastActionTimeStamp = DateTime.Now;

                ConnectedUser.TableAdapters.MemberCreditTableAdapter.DeleteCredit(aCreditSequenceNo);
                ConnectedUser.TableAdapters.MemberTableAdapter.RaiseCredit(aAmount, aMemberId);

                if (mMember != null && mMember.MemberId == aMemberId)
                {
                    mMember.RefreshCredit();
                    SetCredit();
                }

                RefreshToday();

                // Keyboard focus goes back to the member id box once the undo finishes.
                IsMemberIdTextBoxFocused = true;
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "UndoCredit");
            }
        }

        /// <summary>
        /// Reverses a subscription sale. The sale row is reloaded, deleted, and its credit is
        /// optionally reversed. A negative money entry is then booked against aPaySequenceNo. Stock
        /// is never touched on this path. Passing aCreditSequenceNo as 0 or below leaves the
        /// member's credit as it is.
        /// </summary>
        public void UndoSubscriptionItem(int aPosSequenceNo, int aPaySequenceNo, int aCreditSequenceNo = 0)
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                mLastActionTimeStamp = DateTime.Now;
                STMEMBERPOSDataTable vMemberPosTable = ConnectedUser.TableAdapters.MemberPosTableAdapter.GetDataBySequenceNo(aPosSequenceNo);
                // As in UndoItem, anything other than exactly one row ends the method with no
                // change.
                if (vMemberPosTable.Rows.Count != 1)
                {
                    return;
                }

                // The row is read before DeletePositem so that its amount and member_id can still
                // be used. A direct cast is used here, so a wrong row type throws and reaches the
                // catch block below.
                STMEMBERPOSRow vMemberPosRow = (STMEMBERPOSRow)vMemberPosTable.Rows[0];

                ConnectedUser.TableAdapters.MemberPosTableAdapter.DeletePositem(aPosSequenceNo);
                // The credit reversal mirrors the credit-entry path of UndoItem, but with the
                // positive sale amount. The on-screen member is rebuilt only when it is the one
                // affected.
                if (aCreditSequenceNo > 0)
                {
                    ConnectedUser.TableAdapters.MemberCreditTableAdapter.DeleteCredit(aCreditSequenceNo);
                    ConnectedUser.TableAdapters.MemberTableAdapter.RaiseCredit(vMemberPosRow.amount, vMemberPosRow.member_id);

                    if (mMember != null && mMember.MemberId == vMemberPosRow.member_id)
                    {
                        mMember = new Member(ConnectedUser, vMemberPosRow.member_id, true, 0);
                        SetCredit();
                    }
                }

                // The negated amount balances the subscription payment. A sale of 30 books
                // InsertMoney(-30, aPaySequenceNo).
                ConnectedUser.TableAdapters.MemberPayTableAdapter.InsertMoney(-1 * vMemberPosRow.amount, aPaySequenceNo);

                SetSalesToday();

                // The subscription list reloads only when it is on screen and belongs to the
                // member whose sale was undone. Otherwise it would show another member's data.
                if (mMember != null && vMemberPosRow.member_id == mMember.MemberId && SelectedPage != null && SelectedPage.Content != null)
                {
                    SubscriptionUserControl vUserControl = SelectedPage.Content as SubscriptionUserControl;
                    if (vUserControl != null)
                    {
                        SubscriptionViewModel vSelectedViewModel = vUserControl.DataContext as SubscriptionViewModel;
                        if (vSelectedViewModel != null)
                        {
                            vSelectedViewModel.SetSubscriptionData();
                        }
                    }
                }
                // Same rule as in UndoItem: with no latest transaction left for this point of sale
                // and club, the undo button is disabled.
                vMemberPosTable = ConnectedUser.PaymentFactory.GetDataByLatestTransaction(SelectedPosPoint.Id, Club.Id);
                if (vMemberPosTable.Rows.Count == 0)
                {
                    IsUnoButtonEnabled = false;
                }
                IsMemberIdTextBoxFocused = true;
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "UndoSubscriptionItem");
            }
        }

        #region set status data
        /// <summary>
        /// Shows the current member's credit. With no member the label is blanked and the timer is
        /// left alone. Otherwise dispatcherTimer is stopped while the calculation page and the
        /// label are updated, then restarted.
        /// </summary>
        public void SetCredit()
        {
            try
            {
                if (mMember == null)
                {
                    lblCredit = string.Empty;
                    return;
                }
                dispatcherTimer.Stop();
                CalculationPageViewModel?.setCredit();
                // The credit is formatted through the connected user's currency rounding rather
                // than a plain ToString.
                lblCredit = ConnectedUser.RoundMoneyCurrency(mMember.Credit);

                dispatcherTimer.Start();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetCredit");
            }
        }
        #endregion

        #region Application Menu
        /// <summary>
        /// Selects the first row of whatever list the page shows. With an option menu selected, the
        /// stock list is tried first and the table order list only if the page is not a stock
        /// control. Otherwise the check-in-today list is targeted. Each step quietly does nothing
        /// when the control or its DataContext is of another type.
        /// </summary>
        private void UpButton()
        {
            try
            {
                if (selectedOptionMenu != null && SelectedPage != null)
                {
                    StockUserControl vStockControl = SelectedPage.Content as StockUserControl;
                    if (vStockControl != null)
                    {
                        StockViewModel vOptionViewModel = vStockControl.DataContext as StockViewModel;
                        if (vOptionViewModel != null)
                        {
                            vOptionViewModel.SelectFirstRow();
                        }
                    }
                    else
                    {
                        TableOrderUserControl vLocalTodayControl = SelectedPage.Content as TableOrderUserControl;
                        if (vLocalTodayControl != null)
                        {
                            TableOrderViewmodel vTodayViewModel = vLocalTodayControl.DataContext as TableOrderViewmodel;

                            if (vTodayViewModel != null)
                            {
                                vTodayViewModel.SelectFirstRow();
                            }
                        }
                    }
                }
                else
                {
                    CheckInTodayListPage vTodayCheckInControl = SelectedPage.Content as CheckInTodayListPage;
                    if (vTodayCheckInControl != null)
                    {
                        CheckInTodayListViewModel vCheckInTodayViewModel = vTodayCheckInControl.DataContext as CheckInTodayListViewModel;

                        if (vCheckInTodayViewModel != null)
                        {
                            vCheckInTodayViewModel.SelectFirstRow();
                        }
                    }
                }
                // Focus goes back to the member id box whichever list was moved.
                IsMemberIdTextBoxFocused = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "UpButton");
            }
        }
        /// <summary>
        /// Mirror of UpButton that selects the last row instead of the first, following the same
        /// order of page checks.
        /// </summary>
        private void DownButton()
        {
            try
            {
                if (selectedOptionMenu != null && SelectedPage != null)
                {
                    StockUserControl vStockControl = SelectedPage.Content as StockUserControl;

                    if (vStockControl != null)
                    {
                        StockViewModel vOptionViewModel = vStockControl.DataContext as StockViewModel;

                        if (vOptionViewModel != null)
                        {
                            vOptionViewModel.SelectLastRow();
                        }
                    }
                    else
                    {
                        TableOrderUserControl vLocalTodayControl = SelectedPage.Content as TableOrderUserControl;

                        if (vLocalTodayControl != null)
                        {
                            TableOrderViewmodel vTodayViewModel = vLocalTodayControl.DataContext as TableOrderViewmodel;

                            if (vTodayViewModel != null)
                            {
                                vTodayViewModel.SelectLastRow();
                            }
                        }
                    }
                }
                else
                {
                    CheckInTodayListPage vTodayCheckInControl = SelectedPage.Content as CheckInTodayListPage;
                    if (vTodayCheckInControl != null)
                    {
                        CheckInTodayListViewModel vCheckInTodayViewModel = vTodayCheckInControl.DataContext as CheckInTodayListViewModel;

                        if (vCheckInTodayViewModel != null)
                        {
                            vCheckInTodayViewModel.SelectLastRow();
                        }
                    }
                }

                IsMemberIdTextBoxFocused = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "DownButton");
            }
        }

        /// <summary>
        /// Change notification is raised on every set, even when the value is unchanged.
        /// </summary>
        public string SelectedPaymentFilter
        {
            get { return _SelectedPaymentFilter; }
            set
            {
                _SelectedPaymentFilter = value;
                OnPropertyChanged("SelectedPaymentFilter");
            }
        }


        public string SelectedEmployeeFilter
        {
            get { return _SelectedEmployeeFilter; }
            set
            {
                _SelectedEmployeeFilter = value;
                OnPropertyChanged("SelectedEmployeeFilter");
            }
        }

        /// <summary>
        /// Opens a filter menu under the clicked button. By default the menu lists employee names;
        /// with IsPaymentFilter it lists payment types. It opens only when an option menu is
        /// selected, the parameter is a Button, the page is a table order control, and that view
        /// model's SelectedTab is 1.
        /// </summary>
        private void FilterTodayData(object param, bool IsPaymentFilter = false)
        {
            try
            {
                if (selectedOptionMenu != null && SelectedPage != null)
                {
                    var vFilterButton = param as Button;

                    if (vFilterButton != null)
                    {
                        TableOrderUserControl vLocalTodayControl = SelectedPage.Content as TableOrderUserControl;

                        if (vLocalTodayControl != null)
                        {
                            TableOrderViewmodel vTodayViewModel = vLocalTodayControl.DataContext as TableOrderViewmodel;

                            if (vTodayViewModel != null)
                            {
                                if (!IsPaymentFilter)
                                {
                                    // On any tab other than 1, the click does nothing.
                                    if (vTodayViewModel.SelectedTab == 1)
                                    {
                                        // The menu is built fresh on each click and replaces the
                                        // button's existing ContextMenu. A null result leaves the
                                        // old menu closed.
                                        ContextMenu vMenu = vTodayViewModel.SetEmployeeNameList();
                                        if (vMenu != null)
                                        {
                                            vFilterButton.ContextMenu = vMenu;
                                            // Placement target and mode are set before IsOpen, so
                                            // the menu appears directly below the button.
                                            vFilterButton.ContextMenu.PlacementTarget = vFilterButton;
                                            vFilterButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                                            vFilterButton.ContextMenu.IsOpen = true;
                                        }
                                    }
                                }
                                else
                                {
                                    if (vTodayViewModel.SelectedTab == 1)
                                    {
                                        ContextMenu vMenu = vTodayViewModel.GetPaymentList();
                                        if (vMenu != null)
                                        {
                                            vFilterButton.ContextMenu = vMenu;
                                            vFilterButton.ContextMenu.PlacementTarget = vFilterButton;
                                            vFilterButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                                            vFilterButton.ContextMenu.IsOpen = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "FilterTodayData");
            }
        }
        #endregion

        #region Menu Bar
        public ICommand LoginButtonCommand
        {
            get
            {
                // The command is created on first access and then reused; the true argument is
                // passed unchanged to every CommandHandler in this file.
                return loginButtonCommand ?? (loginButtonCommand = new CommandHandler(param => LogInButton(param), true));
            }
        }
        /// <summary>
        /// Needs a logged-in employee. It opens the ContextMenu the button already carries, below
        /// the button. A button without a menu, or a parameter that is not a Button, does nothing.
        /// </summary>
        private void LogInButton(object parameter)
        {
            try
            {
                if (CurrentEmployee == null)
                {
                    return;
                }
                var vButton = parameter as Button;
                if (vButton != null)
                {
                    if (vButton.ContextMenu != null)
                    {
                        vButton.ContextMenu.PlacementTarget = vButton;
                        vButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                        vButton.ContextMenu.IsOpen = true;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "LogInButton");
            }
        }
        /// <summary>
        /// Opens the employee login form in a popup window. Show is non-modal, so this returns at
        /// once, unlike the guest and subscription popups, which use ShowDialog.
        /// </summary>
        public void EmployeeLogin()
        {
            try
            {
                EmployeeLoginFormUserControl vEmployeeLoginFormUserControl = new EmployeeLoginFormUserControl();
                Window vEmployeeLoginWindow = CustomPopupWindow.Create(vEmployeeLoginFormUserControl, true);
                // The hosting window is stored in the control's Tag, giving the form a reference
                // to the window it sits in; the same pattern is used for every popup below.
                vEmployeeLoginFormUserControl.Tag = vEmployeeLoginWindow;
                vEmployeeLoginWindow.Show();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "EmployeeLogin");
            }
        }


        public ICommand ChangeThemeCommand
        {
            get
            {
                return _ChangeThemeCommand ?? (_ChangeThemeCommand = new CommandHandler(param => ChangeTheme(), true));
            }
        }



        public ICommand AddGuestCommand
        {
            get
            {
                // Opens the guest form modally; nothing runs after it closes.
                return _AddGuestCommand ?? (_AddGuestCommand = new CommandHandler(param =>
                {
                    GuestFormUserControl vGuestFormUserControl = new GuestFormUserControl();
                    Window vGuestWindow = CustomPopupWindow.Create(vGuestFormUserControl, true);
                    vGuestFormUserControl.Tag = vGuestWindow;
                    vGuestWindow.ShowDialog();
                }, true));
            }
        }
        public ICommand AddSubscriptionCommand
        {
            get
            {
                // Needs a current main view model with a member and a working connection, and
                // otherwise returns silently. The form's view model decides whether the popup
                // should open at all.
                return _AddSubscriptionCommand ?? (_AddSubscriptionCommand = new CommandHandler(param =>
                {
                    if (CurrentMainViewModel == null)
                    {
                        return;
                    }

                    if (CurrentMainViewModel.mMember == null)
                    {
                        return;
                    }

                    if (!TestConnection.TestSqlConnection())
                    {
                        return;
                    }

                    AddSubscriptionForm vAddSubscriptionForm = new AddSubscriptionForm(CurrentMainViewModel.mMember);
                    AddSubscriptionFormViewModel vViewModel = null;
                    if (vAddSubscriptionForm != null)
                    {
                        AddSubscriptionFormViewModel vModel = vAddSubscriptionForm.DataContext as AddSubscriptionFormViewModel;
                        if (vModel != null)
                        {
                            vViewModel = vModel;
                            // When the form says it should not open, the blur overlay is hidden
                            // and no window is created.
                            if (!vModel.OpenSubscriptionPopup)
                            {
                                BlurOverlayCache.Hide();
                                return;
                            }
                        }
                    }

                    Window vAddSubscriptionWindow = CustomPopupWindow.Create(vAddSubscriptionForm, true);
                    vAddSubscriptionForm.Tag = vAddSubscriptionWindow;
                    vAddSubscriptionWindow.ShowDialog();

                    // If the DataContext was not an AddSubscriptionFormViewModel, vViewModel stays
                    // null and the member is never reloaded. Otherwise a reload after OK makes the
                    // new subscription visible.
                    if (vViewModel != null && vViewModel.IsOkButtonPressed)
                    {
                        CurrentMainViewModel.mMember = new Member(ConnectedUser, CurrentMainViewModel.mMember.MemberId, true, 0);
                    }
                    vAddSubscriptionForm = null;
                    CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;
                }, true));
            }
        }

        public ICommand OpenAppConfigFlyoutPopupCommand
        {
            get
            {
                // Shows application info in a modal popup.
                return _OpenAppConfigFlyoutPopupCommand ?? (_OpenAppConfigFlyoutPopupCommand = new CommandHandler(param =>
                {
                    ApplicationInfoUserControl infoUserControl = new ApplicationInfoUserControl();
                    Window printer__Window = CustomPopupWindow.Create(infoUserControl, true);
                    infoUserControl.Tag = printer__Window;
                    printer__Window.ShowDialog();
                }, true));
            }
        }


        public ICommand OpenPosPointFlyoutPopupCommand
        {
            get
            {
                return _OpenPosPointFlyoutPopupCommand ?? (_OpenPosPointFlyoutPopupCommand = new CommandHandler(param =>
                {
                    // Only flips the bound flag; the flyout's visibility follows that property.
                    OpenPosPointFlyoutPopup = !OpenPosPointFlyoutPopup;
                }, true));
            }
        }



        public ICommand OpenClubsFlyoutPopupCommand
        {
            get
            {
                return _OpenClubsFlyoutPopupCommand ?? (_OpenClubsFlyoutPopupCommand = new CommandHandler(param => OpenClubFlyoutPopup = !OpenClubFlyoutPopup, true));
            }
        }


        public ICommand OpenLoginEmployeeFlyoutPopupCommand
        {
            get
            {
                // When the login button is enabled, the command toggles the login flyout. When it
                // is disabled, the employee login window opens directly.
                return _OpenLoginEmployeeFlyoutPopupCommand ?? (_OpenLoginEmployeeFlyoutPopupCommand = new CommandHandler(param =>
                {
                    if (IsLoginButtonEnabled)
                    {
                        OpenLoginFlyoutPopup = !OpenLoginFlyoutPopup;
                    }
                    else
                    {
                        EmployeeLogin();
                    }

                }, true));
            }
        }
        #endregion

        #region Application Menu
        public ICommand CloseCommand
        {
            get
            {
                // Calls Shutdown on the application, then OnClosing.
                return closeCommand ?? (closeCommand = new CommandHandler(param =>
               {
                   Application.Current.Shutdown();
                   OnClosing();
               }, true));
            }
        }

        public ICommand MaximizeCommand
        {
            get
            {
                // Toggles between borderless and bordered mode. From None it switches to
                // ThreeDBorderWindow and shows the taskbar; from any other style it switches to
                // None and hides the taskbar.
                return maximizeCommand ?? (maximizeCommand = new CommandHandler(param =>
                {
                    if (CurrentWindowStyle == WindowStyle.None)
                    {
                        CurrentWindowStyle = WindowStyle.ThreeDBorderWindow;
                        HideTheTaskBar(false);
                    }
                    else
                    {
                        CurrentWindowStyle = WindowStyle.None;
                        HideTheTaskBar(true);
                    }
                }, true));
            }
        }

        public ICommand DisplayAndInputSettingsCommand
        {
            get
            {
                return displayAndInputSettingsCommand ?? (displayAndInputSettingsCommand = new CommandHandler(param => OpenDisplayAndInputSettingsFlyoutPopup = !OpenDisplayAndInputSettingsFlyoutPopup, true));
            }
        }

        public ICommand LockCommand
        {
            get
            {
                // IsLock is set to false before LockApplication runs.
                return lockCommand ?? (lockCommand = new CommandHandler(param =>
                {
                    IsLock = false;
                    LockApplication();
                }, true));
            }
        }
        public ICommand ConnectCommand
        {
            get
            {
                return connectCommand ?? (connectCommand = new CommandHandler(param => Connect(), true));
            }
        }
        public ICommand OpenCheckInMembers
        {
            get
            {
                // A new CheckInTodayListPage is created and navigated to on each invocation.
                return openCheckInMembers ?? (openCheckInMembers = new CommandHandler(param =>
                {
                    SelectedPage.Navigate(new CheckInTodayListPage());
                }, true));
            }
        }
        public ICommand MemberBackButtonCommand
        {
            get
            {
                return memberBackButtonCommand ?? (memberBackButtonCommand = new CommandHandler(param => MemberBackButton(), true));
            }
        }

        /// <summary>
        /// A first press clears any typed member id. With the box already empty, it goes back to
        /// the last member used when the default member is on screen, and to the default member
        /// otherwise.
        /// </summary>
        private void MemberBackButton()
        {
            try
            {
                mLastActionTimeStamp = DateTime.Now;
                if (string.IsNullOrWhiteSpace(MemberId))
                {
                    // The default member comes from the parameter bar_default_member_id. Example:
                    // parameter 1, member 1 shown, last used 42 gives CheckIn("42", false, false,
                    // true). A non-numeric parameter fails TryParse and leads to SetMemberDefault.
                    if (mMember != null &&
                        int.TryParse(GetParameterValue("bar_default_member_id"), out int vParameterDefaultMemberId) &&
                        mMember.MemberId == vParameterDefaultMemberId)
                    {
                        CheckIn(Convert.ToString(mLastMemberIdUsed), false, false, true);
                    }
                    else
                    {
                        SetMemberDefault();
                    }
                }
                else
                {
                    MemberId = string.Empty;
                }
                // The back button text is updated after any of these branches.
                SetBackButtonText();
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "MemberBackButton");
            }
        }
        #endregion

        #region Current Balance
        public ICommand ClubBalanceCommand
        {
            get
            {
                // The balance, cash and gift card commands below pass the command parameter on
                // only where the target method takes one.
                return clubBalanceCommand ?? (clubBalanceCommand = new CommandHandler(param => ClubBalace(param), true));
            }
        }
        public ICommand StartBalanceCommand
        {
            get
            {
                return startBalanceCommand ?? (startBalanceCommand = new CommandHandler(param => StartBalance(), true));
            }
        }
        public ICommand EndBalanceCommand
        {
            get
            {
                return endBalanceCommand ?? (endBalanceCommand = new CommandHandler(param => EndBalance(), true));
            }
        }
        public ICommand CaseInOutCommand
        {
            get
            {
                return caseInOutCommand ?? (caseInOutCommand = new CommandHandler(param => CaseInOut(param), true));
            }
        }
        public ICommand CaseInCommand
        {
            get
            {
                return caseInCommand ?? (caseInCommand = new CommandHandler(param => CaseIn(), true));
            }
        }
        public ICommand CaseOutCommand
        {
            get
            {
                return caseOutCommand ?? (caseOutCommand = new CommandHandler(param => CaseOut(), true));
            }
        }
        public ICommand AddGiftCardCommand
        {
            get
            {
                return addGiftCardCommand ?? (addGiftCardCommand = new CommandHandler(param => AddGiftCard(), true));
            }
        }
        public ICommand UseGiftCardCommand
        {
            get
            {
                return useGiftCardCommand ?? (useGiftCardCommand = new CommandHandler(param => UseGiftcard(), true));
            }
        }
        public ICommand GiftCardCommand
        {
            get
            {
                return giftCardCommand ?? (giftCardCommand = new CommandHandler(param => Giftcard(param), true));
            }
        }
        public ICommand OpenDrawerCommand
        {
            get
            {
                return openDrawerCommand ?? (openDrawerCommand = new CommandHandler(param =>
                {
                    // The drawer opens first, then the operation flyout closes if the main window
                    // is set.
                    OpenDrawer(); lMainWindow?.CloseOperationButtonFlyout();
                }, true));
            }
        }
        #endregion

        #region command bar
        public ICommand PayWithCreditCommand
        {
            get
            {
                return payWithCreditCommand ?? (payWithCreditCommand = new CommandHandler(param =>
                {
                    // Credit payment runs only when CheckSelectedMemeberAndCart accepts the
                    // parameter.
                    if (CheckSelectedMemeberAndCart(param))
                        PayItemsWithCredit();
                }, true));
            }
        }
        public ICommand SendToTableCommand
        {
            get
            {
                return sendToTableCommand ?? (sendToTableCommand = new CommandHandler(param =>
                {
                    SendToTable();
                    lMainWindow?.CloseOperationButtonFlyout();
                }, true));
            }
        }
        public ICommand PrintTicketCommand
        {
            get
            {
                // Printing goes through CurrentMainViewModel and does nothing when that is null.
                return printTicketCommand ?? (printTicketCommand = new CommandHandler(param => CurrentMainViewModel?.CheckPrintTicket(param), true));
            }
        }

        public ICommand PrintLastTicketCommand
        {
            get
            {
                return printLastTicketCommand ?? (printLastTicketCommand = new CommandHandler(param =>
                {
                    RePrintTicket();
                    lMainWindow?.CloseOperationButtonFlyout();
                }, true));
            }
        }

        public ICommand PrintDayTicketCommand
        {
            get
            {
                return printDayTicketCommand ?? (printDayTicketCommand = new CommandHandler(param =>
                {
                    PrintDayState();
                    lMainWindow?.CloseOperationButtonFlyout();
                }, true));
            }
        }
        public ICommand SetTicketTicketCommand
        {
            get
            {
                return setTicketTicketCommand ?? (setTicketTicketCommand = new CommandHandler(param =>
                {
                    // Flips printing on or off and swaps the button icon to match. The new state
                    // is stored in the client settings.
                    mPrintEnabled = !mPrintEnabled;
                    PrintButtonImageSource = mPrintEnabled ? new BitmapImage(new Uri("pack://application:,,,/Resources/printer_white.png", UriKind.Absolute)) : new BitmapImage(new Uri("pack://application:,,,/Resources/print.png", UriKind.Absolute));
                    ClubLogon.ClientSettings.BartenderPrint = mPrintEnabled;
                }, true));
            }
        }
        public ICommand UndoCommand
        {
            get
            {
                return undoCommand ?? (undoCommand = new CommandHandler(param =>
                {
                    // Undo runs before the flyout closes, as with the other flyout buttons.
                    Undo();
                    lMainWindow?.CloseOperationButtonFlyout();
                }, true));
            }
        }

        public ICommand UpCommand
        {
            get
            {
                return upCommand ?? (upCommand = new CommandHandler(param =>
                {
                    UpButton();
                    lMainWindow?.CloseOperationButtonFlyout();
                }, true));
            }
        }

        public ICommand DownCommand
        {
            get
            {
                return downCommand ?? (downCommand = new CommandHandler(param =>
                {
                    DownButton();
                    lMainWindow?.CloseOperationButtonFlyout();
                }, true));
            }
        }
        public ICommand NameFilterCommand
        {
            get
            {
                // The name filter and the payment filter share FilterTodayData; only the flag
                // differs.
                return nameFilterCommand ?? (nameFilterCommand = new CommandHandler(param => FilterTodayData(param), true));
            }
        }
        public ICommand PaymentFilterCommand
        {
            get
            {
                return paymentFilterCommand ?? (paymentFilterCommand = new CommandHandler(param => FilterTodayData(param, true), true));
            }
        }
        #endregion

        #region Information Popup
        public ICommand CloseInformationUI
        {
            get
            {
                return closeInformationUI ?? (closeInformationUI = new CommandHandler(param =>
                {
                    // Hides the information text by collapsing it.
                    LastTextVisibility = Visibility.Collapsed;
                }, true));
            }
        }
        public ICommand AddCredit
        {
            get
            {
                return addCredit ?? (addCredit = new CommandHandler(param =>
                {
                    // The click is forwarded to AddCreditButtonClick with the parameter ignored.
                    AddCreditButtonClick();
                }, true));
            }
        }
        #endregion
    }
}
