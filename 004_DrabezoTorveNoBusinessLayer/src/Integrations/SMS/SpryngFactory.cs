/*
 * Wraps an SMS provider's HTTP API. Static helpers pick the API key and the sender, put phone
 * numbers into '+' international form and encode a member/database/club reference. Instance
 * methods send messages, page through sent, failed and inbound messages, look up request names and
 * subscribe webhooks. Every HTTP call goes through the private Send. GetTotalMessageParts filters
 * on a club reference used as the request name, and GetRecentClubReferencesForNumber collects
 * request names that TryParseClubReference can split back into its parts. List queries throw on an
 * HTTP error, while lookups return null or an empty list and SendMessage reports failure in its
 * result.
 */
using Drabezo.TorveNo.BusinessLayer.API.Models.Spryng;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;


namespace Drabezo.TorveNo.BusinessLayer.Integrations.SMS

{
  public class SpryngFactory
  {
    public const string ProviderName = "SPRYNG";
    public const string ProviderParameter = "sms_provider";
    public const string SenderNameParameter = "sms_sender_name";
    public const string AccountReferenceParameter = "spryng_account_reference";
    /// <summary>
    /// ResolveSendKey treats a stored key equal to this marker, in any letter case, as no key at
    /// all.
    /// </summary>
    public const string StoredKeyMarker = "SPRYNG";
    public const string SharedAccountReference = "<spryng-account-reference>";
    /// <summary>
    /// Sender that ResolveOriginator uses when the configured name sanitises to nothing and no
    /// reply number is given.
    /// </summary>
    public const string SharedReplyNumber = "8810";
    public const string ReplyNumberParameter = "sms_reply_number";
    public const int CharactersPerPart = 160;
    public const int MaxMessageParts = 7;
    public static readonly decimal PricePerPart = 0.10m;
    private const string BaseUrl = "https://api.spryng.be";
    /// <summary>
    /// Longest sender name SanitizeOriginator keeps; it stops adding characters once this many
    /// letters and digits are collected.
    /// </summary>
    private const int MaxOriginatorLength = 11;
    /// <summary>
    /// Digit count that separates short national numbers from longer ones that already carry a dial
    /// code, used by ToInternationalNumber, IsForeignNumber and ToPlusFormat.
    /// </summary>
    private const int NationalNumberLength = 9;
    /// <summary>
    /// Sender that ResolveOriginatorForDestination uses for any number outside the club's own
    /// country.
    /// </summary>
    private const string ForeignOriginator = "TorveNo";

    /// <summary>
    /// A non-empty shared key from ServerSecrets takes precedence over the stored key. Otherwise
    /// the stored key is trimmed, null becomes empty, and the marker value becomes empty too, so
    /// the caller gets an empty string when neither key is usable.
    /// </summary>
    public static string ResolveSendKey(string aStoredKey)
    {
      string lShared = ServerSecrets.Get(ServerSecret.SpryngSharedApiKey);
      if (lShared.Length > 0)
      {
        return lShared;
      }
      string lStored = aStoredKey?.Trim() ?? "";
      return string.Equals(lStored, StoredKeyMarker, StringComparison.OrdinalIgnoreCase) ? "" : lStored;
    }

    /// <summary>
    /// Joins the three values with ':' in the order TryParseClubReference reads them, e.g. 12,
    /// "clubdb", 7 gives "12:clubdb:7".
    /// </summary>
    public static string BuildClubReference(int aClubMemberId, string aDatabaseName, int aClubId)
    {
      return aClubMemberId + ":" + aDatabaseName + ":" + aClubId;
    }

    /// <summary>
    /// Prefers the sanitised configured name. Only when nothing survives sanitising does it fall
    /// back to the trimmed reply number, or to SharedReplyNumber when that is blank.
    /// </summary>
    public static string ResolveOriginator(string aConfiguredName, string aReplyNumber = null)
    {
      string lOriginator = SanitizeOriginator(aConfiguredName);
      if (lOriginator.Length > 0)
      {
        return lOriginator;
      }

      return string.IsNullOrWhiteSpace(aReplyNumber) ? SharedReplyNumber : aReplyNumber.Trim();
    }

