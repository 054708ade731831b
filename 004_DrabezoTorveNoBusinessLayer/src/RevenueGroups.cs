/*
 * Keeps a table of revenue-group rows alongside a list of RevenueGroup wrappers, and defines the
 * JSON settings for a revenue-journal export. RevenueGroups either loads the table through the
 * adapter or takes one passed in, then rebuilds Items from every non-deleted row under Lock. Rows
 * are edited in memory until Update saves the whole table and rebuilds the list.
 * RevenueLedgerSettings holds the accounts shared by all packages, and For merges a package's
 * saved journal codes and VAT codes over the built-in Defaults. RevenueLedgerPackageSettings then
 * looks VAT codes up by a normalized rate key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class RevenueGroups : BaseEntities<RevenueGroup>
    {
        /// <summary>
        /// The backing table for the whole collection; each RevenueGroup in Items wraps one of its
        /// rows, so edits made through an item change this table.
        /// </summary>
        private DLPos.STREVENUEDataTable _data;

        protected override string TitleKey { get { return "lblRevenueGroups"; } }
        protected override string SubtitleKey { get { return "lblAddEditRevenueGroups"; } }
        public override bool HasOwnerId { get { return true; } }

        public RevenueGroups(ConnectedUser aConnectedUser)
            : base(aConnectedUser)
        {
            Refresh();
        }

        public RevenueGroups(ConnectedUser aConnectedUser, ref DLPos.STREVENUEDataTable data)
            : base(aConnectedUser)
        {
            // The caller's table is used as given rather than reloaded, so this collection and the
            // caller work on the same rows.
            _data = data;
            BuildItems();
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            // With aWithBlank, a copy of the table gets a placeholder row at position 0 with id 0,
            // so the shared table never holds it; otherwise the live table itself is returned.
            if (aWithBlank)
            {
                DLPos.STREVENUEDataTable dt = (DLPos.STREVENUEDataTable)_data.Copy();
                DLPos.STREVENUERow row = dt.NewSTREVENUERow();
                row.description = string.Empty;
                row.revenue_id = 0;
                row.revenue_type = 1;
                row.sequence_no = 0;
                row.active = false;
                row.owner_id = 0;
                dt.Rows.InsertAt(row, 0);
                return dt;
            }
            return _data;
        }

        public override void Refresh()
        {
            using (STREVENUETableAdapter ta = TableAdapters.RevenueGroupTableAdapter)
            {
                // Replaces the table with freshly loaded data, discarding unsaved edits, then
                // rebuilds Items to wrap the new rows.
                _data = ta.GetData();
                BuildItems();
            }
        }

        private void BuildItems()
        {
            // Items is cleared and refilled while holding Lock, so List, which copies under the
            // same lock, never sees a half-built list.
            lock (Lock)
            {
                Items.Clear();
                foreach (DLPos.STREVENUERow item in _data.Rows)
                {
                    // Rows marked deleted stay in the table until Update saves them, so they are
                    // skipped here.
                    if (item.RowState != DataRowState.Deleted)
                        Items.Add(new RevenueGroup(ConnectedUser, item));
                }
            }
        }

        public override RevenueGroup AddNew()
        {
            DLPos.STREVENUERow newRow = _data.NewSTREVENUERow();
            newRow.description = string.Empty;
            newRow.active = true;
            newRow.sequence_no = 1;
            newRow.revenue_type = 0;
            newRow.owner_id = 0;
            // The new row ends one above the highest sequence number among non-deleted rows, e.g.
            // existing 1, 4 and 2 step it 1→2→5→5, giving 5; with no rows it stays 1.
            foreach (DLPos.STREVENUERow row in _data)
                if (row.RowState != DataRowState.Deleted && newRow.sequence_no <= row.sequence_no)
                    newRow.sequence_no = row.sequence_no + 1;
            // The row enters the table in Added state and reaches the database only when Update is
            // called.
            _data.Rows.Add(newRow);
            RevenueGroup item = new RevenueGroup(ConnectedUser, newRow);
            lock (Lock)
            {
                Items.Add(item);
            }
            return item;
        }

        public override bool Delete(int id)
        {
            // Ids of zero or below skip the in-use check and go straight to the row lookup.
            if (id > 0)
            {
                RevenueGroup g = FindById(id);
                // A group that IsInUse reports as used, including id 1, is kept and false is
                // returned.
                if (g != null && g.IsInUse()) return false;
            }

            DLPos.STREVENUERow row = _data.FindByrevenue_id(id);
            if (row == null) return false;

            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == id);
            }
            // For a saved row this marks it for deletion on the next Update, while a row added
            // since the last save is removed from the table at once.
            row.Delete();
            return true;
        }

        public override void Update()
        {
            using (STREVENUETableAdapter ta = TableAdapters.RevenueGroupTableAdapter)
            {
                // Sends every pending insert, change and delete in the table to the database, then
                // rebuilds Items so they wrap the current rows.
                ta.Update(_data);
                BuildItems();
            }
        }

        public List<RevenueGroup> List
        {
            get
            {
                lock (Lock)
                {
                    // Returns a copy taken under Lock, so callers can iterate it while the
                    // collection changes.
                    return Items.ToList();
                }
            }
        }
    }

    /// <summary>
    /// Configuration for the revenue-journal export to Exact / WinBooks / Yuki.
    /// Serialized as JSON, it holds:
    ///   - the common part shared by every package (customer code/account, suspense account,
    ///     invoiced account, per-pay-mean account numbers), plus
    ///   - a per-package part (selected by <see cref="RevenueLedgerSettings.For"/>) for the journal
    ///     codes of the selected accounting package and the VAT code per rate.
    /// </summary>
    public class RevenueLedgerSettings
    {
        /// <summary>Package keys.</summary>
        public const string PackageExact = "exact";
        public const string PackageYuki = "yuki";
        public const string PackageWinBooks = "winbooks";

        /// <summary>True when the given accounting package is a file-based ledger this feature supports.</summary>
        public static bool IsFilePackage(string aPackage)
        {
            // Matching ignores case, and null is treated as an empty key that matches no package.
            string key = (aPackage ?? string.Empty).ToLowerInvariant();
            return key == PackageExact || key == PackageYuki || key == PackageWinBooks;
        }

        public string CustomerCode { get; set; } = "999001";
        public string CustomerName { get; set; } = string.Empty;
        /// <summary>General-ledger account the customer is posted against.</summary>
        public string CustomerAccount { get; set; } = "400000";
        public string SuspenseAccount { get; set; } = "499000";
        public string InvoicedAccount { get; set; } = string.Empty;
        /// <summary>Pay_id (stringified int) -> general-ledger account number.</summary>
        public Dictionary<string, string> PayAccounts { get; set; } = new Dictionary<string, string>();
        /// <summary>Package key (exact/yuki/winbooks) -> package-specific part.</summary>
        public Dictionary<string, RevenueLedgerPackageSettings> Packages { get; set; } = new Dictionary<string, RevenueLedgerPackageSettings>();

        /// <summary>Account for the given Pay_id, or an empty string if none is configured.</summary>
        public string PayAccountFor(int aPayId)
        {
            string value;
            // Keys are the pay id as text, e.g. pay id 3 looks up "3"; the account found is
            // trimmed, and a null map, missing key or null value gives an empty string.
            return PayAccounts != null && PayAccounts.TryGetValue(aPayId.ToString(), out value) ? (value ?? string.Empty).Trim() : string.Empty;
        }

        /// <summary>Resolves the per-package settings for the given accounting package, falling back to built-in defaults.</summary>
        public RevenueLedgerPackageSettings For(string aPackage)
        {
            string key = (aPackage ?? string.Empty).ToLowerInvariant();
            // Starts from a fresh Defaults object, so overrides never alter the built-in values;
            // Packages is searched with the lowercased key, so an entry saved under capitals is
            // not found.
            RevenueLedgerPackageSettings result = Defaults(key);
            RevenueLedgerPackageSettings configured;
            if (Packages != null && Packages.TryGetValue(key, out configured) && configured != null)
            {
                // A blank saved journal keeps the default, whereas every saved VAT code replaces
                // or adds its rate even when empty; e.g. exact with SalesJournal " 71 " and
                // VatCodes {"12":"2"} gives "71", "90" and a 12% code of "2".
                if (!string.IsNullOrWhiteSpace(configured.SalesJournal)) result.SalesJournal = configured.SalesJournal.Trim();
                if (!string.IsNullOrWhiteSpace(configured.MemorialJournal)) result.MemorialJournal = configured.MemorialJournal.Trim();
                if (configured.VatCodes != null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, string> pair in configured.VatCodes)
                        result.VatCodes[pair.Key] = (pair.Value ?? string.Empty).Trim();
                }
            }
            return result;
        }

        /// <summary>Built-in starting values per package.</summary>
        public static RevenueLedgerPackageSettings Defaults(string aPackage)
        {
            // Unknown or null package keys get an empty settings object with no journals and no
            // VAT codes.
            switch ((aPackage ?? string.Empty).ToLowerInvariant())
            {
                case PackageExact:
                    return new RevenueLedgerPackageSettings
                    {
                        SalesJournal = "70",
                        MemorialJournal = "90",
                        VatCodes = new Dictionary<string, string> { { "0", "0" }, { "6", "1" }, { "12", "" }, { "21", "3" } }
                    };
                case PackageWinBooks:
                    return new RevenueLedgerPackageSettings
                    {
                        SalesJournal = "VKP",
                        MemorialJournal = "DIV",
                        VatCodes = new Dictionary<string, string> { { "0", "0" }, { "6", "6" }, { "12", "12" }, { "21", "21" } }
                    };
                case PackageYuki:
                    return new RevenueLedgerPackageSettings
                    {
                        SalesJournal = string.Empty,
                        MemorialJournal = string.Empty,
                        VatCodes = new Dictionary<string, string> { { "0", "" }, { "6", "2" }, { "12", "" }, { "21", "1" } }
                    };
                default:
                    return new RevenueLedgerPackageSettings();
            }
        }

        // ---------------------------------------------------------------
        // persistence helpers
        // ---------------------------------------------------------------
        public string ToJson() { return Newtonsoft.Json.JsonConvert.SerializeObject(this); }

        public static RevenueLedgerSettings FromJson(string aJson)
        {
            // Blank input, JSON that parses to null, and any exception while parsing all yield a
            // new settings object with its initial values.
            if (string.IsNullOrWhiteSpace(aJson)) return new RevenueLedgerSettings();
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<RevenueLedgerSettings>(aJson) ?? new RevenueLedgerSettings();
            }
            catch
            {
                return new RevenueLedgerSettings();
            }
        }
    }

    /// <summary>Journal codes and per-rate VAT codes, scoped to one accounting package.</summary>
    public class RevenueLedgerPackageSettings
    {
        public string SalesJournal { get; set; } = string.Empty;
        public string MemorialJournal { get; set; } = string.Empty;
        /// <summary>VAT% as stringified key -> VAT-code token written in the export.</summary>
        public Dictionary<string, string> VatCodes { get; set; } = new Dictionary<string, string>();

        /// <summary>Canonical dictionary key for a given VAT percentage value (so 21.0 and "21" line up).</summary>
        public static string RateKey(decimal aRate) { return aRate.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>
        /// The rate is formatted with at most two decimals and no trailing zeros, so 21.00m looks
        /// up "21" and 5.5m looks up "5.5"; a missing key or null value gives an empty string.
        /// </summary>
        public string VatCodeFor(decimal aRate)
        {
            string value;
            return VatCodes != null && VatCodes.TryGetValue(RateKey(aRate), out value) ? (value ?? string.Empty).Trim() : string.Empty;
        }
    }
}
