/*
 * Binding converter that treats the bound value as a resource id and returns the connected user's
 * translation of it. A null value, or no connected user, yields an empty string rather than the
 * id. Converting back always produces an empty string.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Club_BarTender_Wpf.Customs
{
    public class Translation : IValueConverter
    {
        #region Binding Methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return string.Empty;

            var connectedUser = ((App)App.Current).ConnectedUser;

            if (connectedUser != null)
            {
                var resourceId = System.Convert.ToString(value);
                return connectedUser.LanguageResources.Translate(resourceId);
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }
        #endregion
    }
}
