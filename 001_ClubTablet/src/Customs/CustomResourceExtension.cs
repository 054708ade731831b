/*
 * XAML markup extension that turns a resource id into text in the connected user's language, and
 * falls back to the id itself when there is no user or no language resources.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Utilities;
using System;
using System.Windows.Markup;

namespace ClubTablet.Customs
{
    [MarkupExtensionReturnType(typeof(string))]
    public class CustomResourceExtension : MarkupExtension
    {
        private readonly string _resourceId;
        private ConnectedUser _connectedUser;

        public CustomResourceExtension(string resourceId)
        {
            _resourceId = resourceId;
            // The user is read once, here, so a user logged in after this extension was created is
            // not seen by it.
            _connectedUser = TorveNoUtility.user;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_connectedUser == null || _connectedUser.LanguageResources == null)
            {
                return _resourceId;
            }
            // Ampersands are stripped, e.g. "&Save" gives "Save"; a null translation yields null.
            return _connectedUser.LanguageResources.Translate(_resourceId, _connectedUser.CultureId)?.Replace("&","");
        }
    }
}
