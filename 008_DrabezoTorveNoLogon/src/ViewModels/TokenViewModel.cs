/*
 * Turns a token typed by the user into database connection credentials by posting it to a web
 * service. The command first checks the token, then posts it as JSON along with the machine name
 * and reads back a credential model. It decrypts the user name and password, and then either hands
 * the result to OnConnectionResolved or asks the window's MainViewModel to open the connect page
 * with it. Progress and error text go into mUIStart, which the code announces by hand. Request
 * failures are logged, and when the server sends an error body, its message is shown.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;
using Drabezo.TorveNo.Logon.Models;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Input;

namespace Drabezo.TorveNo.Logon.ViewModels
{
    public class TokenViewModel : BaseViewModel
    {
        /// <summary>
        /// Both messages are chosen once, in the constructor, from the culture at that moment.
        /// </summary>
        private readonly string mTxtTokenEmpty;
        private readonly string mTxtConnecting;

        public ClubLogon MainWindow;
        public string UserId;
        public string Password;
        public string Server;
        public string Catalog;

        /// <summary>
        /// When set, invoked with the resolved connection credentials instead of navigating
        /// to the connect page.
        /// </summary>
        public Action<ServerCredentialModel> OnConnectionResolved;

        /// <summary>
        /// Any language other than NL, FR or DE falls through to English; unlike MainViewModel's
        /// titles, German is supported here.
        /// </summary>
        public TokenViewModel(ClubLogon mainWindow)
        {
            MainWindow = mainWindow;

            switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper())
            {
                case "NL":
                    mTxtTokenEmpty = "Geef een geldige token in.";
                    mTxtConnecting = "Bezig met verbinden...";
                    break;
                case "FR":
                    mTxtTokenEmpty = "Veuillez saisir un token valide.";
                    mTxtConnecting = "Connexion en cours...";
                    break;
                case "DE":
                    mTxtTokenEmpty = "Bitte geben Sie ein gültiges Token ein.";
                    mTxtConnecting = "Verbindung wird hergestellt...";
                    break;
                default:
                    mTxtTokenEmpty = "Please enter a valid token.";
                    mTxtConnecting = "Connecting...";
                    break;
            }
        }

        private string token = string.Empty;

        public string Token
        {
            get { return token; }
            set
            {
                token = value;
                OnPropertyChanged("Token");
            }
        }

        /// <summary>
        /// This is an auto-property, so every assignment below is followed by an explicit
        /// OnPropertyChanged("mUIStart").
        /// </summary>
        public string mUIStart { get; set; }

        private ICommand getConnectCommand;

        public ICommand GetConnectCommand
        {
            get
            {
                return getConnectCommand ??
                          (getConnectCommand = new CommandHandler(param => {
                              GetConnectCommandExecute();
                          }, true));
            }
        }

        private void GetConnectCommandExecute()
        {
            // A token made only of spaces counts as empty, so it shows the prompt and no request
            // is sent.
            if ((Token.Length == 0) || string.IsNullOrEmpty(Token) || string.IsNullOrWhiteSpace(Token))
            {
                mUIStart = mTxtTokenEmpty;
                OnPropertyChanged("mUIStart");
                return;
            }

            try
            {
                // The connecting message is raised before the blocking request, and it stays
                // visible if the request later fails without a server message.
                mUIStart = mTxtConnecting;
                OnPropertyChanged("mUIStart");
                HttpWebRequest lWebRequest = (HttpWebRequest)WebRequest.Create("https://connect-api.example/api/connection/GetDesktopAppConnection");
                lWebRequest.ContentType = "application/json";
                lWebRequest.Headers.Add("x_auth_token", "YOUR_API_AUTH_TOKEN");                
                lWebRequest.Method = "POST";
                // Both the connection and the stream reads are limited to 30000 ms (30 s), after
                // which a WebException with no response is thrown.
                lWebRequest.Timeout = 30000;
                lWebRequest.ReadWriteTimeout = 30000;

                using (StreamWriter streamWriter = new StreamWriter(lWebRequest.GetRequestStream()))
                {
                    // The body has exactly two properties, token and remote, and remote identifies
                    // this computer by Environment.MachineName.
                    var lRequest = new
                    {
                        token = Token,
                        remote = Environment.MachineName
                    };

                    streamWriter.Write(JsonConvert.SerializeObject(lRequest));                    
                }              
                Stream lMyStream = lWebRequest.GetResponse().GetResponseStream();
                StreamReader lMyStreamReader = new StreamReader(lMyStream, Encoding.UTF8);
                string content = lMyStreamReader.ReadToEnd();
                lMyStreamReader.Close();
                lMyStreamReader.Dispose();
                lMyStream.Dispose();

                // Default-valued members are ignored, and dates are read in day/month/year form.
                JsonSerializerSettings lSettings = new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    DateFormatString = "dd/MM/yyyy"
                };

                var lCredentials = JsonConvert.DeserializeObject<ServerCredentialModel>(content, lSettings);
                UserId = lCredentials.UserName;
                Password = lCredentials.Password;
                Catalog = lCredentials.Catalog;
                Server = lCredentials.Server;
                // Only the user name and password pass through DecryptData; the server and catalog
                // are used exactly as received.
                UserId = ClubUtilities.DecryptData(UserId);
                Password = ClubUtilities.DecryptData(Password);
                // FromToken marks this model so that MainViewModel's constructor treats its server
                // as not supplied by the caller.
                ServerCredentialModel lParameters = new ServerCredentialModel
                {
                    UserName = UserId,
                    Password = Password,
                    Server = Server,
                    Catalog = Catalog,
                    FromToken = true
                };

                // The callback, when set, replaces navigation entirely, so the connect page is not
                // opened in that case.
                if (OnConnectionResolved != null)
                {
                    OnConnectionResolved(lParameters);
                }
                else
                {
                    MainWindow?.CurentMainViewModel.OpenClubLogonCommand.Execute(lParameters);
                }

            }
            catch (WebException ex)
            {
                // No response means a transport failure such as a timeout, so the error is only
                // logged and the connecting message remains.
                if (ex.Response == null)
                {
                    AddDebugLog(ex, "GetConnectCommandExecute");
                    return;
                }

                // An HTTP error status still carries a body, which is read and logged, and then
                // parsed as a ResponseMessage if possible.
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;

                    using (Stream data = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(data))
                        {
                            string content = reader.ReadToEnd();
                            AddDebugLog(content, "GetConnectCommandExecute");
                            ResponseMessage lResponse = null;
                            try
                            {
                                lResponse = JsonConvert.DeserializeObject<ResponseMessage>(content);
                            }
                            catch (JsonException jsonEx)
                            {
                                AddDebugLog(jsonEx, "GetConnectCommandExecute");
                            }
                            // A body that fails to parse as JSON leaves lResponse null, which
                            // clears the status text instead of showing raw content.
                            mUIStart = lResponse != null ? lResponse.Message : string.Empty;
                            OnPropertyChanged("mUIStart");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure is only logged, and the status text keeps its last value.
                AddDebugLog(ex, "GetConnectCommandExecute");
            }
        }

        private ICommand closeCommand;

        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ??
                          (closeCommand = new CommandHandler(param => {
                              // Passing null makes MainViewModel open the connect page without
                              // credentials.
                              MainWindow?.CurentMainViewModel?.OpenClubLogonCommand.Execute(null);
                          }, true));
            }
        }

    }

}
