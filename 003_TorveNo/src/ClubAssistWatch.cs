using System.Linq;
using TorveNo.Helpers;

namespace TorveNo
{
    /// <summary>
    /// Whether support is watching this pc now: a remote session shows its banner
    /// (<see cref="BannerWindow"/>, "RemoteSessionBanner") for as long as it runs.
    /// </summary>
    internal static class ClubAssistWatch
    {
        public static bool IsBeingWatched
        {
            get
            {
                return System.Windows.Forms.Application.OpenForms.OfType<BannerWindow>().Any(f => f.Visible);
            }
        }
    }
}
