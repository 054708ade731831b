/*
 * Request to edit a feed item's text and blob, or to remove the blob.
 */
using System.Runtime.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class FeedUpdateRequestDTO
    {
        public int FeedId { get; set; }
        public string Description { get; set; }
        public Common.BlobRequestDTO Blob { get; set; }
        /// <summary>
        /// IsBlobUpdate is skipped by data-contract serialization, so code sets it, unlike
        /// IsBlobRemove.
        /// </summary>
        [IgnoreDataMember]
        public bool IsBlobUpdate { get; set; }
        public bool IsBlobRemove { get; set; }
    }
}
