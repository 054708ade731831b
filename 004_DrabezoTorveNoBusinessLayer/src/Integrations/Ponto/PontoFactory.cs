/*
 * Builds one Ibanity client per instance and manages the OAuth tokens that every Ponto call needs.
 * The constructor picks integration or production certificates and credentials from a parameter.
 * When the certificate file is missing or the build fails, it logs the problem and leaves
 * IbanityService null. GetPontoToken returns a stored access token while it is valid; otherwise it
 * refreshes it under a process-wide lock or creates the organisation from a model. The other
 * methods get a token from it before calling the API, and CreateSynchronisation matches the
 * organisation's remote accounts against stored ones, renewing or adding each.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ibanity.Apis.Client;
using System.IO;
using Ibanity.Apis.Client.Products.PontoConnect.Models;
using System.Threading;
using Newtonsoft.Json;
using Ibanity.Apis.Client.Products.PontoConnect.Services;
using Drabezo.TorveNo.DataLayer;
using Ibanity.Apis.Client.Utils.Logging;
using System.Net.Http;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Ibanity.Apis.Client.Utils;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Ponto
{
    using Token = Ibanity.Apis.Client.Products.PontoConnect.Models.Token;
    public class PontoFactory : BusinessObject
    {
        /// <summary>
        /// Cached organisation list; GetPontoToken clears it so the next read reloads the tokens
        /// from the database.
        /// </summary>
        PontoOrganisations _organisations;
        /// <summary>
        /// Static, so only one refresh runs at a time across all PontoFactory instances in the
        /// process. Each refresh stores a new refresh token, and overlapping refreshes could start
        /// from a token another refresh has just replaced.
        /// </summary>
        private static readonly SemaphoreSlim TokenRefreshLock = new SemaphoreSlim(1, 1);

        private readonly IIbanityService _ibanityService;

        public IIbanityService IbanityService
        {
            get
            {
                return this._ibanityService;
            }
        }
         
        public PontoFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            try
            {
                // Only the exact value "INTEGRATION" selects the integration setup; any other
                // value uses production.
                if (this.GetParameterValue("ibanity_testmode", 0) == "INTEGRATION")
                {
                    if (!File.Exists(@"c:\Certificates\Ibanity\integration_certificate.pfx"))
                    {
                        InsertLoggingError("Ibanity sandbox certificate not found: c:\\Certificates\\Ibanity\\integration_certificate.pfx", ".ctor");
                        // Returning here leaves _ibanityService null; the constructor does not
                        // throw, so callers learn of it only from the log or from a later failing
                        // call.
                        return;
                    }

                    // The certificate password and client secrets are read from ServerSecrets at
                    // build time.
                    _ibanityService = new IbanityServiceBuilder()
                       .SetEndpoint("https://api.ibanity.com")
                       .AddClientCertificate(@"c:\Certificates\Ibanity\integration_certificate.pfx", ServerSecrets.Get(ServerSecret.IbanityCertificatePassword))
                       .AddLogging(new ConsoleLogger())
                       .AddEInvoicingOAuth2Authentication("YOUR_IBANITY_INTEGRATION_CLIENT_ID", ServerSecrets.Get(ServerSecret.GarvobexConnectClientSecretIntegration))
                       .AddLogging(new ConsoleLogger())
                       .Build();
                }
                else
                {
                    if (!File.Exists(@"c:\Certificates\Ibanity\certificate.pfx"))
                    {
                        InsertLoggingError("Ibanity certificate not found: c:\\Certificates\\Ibanity\\certificate.pfx", ".ctor");
                        return;
                    }

                    _ibanityService = new IbanityServiceBuilder()
                       .SetEndpoint("https://api.ibanity.com")
                       .AddClientCertificate(@"c:\Certificates\Ibanity\certificate.pfx", ServerSecrets.Get(ServerSecret.IbanityCertificatePassword))
                       .AddLogging(new ConsoleLogger())
                       .AddPontoConnectOAuth2Authentication(
                           "YOUR_IBANITY_PRODUCTION_CLIENT_ID",
                           ServerSecrets.Get(ServerSecret.PontoConnectClientSecret)
                       )
                       .AddLogging(new ConsoleLogger())
                       .AddEInvoicingOAuth2Authentication("YOUR_IBANITY_PRODUCTION_CLIENT_ID", ServerSecrets.Get(ServerSecret.GarvobexConnectClientSecretProduction))
                       .AddLogging(new ConsoleLogger())
                       .Build();
                }
            }
            catch (Exception ex)
            {
                // Any build error is logged and swallowed, which also leaves IbanityService null.
                InsertLoggingError(ex, ".ctor");
            }
        }

        /// <summary>
        /// Created on first read and kept until code sets _organisations back to null.
        /// </summary>
        public PontoOrganisations PontoOrganisations
        {
            get
            {
                if (this._organisations == null)
                    this._organisations = new PontoOrganisations(this.ConnectedUser);
                return _organisations;
            }
        }

        /// <summary>
        /// Returns a token for the organisation by one of three paths. With no model and a stored
        /// token that is still valid, it rebuilds that token without calling the API. With a model
        /// and no stored organisation, it exchanges model.refresh_token and stores a new
        /// organisation. Otherwise it refreshes with the stored refresh token, or the model's when
        /// one is given, and saves the new tokens. Throws when the certificate file is missing or
        /// when there is neither a stored organisation nor a model.
        /// </summary>
        public async Task<Token> GetPontoToken(string organisationId, PontoCreateOrgModel model = null)
        { 
            if (!File.Exists(@"c:\Certificates\Ibanity\certificate.pfx"))
            {
                throw new Exception("Ibanity certificate not found: c:\\Certificates\\Ibanity\\certificate.pfx");
            }

            // Drop the cache so TokenValid and the tokens are read from the database, not from an
            // earlier load.
            this._organisations = null;

            PontoOrganisation pontoInterface = this.PontoOrganisations.FindById(organisationId);

            if (pontoInterface == null && model == null)
                throw new Exception("organisation not found");


            // Passing a model forces a refresh even when the stored token is still valid.
            if ((model == null) && (pontoInterface != null) && pontoInterface.TokenValid)
                return new Token(pontoInterface.AccessToken, pontoInterface.TokenValidUntil, pontoInterface.RefreshToken);
            else
            {
                if (pontoInterface == null)
                {
                    var newToken = await this.IbanityService.PontoConnect.TokenService.GetToken(model.refresh_token);

                    this.PontoOrganisations.Add(model.org_name, model.org_id, newToken.AccessToken, newToken.RefreshToken, newToken.ValidUntil.DateTime);
                    this.InsertLoggingInformation("Added new organisation " + model.org_name + " with refreshtoken: " + ClubUtilities.MaskSecret(newToken.RefreshToken, 2), "GetPontoToken");
                    this._organisations = null;
                    return newToken;
                }
                else
                {
                    // Waits for any refresh already running; the try/finally releases the lock
                    // even when the token call throws, and the exception then propagates.
                    await TokenRefreshLock.WaitAsync();
                    Token token;
                    try
                    {
                        // Reloads after taking the lock so a refresh token saved by the previous
                        // lock holder is used; the earlier object is kept if the reload finds
                        // nothing.
                        this._organisations = null;
                        pontoInterface = this.PontoOrganisations.FindById(organisationId) ?? pontoInterface;
                        var refreshToken = model == null ? pontoInterface.RefreshToken : model.refresh_token;
                        token = await this.IbanityService.PontoConnect.TokenService.GetToken(refreshToken);
                        pontoInterface.RefreshToken = token.RefreshToken;
                        pontoInterface.AccessToken = token.AccessToken;
                        pontoInterface.TokenValidUntil = token.ValidUntil.DateTime;
                        pontoInterface.Update();
                    }
                    finally
                    {
                        TokenRefreshLock.Release();
                    }

                    this.InsertLoggingInformation("Update organisation " + pontoInterface.OrganisationId + " with refreshtoken: " + ClubUtilities.MaskSecret(token.RefreshToken, 2), "GetPontoToken");
                    return token;
                }
            }
        }


        /// <summary>
        /// Gets a token with the model, lists the organisation's accounts and syncs them into the
        /// stored accounts. Returns true on success; any exception is logged and gives false, and
        /// accounts updated before the exception stay saved.
        /// </summary>
        public async Task<bool> CreateSynchronisation(PontoCreateOrgModel model)
        {
            try
            {
                ConnectedUser.InsertLoggingInformation($"Organisation: {model.org_name} ({model.org_id})", "CreateSynchronisation");
                // Passing the model makes GetPontoToken either create the organisation or refresh
                // with model.refresh_token.
                var token = await this.GetPontoToken(model.org_id, model);

                var accSyncV2 = await this.IbanityService.PontoConnect.Accounts.List(token);
               
                // A fresh list, separate from the cached one, so an organisation that
                // GetPontoToken has just added is found here.
                var organisationfactory = new PontoOrganisations(this.ConnectedUser);
                var pontoOrg = organisationfactory.FindById(model.org_id);
                if (pontoOrg == null)
                    pontoOrg = organisationfactory.Add(model.org_name, model.org_id, token.AccessToken, token.RefreshToken, token.ValidUntil.DateTime);
                else
                {
                    // The token values are only copied onto the object here; GetPontoToken has
                    // already stored them.
                    pontoOrg.RefreshToken = token.RefreshToken;
                    pontoOrg.AccessToken = token.AccessToken;
                    pontoOrg.TokenValidUntil = token.ValidUntil.DateTime;
                }

                foreach (var account in accSyncV2.Items)
                {
                    ConnectedUser.InsertLoggingInformation($"Account: {account.Id}", "CreateSynchronisation");
                    //find account
                    bool found = false;
                    foreach (var exits in pontoOrg.PontoAccounts)
                    {
                        // Accounts match on the API id as a string; a match gets status "renewed"
                        // and the latest name, the API's Reference as IBAN, and the expiry.
                        if (exits.AccountId == account.Id.ToString())
                        {
                            exits.Status = "renewed";
                            exits.Description = account.Description;
                            exits.Iban = account.Reference;
                            // An account without an expected expiry date keeps the one stored.
                            if (account.AuthorizationExpirationExpectedAt.HasValue)
                                exits.ExpirationDate = account.AuthorizationExpirationExpectedAt.Value.DateTime;

                            exits.Update();
                            
                            found = true;
                            this.ConnectedUser.InsertLoggingInformation("Account renewed: " + account.Id.ToString(), "CreateSynchronisation");
                            break;
                        }
                    }
                    if (!found)
                    {
                        // New accounts are stored with type 1, owner 0, no mail recipients, and a
                        // null expiry when the API gives none.
                        pontoOrg.PontoAccounts.Add(account.Description, pontoOrg.OrganisationId,
                            account.Id.ToString(), account.Reference, "", 1, 0, account.AuthorizationExpirationExpectedAt?.DateTime);
                        this.ConnectedUser.InsertLoggingInformation("Account added: " + account.Id.ToString(), "CreateSynchronisation");
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "CreateSynchronisation");
                return false;
            }
        }

        /// <summary>
        /// Creates a reauthorization request for the account and returns the redirect address, or
        /// null when the response has none.
        /// </summary>
        public async Task<string> CreateReauthorizationRequest(PontoAccount aAccount, string aRedirectUri)
        {
            Token token = await GetPontoToken(aAccount.OrganisationId);

            var angularMessage = await this.IbanityService.PontoConnect.ReauthorizationRequests.Create(token, new Guid(aAccount.AccountId), aRedirectUri);
            return angularMessage.Redirect?.ToString();
        }

        /// <summary>
        /// Reads the expected authorization expiry from the organisation's account list; returns
        /// null when the account is not listed or has no expected date.
        /// </summary>
        public async Task<DateTime?> GetAuthorizationExpiration(PontoAccount aAccount)
        {
            Token token = await GetPontoToken(aAccount.OrganisationId);

            var accounts = await this.IbanityService.PontoConnect.Accounts.List(token);
            foreach (var account in accounts.Items)
            {
                if (account.Id.ToString() == aAccount.AccountId)
                    return account.AuthorizationExpirationExpectedAt?.DateTime;
            }

            return null;
        }

        /// <summary>
        /// Ibanity logger that turns every level on and writes each message to standard output.
        /// </summary>
        public class ConsoleLogger : Ibanity.Apis.Client.Utils.Logging.ILogger
        {
            public bool TraceEnabled => true;

            public bool DebugEnabled => true;

            public bool InfoEnabled => true;

            public bool WarnEnabled => true;

            public bool ErrorEnabled => true;

            public bool FatalEnabled => true;

            public void Debug(string message)
            {
                ConsoleLogger.Log("Debug", message);
            }

            public void Error(string message)
            {
                ConsoleLogger.Log("Error", message);
            }

            public void Error(string message, Exception exception)
            {
                ConsoleLogger.Log("Error", message, exception);
            }

            public void Error(string message, IbanityClientException exception)
            {
                ConsoleLogger.Log("Error", message, exception);
            }

            public void Fatal(string message)
            {
                ConsoleLogger.Log("Fatal", message);
            }

            public void Fatal(string message, Exception exception)
            {
                ConsoleLogger.Log("Fatal", message, exception);
            }

            public void Info(string message)
            {
                ConsoleLogger.Log("Info", message);
            }

            public void Trace(string message)
            {
                ConsoleLogger.Log("Trace", message);
            }

            public void Warn(string message)
            {
                ConsoleLogger.Log("Warn", message);
            }

            public void Warn(string message, Exception exception)
            {
                ConsoleLogger.Log("Warn", message, exception);
            }

            /// <summary>
            /// Prefixes each line with the current UTC time in RFC 1123 format and the upper-case
            /// level; the invariant culture keeps the casing the same whatever the server locale.
            /// </summary>
            private static void Log(string level, string message)
            {
                Console.WriteLine($"{DateTimeOffset.UtcNow:r} [{level.ToUpper(System.Globalization.CultureInfo.InvariantCulture)}] {message}");
            }

            /// <summary>
            /// The exception overloads append the exception message and stack trace after a dash.
            /// </summary>
            private static void Log(string level, string message, Exception exception)
            {
                ConsoleLogger.Log(level, message + " - " + exception.Message + Environment.NewLine + exception.StackTrace);
            }

            private static void Log(string level, string message, IbanityClientException exception)
            {
                ConsoleLogger.Log(level, message + " - " + exception.Message + Environment.NewLine + exception.StackTrace);
            }
        }
    }
}
