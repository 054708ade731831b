/*
 * One check-in visit by a member at an owner, with status, check-in point and subscription; dates
 * are carried as strings, so their format is set by whoever fills them.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class VisitResult
    {
        public int Id { get; set; }
        public int MemberId { get; set; }
        public int OwnerId { get; set; }
        public string CheckInStatus { get; set; }
        public int CheckInStatusId { get; set; }
        public string CheckInDate { get; set; }
        public string CheckOutDate { get; set; }
        public string CheckInPointName { get; set; }
        public int CheckInPointId { get; set; }
        public string Subscription { get; set; }

    }
}
