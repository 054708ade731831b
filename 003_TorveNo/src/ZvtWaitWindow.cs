using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The wait window of a ZVT payment terminal. This build has no ZVT protocol: the window tells
    /// so and the payment ends unpaid, so the sale is paid another way.
    /// </summary>
    public class ZvtWaitWindow : UnavailableTerminalWindow
    {
        public ZvtWaitWindow(ConnectedUser cu, int memberId, decimal amount, string terminal) : base("ZVT", terminal) { }
    }
}
