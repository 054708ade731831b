using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
namespace Drabezo.TorveNo.BusinessLayer
{
    // Outcome of resolving a code, used by the public redirect handler
    public class ShortLinkTarget
    {
        public string Url { get; internal set; } = string.Empty;
        public int OwnerId { get; internal set; }

        // Invitee link tagging (see ShortLinkSubject.Invite)
        public ShortLinkSubject SubjectType { get; internal set; }
        public int SubjectId { get; internal set; }
        public string Module { get; internal set; } = string.Empty;
    }
    public class ShortLink : BusinessObject
    {
        // Public redirect path: https://{host}/l/{code}
        public const string RoutePrefix = "l";
        public const int CodeLength = 8;

        // Alphabet without 0/O/1/l/I ambiguity for manual reading
        private const string CodeAlphabet = "23456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz";

        // Parameter key kept as literal
        private const string ExpireDaysParameter = "shortlink_expire_days";
        /// <summary>
        /// A parameter value of 0 turns expiry off; any unparsable value falls back to this.
        /// </summary>
        private const int DefaultExpireDays = 365; // 0 = never expires

        // Only real documents get shortened; shorter URLs are left untouched
        private const int MinimumUrlLength = 60;

        // Candidate pattern, matched case-insensitively; trailing punctuation is trimmed per match
        private static readonly Regex UrlPattern = new Regex(@"https?://[^\s<>""']+", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public ShortLink(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        // Shortens every eligible http(s) URL in a text; unchanged text is returned when nothing qualifies or on any error
        public string ShortenLinksInText(
            string aText,
            ShortLinkSubject aSubjectType,
            int aSubjectId,
            int aOwnerId,
            ShortLinkChannel aChannel,
            string aCreatedBy = "",
            string aModule = "")
        {
            if (string.IsNullOrEmpty(aText))
            {
                return aText;
            }

            // Fast path: most documents contain no URL at all
            if (aText.IndexOf("http", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return aText;
            }

            try
            {
                return UrlPattern.Replace(aText, lMatch =>
                {
                    string lUrl = lMatch.Value;
                    string lTrailing = string.Empty;

                    // Keep sentence punctuation outside the short link
                    while (lUrl.Length > 0 && ".,;:!?)".IndexOf(lUrl[lUrl.Length - 1]) >= 0)
                    {
                        lTrailing = lUrl[lUrl.Length - 1] + lTrailing;
                        lUrl = lUrl.Substring(0, lUrl.Length - 1);
                    }

                    // Too short or empty after trimming (bare domains, list bullets, ...) -> leave untouched
                    if (lUrl.Length < MinimumUrlLength)
                    {
                        return lMatch.Value;
                    }

                    string lShort = Shorten(lUrl, aSubjectType, aSubjectId, aOwnerId, aChannel, aCreatedBy, aModule);
                    // If shortening fails, the trimmed URL is put back together with its
                    // punctuation, which rebuilds the original text.
                    return (string.IsNullOrEmpty(lShort) ? lUrl : lShort) + lTrailing;
                });
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, false, "ShortenLinksInText", string.Format("ShortenLinksInText {0} {1}", aSubjectType, aSubjectId));
                return aText;
            }
        }

        // Stores the target and returns the public short URL ("https://host/l/code")
        // Returns an empty string when the owner has no public website address or on any error;
        // the caller then keeps the long URL, so communication is never lost
        public string Shorten(
            string aUrl,
            ShortLinkSubject aSubjectType,
            int aSubjectId,
            int aOwnerId,
            ShortLinkChannel aChannel,
            string aCreatedBy = "",
            string aModule = "")
        {
            if (string.IsNullOrWhiteSpace(aUrl))
            {
                return string.Empty;
            }

            try
            {
                // The trailing slash is trimmed so that joining with "/l/code" never gives a
                // double slash.
                string lBaseUrl = (ConnectedUser.GetBaseUrlCore(aOwnerId, true) ?? string.Empty).TrimEnd('/');

                // No reachable host name for this club -> do not shorten
                if (lBaseUrl.Length == 0)
                {
                    return string.Empty;
                }

                string lCode = Insert(aUrl, aSubjectType, aSubjectId, aOwnerId, aChannel, aCreatedBy, aModule);
                if (lCode.Length == 0)
                {
                    return string.Empty;
                }

                return lBaseUrl + "/" + RoutePrefix + "/" + lCode;
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, false, "Shorten", string.Format("Shorten {0} {1}", aSubjectType, aSubjectId));
                return string.Empty; // Fallback: caller keeps the long URL
            }
        }

        // Inserts a row with a fresh code; retries on the (extremely unlikely) collision
        private string Insert(
            string aUrl,
            ShortLinkSubject aSubjectType,
            int aSubjectId,
            int aOwnerId,
            ShortLinkChannel aChannel,
            string aCreatedBy,
            string aModule)
        {
            // One timestamp is used both for created_on and as the base for expires_on, so every
            // retry stores the same values.
            DateTime lNow = ConnectedUser.Now;
            object lExpiresOn = DBNull.Value;

            // Expiry is read per owner. A negative value, like 0, leaves expires_on null.
            int lExpireDays = ExpireDays(aOwnerId);
            if (lExpireDays > 0)
            {
                lExpiresOn = lNow.AddDays(lExpireDays);
            }

            // All attempts share one connection. After five duplicate-key failures an empty code
            // is returned, and Shorten then keeps the long URL.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                const int lMaximumAttempts = 5;
                for (int lAttempt = 0; lAttempt < lMaximumAttempts; lAttempt++)
                {
                    string lCode = NewCode();

                    using (SqlCommand lCommand = new SqlCommand(
                        "INSERT INTO General.STSHORTLINK (code, owner_id, subject_type, subject_id, channel, target_url, module, created_on, created_by, expires_on) " +
                        "VALUES (@code, @owner_id, @subject_type, @subject_id, @channel, @target_url, @module, @created_on, @created_by, @expires_on)", lConnection))
                    {
                        lCommand.CommandTimeout = 30;
                        // The column sizes here match the 16-character limit that Resolve checks
                        // before querying.
                        lCommand.Parameters.Add("@code", SqlDbType.VarChar, 16).Value = lCode;
                        lCommand.Parameters.Add("@owner_id", SqlDbType.Int).Value = aOwnerId;
                        lCommand.Parameters.Add("@subject_type", SqlDbType.TinyInt).Value = (byte)aSubjectType;
                        lCommand.Parameters.Add("@subject_id", SqlDbType.Int).Value = aSubjectId;
                        lCommand.Parameters.Add("@channel", SqlDbType.TinyInt).Value = (byte)aChannel;
                        // URLs longer than 2000 characters are stored cut off, so the redirect
                        // would lead to the shortened target.
                        lCommand.Parameters.Add("@target_url", SqlDbType.NVarChar, 2000).Value = Truncate(aUrl, 2000);
                        lCommand.Parameters.Add("@module", SqlDbType.VarChar, 100).Value = string.IsNullOrEmpty(aModule) ? DBNull.Value : (object)Truncate(aModule, 100);
                        lCommand.Parameters.Add("@created_on", SqlDbType.DateTime).Value = lNow;
                        lCommand.Parameters.Add("@created_by", SqlDbType.NVarChar, 100).Value = string.IsNullOrEmpty(aCreatedBy) ? DBNull.Value : (object)Truncate(aCreatedBy, 100);
                        lCommand.Parameters.Add("@expires_on", SqlDbType.DateTime).Value = lExpiresOn;

                        try
                        {
                            lCommand.ExecuteNonQuery();
                            return lCode;
                        }
                        catch (SqlException lException) when (lException.Number == 2627 || lException.Number == 2601)
                        {
                            // Primary/unique key collision -> try again with a new code; the code space makes this practically impossible
                        }
                    }
                }

                return string.Empty;
            }
        }

