using System.Security.Policy;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Supplies the raw text prefixes for a screen's header and subheader; translating them is left
    /// to the caller.
    /// </summary>
    public interface IScreenInfo
    {
        /// <summary>
        /// Prefix to translate and add to Header
        /// </summary>
        /// <param name="aLanguageId"></param>
        /// <returns></returns>
        string ScreenTitle(string aLanguageId = null);


        /// <summary>
        /// Prefix to translate and add to SubHeader
        /// </summary>
        /// <param name="aLanguageId"></param>
        /// <returns></returns>
        string ScreenSubtitle(string aLanguageId = null);
    }
}
