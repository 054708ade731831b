/*
 * Asks for an SMS to member and employee ids with a wrapped body and an optional template id;
 * SaveCopy stays true unless set otherwise.
 */
using Drabezo.TorveNo.BusinessLayer.API.Models.Common;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.NotificationController
{
    public class SmsRequestModel
    {
        public int[] MembersIds { get; set; }

        public int[] EmployeesIds { get; set; }

        public SmsBody Body { get; set; }

        public bool IsMember { get; set; }

        public bool SaveCopy { get; set; } = true;

        /// <summary>Id-code toos template/clubmail</summary>
        public int? TemplateEmailId { get; set; }
    }
}
