using System;
using System.Data;
using JetBrains.Annotations;
using System.Linq;
using System.Threading;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
	/// <summary>
	/// Cached list of all sub-config rows for every config; the wrappers in Items are rebuilt from
	/// the data table by Refresh.
	/// </summary>
	public class SubConfigItems : BaseEnumerable<SubConfigItem>
	{
		private readonly STSUBCONFIGDataTable _data;

		// Configuration type this collection represents (Source / ReasonNotSignIn / ...).
		public ConfigItemType ScreenType { get; set; } = ConfigItemType.Source;

		protected override string TitleKey
		{
			get
			{
				switch (ScreenType)
				{
					// Several reason types share one title key and differ only in their subtitle.
					case ConfigItemType.ReasonNotSignIn:    return "lblSalesSubReasons";
					case ConfigItemType.ReasonNotProlong:   return "lblSalesSubReasons";
					case ConfigItemType.MethodOfExit:       return "lblSalesExitMethod";
					case ConfigItemType.ReasonForExit:      return "lblSalesSubReasons";
					case ConfigItemType.CallScriptSales:    return "lblSalesCallScript";
					case ConfigItemType.CallScriptSignOut:  return "lblSalesExits";
					default:                                return "lblSalesSources";
				}
			}
		}

		protected override string SubtitleKey
		{
			get
			{
				switch (ScreenType)
				{
					case ConfigItemType.ReasonNotSignIn:    return "lblAddEditSalesReasonNotSignIn";
					case ConfigItemType.ReasonNotProlong:   return "lblAddEditSalesReasonNotProlong";
					case ConfigItemType.MethodOfExit:       return "lblAddEditSalesExitMethod";
					case ConfigItemType.ReasonForExit:      return "lblAddEditSalesReasonSignOut";
					case ConfigItemType.CallScriptSales:    return "lblAddEditSalesCallScript";
					case ConfigItemType.CallScriptSignOut:  return "lblAddEditSalesExitCallScript";
					default:                                return "lblAddEditSalesSources";
				}
			}
		}

		public STSUBCONFIGDataTable GetData => _data;

		public SubConfigItems([NotNull] ConnectedUser aConnectedUser) : base(aConnectedUser)
		{
			_data = new STSUBCONFIGDataTable();
			using (STSUBCONFIGTableAdapter tSubConfigAdapter = TableAdapters.SalesSubConfigTableAdapter)
			{
				tSubConfigAdapter.Fill(_data);
				Refresh();
			}
		}

		public void Refresh()
		{
			lock (Lock)
			{
				Items.Clear();
				// Rows that are marked deleted but not yet saved stay in the table, so they are
				// skipped here and in HasSubItems.
				foreach (var mSubConfig in _data.Rows.Cast<STSUBCONFIGRow>().Where(x => x.RowState != DataRowState.Deleted))
				{
					Items.Add(new SubConfigItem(ConnectedUser, mSubConfig));
				}
			}
		}

		/// <summary>
		/// Check if an item has subitems or not
		/// </summary>
		/// <param name="itemId">config item</param>
		/// <returns>true if there are subitems</returns>
		public bool HasSubItems(int itemId)
		{
			lock (Lock)
			{
				return _data.Any(x => x.RowState != DataRowState.Deleted && x.config_id == itemId);
			}
		}

		/// <summary>
		/// Find an existing source under a config_id, ignoring case AND whitespace
		/// (so "abc", "Abc", "ABC " and "ABC" are all the same). No write.
		/// </summary>
		public SubConfigItem FindSubSource(int aConfigId, string aDescription)
		{
			if (aConfigId <= 0)
				return null;

			// A description made only of whitespace normalizes to empty and never matches.
			string tKey = NormalizeForMatch(aDescription);
			if (tKey.Length == 0)
				return null;
			// Descriptions are stored cut to 50 characters, so the key is cut the same way.
			if (tKey.Length > 50)
				tKey = tKey.Substring(0, 50).TrimEnd();

			foreach (var tSubSource in this)
			{
				// Both sides are normalized, so "ABC " and "abc" match, but "A B" and "AB" do not
				// because inner spaces are kept as a single space.
				if (tSubSource.ConfigId == aConfigId &&
				    string.Equals(NormalizeForMatch(tSubSource.Description), tKey, StringComparison.OrdinalIgnoreCase))
				{
					return tSubSource;
				}
			}

			return null;
		}

		/// <summary>
		/// Return the existing source under this config_id (matching is case- and
		/// whitespace-insensitive), or create, persist and return a new one.
		/// Null when config_id is unknown or the description is empty.
		/// </summary>
		public SubConfigItem GetOrAddSubSource(int aConfigId, string aDescription, string aCreatedBy = "")
		{
			// The lookup runs outside the lock, so two callers adding the same description at the
			// same time can both pass it and insert two rows.
			var tExisting = FindSubSource(aConfigId, aDescription);
			if (tExisting != null)
				return tExisting;

			if (aConfigId <= 0)
				return null;

			string tDesc = NormalizeForMatch(aDescription);
			if (tDesc.Length == 0)
				return null;

			// The limit is applied after normalizing, so a 60-character input keeps its first 50
			// characters; FindSubSource cuts its key the same way and finds that row again.
			if (tDesc.Length > 50)
				tDesc = tDesc.Substring(0, 50);

			STSUBCONFIGRow tRow;
			lock (Lock)
			{
				tRow = _data.NewSTSUBCONFIGRow();
				tRow.description = tDesc;
				tRow.config_id = aConfigId;
				tRow.active = true;
				tRow.created_by = aCreatedBy ?? string.Empty;
				tRow.created_on = ConnectedUser.Now;
				_data.Rows.Add(tRow);
			}

			using (STSUBCONFIGTableAdapter tAdapter = TableAdapters.SalesSubConfigTableAdapter)
			{
				// Update saves every pending change in the shared table, not just this new row.
				tAdapter.Update(_data);

				// The wrapper is made after the update, so it sees the key the adapter set on the
				// row.
				var tCreated = new SubConfigItem(ConnectedUser, tRow);
				lock (Lock)
				{
					Items.Add(tCreated);
				}

				return tCreated;
			}
		}

		/// <summary>
		/// Rename a source. Returns the updated item,
		/// or null when the row is unknown.
		/// </summary>
		public SubConfigItem RenameSubSource(int aId, string aDescription)
		{
			// Rows marked deleted can still be found by key, and assigning to one throws.
			var tRow = _data.FindBysub_config_id(aId);
			if (tRow == null)
				return null;

			string tDesc = NormalizeForMatch(aDescription);
			if (tDesc.Length == 0)
				return null;
			if (tDesc.Length > 50)
				tDesc = tDesc.Substring(0, 50);

			// The Items wrapper holds this same row, so it shows the new description without a
			// Refresh.
			tRow.description = tDesc;

			using (STSUBCONFIGTableAdapter tAdapter = TableAdapters.SalesSubConfigTableAdapter)
			{
				tAdapter.Update(_data);
			}

			lock (Lock)
			{
				return Items.Find(x => x.Id == aId);
			}
		}

		/// <summary>
		/// Delete a source.
		/// </summary>
		public bool DeleteSubSource(int aId)
		{
			var tRow = _data.FindBysub_config_id(aId);
			if (tRow == null)
				return false;

			lock (Lock)
			{
				// The wrapper is removed before the row is marked deleted, so enumeration no
				// longer returns it even if the database update throws.
				Items.RemoveAll(x => x.Id == aId);
			}

			tRow.Delete();

			using (STSUBCONFIGTableAdapter tAdapter = TableAdapters.SalesSubConfigTableAdapter)
			{
				tAdapter.Update(_data);
			}

			return true;
		}

		public void DeleteSubSourcesOf(int aConfigId)
		{
			bool tChanged = false;

			lock (Lock)
			{
				Items.RemoveAll(x => x.ConfigId == aConfigId);
				// ToList copies the matches first, so marking rows deleted does not change the
				// sequence while it is being enumerated.
				foreach (var tRow in _data.Where(x => x.RowState != DataRowState.Deleted && x.config_id == aConfigId).ToList())
				{
					tRow.Delete();
					tChanged = true;
				}
			}

			// The adapter is only opened when at least one row was marked deleted.
			if (tChanged)
			{
				using (STSUBCONFIGTableAdapter tAdapter = TableAdapters.SalesSubConfigTableAdapter)
				{
					tAdapter.Update(_data);
				}
			}
		}

		private static string NormalizeForMatch(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return string.Empty;
			}
			// A null separator splits on any whitespace, so tabs and newlines also collapse to one
			// space: "  a \t b " becomes "a b".
			return string.Join(" ", value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
		}
	}
}
