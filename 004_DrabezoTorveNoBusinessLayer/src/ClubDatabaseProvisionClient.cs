/*
 * Sends database-provisioning actions for a club to genapi as JSON POSTs and turns every answer,
 * or any failure, into a ClubDatabaseResult. The four public methods differ only in the action
 * name added to the URL and the request type serialized. Each goes through PostAsync, which builds
 * a fresh HttpClient carrying the provision token read from the connected user, posts the body and
 * hands the raw answer to Read. Read unwraps genapi's envelope. Failed builds the result for empty
 * bodies, unparseable bodies and exceptions, so callers get a result object instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Request/Result of database-provision endpoints.
    public class ClubDatabaseRequest
    {
        // Database the action is about.
        public string DatabaseName { get; set; } = string.Empty;

        // Database server the action is about.
        public string Server { get; set; } = string.Empty;

        // SQL login genapi may use on that server.
        public string SqlUser { get; set; } = string.Empty;

        /// <summary>
        /// Serialized into the JSON body of every call together with SqlUser.
        /// </summary>
        public string SqlPassword { get; set; } = string.Empty;

        public string Language { get; set; } = "nl";
    }

    // Values the new club database is seeded with.
    public class ClubDatabaseSeed
    {
        public int ClubMemberId { get; set; }
        public string ClubName { get; set; } = string.Empty;
        public string EmailAddress { get; set; } = string.Empty;
        public string Vat { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string Zip { get; set; } = string.Empty;
        public string OutboxRecipient { get; set; } = string.Empty;
        public string OutboxSender { get; set; } = string.Empty;
        public string InvoiceHeader { get; set; } = string.Empty;
        public string InvoiceFooter { get; set; } = string.Empty;
        public string CompanyName { get; set; } = string.Empty;
        public string CompanyNumber { get; set; } = string.Empty;
        public string CompanyAddress { get; set; } = string.Empty;
        public string CompanyCity { get; set; } = string.Empty;
        public string CompanyZip { get; set; } = string.Empty;
        public string CountryCode { get; set; } = string.Empty;
        public string CompanyEmail { get; set; } = string.Empty;
        public string IBAN { get; set; } = string.Empty;
        public string BIC { get; set; } = string.Empty;
    }

    // Everything the 'provision' phase needs.
    public class ClubDatabaseProvisionRequest : ClubDatabaseRequest
    {
        /// <summary>
        /// Serialized as a nested object. Newtonsoft writes the runtime type of the request, so
        /// this property travels with the inherited connection fields; it stays null unless the
        /// caller sets it.
        /// </summary>
        public ClubDatabaseSeed Seed { get; set; }
    }

    // One club parameter, for the 'setparameter' call.
    public class ClubDatabaseParameterRequest : ClubDatabaseRequest
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// Shape of genapi's data object. Read takes Success from the envelope, and takes Message from
    /// the envelope only when data carries none.
    /// </summary>
    public class ClubDatabaseResult
    {
        public bool Success { get; set; }
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// Keeps the enum's default when genapi sends no data, and is Failed for every locally
        /// produced failure.
        /// </summary>
        public TrialProvisionPhase Phase { get; set; }
        public bool Online { get; set; }
        public List<string> Log { get; set; } = new List<string>();
    }

    // genapi envelope: { success, message, data }
    internal class ClubDatabaseEnvelope
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public ClubDatabaseResult Data { get; set; }
    }

    /// <summary>
    /// Thin client of genapi's database-provision endpoints (POST /api/dbprovision/{action}).
    /// </summary>
    public class ClubDatabaseProvisionClient
    {
        private readonly ConnectedUser ConnectedUser;

        /// <summary>
        /// Name of the connected user's parameter whose value BuildClient sends as the
        /// x_provision_token header.
        /// </summary>
        public const string ProvisionTokenParameter = "dbprovision_token";

        // Provisioning calls may take long.
        private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(5);

        public ClubDatabaseProvisionClient(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>First phase: create the database.</summary>
        public async Task<ClubDatabaseResult> CreateAsync(ClubDatabaseRequest aRequest)
        {
            return await PostAsync("create", aRequest);
        }

        /// <summary>Asks the provisioning status of the database.</summary>
        public async Task<ClubDatabaseResult> GetStatusAsync(ClubDatabaseRequest aRequest)
        {
            return await PostAsync("status", aRequest);
        }

        /// <summary>
        /// Second phase: provision the database with the club's seed values.
        /// </summary>
        public async Task<ClubDatabaseResult> ProvisionAsync(ClubDatabaseProvisionRequest aRequest)
        {
            return await PostAsync("provision", aRequest);
        }

        /// <summary>Changes one club parameter.</summary>
        public async Task<ClubDatabaseResult> SetParameterAsync(ClubDatabaseParameterRequest aRequest)
        {
            return await PostAsync("setparameter", aRequest);
        }

        private HttpClient BuildClient()
        {
            // In this initializer the left Timeout is the HttpClient property and the right one is
            // this class's static five-minute field.
            HttpClient lReturnValue = new HttpClient
            {
                Timeout = Timeout,
            };
            // A new client is built per call, so the token is read again each time and a changed
            // parameter value applies to the next request.
            lReturnValue.DefaultRequestHeaders.Add("x_provision_token", ConnectedUser.GetParameterValue(ProvisionTokenParameter));
            return lReturnValue;
        }

        private string Url(string aAction)
        {
            // Example: the action "status" becomes the genapi base URL followed by
            // /api/dbprovision/status.
            return ConnectedUser.GetGenapiUrl() + "/api/dbprovision/" + aAction;
        }

        private async Task<ClubDatabaseResult> PostAsync(string aAction, object aBody)
        {
            try
            {
                using (HttpClient lClient = BuildClient())
                {
                    // Newtonsoft's default settings are used, so property names go out exactly as
                    // declared, e.g. DatabaseName and SqlPassword.
                    StringContent lContent = new StringContent(JsonConvert.SerializeObject(aBody), Encoding.UTF8, "application/json");
                    var lResponse = await lClient.PostAsync(Url(aAction), lContent);
                    var lBody = await lResponse.Content.ReadAsStringAsync();
                    // An unsuccessful status still carries genapi's answer with its message.
                    return Read(lBody);
                }
            }
            catch (Exception ex)
            {
                // Network errors, the five-minute timeout and any exception raised while building
                // the client end here, reported with the exception's message.
                return Failed(ex.Message);
            }
        }

        // genapi wraps the result in { success, message, data }.
        private ClubDatabaseResult Read(string aBody)
        {
            // An empty or whitespace body, such as a response without content, is reported as no
            // answer.
            if (string.IsNullOrWhiteSpace(aBody))
            {
                return Failed("No answer from genapi.");
            }
            try
            {
                // The lowercase keys success, message and data map to these properties because
                // Newtonsoft's property matching ignores case.
                ClubDatabaseEnvelope lEnvelope = JsonConvert.DeserializeObject<ClubDatabaseEnvelope>(aBody);
                if (lEnvelope == null)
                {
                    return Failed("Unreadable answer from genapi: " + aBody);
                }
                // Without a data object a blank result is used, so the envelope's success flag and
                // message still reach the caller.
                ClubDatabaseResult lReturnValue = lEnvelope.Data ?? new ClubDatabaseResult();
                // The envelope's flag always overrides any success value inside data.
                lReturnValue.Success = lEnvelope.Success;
                // A message inside data takes precedence; the envelope message only fills an empty
                // one, and a null envelope message becomes empty.
                if (string.IsNullOrEmpty(lReturnValue.Message))
                {
                    lReturnValue.Message = lEnvelope.Message ?? string.Empty;
                }
                return lReturnValue;
            }
            catch
            {
                // Malformed JSON or a body of the wrong shape ends here, with the raw body
                // appended to the message for the log.
                return Failed("Unreadable answer from genapi: " + aBody);
            }
        }

        /// <summary>
        /// Every local failure goes through here with Phase Failed; Online stays false and Log
        /// stays empty.
        /// </summary>
        private ClubDatabaseResult Failed(string aMessage)
        {
            return new ClubDatabaseResult
            {
                Success = false,
                Phase = TrialProvisionPhase.Failed,
                Message = aMessage,
            };
        }
    }
}
