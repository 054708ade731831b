/*
 * Runs the bar client's startup sequence, exposes the bindable state of its main window, and
 * returns that window to a locked state when needed. LoadMainContent runs Main_Load on the WPF
 * dispatcher and shows the window only after that call returns. Main_Load checks the database
 * version and the license, then picks the pos point and club, opens serial ports, smart card,
 * fingerprint, watch folder and payment terminal connections, and starts the listeners before it
 * may check in a startup or default employee. Several property setters do more than store a value:
 * they write through to ClubLogon.ClientSettings or App.ConnectedUser, navigate frames, or start
 * printing. LockApplication clears CurrentEmployee and disables or hides the employee-only
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net.Mime;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel.Tables;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using CTEPDotNetLib;
using MahApps.Metro;
using MahApps.Metro.Controls;
using Microsoft.AspNetCore.SignalR.Client;
using Employee = Drabezo.TorveNo.BusinessLayer.Employee;
using Club_BarTender_Wpf.Views;
using Microsoft.Data.SqlClient;
using Drabezo.Utilities.SmartCard;
using MessageBox = System.Windows.MessageBox;
using Cursors = System.Windows.Input.Cursors;
using Application = System.Windows.Application;
using WpfAnimatedGif;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
        #region Properties

        // AutomaticPrint button
        public bool IsAutomaticPrint
        {
            get => _IsAutomaticPrint;
            set
            {
                _IsAutomaticPrint = value;
                // Every assignment runs OnPrintButtonClick, including the one Main_Load makes from
                // the saved BartenderPrint setting. Setting this property can therefore print a
                // ticket or toggle the ticket button, not just store a flag.
                OnPrintButtonClick(value);
                OnPropertyChanged(nameof(IsAutomaticPrint));
            }
        }

        // KeyboardToggleButton
        public bool IsOnScreenKeyboardAllowed
        {
            get => _IsOnScreenKeyboardAllowed;
            set
            {
                _IsOnScreenKeyboardAllowed = value;
                // The choice is written into ClubLogon.ClientSettings only when both objects
                // exist, so setting this early still updates the bound toggle without touching
                // settings that are not there yet.
                if (ClubLogon != null && ClubLogon.ClientSettings != null)
                {
                    ClubLogon.ClientSettings.BarShowPopupKeyboard = value;
                }
                OnPropertyChanged(nameof(IsOnScreenKeyboardAllowed));
            }
        }

        //Darck mode and light mode <BarTender Theme>
        public bool IsLightTheme
        {
            get => _IsLightTheme;
            set
            {
                _IsLightTheme = value;
                // Unlike the keyboard toggle, this setter has no null check: ClubLogon and its
                // ClientSettings must already be set. The theme is applied before the setting is
                // stored.
                ChangeTheme();
                ClubLogon.ClientSettings.LightTheme = value;
                OnPropertyChanged(nameof(IsLightTheme));
            }
        }


        public bool IsPaneOpen
        {
            get => _IsPaneOpen;
            set
            {
                _IsPaneOpen = value;
                // An open pane is 240 wide with no page offset. A closed pane shrinks to 70 and
                // shifts the page 25 to the left to use the freed space.
                NavigationViewWidth = value ? new GridLength(240) : new GridLength(70);
                SelectedPageMargin = value ? new Thickness(0) : new Thickness(-25, 0, 0, 0);
                if (value)
                {
                    // While the pane is open the border goes back into the sidebar and the More
                    // button is hidden. Closing the pane reverses both, so the two states never
                    // show the border and the More button together.
                    lMainWindow?.ReturnBorderToSidebar();
                    MoreButtonVisibility = Visibility.Collapsed;
                }
                else
                {
                    lMainWindow?.RemoveBorderFromSidebar();
                    MoreButtonVisibility = Visibility.Visible;
                }
                OnPropertyChanged(nameof(IsPaneOpen));
            }
        }

        public int SelectedleftNavigationIndex
        {
            get => _SelectedleftNavigationIndex;
            set
            {
                _SelectedleftNavigationIndex = value;
                OnPropertyChanged(nameof(SelectedleftNavigationIndex));
            }
        }
        public GridLength NavigationViewWidth
        {
            get => _NavigationViewWidth;
            set
            {
                _NavigationViewWidth = value;
                OnPropertyChanged(nameof(NavigationViewWidth));
            }
        }

        public string txtClient
        {
            get => _txtClient;
            set
            {
                _txtClient = value;
                OnPropertyChanged(nameof(txtClient));
            }

        }
        public string lblCredit
        {
            get => _lblCredit;
            set
            {
                _lblCredit = value;
                OnPropertyChanged(nameof(lblCredit));
            }

        }
        public string LastText
        {
            get => _LastText;
            set
            {
                _LastText = value;
                OnPropertyChanged(nameof(LastText));
            }
        }
        public Visibility LastTextVisibility
        {
            get => _LastTextVisibility;
            set
            {
                _LastTextVisibility = value;
                OnPropertyChanged(nameof(LastTextVisibility));
            }
        }
        public System.Windows.Media.ImageSource InfoIcon
        {
            get => _infoIcon;
            set
            {
                _infoIcon = value;
                OnPropertyChanged(nameof(InfoIcon));
            }
        }

        public BitmapImage PrintButtonImageSource
        {
            get => _PrintButtonImageSource;
            set
            {
                _PrintButtonImageSource = value;
                OnPropertyChanged(nameof(PrintButtonImageSource));
            }
        }

        //Popup control for closing one at the time
        public bool OpenPopupIsOpen
        {
            get => _OpenPopupIsOpen;
            set
            {
                _OpenPopupIsOpen = value;
                OnPropertyChanged(nameof(OpenPopupIsOpen));
            }
        }

        public string MemberId
        {
            get => _MemberId;
            set
            {
                _MemberId = value;
                OnPropertyChanged(nameof(MemberId));
            }
        }

        public string MemberIdText
        {
            get => _MemberIdText;
            set
            {
                _MemberIdText = value;
                OnPropertyChanged(nameof(MemberIdText));
            }
        }

        public Visibility MemberIdTextVisibility
        {
            get => _MemberIdTextVisibility;
            set
            {
                _MemberIdTextVisibility = value;
                OnPropertyChanged(nameof(MemberIdTextVisibility));
            }
        }

        public Visibility MemberBackButtonVisibility
        {
            get => _MemberBackButtonVisibility;
            set
            {
                _MemberBackButtonVisibility = value;
                OnPropertyChanged(nameof(MemberBackButtonVisibility));
            }
        }

        public WindowStyle CurrentWindowStyle
        {
            get => currentWindowStyle;
            set
            {
                currentWindowStyle = value;
                OnPropertyChanged(nameof(CurrentWindowStyle));
            }
        }

        public string CurrentTime
        {
            get => currentTime;
            set
            {
                currentTime = value;
                OnPropertyChanged(nameof(CurrentTime));
            }
        }

        public string CurrentClubString
        {
            get => currentClubString;
            set
            {
                currentClubString = value;
                OnPropertyChanged(nameof(CurrentClubString));
            }
        }

        //Control Application configuration popup
        public bool OpenAppConfigFLyoutPopup
        {
            get => _openAppConfigFLyoutPopup;
            set
            {
                _openAppConfigFLyoutPopup = value;
                OnPropertyChanged(nameof(OpenAppConfigFLyoutPopup));
            }
        }
        public bool OpenPosPointFlyoutPopup
        {
            get => openPosPointFlyoutPopup;
            set
            {
                openPosPointFlyoutPopup = value;
                OnPropertyChanged(nameof(OpenPosPointFlyoutPopup));
            }
        }
        public bool OpenClubFlyoutPopup
        {
            get => openClubFlyoutPopup;
            set
            {
                openClubFlyoutPopup = value;
                OnPropertyChanged(nameof(OpenClubFlyoutPopup));
            }
        }

        public bool OpenLoginFlyoutPopup
        {
            get => openLoginFlyoutPopup;
            set
            {
                openLoginFlyoutPopup = value;
                OnPropertyChanged(nameof(OpenLoginFlyoutPopup));
            }
        }

        public bool OpenDisplayAndInputSettingsFlyoutPopup
        {
            get => openDisplayAndInputSettingsFlyoutPopup;
            set
            {
                openDisplayAndInputSettingsFlyoutPopup = value;
                OnPropertyChanged(nameof(OpenDisplayAndInputSettingsFlyoutPopup));

            }
        }

        public bool OpenPasswordInputFlyoutPopup
        {
            get => _OpenPasswordInputFlyoutPopup;
            set
            {
                _OpenPasswordInputFlyoutPopup = value;
                OnPropertyChanged(nameof(OpenPasswordInputFlyoutPopup));
            }
        }


        public Employee CurrentEmployee
        {
            get => currentEmployee;
            set
            {
                currentEmployee = value;
                if (System.Windows.Application.Current is App app && app.ConnectedUser != null)
                {
                    // The employee is mirrored into App.ConnectedUser so that code reading the
                    // logged-in employee from the application object sees the same value as this
                    // view model.
                    app.ConnectedUser.CurrentEmployee = currentEmployee;
                }
                OnPropertyChanged(nameof(CurrentEmployee));
                // PosPointIsEnable is computed from CurrentEmployee, so it is raised here.
                // Otherwise bindings to it would not refresh when the employee changes.
                OnPropertyChanged(nameof(PosPointIsEnable));
            }
        }

        public string LogginEmployee
        {
            get => _LogginEmployee;
            set
            {
                _LogginEmployee = value;
                // The value must hold at least one non-whitespace character, because the first
                // character after trimming is indexed. For example, "  anna" gives the initial
                // 'A'; a null or blank value throws here.
                EmployeeInitial = char.ToUpper(value.Trim()[0]);
                OnPropertyChanged(nameof(LogginEmployee));
            }
        }

        public char EmployeeInitial
        {
            get => _EmployeeInitial;
            set
            {
                _EmployeeInitial = value;
                OnPropertyChanged(nameof(EmployeeInitial));
            }
        }

        public Visibility LockIconVisibility
        {
            get => _LockIconVisibility;
            set
            {
                _LockIconVisibility = value;
                OnPropertyChanged(nameof(LockIconVisibility));
            }
        }

        public Visibility EmployeeInitialVisibility
        {
            get => _EmployeeInitialVisibility;
            set
            {
                _EmployeeInitialVisibility = value;
                OnPropertyChanged(nameof(EmployeeInitialVisibility));
            }
        }

        public BitmapImage LoginEmployeeImage
        {
            get => _LoginEmployeeImage;
            set
            {
                _LoginEmployeeImage = value;
                OnPropertyChanged(nameof(LoginEmployeeImage));
            }
        }

        public bool IsLoginButtonEnabled
        {
            get => _IsLoginButtonEnabled;
            set { _IsLoginButtonEnabled = value; OnPropertyChanged(nameof(IsLoginButtonEnabled)); }
        }

        // MenuItems
        public ObservableCollection<MenuModel> Menus
        {
            get => menus;
            set { menus = value; OnPropertyChanged(nameof(Menus)); }
        }

        /// <summary>
        /// Updated only when a non-null menu is selected, so clearing the selection keeps the last
        /// real menu.
        /// </summary>
        private MenuModel PreviousSelectedMenu { get; set; }

        public MenuModel SelectedMenu
        {
            get => selectedMenu;
            set
            {
                if (value != null)
                {
                    if (value.Page != null)
                    {
                        // A page flagged as needing its cached layout gets its pos items reloaded
                        // from that layout before it is shown again.
                        if (value.Page.isCachedRequired)
                        {
                            value.Page.SetPosItems(value.Page.cachedLayout);
                        }

                        // Only menus that carry a Page navigate the frame. A menu without a page
                        // still becomes the selected menu but leaves the current frame content in
                        // place.
                        SelectedPage.Navigate(value.Page);

                        // After navigation, restore the frame navigation history to only include the content navigated on this page
                        while (SelectedPage.CanGoBack)
                        {
                            SelectedPage.RemoveBackEntry();
                        }
                    }

                    // selectedMenu itself is still assigned when the value is null, so the bound
                    // selection can be cleared while PreviousSelectedMenu keeps its last value.
                    PreviousSelectedMenu = value;
                }

                selectedMenu = value;
                OnPropertyChanged(nameof(SelectedMenu));
            }
        }

        // Opt menu items
        public ObservableCollection<MenuModel> OptionsMenus
        {
            get => optionsMenus;
            set
            {
                optionsMenus = value;
                OnPropertyChanged(nameof(OptionsMenus));
            }
        }

        public MenuModel SelectedOptionMenu
        {
            get => selectedOptionMenu;
            set
            {
                selectedOptionMenu = value;
                OnPropertyChanged(nameof(SelectedOptionMenu));
                if (value != null)
                {
                    // The option menu is opened only for a real selection, but the bottom buttons
                    // are recalculated on every assignment, including when the selection is
                    // cleared to null.
                    OpenOptonMenu();
                }
                SetBottumButtonsVisibility();
            }
        }

        public bool HasAccessToCurrentEmployee
        {
            get { return _HasAccessToCurrentEmployee; }
            set { _HasAccessToCurrentEmployee = value; OnPropertyChanged(nameof(HasAccessToCurrentEmployee)); }
        }

        /// <summary>
        /// True only when an employee is logged in and that employee has the AllowBarTender flag;
        /// with no employee it is false.
        /// </summary>
        public bool PosPointIsEnable => CurrentEmployee != null && CurrentEmployee.AllowBarTender;

        public PosPoints PosPoints
        {
            get => posPoints;
            set
            {
                posPoints = value;
                OnPropertyChanged(nameof(PosPoints));
                OnPropertyChanged(nameof(PosPointIsEnable));
            }
        }

        public PosPoint SelectedPosPoint
        {
            get
            {
                return selectedPosPoint;
            }
            set
            {
                selectedPosPoint = value;
                // The pos point's ticket printer is copied only when the client has no printer
                // name set, so a printer already configured on this client is kept.
                if (value != null && ClubLogon.ClientSettings.BarTicketPrinter == "")
                {
                    ClubLogon.ClientSettings.BarTicketPrinter = value.TicketPrinter;
                }

                OnPropertyChanged(nameof(SelectedPosPoint));
                OnPropertyChanged(nameof(CurrentClubString));
                // ChangeLocation runs after the change notifications, so any handler it triggers
                // already sees the new pos point and club string.
                ChangeLocation();
            }
        }

        public List<Club> Clubs
        {
            get => _Clubs;
            set
            {
                _Clubs = value;
                OnPropertyChanged(nameof(Clubs));
            }
        }

        public Club SelectedClub
        {
            get => _SelectedClub;
            set
            {
                _SelectedClub = value;
                if (value != null)
                {
                    // A non-null club becomes the connected user's current club and its Id is
                    // stored as ClientSettings.ClubId before OnClubChange runs. Assigning null
                    // only raises the property change.
                    ConnectedUser.CurrentClub = value;

                    ClubLogon.ClientSettings.ClubId = SelectedClub.Id;
                    OnClubChange();
                    // Closes the club flyout once a club has been assigned.
                    OpenClubFlyoutPopup = false;
                }
                OnPropertyChanged(nameof(SelectedClub));
            }
        }

        public CalculationViewModel CalculationPageViewModel
        {
            get => calculationPageViewModel;
            set
            {
                calculationPageViewModel = value;
                OnPropertyChanged(nameof(CalculationPageViewModel));
            }
        }

        public MainTableViewModel MainTableViewModel
        {
            get { return _mainTableViewModel; }
            set
            {
                _mainTableViewModel = value;
                OnPropertyChanged(nameof(MainTableViewModel));
            }
        }

        public Frame SelectedPage
        {
            get => selectedPage;
            set
            {
                selectedPage = value;
                OnPropertyChanged(nameof(SelectedPage));
            }
        }

        public decimal askPrice { get => _askPrice;
            set
            {
                _askPrice = value;
                OnPropertyChanged(nameof(askPrice));
            }
        }

        public ObservableCollection<string> Infolist { get => _Infolist;
            set
            {
                _Infolist = value;
                OnPropertyChanged(nameof(Infolist));
            }
        }

        public decimal InfolistPriceChange { get => _InfolistPriceChange;
            set
            {
                _InfolistPriceChange = value;
                OnPropertyChanged(nameof(InfolistPriceChange));
            }
        }

        #endregion

        #region Functions

        private void OnPrintButtonClick(bool print)
        {
            try
            {
                mLastActionTimeStamp = DateTime.Now;
                // When the parameter bar_print_tickets_nbr is "0", the current order is printed at
                // once to the bar ticket printer. Any other value only switches the ticket button
                // to the requested state. mLastActionTimeStamp is stamped with the current time
                // first in both cases.
                if (GetParameterValue("bar_print_tickets_nbr") == "0")
                {
                    PrintTicket.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                    if (CalculationPageViewModel?.AddedArticlesItem != null)
                    {
                        // The paper size follows the number of added article lines, so a longer
                        // order gets a longer ticket. Nothing prints when the calculation page or
                        // its article list is not set.
                        PrintTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(CalculationPageViewModel.AddedArticlesItem.Count);
                        PrintTicket.Print();
                    }
                }
                else
                {
                    SetTicketButton(print);
                }
                // Runs after either branch, so pending print orders are checked whether or not a
                // ticket was printed.
                CheckPrintOrders();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(OnPrintButtonClick));
            }
        }

        /// <summary>
        /// Main_Load stops the process with Environment.Exit(0) when there is no connected user,
        /// the database version is wrong, the bar is not licensed, or the pos point and club cannot
        /// be set. Any other exception goes to HandleGeneralError, and the method returns normally
        /// after it.
        /// </summary>
        void Main_Load()
        {
            try
            {
                if (ConnectedUser == null)
                {
                    // Debug mode is switched on before logging so that this message is recorded,
                    // and the process then exits because everything after this needs
                    // ConnectedUser.
                    ClubLogon.ClientSettings.DebugMode = DebugModeType.On;
                    AddDebugLog("ConnectedUser is null/not set", Color.Empty, nameof(Main_Load));
                    MessageBox.Show("ConnectedUser is null/not set", "TorveNo", MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(0);
                    return;
                }

                int mEmployeeId;
                // A numeric lEmployee on the App becomes mStartUpEmployeeId, which is checked near
                // the end of this method to check that employee in automatically. Text that is not
                // a number leaves the startup id unchanged.
                if (int.TryParse(((App)System.Windows.Application.Current).lEmployee, out mEmployeeId))
                {
                    ((App)System.Windows.Application.Current).mStartUpEmployeeId = mEmployeeId;
                }


                if (GetParameterValue("db_version") != "3.0.0.0")
                {
                    MessageBox.Show(
                        Translate("msgDBVersionIncorrect", GetParameterValue("db_version"), "", ""),
                        string.Format("{0}{1} {2}", Translate("ttlTorveNo"), Translate("lblVersion"),
                            Assembly.GetExecutingAssembly().GetName().Version), MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    Environment.Exit(0);
                    return;
                }

                // A club that is not licensed for the bar stops startup before any device or port
                // is opened.
                if (Club.BarLicensed == false)
                {
                    MessageBox.Show(Translate("msgInvalidLicense"), Translate("ttlTorveNo"), MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    Environment.Exit(0);
                    return;
                }

                mBarStandbyText = Translate("msgBarStandByText");

                // if no posPoint found, get first in the list
                if (!ConnectedUser.PosPoints.Contains(ClubLogon.ClientSettings.PosPointId))
                {
                    // A pos point id that the connected user does not have is replaced with 1
                    // before the lookup below.
                    ClubLogon.ClientSettings.PosPointId = 1;
                }

                try
                {
                    // If the lookup fails or returns nothing, reading Description throws, and the
                    // catch below shows a message box and exits the process.
                    SelectedPosPoint = ConnectedUser.PosPoints.FindById(ClubLogon.ClientSettings.PosPointId);
                    AddDebugLog("PosPoint: " + SelectedPosPoint.Description, Color.Empty, nameof(Main_Load));
                    AddDebugLog("Ticketprinter: " + ClubLogon.ClientSettings.BarTicketPrinter + ", PrintTicket = " + ClubLogon.ClientSettings.BarTicketPrinter, Color.Empty, nameof(Main_Load));
                    if (ConnectedDevices == null)
                    {
                        ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();
                    }
                    ConnectedDevices.Add(new ConnectedDeviceModel()
                    {
                        DeviceName = "Ticketprinter: " + ClubLogon.ClientSettings.BarTicketPrinter,
                        Tag = "Ticketprinter"
                    });

                    // DbOwnerBar -1 means it inherits DbOwner, and a 0 result is then raised to 1.
                    // For example, DbOwnerBar -1 with DbOwner 0 becomes 0 and then 1, and club 1
                    // is looked up.
                    if (ClubLogon.ClientSettings.DbOwnerBar == -1)
                    {
                        ClubLogon.ClientSettings.DbOwnerBar = ClubLogon.ClientSettings.DbOwner;
                    }
                    if (ClubLogon.ClientSettings.DbOwnerBar == 0)
                    {
                        ClubLogon.ClientSettings.DbOwnerBar = 1;
                    }
                    ConnectedUser.CurrentClub = ConnectedUser.Clubs.FindByClubId(ClubLogon.ClientSettings.DbOwnerBar);
                    // Assigning SelectedClub runs its setter, which writes ClubId and calls
                    // OnClubChange. The club's side effects therefore happen during startup, not
                    // only on a user choice.
                    SelectedClub = ConnectedUser.CurrentClub;
                }
                catch (Exception e)
                {
                    AddDebugLog(e, nameof(Main_Load));
                    MessageBox.Show("Pos point found for bar client " + ClubLogon.ClientSettings.PosPointId.ToString(),
                        "Bar Settings", MessageBoxButton.OK, MessageBoxImage.Error);
                    Environment.Exit(0);
                    return;
                }


                int nPayType = 0;
                if (GetParameterValue("bar_multi_paytype") == "1")
                {
                    nPayType += 1;
                }

                // The orders timer is created once, and started only when a table booker printer
                // is configured.
                if (!String.IsNullOrEmpty(ClubLogon.ClientSettings.BarTableBookerPrinter))
                {
                    if (TimerOrders == null)
                    {
                        TimerOrders = new DispatcherTimer();
                    }
                    TimerOrders.Start();
                }

                // Credit and cash buttons start disabled, before any employee has checked in.
                IsAddCreditButtonEnabled = false;
                IsPayWithCreditButtonEnabled = false;
                IsCashOperationsButtonEnabled = false;
                ConnectMiFare();
                string mComPortBarName = ClubLogon.ClientSettings.ComPortBar;

                // The configured name has to contain "COM". Only the port with that exact name
                // is opened.
                if (!String.IsNullOrEmpty(mComPortBarName) && mComPortBarName.Contains("COM"))
                {
                    // Only a port present in the system list with exactly the configured name is
                    // opened. Other ports are skipped, and the loop stops after the first port
                    // that opens.
                    string[] comPortsArray = SerialPort.GetPortNames();
                    foreach (string comPort in comPortsArray)
                    {
                        if (comPort != mComPortBarName)
                        {
                            continue;
                        }

                        Models.ComPort comPortModel = new Models.ComPort();

                        mComPort = comPortModel.OpenComPort(comPort);

                        if (mComPort != null)
                        {

                            AddDebugLog("OpenComPort ComPortBar " + ClubLogon.ClientSettings.ComPortBar, Color.Empty, "Main_Load");

                            // When checkin_mifare is "0", a barcode-only handler is attached.
                            // Otherwise the Mifare handler is used. Only one handler is attached,
                            // to the configured port.
                            if (GetParameterValue("checkin_mifare") == "0")
                            {
                                mComPort.DataReceived += new SerialDataReceivedEventHandler(mComPort_DataReceived_BarcodeOnly);
                                break;
                            }

                            mComPort.DataReceived += new SerialDataReceivedEventHandler(mComPort_DataReceived_Mifare);
                            break;
                        }

                    }
                }


                string mShopmasterURL = ClubLogon.ClientSettings.ShopMasterUrl;

                // The Shopmaster entry is added only for a URL that is not blank. It is added
                // through CurrentMainViewModel rather than this instance's own collection.
                if (!String.IsNullOrWhiteSpace(mShopmasterURL) && mShopmasterURL.Length > 0)
                {
                    if (CurrentMainViewModel.ConnectedDevices == null)
                    {
                        CurrentMainViewModel.ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();
                    }
                    CurrentMainViewModel.ConnectedDevices.Add(new ConnectedDeviceModel() { DeviceName = "Shopmaster: " + ClubLogon.ClientSettings.ShopMasterUrl });
                }

                string comPortDrawerBarName = ClubLogon.ClientSettings.ComPortDrawerBar;
                // The names EPSON, CITIZEN and STAR are skipped here, so only a plain port name
                // such as "COM4" is opened as a serial drawer port.
                if (!String.IsNullOrEmpty(ClubLogon.ClientSettings.ComPortDrawerBar) && comPortDrawerBarName.Length > 0 && comPortDrawerBarName != "EPSON" && comPortDrawerBarName != "CITIZEN" && comPortDrawerBarName != "STAR")
                {
                    AddDebugLog("OpenComPort ComPortDrawerBar " + ClubLogon.ClientSettings.ComPortDrawerBar, Color.Empty, "Main_Load");
                    string[] comPortsArray = SerialPort.GetPortNames();
                    foreach (string comPort in comPortsArray)
                    {
                        if (comPort == comPortDrawerBarName)
                        {
                            try
                            {
                                Models.ComPort comPortModel = new Models.ComPort();
                                mComPortDrawer = comPortModel.OpenComPort(comPortDrawerBarName);
                                if (mComPortDrawer != null)
                                {
                                    // Writes to the drawer port time out after 500 ms. A failure
                                    // to open is logged and shown as a warning, and startup
                                    // continues.
                                    mComPortDrawer.WriteTimeout = 500;
                                }
                                break;
                            }
                            catch (Exception ex)
                            {
                                AddDebugLog("Error ComPortDrawerBar: " + ex.Message, Color.Empty, "Main_Load");
                                MessageBox.Show("ComPortDrawerBar: " + ex.Message, "Drawer", MessageBoxButton.OK, MessageBoxImage.Warning);
                                break;
                            }
                        }

                    }
                }

                ConnectSmartCard();
                ConnectFingerPrint();

                PrintTicket.PrintController = new StandardPrintController();
                PrintTableTicket.PrintController = new StandardPrintController();
                // The ticket button is set from the saved setting. The IsAutomaticPrint assignment
                // on the next line then runs OnPrintButtonClick with the same value, so a saved
                // "print" setting can print right away if printing is immediate.
                SetTicketButton(ClubLogon.ClientSettings.BartenderPrint);
                IsAutomaticPrint = ClubLogon.ClientSettings.BartenderPrint;
                IsOnScreenKeyboardAllowed = ClubLogon.ClientSettings.BarShowPopupKeyboard;

                // Listening starts only after the ports, smart card and fingerprint reader are
                // connected above.
                StartListening();

                int nEmployee = 0;

                SetSalesToday();

                // The client starts showing the locked message with the member fields reset, and
                // focus goes to the member id box.
                SetInformation(Translate("lblLocked"), MessageType.Information, false);
                IsMemberIdTextBoxFocused = true;
                SetMemberDefault();
                //Watchfolderchanges
                string mPath = AppDomain.CurrentDomain.BaseDirectory;

                string ConfigWatchFolder = ClientFolders.DataFolder;

                if (System.IO.Directory.Exists(ConfigWatchFolder))
                {
                    // The watcher covers the client data folder and reports directory name, file
                    // name and attribute changes. It is created only when that folder exists.
                    mWatchfolder = new FileSystemWatcher()
                    {
                        NotifyFilter = NotifyFilters.DirectoryName,
                    };

                    mWatchfolder.NotifyFilter |= NotifyFilters.FileName;
                    mWatchfolder.NotifyFilter |= NotifyFilters.Attributes;
                    mWatchfolder.Path = ConfigWatchFolder;
                    mWatchfolder.EnableRaisingEvents = true;
                    AddDebugLog("Watchfolder <" + ConfigWatchFolder, Color.Empty, "Main_Load");

                }

                //Pos Point settings
                if (!SelectedPosPoint.ShowBorder)
                {
                    // The pos point's ShowBorder decides between no border and a 3D border, and
                    // its Maximize flag decides the initial window state.
                    CurrentWindowStyle = WindowStyle.None;
                }
                else
                {
                    CurrentWindowStyle = WindowStyle.ThreeDBorderWindow;
                }

                // Full screen comes from the client settings, not from the pos point.
                IsFullScreen = ClubLogon.ClientSettings.FullScreenMode;

                if (SelectedPosPoint.Maximize)
                {
                    CurrentWindowState = WindowState.Maximized;
                }
                else
                {
                    CurrentWindowState = WindowState.Normal;
                }
                //<BarTender Theme>
                IsLightTheme = ClubLogon.ClientSettings.LightTheme;


                //User can see shopmaster or the table plan
                int nTabCheckin = ClubLogon.ClientSettings.BarTenderClientCheckinScreenId;
                IsShopMasterEnabled = false;


                if (ConnectedUser.Parameters.IsParameterNumeric("version_min_bartender"))
                {
                    try
                    {
                        Int32 nVersionMinBartender = Convert.ToInt32(GetParameterValue("version_min_bartender"));
                        Int32 nTorveNoVersion = Convert.ToInt32(Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", ""));
                        if (nVersionMinBartender > nTorveNoVersion)
                        {
                            SetInformation("Club Upgrader started...", MessageType.Information, true);
                            AddDebugLog(ConnectedUser.UpgradeTorveNoClients(mPath, ConnectedUser.ClientEdition.Bartender), Color.Empty, nameof(Main_Load));
                        }
                    }
                    catch (Exception ex)
                    {
                        AddDebugLog(ex, nameof(Main_Load));
                    }
                }
                //Payment terminal
                if (!String.IsNullOrEmpty(ClubLogon.ClientSettings.BankTerminalMaster) && ClubLogon.ClientSettings.BankTerminalMaster != "1" && ClubLogon.ClientSettings.BankTerminalProtocol.ToUpper() == "C-TEP" && ClubLogon.ClientSettings.ComPortBanksys.Length > 0)
                {
                    // With master value "2" it always connects. For any other value it connects
                    // only when no TorveNo process is running, which leaves the terminal to
                    // that process when it is.
                    if (ClubLogon.ClientSettings.BankTerminalMaster == "2" || Process.GetProcessesByName("TorveNo").Length == 0)
                    {
                        // The terminal is used only when a master value is set and is not "1", the
                        // protocol is C-TEP in any letter case, and a terminal port is configured.
                        string mTerminalPort = ClubLogon.ClientSettings.ComPortBanksys;

                        // Connecting to the terminal runs on a background task, so startup does
                        // not wait for it, and its errors are only logged.
                        Task.Run(() =>
                        {
                            try
                            {
                                double mPortNumber;
                                // A numeric port value is treated as a TCP port. For example,
                                // "5000" connects on TCP port 5000. Any other text, such as
                                // "COM3", is passed through as a serial port name.
                                if (IsNum(mTerminalPort, out mPortNumber))
                                {
                                    Int32 mTCP = Convert.ToInt32(mPortNumber);
                                    ((App)System.Windows.Application.Current).TerminalService = new CTEPDotNetLib.Service(mTCP.ToString(), lMainWindow);
                                    if (ConnectedDevices == null)
                                    {
                                        ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();
                                    }
                                    ConnectedDevices.Add(new ConnectedDeviceModel() { DeviceName = string.Format("Payment terminal: Connected on port {0}", mTCP) });
                                }
                                else
                                {
                                    ((App)System.Windows.Application.Current).TerminalService = new CTEPDotNetLib.Service(mTerminalPort, lMainWindow);
                                    if (ConnectedDevices == null)
                                    {
                                        ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();
                                    }
                                    ConnectedDevices.Add(new ConnectedDeviceModel() { DeviceName = "Payment terminal: Connected on " + mTerminalPort });
                                }

                                if (IsNum(mTerminalPort, out _))
                                {
                                    AddDebugLog("Searching for terminal on TCP/IP port " + mTerminalPort, Color.Empty, "Main_Load");
                                }
                                else
                                {
                                    AddDebugLog("Searching for terminal on serial port " + mTerminalPort, Color.Empty, "Main_Load");
                                }
                                ((App)System.Windows.Application.Current).TerminalService.startService();
                            }
                            catch (Exception ex)
                            {
                                AddDebugLog("Terminal connection failed: " + ex.Message, Color.Empty, "Main_Load");
                            }
                        });
                    }
                }
                if (ConnectedDevices == null)
                {
                    ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();
                }
                // These entries are added whatever the ports' state, so the device list also shows
                // the configured names when opening failed or no name was set.
                ConnectedDevices.Add(new ConnectedDeviceModel() { DeviceName = "Serial Port: " + ClubLogon.ClientSettings.ComPortBar, Tag = "SerialPort" });
                ConnectedDevices.Add(new ConnectedDeviceModel() { DeviceName = "ComPort Drawer Bar: " + ClubLogon.ClientSettings.ComPortDrawerBar, Tag = "ComPortDrawerBar" });
                //Listen to UpdateDashBoard sent from server
                StartSignalR();
                // An employee id given at startup takes precedence. The default bar employee is
                // checked in only when no startup id was given and the idle time parameter is "0".
                if (((App)System.Windows.Application.Current).mStartUpEmployeeId > 0)
                {
                    CheckInEmployee(((App)System.Windows.Application.Current).mStartUpEmployeeId.ToString());
                    IsLockButtonEnabled = true;
                }
                else
                {
                    if (int.TryParse(GetParameterValue("employee_default_bar"), out nEmployee)
                    && GetParameterValue("employee_idle_time_bar") == "0")
                    {
                        CheckInEmployee(nEmployee.ToString());
                        IsLockButtonEnabled = true;
                    }
                }
                // Table counts are set last, after SignalR is started and any employee check-in is
                // done.
                SetCountTables(true);
                AddDebugLog("Main_Load End", Color.Empty, nameof(Main_Load));
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(Main_Load));
            }
        }

        /// <summary>
        /// The main window is shown and activated only after Main_Load returns on the dispatcher.
        /// IsInitialLoading is cleared after that.
        /// </summary>
        private async Task LoadMainContent()
        {
            try
            {
                // Main_Load runs on the UI dispatcher because it sets bound properties and opens
                // message boxes.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    Main_Load();
                });

                //Only after the initialization is done the MainWindow is shown
                lMainWindow.Show();
                lMainWindow.Activate();
                // Main_Load catches its own exceptions, so the window is still shown after one of
                // them. Only its Environment.Exit paths stop the window from appearing.
                IsInitialLoading = false;
            }
            catch(Exception ex)
            {
                HandleGeneralError(ex , nameof(LoadMainContent));
            }

        }

        /// <summary>
        /// Returns the client to the state it has before any employee checks in: no employee,
        /// payment and editing disabled, employee-only buttons hidden, and the options menu
        /// emptied.
        /// </summary>
        public void LockApplication()
        {
            try
            {
                AddDebugLog("LockApplication", Color.Empty, nameof(LockApplication));
                // Clearing the employee also clears App.ConnectedUser.CurrentEmployee and makes
                // PosPointIsEnable false through the CurrentEmployee setter.
                CurrentEmployee = null;
                // The backing field is set directly, so the change is raised here by hand before
                // the sale page reads CanArticleMove.
                _CanArticleMove = false;
                OnPropertyChanged(nameof(CanArticleMove));
                SetMemberDefault();
                CloseOpenedPopup();
                if (CalculationPageViewModel != null)
                {
                    CalculationPageViewModel.FrameContent.IsEnabled = false;
                    CalculationPageViewModel.IsPaymentEnabled = false;
                }

                IsAddCreditButtonEnabled = false;
                IsPayWithCreditButtonEnabled = false;
                IsOpenDrawerButtonEnabled = false;
                IsDiscountButtonEnabled = false;
                IsSetPrintButtonEnabled = false;
                IsCashOperationsButtonEnabled = false;
                IsLockButtonEnabled = false;
                IsGiftCardButtonEnabled = false;

                IsSelectedPosPointButtonEnable = false;

                SetInformation(Translate("lblLocked"), MessageType.Information, false);
                SetSalesToday();
                IsLockButtonEnabled = false;
                IsLeftNavigationViewEnabled = false;
                PrintButtonVisibility = Visibility.Collapsed;
                SentTotableButtonVisibility = Visibility.Collapsed;
                OpenDrawerButtonVisibility = Visibility.Collapsed;
                UndoButtonVisibility = Visibility.Collapsed;
                IsUnoButtonEnabled = false;
                // The move-article button is updated only when the frame currently shows a
                // SalePage whose DataContext is a SaleViewModel.
                if (SelectedPage != null && SelectedPage.Content != null &&
                    SelectedPage.Content is SalePage salePage &&
                    salePage.DataContext is SaleViewModel vm)
                {
                    vm.SetMoveArticleButtonVisibility(CanArticleMove);
                }
                PosSettingsVisibility = Visibility.Collapsed;
                HasAccessToCurrentEmployee = false;
                MoreButtonVisibility = Visibility.Collapsed;
                AddSubscriptionButtonVisibility = Visibility.Collapsed;
                GuestButtonVisibility = Visibility.Collapsed;
                CheckInMemberButtonVisibility = Visibility.Collapsed;
                IsSearchMemberEnabled = false;
                IsMemberInfoClickedEnabled = false;
                // A new empty collection replaces the options menus, so no option stays selectable
                // while the client is locked.
                OptionsMenus = new ObservableCollection<MenuModel>();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(LockApplication));
            }
        }
        #endregion
    }
}
