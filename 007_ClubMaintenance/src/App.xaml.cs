using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.Models;

namespace ClubMaintenance
{
    /// <summary>
    /// Club Maintenance starts with the database logon (TorveNo passes user, password, server and
    /// database), then an employee with rights on the settings signs in, and the main window opens.
    /// </summary>
    public partial class App : Application
    {
        public ClubLogon ClubLogon { get; private set; }
        public ConnectedUser ConnectedUser { get; private set; }
        public Drabezo.TorveNo.Logon.ClientSettings ClientSettings { get; private set; }

        /// <summary>Raised after the theme brushes changed, so windows can redraw their frame.</summary>
        public static event Action ThemeChanged;

        private AppTheme _theme = AppTheme.Light;

        public AppTheme Theme
        {
            get => _theme;
            set
            {
                if (_theme == value) return;
                _theme = value;
                bool lDark = value == AppTheme.Dark;
                SetBrush("Text", lDark ? "#F9FAFB" : "#111827");
                SetBrush("Text2", lDark ? "#9CA3AF" : "#6B7280");
                SetBrush("Surface", lDark ? "#1F2937" : "#FFFFFF");
                SetBrush("Background", lDark ? "#111827" : "#F3F4F6");
                SetBrush("BorderStrong", lDark ? "#4B5563" : "#9CA3AF");
                SetBrush("WarnSoft", lDark ? "#451A03" : "#FEF3C7");
                ThemeChanged?.Invoke();
            }
        }

        private void SetBrush(string aKey, string aColor)
        {
            Resources[aKey] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(aColor));
        }

        public App()
        {
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            string lAppName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            ServerCredentialModel lCredentials = new ServerCredentialModel { AutoLogOn = true };
            // TorveNo starts the tool with user, password, server and database.
            if (e.Args.Length == 4)
            {
                lCredentials.UserName = e.Args[0];
                lCredentials.Password = e.Args[1];
                lCredentials.Server = e.Args[2];
                lCredentials.Catalog = e.Args[3];
            }
            ClubLogon = new ClubLogon(lCredentials, lAppName);
            ClubLogon.CompleteEventHost.CompletedEventTriggered += ClubLogon_Completed;
            ClubLogon.Closed += ClubLogon_Closed;
            ClubLogon.ShowDialog();
        }

        private void ClubLogon_Completed(object sender, EventArgs e)
        {
            try
            {
                if (ClubLogon?.ConnectedUser == null) return;
                ClientSettings = ClubLogon.ClientSettings;
                ConnectedUser lUser = ClubLogon.ConnectedUser;
                lUser.CurrentClub = new Club(lUser, ClientSettings.DbOwner);

                SignInWindow lSignIn = new SignInWindow(lUser);
                if (lSignIn.ShowDialog() != true || lSignIn.Employee == null)
                {
                    Shutdown();
                    return;
                }
                lUser.CurrentEmployee = lSignIn.Employee;
                ConnectedUser = lUser;

                MainWindow lMain = new MainWindow(lUser);
                MainWindow = lMain;
                ShutdownMode = ShutdownMode.OnMainWindowClose;
                lMain.Show();
                ClubLogon.Close();
            }
            catch (Exception ex)
            {
                LogException(ex);
                MessageBox.Show(ex.Message, "Club Maintenance", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown(1);
            }
        }

        /// <summary>A cancelled or failed logon ends the program; after a sign-in the main window lives on.</summary>
        private void ClubLogon_Closed(object sender, EventArgs e)
        {
            if (ConnectedUser == null) Shutdown();
        }

        /// <summary>Writes the error to the club's logging; without a connection it is dropped.</summary>
        public void LogException(Exception aException)
        {
            try
            {
                (ConnectedUser ?? ClubLogon?.ConnectedUser)?.InsertLoggingError(aException);
            }
            catch
            {
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogException(e.Exception);
            MessageDialog.Warn(null, T.Get("lblError"), e.Exception.Message);
            e.Handled = true;
        }
    }
}
