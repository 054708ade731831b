/*
 * Markup extension that turns a resource id into the connected user's translation for the app's
 * culture. It falls back to the raw id when no user or language resources are loaded, and removes
 * ampersands, so "&Save" becomes "Save".
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace Club_BarTender_Wpf.Customs
{
    [MarkupExtensionReturnType(typeof(string))]
    public class CustomResourceExtension : MarkupExtension
    {
        readonly string _resourceId;
        Drabezo.TorveNo.BusinessLayer.ConnectedUser _connectedUser;
        public CustomResourceExtension(string resourceId)
        {
            _resourceId = resourceId;
            // The user is read once, when the extension is built during XAML parsing.
            _connectedUser = ((App)App.Current).ConnectedUser;
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_connectedUser == null || _connectedUser.LanguageResources == null)
                return _resourceId;
            else
                return _connectedUser.LanguageResources.Translate(_resourceId, ((App)App.Current).CultureId)?.Replace("&", "");
        }
    }

}
