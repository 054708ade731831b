/*
 * Drives the splash screen shown while the database connection is made. The constructor picks
 * status texts for the current culture and a random SplashCard. ConnectCommand then either
 * completes straight away when no credentials were supplied, or runs ConnectCommandExecute. That
 * method builds a SQL Server connection string, creates a ConnectedUser and requests a connection
 * on a worker thread. It then stores the user on MainWindow, saves the login settings unless they
 * came in as parameters, and raises MainWindow.CompleteEventHost. On failure it shows an error for
 * ErrorDisplayMs, then passes the same credentials to the club logon page.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;
using Drabezo.TorveNo.Logon.Models;
using Drabezo.TorveNo.Logon.Views;
using System;
using System.Data.Common;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Drabezo.TorveNo.Logon.ViewModels
{
    public class SplashViewModel : BaseViewModel
    {
        /// <summary>
        /// Owning window. It supplies ApplicationName, receives ConnectedUser and is signalled
        /// through CompleteEventHost.
        /// </summary>
        public ClubLogon MainWindow;
        private ServerCredentialModel ServerCredentialModel;
        /// <summary>
        /// True when the credentials came in as parameters; in that case nothing is written to the
        /// stored settings.
        /// </summary>
        private readonly bool mParametersProvided;
        /// <summary>
        /// Stops the connection from running twice; it is never reset in this class, so a later
        /// call returns at once even after a failure.
        /// </summary>
        private bool mConnectStarted;
        /// <summary>
        /// How long the failure message stays visible before the logon page opens: 1200 ms, or 1.2
        /// s.
        /// </summary>
        private const int ErrorDisplayMs = 1200;

        /// <summary>
        /// Localised status texts, filled once by SetTexts in the constructor.
        /// </summary>
        private string mTxtConnecting;
        private string mTxtOpening;
        private string mTxtInitialising;
        private string mTxtInitialised;
        private string mTxtFailed;

        public SplashCard Card { get; }
        public string AppLine { get; }

        public SplashViewModel(ServerCredentialModel serverCredential, ClubLogon mainWindow, bool parametersProvided = false)
        {
            MainWindow = mainWindow;
            ServerCredentialModel = serverCredential;
            mParametersProvided = parametersProvided;
            SetTexts();
            // Next's upper bound is exclusive, so with seven cards this yields 0 to 6, and every
            // card can appear.
            Card = SplashCard.Create(new Random().Next(0, SplashCard.Count));
            // Null-conditional, so a missing window gives an empty line here instead of an
            // exception.
            AppLine = mainWindow?.AppLine ?? string.Empty;
            // Sets the backing field directly, so no change notification is raised.
            progressMessage = mTxtConnecting;
            AddDebugLog("SplashViewModel ctor - SplashCard=" + Card.Id + ", ServerCredentialModel=" + (serverCredential == null ? "NULL" : "set") + ", MainWindow=" + (mainWindow == null ? "NULL" : "set"), ".ctor");
        }

        private bool hasError;
        public bool HasError
        {
            get { return hasError; }
            // Notifies with a literal name, so renaming the property means changing this string
            // too.
            set { hasError = value; OnPropertyChanged("HasError"); }
        }

        private double progress;
        public double Progress
        {
            get { return progress; }
            set { progress = value; OnPropertyChanged("Progress"); }
        }

        private string progressMessage;
        public string ProgressMessage
        {
            get { return progressMessage; }
            set { progressMessage = value; OnPropertyChanged("ProgressMessage"); }
        }

        private void SetTexts()
        {
            // Uses the same language test as SplashCard.Create, so card text and status text
            // always match; any language other than NL, FR and DE gets English.
            switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper())
            {
                case "NL":
                    mTxtConnecting = "Verbinden...";
                    mTxtOpening = "Databank openen...";
                    mTxtInitialising = "Initialiseren...";
                    mTxtInitialised = "Verbonden";
                    mTxtFailed = "Kan geen verbinding maken met de server";
                    break;
                case "FR":
                    mTxtConnecting = "Connexion...";
                    mTxtOpening = "Ouverture de la base de données...";
                    mTxtInitialising = "Initialisation...";
                    mTxtInitialised = "Connecté";
                    mTxtFailed = "Impossible de se connecter au serveur";
                    break;
                case "DE":
                    mTxtConnecting = "Verbinden...";
                    mTxtOpening = "Datenbank wird geöffnet...";
                    mTxtInitialising = "Initialisieren...";
                    mTxtInitialised = "Verbunden";
                    mTxtFailed = "Keine Verbindung zum Server möglich";
                    break;
                default:
                    mTxtConnecting = "Connecting...";
                    mTxtOpening = "Opening database...";
                    mTxtInitialising = "Initialising...";
                    mTxtInitialised = "Connected";
                    mTxtFailed = "Cannot connect to the server";
                    break;
            }
        }

        public void SetProgress(double progress, string msg)
        {
            // Logging and property updates are wrapped so that an exception from a change handler
            // only gets logged and never breaks the connection flow.
            try
            {
                AddDebugLog(string.Format("SetProgress {0}% - {1}", progress, msg), "SetProgress");
                Progress = progress;
                ProgressMessage = msg;
            }
            catch (Exception ex)
            {
                AddDebugLog(ex, "SetProgress");
            }
        }

        public async void ConnectCommandExecute()
        {
            if (mConnectStarted)
            {
                return;
            }

            // Set before the first await, so a second call made while connecting already sees it.
            mConnectStarted = true;
            AddDebugLog("ConnectCommandExecute Start - Server=" + ServerCredentialModel?.Server + ", Catalog=" + ServerCredentialModel?.Catalog + ", User=" + ServerCredentialModel?.UserName, "ConnectCommandExecute");
            // Progress runs 0, 10 and then 50 on this path.
            SetProgress(0, mTxtOpening);

            Microsoft.Data.SqlClient.SqlConnectionStringBuilder lConString = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder();
            lConString.InitialCatalog = ServerCredentialModel.Catalog;
            // Integrated security is off, so the login comes from the user name and password
            // passed to SetCredentials below.
            lConString.IntegratedSecurity = false;
            // The same correction is applied again when the datasource setting is saved.
            lConString.DataSource = GetAutoCorrectedServer(ServerCredentialModel.Server);
            lConString.MultipleActiveResultSets = true;
            lConString.PersistSecurityInfo = true;

            SetCredentials(lConString, ServerCredentialModel.UserName, ServerCredentialModel.Password);

            try 
            {
                SetProgress(10, mTxtInitialising);
                AddDebugLog("Creating ConnectedUser + GetConnection...", "ConnectCommandExecute");
                // The ConnectedUser construction and the connection request run on a thread-pool
                // thread so the splash stays responsive. An exception inside the lambda is
                // rethrown at the await and handled by the catch below.
                ConnectedUser connectedUser = await Task.Run(() =>
                {
                    ConnectedUser cu = new ConnectedUser(lConString.ConnectionString, MainWindow.ApplicationName);
                    // The connection is disposed at once; the request serves only as a check, and
                    // any exception it raises ends up in the catch below.
                    using (var connection = cu.GetConnection()) { }
                    return cu;
                });
                // Runs after the await on the context that started the command.
                MainWindow.ConnectedUser = connectedUser;
                AddDebugLog("GetConnection OK", "ConnectCommandExecute");

                if (!mParametersProvided)
                {
                    // Saves the user reported by ConnectedUser, not the user name from the model.
                    SetSetting("user_id", MainWindow.ConnectedUser.User);
                    SetSetting("catalog", ServerCredentialModel.Catalog);
                    SetSetting("datasource", GetAutoCorrectedServer(ServerCredentialModel.Server));

                    // The password is saved only for automatic logon; otherwise an empty value
                    // overwrites any password saved earlier.
                    if (ServerCredentialModel.AutoLogOn)
                    {
                        SetSetting("password", ServerCredentialModel.Password);
                    }
                    else
                    {
                        SetSetting("password", string.Empty);
                    }
                }
                 
                SetProgress(50, mTxtInitialised);
                AddDebugLog("Settings written, about to RaiseEvent()", "ConnectCommandExecute");
                // Tells the window the splash is done; if a handler throws, the catch below treats
                // it as a failed connection.
                MainWindow.CompleteEventHost.RaiseEvent();
                AddDebugLog("RaiseEvent() OK - ConnectCommandExecute End", "ConnectCommandExecute");
            }
            catch (Exception ex)
            {
                AddDebugLog(ex, "ConnectCommandExecute");
                HasError = true;
                ProgressMessage = mTxtFailed;
                // On failure, route to the connect page rather than leaving
                // the user stuck on a dead splash screen.
                await Task.Delay(ErrorDisplayMs);
                if (MainWindow != null)
                {
                    // Passes the credentials that failed to the club logon page's command.
                    MainWindow.CurentMainViewModel.OpenClubLogonCommand.Execute(ServerCredentialModel);
                }
            }
        }

        private ICommand connectCommand;

        public ICommand ConnectCommand
        {
            get
            {
                // Created on first access and reused after that.
                return connectCommand ??
                          (connectCommand = new CommandHandler(async param => {
                              // Without credentials there is nothing to connect to, so the splash
                              // shows the connected text, waits 100 ms and signals completion.
                              if (ServerCredentialModel != null)
                              {
                                  AddDebugLog("ConnectCommand: ServerCredentialModel present, calling ConnectCommandExecute", "ConnectCommand");
                                  // Not awaited: ConnectCommandExecute is async void, so this
                                  // handler returns while the connection is still running.
                                  ConnectCommandExecute();
                              }
                              else
                              {
                                  AddDebugLog("ConnectCommand: ServerCredentialModel NULL, taking shortcut path", "ConnectCommand");
                                  SetProgress(20, mTxtInitialised);
                                  await Task.Delay(100);
                                  MainWindow.CompleteEventHost.RaiseEvent();
                                  AddDebugLog("ConnectCommand shortcut RaiseEvent OK", "ConnectCommand");
                              }
                          }, true));
            }
        }

    }
}
