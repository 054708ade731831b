using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.Models;

namespace TorveNo
{
    /// <summary>
    /// Start of the desktop: arguments, single instance, logon, startup data, licence, then the main window.
    /// </summary>
    public partial class App : Application
    {
        private ClubLogon _clubLogon;
        private ClientSettings _clientSettings;
        private AppTheme _theme = AppTheme.Dark;

        /// <summary>Raised after the theme changed, so screens can redraw their theme-bound parts.</summary>
        public static event Action ThemeChanged;

        /// <summary>Set when the application is ending; windows then close without asking.</summary>
        public static bool Quitting { get; set; }

        /// <summary>The logged-on database user, given by the logon window.</summary>
        public ConnectedUser ConnectedUser { get; set; }

        /// <summary>The settings of this client (ini file), from the logon window.</summary>
        public ClientSettings ClientSettings
        {
            get { return _clubLogon?.ClientSettings ?? (_clientSettings ??= new ClientSettings(true)); }
        }

        public AppTheme Theme => _theme;

        public bool IsDarkTheme => _theme == AppTheme.Dark;

        public void ToggleTheme() => SetTheme(IsDarkTheme ? AppTheme.Light : AppTheme.Dark);

        /// <summary>Switches the theme, remembers it in the client settings and tells the screens.</summary>
        public void SetTheme(AppTheme aTheme)
        {
            _theme = aTheme;
            ApplyTheme();
            try { ClientSettings.LightTheme = aTheme == AppTheme.Light; }
            catch (Exception ex) { DebugLog.Warn("theme: " + ex.Message, "Startup"); }
            ThemeChanged?.Invoke();
        }

        public App()
        {
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            RenderFailure.OnStartup();
            WindowBranding.Register();
            AppStartup.ReadArguments(e.Args);
            if (!AppStartup.MayStart(e.Args))
            {
                Shutdown();
                return;
            }

            try { _theme = ClientSettings.LightTheme ? AppTheme.Light : AppTheme.Dark; }
            catch { }
            ApplyTheme();

            _clubLogon = new ClubLogon(BuildLogonCredentials(e.Args), Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location));
            _clubLogon.CompleteEventHost.CompletedEventTriggered += ClubLogon_Completed;
            _clubLogon.ShowDialog();

            // The logon closes itself on success; a null user means it was cancelled or failed.
            if (ConnectedUser == null
                || !AppStartup.StartupCommon(ConnectedUser, ClientSettings, null)
                || !AppStartup.CheckLicenseAndSystemDate(ConnectedUser, ClientSettings))
            {
                Shutdown();
                return;
            }

            ApplyTexts();
            var lMain = new MainWindow(ConnectedUser);
            MainWindow = lMain;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            lMain.PlaceOnStartupScreen(ClientSettings);
            lMain.Show();
            lMain.AfterStartup();
        }

        /// <summary>A lost render thread restarts the program; any other error gets the error dialog, which may end the program.</summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            if (RenderFailure.Handle(e.Exception, ConnectedUser)) return;
            if (ErrorReporter.HandleUnhandled(e.Exception))
            {
                Quitting = true;
                Shutdown();
            }
        }

        /// <summary>Four or more arguments are user, password, server and database; without them the stored logon is used.</summary>
        private static ServerCredentialModel BuildLogonCredentials(string[] aArgs)
        {
            if (aArgs != null && aArgs.Length >= 4)
            {
                return new ServerCredentialModel
                {
                    UserName = aArgs[0],
                    Password = aArgs[1],
                    Server = aArgs[2],
                    Catalog = aArgs[3],
                    AutoLogOn = true
                };
            }
            return new ServerCredentialModel { AutoLogOn = true };
        }

        private async void ClubLogon_Completed(object sender, EventArgs e)
        {
            if (_clubLogon?.ConnectedUser == null) return;
            _clubLogon.CompleteEventHost.CompletedEventTriggered -= ClubLogon_Completed;
            ConnectedUser = _clubLogon.ConnectedUser;
            try
            {
                await _clubLogon.SetProgress(70, string.Empty);
                await AppStartup.UpgradeResourcesAsync(ConnectedUser);
                await _clubLogon.SetProgress(100, string.Empty);
            }
            catch (Exception ex) { DebugLog.Warn("logon: " + ex.Message, "Startup"); }
            _clubLogon.Close();
        }
    }
}
