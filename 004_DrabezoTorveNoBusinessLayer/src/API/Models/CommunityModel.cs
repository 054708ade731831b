/*
 * An empty model with no members beyond a parameterless constructor.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CommunityModel
    {
        public CommunityModel()
        {
        }
    }
}