    /// <summary>
    /// Keeps only the digits, then sets the prefix by case. An original '+' is kept, a leading 00
    /// is dropped, a leading 0 is replaced by the country's dial code, and a bare number of up to
    /// nine digits gets the dial code put in front. E.g. "0612 34 56 78" with "NL" becomes
    /// "+31612345678", "0031612345678" becomes "+31612345678", and "470123456" with no country
    /// becomes "+32470123456". Input with no digits returns an empty string.
    /// </summary>
    public static string ToInternationalNumber(string aNumber, string aCountryCode)
    {
      string lInput = (aNumber ?? string.Empty).Trim();
      // Checked before the digit loop, because that loop drops the '+'.
      bool lHadPlus = lInput.StartsWith("+");
      StringBuilder lDigits = new StringBuilder(lInput.Length);
      foreach (char lChar in lInput)
      {
        if (lChar >= '0' && lChar <= '9')
        {
          lDigits.Append(lChar);
        }
      }

      string lNumber = lDigits.ToString();
      if (lNumber.Length == 0)
      {
        return string.Empty;
      }

      if (lHadPlus)
      {
        return "+" + lNumber;
      }

      if (lNumber.StartsWith("00"))
      {
        return "+" + lNumber.Substring(2);
      }

      if (lNumber.StartsWith("0"))
      {
        return "+" + CountryDialCode(aCountryCode) + lNumber.Substring(1);
      }

      // Longer numbers without a 0 or 00 are taken to already start with a dial code.
      return lNumber.Length <= NationalNumberLength ? "+" + CountryDialCode(aCountryCode) + lNumber : "+" + lNumber;
    }

    /// <summary>
    /// Matches the trimmed, upper-cased code; null, empty or any unlisted code falls through to 32.
    /// </summary>
    private static string CountryDialCode(string aCountryCode)
    {
      switch ((aCountryCode ?? string.Empty).Trim().ToUpperInvariant())
      {
        case "NL":
          return "31";
        case "FR":
          return "33";
        case "LU":
          return "352";
        case "DE":
          return "49";
        case "GB":
        case "UK":
          return "44";
        case "ES":
          return "34";
        case "PT":
          return "351";
        case "IT":
          return "39";
        case "CH":
          return "41";
        case "AT":
          return "43";
        default:
          return "32";
      }
    }

    /// <summary>
    /// Keeps ASCII letters and digits only, dropping spaces, punctuation and accented letters, and
    /// stops at MaxOriginatorLength, e.g. "FC Rode-Ster 1920" becomes "FCRodeSter1".
    /// </summary>
    private static string SanitizeOriginator(string aValue)
    {
      if (string.IsNullOrEmpty(aValue))
      {
        return string.Empty;
      }

      StringBuilder lResult = new StringBuilder(MaxOriginatorLength);
      foreach (char lChar in aValue)
      {
        bool lAllowed = (lChar >= 'a' && lChar <= 'z') ||
                        (lChar >= 'A' && lChar <= 'Z') ||
                        (lChar >= '0' && lChar <= '9');
        if (!lAllowed)
        {
          continue;
        }

        lResult.Append(lChar);
        if (lResult.Length == MaxOriginatorLength)
        {
          break;
        }
      }

      return lResult.ToString();
    }

    /// <summary>
    /// Posts without an account reference header. A non-success status gives a failed result whose
    /// InvalidRecipient is set only for a 4xx response whose body mentions msisdn; the Error text
    /// holds the numeric status, its name and the body.
    /// </summary>
    public async Task<SpryngSendResult> SendMessage(string aApiKey, SpryngMessageRequest aRequest)
    {
      HttpResponseMessage lResponse = await Send(aApiKey, null, HttpMethod.Post, "/v2/messages", aRequest);
      string lJson = await lResponse.Content.ReadAsStringAsync();
      if (!lResponse.IsSuccessStatusCode)
      {
        bool lInvalidRecipient = (int)lResponse.StatusCode >= 400 && (int)lResponse.StatusCode < 500 &&
                                 lJson.IndexOf("msisdn", StringComparison.OrdinalIgnoreCase) >= 0;
        return new SpryngSendResult
        {
          Success = false,
          InvalidRecipient = lInvalidRecipient,
          Error = "HTTP " + (int)lResponse.StatusCode + " " + lResponse.StatusCode + ": " + lJson,
        };
      }

      SpryngSendResult lResult = new SpryngSendResult { Success = true };
      // A body that does not deserialise still counts as sent; Response is then left null.
      try
      {
        lResult.Response = Newtonsoft.Json.JsonConvert.DeserializeObject<SpryngSendResponse>(lJson);
      }
      catch
      {
      }

      return lResult;
    }

