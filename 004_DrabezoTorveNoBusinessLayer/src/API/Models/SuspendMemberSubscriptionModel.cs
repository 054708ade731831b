/*
 * Request to suspend a member subscription between two string dates, with a check-only flag and
 * the requesting application type. A separate record holds a suspension id, dates and note.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class SuspendMemberSubscriptionModel
    {
        public int MemberSubscriptionId { get; set; }

        public string FromDate { get; set; }

        public string ToDate { get; set; }

        public bool CheckOnly { get; set; }
        public ApplicationType RequestFrom { get; set; }
    }
    public class SuspendModel
    {
        public int SuspendId { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string Note { get; set; }
    }
}
