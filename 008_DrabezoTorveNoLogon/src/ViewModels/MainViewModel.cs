/*
 * Chooses and hosts the page shown in the logon window, and sets the window title to match that
 * page. The constructor combines credentials passed in with values read through GetXMLValue. It
 * opens the splash page only when user, password, server and catalog are all non-empty, and
 * otherwise the connect page. The commands below replace CurrentPage later, so moving between the
 * token, connect and splash pages always goes through the CurrentPage setter. That setter retitles
 * the window before it raises the change notification.
 */
using Drabezo.TorveNo.Logon.Customs;
using Drabezo.TorveNo.Logon.Models;
using Drabezo.TorveNo.Logon.Views;
using System;
using System.Globalization;
using System.Windows.Input;

namespace Drabezo.TorveNo.Logon.ViewModels
{
    /// <summary>
    /// Holds the current page object for binding, plus the navigation commands that other view
    /// models call through the window.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// The window is passed to every page this class creates, and it also holds the password
        /// chosen below in mPassword.
        /// </summary>
        private ClubLogon MainWindow;

        /// <summary>
        /// Each of the four fields prefers a non-empty value from the model and falls back to the
        /// stored value for its key, so a partial model can be completed from storage.
        /// </summary>
        public MainViewModel(ServerCredentialModel serverCredentialModel, ClubLogon mainWindow)
        {
            MainWindow = mainWindow;

            // When the model itself is null, the ?. comparison compares null with 0, which is
            // false, so the stored value is used.
            if (serverCredentialModel?.UserName.Length > 0)
            {
                mUserId = serverCredentialModel.UserName;
            }
            else
            {
                mUserId = GetXMLValue("user_id");
            }
            
            if (serverCredentialModel?.Password.Length > 0)
            {
                // The password goes onto the window rather than into a field of this view model,
                // and the later checks read it back from there.
                MainWindow.mPassword = serverCredentialModel.Password;
            }
            else
            {
                MainWindow.mPassword = GetXMLValue("password");
            }

            if (serverCredentialModel?.Server.Length > 0)
            {
                mDatasource = serverCredentialModel.Server;
            }
            else
            {
                mDatasource = GetXMLValue("datasource");
            }
            
            if (serverCredentialModel?.Catalog.Length > 0)
            {
                mInitialCatalog = serverCredentialModel.Catalog;
            }
            else
            {
                mInitialCatalog = GetXMLValue("catalog");
            }

            // Only a true AutoLogOn is copied, so a false flag in the model never clears an
            // AlwaysAutoLogon value that is already set.
            if (serverCredentialModel != null && serverCredentialModel.AutoLogOn)
            {
                AlwaysAutoLogon = serverCredentialModel.AutoLogOn;              
            }

            if (!string.IsNullOrEmpty(mUserId) && !string.IsNullOrEmpty(MainWindow.mPassword) && !string.IsNullOrEmpty(mDatasource) && !string.IsNullOrEmpty(mInitialCatalog))
            {
                // True only when the caller passed a server and the model did not come from a
                // token; an absent model gives false through the lifted comparison.
                bool parametersProvided = serverCredentialModel?.Server.Length > 0 && !serverCredentialModel.FromToken;
                ServerCredentialModel serverCredential = new ServerCredentialModel
                {
                    UserName = mUserId,
                    Password = MainWindow.mPassword,
                    Server = mDatasource,
                    Catalog = mInitialCatalog,
                    AutoLogOn = AlwaysAutoLogon
                };

                CurrentPage = new SplashPage(serverCredential, MainWindow, parametersProvided);
            }
            else
            {
                // Some values are still missing, so the original model (possibly null) goes to the
                // connect page, with false where the commands pass true.
                CurrentPage = new ConnectPage(serverCredentialModel, MainWindow, false);                
            }
        }

        private string windowTitle = "TorveNo";

        public string WindowTitle
        {
            get { return windowTitle; }
            set
            {
                windowTitle = value;
                OnPropertyChanged("WindowTitle");
            }
        }

        private object currentPage;

        public object CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                // A null page keeps the previous title.
                if (currentPage != null)
                {
                    SetWindowTitle(currentPage);
                }

                OnPropertyChanged("CurrentPage");
            }
        }

        private ICommand openTokenCommand;

        public ICommand OpenTokenCommand
        {
            get
            {
                // The command is built on first access and cached, so every binding shares the
                // same instance.
                return openTokenCommand ??
                          (openTokenCommand = new CommandHandler(param => {
                              CurrentPage = new TokenPage(MainWindow);
                          }, true));
            }
        }

        private ICommand openClubLogonCommand;

        public ICommand OpenClubLogonCommand
        {
            get
            {
                return openClubLogonCommand ??
                          (openClubLogonCommand = new CommandHandler(param => {
                              // A parameter that is not a ServerCredentialModel arrives as null;
                              // CloseCommand in TokenViewModel relies on this by passing null.
                              CurrentPage = new ConnectPage(param as ServerCredentialModel, MainWindow, true);
                          }, true));
            }
        }

        private ICommand splashCommand;
        public ICommand SplashCommand
        {
            get
            {
                return splashCommand ??
                          (splashCommand = new CommandHandler(param => {
                              // Unlike the constructor path, this always passes false for the
                              // third argument.
                              CurrentPage = new SplashPage(param as ServerCredentialModel, MainWindow, false);
                          }, true));
            }
        }
                
        /// <summary>
        /// Page types not listed here leave the title unchanged, and any exception is swallowed so
        /// that a title failure cannot block navigation.
        /// </summary>
        public void SetWindowTitle(object page)
        {
            try
            {                               
                if (page is TokenPage)
                {                   
                    WindowTitle = "Create Connection";
                }
                else if (page is ClubLogonPage || page is SplashPage || page is ConnectPage)
                {
                    // Only the language part of the culture is checked, so for example both fr-FR
                    // and fr-BE give "FR" and the French title.
                    if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "NL")
                    {
                        WindowTitle = "TorveNo Aanmelden";
                    }
                    else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "FR")
                    {
                        WindowTitle = "Connecter TorveNo";
                    }
                    else
                    {
                        WindowTitle = "Connecting TorveNo";
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
