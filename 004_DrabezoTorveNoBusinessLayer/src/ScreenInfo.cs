/*
 * Stores a user's title and subtitle keys and returns their translated text through the inherited
 * Translate, never returning null.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public sealed class ScreenInfo : BusinessObject, IScreenInfo
    {
        private readonly string _titleKey;
        private readonly string _subtitleKey;

        public ScreenInfo(ConnectedUser aConnectedUser, string aTitleKey, string aSubtitleKey)
        {
            ConnectedUser = aConnectedUser;
            _titleKey = aTitleKey;
            _subtitleKey = aSubtitleKey;
        }

        public string ScreenTitle(string aLanguageId = null)
        {
            return Text(_titleKey, aLanguageId);
        }

        public string ScreenSubtitle(string aLanguageId = null)
        {
            return Text(_subtitleKey, aLanguageId);
        }

        private string Text(string aKey, string aLanguageId)
        {
            if (string.IsNullOrEmpty(aKey))
                return string.Empty;

            // A null language id picks the one-argument Translate overload; any other value, even
            // an empty one, is passed on.
            string text = aLanguageId == null ? Translate(aKey) : Translate(aKey, aLanguageId);
            // All ampersands are removed, so "&Save" comes back as "Save".
            return (text == null) ? string.Empty : text.Replace("&", string.Empty);
        }
    }
}
