using Drabezo.TorveNo.BusinessLayer.API.Models.TableBooker;
using TableBookerTeeTimeModelDTO = Drabezo.TorveNo.BusinessLayer.API.Models.ModelDTOs.Config.TableBookerTeeTimeModelDTO;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    class WebViewAPICommonModels
    {

    }
}
