/*
 * Keeps an in-memory equipment table, loaded in full or filtered by a set id, together with a list
 * of Equipment objects wrapping its rows. Refresh reloads both. AddNew and Delete change the table
 * and list only locally, and Update writes the pending changes to the database and then reloads.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class Equipments : BaseEntities<Equipment>
	{
		STEQUIPMENTDataTable _data;
		readonly string _setId;
		
		protected override string TitleKey { get { return "lblmaterial"; } }
		protected override string SubtitleKey { get { return "lblAddEditEquipment"; } }

		public Equipments(ConnectedUser connectedUser, string setId) : base(connectedUser) 
		{
			_setId = setId;
			Refresh();
		}

		public Equipments(ConnectedUser connectedUser) : base(connectedUser) 
		{
			_setId = null;
			Refresh();
		}

		public override void Refresh()
		{
			var data = new STEQUIPMENTDataTable();
			using (var ta = TableAdapters.EquipmentTableAdapter)
			{
				if (_setId == null)
					ta.Fill(data);
				else
					ta.FillBySetId(data, _setId);
				// Rows marked deleted are skipped. The list is built before taking the lock, so
				// the table and list are swapped together briefly under Lock.
				var list = data.Cast<STEQUIPMENTRow>().Where(r => r.RowState != DataRowState.Deleted).Select(r => new Equipment(ConnectedUser, r)).ToList();
				lock (Lock)
				{
					_data = data;
					Items = list;
				}
			}
		}

		public override DataTable GetData(bool aWithBlank = false)
		{
			return _data;
		}

		public override Equipment AddNew()
		{
			var dataRow = _data.NewSTEQUIPMENTRow();
			dataRow.equipment_name = string.Empty;
			_data.Rows.Add(dataRow);
			var equipment = new Equipment(ConnectedUser, dataRow);
			lock (Lock)
			{
				Items.Add(equipment);
			}
			return equipment;
		}

		public override void Update()
		{
			using (var ta = TableAdapters.EquipmentTableAdapter)
			{
				ta.Update(_data);
				// Reloading after the save rebuilds the list from the stored rows.
				Refresh();
			}
		}

		public override bool Delete(int id)
		{
			var dataRow = _data.FindByequipment_id(id);
			if (dataRow == null) return false;
			var equipment = FindById(id);
			// Equipment still in use is kept, and the call returns false just as for an unknown
			// id.
			if (equipment!=null && equipment.IsInUse()) return false;
			lock (Lock)
			{
				var item = Items.FirstOrDefault(e => e.Id == id);
				if (item != null) Items.Remove(item);
			}
			// The row is only marked deleted, and the database row is removed at the next Update.
			dataRow.Delete();
			return true;
		}
	}
}
