using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPlanner;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// De verzameling categorieën van de planner (hoogstens twee niveaus:
	/// een hoofdcategorie met optioneel een onderliggende categorie) [STCATEGORY].
	/// </summary>
	public class PlannerCategories : BaseEntities<PlannerCategory>
	{
		/// <summary>
		/// TitleKey and SubtitleKey are translation keys, not display text.
		/// </summary>
		protected override string TitleKey => "lblcategories";
		protected override string SubtitleKey => "lblAddEditCategories";

		public override bool HasOwnerId => false;
		public override bool HasSequenceNo => true;

		public PlannerCategories(ConnectedUser connectedUser) : base(connectedUser)
		{
			// The collection is filled once on construction; later changes to the table are seen
			// only after Refresh or Update.
			Refresh();
		}

		public override void Refresh()
		{
			// A fresh table replaces the old one, so unsaved additions, edits and deletions are
			// discarded.
			_data = new STCATEGORYDataTable();
			using (var adapter = TableAdapters.CategoryTableAdapter)
			{
				adapter.Fill(_data);
				ReList();
			}
		}

		/// <summary>Zoek een categorie op omschrijving; null als ze niet bestaat of leeg is.</summary>
		public PlannerCategory FindByDescription(string aName)
		{
			if (String.IsNullOrWhiteSpace(aName)) return null;

			// Matching ignores case but not surrounding spaces, and the first hit wins when
			// descriptions repeat.
			lock (Lock)
				return Items.FirstOrDefault(x => String.Equals(x.Description, aName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Categorieën die als ouder voor een andere categorie mogen dienen: hoofdcategorieën
		/// aan de bovenkant van de boom. Om te voorkomen dat de structuur meer dan twee niveaus
		/// diep wordt, mag een categorie die al onderliggend is niet als ouder worden toegekend.
		/// De opgegeven categorie zelf wordt ook uitgesloten (een categorie kan niet haar eigen
		/// ouder zijn), net als nog niet opgeslagen categorieën.
		/// </summary>
		public List<PlannerCategory> ParentCandidates(int aExceptId = 0)
		{
			// The Id > 0 test leaves out rows added but not yet saved, since they have no stored
			// id to point at.
			lock (Lock)
				return Items.Where(c => !c.IsSubCategory && c.Id != aExceptId && c.Id > 0).ToList();
		}

		public override DataTable GetData(bool aWithBlank = false)
		{
			if (!aWithBlank)
				return _data;

			// The blank row goes on a copy, so the table that Update saves never contains the
			// placeholder with id 0.
			var lWithBlank = (STCATEGORYDataTable) _data.Copy();

			var lBlank = lWithBlank.NewSTCATEGORYRow();
			lBlank.category_id = 0;
			lBlank.category_name = String.Empty;
			lWithBlank.Rows.InsertAt(lBlank, 0);

			return lWithBlank;
		}

		public override PlannerCategory AddNew()
		{
			var lRow = _data.NewSTCATEGORYRow();
			lRow.category_name = String.Empty;
			_data.Rows.Add(lRow);

			var lNewCategory = new PlannerCategory(ConnectedUser, lRow);
			lock (Lock)
				Items.Add(lNewCategory);

			return lNewCategory;
		}

		public override bool Delete(int aId)
		{
			var lCategory = FindById(aId);
			if (lCategory == null) return false;
			// A category still in use is kept, and false is returned just as for an unknown id.
			if (lCategory.IsInUse()) return false;

			var lRow = _data.FindBycategory_id(aId);
			if (lRow == null) return false;

			// Delete only marks the row; the database row is removed on the next Update.
			lRow.Delete();
			ReList();
			return true;
		}

		private ReturnCodes? FirstError()
		{
			// Checks run in row order and only the first fault is reported, so fixing it may
			// reveal another.
			foreach (STCATEGORYRow lRow in _data.Rows)
			{
				// Deleted rows and top-level rows need no check; reading a field of a deleted row
				// would throw.
				if (lRow.RowState == System.Data.DataRowState.Deleted || lRow.Isparent_category_idNull())
					continue;
				if (lRow.parent_category_id == lRow.category_id)
					return ReturnCodes.CategoryOwnParent;
				var lParent = _data.FindBycategory_id(lRow.parent_category_id);
				// A parent only marked deleted counts as gone, because the save would remove it.
				if (lParent == null || lParent.RowState == System.Data.DataRowState.Deleted)
					return ReturnCodes.CategoryParentGone;
				// The parent must be top-level itself, which keeps the tree at two levels.
				if (!lParent.Isparent_category_idNull())
					return ReturnCodes.CategoryMaxTwoLevels; // sorry, max two levels down
			}
			return null;
		}

		/// <summary>"" wanneer de categorieverdeling geldig is; anders de reden.</summary>
		public string Validate()
		{
			var lError = FirstError();
			if (!lError.HasValue) return String.Empty;
			// A translation keyed "msg" plus the code name takes precedence; the English texts
			// apply only when it is empty.
			var lText = Translate("msg" + lError.Value.ToString());
			if (lText.Length > 0) return lText;

			switch (lError.Value)
			{
				case ReturnCodes.CategoryOwnParent:
					return "A category cannot be its own parent category.";
				case ReturnCodes.CategoryParentGone:
					return "The chosen parent category no longer exists.";
				// Default covers CategoryMaxTwoLevels, the only other code FirstError returns.
				default:
					return "A parent category cannot have a parent itself (two levels at most).";
			}
		}

		public override void Update()
		{
			var lError = FirstError();
			// The structure is checked before anything is written, so an invalid layout is never
			// partly saved.
			if (lError.HasValue)
				throw new BLException(lError.Value);

			using (var adapter = TableAdapters.CategoryTableAdapter)
			{
				adapter.Update(_data);
				// Reloading after the save picks up the ids the database assigned to new rows.
				Refresh();
			}
		}

		private void ReList()
		{
			lock (Lock)
			{
				Items.Clear();
				if (_data == null) return;

				foreach (STCATEGORYRow lRow in _data.Rows)
				{
					if (lRow.RowState == System.Data.DataRowState.Deleted) continue;
					Items.Add(new PlannerCategory(ConnectedUser, lRow));
				}
			}
		}

		private STCATEGORYDataTable _data;
	}

	/// <summary>
	/// Een categorie van de planner [STCATEGORY]. Een categorie is een hoofdcategorie, of een
	/// onderliggende categorie van precies één hoofdcategorie (hoogstens twee niveaus).
	/// </summary>
	public class PlannerCategory : BaseEntity, IEntity
	{
		public PlannerCategory(ConnectedUser aConnectedUser, STCATEGORYRow aRow)
		{
			ConnectedUser = aConnectedUser;
			mRow = aRow;
		}

		public PlannerCategory(ConnectedUser aConnectedUser, int aId)
		{
			ConnectedUser = aConnectedUser;

			using (var adapter = TableAdapters.CategoryTableAdapter)
			{
				var lTable = adapter.GetDataById(aId);
				if (lTable.Rows.Count != 1)
					throw new BLException(ReturnCodes.CategoryNotFound);

				mRow = (STCATEGORYRow) lTable.Rows[0];
			}
		}

		public int Id => mRow.category_id;

		[Translatable(TranslationType.CategoryDescription)]
		public override string Description
		{
			get => mRow.category_name;
			// The name is cut to 50 characters on assignment, so longer input is shortened rather
			// than rejected.
			set => mRow.category_name = BusinessObject.Truncate(value, 50);
		}

		public override int SequenceNo
		{
			// A missing sequence number reads as 0.
			get => mRow.Isorder_seq_noNull() ? 0 : mRow.order_seq_no;
			set => mRow.order_seq_no = value;
		}

		public SortMode SortMode
		{
			get => (SortMode) mRow.seq_mode;
			set => mRow.seq_mode = (int) value;
		}

		/// <summary>0 = hoofdcategorie; anders de hoofdcategorie waaronder deze categorie valt.</summary>
		public int ParentId
		{
			get => mRow.Isparent_category_idNull() ? 0 : mRow.parent_category_id;
			set
			{
				// Zero or a negative value stores NULL, which marks a top-level category.
				if (value > 0) mRow.parent_category_id = value;
				else mRow.Setparent_category_idNull();
			}
		}

		public bool IsSubCategory => ParentId > 0;

		public override ReturnModel Update(string aEmployee = "")
		{
			using (var adapter = TableAdapters.CategoryTableAdapter)
			{
				// Only this row is written; the two-level check in PlannerCategories.Update is not
				// applied here.
				adapter.Update(mRow);
				return new ReturnModel();
			}
		}

		public override bool Delete(string aEmployee = "")
		{
			if (IsInUse())
				return false;

			using (var adapter = TableAdapters.CategoryTableAdapter)
			{
				adapter.Delete(Id);
				return true;
			}
		}

		/// <summary>true wanneer de categorie nog in gebruik is.</summary>
		public override bool IsInUse()
		{
			using (var con = ConnectedUser.GetConnection())
				return (DLPlannerCategories.CountUsage(con, Id) ?? 0) > 0;
		}

		private STCATEGORYRow mRow;
	}
}
