/*
 * Holds a required Id and an optional member id.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class UnassignMemberSchemeModel
    {
        public int Id { get; set; }

        public int? MemberId { get; set; }
    }
}
