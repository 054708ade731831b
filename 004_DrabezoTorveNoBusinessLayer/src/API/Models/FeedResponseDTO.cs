/*
 * A feed item as returned to clients, with counts, ownership flags, author ids and blob details.
 * Comments nest as further FeedResponseDTO objects, and likes are listed as strings with a flag
 * saying more exist.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class FeedResponseDTO
    {
        public int FeedId { get; set; }
        public int OwnerId { get; set; }
        public string Description { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string TimeAgo { get; set; }
        public string BlobURL { get; set; }
        public int? ParentFeedId { get; set; }
        public bool IsComment { get; set; }
        public bool IsLiked { get; set; }
        public int LikeCount { get; set; }
        public int CommentCount { get; set; }
        public Feed.FeedType FeedType { get; set; }
        public bool IsOwner { get; set; }
        public bool IsEmployeePost { get; set; }
        /// <summary>
        /// Both author ids are nullable, so either can be absent.
        /// </summary>
        public int? MemberId { get; set; }
        public int? EmployeeId { get; set; }
        public string ProfileImageUrl { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so a feed item without comments or likes can be
        /// filled without null checks.
        /// </summary>
        public List<FeedResponseDTO> Comments { get; set; } = new List<FeedResponseDTO>();
        public List<string> LikeUsers { get; set; } = new List<string>();
        public bool HasMoreLikes { get; set; }
        public BlobType BlobType { get; set; }
    }
}
