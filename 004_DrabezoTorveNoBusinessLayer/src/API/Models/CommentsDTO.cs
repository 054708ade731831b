/*
 * Shapes for paging through likes on a feed item and for returning comment threads.
 * GetFeedsLikeDTO defaults to the community feed type, page 1 and 10 items per page when a client
 * omits them. CommentDataResponseDTO nests replies as a list of its own type, so a thread forms a
 * tree of comments.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class GetFeedsLikeDTO
    {
        public int FeedId { get; set; }
        public Feed.FeedType FeedType { get; set; } = Feed.FeedType.Community;
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 10;
    }

    public class CommentDataResponseDTO
    {
        public string Id { get; set; }
        public int? ParentFeedId { get; set; }
        public GetMemberResultApp Author { get; set; }
        public string Comment { get; set; }
        public string TimeAgo { get; set; }
        public bool IsReply { get; set; }
        public bool IsLiked { get; set; }
        public int LikeCount { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool IsOwner { get; set; }

        public List<GetMemberResultApp> LikeUsers { get; set; } = new List<GetMemberResultApp>();
        /// <summary>
        /// Starts as an empty list, so callers can add replies without a null check.
        /// </summary>
        public List<CommentDataResponseDTO> Replies { get; set; } = new List<CommentDataResponseDTO>();
    }
}
