/*
 * Reads and writes a site's settings table through a WebManager cloud API, and uses that to move
 * the interface switches from a MYCP site to a CORE site. SiteSettingNames defines which settings
 * are interfaces and when a stored value counts as on. SiteSettingsFactory first works out which
 * WebManager serves a host by asking the site's own version endpoint and looking up the machine it
 * reports. GetAsync and SetAsync then go through SendAsync, which turns every reply or exception
 * into a SiteSettingsResult. MoveMycpToCoreAsync chains the MYCP off phase and the CORE on phase,
 * and touches CORE only after MYCP reads back all off. A separate path publishes version channels
 * on one server and then receives them on another.
 */
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// Every lookup of these names is case-insensitive: IsInterface, both default dictionaries and
  /// SiteSettingsResult.GetValue.
  /// </summary>
  public static class SiteSettingNames
  {
    public const string ClientDisplayId = "ClientDisplayId";
    public const string PosPointId = "PosPointId";
    public const string EmailInterface = "EmailInterface";
    public const string TechnoGymInterface = "TechnoGymInterface";
    public const string DBJobInterface = "DBJobInterface";
    public const string PayJobInterface = "PayJobInterface";
    public const string EGymInterface = "eGymInterface";
    public const string CodaboxInterface = "CodaboxInterface";
    public const string PontoInterface = "PontoInterface";

    /// <summary>
    /// The seven switchable interfaces. InterfacesOn and both switch phases walk this array, so its
    /// order also sets the order of the names in logged lists.
    /// </summary>
    public static readonly string[] Interfaces = new[]
    {
      EmailInterface, TechnoGymInterface, DBJobInterface, PayJobInterface, EGymInterface, CodaboxInterface, PontoInterface
    };

    /// <summary>
    /// The seven interface names followed by ClientDisplayId and PosPointId, nine names in all.
    /// </summary>
    public static readonly string[] All = Interfaces.Concat(new[] { ClientDisplayId, PosPointId }).ToArray();

    /// <summary>
    /// Values are held as the strings stored in the table. Booleans are written "True" or "False"
    /// so that IsOn reads them back as on or off.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> MycpDefaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      { ClientDisplayId, "3" },
      { PosPointId, "1" },
      { EmailInterface, "True" },
      { TechnoGymInterface, "True" },
      { DBJobInterface, "True" },
      { PayJobInterface, "True" },
      { EGymInterface, "False" },
      { CodaboxInterface, "True" },
      { PontoInterface, "True" },
    };

    /// <summary>
    /// everything starts off
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> CoreDefaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      { ClientDisplayId, "" },
      { PosPointId, "1" },
      { EmailInterface, "False" },
      { TechnoGymInterface, "False" },
      { DBJobInterface, "False" },
      { PayJobInterface, "False" },
      { EGymInterface, "False" },
      { CodaboxInterface, "False" },
      { PontoInterface, "False" },
    };

    public static bool IsInterface(string aName)
    {
      return Interfaces.Contains(aName, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Only text that Boolean.TryParse accepts as true after trimming counts as on, for example "
    /// TRUE ". Null, empty, "1" or "yes" all count as off.
    /// </summary>
    public static bool IsOn(string aValue)
    {
      bool lOn;
      return Boolean.TryParse(aValue?.Trim(), out lOn) && lOn;
    }
  }

  /// <summary>
  /// one value of the Setting table
  /// </summary>
  public class SiteSettingValue
  {
    public string Name { get; set; }
    public string Value { get; set; }
    public bool IsDefault { get; set; }
  }

  /// <summary>
  /// body of the SetSiteSettings POST of the WebManager
  /// </summary>
  public class SiteSettingsRequest
  {
    public string Host { get; set; }
    public string SiteType { get; set; }
    public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();
  }

  /// <summary>
  /// answer of GetSiteSettings and SetSiteSettings as the WebManager sends it
  /// </summary>
  public class SiteSettingsResult
  {
    public bool Success { get; set; }
    /// <summary>
    /// These defaults apply only when a reply omits the field. An explicit JSON null still replaces
    /// them, which is why the loops over Log below guard with ??.
    /// </summary>
    public string Message { get; set; } = String.Empty;
    public string SiteType { get; set; } = String.Empty;
    public string SiteName { get; set; } = String.Empty;
    public List<SiteSettingValue> Settings { get; set; } = new List<SiteSettingValue>();
    public List<string> Log { get; set; } = new List<string>();

    /// <summary>
    /// Returns the value of the first setting whose name matches case-insensitively. A missing
    /// name, a null list or a null value all give an empty string, which IsOn treats as off.
    /// </summary>
    public string GetValue(string aName)
    {
      return Settings?.FirstOrDefault(s => String.Equals(s.Name, aName, StringComparison.OrdinalIgnoreCase))?.Value ?? String.Empty;
    }

    /// <summary>
    /// For example, EmailInterface "True" and PontoInterface " true " give [EmailInterface,
    /// PontoInterface], in Interfaces order. Settings that are not interfaces are ignored.
    /// </summary>
    public List<string> InterfacesOn()
    {
      return SiteSettingNames.Interfaces.Where(n => SiteSettingNames.IsOn(GetValue(n))).ToList();
    }
  }

  /// <summary>
  /// one version channel - no VersionDate means no version was found
  /// </summary>
  public class VersionChannelInfo
  {
    public string Name { get; set; }
    public string Folder { get; set; }
    public string Version { get; set; }
    public DateTime? VersionDate { get; set; }

    public override string ToString()
    {
      // The date is formatted as day/month/two-digit year with 24-hour time. Without a VersionDate
      // the line reads "not found", even when Version is set.
      return Name + ": " + (VersionDate.HasValue ? String.Format("{0} of {1:dd/MM/yy HH:mm}", Version, VersionDate) : "not found");
    }
  }

  /// <summary>
  /// answer of PublishVersionChannels and ReceiveVersionChannels as the WebManager sends it
  /// </summary>
  public class VersionChannelResult
  {
    public bool Success { get; set; }
    public string Message { get; set; } = String.Empty;
    public string Server { get; set; } = String.Empty;
    public string Script { get; set; } = String.Empty;
    public List<VersionChannelInfo> Channels { get; set; } = new List<VersionChannelInfo>();
    public List<string> Log { get; set; } = new List<string>();
  }

  /// <summary>
  /// result of one switch phase of the move - Success the interfaces really are as asked,
  /// PreviouslyOn what was on before, NowOn what is on after
  /// </summary>
  public class SiteInterfaceSwitchResult
  {
    public bool Success { get; internal set; }
    public string Message { get; internal set; } = String.Empty;
    public List<string> PreviouslyOn { get; internal set; } = new List<string>();
    public List<string> NowOn { get; internal set; } = new List<string>();
  }

  /// <summary>
  /// WebManager cloud connection - GetSiteSettings and SetSiteSettings read and write the
  /// Setting table of a site
  /// </summary>
  public class SiteSettingsFactory
  {
    /// <summary>
    /// These are sent as aSiteType or SiteType so the WebManager knows which kind of site the host
    /// is.
    /// </summary>
    public const string SiteTypeMycp = "MYCP";
    public const string SiteTypeCore = "CORE";

    /// <summary>
    /// Maps the machine name a site reports to a WebManager host prefix, case-insensitively. An
    /// unlisted machine makes the MYCP resolve return null, while CORE falls back to the caller's
    /// server.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> sWebManagerByMachine = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      { "ClubCloud01", "webmanagercloud4" },
      { "ClubCloud04", "webmanagercloud7" },
      { "ClubCloud08", "webmanagercloud8" },
    };

    /// <summary>
    /// One shared client for all settings calls and version checks. A call that takes longer than 2
    /// minutes ends in an exception, which each caller catches.
    /// </summary>
    private static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };

    /// <summary>
    /// A separate client with a 20-minute limit, because the channel scripts run for several
    /// minutes.
    /// </summary>
    private static readonly HttpClient sDeployHttp = new HttpClient { Timeout = TimeSpan.FromMinutes(20) };

    /// <summary>
    /// Failures are recorded through ConnectedUser's logging. Progress text goes only to the Log
    /// callback.
    /// </summary>
    private readonly ConnectedUser ConnectedUser;
    private readonly Action<string> Log;

    public SiteSettingsFactory(ConnectedUser aConnectedUser, Action<string> aLog = null)
    {
      ConnectedUser = aConnectedUser;
      // A null callback is replaced by a no-op, so Log can be called everywhere without checks.
      Log = aLog ?? (_ => { });
    }

    /// <summary>
    /// publishes the version channels on the source server and, when that worked, receives
    /// them on the target server
    /// </summary>
    public async Task<List<VersionChannelResult>> DeployVersionChannelsAsync(String aFromServer = "CLOUD8", String aToServer = "CLOUD7")
    {
      // Gets one entry when the publish fails and two when it works. The success of the receive
      // step is not checked here; it is only returned.
      var lResults = new List<VersionChannelResult>();

      var lFromWebManager = CoreSiteFactory.WebManagerHost(aFromServer);
      Log($"Publishing the version channels on {aFromServer} ({lFromWebManager}) - this takes a few minutes");
      var lPublish = await RunChannelScriptAsync(lFromWebManager, "PublishVersionChannels");
      lResults.Add(lPublish);
      if (!lPublish.Success)
      {
        Log($"Publish failed, {aToServer} left alone: {lPublish.Message}");
        return lResults;
      }

      var lToWebManager = CoreSiteFactory.WebManagerHost(aToServer);
      Log($"Receiving the version channels on {aToServer} ({lToWebManager})");
      lResults.Add(await RunChannelScriptAsync(lToWebManager, "ReceiveVersionChannels"));

      return lResults;
    }

    private async Task<VersionChannelResult> RunChannelScriptAsync(String aWebManager, String aAction)
    {
      // Every WebManager is addressed as a subdomain of the MYCP host domain, whatever the action.
      var lUrl = $"https://{aWebManager}.mycp-host.example/api/cloud/{aAction}";

      try
      {
        using (var lRequest = new HttpRequestMessage(HttpMethod.Get, lUrl))
        {
          lRequest.Headers.Add("x_auth_token", "<cloud-auth-token>");

          using (var lResponse = await sDeployHttp.SendAsync(lRequest))
          {
            var lText = await lResponse.Content.ReadAsStringAsync();
            VersionChannelResult lResult = null;
            // A body that is not JSON, such as an HTML error page, is swallowed here. The fallback
            // then reports the status code and the start of the body, with Success left false.
            try { lResult = JsonConvert.DeserializeObject<VersionChannelResult>(lText); } catch (JsonException) { }
            if (lResult == null)
            {
              lResult = new VersionChannelResult { Message = $"WebManager returned {(int)lResponse.StatusCode}: {Shorten(lText)}" };
            }

            // Log and Channels can arrive as JSON null, hence the empty-list guards.
            foreach (var lLine in lResult.Log ?? new List<string>())
              Log(lLine);
            foreach (var lChannel in lResult.Channels ?? new List<VersionChannelInfo>())
              Log($"{lResult.Server} {lChannel}");
            Log(lResult.Message);

            if (!lResult.Success)
            {
              // Only failed runs go to the persistent warning log; a successful run reaches only
              // the callback.
              ConnectedUser.InsertLoggingWarning($"{aAction} on {aWebManager}: {lResult.Message}", $"SiteSettingsFactory.{aAction}");
            }

            return lResult;
          }
        }
      }
      catch (Exception lException)
      {
        // Any exception, such as a timeout or a DNS or TLS failure, becomes a failed result
        // instead of propagating. DeployVersionChannelsAsync then stops after a failed publish.
        ConnectedUser.InsertLoggingError(lException, $"SiteSettingsFactory.{aAction}");
        var lFailed = new VersionChannelResult { Message = $"{aAction} on {aWebManager} failed: {lException.Message}" };
        Log(lFailed.Message);
        return lFailed;
      }
    }

    public static string MycpHost(String aSiteName)
    {
      return NormalizeSiteName(aSiteName) + ".mycp-host.example";
    }

    public static string CoreHost(String aSiteName)
    {
      return NormalizeSiteName(aSiteName) + ".core-host.example";
    }

    private static string NormalizeSiteName(String aSiteName)
    {
      return (aSiteName ?? String.Empty).Trim().ToLowerInvariant()
        .Replace("https://", "").Replace("http://", "").Replace("/", "")
        .Replace(".mycp-host.example", "").Replace(".core-host.example", "");
    }

    /// <summary>
    /// the site itself is asked which server runs it: its own version page ("rev@machine"),
    /// and the machine maps to a WebManager. No answer or an unknown machine gives no
    /// settings, nothing is touched then.
    /// </summary>
    public async Task<SiteSettingsResult> GetMycpAsync(String aSiteName)
    {
      var lHost = MycpHost(aSiteName);
      var lWebManager = await ResolveMycpWebManagerAsync(lHost);
      if (lWebManager == null)
      {
        return new SiteSettingsResult { Message = $"MYCP {lHost}: cannot tell which server runs it (no version answer)" };
      }

      return await GetAsync(lWebManager, lHost, SiteTypeMycp);
    }

    /// <summary>
    /// Unlike GetMycpAsync this never stops early, because ResolveCoreWebManagerAsync always
    /// returns a name.
    /// </summary>
    public async Task<SiteSettingsResult> GetCoreAsync(String aSiteName, String aCoreServer)
    {
      var lHost = CoreHost(aSiteName);
      var lWebManager = await ResolveCoreWebManagerAsync(lHost, aCoreServer);
      return await GetAsync(lWebManager, lHost, SiteTypeCore);
    }

    public async Task<string> ResolveMycpWebManagerAsync(string aHost)
    {
      try
      {
        // The reply is text like "rev@machine", possibly JSON-quoted, so surrounding quotes are
        // stripped. The machine is everything after the first '@'. Without an '@' the machine is
        // empty, matches nothing in the map, and null is returned.
        var lText = (await sHttp.GetStringAsync($"https://{aHost}/api/checkinApp/version")).Trim().Trim('"');
        var lMark = lText.IndexOf('@');
        var lMachine = lMark >= 0 ? lText.Substring(lMark + 1).Trim() : String.Empty;
        if (sWebManagerByMachine.TryGetValue(lMachine, out var lWebManager))
        {
          Log($"MYCP {aHost} runs on {lMachine} ({lWebManager})");
          return lWebManager;
        }

        Log($"MYCP {aHost}: unknown machine in version answer <{lText}>");
        return null;
      }
      catch (Exception lException)
      {
        Log($"MYCP {aHost}: no version answer ({lException.Message})");
        return null;
      }
    }

    public async Task<string> ResolveCoreWebManagerAsync(string aHost, string aCoreServer)
    {
      var lChosen = CoreSiteFactory.WebManagerHost(aCoreServer);
      try
      {
        // ComputerName is read case-insensitively. If it is missing or unknown, the method falls
        // through to the caller's chosen server.
        var lInfo = JObject.Parse(await sHttp.GetStringAsync($"https://{aHost}/api/v1/utils/build/version"));
        var lMachine = lInfo.GetValue("ComputerName", StringComparison.OrdinalIgnoreCase)?.ToString() ?? String.Empty;
        if (sWebManagerByMachine.TryGetValue(lMachine, out var lWebManager))
        {
          // The machine the site reports wins over the caller's choice. A mismatch is only logged.
          if (!String.Equals(lWebManager, lChosen, StringComparison.OrdinalIgnoreCase))
            Log($"CORE {aHost} runs on {lMachine}: using {lWebManager} instead of the chosen {lChosen}");
          return lWebManager;
        }
      }
      catch (Exception lException)
      {
        Log($"CORE {aHost}: no version answer ({lException.Message}), using the chosen {lChosen}");
      }

      return lChosen;
    }

    /// <summary>
    /// phase 1 - all interfaces off on MYCP
    /// </summary>
    public async Task<SiteInterfaceSwitchResult> DisableMycpInterfacesAsync(String aSiteName)
    {
      var lResult = new SiteInterfaceSwitchResult();
      var lHost = MycpHost(aSiteName);

      // the site itself says which webmanager it lives on
      var lWebManager = await ResolveMycpWebManagerAsync(lHost);
      // Nothing is written when the server is unknown, so the site keeps its current state.
      if (lWebManager == null)
      {
        lResult.Message = $"MYCP {lHost}: cannot tell which server runs it, nothing switched";
        Log(lResult.Message);
        return lResult;
      }

      var lBefore = await GetAsync(lWebManager, lHost, SiteTypeMycp);
      if (!lBefore.Success)
      {
        lResult.Message = $"MYCP {lHost}: could not read the settings: {lBefore.Message}";
        Log(lResult.Message);
        return lResult;
      }

      // Captured before switching, so that MoveMycpToCoreAsync can turn on exactly these
      // interfaces on CORE.
      lResult.PreviouslyOn = lBefore.InterfacesOn();
      Log($"MYCP {lHost} interfaces on before: {Describe(lResult.PreviouslyOn)}");

      // All seven interfaces are written "False", including those already off.
      var lOffValues = SiteSettingNames.Interfaces.ToDictionary(n => n, _ => "False");

      var lAfter = await SetAsync(lWebManager, lHost, SiteTypeMycp, lOffValues);
      if (!lAfter.Success)
      {
        lResult.Message = $"MYCP {lHost}: switching the interfaces off failed: {lAfter.Message}";
        Log(lResult.Message);
        return lResult;
      }

      lResult.NowOn = lAfter.InterfacesOn();
      // Success is judged by the settings that SetAsync's reply reads back, not by the call
      // succeeding. Any interface still on fails the phase.
      lResult.Success = lResult.NowOn.Count == 0;
      lResult.Message = lResult.Success
        ? $"MYCP {lHost}: all interfaces off (site restarts by itself)"
        : $"MYCP {lHost}: still on after the change: {Describe(lResult.NowOn)}";
      Log(lResult.Message);
      return lResult;
    }

    /// <summary>
    /// phase 2 - the asked interfaces (or every one when none are given) are switched on
    /// on CORE, then the site is woken
    /// </summary>
    public async Task<SiteInterfaceSwitchResult> EnableCoreInterfacesAsync(String aSiteName, String aCoreServer, IEnumerable<string> aOnly = null)
    {
      var lResult = new SiteInterfaceSwitchResult();
      var lHost = CoreHost(aSiteName);

      var lWebManager = await ResolveCoreWebManagerAsync(lHost, aCoreServer);
      var lBefore = await GetAsync(lWebManager, lHost, SiteTypeCore);
      if (!lBefore.Success)
      {
        lResult.Message = $"CORE {lHost}: could not read the settings: {lBefore.Message}";
        Log(lResult.Message);
        return lResult;
      }

      lResult.PreviouslyOn = lBefore.InterfacesOn();
      Log($"CORE {lHost} interfaces on before: {Describe(lResult.PreviouslyOn)}");

      // A null aOnly means every interface. Otherwise the names are filtered to known interfaces
      // and deduplicated case-insensitively. An empty aOnly leaves nothing wanted and ends as
      // "already on" with Success true.
      var lWanted = aOnly == null ? SiteSettingNames.Interfaces.ToList() : aOnly.Where(SiteSettingNames.IsInterface).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
      // Only interfaces not already on are written. For example, wanted [EmailInterface,
      // PontoInterface] with PontoInterface already on sends only EmailInterface.
      var lToSwitch = lWanted.Where(n => !lResult.PreviouslyOn.Contains(n, StringComparer.OrdinalIgnoreCase)).ToList();
      if (lToSwitch.Count == 0)
      {
        // The site is not woken on this path, because nothing was changed.
        lResult.NowOn = lResult.PreviouslyOn;
        lResult.Success = true;
        lResult.Message = $"CORE {lHost}: already on, nothing to change";
        Log(lResult.Message);
        return lResult;
      }

      Log($"CORE {lHost} switching on: {Describe(lToSwitch)}");
      var lAfter = await SetAsync(lWebManager, lHost, SiteTypeCore, lToSwitch.ToDictionary(n => n, _ => "True"));
      if (!lAfter.Success)
      {
        lResult.Message = $"CORE {lHost}: switching the interfaces on failed: {lAfter.Message}";
        Log(lResult.Message);
        return lResult;
      }

      lResult.NowOn = lAfter.InterfacesOn();
      // Checks every wanted name, including those that were on before, against the state read back
      // after the write.
      var lMissing = lWanted.Where(n => !lResult.NowOn.Contains(n, StringComparer.OrdinalIgnoreCase)).ToList();
      lResult.Success = lMissing.Count == 0;
      lResult.Message = lResult.Success
        ? $"CORE {lHost}: interfaces on: {Describe(lResult.NowOn)}"
        : $"CORE {lHost}: NOT on after the change: {Describe(lMissing)}";
      Log(lResult.Message);

      // Also runs when some interfaces are missing, as long as SetAsync itself succeeded. The wake
      // does not change lResult.
      await WakeCoreAsync(lHost);
      return lResult;
    }

    /// <summary>
    /// the whole move for one site: MYCP off, CORE on with exactly what MYCP had
    /// </summary>
    public async Task<SiteInterfaceSwitchResult> MoveMycpToCoreAsync(String aMycpSiteName, String aCoreSiteName, String aCoreServer)
    {
      var lMycp = await DisableMycpInterfacesAsync(aMycpSiteName);
      if (!lMycp.Success)
      {
        Log("CORE left untouched because MYCP is not (fully) off.");
        return lMycp;
      }

      // An empty list is turned into null so that the CORE phase switches on every interface. An
      // empty list would instead match nothing and change nothing.
      IEnumerable<string> lOnBefore = lMycp.PreviouslyOn.Count > 0 ? lMycp.PreviouslyOn : null;
      if (lOnBefore == null)
      {
        Log("MYCP ran no interfaces (already off?) - switching every interface on on CORE");
      }

      var lCore = await EnableCoreInterfacesAsync(aCoreSiteName, aCoreServer, lOnBefore);
      // The combined result reports MYCP's state before the move as PreviouslyOn and CORE's state
      // after it as NowOn. This also holds when the CORE phase failed.
      lCore.PreviouslyOn = lMycp.PreviouslyOn;
      return lCore;
    }

    public async Task<SiteSettingsResult> GetAsync(string aWebManager, string aHost, string aSiteType)
    {
      // Host and site type are escaped as query values; the GET carries no body.
      var lUrl = $"https://{aWebManager}.mycp-host.example/api/cloud/GetSiteSettings?aHost={Uri.EscapeDataString(aHost)}&aSiteType={Uri.EscapeDataString(aSiteType)}";

      using (var lRequest = new HttpRequestMessage(HttpMethod.Get, lUrl))
      {
        return await SendAsync(lRequest, aHost, "GetSiteSettings");
      }
    }

    public async Task<SiteSettingsResult> SetAsync(string aWebManager, string aHost, string aSiteType, Dictionary<string, string> aSettings)
    {
      var lUrl = $"https://{aWebManager}.mycp-host.example/api/cloud/SetSiteSettings";

      var lPayload = new SiteSettingsRequest
      {
        Host = aHost,
        SiteType = aSiteType,
        Settings = aSettings
      };

      // The request, and with it its content, is disposed only after SendAsync has read the whole
      // response.
      using (var lRequest = new HttpRequestMessage(HttpMethod.Post, lUrl))
      {
        lRequest.Content = new StringContent(JsonConvert.SerializeObject(lPayload), Encoding.UTF8, "application/json");
        return await SendAsync(lRequest, aHost, "SetSiteSettings");
      }
    }

    private async Task<SiteSettingsResult> SendAsync(HttpRequestMessage aRequest, String aHost, String aAction)
    {
      // The header is added here so that GET and POST both carry it. The request object is sent
      // only once.
      aRequest.Headers.Add("x_auth_token", "<cloud-auth-token>");

      try
      {
        using (var lResponse = await sHttp.SendAsync(aRequest))
        {
          var lText = await lResponse.Content.ReadAsStringAsync();
          SiteSettingsResult lResult = null;
          // Same fallback as in RunChannelScriptAsync: an unreadable body leaves Success false and
          // reports the status code.
          try { lResult = JsonConvert.DeserializeObject<SiteSettingsResult>(lText); } catch (JsonException) { }
          if (lResult == null)
          {
            lResult = new SiteSettingsResult { Message = $"WebManager returned {(int)lResponse.StatusCode}: {Shorten(lText)}" };
          }

          foreach (var lLine in lResult.Log ?? new List<string>())
            Log(lLine);

          if (!lResult.Success)
          {
            ConnectedUser.InsertLoggingWarning($"{aAction} {aHost}: {lResult.Message}", $"SiteSettingsFactory.{aAction}");
          }

          return lResult;
        }
      }
      catch (Exception lException)
      {
        // Transport errors never reach callers. They get Success false with the exception text in
        // Message.
        ConnectedUser.InsertLoggingError(lException, $"SiteSettingsFactory.{aAction}");
        return new SiteSettingsResult { Message = $"WebManager call failed: {lException.Message}" };
      }
    }

    /// <summary>
    /// asks the CORE site for its version until it answers - retry up to a minute
    /// </summary>
    private async Task WakeCoreAsync(String aHost)
    {
      var lUrl = $"https://{aHost}/api/v1/utils/build/version";
      // Twenty tries with a 3000 ms pause after each miss give 60 s of pauses. Each request can
      // itself wait up to the client's 2-minute timeout.
      for (var i = 0; i < 20; i++)
      {
        try
        {
          using (var lResponse = await sHttp.GetAsync(lUrl))
          {
            if (lResponse.IsSuccessStatusCode)
            {
              Log($"CORE {aHost} is back up, interfaces start now");
              return;
            }
          }
        }
        catch (Exception)
        {
          // still restarting
        }
        await Task.Delay(3000);
      }
      // Giving up is only logged; the method returns normally and the result of the switch is
      // unaffected.
      Log($"CORE {aHost} did not answer within a minute - open the site once so the interfaces start");
    }

    private static string Describe(List<string> aNames)
    {
      // An empty list prints "(none)" so the log lines never end blank.
      return aNames.Count == 0 ? "(none)" : String.Join(", ", aNames);
    }

    private static string Shorten(string aText)
    {
      // Turns escaped line breaks, as they appear in JSON text, into spaces. It then cuts the text
      // to 500 characters plus "...", so messages stay readable.
      var lText = (aText ?? String.Empty).Replace("\\r\\n", " ").Trim();
      return lText.Length <= 500 ? lText : lText.Substring(0, 500) + "...";
    }
  }
}
