/*
 * Wraps the remote member accounts API. Each instance picks a test or production base address from
 * the "egym_testmode" parameter. Each public method builds a fresh HttpClientHelper with a JSON
 * header and the caller's x-api-key, sends one request to a path under that base, and turns the
 * HttpResponseMessage into an HttpAPIResponse<T>. The caller passes the key on every call, since
 * the class stores none. MigrateEgymMemberProductsByAccountId is the multi-step flow: it reads the
 * account's current products, works out which to add, change and remove, and sends those calls in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Linq;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer.Egym
{
    /// <summary>
    /// Generic over the response body type T, which each single-call method hands to
    /// GetAPIResponse; the product sync and DeactivateProduct build their own results instead.
    /// </summary>
    public class EgymAPI<T> : BusinessObject
    {
        /// <summary>
        /// Static, so one value is shared by every EgymAPI&lt;T&gt; with the same T. Each
        /// constructor overwrites it with its own base, so it holds the base of the most recently
        /// built instance, which need not be the one a caller is using.
        /// </summary>
        public static string EgymBaseUri = "https://mms.api.egym.com/";

        /// <summary>
        /// Per-instance base used by every request; the relative paths such as "api/v2/accounts"
        /// built below are joined onto it.
        /// </summary>
        private readonly string _egymBaseUri;

        public EgymAPI(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            // Only the exact, case-sensitive value "TEST" selects the test backend; every other
            // value falls through to production.
            if (GetParameterValue("egym_testmode", 0) == "TEST")
            {
                _egymBaseUri = "https://pip-backend.ext-1.test.co.egym.coffee/";
            }
            else
            {
                _egymBaseUri = "https://mms.api.egym.com/";
            }

            // Both bases above already end in "/", so this only matters if one is changed; it
            // keeps the relative paths appended by each method starting a new segment.
            if (!_egymBaseUri.EndsWith("/"))
            {
                _egymBaseUri += "/";
            }
            EgymBaseUri = _egymBaseUri;
        }

        /// <summary>
        /// Posts memberData as the body to the accounts collection. Post's task is held in a
        /// dynamic variable, and awaiting it yields the HttpResponseMessage.
        /// </summary>
        public async Task<HttpAPIResponse<T>> CreateEgymMember(object memberData, string ApiKey)
        {
            string uri = "api/v2/accounts";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            dynamic response = client.Post(memberData, uri);
            HttpResponseMessage newResponse = await response;
            return client.GetAPIResponse<T>(newResponse);
        }

        /// <summary>
        /// Reads one account; accountId is concatenated into the path as given.
        /// </summary>
        public async Task<HttpAPIResponse<T>> GetEgymMember(string accountId, string ApiKey)
        {
            string uri = "api/v2/accounts/" + accountId;
            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            HttpResponseMessage response = await client.Get(uri);

            return client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// Same path as GetEgymMember, but sent with Put and carrying memberData as the body.
        /// </summary>
        public async Task<HttpAPIResponse<T>> UpdateEgymMember(object memberData, string accoundId, string ApiKey)
        {
            string uri = "api/v2/accounts/" + accoundId;
            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            dynamic response = client.Put(memberData, uri);
            HttpResponseMessage newResponse = await response;

            return client.GetAPIResponse<T>(newResponse);
        }

        /// <summary>
        /// Sends the raw image bytes to the account's images sub-path through PutImage.
        /// </summary>
        public async Task<HttpAPIResponse<T>> UploadEgymMemberImage(byte[] imageData, string accountId, string ApiKey)
        {
            string uri = "api/v2/accounts/" + accountId + "/images";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            HttpResponseMessage response = await client.PutImage(imageData, uri);

            return client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// eraseMemberData=true in the query is the only difference from
        /// DeleteEgymMemberOnlyMembershipData, which sends the same DELETE with false.
        /// </summary>
        public async Task<HttpAPIResponse<T>> DeleteEgymMemberAllData(string accountId, string ApiKey)
        {
            string uri = "api/v2/accounts/" + accountId + "?eraseMemberData=true";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            HttpResponseMessage response = await client.Delete(uri);

            return client.GetAPIResponse<T>(response);
        }

        public async Task<HttpAPIResponse<T>> DeleteEgymMemberOnlyMembershipData(string accountId, string ApiKey)
        {
            string uri = "api/v2/accounts/" + accountId + "?eraseMemberData=false";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            HttpResponseMessage response = await client.Delete(uri);

            return client.GetAPIResponse<T>(response);
        }

        public async Task<HttpAPIResponse<T>> UploadEgymRFID(string rfid, string accountId, string ApiKey)
        {
            string uri = "api/v2/accounts/" + accountId + "/rfids";
            // The caller's rfid gets a "0x" prefix, so it should be passed without one; passing
            // "0xAB" would send "0x0xAB".
            RFID rfidData = new RFID() { rfid = "0x" + rfid, tagFormat = "MIFARE" };
            RFIDData RFIDDatas = new RFIDData();
            // The body is a wrapper holding a list with exactly this one tag.
            RFIDDatas.rfids = new List<RFID>(1);
            RFIDDatas.rfids.Add(rfidData);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            HttpResponseMessage response = await client.Put(RFIDDatas, uri, false);

            return client.GetAPIResponse<T>(response);
        }

        public async Task<HttpAPIResponse<T>> CheckinEgymMember(object checkinTime, string accountId, string ApiKey)
        {
            string uri = "api/v2/accounts/" + accountId + "/checkins";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            // checkinTime is sent as the timestamp property of an anonymous object, so its
            // serialized form decides what the server receives.
            HttpResponseMessage response = await client.Post(new { timestamp = checkinTime }, uri);

            return client.GetAPIResponse<T>(response);
        }

        public async Task<HttpAPIResponse<T>> MigrateEgymMemberV1ToV2ByUserId(string userId, string ApiKey)
        {
            // Posts with a null body; the legacy user id travels only in the query string.
            string uri = "api/v2/migrate?legacyUserId=" + userId;
            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);
            HttpResponseMessage response = await client.Post(null, uri);

            return client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// Lists products without an account id, so the result depends only on the API key.
        /// </summary>
        public async Task<HttpAPIResponse<T>> GetEgymMemberProducts(string ApiKey)
        {
            string uri = "api/v2/products";

            Dictionary<string, string> headers = new Dictionary<string, string>();
            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            headers.Add("x-api-key", ApiKey);
            client.AddHeader(headers);

            HttpResponseMessage response = await client.Get(uri);
            return client.GetAPIResponse<T>(response);
        }

        /// <summary>
        /// Makes the account's products match selectedProductIds, applying one startDate and
        /// endDate to every selected product. The first failing call returns at once with the
        /// product id in Message, and calls already made are not undone.
        /// </summary>
        public async Task<HttpAPIResponse<T>> MigrateEgymMemberProductsByAccountId(
            string accountId,
            List<string> selectedProductIds,
            DateTime startDate,
            DateTime? endDate,
            string apiKey)
        {
            // A null selection is treated as empty, so every active product ends up in
            // toDeactivate.
            if (selectedProductIds == null)
                selectedProductIds = new List<string>();

            // Any exception below becomes an unsuccessful response carrying ex.Message. This
            // includes a network failure or ToDictionary meeting a duplicate ProductId.
            try
            {
                var headers = new Dictionary<string, string>
                {
                    { "x-api-key", apiKey }
                };

                var client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
                client.AddApplicationJsonHeader();
                client.AddHeader(headers);

                string uri = $"api/v2/accounts/{accountId}/products";

                HttpResponseMessage response = await client.Get(uri);
                // The current list is read as List<EgymProductItem> regardless of T, because the
                // diff needs ProductId, StartDate and EndDate.
                var apiResponse = client.GetAPIResponse<List<EgymProductItem>>(response);

                // A failed read stops the sync before any write is sent.
                if (!apiResponse.IsSuccessStatusCode)
                {
                    return new HttpAPIResponse<T>
                    {
                        IsSuccessStatusCode = false,
                        Message = apiResponse.Message
                    };
                }

                // Today is taken in UTC and compared by date only, so an end date equal to today
                // already counts as ended.
                DateTime today = DateTime.UtcNow.Date;

                // Get only active egym products
                var egymProductMap = apiResponse.Data?
                    .ToDictionary(x => x.ProductId, x => x)
                    ?? new Dictionary<string, EgymProductItem>();

                // Example: an end date of tomorrow is active, an end date of today or earlier is
                // not, and no end date is active.
                var activeEgymProductIds = egymProductMap
                    .Where(x => !x.Value.EndDate.HasValue || x.Value.EndDate.Value.Date > today)
                    .Select(x => x.Key)
                    .ToList();

                // Except works as a set difference, so duplicate ids in the selection are sent
                // once. A selected product that exists but has ended is not in the active list, so
                // it lands here as new.
                var toActivate = selectedProductIds.Except(activeEgymProductIds).ToList();
                var toDeactivate = activeEgymProductIds.Except(selectedProductIds).ToList();
                // A selected, known product needs an update when its end date differs, or when its
                // start date differs, unless both the requested and the stored start are on or
                // before today. Example: requesting a start three days ago while the stored start
                // is yesterday: the dates differ, but both are past, so with matching end dates
                // nothing is sent. A missing stored start never matches and always triggers an
                // update.
                var toUpdate = selectedProductIds.Where(id =>
                    egymProductMap.ContainsKey(id) &&
                    ((egymProductMap[id].StartDate?.Date != startDate.Date &&
                      !(startDate.Date < today && egymProductMap[id].StartDate?.Date <= today)) ||
                     egymProductMap[id].EndDate?.Date != endDate?.Date)).ToList();

                // Activate new products
                foreach (var productId in toActivate)
                {
                    // A past start is clamped to today, so the payload start is never before
                    // today; a future start is kept as given.
                    var effectiveStart = startDate.Date < today ? today : startDate.Date;
                    var payload = new
                    {
                        productId = productId,
                        startDate = effectiveStart.ToString("yyyy-MM-dd"),
                        endDate = endDate?.ToString("yyyy-MM-dd")
                    };

                    var activateUri = $"api/v2/accounts/{accountId}/products";
                    // Activation is a PUT on the collection path with productId in the body, the
                    // same request the update loop sends.
                    HttpResponseMessage activateResponse = await client.Put(payload, activateUri, false);

                    var activateResult = client.GetAPIResponse<T>(activateResponse);
                    if (!activateResult.IsSuccessStatusCode)
                    {
                        return new HttpAPIResponse<T>
                        {
                            IsSuccessStatusCode = false,
                            Message = $"Activate failed for product {productId}: {activateResult.Message}"
                        };
                    }
                }

                // Update existing products
                foreach (var productId in toUpdate)
                {
                    // Same clamping as activation, so the stored start can never equal a past
                    // startDate. A stored start on or before today therefore counts as matching a
                    // past startDate.
                    var effectiveStart = startDate.Date < today ? today : startDate.Date;
                    var payload = new
                    {
                        productId = productId,
                        startDate = effectiveStart.ToString("yyyy-MM-dd"),
                        endDate = endDate?.ToString("yyyy-MM-dd")
                    };

                    var updateUri = $"api/v2/accounts/{accountId}/products";
                    // Identical request to activation; only the error message differs.
                    HttpResponseMessage updateResponse = await client.Put(payload, updateUri, false);

                    var updateResult = client.GetAPIResponse<T>(updateResponse);
                    if (!updateResult.IsSuccessStatusCode)
                    {
                        return new HttpAPIResponse<T>
                        {
                            IsSuccessStatusCode = false,
                            Message = $"Update failed for product {productId}: {updateResult.Message}"
                        };
                    }
                }

                // Deactivate unselected products
                foreach (var productId in toDeactivate)
                {
                    // Deactivation is a DELETE on the product's own path. It runs after
                    // activations and updates, so a failure here leaves the new and changed
                    // products in place.
                    var deactivateUri = $"api/v2/accounts/{accountId}/products/{productId}";
                    HttpResponseMessage deactivateResponse = await client.Delete(deactivateUri);

                    var deactivateResult = client.GetAPIResponse<T>(deactivateResponse);
                    if (!deactivateResult.IsSuccessStatusCode)
                    {
                        return new HttpAPIResponse<T>
                        {
                            IsSuccessStatusCode = false,
                            Message = $"Deactivate failed for product {productId}: {deactivateResult.Message}"
                        };
                    }
                }

                // Data is default(T); callers get only the success flag and message for the whole
                // sync.
                return new HttpAPIResponse<T>
                {
                    IsSuccessStatusCode = true,
                    Message = "eGym products synchronized successfully.",
                    Data = default(T)
                };
            }
            catch (Exception ex)
            {
                return new HttpAPIResponse<T>
                {
                    IsSuccessStatusCode = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Deletes each listed product in order and stops at the first failure; products deleted
        /// before it stay deleted. An empty list sends nothing and reports success. A null list
        /// throws, since there is no try block here.
        /// </summary>
        public async Task<HttpAPIResponse<T>> DeactivateProduct(string accountId, List<string> productIds, string apiKey)
        {
            var headers = new Dictionary<string, string>
            {
                { "x-api-key", apiKey }
            };

            HttpClientHelper client = new HttpClientHelper(ClubHttp.CreateClient(), _egymBaseUri);
            client.AddApplicationJsonHeader();
            client.AddHeader(headers);

            foreach (var productId in productIds)
            {
                string uri = $"api/v2/accounts/{accountId}/products/{productId}";

                HttpResponseMessage response = await client.Delete(uri);
                var result = client.GetAPIResponse<T>(response);

                if (!result.IsSuccessStatusCode)
                {
                    return new HttpAPIResponse<T>
                    {
                        IsSuccessStatusCode = false,
                        Message = $"Failed to deactivate product {productId}: {result.Message}"
                    };
                }
            }

            // Data is not set here, so it keeps its default.
            return new HttpAPIResponse<T>
            {
                IsSuccessStatusCode = true,
                Message = "All products deactivated successfully."
            };
        }
    }
}
