/*
 * Wraps one layout row and saves or deletes it through the layout table adapter. An instance
 * either loads its own row by id into a private table or wraps a row from a table held elsewhere.
 * LayoutGroups reads the groups of the layout in tab order.
 */
using System.Collections.Generic;
using System.Data;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosLayout : BusinessObject, IEntity
    {
        #region Private

        private readonly STPOSLAYOUTRow mRow;

        private readonly STPOSLAYOUTDataTable mPosLayouts;

        #endregion

        public int Id
        {
            get { return mRow.layout_id; }
        }

        public PosLayout(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;
            mPosLayouts = new STPOSLAYOUTDataTable();
            using (STPOSLAYOUTTableAdapter lTableAdapter = this.TableAdapters.PosLayoutTableAdapter)
            {
                lTableAdapter.FillById(mPosLayouts, aId);
                // A missing id throws BLException with ReturnCodes.GroupNotFound instead of
                // leaving mRow null.
                if (mPosLayouts.FindBylayout_id(aId) == null)
                {
                    throw new BLException(ReturnCodes.GroupNotFound);
                }
                mRow = mPosLayouts.FindBylayout_id(aId);
            }
        }

        public PosLayout(ConnectedUser aConnectedUser, STPOSLAYOUTRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public string Description
        {
            get { return mRow.description; }

            set { mRow.description = value; }
        }

        public ReturnModel Update(string aEmployee = "")
        {
            using (STPOSLAYOUTTableAdapter lTableAdapter = this.TableAdapters.PosLayoutTableAdapter)
            {
                // Writes whatever changes the row holds, such as a new Description.
                lTableAdapter.Update(mRow);

                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "")
        {
            using (STPOSLAYOUTTableAdapter lTableAdapter = this.TableAdapters.PosLayoutTableAdapter)
            {
                // Deletes by Id directly in the database; the wrapped row and any table holding it
                // are left as they are.
                lTableAdapter.Delete(Id);
                return true;
            }
        }

        public List<LayoutGroup> LayoutGroups()
        {
            List<LayoutGroup> lReturn = new List<LayoutGroup>();
            // Rows are ordered by tab_seq with an empty filter, then checked against Id once more
            // before being wrapped.
            foreach (STPOSLAYOUTGROUPRow groupRow in TableAdapters.PosLayoutGroupTableAdapter.GetData(Id).Select("", "tab_seq"))
            {
                if (groupRow.layout_id == Id)
                {
                    lReturn.Add(new LayoutGroup(this.ConnectedUser, groupRow));
                }
            }
            return lReturn;
        }
    }
}
