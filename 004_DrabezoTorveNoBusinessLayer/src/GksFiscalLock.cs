using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    //
    // GKS: the fiscal lock. From the moment stored in parameter gks_fdm_since (club time),
    // or from the first non-training entry in the establishment's Pos.STFISCALEVENT
    // journal, sales of that establishment can no longer be changed or deleted.
    //
    public class GksFiscalLock : BusinessObject
    {
        // The lock moment of one establishment, written 'yyyy-MM-ddTHH:mm:ss'.
        public const string ParameterName = "gks_fdm_since";

        /// <summary>
        /// Invariant culture and this fixed pattern keep the stored text readable by the ISO 8601
        /// style 126 used in the lock queries.
        /// </summary>
        private const string SinceFormat = "yyyy-MM-dd'T'HH:mm:ss";
        private const string Comment = "GKS: vanaf dit moment (clubtijd) werkt deze vestiging met een FDM; kassaverkopen worden niet meer gewist of gewijzigd. Nooit wijzigen.";

        // The lock stored per establishment (owner_id) in STPARAMETER.
        private const string ParameterSinceSql = "SELECT owner_id, TRY_CONVERT(datetime, LTRIM(RTRIM(value)), 126) AS since FROM General.STPARAMETER WHERE name = 'gks_fdm_since' AND LTRIM(RTRIM(ISNULL(value, ''))) <> ''";

        // The first non-training entry of each establishment's fiscal journal.
        private const string JournalSinceSql = "SELECT owner_id, MIN(TRY_CONVERT(datetime, LEFT(prepared_at, 19), 126)) AS since FROM Pos.STFISCALEVENT WHERE is_training = 0 GROUP BY owner_id";

        // Whether this database has Pos.STFISCALEVENT; checked once per instance.
        private bool? mHasJournal;

        public GksFiscalLock(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        // The fiscal lock of every establishment that has one, computed in the database.
        // An establishment with an unreadable lock value gets NULL, which the callers treat
        // as locked from the start.
        private string SinceSql()
        {
            // The table check runs once per instance, so a journal table created later is only
            // seen by a new instance.
            if (mHasJournal == null)
                using (var connection = this.ConnectedUser.GetConnection())
                using (var command = new SqlCommand("SELECT CASE WHEN OBJECT_ID('Pos.STFISCALEVENT', 'U') IS NULL THEN 0 ELSE 1 END", connection))
                    mHasJournal = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture) == 1;

            string journalSince = mHasJournal.Value
                ? ParameterSinceSql + " UNION ALL " + JournalSinceSql
                : ParameterSinceSql;
            // If any source of an establishment yields NULL, the whole lock is NULL and so locked
            // from the start; otherwise the earliest moment wins. For example, a parameter of
            // 2024-03-01 and a first journal entry of 2024-02-20 give 2024-02-20.
            return "SELECT owner_id, CASE WHEN MAX(CASE WHEN since IS NULL THEN 1 ELSE 0 END) = 1 THEN NULL" +
                " ELSE MIN(since) END AS since FROM (" + journalSince + ") s GROUP BY owner_id";
        }

        // The fiscal lock of one establishment; null when it has none, DateTime.MinValue when
        // its lock value cannot be read.
        public DateTime? Since(int aClubId)
        {
            using (var connection = this.ConnectedUser.GetConnection())
                using (var command = new SqlCommand("SELECT g.since FROM (" + SinceSql() + ") g WHERE g.owner_id = @owner", connection))
                {
                    command.Parameters.AddWithValue("@owner", aClubId);
                    var value = command.ExecuteScalar();
                    // A NULL column arrives as DBNull, not null, and becomes DateTime.MinValue so
                    // that an unreadable lock still counts as enabled. Only a missing row gives
                    // null.
                    return value is DateTime ? (DateTime?)value : (value == null ? (DateTime?)null : DateTime.MinValue);
                }
        }

        public bool IsEnabled(int aClubId)
        {
            return (this.Since(aClubId) != null);
        }

        // Create the lock of an establishment, now, in club time. An existing lock is kept.
        public DateTime Enable(int aClubId)
        {
            if (aClubId <= 0)
            {
                throw new ArgumentOutOfRangeException("aClubId", "Working with an FDM is set per establishment.");
            }
            // An existing lock is returned unchanged, so enabling twice never moves the lock
            // moment.
            var since = this.Since(aClubId);
            if (since != null)
            {
                return (DateTime)since;
            }
            // The VAT check runs only when a new lock is about to be created, never for one that
            // already exists.
            var vat = NormalizeVat(new Club(this.ConnectedUser, aClubId).CompanyNumber);
            // Only establishments with a valid Belgian VAT number can work with an FDM.
            if (!ClubUtilities.IsValidBelgianVat(vat))
            {
                throw new BLException(ReturnCodes.Error, this.Tx("msgGksNeedsValidVat", "Werken met een FDM kan alleen met een geldig Belgisch btw-nummer van de vestiging (nu: {0}).", vat.Length == 0 ? "-" : vat));
            }
            var now = this.ConnectedUser.Now;
            // Whole seconds only, so the stored text round-trips exactly through the
            // 'yyyy-MM-ddTHH:mm:ss' format.
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            // The name is cut to 50 characters before it is stored in last_modified_by.
            var employee = Truncate(this.ConnectedUser.CurrentEmployee?.FullName ?? "GKS", 50);
            using (var connection = this.ConnectedUser.GetConnection())
            {
                // Fill a blank existing row, or insert one when there is none.
                using (var command = new SqlCommand(
                    "UPDATE General.STPARAMETER WITH (UPDLOCK, HOLDLOCK)\n" +
                    "   SET value = @value, comment = @comment, last_modified_by = @employee, last_modified_on = dbo.datenow(), logging = 1\n" +
                    " WHERE name = @name AND owner_id = @owner AND LTRIM(RTRIM(ISNULL(value, ''))) = '';\n" +
                    "IF @@ROWCOUNT = 0 AND NOT EXISTS (SELECT 1 FROM General.STPARAMETER WITH (UPDLOCK, HOLDLOCK) WHERE name = @name AND owner_id = @owner)\n" +
                    "    INSERT INTO General.STPARAMETER (name, value, owner_id, comment, last_modified_by, logging, last_modified_on)\n" +
                    "    VALUES (@name, @value, @owner, @comment, @employee, 1, dbo.datenow());", connection))
                {
                    command.Parameters.AddWithValue("@name", ParameterName);
                    command.Parameters.AddWithValue("@value", now.ToString(SinceFormat, CultureInfo.InvariantCulture));
                    command.Parameters.AddWithValue("@owner", aClubId);
                    command.Parameters.AddWithValue("@comment", Comment);
                    command.Parameters.AddWithValue("@employee", employee);
                    try
                    {
                        // The UPDLOCK, HOLDLOCK hints keep the existence check and the insert
                        // together, so two concurrent enables for one establishment cannot both
                        // insert.
                        command.ExecuteNonQuery();
                    }
                    catch (SqlException noDuplicate) when (noDuplicate.Number == 2627 || noDuplicate.Number == 2601)
                    {
                        // A concurrent enable stored its lock first: that one is in force.
                    }
                }
            }
            // The lock is read back rather than taken from now, because a concurrent enable may
            // have stored an earlier moment.
            since = this.Since(aClubId);
            if (since == null)
            {
                throw new InvalidOperationException(string.Format("The parameter {0} of establishment {1} was not stored.", ParameterName, aClubId));
            }
            return (DateTime)since;
        }

        // Refuse any write of a sale line booked from the establishment's fiscal lock on.
        public void ThrowIfSaleLineLocked(int aPosSequenceId)
        {
            ThrowIfAnySaleLine("p.pos_sequence_id = @id", new ValueTuple<string, object>("@id", aPosSequenceId));
        }

        // Refuse a write of a bill that holds a locked sale line or was created from the
        // lock on.
        public void ThrowIfBillLocked(int aBillId)
        {
            if (aBillId <= 0)
            {
                // A bill id of zero or less is never checked and is always let through.
                return;
            }

            ThrowIfAnySaleLine("p.bill_id = @bill", new ValueTuple<string, object>("@bill", aBillId));
            // A bill created from the lock on is refused even when it has no sale lines yet.
            ThrowIf("SELECT TOP (1) 1 FROM Pos.STBILL b JOIN (" + SinceSql() + ") g ON g.owner_id = b.owner_id\nWHERE b.bill_id = @bill AND (g.since IS NULL OR b.created_on >= g.since)", new ValueTuple<string, object>("@bill", aBillId));
        }

        // Refuse a change of the sales of a calendar item when any of them is locked.
        public void ThrowIfCalendarItemSalesLocked(int aCalendarItemId)
        {
            ThrowIfAnySaleLine(
                "p.set_sequence_no IN (SELECT set_sequence_no FROM Member.STMEMBERSET WHERE cal_id = @cal)",
                new ValueTuple<string, object>("@cal", aCalendarItemId));
        }

        // Refuse a change of subscription payments when any of their sale lines is locked.
        public void ThrowIfSubscriptionPaymentsLocked(IEnumerable<int> aPaySequences)
        {
            // A null argument counts as empty. Duplicates are removed so the IN list stays short.
            var sequences = (aPaySequences ?? Enumerable.Empty<int>()).Distinct().ToList();
            if (sequences.Count == 0)
            {
                return;
            }
            // The ids are ints written in invariant culture, so inlining them in the SQL yields
            // only digits and commas.
            ThrowIfAnySaleLine("p.sub_pay_sequence IN (" + string.Join(",", sequences.Select(s => s.ToString(CultureInfo.InvariantCulture))) + ")");
        }

        // A VAT number reduced to letters and digits, upper case, in the form BE0123456789
        // where it can be recognised as Belgian.
        public static string NormalizeVat(string aVat)
        {
            var vat = new string((aVat ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
            // Ten digits are taken as a Belgian number without its prefix. For example, 0123456789
            // becomes BE0123456789.
            if (vat.Length == 10 && vat.All(char.IsDigit))
            {
                vat = "BE" + vat;
            }
            else if (vat.Length == 11 && vat.StartsWith("BE", StringComparison.Ordinal) && vat.Skip(2).All(char.IsDigit))
            {
                // BE followed by nine digits gets the leading zero it lacks. For example,
                // BE123456789 becomes BE0123456789.
                vat = "BE0" + vat.Substring(2);
            }
            return vat;
        }

        private void ThrowIfAnySaleLine(string aWhere, params ValueTuple<string, object>[] aParameters)
        {
            // aWhere is inserted into the SQL as it stands, so callers must pass only fixed text
            // or values bound as parameters.
            ThrowIf("SELECT TOP (1) 1 FROM Member.STMEMBERPOS p JOIN (" + SinceSql() + ") g ON g.owner_id = p.owner_id\nWHERE " + aWhere + " AND (g.since IS NULL OR p.created_on >= g.since)", aParameters);
        }

        private void ThrowIf(string aSql, params ValueTuple<string, object>[] aParameters)
        {
            using (var connection = this.ConnectedUser.GetConnection())
            using (var command = new SqlCommand(aSql, connection))
            {
                foreach (var (name, value) in aParameters)
                {
                    command.Parameters.AddWithValue(name, value);
                }
                // Any row found means at least one locked sale; NULL in since also counts as
                // locked.
                if (command.ExecuteScalar() != null)
                {
                    throw new BLException(ReturnCodes.PosSaleFiscallyLocked, this.Tx(
                        "msgPosSaleFiscallyLocked",
                        "Deze verkoop is geregistreerd via de FDM (geregistreerd kassasysteem) en kan niet meer gewijzigd of verwijderd worden. Corrigeer met een tegenboeking."
                    ));
                }
            }
        }

        // The translation of aKey, or aFallback when there is none.
        private string Tx(string aKey, string aFallback, params object[] aArgs)
        {
            var text = this.Translate(aKey);
            // A translation that only echoes its key, in any case, counts as missing.
            if (string.IsNullOrEmpty(text) || string.Equals(text, aKey, StringComparison.OrdinalIgnoreCase))
            {
                text = aFallback;
            }
            if (aArgs.Length != 0)
            {
                // The fallback text is formatted too, so its placeholders must match aArgs.
                return string.Format(CultureInfo.CurrentCulture, text, aArgs);
            }
            return text;
        }
    }
}
