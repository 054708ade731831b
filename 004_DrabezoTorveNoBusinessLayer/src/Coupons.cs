/*
 * Keeps an in-memory table of coupon rows for the connected user and mirrors its live rows as
 * Coupon objects in the base class's Items list. Refresh reloads the table from the database and
 * rebuilds that list. AddNew and Delete change only the in-memory table. Those pending changes
 * reach the database only when UpdateCoupon runs, which first copies the server's remainder onto
 * modified rows whose remainder was not changed locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Coupons : BaseEnumerable<Coupon>
    {
        #region declarations

        /// <summary>
        /// Holds every change until UpdateCoupon saves it; Refresh replaces the whole table, so
        /// unsaved changes are dropped.
        /// </summary>
        private STCOUPONDataTable mCoupons;

        #endregion declarations

        #region getters and setters

        #endregion getters and setters

        #region constructors and destructors

        #endregion constructors and destructors

        #region Methods

        public bool Contains(int aId)
        {
            return mCoupons.FindBycoupon_id(aId) != null;
        }

        public STCOUPONDataTable GetTable()
        { return mCoupons; }
        public Coupons(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            // Loads right away, so a new instance already holds the current database rows.
            Refresh();
        }

        public void Refresh()
        {
            // A fresh table is created instead of clearing the old one, so Original row versions
            // start clean after each load.
            mCoupons = new STCOUPONDataTable();
            using (STCOUPONTableAdapter adapter = TableAdapters.CouponTableAdapter)
            {
                adapter.Fill(mCoupons);
                ResetList();
            }
        }

        public bool Delete(int aId)
        {
            var vC = mCoupons.FindBycoupon_id(aId);
            // An unknown id does nothing, and the method still returns true; an existing row is
            // only marked Deleted until UpdateCoupon runs.
            if (vC != null) { vC.Delete(); }
            ResetList();
            return true;
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STCOUPONRow row in mCoupons.Rows)
                {
                    // Deleted rows are skipped because reading their fields throws, and they
                    // should no longer appear in Items.
                    if (row.RowState != System.Data.DataRowState.Deleted)
                    { Items.Add(new Coupon(ConnectedUser, row)); }
                }
            }
        }

        public List<Coupon> GetList()
        {
            // Returns a copy taken under the lock, so callers can iterate it while ResetList
            // rebuilds Items.
            lock (Lock) { return Items.ToList(); }
        }

        public void AddNew(string aKey, decimal aAmount, decimal aReminder, DateTime aCreatedOn, DateTime aCouponMonths, string aNote, string aCreatedBy, int aOwnerId)
        {
            var vNew = mCoupons.NewSTCOUPONRow();
            vNew.check_key = aKey;
            vNew.amount = aAmount;
            vNew.remainder = aReminder;
            vNew.created_on = aCreatedOn;
            vNew.expiry_date = aCouponMonths;
            // New rows get coupon_nbr 0.
            vNew.coupon_nbr = 0;
            vNew.note = aNote;
            vNew.created_by = aCreatedBy; 
            vNew.owner_id = aOwnerId;
            // ResetList is not called here, so the new coupon shows in GetList only after a later
            // Refresh or Delete rebuilds Items.
            mCoupons.Rows.Add(vNew);
        }

        public void UpdateCoupon()
        {   
            using (STCOUPONTableAdapter adapter = TableAdapters.CouponTableAdapter)
            {
                foreach (STCOUPONRow row in mCoupons.Rows)
                {
                    // Only modified rows whose remainder still equals its loaded value are
                    // checked; a remainder changed locally is saved as it stands.
                    if (row.RowState == System.Data.DataRowState.Modified &&
                        object.Equals(row["remainder", System.Data.DataRowVersion.Original],
                            row["remainder", System.Data.DataRowVersion.Current]))
                    {
                        // Remainder is lokaal niet gewijzigd: de server-waarde overnemen,
                        // zodat die bij het bewaren niet overschreven wordt.
                        try
                        {
                            // This is one extra query per such row; a lookup error is logged and
                            // the row is saved with its local values.
                            System.Data.DataTable vServerRow = adapter.GetDataById(row.coupon_id);
                            if (vServerRow.Rows.Count > 0)
                            {
                                decimal vServerRemainder = ((STCOUPONRow)vServerRow.Rows[0]).remainder;
                                if (row.remainder != vServerRemainder)
                                {
                                    row.remainder = vServerRemainder;
                                }
                            }
                        }
                        catch (Exception aEx)
                        { InsertLoggingError(aEx, "UpdateCoupon", string.Empty); }
                    }
                }
                // Writes every pending added, modified and deleted row in the table in one call.
                adapter.Update(mCoupons);
            }
        }

        #endregion Methods
    }
}
