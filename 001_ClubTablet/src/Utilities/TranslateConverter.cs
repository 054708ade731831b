/*
 * One-way binding converter that translates the bound value's text into the global language; null
 * becomes an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ClubTablet.Utilities
{
    public class TranslateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            return Translate.TranslateNow(value.ToString(), GlobalValues.GlobalLanguage);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
