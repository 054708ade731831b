/*
 * Runs the kiosk's main window: it fills the shared country list, keeps the navigation service and
 * the main window, and posts a start-up message. It then starts a background step that starts the
 * identity-card reader listener once and logs in. When the login returns, it goes back to the UI
 * thread to hide the progress indicator, open the member choice page and show the window. If
 * anything fails, the error is reported, the login and navigation are tried once more, and the
 * window is shown either way. It also exposes bindable state for the information bar (text,
 * visibility, icon), the full-screen switch and the display settings flyout, plus commands to
 * close the bar and toggle the flyout.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Properties;
using ClubTablet.Services;
using ClubTablet.Utilities;
using Drabezo.TorveNo.DataLayer;
using Egelke.Eid.Client;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Application = System.Windows.Application;
using ClubTablet.Views;
using System.Windows.Input;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;

namespace ClubTablet.ViewModels
{
    /// <summary>
    /// Relies on members inherited from BaseViewModel: CurrentMainWindow, CurrentMainViewModel, the
    /// Loading flag and HandleGeneralError. Most methods here pass their exceptions to
    /// HandleGeneralError instead of letting them escape.
    /// </summary>
    public class MainWindowViewModel : BaseViewModel
    {
       
        /// <summary>
        /// Static, so every instance shares one reference. The constructor assigns it before
        /// MainWindow_Loaded starts, because the code after the login reads it to show and activate
        /// the window.
        /// </summary>
        public static MainWindow mainWindow;
        public UpdateService _updateService;
        public bool isupdateing;
        public System.Threading.Timer RebootTimer;
        public NavigationService NavigationService;
        /// <summary>
        /// The order matters: the navigation service and mainWindow must be set before
        /// MainWindow_Loaded is called, because its continuation navigates and shows the window.
        /// </summary>
        public MainWindowViewModel(NavigationService navigationService)
        {
            // The shared country list is filled first, so it is ready before any page is navigated
            // to.
            GlobalValues.Countries = Countries.GetAllWithSeparator("BE");

            //set navigation
            NavigationService = navigationService;

            //set mainwindow
            mainWindow = CurrentMainWindow;

            //set information
            CurrentMainViewModel?.SetInformation("starting kiosk on " + Environment.MachineName, MessageType.Information);

            //after loding
            MainWindow_Loaded();
        }
        
       

        #region Properties
        private bool _IsFullScreen;
        private Visibility _HomeButtonVisibility = Visibility.Collapsed;
        private string _LastText = "";
        private Visibility _LastTextVisibility = Visibility.Collapsed;
        public bool openDisplayAndInputSettingsFlyoutPopup;
        private ImageSource _infoIcon;
        public Visibility HomeButtonVisibility
        {
            get => _HomeButtonVisibility;
            set
            {
                _HomeButtonVisibility = value;
                OnPropertyChanged("HomeButtonVisibility");
            }
        }
        /// <summary>
        /// Setting true makes the window borderless, topmost and sized to the whole primary screen.
        /// Setting false restores a resizable bordered window that fills the work area.
        /// </summary>
        public bool IsFullScreen
        {
            get { return _IsFullScreen; }
            set
            {
                _IsFullScreen = value;
                if (value)
                {
                    ShowFullScreenWithoutTaskbar(CurrentMainWindow);
                }
                else
                {
                    ShowFullScreenWithTaskbar(CurrentMainWindow);
                }

                // The flyout flag is flipped rather than cleared, so a flyout that was open when
                // the mode was chosen closes. Setting this property while the flyout is closed
                // opens it.
                OpenDisplayAndInputSettingsFlyoutPopup = !OpenDisplayAndInputSettingsFlyoutPopup;
                OnPropertyChanged("IsFullScreen");
            }
        }
        public bool OpenDisplayAndInputSettingsFlyoutPopup
        {
            get => openDisplayAndInputSettingsFlyoutPopup;
            set
            {
                openDisplayAndInputSettingsFlyoutPopup = value;
                OnPropertyChanged("OpenDisplayAndInputSettingsFlyoutPopup");
            }
        }
        public string LastText
        {
            get => _LastText;
            set
            {
                _LastText = value;
                OnPropertyChanged("LastText");
            }
        }
        public Visibility LastTextVisibility
        {
            get => _LastTextVisibility;
            set
            {
                _LastTextVisibility = value;
                OnPropertyChanged("LastTextVisibility");
            }
        }
        public ImageSource InfoIcon
        {
            get => _infoIcon;
            set
            {
                _infoIcon = value;
                OnPropertyChanged("InfoIcon");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Picks an icon by message type; any other type leaves the previous icon in place.
        /// PlayWavResource is not read here.
        /// </summary>
        public void SetInformation(string aInfo, MessageType messageType = MessageType.Information, bool PlayWavResource = true)
        {
            try
            {
                if (messageType == MessageType.Information) { InfoIcon = new BitmapImage(new Uri("pack://application:,,,/Resources/info.png")); }
                else if (messageType == MessageType.Critical) { InfoIcon = new BitmapImage(new Uri("pack://application:,,,/Resources/Error.png")); }
                else if (messageType == MessageType.Warning) { InfoIcon = new BitmapImage(new Uri("pack://application:,,,/Resources/warning.png")); }

                // Null or empty text only hides the bar; LastText keeps its previous value, so
                // showing the bar again would redisplay the old message.
                if (string.IsNullOrEmpty(aInfo)) { LastTextVisibility = Visibility.Collapsed; }
                else
                {
                    LastTextVisibility = Visibility.Visible;
                    LastText = aInfo;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetInformation");
            }
        }

        //load main window and login
        private async void MainWindow_Loaded()
        {
            // ConfigureAwait(true) resumes on the captured UI context, which HideProgressView,
            // Navigate and the window calls need. Any exception thrown by the background login
            // passes through the await into the catch below.
            try
            {
                //start asinc
                await Task.Run(() =>
                             {
                                 // Only reader start-up errors are swallowed here, so the login
                                 // still runs without card events. Login errors are not caught
                                 // here and reach the outer catch.
                                 try
                                 {
                                     // The reader object is created only when the shared field is
                                     // null, so later view models reuse the one listener instead
                                     // of starting another.
                                     if (GlobalValues.bEIDConnector == null)
                                     {
                                         GlobalValues.bEIDConnector = new Readers(ReaderScope.Terminal);//One instance is recomended
                                         GlobalValues.bEIDConnector.StartListen();
                                     }
                                 }
                                 catch
                                 {
                                     //just go on when eidconnector did not start
                                 }

                                 //login
                                 TorveNoUtility.Login(Settings.Default.ConnectionString, Application.Current.Dispatcher);
                             }).ConfigureAwait(true);

                //Stop progresbar
                HideProgressView();

                //navigate to memberchoise
                NavigationService.Navigate(new MemberChoice());

                //show source window
                mainWindow.Visibility = Visibility.Visible;
                mainWindow.Activate();
            }

            catch (Exception ex)
            {
                // This is reached when the login or any later step fails. The error is reported,
                // and then the same login and navigation are run once more.
                HandleGeneralError(ex, "MainWindow_Loaded");

                // Second login attempt, again in the background, when anything after the
                // background step throws.
                try
                {
                    // This retry also runs the login on a pool thread. If it fails too, the error
                    // is reported and no further attempt is made.
                    await Task.Run(() => TorveNoUtility.Login(Settings.Default.ConnectionString, Application.Current.Dispatcher)).ConfigureAwait(true);
                    HideProgressView();
                    NavigationService.Navigate(new MemberChoice());
                }
                catch (Exception retryEx)
                {
                    HandleGeneralError(retryEx, "MainWindow_Loaded");
                }

                // The window is shown and activated whether the retry worked or not, so the kiosk
                // is never left hidden after start-up.
                mainWindow.Visibility = Visibility.Visible;
                mainWindow.Activate();
            }
        }

        /// <summary>
        /// pas de windows vollledig maximaliseren
        /// </summary>
        /// <param name="window"></param>
        public void ShowFullScreenWithoutTaskbar(Window window)
        {
            try
            {
                // Removing the border, blocking resizing and staying topmost, together with a size
                // equal to the primary screen, lets the window cover the taskbar.
                window.WindowStyle = WindowStyle.None;
                window.ResizeMode = ResizeMode.NoResize;
                window.Topmost = true;

                // Get the dimensions of the primary screen
                window.Left = 0;
                window.Top = 0;
                window.Width = SystemParameters.PrimaryScreenWidth;
                window.Height = SystemParameters.PrimaryScreenHeight;

                // Switching to Normal before Maximized makes the maximize a real state change.
                // Without it, a window that is already maximized would not be re-laid out with the
                // new style.
                window.WindowState = WindowState.Normal;
                window.WindowState = WindowState.Maximized;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ShowFullScreenWithoutTaskbar");
            }
        }

        /// <summary>
        /// pas de windows vollledig maximaliseren
        /// </summary>
        /// <param name="window"></param>
        public void ShowFullScreenWithTaskbar(Window window)
        {
            try
            {
                // The bordered, resizable style and the work-area size (the screen minus the
                // taskbar) leave the taskbar visible.
                window.WindowStyle = WindowStyle.ThreeDBorderWindow;
                window.ResizeMode = ResizeMode.CanResize;
                window.Topmost = false;

                var bounds = SystemParameters.WorkArea;

                window.Left = 0;
                window.Top = 0;
                window.Width = bounds.Width;
                window.Height = bounds.Height;

                window.WindowState = WindowState.Normal;
                window.WindowState = WindowState.Maximized;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ShowFullScreenWithTaskbar");
            }
        }

        private void Killtask(string task)
        {
            // Double quotes are stripped from the name before it is wrapped in quotes. For
            // example, notepad.exe gives the arguments /F /IM "notepad.exe", and a null name gives
            // an empty quoted image name.
            var startInfo = new ProcessStartInfo("taskkill", "/F /IM \"" + task?.Replace("\"", "") + "\"");
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            var p = new Process();
            p.StartInfo = startInfo;
            p.Start();
            // This blocks the calling thread until taskkill has exited.
            p.WaitForExit();
        }

        private void OpenTask(string task)
        {
            // Hands the string to the shell, so it can be a program path or any file with an
            // associated application.
            Process.Start(task);
        }

        /// <summary>
        /// Show progress view [ webpage ]
        /// </summary>
        public void ShowProgressView()
        {
            try
            {
                // Loading is inherited state that the view binds to. These two methods only flip
                // it, and any exception from its change notification is reported.
                Loading = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ShowProgressView");
            }
        }

        /// <summary>
        /// Hide progress view [ webpage ]
        /// </summary>
        public void HideProgressView()
        {
            try
            {
                Loading = false;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "HideProgressView");
            }
        }

        #endregion

        #region Commands
        //closed information UI with X
        private ICommand closeInformationUI;
        public ICommand CloseInformationUI
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return closeInformationUI ?? (closeInformationUI = new CommandHandler(
                    param =>
                    {
                        LastTextVisibility = Visibility.Collapsed;
                    }
                    , true));
            }
        }

        //Open Settings with scherm icon
        private ICommand displayAndInputSettingsCommand;
        public ICommand DisplayAndInputSettingsCommand
        {
            get
            {
                return displayAndInputSettingsCommand ?? (displayAndInputSettingsCommand = new CommandHandler(
                    param =>
                    {
                        // Toggles the flag, so the same icon both opens and closes the flyout.
                        OpenDisplayAndInputSettingsFlyoutPopup = !OpenDisplayAndInputSettingsFlyoutPopup;
                    }
                    , true));
            }
        }
        #endregion
    }


}
