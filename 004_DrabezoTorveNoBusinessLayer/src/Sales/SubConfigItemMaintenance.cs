using System;
using System.Data;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
	/// <summary>
	/// Edits one configuration's sub-items in memory: rows added, changed or deleted here reach the
	/// database only through Update.
	/// </summary>
	public class SubConfigItemMaintenance : BusinessObject
	{
		public int ConfigId { get; }
		
		public ConfigItemType ConfigType { get; }

		private readonly STSUBCONFIGDataTable _data = new STSUBCONFIGDataTable();

		public SubConfigItemMaintenance(ConnectedUser aConnectedUser, int aConfigId, ConfigItemType aConfigType)
		{
			ConnectedUser = aConnectedUser;
			ConfigId = aConfigId;
			ConfigType = aConfigType;

			// load data
			using (STSUBCONFIGTableAdapter adapter = TableAdapters.SalesSubConfigTableAdapter)
			{
				// Only rows of this config are loaded, so new rows are given the same config_id in
				// NewRow.
				adapter.FillByConfigId(_data, aConfigId);
			}
		}

		/// <summary>
		/// Get the data that can be used for datagridview
		/// </summary>
		/// <returns></returns>
		public STSUBCONFIGDataTable GetData()
		{
			return _data;
		}

		/// <summary>
		/// Check if any changes are made
		/// </summary>
		public bool IsChanged
		{
			get
			{
				DataTable tDataTabel = _data.GetChanges();
				// GetChanges returns null when nothing is added, modified or deleted, so the null
				// check is what makes an untouched table report false.
				return tDataTabel?.Rows != null && tDataTabel.Rows.Count > 0;
			}
		}

		/// <summary>
		/// Call-script configs keep their text in the description of the first row instead of in a
		/// list of rows.
		/// </summary>
		public bool IsCallScript => ConfigType == ConfigItemType.CallScriptSales || ConfigType == ConfigItemType.CallScriptSignOut;

		public string CallScript 
		{
			get
			{
				// An empty table means no script has been saved yet, so an empty text is shown
				// rather than an index error.
				if (_data.Rows.Count <= 0)
					return string.Empty;

				return Convert.ToString(_data.Rows[0]["description"]);
			}
		}

		public void SetCallScript(string aText, string aCreatedBy)
		{
			// Creates the single script row on first save and overwrites the first row after that,
			// so repeated saves never add a second row.
			if (_data.Rows.Count == 0)
			{
				var tRow = NewRow(aCreatedBy);
				tRow.description = aText ?? string.Empty;
				_data.Rows.Add(tRow);
			}
			else
			{
				_data.Rows[0]["description"] = aText ?? string.Empty;
			}
		}

		private STSUBCONFIGRow NewRow(string aCreatedBy)
		{
			var tRow = _data.NewSTSUBCONFIGRow();
			tRow.description = string.Empty;
			tRow.active = true;
			tRow.config_id = ConfigId;
			// created_by is cut to 50 characters, the same limit used for descriptions in
			// SubConfigItems.
			tRow.created_by = Truncate(aCreatedBy ?? string.Empty, 50);
			tRow.created_on = ConnectedUser.Now;

			return tRow;
		}

		/// <summary>
		/// Add a new entity and return it so that it can be fill in the screen
		/// </summary>
		/// <returns>added entity</returns>
		public STSUBCONFIGRow AddNew(string aCreatedBy)
		{
			var tRow = NewRow(aCreatedBy);
			_data.Rows.Add(tRow);
			return tRow;
		}

		/// <summary>
		/// Delete a row from the datatable
		/// </summary>
		/// <param name="aSubConfigId">id to delete</param>
		/// <returns>false if no row is found</returns>
		public bool Delete(int aSubConfigId)
		{
			var tItem = _data.FindBysub_config_id(aSubConfigId);
			if (tItem == null)
				return false;

			// Delete only marks the row (or drops it outright when it was never saved), and the
			// removal reaches the database on Update.
			tItem.Delete();
			return true;
		}

		/// <summary>
		/// Update changes in datatable to database
		/// </summary>
		/// <returns></returns>
		public void Update()
		{
			using (STSUBCONFIGTableAdapter adapter = TableAdapters.SalesSubConfigTableAdapter)
			{
				adapter.Update(_data);

				// force to read new subsource configurations next time required
				ConnectedUser.SaleSubConfigItems = null;
			}
		}
	}
}
