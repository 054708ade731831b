/*
 * Paging request for an owner's feed; omitted values default to the community feed, page 1 and 10
 * items per page.
 */
using Drabezo.TorveNo.DataLayer;
using System.ComponentModel.DataAnnotations;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class GetFeedsDTO
    {
        public int OwnerId { get; set; }
        public Feed.FeedType FeedType { get; set; } = Feed.FeedType.Community;
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 10;
    }
}
