using System.Text;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Server side secret store. Values are read through the configurable
    /// Provider; without a provider every secret reads as empty.
    /// </summary>
    public static class ServerSecrets
    {
        /// <summary>
        /// Source of the secret values, set by the hosting application at startup.
        /// </summary>
        public static System.Func<ServerSecret, string> Provider { get; set; }

        /// <summary>
        /// Returns the trimmed secret value, or an empty string if it cannot be read.
        /// </summary>
        public static string Get(ServerSecret aSecret)
        {
            try
            {
                // Surrounding whitespace is trimmed, so a value of spaces only counts as missing.
                // A null provider or a null result gives an empty string.
                return (Provider?.Invoke(aSecret) ?? "").Trim();
            }
            catch
            {
                // A throwing provider reads as a missing secret, so Matches then rejects every
                // candidate.
                return "";
            }
        }

        /// <summary>
        /// True when the secret is present and non-empty.
        /// </summary>
        public static bool Has(ServerSecret aSecret)
        {
            return Get(aSecret).Length > 0;
        }

        /// <summary>
        /// Compares a stored secret against a candidate value.
        ///
        /// An empty stored value is never a match. A missing secret must not
        /// accept a supplied value.
        /// </summary>
        public static bool Matches(ServerSecret aSecret, string aCandidate)
        {
            string stored = Get(aSecret);
            // Both sides must be non-empty, so an unset secret can never be matched by an empty
            // candidate.
            if (stored.Length == 0 || string.IsNullOrEmpty(aCandidate))
                return false;

            byte[] a = Encoding.UTF8.GetBytes(stored);
            byte[] b = Encoding.UTF8.GetBytes(aCandidate);

            // Constant time comparison, so a probe cannot learn how many leading
            // characters of a guess were correct.
            int diff = a.Length ^ b.Length;
            // Every byte up to the shorter length is compared, with no early exit. A length
            // difference is already set in diff, so "abc" against "abcd" never matches.
            for (int i = 0; i < System.Math.Min(a.Length, b.Length); i++)
                diff |= a[i] ^ b[i];

            return diff == 0;
        }
    }
}
