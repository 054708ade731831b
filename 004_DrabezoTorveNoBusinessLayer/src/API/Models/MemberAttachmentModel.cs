/*
 * Transfer types for a member's file attachments: an upload request with a token, member id and
 * attachments carrying raw document bytes; a delete request listing file ids; and a read model
 * that returns a hash and URL instead of the bytes.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct MemberAttachmentPostModel
    {
        public int MemberId { get; set; }
        public string Token { get; set; }
        public List<AttachmentModel> Attachments { get; set; }
    }

    public struct DeleteAttachmentsPostModel
    {
        public string Token { get; set; }
        public int MemberId { get; set; }
        public int[] FileIds { get; set; }
    }


    public struct AttachmentModel
    {
        public int AttachmentId { get; set; }
        public string FileName { get; set; }
        public byte[] Document { get; set; }
        public string Description { get; set; }
    }

    public struct MemberAttachmentGetModel
    {
        public int MemberId { get; set; }
        public int AttachmentId { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public string AttachmentHash { get; set; }
        public string AttachmentUrl { get; set; }
    }
}
