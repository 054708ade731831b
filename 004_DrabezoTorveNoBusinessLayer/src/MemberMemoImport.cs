using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Imports a member's dated notes out of a legacy memo. The memo holds the notes one after
    /// the other:
    ///
    ///     !10/11/2024 - Ingeplant voor corona
    ///     10/5/2022 - Betaling blijft uitstaan.
    ///     LV 1/9/2021: Informatie per mail verstuurd
    ///
    /// Each note starts on its own line with a date (DMY, always), optionally with the initials
    /// of whoever wrote it. A leading '!' marks the note as pinned.
    ///
    /// Every note is imported as its own record in Member.STMEMBERFILE carrying its own date and
    /// its own author. What has been imported is remembered by a hash per note, so a memo can be
    /// imported again without doubling its notes.
    /// </summary>
    public class MemberMemoImport : BusinessObject
    {
        public MemberMemoImport(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>Date portion of a note stamp - DMY, always.</summary>
        private const string DatePart = @"\d{1,2}[/.\-]\d{1,2}[/.\-](?:\d{4}|\d{2})(?!\d)";

        /// <summary>
        /// A new note starts with a line that begins with a date - optionally pinned (!) and with the
        /// author's initials in front or behind it - followed by a colon, a dash or just whitespace and
        /// the note text:
        ///
        ///     !3-1-2020 - ...
        ///     LV 1/9/2021: Informatie per mail verstuurd
        ///     10/5/2022 - Betaling blijft uitstaan.
        ///
        /// Everything else is a continuation of the note above it. Anchored at the start of the line so
        /// a date in the middle of a text never starts a note.
        /// </summary>
        private static readonly Regex StampRx = new Regex(
            @"^[ \t]*(?<pin>!)?[ \t]*" +
            @"(?:(?<lead>[A-Z]{2,4})[ \t]+)?" +
            @"(?<date>" + DatePart + @")" +
            @"(?:[ \t]+(?<time>[0-2]?\d:[0-5]\d)(?::[0-5]\d)?(?!\d))?" +
            // Initials may also follow the date, between dashes.
            @"(?:[ \t]*-[ \t]*(?<ini>[A-Za-z][A-Za-z.]{0,4})[ \t]*-)?" +
            @"[ \t]*[:\-]?[ \t]*",
            RegexOptions.Compiled);

        /// <summary>The date stored for a note that has no date of its own.</summary>
        public static readonly DateTime NoDate = new DateTime(1900, 01, 01);

        /// <summary>Whether a note's date is a placeholder (no date was written) rather than a real one.</summary>
        public static bool IsNoDate(DateTime aDate) => aDate.Year <= 1900;

        /// <summary>
        /// Splits a legacy memo into the notes it was written as.
        /// </summary>
        public static List<MemoImportEntry> Parse(string aMemo)
        {
            // Each note found is returned with its date, author, pin flag, text and hash; an empty
            // or blank memo gives an empty list.
            var lEntries = new List<MemoImportEntry>();
            // All line endings are made '\n' so a memo saved with CRLF, CR or LF splits into the
            // same lines.
            string lMemo = (aMemo ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');
            if (lMemo.Trim().Length == 0)
            {
                return lEntries;
            }

            MemoImportEntry lCurrent = null;
            var lLines = new List<string>();

            // Closes the note being gathered: its lines are trimmed, blank ones dropped and the
            // rest joined with CRLF. A note left with no text is dropped, so a bare stamp line
            // never becomes a record.
            void Flush()
            {
                if (lCurrent == null)
                {
                    return;
                }

                lCurrent.Text = string.Join("\r\n", lLines.Select(m => m.Trim()).Where(o => o.Length > 0));
                if (lCurrent.Text.Length > 0)
                {
                    // The hash is made from the date and the folded text only, so a change of pin,
                    // author or spacing gives the same hash and is not imported again.
                    lCurrent.Hash = HashOf(lCurrent.Date, lCurrent.Text);
                    lEntries.Add(lCurrent);
                }
                lLines.Clear();
            }

            foreach (string lLine in lMemo.Split('\n'))
            {
                Match lMatch = StampRx.Match(lLine);
                // A line that looks like a stamp but holds no valid date, such as 31/2/2021 or a
                // year before 1950, is read as text of the note above.
                DateTime? lDate = lMatch.Success ? ParseDate(lMatch.Groups["date"].Value) : null;
                if (lDate != null)
                {
                    // A time behind the date belongs to the date.
                    if (lMatch.Groups["time"].Success && TimeSpan.TryParse(lMatch.Groups["time"].Value, out TimeSpan lTime)
                        && lTime < TimeSpan.FromDays(1))
                    {
                        // The time regex admits hours up to 29; the check against one day keeps
                        // 25:00 from moving the note to the next day.
                        lDate = ((DateTime)lDate).Add(lTime);
                    }
                    // The note before is closed only once this line is sure to start a new one.
                    Flush();
                    // Initials behind the date win over initials in front of it.
                    string lInitials = lMatch.Groups["ini"].Success ? lMatch.Groups["ini"].Value
                                     : lMatch.Groups["lead"].Success ? lMatch.Groups["lead"].Value
                                     : string.Empty;
                    lCurrent = new MemoImportEntry
                    {
                        Date = lDate,
                        Author = lInitials.Trim('.').ToUpperInvariant(),
                        Pinned = lMatch.Groups["pin"].Success,
                    };
                    // The stamp itself is not part of the note.
                    lLines.Add(lLine.Substring(lMatch.Index + lMatch.Length));
                }
                else
                {
                    // Text before any stamp still is a note of its own - a pure text memo comes out as one.
                    if (lCurrent == null)
                    {
                        // This note has a null Date and is stored with the 1900 date.
                        lCurrent = new MemoImportEntry();
                    }
                    lLines.Add(lLine);
                }
            }
            Flush();

            return lEntries;
        }

        /// <summary>
        /// Imports a member's legacy memo as notes of his own.
        /// </summary>
        /// <param name="aMemberId">The member the memo belongs to.</param>
        /// <param name="aMemo">The memo as it was stored in the legacy application.</param>
        /// <returns>The number of notes that were brought in - 0 when everything was there already.</returns>
        public int Import(int aMemberId, string aMemo)
        {
            // A member id of 0 or less or a blank memo imports nothing and opens no connection.
            if (aMemberId <= 0 || string.IsNullOrWhiteSpace(aMemo))
            {
                return 0;
            }

            List<MemoImportEntry> lEntries = Parse(aMemo);
            if (lEntries.Count == 0)
            {
                return 0;
            }

            int lImported = 0;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlTransaction lTransaction = lConnection.BeginTransaction())
            {
                // The hashes that were already brought in.
                var lDone = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // UPDLOCK and HOLDLOCK keep this member's import rows locked until commit, so a
                // second import of the same memo running at once waits and then sees these hashes
                // instead of inserting the notes twice.
                using (SqlCommand lCommand = new SqlCommand("SELECT entry_hash FROM Member.STMEMBERMEMOIMPORT WITH (UPDLOCK, HOLDLOCK) WHERE member_id = @member_id", lConnection, lTransaction))
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lDone.Add(lReader.GetString(0).Trim());
                        }
                    }
                }
                // Two notes with the same date and the same folded text in one memo give one
                // record.
                List<MemoImportEntry> lTodo = lEntries.Where(e => !lDone.Contains(e.Hash)).GroupBy(e => e.Hash).Select(g => g.First()).ToList();
                if (lTodo.Count == 0)
                {
                    // Commits even with nothing to do, to release the locks taken above.
                    lTransaction.Commit();
                    return 0;
                }

                // The text of every note that is on record already. A note whose text - compared
                // with whitespace folded and case ignored - is already on record is not brought in
                // a second time.
                var lText = new HashSet<string>(StringComparer.Ordinal);
                using (SqlCommand lCommand = new SqlCommand("SELECT ISNULL(file_text, '') FROM Member.STMEMBERFILE WHERE member_id = @member_id", lConnection, lTransaction))
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lText.Add(Fold(lReader.GetString(0)));
                        }
                    }
                }

                foreach (MemoImportEntry lEntry in lTodo)
                {
                    object lFileId = DBNull.Value;
                    // Adding the folded text here also stops a later note in this run with the
                    // same text but another date from being inserted again.
                    if (lText.Add(Fold(lEntry.Text)))
                    {
                        // A pinned note is stored as not read yet.
                        using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Member.STMEMBERFILE (member_id, file_text, created_on, file_read, created_by, file_type, read_only)
OUTPUT inserted.file_sequence_no
VALUES (@member_id, @text, @created_on, @read, @by, 0, 0)", lConnection, lTransaction))
                        {
                            lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                            lCommand.Parameters.AddWithValue("@text", lEntry.Text);
                            // No date is stored as the 1900 date.
                            lCommand.Parameters.AddWithValue("@created_on", lEntry.Date ?? NoDate);
                            lCommand.Parameters.AddWithValue("@read", !lEntry.Pinned);
                            lCommand.Parameters.AddWithValue("@by", Truncate(lEntry.Author, 50));
                            // Returns the new file_sequence_no, linking the import row to its
                            // note.
                            lFileId = lCommand.ExecuteScalar();
                            lImported++;
                        }
                    }

                    // The hash is recorded even when the text was on record already, with a NULL
                    // file id, so the note is skipped outright next time.
                    using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Member.STMEMBERMEMOIMPORT (member_id, entry_hash, file_sequence_no, imported_on)
VALUES (@member_id, @hash, @file_id, @now)", lConnection, lTransaction))
                    {
                        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                        lCommand.Parameters.AddWithValue("@hash", lEntry.Hash);
                        lCommand.Parameters.AddWithValue("@file_id", lFileId);
                        lCommand.Parameters.AddWithValue("@now", Now);
                        lCommand.ExecuteNonQuery();
                    }
                }
                lTransaction.Commit();
            }
            return lImported;
        }

        /// <summary>Trims, folds whitespace and lower-cases, so line endings and spacing do not
        /// make two notes differ.</summary>
        private static string Fold(string aText) => Regex.Replace((aText ?? string.Empty).Trim(), @"\s+", " ").ToLowerInvariant();

        /// <summary>
        /// Example: 10/5/2022 with "Betaling blijft uitstaan." gives the key "20220510|betaling
        /// blijft uitstaan." and a 40-character upper-case hex SHA-1 of its UTF-8 bytes.
        /// </summary>
        private static string HashOf(DateTime? aDate, string aText)
        {
            // Only the day enters the key, so a time added to the date does not change the hash.
            string lKey = (aDate == null ? "-" : ((DateTime)aDate).ToString("yyyyMMdd")) + "|" + Fold(aText);
            using (SHA1 lSha = SHA1.Create())
            {
                byte[] lBytes = lSha.ComputeHash(Encoding.UTF8.GetBytes(lKey));
                return BitConverter.ToString(lBytes).Replace("-", "");
            }
        }

        private static DateTime? ParseDate(string aRaw)
        {
            string[] lPart = aRaw.Split('/', '-', '.');
            if (lPart.Length != 3 || !int.TryParse(lPart[0], out int lDay)
                                  || !int.TryParse(lPart[1], out int lMonth)
                                  || !int.TryParse(lPart[2], out int lYear))
            {
                return null;
            }
            // Two-digit years: 70 and up are 19xx, the rest 20xx.
            if (lYear < 100)
            {
                // Example: "1/9/21" gives 2021 and "1/9/85" gives 1985.
                lYear += lYear >= 70 ? 1900 : 2000;
            }
            // Checking DaysInMonth first keeps an invalid date such as 30/2 from making the
            // DateTime constructor throw.
            if (lYear < 1950 || lMonth < 1 || lMonth > 12 || lDay < 1 || lDay > DateTime.DaysInMonth(lYear, lMonth))
            {
                return null;
            }
            return new DateTime(lYear, lMonth, lDay);
        }
    }
}
