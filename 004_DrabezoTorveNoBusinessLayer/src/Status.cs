/*
 * Wraps one status row of a typed dataset, built blank, around a given row, or loaded by id. Its
 * properties read and write that row directly. Update writes it back through the table adapter,
 * and Delete removes it only when IsInUse finds no member or subscription using the status id.
 */
using System;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Status : BaseEntity, IEntity
    {
        /// <summary>
        /// Every property works on this row; changes are stored only by Update.
        /// </summary>
        private DLMember.STSTATUSRow _row;

        #region Primary key

        public int Id
        {
            get { return _row.status_id; }
        }
        #endregion

        #region constructors
        public Status(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            DLMember.STSTATUSDataTable lTable = new DLMember.STSTATUSDataTable();
            _row = lTable.NewSTSTATUSRow();
            // A new status starts with id 0 and an empty name.
            _row.status_id = 0;
            _row.status_name = string.Empty;
        }

        public Status(ConnectedUser aConnectedUser, DLMember.STSTATUSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public Status(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (DLMemberTableAdapters.STSTATUSTableAdapter lAdapter = this.TableAdapters.StatusTableAdapter)
            {
                DLMember.STSTATUSDataTable lTable = lAdapter.GetDataById(aId);
                // No row and more than one row both throw StatusNotFound.
                if (lTable.Rows.Count != 1)
                    throw new BLException(ReturnCodes.StatusNotFound);
                _row = lTable.Rows[0] as DLMember.STSTATUSRow;
            }
        }
        #endregion

        #region BaseEntity Implementations

        [Translatable(TranslationType.StatusDescription)]
        public override string Description
        {
            get { return _row.status_name; }
            // The name is cut to 50 characters on set.
            set { _row.status_name = Truncate(value, 50); }
        }

        public override int OwnerId
        {
            get { return _row.owner_id; }
            set { _row.owner_id = value; }
        }

        public override bool Active
        {
            get { return _row.active; }
            set { _row.active = value; }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (DLMemberTableAdapters.STSTATUSTableAdapter lAdapter = this.TableAdapters.StatusTableAdapter)
            {
                // Returns an empty ReturnModel; adapter exceptions are not caught here.
                lAdapter.Update(_row);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            // A status in use is not deleted and false is returned.
            if (IsInUse())
                return false;
            using (DLMemberTableAdapters.STSTATUSTableAdapter lAdapter = this.TableAdapters.StatusTableAdapter)
            {
                lAdapter.Delete(Id);
                return true;
            }
        }

        public override bool IsInUse()
        {
            // Used by Members
            using (DLMemberTableAdapters.STMEMBERTableAdapter lMemberAdapter = this.TableAdapters.MemberTableAdapter)
            {
                // Members are counted first; the subscription count is skipped when a member
                // already uses the status.
                if (Convert.ToInt32(lMemberAdapter.CountStatusId(this.Id)) > 0)
                    return true;

                // Used by Subscriptions
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    // Subscriptions are counted over a separate connection while the member
                    // adapter is still open.
                    if (Convert.ToInt32(DLSubscriptionStatuses.CountStatusId(lConnection, this.Id)) > 0)
                        return true;
                    return false;
                }
            }
        }
        #endregion
    }
}
