/*
 * Keeps one set of symmetric keys per establishment in a General.STPARAMETER row and creates a
 * random 32-byte key the first time it is asked for. GetOrCreate reads the row. Only when no row
 * exists does it call Create with an encrypted "v1" set, and then it reads the row again so that a
 * concurrent writer's value wins. It decrypts the stored text and passes it to Parse, which builds
 * a GksJournalKeySet; Format writes the same text form. An existing value is never overwritten: an
 * empty, undecryptable or malformed value raises InvalidOperationException instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Data.SqlClient;
using System.Data.Common;


namespace Drabezo.TorveNo.BusinessLayer
{
    //
    // GKS: the symmetric keys of the fiscal journal, one set per establishment.
    // Format: "v1:base64-key" per version, joined by ';'. Stored encrypted in
    // General.STPARAMETER.
    //
    public class GksJournalKeys : BusinessObject
    {
        /// <summary>
        /// Name of the STPARAMETER row; together with owner_id (the establishment id) it identifies
        /// one establishment's key set.
        /// </summary>
        public const string ParameterName = "gks_journal_key";

        // The size of one key in bytes (AES-256).
        public const int KeySize = 32;
        private const string Comment = "GKS: versleutelt de INSZ in de fiscale journal. Nooit wijzigen of wissen: de INSZ in de journal wordt dan onleesbaar.";

        public GksJournalKeys(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        // The establishment's keys, created on first use. An existing value is never
        // replaced.
        public GksJournalKeySet GetOrCreate(int aClubId)
        {
            if (aClubId <= 0)
            {
                throw new ArgumentOutOfRangeException("aClubId", "The GKS journal keys belong to one establishment.");
            }

            // A concurrent creation may win; the stored value is always read back.
            (bool exists, string value) = this.Read(aClubId);
            // Only a missing row counts here; a row whose value is NULL or empty counts as
            // existing and is rejected by the empty check below instead of being re-created.
            if (!exists)
            {
                this.Create(aClubId, ClubUtilities.EncryptData(Format(new[] { new KeyValuePair<string, byte[]>("v1", NewKey()) })));
                (exists, value) = this.Read(aClubId);
                if (!exists)
                {
                    throw new InvalidOperationException(string.Format("The parameter {0} of establishment {1} was not created.", ParameterName, aClubId));
                }
            }
            if (string.IsNullOrEmpty(value))
            {
                throw new InvalidOperationException(string.Format("The parameter {0} of establishment {1} exists but is empty. Restore it from a backup; a new key would make the INSZ in the journal unreadable.", ParameterName, aClubId));
            }

            // A value that cannot be decrypted is reported with the same recovery advice.
            string plain;
            try
            {
                plain = ClubUtilities.DecryptData(value);
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                throw new InvalidOperationException(string.Format("The parameter {0} of establishment {1} cannot be read. Restore it from a backup.", ParameterName, aClubId), ex);
            }
            return Parse(plain, aClubId);
        }

        public static string Format(IEnumerable<KeyValuePair<string, byte[]>> aKeys)
        {
            // Entry order is kept, so for versions v1 then v2 the text is "v1:…;v2:…" and Parse
            // later takes v2 as the current key.
            return string.Join(";", aKeys.Select(k => k.Key + ":" + Convert.ToBase64String(k.Value)));
        }

        // The last key in the value is the current one. A malformed entry or a duplicate
        // version is reported as damage.
        public static GksJournalKeySet Parse(string aPlain, int aClubId = 0)
        {
            var keys = new Dictionary<string, byte[]>(StringComparer.Ordinal);
            string current = null;
            // Empty entries from ";;" or a trailing ';' are skipped; null or empty input yields no
            // entries and ends in the "holds no key" error.
            foreach (var entry in (aPlain ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = entry.IndexOf(':');
                byte[] bytes = null;
                // separator > 0 requires a non-empty version before ':'; an entry without ':' or
                // starting with ':' leaves bytes null and is reported as damaged.
                if (separator > 0)
                {
                    try
                    {
                        bytes = Convert.FromBase64String(entry.Substring(separator + 1));
                    }
                    catch (FormatException)
                    {
                    }
                }
                string version = separator > 0 ? entry.Substring(0, separator) : string.Empty;
                // A 32-byte key is 44 base64 characters; any entry that decodes to another length
                // is rejected, and so is a repeated version instead of letting the later entry
                // overwrite the earlier one.
                if (bytes == null || bytes.Length != GksJournalKeys.KeySize || keys.ContainsKey(version))
                {
                    throw new InvalidOperationException(string.Format("The parameter {0} of establishment {1} is damaged. Restore it from a backup.", ParameterName, aClubId));
                }
                keys[version] = bytes;
                // Overwritten on every entry, so after "v1:…;v2:…" current is "v2".
                current = version;
            }
            if (current == null)
            {
                throw new InvalidOperationException(string.Format("The parameter {0} of establishment {1} holds no key. Restore it from a backup.", ParameterName, aClubId));
            }
            return new GksJournalKeySet(current, keys);
        }

        private static byte[] NewKey()
        {
            var key = new byte[KeySize];
            // The key bytes come from the cryptographic random number generator.
            using (var generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(key);
            }
            return key;
        }

        // Whether the parameter row exists, and its value.
        private (bool, string) Read(int aClubId)
        {
            using (var connection = this.ConnectedUser.GetConnection())
            using (var command = new SqlCommand("SELECT value FROM General.STPARAMETER WHERE name = @name AND owner_id = @owner", connection))
            {
                command.Parameters.AddWithValue("@name", ParameterName);
                command.Parameters.AddWithValue("@owner", aClubId);
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        return (false, null);
                    }
                    // A NULL value returns (true, null), so GetOrCreate can tell a blank existing
                    // row from a missing one.
                    return (true, reader.IsDBNull(0) ? null : reader.GetString(0));
                }
            }
        }

        // Insert the parameter row unless one already exists.
        private void Create(int aClubId, string aValue)
        {
            // Falls back to "GKS" when there is no current employee, and is cut to 50 characters.
            var employee = Truncate(this.ConnectedUser.CurrentEmployee?.FullName ?? "GKS", 50);
            using (var connection = this.ConnectedUser.GetConnection())
            using (var command = new SqlCommand(
                "INSERT INTO General.STPARAMETER (name, value, owner_id, comment, last_modified_by, logging, last_modified_on)\n" +
                "SELECT @name, @value, @owner, @comment, @employee, 0, dbo.datenow()\n" +
                "WHERE NOT EXISTS (SELECT 1 FROM General.STPARAMETER WITH (UPDLOCK, HOLDLOCK) WHERE name = @name AND owner_id = @owner)", connection))
            {
                command.Parameters.AddWithValue("@name", ParameterName);
                command.Parameters.AddWithValue("@value", aValue);
                command.Parameters.AddWithValue("@owner", aClubId);
                command.Parameters.AddWithValue("@comment", Comment);
                command.Parameters.AddWithValue("@employee", employee);
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (SqlException noDuplicate) when (noDuplicate.Number == 2627 || noDuplicate.Number == 2601)
                {
                    // A concurrent creation stored its value first.
                }
            }
        }
    }

    // One establishment's journal keys.
    public sealed class GksJournalKeySet
    {
        public GksJournalKeySet(string aCurrentKeyId, IReadOnlyDictionary<string, byte[]> aKeys)
        {
            this.CurrentKeyId = aCurrentKeyId;
            this.Keys = aKeys;
        }

        public string CurrentKeyId { get; }

        public IReadOnlyDictionary<string, byte[]> Keys { get; }

        /// <summary>
        /// Throws KeyNotFoundException if CurrentKeyId is not in Keys; sets built by Parse always
        /// contain their current version.
        /// </summary>
        public byte[] CurrentKey { get { return this.Keys[this.CurrentKeyId]; } }

        public IReadOnlyDictionary<string, byte[]> PreviousKeys
        {
            // Builds a new dictionary on every get, leaving out only the current version.
            get { return this.Keys.Where(k => k.Key != this.CurrentKeyId).ToDictionary(k => k.Key, k => k.Value); }
        }
    }
}
