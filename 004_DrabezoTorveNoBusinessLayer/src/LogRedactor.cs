using System;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Masks credential-looking material (passwords, secrets, api keys, tokens)
    /// before text or object graphs reach log files.
    /// </summary>
    public static class LogRedactor
    {
        /// <summary>The replacement written in place of a masked value.</summary>
        public const string Mask = "***";

        /// <summary>
        /// A key or header name reads as credential-like when any banned fragment
        /// appears inside it: password, passwd, pwd, secret, api key, refresh
        /// token or access token. Case-insensitive.
        /// </summary>
        private const string SecretName =
            @"[A-Za-z0-9_\-]*?(?:password|passwd|pwd|secret|api_?key|refresh_?token|access_?token)[A-Za-z0-9_\-]*";

        /// <summary>
        /// JSON "key": "value" pairs where the key is credential-like. Captures the
        /// opening quote-and-colon, the key, then masks the value through its
        /// closing quote.
        /// </summary>
        private static readonly Regex JsonProperty = new Regex(
            "(\"" + SecretName + "\"\\s*:\\s*\")((?:[^\"\\\\]|\\\\.)+)(\"|$)",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// The same JSON "key": "value" pair with its quotes escaped one more time,
        /// as \" instead of ". The ordinary JsonProperty rule cannot see it, since
        /// its value class stops at the escaping backslash. This rule matches the
        /// escaped form, keeps the escape sequences and masks only the value
        /// between them.
        /// </summary>
        private static readonly Regex EscapedJsonProperty = new Regex(
            "(\\\\\"" + SecretName + "\\\\\"\\s*:\\s*\\\\\")((?:(?!\\\\\").)+)(\\\\\")",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// A key=value pair where the key is credential-like, as found in query and
        /// form bodies. The value runs up to an ampersand, a semicolon, a comma, a
        /// quote or whitespace. The guard before the key requires a separator or
        /// the start.
        /// </summary>
        private static readonly Regex KeyValue = new Regex(
            @"((?:^|[?&;,\s])" + SecretName + @"\s*=\s*)([^&;,\s""]+)",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// An XML element whose name is credential-like and whose content follows,
        /// for example an access_token or api key node within a payload.
        /// </summary>
        private static readonly Regex XmlElement = new Regex(
            @"(<([A-Za-z0-9_\-]*?(?:password|passwd|pwd|secret|api_?key|refresh_?token|access_?token)[A-Za-z0-9_\-]*)>)([^<]+)(</\2>)",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Redacts credential-looking material in free-form text. Covers JSON
        /// properties, key=value pairs, and XML element content. Returns the text
        /// with secrets replaced by Mask; null and empty input come back unchanged.
        /// </summary>
        public static string MaskSecrets(string aText)
        {
            // Null and empty come back as they are, so a caller can pass any log text through
            // without checking it first.
            if (string.IsNullOrEmpty(aText))
                return aText;

            // Only text that mentions a credential-like fragment can need masking,
            // so the regexes never run over ordinary text. The check is
            // case-insensitive and mirrors the banned fragments in SecretName.
            if (aText.IndexOf("pass", StringComparison.OrdinalIgnoreCase) < 0
                && aText.IndexOf("pwd", StringComparison.OrdinalIgnoreCase) < 0
                && aText.IndexOf("secret", StringComparison.OrdinalIgnoreCase) < 0
                && aText.IndexOf("key", StringComparison.OrdinalIgnoreCase) < 0
                && aText.IndexOf("token", StringComparison.OrdinalIgnoreCase) < 0)
                return aText;

            try
            {
                // The plain JSON pass runs first; its value class stops at a backslash, so an
                // escaped pair is left whole for the next pass. A value cut off at the end of the
                // text still matches through the $ branch.
                string result = JsonProperty.Replace(aText, "$1" + Mask + "$3");
                // Escaped-form JSON fields, which the ordinary rules cannot see
                // past the backslash before the quote.
                result = EscapedJsonProperty.Replace(result, "$1" + Mask + "$3");
                // Runs after the JSON passes, so a "key": "value" pair already holds the mask
                // here; an unquoted =value outside JSON gets masked by this pass.
                result = KeyValue.Replace(result, "$1" + Mask);
                // The backreference \2 means only a matching closing tag ends the masked content;
                // content holding a nested element is left as it is.
                result = XmlElement.Replace(result, "$1" + Mask + "$4");
                return result;
            }
            catch
            {
                // Redaction must never let a secret through on failure. If a
                // replacement pass throws, withhold the whole text rather than
                // return whatever partial state it reached.
                return "[log text withheld: redaction failed]";
            }
        }

        /// <summary>
        /// Serialises an arbitrary value for a log line with credential-like fields
        /// masked. Null-safe; an unserialisable value falls back to its type name
        /// rather than throwing.
        /// </summary>
        public static string SerializeForLog(object aValue)
        {
            if (aValue == null)
                return "null";

            // A string is already text, so it gets the regex passes; serialising it would only
            // wrap it in quotes.
            if (aValue is string asString)
                return MaskSecrets(asString);

            try
            {
                Newtonsoft.Json.Linq.JToken token =
                    Newtonsoft.Json.Linq.JToken.FromObject(aValue);
                // MaskToken changes the tree in place, so the masked token is the one written out.
                MaskToken(token);
                return token.ToString(Newtonsoft.Json.Formatting.None);
            }
            catch
            {
                // Fall back to the CLR type name only, never a value dump.
                return "[" + aValue.GetType().Name + "]";
            }
        }

        /// <summary>
        /// True when a property or header name reads as credential-like. Exposed so
        /// callers logging a dictionary of headers can skip the value directly.
        /// </summary>
        public static bool IsSecretName(string aName)
        {
            if (string.IsNullOrEmpty(aName))
                return false;
            // Dropping underscores and hyphens lets "api_key", "api-key" and "ApiKey" all match
            // "apikey".
            string lower = aName.Replace("_", "").Replace("-", "");
            return lower.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0
                || lower.IndexOf("passwd", StringComparison.OrdinalIgnoreCase) >= 0
                || lower.IndexOf("pwd", StringComparison.OrdinalIgnoreCase) >= 0
                || lower.IndexOf("secret", StringComparison.OrdinalIgnoreCase) >= 0
                || lower.IndexOf("apikey", StringComparison.OrdinalIgnoreCase) >= 0
                || lower.IndexOf("refreshtoken", StringComparison.OrdinalIgnoreCase) >= 0
                || lower.IndexOf("accesstoken", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Walks a JSON token tree and masks the value of any property whose name is
        /// credential-like, and any string value that itself looks like a key=value
        /// or URL fragment carrying a secret. aSecretName says the token is the value of a
        /// credential-like property, so the strings of an array under that name are masked.
        /// </summary>
        private static void MaskToken(Newtonsoft.Json.Linq.JToken aToken, bool aSecretName = false)
        {
            if (aToken is Newtonsoft.Json.Linq.JObject obj)
            {
                foreach (Newtonsoft.Json.Linq.JProperty prop in obj.Properties())
                {
                    // Only a non-empty string value becomes the mask; a secret-named object or
                    // array is walked further instead, and an empty string stays empty.
                    if (IsSecretName(prop.Name)
                        && prop.Value.Type == Newtonsoft.Json.Linq.JTokenType.String
                        && !string.IsNullOrEmpty((string)prop.Value))
                    {
                        prop.Value = Mask;
                    }
                    else if (prop.Value.Type == Newtonsoft.Json.Linq.JTokenType.String)
                    {
                        // A string under an ordinary name can still carry "password=x" or a JSON
                        // fragment, so it gets the free-text passes.
                        prop.Value = MaskSecrets((string)prop.Value);
                    }
                    else
                    {
                        // Numbers, booleans and nulls fall through here and come back untouched;
                        // only objects and arrays recurse.
                        MaskToken(prop.Value, IsSecretName(prop.Name));
                    }
                }
            }
            else if (aToken is Newtonsoft.Json.Linq.JArray arr)
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    // A non-empty string item of a credential-like property is masked whole; any
                    // other string item can carry "password=x" or a JSON fragment, so it gets the
                    // free-text passes. Objects and arrays recurse.
                    if (arr[i].Type == Newtonsoft.Json.Linq.JTokenType.String)
                        arr[i] = aSecretName && !string.IsNullOrEmpty((string)arr[i]) ? Mask : MaskSecrets((string)arr[i]);
                    else
                        MaskToken(arr[i], aSecretName);
                }
            }
        }
    }



}
