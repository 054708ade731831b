/*
 * Request to add a comment under the feed item given by FeedParentId.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class FeedCommentAddRequestDTO
    {
        public int FeedParentId { get; set; }
        public string Comment { get; set; }
    }
}
