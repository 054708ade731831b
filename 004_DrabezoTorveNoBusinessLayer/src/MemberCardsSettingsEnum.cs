using Drabezo.TorveNo.BusinessLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
}
