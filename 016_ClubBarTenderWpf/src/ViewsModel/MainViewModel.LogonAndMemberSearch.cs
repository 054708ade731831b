/*
 * Runs the main bar screen's logon, timed housekeeping, day-balance check, option menu and member
 * check-in. OpenLogonScreen builds the logon dialog from the command line and blocks on it. When
 * it reports completion, ClubLogon_DoneEvent copies the connected user onto the App and runs
 * ConnectCommand on a worker thread. Closing the dialog with no user closes every open window.
 * Typing in the check-in box searches members by name, and the check-in command matches POS
 * barcodes before checking the member in. Much of this reads and writes the same view-model state,
 * such as SelectedPosPoint, ConnectedUser, Club and the Loading flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Club_BarTender_Wpf.Models;
using System.Runtime.CompilerServices;
using Club_BarTender_Wpf.Customs;
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Helpers;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.Models;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
        #region Method

        /// <summary>
        /// Checks whether the selected POS point's day balance is in order and shows what is wrong.
        /// With showOnlyInfo true the text goes to the information bar, otherwise to a modal popup.
        /// The balance type decides the result: Warning always returns true after warning,
        /// Mandatory returns false unless an open balance started today exists, and any other type
        /// returns true. A caught exception gives false.
        /// </summary>
        private bool SetCheckBalance(bool showOnlyInfo = false)
        {
            try
            {
                // Reused for two queries: first rows found by start date, then rows with no end
                // date.
                STBALANCEDataTable balances;
                if (SelectedPosPoint.BalanceType == Drabezo.TorveNo.BusinessLayer.Balance.BalanceType.Warning)
                {
                    // In Warning mode selling is allowed whatever is found, so the flag is set
                    // before any check.
                    mBalanceChecked = true;
                    balances = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByStartDate(DateTime.Today, DateTime.Today.AddDays(1), SelectedPosPoint.Id, Club.Id);
                    if (balances.Rows.Count > 0)
                    {
                        foreach (STBALANCERow balancerow in balances)
                        {
                            // A row that did not start today and still has no end date is an
                            // earlier day close that was never finished.
                            if ((balancerow.start_date.Date != DateTime.Today) && balancerow.Isend_dateNull())
                            {
                                //Dagafsluiting nog open
                                if (showOnlyInfo)
                                {
                                    // The start date is appended so the user knows which day still
                                    // has to be closed.
                                    SetInformation(Translate("msgNoEndbalance") + " " + balancerow.start_date.ToLongDateString(), BaseViewModel.MessageType.Warning, true);
                                }
                                else
                                {
                                    MessageFormUserControl uc = new MessageFormUserControl(Translate("msgNoEndbalance") + " " + balancerow.start_date.ToLongDateString(), true, null, false);
                                    var window = CustomPopupWindow.Create(uc, true);
                                    // Stores the hosting window in the control's Tag so the
                                    // control can reach the window it is shown in.
                                    uc.Tag = window;
                                    window.ShowDialog();
                                }
                                // Warning mode reports the problem but still returns true.
                                return true;
                            }
                        }
                    }
                    // Balances still open, with no end date, are looked up next. An empty result
                    // means no day balance has been started at all.
                    balances = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByNoEndDate(SelectedPosPoint.Id, Club.Id);
                    if (balances.Rows.Count == 0)
                    {
                        //Dagafsluiting nog niet gestart
                        if (showOnlyInfo)
                        {
                            SetInformation(Translate("msgNoStartbalance"), BaseViewModel.MessageType.Warning, true);
                        }
                        else
                        {
                            MessageFormUserControl uc = new MessageFormUserControl(Translate("msgNoStartbalance"), true, null, false);
                            var window = CustomPopupWindow.Create(uc, true);
                            uc.Tag = window;
                            window.ShowDialog();
                        }
                        return true;
                    }
                    foreach (STBALANCERow balancerow in balances)
                    {
                        // An open balance that started today is the only case that counts as a
                        // proper start.
                        if (balancerow.start_date.Date == DateTime.Today)
                        {
                            mBalanceChecked = true;
                            return true;
                        }
                    }
                    //Dagafsluiting nog niet gestart
                    if (showOnlyInfo)
                    {
                        SetInformation(Translate("msgNoStartbalance"), BaseViewModel.MessageType.Warning, true);
                    }
                    else
                    {
                        MessageFormUserControl uc = new MessageFormUserControl(Translate("msgNoStartbalance"), true, null, false);
                        var window = CustomPopupWindow.Create(uc, true);
                        uc.Tag = window;
                        window.ShowDialog();
                    }
                    return true;
                }
                else if (SelectedPosPoint.BalanceType == Drabezo.TorveNo.BusinessLayer.Balance.BalanceType.Mandatory)
                {
                    // Mandatory mode starts from not checked, and only the success path below sets
                    // the flag back to true.
                    mBalanceChecked = false;
                    balances = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByStartDate(DateTime.Today, DateTime.Today.AddDays(1), SelectedPosPoint.Id, Club.Id);
                    if (balances.Rows.Count > 0)
                    {
                        foreach (STBALANCERow balancerow in balances)
                        {
                            // Same test as in Warning mode, but here an unclosed earlier day
                            // blocks selling by returning false.
                            if (balancerow.Isend_dateNull() && (balancerow.start_date.Date != DateTime.Today))
                            {
                                //Dagafsluiting nog open
                                if (showOnlyInfo)
                                {
                                    SetInformation(Translate("msgNoEndbalance") + " " + balancerow.start_date.ToLongDateString(), BaseViewModel.MessageType.Warning, true);
                                }
                                else
                                {
                                    MessageFormUserControl uc = new MessageFormUserControl(Translate("msgNoEndbalance") + " " + balancerow.start_date.ToLongDateString(), true, null, false);
                                    var window = CustomPopupWindow.Create(uc, true);
                                    uc.Tag = window;
                                    window.ShowDialog();
                                }
                                return false;
                            }
                        }
                    }
                    balances = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByNoEndDate(SelectedPosPoint.Id, Club.Id);
                    if (balances.Rows.Count == 0)
                    {
                        //Dagafsluiting nog niet gestart
                        if (showOnlyInfo)
                        {
                            SetInformation(Translate("msgNoStartbalance"), BaseViewModel.MessageType.Warning, true);
                        }
                        else
                        {
                            MessageFormUserControl uc = new MessageFormUserControl(Translate("msgNoStartbalance"), true, null, false);
                            var window = CustomPopupWindow.Create(uc, true);
                            uc.Tag = window;
                            window.ShowDialog();
                        }
                        // No open balance at all: selling is refused until a start balance exists.
                        return false;
                    }
                    foreach (STBALANCERow balancerow in balances)
                    {
                        // Example: an open balance that started today at 08:00 has start_date.Date
                        // equal to today, so the check passes and returns true.
                        if (balancerow.start_date.Date == DateTime.Today)
                        {
                            mBalanceChecked = true;
                            return true;
                        }
                    }
                    //Dagafsluiting nog niet gestart
                    if (showOnlyInfo)
                    {
                        SetInformation(Translate("msgNoStartbalance"), BaseViewModel.MessageType.Warning, true);
                    }
                    else
                    {
                        MessageFormUserControl uc = new MessageFormUserControl(Translate("msgNoStartbalance"), true, null, false);
                        var window = CustomPopupWindow.Create(uc, true);
                        uc.Tag = window;
                        window.ShowDialog();
                    }
                    // Open balances exist, but none started today, so the start balance for today
                    // is still missing.
                    return false;
                }
                else
                {
                    // Any balance type other than Warning or Mandatory does not restrict selling.
                    mBalanceChecked = true;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A failing query or popup leaves the balance unchecked and reports failure,
                // without showing an error.
                mBalanceChecked = false;
                return false;
            }
        }

        /// <summary>
        /// Sets the visibility of the bottom bar buttons from the tag of the selected option menu
        /// ("Table", "Sub", "Stock" or "Today"). With no menu selected it uses the sales layout. A
        /// tag outside these four changes nothing except the print options.
        /// </summary>
        private void SetBottumButtonsVisibility()
        {
            try
            {
                // Print options start hidden every time, and only the "Today" branch shows them
                // again.
                PrintOptionsVisibility = Visibility.Collapsed;
                // The field is tested for null, but the tag is read through the property. A null
                // Tag would throw in ToString and end up in HandleGeneralError.
                if (selectedOptionMenu != null)
                {
                    if (SelectedOptionMenu.Tag.ToString() == "Table")
                    {
                        PayWithClubBalanceButtonVisibility = Visibility.Visible;
                        OpenDrawerButtonVisibility = Visibility.Visible;
                        UndoButtonVisibility = Visibility.Collapsed;
                        TopButtonVisibility = Visibility.Collapsed;
                        BottumButtonVisibility = Visibility.Collapsed;
                        ChangeStockButtonVisibility = Visibility.Collapsed;
                        EmployeeFilterVisibility = Visibility.Collapsed;
                        PaymentFilterVisibility = Visibility.Collapsed;
                        PrintButtonVisibility = Visibility.Collapsed;
                        SentTotableButtonVisibility = Visibility.Visible;
                        AddSubscriptionButtonVisibility = Visibility.Collapsed;
                    }
                    else if (SelectedOptionMenu.Tag.ToString() == "Sub")
                    {
                        PayWithClubBalanceButtonVisibility = Visibility.Visible;
                        OpenDrawerButtonVisibility = Visibility.Visible;
                        UndoButtonVisibility = Visibility.Collapsed;
                        TopButtonVisibility = Visibility.Collapsed;
                        BottumButtonVisibility = Visibility.Collapsed;
                        ChangeStockButtonVisibility = Visibility.Collapsed;
                        EmployeeFilterVisibility = Visibility.Collapsed;
                        PaymentFilterVisibility = Visibility.Collapsed;
                        PrintButtonVisibility = Visibility.Collapsed;
                        SentTotableButtonVisibility = Visibility.Collapsed;
                        AddSubscriptionButtonVisibility = Visibility.Visible;
                    }
                    else if (SelectedOptionMenu.Tag.ToString() == "Stock")
                    {
                        PayWithClubBalanceButtonVisibility = Visibility.Collapsed;
                        OpenDrawerButtonVisibility = Visibility.Collapsed;
                        UndoButtonVisibility = Visibility.Collapsed;
                        TopButtonVisibility = Visibility.Visible;
                        BottumButtonVisibility = Visibility.Visible;
                        ChangeStockButtonVisibility = Visibility.Collapsed;
                        EmployeeFilterVisibility = Visibility.Collapsed;
                        PaymentFilterVisibility = Visibility.Collapsed;
                        PrintButtonVisibility = Visibility.Collapsed;
                        SentTotableButtonVisibility = Visibility.Collapsed;
                        AddSubscriptionButtonVisibility = Visibility.Collapsed;
                    }
                    else if (SelectedOptionMenu.Tag.ToString() == "Today")
                    {
                        PayWithClubBalanceButtonVisibility = Visibility.Collapsed;
                        OpenDrawerButtonVisibility = Visibility.Collapsed;
                        // The undo button appears only while IsUnoButtonEnabled is true.
                        UndoButtonVisibility = (IsUnoButtonEnabled) ? Visibility.Visible : Visibility.Collapsed;
                        TopButtonVisibility = Visibility.Visible;
                        BottumButtonVisibility = Visibility.Visible;
                        ChangeStockButtonVisibility = Visibility.Collapsed;
                        EmployeeFilterVisibility = Visibility.Visible;
                        PaymentFilterVisibility = Visibility.Visible;
                        PrintButtonVisibility = Visibility.Visible;
                        PrintOptionsVisibility = Visibility.Visible;
                        SentTotableButtonVisibility = Visibility.Collapsed;
                        AddSubscriptionButtonVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // No option menu is open, which is the order screen. The drawer button needs a
                    // logged-in employee.
                    PayWithClubBalanceButtonVisibility = Visibility.Visible;
                    UndoButtonVisibility = (IsUnoButtonEnabled) ? Visibility.Visible : Visibility.Collapsed;
                    OpenDrawerButtonVisibility = (currentEmployee != null) ? Visibility.Visible : Visibility.Collapsed; ;
                    TopButtonVisibility = Visibility.Collapsed;
                    BottumButtonVisibility = Visibility.Collapsed;
                    ChangeStockButtonVisibility = Visibility.Collapsed;
                    EmployeeFilterVisibility = Visibility.Collapsed;
                    PaymentFilterVisibility = Visibility.Collapsed;
                    PrintButtonVisibility = Visibility.Collapsed;
                    SentTotableButtonVisibility = Visibility.Collapsed;
                    AddSubscriptionButtonVisibility = Visibility.Collapsed;
                }
                // Runs after the menu branches, so an employee with at least one added article
                // always gets print and send-to-table, whatever menu is selected.
                if (CurrentEmployee != null && CalculationPageViewModel != null && CalculationPageViewModel.AddedArticlesItem != null && CalculationPageViewModel.AddedArticlesItem.Count > 0)
                {
                    PrintButtonVisibility = Visibility.Visible;
                    SentTotableButtonVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Rebuilds the option menu entries in the order Table, Sub, Stock, Today, adding each only
        /// when its visibility flag is Visible. The list is filled in the backing field and then
        /// assigned once to OptionsMenus, so bindings are notified a single time.
        /// </summary>
        public void SetOptions()
        {
            try
            {
                optionsMenus = new ObservableCollection<MenuModel>();
                if (IsTableButtonVisible == Visibility.Visible)
                {
                    // The Table entry is enabled by the same IsTodayButtonEnabled flag as the
                    // Today entry and shows TablesText as its count.
                    optionsMenus.Add(new MenuModel
                    {
                        BitmapImage = new BitmapImage(new Uri("pack://application:,,,/Resources/table_white.png")),
                        MenuName = Translate("lblTables"),
                        SeperatorVisibility = Visibility.Visible,
                        Tag = "Table",
                        Visibility = IsTableButtonVisible,
                        IsEnabled = IsTodayButtonEnabled,
                        OptionsCount = TablesText
                    });
                }
                if (IsSubscriptionButtonVisible == Visibility.Visible)
                {
                    optionsMenus.Add(new MenuModel
                    {
                        BitmapImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Susbscriptions.png")),
                        MenuName = Translate("NODESUBS"),
                        Tag = "Sub",
                        Visibility = IsSubscriptionButtonVisible
                    });
                }
                if (IsStockButtonVisible == Visibility.Visible)
                {
                    optionsMenus.Add(new MenuModel
                    {
                        BitmapImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Stock.png")),
                        MenuName = Translate("LBLSTOCK"),
                        Tag = "Stock",
                        Visibility = IsStockButtonVisible
                    });
                }
                // The Today entry uses the stock visibility test, so it is listed exactly when
                // Stock is.
                if (IsStockButtonVisible == Visibility.Visible)
                {
                    optionsMenus.Add(new MenuModel
                    {
                        BitmapImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Today.png")),
                        MenuName = Translate("lblToday"),
                        Tag = "Today",
                        IsEnabled = IsTodayButtonEnabled
                    });
                }
                OptionsMenus = optionsMenus;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Creates the logon dialog, hooks its completion and close events, and shows it modally.
        /// Element 0 of GetCommandLineArgs is the program itself, so user arguments start at index
        /// 1.
        /// </summary>
        private void OpenLogonScreen()
        {
            try
            {
                string[] commandLineArgs = Environment.GetCommandLineArgs();
                // The executable name without extension is passed to ClubLogon together with the
                // credentials.
                string exeName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                // Five or more elements mean username, password, server and database were
                // supplied, so ClubLogon is built with full credentials and the connected user is
                // copied at once.
                if (commandLineArgs.Length >= 5)
                {
                    string username = commandLineArgs[1];
                    string password = commandLineArgs[2];
                    string server = commandLineArgs[3];
                    string database = commandLineArgs[4];
                    ((App)Application.Current).ClubLogon = new Drabezo.TorveNo.Logon.ClubLogon(new ServerCredentialModel { UserName = username, Password = password, Server = server, Catalog = database, AutoLogOn = true }, exeName);
                    ((App)Application.Current).ConnectedUser = ClubLogon.ConnectedUser;
                    // An optional sixth element is stored as the employee to preselect.
                    if (commandLineArgs.Length >= 6)
                    {
                        ((App)Application.Current).lEmployee = commandLineArgs[5];
                    }
                }
                else
                {
                    ((App)Application.Current).ClubLogon = new Drabezo.TorveNo.Logon.ClubLogon(new ServerCredentialModel { AutoLogOn = true }, exeName);
                    // Without full credentials, a first argument that parses as an integer is
                    // taken as the employee id. For example "Bar.exe 17" stores "17", and "Bar.exe
                    // abc" stores nothing.
                    if (commandLineArgs.Length >= 2)
                    {
                        int nEmployeeId;
                        if (int.TryParse(commandLineArgs[1], out nEmployeeId))
                        {
                            ((App)Application.Current).lEmployee = commandLineArgs[1];
                        }
                    }
                }
                // Both handlers are attached before ShowDialog, because ShowDialog blocks until
                // the logon window closes.
                ClubLogon.CompleteEventHost.CompletedEventTriggered += ClubLogon_DoneEvent;
                ClubLogon.Closed += ClubLogon_Closed;
                ClubLogon.ShowInTaskbar = true;
                ClubLogon.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Runs when the logon reports it is done. If it produced a connected user, translations
        /// are refreshed through the dispatcher, the user is copied onto the App, and
        /// ConnectCommand runs on a thread-pool thread so the handler returns without waiting for
        /// the connection work.
        /// </summary>
        private void ClubLogon_DoneEvent(object sender, EventArgs e)
        {
            try
            {
                if (((App)Application.Current).ClubLogon?.ConnectedUser != null)
                {
                    // BeginInvoke queues the translation refresh on the UI thread, because this
                    // event may be raised from elsewhere.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        lMainWindow?.SetAllTransllations();
                    }));
                    ((App)Application.Current).ConnectedUser = ((App)Application.Current).ClubLogon.ConnectedUser;
                    Task.Run(() =>
                    {
                        ConnectCommand.Execute(null);
                    });
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }
        /// <summary>
        /// Closing the logon without a connected user closes every open window of the application,
        /// so nothing keeps running without a login.
        /// </summary>
        private void ClubLogon_Closed(object? sender, EventArgs e)
        {
            try
            {
                if (ConnectedUser == null)
                {
                    foreach (Window window in App.Current.Windows)
                    {
                        if (window != null)
                        {
                            window.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Periodic housekeeping. It updates the clock text, locks the screen after the configured
        /// idle time, and, only when the SQL connection test succeeds, checks new prints, refreshes
        /// today's sales, handles auto-close and restarts SignalR if the hub is down.
        /// </summary>
        private void dispatcherTimer_Tick(object? sender, EventArgs e)
        {
            try
            {
                // Updating the Label which displays the current second

                CurrentTime = DateTime.Now.ToString("hh:mm:ss");
                // The parameter holds idle seconds, and a value of 0 or less turns the lock off.
                // Example: with 300, a tick 301 seconds after mLastActionTimeStamp calls
                // LockApplication.
                long lIdleSeconds = Convert.ToInt64(GetParameterValue("employee_idle_time_bar"));
                if (lIdleSeconds > 0)
                {
                    if ((DateTime.Now - mLastActionTimeStamp).TotalSeconds > lIdleSeconds)
                    {
                        LockApplication();
                    }
                }

                // Without a database connection the rest of the tick is skipped, including
                // auto-close and the SignalR restart. The clock and idle lock above still run.
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                CheckAddNewPrints();
                SetSalesToday();

                if (SelectedPosPoint.AutoCloseApplicationNow)
                {
                    // Both timers are stopped first so no further tick runs while the application
                    // is shutting down.
                    dispatcherTimer.Stop();
                    TimerMiFare.Stop();
                    if (SelectedPosPoint.AutoCloseTask == Drabezo.TorveNo.BusinessLayer.AutoCloseTask.CloseApplication)
                    {
                        Application.Current.Shutdown();
                    }
                    else if (SelectedPosPoint.AutoCloseTask == Drabezo.TorveNo.BusinessLayer.AutoCloseTask.ShutdownPC)
                    {
                        // Starts the Windows shutdown command with /s to power off the PC, or /r
                        // below to restart it, and then ends the application.
                        System.Diagnostics.Process.Start("Shutdown", "/s");
                        Application.Current.Shutdown();
                    }
                    else if (SelectedPosPoint.AutoCloseTask == Drabezo.TorveNo.BusinessLayer.AutoCloseTask.RestartPC)
                    {
                        System.Diagnostics.Process.Start("Shutdown", "/r");
                        Application.Current.Shutdown();
                    }
                }
                if (!mHubConnected)
                {
                    StartSignalR();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        #endregion
        #region CheckIn

        /// <summary>
        /// Text typed or scanned into the check-in box. Each change raises PropertyChanged, and
        /// text that does not parse as an integer also triggers a member search by name. Numeric
        /// ids start no search here and are handled when the check-in command runs.
        /// </summary>
        public string MemberIdTextForCheckin
        {
            get => _MemberIdTextForCheckin;
            set
            {
                _MemberIdTextForCheckin = value;
                OnPropertyChanged(nameof(MemberIdTextForCheckin));
                if (!Int32.TryParse(value, out int nMemberId))
                {
                    SearchMemberInfoListAsync();
                }
            }
        }

        /// <summary>
        /// Setting true asks the main window to move keyboard focus to the member id box, and does
        /// so on every true assignment, even if the value was already true.
        /// </summary>
        public bool IsMemberIdTextBoxFocused
        {
            get => _IsMemberIdTextBoxFocused;
            set
            {
                _IsMemberIdTextBoxFocused = value;
                if (value)
                {
                    lMainWindow?.SetFocusToMemberIdTextBox();
                }
                OnPropertyChanged(nameof(IsMemberIdTextBoxFocused));
            }
        }

        /// <summary>
        /// Handles a check-in entry. It first tries to match the text against the barcodes of items
        /// in the POS point's layout and processes the first match. It then always calls CheckIn
        /// with the text, and finally clears the box and returns focus to it.
        /// </summary>
        public void DoCheckinTxtMemberId()
        {
            try
            {

                // Empty or whitespace-only input does nothing, and Loading is not set.
                if (string.IsNullOrEmpty(MemberIdTextForCheckin))
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(MemberIdTextForCheckin))
                {
                    return;
                }
                Loading = true;
                if (MemberIdTextForCheckin.Length > 0)
                {
                    List<Drabezo.TorveNo.BusinessLayer.PosItem> posItems = new List<Drabezo.TorveNo.BusinessLayer.PosItem>();

                    if (SelectedPosPoint.Layout != null)
                    {
                        // Collects every item that has a barcode. An item without its own barcode
                        // contributes those of its sub-items that have one.
                        foreach (Drabezo.TorveNo.BusinessLayer.LayoutGroup layoutGroup in SelectedPosPoint.Layout.LayoutGroups())
                        {
                            Drabezo.TorveNo.BusinessLayer.PosGroup posGroup = ConnectedUser.PosGroups.FindById(layoutGroup.GroupId);
                            foreach (Drabezo.TorveNo.BusinessLayer.LayoutGroupItem layoutGroupItem in layoutGroup.LayoutItems)
                            {
                                if (layoutGroupItem.PosItem.Barcode.Length > 0)
                                {
                                    posItems.Add(layoutGroupItem.PosItem);
                                }
                                else
                                {
                                    foreach (Drabezo.TorveNo.BusinessLayer.PosItem subItem in layoutGroupItem.PosItem.SubItems.SubItems)
                                    {
                                        if (subItem.Barcode.Length > 0)
                                        {
                                            posItems.Add(subItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (posItems != null && posItems.Count > 0)
                    {
                        foreach (Drabezo.TorveNo.BusinessLayer.PosItem posItem in posItems)
                        {
                            // Comparison ignores case and surrounding spaces, so " abc123" matches
                            // "ABC123". Only the first match is processed.
                            if (posItem.Barcode.ToUpper().Trim() == MemberIdTextForCheckin.ToUpper().Trim())
                            {
                                ProcessSelectedPosItem(posItem);
                                AddDebugLog("barcode ok for " + posItem.Description, System.Drawing.Color.Empty, "DoCheckinTxtMemberId");
                                break;
                            }
                        }
                    }

                    // When bar_checkin_barcode_only is "1", the third CheckIn argument is true.
                    // Otherwise it is false, and the other arguments are the same.
                    if (GetParameterValue("bar_checkin_barcode_only") == "1")
                    {
                        CheckIn(MemberIdTextForCheckin, true, true, true);
                    }
                    else
                    {
                        CheckIn(MemberIdTextForCheckin, true, false, true);
                    }
                    RefreshSubscriptionData();
                }
                // Clearing goes through the setter. Empty text is not an integer, so it triggers
                // SearchMemberInfoListAsync, which then empties MemberList.
                MemberIdTextForCheckin = String.Empty;
                Loading = false;
                IsMemberIdTextBoxFocused = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// After a club change, refreshes the stock and today pages. Each refresh does nothing
        /// unless its page is the one being shown.
        /// </summary>
        private void OnClubChange()
        {
            try
            {
                RefreshStockData();
                RefreshTodayData();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Reloads stock only when the current page hosts a StockUserControl whose DataContext is a
        /// StockViewModel. On any other page it does nothing.
        /// </summary>
        public void RefreshStockData()
        {
            try
            {
                if (SelectedPage != null && SelectedPage.Content != null)
                {
                    Views.Tables.StockUserControl? stockUserControl = SelectedPage.Content as Views.Tables.StockUserControl;
                    if (stockUserControl != null)
                    {
                        ViewsModel.Tables.StockViewModel? stockViewModel = stockUserControl.DataContext as ViewsModel.Tables.StockViewModel;
                        if (stockViewModel != null)
                        {
                            stockViewModel.SetStocksData();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Reloads orders first and then today's data, but only when the current page is a
        /// TableOrderUserControl with a TableOrderViewmodel.
        /// </summary>
        public void RefreshTodayData()
        {
            try
            {
                if (SelectedPage != null && SelectedPage.Content != null)
                {
                    Views.Tables.TableOrderUserControl? tableOrderUserControl = SelectedPage.Content as Views.Tables.TableOrderUserControl;
                    if (tableOrderUserControl != null)
                    {
                        ViewsModel.Tables.TableOrderViewmodel? tableOrderViewmodel = tableOrderUserControl.DataContext as ViewsModel.Tables.TableOrderViewmodel;
                        if (tableOrderViewmodel != null)
                        {
                            tableOrderViewmodel.SetOrdersData();
                            tableOrderViewmodel.SetTodayData();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }
        /// <summary>
        /// Reloads subscriptions only when the subscription page is shown, with Loading turned on
        /// around the reload.
        /// </summary>
        public void RefreshSubscriptionData()
        {
            try
            {
                if (SelectedPage != null && SelectedPage.Content != null)
                {
                    Views.Tables.SubscriptionUserControl? subscriptionUserControl = SelectedPage.Content as Views.Tables.SubscriptionUserControl;
                    if (subscriptionUserControl != null)
                    {
                        ViewsModel.Tables.SubscriptionViewModel? subscriptionViewmodel = subscriptionUserControl.DataContext as ViewsModel.Tables.SubscriptionViewModel;
                        if (subscriptionViewmodel != null)
                        {
                            Loading = true;
                            subscriptionViewmodel.SetSubscriptionData();
                            Loading = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }
        #endregion

        #region Properties

        private ICommand? doCheckinCommand;
        public ICommand DoCheckinCommand
        {
            // Created on first access and then reused. The handler ignores its parameter and runs
            // DoCheckinTxtMemberId.
            get => doCheckinCommand ?? (doCheckinCommand = new CommandHandler((param) => DoCheckinTxtMemberId(), true));
        }

        /// <summary>
        /// Search results shown in the member list. Replacing the whole collection raises
        /// PropertyChanged.
        /// </summary>
        public ObservableCollection<MemberInfoModel> MemberList
        {
            get => memberList;
            set
            {
                memberList = value;
                OnPropertyChanged(nameof(MemberList));
            }
        }

        private MemberInfoModel selectedMember;
        /// <summary>
        /// Selecting a member from the list checks that member in, unless they are the member
        /// already held in mMember. The on-screen keyboard popup is closed and the buttons are
        /// reset on every assignment, including null.
        /// </summary>
        public MemberInfoModel SelectedMember
        {
            get => selectedMember;
            set
            {
                // A null selection, or one made before CurrentMainViewModel exists, skips the
                // check-in but still runs the steps below.
                if ((value != null) && (CurrentMainViewModel != null))
                {
                    if (mMember == null)
                    {
                        CheckIn(value.MemberId, true, false, true);
                    }
                    else
                    {
                        // mMember's id is converted to a string to compare with the list entry's
                        // string MemberId. Subscriptions are refreshed only when the member
                        // actually changes.
                        if (value.MemberId != mMember.MemberId.ToString())
                        {
                            CheckIn(value.MemberId, true, false, true);
                            RefreshSubscriptionData();
                        }
                    }
                }
                if (((Club_BarTender_Wpf.App)Application.Current).keyboardPopup != null)
                {
                    if (((Club_BarTender_Wpf.App)Application.Current).keyboardPopup != null)
                    {
                        ((Club_BarTender_Wpf.App)Application.Current).keyboardPopup.Close();
                    }
                }
                // SetButtons runs before the backing field is updated, while selectedMember still
                // holds the previous selection.
                SetButtons();
                selectedMember = value;
                OnPropertyChanged(nameof(SelectedMember));
            }
        }

        /// <summary>
        /// Loads matching members into MemberList from the current check-in text. It returns early
        /// with no connection, and empty text gives an empty list. The WHERE clause is built as
        /// text, with ORDER BY appended to it.
        /// </summary>
        private void SearchMemberInfoListAsync()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }
                if (string.IsNullOrEmpty(MemberIdTextForCheckin))
                {
                    MemberList = new ObservableCollection<MemberInfoModel>();
                    return;
                }
                string sWhere = string.Empty;
                string sBaseURL = ConnectedUser.GetBaseUrl(Club.Id);
                // Unless multi_club_bar is "0", results are limited to members owned by the
                // current club. The "AND" connects this to the condition added next.
                if (GetParameterValue("multi_club_bar") != "0")
                {
                    sWhere = string.Format(" owner = {0} AND ", Club.Id);
                }

                // A whole number searches by exact member_id. Example: "42" gives " member_id=
                // 42".
                if (Int32.TryParse(MemberIdTextForCheckin, out int nMemberId))
                {
                    sWhere += "  member_id= " + MemberIdTextForCheckin;
                }
                else
                {
                    // Text searches "surname name" as typed, the same with accented letters
                    // replaced by plain ones, and the company name. Single quotes are doubled, so
                    // "O'Brien" is sent as 'O''Brien'.
                    sWhere += " ((surname + ' ' + name LIKE '%" + MemberIdTextForCheckin.Trim().Replace("'", "''") + "%') or (replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(surname,'é','e'),'è','e'),'ë','e'),'ä','a'),'ö','o'),'ü','u'),'ï','i'),'Ü','U'),'Ï','I'),'ñ','n'),'Ñ','N') + ' ' + replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(name,'é','e'),'è','e'),'ë','e'),'ä','a'),'ö','o'),'ü','u'),'ï','i'),'Ü','U'),'Ï','I'),'ñ','n'),'Ñ','N') LIKE '%" + MemberIdTextForCheckin.Trim().Replace("'", "''") + "%') OR (COMPANY_NAME like '%" + MemberIdTextForCheckin.Trim().Replace("'", "''") + "%'))";
                }
                sWhere += " ORDER BY member_id";
                List<DLMember.STMEMBERRow> searchMemberList = ConnectedUser.MemberFactory.GetMembers(sWhere, "", 20).ToList();
                // Built in the field and assigned to the property at the end, so the view is
                // notified once with the full list.
                memberList = new ObservableCollection<MemberInfoModel>();
                foreach (DLMember.STMEMBERRow uRow in searchMemberList)
                {
                    MemberInfoModel memberInfoModel = new MemberInfoModel
                    {
                        MemberId = uRow.member_id.ToString(),
                        Name = uRow["name"] != DBNull.Value ? uRow.name : String.Empty,
                        Surname = uRow["surname"] != DBNull.Value ? uRow.surname : String.Empty,
                        balance = uRow["credit"] != DBNull.Value ? ConnectedUser.RoundMoneyNoRule(uRow.credit) : 0.00M,
                    };
                    // A picture is loaded only when the hash is present and non-empty, from the
                    // club's base URL with the member id and hash in the query string.
                    if (!uRow.Ispicture_hashNull())
                    {
                        memberInfoModel.BitmapImage = !String.IsNullOrEmpty(uRow.picture_hash) ? ConvertStringImageUrlToBitmapSource(sBaseURL + String.Format("/Home/ShowMemberImage?id={0}&hash={1}", uRow.member_id, uRow.picture_hash)) : null;
                    }
                    memberList.Add(memberInfoModel);
                }

                MemberList = memberList;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Applies a new POS point selection. It saves the point id in the logon client settings,
        /// then refreshes navigation, today's sales, the balance check and the buttons, in that
        /// order.
        /// </summary>
        private void ChangeLocation()
        {
            try
            {
                if (SelectedPosPoint == null)
                {
                    return;
                }
                // The loading indicator is not shown during initial loading.
                if (!IsInitialLoading)
                {
                    Loading = true;
                }
                ClubLogon.ClientSettings.PosPointId = SelectedPosPoint.Id;

                SetNavigationTab();
                SetSalesToday();
                // Passing true sends balance problems to the information bar, so changing location
                // never opens a modal popup.
                SetCheckBalance(true);
                SetButtons();
                Loading = false;
            }
            catch (Exception ex)
            {
                // Loading is reset on failure as well, so the indicator does not stay on.
                Loading = false;
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Posts a progress line to the main window label at Background priority. Example: ("Sync",
        /// 45) shows "Sync", a new line and "Update Transaction 45%", and any progress of 100 or
        /// more shows "Update Transaction Done.".
        /// </summary>
        private void SendMessageToLogon(string Message, int progress)
        {
            try
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Trim removes the leading line break when Message is empty.
                    lMainWindow.LabelText.Text = (Message + Environment.NewLine + (progress < 100 ?
                                                    "Update Transaction " + progress.ToString() + "%" :
                                                    "Update Transaction Done.")).Trim();
                }, System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        #endregion


    }
}
