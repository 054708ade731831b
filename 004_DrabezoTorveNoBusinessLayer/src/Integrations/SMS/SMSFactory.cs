using Drabezo.TorveNo.BusinessLayer.API.Models.RingRing;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Data;
using Drabezo.TorveNo.BusinessLayer.API.Helpers;
using System.Net.Http;
using Drabezo.TorveNo.BusinessLayer.API.Models.Spryng;
using static Drabezo.TorveNo.BusinessLayer.Clubs;
namespace Drabezo.TorveNo.BusinessLayer.Integrations.SMS
{
   public class SMSFactory
   {
      public async System.Threading.Tasks.Task<MessageResponse> SendMessage(MessageRequest request, bool sandbox = false)
      {
         # region Url Building

         var lBaseUrl = "https://api.ringring.be";
         var lUrl = string.Format("/sms/{0}/Message", sandbox ? "sandbox" : "v1");

         # endregion
         // The return value is discarded, so this line has no effect on the request.
         Tools.ReturnObjectToString("json", request);
         var mHTTPClient = new HttpClientHelper(ClubHttp.CreateClient(), lBaseUrl);

         var response = await mHTTPClient.Post(request, lUrl);
         var lJson = await response.Content.ReadAsStringAsync();

         // A failed HTTP call is returned as a response carrying the status code, so callers treat
         // it like a provider error instead of an exception.
         if (!response.IsSuccessStatusCode)
         {
            return new MessageResponse
            {
               ResultCode = (int)response.StatusCode,
               ResultDescription = string.Format("HTTP {0} {1}: {2}",
                  (int)response.StatusCode, response.StatusCode, lJson)
            };
         }

         return Tools.ConvertToObject<MessageResponse>(lJson);

      }

      public const string SupportEmailAddress = "support@vendor.example";
      public const string ActivationRequestedParameter = "sms_activation_requested";

      public static ReturnModel Activate(ConnectedUser aConnectedUser, Club aClub, Employee aEmployee)
      {
         var lReturnModel = new ReturnModel { };
         var lExistingKey = aConnectedUser.Parameters.GetParameterValue("SMS_API_KEY", aClub.Id, false) ?? "";
         // A club that already has a key is refused, so activating twice never overwrites its
         // provider settings.
         if (lExistingKey != "")
         {
            lReturnModel.ReturnCode = ReturnCodes.Error;
            lReturnModel.Message = aConnectedUser.LanguageResources.Translate("lblactivated");
            return lReturnModel;
         }

         aConnectedUser.Parameters.Update("SPRYNG", "SMS_API_KEY", aEmployee.FullName, aClub.Id);
         aConnectedUser.Parameters.Update("SPRYNG", "sms_provider", aEmployee.FullName, aClub.Id);
         aConnectedUser.Parameters.Update("<spryng-account-reference>", "spryng_account_reference", aEmployee.FullName, aClub.Id);
         // The activation request marker is written empty.
         aConnectedUser.Parameters.Update("", ActivationRequestedParameter, aEmployee.FullName, aClub.Id);

         aConnectedUser.InsertLoggingInformation(
            string.Format("SMS activated for club {0} (id {1}) by {2} (employee id {3}, {4}); ",
               aClub.Description, aClub.Id, aEmployee.FullName, aEmployee.Id, aEmployee.EmailAddress) +
            "the price of 0.10 EUR per message of max 160 characters was explicitly confirmed on screen.",
            "SMSFactory.Activate");

         return lReturnModel;
      }

      public static ReturnModel Deactivate(ConnectedUser aConnectedUser, Club aClub, Employee aEmployee)
      {
         var lReturnModel = new ReturnModel { };
         var lExistingKey = aConnectedUser.Parameters.GetParameterValue("SMS_API_KEY", aClub.Id, false) ?? "";
         if (lExistingKey == "") return lReturnModel;

         aConnectedUser.Parameters.Update("", "SMS_API_KEY", aEmployee.FullName, aClub.Id);
         aConnectedUser.Parameters.Update("", "sms_provider", aEmployee.FullName, aClub.Id);
         aConnectedUser.Parameters.Update("", "spryng_account_reference", aEmployee.FullName, aClub.Id);

         // The log records who deactivated SMS; a club that had no key returns before this, with
         // nothing changed or logged.
         aConnectedUser.InsertLoggingInformation(
            string.Format("SMS deactivated for club {0} (id {1}) by {2} (employee id {3}, {4}).",
               aClub.Description, aClub.Id, aEmployee.FullName, aEmployee.Id, aEmployee.EmailAddress),
            "SMSFactory.Deactivate");

         return lReturnModel;
      }

