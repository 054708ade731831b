/*
 * Runs the credential sign-in form. The constructor picks display texts by UI language, fills
 * user, password, server and catalog from a passed model or from stored settings, and then calls
 * Init, which may start connecting at once. ConnectCommandExecute builds a
 * SqlConnectionStringBuilder and hands it to a BackgroundWorker, which creates a ConnectedUser off
 * the UI thread. The completion handler either stores the settings and runs the main window's
 * splash command, or shows the error and starts a one-second countdown timer that reconnects when
 * it runs out. On the first failure it also asks a web service for updated connection values and
 * retries with them.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;
using Drabezo.TorveNo.Logon.Models;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using System.Text;


namespace Drabezo.TorveNo.Logon.ViewModels
{
    public class ClubLogonViewModel : BaseViewModel
    {
        /// <summary>
        /// Countdown for the automatic reconnect, decremented once per tick. From 60, ticks show
        /// "(60)" down to "(1)". The next tick finds 0, resets to 60, reconnects, and then
        /// decrements, so every later countdown starts at 59.
        /// </summary>
        int mTimer = 60;
        public DispatcherTimer Timer1;
        /// <summary>
        /// Counts failed connects. At 1 the web lookup runs; at 2 it is reset to 0 without a
        /// lookup. Failures therefore alternate between lookup-and-timer and timer-only.
        /// </summary>
        private int mReconnectAttempts;
        public BackgroundWorker BackgroundWorker;
        public ClubLogon MainWindow;

        /// <summary>
        /// These label texts are plain auto-properties with no change notification; the constructor
        /// raises PropertyChanged for each one after assigning them.
        /// </summary>
        public string mUIConnect { get; set; }
        public string mUIClose { get; set; }
        public string mUITitle { get; set; }
        public string mUIStorePwd { get; set; }
        public string mUIServer { get; set; }
        public string mUIPassword { get; set; }
        public string mUIUser { get; set; }
        public string mUIDatabase { get; set; }
        public string mUIConnecting { get; set; }
        public string mUIReconnecting { get; set; }
        public string mUIConnected { get; set; }
        public string mUINotConnection { get; set; }
        public string mWarning { get; set; }
        public string mMore { get; set; }
        public ObservableCollection<string> Servers {
            get
            {
                return servers;
            }
            set
            {
                servers = value;
                OnPropertyChanged("Servers");
            }
        }

        private ObservableCollection<string> servers = new ObservableCollection<string>();
        private  string _mUIStart = string.Empty;
        public string mUIStart { get { return _mUIStart; } set {
                _mUIStart = value;
                OnPropertyChanged("mUIStart");
            } }

        private Visibility _PageVisibility = Visibility.Hidden;
        public Visibility PageVisibility
        {
            get
            {
                return _PageVisibility;
            }
            set
            {
                _PageVisibility = value;
                OnPropertyChanged("PageVisibility");
            }
        }

        private string selectedServerText = string.Empty;
        public string SelectedServerText
        {
            get
            {
                return selectedServerText;
            }
            set
            {
                selectedServerText = value;
                OnPropertyChanged("SelectedServerText");
            }
        }

        /// <summary>
        /// The setter also copies the value into SelectedServerText. ConnectCommandExecute reads
        /// SelectedServerText, so choosing a server from the list also sets the server that is
        /// connected to.
        /// </summary>
        private string selectedServer = string.Empty;
        public string SelectedServer
        {
            get { return selectedServer; }
            set
            {
                selectedServer = value;
                OnPropertyChanged("SelectedServer");
                SelectedServerText = value;
                
            }
        }

        private string txtuserid = string.Empty;
        public string TxtUserId { get { return txtuserid; }
            set
            {
                txtuserid = value;
                OnPropertyChanged("TxtUserId");
            } }

        private string txtpwd = string.Empty;
        public string TxtPwd
        {
            get { return txtpwd; }
            set
            {
                txtpwd = value;
                OnPropertyChanged("TxtPwd");
            }
        }
        private ObservableCollection<string> databaseList = new ObservableCollection<string>();
        public ObservableCollection<string> DatabaseList
        {
            get
            {
                return this.databaseList;
            }
            set
            {
                this.databaseList = value;
                this.OnPropertyChanged("DatabaseList");
            }
        }

        /// <summary>
        /// As with SelectedServer, setting this also sets DatabaseText, which is the catalog
        /// actually used to connect.
        /// </summary>
        private string selectedDatabase = string.Empty;
        public string SelectedDatabase
        {
            get { return selectedDatabase; }
            set { selectedDatabase = value;
                this.OnPropertyChanged("SelectedDatabase");
                DatabaseText = value;
            }
        }
        private string databaseText = string.Empty;
        public string DatabaseText
        {
            get
            {
                return databaseText;
            }
            set
            {
                databaseText = value;
                this.OnPropertyChanged("DatabaseText");
            }
        }

        private string txtPwdWaterMarkText = string.Empty;
        public string TxtPwdWaterMarkText
        {
            get
            {
                return txtPwdWaterMarkText;
            }
            set
            {
                txtPwdWaterMarkText = value;
                this.OnPropertyChanged("TxtPwdWaterMarkText");
            }
        }

        private string txtUserIdWaterMarkText = string.Empty;
        public string TxtUserIdWaterMarkText
        {
            get { return txtUserIdWaterMarkText; }
            set
            {
                txtUserIdWaterMarkText = value;
                this.OnPropertyChanged("TxtUserIdWaterMarkText");
            }
        }
        /// <summary>
        /// Starts true, so the password is stored after a successful connect unless the user
        /// unticks it.
        /// </summary>
        private bool checkStorePwd = true;
        public bool CheckStorePwd {
            get { return checkStorePwd; }
            set
            {
                checkStorePwd = value;
                OnPropertyChanged("CheckStorePwd");
            }
        }

        
        private string startingText =string.Empty;
        public string StartingText { 
            get { return startingText; } 
            set
            {
                startingText = value;
                OnPropertyChanged("StartingText");
            }
        }
        private Brush startingTextColor;
        public Brush StartingTextColor {
          get { return startingTextColor; } 
          set
            {
                startingTextColor = value;
                OnPropertyChanged("StartingTextColor");
            }
        }

        private bool connectButtonIsEnable = true;
        public bool ConnectButtonIsEnable {
            get { return connectButtonIsEnable; }
            set
            {
                connectButtonIsEnable = value;
                OnPropertyChanged("ConnectButtonIsEnable");
            }
        }

        private string buttonConnectText;

        public string ButtonConnectText {
            get { return buttonConnectText; } 
            set
            {
                buttonConnectText = value;
                OnPropertyChanged("ButtonConnectText");
            }
        }

        /// <summary>
        /// The background worker is created first, so Init at the end of this constructor can
        /// already start a connect. The window must be assigned before the settings are read,
        /// because the password is kept on the window.
        /// </summary>
        public ClubLogonViewModel(ServerCredentialModel serverCredentialModel, ClubLogon mainWindow)
        {
            InitializeBackgroundWorker();

            MainWindow = mainWindow;

            ServerCredentialModel = serverCredentialModel;

            // fetching the display strings
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "NL")
            {
                mUIConnect = "Aanmelden";
                mUIClose = "Sluiten";
                mUITitle = "TorveNo Aanmelden";
                mUIStorePwd = "Paswoord bewaren";
                mUIServer = "Server";
                mUIPassword = "Paswoord";
                mUIUser = "Gebruiker";
                mUIDatabase = "Databank";
                mUIConnecting = "Bezig met aanmelden...";
                mUIReconnecting = "Opnieuw aanmelden";
                mUIConnected = "Verbonden";
                mUINotConnection = "De server kan niet gevonden worden";
                mUIStart = "Druk op aanmelden om te starten...";
                mWarning = "Waarschuwing";
                mMore = "Meer...";

            }else
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "FR")
            {
                mUIConnect = "Connecter";
                mUIClose = "Fermer";
                mUITitle = "TorveNo Connecter";
                mUIStorePwd = "Sauvegarder mot de passe.";
                mUIServer = "Serveur";
                mUIPassword = "Mot de passe";
                mUIUser = "Utilisateur";
                mUIDatabase = "Base de données";
                mUIConnecting = "Connexion en cours...";
                mUIReconnecting = "Connecter de nouveau";
                mUIConnected = "Connecté";
                mUINotConnection = "Le serveur ne peut pas être trouvé";
                mUIStart = "Cliquez sur connecter pour démarrer...";
                mWarning = "Avertissement";
                mMore = "Plus...";


            }
            else
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "DE")
            {
                mUIConnect = "Anmelden";
                mUIClose = "Schließen";
                mUITitle = "TorveNo Anmeldung";
                mUIStorePwd = "Passwort speichern";
                mUIServer = "Server";
                mUIPassword = "Passwort";
                mUIUser = "Benutzer";
                mUIDatabase = "Datenbank";
                mUIConnecting = "Verbindung wird hergestellt...";
                mUIReconnecting = "Erneut verbinden";
                mUIConnected = "Verbunden";
                mUINotConnection = "Der Server kann nicht gefunden werden";
                mUIStart = "Auf Anmelden drücken um zu starten...";
                mWarning = "Warnung";
                mMore = "Mehr...";
            }
            else
            {
                mUIConnect = "Connect";
                mUIClose = "Close";
                mUITitle = "Connecting TorveNo";
                mUIStorePwd = "Save password.";
                mUIServer = "Server";
                mUIPassword = "Password";
                mUIUser = "Username";
                mUIDatabase = "Database";
                mUIConnecting = "Trying to connect...";
                mUIReconnecting = "Reconnecting";
                mUIConnected = "Connected";
                mUINotConnection = "The server cannot be found";
                mUIStart = "Click on connect to start...";
                mWarning = "Warning";
                mMore = "More...";
            }
            TxtPwdWaterMarkText = mUIPassword;
            TxtUserIdWaterMarkText = mUIUser;

            // fetching the settings
            if ((serverCredentialModel?.UserName.Length ?? 0) > 0)
            {
                mUserId = serverCredentialModel.UserName;
            }
            else
            {
                // A null model or an empty user name falls back to the stored user_id. GetXMLValue
                // returns an empty string when there is no settings file, the key is missing, or
                // reading fails.
                mUserId = GetXMLValue("user_id");
            }


            if ((serverCredentialModel?.Password.Length ?? 0) > 0)
            {
                MainWindow.mPassword = serverCredentialModel.Password;
            }
            else
            {
                MainWindow.mPassword = GetXMLValue("password");
            }

            if ((serverCredentialModel?.Server.Length ?? 0) > 0)
            {
                mDatasource = serverCredentialModel.Server;

                   // A server given directly, not taken from a token, marks the parameters as
                   // provided. A successful connect then does not overwrite the stored settings.
                   // Token-derived values instead force password storing on.
                   if (!serverCredentialModel.FromToken)
                {
                    mParametersProvided = true;
                }
                else {

                    this.CheckStorePwd = true;
                }
            }
            else
            {
                mDatasource = GetXMLValue("datasource");
            }

            if ((serverCredentialModel?.Catalog.Length ?? 0) > 0)
            {
                mInitialCatalog = serverCredentialModel.Catalog;
            }
            else
            {
                mInitialCatalog = GetXMLValue("catalog");
            }

            // Only a true AutoLogOn is copied, so a stored true value is never cleared here.
            if ((serverCredentialModel?.AutoLogOn ?? false))
            {
                this.AlwaysAutoLogon = serverCredentialModel.AutoLogOn;
            }

            // some init items

            Timer1 = new DispatcherTimer();
            // The tick runs once per second, but only after Timer1.Start, which is called after a
            // failed connect.
            Timer1.Tick += new EventHandler(dispatcherTimer_Tick);
            Timer1.Interval = TimeSpan.FromSeconds(1);


            // Raised by hand because the mUI* properties above do not notify, so bound labels
            // would otherwise keep their empty initial text.
            OnPropertyChanged("mUIConnect");
            OnPropertyChanged("mUIClose");
            OnPropertyChanged("mUITitle");
            OnPropertyChanged("mUIStorePwd");
            OnPropertyChanged("mUIServer");
            OnPropertyChanged("mUIPassword");
            OnPropertyChanged("mUIUser");
            OnPropertyChanged("mUIDatabase");
            OnPropertyChanged("mUIConnecting");
            OnPropertyChanged("mUIReconnecting");
            OnPropertyChanged("mUIConnected");
            OnPropertyChanged("mUINotConnection");
            OnPropertyChanged("mUIStart");
            OnPropertyChanged("mWarning");
            OnPropertyChanged("mMore");

            Init();
        }

        // initialisation of the UI elements is in a seperate function to make it clear
        public void Init()
        {
            // default value
            ButtonConnectText = mUIConnect;


            // With no server from the model or settings, "azure" is used. GetAutoCorrectedServer
            // later maps it, case-insensitively, to the cloud server name.
            if (string.IsNullOrEmpty(mDatasource))
            {
                mDatasource = "azure";
            }
            // The lists are filled through the backing fields, and then Servers is reassigned to
            // raise its change notification. The list always offers "Azure" next to the current
            // server.
            databaseList.Add(mInitialCatalog);

                servers.Add(mDatasource);
                servers.Add("Azure");
                Servers = servers;
                // Sets SelectedServerText as well, so a connect started from Init uses this
                // server.
                SelectedServer = mDatasource;

            // Only an empty box is filled, so a value already typed or set is kept.
            if (TxtUserId == string.Empty)
            {
                TxtUserId = mUserId;
            }
            

            TxtPwd = MainWindow.mPassword;
           
            SelectedDatabase = mInitialCatalog;

            
            // The form stays hidden, which is the initial PageVisibility, only when a stored or
            // passed password exists and a model was given. It is shown otherwise, or later when
            // the connect fails.
            if (MainWindow.mPassword.Length > 0)
            {
                if (ServerCredentialModel != null)
                {
                    
                    if (ServerCredentialModel.AutoLogOn)
                    {
                        CheckStorePwd = true;
            
                        ConnectCommand.Execute(null);
                      
                    }
                    else
                    {
                        // mUIPassword is the localized password label, which every language branch
                        // in the constructor sets non-empty, so this branch connects.
                        if(mUIPassword.Length>0)
                        {
                            ConnectCommand.Execute(null);
                 
                        }
                        else
                        {
                            PageVisibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    PageVisibility = Visibility.Visible;
                  
                }
            }
            else
            {
               PageVisibility = Visibility.Visible;
            }
        }


        #region " Connect "

        ICommand closeAppCommand;
        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public ICommand CloseAppCommand => closeAppCommand ?? (closeAppCommand = new CommandHandler(param => MainWindow.Close(), true));

        ICommand connectCommand;
        public ICommand ConnectCommand => connectCommand ?? (connectCommand = new CommandHandler(param => ConnectCommandExecute(), true));

        ICommand openTokenCommand;
        /// <summary>
        /// Forwards to the main window's view model. The null-conditional calls make it do nothing
        /// when the window or its view model is missing.
        /// </summary>
        public ICommand OpenTokenCommand => openTokenCommand ?? (openTokenCommand = new CommandHandler(param => MainWindow?.CurentMainViewModel?.OpenTokenCommand.Execute(null), true));

        private ServerCredentialModel ServerCredentialModel;
        private bool mParametersProvided;
        /// <summary>
        /// Runs for the button, for Init, for the countdown and for the web-lookup retry. All of
        /// them read the current text properties, so values changed by the lookup are used on the
        /// retry.
        /// </summary>
        private void ConnectCommandExecute()
        {
            // Stopped so the countdown cannot fire a second connect while this one is running.
            Timer1.Stop();
            StartingText = "Connecting " + DatabaseText + "...";
            ConnectButtonIsEnable = false;


         
            // building SQL connecting parameters
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder
            {
                InitialCatalog = DatabaseText,
                IntegratedSecurity = false,
                DataSource = GetAutoCorrectedServer(SelectedServerText),
                MultipleActiveResultSets = true,
                PersistSecurityInfo = true

            };
             
            // A user name containing '@' switches to directory authentication and ignores the
            // password; any other name is sent with the password as a SQL login.
            SetCredentials(builder, TxtUserId, TxtPwd);

            StartingText = "Starting...";
            // start executing worker
            BackgroundWorker.RunWorkerAsync(builder);
        }

   

        #region "helpers"
        /// <summary>
        /// Called once a second while Timer1 runs, showing the seconds left on the connect button.
        /// Because mTimer is decremented after the reconnect, the next countdown starts one lower.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (mTimer > 0)
            {
                ButtonConnectText = $"{mUIReconnecting} ({mTimer})";
            }
            else
            {
                mTimer = 60;
                ButtonConnectText = mUIConnecting;
                Timer1.Stop();
                // continue connecting
                ConnectCommand.Execute(null);
            }
            mTimer -= 1;
        }
        /// <summary>
        /// Fills 32 bytes from the cryptographic random generator; Base64 turns them into a
        /// 44-character string (11 groups of 4).
        /// </summary>
        public string GenerateKey()
        {
            //Create random key bytes for symmetric encryption of the data.
            byte[] key = new byte[32];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(key);
            return Convert.ToBase64String(key);
        }

        /// <summary>
        /// Cancellation and progress are enabled, but only DoWork and RunWorkerCompleted are
        /// handled.
        /// </summary>
        private void InitializeBackgroundWorker()
        {
            
            BackgroundWorker = new BackgroundWorker();
            BackgroundWorker.WorkerReportsProgress = true;
            BackgroundWorker.WorkerSupportsCancellation = true;
            BackgroundWorker.DoWork += Worker_DoWork;
            BackgroundWorker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }
        /// <summary>
        /// Runs on a worker thread. The builder's string form is its connection string, which is
        /// parsed back here. Any exception from ConnectedUser or GetConnection reaches the
        /// completion handler as e.Error. The connection is disposed when the block ends; only the
        /// ConnectedUser is returned.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
           
           
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(e.Argument.ToString());
          

            ConnectedUser connectedUser = new ConnectedUser(builder.ConnectionString, MainWindow.ApplicationName);
         
            using (SqlConnection connection = connectedUser.GetConnection())
            {
   
                e.Result = connectedUser;
            }
        }

       
        /// <summary>
        /// Runs after DoWork finishes, with e.Error set on failure, or with e.Result holding the
        /// ConnectedUser on success.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            if (e.Error != null)
            {
                PageVisibility = Visibility.Visible;
                ConnectButtonIsEnable = true;
                mReconnectAttempts += 1;

                // Spaces are removed and the text is upper-cased, so "error: 40" becomes
                // "ERROR:40" and matches. Those errors show the localized "server cannot be found"
                // text. For any other error only the text after its last newline is shown.
                if (e.Error.Message.Replace(" ","").ToUpper().Contains("ERROR:40")|| e.Error.Message.Replace(" ", "").ToUpper().Contains("ERROR:26")|| e.Error.Message.Replace(" ", "").ToUpper().Contains("EXTERNE VERBIND"))
                {
                    mUIStart = mUINotConnection;

                }else
                    mUIStart = e.Error.Message.Split('\n').ToList().Last();

                // start reconnecting
                Timer1.Start();



                // check for updated settings
                if (mReconnectAttempts < 2)
                {
                    // Copied on the UI thread before Task.Run, so the background task does not
                    // read the bound properties.
                    string userId = txtuserid, pwd = this.TxtPwd, server = SelectedServerText, database = DatabaseText;
                    System.Threading.Tasks.Task.Run(() =>
                    {
                    try
                    {

                        // Sends the user, the encrypted password, server, database and machine
                        // name as JSON. Sending and reading each time out after 30 seconds. Any
                        // failure is swallowed, leaving only the timer to retry.
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://api.connect.example/api/connection/GetConnection");
                        request.ContentType = "application/json";
                        request.Headers.Add("x_auth_token", "YOUR_AUTH_TOKEN");

                        request.Method = "POST";
                        request.Timeout = 30000;
                        request.ReadWriteTimeout = 30000;

                        using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
                        {

                            // Supplies the club id sent with the request.
                            ClientSettings settings = new ClientSettings(false);


                            string json = JsonConvert.SerializeObject(new
                            {
                                clubId= settings.ClubId,
                                mobile = userId,
                                password = ClubUtilities.EncryptData(pwd),
                                server = server,
                                database = database,
                                token = System.Environment.MachineName
                            });

                            streamWriter.Write(json);
                            streamWriter.Flush();
                            streamWriter.Close();
                            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                            {

                                Stream input = response.GetResponseStream();
                                using (StreamReader streamReader = new StreamReader(input))
                                {
                                    string update = streamReader.ReadToEnd();

                                  
                                    input.Dispose();

                                    // The reply is read as a ServerCredentialModel, the same shape
                                    // the constructor accepts.
                                    ServerCredentialModel serverCredentialModel = JsonConvert.DeserializeObject<ServerCredentialModel>(update);

                                    // Marshalled back to the UI thread, because it sets bound
                                    // properties and starts the worker.
                                    MainWindow.Dispatcher.Invoke(new System.Action(() =>
                                    {
                                    // A connect made while the service was asked (the user or the
                                    // timer) has already gone on; nothing is changed or retried.
                                    if (MainWindow.ConnectedUser != null) return;
                                    // User and password are replaced only as a pair, and server
                                    // and catalog only as a pair, so a half-filled reply cannot
                                    // mix old and new values. The user id goes to the field
                                    // directly, so no TxtUserId change is raised, but the retry
                                    // reads it through the getter.
                                    if (serverCredentialModel.Password.Length> 0 & serverCredentialModel.UserName.Length > 0)
                                    {
                                        txtuserid = serverCredentialModel.UserName;
                                        this.TxtPwd = ClubUtilities.DecryptData(serverCredentialModel.Password);
                                    }
                                    if(serverCredentialModel.Server.Length>0&serverCredentialModel.Catalog.Length>0)
                                    {
                                        SelectedServerText = serverCredentialModel.Server;
                                        this.DatabaseText = serverCredentialModel.Catalog;
                                    }
                                    // Cleared so that a connect succeeding with these values saves
                                    // them as settings.
                                    mParametersProvided = false;


                                    // retry the connection
                                    ConnectCommand.Execute(null);
                                    }));


                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                    });
                }
                else
                {

                    // Reset after the second failure. The timer started above still reconnects,
                    // and the next failure triggers a lookup again.
                    mReconnectAttempts = 0;
                    return;
                }
            }
            else
            {
                StartingText = "Starting...";
                // connected
                MainWindow.ConnectedUser = e.Result as ConnectedUser;

                // Settings are written only when the values were not given directly. The user id
                // comes from the ConnectedUser, and the server is saved in its corrected form, for
                // example "srv01" becomes "srv01\SQLEXPRESS". The password is saved, or cleared to
                // empty, according to CheckStorePwd.
                if (!mParametersProvided)
                {
                    SetSetting("user_id", MainWindow.ConnectedUser.User);
                    SetSetting("catalog", DatabaseText);
                    SetSetting("datasource", GetAutoCorrectedServer(SelectedServerText));

                if (CheckStorePwd)
                {
                    SetSetting("password", TxtPwd);
                }
                else
                {
                    SetSetting("password", string.Empty);

                }
                }

                // Hands control to the main window's splash command; the null-conditionals make it
                // a no-op when the window or view model is gone.
                MainWindow.Dispatcher.Invoke(new System.Action(() => { MainWindow?.CurentMainViewModel?.SplashCommand.Execute(null); }));
            }
        }
        #endregion
        #endregion
    }
}
