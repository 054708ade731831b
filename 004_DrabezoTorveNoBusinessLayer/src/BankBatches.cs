/*
 * Holds a list of BankBatch objects built over one batch data table. The constructor decides how
 * the table is loaded: by owner, date range and type through BankBatchFactory.Search, or by status
 * and type through the adapter. Refresh rebuilds the table and then calls ResetItems, which
 * rebuilds Items from the rows under Lock. AddNew and Delete change only the table and the list.
 * Update saves them and reloads using the stored criteria.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer {
    public class BankBatches : BaseEntities<BankBatch> {
	    
	    private DLMember.STBANKBATCHDataTable _data;
	    private readonly int? _ownerId;
	    private readonly DateTime? _from;
        private readonly DateTime? _to;
	    private readonly BankBatch.BankBatchType? _type;

	    private readonly string _status;

	    public override DataTable GetData(bool aWithBlank = false) {
		    // The loaded table itself is returned, not a copy, and aWithBlank has no effect.
		    return _data;
	    }

	    public BankBatches(ConnectedUser connectedUser, int ownerId, DateTime from, DateTime to, BankBatch.BankBatchType type) :
		    base(connectedUser) {
		    _ownerId = ownerId;
		    _from = from;
		    _to = to;
		    _type = type;
		    Refresh();
	    }
	    public BankBatches(ConnectedUser connectedUser, string status, BankBatch.BankBatchType type) : base(connectedUser) {
		    _status = status;

		    _type = type;
		    Refresh();
	    }
	    /// <summary>
	    /// Starts with an empty table and loads nothing. A later Refresh also finds no criteria set
	    /// and leaves the table empty.
	    /// </summary>
	    public BankBatches(ConnectedUser connectedUser) : base(connectedUser) {
		    _data = new DLMember.STBANKBATCHDataTable();
	    }

	    public override void Refresh() {
		    _data = new DLMember.STBANKBATCHDataTable();
		    // Range search applies when owner, dates and type are all set. Status search applies
		    // when a non-empty status and a type are set. With neither, the table stays empty.
		    if (_ownerId != null && _from != null && _to != null && _type != null) {
			    _data = ConnectedUser.BankBatchFactory.Search((DateTime) _from, (DateTime) _to, (int) _ownerId,
				    (int) _type);
		    }
		    else if (!string.IsNullOrEmpty(_status) && _type != null) {
			    using (var ad = TableAdapters.BankBatchTableAdapter) {
				    _data = ad.GetDataByStatusAndType(_status, (int) _type);
			    }
		    }

		    ResetItems();
	    }

	    void ResetItems() {
		    lock (Lock) {
                Items.Clear();
                foreach (DLMember.STBANKBATCHRow dr in (_data.Rows)) {
                    // Rows marked deleted but not yet saved are skipped, so pending deletions do
                    // not come back as items.
                    if (dr.RowState != DataRowState.Deleted) {
                        Items.Add(new BankBatch(this.ConnectedUser, dr));
                    }
                }
            }
        }

        public override bool Contains(int id) {
			return _data.FindBybatch_id(id) != null;
        }

        public override BankBatch FindById(int id) {
            lock (Lock) {
                return Items.FirstOrDefault(x => x.Id == id);
            }
        }
          
	    public void DeleteById(int id) {
		    using (var ad = TableAdapters.BankBatchTableAdapter) {
			    // The database row is deleted at once, then dropped from Items and removed from
			    // the table. Removing it outright leaves no pending delete for a later Update.
			    ad.DeleteById(id);
                lock (Lock) {
                    BankBatch s = Items.FirstOrDefault(x => x.Id == id);
                    if (s != null) Items.Remove(s);
                    DLMember.STBANKBATCHRow row = _data.FindBybatch_id(id);
                    if (row != null) _data.Rows.Remove(row);
                }
            }
	    }
        public override BankBatch AddNew() {
            DLMember.STBANKBATCHRow newRow = _data.NewSTBANKBATCHRow();
            // The name is set to an empty string before the row joins the table. The wrapping
            // BankBatch shares this row, so edits through it are saved on Update.
            newRow.batch_name = string.Empty;
            _data.Rows.Add(newRow);
            BankBatch newBecomingGroup = new BankBatch(this.ConnectedUser, newRow);

            lock(Lock) {
                Items.Add(newBecomingGroup);
            }
            return newBecomingGroup;
        }
        public override void Update() {
            using (var ad = TableAdapters.BankBatchTableAdapter) {
                // Update writes the table's inserts, changes and deletions, then Refresh reloads
                // from the database, so Items holds new BankBatch objects afterwards.
                ad.Update(_data);
                Refresh();
            }
        }

        public override bool Delete(int id) {
	        DLMember.STBANKBATCHRow row = _data.FindBybatch_id(id);
	        if (row == null) {
		        return false;
	        }
	        lock (Lock) {
		        BankBatch itemToRemove = Items.FirstOrDefault(e => e.Id == id);
		        if (itemToRemove != null) Items.Remove(itemToRemove);
	        }

	        // Delete only marks the row. It leaves the database on the next Update, and it returns
	        // false when the id is not in the table.
	        row.Delete();
	        return true;
        }
    }
}