    /// <summary>
    /// Builds an outbound-only query with message bodies left out; RequestName, StartTime and
    /// EndTime are added only when supplied. Times are written with a literal Z and are not
    /// converted, so they should already be UTC. Throws on a non-success status and returns null
    /// when the body has no data.
    /// </summary>
    public async Task<SpryngMessageListData> GetMessages(string aApiKey, string aAccountReference, string aRequestName, DateTime? aStartTime, DateTime? aEndTime, int aPageNo = 1, int aPageSize = 1000)
    {
      StringBuilder lPath = new StringBuilder("/v2/messages?PageNo=" + aPageNo + "&PageSize=" + aPageSize + "&Direction=Outbound&RetrieveMessageBody=false");
      if (!string.IsNullOrEmpty(aRequestName))
      {
        lPath.Append("&RequestName=").Append(Uri.EscapeDataString(aRequestName));
      }

      if (aStartTime.HasValue)
      {
        lPath.Append("&StartTime=").Append(Uri.EscapeDataString(aStartTime.Value.ToString("yyyy-MM-ddTHH:mm:ssZ")));
      }

      if (aEndTime.HasValue)
      {
        lPath.Append("&EndTime=").Append(Uri.EscapeDataString(aEndTime.Value.ToString("yyyy-MM-ddTHH:mm:ssZ")));
      }

      HttpResponseMessage lResponse = await Send(aApiKey, aAccountReference, HttpMethod.Get, lPath.ToString(), null);
      string lJson = await lResponse.Content.ReadAsStringAsync();
      if (!lResponse.IsSuccessStatusCode)
      {
        throw new Exception("Spryng GetMessages failed: HTTP " + (int)lResponse.StatusCode + " " + lResponse.StatusCode + ": " + lJson);
      }

      SpryngMessageListResponse lResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SpryngMessageListResponse>(lJson);
      return lResult?.Data;
    }

    /// <summary>
    /// Walks pages of 1000 from page 1 until it reaches the TotalPages value of the last response,
    /// adding MessagePartCount for billable messages only. E.g. with TotalPages 3 it fetches pages
    /// 1, 2 and 3; with TotalPages 0 it stops after page 1. A page without messages ends the loop
    /// early, and errors from GetMessages propagate.
    /// </summary>
    public async Task<int> GetTotalMessageParts(string aApiKey, string aAccountReference, string aClubReference, DateTime aStartTime, DateTime aEndTime)
    {
      int lTotal = 0;
      int lPageNo = 1;
      SpryngMessageListData lData;
      do
      {
        lData = await GetMessages(aApiKey, aAccountReference, aClubReference, aStartTime, aEndTime, lPageNo, 1000);
        if (lData?.Messages == null)
        {
          break;
        }

        foreach (SpryngMessage lMessage in lData.Messages)
        {
          if (lMessage.IsBillable)
          {
            lTotal += lMessage.MessagePartCount;
          }
        }

        lPageNo++;
      }
      while (lPageNo <= lData.TotalPages);

      return lTotal;
    }

    /// <summary>
    /// Returns failed outbound messages from aSince onward, oldest first and with bodies, one page
    /// at a time; the caller pages by aPageNo. Throws on a non-success status.
    /// </summary>
    public async Task<SpryngMessageListData> GetFailedSince(string aApiKey, string aAccountReference, DateTime aSince, int aPageNo = 1, int aPageSize = 200)
    {
      string lPath = "/v2/messages?PageNo=" + aPageNo + "&PageSize=" + aPageSize + "&Direction=Outbound&Status=Failed&RetrieveMessageBody=true" +
                     "&SortBy=submittedAt&SortOrder=Asc&StartTime=" + Uri.EscapeDataString(aSince.ToString("yyyy-MM-ddTHH:mm:ssZ"));
      HttpResponseMessage lResponse = await Send(aApiKey, aAccountReference, HttpMethod.Get, lPath, null);
      string lJson = await lResponse.Content.ReadAsStringAsync();
      if (!lResponse.IsSuccessStatusCode)
      {
        throw new Exception("Spryng GetFailedSince failed: HTTP " + (int)lResponse.StatusCode + " " + lResponse.StatusCode + ": " + lJson);
      }

      SpryngMessageListResponse lResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SpryngMessageListResponse>(lJson);
      return lResult?.Data;
    }

