/*
 * Holds a member's id, owner id and name, full name, and check-in status as both text and a string
 * id.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class AddMemberResult
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public string OwnerName { get; set; }
        public string FullName { get; set; }
        public string CheckInStatus { get; set; }

        public string CheckInStatusId
        {
            get; set;
        }
    }
}
