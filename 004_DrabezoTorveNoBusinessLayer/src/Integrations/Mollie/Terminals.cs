/*
 * Reads the payment terminal list for one owner through the Mollie client and turns refresh tokens
 * into access tokens. GetMollieTerminals checks the required parameters, gets a key from GetApiKey
 * and continues only for Connect keys. GetApiKey picks an owner-specific or owner 0 refresh token
 * or webshop key and, for Connect, exchanges the refresh token through GetMollieToken. Access
 * tokens are cached in a static list that every instance shares, guarded by one lock and keyed by
 * refresh token.
 */
using Drabezo.TorveNo.BusinessLayer.API.Models.Mollie;
using global::Mollie.Api.Client;
using global::Mollie.Api.Client.Abstract;
using global::Mollie.Api.Models.Connect.Request;
using global::Mollie.Api.Models.Connect.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Mollie
{
    public class Terminals : BusinessObject
    {
        public Terminals(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }


        /// <summary>
        /// One lock shared by all instances; every read and write of _tokens goes through it.
        /// </summary>
        private static readonly object _lock = new();
        private static List<MollieToken> _tokens = [];
        public static IReadOnlyList<MollieToken> lMollieConnectTokens
        {
            get
            {
                // Returns a new list built under the lock, so iteration never runs over _tokens
                // itself; the MollieToken objects inside are the same instances that
                // AddOrUpdateToken updates.
                lock (_lock) { return new List<MollieToken>(_tokens); }
            }
        }

        private static void AddOrUpdateToken(MollieToken token)
        {
            lock (_lock)
            {
                // Entries are keyed by RefreshToken: a new token for an existing refresh token
                // overwrites AccessToken and ValidUntil in place instead of adding a duplicate.
                var existing = _tokens.Find(t => t.RefreshToken == token.RefreshToken);
                if (existing != null)
                {
                    existing.AccessToken = token.AccessToken;
                    existing.ValidUntil = token.ValidUntil;
                }
                else
                {
                    _tokens.Add(token);
                }
            }
        }


        public async Task<MollieTerminals?> GetMollieTerminals(int OwnerId)
        {
            InsertLoggingInformation($"ownerId:{OwnerId}", "GetMollieTerminals");
            // Each early return below logs a warning and yields null, so a null result means a
            // precondition failed.
            string sToken = GetParameterValue("web_interface_token", 0);
            if (string.IsNullOrWhiteSpace(sToken))
            {
                InsertLoggingWarning("Invalid Web Interface Token", "GetMollieTerminals");
                return null;
            }

            if (string.IsNullOrWhiteSpace(GetParameterValue("mollie_refresh_token", OwnerId)))
            {
                InsertLoggingWarning("Missing RefreshToken", "GetMollieTerminals");
                return null;
            }

            var apiKey = GetApiKey(OwnerId);
            if (!apiKey.MollieConnect)
            {
                InsertLoggingWarning($"token: {ClubUtilities.MaskSecret(apiKey.ApiKey, 2)} not MollieConnect", "GetMollieTerminals");
                return null;
            }

            // A fresh HTTP client is created for each call and disposed when the method returns.
            using var _httpClient = ClubHttp.CreateClient();
            var term = new TerminalClient(apiKey.ApiKey, _httpClient);
            var resultTerm = await term.GetTerminalListAsync();
            // Round-trips the client's result through JSON to copy it into the local
            // MollieTerminals shape, with properties matched by JSON name.
            return JsonConvert.DeserializeObject<MollieTerminals>(JsonConvert.SerializeObject(resultTerm));
        }

        /// <summary>
        /// Returns the key for one owner and whether it is a Connect access token; Connect is tried
        /// only when the owner has a profile id, and otherwise the webshop key is used.
        /// </summary>
        public MollieApiKeyModelDT GetApiKey(int ownerId)
        {
            var lModel = new MollieApiKeyModelDT { OwnerId = ownerId };

            if (!string.IsNullOrWhiteSpace(GetParameterValue("mollie_profile_id", ownerId)))
            {
                foreach (Parameter uRefreshToken in ConnectedUser.Parameters.GetParameterValues("mollie_refresh_token"))
                {
                    // Only rows for this exact positive owner with a non-empty value count, and
                    // the last match wins; owner 0 never matches here, so ownerId 0 relies on the
                    // fallback below.
                    if (uRefreshToken.OwnerId > 0 && uRefreshToken.OwnerId == lModel.OwnerId && uRefreshToken.Value.Length > 0)
                    {
                        lModel.ApiKey = uRefreshToken.Value;
                        lModel.MollieConnect = true;
                    }
                }

                // Falls back to the owner 0 refresh token when no owner row set the key.
                if (lModel.ApiKey == string.Empty)
                {
                    lModel.ApiKey = GetParameterValue("mollie_refresh_token", 0);
                    if (lModel.ApiKey.Length > 0) lModel.MollieConnect = true;
                }
            }

            if (lModel.MollieConnect)
            {
                // Blocks on the async exchange by running it on the thread pool and waiting for
                // Result.
                var response = Task.Run(() => GetMollieToken(lModel.ApiKey)).Result;
                // A failed exchange clears the key and turns Connect off, so GetMollieTerminals
                // treats the owner as not configured.
                if (string.IsNullOrEmpty(response))
                {
                    InsertLoggingError($"GetMollieToken failed for owner {ownerId}: no access token returned, Mollie Connect disabled for this call.", nameof(GetApiKey));
                    lModel.ApiKey = string.Empty;
                    lModel.MollieConnect = false;
                    return lModel;
                }
                lModel.ApiKey = response;
            }
            else
            {
                // Same owner-then-owner-0 lookup for the webshop key, where the last matching
                // owner row wins.
                foreach (Parameter uApiKey in ConnectedUser.Parameters.GetParameterValues("webshop_api_key"))
                {
                    if (uApiKey.OwnerId > 0 && uApiKey.OwnerId == lModel.OwnerId)
                        lModel.ApiKey = uApiKey.Value;
                }
                if (lModel.ApiKey == string.Empty)
                {
                    lModel.ApiKey = GetParameterValue("webshop_api_key", 0);
                }

            }
            return lModel;
        }


        /// <summary>
        /// Returns a cached access token for this refresh token while it is still valid, and
        /// otherwise requests a new one; on any error, it logs and returns null, which GetApiKey
        /// treats as failure.
        /// </summary>
        public async Task<string> GetMollieToken(string refreshtoken)
        {
            try
            {
                // Tokens are per-tenant; only reuse a token that belongs to the requesting refresh token.
                foreach (var uToken in lMollieConnectTokens)
                {
                    // Only entries for the same refresh token are reused, so owners never share an
                    // access token.
                    if (uToken.RefreshToken == refreshtoken && uToken.ValidUntil > DateTime.Now)
                    {
                        InsertLoggingInformation($"Cached accessToken valid until {uToken.ValidUntil}", nameof(GetMollieToken));
                        return uToken.AccessToken;
                    }
                }

                IConnectClient mollieConnect = new ConnectClient("YOUR_MOLLIE_CLIENT_ID", "YOUR_MOLLIE_CLIENT_SECRET");

                var tokenRequest = new TokenRequest(refreshtoken, "https://genapi.example/Mollie/AuthorizationRedirect");
                TokenResponse tokenResponse = await mollieConnect.GetAccessTokenAsync(tokenRequest);

                // ValidUntil is set 60 seconds before the real expiry: with ExpiresIn 3600, the
                // token is reused for 3540 seconds before a new one is fetched.
                var model = new MollieToken { AccessToken = tokenResponse.AccessToken, ValidUntil = DateTime.Now.AddSeconds(tokenResponse.ExpiresIn - 60), RefreshToken = refreshtoken };


                // Two concurrent cache misses both fetch a token, and the later call overwrites
                // the same entry.
                AddOrUpdateToken(model);
                return model.AccessToken;

            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, $"{nameof(Terminals)} {nameof(GetMollieToken)}", "");
                return null;
            }
        }

    }
}