      #region GSM-7 / Unicode handling

      /// <summary>
      /// Extension characters of the GSM-7 table that occupy two characters in a message part.
      /// </summary>
      private const string Gsm7ExtensionChars = "^{}\\[~]|€\u000c";

      /// <summary>
      /// The GSM 03.38 default alphabet. Anything outside it forces Unicode encoding, which splits a
      /// message at 70 instead of 153 characters.
      /// </summary>
      private const string Gsm7Chars =
         "@£$¥èéùìòÇ\nØø\rÅåΔ_ΦΓΛΩΠΨΣΘΞÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?¡" +
         "ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿" +
         "abcdefghijklmnopqrstuvwxyzäöñüà" +
         "\u000c^{}\\[~]|€";

      /// <summary>
      /// Characters that look like plain GSM-7 characters but are not part of the table:
      /// non-breaking and typographic spaces, zero-width characters, curly quotes, dashes and
      /// ellipsis. They would switch the whole message to Unicode.
      /// </summary>
      private static readonly Dictionary<char, string> GsmLookAlikes = new Dictionary<char, string>
      {
         ['\u00A0'] = " ", ['\u2000'] = " ", ['\u2001'] = " ", ['\u2002'] = " ", ['\u2003'] = " ",
         ['\u2004'] = " ", ['\u2005'] = " ", ['\u2006'] = " ", ['\u2007'] = " ", ['\u2008'] = " ",
         ['\u2009'] = " ", ['\u200A'] = " ", ['\u202F'] = " ", ['\u205F'] = " ", ['\u3000'] = " ",
         ['\t'] = " ",
         ['\u200B'] = "", ['\u200C'] = "", ['\u200D'] = "", ['\u2060'] = "", ['\uFEFF'] = "", ['\u00AD'] = "",
         ['‘'] = "'", ['’'] = "'", ['‚'] = "'", ['‛'] = "'", ['′'] = "'",
         ['“'] = "\"", ['”'] = "\"", ['„'] = "\"", ['‟'] = "\"", ['″'] = "\"",
         ['‐'] = "-", ['‑'] = "-", ['‒'] = "-", ['–'] = "-", ['—'] = "-", ['―'] = "-", ['−'] = "-",
         ['…'] = "...",
         ['\u2028'] = "\n", ['\u2029'] = "\n",
      };

      /// <summary>
      /// Last-resort transliterations for accented letters and the few typographic symbols GSM-7
      /// does not carry. Only used when a message would otherwise not fit in the allowed number
      /// of parts.
      /// </summary>
      private static readonly Dictionary<char, string> GsmTransliterations = new Dictionary<char, string>
      {
         ['á'] = "a", ['â'] = "a", ['ã'] = "a", ['À'] = "A", ['Á'] = "A", ['Â'] = "A", ['Ã'] = "A",
         ['ê'] = "e", ['ë'] = "e", ['È'] = "E", ['Ê'] = "E", ['Ë'] = "E",
         ['í'] = "i", ['î'] = "i", ['ï'] = "i", ['Ì'] = "I", ['Í'] = "I", ['Î'] = "I", ['Ï'] = "I",
         ['ó'] = "o", ['ô'] = "o", ['õ'] = "o", ['Ò'] = "O", ['Ó'] = "O", ['Ô'] = "O", ['Õ'] = "O",
         ['ú'] = "u", ['û'] = "u", ['Ù'] = "U", ['Ú'] = "U", ['Û'] = "U",
         ['ç'] = "c",
         ['ý'] = "y", ['ÿ'] = "y", ['Ý'] = "Y", ['Ÿ'] = "Y",
         ['œ'] = "oe", ['Œ'] = "OE",
         ['«'] = "\"", ['»'] = "\"", ['‹'] = "'", ['›'] = "'", ['•'] = "-",
         ['·'] = ".", ['`'] = "'", ['´'] = "'",
      };

      /// <summary>
      /// Which encoding the provider must use for this message.
      /// </summary>
      public static SmsEncodings DetectEncoding(string message)
      {
         // An empty or null message counts as GSM-7, so it never forces Unicode.
         if (string.IsNullOrEmpty(message)) return SmsEncodings.GSM0338;

         foreach (var lChar in message)
         {
            // Extension characters are part of this table, so they do not force Unicode; they only
            // count double in CountParts.
            if (Gsm7Chars.IndexOf(lChar) < 0)
            {
               return SmsEncodings.Unicode;
            }
         }

         return SmsEncodings.GSM0338;
      }

