/*
 * Wraps a facility REST API for one club. The constructor reads the base URL, facility URL and API
 * key from that club's parameters, and each endpoint method formats a URL under the facility URL
 * and posts through PostAsync. Bodies implementing ITokenRequest get a session token from
 * EnsureTokenAsync, which logs in via AccessIntegration with per-club or shared credentials,
 * caches the token and its expiry in instance fields, and waits five minutes before retrying after
 * a failed login. A token-invalid reply triggers one forced refresh and one retry.
 * ExecutePostAsync also stores any fresh token a reply returns, so token state is shared by every
 * call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Technogym
{
    public class TechnogymService : BusinessObject
    {
        #region Constants & Variables

        /// <summary>
        /// Sent as the X-MWAPPS-CLIENT header on every request built by GetClient.
        /// </summary>
        private const string ClientApplication = "thirdParties";
        /// <summary>
        /// Used only in the AccessIntegration URL path.
        /// </summary>
        private const string _applicationId = "YOUR_TECHNOGYM_APPLICATION_ID";
        private readonly string _baseUri;

        private readonly string facilityUrl = string.Empty;
        private readonly string mApiKey = string.Empty;
        private readonly Club mClub;

        /// <summary>
        /// Set only by a successful AccessIntegration, from the first facility in the reply; it
        /// stays null until then.
        /// </summary>
        private Guid? mFacilityId;
        /// <summary>
        /// Token cache. An empty mToken means no token. mTokenValidUntil bounds HasValidToken, and
        /// mNextTokenAttempt blocks new logins until that time; DateTime.MinValue means no wait.
        /// </summary>
        private string mToken = string.Empty;
        private DateTime mTokenValidUntil = DateTime.MinValue;
        private DateTime mNextTokenAttempt = DateTime.MinValue;

        #endregion Constants & Variables

        #region Constructor

        public TechnogymService(ConnectedUser aConnectedUser, Club aClub)
        {
            ConnectedUser = aConnectedUser;
            mClub = aClub;
            facilityUrl = ConnectedUser.GetParameterValue("interface_technogym_url", mClub.Id);
            _baseUri = ConnectedUser.GetParameterValue("interface_technogym_baseurl", mClub.Id);
            mApiKey = ConnectedUser.GetParameterValue("interface_technogym_key", mClub.Id);

            // Guarantees a trailing slash; for example, a configured base/api becomes base/api/.
            if (!_baseUri.EndsWith("/"))
                _baseUri += "/";
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Builds a fresh helper per request with JSON content type, the client-application header
        /// and the club's API key.
        /// </summary>
        private HttpClientHelper GetClient()
        {
            var lHeader = new Dictionary<string, string>();
            var lClient = new HttpClientHelper(ClubHttp.CreateClient(), _baseUri);
            lClient.AddApplicationJsonHeader();

            lHeader.Add("X-MWAPPS-CLIENT", ClientApplication);
            lHeader.Add("X-MWAPPS-APIKEY", mApiKey);
            lClient.AddHeader(lHeader);

            return lClient;
        }

        private async Task<HttpAPIResponse<T>> PostAsync<T>(string lUrl, object lBody)
        {
            // Only bodies that implement ITokenRequest take part in token refresh and retry.
            if (lBody is ITokenRequest tokenBody)
            {
                var lToken = await EnsureTokenAsync();
                // When EnsureTokenAsync returns empty, because credentials are missing or a retry
                // wait is active, the body keeps whatever token the caller put in it.
                if (lToken.Length > 0)
                    tokenBody.Token = lToken;

                var lResult = await ExecutePostAsync<T>(lUrl, lBody);

                // A token rejected by the server forces exactly one new login. The request is
                // resent only if that login produced a token, and a second rejection is returned
                // as is.
                if (HasTokenNotValidError(lResult))
                {
                    lToken = await EnsureTokenAsync(true);
                    if (lToken.Length > 0)
                    {
                        tokenBody.Token = lToken;
                        lResult = await ExecutePostAsync<T>(lUrl, lBody);
                    }
                }

                return lResult;
            }

            // Bodies without a token are posted once, with no refresh or retry.
            return await ExecutePostAsync<T>(lUrl, lBody);
        }

        private async Task<HttpAPIResponse<T>> ExecutePostAsync<T>(string lUrl, object lBody)
        {
            var lClient = GetClient();
            // A null body is replaced by an empty anonymous object, so an empty JSON object is
            // sent rather than nothing.
            var lResult = await lClient.Post(lBody ?? new { }, lUrl);
            var lResponse = lClient.GetAPIResponse<T>(lResult);

            // Any error-free reply whose data is a BaseField carrying a token updates the shared
            // cache. The expiry moves only when ExpireIn is positive; for example, 1800 gives Now
            // plus 30 minutes, while 0 keeps the previous expiry.
            if (lResponse != null && lResponse.Data is BaseField lField &&
                !string.IsNullOrEmpty(lField.Token) &&
                (lField.Errors == null || lField.Errors.Count == 0))
            {
                mToken = lField.Token;
                if (lField.ExpireIn > 0)
                    mTokenValidUntil = Now.AddSeconds(lField.ExpireIn);
            }

            return lResponse;
        }

        /// <summary>
        /// Detects a rejected token in two ways. Either a failed status has a message containing
        /// TokenNotValid, or an error entry's field equals it, or its details equal it once spaces
        /// are removed; for example, Token Not Valid in details matches. Comparisons ignore case.
        /// </summary>
        private static bool HasTokenNotValidError<T>(HttpAPIResponse<T> response)
        {
            if (response == null)
                return false;

            if (!response.IsSuccessStatusCode && response.Message != null && response.Message.IndexOf("TokenNotValid", StringComparison.OrdinalIgnoreCase) >= 0)
                return true;

            if (!(response.Data is BaseField lField) || lField.Errors == null)
                return false;

            return lField.Errors.Any(e => string.Equals(e?.field, "TokenNotValid", StringComparison.OrdinalIgnoreCase)
                || string.Equals(e?.details?.Replace(" ", ""), "TokenNotValid", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True only while a token is cached and its expiry lies after Now.
        /// </summary>
        public bool HasValidToken => mToken.Length > 0 && mTokenValidUntil > Now;
        public Guid? FacilityId => mFacilityId;

        public async Task<HttpAPIResponse<AccessIntegrationResponse>> AccessIntegration(string username, string password)
        {
            // facilityUrl is concatenated before formatting, so only the application id is
            // substituted.
            var lUrl = string.Format(facilityUrl + "/application/{0}/AccessIntegration", _applicationId);
            var lBody = new AccessIntegrationRequest()
            {
                ApiKey = mApiKey,
                Username = username,
                Password = password
            };

            // Posted directly rather than through PostAsync, so a failed login never triggers
            // another login.
            var lResult = await ExecutePostAsync<AccessIntegrationResponse>(lUrl, lBody);
            // The token is cached only on a success status with a non-empty token and no errors.
            // It expires after ExpireIn seconds, or after 29 minutes when ExpireIn is not
            // positive.
            if (lResult != null && lResult.IsSuccessStatusCode && lResult.Data != null && !string.IsNullOrEmpty(lResult.Data.Token) && (lResult.Data.Errors == null || lResult.Data.Errors.Count == 0))
            {
                mToken = lResult.Data.Token;
                mTokenValidUntil = lResult.Data.ExpireIn > 0 ? Now.AddSeconds(lResult.Data.ExpireIn) : Now.AddMinutes(29);
                if (lResult.Data.Data?.Facilities != null && lResult.Data.Data.Facilities.Count > 0)
                    mFacilityId = lResult.Data.Data.Facilities[0].Id;
            }

            return lResult;
        }

        /// <summary>
        /// Returns the cached token while it is valid, unless forceRefresh is set. During a retry
        /// wait, forceRefresh does not bypass the wait and only a still-valid cached token is
        /// returned. For example, a login failing at 10:00 makes calls before 10:05 return empty
        /// once the old token has expired.
        /// </summary>
        public async Task<string> EnsureTokenAsync(bool forceRefresh = false)
        {
            if (!forceRefresh && HasValidToken)
                return mToken;

            if (Now < mNextTokenAttempt)
                return HasValidToken ? mToken : string.Empty;

            var (username, password) = GetCredentials(ConnectedUser, mClub.Id);

            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                // Missing credentials also start the five-minute wait, so repeated calls do not
                // re-read parameters and log each time.
                InsertLoggingError("Technogym username or password not set, cannot refresh token.", "EnsureTokenAsync");
                mNextTokenAttempt = Now.AddMinutes(5);
                return string.Empty;
            }

            // The cache is cleared first, so success is detected by AccessIntegration having set
            // mToken again. Meanwhile HasValidToken is false.
            mToken = string.Empty;
            var lResponse = await AccessIntegration(username, password);

            if (mToken.Length == 0)
            {
                InsertLoggingError("Technogym token refresh failed: " + GetApiErrorMessage(lResponse), "EnsureTokenAsync");
                mNextTokenAttempt = Now.AddMinutes(5);
            }
            else
                mNextTokenAttempt = DateTime.MinValue;

            return mToken;
        }

        /// <summary>
        /// This and the following endpoint methods only format a URL from facilityUrl and an id,
        /// then delegate to PostAsync, which may replace the request's token.
        /// </summary>
        public async Task<HttpAPIResponse<CreateFacilityUserFromThirdPartyResponse>> CreateFacilityUserFromThirdParty(Guid facilityId, CreateFacilityUserFromThirdPartyRequest request)
        {
            var lUrl = string.Format("{0}/core/facility/{1}/CreateFacilityUserFromThirdParty", facilityUrl, facilityId);

            return await PostAsync<CreateFacilityUserFromThirdPartyResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<GetFacilityUserFromPermanentTokenResponse>> GetFacilityUserFromPermanentToken(Guid facilityId, GetFacilityUserFromPermanentTokenRequest request)
        {
            var lUrl = string.Format("{0}/core/facility/{1}/GetFacilityUserFromPermanentToken", facilityUrl, facilityId);

            return await PostAsync<GetFacilityUserFromPermanentTokenResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<GetFacilityUserByExternalIdResponse>> GetFacilityUserByExternalId(Guid facilityId, GetFacilityUserByExternalIdRequest request)
        {
            var lUrl = string.Format("{0}/core/facility/{1}/GetFacilityUserByExternalID", facilityUrl, facilityId);

            return await PostAsync<GetFacilityUserByExternalIdResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<FacilityUserResponse>> GetFacilityUserData(Guid userId, TokenRequest request)
        {
            var lUrl = string.Format("{0}/core/user/{1}/GetFacilityUserData", facilityUrl, userId);

            return await PostAsync<FacilityUserResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<FacilityUserResponse>> FacilityUserDetails(Guid facilityUserId, TokenRequest request)
        {
            var lUrl = string.Format("{0}/core/facilityuser/{1}/details", facilityUrl, facilityUserId);

            return await PostAsync<FacilityUserResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<FacilityUserResponse>> FacilityUserUpdate(Guid facilityUserId, FacilityUserUpdateRequest request)
        {
            var lUrl = string.Format("{0}/core/facilityuser/{1}/update", facilityUrl, facilityUserId);

            return await PostAsync<FacilityUserResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<DoneResponse>> FacilityUserDelete(Guid facilityUserId, TokenRequest request)
        {
            var lUrl = string.Format("{0}/core/facilityuser/{1}/Delete", facilityUrl, facilityUserId);

            return await PostAsync<DoneResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<FacilityUserResponse>> FacilityUserUpdatePicture(Guid facilityUserId, FacilityUserUpdatePictureRequest request)
        {
            // Posts to the same update URL as FacilityUserUpdate and FacilityUserUpdateGroups;
            // only the request type differs.
            var lUrl = string.Format("{0}/core/facilityuser/{1}/update", facilityUrl, facilityUserId);

            return await PostAsync<FacilityUserResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<SearchFacilityUsersResponse>> SearchFacilityUsers(Guid facilityId, string token, string filter)
        {
            var lUrl = string.Format("{0}/core/facility/{1}/SearchFacilityUsers", facilityUrl, facilityId);
            // Fixed query values: members kind 0, sort field 0 and the range 1 to 300. The token
            // argument is replaced if PostAsync supplies a cached one.
            var lBody = new SearchFacilityUsersRequest()
            {
                MembersKind = 0,
                SortField = 0,
                From = 1,
                To = 300,
                Token = token,
                TextFilter = filter
            };

            return await PostAsync<SearchFacilityUsersResponse>(lUrl, lBody);
        }

        public async Task<HttpAPIResponse<GroupsResponse>> GetGroups(Guid facilityId, GroupsRequest request)
        {
            var lUrl = string.Format("{0}/core/facility/{1}/Groups", facilityUrl, facilityId);

            return await PostAsync<GroupsResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<CreateGroupResponse>> CreateGroup(Guid facilityId, CreateGroupRequest request)
        {
            var lUrl = string.Format("{0}/core/facility/{1}/CreateGroup", facilityUrl, facilityId);

            return await PostAsync<CreateGroupResponse>(lUrl, request);
        }

        public async Task<HttpAPIResponse<FacilityUserResponse>> FacilityUserUpdateGroups(Guid facilityUserId, FacilityUserUpdateGroupsRequest request)
        {
            var lUrl = string.Format("{0}/core/facilityuser/{1}/update", facilityUrl, facilityUserId);

            return await PostAsync<FacilityUserResponse>(lUrl, request);
        }

        /// <summary>
        /// Reduces the reply to a bool that is true only for a success status whose payload flag is
        /// true; error details are discarded.
        /// </summary>
        public async Task<bool> SaveMembership(Guid facilityUserId, SaveMembershipRequest request)
        {
            var lUrl = string.Format("{0}/core/facilityuser/{1}/SaveMembership", facilityUrl, facilityUserId);
            var lResult = await PostAsync<SaveMembershipResponse>(lUrl, request);

            return lResult != null && lResult.IsSuccessStatusCode && lResult.Data != null && lResult.Data.Data;
        }

        public async Task<bool> SubscribeNewMembership(Guid facilityUserId, string token, DateTime startOn, DateTime? expiresOn, string description, string operation)
        {
            var request = new SaveMembershipRequest()
            {
                Token = token,
                Operation = operation,
                MemberSince = startOn,
                StartOn = startOn,
                Description = description
            };

            // A missing expiry date is sent as NoExpiration rather than as a null date.
            // MemberSince and StartOn both take startOn.
            if (expiresOn.HasValue)
                request.ExpiresOn = expiresOn;
            else
                request.NoExpiration = true;

            return await SaveMembership(facilityUserId, request);
        }

        public async Task<bool> RenewMembership(Guid facilityUserId, string token, DateTime memberSince, DateTime startOn, DateTime? expiresOn)
        {
            var request = new SaveMembershipRequest()
            {
                Token = token,
                Operation = "Renew",
                MemberSince = memberSince,
                StartOn = startOn,
                ExpiresOn = expiresOn,
                NoExpiration = expiresOn == null
            };

            return await SaveMembership(facilityUserId, request);
        }

        public async Task<bool> MakeMembershipExpire(Guid facilityUserId, string token, DateTime? expiresOn)
        {
            var request = new SaveMembershipRequest()
            {
                Token = token,
                Operation = "UnSubscribe",
                ExpiresOn = expiresOn
            };

            return await SaveMembership(facilityUserId, request);
        }

        public async Task<bool> FreezeMembership(Guid facilityUserId, string token)
        {
            var request = new SaveMembershipRequest()
            {
                Token = token,
                Operation = "Froze"
            };

            return await SaveMembership(facilityUserId, request);
        }

        public async Task<bool> UndoFreezeMembership(Guid facilityUserId, string token)
        {
            var request = new SaveMembershipRequest()
            {
                Token = token,
                Operation = "UnFroze"
            };

            return await SaveMembership(facilityUserId, request);
        }

        public async Task<bool> Visit(Guid userId, VisitRequest request)
        {
            var lUrl = string.Format("{0}/core/user/{1}/visit", facilityUrl, userId);
            var lResult = await PostAsync<DoneResponse>(lUrl, request);

            // True only when the reply succeeded and its payload reports Done; a missing payload
            // counts as false.
            return lResult != null && lResult.IsSuccessStatusCode && lResult.Data != null && lResult.Data.Data != null && lResult.Data.Data.Done;
        }

        /// <summary>
        /// Unlike Visit, Checkout returns the full response rather than a bool.
        /// </summary>
        public async Task<HttpAPIResponse<DoneResponse>> Checkout(Guid userId, CheckoutRequest request)
        {
            var lUrl = string.Format("{0}/core/user/{1}/checkout", facilityUrl, userId);

            return await PostAsync<DoneResponse>(lUrl, request);
        }

        /// <summary>
        /// Gets a facility user by external ID and returns the user details.
        /// </summary>
        /// <param name="facilityId">The facility ID.</param>
        /// <param name="token">An authentication token (from a previous request).</param>
        /// <param name="externalId">The external ID to search for.</param>
        /// <returns>The facility user response, or an error response if no user is found.</returns>
        public async Task<HttpAPIResponse<FacilityUserResponse>> GetFacilityUserFromExternalIdWithDetails(Guid facilityId, string token, string externalId)
        {
            var lSearchRequest = new GetFacilityUserByExternalIdRequest()
            {
                ExternalId = externalId,
                Token = token
            };

            var lSearchResponse = await GetFacilityUserByExternalId(facilityId, lSearchRequest);

            // Search failures keep the search's status, using 500 when there was no response, and
            // carry the combined error message.
            if (!IsValidApiResponse(lSearchResponse))
                return new HttpAPIResponse<FacilityUserResponse>()
                {
                    StatusCode = lSearchResponse?.StatusCode ?? HttpStatusCode.InternalServerError,
                    IsSuccessStatusCode = false,
                    Message = GetApiErrorMessage(lSearchResponse)
                };

            // Continues with the token from the search reply, which may be a refreshed one, rather
            // than the caller's.
            token = lSearchResponse.Data.Token;

            var lFacilityUserId = lSearchResponse.Data.Data?.FacilityUserId;
            // A successful search without a facility user id is reported as 404, naming the
            // external id.
            if (!lFacilityUserId.HasValue)
                return new HttpAPIResponse<FacilityUserResponse>()
                {
                    StatusCode = HttpStatusCode.NotFound,
                    IsSuccessStatusCode = false,
                    Message = "Facility user not found for externalId: " + externalId
                };

            var lDetailsRequest = new TokenRequest()
            {
                Token = token
            };

            var lDetailsResponse = await FacilityUserDetails(lFacilityUserId.Value, lDetailsRequest);

            // Failed details keep the reply's data so the caller can read the error entries.
            if (!IsValidApiResponse(lDetailsResponse))
                return new HttpAPIResponse<FacilityUserResponse>()
                {
                    StatusCode = lDetailsResponse?.StatusCode ?? HttpStatusCode.InternalServerError,
                    IsSuccessStatusCode = false,
                    Message = GetApiErrorMessage(lDetailsResponse),
                    Data = lDetailsResponse?.Data
                };

            return lDetailsResponse;
        }

        /// <summary>
        /// Any failure returns a default response with no status or message. Both calls send the
        /// caller's token, and the search reply's error list is not checked.
        /// </summary>
        public async Task<HttpAPIResponse<FacilityUserResponse>> GetFacilityUserFromPermanentTokenWithDetails(Guid facilityId, string token, string permanentToken)
        {
            var lSearchResponse = await GetFacilityUserFromPermanentToken(facilityId, new GetFacilityUserFromPermanentTokenRequest()
            {
                Token = token,
                PermanentToken = permanentToken
            });

            if (lSearchResponse == null || lSearchResponse.Data == null || !lSearchResponse.IsSuccessStatusCode)
                return new HttpAPIResponse<FacilityUserResponse>();

            if (!lSearchResponse.Data.FacilityUserId.HasValue)
                return new HttpAPIResponse<FacilityUserResponse>();

            var lDetailsResponse = await FacilityUserDetails(lSearchResponse.Data.FacilityUserId.Value, new TokenRequest()
            {
                Token = token
            });

            return lDetailsResponse;
        }

        /// <summary>
        /// Two-step replacement: the current picture is deleted, then the new content is uploaded.
        /// If the delete fails the upload is skipped, so a failed upload leaves the user with no
        /// picture.
        /// </summary>
        public async Task<HttpAPIResponse<FacilityUserResponse>> FacilityUserUpdatePicture(Guid facilityUserId, string token, string pictureContent)
        {
            var lDeleteResponse = await FacilityUserUpdatePicture(facilityUserId, new FacilityUserUpdatePictureRequest()
            {
                Token = token,
                DeletePicture = true
            });

            if (!IsValidApiResponse(lDeleteResponse))
                return new HttpAPIResponse<FacilityUserResponse>()
                {
                    StatusCode = lDeleteResponse?.StatusCode ?? HttpStatusCode.InternalServerError,
                    IsSuccessStatusCode = false,
                    Message = GetApiErrorMessage(lDeleteResponse),
                    Data = lDeleteResponse?.Data
                };

            var lUpdateResponse = await FacilityUserUpdatePicture(facilityUserId, new FacilityUserUpdatePictureRequest()
            {
                Token = token,
                DeletePicture = false,
                PictureContent = pictureContent
            });

            if (!IsValidApiResponse(lUpdateResponse))
                return new HttpAPIResponse<FacilityUserResponse>()
                {
                    StatusCode = lUpdateResponse?.StatusCode ?? HttpStatusCode.InternalServerError,
                    IsSuccessStatusCode = false,
                    Message = GetApiErrorMessage(lUpdateResponse),
                    Data = lUpdateResponse?.Data
                };

            return lUpdateResponse;
        }

        /// <summary>
        /// Valid means a non-null response with a success status, data present and an empty or null
        /// error list.
        /// </summary>
        public bool IsValidApiResponse<T>(HttpAPIResponse<T> response) where T : BaseField
        {
            return response != null && response.IsSuccessStatusCode && response.Data != null && (response.Data.Errors == null || response.Data.Errors.Count == 0);
        }

        /// <summary>
        /// Picks the first available text: the response message, then the error texts joined with "
        /// | " (for errors A and B, "A | B"), then the numeric status code. For each error the
        /// first non-null of message, errorMessage and details is used. An empty-string message is
        /// not null and therefore stops the fallback, so that entry is dropped.
        /// </summary>
        public string GetApiErrorMessage<T>(HttpAPIResponse<T> response) where T : BaseField
        {
            if (response == null)
                return "Response is null.";

            if (!string.IsNullOrWhiteSpace(response.Message))
                return response.Message;

            if (response.Data?.Errors != null && response.Data.Errors.Count > 0)
            {
                var lErrorMessages = response.Data.Errors
                    .Select(e => e?.message ?? e?.errorMessage ?? e?.details)
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .ToList();

                if (lErrorMessages.Count > 0)
                    return string.Join(" | ", lErrorMessages);
            }

            return string.Format("Request failed. StatusCode: {0}", (int)response.StatusCode);
        }

        /// <summary>
        /// Static, so the credentials can be read without a service instance. A blank club user
        /// name falls back to SharedIntegrationUser.
        /// </summary>
        public static (string Username, string Password) GetCredentials(ConnectedUser aConnectedUser, int aClubId)
        {
            var lUsername = aConnectedUser.GetParameterValue("interface_technogym_user", aClubId).Trim();
            if (lUsername.Length == 0)
                lUsername = SharedIntegrationUser;

            // The server-side secret is used only for the shared user name, matched
            // case-insensitively, and only when that secret exists. Otherwise the club's password
            // parameter is used.
            var lPassword = string.Equals(lUsername, SharedIntegrationUser, StringComparison.OrdinalIgnoreCase)
                && ServerSecrets.Has(ServerSecret.TechnogymSharedPassword)
                ? ServerSecrets.Get(ServerSecret.TechnogymSharedPassword)
                : aConnectedUser.GetParameterValue("interface_technogym_pwd", aClubId);

            return (lUsername, lPassword);
        }

        public const string SharedIntegrationUser = "integration@vendor.example";

        #endregion Methods
    }
}
