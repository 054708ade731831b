/*
 * Builds one Ibanity service client for the e-invoicing endpoint when a GarvobexFactory is
 * created, choosing integration or production settings from the "ibanity_testmode" parameter. Each
 * branch first checks that its client certificate file exists, then configures endpoint,
 * certificate, logging and OAuth2 client credentials and builds the service. Failures are logged
 * rather than thrown, so IbanityService can be null and callers must check it before use.
 */
using Ibanity.Apis.Client;
using Ibanity.Apis.Client.Utils.Logging;
using Drabezo.TorveNo.BusinessLayer.Integrations.Ponto;
using System;
using System.IO;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Garvobex
{
    public class GarvobexFactory : BusinessObject
    {
        /// <summary>
        /// Assigned only inside the constructor; stays null when a certificate file is missing or
        /// the build throws.
        /// </summary>
        private readonly IIbanityService _ibanityService;

        public IIbanityService IbanityService
        {
            get { return _ibanityService; }
        }

        public GarvobexFactory(ConnectedUser aConnectedUser)
        {
            // ConnectedUser is assigned first, ahead of the parameter lookup and logging calls
            // that follow on this object.
            ConnectedUser = aConnectedUser;
            try
            {
                // Only the exact value "INTEGRATION" selects the integration setup; any other
                // value falls through to the production branch.
                if (GetParameterValue("ibanity_testmode", 0) == "INTEGRATION")
                {
                    string sCertificateLocation = @"c:\Certificates\Garvobex\integration_certificate.pfx";
                    if (!File.Exists(sCertificateLocation))
                    {
                        // Returning here skips the build, so the object exists but exposes no
                        // service.
                        InsertLoggingError($"Wolterskluwer Garvobex intregation certificate not found: {sCertificateLocation}", ".ctor");
                        return;
                    }

                    // The certificate password and the OAuth2 client secret come from
                    // ServerSecrets, not from database parameters.
                    _ibanityService = new IbanityServiceBuilder()
                    .SetEndpoint("https://garvobex-einvoicing-int.api.wolterskluwer.cloud/einvoicing")
                     .AddClientCertificate(sCertificateLocation, ServerSecrets.Get(ServerSecret.IbanityCertificatePassword))
                     .AddLogging(new PontoFactory.ConsoleLogger())
                     .AddEInvoicingOAuth2Authentication("YOUR_GARVOBEX_INTEGRATION_CLIENT_ID",
                         ServerSecrets.Get(ServerSecret.WoltersKluwerGarvobexClientSecretIntegration))
                     .AddLogging(new PontoFactory.ConsoleLogger())
                    .Build();
                }
                else
                {
                    string sCertificateLocation = @"c:\Certificates\Garvobex\certificate.pfx";
                    if (!File.Exists(sCertificateLocation))
                    {
                        InsertLoggingError($"Wolterskluwer Garvobex certificate not found: {sCertificateLocation}", ".ctor");
                        return;
                    }

                    // Same build as the integration branch, but with the production certificate
                    // path, endpoint and client secret.
                    _ibanityService = new IbanityServiceBuilder()
                    .SetEndpoint("https://garvobex-einvoicing.api.wolterskluwer.cloud/einvoicing")
                     .AddClientCertificate(sCertificateLocation, ServerSecrets.Get(ServerSecret.IbanityCertificatePassword))
                     .AddLogging(new PontoFactory.ConsoleLogger())
                     .AddLogging(new PontoFactory.ConsoleLogger())
                     .AddEInvoicingOAuth2Authentication("YOUR_GARVOBEX_PRODUCTION_CLIENT_ID", ServerSecrets.Get(ServerSecret.WoltersKluwerGarvobexClientSecretProduction))
                     .AddLogging(new PontoFactory.ConsoleLogger())
                    .Build();
            }
        }

            catch (Exception ex)
            {
                // Exceptions from the secret lookup or the builder are logged and swallowed, so
                // construction still succeeds with a null service.
                InsertLoggingError(ex, ".ctor", "");
            }
        }
    }
}
