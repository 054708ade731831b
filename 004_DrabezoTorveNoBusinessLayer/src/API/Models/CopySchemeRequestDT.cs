/*
 * The scheme, member-scheme and member ids default to -1, and the description defaults to an empty
 * string.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CopySchemeRequestDT
    {
        public int SchemeId { get; set; } = -1;
        public int MemberSchemeId { get; set; } = -1;
        public string Description { get; set; } = "";
        public int MemberId { get; set; } = -1;
    }
}
