/*
 * Value type wrapping one string Value, which is null in a default instance.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct DefaultRouteParamStringModel
    {
        public string Value { get; set; }
    }
}
