/*
 * Represents one STPOSGROUP row, which is either loaded by id or wrapped from a row that already
 * exists. It exposes the group's name, colour and icon, writes changes back with Update, and lets
 * Delete remove the group only when no POS item uses it.
 */
using System;
using System.Linq;

using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosGroup : BaseEntity, IEntity
    {
        private readonly DataLayer.DLPos.STPOSGROUPRow mRow;
        /// <summary>
        /// Filled only by the constructor that loads by id; it stays null when a row is passed in.
        /// </summary>
        private readonly DataLayer.DLPos.STPOSGROUPDataTable mPosGroups;
        public static int ImageMaxSize = 64;
        /// <summary>
        /// Image format used to store the icon bytes in the picture column.
        /// </summary>
        public static System.Drawing.Imaging.ImageFormat ImageFormat = System.Drawing.Imaging.ImageFormat.Png;

        #region Properties
        public int Id
        {
            get
            {
                return mRow.group_id;
            }
        }

        public bool HasColor
        {
            get
            {
                // Needed because Color returns 0 both for an unset colour and for a colour whose
                // value is 0.
                return !mRow.IscolorNull();
            }
        }

        public int Color
        {
            get
            {
                if (!mRow.IscolorNull())
                {
                    return mRow.color;
                }
                return 0;
            }
            set
            {
                // Once a colour is set through this property, the column is no longer null, and
                // the property offers no way to clear it.
                mRow.color = value;
            }
        }
        #endregion

        #region Constructors
        public PosGroup(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (DataLayer.DLPosTableAdapters.STPOSGROUPTableAdapter ta = TableAdapters.PosGroupTableAdapter)
            {
                mPosGroups = ta.GetDataById(aId);
                // An unknown id throws BLException with GroupNotFound instead of leaving the row
                // null.
                if (mPosGroups.FindBygroup_id(aId) == null)
                    throw new BLException(ReturnCodes.GroupNotFound);
                mRow = mPosGroups.FindBygroup_id(aId);
            }
        }

        public PosGroup(ConnectedUser aConnectedUser, DataLayer.DLPos.STPOSGROUPRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }
        #endregion

        #region IEntity-methods
        public override string Description
        {
            get
            {
                return (mRow.Isgroup_nameNull() ? String.Empty : mRow.group_name);
            }
            set
            {
                // Names are cut to 50 characters before storage.
                mRow.group_name = Truncate(value, 50);
            }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (DataLayer.DLPosTableAdapters.STPOSGROUPTableAdapter ta = TableAdapters.PosGroupTableAdapter)
            {
                // Writes this single row's pending changes to the database.
                ta.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool IsInUse()
        {
            int? cnt;
            using (var connection = this.ConnectedUser.GetConnection())
            {
                // The group is in use when at least one POS item references this group id.
                cnt = DataLayer.DLPosItems.CountByGroupId(connection, this.Id);
            }
            if (cnt.Value > 0) return true;
            return false;
        }

        public override bool Delete(string aEmployee = "")
        {
            // A group that is in use is not deleted; the method returns false rather than
            // throwing.
            if (IsInUse())
                return false;
            using (DataLayer.DLPosTableAdapters.STPOSGROUPTableAdapter ta = TableAdapters.PosGroupTableAdapter)
            {
                // Deletes by id in the database at once, without going through mRow.
                ta.Delete(this.Id);
                return true;
            }
        }

        public System.Drawing.Image Icon
        {
            get
            {
                if (mRow.IspictureNull())
                {
                    return null;
                }
                // The stored bytes are turned back into an image each time the property is read.
                return ClubUtilities.ByteArrayToImage(mRow.picture);
            }
            set
            {
                if (value == null)
                {
                    // A null icon writes null to the picture column, and the getter then returns
                    // null.
                    mRow.picture = null;
                    return;
                }
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // The image is resized to fit a square size limit, saved in ImageFormat and
                    // stored as bytes in the picture column.
                    value = ClubUtilities.ResizeImage(value, new System.Drawing.Size(PayMethod.ImageMaxSize, PayMethod.ImageMaxSize));
                    value.Save(ms, PosGroup.ImageFormat);
                    mRow.picture = ms.ToArray();
                }
            }
        }
        #endregion
    }
}
