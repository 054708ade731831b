/*
 * Value type pairing a token and member id with picture bytes.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct MemberProfileModel
    {
        public string Token { get; set; }
        public int MemberId { get; set; }
        public byte[] Picture { get; set; }
    }
}
