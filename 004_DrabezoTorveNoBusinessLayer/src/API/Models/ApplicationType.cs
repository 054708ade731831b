/*
 * Two application kinds with implicit values: ReactCore is 0 and App is 1.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public enum ApplicationType
    {
        ReactCore,
        App,
    }
}
