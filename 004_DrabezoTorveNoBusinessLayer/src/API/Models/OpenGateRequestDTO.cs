/*
 * Pairs an app item id with a club id.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class OpenGateRequestDTO
    {
        public int AppItemId { get; set; }

        public int ClubId { get; set; }
    }
}
