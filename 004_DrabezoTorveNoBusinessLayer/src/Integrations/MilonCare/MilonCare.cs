/*
 * Wraps a remote studio user API. The MilonCare class picks a test or live base URL, reads a
 * per-club API key and studio id, and prepares one HttpClientHelper that every call reuses. Each
 * method builds a relative endpoint starting with the studio id, sends GET, PUT or DELETE through
 * that helper and hands the response to GetAPIResponse for a typed result; GetUserByTokenAsync is
 * the exception and returns the raw body. CreateOrUpdateUserAsync runs MilonCareValidator first,
 * so invalid user data throws before any request is sent. The remaining classes are payload shapes
 * and a mapper from short language codes to the locale codes the validator accepts.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Generic;


/*
Info for MilonCare API: GET Requests test and livemode
Base URL
https://teststudio.miloncare.com/userapi For testing
https://studio.miloncare.com/userapi" for live use
Query the full API here:
https://al-cn-sg-api.miloncare.com/apidocs.html#/
 */

namespace Drabezo.TorveNo.BusinessLayer.Integrations.MilonCare
{

    /// <summary>
    /// The studio id, API key and headers are fixed at construction, so using another club's
    /// settings needs a new instance.
    /// </summary>
    public class MilonCare : BusinessObject
    {
        private readonly string _apiKey;
        private readonly string _studioId;
        private readonly string _baseUrl;
        private readonly HttpClientHelper _client;

        private readonly Club mClub;

        public MilonCare(ConnectedUser aConnectedUser, Club aClub)
        {
            ConnectedUser = aConnectedUser;
            mClub = aClub;

            // Only the exact value "TEST" selects the test host; any other value uses the live
            // host.
            if (GetParameterValue("miloncare_testmode", 0) == "TEST")
            {
                _baseUrl = "https://teststudio.miloncare.com/userapi";
            }
            else
            {
                _baseUrl = "https://studio.miloncare.com/userapi";
            }

            // Neither constant URL ends with a slash, so one is always appended here before the
            // base is handed to HttpClientHelper and the relative endpoints are joined to it.
            if (!_baseUrl.EndsWith("/")) _baseUrl += "/";


            var dictionary = new Dictionary<string, string>();
            // Both values are read with the club's id as owner, so each club can carry its own key
            // and studio.
            _apiKey = GetParameterValue("interface_milon_api_key", aClub.Id);
            _studioId = GetParameterValue("interface_milon_studio_id", aClub.Id);

            // A new HttpClient is created for each instance and passed to the helper together with
            // the base URL.
            var httpClient = new HttpClient();
            _client = new HttpClientHelper(httpClient, _baseUrl);
            _client.AddApplicationJsonHeader();

            // The API key is added once to the helper's headers under the name MILON-API-KEY.
            dictionary.Add("MILON-API-KEY", _apiKey);
            _client.AddHeader(dictionary);


        }

        /// <summary>
        /// Fetches one user by id; for example, studio "S1" and user "42" give the endpoint
        /// "S1/42", and GetAPIResponse turns the reply into T.
        /// </summary>
        public async Task<HttpAPIResponse<T>> GetUserAsync<T>(string userId)
        {
            string endpoint = $"{_studioId}/{userId}";

            var response = await _client.Get(endpoint);

            return _client.GetAPIResponse<T>(response);
        }

