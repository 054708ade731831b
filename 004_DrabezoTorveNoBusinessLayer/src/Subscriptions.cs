/*
 * Loads subscription rows into a typed data table through a table adapter, either filtered by
 * type, filtered by owner id, or unfiltered, and mirrors the table's non-deleted rows into the
 * base class's Items list as Subscription objects. Items and the cached status table are guarded
 * by the base class's Lock, and ResetList must run after every replacement of mData so the list
 * matches the table. A lookup by id searches the list first; on a miss it refills the table with
 * the same filter chosen at construction, rebuilds the list and drops the status cache. Status
 * rows are loaded lazily on the first amount query with a nonzero status and reused until such a
 * refill. Callers can also get the table, or a list headed by a blank row and an optional filter
 * row.
 */
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Subscriptions : BaseEnumerable<Subscription>
    {
        /// <summary>
        /// Source table for Items. It is replaced as a whole, never merged, when a lookup misses.
        /// </summary>
        private DLMember.STSUBDataTable mData;
        /// <summary>
        /// Lazily filled cache of every status row. Null means not loaded yet, and it is set back
        /// to null after a refill so the next amount query reloads it.
        /// </summary>
        private DLMember.STSUBSTATUSDataTable mSubStatusData;
        /// <summary>
        /// The filter remembered for refills. Only the type constructor sets it, and when it is
        /// above stNone it takes precedence over mOwnerId.
        /// </summary>
        private SubType mType = SubType.stNone;
        /// <summary>
        /// Only the owner constructor sets this. The table-wrapping constructor sets neither
        /// filter, so a lookup miss there refills with every row.
        /// </summary>
        private int mOwnerId;
        protected override string TitleKey {
            get
            {
                return "lblmemberships";
            }
        }
        protected override string SubtitleKey {
            get
            {
                return "lblAddEditMemberships";
            }
        }
        /// <summary>
        /// Returns a new array copied under the lock, so callers can enumerate it while another
        /// thread clears and rebuilds Items.
        /// </summary>
        public Subscription[] SubscriptionList
        {
            get
            {
                lock (Lock)
                {
                    return Items.ToArray();
                }
            }
        }
        /// <summary>
        /// A null subscription yields 0, and status 0 goes straight to the subscription without a
        /// lookup. Otherwise the first status row matching both the subscription id and the status
        /// id is passed on, or null if none matches.
        /// </summary>
        public decimal GetAmountByStatus(Subscription aSubscription, int aStatusId, bool aForPayPeriod)
        {
            if (aSubscription == null)
            {
                return 0;
            }
            if (aStatusId == 0)
            {
                return aSubscription.GetAmountByStatus(0, aForPayPeriod);
            }
            DLMember.STSUBSTATUSRow lSubStatusData = null;
            lock (Lock)
            {
                // The fill happens inside the lock, so concurrent callers cannot load the table
                // twice or scan it half-filled.
                if (mSubStatusData == null)
                {
                    mSubStatusData = new DLMember.STSUBSTATUSDataTable();
                    using (var ta = TableAdapters.SubStatusTableAdapter)
                    {
                        ta.Fill(mSubStatusData);
                    }
                }
                // A linear scan over all status rows where the first match wins.
                foreach (DLMember.STSUBSTATUSRow lTemp in mSubStatusData.Rows)
                {
                    if (lTemp.sub_id == aSubscription.Id && lTemp.status_id == aStatusId)
                    {
                        lSubStatusData = lTemp;
                        break;
                    }
                }
            }
            return aSubscription.GetAmountByStatus(lSubStatusData, aForPayPeriod);
        }
        public int CountWebVisible {
            get
            {               
                // Counts rows in mData with a DataTable filter expression rather than walking
                // Items, and takes no lock.
                return mData.Select("web_visible = true").Length;
            }
        }
        public bool Contains(int aId)
        {
            // Goes through FindSubscriptionById, so asking about an unknown id costs a database
            // refill.
            return FindSubscriptionById(aId) != null;

        }
        public Subscriptions(ConnectedUser aConnectedUser, SubType aType = SubType.stNone)
            : base(aConnectedUser)
        {
            mType = aType;
            mData = new DLMember.STSUBDataTable();
            using (var ta = TableAdapters.SubTableAdapter)
            {
                // Relies on enum ordering: any value above stNone filters by type, while stNone or
                // lower loads every row.
                if (aType > SubType.stNone)
                {
                    ta.FillByType(mData, (int)aType);
                }
                else
                {
                    ta.Fill(mData);
                }
                ResetList();
            }            
        }
        /// <summary>
        /// An owner id of 0 or less loads every row. The id is handed to the adapter as a string.
        /// mType stays stNone, so later refills use the owner filter.
        /// </summary>
        public Subscriptions(ConnectedUser aConnectedUser, int aOwnerId)
            : base(aConnectedUser)
        {
            mOwnerId = aOwnerId;
            mData = new DLMember.STSUBDataTable();
            using (var ta = TableAdapters.SubTableAdapter)
            {
                if (aOwnerId > 0)
                {
                    ta.FillByOwnerId(mData, aOwnerId.ToString());
                }
                else
                {
                    ta.Fill(mData);
                }
                ResetList();
            }
        }
        /// <summary>
        /// Wraps the caller's table without touching the database. ResetList builds Items from its
        /// non-deleted rows.
        /// </summary>
        public Subscriptions(ConnectedUser aConnectedUser, DLMember.STSUBDataTable aSubData)
            : base(aConnectedUser)
        {
            mData = aSubData;
            ResetList();
        }
        /// <summary>
        /// Searches the cached list first. On a miss it reloads the plans matching this instance's
        /// type or owner filter from the database, so a
        /// lookup for an id that does not exist costs one full fill each time.
        /// </summary>
        public Subscription FindSubscriptionById(int aId)
        {
            // The whole search, including the database reload and the list rebuild, runs under one
            // lock, so no reader sees a half-built Items.
            lock (Lock)
            {
                foreach (Subscription lSub in Items)
                {
                    if (lSub.Id == aId)
                    {
                        return lSub;
                    }
                }
                // If the subscriptionm is not found in our list, it might have been added recently.
                // Reload the list and try again:
                using (var ta = TableAdapters.SubTableAdapter)
                {
                    var lTempData = new DLMember.STSUBDataTable();
                    if (mType > SubType.stNone)
                    {
                        ta.FillByType(lTempData, (int)mType);
                    }
                    else if (mOwnerId > 0)
                    {
                        ta.FillByOwnerId(lTempData, mOwnerId.ToString());
                    }
                    else
                    {
                        ta.Fill(lTempData);
                    }
                    // mData is replaced before ResetList, which reads from it. The status cache is
                    // dropped because it may lack rows for newly loaded subscriptions.
                    mData = lTempData;
                    ResetList();
                    mSubStatusData = null; // Force reload of statuses.
                    // A second scan over the rebuilt list. If the id is still absent, the method
                    // falls through and returns null.
                    foreach (Subscription lSub in Items)
                    {
                        if (lSub.Id == aId)
                        {
                            return lSub;
                        }
                    }
                }
            }
            return null;
        }
        public DLMember.STSUBDataTable GetData(bool aWithBlank = false)
        {
            if (!aWithBlank)
            {
                // Returns the live table itself, not a copy.
                return mData;
            }
            else
            {
                // The blank row goes into a copy so that mData and Items stay free of it.
                var lData = (DLMember.STSUBDataTable)mData.Copy();
                DLMember.STSUBRow r = lData.NewSTSUBRow();
                r.description = string.Empty;
                r.sub_id = 0;
                r.quantity = 0;
                r.duration_unit = string.Empty;
                r.active = true;
                r.default_cost = 0;
                r.open_gate_1 = false;
                r.revenue_id = 0;
                r.turncard_type = 0;
                r.bonus_months = 0;
                r.revenue = true;
                r.suspend_type = 0;
                r.suspend_max = 0;
                r.suspend_min = 0;
                r.checkin_negative_2nd_time = 0;
                r.show_note = false;
                r.web_visible = false;
                r.group_id = 0;
                r.parent_mandatory = false;
                r.pro_rata_months = 1;
                r.is_member_active = false;
                r.sub_type = 0;
                r.single_use = false;
                // The blank row, with sub_id 0, is placed first, ahead of every loaded row.
                lData.Rows.InsertAt(r, 0);
                return lData;

            }
        }
        /// <summary>
        /// Without a blank row, it returns a new list holding the cached Subscription objects and
        /// ignores aAddFilterRow. With a blank row, it builds fresh Subscription objects from a
        /// copied table, separate from those in Items.
        /// </summary>
        public List<Subscription> GetDataList(bool aWithBlank = false, bool aAddFilterRow = false)
        {
            if (!aWithBlank)
            {
                lock (Lock)
                {
                    return Items.ToList();
                }
            }
            else
            {

                var lData = GetData(true);
                if (aAddFilterRow)
                {
                    DLMember.STSUBRow r = lData.NewSTSUBRow();
                    // The filter row has sub_id -1 and a translated label in parentheses. It is
                    // inserted at index 1, so the order becomes blank (0), filter (-1), then the
                    // loaded rows.
                    r.description = "(" + Translate("lblonlyactive") + "..)";
                    r.sub_id = -1;
                    r.quantity = 0;
                    r.duration_unit = string.Empty;
                    r.active = true;
                    r.default_cost = 0;
                    r.open_gate_1 = false;
                    r.revenue_id = 0;
                    r.turncard_type = 0;
                    r.bonus_months = 0;
                    r.revenue = true;
                    r.suspend_type = 0;
                    r.suspend_max = 0;
                    r.suspend_min = 0;
                    r.checkin_negative_2nd_time = 0;
                    r.show_note = false;
                    r.web_visible = false;
                    r.group_id = 0;
                    r.parent_mandatory = false;
                    r.pro_rata_months = 1;
                    r.is_member_active = false;
                    r.sub_type = 0;
                    r.single_use = false;
                    lData.Rows.InsertAt(r, 1);
                    // Commits pending row states on the copy only. mData is untouched.
                    lData.AcceptChanges();
                }
                var lList = new List<Subscription>();
                foreach (DLMember.STSUBRow row in lData.Rows)
                {
                    // Rows marked deleted are skipped, the same as in ResetList.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        lList.Add(new Subscription(ConnectedUser, row));
                    }
                }
                return lList;
            }
        }

        /// <summary>
        /// Clears Items and rebuilds it from mData's non-deleted rows. Each caller must have
        /// assigned mData first.
        /// </summary>
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach(DLMember.STSUBRow r in mData.Rows)
                {
                    if (r.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Subscription(ConnectedUser, r));
                    }
                }
            }
        }
        /// <summary>
        /// Reads Count on each subscription's Clubs and discards the value, so any work the Clubs
        /// getter does runs now rather than on first use.
        /// </summary>
        public void FillClubs() {
            foreach (Subscription lSub in this) {
                _ = lSub.Clubs.Count; 
            }
        }
    }
}
