/*
 * Request to post a feed item with a description and a blob.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class FeedAddRequestDTO
    {
        public string Description { get; set; }
        public Common.BlobRequestDTO Blob { get; set; }
    }
}
