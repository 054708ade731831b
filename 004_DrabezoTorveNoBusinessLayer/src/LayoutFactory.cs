/*
 * Replaces the saved layout of one view type. It first deletes all of that type's rows, then
 * inserts one row per given column in list order. Finally it sets ConnectedUser.LayoutColumns to
 * null so the collection loaded before the change is no longer used.
 */
using System.Collections.Generic;

using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class LayoutFactory : BusinessObject
    {
        public LayoutFactory(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        public void UpdateLayout(ViewType aViewType, List<LayoutColumn> aLayoutColumn)
        {
            using (STLAYOUTTableAdapter tableAdapter = new STLAYOUTTableAdapter(this.ConnectedUser.ConnectionString))
            {
                // Delete existing Layouts
                using (Microsoft.Data.SqlClient.SqlConnection connection = this.ConnectedUser.GetConnection())
                {
                    // Deleting first keeps old and new columns of the same view from both being
                    // stored.
                    DLLayouts.DeleteLayoutById(connection, (int)aViewType);
                }

                foreach (LayoutColumn tempLayoutColumn in aLayoutColumn)
                {
                    tableAdapter.Insert((int)aViewType, tempLayoutColumn.HeaderName, tempLayoutColumn.Visible, tempLayoutColumn.Width);
                }
                this.ConnectedUser.LayoutColumns = null;
            }
        }
    }

}
