/*
 * Contract for turning HTML into PDF bytes asynchronously, with an optional connected user.
 */
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    public interface IPdfService
    {
        Task<byte[]> GeneratePdfAsync(string htmlContent, ConnectedUser aConnectedUser = null);
    }
}
