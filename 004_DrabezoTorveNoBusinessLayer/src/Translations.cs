/*
 * Keeps the translation rows of the STTRANS table in memory, answers lookups from that copy, and
 * writes each insert, change, delete or copy straight back through the table adapter. Separately,
 * it asks a remote language model for translations: GetAutoTranslation funnels into
 * GetAutoTranslations, which translates one text into many languages, while
 * GetAutoTranslationSegments translates a list of segments into one language. Both
 * auto-translation paths share one result cache and one per-instance call counter. Each builds a
 * request whose answer is constrained by a JSON schema, sends it through SendClaudeRequest, joins
 * the text parts of the reply and parses them as one JSON object. Only non-empty answers are
 * stored in the cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Holds one loaded snapshot of the translation table. Lookups see only what was read at the
    /// last Refresh plus changes made through this instance.
    /// </summary>
    public class Translations : BusinessObject
    {
        /// <summary>
        /// In-memory copy keyed by item id, translation type and language id. Every read goes to it
        /// rather than the database, and Update submits every pending change in the whole table,
        /// not just the row just touched.
        /// </summary>
        private DataLayer.DLGeneral.STTRANSDataTable _Data;

        // Claude messages API used for auto-translation
        private const string ApiUrl = "https://api.anthropic.com/v1/messages";
        private const string ApiVersion = "2023-06-01";
        private const string Model = "claude-haiku-4-5";

        // Simple protection against accidental cost overruns: how many (expensive) translation calls per session and how long a text may be
        private const int MaxTranslationsPerSession = 500;
        /// <summary>
        /// GetAutoTranslations uses the short limit unless aLongText is set.
        /// GetAutoTranslationSegments always checks the summed length of its uncached segments
        /// against the long limit.
        /// </summary>
        private const int MaxCharsPerRequest = 4000;
        private const int MaxCharsPerLongRequest = 30000;
        /// <summary>
        /// Counts billable calls made through this instance, not texts or languages: one request
        /// for three languages counts once. It is only ever incremented, so the limit lasts as long
        /// as the object does.
        /// </summary>
        private int mAutoTranslateCount;

        // Segment results are remembered here (keyed by source-language + target-language + segment), so re-sending a text only pays for the segments that actually changed.
        private const int MaxCacheEntries = 500;
        /// <summary>
        /// Keys are lowercase source, "|", lowercase target, "|", then the exact text, e.g.
        /// "nl|fr|Welkom". Both auto-translation methods read and write it, so a text cached by one
        /// is served by the other. When the count reaches MaxCacheEntries, the whole dictionary is
        /// emptied before the next entry is added.
        /// </summary>
        private readonly Dictionary<string, string> mAutoTranslateCache = new Dictionary<string, string>();

        public Translations(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
            // Loading at construction lets Translate answer straight away.
            Refresh();
        }

        public void Refresh()
        {
            // Replaces the whole in-memory table with a fresh read from the database.
            using (STTRANSTableAdapter lTa = this.TableAdapters.TransTableAdapter) _Data = lTa.GetData();
        }

        public string Translate(int id, TranslationType itemType, String langid)
        {
            // The lookup matches the language id exactly as given. TranslateOrDefault upper-cases
            // it first, but this method does not.
            DataLayer.DLGeneral.STTRANSRow row = _Data.FindByitem_idtrans_typelang_id(id, (int)itemType, langid);
            // A null or empty translation counts as missing, so callers get "" for both an absent
            // row and a blank one.
            if (row != null && !row.IstranslationNull() && !string.IsNullOrEmpty(row.translation))
                return row.translation;
            return "";
        }

        public string TranslateOrDefault(int id, TranslationType itemType, string aLangId, string aDefault)
        {
            // A null or empty language id skips the lookup and returns the default.
            if (string.IsNullOrEmpty(aLangId))
                return aDefault;

            string lTrans = Translate(id, itemType, aLangId.ToUpperInvariant());
            // An empty string from Translate means there is no usable translation. For example, a
            // missing row with default "Yoga" returns "Yoga".
            return lTrans != string.Empty ? lTrans : aDefault;
        }

        public void InsertTranslation(int id, TranslationType itemType, string langid, string text)
        {
            // Check if translation exists
            DataLayer.DLGeneral.STTRANSRow existing = _Data.FindByitem_idtrans_typelang_id(id, (int)itemType, langid);
            // With an existing row, null or empty text deletes it; any other text overwrites its
            // translation.
            if (existing != null)
            {
                // Delete Translation if no text
                if (string.IsNullOrEmpty(text))
                    existing.Delete();
                else
                    existing.translation = text;
            }
            else
            {
                // Create new Row
                DataLayer.DLGeneral.STTRANSRow lRow = _Data.NewSTTRANSRow();
                lRow.trans_type = (int)itemType;
                lRow.lang_id = langid;
                lRow.item_id = id;
                lRow.translation = text;
                _Data.AddSTTRANSRow(lRow);
            }

            // Each call saves at once, so after a successful call the database matches _Data.
            using (STTRANSTableAdapter lTa = this.TableAdapters.TransTableAdapter)
            {
                lTa.Update(_Data);
            }
        }

        /// <summary>
        /// Copies all existing translations across languages from one item to another.
        /// Never overwrites an existing translation in the target.
        /// </summary>
        public void CopyTranslations(int aFromId, int aToId, params TranslationType[] aTypes)
        {
            // Non-positive ids, and copying an item onto itself, are ignored without touching the
            // table.
            if (aFromId <= 0 || aToId <= 0 || aFromId == aToId)
                return;

            // Passing no types copies every translation type. Passing, say, two types limits the
            // copy to rows of those two.
            HashSet<int> lTypeFilter = aTypes == null || aTypes.Length == 0 ? null : new HashSet<int>(aTypes.Select(t => (int)t));
            // The source list is built in full before any rows are added, so the table is not
            // enumerated while it grows. Deleted rows are excluded because reading their columns
            // throws.
            List<DataLayer.DLGeneral.STTRANSRow> lSource = _Data.Cast<DataLayer.DLGeneral.STTRANSRow>().Where(r =>
                r.RowState != DataRowState.Deleted &&
                r.item_id == aFromId &&
                (lTypeFilter == null || lTypeFilter.Contains(r.trans_type)) &&
                !r.IstranslationNull() &&
                !string.IsNullOrEmpty(r.translation)).ToList();

            if (lSource.Count == 0)
                return;

            bool lAdded = false;
            foreach (DataLayer.DLGeneral.STTRANSRow lRow in lSource)
            {
                // Rows are added only where the target has no row for that type and language. A
                // target row that already exists is left as it is, whatever its text.
                if (_Data.FindByitem_idtrans_typelang_id(aToId, lRow.trans_type, lRow.lang_id) == null)
                {
                    DataLayer.DLGeneral.STTRANSRow lNew = _Data.NewSTTRANSRow();
                    lNew.item_id = aToId;
                    lNew.trans_type = lRow.trans_type;
                    lNew.lang_id = lRow.lang_id;
                    lNew.translation = lRow.translation;
                    _Data.AddSTTRANSRow(lNew);
                    lAdded = true;
                }
            }

            // If nothing was added, the database round trip is skipped.
            if (!lAdded)
                return;

            using (STTRANSTableAdapter lTa = this.TableAdapters.TransTableAdapter)
            {
                lTa.Update(_Data);
            }
        }

        /// <summary>
        /// Returns the result for the one language. When none came back (for example, target equals
        /// source, or the answer was empty) it returns the original text, or "" if that text is
        /// blank.
        /// </summary>
        public async Task<string> GetAutoTranslation(string aSourceLang, string aTargetLang, string aText, bool aLongText = false)
        {
            Dictionary<string, string> lRes = await GetAutoTranslations(aSourceLang, new[] { aTargetLang }, aText, aLongText);
            // Lowercased to match the keys GetAutoTranslations stores; its dictionary also ignores
            // case.
            string lTarget = (aTargetLang ?? string.Empty).ToLowerInvariant();
            return lRes.TryGetValue(lTarget, out string lTranslation) ? lTranslation : (string.IsNullOrWhiteSpace(aText) ? string.Empty : aText);
        }

        /// <summary>
        /// Translates a list of independent text segments into one language in a single API call, sending only the segments that were not translated before. Remembers every result, so sending a segment again is free.
        /// </summary>
        public async Task<List<string>> GetAutoTranslationSegments(string aSourceLang, string aTargetLang, List<string> aSegments)
        {
            // A null list is treated as empty. The result starts as a copy, so blank and
            // untranslated segments come back unchanged at the same index.
            if (aSegments == null)
                aSegments = new List<string>();
            List<string> lResult = new List<string>(aSegments);
            if (aSegments.Count == 0)
                return lResult;

            string lSrc = (aSourceLang ?? string.Empty).ToLowerInvariant();
            string lTgt = (aTargetLang ?? string.Empty).ToLowerInvariant();
            // Without a target language nothing is sent and the input is returned as is. An empty
            // source language is allowed.
            if (lTgt.Length == 0)
                return lResult;

            // Which segments still need translating?
            List<int> lWanted = new List<int>();
            for (int i = 0; i < aSegments.Count; i++)
            {
                string lSegment = aSegments[i] ?? string.Empty;
                if (string.IsNullOrWhiteSpace(lSegment))
                    continue; // blank segments pass through without an API call
                // Uses the raw segment, spaces included, so "Hi" and "Hi " are separate cache
                // entries.
                string lKey = lSrc + "|" + lTgt + "|" + lSegment;
                if (mAutoTranslateCache.TryGetValue(lKey, out string lCached))
                    lResult[i] = lCached;
                else
                    lWanted.Add(i);
            }
            if (lWanted.Count == 0)
                return lResult;

            // Simple guards before making a billable call
            int lTotalChars = lWanted.Sum(i => aSegments[i].Length);
            if (lTotalChars > MaxCharsPerLongRequest)
                throw new Exception(string.Format("Text is too long to auto-translate (max {0} characters).", MaxCharsPerLongRequest));
            // The counter is checked and raised only once a call is certain, so fully cached
            // requests cost nothing.
            if (mAutoTranslateCount >= MaxTranslationsPerSession)
                throw new Exception("The auto-translation limit for this session has been reached. Restart the application to translate more.");
            mAutoTranslateCount++;

            System.Net.ServicePointManager.SecurityProtocol = (System.Net.SecurityProtocolType)(3072 | 12288); // TLS 1.2 + TLS 1.3

            // The segments can be written in different languages, so each one is detected on its own.
            string lSourceNote = lSrc.Length > 0 && lSrc != lTgt ? "The segments are typically written in " + LanguageName(lSrc) + ", but detect each segment's actual language. " : "Detect each segment's language. ";
            string lPrompt = "You are a professional translator for a fitness club management application. "
                            + "The user supplies a JSON array of independent text segments. " + lSourceNote
                            + "Translate each segment into " + LanguageName(lTgt) + "; a segment already in " + LanguageName(lTgt) + " is returned unchanged. "
                            + "Return a JSON object with keys s0, s1, ... matching the array order; each value is only that segment's translation. "
                            + "Preserve leading/trailing whitespace, line breaks and placeholders exactly as they appear.";
            JObject lProps = new JObject();
            List<string> lRequired = new List<string>();
            // Schema keys follow positions in lWanted, not in aSegments: s0 is the first uncached
            // segment. The loop at the end maps them back through lWanted.
            for (int i = 0; i < lWanted.Count; i++)
            {
                lProps["s" + i] = new JObject { ["type"] = "string" };
                lRequired.Add("s" + i);
            }
            // max_tokens is twice the uncached character count, clamped to 1,024 through 32,000.
            // For example, 3,000 characters request 6,000 tokens and 200 characters request 1,024.
            JObject lBody = new JObject
            {
                ["model"] = Model,
                ["max_tokens"] = Math.Min(32000, Math.Max(1024, lTotalChars * 2)),
                ["system"] = lPrompt,
                ["output_config"] = new JObject
                {
                    ["format"] = new JObject
                    {
                        ["type"] = "json_schema",
                        ["schema"] = new JObject
                        {
                            ["type"] = "object",
                            ["properties"] = lProps,
                            ["required"] = new JArray(lRequired),
                            ["additionalProperties"] = false
                        }
                    }
                },
                ["messages"] = new JArray
                {
                    new JObject
                    {
                        ["role"] = "user",
                        // Segments can contain quotes, braces or line breaks: let the array serializer escape them instead of embedding them raw
                        ["content"] = new JArray(lWanted.Select(i => aSegments[i])).ToString(Newtonsoft.Json.Formatting.None)
                    }
                }
            };
            // Throws on a non-success HTTP status. The returned string is the whole message
            // envelope, not the translation.
            string lReply = await SendClaudeRequest(lBody);
            JObject lResponse = JObject.Parse(lReply);
            StringBuilder lText = new StringBuilder();
            // All text blocks are joined in order and parsed together as one JSON object; blocks
            // of any other type are ignored.
            if (lResponse["content"] is JArray lContent)
            {
                foreach (JToken lPart in lContent)
                {
                    if (lPart is JObject lPartObj && (string)lPartObj["type"] == "text")
                        lText.Append((string)lPartObj["text"]);
                }
            }
            JObject lJson;
            try
            {
                lJson = JObject.Parse(lText.ToString());
            }
            catch
            {
                // Any parse failure becomes this generic message, and the parser's own exception
                // is dropped.
                throw new Exception("The translation service returned an unexpected response.");
            }

            for (int i = 0; i < lWanted.Count; i++)
            {
                // An empty value is not cached either, so that segment is asked for again on the
                // next call.
                string lT = (string)lJson["s" + i] ?? string.Empty;
                if (lT.Length == 0)
                    continue; // a field missing from the answer keeps its source text
                int lIndex = lWanted[i];
                lResult[lIndex] = lT;
                // A full cache is cleared whole rather than trimmed, so entries stored earlier in
                // this same loop can be lost as well.
                if (mAutoTranslateCache.Count >= MaxCacheEntries)
                    mAutoTranslateCache.Clear();
                // The key is built the same way as the earlier lookup, so sending this segment
                // again is a cache hit.
                mAutoTranslateCache[lSrc + "|" + lTgt + "|" + aSegments[lIndex]] = lT;
            }
            return lResult;
        }

        /// <summary>
        /// Translates one text into several languages in a single API call. Returns the translations keyed by language code. Language codes that are empty or identical to aSourceLang are left out of the result.
        /// </summary>
        public async Task<Dictionary<string, string>> GetAutoTranslations(string aSourceLang, IEnumerable<string> aTargetLangs, string aText, bool aLongText = false)
        {
            // Case-insensitive, so callers can read "FR" as well as "fr".
            Dictionary<string, string> lResult = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(aText))
                return lResult;
            string lSrc = (aSourceLang ?? string.Empty).ToLowerInvariant();
            // An empty source language returns an empty result without calling the service.
            if (lSrc.Length == 0)
                return lResult;

            // Which languages still need translating?
            List<string> lWanted = new List<string>();
            foreach (string lRaw in aTargetLangs ?? Enumerable.Empty<string>())
            {
                string lLang = (lRaw ?? string.Empty).ToLowerInvariant();
                // Skips empty codes, the source language and repeats. For example, source "nl"
                // with targets "NL", "fr", "FR" and "" leaves only "fr".
                if (lLang.Length == 0 || lLang == lSrc || lResult.ContainsKey(lLang) || lWanted.Contains(lLang))
                    continue;
                string lKey = lSrc + "|" + lLang + "|" + aText;
                if (mAutoTranslateCache.TryGetValue(lKey, out string lCached))
                    lResult[lLang] = lCached;
                else
                    lWanted.Add(lLang);
            }
            if (lWanted.Count == 0)
                return lResult;

            // Simple guards before making a billable call
            if (aLongText && lWanted.Count > 1)
                throw new Exception("Long texts can only be auto-translated into one language at a time.");
            // Long texts may be up to 30,000 characters but need exactly one uncached target.
            // Languages answered from the cache don't count toward that.
            int lMaxChars = aLongText ? MaxCharsPerLongRequest : MaxCharsPerRequest;
            if (aText.Length > lMaxChars)
                throw new Exception(string.Format("Text is too long to auto-translate (max {0} characters).", lMaxChars));
            if (mAutoTranslateCount >= MaxTranslationsPerSession)
                throw new Exception("The auto-translation limit for this session has been reached. Restart the application to translate more.");
            mAutoTranslateCount++;

            System.Net.ServicePointManager.SecurityProtocol = (System.Net.SecurityProtocolType)(3072 | 12288); // TLS 1.2 + TLS 1.3

            // Structured output — the answer is constrained to a JSON object with exactly these language keys
            string lLangs = string.Join(", ", lWanted.Select(l => LanguageName(l) + " (\"" + l + "\")"));
            string lPrompt = "You are a professional translator for a fitness club management application. "
                            + "Translate the text supplied by the user from " + LanguageName(lSrc) + " into: " + lLangs + ". "
                            + "Return a JSON object with the language codes as keys and the translations as values. "
                            + "Each value is only the translation — no explanations. "
                            + "Preserve line breaks, HTML tags and placeholders exactly as they appear.";
            // One required string property per wanted language, named by its lowercase code, so
            // the answer carries exactly those keys.
            JObject lProps = new JObject();
            foreach (string lLang in lWanted)
                lProps[lLang] = new JObject { ["type"] = "string" };
            // max_tokens is text length times the number of languages, clamped to 1,024 through
            // 32,000. For example, 800 characters into 3 languages request 2,400 tokens.
            JObject lBody = new JObject
            {
                ["model"] = Model,
                ["max_tokens"] = Math.Min(32000, Math.Max(1024, aText.Length * lWanted.Count)),
                ["system"] = lPrompt,
                ["output_config"] = new JObject
                {
                    ["format"] = new JObject
                    {
                        ["type"] = "json_schema",
                        ["schema"] = new JObject
                        {
                            ["type"] = "object",
                            ["properties"] = lProps,
                            ["required"] = new JArray(lWanted),
                            ["additionalProperties"] = false
                        }
                    }
                },
                ["messages"] = new JArray { new JObject { ["role"] = "user", ["content"] = aText } }
            };
            string lReply = await SendClaudeRequest(lBody);
            JObject lResponse = JObject.Parse(lReply);
            StringBuilder lText = new StringBuilder();
            if (lResponse["content"] is JArray lContent)
            {
                foreach (JToken lPart in lContent)
                {
                    if (lPart is JObject lPartObj && (string)lPartObj["type"] == "text")
                        lText.Append((string)lPartObj["text"]);
                }
            }
            JObject lJson;
            try
            {
                lJson = JObject.Parse(lText.ToString());
            }
            catch
            {
                throw new Exception("The translation service returned an unexpected response.");
            }

            foreach (string lLang in lWanted)
            {
                // Values are trimmed here, unlike in the segment path. An empty answer leaves that
                // language out of both the result and the cache.
                string lT = ((string)lJson[lLang])?.Trim() ?? string.Empty;
                if (lT.Length > 0)
                {
                    lResult[lLang] = lT;
                    if (mAutoTranslateCache.Count >= MaxCacheEntries)
                        mAutoTranslateCache.Clear();
                    mAutoTranslateCache[lSrc + "|" + lLang + "|" + aText] = lT;
                }
            }
            return lResult;
        }

        // Reuses connections between translation calls (plain new HttpClient() per call can exhaust local ports while many requests are made in a row)
        private static readonly System.Net.Http.HttpClient mHttp = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromMinutes(3) };

        /// <summary>
        /// Posts the body and returns the raw response text. It goes straight to the API when a key
        /// is configured, or to the club's own server otherwise.
        /// </summary>
        private async Task<string> SendClaudeRequest(JObject aBody)
        {
            string lKey = ServerSecrets.Get(ServerSecret.AnthropicTranslations);
            System.Net.Http.HttpRequestMessage lRequest;
            // An empty key selects the server route below.
            if (lKey.Length > 0)
            {
                lRequest = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, ApiUrl);
                lRequest.Headers.TryAddWithoutValidation("x-api-key", lKey);
                lRequest.Headers.TryAddWithoutValidation("anthropic-version", ApiVersion);
            }
            else
            {
                // No server-side key configured: let the server handle the billing and identify the club
                lRequest = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, this.ConnectedUser.GetGenapiUrl().TrimEnd('/') + "/api/ai/translate");
                Dictionary<string, string> lIdentity = new Dictionary<string, string>();
                this.ConnectedUser.AddGenapiClubIdentity(lIdentity);
                foreach (var lHeader in lIdentity)
                    lRequest.Headers.TryAddWithoutValidation(lHeader.Key, lHeader.Value);
            }
            using (lRequest)
            {
                // The same compact UTF-8 JSON body is sent to either endpoint.
                lRequest.Content = new System.Net.Http.StringContent(aBody.ToString(Newtonsoft.Json.Formatting.None), Encoding.UTF8, "application/json");
                using (System.Net.Http.HttpResponseMessage lResponse = await mHttp.SendAsync(lRequest))
                {
                string lJson = await lResponse.Content.ReadAsStringAsync();
                // A non-success status throws, with the status code and the response body in the
                // message.
                if (!lResponse.IsSuccessStatusCode)
                    throw new Exception(string.Format("Claude API {0}: {1}", (int)lResponse.StatusCode, lJson));
                    return lJson;
                }
            }
        }

        /// <summary>
        /// Maps the seven known lowercase codes to English names for the prompts. Any other code is
        /// used as given, e.g. "pl" stays "pl".
        /// </summary>
        private static string LanguageName(string aLangId)
        {
            switch (aLangId)
            {
                case "nl": return "Dutch";
                case "fr": return "French";
                case "en": return "English";
                case "de": return "German";
                case "es": return "Spanish";
                case "it": return "Italian";
                case "pt": return "Portuguese";
                default: return aLangId;
            }
        }
    }
}
