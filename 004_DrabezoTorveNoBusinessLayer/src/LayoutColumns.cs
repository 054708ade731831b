/*
 * Holds the stored column settings for each view type (header name, width, visibility) as
 * LayoutColumn items built from STLAYOUT rows. Finders scan the items in a linear pass.
 * UpdateColumn works through ConnectedUser.LayoutColumns rather than this instance. It either
 * edits and saves the matching column, or inserts a new row and sets the user's collection to null
 * so the cached copy is dropped.
 */
using System;
using System.Collections.Generic;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class LayoutColumns : BaseEnumerable<LayoutColumn>
    {
        /// <summary>
        /// mGeneralLoggings holds the layout rows that Refresh wraps; GetData exposes the same
        /// table.
        /// </summary>
        private STLAYOUTDataTable mGeneralLoggings;
        public STLAYOUTDataTable GetData()
        {
            return mGeneralLoggings;
        }
        public LayoutColumns(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            using (STLAYOUTTableAdapter tableAdapter = new STLAYOUTTableAdapter(this.ConnectedUser.ConnectionString))
            {
                this.mGeneralLoggings = tableAdapter.GetDataByAll();

                this.Refresh();
            }
        }
        /// <summary>
        /// Wraps a table the caller already has without querying the database.
        /// </summary>
        public LayoutColumns(ConnectedUser aConnectedUser, STLAYOUTDataTable data) : base(aConnectedUser)
        {
            this.mGeneralLoggings = data;

            this.Refresh();
        }
        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();

                foreach (DataLayer.DLGeneral.STLAYOUTRow aLayoutColRow in this.mGeneralLoggings.Rows)
                {
                    // A deleted row's current values cannot be read, so it is skipped rather than
                    // wrapped.
                    if (aLayoutColRow.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new LayoutColumn(this.ConnectedUser, aLayoutColRow));
                    }
                }
            }
        }
        public List<LayoutColumn> FindById(ViewType aViewType)
        {
            List<LayoutColumn> list = new List<LayoutColumn>();
            foreach (LayoutColumn layout in this)
            {
                // LayoutId is compared with the integer value of the view type.
                if (layout.LayoutId == (int)aViewType)
                {
                    list.Add(layout);
                }
            }
            return list;
        }

        public LayoutColumn FindByColumn(ViewType aViewType, string aColumnName)
        {
            foreach (LayoutColumn layout in this)
            {
                // The comparison ignores case by upper-casing both sides, and the first match
                // wins. A null column name throws.
                if (layout.LayoutId == (int)aViewType && layout.HeaderName.ToUpper() == aColumnName.ToUpper())
                {
                    return layout;
                }
            }
            return null;
        }

        public void UpdateColumn(ViewType aViewType, string aColumnName, int aWidth, bool aVisible)
        {
            // The lookup runs on the user's cached collection, which need not be this instance.
            LayoutColumn temp = this.ConnectedUser.LayoutColumns.FindByColumn(aViewType, aColumnName);

            if (temp == null)
            {
                using (STLAYOUTTableAdapter tableAdapter = new STLAYOUTTableAdapter(this.ConnectedUser.ConnectionString))
                {
                    tableAdapter.Insert((int)aViewType, aColumnName, aVisible, aWidth);
                    // The inserted row is in no loaded table, so the user's collection is
                    // discarded.
                    this.ConnectedUser.LayoutColumns = null;
                }
            }
            else
            {
                this.ConnectedUser.LayoutColumns.FindByColumn(aViewType, aColumnName).Width = aWidth;
                this.ConnectedUser.LayoutColumns.FindByColumn(aViewType, aColumnName).Visible = aVisible;
                // Saves the width and visibility just set on the found column.
                this.ConnectedUser.LayoutColumns.FindByColumn(aViewType, aColumnName).Update();
            }
        }

        public bool DeleteAll()
        {
            // Truncates the whole table for every view type and leaves the in-memory items
            // untouched; always returns true.
            this.ConnectedUser.ExecuteSQL("TRUNCATE TABLE GENERAL.STLAYOUT", true);
            return true;
        }

    }

}
