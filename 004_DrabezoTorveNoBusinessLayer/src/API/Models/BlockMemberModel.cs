/*
 * Pairs a member id with a Block flag and a message.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class BlockMemberModel
    {
        public int MemberId { get; set; }

        public bool Block { get; set; }

        public string Message { get; set; }
    }
}
