/*
 * Names a scheme by id and gives the title to use for the copy.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models.coach
{
    public class CopyMemberSchemeRequestDT
    {
        public int SchemeId { get; set; }
        public string Title { get; set; }
    }
}
