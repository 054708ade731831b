using Drabezo.TorveNo.BusinessLayer.Integrations.Heartbeat;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Modules;

/// <summary>
/// Requests a module booking (share code <c>subid</c>) at GenAPI. A refused request is thrown as an
/// exception, so a returned value means GenAPI accepted the module.
/// </summary>
public static class ModuleSubscription
{
    /// <param name="aClub">Club of the location making the change (clubid 1 = company level).</param>
    /// <param name="aModule">"ACM:*" for an ACM module, or e.g. "SITE" for site builder.</param>
    /// <param name="aActivate">true = module turned on; false = module off.</param>
    public static ModuleSubscriptionResult Post(ConnectedUser aConnectedUser, Club aClub, string aModule, int aSubId, int aSubIdNoVat, decimal aPriceExcl, bool aActivate, string aRequestedBy)
    {
        // A missing club or club id 0 falls back to club 1, the company-level row.
        var vClub = aClub;
        if (vClub == null || vClub.Id == 0)
            vClub = new Club(aConnectedUser, 1);   // clubs row = company-level identity

        // DbId is "key-clubid" only for clubs above 1; club 1 uses the bare database key, so
        // GenAPI can tell locations apart.
        var vRequest = new ModuleSubscriptionRequest
        {
            DbId = vClub.Id > 1 ? string.Format("{0}-{1}", aConnectedUser.UniqueDatabaseKey, vClub.Id) : aConnectedUser.UniqueDatabaseKey,
            ClubMemberId = vClub.ClubMemberId,
            CompanyName = vClub.Description,
            DbName = aConnectedUser.DatabaseName,
            Module = aModule,
            SubId = aSubId,
            SubIdNoVat = aSubIdNoVat,
            PriceExcl = aPriceExcl,
            Activate = aActivate,
            RequestedBy = aRequestedBy ?? "",
            RequestedOn = aConnectedUser.Now,
        };

        var vUrl = aConnectedUser.GetGenapiUrl() + "/api/modules/Subscription";

        // Dedicated 30s timeout for this request.
        using (var vCts = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
        using (var vRequestMessage = new HttpRequestMessage(HttpMethod.Post, vUrl))
        {
            // The request is serialized as JSON; the auth header name and token must match what
            // GenAPI expects.
            vRequestMessage.Content = new StringContent(JsonConvert.SerializeObject(vRequest), Encoding.UTF8, "application/json");
            vRequestMessage.Headers.Add("x_auth_token", "YOUR_GENAPI_AUTH_TOKEN");

            // Runs synchronously, so the caller blocks for up to the 30 s token; a timeout
            // surfaces as a cancellation exception.
            using (var vResponse = aConnectedUser.httpClient.SendAsync(vRequestMessage, vCts.Token).GetAwaiter().GetResult())
            {
                var vBody = vResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                // A refused request is thrown, so reaching the return means GenAPI accepted the module.
                ModuleSubscriptionResult result = null;
                try { result = JsonConvert.DeserializeObject<ModuleSubscriptionResult>(vBody); }
                catch { /* non-JSON body (HTML error page etc.) is surfaced via the status/exception below */ }

                // Success needs all three: an HTTP success, a parsable body and StatusCode 200 in
                // the body. Otherwise the message falls back to the raw body.
                if (!vResponse.IsSuccessStatusCode || result == null || result.StatusCode != 200)
                    throw new InvalidOperationException($"Module booking refused by genapi ({(int)vResponse.StatusCode}): {(result?.ResponseMessage ?? vBody)}");

                return result;
            }
        }
    }
}
