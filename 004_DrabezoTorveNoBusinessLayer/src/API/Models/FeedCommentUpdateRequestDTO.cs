/*
 * Request to change a comment's text, naming the comment and its parent feed item.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class FeedCommentUpdateRequestDTO
    {
        public int FeedId { get; set; }
        public int FeedParentId { get; set; }
        public string Comment { get; set; }
    }
}
