/*
 * Drives one connect window with two sections, a token section and a user/password section, and a
 * ShowCredentials flag selects which is shown. The credentials part is a ClubLogonViewModel built
 * from the passed model; its constructor runs Init and may start connecting immediately. When the
 * token part reports resolved connection values, a new ClubLogonViewModel is built from them and
 * the credentials section is shown.
 */
using Drabezo.TorveNo.Logon.Customs;
using Drabezo.TorveNo.Logon.Models;
using System;
using System.Globalization;
using System.Windows.Input;

namespace Drabezo.TorveNo.Logon.ViewModels
{
    /// <summary>
    /// Top-level view model for the combined connect page: holds the token connect flow
    /// and the optional username/password (credentials) fallback under one window.
    /// </summary>
    public class ConnectViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept so that each replacement ClubLogonViewModel is built against the same window.
        /// </summary>
        readonly ClubLogon mMainWindow;
        ClubLogonViewModel mLogon;
        bool mShowCredentials;

        /// <summary>The token connection view model, always present.</summary>
        public TokenViewModel Token { get; }

        /// <summary>The credentials connection view model.</summary>
        public ClubLogonViewModel Logon
        {
            get { return mLogon; }
            set { mLogon = value; OnPropertyChanged(nameof(Logon)); }
        }

        /// <summary>When true the username/password section is shown instead of the token section.</summary>
        public bool ShowCredentials
        {
            get { return mShowCredentials; }
            set { mShowCredentials = value; OnPropertyChanged(nameof(ShowCredentials)); }
        }

        public string AppLine { get; }

        #region "Localized text"

        public string UITitle { get; private set; }
        public string UITokenInfo { get; private set; }
        public string UITokenLabel { get; private set; }
        public string UITokenPlaceholder { get; private set; }
        public string UIConnectButton { get; private set; }
        public string UINoToken { get; private set; }
        public string UIToCredentials { get; private set; }
        public string UIBackToToken { get; private set; }

        #endregion

        ICommand mShowCredentialsCommand;
        ICommand mShowTokenCommand;

        /// <summary>
        /// Each command is created once and only flips ShowCredentials, whose setter raises the
        /// change notification that swaps the visible section.
        /// </summary>
        public ICommand ShowCredentialsCommand => mShowCredentialsCommand ?? (mShowCredentialsCommand = new CommandHandler(param => ShowCredentials = true, true));
        public ICommand ShowTokenCommand => mShowTokenCommand ?? (mShowTokenCommand = new CommandHandler(param => ShowCredentials = false, true));

        /// <summary>
        /// The texts are set before the view models are created. The credentials view model is
        /// created before the token one and may already begin a connect from its own Init.
        /// </summary>
        public ConnectViewModel(ServerCredentialModel serverCredentialModel, ClubLogon mainWindow, bool showCredentials)
        {
            mMainWindow = mainWindow;
            AppLine = mainWindow?.AppLine ?? string.Empty;

            SetTexts();

            // The classic credentials fallback, built from stored settings / chosen location.
            Logon = new ClubLogonViewModel(serverCredentialModel, mainWindow);

            Token = new TokenViewModel(mainWindow);
            // This callback is the only link from the token flow back to this view model.
            Token.OnConnectionResolved = OnTokenResolved;

            ShowCredentials = showCredentials;
        }

        /// <summary>
        /// A recognized token resolved into server/database/credentials: prefill the
        /// credentials fallback and switch to it.
        /// </summary>
        void OnTokenResolved(ServerCredentialModel resolved)
        {
            // A fresh instance runs its constructor and Init again with the resolved values. With
            // a resolved password and server it may connect at once, and with FromToken set it
            // forces password storing on. Replacing Logon raises its change notification, so
            // bindings move to the new instance.
            Logon = new ClubLogonViewModel(resolved, mMainWindow);

            ShowCredentials = true;
        }

        void SetTexts()
        {
            // Chosen by the two-letter language code: NL, FR and DE get their own texts, and every
            // other language gets English.
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "NL")
            {
                UITitle = "Verbinden";
                UITokenInfo = "Plak het verbindingstoken dat je van TorveNo kreeg. Daarmee worden server, databank en aanmelding automatisch ingesteld.";
                UITokenLabel = "Token";
                UITokenPlaceholder = "Plak hier je token...";
                UIConnectButton = "Verbinden";
                UINoToken = "Geen token?";
                UIToCredentials = "Aanmelden met gebruiker en wachtwoord ›";
                UIBackToToken = "‹ Terug naar token";
            }
            else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "FR")
            {
                UITitle = "Connexion";
                UITokenInfo = "Collez le token de connexion reçu de TorveNo. Le serveur, la base de données et l'identification sont alors configurés automatiquement.";
                UITokenLabel = "Token";
                UITokenPlaceholder = "Collez votre token ici...";
                UIConnectButton = "Connecter";
                UINoToken = "Pas de token ?";
                UIToCredentials = "Se connecter avec utilisateur et mot de passe ›";
                UIBackToToken = "‹ Retour au token";
            }
            else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper() == "DE")
            {
                UITitle = "Verbinden";
                UITokenInfo = "Fügen Sie das Verbindungstoken von TorveNo ein. Server, Datenbank und Anmeldung werden damit automatisch eingerichtet.";
                UITokenLabel = "Token";
                UITokenPlaceholder = "Token hier einfügen...";
                UIConnectButton = "Verbinden";
                UINoToken = "Kein Token?";
                UIToCredentials = "Mit Benutzer und Passwort anmelden ›";
                UIBackToToken = "‹ Zurück zum Token";
            }
            else
            {
                UITitle = "Connect";
                UITokenInfo = "Paste the connection token you received from TorveNo. Server, database and sign-in are then set up automatically.";
                UITokenLabel = "Token";
                UITokenPlaceholder = "Paste your token here...";
                UIConnectButton = "Connect";
                UINoToken = "No token?";
                UIToCredentials = "Sign in with user and password ›";
                UIBackToToken = "‹ Back to token";
            }
        }
    }
}