        // Resolves a public code; returns null when unknown, disabled or expired (redirect endpoint usage)
        public ShortLinkTarget Resolve(string aCode)
        {
            // Rejects empty or over-long input before it reaches the database.
            if (string.IsNullOrWhiteSpace(aCode) || aCode.Length > 16)
            {
                return null;
            }

            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    // Atomic hit counter; the OUTPUT returns the target only for live codes
                    using (SqlCommand lCommand = new SqlCommand(
                        "UPDATE General.STSHORTLINK " +
                        "SET hit_count = hit_count + 1, last_hit_on = @now, first_hit_on = ISNULL(first_hit_on, @now) " +
                        "OUTPUT inserted.target_url, inserted.owner_id, inserted.subject_type, inserted.subject_id, inserted.module " +
                        "WHERE code = @code AND disabled = 0 AND (expires_on IS NULL OR expires_on > @now)",
                        lConnection))
                    {
                        lCommand.CommandTimeout = 30;
                        lCommand.Parameters.Add("@code", SqlDbType.VarChar, 16).Value = aCode;
                        lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = ConnectedUser.Now;

                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            if (!lReader.Read())
                            {
                                return null;
                            }

                            return new ShortLinkTarget
                            {
                                Url = lReader.IsDBNull(0) ? string.Empty : lReader.GetString(0),
                                OwnerId = lReader.IsDBNull(1) ? 0 : lReader.GetInt32(1),
                                SubjectType = lReader.IsDBNull(2) ? 0 : (ShortLinkSubject)lReader.GetByte(2),
                                SubjectId = lReader.IsDBNull(3) ? 0 : lReader.GetInt32(3),
                                Module = lReader.IsDBNull(4) ? string.Empty : lReader.GetString(4)
                            };
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                // Only a masked form of the code is logged.
                InsertLoggingError(lException, false, "Resolve", "Resolve " + ClubUtilities.MaskSecret(aCode, 2));
                return null;
            }
        }