      /// <summary>
      /// Prepares an outgoing message for the provider:
      /// first replaces characters that only look like plain GSM characters, and then — only if the
      /// result still does not fit in <paramref name="aMaxParts" /> parts — transliterates
      /// accented letters too.
      /// </summary>
      public static string PrepareText(string aMessage, int aMaxParts)
      {
         if (string.IsNullOrEmpty(aMessage)) return aMessage ?? string.Empty;

         var lText = MapCharacters(aMessage, GsmLookAlikes);
         // Transliteration runs only if the text is still Unicode and needs more than aMaxParts
         // parts. A GSM-7 result is returned as is, however long it is.
         if (DetectEncoding(lText) == SmsEncodings.GSM0338 || CountParts(lText) <= aMaxParts)
         {
            return lText;
         }

         return MapCharacters(lText, GsmTransliterations);
      }

      /// <summary>
      /// Rough count of the message parts the provider will send, applying the actual GSM-7 / Unicode
      /// rules: an extension character occupies two character positions, and once a message spills
      /// over, each concatenated part only carries its header and sequence number.
      /// </summary>
      public static int CountParts(string aMessage)
      {
         if (string.IsNullOrEmpty(aMessage)) return 1;

         if (DetectEncoding(aMessage) == SmsEncodings.GSM0338)
         {
            var lLength = 0;
            foreach (var lChar in aMessage)
            {
               lLength += Gsm7ExtensionChars.IndexOf(lChar) >= 0 ? 2 : 1;
            }

            // A single part holds 160 positions; concatenated parts hold 153 each. For example,
            // 161 positions give (161 + 152) / 153 = 2 parts, and 306 positions give 2 parts.
            return lLength > 160 ? (lLength + 152) / 153 : 1;
         }

         // A Unicode part holds 70 characters; concatenated parts hold 67 each. For example, 71
         // characters give (71 + 66) / 67 = 2 parts. Length counts UTF-16 units, so a surrogate
         // pair counts as two.
         return aMessage.Length > 70 ? (aMessage.Length + 66) / 67 : 1;
      }

      private static string MapCharacters(string aText, Dictionary<char, string> aMap)
      {
         // The builder is created only at the first replacement, so a text with nothing to replace
         // is returned as the same instance.
         StringBuilder lBuilder = null;

         for (var lIndex = 0; lIndex < aText.Length; lIndex++)
         {
            string lReplacement;
            if (aMap.TryGetValue(aText[lIndex], out lReplacement))
            {
               if (lBuilder == null)
               {
                  // Copies the unchanged prefix before the first replaced character.
                  lBuilder = new StringBuilder(aText, 0, lIndex, aText.Length);
               }

               lBuilder.Append(lReplacement);
            }
            else
            {
               lBuilder?.Append(aText[lIndex]);
            }
         }

         return lBuilder != null ? lBuilder.ToString() : aText;
      }

      #endregion

      #region Sending for a club: provider, costed per club