    /// <summary>
    /// Same paging and error rules as GetFailedSince, but reads inbound messages from the inbox
    /// endpoint.
    /// </summary>
    public async Task<SpryngMessageListData> GetInboundSince(string aApiKey, string aAccountReference, DateTime aSince, int aPageNo = 1, int aPageSize = 200)
    {
      string lPath = "/v2/inbox?PageNo=" + aPageNo + "&PageSize=" + aPageSize + "&Direction=Inbound&RetrieveMessageBody=true" +
                     "&SortBy=submittedAt&SortOrder=Asc&StartTime=" + Uri.EscapeDataString(aSince.ToString("yyyy-MM-ddTHH:mm:ssZ"));
      HttpResponseMessage lResponse = await Send(aApiKey, aAccountReference, HttpMethod.Get, lPath, null);
      string lJson = await lResponse.Content.ReadAsStringAsync();
      if (!lResponse.IsSuccessStatusCode)
      {
        throw new Exception("Spryng GetInboundSince failed: HTTP " + (int)lResponse.StatusCode + " " + lResponse.StatusCode + ": " + lJson);
      }

      SpryngMessageListResponse lResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SpryngMessageListResponse>(lJson);
      return lResult?.Data;
    }

    /// <summary>
    /// Queries a single message by request id. It returns that message's RequestName only when its
    /// RequestId matches, ignoring case, so an unrelated first result is never accepted. An empty
    /// id, an HTTP error or no match gives null instead of throwing.
    /// </summary>
    public async Task<string> GetRequestName(string aApiKey, string aAccountReference, string aRequestId)
    {
      if (string.IsNullOrEmpty(aRequestId))
      {
        return null;
      }

      string lPath = "/v2/messages?RequestId=" + Uri.EscapeDataString(aRequestId) + "&PageSize=1&PageNo=1&RetrieveMessageBody=false";
      HttpResponseMessage lResponse = await Send(aApiKey, aAccountReference, HttpMethod.Get, lPath, null);
      string lJson = await lResponse.Content.ReadAsStringAsync();
      if (!lResponse.IsSuccessStatusCode)
      {
        return null;
      }

      SpryngMessageListResponse lList = Newtonsoft.Json.JsonConvert.DeserializeObject<SpryngMessageListResponse>(lJson);
      SpryngMessageListData lData = lList?.Data;
      SpryngMessage lMessage = (lData?.Messages != null && lData.Messages.Count > 0) ? lData.Messages[0] : null;
      return (lMessage != null && string.Equals(lMessage.RequestId, aRequestId, StringComparison.OrdinalIgnoreCase)) ? lMessage.RequestName : null;
    }

    /// <summary>
    /// Works like GetRequestName but matches on MessageId.
    /// </summary>
    public async Task<string> GetRequestNameForMessage(string aApiKey, string aAccountReference, string aMessageId)
    {
      if (string.IsNullOrEmpty(aMessageId))
      {
        return null;
      }

      string lPath = "/v2/messages?MessageId=" + Uri.EscapeDataString(aMessageId) + "&PageSize=1&PageNo=1&RetrieveMessageBody=false";
      HttpResponseMessage lResponse = await Send(aApiKey, aAccountReference, HttpMethod.Get, lPath, null);
      string lJson = await lResponse.Content.ReadAsStringAsync();
      if (!lResponse.IsSuccessStatusCode)
      {
        return null;
      }

      SpryngMessageListResponse lList = Newtonsoft.Json.JsonConvert.DeserializeObject<SpryngMessageListResponse>(lJson);
      SpryngMessageListData lData = lList?.Data;
      SpryngMessage lMessage = (lData?.Messages != null && lData.Messages.Count > 0) ? lData.Messages[0] : null;
      return (lMessage != null && string.Equals(lMessage.MessageId, aMessageId, StringComparison.OrdinalIgnoreCase)) ? lMessage.RequestName : null;
    }

