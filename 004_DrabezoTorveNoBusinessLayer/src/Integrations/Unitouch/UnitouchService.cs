using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Unitouch
{
    /// <summary>
    /// The link with a Unitouch access-control and till system (parameter interface_unitouch = 1,
    /// address in interface_unitouch_url): members' chips are linked and synchronised, promotions
    /// are pushed and open tabs are taken over at checkout. Without the link every call does
    /// nothing.
    /// </summary>
    public static class UnitouchService
    {
        private static readonly HttpClient mClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// Where the program wants the trace of the calls.
        /// </summary>
        public static Action<string> DebugSink { get; set; }

        private static void Trace(string aText)
        {
            try { DebugSink?.Invoke(aText); } catch { }
        }

        public static bool IsEnabled(ConnectedUser aUser)
        {
            return aUser != null && aUser.GetParameterValue("interface_unitouch") == "1";
        }

        /// <summary>
        /// Posts a request to the Unitouch system; null when it could not be reached or refused it.
        /// </summary>
        private static JObject Post(ConnectedUser aUser, string aAction, object aBody, out string aError)
        {
            aError = null;
            string lBase = aUser.GetParameterValue("interface_unitouch_url").Trim().TrimEnd('/');
            if (lBase.Length == 0)
            {
                aError = "Unitouch: no interface_unitouch_url";
                Trace(aError);
                return null;
            }
            try
            {
                string lJson = JsonConvert.SerializeObject(aBody);
                Trace(aAction + " " + lJson);
                using (var lContent = new StringContent(lJson, Encoding.UTF8, "application/json"))
                using (HttpResponseMessage lResponse = mClient.PostAsync(lBase + "/" + aAction, lContent).GetAwaiter().GetResult())
                {
                    string lText = lResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!lResponse.IsSuccessStatusCode)
                    {
                        aError = "Unitouch " + aAction + ": HTTP " + (int)lResponse.StatusCode + " " + lText;
                        Trace(aError);
                        return null;
                    }
                    return string.IsNullOrWhiteSpace(lText) ? new JObject() : JObject.Parse(lText);
                }
            }
            catch (Exception ex)
            {
                aError = "Unitouch " + aAction + ": " + ex.Message;
                Trace(aError);
                return null;
            }
        }

        /// <summary>
        /// Tells Unitouch that a member got a free item (promotion) to take at the till.
        /// </summary>
        public static void QueuePromoPush(ConnectedUser aUser, int aMemberId, int aItemId, int aQuantity)
        {
            if (!IsEnabled(aUser) || aMemberId <= 0 || aQuantity <= 0) return;
            Post(aUser, "promo", new { memberId = aMemberId, itemId = aItemId, quantity = aQuantity }, out _);
        }

        /// <summary>
        /// Brings the member's chips in Unitouch in line with the club's (after a merge, a
        /// checkout or removed chips).
        /// </summary>
        public static void QueueChipSync(ConnectedUser aUser, int aMemberId, IEnumerable<int> aChipIds = null)
        {
            if (!IsEnabled(aUser) || aMemberId <= 0) return;
            Post(aUser, "chips/sync", new { memberId = aMemberId, chipIds = (aChipIds ?? Enumerable.Empty<int>()).ToList() }, out _);
        }

        /// <summary>
        /// Links new chips to the member in Unitouch; false with the reason when Unitouch refuses.
        /// </summary>
        public static bool TryLinkChips(ConnectedUser aUser, int aMemberId, IEnumerable<int> aChipIds, ref string aError)
        {
            if (!IsEnabled(aUser)) return true;
            JObject lAnswer = Post(aUser, "chips/link", new { memberId = aMemberId, chipIds = (aChipIds ?? Enumerable.Empty<int>()).ToList() }, out string lError);
            if (lAnswer == null)
            {
                aError = lError;
                return false;
            }
            if (lAnswer.Value<bool?>("success") == false)
            {
                aError = lAnswer.Value<string>("message") ?? "Unitouch refused the chips";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Why the member's chips may not be unlinked now (an open tab in Unitouch), or null.
        /// </summary>
        public static string GetUnlinkBlockReason(ConnectedUser aUser, int aMemberId)
        {
            if (!IsEnabled(aUser)) return null;
            JObject lAnswer = Post(aUser, "chips/unlink-check", new { memberId = aMemberId }, out string lError);
            if (lAnswer == null) return lError;
            return lAnswer.Value<string>("blockReason");
        }

        /// <summary>
        /// Takes the member's open Unitouch lines over onto the table at checkout; gives how many
        /// lines came over, with a warning when not all could.
        /// </summary>
        public static int ImportForCheckout(ConnectedUser aUser, int aMemberId, int aTableId, out string aWarning)
        {
            aWarning = null;
            if (!IsEnabled(aUser)) return 0;
            JObject lAnswer = Post(aUser, "tab/checkout", new { memberId = aMemberId, tableId = aTableId }, out string lError);
            if (lAnswer == null)
            {
                aWarning = lError;
                return 0;
            }
            aWarning = lAnswer.Value<string>("warning");
            return lAnswer.Value<int?>("imported") ?? 0;
        }
    }
}
