/*
 * Connects a club to a WhatsApp gateway over HTTP with JSON bodies. It covers setting up the
 * club's number (provision, request a new code, verify, disconnect), sending text and template
 * messages, and reading usage and the template list. Every call reads the club token from a club
 * parameter, makes a new HttpClient carrying that token and the database name as headers, and
 * sends to the gateway URL plus "/api/whatsapp/" and an action name. The caller gets the reply as
 * a result object. Exceptions are logged and returned as failures. Templates are kept in one
 * static cache entry for five minutes. Static helpers add and strip the outbox address prefix and
 * reduce phone numbers to international digits.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp
{
  public class WhatsAppFactory : BusinessObject
  {
    private const string DefaultGatewayUrl = "https://gateway.example";
    /// <summary>
    /// Prefix used in an outbox address to mark it as a WhatsApp number.
    /// </summary>
    public const string OutboxPrefix = "whatsapp:";

    public static readonly decimal PricePerConversation = 0.10M;

    public WhatsAppFactory(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// The number, its display name, the user's gateway language and the verification method
    /// (default "SMS") go to the "provision" action. Success or the gateway's message comes back
    /// through PostToGateway.
    /// </summary>
    public async Task<WhatsAppSendResult> ProvisionNumber(string aCountryCode, string aNumber, string aDisplayName, string aMethod = "SMS")
    {
      var lRequest = new WhatsAppGatewayProvisionRequest
      {
        Cc = aCountryCode,
        Number = aNumber,
        DisplayName = aDisplayName,
        Language = GatewayLanguage,
        Method = aMethod
      };
      return await PostToGateway("provision", lRequest);
    }

    /// <summary>
    /// Reuses the provision request with only Language and Method set. Newtonsoft writes null
    /// properties by default, so Cc, Number and DisplayName are sent as null.
    /// </summary>
    public async Task<WhatsAppSendResult> RequestCodeAgain(string aMethod = "SMS")
    {
      var lRequest = new WhatsAppGatewayProvisionRequest
      {
        Language = GatewayLanguage,
        Method = aMethod
      };
      return await PostToGateway("requestcode", lRequest);
    }

    public async Task<WhatsAppSendResult> VerifyNumber(string aCode)
    {
      return await PostToGateway("verifycode", new WhatsAppGatewayVerifyRequest { Code = aCode });
    }

    /// <summary>
    /// Posts an empty verify request, so the body is {"Code":null}.
    /// </summary>
    public async Task<WhatsAppSendResult> DisconnectNumber()
    {
      return await PostToGateway("disconnect", new WhatsAppGatewayVerifyRequest());
    }

    private string GatewayLanguage
    {
      get
      {
        // The culture is upper-cased before matching, so "fr" gives "fr_FR". A null culture, or
        // one not listed such as "ES", falls through to "nl_NL".
        switch ((ConnectedUser.CultureId ?? "").ToUpperInvariant())
        {
          case "FR":
            return "fr_FR";
          case "DE":
            return "de_DE";
          case "EN":
            return "en_US";
          default:
            return "nl_NL";
        }
      }
    }

    /// <summary>
    /// Shared by the four number-setup actions: for example, aAction "verifycode" posts to the
    /// gateway URL plus "/api/whatsapp/verifycode". Without a token it returns a failure before any
    /// request is made.
    /// </summary>
    private async Task<WhatsAppSendResult> PostToGateway(string aAction, object aBody)
    {
      if (ClubToken.Length == 0)
      {
        return new WhatsAppSendResult { Success = false, ErrorMessage = "No club token is configured" };
      }
      try
      {
        using (var lClient = CreateGatewayClient())
        {
          var lContent = new StringContent(JsonConvert.SerializeObject(aBody), Encoding.UTF8, "application/json");
          var lResponse = await lClient.PostAsync(GatewayUrl + "/api/whatsapp/" + aAction, lContent);
          var lBody = await lResponse.Content.ReadAsStringAsync();
          // An empty body deserializes to null, so the failure then reports the HTTP status code
          // and the raw body. A body that is not JSON throws and ends up in the catch.
          var lResult = JsonConvert.DeserializeObject<WhatsAppGatewayStringResponse>(lBody);
          if (lResult == null)
          {
            return new WhatsAppSendResult { Success = false, ErrorMessage = string.Format("HTTP {0}: {1}", (int)lResponse.StatusCode, lBody) };
          }
          // Only the Success flag decides the outcome; the string Data in the reply is not passed
          // on.
          return lResult.Success
            ? new WhatsAppSendResult { Success = true }
            : new WhatsAppSendResult { Success = false, ErrorMessage = lResult.Message ?? "Unknown gateway error" };
        }
      }
      catch (Exception ex)
      {
        // Network and parse errors are logged under this method's name and returned as a failure
        // with the exception message, not rethrown.
        InsertLoggingError(ex, "PostToGateway", "");
        return new WhatsAppSendResult { Success = false, ErrorMessage = ex.Message };
      }
    }

    /// <summary>
    /// The club token, as configured in the 'web_interface_token' club parameter. Only the element
    /// before any ';' is the actual token.
    /// </summary>
    private string ClubToken => GetParameterValue("web_interface_token").Split(new char[] { ';' })[0].Trim();

    /// <summary>
    /// Builds an authenticated client for the Gateway. Every request identifies the club with its token
    /// and the database it belongs to.
    /// </summary>
    private HttpClient CreateGatewayClient(int aTimeoutSeconds = 0)
    {
      // A new client is made for each call and disposed by the caller's using block. A timeout of
      // 0 keeps HttpClient's default of 100 seconds, while GetUsage and GetTemplates pass 10.
      var lClient = new HttpClient();
      if (aTimeoutSeconds > 0)
      {
        lClient.Timeout = TimeSpan.FromSeconds(aTimeoutSeconds);
      }
      // ClubToken is read again from the parameter here, so the header always matches the current
      // parameter value.
      lClient.DefaultRequestHeaders.Add("x_club_token", ClubToken);
      lClient.DefaultRequestHeaders.Add("x_club_db", ConnectedUser.DatabaseName ?? "");
      return lClient;
    }

    private string GatewayUrl
    {
      get
      {
        var lUrl = GetParameterValue("whatsapp_gateway_url").Trim();
        // An empty parameter falls back to the default URL. The trailing '/' is trimmed so that
        // adding "/api/whatsapp/..." does not give a double slash.
        return (lUrl.Length > 0 ? lUrl : DefaultGatewayUrl).TrimEnd('/');
      }
    }

    public static bool IsOutboxAddress(string aAddress)
    {
      // The match ignores case, and null counts as not an outbox address.
      return (aAddress ?? "").StartsWith(OutboxPrefix, StringComparison.OrdinalIgnoreCase);
    }

    public static string ToOutboxAddress(string aMobileNumber)
    {
      // Calling it twice gives the same result: "WhatsApp:0612" is returned unchanged, while "
      // 0612 " becomes "whatsapp:0612". Null becomes the bare prefix.
      if (IsOutboxAddress(aMobileNumber))
      {
        return aMobileNumber;
      }
      return OutboxPrefix + (aMobileNumber ?? "").Trim();
    }

    public static string FromOutboxAddress(string aAddress)
    {
      if (!IsOutboxAddress(aAddress))
      {
        return aAddress;
      }
      // Returns the text after the prefix as it stands. Addresses without the prefix, null
      // included, come back unchanged.
      return (aAddress ?? "").Substring(OutboxPrefix.Length);
    }

    public bool IsConfigured(int aOwnerId = 0)
    {
      // Both conditions must hold: the "interface_whatsapp" parameter for that owner must be
      // exactly "1", and the club token must be non-empty. The token is read without the owner id.
      return GetParameterValue("interface_whatsapp", aOwnerId) == "1" && ClubToken.Length > 0;
    }

    /// <summary>
    /// The recipient is made international with the owner club's country code and reduced to digits
    /// before Send checks it.
    /// </summary>
    public async Task<WhatsAppSendResult> SendText(string aTo, string aBody, int aOwnerId = 0)
    {
      var lRequest = new WhatsAppGatewayRequest
      {
        To = ToWhatsAppNumber(aTo, aOwnerId),
        Type = "text",
        Body = aBody
      };
      return await Send(lRequest, aOwnerId);
    }

    /// <summary>
    /// Body parameters go to the gateway in list order. Null is allowed, for templates without
    /// placeholders.
    /// </summary>
    public async Task<WhatsAppSendResult> SendTemplate(string aTo, string aTemplateName, string aLanguageCode, List<string> aBodyParameters = null, int aOwnerId = 0)
    {
      var lRequest = new WhatsAppGatewayRequest
      {
        To = ToWhatsAppNumber(aTo, aOwnerId),
        Type = "template",
        TemplateName = aTemplateName,
        LanguageCode = aLanguageCode,
        BodyParameters = aBodyParameters
      };
      return await Send(lRequest, aOwnerId);
    }

    private async Task<WhatsAppSendResult> Send(WhatsAppGatewayRequest aRequest, int aOwnerId)
    {
      // The configuration check comes before the number check, so on an unconfigured club the
      // error is always the "not enabled" one.
      if (!IsConfigured(aOwnerId))
      {
        return new WhatsAppSendResult { Success = false, ErrorMessage = "WhatsApp integration is not enabled for this club" };
      }
      // To is already digits only, so "12-3" becomes "123" and is rejected here without any
      // request.
      if (aRequest.To.Length < 4)
      {
        return new WhatsAppSendResult { Success = false, ErrorMessage = "NUMBER TOO SHORT" };
      }
      try
      {
        using (var lClient = CreateGatewayClient())
        {
          var lContent = new StringContent(JsonConvert.SerializeObject(aRequest), Encoding.UTF8, "application/json");
          var lResponse = await lClient.PostAsync(GatewayUrl + "/api/whatsapp/send", lContent);
          var lBody = await lResponse.Content.ReadAsStringAsync();
          var lResult = JsonConvert.DeserializeObject<WhatsAppGatewayResponse>(lBody);
          if (lResult == null)
          {
            return new WhatsAppSendResult { Success = false, ErrorMessage = string.Format("HTTP {0}: {1}", (int)lResponse.StatusCode, lBody) };
          }

          // A reply counts as success only when it has both the Success flag and Data, since the
          // message id comes from Data.
          if (lResult.Success && lResult.Data != null)
          {
            return new WhatsAppSendResult { Success = true, MessageId = lResult.Data.MessageId };
          }
          // ErrorCode falls back to 0 when there is no Data or no code. The message prefers the
          // top-level Message, then Data's ErrorMessage, then a fixed text.
          return new WhatsAppSendResult
          {
            Success = false,
            ErrorCode = (lResult.Data != null ? lResult.Data.ErrorCode : null) ?? 0,
            ErrorMessage = lResult.Message ?? (lResult.Data != null ? lResult.Data.ErrorMessage : null) ?? "Unknown gateway error"
          };
        }
      }
      catch (Exception ex)
      {
        InsertLoggingError(ex, "Send", "");
        return new WhatsAppSendResult { Success = false, ErrorMessage = ex.Message };
      }
    }

    /// <summary>
    /// This club's WhatsApp usage: outgoing messages by category plus recent messages,
    /// as reported by the Gateway. Returns null when there is nothing to report
    /// or the Gateway cannot be reached.
    /// </summary>
    public async Task<WhatsAppGatewayUsage> GetUsage(int aOwnerId = 0)
    {
      if (ClubToken.Length == 0)
      {
        return null;
      }
      try
      {
        using (var lClient = CreateGatewayClient(10))
        {
          var lResponse = await lClient.GetAsync(GatewayUrl + "/api/whatsapp/usage");
          var lBody = await lResponse.Content.ReadAsStringAsync();
          var lResult = JsonConvert.DeserializeObject<WhatsAppGatewayUsageResponse>(lBody);
          // Data is returned only when the reply says Success; an empty or failed reply gives
          // null.
          return (lResult != null && lResult.Success) ? lResult.Data : null;
        }
      }
      catch (Exception ex)
      {
        InsertLoggingError(ex, "GetUsage", "");
        return null;
      }
    }

    // Templates are cached for all instances for a few minutes.
    private static TemplateCacheEntry mTemplateCache;
    /// <summary>
    /// Age limit of the cache entry, in minutes.
    /// </summary>
    private const int TemplateCacheMinutes = 5;

    /// <summary>
    /// The templates this club's WhatsApp number may send. Returns null when the Gateway cannot be
    /// reached, so callers can fall back rather than assume none are available.
    /// </summary>
    public async Task<List<WhatsAppGatewayTemplate>> GetTemplates(bool aRefresh = false)
    {
      if (ClubToken.Length == 0)
      {
        return null;
      }
      var lCache = mTemplateCache;
      // A token "abc" with database "club1" gives the key "abc|club1". A null database name gives
      // "abc|".
      var lCacheKey = ClubToken + "|" + (ConnectedUser.DatabaseName ?? "");
      // The cache is one static entry shared by every instance and is only used when its club token
      // and database match this club.
      if (!aRefresh && lCache != null && lCache.Key == lCacheKey && (DateTime.UtcNow - lCache.FetchedUtc).TotalMinutes < TemplateCacheMinutes)
      {
        // Callers inside the window share the same list instance. An entry fetched 4.9 minutes ago
        // is served, while one fetched 5 minutes ago is fetched again.
        return lCache.Templates;
      }
      try
      {
        using (var lClient = CreateGatewayClient(10))
        {
          var lResponse = await lClient.GetAsync(GatewayUrl + "/api/whatsapp/templates");
          var lBody = await lResponse.Content.ReadAsStringAsync();
          var lResult = JsonConvert.DeserializeObject<WhatsAppGatewayTemplatesResponse>(lBody);
          // Failures are not cached, so the next call tries again, and any older entry is left in
          // place.
          if (lResult == null || !lResult.Success)
          {
            return null;
          }
          // Null Data is stored as an empty list, so "no templates" is cached and returned as
          // empty, not as the null that means failure. A new entry object replaces the old one in
          // a single assignment, so a reader that has already taken lCache still sees a matching
          // key, time and list.
          mTemplateCache = new TemplateCacheEntry { Key = lCacheKey, FetchedUtc = DateTime.UtcNow, Templates = lResult.Data ?? new List<WhatsAppGatewayTemplate>() };
          return mTemplateCache.Templates;
        }
      }
      catch (Exception ex)
      {
        InsertLoggingError(ex, "GetTemplates", "");
        return null;
      }
    }

    /// <summary>
    /// WhatsApp wants the recipient as a full international number of digits only. The number is made
    /// international with the club's country code, then cleaned.
    /// </summary>
    public string ToWhatsAppNumber(string aNumber, int aOwnerId = 0)
    {
      // aOwnerId defaults to 0 and is looked up as a club id. If no club is found, an empty
      // country code is passed on.
      Club lClub = ConnectedUser.Clubs.FindByClubId(aOwnerId);
      string lCountryCode = (lClub != null ? lClub.CountryCode : null) ?? "";
      return CleanPhoneNumber(Countries.ToInternationalNumber(aNumber, lCountryCode));
    }

    public static string CleanPhoneNumber(string aNumber)
    {
      var lResult = string.Empty;
      // Only the ASCII digits are kept: "+31 (6) 12-34" becomes "3161234".
      foreach (var lChar in (aNumber ?? "").ToCharArray())
      {
        if ("0123456789".IndexOf(lChar) != -1)
        {
          lResult += lChar.ToString();
        }
      }
      // A leading 00 is the international dial prefix, which WhatsApp numbers do not use.
      if (lResult.StartsWith("00"))
      {
        // "0031612345678" becomes "31612345678". Only one leading "00" pair is removed.
        lResult = lResult.Substring(2);
      }
      return lResult;
    }

    private class TemplateCacheEntry
    {
      /// <summary>
      /// The token and database key that the templates were fetched for.
      /// </summary>
      public string Key;
      public DateTime FetchedUtc;
      public List<WhatsAppGatewayTemplate> Templates;
    }
  }
}