    /// <summary>
    /// Searches outbound messages to the number, with any leading '+' removed, over the last aDays
    /// days, newest first, and reads only the first 100. Returns their distinct, trimmed, non-empty
    /// request names in that newest-first order. An empty number, an HTTP error or missing data
    /// gives an empty list.
    /// </summary>
    public async Task<List<string>> GetRecentClubReferencesForNumber(string aApiKey, string aAccountReference, string aMsisdn, int aDays = 60)
    {
      List<string> lReferences = new List<string>();
      if (string.IsNullOrEmpty(aMsisdn))
      {
        return lReferences;
      }

      string lPath = "/v2/messages?Msisdn=" + Uri.EscapeDataString(aMsisdn.TrimStart('+')) +
                     "&Direction=Outbound&SortBy=submittedAt&SortOrder=Desc&PageSize=100&PageNo=1&RetrieveMessageBody=false" +
                     "&StartTime=" + Uri.EscapeDataString(DateTime.UtcNow.AddDays(-aDays).ToString("yyyy-MM-ddTHH:mm:ssZ"));
      HttpResponseMessage lResponse = await Send(aApiKey, aAccountReference, HttpMethod.Get, lPath, null);
      string lJson = await lResponse.Content.ReadAsStringAsync();
      if (!lResponse.IsSuccessStatusCode)
      {
        return lReferences;
      }

      SpryngMessageListResponse lList = Newtonsoft.Json.JsonConvert.DeserializeObject<SpryngMessageListResponse>(lJson);
      SpryngMessageListData lData = lList?.Data;
      if (lData?.Messages == null)
      {
        return lReferences;
      }

      foreach (SpryngMessage lMessage in lData.Messages)
      {
        string lReference = (lMessage.RequestName ?? "").Trim();
        if (lReference.Length > 0 && !lReferences.Contains(lReference))
        {
          lReferences.Add(lReference);
        }
      }

      return lReferences;
    }

    /// <summary>
    /// Splits on ':' and needs at least three parts; any parts after the third are ignored. An
    /// unparsable member id is left at 0 without failing, but the database part must be non-empty
    /// after trimming and the club id must parse. E.g. "x:clubdb:7" succeeds with member id 0.
    /// </summary>
    public static bool TryParseClubReference(string aReference, out int aClubMemberId, out string aDatabase, out int aClubId)
    {
      aClubMemberId = 0;
      aDatabase = null;
      aClubId = 0;
      string[] lParts = (aReference ?? string.Empty).Split(':');
      if (lParts.Length < 3)
      {
        return false;
      }

      int.TryParse(lParts[0], out aClubMemberId);
      aDatabase = lParts[1].Trim();
      return aDatabase.Length > 0 && int.TryParse(lParts[2], out aClubId);
    }

    /// <summary>
    /// Computes the normal sender first, then replaces it with ForeignOriginator when
    /// IsForeignNumber reports the destination as foreign.
    /// </summary>
    public static string ResolveOriginatorForDestination(string aConfiguredName, string aReplyNumber, string aInternationalNumber, string aCountryCode, string aClubName)
    {
      string lSender = ResolveOriginator(aConfiguredName, aReplyNumber);
      return IsForeignNumber(aInternationalNumber, aCountryCode) ? ForeignOriginator : lSender;
    }

    /// <summary>
    /// A number is foreign when it has more than nine digits and does not begin with the club
    /// country's dial code. E.g. "+31612345678" with "BE" is foreign, because the dial code falls
    /// back to 32. Shorter numbers count as domestic.
    /// </summary>
    private static bool IsForeignNumber(string aInternationalNumber, string aCountryCode)
    {
      string lNumber = new string((aInternationalNumber ?? string.Empty).Where(char.IsDigit).ToArray());
      return lNumber.Length > NationalNumberLength && !lNumber.StartsWith(CountryDialCode(aCountryCode));
    }

