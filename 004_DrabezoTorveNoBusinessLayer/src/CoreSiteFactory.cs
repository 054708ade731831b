/*
 * Sets up, upgrades and removes a club's Core website. CreateAsync first writes the site's base
 * URL, a trial slug and, where possible, a website row into the club's own database, and only
 * after that asks a WebManager over HTTP to create the site. UpdateToLastAsync and RemoveAsync
 * only call the WebManager, and address the site by its upper-cased public host. WebManagerHost
 * picks the WebManager for a Core server, and Shorten trims each answer before it is stored in the
 * result. Each method reports progress through the optional log callback and catches its own
 * database and HTTP errors, returning them in a CoreSiteResult.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Result of creating or moving a Core website.</summary>
    public class CoreSiteResult
    {
        /// <summary>The WebManager answered with a success status.</summary>
        public bool Success { get; internal set; }

        /// <summary>Public URL of the site.</summary>
        public string Url { get; internal set; } = string.Empty;

        /// <summary>Raw answer of the WebManager, for the onboarding log.</summary>
        public string Message { get; internal set; } = string.Empty;
    }

    /// <summary>
    /// Creates, updates and removes the club's own Core site on its own subdomain, through the WebManager.
    /// </summary>
    public class CoreSiteFactory
    {
        private readonly ConnectedUser ConnectedUser;
        /// <summary>
        /// Progress callback. The constructor replaces null with a no-op, so every step can call it
        /// without a check.
        /// </summary>
        private readonly Action<string> Log;

        /// <summary>
        /// One client is shared by all instances and calls, so per-request headers go on the
        /// request message and not on this client's defaults.
        /// </summary>
        private static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };

        public CoreSiteFactory(ConnectedUser aConnectedUser, Action<string> aLog = null)
        {
            this.ConnectedUser = aConnectedUser;
            this.Log = aLog ?? (_ => { });
        }

        /// <summary>
        /// Same rule as the host names of trial sites.
        /// </summary>
        public static bool IsValidSiteName(string aName)
        {
            return TrialDatabaseFactory.IsValidHostName(aName);
        }

        /// <summary>
        /// Host name of the WebManager for the given Core server: CLOUD7 has its own, all others use the one of CLOUD8.
        /// </summary>
        internal static string WebManagerHost(string aCoreServer)
        {
            // Trims the name and ignores case, so " cloud7 " selects webmanagercloud7. Null, empty
            // and any other server name fall through to webmanagercloud8.
            return string.Equals(aCoreServer?.Trim(), "CLOUD7", StringComparison.OrdinalIgnoreCase)
                ? "webmanagercloud7"
                : "webmanagercloud8";
        }

        /// <summary>
        /// Creates the club's own Core site.
        /// </summary>
        public async Task<CoreSiteResult> CreateAsync(string aSiteName, string aClubConnectionString, string aDatabaseServer, string aDatabaseName, string aSqlUser, string aSqlPassword, string aCoreServer = "CLOUD8", System.Threading.CancellationToken aCancel = default(System.Threading.CancellationToken))
        {
            CoreSiteResult lResult = new CoreSiteResult();
            // Normalized once here, and the same lower-case name is used for validation, the URL,
            // trial_slug and the WebManager call. Example: " MyClub " becomes "myclub".
            string lSite = (aSiteName ?? string.Empty).Trim().ToLowerInvariant();
            // A refused name returns before any database or HTTP work, with Success false and Url
            // still empty.
            if (!IsValidSiteName(lSite))
            {
                lResult.Message = "Refused site name [" + lSite + "].";
                Log(lResult.Message);
                return lResult;
            }
            // Url is set on the result before the database step, so a later failure still reports
            // the intended address.
            string lUrl = "https://" + lSite + ".clubsites.example";
            lResult.Url = lUrl;

            // 1) web_baseurl_core from the club side, before it is called.
            try
            {
                // Opens the club's own database, not the connected user's one; this connection
                // serves all three statements below.
                using (SqlConnection lDb = new SqlConnection(aClubConnectionString))
                {
                    await lDb.OpenAsync(aCancel);
                    // An UPDATE only: a missing web_baseurl_core row is not created, and the
                    // number of affected rows is not checked.
                    using (SqlCommand lCommand = new SqlCommand("UPDATE General.STPARAMETER SET value = @url WHERE name = 'web_baseurl_core'", lDb) { CommandTimeout = 120 })
                    {
                        lCommand.Parameters.AddWithValue("@url", lUrl);
                        await lCommand.ExecuteNonQueryAsync(aCancel);
                        Log("web_baseurl_core set to " + lUrl);

                        // trial_slug: de slug van de site, aangemaakt als hij nog niet bestaat.
                        using (SqlCommand lTrial = new SqlCommand(
                            @"IF EXISTS (SELECT 1 FROM General.STPARAMETER WHERE name = 'trial_slug' AND owner_id = 0)
                                  UPDATE General.STPARAMETER SET value = @slug WHERE name = 'trial_slug' AND owner_id = 0
                              ELSE
                                  INSERT INTO General.STPARAMETER (name, value, last_modified_on, last_modified_by, logging, owner_id)
                                  VALUES ('trial_slug', @slug, dbo.datenow(), 'trial onboarding', 0, 0)", lDb) { CommandTimeout = 120 })
                        {
                            // Stores the normalized site name, so the slug matches the subdomain
                            // in lUrl. The statement updates the owner_id 0 row when it exists and
                            // otherwise inserts it with the onboarding marker as last modifier.
                            lTrial.Parameters.AddWithValue("@slug", lSite);
                            await lTrial.ExecuteNonQueryAsync(aCancel);
                        }

                        // Website.STSITE: best effort, only when the table exists. A failure is logged and does not stop the trial.
                        try
                        {
                            // The seed runs as dynamic SQL through sp_executesql, and only when
                            // OBJECT_ID finds Website.STSITE as a user table, so a database
                            // without that table skips it without error.
                            using (SqlCommand lWebsite = new SqlCommand(
                                @"IF OBJECT_ID('Website.STSITE', 'U') IS NOT NULL EXEC sp_executesql @seed", lDb) { CommandTimeout = 120 })
                            {
                                // Inserts one disabled row for the lowest STDBPROFILE owner, and
                                // only if no site row belongs to a profile owner yet. The template
                                // follows club_type, lower-cased and matched as a substring, and
                                // the first matching WHEN wins. "Fitness & Wellness" gives forge,
                                // "Wellness" gives nord, "PT studio" gives coach through the
                                // prefix pattern, and an empty type gives atelier.
                                lWebsite.Parameters.AddWithValue("@seed",
                                    @"IF NOT EXISTS (SELECT 1 FROM Website.STSITE s JOIN General.STDBPROFILE d ON d.owner = s.owner_id)
                      INSERT INTO Website.STSITE (owner_id, enabled, template, created_on, created_by, updated_on, updated_by)
                      SELECT p.owner, 0, -- offline: the club checks what goes on the site and switches it on itself (Ann Smits, 18-09-2026)
                             CASE
                                 WHEN LOWER(ISNULL(p.club_type, '')) LIKE '%fitness%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%cycling%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%crossfit%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%gym%' THEN 'forge'
                                 WHEN LOWER(ISNULL(p.club_type, '')) LIKE '%wellness%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%sauna%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%spa%' THEN 'nord'
                                 WHEN LOWER(ISNULL(p.club_type, '')) LIKE '%health%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%sportcent%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%zwem%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%padel%' THEN 'grand'
                                 WHEN LOWER(ISNULL(p.club_type, '')) LIKE '%personal%' OR LOWER(ISNULL(p.club_type, '')) LIKE '%coach%' OR LOWER(ISNULL(p.club_type, '')) LIKE 'pt%' THEN 'coach'
                                 ELSE 'atelier'
                             END,
                             dbo.datenow(), 'trial onboarding', dbo.datenow(), 'trial onboarding'
                      FROM (SELECT TOP 1 owner, club_type FROM General.STDBPROFILE ORDER BY owner) p");
                                await lWebsite.ExecuteNonQueryAsync(aCancel);
                                Log("club website row seeded (Website.STSITE)");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logged as an error and swallowed; the outer catch is not reached, so
                            // the WebManager call still happens.
                            this.ConnectedUser.InsertLoggingError(ex, "CoreSiteFactory.CreateAsync (club website row)");
                            Log("club website row not seeded, trial continues: " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Connection or parameter failures stop creation before the WebManager is
                // contacted. Success stays false while Url is already filled.
                lResult.Message = "Could not set web_baseurl_core: " + ex.Message;
                this.ConnectedUser.InsertLoggingError(ex, "CoreSiteFactory.CreateAsync");
                Log(lResult.Message);
                return lResult;
            }

            string lHost = WebManagerHost(aCoreServer);
            string lPost = "https://" + lHost + ".webmanager.example/api/Cloud/CreatewebsiteCore";
            // The anonymous type's property names become the JSON keys exactly as written. Only
            // trailing backslashes are trimmed from the server, so "SQL01\" becomes "SQL01" while
            // "SRV\INST" is unchanged.
            var lBody = new
            {
                aSiteName = lSite,
                aSQLLoginName = aSqlUser,
                aSQLLogInPassword = aSqlPassword,
                aSQLDatabaseName = aDatabaseName,
                // Server without trailing backslash.
                aSQLDatabaseServer = (aDatabaseServer ?? String.Empty).TrimEnd('\\'),
            };
            try
            {
                Log("Calling " + lPost + " for " + lSite);
                using (StringContent lContent = new StringContent(JsonConvert.SerializeObject(lBody), Encoding.UTF8, "application/json"))
                using (HttpResponseMessage lResponse = await sHttp.PostAsync(lPost, lContent, aCancel))
                {
                    string lText = await lResponse.Content.ReadAsStringAsync();
                    // A non-success status is returned as a failure carrying the numeric code,
                    // e.g. "WebManager returned 500: ...", and is written to the error log.
                    if (!lResponse.IsSuccessStatusCode)
                    {
                        lResult.Message = String.Format("WebManager returned {0}: {1}", (int)lResponse.StatusCode, Shorten(lText));
                        this.ConnectedUser.InsertLoggingError(lResult.Message, "CoreSiteFactory.CreateAsync", false);
                        Log(lResult.Message);
                        return lResult;
                    }
                    lResult.Success = true;
                    lResult.Message = Shorten(lText);
                    Log(lSite + ".clubsites.example created: " + lResult.Message);
                    return lResult;
                }
            }
            catch (Exception ex)
            {
                // Also reached on cancellation through aCancel or on the shared client's
                // five-minute timeout, since both surface as exceptions.
                lResult.Message = "WebManager call failed: " + ex.Message;
                this.ConnectedUser.InsertLoggingError(ex, "CoreSiteFactory.CreateAsync");
                Log(lResult.Message);
                return lResult;
            }
        }

        /// <summary>
        /// Brings an existing club site to the last release.
        /// </summary>
        public async Task<CoreSiteResult> UpdateToLastAsync(string aSiteName, string aCoreServer = "CLOUD8", System.Threading.CancellationToken aCancel = default(System.Threading.CancellationToken))
        {
            CoreSiteResult lResult = new CoreSiteResult();
            // The header is the site's public host.
            string lHostHeader = ((aSiteName ?? string.Empty).Trim().ToLowerInvariant() + ".clubsites.example").ToUpperInvariant();
            // The host is the trimmed, lower-cased name plus the domain, then upper-cased as a
            // whole: "MyClub" becomes "MYCLUB.CLUBSITES.EXAMPLE", URL-escaped into aHost. Unlike
            // CreateAsync, this method does not validate the name.
            string lGet = "https://" + WebManagerHost(aCoreServer) + ".webmanager.example/api/Cloud/updatewebsitecore?version=LAST&aHost=" + Uri.EscapeDataString(lHostHeader);
            try
            {
                Log("Updating " + lHostHeader + " to LAST");
                using (HttpResponseMessage lResponse = await sHttp.GetAsync(lGet, aCancel))
                {
                    string lText = await lResponse.Content.ReadAsStringAsync();
                    // Success mirrors the HTTP status only; the body is not inspected.
                    lResult.Success = lResponse.IsSuccessStatusCode;
                    lResult.Message = Shorten(lText);
                    // A failed update is only logged as a warning.
                    if (!lResult.Success)
                    {
                        this.ConnectedUser.InsertLoggingWarning(String.Format("Update to LAST returned {0} for {1}: {2}",
                            (int)lResponse.StatusCode, lHostHeader, lResult.Message), "CoreSiteFactory.UpdateToLastAsync");
                    }
                    Log("Update to LAST: " + lResult.Message);
                    return lResult;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, cancellation included, are also logged only as a warning, like a
                // failed status.
                lResult.Message = "Update to LAST failed: " + ex.Message;
                this.ConnectedUser.InsertLoggingWarning(lResult.Message, "CoreSiteFactory.UpdateToLastAsync");
                Log(lResult.Message);
                return lResult;
            }
        }

        /// <summary>
        /// Removes a site.
        /// </summary>
        public async Task<CoreSiteResult> RemoveAsync(string aSiteName, string aCoreServer = "CLOUD8", System.Threading.CancellationToken aCancel = default(System.Threading.CancellationToken))
        {
            CoreSiteResult lResult = new CoreSiteResult();
            // Uses the same host form as UpdateToLastAsync, so a site created as "myclub" is
            // addressed as "MYCLUB.CLUBSITES.EXAMPLE".
            string lHost = ((aSiteName ?? string.Empty).Trim().ToLowerInvariant() + ".clubsites.example").ToUpperInvariant();
            string lUrl = "https://" + WebManagerHost(aCoreServer) + ".webmanager.example/api/Cloud/removewebsitecore?aHost=" + Uri.EscapeDataString(lHost);
            try
            {
                using (HttpRequestMessage lRequest = new HttpRequestMessage(HttpMethod.Get, lUrl))
                {
                    // The header goes on this request message because sHttp is shared, and its
                    // default headers would apply to every call.
                    lRequest.Headers.Add("x_auth_token", "YOUR_WEBMANAGER_AUTH_TOKEN");
                    using (HttpResponseMessage lResponse = await sHttp.SendAsync(lRequest, aCancel))
                    {
                        lResult.Message = Shorten(await lResponse.Content.ReadAsStringAsync());
                        // A failed status is reported only through Log; only exceptions reach
                        // InsertLoggingError.
                        lResult.Success = lResponse.IsSuccessStatusCode;
                        Log("Remove " + lHost + ": " + lResult.Message);
                        return lResult;
                    }
                }
            }
            catch (Exception ex)
            {
                lResult.Message = "Remove failed: " + ex.Message;
                this.ConnectedUser.InsertLoggingError(ex, "CoreSiteFactory.RemoveAsync");
                Log(lResult.Message);
                return lResult;
            }
        }

        private static string Shorten(string aText)
        {
            // Replaces the literal two-character sequences backslash-r and backslash-n, as they
            // appear in JSON-escaped text, not real line breaks. Null becomes empty.
            string lText = (aText ?? String.Empty).Replace("\\r\\n", " ").Trim();
            // Caps the text at 500 characters plus "...", so a 600-character answer becomes 503
            // characters.
            return lText.Length > 500 ? lText.Substring(0, 500) + "..." : lText;
        }
    }
}
