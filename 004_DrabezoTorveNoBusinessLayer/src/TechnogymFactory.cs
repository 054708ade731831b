/*
 * Gets and uses access tokens for the mywellness API on behalf of one club. CheckAPIToken posts
 * the API key, username and password from the club's settings and keeps the returned token in the
 * fields token and tokenValidUntil, reusing it while valid. CheckNextUserBookingExistence calls it
 * first, then queries the user's calendar with that bearer token and stores the refreshed token
 * and expiry sent back. Errors and missing settings are logged, and the booking check then answers
 * true rather than throwing.
 */
using Drabezo.TorveNo.BusinessLayer.Integrations.Technogym;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer;

public class TechnogymFactory : BusinessObject
{
    private string token = "";
    /// <summary>
    /// MinValue makes the first CheckAPIToken call always fetch a token, since no time is earlier.
    /// </summary>
    private DateTime tokenValidUntil = DateTime.MinValue;
    private Club _club;
    private readonly JsonSerializerSettings _json_settings;

    public TechnogymFactory(ConnectedUser aConnectedUser, Club aClub)
    {
        base.ConnectedUser = aConnectedUser;
        _club = aClub;
        try
        {
            _json_settings = new JsonSerializerSettings
            {
                DefaultValueHandling = DefaultValueHandling.Ignore,
                DateFormatString = "dd/MM/yyyy"
            };
        }
        catch (Exception ex)
        {
            base.InsertLoggingError(ex, ".ctor");
        }
    }

    /// <summary>
    /// Setting this replaces the cached token but leaves tokenValidUntil unchanged.
    /// </summary>
    public string Token
    {
        get { return token; }
        set { token = value; }
    }

    public class TokenModel
    {
        public string apiKey { get; set; }
        public string username { get; set; }
        public string password { get; set; }
    }
        
    /// <summary>
    /// Only token is read from this reply; CheckAPIToken ignores expireIn and applies its own fixed
    /// lifetime.
    /// </summary>
    public class TokenReturnModel
    {
        public string token { get; set; }

        public int expireIn { get; set; }
    }

    /// <summary>
    /// Besides the result, the booking check reply carries a new token and its lifetime in seconds,
    /// which replace the cached ones.
    /// </summary>
    public class CheckNextUserBookingExistenceModel
    {
        public Data data { get; set; }
        public string token { get; set; }
        public string version { get; set; }
        public int expireIn { get; set; }
    }

    public class Data
    {
        public bool result { get; set; }
    }