    /// <summary>
    /// Adds '+' only to a value that has no '+', no leading 0 and more than nine digits, e.g.
    /// "32470123456" becomes "+32470123456". Anything else, such as "470123456", comes back trimmed
    /// but unchanged.
    /// </summary>
    public static string ToPlusFormat(string aMsisdn)
    {
      string lValue = (aMsisdn ?? "").Trim();
      if (lValue.Length == 0 || lValue.StartsWith("+") || lValue.StartsWith("0"))
      {
        return lValue;
      }

      string lDigits = new string(lValue.Where(char.IsDigit).ToArray());
      return lDigits.Length > NationalNumberLength ? "+" + lDigits : lValue;
    }

    /// <summary>
    /// Matches the trimmed reason in any letter case and returns a Dutch user-facing text with the
    /// original reason in parentheses. An unknown reason is appended as is, and a blank one gives
    /// the bare prefix.
    /// </summary>
    public static string DescribeFailure(string aReason)
    {
      string lReason = (aReason ?? "").Trim();
      switch (lReason.ToUpperInvariant())
      {
        case "MSISDNINVALID": return "Niet afgeleverd: ongeldig gsm-nummer, controleer de fiche (" + lReason + ")";
        case "LANDLINENOTALLOWED": return "Niet afgeleverd: dit is een vast nummer, geen gsm (" + lReason + ")";
        case "NETWORKREJECTED": return "Niet afgeleverd: geweigerd door de operator (" + lReason + ")";
        case "NETWORKEXPIRED": return "Niet afgeleverd: de gsm was te lang onbereikbaar (" + lReason + ")";
        case "NETWORKFAILED": return "Niet afgeleverd: het netwerk van de operator gaf een fout (" + lReason + ")";
        case "OPTEDOUT": return "Niet afgeleverd: dit nummer heeft zich uitgeschreven (" + lReason + ")";
        case "SENDERIDINVALID": return "Niet afgeleverd: het land van dit gsm-nummer aanvaardt onze afzender niet, contacteer dit lid op een andere manier (" + lReason + ")";
        case "PARTIALLYDELIVERED": return "Niet volledig afgeleverd: een deel van dit lange bericht kwam niet aan (" + lReason + ")";
        default: return lReason.Length == 0 ? "Niet afgeleverd" : "Niet afgeleverd: " + lReason;
      }
    }

    /// <summary>
    /// Sends a JSON array that holds one subscription with the event type and a single callback
    /// URL. It returns the status and body as text whatever the outcome, so callers must read that
    /// text to tell success from failure.
    /// </summary>
    public async Task<string> SubscribeWebhook(string aApiKey, string aAccountReference, string aEventType, string aCallbackUrl)
    {
      object lBody = new[]
      {
        new { type = aEventType, callbackUrl = new[] { new { URL = aCallbackUrl } } },
      };
      HttpResponseMessage lResponse = await Send(aApiKey, aAccountReference, HttpMethod.Post, "/v2/webhooks/subscriptions", lBody);
      string lJson = await lResponse.Content.ReadAsStringAsync();
      return "HTTP " + (int)lResponse.StatusCode + " " + lResponse.StatusCode + ": " + lJson;
    }

    /// <summary>
    /// Shared request path for every call above. The API key always goes in X-Api-Key,
    /// AccountReference is added only when non-empty, and a non-null body is serialised to UTF-8
    /// JSON. The response is returned unchecked, and each caller decides how to treat its status.
    /// </summary>
    private static async Task<HttpResponseMessage> Send(string aApiKey, string aAccountReference, HttpMethod aMethod, string aUrl, object aBody)
    {
      HttpRequestMessage lRequest = new HttpRequestMessage(aMethod, BaseUrl + aUrl);
      lRequest.Headers.Add("X-Api-Key", aApiKey);
      lRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
      if (!string.IsNullOrEmpty(aAccountReference))
      {
        lRequest.Headers.Add("AccountReference", aAccountReference);
      }

      if (aBody != null)
      {
        lRequest.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(aBody), Encoding.UTF8, "application/json");
      }

      return await ClubHttp.CreateClient().SendAsync(lRequest);
    }
  }
}
