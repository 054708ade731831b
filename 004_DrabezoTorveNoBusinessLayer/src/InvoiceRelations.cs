/*
 * Loads every STINVOICERELATION row into mData and keeps the non-deleted rows as InvoiceRelation
 * objects in Items; ResetList rebuilds that list under Lock after each Refresh and Update. AddNew
 * and Delete change mData and Items only in memory, and nothing reaches the database until Update
 * sends all pending changes in mData through the adapter. The four-argument GetData returns a
 * filtered copy with a default row at the top and leaves mData untouched.
 */
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

// ReSharper disable once CheckNamespace
namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents a collection of invoice relations.
    /// </summary>
    public class InvoiceRelations : BaseEntities<InvoiceRelation>
    {
        #region == Fields ==

        /// <summary>
        /// Contains the underlying data.
        /// </summary>
        // ReSharper disable once SuggestBaseTypeForParameter
        private STINVOICERELATIONDataTable mData;
        #endregion
        #region == Properties ==

        protected override string TitleKey
        {
            get
            {
                return "lblInvoicerelation";
            }
        }
        protected override string SubtitleKey
        {
            get
            {
                return "lblAddEditInvoiceRelations";
            }
        }

        #endregion

        /// <summary>
        /// Searches the in-memory table by primary key, so rows added by AddNew but not yet saved
        /// are found too.
        /// </summary>
        public override bool Contains(int aId)
        {
            return mData.FindByrelation_id(aId) != null;
        }


        #region == Constructor ==

        /// <summary>
        /// Constructs a object from the database.
        /// </summary>
        /// <param name="aConnectedUser"></param>
        public InvoiceRelations(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        #endregion

        public override void Refresh()
        {
            using (var ada = TableAdapters.InvoiceRelationTableAdapter)
            {
                mData = ada.GetData();
                ResetList();
            }
        }

        /// <summary>
        /// Rows marked deleted stay in mData until Update, so they are skipped to keep Items in
        /// step with the rows still in use.
        /// </summary>
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();

                foreach (DataRow row in mData.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new InvoiceRelation(ConnectedUser, (STINVOICERELATIONRow)row));
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Returns the shared table itself, not a copy, so callers who edit it change this
        /// collection's data.
        /// </summary>
        public override DataTable GetData(bool aWithBlank = false)
        {
            return mData;
        }

        /// <summary>
        /// With aWithBlank false it returns mData unfiltered, and aActiveOnly, aOwnerId and
        /// aEmployee have no effect. With true it works on a copy: it drops inactive rows if asked,
        /// drops rows failing HasClubAccess, and inserts a default row at index 0.
        /// </summary>
        public STINVOICERELATIONDataTable GetData(bool aWithBlank, bool aActiveOnly, int aOwnerId, Employee aEmployee)
        {
            if (aWithBlank)
            {
                var copy = (STINVOICERELATIONDataTable) mData.Copy();

                // aWithBlank gets used both for settings page and edit page, so not only active ones
                if (aActiveOnly)
                {
                    foreach (STINVOICERELATIONRow aRow in copy.Rows)
                    {
                        if (aRow.RowState != DataRowState.Deleted && !aRow.active)
                        {
                            aRow.Delete();
                        }
                    }
                    // AcceptChanges removes the rows just marked deleted, so the club filter below
                    // walks only the kept rows.
                    copy.AcceptChanges();
                }

                // filter for multi-clubs
                foreach (STINVOICERELATIONRow aRow in copy.Rows)
                {
                    if (aRow.RowState == DataRowState.Deleted)
                        continue;
                    // Each check builds the relation by id, so every kept row costs one database
                    // lookup.
                    var ir = new InvoiceRelation(ConnectedUser, aRow.relation_id);
                    var isok = ir.HasClubAccess(aOwnerId, aEmployee);
                    if (!isok)
                    {
                        aRow.Delete();
                    }
                }
                copy.AcceptChanges();
                
                // Every non-null field is given a value and all type flags are off, unlike AddNew.
                // Because no AcceptChanges follows, this row stays in the Added state in the
                // returned copy.
                var blanck = copy.NewSTINVOICERELATIONRow();
                blanck.description = string.Empty;
                blanck.created_on = ConnectedUser.Now;
                blanck.created_by = "";
                blanck.active = true;
                blanck.invoice_name = string.Empty;
                blanck.invoice_header_text = string.Empty;
                blanck.invoice_footer_text = string.Empty;
                blanck.note = string.Empty;
                blanck.mand_status = false;
                blanck.mand_member_id = false;
                blanck.owner_id = 0;
                blanck.invoice_type = false;
                blanck.creditnote_type = false;
                blanck.quote_type = false;
                blanck.others_type = false;
                blanck.proforma_type = false;
                blanck.self_billing_type = false;
                copy.Rows.InsertAt(blanck, 0);

                return copy;
            }
            else
            {
                return mData;
            }
        }

        /// <summary>
        /// Returns a new wrapper around the row on each call, not the instance held in Items, so
        /// two results for one id share the row but are different objects.
        /// </summary>
        public override InvoiceRelation FindById(int aId)
        {
            if (Contains(aId))
            {
                return new InvoiceRelation(ConnectedUser, mData.FindByrelation_id(aId));
            }
            else
            {
                return null;
            }
        }
        public override bool Delete(int aId)
        {
            var row = mData.FindByrelation_id(aId);

            if (row == null)
            {
                return false;
            }

            // Only positive ids are checked with IsInUse; ids of zero or less skip the check and
            // are removed at once.
            if (aId > 0)
            {
                if (new InvoiceRelation(ConnectedUser, row).IsInUse)
                {
                    return false;
                }
            }

            lock (Lock)
            {
                Items.RemoveAll(x => x.Id == aId);
            }
            // Only marks the row deleted in memory; the database row is removed on the next
            // Update.
            row.Delete();
            
            return true;
        }

        /// <summary>
        /// Sends every pending insert, edit and delete in mData, then rebuilds Items to wrap the
        /// rows as they are after the save.
        /// </summary>
        public override void Update()
		{
			using (var ada = TableAdapters.InvoiceRelationTableAdapter)
			{
				ada.Update(mData);
				ResetList();
			}
		}

        /// <summary>
        /// Fills every required field with defaults, turning on the invoice and credit-note flags,
        /// and adds the wrapper to Items; the row is stored only by a later Update.
        /// </summary>
        public override InvoiceRelation AddNew()
        {            
            // create -1 row
			var newRow = mData.NewSTINVOICERELATIONRow();
			newRow.description = string.Empty;
			newRow.created_on = ConnectedUser.Now;
			newRow.created_by = "";
			newRow.active = true;
			newRow.invoice_name = string.Empty;
			newRow.invoice_header_text = string.Empty;
            newRow.invoice_footer_text = string.Empty;
            newRow.note = string.Empty;
            newRow.mand_status = false;
            newRow.mand_member_id = false;
            newRow.owner_id = 0;
            newRow.invoice_type = true;
            newRow.creditnote_type = true;
            newRow.quote_type = false;
            newRow.others_type = false;
            newRow.proforma_type = false;
            newRow.self_billing_type = false;
            mData.Rows.Add(newRow);

			InvoiceRelation newest = new InvoiceRelation(ConnectedUser, newRow);
            
            //add the InvoiceRelation to the collection
            lock (Lock)
            {
                Items.Add(newest);
            }

            return newest;
        }
    }
}
