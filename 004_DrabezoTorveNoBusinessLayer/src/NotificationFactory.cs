/*
 * Writes notification rows addressed either to a member or to an employee, using the connected
 * user's connection string and the current time from the base object. Each call opens its own
 * table adapter. When asked, it also records a matching entry in the sent items, titled by the
 * translated "lblNotification" label and stamped with the current employee's full name. The
 * notification row is always inserted before any sent-items row. Because the two inserts use
 * separate adapters, a failing sent-items insert leaves the notification already stored.
 */
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class NotificationFactory : BusinessObject
    {
        /// <summary>
        /// Keeps the caller's connected user, whose connection string every insert below uses.
        /// </summary>
        public NotificationFactory(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }
        public void AddMember(Member aMember, string NotificationMessage, string aNotificationTitle, DateTime? aValidUntil = null, bool aSaveInSentItems = false, int? aEmailId = null, Notifications.NotificationType aType = Notifications.NotificationType.TextNotification, int? aReferenceId = null,int? orderid=null,string Payload="")
        {
            using (STNOTIFICATIONTableAdapter ta = new STNOTIFICATIONTableAdapter(ConnectedUser.ConnectionString))
            {
                // The employee slot is null and the member id fills the second slot; the type enum
                // is stored as its int value, and the row starts unread (false).
                ta.Insert(null, aMember.Id, (int)aType, NotificationMessage, Now, false, aNotificationTitle, aValidUntil, aReferenceId, Payload);
                // Only callers that pass true get a sent-items copy; the default leaves only the
                // notification row.
                if (aSaveInSentItems)
                {
                    using (DataLayer.DLPlannerTableAdapters.STSENTITEMSTableAdapter taSend = new DataLayer.DLPlannerTableAdapters.STSENTITEMSTableAdapter(ConnectedUser.ConnectionString))
                    {

                        // Links the entry to the member and its owner, and passes the email and
                        // order ids as given. A missing current employee gives a null sender name
                        // instead of throwing.
                        taSend.Insert(Translate("lblNotification"), NotificationMessage, aNotificationTitle, Now, null, string.Empty, aMember.Id, aMember.OwnerId, null, null, null, null, null, aEmailId, null, null,orderid,ConnectedUser.CurrentEmployee?.FullName, null, null);

                    }
                }
            }
        }

        /// <summary>
        /// A notification for an employee about a record (sourceId) of another one (targetId, passed as payload).
        /// </summary>
        public void AddEmployee(Employee aEmployee, string NotificationMessage, string aNotificationTitle, DateTime? aValidUntil, int? sourceId, Notifications.NotificationType type, string targetId)
        {
            // Maps sourceId to the reference id and targetId to the payload, turning a null target
            // into an empty string. aSaveInSentItems keeps its false default, so this path never
            // writes a sent-items entry.
            AddEmployee(aEmployee, NotificationMessage, aNotificationTitle, aValidUntil, aType: type, aReferenceId: sourceId, Payload: targetId ?? "");
        }

        public void AddEmployee(Employee aEmployee, string NotificationMessage, string aNotificationTitle, DateTime? aValidUntil = null, bool aSaveInSentItems = false, int? aEmailId = null, Notifications.NotificationType aType = Notifications.NotificationType.TextNotification, int? aReferenceId = null,int? orderid=null,string Payload="")
        {
            using (STNOTIFICATIONTableAdapter ta = new STNOTIFICATIONTableAdapter(ConnectedUser.ConnectionString))
            {
                // Mirrors AddMember but with the employee id in the first slot and null for the
                // member.
                ta.Insert(aEmployee.Id, null, (int)aType, NotificationMessage, Now, false, aNotificationTitle, aValidUntil, aReferenceId, Payload);
                if (aSaveInSentItems)
                {
                    using (DataLayer.DLPlannerTableAdapters.STSENTITEMSTableAdapter taSend = new DataLayer.DLPlannerTableAdapters.STSENTITEMSTableAdapter(ConnectedUser.ConnectionString))
                    {

                        // The member slot is 0 here and the employee id moves to a later slot. The
                        // owner still comes from the employee.
                        taSend.Insert(Translate("lblNotification"), NotificationMessage, aNotificationTitle, Now, null, string.Empty, 0, aEmployee.OwnerId, null, aEmployee.Id, null, null, null, aEmailId, null, null,orderid, ConnectedUser.CurrentEmployee?.FullName, null, null);

                    }
                }
            }
        }

        public void AddEmployeeNotification(Employee aEmployee, string NotificationMessage, string aNotificationTitle,bool readStatus, DateTime? aValidUntil = null, bool aSaveInSentItems = false, int? aEmailId = null, Notifications.NotificationType aType = Notifications.NotificationType.TextNotification, int? aReferenceId = null, int? orderid = null, string Payload = "")
        {
            using (STNOTIFICATIONTableAdapter ta = new STNOTIFICATIONTableAdapter(ConnectedUser.ConnectionString))
            {
                // Writes only the notification row, with its read flag taken from readStatus
                // instead of the fixed false used above.
                ta.Insert(aEmployee.Id, null, (int)aType, NotificationMessage, Now, readStatus, aNotificationTitle, aValidUntil, aReferenceId, Payload);
            }
        }
    }
}