        public async Task<HttpAPIResponse<T>> CreateOrUpdateUserAsync<T>(MilonUserRequest request, string userId)
        {
            // Validation throws ArgumentException before the endpoint is built, so no PUT is sent
            // for incomplete or malformed user data.
            MilonCareValidator.ValidatePutUser(request);

            // Build endpoint dynamically: studioId + "/" + userId
            string endpoint = $"{_studioId}/{userId}";

            // Send PUT request
            var response = await _client.Put(request, endpoint);

            // Return deserialized response of type T
            return _client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// Deletes a user through the same studio-and-user endpoint that GetUserAsync and
        /// CreateOrUpdateUserAsync use.
        /// </summary>
        public async Task<HttpAPIResponse<T>> DeleteUserAsync<T>(string userId)
        {
            // Build endpoint dynamically: studioId + "/" + userId
            string endpoint = $"{_studioId}/{userId}";

            // Send DELETE request
            var response = await _client.Delete(endpoint);

            // Return deserialized response of type T
            return _client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// Looks a user up by card token and skips deserialization, so callers inspect the raw Data
        /// string themselves, including plain-text replies.
        /// </summary>
        public async Task<HttpAPIResponse<string>> GetUserByTokenAsync(string token, string type = "desfire")
        {
            // Token segments are written as type, hyphen, token: with the default type and token
            // "AB12", the endpoint is "{studioId}/token/desfire-AB12".
            string endpoint = $"{_studioId}/token/{type}-{token}";

            var response = await _client.Get(endpoint);          // GET
            var content = await response.Content.ReadAsStringAsync(); // read raw string

            // Only the success flag and the body are filled in; the numeric status code is not
            // carried over.
            return new HttpAPIResponse<string>
            {
                IsSuccessStatusCode = response.IsSuccessStatusCode,
                Data = content // raw response, could be "DELETED" or any string
            };
        }

        /// <summary>
        /// Attaches a token to a user by sending an anonymous object with token and type properties
        /// as the PUT body.
        /// </summary>
        public async Task<HttpAPIResponse<T>> CreateUserTokenAsync<T>(string userId, string token, string type = "desfire")
        {
            // Build endpoint dynamically: studioId + "/" + userId + "/tokens"
            string endpoint = $"{_studioId}/{userId}/tokens";

            // Create request object
            var request = new { token = token, type = type };

            // Send PUT request
            var response = await _client.Put(request, endpoint);

            // Return deserialized response of type T
            return _client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// Removes a token by its type-token key alone, without a user id, and reads the result as
        /// object.
        /// </summary>
        public async Task<HttpAPIResponse<object>> DeleteTokenAsync(string token, string type = "desfire")
        {
            // Build endpoint dynamically
            string endpoint = $"{_studioId}/tokens/{type}-{token}";

            // Send DELETE request
            var response = await _client.Delete(endpoint);

            // Return deserialized response
            return _client.GetAPIResponse<object>(response);
        }

        /// <summary>
        /// Moves a token to another user; both the token key and the new user id sit in the path,
        /// and null is passed as the PUT body.
        /// </summary>
        public async Task<HttpAPIResponse<T>> ChangeUserIdByTokenAsync<T>(string token, string userId, string type = "desfire")
        {
            // Build endpoint exactly as MILON expects
            string endpoint = $"{_studioId}/changeuserid/{type}-{token}/{userId}";

            // Send PUT request with empty body (no content)
            var response = await _client.Put(null, endpoint);

            // Return deserialized response
            return _client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// Returns a user's tokens, deserialized as a list of T.
        /// </summary>
        public async Task<HttpAPIResponse<List<T>>> GetUserTokensAsync<T>(string userId)
        {
            string endpoint = $"{_studioId}/{userId}/tokens";

            var response = await _client.Get(endpoint);

            return _client.GetAPIResponse<List<T>>(response);
        }

        /// <summary>
        /// Records a presence of kind ctype for a user; an empty anonymous object is sent as the
        /// body, unlike the null body in ChangeUserIdByTokenAsync.
        /// </summary>
        public async Task<HttpAPIResponse<T>> PresenceAsync<T>(string userId, int ctype)
        {
            string endpoint = $"{_studioId}/{userId}/presence/{ctype}";

            // Empty body, as MILON expects
            var response = await _client.Put(new { }, endpoint);

            return _client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// All filters are optional and combined in one query string; only non-empty strings are
        /// added, each URL-escaped.
        /// </summary>
        public async Task<HttpAPIResponse<T>> SearchUsersAsync<T>(
            string firstname = null,
            string lastname = null,
            string email = null,
            string birthday = null,
            bool orphaned = false)
        {
            // Each added string filter ends with '&', and orphaned is appended last without one.
            // For example, firstname "Ann" with orphaned true gives
            // "{studioId}/search?firstname=Ann&orphaned=true"; with no filters, the endpoint ends
            // in a bare '?'.
            string endpoint = $"{_studioId}/search?";

            if (!string.IsNullOrEmpty(firstname))
                endpoint += $"firstname={Uri.EscapeDataString(firstname)}&";
            if (!string.IsNullOrEmpty(lastname))
                endpoint += $"lastname={Uri.EscapeDataString(lastname)}&";
            if (!string.IsNullOrEmpty(email))
                endpoint += $"email={Uri.EscapeDataString(email)}&";
            if (!string.IsNullOrEmpty(birthday))
                endpoint += $"birthday={Uri.EscapeDataString(birthday)}&";
            if (orphaned)
                endpoint += "orphaned=true";

            var response = await _client.Get(endpoint);

            return _client.GetAPIResponse<T>(response);
        }

    }

    public class MilonCareModels
    {
    }

    /// <summary>
    /// Body for CreateOrUpdateUserAsync; MilonCareValidator reads _id, gender, firstname, lastname,
    /// email, birthday and language from it.
    /// </summary>
    public class MilonUserRequest
    {
        public string _id { get; set; }
        public string gender { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string birthday { get; set; }
        public string email { get; set; }
        public string language { get; set; }
        /// <summary>
        /// valid_till, image, tags, optional and barcodes are not checked by the validator.
        /// </summary>
        public string valid_till { get; set; }
        public string image { get; set; }
        public List<MilonTag> tags { get; set; }
        public MilonOptional optional { get; set; }
        public List<string> barcodes { get; set; }
    }

    public class MilonTag
    {
        public string color { get; set; }
        public string text { get; set; }
    }

    public class MilonOptional
    {
        public string country { get; set; }
        public string address { get; set; }
        public string zip { get; set; }
        public string city { get; set; }
        public string phone { get; set; }
        public string mobile { get; set; }
        public string phonebusiness { get; set; }
        public string expirationdate { get; set; }
        public int? weight { get; set; }
        public int? height { get; set; }
        public int? heartrate_max { get; set; }
        public string comment { get; set; }
    }

    /// <summary>
    /// Has the same properties as MilonUserRequest, including the nested tags and optional
    /// sections.
    /// </summary>
    public class MilonUserResponse
    {
        public string _id { get; set; }
        public string gender { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string birthday { get; set; }
        public string email { get; set; }
        public string language { get; set; }
        public string valid_till { get; set; }
        public string image { get; set; }
        public List<MilonTag> tags { get; set; }
        public MilonOptional optional { get; set; }
        public List<string> barcodes { get; set; }
    }


    /// <summary>
    /// Reduced user record that carries a _care_id alongside _id.
    /// </summary>
    public class MilonSearchUserResponse
    {
        public string _id { get; set; }
        public string _care_id { get; set; }
        public string gender { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string birthday { get; set; }
        public string email { get; set; }
    }

    /// <summary>
    /// Error payload made of an error code and a message.
    /// </summary>
    public class MilonApiError
    {
        public string errorcode { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// Checks a user request before it is sent; the first rule that fails throws ArgumentException
    /// with its message, so only one problem is reported per call.
    /// </summary>
    public static class MilonCareValidator
    {
        public static void ValidatePutUser(MilonUserRequest user)
        {
            // A null user throws ArgumentException, not ArgumentNullException.
            if (user == null) throw new ArgumentException("User object cannot be null.");

            if (string.IsNullOrWhiteSpace(user._id))
                throw new ArgumentException("_id is required");

            if (string.IsNullOrWhiteSpace(user.gender))
                throw new ArgumentException("gender is required");

            // Gender is compared case-sensitively, so "Male" is rejected.
            if (user.gender != "male" && user.gender != "female")
                throw new ArgumentException("gender must be 'male' or 'female'");

            if (string.IsNullOrWhiteSpace(user.firstname))
                throw new ArgumentException("firstname must have at least one character");

            if (string.IsNullOrWhiteSpace(user.lastname))
                throw new ArgumentException("lastname must have at least one character");

            // Email, birthday and language are optional, and null or empty values skip their
            // checks; a whitespace-only email still reaches the regex and fails.
            if (!string.IsNullOrEmpty(user.email) && !IsValidEmail(user.email))
                throw new ArgumentException("email is not valid");

            if (!string.IsNullOrEmpty(user.birthday) && !IsValidDate(user.birthday))
                throw new ArgumentException("birthday must be YYYY-MM-DD");

            // Language must be one of the exact codes in AllowedLanguages; the set uses the
            // default case-sensitive string comparer, so "nl_nl" fails.
            if (!string.IsNullOrEmpty(user.language) && !AllowedLanguages.Contains(user.language))
                throw new ArgumentException("language is not valid");
        }

        /// <summary>
        /// Every value MilonLanguageMapper can return is in this set.
        /// </summary>
        private static readonly HashSet<string> AllowedLanguages = new()
    {
        "de_DE", "en_GB", "pl_PL", "zh_CN", "nl_NL", "fr_FR",
        "cs_CZ", "hu_HU", "ru_RU", "it_IT", "nb_NO", "sv_SE",
        "ko_KR", "ja_JP", "es_ES", "lt_LT", "pt_PT"
    };

        private static bool IsValidEmail(string email)
        {
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.IgnoreCase);
        }

        // Validate "YYYY-MM-DD"
        private static bool IsValidDate(string date)
        {
            // Exact format, parsed with the current culture because the provider is null; a day
            // that does not exist, or a one-digit month or day, fails.
            return DateTime.TryParseExact(date, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out _);
        }

        // Validate "YYYY-MM-DD HH:mm"
        private static bool IsValidDateTime(string dateTime)
        {
            // Same exact parsing, followed by a space and a 24-hour time.
            return DateTime.TryParseExact(dateTime, "yyyy-MM-dd HH:mm", null, System.Globalization.DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Rejects blank input and lengths not divisible by 4 before the real decode decides the
        /// rest: "abcd" decodes, while "abc" fails early on length.
        /// </summary>
        private static bool IsBase64(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return false;
            if (input.Length % 4 != 0) return false;
            try
            {
                Convert.FromBase64String(input);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Maps a short language code to a locale code that MilonCareValidator accepts.
    /// </summary>
    public static class MilonLanguageMapper
    {
        private static readonly Dictionary<string, string> LanguageMap = new()
    {
        { "DE", "de_DE" },
        { "EN", "en_GB" },
        { "FR", "fr_FR" },
        { "NL", "nl_NL" }
    };

        public static string GetMilonLanguage(string language)
        {
            if (language == null) return "de_DE";

            // Null and any unmapped code fall back to "de_DE"; the input is upper-cased first, so
            // "nl" and "NL" both give "nl_NL".
            if (!LanguageMap.TryGetValue(language.ToUpper(), out var milonLanguage))
            {
                return "de_DE"; // default if not found
            }

            return milonLanguage;
        }
    }
}
