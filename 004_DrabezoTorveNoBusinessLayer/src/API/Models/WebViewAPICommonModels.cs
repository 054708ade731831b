/*
 * Declares an internal class with no members, holding no data or behaviour.
 */
using Drabezo.TorveNo.BusinessLayer.API.Models.TableBooker;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    class WebViewAPICommonModels
    {

    }
}
