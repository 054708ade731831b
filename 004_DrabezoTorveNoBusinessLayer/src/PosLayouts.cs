/*
 * Keeps the list of bar layouts as wrappers over the rows of one STPOSLAYOUT table. The table is
 * either loaded here or handed in by reference from a loader that shares it. AddNew and Delete
 * change the table and the wrapper list only in memory, and Update writes all pending changes
 * through the adapter and reloads. ResetList rebuilds the Items wrapper list, and every access to
 * Items in this class happens under Lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Microsoft.Data.SqlClient;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosLayouts : BaseEntities<PosLayout>
    {
        #region Private

        private STPOSLAYOUTDataTable mPosLayouts;
        private readonly bool mLoad;

        #endregion

        protected override string TitleKey
        {
            get { return "LBLBARLAYOUT"; }
        }

        protected override string SubtitleKey
        {
            get { return "lblAddEditBarLayouts"; }
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            // Returns the live table, not a copy; aWithBlank has no effect here.
            return mPosLayouts;
        }

        public override bool Contains(int aId)
        {
            return mPosLayouts.FindBylayout_id(aId) != null;
        }

        public PosLayouts(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            // mLoad is set before Refresh because Refresh returns early while it is false.
            mLoad = true;
            Refresh();
        }

        public PosLayouts(ConnectedUser aConnectedUser, ref STPOSLAYOUTDataTable data) : base(aConnectedUser)
        {
            mPosLayouts = data;
            ResetList();
            // The shared table is wrapped as it is, without reloading it from the database.
            mLoad = true;
        }

        public override void Refresh()
        {
            if (!mLoad)
            {
                return;
            }
            // Refresh reloads the existing table in place, so a table shared through the reference
            // constructor stays the one in use.
            if (mPosLayouts == null)
            {
                mPosLayouts = new STPOSLAYOUTDataTable();
            }
            // Clearing drops unsaved added and deleted rows as well as loaded ones.
            mPosLayouts.Clear();
            using (STPOSLAYOUTTableAdapter lTableAdapter = this.TableAdapters.PosLayoutTableAdapter)
            {
                lTableAdapter.Fill(mPosLayouts);
                ResetList();
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STPOSLAYOUTRow lRow in mPosLayouts.Rows)
                {
                    // Rows marked deleted by Delete stay in the table until Update, so they are
                    // skipped here.
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new PosLayout(this.ConnectedUser, lRow));
                    }
                }
            }
        }

        public override PosLayout AddNew()
        {
            STPOSLAYOUTRow lRow = mPosLayouts.NewSTPOSLAYOUTRow();
            // The new row is added to the table at once with its required values filled in, and it
            // reaches the database only through Update.
            lRow.description = string.Empty;
            lRow.created_on = Now;
            mPosLayouts.Rows.Add(lRow);
            PosLayout lLayout = new PosLayout(this.ConnectedUser, lRow);
            lock (Lock)
            {
                Items.Add(lLayout);
            }
            return lLayout;
        }

        public override bool Delete(int aId)
        {
            STPOSLAYOUTRow lRow = mPosLayouts.FindBylayout_id(aId);
            if (lRow == null)
            {
                return false;
            }
            lock (Lock)
            {
                // The wrapper goes at once, while the row is only marked deleted so that Update
                // can remove it in the database.
                Items.RemoveAll(x => x.Id == aId);
            }
            lRow.Delete();
            return true;
        }

        public override void Update()
        {
            using (STPOSLAYOUTTableAdapter lTableAdapter = this.TableAdapters.PosLayoutTableAdapter)
            {
                // Reloading after the write makes the table and the wrappers match the database
                // again.
                lTableAdapter.Update(mPosLayouts);
                Refresh();
            }
        }

        public override PosLayout FindById(int aId)
        {
            // Each call builds a new wrapper over the row, so two calls give different objects for
            // the same layout.
            return this.Contains(aId) ? new PosLayout(this.ConnectedUser, mPosLayouts.FindBylayout_id(aId)) : null;
        }

        /// <summary>Copy of all cached items.</summary>
        public List<PosLayout> List
        {
            get
            {
                lock (Lock)
                {
                    // Copied under the lock so callers can enumerate the result while ResetList
                    // rebuilds Items.
                    return this.Items.ToList();
                }
            }
        }
    }
}
