/*
 * Loads every sales config row into one table and mirrors its non-deleted rows as ConfigItem
 * objects in the base Items list, guarded by Lock. AddNew and Delete change only the table and
 * list in memory. The Source helpers normalize the description, change the row and write the whole
 * table through the adapter at once. TitleKey and SubtitleKey pick translation keys from
 * ScreenType.
 */
using System;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{  
    /// <summary>
    /// Get all lookup Sales config items
    /// </summary>
    public class ConfigItems : BaseEnumerable<ConfigItem>
    {
        /// <summary>
        /// Backing table for Items: every change here must be mirrored in Items under Lock, as
        /// Delete and AddNew do, or the two drift apart.
        /// </summary>
        private STCONFIGDataTable mConfigs;

        protected override string TitleKey
        {
            get
            {
                switch (this.ScreenType)
                {
                    case ConfigItemType.ReasonNotSignIn: return "lblSalesReasonNotSignIn";
                    case ConfigItemType.ReasonNotProlong: return "lblSalesReasonNotProlong";
                    case ConfigItemType.MethodOfExit: return "lblSalesExitMethod";
                    case ConfigItemType.ReasonForExit: return "lblSalesReasonSignOut";
                    case ConfigItemType.CallScriptSales: return "lblSalesCallScript";
                    case ConfigItemType.CallScriptSignOut: return "lblSalesExits";
                    // Source and any type not listed above fall back to the sources key.
                    default: return "lblSalesSources";
                }
            }
        }

        protected override string SubtitleKey
        {
            get
            {
                switch (this.ScreenType)
                {
                    case ConfigItemType.ReasonNotSignIn: return "lblAddEditSalesReasonNotSignIn";
                    case ConfigItemType.ReasonNotProlong: return "lblAddEditSalesReasonNotProlong";
                    case ConfigItemType.MethodOfExit: return "lblAddEditSalesExitMethod";
                    case ConfigItemType.ReasonForExit: return "lblAddEditSalesReasonSignOut";
                    case ConfigItemType.CallScriptSales: return "lblAddEditSalesCallScript";
                    case ConfigItemType.CallScriptSignOut: return "lblAddEditSalesExitCallScript";
                    default: return "lblAddEditSalesSources";
                }
            }
        }

        /// <summary>
        /// Only chooses the title and subtitle keys; it does not filter which items are loaded.
        /// </summary>
        public ConfigItemType ScreenType { get; set; } = ConfigItemType.Source;

        public ConfigItems(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            this.Refresh();
        }
        /// <summary>
        /// Replaces the table with a fresh fill of all rows, which discards unsaved in-memory
        /// additions or deletions, then rebuilds Items from it.
        /// </summary>
        public void Refresh()
        {
            this.mConfigs = new STCONFIGDataTable();
            using (var lAdapter = TableAdapters.SalesConfigTableAdapter) {
                lAdapter.Fill(this.mConfigs);
                ResetList();
            }
        }
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STCONFIGRow lRow in mConfigs.Rows)
                {
                    // Rows marked deleted stay in the table until saved, so they are skipped here
                    // to keep Items free of them.
                    if (lRow.RowState != DataRowState.Deleted)
                        Items.Add(new ConfigItem(ConnectedUser, lRow));
                }
            }
        }
        public DataTable GetData(bool aWithBlank = false)
        {
            return this.mConfigs;
        }
        public bool HasItemsOfType(ConfigItemType aConfigType)
        {
            // Enumerates the ConfigItem list, not the table, so items added through AddNew count
            // as well.
            foreach (ConfigItem lItem in this)
            {
                if (lItem.ConfigType == aConfigType)
                    return true;
            }
            return false;
        }
        public bool Contains(int aId)
        {
            // Looks up the table by key rather than searching Items.
            return this.mConfigs.FindByconfig_id(aId) != null;
        }

        public void Update() { }
       
        public bool Delete(int aId)
        {
            // An unknown id returns false and leaves both collections untouched.
            STCONFIGRow lRow = this.mConfigs.FindByconfig_id(aId);
            if (lRow == null) return false;
            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            // The row is only marked deleted; the database changes when a later adapter update
            // sends the table, such as the one in GetOrAddSource, RenameSource or DeleteSource.
            lRow.Delete();
            return true;
        }

        public ConfigItem AddNew()
        {
            // Adds a blank row with config type 0 to the table and to Items without writing it to
            // the database.
            STCONFIGRow lNewRow = mConfigs.NewSTCONFIGRow();
            lNewRow.created_by = string.Empty;
            lNewRow.config_type = 0;
            lNewRow.created_on = ConnectedUser.Now;
            lNewRow.description = string.Empty;
            this.mConfigs.Rows.Add(lNewRow);
            ConfigItem lConfigItem = new ConfigItem(ConnectedUser, lNewRow);
            lock (Lock)
            {
                Items.Add(lConfigItem);
            }
            return lConfigItem;
        }

        public ConfigItem FindSource(string aDescription)
        {
            string lNeedle = NormalizeForMatch(aDescription);
            // Null, empty or whitespace-only input never matches any item.
            if (lNeedle.Length == 0) return null;
            foreach (ConfigItem lItem in this)
            {
                // Both sides are normalized and compared ignoring case, so " Web   Site " finds an
                // item described "web site". Only items whose type is Source are considered.
                if (lItem.ConfigType == ConfigItemType.Source &&
                    string.Equals(NormalizeForMatch(lItem.Description), lNeedle, StringComparison.OrdinalIgnoreCase))
                    return lItem;
            }
            return null;
        }

        public ConfigItem GetOrAddSource(string aDescription, string aCreatedBy = "")
        {
            ConfigItem lExisting = FindSource(aDescription);
            if (lExisting != null) return lExisting;
            // The lookup above used the full normalized text, but the stored text is then cut to
            // 50 characters, so a 60-character input is saved as its first 50.
            string lDescription = NormalizeForMatch(aDescription);
            if (lDescription.Length == 0) return null;
            if (lDescription.Length > 50) lDescription = lDescription.Substring(0, 50);

            STCONFIGRow lRow;
            lock (Lock)
            {
                lRow = mConfigs.NewSTCONFIGRow();
                lRow.description = lDescription;
                lRow.config_type = 1;
                lRow.active = true;
                lRow.created_by = aCreatedBy ?? string.Empty;
                lRow.created_on = ConnectedUser.Now;
                // The row goes into the table before the write below, so the adapter inserts it.
                mConfigs.Rows.Add(lRow);
            }
            using (var lAdapter = TableAdapters.SalesConfigTableAdapter)
            {
                // Update sends every pending change in the table, including earlier AddNew or
                // Delete calls, not only this row.
                lAdapter.Update(mConfigs);
                // The item is wrapped and added to Items only after the write has returned.
                ConfigItem lItem = new ConfigItem(ConnectedUser, lRow);
                lock (Lock)
                {
                    Items.Add(lItem);
                }
                return lItem;
            }
        }

        public ConfigItem RenameSource(int aId, string aDescription)
        {
            STCONFIGRow lRow = mConfigs.FindByconfig_id(aId);
            // Returns null for unknown ids and for rows whose type is not Source, so other config
            // types cannot be renamed here.
            if (lRow == null || lRow.config_type != (int)ConfigItemType.Source) return null;
            string lDescription = NormalizeForMatch(aDescription);
            if (lDescription.Length == 0) return null;
            if (lDescription.Length > 50) lDescription = lDescription.Substring(0, 50);
            lRow.description = lDescription;
            using (var lAdapter = TableAdapters.SalesConfigTableAdapter)
            {
                lAdapter.Update(mConfigs);
                lock (Lock)
                {
                    // Returns the ConfigItem already in Items for this id rather than a new
                    // object, or null if there is none.
                    return Items.Find(x => x.Id == aId);
                }
            }
        }

        public bool DeleteSource(int aId)
        {
            STCONFIGRow lRow = mConfigs.FindByconfig_id(aId);
            // Uses the same guard as RenameSource: only Source rows can be deleted here, otherwise
            // it returns false and nothing changes.
            if (lRow == null || lRow.config_type != (int)ConfigItemType.Source) return false;
            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            // Removes the item from Items first, then marks the row deleted so the adapter update
            // below deletes it in the database.
            lRow.Delete();
            using (var lAdapter = TableAdapters.SalesConfigTableAdapter)
            {
                lAdapter.Update(mConfigs);
                return true;
            }
        }

        /// <summary>
        /// Trims and collapses inner whitespace so blank variations map onto one row.
        /// </summary>
        private static string NormalizeForMatch(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return string.Empty;
            // A null separator array splits on any whitespace, empty pieces are dropped, and the
            // rest are joined with single spaces, so "  a \t b " becomes "a b".
            return string.Join(" ", value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        } 
    }
}