        // Disables all short links of a subject (used when the underlying document is deleted)
        public int Disable(ShortLinkSubject aSubjectType, int aSubjectId)
        {
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "UPDATE General.STSHORTLINK SET disabled = 1 WHERE subject_type = @subject_type AND subject_id = @subject_id AND disabled = 0",
                    lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@subject_type", SqlDbType.TinyInt).Value = (byte)aSubjectType;
                    lCommand.Parameters.Add("@subject_id", SqlDbType.Int).Value = aSubjectId;

                    return lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, false, "Disable", string.Format("Disable {0} {1}", aSubjectType, aSubjectId));
                return 0;
            }
        }

        // Days until a link expires; 0 keeps links forever. Missing/invalid parameter falls back to one year
        private int ExpireDays(int aOwnerId)
        {
            string lValue = (ConnectedUser.GetParameterValue(ExpireDaysParameter, aOwnerId) ?? string.Empty).Trim();
            if (!int.TryParse(lValue, out int lDays))
            {
                return DefaultExpireDays;
            }
            return lDays;
        }

        // Cryptographic random code from the unambiguous alphabet
        private static string NewCode()
        {
            byte[] lBytes = new byte[CodeLength];
            using (RandomNumberGenerator lRandom = RandomNumberGenerator.Create())
            {
                lRandom.GetBytes(lBytes);
            }

            char[] lChars = new char[CodeLength];
            for (int lIndex = 0; lIndex < CodeLength; lIndex++)
            {
                // Maps each random byte onto the 57-character alphabet with modulo. 256 is not a
                // multiple of 57, so the first 28 characters come up slightly more often.
                lChars[lIndex] = CodeAlphabet[lBytes[lIndex] % CodeAlphabet.Length];
            }
            return new string(lChars);
        }
    }
}
