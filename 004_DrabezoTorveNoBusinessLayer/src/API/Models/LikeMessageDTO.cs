/*
 * Request to like or unlike a feed item, flagging whether a member acts.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class LikeMessageDTO
    {
        public int FeedId { get; set; }
        public bool IsLike { get; set; }
        public bool IsMember { get; set; }
    }
}
