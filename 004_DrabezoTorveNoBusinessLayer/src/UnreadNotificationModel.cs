/*
 * Two plain data carriers. NotificationModel holds one notification's fields, with nullable
 * member, employee and reference ids. UnreadNotificationModel holds only a count of unread
 * notifications.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class NotificationModel
    {
        public int NotificationId { get; set; }

        public int? MemberId { get; set; }

        public int? EmployeeId { get; set; }
        public int NotificationType { get; set; }
        public string NotificationMessage { get; set; }
        public DateTime NotificationDate { get; set; }
        public bool ReadStatus { get; set; }
        public string NotificationTitle { get; set; }
        public int? RefId { get; set; }
    }
    public class UnreadNotificationModel
    {
        public int UnreadNotificationsCount { get; set; }
    }
}