      /// <summary>
      /// Sends an SMS using the provider and API key configured for the club (owner),
      /// so every club can use its own provider and the message price is charged to it.
      /// Routes through Spryng when the club has sms_provider = SPRYNG; otherwise RingRing.
      /// A given <paramref name="aApiKey"/> overrides the club parameter.
      /// </summary>
      public static async System.Threading.Tasks.Task<SmsSendOutcome> SendForClub(
         ConnectedUser aConnectedUser, int aOwnerId, string aNumber, string aMessage, int aMemberId, string aSource = "",
         string aApiKey = null)
      {
         if (aOwnerId <= 0)
         {
            // Resolving the owner comes first, so the monthly limit and the club parameters apply
            // to the club that will be charged.
            aOwnerId = ResolveUnownedSender(aConnectedUser, aMemberId, aSource);
         }

         // The cap is checked before any provider call, so a refused message costs nothing and is
         // not counted.
         var lLimitRefusal = MonthlyLimitRefusal(aConnectedUser, aOwnerId);
         if (lLimitRefusal != null)
         {
            return new SmsSendOutcome { Error = lLimitRefusal };
         }

         // An explicit null key falls back to the club parameter, but an empty string still
         // overrides it.
         var lApiKey = aApiKey ?? aConnectedUser.Parameters.GetParameterValue("SMS_API_KEY", aOwnerId, false) ?? "";
         var lProvider = (aConnectedUser.Parameters.GetParameterValue("sms_provider", aOwnerId, false) ?? "").Trim()
            .ToUpperInvariant();
         var lOutcome = new SmsSendOutcome();

         if (lProvider == "SPRYNG")
         {
            var lClub = aConnectedUser.Clubs.FindByClubId(aOwnerId);
            var lNumber = SpryngFactory.ToInternationalNumber(aNumber, lClub?.CountryCode);
            var lRequest = new SpryngMessageRequest
            {
               AccountReference = aConnectedUser.Parameters.GetParameterValue("spryng_account_reference", aOwnerId, false),
               Name = SpryngFactory.BuildClubReference(lClub?.ClubMemberId ?? 0,
                  aConnectedUser.DatabaseName, aOwnerId),
               From = SpryngFactory.ResolveOriginatorForDestination(
                  aConnectedUser.Parameters.GetParameterValue("sms_sender_name", aOwnerId, false),
                  aConnectedUser.Parameters.GetParameterValue("sms_reply_number", aOwnerId, false),
                  lNumber, lClub?.CountryCode, lClub?.Description),
               Body = new SpryngMessageBody { Text = PrepareText(aMessage, 7) }
            };
            lRequest.Recipients.Add(new SpryngRecipient { Msisdn = lNumber });

            var lSendKey = SpryngFactory.ResolveSendKey(lApiKey);
            // An empty send key ends the call with an error before anything is sent.
            if (lSendKey.Length == 0)
            {
               return new SmsSendOutcome { Error = "SMS via Spryng can only be sent from TorveNo Core (no shared key on this host)." };
            }

            var lResult = await new SpryngFactory().SendMessage(lSendKey, lRequest);
            lOutcome.Sent = lResult.Success;
            lOutcome.InvalidNumber = lResult.InvalidRecipient;
            lOutcome.Error = lResult.Error ?? string.Empty;
         }
         else
         {
            var lRequest = new MessageRequest
            {
               ApiKey = lApiKey,
               To = aNumber,
               Message = aMessage,
               MessageEncoding = DetectEncoding(aMessage),
               Reference = aMemberId.ToString()
            };

            var lResponse = await new SMSFactory().SendMessage(lRequest);
            if (lResponse == null)
            {
               lOutcome.Error = "response empty";
            }
            else if (lResponse.ResultCode != 0)
            {
               lOutcome.Error = lResponse.ResultDescription;
               // Result code 9 marks the number as invalid, except when the error text points to
               // an API key or authorisation problem.
               lOutcome.InvalidNumber = (lResponse.ResultCode == 9) && !IsConfigurationFailure(lOutcome.Error);
            }
            else
            {
               lOutcome.Sent = true;
            }
         }

         // Only messages the provider accepted are logged, so failed sends do not count toward the
         // monthly limit.
         if (lOutcome.Sent)
         {
            LogSent(aConnectedUser, aOwnerId, aMemberId, aSource);
         }

         return lOutcome;
      }

      /// <summary>
      /// Counts SMS handed to a provider for a club since the 1st of the current month.
      /// Returns -1 when the count itself cannot be read.
      /// </summary>
      public static int CountSentThisMonth(ConnectedUser aConnectedUser, int aOwnerId)
      {
         try
         {
            var lNow = aConnectedUser.Now;
            // The month is taken from the user's Now, and the count runs from midnight on the 1st.
            var lMonthStart = new DateTime(lNow.Year, lNow.Month, 1);
            using (var lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
               "SELECT COUNT(*) FROM General.STSMSSENT WHERE owner_id = @owner_id AND sent_on >= @since", lConnection))
            {
               lCommand.CommandTimeout = 30;
               lCommand.Parameters.Add("@owner_id", SqlDbType.Int).Value = aOwnerId;
               lCommand.Parameters.Add("@since", SqlDbType.DateTime).Value = lMonthStart;
               return Convert.ToInt32(lCommand.ExecuteScalar());
            }
         }
         catch (Exception ex)
         {
            aConnectedUser.InsertLoggingError(ex, "SMSFactory.CountSentThisMonth");
            // -1 means the count could not be read; the limit check then lets the send proceed.
            return -1;
         }
      }

      /// <summary>
      /// Club parameter that caps outbound SMS per calendar month.
      /// 0, empty or missing = no limit.
      /// </summary>
      public const string MonthlyLimitParameter = "sms_monthly_limit";

