using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.DeviceManager
{
    /// <summary>
    /// Reads a club's controllers and Mirorel dispensers from the central
    /// DeviceManager API, and asks it to restart a device.
    ///
    /// Every call carries the server's DeviceManagerToken. Results are cached
    /// per (api url, owner); a failed call is cached for a shorter time, which
    /// keeps a DeviceManager outage from stalling the UI.
    ///
    /// The api url is the hardware_apiurl parameter, read club-wide
    /// (UseClubOfUser = 0). It falls back to the site's own base url when the
    /// parameter is empty.
    /// </summary>
    public sealed class ClubDeviceClient : BusinessObject
    {
        public const string BaseUrl = "https://devicemanager.example";

        /// <summary>
        /// Used for entries whose call succeeded.
        /// </summary>
        private static readonly System.TimeSpan CacheTime = System.TimeSpan.FromSeconds(60);
        /// <summary>
        /// Used for entries whose call failed, so an outage is retried after 10 seconds instead of
        /// 60.
        /// </summary>
        private static readonly System.TimeSpan FailureCacheTime = System.TimeSpan.FromSeconds(10);

        // One shared client: creating a new HttpClient per call exhausts
        // sockets.
        private static readonly System.Net.Http.HttpClient mHttp = new System.Net.Http.HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };

        // (loaded, value, healthy) - healthy picks the cache time for the entry.
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.ValueTuple<System.DateTime, ClubDevices, bool>> mDevices
            = new System.Collections.Concurrent.ConcurrentDictionary<string, System.ValueTuple<System.DateTime, ClubDevices, bool>>(System.StringComparer.OrdinalIgnoreCase);
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.ValueTuple<System.DateTime, ClubMirorelUsage, bool>> mUsage
            = new System.Collections.Concurrent.ConcurrentDictionary<string, System.ValueTuple<System.DateTime, ClubMirorelUsage, bool>>(System.StringComparer.OrdinalIgnoreCase);

        // DeviceManager sends camelCase fields. Unknown members and
        // deserialization errors are ignored instead of failing the call.
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
            MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
            Error = (object s, Newtonsoft.Json.Serialization.ErrorEventArgs e) => { e.ErrorContext.Handled = true; }
        };

        /// <summary>
        /// With aOk false, an entry loaded 12 seconds ago is stale (12 &gt;= 10); with aOk true it
        /// is still fresh (12 &lt; 60).
        /// </summary>
        private static bool Fresh(System.DateTime aLoaded, bool aOk) =>
            System.DateTime.UtcNow - aLoaded < (aOk ? CacheTime : FailureCacheTime);

        public ClubDeviceClient(ConnectedUser aConnectedUser) => ConnectedUser = aConnectedUser;

        /// <summary>
        /// Where this club's DeviceManager API answers. Club-wide, so it is
        /// read with UseClubOfUser = 0; when the value is empty it falls back
        /// to the site's own base url.
        /// </summary>
        public string ApiUrl
        {
            get
            {
                string lUrl = ConnectedUser.GetParameterValue("hardware_apiurl", 0);
                // Only a non-empty value is trimmed, so a value of only spaces trims to an empty
                // url rather than falling back; GetDevices then returns an empty result for it.
                return (lUrl != null && lUrl.Length > 0) ? lUrl.Trim() : ConnectedUser.GetBaseUrlCore(0, false);
            }
        }

        // One cache entry per (api url, owner).
        private static string Key(string aApiUrl, int aOwnerId) =>
            (aApiUrl ?? string.Empty).Trim().TrimEnd('/') + "|" + aOwnerId;

        /// <summary>
        /// Every controller and Mirorel of one owner, from one DeviceManager
        /// instance. Never null, and its lists are always filled, so a caller
        /// can take .HasAny and go on.
        /// </summary>
        public ClubDevices GetDevices(string aApiUrl, int aOwnerId)
        {
            // No url means nothing to ask; an empty, non-cached result keeps the never-null
            // promise.
            if (string.IsNullOrWhiteSpace(aApiUrl)) { return new ClubDevices(); }
            string lApiUrl = aApiUrl;
            string lKey = Key(lApiUrl, aOwnerId);
            // Item1 is the load time and Item3 the health flag that picks 60 or 10 seconds.
            if (mDevices.TryGetValue(lKey, out System.ValueTuple<System.DateTime, ClubDevices, bool> lEntry)
                && Fresh(lEntry.Item1, lEntry.Item3))
            {
                return lEntry.Item2;
            }
            // The fixed BaseUrl is always the host called; the club's api url travels only as a
            // query value, escaped so its own '?' or '&' cannot break the query.
            ClubDevices lLive = Get<ClubDevices>("api/club/devices?apiurl=" + System.Uri.EscapeDataString(lApiUrl) + "&ownerid=" + aOwnerId);
            // A failed call (null) still yields an empty result, so callers never see null.
            ClubDevices lFresh = lLive ?? new ClubDevices();
            // The JSON can send explicit nulls, and NullValueHandling only skips null values on
            // serialization. These lines keep every list non-null so HasAny and the loops below
            // cannot throw.
            lFresh.Controllers = lFresh.Controllers ?? new System.Collections.Generic.List<ClubController>();
            lFresh.Mirorel = lFresh.Mirorel ?? new System.Collections.Generic.List<ClubMirorel>();
            foreach (ClubController lController in lFresh.Controllers)
            {
                lController.Channels = lController.Channels ?? new System.Collections.Generic.List<ClubControllerChannel>();
            }
            foreach (ClubMirorel lMirorel in lFresh.Mirorel)
            {
                lMirorel.Levels = lMirorel.Levels ?? new System.Collections.Generic.List<ClubMirorelLevel>();
                lMirorel.Slots = lMirorel.Slots ?? new System.Collections.Generic.List<ClubMirorelSlot>();
            }
            // The entry is stored even on failure, flagged unhealthy, so the empty result is
            // served for 10 seconds instead of calling again on every request.
            mDevices[lKey] = new System.ValueTuple<System.DateTime, ClubDevices, bool>(System.DateTime.UtcNow, lFresh, lLive != null);
            return lFresh;
        }

        /// <summary>
        /// The devices behind this club's own <see cref="ApiUrl"/>.
        /// </summary>
        public ClubDevices GetDevices(int aOwnerId) => GetDevices(ApiUrl, aOwnerId);

        /// <summary>
        /// The portion counts of one Mirorel over the last 7, 30 or 365 days;
        /// any other number of days is read as 7.
        /// </summary>
        public ClubMirorelUsage GetMirorelUsage(string aApiUrl, int aOwnerId, int aSubId, int aDays)
        {
            if (string.IsNullOrWhiteSpace(aApiUrl) || aSubId <= 0) { return null; }
            // Only these three windows exist on the service side; for example 14 days is requested
            // as 7.
            int lDays = aDays == 7 || aDays == 30 || aDays == 365 ? aDays : 7;
            // SubId and the normalized day count are part of the key, so asking for 14 and for 7
            // days share one entry.
            string lKey = Key(aApiUrl, aOwnerId) + "|" + aSubId + "|" + lDays;
            if (mUsage.TryGetValue(lKey, out System.ValueTuple<System.DateTime, ClubMirorelUsage, bool> lEntry)
                && Fresh(lEntry.Item1, lEntry.Item3))
            {
                return lEntry.Item2;
            }
            // Unlike GetDevices, a failure is returned as null, not as an empty object.
            ClubMirorelUsage lUsage = Get<ClubMirorelUsage>("api/club/tankkusage?apiurl=" + System.Uri.EscapeDataString(aApiUrl)
                + "&ownerid=" + aOwnerId + "&subid=" + aSubId + "&days=" + lDays);
            if (lUsage != null)
            {
                lUsage.Days = lUsage.Days ?? new System.Collections.Generic.List<ClubMirorelDay>();
            }
            // A null result is cached too, for 10 seconds, so callers get null again within that
            // time without a new call.
            mUsage[lKey] = new System.ValueTuple<System.DateTime, ClubMirorelUsage, bool>(System.DateTime.UtcNow, lUsage, lUsage != null);
            return lUsage;
        }

        /// <summary>
        /// Club-wide portions and distinct members of the current month.
        /// Null when the call fails. Not cached.
        /// </summary>
        public ClubMirorelSummary GetMirorelSummary(string aApiUrl, int aOwnerId)
        {
            // No cache here, so each call goes to DeviceManager.
            return string.IsNullOrWhiteSpace(aApiUrl) ? null : Get<ClubMirorelSummary>("api/club/tankksummary?apiurl=" + System.Uri.EscapeDataString(aApiUrl) + "&ownerid=" + aOwnerId);
        }

        /// <summary>
        /// Asks DeviceManager to restart a device. A failed call gives a
        /// result with Ok = false. The cached device list is dropped either way.
        /// </summary>
        public ClubDeviceActionResult Restart(string aApiUrl, int aOwnerId, string aDeviceId)
        {
            if (string.IsNullOrWhiteSpace(aApiUrl) || string.IsNullOrWhiteSpace(aDeviceId))
            {
                return new ClubDeviceActionResult { Ok = false };
            }
            // The body is serialized with default Json.NET settings, so these anonymous member
            // names are sent exactly as written.
            ClubDeviceActionResult lResult = Post<ClubDeviceActionResult>("api/club/restart", new { apiurl = aApiUrl, ownerid = aOwnerId, deviceid = aDeviceId });
            if (lResult == null)
            {
                lResult = new ClubDeviceActionResult { Ok = false };
            }
            // The device list is dropped even when the restart failed, so the next read shows the
            // device state after the attempt.
            Invalidate(aApiUrl, aOwnerId);
            return lResult;
        }

        public static void Invalidate(string aApiUrl, int aOwnerId)
        {
            // Only the device list is dropped; cached Mirorel usage for this owner stays until it
            // expires.
            mDevices.TryRemove(Key(aApiUrl, aOwnerId), out _);
        }

        /// <summary>
        /// A DeviceManager UTC time in the club's local time: the offset of the
        /// connected user's Now to UTC, rounded to 15 minutes. Null for a
        /// missing time or one before the year 2000.
        /// </summary>
        public System.DateTime? ToClubTime(System.DateTime? aUtc)
        {
            // Before the year 2000 also catches DateTime.MinValue, the default of an unset time.
            if (aUtc == null || aUtc.Value.Year < 2000) { return null; }
            // Example: Now 14:07 and UtcNow 12:00 give 127 minutes, 127 / 15 = 8.47, rounded to 8,
            // so the offset is 120 minutes. Math.Round rounds a midpoint to the even number.
            double lOffsetMinutes = System.Math.Round((ConnectedUser.Now - System.DateTime.UtcNow).TotalMinutes / 15.0) * 15.0;
            // The kind is made Unspecified so the result is not taken for a UTC time.
            return System.DateTime.SpecifyKind(aUtc.Value, System.DateTimeKind.Unspecified).AddMinutes(lOffsetMinutes);
        }

        private T Get<T>(string aPath) where T : class => Send<T>(HttpMethod.Get, aPath, null);
        private T Post<T>(string aPath, object aBody) where T : class => Send<T>(HttpMethod.Post, aPath, aBody);

        private T Send<T>(System.Net.Http.HttpMethod aMethod, string aPath, object aBody) where T : class
        {
            try
            {
                // Task.Run keeps the async call off the caller's
                // synchronization context, so blocking on it cannot deadlock.
                return System.Threading.Tasks.Task.Run(async () =>
                {
                    using var lRequest = new System.Net.Http.HttpRequestMessage(aMethod, BaseUrl + "/" + aPath);
                    // TryAddWithoutValidation sends the token as it is stored, without header
                    // format checks.
                    lRequest.Headers.TryAddWithoutValidation("Authorization", ServerSecrets.Get(ServerSecret.DeviceManagerToken));
                    if (aBody != null)
                    {
                        lRequest.Content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(aBody), System.Text.Encoding.UTF8, "application/json");
                    }
                    using var lResponse = await mHttp.SendAsync(lRequest).ConfigureAwait(false);
                    // The body is read before the status check so a failing answer's text can go
                    // into the log.
                    string lBody = lResponse.Content == null ? string.Empty : await lResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!lResponse.IsSuccessStatusCode)
                    {
                        // Only the path before '?' is logged, leaving the query values out of the
                        // log.
                        InsertLoggingWarning(string.Format("DeviceManager {0}: HTTP {1} {2}", aPath.Split('?')[0], (int)lResponse.StatusCode, Short(lBody)), "Send");
                        return null;
                    }
                    // An empty body gives null, the same as a failure. Malformed JSON is swallowed
                    // by JsonSettings.Error rather than thrown.
                    return string.IsNullOrWhiteSpace(lBody) ? null : JsonConvert.DeserializeObject<T>(lBody, JsonSettings);
                }).GetAwaiter().GetResult();
            }
            catch (System.Exception lEx)
            {
                // Logging is wrapped too, so a failure while logging cannot escape from Send.
                try { InsertLoggingWarning("DeviceManager " + aPath.Split('?')[0] + ": " + lEx.GetType().Name + " " + lEx.Message, "Send"); } catch { }
                return null;
            }
        }

        /// <summary>
        /// Caps logged response text at 300 characters, so a long error page is cut to its first
        /// 300 characters.
        /// </summary>
        private static string Short(string aText) => string.IsNullOrEmpty(aText) ? string.Empty : (aText.Length > 300 ? aText.Substring(0, 300) : aText);
    }

    /// <summary>
    /// Everything DeviceManager returned for one owner. Controllers and Mirorel
    /// are separate lists.
    /// </summary>
    public sealed class ClubDevices
    {
        public System.Collections.Generic.List<ClubController> Controllers { get; set; } = new System.Collections.Generic.List<ClubController>();
        public System.Collections.Generic.List<ClubMirorel> Mirorel { get; set; } = new System.Collections.Generic.List<ClubMirorel>();

        /// <summary>
        /// Relies on both lists being non-null, which GetDevices ensures.
        /// </summary>
        public bool HasAny => Controllers.Count > 0 || Mirorel.Count > 0;
    }

    /// <summary>
    /// A control box, as DeviceManager returns it.
    /// </summary>
    public sealed class ClubController
    {
        public string DeviceId { get; set; }
        public string Name { get; set; }
        public System.DateTime? LastHeartbeatUtc { get; set; }
        public bool Online { get; set; }
        public bool SignalrConnected { get; set; }
        public string Ip { get; set; }
        public string Version { get; set; }
        public int OwnerId { get; set; }
        public bool CanRestart { get; set; }
        public System.Collections.Generic.List<ClubControllerChannel> Channels { get; set; } = new System.Collections.Generic.List<ClubControllerChannel>();
    }

    /// <summary>
    /// One physical output of a controller, as DeviceManager returns it.
    /// </summary>
    public sealed class ClubControllerChannel
    {
        public int Number { get; set; }
        public int? CheckInPointId { get; set; }
        public decimal? DurationSeconds { get; set; }
        public int? DurationMs { get; set; }
        public System.Collections.Generic.List<ClubChannelWindow> Schedule { get; set; } = new System.Collections.Generic.List<ClubChannelWindow>();
    }

    /// <summary>
    /// One scheduled window of an output: a day, when it starts and how many
    /// minutes it lasts.
    /// </summary>
    public sealed class ClubChannelWindow
    {
        public string Day { get; set; }
        public bool Weekend { get; set; }
        public string From { get; set; }
        public int Minutes { get; set; }
    }

    /// <summary>
    /// One Mirorel dispenser: where it is, its current levels and slots, and
    /// its online state.
    /// </summary>
    public sealed class ClubMirorel
    {
        public const string Shaker = "SHKR";

        public int SubId { get; set; }
        public string DeviceUid { get; set; }
        public string RestartDeviceId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public string Type { get; set; }
        public System.DateTime? LastHeartbeatUtc { get; set; }
        public bool Online { get; set; }
        public string Ip { get; set; }
        public string Version { get; set; }
        public bool CanRestart { get; set; }

        /// <summary>
        /// Compared ignoring case, so "shkr" also counts as a shaker.
        /// </summary>
        public bool IsShaker => string.Equals(Type, Shaker, System.StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The id a restart goes by: <see cref="RestartDeviceId"/> when set,
        /// otherwise the SubId.
        /// </summary>
        public string RestartId => string.IsNullOrWhiteSpace(RestartDeviceId) ? SubId.ToString(System.Globalization.CultureInfo.InvariantCulture) : RestartDeviceId;

        /// <summary>
        /// The lowest percentage across <see cref="LevelsInUse"/>. Null while
        /// there are no levels.
        /// </summary>
        public int? LowestPercent
        {
            get
            {
                System.Collections.Generic.List<ClubMirorelLevel> lLevels = System.Linq.Enumerable.ToList(LevelsInUse);
                // Example: levels of 80, 15 and 40 percent, with the 15 in a disabled slot, give
                // 40.
                return lLevels.Count == 0 ? (int?)null : System.Linq.Enumerable.Min(lLevels, aLevel => aLevel.Percent);
            }
        }

        /// <summary>
        /// The levels that are not in a disabled slot.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ClubMirorelLevel> LevelsInUse => System.Linq.Enumerable.Where(Levels, aLevel => aLevel.Slot == null || !System.Linq.Enumerable.Any(Slots, aSlot => aSlot.Slot == aLevel.Slot && aSlot.Disabled));

        public System.Collections.Generic.List<ClubMirorelLevel> Levels { get; set; } = new System.Collections.Generic.List<ClubMirorelLevel>();
        public System.Collections.Generic.List<ClubMirorelSlot> Slots { get; set; } = new System.Collections.Generic.List<ClubMirorelSlot>();
    }

    public sealed class ClubMirorelLevel
    {
        public string Key { get; set; }
        public int? BibType { get; set; }
        public string Name { get; set; }
        public int? Slot { get; set; }
        public int Percent { get; set; }
        public System.DateTime? ReplacedOnUtc { get; set; }
        public decimal? DaysLeft { get; set; }
    }

    public sealed class ClubMirorelSlot
    {
        public int Slot { get; set; }
        public string Name { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// The usage figures of one Mirorel over the requested window.
    /// </summary>
    public sealed class ClubMirorelUsage
    {
        public int PortionsToday { get; set; }
        public int PortionsThisMonth { get; set; }
        public int UniqueMembers { get; set; }
        public int? PeakHour { get; set; }
        public string TopFlavour { get; set; }
        public string TopFlavourKey { get; set; }

        public System.Collections.Generic.List<ClubMirorelDay> Days { get; set; } = new System.Collections.Generic.List<ClubMirorelDay>();
    }

    public sealed class ClubMirorelDay
    {
        public System.DateTime Date { get; set; }
        public int Portions { get; set; }
    }

    /// <summary>
    /// The two club-wide counts of the current month.
    /// </summary>
    public sealed class ClubMirorelSummary
    {
        public int PortionsThisMonth { get; set; }
        public int UniqueMembersThisMonth { get; set; }
    }

    /// <summary>
    /// The answer to a restart.
    /// </summary>
    public sealed class ClubDeviceActionResult
    {
        public bool Ok { get; set; }
        public string Message { get; set; }
    }
}
