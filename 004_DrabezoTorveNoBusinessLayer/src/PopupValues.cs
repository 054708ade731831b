/*
 * Loads all STPOPUPVALUE rows into one DataTable and keeps a matching list of PopupValue wrappers
 * in Items, guarded by Lock. AddNew and Delete change the table and the list together, but nothing
 * reaches the database until Update writes the whole table and reloads both. FindOrAdd is the
 * exception, because it saves a newly created value right away.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPlanner;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// De verzameling popupwaarden van de planner [STPOPUPVALUE].
	/// </summary>
	public class PopupValues : BaseEntities<PopupValue>
	{
		protected override string TitleKey => "lblpopupvalues";
		protected override string SubtitleKey => "lblAddEditPopupValues";

		public PopupValues(ConnectedUser connectedUser) : base(connectedUser)
		{
			Refresh();
		}

		public override void Refresh()
		{
			var lData = new STPOPUPVALUEDataTable();
			using (var adapter = TableAdapters.PopupValueTableAdapter)
			{
				adapter.Fill(lData);

				// The table and the list are built outside the lock and swapped in together, so
				// readers never see one without the other.
				var lItems = lData.Rows.Cast<STPOPUPVALUERow>()
					.Where(r => r.RowState != DataRowState.Deleted)
					.Select(r => new PopupValue(ConnectedUser, r))
					.ToList();

				lock (Lock)
				{
					_data = lData;
					Items = lItems;
				}
			}
		}

		public override DataTable GetData(bool aWithBlank = false)
		{
			if (!aWithBlank)
				return _data;

			// The table is copied so that _data stays free of the blank row; the blank row has id
			// 0 and is inserted at index 0 as a leading empty choice.
			var lWithBlank = (STPOPUPVALUEDataTable) _data.Copy();

			var lBlank = lWithBlank.NewSTPOPUPVALUERow();
			lBlank.active = true;
			lBlank.description = String.Empty;
			lBlank.popup_id = 0;
			lWithBlank.Rows.InsertAt(lBlank, 0);

			return lWithBlank;
		}

		public override bool Delete(int id)
		{
			var lRow = _data.FindBypopup_id(id);
			if (lRow == null)
				return false;

			PopupValue lPopupValue;
			lock (Lock)
				lPopupValue = Items.FirstOrDefault(p => p.Id == id);

			// The row is only marked as deleted and is removed from the database on the next
			// Update.
			lRow.Delete();

			if (lPopupValue != null)
			{
				lock (Lock)
					Items.Remove(lPopupValue);
			}

			return true;
		}

		public override void Update()
		{
			using (var adapter = TableAdapters.PopupValueTableAdapter)
			{
				adapter.Update(_data);
				Refresh();
			}
		}

		/// <summary>
		/// Zoek een popupwaarde op omschrijving, en maak ze aan (actief) wanneer ze nog niet bestaat.
		/// </summary>
		public PopupValue FindOrAdd(string aDescription)
		{
			// A null, empty or whitespace-only description returns null.
			var lDescription = (aDescription ?? String.Empty).Trim();
			if (lDescription.Length == 0) return null;

			PopupValue lExisting;
			lock (Lock)
				lExisting = Items.FirstOrDefault(p => String.Equals(p.Description?.Trim(), lDescription, StringComparison.OrdinalIgnoreCase));
			if (lExisting != null) return lExisting;

			var lNew = AddNew();
			lNew.Description = lDescription;
			// Only this new row is written, not the rest of the table.
			lNew.Update(String.Empty);
			return lNew;
		}

		public override PopupValue AddNew()
		{
			// The new row is saved only by Update, and it starts out active with an empty
			// description.
			var newRow = _data.NewSTPOPUPVALUERow();
			newRow.description = string.Empty;
			newRow.active = true;
			_data.Rows.Add(newRow);

			var newPopupValue = new PopupValue(ConnectedUser, newRow);
			lock (Lock)
				Items.Add(newPopupValue);

			return newPopupValue;
		}

		private STPOPUPVALUEDataTable _data;
	}
}
