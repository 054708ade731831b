/*
 * Loads the stored notifications of one member or one employee into a data table. Each row that is
 * not marked deleted is then wrapped as a Notification in the base collection's item list, under
 * the base lock.
 */
using System;
using System.Data;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Notifications : BaseEnumerable<Notification>
    {
        private DLGeneral.STNOTIFICATIONDataTable mNotifications = new DLGeneral.STNOTIFICATIONDataTable();
        /// <summary>
        /// Hands out the same table the items were built from, not a copy.
        /// </summary>
        public DLGeneral.STNOTIFICATIONDataTable Getdata
        {
            get
            {
                return mNotifications;
            }

        }

        public Notifications(ConnectedUser aConnectedUser, int aMemberId = -1, int aEmployeeId=0) : base(aConnectedUser)
        {
            using (DataLayer.DLGeneralTableAdapters.STNOTIFICATIONTableAdapter ta = new DataLayer.DLGeneralTableAdapters.STNOTIFICATIONTableAdapter(ConnectedUser.ConnectionString))
            {
                // The member id wins whenever it is 0 or more. With the defaults (-1, 0), neither
                // query runs and the list stays empty.
                if (aMemberId > -1)
                {
                    mNotifications = ta.GetDataByMemberId(aMemberId);

                }else if (aEmployeeId > 0)
                {
                    mNotifications = ta.GetDataByEmpId(aEmployeeId);
                }


                ResetList();
            }
        }

        private void ResetList()
        {
            // Clears and refills the items under the base lock, so readers of the collection never
            // see a half-built list.
            lock (Lock)
            {
                this.Items.Clear();
                foreach (DLGeneral.STNOTIFICATIONRow row in mNotifications.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Notification(ConnectedUser, row));
                    }
                }
            }
        }

        /// <summary>
        /// The factory stores these as ints in the notification type column. The value 9 is not
        /// defined.
        /// </summary>
        public enum NotificationType
        {
            TextNotification=1,
            CancelReservation=2,
            ConfirmReservation=3,
            CanNotShiftWaitlist=4,
            WaitlistPlaceFree=5,
            Visit=6,
            Checkin=7,
            Progress=8,
            ActivityRating=10,
            Leads=11,
            Contract=12,
            Task=13,
            Replacement= 14,
            FormCheck= 15,
        }
    }
}
