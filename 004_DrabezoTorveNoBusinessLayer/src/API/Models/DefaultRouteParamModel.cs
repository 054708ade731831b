/*
 * Value type wrapping one integer Id, which is 0 in a default instance.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct DefaultRouteParamModel
    {
        public int Id { get; set; }
    }
}
