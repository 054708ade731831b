using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents a activity cancel type within the System.
    /// </summary>
    public class CancelType : BusinessObject, IEntity
    {
        /// <summary>
        /// The encapsulated data object.
        /// </summary>
        private readonly CancelTypeRecord mRecord;

        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="record">The record.</param>
        internal CancelType(ConnectedUser user, CancelTypeRecord record, bool isNew = false)
        {
            // Every setter below marks the object as modified. CancelTypes.Update writes only
            // modified or new records, so changes made directly on Record are not saved.
            ConnectedUser = user;
            mRecord = record;
            IsNew = isNew;
        }

        #region implementation -----
        /// <summary>
        /// Gets the record of the cancel type.
        /// </summary>
        internal CancelTypeRecord Record => mRecord;

        /// <summary>
        /// Gets whether the cancel type is new or already exists in the database.
        /// </summary>
        internal bool IsNew { get; }

        /// <summary>
        /// Gets whether the cancel type is modified and not yet saved in the database.
        /// </summary>
        internal bool IsModified { get; private set; }

        /// <summary>
        /// Gets whether the cancel type is deleted and not yet removed in the database.
        /// </summary>
        internal bool IsDeleted { get; private set; }
        #endregion

        #region properties -----
        /// <summary>
        /// Gets the id of the cancel type.
        /// </summary>
        public int Id
        {
            get { return mRecord.cancel_type_id; }
        }

        /// <summary>
        /// Gets or sets the description of the cancel type.
        /// </summary>
        public string Description
        {
            get { return mRecord.description; }
            set { mRecord.description = value; IsModified = true; }
        }

        /// <summary>
        /// Gets or sets whether the cancel type is active.
        /// </summary>
        public bool Active
        {
            get { return mRecord.active; }
            set { mRecord.active = value; IsModified = true; }
        }

        /// <summary>
        /// Gets or sets the cost to charge at refund.
        /// </summary>
        public decimal? RefundCost
        {
            get { return mRecord.cancel_cost; }
            set { mRecord.cancel_cost = value; IsModified = true; }
        }
        #endregion

        /// <summary>
        /// Obsolete
        /// </summary>
        /// <param name="aEmployee"></param>
        /// <returns></returns>
        public ReturnModel Update(string aEmployee = "")
        {
            // Always returns an empty ReturnModel; nothing is saved here. Saving goes through
            // CancelTypes.Update.
            return new ReturnModel();
        }

        /// <summary>
        /// Obsolete
        /// </summary>
        /// <param name="aEmployee"></param>
        /// <returns></returns>
        public bool Delete(string aEmployee = "")
        {
            // Only marks the item. It is removed from the database when CancelTypes.Update runs,
            // and stays in the collection until then.
            IsDeleted = true;
            return true;       
        }
    }
}