      /// <summary>
      /// A refusal message when the club already reached its monthly SMS limit,
      /// otherwise null (send proceeds).
      /// </summary>
      private static string MonthlyLimitRefusal(ConnectedUser aConnectedUser, int aOwnerId)
      {
         int lLimit;
         if (!int.TryParse((aConnectedUser.Parameters.GetParameterValue(MonthlyLimitParameter, aOwnerId, false) ?? "").Trim(), out lLimit) || lLimit <= 0)
         {
            return null;
         }

         var lSent = CountSentThisMonth(aConnectedUser, aOwnerId);
         // Sending is refused once the count reaches the limit: a limit of 100 blocks the 101st
         // message.
         if (lSent < 0 || lSent < lLimit)
         {
            return null;
         }

         return string.Format("Monthly SMS limit reached ({0}/{1}): not sent. Raise {2} or wait for next month.",
            lSent, lLimit, MonthlyLimitParameter);
      }

      private static void LogSent(ConnectedUser aConnectedUser, int aOwnerId, int aMemberId, string aSource)
      {
         try
         {
            using (var lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
               "INSERT INTO General.STSMSSENT (owner_id, member_id, sent_on, source) " +
               "VALUES (@owner_id, @member_id, @sent_on, @source)", lConnection))
            {
               lCommand.CommandTimeout = 30;
               lCommand.Parameters.Add("@owner_id", SqlDbType.Int).Value = aOwnerId;
               // A member id of 0 or less is stored as NULL.
               lCommand.Parameters.Add("@member_id", SqlDbType.Int).Value = aMemberId > 0 ? (object)aMemberId : DBNull.Value;
               lCommand.Parameters.Add("@sent_on", SqlDbType.DateTime).Value = aConnectedUser.Now;
               lCommand.Parameters.Add("@source", SqlDbType.NVarChar, 100).Value =
                  string.IsNullOrEmpty(aSource) ? (object)DBNull.Value : (aSource.Length <= 100 ? aSource : aSource.Substring(0, 100));
               lCommand.ExecuteNonQuery();
            }
         }
         catch (Exception ex)
         {
            // A failed log write is recorded but not thrown, so a message already sent is still
            // reported as sent.
            aConnectedUser.InsertLoggingError(ex, "SMSFactory.LogSent");
         }
      }

      /// <summary>
      /// A sender that arrives without a club (an unset owner) is charged to the only
      /// club when there is one; otherwise a warning is logged, since a message sent
      /// for club 0 cannot be invoiced.
      /// </summary>
      private static int ResolveUnownedSender(ConnectedUser aConnectedUser, int aMemberId, string aSource)
      {
         var lOwner = ResolveSendingOwner(aConnectedUser, 0);
         if (lOwner > 0)
         {
            return lOwner;
         }

         var lClubCount = aConnectedUser.Clubs.Cast<Club>().Count(c => c.Id > 0);
         aConnectedUser.InsertLoggingWarning(
            string.Format("SMS queued without club (owner 0) in multiclub database {0} ({1} clubs): ",
               aConnectedUser.DatabaseName, lClubCount) +
            "on Spryng it carries reference \"" +
            SpryngFactory.BuildClubReference(0, aConnectedUser.DatabaseName, 0) +
            "\", which the monthly closing cannot invoice. " +
            string.Format("Member {0}, source: {1}. Set the owner where this SMS is queued.",
               aMemberId, string.IsNullOrEmpty(aSource) ? "unknown" : aSource),
            "SMSFactory.SendForClub");

         return 0;
      }

      /// <summary>
      /// Club a queued SMS must be sent for.
      ///
      /// The club is the invoiced party, so resolution is conservative: returns
      /// the given owner when set, the only club when there is exactly one, and
      /// 0 otherwise (0 clubs, or 2+ clubs).
      /// </summary>
      public static int ResolveSendingOwner(ConnectedUser aConnectedUser, int aOwnerId)
      {
         if (aOwnerId > 0) return aOwnerId;

         // Take(2) is enough to tell one club from several without counting them all.
         var lClubs = aConnectedUser.Clubs.Cast<Club>().Where(c => c.Id > 0).Take(2).ToList();
         if (lClubs.Count != 1) return 0;

         return lClubs[0].Id;
      }

      private static bool IsConfigurationFailure(string aError)
      {
         var lError = (aError ?? "").ToLowerInvariant();
         return lError.Contains("apikey") || lError.Contains("api key") ||
                lError.Contains("unauthorized") || lError.Contains("unauthorised") || lError.Contains("forbidden");
      }

      #endregion
   }

   /// <summary>
   /// Result of sending one message through the club's configured provider.
   /// </summary>
   public class SmsSendOutcome
   {
      public bool Sent { get; set; }
      public bool InvalidNumber { get; set; }
      public string Error { get; set; } = string.Empty;
   }
}