    /// <summary>
    /// Replaces every occurrence of the current token with *** so logged response text does not
    /// hold it; returns the text unchanged when it or the token is empty.
    /// </summary>
    private string MaskToken(string text)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(token))
            return text;
        return text.Replace(token, "***");
    }

    /// <summary>
    /// Returns false only when the API answers with data whose result is false; missing settings, a
    /// reply without data and any exception all yield true.
    /// </summary>
    public async Task<bool> CheckNextUserBookingExistence(Member member, string userId)
    {
        string json = string.Empty;
        try
        {
            // The returned token is not checked; when settings are missing it stays empty and the
            // check just below returns true.
            await CheckAPIToken();

            string subscriptionId = ConnectedUser.GetParameterValue("interface_technogym_url", _club.Id);
            string apiKey = ConnectedUser.GetParameterValue("interface_technogym_key", _club.Id);

            if (string.IsNullOrEmpty(subscriptionId) || string.IsNullOrEmpty(apiKey))
            {
                base.InsertLoggingError("Technogym URL or API Key not set.", nameof(CheckNextUserBookingExistence));
                return true;
            }

            string url = "https://api.mywellness.com/" + subscriptionId + "/calendar/user/" + userId + "/checkNextUserBookingExistence?timeLimitInMin=60";
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Headers.Add("X-MWAPPS-CLIENT", "thirdParties");
            httpWebRequest.Headers.Add("X-MWAPPS-APIKEY", apiKey);
            httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
            httpWebRequest.ContentType = "application/json";

            // GetResponse throws a WebException for error status codes, which the first catch
            // handles.
            using (HttpWebResponse r = (HttpWebResponse)httpWebRequest.GetResponse())
            using (Stream json_stream = r.GetResponseStream())
            using (StreamReader json_reader = new StreamReader(json_stream, Encoding.UTF8))
            {
                json = json_reader.ReadToEnd();
                var result = JsonConvert.DeserializeObject<CheckNextUserBookingExistenceModel>(json);
                token = result.token;
                // The expiry follows the server: expireIn 1800 keeps the token valid for 30
                // minutes from Now, while 0 makes the next call fetch a new one.
                tokenValidUntil = Now.AddSeconds(result.expireIn);

                if (result.data == null)
                {
                    // A reply without data that mentions a missing user calls UpdateTGSInterface
                    // with an empty string for the member; any other such reply is logged with the
                    // token masked.
                    if (json.Contains("User doesn't exist"))
                    {
                        base.InsertLoggingWarning($"Member {member.Id}: User doesn't exist, cleared UserId in CP", nameof(CheckNextUserBookingExistence));
                        member.UpdateTGSInterface("");
                    }
                    else
                    {
                        base.InsertLoggingWarning($"Member {member.Id}: {MaskToken(json)}", nameof(CheckNextUserBookingExistence));
                    }
                    return true;
                }

                return result.data.result;
            }
        }
        catch (WebException we)
        {
            string webResponse = "";
            // Reading the error body is optional; if that fails the empty string is logged and the
            // method still returns true.
            try
            {
                if (we.Response is HttpWebResponse errResponse)
                {
                    using var reader = new StreamReader(errResponse.GetResponseStream(), Encoding.UTF8);
                    webResponse = reader.ReadToEnd();
                }
            }
            catch { }
            base.InsertLoggingError(we, nameof(CheckNextUserBookingExistence),
                $"userId={userId}; club={_club.Id}; body={webResponse}");
            return true;
        }
        catch (Exception ex)
        {
            base.InsertLoggingError(ex, nameof(CheckNextUserBookingExistence), MaskToken(json));
            return true;
        }
    }

    /// <summary>
    /// Retrieves the api-ready token. Recycles token after 29min.
    /// </summary>
    /// <returns>token as string</returns>
    public async Task<string> CheckAPIToken()
    {
        try
        {
            //The token is kept in memory instead of on disk. Reason: file locks when using async methods
            if (token != string.Empty && tokenValidUntil > Now)
                return token;

            string subscriptionId = ConnectedUser.GetParameterValue("interface_technogym_url", _club.Id);
            string apiKey = ConnectedUser.GetParameterValue("interface_technogym_key", _club.Id);
            var (username, password) = TechnogymService.GetCredentials(ConnectedUser, _club.Id);

            // Missing settings return an empty token without throwing, unlike HTTP or parsing
            // failures, which are rethrown.
            if (string.IsNullOrEmpty(subscriptionId) || string.IsNullOrEmpty(apiKey))
            {
                base.InsertLoggingError("Technogym URL or API Key not set.", nameof(CheckAPIToken));
                return string.Empty;
            }
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                base.InsertLoggingError("Technogym username or password not set.", nameof(CheckAPIToken));
                return string.Empty;
            }

            var client = ClubHttp.CreateClient();

            var requestMessage = new HttpRequestMessage(HttpMethod.Post, "https://api.mywellness.com/" + subscriptionId + "/application/YOUR_APPLICATION_ID/AccessIntegration");
            requestMessage.Headers.Add("X-MWAPPS-CLIENT", "thirdParties");
            requestMessage.Headers.Add("X-MWAPPS-APIKEY", apiKey);
            var request = new TokenModel
            {
                apiKey = apiKey,
                username = username,
                password = password,
            };
            var jsonstring = JsonConvert.SerializeObject(request);
            requestMessage.Content = new StringContent(jsonstring, Encoding.ASCII, "application/json");

            HttpResponseMessage responseMessage = await client.SendAsync(requestMessage);
            // A non-success status throws here; the catch logs it and rethrows to the caller.
            responseMessage.EnsureSuccessStatusCode();
            jsonstring = await responseMessage.Content.ReadAsStringAsync();

            var result = JsonConvert.DeserializeObject<TokenReturnModel>(jsonstring);

            // Lifetime is a fixed 29 minutes from Now: a token fetched at minute 0 is reused until
            // minute 29.
            tokenValidUntil = Now.AddMinutes(29);
            token = result.token;
            return token;
        }
        catch (Exception ex)
        {
            base.InsertLoggingError(ex, nameof(CheckAPIToken));
            throw;
        }
    }
}
