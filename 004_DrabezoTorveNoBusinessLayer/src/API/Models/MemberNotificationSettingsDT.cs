/*
 * Three member notification switches (push, newsletter and waitlist email), all false by default.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class MemberNotificationSettingsDT
    {
        public bool PushNotifications { get; set; }
        public bool Newsletter { get; set; }
        public bool WaitlistEmail { get; set; }
    }
}
