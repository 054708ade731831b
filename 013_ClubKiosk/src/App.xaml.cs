/*
 * Boots the kiosk and then serves as its shared session hub. A modal logon dialog signs in
 * automatically. Its completion handler loads resources, builds the club, picks the check-in
 * display, sets the language, starts the card reader and opens the main window, then closes the
 * dialog. Screens read the club, display and user from this object, translate labels through it,
 * keep the current visitor's details in its session properties and listen to LanguageChanged.
 * Exceptions from the UI thread, the app domain and unobserved tasks are logged through the
 * connected user once one exists.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Club_Kiosk.Services;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.Models;

namespace Club_Kiosk
{
    public partial class App : Application
    {
        /// <summary>
        /// Backing field for CultureId; Translate may fill it straight from the user's culture,
        /// which skips LanguageChanged.
        /// </summary>
        string _cultureId;

        public ClubLogon ClubLogon { get; set; }
        public ConnectedUser ConnectedUser { get; set; }
        public Club Club { get; set; }
        public ClientDisplay ClientDisplay { get; set; }

        /// <summary>
        /// Per-visitor state, filled by the screens during one kiosk visit and cleared again by
        /// ResetSession.
        /// </summary>
        public Member SessionMember { get; set; }
        public string SessionFirstName { get; set; }
        public string SessionLastName { get; set; }
        public bool IsGuest { get; set; }
        public int OpenVisits { get; set; }
        public int TotalVisits { get; set; }
        public int VisitNumber { get; set; }

        public KioskEidData SessionEidInfo { get; set; }
        /// <summary>
        /// Set only once the logon completes; null before that and again after exit.
        /// </summary>
        public EidReaderService EidReader { get; private set; }

        /// <summary>
        /// Called when the main window returns to the attract screen, so the next visitor starts
        /// with no member, names, visit counters or card data.
        /// </summary>
        public void ResetSession()
        {
            SessionMember = null;
            SessionFirstName = null;
            SessionLastName = null;
            IsGuest = false;
            OpenVisits = 0;
            TotalVisits = 0;
            VisitNumber = 0;
            SessionEidInfo = null;
        }

        public string CultureId
        {
            get
            {
                return _cultureId;
            }
            set
            {
                // Compared without case, so switching from "nl" to "NL" raises no event and keeps
                // the old casing.
                if (string.Equals(_cultureId, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _cultureId = value;
                LanguageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler LanguageChanged;

        /// <summary>
        /// Returns an empty string when no user is connected or id is empty, and callers supply
        /// their own text in that case. On first use without a culture, the user's own culture is
        /// adopted.
        /// </summary>
        public string Translate(string id)
        {
            if (ConnectedUser == null || string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(CultureId))
            {
                _cultureId = ConnectedUser.CultureId;
            }

            return ConnectedUser.LanguageResources.Translate(id, CultureId);
        }

        /// <summary>
        /// Same as the single-id overload, with up to three arguments passed through to the
        /// resource text.
        /// </summary>
        public string Translate(string id, string arg1, string arg2 = "", string arg3 = "")
        {
            if (ConnectedUser == null || string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(CultureId))
            {
                _cultureId = ConnectedUser.CultureId;
            }

            return ConnectedUser.LanguageResources.Translate(id, CultureId, arg1, arg2, arg3);
        }

        /// <summary>
        /// Hooked in the constructor so errors during startup and logon are caught too; the
        /// handlers only log once ConnectedUser is set.
        /// </summary>
        public App()
        {
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            string appName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);

            // AutoLogOn makes the dialog sign in by itself. ShowDialog runs its own message loop,
            // so OnStartup waits here until the dialog closes, and ClubLogon_Completed runs inside
            // that loop.
            ClubLogon = new ClubLogon(new ServerCredentialModel { AutoLogOn = true }, appName);
            ClubLogon.CompleteEventHost.CompletedEventTriggered += ClubLogon_Completed;

            ClubLogon.Closed += ClubLogon_Closed;
            ClubLogon.ShowInTaskbar = true;
            ClubLogon.ShowDialog();
        }

        /// <summary>
        /// Being async void, this handler must catch every failure itself; any exception shows a
        /// message and ends the app with exit code 1.
        /// </summary>
        async void ClubLogon_Completed(object sender, EventArgs e)
        {
            try
            {
                if (ClubLogon?.ConnectedUser == null)
                {
                    return;
                }

                // Set before the awaits so the exception handlers can log, and so ClubLogon_Closed
                // does not shut the app down.
                ConnectedUser = ClubLogon.ConnectedUser;

                await ConnectedUser.UpgradeFactory.UpgradeResources();

                ConnectedUser.CurrentClub = new Club(ConnectedUser, ClubLogon.ClientSettings.DbOwner);
                Club = ConnectedUser.CurrentClub;

                // May be null; ApplyDisplaySettings, the idle timeout and the logo code each
                // handle a missing display.
                ClientDisplay = ConnectedUser.ClientDisplays.FindById(ClubLogon.ClientSettings.CheckinDisplayId);

                CultureId = ClubLogon.ClientSettings.Language;

                // The result of Connect is not checked, so the kiosk opens even when no reader is
                // attached.
                EidReader = new EidReaderService(ConnectedUser);
                EidReader.Connect();

                // The main window is shown before the dialog is closed, so a window is already
                // open when the dialog goes away.
                MainWindow main = new MainWindow();
                ApplyDisplaySettings(main);
                MainWindow = main;
                main.Show();

                ClubLogon.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Club Kiosk", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown(1);
            }
        }

        /// <summary>
        /// Without a display record the window is locked into borderless full screen and hidden
        /// from the taskbar. Otherwise Maximize chooses between that and a normal resizable window,
        /// and HideTaskbar alone decides taskbar visibility.
        /// </summary>
        void ApplyDisplaySettings(Window window)
        {
            ClientDisplay display = ClientDisplay;
            if (display == null)
            {
                window.WindowState = WindowState.Maximized;
                window.WindowStyle = WindowStyle.None;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowInTaskbar = false;

                return;
            }

            if (display.Maximize)
            {
                window.WindowState = WindowState.Maximized;
                window.WindowStyle = WindowStyle.None;
                window.ResizeMode = ResizeMode.NoResize;
            }
            else
            {
                window.WindowState = WindowState.Normal;
                window.WindowStyle = WindowStyle.SingleBorderWindow;
                window.ResizeMode = ResizeMode.CanResize;
            }

            window.ShowInTaskbar = !display.HideTaskbar;
        }

        /// <summary>
        /// Closing the dialog before any logon has completed ends the app; after a logon the main
        /// window keeps it running.
        /// </summary>
        void ClubLogon_Closed(object sender, EventArgs e)
        {
            if (ConnectedUser == null)
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Marking the exception handled keeps the kiosk running after a UI-thread error; a failure
        /// while logging is ignored so the handler cannot throw again.
        /// </summary>
        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                ConnectedUser?.InsertLoggingError(e.Exception);
            }
            catch
            {
            }

            e.Handled = true;
        }

        /// <summary>
        /// Only logs; this event cannot keep the process alive.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception ex)
            {
                try
                {
                    ConnectedUser?.InsertLoggingError(ex);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Marks the exception as observed after logging it.
        /// </summary>
        void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                ConnectedUser?.InsertLoggingError(e.Exception);
            }
            catch
            {
            }

            e.SetObserved();
        }

        /// <summary>
        /// The reader is disposed first with errors ignored. Environment.Exit then ends the process
        /// with the same exit code even if other threads are still running.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                EidReader?.Dispose();
            }
            catch (Exception)
            {
            }
            finally
            {
                EidReader = null;
            }

            base.OnExit(e);
            Environment.Exit(e.ApplicationExitCode);
        }
    }
}
